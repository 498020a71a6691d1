/*
 * Each time the app is paused with notifications enabled and fewer than the maximum lives stored,
 * schedules one local notification for when lives should be full; the object survives scene loads.
 */
using UnityEngine;


public class LocalNotificationController : MonoBehaviour
{
	
	void Start()
	{
		DontDestroyOnLoad(gameObject);
		
	}

    void OnApplicationPause(bool pause)
    {
		
        if(pause)
        {
			// A missing key counts as enabled.
			if (PlayerPrefs.GetInt("NotificationsOn", 1) == 1)
			{
				if(PlayerPrefs.GetInt("Lives", 0) < Constants.MaxLives)
				{

					// For example, 2 missing lives with 100 seconds already counted give
					// 2 × LifeRechargeInSeconds - 100 seconds until full.
					int livesLeft = Constants.MaxLives - PlayerPrefs.GetInt("Lives", 0);
                    int timeNeeded = livesLeft * Constants.LifeRechargeInSeconds - PlayerPrefs.GetInt("SecondsCountdown", 0);
					// Cancelling first makes repeated pauses replace the pending alert instead of
					// stacking more.
					NotificationServices.CancelAllLocalNotifications();
					LocalNotification notification = new LocalNotification();
					notification.fireDate = System.DateTime.Now.AddSeconds(timeNeeded);
					notification.alertBody = LocalizationController.Instance().LocalizedString("LOC_KEY_Notification_LivesFull");
					NotificationServices.ScheduleLocalNotification(notification);
				}
			}
        }
    }


	// Update is called once per frame
	void Update ()
	{
	}
}
