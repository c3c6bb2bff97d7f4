using Xunit;

[Collection("Game 1 start")]
public class StartTests
{
	// the start: logo, the agreement on a first start, the login screen, then the sign-in brings the server choice
	[Fact]
	public void StartReachesTheLoginAndTheServerChoice()
	{
		GameHarness.ToServerChoice();
		Assert.Contains("UI_CompanyLogoGI", GameHarness.StartScreens[0]);
		Assert.Contains("UI_UserTreaty", GameHarness.StartScreens[1]);
		Assert.Contains("huangse", GameHarness.StartScreens[2]);
		Assert.Contains("\"Local\"", GameHarness.StartScreens[3]);
	}
}
