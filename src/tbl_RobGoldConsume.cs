/*
 * Plain row holding a Gold amount and a Level number, with no logic.
 */
using UnityEngine;
#region Table
public class tbl_RobGoldConsume
{
	//Cost(id = 0):
	public int Gold;

	//HasUse(id = 1):
	public int Level;
}
#endregion
