// Stands in for the Unity engine's UnityEngine.Object (headless, for running the game without Unity).
using System;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public string name
		{
			get { Component c = this as Component; return (object)c != null ? c.gameObject.objectName : objectName; }
			set { Component c = this as Component; if ((object)c != null) c.gameObject.objectName = value; else objectName = value; }
		}

		public override int GetHashCode() { return base.GetHashCode(); }

		public override bool Equals(object other) { return other == null ? destroyed : ReferenceEquals(this, other); }

		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original); }

		public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.pendingDestroys.Add(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = Engine.GameObjectOf(target);
			if (!IsNull(go)) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjectsOfType(type); }

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = Engine.FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}
	}
}
