/*
 * Holds one hero's row as public fields, plus read-only properties that unpack two packed arrays
 * with fallbacks. WeaponModel packs a look id in slot 0 and a display Z in slot 1; BornEquip packs
 * six equipment ids in slots 0 to 5. Each property returns -1, or 0 for the Z, when its array is
 * null, and otherwise reads its fixed slot, so a non-null array shorter than that slot makes the
 * getter throw. Several fields start at -1 or other non-zero defaults instead of 0.
 */
using UnityEngine;
#region Table
public class tbl_HeroInfo
{
	//武器动作号 (28)
	public int NAtk0 = -1;	
	/// <summary>
	/// NAtk0, NAtk1, NAtk2, Action and LeaderAura start at -1 and keep that value until something
	/// assigns them.
	/// </summary>
	public int NAtk1 = -1;
	public int NAtk2 = -1;
	public int Action = -1;
	/// <summary>
	/// Built with eight null inner arrays; each slot must be assigned before it is indexed, and its
	/// length of eight matches SkillCount.
	/// </summary>
	public int[][] Skill = new int[8][];
	public int LeaderAura = -1;
	/// <summary>
	/// Starts at 100 when nothing assigns it.
	/// </summary>
	public float HeroPreview_Z = 100f;
	
	/// <summary>
	/// Returns the constant 8 rather than Skill.Length, so giving Skill another length would leave
	/// the two out of step.
	/// </summary>
	public int SkillCount
	{
		get{ return 8;}
	}
	
	/// <summary>
	/// Example: WeaponModel {2051, 3} gives WeaponLookID 2051 and WeaponDispZ 3; a null WeaponModel
	/// gives -1 and 0.
	/// </summary>
	public int WeaponLookID
	{
		get{ return WeaponModel == null ? -1 : WeaponModel[0];}
	}
	
	public int WeaponDispZ
	{
		get{ return WeaponModel == null ? 0 : WeaponModel[1];}
	}
	
	/// <summary>
	/// Example: BornEquip {11, 12, 13, 14, 15, 16} gives BornHelmet 11 through BornWeapon 16; a
	/// five-entry array still serves the first five getters, but BornWeapon then throws.
	/// </summary>
	public int BornHelmet
	{
		get{ return BornEquip == null ? -1 : BornEquip[0];}
	}
	
	public int BornArmor
	{
		get{ return BornEquip == null ? -1 : BornEquip[1];}
	}
	
	public int BornRing
	{
		get{ return BornEquip == null ? -1 : BornEquip[2];}
	}
	
	public int BornBoot
	{
		get{ return BornEquip == null ? -1 : BornEquip[3];}
	}
	
	public int BornNecklace
	{
		get{ return BornEquip == null ? -1 : BornEquip[4];}
	}
	
	public int BornWeapon
	{
		get{ return BornEquip == null ? -1 : BornEquip[5];}
	}
	
    public int ID;
    //角色名称
    public string Name;
    //角色称号
    public string Nickname;
    //英雄职业
    public int Class;
    //转职阶取值1-5
    public int Job;
    public int Tier;
    //英雄资源ID 0024
    public int LookID;
    //英雄初等级
    public int Level;
    //英雄初始技能0(38)
    public int[] Skill0;
    //英雄初始技能1(38)
    public int[] Skill1;
    //英雄初始技能2(38)
    public int[] Skill2;
    //英雄初始技能3(38)
    public int[] Skill3;
    //英雄初始技能3(38)
    public int[] Skill3B;
    //英雄初始技能4(38)
    public int[] Skill4;
    //英雄初始技能5(38)
    public int[] Skill5;
    //英雄初始技能6(38)
    public int[] Skill6;
    public int[] Skill7;
    //初始装备
    public int[] BornEquip;
    //现在空着 出战效果 
    public string Effect;
    //站立效果
    public string Effect2;
    //人马英雄？飞行设定
    public int Flight;
    //被动天赋
    public int Identity;
    //代表哪几个奥义书(39~43)
    public int[] UpanishadsID;
    //英雄标签
    public int[] Tag;
    //技能等级上限
    public int[] SkillMax;
    public int[] SkillMax2;
    //下一个英雄ID
    public int[] Change;
    //英雄战斗位置
    public float[] HeroPosition;
    //英雄战斗朝向
    public float[] HeroRotation;
	//英雄的动作组数量
	public int[] ActionCycle;
	//英雄的动作
	public string[] ActionList;
	//3D卡牌UI表演时的动作（39）
	public string Action_3DCard;
	//所占格子
    public float Scale;
    public float[] Position;
    public float[] Rotation;

    //英雄黄昏世界的位置
    public float[] Scale2;
    public float[] Position2;
    public float[] Rotation2;

	public int handbook;
    public int InitStar;
    public string Signature;
    public int SpiritID;
    //描述
    public string Description;
    //英雄潜能ID
    public int Potential;
	//英雄铭号
	public int Title;
	//英雄铭号UI
    public string TitleUI;
    public int Gender;
    public int TransNum;
    public int[] SkillOpen;
    public int[] ComboSkill1;
    public int[] ComboSkill2;
    public int[] ComboSkill3;
    public int[] ComboSkill4;
    public int[] ComboSkill5;
    public int[] WeaponModel;
    public int[] State;



    //英雄的基础属性 0054
    public int BaseATK;
    public int BaseDEF;
    public int BaseHP;
    public int BaseSPD;
    //各品质对应的属性倍率 0058
    public float[] QualityATK;
    public float[] QualityDEF;
    public float[] QualityHP;
    public float[] QualitySPD;
    //0062
    //成长空间
    public float RatioATK;
    public float RatioDEF;
    public float RatioHP;
    public float RatioSPD;
    //各星级对应的属性倍率 0066
    public float[] StarIncATK;
    public float[] StarIncDEF;
    public float[] StarIncHP;
    public float[] StarIncSPD;




    public int AntiCrit;
    public int Block;
    public int BlockParam;
    public int Break;
    public int Crit;
    public int CritPow;
    public int DamageDown;
    public int DamageUP;
    public int ComboDamage;
    public int BlockPow;

    public int LvIncATK;
    public int LvIncDEF;
    public int LvIncHP;
    public int LvIncRageHP;
    public int LvIncSPD;
	
	//带潜能的战斗属性 0075
	public int ATK;
	public int DEF;
	public int SPD;
	public float HP;
	
	public float AtkPoint;
	public float MagicAtkPoint;
	public float Armor;
	public float MagicResistance;
	public float HitPoint;
	public float DodgePoint;
	public float CritPoint;	
	public float AntiCritPoint;
	public float Speed;
	
	
    public int EveryHP;
	
	//劇情技能 0085
    public int[] SkillA0;
    public int[] SkillA1;
    public int[] SkillA2;//剧情技能3

    public int[] SkillB0;//奈落王 剧情预警技能1
    public int[] SkillB1;//奈落王 剧情预警技能2
    public int[] SkillB2;//奈落王 剧情预警技能3

    //推圖boss之特別旋轉角度 採用守護者ID 0 0 0
    public float[] BossRotation;
	//公會boss的特效 採用sp(可能會填1-6個)
	//poison nova ice heal hate toxic
	public string[] GuildBoss_Effect;
	
	//角色绑定设定 -1永不绑定 0非绑定 1绑定
	public string[] Bind;
	
	//维京主题世界地图英雄紫玉带旋转角度
	public float RotationWB;
	
	public int RageHP;
	//排行榜屏蔽英雄 -1无屏蔽,1屏蔽
	//对应英雄表里ID
	public int Unlock;
	//0094 进化时的等级 1-5
	public int[] MaxLv;
	
	public int[] RareUpLvLimit;
	
	//换装用lookID 可以修改这个id达到换装效果 必须与lookID同级
	public int[] LookIDs;
}
#endregion
