// The host's part of the scene for the shop and co-op: the bought window's icon slots (child 0 the count, child 1
// the icon), the quick-chat phrases (each child holds its text), and the co-op panel's labels: the game joined and
// the players' names sit in the in-game panel, the ticks of the room options carry their captions.
using UnityEngine;
using UnityEngine.UI;

public static class Scene_coop
{
	public static void Build(NEW_UI_aditional ui, Monetiz_Bought bought, H_Network network)
	{
		bought.TowImage = new Image[5];
		for (int i = 0; i < 5; i++)
		{
			bought.TowImage[i] = Autofill.Child<Image>(bought.gameObject, "TowImage" + i);
			Autofill.Child<Text>(bought.TowImage[i].gameObject, "Count");
			Autofill.Child<Image>(bought.TowImage[i].gameObject, "Icon");
		}

		ui.UI_chat_list = Autofill.Child<Transform>(ui.gameObject, "UI_chat_list").gameObject;
		for (int i = 0; i < 4; i++)
			Autofill.Child<Text>(Autofill.Child<Transform>(ui.UI_chat_list, "Phrase" + i).gameObject, "Text").text = H_Localization.GetTextLang("chat_" + i);
		ui.UI_chat_list.SetActive(false);

		// The inspector's numbers: three players (the panel's three names), the ship state sent each second and the
		// boarding and hull state twice a second (the receivers glide over 0.5 s), a reconnection try each second.
		network.Room_Players_Max = 3;
		network.SendDataFrequency1 = 1f;
		network.SendDataFrequency2 = 0.5f;
		network.ReconectrFrequencySec = 1f;
		network.ANYGAME = Autofill.Child<Transform>(network.gameObject, "ANYGAME").gameObject;
		network.JoinedTo = Autofill.Child<Text>(network.ANYGAME, "JoinedTo");
		network.player1_name = Autofill.Child<Text>(network.ANYGAME, "player1_name");
		network.player2_name = Autofill.Child<Text>(network.ANYGAME, "player2_name");
		network.player3_name = Autofill.Child<Text>(network.ANYGAME, "player3_name");
		network.player2_name.text = network.player3_name.text = "-";
		network.OpenPublicBtn = Autofill.Child<Transform>(network.gameObject, "OpenPublicBtn").gameObject;
		network.ON_openpublic = Autofill.Child<Text>(network.OpenPublicBtn, "ON_openpublic").gameObject;
		network.ON_openpublic.GetComponent<Text>().text = H_Localization.GetTextLang("mul_open");
		network.ON_allies = Autofill.Child<Text>(network.gameObject, "ON_allies").gameObject;
		network.ON_allies.GetComponent<Text>().text = H_Localization.GetTextLang("mul_allies");
	}
}
