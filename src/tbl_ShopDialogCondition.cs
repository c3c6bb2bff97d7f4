using UnityEngine;
#region Table
public class tbl_ShopDialogCondition
{
	//タブID(1)
	public int ShopID;
	
	//武器ID(2)
	public int WeaponID;
	
	//对话ID(3 - 7)
	public int[] ID;

	//登場文(8 - 12)
	public int[] OpenSpeak;

	//選択文(13 - 17)
	public int[] ClickSpeak;

	//購入文(18)
	public int[] BuySpeak;

	//刷新文(19 - 23)
	public int[] RefreshSpeak;
}
#endregion
