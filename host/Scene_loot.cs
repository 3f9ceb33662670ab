// The host's part of the scene for loot, artefacts and the zoom view: the artefact buttons carry their icon Image
// (ConfigPanel.CalculateShipParametrs sets the icon through the button's Image, as a UI Button has one); the settings
// window starts hidden, as unzooming waits while it is shown.
using UnityEngine;
using UnityEngine.UI;

public static class Scene_loot
{
	public static void Build(NewControlling control)
	{
		control.Artefact_ICON = new Button[4];
		for (int i = 0; i < 4; i++)
		{
			Image icon = Autofill.Child<Image>(control.gameObject, "Artefact_ICON" + i);
			control.Artefact_ICON[i] = icon.gameObject.AddComponent<Button>();
		}
		control.settingsWindows = Hidden(control.gameObject, "settingsWindows");
	}

	static GameObject Hidden(GameObject parent, string name)
	{
		GameObject g = Autofill.Child<Transform>(parent, name).gameObject;
		g.SetActive(false);
		return g;
	}
}
