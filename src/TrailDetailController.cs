/*
 * Drives a trail detail panel. Init fills the title, description and purchase controls for one
 * trail from TrailPanelController.trailJSON and PlayerPrefs, then spawns that trail's particle
 * prefab as a preview parked off-screen. Update lets a single dragging touch move the preview,
 * hides it again when touches end, and fills in store prices once NetworkManager reports in-app
 * purchasing ready. ButtonPressed and UnlockAllPressed either hand off to the menu's VIP or login
 * flow, or subscribe three Unibiller handlers and start a purchase; whichever handler fires
 * removes all three subscriptions. A completed purchase writes the matching Trail{N}Unlocked or
 * AllTrailsUnlocked flag, saves PlayerPrefs, logs analytics and closes the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// One instance serves whichever trail was last passed to Init. Every other method reads trailID,
/// so Init must run before Update can fill prices, before ButtonPressed starts a purchase and
/// before TrailDesc is called.
/// </summary>
public class TrailDetailController : MonoBehaviour {

	/// <summary>
	/// Menu controller found in Start. The purchase handlers use it to play menuTrans and to call
	/// HideUBack, and ButtonPressed uses it to open the VIP or login flow.
	/// </summary>
	private MenuController controller;
	/// <summary>
	/// Panel controller found in Start. It is used to close this detail view through DetailClosed
	/// and to hide its previewObject and backButton.
	/// </summary>
	private TrailPanelController tcontroller;
	/// <summary>
	/// Trail id taken from the trails JSON "id" field. Ids 1 and 23 get a VIP or login button
	/// instead of a price; every other id is sold through GetTrailIAPNumber.
	/// </summary>
	public int trailID;
	public UILabel titleLabel;
	public UILabel descLabel;
	public GameObject purchaseButton;
	public UILabel purchaseLabel;
	public UILabel priceLabel;
	public UISprite purchaseSprite;
	public GameObject vipLogo;
	public GameObject fbLogo;
	/// <summary>
	/// Live preview instance made by Init from Resources "Trails/{id}". ButtonPressed destroys it,
	/// and Update moves it with a touch or parks it at (2000, 2000).
	/// </summary>
	public GameObject trailObject;
	/// <summary>
	/// True once the price labels hold store prices. Init clears it while the store is still
	/// loading, and Update then fills the labels the first time NetworkManager.IAPReady is true, so
	/// they are written once rather than every frame.
	/// </summary>
	private bool updateText;
	/// <summary>
	/// Shows the price of store item 5, the item UnlockAllPressed buys. It reads "???" when offline
	/// and "..." while the store loads.
	/// </summary>
	public UILabel allPrice;

	/// <summary>
	/// Both lookups search the scene once and cache the result. They assume exactly one
	/// MenuController and one TrailPanelController are present; the later calls through these
	/// fields would throw if none were found.
	/// </summary>
	void Start () {
		controller = FindObjectOfType(typeof(MenuController)) as MenuController;
		tcontroller = FindObjectOfType(typeof(TrailPanelController)) as TrailPanelController;
	}

	/// <summary>
	/// Builds the whole panel for trail id: title and description, button style and price, locked
	/// or unlocked state, and a freshly instantiated preview. If no JSON entry has this id, the
	/// title and description keep whatever text they held before.
	/// </summary>
	public void Init (int id) {
		trailID = id;
		// Linear scan of the trails array, matching on the "id" field rather than on position, so
		// the index i handed to TrailDesc is the array slot and can differ from the trail id.
		for (int i = 0; i < TrailPanelController.trailJSON["data"]["trails"].Count; i++) {
			if (TrailPanelController.trailJSON["data"]["trails"][i]["id"].AsInt == trailID) {
				// Trail 6 shows its JSON name as-is. Every other trail treats the name as a
				// localization key and shows the translated text.
				if (trailID != 6) {
					titleLabel.text = LocalizationController.Instance().LocalizedString(TrailPanelController.trailJSON["data"]["trails"][i]["name"]);
				}
				else {
					titleLabel.text = "" + TrailPanelController.trailJSON["data"]["trails"][i]["name"];
				}
				// trailID is already set at this point, which TrailDesc needs because it switches
				// on the field, not on the index it is given.
				TrailDesc(i);
				// The event label is the title just written, so views are logged under the
				// displayed or localized name, not under the id.
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("TrailViewed","Trails", titleLabel.text);
				}
			}
		}
		// Trail 1 turns the purchase button into a VIP entry: VIP title, VIP logo, price label
		// hidden. ButtonPressed later routes this id to controller.VIPPressed.
		if (trailID == 1) {
			purchaseLabel.text = LocalizationController.Instance().LocalizedString("LOC_KEY_VIP_Title");
			purchaseSprite.color = new Color(0,152f/255f,80f/255f);
			vipLogo.SetActive(true);
			priceLabel.gameObject.SetActive(false);
			fbLogo.SetActive(false);
		}
		else if (trailID == 23) {
			purchaseLabel.text = LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Login");
			purchaseSprite.color = new Color(59f/255f,89f/255f,153f/255f);
			fbLogo.SetActive(true);
			vipLogo.SetActive(false);
			priceLabel.gameObject.SetActive(false);
		}
		else {
			purchaseSprite.color = new Color(0,152f/255f,80f/255f);
			fbLogo.SetActive(false);
			vipLogo.SetActive(false);
			priceLabel.gameObject.SetActive(true);
			// With no network at all, the labels show "???" and updateText stays as it was, so
			// Update can still fill prices later if the store becomes ready.
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				purchaseLabel.text = LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Unavailable");
				priceLabel.text = "???";
				allPrice.text = "???";
			}
			else if (NetworkManager.IAPReady) {
				updateText = true;
				purchaseLabel.text = LocalizationController.Instance().LocalizedString("LOC_KEY_Trails_UnlockOne");
				priceLabel.text = "" + Unibiller.AllPurchasableItems[GetTrailIAPNumber(trailID)].localizedPriceString;
				allPrice.text = "" + Unibiller.AllPurchasableItems[5].localizedPriceString;
			}
			else {
				updateText = false;
				// The !IAPReady test always holds inside this else branch. Only the null check on
				// NetworkManager.Instance decides whether InitIAP is asked to start the store.
				if (!NetworkManager.IAPReady && NetworkManager.Instance != null) {
					NetworkManager.Instance.InitIAP();
				}
				purchaseLabel.text = LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Loading");
				priceLabel.text = "...";
				allPrice.text = "...";
			}
		}
		// A stored flag of 1 means the trail is owned, so the buy button is hidden. The key is
		// built from the id, so trail 12 reads "Trail12Unlocked", which is the key the purchase
		// handlers write.
		if (PlayerPrefs.GetInt("Trail"+trailID+"Unlocked", 0) == 1) {
			purchaseButton.SetActive(false);
		}
		else {
			purchaseButton.SetActive(true);
			// The button sits lower (y 80) if the tutorial is unfinished, the RemoveAds flag is 1,
			// or NetworkManager.ShowAds is false. Only when all three allow ads does it move up to
			// y 150.
			if (PlayerPrefs.GetInt("TutorialFinished",0) == 0 || PlayerPrefs.GetInt("RemoveAds",0) == 1 || !NetworkManager.ShowAds) {
				purchaseButton.transform.localPosition = new Vector3(-130f,80f,0);
			}
			else {
				purchaseButton.transform.localPosition = new Vector3(-130f,150f,0);
			}
		}
		// Loads the prefab named by the id under the Resources "Trails" folder, for example
		// "Trails/12". The cast assumes the asset exists and is a GameObject.
		trailObject = (GameObject)Instantiate(Resources.Load("Trails/"+trailID));
		// A start color with zero alpha would emit invisible particles in the preview, so it is
		// replaced with opaque white. The root is assumed to carry a ParticleSystem.
		if (trailObject.GetComponent<ParticleSystem>().startColor.a == 0) {
			trailObject.GetComponent<ParticleSystem>().startColor = Color.white;
		}
		// Iterating a Transform visits only its direct children, so grandchildren keep their
		// colors. Each child is expected to have its own ParticleSystem.
		foreach(Transform child in trailObject.transform) {
			if (child.gameObject.GetComponent<ParticleSystem>().startColor.a == 0) {
				child.gameObject.GetComponent<ParticleSystem>().startColor = Color.white;
			}
		}
		// The listed ids are scaled up 400 times and all others keep unit scale, so the prefabs in
		// these two groups are authored at different sizes.
		switch(trailID) {
			case 7:
			case 9:
			case 10:
			case 11:
			case 12:
			case 21:
			case 23:
			case 25:
			case 0:
				trailObject.transform.localScale = new Vector3(400,400f,400f);
				break;
			default:
				trailObject.transform.localScale = new Vector3(1,1f,1f);
				break;
		}
		// (2000, 2000) is the parked, off-screen position. Update only hides the preview when x is
		// below 2000, so the newly made preview stays active here until a touch first moves it.
		trailObject.transform.position = new Vector3(2000f,2000f,0);
		// A 270 degree turn about X points the particle system's emission axis at the camera plane
		// for the preview.
		trailObject.transform.localRotation = Quaternion.Euler(270f,0f,0f);
		trailObject.SetActive(true);
	}

	/// <summary>
	/// Maps a trail id to an index in Unibiller.AllPurchasableItems. For example, trail 2 gives 8
	/// and trail 6 gives 34. Index 5, the unlock-all item, is never returned.
	/// </summary>
	private int GetTrailIAPNumber(int number) {
		switch(number) {
		case 2:
			return 8;
		case 3:
			return 7;
		case 4:
			return 9;
		case 5:
			return 10;
		case 6:
			return 34;
		case 7:
			return 11;
		case 8:
			return 12;
		case 9:
			return 35;
		case 10:
			return 36;
		case 11:
			return 37;
		case 12:
			return 13;
		case 13:
			return 14;
		case 14:
			return 15;
		case 15:
			return 16;
		case 16:
			return 17;
		case 17:
			return 18;
		case 18:
			return 19;
		case 19:
			return 20;
		case 20:
			return 21;
		case 21:
			return 22;
		case 22:
			return 23;
		case 24:
			return 24;
		case 25:
			return 25;
		case 26:
			return 26;
		case 27:
			return 27;
		case 28:
			return 28;
		}
		// Ids with no case fall back to 7, the same index trail 3 uses. This includes 1 and 23,
		// though their buttons never reach a purchase.
		return 7;
	}

	/// <summary>
	/// Writes descLabel from the "lockeddesc" key of JSON entry j, chosen by the trailID field.
	/// Chapter trails fill &lt;CHAPTER_NUMBER&gt; with a fixed chapter. Progress trails append the
	/// current percentage inside NGUI color markup, where [fff151] starts the color and [-] ends
	/// it.
	/// </summary>
	private void TrailDesc(int j) {
		switch(trailID) {
			// The replacement runs on the text after localization, so every translation has to
			// contain the exact <CHAPTER_NUMBER> token. Without it the text is left unchanged.
			case 2:
				descLabel.text = LocalizationController.Instance().LocalizedString(TrailPanelController.trailJSON["data"]["trails"][j]["lockeddesc"]);
				descLabel.text = descLabel.text.Replace("<CHAPTER_NUMBER>", "2");
				break;
			case 3:
				descLabel.text = LocalizationController.Instance().LocalizedString(TrailPanelController.trailJSON["data"]["trails"][j]["lockeddesc"]);
				descLabel.text = descLabel.text.Replace("<CHAPTER_NUMBER>", "1");
				break;
			case 4:
				descLabel.text = LocalizationController.Instance().LocalizedString(TrailPanelController.trailJSON["data"]["trails"][j]["lockeddesc"]);
				descLabel.text = descLabel.text.Replace("<CHAPTER_NUMBER>", "3");
				break;
			case 5:
				descLabel.text = LocalizationController.Instance().LocalizedString(TrailPanelController.trailJSON["data"]["trails"][j]["lockeddesc"]);
				descLabel.text = descLabel.text.Replace("<CHAPTER_NUMBER>", "5");
				break;
			case 7:
				descLabel.text = LocalizationController.Instance().LocalizedString(TrailPanelController.trailJSON["data"]["trails"][j]["lockeddesc"]);
				descLabel.text = descLabel.text.Replace("<CHAPTER_NUMBER>", "4");
				break;
			case 9:
				// Progress counts bronze, silver and gold totals together against 120. For
				// example, 30 + 20 + 10 = 60 gives 0.5, so the label shows 50%. Nothing clamps the
				// value, so totals above 120 show more than 100%.
				float ratio = (PlayerPrefs.GetInt("TotalBronze", 0)+PlayerPrefs.GetInt("TotalSilver", 0)+PlayerPrefs.GetInt("TotalGold", 0))/120f;
				var ratioNum = Mathf.RoundToInt(ratio*100f);
				descLabel.text = LocalizationController.Instance().LocalizedString(TrailPanelController.trailJSON["data"]["trails"][j]["lockeddesc"])+" [fff151]("+ratioNum+"%)[-]";
				break;
			case 10:
				// Counts only silver and gold against 120. For example, 24 silver + 6 gold = 30
				// gives 0.25, so the label shows 25%.
				float ratio2 = (PlayerPrefs.GetInt("TotalSilver", 0)+PlayerPrefs.GetInt("TotalGold", 0))/120f;
				var ratioNum2 = Mathf.RoundToInt(ratio2*100f);
				descLabel.text = LocalizationController.Instance().LocalizedString(TrailPanelController.trailJSON["data"]["trails"][j]["lockeddesc"])+" [fff151]("+ratioNum2+"%)[-]";
				break;
			case 11:
				// Counts gold alone against 120. For example, 90 gold gives 0.75, so the label
				// shows 75%.
				float ratio3 = PlayerPrefs.GetInt("TotalGold", 0)/120f;
				var ratioNum3 = Mathf.RoundToInt(ratio3*100f);
				descLabel.text = LocalizationController.Instance().LocalizedString(TrailPanelController.trailJSON["data"]["trails"][j]["lockeddesc"])+" [fff151]("+ratioNum3+"%)[-]";
				break;
			case 12:
				descLabel.text = LocalizationController.Instance().LocalizedString(TrailPanelController.trailJSON["data"]["trails"][j]["lockeddesc"]);
				descLabel.text = descLabel.text.Replace("<CHAPTER_NUMBER>", "6");
				break;
			case 13:
				descLabel.text = LocalizationController.Instance().LocalizedString(TrailPanelController.trailJSON["data"]["trails"][j]["lockeddesc"]);
				descLabel.text = descLabel.text.Replace("<CHAPTER_NUMBER>", "2");
				break;
			case 17:
				descLabel.text = LocalizationController.Instance().LocalizedString(TrailPanelController.trailJSON["data"]["trails"][j]["lockeddesc"]);
				descLabel.text = descLabel.text.Replace("<CHAPTER_NUMBER>", "1");
				break;
			case 18:
				descLabel.text = LocalizationController.Instance().LocalizedString(TrailPanelController.trailJSON["data"]["trails"][j]["lockeddesc"]);
				descLabel.text = descLabel.text.Replace("<CHAPTER_NUMBER>", "5");
				break;
			case 19:
				// Wall deaths against 250. For example, 125 gives 50%. The placeholder is filled
				// after the percentage is appended, and the 250 in the text must match this
				// divisor.
				float ratio5 = PlayerPrefs.GetInt("WallDeaths", 0)/250f;
				var ratioNum5 = Mathf.RoundToInt(ratio5*100f);
				descLabel.text = LocalizationController.Instance().LocalizedString(TrailPanelController.trailJSON["data"]["trails"][j]["lockeddesc"])+" [fff151]("+ratioNum5+"%)[-]";
				descLabel.text = descLabel.text.Replace("<DEATH_AMOUNT>", "250");
				break;
			case 20:
				// Deaths against 1000, shown as "1,000" in the text. For example, 1500 deaths
				// gives 150%, since nothing clamps the value.
				float ratio6 = PlayerPrefs.GetInt("Deaths", 0)/1000f;
				var ratioNum6 = Mathf.RoundToInt(ratio6*100f);
				descLabel.text = LocalizationController.Instance().LocalizedString(TrailPanelController.trailJSON["data"]["trails"][j]["lockeddesc"])+" [fff151]("+ratioNum6+"%)[-]";
				descLabel.text = descLabel.text.Replace("<DEATH_AMOUNT>", "1,000");
				break;
			case 21:
				// PlayTime against 18000, while the text's <HOUR_AMOUNT> is filled with 5. Both
				// numbers have to be changed together.
				float ratio7 = PlayerPrefs.GetInt("PlayTime", 0)/18000f;
				var ratioNum7 = Mathf.RoundToInt(ratio7*100f);
				descLabel.text = LocalizationController.Instance().LocalizedString(TrailPanelController.trailJSON["data"]["trails"][j]["lockeddesc"])+" [fff151]("+ratioNum7+"%)[-]";
				descLabel.text = descLabel.text.Replace("<HOUR_AMOUNT>", "5");
				break;
			case 22:
				descLabel.text = LocalizationController.Instance().LocalizedString(TrailPanelController.trailJSON["data"]["trails"][j]["lockeddesc"]);
				descLabel.text = descLabel.text.Replace("<CHAPTER_NUMBER>", "3");
				break;
			case 24:
				// Total attempts against 1000. For example, 420 attempts gives 0.42, so the label
				// shows 42%.
				float ratio8 = PlayerPrefs.GetInt("TotalAttempts", 0)/1000f;
				var ratioNum8 = Mathf.RoundToInt(ratio8*100f);
				descLabel.text = LocalizationController.Instance().LocalizedString(TrailPanelController.trailJSON["data"]["trails"][j]["lockeddesc"])+" [fff151]("+ratioNum8+"%)[-]";
				descLabel.text = descLabel.text.Replace("<TOTAL_AMOUNT>", "1,000");
				break;
			case 25:
				descLabel.text = LocalizationController.Instance().LocalizedString(TrailPanelController.trailJSON["data"]["trails"][j]["lockeddesc"]);
				descLabel.text = descLabel.text.Replace("<CHAPTER_NUMBER>", "4");
				break;
			case 26:
				descLabel.text = LocalizationController.Instance().LocalizedString(TrailPanelController.trailJSON["data"]["trails"][j]["lockeddesc"]);
				descLabel.text = descLabel.text.Replace("<CHAPTER_NUMBER>", "6");
				break;
			// Trails with no case, including 1 and 23, show the localized text unchanged with no
			// placeholder filled.
			default:
				descLabel.text = LocalizationController.Instance().LocalizedString(TrailPanelController.trailJSON["data"]["trails"][j]["lockeddesc"]);
				break;

		}
	}

	/// <summary>
	/// Runs every frame to do three things: close on Escape, drive the touch preview, and fill in
	/// prices late when the store finishes loading.
	/// </summary>
	void Update() {
		// Escape, which is also the Android back key, closes the detail view through the panel
		// controller even while a purchase is running.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			tcontroller.DetailClosed();
		}
		if (trailObject != null) {
			// When no finger is down and the preview has been dragged somewhere (x below 2000), it
			// is hidden and parked again, so it is only visible during a drag.
			if (Input.touchCount <= 0 && trailObject.transform.position.x < 2000) {
				trailObject.SetActive(false);
				trailObject.transform.position = new Vector3(2000,2000,0);
			}
			// The ray comes from the UI camera at the mouse position, which Unity also sets from
			// the primary touch. A hit needs a collider under the pointer, so dragging over empty
			// space does nothing.
			Ray ray = UICamera.currentCamera.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit)) {
				// Only one finger moving counts. Two-finger gestures and a still finger leave the
				// preview where it is.
				if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved) {
					if (!trailObject.activeInHierarchy) {
						trailObject.SetActive(true);
					}
					// Z is forced to 0, so the preview follows the hit point in the plane while
					// staying at a fixed depth.
					trailObject.transform.position = new Vector3(hit.point.x,hit.point.y,0f);
				}
			}
		}
		// Late fill-in for paid trails whose store was still loading in Init. updateText is set
		// first so that this runs once. It shows the same prices Init would show when the store is
		// ready.
		if (NetworkManager.IAPReady && trailID != 1 && trailID != 23 && !updateText) {
			updateText = true;
			purchaseLabel.text = LocalizationController.Instance().LocalizedString("LOC_KEY_Trails_UnlockOne");
			priceLabel.text = "" + Unibiller.AllPurchasableItems[GetTrailIAPNumber(trailID)].localizedPriceString;
			allPrice.text = "" + Unibiller.AllPurchasableItems[5].localizedPriceString;
		}
	}

	/// <summary>
	/// Buys the all-trails item at index 5. The handlers are added for every press and removed only
	/// by a callback. If the store is not ready, the press does nothing.
	/// </summary>
	public void UnlockAllPressed() {
		if (NetworkManager.IAPReady) {
			if (GoogleAnalytics.instance != null) {
				GoogleAnalytics.LogEvent("Presented","IAP","UnlockAllTrails");
			}
			FlurryAgent.Instance.logEvent("IAP | Presented");
			// All three handlers are added together because each handler removes all three. Adding
			// only some of them would leave handlers that stay subscribed for later purchases.
			Unibiller.onPurchaseCompleteEvent += IAPPurchaseComplete;
			Unibiller.onPurchaseFailed += IAPPurchaseFailed;
			Unibiller.onPurchaseCancelled += IAPPurchaseCancelled;
			// The outcome arrives later through one of the three handlers. IAPPurchaseComplete
			// recognises this item by its "unlocktrails" or "gp_unlocktrails" id.
			Unibiller.initiatePurchase(Unibiller.AllPurchasableItems[5]);
		}
	}

	/// <summary>
	/// Coroutine that posts receipt data and logs the reply. The receipt is UTF-8 encoded and
	/// Base64'd into a "receipt-data" entry, then a JSON node is parsed from the dictionary's
	/// string form and its text is sent as the body.
	/// </summary>
	IEnumerator VerifyPurchase(string receipt) {
		string url = "https://sandbox.itunes.apple.com/verifyReceipt";
		byte[] bytesToEncode = System.Text.Encoding.UTF8.GetBytes(receipt);
		Dictionary<string, string> contents = new Dictionary<string, string>();
		contents["receipt-data"] = System.Convert.ToBase64String(bytesToEncode);
		Debug.Log(contents.Values);
		Debug.Log(contents.ToString());
		JSONNode receiptJSON = JSONNode.Parse(contents.ToString());
		Debug.Log(receiptJSON.Value);
		Debug.Log(receiptJSON.ToString());
		Dictionary<string,string> header = new Dictionary<string, string>();
		header["Content-Type"] = "text/json";
		// WWW sends a POST here because a body is given. The headers dictionary is passed
		// alongside it.
		WWW www = new WWW(url, System.Text.Encoding.UTF8.GetBytes(receiptJSON.ToString()), header);
		// Yielding the WWW suspends the coroutine until the request finishes. After that, data,
		// error and text can be read.
		yield return www;
		Debug.Log(www.data+" "+www.error+" "+www.text);
	}

	/// <summary>
	/// Records a finished single-trail purchase by product id. It writes that trail's unlock flag,
	/// then logs a "Purchased" event and a 0.99 transaction, or a "Pirated" event, depending on
	/// OBJCPlugin.IsIAPLegit. Ids it does not list, such as unlock-all, do nothing here.
	/// </summary>
	void PostAnalytic(string purchase, string receipt) {
		switch(purchase) {
			case "triangletrail":
				// The unlock flag is written before the receipt check and whatever its result, so
				// ownership never depends on IsIAPLegit. Only the analytics branch does.
				PlayerPrefs.SetInt("Trail3Unlocked",1);
				// The Google Analytics calls are skipped when its instance is null, but
				// FlurryAgent.Instance is called without a check in both branches.
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","TriangleTrail");
						GoogleAnalytics.LogTransaction("TriangleTrail", 0.99f, "$", "Trails", "triangletrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | TriangleTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","TriangleTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | TriangleTrail | Pirated");
				}
				break;
			case "squaretrail":
				PlayerPrefs.SetInt("Trail2Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","SquareTrail");
						GoogleAnalytics.LogTransaction("SquareTrail", 0.99f, "$", "Trails", "squaretrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | SquareTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","SquareTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | SquareTrail | Pirated");
				}
				break;
			case "tripletrail":
				PlayerPrefs.SetInt("Trail4Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","TripleThreatTrail");
						GoogleAnalytics.LogTransaction("TripleThreatTrail", 0.99f, "$", "Trails", "tripletrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | TripleThreatTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","TripleThreatTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | TripleThreatTrail | Pirated");
				}
				break;
			case "sparketrail":
				PlayerPrefs.SetInt("Trail5Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","SparkleTrail");
						GoogleAnalytics.LogTransaction("SparkleTrail", 0.99f, "$", "Trails", "sparketrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | SparkleTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","SparkleTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | SparkleTrail | Pirated");
				}
				break;
			case "hearttrail":
				PlayerPrefs.SetInt("Trail6Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","HeartTrail");
						GoogleAnalytics.LogTransaction("HeartTrail", 0.99f, "$", "Trails", "hearttrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | HeartTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","HeartTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | HeartTrail | Pirated");
				}
				break;
			case "rippletrail":
				PlayerPrefs.SetInt("Trail7Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","RippleTrail");
						GoogleAnalytics.LogTransaction("RippleTrail", 0.99f, "$", "Trails", "rippletrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | RippleTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","RippleTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | RippleTrail | Pirated");
				}
				break;
			case "snowflaketrail":
				PlayerPrefs.SetInt("Trail8Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","SnowflakeTrail");
						GoogleAnalytics.LogTransaction("SnowflakeTrail", 0.99f, "$", "Trails", "snowflaketrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | SnowflakeTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","SnowflakeTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | SnowflakeTrail | Pirated");
				}
				break;
			case "bronzetrail":
				PlayerPrefs.SetInt("Trail9Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","BronzeTrail");
						GoogleAnalytics.LogTransaction("BronzeTrail", 0.99f, "$", "Trails", "bronzetrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | BronzeTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","BronzeTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | BronzeTrail | Pirated");
				}
				break;
			case "silvertrail":
				PlayerPrefs.SetInt("Trail10Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","SilverTrail");
						GoogleAnalytics.LogTransaction("SilverTrail", 0.99f, "$", "Trails", "silvertrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | SilverTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","SilverTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | SilverTrail | Pirated");
				}
				break;
			case "goldtrail":
				PlayerPrefs.SetInt("Trail11Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","GoldTrail");
						GoogleAnalytics.LogTransaction("GoldTrail", 0.99f, "$", "Trails", "goldtrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | GoldTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","GoldTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | GoldTrail | Pirated");
				}
				break;
			case "rainbowtrail":
				PlayerPrefs.SetInt("Trail12Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","RainbowTrail");
						GoogleAnalytics.LogTransaction("RainbowTrail", 0.99f, "$", "Trails", "rainbowtrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | RainbowTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","RainbowTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | RainbowTrail | Pirated");
				}
				break;
			case "cashtrail":
				PlayerPrefs.SetInt("Trail13Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","CashFlowTrail");
						GoogleAnalytics.LogTransaction("CashFlowTrail", 0.99f, "$", "Trails", "cashtrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | CashFlowTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","CashFlowTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | CashFlowTrail | Pirated");
				}
				break;
			case "bubbletrail":
				PlayerPrefs.SetInt("Trail14Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","BubbleTrail");
						GoogleAnalytics.LogTransaction("BubbleTrail", 0.99f, "$", "Trails", "bubbletrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | BubbleTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","BubbleTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | BubbleTrail | Pirated");
				}
				break;
			case "xotrail":
				PlayerPrefs.SetInt("Trail15Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","XOTrail");
						GoogleAnalytics.LogTransaction("XOTrail", 0.99f, "$", "Trails", "xotrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | XOTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","XOTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | XOTrail | Pirated");
				}
				break;
			case "hextrail":
				PlayerPrefs.SetInt("Trail16Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","SuperHexTrail");
						GoogleAnalytics.LogTransaction("SuperHexTrail", 0.99f, "$", "Trails", "hextrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | SuperHexTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","SuperHexTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | SuperHexTrail | Pirated");
				}
				break;
			case "h2otrail":
				PlayerPrefs.SetInt("Trail17Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","H2OTrail");
						GoogleAnalytics.LogTransaction("H2OTrail", 0.99f, "$", "Trails", "h2otrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | H2OTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","H2OTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | H2OTrail | Pirated");
				}
				break;
			case "magmatrail":
				PlayerPrefs.SetInt("Trail18Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","MagmaTrail");
						GoogleAnalytics.LogTransaction("MagmaTrail", 0.99f, "$", "Trails", "magmatrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | MagmaTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","MagmaTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | MagmaTrail | Pirated");
				}
				break;
			case "confettitrail":
				PlayerPrefs.SetInt("Trail19Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","ConfettiTrail");
						GoogleAnalytics.LogTransaction("ConfettiTrail", 0.99f, "$", "Trails", "confettitrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | ConfettiTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","ConfettiTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | ConfettiTrail | Pirated");
				}
				break;
			case "sawtrail":
				PlayerPrefs.SetInt("Trail20Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","SawTrail");
						GoogleAnalytics.LogTransaction("SawTrail", 0.99f, "$", "Trails", "sawtrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | SawTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","SawTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | SawTrail | Pirated");
				}
				break;
			case "bwtrail":
				PlayerPrefs.SetInt("Trail21Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","BlackAndWhiteTrail");
						GoogleAnalytics.LogTransaction("BlackAndWhiteTrail", 0.99f, "$", "Trails", "bwtrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | BlackAndWhiteTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","BlackAndWhiteTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | BlackAndWhiteTrail | Pirated");
				}
				break;
			// Product "3dtrail" maps to trail 22. No product here maps to trail 23, the login
			// trail.
			case "3dtrail":
				PlayerPrefs.SetInt("Trail22Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","3DTrail");
						GoogleAnalytics.LogTransaction("3DTrail", 0.99f, "$", "Trails", "3dtrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | 3DTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","3DTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | 3DTrail | Pirated");
				}
				break;
			// Product "smoketrail" maps to trail 24, so the ids run from 22 to 24 without a 23.
			case "smoketrail":
				PlayerPrefs.SetInt("Trail24Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","SmokeyTrail");
						GoogleAnalytics.LogTransaction("SmokeyTrail", 0.99f, "$", "Trails", "smoketrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | SmokeyTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","SmokeyTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | SmokeyTrail | Pirated");
				}
				break;
			case "inktrail":
				PlayerPrefs.SetInt("Trail25Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","InkedTrail");
						GoogleAnalytics.LogTransaction("InkedTrail", 0.99f, "$", "Trails", "inktrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | InkedTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","InkedTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | InkedTrail | Pirated");
				}
				break;
			case "pixeltrail":
				PlayerPrefs.SetInt("Trail26Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","PixelTrail");
						GoogleAnalytics.LogTransaction("PixelTrail", 0.99f, "$", "Trails", "pixeltrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | PixelTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","PixelTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | PixelTrail | Pirated");
				}
				break;
			case "binarytrail":
				PlayerPrefs.SetInt("Trail27Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","BinaryTrail");
						GoogleAnalytics.LogTransaction("BinaryTrail", 0.99f, "$", "Trails", "binarytrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | BinaryTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","BinaryTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | BinaryTrail | Pirated");
				}
				break;
			case "bftrail":
				PlayerPrefs.SetInt("Trail28Unlocked",1);
				if (OBJCPlugin.IsIAPLegit(receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","ButterflyTrail");
						GoogleAnalytics.LogTransaction("ButterflyTrail", 0.99f, "$", "Trails", "bftrail", 1);
					}
					FlurryAgent.Instance.logEvent("IAP | ButterflyTrail | Purchased");
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","ButterflyTrail");
					}
					FlurryAgent.Instance.logEvent("IAP | ButterflyTrail | Pirated");
				}
				break;
		}
	}

	/// <summary>
	/// Unibiller completion callback for both single trails and unlock-all. It plays the menu
	/// sound, writes the unlock flag, logs, saves, shows a notice, unsubscribes and closes the
	/// panel, in that order.
	/// </summary>
	private void IAPPurchaseComplete(PurchaseEvent purchase) {
		// A Sound preference of 0, its default, plays the sound; any other value stays silent.
		if (PlayerPrefs.GetInt("Sound",0) == 0) {
			controller.menuTrans.Play();
		}
		// Each product has two ids, one with and one without the "gp_" prefix, and both lead to
		// the same trail and the same flag.
		switch(purchase.PurchasedItem.Id) {
			case "gp_unlocktrails":
			case "unlocktrails":
				// Unlock-all logs under its own label at 14.99, and does not go through
				// PostAnalytic.
				if (OBJCPlugin.IsIAPLegit(purchase.Receipt)) {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Purchased","IAP","UnlockAllTrails");
						GoogleAnalytics.LogTransaction("UnlockAllTrails", 14.99f, "$", "Trails", "unlocktrails", 1);
					}
				}
				else {
					if (GoogleAnalytics.instance != null) {
						GoogleAnalytics.LogEvent("Pirated","IAP","UnlockAllTrails");
					}
				}
				// AllTrailsUnlocked is written whatever IsIAPLegit returns, matching how single
				// trails are handled.
				PlayerPrefs.SetInt("AllTrailsUnlocked", 1);
				break;
			// Single-trail cases write the flag here and then pass the unprefixed id to
			// PostAnalytic, which writes the same key again and logs.
			case "gp_triangletrail":
			case "triangletrail":
				PlayerPrefs.SetInt("Trail3Unlocked",1);
				PostAnalytic("triangletrail", purchase.Receipt);
				break;
			case "gp_squaretrail":
			case "squaretrail":
				PlayerPrefs.SetInt("Trail2Unlocked",1);
				PostAnalytic("squaretrail", purchase.Receipt);
				break;
			case "gp_tripletrail":
			case "tripletrail":
				PlayerPrefs.SetInt("Trail4Unlocked",1);
				PostAnalytic("tripletrail", purchase.Receipt);
				break;
			case "gp_sparketrail":
			case "sparketrail":
				PlayerPrefs.SetInt("Trail5Unlocked",1);
				PostAnalytic("sparketrail", purchase.Receipt);
				break;
			case "gp_hearttrail":
			case "hearttrail":
				PlayerPrefs.SetInt("Trail6Unlocked",1);
				PostAnalytic("hearttrail", purchase.Receipt);
				break;
			case "gp_rippletrail":
			case "rippletrail":
				PlayerPrefs.SetInt("Trail7Unlocked",1);
				PostAnalytic("rippletrail", purchase.Receipt);
				break;
			case "gp_snowflaketrail":
			case "snowflaketrail":
				PlayerPrefs.SetInt("Trail8Unlocked",1);
				PostAnalytic("snowflaketrail", purchase.Receipt);
				break;
			case "gp_bronzetrail":
			case "bronzetrail":
				PlayerPrefs.SetInt("Trail9Unlocked",1);
				PostAnalytic("bronzetrail", purchase.Receipt);
				break;
			case "gp_silvertrail":
			case "silvertrail":
				PlayerPrefs.SetInt("Trail10Unlocked",1);
				PostAnalytic("silvertrail", purchase.Receipt);
				break;
			case "gp_goldtrail":
			case "goldtrail":
				PlayerPrefs.SetInt("Trail11Unlocked",1);
				PostAnalytic("goldtrail", purchase.Receipt);
				break;
			case "gp_rainbowtrail":
			case "rainbowtrail":
				PlayerPrefs.SetInt("Trail12Unlocked",1);
				PostAnalytic("rainbowtrail", purchase.Receipt);
				break;
			case "gp_cashtrail":
			case "cashtrail":
				PlayerPrefs.SetInt("Trail13Unlocked",1);
				PostAnalytic("cashtrail", purchase.Receipt);
				break;
			case "gp_bubbletrail":
			case "bubbletrail":
				PlayerPrefs.SetInt("Trail14Unlocked",1);
				PostAnalytic("bubbletrail", purchase.Receipt);
				break;
			case "gp_xotrail":
			case "xotrail":
				PlayerPrefs.SetInt("Trail15Unlocked",1);
				PostAnalytic("xotrail", purchase.Receipt);
				break;
			case "gp_hextrail":
			case "hextrail":
				PlayerPrefs.SetInt("Trail16Unlocked",1);
				PostAnalytic("hextrail", purchase.Receipt);
				break;
			case "gp_h2otrail":
			case "h2otrail":
				PlayerPrefs.SetInt("Trail17Unlocked",1);
				PostAnalytic("h2otrail", purchase.Receipt);
				break;
			case "gp_magmatrail":
			case "magmatrail":
				PlayerPrefs.SetInt("Trail18Unlocked",1);
				PostAnalytic("magmatrail", purchase.Receipt);
				break;
			case "gp_confettitrail":
			case "confettitrail":
				PlayerPrefs.SetInt("Trail19Unlocked",1);
				PostAnalytic("confettitrail", purchase.Receipt);
				break;
			case "gp_sawtrail":
			case "sawtrail":
				PlayerPrefs.SetInt("Trail20Unlocked",1);
				PostAnalytic("sawtrail", purchase.Receipt);
				break;
			case "gp_bwtrail":
			case "bwtrail":
				PlayerPrefs.SetInt("Trail21Unlocked",1);
				PostAnalytic("bwtrail", purchase.Receipt);
				break;
			case "gp_3dtrail":
			case "3dtrail":
				PlayerPrefs.SetInt("Trail22Unlocked",1);
				PostAnalytic("3dtrail", purchase.Receipt);
				break;
			case "gp_smoketrail":
			case "smoketrail":
				PlayerPrefs.SetInt("Trail24Unlocked",1);
				PostAnalytic("smoketrail", purchase.Receipt);
				break;
			case "gp_inktrail":
			case "inktrail":
				PlayerPrefs.SetInt("Trail25Unlocked",1);
				PostAnalytic("inktrail", purchase.Receipt);
				break;
			case "gp_pixeltrail":
			case "pixeltrail":
				PlayerPrefs.SetInt("Trail26Unlocked",1);
				PostAnalytic("pixeltrail", purchase.Receipt);
				break;
			case "gp_binarytrail":
			case "binarytrail":
				PlayerPrefs.SetInt("Trail27Unlocked",1);
				PostAnalytic("binarytrail", purchase.Receipt);
				break;
			case "gp_bftrail":
			case "bftrail":
				PlayerPrefs.SetInt("Trail28Unlocked",1);
				PostAnalytic("bftrail", purchase.Receipt);
				break;
		}
		// Save flushes the flags to disk now, so a purchase survives the app being killed before
		// it would otherwise save.
		PlayerPrefs.Save();
		// The notice is skipped for any id containing "unlock", which covers both unlock-all ids.
		// Every single-trail purchase triggers it.
		if (!purchase.PurchasedItem.Id.Contains("unlock")) {
			NotificationManager.Create(LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_TrophyUnlocked"),"trail",false);
		}
		controller.HideUBack();
		// Removing all three handlers pairs with the adds in ButtonPressed and UnlockAllPressed.
		// Without this, the next purchase would call each handler once more per earlier
		// subscription.
		Unibiller.onPurchaseCompleteEvent -= IAPPurchaseComplete;
		Unibiller.onPurchaseFailed -= IAPPurchaseFailed;
		Unibiller.onPurchaseCancelled -= IAPPurchaseCancelled;
		// Closing runs last, after flags are saved and handlers removed, so the panel can reopen
		// with the new unlocked state.
		tcontroller.DetailClosed();
	}

	/// <summary>
	/// A failed purchase only unsubscribes. No flag, log or panel change follows, and the button
	/// can be pressed again.
	/// </summary>
	private void IAPPurchaseFailed(PurchasableItem item) {
		Unibiller.onPurchaseCompleteEvent -= IAPPurchaseComplete;
		Unibiller.onPurchaseFailed -= IAPPurchaseFailed;
		Unibiller.onPurchaseCancelled -= IAPPurchaseCancelled;
	}

	/// <summary>
	/// Logs a "Cancelled" event named after the product, treating "gp_" and plain ids alike, then
	/// unsubscribes. Unknown ids skip the log but still unsubscribe.
	/// </summary>
	private void IAPPurchaseCancelled(PurchasableItem item) {
		switch(item.Id) {
			case "gp_unlocktrails":
			case "unlocktrails":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","UnlockAllTrails");
				}
				break;
			case "gp_triangletrail":
			case "triangletrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","TriangleTrail");
				}
				break;
			case "gp_squaretrail":
			case "squaretrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","SquareTrail");
				}
				break;
			case "gp_tripletrail":
			case "tripletrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","TripleThreatTrail");
				}
				break;
			case "gp_sparketrail":
			case "sparketrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","SparkleTrail");
				}
				break;
			case "gp_hearttrail":
			case "hearttrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","HeartTrail");
				}
				break;
			case "gp_rippletrail":
			case "rippletrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","RippleTrail");
				}
				break;
			case "gp_snowflaketrail":
			case "snowflaketrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","SnowflakeTrail");
				}
				break;
			case "gp_bronzetrail":
			case "bronzetrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","BronzeTrail");
				}
				break;
			case "gp_silvertrail":
			case "silvertrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","SilverTrail");
				}
				break;
			case "gp_goldtrail":
			case "goldtrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","GoldTrail");
				}
				break;
			case "gp_rainbowtrail":
			case "rainbowtrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","RainbowTrail");
				}
				break;
			case "gp_cashtrail":
			case "cashtrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","CashFlowTrail");
				}
				break;
			case "gp_bubbletrail":
			case "bubbletrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","BubbleTrail");
				}
				break;
			case "gp_xotrail":
			case "xotrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","XOTrail");
				}
				break;
			case "gp_hextrail":
			case "hextrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","SuperHexTrail");
				}
				break;
			case "gp_h2otrail":
			case "h2otrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","H2OTrail");
				}
				break;
			case "gp_magmatrail":
			case "magmatrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","MagmaTrail");
				}
				break;
			case "gp_confettitrail":
			case "confettitrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","ConfettiTrail");
				}
				break;
			case "gp_sawtrail":
			case "sawtrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","SawTrail");
				}
				break;
			case "gp_bwtrail":
			case "bwtrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","BlackAndWhiteTrail");
				}
				break;
			case "gp_3dtrail":
			case "3dtrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","3DTrail");
				}
				break;
			case "gp_smoketrail":
			case "smoketrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","SmokeyTrail");
				}
				break;
			case "gp_inktrail":
			case "inktrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","InkedTrail");
				}
				break;
			case "gp_pixeltrail":
			case "pixeltrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","PixelTrail");
				}
				break;
			case "gp_binarytrail":
			case "binarytrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","BinaryTrail");
				}
				break;
			case "gp_bftrail":
			case "bftrail":
				if (GoogleAnalytics.instance != null) {
					GoogleAnalytics.LogEvent("Cancelled","IAP","ButterflyTrail");
				}
				break;
		}
		// Unsubscribing happens after the switch, for every id, so a cancelled purchase leaves no
		// handlers behind.
		Unibiller.onPurchaseCompleteEvent -= IAPPurchaseComplete;
		Unibiller.onPurchaseFailed -= IAPPurchaseFailed;
		Unibiller.onPurchaseCancelled -= IAPPurchaseCancelled;
	}

	/// <summary>
	/// Click handler for the purchase button. The preview is destroyed first on every path, even
	/// when nothing else happens because the store is not ready.
	/// </summary>
	public void ButtonPressed() {
		if (trailObject != null) {
			Destroy(trailObject);
		}
		// Trail 1 hands control to the menu's VIP flow. The preview object and back button are
		// hidden and this panel is faded out and disabled.
		if (trailID == 1) {
			tcontroller.previewObject.SetActive(false);
			controller.VIPPressed();
			tcontroller.backButton.SetActive(false);
			// A zero-length TweenAlpha sets alpha to 0 straight away, so the panel is invisible
			// before it is deactivated.
			TweenAlpha.Begin(gameObject,0,0f);
			gameObject.SetActive(false);
		}
		else if (trailID == 23) {
			tcontroller.previewObject.SetActive(false);
			controller.LoginoutButtonPressed();
			tcontroller.backButton.SetActive(false);
			TweenAlpha.Begin(gameObject,0,0f);
			gameObject.SetActive(false);
		}
		else {
			// Paid trails need the store ready. Otherwise the press only removes the preview.
			if (NetworkManager.IAPReady) {
				// Only the logged name depends on the id. Every case sends the same "IAP |
				// Presented" event to FlurryAgent.
				switch(trailID) {
					case 2:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","SquareTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 3:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","TriangleTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 4:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","TripleThreatTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 5:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","SparkleTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 6:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","HeartTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 7:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","RippleTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 8:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","SnowflakeTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 9:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","BronzeTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 10:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","SilverTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 11:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","GoldTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 12:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","RainbowTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 13:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","CashFlowTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 14:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","BubbleTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 15:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","XOTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 16:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","SuperHexTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 17:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","H2OTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 18:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","MagmaTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 19:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","ConfettiTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 20:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","SawTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 21:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","BlackAndWhiteTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 22:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","3DTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					
					case 24:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","SmokeyTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 25:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","InkedTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 26:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","PixelTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 27:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","BinaryTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
					case 28:
						if (GoogleAnalytics.instance != null) {
							GoogleAnalytics.LogEvent("Presented","IAP","ButterflyTrail");
						}
						FlurryAgent.Instance.logEvent("IAP | Presented");
						break;
				}
				// The handlers are added before the purchase starts, so a callback that arrives at
				// once is still caught. Each press adds one more subscription until a callback
				// removes them.
				Unibiller.onPurchaseCompleteEvent += IAPPurchaseComplete;
				Unibiller.onPurchaseFailed += IAPPurchaseFailed;
				Unibiller.onPurchaseCancelled += IAPPurchaseCancelled;
				// The product comes from GetTrailIAPNumber. For example, trail 12 buys item 13,
				// and an unmapped id buys item 7.
				Unibiller.initiatePurchase(Unibiller.AllPurchasableItems[GetTrailIAPNumber(trailID)]);
			}
		}
	}
}
