// The host's part of the scene for boarding: NewControlling's boarding hint, reinforcement button and result panel,
// shaped as Boarding and NewControlling use them and hidden until the fight shows them.
using UnityEngine;
using UnityEngine.UI;

public static class Scene_boarding
{
	public static void Build(NewControlling control)
	{
		GameObject go = control.gameObject;
		// The hint: its child 0 holds the text (Boarding:185).
		control.Abordage_Hint = Autofill.Child<Image>(go, "Abordage_Hint").gameObject;
		Autofill.Child<Text>(control.Abordage_Hint, "HintText");
		control.Abordage_Hint.SetActive(false);
		// The reinforcement button with its count.
		control.Abordage_FlyBtn = Autofill.Child<Button>(go, "Abordage_FlyBtn").gameObject;
		control.Abordage_FlyCnt = Autofill.Child<Text>(control.Abordage_FlyBtn, "Abordage_FlyCnt");
		control.Abordage_FlyBtn.SetActive(false);
		// The result panel: the three reward buttons, each with the mark that blocks it, and the trophy progress.
		GameObject panel = control.BoardingResult = Autofill.Child<Image>(go, "BoardingResult").gameObject;
		control.BRcannotRepair = Reward(panel, "AfterBoardRepair", "BRcannotRepair");
		control.BRcannotDobor = Reward(panel, "AfterBoardTeam", "BRcannotDobor");
		control.BRcannotTrophy = Reward(panel, "AfterBoarTrophyShip", "BRcannotTrophy");
		control.TrophyShipIcon = Autofill.Child<Image>(panel, "TrophyShipIcon");
		control.TrophyShipProgress = Autofill.Child<Image>(panel, "TrophyShipProgress");
		control.TrophyShipTextCount = Autofill.Child<Text>(panel, "TrophyShipTextCount");
		control.CountToTrophy = Autofill.Child<Text>(panel, "CountToTrophy");
		panel.SetActive(false);
	}

	static GameObject Reward(GameObject panel, string button, string blocked)
	{
		GameObject b = Autofill.Child<Button>(panel, button).gameObject;
		Autofill.Child<Text>(b, "Text").text = button;
		GameObject mark = Autofill.Child<Image>(b, blocked).gameObject;
		mark.SetActive(false);
		return mark;
	}
}
