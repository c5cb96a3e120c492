// Stands in for the Unity engine's player (headless, for running the game without Unity): the driver the host and tests use.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		static string prefsPath;

		public static TextWriter Out { get; set; } = Console.Out;

		public static bool QuitRequested { get; set; }

		public static string PlayerPrefsPath
		{
			get { return prefsPath; }
			set { prefsPath = value; PlayerPrefs.Load(value); }
		}

		public static void Reset()
		{
			Engine.Reset();
			Time.Reset();
			Input.Reset();
			Physics2D.Reset();
			Random.seed = 0;
			Application.targetFrameRate = 50;
			Application.loadedLevelName = "";
			Screen.width = 1280;
			Screen.height = 720;
			QuitRequested = false;
			PlayerPrefs.Load(prefsPath);
		}

		public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }

		public static void RegisterPrefab(string resourcesPath, Func<GameObject> build) { Engine.prefabBuilders[resourcesPath] = build; }

		public static void LoadFirstScene(string name)
		{
			if (!Engine.SceneKnown(name)) return;
			Application.loadedLevelName = name;
			Time.timeSinceLevelLoad = 0f;
			Engine.BuildScene(name);
		}

		public static void Frame() { Engine.Frame(); }

		public static void Run(float seconds)
		{
			float end = Time.realtimeSinceStartup + seconds - 1e-4f;
			while (Time.realtimeSinceStartup < end) Engine.Frame();
		}

		/// <summary>As Unity does, a new touch takes the lowest finger id not held by a touch in the frames it lasts.</summary>
		static int FreeFingerId(int frames)
		{
			HashSet<int> held = new HashSet<int>();
			for (int i = 0; i < frames; i++)
				foreach (Touch t in Input.At(i).touches) held.Add(t.fingerId);
			int finger = 0;
			while (held.Contains(finger)) finger++;
			return finger;
		}

		public static void Tap(Vector2 screenPos)
		{
			int finger = FreeFingerId(2);
			Input.At(0).touches.Add(new Touch(finger, screenPos, TouchPhase.Began));
			Input.At(1).touches.Add(new Touch(finger, screenPos, TouchPhase.Ended));
		}

		public static void Swipe(Vector2 from, Vector2 to)
		{
			const int moves = 5;
			int finger = FreeFingerId(moves + 2);
			Input.At(0).touches.Add(new Touch(finger, from, TouchPhase.Began));
			for (int i = 1; i <= moves; i++)
				Input.At(i).touches.Add(new Touch(finger, Vector2.Lerp(from, to, i / (float)moves), TouchPhase.Moved));
			Input.At(moves + 1).touches.Add(new Touch(finger, to, TouchPhase.Ended));
		}

		public static void PressKey(KeyCode key)
		{
			Input.At(0).down.Add(key);
		}

		public static List<GameObject> AllGameObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.objects)
				if (!go.destroyed) list.Add(go);
			return list;
		}
	}
}
