// Event ids (EventID from the server) of the lucky cat and login gift bag: the lucky cat is read from PlayerData.Events,
// which holds the events 18 and 19 (18 also the new hero's), the gift bag from EventsA, and UI_LoginPackage hides the
// main screen's entry of OpenParam 13 once it is taken.
public enum NewActionType
{
	LuckeyCat = 19,
	LoginGifeBag = 13,
}
