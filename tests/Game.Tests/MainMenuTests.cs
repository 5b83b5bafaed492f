using Xunit;

public class MainMenuTests {
	[Fact]
	public void StartShowsTheGeneralPage() {
		Play.Start();
		string screen = Play.Screen;
		foreach (var name in new[] { "Logo", "Campaign", "AchievementsButton", "StatisticButton", "OptionsButton", "Fb", "RateButton" }) {
			Assert.Contains(" " + name, screen);
		}
		Play.NoScriptErrors();
	}
}
