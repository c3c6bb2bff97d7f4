/// <summary>
/// NoGo is -1 and real targets run from 1 to 22 with no gaps, so 0 names no member. Keep the
/// numbers fixed and add new targets at the end.
/// </summary>
public enum JumpInterfaceType
{
    NoGo = -1,
    Arena = 1, //竞技场  
    Stage = 2, //副本   
    Hero = 3, //伙伴进阶  
    Shapeshift = 4, //技能  
    MakeHeraldry = 5, //合成纹章     
    HeraldryBag = 6, //纹章背包   
    ComboSkill = 7, //融合技能    
    Equip = 8, //装备    
    Hook = 9, //托管 
    Friend = 10,//好友
    Rob = 11, //抢金币
    Pubs = 12,//招募
    TimesCave = 13,//时空裂缝
    GoldStone = 14,//五行石
    HeroTrain = 15,//伙伴培养
    EchoChrome = 16,//回声镜
    BackList = 17,//排行榜
    Recharge = 18,//充值
    WorldBoss = 19,//世界BOSS
    BuyPower = 20,//购买体力
    Expedition = 21,//远征
    Pet = 22,//宠物系统
}
