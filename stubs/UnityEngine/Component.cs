// Stands in for the Unity engine's UnityEngine.Component (headless, for running the game without Unity).
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }

		public Transform transform { get { return owner.transformComponent; } }

		/// <summary>
		/// Any tag string is accepted here; Unity throws for a tag that is not defined.
		/// </summary>
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public Renderer renderer { get { return owner.GetComponent<Renderer>(); } }

		public Collider2D collider2D { get { return owner.GetComponent<Collider2D>(); } }

		public Rigidbody2D rigidbody2D { get { return owner.GetComponent<Rigidbody2D>(); } }

		public Camera camera { get { return owner.GetComponent<Camera>(); } }

		public AudioSource audio { get { return owner.GetComponent<AudioSource>(); } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }

		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }

		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
	}
}
