// Stand-in for the Unity engine (Debug): not Unity itself, written from what src/ calls. Logs go to standard output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
