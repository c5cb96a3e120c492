// Stands in for the Unity engine's UnityEngine.SystemInfo (headless, for running the game without Unity).
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceModel { get { return "Headless"; } }
		public static string deviceUniqueIdentifier { get { return "headless-device"; } }
	}
}
