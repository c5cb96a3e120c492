// Stand-in for the Unity engine's TrailRenderer (headless build).
namespace UnityEngine
{
	public sealed class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
	}
}
