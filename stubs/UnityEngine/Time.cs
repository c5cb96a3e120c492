// Stands in for the Unity engine's UnityEngine.Time (headless, for running the game without Unity).
namespace UnityEngine
{
	public static class Time
	{
		internal static bool inFixedStep;
		static float scaledDelta;

		public static float time { get; internal set; }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } internal set { scaledDelta = value; } }
		/// <summary>
		/// Unity smooths this over recent frames; here it is simply deltaTime.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			inFixedStep = false;
			time = scaledDelta = unscaledDeltaTime = realtimeSinceStartup = timeSinceLevelLoad = 0f;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
