/*
 * Drives the host program through GameRun, a new game for each run, with scripts of player
 * commands, then checks the lines it printed (STATE, TEXT, BUTTON, AUDIO and others). Where a test
 * keeps the prefs file, it also checks the key=value lines the game saved. Prefs writes a
 * temporary saved game, RunWithPrefs runs with one and deletes it, and Saved reads one back. After
 * and Block cut the output at the echoed "> command" lines, so a test can look only at what
 * followed one step. Tests that read saved values create and delete the file themselves, because
 * RunWithPrefs deletes it before returning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The menus a player goes through (start screen, overview pages, mode view, unlocking, options,
	/// stats, sign-in and boards, menu music, the back key, the test starts and the score server),
	/// driven through the host as a player would.
	/// </summary>
	public class MenuJobsTests
	{
		/// <summary>A saved game past its first run, plus the given PlayerPrefs lines.</summary>
		static string Prefs(params string[] lines)
		{
			// GetTempFileName creates the file. Because a path is then passed to GameRun.Run,
			// GameRun does not delete it, so whoever calls Prefs must delete it, as RunWithPrefs
			// and the tests do in finally blocks.
			string path = Path.GetTempFileName();
			File.WriteAllLines(path, new[] { "PersistenceExists=1", "FirstRun=0" }.Concat(lines));
			return path;
		}

		static Dictionary<string, string> Saved(string path)
		{
			// Each line must hold an '='. Text after a second '=' is not kept, and a repeated key
			// makes ToDictionary throw.
			return File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1]);
		}

		static string RunWithPrefs(string firstScene, string[] prefs, params string[] script)
		{
			string path = Prefs(prefs);
			// The finally deletes the file even when the run throws, and it does so before the
			// caller could read what was saved.
			try { return GameRun.Run(firstScene, script, path); }
			finally { File.Delete(path); }
		}

		/// <summary>The text of the output after the last command starting with that line.</summary>
		static string After(string output, string command)
		{
			// The trailing newline stops a shorter command from matching a longer one: "> wait
			// 1\n" skips "> wait 1.5\n". The text runs from the last echo of the command to the
			// end of the output, so later commands are included.
			int i = output.LastIndexOf("> " + command + "\n", StringComparison.Ordinal);
			Assert.True(i >= 0, "no command " + command);
			return output.Substring(i);
		}

		/// <summary>What the output shows between that command and the next one.</summary>
		static string Block(string output, string command, int nth = 0)
		{
			int i = -1;
			// Each pass searches from just past the previous hit, so nth counts from 0: nth 2
			// makes three searches and lands on the third echo.
			for (int n = 0; n <= nth; n++)
			{
				i = output.IndexOf("> " + command + "\n", i + 1, StringComparison.Ordinal);
				Assert.True(i >= 0, "no command " + command + " #" + n);
			}
			// The block keeps its own echo line and ends before the newline that leads into the
			// next echoed command. For the last command it runs to the end.
			int end = output.IndexOf("\n> ", i + 2, StringComparison.Ordinal);
			return end < 0 ? output.Substring(i) : output.Substring(i, end - i);
		}

		/// <summary>The mode view's visible buttons among play, unlock, buy and locked.</summary>
		static string[] ModeViewButtons(string shown)
		{
			string[] names = { "ModeViewPlay", "ModeViewUnlock", "ModeviewBuyButton", "ModeViewLocked" };
			// A line such as BUTTON ModeViewPlay followed by its label yields ModeViewPlay. Names
			// keep their output order, so the Equal checks also require that no other of the four
			// is shown.
			return shown.Split('\n').Select(l => l.Split(' ')).Where(w => w[0] == "BUTTON" && names.Contains(w[1])).Select(w => w[1]).ToArray();
		}

		[Fact]
		public void J02_TapOpensOverviewAndExitQuits()
		{
			// The first "wait 1.5" is the one right after the tap, so the overview must be entered
			// within 1.5 s of tapping.
			string output = RunWithPrefs("LoadingScreen", new string[0], "wait 3", "tap 640 360", "wait 1.5", "click OverviewBack", "wait 1.5", "click ExitButton", "wait 1");

			Assert.Contains("STATE Overview", Block(output, "wait 1.5"));
			Assert.Contains("QUIT", After(output, "click ExitButton"));
			// Once ExitButton quits, the host stops before echoing the script's last wait.
			Assert.DoesNotContain("> wait 1\n", After(output, "click ExitButton"));
		}

		[Fact]
		public void J03_PagesTurnWithArrowsAndSwipesAndBackGoesToIntro()
		{
			string output = RunWithPrefs("ModeMenu", new[] { "ModeScore/Mode002_ReactorMode=300" },
				"wait 1", "show", "click OverviewNextPage", "wait 1.5", "show", "swipe 1000 360 200 360", "wait 1.5", "show",
				"swipe 200 360 1000 360", "wait 1.5", "click OverviewPreviousPage", "wait 1.5", "show", "click OverviewBack", "wait 1.5");

			// The four shows come at these points: the first page; after the next arrow; after a
			// right-to-left swipe, which reaches the last page; and after a swipe back and the
			// previous arrow, which return to the first page.
			string first = Block(output, "show"), second = Block(output, "show", 1), last = Block(output, "show", 2), back = Block(output, "show", 3);
			Assert.Contains("TEXT OverviewGUI/TotalScoreText: 300", first);
			Assert.Contains("BUTTON OverviewPreviousPage [<] (off)", first);
			// The newline right after the label means there is no " (off)" mark, so the button is
			// enabled.
			Assert.Contains("BUTTON OverviewNextPage [>]\n", first);
			Assert.Contains("TARGET Mode004_Lines", second);
			Assert.Contains("BUTTON OverviewPreviousPage [<]\n", second);
			Assert.Contains("BUTTON OverviewNextPage [>]\n", second);
			Assert.Contains("TARGET Mode007_Quadron", last);
			Assert.Contains("BUTTON OverviewNextPage [>] (off)", last);
			Assert.Contains("TARGET Mode009_Rambler", back);
			Assert.Contains("BUTTON OverviewPreviousPage [<] (off)", back);
			Assert.Contains("STATE OverviewPageSlide", output);
			Assert.Contains("STATE Intro", After(output, "click OverviewBack"));
		}

		[Fact]
		public void J05_ModeViewShowsTheModeAndOneButton()
		{
			// With a saved score of 500, Reactor's view shows only Play. Spike Cluster, tapped on
			// the second page, shows only the buy button.
			string output = RunWithPrefs("ModeMenu", new[] { "ModeScore/Mode002_ReactorMode=500" },
				"wait 1", "tapon Mode002_ReactorMode", "wait 1", "show", "click OverviewBack", "wait 1", "show",
				"click OverviewNextPage", "wait 1.5", "tapon Mode003_SpikeCluster", "wait 1", "show");

			string reactor = Block(output, "show");
			Assert.Contains("STATE ModeView", output);
			Assert.Contains("TEXT ZoomInGUI/ZoomInModeName: Critical", reactor);
			Assert.Contains("TEXT ZoomInGUI/ZoomInScoreNumber: 500", reactor);
			Assert.Equal(new[] { "ModeViewPlay" }, ModeViewButtons(reactor));
			Assert.Contains("SHOW Overview", Block(output, "show", 1));
			string spikeCluster = Block(output, "show", 2);
			Assert.Contains("TEXT ZoomInGUI/ZoomInModeName: This mode is available in Full Version", spikeCluster);
			Assert.Equal(new[] { "ModeviewBuyButton" }, ModeViewButtons(spikeCluster));
		}

		[Fact]
		public void J06_UnlockSpendsPointsOnlyWhenTheTotalIsEnough()
		{
			// The same script runs against saved totals on either side of Main Mode's unlock score
			// of 250. At 200 only Locked shows. At 300 Unlock shows, and once it is clicked, only
			// Play shows.
			string[] script = { "wait 1", "tapon Mode001_MainMode", "wait 1", "show", "click ModeViewUnlock", "wait 1", "show" };
			string poor = RunWithPrefs("ModeMenu", new[] { "ModeScore/Mode002_ReactorMode=200" }, script);
			Assert.Contains("TEXT ZoomInGUI/ZoomInModeName: To unlock, achieve a score of:", Block(poor, "show"));
			Assert.Contains("TEXT ZoomInGUI/ZoomInNextScoreNumber: 250", Block(poor, "show"));
			Assert.Equal(new[] { "ModeViewLocked" }, ModeViewButtons(Block(poor, "show")));

			// The file is kept until the end so the unlock can be read back, which is why
			// RunWithPrefs is not used here.
			string path = Prefs("ModeScore/Mode002_ReactorMode=300");
			try
			{
				string output = GameRun.Run("ModeMenu", script, path);
				Assert.Contains("You can now unlock this mode", Block(output, "show"));
				Assert.Equal(new[] { "ModeViewUnlock" }, ModeViewButtons(Block(output, "show")));
				Assert.Equal(new[] { "ModeViewPlay" }, ModeViewButtons(Block(output, "show", 1)));
				var saved = Saved(path);
				Assert.Equal("1", saved["ModeUnlocked/Mode001_MainMode"]);
				Assert.Equal("250", saved["PointsSpentToUnlockModes"]);
			}
			finally { File.Delete(path); }
		}

		[Fact]
		public void J10_OptionsAreSavedAndAppliedAndLikeUsOpensItsUrl()
		{
			// No extra lines means default settings, with menu music at 0.67.
			string path = Prefs();
			try
			{
				string output = GameRun.Run("ModeMenu", new[] { "wait 1", "show", "click OverviewOptions", "wait 1",
					"click Music2", "click Sound3", "click Sound0", "click VibrationOn", "show", "click LikeUs", "wait 0.5" }, path);

				Assert.Contains("AUDIO Music001_Menu 0.67", Block(output, "show"));
				// As these expectations read, each options button is named after its current
				// setting and a click moves it on, with volume at level/3. Music2 goes to 3
				// (volume 1). Sound3 wraps to 0, and Sound0 then goes to 1 (0.33). VibrationOn
				// turns vibration off.
				string changed = Block(output, "show", 1);
				Assert.Contains("BUTTON Music3 [Music: 3]", changed);
				Assert.Contains("AUDIO Music001_Menu 1", changed);
				Assert.Contains("AUDIO MenuSelect(Clone) 0.33", changed);
				Assert.Contains("OPEN URL http://www.example.com/likeus", After(output, "click LikeUs"));
				var saved = Saved(path);
				Assert.Equal("3", saved["MusicVolume"]);
				Assert.Equal("1", saved["SfxVolume"]);
				Assert.Equal("0", saved["Vibration"]);
				Assert.Equal("100", saved["AchievementProgress/LikeUs"]);

				// A second run on the same file starts with vibration off. Space ends the life,
				// and no VIBRATE line may appear.
				string play = GameRun.Run("Mode002_ReactorMode", new[] { "wait 3", "key Space", "wait 3" }, path);
				Assert.Contains("STATE Rackup", play);
				Assert.DoesNotContain("VIBRATE", play);
			}
			finally { File.Delete(path); }
		}

		[Fact]
		public void J12_StatsShowTheSavedTotals()
		{
			// Worked numbers: K/D is 3 kills over 4 deaths, giving 0.75. The total is 300 + 50
			// from the modes plus 100 from LikeUs, giving 450; TotalKills1 at 50 adds nothing.
			string output = RunWithPrefs("ModeMenu", new[]
				{
					"ModeScore/Mode002_ReactorMode=300", "ModePlayCount/Mode002_ReactorMode=3", "ModePlayTime/Mode002_ReactorMode=125",
					"ModeScore/Mode009_Rambler=50", "ModePlayCount/Mode009_Rambler=1", "ModePlayTime/Mode009_Rambler=42",
					"Kills/Reactor=3", "Deaths/Reactor=4", "Spawns/Reactor=12", "Kills/Dot=5", "Spawns/Dot=9",
					"AchievementProgress/LikeUs=100", "AchievementProgress/TotalKills1=50",
				},
				"wait 1", "click OverviewOptions", "wait 1", "click OptionsStats", "wait 1", "show");

			string stats = Block(output, "show");
			Assert.Contains("SHOW Stats", stats);
			Assert.Contains("TEXT StatsPanel/KDRatio: K/D Ratio: 0.75", stats);
			Assert.Contains("TEXT StatsPanel/StatsTotalScore: 450", stats);
			Assert.Contains("TEXT StatsPanel/StatsAchievementBonus: 100", stats);
			Assert.Contains("TEXT StatsEnemyTotals/EnemyKills: 3", stats);
			Assert.Contains("TEXT StatsEnemyTotals/EnemyDeaths: 4", stats);
			Assert.Contains("TEXT StatsPowerupTotals/PowerupCollects: 5", stats);
			Assert.Contains("TEXT StatsPowerupTotals/PowerupSpawns: 9", stats);
			Assert.Contains("TEXT Reactor/spawns: 12", stats);
			// Ram and Main Mode have no saved stats, so they print no rows.
			Assert.DoesNotContain("TEXT Ram/", stats);
			Assert.Contains("TEXT Mode002_ReactorMode/tries: 3", stats);
			// 125 s shows as 2 and 5 with unit s, that is, 2 min 5 s.
			Assert.Contains("TEXT Mode002_ReactorMode/timeMajor: 2", stats);
			Assert.Contains("TEXT Mode002_ReactorMode/timeMinor: 5", stats);
			Assert.Contains("TEXT Mode002_ReactorMode/timeMinorUnit: s", stats);
			// The None row sums the modes: 3 + 1 tries and 300 + 50 score.
			Assert.Contains("TEXT None/tries: 4", stats);
			Assert.Contains("TEXT None/score: 350", stats);
			Assert.DoesNotContain("TEXT Mode001_MainMode/tries", stats);
		}

		[Fact]
		public void J18_SignedInAtStartAndTheBoardsAndAchievementsShow()
		{
			// LikeUs is hidden here and unrevealed online, so the sync leaves it hidden.
			string prefs = Prefs("AchievementProgress/LikeUs=-1");
			// The output is assigned inside the try so the prefs can be read before the finally
			// deletes the file.
			string output;
			try
			{
				// From the overview, Leaderboards opens all boards; after Reactor is chosen, it
				// opens that mode's board.
				output = GameRun.Run("ModeMenu", new[] { "wait 1", "click OverviewLeaderboards", "click OverviewAchievements",
					"tapon Mode002_ReactorMode", "wait 1", "click OverviewLeaderboards" }, prefs);
				Assert.Equal("-1", Saved(prefs)["AchievementProgress/LikeUs"]);
			}
			finally { File.Delete(prefs); }

			Assert.Contains("Successfully logged in", Block(output, "wait 1"));
			Assert.Contains("GooglePlay leaderboards UI", Block(output, "click OverviewLeaderboards"));
			Assert.Contains("GooglePlay achievements UI", Block(output, "click OverviewAchievements"));
			Assert.Contains("GooglePlay leaderboard UI lb_Critical", Block(output, "click OverviewLeaderboards", 1));
			Assert.DoesNotContain("not signed in", output);
		}

		[Fact]
		public void J19_MenuMusicPlaysAndFadesOutWhenPlayStarts()
		{
			// The three shows are: on the menu; 0.3 s after Play, while the menu music fades; and
			// 2 s later, when only game music plays.
			string output = RunWithPrefs("ModeMenu", new string[0], "wait 1", "show",
				"tapon Mode002_ReactorMode", "wait 1", "click ModeViewPlay", "wait 0.3", "show", "wait 2", "show");

			Assert.Contains("AUDIO Music001_Menu 0.67", Block(output, "show"));
			string fading = Block(output, "show", 1);
			Assert.Contains("AUDIO Music001_Menu 0.", fading);
			Assert.DoesNotContain("AUDIO Music001_Menu 0.67", fading);
			string playing = Block(output, "show", 2);
			Assert.DoesNotContain("AUDIO Music001_Menu", playing);
			Assert.Contains("AUDIO Music002_Game", playing);
		}

		[Fact]
		public void J22_EscapeGoesBackOnEveryMenuScreen()
		{
			string output = RunWithPrefs("ModeMenu", new string[0], "wait 1", "tapon Mode002_ReactorMode", "wait 1", "key Escape", "wait 1",
				"click OverviewOptions", "wait 1", "click OptionsStats", "wait 1", "key Escape", "wait 1", "click OptionsTutorial", "wait 3",
				"key Escape", "wait 3", "key Escape", "wait 1", "tapon Mode002_ReactorMode", "wait 1", "click ModeViewPlay", "wait 3", "show",
				"key Space", "wait 3", "click RackupReturn", "wait 2", "key Escape", "wait 1.5", "key Escape", "wait 1");

			// This collects every STATE line in order, so the check fixes the whole sequence of
			// screens, repeats included.
			string[] states = output.Split('\n').Where(l => l.StartsWith("STATE ")).ToArray();
			Assert.Equal(new[] { "STATE None", "STATE Overview", "STATE ModeView", "STATE Overview", "STATE Options", "STATE Stats",
				"STATE Options", "STATE Tutorial", "STATE Options", "STATE Overview", "STATE ModeView", "STATE Mode", "STATE Rackup",
				"STATE Overview", "STATE Intro" }, states);
			// After the tutorial, the mode still spawns, and the listener left with the tutorial carries the rackup's low-pass.
			Assert.Contains("AUDIO ReactorActive", Block(output, "show"));
			// The first "wait 2" in the script is the one after RackupReturn.
			Assert.Contains("Low pass filter DISABLED", Block(output, "wait 2"));
			// After takes the last Escape, the one pressed on the intro.
			Assert.Contains("QUIT", After(output, "key Escape"));
			Assert.Contains("immersive mode", output);
		}

		[Fact]
		public void J24_TestStartsGoStraightToOverviewOrMode()
		{
			// The params overload gives each run a new temporary prefs file.
			string menu = GameRun.Run("ModeMenu", "wait 1");
			string mode = GameRun.Run("Mode002_ReactorMode", "wait 3", "key Space", "wait 2");

			Assert.Equal(new[] { "STATE None", "STATE Overview" }, menu.Split('\n').Where(l => l.StartsWith("STATE ")));
			Assert.Equal(new[] { "STATE None", "STATE Mode" }, Block(mode, "wait 3").Split('\n').Where(l => l.StartsWith("STATE ")));
			Assert.Contains("STATE Rackup", After(mode, "key Space"));
		}

		[Fact]
		public void J25_VeldeNoPostsTheScoreAndCallsBackLater()
		{
			// With the social command given first, the rackup after Space posts the score. The WWW
			// stub prints its POST line at once and reports done a frame later, so the success
			// message must follow the last POST line.
			string output = GameRun.Run("Mode002_ReactorMode", "wait 3", "social veldeno", "key Space", "wait 3");

			string report = After(output, "key Space");
			int posted = report.IndexOf("WWW POST http://scores.example/", StringComparison.Ordinal);
			Assert.True(posted >= 0, output);
			// Fields print in the order they were added. A game ended at once by Space scores 0.
			Assert.Contains("score=0 command=submit", report);
			int lastPost = report.LastIndexOf("WWW POST", StringComparison.Ordinal);
			int callback = report.IndexOf("Successfully posted score: 0 to leaderboard: Critical", StringComparison.Ordinal);
			Assert.True(callback > lastPost, report);
		}
	}
}
