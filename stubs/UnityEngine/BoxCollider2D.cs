// Stands in for the Unity engine's UnityEngine.BoxCollider2D.
namespace UnityEngine
{
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);

		/// <summary>
		/// Always centred on the transform; Unity's adds an offset.
		/// </summary>
		internal override Physics2D.Shape shape {
			get {
				Vector3 s = transform.lossyScale, r = transform.right;
				float len = (float)System.Math.Sqrt(r.x * r.x + r.y * r.y);
				Vector2 axis = len > 1e-6f ? new Vector2(r.x / len, r.y / len) : new Vector2(1f, 0f);
				return Physics2D.Shape.Box(transform.position, axis,
					System.Math.Abs(size.x * s.x) * 0.5f, System.Math.Abs(size.y * s.y) * 0.5f);
			}
		}
	}
}
