// Stands in for the Unity engine's UnityEngine.KeyCode (headless, for running the game without Unity).
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Space = 32
	}
}
