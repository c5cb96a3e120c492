// Stand-in for the Unity engine's CanvasGroup (headless build).
namespace UnityEngine
{
	public sealed class CanvasGroup : Component
	{
		public float alpha { get; set; } = 1f;
	}
}
