/*
 * Registers the builders for seven GUI scenes. Each builder makes a screen-sized canvas under a
 * persistent root named after its scene, adds that screen's controller, and places labels and
 * buttons as pixel offsets from the screen centre. Label<T> makes a placed text label and adds T
 * beside the Text, while Marker makes an empty placed RectTransform that only marks a position.
 * Several builders write the objects they create into fields of the components that use them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>The GUI scenes loaded additively by ControllerGameState: 001..006 and 009.</summary>
	public static partial class MenuScenes
	{
		static void RegisterGuiScenes()
		{
			EngineHost.RegisterScene("001_InGame", BuildInGame);
			EngineHost.RegisterScene("002_ZoomInGUI", BuildZoomIn);
			EngineHost.RegisterScene("003_Rackup", BuildRackup);
			EngineHost.RegisterScene("004_Overview", BuildOverview);
			EngineHost.RegisterScene("005_Options", BuildOptions);
			EngineHost.RegisterScene("006_Stats", BuildStats);
			EngineHost.RegisterScene("009_GlobalOverlay", BuildGlobalOverlay);
		}

		/// <summary>
		/// Build.Label makes a 300 × 60 Text, Place moves it to (x, y), and T is added to that same
		/// object.
		/// </summary>
		static T Label<T>(string name, Transform parent, string text, float x, float y) where T : Component
		{
			var label = Build.Place(Build.Label(name, parent, text), x, y);
			return Build.Add<T>(label.gameObject);
		}

		/// <summary>
		/// An empty RectTransform at (x, y) that only serves as a target position for another
		/// component.
		/// </summary>
		static RectTransform Marker(string name, Transform parent, float x, float y)
		{
			return Build.Place((RectTransform)Build.Ui(name, parent).transform, x, y);
		}

		static void BuildInGame()
		{
			var canvas = Build.Canvas("InGameGUI", Build.PersistentRoot("001_InGame"));
			Build.Add<InGameGUIController>(canvas);
			var t = canvas.transform;

			// The score sits 320 pixels above the centre; lives sit at the same height, 560 to the
			// left.
			Label<LabelScore>("LabelScore", t, "0", 0f, 320f);

			var lives = Label<LabelLives>("LabelLives", t, "", -560f, 320f);
			// The icon is a child of the lives label, 60 pixels to its left.
			Build.Place(Build.Ui<Image>("LivesIcon", lives.transform), -60f, 0f);

			// Container at (0, 260) holding three placeholder labels at x = -60, 0 and 60 for
			// minutes, seconds and hundredths.
			var timer = Build.Add<LabelInGameTimer>(Build.Place(Build.Ui("LabelInGameTimer", t).transform, 0f, 260f).gameObject);
			Label<GUIObject>("TimerMinutes", timer.transform, "--:", -60f, 0f);
			Label<GUIObject>("TimerSeconds", timer.transform, "--", 0f, 0f);
			Label<GUIObject>("TimerCents", timer.transform, ":--", 60f, 0f);

			var doubleScore = Label<LabelDoubleScore>("LabelDoubleScore", t, "", 0f, 200f);
			// The double-score label starts at y = 200 and gets a marker at the score label's own
			// spot, (0, 320).
			doubleScore.targetTransform = Marker("DoubleScoreTarget", t, 0f, 320f);

			Label<LabelFPS>("LabelFPS", t, "", 560f, -320f);
			Label<LabelTimer>("LabelTimer", t, "", -560f, -320f);

			var pause = Build.GameButton(GameButtonType.InGamePause, t, "Pause", 560f, 300f);
			// Renamed after creation, so this object is not named after its button type like the
			// others.
			pause.name = "pauseButton";
			Build.Add<PauseButton>(pause);
		}

		static void BuildZoomIn()
		{
			var canvas = Build.Canvas("ZoomInGUI", Build.PersistentRoot("002_ZoomInGUI"));
			Build.Add<ZoomInGUIController>(canvas);
			var t = canvas.transform;

			// All four state buttons sit at the menu's origin, 250 below the centre, so they share
			// one spot.
			var menu = Build.Add<ZoomInMenuComponent>(Build.Place(Build.Ui("ZoomInMenu", t).transform, 0f, -250f).gameObject);
			menu.playButton = (RectTransform)Build.GameButton(GameButtonType.ModeViewPlay, menu.transform, "Play", 0f, 0f).transform;
			menu.unlockButton = (RectTransform)Build.GameButton(GameButtonType.ModeViewUnlock, menu.transform, "Unlock", 0f, 0f).transform;
			menu.buyButton = (RectTransform)Build.GameButton(GameButtonType.ModeviewBuyButton, menu.transform, "Buy", 0f, 0f).transform;
			// The locked state is a plain, non-interactable Button with no GameButton, so it
			// reports no button type.
			var locked = Build.Button("ModeViewLocked", menu.transform);
			locked.interactable = false;
			Build.Label("ModeViewLockedLabel", locked.transform, "Locked");
			menu.lockedButton = (RectTransform)locked.transform;
			menu.flash = (RectTransform)Build.Ui<Image>("ModeViewFlash", menu.transform).transform;

			Label<ZoomInModeName>("ZoomInModeName", t, "", 0f, 250f);
			Label<ZoomInScoreLabel>("ZoomInScoreLabel", t, "Best score:", -100f, 150f);
			Label<ZoomInScoreNumber>("ZoomInScoreNumber", t, "", 100f, 150f);
			// Starts at (0, 0) and gets a whereToGo marker at (0, 150), the height of the
			// best-score labels.
			Label<ZoomInNextScoreNumber>("ZoomInNextScoreNumber", t, "", 0f, 0f).whereToGo = Marker("NextScorePosition", t, 0f, 150f);
		}

		static void BuildRackup()
		{
			var canvas = Build.Canvas("RackupGUI", Build.PersistentRoot("003_Rackup"));
			Build.Add<RackupGUIController>(canvas).sound = new[] { SoundFXType.RackupScreen };
			var t = canvas.transform;

			Label<RackupModeName>("RackupModeName", t, "", 0f, 300f);
			Build.Place(Build.Label("ScoreCaption", t, "Score"), -200f, 200f);
			var score = Label<RackupScoreText>("RackupScoreText", t, "---", 0f, 200f);
			Build.Place(Build.Label("BestCaption", t, "Best"), -200f, 100f);
			var best = Label<RackupBestScoreText>("RackupBestScoreText", t, "---", 0f, 100f);
			Build.Place(Build.Label("TotalCaption", t, "Your total"), -200f, 0f);
			var total = Label<RackupYourTotalText>("RackupYourTotalText", t, "---", 0f, 0f);

			// TravelText starts on the score line at (0, 200) and is given the three value labels'
			// transforms.
			var travel = Label<TravelText>("TravelText", t, "", 0f, 200f);
			travel.scoreTransform = (RectTransform)score.transform;
			travel.modeBestTransform = (RectTransform)best.transform;
			travel.yourTotalTransform = (RectTransform)total.transform;

			// Tip container 120 below the centre; every tip is placed at its origin, so all five
			// tips share one spot.
			var tips = Build.Place(Build.Ui("RackupTips", t).transform, 0f, -120f);
			string[] tipTexts =
			{
				"Tap anywhere to switch circles.",
				"A full circle after a switch fires your weapon.",
				"Bouncing off two walls in one turn also fires it.",
				"Unlock modes with your total score.",
				"Collect dots for extra points.",
			};
			for (int i = 0; i < tipTexts.Length; i++)
				Label<RackupTip>("RackupTip" + i, tips, tipTexts[i], 0f, 0f);

			Build.GameButton(GameButtonType.RackupReplay, t, "Replay", -200f, -300f);
			Build.GameButton(GameButtonType.RackupReturn, t, "Menu", 200f, -300f);
			LeaderboardButtons(t, "Rackup", -300f);
		}

		/// <summary>
		/// The prefix keeps object names apart between scenes, e.g. "RackupLeaderboards" and
		/// "OverviewLeaderboards", while the button types stay the same.
		/// </summary>
		static void LeaderboardButtons(Transform t, string prefix, float y)
		{
			Build.GameButton(GameButtonType.OverviewLeaderboards, t, "Leaderboards", -560f, y, prefix + "Leaderboards");
			Build.GameButton(GameButtonType.OverviewAchievements, t, "Achievements", -340f, y, prefix + "Achievements");
		}

		static void BuildOverview()
		{
			var canvas = Build.Canvas("OverviewGUI", Build.PersistentRoot("004_Overview"));
			var overview = Build.Add<OverviewGUIController>(canvas);
			var t = canvas.transform;

			Build.GameButton(GameButtonType.OverviewBack, t, "Back", -560f, 300f);
			Build.GameButton(GameButtonType.OverviewOptions, t, "Options", 560f, 300f);
			LeaderboardButtons(t, "Overview", -300f);
			overview.previousPageButton = Build.GameButton(GameButtonType.OverviewPreviousPage, t, "<", -560f, 0f).GetComponent<Button>();
			// Starts disabled, while the next-page button stays enabled.
			overview.previousPageButton.interactable = false;
			overview.nextPageButton = Build.GameButton(GameButtonType.OverviewNextPage, t, ">", 560f, 0f).GetComponent<Button>();
			// The generic overload neither places nor labels the button, so both steps follow
			// here.
			var buy = Build.GameButton<BuyFullVersionButton>("OverviewFullVersion", t, GameButtonType.OverviewFullVersion);
			Build.Place(buy.transform, 560f, -300f);
			Build.Label("OverviewFullVersionLabel", buy.transform, "Full version");

			Build.Place(Build.Label("TotalScoreCaption", t, "Total score"), -150f, 300f);
			Label<TotalScoreText>("TotalScoreText", t, "", 50f, 300f);
			Label<OverviewInstructionText>("OverviewInstructionText", t, "Tap a mode", 0f, -220f);
		}

		static void BuildOptions()
		{
			var canvas = Build.Canvas("OptionsGUI", Build.PersistentRoot("005_Options"));
			var options = Build.Add<OptionsGUIController>(canvas);
			var t = canvas.transform;

			// Full-screen backdrop, black at 75% opacity, behind the panel built next.
			var backdrop = Build.Place(Build.Ui<Image>("OptionsBackdrop", t), 0f, 0f, Screen.width, Screen.height);
			backdrop.color = new Color(0f, 0f, 0f, 0.75f);
			Build.Add<OptionsBackdropComponent>(backdrop.gameObject);

			var panel = Build.Add<OptionsComponent>(Build.Ui("OptionsPanel", t));
			var p = panel.transform;
			panel.optionsHeader = Build.Place(Build.Label("OptionsHeader", p, "Options"), 0f, 300f);
			// Both headers share (0, 300).
			panel.pauseHeader = Build.Place(Build.Label("PauseHeader", p, "Pause"), 0f, 300f);

			// Music and sound each get values 0–3; vibration gets 1 (On) then 0 (Off).
			Selectors(p, "Music", MultiSelector.ValueType.Music, new[] { 0, 1, 2, 3 }, 200f);
			Selectors(p, "Sound", MultiSelector.ValueType.SFX, new[] { 0, 1, 2, 3 }, 100f);
			Selectors(p, "Vibration", MultiSelector.ValueType.Vibration, new[] { 1, 0 }, 0f);

			// Buttons that the panel or controller need later are written into their fields;
			// Stats, Credits and Back are not.
			panel.tutorialButton = Build.GameButton(GameButtonType.OptionsTutorial, p, "Tutorial", -400f, -100f).GetComponent<Button>();
			panel.resetGameButton = Build.GameButton(GameButtonType.OptionsResetGame, p, "Reset game", -200f, -100f).GetComponent<Button>();
			Build.GameButton(GameButtonType.OptionsStats, p, "Stats", 0f, -100f);
			Build.GameButton(GameButtonType.OptionsCredits, p, "Credits", 200f, -100f);
			options.couponButton = Build.GameButton(GameButtonType.OptionsCoupon, p, "Coupon", 400f, -100f);
			panel.quitButton = Build.GameButton(GameButtonType.OptionsQuit, p, "Quit", -200f, -200f).GetComponent<GameButton>();
			panel.replayButton = Build.GameButton(GameButtonType.OptionsRestart, p, "Restart", 200f, -200f).GetComponent<GameButton>();
			Build.GameButton(GameButtonType.OptionsBack, p, "Back", 0f, -300f);

			// A plain Button without a GameButton; clicks reach urlButton.onPress through a
			// listener added here.
			var likeUs = Build.Place(Build.Button("LikeUs", p), 400f, 0f);
			Build.Label("LikeUsLabel", likeUs.transform, "Like us");
			var url = Build.Add<urlButton>(likeUs.gameObject);
			url.url = "http://www.example.com/likeus";
			likeUs.onClick.AddListener(url.onPress);
		}

		/// <summary>A group of MultiSelector siblings, one per value; a click moves to the next.</summary>
		static void Selectors(Transform parent, string name, MultiSelector.ValueType type, int[] values, float y)
		{
			// The buttons are never placed, so all of a group's siblings sit at the group's origin
			// at height y.
			var group = Build.Place(Build.Ui(name + "Selector", parent).transform, 0f, y);
			foreach (int v in values)
			{
				// Vibration shows On for non-zero values and Off for 0; the others show the
				// number, e.g. the object "Music2" labelled "Music: 2".
				string label = type == MultiSelector.ValueType.Vibration ? (v != 0 ? "On" : "Off") : v.ToString();
				var button = Build.Button(name + label, group);
				Build.Label(name + label + "Label", button.transform, name + ": " + label);
				var selector = Build.Add<MultiSelector>(button.gameObject);
				selector.valueType = type;
				selector.value = v;
				selector.sound = new[] { SoundFXType.MenuSelect };
			}
		}

		static void BuildStats()
		{
			var canvas = Build.Canvas("StatsGUI", Build.PersistentRoot("006_Stats"));
			Build.Add<StatsGUIController>(canvas).sound = new[] { SoundFXType.MenuIn };
			var panel = Build.Add<StatsComponent>(Build.Ui("StatsPanel", canvas.transform)).transform;

			Build.GameButton(GameButtonType.StatsBack, panel, "Back", -560f, 300f);
			var kd = Label<KDRatioLabel>("KDRatio", panel, "", 0f, 300f);
			// The instruction sits 40 below the K/D label.
			kd.instructionText = Build.Place(Build.Label("KDRatioInstruction", panel, "Your K/D ratio shows once an enemy has killed you"), 0f, 260f);
			Build.Place(Build.Label("StatsTotalScoreCaption", panel, "Total score"), 300f, 300f);
			Label<StatsTotalScore>("StatsTotalScore", panel, "", 450f, 300f);
			Build.Place(Build.Label("StatsAchievementBonusCaption", panel, "Achievement bonus"), 300f, 260f);
			Label<StatsAchievementBonus>("StatsAchievementBonus", panel, "", 450f, 260f);

			var enemies = Build.Add<StatsEnemyTotals>(Build.Place(Build.Ui("StatsEnemyTotals", panel).transform, -300f, 200f).gameObject);
			enemies.killsText = Build.Place(Build.Label("EnemyKills", enemies.transform, ""), -100f, 0f);
			enemies.deathsText = Build.Place(Build.Label("EnemyDeaths", enemies.transform, ""), 0f, 0f);
			enemies.spawnsText = Build.Place(Build.Label("EnemySpawns", enemies.transform, ""), 100f, 0f);
			var powerups = Build.Add<StatsPowerupTotals>(Build.Place(Build.Ui("StatsPowerupTotals", panel).transform, 300f, 200f).gameObject);
			powerups.collectText = Build.Place(Build.Label("PowerupCollects", powerups.transform, ""), -50f, 0f);
			powerups.spawnsText = Build.Place(Build.Label("PowerupSpawns", powerups.transform, ""), 50f, 0f);

			// The scroll view's content object is the parent of the mechanic and mode rows built
			// below, and the indicator reads the same ScrollRect.
			var scroll = Build.Ui<ScrollRect>("StatsScroll", panel);
			var content = Build.Ui("StatsContent", scroll.transform);
			scroll.content = (RectTransform)content.transform;
			var indicator = Build.Ui<ScrollIndicator>("ScrollIndicator", panel);
			indicator.image = Build.Add<Image>(indicator.gameObject);
			indicator.scrollRect = scroll;

			var mechanics = Build.Place(Build.Ui("MechanicStats", content.transform).transform, -300f, 100f);
			int row = 0;
			foreach (MechanicType m in Build.Values<MechanicType>())
			{
				// Rows are 30 apart downward: row 0 at 0, row 1 at -30, and so on; the
				// post-increment moves the counter after each row is placed.
				var go = Build.Place(Build.Ui(m.ToString(), mechanics).transform, 0f, -30f * row++).gameObject;
				Build.Add<Image>(go);
				var stats = Build.Add<MechanicStats>(go);
				stats.mechanicType = m;
				// Kills, deaths and spawns labels sit at x = 100, 200 and 300 within the row.
				stats.kill = Build.Place(Build.Label("kills", go.transform, ""), 100f, 0f);
				stats.death = Build.Place(Build.Label("deaths", go.transform, ""), 200f, 0f);
				stats.spawn = Build.Place(Build.Label("spawns", go.transform, ""), 300f, 0f);
			}

			var modes = Build.Place(Build.Ui("ModeStats", content.transform).transform, 200f, 100f);
			row = 0;
			// Enum.GetValues is used directly here, so None is kept and becomes the "Total" row;
			// Max and the tutorial are skipped.
			foreach (ModeType m in Enum.GetValues(typeof(ModeType)))
			{
				if (m == ModeType.Max || m == ModeType.Mode000_Tutorial)
					continue;
				var stats = Label<ModeStats>(m.ToString(), modes, m == ModeType.None ? "Total" : OfficialName(m), 0f, -30f * row++);
				stats.modeType = m;
				// Six empty labels at x = 100, 150, …, 350, found by name through these strings.
				string[] names = { "tries", "score", "timeMajor", "timeMajorUnit", "timeMinor", "timeMinorUnit" };
				for (int i = 0; i < names.Length; i++)
					Build.Place(Build.Label(names[i], stats.transform, ""), 100f + 50f * i, 0f);
			}
		}

		static void BuildGlobalOverlay()
		{
			var canvas = Build.Canvas("GlobalOverlay", Build.PersistentRoot("009_GlobalOverlay"));
			// The overlay sits 250 above the centre, while its initialPosition marker is at 500.
			var go = Build.Ui("AchievementOverlay", canvas.transform);
			Build.Place(go.transform, 0f, 250f);
			Build.Add<Text>(go);
			Build.Add<CanvasGroup>(go);
			var overlay = Build.Add<AchievementOverlay>(go);
			overlay.pointsText = Build.Label("AchievementPoints", go.transform, "");
			overlay.initialPosition = Marker("AchievementOverlayStart", canvas.transform, 0f, 500f);
		}
	}
}
