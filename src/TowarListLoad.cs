using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

/// <summary>
/// Builds the goods list in Awake (before the other loaders' Start): one child with a Tovar per
/// line of "TowarList" (read by H_LoadText_CSV) under TovarList (default ConfigPanel.Singleton.TowarsList).
/// Line format: name=value pairs separated by spaces or tabs, name = a Tovar field; arrays are
/// comma-separated; Tovar values name a good by _ID; "ref=X" stores the good in static field X.
/// Empty lines and lines starting with '#' are skipped.
/// </summary>
public class TowarListLoad : MonoBehaviour
{
	public Transform TovarList;

	public static Tovar TEAM_rank_A1, TEAM_rank_A2, TEAM_rank_A3, TEAM_rank_A4, TEAM_rank_A5;
	public static Tovar TEAM_rank_C1, TEAM_rank_C2, TEAM_rank_C3, TEAM_rank_C4, TEAM_rank_C5;
	public static Tovar TEAM_rank_P1, TEAM_rank_P2, TEAM_rank_P3, TEAM_rank_P4, TEAM_rank_P5;
	public static Tovar TEAM_rank_Wund1, TEAM_rank_Wund2, TEAM_rank_Wund3, TEAM_rank_Wund4, TEAM_rank_Wund5;
	public static Tovar XP_pointTowar, Skill_pointTowar;
	public static Tovar Free_ammo_pirates, Free_ammo_dominion;
	public static Tovar LeviatansClaw;

	void Awake()
	{
		if (TovarList == null) TovarList = ConfigPanel.Singleton.TowarsList;
		string[] lines = H_LoadText_CSV.LoadTextToArray("TowarList");
		if (lines == null) return;

		List<string[]> rows = new List<string[]>();
		List<Tovar> goods = new List<Tovar>();
		Dictionary<string, Tovar> byId = new Dictionary<string, Tovar>();
		foreach (string raw in lines)
		{
			string line = raw.Trim();
			if (line.Length == 0 || line[0] == '#') continue;
			string[] pairs = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			GameObject go = new GameObject("Tovar");
			go.transform.parent = TovarList;
			Tovar t = go.AddComponent<Tovar>();
			t._SysIndex = TovarList.childCount - 1;
			foreach (string p in pairs)
				if (p.StartsWith("_ID=")) { t._ID = p.Substring(4); go.name = t._ID; byId[t._ID] = t; }
			rows.Add(pairs);
			goods.Add(t);
		}

		for (int g = 0; g < goods.Count; g++)
		{
			foreach (string p in rows[g])
			{
				int eq = p.IndexOf('=');
				if (eq < 1) throw new FormatException("TowarList: bad pair " + p);
				string name = p.Substring(0, eq);
				string val = p.Substring(eq + 1);
				if (name == "ref")
				{
					typeof(TowarListLoad).GetField(val, BindingFlags.Public | BindingFlags.Static).SetValue(null, goods[g]);
					continue;
				}
				FieldInfo f = typeof(Tovar).GetField(name);
				if (f == null) throw new FormatException("TowarList: no field " + name);
				f.SetValue(goods[g], Parse(f.FieldType, val, byId));
			}
		}
	}

	static object Parse(Type ft, string v, Dictionary<string, Tovar> byId)
	{
		if (ft == typeof(string)) return v;
		if (ft == typeof(int)) return int.Parse(v, CultureInfo.InvariantCulture);
		if (ft == typeof(bool)) return v == "1" || v == "true";
		if (ft == typeof(int_z)) return new int_z(int.Parse(v, CultureInfo.InvariantCulture));
		if (ft == typeof(AWE_global.SlotType)) return Enum.Parse(ft, v);
		if (ft == typeof(Tovar)) return byId[v];
		string[] parts = v.Split(',');
		if (ft == typeof(Tovar[]))
		{
			Tovar[] a = new Tovar[parts.Length];
			for (int i = 0; i < a.Length; i++) a[i] = byId[parts[i]];
			return a;
		}
		if (ft == typeof(int_z[]))
		{
			int_z[] a = new int_z[parts.Length];
			for (int i = 0; i < a.Length; i++) a[i] = new int_z(int.Parse(parts[i], CultureInfo.InvariantCulture));
			return a;
		}
		throw new FormatException("TowarList: unsupported field type " + ft.Name);
	}
}
