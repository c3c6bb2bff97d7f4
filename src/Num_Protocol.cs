/*
 * Declares the plain data classes that carry the protocol payloads. Most classes are public fields
 * only, and nested types such as NTM_ItemChange, NTM_LineUp and NTM_Pet are shared by many of
 * them. The few members with logic derive views from that data rather than storing it.
 * NTM_LineUp.SkillBadge and WeaponStar read fixed slots of its arrays, and the TeamList and
 * TeamPetList getters turn a target info's lineup and pets into fresh PELVATIA_OtherPlayerHeroInfo
 * and PELVATIA_OtherPlayerPetInfo lists, whose WeaponStar reaches back into the NTM_LineUp they
 * came from. NTM_MedalData unpacks one integer into per-medal slot flags and star levels in its
 * constructor, and nested arrays and objects are held by reference throughout.
 */
using System.Collections.Generic;

/// <summary>
/// Pairs a spell ID with one entry in Self and any number of entries in Targets; nothing ties Self
/// to the Targets list, so the same target may appear in both.
/// </summary>
public class NTM_BattleSpell
{
    public int ID;  

    public List<NTM_BattleTarget> Targets;

    public NTM_BattleTarget Self;
}

/// <summary>
/// Index picks the unit this entry concerns; DeltaHP is carried next to CurHP and CurSP, and
/// nothing here checks that CurHP agrees with DeltaHP.
/// </summary>
public class NTM_TriggerNode
{
    public int Index;  
    
    public int DeltaHP;  
    
    public int CurHP;  
    
    public int CurSP;  
    
    public int EffectID;  
}

/// <summary>
/// CasterIdx and OwnerIdx are separate indexes, so one entry can name two different units or the
/// same unit twice.
/// </summary>
public class NTM_BuffNode
{
    public int CasterIdx;  
    
    public int SkillID;  
    
    public int EffectID;  
    
    public int OwnerIdx;  
}

/// <summary>
/// All five fields are strings that this class neither parses nor checks, unlike the numeric fields
/// of the other records here.
/// </summary>
public class NTM_PurchaseData
{
    public string purchaseToken;  
    
    public string packageName;  
    
    public string productId;  
    
    public string orderId;  
    
    public string developerPayload;
}
/// <summary> // buy_pvp_times
/// 購買 PvP 次數回應訊息
/// 訊息 ID: 0x0051
/// </summary>
public class PELVATIA_BuyPVPTimes
{
    public int rt;                            
    public string err;                            
    public NTM_ItemChange ItemChange;           
    public int CurPvPPower;                     
}

/// <summary> // pvp_battle_result
/// PvP 戦闘結果回應訊息
/// 訊息 ID: 0x0053
/// </summary>
public class PELVATIA_PvpBattleResult
{
    public int rt;                        
    public string err;                        
    public int Rank;                      
    public int TopRank;                   
    public long PvPCD;                         
    public int ArenaPoint;                
    public NTM_ItemChange ItemChange;       
    public NTM_PvpBattleResult replay;      
}
/// <summary> // make_property_badge
/// 製作屬性徽章回應訊息
/// 訊息 ID: 0x0204
/// </summary>
public class PELVATIA_MakePropertyBadge
{
    public int rt;                        
    public string err;                        
    /// <summary>
    /// Jagged, so each inner array can have its own length; PELVATIA_GoldOneKeyStoneItem.Results
    /// has the same shape.
    /// </summary>
    public int[][] lotteryresult;             
    public NTM_ItemChange ItemChange;       
    public int NextBodgeNPC;              
    public int[] npclist;                 
}

/// <summary> // equip_badge
/// 裝備徽章回應訊息
/// 訊息 ID: 0x0206
/// </summary>
public class PELVATIA_EquipBadge
{
    public int rt;                        
    public string err;                        
    public NTM_ItemChange ItemChange;       
}

/// <summary> // recharge
/// 儲值回應訊息
/// 訊息 ID: 0x00A4
/// </summary>
public class PELVATIA_Recharge
{
    public int rt;                        
    public string err;                        
    public NTM_ItemChange ItemChange;       
    public int TotalRecharge;             
    public int Viplv;                     
    /// <summary>
    /// Held as long while the other counters in this class are int, so it can carry values above
    /// the int range.
    /// </summary>
    public long FlagValueEx;                   
    public int SignRechargeTimes;         
    public int Sum;                       
}
/// <summary> // pet_info
/// 夥伴資訊回應訊息
/// 訊息 ID: 0x00B1
/// </summary>
public class PELVATIA_PetInfo
{
    public int rt;                        
    public string err;                        
    public NTM_ItemChange ItemChange;       
    public long LimitTime;                     
    public int[] Skill;                   
    public int PetQueueSize;             // 夥伴隊列數量
}
/// <summary>
/// Flat form of a target's team: one lineup array, a single Leader and one TagStar dictionary.
/// PELVATIA_RobTargetInfo and PELVATIA_DefTargetInfo carry the grouped form, and the TeamList and
/// TeamPetList getters of PELVATIA_FriendPlayerInfo and PELVATIA_ArenaPlayerInfo read lineup and
/// Pets from this type.
/// </summary>
public class PELVATIA_TargetInfo
{
    public int rt;                                                                      
    public string err;                                                                      
    public NTM_LineUp[] lineup;                                                         
    public NTM_Pet[] Pets;                                                              
    public int ActiveStar;                                                          
    public int Leader;          
    /// <summary>
    /// Keyed by string, so lookups need the key text exactly as stored; a missing key makes the
    /// indexer throw KeyNotFoundException.
    /// </summary>
    public Dictionary<string, int> Tags;                                               
    public Dictionary<string, int> TagStar;                                            
    public int[] CombineSet;
}
/// <summary>
/// Grouped variant without TagStar; PELVATIA_GetRobGoldTargetInfo.TeamList reads only the first
/// group, lineup[0], from it.
/// </summary>
public class PELVATIA_RobTargetInfo
{
    public int rt;                                                                      
    public string err;                                                                      
    public NTM_LineUp[][] lineup;                                                         
    public NTM_Pet[] Pets;                                                              
    public int ActiveStar;                                                          
    /// <summary>
    /// Holds one leader per lineup group, unlike the single Leader field in PELVATIA_TargetInfo.
    /// </summary>
    public int[] Leader;              
    public Dictionary<string, int> Tags;     
}
/// <summary>
/// Same grouped layout as PELVATIA_RobTargetInfo with TagStar added as one dictionary per array
/// entry; it is the defender type in PELVATIA_RobGoldAttack and PELVATIA_MailPlunderParamInfo.
/// </summary>
public class PELVATIA_DefTargetInfo
{
    public int rt;
    public string err;
    /// <summary>
    /// Grouped like PELVATIA_RobTargetInfo.lineup: the outer index selects the group and the inner index
    /// selects the slot.
    /// </summary>
    public NTM_LineUp[][] lineup;
    public NTM_Pet[] Pets;
    public int ActiveStar;
    public int[] Leader;
    public Dictionary<string, int> Tags;
    /// <summary>
    /// An array of dictionaries, unlike the single TagStar dictionary of PELVATIA_TargetInfo, so
    /// code moving between the two shapes must pick an index first.
    /// </summary>
    public Dictionary<string, int>[] TagStar;
}
/// <summary>
/// One hero slot as carried in lineups; besides raw fields it exposes SkillBadge and WeaponStar,
/// which read fixed positions in Badge and Equips and fall back to 0 when the data is missing.
/// </summary>
public class NTM_LineUp
{
    public int index;                     
    public int id;                        
    public int level;                     
    public int exp;                       
    /// <summary>
    /// Equips holds full equipment objects and Equipids holds plain IDs; the two arrays are kept
    /// apart and WeaponStar reads only Equips.
    /// </summary>
    public NTM_Equipment[] Equips;          
    /// <summary>
    /// Separate from the SkillBadge property below despite the similar name: that property reads
    /// Badge[0][0] and never this object.
    /// </summary>
    public NTM_ComboSkill skillBadge;       
    public int[] Equipids;                
    public int Food;                      
    public int Rare;                      
    public int Star;                      
    public int[] SkillLevel;              
    /// <summary>
    /// Jagged; within this class only Badge[0][0] is read, by SkillBadge.
    /// </summary>
    public int[][] Badge;                 
    public int Quality;                   
    public string SkillName;              
    public string SkillNameEx;            
    public int SuperClass;                
    public long DeadCD;                        
    /// <summary>
    /// Starts as three null rows, so Badges.Length is 3 at once but each Badges[i] must be assigned
    /// before its elements are used.
    /// </summary>
    public NTM_Badge[][] Badges = new NTM_Badge[3][];
    public int HP;                        
    public int SP;
    public int Flag;

    /// <summary>
    /// Returns Badge[0][0] or 0, testing each level of the jagged array in order so no null or
    /// index access fails: Badge null, Badge empty, first row null, first row empty. A stored 0
    /// also returns 0, so 0 covers both missing data and a zero value. Example: Badge = {{7, 2}}
    /// gives 7, while Badge = {new int[0]} gives 0.
    /// </summary>
    public int SkillBadge
    {
        get
        {
            if (Badge == null || Badge.Length == 0 || Badge[0] == null || Badge[0].Length == 0 || Badge[0][0] == 0)
            {
                return 0;
            }
            return Badge[0][0];
        }
    }

    /// <summary>
    /// Reads the Star of the sixth entry of Equips, index 5. A null array, fewer than six entries
    /// or a null sixth entry all give 0, so an array of length 5 yields 0 instead of an index
    /// error.
    /// </summary>
    public int WeaponStar
    {
        get
        {
            if (Equips == null || Equips.Length < 6 || Equips[5] == null)
            {
                return 0;
            }
            return Equips[5].Star;
        }
    }
}
public class NTM_LineUpEquips
{
    public int index;                     
    public int id;                        
    public int level;                     
    public int exp;                       
    public int Star;                      
    public int EquipedIndex;              
    public int crtiprot;                  
}
/// <summary>
/// Holds paired int values (Base1/Base2, LvInc1/LvInc2, StarInc1/StarInc2) and four float ratios;
/// it declares both type and Type, which C# keeps as two distinct fields because names are
/// case-sensitive.
/// </summary>
public class NTM_Def2
{
    public int type;                      
    public int ID;                        
    public int Base1;                     
    public int Base2;                     
    public int Class;
    public int[] EvoCost;                 
    public int EvoResult;                 
    public int LookID;                    
    public int LvInc1;                    
    public int LvInc2;                    
    public int LvLimit;                   
    public int Property1;                 
    public int Property2;                 
    public int Rare;                      
    public int StarInc1;                  
    public int StarInc2;                  
    public int Type;                      
    public int PotentialPerLevel;         
    public float PotentialRatio1;               
    public float PotentialRatio2;               
    public float PotentialRatio3;               
    public float PotentialRatio4;               
    public int Property3;                 
    public int Property4;
}
/// <summary> // def // 對象: definition
/// 定義數據
/// 用於存儲對象的定義數據
/// </summary>
public class NTM_Def
{
    public int type;                      
    public int ID;                        
    public int BaseAgi;                   
    public int BaseInt;                   
    public int BaseSpd;                   
    public int BaseStr;                   
    public int BaseVit;                   
    public int Class;
    public int Job;
    /// <summary>
    /// CoolDown, TurnLimit and Weight each come as four fields numbered 0 to 3, NAtk as three and
    /// the Skill arrays as six; the class does not link these numbered sets to one another.
    /// </summary>
    public int CoolDown0;                                
    public int CoolDown1;                                
    public int CoolDown2;                                
    public int CoolDown3;                                
    public float LvIncAgi;                      
    public float LvIncInt;                      
    public float LvIncSpd;                      
    public float LvIncStr;                      
    public float LvIncVit;                      
    public int NAtk0;                     
    public int NAtk1;                     
    public int NAtk2;  
    public int[] Skill0;                
    public int[] Skill1;                
    public int[] Skill2;                
    public int[] Skill3;                
    public int[] Skill4;                
    public int[] Skill5;                
    /// <summary>
    /// Jagged array declared beside Skill0 to Skill5; the class fills neither from the other, so
    /// the two can disagree.
    /// </summary>
    public int[][] Skill;  
    public float StarIncAgi;                    
    public float StarIncInt;                    
    public float StarIncSpd;                    
    public float StarIncStr;                    
    public float StarIncVit;                    
    public int[] TalentSkill;            
    public int Tier;                      
    public int TurnLimit0;                
    public int TurnLimit1;                
    public int TurnLimit2;                
    public int TurnLimit3;                
    public int Weight0;                   
    public int Weight1;                   
    public int Weight2;                   
    public int Weight3;                  
    public int SpiritID;
    public int BornWeapon;
    public int TransNum; // 剩余变身次数
    public int LeaderAura; //队长光环

    public int Flight; //是否飞行单位

    public int[] SkillOpen; // 各技能解锁信息
}
public class PELVATIA_MyFriendListInfo
{
    public int rt;                                          
    public string err;                                          
    public PELVATIA_FriendInfo[] Friends;                        
    public int[] GiftList;                                  // pve好友赠送蜂蜜奶
    /// <summary>
    /// Both KK arrays start as empty arrays, so their Length is 0 until something assigns them,
    /// whereas GiftList has no initializer and starts null.
    /// </summary>
    public int[] KKGiftList = new int[0];                   // kuku好友赠送泡芙
    public int KKGiftCount;                                 // 今日可领取的好友泡芙数量
    public int[] KKApplyList = new int[0];                  // kuku
    public int KKTdInviteNum;                               // kuku好友（通天窗）邀请数量
    public int KKInviteNum;                                 // kuku好友（切磋）邀请数量
    public int GiftCount;                                   // 好友赠送蜂蜜奶数量
    public int ApplyCount;
}
public class PELVATIA_AddFriendListInfo
{
    public int rt;                                          
    public string err;                                          
    public PELVATIA_FriendInfo[] RecommandFriends;     
}
public class PELVATIA_FriendApplyListInfo
{
    public int rt;                                          
    public string err;                                          
    public PELVATIA_FriendInfo[] ApplyList;        
    public PELVATIA_FriendInfo[] RejectList;
}
public class PELVATIA_SearchFriendInfo
{
    public int rt;                                          
    public string err;                                          
    public PELVATIA_FriendInfo Friend;
}
/// <summary>
/// Shared record used by the friend list, recommendation, apply, reject and search messages above;
/// isRefused is an int rather than a bool.
/// </summary>
public class PELVATIA_FriendInfo
{
    public int id;                                          
    public string Name;                                         
    public int Leader;                                      
    public int Lv;                                          
    public int LeaderLv;
    public int Rare;
    public int Star;
    public int Viplv;
    public int FightPoint;
    public int isRefused;
    public long EntrustTime;
    public int ComboSkill;
}
/// <summary> // mail_list
/// 郵件列表回應訊息
/// 訊息 ID: 0x00A3
/// </summary>
public class PELVATIA_MailList
{
    public int rt;                        
    public string err;                        
    public PELVATIA_MailInfo[] Mails;          
}
    
/// <summary> // 郵件信息
/// 郵件的詳細信息
/// 用於 mail_list 中的 Mails 字段
/// </summary>
public class PELVATIA_MailInfo
{
    public int Id;                        
    public long GetTime;                       
    public int MailType;                  
    public PELVATIA_MailItem[] item;          
    /// <summary>
    /// Held as int, so any nonzero value has to be treated as opened by callers that want a flag.
    /// </summary>
    public int bOpened;                   
    public string Content;                
    /// <summary>
    /// Declared as object, so its shape depends on MailType. The plunder mail form is described by
    /// PELVATIA_MailPlunderParamInfo.
    /// </summary>
    public object Param;                  
    public long Time;                          
    public int Result;                    
    public int Coin;                      
    public int Jade;                      
    public int Exploit;        
    public List<NTM_Deads> Deads; // 来源：引用 NTM_Deads（神造或者材料，都以id&rare方式存储）
}

/// <summary>
/// 罪人结构
/// </summary>
public class NTM_Deads
{
    public int ID;                //  罪人id
    public int Rare;              //  罪人的rare
}

/// <summary>
/// Name plus the same four outcome fields that PELVATIA_MailInfo carries directly.
/// </summary>
public class PELVATIA_MailPlunderContentInfo
{
    public string Name;                   
    public int Result;                    
    public int Coin;                      
    public int Jade;                      
    public int Exploit;                   
}
/// <summary>
/// The attacker is spread over parallel lists (AtkLineups, AtkLeaders, AtkHeros) while the defender
/// is one PELVATIA_DefTargetInfo; Pets, Tags and TagStar are arrays, like the grouped fields of
/// PELVATIA_DefTargetInfo.
/// </summary>
public class PELVATIA_MailPlunderParamInfo
{
    public List<int[]> AtkLineups;        
    public List<int> AtkLeaders;          
    public List<NTM_LineUp> AtkHeros;     
    /// <summary>
    /// Starts as an empty dictionary, unlike the other collections here which start null; indexing
    /// a missing key throws KeyNotFoundException, so TryGetValue is the form that tolerates absent
    /// heroes.
    /// </summary>
    public Dictionary<int, NTM_LineUp> AtkHeroMap = new Dictionary<int, NTM_LineUp>();
    public NTM_Pet[][] Pets;              
    public Dictionary<string, int>[] Tags;
    public Dictionary<string, int>[] TagStar;
    public List<SuperSkillNode> Supers;
    public int AtkStarPool;
    public PELVATIA_DefTargetInfo defender;      // 防守方阵容信息
    public string AtkName;                
    public long Time;                          
    public int Result;                    
    public int Coin;                      
    public int Jade;                      
    public int Exploit;                   
    public int id;                        
    /// <summary>
    /// Bare ints, unlike PELVATIA_MailInfo.Deads, whose NTM_Deads entries carry ID and Rare
    /// together.
    /// </summary>
    public List<int> Deads;              
    public int AtkLv;                     
    public int DefLv;                     
}
/// <summary> // chat
/// 聊天訊息回應訊息
/// 訊息 ID: 0x0131
/// </summary>
public class PELVATIA_ChatInfo
{
    public int rt;                        
    public string err;                        
    public NTM_ChatInfo[] chatcontent;      
    public NTM_ItemChange ItemChange;       
}
/// <summary> // get_chat
/// 獲取聊天訊息回應訊息
/// 訊息 ID: 0x0140
/// </summary>
public class PELVATIA_GetChat
{
    public int rt;                        
    public string err;                        
    public NTM_ChatInfo[] WorldChat;        
    public NTM_ChatInfo[] PrivateChat;      
    public NTM_ChatInfo[] GuildChat;        
}
    
/// <summary> // 聊天信息
/// 聊天信息結構體
/// </summary>
public class NTM_ChatInfo
{
    public string  Content;                       
    public string  Name;                          
    public long    Time;                          
    public int     Leader;                        
    public int     Viplv;                         
    public int     Id;                            
    public int     Lv;                            
    
    public int     TargetID;                      
    public int     TargetLv;                      
    public string  GuildName;                     
    public string  GuildIcon;                     
    public string  TargetName;                    
}
/// <summary> // gold_stone_info
/// 金石信息回應訊息
/// 訊息 ID: 0x0159
/// </summary>
public class PELVATIA_GoldStoneInfo
{
    public int rt;                        
    public string err;                        
    public int Coin;                      
    public int Count;                     
}
/// <summary> // gold_stone_item
/// 金石打造結果回應訊息
/// 訊息 ID: 0x015B
/// </summary>
public class PELVATIA_GoldStoneItem
{
    public int rt;                        
    public string err;                        
    public NTM_ItemChange ItemChange;       
    public int Crit;                      
    public int Count;                     
}
/// <summary> // gold_onekey_stone_item
/// 一鍵打造結果回應訊息
/// 訊息 ID: 0x015D
/// </summary>
public class PELVATIA_GoldOneKeyStoneItem
{
    public int rt;                        
    public string err;                        
    /// <summary>
    /// Results and Crits are separate arrays and the class does not enforce equal lengths, so check
    /// both before indexing them together.
    /// </summary>
    public int[][] Results;               
    public NTM_ItemChange ItemChange;       
    public int[] Crits;                   
    public int Count;                     
}
/// <summary>
/// Player profile whose TeamList and TeamPetList are computed from targetinfo on each read rather
/// than stored.
/// </summary>
public class PELVATIA_FriendPlayerInfo
{
    public int rt;                                         
    public int id;                                          
    public int Lv;                                          
    public int Viplv;                                       
    public int Leader;                                      
    public int Rare;                                                                     
    public int Exploit;                                     
    public string Title;                                         
    public string Guild;                                         
    public string Name;                                         
    public string GuildName;                                         
    public string GuildIcon;                                         
    public PELVATIA_TargetInfo targetinfo;      
    public int FightPoint;                                  
    /// <summary>
    /// Builds a new list on every read, one PELVATIA_OtherPlayerHeroInfo per lineup slot, copying
    /// id, Equipids, SkillBadge, Star and Rare and keeping the slot itself in HeroLineup. Returns
    /// null when lineup is null and an empty list when it is empty; targetinfo is dereferenced
    /// directly, so it must be set first. Example: lineup {A, null, B} gives three items, the
    /// middle one with id 0 and HeroLineup null.
    /// </summary>
    public List<PELVATIA_OtherPlayerHeroInfo> TeamList
    {
        get
        {
            List<PELVATIA_OtherPlayerHeroInfo> result = new List<PELVATIA_OtherPlayerHeroInfo>();
            if (targetinfo.lineup != null)
            {
                for (int i = 0; i < targetinfo.lineup.Length; i++)
                {
                    PELVATIA_OtherPlayerHeroInfo item = new PELVATIA_OtherPlayerHeroInfo();
                    if (targetinfo.lineup[i] != null)
                    {
                        // HeroLineup and Equipids share the lineup's objects rather than copies,
                        // so editing an element of item.Equipids changes the same array inside
                        // targetinfo.
                        item.HeroLineup = targetinfo.lineup[i];
                        item.id = targetinfo.lineup[i].id;
                        item.Equipids = targetinfo.lineup[i].Equipids;
                        item.Badge = targetinfo.lineup[i].SkillBadge;
                        item.Star = targetinfo.lineup[i].Star;
                        item.Rare = targetinfo.lineup[i].Rare;
                    }
                    // Added outside the null test so result[i] always matches lineup[i], even for
                    // empty slots.
                    result.Add(item);
                }

                return result;
            }
            return null;
        }
    }
    /// <summary>
    /// Same pattern for Pets: a fresh list on each read, one PELVATIA_OtherPlayerPetInfo per entry
    /// with only id copied, id 0 for null entries, and null when Pets is null.
    /// </summary>
    public List<PELVATIA_OtherPlayerPetInfo> TeamPetList
    {
        get
        {
            List<PELVATIA_OtherPlayerPetInfo> result = new List<PELVATIA_OtherPlayerPetInfo>();
            if (targetinfo.Pets != null)
            {
                for (int i = 0; i < targetinfo.Pets.Length; i++)
                {
                    PELVATIA_OtherPlayerPetInfo item = new PELVATIA_OtherPlayerPetInfo();
                    if (targetinfo.Pets[i] != null)
                    {
                        item.id = targetinfo.Pets[i].id;
                    }
                    result.Add(item);
                }

                return result;
            }
            return null;
        }
    }
}
/// <summary>
/// Carries the same targetinfo-based getters as PELVATIA_FriendPlayerInfo, with the differences
/// noted on TeamList.
/// </summary>
public class PELVATIA_ArenaPlayerInfo
{
    public int rt;                                          
    public int id;                                          
    public int Lv;                                          
    public int Viplv;                                       
    public int Leader;                                      
    public int Rare;                                        
    public string Title;                                         
    public string Name;                                         
    public string GuildName;                                         
    public string GuildIcon;                                         
    public int Rank;                                        
    public int Win;                                         
    public int Worship;                                     
    public int Exploit;                                     
    public PELVATIA_TargetInfo targetinfo;      
    public int FightPoint;
    /// <summary>
    /// Differs from PELVATIA_FriendPlayerInfo.TeamList in copying neither Star nor Rare, so both
    /// stay 0 on every item; read them from item.HeroLineup when they are needed.
    /// </summary>
    public List<PELVATIA_OtherPlayerHeroInfo> TeamList
    {
        get
        {
            List<PELVATIA_OtherPlayerHeroInfo> result = new List<PELVATIA_OtherPlayerHeroInfo>();
            if (targetinfo.lineup != null)
            {
                for (int i = 0; i < targetinfo.lineup.Length; i++)
                {
                    PELVATIA_OtherPlayerHeroInfo item = new PELVATIA_OtherPlayerHeroInfo();
                    if (targetinfo.lineup[i] != null)
                    {
                        item.HeroLineup = targetinfo.lineup[i];
                        item.id = targetinfo.lineup[i].id;
                        item.Equipids = targetinfo.lineup[i].Equipids;
                        item.Badge = targetinfo.lineup[i].SkillBadge;
                    }
                    result.Add(item);
                }

                return result;
            }
            return null;
        }
    }
    /// <summary>
    /// Same as PELVATIA_FriendPlayerInfo.TeamPetList: a fresh list per read, only id copied, null
    /// when Pets is null.
    /// </summary>
    public List<PELVATIA_OtherPlayerPetInfo> TeamPetList
    {
        get
        {
            List<PELVATIA_OtherPlayerPetInfo> result = new List<PELVATIA_OtherPlayerPetInfo>();
            if (targetinfo.Pets != null)
            {
                for (int i = 0; i < targetinfo.Pets.Length; i++)
                {
                    PELVATIA_OtherPlayerPetInfo item = new PELVATIA_OtherPlayerPetInfo();
                    if (targetinfo.Pets[i] != null)
                    {
                        item.id = targetinfo.Pets[i].id;
                    }
                    result.Add(item);
                }

                return result;
            }
            return null;
        }
    }
}
public class PELVATIA_OtherPlayerPetInfo
{
    public int id;                                          
}
/// <summary>
/// Summary of one hero as built by the TeamList getters. Those getters never set BadgeRare or
/// SkillLevel, and they replace the six-element zero Equipids with the lineup's own array for
/// non-null slots.
/// </summary>
public class PELVATIA_OtherPlayerHeroInfo
{
    public int id;                                  
    public int Star;                                
    public int Rare;                                
    public int Badge;                               
    public int BadgeRare;                           
    public int[] SkillLevel;                        
    public int[] Equipids = new int[6];    
    public NTM_LineUp HeroLineup;           
    /// <summary>
    /// Returns -1 when no HeroLineup is attached, as for items built from null lineup slots, and
    /// otherwise NTM_LineUp.WeaponStar, which gives 0 when the sixth equipment is missing. So -1
    /// means no hero and 0 means a hero without that equipment.
    /// </summary>
    public int WeaponStar
    {
        get
        {
            return HeroLineup == null ? -1 : HeroLineup.WeaponStar;
        }
    }
}

/// <summary> // rob_gold_info
/// 搶奪金幣信息響應消息
/// 訊息 ID: 0x0123
/// </summary>
public class PELVATIA_RobGoldInfo
{
    public int rt;                              
    public int Exploit;                         
    public int PlunderTimes;                     
    public long NoFightTime;                     
    public List<PELVATIA_RobGoldTarget> Targets;
}
public class PELVATIA_RobGoldTargetInfo
{
    public int rt;                              
    public List<PELVATIA_RobGoldTarget> Targets;
}
public class PELVATIA_RobRefreshTarget
{
    public int rt;                              
    public PELVATIA_RobGoldTarget Target;
    /// <summary>
    /// Index sits beside a single Target; the class does not bound it against any list length.
    /// </summary>
    public int Index;
}
/// <summary>
/// Carries its own rt even when nested inside another message's Targets list.
/// </summary>
public class PELVATIA_RobGoldTarget
{
    public int rt;                                                                      
    public int Leader;                                                               
    public string Name;
    public int Lv;
    public int Coins;                                                                
    public int Jade;                                                                 
    public int Exploit;                                                              
    public int[] Award;                                                              
}
public class PELVATIA_SigninAward
{
    public int rt;                                          
    public string err;                                          
    public int SignFlag;                                    
    public int SignTimes;                                   
    public int DoubleFlag;                                  
    public NTM_SigninAward[] Award;       
}
/// <summary>
/// Counterpart of PELVATIA_SigninAward: the Ex-suffixed fields (SignTimesEx, AwardEx) use the same
/// NTM_SigninAward entries.
/// </summary>
public class PELVATIA_LuxuryAward
{
    public int rt;                                          
    public string err;                                          
    public int SignTimesEx;                                 
    public int SignRechargeTimes;                           
    public int DoubleFlag;                                  
    public NTM_SigninAward[] AwardEx;     
}
/// <summary>
/// RewID and RewNum are separate arrays and the class does not check that their lengths agree.
/// </summary>
public class NTM_SigninAward
{
    public int Group;                     
    public int Index;                     
    public int[] RewID;                   
    public int[] RewNum;                  
    public int VipLv;                     
}
/// <summary> // power_info
/// 能量信息回應訊息
/// 訊息 ID: 0x013B
/// </summary>
public class PELVATIA_PowerInfo
{
    public int rt;                        
    public string err;                        
    public int CurPvEPower;               
    public long LastPowerUpdate;               
    public NTM_ItemChange ItemChange;       
    public int Gift;                      
    public int NewMail;                   
    public int Apply;                     
    public int FreeTimes;                 
    public int PM;                        
    public int GM;                        
    /// <summary>
    /// An array of long values beside the single FreeTimes count; its length is not tied to any
    /// other field.
    /// </summary>
    public long[] NextFreeTime;                
    public NTM_Marquee[] Marquees;        
    public long Time;                          
}
/// <summary> // buy_shield
/// 購買護盾(復仇)時間回應訊息
/// 訊息 ID: 0x017F
/// </summary>
public class PELVATIA_BuyShield
{
    public int rt;                        
    public long NoFightTime;                   
    public NTM_ItemChange ItemChange;       
}
/// <summary> // buy_rob_refreshtime
/// 購買奪金場次重整時間回應訊息
/// 訊息 ID: 0x0182
/// </summary>
public class PELVATIA_BuyRobRefreshTime
{
    public int rt;                        
    public NTM_ItemChange ItemChange;       
}
/// <summary> // get_roblist_target_info
/// 獲取奪金場次目標信息回應訊息
/// 訊息 ID: 0x0188
/// </summary>
public class PELVATIA_GetRobGoldTargetInfo
{
    public int rt;                        
    public string Name;                               
    public int Leader;                    
    public PELVATIA_RobTargetInfo targetinfo;
    public int FightPoint;                
    public int Round;
    /// <summary>
    /// Unlike the other TeamList getters, this one checks targetinfo for null and reads only the
    /// first group, lineup[0], so later groups are left out; it copies Star but not Rare. When
    /// lineup is non-null it must have at least one group and lineup[0] must be non-null, since
    /// both are indexed directly. Example: lineup {{A, null}, {C}} gives two items, A's data then a
    /// default item.
    /// </summary>
    public List<PELVATIA_OtherPlayerHeroInfo> TeamList
    {
        get
        {
            List<PELVATIA_OtherPlayerHeroInfo> result = new List<PELVATIA_OtherPlayerHeroInfo>();
            if (targetinfo != null && targetinfo.lineup != null)
            {
                for (int i = 0; i < targetinfo.lineup[0].Length; i++)
                {
                    PELVATIA_OtherPlayerHeroInfo item = new PELVATIA_OtherPlayerHeroInfo();
                    if (targetinfo.lineup[0][i] != null)
                    {
                        item.HeroLineup = targetinfo.lineup[0][i];
                        item.id = targetinfo.lineup[0][i].id;
                        item.Star = targetinfo.lineup[0][i].Star;
                        item.Equipids = targetinfo.lineup[0][i].Equipids;
                        item.Badge = targetinfo.lineup[0][i].SkillBadge;
                    }
                    result.Add(item);
                }

                return result;
            }
            return null;
        }
    }
}

/// <summary> // rob_gold_attack
/// 奪金場攻擊戰鬥回應訊息
/// 訊息 ID: 0x0184
/// </summary>
public class PELVATIA_RobGoldAttack
{
    public int rt;
    public NTM_ItemChange ItemChange;                    
    public PELVATIA_TargetInfo lineupattacker;
    public PELVATIA_DefTargetInfo lineupdefender;              
	public long BattleSeed;
}
/// <summary> // rob_gold_battle_result
/// 奪金場攻擊戰鬥結果回應訊息
/// 訊息 ID: 0x0186
/// </summary>
public class PELVATIA_RobGoldBattleResult
{
    public int rt;                        
    public int Exploit;                   
    public NTM_ItemChange ItemChange;       
    /// <summary>
    /// Named result in lowercase and separate from rt, so both values are carried independently.
    /// </summary>
    public int result;                    
}
/// <summary> // equip_lvup
/// 裝備升級回應訊息
/// 訊息 ID: 0x0117
/// </summary>
public class PELVATIA_EquipLvUp
{
    public int rt;                        
    public string err;                        
    public NTM_ItemChange ItemChange;       
    public int Critical;                  
}
public class PELVATIA_GetPowerInfo
{
    public int rt;                        
    public string err;                        
    public int CurPvEPower;               
    public long FlagValueEx;                   
    public NTM_ItemChange ItemChange;       
}
public class PELVATIA_EquipArouse
{
    public int rt;
    public string err;
    public NTM_ItemChange ItemChange;
    /// <summary>
    /// Same int[] field name and type as PELVATIA_CulturePet.ActiveInfo.
    /// </summary>
    public int[] ActiveInfo;
}
public class PELVATIA_RobGoldRecover
{
    public int rt;
    public NTM_ItemChange ItemChange;
}
public class PELVATIA_BuyPveTime
{
    public int rt;
    public NTM_ItemChange ItemChange;
}
public class PELVATIA_BuyTowerResetTime
{
    public int rt;                                          
    
    public NTM_ItemChange ItemChange;                       
}
public class PELVATIA_ChangeRentHero
{
    public int rt;                                          
    
    public NTM_ItemChange ItemChange;                       
}
public class NTM_DriftBottle
{
    public int id;                        
    
    public int index;
}
public class PELVATIA_Cannon
{
    public int rt;                                          
    
    public NTM_ItemChange ItemChange;                       
}
public class PELVATIA_OpenDrift
{
    public int rt;                                          
    
    public NTM_ItemChange ItemChange;                       
    
    /// <summary>
    /// Jagged, so each inner reward array can have its own length.
    /// </summary>
    public int[][] Reward;
}
public class PELVATIA_EventAward
{
    public int rt;                                          
    public string err;                                          
    public int[] Heros;
    public NTM_ItemChange ItemChange;    
}
public class PELVATIA_UseStrPotion
{
    public int rt;                                          
    
    public NTM_ItemChange ItemChange;                       
    
    public int CurPvEPower;                                 
}
public class PELVATIA_OpenBox
{
    public int rt;                                          
    public NTM_ItemChange ItemChange;
    public int[] BoxItem;
}
public class NTM_RentHeroInfo
{
    public int id;                                          
    public int lv;                                          
    public int star;                                        
    public int rare;                                        
    public int lengend;                                     
    public int[] cost;                                      // 消耗资源，0:潘温叔上限 1:元素碎片 2:高级碎片
    public int type;                                        
    public int hotpot;                          
}
public class PELVATIA_Mercenaries
{
    public int rt;                                          
    public string err;                                          
    public NTM_RentHeroInfo[] Mercenaries;
}
public class PELVATIA_RentHero
{
    public int rt;                                          
    
    public NTM_ItemChange ItemChange;
    
    public string err;                                          // 如果应用宝平台的钻石不够则返回 Diamond is not enough
}
public class PELVATIA_TreatHero
{
    public int rt;                                          
    
    public string err;
    
    public NTM_ItemChange ItemChange;
    
    public NTM_Hero Unique;       
}
/// <summary>
/// Carries no rt or err, unlike the response classes around it; it holds only a lineup array and a
/// leader.
/// </summary>
public class PELVATIA_MercenaryBattle
{
    public NTM_LineUp[] Lineup;
    
    public int Leader;                        
}
public class PELVATIA_PassLengend
{
    public int rt;
}
public class PELVATIA_TowerRank
{
    public int rt;                                          
    
    public List<NTM_RankItem> RankList;     
}
/// <summary>
/// Overlaps NTM_Ranklist but lacks Point, Exploit, Damage and the guild ID and icon;
/// PELVATIA_TowerRank uses this type and PELVATIA_Ranklist the larger one.
/// </summary>
public class NTM_RankItem
{
    public int id;                        
    
    public string Name;                           
    
    public int Leader;                    
    
    public int Rare;                      
    
    public int VipLv;                     
    
    public int Lv;                        
    
    public long Time;                          
    
    public int Layer;                     
    
    public string GuildName;  
}
public class PELVATIA_Cdkeyaward
{
    public int rt;                            
    public NTM_ItemChange ItemChange;          
}
/// <summary> // common_struct
/// 跑马灯
/// 数据结构
/// </summary>
public class NTM_Marquee
{
    public long start;                    
    
    public long end;                      
    
    public string content;                       
    
    public int priority;                  
    
    public int period;                    
    
    public long createtime;                    
    
    public int type;                      
    
    public int star;
}
public class NTM_Ranklist
{
    public int id;                        
    public string Name;                           
    public int Leader;                    
    public int Rare;                      
    public int Lv;                        
    public int Point;                     
    public int VipLv;                     
    public int Exploit;                   
    public long Time;                          
    public int Layer;                     
    public int Damage;                    
    public int GuildId;
    public string GuildName;
    public string GuildIcon;
    public int ActiveThreeDay;
}
/// <summary>
/// The Last and Self fields sit beside RankList as single values, so they are read directly rather
/// than looked up in the list.
/// </summary>
public class PELVATIA_Ranklist
{
    public int rt;                                          
    
    public string err;                                          
    
    public List<NTM_Ranklist> RankList;     
    
    public int LastDamage;                  
    
    public int LastRank;                    
    
    public int SelfActive;                  
    
    public int SelfDamage;                  
    
    public int Point;                       
}
public class PELVATIA_GetAllMail
{
    public int rt;                        
    public string err;                        
    public NTM_ItemChange ItemChange;       
}
public class PELVATIA_StarBoxReward
{
    public int rt;                        
    public string err;                        
    public NTM_ItemChange ItemChange;       
}
/// <summary>
/// Reuses the PELVATIA_MailItem type for the reward item, alongside a grid position and a combo
/// count.
/// </summary>
public class NTM_BigWheelReward
{
    public int grid;                      
    public PELVATIA_MailItem item;             
    public int combo;                     
}
/// <summary> // big_wheel
/// 大转盘回应消息
/// 消息 ID: 0x0406
/// </summary>
public class PELVATIA_BigWheel
{
    public int rt;                                          
    public string err;                                          
    public int TopPrize;                                    
    public NTM_ItemChange ItemChange;                       
    public NTM_Mission[] missions;                          
    public NTM_BigWheelReward[] lotteryresult;
    /// <summary>
    /// Same NTM_BigWheelNotice array type as PELVATIA_BigWheelNotice.turntablemsg, so both messages
    /// share one record shape.
    /// </summary>
    public NTM_BigWheelNotice[] turntablemsg;                      
}
/// <summary> // big_wheel_notice
/// 大转盘通知消息
/// 消息 ID: 0x0407
/// </summary>
public class PELVATIA_BigWheelNotice
{
    public int rt;                                          
    public string err;                                          
    public NTM_BigWheelNotice[] turntablemsg;               
    public int TopPrize;                  
}
public class NTM_BigWheelNotice
{
    public string name;                           
    
    public int grid;                      
    
    public int itemid;                    
    
    public int star;
}
/// <summary> // open_big_box
/// 开启扭蛋机响应消息
/// 消息 ID: 0x0003
/// </summary>
public class PELVATIA_OpenBigBox
{
    public int rt;                                          
    
    public NTM_ItemChange ItemChange;                       
    
    public int[] BoxItem;                   
}
/// <summary>
/// Uses snake_case names, and damage_value is a long here while NTM_Ranklist.Damage is an int.
/// </summary>
public class PELVATIA_GuildDamageList
{
    public int rt;                                          
    
    public long damage_value;                               
    
    public int reward_point;                                
    
    public NTM_GuildDamageInfo[] rank_list;  
}
public class NTM_GuildDamageInfo
{
    public string player_name;                              
    
    public int player_id;                                   
    
    public long damage_value;  
}
// guild_damage_reward
// 公会伤害奖励
public class PELVATIA_GuildDamageReward
{
    public int rt;                                          
    
    public int reward_point;                                
    
    public long damage_value;                               
    
    public NTM_ItemChange ItemChange;         
}
/// <summary>
/// PELVATIA_GuildApplyItem and PELVATIA_GuildCanceItem carry the same apply_rank and apply_queue
/// pair with the same NTM_GuildItem type.
/// </summary>
public class PELVATIA_GuildRewardItems
{
    public int rt;                                          
    
    public int item_id;                                     
    
    public int apply_rank;                                  
    
    public int stageid;                                     
    
    public NTM_GuildItem[] apply_queue;      
}
public class NTM_GuildItem
{
    public int item_id;                                     
    
    public int item_count;                                  
    
    public int apply_count;
}
public class PELVATIA_GuildApplyItem
{
    public int rt;                                          
    
    public int apply_rank;                                  
    
    public NTM_GuildItem[] apply_queue;                     
    
    public int stageid;  
}
public class PELVATIA_SkillInfo
{
    public int rt;                                          
    
    public string err;                                          
    
    public int all_points;                                  
    
    public int used_point;                                  
    
    public NTM_SkillInfo[] skill_levs;       
}
/// <summary>
/// Shared by PELVATIA_SkillInfo and PELVATIA_StageEnterGuild through their skill_levs arrays.
/// </summary>
public class NTM_SkillInfo
{
    public int skill_id;                                    
    
    public int skill_lev;
}
/// <summary> // stage_enter_guild
/// 公会关卡进入回应消息
/// 消息 ID: 0x0520
/// </summary>
public class PELVATIA_StageEnterGuild
{
    public int rt;                                          
    public string err;                                          
    public NTM_SkillInfo[] skill_levs;                      
    public NTM_GuildStageState[] hp_list;                   
    public PELVATIA_GuildAttackInfo attackdata;      
}
public class PELVATIA_GuildCanceItem
{
    public int rt;                                          
    
    public int apply_rank;                                  
    
    public NTM_GuildItem[] apply_queue;  
}
// 公会奖励玩家列表结构
public class PELVATIA_GuildPlayerRewardList
{
    public int rt;                                          
    
    public NTM_GuildPlayerReward[] apply_player_list;    
}
public class PELVATIA_GuildApplyPlayerReward
{
    public int rt;                                          
    
    public int item_id;                                     
    
    public int apply_rank;                                  
    
    public NTM_GuildPlayerReward[] apply_player_list;       
    
    public NTM_GuildItem[] apply_queue;      
}
// 玩家结构
public class NTM_GuildPlayerReward
{
    public string player_name;                              
    
    public int apply_rank;                                  
    
    public int player_lev;                                  
    
    public int Leader;                                      
    
    public int vip_lev;                                     
    
    public int player_id;            
}
// 通关排行结构
public class PELVATIA_GuildPassRankList
{
    public int rt;                                          
    
    public NTM_GuildPassInfo[] fastest;                     
    
    public NTM_GuildPassInfo[] first;        
}
/// <summary>
/// One record type for the fastest, first and damage lists of the guild rank messages; kill_time is
/// a long while clearance_time is an int.
/// </summary>
public class NTM_GuildPassInfo
{
    public int guild_id;                                    
    
    public string guild_name;                               
    
    public string guild_icon;                               
    
    public string president_name;                           
    
    public long kill_time;                                  
    
    public int clearance_time;                              
    
    public int player_id;                                   
    
    public string player_name;                              
    
    public int player_lev;                                  
    
    public int max_damage;                                  
    
    public int vip_lev;                                     
    
    public int leader_id;               
}
// 通关玩家伤害排行结构
public class PELVATIA_GuildPlayerDamageRank
{
    public int rt;                                          
    
    public NTM_GuildPassInfo[] first;                       
    
    public NTM_GuildPassInfo[] damage;                      
    
    /// <summary>
    /// Full PELVATIA_TargetInfo objects, so each entry exposes the flat lineup layout.
    /// </summary>
    public PELVATIA_TargetInfo[] lineup_list;      
}
public class PELVATIA_GuildRewardHandItems
{
    public int rt;                                          
    
    public NTM_GuildHandItems[] all_list;                   
    
    public NTM_GuildHandPlayer[] member_list;               
    
    /// <summary>
    /// Held as int, unlike the long time fields elsewhere in these classes.
    /// </summary>
    public int send_time;                  
}
public class NTM_GuildHandItems
{
    public int stage_id;                                    
    
    public NTM_GuildItem[] item_list;        
}
// 发放的成员
public class NTM_GuildHandPlayer
{
    public string Name;                                     
    
    public int Leader;                                      
    
    public int Lv;                                          
    
    public int Viplv;                                       
    
    public int id;                       
}
public class PELVATIA_GuildHandReward
{
    public int rt;
}
public class PELVATIA_GuildLog
{
    public int rt;                                          
    
    public NTM_GuildLogInfo[] log;        
}
public class NTM_GuildLogInfo
{
    public long log_time;                                   
    
    public int log_type;                                    // // 0,2,3 这三个他们都是一样的
    																                        // 军团成员离开或被踢出     1  xxx离开了军团
    																                        // 军团成员离开或被踢出     2  xxx离开了军团
    																                        // 军团成员离开或被踢出     3  xxx离开了军团
    																                        // 军团大会活动结束        4  本次击杀BOSS战中,xxx对BOSS造成了xxx点伤害, 击杀者为xxx
    																                        // 获取军团奖励           5  军团战结束, 击杀BOSS成功, 玩家xxx获得装备xxx
    																                        // 转让军团长            6  军团队长xxx将军团的领导权转让给了xxx
    																                        // 军团挑战最快成绩更新    7  xxx成功击杀军团BOSS,用时xx秒!刷新了军团副本第x关的最快通关记录
    																                        // 军团挑战最高伤害更新    8  xxx成功击杀军团BOSS,并成为最高伤害输出玩家,刷新了军团副本第x关的最高伤害记录
    																                        // 给予母舰碎片           9  军团队长xxx给与了户穗之杖xx片碎片
    																                        // 军团建立              10 玩家xxx成为了第X个军团的队长, 并建立了军团<xxxx>
    																                        // 军团奖励               11 xxx成功击杀军团BOSS,击杀评分为x, 玩家xxx获得了装备:xxx
    																                        // 缺省                 12 xxx离开了军团
    																                        // 伤害记录               13 军团成员xxx在xx时间内伤害的BOSS血量为xxx
    
    public string[] log_content;             
}
/// <summary>
/// Has an rt field despite the NTM_ prefix, which most other rt-carrying classes here do not use.
/// </summary>
public class NTM_RecastEquip
{
    public int rt;                        
    
    public NTM_ItemChange ItemChange;
}
/// <summary> // soul_shop_get
/// 荣誉商店获取回应消息
/// 消息 ID: 0x2023
/// </summary>
public class PELVATIA_SoulShopGet
{
    public int rt;                            
    
    public string err;                            
    
    public NTM_ItemChange ItemChange;     
}
public class NTM_GuildMail
{
    public string PresidentName;                  
    
    public string GuildName;
}
/// <summary>
/// Unpacks one integer into five medals, each using six bits from the low end: four slot flags go
/// into Buyed, then two level bits become a value from 1 to 4 in ActiveIndex, or 0 when no slot
/// flag is set. For a non-negative value both lists end with five entries, and bits above the
/// thirtieth are ignored.
/// </summary>
public class NTM_MedalData
{
    public List<List<bool>> Buyed = new List<List<bool>>(); // 勋章位置
    public List<int> ActiveIndex = new List<int>(); // 勋章星级:1(1),2(2),3(3),4(3)
    /// <summary>
    /// Example: value 35 is binary 100011. Medal 0 reads bits 1,1,0,0 as slots [true, true, false,
    /// false], then level bits 0 and 1, so temp is 1*10+0 = 10 and ActiveIndex gets 3. The
    /// remaining medals read all zeros and get 0, giving ActiveIndex [3, 0, 0, 0, 0].
    /// </summary>
    public NTM_MedalData(int value)
    {
        // A working copy is halved after each bit is read, so value stays unchanged and each medal
        // starts where the previous one stopped.
        int tempValue = value;
        for (int i = 0; i < 5; i++)
        {
            List<bool> tempPosList = new List<bool>();
            // Holds the two level bits, low bit first.
            int[] tempLevelList = new int[2];
            for (int j = 0; j < 4; j++)
            {
                // Takes the lowest remaining bit as slot j's flag; for a negative value the
                // remainder of an odd number is -1, which is not 0 and so also reads as true.
                tempPosList.Add((tempValue % 2 == 0) ? false : true);
                tempValue /= 2;
            }
            //判断激活勋章：任一位置为真则有勋章
            bool isActive = false;
            for (int j = 0; j < tempPosList.Count; j++)
            {
                if (tempPosList[j])
                {
                    isActive = true;
                    break;
                }
            }
            //计算星级
            for (int j = 0; j < 2; j++)
            {
                // These two bits are read for every medal, active or not, so the next medal still
                // starts six bits further on.
                tempLevelList[j] = (tempValue % 2);
                tempValue /= 2;
            }
            // Packs the bits as decimal digits with the high bit in the tens place, so
            // non-negative input gives only 0, 1, 10 or 11, mapped below to 1 through 4.
            int temp = tempLevelList[1] * 10 + tempLevelList[0];
            if (isActive)
            {
                switch (temp)
                {
                    case 0:
                        ActiveIndex.Add(1);
                        break;
                    case 1:
                        ActiveIndex.Add(2);
                        break;
                    case 10:
                        ActiveIndex.Add(3);
                        break;
                    case 11:
                        ActiveIndex.Add(4);
                        break;
                    // Reached only when a level bit reads -1, which needs a negative value; that
                    // medal then adds nothing to ActiveIndex, so later entries sit at lower
                    // positions than their Buyed rows.
                    default:
                        break;
                }
            }
            else
            {
                // A medal with all four slots clear records 0 whatever its level bits are, so
                // level bits 11 with no slot set still give 0.
                ActiveIndex.Add(0);
            }
            // Added for every medal, active or not, so Buyed always ends with five rows.
            Buyed.Add(tempPosList);
        }
    }
}
public class PELVATIA_Medal//勋章回应
{
    public int rt;	                     
    public string err;                    
    public NTM_ItemChange ItemChange;    
}

/// <summary>
/// ActiveInfo has the same name and int[] type as in PELVATIA_EquipArouse.
/// </summary>
public class PELVATIA_CulturePet//培育宠物
{
    public int rt;                        //返回码
    public string err;                    //错误
    public NTM_ItemChange ItemChange;
    public int[] ActiveInfo;                    
}
