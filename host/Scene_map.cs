// The host's part of the scene for the world map jobs: inspector settings the placeholders would get wrong.
using System.Collections.Generic;
using UnityEngine;

public static class Scene_map
{
	// Runs after the Autofill pass. The map camera orbits its panning point (PaningX/Z, set by NewGlobalMap),
	// so its align object stays empty: a placeholder child would drag the camera along with itself.
	public static void Build(List<GameObject> scene)
	{
		scene.Find(g => g.name == "H_Camera_Map").GetComponent<H_camera>().Pan_As_Align_To_Object = null;
	}
}
