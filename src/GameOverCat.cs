using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameOverCat : MonoBehaviour {
	public string prefabNumber;
	private Rigidbody2D rb;
	private GameController gameController;

	private Camera mainCamera;
	public GameObject audioSfx;
	private bool isOffScreen;
	public List<AudioClip> meowSounds;
	public AudioClip meowSound;
	private float audioVolume = 0.6f;

	private float RotationSpeed = 0.5f;
	private float InitialTorque = 0.8f;
	private float InitialForce = 20f;
	private float YBuffer = 1f;

	// Use this for initialization
	void Start () {
		gameController = Utils.GetGameController ();
		mainCamera = gameController.mainCamera;

		// calculate the upper Y value of the main camera (exactly at the horizon)
		float cameraSize = mainCamera.orthographicSize;
		// The cat starts YBuffer above the top edge, out of view: a camera at y 0 with
		// orthographicSize 5 gives y 6.
		float YEdge = mainCamera.transform.position.y + cameraSize + YBuffer;
		// calculate the left and right X values of the screen, to randomly spawn the cat
		float screenWidthInUnits = cameraSize * Screen.width / Screen.height;
		float leftEdge = mainCamera.transform.position.x - screenWidthInUnits;
		float rightEdge = mainCamera.transform.position.x + screenWidthInUnits;
		float XPos = Random.Range (leftEdge, rightEdge);

		rb = GetComponent<Rigidbody2D> ();
		rb.transform.position = new Vector3 (XPos, YEdge, rb.transform.position.z);
		audioSfx = GameObject.Find ("Audio_SFX");

		// The clip is picked once here and reused for every meow of this cat.
		meowSound = Utils.GetRandomItem<AudioClip> (meowSounds);
	}

	/// <summary>
	/// Every contact adds the same positive torque and a push toward +x, so a bouncing cat keeps
	/// drifting right.
	/// </summary>
	private void OnCollisionEnter2D(Collision2D collision) {
		// spin and push the object on collision
		rb.AddTorque (InitialTorque, ForceMode2D.Force);
		rb.AddForce (new Vector2 (InitialForce, 0f), ForceMode2D.Force);

		// play a SFX for 25% of the collisions to not be overwhelming
		if (gameController.IsSfxOn() && Random.Range(0, 4) == 0) {
			// quieter when the cat is off screen
			float volume = audioVolume;
			if (isOffScreen) {
				volume = audioVolume * 0.5f;
			}
			audioSfx.GetComponent<AudioSource>().PlayOneShot (meowSound, volume);
		}
	}

	IEnumerator DelayedDestroy() {
		yield return new WaitForSeconds (10);
		DestroyObject (gameObject);
	}

	/// <summary>
	/// Each time the cat leaves every camera, another 10-second destroy is scheduled, and none is
	/// cancelled if it comes back into view.
	/// </summary>
	private void OnBecameInvisible() {
		isOffScreen = true;
		StartCoroutine (DelayedDestroy ());
	}
}
