// Event ids (EventID from the server): 2 and 9 as UI_SevenDay reads them; the others take free ids. ChildMayDayMission
// is an extended flag index (PlayerData.GetFlagValueEx).
public static class EventDefine
{
	public static class Enum
	{
		public const int SevenDayActive = 2;
		public const int CustomSevenActive = 9;
		public const int TimeLimitedMonthCard = 6;
		public const int WeekCard = 7;
		public const int DailyMarsterEvents = 8;
		public const int TimeLimitedCharge = 11;
		public const int ChildMayDayMission = 60;
	}
}
