/*
 * Plain row for a guide arrow: index, dialog, angle, time, two float positions and a position.
 */
using UnityEngine;
#region Table
public class tbl_PlayerGuideArrow
{
	//序号(0)
	public int index;
	
	//文本(1)
	public string dialog;
	
	public int angle;
	
	public float time;
	
	public float[] pos1;
	public float[] pos2;
	
	public int position;
}
#endregion
