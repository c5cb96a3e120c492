// Stands in for the Unity engine's UnityEngine.Joint2D.
namespace UnityEngine
{
	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody { get; set; }
		public bool collideConnected { get; set; }
	}
}
