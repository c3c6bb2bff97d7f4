/*
 * Plain row holding a reset price and a unit price, with no logic.
 */
using UnityEngine;
#region  Table
public class tbl_GuildResetConsumption
{
	//公会重置02:	
	public int reset_price;

	//公会重置单位:	
	public int unit_price;
}
#endregion
