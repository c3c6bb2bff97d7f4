// Cost kinds of GameData.GetCostByTypeAndTimes: the VIP buy kinds where the same buy has one, Sweep a free one.
public enum CostType
{
	Power = (int)VipConfigType.BuyPvePowerTime,
	Sweep = 29,
	RefreshTarget = (int)VipConfigType.BuyRobTargetRefresh,
}
