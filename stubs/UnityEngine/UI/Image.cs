// Stand-in for the Unity engine's UI Image (headless build).
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
	}
}
