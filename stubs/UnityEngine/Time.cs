// Stand-in for the Unity engine (Time): not Unity itself, written from what src/ calls. Driven by Engine.Step.
namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD, realtimeD;

		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float time { get { return (float)timeD; } }
		public static float realtimeSinceStartup { get { return (float)realtimeD; } }
		internal static int frameCount { get; private set; }

		internal static void BeginFrame(float seconds)
		{
			deltaTime = seconds * timeScale;
			timeD += deltaTime;
			realtimeD += seconds;
			frameCount++;
		}

		internal static void Reset()
		{
			timeD = realtimeD = 0;
			deltaTime = 0f;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
