using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void SplashReachesMainMenu()
		{
			GameRun run = new GameRun();
			string output = run.Play("wait 12\nscreen");
			Assert.Contains("scene MainMenuScene", output);
			Assert.DoesNotContain("Exception", output);
		}
	}
}
