// Stand-in for iTween, the tweening library: MoveTo moves an object to a position over a time (linearly; the
// ease type is accepted), reading where it starts from on its first frame.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType {
		linear,
		easeOutElastic,
		easeOutExpo,
		easeInExpo
	}

	private Vector3 start, target;
	private bool isLocal, moving, stopped;
	private float time, elapsed;

	public static Hashtable Hash(params object[] args) {
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		iTween tween = target.AddComponent<iTween>();
		tween.target = (Vector3)args["position"];
		tween.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
		tween.time = args.ContainsKey("time") ? (float)args["time"] : 1f;
	}

	public static void Stop(GameObject target) {
		foreach (iTween tween in target.GetComponents<iTween>()) {
			tween.stopped = true;
			Destroy(tween);
		}
	}

	private Vector3 current {
		get { return isLocal ? transform.localPosition : transform.position; }
		set {
			if (isLocal) {
				transform.localPosition = value;
			}
			else {
				transform.position = value;
			}
		}
	}

	private void Update() {
		if (stopped) {
			return;
		}
		if (!moving) {
			moving = true;
			start = current;
		}
		elapsed += Time.deltaTime;
		current = elapsed >= time ? target : Vector3.Lerp(start, target, elapsed / time);
		if (elapsed >= time) {
			stopped = true;
			Destroy(this);
		}
	}
}
