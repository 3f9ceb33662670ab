// Stand-in for the Unity engine (WWW, GUIUtility): not Unity itself, written from what src/ calls.
namespace UnityEngine
{
	// Offline: every request is done at once, with empty text and a blank texture.
	public class WWW
	{
		public readonly string url;
		public WWW(string url) { this.url = url; }
		public bool isDone { get { return true; } }
		public string text { get { return ""; } }
		public Texture2D texture { get { return new Texture2D { name = url }; } }
	}

	public static class GUIUtility
	{
		public static string systemCopyBuffer = "";
	}
}
