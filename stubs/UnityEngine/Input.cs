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
		}

		static readonly List<FrameInput> schedule = new List<FrameInput>();
		static FrameInput current = new FrameInput();

		public static Touch[] touches { get { return current.touches.ToArray(); } }

		public static bool GetKeyDown(KeyCode key) { return current.down.Contains(key); }

		/// <summary>
		/// Only button 0 can be true, read from scheduled touches, while Unity reports each real
		/// mouse button.
		/// </summary>
		public static bool GetMouseButton(int button)
		{
			return button == 0 && current.touches.Exists(t => t.phase != TouchPhase.Ended);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && current.touches.Exists(t => t.phase == TouchPhase.Began);
		}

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
		}

		internal static void Reset()
		{
			schedule.Clear();
			current = new FrameInput();
		}
	}
}
