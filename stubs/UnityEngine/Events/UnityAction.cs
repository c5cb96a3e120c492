// Stand-in for the Unity engine's UnityAction (headless build).
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
