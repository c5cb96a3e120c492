// Stands in for the Unity engine's UnityEngine.SleepTimeout (headless, for running the game without Unity).
namespace UnityEngine
{
	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
	}
}
