// Stands in for the Unity engine's UnityEngine.HingeJoint2D: keeps the two anchors together, angles unconstrained.
namespace UnityEngine
{
	public class HingeJoint2D : AnchoredJoint2D
	{
		/// <summary>
		/// Stored only: Solve ignores both, while Unity holds the hinge angle within limits when
		/// useLimits is set.
		/// </summary>
		public bool useLimits { get; set; }
		public JointAngleLimits2D limits { get; set; }

		internal void Solve()
		{
			Rigidbody2D a = GetComponent<Rigidbody2D>(), b = connectedBody;
			if (a == null || b == null) return;
			float wa = a.isKinematic ? 0f : 1f, wb = b.isKinematic ? 0f : 1f;
			if (wa + wb == 0f) return;
			Vector2 pa = Physics2D.WorldPoint(transform, anchor), pb = Physics2D.WorldPoint(b.transform, connectedAnchor);
			float ka = wb == 0f ? 1f : wa == 0f ? 0f : wb / (wa + wb), kb = 1f - ka;
			Vector2 ca = a.position, cb = b.position;
			a.Place(new Vector2(ca.x + (pb.x - pa.x) * ka, ca.y + (pb.y - pa.y) * ka));
			b.Place(new Vector2(cb.x - (pb.x - pa.x) * kb, cb.y - (pb.y - pa.y) * kb));
			Vector2 va = a.velocity, vb = b.velocity;
			Vector2 v = wa == 0f ? va : wb == 0f ? vb : new Vector2((va.x * wa + vb.x * wb) / (wa + wb), (va.y * wa + vb.y * wb) / (wa + wb));
			if (wa > 0f) a.velocity = v;
			if (wb > 0f) b.velocity = v;
		}
	}
}
