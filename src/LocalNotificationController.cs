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
			// A missing key counts as on, so reminders are enabled by default.
			if (PlayerPrefs.GetInt("NotificationsOn", 1) == 1)
			{
				if(PlayerPrefs.GetInt("Lives", 0) < Constants.MaxLives)
				{

					// For example, 2 missing lives give 2 × LifeRechargeInSeconds seconds until
					// full.
					int livesLeft = Constants.MaxLives - PlayerPrefs.GetInt("Lives", 0);
                    int timeNeeded = livesLeft * Constants.LifeRechargeInSeconds;
					
				}
			}
        }
    }


	// Update is called once per frame
	void Update ()
	{
	}
}
