using UnityEngine;

#region Table
public class tbl_GuildSkill
{
	//没用ID(ID_掃除用):	
	public int SkillID;

	//花费:	
	public int Consume;

	//预览1:	
	public string Content1;

	//预览2:	
	public string Content2;

	//预览3:	
	public string Content3;

	//预览4:	
	public string Content4;

	//预览5:	
	public string Content5;

	//预览6:	
	public string Content6;

	//特效坐标:	
	public int[] Coordinate;

	//LookID:	
	public int LookID;

	//公会阶级限制:	
    public int Lvlimit;

	//名称,说明:	
	public string Name;
}
#endregion
