using UnityEngine;
#region Table
public class tbl_WorldBossBuff
{
	//留言板(0 - 14)
    public string[] Description;
	
	//v標(15)
	public int ID;
	
	//lookID(16)
	public int LookID;
	
	//名稱(17)
	public string Name;
	
	//金幣(18)
	public int Price;
	
	//BuffID(19)
	public int SkillID;
	
	//類別(20)
	public int Type;
}
#endregion
