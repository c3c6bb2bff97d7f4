using UnityEngine;

#region Table
public class tbl_BadgeNpcInfo
{
	//GetBadgeNpc獲得順(1)
	public int Index;
	
	//npc名字(2)
	public string Name;
	
	//模型ID(5)
	public int LookID;
	
	//代幣消費量(6)
	public int[] Cost;
}
#endregion
