using UnityEngine;
#region Table
public class tbl_BadgeLvupInfo
{
	//Champion等級(0)
	public int Lv;
	
	//代幣1的升級規格(1)
	public int[] Cost1;
	
	//代幣2的升級規格(2)
	public int[] Cost2;
	
	//代幣3的升級規格(3)
	public int[] Cost3;
	
	//代幣4的升級規格(4)
	public int[] Cost4;
	
	//代幣5的升級規格(5)
	public int[] Cost5;
	
	//徽章總消費量1(6)
	public int[] Costtotal1;
	
	//徽章總消費量2(7)
	public int[] Costtotal2;
	
	//徽章總消費量3(8)
	public int[] Costtotal3;
	
	//徽章總消費量4(9)
	public int[] Costtotal4;
	
	//徽章總消費量5(10)
	public int[] Costtotal5;
}
#endregion
