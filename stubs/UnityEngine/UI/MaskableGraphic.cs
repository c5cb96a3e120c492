// Stand-in for the Unity engine's UI MaskableGraphic (headless build).
namespace UnityEngine.UI
{
	public abstract class MaskableGraphic : Graphic
	{
	}
}
