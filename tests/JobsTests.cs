/*
 * Runs whole player journeys through text commands: launch with saved settings, the tutorial, play
 * through levels, running out of time, high scores, retry, pause and the start-screen menus. Each
 * test starts a fresh Game, and calls Relaunch where it needs to check what is kept. The show
 * command returns a text dump of the screen, which tests search for menu titles, object names, the
 * music line and the banner line.
 */
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job of shared/JOBS.md, through the player's scene and commands.
public class JobsTests {
	[Fact]
	public void LaunchShowsStartMenuWithMusicBannerAndSavedSettings() {
		Game game = new Game();
		string screen = game.Run("show");
		Assert.Contains("[Start Menu]", screen);
		// On a first launch music plays at volume 1.00 and the banner is up.
		Assert.Contains("music: Menu Melody playing, volume 1.00", screen);
		Assert.Contains("banner ad: up", screen);
		// The Music toggle in Settings turns music off, and the relaunch shows the setting was
		// saved.
		game.Run("click Settings\nclick Music");
		game = game.Relaunch();
		screen = game.Run("show");
		Assert.Contains("music: Menu Melody playing, volume 0.00", screen);
		Assert.False(game.gc.soundController.IsMusicOn());
		Assert.Contains("[Start Menu]", screen);
	}

	[Fact]
	public void TutorialStartsWithSpace() {
		Game game = new Game();
		// Space starts the tutorial; after 1.5 s its hint, a person and crosshairs are on screen.
		game.Run("key Space\nwait 1.5");
		string screen = game.Run("show");
		Assert.DoesNotContain("[Start Menu]", screen);
		Assert.Contains("TAP ANYWHERE TO DROP", screen);
		Assert.Contains("Person", screen);
		Assert.Contains("Crosshairs(Clone)", screen);
		Cat first = Game.WaitingCat();
		// The tutorial cat waits at window height 1.29.
		Assert.Equal(1.29f, first.transform.position.y, 2);
		Assert.True(game.gc.isTutorialRunning);
		// A tap at y 630 leaves the cat in place, while one at y 300 drops it.
		game.Run("tap 180 630");
		Assert.False(first.isReleased);
		game.Run("tap 180 300\nwait 2");
		Assert.True(first.isReleased);
		// A drop that scores nothing keeps the tutorial running and brings a new cat.
		Assert.Equal(0, game.gc.score);
		Assert.NotSame(first, Game.WaitingCat());
		Assert.True(game.gc.isTutorialRunning);
	}
}

public class PlayTests {
	[Fact]
	public void DroppedCatLandsOnPersonThenTheNextLevelBegins() {
		Game game = new Game();
		game.StartPlaying();
		GameController gc = game.gc;
		int tutorialScore = gc.score;
		// The drop that lands on a person during the tutorial scores and ends the tutorial.
		Assert.True(tutorialScore > 0);
		Assert.True(gc.gameplayCanvas.gameObject.activeSelf);
		Assert.False(gc.isTutorialRunning);
		Assert.Contains("Coin(Clone)", game.Run("show"));
		Assert.Equal("Idle", GameObject.Find("Phone(Clone)").GetComponent<Animator>().state);
		Assert.Equal("Coin", gc.audioSfx.GetComponent<AudioSource>().lastOneShot.name);
		// Exactly one person has a collision: the one the cat landed on.
		Rigidbody2D hit = Game.People().Single(p => p.collisionCount == 1).GetComponent<Rigidbody2D>();
		float walking = hit.velocity.x;
		// A negative product means that person's walking direction has reversed, within 3 s.
		game.Until(() => hit.velocity.x * walking < 0, 3);
		game.Until(() => gc.currentLvl == 1 && Game.WaitingCat() != null);
		// The level-one cat waits higher, at 1.89, and that level's window is open.
		Assert.Equal(1.89f, Game.WaitingCat().transform.position.y, 2);
		Assert.Equal("Open", gc.bldg00Levels[1].transform.Find("Window").GetComponent<Animator>().state);
		game.Run("wait 1");
		// One second into the level the camera has zoomed out past size 1.2.
		Assert.True(gc.mainCamera.orthographicSize > 1.2f);
		game.DropOnPerson();
		Assert.True(gc.score > tutorialScore);
		// Landing on a person adds time: the timer is higher than it was at the drop.
		Assert.True(gc.timer > game.timerAtDrop);
	}

	[Fact]
	public void TimerEndsInGameOverWithCountdownAndSavedBank() {
		Game game = new Game();
		game.StartPlaying();
		GameController gc = game.gc;
		// The countdown warning and sound start once less than 2.5 s remain.
		game.Until(() => gc.isTimerRunning && gc.timer < 2.5f);
		Assert.True(gc.warningCountdown.gameObject.activeSelf);
		Assert.Same(gc.sfxCountdown, gc.audioSfx.GetComponent<AudioSource>().lastOneShot);
		game.Until(() => gc.isGameOver);
		// The game-over title is one of three texts, so any of them is accepted.
		Assert.Contains(gc.gameOverText.text, new[] { "TIME'S UP!", "SO CLOSE!", "NEXT TIME!" });
		Assert.Equal(gc.score.ToString(), gc.gameOverScoreText.text);
		game.Relaunch();
		// gc still belongs to the first launch; its score is compared with the bank total loaded
		// by the relaunch from the same folder.
		Assert.Equal(gc.score, Game.Settings().bankTotal);
	}

	[Fact]
	public void HighScoreIsEnteredSavedAndItsNameOfferedNextTime() {
		Game game = new Game();
		game.PlayUntilGameOver();
		int score = game.gc.score;
		// The empty high-score table makes any positive score first place.
		Assert.Equal("NEW HIGH SCORE! 1st PLACE WITH " + score + " POINTS", game.gc.highScoreInputSubheader.text);
		game.Run("type ZED\nkey Return");
		// The new entry's row is marked in the table shown after Return.
		Assert.Contains("<I> ->1.  ZED", game.gc.highScores.text);
		Assert.True(Game.Shown("High Scores Menu"));
		game = game.Relaunch();
		Assert.Equal("ZED", Game.Settings().HighScores[0].Name);
		game.PlayUntilGameOver();
		// After the relaunch, the next game over fills the name field with the last name entered.
		Assert.Equal("ZED", game.gc.nameInputField.text);
	}

	[Fact]
	public void RetryReloadsIntoAGameWithoutTutorialAndMenuGoesBack() {
		Game game = new Game();
		game.PlayUntilGameOver();
		// Submit and Close leave the game-over screen, and Space retries.
		game.Run("click Submit\nclick Close\nkey Space\nwait 0.5");
		GameController gc = game.gc;
		Assert.True(gc.isTimerRunning);
		Assert.False(gc.isTutorialRunning);
		Assert.False(Game.Shown("Start Menu"));
		// A retry goes straight into play with a cat and no tutorial hint.
		Assert.False(Game.Shown("Tap Anywhere To Drop"));
		Assert.NotNull(Game.WaitingCat());
		// With no drops made, the timer ends this game within 20 s.
		game.Until(() => gc.isGameOver, 20);
		game.Run("wait 3\nclick Submit\nclick Close\nclick High Scores");
		Assert.True(Game.Shown("High Scores Menu"));
		// Closing High Scores opened from game over returns to the Game Over Menu.
		game.Run("click Close");
		Assert.True(Game.Shown("Game Over Menu"));
		game.Run("click Menu\nwait 0.1");
		Assert.True(Game.Shown("Start Menu"));
		// Menu goes back to the Start Menu with the timer stopped.
		Assert.False(game.gc.isTimerRunning);
	}

	[Fact]
	public void PauseStopsTimeAndResumeRestoresIt() {
		Game game = new Game();
		game.StartPlaying();
		game.Run("click Pause");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Game.Shown("Pause Menu"));
		float timer = game.gc.timer;
		game.Run("wait 1");
		// With time scale 0, a second of waiting leaves the timer unchanged.
		Assert.Equal(timer, game.gc.timer);
		game.Run("click Resume");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Game.Shown("Pause Menu"));
	}
}

public class MenuTests {
	[Fact]
	public void SoundEffectsOffStaysOffAfterRelaunch() {
		Game game = new Game();
		game.Run("click Settings\nclick Sound Effects");
		// Turning sound effects off sets their volume to 0; after a relaunch it is still 0 and
		// music stays on.
		Assert.Equal(0f, game.gc.audioSfx.GetComponent<AudioSource>().volume);
		game = game.Relaunch();
		Assert.Equal(0f, game.gc.audioSfx.GetComponent<AudioSource>().volume);
		Assert.False(game.gc.IsSfxOn());
		Assert.True(game.gc.soundController.IsMusicOn());
	}

	[Fact]
	public void HighScoresMenuOpensClosesAndClears() {
		Game game = new Game();
		game.Run("click High Scores");
		Assert.Equal("NO HIGH SCORES YET!", game.gc.highScores.text);
		game.Run("click Close");
		Assert.True(Game.Shown("Start Menu"));
		// A score and master mode are written straight into the settings to test what Clear
		// removes.
		Game.Settings().AddHighScore("AAA", 10);
		Game.Settings().isMasterModeOn = true;
		// Answering No keeps the scores.
		game.Run("click High Scores\nclick Clear\nclick No");
		Assert.Contains("AAA", game.gc.highScores.text);
		game.Run("click Clear\nclick Yes");
		Assert.True(Game.Shown("Start Menu"));
		// Clearing is saved: after a relaunch the table is empty and master mode is off.
		game.Relaunch().Run("click High Scores");
		Assert.Equal("NO HIGH SCORES YET!", Utils.GetGameController().highScores.text);
		Assert.False(Game.Settings().isMasterModeOn);
	}

	[Fact]
	public void CatCrewHelpAndQuit() {
		Game game = new Game();
		game.Run("click Cat Crew");
		Assert.True(Game.Shown("Cat Crew Menu"));
		game.Run("click Close\nclick Help");
		Assert.True(Game.Shown("Help Menu"));
		// Escape on the Start Menu opens the Quit modal, and Cancel returns to the Start Menu.
		game.Run("click Close\nkey Escape");
		Assert.True(Game.Shown("Quit Modal"));
		game.Run("click Cancel");
		Assert.True(Game.Shown("Start Menu"));
		game.Run("key Escape\nclick Quit");
		// Quit sets the engine's quit flag.
		Assert.True(Engine.quit);
	}
}
