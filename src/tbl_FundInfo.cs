using UnityEngine;
#region Table
public class tbl_FundInfo
{
	//分组ID(0):	
	public int Group;

	//等级:	
	public int Level;
	
	//投入金钱:	
	public int Input;

	//收入:	
	public int Income;

	//VIP等级:	
	public int VIP;
}
#endregion
