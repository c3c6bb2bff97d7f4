using UnityEngine;
#region  Table
public class tbl_GuildDonate
{
	//捐赠次数:	
	public int Index;

	//捐赠单位:	
	public int Type;

	//奖励发放:	
    public int Reward;

	//捐赠作需:	
	public int CurrencyNum;

	//ギルド経験:	
	public int GuildExp;
}
#endregion
