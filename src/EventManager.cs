/*
 * Delegate types for UI, drag, story, command and battle-effect callbacks, plus many enums of
 * named integer codes for stats, equipment, game flags, entry points, rewards, effects and guild
 * states. Where explicit and implicit values mix, each implicit member is one more than the member
 * before it, so inserting a member mid-list renumbers those after it. Several enums reuse the same
 * numbers for different meanings, so a raw int only has meaning through its own enum.
 */
using System;
using UnityEngine;

/// <summary>
/// The parameterless delegates here share one signature but are distinct types: Click_Event,
/// Escape_Callback, Confirm_Callback, Cancel_Callback, Action_Callback, CmdResultCallback,
/// EquipLvUpAim_Callback, EchoChromeSweepCallback and StartGameCallback. A lambda or method group
/// converts to any of them, but a variable of one cannot be assigned to another without wrapping.
/// </summary>
public delegate void Click_Event();
public delegate void Escape_Callback();
public delegate void Confirm_Callback();
public delegate void Cancel_Callback();
public delegate void Action_Callback();
public delegate void Action_CallbackF(float ratio);
public delegate void Action_CallbackI(int index);
public delegate void ChangeName_ClickEvent(string value);
public delegate void Action_CallbackO(UnityEngine.Object obj);
/// <summary>
/// Declared without public, so this delegate is internal to its assembly, as is
/// UI_TargetButton_ClickCallback.
/// </summary>
delegate void Story_ClickMessage(string talking);
public delegate void ClickDelegate(Story_Ctrl ctrl);
public delegate void CmdResultCallback();
public delegate void CmdDelegate(string command);
public delegate void Badge_Callback(int index);
public delegate void EquipLvUpAim_Callback();
public delegate void EchoChromeSweepCallback();
delegate void UI_TargetButton_ClickCallback(int buttonID);
public delegate void GuildSkillDelegate(PELVATIA_SkillInfo info);
/// <summary>
/// The three drag delegates share the GameObject signature, so one handler method can be bound to
/// any of them.
/// </summary>
public delegate void DragItemDragMove_Callback(GameObject dragObj);
public delegate void DragItemRelease_Callback(GameObject dragObj);
[AddComponentMenu("NGUI/Interaction/Drag and Drop Item two")]
public delegate void DragItemStart_Callback(GameObject dragObj);
public delegate void GetServerListCallback(int serverID);
public delegate void StartGameCallback();

/// <summary>
/// Handlers receive the caster, the target, the effect row, a level and an untyped param, so the
/// caller and the handler must agree on what param holds at runtime.
/// </summary>
public delegate void EffectHandler(BattleObject caster, BattleTarget target, tbl_EffectInfo effect, int lv, object param);

public enum StatBase : int
{
    // 物理攻击力
    Atk,

    //物理防御力
    Def,
}

//中毒类型
public enum ToxicType : int
{
    Other = 0,
    toxicity1 = 1,
    toxicity2 = 2,
    toxicity3 = 3,
}

public enum AttackType : int
{
    Other = -1, //other不能使用，最多只能出现在buff的特效处理类型，用以过其判定
    Melee = 0, //近战
    Remote = 1, // 远程
}

public enum BattleAnimMode : int
{
    BOSS = 0,
    Box = 1, //箱子
    TimeOut = 2, //超时
}

public enum ActivityMode : int
{
    Activity=1,//游戏服务器活动
    KingdomMission=2,//王国任务活动
}

public enum EquipType : int
{
    /// <summary>
    /// Slots run contiguously from 0 to 5, so a value can index a six-element array directly.
    /// </summary>
    Helmet = 0,
    Armor = 1,
    Ring = 2,
    Boot = 3,
    Necklace = 4,
    Weapon = 5,
}

/// <summary>
/// 转生方式
/// </summary>
public enum RebornType
{
    Usual = 0,//普通
    Asc = 1,//提升
}

public enum ItemSourceType
{
    None = 0,
    MainUI = 1,//主界面
    CoinBuyUI = 2,//购买金币界面
    FastFood = 3,//料理快
    DorWall = 4,//大厅移门上面
}
public enum GraphicsTypeEnum
{
    High = 0,
    Medium = 1,
    Low = 2,
}
public enum GameFlagExs
{
    /// <summary>
    /// Codes are sparse and set explicitly. They overlap numbers in GameFlags: 37 is SweptVolume
    /// here and RobGoldIsland2 there.
    /// </summary>
    GoldLottery = 1,
    DiamonLottery = 3,
    VipGift = 20,
    SweptVolume = 37,
    WorldBossFight = 47,
    WorldBossReward = 48,
    BuyTagMedal = 51,
    EquipLvup = 55,
    EquipRareup = 56,
    BigWheelIsDouble = 62, //大转盘是否优惠
    BigWheelIsFree = 63, //大转盘是否免费
}

public enum GameFlags
{
    /// <summary>
    /// Values are explicit and not in declaration order (RobGoldCourse3 is 21, and 15 is unused),
    /// so look members up by name, not position. The state flags from IsInBattle onward start at
    /// 1000, apart from the lower codes.
    /// </summary>
    GoldCard_First = 0, //首次出现金色占卜大师界面
    DiamondCard_First = 1, //首次出现钻石占卜大师界面
    Game_FirstIn = 6,
    PubFunc_Open = 7,
    StarPanelFunc_Open = 8,
    StoneCourse_Open1 = 9,
    StoneCourse_Open2 = 10,
    RobGoldCourse1 = 11,
    RobGoldCourse2 = 12,
    RobGoldCourse3 = 21,
    FollowUpCourse1 = 13,
    FollowUpCourse2 = 14,
    BadgeCourse1 = 16,
    BadgeCourse2 = 17,
    BadgeCourse3 = 18,
    BadgeCourse4 = 19,
    EntrustCourse = 20,
    EatFood1 = 22,
    EatFood2 = 23,
    Transform = 24, //变身对话流程
    Transform2 = 28,//变身对话流程结束

    //小萌新
    Pet1 = 25,
    Pet2 = 26,
    Pet3 = 27,
    ChangeName = 29,
    ShoppingGuide = 30,    //促销指引

    UserEvaluation = 31,   //用户反馈系统是否开启
    AutoFightOpen = 32,   //自动战斗开启
    NoticeUIShow = 33,    //刚进游戏时，公告界面是否需要显示
    ShopGuideUIShow = 34, //商城引导界面开启
    RobGoldIslandAll = 35,
    RobGoldIsland1 = 36,
    RobGoldIsland2 = 37,
    RobGoldIsland3 = 38,
    RobGoldIsland4 = 39,
    RobGoldIsland5 = 40,
	NewHero = 41, //新增英雄引导
    StoneCourse_Open3 = 42,
    StoneCourse_Open4 = 43,

    //状态GameFlag
    IsInBattle = 1000,
    In_Main = 1001,
    In_HeroList = 1002
}

public enum CoinTypeInfo
{
    /// <summary>
    /// gold is 0 and jade is 5, in declaration order.
    /// </summary>
    gold,
    diamond,
    fame,
    guild,
    deathhead,
	jade
}

//萌新引导所需的EventID
public enum NewbieEvent
{
    /// <summary>
    /// The home events use 10 and 11; the click and screen events use 20 to 48.
    /// </summary>
    OpenHome = 10, //点击主界面
    CloseHome = 11, //点击主界面关闭按钮
    ClickAcup = 20, //点击神杯选项
    ClickEntrust = 21, //点击委托选项
    ClickFood = 22, //点击料理
    ClickShop = 23, //点击商店选项
    ClickAstrology = 24, //点击星魂入口
    ClickArena = 25, //点击竞技场
    ClickPlunder = 26, //点击掠夺好友
    ClickBlacksmith = 27, //点击铁匠铺
    ClickBadge = 28, //点击徽章
    ClickStore = 29, //点击材料商店
    ClickMail = 30, //点击邮箱
    ClickFriend = 31, //点击好友
    ClickBack = 32, //点击背包
    ClickLuckdraw = 33, //点击占星
    ClickEchochrome = 34, //点击回响神殿入口
    ClickTrans = 35, //点击变身入口
    ClickPet = 36, //点击宠物入口
    ClickCompound = 37, //点击合成入口
    BackpacketRightUI = 38, //背包进入右侧界面
    ClickOther = 39, //点击活动
    ClickSystem = 40, //点击系统
    ClickHerolist = 41, //点击英雄列表
    ClickSubSystem = 42, //点击系统设置
    ClickRencruit = 43, //点击征召
    EatFoodResult = 44, //料理出结果界面
    OutFormation = 45, //退出编队界面
    OpenBadgeUI = 46, //进入徽章界面
    OpenPublicMood = 47, //进入徽章界面
    OpenAllDialog = 48, //进入武将对话界面
}

/// <summary>
/// 战斗点击的类型
/// </summary>
public enum FromType : int
{
    /// <summary>
    /// After an explicit value, each unnumbered member is one more than the previous one:
    /// EchoChrome 2, RentHeroChallenge 3, RobSimulationAtt 7, KingdomMission 9, Back 11, then
    /// SkillComboUp 15 through Transformation 24. Adding an unnumbered member before an explicit
    /// one would give two names the same value, for example a new member before PVPAtt would also
    /// be 4.
    /// </summary>
    Null = 0,
    PVE = 1,
    EchoChrome, // 回响神殿
    RentHeroChallenge, //租借英雄挑战关卡
    PVPAtt = 4, //竞技场攻击
    PVPDef = 5, //竞技场防守
    RobAtt = 6, //掠夺攻击
    RobSimulationAtt, //掠夺模拟战斗 回放
    RobDef = 8, //掠夺防守
    KingdomMission, //王国任务
    Activity, //游戏服务器活动
    Back,//背包
	Package = 12,//包裹
    Herolist = 13,//英雄列表
    RentHeroCheck = 14,//英雄查看
    SkillComboUp,//技能组合升级
    SkillComboSet,//技能组合设置
    Equipment,//装备升级
    FoodLv4, //四星料理优先推荐按钮
    WorldBoss,//世界BOSS
	GuildBattle,
	HeroPreview,//英雄预览
    Expedition,//远征
	Hero,//返回到英雄列表界面
    Transformation,//变身
}

public enum FlightTypeEnum : int
{
    /// <summary>
    /// Uninit is -1, separate from None at 0, so a zeroed field reads as None, not Uninit.
    /// </summary>
    Uninit = -1,
    None = 0,
    Type1 = 1,
    Type2 = 2,
}

public enum SourceScene
{
    None = 0,//未设置
    Main = 1,//主城
    Hero = 2,//英雄列表界面
    Food = 3,//料理出结果界面
    BigWheel = 4,//大转盘
    DailyAchievement = 5,//成就
    Back = 6,//背包
    Formation = 7,//编队界面
    Herolist = 8,//英雄列表
    Newbie = 9,//萌新
    ChallengeUI = 10,//主UI-PVE挑战按钮、竞技场/关卡奖励；
    OtherUI = 11,//主UI-其他入口
    DailyReward = 12,//每日通关奖励
    Store = 13,//商城
};

/// <summary>
/// 迷雾的盛放_伙伴类型
/// </summary>
public enum PartyType
{
    /// <summary>
    /// 角色
    /// </summary>
    Role = 1,

    /// <summary>
    /// 英雄
    /// </summary>
    Hero = 2
}

public enum StarHeadPart
{
    HeroHead,
    Min,
    Max,
    Text,
}

public enum HeroDataEventType
{
    Add,
    Update,
    Remove
}

/// <summary>
/// PartCount follows the last part and equals 23, the number of parts; new parts must go before it
/// for it to stay a count.
/// </summary>
public enum HeroPartType
{
    Head,//头部STORM:AllPart
    Body,//身体
    Robe,//外套
    Chest,//胸部，STORM：Back
    Hair,//头发STORM:Hair
    Tail,//尾巴STORM:Tail
    Waist,//腰部STORM:Belt
    LeftShoulder,//左肩STORM:LPauldron
    LHand,//左手
    LeftArm,//左臂STORM:LArm
    RightShoulder,//右肩STORM:RPauldron
    RightArm,//右臂STORM:RArm
    RHand,//右手
    LeftKnee,//左膝STORM:LThigh
    LeftLeg,//左腿STORM:LShin
    LeftFoot,//左脚STORM:LFoot
    RightKnee,//右膝STORM:RThigh
    RightLeg,//右腿STORM:RShin
    RightFoot,//右脚STORM:RFoot
    LeftPad,//左护STORM:LBracers
    RightPad,//右护STORM:RBracers
    LeftCalf,//左小腿STORM:LCalf
    RightCalf,//右小腿STORM:RCalf
    PartCount//部位数量
}

public enum PassRewardType
{
    /// <summary>
    /// Declared out of numeric order: FirstPassDrop is 2 and LastPassReward is 3.
    /// </summary>
    FirstPassReward = 1,//首通
    LastPassReward = 3,//扫荡
    FirstPassDrop = 2,//掉落
}

public enum Reward_UIType
{
    Normal,
    Boss_Multiple,//局部颜色变化
    WholeColorChange,//全部颜色变化
}

public enum GemState : int
{
    Unlock = 0,
    Unopen = 1,//插槽关闭状态
    UnEquip = 2,//开孔状态
    Equip = 3,
}

/// <summary>
/// TreasureUI的来源场景
/// </summary>
public enum TreasureUI_FromType
{
    StoneGemInlayUI = 1,
    StoneGemFusionUI,
}

/// <summary>
/// 变身来源类型
/// </summary>
public enum TransStarUpType
{
    TransStore = 1,//变身商店信息
    TransStarUp,//变身材料信息
    TransStarUpInfo,//变身升星后详细信息
}

public enum BadgeOpenType
{
    ImprovedMulti = 1,//强化徽章（多个）
    Equip,//装备徽章（消耗徽章）
    UnEquip,//卸下徽章（消耗铜钱）
    SelecteOne,//选择徽章
}

public enum BadgeType
{
    /// <summary>
    /// Exp takes 3 implicitly. Attack | Defend is also 3 and All is 4, so these are plain codes,
    /// not bit flags.
    /// </summary>
    Attack = 1,
    Defend = 2,
    Exp,
    All = 4,
}

public enum AlertType
{
    OK = 0,
    OK_CANCEL = 1,
    OK_CANCEL_SHOWITEM = 2,
    AGREE_REJECT = 3,
    PAY_CANCEL = 4,
	UNFRIEND = 5,//解除好友关系
    RETRY_OK = 6,//重试+确认
};

public enum Enum_PassType
{
    UnFullStarPass = 0,//未满星通关
    FullStarPass = 1,//满星通关
}

public enum ActionTypeEnum
{
    AnimFadeIn  = 0,	// 动画渐变到
    AnimFadeOut = 1,	// 动画渐变自
    ObjectMove  = 2,	// 物体移动
    ObjectTurn  = 3,	// 物体旋转
    ObjectCreate= 4,	// 创造物体
    ObjectDelete= 5,	// 删除物体:buffer或者div
    FloatNumber = 6,		// 浮动数字
    DamageBranch= 7,		// 伤害分支
    DeathBranch = 8,   		// 死亡分支
    ShowHP      = 9,		// 单位血量改变
    HeroIdle    = 10,		// 英雄待机     
    Empty       = 11,		// 空白动作类型
    Other       = 12,		// 其他动作类型
    UserAction  = 13,		// 用户定义模型动作
    CameraAction= 14,		// 相机自定义动作
    CameraHideAction= 15,		// 相机自定义动作
    SceneShow   = 16,		// 场景渐变


    CallHero = 17,		// 召唤英雄

    SkillBreak = 18,		// 技能打断
}


public enum DamageTypeEnum
{
    /// <summary>
    /// Each Back_ code is its plain code plus 10, for example Back_DamageN 11 mirrors DamageN 1.
    /// </summary>
    Miss      = 0,
    DamageN   = 1,
    DamageC   = 2,
    HealingN  = 3,
    HealingC  = 4,
    Back_Miss = 10,
    Back_DamageN = 11,
    Back_DamageC = 12,
    Hit_Separate = 0x40,// a HitState bit, the one that SkillHitType leaves free
}

/// <summary>
/// Codes are grouped by range: 0 to 22 damage, 100 to 106 buffs, 200 to 219 triggers, 300 battle
/// end, and the description-only kinds count up from 301 to DelayHp at 310. PhysicalEnhance,
/// MagicalEnhance, RondomActiveSkill202 and EFFECT_TYPE_TRIGGER_SHIELD alias earlier values, so a
/// switch cannot hold cases for both an alias and its original, and ToString may return either
/// name.
/// </summary>
public enum EffectType
{
    // 伤害类
    EFFECT_TYPE_PHYSICATTACK = 0,//物理攻击
    PhysicalEnhance = EFFECT_TYPE_PHYSICATTACK,
    EFFECT_TYPE_MAGICATTACK = 1,//魔法攻击
    MagicalEnhance = EFFECT_TYPE_MAGICATTACK,
    EFFECT_TYPE_NORMALATTACK = 2,//普通攻击
    EFFECT_TYPE_CURE = 3,//治疗
    EFFECT_TYPE_SUMMONS = 4,//召唤
    EFFECT_TYPE_REVIVE = 5,//复活
    EFFECT_TYPE_BLINK = 6,//闪烁
    EFFECT_TYPE_BOMB = 7,//爆破
    EFFECT_TYPE_DEAD = 8,// 死亡
    EFFECT_TYPE_GETSP = 9,//获得SP
    EFFECT_TYPE_GETBLOOD = 10,// 生命汲取
    EFFECT_TYPE_RUNAWAY = 11,// 逃跑
    EFFECT_TYPE_ARTHAS = 12,// 阿尔萨斯之怒
    EFFECT_TYPE_TYRAEL = 13,// 泰瑞尔法力
    EFFECT_TYPE_PHYSICSHARE = 14,// 物理注入，各减10%血，傲慢变形形态2
    EFFECT_TYPE_MAGICSHARE = 15,// 魔法注入，各减10魔法，抑郁爆炸形态4
    EFFECT_TYPE_TIMEBOMB = 16,// 计时炸弹，5s内受到XPS伤害会爆炸，降低处于场上的所有单位的任意多种属性，从而增加正（exp）或反（tyrael)buff的BD时间
    EFFECT_TYPE_CLEARDEBUFF= 17,//清除对象身上所有负面状态，负面状态即名称前面带“--”的buff
    EFFECT_TYPE_TRANSIT     = 18,//转移
    EFFECT_TYPE_SPLIT       = 19,//分身
    EFFECT_TYPE_SWITCH      = 20,//对象交换
    EFFECT_TYPE_CRAZY      = 21,//修改目标普工伤害
    EFFECT_TYPE_COPYLEVEL   = 22,//复制目标等级
    // 增益类
    EFFECT_TYPE_PROPERTY = 100,// Buff属性
    EFFECT_TYPE_STATE = 101,// Buff状态
    EFFECT_TYPE_IMMUNE = 102,// 免疫
    EFFECT_TYPE_CHANGEMODEL = 103,// 变模型
    EFFECT_TYPE_PROPERTY_EX = 104,// Buff属性扩展
    EFFECT_TYPE_IDENTITY = 106,// 105 is EffectTypeEnum.NOCRIT_TO_CRIT

    // 触发类
    EFFECT_TYPE_TRIGGER_HP = 200,// 生命值触发
    EFFECT_TYPE_TRIGGER_FIGHTBACK = 201,// 反击触发
    EFFECT_TYPE_TRIGGER_FOLLOWBACK = 202,// 反击触发
    RondomActiveSkill202 = EFFECT_TYPE_TRIGGER_FOLLOWBACK,
    EFFECT_TYPE_TRIGGER_KILL_SKILL = 203,// 击杀技能
    EFFECT_TYPE_TRIGGER_ALIVE_SKILL = 204,// 存活技能
    EFFECT_TYPE_TRIGGER_HP_SKILL = 205,// 生命值技能
    EFFECT_TYPE_TRIGGER_GETBLOOD = 206,// 生命汲取
    EFFECT_TYPE_TRIGGER_SHOW_START = 207,// 战斗出场事件
    EFFECT_TYPE_TRIGGER_SHIELD = EFFECT_TYPE_TRIGGER_SHOW_START,// 护盾 【与 战斗出场事件 共用值】
    EFFECT_TYPE_TRIGGER_REVIVE = 208,// 死亡复活
    EFFECT_TYPE_TRIGGER_REFLECT = 209,// 伤害反射
    EFFECT_TYPE_TRIGGER_EXTRASTATE = 210,// 额外状态
    EFFECT_TYPE_TRIGGER_CHANGE_DURATION = 211,// 修改Buff持续时间|消除BUFF
    EFFECT_TYPE_TRIGGER_SPECIFIC_SKILL = 212,// 技能Buff【冰弹带冻结】
    EFFECT_TYPE_TRIGGER_DAMAGE_BUFF = 213,// 添加技能伤害【受到XXBUFF时，概率触发常量伤害】
    EFFECT_TYPE_TRIGGER_PROPERTY = 214,
    EFFECT_TYPE_TRIGGER_TURN = 215,
    EFFECT_TYPE_TRIGGER_DAMAGE = 216,
    EFFECT_TYPE_TRIGGER_SKILL = 217,
    EFFECT_TYPE_TRIGGER_EP = 218,
    EFFECT_TYPE_TRIGGER_HEAL = 219,
    EFFECT_TYPE_TRIGGER_SHOW_END = 300,// 战斗结束事件
    // Kinds that only the skill descriptions name.
    PhysicalEnhanceAll = 301,
    MagicalEnhanceAll,
    HPPercent,
    SpecialPower,
    TeamAttrEnhance,
    TeamAttrEnhance2,
    RandomTeamPhyAndMagEnhance,
    DeBuffOnDamage,
    ScorpionCardChilie,
    DelayHp,
}

public enum Story_BeinJumpType
{
    First = 0, //开场动画之前
    Skip, //开场动画之后
}

public enum Enum_RentHeroType
{
    RentOver = 0,//租用结束
    RentChallenge,//租用挑战
}

public enum MotiveType
{
    /// <summary>
    /// The values are 0, 1 and 2 in declaration order.
    /// </summary>
    空飞,
    一个抛物线飞,
    两个抛物线飞
}

public enum GoMailBoxUIType
{
    MainUI = 0,
    PlayerInfoUI = 1,
    PlunderUI = 2,
}

public enum ComboUIType
{
    Backpack = 0,
    Choice = 1,
}

public enum HeroChangeCourse
{
    HeroEquipment1,
    HeroEquipment2,
    HeroEquipment3,
    InBattle,
}

public enum RpcCallBackType
{
    Thread=0,
    Main=1,
}
public enum TipType{
    OnlyOne = 1,
    Multiple,
}

public enum BACKPACK_FROM_UI
{
    NONE = 0,
    EQUIP_GEM = 1,
    EQUIP_GEM_COMBINE = 2,
    SELL_ITEM = 3,
    USE_STR_POTION = 4,
    OPEN_BOX = 5,
}

public enum DialogShowType
{
    Click = 0,
    TimeOut = 1,
}

public enum FormationType
{
    RobAtt = 0,
    RobDef = 1,
    ArenaAttack = 2,
    HeroFormation = 3,
    ArenaDef = 4,
    WorldBoss = 5,
    Expedition = 6,
}

public enum Gender
{
    /// <summary>
    /// UNKNOW is 0, the value of an unassigned Gender.
    /// </summary>
    UNKNOW = 0,
    MALE = 1,
    FEMALE = 2,
}

#region 联盟相关

public enum GuildIdentity
{
    /// <summary>
    /// Member and Elite take 2 and 3 implicitly after ChairMan 1, so 0 matches no identity.
    /// </summary>
    ChairMan = 1,
    Member,
    Elite,
}

public enum GuildWarState
{
    FirstOpen = 0,
    Apply = 1,
    PrepareForWar = 2,
    WarTime = 3,
    War = 4,
    Failed = 5,
}

#endregion
