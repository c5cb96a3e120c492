// Stands in for the Unity engine's UnityEngine.AnchoredJoint2D.
namespace UnityEngine
{
	public class AnchoredJoint2D : Joint2D
	{
		public Vector2 anchor { get; set; }
		public Vector2 connectedAnchor { get; set; }
	}
}
