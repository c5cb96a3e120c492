// Stands in for the Unity engine's UnityEngine.JointAngleLimits2D.
namespace UnityEngine
{
	public struct JointAngleLimits2D
	{
		public float min { get; set; }
		public float max { get; set; }
	}
}
