using Xunit;

// Rules of the game that rest on an enum's value.
public class EnumRuleTests
{
	// PlayerData counts diamonds spent into the events of server EventID 5; UI_Events reads them as CumulativeConsumption.
	[Fact]
	public void SpentDiamondsMakeAConsumptionEventsTierClaimable()
	{
		GameTestEnv.Start();
		PlayerData.EventsE = new NTM_EventE[0];
		PlayerData.EventsA = GameJson.ToObject<NTM_EventA[]>("[{\"EventIndex\":7,\"EventID\":5,\"Param\":[{\"Param\":30}]}]");

		PlayerData.DiamondUseEventFlagSet(20);
		Assert.False(UI_Events.IsCanGetAward(7));
		PlayerData.DiamondUseEventFlagSet(10);
		Assert.True(UI_Events.IsCanGetAward(7));
	}
}
