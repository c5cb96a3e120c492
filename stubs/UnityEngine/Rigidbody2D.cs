// Stands in for the Unity engine's UnityEngine.Rigidbody2D: velocity and forces integrated at each fixed step.
namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public bool isKinematic { get; set; }

		Vector2 force;
		Vector2 moveTarget;
		bool moving;

		public Vector2 position {
			get { return transform.position; }
			set { Place(value); }
		}

		public void AddForce(Vector2 f)
		{
			force = new Vector2(force.x + f.x, force.y + f.y);
		}

		public void MovePosition(Vector2 p)
		{
			moveTarget = p;
			moving = true;
		}

		/// <summary>
		/// Unlike Unity, there is no gravity, mass or drag here, so accumulated force acts as
		/// acceleration with mass 1.
		/// </summary>
		internal void Step(float dt)
		{
			Vector3 p = transform.position;
			if (moving) {
				moving = false;
				Place(moveTarget);
			} else {
				if (!isKinematic) velocity = new Vector2(velocity.x + force.x * dt, velocity.y + force.y * dt);
				if (velocity.x != 0f || velocity.y != 0f) Place(new Vector2(p.x + velocity.x * dt, p.y + velocity.y * dt));
			}
			force = new Vector2(0f, 0f);
			if (angularVelocity != 0f) {
				Vector3 e = transform.eulerAngles;
				e.z += angularVelocity * dt;
				transform.eulerAngles = e;
			}
		}

		internal void Place(Vector2 p)
		{
			transform.position = new Vector3(p.x, p.y, transform.position.z);
		}
	}
}
