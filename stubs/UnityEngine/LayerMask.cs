// Stands in for the Unity engine's UnityEngine.LayerMask, with a fixed layer table for the game.
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] names = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Blast", "Boundary", "Cyclos", "Detonator", "Dot", "fatalNoCollision", "Line", "Menu",
			"Paragon", "Quadron", "Ram", "Reactor", "Spike", "Spiral", "String", "TutorialEnemy"
		};

		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(names, layerName);
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < names.Length ? names[layer] : "";
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames) {
				int layer = NameToLayer(n);
				if (layer >= 0) mask |= 1 << layer;
			}
			return mask;
		}
	}
}
