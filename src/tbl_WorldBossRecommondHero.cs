/*
 * Plain row of a HeroID, a Reason string array and a VsBossID.
 */
using UnityEngine;
#region Table
public class tbl_WorldBossRecommondHero
{
	//推薦英雄v標(0)
	public int HeroID;
	
	//推薦理由(1 - 5)
    public string[] Reason;
	
	//相對bossv標(6)
	public int VsBossID;
}
#endregion
