// Stand-in for the Unity engine's UI Selectable (headless build).
namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
	}
}
