using UnityEngine;
#region  Table
public class tbl_DungeonInfo
{
	//ID(0)
	public int ID;
	
	//LookID(1)
	public int LookID;
	
	//名字及副本说明(2)
	public string Name;
	
	//prefab(3)
	public string Prefab;
}
#endregion
