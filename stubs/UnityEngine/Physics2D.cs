// Stands in for the Unity engine's UnityEngine.Physics2D: body integration, overlap tests and contact messages.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Physics2D
	{
		const int DefaultRaycastLayers = ~(1 << 2);

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			Shape probe = Shape.Circle(point, radius);
			foreach (Collider2D c in Live())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && Overlap(probe, c.shape)) return c;
			return null;
		}

		public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers)
		{
			Shape probe = Shape.Circle(point, radius);
			int n = 0;
			foreach (Collider2D c in Live()) {
				if (n == results.Length) break;
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && Overlap(probe, c.shape)) results[n++] = c;
			}
			return n;
		}

		static Dictionary<Pair, bool> contacts = new Dictionary<Pair, bool>();

		internal static void Reset()
		{
			contacts = new Dictionary<Pair, bool>();
		}

		/// <summary>
		/// Unlike Unity, overlapping colliders are never pushed apart, and only OnCollisionEnter2D
		/// is sent, never OnCollisionStay2D or OnCollisionExit2D. Contacts ignore the layer
		/// collision matrix. Two colliders with no Rigidbody2D still raise trigger messages when
		/// either is a trigger, whereas Unity needs a body on at least one side.
		/// </summary>
		internal static void Simulate(float dt)
		{
			foreach (Rigidbody2D rb in Object.FindObjectsOfType(typeof(Rigidbody2D))) rb.Step(dt);
			foreach (HingeJoint2D j in Object.FindObjectsOfType(typeof(HingeJoint2D))) if (j.enabled) j.Solve();

			List<Collider2D> cols = Live();
			Shape[] shapes = new Shape[cols.Count];
			Rigidbody2D[] bodies = new Rigidbody2D[cols.Count];
			for (int i = 0; i < cols.Count; i++) { shapes[i] = cols[i].shape; bodies[i] = cols[i].body; }

			Dictionary<Pair, bool> now = new Dictionary<Pair, bool>();
			for (int i = 0; i < cols.Count; i++) {
				for (int k = i + 1; k < cols.Count; k++) {
					Collider2D a = cols[i], b = cols[k];
					if (ReferenceEquals(a.gameObject, b.gameObject)) continue;
					if (!ReferenceEquals(bodies[i], null) && ReferenceEquals(bodies[i], bodies[k])) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && ReferenceEquals(bodies[i], null) && ReferenceEquals(bodies[k], null)) continue;
					if (Overlap(shapes[i], shapes[k])) now[new Pair(a, b)] = trigger;
				}
			}

			Dictionary<Pair, bool> before = contacts;
			contacts = now;
			foreach (KeyValuePair<Pair, bool> e in new List<KeyValuePair<Pair, bool>>(now)) {
				Pair p = e.Key;
				bool known = before.ContainsKey(p);
				if (!IsLive(p.a) || !IsLive(p.b)) {
					if (!known) contacts.Remove(p);
					continue;
				}
				if (e.Value) {
					string msg = known ? "OnTriggerStay2D" : "OnTriggerEnter2D";
					Send(p.a, msg, p.b);
					Send(p.b, msg, p.a);
				} else if (!known) {
					Send(p.a, "OnCollisionEnter2D", new Collision2D(p.b));
					Send(p.b, "OnCollisionEnter2D", new Collision2D(p.a));
				}
			}
			foreach (KeyValuePair<Pair, bool> e in before) {
				if (!e.Value || now.ContainsKey(e.Key)) continue;
				Send(e.Key.a, "OnTriggerExit2D", e.Key.b);
				Send(e.Key.b, "OnTriggerExit2D", e.Key.a);
			}
		}

		static void Send(Collider2D to, string message, object arg)
		{
			if (to == null) return;
			GameObject go = to.gameObject;
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody2D rb = to.body;
			if (rb != null && !ReferenceEquals(rb.gameObject, go)) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		static bool IsLive(Collider2D c)
		{
			return c != null && c.enabled && c.gameObject.activeInHierarchy;
		}

		static List<Collider2D> Live()
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (Collider2D c in Object.FindObjectsOfType(typeof(Collider2D)))
				if (IsLive(c)) list.Add(c);
			return list;
		}

		internal static Vector2 WorldPoint(Transform t, Vector2 local)
		{
			Vector3 s = t.lossyScale, p = t.position, r = t.right, u = t.up;
			float x = local.x * s.x, y = local.y * s.y;
			return new Vector2(p.x + r.x * x + u.x * y, p.y + r.y * x + u.y * y);
		}

		struct Pair
		{
			public readonly Collider2D a, b;
			public Pair(Collider2D a, Collider2D b) { this.a = a; this.b = b; }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
			public override bool Equals(object o)
			{
				Pair p = (Pair)o;
				return ReferenceEquals(a, p.a) && ReferenceEquals(b, p.b) || ReferenceEquals(a, p.b) && ReferenceEquals(b, p.a);
			}
		}

		internal struct Shape
		{
			public bool box;
			public Vector2 c, ax, ay;
			public float r, hx, hy;

			public static Shape Circle(Vector2 center, float radius)
			{
				Shape s = new Shape();
				s.c = center;
				s.r = radius;
				return s;
			}

			public static Shape Box(Vector2 center, Vector2 axisX, float halfX, float halfY)
			{
				Shape s = new Shape();
				s.box = true;
				s.c = center;
				s.ax = axisX;
				s.ay = new Vector2(-axisX.y, axisX.x);
				s.hx = halfX;
				s.hy = halfY;
				return s;
			}
		}

		static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }

		static float Extent(Shape s, Vector2 axis)
		{
			return s.hx * System.Math.Abs(Dot(s.ax, axis)) + s.hy * System.Math.Abs(Dot(s.ay, axis));
		}

		static bool Overlap(Shape a, Shape b)
		{
			float dx = b.c.x - a.c.x, dy = b.c.y - a.c.y;
			if (!a.box && !b.box) return dx * dx + dy * dy < (a.r + b.r) * (a.r + b.r);
			if (a.box && !b.box) return CircleBox(b, a);
			if (!a.box) return CircleBox(a, b);
			Vector2 d = new Vector2(dx, dy);
			foreach (Vector2 axis in new[] { a.ax, a.ay, b.ax, b.ay })
				if (System.Math.Abs(Dot(d, axis)) >= Extent(a, axis) + Extent(b, axis)) return false;
			return true;
		}

		static bool CircleBox(Shape circle, Shape box)
		{
			Vector2 d = new Vector2(circle.c.x - box.c.x, circle.c.y - box.c.y);
			float lx = Dot(d, box.ax), ly = Dot(d, box.ay);
			float ex = System.Math.Max(System.Math.Abs(lx) - box.hx, 0f), ey = System.Math.Max(System.Math.Abs(ly) - box.hy, 0f);
			if (ex == 0f && ey == 0f) return true;
			return ex * ex + ey * ey < circle.r * circle.r;
		}
	}
}
