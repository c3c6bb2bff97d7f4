// VIP count keys of the power and rob target buys (VipConfigType values).
public enum ChangeType
{
	PvEPower = (int)VipConfigType.BuyPvePowerTime,
	RobTargetRefresh = (int)VipConfigType.BuyRobTargetRefresh,
}
