// The host's part of the scene for the scripted events and the journal: the journal's tab panels, each
// holding its text, the reward buttons wired to the result window, and the panels that start closed.
using UnityEngine;
using UnityEngine.UI;

public static class Scene_events
{
	public static void Build(Journal journal, M_Event_ResultWin resultWin, NEW_UI_aditional ui, NewControlling control)
	{
		// Tabs 0-4 (Journal.ShowTab shows one of them); the tasks tab is the open one.
		journal.Task = Tab(journal, "Task", out journal.Task_Text);
		journal.Legend = Tab(journal, "Legend", out journal.Legend_Text);
		journal.Goods = Tab(journal, "Goods", out journal.Goods_Text);
		journal.Status = Tab(journal, "Status", out journal.Status_Text);
		journal.Statistic = Tab(journal, "Statistic", out journal.Statistic_Text);
		journal.Task.SetActive(true);
		// A flag per faction (QWEST_window shows the town's one).
		Autofill.Sizes["Journal.Status_Flags"] = 10;

		// The reward buttons: Choose[i] picks trophy i.
		for (int i = 0; i < resultWin.Choose.Length; i++)
		{
			int k = i;
			resultWin.Choose[i].onClick.AddListener(() => resultWin.SelectTrophy(k));
		}

		// Windows a player opens later start closed (the journal button shows only while they are).
		ui.UI_slot_predlog = ui.UI_slot_predlog ?? Closed("UI_slot_predlog", ui.transform);
		ui.UI_conf_equip = ui.UI_conf_equip ?? Closed("UI_conf_equip", ui.transform);
		ui.UI_conf_artef = ui.UI_conf_artef ?? Closed("UI_conf_artef", ui.transform);
		ui.UI_conf_decor = ui.UI_conf_decor ?? Closed("UI_conf_decor", ui.transform);
		ui.UI_conf_skill = ui.UI_conf_skill ?? Closed("UI_conf_skill", ui.transform);
		control.BoardingResult = control.BoardingResult ?? Closed("BoardingResult", control.transform);
		H_Network network = (H_Network)Autofill.Scene[typeof(H_Network)];
		if (network.NewChatInput == null) network.NewChatInput = Closed("NewChatInput", network.transform).AddComponent<InputField>();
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
