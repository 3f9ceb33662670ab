// The host's part of the scene for loot, artefacts and the zoom view: the artefact buttons carry their icon Image
// (ConfigPanel.CalculateShipParametrs sets the icon through the button's Image, as a UI Button has one); the windows
// a player opens later are shipped hidden (the outfitting screen's back button, the chat input,
// the settings window), as the ship's keys, the zoom button and unzooming wait while any of them is shown; the town
// offers text sits in its own panel, which the map and town hide (not the whole outfitting panel with the money).
using UnityEngine;
using UnityEngine.UI;

public static class Scene_loot
{
	public static void Build(NewControlling control, ConfigPanel config, H_Network network)
	{
		control.Artefact_ICON = new Button[4];
		for (int i = 0; i < 4; i++)
		{
			Image icon = Autofill.Child<Image>(control.gameObject, "Artefact_ICON" + i);
			control.Artefact_ICON[i] = icon.gameObject.AddComponent<Button>();
		}
		control.settingsWindows = Hidden(control.gameObject, "settingsWindows");
		config.BackBtn = Hidden(config.gameObject, "BackBtn");
		network.NewChatInput = Autofill.Child<InputField>(network.gameObject, "NewChatInput");
		network.NewChatInput.gameObject.SetActive(false);
		config.OffersOutput = Autofill.Child<Text>(Autofill.Child<Transform>(config.gameObject, "Offers").gameObject, "OffersOutput");
	}

	static GameObject Hidden(GameObject parent, string name)
	{
		GameObject g = Autofill.Child<Transform>(parent, name).gameObject;
		g.SetActive(false);
		return g;
	}
}
