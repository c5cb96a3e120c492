using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>Small helpers for the scene and prefab builders.</summary>
	public static class Build
	{
		public static GameObject Obj(string name, Transform parent = null)
		{
			var go = new GameObject(name);
			if (parent != null)
				go.transform.SetParent(parent, false);
			return go;
		}

		public static T Add<T>(GameObject go) where T : Component
		{
			return go.AddComponent<T>();
		}

		/// <summary>A new object carrying one component T.</summary>
		public static T Obj<T>(string name, Transform parent = null) where T : Component
		{
			return Obj(name, parent).AddComponent<T>();
		}

		/// <summary>The root of a scene that outlives the mode scenes' non-additive loads.</summary>
		public static Transform PersistentRoot(string name)
		{
			var root = Obj(name);
			root.AddComponent<PersistentScene>();
			return root.transform;
		}

		/// <summary>The values of one of the game's enums without its None and Max sentinels.</summary>
		public static IEnumerable<T> Values<T>()
		{
			foreach (T v in Enum.GetValues(typeof(T)))
			{
				string name = v.ToString();
				if (name != "None" && name != "Max")
					yield return v;
			}
		}

		/// <summary>A looping AudioSource with a clip of that length.</summary>
		public static void Audio(string name, Transform parent, float length)
		{
			var a = Obj<AudioSource>(name, parent);
			a.clip = AudioClip.Create(name, length);
			a.loop = true;
		}

		/// <summary>A UI object (RectTransform).</summary>
		public static GameObject Ui(string name, Transform parent = null)
		{
			var go = new GameObject(name, typeof(RectTransform));
			if (parent != null)
				go.transform.SetParent(parent, false);
			return go;
		}

		/// <summary>A UI object carrying one component T.</summary>
		public static T Ui<T>(string name, Transform parent = null) where T : Component
		{
			return Ui(name, parent).AddComponent<T>();
		}

		/// <summary>
		/// A screen-space UI root: RectTransform centred on the screen and as large as it, Canvas,
		/// CanvasGroup. Children placed with Place are offsets from the screen centre, so their world
		/// positions are screen pixels.
		/// </summary>
		public static GameObject Canvas(string name, Transform parent = null)
		{
			var go = Ui(name, parent);
			var rt = (RectTransform)go.transform;
			rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
			rt.sizeDelta = new Vector2(Screen.width, Screen.height);
			go.AddComponent<Canvas>();
			go.AddComponent<CanvasGroup>();
			return go;
		}

		/// <summary>Sets a UI object's anchoredPosition (and its size when given); returns it.</summary>
		public static T Place<T>(T c, float x, float y, float width = 0f, float height = 0f) where T : Component
		{
			var rt = (RectTransform)c.transform;
			rt.anchoredPosition = new Vector2(x, y);
			if (width > 0f || height > 0f)
				rt.sizeDelta = new Vector2(width, height);
			return c;
		}

		public static Text Label(string name, Transform parent, string text = "")
		{
			var t = Ui<Text>(name, parent);
			t.text = text;
			((RectTransform)t.transform).sizeDelta = new Vector2(300f, 60f);
			return t;
		}

		/// <summary>A UI button (Image, Button) carrying the game's GameButton component of that type.</summary>
		public static GameObject GameButton(string name, Transform parent, GameButtonType type)
		{
			return GameButton<GameButton>(name, parent, type).gameObject;
		}

		public static T GameButton<T>(string name, Transform parent, GameButtonType type) where T : global::GameButton
		{
			var go = Button(name, parent).gameObject;
			var b = go.AddComponent<T>();
			b.type = type;
			return b;
		}

		/// <summary>
		/// A GameButton of that type at (x, y) with a label child; named after the type unless a name
		/// is given.
		/// </summary>
		public static GameObject GameButton(GameButtonType type, Transform parent, string text, float x, float y, string name = null)
		{
			name = name ?? type.ToString();
			var go = GameButton(name, parent, type);
			Place(go.transform, x, y);
			Label(name + "Label", go.transform, text);
			return go;
		}

		/// <summary>A plain UI button (Image, Button) without a game component.</summary>
		public static Button Button(string name, Transform parent)
		{
			var go = Ui(name, parent);
			((RectTransform)go.transform).sizeDelta = new Vector2(200f, 80f);
			go.AddComponent<Image>();
			return go.AddComponent<Button>();
		}
	}
}
