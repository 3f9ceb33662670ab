// Stand-in for the Unity engine (AudioSource, AudioClip, AudioListener): not Unity itself, written from what src/ calls. Nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	// isPlaying follows Play/Stop/Pause; a clip that is not looped and has a length ends after length/pitch seconds of game time.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, minDistance = 1f, maxDistance = 500f;
		public bool loop, ignoreListenerVolume;
		bool playing;
		float startedAt;

		public bool isPlaying
		{
			get
			{
				if (playing && !loop && clip != null && clip.length > 0f && Time.time - startedAt >= clip.length / System.Math.Max(System.Math.Abs(pitch), 1e-3f))
					playing = false;
				return playing;
			}
		}
		public void Play() { playing = true; startedAt = Time.time; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }

		// As in Unity: a temporary object that plays the clip and is destroyed when it ends.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource s = go.AddComponent<AudioSource>();
			s.clip = clip;
			s.Play();
			Object.Destroy(go, clip != null ? clip.length : 0f);
		}
	}
}
