/*
 * Drives the game from a text script. Execute splits a line into words and dispatches on the
 * first. Most commands then run engine frames through Frame, which prints engine exceptions, ticks
 * VeldeNo once enabled, prints game-state changes and ends the session on a quit request. The
 * latest CEGameState comes from a Messenger listener registered in the constructor, and Frame and
 * Show read it. Tap and Click reach UI buttons by invoking onClick directly, after Visible and
 * ButtonAt pick the button. Show dumps what a player could see or hear.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Runs the game's frames and the player's commands:
	/// wait S | tap X Y | swipe X1 Y1 X2 Y2 | tapon NAME | click NAME | key NAME | show |
	/// social veldeno | quit. Each command runs at least one frame; each change of the game state is
	/// printed as "STATE s".
	/// </summary>
	public class GameConsole
	{
		readonly TextWriter output;
		/// <summary>
		/// The latest posted CEGameState; null until the first post, so Frame and Show check it
		/// before reading.
		/// </summary>
		CEGameState state;
		/// <summary>
		/// The state name last printed, so a STATE line appears only when the name changes.
		/// </summary>
		string printedState;
		/// <summary>
		/// Set by "social veldeno"; from then on each Frame calls VeldeNo.instance.Update after the
		/// engine frame.
		/// </summary>
		bool driveVeldeNo;

		public bool Ended { get; private set; }

		public GameConsole(TextWriter output)
		{
			this.output = output;
			Messenger.instance.registerEventListener(typeof(CEGameState), e => state = e as CEGameState);
		}

		public void Start(string firstScene)
		{
			EngineHost.LoadFirstScene(firstScene);
		}

		public void Execute(string line)
		{
			// Splitting on spaces and tabs with empty entries removed accepts any run of
			// whitespace between words; blank lines and lines starting with # return with no echo
			// and no frame.
			string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#"))
				return;
			// The echo rejoins the words with single spaces, so it shows the normalised command.
			output.WriteLine("> " + string.Join(" ", w));
			try
			{
				switch (w[0])
				{
				// A missing word throws IndexOutOfRangeException at w[n], which is reported below
				// as MISSING ARGUMENT.
				case "wait": Wait(Number(w[1])); return;
				case "tap": Tap(new Vector2(Number(w[1]), Number(w[2]))); return;
				case "swipe":
					EngineHost.Swipe(new Vector2(Number(w[1]), Number(w[2])), new Vector2(Number(w[3]), Number(w[4])));
					Frames(SwipeFrames);
					return;
				case "tapon": TapOn(w[1]); return;
				case "click": Click(w[1]); return;
				case "key":
					// The parse ignores case, so "key escape" matches; an unknown name throws
					// ArgumentException and is reported as BAD ARGUMENT.
					EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
					Frames(2);
					return;
				// One frame runs before the dump, so Show sees the results of the previous
				// command's last frame.
				case "show": Frames(1); Show(); return;
				case "social":
					// Any other social argument changes nothing and only runs a frame.
					if (w[1].ToLowerInvariant() == "veldeno")
					{
						Social.Active = VeldeNo.instance;
						driveVeldeNo = true;
					}
					Frames(1);
					return;
				// No frame runs; Program's read loop stops once Ended is set.
				case "quit": Ended = true; return;
				}
				// Reached only when no case returned.
				output.WriteLine("UNKNOWN COMMAND " + line);
			}
			catch (IndexOutOfRangeException)
			{
				output.WriteLine("MISSING ARGUMENT " + line);
			}
			catch (FormatException)
			{
				output.WriteLine("BAD ARGUMENT " + line);
			}
			catch (ArgumentException)
			{
				output.WriteLine("BAD ARGUMENT " + line);
			}
		}

		/// <summary>Frames of a swipe: Began, the Moved steps and Ended.</summary>
		const int SwipeFrames = 7;

		static float Number(string s)
		{
			// Invariant culture makes "0.5" parse with a dot on any machine; "0,5" throws
			// FormatException.
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		void Frame()
		{
			// Once Ended is set, Frames and Wait run nothing more.
			if (Ended)
				return;
			try
			{
				// An exception is printed and the bookkeeping below still runs, so one failing
				// frame does not stop the script.
				EngineHost.Frame();
			}
			catch (Exception e)
			{
				output.WriteLine("EXCEPTION " + e);
			}
			if (driveVeldeNo)
				VeldeNo.instance.Update();
			if (state != null && state.currentState.ToString() != printedState)
			{
				printedState = state.currentState.ToString();
				output.WriteLine("STATE " + printedState);
			}
			// Checked last, so the frame's STATE line is still printed before the session ends.
			if (EngineHost.QuitRequested)
				Ended = true;
		}

		void Frames(int n)
		{
			for (int i = 0; i < n; i++)
				Frame();
		}

		void Wait(float seconds)
		{
			// The do-while runs at least one frame, so "wait 0" runs exactly one. The 0.0001 s
			// slack stops a final extra frame caused by rounding. Started at real time 10, "wait
			// 0.5" runs frames until the clock reaches 10.4999.
			float end = Time.realtimeSinceStartup + seconds - 0.0001f;
			do
				Frame();
			while (!Ended && Time.realtimeSinceStartup < end);
		}

		/// <summary>
		/// A touch at the point (Began, then Ended on the next frame); on release the UI button under
		/// it, if any, is clicked, as a player's finger would.
		/// </summary>
		void Tap(Vector2 p)
		{
			EngineHost.Tap(p);
			Frames(2);
			// The lookup runs after the two touch frames, so it sees the UI as the touch left it.
			// One more frame lets the click's effects show.
			Button b = ButtonAt(p);
			if (b != null && !Ended)
			{
				b.onClick.Invoke();
				Frame();
			}
		}

		void TapOn(string name)
		{
			// Takes the first active object of that name that has a screen point. found separates
			// NOT ON SCREEN from NO OBJECT. Of two objects with that name, one off screen and one
			// on screen, the second is tapped.
			Vector3? p = null;
			bool found = false;
			foreach (GameObject go in EngineHost.AllGameObjects())
			{
				if (go.name != name || !go.activeInHierarchy)
					continue;
				found = true;
				p = ScreenPoint(go.transform);
				if (p != null)
					break;
			}
			if (p == null)
			{
				output.WriteLine((found ? "NOT ON SCREEN " : "NO OBJECT ") + name);
				// A frame still runs on failure, so the command advances the game like the others.
				Frame();
				return;
			}
			Tap(new Vector2(p.Value.x, p.Value.y));
		}

		void Click(string name)
		{
			// The checks run in this order, so the message names the first failing condition.
			// Unlike tap, the button need not be under any point. A frame follows in every case.
			GameObject go = Find(name, typeof(Button));
			if (go == null)
				output.WriteLine("NO BUTTON " + name);
			else if (!Visible(go.transform))
				output.WriteLine("NOT VISIBLE " + name);
			else if (!go.GetComponent<Button>().interactable)
				output.WriteLine("NOT INTERACTABLE " + name);
			else
				go.GetComponent<Button>().onClick.Invoke();
			Frame();
		}

		/// <summary>The first active object of that name with that component.</summary>
		static GameObject Find(string name, Type component)
		{
			foreach (GameObject go in EngineHost.AllGameObjects())
				if (go.name == name && go.activeInHierarchy && go.GetComponent(component) != null)
					return go;
			return null;
		}

		/// <summary>
		/// Where the object is on the screen: a UI object's position is in screen pixels; any other
		/// is seen through the first enabled camera that has it in view.
		/// </summary>
		static Vector3? ScreenPoint(Transform t)
		{
			// A RectTransform's world position is taken as screen pixels, which holds for children
			// of Build.Canvas.
			if (t is RectTransform)
				return OnScreen(t.position) ? t.position : (Vector3?)null;
			// The first enabled camera, in the order FindObjectsOfType returns them, that has the
			// point in front (z > 0) and inside the screen wins.
			foreach (Camera c in UnityEngine.Object.FindObjectsOfType(typeof(Camera)))
			{
				if (!c.enabled)
					continue;
				Vector3 p = c.WorldToScreenPoint(t.position);
				if (p.z > 0f && OnScreen(p))
					return p;
			}
			return null;
		}

		static bool OnScreen(Vector3 p)
		{
			// Both edges are inclusive, so x == Screen.width still counts.
			return p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height;
		}

		/// <summary>
		/// Shown: active, enabled, under enabled canvases, not faded out by its canvas groups and, for
		/// UI objects, on the screen.
		/// </summary>
		static bool Visible(Transform t)
		{
			if (!t.gameObject.activeInHierarchy)
				return false;
			float alpha = 1f;
			// Walks the object and every ancestor. Any disabled Canvas hides it, and CanvasGroup
			// alphas multiply: 0.5 × 0.1 = 0.05 is shown, while 0.1 × 0.05 = 0.005 is at or below
			// 0.01 and hidden.
			for (Transform p = t; p != null; p = p.parent)
			{
				Canvas canvas = p.GetComponent<Canvas>();
				if (canvas != null && !canvas.enabled)
					return false;
				CanvasGroup group = p.GetComponent<CanvasGroup>();
				if (group != null)
					alpha *= group.alpha;
			}
			if (alpha <= 0.01f)
				return false;
			// Non-UI objects skip the screen test.
			return !(t is RectTransform) || OnScreen(t.position);
		}

		static bool Visible(Graphic g)
		{
			// A Graphic also needs its own component enabled and its colour alpha above 0.01.
			return g.enabled && g.color.a > 0.01f && Visible(g.transform);
		}

		static Button ButtonAt(Vector2 p)
		{
			// Among the enabled, interactable, visible buttons containing p, keeps the one with
			// the smallest area, so a small button inside a larger one wins. Corners 0 and 2 are
			// bottom-left and top-right, and edges count as inside. On equal areas the strict <
			// keeps the button found first.
			Button best = null;
			float bestArea = float.MaxValue;
			var corners = new Vector3[4];
			foreach (Button b in UnityEngine.Object.FindObjectsOfType(typeof(Button)))
			{
				if (!b.enabled || !b.interactable || !Visible(b.transform))
					continue;
				((RectTransform)b.transform).GetWorldCorners(corners);
				if (p.x < corners[0].x || p.x > corners[2].x || p.y < corners[0].y || p.y > corners[2].y)
					continue;
				float area = (corners[2].x - corners[0].x) * (corners[2].y - corners[0].y);
				if (area < bestArea)
				{
					bestArea = area;
					best = b;
				}
			}
			return best;
		}

		static Button ButtonAbove(Transform t)
		{
			// Includes t itself, so a Text on the button object is also its label.
			for (Transform p = t; p != null; p = p.parent)
			{
				Button b = p.GetComponent<Button>();
				if (b != null)
					return b;
			}
			return null;
		}

		/// <summary>
		/// The game state, every visible text and button, every playing sound, every object one can
		/// tap through a camera, the mode camera, the background colour, the active effects from the
		/// effect pools and the low-pass filter.
		/// </summary>
		void Show()
		{
			output.WriteLine("SHOW " + (state == null ? "no state" : state.currentState + (state.transition ? " -> " + state.nextState : "")));
			// A visible text under a button becomes that button's label, joined with spaces in
			// scan order. Other texts become TEXT lines, with newlines shown as " | ", and all of
			// them print before any BUTTON line.
			var buttonLabels = new Dictionary<Button, string>();
			var lines = new List<string>();
			foreach (GameObject go in EngineHost.AllGameObjects())
			{
				Text text = go.GetComponent<Text>();
				if (text != null && !string.IsNullOrEmpty(text.text) && Visible(text))
				{
					Button owner = ButtonAbove(go.transform);
					if (owner != null)
						buttonLabels[owner] = buttonLabels.ContainsKey(owner) ? buttonLabels[owner] + " " + text.text : text.text;
					else
						lines.Add("TEXT " + Path(go.transform) + ": " + text.text.Replace("\n", " | "));
				}
				TextMesh mesh = go.GetComponent<TextMesh>();
				// TextMesh text needs only an active object; no canvas or alpha test applies.
				if (mesh != null && !string.IsNullOrEmpty(mesh.text) && go.activeInHierarchy)
					lines.Add("TEXT " + Path(go.transform) + ": " + mesh.text);
			}
			foreach (string l in lines)
				output.WriteLine(l);
			foreach (GameObject go in EngineHost.AllGameObjects())
			{
				Button b = go.GetComponent<Button>();
				if (b == null || !b.enabled || !Visible(b.transform))
					continue;
				string label;
				// label stays null when no text was gathered; "(off)" marks a button that is not
				// interactable.
				buttonLabels.TryGetValue(b, out label);
				output.WriteLine("BUTTON " + go.name + (label != null ? " [" + label + "]" : "") + (b.interactable ? "" : " (off)"));
			}
			foreach (GameObject go in EngineHost.AllGameObjects())
			{
				AudioSource audio = go.GetComponent<AudioSource>();
				// Lists only playing sources with volume above zero, printed with at most two
				// decimals.
				if (audio != null && go.activeInHierarchy && audio.isPlaying && audio.volume > 0f)
					output.WriteLine("AUDIO " + go.name + " " + audio.volume.ToString("0.##", CultureInfo.InvariantCulture));
			}
			foreach (GameObject go in EngineHost.AllGameObjects())
			{
				// Lists active objects with a Collider at whole-pixel screen points: coordinates a
				// later "tap" can use.
				if (!go.activeInHierarchy || go.GetComponent<Collider>() == null)
					continue;
				Vector3? p = ScreenPoint(go.transform);
				if (p != null)
					output.WriteLine("TARGET " + go.name + " " + Mathf.RoundToInt(p.Value.x) + " " + Mathf.RoundToInt(p.Value.y));
			}
			foreach (GameObject go in EngineHost.AllGameObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (go.GetComponent<CameraFollow>() != null && go.GetComponent<Camera>().enabled)
					output.WriteLine("CAMERA " + go.name + " " + Numbers(go.transform.position.x, go.transform.position.y, go.transform.position.z)
						+ " rotation " + Numbers(go.transform.eulerAngles.x, go.transform.eulerAngles.y, go.transform.eulerAngles.z));
				if (go.GetComponent<Primitive>() != null)
				{
					// Prints the _MainColor currently on the Primitive's material, the colour the
					// background shows.
					Color c = go.GetComponent<Renderer>().material.GetColor("_MainColor");
					output.WriteLine("BACKGROUND " + Numbers(c.r, c.g, c.b));
				}
				// Lists root objects whose name, minus the "(Clone)" suffix, is a SpecialFXType
				// name, leaving out those carrying SoundEffect.
				if (go.transform.parent == null && go.GetComponent<SoundEffect>() == null
					&& Enum.IsDefined(typeof(SpecialFXType), go.name.Replace("(Clone)", "")))
					output.WriteLine("EFFECT " + go.name + " " + Numbers(go.transform.position.x, go.transform.position.y));
				AudioLowPassFilter lowPass = go.GetComponent<AudioLowPassFilter>();
				if (lowPass != null)
					output.WriteLine("LOWPASS " + (lowPass.enabled ? "on " : "off ") + Numbers(lowPass.cutoffFrequency));
			}
		}

		static string Numbers(params float[] values)
		{
			// "0.##" with invariant culture prints 2 as "2", 1.5 as "1.5" and 0.333 as "0.33".
			return string.Join(" ", Array.ConvertAll(values, v => v.ToString("0.##", CultureInfo.InvariantCulture)));
		}

		static string Path(Transform t)
		{
			// Shows only the parent's name and the object's own name, not the full chain of
			// ancestors.
			return t.parent != null ? t.parent.name + "/" + t.name : t.name;
		}
	}
}
