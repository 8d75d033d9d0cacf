/*
 * Plays through scoring, slow motion, misses, timer end, building changes and menu switching, with
 * one Game per test. Most tests first play into level 1, where a cat waits at a window. Land sets
 * up a controlled drop: it pauses the spawner and destroys every person, makes sure a cat waits,
 * places one prefab at a chosen offset and facing, drops the cat, and reports the points gained.
 * Several tests write GameController fields such as currentLvl directly to reach later states
 * without playing them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules and branches the jobs rest on.
public class GameRulesTests {
	/// <summary>
	/// StartPlaying lands the tutorial cat on a person; the wait then runs until level 1 shows a
	/// new cat, up to 30 s.
	/// </summary>
	static Game PlayToLevelOne() {
		Game game = new Game();
		game.StartPlaying();
		game.Until(() => game.gc.currentLvl == 1 && Game.WaitingCat() != null);
		return game;
	}

	static void ClearStreet(Game game) {
		// The spawner is paused first so that no new person walks in after the street is emptied.
		game.gc.personSpawner.GetComponent<PersonSpawner>().Pause();
		foreach (Person p in Game.People()) Object.Destroy(p.gameObject);
	}

	// A cat facing right or left lands dx to the left of a still person facing right or left; returns the points.
	static int Land(Game game, float dx, bool catFacingLeft, bool personFacingLeft) {
		GameController gc = game.gc;
		ClearStreet(game);
		// After an earlier Land the next cat may not be spawned yet, so the spawner coroutine is
		// started by hand.
		if (Game.WaitingCat() == null) gc.StartCoroutine(gc.catSpawnerScript.InstantiateAfterDelay());
		game.Run("wait 0.2");
		Cat cat = Game.WaitingCat();
		cat.isFacingLeft = catFacingLeft;
		// The first prefab in Resources/Prefabs is placed dx to the right of the cat at y 0.32,
		// with no velocity given.
		GameObject person = Object.Instantiate(Resources.LoadAll<GameObject>("Prefabs")[0], new Vector3(cat.transform.position.x + dx, 0.32f, 0), Quaternion.identity);
		// A negative x scale makes it face left.
		person.transform.localScale = new Vector3(personFacingLeft ? -1 : 1, 1, 1);
		int score = gc.score;
		// The 0.1 s wait lets the placed object settle before Space drops the cat.
		game.Run("wait 0.1\nkey Space");
		game.Until(() => !gc.isCatFalling, 2);
		return gc.score - score;
	}

	[Fact]
	public void LandingPointsByDistanceAndFacing() {
		Game game = PlayToLevelOne();
		GameController gc = game.gc;
		// Points fall with distance: 50 at 0, 40 at 0.03, 30 at 0.1.
		Assert.Equal(50, Land(game, 0, false, false));
		Assert.True(gc.popUpPurrrfect.gameObject.activeSelf);
		// At level 1 a drop near a person leaves time at normal speed.
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(40, Land(game, 0.03f, false, false));
		Assert.Equal(30, Land(game, 0.1f, false, false));
		Assert.True(gc.popUpSupercat.gameObject.activeSelf);
		Assert.Equal(30, Land(game, 0.1f, false, true));
		Assert.True(gc.popUpFacecat.gameObject.activeSelf);
		// This is the same landing that gave 30 two calls earlier, now giving 200 with the Edgy
		// Cat pop-up, so the points also depend on earlier landings.
		Assert.Equal(200, Land(game, 0.1f, false, false));
		Assert.True(gc.popUpEdgyCat.gameObject.activeSelf);
		// A cat facing left gets only 10 at 0.1.
		Assert.Equal(10, Land(game, 0.1f, true, false));
		Assert.True(gc.popUpBarely.gameObject.activeSelf);
		Assert.Equal(0, gc.lifeOnTheEdgeCount);
		// Six landings in a row leave more than 5 s on the timer.
		Assert.True(gc.timer > 5);
	}

	[Fact]
	public void SlowMotionNearAPersonFromLevelTwo() {
		Game game = PlayToLevelOne();
		GameController gc = game.gc;
		// Level 2 is set directly, since slow motion starts only from there.
		gc.currentLvl = 2;
		ClearStreet(game);
		Cat cat = Game.WaitingCat();
		Object.Instantiate(Resources.LoadAll<GameObject>("Prefabs")[0], new Vector3(cat.transform.position.x, 0.32f, 0), Quaternion.identity);
		game.Run("wait 0.1\nkey Space");
		// Up to 60 single frames are allowed for slow motion to begin during the fall.
		for (int i = 0; i < 60 && Time.timeScale == 1; i++) game.Run("wait 0");
		Assert.True(Time.timeScale < 1);
		// The physics step shrinks to 0.002 while slowed and is back at 0.013333 after the
		// landing.
		Assert.Equal(0.002f, Time.fixedDeltaTime);
		game.Until(() => !gc.isCatFalling, 2);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.013333f, Time.fixedDeltaTime);
	}

	[Fact]
	public void MissesTakeTheNextCatOfTheCrew() {
		Game game = PlayToLevelOne();
		GameController gc = game.gc;
		string[] crew = { "Cat01(Clone)", "Cat02(Clone)", "Cat03(Clone)" };
		for (int i = 0; i < 3; i++) {
			// The waiting cat rotates through the crew: for i = 0, 1, 2 the index (i + 1) % 3
			// expects Cat02, Cat03, then Cat01.
			Assert.Equal(crew[(i + 1) % 3], Game.WaitingCat().gameObject.name);
			ClearStreet(game);
			game.Run("key Space");
			game.Until(() => !gc.isCatFalling, 2);
			// With the street empty every drop misses, and the miss sound is the last clip set.
			Assert.Equal("Miss", gc.audioSfx.GetComponent<AudioSource>().clip.name);
			game.Until(() => Game.WaitingCat() != null, 3);
		}
		// Three misses do not change the level.
		Assert.Equal(1, gc.currentLvl);
	}

	[Fact]
	public void TimerRunningOutWhileACatFallsWaitsForItsLanding() {
		Game game = PlayToLevelOne();
		GameController gc = game.gc;
		ClearStreet(game);
		// Play on with an empty street until less than 0.3 s is left.
		game.Until(() => gc.timer < 0.3f);
		game.Run("key Space\nwait 0.35");
		// The timer has run out while the cat is still falling, and the game is not yet over.
		Assert.True(gc.timer <= 0);
		Assert.True(gc.isCatFalling);
		Assert.False(gc.isGameOver);
		game.Run("wait 0.5");
		// The landing 0.5 s later ends the game and opens high-score entry.
		Assert.True(gc.isGameOver);
		Assert.True(Game.Shown("High Score Entry"));
	}

	[Fact]
	public void BuildingOneBringsWindAndRainBuildingTwoCars() {
		Game game = PlayToLevelOne();
		GameController gc = game.gc;
		gc.currentLvl = gc.maxLvl;
		// With the level at its maximum, advancing moves to the next building instead.
		gc.AdvanceLevelOrBuilding();
		Assert.Equal(1, gc.currentBldg);
		Assert.True(gc.isWindStarted);
		Assert.True(gc.warning.gameObject.activeSelf);
		Assert.True(gc.rainParticleSystem.gameObject.activeSelf);
		// Wait up to 4 s for the new building's cat, at x 4.
		game.Until(() => Game.WaitingCat() != null && Game.WaitingCat().transform.position.x == 4, 4);
		game.Run("wait 1");
		// One more second lets the camera reach x 4 to two decimals and the warning close.
		Assert.Equal(4, gc.mainCamera.transform.position.x, 2);
		Assert.False(gc.warning.gameObject.activeSelf);
		Assert.True(Game.Shown("Wind Speed"));
		Assert.Equal(gc.windSpeed.ToString(), gc.windText.text);
		ClearStreet(game);
		Cat cat = Game.WaitingCat();
		game.Run("key Space\nwait 0.3");
		// After 0.3 s of falling the cat has drifted more than 0.01 downwind.
		Assert.True(gc.isWindFacingLeft ? cat.transform.position.x < 3.99f : cat.transform.position.x > 4.01f);
		// Building 1 has no cars; building 2 shows its rush-hour warning and two cars within 2.5
		// s.
		Assert.Empty(GameObject.FindGameObjectsWithTag("Car"));
		gc.currentLvl = gc.maxLvl;
		gc.AdvanceLevelOrBuilding();
		Assert.Equal(2, gc.currentBldg);
		Assert.True(gc.warningRushHour.gameObject.activeSelf);
		game.Run("wait 2.5");
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Car").Length);
	}

	[Fact]
	public void BaseMenusCloseAllOthers() {
		Game game = new Game();
		// Clear in the High Scores menu opens its confirm modal.
		game.Run("click High Scores\nclick Clear");
		Assert.True(Game.Shown("Clear Scores Modal"));
		// Opening another base menu closes the modal and every menu under it.
		game.Run("click Settings");
		Assert.True(Game.Shown("Settings Menu"));
		Assert.False(Game.Shown("Clear Scores Modal"));
		Assert.False(Game.Shown("High Scores Menu"));
		Assert.False(Game.Shown("Start Menu"));
		game.Run("click Cat Crew");
		Assert.True(Game.Shown("Cat Crew Menu"));
		Assert.False(Game.Shown("Settings Menu"));
		// Clicking Cat Crew while its menu is open returns to the Start Menu.
		game.Run("click Cat Crew");
		Assert.True(Game.Shown("Start Menu"));
		Assert.False(Game.Shown("Cat Crew Menu"));
	}
}
