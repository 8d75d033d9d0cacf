using System.Collections;
using UnityEngine;

/// <summary>
/// A walking pedestrian. Once a cat hits it, it turns around at most once at the screen edge, and
/// it scores when it leaves view.
/// </summary>
public class Person : MonoBehaviour, PauseableObserver {
    public GameObject phonePrefab;
    public GameObject phone;
    public Light lightTarget;

    public bool isOffScreen = false;
	public int collisionCount = 0;
	public int releaseCount = 0;
	public string prefabNumber;
	private Vector3 pausedVelocity = Vector3.zero;
	private Vector3 pauseOnHitVelocity = Vector3.zero;
	private bool isRightFacing = true;

	private Rigidbody2D rb;
	private Rigidbody2D rbPhone;
	private Animator animator;
	private GameController gameController;
	// keep track of how many times the person has changed direction so that they don't run in place forever
	private int reverseCount = 0;
	private bool inDeveloperTestMode;
	float pausedAnimationSpeed;
	float pauseOnHitAnimationSpeed;
	Animator lightAnim;

	void Start () {
		rb = GetComponent<Rigidbody2D> ();
		animator = GetComponent<Animator> ();
		gameController = Utils.GetGameController ();
		inDeveloperTestMode = gameController.developerTestMode;
		// Facing is read from the scale once, at Start. Later flips in Update do not change
		// isRightFacing.
		if (transform.localScale.x < 0) {
			isRightFacing = false;
		}
		lightTarget = gameController.lightTarget;
		lightAnim = lightTarget.GetComponent<Animator> ();
	}

	void Update () {
		// Only people already hit are turned around, and only once, so they cannot run back and
		// forth forever.
		if (!HasCollided () || HasHitReverseLimit ()) {
			return;
		}
		Vector2 vpPos = Camera.main.WorldToViewportPoint(rb.position);

		// person is reversed if sprite is facing right but is on the right side of the screen or vice versa
		if ((transform.localScale.x > 0 && vpPos.x > 1) || (transform.localScale.x < 0 && vpPos.x < 0)) {
			transform.localScale = new Vector2 (
				transform.localScale.x * -1, transform.localScale.y);
			rb.velocity = new Vector2 (-1 * rb.velocity.x, rb.velocity.y);
			reverseCount++;
		}
	}

	public void Pause() {
		// The spawner may call Pause right after Instantiate, before Start has run, so the
		// components are fetched here if missing.
		if (rb == null) rb = GetComponent<Rigidbody2D> ();
		if (animator == null) animator = GetComponent<Animator>();
		pausedVelocity = rb.velocity;
		pausedAnimationSpeed = animator.speed;
		rb.velocity = Vector2.zero;
		animator.speed = 0f;
		Debug.Log ("Person pauses");
	}

	public void Unpause() {
		// This restores what Pause saved, so Pause must have run first.
		rb.velocity = pausedVelocity;
		animator.StopPlayback ();
		animator.speed = pausedAnimationSpeed;
		pausedVelocity = Vector3.zero;
	}

	// Picks up the person for a moment, waits, then puts them back down to give player a better sense of collision success
	IEnumerator PauseOnHit() {
		if (rb == null) rb = GetComponent<Rigidbody2D> ();
		if (animator == null) animator = GetComponent<Animator>();
		// These use their own fields, separate from the pause-menu values, so one pause does not
		// overwrite what the other will restore.
		pauseOnHitVelocity = rb.velocity;
		pauseOnHitAnimationSpeed = animator.speed;
		rb.velocity = Vector2.zero;
		animator.speed = 0f;

		// pause longer at higher levels
		float pauseTime = 0.15f + gameController.currentLvl * 0.08f;
		yield return new WaitForSeconds (pauseTime);
		rb.velocity = pauseOnHitVelocity;
		animator.StopPlayback ();
		animator.speed = pauseOnHitAnimationSpeed;
		pauseOnHitVelocity = Vector3.zero;

	}

	// make the person reverse direction and walk faster when hit
	// this is called from Cat.cs on trigger enter
	public void ReactToCatCollision() {

		float currentX = this.gameObject.transform.position.x;

		// Play running animation
		animator.SetTrigger("run");

		// flash the light
		lightAnim.Play("Flash");

		// make the person walk faster
		rb.velocity = rb.velocity * GameConstants.PersonImpactVelocityIncreaseFactor;
		// The speed-up happens before PauseOnHit starts, so the faster velocity and animation
		// speed are what get saved and restored after the hit pause.
		animator.speed = animator.speed * GameConstants.PersonImpactAnimationSpeedIncreaseFactor;

		// main increment in collisions... don't let more than one collision count (ideally)
		collisionCount++;

		// pauses movement to make hit more obvious
		StartCoroutine (PauseOnHit());

		TossPhone ();
		if (gameController.isTutorialRunning) {
			gameController.InitHud ();
		}
       	// Disabling the collider stops further cat contacts from registering on this person.
       	this.gameObject.GetComponent<Collider2D> ().enabled = false;
	}

	public void TossPhone() {
		if (isRightFacing) {
			// The phone spawns just ahead on the facing side, tilted 45 degrees that way, then
			// spins at 200-600 degrees per second and flies up at 1.5-3 units per second.
			phone = Instantiate (phonePrefab, this.transform.position + new Vector3 (0.1f, 0.05f, 0.04f), Quaternion.Euler (0,0,45));
		} else {
			phone = Instantiate (phonePrefab, this.transform.position + new Vector3 (-0.1f, 0.05f, 0.04f), Quaternion.Euler (0,0,-45));
		}
		rbPhone = phone.GetComponent<Rigidbody2D> ();
		rbPhone.angularVelocity = Random.Range (200f, 600f);
		rbPhone.velocity = new Vector2 (Random.Range (-0.5f, 0.5f), Random.Range (1.5f, 3));
	}

	// called from Unity when object is no longer on /any/ camera (including SceneView and Preview)
	private void OnBecameInvisible() {
		// give right-facing people a second chance to cross the screen during the end of a building-advance. Otherwise they'll just be destroyed before crossing the screen.
		if (gameController.isBuildingAdvancing && isRightFacing) {
			Debug.Log ("PersonScript.cs OnBecameInvisible() with a right-facing person during building advance... ignoring.");
			return;
		}
		Debug.Log("PersonScript.cs OnBecameInvisisble()");
		releaseCount = 0;
		// The controller's active count drops for every removal, scored or not.
		gameController.RemoveActivePerson ();

		// yay! Score!
		if (HasCollided () || inDeveloperTestMode) {
			gameController.AdvanceLevelOrBuilding();
			isOffScreen = true;
		}

		Destroy (this.gameObject);
	}

	bool HasHitReverseLimit() {
		return reverseCount >= 1;
	}

	bool HasCollided() {
		return collisionCount > 0;
	}
}
