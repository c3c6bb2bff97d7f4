using UnityEngine;
#region Table
public class tbl_Recipe
{
	//合成标号(0)
	public int ID;
	
	//合成需要的碎片ID(2 - 5)
	public int[] FragmentID;
	
	//合成需要的碎片的数量(6 - 9)
	public int[] FragmentNum;
	
	//碎片掉落的关卡(10 - 13)
	public int[] LootStage;
	
	//合成需要的金币(14)
	public int Cost;

	//材料说明及合成目标说明(16)
	public string[] Description;
	
	//道具说明及取得方法(17)
	public string Road;
}
#endregion
