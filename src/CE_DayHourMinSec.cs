// Slots of the array that GlobalTools.GetDayHourMinSec returns.
public enum CE_DayHourMinSec
{
	Hour = 1,
	Minute,
	Second,
}
