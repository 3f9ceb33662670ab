// Stand-in for the Unity engine (UnityEngine.Object): not Unity itself, written from what src/ calls.
namespace UnityEngine
{
	public class Object
	{
		public string name;
	}
}
