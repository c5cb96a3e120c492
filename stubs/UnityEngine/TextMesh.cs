// Stand-in for the Unity engine's TextMesh (headless build).
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
	}
}
