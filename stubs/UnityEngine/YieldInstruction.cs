// Stands in for the Unity engine's UnityEngine.YieldInstruction (headless, for running the game without Unity).
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
