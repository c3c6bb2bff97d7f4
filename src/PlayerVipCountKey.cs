// VIP count key of the expedition refreshes (PlayerData.GetVipCountByKey), counted against the RefreshNum column.
public static class PlayerVipCountKey
{
	public const int ExpeditionRefresh = (int)VipConfigType.RefreshNum;
}
