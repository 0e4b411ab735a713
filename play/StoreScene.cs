// The "store" scene: the objects the game's store scene holds and the fields its code reads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class StoreScene
{
	// Layers: 2 furniture bodies (not touched), 5 the interface, 26 the ground, 27 selectable parts, 30 notes.
	public const int BodyLayer = 2, UiLayer = 5, GroundLayer = 26, NoteLayer = 30;
	/// <summary>
	/// The interface root is placed 500 units above the world, and Btn and Place lay out their grid
	/// around this point.
	/// </summary>
	static readonly Vector3 UiOrigin = new Vector3(0, 500, 0);
	/// <summary>
	/// The next free cell of the 26-column interface grid. Btn and Place share it, and Build resets
	/// it to 0.
	/// </summary>
	static int _slot;
	/// <summary>
	/// These fields are set during Build and read by the builders: _tmpl before any template, _gv
	/// by BuildHud before GvBtn uses it, _dialogs before Panel, and _ui before the inventory and
	/// staff book.
	/// </summary>
	static Transform _ui, _dialogs, _tmpl;
	static GameView _gv;

	// A touchable interface object: a box and a screen place of its own in the UI camera's view.
	static T Btn<T>(string name, Transform parent, Action<T> set = null) where T : Component
	{
		// Each button takes the next cell: slot i goes to x = -12.5 + i % 26 and y = 9.5 - i / 26
		// around UiOrigin, so slot 27 lands at (-11.5, 8.5). With size 10 the UI camera shows 20
		// units of height. The 25-unit span of the columns fits on screens at least 1.25 times as
		// wide as tall, and the 0.8 boxes leave 0.2 gaps, so a tap at a cell centre hits one
		// button.
		T c = Wire.Add<T>(name, parent);
		c.gameObject.AddComponent<MeshRenderer>();
		c.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.2f);
		int i = _slot++;
		// z follows the parent's, so each container's buttons share its depth.
		c.transform.position = new Vector3(UiOrigin.x - 12.5f + i % 26, UiOrigin.y + 9.5f - i / 26, parent.position.z);
		set?.Invoke(c);
		return c;
	}

	static TextMesh Text(string name, Transform parent, string text = "")
	{
		// Texts start empty, and Commands.Show leaves them out of its listing until something
		// writes one.
		TextMesh t = Wire.Add<TextMesh>(name, parent);
		t.text = text;
		return t;
	}

	static GameObject Off(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	// Gives the null object fields of c new children of under (default: c's own object).
	static T Fill<T>(T c, Transform under = null, int depth = 0) where T : Component
	{
		Wire.Fill(c, depth, under);
		return c;
	}

	// Shown where it was built; hidden above the screen; scaled in to full size on a 4:3 screen.
	static TweenElement Tw(GameObject main)
	{
		// Worked: s = max(1, 1.5 / aspect) gives 1.125 on 4:3 (1.5 / 1.333) and 1 on 16:9, where
		// 1.5 / 1.778 falls below 1. The hide position is 30 units up, further than the UI
		// camera's 10-unit half height reaches.
		Vector3 p = main.transform.localPosition;
		float s = Mathf.Max(1f, 1.5f / ((float)Screen.width / Screen.height));
		return new TweenElement {
			mainObject = main, displayPosition = p, hidePosition = p + new Vector3(0, 30, 0), tweenType = TweenType.MoveDisplay,
			scaleOrgSize = new Vector3(s, s, 1), scaleMinSize = new Vector3(0.01f, 0.01f, 1), transitionTime = 0.3f
		};
	}

	static GameObject Template<T>(string name, Action<T> set = null) where T : Component
	{
		// Templates sit under the Templates root with no grid cell and no collider unless set adds
		// one. Callers get the object, not the component.
		T c = Wire.Add<T>(name, _tmpl);
		set?.Invoke(c);
		return c.gameObject;
	}

	static GameObject TutorPointer(string name)
	{
		return Template<TutorIcon>(name, Tutor);
	}

	static void Tutor(TutorIcon t)
	{
		// The text lives inside TextBox, so showing or hiding the box carries the text with it.
		t.tutorTextBox = Wire.Obj("TextBox", t.transform);
		t.tutorText = Text("Text", t.tutorTextBox.transform);
		t.wordWrapLeght = 40;
	}

	static GameObject GvBtn(string name, Transform parent, GameViewBtnType type)
	{
		// Reads _gv, so it is valid only once BuildHud has set it.
		return Btn<GameViewBtn>(name, parent, b => { b.gameView = _gv; b.gameViewBtnType = type; }).gameObject;
	}

	// A dialog: the panel object (registers itself in Awake) and its hidden content with the
	// texts and buttons. Buttons: Close (Quit), SClose (ScaleQuit), Buy (BuyPremiumCoins), Yes, No.
	static GameDialogPanel Panel(GameDialogPanelType t, string buttons = "Close", bool info = true)
	{
		string n = t.ToString();
		GameDialogPanel p = Wire.Add<GameDialogPanel>(n, _dialogs);
		p.panelType = t;
		p.dialogInfo = new DialogInfo();
		// The content starts hidden, and the tween moves and scales it; Commands.Show reports the
		// dialog as open only while this content is active.
		p.contentContainer = Off(Wire.Obj("Content", p.transform));
		p.tweenElement = Tw(p.contentContainer);
		Transform c = p.contentContainer.transform;
		p.dialogBg = Wire.Add<MeshRenderer>("Bg", c);
		// Behind the dialog's buttons, over everything else on the screen: blocks touches while open.
		GameObject blocker = p.tweenElement.backgroundBlocker = Wire.Add<MeshRenderer>("Blocker", c).gameObject;
		blocker.AddComponent<BoxCollider>().size = Vector3.zero;
		blocker.transform.localPosition = new Vector3(0, 0, 0.5f);
		blocker.transform.localScale = new Vector3(30, 22, 1);
		if (info) {
			GameDialogInfo gi = Wire.Add<GameDialogInfo>("Info", c);
			gi.description1 = Text("Text1", gi.transform);
			gi.description2 = Text("Text2", gi.transform);
		}
		// Each word becomes a button: Close, SClose and Buy map to Quit, ScaleQuit and
		// BuyPremiumCoins. Any other word must name a ManageType member, such as Yes or No, or
		// Enum.Parse throws; an empty string adds no buttons.
		foreach (string b in buttons.Split(' ', StringSplitOptions.RemoveEmptyEntries)) {
			GameDialogPanel_Button.ManageType m = b == "Close" ? GameDialogPanel_Button.ManageType.Quit
				: b == "SClose" ? GameDialogPanel_Button.ManageType.ScaleQuit
				: b == "Buy" ? GameDialogPanel_Button.ManageType.BuyPremiumCoins
				: (GameDialogPanel_Button.ManageType)Enum.Parse(typeof(GameDialogPanel_Button.ManageType), b);
			// A button is named after its panel type plus its word, with SClose written as Close,
			// so "LevelUpDialogClose" is tapped the same way whatever its manage type.
			Btn<GameDialogPanel_Button>(n + (b == "SClose" ? "Close" : b), c, x => { x.belongedPanel = p; x.manageType = m; });
		}
		return p;
	}

	static Transform C(GameDialogPanel p) { return p.contentContainer.transform; }

	public static void Build()
	{
		// A rebuild starts the grid at slot 0 again and empties Wire.Shared, which Sys then fills
		// with this scene's systems.
		_slot = 0;
		Wire.Shared.Clear();
		// Templates are parked under a root of their own, apart from the interface and the world.
		_tmpl = Wire.Obj("Templates").transform;

		// Sound first: GameController.Awake starts the music.
		GameObject audio = Wire.Obj("AudioController");
		AudioController ac = audio.AddComponent<AudioController>();
		// Four music clips and 24 effect clips, named by index.
		ac.BGMs = Enumerable.Range(0, 4).Select(i => new AudioClip { name = "bgm" + i }).ToArray();
		ac.SFXs = Enumerable.Range(0, 24).Select(i => new AudioClip { name = "sfx" + i }).ToArray();
		ac.as_BGM = audio.AddComponent<AudioSource>();
		ac.as_BGM.loop = true;

		// The interface root is on layer 5, the only layer the UI camera draws and one that the
		// facility camera and its finger manager leave out.
		GameObject ui = Wire.Obj("UI", null, UiLayer);
		_ui = ui.transform;
		_ui.position = UiOrigin;
		GameObject systems = Wire.Obj("Systems");
		GameObject world = Wire.Obj("World");
		Sys<StaffManager>(systems);
		// The staff and tutorial systems come first under Systems; the tutorial system is kept for
		// the sales-tutorial buttons.
		TutorSystem tutorSystem = Sys<TutorSystem>(systems);

		// ---------- cameras ----------
		Camera uiCam = Wire.Add<Camera>("UICamera", _ui);
		uiCam.orthographic = true;
		uiCam.orthographicSize = 10;
		// Depth 1 puts it above the note camera's 0.5. Since it alone draws layer 5, CameraFor
		// returns it for every interface button.
		uiCam.depth = 1;
		uiCam.cullingMask = 1 << UiLayer;
		// Placed 50 units from UiOrigin along -z.
		uiCam.transform.localPosition = new Vector3(0, 0, -50);
		FingerManager fmUi = uiCam.gameObject.AddComponent<FingerManager>();

		Transform pivot = Wire.Obj("CamPivot", world.transform).transform;
		// The orbit pivot is the centre of the ground and of the pan bounds.
		pivot.position = new Vector3(3.5f, 0, 4.5f);
		Camera cam = Wire.Add<Camera>("FacilityCamera", world.transform);
		cam.tag = "MainCamera";
		cam.orthographic = true;
		cam.orthographicSize = 6;
		// The facility camera draws every layer but the interface's, notes included.
		cam.cullingMask = ~(1 << UiLayer);
		cam.transform.eulerAngles = new Vector3(30, 225, 0);
		// Tilted 30 degrees down with a yaw of 225, then set 20 units back along its view from the
		// pivot, so it looks at the pivot from the distance orbit.distance starts with.
		cam.transform.position = pivot.position + cam.transform.rotation * new Vector3(0, 0, -20);
		TouchOrbitControl toc = cam.gameObject.AddComponent<TouchOrbitControl>();
		toc.isDependentOnFingerManagerSys = true;
		toc.modeWithTouchCount = new[] { TouchOrbitControl.ManiputeMode.Pan, TouchOrbitControl.ManiputeMode.Zoom, TouchOrbitControl.ManiputeMode.Rotate };
		TouchOrbit orbit = cam.gameObject.AddComponent<TouchOrbit>();
		orbit.target = pivot;
		orbit.toc = toc;
		orbit.distance = 20;
		orbit.maxDistance = 30;
		// The orthographic zoom starts at 6, the camera's size, and stays within 2 to 9.
		orbit.distance_orthographic = 6;
		orbit.minDistance_orthographic = 2;
		orbit.maxDistance_orthographic = 9;
		orbit.zoomSensitivity = 10;
		orbit.minOffset = new Vector2(-60, -60);
		orbit.maxOffset = new Vector2(40, 40);
		orbit.xMinLimit = -720;
		orbit.xMaxLimit = 720;
		orbit.yMinLimit = 10;
		orbit.yMaxLimit = 80;
		orbit.rotateSpeed = 10;
		orbit.lockXRotation = orbit.lockYRotation = true;
		FingerManager fmFacility = cam.gameObject.AddComponent<FingerManager>();
		// Taps on the store ignore layer 5 (32), furniture bodies on layer 2 (4) and notes on
		// layer 30 (1073741824). The mask is the complement of their sum, 1073741860, which leaves
		// the ground (26) and the selectable parts (27) in it.
		fmFacility.layerMask = ~((1 << UiLayer) | (1 << BodyLayer) | (1 << NoteLayer));
		fmFacility.systemStatus = 1;
		// As a child of the facility camera it moves with it, and it draws notes only, at depth
		// 0.5.
		Camera noteCam = Wire.Add<Camera>("NoteCamera", cam.transform);
		noteCam.orthographic = true;
		noteCam.orthographicSize = 6;
		noteCam.depth = 0.5f;
		noteCam.cullingMask = 1 << NoteLayer;
		CameraManager cm = Wire.Add<CameraManager>("CameraManager", systems.transform);
		// Main and Pickable both name the facility camera.
		cm.cameraUnits = new[] {
			new CameraManager.CameraUnit { camType = CameraType.Main, cam = cam },
			new CameraManager.CameraUnit { camType = CameraType.FaceCamUIs_NonScaled, cam = noteCam },
			new CameraManager.CameraUnit { camType = CameraType.FaceCamUI, cam = uiCam },
			new CameraManager.CameraUnit { camType = CameraType.Pickable, cam = cam },
		};

		GameObject ground = Wire.Obj("Ground", world.transform, GroundLayer);
		// A centre at y -0.05 and a thickness of 0.1 put the ground's top at y 0, where furniture
		// bodies stand.
		ground.transform.position = new Vector3(3.5f, -0.05f, 4.5f);
		ground.AddComponent<BoxCollider>().size = new Vector3(80, 0.1f, 80);
		TouchLocalMovement pan = ground.AddComponent<TouchLocalMovement>();
		pan.isDependentOnFingerManagerSys = true;
		// pan handles drags on the ground and is also the orbit's pan agent, moving the same pivot
		// the orbit circles.
		pan.mirrorMovement = true;
		pan.target = pivot;
		// The pivot may pan within a 30 by 30 square around the store centre: x from -11.5 to
		// 18.5, z from -10.5 to 19.5.
		pan.bounds = new Bounds(new Vector3(3.5f, 0, 4.5f), new Vector3(30, 0, 30));
		orbit.cameraPanAgent = pan;
		// The audio listener rides the pivot, so what is heard follows the panned view.
		Wire.Add<CamListenerController>("Listener", pivot).gameObject.AddComponent<AudioListener>();

		// ---------- singletons ----------
		Sys<QuestSystem>(systems).activeQuestGroups = new[] {
			new QuestGroup { ID = "Cooking", questTypes = new List<string> { "Cooking" } },
			new QuestGroup { ID = "Shop", questTypes = new List<string> { "Buying", "Goal", "Misc" } },
			new QuestGroup { ID = "Staff", questTypes = new List<string> { "Staff", "Staff2", "Staff3" } },
		};
		Sys<QuestCheckingManager>(systems);
		MarketSystem market = Sys<MarketSystem>(systems);
		InventorySystem inventory = Sys<InventorySystem>(systems);
		QuestDialogViewController questView = Sys<QuestDialogViewController>(systems);
		StaffBookController staffBook = Sys<StaffBookController>(systems);
		VIPDialogController vipDialog = Sys<VIPDialogController>(systems);
		PhotoTakingAndUploadSystem photo = Sys<PhotoTakingAndUploadSystem>(systems);
		RemindSystem remind = Sys<RemindSystem>(systems);
		InteractiveEventSystem events = Sys<InteractiveEventSystem>(systems);
		EnviromentSystem env = Sys<EnviromentSystem>(systems);
		EnviromentMovingObjSystem moving = Sys<EnviromentMovingObjSystem>(systems);
		FreeCamController freeCam = Sys<FreeCamController>(systems);
		freeCam.touchOrbit = orbit;
		freeCam.touchOrbitControl = toc;
		freeCam.touchLocalMovement = pan;
		// The expand-area icon template carries a default box collider so that it can be tapped,
		// but it takes no grid cell.
		Sys<ExpendAreaIcon_Controller>(systems).expendAreaBtn = Template<ExpandAreaBtn>("ExpandAreaIcon", b => b.gameObject.AddComponent<BoxCollider>());
		ConvertPetCafeSaveToDinerCity convert = Sys<ConvertPetCafeSaveToDinerCity>(systems);
		// The server address comes from Program.ServerUrl, which the --server option replaces.
		convert.serverAPI = Program.ServerUrl;
		convert.petCafeGooglePlayAppID = "com.dratero.petCafe_android";
		Sys<PetCafeSaveMarketValueConverter>(systems);
		Sys<SelectionSystem>(systems).displayIcon = Template<MeshRenderer>("SelectedIcon").gameObject;
		FunctionalItemManager functional = Sys<FunctionalItemManager>(systems);
		Sys<OfflineEarningController>(systems);
		GameFeatureTrialController trials = Sys<GameFeatureTrialController>(systems);
		// Feature-trial defaults come from the resource path XML/DefaultFeatureTrialData, and the
		// save uses the versioned file name below.
		trials.defaultResDataPath = "XML/DefaultFeatureTrialData";
		trials.saveFileName = "FeatureTrialData_versioned.xml";
		Sys<MultiTapController>(systems);
		Sys<MobileSettings>(systems);

		// ---------- HUD ----------
		BuildHud(ui.transform, photo, questView, remind);
		// true also finds inactive objects, such as the free-cam buttons hidden in BuildHud.
		NavigationPanelController nav = _gv.GetComponentInChildren<NavigationPanelController>(true);
		foreach (Btn_TouchOrbitControl b in nav.GetComponentsInChildren<Btn_TouchOrbitControl>(true))
			b.touchOrbit = orbit;
		freeCam.navigationPanelController = nav;
		// The functional item manager reuses the panel BuildHud put on the bottom bar.
		functional.functionalItemPanel = _gv.functionalItemPanel;

		// ---------- dialogs ----------
		_dialogs = Wire.Obj("Dialogs", ui.transform).transform;
		// Dialogs sit at z -5 under the interface, the staff book at -4 and the inventory at -3,
		// so with the UI camera at -50 an open dialog lies nearest to it.
		_dialogs.localPosition = new Vector3(0, 0, -5);
		// These builders run after BuildHud, so their buttons take the grid cells that follow the
		// HUD's; BuildDialogs also needs the _dialogs set just above.
		BuildDialogs(market, questView, vipDialog, photo, tutorSystem);
		BuildInventory(inventory);
		BuildStaffBook(staffBook);

		// ---------- the store and its surroundings ----------
		Transform w = world.transform;
		Store store = Wire.Add<Store>("Store", w);
		// The VIP system lives on the Store object, with a focus target of its own in the world.
		VIPSystem vip = store.gameObject.AddComponent<VIPSystem>();
		vip.focusCam = Wire.Obj("VIPFocus", w).transform;
		// Gathers the TextMesh that BuildHud named VIPNameText inside the hidden VIPName object;
		// the true flag is what finds it while hidden.
		vip.tm_vipNames = _gv.GetComponentsInChildren<TextMesh>(true).Where(t => t.name == "VIPNameText").ToArray();
		store.vipSystem = vip;
		store.groundProps = Wire.Obj("GroundProps", w);
		Door door = Wire.Add<Door>("Door", store.transform);
		// The door stands at z 7.5, with its enter point one unit to the -x side and its leave
		// point half a unit to +x.
		door.transform.position = new Vector3(0, 0, 7.5f);
		door.enterPoint = Wire.Add<StayPoint>("EnterPoint", door.transform);
		door.enterPoint.transform.position = new Vector3(-1, 0, 7.5f);
		door.leavePoint = Wire.Add<StayPoint>("LeavePoint", door.transform);
		door.leavePoint.transform.position = new Vector3(0.5f, 0, 7.5f);
		door.pathChecker = Wire.Add<PathChecker>("PathChecker", door.transform);
		door.doorPivot = Wire.Obj("DoorPivot", door.transform);
		store.door = door;

		GameObject gift = Wire.Obj("BonusGift", w);
		gift.transform.position = new Vector3(-2, 0.5f, 9.5f);
		// The bonus gift is a tappable unit box at (-2, 0.5, 9.5), beside the door.
		gift.AddComponent<BoxCollider>();
		EnvironmentBonusSystem bonus = Wire.Add<EnvironmentBonusSystem>("EnvironmentBonusSystem", w);
		bonus.giftObj = gift;
		gift.AddComponent<EnvironmentBonusActiveBtn>().environmentBonusSystem = bonus;
		GameObject expand = Wire.Add<ExpandAreaBtn>("ExpandAreaBtn", w).gameObject;
		// The world's expand button is a unit box at (8, 0.5, 10), separate from the icon
		// template.
		expand.transform.position = new Vector3(8, 0.5f, 10);
		expand.AddComponent<BoxCollider>();

		// Anchors named by the data: building plots and event places along the street in front.
		int k = 0;
		// The lambda captures k, which counts the names as ToArray runs them at once: building
		// plots go to x -4, -8, -12 and so on, at z 12. The next line resets k for the event
		// places.
		env.growPlace = Prefabs.Values("EnviromentData", "growPlace").Select(n => Anchor(n, w, new Vector3(-4 - 4 * k++, 0, 12))).ToArray();
		k = 0;
		// Four event places to a row: k 0 to 3 give x 1, 3, 5 and 7 at z 10.5, and k 4 starts
		// again at x 1, z 11.5. k % 4 is read before k++ within the same argument list.
		events.appearPoint = Prefabs.Values("InteractiveEventDatas", "appearPlace").Select(n => Anchor(n, w, new Vector3(1 + 2 * (k % 4), 0, 10.5f + k++ / 4))).ToArray();
		events.arrowPrefab = Template<MeshRenderer>("EventArrow").gameObject;
		moving.instanceGenerator = Wire.Add<InstanceGenerator>("Walkers", moving.transform);
		// Null loads are dropped, so a missing prefab leaves an empty array rather than a null
		// entry.
		moving.instanceGenerator.p_toBeGenerated = new[] { Resources.Load("prefabs/customers/customer_0") as GameObject }.Where(g => g != null).ToArray();
		moving.enviromentCarGenerator = Wire.Add<EnviromentCarGenerator>("Cars", moving.transform);
		moving.enviromentCarGenerator.car = new[] { "prefabs/cars/car_0", "prefabs/cars/car_1" }.Select(p => Resources.Load(p) as GameObject).Where(g => g != null).ToArray();
		// Walkers go from x -8 to 16 at z 11 and back at z 11.5. Cars use z 14 and z 15, the
		// second road from level 3.
		moving.pplMovingPath = new[] { Path2(w, "Walk0", -8, 11, 16, 11, 1), Path2(w, "Walk1", 16, 11.5f, -8, 11.5f, 1) };
		moving.carMovingPath = new[] { Path2(w, "Road0", -12, 14, 20, 14, 1), Path2(w, "Road1", 20, 15, -12, 15, 3) };

		Store_Test debug = Wire.Add<Store_Test>("Store_Test", systems.transform);
		debug.store = store;
		debug.storeCam = cam;
		debug.touchOrbit = orbit;

		// ---------- the controller ----------
		GameObject gcRoot = Wire.Obj("GameController");
		GameController gc = gcRoot.AddComponent<GameController>();
		gc.gameView = _gv;
		gc.inventorySystem = inventory;
		gc.store = store;
		gc.fingerManager_UIs = fmUi;
		gc.fingerManager_facility = fmFacility;
		gc.touchOrbit = orbit;
		// The coins have a root of their own: the magnet robot (under World) collects them by trigger.
		GameObject coins = Wire.Obj("Coins");
		gc.container_coins = coins.transform;
		// Offline rewards go under the same Coins root as the controller's coins.
		Sys<GenOfflineRewardSystem>(systems).container = coins.transform;

		// Awake order: sound, interface (GameView first), systems, the store, then the controller.
		audio.SetActive(true);
		ui.SetActive(true);
		systems.SetActive(true);
		world.SetActive(true);
		coins.SetActive(true);
		gcRoot.SetActive(true);
	}

	/// <summary>
	/// Adds T on a child named after the type under Systems, hands it to Wire.Share and returns
	/// what Share returns.
	/// </summary>
	static T Sys<T>(GameObject systems) where T : Component
	{
		return Wire.Share(Wire.Add<T>(typeof(T).Name, systems.transform));
	}

	/// <summary>
	/// Sets the world position, so an anchor lands where given whatever its parent.
	/// </summary>
	static GameObject Anchor(string name, Transform parent, Vector3 pos)
	{
		GameObject a = Wire.Obj(name, parent);
		a.transform.position = pos;
		return a;
	}

	/// <summary>
	/// A two-point path from A to B, each end an anchor under parent.
	/// </summary>
	static MovingPath Path2(Transform parent, string name, float x0, float z0, float x1, float z1, int unlockLv)
	{
		return new MovingPath {
			unlockLv = unlockLv,
			movingPath = new[] { Anchor(name + "_A", parent, new Vector3(x0, 0, z0)), Anchor(name + "_B", parent, new Vector3(x1, 0, z1)) }
		};
	}
	// A place of its own on the interface screen for something that is not a button itself.
	static GameObject Place(string name, Transform parent)
	{
		GameObject a = Wire.Obj(name, parent);
		int i = _slot++;
		// Uses the same grid formula and the same _slot counter as Btn, so a place never shares a
		// cell with a button.
		a.transform.position = new Vector3(UiOrigin.x - 12.5f + i % 26, UiOrigin.y + 9.5f - i / 26, parent.position.z);
		return a;
	}

	static void BuildHud(Transform ui, PhotoTakingAndUploadSystem photo, QuestDialogViewController questView, RemindSystem remind)
	{
		GameView gv = _gv = Wire.Add<GameView>("GameView", ui);
		Transform h = gv.transform;
		// Eleven tween slots, filled below in index order: 0 the top bar, 1 the bottom bar, 2 to 4
		// the VIP items, 5 to 7 photo mode, 8 home, 9 the sandclock and 10 the neighbour button.
		gv.tweenElement = new TweenElement[11];

		Transform top = Wire.Obj("Top", h).transform;
		gv.statsDisplay = top.gameObject;
		gv.tm_lv = Text("Level", top);
		gv.tm_exp = Text("Exp", top);
		gv.tm_basicCoins = Text("Coins", top);
		gv.tm_premiumCoins = Text("PremiumCoins", top);
		gv.tm_popularity = Text("Popularity", top);
		gv.expBar_percentage = Wire.Obj("ExpBar", top);
		GvBtn("MainMenuBtn", top, GameViewBtnType.MainMenu);
		SharedBuyCoinsController buy = Wire.Add<SharedBuyCoinsController>("BuyCoins", top);
		// Both top-bar coin buttons share one controller, and their button types tell them apart.
		Btn<SharedBuyCoinBtn>("AddCoinsBtn", top, b => { b.sharedBuyCoinsController = buy; b.sharedBuyCoinsBtnType = SharedBuyCoinsBtnType.ConvertCoins; });
		Btn<SharedBuyCoinBtn>("AddGemsBtn", top, b => { b.sharedBuyCoinsController = buy; b.sharedBuyCoinsBtnType = SharedBuyCoinsBtnType.BuyPremiumCoins; });
		Btn<LikedButton>("LikedBtn", top, b => {
			b.serverAPI = Program.ServerUrl;
			b.tm_numLikes = Text("Likes", b.transform);
			b.r_Likes = Wire.Add<MeshRenderer>("LikesIcon", b.transform);
		});
		// The like button carries one icon; the liked button carries a count text and an icon.
		Btn<LikeButton>("LikeBtn", top, b => b.r_Like = Wire.Add<MeshRenderer>("LikeIcon", b.transform));
		gv.tweenElement[0] = Tw(top.gameObject);

		Transform bottom = Wire.Obj("Bottom", h).transform;
		gv.bottomBtnDisplay = bottom.gameObject;
		gv.staffBtn = GvBtn("StaffBtn", bottom, GameViewBtnType.StaffMenu);
		gv.notificationIcon = Off(Wire.Obj("SleepingStaffIcon", gv.staffBtn.transform));
		gv.createBtn = GvBtn("DesignBtn", bottom, GameViewBtnType.DesignMenu);
		// GetComponent<Renderer> finds the MeshRenderer that Btn added.
		gv.btn_design = gv.createBtn.GetComponent<Renderer>();
		gv.newsBtn = GvBtn("NewsBtn", bottom, GameViewBtnType.News);
		gv.btn_news = gv.newsBtn.GetComponent<Renderer>();
		gv.photoBtn = GvBtn("PhotoBtn", bottom, GameViewBtnType.ToTakePhotoMode);
		// The quest button is typed OpenQuestDialog and tied to questView rather than to the game
		// view.
		gv.questBtn = Btn<QuestBtn>("QuestBtn", bottom, b => { b.questBtnType = QuestBtnType.OpenQuestDialog; b.questDialogViewController = questView; }).gameObject;
		gv.functionalPanelBtn = GvBtn("FunctionalBtn", bottom, GameViewBtnType.ToggleFunctionalItemPanel);
		gv.PetCafeBonusBtn = GvBtn("PetCafeBonusBtn", bottom, GameViewBtnType.GetPetCafeCoin);
		FunctionalItemPanel fp = gv.functionalItemPanel = Wire.Add<FunctionalItemPanel>("FunctionalItemPanel", bottom);
		// One button per FunctionalItemType value, named after it (e.g. PickAllCoinsBtn), each
		// capturing its own t.
		foreach (FunctionalItemType t in Enum.GetValues(typeof(FunctionalItemType)))
			Btn<FunctionalItemBtn>(t + "Btn", fp.transform, b => { b.itemType = t; b.iconRen = Wire.Add<MeshRenderer>("Icon", b.transform); });
		// The close button comes after the item buttons, so it takes the next cell.
		Btn<FunctionItemPanelCloseBtn>("FunctionalPanelClose", fp.transform, b => b.panel = fp);
		gv.tweenElement[1] = Tw(bottom.gameObject);

		// Tw records each object's position at this point, so its display position is where the
		// object was built.
		gv.tweenElement[2] = Tw(Off(GvBtn("VIPOkBtn", h, GameViewBtnType.VIP_OK)));
		GameObject vipName = Off(Wire.Obj("VIPName", h));
		Text("VIPNameText", vipName.transform);
		gv.tweenElement[3] = Tw(vipName);
		gv.tweenElement[4] = Tw(Off(Wire.Obj("VIPAlert", h)));
		GameObject photoPanel = Off(Wire.Obj("PhotoPanel", h));
		Btn<TakePhotoModeBtn>("TakePhotoBtn", photoPanel.transform, b => { b.takePhotoModeBtnType = TakePhotoModeBtnType.TakePhoto; b.photoTakingAndUploadSystem = photo; });
		Btn<TakePhotoModeBtn>("ClosePhotoBtn", photoPanel.transform, b => { b.takePhotoModeBtnType = TakePhotoModeBtnType.Close; b.photoTakingAndUploadSystem = photo; });
		gv.tweenElement[5] = Tw(photoPanel);
		gv.tweenElement[6] = Tw(gv.photoTopFrame = Off(Wire.Obj("PhotoTopFrame", h)));
		gv.tweenElement[7] = Tw(gv.photoBotFrame = Off(Wire.Obj("PhotoBotFrame", h)));
		gv.tweenElement[8] = Tw(gv.homeBtn = Off(GvBtn("HomeBtn", h, GameViewBtnType.BackHome)));
		gv.gui3d_neighbourSandclock = Wire.Add<RotateAuto>("NeighbourSandclock", h);
		gv.tweenElement[9] = Tw(Off(gv.gui3d_neighbourSandclock.gameObject));
		// The neighbour button is the only object in this group that starts visible.
		gv.tweenElement[10] = Tw(gv.neighbourBtn = GvBtn("NeighbourBtn", h, GameViewBtnType.VisitNeighbour));

		// Four spare tutorial pointers, kept as templates with no grid cell.
		gv.tutorBtnA = TutorPointer("TutorPointerA");
		gv.tutorBtnB = TutorPointer("TutorPointerB");
		gv.tutorBtnC = TutorPointer("TutorPointerC");
		gv.tutorBtnD = TutorPointer("TutorPointerD");
		// The tutorial's message (step 0; the staff steps bring their own pointers).
		Tutor(Place("TutorTip", h).AddComponent<TutorIcon>());

		NavigationPanelController nav = Wire.Add<NavigationPanelController>("Navigation", h);
		Func<string, Btn_TouchOrbitControl.ControlMode, Btn_TouchOrbitControl> navBtn = (n, m) => Btn<Btn_TouchOrbitControl>(n, nav.transform, b => b.controlMode = m);
		nav.rotateCBtn = navBtn("RotateCBtn", Btn_TouchOrbitControl.ControlMode.RotateC);
		nav.rotateCCBtn = navBtn("RotateCCBtn", Btn_TouchOrbitControl.ControlMode.RotateCC);
		nav.openPanelBtn = navBtn("FreeCamBtn", Btn_TouchOrbitControl.ControlMode.OpenFreeCamPanel);
		nav.freeCamBtn = navBtn("FreeRotateBtn", Btn_TouchOrbitControl.ControlMode.Free);
		nav.panCamBtn = navBtn("FreePanBtn", Btn_TouchOrbitControl.ControlMode.FreePan);
		nav.resetCamBtn = navBtn("ResetCamBtn", Btn_TouchOrbitControl.ControlMode.Reset);
		// Free rotate, free pan and reset start hidden; the zoom buttons are not kept in fields.
		Off(nav.freeCamBtn.gameObject);
		Off(nav.panCamBtn.gameObject);
		Off(nav.resetCamBtn.gameObject);
		navBtn("ZoomInBtn", Btn_TouchOrbitControl.ControlMode.ZoomIn);
		navBtn("ZoomOutBtn", Btn_TouchOrbitControl.ControlMode.ZoomOut);

		Transform places = Wire.Obj("RemindIcons", h).transform;
		// Three reminder places take grid cells, and the tutorial icon shares the first of them.
		remind.remindIconPlace = Enumerable.Range(0, 3).Select(i => Place("RemindPlace" + i, places)).ToArray();
		remind.tutorIconPlace = remind.remindIconPlace[0];
		remind.interactiveEventRemindIcon = RemindIcon("EventRemindIcon", RemindIconType.InteractiveEvent);
		remind.vipArriveRemindIcon = RemindIcon("VIPRemindIcon", RemindIconType.VIP);
		remind.tutorBtnA = TutorPointer("RemindTutorA");
		// The reminder tutorial pointers get steps 10 and 11.
		remind.tutorBtnA.GetComponent<TutorIcon>().step = 10;
		remind.tutorBtnB = TutorPointer("RemindTutorB");
		remind.tutorBtnB.GetComponent<TutorIcon>().step = 11;
	}

	static GameObject RemindIcon(string name, RemindIconType t)
	{
		// Reminder icons are templates, so they set layer 5 and their own 0.8 box themselves
		// instead of going through Btn.
		return Template<RemindBtn>(name, b => {
			b.remindIconType = t;
			b.gameObject.layer = UiLayer;
			b.gameObject.AddComponent<RemindIconInfo>().remindIconType = t;
			b.gameObject.AddComponent<MeshRenderer>();
			b.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.2f);
		});
	}

	static void BuildDialogs(MarketSystem market, QuestDialogViewController questView, VIPDialogController vipDialog, PhotoTakingAndUploadSystem photo, TutorSystem tutorSystem)
	{
		GameDialogPanel p = Panel(GameDialogPanelType.PurchaseDialog, "Close", false);
		RewardsController rewards = Wire.Add<RewardsController>("Rewards", C(p));
		// The purchase dialog's video-reward and offer-wall buttons, held by its rewards
		// controller.
		rewards.videoRewardButton = Btn<PurchaseBtn>("VideoRewardBtn", C(p), b => b.purchaseBtnType = PurchaseBtnType.Tapjoy);
		rewards.offerwallButton = Btn<PurchaseBtn>("OfferWallBtn", C(p), b => b.purchaseBtnType = PurchaseBtnType.Offer1);
		SharedBuy(C(p), "ToConvertBtn", SharedBuyCoinsBtnType.ConvertCoins, p);

		GameDialogPanel conv = Panel(GameDialogPanelType.ConventCoinsDialog, "Close", false);
		// One convert button per pack, typed by its index: pack i gets ConvertGameCoinsBtnType
		// value i and takes its name from the pack's value.
		for (int i = 0; i < ConvertAndPurchaseController.ConvertPack.Length; i++) {
			ConvertGameCoinsBtnType t = (ConvertGameCoinsBtnType)i;
			Btn<ConvertGameCoinsBtn>("Convert" + ConvertAndPurchaseController.ConvertPack[i], C(conv), b => { b.belongedPanel = conv; b.convertGameCoinsBtnType = t; });
		}
		SharedBuy(C(conv), "ToPurchaseBtn", SharedBuyCoinsBtnType.BuyPremiumCoins, conv);
		Panel(GameDialogPanelType.NotEnoughPremiumCoinsDialog, "Buy Close");
		GameDialogPanel lack = Panel(GameDialogPanelType.NotEnoughCoinsDialog, "Buy Close");
		Btn<ConvertGameCoinsBtn>("NotEnoughCoinsConvert", C(lack), b => { b.belongedPanel = lack; b.convertGameCoinsBtnType = ConvertGameCoinsBtnType.CustomPack; });
		// These panels get only the default Close button and the two info texts.
		foreach (GameDialogPanelType t in new[] { GameDialogPanelType.MenuSetting, GameDialogPanelType.MsgDialog, GameDialogPanelType.MsgDialog2,
				GameDialogPanelType.PurchaseLoadingDialog, GameDialogPanelType.StaffPreparingDialog, GameDialogPanelType.OfflineEarning,
				GameDialogPanelType.FacebookOptionsPanel, GameDialogPanelType.NoticeBoard, GameDialogPanelType.BonusNotice,
				GameDialogPanelType.AndroidOfferWall, GameDialogPanelType.NotEnoughPremiumCoinsDialog_Kindle, GameDialogPanelType.NotEnoughCoinsDialog_Kindle,
				GameDialogPanelType.ConvertCoinsDialog_Kindle, GameDialogPanelType.PetCafeBonusDialog })
			Panel(t);
		// Each yes-no dialog gets buttons named after its own type, e.g. YesNoPanelYes and
		// YesNoPanelNo.
		Panel(GameDialogPanelType.YesNoPanel, "Yes No");
		Panel(GameDialogPanelType.AskForLoginFacebook, "Yes No");

		// No standard buttons: the selling dialog's Yes and No are market buttons.
		p = market.sellingBelongedPanel = Panel(GameDialogPanelType.SellingDialog, "");
		Btn<MarketSellingItemBtn>("SellingDialogYes", C(p), b => { b.marketSystem = market; b.marketSellingItemBtnType = MarketSellingItemBtnType.Yes; });
		Btn<MarketSellingItemBtn>("SellingDialogNo", C(p), b => { b.marketSystem = market; b.marketSellingItemBtnType = MarketSellingItemBtnType.No; });

		p = market.expandBelongedPanel = Panel(GameDialogPanelType.ExpendAreaDialog, "Close", false);
		ExpandAreaDialogController ex = Wire.Add<ExpandAreaDialogController>("ExpandArea", C(p));
		ex.coinsBuyBtn = Btn<BuyExpandAreaBtn>("ExpandByCoinsBtn", C(p), b => { b.expandAreaDialogController = ex; b.expandAreaBuyBtnType = ExpandAreaBuyBtnType.BuyByCoins; }).gameObject;
		ex.premiumCoinsBtn = Btn<BuyExpandAreaBtn>("ExpandByGemsBtn", C(p), b => { b.expandAreaDialogController = ex; b.expandAreaBuyBtnType = ExpandAreaBuyBtnType.BuyByPremiumCoins; }).gameObject;
		Fill(ex);

		p = Panel(GameDialogPanelType.OptionsDialog, "Close", false);
		foreach (OptionsBtnType t in Enum.GetValues(typeof(OptionsBtnType)))
			Btn<OptionsController>(t + "Btn", C(p), b => { b.optionsBtnType = t; b.tm_state = t == OptionsBtnType.Support ? null : Text("State", b.transform); });
		p = Panel(GameDialogPanelType.NotificationPanel, "Close", false);
		foreach (NotificationBtnType t in Enum.GetValues(typeof(NotificationBtnType)))
			Btn<OptionsController>(t + "NotifyBtn", C(p), b => { b.isNotificationSwitch = true; b.notificationBtnType = t; b.tm_state = Text("State", b.transform); });
		p = Panel(GameDialogPanelType.MainMenuDialog, "Close", false);
		foreach (MainMenuBtnType t in Enum.GetValues(typeof(MainMenuBtnType)))
			Btn<MainMenuController>(t + "MenuBtn", C(p), b => b.mainMenuBtnType = t);

		p = Panel(GameDialogPanelType.LevelUpDialog, "SClose", false);
		Fill(p.gameObject.AddComponent<LevelUpDialogController>(), C(p));
		p = Panel(GameDialogPanelType.ProductLevelUpDialog, "SClose", false);
		Fill(p.gameObject.AddComponent<ProductLevelUpDialog>(), C(p));

		p = Panel(GameDialogPanelType.VIPSelectionDialog, "", false);
		// The VIP controller is given the dialogs' content objects, not the panels.
		vipDialog.vipSelectionDialog = p.contentContainer;
		vipDialog.vipMat = new Material { name = "vip" };
		vipDialog.tranMat = new Material { name = "transparent" };
		// Six VIP buttons numbered 1 to 6, each with an icon and a Locked label.
		vipDialog.vipSelectionBtn = Enumerable.Range(1, 6).Select(i => Btn<VIPDialogSelectionBtn>("VIP" + i, C(p), b => {
			b.vipDialogController = vipDialog;
			b.btnIcon = Wire.Add<MeshRenderer>("Icon", b.transform);
			b.lockIcon = Text("Lock", b.transform, "Locked").gameObject;
		}).gameObject).ToArray();
		vipDialog.prevPageBtn = VipBtn("VIPPrevPage", C(p), vipDialog, VIPDialogBtnType.PreviousPage);
		vipDialog.nextPageBtn = VipBtn("VIPNextPage", C(p), vipDialog, VIPDialogBtnType.NextPage);
		VipBtn("VIPSelectionClose", C(p), vipDialog, VIPDialogBtnType.SelectionPageClose);
		vipDialog.displayBar = Wire.Obj("PageBar", C(p));
		// Page icons are templates, and the controller gets both the plain and the selected one.
		vipDialog.displayPageIcon = Template<DisplayPageIcon>("PageIcon");
		vipDialog.displaySelectPageIcon = Template<DisplayPageIcon>("PageIconSelected");
		p = Panel(GameDialogPanelType.VIPInfoDialog, "", false);
		vipDialog.vipInfoDialog = p.contentContainer;
		VIPInfoController vi = vipDialog.vipInfoController = Wire.Add<VIPInfoController>("VIPInfo", C(p));
		// Five info positions under the info controller.
		vi.genInfoPos = Enumerable.Range(0, 5).Select(i => Wire.Obj("InfoPos" + i, vi.transform)).ToArray();
		foreach (string bar in new[] { "expBar", "tipsBar", "customerFreqBar", "refillFoodBar", "eatingSpeedBar" }) {
			VIPInfoDisplay d = Wire.Add<VIPInfoDisplay>(bar, vi.transform);
			d.theDisplayValueText = Text("Value", d.transform);
			// Each bar string must be the name of a public field of VIPInfoController, or GetField
			// returns null and SetValue throws.
			typeof(VIPInfoController).GetField(bar).SetValue(vi, d.gameObject);
		}
		Fill(vi);
		VipBtn("VIPInfoClose", C(p), vipDialog, VIPDialogBtnType.InfoPageClose);

		p = Panel(GameDialogPanelType.TookPhotoPanel, "", false);
		// The photo display is a renderer inside the photo dialog's content.
		photo.DialogDisplay = Wire.Add<MeshRenderer>("Photo", C(p));
		Btn<TakePhotoModeBtn>("SavePhotoBtn", C(p), b => { b.takePhotoModeBtnType = TakePhotoModeBtnType.SavePhoto; b.photoTakingAndUploadSystem = photo; });
		Btn<TakePhotoModeBtn>("PhotoDialogClose", C(p), b => { b.takePhotoModeBtnType = TakePhotoModeBtnType.CloseDialog; b.photoTakingAndUploadSystem = photo; });

		p = Panel(GameDialogPanelType.NewsDialog, "Close", false);
		// Three news entries with a text each, followed by the page buttons.
		for (int i = 1; i <= 3; i++)
			Btn<NewsSystem>("News" + i, C(p), b => { b.newsBtnType = NewsBtnType.GoTarget; b.tm_text = Text("Text", b.transform); });
		Btn<NewsSystem>("NewsPrevPage", C(p), b => b.newsBtnType = NewsBtnType.PrevPage);
		Btn<NewsSystem>("NewsNextPage", C(p), b => b.newsBtnType = NewsBtnType.NextPage);

		p = Panel(GameDialogPanelType.SalesTutor, "", false);
		SalesTutorDialogInfo st = Wire.Add<SalesTutorDialogInfo>("SalesTutorInfo", C(p));
		// The sales tutorial's go button is also stored on its info, and both buttons point at the
		// tutorial system.
		st.button = Btn<TutorBtn>("SalesTutorGo", C(p), b => { b.tutorSystem = tutorSystem; b.tutorBtnType = TutorBtnType.ToTarget; }).gameObject;
		Btn<TutorBtn>("SalesTutorClose", C(p), b => { b.tutorSystem = tutorSystem; b.tutorBtnType = TutorBtnType.CloseDialog; });
		Fill(st);

		p = Panel(GameDialogPanelType.QuestDialog, "", false);
		// Three quest bars, each filled as it is added.
		questView.displayQuestBar = Enumerable.Range(1, 3).Select(i => Fill(Wire.Add<QuestViewController>("Quest" + i, C(p)))).ToList();
		questView.refreshPriceText = Text("RefreshPrice", C(p));
		QuestButton("QuestRefresh", C(p), questView, QuestBtnType.RefreshQuest);
		QuestButton("QuestDialogClose", C(p), questView, QuestBtnType.CloseQuestDialog);
		p = Panel(GameDialogPanelType.QuestCompleteDialog, "", false);
		// The completed-quest view is a fourth QuestViewController, alone in the completion
		// dialog.
		questView.displayCompleteQuest = Fill(Wire.Add<QuestViewController>("CompletedQuest", C(p)));
		QuestButton("QuestCompleteClose", C(p), questView, QuestBtnType.CloseQuestCompleteDialog);
	}

	static void SharedBuy(Transform parent, string name, SharedBuyCoinsBtnType t, GameDialogPanel p)
	{
		// Each call adds its own controller, tied to the panel, beside one button of the given
		// type.
		SharedBuyCoinsController c = Wire.Add<SharedBuyCoinsController>(name + "Controller", parent);
		c.belongedPanel = p;
		Btn<SharedBuyCoinBtn>(name, parent, b => { b.sharedBuyCoinsController = c; b.sharedBuyCoinsBtnType = t; });
	}

	static GameObject VipBtn(string name, Transform parent, VIPDialogController vd, VIPDialogBtnType t)
	{
		return Btn<VIPDIalogBtn>(name, parent, b => { b.vipDialogController = vd; b.vipDialogBtn = t; }).gameObject;
	}

	static void QuestButton(string name, Transform parent, QuestDialogViewController qv, QuestBtnType t)
	{
		Btn<QuestBtn>(name, parent, b => { b.questDialogViewController = qv; b.questBtnType = t; });
	}

	static void BuildInventory(InventorySystem inv)
	{
		Transform root = Wire.Obj("Inventory", _ui).transform;
		// The inventory sits 3 units toward the UI camera, behind the staff book (-4) and the
		// dialogs (-5).
		root.localPosition = new Vector3(0, 0, -3);
		inv.tweenElement = new TweenElement[6];
		InventoryBookController book = inv.inventoryBookController = Wire.Add<InventoryBookController>("InventoryBook", root);
		Transform b = book.transform;
		// One category tab per InventoryPage value, each capturing its own pg.
		book.inventoryCategoryPage = Enum.GetValues(typeof(InventoryPage)).Cast<InventoryPage>().Select(pg =>
			Btn<InventoryCategoryBtn>(pg + "Page", b, x => { x.inventoryBookController = book; x.inventoryPage = pg; }).gameObject).ToArray();
		// Six item slots; each button object also carries a selection button that points back at
		// its info.
		book.inventorySelectionItem = Enumerable.Range(1, 6).Select(i => {
			InventoryItemSelectionInfo info = Btn<InventoryItemSelectionInfo>("Item" + i, b);
			InventoryItemSelectionBtn sb = info.gameObject.AddComponent<InventoryItemSelectionBtn>();
			sb.inventoryItemSelectionInfo = info;
			sb.inventoryBookController = book;
			// The level text sits inside lockLvBg, so hiding the lock hides the text too.
			info.unlockLvText = Text("unlockLvText", (info.lockLvBg = Wire.Obj("lockLvBg", info.transform)).transform);
			// The lock covers its slot (in front of it), so a locked item can't be picked.
			info.lockLvBg.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.2f);
			info.lockLvBg.transform.localPosition = new Vector3(0, 0, -0.2f);
			// Likewise, the stored count sits inside storeIcon.
			info.numOfStored = Text("numOfStored", (info.storeIcon = Wire.Obj("storeIcon", info.transform)).transform);
			return Fill(info).gameObject;
		}).ToArray();
		Func<string, InventoryBtnType, GameObject> invBtn = (n, t) => Btn<InventoryBtn>(n, b, x => { x.inventoryBookController = book; x.inventoryBtnType = t; }).gameObject;
		book.prevPageBtn = invBtn("InventoryPrevPage", InventoryBtnType.PreviousPage);
		book.nextPageBtn = invBtn("InventoryNextPage", InventoryBtnType.NextPage);
		invBtn("InventoryClose", InventoryBtnType.Close);
		InventoryLimitedItemLock lk = book.inventoryLimitedItemLock = Wire.Add<InventoryLimitedItemLock>("SlotLock", b);
		lk.inventoryBookController = book;
		// The limited-slot lock holds its buy button and the level-requirement text inside
		// LvReqSentense.
		lk.buyBtn = Btn<InventoryBuyLimitSlotBtn>("BuySlotBtn", lk.transform, x => { x.inventoryLimitedItemLock = lk; x.inventoryBuyMaxLimitBtnType = InventoryBuyMaxLimitBtnType.BuyProductCreator; }).gameObject;
		lk.unlockLv = Text("unlockLv", (lk.LvReqSentense = Wire.Obj("LvReqSentense", lk.transform)).transform);
		// The blocker covers the page's items while the slots are used up.
		foreach (GameObject item in book.inventorySelectionItem) {
			GameObject cover = Wire.Obj("SlotLockCover", lk.transform);
			// Each cover takes its item's world position at build time, 0.2 nearer the camera,
			// with the same 0.8 box.
			cover.transform.position = item.transform.position + new Vector3(0, 0, -0.2f);
			cover.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.2f);
		}
		Off(book.gameObject);
		// Tweens 0 and 1 share the book: index 0 keeps its built position, and index 1 is lowered
		// below.
		inv.tweenElement[0] = Tw(book.gameObject);
		// Half display: the book lowered so that its buttons fall between the rows of places.
		inv.tweenElement[1] = Tw(book.gameObject);
		// Worked: on 4:3, 1.333 / 1.5 = 0.889, so the book drops 7.5 / 0.889, about 8.44 units. On
		// 16:9 the ratio is capped at 1 and it drops 7.5.
		inv.tweenElement[1].displayPosition.y -= 7.5f / Mathf.Min(1f, (float)Screen.width / Screen.height / 1.5f);
		// Index 2 holds the Rotate, Store and Sell panel and index 5 the Rotate, Buy and Place
		// panel; index 4 is a hidden empty object.
		inv.tweenElement[2] = Tw(ItemPanel("SelectedItemPanel", root, "RotateItemBtn", FurishingItemPanel_ButtonType.Rotate, "StoreItemBtn", FurishingItemPanel_ButtonType.Store, "SellItemBtn", FurishingItemPanel_ButtonType.Sell));
		GameObject stats = Off(Wire.Obj("InventoryStats", root));
		inv.ib_basicCoins = Text("Coins", stats.transform);
		inv.ib_premiumCoins = Text("PremiumCoins", stats.transform);
		inv.tweenElement[3] = Tw(stats);
		inv.tweenElement[4] = Tw(Off(Wire.Obj("Unused", root)));
		inv.tweenElement[5] = Tw(ItemPanel("ExternalItemPanel", root, "RotateNewItemBtn", FurishingItemPanel_ButtonType.Rotate, "BuyItemBtn", FurishingItemPanel_ButtonType.Buy, "PlaceItemBtn", FurishingItemPanel_ButtonType.Place));
	}

	/// <summary>
	/// buttons alternates names and types, and the panel gets one button per pair. A trailing odd
	/// item is ignored, while a pair given out of order throws on the cast.
	/// </summary>
	static GameObject ItemPanel(string name, Transform parent, params object[] buttons)
	{
		FurnishingItemPanel_Controller c = Wire.Add<FurnishingItemPanel_Controller>(name, parent);
		c.btn = new GameObject[buttons.Length / 2];
		for (int i = 0; i < c.btn.Length; i++) {
			FurishingItemPanel_ButtonType t = (FurishingItemPanel_ButtonType)buttons[2 * i + 1];
			c.btn[i] = Btn<FurnishingItemPanel_Button>((string)buttons[2 * i], c.transform, x => x.furishingItemPanel_BtnType = t).gameObject;
		}
		return Off(c.gameObject);
	}

	static void BuildStaffBook(StaffBookController sb)
	{
		GameObject book = Off(Wire.Obj("StaffBook", _ui));
		// The staff book sits 4 units toward the UI camera, between the inventory (-3) and the
		// dialogs (-5).
		book.transform.localPosition = new Vector3(0, 0, -4);
		Transform b = book.transform;
		sb.tweenElement = Tw(book);
		// The same object serves as both the book and the staff panel.
		sb.staffBookObj = sb.staffPanel = book;
		// Four cards per page, and each array holds one entry per card.
		sb.selectionBtn = new GameObject[4];
		sb.selectionRd = new Renderer[4];
		sb.selectionPrepareRd = new Renderer[4];
		for (int i = 0; i < 4; i++) {
			StaffSelection card = Wire.Add<StaffSelection>("StaffCard" + (i + 1), b);
			// cardBtn is called within the same iteration, so i reads the current card: card 1
			// gets Staff1Hire, Staff1Duty and so on.
			Func<string, StaffSelectionBtnType, GameObject> cardBtn = (n, t) =>
				Btn<StaffSelectionBtn>("Staff" + (i + 1) + n, card.transform, x => { x.staffSelection = card; x.staffSelectionBtnType = t; }).gameObject;
			card.hireBtn = cardBtn("Hire", StaffSelectionBtnType.Hire);
			card.onDutyBtn = cardBtn("Duty", StaffSelectionBtnType.Duty);
			card.refillPowerBtn = cardBtn("Recover", StaffSelectionBtnType.Recover);
			card.trainBtn = cardBtn("Train", StaffSelectionBtnType.Train);
			card.wakeUpBtn = cardBtn("WakeUp", StaffSelectionBtnType.WakeUp);
			// Texts and icons inside what shows or hides them; the two timer texts on the card (the card picks one).
			card.workingTimer = Wire.Obj("workingTimer", card.transform);
			card.restingTimer = Wire.Obj("restingTimer", card.transform);
			card.timerRemainAText = Text("timerRemainAText", card.transform);
			card.timerRemainBText = Text("timerRemainBText", card.transform);
			card.sleepingText = Text("sleepingText", (card.sleepingTimer = Wire.Obj("sleepingTimer", card.transform)).transform);
			card.hirePriceText = Text("hirePriceText", card.hireBtn.transform);
			card.trainPriceText = Text("trainPriceText", card.trainBtn.transform);
			card.refillPriceText = Text("refillPriceText", card.refillPowerBtn.transform);
			card.hireByCoinIcon = Wire.Obj("hireByCoinIcon", card.hireBtn.transform);
			card.hireByPCoinIcon = Wire.Obj("hireByPCoinIcon", card.hireBtn.transform);
			card.trainByCoinIcon = Wire.Obj("trainByCoinIcon", card.trainBtn.transform);
			card.trainByPCoinIcon = Wire.Obj("trainByPCoinIcon", card.trainBtn.transform);
			card.recoverByCoinIcon = Wire.Obj("recoverByCoinIcon", card.refillPowerBtn.transform);
			card.recoverByPCoinIcon = Wire.Obj("recoverByPCoinIcon", card.refillPowerBtn.transform);
			// Fill comes after every explicit field, with depth 1 passed on to Wire.Fill.
			Fill(card, null, 1);
			sb.selectionBtn[i] = card.gameObject;
			sb.selectionRd[i] = Wire.Add<MeshRenderer>("Frame", card.transform);
			sb.selectionPrepareRd[i] = Wire.Add<MeshRenderer>("PreparingFrame", card.transform);
		}
		sb.nextPageBtn = StaffBookButton("StaffBookNext", b, sb, StaffBookBtnType.NextPage);
		sb.prevPageBtn = StaffBookButton("StaffBookPrev", b, sb, StaffBookBtnType.PrevPage);
		StaffBookButton("StaffBookClose", b, sb, StaffBookBtnType.Close);
		sb.displayPageIcon = Template<DisplayPageIcon>("StaffPageIcon");
		sb.displaySelectPageIcon = Template<DisplayPageIcon>("StaffPageIconSelected");
		// The loading screen starts hidden inside the book.
		sb.loadingScreen = Off(Wire.Obj("Loading", b));
		// The book's tutorial prompts, shown by createTutor: hire (step 8), recover or wake up (16), close (17, 9).
		GameObject[] prompts = new[] { 8, 16, 17, 9 }.Select(step => {
			TutorIcon t = Wire.Add<TutorIcon>("BookTutor" + step, b);
			t.step = step;
			Tutor(t);
			return t.gameObject;
		}).ToArray();
		sb.tutorStepA = prompts[0]; sb.tutorStepB = prompts[1]; sb.tutorStepC = prompts[2]; sb.tutorStepD = prompts[3];
		// Fill runs last, with the book as the parent for whatever it creates.
		Fill(sb, b);
	}

	static GameObject StaffBookButton(string name, Transform parent, StaffBookController sb, StaffBookBtnType t)
	{
		return Btn<StaffBookBtn>(name, parent, x => { x.staffBookController = sb; x.staffBookBtnType = t; }).gameObject;
	}
}
