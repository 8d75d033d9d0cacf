/*
 * Runs one game scene: menus, the countdown timer, score, camera moves, wind and traffic
 * difficulty, building and level progression, music, high scores, saved settings and the purchase
 * screens. Start loads saved settings, builds the building-level table, and either shows the start
 * menu or, after a scene reload, starts play at once. Update then runs the timer and whichever
 * camera tween flag is set. Progression goes from AdvanceLevelOrBuilding into AdvanceLevel,
 * AdvanceBuilding or the chopper steps; each recomputes lvlY and the camera targets before
 * MoveSpawners places the person spawners. Menus are shown only through a stack whose top entry
 * alone is active. Settings, reload flags and the purchaser object are static, so they survive
 * scene reloads.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class GameController : MonoBehaviour {

	[Header ("Buildings and Levels")]
	public GameObject[] bldg00Levels;
	public GameObject[] bldg01Levels;
	public GameObject[] bldg02Levels;
	/// <summary>
	/// CalcLvlY indexes these by currentChopperLvl, and only once isChopperActive is set.
	/// </summary>
	public GameObject[] chopperLvlRefs;
	public bool isChopperActive;
	/// <summary>
	/// Jagged array filled in Start. currentBldg picks the row and currentLvl picks the entry
	/// within it.
	/// </summary>
	[HideInInspector] public GameObject[][] bldgLevelsArray;
	[HideInInspector] public GameObject[] currentBldgLevels;
	[HideInInspector] public int currentBldg;
	[HideInInspector] public int currentLvl;
	/// <summary>
	/// Set to -1 by StartGame to mean the chopper phase has not begun. AdvanceChopper's first step
	/// raises it to 0.
	/// </summary>
	[HideInInspector] public int currentChopperLvl;
	/// <summary>
	/// Last valid index of currentBldgLevels, recomputed whenever the building changes.
	/// AdvanceLevelOrBuilding compares currentLvl with it to choose between a new level and a new
	/// building.
	/// </summary>
	[HideInInspector] public int maxLvl;
	[HideInInspector] public GameObject currentWindow;
	[HideInInspector] public GameObject previousWindow;
	/// <summary>
	/// Written only by CalcLvlY and read by CalcCamSize, CalcCamY and CalcCamZ. CalcLvlY must run
	/// first, or those helpers use the height of the previous level.
	/// </summary>
	float lvlY;

	[Space]
	public bool developerTestMode;
	public int windSpeed;
	public bool isWindFacingLeft;

	[Header ("Menus and UI")]
	public GameObject startMenu;
	public GameObject mainMenuBottomRow;
	public GameObject catDropTitle;
	public GameObject masterTitle;
	public GameObject tapToStart;
	public GameObject tapToPause;
	public Canvas gameplayCanvas;
	public Button pauseButton;
	public GameObject menuBG;
	public Button catCrewButton;
  public GameObject catCrewMenu;
	public Button removeAdsButton;
	public GameObject removeAdsMenu;
  public Sprite removeAdsPressed;
	public Button settingsButton;
	public GameObject settingsMenu;
	public Sprite settingsBtnPressed;
	public GameObject pauseMenu;
	public SoundController soundController;
	public Button highScoresButton;
	public GameObject retryButton;
	public GameObject helpMenu;
	public GameObject highScoreMenu;
	public GameObject shareScoreButton;
	public GameObject screenshotSelector;
	public Button screenshotSelectorLeftArrow;
	public Button screenshotSelectorRightArrow;
	public GameObject highScoreInputMenu;
	public GameObject clearScoresModal;
	public GameObject buyModal;
	public Button[] buyButtons;
	public GameObject alreadyPurchasedModal;
	public GameObject purchaseInProgressModal;
	public GameObject restoreInProgressModal;
	public GameObject thanksModal;
	public GameObject quitConfirmationModal;
	public GameObject noPurchasesToRestoreModal;
	public GameObject restoreFailedModal;
	public GameObject[] restorePurchasesButtons;
	public GameObject[] uiElementsAboveRestoreButtons;
	public GameObject gameOverMenu;
	public GameObject gameplayObjects;
	public GameObject personSpawner;
	public GameObject catSpawner;
	public GameObject catFallingNull;
	public CatSpawner catSpawnerScript;
	public GameObject clickDropArea;
	public GameObject gameCenter;
	public GameObject chopper;
	public GameObject debugEndGameToggle;

  /// <summary>
  /// Static, and kept alive with DontDestroyOnLoad, so one purchaser outlives scene reloads. Each
  /// new GameController only re-points its gameController reference.
  /// </summary>
  private static GameObject purchaser = null;

  string[] gameOverTextOptions = new string[] { "TIME'S UP!", "SO CLOSE!", "NEXT TIME!" };
  string[] gameOverWinTextOptions = new string[] { "YOU WIN!", "WOW, YOU WON!", "OMG, YOU WON!" };

  /// <summary>
  /// Matches the literal two-character placeholder. ShowEnterHighScoreMenu replaces one occurrence
  /// per call, so the placeholders fill in the order they appear in the template.
  /// </summary>
  Regex regexInterpolator = new Regex(Regex.Escape("%@"));

	[Space]
	[Header ("Cats")]
	public GameObject[] catPrefabs;
	public GameObject faderCat;
	public Sprite[] catHeads;
	/// <summary>
	/// Indices into catPrefabs, filled by LoadCatPrefabs.
	/// </summary>
	public int[] selectedCats;
  public int previousCat;
	/// <summary>
	/// Cycles 0, 1, 2, 0 through AdvanceCurrentCatInt.
	/// </summary>
	public int currentCat;
	public bool[] isCatAwake;
  public Image[] catCrewHeads;
	public Image[] asleepIndicators;
  public List<GameObject> gameOverCatPrefabs;

  [HideInInspector] public GameObject[] catCrew;
  [HideInInspector] public GameObject[] cats;
  [HideInInspector] public GameObject[] targets;
  [HideInInspector] public GameObject[] drops;
  [HideInInspector] public GameObject[] crosshairs;

	[Space]
	[Header ("Cars")]
	public GameObject[] cars;

	[Space]
	public Text scoreText;
	public Image coin;
	public Image windArrow;
	public Text windText;
	public GameObject windIndicator;
	public Text gameOverText;
	public Text gameOverScoreText;
	public Text highScores;
	public Text highScoreInputSubheader;
	public string highScoreInputTemplateText;
	public InputField nameInputField;
	public Text nameField;
	public Camera mainCamera;
	public ScreenshotRecorder screenshotRecorder;
	public WindZone windZone;
	public bool isCatFacingLeft;
	public bool isTutorialRunning;
	public Image tapAnywhereToDrop;
	public Image clocksTicking;
	public GameObject crosshairsPrefab;
	GameObject personToCrosshair;
	public Image warning;
	public Image warningRushHour;
  public GameObject popUpAddCatLife;
  public Text popUpAddCatLivesText;
  public GameObject popUpSubtractCatLife;
	public Text popUpSeconds;
	public Text popUpSubtractPointsLeft;
	public Text popUpSubtractPointsRight;
	public Text popUpBarely;
	public Text popUpPurrrfect;
	public Text popUpFacecat;
	public Text popUpSupercat;
	public Text popUpEdgyCat;
	public int lifeOnTheEdgeCount;
	public Light lightBG;
	public Light lightTarget;
	public Light lightFG;
  Animator anim;
  /// <summary>
  /// Static so the loaded settings stay valid across scene reloads. It stays null until
  /// LoadGameSettings runs.
  /// </summary>
  static GameSettings gameSettings;
  /// <summary>
  /// RestartGame sets this just before reloading the scene. The next Start reads it, clears it,
  /// hides the start menu and calls StartGame(false).
  /// </summary>
  static bool wasSceneReloaded;
  /// <summary>
  /// Carries the debug end-game toggle's on state across a reload, because the toggle itself is
  /// rebuilt with the scene.
  /// </summary>
  static bool wasDebugSceneReloaded;

	/// <summary>
	/// These three are captured from the camera in Start. Level 0 and the respawn camera move
	/// return to them.
	/// </summary>
	public float camStartSize;
	public float camPosYStart;
	public float camPosZStart;
	/// <summary>
	/// Start values of the game-over camera tween, snapshotted in GameOverCamMove or
	/// GameWinCamMove.
	/// </summary>
	public float camSize;
	public float camPosX;
	public float camPosY;
	public float camPosZ;
  /// <summary>
  /// Target of the game-over tween: the active cat's X and Y, at the starting camera Z.
  /// </summary>
  public float camTargetPosX;
  public float camTargetPosY;
  public float camTargetPosZ;
	public float camMoveTimePassed;
	public float personSpawnerXBuffer;
	public int score;
	public int prevScore;
	public int prevBldgScore;
	public int finalScore;
	public int catLives;
  public int numPeopleEscaped;
	bool isZoomStarted;
	bool isBldgCamMoveStarted;
	public bool isGameOver;
	public bool isGameOverCamMoveStarted;
	public bool isRespawnCamMoveStarted;
	public bool isRespawning;
	public bool isRestarting;
	public bool isBuildingAdvancing;

	float initialCameraZoom;
	float targetCameraZoom;
  float initialCameraX;
  float targetCameraX;
  float initialCameraY;
  float targetCameraY;
  float initialCameraZ;
  float targetCameraZ;
  float zoomTimePassed;
  float bldgCamMoveXTimePassed;
  float bldgCamMoveYTimePassed;
  /// <summary>
  /// Set to 0.7 in AdvanceBuilding. It is the divisor for the Y, Z and zoom part of the building
  /// camera move.
  /// </summary>
  float bldgCamMoveYTime;
  float respawnCamMoveTimePassed;
	const float leftRotationDegrees = -180f;
	const float rightRotationDegrees = 180f;
  public bool isWindStarted;
  public bool isTrafficStarted;
	bool isShowingHighScores;
	public bool IsPauseMenuActive;
  public bool isTimerRunning;
	/// <summary>
	/// Seconds left. Update decrements it with scaled time and displays the ceiling, so 2.4 shows
	/// as 3.
	/// </summary>
	public float timer;
	public Text timerText;
	public Text warningCountdown;
	public Image warningSleepyCat;
	public bool isWarningCountdownPlaying;
	public bool isWarningSleepyCatPlaying;
	public bool isTimerRedFlashSlowPlaying;
	public bool isTimerRedFlashFastPlaying;
	public bool isCatFalling;
	public bool isIpad;
	bool isWindTransitionStarted;
	float windTransitionTimePassed;
  List<GameObject> carPrefabs;

	public PauseSubject pauseSubject = new PauseSubject();
	/// <summary>
	/// Time scale captured at pause. Unpausing restores it, so a 0.4 slow-motion game over resumes
	/// at 0.4 instead of 1.
	/// </summary>
	float pausedTimeScale = 1.0f;

	// Particle Systems
	public ParticleSystem rainParticleSystem;

	// Audio
	public GameObject audioMusicMelody;
	public GameObject audioMusicBass;
	public GameObject audioMusicDrums;
	public GameObject audioSfx;

	public AudioClip musicMenuMelody;
	public AudioClip musicMenuDrums;

	public AudioClip musicNewYorkMelody;
	public AudioClip musicNewYorkBass;
	public AudioClip musicNewYorkDrums;

	public AudioClip musicBldgAdvance;
	public AudioClip musicChopper;
	public AudioClip musicGameWin;

	public AudioClip sfxStart;
	public AudioClip sfxGameOver;
	public AudioClip sfxCountdown;
	public AudioClip sfxPause;

	public float audioMusicOnVolume;
	public float audioSfxOnVolume;

  /// <summary>
  /// Only the top menu is active and interactable. PushMenu and PopMenu keep that rule, and PopMenu
  /// falls back to the start menu when the stack empties outside pause.
  /// </summary>
  Stack<GameObject> menuStack = new Stack<GameObject>();

	void Awake () {
		// Runs once per scene load, before Start.
		Application.targetFrameRate = 60;
    TouchScreenKeyboard.hideInput = true;

    // The restore-purchase buttons start hidden.
    foreach(GameObject button in restorePurchasesButtons) {
      button.SetActive(false);
    }

    // Each listed element moves 240 units down in anchored position. The shift is relative to the
    // current position, so it happens once per scene instance.
    foreach(GameObject uiElement in uiElementsAboveRestoreButtons) {
      RectTransform rectTransform = uiElement.GetComponent<RectTransform>();
      Vector3 pos = rectTransform.anchoredPosition3D;
      rectTransform.anchoredPosition3D = new Vector3(pos.x, pos.y - 240, pos.z);
    }
	}

	void Start () {
    if (!Debug.isDebugBuild) {
      debugEndGameToggle.GetComponent<Toggle>().isOn = false;
      debugEndGameToggle.SetActive(false);
    }

    UpdateWindSpeedText();
    // Settings must load before LoadCatPrefabs and the sound toggles below, because both read
    // gameSettings.
    LoadGameSettings();
    LoadCatPrefabs();
		LoadPauseableObservers();

		Time.timeScale = 1f; // Time.timeScale should always be 1 at start of Start() in case the game gets paused and restarted.
    Debug.Log("Start() currentLevel = " + currentLvl);
		carPrefabs = Utils.LoadPrefabs("Car");
    // After a reload from RestartGame the start menu is skipped. Otherwise it becomes the base
    // entry of the menu stack.
    if (wasSceneReloaded) {
      startMenu.SetActive(false);
    } else {
      PushMenu(startMenu);
    }
		gameplayObjects.SetActive(false);
		scoreText.text = string.Empty;
		// Snapshot of the camera as laid out in the scene. It is the level-0 framing used by
		// SetStartingCamPosition and respawn.
		camStartSize = mainCamera.orthographicSize;
		camPosYStart = mainCamera.transform.position.y;
		camPosZStart = mainCamera.transform.position.z;
		catSpawnerScript = catSpawner.GetComponent<CatSpawner>();
		windIndicator.SetActive(false);
		warning.gameObject.SetActive(false);
    warningRushHour.gameObject.SetActive(false);
		warningCountdown.gameObject.SetActive(false);
    isWarningCountdownPlaying = false;
		// The template is saved before any placeholder is replaced, so every later high-score
		// prompt starts from the raw text.
		highScoreInputTemplateText = highScoreInputSubheader.text;
		personSpawnerXBuffer = GameConstants.PersonSpawnerXBuffer;
		bldgLevelsArray = new GameObject[3][];
		bldgLevelsArray [0] = bldg00Levels;
		bldgLevelsArray [1] = bldg01Levels;
		bldgLevelsArray [2] = bldg02Levels;

		// Recorded volumes of the two sources.
		audioMusicOnVolume = audioMusicMelody.GetComponent<AudioSource>().volume;
		audioSfxOnVolume = audioSfx.GetComponent<AudioSource>().volume;

		soundController.SetMusicToggleValue(gameSettings.isMusicOn);
		soundController.SetSfxToggleValue(gameSettings.isSfxOn);
		audioMusicMelody.GetComponent<AudioSource>().clip = musicMenuMelody;
		audioMusicMelody.GetComponent<AudioSource>().Play();

		anim = GetComponent<Animator>();
		screenshotRecorder = mainCamera.GetComponent<ScreenshotRecorder>();

    // The purchaser is created only the first time any GameController starts. Its Start is called
    // directly here, right after AddComponent.
    if (purchaser == null) {
      purchaser = new GameObject();
      DontDestroyOnLoad(purchaser.gameObject);
      purchaser.AddComponent<Purchaser>();
      Purchaser purchaserScript = purchaser.GetComponent<Purchaser>();
      purchaserScript.gameController = this;
      purchaserScript.Start();
    }

    // Runs on every scene load, because the GameController the purchaser pointed to was destroyed
    // with the old scene.
    purchaser.GetComponent<Purchaser>().gameController = this;
    RequestBanner();

    // Incremented on every Start, including reloads. Example: playCount goes from 9 to 10, 10 % 10
    // is 0, so a player without the upgrade sees the buy modal. The reload flag is cleared there,
    // so play does not start on its own.
    gameSettings.playCount++;
    SaveGameSettings();
    if (!gameSettings.isAdFreeUpgrade && gameSettings.playCount % 10 == 0) {
      // Push buy menu to take focus every 10 plays
      PushMenu(buyModal);
      wasSceneReloaded = false;
    } else {
      if (wasSceneReloaded) {
        wasSceneReloaded = false;
        // A debug reload brings the end-game toggle back on before StartGame reads it.
        if (wasDebugSceneReloaded) {
          SetDebugEndGameToggleValue(true);
          wasDebugSceneReloaded = false;
        }

        StartGame(false);
      }
    }

	}

	void Update() {
		// The timer has three stages, each triggered once by its flag. Between 6 and 3 seconds
		// left the text flashes slowly. Between 3 and 0 it flashes fast, the countdown beeps start
		// and the warning shows. At 0 or below the timer stops.
		if (isTimerRunning) {
			timer -= Time.deltaTime;
			timerText.text = Mathf.CeilToInt(timer).ToString();

			// The flags stop each animation from restarting every frame while the timer stays in
			// its range.
			if (timer <= 6f && timer > 3f && !isTimerRedFlashSlowPlaying) {
				StartTimerTextAnimation("TextRedFlashSlow");
				isTimerRedFlashSlowPlaying = true;
			} else if (timer <= 3f && timer > 0f && !isTimerRedFlashFastPlaying) {
				StartTimerTextAnimation("TextRedFlashFast");
        StartCoroutine(PlayCountdownSfx());
				// The slow flag is cleared so that only one stage flag is set at a time.
				isTimerRedFlashSlowPlaying = false;
				isTimerRedFlashFastPlaying = true;

				if (!isWarningCountdownPlaying && !isTutorialRunning) {
					warningCountdown.gameObject.SetActive(true);
					isWarningCountdownPlaying = true;
				}
			} else if (timer <= 0) {
				isTimerRunning = false;
				isTimerRedFlashSlowPlaying = false;
				isTimerRedFlashFastPlaying = false;
				StartTimerTextAnimation("TextRed");

				// While a cat is falling, game over is not raised here; the timer simply stays
				// stopped.
				if (!isCatFalling) {
					isGameOver = true;
					Cat.isGameOver = true;
					GameOverMenu();
				}
			}

			// The countdown warning mirrors the timer text every frame.
			warningCountdown.text = timerText.text;
		}

		// The camera tweens are exclusive and checked in this order: game over, zoom, building
		// move, respawn. Mathf.SmoothStep clamps its fraction to 0..1, so the frame that
		// overshoots the duration lands exactly on the target.
		if (isGameOverCamMoveStarted) {
			camMoveTimePassed += Time.deltaTime;
			float fraction = camMoveTimePassed / GameConstants.gameOverCamMoveTime;
			mainCamera.orthographicSize = Mathf.SmoothStep(camSize, GameConstants.gameOverCamTargetSize, fraction);
			mainCamera.transform.position = new Vector3(
				Mathf.SmoothStep(camPosX, camTargetPosX, fraction),
				Mathf.SmoothStep(camPosY, camTargetPosY, fraction),
        Mathf.SmoothStep(camPosZ, camTargetPosZ, fraction)
			);
			if (camMoveTimePassed >= GameConstants.gameOverCamMoveTime) {
				isGameOverCamMoveStarted = false;
				camMoveTimePassed = 0;
			}
		} else if (isZoomStarted) {
			zoomTimePassed += Time.deltaTime;
			float fraction = zoomTimePassed / GameConstants.TotalZoomTimeInSeconds;
			mainCamera.orthographicSize = Mathf.SmoothStep(initialCameraZoom, targetCameraZoom, fraction);
			mainCamera.transform.position = new Vector3(Mathf.SmoothStep(initialCameraX, targetCameraX, fraction), Mathf.SmoothStep(initialCameraY, targetCameraY, fraction), Mathf.SmoothStep(initialCameraZ, targetCameraZ, fraction));
			if (zoomTimePassed >= GameConstants.TotalZoomTimeInSeconds) {
				isZoomStarted = false;
				zoomTimePassed = 0;
			}
		} else if (isBldgCamMoveStarted) {
			// X moves over bldgCamMoveTime. Y, Z and zoom start only after bldgCamMoveYStartTime
			// and use their own timer and bldgCamMoveYTime. The whole move ends when the X timer
			// reaches bldgCamMoveTime.
			bldgCamMoveXTimePassed += Time.deltaTime;
			float fraction = bldgCamMoveXTimePassed / GameConstants.bldgCamMoveTime;
			mainCamera.transform.position = new Vector3(
				Mathf.SmoothStep(initialCameraX, targetCameraX, fraction),
				mainCamera.transform.position.y,
				mainCamera.transform.position.z
			);

			if (bldgCamMoveXTimePassed > GameConstants.bldgCamMoveYStartTime) {
				bldgCamMoveYTimePassed += Time.deltaTime;
				float fractionY = bldgCamMoveYTimePassed / bldgCamMoveYTime;
				mainCamera.transform.position = new Vector3(
					mainCamera.transform.position.x,
					Mathf.SmoothStep(initialCameraY, targetCameraY, fractionY),
          Mathf.SmoothStep(initialCameraZ, targetCameraZ, fractionY)
				);
				mainCamera.orthographicSize = Mathf.SmoothStep(initialCameraZoom, targetCameraZoom, fractionY);
			}

			// Sudden Windy Gust When Advancing
			float windGustDirection = isWindFacingLeft ? -1 : 1;
			// The start value is the current windMain, so each frame moves part of the way toward
			// the target. Example: windSpeed 4 blowing left gives a target of 4 × 0.45 × -1 =
			// -1.8.
			windZone.windMain = Mathf.SmoothStep(windZone.windMain, windSpeed * 0.45f * windGustDirection, fraction * 0.3f);

			if (bldgCamMoveXTimePassed >= GameConstants.bldgCamMoveTime) {
				isBldgCamMoveStarted = false;
				bldgCamMoveXTimePassed = 0;
				bldgCamMoveYTimePassed = 0;
			}
		} else if (isRespawnCamMoveStarted) {
			respawnCamMoveTimePassed += Time.deltaTime;
			float fraction = respawnCamMoveTimePassed / GameConstants.respawnCamMoveTime;
			mainCamera.orthographicSize = Mathf.SmoothStep(initialCameraZoom, targetCameraZoom, fraction);
			mainCamera.transform.position = new Vector3(
				Mathf.SmoothStep(initialCameraX, targetCameraX, fraction),
				Mathf.SmoothStep(initialCameraY, targetCameraY, fraction),
				Mathf.SmoothStep(initialCameraZ, targetCameraZ, fraction)
			);

			// Sudden Windy Gust When Advancing
			float windGustDirection = isWindFacingLeft ? -1 : 1;
      windZone.windMain = Mathf.SmoothStep(windZone.windMain, windSpeed * 0.45f * windGustDirection, fraction * 0.3f);

			if (respawnCamMoveTimePassed >= GameConstants.respawnCamMoveTime) {
				isRespawnCamMoveStarted = false;
				respawnCamMoveTimePassed = 0;
			}
		}

		// This runs alongside any camera tween. It eases windMain toward the new direction for one
		// second after UpdateWind.
		if (isWindTransitionStarted) {
			windTransitionTimePassed += Time.deltaTime;
			const float windTransitionTime = 1f;
			float fraction = windTransitionTimePassed / windTransitionTime;
			float windGustDirection = isWindFacingLeft ? -1 : 1;
			windZone.windMain = Mathf.SmoothStep(windZone.windMain, windSpeed * 0.45f * windGustDirection, fraction * 0.3f);
			if (windTransitionTimePassed >= windTransitionTime) {
				isWindTransitionStarted = false;
				windTransitionTimePassed = 0;
			}
		}

		// Restart when spacebar is pressed while starting or during game over
		if (Input.GetKeyDown (KeyCode.Space) || Input.GetKeyDown (KeyCode.Return)) {
			if (startMenu.activeSelf) {
				StartGame();
			}
			if (gameOverMenu.activeSelf) {
        RestartGame();
			}
			if (highScoreMenu.activeSelf && !isShowingHighScores) {
				PopMenu();
			}
		}
		// Return also submits the name in the high-score input menu.
		if (Input.GetKeyDown (KeyCode.Return) && highScoreInputMenu.activeSelf) {
			SetAndShowHighScores();
		}

		if (Input.GetKeyDown(KeyCode.Escape) && startMenu.activeSelf) {
			PushMenu(quitConfirmationModal);
		}

	}

  public GameObject[] LoadCatPrefabs() {
    // Requires gameSettings to be loaded. Master mode picks prefabs 3 to 5 and normal mode 0 to 2,
    // so catPrefabs needs at least six entries once master mode is on.
    selectedCats = new int[GameConstants.catCrewSize];

    if (gameSettings.isMasterModeOn) {
			masterTitle.SetActive(true);
			selectedCats[0] = 3;
			selectedCats[1] = 4;
			selectedCats[2] = 5;
		} else {
			masterTitle.SetActive(false);
			selectedCats[0] = 0;
			selectedCats[1] = 1;
			selectedCats[2] = 2;
		}

    catCrew = new GameObject[GameConstants.catCrewSize];
    catCrew[0] = catPrefabs[selectedCats[0]];
    catCrew[1] = catPrefabs[selectedCats[1]];
    catCrew[2] = catPrefabs[selectedCats[2]];

		return catCrew;
	}

  public void ToggleMusic(bool isMusicOn) {
		// Each toggle is written to disk at once through SaveGameSettings.
		soundController.ToggleMusic(isMusicOn);

		gameSettings.isMusicOn = isMusicOn;
		SaveGameSettings();

    Debug.Log("gameSettings.isMusicOn = " + gameSettings.isMusicOn);
  }

  public void ToggleSfx(bool isSfxOn) {
		soundController.ToggleSfx(isSfxOn);

		gameSettings.isSfxOn = isSfxOn;
		SaveGameSettings();

    Debug.Log("gameSettings.isSfxOn = " + gameSettings.isSfxOn);
  }

	public bool IsSfxOn() {
		return soundController.IsSfxOn();
	}

	public IEnumerator PlayCountdownSfx() {
		// Plays up to three beeps one second apart. The second and third play only while the
		// countdown warning is still on, so AddToTimer silences them. The waits use scaled time.
		audioSfx.GetComponent<AudioSource>().PlayOneShot(sfxCountdown);
		yield return new WaitForSeconds(1f);
		if (isWarningCountdownPlaying) {
      audioSfx.GetComponent<AudioSource>().PlayOneShot(sfxCountdown);
      yield return new WaitForSeconds(1f);
    }
    if (isWarningCountdownPlaying) {
      audioSfx.GetComponent<AudioSource>().PlayOneShot(sfxCountdown);
    }
	}

  public void SetDebugEndGameToggleValue(bool isDebugEndGameOn) {
    debugEndGameToggle.GetComponent<Toggle>().isOn = isDebugEndGameOn;
  }

  public bool IsPaused() {
    return pauseSubject.IsPaused;
  }

	public void StartGame(bool startTutorial = true) {
		// Resets time scale and pitch, which a game over or chopper stage may have changed before
		// a restart.
		Time.timeScale = 1f;
		audioMusicMelody.GetComponent<AudioSource>().pitch = 1f;
		audioSfx.GetComponent<AudioSource>().pitch = 1f;

    Cat.isGameOver = false;
		tapToPause.SetActive(false);

    // With the debug toggle on, play starts at building 2, level 6, just before the chopper
    // condition in AdvanceLevelOrBuilding.
    if (!debugEndGameToggle.GetComponent<Toggle>().isOn) {
      currentBldg = GameConstants.startingBldg;
      currentLvl = GameConstants.startingLvl;
    } else {
      currentBldg = 2;
      currentLvl = 6;
    }

    currentChopperLvl = -1;
    currentBldgLevels = bldgLevelsArray[currentBldg];
    maxLvl = currentBldgLevels.Length - 1;
    regexInterpolator = new Regex(Regex.Escape("%@"), RegexOptions.None);

		// Order matters: SetStartingCamPosition sets targetCameraZoom, and MoveSpawners reads it
		// to place the spawners.
		SetStartingCamPosition();
		StartCoroutine(SetScoreText(score));
		StartCoroutine(StartGameplayAudio());
		MoveSpawners();
		gameplayObjects.SetActive(true);
		AddDifficulties();

		// The tutorial runs only on a fresh start at building 0, level 0. Reload starts pass false
		// and go straight to the HUD and timer.
		if (startTutorial && currentBldg == 0 && currentLvl == 0) {
			StartCoroutine(StartTutorial());
			StartCoroutine(DeactivateMenus());
			catDropTitle.GetComponent<Animator>().Play("FadeOut");
      tapToStart.GetComponent<Animator>().Play("FadeOut");
      catCrewButton.GetComponent<Animator>().Play("FadeOut");
			removeAdsButton.GetComponent<Animator>().Play("FadeOut");
		  settingsButton.GetComponent<Animator>().Play("FadeOut");
			highScoresButton.GetComponent<Animator>().Play("FadeOut");
			startMenu.GetComponent<CanvasGroup>().interactable = false;
			StartCoroutine(ActivatePauseButtonWithDelay(0.5f));
		} else {
			// Non-tutorial path: the HUD and timer start at once and the menus are hidden without
			// the fade delay.
			InitHud();
			DeactivateMenusForRestart();
			retryButton.GetComponent<Animator>().Play("FadeOut");
			StartCoroutine(ActivatePauseButtonWithDelay(0f));
			StartTimer();
			// A pause menu left open is closed, which also restores the time scale and pops it
			// from the stack.
			if (IsPauseMenuActive) {
				UnpauseGame();
			}
			retryButton.GetComponent<Animator>().Play("FadeOut");
		}

		FadeOutMenuBG();
		OpenFirstWindow();
		catSpawner.GetComponent<CatSpawner>().InstantiateCat();
		// A gameplay screenshot is captured 1.5 seconds in, skipped when isIpad is set.
		if (!isIpad) {
			StartCoroutine(screenshotRecorder.CaptureScreenshot(1.5f));
		}
	}

	public void RestartGame() {
    // The static flags below outlive the reload and tell the next Start to skip the menu and keep
    // the debug toggle.
    if (debugEndGameToggle.GetComponent<Toggle>().isOn) {
      wasDebugSceneReloaded = true;
    }

    SceneManager.LoadSceneAsync(0);
    wasSceneReloaded = true;
	}

	public IEnumerator ActivatePauseButtonWithDelay(float seconds) {
		// The pause button is hidden first, so even a zero delay shows it only on a later frame.
		pauseButton.gameObject.SetActive(false);
		yield return new WaitForSeconds(seconds);
		pauseButton.gameObject.SetActive(true);
	}

	public void StartTimer() {
		// Resets to the configured start value. Any remaining time is discarded.
		timer = GameConstants.timerStart;
		isTimerRunning = true;
	}

	public void AddToTimer(float valueToAdd) {
		// Example: 2.3 + 5 = 7.3, rounded up to 8, so the displayed ceiling does not jump. Both
		// flash flags are cleared so the warnings can replay on the next descent. A timer that had
		// stopped at zero restarts.
		timer += valueToAdd;
    timer = Mathf.Ceil(timer);
		StartTimerTextAnimation("TextFlashGood");
		isTimerRedFlashSlowPlaying = false;
		isTimerRedFlashFastPlaying = false;
		if (!isTimerRunning) {
			isTimerRunning = true;
		}

		warningCountdown.gameObject.SetActive(false);
		isWarningCountdownPlaying = false;
	}

	public void StartTimerTextAnimation(string animName) {
		timerText.GetComponent<Animator>().Play(animName);
	}

	public IEnumerator PauseTimerFor(float seconds) {
		// Stops the countdown, waits in scaled time, then resumes it whatever else happened in the
		// meantime.
		isTimerRunning = false;
		isTimerRedFlashSlowPlaying = false;
		isTimerRedFlashFastPlaying = false;
		StartTimerTextAnimation("TextPausePulse");
		yield return new WaitForSeconds(seconds);
		timerText.GetComponent<Animator>().Play("TextIdleWhite");
		isTimerRunning = true;
	}

	public IEnumerator PauseTimerAfter(float delay) {
		// Like PauseTimerFor but delayed, and it does not resume on its own. UnpauseTimer resumes
		// it.
		yield return new WaitForSeconds(delay);
		isTimerRunning = false;
		isTimerRedFlashSlowPlaying = false;
		isTimerRedFlashFastPlaying = false;
		StartTimerTextAnimation("TextPausePulse");
	}

	public void UnpauseTimer() {
		// During the tutorial the timer stays stopped.
		if (!isTutorialRunning) {
			timerText.GetComponent<Animator>().Play("TextIdleWhite");
			isTimerRunning = true;
		}
	}

  public void PauseGame() {
		// Acts as a toggle: a second press unpauses. The current time scale is saved before it is
		// zeroed.
		if (IsPauseMenuActive) {
			UnpauseGame();
		} else {
			audioSfx.GetComponent<AudioSource>().PlayOneShot(sfxPause);
			IsPauseMenuActive = true;
			pausedTimeScale = Time.timeScale;
			Time.timeScale = 0f;
			PushMenu(pauseMenu);
			FadeInMenuBG();
		}
	}

	public void UnpauseGame() {
		// Pops the top menu, which is expected to be the pause menu. IsPauseMenuActive is still
		// true during PopMenu, so an empty stack is not refilled with the start menu.
		audioSfx.GetComponent<AudioSource>().PlayOneShot(sfxPause);
		PopMenu();
		IsPauseMenuActive = false;
    Time.timeScale = pausedTimeScale;
		FadeOutMenuBG();
	}

	public void SetStartingCamPosition() {
		// Level 0 uses the framing captured in Start. Higher levels derive size, Y and Z from
		// lvlY. Example: lvlY 20 gives size 13.8, Y 12.4 and Z -27.
		float bldgPosX = currentBldgLevels[currentLvl].transform.position.x;
    CalcLvlY();

		float newCamX = bldgPosX;
		float newCamSize;
		float newCamY;
		float newCamZ;

		if (currentLvl == 0) {
      newCamSize = camStartSize;
			newCamZ = camPosZStart;
			newCamY = camPosYStart;
			targetCameraZoom = newCamSize;
		} else {
			newCamSize = CalcCamSize();
			newCamY = CalcCamY();
			newCamZ = CalcCamZ();
			targetCameraZoom = newCamSize;
		}

		mainCamera.orthographicSize = newCamSize;
		mainCamera.transform.position = new Vector3(newCamX, newCamY, newCamZ);
	}

	public void CalcLvlY() {
		// Chopper stages use chopperLvlRefs, which needs currentChopperLvl of 0 or more.
		// AdvanceChopper increments it before StartZoomOut calls this method.
		if (currentLvl > 0 && !isChopperActive) {
			lvlY = currentBldgLevels[currentLvl].transform.position.y;
		} else if (currentLvl == 0 && !isChopperActive) {
			// Starting level is actually the second one, so that the person at the first level has space and isn't cut off.
			lvlY = currentBldgLevels[currentLvl + 1].transform.position.y;
		} else {
			lvlY = chopperLvlRefs[currentChopperLvl].transform.position.y;
		}
	}

	public float CalcCamSize() {
		// Equals 0.69 × lvlY. Example: lvlY 10 gives an orthographic size of 6.9.
		return lvlY / 2.0f + lvlY * 0.19f;
	}

	public float CalcCamY() {
		// Equals 0.62 × lvlY, slightly below the size, so the framed level sits near the top of
		// the view.
		return lvlY / 2.0f + lvlY * 0.12f;
	}

	public float CalcCamZ() {
		// Negative and scaling with height, so higher levels place the camera farther back.
		return -(lvlY * 1.35f);
	}

	public IEnumerator PausePersonForSeconds (float seconds) {
		// Pauses every registered observer for the given scaled seconds.
		pauseSubject.Pause();
		yield return new WaitForSeconds(seconds);
		pauseSubject.Unpause();
	}

	IEnumerator DeactivateMenus() {
    // The stack is cleared and input disabled at once. The objects are hidden only after 0.5
    // seconds, so the fade animations started by StartGame can play.
    menuStack.Clear();
    startMenu.GetComponent<CanvasGroup>().interactable = false;
    gameOverMenu.GetComponent<CanvasGroup>().interactable = false;
    mainMenuBottomRow.GetComponent<CanvasGroup>().interactable = false;

    yield return new WaitForSeconds(0.5f);
		startMenu.SetActive(false);
    gameOverMenu.SetActive(false);
    mainMenuBottomRow.SetActive(false);
	}

  void DeactivateMenusForRestart() {
    // Same as DeactivateMenus but hides everything immediately.
    menuStack.Clear();
    startMenu.GetComponent<CanvasGroup>().interactable = false;
    gameOverMenu.GetComponent<CanvasGroup>().interactable = false;
    mainMenuBottomRow.GetComponent<CanvasGroup>().interactable = false;
		startMenu.SetActive(false);
    gameOverMenu.SetActive(false);
    mainMenuBottomRow.SetActive(false);
	}

	IEnumerator StartGameplayAudio() {
    audioMusicMelody.GetComponent<AudioSource>().Stop();
    audioSfx.GetComponent<AudioSource>().PlayOneShot(sfxStart);
		// The gameplay melody starts only after the start sound finishes, measured in scaled time.
		yield return new WaitForSeconds(sfxStart.length);
		audioMusicMelody.GetComponent<AudioSource>().clip = musicNewYorkMelody;
		audioMusicMelody.GetComponent<AudioSource>().Play();
	}
	
	public IEnumerator WaitForRealSeconds(float waitSeconds)
	{
			while(waitSeconds > 0)
			{
					// Counts unscaled time, so it still finishes while timeScale is 0 or slowed.
					// Each frame counts at most 0.2 seconds: a one-second hitch shortens the wait
					// by only 0.2.
					waitSeconds -= Mathf.Clamp(Time.unscaledDeltaTime, 0, 0.2f);
					yield return null;
			}
	}

	IEnumerator StartBldgAdvanceAudio() {
    audioMusicMelody.GetComponent<AudioSource>().Stop();
		audioMusicMelody.GetComponent<AudioSource>().clip = musicBldgAdvance;
		audioMusicMelody.GetComponent<AudioSource>().Play();
		// Clip length is divided by pitch because raised pitch plays faster. Example: a 3.3 second
		// clip at pitch 1.1 plays for 3 seconds.
		yield return StartCoroutine(WaitForRealSeconds(musicBldgAdvance.length / audioMusicMelody.GetComponent<AudioSource>().pitch));
    audioMusicMelody.GetComponent<AudioSource>().Stop();
		audioMusicMelody.GetComponent<AudioSource>().clip = musicNewYorkMelody;
		audioMusicMelody.GetComponent<AudioSource>().Play();
	}

	public IEnumerator StartTutorial () {
		isTutorialRunning = true;
		// The short wait lets the first cat spawn before the person pause begins.
		yield return new WaitForSeconds(0.01f);
		StartCoroutine(PausePersonForSeconds(1.2f));
		yield return new WaitForSeconds(0.35f);
		tapAnywhereToDrop.gameObject.SetActive(true);
	}

	public void InitHud() {
		// Ends the tutorial state. The clocks hint is scheduled before isTutorialRunning is
		// cleared, because the check reads the old value.
		tapAnywhereToDrop.gameObject.SetActive(false);
		StartCoroutine(DestroyCrosshairs());
		scoreText.gameObject.SetActive(true);
		gameplayCanvas.gameObject.SetActive(true);
		StartupCatCrew();
		StartTimer();
		if (isTutorialRunning) {
			Debug.Log("InitHud and isTutorialRunning");
			StartCoroutine(StartTimerTutorial());
		}
		isTutorialRunning = false;
	}

	public IEnumerator StartTimerTutorial () {
		clocksTicking.gameObject.SetActive(true);
		yield return new WaitForSeconds(2.5f);
		clocksTicking.gameObject.SetActive(false);
	}

	public void OnPersonEscape(bool personEscapedLeft) {
    // The penalty grows with every escape: with the per-person constant p, the third escape adds
    // 3p. The value is added to score, so p's sign decides the direction.
    numPeopleEscaped++;
    int diffPoints = GameConstants.personEscapePointPenaltyPerPerson * numPeopleEscaped;

    if (personEscapedLeft) {
      popUpSubtractPointsLeft.text = diffPoints.ToString();
      popUpSubtractPointsLeft.gameObject.SetActive(true);
    } else {
      popUpSubtractPointsRight.text = diffPoints.ToString();
      popUpSubtractPointsRight.gameObject.SetActive(true);
    }

		audioSfx.GetComponent<AudioSource>().PlayOneShot(sfxGameOver);
		StartCoroutine(DeactivatePopUps());
		// prevScore is recorded first so SetScoreText can tell which way the score moved.
		prevScore = score;
		score += diffPoints;

    // A score at or below zero is clamped to 0 and ends the game.
    if (score <= 0) {
      score = 0;
      StartCoroutine(SetScoreText(score));
      GameOverMenu();
    } else {
      StartCoroutine(SetScoreText(score));
    }
	}

	public void RemoveActivePerson() {
    Debug.Log("RemoveActivePerson()");
    // Each active person is unregistered from pause notifications before the list is cleared.
    if (personSpawner == null) {
      return;
    }

    PersonSpawner personSpawnerScript = personSpawner.GetComponent<PersonSpawner>();
    if (personSpawnerScript != null && personSpawnerScript.activePersons != null) {
      foreach (GameObject personPrefab in personSpawnerScript.activePersons) {
        RemovePauseableObserver(personPrefab.GetComponent<Person>());
      }
      personSpawnerScript.activePersons.Clear();
    }
	}

  public void AdvanceLevelOrBuilding () {
    // StartCoroutine runs AdvanceToChopper up to its first yield at once, so isChopperActive is
    // already true below. On that same call the chopper branch runs with currentChopperLvl -1 and
    // takes the first chopper step.
    if (!isChopperActive && currentBldg >= 2 && currentLvl >= 6 && currentChopperLvl < GameConstants.MaxChopperLvl) {
      StartCoroutine(AdvanceToChopper());
    }

    AdvanceCurrentCatInt();
    // Example with a 7-level building (maxLvl 6): at level 5 AdvanceLevel runs; at level 6
    // AdvanceBuilding runs. Chopper stages and new buildings also raise the pitch of the music and
    // sfx.
    if (isChopperActive && currentChopperLvl >= GameConstants.MaxChopperLvl) {
			StartCoroutine(GameOverWin());
    } else if (isChopperActive && currentChopperLvl < GameConstants.MaxChopperLvl) {
      audioMusicMelody.GetComponent<AudioSource>().pitch += GameConstants.MusicPitchAddInterval;
      audioSfx.GetComponent<AudioSource>().pitch += GameConstants.MusicPitchAddInterval;
      AdvanceChopper();
		} else if (currentLvl < maxLvl) {
      StartCoroutine(AdvanceLevel());
		} else {
			audioMusicMelody.GetComponent<AudioSource>().pitch += GameConstants.MusicPitchAddInterval;
      audioSfx.GetComponent<AudioSource>().pitch += GameConstants.MusicPitchAddInterval;
			StartCoroutine(AdvanceBuilding());
		}
	}

	public IEnumerator AdvanceLevel () {
		// The level is incremented first, so StartZoomOut and MoveSpawners target the new level.
		// CloseLastWindow then closes the one just left.
		currentLvl++;
		if (isWindStarted) {
			UpdateWind();
		}
		StartZoomOut();
    MoveSpawners();
		CloseLastWindow();
		yield return new WaitForSeconds(0.3f);
		// After 0.3 seconds a cat spawns, and OpenCloseWindows opens the new window and closes the
		// previous one again.
		StartCoroutine(catSpawner.GetComponent<CatSpawner>().InstantiateAfterDelay(false));
		OpenCloseWindows();
	}

  public IEnumerator AdvanceToChopper() {
    // Set before the first yield, so the caller sees it right after StartCoroutine returns.
    isChopperActive = true;

    audioMusicMelody.GetComponent<AudioSource>().Stop();
		audioMusicMelody.GetComponent<AudioSource>().clip = musicBldgAdvance;
		audioMusicMelody.GetComponent<AudioSource>().Play();
		yield return StartCoroutine(WaitForRealSeconds(musicBldgAdvance.length / audioMusicMelody.GetComponent<AudioSource>().pitch));
    audioMusicMelody.GetComponent<AudioSource>().Stop();
		audioMusicMelody.GetComponent<AudioSource>().clip = musicChopper;
		audioMusicMelody.GetComponent<AudioSource>().Play();
  }

  public void AdvanceChopper() {
		Debug.Log("AdvanceChopper() has been called in GameController.cs");
    // The first chopper step, from -1, also moves currentLvl up one. Later steps advance only the
    // chopper index. The camera's X still comes from currentBldgLevels[currentLvl].
    if (currentChopperLvl < 0) {
      currentLvl++;
    }
	  currentChopperLvl++;
		if (isWindStarted) {
			UpdateWind();
		}
		StartZoomOut();
    chopper.GetComponent<Chopper>().AdvanceChopper(1.4f);
    MoveSpawners();
    StartCoroutine(catSpawner.GetComponent<CatSpawner>().InstantiateAfterDelay(false));
  }

	void StartZoomOut () {
		// The current camera state is the tween start, and the new level supplies the targets.
		// Update interpolates while isZoomStarted is set.
		float bldgPosX = currentBldgLevels[currentLvl].transform.position.x;
    CalcLvlY();

		initialCameraZoom = mainCamera.orthographicSize;

		targetCameraZoom = CalcCamSize();

		initialCameraX = mainCamera.transform.position.x;
		targetCameraX = bldgPosX;

		initialCameraY = mainCamera.transform.position.y;

    targetCameraY = CalcCamY();

		initialCameraZ = mainCamera.transform.position.z;

    targetCameraZ = CalcCamZ();

		isZoomStarted = true;
	}

  public void RespawnCat() {
    // A lost life restarts the timer and hands play to the next crew cat.
    isTimerRunning = true;
    AdvanceCurrentCatInt();
    isRespawning = true;
    CloseWindowForRespawn();
    StartCoroutine(StartRespawn());
    if (isWindStarted) {
      UpdateWind();
    }
  }

  public void AdvanceCurrentCatInt () {
    // Example: currentCat 2 gives previousCat 2 and currentCat 0.
    previousCat = currentCat;
    currentCat++;
    if (currentCat > 2) {
      currentCat = 0;
    }
  }

	public void RespawnAtFirstLevel () {
		isRespawning = true;
		// The window is closed before currentLvl changes, so it is the window of the level being
		// left. No camera move happens when play is already at level 0.
		CloseWindowForRespawn();
		if (currentLvl != 0) {
			currentLvl = 0;
			StartCoroutine(StartRespawnCamMove());
		}
		StartCoroutine(StartRespawn());
		if (isWindStarted) {
			UpdateWind();
		}
	}

	public IEnumerator StartRespawnCamMove () {
		// After the delay the camera heads back to the level-0 framing captured in Start.
		yield return new WaitForSeconds(GameConstants.respawnCamMoveDelay);

		float bldgPosX = currentBldgLevels[currentLvl].transform.position.x;

		initialCameraZoom = mainCamera.orthographicSize;
		targetCameraZoom = camStartSize;

		initialCameraX = mainCamera.transform.position.x;
		targetCameraX = bldgPosX;

		initialCameraY = mainCamera.transform.position.y;
		targetCameraY = camPosYStart;

		initialCameraZ = mainCamera.transform.position.z;
		targetCameraZ = camPosZStart;
		isRespawnCamMoveStarted = true;
	}

	public IEnumerator StartRespawn () {
		Debug.Log("StartRespawn isGameOver=" + isGameOver);
		// The game-over check happens only once, before the waits, so a game over during the
		// one-second wait does not stop the rest.
		if (isGameOver) {
      yield break;
		}
    yield return new WaitForSeconds(1f);
    personSpawner.GetComponent<PersonSpawner>().Restart();
    MoveSpawners();
    // WaitForSeconds(0) still yields, so the cat spawns at least one frame after the person
    // spawner restarts.
    yield return new WaitForSeconds(0f);
    StartCoroutine(catSpawner.GetComponent<CatSpawner>().InstantiateAfterDelay(isGameOver));
    OpenFirstWindow();
		isRespawning = false;
	}

  public void RespawnCatForTutorial() {
		CloseOpenWindow();
    StartCoroutine(RemoveCats());
		StartCoroutine(catSpawner.GetComponent<CatSpawner>().RespawnTutorialCat());
	}

  public IEnumerator DestroyCrosshairs () {
    // The array is a snapshot. Crosshairs created during the 0.35-second fade are not destroyed.
    crosshairs = GameObject.FindGameObjectsWithTag("Crosshairs");
		for (int i = 0; i < crosshairs.Length; i++) {
			crosshairs[i].GetComponent<Animator>().Play("FadeOut");
		}
    yield return new WaitForSeconds(0.35f);
    for (int i = 0; i < crosshairs.Length; i++) {
      Destroy(crosshairs[i]);
    }
	}

  public IEnumerator RemoveCats () {
    FadeOutCats();
    yield return new WaitForSeconds(0.35f);
    DestroyCats();
  }

  public void FadeOutCats() {
    cats = GameObject.FindGameObjectsWithTag("Cat");
    Debug.Log("cats.Length = " + cats.Length);
    for (int i = 0; i < cats.Length; i++) {
      cats[i].GetComponent<Animator>().Play("FadeOut");
    }
  }

  public void DestroyCats() {
    // The spawner's active-cat reference is cleared before the objects are destroyed.
    catSpawnerScript.NullifyActiveCat();
    catSpawnerScript.isActiveCatAtSpawn = false;
    cats = GameObject.FindGameObjectsWithTag("Cat");
    Debug.Log("cats.Length = " + cats.Length);
    for (int i = 0; i < cats.Length; i++) {
      Debug.Log("Destroying cats[" + i + "]");
      Destroy(cats[i]);
    }
  }

	public IEnumerator RemoveCatsTargetsDrops() {
		Debug.Log("RemoveCatsTargetsDrops isGameOver=" + isGameOver);
    // Checked again in DestroyCatsTargetsDrops, so a game over during the 0.35-second fade leaves
    // the faded objects in place.
    if (isGameOver) {
      yield break;
    }
		FadeOutCatsTargetsDrops();
		yield return new WaitForSeconds(0.35f);
		DestroyCatsTargetsDrops();
	}

	public void FadeOutCatsTargetsDrops() {
		cats = GameObject.FindGameObjectsWithTag("Cat");
    Debug.Log("cats.Length = " + cats.Length);
    for (int i = 0; i < cats.Length; i++) {
      cats[i].GetComponent<Animator>().Play("FadeOut");
    }

    drops = GameObject.FindGameObjectsWithTag("Drop");
    Debug.Log("drops.Length = " + drops.Length);
    for (int i = 0; i < drops.Length; i++) {
      drops[i].GetComponent<Animator>().Play("FadeOut");
    }
	}

  public void DestroyCatsTargetsDrops() {
    Debug.Log("DestroyCatsTargetsDrops isGameOver=" + isGameOver);
    // Re-queries by tag instead of reusing the fade arrays, so objects tagged during the wait are
    // destroyed too.
    if (isGameOver) {
      return;
    }
    catSpawnerScript.NullifyActiveCat();
    catSpawnerScript.isActiveCatAtSpawn = false;
    RemoveActivePerson();

    cats = GameObject.FindGameObjectsWithTag("Cat");
    Debug.Log("cats.Length = " + cats.Length);
    for (int i = 0; i < cats.Length; i++) {
      Debug.Log("Destroying cats[" + i + "]");
      Destroy(cats[i]);
    }

    drops = GameObject.FindGameObjectsWithTag("Drop");
    Debug.Log("drops.Length = " + drops.Length);
    for (int i = 0; i < drops.Length; i++) {
      Debug.Log("Destroying drops[" + i + "]");
      Destroy(drops[i]);
    }
  }

  void StartWind () {
		// UpdateWind flips the direction and picks a speed. The speed is then replaced by
		// windBaseSpeed, while the flip stays. The warning shows only on the building where wind
		// first starts.
		UpdateWind();
    if (currentBldg == GameConstants.bldgToStartWind) {
			warning.gameObject.SetActive(true);
			StartCoroutine(DeactivateWarning());
		}
    isWindStarted = true;
    windSpeed = GameConstants.windBaseSpeed;
    UpdateWindSpeedText();
    StartRain();
    if (isWindFacingLeft) {
      windArrow.GetComponent<Animator>().Play("StartLeft");
    } else {
      windArrow.GetComponent<Animator>().Play("StartRight");
    }
  }

  void StartTraffic () {
		if (currentBldg == GameConstants.bldgToStartTraffic) {
			warningRushHour.gameObject.SetActive(true);
			StartCoroutine(DeactivateWarning());
		}
    // Cars left from the previous building are destroyed before the first new car is spawned.
    isTrafficStarted = true;

    // Destroy any cars left over from previous Bldg.
    GameObject[] carPrefabs = GameObject.FindGameObjectsWithTag("Car");
    foreach(GameObject carPrefab in carPrefabs) {
      Destroy(carPrefab);
    }

    StartCar();
  }

	void StopTraffic () {
		isTrafficStarted = false;
	}

  public void StartCar () {
    // Returns at once when traffic is off. Otherwise it spawns one random car prefab and gives it
    // a reference back to this controller.
    if (!isTrafficStarted) {
      return;
    }

		int randomCarIndex = Utils.GetRandomIndex<GameObject>(carPrefabs);
    GameObject carPrefab = carPrefabs[randomCarIndex];
    Car car = Instantiate(carPrefab).GetComponent<Car>();
    car.gameController = this;
  }

	IEnumerator DeactivateWarning () {
		yield return new WaitForSeconds(2.5f);
		warning.gameObject.SetActive(false);
    warningRushHour.gameObject.SetActive(false);
	}

	void StartRain () {
		rainParticleSystem.gameObject.SetActive(true);
	}

	void StopRain () {
		rainParticleSystem.gameObject.SetActive(false);
	}

	void UpdateWind () {
		// Wind Speed increments over time to increase difficulty.
		int newMinWindSpd = 1 + (int) (currentLvl / 3f);
		int newMaxWindSpd = Mathf.Min(GameConstants.windMaxSpeed, currentLvl + 2) + 1;
		windSpeed = UnityEngine.Random.Range(newMinWindSpd, newMaxWindSpd);
		UpdateWindSpeedText();
		isWindFacingLeft = !isWindFacingLeft;
		if (isWindFacingLeft) {
			windArrow.GetComponent<Animator>().Play("RightToLeft");
		} else {
			windArrow.GetComponent<Animator>().Play("LeftToRight");
		}
		isWindTransitionStarted = true;
	}

  void MoveSpawners () {
		Transform leftSpawnTransform = personSpawner.GetComponent<PersonSpawner>().leftSpawner.transform;
		Transform rightSpawnTransform = personSpawner.GetComponent<PersonSpawner>().rightSpawner.transform;

		// Spawners sit at ±(targetCameraZoom - buffer) from the level's X. Example:
		// targetCameraZoom 13.8, buffer 2 and level X 50 give 38.2 and 61.8. targetCameraZoom must
		// already hold the new level's value.
		leftSpawnTransform.position = new Vector3((targetCameraZoom - personSpawnerXBuffer) * -1 + currentBldgLevels[currentLvl].transform.position.x, leftSpawnTransform.position.y, leftSpawnTransform.position.z);
    rightSpawnTransform.position = new Vector3(targetCameraZoom - personSpawnerXBuffer + currentBldgLevels[currentLvl].transform.position.x, rightSpawnTransform.position.y, rightSpawnTransform.position.z);
	}

	public IEnumerator AdvanceBuilding () {
		isBuildingAdvancing = true;
		// The timer pause matches the 2.5-second wait before the next cat spawns.
		StartCoroutine(PauseTimerFor(2.5f));
		// Runs before currentBldg and currentLvl change, because it reads the old building's
		// levels.
		CloseLastWindow();
		currentBldg++;
		prevBldgScore = score;
		currentLvl = 0;
    currentBldgLevels = bldgLevelsArray[currentBldg];
    maxLvl = currentBldgLevels.Length - 1;
    StartCoroutine(StartBldgAdvanceAudio());
		AddDifficulties();
		bldgCamMoveYTime = 0.7f;
		initialCameraZoom = mainCamera.orthographicSize;

		// Zoom returns to the start size, but Y and Z come from CalcLvlY at level 0, which uses
		// the second level's height.
		targetCameraZoom = camStartSize;

    CalcLvlY();
		initialCameraX = mainCamera.transform.position.x;
		targetCameraX = currentBldgLevels[0].transform.position.x;
		initialCameraY = mainCamera.transform.position.y;

    targetCameraY = CalcCamY();
		initialCameraZ = mainCamera.transform.position.z;
    targetCameraZ = CalcCamZ();

		isBldgCamMoveStarted = true;
		MoveSpawners();

		yield return new WaitForSeconds(2.5f);
		OpenFirstWindow();
		StartCoroutine(catSpawner.GetComponent<CatSpawner>().InstantiateAfterDelay(false));

		isBuildingAdvancing = false;
	}

	public void AddDifficulties () {
		// Each effect starts once per scene. The flags stay set into later buildings, so wind is
		// never restarted.
		if (currentBldg >= GameConstants.bldgToStartWind && !isWindStarted) {
			StartWind();
		}
		if (currentBldg >= GameConstants.bldgToStartTraffic && !isTrafficStarted) {
			StartTraffic();
		}
	}

  public void StartupCatCrew() {
    previousCat = 0;
    currentCat = 0;
  }

  public void AddCatLives (int numLives) {
    // Shows the gameplay canvas if it was hidden, so the pop-up is visible.
    catLives = catLives + numLives;

    if (!gameplayCanvas.gameObject.activeSelf) {
      gameplayCanvas.gameObject.SetActive(true);
    }

    popUpAddCatLivesText.text = "+" + numLives;
    popUpAddCatLife.SetActive(true);
    StartCoroutine(DeactivateCatLifePopUps());
  }

  public void SubtractCatLives (int numLives) {
    // Example: 1 life minus 1 leaves 0, which ends the game. Any result above 0 shows the pop-up
    // and respawns the next cat.
    catLives = catLives - numLives;
    if (catLives <= 0) {
      GameOverMenu();
		} else {
      popUpSubtractCatLife.SetActive(true);
      StartCoroutine(DeactivateCatLifePopUps());
      RespawnCat();
		}
  }

  public IEnumerator DeactivateCatLifePopUps() {
    // Hides both life pop-ups after 1.85 seconds, whichever one was shown.
    yield return new WaitForSeconds(1.85f);
    popUpAddCatLife.SetActive(false);
    popUpSubtractCatLife.SetActive(false);
  }

	public IEnumerator DeactivatePopUps() {
		// Hides every score pop-up after 1.55 seconds. An earlier call can therefore hide a pop-up
		// that a later event just showed.
		yield return new WaitForSeconds(1.55f);
		popUpSeconds.gameObject.SetActive(false);
		popUpSubtractPointsLeft.gameObject.SetActive(false);
    popUpSubtractPointsRight.gameObject.SetActive(false);
		popUpBarely.gameObject.SetActive(false);
		popUpPurrrfect.gameObject.SetActive(false);
		popUpFacecat.gameObject.SetActive(false);
		popUpSupercat.gameObject.SetActive(false);
		popUpEdgyCat.gameObject.SetActive(false);
	}

	public void CloseOpenWindow () {
		// Expects a child named Window whenever the level has any children.
		if (currentBldgLevels[currentLvl].transform.childCount > 0) {
			currentWindow = currentBldgLevels[currentLvl].transform.Find("Window").gameObject;
			currentWindow.GetComponent<Animator>().Play("CloseOpen");
		}
	}

	public void OpenFirstWindow () {
		// Unlike the other window helpers, this one tolerates a level whose children include no
		// Window.
		if (currentBldgLevels[currentLvl].transform.childCount > 0) {
			Transform windowTransform = currentBldgLevels[currentLvl].transform.Find("Window");
			if (windowTransform != null) {
				currentWindow = windowTransform.gameObject;
				currentWindow.GetComponent<Animator>().Play("Open");
			}
		}
	}

	public void OpenCloseWindows () {
		if (currentBldgLevels[currentLvl].transform.childCount > 0) {
			currentWindow = currentBldgLevels[currentLvl].transform.Find("Window").gameObject;
			currentWindow.GetComponent<Animator>().Play("Open");
		}
		// At level 0 there is no previous level, so only the current window opens.
		if (currentLvl > 0 && currentBldgLevels[currentLvl - 1].transform.childCount > 0) {
			previousWindow = currentBldgLevels[currentLvl - 1].transform.Find("Window").gameObject;
			previousWindow.GetComponent<Animator>().Play("Close");
		}
	}

	public void CloseLastWindow () {
		if (currentLvl > 0 && currentBldgLevels[currentLvl - 1].transform.childCount > 0) {
			previousWindow = currentBldgLevels[currentLvl - 1].transform.Find("Window").gameObject;
			previousWindow.GetComponent<Animator>().Play("Close");
		}
	}

	public void CloseWindowForRestart () {
		if (currentBldgLevels[currentLvl].transform.childCount > 0) {
		  	// At level 0 of a later building the window is only recorded, not closed.
		  	if (currentLvl > 0 || currentBldg > 0) {
				currentWindow = currentBldgLevels[currentLvl].transform.Find("Window").gameObject;
				if (currentLvl > 0) {
					currentWindow.GetComponent<Animator>().Play("Close");
				}
			}
		}
	}

	public void CloseWindowForRespawn () {
		if (currentBldgLevels[currentLvl].transform.childCount > 0) {
      Transform windowTransform = currentBldgLevels[currentLvl].transform.Find("Window");
      if (windowTransform != null) {
        currentWindow = windowTransform.gameObject;
        currentWindow.GetComponent<Animator>().Play("Close");
      }
		}
	}

	public void GameOverCamMove (GameObject activeCat) {
    // Without an active cat the camera stays where it is, but the slow-motion and lowered pitch
    // still apply.
    if (activeCat != null) {
      camSize = mainCamera.orthographicSize;
      camPosX = mainCamera.transform.position.x;
      camPosY = mainCamera.transform.position.y;
      camPosZ = mainCamera.transform.position.z;

      camTargetPosX = activeCat.transform.position.x;
      camTargetPosY = activeCat.transform.position.y;
      camTargetPosZ = camPosZStart;

      isGameOverCamMoveStarted = true;
    }
    Time.timeScale = 0.4f;
		audioMusicMelody.GetComponent<AudioSource>().pitch = 0.8f;
		audioSfx.GetComponent<AudioSource>().pitch = 0.8f;
	}

	public void GameWinCamMove (GameObject activeCat) {
    // Same camera snapshot as GameOverCamMove, but time scale and pitch are left unchanged.
    if (activeCat != null) {
      camSize = mainCamera.orthographicSize;
      camPosX = mainCamera.transform.position.x;
      camPosY = mainCamera.transform.position.y;
      camPosZ = mainCamera.transform.position.z;

      camTargetPosX = activeCat.transform.position.x;
      camTargetPosY = activeCat.transform.position.y;
      camTargetPosZ = camPosZStart;

      isGameOverCamMoveStarted = true;
    }
	}

	public void GameOverMenu () {
			Debug.Log("GameOverMenu()");
			isGameOver = true;
			isTimerRunning = false;
			GameOverCamMove(catSpawnerScript.activeCat);
			warningCountdown.gameObject.SetActive(false);
			isWarningCountdownPlaying = false;
			FadeInMenuBG();
			gameOverMenu.GetComponent<CanvasGroup>().interactable = true;
			gameplayCanvas.gameObject.SetActive(false);
			pauseButton.gameObject.SetActive(false);
			windIndicator.SetActive(false);
			scoreText.text = string.Empty;
			finalScore = score;
			gameOverScoreText.text = finalScore.ToString();
			// The final score is added to the banked total and saved before the menus change.
			gameSettings.bankTotal += finalScore;
			SaveGameSettings();
			Debug.Log("bankTotal = " + gameSettings.bankTotal);
			int textSelect = UnityEngine.Random.Range(0, gameOverTextOptions.Length);
			gameOverText.text = gameOverTextOptions[textSelect];

			PushMenu(gameOverMenu);

			lifeOnTheEdgeCount = 0;
			// A null rank means the score does not qualify for the high-score list.
			int? highScoreRank = gameSettings.GetHighScoreRank(score);
			if (highScoreRank != null) {
				ShowEnterHighScoreMenu(score, highScoreRank);
			}
	}

  public IEnumerator DropGameOverCat(float delaySeconds) {
    yield return new WaitForSeconds(delaySeconds);
    Instantiate(Utils.GetRandomItem<GameObject>(gameOverCatPrefabs));
  }
  
  public void DropGameOverCats(int count) {
    float delaySeconds = 0.5f;
    float delaySum = 0f;
    float fractionEasing = 0.9f;
    // Two halves: the first shrinks the gap by 0.9 each time, the second grows it back. Example
    // for 50: cats at 0, 0.45 and 0.855 seconds, and so on. count/2 is integer division, so an odd
    // count drops one cat: 5 gives 4.
    for (int i = 0; i < count / 2; i++) {
      StartCoroutine(DropGameOverCat(delaySum));
      delaySeconds *= fractionEasing;
      delaySum += delaySeconds;
    }

    for (int i = 0; i < count / 2; i++) {
      StartCoroutine(DropGameOverCat(delaySum));
      delaySeconds /= fractionEasing;
      delaySum += delaySeconds;
    }
  }

	public IEnumerator GameOverWin () {
    Debug.Log("GameOverWin()");
    DropGameOverCats(50);
		isGameOver = true;
		GameWinCamMove(catSpawnerScript.activeCat);
    audioMusicMelody.GetComponent<AudioSource>().Stop();
		audioMusicMelody.GetComponent<AudioSource>().clip = musicGameWin;
		audioMusicMelody.GetComponent<AudioSource>().Play();
		warningCountdown.gameObject.SetActive(false);
		isWarningCountdownPlaying = false;
		FadeInMenuBG();
		gameOverMenu.GetComponent<CanvasGroup>().interactable = true;
		gameplayCanvas.gameObject.SetActive(false);
		pauseButton.gameObject.SetActive(false);
		windIndicator.SetActive(false);
		scoreText.text = string.Empty;
		finalScore = score;
		gameOverScoreText.text = finalScore.ToString();
		gameSettings.bankTotal += finalScore;
		// Winning turns master mode on and saves it. The next scene's LoadCatPrefabs then picks
		// the master crew.
		gameSettings.isMasterModeOn = true;
		masterTitle.SetActive(true);
		SaveGameSettings();
		Debug.Log("bankTotal = " + gameSettings.bankTotal);
		int textSelect = UnityEngine.Random.Range(0, gameOverWinTextOptions.Length);
		gameOverText.text = gameOverWinTextOptions[textSelect];

		PushMenu(gameOverMenu);

		lifeOnTheEdgeCount = 0;
		// The high-score prompt waits 2.4 scaled seconds so the win screen shows first.
		yield return new WaitForSeconds(2.4f);
		int? highScoreRank = gameSettings.GetHighScoreRank(score);
		if (highScoreRank != null) {
			ShowEnterHighScoreMenu(score, highScoreRank);
		}
	}

	public void FadeInMenuBG () {
		menuBG.GetComponent<Animator>().Play("MenuBG_FadeIn");
	}

	public void FadeOutMenuBG () {
		menuBG.GetComponent<Animator>().Play("MenuBG_FadeOut");
	}

	public void DimLights () {
		// Bright lights animate down. Lights already at or below 0.75 snap straight to 0.6.
		if (lightFG.intensity > 0.75f) {
			lightFG.GetComponent<Animator>().Play("MenuDarken");
		} else {
			lightFG.intensity = 0.6f;	
		}
		if (lightTarget.intensity > 0.75f) {
			lightTarget.GetComponent<Animator>().Play("MenuDarken");
		} else {
			lightTarget.intensity = 0.6f;	
		}
		if (lightBG.intensity > 0.75f) {
			lightBG.GetComponent<Animator>().Play("MenuDarken");
		} else {
			lightBG.intensity = 0.6f;	
		}
	}

	public void RaiseLights () {
		// The mirror of DimLights: dim lights animate up, and those at 0.85 or more snap to 1.
		if (lightFG.intensity < 0.85f) {
			lightFG.GetComponent<Animator>().Play("MenuLighten");
		} else {
			lightFG.intensity = 1f;	
		}
		if (lightTarget.intensity < 0.85f) {
			lightTarget.GetComponent<Animator>().Play("MenuLighten");
		} else {
			lightTarget.intensity = 1f;	
		}
		if (lightBG.intensity < 0.85f) {
			lightBG.GetComponent<Animator>().Play("MenuLighten");
		} else {
			lightBG.intensity = 1f;	
		}
	}

  public void ResetCamMoveTimers () {
		camMoveTimePassed = 0;
		zoomTimePassed = 0;
		bldgCamMoveXTimePassed = 0;
		bldgCamMoveYTimePassed = 0;
		respawnCamMoveTimePassed = 0;
  }

  public void ResetBools () {
		isZoomStarted = false;
		isBldgCamMoveStarted = false;
		isRespawning = false;
		isRespawnCamMoveStarted = false;
    isGameOver = false;
		isGameOverCamMoveStarted = false;
  }

  public IEnumerator ResetIsRestartingBool() {
    yield return new WaitForSeconds(1);
    isRestarting = false;
  }

  public void ShowEnterHighScoreMenu(int score, int? highScoreRank) {
    string highScoreInputSubheaderText = highScoreInputTemplateText;
    // The rank is zero-based, so 1 is added before converting to an ordinal. The first placeholder
    // takes the place and the second takes the score.
    highScoreInputSubheaderText = regexInterpolator.Replace(highScoreInputSubheaderText, Utils.ConvertToOrdinal(highScoreRank + 1), 1);
    highScoreInputSubheaderText = regexInterpolator.Replace(highScoreInputSubheaderText, score.ToString(), 1);
    highScoreInputSubheader.text = highScoreInputSubheaderText;

    // After high scores, we want the player to be able to retry.
		if (!string.IsNullOrEmpty(gameSettings.LastNameEntry)) {
				nameInputField.text = gameSettings.LastNameEntry;
		}

    // Keeps the game-over menu directly under the input menu, so popping the input menu returns to
    // it.
    if (!isActiveMenu(gameOverMenu)) {
      PushMenu(gameOverMenu);
    }
    PushMenu(highScoreInputMenu);

    nameInputField.Select();
  }

  public void SetAndShowHighScores() {
    // The returned entry is passed on so the list can highlight the new score.
    HighScore currentScore = gameSettings.AddHighScore(nameField.text, score);
    PopMenu();
    ShowHighScores(currentScore);
    SaveGameSettings();
  }

  public void ShowHighScores() {
    // If the high score button is pressed when high scores are being displayed, close the modal.
    if (highScoreMenu.activeSelf) {
      HideHighScores();
    } else {
      PopAllMenus();
      ShowHighScores(null);
    }
  }

  public void ShowHighScoresRetryMenu() {
    ShowHighScores(null);
  }

  // CATS MENU
  public void ShowCatCrewMenu() {
    // Tapping Cat Crew Menu button should close all menus. This is the base menu.
    if (catCrewMenu.activeSelf) {
      PopMenu();
    } else {
      PopAllMenus();
      PushMenu(catCrewMenu);
    }
  }

  // REMOVE ADS MENU
  public void ShowRemoveAdsMenu() {
    // Tapping the remove ads button should close all menus. This is the base menu.
    if (removeAdsMenu.activeSelf) {
      PopMenu();
    } else {
      PopAllMenus();
      PushMenu(removeAdsMenu);
    }
  }

  // SETTINGS MENU
  public void ShowSettingsMenu() {
    // Tapping the settings gear should close all menus. This is the base menu.
    if (settingsMenu.activeSelf) {
      PopMenu();
    } else {
      PopAllMenus();
      PushMenu(settingsMenu);
    }
  }

  public void QuitGame () {
    Application.Quit();
  }

  public void DimLightBG () {
  }

  public void ShowHighScores(HighScore currentScore) {
    PushMenu(highScoreMenu);

    if (gameSettings.HighScores != null && gameSettings.HighScores.Count > 0) {
      highScores.text = string.Empty;
      int scoreRow = 1;
      foreach (HighScore highScore in gameSettings.HighScores) {
        // The current score is matched by reference, so an older entry with the same name and
        // score is not highlighted.
        highScores.text += Utils.CreateScoreRow(scoreRow++ + ".", highScore.Name, highScore.Score.ToString(), object.ReferenceEquals(highScore, currentScore));
      }
    } else {
      highScores.text = "No High Scores Yet!";
    }

		highScores.text = highScores.text.ToUpper();
  }

  public void HideHighScores () {
    PopMenu();
  }

	public void DisplayClearScoresModal() {
		PushMenu(clearScoresModal);
	}

	public void DontClearHighScores() {
		PopMenu();
	}

  public void ClearHighScores() {
    gameSettings.HighScores.Clear();
    // Clearing scores also turns master mode off. The crew changes at the next scene load, when
    // LoadCatPrefabs runs again.
    gameSettings.isMasterModeOn = false;
		masterTitle.SetActive(false);
    SaveGameSettings();

		PopMenu();
    ShowHighScores();
  }

  public void BackToMenu() {
    // Reloads without setting wasSceneReloaded, so the next Start shows the start menu.
    SceneManager.LoadSceneAsync(0);
  }

  public void ShowHelpScreen() {
    PushMenu(helpMenu);
  }

  public void HideHelpScreen() {
    PopMenu();
  }

  public void IncrementScore(int incrementValue) {
    prevScore = score;
    score += incrementValue;

    StartCoroutine(SetScoreText(score));
  }

  public void LoadGameSettings() {
    // Loads the settings file if it exists, and otherwise falls back to new GameSettings.
    if (File.Exists(Application.persistentDataPath + "/gameSettings.gd")) {
    	BinaryFormatter bf = new BinaryFormatter();
    	FileStream file = File.Open(Application.persistentDataPath + "/gameSettings.gd", FileMode.Open);
    	gameSettings = (GameSettings)bf.Deserialize(file);
    	file.Close();
		}

		if (gameSettings == null) {
			gameSettings = new GameSettings();
		}
    Debug.Log("gameSettings.isAdFreeUpgrade = " + gameSettings.isAdFreeUpgrade);
  }

  public void SaveAdFreeUpgrade(bool isUpgradePurchased) {
    gameSettings.isAdFreeUpgrade = isUpgradePurchased;
    SaveGameSettings();
  }

  public bool IsAdFreeUpgrade() {
    return gameSettings.isAdFreeUpgrade;
  }

  public void BuyAdFreeUpgrade() {
    // If already upgraded, the current modal is replaced by the already-purchased notice and the
    // banner is removed.
    if (gameSettings.isAdFreeUpgrade) {
      RemoveBanner();
      PopMenu();
      PushMenu(alreadyPurchasedModal);
    } else {
      PushMenu(purchaseInProgressModal);
        Debug.Log("Showing PurchaseInProgressModal");
        purchaser.GetComponent<Purchaser>().BuyAdFreeUpgrade();
    }
  }

  public void RestorePurchases() {
    PushMenu(restoreInProgressModal);
    purchaser.GetComponent<Purchaser>().RestorePurchases(false, true);
  }

  public IEnumerator EnableBuyButtonsDelay() {
    /* Attempt to solve: Buy flow and buttons become volatile when pressing Buy multiple times before the flow has a chance to finish */
    yield return new WaitForSeconds(1);
    ToggleBuyButtons(true);
  }

  public void ToggleBuyButtons(bool isEnabled) {
    foreach(Button buyButton in buyButtons) {
      buyButton.interactable = isEnabled;
    }
  }

  public void RemoveBanner() {
    Purchaser.RemoveBanner();
  }

  public void HidePurchasingModals() {
    // Each modal is popped only when it is the top entry. The checks run in order, so a purchase
    // modal on top of the remove-ads menu on top of the buy modal all close in one call.
    if (isActiveMenu(purchaseInProgressModal)) {
      PopMenu();
    }

    if (isActiveMenu(restoreInProgressModal)) {
      PopMenu();
    }

    if (isActiveMenu(removeAdsMenu)) {
      PopMenu();
    }

    if (isActiveMenu(buyModal)) {
      PopMenu();
    }
  }

  public void HidePurchaseInProgressModal() {
    if (isActiveMenu(purchaseInProgressModal)) {
      PopMenu();
    }

    if (isActiveMenu(restoreInProgressModal)) {
      PopMenu();
    }
  }

  public void ShowThanksModal() {
    if (!isActiveMenu(thanksModal)) {
      PushMenu(thanksModal);
    }
  }

  public void ShowNoPurchasesToRestoreModal() {
    PushMenu(noPurchasesToRestoreModal);
  }

  public void ShowRestoreFailedModal() {
    PushMenu(restoreFailedModal);
  }

  public void RemoveAdFreeUpgrade() {
    // Clears the upgrade in both the purchaser and the saved settings, then requests the banner
    // again.
    if (gameSettings.isAdFreeUpgrade) {
      purchaser.GetComponent<Purchaser>().isUpgraded = false;
      gameSettings.isAdFreeUpgrade = false;
      SaveGameSettings();
    }

    PopMenu(); // Only Acted Upon from Remove Ads Menu
    RequestBanner();
  }

  public void SaveGameSettings() {
    BinaryFormatter bf = new BinaryFormatter();
    // Rewrites the whole file on every call.
    FileStream file = File.Create (Application.persistentDataPath + "/gameSettings.gd");
    bf.Serialize(file, gameSettings);
    file.Close();
  }

  void LoadPauseableObservers () {
    // Only the person spawner is registered at start. Other observers register through
    // AddPauseableObserver.
    pauseSubject.AddObserver(personSpawner.GetComponent<PersonSpawner>());
  }

  public void AddPauseableObserver(PauseableObserver observer) {
    pauseSubject.AddObserver(observer);
  }

  public void RemovePauseableObserver(PauseableObserver observer) {
    pauseSubject.RemoveObserver(observer);
  }

  public void ShareScore (string filePath = null) {
		// With no path given, the selected still is used. The .png extension is appended, and no
		// path gives an empty image list.
		if (string.IsNullOrEmpty(filePath)) {
			filePath = screenshotRecorder.GetSelectedStillFilePath();
		}
		if (!string.IsNullOrEmpty(filePath)) {
			filePath = filePath + ".png";
		}
		string[] imageFileList = string.IsNullOrEmpty(filePath) ? (new string[]{}) : (new string[]{filePath});
		string title = "I got " + score + " points in #DropCats!";
		string imageMime = "image/*";
		NativeShare.ShareAndroid(title, title, null, imageFileList, imageMime, true, "Share your score!");
	}

	public void CancelShareScore () {
		screenshotRecorder.ClearStillsList();
		PopMenu();
	}

	public void DisplayScreenshotOptions () {
		PushMenu(screenshotSelector);
		// With at least one screenshot the selector is filled and the latest one is shared.
		// Otherwise the share is text only.
		if (screenshotRecorder.ScreenshotCount() >= 1) {
			screenshotRecorder.DisplayScreenshotOptions(screenshotSelector);
			ShareScore(screenshotRecorder.GetLastStillFilePath());
		} else {
			ShareScore();
		}
	}

	public void ClickRightScreenshotArrow () {
		screenshotRecorder.ScrollRight();
		screenshotRecorder.SetScreenshotArrowsStatus(screenshotSelectorLeftArrow, screenshotSelectorRightArrow);
	}

	public void ClickLeftScreenshotArrow () {
		screenshotRecorder.ScrollLeft();
		screenshotRecorder.SetScreenshotArrowsStatus(screenshotSelectorLeftArrow, screenshotSelectorRightArrow);
	}

  IEnumerator SetScoreText(int scoreValue) {
    // A zero wait still defers the update by one frame. The flash compares the score and prevScore
    // fields, not the parameter.
    yield return new WaitForSeconds(0.00f);
    scoreText.text = scoreValue.ToString();
    if (score > prevScore) {
      scoreText.GetComponent<Animator>().Play("TextFlashGood");
      coin.GetComponent<Animator>().Play("CoinSpin");
    } else if (score < prevScore) {
      scoreText.GetComponent<Animator>().Play("TextFlashBad");
    }
  }

  void UpdateWindSpeedText () {
    windText.text = string.Empty + windSpeed;
  }

  void PushMenu(GameObject menu) {
    // Pushing hides the old top before showing the new menu. Pushing the same menu twice stacks it
    // twice.
    if (menuStack.Count > 0) {
      SetMenuActiveStatus(menuStack.Peek(), false);
    }

    SetMenuActiveStatus(menu, true);
    menuStack.Push(menu);
  }
  
  bool isActiveMenu(GameObject menu) {
    // True only for the top entry, not for menus lower in the stack.
    return menuStack.Count > 0 && menuStack.Peek() == menu;
  }

  public void PopMenu() {
    if (menuStack.Count > 0) {
      SetMenuActiveStatus(menuStack.Pop(), false);
    }
    
    if (menuStack.Count > 0) {
      SetMenuActiveStatus(menuStack.Peek(), true);
    } else if (!IsPauseMenuActive) {
      Debug.Log("Uh oh, your menu stack is empty. Check your menu stack logic.");
      PushMenu(startMenu);
    }
  }
  
  void PopAllMenus() {
    // Every stacked menu is hidden, then the start menu becomes the single base entry.
    foreach(GameObject menu in menuStack) {
      SetMenuActiveStatus(menu, false);
    }
    menuStack.Clear();
    PushMenu(startMenu);
  }

  void SetMenuActiveStatus(GameObject menu, bool isActive) {
    if (menu == null) {
      Debug.Log("Menu can't be restored to active because it's null. This shouldn't happen.");
      return;
    }

    menu.SetActive(isActive);
    // A CanvasGroup, when present, follows the active state so hidden menus take no input.
    if(menu.GetComponent<CanvasGroup>() != null) {
      menu.GetComponent<CanvasGroup>().interactable = isActive;
    }
  }

  public void RequestBanner () {
    // Does nothing when the ad-free upgrade is owned.
    if (gameSettings.isAdFreeUpgrade) {
      return;
    }

    Purchaser.RequestBanner();
  }
}
