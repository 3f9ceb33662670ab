// Stand-in for the Unity engine (Application): not Unity itself, written from what src/ calls.
using System;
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

		// The host has one scene: loading another only logs.
		public static void LoadLevel(int index) { Debug.Log("LoadLevel " + index); }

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
