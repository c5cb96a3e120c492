// Stands in for the Unity engine's UnityEngine.SphereCollider.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;

		/// <summary>
		/// A ray that starts inside the sphere hits its far side here, whereas Unity reports no
		/// hit.
		/// </summary>
		internal override bool Raycast(Ray ray, out float distance)
		{
			Vector3 s = transform.lossyScale, w = transform.position;
			float r = radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Max(System.Math.Abs(s.y), System.Math.Abs(s.z)));
			Vector3 o = ray.origin - w, d = ray.direction;
			float b = Vector3.Dot(o, d), q = Vector3.Dot(o, o) - r * r, disc = b * b - q;
			distance = 0f;
			if (disc < 0f) return false;
			float root = (float)System.Math.Sqrt(disc);
			distance = -b - root >= 0f ? -b - root : -b + root;
			return distance >= 0f;
		}
	}
}
