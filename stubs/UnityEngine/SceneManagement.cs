// Stand-in for the Unity engine (UnityEngine.SceneManagement): not Unity itself, written from what src/ calls.
// src/ only imports the namespace.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
	}
}
