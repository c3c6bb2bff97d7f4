using UnityEngine;
using System.Collections.Generic;

//对话信息
#region Table
public class tbl_DialogInfo
{
	//talkerID(1)
	public int TalkerID;
	
	//对话内容(2)
	public string Content;
	
	//气球方向(3)
	public int Direction;
	
	//表现的列表(4)
	public int List;
	
	//类型(5)
	public int Type;
	
	//ID(9)
	public int ID;
}
#endregion
