// Event ids of the events screen (EventID from the server): 3/4/5 as PlayerData.RechargeEventFlagSet and DiamondUseEventFlagSet read them, 23 the creation-time level gift, 0/1 the other shown tabs (UI_Events.CheckEventIsShow); FundRecharge takes a free id.
public enum CE_EventAType
{
	LevelGift = 0,
	SevenDayLogin = 1,
	Recharge = 3,
	CumulativeRecharge = 4,
	CumulativeConsumption = 5,
	FundRecharge = 18,
	SelfCreatNDLvGift = 23,
}
