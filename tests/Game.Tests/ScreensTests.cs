/*
 * Drives whole-game runs through GameRun.Run with scripted commands and checks the printed STATE,
 * TEXT, BUTTON and screen-flash lines. Run writes the given PlayerPrefs to a temporary file for
 * the run and deletes it afterwards. After cuts the output at a command's echo, so assertions look
 * only at what followed it. Played marks a returning player, and Rich adds a mode score so the
 * total score is above zero.
 */
using System;
using System.IO;
using Soomla.Store;
using Xunit;

namespace Game.Tests
{
	/// <summary>The first-run welcome, quit and reset confirmations, credits, coupon, full-version store and screen flash.</summary>
	public class ScreensTests
	{
		/// <summary>
		/// Prefs are key=value lines. Rich adds 1000 points for one mode so that reset has
		/// something to clear.
		/// </summary>
		const string Played = "PersistenceExists=1\nFirstRun=0\n";
		const string Rich = Played + "ModeScore/Mode002_ReactorMode=1000\n";

		/// <summary>Starts in ModeMenu (straight to Overview) with these PlayerPrefs.</summary>
		static string Run(string prefs, string[] script, Action setup = null)
		{
			// The temporary file is deleted in finally even when the run throws.
			string file = Path.GetTempFileName();
			File.WriteAllText(file, prefs);
			try
			{
				return GameRun.Run("ModeMenu", script, file, setup);
			}
			finally
			{
				File.Delete(file);
			}
		}

		/// <summary>
		/// Commands are echoed with a "&gt; " prefix and the first match is used. A missing command
		/// fails with the whole output as the message.
		/// </summary>
		static string After(string output, string command)
		{
			int i = output.IndexOf("> " + command);
			Assert.True(i >= 0, output);
			return output.Substring(i);
		}

		[Fact]
		public void FirstRunWelcomeLeadsToTutorial()
		{
			// No prefs file is given, so the game starts as a first run and asks the welcome
			// question.
			string output = GameRun.Run("ModeMenu", "wait 2", "show", "click ConfirmationYes", "wait 3");

			Assert.Contains("TEXT ConfirmationGUI/WelcomeTutorialQuestion", output);
			Assert.Contains("STATE Tutorial", After(output, "click ConfirmationYes"));
		}

		[Fact]
		public void QuitFromPauseEndsInOverview()
		{
			string output = Run(Played, new[] { "wait 2", "tap 284 360", "wait 2", "click ModeViewPlay", "wait 3",
				"click pauseButton", "wait 2", "click OptionsQuit", "show", "click ConfirmationYes", "wait 4" });

			Assert.Contains("STATE Pause", output);
			Assert.Contains("TEXT ConfirmationGUI/QuitQuestion", After(output, "click OptionsQuit"));
			string after = After(output, "click ConfirmationYes");
			// Only the last STATE line after confirming is checked, so states passed through on
			// the way out do not matter.
			Assert.StartsWith("STATE Overview", after.Substring(after.LastIndexOf("STATE ")));
		}

		[Fact]
		public void ResetGameClearsScores()
		{
			string output = Run(Rich, new[] { "wait 2", "show", "click OverviewOptions", "wait 1", "click OptionsResetGame", "show",
				"click ConfirmationYes", "wait 1", "show" });

			// The nonzero score is checked only in the output before the reset command.
			Assert.Matches("TotalScoreText: [1-9]", output.Substring(0, output.IndexOf("> click OptionsResetGame")));
			Assert.Contains("TEXT ConfirmationGUI/ResetGameQuestion", After(output, "click OptionsResetGame"));
			Assert.Contains("TotalScoreText: 0", After(output, "click ConfirmationYes"));
		}

		[Fact]
		public void CreditsShowAndBackReturnsToOptions()
		{
			string output = Run(Played, new[] { "wait 2", "click OverviewOptions", "wait 1", "click OptionsCredits", "wait 1", "show",
				"click CreditsBack", "wait 1" });

			Assert.Contains("TEXT CreditsGUI/CreditsHeader: Credits", After(output, "click OptionsCredits"));
			Assert.Contains("STATE Options", After(output, "click CreditsBack"));
		}

		[Fact]
		public void CouponIsRefusedAndBackReturnsToOptions()
		{
			string output = Run(Played, new[] { "wait 2", "click OverviewOptions", "wait 1", "click OptionsCoupon", "wait 1",
				"click CouponKey4", "click CouponKey2", "click CouponSubmit", "show", "click CouponBack", "wait 1", "show" });

			Assert.Contains("STATE SubmitCoupon", output);
			Assert.Contains("TEXT CouponGUI/CouponRefused", After(output, "click CouponSubmit"));
			string back = After(output, "click CouponBack");
			Assert.Contains("STATE Options", back);
			Assert.Contains("BUTTON OptionsCoupon", back);
		}

		/// <summary>
		/// Both purchase tests share this script and differ only in the setup hook.
		/// </summary>
		static readonly string[] BuyScript = { "wait 2", "click OverviewNextPage", "wait 1.5", "tapon Mode003_SpikeCluster", "wait 2", "show", "click ModeviewBuyButton", "wait 1", "show" };

		[Fact]
		public void UnpaidPurchaseKeepsFullVersionLocked()
		{
			string output = Run(Rich, BuyScript);

			string after = After(output, "click ModeviewBuyButton");
			Assert.Contains("BUTTON ModeviewBuyButton", after);
			Assert.Contains("BUTTON OverviewFullVersion", after);
			Assert.DoesNotContain("BUTTON ModeViewUnlock", output);
		}

		[Fact]
		public void CompletedPurchaseUnlocksFullVersion()
		{
			// The hook completes the full-version purchase whenever the buy button is posted, so
			// the unlock shows up in the same run.
			string output = Run(Rich, BuyScript, () => Messenger.instance.registerEventListener(typeof(CEGameButton), e =>
			{
				if (((CEGameButton)e).type == GameButtonType.ModeviewBuyButton)
					SoomlaTestSupport.CompletePurchase(CyclosAssets.FULL_VERSION_PRODUCT_ID);
			}));

			Assert.Contains("BUTTON ModeviewBuyButton", output);
			string after = After(output, "click ModeviewBuyButton");
			Assert.Contains("BUTTON ModeViewUnlock", after);
			Assert.DoesNotContain("BUTTON OverviewFullVersion", after);
		}

		[Fact]
		public void FlashOnlyOnFlashRequests()
		{
			string output = Run(Played, new[] { "wait 2", "tap 284 360", "wait 2", "click ModeViewPlay", "wait 2" });

			Assert.Contains("STATE ModeView", output);
			// Moving from Overview to ModeView must not flash, while entering the mode from
			// ModeView must.
			Assert.DoesNotContain("Screen flash: Overview -> ModeView", output);
			Assert.Contains("Screen flash: ModeView -> Mode", output);
		}
	}
}
