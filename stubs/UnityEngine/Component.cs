// Stand-in for the Unity engine (Component, Behaviour, MonoBehaviour): not Unity itself, written from what src/ calls.
namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
	}
}
