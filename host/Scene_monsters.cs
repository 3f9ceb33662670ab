// The host's part of the scene for weather and sea monsters: the cameras' rain and wind, the colours of the
// hours, the Leviathan (ColossusAttack) and the location prefabs of the kraken (type 88) and the sea serpent (type 87).
using UnityEngine;

public static class Scene_monsters
{
	public static void Build(System.Func<string, GameObject> scene, Events events, Location_Load location, T_Core core)
	{
		// Child 0 of a camera is its rain, child 1 its wind (Events.SetWeather, ColossusAttack); the eye cameras follow.
		foreach (string cam in new[] { "H_Camera_Main", "H_Camera_Map", "H_Camera_Zoom", "FreeCamera", "CameraNPC", "CameraNPCship" })
			RainAndWind(scene(cam).transform);

		// Night from hour 23 to 4 (Events.SetWeather shows the moon then), the brightest light at midday (Events:3123 reads 24 of each).
		events.HoursColor_Light = new Color[24];
		events.HoursColor_HAZE = new Color[24];
		events.HoursColor_Fog = new Color[24];
		events.HoursColor_Shadow = new Color[24];
		for (int h = 0; h < 24; h++)
		{
			float b = Mathf.Clamp01(Mathf.Sin((h - 4f) / 19f * Mathf.PI));
			events.HoursColor_Light[h] = new Color(0.15f + 0.85f * b, 0.17f + 0.8f * b, 0.3f + 0.65f * b, 1f);
			events.HoursColor_HAZE[h] = new Color(0.3f + 0.7f * b, 0.3f + 0.6f * b, 0.4f + 0.4f * b, 0.2f + 0.6f * (1f - b));
			events.HoursColor_Fog[h] = new Color(0.1f + 0.5f * b, 0.12f + 0.58f * b, 0.2f + 0.6f * b, 1f);
			events.HoursColor_Shadow[h] = new Color(0.08f + 0.32f * b, 0.08f + 0.32f * b, 0.15f + 0.25f * b, 1f);
		}

		BuildLeviathan();
		GameObject shoot = core.Pref_Towers[0].GetComponent<Ship>().Shoot;
		location.Prefabs[88] = Kraken(shoot);
		location.Prefabs[87] = Serpent(shoot);
	}

	static void RainAndWind(Transform cam)
	{
		Transform[] eyes = new Transform[cam.childCount];
		for (int i = 0; i < eyes.Length; i++) eyes[i] = cam.GetChild(i);
		Autofill.Child<ParticleSystem>(cam.gameObject, "Rain").enableEmission = Events.RAIN;
		Autofill.Child<ParticleSystem>(cam.gameObject, "Wind").enableEmission = Events.WIND;
		foreach (Transform e in eyes) { e.SetParent(null, false); e.SetParent(cam, false); }
	}

	// The Leviathan: 0 the monster (its jaws), 1 the marked spot, 2 cinematic cameras, 3-7 its one-shot effects.
	static void BuildLeviathan()
	{
		GameObject g = new GameObject("ColossusAttack");
		g.SetActive(false);
		Transform monster = Autofill.Child<Transform>(g, "Collosus");
		Transform[] mouth = { Autofill.Child<Transform>(monster.gameObject, "Mouth0"), Autofill.Child<Transform>(monster.gameObject, "Mouth1") };
		Telegraph mark = Telegraph(Autofill.Child<Transform>(g, "Telegraph").gameObject, 1.5f);
		Transform cinema = Autofill.Child<Transform>(g, "Cinematic");
		Camera[] cams = new Camera[2];
		for (int i = 0; i < cams.Length; i++)
		{
			cams[i] = Autofill.Child<Camera>(cinema.gameObject, "Cinematic" + i);
			cams[i].enabled = false;
			RainAndWind(cams[i].transform);
		}
		foreach (string n in new[] { "Smash", "Spray", "Sinking", "Rise", "Foam" })
		{
			ParticleSystem p = Autofill.Child<ParticleSystem>(g, n);
			p.loop = false;
			p.duration = 1f;
		}
		ColossusAttack c = g.AddComponent<ColossusAttack>();
		c.MyCollosus = monster;
		c.MyTelegraph = mark;
		c.MyCinematic = cams;
		c.Mouth = mouth;
		c.Collosus_Seconds_min = 8f;
		c.Collosus_Seconds_max = 14f;
		c.LeviAttack = new AudioClip();
		g.SetActive(true);
	}

	// A monster is a tower ship (its stats by the location's creature ID) without guns or artefacts: one shoot point.
	static Ship Creature(string name, GameObject shoot)
	{
		Ship s = ShipPrefabs.Hull(name, true, 0, shoot).GetComponent<Ship>();
		while (s.MyShootPoints.childCount > 1) Object.DestroyImmediate(s.MyShootPoints.GetChild(1).gameObject);
		return s;
	}

	// The kraken: twelve tentacles around, a head, and the strike mark that hurts the ships under it. It lies in the
	// water, with no hull for a ship placed beside it to be pushed off (the serpent keeps its hull to ram, Ship.AwakeCollision.cs).
	static GameObject Kraken(GameObject shoot)
	{
		Ship s = Creature("Kraken", shoot);
		Object.DestroyImmediate(s.GetComponent<Collider>());
		GameObject g = s.gameObject;
		Octopus_kraken k = g.AddComponent<Octopus_kraken>();
		k.Me = s;
		k.Laps = new GameObject[12];
		for (int i = 0; i < k.Laps.Length; i++)
		{
			GameObject lap = Autofill.Child<Animation>(g, "Lap" + i).gameObject;
			lap.transform.localPosition = new Vector3(Mathf.Sin(i * 0.5236f) * 1.8f, 0f, Mathf.Cos(i * 0.5236f) * 1.8f);
			lap.AddComponent<MeshRenderer>();
			k.Laps[i] = lap;
		}
		k.Head = Autofill.Child<MeshRenderer>(g, "Head").transform;
		Telegraph attack = Telegraph(Autofill.Child<Transform>(g, "Attack").gameObject, 1.2f);
		attack.WithDamage = true;
		attack.DmgStartAfterSec = attack.DmgEndAfterSec = 1.2f;
		attack.DmgCase = 60;
		attack.DmgPars = 30;
		attack.DmgTeam = 20;
		k.Attack = attack;
		k.DeathSound = Autofill.Child<AudioSource>(g, "DeathSound");
		k.CrabSound = Autofill.Child<AudioSource>(g, "CrabSound");
		return g;
	}

	// The sea serpent: segments 0-2 and the head 3 (the ship, Location_Load:213), then the head's parts that do not roll.
	static GameObject Serpent(GameObject shoot)
	{
		GameObject g = SceneBuilder.Prefab("SeaSerpent");
		UNICORN_part[] parts = new UNICORN_part[4];
		for (int i = 0; i < 3; i++)
		{
			GameObject seg = Autofill.Child<MeshFilter>(g, "Segment" + i).gameObject;
			seg.AddComponent<MeshRenderer>();
			seg.transform.localPosition = new Vector3((i - 3) * 2.5f, 0f, 0f);
			parts[i] = seg.AddComponent<UNICORN_part>();
			parts[i].its_Hwist = i == 2;
		}
		Ship s = Creature("SerpentHead", shoot);
		s.transform.SetParent(g.transform, false);
		s.gameObject.AddComponent<MeshFilter>();
		UNICORN_part head = s.gameObject.AddComponent<UNICORN_part>();
		head.its_Head = true;
		head.MyShip = s;
		head.HeadTech = Autofill.Child<MeshRenderer>(g, "HeadTech").transform;
		head.Death = Autofill.Child<AudioSource>(g, "Death");
		foreach (UNICORN_part p in new[] { parts[0], parts[1], parts[2], head })
		{
			p.HEAD = new Mesh { name = "HEAD" };
			p.HEADHALF = new Mesh { name = "HEADHALF" };
			p.BACK = new Mesh { name = "BACK" };
			p.HALFBACK = new Mesh { name = "HALFBACK" };
		}
		return g;
	}

	static Telegraph Telegraph(GameObject g, float radius)
	{
		g.AddComponent<MeshRenderer>();
		Telegraph t = g.AddComponent<Telegraph>();
		t.SetParams_Circle(radius);
		return t;
	}
}
