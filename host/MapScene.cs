// The host's part of the scene: the world map, events, locations, sea and weather objects and their prefabs.
// Blank placeholders named after what they stand for, shaped by the GetChild/GetComponent chains the scripts walk.
using UnityEngine;
using UnityEngine.UI;

public static class MapScene
{
	public static void Build(NewGlobalMap map, Events events, New_Event_Loader eventLoader, Location_Load location, SeaHeightGrid sea, SeaWaterAnim water, WeatherController weather)
	{
		BuildMap(map);
		BuildEvents(events, eventLoader);
		BuildLocations(location);
		BuildSea(sea, water);
		BuildSky(events);

		// The result window is placed by its RectTransform (M_Event_ResultWin:82).
		M_Event_ResultWin resultWin = (M_Event_ResultWin)Autofill.Scene[typeof(M_Event_ResultWin)];
		if (!(resultWin.transform is RectTransform)) resultWin.gameObject.AddComponent<RectTransform>();
		if (resultWin.Choose == null)
		{
			// Reward buttons: child 0 the amount Text, child 1 the icon Image (M_Event_ResultWin:198-230).
			Transform holder = Child<Transform>("Choose", resultWin.transform);
			resultWin.Choose = new Button[5];
			for (int i = 0; i < resultWin.Choose.Length; i++)
			{
				Image img = Child<Image>("Choose" + i, holder);
				resultWin.Choose[i] = img.gameObject.AddComponent<Button>();
				Child<Text>("Count", img.transform);
				Child<Image>("Icon", img.transform);
			}
		}
	}

	// The map lies in the x/z plane: its local x/y (sprites, fog tiles, markers) map to world x/z.
	static void BuildMap(NewGlobalMap map)
	{
		Transform mt = map.transform;
		mt.rotation = Quaternion.Euler(90f, 0f, 0f);
		Autofill.Sizes["NewGlobalMap.AllMapSliced"] = 512;
		Autofill.Sizes["NewGlobalMap.FractionFlags"] = 10;
		Autofill.Sizes["NewGlobalMap.MapSignatures"] = 0;

		// Fog tile template (NGM.Start clones it 512 times, then destroys it).
		GameObject hider = SceneBuilder.Prefab("MapHider");
		hider.AddComponent<SpriteRenderer>();
		hider.AddComponent<MapHider>();
		map.MapHider = hider;

		map.MySelection = Child<SpriteRenderer>("MySelection", mt).transform;
		map.MySelection.GetComponent<Renderer>().enabled = false;

		// The player's marker: child 0 the ship picture, whose children 3 and 4 are the flags (Ship.SwimLooksSearch.cs:624).
		map.ShipPoint = Child<Transform>("ShipPoint", mt);
		ShipPicture(map.ShipPoint);
		// Other players' markers have the same shape (H_Network:1248-1261).
		H_Network network = (H_Network)Autofill.Scene[typeof(H_Network)];
		if (network.OtherShipOnMap_Prefab == null)
		{
			GameObject other = SceneBuilder.Prefab("OtherShipOnMap");
			other.AddComponent<SpriteRenderer>();
			other.AddComponent<MapShip>();
			ShipPicture(other.transform);
			network.OtherShipOnMap_Prefab = other;
		}

		// Route points: at least MyWay's 270, hidden until a route is drawn.
		Transform way = Child<Transform>("WayPoints", mt);
		map.WayPoints = new SpriteRenderer[270];
		for (int i = 0; i < map.WayPoints.Length; i++)
		{
			map.WayPoints[i] = Child<SpriteRenderer>("WayPoint" + i, way);
			map.WayPoints[i].gameObject.SetActive(false);
		}

		// The quest list shown at the drop point, with its text inside.
		map.QwestList = Child<Transform>("QwestList", mt);
		map.QwestListText = Child<Text>("QwestListText", map.QwestList);
		map.QwestListShadow = Child<SpriteRenderer>("QwestListShadow", mt).transform;
		map.QwestList.gameObject.SetActive(false);
		map.QwestListShadow.gameObject.SetActive(false);
		// It fades out by itself some 1.75 s after it shows: its background, its text and the shadow.
		AutoHideQwestList fade = map.QwestList.gameObject.AddComponent<AutoHideQwestList>();
		fade.hide = new[] { Child<Image>("Background", map.QwestList) };
		fade.StartColor = new Color[1];
		fade.Texter = map.QwestListText;
		fade.Shadowr = map.QwestListShadow.GetComponent<SpriteRenderer>();

		// Scenery blocks: children 0..3 are the up/left/down/right quarters (NGM:366-371), plus a Collider.
		map.CONT_33 = Scenery("CONT_33");
		map.CONT_44 = Scenery("CONT_44");
		map.CONT_52 = Scenery("CONT_52");
		map.CONT_63 = Scenery("CONT_63");
		map.CONT_73 = Scenery("CONT_73");
		map.CONT_95 = Scenery("CONT_95");
	}

	static void ShipPicture(Transform marker)
	{
		Transform picture = Child<SpriteRenderer>("ShipPicture", marker).transform;
		string[] parts = { "Hull", "Sails", "Wake", "FlagMain", "FlagStern" };
		for (int i = 0; i < parts.Length; i++)
		{
			if (i < 3) { Child<SpriteRenderer>(parts[i], picture); continue; }
			MeshRenderer r = Child<MeshRenderer>(parts[i], picture);
			r.material = new Material { name = "FlagMaterial" };
			r.gameObject.AddComponent<MeshFilter>();
			Autofill.Fill(r.gameObject.AddComponent<H_Flag>());
		}
	}

	static GameObject Scenery(string name)
	{
		GameObject g = SceneBuilder.Prefab(name);
		g.AddComponent<BoxCollider>();
		foreach (string q in new[] { "Quarter_UP", "Quarter_LEFT", "Quarter_DOWN", "Quarter_RGHT" })
			Child<Transform>(q, g.transform);
		return g;
	}

	static void BuildEvents(Events events, New_Event_Loader eventLoader)
	{
		GameObject holder = SceneBuilder.Prefab("Event_HOLDER");
		holder.AddComponent<NewEvent>();
		eventLoader.Event_HOLDER = holder;

		// Map marker: children 0 flag, 1 click highlight, 2 fight mark, 3/4 legendary/available badges,
		// 5/6 price up/down (Events:2438-2540, New_Event_Loader:297-597), 7 map highlight.
		GameObject point = SceneBuilder.Prefab("Event_Point_Prefab");
		point.AddComponent<SpriteRenderer>();
		SphereCollider col = point.AddComponent<SphereCollider>();
		col.radius = 0.05f;
		point.AddComponent<H_UI_button>();
		PointOnMap pom = point.AddComponent<PointOnMap>();
		Child<SpriteRenderer>("Flag", point.transform);
		pom.ClickHighlight = Child<SpriteRenderer>("ClickHighlight", point.transform).gameObject;
		foreach (string n in new[] { "FightMark", "LegendaryBadge", "AvailableBadge", "PriceUp", "PriceDown" })
			Child<SpriteRenderer>(n, point.transform);
		pom.MapHighlight = Child<SpriteRenderer>("MapHighlight", point.transform).gameObject;
		pom.MyCollision = col;
		eventLoader.Event_Point_Prefab = point;

		GameObject radial = SceneBuilder.Prefab("Event_Radial_Prefab");
		radial.AddComponent<SpriteRenderer>();
		eventLoader.Event_Radial_Prefab = radial;

		Autofill.Sizes["New_Event_Loader.Points_View_List"] = 11;
		Autofill.Sizes["Events.EventsIcons"] = 7;
		foreach (string f in new[] { "init_as_quest", "init_as_questChangeTeam", "init_frac", "init_angle", "init_coord", "init_param", "init_loot" })
			Autofill.Sizes["Events." + f] = 32;
		foreach (string f in new[] { "FightBAR_skipSpeed", "FightBAR_skipValue", "FightBar_event", "FightBAR_appearCURR", "FightBAR_appearTARG", "FightBAR_slide_CURR", "FightBAR_slide_TARG" })
			Autofill.Sizes["Events." + f] = 3;

		events.skipEnem1 = events.skipEnem2 = events.skipEnem3 = new Color(1f, 0.2f, 0.2f, 1f);
		events.skipAllay1 = events.skipAllay2 = events.skipAllay3 = new Color(0.2f, 0.4f, 1f, 1f);

		// Fight bars: three hidden bars, each with its fill images, auto mark, flags, title and button icon.
		Transform bars = Child<Transform>("FightBARs", events.transform);
		events.FightBAR = new GameObject[3];
		events.FightBAR_rect = new RectTransform[3];
		events.FightBAR_skip1 = new Image[3];
		events.FightBAR_skip2 = new Image[3];
		events.FightBAR_skip3 = new Image[3];
		events.FightBAR_auto = new GameObject[3];
		events.FightBAR_f1 = new Image[3];
		events.FightBAR_f2 = new Image[3];
		events.FightBAR_title = new Text[3];
		events.FightBAR_icon = new Image[3];
		for (int i = 0; i < 3; i++)
		{
			RectTransform bar = Child<RectTransform>("FightBAR" + i, bars);
			events.FightBAR[i] = bar.gameObject;
			events.FightBAR_rect[i] = bar;
			events.FightBAR_skip1[i] = Child<Image>("Skip1", bar);
			events.FightBAR_skip2[i] = Child<Image>("Skip2", bar);
			events.FightBAR_skip3[i] = Child<Image>("Skip3", bar);
			events.FightBAR_auto[i] = Child<Image>("Auto", bar).gameObject;
			events.FightBAR_f1[i] = Child<Image>("Flag1", bar);
			events.FightBAR_f2[i] = Child<Image>("Flag2", bar);
			events.FightBAR_title[i] = Child<Text>("Title", bar);
			events.FightBAR_icon[i] = Child<Image>("Icon", bar);
			events.FightBAR_icon[i].gameObject.AddComponent<Button>();
			bar.gameObject.SetActive(false);
		}
		events.FightBAR_shadow = Child<Image>("FightBAR_shadow", events.transform);
		events.FightBAR_shadow.gameObject.SetActive(false);
	}

	static void BuildLocations(Location_Load location)
	{
		Autofill.Sizes["Location_Load.PlayerSpoun"] = 7;
		location.Loca_Holder = SceneBuilder.Prefab("Loca_Holder");
		location.NPC_night = SceneBuilder.Prefab("NPC_night");
		// Object types of the location files (Location_Load:112-250); 100/101 are ship spawns.
		location.Prefabs = new GameObject[102];
		for (int i = 0; i < location.Prefabs.Length; i++)
		{
			location.Prefabs[i] = SceneBuilder.Prefab("LocationObject" + i);
			if (i >= 100) location.Prefabs[i].AddComponent<ShipSpoun>();
		}
		// 58-65 a fort's towers: the tower ship (ShipPrefabs), a Ship at the root.
		for (int i = 58; i <= 65; i++) location.Prefabs[i] = ((T_Core)Autofill.Scene[typeof(T_Core)]).Pref_Towers[0];
		// 66 a gate, 67 the place that burns ships of the Returned.
		location.Prefabs[66].AddComponent<Gates>();
		location.Prefabs[67].AddComponent<BurnReturners>();
	}

	static void BuildSea(SeaHeightGrid sea, SeaWaterAnim water)
	{
		sea.HEIGHT80 = new float[6400];
		sea.HEIGHT_NEW = new float[6400];
		sea.boxpref = SceneBuilder.Prefab("SeaHeightBox");

		// The water: a mesh with mesh tiles as children (SeaWaterAnim.ChangeQuality/SetHighWater).
		water.gameObject.AddComponent<MeshFilter>();
		water.gameObject.AddComponent<MeshRenderer>();
		for (int i = 0; i < 4; i++)
		{
			Child<MeshFilter>("WaterTile" + i, water.transform).gameObject.AddComponent<MeshRenderer>();
		}
		water.MyWind = water.gameObject.AddComponent<AudioSource>();
		GameObject reflector = new GameObject("Reflector");
		reflector.SetActive(false);
		water.Reflector = reflector;
		Autofill.Sizes["SeaWaterAnim.waterAnim"] = 28;
	}

	static void BuildSky(Events events)
	{
		// Sun/moon pivot: SkyBoxTranform.GetChild(0) (WeatherController.SetLightPos, Events:3360).
		Transform skyT = new GameObject("SkyBoxTranform").transform;
		Transform pivot = Child<Transform>("SunMoonPivot", skyT);
		events.SkyBoxTranform = skyT;
		events.Sun = Child<SpriteRenderer>("Sun", pivot);
		events.Moon = Child<SpriteRenderer>("Moon", pivot);
		events.MoonHalf = Child<SpriteRenderer>("MoonHalf", pivot);
		events.StarsTransfor = Child<Transform>("Stars", skyT);

		// The skybox that follows the camera; child 1 holds the sky decorations (WeatherController:188 uses 17..20).
		GameObject sky = new GameObject("SkyBox");
		sky.SetActive(false);
		sky.AddComponent<MeshRenderer>().material = new Material { name = "SkyBoxMaterial" };
		Child<Transform>("SkyDome", sky.transform);
		Transform decor = Child<Transform>("SkyDecor", sky.transform);
		for (int i = 0; i < 21; i++) Child<Transform>("SkyDecor" + i, decor);
		sky.AddComponent<SkyBoxAlign>();
		sky.SetActive(true);

		if (GameObject.Find("MainDirectionLight") == null) new GameObject("MainDirectionLight").AddComponent<Light>();
	}

	static T Child<T>(string name, Transform parent) where T : Component
	{
		GameObject g = new GameObject(name);
		g.transform.SetParent(parent, false);
		if (typeof(T) == typeof(Transform)) return (T)(Component)g.transform;
		return g.AddComponent<T>();
	}
}
