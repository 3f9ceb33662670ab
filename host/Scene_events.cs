// The host's part of the scene for the scripted events and the journal: the journal's tab panels, each
// holding its text and the reward buttons wired to the result window.
using UnityEngine;
using UnityEngine.UI;

public static class Scene_events
{
	public static void Build(Journal journal, M_Event_ResultWin resultWin)
	{
		// Tabs 0-4 (Journal.ShowTab shows one of them); the tasks tab is the open one.
		journal.Task = Tab(journal, "Task", out journal.Task_Text);
		journal.Legend = Tab(journal, "Legend", out journal.Legend_Text);
		journal.Goods = Tab(journal, "Goods", out journal.Goods_Text);
		journal.Status = Tab(journal, "Status", out journal.Status_Text);
		journal.Statistic = Tab(journal, "Statistic", out journal.Statistic_Text);
		journal.Task.SetActive(true);

		// The reward buttons: Choose[i] picks trophy i.
		for (int i = 0; i < resultWin.Choose.Length; i++)
		{
			int k = i;
			resultWin.Choose[i].onClick.AddListener(() => resultWin.SelectTrophy(k));
		}
	}

	static GameObject Tab(Journal journal, string name, out Text text)
	{
		GameObject tab = Closed(name, journal.transform);
		text = Autofill.Child<Text>(tab, "Text");
		return tab;
	}

	static GameObject Closed(string name, Transform parent)
	{
		GameObject g = Autofill.Child<Transform>(parent.gameObject, name).gameObject;
		g.SetActive(false);
		return g;
	}
}
