// Stand-in for the Unity engine's services to scripts: clock, input, screen, resources, saved preferences,
// log, sound, particles, camera, web requests and the device's local notifications. The host sets what the
// device would (time, input, reachability, screen, the level's name).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public static class Time {
		public static float time;
		public static float deltaTime;
	}

	public enum KeyCode {
		Escape
	}

	public enum TouchPhase {
		Began,
		Moved,
		Ended
	}

	public struct Touch {
		public TouchPhase phase;
		public Vector3 position;
	}

	public static class Input {
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;

		public static int touchCount { get { return touches.Length; } }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static Touch GetTouch(int index) { return touches[index]; }

		// Host: the key is down during the next frame only.
		public static void PressKey(KeyCode key) {
			keysDown.Add(key);
		}
	}

	public enum NetworkReachability {
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public static class Application {
		public static string loadedLevelName = "";
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	public static class Screen {
		/// <summary>
		/// The screen is fixed at 640 by 1136 here; Unity reports the device's real resolution.
		/// </summary>
		public static int width = 640;
		public static int height = 1136;
	}

	public class TextAsset : Object {
		public string text;
	}

	public static class Resources {
		internal class Prefab : Object {
			public Func<GameObject> build;
		}

		private static Dictionary<string, Prefab> prefabs = new Dictionary<string, Prefab>();

		// Host: registers a prefab by its path with what builds a fresh copy of it.
		public static void Register(string path, Func<GameObject> build) {
			prefabs[path] = new Prefab { name = path, build = build };
		}

		public static Object Load(string path) {
			Prefab prefab;
			if (prefabs.TryGetValue(path, out prefab)) {
				return prefab;
			}
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			// Any file with that name under the program's Resources folder comes back as a
			// TextAsset here, whatever its extension; Unity returns an asset of the file's own
			// type.
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) };
		}
	}

	// Kept as plain key=value lines in the file that the PLAYERPREFS environment variable names.
	public static class PlayerPrefs {
		private static Dictionary<string, string> values;

		private static Dictionary<string, string> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, string>();
					// Without PLAYERPREFS the values last only for the run, while Unity keeps them
					// on the device.
					string file = Environment.GetEnvironmentVariable("PLAYERPREFS");
					if (!string.IsNullOrEmpty(file) && File.Exists(file)) {
						foreach (string line in File.ReadAllLines(file).Where(l => l.Contains("="))) {
							values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
						}
					}
				}
				return values;
			}
		}

		public static IEnumerable<KeyValuePair<string, string>> All { get { return Values.OrderBy(p => p.Key); } }

		public static int GetInt(string key, int defaultValue = 0) {
			string s;
			return Values.TryGetValue(key, out s) ? int.Parse(s) : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "") {
			string s;
			return Values.TryGetValue(key, out s) ? s : defaultValue;
		}

		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save() {
			string file = Environment.GetEnvironmentVariable("PLAYERPREFS");
			if (!string.IsNullOrEmpty(file)) {
				File.WriteAllLines(file, All.Select(p => p.Key + "=" + p.Value));
			}
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
	}

	public class ParticleSystem : Component {
		public Color startColor;
	}

	public class AudioSource : Component {
		public float volume = 1f;
		public float pitch = 1f;
		public int plays;

		/// <summary>
		/// Play only counts calls here, and no sound plays, unlike Unity.
		/// </summary>
		public void Play() { plays++; }
	}

	public class Collider : Component {
	}

	// Orthographic, one world unit from the screen's centre to its top edge, as NGUI's UI camera.
	public class Camera : Behaviour {
		public Ray ScreenPointToRay(Vector3 position) {
			float unit = 2f / Screen.height;
			Vector3 offset = new Vector3((position.x - Screen.width / 2f) * unit, (position.y - Screen.height / 2f) * unit, 0f);
			return new Ray { origin = transform.position + offset, direction = Vector3.forward };
		}
	}

	public class Texture : Object {
	}

	public class Texture2D : Texture {
		public int width, height;

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}
	}

	// A real HTTP request, POST when there is a body; a coroutine that yields it waits until it is done.
	public class WWW {
		public volatile bool isDone;
		public string text;
		public string error;
		public string data { get { return text; } }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			Task.Run(async () => {
				try {
					using (HttpClient client = new HttpClient()) {
						ByteArrayContent content = new ByteArrayContent(postData ?? new byte[0]);
						foreach (KeyValuePair<string, string> h in headers ?? new Dictionary<string, string>()) {
							content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
						HttpResponseMessage response = postData == null ? await client.GetAsync(url) : await client.PostAsync(url, content);
						text = await response.Content.ReadAsStringAsync();
						if (!response.IsSuccessStatusCode) {
							error = (int)response.StatusCode + " " + response.ReasonPhrase;
						}
					}
				}
				catch (Exception e) {
					error = e.Message;
				}
				isDone = true;
			});
		}
	}

	public class LocalNotification {
		public DateTime fireDate;
		public string alertBody;
	}

	// The device's notification centre.
	public static class NotificationServices {
		private static List<LocalNotification> scheduled = new List<LocalNotification>();

		public static LocalNotification[] scheduledLocalNotifications { get { return scheduled.ToArray(); } }
		/// <summary>
		/// Notifications are only kept in a list here; none fires at its fireDate, unlike on a
		/// device.
		/// </summary>
		public static void ScheduleLocalNotification(LocalNotification notification) { scheduled.Add(notification); }
		public static void CancelAllLocalNotifications() { scheduled.Clear(); }
	}
}
