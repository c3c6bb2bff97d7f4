using UnityEngine;
#region Table
public class tbl_MorphInfo
{
	//外形ID(1)
	public int ID;
	
	//外形ID(2)
	public int MorphID;
	
	//稀有度(3)
	public int Rare;

	//说明(4)
	public string Description;

	//消费型(5 - 6)
	public int[] Cost_Info_1;

	//消费型(7 - 8)
	public int[] Cost_Info_2;

	//转身阶数限制(9)
	public int StarLimit;

	//技能相关特效(15)
	public string Effect ;

	//技能相关特效(16)
	public string Effect2 ;	
}
#endregion
