// Stand-in for the Unity engine (Resources, TextAsset): not Unity itself, written from what src/ calls.
// Text assets are Resources/<name>.txt beside the build (UTF-8); art and sound are blank placeholders.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public readonly byte[] bytes;
		public TextAsset(byte[] bytes) { this.bytes = bytes; }
		public string text { get { return new UTF8Encoding(false).GetString(bytes); } }
	}

	public static class Resources
	{
		// What the path names: its text file if there is one, else null (the scripts test for null).
		public static Object Load(string path) { return LoadText(path); }

		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T).IsAssignableFrom(typeof(TextAsset))) return LoadText(path) as T;
			if (typeof(T) == typeof(GameObject) || typeof(T).IsAbstract || typeof(T).GetConstructor(Type.EmptyTypes) == null) return null;
			T blank = (T)Activator.CreateInstance(typeof(T));
			blank.name = path;
			return blank;
		}

		static TextAsset LoadText(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (!File.Exists(file)) return null;
			return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
		}
	}
}
