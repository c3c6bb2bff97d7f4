using UnityEngine;
#region  Table
public class tbl_SignAccumulation
{
	//第一周累积登录(3) :	
	public int[] Reward1;

	//第二周累积登录(4) :	
	public int[] Reward2;

	//第三周累积登录(5) :	
	public int[] Reward3;

	//日期(6):	
	public int Days;

	//累积签到ID(7):	
	public int Index;
}
#endregion
