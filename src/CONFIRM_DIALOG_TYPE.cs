// Button count of UI_ConfirmDialogModel2.InitUI: 1 shows only the OK button.
public static class CONFIRM_DIALOG_TYPE
{
	public const int Confirm = 1;
}
