/*
 * Drives the panel that sells a raise of Constants.MaxLives by 10 or 60 through Unibiller. Start
 * and Update fill the purchase and price labels from store state and start store setup when it
 * isn't ready. Pressed10 and Pressed60 move the selection marker, which decides between store
 * items 0 and 38. PurchasePressed subscribes three Unibiller result handlers and starts the
 * purchase, and each handler unsubscribes all three, so every attempt subscribes afresh. A
 * completed purchase raises and stores the max, logs analytics and passes the value to
 * NetworkManager.SaveUserInfo. Closing slides the panel away in the Menu scene and defers to
 * LifeMenuController elsewhere.
 */
using System;
using UnityEngine;

public class MaxLifePanelController : MonoBehaviour
{
	private void Start()
	{
		// Other members read controller only after confirming the Menu scene, and SwitchButtons is
		// scheduled only from that path.
		this.controller = (MenuController)UnityEngine.Object.FindObjectOfType(typeof(MenuController));
		this.currentMaxLabel.text = Constants.MaxLives.ToString("N0");
		// No connection takes precedence over store state. When the store is ready, updateText is
		// set so Update leaves the labels alone. Otherwise the loading text stays until Update
		// sees IAPReady.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			this.purchaseLabel.text = LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Unavailable");
			this.priceLabel.text = "???";
		}
		else if (NetworkManager.IAPReady)
		{
			this.updateText = true;
			this.purchaseLabel.text = LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Purchase");
			// The starting price is item 0's, which matches selected10's default of true.
			this.priceLabel.text = string.Empty + Unibiller.AllPurchasableItems[0].localizedPriceString;
		}
		else
		{
			this.updateText = false;
			if (!NetworkManager.IAPReady && NetworkManager.Instance != null)
			{
				// Starts store setup; Update swaps in the price once NetworkManager.IAPReady turns
				// true.
				NetworkManager.Instance.InitIAP();
			}
			this.purchaseLabel.text = LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Loading");
			this.priceLabel.text = "...";
		}
	}

	private void OnEnable()
	{
		// Refreshes the shown max each time the panel is enabled, since a purchase may have raised
		// it.
		this.currentMaxLabel.text = Constants.MaxLives.ToString("N0");
	}

	private void Update()
	{
		// Escape, which Unity also reports for the Android back button, closes the panel.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			this.CloseMaxLifePressed();
		}
		// A one-time swap from loading text to item 0's price when the store becomes ready.
		if (NetworkManager.IAPReady && !this.updateText)
		{
			this.updateText = true;
			this.purchaseLabel.text = LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Purchase");
			this.priceLabel.text = string.Empty + Unibiller.AllPurchasableItems[0].localizedPriceString;
		}
	}

	/// <summary>
	/// A failure only detaches the handlers; nothing is logged or changed.
	/// </summary>
	private void IAPPurchaseFailed(PurchasableItem item)
	{
		Unibiller.onPurchaseCompleteEvent -= this.IAPPurchaseComplete;
		Unibiller.onPurchaseFailed -= this.IAPPurchaseFailed;
		Unibiller.onPurchaseCancelled -= this.IAPPurchaseCancelled;
	}

	private void IAPPurchaseCancelled(PurchasableItem item)
	{
		// The gp_-prefixed and unprefixed ids are handled alike; only the 10-life cancel event is
		// split by scene.
		switch (item.Id)
		{
		case "gp_increasemaxlives":
		case "increasemaxlives":
			if (Application.loadedLevelName == "Menu")
			{
				if (GoogleAnalytics.instance != null)
				{
					GoogleAnalytics.LogEvent("Cancelled", "IAP", "IncreaseMaxLivesMenu");
				}
			}
			else if (GoogleAnalytics.instance != null)
			{
				GoogleAnalytics.LogEvent("Cancelled", "IAP", "IncreaseMaxLivesGame");
			}
			break;
		case "gp_increasemaxliveslarge":
		case "increasemaxliveslarge":
			if (GoogleAnalytics.instance != null)
			{
				GoogleAnalytics.LogEvent("Cancelled", "IAP", "IncreaseMaxLivesLarge");
			}
			break;
		}
		Unibiller.onPurchaseCompleteEvent -= this.IAPPurchaseComplete;
		Unibiller.onPurchaseFailed -= this.IAPPurchaseFailed;
		Unibiller.onPurchaseCancelled -= this.IAPPurchaseCancelled;
	}

	private void IAPPurchaseComplete(PurchaseEvent purchase)
	{
		// The sound plays only with sound on (Sound pref 0), in Menu, with the max-lives menu
		// showing. The && order keeps controller from being read outside Menu.
		if (PlayerPrefs.GetInt("Sound", 0) == 0 && Application.loadedLevelName == "Menu" && this.controller.menuTrans != null && this.controller.currentMenuShowing == "MaxLives")
		{
			this.controller.menuTrans.Play();
		}
		switch (purchase.PurchasedItem.Id)
		{
		case "gp_increasemaxlives":
		case "increasemaxlives":
			// The new max builds on the current one, so purchases stack: 5 becomes 15, then 25.
			// The pref is read back into Constants so both agree.
			PlayerPrefs.SetInt("MaxLives", Constants.MaxLives + 10);
			Constants.MaxLives = PlayerPrefs.GetInt("MaxLives");
			// The max is already raised here; OBJCPlugin.IsIAPLegit only chooses which analytics
			// events are logged.
			if (OBJCPlugin.IsIAPLegit(purchase.Receipt))
			{
				if (Application.loadedLevelName == "Menu")
				{
					if (GoogleAnalytics.instance != null)
					{
						GoogleAnalytics.LogEvent("Purchased", "IAP", "IncreaseMaxLivesMenu");
						GoogleAnalytics.LogTransaction("IncreaseMaxLives", 1.99f, "$", "Menu", "increasemaxlives", 1);
					}
				}
				else if (GoogleAnalytics.instance != null)
				{
					GoogleAnalytics.LogEvent("Purchased", "IAP", "IncreaseMaxLivesGame");
					GoogleAnalytics.LogTransaction("IncreaseMaxLives", 1.99f, "$", "Game", "increasemaxlives", 1);
				}
				FlurryAgent.Instance.logEvent("IAP | IncreaseMaxLives | Purchased");
			}
			else
			{
				if (Application.loadedLevelName == "Menu")
				{
					if (GoogleAnalytics.instance != null)
					{
						GoogleAnalytics.LogEvent("Pirated", "IAP", "IncreaseMaxLivesMenu");
					}
				}
				else if (GoogleAnalytics.instance != null)
				{
					GoogleAnalytics.LogEvent("Pirated", "IAP", "IncreaseMaxLivesGame");
				}
				FlurryAgent.Instance.logEvent("IAP | IncreaseMaxLives | Pirated");
			}
			this.currentMaxLabel.text = Constants.MaxLives.ToString("N0");
			NotificationManager.Create(LocalizationController.Instance().LocalizedString("LOC_KEY_Life_Max"), "maxlife", false);
			// The stored max is sent as a string, with the coroutine running on this component.
			base.StartCoroutine(NetworkManager.Instance.SaveUserInfo("maxLives", PlayerPrefs.GetInt("MaxLives", Constants.MaxLives).ToString()));
			break;
		case "gp_increasemaxliveslarge":
		case "increasemaxliveslarge":
			// The large product adds 60 instead of 10 and otherwise repeats the same steps.
			PlayerPrefs.SetInt("MaxLives", Constants.MaxLives + 60);
			Constants.MaxLives = PlayerPrefs.GetInt("MaxLives");
			if (OBJCPlugin.IsIAPLegit(purchase.Receipt))
			{
				if (Application.loadedLevelName == "Menu")
				{
					if (GoogleAnalytics.instance != null)
					{
						GoogleAnalytics.LogEvent("Purchased", "IAP", "IncreaseMaxLivesLargeMenu");
						GoogleAnalytics.LogTransaction("IncreaseMaxLivesLarge", 9.99f, "$", "Menu", "increasemaxliveslarge", 1);
					}
				}
				else if (GoogleAnalytics.instance != null)
				{
					GoogleAnalytics.LogEvent("Purchased", "IAP", "IncreaseMaxLivesLargeGame");
					GoogleAnalytics.LogTransaction("IncreaseMaxLivesLarge", 9.99f, "$", "Game", "increasemaxliveslarge", 1);
				}
				FlurryAgent.Instance.logEvent("IAP | IncreaseMaxLivesLarge | Purchased");
			}
			else
			{
				if (Application.loadedLevelName == "Menu")
				{
					if (GoogleAnalytics.instance != null)
					{
						GoogleAnalytics.LogEvent("Pirated", "IAP", "IncreaseMaxLivesLargeMenu");
					}
				}
				else if (GoogleAnalytics.instance != null)
				{
					GoogleAnalytics.LogEvent("Pirated", "IAP", "IncreaseMaxLivesLargeGame");
				}
				FlurryAgent.Instance.logEvent("IAP | IncreaseMaxLivesLarge | Pirated");
			}
			this.currentMaxLabel.text = Constants.MaxLives.ToString("N0");
			NotificationManager.Create(LocalizationController.Instance().LocalizedString("LOC_KEY_Life_Max"), "maxlife", false);
			base.StartCoroutine(NetworkManager.Instance.SaveUserInfo("maxLives", PlayerPrefs.GetInt("MaxLives", Constants.MaxLives).ToString()));
			break;
		}
		// Detaching pairs with the subscription in PurchasePressed, so handlers don't pile up
		// across purchases.
		Unibiller.onPurchaseCompleteEvent -= this.IAPPurchaseComplete;
		Unibiller.onPurchaseFailed -= this.IAPPurchaseFailed;
		Unibiller.onPurchaseCancelled -= this.IAPPurchaseCancelled;
	}

	public void CloseMaxLifePressed()
	{
		// In Menu, presses are ignored while another menu move runs. Otherwise menuMoving is set,
		// this panel slides up to y 1000 and the life panel slides to the origin, both over 0.8 s.
		// SwitchButtons runs after the same 0.8 s, clears menuMoving and restores the life menu
		// buttons.
		if (Application.loadedLevelName == "Menu")
		{
			if (!MenuController.menuMoving)
			{
				MenuController.menuMoving = true;
				this.controller.currentMenuShowing = "Life";
				if (PlayerPrefs.GetInt("Sound", 0) == 0)
				{
					this.controller.buttonClick.pitch = 1.2f;
					this.controller.buttonClick.Play();
				}
				this.purchaseButton.SetActive(false);
				this.currentMaxLabel.transform.parent.gameObject.SetActive(false);
				if (GoogleAnalytics.instance != null)
				{
					GoogleAnalytics.LogScreen("LifeMenu");
				}
				// Stopping any running tween first keeps an earlier move from fighting the new
				// one.
				iTween.Stop(base.gameObject);
				iTween.MoveTo(base.gameObject, iTween.Hash(new object[]
				{
					"islocal",
					true,
					"position",
					new Vector3(0f, 1000f, 0f),
					"easetype",
					iTween.EaseType.easeOutExpo,
					"time",
					0.8f
				}));
				iTween.Stop(this.lifePanel);
				iTween.MoveTo(this.lifePanel, iTween.Hash(new object[]
				{
					"islocal",
					true,
					"position",
					Vector3.zero,
					"easetype",
					iTween.EaseType.easeOutExpo,
					"time",
					0.8f
				}));
				base.Invoke("SwitchButtons", 0.8f);
			}
		}
		else
		{
			// Outside Menu, the life menu's own close handles dismissal.
			this.lifePanel.GetComponent<LifeMenuController>().ClosePressed();
		}
	}

	public void Pressed10()
	{
		// Acts only when the selection actually changes and no menu is moving. The marker at y -90
		// marks the 10 option and y -190 the 60 option.
		if (!this.selected10 && !MenuController.menuMoving)
		{
			this.selected10 = true;
			this.selectionObject.transform.localPosition = new Vector3(0f, -90f, 0f);
			if (NetworkManager.IAPReady)
			{
				this.updateText = true;
				this.purchaseLabel.text = LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Purchase");
				this.priceLabel.text = string.Empty + Unibiller.AllPurchasableItems[0].localizedPriceString;
			}
		}
	}

	public void Pressed60()
	{
		if (this.selected10 && !MenuController.menuMoving)
		{
			this.selected10 = false;
			this.selectionObject.transform.localPosition = new Vector3(0f, -190f, 0f);
			if (NetworkManager.IAPReady)
			{
				this.updateText = true;
				this.purchaseLabel.text = LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_Purchase");
				// Item 38 is the one both priced here and bought in PurchasePressed for the 60
				// option.
				this.priceLabel.text = string.Empty + Unibiller.AllPurchasableItems[38].localizedPriceString;
			}
		}
	}

	private void SwitchButtons()
	{
		MenuController.menuMoving = false;
		this.controller.chapterSelectBottomButtons[0].SetActive(true);
		this.lifePanel.GetComponent<LifeMenuController>().noti.SetActive(false);
		this.lifePanel.GetComponent<LifeMenuController>().V4VCButton.SetActive(true);
		// The VIP button comes back only while the VIP pref is 0.
		if (PlayerPrefs.GetInt("VIP", 0) == 0)
		{
			this.lifePanel.GetComponent<LifeMenuController>().vipButton.SetActive(true);
		}
		this.closeButton.SetActive(false);
	}

	public void PurchasePressed()
	{
		if (PlayerPrefs.GetInt("Sound", 0) == 0 && Application.loadedLevelName == "Menu")
		{
			this.controller.buttonClick.pitch = 1.5f;
			this.controller.buttonClick.Play();
		}
		// When the store isn't ready, a press only plays the click sound.
		if (NetworkManager.IAPReady)
		{
			if (Application.loadedLevelName == "Menu")
			{
				if (GoogleAnalytics.instance != null)
				{
					GoogleAnalytics.LogEvent("Presented", "IAP", "IncreaseMaxLivesMenu");
				}
			}
			else if (GoogleAnalytics.instance != null)
			{
				GoogleAnalytics.LogEvent("Presented", "IAP", "IncreaseMaxLivesGame");
			}
			FlurryAgent.Instance.logEvent("IAP | Presented");
			// The handlers are added on every press with the store ready and removed only when a
			// result arrives.
			Unibiller.onPurchaseCompleteEvent += this.IAPPurchaseComplete;
			Unibiller.onPurchaseFailed += this.IAPPurchaseFailed;
			Unibiller.onPurchaseCancelled += this.IAPPurchaseCancelled;
			// selected10 chooses item 0; otherwise item 38 is bought.
			if (this.selected10)
			{
				Unibiller.initiatePurchase(Unibiller.AllPurchasableItems[0]);
			}
			else
			{
				Unibiller.initiatePurchase(Unibiller.AllPurchasableItems[38]);
			}
		}
	}

	public GameObject lifePanel;

	public UILabel currentMaxLabel;

	public UILabel purchaseLabel;

	public UILabel priceLabel;

	public GameObject purchaseButton;

	private MenuController controller;

	/// <summary>
	/// True once the labels show a price, which stops Update from rewriting them.
	/// </summary>
	private bool updateText;

	public GameObject closeButton;

	public GameObject selectionObject;

	/// <summary>
	/// True while the 10-life option is selected; it starts that way.
	/// </summary>
	public bool selected10 = true;
}
