// Stands in for the Unity engine's UnityEngine.ScreenOrientation (headless, for running the game without Unity).
namespace UnityEngine
{
	public enum ScreenOrientation
	{
		AutoRotation = 5
	}
}
