// Stands in for the Unity engine's UnityEngine.Collider (3D).
namespace UnityEngine
{
	public class Collider : Component
	{
		internal virtual bool Raycast(Ray ray, out float distance)
		{
			distance = 0f;
			return false;
		}
	}
}
