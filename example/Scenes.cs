// The host's part: builds the Menu and Game scenes (the objects and wiring that the scene files would hold)
// and registers the prefabs, as the engine would load them.
using UnityEngine;

public static class Scenes {
	public static void Load(string scene, string serverURL) {
		// Reset comes first because it empties the object list, the queues, the clock, the input
		// and the notifications, so a load never mixes with an earlier scene.
		Host.Reset();
		// For example, "Game:2" gives the level "Game" and sets LevelLoader.difficulty to "2"; any
		// name but "Menu" builds the game scene.
		string[] parts = scene.Split(':');
		Application.loadedLevelName = parts[0];
		if (parts.Length > 1) {
			LevelLoader.difficulty = parts[1];
		}
		// Prefabs are registered before any script wakes, so a Resources.Load in Awake or Start
		// finds them.
		RegisterPrefabs();
		Transform root = Make("UIRoot", null, 0f, 0f);
		// A scale of 2/Screen.height (2/1136) makes one UI unit one screen pixel measured from the
		// centre, as Camera.ScreenPointToRay assumes: a child at y 500 sits at world y 500 *
		// 2/1136 ≈ 0.88, which is where the ray for screen y 1068 starts.
		root.localScale = Vector3.one * (2f / Screen.height);
		Transform ui = Make("Camera", root, 0f, 0f);
		// The camera sits at the root's origin, so its rays start from the screen's centre.
		ui.gameObject.AddComponent<Camera>();
		ui.gameObject.AddComponent<UICamera>();
		Add<UIAnchor>("TopAnchor", ui).side = UIAnchor.Side.Top;
		Add<UIAnchor>("BottomAnchor", ui).side = UIAnchor.Side.Bottom;
		Add<NetworkManager>("NetworkManager", null).serverURL = serverURL;
		Add<GoogleAnalytics>("GoogleAnalytics", null);
		Add<LifeRegeneration>("LifeRegeneration", null);
		Add<LocalNotificationController>("LocalNotificationController", null);
		Add<ParticleSystem>("Particles", null).gameObject.AddComponent<ParticleColorChange>();
		if (parts[0] == "Menu") {
			BuildMenu(ui);
		}
		else {
			BuildGame(ui);
		}
		// All wiring is done before Wake, so each Awake and OnEnable already sees its fields set;
		// they run in the order the objects and components were created.
		Host.Wake();
	}

	private static void BuildMenu(Transform ui) {
		MenuController menu = Add<MenuController>("MenuController", ui);
		menu.menuTrans = Add<AudioSource>("MenuTrans", menu.transform);
		menu.buttonClick = Add<AudioSource>("ButtonClick", menu.transform);
		menu.chapterSelectBottomButtons = new GameObject[] { Make("BottomButton", ui, 0f, -500f).gameObject };
		menu.vipPanel = Make("VIPPanel", ui, 0f, 0f).gameObject;
		// VIPPanel starts inactive, and VIPPressed turns it on.
		menu.vipPanel.SetActive(false);
		menu.uBack = Make("DetailBackdrop", ui, 0f, 0f).gameObject;
		LifeMenuController life = LifeMenu(ui);
		// A y of -1000 lies beyond the half screen height of 568, so the life panel starts below
		// the view.
		life.transform.localPosition = new Vector3(0f, -1000f, 0f);
		// This replaces the field's default "Main"; the max-life panel built next starts active.
		menu.currentMenuShowing = "MaxLives";
		MaxLifePanel(ui, life.gameObject);

		TrailPanelController trails = Add<TrailPanelController>("TrailPanel", ui);
		trails.previewObject = Make("Preview", trails.transform, 0f, 200f).gameObject;
		trails.backButton = Make("BackButton", trails.transform, -250f, 450f).gameObject;
		TrailDetailController detail = Add<TrailDetailController>("TrailDetail", ui);
		detail.gameObject.AddComponent<UIPanel>();
		// The panel holds the detail so that DetailClosed can destroy its trail object and hide
		// it.
		trails.detail = detail;
		detail.titleLabel = Add<UILabel>("Title", detail.transform);
		detail.descLabel = Add<UILabel>("Description", detail.transform);
		detail.purchaseButton = Make("PurchaseButton", detail.transform, 0f, 0f).gameObject;
		detail.purchaseSprite = Add<UISprite>("ButtonSprite", detail.purchaseButton.transform);
		detail.purchaseLabel = Add<UILabel>("ButtonLabel", detail.purchaseButton.transform);
		detail.priceLabel = Add<UILabel>("Price", detail.purchaseButton.transform);
		detail.vipLogo = Make("VIPLogo", detail.purchaseButton.transform, 0f, 0f).gameObject;
		detail.fbLogo = Make("LoginLogo", detail.purchaseButton.transform, 0f, 0f).gameObject;
		detail.allPrice = Add<UILabel>("AllPrice", detail.transform);

		FriendProgressController friend = Add<FriendProgressController>("FriendMarker", ui);
		friend.profilePic = Add<UITexture>("Picture", friend.transform);
		friend.sprite = Add<UISprite>("Marker", friend.transform);
		// The marker starts fully transparent.
		friend.sprite.alpha = 0f;

		Transform arrow = Add<MenuArrow>("MenuArrow", ui).transform;
		arrow.localPosition = new Vector3(1000f, 0f, -300f);
		// The arrow is placed at x 1000, beyond the half width of 320, and turned 90 degrees about
		// z.
		arrow.localRotation = Quaternion.Euler(0f, 0f, 90f);
		UISprite source = Add<UISprite>("ColorSource", ui);
		source.color = new Color(1f, 0.5f, 0f);
		// The follower's MakeSpriteSameColor takes the orange ColorSource as its colour source.
		Add<UISprite>("ColorFollower", ui).gameObject.AddComponent<MakeSpriteSameColor>().colorFromThisObject = source;
	}

	private static void BuildGame(Transform ui) {
		SummaryController summary = Add<SummaryController>("SummaryController", ui);
		summary.buttonClick = Add<AudioSource>("ButtonClick", summary.transform);
		summary.pauseSprite = Add<UISprite>("PauseSprite", ui);
		summary.pauseButton = Make("PauseButton", ui, 280f, 500f).gameObject;
		// BoardPanel carries a UIPanel because OpenStore sets that panel's alpha to 0.
		summary.boardPanel = Add<UIPanel>("BoardPanel", ui).gameObject;
		summary.lifePanel = Make("HUDLives", ui, -250f, 500f).gameObject;
		summary.zoomButton = Make("ZoomButton", ui, 250f, -500f).gameObject;
		// MenuBacker waits inactive at y 1500, off screen; OpenStore turns it on at the origin and
		// gives the store its parent, the UI camera.
		summary.menuBacker = Make("MenuBacker", ui, 0f, 1500f).gameObject;
		summary.menuBacker.SetActive(false);
		summary.flashSprite = Add<UISprite>("Flash", ui);
		summary.flashSprite.alpha = 0f;
		PowerupManager powerups = Add<PowerupManager>("PowerupManager", ui);
		summary.puManager = powerups;
		powerups.boughtSound = Add<AudioSource>("BoughtSound", powerups.transform);
		powerups.shieldAmountLabel = Add<UILabel>("ShieldAmount", powerups.transform);
		// Both amount labels start hidden.
		powerups.shieldAmountLabel.gameObject.SetActive(false);
		powerups.timeAmountLabel = Add<UILabel>("TimeAmount", powerups.transform);
		powerups.timeAmountLabel.gameObject.SetActive(false);
		powerups.shieldPlusLabel = Make("ShieldPlus", powerups.transform, -100f, 0f).gameObject;
		powerups.timePlusLabel = Make("TimePlus", powerups.transform, 100f, 0f).gameObject;

		Add<StartPress>("StartButton", ui);
		// The host never raises OnTriggerEnter on its own; the action "Wall.OnTriggerEnter" sends
		// it with a null Collider.
		Add<DeathCollide>("Wall", null).gameObject.AddComponent<Collider>();
		// Scripts find these two objects by the tags "Start" and "Char"; with no parent, their
		// positions are world units, not pixels.
		Make("StartPoint", null, -2f, -3f).gameObject.tag = "Start";
		Make("Character", null, 1f, 2f).gameObject.tag = "Char";
		Transform map = Add<MiniMapCameraFollow>("MiniMap", null).transform;
		map.gameObject.AddComponent<Camera>();
		// The minimap camera stands at z -10, in front of the z = 0 plane.
		map.localPosition = new Vector3(0f, 0f, -10f);

		LifeMenuController life = LifeMenu(ui);
		// In the game the max-life panel is a child of the life panel, so ClosePressed hides both;
		// in the menu the two are siblings.
		MaxLifePanel(life.transform, life.gameObject);
	}

	private static LifeMenuController LifeMenu(Transform parent) {
		LifeMenuController life = Add<LifeMenuController>("LifePanel", parent);
		life.noti = Make("Noti", life.transform, 0f, 0f).gameObject;
		life.V4VCButton = Make("V4VCButton", life.transform, 0f, 0f).gameObject;
		life.vipButton = Make("VIPButton", life.transform, 0f, 0f).gameObject;
		return life;
	}

	private static void MaxLifePanel(Transform parent, GameObject lifePanel) {
		MaxLifePanelController max = Add<MaxLifePanelController>("MaxLifePanel", parent);
		max.lifePanel = lifePanel;
		// The label sits on its own CurrentMax object, 100 above the panel's centre.
		max.currentMaxLabel = Add<UILabel>("CurrentMaxLabel", Make("CurrentMax", max.transform, 0f, 100f));
		max.purchaseButton = Make("PurchaseButton", max.transform, -130f, -300f).gameObject;
		max.purchaseLabel = Add<UILabel>("PurchaseLabel", max.purchaseButton.transform);
		max.priceLabel = Add<UILabel>("PriceLabel", max.purchaseButton.transform);
		max.closeButton = Make("CloseButton", max.transform, 130f, -300f).gameObject;
		max.selectionObject = Make("Selection", max.transform, 0f, -90f).gameObject;
	}

	private static void RegisterPrefabs() {
		// Each prefab is a builder: every Instantiate runs it again and returns a new copy, which
		// starts at alpha 0.
		Resources.Register("Prefabs/NotificationPanel", () => {
			NotificationInitializer notice = Add<NotificationInitializer>("NotificationPanel", null);
			notice.gameObject.AddComponent<UIPanel>().alpha = 0f;
			notice.label = Add<UILabel>("Title", notice.transform);
			notice.sprite = Add<UISprite>("Icon", notice.transform);
			notice.coll = Make("Coll", notice.transform, 0f, 0f).gameObject;
			notice.cheerSound = Add<AudioSource>("Cheer", notice.transform);
			notice.yaySound = Add<AudioSource>("Yay", notice.transform);
			return notice.gameObject;
		});
		Resources.Register("Prefabs/PowerupStore", () => {
			PowerupPurchaseManager store = Add<PowerupPurchaseManager>("PowerupStore", null);
			store.gameObject.AddComponent<UIPanel>().alpha = 0f;
			store.priceLabel = Add<UILabel>("StorePrice", store.transform);
			store.purchaseLabel = Add<UILabel>("StorePurchase", store.transform);
			store.shieldPercLabel = Add<UILabel>("ShieldPercLabel", store.transform);
			store.timePercLabel = Add<UILabel>("TimePercLabel", store.transform);
			store.selector = Make("Selector", store.transform, 0f, 0f).gameObject;
			store.purchaseButton = Make("PurchaseButton", store.transform, 0f, 0f).gameObject;
			store.closeButton = Make("CloseButton", store.transform, 0f, 0f).gameObject;
			return store.gameObject;
		});
		for (int i = 0; i <= 28; i++) {
			// name is declared inside the loop, so each builder keeps its own "Trail0" to
			// "Trail28"; a builder that captured the shared loop variable i would see 29 when
			// called later.
			string name = "Trail" + i;
			// The trails' art is missing: each is a blank particle system.
			Resources.Register("Trails/" + i, () => Add<ParticleSystem>(name, null).gameObject);
		}
	}

	private static Transform Make(string name, Transform parent, float x, float y) {
		GameObject go = new GameObject(name);
		// The position is local, in the parent's units, and z is always 0.
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go.transform;
	}

	private static T Add<T>(string name, Transform parent) where T : Component, new() {
		// The component takes the object's name, as every component made by AddComponent does.
		return Make(name, parent, 0f, 0f).gameObject.AddComponent<T>();
	}
}
