/*
 * The shield and time plus-buttons open the power-up store prefab and tell it which one was
 * chosen. A static flag allows only one store at a time, and opening the store hides parts of the
 * summary HUD.
 */
using UnityEngine;

public class PowerupManager : MonoBehaviour {
	public static bool powerupBundleOpen;
	public AudioSource boughtSound;
	public UILabel shieldAmountLabel;
	public UILabel timeAmountLabel;
	public GameObject shieldPlusLabel;
	public GameObject timePlusLabel;

	public void ShieldPlusPressed() {
		OpenStore(false);
	}

	public void TimePlusPressed() {
		OpenStore(true);
	}

	// Opens the power-up store over the game's HUD, which its ClosePressed puts back.
	private void OpenStore(bool time) {
		if (powerupBundleOpen) {
			return;
		}
		powerupBundleOpen = true;
		// This needs a SummaryController in the scene; the parent of its menuBacker becomes the
		// store's parent, which is the UI camera in the built game scene.
		SummaryController controller = FindObjectOfType(typeof(SummaryController)) as SummaryController;
		GameObject store = (GameObject)Instantiate(Resources.Load("Prefabs/PowerupStore"));
		store.transform.parent = controller.menuBacker.transform.parent;
		store.transform.localPosition = Vector3.zero;
		// timeSelected is true from TimePlusPressed and false from ShieldPlusPressed.
		store.GetComponent<PowerupPurchaseManager>().timeSelected = time;
		controller.pauseSprite.gameObject.SetActive(false);
		controller.pauseButton.SetActive(false);
		controller.lifePanel.SetActive(false);
		controller.zoomButton.SetActive(false);
		controller.boardPanel.GetComponent<UIPanel>().alpha = 0f;
		controller.menuBacker.SetActive(true);
		controller.menuBacker.transform.localPosition = Vector3.zero;
	}
}
