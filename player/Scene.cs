/*
 * Build lays out the world first: the camera with its parallax layers, the ground, three buildings
 * with level markers and the helicopter. Then it builds the UI canvas with the start menu, HUD,
 * menus and modals, then the spawners and the GameController, and last the prefabs. Every object
 * comes from Make, and the helpers Sprite, Body, Menu, Modal, Label, PopUp, Notice, Button and
 * Toggle each add components on top of it. Objects are built first and then handed to the scripts'
 * public fields, mostly to gc. While Build runs, Engine's loading flag holds back activation
 * messages, so Awake and OnEnable reach the active objects only once the whole scene exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The game's scene, built in code in place of the engine's scene file: every object the scripts look
// up, wired as they expect, with blank art and silent clips. Start runs in creation order.
public static class Scene {
	/// <summary>
	/// The button lambdas read this field when they are clicked, not when they are created. It is
	/// assigned late in Build, and clicks only come after Build returns. Each rebuild overwrites
	/// it.
	/// </summary>
	static GameController gc;
	/// <summary>
	/// This is the parent of every Menu and Modal, so it must be set before the first Menu call.
	/// </summary>
	static Transform canvas;

	public static void Build() {
		// Make's coordinates are world positions. With orthographicSize 1.14 the camera shows 2.28
		// units of height, centred on y 0.71.
		GameObject cam = Make("Main Camera", null, 0, 0.71f, -1.62f);
		// Camera.main looks up the camera tagged MainCamera; Program.Show depends on that lookup.
		cam.tag = "MainCamera";
		Camera camera = cam.AddComponent<Camera>();
		camera.orthographicSize = 1.14f;
		cam.AddComponent<Moments.Recorder>();
		cam.AddComponent<ScreenshotRecorder>();
		cam.AddComponent<PerlinShake>();
		// Each of the three parallax scripts gets the same Camera component through its cam field.
		Sprite("Clouds", null, 0, 0, 4, 1).AddComponent<CloudsParallax>().cam = camera;
		Sprite("Skyline", null, 0, 0, 12, 2).AddComponent<SkylineParallax>().cam = camera;
		Sprite("Reflection", null, 0, 0, 12, 2).AddComponent<ReflectionParallax>().cam = camera;

		// Each source sits on its own object because SoundController and gc take the GameObjects,
		// while Audio takes the AudioSource components.
		GameObject melody = Make("Audio_Music_Melody");
		GameObject bass = Make("Audio_Music_Bass");
		GameObject drums = Make("Audio_Music_Drums");
		GameObject sfx = Make("Audio_SFX");
		Audio audio = Make("Audio").AddComponent<Audio>();
		audio.musicMelody = melody.AddComponent<AudioSource>();
		audio.musicBass = bass.AddComponent<AudioSource>();
		audio.musicDrums = drums.AddComponent<AudioSource>();
		audio.sfx = sfx.AddComponent<AudioSource>();

		// The ground is 40 units wide and centred at x 4, so it spans x -16 to 24, under all three
		// buildings at x 0, 4 and 8. Its collider matches the sprite size.
		Sprite("Ground", null, 4, -0.33f, 40, 1).AddComponent<BoxCollider2D>().size = new Vector2(40, 1);
		GameObject[][] levels = new GameObject[3][];
		for (int b = 0; b < 3; b++) {
			GameObject building = Sprite("Building0" + (b + 1), null, b * 4f, 2.5f, 1.2f, 4.6f);
			// The third building's array has one extra slot, filled below by the Drop Point.
			// gc.bldg02Levels therefore has 8 entries and the other two have 7.
			levels[b] = new GameObject[b == 2 ? 8 : 7];
			for (int l = 0; l < 7; l++) {
				// Level l of building b sits at y 1.2 + 0.6·l, so for building 1 (x 4) the seven
				// levels run from y 1.2 to 4.8. Each level gets a Window child with an Animator at
				// the same spot.
				levels[b][l] = Make("Level0" + (l + 1), building.transform, b * 4f, 1.2f + l * 0.6f);
				Make("Window", levels[b][l].transform, b * 4f, 1.2f + l * 0.6f).AddComponent<Animator>();
			}
		}
		GameObject helicopter = Make("Helicopter", null, 8, 7.1f);
		Chopper chopper = helicopter.AddComponent<Chopper>();
		GameObject chopperNull = Sprite("Chopper Null", helicopter.transform, 8, 7.1f, 0.6f, 0.3f);
		chopperNull.AddComponent<ChopperNull>();
		// The Drop Point sits 0.25 below the helicopter at (8, 7.1) and continues the third
		// building's ladder above its seventh level at y 4.8.
		levels[2][7] = Make("Drop Point", chopperNull.transform, 8, 6.85f);

		canvas = Make("Canvas").transform;
		canvas.gameObject.AddComponent<Canvas>();
		GameObject startMenu = Menu("Start Menu");
		GameObject title = Make("Title", startMenu.transform);
		title.AddComponent<Animator>();
		Text masterTitle = Label("Master Title", startMenu.transform, "MASTER MODE");
		// gc is still null here, but the lambda reads it only on a click.
		Button tapToStart = Button("Tap To Start", startMenu.transform, () => gc.StartGame());
		Button("Help", startMenu.transform, () => gc.ShowHelpScreen());
		GameObject debugEndGame = Toggle("Debug End Game", startMenu.transform).gameObject;
		// The debug toggle is set off explicitly rather than left at the Toggle default.
		debugEndGame.GetComponent<Toggle>().isOn = false;
		// Main Menu is the only Menu built active; every other menu and modal starts hidden.
		GameObject bottomRow = Menu("Main Menu", true);
		Button catCrewButton = Button("Cat Crew", bottomRow.transform, () => gc.ShowCatCrewMenu());
		Button removeAdsButton = Button("Remove Ads", bottomRow.transform, () => gc.ShowRemoveAdsMenu());
		Button settingsButton = Button("Settings", bottomRow.transform, () => gc.ShowSettingsMenu());
		Button highScoresButton = Button("High Scores", bottomRow.transform, () => gc.ShowHighScores());

		GameObject hud = Make("HUD", canvas);
		hud.AddComponent<Canvas>();
		// The HUD carries its own Canvas, which becomes gc.gameplayCanvas. It starts inactive
		// together with all its children.
		hud.SetActive(false);
		Text scoreText = Label("Score", hud.transform, "");
		scoreText.gameObject.AddComponent<Animator>();
		Image coin = Make("Coin", hud.transform).AddComponent<Image>();
		coin.gameObject.AddComponent<Animator>();
		Text timerText = Label("Timer", hud.transform, "10");
		timerText.gameObject.AddComponent<Animator>();
		GameObject windIndicator = Make("Wind", hud.transform);
		Image windArrow = Make("Wind Arrow", hud.transform).AddComponent<Image>();
		windArrow.gameObject.AddComponent<Animator>();
		Text windText = Label("Wind Speed", hud.transform, "");
		Text warningCountdown = Label("Countdown", hud.transform, "");
		// A notice is a hidden label that also carries an Image; gc receives the Image.
		Image clocksTicking = Notice("Clocks Ticking", hud.transform, "THE CLOCK IS TICKING!");
		Image warning = Notice("Warning", hud.transform, "WARNING: WIND AND RAIN!");
		Image warningRushHour = Notice("Rush Hour", hud.transform, "WARNING: RUSH HOUR!");
		Image warningSleepyCat = Notice("Sleepy Cat", hud.transform, "");
		GameObject popUpAddCatLife = Make("Add Cat Life", hud.transform);
		Text popUpAddCatLivesText = Label("Add Cat Lives", popUpAddCatLife.transform, "");
		GameObject popUpSubtractCatLife = Notice("Subtract Cat Life", hud.transform, "-1").gameObject;
		Text popUpSeconds = PopUp("Seconds", hud.transform, "");
		Text popUpSubtractPointsLeft = PopUp("Points Left", hud.transform, "");
		Text popUpSubtractPointsRight = PopUp("Points Right", hud.transform, "");
		Text popUpBarely = PopUp("Barely", hud.transform, "BARELY!");
		popUpBarely.gameObject.AddComponent<PopUpBarely>();
		Text popUpPurrrfect = PopUp("Purrrfect", hud.transform, "PURRRFECT!");
		Text popUpFacecat = PopUp("Facecat", hud.transform, "FACECAT!");
		Text popUpSupercat = PopUp("Supercat", hud.transform, "SUPERCAT!");
		Text popUpEdgyCat = PopUp("Edgy Cat", hud.transform, "EDGY CAT!");
		// This notice and the pause controls hang from the canvas, not the HUD, so hiding the HUD
		// does not hide them.
		Image tapAnywhereToDrop = Notice("Tap Anywhere To Drop", canvas, "TAP ANYWHERE TO DROP");
		GameObject tapToPause = Make("Tap To Pause", canvas);
		Button pauseButton = Button("Pause", canvas, () => gc.PauseGame());
		pauseButton.gameObject.SetActive(false);
		GameObject menuBG = Make("Menu Background", canvas);
		menuBG.AddComponent<Animator>();
		// The drop area is a 360 by 580 rect at anchored position (180, 290). gc receives its
		// GameObject as clickDropArea.
		RectTransform clickDropArea = Make("Drop Area", canvas).GetComponent<RectTransform>();
		clickDropArea.anchoredPosition = new Vector2(180, 290);
		clickDropArea.sizeDelta = new Vector2(360, 580);

		GameObject pauseMenu = Menu("Pause Menu");
		Label("Paused", pauseMenu.transform, "PAUSED");
		Button("Resume", pauseMenu.transform, () => gc.UnpauseGame());
		GameObject gameOverMenu = Menu("Game Over Menu");
		Text gameOverText = Label("Game Over", gameOverMenu.transform, "");
		Text gameOverScoreText = Label("Final Score", gameOverMenu.transform, "");
		GameObject retryButton = Button("Retry", gameOverMenu.transform, () => gc.RestartGame()).gameObject;
		Button("Menu", gameOverMenu.transform, () => gc.BackToMenu());
		Button("High Scores", gameOverMenu.transform, () => gc.ShowHighScoresRetryMenu());
		GameObject screenshotSelector = Make("Screenshot Selector", canvas);
		GameObject shareButton = Button("Share", gameOverMenu.transform, () => gc.DisplayScreenshotOptions()).gameObject;
		screenshotSelector.AddComponent<Canvas>();
		// The selector has its own Canvas and a CanvasScaler with a 360 by 640 reference
		// resolution.
		screenshotSelector.AddComponent<CanvasScaler>().referenceResolution = new Vector2(360, 640);
		Make("Screenshot Border", screenshotSelector.transform);
		Button leftArrow = Button("Left Arrow", screenshotSelector.transform, () => gc.ClickLeftScreenshotArrow());
		Button rightArrow = Button("Right Arrow", screenshotSelector.transform, () => gc.ClickRightScreenshotArrow());
		Button("Cancel", screenshotSelector.transform, () => gc.CancelShareScore());
		// The selector is deactivated only after its children exist. It has no CanvasGroup, so
		// Show never lists it among the menus.
		screenshotSelector.SetActive(false);

		GameObject highScoreInputMenu = Menu("High Score Entry");
		Text subheader = Label("Subheader", highScoreInputMenu.transform, "NEW HIGH SCORE! %@ PLACE WITH %@ POINTS");
		// The field's textComponent is a child label. gc gets both, as nameInputField and
		// nameField, and Program's type command writes into the focused field's text.
		InputField nameInputField = Make("Name", highScoreInputMenu.transform).AddComponent<InputField>();
		nameInputField.textComponent = Label("Name Text", nameInputField.transform, "");
		Button("Submit", highScoreInputMenu.transform, () => gc.SetAndShowHighScores());
		GameObject highScoreMenu = Menu("High Scores Menu");
		Text highScores = Label("High Score List", highScoreMenu.transform, "");
		Button("Clear", highScoreMenu.transform, () => gc.DisplayClearScoresModal());
		Button("Close", highScoreMenu.transform, () => gc.HideHighScores());
		// The modal's own button is the No answer, and Yes is added beside it. Both sit under the
		// modal's CanvasGroup, which decides whether Click can reach them.
		GameObject clearScoresModal = Modal("Clear Scores Modal", "CLEAR ALL HIGH SCORES?", "No", () => gc.DontClearHighScores());
		Button("Yes", clearScoresModal.transform, () => gc.ClearHighScores());
		// The Close buttons of Settings, Cat Crew and Remove Ads call the same gc methods as the
		// bottom-row buttons that open those menus.
		GameObject settingsMenu = Modal("Settings Menu", "SETTINGS", "Close", () => gc.ShowSettingsMenu());
		Toggle musicToggle = Toggle("Music", settingsMenu.transform);
		Toggle sfxToggle = Toggle("Sound Effects", settingsMenu.transform);
		GameObject helpMenu = Modal("Help Menu", "DROP EACH CAT ONTO A TEA TRAY BEFORE TIME RUNS OUT", "Close", () => gc.HideHelpScreen());
		GameObject catCrewMenu = Modal("Cat Crew Menu", "CAT CREW", "Close", () => gc.ShowCatCrewMenu());
		GameObject removeAdsMenu = Modal("Remove Ads Menu", "REMOVE ADS", "Close", () => gc.ShowRemoveAdsMenu());
		// The two Buy buttons both call BuyAdFreeUpgrade. gc receives them together in buyButtons,
		// and the two Restore objects in restorePurchasesButtons.
		Button buy = Button("Buy", removeAdsMenu.transform, () => gc.BuyAdFreeUpgrade());
		GameObject restore = Button("Restore", removeAdsMenu.transform, () => gc.RestorePurchases()).gameObject;
		Button("Remove Upgrade", removeAdsMenu.transform, () => gc.RemoveAdFreeUpgrade());
		GameObject buyModal = Modal("Buy Modal", "REMOVE ADS?", "No Thanks", () => gc.PopMenu());
		Button buyAgain = Button("Buy", buyModal.transform, () => gc.BuyAdFreeUpgrade());
		GameObject restoreAgain = Button("Restore", buyModal.transform, () => gc.RestorePurchases()).gameObject;

		// SoundController is created before the GameController, so its Start runs first.
		GameObject soundObject = Make("SoundController");
		SoundController sound = soundObject.AddComponent<SoundController>();
		sound.musicToggle = musicToggle;
		sound.sfxToggle = sfxToggle;
		sound.audioMusicMelody = melody;
		sound.audioMusicBass = bass;
		sound.audioMusicDrums = drums;
		sound.audioSfx = sfx;
		// The Toggle helper adds no listener. These two send changes to gc, while SoundController
		// only holds the toggles themselves.
		musicToggle.onValueChanged.AddListener(on => gc.ToggleMusic(on));
		sfxToggle.onValueChanged.AddListener(on => gc.ToggleSfx(on));

		GameObject gameplayObjects = Make("Gameplay Objects");
		GameObject personSpawnerObject = Make("Person Spawner", gameplayObjects.transform);
		PersonSpawner personSpawner = personSpawnerObject.AddComponent<PersonSpawner>();
		// The spawn points sit at x -1 and 1, just above the ground line at y 0.02.
		personSpawner.leftSpawner = Make("Left Spawner", personSpawnerObject.transform, -1, 0.02f);
		personSpawner.rightSpawner = Make("Right Spawner", personSpawnerObject.transform, 1, 0.02f);
		GameObject catFallingNull = Make("Cat Falling Null", gameplayObjects.transform);
		catFallingNull.AddComponent<Animator>();
		// The cat spawner is a root object, not a child of Gameplay Objects, which gc receives
		// separately.
		GameObject catSpawnerObject = Make("Cat Spawner");
		CatSpawner catSpawner = catSpawnerObject.AddComponent<CatSpawner>();
		catSpawner.mainCamera = camera;
		// The cat indicator lives on the canvas and holds the drop arrow and elevation label as
		// its children.
		catSpawner.catIndicator = Make("Cat Indicator", canvas);
		catSpawner.dropArrowPivot = Make("Drop Arrow", catSpawner.catIndicator.transform);
		catSpawner.elevationText = Label("Elevation", catSpawner.catIndicator.transform, "");
		catSpawner.elevationText.gameObject.AddComponent<Animator>();

		GameObject gcObject = Make("GameController");
		gcObject.tag = "GameController";
		gcObject.AddComponent<Animator>();
		// From here on gc is set, and every lambda above can reach it.
		gc = gcObject.AddComponent<GameController>();
		gc.bldg00Levels = levels[0];
		gc.bldg01Levels = levels[1];
		gc.bldg02Levels = levels[2];
		gc.chopperLvlRefs = new GameObject[3];
		// The three chopper level markers are root objects at (8, 5.4), (8, 6.0) and (8, 6.6).
		for (int i = 0; i < 3; i++) gc.chopperLvlRefs[i] = Make("Chopper Level 0" + (i + 1), null, 8, 5.4f + i * 0.6f);
		gc.startMenu = startMenu;
		gc.mainMenuBottomRow = bottomRow;
		gc.catDropTitle = title;
		gc.masterTitle = masterTitle.gameObject;
		gc.tapToStart = tapToStart.gameObject;
		gc.tapToPause = tapToPause;
		gc.gameplayCanvas = hud.GetComponent<Canvas>();
		gc.pauseButton = pauseButton;
		gc.menuBG = menuBG;
		gc.catCrewButton = catCrewButton;
		gc.catCrewMenu = catCrewMenu;
		gc.removeAdsButton = removeAdsButton;
		gc.removeAdsMenu = removeAdsMenu;
		gc.settingsButton = settingsButton;
		gc.settingsMenu = settingsMenu;
		gc.pauseMenu = pauseMenu;
		gc.soundController = sound;
		gc.highScoresButton = highScoresButton;
		gc.retryButton = retryButton;
		gc.helpMenu = helpMenu;
		gc.highScoreMenu = highScoreMenu;
		gc.shareScoreButton = shareButton;
		gc.screenshotSelector = screenshotSelector;
		gc.screenshotSelectorLeftArrow = leftArrow;
		gc.screenshotSelectorRightArrow = rightArrow;
		gc.highScoreInputMenu = highScoreInputMenu;
		gc.clearScoresModal = clearScoresModal;
		gc.buyModal = buyModal;
		gc.buyButtons = new Button[] { buy, buyAgain };
		gc.alreadyPurchasedModal = Modal("Already Purchased Modal", "ALREADY PURCHASED!", "OK", () => gc.PopMenu());
		// The progress modals get no button, so only game code can close them.
		gc.purchaseInProgressModal = Modal("Purchase In Progress Modal", "PURCHASE IN PROGRESS...", null, null);
		gc.restoreInProgressModal = Modal("Restore In Progress Modal", "RESTORING PURCHASES...", null, null);
		gc.thanksModal = Modal("Thanks Modal", "THANKS! NO MORE ADS.", "OK", () => gc.PopMenu());
		gc.quitConfirmationModal = Modal("Quit Modal", "QUIT THE GAME?", "Cancel", () => gc.PopMenu());
		// The quit modal gets Cancel from Modal and Quit added after it.
		Button("Quit", gc.quitConfirmationModal.transform, () => gc.QuitGame());
		gc.noPurchasesToRestoreModal = Modal("No Purchases Modal", "NO PURCHASES TO RESTORE", "OK", () => gc.PopMenu());
		gc.restoreFailedModal = Modal("Restore Failed Modal", "RESTORE FAILED", "OK", () => gc.PopMenu());
		gc.restorePurchasesButtons = new GameObject[] { restore, restoreAgain };
		// These are the objects of the two Buy buttons.
		gc.uiElementsAboveRestoreButtons = new GameObject[] { buy.gameObject, buyAgain.gameObject };
		gc.gameOverMenu = gameOverMenu;
		gc.gameplayObjects = gameplayObjects;
		gc.personSpawner = personSpawnerObject;
		gc.catSpawner = catSpawnerObject;
		gc.catFallingNull = catFallingNull;
		gc.clickDropArea = clickDropArea.gameObject;
		gc.gameCenter = Make("Game Center");
		gc.gameCenter.AddComponent<GameCenter>();
		gc.chopper = helicopter;
		gc.debugEndGameToggle = debugEndGame;
		gc.scoreText = scoreText;
		gc.coin = coin;
		gc.windArrow = windArrow;
		gc.windText = windText;
		gc.windIndicator = windIndicator;
		gc.gameOverText = gameOverText;
		gc.gameOverScoreText = gameOverScoreText;
		gc.highScores = highScores;
		gc.highScoreInputSubheader = subheader;
		gc.nameInputField = nameInputField;
		gc.nameField = nameInputField.textComponent;
		gc.mainCamera = camera;
		gc.windZone = Make("Wind Zone").AddComponent<WindZone>();
		gc.tapAnywhereToDrop = tapAnywhereToDrop;
		gc.clocksTicking = clocksTicking;
		gc.warning = warning;
		gc.warningRushHour = warningRushHour;
		gc.popUpAddCatLife = popUpAddCatLife;
		gc.popUpAddCatLivesText = popUpAddCatLivesText;
		gc.popUpSubtractCatLife = popUpSubtractCatLife;
		gc.popUpSeconds = popUpSeconds;
		gc.popUpSubtractPointsLeft = popUpSubtractPointsLeft;
		gc.popUpSubtractPointsRight = popUpSubtractPointsRight;
		gc.popUpBarely = popUpBarely;
		gc.popUpPurrrfect = popUpPurrrfect;
		gc.popUpFacecat = popUpFacecat;
		gc.popUpSupercat = popUpSupercat;
		gc.popUpEdgyCat = popUpEdgyCat;
		gc.lightBG = Light("Light BG");
		gc.lightTarget = Light("Light Target");
		gc.lightFG = Light("Light FG");
		gc.timerText = timerText;
		gc.warningCountdown = warningCountdown;
		gc.warningSleepyCat = warningSleepyCat;
		GameObject rain = Make("Rain");
		gc.rainParticleSystem = rain.AddComponent<ParticleSystem>();
		// Rain is deactivated after its ParticleSystem is added, so gc holds a component on an
		// inactive object.
		rain.SetActive(false);
		gc.audioMusicMelody = melody;
		gc.audioMusicBass = bass;
		gc.audioMusicDrums = drums;
		gc.audioSfx = sfx;
		// Clip lengths are in seconds: 30 for the menu music, 60 for the city music and the
		// chopper.
		gc.musicMenuMelody = Clip("Menu Melody", 30);
		gc.musicMenuDrums = Clip("Menu Drums", 30);
		gc.musicNewYorkMelody = Clip("City Melody", 60);
		gc.musicNewYorkBass = Clip("City Bass", 60);
		gc.musicNewYorkDrums = Clip("City Drums", 60);
		gc.musicBldgAdvance = Clip("Building Advance", 2.5f);
		gc.musicChopper = Clip("Chopper", 60);
		gc.musicGameWin = Clip("Game Win", 10);
		gc.sfxStart = Clip("Start", 1);
		gc.sfxGameOver = Clip("Game Over", 1);
		gc.sfxCountdown = Clip("Countdown", 0.5f);
		gc.sfxPause = Clip("Pause", 0.3f);

		// Each prefab is built like a scene object, then MakePrefab marks its whole tree as an
		// asset and takes it off the live list. Prefabs never get Start or Update and Show never
		// lists them; they appear in play only as clones.
		gc.crosshairsPrefab = Prefab(Sprite("Crosshairs", null, 0, 0, 0.2f, 0.2f), null);
		gc.crosshairsPrefab.tag = "Crosshairs";
		gc.crosshairsPrefab.AddComponent<Animator>();
		// The same crosshairs prefab is shared by gc and the person spawner.
		personSpawner.crosshairsPrefab = gc.crosshairsPrefab;
		catSpawner.catSpawnCircle = Prefab(Sprite("Cat Spawn Circle", null, 0, 0, 0.2f, 0.2f), null);
		gc.faderCat = Prefab(Sprite("Fader Cat", null, 0, 0, 0.15f, 0.15f), null);
		GameObject puff01 = Prefab(Sprite("Puff01", null, 0, 0, 0.2f, 0.2f), null);
		GameObject puff02 = Prefab(Sprite("Puff02", null, 0, 0, 0.2f, 0.2f), null);
		// coinPrefab is given to every Cat before its own Prefab call. MakePrefab returns the
		// object it was given, so that order is harmless.
		GameObject coinPrefab = Body("Coin", 0.05f, 0.05f, 1);
		coinPrefab.AddComponent<Coin>().sfxCoin = Clip("Coin", 0.3f);
		Prefab(coinPrefab, null);
		GameObject phone = Body("Phone", 0.06f, 0.1f, 1);
		phone.AddComponent<Animator>();
		phone.AddComponent<Phone>();
		Prefab(phone, null);
		gc.catPrefabs = new GameObject[6];
		for (int i = 0; i < 6; i++) {
			GameObject cat = Body("Cat0" + (i + 1), 0.1f, 0.1f, 1);
			cat.tag = "Cat";
			// Cats are built with their Rigidbody2D not simulated, so physics ignores them until a
			// script turns it on.
			cat.GetComponent<Rigidbody2D>().simulated = false;
			cat.AddComponent<Animator>();
			Cat script = cat.AddComponent<Cat>();
			// Cloning remaps only references into the cloned tree. The coin, puff and clip
			// references point outside it, so every cat clone uses the shared prefabs.
			script.coin = coinPrefab;
			script.Puff01Prefab = puff01;
			script.Puff02Prefab = puff02;
			// Each cat prefab gets its own three silent 0.5 s clips of 22050 samples.
			script.sfxDropMeow = new AudioClip[] { Clip("Meow 1", 0.5f), Clip("Meow 2", 0.5f), Clip("Meow 3", 0.5f) };
			script.sfxHit = Clip("Hit", 0.3f);
			script.sfxGameOver = Clip("Miss", 0.5f);
			gc.catPrefabs[i] = Prefab(cat, null);
		}
		gc.gameOverCatPrefabs = new List<GameObject>();
		for (int i = 0; i < 3; i++) {
			GameObject cat = Body("GameOverCat0" + (i + 1), 0.1f, 0.1f, 1);
			cat.AddComponent<GameOverCat>().meowSounds = new List<AudioClip> { Clip("Meow", 0.5f) };
			gc.gameOverCatPrefabs.Add(Prefab(cat, null));
		}
		for (int i = 0; i < 3; i++) {
			// People and cars get gravity scale 0; coins, phones and cats get 1.
			GameObject person = Body("Person0" + (i + 1), 0.3f, 0.3f, 0);
			// Body's 0.3 by 0.3 box is narrowed to 0.2 wide, and a trigger circle of radius 0.3 is
			// added beside it.
			person.GetComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.3f);
			person.AddComponent<CircleCollider2D>().isTrigger = true;
			person.GetComponent<CircleCollider2D>().radius = 0.3f;
			person.AddComponent<Animator>();
			// phone is a prefab outside the person's tree, so clones keep pointing at the prefab.
			person.AddComponent<Person>().phonePrefab = phone;
			// Only people and cars are registered under the Resources path "Prefabs"; the other
			// prefabs are reached only through the fields set above.
			Prefab(person, "Prefabs");
		}
		for (int i = 0; i < 2; i++) {
			GameObject car = Body("Car0" + (i + 1), 0.4f, 0.15f, 0);
			car.transform.position = new Vector3(4.5f, 0.25f, 0);
			car.tag = "Car";
			// Car01 gets 1.2 and Car02 1.6 units per second along x.
			car.GetComponent<Rigidbody2D>().velocity = new Vector2(1.2f + i * 0.4f, 0);
			car.AddComponent<Car>();
			Prefab(car, "Prefabs");
		}
	}

	/// <summary>
	/// By default an object is made at the root, at the origin.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) {
		GameObject go = new GameObject(name);
		// The parent is set before the position, so x, y and z stay world coordinates even under a
		// parent.
		go.transform.SetParent(parent);
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	static GameObject Sprite(string name, Transform parent, float x, float y, float width, float height) {
		GameObject go = Make(name, parent, x, y);
		go.AddComponent<SpriteRenderer>().size = new Vector2(width, height);
		return go;
	}

	/// <summary>
	/// A Body is always a root object at the origin, with a box collider the same size as its
	/// sprite.
	/// </summary>
	static GameObject Body(string name, float width, float height, float gravityScale) {
		GameObject go = Sprite(name, null, 0, 0, width, height);
		go.AddComponent<Rigidbody2D>().gravityScale = gravityScale;
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		return go;
	}

	static GameObject Prefab(GameObject go, string path) {
		return Engine.MakePrefab(go, path);
	}

	static Light Light(string name) {
		GameObject go = Make(name);
		go.AddComponent<Animator>();
		return go.AddComponent<Light>();
	}

	/// <summary>
	/// This makes a silent mono clip at 44100 Hz, with the sample count truncated from seconds ×
	/// 44100. For example, 2.5 s gives 110250 samples.
	/// </summary>
	static AudioClip Clip(string name, float seconds) {
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	}

	/// <summary>
	/// The CanvasGroup is what Show uses to list menus and what Program.Interactable checks on the
	/// way up from a button.
	/// </summary>
	static GameObject Menu(string name, bool active = false) {
		GameObject go = Make(name, canvas);
		go.AddComponent<CanvasGroup>();
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// A null button text builds a modal with only its message.
	/// </summary>
	static GameObject Modal(string name, string text, string button, UnityAction action) {
		GameObject go = Menu(name);
		Label("Message", go.transform, text);
		if (button != null) Button(button, go.transform, action);
		return go;
	}

	static Text Label(string name, Transform parent, string text) {
		Text label = Make(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// A pop-up is a label created inactive.
	/// </summary>
	static Text PopUp(string name, Transform parent, string text) {
		Text label = Label(name, parent, text);
		label.gameObject.SetActive(false);
		return label;
	}

	static Image Notice(string name, Transform parent, string text) {
		return PopUp(name, parent, text).gameObject.AddComponent<Image>();
	}

	/// <summary>
	/// The label is the name in upper case, so "Tap To Start" shows as "TAP TO START" in Show.
	/// Click matches the GameObject name, so the command is still "click Tap To Start".
	/// </summary>
	static Button Button(string name, Transform parent, UnityAction action) {
		GameObject go = Make(name, parent);
		go.AddComponent<Text>().text = name.ToUpper();
		go.AddComponent<Animator>();
		Button button = go.AddComponent<Button>();
		button.onClick.AddListener(action);
		return button;
	}

	/// <summary>
	/// Unlike Button, a Toggle gets no listener and no Animator here.
	/// </summary>
	static Toggle Toggle(string name, Transform parent) {
		GameObject go = Make(name, parent);
		go.AddComponent<Text>().text = name.ToUpper();
		return go.AddComponent<Toggle>();
	}
}
