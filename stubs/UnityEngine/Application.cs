// Stand-in for the Unity engine (Application): not Unity itself, written from what src/ calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		// Ends the host's loop (Engine.Quit) after sending OnApplicationQuit to the scripts, as Unity does.
		public static void Quit()
		{
			if (Engine.Quit) return;
			Engine.Quit = true;
			Engine.SendToAll("OnApplicationQuit");
		}

		// The scenes the host builds besides the first, by build index. Loading one destroys the current scene's
		// objects at the end of the frame (as Unity does) and builds it; an unknown index only logs.
		public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
		public static void LoadLevel(int index)
		{
			Debug.Log("LoadLevel " + index);
			if (!Scenes.TryGetValue(index, out Action build)) return;
			foreach (GameObject g in Engine.Live().ToArray()) if (g.transform.parent == null) Object.Destroy(g);
			build();
		}

		public static string persistentDataPath
		{
			get
			{
				string p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Game");
				Directory.CreateDirectory(p);
				return p;
			}
		}
	}
}
