// The host's part of the scene: the ship prefab and the prefabs that ships and fights instantiate.
// Plain placeholders named after what they stand for; each carries the components the scripts look up on it.
using UnityEngine;
using UnityEngine.UI;

public static class ShipPrefabs
{
	static readonly string[] artefactNames = { "Shield", "Healer", "Reloader", "Octopus", "Meteor", "Lightning", "Turbo", "Mortar",
		"MultiBarrel", "Flamethrower", "Magnet", "Mine", "Rotor", "IceRain", "Poison", "Kraken" };

	public static void Build(T_Core core)
	{
		core.MapSmall0 = new Material { name = "MapSmall0" };
		core.MapSmall1 = new Material { name = "MapSmall1" };
		core.MapSmall2 = new Material { name = "MapSmall2" };
		core.Ship_Cases_Mtrl = new Material[8];
		for (int i = 0; i < core.Ship_Cases_Mtrl.Length; i++) core.Ship_Cases_Mtrl[i] = new Material { name = "ShipCase" + i };

		// Effects: a particle burst that switches itself off and is gone (H_FX).
		core.SinkinPFX_prefab = Effect("SinkinPFX", 2f);
		core.EpicBoomPFX_prefab = Effect("EpicBoomPFX", 1f);
		core.MiddleBoomPFX_prefab = Effect("MiddleBoomPFX", 1f);
		core.SmallBoomPFX_prefab = Effect("SmallBoomPFX", 0.5f);
		core.CollidePFX_prefab = Effect("CollidePFX", 0.5f);
		core.EpicWaterSplash = Effect("EpicWaterSplash", 1f);
		core.SinkinFast = Effect("SinkinFast", 2f);
		core.SmallWaterSplash = Effect("SmallWaterSplash", 0.5f);
		core.CatchCanonball = Effect("CatchCanonball", 0.5f);
		core.HitFX_Shield = Effect("HitFX_Shield", 0.5f);
		core.Meteor = Effect("Meteor", 3f);
		core.Flash = Effect("Flash", 0.5f);
		core.IceRain = Effect("IceRain", 3f);
		core.FastRepair_Pref = Flare("FastRepair");
		core.FastRELOADER_Pref = Flare("FastReloader");
		GameObject shoot = Effect("Shoot", 0.3f);

		GameObject hp = SceneBuilder.Prefab("HPDamage");
		hp.AddComponent<TextMesh>();
		DamageFadeText fade = hp.AddComponent<DamageFadeText>();
		fade.SpeedMoveUp = 0.3f;
		fade.FadeSpeed = 1f;
		core.HPDamage = hp;

		// Cannonballs, one per ammunition kind (Tovar._UnvrsalSysIndex); the magnet finds them by tag.
		GameObject ball = SceneBuilder.Prefab("CanonBall");
		ball.tag = "cball";
		WithRenderer(ball);
		CanonBall cb = ball.AddComponent<CanonBall>();
		cb.HitFX_layer1 = Effect("HitFX_layer1", 0.5f);
		cb.HitFX_layer2 = Effect("HitFX_layer2", 0.5f);
		cb.HitFX_layer3 = Effect("HitFX_layer3", 0.5f);
		core.AllSnarTypeList = new[] { ball, ball, ball, ball };

		// Pickups: prefab 0 coins, 1 and 2 goods; tagged for the loot scan, a renderer and three children (Put_PickUp hides or drops them).
		core.Pref_PickUp = new[] { BuildPickUp("PickUp_Coins"), BuildPickUp("PickUp_Barrel"), BuildPickUp("PickUp_Crate") };

		GameObject delay = SceneBuilder.Prefab("DelayAttak");
		delay.AddComponent<DelayDamageProc>();
		core.DelayAttak = delay;

		GameObject mine = SceneBuilder.Prefab("Mine");
		WithRenderer(mine);
		mine.AddComponent<MineOnWaves>();
		core.MinePrefab = mine;

		// Octopus: eight tentacles, each with an animation.
		GameObject octo = SceneBuilder.Prefab("Octopus");
		for (int i = 0; i < 8; i++)
		{
			GameObject t = Autofill.Child<Transform>(octo, "Tentacle" + i).gameObject;
			t.transform.localPosition = new Vector3(i < 4 ? -0.3f : 0.3f, 0f, (i % 4) * 0.2f - 0.3f);
			t.AddComponent<Animation>();
			WithRenderer(t);
		}
		octo.AddComponent<Octopus>();
		core.Octopus = octo;

		// Artefact models (type n uses entry n-1): particle children (mortar, barrels, flames, magnet, mine), child 0 also a rotor.
		core.Pref_Artefacts = new GameObject[artefactNames.Length];
		for (int i = 0; i < artefactNames.Length; i++)
		{
			GameObject a = SceneBuilder.Prefab("Artefact_" + artefactNames[i]);
			WithRenderer(a);
			GameObject c0 = Autofill.Child<ParticleSystem>(a, "Part0").gameObject;
			c0.AddComponent<H_AnimRotation>();
			Autofill.Child<ParticleSystem>(a, "Part1");
			Autofill.Child<ParticleSystem>(a, "Part2");
			core.Pref_Artefacts[i] = a;
		}

		GameObject tele = SceneBuilder.Prefab("Telegraph");
		BuildTelegraph(tele);
		core._Telegraph = tele;
		core.Marker = BuildMarker();

		// Hulls 0..8 (ParamsLink.CaseIndex), bigger hulls carry more artefacts.
		core.Pref_Ranks = new GameObject[9];
		for (int i = 0; i < core.Pref_Ranks.Length; i++)
			core.Pref_Ranks[i] = Hull("Ship" + i, false, Mathf.Min(4, 1 + i / 2), shoot);
		core.Pref_Towers = new[] { Hull("Tower", true, 1, shoot) };
	}

	public static GameObject Hull(string name, bool tower, int artefacts, GameObject shoot)
	{
		GameObject g = SceneBuilder.Prefab(name);
		g.tag = "Ship";
		// The visual chain comes first: Ship.Awake takes child 0 and its child 0, SetCaseColor the renderer below them.
		GameObject model = Autofill.Child<Transform>(g, "Model").gameObject;
		GameObject visual = Autofill.Child<Transform>(model, "Visual").gameObject;
		WithRenderer(Autofill.Child<Transform>(visual, "Hull").gameObject);

		g.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 1.5f);
		Rigidbody body = g.AddComponent<Rigidbody>();
		body.isKinematic = tower;
		body.drag = 0.3f;
		body.angularDrag = 2f;
		body.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
		g.AddComponent<AudioSource>();
		Ship s = g.AddComponent<Ship>();
		s.IsTower = tower;
		s.is_AI = tower;
		s.MyVisualTransform = tower ? model.transform : visual.transform;
		s.MyNewVisualTransform = model.transform;
		s.Shoot = shoot;
		s.ArtefactsLimit = artefacts;
		s.ArtefactOnBoard = new int[4];
		s.ArtefactTovar = new Tovar[4];

		// Shoot points: the left half, then the right half; targets and artefact places; all with renderers the ship hides.
		s.MyShootPoints = Points(g, "MyShootPoints", 8);
		s.MyShootTargets = Points(g, "MyShootTargets", 6);
		s.ArtefactPlacingGO = Points(visual, "ArtefactPlacingGO", 4);
		s.Telegraph_LEFT = BuildTelegraph(Autofill.Child<Transform>(g, "Telegraph_LEFT").gameObject);
		s.Telegraph_RIGHT = BuildTelegraph(Autofill.Child<Transform>(g, "Telegraph_RIGHT").gameObject);

		s.MapFP = WithRenderer(Autofill.Child<Transform>(visual, "MapFP").gameObject).transform;
		s.MapPointFP = Autofill.Child<Transform>(s.MapFP.gameObject, "MapPointFP");
		s.NotFirstPerson = WithRenderer(Autofill.Child<Transform>(visual, "NotFirstPerson").gameObject).gameObject;
		s.ParusesModel = WithRenderer(Autofill.Child<Transform>(visual, "Paruses").gameObject);
		s.ParusesModelCloth = WithRenderer(Autofill.Child<Transform>(visual, "ParusesCloth").gameObject);
		s.ParusesModelCloth.gameObject.AddComponent<Cloth>();
		s.Compass = new TextMesh[4];
		s.Canons = new Transform[4];
		s.ShootPoint = new Transform[4];
		s.Damages = new GameObject[6];
		s.ParusesDamage = new Material[3];

		s.FlagsArray = new H_Flag[3];
		for (int i = 0; i < s.FlagsArray.Length; i++)
		{
			GameObject f = Autofill.Child<MeshFilter>(visual, "Flag" + i).gameObject;
			WithRenderer(f);
			s.FlagsArray[i] = f.AddComponent<H_Flag>();
		}
		GameObject officers = Autofill.Child<ParticleSystem>(visual, "Officers").gameObject;
		s.Officers1 = officers.AddComponent<PFX_Officers>();
		// The pirate on deck, shown only in the ship's close-up (Ship.cs:449): his body and head sway.
		PirateOnShip pirate = Autofill.Child<PirateOnShip>(visual, "PirateOnShip");
		pirate.Case = Autofill.Child<Transform>(pirate.gameObject, "Case");
		pirate.Head = Autofill.Child<Transform>(pirate.Case.gameObject, "Head");
		s.PirateOnShip = pirate.gameObject;
		s.PirateOnShip.SetActive(false);

		GameObject splash = Autofill.Child<Transform>(g, "WaterSplashBlock").gameObject;
		Autofill.Child<ParticleSystem>(splash, "Splash0");
		Autofill.Child<ParticleSystem>(splash, "Splash1");
		s.WaterSplashBlock = splash;
		s.DestructibleHolder = Autofill.Child<MeshFilter>(model, "DestructibleHolder").transform;
		WithRenderer(s.DestructibleHolder.gameObject);

		s.Decor_NOSE = Decor(visual, "Decor_NOSE", false, false);
		s.Decor_BORT = Decor(visual, "Decor_BORT", true, false);
		s.Decor_AURA = Decor(visual, "Decor_AURA", false, true);
		s.Decor_WATR = Decor(g, "Decor_WATR", false, true);
		s.Decor_PTCH = Decor(g, "Decor_PTCH", false, true);

		s.BoardingMAIN = BuildBoarding(visual, s);
		// The boarding areas at the two sides, off until the ship's sails are torn (Ship.Update.cs).
		s.BoardingArea1 = Side(g, "BoardingArea1", -0.5f);
		s.BoardingArea2 = Side(g, "BoardingArea2", 0.5f);

		// The equipment screen's close-ups (EquipSlot_new.ClickME): 8 the nose, 9 the herb, 10 flag and fraction, 11 colour and decor.
		Autofill.Sizes["Ship.LeftRightDamageCamera"] = 12;
		Autofill.Fill(s);
		// References the ship fills in while it plays stay empty: their placeholders go again.
		foreach (GameObject o in s.ArtefactGO) Object.DestroyImmediate(o);
		foreach (Component c in new Component[] { s.MagnCache, s.FlameCache, s.MyMarkerLabel }) Object.DestroyImmediate(c.gameObject);
		foreach (GameObject o in new[] { s.TargetLeft, s.TargetRight, s.CanonBall_pref, s.MyMarker }) Object.DestroyImmediate(o);
		s.ArtefactGO = new GameObject[4];
		s.TargetLeft = s.TargetRight = s.CanonBall_pref = s.MyMarker = null;
		s.MagnCache = s.FlameCache = null;
		s.MyMarkerLabel = null;
		foreach (Camera c in s.LeftRightDamageCamera) c.enabled = false;
		return g;
	}

	// The boarding deck: the crew slots (own half, then boarders), each a Crew with the parts Boarding and Crew use.
	static Boarding BuildBoarding(GameObject parent, Ship ship)
	{
		GameObject g = Autofill.Child<Transform>(parent, "Boarding").gameObject;
		g.SetActive(false);
		Boarding b = g.AddComponent<Boarding>();
		b.enabled = false;
		b.MyShip = ship;
		b.CameraCentrate = Autofill.Child<Transform>(g, "CameraCentrate");
		b._Crew = new GameObject[8];
		b._CrewAsCrew = new Crew[8];
		for (int i = 0; i < b._Crew.Length; i++)
		{
			GameObject m = Autofill.Child<Transform>(g, "Crew" + i).gameObject;
			Crew c = m.AddComponent<Crew>();
			GameObject pivot = Autofill.Child<Transform>(m, "Pivot").gameObject;
			c.Men = Autofill.Child<Animation>(pivot, "Men");
			GameObject bar = Autofill.Child<SpriteRenderer>(m, "HPbarHolder").gameObject;
			Autofill.Child<SpriteRenderer>(bar, "Frame");
			c.HP_bar = Autofill.Child<SpriteRenderer>(bar, "HP_bar").gameObject;
			for (int k = 0; k < 8; k++) Autofill.Child<SpriteRenderer>(c.HP_bar, "Segment" + k);
			c.Rope = Autofill.Child<Animation>(m, "Rope").gameObject;
			c.ShootPFX = Autofill.Child<ParticleSystem>(m, "ShootPFX");
			c.Miss = new ParticleSystem[3];
			for (int k = 0; k < 3; k++) c.Miss[k] = Autofill.Child<ParticleSystem>(m, "Miss" + k);
			c.Shield = Autofill.Child<SpriteRenderer>(m, "Shield");
			c.Reload = Autofill.Child<SpriteRenderer>(m, "Reload");
			c.Priored = Autofill.Child<SpriteRenderer>(m, "Priored");
			b._Crew[i] = m;
			b._CrewAsCrew[i] = c;
		}
		return b;
	}

	static GameObject Side(GameObject ship, string name, float x)
	{
		GameObject a = Autofill.Child<Transform>(ship, name).gameObject;
		a.transform.localPosition = new Vector3(x, 0f, 0f);
		a.SetActive(false);
		return a;
	}

	// The targeting zone: Telegraph with its renderer and six marking parts (WeatherController hides them).
	static Telegraph BuildTelegraph(GameObject g)
	{
		WithRenderer(g);
		for (int i = 0; i < 6; i++) WithRenderer(Autofill.Child<Transform>(g, "Part" + i).gameObject);
		return g.AddComponent<Telegraph>();
	}

	// The floating marker above a ship: 1-3 sail/hull/crew bars (fill image at child 0/0), 4 aim fill with two marks,
	// 6 ally mark, 7 quest mark, 8 name label.
	static GameObject BuildMarker()
	{
		GameObject g = SceneBuilder.Prefab("Marker");
		g.AddComponent<Canvas>();
		Autofill.Child<Image>(g, "Icon");
		foreach (string bar in new[] { "Sail", "Hull", "Crew" })
		{
			Slider sl = Autofill.Child<Slider>(g, bar);
			sl.value = 1f;
			Autofill.Child<Image>(Autofill.Child<Transform>(sl.gameObject, "FillArea").gameObject, "Fill");
			Autofill.Child<Image>(sl.gameObject, "Background");
			Autofill.Child<Image>(sl.gameObject, "Frame");
		}
		Image aim = Autofill.Child<Image>(g, "Aim");
		aim.fillAmount = 0f;
		Autofill.Child<Image>(aim.gameObject, "AimReady");
		Autofill.Child<Image>(aim.gameObject, "AimHawk");
		Autofill.Child<Image>(g, "Escape");
		Autofill.Child<Image>(g, "Ally");
		Autofill.Child<Image>(g, "Quest");
		Autofill.Child<Text>(g, "Label");
		return g;
	}

	static GameObject BuildPickUp(string name)
	{
		GameObject g = SceneBuilder.Prefab(name);
		g.tag = "PickUp";
		WithRenderer(g);
		Autofill.Child<ParticleSystem>(g, "Glow");
		Autofill.Child<ParticleSystem>(g, "Sparkle");
		WithRenderer(Autofill.Child<Transform>(g, "Shine").gameObject);
		g.AddComponent<PickUp>();
		return g;
	}

	static GameObject Effect(string name, float seconds)
	{
		GameObject g = SceneBuilder.Prefab(name);
		g.AddComponent<ParticleSystem>();
		H_FX fx = g.AddComponent<H_FX>();
		fx.PlayOnAwake = true;
		fx.PlayOnAwake_Sec = seconds;
		fx.DeleteWhenNoParticles = true;
		return g;
	}

	static GameObject Flare(string name)
	{
		GameObject g = SceneBuilder.Prefab(name);
		WithRenderer(g);
		g.AddComponent<FxTexTrans>();
		return g;
	}

	static GameObject[] Decor(GameObject parent, string name, bool renderer, bool particles)
	{
		GameObject holder = Autofill.Child<Transform>(parent, name).gameObject;
		GameObject[] a = new GameObject[4];
		for (int i = 0; i < a.Length; i++)
		{
			a[i] = Autofill.Child<Transform>(holder, name + i).gameObject;
			if (renderer) WithRenderer(a[i]);
			if (particles) a[i].AddComponent<ParticleSystem>();
			a[i].SetActive(false);
		}
		return a;
	}

	static Transform Points(GameObject parent, string name, int count)
	{
		GameObject g = Autofill.Child<Transform>(parent, name).gameObject;
		for (int i = 0; i < count; i++)
		{
			GameObject p = WithRenderer(Autofill.Child<Transform>(g, name + i).gameObject).gameObject;
			p.transform.localPosition = new Vector3(i < count / 2 ? 0.15f : -0.15f, 0.05f, (i % (count / 2)) * 0.15f - 0.2f);
		}
		return g.transform;
	}

	static MeshRenderer WithRenderer(GameObject g)
	{
		MeshRenderer r = g.AddComponent<MeshRenderer>();
		r.material = new Material { name = g.name };
		return r;
	}
}
