/*
 * Plain data row pairing a function name with an open flag, two message strings, open and show
 * parameters and a tip.
 */
using UnityEngine;

#region Table
public class tbl_GuildSequenceInfo
{
	//功能调用名(0):	
	public string FuncName;

	//功能开放状态(1):	
	public int IsOpen;

	//公会成员对应的功能权限错误的场合(2):	
	public string NotOpenTips;

	//公会没有加入的情况下是出现错误/或者等级限制(3):	
    public string NotOpenTips2;

	//功能开放需求参数(4):	
	public int OpenParam;

	//功能显示等级(5):	
	public int ShowParam;

	//功能说明(7):	
	public string Tips;
}
#endregion
