/*
 * Plain row of a description Index, its Content text and a Vip_Lv.
 */
using UnityEngine;

#region Table
public class tbl_VipRightInfo
{
	//Vip权利描述ID(1)
	public int Index;
	
	//Vip权利描述(2)
	public string Content;
	
	//VIP权限对应表(3)
	public int Vip_Lv;
}
#endregion
