// Button layouts of the shared confirm dialogs (the btnNum of UI_ConfirmDialogModel2.InitUI).
public class UI_CommonOperate
{
	public class ConfirmType
	{
		public const int CLOSE = 2;
	}
}
