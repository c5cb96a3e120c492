// Stand-in for the Unity engine's Bounds (headless build).
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center { get; set; }
		public Vector3 extents { get; set; }
		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }

		public Bounds(Vector3 center, Vector3 size) : this()
		{
			this.center = center; extents = size * 0.5f;
		}
	}
}
