// Stands in for the Unity engine's UnityEngine.Resources (headless, for running the game without Unity): prefabs come from host-registered builders.
namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) { return Engine.LoadPrefab(path); }
	}
}
