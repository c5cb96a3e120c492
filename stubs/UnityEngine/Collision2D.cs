// Stands in for the Unity engine's UnityEngine.Collision2D.
namespace UnityEngine
{
	public class Collision2D
	{
		internal Collision2D(Collider2D collider) { this.collider = collider; }

		public Collider2D collider { get; private set; }
	}
}
