// Stand-in for the Unity engine's Bounds (headless build).
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 extents { get; set; }

		public Bounds(Vector3 center, Vector3 size) : this()
		{
			extents = size * 0.5f;
		}
	}
}
