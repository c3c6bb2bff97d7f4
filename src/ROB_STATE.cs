// Values of UI_RobGold.s_RobState: 1 is the rob attack, as UIManager's switch on it says.
public static class ROB_STATE
{
	public const int ROBING = 1;
}
