// Stand-in for the Unity engine (Screen, Resolution, Cursor, CursorLockMode): not Unity itself, written from what src/ calls.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width, height, refreshRate;
	}

	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static bool fullScreen { get; set; } = true;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width; Screen.height = height; fullScreen = fullscreen;
		}

		// The display's modes, smallest first as Unity lists them.
		public static Resolution[] resolutions
		{
			get
			{
				int[] w = { 800, 1024, 1280, 1366, 1600, 1920 }, h = { 600, 768, 720, 768, 900, 1080 };
				Resolution[] r = new Resolution[w.Length];
				for (int i = 0; i < w.Length; i++) r[i] = new Resolution { width = w[i], height = h[i], refreshRate = 60 };
				return r;
			}
		}

		internal static void Reset() { width = 1920; height = 1080; fullScreen = true; }
	}

	public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
		internal static void Reset() { visible = true; lockState = CursorLockMode.None; }
	}
}
