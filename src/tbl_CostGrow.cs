/*
 * Plain row: an Index, a content string, a type and a Value array.
 */
using UnityEngine;
#region Table
public class tbl_CostGrow
{
	//ID(0)
	public int Index;	
	
	//消费内容(2)
	public string ConsumerContent; 
	
	//消费类型(3)
	public int ConsumerType;
	
	//值(4 - 6)
	public int[] Value;
}
#endregion
