// Stand-ins for the analytics services, Google Analytics (a component in the scene) and Flurry: each call
// is printed as a line.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour {
	public static GoogleAnalytics instance;

	private void Awake() {
		instance = this;
	}

	public static void LogEvent(string category, string action, string label) {
		Debug.Log("GoogleAnalytics event: " + category + " | " + action + " | " + label);
	}

	public static void LogTransaction(string name, float price, string currency, string category, string sku, int quantity) {
		Debug.Log("GoogleAnalytics transaction: " + name + " " + currency + price + " " + category + " " + sku + " x" + quantity);
	}

	public static void LogScreen(string screen) {
		Debug.Log("GoogleAnalytics screen: " + screen);
	}
}

public class FlurryAgent {
	public static readonly FlurryAgent Instance = new FlurryAgent();

	public void logEvent(string eventName) {
		Debug.Log("Flurry event: " + eventName);
	}
}
