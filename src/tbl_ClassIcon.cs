/*
 * Plain row of a class number, its name and two string arrays of resource names.
 */
using UnityEngine;
#region Table
public class tbl_ClassIcon
{
	//class(1)
	public int Class;
	
	//class名(2)
	public string Name;
	
	//天赋图标(3)
	public string[] Class_Icon;
	
	public string[] StateName;	//职业名称在4种状态下的resourcesId
}
#endregion
