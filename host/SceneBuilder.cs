// The start: builds in code what Unity's first scene would hold (the scene-level scripts, the prefabs they
// instantiate, inspector references as blank placeholders) and runs the Awake/Start order the scripts rely on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds in code what the game's first scene would hold and starts it. Build clears the shared
/// tables, then creates each scene object inactive through Add, which records it by type in
/// Autofill.Scene, in creation order, and by name. Next it joins the references a scene would set,
/// registers array sizes and builds the prefabs and the Scene_ parts. Autofill.Fill then gives
/// every reference still empty a placeholder, and the objects are woken in a fixed order with
/// H_Core last. One frame is stepped and the panels a player opens later are closed; Summary
/// reports what the loaders produced.
/// </summary>
public static class SceneBuilder
{
	/// <summary>
	/// Inactive root that every prefab template hangs under; Build creates it, so Prefab cannot be
	/// called before Build.
	/// </summary>
	public static GameObject Prefabs;

	// What the loaders built from the data files, as the start prints it.
	public static string Summary()
	{
		// Reads the static singletons and lists of the game's scripts, so it only means something
		// once Build has woken them.
		return "data: goods " + ConfigPanel.Singleton.TowarsList.childCount
			+ ", loot lists " + T_Core.MySelf.LootTable.childCount
			+ ", start items " + TowarStartSetup_Load.singletone.StartType.Length
			+ ", ships " + ShipListLoader.SingletoneEnemy.transform.childCount
			+ ", events " + NewGlobalMap.singletone.GetComponentsInChildren<NewEvent>(true).Length
			+ ", shop offers " + Monetiz.PRICE.Length;
	}
	/// <summary>
	/// Every object made by Add, in creation order; Fill and the wake-up loop both walk it. byName
	/// is keyed by object name, and a later Add with the same name replaces the earlier entry.
	/// </summary>
	static readonly List<GameObject> awakeOrder = new List<GameObject>();
	static readonly Dictionary<string, GameObject> byName = new Dictionary<string, GameObject>();

	// The global switches a scene would set; the host's options, all off by default.
	public static void Build(bool devMode = false, bool openMap = false, bool cheats = false, bool enabledGold = false, bool skipMainMenu = false)
	{
		// Sets the invariant culture for this thread and new ones, so number text such as "1.5"
		// parses the same on any machine.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		// These tables are static, so clearing them keeps objects from a previous Build from
		// leaking into this one.
		Engine.Reset();
		Autofill.Scene.Clear();
		awakeOrder.Clear();
		byName.Clear();
		H_Core.DEV_MODE = devMode;
		H_Core.OPEN_MAP = openMap;
		H_Core.CHEATS = cheats;
		H_Core.ENABLED_GOLD = enabledGold;
		H_Core.SKIP_MAIN_MENU = skipMainMenu;

		// A child of an inactive object is inactive in the hierarchy, so nothing placed under this
		// root ever wakes.
		Prefabs = new GameObject("Prefabs");
		Prefabs.SetActive(false);
		// One goods list shared by every loader and the config panel; Summary counts its children.
		Transform goods = new GameObject("TowarsList").transform;

		// Scene objects in Start order (components start in the order they were added).
		H_input input = Add<H_input>("H_input");
		TowarListLoad towars = Add<TowarListLoad>("TowarListLoad");
		TowarLootLoad lootLoad = Add<TowarLootLoad>("TowarLootLoad");
		TowarStartSetup_Load startSetup = Add<TowarStartSetup_Load>("TowarStartSetup_Load");
		ShipListLoader ships = Add<ShipListLoader>("ShipListLoader");
		// Set while the object is still inactive, so its Awake and Start already see it.
		ships.Filename = "ShipList";
		New_Event_Loader eventLoader = Add<New_Event_Loader>("New_Event_Loader");
		SeaHeightGrid sea = Add<SeaHeightGrid>("SeaHeightGrid");
		SeaWaterAnim water = Add<SeaWaterAnim>("SeaWaterAnim");
		H_Notify notify = Add<H_Notify>("H_Notify");
		M_Event_ResultWin resultWin = Add<M_Event_ResultWin>("UI_evnt_revard");
		// Six H_camera objects; Camera drops each from Autofill.Scene, so Fill never hands one
		// camera to another object's H_camera field.
		H_camera mainCam = Camera("H_Camera_Main", true);
		Camera("H_Camera_Map", false);
		H_camera zoomCam = Camera("H_Camera_Zoom", false);
		Camera("FreeCamera", false);
		Camera("CameraNPC", false);
		Camera("CameraNPCship", false);
		Auto_camera autoCam = Add<Auto_camera>("Auto_camera");
		autoCam.MainCamera = mainCam.GetComponent<Camera>();
		WeatherController weather = Add<WeatherController>("WeatherController");
		// Created active here, so BuildSky's GameObject.Find finds it and does not make a second
		// light.
		new GameObject("MainDirectionLight").AddComponent<Light>();
		ConfigPanel config = Add<ConfigPanel>("ConfigPanel");
		config.TowarsList = goods;
		Events events = Add<Events>("Events");
		T_Core core = Add<T_Core>("T_Core");
		core.LootTable = lootLoad.transform;
		NEW_UI_aditional ui = Add<NEW_UI_aditional>("NEW_UI_aditional");
		NewGlobalMap map = Add<NewGlobalMap>("NewGlobalMap");
		MapLoader mapLoader = Add<MapLoader>("MapLoader");
		Location_Load location = Add<Location_Load>("Location_Load");
		NewControlling control = Add<NewControlling>("NewControlling");
		H_Message message = Add<H_Message>("H_Message");
		H_Settings settings = Add<H_Settings>("H_Settings");
		settings.zoomCam = zoomCam;
		// The key bindings the scene ships with: 0-9 and their second keys 10-19 (sails up, down, left, right, fire,
		// next ammo, elevation down, up, journal, map), 20-21 zoom, 30-37 the four artefacts.
		KeyCode[] keys = { KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.Space, KeyCode.Tab, KeyCode.Q, KeyCode.E, KeyCode.J, KeyCode.M,
			KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.KeypadEnter, KeyCode.KeypadPeriod, KeyCode.KeypadMinus, KeyCode.KeypadPlus, KeyCode.F1, KeyCode.F2,
			KeyCode.Z, KeyCode.KeypadMultiply, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None,
			KeyCode.Alpha1, KeyCode.Keypad1, KeyCode.Alpha2, KeyCode.Keypad2, KeyCode.Alpha3, KeyCode.Keypad3, KeyCode.Alpha4, KeyCode.Keypad4 };
		// Stored as ints; entries 22 to 29 hold KeyCode.None. The 38 keys give KeyTitle 38
		// entries.
		settings.KeysArray = Array.ConvertAll(keys, k => (int)k);
		Autofill.Sizes["H_Settings.KeyTitle"] = keys.Length;
		settings.mainCam = mainCam;
		H_Sound_Music music = Add<H_Sound_Music>("H_Sound_Music");
		Tutorial tutorial = Add<Tutorial>("Tutorial");
		H_blackScreen black = Add<H_blackScreen>("H_blackScreen");
		H_InterfacePresetup presetup = Add<H_InterfacePresetup>("H_InterfacePresetup");
		Journal journal = Add<Journal>("UI_Journal");
		QWEST_window qwest = Add<QWEST_window>("UI_conf_qwest");
		Services_Repair repair = Add<Services_Repair>("UI_RepairServ");
		Team_managment_new team = Add<Team_managment_new>("UI_conf_team");
		Trum_managment_new trum = Add<Trum_managment_new>("UI_trum_storage_market");
		InfoBar infoBar = Add<InfoBar>("UI_InfoBar");
		Zoom_Info zoom = Add<Zoom_Info>("UI_Zoom");
		Monetiz monetiz = Add<Monetiz>("UI_monetization");
		Monetiz_Bought bought = Add<Monetiz_Bought>("UI_monetization_bougth");
		H_Network network = Add<H_Network>("H_Network");
		network.gameObject.AddComponent<PhotonView>();
		H_Core hcore = Add<H_Core>("H_Core");
		hcore.TutorMech = tutorial;
		hcore.TutorialGAMEOBJECT = tutorial.gameObject;
		H_Menu menu = Add<H_Menu>("H_Menu");
		menu.Menu = Autofill.Child<Transform>(menu.gameObject, "Menu").gameObject;
		menu.Play_btn = Label(menu.Menu, "Play_btn", "mm_play");
		menu.Resume_btn = Label(menu.Menu, "Resume_btn", "mm_resume");
		menu.Resume_btn.SetActive(false);
		Label(menu.Menu, "Settings_btn", "mm_settings");
		Label(menu.Menu, "Exit_btn", "mm_exit");
		// Cleared because Build can run again. These actions run after the named method, so Play
		// hides the menu and reveals Resume.
		Commands.Wiring.Clear();
		Commands.Wiring["H_Menu.MM_Play"] = () => { menu.Menu.SetActive(false); menu.Resume_btn.SetActive(true); };
		Commands.Wiring["H_Menu.MM_ResumeOrPause"] = () => menu.Menu.SetActive(false);
		// Starts inactive, so the profile panel stays hidden until something turns it on.
		GameObject profile = new GameObject("Profile");
		profile.SetActive(false);
		profile.AddComponent<H_profile>();
		Label(profile, "Title", "profile_title");
		Autofill.Child<InputField>(profile, "Name");
		menu.Profile = profile;
		new GameObject("_MainMenuBG");

		// Shared references a scene joins.
		towars.TovarList = goods;
		lootLoad.TovarList = goods;
		startSetup.TovarList = goods;
		ships.TovarList = goods;
		eventLoader.TovarList = goods;
		eventLoader.LootList = lootLoad.transform;
		resultWin.MySelf = resultWin.gameObject;
		ui.UI_evnt_revard = resultWin.gameObject;
		ui.UI_Journal = journal.gameObject;
		ui.UI_conf_qwest = qwest.gameObject;
		ui.UI_RepairServ = repair.gameObject;
		ui.UI_conf_team = team.gameObject;
		ui.UI_trum_storage_market = trum.gameObject;
		ui.UI_InfoBar = infoBar.gameObject;
		ui.UI_Zoom = zoom.gameObject;
		ui.UI_monetization = monetiz.gameObject;
		ui.UI_monetization_bougth = bought.gameObject;
		// Empty rather than null: Fill would otherwise give each int array DefaultArray (8) zero
		// entries, and Summary's start-items count would read 8.
		startSetup.StartType = new int[0];
		startSetup.StartCount = new int[0];

		config.AllSlots_New = Slots(config.transform);
		// Nine notifications, each with four parts and a text, matching NotifyIcon's size of 9.
		notify.Notify = new Image[9];
		for (int i = 0; i < 9; i++)
		{
			notify.Notify[i] = Autofill.Child<Image>(notify.gameObject, "Notify" + i);
			for (int c = 0; c < 4; c++) Autofill.Child<Image>(notify.Notify[i].gameObject, "Part" + c);
			Autofill.Child<Text>(notify.Notify[i].gameObject, "Text");
		}
		// Sizes must be in place before the Fill loop below, because Fill reads them only when it
		// creates a missing array.
		Autofill.Sizes["H_Notify.NotifyIcon"] = 9;
		Autofill.Sizes["H_Message.Btns"] = 3;
		message.MsgWin = Autofill.Child<Transform>(message.gameObject, "MsgWin").gameObject;
		message.MsgWin.SetActive(false);
		message.MessageText = Autofill.Child<Text>(message.MsgWin, "MessageText");
		message.Btns = new Button[3];
		// Make gives each Button a child named "Text", as a scene button would have.
		for (int i = 0; i < 3; i++) message.Btns[i] = (Button)Autofill.Make(typeof(Button), "Btn" + i, message.MsgWin.transform);
		Autofill.Sizes["H_Settings.Resol"] = 9;
		Autofill.Sizes["ConfigPanel.TowarsListSprite"] = 64;
		Autofill.Sizes["Trum_managment_new.Market_Categories"] = 11;
		Autofill.Sizes["Monetiz.MonetizBtn"] = 15;
		// Runs after every Add, since MapScene and the other builders look scene objects up in
		// Autofill.Scene.
		BuildPrefabs(core, lootLoad, ships, eventLoader, map);
		Scene_settings.Build();
		Scene_loot.Build(control);
		Scene_events.Build(journal, resultWin);
		Scene_crew.Build(team, qwest, config);
		Scene_towns.Build(config, ui, core, repair);
		// Passes a lookup into byName so the builder can reach any scene object by name.
		Scene_monsters.Build(n => byName[n], events, location, core);
		Scene_boarding.Build(control);
		Scene_coop.Build(ui, bought, network);
		Scene_combat.Build(config, network, control, ui);
		// Fill sets only null references, so values joined by hand above are kept. It visits only
		// the MonoBehaviours on each root object, not its children.
		foreach (GameObject g in awakeOrder)
			foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>()) Autofill.Fill(mb);
		Scene_map.Build(awakeOrder);
		Scene_parts.Build(awakeOrder);

		// Awake order the scripts rely on (H_Core last); objects not named here wake in creation order before it.
		string[] first = { "H_input", "TowarListLoad", "ConfigPanel", "Tutorial", "NEW_UI_aditional", "NewControlling", "T_Core", "Events", "H_Menu", "H_Message", "H_Settings", "H_Sound_Music", "ShipListLoader", "NewGlobalMap" };
		// Activating an object runs its Awake, so the order of this list is the wake order.
		foreach (string n in first) byName[n].SetActive(true);
		// Everything else wakes in creation order; H_Core and the names already woken are skipped.
		foreach (GameObject g in awakeOrder) if (g != hcore.gameObject && Array.IndexOf(first, g.name) < 0) g.SetActive(true);
		hcore.gameObject.SetActive(true);

		// The first frame runs every Start; then the panels a player opens later are closed.
		Engine.Step(1f / 60f);
		// Closed only after the first frame, so each panel's Start has already run once.
		foreach (GameObject panel in new[] { monetiz.gameObject, bought.gameObject, journal.gameObject, qwest.gameObject, repair.gameObject, resultWin.gameObject, zoom.gameObject })
			panel.SetActive(false);
	}

	// The 64 equipment slots of the outfitting screen: groups of a main slot and two perk slots, then single slots.
	static EquipSlot_new[] Slots(Transform parent)
	{
		// types[i] is each slot's kind, and main[i] is the index of the main slot in its group.
		var types = new AWE_global.SlotType[64];
		var main = new int[64];
		// Marks three consecutive slots as one group. Group(3, Parus) makes slots 3, 4 and 5 Parus
		// with main link 3.
		void Group(int at, AWE_global.SlotType t) { for (int i = 0; i < 3; i++) { types[at + i] = t; main[at + i] = at; } }
		// Default: an ungrouped RedO slot that is its own main slot. Slots 49 and 53 to 57 keep
		// this.
		for (int i = 0; i < 64; i++) { types[i] = AWE_global.SlotType.RedO; main[i] = i; }
		Group(0, AWE_global.SlotType.Parus); Group(3, AWE_global.SlotType.Parus); Group(6, AWE_global.SlotType.Parus);
		Group(9, AWE_global.SlotType.Zoom);
		Group(12, AWE_global.SlotType.Case); Group(15, AWE_global.SlotType.Case); Group(18, AWE_global.SlotType.Case);
		Group(21, AWE_global.SlotType.Guns);
		for (int g = 24; g < 36; g += 3) Group(g, AWE_global.SlotType.Artefact);
		Group(36, AWE_global.SlotType.Canons); Group(39, AWE_global.SlotType.Canons); Group(60, AWE_global.SlotType.Canons);
		AWE_global.SlotType[] single = { AWE_global.SlotType.Herb, AWE_global.SlotType.Case_color, AWE_global.SlotType.decor_nose, AWE_global.SlotType.decor_bort, AWE_global.SlotType.decor_aura, AWE_global.SlotType.decor_water, AWE_global.SlotType.decor_patch };
		// Slots 42 to 48 take the seven single kinds in order.
		for (int i = 0; i < single.Length; i++) types[42 + i] = single[i];
		types[50] = AWE_global.SlotType.Officer_Parus; types[51] = AWE_global.SlotType.Officer_Canon; types[52] = AWE_global.SlotType.Officer_Abordage;
		types[58] = AWE_global.SlotType.Flag; types[59] = AWE_global.SlotType.SHIP; types[63] = AWE_global.SlotType.Fraction;
		var slots = new EquipSlot_new[64];
		for (int i = 0; i < 64; i++)
		{
			GameObject g = new GameObject("Slot" + i);
			g.transform.SetParent(parent, false);
			g.AddComponent<Image>();
			Autofill.Child<Image>(g, "Icon");
			Autofill.Child<Image>(g, "Lock");
			EquipSlot_new e = g.AddComponent<EquipSlot_new>();
			e.EquipType = types[i];
			e.Auto_InedxNumber = i;
			e.MyMainLink = main[i];
			// True for every slot in a group. Slot 3: main[4] is 3, so grouped, perk links 4 and
			// 5. Slot 4: main 3 differs, so also links 4 and 5. Slot 42: main[43] is 43, so links
			// stay -1. The bound check keeps slot 63 from reading past the array.
			bool grouped = main[i] != i || (i + 1 < 64 && main[i + 1] == i);
			e.MyPerkLink_1 = grouped ? main[i] + 1 : -1;
			e.MyPerkLink_2 = grouped ? main[i] + 2 : -1;
			e.MyPerkLink_3 = -1;
			// Compares by declared enum value: every kind at or after Artefact except SHIP.
			e.CanBeEquipedAnywhere = types[i] >= AWE_global.SlotType.Artefact && types[i] != AWE_global.SlotType.SHIP;
			slots[i] = e;
		}
		return slots;
	}

	// A text the scene shows as it is: a child with a Text from the language table.
	static GameObject Label(GameObject parent, string name, string key)
	{
		// The text is looked up once, when the scene is built.
		Text t = Autofill.Child<Text>(parent, name);
		t.text = H_Localization.GetTextLang(key);
		return t.gameObject;
	}

	/// <summary>
	/// Created inactive so Awake waits for Build's wake order. A second Add of the same T replaces
	/// it in Autofill.Scene.
	/// </summary>
	static T Add<T>(string name) where T : MonoBehaviour
	{
		GameObject g = new GameObject(name);
		g.SetActive(false);
		T c = g.AddComponent<T>();
		Autofill.Scene[typeof(T)] = c;
		awakeOrder.Add(g);
		byName[name] = g;
		return c;
	}

	static H_camera Camera(string name, bool on)
	{
		H_camera h = Add<H_camera>(name);
		Autofill.Scene.Remove(typeof(H_camera));
		Camera cam = h.gameObject.AddComponent<Camera>();
		cam.enabled = on;
		// Only the two NPC cameras are built with Orbit off.
		h.Orbit = name != "CameraNPC" && name != "CameraNPCship";
		// The MainCamera tag is what Unity's Camera.main looks for.
		if (on) h.gameObject.tag = "MainCamera";
		h.FirstEyeCamera = Autofill.Child<Camera>(h.gameObject, "FirstEyeCamera").gameObject;
		h.SecondEyeCamera = Autofill.Child<Camera>(h.gameObject, "SecondEyeCamera").gameObject;
		return h;
	}

	// A prefab: kept under the inactive holder, so it never wakes; Instantiate makes active clones.
	public static GameObject Prefab(string name)
	{
		// worldPositionStays is false, so the template keeps its local position under the holder.
		GameObject g = new GameObject(name);
		g.transform.SetParent(Prefabs.transform, false);
		return g;
	}

	static void BuildPrefabs(T_Core core, TowarLootLoad lootLoad, ShipListLoader ships, New_Event_Loader eventLoader, NewGlobalMap map)
	{
		GameObject loot = Prefab("Loot");
		loot.AddComponent<Loot>();
		lootLoad.prefLoot = loot;

		GameObject shipParams = Prefab("ShipParams");
		shipParams.AddComponent<ShipParams>();
		ships.prefShip = shipParams;

		// Runs before MapScene, whose location table reads the core's Pref_Towers[0] for the fort
		// towers.
		ShipPrefabs.Build(core);
		// Hands MapScene the scene objects registered by Add, cast back from Autofill.Scene.
		MapScene.Build(map, (Events)Autofill.Scene[typeof(Events)], eventLoader, (Location_Load)Autofill.Scene[typeof(Location_Load)], (SeaHeightGrid)Autofill.Scene[typeof(SeaHeightGrid)], (SeaWaterAnim)Autofill.Scene[typeof(SeaWaterAnim)], (WeatherController)Autofill.Scene[typeof(WeatherController)]);
	}
}
