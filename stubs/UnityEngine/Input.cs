// Stand-in for the Unity engine (Input): not Unity itself, written from what src/ calls.
// The host and tests feed it with SetKey / SetMouseButton / SetMousePosition; the Down and Up edges
// are taken per frame (a key set down before a frame reads GetKeyDown true in that frame only).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
		static Vector3 mouse;

		public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
		public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
		public static void SetMousePosition(Vector3 p) { mouse = p; }

		internal static void NextFrame()
		{
			before = now;
			now = new HashSet<KeyCode>(held);
		}

		internal static void Reset()
		{
			held.Clear(); now.Clear(); before.Clear();
			mouse = Vector3.zero;
		}

		public static bool GetKey(KeyCode key) { return now.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !now.Contains(key) && before.Contains(key); }
		// src keeps its key bindings as int codes (H_Settings.KeysArray) and passes them straight in.
		public static bool GetKey(int key) { return GetKey((KeyCode)key); }
		public static bool GetKeyDown(int key) { return GetKeyDown((KeyCode)key); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static Vector3 mousePosition { get { return mouse; } }
	}
}
