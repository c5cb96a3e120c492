/*
 * Plays the game modes through GameRun with scripted taps, keys and waits, then checks what chosen
 * show commands printed and what the game saved. Run writes the given prefs text to a temporary
 * file, runs the game, and reads the file back as key=value pairs before deleting it. Shown cuts
 * out the nth show's output, Text pulls one label's value from it, and Clock turns the in-game
 * timer labels into seconds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Playing the modes (spawns, lives, pause, rackup, tutorial, achievements, music and sounds,
	/// effects, the beta session report and the debug aids), driven through the host as a player would.
	/// </summary>
	public class PlayJobsTests
	{
		/// <summary>
		/// Tests append more saved keys to this, so each line ends with a newline.
		/// </summary>
		const string Played = "PersistenceExists=1\nFirstRun=0\n";

		/// <summary>Runs with a prefs file holding these lines and reads back what the game saved.</summary>
		static string Run(string firstScene, string prefs, IEnumerable<string> script, out Dictionary<string, string> saved)
		{
			string path = Path.GetTempFileName();
			File.WriteAllText(path, prefs);
			try
			{
				string output = GameRun.Run(firstScene, script, path);
				// The file is read back before the finally deletes it. saved is set only when the
				// run returns, and each line must hold an '=' with no key repeated.
				saved = File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1]);
				return output;
			}
			finally { File.Delete(path); }
		}

		/// <summary>What the nth "show" printed.</summary>
		static string Shown(string output, int nth)
		{
			// parts[0] is what came before the first show, so the nth show's output is parts[nth +
			// 1]. Unlike Block, the echo line is left out, so the text starts with a line such as
			// SHOW Mode.
			string[] parts = output.Split(new[] { "> show\n" }, StringSplitOptions.None);
			Assert.True(parts.Length > nth + 1, "no show #" + nth);
			int end = parts[nth + 1].IndexOf("\n> ", StringComparison.Ordinal);
			return end < 0 ? parts[nth + 1] : parts[nth + 1].Substring(0, end);
		}

		static string Text(string shown, string path)
		{
			// Regex.Escape makes paths like PointsCollected(Clone)/Points match literally.
			// Multiline lets ^ and $ bound one line, and a label that is not shown gives null.
			Match m = Regex.Match(shown, "^TEXT " + Regex.Escape(path) + ": (.*)$", RegexOptions.Multiline);
			return m.Success ? m.Groups[1].Value : null;
		}

		/// <summary>The in-game clock in seconds, from its minutes, seconds and cents labels.</summary>
		static float Clock(string shown)
		{
			// A missing label joins as empty and the parse throws. The joined text splits on ':'
			// into minutes, seconds and cents: "1:05:42" gives 60 + 5 + 0.42 = 65.42 s.
			string text = Text(shown, "LabelInGameTimer/TimerMinutes") + Text(shown, "LabelInGameTimer/TimerSeconds") + Text(shown, "LabelInGameTimer/TimerCents");
			string[] p = text.Split(':');
			return int.Parse(p[0]) * 60 + int.Parse(p[1]) + int.Parse(p[2]) / 100f;
		}

		[Theory]
		[InlineData("Mode001_MainMode", "Reactor", 2, false)]
		[InlineData("Mode002_ReactorMode", "Reactor", 0, false)]
		[InlineData("Mode003_SpikeCluster", "Spike", 0, true)]
		[InlineData("Mode004_Lines", "Line", 0, true)]
		[InlineData("Mode005_Paragon", "Paragon", 0, false)]
		[InlineData("Mode006_TimeLimit", "Reactor", 2, true)]
		[InlineData("Mode007_Quadron", "Quadron", 0, false)]
		[InlineData("Mode008_Rams", "Ram", 0, true)]
		[InlineData("Mode009_Rambler", "Ram", 2, false)]
		public void J07_EveryModeSpawnsItsMechanicsAndEndsWhenItsLivesAreSpent(string mode, string mechanic, int lives, bool timed)
		{
			// Shows 0 and 1 come before and after a tap, then there is one Space and one show per
			// life. With 2 lives, shows 2 and 3 are respawns and show 4 is the rackup.
			var script = new List<string> { "wait 2", "show", "tap 640 360", "wait 2", "show" };
			for (int i = 0; i <= lives; i++)
				script.AddRange(new[] { "key Space", "wait 2.5", "show" });
			Dictionary<string, string> saved;
			string output = Run(mode, Played, script, out saved);

			string start = Shown(output, 0);
			Assert.StartsWith("SHOW Mode", start);
			// A lives label appears only in untimed modes with spare lives; timed modes show the
			// clock instead.
			Assert.Equal(lives > 0 && !timed ? lives.ToString() : null, Text(start, "InGameGUI/LabelLives"));
			Assert.Equal(timed, Text(start, "LabelInGameTimer/TimerSeconds") != null);
			Assert.DoesNotContain("AUDIO CyclosWeapon", start);
			// The weapon sound is absent at start and plays as a pooled clone after the tap.
			Assert.Contains("AUDIO CyclosWeapon(Clone)", Shown(output, 1));
			for (int i = 0; i < lives; i++)
			{
				string respawned = Shown(output, 2 + i);
				Assert.StartsWith("SHOW Mode", respawned);
				if (!timed)
					Assert.Equal((lives - 1 - i).ToString(), Text(respawned, "InGameGUI/LabelLives"));
			}
			Assert.StartsWith("SHOW Rackup", Shown(output, 2 + lives));
			// The rackup must begin only after the final Space, not on an earlier death.
			Assert.True(output.IndexOf("STATE Rackup", StringComparison.Ordinal) > output.LastIndexOf("> key Space", StringComparison.Ordinal), output);
			Assert.Equal("1", saved["ModePlayCount/" + mode]);
			Assert.True(int.Parse(saved["Spawns/" + mechanic]) > 0, mechanic + " spawns");
		}

		[Fact]
		public void J07_ATimeLimitGameTheClockEndsOnTheLastLifeIsSavedAsOnePlay()
		{
			// Tapping every 2 s loses both spare lives to mechanics; the last one is alive when the clock runs out.
			var script = new List<string> { "wait 2" };
			// 40 rounds of 2 s plus the first wait give 82 s of play.
			for (int i = 0; i < 40; i++)
				script.AddRange(new[] { "tap 640 360", "wait 2" });
			Dictionary<string, string> saved;
			string output = Run("Mode006_TimeLimit", Played, script, out saved);

			// One death by a mechanic is printed for each spare life.
			Assert.Equal(2, Regex.Matches(output, "^Killed by: ", RegexOptions.Multiline).Count);
			Assert.Contains("STATE Rackup", output);
			Assert.Equal("1", saved["ModePlayCount/Mode006_TimeLimit"]);
			// Saved floats use '.', hence the invariant culture.
			Assert.InRange(float.Parse(saved["ModePlayTime/Mode006_TimeLimit"], CultureInfo.InvariantCulture), 60f, 80f);
		}

		[Fact]
		public void J07_TheMainModesPowerUpsSpawnAfterTheirFirstDelays()
		{
			Dictionary<string, string> saved;
			// The 32 s wait lets each power-up's first delay pass before three Space presses spend
			// Main Mode's two spare lives.
			Run("Mode001_MainMode", Played, new[] { "wait 32", "key Space", "wait 3", "key Space", "wait 3", "key Space", "wait 3" }, out saved);

			foreach (string type in new[] { "Clock", "Life", "DoublePoints" })
				Assert.True(saved.ContainsKey("Spawns/" + type), type + " spawns");
		}

		[Fact]
		public void J08_PauseStopsTheClockAndRestartReloadsTheMode()
		{
			// Escape at 2 s pauses the game. Shows 1 s apart must give the same clock. OptionsBack
			// resumes, and a second Escape followed by OptionsRestart reloads the mode.
			string output = GameRun.Run("Mode003_SpikeCluster", "wait 2", "key Escape", "wait 1", "show", "wait 1", "show",
				"click OptionsBack", "wait 1", "show", "key Escape", "wait 1", "click OptionsRestart", "wait 0.5", "show");

			string paused = Shown(output, 0), stillPaused = Shown(output, 1), resumed = Shown(output, 2), restarted = Shown(output, 3);
			Assert.StartsWith("SHOW Pause", paused);
			Assert.Contains("TEXT OptionsPanel/PauseHeader: Pause", paused);
			Assert.True(Clock(paused) > 1.5f, paused);
			Assert.Equal(Clock(paused), Clock(stillPaused));
			Assert.StartsWith("SHOW Mode", resumed);
			// One second after resuming, the clock must have gained over 0.2 s.
			Assert.True(Clock(resumed) > Clock(stillPaused) + 0.2f, resumed);
			Assert.StartsWith("SHOW Mode", restarted);
			Assert.True(Clock(restarted) < 0.5f, restarted);
			Assert.Equal("0", Text(restarted, "InGameGUI/LabelScore"));
		}

		/// <summary>A player's taps in Reactor mode from the overview: one reactor killed (60 points), then killed by one.</summary>
		static readonly string[] ReactorGame =
		{
			"wait 1", "tapon Mode002_ReactorMode", "wait 1", "click ModeViewPlay", "wait 2", "wait 2.31", "tap 640 360", "wait 2.79",
			"tap 640 360", "wait 0.85", "tap 640 360", "wait 0.73", "tap 640 360", "wait 2.95", "tap 640 360", "wait 3.53",
			"tap 640 360", "wait 2.58", "tap 640 360", "wait 0.89", "tap 640 360", "wait 1.5",
		};

		[Fact]
		public void J09_RackupShowsTheScoresSavesTheRecordsAndReplaysOrReturns()
		{
			Dictionary<string, string> saved;
			// After the first game there is a show at once, one 3 s later, and a replay in which
			// five quick taps and Space give a 0-point game. The script then returns and chooses
			// Reactor again.
			string output = Run("ModeMenu", Played, ReactorGame.Concat(new[] { "show", "wait 3", "show", "click RackupReplay", "wait 2", "show",
				"tap 640 360", "wait 0.2", "tap 640 360", "wait 0.2", "tap 640 360", "wait 0.2", "tap 640 360", "wait 0.2", "tap 640 360", "wait 0.2",
				"key Space", "wait 3", "show", "click RackupReturn", "wait 2", "tapon Mode002_ReactorMode", "wait 1" }), out saved);

			string over = Shown(output, 0), travelled = Shown(output, 1), replayed = Shown(output, 2), again = Shown(output, 3);
			Assert.StartsWith("SHOW Rackup", over);
			Assert.Equal("60", Text(over, "RackupGUI/RackupScoreText"));
			// At the moment the rackup opens, best and total still read 0; 3 s later they read 60
			// and 160.
			Assert.Equal("0", Text(over, "RackupGUI/RackupBestScoreText"));
			Assert.Equal("0", Text(over, "RackupGUI/RackupYourTotalText"));
			Assert.Matches(@"TEXT RackupTips/RackupTip\d: \w", over);
			Assert.Equal("60", Text(travelled, "RackupGUI/RackupBestScoreText"));
			Assert.Equal("160", Text(travelled, "RackupGUI/RackupYourTotalText"));
			Assert.StartsWith("SHOW Mode", replayed);
			Assert.Equal("0", Text(replayed, "InGameGUI/LabelScore"));
			Assert.StartsWith("SHOW Rackup", again);
			Assert.Equal("0", Text(again, "RackupGUI/RackupScoreText"));
			Assert.Equal("60", Text(again, "RackupGUI/RackupBestScoreText"));
			int returned = output.LastIndexOf("> click RackupReturn", StringComparison.Ordinal);
			int chosen = output.LastIndexOf("> tapon Mode002_ReactorMode", StringComparison.Ordinal);
			// The last state entered between the last RackupReturn echo and the last tapon echo
			// must be Overview.
			Assert.EndsWith("STATE Overview", output.Substring(returned, chosen - returned).Split('\n').Last(l => l.StartsWith("STATE ")));
			Assert.Contains("STATE ModeView", output.Substring(chosen));
			Assert.Equal("60", saved["ModeScore/Mode002_ReactorMode"]);
			Assert.Equal("2", saved["ModePlayCount/Mode002_ReactorMode"]);
			Assert.True(float.Parse(saved["ModePlayTime/Mode002_ReactorMode"], CultureInfo.InvariantCulture) > 12f);
			// Only the first game's death counts for Reactor; the replay's Space death is not
			// saved as one.
			Assert.Equal("1", saved["Kills/Reactor"]);
			Assert.Equal("1", saved["Deaths/Reactor"]);
			Assert.True(int.Parse(saved["Spawns/Reactor"]) > 1);
		}

		[Fact]
		public void J13_TutorialFromOptionsShowsEachBubbleAsItsGoalIsReachedAndReturnsToOptions()
		{
			// Each of the twenty waits is followed by a tap and a show, so shows 0 to 19 fall in
			// the tutorial. Show 20, after the final 2.28 s wait, must be back in options.
			float[] waits = { 0.60f, 2.74f, 0.62f, 0.64f, 1.50f, 0.60f, 0.62f, 0.64f, 0.24f, 1.00f, 0.60f, 0.74f, 1.66f, 0.86f, 2.78f, 0.60f, 0.60f, 0.62f, 0.54f, 0.16f };
			var script = new List<string> { "wait 1", "click OverviewOptions", "wait 1", "click OptionsTutorial", "wait 2" };
			foreach (float w in waits)
				script.AddRange(new[] { "wait " + w.ToString(CultureInfo.InvariantCulture), "tap 640 360", "show" });
			script.AddRange(new[] { "wait 2.28", "show" });
			Dictionary<string, string> saved;
			string output = Run("ModeMenu", Played, script, out saved);

			// Bubble names are listed as first printed, each once.
			string[] bubbles = Regex.Matches(output, @"^TEXT (Bubble\w+)/Text", RegexOptions.Multiline).Cast<Match>().Select(m => m.Groups[1].Value).Distinct().ToArray();
			Assert.Equal(new[] { "BubbleSwitch", "BubbleMoveInsideCircle", "BubbleCollectDots", "BubbleKillEnemy", "BubbleTimeLimit" }, bubbles);
			Assert.Contains("TEXT PointsCollected(Clone)/Points:", output);
			Assert.Equal(new[] { "STATE None", "STATE Overview", "STATE Options", "STATE Tutorial", "STATE Options" },
				output.Split('\n').Where(l => l.StartsWith("STATE ")));
			Assert.StartsWith("SHOW Options", Shown(output, waits.Length));
		}

		[Fact]
		public void J17_AnAchievementEarnedInPlayIsSavedShownAndAddedToTheTotal()
		{
			Dictionary<string, string> saved;
			// There are four saved plays and a best of 30. This fifth game, ended by Space, is
			// expected to earn TotalGames1 worth 100, so the total is 30 + 100 = 130.
			string output = Run("Mode002_ReactorMode", Played + "ModePlayCount/Mode002_ReactorMode=4\nModeScore/Mode002_ReactorMode=30\n",
				new[] { "wait 2", "key Space", "wait 1.5", "show" }, out saved);

			string rackup = Shown(output, 0);
			Assert.Equal("+100", Text(rackup, "AchievementOverlay/AchievementPoints"));
			Assert.Equal("130", Text(rackup, "RackupGUI/RackupYourTotalText"));
			Assert.Equal("100", saved["AchievementProgress/TotalGames1"]);
		}

		[Fact]
		public void J19_GameMusicAndPooledSoundsPlayAtTheSetVolumeAndTheMusicStopsOnReturn()
		{
			Dictionary<string, string> saved;
			// SfxVolume=1 plays sounds at 0.33, while music keeps 0.67. The shows come in play;
			// 0.5 s after Return, with game music at 0.5 or less; and 2 s later, with menu music
			// alone.
			string output = Run("ModeMenu", Played + "SfxVolume=1\n", new[] { "wait 1", "tapon Mode002_ReactorMode", "wait 1", "click ModeViewPlay",
				"wait 2.5", "tap 640 360", "wait 1.8", "show", "key Space", "wait 3", "click RackupReturn", "wait 0.5", "show", "wait 2", "show" }, out saved);

			string playing = Shown(output, 0);
			Assert.Contains("AUDIO Music002_Game 0.67", playing);
			Assert.Contains("AUDIO CyclosWeapon(Clone) 0.33", playing);
			Assert.Matches(@"AUDIO Music002_Game 0\.[0-5]", Shown(output, 1));
			string menu = Shown(output, 2);
			Assert.Contains("AUDIO Music001_Menu 0.67", menu);
			Assert.DoesNotContain("Music002_Game", menu);
		}

		[Fact]
		public void J20_APickUpPlacesItsPointsEffectWhichIsRetired()
		{
			// A tap at 1.7 s gains 10 points, shown on the effect and on the score; 1.5 s later
			// the effect is gone.
			string output = GameRun.Run("Mode006_TimeLimit", "wait 1.7", "tap 640 360", "wait 1.7", "show", "wait 1.5", "show");

			Assert.Equal("10", Text(Shown(output, 0), "PointsCollected(Clone)/Points"));
			Assert.Equal("10", Text(Shown(output, 0), "InGameGUI/LabelScore"));
			Assert.DoesNotContain("PointsCollected", Shown(output, 1));
		}

		[Fact]
		public void J21_BetaRunsAndPostsTheEncryptedSessionAtGameOver()
		{
			// From the Beta scene the script goes through loading, the intro with the confirmation
			// declined, the mode view and Main Mode, where three Space presses end the game.
			string output = GameRun.Run("Beta", "wait 5", "tap 640 360", "wait 2", "click ConfirmationNo", "wait 1", "tapon Mode001_MainMode",
				"wait 2", "click ModeViewPlay", "wait 3", "tap 640 360", "wait 1", "key Space", "wait 2.5", "key Space", "wait 2.5", "key Space", "wait 2.5");

			Assert.Equal(new[] { "STATE None", "STATE Loading", "STATE Intro", "STATE Overview", "STATE ModeView", "STATE Mode", "STATE Rackup" },
				output.Split('\n').Where(l => l.StartsWith("STATE ")));
			// The session data is checked only as base64 whose decoded length is at least 64 bytes
			// and a whole number of 32-byte blocks, posted after the last Space.
			Match post = Regex.Match(output, @"^WWW POST http://beta\.studio\.example/submitGameSession\.php sessionData=(\S+)$", RegexOptions.Multiline);
			Assert.True(post.Success, output);
			Assert.True(post.Index > output.LastIndexOf("> key Space", StringComparison.Ordinal));
			byte[] sealedData = Convert.FromBase64String(post.Groups[1].Value);
			Assert.True(sealedData.Length >= 64 && sealedData.Length % 32 == 0, "256-bit blocks: " + sealedData.Length);
		}

		[Fact]
		public void J24_ModeSceneShowsFpsAndLevelTimeAndSpaceKillsThePlayer()
		{
			// Space takes one life and the mode goes on, with the level timer still running.
			string output = GameRun.Run("Mode001_MainMode", "wait 2", "show", "key Space", "wait 0.5", "show");

			string start = Shown(output, 0), killed = Shown(output, 1);
			Assert.Equal("50", Text(start, "InGameGUI/LabelFPS"));
			Assert.Equal("2.0", Text(start, "InGameGUI/LabelTimer"));
			Assert.Equal("2.6", Text(killed, "InGameGUI/LabelTimer"));
			Assert.Equal("2", Text(start, "InGameGUI/LabelLives"));
			Assert.Equal("1", Text(killed, "InGameGUI/LabelLives"));
		}
	}
}
