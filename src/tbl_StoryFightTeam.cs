using UnityEngine;
#region  Table
public class tbl_StoryFightTeam
{
	//ID(0)
	public int ID;
	
	//ヒ`ロヌ①のIDID(3)
	public int Hero1;
	
	//ヒ`ロヌ②のIDID(4)
	public int Hero2;
	
	//ヒ`ロヌ③のIDID(5)
	public int Hero3;
	
	//ヒ`ロヌ④のIDID(6)
	public int Hero4;
	
	//ヒ`ロヌ⑤のIDID(7)
	public int Hero5;
	
	//ヒ`ロヌ⑥のIDID(8)
	public int Hero6;
	
	//ヒ`ロヌ①のレベルID(9)
	public int LV1;
	
	//ヒ`ロヌ②のレベルID(10)
	public int LV2;
	
	//ヒ`ロヌ③のレベルID(11)
	public int LV3;
	
	//ヒ`ロヌ④のレベルID(12)
	public int LV4;
	
	//ヒ`ロヌ⑤のレベルID(13)
	public int LV5;
	
	//ヒ`ロヌ⑥のレベルID(14)
	public int LV6;
	
	//モンスタ`のID(15)
	public int MonsterID;
}
#endregion
