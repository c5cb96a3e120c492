/*
 * Registers builders with EngineHost by name for the loading, mode-menu, blank and beta scenes,
 * plus the GUI scenes added by RegisterGuiScenes. BuildModeMenu places the menu's 3D world under a
 * persistent root at MenuWorld. It holds a camera carrying MenuController, a Pager whose pages
 * hold three mode buttons each, intro doors and a streak wired into IntroController, and a
 * start-screen canvas. The builders only create and wire objects; the components act once the
 * engine runs them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// The start and menu scenes: LoadingScreen, ModeMenu, BLANK, Beta, and the GUI scenes of
	/// MenuScenesGui.cs. Scenes that must outlive the mode scenes' non-additive loads hang under one
	/// root carrying PersistentScene.
	/// </summary>
	public static partial class MenuScenes
	{
		/// <summary>The first scene of the beta build (holds WebPlayerReceiver).</summary>
		const string BetaScene = "Beta";

		/// <summary>Mode buttons per overview page, in page order.</summary>
		static readonly ModeType[][] Pages =
		{
			new[] { ModeType.Mode002_ReactorMode, ModeType.Mode009_Rambler, ModeType.Mode001_MainMode },
			new[] { ModeType.Mode003_SpikeCluster, ModeType.Mode004_Lines, ModeType.Mode005_Paragon },
			new[] { ModeType.Mode006_TimeLimit, ModeType.Mode007_Quadron, ModeType.Mode008_Rams },
		};

		/// <summary>The mode's official name: its leaderboard's name.</summary>
		static string OfficialName(ModeType m)
		{
			// The cast through int gives the LeaderboardType member with the same number as the
			// mode. If no member has that number, ToString returns the number as text.
			return ((LeaderboardType)(int)m).ToString();
		}

		/// <summary>
		/// Where the menu's 3D world sits: away from the mode scenes' levels round the origin, so
		/// their cameras do not see it (the pager keeps pages at x = 0, so the offset is in y).
		/// </summary>
		static readonly Vector3 MenuWorld = new Vector3(0f, 1000f, 0f);

		/// <summary>
		/// Page p sits at local x = p × 40, so the three pages are at 0, 40 and 80 along the pager.
		/// </summary>
		const float PageSpacing = 40f;
		/// <summary>
		/// (b − 1) × 6 centres a page's three buttons at x = −6, 0 and 6.
		/// </summary>
		const float ButtonSpacing = 6f;

		public static void Register()
		{
			EngineHost.RegisterScene("LoadingScreen", BuildLoadingScreen);
			EngineHost.RegisterScene("ModeMenu", BuildModeMenu);
			// BLANK builds nothing: an empty scene.
			EngineHost.RegisterScene("BLANK", () => { });
			EngineHost.RegisterScene(BetaScene, BuildBeta);
			RegisterGuiScenes();
		}

		static void BuildLoadingScreen()
		{
			var canvas = Build.Canvas("LoadingScreen");
			var loading = Build.Add<LoadingScreenGUIController>(canvas);
			// Four animation frames, each an Image with LoadingScreenAnimationFrame, are left at
			// the canvas centre; only the text is placed.
			for (int i = 0; i < 4; i++)
			{
				var frame = Build.Ui("LoadingFrame" + i, canvas.transform);
				Build.Add<Image>(frame);
				Build.Add<LoadingScreenAnimationFrame>(frame);
			}
			// The text sits 200 pixels below the screen centre, because canvas children are
			// offsets from it.
			loading.t = Build.Place(Build.Label("LoadingText", canvas.transform, "Loading : 0%"), 0f, -200f);
		}

		static void BuildModeMenu()
		{
			// Moving the root to MenuWorld shifts every local position below it by 1000 in y.
			var root = Build.PersistentRoot("ModeMenu");
			root.position = MenuWorld;

			var cameraGo = Build.Obj("MenuCamera", root);
			// The camera sits 30 units before the pages; CameraMenuPosition, 10 units closer at
			// −20, is the point handed to IntroController.
			cameraGo.transform.localPosition = new Vector3(0f, 0f, -30f);
			var camera = Build.Add<Camera>(cameraGo);
			camera.fieldOfView = 60f;
			var menu = Build.Add<MenuController>(cameraGo);
			menu.starEffect = Build.Obj("StarEffect", root);

			var cameraMenuPosition = Build.Obj("CameraMenuPosition", root);
			cameraMenuPosition.transform.localPosition = new Vector3(0f, 0f, -20f);

			var pager = Build.Obj<Pager>("Pager", root);
			pager.pages = new Transform[Pages.Length];
			for (int p = 0; p < Pages.Length; p++)
			{
				var page = Build.Obj("Page" + p, pager.transform);
				page.transform.localPosition = new Vector3(p * PageSpacing, 0f, 0f);
				pager.pages[p] = page.transform;
				for (int b = 0; b < Pages[p].Length; b++)
					ModeButton(Pages[p][b], page.transform, (b - 1) * ButtonSpacing);
			}

			var intro = Build.Obj<IntroController>("IntroController", root);
			intro.menuCamera = camera;
			intro.cameraMenuPosition = cameraMenuPosition.transform;
			intro.inSounds = new[] { SoundFXType.IntroIn };
			intro.outSounds = new[] { SoundFXType.IntroOut };
			intro.upDoor = Build.Obj<IntroDoor>("UpDoor", root);
			intro.upDoor.transform.localPosition = new Vector3(0f, 4f, -25f);
			// The doors start at y = ±4 and get displacements of opposite sign (+10 up, −10 down).
			intro.upDoor.displacement = 10f;
			intro.downDoor = Build.Obj<IntroDoor>("DownDoor", root);
			intro.downDoor.transform.localPosition = new Vector3(0f, -4f, -25f);
			intro.downDoor.displacement = -10f;
			var streak = Build.Obj("IntroStreak", root);
			streak.transform.localPosition = new Vector3(0f, 0f, -25f);
			Build.Add<MeshRenderer>(streak);
			intro.streak = Build.Add<IntroStreak>(streak);

			// Build.Canvas sets the canvas's world position to the screen centre, so the root's y
			// offset does not move the start screen.
			var startScreen = Build.Canvas("StartScreen", root);
			var exit = Build.GameButton("ExitButton", startScreen.transform, GameButtonType.StartScreenExit);
			// Places the button at (560, 300) from the centre and resizes it to 120×80, replacing
			// Build.Button's 200×80.
			Build.Place(exit.transform, 560f, 300f, 120f, 80f);
			Build.Add<StartScreenExit>(exit);
			Build.Place(Build.Label("ExitLabel", exit.transform, "Exit"), 0f, 0f);
			var tap = Build.Place(Build.Label("TapToStart", startScreen.transform, "Tap to start"), 0f, -250f);
			var tapImage = Build.Ui<Image>("TapToStartImage", tap.transform);
			// TapToStart sits on the label and gets the image child created just above.
			Build.Add<TapToStart>(tap.gameObject).image = tapImage;
		}

		static void ModeButton(ModeType mode, Transform page, float x)
		{
			var go = Build.Obj(mode.ToString(), page);
			go.transform.localPosition = new Vector3(x, 0f, 0f);
			Build.Add<MeshRenderer>(go);
			// The collider is what makes a mode button show as a TARGET in GameConsole.Show and
			// lets "tapon" find it through a camera.
			Build.Add<SphereCollider>(go).radius = 2f;
			var button = Build.Add<ModeButton>(go);
			button.mode = mode;
			button.officialModeName = OfficialName(mode);
			button.zoomInSound = new[] { SoundFXType.ModeIn };
			button.zoomOutSound = new[] { SoundFXType.ModeOut };
		}

		static void BuildBeta()
		{
			var root = Build.PersistentRoot(BetaScene);
			// The receiver hangs under the persistent root, and the beta canvas under the
			// receiver.
			var receiver = Build.Obj<WebPlayerReceiver>("WebPlayerReceiver", root);
			var canvas = Build.Canvas("BetaCanvas", receiver.transform);
			Build.Label("BetaText", canvas.transform, "Beta");
		}
	}
}
