/*
 * Drives the lives system through whole scenes. Each test seeds preferences with Play.Load, plays
 * frames with Play.Wait, and may pause or resume through Host.Pause. It then reads the stored
 * lives, the countdown and any scheduled reminders. Play.Ago writes the last-increase time that
 * every catch-up rule measures from.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LivesTests {
	[Fact]
	public void FirstPlayGrantsMaxLivesAndPlayCountsTowardTheNextLife() {
		Play.Load("Menu");
		Play.Wait(0.1f);
		Assert.Equal(5, PlayerPrefs.GetInt("Lives"));

		// FirstPlayGiveLives=1 marks the starting grant as done, so the seeded 3 lives stay. Only
		// the 100 elapsed seconds carry into the countdown, with a second of slack for the frame.
		Play.Load("Game", "FirstPlayGiveLives=1", "Lives=3", Play.Ago(100));
		Play.Wait(0.1f);
		Assert.Equal(3, PlayerPrefs.GetInt("Lives"));
		Assert.InRange(PlayerPrefs.GetInt("SecondsCountdown"), 100, 101);
	}

	[Fact]
	public void CatchUpAtStartGivesOneLifePerRecharge() {
		Play.Load("Menu", "FirstPlayGiveLives=1", "Lives=1", Play.Ago(2.5 * Constants.LifeRechargeInSeconds));
		Play.Wait(0.1f);
		// Two and a half recharges give two lives (1 to 3) and leave half a recharge, which the
		// 599 to 601 range fixes at about 600 seconds.
		Assert.Equal(3, PlayerPrefs.GetInt("Lives"));
		Assert.InRange(PlayerPrefs.GetInt("SecondsCountdown"), 599, 601);
	}

	[Fact]
	public void CatchUpOnResumeStopsAtMaxLives() {
		Play.Load("Menu", "FirstPlayGiveLives=1", "Lives=1", Play.Ago(10));
		Play.Wait(0.1f);
		// Split('=')[1] keeps only the timestamp from Ago's key=value string. Twenty recharges
		// would give 21 lives, so the expected 5 shows the cap at MaxLives.
		PlayerPrefs.SetString("LastLifeIncreasedTime", Play.Ago(20 * Constants.LifeRechargeInSeconds).Split('=')[1]);
		Host.Pause(false);
		Play.Wait(0.1f);
		Assert.Equal(5, PlayerPrefs.GetInt("Lives"));
	}

	[Fact]
	public void WaitingTinyBundleIsAddedOnlyOnceLivesAreFull() {
		Play.Load("Menu", "FirstPlayGiveLives=1", "Lives=3", Play.Ago(10), "DelayedTinyBundle=2");
		Play.Wait(0.5f);
		Assert.Equal(3, PlayerPrefs.GetInt("Lives"));
		// With 3 of 5 lives the bundle waits untouched; at full lives it is added (5 to 85) and
		// its count cleared.
		Assert.Equal(2, PlayerPrefs.GetInt("DelayedTinyBundle"));

		Play.Load("Menu", "FirstPlayGiveLives=1", "Lives=5", Play.Ago(10), "DelayedTinyBundle=2");
		Play.Wait(0.5f);
		Assert.Equal(85, PlayerPrefs.GetInt("Lives"));
		Assert.Equal(0, PlayerPrefs.GetInt("DelayedTinyBundle"));
	}

	[Fact]
	public void PauseSchedulesOneReminderForWhenLivesAreFull() {
		Play.Load("Menu", "FirstPlayGiveLives=1", "Lives=3", Play.Ago(100));
		Play.Wait(1f);
		Host.Pause(true);
		// Pausing twice must still leave a single scheduled reminder.
		Host.Pause(true);
		LocalNotification reminder = NotificationServices.scheduledLocalNotifications.Single();
		// Recharges are about 1200 seconds (see the countdown test), so two missing lives need
		// 1200 - 100 plus 1200, less the second already waited: about 2299 seconds.
		Assert.InRange((reminder.fireDate - DateTime.Now).TotalSeconds, 2296, 2301);
		Assert.Equal("Your lives are full. Come back and play!", reminder.alertBody);
	}

	[Theory]
	[InlineData("NotificationsOn=0", "Lives=3")]
	[InlineData("NotificationsOn=1", "Lives=5")]
	public void NoReminderWhenNotificationsAreOffOrLivesFull(string notifications, string lives) {
		// One case turns notifications off, the other starts at the default maximum of 5; either
		// way pausing schedules nothing.
		Play.Load("Menu", "FirstPlayGiveLives=1", lives, Play.Ago(100), notifications);
		Play.Wait(0.1f);
		Host.Pause(true);
		Assert.Empty(NotificationServices.scheduledLocalNotifications);
	}
}
