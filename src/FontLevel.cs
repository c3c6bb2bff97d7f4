// Font size steps of NGuiHelper.SetLabelFont; the name gives the number.
public enum FontLevel
{
	Level_2 = 2,
}
