// Open flag of a system (tbl_SystemOpenInfo.IsOpen): 1 is open, as GameData.SystemIsOpen reads it.
public enum isOpen
{
	isClosed = 0,
}
