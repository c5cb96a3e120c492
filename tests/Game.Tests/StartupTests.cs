/*
 * Starts the game at LoadingScreen and checks three things: the loading text goes from 0% to a
 * positive percent, Loading is printed before Intro, and the intro and its exit button are shown.
 */
using Xunit;

namespace Game.Tests
{
	public class StartupTests
	{
		[Fact]
		public void StartShowsLoadingProgressThenIntro()
		{
			string output = GameRun.Run("LoadingScreen", "show", "wait 0.3", "show", "wait 2", "show");

			Assert.Contains("TEXT LoadingScreen/LoadingText: Loading : 0%", output);
			Assert.Matches(@"TEXT LoadingScreen/LoadingText: Loading : [1-9]\d*%", output);
			int loading = output.IndexOf("STATE Loading");
			int intro = output.IndexOf("STATE Intro");
			Assert.True(loading >= 0 && intro > loading, output);
			Assert.Contains("SHOW Intro", output);
			Assert.Contains("BUTTON ExitButton", output);
		}
	}
}
