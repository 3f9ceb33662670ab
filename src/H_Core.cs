/*
 * Holds game-wide static flags and frame timing, stores settings in PlayerPrefs and drives slow
 * motion. Every save and load helper puts Steamworks.Uname in front of its key, so values are kept
 * per that name. The Zerg variants write each value under three keys derived from the name, and on
 * load they accept it only when the three agree; otherwise they return a fallback the caller
 * supplies. Awake loads input settings into H_input and shows or hides the tutorial, wheel and
 * touch-control objects. LateUpdate measures real frame time into TF and eases SystemSlowMo toward
 * the pause or user target, copying it to Time.timeScale and to some audio pitches.
 */
using UnityEngine;
using UnityEngine.UI;

public class H_Core : MonoBehaviour
{
	public delegate void H_delegate();

	/// <summary>
	/// When set, H_LoadText_CSV reads its files from the BalancingDevMode folder on disk instead of
	/// from Resources.
	/// </summary>
	public static bool DEV_MODE;

	public static bool OPEN_MAP;

	public static bool CHEATS;

	public static bool ENABLED_GOLD;

	public static bool SKIP_MAIN_MENU;

	/// <summary>
	/// GetReplaceChar sets this pair from how the current culture parses decimals; the defaults fit
	/// a culture whose decimal separator is a dot.
	/// </summary>
	public static char rep_it = ',';

	public static char rep_on = '.';

	public static bool WasHack = true;

	public static bool Main_Gameplay;

	/// <summary>
	/// Real seconds taken by the last frame, clamped by LateUpdate to 0.001–0.05. It comes from
	/// realtimeSinceStartup, so it keeps advancing while Time.timeScale is reduced.
	/// </summary>
	public static float TF = 0.017f;

	private static float PrevTime;

	/// <summary>
	/// The time scale actually in effect. LateUpdate copies it to Time.timeScale while easing it
	/// toward UserSlowMo, or toward 0.0001 during Pause.
	/// </summary>
	public static float SystemSlowMo = 1f;

	private static float UserSlowMo = 1f;

	/// <summary>
	/// Audio sources captured by the static SetSlowMo; only the paused branch of LateUpdate reads
	/// this list.
	/// </summary>
	private static AudioSource[] tempSounds;

	public GameObject TutorialGAMEOBJECT;

	public Tutorial TutorMech;

	public GameObject WheelGAMEOBJECT;

	/// <summary>
	/// While set, LateUpdate eases time toward 0.0001 and ignores UserSlowMo until it is cleared.
	/// </summary>
	public static bool Pause;

	/// <summary>
	/// float.TryParse uses the current culture. The check result &lt; 13 rejects cases where the
	/// other separator was read as a group mark: with a dot culture, "12,2456" parses as 122456 and
	/// is skipped. If neither sample passes, the previous characters stay.
	/// </summary>
	public static void GetReplaceChar()
	{
		string dotSample = "12.2455";
		string commaSample = "12,2456";
		float result;
		if (float.TryParse(dotSample, out result) && result < 13f)
		{
			H_Core.rep_it = ',';
			H_Core.rep_on = '.';
		}
		if (float.TryParse(commaSample, out result) && result < 13f)
		{
			H_Core.rep_it = '.';
			H_Core.rep_on = ',';
		}
		Debug.Log("replace " + H_Core.rep_it + " on " + H_Core.rep_on);
	}

	/// <summary>
	/// Besides setting the target, this takes a snapshot of the current audio sources so that a
	/// later pause can bend their pitch.
	/// </summary>
	public static void SetSlowMo(float TargetTimeScale)
	{
		H_Core.tempSounds = (GameObject.FindObjectsOfType(typeof(AudioSource)) as AudioSource[]);
		UserSlowMo = TargetTimeScale;
	}

	public void SetSlowMo_nonstatc(float TargetTimeScale)
	{
		UserSlowMo = TargetTimeScale;
	}

	/// <summary>
	/// Each of the three keys is built from the reversed or forward name plus single leading
	/// digits. For "abc" the keys are "_cb1aabc", "_c1ba9" and "_a1bc1". Only the first character
	/// of each absolute value is appended, so 12 adds '1'.
	/// </summary>
	public static void SAVE_Zerg_int(string keyname, int Writeint)
	{
		string text = "_";
		for (int i = 0; i < keyname.Length; i++)
		{
			text += keyname[keyname.Length - 1 - i];
			if (i < 4 && i % 2 == 1)
			{
				text += Mathf.Abs(keyname.Length - 16 + i).ToString()[0];
			}
		}
		string text2 = "_";
		for (int j = 0; j < keyname.Length; j++)
		{
			text2 += keyname[keyname.Length - 1 - j];
			if (j < 5 && j % 2 == 0)
			{
				text2 += Mathf.Abs(keyname.Length + j * 2 - 16).ToString()[0];
			}
		}
		string text3 = "_";
		for (int k = 0; k < keyname.Length; k++)
		{
			text3 += keyname[k];
			// This appends to the first key while the third key is being built, so the first key
			// ends with the name's characters repeated by index modulo 3.
			text += keyname[k % 3];
			if (k < 3 && k % 2 == 0)
			{
				text3 += Mathf.Abs(k % 3 + keyname.Length - 4).ToString()[0];
			}
		}
		// With Writeint = 10 the three stored values are 27.1, −13.2 and −31.4. The load methods
		// rebuild the second and third values from the first to check them.
		float value = ((float)Writeint - 5.2f) * 2f + 17.5f;
		float num = 7f + value - (14.1f + (float)Writeint * 2.5f) - 8.2f;
		float value2 = -14f + num * 2f - 8f + (7f + (float)Writeint);
		PlayerPrefs.SetFloat(Steamworks.Uname + text, value);
		PlayerPrefs.SetFloat(Steamworks.Uname + text2, num);
		PlayerPrefs.SetFloat(Steamworks.Uname + text3, value2);
	}

	/// <summary>
	/// Returns Default when none of the three keys exists, because all three read 0. The decoded
	/// value is returned when the rebuilt values match the stored second and third values.
	/// ValueInvalidSet is returned for any other result.
	/// </summary>
	public static void LOAD_Zerg_int(string keyname, ref int Writeint, int ValueInvalidSet, int Default = 0)
	{
		string text = "_";
		for (int i = 0; i < keyname.Length; i++)
		{
			text += keyname[keyname.Length - 1 - i];
			if (i < 4 && i % 2 == 1)
			{
				text += Mathf.Abs(keyname.Length - 16 + i).ToString()[0];
			}
		}
		string text2 = "_";
		for (int j = 0; j < keyname.Length; j++)
		{
			text2 += keyname[keyname.Length - 1 - j];
			if (j < 5 && j % 2 == 0)
			{
				text2 += Mathf.Abs(keyname.Length + j * 2 - 16).ToString()[0];
			}
		}
		string text3 = "_";
		for (int k = 0; k < keyname.Length; k++)
		{
			text3 += keyname[k];
			text += keyname[k % 3];
			if (k < 3 && k % 2 == 0)
			{
				text3 += Mathf.Abs(k % 3 + keyname.Length - 4).ToString()[0];
			}
		}
		float num = PlayerPrefs.GetFloat(Steamworks.Uname + text, 0f);
		float num2 = PlayerPrefs.GetFloat(Steamworks.Uname + text2, 0f);
		float num3 = PlayerPrefs.GetFloat(Steamworks.Uname + text3, 0f);
		if (num == 0f && num2 == 0f && num3 == 0f)
		{
			Writeint = Default;
			return;
		}
		// Inverts the first value: (27.1 − 17.5) × 0.5 + 5.2 = 10. RoundToInt removes float drift.
		int num4 = Mathf.RoundToInt((num - 17.5f) * 0.5f + 5.2f);
		float num5 = 7f + num - (14.1f + (float)num4 * 2.5f) - 8.2f;
		// The third value is rebuilt from the stored second value, not from num5. Both comparisons
		// use values rounded to integers, so for 10 they compare −13 with −13 and −31 with −31.
		float num6 = -14f + num2 * 2f - 8f + (7f + (float)num4);
		if (Mathf.RoundToInt(num2) == Mathf.RoundToInt(num5) && Mathf.RoundToInt(num3) == Mathf.RoundToInt(num6))
		{
			Writeint = num4;
			return;
		}
		Writeint = ValueInvalidSet;
	}

	public static void SAVE_Zerg_float(string keyname, float Writefloat)
	{
		string text = "_";
		for (int i = 0; i < keyname.Length; i++)
		{
			text += keyname[keyname.Length - 1 - i];
			if (i < 4 && i % 2 == 1)
			{
				text += Mathf.Abs(keyname.Length - 16 + i).ToString()[0];
			}
		}
		string text2 = "_";
		for (int j = 0; j < keyname.Length; j++)
		{
			text2 += keyname[keyname.Length - 1 - j];
			if (j < 5 && j % 2 == 0)
			{
				text2 += Mathf.Abs(keyname.Length + j * 2 - 16).ToString()[0];
			}
		}
		string text3 = "_";
		for (int k = 0; k < keyname.Length; k++)
		{
			text3 += keyname[k];
			text += keyname[k % 3];
			if (k < 3 && k % 2 == 0)
			{
				text3 += Mathf.Abs(k % 3 + keyname.Length - 4).ToString()[0];
			}
		}
		float value = (Writefloat - 5.2f) * 2f + 17.5f;
		float num = 7f + value - (14.1f + Writefloat * 2.5f) - 8.2f;
		float value2 = -14f + num * 2f - 8f + (7f + Writefloat);
		PlayerPrefs.SetFloat(Steamworks.Uname + text, value);
		PlayerPrefs.SetFloat(Steamworks.Uname + text2, num);
		PlayerPrefs.SetFloat(Steamworks.Uname + text3, value2);
	}

	/// <summary>
	/// Same scheme as LOAD_Zerg_int, but the decoded value is not rounded. When the keys are
	/// missing the result is always 0, because no default parameter exists.
	/// </summary>
	public static void LOAD_Zerg_float(string keyname, ref float Writefloat, float ValueInvalidSet)
	{
		string text = "_";
		for (int i = 0; i < keyname.Length; i++)
		{
			text += keyname[keyname.Length - 1 - i];
			if (i < 4 && i % 2 == 1)
			{
				text += Mathf.Abs(keyname.Length - 16 + i).ToString()[0];
			}
		}
		string text2 = "_";
		for (int j = 0; j < keyname.Length; j++)
		{
			text2 += keyname[keyname.Length - 1 - j];
			if (j < 5 && j % 2 == 0)
			{
				text2 += Mathf.Abs(keyname.Length + j * 2 - 16).ToString()[0];
			}
		}
		string text3 = "_";
		for (int k = 0; k < keyname.Length; k++)
		{
			text3 += keyname[k];
			text += keyname[k % 3];
			if (k < 3 && k % 2 == 0)
			{
				text3 += Mathf.Abs(k % 3 + keyname.Length - 4).ToString()[0];
			}
		}
		float num = PlayerPrefs.GetFloat(Steamworks.Uname + text, 0f);
		float num2 = PlayerPrefs.GetFloat(Steamworks.Uname + text2, 0f);
		float num3 = PlayerPrefs.GetFloat(Steamworks.Uname + text3, 0f);
		if (num == 0f && num2 == 0f && num3 == 0f)
		{
			Writefloat = 0f;
			return;
		}
		float num4 = (num - 17.5f) * 0.5f + 5.2f;
		float num5 = 7f + num - (14.1f + num4 * 2.5f) - 8.2f;
		float num6 = -14f + num2 * 2f - 8f + (7f + num4);
		if (Mathf.RoundToInt(num2) == Mathf.RoundToInt(num5) && Mathf.RoundToInt(num3) == Mathf.RoundToInt(num6))
		{
			Writefloat = num4;
			return;
		}
		Writefloat = ValueInvalidSet;
	}

	public static void SAVE_bool(string keyname, bool Writebool)
	{
		if (Writebool)
		{
			PlayerPrefs.SetInt(Steamworks.Uname + keyname, 1);
			return;
		}
		PlayerPrefs.SetInt(Steamworks.Uname + keyname, 0);
	}

	public static void SAVE_int(string keyname, int Writeint)
	{
		PlayerPrefs.SetInt(Steamworks.Uname + keyname, Writeint);
	}

	public static void LOAD_int(string keyname, ref int Writeint, int defaultInt = 0)
	{
		Writeint = PlayerPrefs.GetInt(Steamworks.Uname + keyname, defaultInt);
	}

	/// <summary>
	/// startbool only picks the default used for a missing key. Any stored value other than 1 reads
	/// as false.
	/// </summary>
	public static void LOAD_bool(string keyname, ref bool Writebool, bool startbool)
	{
		int @int;
		if (startbool)
		{
			@int = PlayerPrefs.GetInt(Steamworks.Uname + keyname, 1);
		}
		else
		{
			@int = PlayerPrefs.GetInt(Steamworks.Uname + keyname, 0);
		}
		Writebool = (@int == 1);
	}

	public static void SAVE_float(string keyname, float Writefloat)
	{
		PlayerPrefs.SetFloat(Steamworks.Uname + keyname, Writefloat);
	}

	public static void LOAD_float(string keyname, ref float Writefloat, float defFloat = 1f)
	{
		Writefloat = PlayerPrefs.GetFloat(Steamworks.Uname + keyname, defFloat);
	}

	public static void SAVE_string(string keyname, string Writestr)
	{
		PlayerPrefs.SetString(Steamworks.Uname + keyname, Writestr);
	}

	public static void LOAD_string(string keyname, ref string Writestr, string _Default)
	{
		Writestr = PlayerPrefs.GetString(Steamworks.Uname + keyname, _Default);
	}

	/// <summary>
	/// The same string is written unchanged under all three derived keys.
	/// </summary>
	public static void SAVE_Zerg_string(string keyname, string Write)
	{
		string text = "_";
		for (int i = 0; i < keyname.Length; i++)
		{
			text += keyname[keyname.Length - 1 - i];
			if (i < 4 && i % 2 == 1)
			{
				text += Mathf.Abs(keyname.Length - 16 + i).ToString()[0];
			}
		}
		string text2 = "_";
		for (int j = 0; j < keyname.Length; j++)
		{
			text2 += keyname[keyname.Length - 1 - j];
			if (j < 5 && j % 2 == 0)
			{
				text2 += Mathf.Abs(keyname.Length + j * 2 - 16).ToString()[0];
			}
		}
		string text3 = "_";
		for (int k = 0; k < keyname.Length; k++)
		{
			text3 += keyname[k];
			text += keyname[k % 3];
			if (k < 3 && k % 2 == 0)
			{
				text3 += Mathf.Abs(k % 3 + keyname.Length - 4).ToString()[0];
			}
		}
		PlayerPrefs.SetString(Steamworks.Uname + text, Write);
		PlayerPrefs.SetString(Steamworks.Uname + text2, Write);
		PlayerPrefs.SetString(Steamworks.Uname + text3, Write);
	}

	public static void LOAD_Zerg_string(string keyname, ref string Writeint, string ValueInvalidSet, string Default)
	{
		string text = "_";
		for (int i = 0; i < keyname.Length; i++)
		{
			text += keyname[keyname.Length - 1 - i];
			if (i < 4 && i % 2 == 1)
			{
				text += Mathf.Abs(keyname.Length - 16 + i).ToString()[0];
			}
		}
		string text2 = "_";
		for (int j = 0; j < keyname.Length; j++)
		{
			text2 += keyname[keyname.Length - 1 - j];
			if (j < 5 && j % 2 == 0)
			{
				text2 += Mathf.Abs(keyname.Length + j * 2 - 16).ToString()[0];
			}
		}
		string text3 = "_";
		for (int k = 0; k < keyname.Length; k++)
		{
			text3 += keyname[k];
			text += keyname[k % 3];
			if (k < 3 && k % 2 == 0)
			{
				text3 += Mathf.Abs(k % 3 + keyname.Length - 4).ToString()[0];
			}
		}
		// "XYZ" marks a missing key. A value that really is "XYZ" under all three keys therefore
		// loads as Default.
		string @string = PlayerPrefs.GetString(Steamworks.Uname + text, "XYZ");
		string string2 = PlayerPrefs.GetString(Steamworks.Uname + text2, "XYZ");
		string string3 = PlayerPrefs.GetString(Steamworks.Uname + text3, "XYZ");
		if (@string == "XYZ" && string2 == "XYZ" && string3 == "XYZ")
		{
			Writeint = Default;
			return;
		}
		// The value is accepted only when all three copies are identical. One differing or missing
		// copy gives ValueInvalidSet.
		if (@string == string2 && string2 == string3)
		{
			Writeint = @string;
			return;
		}
		Writeint = ValueInvalidSet;
	}

	/// <summary>
	/// Needs TutorialGAMEOBJECT, TutorMech and WheelGAMEOBJECT assigned, and the NEW_UI_aditional
	/// and NewControlling singletons already set, because it dereferences them directly.
	/// </summary>
	private void Awake()
	{
		H_Core.LOAD_bool("invxx", ref H_input.Invert_X_axis, false);
		H_Core.LOAD_bool("invyy", ref H_input.Invert_Y_axis, false);
		H_Core.LOAD_bool("invzz", ref H_input.Invert_Zoom, false);
		H_Core.LOAD_bool("autsht", ref H_input.Autoshoot, false);
		H_Core.LOAD_float("dfclt2", ref H_input.Difficulty, 1f);
		H_Core.LOAD_bool("mmcam", ref H_input.MouseMoveCam, true);
		H_Core.LOAD_bool("mmtrg", ref H_input.ClickToSwimTarget, false);
		H_Core.LOAD_bool("camfol", ref H_input.CameraFallow, true);
		H_Core.LOAD_bool("tutoz", ref H_input.TutorON, true);
		this.TutorialGAMEOBJECT.SetActive(H_input.TutorON);
		this.TutorMech.enabled = H_input.TutorON;
		bool setToStat = false;
		// The wheel setting goes into a local variable and only controls whether WheelGAMEOBJECT
		// is active; no H_input field holds it.
		H_Core.LOAD_bool("wheelz", ref setToStat, true);
		this.WheelGAMEOBJECT.SetActive(setToStat);
		H_Core.LOAD_bool("tchctr", ref H_input.TouchControll, false);
		H_Core.LOAD_int("waq", ref H_input.WaterQuality, 1);
		NEW_UI_aditional.singletne.MapPaning.gameObject.SetActive(H_input.TouchControll);
		NewControlling.singletone.Arrow1_area.SetActive(H_input.TouchControll);
		NewControlling.singletone.Arrow2_area.SetActive(H_input.TouchControll);
	}

	private void Start()
	{
		// Seeds PrevTime so that the first LateUpdate measures from here and not from startup.
		// WaterQuality was loaded in Awake, which runs before this.
		H_Core.PrevTime = Time.realtimeSinceStartup;
		H_Core.TF = 0.016f;
		SeaWaterAnim.singletone.ChangeQuality(H_input.WaterQuality);
	}

	private void LateUpdate()
	{
		H_Core.TF = Time.realtimeSinceStartup - H_Core.PrevTime;
		H_Core.PrevTime = Time.realtimeSinceStartup;
		// Clamping stops a hitch from giving one huge step: a 0.2 s frame counts as 0.05.
		if (H_Core.TF > 0.05f)
		{
			H_Core.TF = 0.05f;
		}
		else if (H_Core.TF < 0.001f)
		{
			H_Core.TF = 0.001f;
		}
		// Keeps the value from before this frame so the pitch updates below run only on frames
		// where the scale actually changed.
		float systemSlowMo = H_Core.SystemSlowMo;
		if (H_Core.Pause)
		{
			if (H_Core.SystemSlowMo != 0.0001f)
			{
				H_math.FadeTF(ref H_Core.SystemSlowMo, 0.0001f, 1f);
				Time.timeScale = H_Core.SystemSlowMo;
			}
			int num = 0;
			// Counts only snapshot sources that are not at the world origin, and sets the pitch on
			// every second one of them.
			if (H_Core.SystemSlowMo != 0f && systemSlowMo != H_Core.SystemSlowMo && H_Core.tempSounds != null)
			{
				AudioSource[] array = H_Core.tempSounds;
				foreach (AudioSource audioSource in array)
				{
					if (audioSource != null && audioSource.transform.position != Vector3.zero)
					{
						num++;
						if (audioSource != null && num % 2 == 0)
						{
							audioSource.pitch = H_Core.SystemSlowMo;
						}
					}
				}
			}
			// While paused, the user target and the non-paused pitch pass are skipped entirely.
			return;
		}
		if (H_Core.SystemSlowMo != H_Core.UserSlowMo)
		{
			H_math.FadeTF(ref H_Core.SystemSlowMo, H_Core.UserSlowMo, 1f);
			Time.timeScale = H_Core.SystemSlowMo;
		}
		int num2 = 0;
		if (H_Core.SystemSlowMo != 1f && systemSlowMo != H_Core.SystemSlowMo)
		{
			// Outside pause, the scene is searched again on each frame the scale changes. Here the
			// counter also counts sources that are null or at the origin, unlike the paused
			// branch.
			AudioSource[] array3 = GameObject.FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
			foreach (AudioSource audioSource2 in array3)
			{
				num2++;
				if (audioSource2 != null && num2 % 2 == 0 && audioSource2.transform.position != Vector3.zero)
				{
					audioSource2.pitch = H_Core.SystemSlowMo;
				}
			}
		}
	}
}
