using UnityEngine;

public class Constants {
	// A bought maximum is saved as "MaxLives", so it stays after a restart.
	public static int MaxLives = PlayerPrefs.GetInt("MaxLives", 5);
	public static int LifeRechargeInSeconds = 1200;
}
