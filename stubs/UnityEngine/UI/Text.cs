// Stand-in for the Unity engine's UI Text (headless build).
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
	}
}
