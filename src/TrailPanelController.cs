/*
 * On Awake, the Trails text resource is parsed into a static JSON tree that all instances share;
 * DetailClosed destroys the detail's trail object, if it has one, and then hides the detail.
 */
using SimpleJSON;
using UnityEngine;

public class TrailPanelController : MonoBehaviour {
	public static JSONNode trailJSON;
	public GameObject previewObject;
	public GameObject backButton;
	public TrailDetailController detail;

	private void Awake() {
		trailJSON = JSONNode.Parse(((TextAsset)Resources.Load("Trails")).text);
	}

	public void DetailClosed() {
		if (detail.trailObject != null) {
			Destroy(detail.trailObject);
		}
		detail.gameObject.SetActive(false);
	}
}
