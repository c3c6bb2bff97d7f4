// Cost kinds of GameData.GetCostByTypeAndTimes: the VIP buy kinds where the same buy has one, Sweep a free one (29 is the guild shop's refresh, UI_Shop's m_CostGrowIndex).
public enum CostType
{
	Power = (int)VipConfigType.BuyPvePowerTime,
	Sweep = 31,
	RefreshTarget = (int)VipConfigType.BuyRobTargetRefresh,
}
