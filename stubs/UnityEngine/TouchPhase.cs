// Stands in for the Unity engine's UnityEngine.TouchPhase (headless, for running the game without Unity).
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}
}
