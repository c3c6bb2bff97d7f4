/*
 * Holds rank, currency type and price arrays as plain fields, with no logic.
 */
using UnityEngine;
#region Table
public class tbl_ArenaReward
{
	//玩家排名(0 - 4)
	public int[] PlayerRank;
	
	//要求货币类型(5 - 9)
	public int[] Cointype;
	
	//要求货币的价格(10 - 14)
	public int[] Price;
}
#endregion
