// Stands in for the Unity engine's UnityEngine.GameObject (headless, for running the game without Unity).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform transformComponent;
		internal bool activeSelfValue = true;
		internal bool keepOnLoad;
		internal bool isTemplate;
		internal Engine.Build pendingBuild;

		public GameObject(string name) : this(name, new Type[0]) { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Type transformType = typeof(Transform);
			foreach (Type t in components)
				if (typeof(Transform).IsAssignableFrom(t)) transformType = t;
			Engine.Register(this);
			transformComponent = (Transform)Engine.CreateComponent(this, transformType);
			foreach (Type t in components)
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		public Transform transform { get { return transformComponent; } }

		public int layer { get; set; }

		public string tag { get; set; } = "Untagged";

		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy { get { return !isTemplate && ActiveChain; } }

		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		internal bool ActiveChain
		{
			get
			{
				for (Transform t = transformComponent; (object)t != null; t = t.parent)
					if (!t.gameObject.activeSelfValue) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (!was && activeInHierarchy) Engine.Activate(this);
			else if (was && !activeInHierarchy) Engine.Deactivate(this);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType.IsInstanceOfType(transformComponent)) return transformComponent;
				Transform old = transformComponent;
				Transform t = (Transform)Engine.CreateComponent(this, componentType);
				t.TakePlaceOf(old);
				components.Remove(old);
				components.Remove(t);
				components.Insert(0, t);
				old.destroyed = true;
				transformComponent = t;
				return t;
			}
			Component c = Engine.CreateComponent(this, componentType);
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null && activeInHierarchy) Engine.Wake(mb);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			if (ActiveChain)
			{
				T own = GetComponent<T>();
				if (own != null) return own;
			}
			foreach (Transform child in transformComponent.children)
			{
				T found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (includeInactive || ActiveChain)
			{
				foreach (Component c in components)
					if (c is T t) list.Add(t);
			}
			foreach (Transform child in transformComponent.children)
				child.gameObject.CollectInChildren(list, includeInactive);
		}

		/// <summary>
		/// options is ignored, so a missing receiver passes silently even with RequireReceiver,
		/// which in Unity reports an error.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.destroyed || !mb.enabled) continue;
				Engine.Call(mb, Engine.FindMessage(mb.GetType(), methodName), value);
			}
		}

		/// <summary>
		/// A name containing '/' is compared whole against each object's name here, while Unity
		/// reads it as a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects)
				if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		/// <summary>
		/// An unknown tag yields an empty array in this stub, where Unity throws for a tag not
		/// defined in its tag list.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.objects)
				if (!go.destroyed && go.tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
	}
}
