/*
 * Holds the currently selected stage as separate difficulty, world, dungeon and stage digits and
 * rebuilds them into the numeric IDs used by the data tables. It looks up static stage and dungeon
 * rows and per-player progress in PlayerData.AllStages, and decides whether a stage is unlocked.
 * The StageEnter methods turn either the player's heroes or a server replay into a 12-slot
 * BattleMember array, pass it to CampaignMain.Instance.SetInitialInfo and start a battle scene.
 * The Result coroutines post the outcome to the server and copy the reply into PlayerData and UI
 * statics. The current-stage parts must be set, through the setters or SetFullStageID, before
 * anything reads StageID, DungeonID or WorldID, because those getters rebuild the ID from the
 * stored digits on every read. Several lookups store a zero-star StageDynamic when a stage has no
 * entry, so merely checking progress can add entries to PlayerData.AllStages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Every member is static, so the whole game shares one current-stage selection, and changing
/// Difficulty or any ID part changes what StageID, DungeonID and WorldID return for all callers.
/// </summary>
public class StageWrapper
{
	/// <summary>
	/// Stage IDs whose stars GetStageDynamic(int) and GetStageStar overwrite with zero on every
	/// read. The list starts with only 0, and nothing in this class adds to it.
	/// </summary>
	private static List<int> m_ResetStages = new List<int>{0};

	/// <summary>
	/// Written only by StageEnterGuild, from GlobalTools.GetTicksFromNow with the guild stage's
	/// MaxTime entry for the entered stage as the last argument.
	/// </summary>
	public static long CurStageStartTime;
	/// <summary>
	/// IsPlayerPowerUp returns true while StageID equals this value or once this stage has at least
	/// one star. StageEnter then forces each built member's Flag to 1.
	/// </summary>
	public static int PowerUpStageID = 110202;
	/// <summary>
	/// Stars of the last PvE result posted by PveBattleResult, or of the replay loaded by
	/// StageEnterPvEReplay.
	/// </summary>
	public static int CurStageStars = 0;
	/// <summary>
	/// StageEnter clears this on every call and sets it only when it swaps the stage for a
	/// story-fight team. PveBattleResult then reports a combo of -1 instead of BattleMain.ComboMax.
	/// </summary>
	public static bool StoryStage = false;
	/// <summary>
	/// The result value passed to the last ExpeditionResult call, stored before the request is
	/// sent.
	/// </summary>
	public static int ExpeditionStar = 0;
	/// <summary>
	/// Honor gained in the last successful ExpeditionResult: the server's new total minus the
	/// previous PlayerData.Honor.
	/// </summary>
	public static int AddHonor = 0;

#region STATIC_PROPERTY
	/// <summary>
	/// Holds the name last given to LoadBattleScene, without any _tower suffix. The scene that is
	/// actually switched to is a fixed one such as LV_Battle, and StageEnterPvEReplay reuses
	/// whatever name was stored here last.
	/// </summary>
	private static string m_BattleSceneName = "LV_Battle01";
	public static string BattleSceneName
	{
		get
		{
			return m_BattleSceneName;
		}
	}

	/// <summary>
	/// Supplies the top digit of every composed ID. WorldID multiplies it by 10, so it ends up
	/// times 1000 in DungeonID and times 100000 in StageID. FindDungeonByOnlyDungeonID also uses it
	/// to filter dungeon rows.
	/// </summary>
	private static HardLevel m_Difficulty = HardLevel.Normal;
	public static HardLevel Difficulty
	{
		set
		{
			m_Difficulty = value;
		}
		get
		{
			return m_Difficulty;
		}
	}

	/// <summary>
	/// Stores only the single world digit; the difficulty lives separately in m_Difficulty.
	/// </summary>
	private static int m_WorldID = 1;
	public static int WorldID
	{
		set
		{
			// Keeping only value % 10 lets callers pass back the value from the getter: setting 21
			// stores 1 and leaves Difficulty unchanged.
			m_WorldID = value % 10;
		}
		get
		{
			// Example: Difficulty cast to 2 and a stored digit of 1 give 1 + 2 * 10 = 21.
			return m_WorldID + (int)(Difficulty) * 10;
		}
	}

	private static int m_DungeonID = 1;
	public static int DungeonID
	{
		set
		{
			// Keeps the last two digits, so setting either 2103 or 3 stores 3.
			m_DungeonID = value % 100;
		}
		get
		{
			// Builds on the WorldID getter. With stored dungeon 3 and WorldID 21 this returns 3 +
			// 21 * 100 = 2103, the form that FindDungeon and GetDungeonStageInfo expect.
			return m_DungeonID + WorldID * 100;
		}
	}

	private static int m_StageID = 1;
	public static int StageID
	{
		set
		{
			// Keeps only the last two digits, so a full ID such as 210305 stores 5. The other
			// parts must be set on their own or through SetFullStageID.
			m_StageID = value % 100;
		}
		get
		{
			// Example: stored stage 5 and DungeonID 2103 give 5 + 2103 * 100 = 210305, the full
			// key for FindStage and PlayerData.AllStages.
			return m_StageID + DungeonID * 100;
		}
	}

    /// <summary>
    /// Splits a full six-digit ID back into the four stored parts so the getters rebuild it. Trace
    /// for 210305: stage is 210305 % 100 = 5, dungeon is 2103 % 100 = 3, world is 21 % 10 = 1 and
    /// difficulty is 210305 / 100000 = 2, and StageID then reads back 210305. The difficulty part
    /// takes no modulo, so every digit above the fifth ends up in it.
    /// </summary>
    public static void SetFullStageID(int id)
    {
        m_StageID = id % 100;
        m_DungeonID = (id / 100) % 100;
        m_WorldID = (id / 10000) % 10;
        m_Difficulty = (HardLevel)(id / 100000);
    }

    /// <summary>
    /// Builds a full stage ID from a two-digit stage number and fills in missing parts. A dungeon
    /// of 0 means the current dungeon and a difficulty of 0 means the current Difficulty. Outside
    /// guild mode the world digit comes from the town table, not from the worldID argument,
    /// whenever a town's range contains the dungeon.
    /// </summary>
    public static int CalcuAllStageId(int stageID, int dungeonID = 0, int worldID = 0, int difficulty = 0)
    {
        if (dungeonID == 0)
        {
            // DungeonID % 100 is just the stored two-digit dungeon number.
            dungeonID = DungeonID % 100;
        }

        if (difficulty == 0)
        {
            difficulty = (int)Difficulty;
        }

        // This tests the current Difficulty, not the difficulty argument, so whether the world
        // becomes 0 depends on the selection already made.
        if (Difficulty == HardLevel.Guild)
        {
            worldID = 0;
        }
        else
        {
            // Scans the towns in table order and takes the first whose RangeMin..Range, both ends
            // inclusive, contains dungeonID. If no town matches, the worldID argument is kept as
            // passed.
            List<tbl_TownInfo> list = GameDataBase.GetData<tbl_TownInfo>();
            for (int i = 0; i < list.Count; i++)
            {
                var townInfo = list[i];
                if (townInfo.RangeMin <= dungeonID && townInfo.Range >= dungeonID)
                {
                    worldID = townInfo.Index;
                    break;
                }
            }
        }

        // Example: stage 4, dungeon 7, a town with Index 2 covering 6..10 and difficulty 1 give 4
        // + 700 + 20000 + 100000 = 120704.
        return stageID + dungeonID * 100 + worldID * 10000 + difficulty * 100000;
    }

	private static int m_LimitGroupID = -1;
	public static int LimitGroupID
	{
		get
		{
			return m_LimitGroupID;
		}
		set
		{
			m_LimitGroupID = value;
		}
	}
#endregion

#region FIND
	public static tbl_TownInfo FindTownInfo(int townIndex)
	{
		// Only the last digit is used, so both a bare world digit and the WorldID getter value
		// work: 21 and 1 both look up town 1.
		return GameData.FindTownInfo(townIndex % 10);
	}

	public static tbl_StageInfo FindStage(int stageID)
	{
        // Expects the full six-digit stage ID, such as 210305, not the two-digit stage number.
        return GameData.FindStageInfo(stageID);
	}

	/// <summary>
	/// Unlike GetStageStar, a stage with no progress entry gets a new StageDynamic with zero stars
	/// and zero plays stored in PlayerData.AllStages. The returned object is therefore always the
	/// one held in the dictionary, and changes to it persist.
	/// </summary>
	public static StageDynamic FindDynamicStage(int stageID)
	{
        if (!PlayerData.AllStages.ContainsKey(stageID))
        {
            StageDynamic tmp = new StageDynamic();
            tmp.id = stageID;
            tmp.stars = 0;
            tmp.timesPlayed = 0;

            PlayerData.AllStages[stageID] = tmp;
        }
        return PlayerData.AllStages[stageID];
	}

	public static string GetStageResPath(int dungeonID)
	{
		// Returns an empty path in three cases. The first is a dungeon number below 1 in world 1.
		// The second is a guild dungeon of 0 or above 8. The third is a dungeon past the current
		// town's Range when the next town has no row or has a Range of -1. WorldID includes the
		// difficulty tens here, but the %10 checks and FindTownInfo drop them.
		if((dungeonID < 1 && WorldID%10==1) || ((dungeonID == 0 || dungeonID>8) && Difficulty==HardLevel.Guild) || (dungeonID>FindTownInfo(WorldID).Range &&
            (FindTownInfo(WorldID+1) == null || FindTownInfo(WorldID+1).Range == -1)))
		{
			return string.Empty;
		}

		// dungeonID is the two-digit dungeon number here; the row is chosen by those two digits
		// together with the current difficulty.
		tbl_DungeonInfo dungeon = FindDungeonByOnlyDungeonID(dungeonID);
		return "Prefabs/Maps/"+dungeon.Prefab;
	}

	public static tbl_DungeonInfo FindDungeon(int dungeonID)
	{
		// Linear scan that matches the composed dungeon ID, such as 2103. A miss returns null
		// without logging, unlike FindDungeonByOnlyDungeonID and FindStoryFightTeam.
		List<tbl_DungeonInfo> list = GameDataBase.GetData<tbl_DungeonInfo>();
		for(int i = 0; i < list.Count; i++)
		{
			tbl_DungeonInfo info = list[i];
			if(info.ID == dungeonID)
			{
				return info;
			}
		}

		return null;
	}

	/*
	 * 根据DungeonID的后2位查找DungeonInfo
	 */
	public static tbl_DungeonInfo FindDungeonByOnlyDungeonID(int dungeonID)
	{
		// Reads dungeon IDs as difficulty * 1000 + world * 100 + number, so row 2103 matches
		// dungeonID 3 while the difficulty is 2. The first row in table order wins, so if several
		// worlds share a number and difficulty, only the earliest is found.
		List<tbl_DungeonInfo> list = GameDataBase.GetData<tbl_DungeonInfo>();
		for(int i = 0; i < list.Count; i++)
		{
			tbl_DungeonInfo info = list[i];
			if(info.ID%100 == dungeonID && info.ID/1000 == (int)m_Difficulty)
			{
				return info;
			}
		}

		// A miss is logged as an error and null is returned.
		UnityEngine.Debug.LogError("Find dungeon "+dungeonID+" failed.");
		return null;
	}

	public static tbl_StoryFightTeam FindStoryFightTeam(int id)
	{
		// Linear scan by ID over the story-team table; a miss is logged and gives null.
		List<tbl_StoryFightTeam> list = GameDataBase.GetData<tbl_StoryFightTeam>();
		for(int i = 0; i < list.Count; i++)
		{
			tbl_StoryFightTeam info = list[i];
			if(info.ID == id)
			{
				return info;
			}
		}

		UnityEngine.Debug.LogError("Find story team "+id+" failed.");
		return null;
    }

    /// <summary>
    /// 获取副本的关卡静态数据
    /// </summary>
    public static List<tbl_StageInfo> GetDungeonStageInfo(int dungeonID)
    {
        // Collects every stage row whose ID divided by 100 equals the composed dungeon ID, in
        // table order. For 2103 this gathers 210301, 210302 and so on. A dungeon with no rows
        // yields an empty list, never null.
        List<tbl_StageInfo> tmp = new List<tbl_StageInfo>();
        List<tbl_StageInfo> list = GameDataBase.GetData<tbl_StageInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            tbl_StageInfo info = list[i];
            if (info.StageID / 100 == dungeonID)
            {
                tmp.Add(info);
            }
        }
        return tmp;
    }

    //获取副本内包含的星星数
    public static int GetStarNumsByDungeonID(int DungeonID)
    {
        // The parameter hides the static DungeonID property. DungeonID % 1000 drops the difficulty
        // digit, so 2103 becomes 103, and the two lookups below cover the Normal and Hard versions
        // of the same world and dungeon and add their stars together.
        int worldid = DungeonID % 1000;

        int ret = 0;

        List<tbl_StageInfo> stagesNormal = GetDungeonStageInfo((int)(HardLevel.Normal) * 1000 + worldid);
        List<tbl_StageInfo> stagesElite = GetDungeonStageInfo((int)(HardLevel.Hard) * 1000 + worldid);

        for (int i = 0; i < stagesNormal.Count; i++)
        {
            // FindDynamicStage stores a zero-star entry for each stage not yet in
            // PlayerData.AllStages, so counting also creates progress entries for both
            // difficulties.
            ret += StageWrapper.FindDynamicStage(stagesNormal[i].StageID).stars;
        }

        for (int i = 0; i < stagesElite.Count; i++)
        {
            ret += StageWrapper.FindDynamicStage(stagesElite[i].StageID).stars;
        }

        return ret;

    }

	/*
	 * 获取当前副本的副本静态数据
	 */
	public static tbl_DungeonInfo GetDungeonInfo()
	{
		// Uses the composed current DungeonID, so the current Difficulty and world help pick the
		// row, not only the dungeon number.
		return FindDungeon(DungeonID);
    }

    /// <summary>
    /// 获取当前副本的关卡静态数据
    /// </summary>
    public static List<tbl_StageInfo> GetDungeonStageStatic()
    {
        // Same as GetDungeonStageInfo applied to the composed current DungeonID.
        return GetDungeonStageInfo(DungeonID);
    }

    /// <summary>
    /// 获取当前副本的关卡动态数据
    /// </summary>
    public static List<StageDynamic> GetDungeonStageDynamic()
    {
        // Returns one entry per static stage of the current dungeon, in table order. A stage
        // without progress gets a throwaway StageDynamic with zero stars and timesMax 5. It is not
        // added to PlayerData.AllStages, unlike in FindDynamicStage, so changing such entries has
        // no lasting effect.
        List<StageDynamic> tmp = new List<StageDynamic>();
        List<tbl_StageInfo> data = GetDungeonStageStatic();
        Dictionary<int, StageDynamic> stages = PlayerData.AllStages;
        for (int i = 0; i < data.Count; i++)
        {
            int id = data[i].StageID;
            if (stages.ContainsKey(id))
            {
                tmp.Add(stages[id]);
            }
            else
            {
                StageDynamic temp = new StageDynamic();
                temp.id = id;
                temp.stars = 0;
                temp.timesMax = 5;
                temp.timesPlayed = 0;

                tmp.Add(temp);
            }
        }
        return tmp;
    }

    /// <summary>
    /// 获取当前关卡的静态数据
    /// </summary>
    public static tbl_StageInfo GetStageStatic()
    {
        // FindStage on the composed current StageID.
        return FindStage(StageID);
    }

    /// <summary>
    /// 获取当前关卡的动态数据
    /// </summary>
    public static StageDynamic GetStageDynamic()
    {
        // Goes through FindDynamicStage, so the m_ResetStages rule of the overload below does not
        // apply here.
        return FindDynamicStage(StageID);
    }

    public static StageDynamic GetStageDynamic(int stageID)
    {
        // Like FindDynamicStage, this stores a new zero-star entry when none exists. On top of
        // that, an ID listed in m_ResetStages has its stored stars overwritten with 0 before it is
        // returned.
        Dictionary<int, StageDynamic> stages = PlayerData.AllStages;
        if (!stages.ContainsKey(stageID))
        {
            StageDynamic stage = new StageDynamic();
            stage.id = stageID;
            stage.stars = 0;
            stage.timesPlayed = 0;

            stages[stageID] = stage;
        }
        if (m_ResetStages.IndexOf(stageID) != -1)
        {
            stages[stageID].stars = 0;
        }

        return stages[stageID];
    }

    //获取全部关卡星星总数
    public static int GetStageAllStar()
    {
        
        // Adds up the stars of every entry in PlayerData.AllStages, across all difficulties,
        // without applying m_ResetStages. It returns 0 when the dictionary is empty.
        Dictionary<int, StageDynamic> stages = PlayerData.AllStages;
        
        int allStars = 0;
        foreach (KeyValuePair<int, StageDynamic> kvp in stages)
        {
            allStars += kvp.Value.stars;
        }

        return allStars;
    }


    public static int GetStageStar(int stageID)
    {
        Dictionary<int, StageDynamic> stages = PlayerData.AllStages;
        // Read-only for unknown stages: a missing entry gives 0 without adding one. A stage listed
        // in m_ResetStages still has its stored stars zeroed.
        if (!stages.ContainsKey(stageID))
        {
            return 0;
        }
        if (m_ResetStages.IndexOf(stageID) != -1)
        {
            stages[stageID].stars = 0;
        }

        return stages[stageID].stars;
    }

	public static bool IsStageCleared(int stageID)
	{
        // A stage counts as cleared as soon as it has one star.
        return GetStageStar(stageID) > 0;
    }

    // 检查是否解锁
	public static bool IsStageOpen(int stageID)
	{
		// Each Unlock array is read as [type, value, ...]. Arrays that are empty or start with -1
		// are skipped, so a stage with no conditions is open. The first failing condition returns
		// false. Type 0 compares the player's level with value, and type 1 needs stage value to
		// have at least one star.
		tbl_StageInfo info = FindStage(stageID);
        List<int[]> Unlock = new List<int[]>();
        if (info.Unlock1.Length > 0 && info.Unlock1[0] != -1)
        {
            Unlock.Add(info.Unlock1);
        }
        if (info.Unlock2.Length > 0 && info.Unlock2[0] != -1)
        {
            Unlock.Add(info.Unlock2);
        }
        if (info.Unlock3.Length > 0 && info.Unlock3[0] != -1)
        {
            Unlock.Add(info.Unlock3);
        }

        for (int i = 0; i < Unlock.Count; i++)
		{
            int[] Unlockdata = Unlock[i];
            if (Unlockdata[0] == 0)
			{
				// 需要等级
                if (HeroWrapper.Player.level < Unlockdata[1])
				{
					return false;
				}
			}
            else if (Unlockdata[0] == 1)
			{
				// 需要之前的关卡
                int tmp = Unlockdata[1];
                if (IsStageCleared(tmp))
                {
                    
                }
                else
                {
                    return false;
                }
			}
            else if (Unlockdata[0] == 2)
			{
				// 需要完成主线任务
			}
		}
		// Reached only when no collected condition failed.
		return true;
    }

	public static bool CheckActivityValid(NTM_Event events)
    {
        bool result = false;
        {
            // The active window includes the start time and excludes the end time, measured
            // against PlayerData.SystemTime, so an event ending at time T is already inactive at
            // T.
            if (PlayerData.SystemTime >= events.StartTime && PlayerData.SystemTime < events.EndTime)
                result = true;
            else
                result = false;
        }
        return result;


    }

	/// <summary>
	/// The multiplier comes from the active event-B parameter whose WorldID equals stageID / 100,
	/// the composed dungeon (2103 for 210305). Bonus[1] is read as a percentage, so 150 gives 1.5.
	/// With no match the result is 1.0, and the default of -1 means the current StageID.
	/// </summary>
	public static float GetExpMultiple(int stageID = -1)
	{
		if (stageID == -1)
			stageID = StageID;
		float ret = 1.0f;

		for (int i = 0; i < PlayerData.EventsB.Length; i++)
		{
			for (int j = 0; j < PlayerData.EventsB[i].Param.Length; j++)
			{
				int w = stageID / 100;
				if (StageWrapper.CheckActivityValid(PlayerData.EventsB[i]))
				{
					if (PlayerData.EventsB[i].Param[j].WorldID == w)
					{
						// Each match overwrites rather than multiplies, so with several matching
						// parameters the last one in array order decides.
						ret = PlayerData.EventsB[i].Param[j].Bonus[1] / 100f;
					}
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Same search as GetExpMultiple, but it reads Bonus[0]. The parameter has no default here, so
	/// -1 must be passed explicitly to mean the current stage.
	/// </summary>
	public static float GetGoldMultiple(int stageID)
	{
		if (stageID == -1)
			stageID = StageID;
		float ret = 1.0f;

		for (int i = 0; i < PlayerData.EventsB.Length; i++)
		{
			for (int j = 0; j < PlayerData.EventsB[i].Param.Length; j++)
			{
				int w = stageID / 100;
				if (StageWrapper.CheckActivityValid(PlayerData.EventsB[i]))
				{
					if (PlayerData.EventsB[i].Param[j].WorldID == w)
					{
						ret = PlayerData.EventsB[i].Param[j].Bonus[0] / 100f;
					}
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Returns the first matching parameter from an active event and null when none matches. The
	/// argument is compared as given, whereas GetExpMultiple compares stageID / 100.
	/// </summary>
	public static StageBonus GetPveActiveBonus(int DungeonID)
	{
		for (int i = 0; i < PlayerData.EventsB.Length; i++)
		{
			for (int j = 0; j < PlayerData.EventsB[i].Param.Length; j++)
			{
				int w = DungeonID;
				if (StageWrapper.CheckActivityValid(PlayerData.EventsB[i]))
				{
					if (PlayerData.EventsB[i].Param[j].WorldID == w)
					{
						return PlayerData.EventsB[i].Param[j];
					}
				}
			}
		}
		return null;
	}

	public static NTM_EventC GetPveActiveLimitLoot(int hardlv)
	{
		// Returns the first active event-C with EventID 16 whose Param[0].Param[4] is either 3 or
		// equal to hardlv, so a stored 3 matches any hardlv. It returns null when no event
		// qualifies.
		for (int i = 0; i < PlayerData.EventsC.Length; i++)
		{
			if (PlayerData.EventsC[i].EventID == 16)
			{
				if (StageWrapper.CheckActivityValid(PlayerData.EventsC[i]))
				{
					if (PlayerData.EventsC[i].Param[0].Param[4] == 3 || hardlv == PlayerData.EventsC[i].Param[0].Param[4])
					{
						return PlayerData.EventsC[i];
					}
				}
			}
		}
		return null;
	}

	public static NTM_EventB GetPveActive(int DungeonID)
	{
		// Same search as GetPveActiveBonus, but it returns the whole event instead of the matching
		// parameter.
		for (int i = 0; i < PlayerData.EventsB.Length; i++)
		{
			for (int j = 0; j < PlayerData.EventsB[i].Param.Length; j++)
			{
				int w = DungeonID;
				if (StageWrapper.CheckActivityValid(PlayerData.EventsB[i]))
				{
					if (PlayerData.EventsB[i].Param[j].WorldID == w)
					{
						return PlayerData.EventsB[i];
					}
				}
			}
		}
		return null;
	}
#endregion

	#region Check StageOpen
    //当前关卡通关状态
    private static bool isPassByOtherStage(int otherStageID, int starNum)
    {
        // Goes through GetStageDynamic(int), so checking a stage with no progress stores a
        // zero-star entry. A stage listed in m_ResetStages can never pass when starNum is above 0.
        StageDynamic tmpStage = GetStageDynamic(otherStageID);
        if(tmpStage.stars >= starNum)
        {
            return true;
        }
        return false;
    }
    //任务状态
    private static bool isPassByQuestState(int questID, int state)
    {
		// Passes when the quest's state is at or beyond the required QuestState value. It also
		// passes when the current main quest ID is greater than questID, so any lower quest ID
		// counts as passed.
		QuestState questState = PlayerData.GetQuestStateByID(questID);
		if (questState >= (QuestState)state || QuestWrapper.MainQuestID > questID)
		{
			return true;
		}
        return false;
    }

    // 玩家绑定状态
    public static bool IsPlayerPowerUp()
    {
        // Before login this reports true. After login it is true while the current stage is
        // PowerUpStageID or once that stage has a star.
        if(!PlayerData.IsLogined)
        {
            return true;
        }
        if(StageID == PowerUpStageID || IsStageCleared(PowerUpStageID))
        {
            return true;
        }
        return false;
    }

    public static void StagePassTips(int stageID)
    {
		string difficulty = "";
		// The top digit picks the difficulty label: 1, 2 and 3 select the normal, elite and hell
		// texts, and any other value leaves the label empty.
		int temp = stageID / 100000;
		switch (temp)
		{
			case 1:
				difficulty = GameData.GetLocalText("StageWrapper", "normal");//"普通";
				break;
			case 2:
				difficulty = GameData.GetLocalText("StageWrapper", "elite");//"精英";
				break;
			case 3:
				difficulty = GameData.GetLocalText("StageWrapper", "hell");//"地狱";
				break;
		}
		string tips = GameData.GetLocalText("StageWrapper", "stageUnlockTips1");//"{0}副本{1}-{2}未通关";
		// Example: 210305 shows the elite label with dungeon "3" and stage "5", taken from
		// (stageID / 100) % 100 and stageID % 100.
		UI_Tips.MessageHint(UIManager.GetUIRoot(),
				string.Format(tips, difficulty, ((stageID / 100) % 100).ToString(), ((stageID % 100)).ToString()));
	}

    public static void TaskStateTips(int questID, int state, Confirm_Callback callback1, Confirm_Callback callback2)
    {
        // Only Accepted and Rewarded have a label; any other state leaves that part of the message
        // empty.
        string stateText = string.Empty;
        switch((QuestState)(state))
		{
            case QuestState.Accepted:
                stateText = GameData.GetLocalText("StageWrapper", "accept");//"接";
                break;
            case QuestState.Rewarded:
                stateText = GameData.GetLocalText("StageWrapper", "finish");//"完成";
                break;
        }
        // The dialog prefab is loaded asynchronously on the UI coroutine host, so this method
        // returns before the dialog appears, and all the handlers below run later.
        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel2.GetResName(), () =>
        {
            UI_ConfirmDialogModel2 model = UIManager.GetConfirmDialogModel2();
            model.InitUI(GameData.GetLocalText("StageWrapper", "stageUnlockTips2"), //"开启条件不足",
					string.Format(GameData.GetLocalText("StageWrapper", "stageUnlockTips3"), 
                stateText, QuestWrapper.FindQuestInfo(questID).Name), GameData.GetLocalText("StageWrapper", "goto"),
            () =>
            {
				// The go-to handler first clears the UI stack and destroys all UI, then returns to
				// the previous UI; navigation and the quest step happen inside that return's
				// callback.
				UIManager.ClearUIStack();
				UIManager.DestroyAllUI(true);
                UIManager.ReturnLastUI(null, () =>
                {
                    //掠过黑幕
                    if (UIManager.UIExist<UI_WorldMap>())
                    {
                        // When a world map exists, it is returned to first, so navigation and the
                        // quest step run only after this second return completes.
                        UIManager.ReturnLastUI(UIManager.GetWorldMap(), () =>
                        {
                            Town_Manager.PlayerCtrl.AutoNavi();
							//触发主线对白
							tbl_QuestInfo questInfo = QuestWrapper.FindQuestInfo(QuestWrapper.MainQuestID);
							// If the main quest has a dialog in any of slots 1 to 3, nothing more
							// happens here. The quest is accepted directly only when all three are
							// -1.
							if (QuestWrapper.GetQuestDialogID(questInfo, 1) != -1 || QuestWrapper.GetQuestDialogID(questInfo, 2) != -1 || QuestWrapper.GetQuestDialogID(questInfo, 3) != -1)
							{
								
							}
							else
							{
								//自动接取任务
								QuestWrapper.QuestAccept(questInfo.MissionID);
							}
                        });
                    }
                    else
                    {
                        // Without a world map, the same navigation and quest step run straight
                        // inside the first ReturnLastUI callback.
                        Town_Manager.PlayerCtrl.AutoNavi();
						//触发主线对白
						tbl_QuestInfo questInfo = QuestWrapper.FindQuestInfo(QuestWrapper.MainQuestID);
						if (QuestWrapper.GetQuestDialogID(questInfo, 1) != -1 || QuestWrapper.GetQuestDialogID(questInfo, 2) != -1 || QuestWrapper.GetQuestDialogID(questInfo, 3) != -1)
						{
							
						}
						else
						{
							//自动接取任务
							QuestWrapper.QuestAccept(questInfo.MissionID);
						}
                    }
                });
                // callback1 runs at the end of the go-to handler, while callback2 is passed on to
                // InitUI unchanged.
                if (callback1 != null)
                {
                    callback1();
                }
            },
            1, 
            -1,
            callback2);
        }, null));
    }

    public static bool CheckGuildDungeonIsOpen(int dungeonID, bool isShowTips)
	{
		// Reads the stage states last cached in UI_GuildBattle.s_StageStateList, where stage ID /
		// 100 gives the dungeon. The dungeon is open if any of its own stages has state 2 or more,
		// or if any stage of dungeon dungeonID - 1 has state 3.
		List<NTM_GetGuildStage> Stages = UI_GuildBattle.s_StageStateList;

		for (int i = 0; i < Stages.Count; i++)
		{
			if (Stages[i].stage_id / 100 == dungeonID)
			{
				if (Stages[i].stage_state >= 2)
				{//当前有可以战斗的关卡
					return true;
				}
			}
			if (Stages[i].stage_id / 100 == dungeonID - 1)
			{
				if (Stages[i].stage_state == 3)
				{//上一关卡已经结束
					return true;
				}
			}
		}

		// Reached only when no cached state qualified: a hint built from FollowupCost of guild
		// stage dungeonID * 100 is shown, and false is returned.
		tbl_GuildStage Stage = GameData.GetGuildStageByID(dungeonID * 100);
		UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("StageWrapper", "battleNotOpen"), Stage.FollowupCost));
		return false;
	}

	public static bool CheckStageIsOpen(int stageID, bool isShowTips = false, Confirm_Callback callback1 = null, Confirm_Callback callback2 = null)
	{
		// Before login every stage counts as open. Otherwise the three Unlock arrays are checked
		// in the order 1, 2, 3. The first failing condition returns false and, when isShowTips is
		// set, shows the tip for that condition; later conditions are not evaluated.
		if (!PlayerData.IsLogined)
			return true;
		tbl_StageInfo Stage = FindStage(stageID);
		
		// stageID / 100 % 1000 drops the stage and difficulty digits, so 210305 is compared as 103
		// against GameConfig.maxWorldID. This check runs before the null check, so an ID past the
		// limit gets the not-open tip even without a table row.
		if (stageID / 100 % 1000 > GameConfig.maxWorldID)
		{
			if (isShowTips)
			{
				UI_Tips.MessageHint(null, GameData.GetLocalText("UI_Hero", "noOpen"));
            }
			return false;
		}

		if (Stage == null)
		{
			return false;
		}

        // 检查unlock1
        switch (Stage.Unlock1[0])
        {
            // Each Unlock array is [type, value, optional third]. Element 0 is read directly, so
            // every array needs at least one element. Types outside 0 to 3, such as -1, pass
            // without any check. Type 0 needs the player's level to reach value.
            case 0: //等级
                if (HeroWrapper.Player.level < Stage.Unlock1[1])
                {
                    if (isShowTips)
                    {
						UI_Tips.MessageHint(UIManager.GetUIRoot(), string.Format(GameData.GetLocalText("StageWrapper", "LvNotEnough"), Stage.Unlock1[1]));
                    }
                    return false;
                }
                break;
            case 1: //关卡状态
                {
                    // Type 1 needs stage value to have at least as many stars as the third
                    // element, or 1 when there is no third element. For example, [1, 210304, 3]
                    // needs three stars on 210304.
                    int stars = (Stage.Unlock1.Length > 2) ? (Stage.Unlock1[2]) : 1;
                    if (!isPassByOtherStage(Stage.Unlock1[1], stars))
                    {
                        if (isShowTips)
                        {
                            StagePassTips(Stage.Unlock1[1]);
                        }
                        return false;
                    }
                }
                break;
            case 2: //任务状态
                {
                    // Type 2 needs quest value to reach the QuestState given by the third element,
                    // or 3 when there is no third element.
                    int state = (Stage.Unlock1.Length > 2) ? (Stage.Unlock1[2]) : 3;
                    if (!isPassByQuestState(Stage.Unlock1[1], state))
                    {
                        if (isShowTips)
                        {
                            TaskStateTips(Stage.Unlock1[1], state, callback1, callback2);
                        }
                        return false;
                    }
                }
                break;
			case 3:	// 公会开启条件
				{
					// Type 3 ignores value and asks the guild battle UI whether this stage is
					// shown.
					if (!UI_GuildBattle.GuildStageIsShow(stageID))
					{
						if (isShowTips)
						{
							StagePassTips(Stage.Unlock1[1]);
						}
						return false;
					}
				}
				break;
        }
        // 检查unlock2
        switch (Stage.Unlock2[0])
        {
            // The second array follows the same rules as the first; the third array below does the
            // same.
            case 0: //等级
                if (HeroWrapper.Player.level < Stage.Unlock2[1])
                {
                    if (isShowTips)
                    {
						UI_Tips.MessageHint(UIManager.GetUIRoot(), string.Format(GameData.GetLocalText("StageWrapper", "LvNotEnough"), Stage.Unlock2[1]));
                    }
                    return false;
                }
                break;
            case 1: //关卡状态
                {
                    int stars = (Stage.Unlock2.Length > 2) ? (Stage.Unlock2[2]) : 1;
                    if (!isPassByOtherStage(Stage.Unlock2[1], stars))
                    {
                        if (isShowTips)
                        {
                            StagePassTips(Stage.Unlock2[1]);
                        }
                        return false;
                    }
                }
                break;
            case 2: //任务状态
                {
                    int state = (Stage.Unlock2.Length > 2) ? (Stage.Unlock2[2]) : 3;
                    if (!isPassByQuestState(Stage.Unlock2[1], state))
                    {
                        if (isShowTips)
                        {
                            TaskStateTips(Stage.Unlock2[1], state, callback1, callback2);
                        }
                        return false;
                    }
                }
                break;
			case 3:	// 公会开启条件
				{
					if (!UI_GuildBattle.GuildStageIsShow(stageID))
					{
						if (isShowTips)
						{
							StagePassTips(Stage.Unlock1[1]);
						}
						return false;
					}
				}
				break;
        }
        // 检查unlock3
        switch (Stage.Unlock3[0])
        {
            case 0: //等级
                if (HeroWrapper.Player.level < Stage.Unlock3[1])
                {
                    if (isShowTips)
                    {
						UI_Tips.MessageHint(UIManager.GetUIRoot(), string.Format(GameData.GetLocalText("StageWrapper", "LvNotEnough"), Stage.Unlock3[1]));
                    }
                    return false;
                }
                break;
            case 1: //关卡状态
                {
                    int stars = (Stage.Unlock3.Length > 2) ? (Stage.Unlock3[2]) : 1;
                    if (!isPassByOtherStage(Stage.Unlock3[1], stars))
                    {
                        if (isShowTips)
                        {
                            StagePassTips(Stage.Unlock3[1]);
                        }
                        return false;
                    }
                }
                break;
            case 2: //任务状态
                {
                    int state = (Stage.Unlock3.Length > 2) ? (Stage.Unlock3[2]) : 3;
                    if (!isPassByQuestState(Stage.Unlock3[1], state))
                    {
                        if (isShowTips)
                        {
                            TaskStateTips(Stage.Unlock3[1], state, callback1, callback2);
                        }
                        return false;
                    }
                }
                break;
			case 3:	// 公会开启条件
				{
					if (!UI_GuildBattle.GuildStageIsShow(stageID))
					{
						if (isShowTips)
						{
							StagePassTips(Stage.Unlock1[1]);
						}
						return false;
					}
				}
				break;
        }
        // Reached only when each of the three arrays either passed or had a type outside 0 to 3.
        return true;
    }

    //根据给定关卡开启条件 给出最后一次开启的关卡
    public static int GetOpenedMaxStageIdById(int stageID)
    {
		// Walks back along stage prerequisites. A missing stage row gives 0. An unmet type 1
		// prerequisite makes the method recurse into that stage and return its answer at once; a
		// met one is remembered. A failed level or quest condition makes the method recurse into
		// the remembered prerequisite instead of returning stageID. Example: C needs B and B needs
		// A. If B has no stars, the call recurses into B; if A has a star and B has no failing
		// level or quest condition, the result is B.
		tbl_StageInfo Stage = FindStage(stageID);
        if (Stage == null)
        {
            return 0;
        }

        // -1 means no passed stage prerequisite has been recorded yet.
        int uptoYetOpenedStageID = -1;

        bool needRealLoop = false;

		// 检查unlock1
		for(int i = 0; i < 1; i++)
		{
			// Each loop runs once with i = 0, so the indexes are simply 0, 1 and 2. Only Unlock1
			// checks level; the level type is ignored in Unlock2 and Unlock3.
			switch(Stage.Unlock1[i*2+0])
			{
			case 0:	//等级
                if (HeroWrapper.Player.level < Stage.Unlock1[i * 2 + 1])
                    {


                        needRealLoop = true;
					}
					break;
			case 1:	//关卡状态
				{
                        int stars = (Stage.Unlock1.Length > i * 2 + 2) ? (Stage.Unlock1[i * 2 + 2]) : 1;
                        if (!isPassByOtherStage(Stage.Unlock1[i * 2 + 1], stars))
                        {
                            // An unmet stage prerequisite ends the method here, and the later
                            // arrays are not examined.
                            return GetOpenedMaxStageIdById(Stage.Unlock1[i * 2 + 1]);
                        }
                        else // 当建筑物的开启条件有2条时，应该挑选距现实建筑物较近的一条
                        {
                            // Unlock1 records its passed prerequisite unconditionally. Unlock2 and
                            // Unlock3 record theirs only while nothing has been recorded, so the
                            // first array takes precedence.
                            uptoYetOpenedStageID = Stage.Unlock1[i * 2 + 1]; 
                        }
				}
				break;
			case 2:	//任务状态
				{
                        int state = (Stage.Unlock1.Length > i * 2 + 2) ? (Stage.Unlock1[i * 2 + 2]) : 3;
                        if (!isPassByQuestState(Stage.Unlock1[i * 2 + 1], state))
                        {
                            needRealLoop = true;
                        }
				}
				break;
			}
		}

		// 检查unlock2
		for (int i = 0; i < 1; i++)
        {
			switch(Stage.Unlock2[i*2+0])
			{
			case 1:	//关卡状态
				{
                        int stars = (Stage.Unlock2.Length > i * 2 + 2) ? (Stage.Unlock2[i * 2 + 2]) : 1;
                        if (!isPassByOtherStage(Stage.Unlock2[i * 2 + 1], stars))
                        {
                            return GetOpenedMaxStageIdById(Stage.Unlock2[i * 2 + 1]);
                        }
                        else // 当建筑物的开启条件有2条时，应该挑选距现实建筑物较近的一条
                        {
                            if (uptoYetOpenedStageID == -1)
                            {
                                uptoYetOpenedStageID = Stage.Unlock2[i * 2 + 1];
                            }
                        }
				}
				break;
			case 2:	//任务状态
				{
                        int state = (Stage.Unlock2.Length > i * 2 + 2) ? (Stage.Unlock2[i * 2 + 2]) : 3;
                        if (!isPassByQuestState(Stage.Unlock2[i * 2 + 1], state))
                        {
                            needRealLoop = true;
                        }
				}
				break;
			}
		}

		// 检查unlock3
		for (int i = 0; i < 1; i++)
		{
			switch (Stage.Unlock3[i * 2 + 0])
			{
			case 1:	//关卡状态
				{
                        int stars = (Stage.Unlock3.Length > i * 2 + 2) ? (Stage.Unlock3[i * 2 + 2]) : 1;
                        if (!isPassByOtherStage(Stage.Unlock3[i * 2 + 1], stars))
                        {
                            return GetOpenedMaxStageIdById(Stage.Unlock3[i * 2 + 1]);
                        }
                        else // 当建筑物的开启条件有2条时，应该挑选距现实建筑物较近的一条
                        {
                            if (uptoYetOpenedStageID == -1)
                            {
                                uptoYetOpenedStageID = Stage.Unlock3[i * 2 + 1];
                            }
                        }
				}
				break;
			case 2:	//任务状态
				{
                        int state = (Stage.Unlock3.Length > i * 2 + 2) ? (Stage.Unlock3[i * 2 + 2]) : 3;
                        if (!isPassByQuestState(Stage.Unlock3[i * 2 + 1], state))
                        {
                            needRealLoop = true;
                        }
				}
				break;
			}
		}

        // When a level or quest condition still blocks this stage, recursing into the recorded
        // prerequisite steps one link back along the chain.
        if (needRealLoop)
        {
            return GetOpenedMaxStageIdById(uptoYetOpenedStageID);
        }
        else
        {
              return stageID;
        }
        
	}
	#endregion

    public static void LoadBattleScene(string sceneName, bool loadingUI = false)
    {
        // Stores the name and starts the scene switch on the UI coroutine host. A name containing
        // _tower is cut at that point, so LV_Battle05_tower stores LV_Battle05 and loads
        // LV_Battle_tower. Any other name is stored whole, and LV_Battle is loaded.
        m_BattleSceneName = sceneName;
        //触发对应的scene
        var fb_Type = sceneName.IndexOf("_tower");
        if (fb_Type != -1)
        {
            m_BattleSceneName = m_BattleSceneName.Substring(0, fb_Type);
            UIManager.GetCoroutineHost().StartCoroutine(SceneMgr.SceneSwitch("LV_Battle_tower", loadingUI));
        }
        else
        {
            UIManager.GetCoroutineHost().StartCoroutine(SceneMgr.SceneSwitch("LV_Battle", loadingUI));
        }

    }
    public static void StageEnterPvE()
    {
        // A team whose total combat power is zero enters nothing; StageEnter repeats the same
        // guard.
        if (HeroWrapper.GetAllHeroCombatPower(PlayerData.DataCheck == 1) == 0)
        {
            return;
        }
       
        // Enters whatever StageID currently composes to, so the stage parts must already be set.
        StageEnter(CampaignType.CAMPAIGN_TYPE_PVE, StageID);
    }
    public static void StageEnterTower()
    {
        if (HeroWrapper.GetAllHeroCombatPower(PlayerData.DataCheck == 1) == 0)
        {
            return;
        }
        int teamPower = HeroWrapper.GetAllHeroCombatPower(PlayerData.DataCheck == 1);
        int targetStage = 7;
        int stageID = 0;
        Debug.Log("Pve：" + (300000 + UI_EchoChromeMain.s_NowFloor));
        // Tower stages are 300000 plus the current floor. SetFullStageID splits floor 12 into
        // stage 12, dungeon 0, world 0 and difficulty 3, so StageID reads back 300012. A floor
        // above 99 spills into the dungeon digits: 150 becomes stage 50 in dungeon 1.
        stageID = 300000 + UI_EchoChromeMain.s_NowFloor;
        SetFullStageID(stageID);
		HttpCmd cmd = HttpCmd.CmdPveBattleStart(targetStage, stageID);
		
        // The request runs on the UI coroutine host, so this method returns at once. The battle
        // starts only in the callback after the server accepts; both failure paths just log an
        // error.
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("PveBattleStart:" + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_EnterFight result = GameJson.ToObject<PELVATIA_EnterFight>(strJson);

                
                if (result.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(result.ItemChange, strJson);

                    // Missing loot info clears the static loot fields, so loot from an earlier
                    // battle does not carry into this one.
                    if (result.LootInfo != null)
                    {
                        Battle_Manager.StageLoots = result.LootInfo.stageLoots;
                        Battle_Manager.EnemyLoots = result.LootInfo.EnemyLoots;
                        Battle_Manager.GoblinLoot = result.LootInfo.GoblinLoot;
                    }
                    else
                    {
                        Battle_Manager.StageLoots = null;
                        Battle_Manager.EnemyLoots = null;
                        Battle_Manager.GoblinLoot = null;
                    }
                    Battle_Manager.GoblinRound = result.GoblinRound;
                    // The server's Code becomes Battle_Manager.BattleSeed, and it is assigned
                    // before StageEnter runs.
                    Battle_Manager.BattleSeed = result.Code;
                    
                    // With the tower type, StageEnter calls BattleTower_Manager.StartBattle
                    // instead of loading a stage map.
                    StageEnter(CampaignType.CAMPAIGN_TYPE_TOWER, stageID);
                    UIManager.DestroyEchoChromeMain();
                }
                else
                {
                    Debug.LogError(result.err);
                }
            }
            else
            {
                Debug.LogError("EnterFight Failed");
            }
        }));
    }

    public static void StageEnter(CampaignType type, int stageID)
    {
        // Builds the 12-slot team and starts the battle. A stage with a story team for the
        // player's hero and no stars yet is swapped for that team's MonsterID, and the team's
        // preset heroes are merged with the player's own. Otherwise the team list fills the slots
        // by position. Pets are attached last, and then the world boss scene, the tower manager or
        // the stage's BattleMap is started.
        if (HeroWrapper.GetAllHeroCombatPower(PlayerData.DataCheck == 1) == 0)
        {
            return;
        }

        // Flag 1000 is set on every entry that gets past the combat power check.
        PlayerData.SetFlagValue(1000, true);
        // Only difficulties that cast below 3 update PlayerData.LastStage, so tower entries
        // (difficulty 3, as set by StageEnterTower) leave it unchanged.
        if ((int)Difficulty < 3)
        {
            PlayerData.LastStage = stageID;
        }
		tbl_StageInfo Stage = FindStage(stageID);
        BattleMember[] Team = new BattleMember[12];
        StoryStage = false;
        // The story branch needs three things: the stage row exists, it has a story-fight ID for
        // HeroWrapper.PlayerIndex, and GetStageStar reports 0 stars. Once the stage has a star,
        // the normal team is used.
        if (Stage != null && Stage.StoryFightID[HeroWrapper.PlayerIndex] != -1 && GetStageStar(stageID) == 0)
        {
            tbl_StoryFightTeam storyTeam = FindStoryFightTeam(Stage.StoryFightID[HeroWrapper.PlayerIndex]);
            // From here on, stageID holds the story team's MonsterID, and that is what the pets
            // check and SetInitialInfo receive. Stage still holds the row of the original ID.
            stageID = storyTeam.MonsterID;
            StoryStage = true;
            int[] sid = new int[]{storyTeam.Hero1, storyTeam.Hero2, storyTeam.Hero3, storyTeam.Hero4, storyTeam.Hero5, storyTeam.Hero6};

            for (int i = 0; i < 6; i++)
            {
                // Negative preset IDs leave the slot empty, except -2, which gets a placeholder
                // member so the merge below cannot put a hero there. The placeholders are removed
                // after the merge.
                if (sid[i] < 0 && sid[i] != -2)
                {
                    continue;
                }
                Team[i] = new BattleMember();
                Team[i].RoleID = sid[i];
            }

            List<int> MyTeam = HeroWrapper.GetHeroTeam();
            List<BattleMember> members = new List<BattleMember>();
            BattleMember Me = null;
            BattleMember Leader = null;
            // Only the first six team entries are read, and entries of 0 are skipped. member.Index
            // records the team position for placement later.
            for (int i = 0; i < 6 && i < MyTeam.Count; i++)
            {
                if(MyTeam[i]==0)
                {
                    continue;
                }
                NTM_Hero hero = HeroWrapper.GetHeroByIndex(MyTeam[i]);
                BattleMember member = new BattleMember();
                if (hero.index == PlayerData.TeamLeader)
                {
                    member.Leader = 1;
                }
                member.ActiveStar = PlayerData.ActiveStar;
                member.RoleID = hero.id;
                member.Index = i;
                member.Level = hero.level;
                member.Star = hero.Star;
                member.FoodRare = hero.Rare;
                member.Equips = new NTM_Equipment[hero.Equipids.Length];
                for (int j = 0; j < hero.Equipids.Length; j++)
                {
                    member.Equips[j] = EquipWrapper.GetPlayerEquipByIndex(hero.Equipids[j]);
                }
                member.Skill0 = hero.SkillLevel[0];
                member.Skill1 = hero.SkillLevel[1];
                member.Skill2 = hero.SkillLevel[2];
                member.Skill3 = hero.SkillLevel[3];
                member.Skill6 = hero.SkillLevel[6];
                member.Skill7 = hero.SkillLevel[7];
                member.Flag = hero.Flag;
                if (IsPlayerPowerUp())
                {
                    member.Flag = 1;
                }
                member.PropertyBadges = SkillWrapper.GetHeroBadgesArryByID(hero.id);
                member.SkillBadge = hero.SkillBadge;
                if (hero.SkillBadge > 0)
                {
                    member.SkillBadgeStar = SkillWrapper.GetComboSkillByID(hero.SkillBadge).Star;
                    member.SkillBadgeRare = SkillWrapper.GetComboSkillByID(hero.SkillBadge).Rare;
                }
                member.SuperClass = hero.SuperClass;
                member.Flag = hero.Flag;
                member.Tags = UI_HeroCollectMain.HeroTagCollectDic;
                member.TagStar = UI_HeroCollectMain.HeroTagCollectHeroStarsDic;


                List<tbl_FightTeamInfo> combs = HeroWrapper.CheckCombine(hero.id, (NTM_LineUp[])null);
                for (int j = 0; j < combs.Count; j++)
                {
                    member.Combines.Add(combs[j].ID);
                }

                // Net effect of the Flag assignments above: 1 while IsPlayerPowerUp is true,
                // otherwise hero.Flag.
                if (IsPlayerPowerUp())
                {
                    member.Flag = 1;
                }
                bool hasFind = false;
                // The player's own hero and the team leader are held out of the general list. If
                // one hero is both, it is kept only as the player's.
                if (HeroWrapper.Player.index == MyTeam[i])
                {
                    Me = member;
                    hasFind = true;
                }
                else if (HeroWrapper.GetTeamLeader() == MyTeam[i])
                {
                    Leader = member;
                    hasFind = true;
                }
                if (!hasFind)
                {
                    members.Add(member);
                }
            }
            // Comp sorts the remaining members by ascending Level before the leader is put at the
            // front.
            members.Sort(Comp);
            if (Leader != null)
            {
                members.Insert(0, Leader);
            }
            if (Me != null)
            {
                // The player's hero takes the first preset slot whose RoleID is 0. Without such a
                // slot, it goes to the front of the list, ahead of the leader.
                bool findEmpty = false;
                for (int i = 0; i < Team.Length; i++)
                {
                    if (Team[i] != null && Team[i].RoleID == 0)
                    {
                        findEmpty = true;
                        Team[i] = Me;
                        break;
                    }
                }
                if (!findEmpty)
                {
                    members.Insert(0, Me);
                }
            }

            // Each member first tries the slot matching its team position. If a preset already
            // holds that slot, the member moves to the first free slot among 0 to 5. Once none is
            // free, the remaining members are left out.
            for (int i = 0; i < members.Count; i++)
            {
                if (Team[members[i].Index] == null)
                {
                    Team[members[i].Index] = members[i];
                }
                else
                {
                    bool findEmpty = false;
                    for (int j = 0; j < 6; j++)
                    {
                        if (Team[j] == null)
                        {
                            Team[j] = members[i];
                            findEmpty = true;
                            break;
                        }
                    }
                    if (!findEmpty)
                    {
                        break;
                    }
                }
            }

            // Clearing the -2 placeholders only at this point keeps those slots free of heroes
            // during the merge and leaves them empty for the battle.
            for (int i = 0; i < Team.Length; i++)
            {
                if (Team[i] == null)
                {
                    continue;
                }
                if (Team[i].RoleID == -2)
                {
                    Team[i] = null;
                }
            }
        }
        else
        {
            List<int> MyTeam = HeroWrapper.GetHeroTeam();
            int leaderIndex = PlayerData.TeamLeader;
            // World boss battles use the separate world boss team and its leader, looked up by
            // index or ID.
            if (type == CampaignType.CAMPAIGN_TYPE_WORLDBOSS)
            {
                MyTeam = PlayerData.WorldBossTeam;
                NTM_Hero leader = HeroWrapper.GetHeroByIndexOrID(PlayerData.WorldBossTeamLeader);
                leaderIndex = leader.index;
            }
            
            // Here the slot number is simply the position in the team list, and entries of 0 leave
            // the slot empty.
            for (int i = 0; i < MyTeam.Count; i++)
            {
                if(MyTeam[i]!=0)
                {
                    NTM_Hero hero = HeroWrapper.GetHeroByIndexOrID(MyTeam[i]);
                    Team[i] = new BattleMember();
                    BattleMember member = Team[i];

                    // Only the leader carries the guild skill levels from
                    // UI_GuildSkill.s_GuildSkillLv, which StageEnterGuild rebuilds from the server
                    // reply.
                    if (hero.index == leaderIndex)
                    {
                        member.Leader = 1;
                        member.GuildSkillLv = UI_GuildSkill.s_GuildSkillLv;
                    }
                    member.ActiveStar = PlayerData.ActiveStar;
                    member.RoleID = hero.id;
                    member.Level = hero.level;
                    member.Star = hero.Star;
                    member.FoodRare = hero.Rare;
                    member.Equips = new NTM_Equipment[hero.Equipids.Length];
                    for (int j = 0; j < hero.Equipids.Length; j++)
                    {
                        member.Equips[j] = EquipWrapper.GetPlayerEquipByIndex(hero.Equipids[j]);
                    }
                    member.Skill0 = hero.SkillLevel[0];
                    member.Skill1 = hero.SkillLevel[1];
                    member.Skill2 = hero.SkillLevel[2];
                    member.Skill3 = hero.SkillLevel[3];
                    member.Skill6 = hero.SkillLevel[6];
                    member.Skill7 = hero.SkillLevel[7];
                    member.PropertyBadges = SkillWrapper.GetHeroBadgesArryByID(hero.id);
                    member.SkillBadge = hero.SkillBadge;
                    if (hero.SkillBadge > 0)
                    {
                        member.SkillBadgeStar = SkillWrapper.GetComboSkillByID(hero.SkillBadge).Star;
                        member.SkillBadgeRare = SkillWrapper.GetComboSkillByID(hero.SkillBadge).Rare;
                    }
                    member.SuperClass = hero.SuperClass;
                    member.Flag = hero.Flag;
                    // World boss members get Recommand from a check of their hero against the
                    // current UI_WorldBoss.WorldBossTag.
                    if (type == CampaignType.CAMPAIGN_TYPE_WORLDBOSS)
                    {
                        member.Recommand = HeroWrapper.CheckHeroTag(member.RoleID, UI_WorldBoss.WorldBossTag);
                    }
                    member.Tags = UI_HeroCollectMain.HeroTagCollectDic;
                    member.TagStar = UI_HeroCollectMain.HeroTagCollectHeroStarsDic;

                    List<tbl_FightTeamInfo> combs = HeroWrapper.CheckCombine(hero.id, (NTM_LineUp[])null);
                    for (int j = 0; j < combs.Count; j++)
                    {
                        member.Combines.Add(combs[j].ID);
                    }

                    if (IsPlayerPowerUp())
                    {
                        member.Flag = 1;
                    }
                }
            }
        }

        // pets[0] holds the player's pets and pets[1] stays null. For stageID 510004, checked
        // after any story swap, the player's pets are left out too.
        NTM_Pet[][] pets = new NTM_Pet[2][];
        pets[0] = PlayerData.Pets.ToArray();
        pets[1] = null;
        if (stageID == 510004)
        {
            pets[0] = null;
        }


        // World boss battles also receive the active buffs and the player level, and they load the
        // boss scene directly. Every other type uses the same SetInitialInfo overload.
        if (type == CampaignType.CAMPAIGN_TYPE_WORLDBOSS)
        {
            CampaignMain.Instance.SetInitialInfo(Team, type, UI_WorldBoss.GetActiveBuff(), stageID, pets, PlayerData.GetPlayerLv());
            Debug.Log("enter Worldboss");
            LoadBattleScene("LV_Battle_boss", true);
        }
        else
        {
            CampaignMain.Instance.SetInitialInfo(Team, type, stageID, null, pets);

            if (type == CampaignType.CAMPAIGN_TYPE_TOWER)
            {
                BattleTower_Manager.StartBattle();
            }
            else
            {
                // Stage was looked up from the original ID, so a story battle still loads the
                // original stage's BattleMap.
                string sceneName = Stage.BattleMap;
                LoadBattleScene(sceneName, true);
            }
        }
    }

	public static void StageEnterGuild(int StageID)
	{
		// The parameter hides the static StageID property. The request, the attack count and the
		// time limit use the parameter, while the final StageEnter call uses StageWrapper.StageID,
		// the stage currently composed from the stored parts.
		if (HeroWrapper.GetAllHeroCombatPower(PlayerData.DataCheck == 1) == 0)
		{
			return;
		}
		HttpCmd cmd = HttpCmd.CmdEnterGuildStage(StageID);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("CmdEnterGuildStage: " + strJson);
			PELVATIA_StageEnterGuild result = GameJson.ToObject<PELVATIA_StageEnterGuild>(strJson);

            if (ret == HttpResult.Success)
            {
                if (result.rt == (int)HttpResult.Success)
                {
                    // StageID / 100 is the guild dungeon, and its cached state loses one attack
                    // once the server accepts the entry.
                    NTM_GetGuildStage st = UI_GuildBattle.GetStageState(StageID / 100);
                    st.attack_count--;

                    // StageID / 100 * 100 clears the last two digits, so every stage of a dungeon
                    // reads the same guild stage row.
                    tbl_GuildStage GuildStage = GameData.GetGuildStageByID(StageID / 100 * 100);

					//更新剩余HP
					st.hp_list = result.hp_list;

					// The guild skill table is replaced on every entry. StageEnter then copies it
					// onto the leader.
					UI_GuildSkill.s_GuildSkillLv = new Dictionary<int, int>();
					//公会技能信息
					if(result.skill_levs != null)
					{
						for(int i = 0; i < result.skill_levs.Length; i++)
						{
							UI_GuildSkill.s_GuildSkillLv.Add(result.skill_levs[i].skill_id, result.skill_levs[i].skill_lev);
						}
					}

					// The stage's last digit selects the time limit: a stage ending in 3 reads
					// MaxTime[2]. StageEnter for the current StageID runs right after.
					CurStageStartTime = GlobalTools.GetTicksFromNow(0,0,0,0,0,GuildStage.MaxTime[StageID % 10 - 1]); 

					//进入关卡
					StageEnter(CampaignType.CAMPAIGN_TYPE_GUILD, StageWrapper.StageID);
				}
				else if (result.rt == 2)
				{//有人正在挑战
					// The dialog shows the other attacker's name and the minutes elapsed since
					// attackdata.time. Its button passes that attacker's icon, name and time to an
					// open UI_UnionBattleMap.
					int min = GlobalTools.GetSpanTimeMin(result.attackdata.time);
					
					UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel2.GetResName(), () =>
					{
						UI_ConfirmDialogModel2 model = UIManager.GetConfirmDialogModel2();
						model.InitUIWithOneButton(GameData.GetLocalText("UI_UnionBattleMap", "resettitle"),
						string.Format(GameData.GetLocalText("UI_UnionBattleMap", "resetContent"), result.attackdata.name, min),
						GameData.GetLocalText("UI_UnionBattleMap", "resetCon"), true,
						() =>
						{
							UI_UnionBattleMap MapScript = UIManager.FindUI<UI_UnionBattleMap>();
							if (MapScript != null && result.attackdata != null)
							{
								MapScript.SetBattleInfo(result.attackdata.icon, result.attackdata.name,result.attackdata.time);
							}
						});
					}, null));
				}
				else if (result.rt == 6)
				{
					// On rt 6 a hint is shown, and ReturnLastUI is called with the union battle
					// map if one is open.
					UI_Tips.MessageHint(null, GameData.GetLocalText("StageWrapper", "hasBeenReset"));
					UI_UnionBattleMap MapScript = UIManager.FindUI<UI_UnionBattleMap>();
					if (MapScript != null)
					{
						UIManager.ReturnLastUI(MapScript);
					}
				}
            }
            else
            {
                Debug.Log(result.err);
            }
        }));
    }

    static int Comp(BattleMember a, BattleMember b)
    {
        // Returns 1 only when a has the higher Level, which makes List.Sort put lower levels
        // first.
        if(a.Level>b.Level)
        {
            return 1;
        }
        return -1;
    }

    public static void StageEnterPvP(NTM_PvpBattleResult Replay)
    {
        // Rebuilds a recorded PvP fight. The attacker fills Battle_Manager.Teams[0] and slots 0 to
        // 5, and the defender fills Teams[1] and slots 6 to 11. Each side's level comes from its
        // main role.
        PlayerData.CurPVPBattle = Replay;
        NTM_LineUp Me = NGuiHelper.GetMainRole(Replay.Attacker.lineup);
        NTM_LineUp Enemy = NGuiHelper.GetMainRole(Replay.Defender.lineup);

        Battle_Manager.Teams = new BattleTeamInfo[2];
        Battle_Manager.Teams[0] = new BattleTeamInfo();
        Battle_Manager.Teams[0].m_Name = Replay.AttackerName;
        Battle_Manager.Teams[0].m_Level = Me.level;
        Battle_Manager.Teams[0].m_Members = Replay.Attacker.lineup;
        Battle_Manager.Teams[0].m_Pets = Replay.Attacker.Pets;

        Battle_Manager.Teams[1] = new BattleTeamInfo();
        Battle_Manager.Teams[1].m_Name = Replay.DefenderName;
        Battle_Manager.Teams[1].m_Level = Enemy.level;
        Battle_Manager.Teams[1].m_Members = Replay.Defender.lineup;
        Battle_Manager.Teams[1].m_Pets = Replay.Defender.Pets;

        //技能书战斗，技能名称特殊处理
        SkillWrapper.ClearEnemySkillNameChangeList();
        // Custom skill names are registered only for the side that is not the local player: the
        // defender when PlayerData.PID attacked, otherwise the attacker. SkillNameEx is stored
        // under the morph ID found for the hero at its SuperClass.
        if (Replay.AttackerID == PlayerData.PID)//我发起的战斗
        {
            for (int i = 0; i < Replay.Defender.lineup.Length; i++)
            {
                if (Replay.Defender.lineup[i] != null && Replay.Defender.lineup[i].SkillName != null)
                {
                    SkillWrapper.AddEnemySkillNameChange(Replay.Defender.lineup[i].id, Replay.Defender.lineup[i].SkillName);
                }
                if (Replay.Defender.lineup[i] != null && Replay.Defender.lineup[i].SkillNameEx != null)
                {
                    tbl_MorphInfo info = GameData.GetMorphInfoByIdAndRare(Replay.Defender.lineup[i].id, Replay.Defender.lineup[i].SuperClass);
                    SkillWrapper.AddEnemySkillNameChange(info.MorphID, Replay.Defender.lineup[i].SkillNameEx);
                }
            }
        }
        else
        {
            for (int i = 0; i < Replay.Attacker.lineup.Length; i++)
            {
                if (Replay.Attacker.lineup[i] != null && Replay.Attacker.lineup[i].SkillName != null)
                {
                    SkillWrapper.AddEnemySkillNameChange(Replay.Attacker.lineup[i].id, Replay.Attacker.lineup[i].SkillName);
                }
                if (Replay.Attacker.lineup[i] != null && Replay.Attacker.lineup[i].SkillNameEx != null)
                {
                    tbl_MorphInfo info = GameData.GetMorphInfoByIdAndRare(Replay.Attacker.lineup[i].id, Replay.Attacker.lineup[i].SuperClass);
                    SkillWrapper.AddEnemySkillNameChange(info.MorphID, Replay.Attacker.lineup[i].SkillNameEx);
                }
            }
        }

        BattleMember[] Team = new BattleMember[12];

        // Both lineups are indexed 0 to 5 directly, so each needs at least six entries. Null
        // entries leave their slot empty.
        for (int i = 0; i < 12; i++)
        {
            NTM_LineUp line = null;
            if (i < 6)
            {
                line = Replay.Attacker.lineup[i];
            }
            else
            {
                line = Replay.Defender.lineup[i - 6];
            }
            if (line != null)
            {
                BattleMember member = new BattleMember();
                if (i < 6)
                {
                    if (line.index == Replay.Attacker.Leader)
                    {
                        member.Leader = 1;
                    }
                    member.ActiveStar = Replay.Attacker.ActiveStar;

                    // Tags, tag stars and combine sets come from the owning side's replay data,
                    // not from the local collection that StageEnter uses.
                    member.TagStar = GlobalTools.ConvDicToDic<int>(Replay.Attacker.TagStar);
                    member.Tags = UI_HeroCollectMain.ConvertNetDataToLocalData(Replay.Attacker.Tags);
                    if (Replay.Attacker.CombineSet != null)
                    {
                        for (int j = 0; j < Replay.Attacker.CombineSet.Length; j++)
                        {
                            member.Combines.Add(Replay.Attacker.CombineSet[j]);
                        }
                    }
                }
                else
                {
                    if (line.index == Replay.Defender.Leader)
                    {
                        member.Leader = 1;
                    }
                    member.ActiveStar = Replay.Defender.ActiveStar;
                    member.Tags = UI_HeroCollectMain.ConvertNetDataToLocalData(Replay.Defender.Tags);
                    member.TagStar = GlobalTools.ConvDicToDic<int>(Replay.Defender.TagStar);

                    if (Replay.Defender.CombineSet != null)
                    {
                        for(int j = 0; j < Replay.Defender.CombineSet.Length; j++)
                        {
                            member.Combines.Add(Replay.Defender.CombineSet[j]);
                        }

                    }

                }
                Team[i] = member;
                member.RoleID = line.id;
                member.Level = line.level;
                member.Star = line.Star;
                member.FoodRare = line.Rare;
                member.Skill0 = line.SkillLevel[0];
                member.Skill1 = line.SkillLevel[1];
                member.Skill2 = line.SkillLevel[2];
                member.Skill3 = line.SkillLevel[3];
                // Skill4 and Skill5 take the hero level instead of a SkillLevel entry.
                member.Skill4 = line.level;
                member.Skill5 = line.level;
                member.Skill6 = line.SkillLevel[6];
                member.Skill7 = line.SkillLevel[7];
                member.Equips = line.Equips;
                member.PropertyBadges = line.Badges;
                member.SkillBadge = line.SkillBadge;
                if (line.skillBadge != null)
                {
                    member.SkillBadgeStar = line.skillBadge.Star;
                    member.SkillBadgeRare = line.skillBadge.Rare;
                }
                member.SuperClass = line.SuperClass;
                member.Flag = line.Flag;
            }
        }

        NTM_Pet[][] pets = new NTM_Pet[2][];
        pets[0] = Replay.Attacker.Pets;
        pets[1] = Replay.Defender.Pets;

        CampaignMain.Instance.SetInitialInfo(Team, CampaignType.CAMPAIGN_TYPE_PVP, 0, Replay, pets);
        // PvP uses a random battle scene name from Battle_Manager instead of a stage map.
        string sceneName = Battle_Manager.RandomBattleSceneName;
        LoadBattleScene(sceneName, true);
    }

    public static void StageEnterPvEReplay(PELVATIA_PvEBattleReplayResult ReplayResult)
    {
        // Replays a recorded PvE fight with only the attacker side, so slots 6 to 11 stay null. It
        // uses the current StageID and the name left in m_BattleSceneName by the previous
        // LoadBattleScene, so both must already refer to the replayed stage.
        CurStageStars = ReplayResult.Replay.Star;
        //技能书战斗，技能名称特殊处理
        SkillWrapper.ClearEnemySkillNameChangeList();
        // Unlike StageEnterPvP, SkillNameEx is registered under the hero ID itself, with no morph
        // lookup.
        for (int i = 0; i < ReplayResult.Replay.Attacker.lineup.Length; i++)
        {
            if (ReplayResult.Replay.Attacker.lineup[i] != null && ReplayResult.Replay.Attacker.lineup[i].SkillName != null)
            {
                SkillWrapper.AddEnemySkillNameChange(ReplayResult.Replay.Attacker.lineup[i].id, ReplayResult.Replay.Attacker.lineup[i].SkillName);
            }
            if (ReplayResult.Replay.Attacker.lineup[i] != null && ReplayResult.Replay.Attacker.lineup[i].SkillNameEx != null)
            {
                SkillWrapper.AddEnemySkillNameChange(ReplayResult.Replay.Attacker.lineup[i].id, ReplayResult.Replay.Attacker.lineup[i].SkillNameEx);
            }
        }

        BattleMember[] Team = new BattleMember[12];

        for (int i = 0; i < 12; i++)
        {
            NTM_LineUp line = null;
            if (i < 6)
            {
                line = ReplayResult.Replay.Attacker.lineup[i];
            }
            if (line != null)
            {
                BattleMember member = new BattleMember();
                if (i < 6)
                {
                    if (line.index == ReplayResult.Replay.Attacker.Leader)
                    {
                        member.Leader = 1;
                    }
                    member.ActiveStar = ReplayResult.Replay.Attacker.ActiveStar;
                    Dictionary<int, int> dic = GlobalTools.ConvDicToDic<int>(ReplayResult.Replay.Attacker.Tags);
                    foreach (KeyValuePair<int, int> kvp in dic)
                    {
                        //value里面存储5个属性的值，每个属性值用6位二进制数表示。
                        int tempTagValue = kvp.Value;//存储用来计算每个属性值
                        member.Tags.Add(kvp.Key, new List<int>() { 0, 0, 0, 0, 0 });

                        for (int j = 0; j < 5; j++)
                        {
                            int temp = tempTagValue & 0x3F;
                            if (temp > 0)
                            {
                                // A nonzero field keeps only its top two bits, so each list entry
                                // is 0 to 3. Example with 1072: field 0 is 1072 & 63 = 48, which
                                // gives 3; field 1 is (1072 >> 6) & 63 = 16, which gives 1; fields
                                // 2 to 4 are 0.
                                temp = temp >> 4;
                                member.Tags[kvp.Key][j] = temp;
                            }
                            tempTagValue = tempTagValue >> 6;//根据每个属性值的6位二进制数计算对应的值，然后将tempTagValue右移6位开始下一个属性值计算
                        }
                    }

                    member.TagStar = GlobalTools.ConvDicToDic<int>(ReplayResult.Replay.Attacker.TagStar);
                }
                Team[i] = member;
                member.RoleID = line.id;
                member.Star = line.Star;
                member.Level = line.level;
                member.FoodRare = line.Rare;
                member.Skill0 = line.SkillLevel[0];
                member.Skill1 = line.SkillLevel[1];
                member.Skill2 = line.SkillLevel[2];
                member.Skill3 = line.SkillLevel[3];
                member.Skill4 = line.level;
                member.Skill5 = line.level;
                member.Skill6 = line.SkillLevel[6];
                member.Skill7 = line.SkillLevel[7];
                member.Equips = line.Equips;
                member.PropertyBadges = line.Badges;
                member.SkillBadge = line.SkillBadge;
                member.SuperClass = line.SuperClass;
                member.Flag = line.Flag;
            }
        }
        // No pets are passed for a replay.
        CampaignMain.Instance.SetInitialInfo(Team, CampaignType.CAMPAIGN_TYPE_PVE_REPLAY, StageID, ReplayResult.Replay);
        LoadBattleScene(m_BattleSceneName, true);
    }

    public static void SetActivityInfo(StageDynamic stage)
    {
        // Only stages with a StageIndex of 1 or more belong to a limited group. For those, the
        // given stage's timesPlayed is copied onto every stage listed in the group's
        // tbl_LimitedInfo row, so the group shares one play count. Missing members are created
        // with zero stars and with timesMax taken from this stage's DailyTimeLimit.
        tbl_StageInfo test = FindStage(stage.id);
        if (test == null || test.StageIndex < 1)
        {
            return;
        }


        tbl_LimitedInfo temp = GameData.GetLimitedInfoByIndex(test.StageIndex);

        for (int i = 0; i < temp.StageID.Length; i++)
        {
            StageDynamic tmp = null;
            if(PlayerData.AllStages.ContainsKey(temp.StageID[i]))
            {
                tmp = PlayerData.AllStages[temp.StageID[i]];
            }
            else
            {
                tmp = new StageDynamic();
                tmp.stars = 0;
                tmp.timesMax = test.DailyTimeLimit;
                tmp.id = temp.StageID[i];
            }
            tmp.timesPlayed = stage.timesPlayed;

            PlayerData.AllStages[temp.StageID[i]] = tmp;
        }
    }
    public static void AddActivityInfo(StageDynamic stage)
    {
        // Same group lookup as SetActivityInfo, but it adds stage.timesPlayed to each member
        // instead of copying it.
        tbl_StageInfo test = FindStage(stage.id);
        if (test == null || test.StageIndex < 1)
        {
            return;
        }

        tbl_LimitedInfo temp = GameData.GetLimitedInfoByIndex(test.StageIndex);

        for (int i = 0; i < temp.StageID.Length; i++)
        {
            StageDynamic tmp = null;
            if (PlayerData.AllStages.ContainsKey(temp.StageID[i]))
            {
                tmp = PlayerData.AllStages[temp.StageID[i]];
            }
            else
            {
                PlayerData.AllStages[temp.StageID[i]] = new StageDynamic();
                tmp = PlayerData.AllStages[temp.StageID[i]];
                tmp.stars = 0;
                tmp.timesMax = test.DailyTimeLimit;
                tmp.id = temp.StageID[i];
            }
            tmp.timesPlayed += stage.timesPlayed;
        }
    }

    public static IEnumerator PveBattleResult(MonoBehaviour behaviour, int starCount, int goblinDamage, List<int> list, List<SuperSkillNode> supers)
    {
        // Reports a finished PvE battle. Until flag 6 is set, no result is sent: flag 6 is
        // requested and the game switches to LV_Town01. Otherwise the result is posted, and on
        // success the reply refreshes items, quests, mail, rewards and stage progress. The
        // caller's coroutine keeps waiting until hasReturn is set.
        bool hasReturn = false;
        CurStageStars = starCount;
        if (!PlayerData.GetFlagValue(6))
        {
            HttpCmd cmd = HttpCmd.CmdSetFlag(6);
            behaviour.StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
            {
                Debug.Log("SetFlag: " + strJson);
                if (ret == HttpResult.Success)
                {
                    PELVATIA_Common result = GameJson.ToObject<PELVATIA_Common>(strJson);
                    if (result.rt == (int)HttpResult.Success)
                    {
                        // Flag 6 is set locally only when rt confirms it, but the town switch
                        // happens on any successful HTTP reply.
                        PlayerData.SetFlagValue(6, true);
                    }

                    TalkingGameHelper.OnEvent("400005-进入主城载入页", "type");
                    UIManager.GetCoroutineHost().StartCoroutine(SceneMgr.SceneSwitch("LV_Town01", true));
                    PlayerData.CurTown = "LV_Town01";
                }
            }));
        
        }
        else
        {
            Debug.Log("EnterFight:winFlag=" + starCount);
            // Story battles report a combo of -1 instead of BattleMain.ComboMax.
            HttpCmd cmd = HttpCmd.CmdPveBattleResult(starCount, StoryStage ? -1 : BattleMain.ComboMax, goblinDamage, list, supers);
            yield return behaviour.StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
            {
                Debug.Log("PveBattleResult: " + strJson);
                if (ret == HttpResult.Success)
                {
                    // hasReturn is set only on a successful HTTP reply, so the wait loop at the
                    // end keeps yielding every frame until such a reply arrives.
                    hasReturn = true;
                    PELVATIA_PveBattleResult result = GameJson.ToObject<PELVATIA_PveBattleResult>(strJson);
                    PlayerData.UpdateItemChange(result.ItemChange, strJson);
                    PlayerData.UpdateQuests(result.missions, result.MissionsToAccept);
                    PlayerData.StageStar = result.StageStar;
                    PlayerData.PvEPower = result.CurPvEPower;

                    PlayerData.NewMailState = result.NewMail;

                    if (result.Entrust != null)
                    {
                        PlayerData.CurrEntrusts.Add(result.Entrust);
                        tbl_ConsignationInfo temp = GameData.GetConsignationInfo(result.Entrust.ID);
                        if (temp.Rare >= 6)
                        {
                            UI_BattleWin.m_EntrustFlag = true;
                        }
                    }
		
					// GoblinShopFirst is true only when the server's GoblinShopTime differs from
					// the stored one. The stored time is updated right after, so a repeat of the
					// same time reports false.
					if(PlayerData.GoblinShopTime == result.GoblinShopTime)
					{
						PlayerData.GoblinShopFirst = false;
					}
					else
					{
						PlayerData.GoblinShopFirst = true;
					}
					PlayerData.GoblinShopTime = result.GoblinShopTime;

					PlayerData.BattleRewardData.FirstCombo = result.FirstCombo;
					PlayerData.BattleRewardData.FirstComboName = result.FirstComboName;
					PlayerData.BattleRewardData.NewCombo = result.NewCombo;
					PlayerData.BattleRewardData.MyCombo = BattleMain.ComboMax;

                    // StageID here is the current composed stage, not any story MonsterID that
                    // StageEnter passed to the battle.
                    int stageID = StageID;

                    // Activity stages get a cooldown keyed by their StageIndex, with a length
                    // taken from the VIP level.
                    if (Difficulty == HardLevel.Activity)
                    {
                        /* 活动关卡冷却时间 */
                        PlayerData.StageCD[StageWrapper.FindStage(stageID).StageIndex] = GameData.GetActivityCD(PlayerData.VipLevel);
                    }

                    /* 挑战课程关卡 */
                    if (Difficulty == HardLevel.Course && !PlayerData.GetFlagValue(13))
                    {
                        UserData.SetUserData(13, true);
                    }

                    if (PlayerData.GetFlagValue(24) && !PlayerData.GetFlagValue(28))
                    {
                        UserData.SetUserData(28, true);
                    }

                    if (!PlayerData.BattleRewardData.Items.ContainsKey(55006))//不死关卡不添加星星记录
                    {
                        // A new entry starts with this battle's stars and one play if the battle
                        // was won. An existing entry keeps its best star count and adds a play
                        // only on a win. Either way, SetActivityInfo then copies the play count to
                        // the rest of the stage's limited group.
                        if (!PlayerData.AllStages.ContainsKey(stageID))
                        {

                            StageDynamic stage = new StageDynamic();
                            stage.id = stageID;
                            stage.stars = starCount;
                            if (BattleMain.Battlestate == BattleState.BATTLE_STATE_WIN)
                            {
                                stage.timesPlayed = 1;
                            }
                            PlayerData.AllStages[stageID] = stage;
                            SetActivityInfo(stage);
                        }
                        else
                        {
                            StageDynamic stage = PlayerData.AllStages[stageID];
                            if (BattleMain.Battlestate == BattleState.BATTLE_STATE_WIN)
                            {
                                stage.timesPlayed += 1;
                            }
                            if (stage.stars < starCount)
                            {
                                stage.stars = starCount;
                            }
                            SetActivityInfo(stage);
                        }
                    }
                }
            }));
        }

        while (!hasReturn)
        {
            yield return null;
        }
    }

    public static IEnumerator BossBattleResult(MonoBehaviour behaviour, List<SuperSkillNode> supers, int damage)
    {
        // A successful rt copies the cooldown, damage totals and rank into
        // UI_WorldBoss.WorldBossInfo. Any other rt clears the pending battle reward items instead.
        bool hasReturn = false;
        HttpCmd cmd = HttpCmd.CmdBossBattleResult(supers, damage);
        yield return behaviour.StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("WorldBossBattleResult: " + strJson);
            if (ret == HttpResult.Success)
            {
                hasReturn = true;
                PELVATIA_BossBattleResult result = GameJson.ToObject<PELVATIA_BossBattleResult>(strJson);
                if(result.rt == (int)HttpResult.Success)
                {
                    UI_WorldBoss.WorldBossInfo.CD = result.BossCD;
                    UI_WorldBoss.WorldBossInfo.RecentDamage = result.Damage;
                    UI_WorldBoss.WorldBossInfo.TotalDamage = result.TotalDamage;
                    UI_WorldBoss.WorldBossInfo.WeeklyDamage = result.DamageWeek;
                    UI_WorldBoss.WorldBossInfo.Rank = result.Rank;

                    PlayerData.AddVipCountByKey(108);
                    PlayerData.SetFlagValueEx(47, true); 
                    PlayerData.UpdateItemChange(result.ItemChange, strJson);
                }
                else
                {
                    PlayerData.BattleRewardData.Items.Clear();
                    PlayerData.BattleRewardData.ItemsAll.Clear();
                }
                
            }
        }));

        while (!hasReturn)
        {
            yield return null;
        }
    }

    public static IEnumerator ExpeditionResult(MonoBehaviour behaviour, int result, int[][] heros, int[][] targets)
    {
        // Each row of heros is [hero index, HP, SP]. Rows with an index above 0 update that hero,
        // or the cannon with that index when no hero matches.
        ExpeditionStar = result;
        bool hasReturn = false;
        HttpCmd cmd = HttpCmd.CmdExpeditionResult(result, heros, targets);
        yield return behaviour.StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            if (ret == HttpResult.Success)
            {
                hasReturn = true;
                PELVATIA_ExpeditionResult comResult = GameJson.ToObject<PELVATIA_ExpeditionResult>(strJson);
                if(comResult.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(comResult.ItemChange, strJson);
                    // The gain is computed before PlayerData.Honor is overwritten; swapping these
                    // two lines would always give 0.
                    AddHonor = comResult.Honor - PlayerData.Honor;
                    PlayerData.Honor = comResult.Honor;
                    for(int i = 0; i < heros.Length; i++)
                    {
                        if(heros[i][0] > 0)
                        {
							NTM_Hero hero = HeroWrapper.GetHeroByIndex(heros[i][0]);
							if (hero == null)
							{
								hero = HeroWrapper.GetCannonByIndex(heros[i][0]);
							}
                            hero.HP = heros[i][1];
                            hero.SP = heros[i][2];
                        }
                    }
                    PlayerData.SetFlagValueEx(58, true);
                }
            }
        }));
        while (!hasReturn)
        {
            yield return null;
        }
    }

    public static IEnumerator GuildStageBattleResult(MonoBehaviour behaviour, List<SuperSkillNode> supers, int[] deltahp, int[] remainhp)
	{
		bool hasReturn = false;

		// Damage is summed over the enemy bars, those with index 6 or more, as MaxHp - MinHp and
		// written only to the log together with each enemy's MinHp. It is not part of the request.
		int hp = 0;
		List<HeroHpInfo> list = Battle_Manager.UI_HeroInfoBarMgr.GetHpInfoList();
		string log = "  Enemy:";
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].index >= 6)
			{
				hp += (list[i].MaxHp - list[i].MinHp);
				log += "{" + list[i].index + ":" + list[i].MinHp + "}  ";
			}
		}

		// Sends the static current StageID together with the caller's per-enemy HP arrays.
		HttpCmd cmd = HttpCmd.CmdGuildStageBattleResult(StageID, supers, deltahp, remainhp);
		yield return behaviour.StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
		{
			Debug.LogError("公会副本的伤害：" + hp + log);
			Debug.LogError("CmdGuildStageBattleResult: " + strJson);
			if (ret == HttpResult.Success)
			{
				hasReturn = true;
				PELVATIA_GetGuildStage result = GameJson.ToObject<PELVATIA_GetGuildStage>(strJson);
				if (result.rt == (int)HttpResult.Success)
				{
					// On success the cached guild stage states are replaced, which
					// CheckGuildDungeonIsOpen reads next time, and the end-screen statics are
					// filled. rt 4 only sets the out-of-time flag.
					UI_GuildBattle.s_StageStateList = new List<NTM_GetGuildStage>(result.StageList);
					UI_UnionBattleEnd.s_NewRank = result.new_rank;
					UI_UnionBattleEnd.s_OldRank = result.old_rank;
					UI_UnionBattleEnd.s_CurStageID = StageID;
					UI_UnionBattleEnd.s_UnionExp = result.AddGuildExp;
					UI_UnionBattleEnd.s_IsOutTime = false;
				}
				else if (result.rt == 4)
				{
					UI_UnionBattleEnd.s_IsOutTime = true;
				}
			}
		}));
		while (!hasReturn)
		{
			yield return null;
		}
    }

    public static int CheckStageEliteBoxState(int id)
    {
        //没打过 -1  可领 0  已领 1
        tbl_Elite_Box testTemp = GameData.GetEliteBoxByID(id);
        // -1 depends only on OpenStage having no stars, and GetStageDynamic stores an entry for it
        // if there is none. 1 depends on flag 122 for this id, so a starred stage whose flag is
        // still unset gives 0.
        if (StageWrapper.GetStageDynamic(testTemp.OpenStage).stars == 0)
        {
            return -1;
        }
        else if (PlayerData.GetFlagByKeyAndId(122, id))
        {
            return 1;
        }
        else
        {
            return 0;
        }

    }
}
