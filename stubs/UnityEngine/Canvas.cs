// Stand-in for the Unity engine's Canvas (headless build): nothing is drawn.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
	}
}
