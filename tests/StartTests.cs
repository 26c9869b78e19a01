/*
 * Plays the game from its start through scripted waits and screen dumps, and checks that the
 * splash gives way to a main menu with a Play button.
 */
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void SplashReachesMainMenu()
		{
			GameRun run = new GameRun();
			string output = run.Play("wait 1\nscreen\nwait 19\nscreen");
			Assert.Contains("Splash(Clone)/splashsprite1", output);
			// Only the last scene listing, dumped after 1 + 19 = 20 seconds of waiting, is checked
			// for the menu.
			string menu = output.Substring(output.LastIndexOf("scene "));
			Assert.StartsWith("scene MainMenuScene", menu);
			Assert.Contains("button_play", menu);
			Assert.Contains("text \"Play\"", menu);
			Assert.DoesNotContain("Exception", output);
		}
	}
}
