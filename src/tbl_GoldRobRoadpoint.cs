/*
 * Plain row holding a node Id and its x, y and z float coordinates.
 */
using UnityEngine;

#region Table
public class tbl_GoldRobRoadpoint
{
	//路线节点ID(1)
	public int Id;
	
	//路线节点X坐标(2)
	public float Pos_x;
	
	//路线节点Y坐标(3)
	public float Pos_y;
	
	//路线节点Z坐标(4)
	public float Pos_z;		
}
#endregion
