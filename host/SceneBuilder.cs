// The start: builds in code what Unity's first scene would hold (the scene-level scripts, the prefabs they
// instantiate, inspector references as blank placeholders) and runs the Awake/Start order the scripts rely on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class SceneBuilder
{
	public static GameObject Prefabs;
	static readonly List<GameObject> awakeOrder = new List<GameObject>();
	static readonly Dictionary<string, GameObject> byName = new Dictionary<string, GameObject>();

	// The global switches a scene would set; the host's options, all off by default.
	public static void Build(bool devMode = false, bool openMap = false, bool cheats = false, bool enabledGold = false, bool skipMainMenu = false)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Reset();
		Autofill.Scene.Clear();
		awakeOrder.Clear();
		byName.Clear();
		H_Core.DEV_MODE = devMode;
		H_Core.OPEN_MAP = openMap;
		H_Core.CHEATS = cheats;
		H_Core.ENABLED_GOLD = enabledGold;
		H_Core.SKIP_MAIN_MENU = skipMainMenu;

		Prefabs = new GameObject("Prefabs");
		Prefabs.SetActive(false);
		Transform goods = new GameObject("TowarsList").transform;
		Transform loot = new GameObject("LootTable").transform;

		// Scene objects in Start order (components start in the order they were added).
		H_input input = Add<H_input>("H_input");
		TowarListLoad towars = Add<TowarListLoad>("TowarListLoad");
		TowarLootLoad lootLoad = Add<TowarLootLoad>("TowarLootLoad");
		TowarStartSetup_Load startSetup = Add<TowarStartSetup_Load>("TowarStartSetup_Load");
		ShipListLoader ships = Add<ShipListLoader>("ShipListLoader");
		ships.Filename = "ShipList";
		New_Event_Loader eventLoader = Add<New_Event_Loader>("New_Event_Loader");
		SeaHeightGrid sea = Add<SeaHeightGrid>("SeaHeightGrid");
		SeaWaterAnim water = Add<SeaWaterAnim>("SeaWaterAnim");
		H_Notify notify = Add<H_Notify>("H_Notify");
		M_Event_ResultWin resultWin = Add<M_Event_ResultWin>("UI_evnt_revard");
		H_camera mainCam = Camera("H_Camera_Main", true);
		Camera("H_Camera_Map", false);
		H_camera zoomCam = Camera("H_Camera_Zoom", false);
		Camera("FreeCamera", false);
		Camera("CameraNPC", false);
		Camera("CameraNPCship", false);
		Auto_camera autoCam = Add<Auto_camera>("Auto_camera");
		autoCam.MainCamera = mainCam.GetComponent<Camera>();
		WeatherController weather = Add<WeatherController>("WeatherController");
		new GameObject("MainDirectionLight").AddComponent<Light>();
		ConfigPanel config = Add<ConfigPanel>("ConfigPanel");
		config.TowarsList = goods;
		Events events = Add<Events>("Events");
		T_Core core = Add<T_Core>("T_Core");
		core.LootTable = loot;
		NEW_UI_aditional ui = Add<NEW_UI_aditional>("NEW_UI_aditional");
		NewGlobalMap map = Add<NewGlobalMap>("NewGlobalMap");
		MapLoader mapLoader = Add<MapLoader>("MapLoader");
		Location_Load location = Add<Location_Load>("Location_Load");
		NewControlling control = Add<NewControlling>("NewControlling");
		H_Message message = Add<H_Message>("H_Message");
		H_Settings settings = Add<H_Settings>("H_Settings");
		settings.zoomCam = zoomCam;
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
		GameObject profile = new GameObject("Profile");
		profile.SetActive(false);
		profile.AddComponent<H_profile>();
		menu.Profile = profile;
		new GameObject("_MainMenuBG");

		// Shared references a scene joins.
		towars.TovarList = goods;
		lootLoad.TovarList = goods;
		startSetup.TovarList = goods;
		ships.TovarList = goods;
		eventLoader.TovarList = goods;
		eventLoader.LootList = loot;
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
		startSetup.StartType = new int[0];
		startSetup.StartCount = new int[0];

		BuildPrefabs(core, lootLoad, ships, eventLoader, map);

		foreach (GameObject g in awakeOrder)
			foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>()) Autofill.Fill(mb);

		// Awake order the scripts rely on (H_Core last); objects not named here wake in creation order before it.
		string[] first = { "H_input", "Tutorial", "NEW_UI_aditional", "NewControlling", "T_Core", "Events", "H_Menu", "H_Message", "H_Settings", "H_Sound_Music", "ShipListLoader", "TowarListLoad", "ConfigPanel", "NewGlobalMap" };
		foreach (string n in first) byName[n].SetActive(true);
		foreach (GameObject g in awakeOrder) if (g != hcore.gameObject) g.SetActive(true);
		hcore.gameObject.SetActive(true);
	}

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
		h.Orbit = name != "CameraNPC" && name != "CameraNPCship";
		if (on) h.gameObject.tag = "MainCamera";
		return h;
	}

	// A prefab: kept under the inactive holder, so it never wakes; Instantiate makes active clones.
	public static GameObject Prefab(string name)
	{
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

		ShipPrefabs.Build(core);
		MapScene.Build(map, (Events)Autofill.Scene[typeof(Events)], eventLoader, (Location_Load)Autofill.Scene[typeof(Location_Load)], (SeaHeightGrid)Autofill.Scene[typeof(SeaHeightGrid)], (SeaWaterAnim)Autofill.Scene[typeof(SeaWaterAnim)], (WeatherController)Autofill.Scene[typeof(WeatherController)]);
	}
}
