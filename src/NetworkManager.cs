/*
 * Awake publishes this component as the static Instance, and Start registers BillerReady with
 * Unibiller and initialises it; that callback sets IAPReady. SaveUserInfo is a coroutine that
 * posts one form-encoded key=value pair to serverURL and logs any error.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkManager : MonoBehaviour {
	public static NetworkManager Instance;
	public static bool IAPReady;
	public static bool ShowAds = true;
	public static bool UseLiveSystem = true;

	//Settings
	public string serverURL = "http://localhost:8080/";

	private void Awake() {
		Instance = this;
	}

	private void Start() {
		InitIAP();
	}

	public void InitIAP() {
		// Removing the handler first keeps a single handler however often InitIAP runs.
		Unibiller.onBillerReady -= BillerReady;
		Unibiller.onBillerReady += BillerReady;
		Unibiller.Initialise();
	}

	private void BillerReady() {
		IAPReady = true;
	}

	public IEnumerator SaveUserInfo(string key, string value) {
		Dictionary<string, string> header = new Dictionary<string, string>();
		header["Content-Type"] = "application/x-www-form-urlencoded";
		WWW www = new WWW(serverURL, System.Text.Encoding.UTF8.GetBytes(System.Uri.EscapeDataString(key) + "=" + System.Uri.EscapeDataString(value)), header);
		yield return www;
		if (www.error != null) {
			Debug.LogError("SaveUserInfo " + key + ": " + www.error);
		}
	}
}
