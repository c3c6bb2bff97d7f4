using UnityEngine;
#region Table
public class tbl_StageInfo
{
	//stage ID(0)
	public int StageID;

	//消耗士气(1)
	public int CostPower;
	
	//每日挑战上限(2)
	public int DailyTimeLimit;
	
	//推图说明(4)
	public string Description;
	
	//预览经验值(6)
	public int Show_Exp;
	
	//首次通关奖励(7)
	public int[] FirstTimeLoot1;
	public int[] FirstTimeLoot2;
	public int[] FirstTimeLoot3;
	public int[] FirstTimeLoot4;
	//预览金币(11)
	public int Show_Gold;
	
	//预览物品(12)
	public int[] Show_Loot;
	
	//推图名称(25)
	public string StageName;
	
	//解放条件(27)
	public int[] Unlock1;
	public int[] Unlock2;
	public int[] Unlock3;
	
	//邪神ID(28)
	public int BossID;
	
	//副本内部编号(29)
	public string Number;
	
	//故事战斗ID(66)
	public int[] StoryFightID;	
	
	//战斗地图(78)
	public string BattleMap;
	
	//回合数(85)
	public int Round;
	
	//(86)
	//关卡和世界级关卡统一后，就以此栏位为是否为世界级关卡的依据
	public int StageIndex;
	
	//开场时的士气值(87)
	public int InitSP;
	
	//boss模型的z轴(88)
	public int BossZ;
	
	public int RecLv;
	
	//BUFF(90)
	public int[] BUFF;
	//BUFF(91)
	public string BUFF_UI;
	//分享KAKAO开关
	public int ShareToKakao;
}
#endregion
