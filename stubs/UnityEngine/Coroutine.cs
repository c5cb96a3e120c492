// Stands in for the Unity engine's UnityEngine.Coroutine (headless, for running the game without Unity).
using System.Collections;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitFor;
		internal int waitFrame;
		internal bool done;
	}
}
