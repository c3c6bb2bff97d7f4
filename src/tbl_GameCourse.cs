using UnityEngine;
#region Table
public class tbl_GameCourse
{
	//引导ID(0):
	public int ID;
	
	//触发类型(1-10):
	public int[] TriggerType;
	
	//触发数据(11-20):
	public int[] TriggerData;
	
	//操作ID(21-30):
	public int[] ActionID;
	
	//重复引导(31):
	public int IsRepeat;
	
	//钻石引导(32):
	public int Index;
	
	/// <summary>
	/// Defaults to -1 when the table gives no stage.
	/// </summary>
	public int StageID=-1;
}
#endregion
