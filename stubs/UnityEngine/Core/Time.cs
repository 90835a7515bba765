// Stands in for UnityEngine.Time: a fixed 1/60 s frame scaled by timeScale; never reads the wall clock.
namespace UnityEngine
{
	/// <summary>
	/// Setting captureFramerate changes nothing in this stub, while Unity then advances time by
	/// exactly one over captureFramerate each frame.
	/// </summary>
	public static class Time
	{
		internal const float frameStep = 1f / 60f;
		static double scaled, unscaled;
		internal static float levelLoadTime;
		public static float timeScale { get; set; } = 1f;
		public static float time => (float)scaled;
		public static float unscaledTime => (float)unscaled;
		public static float deltaTime => frameStep * timeScale;
		public static float unscaledDeltaTime => frameStep;
		public static float smoothDeltaTime => deltaTime;
		public static float fixedDeltaTime { get; set; } = frameStep;
		public static float timeSinceLevelLoad => time - levelLoadTime;
		public static float realtimeSinceStartup => (float)unscaled;
		public static int frameCount { get; private set; }
		public static int captureFramerate { get; set; }

		internal static void Advance()
		{
			scaled += deltaTime;
			unscaled += frameStep;
			frameCount++;
		}

		internal static void Reset()
		{
			scaled = unscaled = 0;
			levelLoadTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
