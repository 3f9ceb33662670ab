// The scene's settings panel wiring, the UI canvas resizer, the music tracks, the tutorial hints and the reset scene.
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scene_settings
{
	public static void Build()
	{
		H_Settings settings = (H_Settings)Autofill.Scene[typeof(H_Settings)];
		H_Core core = (H_Core)Autofill.Scene[typeof(H_Core)];
		Tutorial tutorial = (Tutorial)Autofill.Scene[typeof(Tutorial)];

		// The UI canvas, awake before H_Settings loads the UI size into it.
		GameObject canvas = new GameObject("UI_Canvas");
		canvas.AddComponent<RectTransform>();
		canvas.AddComponent<Canvas>();
		H_UI_Resizer resizer = canvas.AddComponent<H_UI_Resizer>();
		resizer.CameraUI = Autofill.Child<Camera>(canvas, "CameraUI");
		resizer.CameraUI_3D = Autofill.Child<Camera>(canvas, "CameraUI_3D");

		// One tutorial object and steering wheel, shared by H_Core and the settings panel.
		settings.TutorialGO = tutorial.gameObject;
		settings.WheelInGame = core.WheelGAMEOBJECT = new GameObject("WheelInGame");

		// Each hint holds its text; all sit in the tutorial block H_InterfacePresetup shows after Play.
		GameObject block = Autofill.Child<Transform>(tutorial.gameObject, "All_Tutorial_Block").gameObject;
		((H_InterfacePresetup)Autofill.Scene[typeof(H_InterfacePresetup)]).All_Tutorial_Block = block;
		foreach (var f in typeof(Tutorial).GetFields())
		{
			if (f.FieldType != typeof(GameObject)) continue;
			GameObject hint = Autofill.Child<Transform>(block, f.Name).gameObject;
			f.SetValue(tutorial, hint);
			string text = H_Localization.GetTextLang("tut_" + f.Name, "");
			if (text != "") Autofill.Child<Text>(hint, "Text").text = text;
		}

		// The panel's toggles and sliders call their handlers when the player changes them.
		Autofill.Fill(settings);
		void On(Toggle t, Action a) { t.onValueChanged.AddListener(_ => a()); }
		void Drag(Slider s, Action a, float min, float max) { s.minValue = min; s.maxValue = max; s.onValueChanged.AddListener(_ => a()); }
		On(settings.TV3D_render, settings.SetTV3D_render); On(settings.TV3D_optimize, settings.SetTV3D_optimize);
		On(settings.Wheel, settings.SetWheel); On(settings.Tutor, settings.SetTutor);
		On(settings.InvX, settings.SetInvX); On(settings.InvY, settings.SetInvY); On(settings.InvZoom, settings.SetInvZoom);
		On(settings.Autoshoot, settings.SetAutoshoot); On(settings.MouseMovecm, settings.SetMouseMoveCam);
		On(settings.ClickToSwim, settings.SetMouseSwim); On(settings.CamFallow, settings.SetCamFallow);
		On(settings.TouchCntrl, settings.SetTouchControl); On(settings.LockCursorInWindow, settings.SetLockCursor);
		Drag(settings.Snd, settings.SetGlobalVolumeGame, 0, 1); Drag(settings.Mus, settings.SetGlobalVolumeMusic, 0, 1);
		Drag(settings.Cam, settings.SetCamSens, 0.1f, 1); Drag(settings.CamCinemat, settings.SetCamCinemat, 0, 100);
		Drag(settings.MapSpd, settings.SetMapSpeed, 0.1f, 1); Drag(settings.EyeDst, settings.SetEyeDst, 0, 0.1f);
		Drag(settings.AddDepth, settings.SetAddDepth, 0, 1); Drag(settings.UIsize, settings.ChangeUIsize, -300, 300);
		settings.UIsize.wholeNumbers = true;
		settings.SoundTest = new AudioClip { name = "SoundTest", length = 1f };

		// Music: 0, 1, 4, 5 open sea, 2 and 11 the map, 3 and 6-10 towns; each looped.
		H_Sound_Music music = (H_Sound_Music)Autofill.Scene[typeof(H_Sound_Music)];
		music.AllTracks = new AudioSource[12];
		for (int i = 0; i < 12; i++)
		{
			GameObject g = Autofill.Child<Transform>(music.gameObject, "Track" + i).gameObject;
			music.AllTracks[i] = g.AddComponent<AudioSource>();
			music.AllTracks[i].clip = new AudioClip { name = "Track" + i, length = 120f };
			music.AllTracks[i].loop = true;
		}
		music.gameObject.AddComponent<Heard>();

		// Build index 2: the reset scene (ResetSaves deletes every save and quits).
		Application.Scenes[2] = () => new GameObject("ResetSaves").AddComponent<ResetSaves>();
	}
}

// What a player hears, as the host's log prints it: a music track that fades in, reaches the music volume, fades out
// or stops; a one-shot sound as it starts.
public class Heard : MonoBehaviour
{
	int[] state = new int[12];
	readonly System.Collections.Generic.HashSet<AudioSource> oneShots = new System.Collections.Generic.HashSet<AudioSource>();

	void LateUpdate()
	{
		AudioSource[] tracks = H_Sound_Music.singletone.AllTracks;
		for (int i = 0; i < tracks.Length; i++)
		{
			int s = !tracks[i].isPlaying ? 0 : H_Sound_Music.singletone.PlayIt != i ? 3 : tracks[i].volume == H_Settings.VolumeMus ? 2 : 1;
			if (s == state[i]) continue;
			state[i] = s;
			Debug.Log("music: " + tracks[i].name + new[] { " stops", " fades in", " plays at " + tracks[i].volume, " fades out" }[s]);
		}
		foreach (AudioSource a in (AudioSource[])Object.FindObjectsOfType(typeof(AudioSource)))
			if (a.gameObject.name == "s" && a.isPlaying && oneShots.Add(a)) Debug.Log("sound: " + a.clip.name + " at volume " + a.volume);
	}
}
