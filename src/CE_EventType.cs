// Exchange event id (EventID from the server), the one shown tab that UI_Events.CheckEventIsShow lists besides the CE_EventAType ones.
public enum CE_EventType
{
	ExChange = 22,
}
