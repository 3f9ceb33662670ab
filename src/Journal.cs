/*
 * Builds the journal window's tab texts from shared game state and keeps the game statistics
 * counters. Awake loads each counter named in Stats from the save key "jr" plus that name, by
 * reflection. SaveStats writes them back the same way. ShowTab shows one tab object and rebuilds
 * only that tab's text. The refresh methods read quests from Events.Singletone, goods from
 * ConfigPanel's item arrays and reputation from Fractions. Counters are saved only by
 * Close_Journal and Recalc_Reputation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;

/// <summary>
/// The captain's journal: five tabs (tasks, legends, goods, faction status, statistics), each
/// written into its Text by its refresh method, plus the game statistics counters (saved when the
/// journal closes) and the achievement progress (percent; above 100 = earned) derived from them.
/// </summary>
public class Journal : MonoBehaviour
{
	public static Journal singletone;

	public GameObject Task, Legend, Goods, Status, Statistic;
	public Text Task_Text, Legend_Text, Goods_Text, Status_Text, Statistic_Text;
	public Image[] Status_Flags;
	public Color Col_WARS = new Color(0.7f, 0.05f, 0.05f, 1f);
	public Color Col_ENEM = new Color(0.9f, 0.4f, 0.1f, 1f);
	public Color Col_NEUT = new Color(0.8f, 0.8f, 0.3f, 1f);
	public Color Col_FRND = new Color(0.4f, 0.8f, 0.3f, 1f);
	public Color Col_ALAY = new Color(0.1f, 0.6f, 1f, 1f);
	/// <summary>0 = goods in the hold, 1 = goods stored in towns.</summary>
	public int Goods_ShowType;

	public static int Stat_Kills, Stat_Kills_Fort, Stat_Kills_Monstr, Stat_Lose, Stat_Escape;
	public static int Stat_Abordaged, Stat_Abordaged_fail, Stat_Canonballs, Stat_CanonballsMiss;
	public static int Stat_Distance_Passed, Stat_Done_Legends, Stat_Done_Qwests, Stat_SummarGold, Stat_SummarTrade;
	public static int HAWK_far_shoot, SNAKE_pois_canonb, SPIDER_knipp_canonb, RAM_hits;

	/// <summary>
	/// Progress as a percent of a goal. For example, 250 far shots give 250*100/500 = 50. Integer
	/// division rounds down, and past the goal the value goes above 100.
	/// </summary>
	public static int hawk { get { return HAWK_far_shoot * 100 / 500; } }
	public static int snake { get { return SNAKE_pois_canonb * 100 / 300; } }
	public static int spider { get { return SPIDER_knipp_canonb * 100 / 300; } }
	public static int ram { get { return RAM_hits * 100 / 20; } }
	public static int rabbit { get { return Stat_Escape * 100 / 10; } }

	/// <summary>
	/// Each name must match a public static int field exactly, because Awake, SaveStats and
	/// Statistic_Refresh look it up with GetField. The names also serve as localization keys, and
	/// this order is the print order on the statistics tab.
	/// </summary>
	static readonly string[] Stats = { "Stat_Kills", "Stat_Kills_Fort", "Stat_Kills_Monstr", "Stat_Lose", "Stat_Escape",
		"Stat_Abordaged", "Stat_Abordaged_fail", "Stat_Canonballs", "Stat_CanonballsMiss", "Stat_Distance_Passed",
		"Stat_Done_Legends", "Stat_Done_Qwests", "Stat_SummarGold", "Stat_SummarTrade",
		"HAWK_far_shoot", "SNAKE_pois_canonb", "SPIDER_knipp_canonb", "RAM_hits" };

	void Awake()
	{
		singletone = this;
		foreach (string s in Stats)
		{
			int v = 0;
			H_Core.LOAD_int("jr" + s, ref v, 0);
			// SetValue with a null target sets the static field; the boxed int matches the field's
			// type.
			typeof(Journal).GetField(s).SetValue(null, v);
		}
	}

	static void SaveStats()
	{
		// The cast unboxes the field's value, so every listed field must be an int.
		foreach (string s in Stats) H_Core.SAVE_int("jr" + s, (int)typeof(Journal).GetField(s).GetValue(null));
	}

	public void Close_Journal()
	{
		SaveStats();
		NEW_UI_aditional.singletne.UI_Journal.SetActive(false);
	}

	/// <summary>Tab buttons: 0 tasks, 1 legends, 2 goods, 3 status, 4 statistics.</summary>
	public void ShowTab(int tab)
	{
		GameObject[] tabs = { Task, Legend, Goods, Status, Statistic };
		// All five tab objects must be assigned. A tab number outside 0..4 hides every tab and
		// refreshes none.
		for (int i = 0; i < tabs.Length; i++) tabs[i].SetActive(i == tab);
		if (tab == 0) Task_refresh();
		if (tab == 1) Legend_refresh();
		if (tab == 2) Goods_refresh();
		if (tab == 3) Status_Refresh();
		if (tab == 4) Statistic_Refresh();
	}

	/// <summary>Goods tab buttons: 0 hold, 1 town storages.</summary>
	public void Goods_Show(int type)
	{
		Goods_ShowType = type;
		Goods_refresh();
	}

	static string L(string key, string fallback)
	{
		return H_Localization.GetTextLang(key, fallback);
	}

	/// <summary>Enabled quests; reading them clears their "new" mark.</summary>
	public void Task_refresh()
	{
		string s = L("jr_tasks", "Tasks") + "\n";
		bool cleared = false;
		if (Events.Singletone != null && Events.Singletone.NewEventsList != null)
			foreach (NewEvent e in Events.Singletone.NewEventsList)
				if (e != null && e.HAVE_QWEST && !e.IS_LEGEND && e.ENABLE.Get() == 1)
				{
					// "* " marks a quest not yet seen in the journal. The mark is then cleared and
					// saved under the event ID plus "nj", so it shows only once.
					s += (e.NewQwestInJournal ? "* " : "- ") + L(e.NAME, e.NAME) + "\n";
					if (e.NewQwestInJournal)
					{
						e.NewQwestInJournal = false;
						H_Core.SAVE_bool(e.ID + "nj", false);
						cleared = true;
					}
				}
		// Runs once after the loop, and only if at least one mark was cleared.
		if (cleared) Events.Singletone.CheckNewJournalMessage();
		Task_Text.text = s;
	}

	/// <summary>Legends under way (ENABLE 1) and finished (ENABLE 2).</summary>
	public void Legend_refresh()
	{
		string s = L("jr_legends", "Legends") + "\n";
		if (Events.Singletone != null && Events.Singletone.NewEventsList != null)
			foreach (NewEvent e in Events.Singletone.NewEventsList)
				if (e != null && e.IS_LEGEND && (e.ENABLE.Get() == 1 || e.ENABLE.Get() == 2))
					s += L(e.NAME, e.NAME) + " - " + (e.ENABLE.Get() == 2 ? L("jr_done", "done") : L("jr_active", "in progress")) + "\n";
		Legend_Text.text = s;
	}

	/// <summary>Hold goods (Goods_ShowType 0) or goods stored in towns, by town.</summary>
	public void Goods_refresh()
	{
		string s = (Goods_ShowType == 0 ? L("jr_hold", "Hold") : L("jr_storage", "Storage")) + "\n";
		for (int i = 0; i < ConfigPanel.Unvrs_item_Count.Length; i++)
		{
			int where = ConfigPanel.Unvrs_item_Where[i].Get();
			int tow = ConfigPanel.Unvrs_item_Towar[i].Get();
			// Skips empty slots and slots with no goods type. The comparison keeps hold slots
			// (where 0) for type 0 and town slots (where nonzero) for any other type.
			if (ConfigPanel.Unvrs_item_Count[i].Get() <= 0 || tow < 0 || (Goods_ShowType == 0) != (where == 0)) continue;
			// The goods type is a child index into TowarsList, and that child must carry a Tovar
			// component.
			Tovar t = ConfigPanel.Singleton.TowarsList.GetChild(tow).GetComponent<Tovar>();
			string line = L(t._ID, t._ID) + " x" + ConfigPanel.Unvrs_item_Count[i].Get().ToString();
			if (where != 0) line = TownName(where) + ": " + line;
			s += line + "\n";
		}
		Goods_Text.text = s;
	}

	static string TownName(int saveIndex)
	{
		if (Events.Singletone != null && Events.Singletone.NewEventsList != null)
			foreach (NewEvent e in Events.Singletone.NewEventsList)
				if (e != null && e.SaveIndex == saveIndex) return L(e.NAME, e.NAME);
		// A town whose SaveIndex matches no event shows as "#" and the number.
		return "#" + saveIndex.ToString();
	}

	/// <summary>Reputation with factions 0-8: value and band (frac_rate1..8, steps of 250).</summary>
	public void Status_Refresh()
	{
		string s = L("jr_status", "Status") + "\n";
		for (int f = 0; f < 9; f++)
		{
			int r = Fractions.Frac2Player[f].Get();
			// Integer division gives the band. For example, -1000 gives 0+1 = 1, -1 gives
			// 999/250+1 = 4, 0 gives 1000/250+1 = 5, and 1000 gives 9, which is clamped to 8.
			int band = Mathf.Clamp((r + 1000) / 250 + 1, 1, 8);
			// Positive values get an explicit "+". A missing band text leaves only the trailing
			// space.
			s += L("fracName" + f.ToString(), "Faction " + f.ToString()) + ": " + (r > 0 ? "+" : "") + r.ToString()
				+ " " + L("frac_rate" + band.ToString(), string.Empty) + "\n";
		}
		Status_Text.text = s;
	}

	/// <summary>After a fight: keeps every reputation within -1000..1000 and redraws the status tab.</summary>
	public void Recalc_Reputation()
	{
		// A zero delta still passes each value through ChangeFrac2Player's clamp and Set, which
		// pulls it back into range and saves it.
		for (int f = 0; f < Fractions.Frac2Player.Length; f++) Fractions.ChangeFrac2Player(f, 0);
		SaveStats();
		if (Status.activeSelf) Status_Refresh();
	}

	public void Statistic_Refresh()
	{
		string s = L("jr_statistic", "Statistics") + "\n";
		foreach (string n in Stats) s += L(n, n) + ": " + typeof(Journal).GetField(n).GetValue(null).ToString() + "\n";
		Statistic_Text.text = s;
	}
}
