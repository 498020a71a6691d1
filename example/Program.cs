// Plays the engine's part: loads a scene, runs frames and passes on the player's actions, in order.
// dotnet run --project example -- <Menu|Game|Game:difficulty> [action ...]
using System;
using System.Linq;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		// The same URL goes to Scenes.Load, which sets it as the NetworkManager's serverURL.
		string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8765/";
		new GameServer(url);
		Scenes.Load(args.Length > 0 ? args[0] : "Menu", url);
		// Every argument after the scene name is one action, and the actions run in order; a scene
		// name alone just builds and wakes the scene.
		foreach (string action in args.Skip(1)) {
			Console.WriteLine("> " + action);
			Run(action);
		}
		PlayerPrefs.Save();
	}

	public static void Run(string action) {
		// The string splits at the first colon only, so "Target.Method:a:b" gives the name
		// "Target.Method" and the value "a:b"; with no colon the value is null.
		string[] parts = action.Split(new[] { ':' }, 2);
		string value = parts.Length > 1 ? parts[1] : null;
		switch (parts[0]) {
		case "wait":
			// Each frame is 1/30 s, so "wait:1.5" runs Math.Round(1.5 * 30) = 45 frames.
			for (int i = 0; i < Math.Round(float.Parse(value) * 30f); i++) {
				Frame();
			}
			break;
		case "escape":
			// Host.Frame clears keysDown at its end, so the key reads as down for this one frame
			// only.
			Input.PressKey(KeyCode.Escape);
			Frame();
			break;
		case "drag":
			string[] xy = value.Split(',');
			Input.mousePosition = new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0f);
			Input.touches = new Touch[] { new Touch { phase = TouchPhase.Moved, position = Input.mousePosition } };
			Frame();
			// The touch lasts a single frame, while mousePosition keeps the dragged point.
			Input.touches = new Touch[0];
			break;
		case "pause":
		case "resume":
			// Sends OnApplicationPause with true or false to the active behaviours, without
			// running a frame.
			Host.Pause(parts[0] == "pause");
			break;
		case "offline":
			Application.internetReachability = NetworkReachability.NotReachable;
			break;
		case "print":
			Print();
			break;
		default:
			// Any other action has the form "Object.Method[:value]": the first active object with
			// that name gets the message with the value as its argument, and then one frame runs.
			string[] target = parts[0].Split('.');
			GameObject go = GameObject.Find(target[0]);
			if (go == null) {
				Console.WriteLine("No active object named " + target[0]);
				return;
			}
			go.SendMessage(target[1], value);
			Frame();
			break;
		}
	}

	private static void Frame() {
		Host.Frame(1f / 30f);
		System.Threading.Thread.Sleep(1);
	}

	private static void Print() {
		foreach (GameObject go in Host.Objects.Where(g => g.activeInHierarchy)) {
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) {
				// Each ancestor is put in front, so TopAnchor prints as "UIRoot/Camera/TopAnchor".
				path = t.name + "/" + path;
			}
			Console.WriteLine(path + " " + go.transform.localPosition + string.Concat(go.GetComponents<Component>().Select(Describe)));
		}
		foreach (LocalNotification n in NotificationServices.scheduledLocalNotifications) {
			Console.WriteLine("Notification in " + Math.Round((n.fireDate - DateTime.Now).TotalSeconds) + " s: " + n.alertBody);
		}
		Console.WriteLine("PlayerPrefs: " + string.Join(", ", PlayerPrefs.All.Select(p => p.Key + "=" + p.Value)));
	}

	private static string Describe(Component c) {
		if (c is UILabel) {
			return " label \"" + ((UILabel)c).text + "\"";
		}
		if (c is UISprite) {
			return " sprite " + ((UISprite)c).spriteName + " " + ((UISprite)c).color;
		}
		if (c is UITexture) {
			return ((UITexture)c).mainTexture != null ? " texture set" : " no texture";
		}
		if (c is UIPanel) {
			return " panel alpha " + ((UIPanel)c).alpha.ToString("0.00");
		}
		if (c is ParticleSystem) {
			return " particles " + ((ParticleSystem)c).startColor;
		}
		if (c is AudioSource) {
			return " played " + ((AudioSource)c).plays;
		}
		return "";
	}
}
