/*
 * Sets up and drives a sequence of battles, a "campaign", for each campaign mode: PvE stages,
 * tower, world boss, guild, expedition, PvP, realtime, mercenary, plunder, simulate, and replays
 * of PvE and plunder fights. A SetInitialInfo overload, SetInitialTest or PlayReplay first stores
 * the lineup, pets, stage, seed and replay record in static fields. CampaignProc then calls
 * InitialCampaignInfo to build the members and pick the random seed. It loops EnterNextRound and
 * BattleMain.BattleStart, then reports the result through SendCampaignResult and closes with
 * BattleEnd and CampaignEnd. The static m_CampaignType chooses the branch at every step, so it
 * must be set before Start runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CampaignMain : MonoBehaviour
{
	private static CampaignMain instance = new CampaignMain();
	
	public string BattleRecordPath = "Json/BattleRecords/";
	public string RecordName = "sala";
	//每一轮数据
	public static tbl_WorldLevelRound m_CurWorldLevelRound = default(tbl_WorldLevelRound);
	/// <summary>
	/// Every mode switch in this class reads this static value. The instance field campaigntype
	/// below is read only in Awake.
	/// </summary>
	public static CampaignType m_CampaignType = CampaignType.CAMPAIGN_TYPE_UNKONWN;
	/// <summary>
	/// EnterNextRound sets this to true when a PvE or tower stage has not been cleared yet, and
	/// always to false for a PvE replay.
	/// </summary>
	public static bool m_FirstTime = true;
	//战斗管理器
	private BattleMain m_BattleProc = null;
	/// <summary>
	/// Round counter. InitialCampaignInfo resets it to 0, and EnterNextRound increments it before
	/// each round, so the first round fought is 1.
	/// </summary>
	public static int CurRound = 0;            
	public static int Stageid;
	public static int Majorlv; 
	/// <summary>
	/// Lineup in blocks of six. Slots 0-5 are the player or attacking side, slots 6-11 are the
	/// first opposing group, slots 12-17 the second, and so on.
	/// </summary>
	static private BattleMember[] PlayerMembers	= null;
	
	/// <summary>
	/// Pet arrays per side. Only index 0 is validated by CheckLineUpData.
	/// </summary>
	static private NTM_Pet[][] PlayerPets = null;
	/// <summary>
	/// Collects BattleMain.killlist after every PvE or guild round, so the final report covers the
	/// whole stage.
	/// </summary>
	private List<int> killlist = null;
	
	/// <summary>
	/// Super skills used during the campaign. A null entry follows each battle's skills and marks
	/// where that battle ends.
	/// </summary>
	private List<SuperSkillNode> supers = null;
	
	private int goblinhp;//boss手动释放，记录下boss血量  
	/// <summary>
	/// Compared with CurRound - 1 after each PvE round. Because CurRound is always at least 1
	/// there, the default -1 never matches.
	/// </summary>
	public int GoblinRound = -1;//-1：没有boss
	public int stagId = 0;
	public CampaignType campaigntype = CampaignType.CAMPAIGN_TYPE_PVE; 
	/// <summary>
	/// When true, a PvP campaign runs the first battle fightcount times and logs how many ended in
	/// a win, a loss or overtime.
	/// </summary>
	public bool bvirtualfight = false;//虚拟战斗
	public int fightcount = 1;//打的轮数
	private static  NTM_PvpBattleResult Replay = null;
	//掠夺回放记录
	private static PELVATIA_MailPlunderParamInfo PlunderReplay = null;
	private static NTM_PvEBattleResult PvEReplay = null;
	public static long PlunderSeed = 0;
	/// <summary>
	/// Number of attacker lineups replayed in a plunder replay. It is reset to 0 when a plunder
	/// replay is set up.
	/// </summary>
	public static int CurBattleCount = 0;
	/// <summary>
	/// Lineup, pets and stage of the latest battle. PlayReplay reads the same LastReplay shape back
	/// from replay.dat.
	/// </summary>
	public static LastReplay lastreplay = new LastReplay();
	/// <summary>
	/// Set after the first PvP battle: 1 for a win, 2 for anything else. This lets it be compared
	/// with the recorded Replay.Result.
	/// </summary>
	public static int PvPResult = 0;

	public static List<int> BossBuffs = null;
	/// <summary>
	/// Passed into BattleInitInfo. The PvP setup methods set it to true.
	/// </summary>
	public bool bskipcast = false;
	public bool blastreplay = false;
	public static CampaignMain Instance 
	{ 
		get { return instance; }
	}
	
	/// <summary>
	/// Runs before Start. It adds the battle and display components this campaign drives. The
	/// network client is added only when the inspector field campaigntype, not the static mode, is
	/// REALTIME.
	/// </summary>
	void Awake()
	{	
		PlayerData.Init();
		m_BattleProc = gameObject.AddComponent<BattleMain>();
		gameObject.AddComponent<BattleDisp_Manager>();
		
		if (campaigntype == CampaignType.CAMPAIGN_TYPE_REALTIME)
		{
			gameObject.AddComponent<Client>();
		}
		
		// The lists are created here, so PvE and guild rounds can append to them and
		// InitialCampaignInfo can clear them.
		killlist = new List<int>();
		supers = new List<SuperSkillNode>();
	}
	
	/// <summary>
	/// For REALTIME the campaign does not start here, so CampaignStart has to be called explicitly
	/// in that mode.
	/// </summary>
	void Start()
	{
		if (m_CampaignType != CampaignType.CAMPAIGN_TYPE_REALTIME) 
		{
			CampaignStart();
		}
	}
	
	/// <summary>
	/// Validates the player's own data before a fight. When PlayerData.DataCheck is 0, the lineup
	/// is null or it has fewer than 6 slots, it returns true without checking. Otherwise it checks
	/// the player data, then the hero and each equip in slots 0-5, then the pets in pets[0]. The
	/// first failed check calls CoroutineHost.DataErrForceRelogin and returns false. Null slots and
	/// heroes not found by HeroWrapper are skipped.
	/// </summary>
	public static bool CheckLineUpData(BattleMember[] Playermembers, NTM_Pet[][] pets)
	{
		if (PlayerData.DataCheck == 0)
			return true;
		if (Playermembers == null)
			return true;
		if (Playermembers.Length < 6)
			return true;	
	
		if (PlayerData.checkData() == false)
		{
			CoroutineHost.DataErrForceRelogin();
			return false;
		}
		// Only the first six slots, the player's own side, are checked. Opposing groups from slot
		// 6 on are left alone.
		for (int i = 0; i < 6; ++i)
		{
			if (Playermembers[i] != null)
			{

				var heroid = Playermembers[i].RoleID;
				//先验证英雄数据  
				var hero = HeroWrapper.GetHeroByID(heroid);
	
				if (hero != null)
				{
					if (hero.checkData() == false)
					{
						UnityEngine.Debug.Log("check hero data err");
						CoroutineHost.DataErrForceRelogin();
						return false;
					}
					
					// 装备数据验证
					var equiplist = EquipWrapper.GetHeroEquipsByID(hero.id);
					if (equiplist != null)
					{
						for (int j = 0; j < equiplist.Count; ++j)
						{
							if (equiplist[j].checkData() == false)
							{
								UnityEngine.Debug.Log("check hero data err");
								CoroutineHost.DataErrForceRelogin();
								return false;
							}
						}
					}
				}
			}
		}
		
		if (pets != null)
		{
			if (pets[0] != null)
			{
				for (int i = 0; i < pets[0].Length; ++i)
				{
					if (pets[0][i] != null)
					{
						if (pets[0][i].checkData() == false)
						{
							CoroutineHost.DataErrForceRelogin();
							return false;
						}
					}
				}
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// PvE-style setup. Besides storing the lineup, pets, boss buffs, stage and the major level
	/// used by world boss rounds, it copies lineup, pets and stage into lastreplay.
	/// </summary>
	public void SetInitialInfo(BattleMember[] Playermembers, CampaignType campaigntype, List<int> buffs, int stageid , NTM_Pet[][] pets, int majorlv)
    {
		CheckLineUpData(Playermembers, pets);
        m_CampaignType = campaigntype;
		PlayerMembers = Playermembers;
		PlayerPets = pets;
		BossBuffs = buffs;
		Stageid = stageid;
		Majorlv = majorlv;
		lastreplay.PlayerMembers = PlayerMembers;
		lastreplay.PlayerPets = PlayerPets;
		lastreplay.stageid = Stageid;
    }

    /// <summary>
    /// Setup for replaying a recorded PvE battle. A two-element pet array is built whose slot 0
    /// holds the recorded attacker's pets and whose slot 1 stays null.
    /// </summary>
    public void SetInitialInfo(BattleMember[] Playermembers, CampaignType campaigntype, int stageid, NTM_PvEBattleResult replay)
    {
		CheckLineUpData(Playermembers, null);
        m_CampaignType = campaigntype;
		Stageid = stageid;
		PlayerMembers = Playermembers;
        PvEReplay = replay;
		PlayerPets = new NTM_Pet[2][];
		PlayerPets[0] = replay.Attacker.Pets;
	}

	/// <summary>
	/// Reloads the lineup saved in replay.dat under persistentDataPath and switches to PVE_REPLAY
	/// with an empty boss-buff list. PvEReplay is not set here, yet InitialCampaignInfo reads it
	/// for this mode.
	/// </summary>
	public void PlayReplay()
	{
		string json = GlobalTools.ReadFromFile(Application.persistentDataPath  + "/replay.dat");

		LastReplay replay = GameJson.ToObject<LastReplay>(json);
		m_CampaignType = CampaignType.CAMPAIGN_TYPE_PVE_REPLAY;
		Stageid = replay.stageid;
		PlayerMembers = replay.PlayerMembers;
		PlayerPets = replay.PlayerPets;
		BossBuffs = new List<int>();
	}
	
	/// <summary>
	/// PvP test setup. It resets PlayerData and the kill and super-skill lists here as well, so it
	/// can be used without Awake's setup having run for this fight.
	/// </summary>
	public void SetInitialTest(BattleMember[] Playermembers, NTM_PvpBattleResult replay, NTM_Pet[][] pets = null)
	{
		CheckLineUpData(Playermembers, pets);
        m_CampaignType = CampaignType.CAMPAIGN_TYPE_PVP;
		PlayerMembers = Playermembers;
        Replay = replay;
		PlayerPets = pets;
        Stageid = 0;
		
		// Finds the first slot from 6 on whose Leader is non-zero and takes its Level. Every
		// opposing member then gets that value as LeaderLv. With no leader found, all of them get
		// 0.
		int leaderlv = 0;
		for (int i = 6; i < PlayerMembers.Length; ++i)
		{
			if (PlayerMembers[i] != null)
			{
				if (PlayerMembers[i].Leader != 0)
				{
					leaderlv = PlayerMembers[i].Level;
					break;
				}
			}
		}
		for (int i = 6; i < PlayerMembers.Length; ++i)
		{
			if (PlayerMembers[i] != null)
			{
				PlayerMembers[i].LeaderLv = leaderlv;
			}
		}
		
		bskipcast = true;
		PlayerData.Init();
		killlist = new List<int>();
		supers = new List<SuperSkillNode>();
	}
	
	/// <summary>
	/// PvP setup with a given mode and stage. It applies the same leader-level rule as
	/// SetInitialTest and then records the lineup in lastreplay.
	/// </summary>
	public void SetInitialInfo(BattleMember[] Playermembers, CampaignType campaigntype, int stageid, NTM_PvpBattleResult replay, NTM_Pet[][] pets = null)
    {
		CheckLineUpData(Playermembers, pets);
        m_CampaignType = campaigntype;
        Stageid = stageid;
		PlayerMembers = Playermembers;
        Replay = replay;
		PlayerPets = pets;
		
		int leaderlv = 0;
		for (int i = 6; i < PlayerMembers.Length; ++i)
		{
			if (PlayerMembers[i] != null)
			{
				if (PlayerMembers[i].Leader != 0)
				{
					leaderlv = PlayerMembers[i].Level;
					break;
				}
			}
		}
		for (int i = 6; i < PlayerMembers.Length; ++i)
		{
			if (PlayerMembers[i] != null)
			{
				PlayerMembers[i].LeaderLv = leaderlv;
			}
		}
		
		lastreplay.PlayerMembers = PlayerMembers;
		lastreplay.PlayerPets = PlayerPets;
		lastreplay.stageid = Stageid;
		
		bskipcast = true;
    }

    /// <summary>
    /// Plunder setup from a seed. The opposing side holds one to three groups of six after slot 5,
    /// and each group gets its own leader level.
    /// </summary>
    public void SetInitialInfo(BattleMember[] Playermembers, CampaignType campaigntype, long seed, NTM_Pet[][] pets = null)
    {
		CheckLineUpData(Playermembers, pets);
        m_CampaignType = campaigntype;
		PlayerMembers = Playermembers;
        PlunderSeed = seed;
		PlayerPets = pets;
		
		// One entry per opposing group: 18 members give 18/6 - 1 = 2 entries, for slots 6-11 and
		// 12-17. Within a group the loop does not stop, so if several members have Leader set, the
		// last one's Level is used.
		int[] leaderlvs = new int[PlayerMembers.Length / 6 - 1];
		for (int j = 0; j < 6; j++)
		{
			if (PlayerMembers[j + 6] != null)
			{
				if (PlayerMembers[j + 6].Leader != 0)
				{
					leaderlvs[0] = PlayerMembers[j + 6].Level;
				}
			}
			if (leaderlvs.Length > 1)
			{
				if (PlayerMembers[j + 12] != null)
				{
					if (PlayerMembers[j + 12].Leader != 0)
					{
						leaderlvs[1] = PlayerMembers[j + 12].Level;
					}
				}
			}
			if (leaderlvs.Length > 2)
			{
				if (PlayerMembers[j + 18] != null)
				{
					if (PlayerMembers[j + 18].Leader != 0)
					{
						leaderlvs[2] = PlayerMembers[j + 18].Level;
					}
				}
			}
		}
		
		// Second pass: each member of a group gets its group's leader level. Groups without a
		// leader get 0.
		for (int j = 0; j < 6; j++)
		{
			if (PlayerMembers[j + 6] != null)
			{
				PlayerMembers[j + 6].LeaderLv = leaderlvs[0];
			}
			if (leaderlvs.Length > 1)
			{
				if (PlayerMembers[j + 12] != null)
				{
					PlayerMembers[j + 12].LeaderLv = leaderlvs[1];
				}
			}
			if (leaderlvs.Length > 2)
			{
				if (PlayerMembers[j + 18] != null)
				{
					PlayerMembers[j + 18].LeaderLv = leaderlvs[2];
				}
			}
		}
    }
    
    /// <summary>
    /// Sets up a plunder replay from a mail record. It builds both team headers, indexes the
    /// attacker heroes by their index into AtkHeroMap, and registers the renamed enemy skills. It
    /// then builds the defender lineup through CombineLineup(0) and computes leader levels per
    /// group as the seed overload does.
    /// </summary>
    public void SetInitialInfo(PELVATIA_MailPlunderParamInfo replay)
    {	
		PlunderReplay = replay;
		// The map is rebuilt from AtkHeros below. CombineLineup(1) looks attacker lineup entries
		// up in it.
		PlunderReplay.AtkHeroMap.Clear();
		Battle_Manager.Teams = new BattleTeamInfo[2];
		Battle_Manager.Teams[0] = new BattleTeamInfo();
		Battle_Manager.Teams[1] = new BattleTeamInfo();
		Battle_Manager.Teams[0].m_Name = PlunderReplay.AtkName;
		Battle_Manager.Teams[1].m_Name = PlayerData.NickName;
		Battle_Manager.Teams[0].m_Level = PlunderReplay.AtkLv;
		Battle_Manager.Teams[1].m_Level = PlunderReplay.DefLv;
		for (int j = 0; j < replay.AtkHeros.Count; j++)
		{
		    PlunderReplay.AtkHeroMap.Add(replay.AtkHeros[j].index, replay.AtkHeros[j]);
			if (replay.AtkHeros[j] != null)
			{
				if (replay.AtkHeros[j].SkillName != null)
				{
					SkillWrapper.AddEnemySkillNameChange(replay.AtkHeros[j].id, replay.AtkHeros[j].SkillName);
				}
			}
		}
		// Part 0 returns a block of six empty slots followed by the defender groups. The attacker
		// block is filled later, one lineup per battle, through CombineLineup(1) and
		// BattleMain.ChangeAttackLineup.
		PlayerMembers = CombineLineup(0);
		PlayerPets = PlunderReplay.Pets;
		int[] leaderlvs = new int[PlayerMembers.Length / 6 - 1];
		for (int j = 0; j < 6; j++)
		{
			if (PlayerMembers[j + 6] != null)
			{
				if (PlayerMembers[j + 6].Leader != 0)
				{
					leaderlvs[0] = PlayerMembers[j + 6].Level;
				}
			}
			if (leaderlvs.Length > 1)
			{
				if (PlayerMembers[j + 12] != null)
				{
					if (PlayerMembers[j + 12].Leader != 0)
					{
						leaderlvs[1] = PlayerMembers[j + 12].Level;
					}
				}
			}
			if (leaderlvs.Length > 2)
			{
				if (PlayerMembers[j + 18] != null)
				{
					if (PlayerMembers[j + 18].Leader != 0)
					{
						leaderlvs[2] = PlayerMembers[j + 18].Level;
					}
				}
			}
		}
		
		for (int j = 0; j < 6; j++)
		{
			if (PlayerMembers[j + 6] != null)
			{
				PlayerMembers[j + 6].LeaderLv = leaderlvs[0];
			}
			if (leaderlvs.Length > 1)
			{
				if (PlayerMembers[j + 12] != null)
				{
					PlayerMembers[j + 12].LeaderLv = leaderlvs[1];
				}
			}
			if (leaderlvs.Length > 2)
			{
				if (PlayerMembers[j + 18] != null)
				{
					PlayerMembers[j + 18].LeaderLv = leaderlvs[2];
				}
			}
		}
		// CurBattleCount is reset here, and the do-while in CampaignProc increments it for every
		// attacker lineup it replays.
		m_CampaignType = CampaignType.CAMPAIGN_TYPE_PLUNDER_REPLAY;
		CurBattleCount = 0;
    }
    
    /// <summary>
    /// Converts recorded NTM_LineUp entries into BattleMember objects. With part 0 it builds the
    /// defender side. With part 1 it builds the next attacker lineup and consumes that lineup and
    /// its leader from the record, so repeated calls walk through the attacker's attempts. It
    /// returns null once AtkLineups is empty, which ends the replay loop in CampaignProc.
    /// </summary>
    private BattleMember[] CombineLineup(int part)
    {
		if (PlunderReplay.AtkLineups.Count <= 0)
			return null;
		if (part == 1)
		{
			Battle_Manager.Teams[0].m_Members = new NTM_LineUp[6];
		}
        // Part 0 sizes the array as 6 + 6 per defender group, for example 2 groups give 18. Part 1
        // is always 6.
        BattleMember[] list = new BattleMember[part == 0 ? 6 + PlunderReplay.defender.lineup.Length * 6 : 6];
        for (int i = 0; i < list.Length; i++)
        {
			NTM_LineUp heroInfo = null;
			if (part == 0)
			{
				// Slot i maps to group (i - 6) / 6 and position (i - 6) % 6. For example i = 13
				// reads lineup[1][1]. Slots 0-5 stay null in part 0.
				if (i >= 6)
					heroInfo = PlunderReplay.defender.lineup[(i - 6) / 6][(i - 6) % 6];
				// Defenders start every replayed fight with HP set to 100.
				if (heroInfo != null)
					heroInfo.HP = 100;
			}
			else
			{
				// Lineup entries with no matching hero in AtkHeroMap leave that slot null.
				if (PlunderReplay.AtkHeroMap.ContainsKey(PlunderReplay.AtkLineups[0][i]))
				{
					heroInfo = PlunderReplay.AtkHeroMap[PlunderReplay.AtkLineups[0][i]];
					Battle_Manager.Teams[0].m_Members[i] = heroInfo;
				}
			}
		    if (heroInfo != null)
		    {
			    BattleMember member = new BattleMember();
				// Only the hero whose index is 1 carries the side's active star and super class.
				if (heroInfo.index == 1)
				{
					member.ActiveStar = part == 0 ? PlunderReplay.defender.ActiveStar : PlunderReplay.AtkStarPool;
					member.SuperClass = heroInfo.SuperClass;
				}
				// The hero whose index equals the group's recorded leader, or the first remaining
				// attacker leader, gets Leader = 1.
				if (heroInfo.index == (part == 0 ? PlunderReplay.defender.Leader[(i - 6) / 6] : PlunderReplay.AtkLeaders[0]))
				{
					member.Leader = 1;
				}
			    member.HP=heroInfo.HP;
			    list[i] = member;
			    member.RoleID = heroInfo.id;
			    member.Level = heroInfo.level;
			    member.Star = heroInfo.Star;
			    member.FoodRare = heroInfo.Rare;
			    // A missing SkillLevel array gives all four skill levels 0.
			    member.Skill0 = heroInfo.SkillLevel == null ? 0 : heroInfo.SkillLevel[0];
			    member.Skill1 = heroInfo.SkillLevel == null ? 0 : heroInfo.SkillLevel[1];
			    member.Skill2 = heroInfo.SkillLevel == null ? 0 : heroInfo.SkillLevel[2];
			    member.Skill3 = heroInfo.SkillLevel == null ? 0 : heroInfo.SkillLevel[3];
				var hero = HeroWrapper.FindHeroInfo(heroInfo.id);
			    member.Equips = heroInfo.Equips;
			    member.PropertyBadges = heroInfo.Badges;
			    member.SkillBadge = heroInfo.SkillBadge;
				member.Flag = heroInfo.Flag;
				// TagStar slot 1 belongs to the defender and slot 0 to the attacker.
				member.TagStar = GlobalTools.ConvDicToDic<int>(PlunderReplay.TagStar[part == 0 ? 1 : 0]);
		    }
        }
		if (part != 0)
		{
			PlunderReplay.AtkLineups.RemoveAt(0);
			PlunderReplay.AtkLeaders.RemoveAt(0);
		}
        return list;
    }
    
    /// <summary>
    /// Resets the round state, builds the battle members from the stored lineup and sets the spell
    /// seed for the current mode. It caps battles at 80 rounds. Replays take the seed stored in
    /// their record, so a replay reproduces the same random sequence.
    /// </summary>
    private void InitialCampaignInfo()
    {
        CurRound = 0;
        killlist.Clear();
        Battle_Manager.FollowUpSkills.Clear();
        BattleMain.CreatePlayerMember(PlayerMembers, PlayerPets, m_CampaignType);
		BattleMain.MaxRound = 80;
        if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVE)
        {
			if (PlayerData.IsLogined)
				GoblinRound = Battle_Manager.GoblinRound;
			SpellInterface.seed = Battle_Manager.BattleSeed;
			BattleMain.AddStageTagBuff(Stageid);
        }
        else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVP)
        {
			if (Replay != null)
				SpellInterface.seed = Replay.Time;//攻击方seed
			else
				SpellInterface.seed = (int)(UnityEngine.Random.value * 100000);
        }
        else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_PLUNDER)
        {
			if (!PlayerData.IsLogined)
				return;
			// Number of defender groups. For example, 18 members give (18 - 6) / 6 = 2, and the
			// reward arrays get 3 entries, one per round plus one for the last stage.
			int round = (PlayerMembers.Length - 6) / 6;
			Battle_Manager.PlunderCoinRound = new int[round + 1];
			Battle_Manager.PlunderJadeRound = new int[round + 1];

			// Splits the target's coins and jade into per-round shares using the configured
			// percentages. The last entry gets whatever is left after the others, so truncation
			// never loses any of the total. Example: 1000 coins at 30% and 50% give 300, 500 and
			// then 1000 - 800 = 200.
			if (round == 2)
			{
				Battle_Manager.PlunderCoinRound[0] = (int)(UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Coins * (1.0 * GameData.GetRobGoldConfigure().TwoDefArray1) / 100);
				Battle_Manager.PlunderJadeRound[0] = (int)(UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Jade * (1.0 * GameData.GetRobGoldConfigure().TwoDefArray1) / 100);

				Battle_Manager.PlunderCoinRound[1] = (int)(UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Coins * (1.0 * GameData.GetRobGoldConfigure().TwoDefArray2) / 100);
				Battle_Manager.PlunderJadeRound[1] = (int)(UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Jade * (1.0 * GameData.GetRobGoldConfigure().TwoDefArray2) / 100);
			}
			else if (round == 3)
			{
				Battle_Manager.PlunderCoinRound[0] = (int)(UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Coins * (1.0 * GameData.GetRobGoldConfigure().DefArray1) / 100);
				Battle_Manager.PlunderJadeRound[0] = (int)(UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Jade * (1.0 * GameData.GetRobGoldConfigure().DefArray1)/ 100);

				Battle_Manager.PlunderCoinRound[1] = (int)(UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Coins * (1.0 * GameData.GetRobGoldConfigure().DefArray2) / 100);
				Battle_Manager.PlunderJadeRound[1] = (int)(UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Jade * (1.0 * GameData.GetRobGoldConfigure().DefArray2) / 100);

				Battle_Manager.PlunderCoinRound[2] = (int)(UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Coins * (1.0 * GameData.GetRobGoldConfigure().DefArray3) / 100);
				Battle_Manager.PlunderJadeRound[2] = (int)(UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Jade * (1.0 * GameData.GetRobGoldConfigure().DefArray3) / 100);
			}
			else
			{
				// Any other group count fills only slot 0, with the share left after the
				// configured gift-box percentage.
				Battle_Manager.PlunderCoinRound[0] = (int)(UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Coins * (1.0 * (100 - GameData.GetRobGoldConfigure().DefGiftbox)) / 100);
				Battle_Manager.PlunderJadeRound[0] = (int)(UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Jade * (1.0 * (100 - GameData.GetRobGoldConfigure().DefGiftbox)) / 100);
			}
			Battle_Manager.PlunderCoinRound[round] = UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Coins;
			Battle_Manager.PlunderJadeRound[round] = UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Jade;
			for (int i = 0; i < round; i++)
			{
				Battle_Manager.PlunderCoinRound[round] -= Battle_Manager.PlunderCoinRound[i];
				Battle_Manager.PlunderJadeRound[round] -= Battle_Manager.PlunderJadeRound[i];
			}
            SpellInterface.seed = PlunderSeed;
        }
        else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_PLUNDER_REPLAY)
        {
            SpellInterface.seed = PlunderReplay.Time;
        }
        else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_REALTIME)
        {
            SpellInterface.seed = 0;
        }
		else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_SIMULATE)
		{
			SpellInterface.seed = (int)(UnityEngine.Random.value * 100000);
		}
        else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVE_REPLAY)
        {
            GoblinRound = PvEReplay.GoblinRound;
            SpellInterface.seed = PvEReplay.Time;
			BattleMain.AddStageTagBuff(Stageid);
        }
		else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_TOWER)
		{
			SpellInterface.seed = Battle_Manager.BattleSeed;
			BattleMain.AddStageTagBuff(Stageid);
		}
		else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_MERCENARY)
		{
			SpellInterface.seed = (int)(UnityEngine.Random.value * 100000);
		}
        else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_WORLDBOSS)
        {
			SpellInterface.seed = 0;
			BattleMain.ProcBossBuffSkill(BossBuffs);
			BattleMain.AddStageTagBuff(Stageid);
		}
		else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_GUILD)
		{
			SpellInterface.seed = 0;
			BattleMain.AddStageTagBuff(Stageid);
		}
		else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_EXPEDITION)
		{
			SpellInterface.seed = (int)(UnityEngine.Random.value * 100000);
		}
    }
    
    /// <summary>
    /// Starts the whole campaign as one coroutine on this component.
    /// </summary>
    public void CampaignStart()
    {
        StartCoroutine(CampaignProc());
    }

	/// <summary>
	/// Asks the server to start a battle, using a random seed of up to 100000.
	/// </summary>
	private void SendBattleStartReq()
	{
		BattleProto.ReqBattleStart req = new BattleProto.ReqBattleStart();
		req.battleseed = (int)(UnityEngine.Random.value * 100000);
		Client.SendMsg<BattleProto.ReqBattleStart>(ProtoIDDefine.BATTLE_START_REQUEST, req);
	}

	/// <summary>
	/// Swaps the first two blocks of six, slots 0-5 and 6-11. The new array always has 12 slots, so
	/// members from slot 12 on are not carried over.
	/// </summary>
	public void SwitchPart()
	{
		BattleMember[] list = new BattleMember[12];
        for (int i = 0; i < 12; i++)
        {
			if (i < 6)
			{
				list[i] = PlayerMembers[i + 6];
			}
			else
			{
				list[i] = PlayerMembers[i - 6];
			}
        }
		PlayerMembers = list;
	}

	
    //活动流程协成
    public IEnumerator CampaignProc()
    {
        // Every branch below depends on the members and seed prepared here.
        InitialCampaignInfo();
        // PvE: rounds continue until EnterNextRound finds no more stage data or a round is lost. A
        // loss or overtime reports result 0 and stops at once.
        if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVE)
        {    
            while (EnterNextRound()) 
            {
                UnityEngine.Debug.Log(string.Format("PvESeed:{0} ", SpellInterface.seed));
                
                yield return StartCoroutine(m_BattleProc.BattleStart(new BattleInitInfo(CurRound, BattleType.BATTLE_TYPE_PVE, m_CurWorldLevelRound)));
                yield return StartCoroutine(BattleEnd());
                
                for (int k = 0; k < BattleMain.killlist.Count; k++)
                {
                    killlist.Add(BattleMain.killlist[k]);
                }
                for (int k = 0; k < BattleMain.SuperSkills.Count; k++)
                {
                    supers.Add(BattleMain.SuperSkills[k]);
                }
				// Marks the end of this round's super skills.
				supers.Add(null);

                if (BattleMain.Battlestate == BattleState.BATTLE_STATE_LOST || BattleMain.Battlestate == BattleState.BATTLE_STATE_OVERTIME)
                {                    
                    yield return StartCoroutine(SendCampaignResult(0));
                    yield return StartCoroutine(CampaignEnd());
                    yield break;
                }

                // The goblin fight follows the battle fought while CurRound equals GoblinRound +
                // 1. For example, GoblinRound 2 adds it after round 3. Its remaining HP is kept
                // for the PvE result report.
                if (GoblinRound == CurRound - 1)
                {
                    //goblin战斗
					BattleMain.RefreshStageState(m_CurWorldLevelRound, BattleMain.RefreshStageType.bGoblin, 0);
                    yield return StartCoroutine(m_BattleProc.BattleStart(new BattleInitInfo(CurRound, BattleType.BATTLE_TYPE_GOBLIN, null, false)));

                    goblinhp = m_BattleProc.GetGoblinHP();
                    for (int k = 0; k < BattleMain.SuperSkills.Count; k++)
                    {
                        supers.Add(BattleMain.SuperSkills[k]);
                    }
                    supers.Add(null);
                }                
            } 
            
			// Rating from the player's dead count: 0 dead gives 3, 1 to 3 dead give 2, and 4 or
			// more give 1.
			int result = 3;
            int deadcount = m_BattleProc.GetDeadCount();

			if (deadcount > 0 && deadcount < 4)
            {
                result = 2;
            }
            else if (deadcount > 3)
            {
                result = 1;
            }

            yield return StartCoroutine(SendCampaignResult(result));
			yield return StartCoroutine(BattleEnd());            
            yield return StartCoroutine(CampaignEnd());
        }
        else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVE_REPLAY)
        {            
            // PvE replay follows the same round sequence but passes the recorded super skills into
            // each battle and sends no result.
            while (EnterNextRound())
            {
                UnityEngine.Debug.Log(string.Format("PvEReplaySeed:{0} ", SpellInterface.seed));
                yield return StartCoroutine(m_BattleProc.BattleStart(new BattleInitInfo(CurRound, BattleType.BATTLE_TYPE_PVE_REPLAY, m_CurWorldLevelRound, PvEReplay.Supers)));
                yield return StartCoroutine(BattleEnd());
                if (BattleMain.Battlestate == BattleState.BATTLE_STATE_LOST || BattleMain.Battlestate == BattleState.BATTLE_STATE_OVERTIME)
                {
                    yield return StartCoroutine(CampaignEnd());
                    yield break;
                }
                if (GoblinRound == CurRound - 1)
                {
                    //goblin战斗
					BattleMain.RefreshStageState(m_CurWorldLevelRound, BattleMain.RefreshStageType.bGoblin, 0);
                    yield return StartCoroutine(m_BattleProc.BattleStart(new BattleInitInfo(CurRound, BattleType.BATTLE_TYPE_GOBLIN_REPLAY, PvEReplay.Supers)));
                }                
            }
            yield return StartCoroutine(BattleEnd());
            yield return StartCoroutine(CampaignEnd());
        }
        
        else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVP)
        {   
            // PvP runs the recorded fight once, compares the outcome with the record, rebuilds the
            // members through InitialCampaignInfo with the same seed, and then runs the battle
            // again. The second run passes false as the last BattleInitInfo argument.
            CurRound++;
            UnityEngine.Debug.Log(string.Format("PvPSeed:{0} ", SpellInterface.seed));
			if (bvirtualfight == true)
			{
				int i = 0;
				int[] x = new int[3];
				while (i < fightcount)
				{
                	yield return StartCoroutine(m_BattleProc.BattleStart(new BattleInitInfo(CurRound, BattleType.BATTLE_TYPE_PVP, Replay, this.bskipcast)));
					// The counter index is the battle state's integer value minus 2. The log line
					// below reads index 0 as wins, 1 as losses and 2 as overtime.
					x[((int)BattleMain.Battlestate - 2)] ++;
					++i;
				}
				UnityEngine.Debug.Log("WinCount" + "=" + x[0] + "," + "LostCount" + "=" + x[1] + "," + "OverTimeCount" + "=" + x[2]);
			}
			else
			{
				yield return StartCoroutine(m_BattleProc.BattleStart(new BattleInitInfo(CurRound, BattleType.BATTLE_TYPE_PVP, Replay, true)));
			}
			PvPResult = (BattleMain.Battlestate == BattleState.BATTLE_STATE_WIN) ? 1 : 2;
			// When the local result disagrees with the recorded Replay.Result, the members on the
			// side the record says won are flagged bCheat before the replayed battle runs. A
			// recorded result of 1 marks slots 0-5, any other value marks slots 6-11.
			if (Replay != null && PvPResult != Replay.Result)
			{
				int startindex = (Replay.Result == 1) ? 0 : 6;
				for (int i = startindex; i < startindex + 6; ++i)
				{
					if (PlayerMembers[i] != null)
					{
						PlayerMembers[i].bCheat = true;
					}
				}
			}
			// Rebuilds the members and resets CurRound to 0 before the second run, so the
			// increment below puts that run at round 1 again.
			InitialCampaignInfo();
			CurRound++;
			yield return StartCoroutine(m_BattleProc.BattleStart(new BattleInitInfo(CurRound, BattleType.BATTLE_TYPE_PVP, Replay , false)));
            yield return StartCoroutine(BattleEnd());
            yield return StartCoroutine(CampaignEnd());

        }
 		else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_EXPEDITION)
        {
            CurRound++;
            UnityEngine.Debug.Log(string.Format("ExpeditionSeed:{0} ", SpellInterface.seed));
			yield return StartCoroutine(m_BattleProc.BattleStart(new BattleInitInfo(CurRound, BattleType.BATTLE_TYPE_EXPEDITION, null, this.bskipcast)));
            if (BattleMain.Battlestate == BattleState.BATTLE_STATE_LOST || BattleMain.Battlestate == BattleState.BATTLE_STATE_OVERTIME)
            {                    
                yield return StartCoroutine(SendCampaignResult(0));
                yield return StartCoroutine(CampaignEnd());
                yield break;
            }
			// Expedition rating: 0 dead gives 3, 1 dead gives 2, and 2 or more give 1. A loss or
			// overtime has already reported 0 above.
			int result = 3;
            int deadcount = m_BattleProc.GetDeadCount();
			if (deadcount > 1)
			{
				result = 1;
			}
			else if (deadcount == 1)
			{
				result = 2;
			}
			
            yield return StartCoroutine(SendCampaignResult(result));
			yield return StartCoroutine(BattleEnd());
            yield return StartCoroutine(CampaignEnd());

        }
        else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_REALTIME)
        {
			// The mode is switched to PVP before the battle, so later mode checks treat a realtime
			// fight as PvP.
			CurRound++;
			m_CampaignType = CampaignType.CAMPAIGN_TYPE_PVP;
            yield return StartCoroutine(m_BattleProc.BattleStart(new BattleInitInfo(CurRound, BattleType.BATTLE_TYPE_REALTIME, Replay , this.bskipcast)));
			yield return StartCoroutine(BattleEnd());
            yield return StartCoroutine(CampaignEnd());
        }
		else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_PLUNDER)
        {            
            while (EnterNextRound())
            {
                // Within one round the battle is fought again, with a new result sent each time,
                // until it ends in neither a loss nor overtime. EnterNextRound is not called in
                // between, so CurRound stays the same.
                do
                {
                    UnityEngine.Debug.Log(string.Format("PlunderSeed:{0} ", SpellInterface.seed));
                    yield return StartCoroutine(m_BattleProc.BattleStart(new BattleInitInfo(CurRound, BattleType.BATTLE_TYPE_PLUNDER, null, false)));
                    int plunderResult = (BattleMain.Battlestate == BattleState.BATTLE_STATE_WIN) ? 1 : 0;
                    yield return StartCoroutine(UI_PVPBattleEnd.SendPlunderResult(plunderResult, m_BattleProc.GetBattleMemberInfo(), BattleMain.SuperSkills, m_BattleProc.GetMemberHPPercent()));
                    yield return StartCoroutine(BattleEnd());
                }
                while (BattleMain.Battlestate == BattleState.BATTLE_STATE_LOST || BattleMain.Battlestate == BattleState.BATTLE_STATE_OVERTIME);
            }
			// After all defender groups, a final PLUNDER_EX battle runs.
			yield return StartCoroutine(m_BattleProc.BattleStart(new BattleInitInfo(CurRound, BattleType.BATTLE_TYPE_PLUNDER_EX,null,false)));
			yield return StartCoroutine(BattleEnd());
            yield return StartCoroutine(CampaignEnd());
        }
		else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_SIMULATE)
		{
			while (EnterNextRound())
			{
				do
				{
					yield return StartCoroutine(m_BattleProc.BattleStart(new BattleInitInfo(CurRound, BattleType.BATTLE_TYPE_PLUNDER, null, false)));
					yield return StartCoroutine(BattleEnd());
				}
				while (BattleMain.Battlestate == BattleState.BATTLE_STATE_LOST || BattleMain.Battlestate == BattleState.BATTLE_STATE_OVERTIME);
			}
			yield return StartCoroutine(CampaignEnd());
		}
		else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_MERCENARY)
		{            
            CurRound++;
            yield return StartCoroutine(m_BattleProc.BattleStart(new BattleInitInfo(CurRound, BattleType.BATTLE_TYPE_MERCENARY, null , false)));
            yield return StartCoroutine(BattleEnd());
            yield return StartCoroutine(CampaignEnd());
        }
		else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_TOWER)
		{            
			// Tower rounds work like PvE rounds. When every round is won, the stage is marked won
			// and its star count is sent as the result.
			while (EnterNextRound())
			{
				UnityEngine.Debug.Log(string.Format("TowerSeed:{0} ", SpellInterface.seed));
                yield return StartCoroutine(m_BattleProc.BattleStart(new BattleInitInfo(CurRound, BattleType.BATTLE_TYPE_TOWER, m_CurWorldLevelRound)));
                yield return StartCoroutine(BattleEnd());

                if (BattleMain.Battlestate == BattleState.BATTLE_STATE_LOST || BattleMain.Battlestate == BattleState.BATTLE_STATE_OVERTIME)
                {                    
                    yield return StartCoroutine(SendCampaignResult(0));
                    yield return StartCoroutine(CampaignEnd());
                    yield break;
                }
			}
			m_BattleProc.SetTowerStageWin();
			yield return StartCoroutine(SendCampaignResult(m_BattleProc.GetTowerStageStar()));
			yield return StartCoroutine(BattleEnd());
            yield return StartCoroutine(CampaignEnd());
		}
		else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_WORLDBOSS)
		{            
			while (EnterNextRound())
            {
                UnityEngine.Debug.Log(string.Format("WorldBossSeed:{0} ", SpellInterface.seed));
                yield return StartCoroutine(m_BattleProc.BattleStart(new BattleInitInfo(CurRound, BattleType.BATTLE_TYPE_WORLDBOSS, m_CurWorldLevelRound)));
                yield return StartCoroutine(BattleEnd());
                if (BattleMain.Battlestate == BattleState.BATTLE_STATE_LOST || BattleMain.Battlestate == BattleState.BATTLE_STATE_OVERTIME)
                {
                    yield return StartCoroutine(SendCampaignResult(0));
                    yield return StartCoroutine(CampaignEnd());
                    yield break;
                }
            }
			// World boss results do not use the argument. SendCampaignResult reports the super
			// skills and damage dealt instead.
			yield return StartCoroutine(SendCampaignResult(0));
            yield return StartCoroutine(BattleEnd());
            yield return StartCoroutine(CampaignEnd());
		}
 		else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_GUILD)
        {            
            // Guild rounds collect kills and super skills like PvE and use the same dead-count
            // rating.
            while (EnterNextRound())
            {
                UnityEngine.Debug.Log(string.Format("GUILDSeed:{0} ", SpellInterface.seed));
                yield return StartCoroutine(m_BattleProc.BattleStart(new BattleInitInfo(CurRound, BattleType.BATTLE_TYPE_GUILD, m_CurWorldLevelRound)));
                yield return StartCoroutine(BattleEnd());
                
                for (int k = 0; k < BattleMain.killlist.Count; k++)
                {
                    killlist.Add(BattleMain.killlist[k]);
                }
                for (int k = 0; k < BattleMain.SuperSkills.Count; k++)
                {
                    supers.Add(BattleMain.SuperSkills[k]);
                }
				supers.Add(null);

                if (BattleMain.Battlestate == BattleState.BATTLE_STATE_LOST || BattleMain.Battlestate == BattleState.BATTLE_STATE_OVERTIME)
                {                    
                    yield return StartCoroutine(SendCampaignResult(0));
                    yield return StartCoroutine(CampaignEnd());
                    yield break;
                }
            }
			int result = 3;
            int deadcount = m_BattleProc.GetDeadCount();
			if (deadcount > 0 && deadcount < 4)
			{
				result = 2;
			}
			else if (deadcount > 3)
			{
				result = 1;
			}

            yield return StartCoroutine(SendCampaignResult(result));
			yield return StartCoroutine(BattleEnd());            
            yield return StartCoroutine(CampaignEnd());
        }

        else
        {
            // Remaining mode, the plunder replay. Each attempt loads the next recorded attacker
            // lineup into slots 0-5. When the record runs out, the display is closed and the
            // campaign ends early.
            while (EnterNextRound())
            {
                do
                {
                    BattleMember[] atklineup = CombineLineup(1);
					if (atklineup == null)
					{
						yield return StartCoroutine(BattleEnd());
                        yield return StartCoroutine(CampaignEnd());
						yield break;
					}
                    BattleMain.ChangeAttackLineup(atklineup);
                    CurBattleCount++;
                    UnityEngine.Debug.Log(string.Format("PlunderSeed:{0} ", SpellInterface.seed));
                    yield return StartCoroutine(m_BattleProc.BattleStart(new BattleInitInfo(CurRound, BattleType.BATTLE_TYPE_PLUNDER_REPLAY, PlunderReplay.Supers)));
                    yield return StartCoroutine(BattleEnd());
                }
                while (BattleMain.Battlestate == BattleState.BATTLE_STATE_LOST || BattleMain.Battlestate == BattleState.BATTLE_STATE_OVERTIME);
            }
            yield return StartCoroutine(m_BattleProc.BattleStart(new BattleInitInfo(CurRound, BattleType.BATTLE_TYPE_PLUNDER_EX, PlunderReplay.Supers)));
            yield return StartCoroutine(BattleEnd());
            yield return StartCoroutine(CampaignEnd());
        }
    }

    //换阵营or变换周数
    private bool EnterNextRound()
    {
        CurRound++;
        if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVE || m_CampaignType == CampaignType.CAMPAIGN_TYPE_TOWER)
        {
            UnityEngine.Debug.Log("m_StageInfo.StageID: ");
            tbl_WorldLevelRound pNextRound = GameData.FindStageRoundInfo(Stageid, CurRound);
            if (pNextRound == null)
            {
                return false;
            }
            m_FirstTime = StageWrapper.IsStageCleared(Stageid) == false;
            m_CurWorldLevelRound = pNextRound;
			BattleMain.RefreshStageState(m_CurWorldLevelRound,BattleMain.RefreshStageType.bNormal, 0);
        }
		else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_WORLDBOSS)
		{
			UnityEngine.Debug.Log("m_StageInfo.StageID: ");
            tbl_WorldLevelRound pNextRound = GameData.FindStageRoundInfo(Stageid, CurRound);
            if (pNextRound == null)
            {
                return false;
            }
            m_CurWorldLevelRound = pNextRound;
			BattleMain.RefreshStageState(m_CurWorldLevelRound, BattleMain.RefreshStageType.bWorldBoss, Majorlv);
		}
		else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_GUILD)
		{
			UnityEngine.Debug.Log("m_StageInfo.StageID: ");
            tbl_WorldLevelRound pNextRound = GameData.FindStageRoundInfo(Stageid, CurRound);
            if (pNextRound == null)
            {
                return false;
            }
            m_CurWorldLevelRound = pNextRound;
			BattleMain.RefreshStageState(m_CurWorldLevelRound, BattleMain.RefreshStageType.bGuild, 0);
		}

        else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVE_REPLAY)
        {
            UnityEngine.Debug.Log("m_StageInfo.StageID: ");
            tbl_WorldLevelRound pNextRound = GameData.FindStageRoundInfo(Stageid, CurRound);
            if (pNextRound == null)
            {
                return false;
            }
            m_FirstTime = false;
            m_CurWorldLevelRound = pNextRound;
			BattleMain.RefreshStageState(m_CurWorldLevelRound, BattleMain.RefreshStageType.bNormal, 0);
        }
		else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_PLUNDER || m_CampaignType == CampaignType.CAMPAIGN_TYPE_SIMULATE)
        {            
            return BattleMain.SwitchPlayerMember(CurRound);
        }
        else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_PLUNDER_REPLAY)
        {
            // Defender groups are 1-based here: CurRound 1 shows lineup[0] in team 1's header.
            if (CurRound <= PlunderReplay.defender.lineup.Length)
            {
                Battle_Manager.Teams[1].m_Members = PlunderReplay.defender.lineup[CurRound - 1];
            }
            return BattleMain.SwitchPlayerMember(CurRound);
        }
        return true;
    }

    //计算轮数
    public static int CalcRounds()
    {
        if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVE || m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVE_REPLAY
			 || m_CampaignType == CampaignType.CAMPAIGN_TYPE_TOWER)
        {
            int i = 1;
            for (; GameData.FindStageRoundInfo(Stageid, i) != null; i++) ;
            return i - 1;
        }
        else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVP)
        {
            return 1;
        }
        else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_PLUNDER || m_CampaignType == CampaignType.CAMPAIGN_TYPE_PLUNDER_REPLAY)
        {
            return ((BattleMain.BattleMembers.Length - 6) / 6) + 1;
        }
        else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_SIMULATE)
        {
            return ((BattleMain.BattleMembers.Length - 6) / 6); 
        }
        return 1;
    }

    public bool IsStroyStage()
    {
        return StageWrapper.StoryStage;
    }

    /// <summary>
    /// Reports the campaign outcome for the PvE, tower, expedition, world boss and guild modes. The
    /// report is sent only when the player's total hero combat power is above 0, except for guild,
    /// which reports either way. Other modes send nothing.
    /// </summary>
    public IEnumerator SendCampaignResult(int result)
    {

		if (HeroWrapper.GetAllHeroCombatPower(PlayerData.DataCheck == 1) > 0)
		{
			if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVE || m_CampaignType == CampaignType.CAMPAIGN_TYPE_TOWER)
			{
                yield return StartCoroutine(StageWrapper.PveBattleResult(this, result, goblinhp, killlist, supers));
			}
			else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_EXPEDITION)
			{
				yield return StartCoroutine(StageWrapper.ExpeditionResult(this, result, m_BattleProc.GetBattleMemberInfoHpSp(), m_BattleProc.GetTargetMemberInfoHpSp()));
			}
			else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_WORLDBOSS)
			{
				yield return StartCoroutine(StageWrapper.BossBattleResult(this, BattleMain.SuperSkills, (int)BattleMain.Damage));
			}
			else if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_GUILD)
			{
                yield return StartCoroutine(StageWrapper.GuildStageBattleResult(this, BattleMain.SuperSkills, BattleMain.GetDeltaHp(), BattleMain.GetRemainHp()));
			}
		}
		else 
		{
			if (m_CampaignType == CampaignType.CAMPAIGN_TYPE_GUILD)
			{
                yield return StartCoroutine(StageWrapper.GuildStageBattleResult(this, BattleMain.SuperSkills, BattleMain.GetDeltaHp(), BattleMain.GetRemainHp()));
			}
		}
    }
    
    /// <summary>
    /// Waits for the display manager to finish its end-of-battle sequence.
    /// </summary>
    IEnumerator BattleEnd()
    {
        yield return StartCoroutine(Battle_Manager.DispManager.BattleEnd());
    }
    
    /// <summary>
    /// Waits for the display manager to finish its end-of-campaign sequence.
    /// </summary>
    IEnumerator CampaignEnd()
    {
        yield return StartCoroutine(Battle_Manager.DispManager.CampaignEnd());
    }
}
