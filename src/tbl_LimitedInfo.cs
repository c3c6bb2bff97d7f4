using UnityEngine;

#region Table class
public class tbl_LimitedInfo
{
	//推圖每日挑戰上限(1)
	public int DailyTimeLimit;
	
	//重置時間(5)
	public int Reset;
	
	//推圖ID(7)
	public int StageIndex;
	
	//推圖組ID(9)
	public int GroupID;
	
	//推圖的BOSSID(12)
	public int BOSSID;
	
	//怪物出現時間(13)
	public int OpenTime;
	
	//推圖ID(14 - 23)
	public int[] StageID;
	
	//開放日星期(24 - 27)
	public int[] OpenWeek;
	
	//關卡對應掉落道具(34 - 43)
	public int[] Loot;
	
	//活動地代繪i(45)
	public string Description;
	
	//推圖名稱(46)
	public string StageName;
	
	//活動地背景圖檔名(47)
	public string BGP_name;

	//活動BGPPrefab(48)
	public string BGP_perfab;
	
	//地代繪紊蛟J(49)
	public string Icon;
	
	//解放等級(51)
	public int LimitLv;
}
#endregion
