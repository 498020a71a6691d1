using System;
using System.Globalization;
using UnityEngine;

public class LifeRegeneration : MonoBehaviour
{
	private void Start()
	{
		this.delayedAwardBundle = false;
		if (PlayerPrefs.GetInt("FirstPlayGiveLives", 0) == 0)
		{
			PlayerPrefs.SetInt("Lives", Constants.MaxLives);
			PlayerPrefs.SetString("LastLifeIncreasedTime", DateTime.UtcNow.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture));
			PlayerPrefs.SetInt("FirstPlayGiveLives", 1);
		}
		if (Constants.LifeRechargeInSeconds > 0 && NetworkManager.UseLiveSystem)
		{
			this.Init();
		}
		this.CheckLives();
	}

	private void Init()
	{
		if (!NetworkManager.UseLiveSystem)
		{
			return;
		}
		this.lives0 = PlayerPrefs.GetInt("Lives");
		DateTime dateTime = DateTime.ParseExact(PlayerPrefs.GetString("LastLifeIncreasedTime"), "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
		int secs = Constants.LifeRechargeInSeconds;
		DateTime utcNow = DateTime.UtcNow;
		DateTime t = dateTime.AddSeconds((double)secs);
		while (PlayerPrefs.GetInt("Lives", Constants.MaxLives) < Constants.MaxLives && t.CompareTo(utcNow) < 0)
		{
			PlayerPrefs.SetInt("Lives", PlayerPrefs.GetInt("Lives") + 1);
			PlayerPrefs.SetString("LastLifeIncreasedTime", t.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture));
			t = t.AddSeconds((double)secs);
			this.OverchargeCheck();
		}
	}

	private void CheckLives()
	{
		if (this.lives0 != PlayerPrefs.GetInt("Lives"))
		{
			this.lives0 = PlayerPrefs.GetInt("Lives");
		}
		base.Invoke("CheckLives", 1f);
	}

	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			return;
		}
		this.Init();
	}

	private void Update()
	{
		if (Application.loadedLevelName == "Game")
		{
			if (DeathCollide.died && !this.checkOnce)
			{
				this.checkOnce = true;
				if (this.lives0 != PlayerPrefs.GetInt("Lives"))
				{
					this.lives0 = PlayerPrefs.GetInt("Lives");
				}
			}
			else if (StartPress.pressed)
			{
				this.checkOnce = false;
			}
		}
		if (this.lives0 < Constants.MaxLives && NetworkManager.UseLiveSystem)
		{
			if (this.delayedAwardBundle)
			{
				this.delayedAwardBundle = false;
			}
			DateTime utcNow = DateTime.UtcNow;
			TimeSpan t = utcNow.Subtract(DateTime.ParseExact(PlayerPrefs.GetString("LastLifeIncreasedTime"), "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture));
			PlayerPrefs.SetInt("SecondsCountdown", Convert.ToInt32(t.TotalSeconds));
			if (t.TotalSeconds >= (double)Constants.LifeRechargeInSeconds)
			{
				int num = PlayerPrefs.GetInt("Lives");
				num++;
				PlayerPrefs.SetInt("Lives", num);
				PlayerPrefs.SetString("LastLifeIncreasedTime", DateTime.UtcNow.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture));
				this.OverchargeCheck();
			}
		}
		else if (this.lives0 >= Constants.MaxLives && NetworkManager.UseLiveSystem && !this.delayedAwardBundle && PlayerPrefs.GetInt("DelayedTinyBundle", 0) > 0)
		{
			this.delayedAwardBundle = true;
			PlayerPrefs.SetInt("Lives", PlayerPrefs.GetInt("Lives", Constants.MaxLives) + PlayerPrefs.GetInt("DelayedTinyBundle", 0) * 40);
			PlayerPrefs.SetInt("DelayedTinyBundle", 0);
		}
	}

	private void OverchargeCheck()
	{
		if (PlayerPrefs.GetInt("Lives", Constants.MaxLives) > Constants.MaxLives)
		{
			PlayerPrefs.SetInt("Lives", Constants.MaxLives);
		}
		this.lives0 = PlayerPrefs.GetInt("Lives");
	}

	private bool fireOnce;

	private int lives0;

	private bool checkOnce;

	private bool delayedAwardBundle;
}
