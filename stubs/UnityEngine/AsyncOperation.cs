// Stands in for the Unity engine's UnityEngine.AsyncOperation (headless, for running the game without Unity).
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
