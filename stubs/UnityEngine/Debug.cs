// Stands in for the Unity engine's UnityEngine.Debug (headless, for running the game without Unity).
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { EngineHost.Out.WriteLine(Text(message)); }

		public static void LogWarning(object message) { EngineHost.Out.WriteLine("WARNING: " + Text(message)); }

		public static void LogError(object message) { EngineHost.Out.WriteLine("ERROR: " + Text(message)); }

		public static void Break() { }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}
}
