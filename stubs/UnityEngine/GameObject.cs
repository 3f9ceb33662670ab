// Stand-in for the Unity engine (GameObject): not Unity itself, written from what src/ calls.
namespace UnityEngine
{
	public class GameObject : Object
	{
		public Transform transform;
	}
}
