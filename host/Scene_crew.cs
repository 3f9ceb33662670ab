// The host's part of the scene for the crew panel (Team_managment_new) and the faction window (QWEST_window):
// the icon and count arrays the scripts index, the crew icons that carry a Dragable, the drop areas and drag pricer, and the reputation bar's parts.
using UnityEngine;
using UnityEngine.UI;

public static class Scene_crew
{
	public static void Build(Team_managment_new team, QWEST_window qwest, ConfigPanel config)
	{
		// The panel slides by its RectTransform (Team_managment_new:257, ConfigPanel:1915).
		if (!(team.transform is RectTransform)) team.gameObject.AddComponent<RectTransform>();
		// Icons: hire slots P2..P4, tavern rest A2..A5, ranks 1..5 of wounded, sails, boarding, cannon.
		team.team_hire = Icons(team, "team_hire", 3, false);
		team.team_rest = Icons(team, "team_rest", 4, true);
		team.team_wund = Icons(team, "team_wund", 5, false);
		team.team_paru = Icons(team, "team_paru", 5, true);
		team.team_abor = Icons(team, "team_abor", 5, true);
		team.team_case = Icons(team, "team_case", 5, true);
		// The hire slots' price texts are the ones the tavern's hire button writes (ConfigPanel.Click_HIRE_BTN).
		team.price_hire = new Text[3];
		for (int i = 0; i < 3; i++) team.price_hire[i] = (Text)Autofill.Make(typeof(Text), "price_hire" + i, team.transform);
		config.Hire_Price_output = team.price_hire;
		Autofill.Sizes["Team_managment_new.count_rest"] = 4;
		foreach (string f in new[] { "count_wund", "count_paru", "count_abor", "count_case" }) Autofill.Sizes["Team_managment_new." + f] = 5;
		// Grade buttons: ranks 1..4 of sails, boarding, cannon; heal buttons: wounded ranks 1..5.
		Autofill.Sizes["Team_managment_new.GradeButtons"] = 12;
		Autofill.Sizes["Team_managment_new.HealButtons"] = 5;
		// Where a dragged crew icon drops (Dragable): the ship's side, the town's side, a role to retrain to.
		Autofill.Child<drop_area>(team.gameObject, "Drop_ship").Drop_to_My_Ship = true;
		Autofill.Child<drop_area>(team.gameObject, "Drop_town").Drop_to_Town = true;
		Autofill.Child<drop_area>(team.gameObject, "Drop_parus").ConvertTo_parus = true;
		Autofill.Child<drop_area>(team.gameObject, "Drop_abord").ConvertTo_abord = true;
		Autofill.Child<drop_area>(team.gameObject, "Drop_canon").ConvertTo_canon = true;
		// The drag pricer, hidden until a drag shows it: its slider, count and icon are its parts.
		team.DraggerPricer = Autofill.Child<Transform>(team.gameObject, "DraggerPricer").gameObject;
		team.DraggerPricer.SetActive(false);
		team.Drag_Slider = Autofill.Child<Slider>(team.DraggerPricer, "Drag_Slider");
		team.Drag_Count = Autofill.Child<Text>(team.DraggerPricer, "Drag_Count");
		team.Drag_TovIcon = Autofill.Child<Image>(team.DraggerPricer, "Drag_TovIcon");

		// The window is the panel itself (NEW_UI_aditional.UI_conf_qwest, closed by ConfigPanel.Call_BACK).
		qwest.MyWindow = qwest.gameObject;
		// Ten quests a faction (five reputation bands of two), one special-service button per faction.
		foreach (string f in new[] { "qwests_titles", "qwests_buttons", "qwests_available" }) Autofill.Sizes["QWEST_window." + f] = 10;
		Autofill.Sizes["QWEST_window.Fraction_spec_button"] = 9;
		Autofill.Sizes["Journal.Status_Flags"] = 9;
		// The reputation bar's fill: child 3, its child 0 (QWEST_window:576).
		qwest.ReputatoionBar = (Slider)Autofill.Make(typeof(Slider), "ReputatoionBar", qwest.transform);
		qwest.ReputatoionBar.minValue = -1000f;
		qwest.ReputatoionBar.maxValue = 1000f;
		foreach (string n in new[] { "Background", "Handle", "FillArea", "Fill" })
			new GameObject(n).transform.SetParent(qwest.ReputatoionBar.transform, false);
		Autofill.Child<Image>(qwest.ReputatoionBar.transform.GetChild(3).gameObject, "FillImage");
	}

	static Image[] Icons(Component parent, string name, int n, bool dragable)
	{
		Image[] a = new Image[n];
		for (int i = 0; i < n; i++)
		{
			a[i] = (Image)Autofill.Make(typeof(Image), name + i, parent.transform);
			if (dragable) a[i].gameObject.AddComponent<Dragable>();
		}
		return a;
	}
}
