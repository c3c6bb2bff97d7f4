/*
 * Plain row giving Ring and Necklace experience values for one Lv.
 */
using UnityEngine;
#region Table
public class tbl_EquipExpCost
{
	public int Lv;
	
	public int Ring_Exp;
	
	public int Necklace_Exp;
}
#endregion
