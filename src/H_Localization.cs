using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game texts by key, from "Localization" (read by H_LoadText_CSV): one "key&lt;TAB&gt;text" a line (a line
/// without a tab, or starting with "//", is skipped), and "\n" in a text is a line break.
/// Read once, on the first call. LANG is the language index (0 = English, the only table).
/// </summary>
public static class H_Localization
{
	public static int LANG = 0;
	static Dictionary<string, string> table;

	/// <summary>The text for key; fallback when the key is missing (the key itself if fallback is null).</summary>
	public static string GetTextLang(string key, string fallback = null)
	{
		if (table == null) Load();
		string text;
		if (key != null && table.TryGetValue(key, out text)) return text;
		return fallback ?? key;
	}

	/// <summary>Chat filter: every word listed under "blackwords" is masked with '*'.</summary>
	public static string AntiBlackword(string said)
	{
		string list = GetTextLang("blackwords", string.Empty);
		foreach (string word in list.Split(' '))
		{
			if (word.Length == 0) continue;
			int at = said.IndexOf(word, System.StringComparison.OrdinalIgnoreCase);
			while (at >= 0)
			{
				said = said.Substring(0, at) + new string('*', word.Length) + said.Substring(at + word.Length);
				at = said.IndexOf(word, at + word.Length, System.StringComparison.OrdinalIgnoreCase);
			}
		}
		return said;
	}

	static void Load()
	{
		table = new Dictionary<string, string>();
		string[] lines = H_LoadText_CSV.LoadTextToArray("Localization");
		if (lines == null) return;
		foreach (string line in lines)
		{
			int tab = line.IndexOf('\t');
			if (tab <= 0 || line.StartsWith("//")) continue;
			table[line.Substring(0, tab)] = line.Substring(tab + 1).TrimEnd('\r').Replace("\\n", "\n");
		}
	}
}
