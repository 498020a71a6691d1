/*
 * Handles the menu's buttons. VIPPressed records "VIP" as the menu showing and activates vipPanel,
 * the login button calls FB.Logout or FB.Login depending on FB.IsLoggedIn, and HideUBack hides the
 * backdrop.
 */
using UnityEngine;

public class MenuController : MonoBehaviour {
	public AudioSource menuTrans;
	public AudioSource buttonClick;
	public string currentMenuShowing = "Main";
	public static bool menuMoving;
	public GameObject[] chapterSelectBottomButtons;
	public GameObject vipPanel;
	public GameObject uBack;

	public void VIPPressed() {
		currentMenuShowing = "VIP";
		vipPanel.SetActive(true);
	}

	public void LoginoutButtonPressed() {
		if (FB.IsLoggedIn) {
			FB.Logout();
		}
		else {
			FB.Login("email", LoginCallback);
		}
	}

	private void LoginCallback(FBResult result) {
		// Signing in unlocks the login trail.
		if (FB.IsLoggedIn) {
			PlayerPrefs.SetInt("Trail23Unlocked", 1);
		}
	}

	public void HideUBack() {
		uBack.SetActive(false);
	}
}
