using UnityEngine;

#region Table
public class tbl_WorldBossInfo
{
	//世界BOSSID(1)
	public int BossID;
	
	//BOSS组(1-6)
	public int GroupID;
	
	//出现时间(7-10)
	public int[] OpenTime;
	
	//开放日(11)
	public int OpenWeek;
	
	//关卡ID(12)
	public int StageID;
	
	//特征ID(13)
	public int Tag;
	
	//特征描述(14)
	public string TagDescription;
	
	//特征名称(15)
	public string TagName;
}
#endregion
