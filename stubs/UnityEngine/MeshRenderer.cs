// Stand-in for the Unity engine's MeshRenderer (headless build).
namespace UnityEngine
{
	public sealed class MeshRenderer : Renderer
	{
	}
}
