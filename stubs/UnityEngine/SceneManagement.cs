// Stand-in for the Unity engine (UnityEngine.SceneManagement): not Unity itself, written from what src/ calls.
// src/ only imports the namespace; the host has one scene, so loading another only logs.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex) { Debug.Log("LoadScene " + sceneBuildIndex); }
	}
}
