// Stands in for the Unity engine's UnityEngine.Physics (3D raycasts only).
namespace UnityEngine
{
	public static class Physics
	{
		/// <summary>
		/// Colliders are filtered only by layer and distance here, whereas Unity also skips
		/// disabled colliders.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = ~(1 << 2))
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider))) {
				float d;
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.Raycast(ray, out d) || d > maxDistance) continue;
				if (found && d >= hitInfo.distance) continue;
				found = true;
				hitInfo = new RaycastHit(c, d);
			}
			return found;
		}
	}
}
