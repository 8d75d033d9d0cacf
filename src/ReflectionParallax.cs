using UnityEngine;

public class ReflectionParallax : MonoBehaviour {
	public Camera cam;

	void Start () {
		
	}
	
	void Update () {
		
		// move PC image at 85% of camera move speed
		this.transform.position = new Vector3 (cam.transform.position.x * .85f,
			cam.transform.position.y * .85f,
			this.transform.position.z);
	}
}
