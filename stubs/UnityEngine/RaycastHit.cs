// Stands in for the Unity engine's UnityEngine.RaycastHit.
namespace UnityEngine
{
	public struct RaycastHit
	{
		internal RaycastHit(Collider collider, float distance)
		{
			this.collider = collider;
			this.distance = distance;
		}

		public Collider collider { get; private set; }
		public float distance { get; private set; }
	}
}
