// Stands in for the Unity engine's UnityEngine.Input (headless, for running the game without Unity): the host schedules input per frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal sealed class FrameInput
		{
			internal readonly List<Touch> touches = new List<Touch>();
			internal readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
			internal readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		}

		static readonly List<FrameInput> schedule = new List<FrameInput>();
		static FrameInput current = new FrameInput();
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static readonly bool[] mouseRequested = new bool[3];
		static readonly bool[] mouseHeld = new bool[3];
		static readonly bool[] mouseDown = new bool[3];
		static readonly bool[] mouseUp = new bool[3];
		internal static int nextFingerId;

		public static Touch[] touches { get { return current.touches.ToArray(); } }

		public static int touchCount { get { return current.touches.Count; } }

		public static Touch GetTouch(int index) { return current.touches[index]; }

		public static Vector3 mousePosition { get; private set; }

		public static bool GetKeyDown(KeyCode key) { return current.down.Contains(key); }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }

		public static bool GetKeyUp(KeyCode key) { return current.up.Contains(key); }

		public static bool GetMouseButton(int button) { return mouseHeld[button]; }

		public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }

		public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }

		internal static FrameInput At(int offset)
		{
			while (schedule.Count <= offset) schedule.Add(new FrameInput());
			return schedule[offset];
		}

		internal static void NextFrame()
		{
			if (schedule.Count > 0)
			{
				current = schedule[0];
				schedule.RemoveAt(0);
			}
			else current = new FrameInput();
			held.UnionWith(current.down);
			held.ExceptWith(current.up);
			bool touching = false;
			foreach (Touch t in current.touches)
				if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled) touching = true;
			if (current.touches.Count > 0) mousePosition = current.touches[0].position;
			for (int b = 0; b < 3; b++)
			{
				bool now = mouseRequested[b] || (b == 0 && touching);
				mouseDown[b] = now && !mouseHeld[b];
				mouseUp[b] = !now && mouseHeld[b];
				mouseHeld[b] = now;
			}
		}

		internal static void Reset()
		{
			schedule.Clear();
			current = new FrameInput();
			held.Clear();
			for (int b = 0; b < 3; b++) mouseRequested[b] = mouseHeld[b] = mouseDown[b] = mouseUp[b] = false;
			mousePosition = Vector3.zero;
			nextFingerId = 0;
		}
	}
}
