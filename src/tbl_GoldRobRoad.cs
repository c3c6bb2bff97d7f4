/*
 * Plain data row for a route: an Id, a Num count, eleven separate Pos node fields and a Time
 * value, with no logic.
 */
using UnityEngine;

#region Table
public class tbl_GoldRobRoad
{
	//行军ID(1)
	public int Id;
	
	//路线数量(2)
	public int Num;
	
	//路线一节点(3)
	public int Pos1;
	
	//路线二节点(4)
	public int Pos2;
	
	//路线三节点(5)
	public int Pos3;
	
	//路线四节点,水晶塔(6)
	public int Pos4;

    public int Pos5;
    public int Pos6;
    public int Pos7;

    public int Pos8;
    public int Pos9;
    public int Pos10;

    public int Pos11;
    
    //单位时间（0.1s）
	public int Time;
}
#endregion
