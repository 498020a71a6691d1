/*
 * Checks where notices appear and how long they live. NotificationManager.Create builds the panel
 * at once, and the tests then play frames to watch it slide in, stay and be destroyed. The title
 * and icon choose sounds and extras.
 */
using UnityEngine;
using Xunit;

public class NoticeTests {
	[Fact]
	public void MenuNoticeSlidesInUnderTheTopAnchorAndIsGoneAfterItsWait() {
		Play.Load("Menu");
		Play.Wait(0.1f);
		NotificationManager.Create("Purchased!", "maxlife");
		GameObject notice = GameObject.Find("NotificationPanel");
		Assert.Equal("TopAnchor", notice.transform.parent.name);
		// After a second it has slid into place, fully opaque, with the text and icon passed to
		// Create; icons other than sync leave Coll absent.
		Play.Wait(1f);
		Assert.Equal(new Vector3(185f, -80f, -1f), notice.transform.localPosition);
		Assert.Equal(1f, notice.GetComponent<UIPanel>().alpha);
		Assert.Equal("Purchased!", notice.GetComponent<NotificationInitializer>().label.text);
		Assert.Equal("maxlife", Play.Find<UISprite>("Icon").spriteName);
		Assert.Null(GameObject.Find("Coll"));
		// The notice is gone between about 4.6 and 5.1 seconds after Create.
		Play.Wait(3.5f);
		Assert.NotNull(GameObject.Find("NotificationPanel"));
		Play.Wait(0.5f);
		Assert.Null(GameObject.Find("NotificationPanel"));
	}

	[Theory]
	[InlineData("TutorialFinished=0", 80f)]
	[InlineData("TutorialFinished=1", 150f)]
	public void GameNoticeSitsUnderTheBottomAnchorAboveTheAds(string tutorial, float y) {
		// In the game the notice rests 80 high, or 150 once the tutorial is finished.
		Play.Load("Game", tutorial);
		Play.Wait(0.1f);
		NotificationManager.Create("Purchased!", "shieldpu");
		GameObject notice = GameObject.Find("NotificationPanel");
		Assert.Equal("BottomAnchor", notice.transform.parent.name);
		Play.Wait(1f);
		Assert.Equal(new Vector3(185f, y, -1f), notice.transform.localPosition);
	}

	[Theory]
	[InlineData("Sound=0", 1)]
	[InlineData("Sound=1", 0)]
	public void TrophyTitlePlaysTheYaySoundOnlyWithSoundOn(string sound, int plays) {
		// The data pairs Sound=0 with one play and Sound=1 with none.
		Play.Load("Menu", sound);
		NotificationManager.Create("Trophy Unlocked!", "trail");
		Assert.Equal(plays, Play.Find<AudioSource>("Yay").plays);
	}

	[Fact]
	public void SyncShowsCollAndSlowPowerupLeavesSoonerInMenu() {
		Play.Load("Menu");
		NotificationManager.Create("Synced", "sync");
		Assert.True(GameObject.Find("Coll").activeInHierarchy);
		// Waiting five seconds lets the sync notice leave before the slow powerup notice, which
		// must be gone within 1.6 seconds.
		Play.Wait(5f);
		NotificationManager.Create("Purchased!", "slowpu");
		Play.Wait(1.6f);
		Assert.Null(GameObject.Find("NotificationPanel"));
	}
}
