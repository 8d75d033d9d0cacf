/*
 * Drifts the object upward at 0.2 world units per second.
 */
using UnityEngine;

public class HitPointsText : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		transform.Translate (Vector3.up * Time.deltaTime * 0.2f);
	}
}
