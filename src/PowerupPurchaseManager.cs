/*
 * Runs the powerup bundle store overlay. Start lays out the buttons, shows the price of the
 * default option and schedules Fade, which enables input 0.3 seconds later. The four option
 * handlers move a selector and refresh the price. PurchasePressed subscribes to Unibiller's result
 * events and starts the purchase for the chosen option, and whichever result handler fires removes
 * all three subscriptions. A completed purchase adds powerups in PlayerPrefs and updates the
 * labels held by SummaryController; ClosePressed restores the game HUD through that controller,
 * and Remove destroys the overlay.
 */
using UnityEngine;

public class PowerupPurchaseManager : MonoBehaviour {
	/// <summary>
	/// Found once in Start, then used by every handler for the click sound, FadeRGB and the HUD
	/// objects.
	/// </summary>
	private SummaryController controller;
	
	public UILabel priceLabel, purchaseLabel;
	public UILabel shieldPercLabel, timePercLabel;
	public GameObject selector;
	/// <summary>
	/// Index of the chosen bundle: 0 small shield, 1 large shield, 2 small time, 3 large time.
	/// PurchasePressed switches on this value.
	/// </summary>
	private int optionSelected;
	public GameObject purchaseButton, closeButton;
	
	/// <summary>
	/// When this is true as Fade runs, the small time bundle is selected automatically and without
	/// a click. Every option handler except TimeSmallPressed clears it.
	/// </summary>
	public bool timeSelected;
	
	/// <summary>
	/// Every button handler does nothing until Fade clears this flag, 0.3 seconds after Start.
	/// </summary>
	private bool menuMoving = true;
	
	private void Start() {
		// Option 0 is set here directly. ShieldSmallPressed would ignore the press at this point,
		// because optionSelected is already 0 and menuMoving is still true.
		optionSelected = 0;
		selector.transform.localPosition = new Vector3(270f, 135f, 0f);
		// These are the same conditions that put the notification panel at y 80 instead of 150,
		// and they move these buttons from 150 down to 80.
		if((PlayerPrefs.GetInt("TutorialFinished", 0) == 0) || (PlayerPrefs.GetInt("RemoveAds", 0) == 1) || (!NetworkManager.ShowAds)){
			purchaseButton.transform.localPosition = new Vector3(-110f, 80f, 0f);
			closeButton.transform.localPosition = new Vector3(110f, 80f, 0f);
		}
		else{
			purchaseButton.transform.localPosition = new Vector3(-110f, 150f, 0f);
			closeButton.transform.localPosition = new Vector3(110f, 150f, 0f);
		}
		controller = FindObjectOfType(typeof(SummaryController)) as SummaryController;

        if(GoogleAnalytics.instance != null){
		    GoogleAnalytics.LogScreen("PowerupStore");
        }
        // Prices come from Unibiller only when NetworkManager.IAPReady is true. Otherwise the
        // purchase label shows the unavailable text and the price shows ???. Each option handler
        // repeats this check with its own item index.
        if(NetworkManager.IAPReady){
            purchaseLabel.text = LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Purchase");
            priceLabel.text = "" + Unibiller.AllPurchasableItems[3].localizedPriceString;
        }
        else{
            purchaseLabel.text = LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Unavailable2");
            priceLabel.text = "???";
        }
        shieldPercLabel.text = "16% " + LocalizationController.Instance().LocalizedString("LOC_KEY_Game_ZoomOff");
        timePercLabel.text = "16% " + LocalizationController.Instance().LocalizedString("LOC_KEY_Game_ZoomOff");
		Invoke("Fade", 0.3f);
	}
	
	private void Update() {
        // Escape acts like the close button only while the bundle is flagged open and
        // DeathCollide.deathFinal is false.
        if((Input.GetKeyDown(KeyCode.Escape)) && (!DeathCollide.deathFinal) && (PowerupManager.powerupBundleOpen)){
            ClosePressed();
        }
	}
	
	private void Fade(){
		TweenAlpha.Begin(gameObject, 0.2f, 1f);
		// Input is enabled only here. The automatic selection has to come after this line, because
		// TimeSmallPressed ignores presses while menuMoving is true.
		menuMoving = false;
		if(timeSelected){
			TimeSmallPressed();
		}
	}
	
	public void ShieldSmallPressed(){
		// A press is ignored while the menu is moving or when this option is already selected, so
		// repeated taps neither replay the click nor rewrite the labels.
		if((optionSelected != 0) && (!menuMoving)){
			optionSelected = 0;
			controller.FadeRGB();
			if(timeSelected){
				timeSelected = false;
			}
			if(PlayerPrefs.GetInt("Sound", 0) == 0){
				controller.buttonClick.pitch = 1.5f;
				controller.buttonClick.Play();
			}
			// Selector positions are all at x 270, with y 135 for option 0, 35 for 1, -125 for 2
			// and -225 for 3.
			selector.transform.localPosition = new Vector3(270f, 135f, 0f);
            if(NetworkManager.IAPReady){
                purchaseLabel.text = LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Purchase");
                priceLabel.text = "" + Unibiller.AllPurchasableItems[3].localizedPriceString;
            }
            else{
                purchaseLabel.text = LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Unavailable2");
                priceLabel.text = "???";
            }
		}
	}
	
	public void ShieldLargePressed(){
		if((optionSelected != 1) && (!menuMoving)){
			optionSelected = 1;
			controller.FadeRGB();
			if(timeSelected){
				timeSelected = false;
			}
			if(PlayerPrefs.GetInt("Sound", 0) == 0){
				controller.buttonClick.pitch = 1.5f;
				controller.buttonClick.Play();
			}
			selector.transform.localPosition = new Vector3(270f, 35f, 0f);
			if(NetworkManager.IAPReady){
                purchaseLabel.text = LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Purchase");
                priceLabel.text = "" + Unibiller.AllPurchasableItems[45].localizedPriceString;
            }
            else{
                purchaseLabel.text = LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Unavailable2");
                priceLabel.text = "???";
            }
        }
	}
	
	public void TimeSmallPressed(){
		if((optionSelected != 2) && (!menuMoving)){
			optionSelected = 2;
			controller.FadeRGB();
			// The click is skipped while timeSelected is true, which is the automatic selection
			// made from Fade. This handler leaves timeSelected set.
			if((PlayerPrefs.GetInt("Sound", 0) == 0) && (!timeSelected)){
				controller.buttonClick.pitch = 1.5f;
				controller.buttonClick.Play();
			}
			selector.transform.localPosition = new Vector3(270f, -125f, 0f);
            if(NetworkManager.IAPReady){
                purchaseLabel.text = LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Purchase");
                priceLabel.text = "" + Unibiller.AllPurchasableItems[4].localizedPriceString;
            }
            else{
                purchaseLabel.text = LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Unavailable2");
                priceLabel.text = "???";
            }
		}
	}
	
	public void TimeLargePressed(){
		if((optionSelected != 3) && (!menuMoving)){
			optionSelected = 3;
			controller.FadeRGB();
			if(timeSelected){
				timeSelected = false;
			}
			if(PlayerPrefs.GetInt("Sound", 0) == 0){
				controller.buttonClick.pitch = 1.5f;
				controller.buttonClick.Play();
			}
			selector.transform.localPosition = new Vector3(270f, -225f, 0f);
            if(NetworkManager.IAPReady){
                purchaseLabel.text = LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Purchase");
                priceLabel.text = "" + Unibiller.AllPurchasableItems[46].localizedPriceString;
            }
            else{
                purchaseLabel.text = LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Unavailable2");
                priceLabel.text = "???";
            }
		}
	}
	
	/// <summary>
	/// Clearing powerupBundleOpen first stops Update's Escape check from calling this method again.
	/// The method then shows the pause controls, the life panel and the board again.
	/// </summary>
	public void ClosePressed(){
		if(!menuMoving){
            PowerupManager.powerupBundleOpen = false;
            controller.FadeRGB();
			if(PlayerPrefs.GetInt("Sound", 0) == 0){
				controller.buttonClick.pitch = 1.5f;
				controller.buttonClick.Play();
			}
			controller.pauseSprite.gameObject.SetActive(true);
			controller.pauseButton.SetActive(true);
			controller.boardPanel.GetComponent<UIPanel>().alpha = 1f;
			controller.lifePanel.SetActive(true);
			// The zoom button comes back only on devices that are not tablets.
			if(!Util.isTablet()){
				controller.zoomButton.SetActive(true);
			}
			TweenAlpha.Begin(gameObject, 0.1f, 0f);
			// Any running tween on menuBacker is stopped first, so it can't compete with the 0.2
			// second slide to y -1500.
			iTween.Stop(controller.menuBacker);
			iTween.MoveTo(controller.menuBacker, iTween.Hash("islocal", true, "position", new Vector3(0f, -1500f, 0f), "time", 0.2f, "easetype", iTween.EaseType.linear));
			// Remove runs at 0.25 seconds, after both the 0.2 second slide and the 0.1 second fade
			// have finished.
			Invoke("Remove", 0.25f);
		}
	}
	
	private void Remove(){
		// menuBacker is parked at y 1500 with its rotation and scale reset, then deactivated,
		// before this overlay destroys itself.
		controller.menuBacker.transform.localPosition = new Vector3(0f, 1500f, 0f);
		controller.menuBacker.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		controller.menuBacker.transform.localScale = Vector3.one;
		controller.menuBacker.SetActive(false);
		Destroy(gameObject);
	}
	
	public void PurchasePressed(){
		// A purchase needs the menu settled and IAP ready; otherwise the press does nothing, not
		// even a click.
		if(!menuMoving && NetworkManager.IAPReady){
			controller.FadeRGB();
			if(PlayerPrefs.GetInt("Sound", 0) == 0){
				controller.buttonClick.pitch = 1.5f;
				controller.buttonClick.Play();
			}
			switch(optionSelected){
			case 0:
                if(GoogleAnalytics.instance != null){
				    GoogleAnalytics.LogEvent("Presented", "IAP", "ShieldBundle");
                }
				FlurryAgent.Instance.logEvent("IAP | Presented");
                // The handlers are attached for each attempt, and each result handler removes all
                // three, so they hear only this one purchase's outcome.
                Unibiller.onPurchaseCompleteEvent += IAPPurchaseComplete;
                Unibiller.onPurchaseFailed += IAPPurchaseFailed;
                Unibiller.onPurchaseCancelled += IAPPurchaseCancelled;
                // optionSelected maps to Unibiller items 3, 45, 4 and 46, the same indices the
                // option handlers use for the price label.
                Unibiller.initiatePurchase(Unibiller.AllPurchasableItems[3]);
				break;
			case 1:
                if(GoogleAnalytics.instance != null){
				    GoogleAnalytics.LogEvent("Presented", "IAP", "ShieldBundleLarge");
                }
				FlurryAgent.Instance.logEvent("IAP | Presented");
                Unibiller.onPurchaseCompleteEvent += IAPPurchaseComplete;
                Unibiller.onPurchaseFailed += IAPPurchaseFailed;
                Unibiller.onPurchaseCancelled += IAPPurchaseCancelled;
                Unibiller.initiatePurchase(Unibiller.AllPurchasableItems[45]);
				break;
			case 2:
                if(GoogleAnalytics.instance != null){
				    GoogleAnalytics.LogEvent("Presented", "IAP", "TimeBundle");
                }
				FlurryAgent.Instance.logEvent("IAP | Presented");
                Unibiller.onPurchaseCompleteEvent += IAPPurchaseComplete;
                Unibiller.onPurchaseFailed += IAPPurchaseFailed;
                Unibiller.onPurchaseCancelled += IAPPurchaseCancelled;
                Unibiller.initiatePurchase(Unibiller.AllPurchasableItems[4]);
				break;
			case 3:
                if(GoogleAnalytics.instance != null){
				    GoogleAnalytics.LogEvent("Presented", "IAP", "TimeBundleLarge");
                }
				FlurryAgent.Instance.logEvent("IAP | Presented");
                Unibiller.onPurchaseCompleteEvent += IAPPurchaseComplete;
                Unibiller.onPurchaseFailed += IAPPurchaseFailed;
                Unibiller.onPurchaseCancelled += IAPPurchaseCancelled;
                Unibiller.initiatePurchase(Unibiller.AllPurchasableItems[46]);
				break;
			// Only 0 to 3 are ever assigned, so a value outside that range starts no purchase.
			default:
				break;
			}
		}
	}

    /// <summary>
    /// A failure sends no analytics; it only detaches the three handlers.
    /// </summary>
    private void IAPPurchaseFailed(PurchasableItem item){
        Unibiller.onPurchaseCompleteEvent -= IAPPurchaseComplete;
        Unibiller.onPurchaseFailed -= IAPPurchaseFailed;
        Unibiller.onPurchaseCancelled -= IAPPurchaseCancelled;
    }

    private void IAPPurchaseCancelled(PurchasableItem item){
        // The gp_ id and the plain id of each bundle log the same cancel label. An unknown id logs
        // nothing, but the handlers are still detached.
        switch(item.Id){
		    case "gp_shieldbundlex2":
            case "shieldbundlex2":
                if(GoogleAnalytics.instance != null){
			        GoogleAnalytics.LogEvent("Cancelled", "IAP", "ShieldBundle");
                }
                break;
		    case "gp_shieldbundlex12":
            case "shieldbundlex12":
                if(GoogleAnalytics.instance != null){
			        GoogleAnalytics.LogEvent("Cancelled", "IAP", "ShieldBundleLarge");
                }
                break;
		    case "gp_timebundlex2":
            case "timebundlex2":
                if(GoogleAnalytics.instance != null){
			        GoogleAnalytics.LogEvent("Cancelled", "IAP", "TimeBundle");
                }
                break;
		    case "gp_timebundlex12":
            case "timebundlex12":
                if(GoogleAnalytics.instance != null){
			        GoogleAnalytics.LogEvent("Cancelled", "IAP", "TimeBundleLarge");
                }
                break;
		    default:
			    break;
        }
        Unibiller.onPurchaseCompleteEvent -= IAPPurchaseComplete;
        Unibiller.onPurchaseFailed -= IAPPurchaseFailed;
        Unibiller.onPurchaseCancelled -= IAPPurchaseCancelled;
    }
	
	private void IAPPurchaseComplete(PurchaseEvent purchase){
		// The bought sound plays before the item id is examined, so it plays even for an id this
		// switch doesn't recognize.
		if((PlayerPrefs.GetInt("Sound", 0) == 0) && (controller.puManager.boughtSound != null)){
			controller.puManager.boughtSound.Play();
		}
		switch(purchase.PurchasedItem.Id){
		case "gp_shieldbundlex2":
        case "shieldbundlex2":
			NotificationManager.Create(LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Purchased"), "shieldpu");
			// Powerups are added before the receipt check, so both branches grant them.
			// OBJCPlugin.IsIAPLegit only decides whether Purchased with a transaction or Pirated
			// is logged. Small bundles add 2 and large ones add 12 to the stored count, which
			// defaults to 0.
			PlayerPrefs.SetInt("ShieldPowerups", PlayerPrefs.GetInt("ShieldPowerups", 0) + 2);
            if(OBJCPlugin.IsIAPLegit(purchase.Receipt)){
            	if(GoogleAnalytics.instance != null){
			        GoogleAnalytics.LogEvent("Purchased", "IAP", "ShieldBundle");
				    GoogleAnalytics.LogTransaction("ShieldPUBundle", 0.99f, "$", "In-Game", "shieldbundlex2", 1);
                }
				FlurryAgent.Instance.logEvent("IAP | ShieldBundle | Purchased");
            }
            else{
                if(GoogleAnalytics.instance != null){
			        GoogleAnalytics.LogEvent("Pirated", "IAP", "ShieldBundle");
                }
                FlurryAgent.Instance.logEvent("IAP | ShieldBundle | Pirated");
            }
            // The amount label is shown with the new total and the plus label is hidden. For
            // example, 3 stored plus a bundle of 2 displays 5.
            controller.puManager.shieldAmountLabel.gameObject.SetActive(true);
			controller.puManager.shieldAmountLabel.text = "" + PlayerPrefs.GetInt("ShieldPowerups");
            controller.puManager.shieldPlusLabel.SetActive(false);
			break;
		case "gp_shieldbundlex12":
        case "shieldbundlex12":
			NotificationManager.Create(LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Purchased"), "shieldpu");
			PlayerPrefs.SetInt("ShieldPowerups", PlayerPrefs.GetInt("ShieldPowerups", 0) + 12);
            if(OBJCPlugin.IsIAPLegit(purchase.Receipt)){
            	if(GoogleAnalytics.instance != null){
			        GoogleAnalytics.LogEvent("Purchased", "IAP", "ShieldBundleLarge");
				    GoogleAnalytics.LogTransaction("ShieldPUBundleLarge", 4.99f, "$", "In-Game", "shieldbundlex12", 1);
                }
				FlurryAgent.Instance.logEvent("IAP | ShieldBundleLarge | Purchased");
            }
            else{
                if(GoogleAnalytics.instance != null){
			        GoogleAnalytics.LogEvent("Pirated", "IAP", "ShieldBundleLarge");
                }
                FlurryAgent.Instance.logEvent("IAP | ShieldBundleLarge | Pirated");                
            }
            controller.puManager.shieldAmountLabel.gameObject.SetActive(true);
			controller.puManager.shieldAmountLabel.text = "" + PlayerPrefs.GetInt("ShieldPowerups");
            controller.puManager.shieldPlusLabel.SetActive(false);
			break;
		case "gp_timebundlex2":
        case "timebundlex2":
			NotificationManager.Create(LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Purchased"), "slowpu");
			PlayerPrefs.SetInt("TimePowerups", PlayerPrefs.GetInt("TimePowerups", 0) + 2);
            if(OBJCPlugin.IsIAPLegit(purchase.Receipt)){
            	if(GoogleAnalytics.instance != null){
			        GoogleAnalytics.LogEvent("Purchased", "IAP", "TimeBundle");
				    GoogleAnalytics.LogTransaction("TimePUBundle", 0.99f, "$", "In-Game", "timebundlex2", 1);
                }
				FlurryAgent.Instance.logEvent("IAP | TimeBundle | Purchased");
            }
            else{
                if(GoogleAnalytics.instance != null){
			        GoogleAnalytics.LogEvent("Pirated", "IAP", "TimeBundle");
                }
                FlurryAgent.Instance.logEvent("IAP | TimeBundle | Pirated");
            }
            controller.puManager.timeAmountLabel.gameObject.SetActive(true);
			controller.puManager.timeAmountLabel.text = "" + PlayerPrefs.GetInt("TimePowerups");
            controller.puManager.timePlusLabel.SetActive(false);
			break;
		case "gp_timebundlex12":
        case "timebundlex12":
			NotificationManager.Create(LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Purchased"), "slowpu");
			PlayerPrefs.SetInt("TimePowerups", PlayerPrefs.GetInt("TimePowerups", 0) + 12);
            if(OBJCPlugin.IsIAPLegit(purchase.Receipt)){
            	if(GoogleAnalytics.instance != null){
			        GoogleAnalytics.LogEvent("Purchased", "IAP", "TimeBundleLarge");
				    GoogleAnalytics.LogTransaction("TimePUBundleLarge", 4.99f, "$", "In-Game", "timebundlex12", 1);
                }
				FlurryAgent.Instance.logEvent("IAP | TimeBundleLarge | Purchased");
            }
            else{
                if(GoogleAnalytics.instance != null){
			        GoogleAnalytics.LogEvent("Pirated", "IAP", "TimeBundleLarge");
                }
				FlurryAgent.Instance.logEvent("IAP | TimeBundleLarge | Pirated");
            }
            controller.puManager.timeAmountLabel.gameObject.SetActive(true);
			controller.puManager.timeAmountLabel.text = "" + PlayerPrefs.GetInt("TimePowerups");
            controller.puManager.timePlusLabel.SetActive(false);
			break;
		default:
			break;
		}
        // Save runs for every result, including unknown ids, so the new counts are stored before
        // the handlers are detached.
        PlayerPrefs.Save();
        Unibiller.onPurchaseCompleteEvent -= IAPPurchaseComplete;
        Unibiller.onPurchaseFailed -= IAPPurchaseFailed;
        Unibiller.onPurchaseCancelled -= IAPPurchaseCancelled;
    }
}
