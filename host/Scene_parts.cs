// The host's part of the scene for the game's components that sit on scene objects and panels: the buttons Escape
// presses, the item panel's close, the slots' warnings, and what is only shown (the town view, the sky, the sea's
// reflection, the tutorial's slide pointers, the market's category highlights, the reward badge).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Scene_parts
{
	// Runs after the Autofill pass, on the placeholders it made.
	public static void Build(List<GameObject> scene)
	{
		T Get<T>() where T : Component { return (T)Autofill.Scene[typeof(T)]; }
		H_Menu menu = Get<H_Menu>();
		H_Message message = Get<H_Message>();
		ConfigPanel config = Get<ConfigPanel>();
		NEW_UI_aditional ui = Get<NEW_UI_aditional>();
		Tutorial tutorial = Get<Tutorial>();
		M_Event_ResultWin resultWin = Get<M_Event_ResultWin>();

		// Escape presses the in-game menu button (unless the menu or a message is open), then the menu's Resume.
		Button pause = Autofill.Child<Button>(Get<H_InterfacePresetup>().StarterUserUI, "Menu_btn");
		pause.onClick.AddListener(menu.MM_CallMenu);
		pause.gameObject.AddComponent<Escape_key>().CheckItOver = new[] { menu.Menu, message.MsgWin };
		menu.Resume_btn.AddComponent<Button>().onClick.AddListener(() => { menu.MM_ResumeOrPause(false); Commands.Wiring["H_Menu.MM_ResumeOrPause"](); });
		menu.Resume_btn.AddComponent<Escape_key>().CheckItOver = new[] { message.MsgWin };
		menu.Menu.transform.Find("Exit_btn").gameObject.AddComponent<PC_Only>();

		// Closing the item panel recounts the ship and the skill-point badge (its child 0 the count).
		ui.UI_slot_predlog.AddComponent<PredlogOnDisable>();
		Autofill.Child<Text>(config.AvailableSkillPoint, "Count");
		// A warning on each main slot of sails, hull and cannons, shown while it is empty.
		foreach (EquipSlot_new s in config.AllSlots_New)
			if (s.MyMainLink == s.Auto_InedxNumber && (s.EquipType == AWE_global.SlotType.Parus || s.EquipType == AWE_global.SlotType.Case || s.EquipType == AWE_global.SlotType.Canons))
				Autofill.Child<Image>(s.gameObject, "Alert").gameObject.AddComponent<ConfigAlert>().slotCheck = s;

		// The hints' slide pointers move to and fro; each market category tab has its highlight, in the market part of
		// the hold panel, which a town with a market shows (ConfigPanel.cs:1945).
		tutorial.Team_slide.AddComponent<Tutorial_Animation>();
		tutorial.Conf_storage_slide.AddComponent<Tutorial_Animation>();
		Trum_managment_new trum = Get<Trum_managment_new>();
		trum.Market.SetActive(false);
		for (int i = 0; i < trum.Market_Categories.Length; i++)
			Autofill.Child<Image>(trum.Market, "CategoryHlight" + i).gameObject.AddComponent<CategoryHlight>().aligntdTo = trum.Market_Categories[i];

		// The reward window's trophy line is the badge: its ten swords swing in, with its sound, each time it shows.
		GameObject badge = resultWin.TrophyToChoose.gameObject;
		badge.SetActive(false);
		SwordAnimation swords = badge.AddComponent<SwordAnimation>();
		swords.Decor = new Transform[10];
		for (int i = 0; i < 10; i++) swords.Decor[i] = Autofill.Child<Image>(badge, "Sword" + i).transform;
		swords.Rot_Start = new float[10];
		swords.Rot_Fin = new float[10];
		swords.OldAchiveSound = new AudioClip { name = "OldAchiveSound", length = 1f };

		// The sky's sun and moon stay around the main camera; the sea's reflection probe mirrors the camera.
		Events events = Get<Events>();
		events.SkyBoxTranform.gameObject.AddComponent<Position_fallow>().align_to = scene.Find(g => g.name == "H_Camera_Main").transform;
		SeaWaterAnim water = Get<SeaWaterAnim>();
		water.Reflector.AddComponent<Sea_reflector>().me = water.Reflector.AddComponent<ReflectionProbe>();

		// The town view the NPC camera shows when the town's dialogs open (PirateAnimation, child 0 the pirate with his head
		// and festive hat), with seagulls over the town, its palm, its lamp and the island's day or night sounds.
		GameObject view = new GameObject("TownView");
		Transform pirate = Autofill.Child<Transform>(view, "Pirate");
		PirateAnimation figure = view.AddComponent<PirateAnimation>();
		figure.Case = pirate;
		figure.Head = Autofill.Child<Transform>(pirate.gameObject, "Head");
		Autofill.Child<Transform>(pirate.gameObject, "FestiveHat");
		Autofill.Child<ParticleSystem>(view, "Seagulls").gameObject.AddComponent<H_Seagulls>();
		Autofill.Child<ParticleSystem>(view, "Seagulls2").gameObject.AddComponent<H_Seagulls2>();
		Autofill.Child<MeshRenderer>(view, "Palm").gameObject.AddComponent<WindPalms>();
		lampada lamp = Autofill.Child<MeshRenderer>(view, "Lamp").gameObject.AddComponent<lampada>();
		lamp.Lamp = Autofill.Child<Light>(lamp.gameObject, "Light");
		lamp.BaseColor = new Color(1f, 0.8f, 0.5f, 1f);
		IslandNature sounds = Autofill.Child<Transform>(view, "IslandNature").gameObject.AddComponent<IslandNature>();
		sounds.Day = Autofill.Child<AudioSource>(sounds.gameObject, "Day");
		sounds.Night = Autofill.Child<AudioSource>(sounds.gameObject, "Night");
		view.SetActive(false);
	}
}
