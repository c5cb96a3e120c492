// Stand-in for the Unity engine's Rect (headless build).
namespace UnityEngine
{
	public struct Rect
	{
		public float width { get; set; }
		public float height { get; set; }

		public Rect(float x, float y, float width, float height) : this()
		{
			this.width = width; this.height = height;
		}
	}
}
