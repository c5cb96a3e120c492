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
	}
}
