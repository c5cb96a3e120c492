// Stand-in for the Unity engine's UI ScrollRect (headless build).
namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public RectTransform content { get; set; }
	}
}
