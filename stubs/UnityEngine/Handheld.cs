// Stands in for the Unity engine's UnityEngine.Handheld (headless, for running the game without Unity).
namespace UnityEngine
{
	public static class Handheld
	{
		public static void Vibrate() { EngineHost.Out.WriteLine("VIBRATE"); }
	}
}
