/*
 * Plain data holders for battle setup: BattleRecord groups the members, both sides' combo skill
 * IDs and enemy loot, while VirtualMember and BattleMember each describe one hero with equipment,
 * skills, badges, pet and bonus stats. None of these classes has logic beyond field defaults and
 * the WeaponStar getter. Battle_HerosMgr only exposes a scene list of hero transforms.
 */
using System.Collections.Generic;
using UnityEngine;
public class BattleRecord
{
    public BattleMember[] Members;
    public List<int> HeroComboSkillList = new List<int>();
    public List<int> EnemyComboSkillList = new List<int>();
    /// <summary>
    /// k:{"BadgeId,Star,Rare,PropertyNum,SecondaryPropertyNum,Position"} v:{1阶属性List{Type,Value},2阶属性List{Type,Value}}
    /// </summary>
    public Dictionary<string, List<List<int>>> EnemyLoots = new Dictionary<string, List<List<int>>>();
}

public class VirtualMember
{
    public int ComboSkillID;
    public int[] EquipID;
    public int[] EquipLv;
    public int Extar_AntiCritPoint;
    public int Extar_Armor;
    public int Extar_AtkPoint;
    public int Extar_CritPoint;
    public int Extar_DodgePoint;
    public int Extar_HP;
    public int Extar_HitPoint;
    public int Extar_MagicAtkPoint;
    public int Extar_MagicResistance;
    public int[] FoodState;
    public int[] GemID;
    public int HeroID;
    public int HeroLv;
    public int HeroRare;
    public int HeroStarLv;
    public int Position;
    public int[] SealID;
    public int[] SealLv;
    public int[] SkillLv;
    public int StarBoardPoint;
    public int PetID;    
    public int PetLv;    
    public int PetStar;  
    public int PetSkill1;
    public int PetSkillLv1;
    public int PetSkill2;
    public int PetSkillLv2;
}

public class BattleMember
{
    public const int PetNum = 3;
    public const int TagNum = 5;
    /// <summary>
    /// Starts empty rather than null, so WeaponStar returns -1 until at least six equipment slots
    /// are filled.
    /// </summary>
    public NTM_Equipment[] Equips = new NTM_Equipment[0];
    public int RoleID;
    public int Index;
    public int Level;
    public int Star;
    public int Skill0;
    public int Skill1;
    public int Skill2;
    public int Skill3;
    public int Skill4;
    public int Skill5;
    public int Skill6;
    public int Skill7;
    /// <summary>
    /// The six SkillA and SkillB levels default to 1, unlike Skill0 to Skill7, which default to 0.
    /// </summary>
    public int SkillA0 = 1;
    public int SkillA1 = 1;
    public int SkillA2 = 1;
    public int SkillB0 = 1;
    public int SkillB1 = 1;
    public int SkillB2 = 1;
    public int[] FoodInfos = new int[6];
    public int FoodRare;
    public int SkillBadge;
    public int SkillBadgeStar;
    public int SkillBadgeRare;
    /// <summary>
    /// The outer array has three slots whose inner arrays stay null until assigned, so readers must
    /// check each row.
    /// </summary>
    public NTM_Badge[][] PropertyBadges = new NTM_Badge[3][];
    /// <summary>
    /// k:badgeid, v:星位list
    /// </summary>
    public Dictionary<int, List<int>> Tags = new Dictionary<int, List<int>>();
    public Dictionary<int, int> TagStar = new Dictionary<int, int>();
    public int Extar_AntiCritPoint = 0;
    public int Extar_Armor = 0;
    public int Extar_AtkPoint = 0;
    public int Extar_CritPoint = 0;
    public int Extar_DodgePoint = 0;
    public int Extar_HP = 0;
    public int Extar_HitPoint = 0;
    public int Extar_MagicAtkPoint = 0;
    public int Extar_MagicResistance = 0;
    public HashSet<int> Combines = new HashSet<int>();
    public int ActiveStar;
    public int HP;
    public int SP;
    public int Leader = 0;
    public int LeaderLv = 0;
    public int SuperClass = 0;
    public int Flag = 0;
    public bool Recommand = false;
    //Guild
    public Dictionary<int, int> GuildSkillLv = null;
    public int BossMajorLv = 0;
    public bool bCheat = false;

    /// <summary>
    /// Reads slot 5 of Equips and returns -1 when Equips is null, shorter than six, or that slot is
    /// empty. Example: a five-element array gives -1, and a six-element array whose last item has
    /// Star 3 gives 3.
    /// </summary>
    public int WeaponStar { get { return Equips == null || Equips.Length < 6 || Equips[5] == null ? -1 : Equips[5].Star; } }
}

public class Battle_HerosMgr : MonoBehaviour
{
    /// <summary>
    /// Read by BattleTest_DispManager.Awake into s_HerosInit, which Start then indexes 0 to 11, so
    /// the list needs at least twelve entries (nulls allowed).
    /// </summary>
    public List<Transform> Heros;
}
