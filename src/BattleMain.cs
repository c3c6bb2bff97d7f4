/*
 * Runs one turn-based battle between two six-slot sides held in static arrays, with slots 0–5 for
 * the player side and 6–11 for the enemy side. CreatePlayerMember, RefreshStageState,
 * SwitchPlayerMember and ChangeAttackLineup fill BattleMembers and Members. BattleStart then runs
 * InitialBattleInfo and then BattleProc, which plays the opening aura, guild and scene skills and
 * loops AssembleBattleNode and CastBattleNode until CheckBattleState reports that the fight is no
 * longer underway. Each node's spells are resolved at once by Cast and collected in the shared
 * battlenode for playback; after playback the state is either snapshotted by MemberClone or rolled
 * back by MemberCloneReverse. Special skills are picked automatically, requested through
 * PrepareSuperSkill or replayed from battleinitInfo.m_Supers, and tower star progress is tracked
 * through CheckStarCondition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//战场类
public class BattleMain : MonoBehaviour {

	/// <summary>
	/// Selects how RefreshStageState fills enemy slots 6–11: bGoblin places one generated unit in
	/// slot 7, bWorldBoss and bGuild build creatures from the round's enemy IDs with extra level or
	/// HP setup, and bNormal, like any value not listed, takes the plain creature path.
	/// </summary>
	public enum RefreshStageType
	{
		bGoblin = 0,
		bWorldBoss = 1,
		bNormal = 2,
        bGuild = 3,
	}

    public const int DEFTEAM = 6;
    /// <summary>
    /// Combo counters, each with a Clone twin that MemberClone saves and MemberCloneReverse
    /// restores, so a rolled-back node also undoes its combo changes.
    /// </summary>
    public static int Combo = 0;
    public static int ComboClone = 0;
    public static int ComboMax = 0;
    public static int ComboMaxClone = 0;
    public static int ComboPart = 0;
    public static int ComboPartClone = 0;

    /// <summary>
    /// Live units by slot: 0–5 player side, 6–11 enemy side. CreatePlayerMember replaces this array
    /// with one as long as the lineup, so it can hold later enemy waves at index 12 and above.
    /// </summary>
    public static BattleObject[] BattleMembers = new BattleObject[12];
    /// <summary>
    /// Snapshot of BattleMembers taken after each completed node; MemberCloneReverse rebuilds the
    /// live units from fresh clones of it.
    /// </summary>
    public static BattleObject[] BattleMembersClone = new BattleObject[12];
    /// <summary>
    /// Lineup data parallel to BattleMembers by index; in plunder and expedition setups its HP and
    /// SP fields are read as percentages of the unit's maximum.
    /// </summary>
    public static BattleMember[] Members;
    /// <summary>
    /// Pet sets per side, indexed by slot / 6; enemy wave entries at index 12 and above use set 1.
    /// </summary>
    public static NTM_Pet[][] PetMembers;

    /// <summary>
    /// Node being assembled and played. A SuperIndex of -1 means no special skill is pending, and
    /// each rebuild of the node carries SuperIndex and SuperState forward.
    /// </summary>
    public static BattleNode battlenode = new BattleNode();
	/// <summary>
	/// PrepareSuperSkill refuses every request unless this is underway; OnDestroy sets it back to
	/// underway.
	/// </summary>
	public static BattleState Battlestate = BattleState.BATTLE_STATE_UNDERWAY;
	/// <summary>
	/// Count of main actions in this battle; CheckBattleState compares it with MaxRound, and
	/// recorded special skills are matched on it together with SubActionTimes.
	/// </summary>
	public static int ActionTimes;
	public static int SubActionTimes;
	/// <summary>
	/// Cleared at battle start; BattleProc forces a win when it is 1 and a loss when it is 2.
	/// </summary>
	private int bHack;
	public static BattleInitInfo battleinitInfo;
    public static List<int> killlist = new List<int>();
    /// <summary>
    /// Incremented by GetActionMember each time a player-side unit is picked; bosses and units with
    /// ID 12001 act when it is a positive multiple of their action interval.
    /// </summary>
    public static int PlayerActionTime = 0;
    public static int PlayerActionTimeClone = 0;
    /// <summary>
    /// Slot predicted to act next, or -1; it is the target of special skills with TargetType 50 and
    /// is set back to -1 by MemberClone.
    /// </summary>
    public static int NextActionEnemy = 0;
    public static bool bNextAction = false;
    /// <summary>
    /// Side controlled locally in realtime battles; PrepareSuperSkill shifts an active request by
    /// PlayerPart * 6.
    /// </summary>
    public static int PlayerPart = 0;
    /// <summary>
    /// Non-null only in tower battles; CheckStarCondition and GetStarParam do nothing while it is
    /// null.
    /// </summary>
    public static tbl_towers_info TowerStage = null;
    /// <summary>
    /// Three star flags: index 0 is set by SetTowerStageWin, indices 1 and 2 by the stage's two
    /// star conditions in CheckStarCondition.
    /// </summary>
    public static int[] TowerStar;
    /// <summary>
    /// Progress counters matching each entry of TowerStar.
    /// </summary>
    public static int[] TowerParam;
    /// <summary>
    /// Snapshot copies of the tower arrays, written by MemberClone and read back by
    /// PrepareSuperSkill when a request stops a node.
    /// </summary>
    public static int[] TowerStarClone;
    public static int[] TowerParamClone;
    /// <summary>
    /// Player units kept between plunder fights, keyed by RoleID; ChangeAttackLineup takes units
    /// back out so their current state carries over.
    /// </summary>
    public static Dictionary<int, BattleObject> MemberPool = new Dictionary<int, BattleObject>();
    /// <summary>
    /// Special skills used in this battle, in order; WriteLastReplay stores them in the saved
    /// replay.
    /// </summary>
    public static List<SuperSkillNode> SuperSkills = new List<SuperSkillNode>();
    public static List<SuperSkillNode> SuperSkillsClone = new List<SuperSkillNode>();
    /// <summary>
    /// Action limit for the current round, set by RefreshStageState from the round's MaxTime.
    /// </summary>
    public static int MaxRound;
    public static float Damage = 0;
    /// <summary>
    /// Clones of all 12 slots taken at battle start by SaveBattleStartInfo.
    /// </summary>
    public static BattleObject[] LastReplayMembers = new BattleObject[12];

	void Awake () {
	}
	
	void Start () {
	}

    void OnDestroy()
    {
        // Without this reset the static state would still hold a finished result, and
        // PrepareSuperSkill would refuse requests in the next battle.
        Battlestate = BattleState.BATTLE_STATE_UNDERWAY;
    }
	
    void OnGUI()
    {
        
    }

    void Update()
    {

    }

    /// <summary>
    /// Returns 0 unless star 0 is set; otherwise sums all three flags, so star 0 with one condition
    /// met gives 1 + 1 + 0 = 2.
    /// </summary>
    public int GetTowerStageStar()
    {
        if (TowerStar == null)
            return 0;
        if (TowerStar[0] == 0)
            return 0;
        return TowerStar[0] + TowerStar[1] + TowerStar[2];
    }

    public void SetTowerStageWin()
    {
        // TowerStar exists only after round 1 of a tower battle has been initialised, so this must
        // not run before that.
        TowerStar[0] = 1;
    }

    public static void DebugLog(string content)
    {
        Debug.Log(content);
    }

    public IEnumerator BattleStart(BattleInitInfo info)
    {
        // The initialisation coroutine, including the opening display, must finish before the
        // battle loop starts.
        yield return StartCoroutine(InitialBattleInfo(info));
        yield return StartCoroutine(BattleProc());
    }

    /// <summary>
    /// Builds one row per player slot: the hero's index from HeroWrapper, then HP and SP as
    /// truncated percentages, e.g. 450 of 1000 HP gives 45. Rows for empty slots or members whose
    /// lineup HP is 0 or less stay all zero. Liveness is read from Members but the percentages come
    /// from BattleMembers.
    /// </summary>
    public int[][] GetBattleMemberInfoHpSp()
    {
        int[][] ret = new int[6][];
        for (int i = 0; i < 6; ++i )
        {
            ret[i] = new int[3];
            if (Members[i] == null || Members[i].HP <= 0)
                continue;

            ret[i][0] = HeroWrapper.GetHeroByID(Members[i].RoleID).index;
            ret[i][1] = (int)(BattleMembers[i].CurHP * 1.0f / BattleMembers[i].MaxHP * 100);
            ret[i][2] = (int)(BattleMembers[i].CurSP * 1.0f / BattleMembers[i].MaxSP * 100);
        }

        return ret;
    }

    /// <summary>
    /// Returns HP and SP percentages for enemy slots 6–11 in rows 0–5; rows for empty slots stay
    /// null, so callers must check each row before reading it.
    /// </summary>
    public int[][] GetTargetMemberInfoHpSp()
    {
        int[][] ret = new int[6][];
        for (int i = 0; i < 6; ++i)
        {
            if (BattleMembers[i + 6] == null)
                continue;

            ret[i] = new int[2];
            ret[i][0] = (int)(BattleMembers[i + 6].CurHP * 1.0f / BattleMembers[i + 6].MaxHP * 100);
            ret[i][1] = (int)(BattleMembers[i + 6].CurSP * 1.0f / BattleMembers[i + 6].MaxSP * 100);
        }

        return ret;
    }

    /// <summary>
    /// Marks 1 for each player slot whose lineup member exists with HP above 0, and 0 for the rest.
    /// </summary>
    public int[] GetBattleMemberInfo()
    {
        int[] ret = new int[6];
        for (int i = 0; i < 6; ++i)
        {
            if (Members[i] == null || Members[i].HP <= 0)
                continue;

            ret[i] = 1;
        }

        Debug.Log(string.Format("MemberInfo {0} ", ret));
        return ret;
    }

    public int[] GetMemberHPPercent()
    {
        int[] ret = new int[6];
        for (int i = 0; i < 6; ++i)
        {
            if (BattleMembers[i] == null)
                continue;

            // Multiplying before dividing keeps integer precision, e.g. 333 * 100 / 1000 gives 33;
            // empty slots stay 0.
            ret[i] = BattleMembers[i].CurHP * 100 / BattleMembers[i].MaxHP;
        }

        Debug.Log(string.Format("MemberHP {0} ", ret));
        return ret;
    }

    void SaveBattleStartInfo()
    {
        // Runs after the opening display, so a replay starts from the state the display left
        // behind.
        for (int i = 0; i < 12; ++i)
        {
            if (BattleMembers[i] == null)
                LastReplayMembers[i] = null;
            else
                LastReplayMembers[i] = BattleMembers[i].Clone();
        }
    }

    void WriteLastReplay()
    {
        // The special-skill list is copied into the replay just before it is serialised to
        // replay.dat under the persistent data path.
        CampaignMain.lastreplay.SuperSkills = SuperSkills.ToArray();

        GlobalTools.WriteToFile(Application.persistentDataPath + "/replay.dat", GameJson.ToJson(CampaignMain.lastreplay));
    }


    /// <summary>
    /// Resets per-battle counters, adds starting SP in round 1, sets up tower stars, plays the
    /// opening display and takes the start snapshots; the state becomes BATTLE_STATE_START only
    /// after all of this.
    /// </summary>
    private IEnumerator InitialBattleInfo(BattleInitInfo info)
    {
        bHack = 0;
		
		ActionTimes = 0;
		SubActionTimes = 0;
		Combo = 0;
        ComboPart = 0;
        NextActionEnemy = -1;
        PlayerActionTime = 0;
        battleinitInfo = info;
        killlist.Clear();
		battlenode = new BattleNode();
        SuperSkills.Clear();
        Damage = 0f;

        // Starting SP is added only in round 1 and never in goblin battles, so units carried into
        // later rounds keep their SP. Stage-based types use the stage's InitSP, the others the
        // global InitSoulValue.
        if (info.m_Round == 1 && (info.m_BattleType != BattleType.BATTLE_TYPE_GOBLIN && info.m_BattleType != BattleType.BATTLE_TYPE_GOBLIN_REPLAY))
        {
            ComboMax = 0;
            for (int i = 0; i < 12; ++i)
            {
                if (BattleMembers[i] != null)
                {
                    if (info.m_BattleType == BattleType.BATTLE_TYPE_PVE || info.m_BattleType == BattleType.BATTLE_TYPE_TOWER || 
                        info.m_BattleType == BattleType.BATTLE_TYPE_PVE_REPLAY || info.m_BattleType == BattleType.BATTLE_TYPE_GUILD)
                        BattleMembers[i].CurSP += battleinitInfo.m_StageInfo.InitSP;
                    else
                        BattleMembers[i].CurSP += GameConfig.InitSoulValue;
                }
            }
        }

        // Tower tracking is created only in round 1; later rounds keep the arrays and counters
        // built up earlier.
        if (info.m_BattleType == BattleType.BATTLE_TYPE_TOWER)
        {
            if (info.m_Round == 1)
            {
                TowerStar = new int[3];
                TowerParam = new int[3];
                TowerStage = null;
                TowerStage = GameData.FindTowersInfo(info.m_StageInfo.ID);
                // Conditions 5, 8 and 9 are passed param 0 so their stars start as met; any later
                // call with a non-zero param clears them.
                CheckStarCondition(5);
                CheckStarCondition(8);
                CheckStarCondition(9);

                // Condition 17 is met when the count of occupied player slots is at most the
                // star's threshold, e.g. 4 members against a threshold of 4.
                int count = 0;
                for (int i = 0; i < 6; ++i)
                {
                    if (BattleMembers[i] != null)
                        count++;
                }

                CheckStarCondition(17, count);
            }
        }
        else
            TowerStage = null;

        // The opening display is shown with the PvP type and the realtime type is put back
        // afterwards, so only the display code sees PvP.
        if (info.m_BattleType == BattleType.BATTLE_TYPE_REALTIME)
        {
            info.m_BattleType = BattleType.BATTLE_TYPE_PVP;
            if (!info.m_bskipcast)
                yield return StartCoroutine(Battle_Manager.DispManager.BattleStart(info));
            info.m_BattleType = BattleType.BATTLE_TYPE_REALTIME;
        }
        else if (info.m_BattleType == BattleType.BATTLE_TYPE_WORLDBOSS)
        {
            yield return StartCoroutine(Battle_Manager.DispManager.BattleStart(info));
        }
        else
        {
            if (!info.m_bskipcast)
                yield return StartCoroutine(Battle_Manager.DispManager.BattleStart(info));
        }

        // Both snapshots are taken after the display, so anything it changes belongs to the
        // starting state.
        SaveBattleStartInfo();
        MemberClone();

        Battlestate = BattleState.BATTLE_STATE_START;
    }

    /// <summary>
    /// Returns a 3×2 table: column 0 holds each star's progress counter and column 1 the threshold
    /// from the stage's star definition; null outside tower battles.
    /// </summary>
    public static int[,] GetStarParam()
    {
        if (TowerStage == null)
            return null;

        int[,] param = new int[3, 2];
        param[0, 0] = TowerParam[0];
        param[1, 0] = TowerParam[1];
        param[2, 0] = TowerParam[2];
        param[0, 1] = TowerStage.GetStar1[1];
        param[1, 1] = TowerStage.GetStar2[1];
        param[2, 1] = TowerStage.GetStar3[1];
        return param;
    }

    /// <summary>
    /// Updates only stars 1 and 2, and only when the first entry of their definition equals the
    /// given condition. Each definition is read as [condition, threshold, extra], with extra used
    /// only by condition 3. Callers pass the event's value in param; counting conditions ignore it.
    /// </summary>
    public static void CheckStarCondition(int condition, int param = 0)
    {
        if (TowerStage == null)
            return;

        for (int i = 1; i < 3; ++i)
        {
            int[] starid = i == 1 ? TowerStage.GetStar2 : TowerStage.GetStar3;
            if (starid[0] == condition)
            {
                switch (condition)
                {
                    // Keeps the highest param seen as progress and sets the star once param
                    // reaches the threshold; this case never clears the star.
                    case 2://单场景击杀X个敌人
                    case 6:
                        if (TowerParam[i] < param)
                            TowerParam[i] = param;
                        if (param >= starid[1])
                            TowerStar[i] = 1;
                        break;
                    // Counts only calls whose param equals the definition's third entry; with
                    // threshold 2 and extra 3, the star is set on the second call with param 3.
                    case 3://连续击杀X次敌人
                        if (param == starid[2])
                        {
                            TowerParam[i]++;
                            if (TowerParam[i] >= starid[1])
                                TowerStar[i] = 1;
                        }
                        break;
                    // Each call adds one to progress, and the star is set once the count reaches
                    // the threshold.
                    case 4://使用了X次全队技
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 18:
                        TowerParam[i]++;
                        if (TowerParam[i] >= starid[1])
                            TowerStar[i] = 1;
                        break;
                    // Met when param is at or below the threshold, e.g. a value of 5 against a
                    // limit of 6.
                    case 7://X个回合内通关
                    case 17://队伍少于X人
                        if (param <= starid[1])
                            TowerStar[i] = 1;
                        break;
                    // Set while param is 0 and cleared by any non-zero param, so one later failure
                    // removes the star.
                    case 5://阵容全员存活
                    case 8:
                    case 9:
                        if (param == 0)
                            TowerStar[i] = 1;
                        else
                            TowerStar[i] = 0;
                        break;
                    case 16://通关
                        TowerStar[i] = 1;
                        break;

                    default:
                        break;
                }
            }
        }
    }

    //获取死亡人数
    public int GetDeadCount()
    {
        // Counts player slots whose unit reports dead; empty slots are skipped.
        int iCount = 0;
        for (int i = 0; i < 6; ++i)
        {
            if (BattleMembers[i] == null)
                continue;

            if (BattleMembers[i].IsDead())
                iCount++;
        }
        return iCount;
    }

    public static int GetAliveCount(int part)
    {
        int iCount = 0;
        // part 0 counts slots 0–5 and any other value counts slots 6–11; empty slots and dead
        // units are not counted.
        int index = part == 0 ? 0 : 6;

        for (int i = index; i < index + 6; ++i)
        {
            if (BattleMembers[i] == null)
                continue;

            if (!BattleMembers[i].IsDead())
                iCount++;
        }
        return iCount;
    }

    public int GetGoblinHP()
    {
        // Sums HP lost (MaxHP - CurHP) by enemy units with ID 12001, e.g. one such unit at 700 of
        // 1000 gives 300.
        int iCount = 0;
        for (int i = 6; i < 12; ++i)
        {
            if (BattleMembers[i] == null || BattleMembers[i].GetID() != 12001)
                continue;

            iCount += BattleMembers[i].MaxHP - BattleMembers[i].CurHP;
        }
        return iCount;
    }

    public static int[] GetDeltaHp()
    {
        // For each enemy slot, HP lost against the starting HP stored for the guild stage, which
        // is MaxHP * enemy_hp / 10000: MaxHP 2000 with enemy_hp 5000 starts at 1000, and ending at
        // 400 gives 600.
        int[] ret = new int[6];
        for (int i = 6; i < 12; ++i)
        {
            if (BattleMembers[i] == null)
                continue;

            int oldhp = (int)(1.0f * BattleMembers[i].MaxHP * UI_GuildBattle.GetGuildStageByDungeonID(StageWrapper.DungeonID).hp_list[i - 6].enemy_hp / 10000.0f);
            ret[i - 6] = oldhp - BattleMembers[i].CurHP;
        }
        return ret;
    }

    public static int[] GetRemainHp()
    {
        // Current HP of enemy slots 6–11 in entries 0–5, with 0 for empty slots.
        int[] ret = new int[6];
        for (int i = 6; i < 12; ++i)
        {
            if (BattleMembers[i] == null)
                continue;

            ret[i - 6] = BattleMembers[i].CurHP;
        }
        return ret;
    }

    /// <summary>
    /// Plays the opening phase, loops node by node until the fight ends, then clears buffs and
    /// cooldowns and plays the node once more.
    /// </summary>
    IEnumerator BattleProc()
    {
        Battlestate = CheckBattleState();
        // PLUNDER_EX battles skip the normal loop: they run two actions per living player unit as
        // one node and then force a win.
        if (battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PLUNDER_EX)
        {
            int alivecount = GetAliveCount(0);
            int skillcount = alivecount * 2;
            ActionTimes++;

            for (int i = 0; i < skillcount; ++i)
            {
                BattleObject caster = GetActionMember();
                if (caster == null)
                    break;

                // An actor in slot 7 does not use up one of the counted actions, because the
                // counter is stepped back.
                if (caster.Index == 7)
                {
                    i--;
                    continue;
                }

                // A unit that cannot move still uses up one of the counted actions.
                if (!CheckState.CheckActionState(caster, ActionState.CAN_MOVE))
                    continue;

                // ChoiceSkill gets 1 when the unit may use skills and 0 otherwise; the first
                // returned skill is cast.
                List<OwnSkill> skill = caster.ChoiceSkill(CheckState.CheckActionState(caster, ActionState.CAN_USESKILL) ? 1 : 0);
                BattleSpell ActionSpell = new BattleSpell(caster, skill[0].SkillID, skill[0].SkillLv, 0);
                ActionSpell.Cast();
                battlenode.Spells.Add(ActionSpell);
                battlenode.ActionNodes.Add(new ActionNode(ActionSpell));
            }

            yield return StartCoroutine(CastBattleNode());
            // Rebuilding the node drops its spells but keeps the pending special skill index and
            // state.
            battlenode = new BattleNode(battlenode.SuperIndex, battlenode.SuperState);
            Battlestate = BattleState.BATTLE_STATE_WIN;
        }
        else
        {
            //回合开始时，战场场景技、阵营技、buff触发
            if (Battlestate == BattleState.BATTLE_STATE_UNDERWAY)
            {
                //enqueue aura skill
                yield return StartCoroutine(ProcAuraSkill());

                yield return StartCoroutine(ProcGuildSkill());

                yield return StartCoroutine(ProcSceneSkill());

                // SubActionTimes restarts after the opening phase so the first main action starts
                // counting from 0.
                SubActionTimes = 0;
            }
            Battlestate = CheckBattleState();
        }

        while (Battlestate == BattleState.BATTLE_STATE_UNDERWAY)
        {
            // AssembleBattleNode resolves the next action immediately and returns false when no
            // unit can act; nothing is played then, but the state is still checked.
            bool bAction = AssembleBattleNode();
            if (bAction)
            {
                yield return StartCoroutine(CastBattleNode());

                // A node that played to the end is snapshotted; a node stopped by a special skill
                // request is rolled back to the last snapshot, and the interrupt flag decides
                // whether action marks and the caster's cooldowns survive.
                if (battlenode.NodeState == BattleNodeState.BATTLE_STATE_DONE)
                    MemberClone();
                else
                    MemberCloneReverse(battlenode.NodeState == BattleNodeState.BATTLE_STATE_INTERRUPT);

                battlenode = new BattleNode(battlenode.SuperIndex, battlenode.SuperState);
            }

            if (bHack == 1)
                Battlestate = BattleState.BATTLE_STATE_WIN;
            else if (bHack == 2)
                Battlestate = BattleState.BATTLE_STATE_LOST;
            else
                Battlestate = CheckBattleState();

            // While a recorded special skill is due at exactly this action and sub-action, the
            // fight is kept going even though one side has fallen, so that skill can still be
            // played.
            if (Battlestate != BattleState.BATTLE_STATE_UNDERWAY && battleinitInfo.m_Supers != null && battleinitInfo.m_Supers.Count > 0 && battleinitInfo.m_Supers[0] != null)
            {
                if (battleinitInfo.m_Supers[0].Action == ActionTimes && battleinitInfo.m_Supers[0].SubAction == SubActionTimes)
                    Battlestate = BattleState.BATTLE_STATE_UNDERWAY;
            }

            // Condition 7 receives the number of actions used when a tower battle is won.
            if (battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_TOWER && Battlestate == BattleState.BATTLE_STATE_WIN)
                CheckStarCondition(7, ActionTimes);

            if (battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_REALTIME)
            {
                bNextAction = false;
            }
        }

        // Drops the null entry that closes this wave's recorded special skills, so the next wave
        // starts at its own.
        if (battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PLUNDER_REPLAY || battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_GOBLIN_REPLAY || battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PVE_REPLAY)
        {
            if (battleinitInfo.m_Supers != null && battleinitInfo.m_Supers.Count > 0)
                battleinitInfo.m_Supers.RemoveAt(0);
        }

        // After the fight every unit drops buffs with interrupt flag 16 and resets its cooldowns;
        // in plunder battles the player units are stored in MemberPool by RoleID for the next
        // lineup change.
        for (int i = 0; i < 12; ++i)
        {
            if (BattleMembers[i] == null)
                continue;

            BattleMembers[i].RemoveBuffWithInterruptFlag(16u, battlenode.RemoveBuffs);
            BattleMembers[i].ResetSkillCD();
           
            if(battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PLUNDER || battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PLUNDER_REPLAY)
            {
                if (i < 6)
                {
                    MemberPool[Members[i].RoleID] = BattleMembers[i];
                }
            }
        }
        // Plays the node once more after this cleanup.
        yield return StartCoroutine(CastBattleNode());

    }

    BattleState CheckBattleState()
    {
        // A pending special skill keeps the fight going regardless of who is alive.
        if (battlenode.SuperIndex >= 0)
            return BattleState.BATTLE_STATE_UNDERWAY;

        // The player side is checked first, so when both sides have fallen the result is a loss.
        // Cannons are skipped and never keep a side in the fight.
        int bHasAlive = 0;
        for (int i = 0; i < 6; ++i)
        {
            if (BattleMembers[i] == null)
                continue;

            if (BattleMembers[i] is BattleCannon)
                continue;
            if (!BattleMembers[i].IsDead())
            {
                bHasAlive = 1;
                break;
            }
        }
        if (bHasAlive == 0)
        {
            return BattleState.BATTLE_STATE_LOST;
        }

        for (int i = 6; i < 12; ++i)
        {
            if (BattleMembers[i] == null)
                continue;

            if (BattleMembers[i] is BattleCannon)
                continue;
            if (!BattleMembers[i].IsDead())
            {
                // Any living non-cannon enemy keeps the fight underway while ActionTimes <
                // MaxRound; with MaxRound 30 the 30th action gives overtime. No living enemy means
                // a win.
                return ActionTimes < MaxRound ? BattleState.BATTLE_STATE_UNDERWAY : BattleState.BATTLE_STATE_OVERTIME;
            }
        }
        return BattleState.BATTLE_STATE_WIN;
    }

    /// <summary>
    /// Takes a full snapshot: deep copies of all 12 slots, combo counters, the player action count,
    /// the special-skill list, tower progress and the spell seed, so a later rollback restores all
    /// of them together.
    /// </summary>
    private static void MemberClone()
    {
		for(int i = 0; i < 12; ++i)
		{
			if(BattleMembers[i] == null)
			{
				BattleMembersClone[i] = null;
			}
			else
			{
				BattleMembersClone[i] = BattleMembers[i].Clone();
			}
		}

        ComboClone = Combo;
        ComboPartClone = ComboPart;
        ComboMaxClone = ComboMax;
        PlayerActionTimeClone = PlayerActionTime;
        SuperSkillsClone.Clear();
        for(int i = 0; i < SuperSkills.Count; ++i)
            SuperSkillsClone.Add(SuperSkills[i]);

        if (TowerStar != null)
            TowerStarClone = (int[])TowerStar.Clone();
        if (TowerParam != null)
            TowerParamClone = (int[])TowerParam.Clone();

        SpellInterface.seedClone = SpellInterface.seed;
        // Clearing the prediction makes the next node calculate it afresh.
        NextActionEnemy = -1;
	}

	/// <summary>
	/// Rebuilds live units from fresh clones of the snapshot, so the snapshot stays reusable for
	/// another rollback; slots empty in the snapshot become empty. On an interrupt every unit keeps
	/// its current action mark, and the caster of the node's first spell also keeps its current
	/// cooldowns and SP.
	/// </summary>
	private void MemberCloneReverse(bool bInterrupt)
	{
		for(int i = 0; i < 12; ++i)
		{
			if(BattleMembersClone[i] == null)
			{
				BattleMembers[i] = null;
			}
			else if(BattleMembers[i] == null)
			{
				BattleMembers[i] = BattleMembersClone[i].Clone();
			}
			else
			{
				bool bActioned = BattleMembers[i].IsActioned;
				if(bInterrupt && battlenode.Spells.Count > 0 && battlenode.Spells[0].SpellCaster.Index == i)
				{
					Dictionary<int, int> skillcd = BattleMembers[i].SkillCD;
					int movesp = BattleMembers[i].CurSP;

					BattleMembers[i] = BattleMembersClone[i].Clone();
					BattleMembers[i].SkillCD = skillcd;
					BattleMembers[i].CurSP = movesp;
				}
				else
				{
					BattleMembers[i] = BattleMembersClone[i].Clone();
				}
				if(bInterrupt)
					BattleMembers[i].IsActioned = bActioned;
			}
		}

        Combo = ComboClone;
        ComboPart = ComboPartClone;
        ComboMax = ComboMaxClone;
        // The player action count is restored only on a full rollback; after an interrupt it
        // stays, matching the kept action marks.
        if (!bInterrupt)
            PlayerActionTime = PlayerActionTimeClone;
        SuperSkills.Clear();
        for (int i = 0; i < SuperSkillsClone.Count; ++i)
            SuperSkills.Add(SuperSkillsClone[i]);

        if (TowerStar != null)
            TowerStarClone = (int[])TowerStar.Clone();
        if (TowerParam != null)
            TowerParamClone = (int[])TowerParam.Clone();

        // Restores the spell seed saved with the snapshot.
        SpellInterface.seed = SpellInterface.seedClone;
	}

    
    /// <summary>
    /// Returns the combinations listed for this member's hero that are complete on the member's own
    /// side: index / 6 * 6 gives the side's first slot, so index 8 checks slots 6–11. A negative
    /// hero ID ends the required list. A matching slot whose lineup Star is below ActiveStar or
    /// whose unit has no HP stops the search for that hero. Returns an empty list when the hero has
    /// none.
    /// </summary>
    public static List<tbl_FightTeamInfo> CheckCombine(int index, BattleMember member, BattleObject[] Lineup)
    {
        List<tbl_FightTeamInfo> fightteams = GameData.GetCombinesByHero(member.RoleID);
        List<tbl_FightTeamInfo> calcfightteams = new List<tbl_FightTeamInfo>();
        if(fightteams == null)
            return calcfightteams;

        for (int i = 0; i < fightteams.Count; i++)
        {
            bool bAllExists = true;
            for (int j = 0; j < fightteams[i].HeroID.Length; j++)
            {
                if (fightteams[i].HeroID[j] < 0)
                    break;

                bool bExists = false;
                for (int k = index / 6 * 6; k < index / 6 * 6 + 6; k++)
                {
                    if (Lineup[k] != null && Lineup[k].GetID() == fightteams[i].HeroID[j])
                    {
                        if (Members[k].Star < fightteams[i].ActiveStar)
                            break;
                        if (Lineup[k].CurHP <= 0)
                            break;
                        bExists = true;
                    }
                }

                if (!bExists)
                {
                    bAllExists = false;
                    break;
                }
            }
            if (bAllExists)
                calcfightteams.Add(fightteams[i]);
        }

        return calcfightteams;
    }

	/// <summary>
	/// Reads the stage's BUFF list as [buff effect, optional debuff effect, tag, tag, ...]: BUFF[0]
	/// below 0 means nothing is added and BUFF[1] above 0 adds a debuff. Each player unit gets the
	/// buff, and the debuff, once per hero tag matching a listed tag, so two matching tags give
	/// each effect twice.
	/// </summary>
	public static void AddStageTagBuff(int stageid)
	{
		tbl_StageInfo stageinfo = GameData.FindStageInfo(stageid);
		if(stageinfo == null)
			return ;
		if(stageinfo.BUFF[0] < 0)
			return;
		tbl_EffectInfo bufftagInfo = GameData.FindEffectInfo(stageinfo.BUFF[0]);
        tbl_EffectInfo deBufftagInfo = null;
        if (stageinfo.BUFF[1] > 0)
            deBufftagInfo = GameData.FindEffectInfo(stageinfo.BUFF[1]);
		for(int i = 0; i < 6; ++i)
		{
			if(BattleMembers[i] == null)
				continue;

			tbl_HeroInfo hero = GameData.FindCharacterInfo(BattleMembers[i].GetID());
            for (int j = 0; j < hero.Tag.Length; ++j )
            {
                for (int k = 2; k < stageinfo.BUFF.Length; ++k)
                {
                    if (hero.Tag[j] == stageinfo.BUFF[k])
                    {
                        BattleMembers[i].AddBuff(new BattleBuff(i, 0, BattleMembers[i], bufftagInfo, 1));
                        if (deBufftagInfo != null)
                            BattleMembers[i].AddBuff(new BattleBuff(i, 0, BattleMembers[i], deBufftagInfo, 1));
                    }
                }
            }
		}
	}
    /// <summary>
    /// Builds BattleMembers from a full lineup: entries 0–11 map to their own slot, and entries
    /// from 12 up are later enemy waves given unit index (i - 12) % 6 + 6, so entry 14 becomes
    /// index 8. A negative RoleID clears the entry, below 20000 makes a hero, above 80000 a cannon
    /// and anything else a creature. It also replaces Members, PetMembers and MemberPool, so it
    /// must run before the other setup methods.
    /// </summary>
    public static void CreatePlayerMember(BattleMember[] members, NTM_Pet[][] pets, CampaignType campaignType)
    {
		Members = members;
        PetMembers = pets;
        BattleMembers = new BattleObject[members.Length];
        MemberPool = new Dictionary<int, BattleObject>();

		for(int i = 0; i < Members.Length; ++i)
		{
            
			if(Members[i] != null)
			{
				if(Members[i].RoleID < 0)
				{
					Members[i] = null;
				}
				else if(Members[i].RoleID < 20000)
				{
					// PvP lineups drop heroes with RoleID 19000–19999.
					if(campaignType == CampaignType.CAMPAIGN_TYPE_PVP && Members[i].RoleID >= 19000)
					{
						Members[i] = null;
						continue;
					}
                    // Plunder lineups drop members whose HP is 0 or less.
                    if (campaignType == CampaignType.CAMPAIGN_TYPE_PLUNDER ||
                        campaignType == CampaignType.CAMPAIGN_TYPE_PLUNDER_REPLAY)
                    {
                        if (Members[i].HP <= 0)
                        {
                            Members[i] = null;
                            continue;
                        }
                    }
					
					if(i < 12)
					{
                        BattleMembers[i] = new BattleHero(i, Members[i].RoleID, Members[i], PetMembers == null ? null : PetMembers[i / 6]);
					}
					else
					{
                        BattleMembers[i] = new BattleHero((i - 12) % 6 + 6, Members[i].RoleID, Members[i], PetMembers == null ? null : PetMembers[1]);
					}
					
					// In plunder and expedition the lineup HP and SP are percentages of the unit's
					// maximum, e.g. HP 40 on MaxHP 2500 gives 1000.
					if(campaignType == CampaignType.CAMPAIGN_TYPE_PLUNDER || campaignType == CampaignType.CAMPAIGN_TYPE_PLUNDER_REPLAY
                        || campaignType == CampaignType.CAMPAIGN_TYPE_EXPEDITION)
					{
						BattleMembers[i].CurHP = (int)(1.0 * BattleMembers[i].MaxHP * Members[i].HP / 100.0);
						BattleMembers[i].CurSP = (int)(1.0 * BattleMembers[i].MaxSP * Members[i].SP / 100.0);
					}
                    // Every hero then adds its own initial SP field on top of whatever SP it has.
                    BattleMembers[i].CurSP += (int)BattleMembers[i].GetValue(ObjectFields.OBJECT_FIELD_INITSP);
				}
                else if (Members[i].RoleID > 80000)
                {
                    // The cannon ID is replaced by the ID from its cannon row before the unit is
                    // built.
                    Members[i].RoleID = GameData.FindCannonInfo(Members[i].RoleID).ID;
                    if (i < 12)
                    {
                        BattleMembers[i] = new BattleCannon(i, Members[i].RoleID, Members[i], PetMembers == null ? null : PetMembers[i / 6]);
                    }
                    else
                    {
                        BattleMembers[i] = new BattleCannon((i - 12) % 6 + 6, Members[i].RoleID, Members[i], PetMembers == null ? null : PetMembers[1]);
                    }
                    if (campaignType == CampaignType.CAMPAIGN_TYPE_PLUNDER || campaignType == CampaignType.CAMPAIGN_TYPE_PLUNDER_REPLAY
                        || campaignType == CampaignType.CAMPAIGN_TYPE_EXPEDITION)
                    {
                        BattleMembers[i].CurHP = (int)(1.0 * BattleMembers[i].MaxHP * Members[i].HP / 100.0);
                    }

                    // Cannon SP always comes from the lineup percentage, whatever the campaign
                    // type.
                    BattleMembers[i].CurSP = (int)(1.0 * BattleMembers[i].MaxSP * Members[i].SP / 100.0);
                }
                else
                {
                    BattleMembers[i] = new BattleCreature(i < 12 ? i : (i - 12) % 6 + 6, Members[i].RoleID, null);
                }
 			}
			else
			{
				BattleMembers[i] = null;
			}
		}
    }

    public static void ProcBossBuffSkill(List<int> bossbuffs)
    {
        // Only the first player slot with a non-zero Leader casts, each non-negative boss buff
        // entry as a level 1 skill; with no leader nothing is cast.
        for (int i = 0; i < 6;++i )
        {
            if (Members[i] == null)
                continue;

            if (Members[i].Leader != 0)
            {
                for (int j = 0; j < bossbuffs.Count;++j )
                {
                    if (bossbuffs[j] < 0)
                        continue;

                    BattleSpell spell = new BattleSpell(BattleMembers[i], GameData.GetWorldBossBuffSkillID(bossbuffs[j]), 1, 0);
                    spell.Cast();
                }

                break;
            }
        }
    }

    /// <summary>
    /// Replaces the player side only if CheckLineUpData accepts the lineup. Units still in
    /// MemberPool are reused as they are, moved to their new slot and taken out of the pool. A
    /// lineup HP of exactly 100 refills HP, and a reused unit that was at 0 HP also loses its SP.
    /// New heroes get their initial SP and HP as a percentage of max.
    /// </summary>
    public static void ChangeAttackLineup(BattleMember[] members)
    {
        if (!CampaignMain.CheckLineUpData(members, null))
            return;

        for(int i = 0; i < 6; ++i)
        {
            Members[i] = members[i];
            if (members[i] != null)
            {
                Debug.Log(string.Format("Change AtkLineup {0} {1} HP:{2}", i, Members[i].RoleID, Members[i].HP));
                if (MemberPool.ContainsKey(Members[i].RoleID))
                {
                    BattleMembers[i] = MemberPool[Members[i].RoleID];
                    BattleMembers[i].Index = i;
                    if (members[i].HP == 100)
                    {
                        if (BattleMembers[i].CurHP == 0)
                            BattleMembers[i].CurSP = 0;
                        BattleMembers[i].CurHP = BattleMembers[i].MaxHP;
                    }
                    MemberPool.Remove(Members[i].RoleID);
                }
                else
                {
                    BattleMembers[i] = new BattleHero(i, Members[i].RoleID, Members[i], PetMembers == null ? null : PetMembers[0]);
                    BattleMembers[i].CurSP += (int)BattleMembers[i].GetValue(ObjectFields.OBJECT_FIELD_INITSP);
                    BattleMembers[i].CurHP = (int)(1.0 * BattleMembers[i].MaxHP * Members[i].HP / 100.0);
                }
            }
            else
                BattleMembers[i] = null;
        }
    }

    /// <summary>
    /// Moves enemy wave round into slots 6–11 by copying entries round*6 to round*6+5, so round 2
    /// copies 12–17. When that block would start at or past the array end, the enemy side is
    /// cleared except slot 7, which gets creature 29999, and false is returned.
    /// </summary>
    public static bool SwitchPlayerMember(int round)
    {
        if (round * 6 >= BattleMembers.Length)
        {
            for (int i = 6; i < 12; ++i)
            {
                if(i == 7)
                    BattleMembers[i] = new BattleCreature(7, 29999, null);
                else
                {
                    BattleMembers[i] = null;
                    Members[i] = null;
                }
            }
            return false;
        }

        for (int i = 0; i < 6; ++i)
        {
            BattleMembers[i + 6] = BattleMembers[round * 6 + i];
            Members[i + 6] = Members[round * 6 + i];
        }

        return true;
    }

	/// <summary>
	/// Gives each side one turn of scene skills in GetActionMember order without starting new
	/// rounds. Each cast is played at once together with follow-ups, triggered spells and death
	/// triggers. When no unit is left to act, all action marks are cleared and a snapshot is taken.
	/// </summary>
	private IEnumerator ProcSceneSkill()
    {
		bool[] bChoice = new bool[]{true, true};
		while(true)
        {
			BattleObject caster = GetActionMember(false);
			if(caster == null)
			{
				for(int k = 0; k < 12; ++k)
				{
					if(BattleMembers[k] == null)
						continue;

					BattleMembers[k].IsActioned = false;
				}
				break;
			}

            // GetActionMember has already marked this unit as acted, so skipping it moves the loop
            // on to the next unit.
            if (!CheckState.CheckActionState(caster, ActionState.CAN_USESKILL))
                continue;

			// Mode 4 with the side flag; a null result means this unit has no scene skill. A
			// non-cannon caster clears its side's flag, while cannons leave it set.
			List<OwnSkill> skills = caster.ChoiceSkill(4, bChoice[caster.Index / 6]);
			if(skills == null)
				continue;
			if(!caster.IsCannon())
				bChoice[caster.Index / 6] = false;

			for(int j = 0; j < skills.Count; ++j)
			{
				BattleSpell spell = new BattleSpell(caster, skills[j].SkillID, skills[j].SkillLv, 0);
				battlenode.Spells.Add(spell);
				battlenode.ActionNodes.Add(new ActionNode(spell));
				spell.Cast();

				// Follow-up attackers are drawn by speed; clearing each one's FollowupInfo removes
				// it from the next GetFollowupAttacker call, which ends the loop.
				BattleObject followuper = GetFollowupAttacker(caster);
				while(followuper != null)
				{
					BattleSpell FollowUpSpell = new BattleSpell(followuper, followuper.FollowupInfo.Skill.SkillID, followuper.FollowupInfo.Skill.SkillLv,
						followuper.FollowupInfo.TargetIndex);
					FollowUpSpell.Cast();
					battlenode.Spells.Add(FollowUpSpell);
					battlenode.ActionNodes.Add(new ActionNode(FollowUpSpell));
					followuper.FollowupInfo = null;
					followuper = GetFollowupAttacker(caster);
				}

				// Count is read on every pass, so spells added to TriggerSpells during this loop
				// are cast as well.
				for (int i = 0; i < battlenode.TriggerSpells.Count; ++i)
				{
					spell = battlenode.TriggerSpells[i];
					spell.Cast();
					battlenode.Spells.Add(spell);
					battlenode.ActionNodes.Add(new ActionNode(spell));

					followuper = GetFollowupAttacker(spell.SpellCaster);
					while(followuper != null)
					{
						BattleSpell FollowUpSpell = new BattleSpell(followuper, followuper.FollowupInfo.Skill.SkillID, followuper.FollowupInfo.Skill.SkillLv,
							followuper.FollowupInfo.TargetIndex);
						FollowUpSpell.Cast();
						battlenode.Spells.Add(FollowUpSpell);
						battlenode.ActionNodes.Add(new ActionNode(FollowUpSpell));
						followuper.FollowupInfo = null;
						followuper = GetFollowupAttacker(spell.SpellCaster);
					}
				}

                //执行战场技能导致的死亡处理
                for (int k = 0; k < 12; ++k)
                {
                    if (BattleMembers[k] != null && BattleMembers[k].IsDead())
                        BattleMembers[k].HandleTrigger(8u, null);
                }

				yield return StartCoroutine(CastBattleNode());
				// Reset empties the node so each scene skill is played as a node of its own.
				battlenode.Reset();
			}
		}

		MemberClone();
    }
    /// <summary>
    /// casted by people
    /// </summary>
    private IEnumerator ProcAuraSkill()
    {
        // Walks all 12 slots in order, clearing each lineup slot's action mark first; living units
        // cast their mode-8 skills. Only the first unit per side whose ChoiceSkill result is not
        // null gets the side flag as true. Each caster's spells are played as one node.
        bool[] bChoice = new bool[] { true, true };
        for (int i = 0; i < 12; ++i)
        {
            if (Members[i] == null)
                continue;

            BattleMembers[i].IsActioned = false;
            if (BattleMembers[i].IsDead())
                continue;

            List<OwnSkill> skills = BattleMembers[i].ChoiceSkill(8, bChoice[i / 6]);
            if (skills == null)
                continue;
            bChoice[i / 6] = false;


            for (int j = 0; j < skills.Count; ++j)
            {
                BattleSpell spell = new BattleSpell(BattleMembers[i], skills[j].SkillID, skills[j].SkillLv, 0);
                spell.Cast();
                battlenode.Spells.Add(spell);
                battlenode.ActionNodes.Add(new ActionNode(spell));
            }

            if (skills.Count > 0)
                yield return StartCoroutine(CastBattleNode());
            battlenode.Reset();
        }
    }

    private IEnumerator ProcGuildSkill()
    {
        // Only guild battles run this: every living lineup member with a non-zero Leader casts
        // each GuildSkillLv entry as skill ID to level, played as one node per member.
        if (battleinitInfo.m_BattleType != BattleType.BATTLE_TYPE_GUILD)
            yield break;

        for (int i = 0; i < 12; ++i)
        {
            if (Members[i] == null)
                continue;

            if (Members[i].Leader == 0)
                continue;

            if (BattleMembers[i].IsDead())
                continue;

            foreach (KeyValuePair<int, int> values in Members[i].GuildSkillLv)
            {
                BattleSpell spell = new BattleSpell(BattleMembers[i], values.Key, values.Value, 0);
                spell.Cast();
                battlenode.Spells.Add(spell);
                battlenode.ActionNodes.Add(new ActionNode(spell));
            }

            if (Members[i].GuildSkillLv.Count > 0)
                yield return StartCoroutine(CastBattleNode());
            battlenode.Reset();
        }
    }

	/// <summary>
	/// 组装一个战斗结点
	/// </summary>
	private bool AssembleBattleNode()
	{
        // Automatic special skill selection runs for PvP, plunder and expedition, for the listed
        // stage types in auto battle, and for plunder replays with no recorded list, and in every
        // case only when logged in.
        bool bSuperChecked = false;
        if (battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PVP || battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PLUNDER || battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_EXPEDITION ||
            ((battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PVE || battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_GOBLIN || battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_TOWER || battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_MERCENARY
                    || battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_WORLDBOSS || battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_GUILD) && Battle_Manager.IsAutoBattle || (battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PLUNDER_REPLAY && battleinitInfo.m_Supers == null)))
		{
			if(PlayerData.IsLogined)
			{
				// With nothing pending, the fastest unit at full SP becomes the caster.
				// Player-side casts count toward tower conditions 4 and 8, and toward 10 or 11 for
				// the listed hero IDs; the listed types record the cast in SuperSkills with the
				// current action counters.
				if(battlenode.SuperIndex == -1)
				{
					BattleObject SuperPlayer = GetSuperSkillPlayer();
					if(SuperPlayer != null)
                    {
                        battlenode.SuperIndex = SuperPlayer.Index;

                        if (battlenode.SuperIndex < 6)
                        {
                            CheckStarCondition(4);
                            CheckStarCondition(8, 1);

                            if (SuperPlayer.GetID() == 10003 || SuperPlayer.GetID() == 10001)
                                CheckStarCondition(10);
                            else if (SuperPlayer.GetID() == 10005 || SuperPlayer.GetID() == 10006)
                                CheckStarCondition(11);
                        }

                        if (battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PLUNDER || battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PVE ||  
                            battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_GOBLIN || battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_WORLDBOSS || battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_GUILD)
                            SuperSkills.Add(new SuperSkillNode(SuperPlayer.Index, SubActionTimes, ActionTimes, 1));
                    }
				}
				else
				{
					// A special skill requested before this node is recorded here only in plunder
					// battles.
					if(battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PLUNDER)
                        SuperSkills.Add(new SuperSkillNode(battlenode.SuperIndex, SubActionTimes, ActionTimes, battlenode.SuperState));
				}
                bSuperChecked = true;
			}
		}

		// In manual stage battles a requested special skill is recorded with the node state saved
		// when it was requested.
		if(!bSuperChecked && (battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PVE || battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_GOBLIN || battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_WORLDBOSS || battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_GUILD) && !Battle_Manager.IsAutoBattle &&  battlenode.SuperIndex != -1)
		{
			SuperSkills.Add(new SuperSkillNode(battlenode.SuperIndex, SubActionTimes, ActionTimes, battlenode.SuperState));
            bSuperChecked = true;
		}

		// Replays take the next recorded special skill when it matches the current action and
		// sub-action, or sub-action 0 of the next action. In the second case the action count
		// advances, and for Interrupt 3 the next actor's turn is taken without a cast: it is
		// marked as acted, chooses its skill, gains attack SP and the seed is restored.
		if(!bSuperChecked && (battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PLUNDER_REPLAY || battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PVE_REPLAY || battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_GOBLIN_REPLAY))
		{
			if(battleinitInfo.m_Supers.Count > 0 && battleinitInfo.m_Supers[0] != null)
			{
                NextActionEnemy = -1;
				SuperSkillNode supernode = battleinitInfo.m_Supers[0];
				if(supernode.Action == ActionTimes && supernode.SubAction == SubActionTimes)
				{
					battlenode.SuperIndex = supernode.Caster;
					battleinitInfo.m_Supers.RemoveAt(0);
				}
				else if(supernode.Action == ActionTimes + 1 && supernode.SubAction == 0)
				{
					battlenode.SuperIndex = supernode.Caster;
					battleinitInfo.m_Supers.RemoveAt(0);
					ActionTimes++;
					SubActionTimes = 0;
					if(supernode.Interrupt == 3)
					{
						BattleObject caster = GetActionMember();
						if(caster == null)
							return false;
						if(CheckState.CheckActionState(caster, ActionState.CAN_MOVE))
						{
							caster.ChoiceSkill(CheckState.CheckActionState(caster, ActionState.CAN_USESKILL) ? 1 : 0);
                            // Slots whose slot % 6 is below 3 gain the front value and the rest
                            // the back value; slot 8 gives 8 % 6 = 2, the front value.
                            caster.CurSP += caster.Index % 6 < 3 ? GameConfig.AttackSoulValueFront : GameConfig.AttackSoulValueBack;
                            SpellInterface.seed = SpellInterface.seedClone;
						}
                        NextActionEnemy = caster.Index;
					}
				}
			}
		}
		
		// Normal action: predict the next enemy actor, pick the fastest unit that has not acted,
		// advance the action counters, then cast its chosen skill with counterattack and
		// follow-ups.
		if(battlenode.SuperIndex == -1)
		{
            // Called with 0 so the prediction is made from the player side's view.
            CalcNextActionEnemy(0);

			BattleObject actioner = GetActionMember();
            if(actioner == null)
                return false;

			ActionTimes++;
			SubActionTimes = 0;
            // Cooldowns advance only for the unit taking this action.
            actioner.CalcSkillCD();

			if(CheckState.CheckActionState(actioner, ActionState.CAN_MOVE))
			{
				List<OwnSkill> skill = actioner.ChoiceSkill(CheckState.CheckActionState(actioner, ActionState.CAN_USESKILL) ? 1 : 0);
				BattleSpell ActionSpell = new BattleSpell(actioner, skill[0].SkillID, skill[0].SkillLv, 0);
				ActionSpell.Cast();
				battlenode.Spells.Add(ActionSpell);
				battlenode.ActionNodes.Add(new ActionNode(ActionSpell));
                // A counterattack follows only skills of type 0 and only from the first target,
                // aimed back at the actor's slot.
                if (ActionSpell.SkillInfo.SkillType == 0 && ActionSpell.SkillTarget.Count > 0)
                {
                    BattleTarget hurt = ActionSpell.SkillTarget[0];
                    if (hurt.IsFightBack)
                    {
                        BattleObject fightback = BattleMembers[hurt.Index];
                        BattleSpell FightbackSpell = new BattleSpell(fightback, hurt.FightBackSkill.SkillID, hurt.FightBackSkill.SkillLv, actioner.Index);
                        FightbackSpell.Cast();
                        battlenode.Spells.Add(FightbackSpell);
                        battlenode.ActionNodes.Add(new ActionNode(FightbackSpell));
                    }
                }

				BattleObject followuper = GetFollowupAttacker(actioner);
				while(followuper != null)
				{
					BattleSpell FollowUpSpell = new BattleSpell(followuper, followuper.FollowupInfo.Skill.SkillID, followuper.FollowupInfo.Skill.SkillLv,
						followuper.FollowupInfo.TargetIndex);
					FollowUpSpell.Cast();
					battlenode.Spells.Add(FollowUpSpell);
					battlenode.ActionNodes.Add(new ActionNode(FollowUpSpell));
					followuper.FollowupInfo = null;
					followuper = GetFollowupAttacker(actioner);

                    CheckStarCondition(12);
				}

				// A null entry closes the actor's spells in the list before upkeep and triggered
				// spells are added.
				battlenode.Spells.Add(null);
			}

            // End-of-action upkeep for each unit: death trigger, trigger flag 1 with removed buffs
            // collected into the node, buff duration countdown, then a second death check after
            // the upkeep.
            for (int i = 0; i < 12; ++i )
            {
                if(BattleMembers[i] != null)
                {
                    if (BattleMembers[i].IsDead())
                        BattleMembers[i].HandleTrigger(8u, null);

                    BattleMembers[i].HandleTrigger(1u, battlenode.RemoveBuffs);
                    BattleMembers[i].RemoveBuffOverTime(ref battlenode.RemoveBuffs);
                    if (BattleMembers[i].IsDead())
                        BattleMembers[i].HandleTrigger(8u, null);
                }
            }

            // Triggered spells are cast with their follow-ups, and the death check runs again
            // after each one; Count is re-read, so spells appended here are processed too.
            for (int i = 0; i < battlenode.TriggerSpells.Count; ++i )
            {
                BattleSpell spell = battlenode.TriggerSpells[i];
                spell.Cast();
                battlenode.Spells.Add(spell);
                battlenode.ActionNodes.Add(new ActionNode(spell));

                BattleObject followuper = GetFollowupAttacker(spell.SpellCaster);
                while (followuper != null)
                {
                    BattleSpell FollowUpSpell = new BattleSpell(followuper, followuper.FollowupInfo.Skill.SkillID, followuper.FollowupInfo.Skill.SkillLv,
                        followuper.FollowupInfo.TargetIndex);
                    FollowUpSpell.Cast();
                    battlenode.Spells.Add(FollowUpSpell);
                    battlenode.ActionNodes.Add(new ActionNode(FollowUpSpell));
                    followuper.FollowupInfo = null;
                    followuper = GetFollowupAttacker(spell.SpellCaster);

                    CheckStarCondition(12);
                }

                for (int j = 0; j < 12; ++j)
                {
                    if (BattleMembers[j] != null)
                    {
                        if (BattleMembers[j].IsDead())
                            BattleMembers[j].HandleTrigger(8u, null);
                    }
                }
            }
		}
		else
		{
			// Special skill path: ChoiceSkill mode 2 gives the special skill to cast.
			List<OwnSkill> skill = BattleMembers[battlenode.SuperIndex].ChoiceSkill(2);
            tbl_SkillInfo skillinfo = GameData.FindSkillInfo(skill[0].SkillID);
            // For TargetType 50 the target is NextActionEnemy, recalculated when the caster is an
            // enemy or the stored target is missing or dead; when no target is found the node is
            // reported as acted but left empty.
            if (skillinfo.TargetType == 50)
            {
                if (battlenode.SuperIndex >= 6 || (NextActionEnemy == -1 || BattleMembers[NextActionEnemy].IsDead()))
                    CalcNextActionEnemy(battlenode.SuperIndex);
                if (NextActionEnemy < 0)
                    return true;

                Debug.Log(string.Format("{0} singlesuper {1}", battlenode.SuperIndex, NextActionEnemy));
            }

			// The spell is added before casting so it sits at index 0, which the follow-up loop
			// and MemberCloneReverse read as the node's caster.
			battlenode.Spells.Add(new BattleSpell(BattleMembers[battlenode.SuperIndex], skill[0].SkillID, skill[0].SkillLv, NextActionEnemy));
			battlenode.ActionNodes.Add(new ActionNode(battlenode.Spells[0]));

            // After an enemy special skill, the next-actor prediction is redone from the player
            // side's view.
            if (battlenode.SuperIndex >= 6)
                CalcNextActionEnemy(0);
			// Clearing the pending state before casting lets CheckBattleState judge the fight
			// normally once this node ends.
			battlenode.SuperIndex = -1;
			battlenode.SuperState = -1;
			battlenode.Spells[0].Cast();

			BattleObject followuper = GetFollowupAttacker(battlenode.Spells[0].SpellCaster);
			while(followuper != null)
			{
				BattleSpell FollowUpSpell = new BattleSpell(followuper, followuper.FollowupInfo.Skill.SkillID, followuper.FollowupInfo.Skill.SkillLv,
					followuper.FollowupInfo.TargetIndex);
				FollowUpSpell.Cast();
				battlenode.Spells.Add(FollowUpSpell);
				battlenode.ActionNodes.Add(new ActionNode(FollowUpSpell));
				followuper.FollowupInfo = null;
				followuper = GetFollowupAttacker(battlenode.Spells[0].SpellCaster);

                CheckStarCondition(12);
			}

            for (int i = 0; i < 12; ++i)
            {
                if (BattleMembers[i] != null)
                {
                    if (BattleMembers[i].IsDead())
                        BattleMembers[i].HandleTrigger(8u, null);
                }
            }

			// Null entry separating the special skill and its follow-ups from the triggered spells
			// that come next.
			battlenode.Spells.Add(null);

			for (int i = 0; i < battlenode.TriggerSpells.Count; ++i)
			{
				BattleSpell spell = battlenode.TriggerSpells[i];
				spell.Cast();
				battlenode.Spells.Add(spell);
				battlenode.ActionNodes.Add(new ActionNode(spell));

				followuper = GetFollowupAttacker(spell.SpellCaster);
				while(followuper != null)
				{
					BattleSpell FollowUpSpell = new BattleSpell(followuper, followuper.FollowupInfo.Skill.SkillID, followuper.FollowupInfo.Skill.SkillLv,
						followuper.FollowupInfo.TargetIndex);
					FollowUpSpell.Cast();
					battlenode.Spells.Add(FollowUpSpell);
					battlenode.ActionNodes.Add(new ActionNode(FollowUpSpell));
					followuper.FollowupInfo = null;
					followuper = GetFollowupAttacker(spell.SpellCaster);

                    CheckStarCondition(12);
				}

                for (int j = 0; j < 12; ++j)
                {
                    if (BattleMembers[j] != null)
                    {
                        if (BattleMembers[j].IsDead())
                            BattleMembers[j].HandleTrigger(8u, null);
                    }
                }
			}
		}

        // Every dead player unit reports condition 5 with param 1, which clears that star.
        if (battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_TOWER)
        {
            for (int i = 0; i < 6; ++i)
            {
                if (BattleMembers[i] != null && BattleMembers[i].IsDead())
                {
                    CheckStarCondition(5, 1);
                }
            }
        }

		return true;
	}

	/// <summary>
	/// 播放动作
	/// </summary>
	private IEnumerator CastBattleNode()
	{
        // With display skipped the node is marked done at once, so BattleProc takes the snapshot
        // path rather than a rollback.
        if (battleinitInfo.m_bskipcast)
        {
            battlenode.NodeState = BattleNodeState.BATTLE_STATE_DONE;
            yield break;
        }

		yield return StartCoroutine(battlenode.Cast());
	}

    private static void CalcNextActionEnemy(int index)
    {
        // From an enemy's view (index 6 or more) the prediction is the fastest living player unit
        // that has not acted, or if none, the fastest living non-boss player unit without ID
        // 12001. From the player's view all slots are scanned: a boss or 12001 unit whose interval
        // is due is returned at once, while the other units go into a list.
        BattleObject maxSpeedEnemy = null;
        NextActionEnemy = -1;

        if (index >= 6)
        {
            for (int i = 0; i < 6; i++)
            {
                if (BattleMembers[i] == null || BattleMembers[i].IsDead() || BattleMembers[i].IsActioned)
                    continue;

                if (maxSpeedEnemy == null || maxSpeedEnemy.Speed < BattleMembers[i].Speed)
                {
                    maxSpeedEnemy = BattleMembers[i];
                    NextActionEnemy = i;
                }
            }
            if (NextActionEnemy < 0)
            {
                for (int i = 0; i < 6; i++)
                {
                    if (BattleMembers[i] == null || BattleMembers[i].IsBoss() || BattleMembers[i].IsDead() || BattleMembers[i].GetID() == 12001)
                        continue;

                    if (maxSpeedEnemy == null || maxSpeedEnemy.Speed < BattleMembers[i].Speed)
                    {
                        maxSpeedEnemy = BattleMembers[i];
                        NextActionEnemy = i;
                    }
                }
            }
        }
        else
        {
            int alive = 0;
            int MinRestaction = 1000;
            int MinBossIndex = -1;
            List<BattleObject> members = new List<BattleObject>();
            for (int j = 0; j < 12; ++j)
            {
                if (BattleMembers[j] == null || BattleMembers[j].IsDead())
                    continue;
                if (BattleMembers[j].IsBoss() || BattleMembers[j].GetID() == 12001)
                {
                    if (BattleMembers[j].GetAction() != 999 && !BattleMembers[j].IsActioned)
                    {
                        if ((PlayerActionTime == 0 && !BattleMembers[j].IsCannon()) || (PlayerActionTime % BattleMembers[j].GetAction() == 0 && PlayerActionTime > 0))
                        {
                            NextActionEnemy = j;
                            return;
                        }
                    }
                    // Actions left until this boss's next turn; the nearest boss across the scan
                    // is kept.
                    int restaction = BattleMembers[j].GetAction() - (PlayerActionTime % BattleMembers[j].GetAction());
                    if (restaction < MinRestaction)
                    {
                        MinRestaction = restaction;
                        MinBossIndex = j;
                    }
                }
                else
                {
                    members.Add(BattleMembers[j]);

                    if (BattleMembers[j].IsActioned)
                    {
                        alive++;
                    }
                    else if (maxSpeedEnemy == null || maxSpeedEnemy.Speed < BattleMembers[j].Speed)
                    {
                        maxSpeedEnemy = BattleMembers[j];
                        NextActionEnemy = j;
                    }
                }
            }

            // When the fastest not-yet-acted unit is on the caller's side, or none was found since
            // -1 / 6 is 0, the speed-sorted list is walked from position alive with wrap-around;
            // with 5 units and alive 2 the order is 2, 3, 4, 0, 1. The first enemy reached becomes
            // the prediction.
            if (NextActionEnemy / 6 == index / 6)
            {
                members.Sort(SortSpeed);
                for (int i = alive; i < members.Count + alive; ++i)
                {
                    int si = (i < members.Count ? i : i - members.Count);
                    if (members[si].Index < 6)
                    {
                        // Each player unit passed uses up one action before the nearest boss turn;
                        // with interval 3 at PlayerActionTime 4, 3 - 1 = 2 actions remain, so the
                        // boss is predicted at the second player unit.
                        if (--MinRestaction <= 0)
                        {
                            NextActionEnemy = MinBossIndex;
                            return;
                        }
                    }
                    else
                    {
                        NextActionEnemy = members[si].Index;
                        return;
                    }
                }
                NextActionEnemy = MinBossIndex;
            }
        }
    }

    /// <summary>
    /// Orders faster units first and breaks ties by lower slot; it never returns 0.
    /// </summary>
    private static int SortSpeed(BattleObject left, BattleObject right)
    {
        if (left.Speed > right.Speed)
            return -1;
        else if (left.Speed < right.Speed)
            return 1;

        if (left.Index < right.Index)
            return -1;
        else
            return 1;
    }

    /// <summary>
    /// Picks the next unit to act and marks it as acted. Bosses and 12001 units follow their own
    /// schedule: with bReset false any unacted one is taken at once, otherwise only on the first
    /// turn if not a cannon, or when PlayerActionTime is a positive multiple of their interval; an
    /// interval of 999 is always skipped here. Other units go by speed, ties to the lower slot.
    /// </summary>
    private BattleObject GetActionMember(bool bReset = true)
    {
        BattleObject ret = null;
		for(int i = 0; i < 12; ++i)
		{
			if(BattleMembers[i] == null || BattleMembers[i].IsDead() || BattleMembers[i].IsActioned)
				continue;

			if(BattleMembers[i].IsBoss() || BattleMembers[i].GetID() == 12001)
			{
                if (BattleMembers[i].GetAction() == 999)
                    continue;

				if(!bReset || (PlayerActionTime == 0 && !BattleMembers[i].IsCannon()) || (PlayerActionTime % BattleMembers[i].GetAction() == 0 && PlayerActionTime > 0))
				{
					BattleMembers[i].IsActioned = true;
					return BattleMembers[i];
				}
			}
            else if (ret == null || ret.Speed < BattleMembers[i].Speed)
            {
				ret = BattleMembers[i];
			}
		}

        // When every regular unit has acted, a new round starts: their marks are cleared and the
        // fastest is taken. Without bReset no round starts and null comes back, which ends the
        // scene-skill loop.
        if (bReset && ret == null)
        {
            // start of next round
            for (int i = 0; i < 12; ++i)
            {
				if(BattleMembers[i] == null || BattleMembers[i].IsDead() || BattleMembers[i].IsBoss() || BattleMembers[i].GetID() == 12001)
					continue;

                BattleMembers[i].IsActioned = false;
                if (ret == null || ret.Speed < BattleMembers[i].Speed)
                {
                    ret = BattleMembers[i];
                }
            }
        }

        if (ret != null)
        {
			ret.IsActioned = true;
			// Each player-side action advances PlayerActionTime and clears the marks of enemy
			// bosses and 12001 units, so they can act again when their interval comes round.
			if(bReset && ret.Index < 6)
			{
				PlayerActionTime++;
				for (int i = 6; i < 12; ++i) 
				{
					if(BattleMembers[i] == null || BattleMembers[i].IsDead())
						continue;
					if(BattleMembers[i].IsActioned)
					{
						if(BattleMembers[i].IsBoss() || BattleMembers[i].GetID() == 12001)
							BattleMembers[i].IsActioned = false;
					}
				}
			}
        }

        return ret;
    }

	private BattleObject GetFollowupAttacker(BattleObject caster)
    {
		// Returns the fastest unit with pending follow-up info that may use skills, or null; on
		// equal speed the lower slot is kept.
		BattleObject target = null;
		for(int i = 0; i < 12; ++i)
		{
			if(BattleMembers[i] == null || BattleMembers[i].FollowupInfo == null)
				continue;
			if(!CheckState.CheckActionState(BattleMembers[i], ActionState.CAN_USESKILL))
				continue;

			if(target == null || BattleMembers[i].Speed > target.Speed)
			{
				target = BattleMembers[i];
			}
		}
		return target;
	}
	
	private BattleObject GetSuperSkillPlayer()
    {
		BattleObject index = null;
        // The scanned range starts at 6 for plunder and expedition unless auto battle is on, and
        // ends at 6 for PvE and goblin battles, so manual plunder checks only enemies 6–11.
        // Cannons and creatures never qualify; the fastest living unit at or above MaxSoulValue SP
        // that may use skills is returned.
        int start = battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PLUNDER || battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_EXPEDITION ? 6 : 0;
        if (Battle_Manager.IsAutoBattle)
            start = 0;
        int end = (battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PVE || battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_GOBLIN ? 6 : 12);
        for(int i = start; i < end; ++i)
        {
			if(BattleMembers[i] == null || BattleMembers[i].IsDead())
				continue;
			if(BattleMembers[i] is BattleCannon)
				continue;
			if(BattleMembers[i] is BattleCreature)
				continue;
			if(!CheckState.CheckActionState(BattleMembers[i], ActionState.CAN_USESKILL))
				continue;
			
			if(BattleMembers[i].CurSP >= GameConfig.MaxSoulValue)
			{
                if (index == null || index.Speed < BattleMembers[i].Speed)
				{
					index = BattleMembers[i];
				}
			}
		}
		return index;
	}

	/// <summary>
	/// Handles a special skill request for the unit at index and returns whether it was accepted.
	/// It is refused once the fight is over, in PvP and PLUNDER_EX while logged in, in plunder
	/// replays, while another is pending, or when the opposing side has no living unit.
	/// </summary>
	public static bool PrepareSuperSkill(int index, bool Activity = true, int state = 0)
    {
        if (Battlestate != BattleState.BATTLE_STATE_UNDERWAY)
            return false;

        if (battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PVP || battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PLUNDER_EX)
		{
			if(PlayerData.IsLogined)
				return false;
		}

		if(battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PLUNDER_REPLAY)
			return false;

		// Realtime: an active request is shifted to the local side, so index 2 with PlayerPart 1
		// becomes slot 8. Only a non-active request stops the node and is recorded, with
		// NextActionEnemy in the sub-action field and the node state as the last value; an active
		// request just returns true once the checks pass.
		if(battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_REALTIME)
		{
			if(Activity)
				index += PlayerPart * 6;

			if(battlenode.SuperIndex != -1)
				return false;
			if(BattleMembers[index].CurSP < GameConfig.MaxSoulValue)
				return false;
			int part = index / 6 == 0 ? 1 : 0;
            if (GetAliveCount(part) == 0)
                return false;

			List<OwnSkill> skillinfo = BattleMembers[index].ChoiceSkill(2);

            if (skillinfo != null && skillinfo.Count > 0)
            {
                tbl_SkillInfo skillinfo2 = GameData.FindSkillInfo(skillinfo[0].SkillID);
                if (!Activity)
                {
                    battlenode.StopCast(state);
                    battlenode.SuperIndex = index;
                    SuperSkills.Add(new SuperSkillNode(battlenode.SuperIndex, NextActionEnemy, ActionTimes, (int)battlenode.NodeState));
                }
            }
			return true;
		}

		if(battlenode.SuperIndex != -1)
			return false;

        if (BattleMembers[index] != null)
        {
			int part = index / 6 == 0 ? 1 : 0;
            if (GetAliveCount(part) == 0)
                return false;

			List<OwnSkill> skillinfo = BattleMembers[index].ChoiceSkill(2);

            if (skillinfo != null && skillinfo.Count > 0)
            {
                tbl_SkillInfo skillinfo2 = GameData.FindSkillInfo(skillinfo[0].SkillID);

                // StopCast decides whether the playing node can be stopped. When it was not
                // stopped mid-cast the node will be rolled back, so tower progress is restored
                // from the snapshot first.
                if (battlenode.StopCast(index, skillinfo2))
                {
                    if (battlenode.NodeState != BattleNodeState.BATTLE_STATE_CAST)
                    {
                        //cancel attack, roll back tower stars
                        if (TowerStar != null) TowerStar = (int[])TowerStarClone.Clone();
                        if (TowerParam != null) TowerParam = (int[])TowerParamClone.Clone();
                    }

                    battlenode.SuperIndex = index;
                    // The node state at the moment of the request is saved and later recorded with
                    // the special skill.
                    battlenode.SuperState = (int)battlenode.NodeState;

                    // Tower conditions count the special skill at request time.
                    CheckStarCondition(4);
                    CheckStarCondition(8, 1);
                    if (BattleMembers[index].GetID() == 10003 || BattleMembers[index].GetID() == 10001)
                        CheckStarCondition(10);
                    else if (BattleMembers[index].GetID() == 10005 || BattleMembers[index].GetID() == 10006)
                        CheckStarCondition(11);

                    return true;
                }
                else
                    return false;
            }
        }
        return false;
    }

    public static void RefreshStageState(tbl_WorldLevelRound levelround, RefreshStageType mod, int majorlv = 0)
    {
        // Prepares enemy slots 6–11 for a new round: the action limit comes from MaxTime, the
        // enemy side of both arrays is cleared, and then the mode decides what is placed. Positive
        // EnemyID entries map to slot i + 6.
        MaxRound = levelround.MaxTime;
        for (int i = 6; i < 12; ++i )
        {
            BattleMembers[i] = null;
            Members[i] = null;
        }
        if (mod == RefreshStageType.bGoblin)
        {
            // The goblin-mode unit is a hero with ID 12001 in slot 7, star 1 and all skills at
            // level 1; its level comes from the first player member with RoleID 10001 or 10003,
            // else it stays at the default.
            BattleMember goblin = new BattleMember();
            goblin.RoleID = 12001;
            goblin.Star = 1;
            for(int i = 0; i < 6; ++i)
            {
                if (Members[i] != null && (Members[i].RoleID == 10001 || Members[i].RoleID == 10003))
                {
                    goblin.Level = Members[i].Level;
                    break;
                }
            }
            
            goblin.Equips = new NTM_Equipment[6];
            goblin.FoodInfos = new int[6];
            goblin.Skill0 = 1;
            goblin.Skill1 = 1;
            goblin.Skill2 = 1;
            goblin.Skill3 = 1;
            goblin.Skill4 = 1;
            goblin.Skill5 = 1;
            
            Members[7] = goblin;
            BattleMembers[7] = new BattleHero(7, goblin.RoleID, goblin, null);
        }
        else if (mod == RefreshStageType.bWorldBoss)
        {
            // World boss enemies use the highest player level but never less than 38, for their
            // level and every skill level; a top player level of 30 gives 38.
            int lv = 0;
            for(int i = 0; i < 6; ++i)
            {
                if (Members[i] != null && Members[i].Level > lv)
                    lv = Members[i].Level;
            }
            lv = (lv > 38 ? lv : 38);
            for (int i = 0; i < 6; ++i)
            {
                if (levelround.EnemyID[i] > 0)
                {
                    int index = i + 6;
                    BattleMember member = new BattleMember();
                    member.RoleID = levelround.EnemyID[i];
                    member.Equips = new NTM_Equipment[6];
                    member.Level = lv;
                    member.Skill0 = lv;
                    member.Skill1 = lv;
                    member.Skill2 = lv;
                    member.Skill3 = lv;
                    member.Skill4 = lv;
                    member.Skill5 = lv;
                    member.BossMajorLv = majorlv;
                    Members[index] = member;
                    BattleMembers[index] = new BattleCreature(index, member.RoleID, member);
                }
            }
        }
        else if (mod == RefreshStageType.bGuild)
        {
            for (int i = 0; i < 6; ++i)
            {
                if (levelround.EnemyID[i] > 0)
                {
                    int index = i + 6;
                    BattleMembers[index] = new BattleCreature(index, levelround.EnemyID[i], null);
                    // Guild enemies start at their stored share of max HP, enemy_hp out of 10000,
                    // the same base that GetDeltaHp measures against.
                    BattleMembers[index].CurHP = (int)(1.0f * BattleMembers[index].MaxHP * UI_GuildBattle.GetGuildStageByDungeonID(StageWrapper.DungeonID).hp_list[i].enemy_hp / 10000.0f);

                    Members[index] = new BattleMember();
                    Members[index].RoleID = BattleMembers[index].GetID();
                }
            }
        }
        else
        {
            for (int i = 0; i < 6; ++i)
            {
                if (levelround.EnemyID[i] > 0)
                {
                    int index = i + 6;
                    BattleMembers[index] = new BattleCreature(index, levelround.EnemyID[i], null);
                    // A Members entry is created for each enemy so checks on Members treat the
                    // slot as occupied.
                    Members[index] = new BattleMember();
                    Members[index].RoleID = BattleMembers[index].GetID();
                }
            }
        }
    }
}
