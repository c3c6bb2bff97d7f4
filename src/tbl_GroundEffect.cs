/*
 * Plain row pairing a ground type string with an effect name string.
 */
using UnityEngine;

#region Table
public class tbl_GroundEffect
{
	//地面类型(0)
	public string GroundType;
	
	//地面使用的特效(1)
	public string Effect;
}
#endregion
