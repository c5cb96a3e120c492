// Stand-in for the Unity engine's UIBehaviour (headless build).
namespace UnityEngine.UI
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}
}
