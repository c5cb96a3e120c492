// Stands in for the Unity engine's UnityEngine.Screen (headless, for running the game without Unity).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static ScreenOrientation orientation { get; set; }
		public static int sleepTimeout { get; set; }
	}
}
