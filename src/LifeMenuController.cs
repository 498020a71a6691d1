/*
 * A life panel whose close action deactivates its own object, and with it every child.
 */
using UnityEngine;

public class LifeMenuController : MonoBehaviour {
	public GameObject noti;
	public GameObject V4VCButton;
	public GameObject vipButton;

	public void ClosePressed() {
		gameObject.SetActive(false);
	}
}
