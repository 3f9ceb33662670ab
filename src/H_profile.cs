using UnityEngine;

/// <summary>
/// The profile screen (H_Menu.Profile). The player's name is saved under "Pj6ngH"; with a
/// name of three or more characters saved, H_Menu.Start goes straight to the main menu.
/// </summary>
public class H_profile : MonoBehaviour
{
	const string NameKey = "Pj6ngH";

	public static string PlayerName
	{
		get
		{
			string name = string.Empty;
			H_Core.LOAD_string(NameKey, ref name, string.Empty);
			return name;
		}
	}

	/// <summary>The name as other players see it: no rich-text brackets, chat-filtered.</summary>
	public static string SENDPlayerName
	{
		get
		{
			string name = PlayerName.Replace("<", string.Empty).Replace(">", string.Empty).Replace("[", string.Empty).Replace("]", string.Empty);
			return H_Localization.AntiBlackword(name);
		}
	}

	/// <summary>The name field's end-of-edit (or OK): saves the name and opens the main menu.</summary>
	public void SetName(string name)
	{
		name = (name ?? string.Empty).Trim();
		if (name.Length < 3)
		{
			H_Message.ShowMessage("profile_short", "ok");
			return;
		}
		H_Core.SAVE_string(NameKey, name);
		if (InfoBar.Singleton != null) InfoBar.Singleton.label.text = name;
		H_Menu.singletone.Profile.SetActive(false);
		H_Menu.singletone.Menu.SetActive(true);
	}
}
