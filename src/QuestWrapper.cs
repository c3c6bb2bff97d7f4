/*
 * Static helpers that answer quest, dialogue and NPC questions by scanning the quest and dialog
 * tables from GameDataBase and by reading the player's live quest state in PlayerData. The
 * main-quest lookups all use MainQuestID and MainQuestState to pick a start NPC, target or end NPC
 * for navigation and UI. QuestAccept and QuestComplete send HTTP commands through a coroutine on
 * the UI manager's host and write server results back into PlayerData. GetQuestInfoList builds
 * display records from the player's quests, and GetQuestListByDay groups them and fills gaps from
 * the table. The IsHave* checks scan the same quest list plus flags, VIP, recharge and clock data
 * to decide whether a reward badge applies.
 */
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;


public class QuestWrapper
{
    // 是否接过某一个任务
    private static bool m_IsFirstAccept;

    // 是否开启任务自动寻路
    private static bool m_QuestAutoNavi;

    /// <summary>
    /// Plain shared flag. In the code shown it is only read and written through IsMission.
    /// </summary>
    private static bool m_IsMission = false;
    public static bool QuestAutoNavi
    {
        get { return m_QuestAutoNavi; }
        set { m_QuestAutoNavi = value; }
    }
    /// <summary>
    /// Only set to true inside QuestAccept's success path, after nextFunc has already run; nothing
    /// shown resets it except a direct assignment through this setter.
    /// </summary>
    public static bool IsFirstAccept
    {
        get { return m_IsFirstAccept; }
        set { m_IsFirstAccept = value; }
    }

    public static bool IsMission
    {
        get { return m_IsMission; }
        set { m_IsMission = value; }
    }

    /// <summary>
    /// These three properties do not cache anything. Each read goes back to PlayerData, so values
    /// can change between two reads within one method if the server updates the quest state.
    /// </summary>
    public static int MainQuestID
    {
        get { return PlayerData.MainQuestID; }
    }
    public static int MainQuestSchedule
    {
        get { return PlayerData.MainQuestSchedule; }
    }

    public static QuestState MainQuestState
    {
        get { return PlayerData.MainQuestState; }
    }

    /// <summary>
    /// Looks up the main quest's row, then the row of its StartNPC, and returns that NPC's Level
    /// string. It returns an empty string only when the quest row itself is missing.
    /// </summary>
    public static string MainQuestTown
    {
        get
        {
            tbl_QuestInfo questInfo = FindQuestInfo(MainQuestID);
            if (null == questInfo)
            {
                return string.Empty;
            }
            tbl_NpcInfo npcInfo = GameData.FindNpcInfo(questInfo.StartNPC);

            return npcInfo.Level;
        }
    }

    /// <summary>
    /// Linear scan of the whole quest table on every call, returning the first row whose MissionID
    /// matches. A miss logs an error and returns null, so every caller in this class checks for
    /// null or assumes the ID exists.
    /// </summary>
    public static tbl_QuestInfo FindQuestInfo(int questID)
    {
        List<tbl_QuestInfo> questInfoList = GameDataBase.GetData<tbl_QuestInfo>(); 
        
        for (int i = 0; i < questInfoList.Count; i++)
        {
            tbl_QuestInfo questInfo = questInfoList[i];

            if (questInfo.MissionID == questID)
            {
                return questInfo;
            }
        }

        Debug.LogError("Find quest " + questID + " failed.");
        return null;
    }

    /// <summary>
    /// Same first-match linear scan as FindQuestInfo, keyed on the dialog ID. If several rows share
    /// an ID, only the first is returned; GetDialogList returns all of them.
    /// </summary>
    public static tbl_DialogInfo FindDialog(int dialogID)
    {
        List<tbl_DialogInfo> dialogInfoList = GameDataBase.GetData<tbl_DialogInfo>();
        for (int i = 0; i < dialogInfoList.Count; i++)
        {
            tbl_DialogInfo dialogInfo = dialogInfoList[i];

            if (dialogInfo.ID == dialogID)
            {
                return dialogInfo;
            }
        }

        Debug.LogError("Find dialog " + dialogID + " failed.");
        return null;
    }

    /// <summary>
    /// Always returns a new list, which is empty when nothing matches; unlike the Find* methods, a
    /// miss logs nothing.
    /// </summary>
    public static List<tbl_DialogInfo> GetDialogListByType(int type)
    {
        List<tbl_DialogInfo> list = new List<tbl_DialogInfo>();
        List<tbl_DialogInfo> dialogInfoList = GameDataBase.GetData<tbl_DialogInfo>();
        for (int i = 0; i < dialogInfoList.Count; i++)
        {
            tbl_DialogInfo dialogInfo = dialogInfoList[i];

            if (dialogInfo.Type == type)
            {
                list.Add(dialogInfo);
            }
        }

        return list;
    }

    public static List<tbl_DialogInfo> GetDialogListByTalkerID(int talkerID)
    {
        List<tbl_DialogInfo> list = new List<tbl_DialogInfo>();
        List<tbl_DialogInfo> dialogInfoList = GameDataBase.GetData<tbl_DialogInfo>();
        for (int i = 0; i < dialogInfoList.Count; i++)
        {
            tbl_DialogInfo dialogInfo = dialogInfoList[i];

            if (dialogInfo.TalkerID == talkerID)
            {
                list.Add(dialogInfo);
            }
        }

        return list;
    }

    /// <summary>
    /// Collects every dialog row with this ID, in table order, so multi-row dialogs can be read in
    /// full.
    /// </summary>
    public static List<tbl_DialogInfo> GetDialogList(int dialogID)
    {
        List<tbl_DialogInfo> list = new List<tbl_DialogInfo>();
        List<tbl_DialogInfo> dialogInfoList = GameDataBase.GetData<tbl_DialogInfo>();
        for (int i = 0; i < dialogInfoList.Count; i++)
        {
            tbl_DialogInfo dialogInfo = dialogInfoList[i];

            if (dialogInfo.ID == dialogID)
            {
                list.Add(dialogInfo);
            }
        }

        return list;
    }

    /// <summary>
    /// Returns Vector3.zero when the NPC row is not found. Otherwise it starts from the NPC's
    /// TalkPosition and replaces it with a portal position only when the NPC lives in another
    /// scene.
    /// </summary>
    public static Vector3 GetNpcPos(int npcID)
    {
        Vector3 pos = Vector3.zero;

        tbl_NpcInfo npc = GameData.FindNpcInfo(npcID);
        if (null != npc)
        {
            pos = GlobalTools.Float3ToVector3(npc.TalkPosition);
            // Level is compared with the name of the currently loaded scene. For an NPC elsewhere,
            // a LookID of -1 selects the Battle portal object and any other LookID selects the
            // Town portal, both looked up by hierarchy path in the current scene.
            if (npc.Level != SceneMgr.LoadedSceneName)
            {
                if (npc.LookID == -1)
                {
                    pos = GameObject.Find("Scene/Portals/Battle").transform.position;
                }
                else
                {
                    pos = GameObject.Find("Scene/Portals/Town").transform.position;
                }
            }
        }

        return pos;
    }

    public static string GetNpcDialogueRandom(int npcID)
    {
        string dialogue = string.Empty;
        tbl_NpcInfo npc = GameData.FindNpcInfo(npcID);
        if (npc != null)
        {
            // 随机npc的各种对话
            int index = Random.Range(0, npc.Dialogue.Length);
            int dialogID = npc.Dialogue[index];

            // If the chosen dialog ID has no table row, FindDialog logs an error and the method
            // returns the empty string it started with.
            tbl_DialogInfo dialogInfo = FindDialog(dialogID);
            if (dialogInfo != null)
            {
                dialogue = dialogInfo.Content;
            }
        }

        return dialogue;
    }

    /// <summary>
    /// Thin alias of FindQuestInfo, so it has the same null-and-log behaviour on a miss.
    /// </summary>
    public static tbl_QuestInfo GetQuest(int questID)
    {
        return FindQuestInfo(questID);
    }

    // 获取主线任务任务
    public static tbl_QuestInfo GetMainQuest()
    {
        return FindQuestInfo(MainQuestID);
    }

    // 获取当前的副本挑战任务：带推图关卡的主线任务，没有时为null
    public static tbl_QuestInfo GetLimitBattleQusetInfo()
    {
        // A main quest ID of -1 or 99999 returns null straight away, without logging a table miss.
        if (MainQuestID == -1 || MainQuestID == 99999)
        {
            return null;
        }
        tbl_QuestInfo questInfo = FindQuestInfo(MainQuestID);
        // Only a main quest whose StageID is positive counts. A row with StageID 0 or below
        // returns null just like a missing row.
        if (null == questInfo || questInfo.StageID <= 0)
        {
            return null;
        }
        return questInfo;
    }

    // 副本挑战任务的关卡是否已通关，stars为该关卡的星数
    public static bool IsCompleteBattleQuest(tbl_QuestInfo quest, out int stars)
    {
        // quest must not be null. Any star count above zero means cleared, e.g. 2 stars gives true
        // and stars = 2, while 0 stars gives false.
        stars = StageWrapper.GetStageStar(quest.StageID);
        return stars > 0;
    }

    /// <summary>
    /// Returns -1 for the same two main quest IDs that GetLimitBattleQusetInfo rejects, for a
    /// missing row, for the Rewarded state and for any state not listed in the switch.
    /// </summary>
    public static int GetMainAutoNaviNPCID()
    {
        int npcID = -1;

        if (MainQuestID == -1 || MainQuestID == 99999)
        {
            return -1;
        }

        tbl_QuestInfo questInfo = FindQuestInfo(MainQuestID);
        if (null == questInfo)
        {
            return -1;
        }

        switch (MainQuestState)
        {
            case QuestState.Started:
                npcID = questInfo.StartNPC;
                break;

            case QuestState.Accepted:
                // When the quest is Accepted, only Defeat and Dialogue quests give an NPC, taken
                // from Param. Every other quest type leaves npcID at -1, so there is no navigation
                // target.
                switch ((QuestType)questInfo.Type)
                {
                    case QuestType.Defeat:
                        npcID = questInfo.Param;
                        break;

                    case QuestType.Dialogue:
                        npcID = questInfo.Param;
                        break;
                }
                break;

            case QuestState.Finished:
                npcID = questInfo.EndNPC;
                break;

            case QuestState.Rewarded:
                break;
        }

        return npcID;
    }

    /// <summary>
    /// questState is the raw integer value of QuestState. Unlike the auto-navi lookup, the Accepted
    /// state returns TargetID for every quest type.
    /// </summary>
    public static int GetQuestTarget(int questID, int questState)
    {
        int target = -1;
        if (questID == -1)
        {
            return -1;
        }

        tbl_QuestInfo questInfo = FindQuestInfo(questID);
        if (null == questInfo)
        {
            return -1;
        }

        switch ((QuestState)questState)
        {
            case QuestState.Started:
                target = questInfo.StartNPC;
                break;

            case QuestState.Accepted:
                target = questInfo.TargetID;
                break;

            case QuestState.Finished:
                target = questInfo.EndNPC;
                break;

            case QuestState.Rewarded:
                break;
        }

        return target;
    }

    // 获取主线任务目标npc或者战斗通关Id
    public static int GetMainTargetID()
    {
        int target = -1;

        // Same state mapping as GetQuestTarget, applied to the current main quest. Only -1 returns
        // early here; any other ID, 99999 included, goes to the table lookup and may log a miss.
        if (MainQuestID == -1)
        {
            return -1;
        }

        tbl_QuestInfo questInfo = FindQuestInfo(MainQuestID);
        if (null == questInfo)
        {
            return -1;
        }

        switch (MainQuestState)
        {
            case QuestState.Started:
                target = questInfo.StartNPC;
                break;

            case QuestState.Accepted:
                target = questInfo.TargetID;
                break;

            case QuestState.Finished:
                target = questInfo.EndNPC;
                break;

            case QuestState.Rewarded:
                break;
        }

        return target;
    }

    /// <summary>
    /// The quest row comes from the mainQuestID argument, but the state comes from the live
    /// MainQuestState. In the Accepted state this returns EndNPC, not TargetID.
    /// </summary>
    public static int GetMainQuestCurNPCID(int mainQuestID)
    {
        int target = -1;

        if (mainQuestID == -1)
        {
            return -1;
        }

        tbl_QuestInfo questInfo = FindQuestInfo(mainQuestID);
        if (null == questInfo)
        {
            return -1;
        }

        switch (MainQuestState)
        {
            case QuestState.Started:
                target = questInfo.StartNPC;
                break;

            case QuestState.Accepted:
                target = questInfo.EndNPC;
                break;

            case QuestState.Finished:
                target = questInfo.EndNPC;
                break;

            case QuestState.Rewarded:
                break;
        }

        return target;
    }

    // 根据NPC查询所有相关的任务
    public static List<tbl_QuestInfo> GetQuestInfoByNpcId(int npcID)
    {
        // Each quest where the NPC is either the start or the end NPC is added once, even when it
        // is both, in table order. The result is empty when none match.
        List<tbl_QuestInfo> questInfoList = GameDataBase.GetData<tbl_QuestInfo>(); 
        List<tbl_QuestInfo> list = new List<tbl_QuestInfo>();
        for (int i = 0; i < questInfoList.Count; i++)
        {
            tbl_QuestInfo questInfo = questInfoList[i];

            // 只查相关的开始、结束npc任务
            if (questInfo.StartNPC == npcID || questInfo.EndNPC == npcID)
            {
                list.Add(questInfo);
            }
        }

        return list;
    }

    public static int GetQuestDialogID(tbl_QuestInfo questInfo, int dialogueIndex)
    {
        // PlayerIndex is halved with integer division to pick the column inside each DialogueN
        // array, e.g. PlayerIndex 5 reads element 2. questInfo must not be null.
        int playerLevel = HeroWrapper.PlayerIndex / 2;
        int dialogID = -1;

        // Only indexes 1 to 7 are mapped. Any other value returns -1 without reading an array.
        switch (dialogueIndex)
        {
            case 1:
                dialogID = questInfo.Dialogue1[playerLevel];
                break;

            case 2:
                dialogID = questInfo.Dialogue2[playerLevel];
                break;

            case 3:
                dialogID = questInfo.Dialogue3[playerLevel];
                break;

            case 4:
                dialogID = questInfo.Dialogue4[playerLevel];
                break;

            case 5:
                dialogID = questInfo.Dialogue5[playerLevel];
                break;

            case 6:
                dialogID = questInfo.Dialogue6[playerLevel];
                break;

            case 7:
                dialogID = questInfo.Dialogue7[playerLevel];
                break;
        }

        return dialogID;
    }

    public static void CreateQuestBlock()
    {
        GameObject rootObj = UIManager.GetUIRoot();
        // The block is found by its name under the UI root, so repeated calls create at most one
        // while it exists.
        if (rootObj.transform.Find("quest_block") == null)
        {
            Debug.Log("CreateQuestBlock");
            GameObject go = new GameObject();
            go.name = "quest_block";
            go.transform.parent = rootObj.transform;
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.localPosition = new Vector3(0, 0, 0);
            // UIPanel depth 900 sets the panel's draw order relative to the other UI panels.
            go.AddComponent<UIPanel>().depth = 900;

            UIManager.CreateUIBgWithoutBlackPanel(-1, go, 0.01f);
            // Runs last, so the layer change also covers the background object created just
            // before.
            UICommon.SetLayerWithChild(go, 8);
        }
    }

    public static void DestroyQuestBlock()
    {
        GameObject rootObj = UIManager.GetUIRoot();
        if (rootObj.transform.Find("quest_block") != null)
        {
            Debug.Log("DestroyQuestBlock");
            // Unity's Destroy takes effect at the end of the frame. A CreateQuestBlock call in the
            // same frame will still find the old block and skip creating a new one.
            GameObject.Destroy(rootObj.transform.Find("quest_block").gameObject);
        }
    }

    #region 任务接取完成相关数据操作

    // 接取任务
    public static void QuestAccept(int missionId, System.Action nextFunc = null)
    {
        // The response handler only acts on HttpResult.Success with rt == 0. Any other rt is logged and
        // nextFunc is not called.
        HttpCmd cmd = HttpCmd.CmdQuestAccept(missionId);
        // The callback runs later, when the coroutine receives a response. If the transport result
        // is not Success, the callback does nothing and nextFunc is never called.
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            if (ret == HttpResult.Success)
            {
                Debug.Log("QuestAccept: missionId " + missionId);
                PELVATIA_CommonQuest retCommonQuest = GameJson.ToObject<PELVATIA_CommonQuest>(strJson);
                if (retCommonQuest.rt == (int)HttpResult.Success)
                {
                    // 返回附属任务
                    PlayerData.UpdateQuests(retCommonQuest.missions, retCommonQuest.MissionsToAccept, false);

                    if (null != nextFunc)
                    {
                        nextFunc();
                    }

                    // Set after nextFunc, so code inside nextFunc still reads the old
                    // IsFirstAccept value.
                    m_IsFirstAccept = true;
                }
                else
                {
                    Debug.Log(retCommonQuest.err);
                }
            }
        }, 0, 6f, true));
    }

    // 完成任务
    public static void QuestComplete(int missionId, System.Action nextFunc)
    {
        // Same request and callback pattern as QuestAccept, but nextFunc is a required parameter
        // and IsFirstAccept is not touched.
        HttpCmd cmd = HttpCmd.CmdQuestComplete(missionId);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            if (ret == HttpResult.Success)
            {
                Debug.Log("QuestComplete: missionId " + missionId);
                PELVATIA_CommonReward retCommonQuest = GameJson.ToObject<PELVATIA_CommonReward>(strJson);
                if (retCommonQuest.rt == (int)HttpResult.Success)
                {
                    // Item changes are applied before the quest list, and both happen before the
                    // unlock flag and nextFunc.
                    PlayerData.UpdateItemChange(retCommonQuest.ItemChange, strJson);
                    // 返回附属任务
                    PlayerData.UpdateQuests(retCommonQuest.missions, retCommonQuest.MissionsToAccept, false);

                    // The completed quest's row is looked up again so that a configured OpenFuncID
                    // can be stored as a true user-data flag. A value of -1 means there is nothing
                    // to set.
                    tbl_QuestInfo questInfo = FindQuestInfo(missionId);

                    //检查开启任务信息
                    if (questInfo.OpenFuncID != -1)
                    {
                        UserData.SetUserData(questInfo.OpenFuncID, true);
                    }

                    if (null != nextFunc)
                    {
                        nextFunc();
                    }
                }
                else
                {
                    Debug.Log(retCommonQuest.err);
                }
            }
        }, 0, 6f, true));
    }
    #endregion

    // 获得每日，成就任务信息
    public static List<MissionInfo> GetQuestInfoList()
    {
        // Turns every player quest with a table row into a MissionInfo, except those of Genre 3.
        // Schedule values depend on the quest Type.
        List<MissionInfo> profilesInfo = new List<MissionInfo>();
        int class_ = HeroWrapper.FindHeroInfo(HeroWrapper.Player.id).Class;
        List<PlayerData.QuestInfo> list = PlayerData.Quests;
        for (int i = 0; i < list.Count; i++)
        {
            tbl_QuestInfo info = list[i].info;

            if (info == null)
                continue;

            // 排除主线任务
            if (info.Genre == 3)
                continue;

            // The record is filled before the state filter below. Quests in the Error or Started
            // state, and Rewarded quests of any Genre but 4, are then dropped without being added.
            MissionInfo profileInfo = new MissionInfo();
            profileInfo.m_State = list[i].state;
            profileInfo.m_Id = list[i].id;
            profileInfo.m_QuestType = info.Genre;
            profileInfo.m_JumpType = (JumpInterfaceType)info.JumpInterface;
            profileInfo.m_Priority = info.Priority;
            profileInfo.m_Days = info.Days;
            profileInfo.m_Tabs = info.Tabs;
            profileInfo.m_MissionList = info.MissionList;
            profileInfo.m_Type = info.Type;
            profileInfo.m_Name = info.Name;
            profileInfo.m_Gold = info.Gold[1];
            profileInfo.m_Exp = info.EXP;
            profileInfo.m_CompleteParam3 = info.CompleteParam3;
            // mission和achivement进度
            if (profileInfo.m_State == QuestState.Error || profileInfo.m_State == QuestState.Started || (profileInfo.m_State == QuestState.Rewarded && info.Genre != 4))
                continue;
            // For these types, progress is shown as 0 of 1 when the quest is Accepted and 1 of 1
            // when it is Finished. In any other state the schedule fields are not set here. Type 4
            // also passes CompleteParam1 on as the stage ID.
            if (((info.Type == 3 || info.Type == 4) || info.Type == 18 || info.Type == 43)) // 奖励模式
            {
                if (profileInfo.m_State == QuestState.Finished) // 已经通关
                {
                    profileInfo.m_CurSchedule = 1;
                    profileInfo.m_TotalSchedule = 1;
                }
                else if (profileInfo.m_State == QuestState.Accepted)
                {
                    profileInfo.m_CurSchedule = 0;
                    profileInfo.m_TotalSchedule = 1;
                }
                if (info.Type == 4)
                {
                    profileInfo.StageId = info.CompleteParam1;
                }
            }
            else
            {
                //1000开始计算
                if (info.Type == 30)
                {
                    // Type 30 subtracts 1000 from both values and clamps the current value at
                    // zero. For example, schedule 1005 with CompleteParam1 1010 gives 5 of 10, and
                    // schedule 900 gives 0.
                    profileInfo.m_CurSchedule = Mathf.Max(list[i].schedule - 1000, 0);
                    profileInfo.m_TotalSchedule = info.CompleteParam1 - 1000;
                }
                else if (info.Type == 31) //装备镀层
                {
                    profileInfo.m_CurSchedule = list[i].schedule;
                    profileInfo.m_TotalSchedule = info.CompleteParam2;
                }
                else if (info.Type == 38)
                {
                    // Type 38 subtracts 300000 from both values with no clamp, so a schedule below
                    // 300000 yields a negative current value.
                    profileInfo.m_CurSchedule = list[i].schedule - 300000;
                    profileInfo.m_TotalSchedule = info.CompleteParam2 - 300000;
                }
                else
                {
                    profileInfo.m_CurSchedule = list[i].schedule;
                    profileInfo.m_TotalSchedule = info.CompleteParam1;
                }
                // For type 27, CompleteParam2 values 1, 2 and 3 select a fixed stage ID each. Any
                // other value falls back to the same ID as 1.
                if (info.Type == 27)
                {
                    if (info.CompleteParam2 == 1)
                    {
                        profileInfo.StageId = 110101; //传递形象换选中的英雄信息
                    }
                    else if (info.CompleteParam2 == 2)
                    {
                        profileInfo.StageId = 210101;
                    }
                    else if (info.CompleteParam2 == 3)
                    {
                        profileInfo.StageId = 310101;
                    }
                    else
                    {
                        profileInfo.StageId = 110101;
                    }
                }
            }

            // Reward item
            GetQuestRewardInfo(info, profileInfo.m_RewardIds, profileInfo.m_RewardNums);

            // Reward IDs and counts are appended to the record's own lists by GetQuestRewardInfo
            // just before the record is added.
            profilesInfo.Add(profileInfo);
        }

        return profilesInfo;
    }

    //通过QuestInfo获取所对应Reward的信息
    public static void GetQuestRewardInfo(tbl_QuestInfo info, List<int> RewardIds, List<int> RewardNums)
    {
        // Each RewardN array is read as a pair: element 0 is the item ID and element 1 is the
        // count. Pairs whose ID is -1 are skipped, so the two output lists stay index-aligned. The
        // lists are appended to and never cleared.
        tbl_HeroInfo hero = HeroWrapper.FindHeroInfo(HeroWrapper.Player.id);
        // RewardType 1 depends on the hero's class: class 0 reads slots 1 to 4, class 2 reads
        // slots 5 to 8, and any other class adds nothing. RewardType 0 reads slots 1 to 4 for
        // every class. Any other RewardType adds nothing.
        if (info.RewardType == 1)
        {
            if (hero.Class == 0)
            {
                if (info.Reward1[0] != -1)
                {
                    RewardIds.Add(info.Reward1[0]);
                    RewardNums.Add(info.Reward1[1]);
                }
                if (info.Reward2[0] != -1)
                {
                    RewardIds.Add(info.Reward2[0]);
                    RewardNums.Add(info.Reward2[1]);
                }
                if (info.Reward3[0] != -1)
                {
                    RewardIds.Add(info.Reward3[0]);
                    RewardNums.Add(info.Reward3[1]);
                }
                if (info.Reward4[0] != -1)
                {
                    RewardIds.Add(info.Reward4[0]);
                    RewardNums.Add(info.Reward4[1]);
                }
            }
            else if (hero.Class == 2)
            {
                if (info.Reward5[0] != -1)
                {
                    RewardIds.Add(info.Reward5[0]);
                    RewardNums.Add(info.Reward5[1]);
                }
                if (info.Reward6[0] != -1)
                {
                    RewardIds.Add(info.Reward6[0]);
                    RewardNums.Add(info.Reward6[1]);
                }
                if (info.Reward7[0] != -1)
                {
                    RewardIds.Add(info.Reward7[0]);
                    RewardNums.Add(info.Reward7[1]);
                }
                if (info.Reward8[0] != -1)
                {
                    RewardIds.Add(info.Reward8[0]);
                    RewardNums.Add(info.Reward8[1]);
                }
            }
        }
        else if (info.RewardType == 0)
        {
            if (info.Reward1[0] != -1)
            {
                RewardIds.Add(info.Reward1[0]);
                RewardNums.Add(info.Reward1[1]);
            }
            if (info.Reward2[0] != -1)
            {
                RewardIds.Add(info.Reward2[0]);
                RewardNums.Add(info.Reward2[1]);
            }
            if (info.Reward3[0] != -1)
            {
                RewardIds.Add(info.Reward3[0]);
                RewardNums.Add(info.Reward3[1]);
            }
            if (info.Reward4[0] != -1)
            {
                RewardIds.Add(info.Reward4[0]);
                RewardNums.Add(info.Reward4[1]);
            }
        }
    }

    // 是否有每日邮件奖励可领
    public static bool IsHaveDailyMailReward()
    {
        // The checks run in order and return true at the first hit: a Finished quest of Genre 2,
        // an unclaimed VIP gift, an active recharge entry, and then the clock windows.
        List<PlayerData.QuestInfo> list = PlayerData.Quests;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].info == null)
                continue;

            if (list[i].info.Genre == 2 && list[i].state == QuestState.Finished)
            {
                return true;
            }
        }

        // The VIP gift counts only while flag 37 is unset, the VIP level is above zero and that
        // level's GiftItem starts with an ID other than -1.
        if (PlayerData.GetFlagValueEx(37) == false)
        {
            if (PlayerData.VipLevel > 0)
            {
                tbl_VipConfig vipmail = GameData.GetVipConfig(PlayerData.VipLevel);
                if (vipmail.GiftItem[0] != -1)
                {
                    return true;
                }
            }
        }

        // A type-2 recharge entry counts when its stored time, keyed by the ID as a string, is
        // later than the server time and flag 18 is unset.
        List<tbl_Recharge> m_rechargeList = GameData.GetRecharge(0);
        for (int i = 0; i < m_rechargeList.Count; i++)
        {
            tbl_Recharge tblrecharge = m_rechargeList[i];
            if (tblrecharge.Type == 2 && PlayerData.RechargeLimit.ContainsKey(tblrecharge.ID.ToString()))
            {
                long tmpTime = PlayerData.RechargeLimit[tblrecharge.ID.ToString()];
                if (tmpTime > PlayerData.SystemTime && PlayerData.GetFlagValueEx(18) == false)
                {
                    return true;
                }
            }
        }

        // Both bounds are exclusive, and the first hour of each window does nothing. For example,
        // 12.5 returns true if flag 15 is unset, 11.5 falls into the empty branch and ends at
        // false, and 14.0 matches neither window. The evening window works the same way with flag
        // 16, covering 18 up to but not including 20.
        float time = GlobalTools.GetDayHour(PlayerData.SystemTime);
        if (time > 11 && time < 14)
        {
            if ((time > 11 && time < 12)) { }
            else if (PlayerData.GetFlagValueEx(15) == false)
            {
                return true;
            }
        }
        else if (time > 17 && time < 20)
        {
            if ((time > 17 && time < 18)) { }
            else if (PlayerData.GetFlagValueEx(16) == false)
            {
                return true;
            }
        }
        return false;
    }

    // 是否有成就邮件奖励可领
    public static bool IsHaveAchievementMailReward()
    {
        // Any non-null tip string for "task" makes the method return false before the quest list
        // is checked at all.
        string tabStr = GameData.GetFunBtnTips("task");
        if (tabStr != null)
        {
            return false;
        }
        List<PlayerData.QuestInfo> list = PlayerData.Quests;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].info == null)
                continue;

            if (list[i].info.Genre == 1 && list[i].state == QuestState.Finished)
            {
                return true;
            }
        }
        return false;
    }

    // 是否有收集英雄奖励可领
    public static bool IsHaveHeroCollectReward()
    {
        // Same scan as the achievement check, but for Genre 5 quests in the Finished state, with
        // no tip-string check.
        List<PlayerData.QuestInfo> list = PlayerData.Quests;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].info == null)
                continue;

            if (list[i].info.Genre == 5 && list[i].state == QuestState.Finished)
            {
                return true;
            }
        }
        return false;
    }

    // 查询当天所有任务信息
    public static List<MissionInfo> GetQuestListByDay(int day, int tab)
    {
        // Holds the MissionList group IDs already represented in the result. It is shared by both
        // passes so that each group shows at most one entry.
        List<int> missionLists = new List<int>();
        List<MissionInfo> listQuestInfo = GetQuestInfoList();

        // The sort order decides which quest of a group is kept, because the first match in a
        // group claims the slot.
        listQuestInfo.Sort(new System.Comparison<MissionInfo>(UI_SevenDay.sortedFunc));

        List<MissionInfo> list = new List<MissionInfo>();
        for (int i = 0; i < listQuestInfo.Count; i++)
        {
            if (listQuestInfo[i].m_Days == day && listQuestInfo[i].m_Tabs == tab)
            {
                // Grouped quests: the first Accepted, OverTime, Finished or Rewarded quest in
                // sorted order claims the group. Later quests in that group with one of the first
                // three states are dropped.
                if (listQuestInfo[i].m_MissionList > 0)
                {
                    if (listQuestInfo[i].m_State == QuestState.Accepted || listQuestInfo[i].m_State == QuestState.OverTime ||
                        listQuestInfo[i].m_State == QuestState.Finished)
                    {
                        if (!missionLists.Contains(listQuestInfo[i].m_MissionList))
                        {
                            missionLists.Add(listQuestInfo[i].m_MissionList);
                            list.Add(listQuestInfo[i]);
                        }
                    }
                    else if (listQuestInfo[i].m_State == QuestState.Rewarded)
                    {
                        if (!missionLists.Contains(listQuestInfo[i].m_MissionList))
                        {
                            missionLists.Add(listQuestInfo[i].m_MissionList);
                            list.Add(listQuestInfo[i]);
                        }
                        else
                        {
                            // A later Rewarded quest replaces an earlier Rewarded entry of the
                            // same group. It does not replace an entry in any other state, so an
                            // Accepted representative stays even if a Rewarded sibling follows.
                            for (int j = 0; j < list.Count; j++)
                            {
                                if (list[j].m_MissionList == listQuestInfo[i].m_MissionList && list[j].m_State == QuestState.Rewarded)
                                {
                                    list[j] = listQuestInfo[i];
                                    break;
                                }
                            }
                        }
                        
                    }
                }
                else
                {
                    // Ungrouped quests are kept unless they are Rewarded. On tab 4, Rewarded
                    // quests are kept too.
                    if (listQuestInfo[i].m_State != QuestState.Rewarded || listQuestInfo[i].m_Tabs == 4)
                    {
                        list.Add(listQuestInfo[i]);
                    }
                }
            }
        }

        // Second pass: table rows for this day and tab that have no player record become
        // placeholders.
        List<tbl_QuestInfo> listTblQuestInfo = GetQuestListByDayAndTabs(day, tab);
        for (int i = 0; i < listTblQuestInfo.Count; i++)
        {
            bool isNew = true;
            // A row is skipped when its group is already shown, or when its ID appears anywhere in
            // the unfiltered player list. This covers quests the first pass left out, such as a
            // Rewarded ungrouped quest outside tab 4.
            if (listTblQuestInfo[i].MissionList > 0 && missionLists.Contains(listTblQuestInfo[i].MissionList))
            {
                isNew = false;
            }
            else
            {
                for (int j = 0; j < listQuestInfo.Count; j++)
                {
                    if (listQuestInfo[j].m_Id == listTblQuestInfo[i].MissionID)
                    {
                        isNew = false;
                        break;
                    }
                }
            }

            if (isNew)
            {
                if (listTblQuestInfo[i].MissionList > 0)
                {
                    // Registering the group here makes any later table row of the same group count
                    // as already shown.
                    missionLists.Add(listTblQuestInfo[i].MissionList);
                }
                MissionInfo profileInfo = new MissionInfo();
                // Placeholders are always marked OverTime. Schedule, type, gold and experience are
                // not set on them, only the identity, display and reward fields.
                profileInfo.m_State = QuestState.OverTime;
                profileInfo.m_Id = listTblQuestInfo[i].MissionID;
                profileInfo.m_QuestType = listTblQuestInfo[i].Genre;
                profileInfo.m_JumpType = (JumpInterfaceType)listTblQuestInfo[i].JumpInterface;
                profileInfo.m_Priority = listTblQuestInfo[i].Priority;
                profileInfo.m_Days = listTblQuestInfo[i].Days;
                profileInfo.m_Tabs = listTblQuestInfo[i].Tabs;
                profileInfo.m_Name = listTblQuestInfo[i].Name;
                profileInfo.m_MissionList = listTblQuestInfo[i].MissionList;

                // Reward item
                GetQuestRewardInfo(listTblQuestInfo[i], profileInfo.m_RewardIds, profileInfo.m_RewardNums);
                list.Add(profileInfo);
            }
        }
        return list;
    }

    // 查询当天当页签所有任务信息
    public static List<tbl_QuestInfo> GetQuestListByDayAndTabs(int day, int tab)
    {
        // Full table scan returning rows that match both day and tab, in table order. The result
        // is empty when none match.
        List<tbl_QuestInfo> listQuestInfo = GameDataBase.GetData<tbl_QuestInfo>();
        List<tbl_QuestInfo> list = new List<tbl_QuestInfo>();
        for (int i = 0; i < listQuestInfo.Count; i++)
        {
            if (listQuestInfo[i].Days == day && listQuestInfo[i].Tabs == tab)
            {
                list.Add(listQuestInfo[i]);
            }
        }
        return list;
    }
}
