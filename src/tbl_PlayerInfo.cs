using UnityEngine;

#region Table
public class tbl_PlayerInfo
{
	//编队数量(1)
	public int FormationNum;
	
	//角色等级(2)
	public int Lv;
	
	//士气值上限(3)
	public int PowerLimit;
	
	//好友上上限(4)
	public int FriendMax;
	
	//降低士气升级(5)
	public int LvUpPower;
	
	//金币背包上限(6)
	public int MaxCoin;
	
	//宝石背包上限(7)
	public int MaxGem;
	
	//初始宠物保护天数(8)
	public int PetProtectNum;
}
#endregion
