using UnityEngine;

public class SummaryController : MonoBehaviour {
	public AudioSource buttonClick;
	public UISprite pauseSprite;
	public GameObject pauseButton;
	public GameObject boardPanel;
	public GameObject lifePanel;
	public GameObject zoomButton;
	public GameObject menuBacker;
	public PowerupManager puManager;
	public UISprite flashSprite;

	// The short flash that answers a tap on the summary's menus.
	public void FadeRGB() {
		flashSprite.alpha = 1f;
		TweenAlpha.Begin(flashSprite.gameObject, 0.2f, 0f);
	}
}
