/*
 * Drives one falling cat from the moment the player drops it until it lands on a person's tray or
 * on the ground, and turns a tray landing into points, bonus time, pop-ups, camera shake and
 * coins. Start caches the GameController and CatSpawner, and picks a random facing that is also
 * written to the controller. Update waits for a drop input, then hands the cat to the physics
 * engine under the controller's falling null. A trigger near a person can ease Time.timeScale into
 * slow motion, which Update steps each frame. OnCollisionEnter2D then chooses either the tray
 * attach path or the ground path, and both restore normal time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;


public class Cat : MonoBehaviour, PauseableObserver
{
	public GameObject activeCat;
	/// <summary>
	/// Static, so every Cat instance shares the same game-over flag and it keeps its value when a
	/// cat is destroyed.
	/// </summary>
	public static bool isGameOver = false;
	public Image catCrewHead;
	public GameObject coin;
	private GameObject coinInst;
	public GameObject Puff01Prefab;
	public GameObject puff01;
	public GameObject Puff02Prefab;
	public GameObject puff02;

	/// <summary>
	/// Length of the slow-mo ease measured in scaled time; Update ends the transition once
	/// sloMoTransitionTimePassed reaches it.
	/// </summary>
	private const float slowMoDuration = GameConstants.closeCallSloMoTransitionTime;
	private float slowMoTrailTimeCounter = 0f;
	/// <summary>
	/// Scaled seconds between fader copies in the slow-mo trail.
	/// </summary>
	private float slowMoTrailTime = 0.02f;

	public bool isFacingLeft;

	/// <summary>
	/// Set once at drop; it blocks any further drop input for this cat.
	/// </summary>
	public bool isReleased = false;

    public GameObject personSpawner;

	public bool inDeveloperTestMode;
	public string prefabNumber;

	private bool isSlowMoTransitionActive = false;
	private bool wasSlomoTriggered = false;
	private float sloMoTransitionTimePassed = 0;
	private float timeScaleStart = 1f;
	private float timeScaleEnd;

    private Rigidbody2D rb;
    private bool hasCatHitTheGround = false;

    private GameController gameController;
    private CatSpawner catSpawner;

	private bool isFirstCatTargetedAtThisPerson;

    private bool isPaused = false;

    public bool isCatToLeftOfPerson;

    private bool isAttached  = false;

    public GameObject audioSfx;
    public AudioClip[] sfxDropMeow;
    public AudioClip sfxHit;
    public AudioClip sfxGameOver;

	private Animator anim;

	/// <summary>
	/// Thresholds for the horizontal distance between the cat's and the person's BoxCollider2D
	/// centres: below the minimum scores the maximum, and from the maximum upward scores the base
	/// value.
	/// </summary>
	private const float catPersonDistMin = 0.02f;
	private const float catPersonDistMax = 0.06f;
	private const float hitAccuracyMin = 1.0f;
	private const float hitAccuracyMax = 5.0f;  



	// Use this for initialization
	void Start () 
	{
		// Every other method reads through gameController and catSpawner, so these lookups must
		// succeed before the first Update or FixedUpdate.
		gameController = Utils.GetGameController();
		catSpawner = gameController.catSpawner.GetComponent<CatSpawner>();

		// When the cat faces right, its x scale is mirrored and the controller's isCatFacingLeft
		// is set to false; Update reads that flag to mirror the trail copies the same way.
		isFacingLeft = Utils.GetRandomBool();
		if(isFacingLeft == false)
		{
			gameObject.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
			gameController.isCatFacingLeft = false;
		}
		else
		{
			gameController.isCatFacingLeft = true;
		}

		activeCat = this.gameObject;

		// Target time scale for the slow-mo ease; timeScaleStart is set to 1 each time the trigger
		// fires.
		timeScaleEnd = GameConstants.SloMoTimeScale;

		rb = GetComponent<Rigidbody2D>();
            
        personSpawner = gameController.personSpawner;
		inDeveloperTestMode = gameController.developerTestMode;

		audioSfx = GameObject.Find("Audio_SFX");

		anim = GetComponent<Animator>();
	}


	// Update is called once per frame
	void Update () 
	{
		RectTransform dropArea = gameController.clickDropArea.GetComponent<RectTransform>();

		/// Drop on space or right click or left click or tap
		if(isGameOver == false && !isPaused && !gameController.IsPauseMenuActive && isReleased == false)
		{
			// Space or Return drops from anywhere. Mouse buttons and the first touch's Began phase
			// drop only when the screen point lies inside the clickDropArea rect. The drop is
			// ignored on game over, while paused, while the pause menu is up, or after release.
			if(Input.GetKeyDown(KeyCode.Space) ||
				Input.GetKeyDown(KeyCode.Return) ||

				(((Input.GetMouseButtonDown(0)) 
					|| (Input.GetMouseButtonDown(1)) 
					|| (Input.GetMouseButtonDown(2))) 
					&& (RectTransformUtility.RectangleContainsScreenPoint(dropArea, Input.mousePosition))
				)

				||

				(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began
					&& RectTransformUtility.RectangleContainsScreenPoint(dropArea, Input.GetTouch(0).position))
				)
			{
				gameController.catFallingNull.GetComponent<Animator>().Play("CatFallingNull");
				// Parenting to the falling null makes the cat follow the CatFallingNull animation.
				// OnCollisionEnter2D relies on this parent still being set to tell a first tray
				// hit apart from later contacts.
				transform.parent = gameController.catFallingNull.transform;
				isReleased = true;
				gameController.isCatFalling = true;

				rb.simulated = true;
				GetComponent<SpriteRenderer>().sortingLayerName = "Cats";

				/// Instantiate puff 01 and destroy after duration 
				puff01 = Instantiate(Puff01Prefab, new Vector3(activeCat.transform.position.x, activeCat.transform.position.y, 0.01f), Quaternion.identity); 
				Destroy(puff01, 0.56f);

				anim.Play("Cat"+prefabNumber+"_Drop");

				// The drop meow is indexed by level and clamped to the last clip. For example,
				// with 3 clips, level 1 uses clip 1 and level 7 uses clip 2.
				if (gameController.currentLvl <= (sfxDropMeow.Length-1))
					audioSfx.GetComponent<AudioSource>().clip = sfxDropMeow[gameController.currentLvl];
				else // final index
					audioSfx.GetComponent<AudioSource>().clip = sfxDropMeow[sfxDropMeow.Length-1];
                if (gameController.IsSfxOn()) 
                    audioSfx.GetComponent<AudioSource>().Play();
			}
		}


		/// Handle the interpolation of slow-mo
		if (isSlowMoTransitionActive)
		{
			// Time.deltaTime is scaled, so the ease itself slows down as timeScale falls.
			// SmoothStep clamps lerpPercent to 0..1, so an overshooting last frame still lands
			// exactly on timeScaleEnd.
			sloMoTransitionTimePassed += Time.deltaTime;
			float lerpPercent = sloMoTransitionTimePassed / slowMoDuration;
			Time.timeScale = Mathf.SmoothStep(timeScaleStart, timeScaleEnd, lerpPercent);

			if (sloMoTransitionTimePassed >= slowMoDuration)
			{
				isSlowMoTransitionActive = false;
				sloMoTransitionTimePassed = 0;
			}
		}

		/// Handle instantiation of cat motion trail duing slow-mo  
		if((gameController.isGameOver == false) && (Time.timeScale < 1f) && (Time.timeScale > 0f))
		{
			// The trail runs whenever time is slowed but not stopped, so a timeScale of 0 (paused)
			// spawns no copies.
			slowMoTrailTimeCounter += Time.deltaTime;

			Debug.Log("slowMoTrailTimeCounter = " + slowMoTrailTimeCounter);
			if(slowMoTrailTimeCounter >= slowMoTrailTime)
			{
				Debug.Log("FaderCat created");
				slowMoTrailTimeCounter = 0;

				// Each copy sits 0.01 further along z than the cat, shows the cat's current
				// sprite, and lives for 0.15 seconds.
				GameObject faderCat = Instantiate(gameController.faderCat, new Vector3(transform.position.x, transform.position.y, transform.position.z+0.01f), Quaternion.identity);
				if(gameController.isCatFacingLeft == false)
				{
					faderCat.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
				}
				SpriteRenderer faderCatSR = faderCat.GetComponent<SpriteRenderer>();
				faderCatSR.sprite = GetComponent<SpriteRenderer>().sprite;

				Destroy(faderCat, 0.15f);
			}
		}
	}


	/// <summary>
	/// Wind adds a constant horizontal force of windSpeed times WindSpeedMultiplier every physics
	/// step. Its sign comes from isWindFacingLeft, and no force is applied when windSpeed is 0 or
	/// below.
	/// </summary>
	void FixedUpdate () 
	{
		/// if wind is active
		if(gameController.isWindFacingLeft == true && gameController.windSpeed > 0)
		{
			Vector2 windForce = new Vector2(gameController.windSpeed * -GameConstants.WindSpeedMultiplier, 0);
	    	rb.AddForce(windForce);
		}
		else if(gameController.isWindFacingLeft == false && gameController.windSpeed > 0)
		{
			Vector2 windForce = new Vector2(gameController.windSpeed * GameConstants.WindSpeedMultiplier, 0);
	    	rb.AddForce(windForce);
		}
	}


	/// Called when isTrigger of any collider of this object hits the isTrigger of another collider
	void OnTriggerEnter2D(Collider2D collider)
	{
		// Fires at most once per cat, and only from LevelSlomoStarts onward, on a CircleCollider2D
		// whose object name contains "Person". The fixed timestep changes at once, while timeScale
		// eases in through Update.
		if(gameController.currentLvl >= GameConstants.LevelSlomoStarts && collider is CircleCollider2D && (collider.gameObject.name.Contains("Person")) && (wasSlomoTriggered == false))
		{
			timeScaleStart = 1f;
			Time.fixedDeltaTime = GameConstants.FixedTimestepSloMo;
				

			isSlowMoTransitionActive = true;
			wasSlomoTriggered = true;
		}
	}


    /// <summary>
    /// Every collision resets the escaped-people count and clears the spawner's active cat, even
    /// one that is ignored later. A tray attach needs both a parent (still falling) and an object
    /// named "Person"; any other contact takes the ground path, which clears the parent.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
	{
        /// Check if the parent of cat is not null (in case the cat has already collided with something and set the parent to null)
        Transform parent = gameObject.transform.parent;

		/// Reset number of people consecutively escaped
		gameController.numPeopleEscaped = 0;

		/// To help manage the number of cats on stage
		catSpawner.NullifyActiveCat();

        /// Prevent multiple collision calls on the cat for when it lands on the tea tray of a person
        if ((parent != null) && collision.gameObject.name.Contains("Person"))
        {
            // isAttached lets only the first person contact attach the cat. Later contact
            // callbacks return here before they can score again.
            lock(this)
            {
                if (isAttached) return;

                isAttached = true;
            }

            attachCatToPerson(collision, parent);
            collision.gameObject.GetComponent<Person>().ReactToCatCollision();

            // The screenshot coroutine is skipped when the controller reports an iPad.
            if (gameController.isIpad == false)
                StartCoroutine(gameController.screenshotRecorder.CaptureScreenshot(0.7f));
        }
		else
		{
        	landCatOnTheGround();

		}

	}


	/// --------------------------------------------
	/// Cat was attached to person's tea tray
	/// --------------------------------------------
	private void attachCatToPerson(Collision2D collision, Transform parent)
	{	
		Debug.Log("Cat has collided with person");

		if (transform.position.x < collision.transform.position.x)
		{
			isCatToLeftOfPerson = true;
		}
		else
		{
			isCatToLeftOfPerson = false;	
		}

		gameController.catFallingNull.GetComponent<Animator>().Play("CatFallingNullIdle");

		rb.simulated = false;
		gameController.isCatFalling = false;

		/// Remove from parent, and make sure park has right parent
		Time.timeScale = 1f;
		isSlowMoTransitionActive = false;
		Time.fixedDeltaTime = GameConstants.FixedTimestepStart;
		parent = collision.gameObject.transform;


		/// Set new parent of cat and child of person
		transform.parent = collision.gameObject.transform;


		/// Get reference to Person.cs
		Person person = parent.GetComponent<Person>();


		// The time bonus below uses this distance-based value, before any combo or edgy-cat
		// override changes pointValue.
		float catPersonDist = calculateDistanceBetweenCatAndPerson(collision);

		/// After calculating pointValue, add it to the game controller score
		int pointValue = calculatePoints(catPersonDist);


		/// Calculate points to add as time
		/// Bonus time of 3.0f is given, regardless of how many points scored and regardless of close or far landing
		float pointsToAdd = GameConstants.timerAddBase + Mathf.RoundToInt(pointValue/20);
		// pointValue/20 is integer division before rounding. For example, 30 gives 1 and 45 gives
		// 2, so the timer gets timerAddBase plus 1 or plus 2.
		gameController.AddToTimer(pointsToAdd);

		StartCoroutine(gameController.PauseTimerAfter(0.7f));



		// Shake grows with level. For example, level 5 starts at magnitude 0.36 and roughness
		// 0.034, before the per-outcome boosts below are added.
		float camShakeMagnitudeBoost = 0.31f + (gameController.currentLvl * 0.01f);
		float camShakeRoughnessBoost = 0.009f + (gameController.currentLvl * 0.005f);

		// Cat facing right but landed left of the person, or facing left but landed right.
		bool isFacingLeftComboAndCatHasMovedRight = (isCatToLeftOfPerson && !isFacingLeft);
		bool isFacingRightComboAndCatHasMovedLeft = (!isCatToLeftOfPerson && isFacingLeft);
		bool isPersonFacingLeftScale = (collision.transform.localScale.x < 0);

		// Facecat and supercat split these two cases by whether the person's x scale is mirrored,
		// so each pairing falls into exactly one of the two combos.
		bool isFacecatCombo = isFacingRightComboAndCatHasMovedLeft && !isPersonFacingLeftScale 
		|| isFacingLeftComboAndCatHasMovedRight && isPersonFacingLeftScale; 

		bool isSupercatCombo = isFacingRightComboAndCatHasMovedLeft && isPersonFacingLeftScale 
		|| isFacingLeftComboAndCatHasMovedRight && !isPersonFacingLeftScale; 

		transform.parent = collision.gameObject.transform;


		/// Perfect landing
		if(pointValue >= 20)
		{
			attachCatDefault(collision);

			camShakeMagnitudeBoost += 0.01f;
			camShakeRoughnessBoost += 0.005f;

			/// 50 points and 50 extra time
			if(pointValue >= GameConstants.PointValueMax)
			{
				pointValue = GameConstants.PointValueMax;

				if(!gameController.isTutorialRunning)
				{					
					// Deactivating the pop-up and then activating it again restarts it even if it
					// is already showing.
					gameController.popUpPurrrfect.gameObject.SetActive(false);
					gameController.popUpPurrrfect.gameObject.SetActive(true);
				}

				camShakeMagnitudeBoost += 0.04f;
				camShakeRoughnessBoost += 0.04f;
			}
		}
		/// Edgecat
		else if(isFacecatCombo || isSupercatCombo)
		{
			if(isFacecatCombo)
			{
				attachCatFacecat(collision);
			}
			else // supercat
			{
				attachCatSupercat(collision);
			}

			// Consecutive edge landings count up here. The default, barely and ground paths reset
			// the count to 0, so the third edge landing in a row pays ptValueEdgyCat.
			gameController.lifeOnTheEdgeCount++;

			/// Up to 3 lucky shots in a row awarded
			if(gameController.lifeOnTheEdgeCount >= 3)
			{
				gameController.popUpEdgyCat.gameObject.SetActive(false);
				gameController.popUpEdgyCat.gameObject.SetActive(true);

				/// 100 + 100 extra time
				pointValue = GameConstants.ptValueEdgyCat;

				camShakeMagnitudeBoost += 0.05f;
				camShakeRoughnessBoost += 0.06f;
			}
			else
			{
				/// 20 + 10 extra time
				pointValue = 30;

				if(isFacecatCombo)
				{
					if(!gameController.isTutorialRunning)
					{	
						gameController.popUpFacecat.gameObject.SetActive(false);
						gameController.popUpFacecat.gameObject.SetActive(true);
					}
				}
				else
				{
					if(!gameController.isTutorialRunning)
					{
						gameController.popUpSupercat.gameObject.SetActive(false);
						gameController.popUpSupercat.gameObject.SetActive(true);
					}
				}

				camShakeMagnitudeBoost += 0.01f;
				camShakeRoughnessBoost += 0.01f;
			}
		}
		/// Barely cat
		else
		{
			attachCatBarely(collision);
		}

		gameController.mainCamera.GetComponent<PerlinShake>().PlayShake(camShakeMagnitudeBoost, camShakeRoughnessBoost);

		/// Add points based on accuracy of landing to HighScore, which also updates Score
		gameController.IncrementScore(pointValue);

		StartCoroutine(gameController.DeactivatePopUps());


		Debug.Log("Cat.cs pointValue = " + pointValue);

		/// Stops cat from rolling off person
		rb.constraints = RigidbodyConstraints2D.FreezeAll;

        /// Play sfx
        audioSfx.GetComponent<AudioSource>().clip = sfxHit;
        if (gameController.IsSfxOn()) 
            audioSfx.GetComponent<AudioSource>().Play();

		puff02 = Instantiate(Puff02Prefab, activeCat.transform.position, Quaternion.identity);
		puff02.transform.parent = collision.gameObject.transform;
		Destroy(puff02, 0.3f);


		// One coin per 10 points with integer division. For example, 30 points spawn 3 coins,
		// started 0, 0.05 and 0.1 seconds later.
		int numCoins = pointValue/10;

		Debug.Log("numCoins = " + numCoins);
		for(int i = 0; i < numCoins; i++)
		{
			StartCoroutine(spawnCoin(i * 0.05f));
		}
	}


	/// <summary>
	/// coinInst is overwritten by each coroutine. Each coin is still destroyed through its own
	/// Destroy call 2.5 seconds after it spawns.
	/// </summary>
	IEnumerator spawnCoin(float delay)
	{
        yield return new WaitForSeconds(delay);

        coinInst = Instantiate(coin, transform.position + new Vector3(0.1f, 0.05f, -0.1f), Quaternion.identity);
     	Rigidbody2D coinRB = coinInst.GetComponent<Rigidbody2D>();
        coinRB.velocity = new Vector2(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(1.5f, 3.0f));
        Destroy(coinInst, 2.5f); // Destroy after duration
	}


	private float calculateDistanceBetweenCatAndPerson(Collision2D collision)
	{
		float personX = collision.collider.gameObject.GetComponent<BoxCollider2D>().bounds.center.x;
		float catX = this.gameObject.GetComponent<BoxCollider2D>().bounds.center.x;

		float catPersonDist = Mathf.Abs(personX - catX);

		Debug.Log("HIT! catPersonDist = " + (catPersonDist));

		return catPersonDist;
	}

	/// points max is 50, to match the extra time given
	private int calculatePoints(float catPersonDist)
	{		
		// Starts from the base value and is only raised for distances below catPersonDistMax.
		int pointValue = GameConstants.PointValueBase;

		if(catPersonDist < catPersonDistMin)
		{
			pointValue = GameConstants.PointValueMax;
		}
		else if(catPersonDist < catPersonDistMax)
		{		
			int pointRangeMin = GameConstants.PointValueBase;
			float catDistRange = catPersonDistMax - catPersonDistMin;
			// Linear accuracy from 1 at the minimum distance to 0 at the maximum. For example, a
			// distance of 0.04 gives (0.06-0.04)/0.04 = 0.5, so rawPoints falls halfway between
			// base and max.
			float hitAccuracy = (catPersonDistMax - catPersonDist) / catDistRange;
			float pointRange = GameConstants.PointValueMax - pointRangeMin;
			float rawPoints = pointRangeMin + hitAccuracy * pointRange;
			// Snaps rawPoints to the nearest whole multiple of the base value.
			float rounded = Mathf.RoundToInt(rawPoints / pointRangeMin) * pointRangeMin;
			pointValue = (int)rounded;
			Debug.Log("Cat catPersonDist = " + catPersonDist + "; catDistRange = " + catDistRange + "; hitAccuracy = " + hitAccuracy
				+ "; pointRange = " + pointRange + "; rawPoints = " + rawPoints + "; rounded = " + rounded);
		}

		Debug.Log("Cat pointValue = " + pointValue);

		return pointValue;
	}



    private void landCatOnTheGround()
    {
        Debug.Log("Cat has collided with ground");

		gameController.catFallingNull.GetComponent<Animator>().Play("CatFallingNullIdle");

		// Physics stops and the cat is frozen, so it no longer falls, drifts or rolls.
		rb.simulated = false;
		gameController.isCatFalling = false;

		/// Stops cat from rolling out from underneath newly spawned tea tray person
		rb.constraints = RigidbodyConstraints2D.FreezeAll;

		hasCatHitTheGround = true;

		/// Detach object from its parent
		rb.transform.parent = null;

		anim.Play("Cat"+prefabNumber+"_Land");


		// In the tutorial a ground landing only respawns the cat. Outside the tutorial it plays
		// the game-over sound, restores normal time and the fixed timestep, and calls RespawnCat.
		if(gameController.isTutorialRunning)
		{
			gameController.RespawnCatForTutorial();
		}
		else
		{
			audioSfx.GetComponent<AudioSource>().clip = sfxGameOver;
            if (gameController.IsSfxOn()) 
                audioSfx.GetComponent<AudioSource>().Play();

			Time.timeScale = 1f;
			isSlowMoTransitionActive = false;
			Time.fixedDeltaTime = GameConstants.FixedTimestepStart;

			gameController.RespawnCat();		
		}


		gameController.lifeOnTheEdgeCount = 0;
    }


	private void attachCatDefault(Collision2D collision)
	{
		// The default attach uses the same centred local position and animation as a barely
		// landing, but shows no pop-up.
		transform.localPosition = new Vector3(0.0f, GameConstants.catAttachMidPosY, 0f);

		anim.Play("Cat"+prefabNumber+"_Attach");

		gameController.lifeOnTheEdgeCount = 0;
	}

	private void attachCatFacecat(Collision2D collision)
	{
		// Front and back attach positions come from GameConstants and are local to the person the
		// cat is now parented to.
		transform.localPosition = new Vector3(GameConstants.catAttachFrontPosX, GameConstants.catAttachFrontPosY, 0f);

		anim.Play("Cat"+prefabNumber+"_AttachFront");
	}

	private void attachCatSupercat(Collision2D collision)
	{
		transform.localPosition = new Vector3(GameConstants.catAttachBackPosX, GameConstants.catAttachBackPosY, 0f);

		anim.Play("Cat"+prefabNumber+"_AttachBack");
	}

	private void attachCatBarely(Collision2D collision)
	{
		transform.localPosition = new Vector3(0.0f, GameConstants.catAttachMidPosY, 0f);

		anim.Play("Cat"+prefabNumber+"_Attach");

		if(!gameController.isTutorialRunning)
		{
			gameController.popUpBarely.gameObject.SetActive(false);
			gameController.popUpBarely.gameObject.SetActive(true);
		}

		gameController.lifeOnTheEdgeCount = 0;
	}




	IEnumerator AdvanceLevelAfterDelay()
	{
		Debug.Log("AdvanceLevelAfterDelay() currentlevel = " + gameController.currentLvl);
		
		// Waits GameConstants.advanceLevelDelay seconds before asking the controller to advance
		// the level or building.
		yield return new WaitForSeconds(GameConstants.advanceLevelDelay);

		gameController.AdvanceLevelOrBuilding();

		Debug.Log("AdvanceLevel() called from Cat.cs");
	}


	void OnBecameInvisible() 
	{
        DestroyObject(this);
    }

    #region PauseableObserver Members
    /// <summary>
    /// Pause and Unpause only gate the drop input in Update; physics, slow-mo and the trail keep
    /// running.
    /// </summary>
    public void Pause()
    {
        isPaused = true;
    }

    public void Unpause()
    {
        isPaused = false;
    }

    #endregion





	IEnumerator ScurryAfterDelay()
    {
        // After the delay, the cat runs horizontally at CatScurrySpeed in a random direction. For
        // a rightward run, the sprite is mirrored by negating its current x scale.
        yield return new WaitForSeconds(GameConstants.CatScurryDelaySeconds);

        /// 50% chance the cat starts running left or right
        bool isRunningLeft = Utils.GetRandomBool();

        float scurryXVelocity = GameConstants.CatScurrySpeed;

        if (isRunningLeft == true)
        {
            scurryXVelocity *= -1;
        }
        else
        {
            /// Flip the sprite to face right
            rb.transform.localScale = new Vector2(rb.transform.localScale.x * -1, rb.transform.localScale.y);
        }

        rb.velocity = new Vector2(scurryXVelocity, 0);
    }
}
