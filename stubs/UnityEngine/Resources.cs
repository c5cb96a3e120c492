// Stands in for the Unity engine's UnityEngine.Resources (headless, for running the game without Unity): prefabs come from host-registered builders.
using System;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) { return Engine.LoadPrefab(path); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Engine.LoadPrefab(path);
			return (object)o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}

		public static T Load<T>(string path) where T : Object { return Engine.LoadPrefab(path) as T; }
	}
}
