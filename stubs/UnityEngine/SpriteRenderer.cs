// Stand-in for the Unity engine's SpriteRenderer (headless build).
namespace UnityEngine
{
	public sealed class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}
}
