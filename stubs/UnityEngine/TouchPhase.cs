// Stands in for the Unity engine's UnityEngine.TouchPhase (headless, for running the game without Unity).
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Ended = 3
	}
}
