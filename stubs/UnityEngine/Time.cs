// Stand-in for the Unity engine: Time. Frames are 1/30 s of real time; game time runs at timeScale.
namespace UnityEngine
{
	public static class Time
	{
		internal const float frameLength = 1f / 30f;
		internal static double timeD, unscaledTimeD;
		public static float deltaTime { get; internal set; } = frameLength;
		public static float unscaledDeltaTime { get; internal set; } = frameLength;
		public static float time => (float)timeD;
		public static float realtimeSinceStartup => (float)unscaledTimeD;
		internal static int frameCount;
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;

		internal static void Reset()
		{
			timeD = unscaledTimeD = 0;
			deltaTime = frameLength;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			maximumDeltaTime = 1f / 3f;
		}
	}
}
