using UnityEngine;

#region Table
public class tbl_GuildStage
{
	//ID:	
	public int ID;

	//副本次数解放:	
	public int FollowupCost;

	//扫荡游戏:	
	public int RapidClearanceTime;

	//开放等级:	
	public int Level;

	//开放公会等级:	
	public int Guild_Level;

	//首领ID:	
	public int Boss;
	
	//副本进度:	
	public int StageCount;

	//副本总HP:	
	public int SumHp;

	//扫荡奖励:	
	public int[] RapidClearanceLoot;

	//副本HP:	
	public int[] HP;

	//奖励:	
	public int[] Loot;

	//预览奖励:	
	public int[] ShowLoot;

	//副本名:	
	public string Name;

	//背景图名:	
	public string BGP_perfab;
	
	//BOSS副本最长时间:	
    public int[] MaxTime;
}
#endregion
