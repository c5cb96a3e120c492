// Stand-in for the Unity engine's UI Graphic (headless build): nothing is drawn.
namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
	}
}
