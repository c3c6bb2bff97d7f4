// Chat tab of UI_Chat.ChatBlock: 0 world, 1 guild, as UI_Chat says.
public static class COMMUNICATE_BLOCK
{
	public const int e_UNION = 1;
}
