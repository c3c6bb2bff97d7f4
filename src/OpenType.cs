// Unlock rule of a system (tbl_SystemOpenInfo.OpenType): 0 by player level, 1 by main quest, as GameData.GetSystemIsOpen says.
public enum OpenType
{
	Level = 0,
	MainLineQuest = 1,
	SystemRedPoint,
}
