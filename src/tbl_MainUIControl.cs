using UnityEngine;
#region Table
public class tbl_MainUIControl 
{
	//功能调用名(0) :
	public string FuncName;
	
	//功能开放需求参数(1) :
	public int FuncParam;
	
	//功能显示名(2) :
	public string Name;
	
	//功能开放等级(3):
	public int OpenParam;
	
	//功能显示等级(4):
	public int ShowParam;
	
	//功能开放状态(5):
	public int OpenType;
	
	//图标显示坐标(6) :
	public int PosIndex;
	
	//功能父层级(7) :
	public int Parent;
	
	//功能说明(8) :
	public string Tips;
	
	//图标素材(9) :
	public string SprName;
	
	//ID(17):
	public int ID;
	
	//是否高亮(18):
	public int Light;
}
#endregion
