using UnityEngine;
#region Table
public class tbl_GameGuide
{
	//对应UI名称(0):	
	public string UI_Name;
	
	//页数(1):	
	public int Index;  
	
	//标题(2):	
	public string Title;
	
	//内容(3):	
	public string Content; 
}
#endregion
