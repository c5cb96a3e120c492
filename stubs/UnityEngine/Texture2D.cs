// Stand-in for the Unity engine's Texture2D (headless build).
namespace UnityEngine
{
	public sealed class Texture2D : Object
	{
	}
}
