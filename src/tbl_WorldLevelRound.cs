using UnityEngine;
#region Table
/// <summary>
/// One row per enemy wave of a world-level stage; EnemyID, Scale, DialogID and StoryID are parallel
/// arrays filled from the table.
/// </summary>
public class tbl_WorldLevelRound
{
	//ID(0)
	public int ID;
	
	//波数(1)
	public int RoundNum;
	
	//敌人ID(2)
	public int[] EnemyID;
	
	//比例(3)
	public float[] Scale;
	
	//dialog表中的DialogID(4)
	public int[] DialogID;

	//故事故事(5)
	public string[] StoryID;
	
	//战斗开场时的士气值(6)
	public int InitSP;
	
	//使用箭头(7)
	public int Arrow;
	
	//每一波的最长时间(10)
	public int MaxTime;
	
	//boss 战提示使用的表现ID
	public int BossTips;
}
#endregion
