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
		Assert.Contains("music: Menu Melody playing, volume 1.00", screen);
		Assert.Contains("banner ad: up", screen);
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
		game.Run("key Space\nwait 1");
		string screen = game.Run("show");
		Assert.DoesNotContain("[Start Menu]", screen);
		Assert.Contains("TAP ANYWHERE TO DROP", screen);
		Assert.Contains("Person", screen);
		Assert.Contains("Crosshairs(Clone)", screen);
		Assert.Equal(1.29f, Game.WaitingCat().transform.position.y, 2);
		Assert.True(game.gc.isTutorialRunning);
	}
}
