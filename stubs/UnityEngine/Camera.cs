// Stands in for the Unity engine's UnityEngine.Camera: projection maths over the full screen, nothing is drawn.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;

		float fixedAspect;

		public float aspect {
			get { return fixedAspect > 0f ? fixedAspect : (float)Screen.width / Screen.height; }
			set { fixedAspect = value; }
		}

		/// <summary>
		/// Always the whole screen; Unity's follows the camera's viewport rect.
		/// </summary>
		public Rect pixelRect {
			get { return new Rect(0f, 0f, Screen.width, Screen.height); }
		}

		float halfHeight(float depth)
		{
			return orthographic ? orthographicSize : depth * (float)System.Math.Tan(fieldOfView * System.Math.PI / 360.0);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 d = position - t.position;
			float x = Vector3.Dot(d, t.right), y = Vector3.Dot(d, t.up), z = Vector3.Dot(d, t.forward);
			float h = halfHeight(z);
			return new Vector3(0.5f + 0.5f * x / (h * aspect), 0.5f + 0.5f * y / h, z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Transform t = transform;
			float h = halfHeight(position.z);
			float x = (position.x - 0.5f) * 2f * h * aspect, y = (position.y - 0.5f) * 2f * h;
			return t.position + t.right * x + t.up * y + t.forward * position.z;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			// Near distance fixed at 0.3, where Unity uses the camera's nearClipPlane.
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, 0.3f));
			return new Ray(near, orthographic ? transform.forward : near - transform.position);
		}
	}
}
