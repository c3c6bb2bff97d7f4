// Bits of Story_Ctrl.m_HideFlags (1, 2 and 4 are the bits Story_Ctrl tests); in order of first use.
public static class StoryActionHideFlags
{
	public const int HideStoryBlack = 1;
	public const int HideSkipBtn = 2;
	public const int HideNextBtn = 4;
}
