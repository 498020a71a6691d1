/*
 * Drives the in-app stores through their panels. Option taps set the price shown, PurchasePressed
 * goes to Unibiller, and the log, preferences, labels and local server record each outcome.
 * Without Unibiller.PayNextPurchase a purchase ends as cancelled and changes nothing. With it, the
 * purchase succeeds and its reward is granted at once.
 */
using System.Threading;
using UnityEngine;
using Xunit;

public class StoreTests {
	[Fact]
	public void MaxLifePanelShowsEachOptionsPriceAndCloseReturnsToTheLifePanel() {
		Play.Load("Menu");
		Play.Wait(0.1f);
		Assert.Equal("5", Play.Text("CurrentMaxLabel"));
		// Each option tap replaces the price label, so only the last pick counts.
		Play.Tap("MaxLifePanel.Pressed60");
		Assert.Equal("$9.99", Play.Text("PriceLabel"));
		Play.Tap("MaxLifePanel.Pressed10");
		Assert.Equal("$1.99", Play.Text("PriceLabel"));
		// No payment is queued, so the purchase is logged as cancelled and MaxLives stays at 5.
		string log = Play.Log(() => Play.Tap("MaxLifePanel.PurchasePressed"));
		Assert.Contains("Cancelled | IAP | IncreaseMaxLivesMenu", log);
		Assert.Equal(5, Constants.MaxLives);
		Play.Tap("MaxLifePanel.CloseMaxLifePressed");
		// Closing slides the life panel back to the origin over about a second. It then removes
		// the close button and notice and clears menuMoving.
		Play.Wait(1f);
		Assert.Equal(Vector3.zero, GameObject.Find("LifePanel").transform.localPosition);
		Assert.Null(GameObject.Find("CloseButton"));
		Assert.Null(GameObject.Find("Noti"));
		Assert.False(MenuController.menuMoving);
	}

	[Fact]
	public void PaidMaxLivesAreKeptShownAnnouncedAndSentToTheServer() {
		Play.Load("Menu");
		Play.Wait(0.1f);
		Play.Tap("MaxLifePanel.Pressed60");
		Unibiller.PayNextPurchase("receipt");
		// The large option adds 60 to the default 5, giving 65, and shows a notice at once.
		string log = Play.Log(() => Play.Tap("MaxLifePanel.PurchasePressed"));
		Assert.Contains("Pirated | IAP | IncreaseMaxLivesLargeMenu", log);
		Assert.Equal("65", Play.Text("CurrentMaxLabel"));
		Assert.Equal("Max Lives Increased!", Play.Find<NotificationInitializer>("NotificationPanel").label.text);
		// The save reaches the server asynchronously. The loop polls up to 100 times, sleeping 20
		// ms and playing a tenth of a second each pass, before the value is asserted.
		for (int i = 0; i < 100 && !Play.Server.Saved.ContainsKey("maxLives"); i++) {
			Thread.Sleep(20);
			Play.Wait(0.1f);
		}
		Assert.Equal("65", Play.Server.Saved["maxLives"]);
		Assert.Equal(65, Constants.MaxLives);
		Assert.Equal(65, PlayerPrefs.GetInt("MaxLives"));
	}

	[Fact]
	public void MaxLifePanelOfflineIsUnavailableAndCloseInGameClosesTheLifeMenu() {
		Play.Load("Game");
		// Going offline before the first frame leaves the panel unavailable with no price; closing
		// it in the game removes the life panel outright.
		Application.internetReachability = NetworkReachability.NotReachable;
		Play.Wait(0.1f);
		Assert.Equal("Unavailable", Play.Text("PurchaseLabel"));
		Assert.Equal("???", Play.Text("PriceLabel"));
		Play.Tap("MaxLifePanel.CloseMaxLifePressed");
		Assert.Null(GameObject.Find("LifePanel"));
	}

	[Fact]
	public void PowerupStoreOpensOverTheHudAndCloseRestoresIt() {
		Play.Load("Game");
		Play.Wait(0.1f);
		// Opening the store hides the pause button and the board, and the half-second wait lets it
		// finish opening before an option is chosen.
		Play.Tap("PowerupManager.ShieldPlusPressed");
		Assert.Null(GameObject.Find("PauseButton"));
		Assert.Equal(0f, Play.Find<UIPanel>("BoardPanel").alpha);
		Play.Wait(0.5f);
		Play.Tap("PowerupStore.ShieldLargePressed");
		Assert.Equal("$4.99", Play.Text("StorePrice"));
		string log = Play.Log(() => Play.Tap("PowerupStore.PurchasePressed"));
		Assert.Contains("Cancelled | IAP | ShieldBundleLarge", log);
		Play.Tap("PowerupStore.ClosePressed");
		// Closing removes the store and backer, brings back the HUD buttons, lives and the board's
		// alpha, and clears powerupBundleOpen.
		Play.Wait(0.5f);
		Assert.Null(GameObject.Find("PowerupStore"));
		Assert.Null(GameObject.Find("MenuBacker"));
		Assert.NotNull(GameObject.Find("PauseButton"));
		Assert.NotNull(GameObject.Find("ZoomButton"));
		Assert.NotNull(GameObject.Find("HUDLives"));
		Assert.Equal(1f, Play.Find<UIPanel>("BoardPanel").alpha);
		Assert.False(PowerupManager.powerupBundleOpen);
	}

	[Fact]
	public void PaidLargeShieldBundleAddsTwelveAndShowsTheCount() {
		Play.Load("Game", "ShieldPowerups=1");
		Play.Wait(0.1f);
		Play.Tap("PowerupManager.ShieldPlusPressed");
		Play.Wait(0.5f);
		Play.Tap("PowerupStore.ShieldLargePressed");
		Unibiller.PayNextPurchase("receipt");
		// The large bundle adds 12 to the seeded 1, giving 13 in prefs and label. It also hides
		// the plus button and plays the bought sound once.
		Play.Tap("PowerupStore.PurchasePressed");
		Assert.Equal(13, PlayerPrefs.GetInt("ShieldPowerups"));
		Assert.Equal("13", Play.Text("ShieldAmount"));
		Assert.Null(GameObject.Find("ShieldPlus"));
		Assert.Equal(1, Play.Find<AudioSource>("BoughtSound").plays);
	}

	[Fact]
	public void TimePlusSelectsTheTimeOptionAndOfflineStoreIsUnavailable() {
		Play.Load("Game");
		Application.internetReachability = NetworkReachability.NotReachable;
		Play.Wait(0.1f);
		// Offline, the time plus button still opens the store, marked unavailable, and the
		// selector settles on the time option after half a second.
		Play.Tap("PowerupManager.TimePlusPressed");
		Assert.Equal("Store Unavailable", Play.Text("StorePurchase"));
		Play.Wait(0.5f);
		Assert.Equal(new Vector3(270f, -125f, 0f), GameObject.Find("Selector").transform.localPosition);
	}

	[Fact]
	public void EscapeClosesTheStoreOnlyWhileTheDeathIsNotFinal() {
		Play.Load("Game");
		Play.Wait(0.1f);
		Play.Tap("PowerupManager.ShieldPlusPressed");
		Play.Wait(0.5f);
		// While deathFinal is set the escape key leaves the store open; once cleared, the same key
		// closes it.
		DeathCollide.deathFinal = true;
		Program.Run("escape");
		Play.Wait(0.5f);
		Assert.NotNull(GameObject.Find("PowerupStore"));
		DeathCollide.deathFinal = false;
		Program.Run("escape");
		Play.Wait(0.5f);
		Assert.Null(GameObject.Find("PowerupStore"));
	}
}
