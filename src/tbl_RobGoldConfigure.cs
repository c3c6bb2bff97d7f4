using UnityEngine;

#region Table
public class tbl_RobGoldConfigure
{
	//AvoidWar1(id = 0):
    public int AvoidWar1;//避战使用2级化石时间(单位:小时)

	//AvoidWar2(id = 1):
    public int AvoidWar2;//避战使用1级化石时间(单位:小时)

	//AvoidWar3(id = 2):
	public int AvoidWar3;

	//AvoidWarBuy1(id = 3):
    public int AvoidWarBuy1;//2级化石需要金币数量

	//AvoidWarBuy2(id = 4):
    public int AvoidWarBuy2;//1级化石需要金币数量

	//AvoidWarBuy3(id = 5):
	public int AvoidWarBuy3;
	
	//AvoidWarTime1(id = 6)
	public int AvoidWarTime1;//24小时所需洪流数量
	
	//AvoidWarTime2(id = 7)
	public int AvoidWarTime2;//120小时所需洪流数量
	
	//AvoidWarTime3(id = 8)
	public int AvoidWarTime3;//步骤

	//进攻抢夺时给对方配置怪物阵型id(id = 11):
	public int DefArray1;

	//进攻抢夺时给对方配置怪物阵型id(id = 12):
	public int DefArray2;

	//进攻抢夺时给对方配置怪物阵型id(id = 13):
	public int DefArray3;

	//战斗胜利发放礼包ID(id = 14):
    public int DefGiftbox;//战斗胜利发放礼包ID

	//给玩家配置怪物阵型id(id = 15):
	public int Destroy1;

	//给玩家配置怪物阵型id(id = 16):
	public int Destroy2;

	//给玩家配置怪物阵型id(id = 17):
	public int Destroy3;

	//给AI-2配置怪物阵型id(id = 18):
	public int TwoDefArray1;

	//给AI-2配置怪物阵型id(id = 19):
	public int TwoDefArray2;

	//AI-2战斗胜利发放礼包ID(id = 20):
    public int DefBuff;//AI-2战斗胜利发放礼包ID

	//给AI-1配置怪物阵型id(id = 21):
	public int OneDefArray1;

	//启用2阵型队列(id = 26-28)
	public int[] Formation2_Open;
	
	//启用3阵型队列(id = 29-31)
	public int[] Formation3_Open;

	//启用岛屿(id = 32-34)
	public int[] Island_Open;
}
#endregion
