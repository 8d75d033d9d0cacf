/*
 * Covers the remove-ads purchase, restore, the launch-count prompt, sharing and winning. Purchaser
 * finds the live Purchaser component, and Upgrade builds a Product carrying the ad-free id, so
 * tests can call ProcessPurchase and OnPurchaseFailed directly. BannerView.shown and
 * NativeShare.lastBody and lastFiles record what the game handed to the ad and share libraries.
 * The upgrade is checked through IsAdFreeUpgrade, also after Relaunch.
 */
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class StoreTests {
	static Purchaser Purchaser() {
		// First throws if no live object has a Purchaser.
		return Engine.Live().Select(g => g.GetComponent<Purchaser>()).First(p => p != null);
	}

	static Product Upgrade() {
		return new Product { definition = new ProductDefinition { id = global::Purchaser.adFreeUpgrade } };
	}

	[Fact]
	public void BuyAnsweredUnpaidClosesTheModalAndKeepsTheBanner() {
		Game game = new Game();
		game.Run("click Remove Ads");
		// The Buy button is invoked directly, so the in-progress modal can be seen before any
		// frame runs.
		GameObject.Find("Buy").GetComponent<Button>().onClick.Invoke();
		Assert.True(Game.Shown("Purchase In Progress Modal"));
		// One frame later the modal has closed with no upgrade recorded and the banner still up.
		game.Run("wait 0");
		Assert.False(Game.Shown("Purchase In Progress Modal"));
		Assert.True(Game.Shown("Remove Ads Menu"));
		Assert.True(BannerView.shown);
		Assert.False(game.gc.IsAdFreeUpgrade());
	}

	[Fact]
	public void DeliveredPurchaseThanksRemovesBannerAndIsKept() {
		Game game = new Game();
		game.Run("click Remove Ads");
		// A delivered purchase thanks the player, hides the banner, and is still set after a
		// relaunch.
		Purchaser().ProcessPurchase(new PurchaseEventArgs(Upgrade()));
		Assert.True(Game.Shown("Thanks Modal"));
		Assert.False(BannerView.shown);
		game = game.Relaunch();
		Assert.True(game.gc.IsAdFreeUpgrade());
		Assert.False(BannerView.shown);
		game.Run("click Remove Ads\nclick Buy");
		Assert.True(Game.Shown("Already Purchased Modal"));
		// Remove Upgrade clears the upgrade and brings the banner back.
		game.Run("click OK\nclick Remove Ads\nclick Remove Upgrade");
		Assert.True(BannerView.shown);
		Assert.False(game.gc.IsAdFreeUpgrade());
	}

	[Fact]
	public void DuplicateTransactionCountsAsBought() {
		Game game = new Game();
		// A DuplicateTransaction failure is treated like a delivered purchase.
		Purchaser().OnPurchaseFailed(Upgrade(), PurchaseFailureReason.DuplicateTransaction);
		Assert.True(game.gc.IsAdFreeUpgrade());
		Assert.True(Game.Shown("Thanks Modal"));
		Assert.False(BannerView.shown);
	}

	[Fact]
	public void AppleRestoreWithNothingToRestoreSaysSo() {
		// On the iPhone platform, RestorePurchases first shows its in-progress modal, and one
		// frame later reports that there is nothing to restore.
		Game game = new Game(platform: RuntimePlatform.IPhonePlayer);
		game.Run("click Remove Ads");
		game.gc.RestorePurchases();
		Assert.True(Game.Shown("Restore In Progress Modal"));
		game.Run("wait 0");
		Assert.True(Game.Shown("No Purchases Modal"));
	}

	[Fact]
	public void EveryTenthLaunchWithoutUpgradeOpensTheBuyModal() {
		Game game = new Game();
		// The constructor is launch one and these relaunches are two to nine, so the retry below
		// is the tenth launch and opens the Buy Modal.
		for (int i = 2; i <= 9; i++) game = game.Relaunch();
		Assert.True(Game.Shown("Start Menu"));
		game.PlayUntilGameOver();
		game.Run("click Submit\nclick Close\nkey Space\nwait 0.1");
		Assert.True(Game.Shown("Buy Modal"));
		Assert.False(Game.Shown("Start Menu"));
		game.Run("click No Thanks");
		Assert.True(Game.Shown("Start Menu"));
		game.PlayUntilGameOver();
		// The next return, the eleventh, goes straight to the Start Menu.
		game.Run("click Submit\nclick Close\nclick Menu\nwait 0.1");
		Assert.True(Game.Shown("Start Menu"));
		game.gc.SaveAdFreeUpgrade(true);
		// These relaunches include the twentieth, but with the upgrade saved no Buy Modal opens.
		for (int i = 12; i <= 21; i++) game = game.Relaunch();
		Assert.False(Game.Shown("Buy Modal"));
	}
}

public class ShareAndWinTests {
	[Fact]
	public void ShareHandsAPngOfTheScreenToTheShareSheet() {
		Game game = new Game();
		game.PlayUntilGameOver();
		int score = game.gc.score;
		game.Run("click Submit\nclick Close\nwait 1\nclick Share");
		Assert.Equal("I got " + score + " points in #DropCats!", NativeShare.lastBody);
		byte[] png = File.ReadAllBytes(NativeShare.lastFiles.Single());
		// A PNG starts with byte 0x89, and its header keeps width at bytes 16-19 and height at
		// 20-23 big-endian, so the shot is 360 × 640.
		Assert.Equal(0x89, png[0]);
		Assert.Equal(360, png[18] << 8 | png[19]);
		Assert.Equal(640, png[22] << 8 | png[23]);
		Transform selector = GameObject.Find("Screenshot Selector").transform;
		// The preview child is named after the shared file without its .png extension.
		Sprite preview = selector.Find(NativeShare.lastFiles[0].Replace(".png", "")).GetComponent<Image>().sprite;
		Assert.NotNull(preview);
		game.Run("click Left Arrow\nclick Right Arrow");
		Assert.False(Game.Shown("Left Arrow"));
		game.Run("click Cancel\nwait 0");
		Assert.Equal(4, selector.childCount);
		// Cancel leaves four children and destroys the preview texture; Unity's overloaded ==
		// reports a destroyed object as null, hence == null rather than Assert.Null.
		Assert.True(preview.texture == null);
		Assert.False(Game.Shown("Screenshot Selector"));
		Assert.True(Game.Shown("Game Over Menu"));
	}

	[Fact]
	public void WinningTurnsOnMasterModeUntilScoresAreCleared() {
		Game game = new Game(development: true);
		// As a development build the game offers Debug End Game, and Space then starts at building
		// 2, level 6.
		game.Run("click Debug End Game\nkey Space\nwait 0.5");
		GameController gc = game.gc;
		Assert.Equal(2, gc.currentBldg);
		Assert.Equal(6, gc.currentLvl);
		for (int i = 0; i < 4; i++) {
			game.DropOnPerson();
			// After each drop, wait for the next cat or for the game to end.
			game.Until(() => Game.WaitingCat() != null || gc.isGameOver);
		}
		Assert.True(gc.isChopperActive);
		Assert.Contains(gc.gameOverText.text, new[] { "YOU WIN!", "WOW, YOU WON!", "OMG, YOU WON!" });
		game.Run("wait 1");
		// The win shows the chopper and a win title, and a second later a GameOverCat is live.
		Assert.Contains(Engine.Live(), g => g.GetComponent<GameOverCat>() != null);
		game.Run("click Menu\nwait 0.1");
		Assert.True(Game.Shown("Master Title"));
		game.Run("key Space\nwait 0.1");
		// Winning turns on master mode, shown by the Master Title and a fourth crew cat.
		Assert.Equal("Cat04(Clone)", Game.WaitingCat().gameObject.name);
		game = game.Relaunch();
		game.Run("click High Scores\nclick Clear\nclick Yes");
		Assert.False(Game.Shown("Master Title"));
		game.Run("key Space\nwait 0.1");
		// Clearing the scores turns master mode off, so play starts with Cat01 again.
		Assert.Equal("Cat01(Clone)", Game.WaitingCat().gameObject.name);
	}
}
