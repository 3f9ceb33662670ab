// The host's part of the scene for sailing and fights: panels that a scene keeps closed until the player opens them.
using UnityEngine;
using UnityEngine.UI;

public static class Scene_combat
{
	public static void Build(ConfigPanel config, H_Network network, NewControlling control, NEW_UI_aditional ui)
	{
		// The outfitting panels open from the ship menu; while one is open the journal button and the sea view wait.
		// The pickup panel opens while loot floats near (Events); open, the map key picks up instead.
		foreach (string n in new[] { "UI_conf_equip", "UI_conf_artef", "UI_conf_decor", "UI_conf_skill", "UI_slot_predlog", "UI_slot_details", "UI_slot_details_BG", "UI_fight_pickup" })
		{
			GameObject panel = Autofill.Child<Transform>(ui.gameObject, n).gameObject;
			panel.SetActive(false);
			typeof(NEW_UI_aditional).GetField(n).SetValue(ui, panel);
		}
		// The outfitting screen's back button and the chat input start hidden: while shown they hold the ship's controls.
		config.BackBtn = Autofill.Child<Button>(config.gameObject, "BackBtn").gameObject;
		config.BackBtn.SetActive(false);
		network.NewChatInput = Autofill.Child<InputField>(network.gameObject, "NewChatInput");
		network.NewChatInput.gameObject.SetActive(false);
		// The ammunition list opens from the ammo button.
		control.AmunList_group = Autofill.Child<Transform>(control.gameObject, "AmunList_group").gameObject;
		control.AmunList_group.SetActive(false);
	}
}
