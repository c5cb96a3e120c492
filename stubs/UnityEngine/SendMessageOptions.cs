// Stands in for the Unity engine's UnityEngine.SendMessageOptions (headless, for running the game without Unity).
namespace UnityEngine
{
	public enum SendMessageOptions
	{
		DontRequireReceiver = 1
	}
}
