/*
 * Opens the trail detail for one trail id at a time and checks what it shows and does. That covers
 * the title, a description with progress from the seeded totals, prices, the purchase button's
 * role (unlock, VIP, sign in) and the preview that follows drags. Open loads a fresh menu, plays a
 * tenth of a second so the scene is running, then calls Init with the id.
 */
using UnityEngine;
using Xunit;

public class TrailTests {
	private static TrailDetailController Open(int id, params string[] prefs) {
		Play.Load("Menu", prefs);
		Play.Wait(0.1f);
		Play.Tap("TrailDetail.Init", id);
		return Play.Find<TrailDetailController>("TrailDetail");
	}

	[Fact]
	public void DetailShowsTitleProgressAndPrices() {
		// With these totals the bronze trail reads 50% progress; the preview object is parked at
		// (2000, 2000, 0) until dragged.
		TrailDetailController detail = Open(9, "TotalBronze=30", "TotalSilver=20", "TotalGold=10");
		Assert.Equal("Bronze", detail.titleLabel.text);
		Assert.Equal("Earn a bronze medal or better on every level. [fff151](50%)[-]", detail.descLabel.text);
		Assert.Equal("Unlock", detail.purchaseLabel.text);
		Assert.Equal("$0.99", detail.priceLabel.text);
		Assert.Equal("$14.99", detail.allPrice.text);
		Assert.Equal(new Vector3(-130f, 80f, 0f), detail.purchaseButton.transform.localPosition);
		Assert.Equal(new Vector3(2000f, 2000f, 0f), GameObject.Find("Trail9").transform.position);
	}

	/// <summary>
	/// Progress is the pref over the goal in the text. For example, 25 of 250 wall hits is 10%, 500
	/// of 1,000 deaths is 50%, 9000 of the 18000 seconds in 5 hours is 50%, and 250 of 1,000
	/// attempts is 25%. Chapter trails show no percentage.
	/// </summary>
	[Theory]
	[InlineData(10, "TotalGold=60", "Earn a silver medal or better on every level. [fff151](50%)[-]")]
	[InlineData(11, "TotalGold=30", "Earn a gold medal on every level. [fff151](25%)[-]")]
	[InlineData(19, "WallDeaths=25", "Hit a wall 250 times. [fff151](10%)[-]")]
	[InlineData(20, "Deaths=500", "Die 1,000 times. [fff151](50%)[-]")]
	[InlineData(21, "PlayTime=9000", "Play for 5 hours. [fff151](50%)[-]")]
	[InlineData(24, "TotalAttempts=250", "Make 1,000 attempts. [fff151](25%)[-]")]
	[InlineData(3, "TotalGold=0", "Finish every level of chapter 1 to unlock this trail.")]
	[InlineData(13, "TotalGold=0", "Earn a gold medal on every level of chapter 2.")]
	public void DescriptionsCarryProgressAndChapterNumbers(int id, string pref, string desc) {
		Assert.Equal(desc, Open(id, pref).descLabel.text);
	}

	[Fact]
	public void VipTrailOpensTheVipMenu() {
		TrailDetailController detail = Open(1);
		Assert.Equal("VIP", detail.purchaseLabel.text);
		Assert.NotNull(GameObject.Find("VIPLogo"));
		Assert.Null(GameObject.Find("Price"));
		// The VIP trail's button swaps the detail for the VIP panel and records VIP as the menu
		// showing.
		Play.Tap("TrailDetail.ButtonPressed");
		Assert.NotNull(GameObject.Find("VIPPanel"));
		Assert.Equal("VIP", Play.Find<MenuController>("MenuController").currentMenuShowing);
		Assert.Null(GameObject.Find("TrailDetail"));
		Assert.Null(GameObject.Find("BackButton"));
	}

	[Fact]
	public void LoginTrailSignsInAndSigningInUnlocksIt() {
		TrailDetailController detail = Open(23);
		Assert.Equal("Sign In", detail.purchaseLabel.text);
		Assert.NotNull(GameObject.Find("LoginLogo"));
		// The sign-in trail's button logs in, and signing in alone sets Trail23Unlocked.
		Play.Tap("TrailDetail.ButtonPressed");
		Assert.True(FB.IsLoggedIn);
		Assert.Equal(1, PlayerPrefs.GetInt("Trail23Unlocked"));
	}

	[Fact]
	public void UnlockedTrailHidesThePurchaseButton() {
		Assert.False(Open(5, "Trail5Unlocked=1").purchaseButton.activeInHierarchy);
	}

	[Fact]
	public void PreviewFollowsADragAndHidesWithoutTouches() {
		TrailDetailController detail = Open(2);
		// A drag at these screen coordinates puts the preview at x 0.5; one frame with no touch
		// hides it and parks it back at x 2000.
		Program.Run("drag:604,568");
		Assert.Equal(0.5f, detail.trailObject.transform.position.x, 3);
		Play.Wait(1f / 30f);
		Assert.False(detail.trailObject.activeInHierarchy);
		Assert.Equal(2000f, detail.trailObject.transform.position.x);
	}

	[Fact]
	public void PaidTrailIsUnlockedAnnouncedAndTheDetailCloses() {
		TrailDetailController detail = Open(3);
		GameObject preview = detail.trailObject;
		Unibiller.PayNextPurchase("receipt");
		// The paid trail is stored as unlocked and announced with the trophy notice and its sound.
		// The detail, backdrop and preview are destroyed.
		string log = Play.Log(() => Play.Tap("TrailDetail.ButtonPressed"));
		Assert.Contains("Pirated | IAP | TriangleTrail", log);
		Assert.Equal(1, PlayerPrefs.GetInt("Trail3Unlocked"));
		Assert.Equal("Trophy Unlocked!", Play.Find<NotificationInitializer>("NotificationPanel").label.text);
		Assert.Equal(1, Play.Find<AudioSource>("Yay").plays);
		Assert.Null(GameObject.Find("TrailDetail"));
		Assert.Null(GameObject.Find("DetailBackdrop"));
		// Unity's overloaded == reports a destroyed object as null, while Assert.Null would see
		// only the still-live C# reference.
		Assert.True(preview == null);
	}

	[Fact]
	public void UnlockAllSetsAllTrailsUnlockedWithoutANotice() {
		Open(3);
		Unibiller.PayNextPurchase("receipt");
		// Unlocking all sets one AllTrailsUnlocked flag and leaves the per-trail flag unset. It
		// shows no notice and closes the detail.
		Play.Tap("TrailDetail.UnlockAllPressed");
		Assert.Equal(1, PlayerPrefs.GetInt("AllTrailsUnlocked"));
		Assert.Equal(0, PlayerPrefs.GetInt("Trail3Unlocked"));
		Assert.Null(GameObject.Find("NotificationPanel"));
		Assert.Null(GameObject.Find("TrailDetail"));
	}
}
