/*
 * Builds the tutorial mode through the shared Mode helper with a 20-unit level and no lives. It
 * then hangs a scrolling background on the camera that Mode created, builds a canvas whose
 * TutorialController parents five bubbles and a skip button, and places hidden circles, two dummy
 * enemies and ten fixed dots. Bubble returns the typed component, so a caller can set a subclass
 * field inline.
 */
using UnityEngine;
using UnityEngine.UI;
using TutorialType = CETutorial.Type;

namespace Host
{
	public static partial class ModeScenes
	{
		/// <summary>
		/// Mode000_Tutorial: the bubbles in order (switch, move inside a circle, collect dots, kill
		/// the dummies, time limit), the two circles, the two dummies, two rows of dots and the
		/// scrolling tutorial background.
		/// </summary>
		static void Tutorial()
		{
			// The named argument skips the time parameters; the walls end up at ±20.
			Mode(ModeType.Mode000_Tutorial, BackgroundType.BG12edro, 0, levelSize: 20f);

			// Find locates the camera Mode just built, so this must run after Mode. Find returns
			// null if no active object has that name, and .transform would then throw.
			var camera = GameObject.Find("ModeCamera").transform;
			var background = Build.Obj("TutorialBackground", camera);
			// With the camera at z -10, a local z of 20 puts the background at world z 10, behind
			// the play plane.
			background.transform.localPosition = new Vector3(0f, 0f, 20f);
			Build.Add<MeshRenderer>(background);
			Build.Add<TutorialBackground>(background).scrollScale = 0.05f;

			var canvas = Build.Canvas("TutorialGUI");
			var controller = Build.Ui<TutorialController>("TutorialController", canvas.transform);
			var t = controller.transform;
			// Bubbles are created as controller children in this order. Each passes the event
			// posted when it starts and the one posted on exit.
			Bubble<TutorialBubbleSwitchCyclos>(t, "BubbleSwitch", "Tap anywhere to switch circles",
				TutorialType.EnableInput, TutorialType.EnableCircles2);
			Bubble<TutorialBubbleMoveInsideCircle>(t, "BubbleMoveInsideCircle", "Move inside a circle",
				TutorialType.EnableCircles, TutorialType.DisableCircles2);
			// Three of the ten dots are enough to pass this bubble.
			Bubble<TutorialBubbleCollectDots>(t, "BubbleCollectDots", "Collect the dots",
				TutorialType.None, TutorialType.EnableCyclosWeapon).dotsToCollect = 3;
			Bubble<TutorialBubbleKillEnemy>(t, "BubbleKillEnemy", "Close a full circle around an enemy to destroy it",
				TutorialType.EnableEnemies, TutorialType.DisableEnemies);
			Bubble<TutorialBubbleTimeLimit>(t, "BubbleTimeLimit", "Some modes have a time limit: collect clocks for more time",
				TutorialType.None, TutorialType.None).waitSeconds = 3f;
			Build.GameButton(GameButtonType.TutorialSkip, canvas.transform, "Skip", 560f, -300f);

			var circle = Build.Obj<TutorialCircle>("TutorialCircle");
			// The two circles sit 7 units to either side, with their sprites created disabled.
			circle.cyclosOffset = new Vector3(7f, 0f, 0f);
			Build.Add<SpriteRenderer>(circle.gameObject).enabled = false;
			var circle2 = Build.Obj<TutorialCircle2>("TutorialCircle2");
			circle2.cyclosOffset = new Vector3(-7f, 0f, 0f);
			Build.Add<SpriteRenderer>(circle2.gameObject).enabled = false;

			Dummy("TutorialEnemy1", new Vector3(2.5f, 0f, 0f));
			Dummy("TutorialEnemy2", new Vector3(-2.5f, 0f, 0f));

			for (int i = 0; i < 10; i++)
			{
				var dot = MechanicPrefabs.Collectable<Dot>("Dot" + i, SoundFXType.CollectDot, string.Empty);
				// For i 0 to 4, x is -4, -2, 0, 2, 4 at y 6; i 5 to 9 repeat those x values at y
				// -6.
				dot.transform.position = new Vector3(-4f + 2f * (i % 5), i < 5 ? 6f : -6f, 0f);
				var d = dot.GetComponent<Dot>();
				// Each dot gets an alive duration of -1 and a zero travel speed.
				d.aliveDuration = -1f;
				d.travelSpeed = Vector2.zero;
			}
		}

		static T Bubble<T>(Transform parent, string name, string text, TutorialType enter, TutorialType exit) where T : TutorialBubble
		{
			var go = Build.Ui(name, parent);
			// Every bubble gets the same placement and size.
			Build.Place(go.transform, 0f, 200f, 600f, 120f);
			Build.Add<CanvasGroup>(go);
			Build.Label("Text", go.transform, text);
			Build.Ui<Image>("Tick", go.transform);
			var b = Build.Add<T>(go);
			b.postTutorialEvent = enter;
			b.exitPostTutorialEvent = exit;
			return b;
		}

		static void Dummy(string name, Vector3 offset)
		{
			var go = MechanicPrefabs.Obj(name, "TutorialEnemy");
			Build.Add<SpriteRenderer>(go);
			MechanicPrefabs.Circle(go, 0.4f, true);
			Build.Add<TutorialEnemy>(go).cyclosOffset = offset;
		}
	}
}
