// Stands in for the Unity engine's UnityEngine.Collider2D.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }

		internal Rigidbody2D body {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		/// <summary>
		/// A point unless overridden; Unity's have shapes.
		/// </summary>
		internal virtual Physics2D.Shape shape {
			get { return Physics2D.Shape.Circle(transform.position, 0f); }
		}
	}
}
