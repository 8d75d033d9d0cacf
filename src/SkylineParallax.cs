using UnityEngine;

public class SkylineParallax : MonoBehaviour {

	public Camera cam;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Follows the camera at three quarters of its motion, so it looks distant.
		transform.position = new Vector3(0.75f * cam.transform.position.x + 0.8f, 0.75f * cam.transform.position.y + 0.8f, transform.position.z);
	}
}
