/*
 * Keeps a lives count that regenerates one life per Constants.LifeRechargeInSeconds, storing it in
 * PlayerPrefs "Lives" and "LastLifeIncreasedTime" and caching it in lives. Start gives full lives
 * on first run. Init then adds lives for time passed while closed or paused. Update adds lives
 * live, and every regenerated life passes through OverchargeCheck.
 */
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
		this.lives = PlayerPrefs.GetInt("Lives");
		// Every write of the timestamp uses this same invariant-culture format, because ParseExact
		// throws on any other.
		DateTime lastLifeIncreased = DateTime.ParseExact(PlayerPrefs.GetString("LastLifeIncreasedTime"), "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
		DateTime utcNow = DateTime.UtcNow;
		DateTime nextLife = lastLifeIncreased.AddSeconds(Constants.LifeRechargeInSeconds);
		// Adds one life per full interval and stamps the interval's end rather than now, so
		// partial progress carries over. With 600 s, a stamp of 12:00, now 12:25 and room for
		// more, two lives are added and the stamp becomes 12:20.
		while (PlayerPrefs.GetInt("Lives", Constants.MaxLives) < Constants.MaxLives && nextLife.CompareTo(utcNow) < 0)
		{
			PlayerPrefs.SetInt("Lives", PlayerPrefs.GetInt("Lives") + 1);
			PlayerPrefs.SetString("LastLifeIncreasedTime", nextLife.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture));
			nextLife = nextLife.AddSeconds(Constants.LifeRechargeInSeconds);
			this.OverchargeCheck();
		}
	}

	private void CheckLives()
	{
		if (this.lives != PlayerPrefs.GetInt("Lives"))
		{
			this.lives = PlayerPrefs.GetInt("Lives");
		}
		// Re-reads the stored lives once a second by rescheduling itself.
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
			// Refreshes the cached count once per death; pressing start rearms the check.
			if (DeathCollide.died && !this.checkOnce)
			{
				this.checkOnce = true;
				if (this.lives != PlayerPrefs.GetInt("Lives"))
				{
					this.lives = PlayerPrefs.GetInt("Lives");
				}
			}
			else if (StartPress.pressed)
			{
				this.checkOnce = false;
			}
		}
		if (this.lives < Constants.MaxLives && NetworkManager.UseLiveSystem)
		{
			if (this.delayedAwardBundle)
			{
				this.delayedAwardBundle = false;
			}
			TimeSpan sinceLastLife = DateTime.UtcNow.Subtract(DateTime.ParseExact(PlayerPrefs.GetString("LastLifeIncreasedTime"), "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture));
			// Stores the seconds elapsed since the last life, not the seconds remaining.
			PlayerPrefs.SetInt("SecondsCountdown", Convert.ToInt32(sinceLastLife.TotalSeconds));
			if (sinceLastLife.TotalSeconds >= Constants.LifeRechargeInSeconds)
			{
				PlayerPrefs.SetInt("Lives", PlayerPrefs.GetInt("Lives") + 1);
				// Unlike Init, this stamps the current time, so time past the interval is dropped.
				PlayerPrefs.SetString("LastLifeIncreasedTime", DateTime.UtcNow.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture));
				this.OverchargeCheck();
			}
		}
		else if (this.lives >= Constants.MaxLives && NetworkManager.UseLiveSystem && !this.delayedAwardBundle && PlayerPrefs.GetInt("DelayedTinyBundle", 0) > 0)
		{
			this.delayedAwardBundle = true;
			// Each pending DelayedTinyBundle adds 40 lives on top of a full count without
			// clamping, so two pending at max 5 gives 85.
			PlayerPrefs.SetInt("Lives", PlayerPrefs.GetInt("Lives", Constants.MaxLives) + PlayerPrefs.GetInt("DelayedTinyBundle", 0) * 40);
			PlayerPrefs.SetInt("DelayedTinyBundle", 0);
		}
	}

	private void OverchargeCheck()
	{
		// Pulls stored lives down to the max and resyncs the cached count.
		if (PlayerPrefs.GetInt("Lives", Constants.MaxLives) > Constants.MaxLives)
		{
			PlayerPrefs.SetInt("Lives", Constants.MaxLives);
		}
		this.lives = PlayerPrefs.GetInt("Lives");
	}

	private bool fireOnce;

	private int lives;

	private bool checkOnce;

	private bool delayedAwardBundle;
}
