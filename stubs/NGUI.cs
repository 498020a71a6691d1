// Stand-in for NGUI, the UI kit: widgets that keep what they show, panels, anchors, the UI camera and the
// alpha tween.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UISprite : UIWidget {
	public string spriteName;
}

public class UILabel : UIWidget {
	public string text;
}

public class UITexture : UIWidget {
	public Texture mainTexture;
}

public class UIPanel : MonoBehaviour {
	public float alpha = 1f;
}

public class UIAnchor : MonoBehaviour {
	public enum Side {
		Top,
		Bottom
	}

	public Side side;
}

public class UICamera : MonoBehaviour {
	public static Camera currentCamera;

	private void Awake() {
		currentCamera = GetComponent<Camera>();
	}
}

// Fades the widget or panel on its object to an alpha over a duration.
public class TweenAlpha : MonoBehaviour {
	private float from, to, duration, elapsed;

	public static TweenAlpha Begin(GameObject go, float duration, float alpha) {
		TweenAlpha tween = go.GetComponent<TweenAlpha>() ?? go.AddComponent<TweenAlpha>();
		tween.from = tween.value;
		tween.to = alpha;
		tween.duration = duration;
		tween.elapsed = 0f;
		if (duration <= 0f) {
			tween.value = alpha;
		}
		return tween;
	}

	private float value {
		get {
			UIWidget widget = GetComponent<UIWidget>();
			return widget != null ? widget.alpha : GetComponent<UIPanel>() != null ? GetComponent<UIPanel>().alpha : 1f;
		}
		set {
			if (GetComponent<UIWidget>() != null) {
				GetComponent<UIWidget>().alpha = value;
			}
			if (GetComponent<UIPanel>() != null) {
				GetComponent<UIPanel>().alpha = value;
			}
		}
	}

	private void Update() {
		if (elapsed < duration) {
			elapsed += Time.deltaTime;
			value = from + (to - from) * System.Math.Min(1f, elapsed / duration);
		}
	}
}
