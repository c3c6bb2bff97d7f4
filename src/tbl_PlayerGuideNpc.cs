/*
 * Plain row of an index, a text, an offset position array and a position.
 */
using UnityEngine;
#region Table
public class tbl_PlayerGuideNpc
{
	//序号(0)
	public int index;
	
	//文本(1)
	public string text;
	
	public float[] offsetPos;
	
	public int position;
}
#endregion
