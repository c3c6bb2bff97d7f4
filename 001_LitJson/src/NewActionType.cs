// Event ids (EventID from the server) of the lucky cat and login gift bag; free ids.
public enum NewActionType
{
	LuckeyCat = 13,
	LoginGifeBag = 14,
}
