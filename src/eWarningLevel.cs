// Retry level of a request (HttpBase.SendMsg retryTimes): Normal sends once, as the other callers pass 0.
public static class eWarningLevel
{
	public const int Normal = 0;
}
