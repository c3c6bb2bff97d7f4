using Xunit;

public class StartTests
{
	// the start: logo, the agreement on a first start, the login screen, then the sign-in brings the server choice
	[Fact]
	public void StartReachesTheLoginAndTheServerChoice()
	{
		GameHarness.Start();
		Assert.Contains("UI_CompanyLogoGI", GameHarness.WaitFor("UI_CompanyLogoGI"));
		Assert.Contains("UI_UserTreaty", GameHarness.WaitFor("UI_UserTreaty"));
		GameHarness.Run("click UI Root/UI_UserTreaty/zu1/arrow/arrow_bg", "click UI Root/UI_UserTreaty/zu2/arrow/arrow_bg", "click UI Root/UI_UserTreaty/ok/OK");
		Assert.Contains("huangse", GameHarness.WaitFor("huangse"));
		GameHarness.Run("click UI Root/UI_QQLogin/huangse");
		Assert.Contains("\"Local\"", GameHarness.WaitFor("\"Local\""));
	}
}
