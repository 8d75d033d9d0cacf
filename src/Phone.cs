/*
 * Switches the phone's animation to its Idle state when it hits something.
 */
using UnityEngine;

public class Phone : MonoBehaviour {
	Animator anim;

	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator> ();
	}
	
	void OnCollisionEnter2D(Collision2D collision) {
		anim.Play ("Idle");
	}
}
