// Stand-in for the Unity engine's AudioListener (headless build).
namespace UnityEngine
{
	public sealed class AudioListener : Behaviour
	{
	}
}
