// Stand-in for the Unity engine's Transform (headless build): parent/child hierarchy with TRS maths.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		Vector3 localPositionValue;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }

		public Quaternion localRotation
		{
			get { return localRotationValue; }
			set { localRotationValue = Quaternion.Normalized(value); }
		}

		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }

		public Vector3 position
		{
			get { return HasParent ? parentTransform.TransformPoint(localPositionValue) : localPositionValue; }
			set { localPositionValue = HasParent ? parentTransform.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return HasParent ? parentTransform.rotation * localRotationValue : localRotationValue; }
			set { localRotation = HasParent ? Quaternion.Inverse(parentTransform.rotation) * value : value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return HasParent ? Vector3.Scale(parentTransform.lossyScale, localScaleValue) : localScaleValue; }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		bool HasParent { get { return (object)parentTransform != null; } }

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.parentTransform != null) t = t.parentTransform;
				return t;
			}
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p != null && p.IsChildOf(this)) return;
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 ws = lossyScale;
			if (HasParent) parentTransform.children.Remove(this);
			parentTransform = p;
			if ((object)p != null) p.children.Add(this);
			if (!worldPositionStays) return;
			rotation = wr;
			localScaleValue = HasParent ? Divide(ws, p.lossyScale) : ws;
			position = wp;
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		/// <summary>
		/// A transform with no parent gives 0 in this stub, unlike Unity, where a root object's
		/// index is its place among the scene's root objects.
		/// </summary>
		public int GetSiblingIndex() { return HasParent ? parentTransform.children.IndexOf(this) : 0; }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.children)
				{
					if (c.name == part) { found = c; break; }
				}
				if ((object)found == null) return null;
				t = found;
			}
			return t;
		}

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; (object)t != null; t = t.parentTransform)
			{
				if (ReferenceEquals(t, p)) return true;
			}
			return false;
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 r = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, p);
			return HasParent ? parentTransform.TransformPoint(r) : r;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = HasParent ? parentTransform.InverseTransformPoint(p) : p;
			return Divide(Quaternion.Inverse(localRotationValue) * (q - localPositionValue), localScaleValue);
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		internal virtual void CopyValuesFrom(Transform source)
		{
			localPositionValue = source.localPositionValue;
			localRotationValue = source.localRotationValue;
			localScaleValue = source.localScaleValue;
		}

		internal void TakePlaceOf(Transform old)
		{
			CopyValuesFrom(old);
			if ((object)old.parentTransform != null)
			{
				List<Transform> siblings = old.parentTransform.children;
				siblings[siblings.IndexOf(old)] = this;
				parentTransform = old.parentTransform;
				old.parentTransform = null;
			}
			foreach (Transform c in old.children)
			{
				c.parentTransform = this;
				children.Add(c);
			}
			old.children.Clear();
		}
	}
}
