// Where the stage screens return to after a battle that was entered from a hero's get-path list.
public class BattleBackConfigInfo
{
	public static int HeroID;
	public static string backUIName = string.Empty;
}
