using UnityEngine;
#region Table
public class tbl_VipConfig
{
	//VIP等级(0)
	public int VIPLv;
	
	//解體礦石上限(1)
	public int SoulBoxOpen;
	
	//士气上限(2)
	public int SPMax;
	
	//恢复士气的间隔(3)
	public int SPRecoverTime;
	
	//每日活动副本重置次数(4)
	public int ActiveDungeonRefresh;
	
	//每日虚拟商店重置次数(5)
	public int AlchemyTimes;
	
	//每日购买士气次数(6)
	public int BuyPvePowerTime;
	
	//士气药水倍率(7)
	public int Display;
	
	//自动强化经验倍数(8)
	public int AutoEquipLvUp;
	
	//每日扫荡次数(9)
	public int MopUp;
	
	//购买体力的价格(10)
	public int Money;
	
	//购买增加竞技场次数的金额(11)
	public int BuyTowerTimes;
	
	//酒馆触发刷新需要的的金額(12)
	public int EntrustRefresh;
	
	//托付关卡挑战每日上上限的重置次数(13)
	public int EntrustRefreshTime;
	
	//可以进行托付关卡的数量(14)
	public int EntrustNum;
	
	//每日活动副本重置间隔(15)
	public int ActiveDungeonCooldown;
	
	//每天深渊次数(16)
	public int BuyAbyssTime;
	
	//每天精英次数(17)
	public int BuyEliteTime;
	
	//每日扫荡次数(18)
	public int MopUpTenTimes;
	
	//初始宠物保护天数(19)
	public int PetProtectNum;
	
	//宠物技能列表(20)
	public int PetSkillQueueLimit;
	
	//重置劫金状态需要化石(21)
	public int ResetRobStateTime;
	
	//荣誉商店刷新购买的次数(22)
	public int BuyRobTargetRefresh;
	
	//每日世界BOSS挑战次数(23)
	public int BuyWorldBossTime;
	
	//每日竞技场挑战次数(24)
	public int BuyPvPTime;
	
	//对手数量(25)
	public int OpponentNum;
	
	//刷新次数(26)
	public int RefreshNum;
	
	//世界BOSS挑战上限(27)
	public int WorldBossTime;
	
	//解放皇后商店(28)
	public int OpenQueenShop;
	
	//每天购买技能点次数上限(29)
	public int BuySkillPoint;
	
	//每天购买加速令次数上限(30)
	public int BuyHeroicStone;
	
	//解放礼品物品奖励ID(31 - 33)
	public int[] RewardID;
	
	//礼品物品的数量(34 - 36)
	public int[] RewardNum;
	
	//解放物品的碎钻(37 - 39)
	public int[] Cost;
	
	//礼包物品(40 - 51)
	public int[] GiftItem;
	
	//购买的奖励的道具(52-54)
	public int[] RewardID2;
	
	//购买的奖励的道具的数量(55-57)
	public int[] RewardNum2;
	
	//购买的花费(58-60)
	public int[] Cost2;
	
	//每天免费的治疗英雄(61)
	public int FreeHealHero;
	
	//捐助次数(27)
	public int DonateNum;
}
#endregion
