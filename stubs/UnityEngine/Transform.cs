// Stand-in for the Unity engine (Transform): not Unity itself, written from what src/ calls.
namespace UnityEngine
{
	public class Transform : Component
	{
	}
}
