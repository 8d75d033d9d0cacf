using System.Collections.Generic;
using UnityEngine;
using System;

public class PersonSpawner : MonoBehaviour, PauseableObserver {
	public GameObject leftSpawner;
	public GameObject rightSpawner;
	public List<GameObject> activePersons = new List<GameObject>();
    public bool isUsingRightSpawner = true;

	// crosshairs shown above each person while the tutorial is running
	public GameObject crosshairsPrefab;

	GameController gameController;
	List<GameObject> personPrefabs = new List<GameObject> ();
	private int numberOfSpawns;
	private bool isPaused = false;

	// for walking
	private float walkingSpeed;
	private float animatorSpeed;
	private Vector2 walkingVelocity;

	private float spawnTimer = 0f;

	// Use this for initialization
	void Start () {
		gameController = Utils.GetGameController ();
		List<GameObject> srcPersonPrefabs = Utils.LoadPrefabs ("Person");
		// Drawing a random entry and removing it until none remain puts the prefabs in random
		// order; spawns then cycle through that order.
		while (srcPersonPrefabs.Count > 0) {
			int rndIndex = Utils.GetRandomIndex (srcPersonPrefabs);
			GameObject personPrefab = srcPersonPrefabs [rndIndex];
			// rndIndex is the position in the shrinking source list, so the last prefab drawn
			// always gets 1.
			personPrefab.GetComponent<Person> ().prefabNumber = Utils.PadNumericStringWithZeros(rndIndex + 1);
			personPrefabs.Add (personPrefab);
			srcPersonPrefabs.Remove (personPrefab);
		}
	}

	public void Restart() {
		// The spawn cycle restarts at the first prefab of the shuffled order. spawnTimer is not
		// reset.
		numberOfSpawns = 0;
		isPaused = false;
	}

	// Update is called once per frame
	void Update () {


		// The timer keeps running while spawning is blocked, so an overdue spawn fires on the
		// first eligible frame. It starts at 0, so the first spawn is immediate.
		spawnTimer -= Time.deltaTime;
		if (spawnTimer <= 0 && !isPaused && !gameController.IsPauseMenuActive && !gameController.isRespawning && !gameController.isRestarting) {
			spawnTimer = GameConstants.PersonIntervalSeconds;

			// Cycles through the shuffled prefabs. An empty prefab list makes this modulo throw
			// DivideByZeroException.
			GameObject personPrefab = personPrefabs [numberOfSpawns++ % personPrefabs.Count];

			// With wind speed 5 or more, people come from the right when the wind faces left and
			// from the left otherwise.
			if (gameController.isWindStarted && gameController.windSpeed >= 5) {
				if (gameController.isWindFacingLeft) {
					isUsingRightSpawner = true;
				} else {
					isUsingRightSpawner = false;
				}
			} else {
				isUsingRightSpawner = Utils.GetRandomBool();
			}

			GameObject spawner = isUsingRightSpawner ? rightSpawner : leftSpawner; 

			// Calculate the origin of the person prefab so it appears just above the source spawner
			// i.e. flat on the ground with bottom of prefab at top of the spawner point
			var renderer = personPrefab.GetComponent<Renderer>();
			float height = renderer.bounds.size.y;
			Vector3 position = new Vector3(spawner.transform.position.x, spawner.transform.position.y + height, spawner.transform.position.z);

			// random speed for each person walking
			if (gameController.isTutorialRunning) {
				walkingSpeed = 0.5f;
				walkingVelocity = new Vector2 (walkingSpeed, 0);
				// Animation speed scales with walking speed so the steps match the movement.
				animatorSpeed = walkingSpeed * GameConstants.AnimationSpeedFactor;
			} else {
				walkingSpeed = UnityEngine.Random.Range (GameConstants.VelocityLowBound, GameConstants.VelocityHighBound);
				walkingVelocity = new Vector2 (walkingSpeed, 0);
				animatorSpeed = walkingSpeed * GameConstants.AnimationSpeedFactor;
			}

			Debug.Log ("Instantiating personPrefab");
			GameObject person = Instantiate (personPrefab,
				position,
				Quaternion.identity);
			activePersons.Add (person);
			// Registering here lets a later pause reach this person.
			gameController.AddPauseableObserver (person.GetComponent<Person>());

			// Make right-facing sprites if we're using the right spawner
			if (isUsingRightSpawner) {
				Vector3 theScale = person.transform.localScale;
				theScale.x *= -1;
				person.transform.localScale = theScale;
				walkingVelocity.x *= -1;
			}

			person.GetComponent<Rigidbody2D> ().velocity = walkingVelocity;

			person.GetComponent<Animator>().speed = animatorSpeed;

			// Pause any units that would have spawned off screen while paused
			if (gameController.IsPaused ()) {
				person.GetComponent<Person> ().Pause ();
			}
            Debug.Log("person starts walking");

			// if TUTORIAL is running, create crosshairs
			if (gameController.isTutorialRunning) {
				Vector3 crosshairsPosition = new Vector3 (person.transform.position.x, person.transform.position.y + 0.3f, person.transform.position.z);
				GameObject crosshairs = Instantiate (crosshairsPrefab, crosshairsPosition, Quaternion.identity);
				// Parented so the crosshairs move with the person and are destroyed with it.
				crosshairs.transform.parent = person.transform;
			}

		}

	}

	/// <summary>
	/// This only stops new spawns; people already spawned are paused through their own observer.
	/// </summary>
	public void Pause () {
		isPaused = true;
	}
	public void Unpause () {
		isPaused = false;
	}



}
