/*
 * Gives every test the same harness: one local game server on a free loopback port, shared by all
 * tests, and a Load that wipes preferences and static flags before entering a scene. Helpers play
 * frames, tap handlers, find objects and capture console output. Parallel runs are disabled
 * because all of this state is static.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Loads the example's scenes afresh for each test and plays frames, as the example does.
public static class Play {
	public static readonly string Url = "http://127.0.0.1:" + FreePort() + "/";
	public static readonly GameServer Server = new GameServer(Url);

	public static void Load(string scene, params string[] prefs) {
		PlayerPrefs.DeleteAll();
		foreach (string pref in prefs) {
			// Each pref is "key=value" stored as a string; splitting on '=' takes the key and the
			// first value part, and Ago's timestamps contain no '='.
			string[] kv = pref.Split('=');
			PlayerPrefs.SetString(kv[0], kv[1]);
		}
		// MaxLives is static and outlives a test, so it is reread from the fresh prefs, defaulting
		// to 5.
		Constants.MaxLives = PlayerPrefs.GetInt("MaxLives", 5);
		// These static flags also outlive a scene and would carry one test's state into the next.
		MenuController.menuMoving = false;
		StartPress.pressed = false;
		DeathCollide.died = false;
		DeathCollide.deathFinal = false;
		PowerupManager.powerupBundleOpen = false;
		NetworkManager.IAPReady = false;
		MiniMapCameraFollow.restartedLevel = false;
		FB.Logout();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Scenes.Load(scene, Url);
	}

	public static void Wait(float seconds) {
		// Invariant culture keeps the decimal point, so 0.1 becomes "wait:0.1" rather than
		// "wait:0,1".
		Program.Run("wait:" + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	public static void Tap(string target, object value = null) {
		// For example, target "FriendMarker.Init" with value 1234 becomes
		// "FriendMarker.Init:1234".
		Program.Run(value == null ? target : target + ":" + value);
	}

	public static T Find<T>(string name) where T : class {
		// Throws if no object has that name, since GameObject.Find then returns null.
		return GameObject.Find(name).GetComponent<T>();
	}

	public static string Text(string name) {
		return Find<UILabel>(name).text;
	}

	public static string Ago(double seconds) {
		// UTC now minus the seconds, in invariant month/day/year format; Ago(100) gives the time
		// 100 seconds back.
		return "LastLifeIncreasedTime=" + DateTime.UtcNow.AddSeconds(-seconds).ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
	}

	// What the scripts print (log and analytics lines) while the action runs.
	public static string Log(Action action) {
		TextWriter was = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try {
			action();
		}
		finally {
			Console.SetOut(was);
		}
		return log.ToString();
	}

	private static int FreePort() {
		// Port 0 lets the system pick a free port, which is read back and released for the server
		// to bind.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}
}
