// Retry count of HttpBase.SendMsg; DEFAULT retries none, as the other callers pass 0.
public static class MessageType
{
	public const int DEFAULT = 0;
}
