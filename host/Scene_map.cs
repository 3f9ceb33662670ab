// The host's part of the scene for the world map jobs: inspector settings the placeholders would get wrong.
using System.Collections.Generic;
using UnityEngine;

public static class Scene_map
{
	// Runs after the Autofill pass. The map camera orbits its panning point (PaningX/Z, set by NewGlobalMap),
	// so its align object stays empty: a placeholder child would drag the camera along with itself.
	// The chat line is hidden until Return opens it; shown, it holds the map and journal keys (NewControlling:778).
	// The boarding result panel is hidden until a boarding ends; shown, it holds the map open (ConfigPanel.Call_Exit).
	public static void Build(List<GameObject> scene)
	{
		scene.Find(g => g.name == "H_Camera_Map").GetComponent<H_camera>().Pan_As_Align_To_Object = null;
		scene.Find(g => g.name == "H_Network").GetComponent<H_Network>().NewChatInput.gameObject.SetActive(false);
		scene.Find(g => g.name == "NewControlling").GetComponent<NewControlling>().BoardingResult.SetActive(false);
	}
}
