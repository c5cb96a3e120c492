// Stands in for the Unity engine's UnityEngine.RaycastHit.
namespace UnityEngine
{
	public struct RaycastHit
	{
		internal RaycastHit(Collider collider, float distance, Vector3 point)
		{
			this.collider = collider;
			this.distance = distance;
			this.point = point;
		}

		public Collider collider { get; private set; }
		public float distance { get; private set; }
		public Vector3 point { get; private set; }
	}
}
