// Stands in for the Unity engine's UnityEngine.CircleCollider2D.
namespace UnityEngine
{
	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		/// <summary>
		/// No offset here, unlike Unity's.
		/// </summary>
		internal override Physics2D.Shape shape {
			get {
				Vector3 s = transform.lossyScale;
				return Physics2D.Shape.Circle(transform.position, radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Abs(s.y)));
			}
		}
	}
}
