using UnityEngine;

#region Table
public class tbl_SystemOpenInfo
{
	//功能调用名(0):
	public string FuncName;

	//功能显示名(1):
	public string Name;

	//功能开放需求参数(2):
	public int FuncParam;

	//功能开放要求参数(3):
	public int OpenParam;

	//功能开放等级(4):
	public int OpenType;

	//功能显示等级(5):
	public int IsOpen;

	//功能图标开放需求参数(6):
	public int ShowParam;

	//功能说明(7):
	public string Tips;

	//功能权限(8):
	public string NotOpenTips;

	//UIコアラの説明事項(9):
	public string NotOpenTips2;
}
#endregion
