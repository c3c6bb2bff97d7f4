/*
 * Plain row of an ID with a SpiritNum count and a Star count.
 */
using UnityEngine;

#region Table
public class tbl_HeroEvoCost
{
	//ID(0)
	public int ID;
	
	//消耗同类型精灵数量(1)
	public int SpiritNum;
	
	//消耗的星星数(2)
	public int Star;
}
#endregion
