/*
 * Runs scripted tutorial guides. Every frame after login it scans the guide table and picks the
 * first guide whose stage rule, saved completion setting and every trigger condition pass, then
 * plays that guide's action list one step at a time. Progress lives in static fields (the
 * per-guide dictionary, the running flag and the current ID), so it outlives any single component
 * instance; InitData resets them and CreateCourseObj makes the host object. CreateCourse records
 * the guide, places a near-transparent blocker panel and starts DoCourse, which hands the current
 * action to a step coroutine; most steps end by calling DoNextAction, which advances the step
 * index and re-enters DoCourse until every action has run. Steps take turns through the shared
 * UIAnimBase.s_UIAnimPlay flag: each waits for it to clear, sets it, and clears it when the player
 * completes the step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 新手引导系统。
/// </summary>
public class GameCourse : MonoBehaviour
{
    #region 数据

    /// <summary>
    /// ID of the guide whose steps are running, or -1 when none. DoCourse sets it while steps
    /// remain and resets it after the last step. GetCurCourseID exposes it only while m_IsDoCourse
    /// is true.
    /// </summary>
    private static int m_CurCourseID = -1;
    /// <summary>
    /// Per-guide progress keyed by guide ID. An entry is kept after its guide finishes, so
    /// CreateCourse will not start that ID again until InitData replaces the dictionary or
    /// OnDestroy clears it. The field is static, so every GameCourse instance shares it.
    /// </summary>
    private static Dictionary<int, _CourseInfo> m_CurCorDict = new Dictionary<int, _CourseInfo>();
    /// <summary>
    /// UI camera looked up in Awake. The step coroutines convert widget bounds with
    /// UIManager.GetUICamera() instead of this field.
    /// </summary>
    private Camera m_UICam;
    /// <summary>
    /// Host object created by CreateCourseObj. It is null before that call and again after
    /// InitData, and GetCourseObj reads the component from it.
    /// </summary>
    private static GameObject s_CourseObj;
    private bool m_isBack = true;
    /// <summary>
    /// True while a guide still has steps left. While it is set, CheckCourse will not start another
    /// guide. DoCourse's finish branch clears it, and so does the battle-start response in
    /// DoEnterPveBattle.
    /// </summary>
    private static bool m_IsDoCourse = false;
    /// <summary>
    /// Click counter for dynamic-button steps. DoDynamicClickBtn resets it to 0, and each click on
    /// a dynamic overlay adds one.
    /// </summary>
    private static int s_ClickTimes = 0;
    #endregion

    #region 访问入口
    /// <summary>
    /// 初始化游戏引导，游戏引导是静态的因为切换柔和和场景有可能不是同一个实例。
    /// </summary>
    public static void InitData()
    {
        // Only the reference is dropped here; the old host GameObject is not destroyed, so a later
        // CreateCourseObj builds a fresh one.
        s_CourseObj = null;
        m_CurCourseID = -1;
        // The dictionary is replaced rather than cleared, and blocker panels held by old entries
        // are not destroyed here, so any guide ID can start again afterwards.
        m_CurCorDict = new Dictionary<int, _CourseInfo>();
        m_IsDoCourse = false;
        // Clears the shared busy flag so the first step of the next guide does not wait on an
        // animation left over from before.
        UIAnimBase.s_UIAnimPlay = false;
    }

    /// <summary>
    /// 创建游戏引导实例。
    /// </summary>
    public static void CreateCourseObj()
    {
        // Guarded so that repeated calls keep a single host. Adding the component runs Awake at
        // once, so the UI root must already exist at this point.
        if (s_CourseObj == null)
        {
            s_CourseObj = new GameObject();
            s_CourseObj.name = "GameCourse";
            s_CourseObj.AddComponent<GameCourse>();
        }
    }

    /// <summary>
    /// 获取游戏引导实例。
    /// </summary>
    public static GameCourse GetCourseObj()
    {
        // Returns null before CreateCourseObj has run or after InitData has cleared the host
        // reference.
        if (s_CourseObj != null)
        {
            return s_CourseObj.GetComponent<GameCourse>();
        }
        return null;
    }
    #endregion

    #region 初始化

    /// <summary>
    /// Needs a child path "Camera" holding a Camera under the UI root when the component is added,
    /// because the lookup result is used without a null check.
    /// </summary>
    void Awake()
    {
        // 获取UI相机
        m_UICam = UIManager.GetUIRoot().transform.Find("Camera").GetComponent<Camera>();
    }


    #endregion

    #region 帧刷新
    /// <summary>
    /// The full table scan runs every frame once logged in. m_IsDoCourse stops a second guide from
    /// starting, but it does not stop the scan itself.
    /// </summary>
    void Update()
    {
        if (!PlayerData.IsLogined)
        {
            return;
        }

        CheckCourse();
    }
    #endregion

    #region 流程控制
    /// <summary>
    /// 获取当前引导ID, -1表示不存在。
    /// </summary>
    /// <returns></returns>
    public int GetCurCourseID()
    {
        // Filters through the running flag, so a finished guide reports -1 even though its
        // dictionary entry remains.
        if (IsDoingCourse())
        {
            return m_CurCourseID;
        }
        return -1;
    }

    /// <summary>
    /// 是否执行游戏引导。
    /// </summary>
    public bool IsDoingCourse()
    {
        return m_IsDoCourse;
    }

    /// <summary>
    /// 检测过滤条件生成引导。
    /// </summary>
    public bool CheckCourse()
    {
        // Table order sets priority: the first row that passes every check and can start wins, and
        // rows after it are not examined in that frame.
        List<tbl_GameCourse> glist = GameData.GetGameCourseList();
        for (int i = 0; i < glist.Count; i++)
        {
            bool bExecute = false;

            // Stage rule first: rows tied to a stage match only in battle on that stage, and rows
            // with a negative stage match only outside battle.
            if (!CheckCourseBattle(glist[i].StageID))
            {
                continue;
            }

            // A guide is a candidate only if its saved setting is neither empty nor "1". DoCourse
            // writes "1" when a non-repeatable guide finishes, so finished guides are skipped. A
            // guide with no saved value (null) is a candidate.
            if (GameSetting.GetValue("GameCourse_ID", glist[i].ID.ToString()) != string.Empty &&
                GameSetting.GetValue("GameCourse_ID", glist[i].ID.ToString()) != "1")
            {
                // Trigger conditions are combined with AND. A row whose TriggerType array is empty
                // has no conditions to fail, so it passes as soon as its saved setting allows it.
                bExecute = true;
                for (int j = 0; j < glist[i].TriggerType.Length; j++)
                {
                    // Condition j reads its two parameters from TriggerData[2j] and
                    // TriggerData[2j+1]; for example, j = 1 uses entries 2 and 3.
                    if (!CheckCourseTriggerType(j, glist[i]))
                    {
                        bExecute = false;
                        break;
                    }
                }
            }

            if (bExecute)
            {
                // ShowFPS.s_CloseLesson blocks guides from starting. A matching row is also
                // skipped while another guide runs, and the loop then goes on to later rows.
                if (!m_IsDoCourse && !ShowFPS.s_CloseLesson)
                {
                    Debug.Log("gameCourse id:" + glist[i].ID);
                    // CreateCourse ignores IDs already in the dictionary, so this returns true
                    // even when nothing new starts. An example is a repeatable guide that finished
                    // earlier and still matches: it is found every frame but does not run again.
                    CreateCourse(glist[i]);
                    return true;
                }
            }
        }
        // Reached whenever this call started nothing, including frames where a guide is already
        // running, so IsInGuide becomes false in those frames as well.
        PlayerData.IsInGuide = false;
        return false;
    }

    /// <summary>
    /// 战斗检测
    /// </summary>
    /// <returns></returns>
    private bool CheckCourseBattle(int stageID)
    {
        // Outcomes: in battle, stage -1 gives false, and stage 5 gives true only if the current
        // world round has ID 5. Outside battle, stage -1 gives true and stage 5 gives false.
        if (SceneMgr.IsBattleScene())
        {
            if (stageID < 0)
            {
                return false;
            }

            // A null current round counts as no match, so stage-bound rows never fire before a
            // round is set.
            if (CampaignMain.m_CurWorldLevelRound != null && CampaignMain.m_CurWorldLevelRound.ID == stageID)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            // Outside battle only rows with a negative stage ID qualify; any row with a real stage
            // falls through to false.
            if (stageID < 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 触发条件检测。
    /// </summary>
    /// <param name="typeIndex">条件索引</param>
    /// <param name="course">引导信息</param>
    private bool CheckCourseTriggerType(int typeIndex, tbl_GameCourse course)
    {
        // TriggerData stores two ints per condition, so condition typeIndex 2 reads entries 4 and
        // 5. The array must hold at least twice as many entries as TriggerType.
        int index = typeIndex * 2;
        switch (course.TriggerType[typeIndex])
        {
            // The second value picks the required flag state: 1 means the flag must be set and 0
            // means it must be clear. Any other value never passes.
            case (int)ConditionType.GameFlag:     // 判断游戏变量
                if ((PlayerData.GetFlagValue(course.TriggerData[index]) && course.TriggerData[index + 1] == 1)
                    || (!PlayerData.GetFlagValue(course.TriggerData[index]) && course.TriggerData[index + 1] == 0))
                {
                    return true;
                }
                break;
            case (int)ConditionType.Level:      //等级
                // Sub-type 1 and sub-type 2 both compare the hero at index 1 against the threshold
                // in the second value. Sub-type 1 also requires a saved level setting.
                if (course.TriggerData[index] == 1)    //主角等级
                {
                    // "level > N - 1" is an at-least test for whole levels. With N = 10, level 10
                    // passes and level 9 fails. The GameCourse_Lv setting stored for N must read
                    // "1", and LeaderLevelUp must be 0.
                    if (HeroWrapper.GetHeroByIndex(1).level > course.TriggerData[index + 1] - 1
                        && GameSetting.GetValue("GameCourse_Lv", course.TriggerData[index + 1].ToString()) == "1"
                        && PlayerData.LeaderLevelUp == 0)
                    {
                        return true;
                    }
                }
                else if (course.TriggerData[index] == 2)    //玩家等级
                {
                    // Same at-least test as sub-type 1, without the saved-setting check. Any
                    // sub-type other than 1 or 2 fails.
                    if (HeroWrapper.GetHeroByIndex(1).level > course.TriggerData[index + 1] - 1
                        && PlayerData.LeaderLevelUp == 0)
                    {
                        return true;
                    }
                }
                break;
            case (int)ConditionType.Quest:    //任务检测
                // The quest state is cast to int and must equal the second value exactly.
                if ((int)PlayerData.GetQuestStateByID(course.TriggerData[index]) == course.TriggerData[index + 1])
                {
                    return true;
                }
                break;
            case (int)ConditionType.UI:
                // The first value selects which UI to test. The second value is 1 to require that
                // UI on top or 0 to require it not on top. Because && binds tighter than ||, each
                // test reads (1 and on top) or (0 and not on top). Other second values fail, and a
                // UI sub-type not listed here breaks out to false.
                switch (course.TriggerData[index])
                {
                    case (int)GameCourse_UIConditionType.MAINUI:    // 主UI
                        if (course.TriggerData[index + 1] == 1 && UIManager.CheckUITop<UI_MainUI>()
                            || course.TriggerData[index + 1] == 0 && !UIManager.CheckUITop<UI_MainUI>())
                        {
                            return true;
                        }
                        break;
                    case (int)GameCourse_UIConditionType.MONEY:     //元宝
                        if (course.TriggerData[index + 1] == 1 && UIManager.CheckUITop<UI_RobGold>()
                            || course.TriggerData[index + 1] == 0 && !UIManager.CheckUITop<UI_RobGold>())
                        {
                            return true;
                        }
                        break;
                    case (int)GameCourse_UIConditionType.COATOFARM:     //徽章
                        if (course.TriggerData[index + 1] == 1 && UIManager.CheckUITop<UI_CoatOfArm>()
                            || course.TriggerData[index + 1] == 0 && !UIManager.CheckUITop<UI_CoatOfArm>())
                        {
                            return true;
                        }
                        break;
                    case (int)GameCourse_UIConditionType.BADGE:      //纹章
                        if (course.TriggerData[index + 1] == 1 && UIManager.CheckUITop<UI_BadgeSet>()
                            || course.TriggerData[index + 1] == 0 && !UIManager.CheckUITop<UI_BadgeSet>())
                        {
                            return true;
                        }
                        break;
                    case (int)GameCourse_UIConditionType.HERO:       //英雄
                        if (course.TriggerData[index + 1] == 1 && UIManager.CheckUITop<UI_HeroList>()
                            || course.TriggerData[index + 1] == 0 && !UIManager.CheckUITop<UI_HeroList>())
                        {
                            return true;
                        }
                        break;
                    case (int)GameCourse_UIConditionType.CAMPAIGN:  //主线
                        if (course.TriggerData[index + 1] == 1 && UIManager.CheckUITop<UI_BattleChoose_New>()
                            || course.TriggerData[index + 1] == 0 && !UIManager.CheckUITop<UI_BattleChoose_New>())
                        {
                            return true;
                        }
                        break;
                    case (int)GameCourse_UIConditionType.PUB:       //酒馆
                        if (course.TriggerData[index + 1] == 1 && UIManager.CheckUITop<UI_Pubs_New>()
                            || course.TriggerData[index + 1] == 0 && !UIManager.CheckUITop<UI_Pubs_New>())
                        {
                            return true;
                        }
                        break;
                    case (int)GameCourse_UIConditionType.WORLDMAP:      // 世界地图
                        if (course.TriggerData[index + 1] == 1 && UIManager.CheckUITop<UI_WorldMap>()
                            || course.TriggerData[index + 1] == 0 && !UIManager.CheckUITop<UI_WorldMap>())
                        {
                            return true;
                        }
                        break;
                    case (int)GameCourse_UIConditionType.PET:           //宠物
                        if (course.TriggerData[index + 1] == 1 && UIManager.CheckUITop<UI_Pet>()
                            || course.TriggerData[index + 1] == 0 && !UIManager.CheckUITop<UI_Pet>())
                        {
                            return true;
                        }
                        break;
                    case (int)GameCourse_UIConditionType.MISSION:       //任务
                        if (course.TriggerData[index + 1] == 1 && UIManager.CheckUITop<UI_Mission>()
                            || course.TriggerData[index + 1] == 0 && !UIManager.CheckUITop<UI_Mission>())
                        {
                            return true;
                        }
                        break;
                    case (int)GameCourse_UIConditionType.TRANSFORMATION:    //英雄幻化
                        if (course.TriggerData[index + 1] == 1 && UIManager.CheckUITop<UI_Transformation>()
                            || course.TriggerData[index + 1] == 0 && !UIManager.CheckUITop<UI_Transformation>())
                        {
                            return true;
                        }
                        break;
                    case (int)GameCourse_UIConditionType.MALL:          //商城
                        if (course.TriggerData[index + 1] == 1 && UIManager.CheckUITop<UI_ShoppingGuide>()
                            || course.TriggerData[index + 1] == 0 && !UIManager.CheckUITop<UI_ShoppingGuide>())
                        {
                            return true;
                        }
                        break;
                    case (int)GameCourse_UIConditionType.EXPEDITION:    //远征
                        if (course.TriggerData[index + 1] == 1 && UIManager.CheckUITop<UI_Expedition>()
                            || course.TriggerData[index + 1] == 0 && !UIManager.CheckUITop<UI_Expedition>())
                        {
                            return true;
                        }
                        break;
                    case (int)GameCourse_UIConditionType.HEROATTRIBUTE:     //英雄属性
                        if (course.TriggerData[index + 1] == 1 && UIManager.CheckUITop<UI_Hero>()
                            || course.TriggerData[index + 1] == 0 && !UIManager.CheckUITop<UI_Hero>())
                        {
                            return true;
                        }
                        break;
                    case (int)GameCourse_UIConditionType.COMBOSKILLSET:     //连携技设置
                        if (course.TriggerData[index + 1] == 1 && UIManager.CheckUITop<UI_ComboSkillSet>()
                            || course.TriggerData[index + 1] == 0 && !UIManager.CheckUITop<UI_ComboSkillSet>())
                        {
                            return true;
                        }
                        break;
                    case (int)GameCourse_UIConditionType.EQUIPUPGRADE:      //装备升级
                        if (course.TriggerData[index + 1] == 1 && UIManager.CheckUITop<UI_EquipPowerUp>()
                            || course.TriggerData[index + 1] == 0 && !UIManager.CheckUITop<UI_EquipPowerUp>())
                        {
                            return true;
                        }
                        break;
                }
                break;
            // Compares the ID of the hero at index 1 with fixed IDs chosen by the first value.
            // First values other than 1 and 2 fail.
            case (int)ConditionType.HeroType:
                if (course.TriggerData[index] == 1)     //生产型
                {
                    if (HeroWrapper.GetHeroByIndex(1).id == 10001)
                    {
                        return true;
                    }
                }
                else if (course.TriggerData[index] == 2)        //消费型
                {
                    if (HeroWrapper.GetHeroByIndex(1).id == 10003)
                    {
                        return true;
                    }
                }
                break;
            case (int)ConditionType.Stage:
                // Passes when the current StageWrapper.StageID equals the first value; the second
                // value is not read.
                if (course.TriggerData[index] == StageWrapper.StageID)
                {
                    return true;
                }
                break;
            case (int)ConditionType.StageStarLeast:
                // At-least star test: for example, stage star 3 against a required 2 passes, and
                // star 1 fails.
                if (StageWrapper.GetStageStar(course.TriggerData[index]) >= course.TriggerData[index + 1])
                {
                    return true;
                }
                break;
            case (int)ConditionType.StageStarMost:
                // At-most star test: star 1 against a limit of 2 passes, and star 3 fails.
                if (StageWrapper.GetStageStar(course.TriggerData[index]) <= course.TriggerData[index + 1])
                {
                    return true;
                }
                break;
            case (int)ConditionType.GameFlagEx:     // 判断游戏变量
                // Same set/clear rule as GameFlag, applied to the extended flags.
                if ((PlayerData.GetFlagValueEx(course.TriggerData[index]) && course.TriggerData[index + 1] == 1)
                        || !PlayerData.GetFlagValueEx(course.TriggerData[index]) && course.TriggerData[index + 1] == 0)
                {
                    return true;
                }
                break;
            case (int)ConditionType.HeroLevel:      //英雄等级
                // An exact level match, not an at-least test: with a target of 5, level 5 passes
                // and level 6 fails. A hero that is not owned fails.
                if (HeroWrapper.GetHeroByID(course.TriggerData[index]) != null && HeroWrapper.GetHeroByID(course.TriggerData[index]).level == course.TriggerData[index + 1])
                {
                    return true;
                }
                break;
            case (int)ConditionType.HeroQuality:      //英雄品阶
                // Exact match on the hero's Star value; a hero that is not owned fails.
                if (HeroWrapper.GetHeroByID(course.TriggerData[index]) != null && HeroWrapper.GetHeroByID(course.TriggerData[index]).Star == course.TriggerData[index + 1])
                {
                    return true;
                }
                break;
            case (int)ConditionType.HeroGetOrLose:      //英雄获得或丢失
                // A second value of 1 requires the hero with that ID to be owned, and 0 requires
                // it to be absent.
                if ((course.TriggerData[index + 1] == 1 && HeroWrapper.GetHeroByID(course.TriggerData[index]) != null)
                        || (course.TriggerData[index + 1] == 0 && HeroWrapper.GetHeroByID(course.TriggerData[index]) == null))
                {
                    return true;
                }
                break;
        }

        // Unrecognised condition types fail, so a row containing one can never start.
        return false;
    }

    /// <summary>
    /// 游戏引导数据。
    /// </summary>
    private class _CourseInfo
    {
        /// <summary>
        /// Guide ID, the same value as the dictionary key.
        /// </summary>
        public int id;
        /// <summary>
        /// Index into courseInfo.ActionID of the step to run next. DoNextAction increments it, and
        /// DoCourse finishes the guide once it reaches courseAllStep.
        /// </summary>
        public int courseStep;
        /// <summary>
        /// Number of steps, taken from ActionID.Length. When it is 0, the first DoCourse goes
        /// straight to the finish branch.
        /// </summary>
        public int courseAllStep;
        /// <summary>
        /// Blocker panel made by createBlockPanel. Several steps attach click handlers to its uiBg
        /// child, and DoCourse destroys it when the guide ends.
        /// </summary>
        public GameObject blockPanel;
        /// <summary>
        /// Table row kept so DoNextAction can restart DoCourse without looking the row up again.
        /// </summary>
        public tbl_GameCourse courseInfo;
    }
    /// <summary>
    /// 执行一个引导执行体。
    /// </summary>
    /// <param name="course"></param>
    private void CreateCourse(tbl_GameCourse course)
    {
        // 判断引导重复
        if (!m_CurCorDict.ContainsKey(course.ID))
        {
            // 创建引导时只暂定为新手教程。
            PlayerData.IsInGuide = true;
            // The entry must exist before createBlockPanel and DoCourse run, because both index
            // the dictionary by this ID.
            m_CurCorDict[course.ID] = new _CourseInfo();
            m_CurCorDict[course.ID].id = course.ID;
            m_CurCorDict[course.ID].courseStep = 0;
            m_CurCorDict[course.ID].courseAllStep = course.ActionID.Length;
            m_CurCorDict[course.ID].courseInfo = course;
            createBlockPanel(course.ID);
            // A Unity coroutine runs synchronously up to its first yield, so DoCourse may already
            // have set m_IsDoCourse by the time this call returns.
            StartCoroutine(DoCourse(course));
        }
    }

    private void OnEnable()
    {
    }

    /// <summary>
    /// 清理引导数据。
    /// </summary>
    private void OnDestroy()
    {
        // The dictionary is static, so destroying this host wipes progress for any later instance
        // too. Blocker panels are not destroyed here.
        m_CurCorDict.Clear();
    }



    /// <summary>
    /// 创建透明背景框
    /// </summary>
    void createBlockPanel(int id)
    {
        // Only one blocker is made per guide entry.
        if (m_CurCorDict[id].blockPanel == null)
        {
            GameObject bgObj = new GameObject();
            bgObj.name = "courseObj";
            // Placed under the curtain object, the same root the step coroutines search as a
            // fallback for their targets.
            bgObj.transform.parent = UIManager.GetCurtain().transform;
            bgObj.transform.localScale = new Vector3(1f, 1f, 1f);
            bgObj.transform.localPosition = new Vector3(0, 0, 0);
            UIManager.SetDepth(bgObj);
            // The depth is raised by 901 here, while each step overlay raises its own panel by
            // 902.
            bgObj.GetComponent<UIPanel>().depth += 901;

            // Builds the background under bgObj. Later steps look up its child uiBg to attach
            // click anywhere to continue handlers.
            UIManager.CreateUIBgWithoutBlackPanel(-1, bgObj, 0.01f);
            m_CurCorDict[id].blockPanel = bgObj;
            // Puts the blocker and its children on the UI physics layer, the same layer every
            // overlay is moved to.
            UICommon.SetLayerWithChild(bgObj, (int)PhysicsLayer.UI);

            // 新手教程期间设置角色不可移动。
            if (Town_Manager.PlayerCtrl != null)
            {
                // Halts town movement when the guide starts; nothing in this class restarts it.
                Town_Manager.PlayerCtrl.Stop();
            }
        }
    }

    /// <summary>
    /// 引导执行流程封装。
    /// </summary>
    private IEnumerator DoCourse(tbl_GameCourse course)
    {
        // DoNextAction re-enters here, so this wait applies before every step, not only the first.
        while (PlayerData.LeaderLevelUp > 0)
        {
            yield return null;
        }

        if (m_CurCorDict[course.ID].courseStep == 0)
        {
            // Analytics start event. For Index 3 the event name is "600003-引导事件3号".
            TalkingGameHelper.OnEvent(string.Format("{0}-引导事件{1}号", (600000 + course.Index), course.Index), "Start");
        }

        if (m_CurCorDict[course.ID].courseStep < m_CurCorDict[course.ID].courseAllStep)
        {
            // Set at every step, so the flag stays true through the whole guide.
            m_IsDoCourse = true;
            m_CurCourseID = course.ID;
            // Each entry of ActionID is an action table ID; courseStep picks the entry to run.
            tbl_GameCourseAction action = GameData.GetGameCourseActionById(course.ActionID[m_CurCorDict[course.ID].courseStep]);

            // The last TargetPath entry can request a menu first. For ["X/Btn", "right"], the
            // bottom menu is opened and awaited before the step starts, and "left" opens the left
            // menu without waiting.
            if (action.TargetPath[action.TargetPath.Length - 1] == "right")
            {
                yield return StartCoroutine(UI_MainUI.SetMenuBottomState(true));
            }
            else if (action.TargetPath[action.TargetPath.Length - 1] == "left")
            {
                Debug.Log("left");
                UI_MainUI.SetMenuLeftState(true);
            }

            // An action type not listed here runs nothing, so no call reaches DoNextAction and the
            // guide stays on this step with m_IsDoCourse still true.
            switch (action.Type)
            {
                // 点击按钮操作
                case (int)GameCourse_Event.DoClick:
                    // This wait ends when the step coroutine returns. Steps that advance from a
                    // later click start a new DoCourse from their handler, not from this one.
                    yield return StartCoroutine(DoClickBtn(course.ID, action));
                    break;
                // 执行特效。
                case (int)GameCourse_Event.PlayUIAnim:
                    yield return StartCoroutine(DoPlayUIAnim(course.ID, action));
                    break;
                // 执行剧情
                case (int)GameCourse_Event.PlayStory:
                    yield return StartCoroutine(DoPlayStory(course.ID, action));
                    break;
                // 执行流程中 寻路等待结束
                case (int)GameCourse_Event.WaitPathFindingEnd:
                    yield return StartCoroutine(DoWaitPathFindEnd(course.ID, action));
                    break;
                // 点击按钮操作
                case (int)GameCourse_Event.ClickWithNpcUI:
                    yield return StartCoroutine(DoClickWithNpcUI(course.ID, action));
                    break;
                // 点击按钮操作
                case (int)GameCourse_Event.NpcUIAnim:
                    yield return StartCoroutine(DoNpcUIAnim(course.ID, action));
                    break;
                // 进入战斗
                case (int)GameCourse_Event.EnterPveBattle:
                    // Neither the battle step nor the scene switch below calls DoNextAction, so
                    // the guide does not advance through them.
                    yield return StartCoroutine(DoEnterPveBattle(course.ID, action));
                    break;
                // 前往选择的剧情场景
                case (int)GameCourse_Event.SwtichStoryScene:
                    yield return StartCoroutine(DoSwtichStoryScene(course.ID, action));
                    break;
                // 动态点击按钮操作
                case (int)GameCourse_Event.DynamicClickBtn:
                    yield return StartCoroutine(DoDynamicClickBtn(course.ID, action));
                    break;
                // 点击UIanim操作
                case (int)GameCourse_Event.DoClickUIAnim:
                    yield return StartCoroutine(DoClickUIAnim(course.ID, action));
                    break;
                // 点击npcUI攻击操作
                case (int)GameCourse_Event.DoClickWithNpcUIAnim:
                    yield return StartCoroutine(DoClickWithNpcUIAnim(course.ID, action));
                    break;
                // 提示npcUI攻击操作
                case (int)GameCourse_Event.DoTipsWithNpcUIAnim:
                    yield return StartCoroutine(DoTipsWithNpcUIAnim(course.ID, action));
                    break;
                // 提示目标地方操作
                case (int)GameCourse_Event.DoTipsUIAnim:
                    yield return StartCoroutine(DoTipsUIAnim(course.ID, action));
                    break;
                // 世界地图前往功能
                case (int)GameCourse_Event.DoClickUIEnterFunc:
                    yield return StartCoroutine(DoClickUIEnterFunc(course.ID, action));
                    break;
                case (int)GameCourse_Event.DoPlayUIAnimInWorldMap:
                    yield return StartCoroutine(DoPlayUIAnimInWorldMap(course.ID, action));
                    break;
                case (int)GameCourse_Event.DoClickBtnNoFinger2:
                    yield return StartCoroutine(DoClickBtnNoFinger2(course.ID, action));
                    break;
                case (int)GameCourse_Event.DoClickBtnNoFinger1:
                    yield return StartCoroutine(DoClickBtnNoFinger1(course.ID, action));
                    break;
            }
        }
        else
        {
            // Finish branch: reached once courseStep equals courseAllStep.
            if (m_CurCorDict[course.ID].blockPanel != null)
            {
                GameObject.Destroy(m_CurCorDict[course.ID].blockPanel);

                // 触发教程后设置状态 首次以后都不触发
                for (int i = 0; i < course.TriggerType.Length; i++)
                {
                    // The write sits inside the loop over TriggerType, so it runs once per trigger
                    // entry and not at all when the row has no triggers.
                    if (course.IsRepeat == 0)
                    {
                        // Saves the "1" that CheckCourse treats as finished, so non-repeatable
                        // guides are skipped from then on.
                        GameSetting.SetValue("GameCourse_ID", course.ID.ToString(), "1", true);
                    }
                }
            }

            // Reset after the last step; the dictionary entry is kept.
            m_IsDoCourse = false;
            m_CurCourseID = -1;

            // Analytics end event with the same name as the start event.
            TalkingGameHelper.OnEvent(string.Format("{0}-引导事件{1}号", (600000 + course.Index), course.Index), "End");
        }
    }

    /// <summary>
    /// 动态点击按钮动画。
    /// </summary>
    /// <returns></returns>
    private IEnumerator DoDynamicClickBtnClick(string _targetPath, int courseId, tbl_GameCourseAction action,
        int listCount, int times, Transform targetTrans)
    {
        // Sets the busy flag without waiting first. The outer DoDynamicClickBtn runs these calls
        // one after another, and the wait below stops them from overlapping.
        UIAnimBase.s_UIAnimPlay = true;
        yield return StartCoroutine(UICommon.LoadUIRes(UI_GameLvArrow.GetResName(), new LoadAssetBundle_Callback(() =>
        {
            // Holder placed on the target so the copy shares its position. It carries its own
            // UIPanel, raised by 902.
            GameObject parentObj = new GameObject();
            parentObj.transform.parent = targetTrans;
            parentObj.transform.localScale = new Vector3(1, 1, 1);
            parentObj.transform.localPosition = new Vector3(0, 0, 0);
            UIManager.SetDepth(parentObj);
            parentObj.GetComponent<UIPanel>().depth += 902;
            // The copy includes the target's children, so its widget bounds match the real button.
            GameObject courseObj = UnityEngine.Object.Instantiate(targetTrans.gameObject);
            if (courseObj.GetComponent<UIWidget>() == null)
            {
                courseObj.AddComponent<UIWidget>();
            }
            // The copy is almost fully transparent, so the player sees the real button while the
            // click lands on the copy.
            courseObj.GetComponent<UIWidget>().color = new Color(1, 1, 1, 0.01f);
            courseObj.transform.parent = parentObj.transform;
            courseObj.transform.localScale = new Vector3(1, 1, 1);
            courseObj.transform.localPosition = new Vector3(0, 0, 0);

            // The collider size is the width and height between the bounds corners after the UI
            // camera converts them to screen coordinates.
            Bounds b = NGUIMath.CalculateAbsoluteWidgetBounds(courseObj.transform);
            Vector3 min = UIManager.GetUICamera().WorldToScreenPoint(b.min);
            Vector3 max = UIManager.GetUICamera().WorldToScreenPoint(b.max);
            courseObj.AddComponent<BoxCollider>().size = new Vector3(max.x - min.x, max.y - min.y, 0);

            // An arrow is drawn only if the guide-arrow table has a row for this action ID.
            tbl_PlayerGuideArrow playerGuideArrow = GameData.FindPlayerGuideArrow(action.ID);
            if (playerGuideArrow != null)
            {
                UI_GameLvArrow arrow = UIManager.GetGameLvArrow();
                arrow.CreateArrow(parentObj, playerGuideArrow);
            }

            // Removing UIDragScrollView keeps the copy from passing drags to a scroll view.
            if (courseObj.GetComponent<UIDragScrollView>() != null)
            {
                GameObject.Destroy(courseObj.GetComponent<UIDragScrollView>());
            }
            // The click is forwarded to the real button's onClick, and then the holder and copy
            // are destroyed.
            UIEventListener.Get(courseObj).onClick = delegate (GameObject _obj)
            {
                if (targetTrans.gameObject.GetComponent<UIEventListener>() != null)
                {
                    targetTrans.gameObject.GetComponent<UIEventListener>().onClick(targetTrans.gameObject);
                }
                GameObject.Destroy(_obj.transform.parent.gameObject);
                s_ClickTimes++;

                // Clearing the flag ends the wait loop below, which lets DoDynamicClickBtn move to
                // the next target.
                UIAnimBase.s_UIAnimPlay = false;
            };
            UICommon.SetLayerWithChild(parentObj, (int)PhysicsLayer.UI);
        }), null));
        // Blocks until the player clicks the copy.
        while (UIAnimBase.s_UIAnimPlay)
        {
            yield return null;
        }
    }

    private IEnumerator DoDynamicClickBtn(int courseId, tbl_GameCourseAction action)
    {
        // TargetPath layout: [0] is a path template containing "..", [1] is "heroId" or
        // "cannonId", and [2] is how many heroes to walk through. Example: ["Grid/../Icon",
        // "heroId", "3"].
        string targetPath = action.TargetPath[0];
        string type = action.TargetPath[1];
        int times = int.Parse(action.TargetPath[2]);
        string _targetPath = string.Empty;
        // Reset so the count covers only this step's clicks.
        s_ClickTimes = 0;

        if (type == "heroId")
        {
            // Sorts a copy, so HeroWrapper.Heros keeps its order.
            List<NTM_Hero> herolist = new List<NTM_Hero>(HeroWrapper.Heros);
            herolist.Sort(UI_ExpeditionHero.SortHero);
            // Stops at the smaller of the requested count and the number of heroes owned.
            for (int i = 0; i < times && i < herolist.Count; i++)
            {
                // Every ".." is replaced, so a hero with ID 1203 turns "Grid/../Icon" into
                // "Grid/1203/Icon".
                _targetPath = targetPath.Replace("..", herolist[i].id.ToString());

                // Waits frame by frame until the path is active under either the UI root or the
                // curtain.
                while (UIManager.GetUIRoot().transform.Find(_targetPath) == null
                        || !UIManager.GetUIRoot().transform.Find(_targetPath).gameObject.activeInHierarchy)
                {
                    if (UIManager.GetCurtain() == null
                        || UIManager.GetCurtain().transform.Find(_targetPath) == null
                        || !UIManager.GetCurtain().transform.Find(_targetPath).gameObject.activeInHierarchy)
                    {
                        yield return null;
                    }
                    else
                    {
                        break;
                    }
                }
                // The UI root is searched first, with the curtain as fallback.
                Transform targetTrans = UIManager.GetUIRoot().transform.Find(_targetPath);
                if (targetTrans == null)
                {
                    targetTrans = UIManager.GetCurtain().transform.Find(_targetPath);
                }
                // A target showing any of these four markers gets no click overlay and is passed
                // over.
                if (!targetTrans.Find("yizheng").gameObject.activeInHierarchy
                && !targetTrans.Find("liangzheng").gameObject.activeInHierarchy
                && !targetTrans.Find("sanzheng").gameObject.activeInHierarchy
                && !targetTrans.Find("duigou").gameObject.activeInHierarchy)
                {
                    // Waits for the click on this hero before moving to the next one.
                    yield return StartCoroutine(DoDynamicClickBtnClick(_targetPath, courseId, action, herolist.Count, times, targetTrans));
                }
            }
        }
        else if (type == "cannonId")
        {
            tbl_CannonInfo cannonUIInfo2 = GameData.FindCannonInfo(PlayerData.Cannons[PlayerData.Cannons.Count - 1].id);
            tbl_HeroInfo cannonInfo2 = GameData.FindCharacterInfo(cannonUIInfo2.ID);
            tbl_CannonInfo cannonUIInfo = GameData.FindCannonInfo(PlayerData.Cannons[0].id);
            tbl_HeroInfo cannonInfo = GameData.FindCharacterInfo(cannonUIInfo.ID);
            // The path uses the character-table ID of the first entry in PlayerData.Cannons.
            _targetPath = targetPath.Replace("..", cannonInfo.ID.ToString());
            while (UIManager.GetUIRoot().transform.Find(_targetPath) == null
                    || !UIManager.GetUIRoot().transform.Find(_targetPath).gameObject.activeInHierarchy)
            {
                if (UIManager.GetCurtain() == null
                    || UIManager.GetCurtain().transform.Find(_targetPath) == null
                    || !UIManager.GetCurtain().transform.Find(_targetPath).gameObject.activeInHierarchy)
                {
                    yield return null;
                }
                else
                {
                    break;
                }
            }
            Transform targetTrans = UIManager.GetUIRoot().transform.Find(_targetPath);
            if (targetTrans == null)
            {
                targetTrans = UIManager.GetCurtain().transform.Find(_targetPath);
            }
            if (!targetTrans.Find("yizheng").gameObject.activeInHierarchy
            && !targetTrans.Find("liangzheng").gameObject.activeInHierarchy
            && !targetTrans.Find("sanzheng").gameObject.activeInHierarchy
            && !targetTrans.Find("duigou").gameObject.activeInHierarchy)
            {
                // One click at most in this branch; the times value is not used to repeat it.
                yield return StartCoroutine(DoDynamicClickBtnClick(_targetPath, courseId, action, PlayerData.Cannons.Count * 2, times, targetTrans));
            }
        }
        // Advances once the loop ends. An unknown type in TargetPath[1] advances at once with no
        // click.
        DoNextAction(courseId);
    }

    /// <summary>
    /// 前往选择的剧情场景
    /// </summary>
    IEnumerator DoSwtichStoryScene(int courseId, tbl_GameCourseAction action)
    {
        // LV_Opening reads the story name from this static field.
        LV_Opening.storyName = action.TargetPath[0];
        // Runs on the coroutine host rather than this component, so the switch is not tied to this
        // component's lifetime.
        UIManager.GetCoroutineHost().StartCoroutine(SceneMgr.SceneSwitch("LV_Opening", false));

        // No DoNextAction call, so the guide stays on this step.
        yield return null;
    }

    /// <summary>
    /// 进入战斗
    /// </summary>
    IEnumerator DoEnterPveBattle(int courseId, tbl_GameCourseAction action)
    {
        // TargetPath[0] holds the full stage ID as text.
        StageWrapper.SetFullStageID(int.Parse(action.TargetPath[0]));
        HttpCmd cmd = HttpCmd.CmdPveBattleStart(1, StageWrapper.StageID);
        // Responses other than Success change nothing, so the flag and blocker stay in place.
        StartCoroutine(HttpBase.SendMsg(cmd, delegate (HttpResult ret, string strJson)
        {
            if (ret == HttpResult.Success)
            {
                PELVATIA_EnterFight info = GameJson.ToObject<PELVATIA_EnterFight>(strJson);
                // Only a zero rt enters the battle; either way the running flag is cleared, and a
                // refused start takes the blocker away. This step never advances the step index.
                if (info.rt == 0)
                {
                    StageWrapper.StageEnterPvE();
                    m_IsDoCourse = false;
                }
                else
                {
                    GameObject.Destroy(m_CurCorDict[courseId].blockPanel);
                    m_IsDoCourse = false;
                }
            }
        }));

        yield return null;
    }

    /// <summary>
    /// 寻路动作
    /// </summary>
    private IEnumerator DoWaitPathFindEnd(int courseId, tbl_GameCourseAction action)
    {
        // Polls the path-finding UI each frame and advances once it reports idle.
        while (UI_PathFinding.GetPathFinding())
        {
            yield return null;
        }
        DoNextAction(courseId);
    }

    /// <summary>
    /// 动画界面关闭类型为右下角点击关闭
    /// </summary>
    /// <returns></returns>
    private IEnumerator DoClickBtnNoFinger1(int courseId, tbl_GameCourseAction action)
    {
        // Steps with this overlay layout wait on three things in order: the target path being
        // active, the busy flag clearing, and the arrow resources loading.
        string targetPath = action.TargetPath[0];

        // Loops until the path is active under the UI root or, failing that, under the curtain,
        // waiting one frame per try.
        while (UIManager.GetUIRoot().transform.Find(targetPath) == null
               || !UIManager.GetUIRoot().transform.Find(targetPath).gameObject.activeInHierarchy)
        {
            if (UIManager.GetCurtain() == null
                || UIManager.GetCurtain().transform.Find(targetPath) == null
                || !UIManager.GetCurtain().transform.Find(targetPath).gameObject.activeInHierarchy)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }


        // Waits for any other step or UI animation that holds the shared flag.
        while (UIAnimBase.s_UIAnimPlay)
        {
            yield return null;
        }

        UIAnimBase.s_UIAnimPlay = true;
        // The overlay is built inside the load callback once the arrow resources are ready. The
        // outer DoCourse wait ends when the load finishes, before any click.
        yield return StartCoroutine(UICommon.LoadUIRes(UI_GameLvArrow.GetResName(), new LoadAssetBundle_Callback(() =>
        {
            // The lookup is repeated because frames have passed since the wait loop.
            Transform targetTrans = UIManager.GetUIRoot().transform.Find(targetPath);
            if (targetTrans == null)
            {
                targetTrans = UIManager.GetCurtain().transform.Find(targetPath);
            }
            GameObject parentObj = new GameObject();
            parentObj.transform.parent = targetTrans;
            parentObj.transform.localScale = new Vector3(1, 1, 1);
            parentObj.transform.localPosition = new Vector3(0, 0, 0);
            UIManager.SetDepth(parentObj);
            parentObj.GetComponent<UIPanel>().depth += 902;
            GameObject courseObj = UnityEngine.Object.Instantiate(targetTrans.gameObject);
            if (courseObj.GetComponent<UIWidget>() == null)
            {
                courseObj.AddComponent<UIWidget>();
            }
            courseObj.GetComponent<UIWidget>().color = new Color(1, 1, 1, 0.01f);
            courseObj.transform.parent = parentObj.transform;
            courseObj.transform.localScale = new Vector3(1, 1, 1);
            courseObj.transform.localPosition = new Vector3(0, 0, 0);

            Bounds b = NGUIMath.CalculateAbsoluteWidgetBounds(courseObj.transform);
            Vector3 min = UIManager.GetUICamera().WorldToScreenPoint(b.min);
            Vector3 max = UIManager.GetUICamera().WorldToScreenPoint(b.max);
            courseObj.AddComponent<BoxCollider>().size = new Vector3(max.x - min.x, max.y - min.y, 0);

            if (courseObj.GetComponent<UIDragScrollView>() != null)
            {
                GameObject.Destroy(courseObj.GetComponent<UIDragScrollView>());
            }
            // Unlike DoClickBtn, no arrow is drawn. Clicking the copy forwards the click, removes
            // the overlay, clears the flag and advances.
            UIEventListener.Get(courseObj).onClick = delegate (GameObject _obj)
            {
                if (targetTrans.gameObject.GetComponent<UIEventListener>() != null)
                {
                    targetTrans.gameObject.GetComponent<UIEventListener>().onClick(targetTrans.gameObject);
                }
                GameObject.Destroy(_obj.transform.parent.gameObject);
                UIAnimBase.s_UIAnimPlay = false;
                DoNextAction(courseId);
            };
            UICommon.SetLayerWithChild(parentObj, (int)PhysicsLayer.UI);
        }), null));
    }

    /// <summary>
    /// 动画界面关闭类型为左边点击关闭
    /// </summary>
    /// <returns></returns>
    private IEnumerator DoClickBtnNoFinger2(int courseId, tbl_GameCourseAction action)
    {
        // Same overlay as DoClickBtnNoFinger1, but the guide advances as soon as the overlay is
        // built rather than on click.
        string targetPath = action.TargetPath[0];

        while (UIManager.GetUIRoot().transform.Find(targetPath) == null
               || !UIManager.GetUIRoot().transform.Find(targetPath).gameObject.activeInHierarchy)
        {
            if (UIManager.GetCurtain() == null
                || UIManager.GetCurtain().transform.Find(targetPath) == null
                || !UIManager.GetCurtain().transform.Find(targetPath).gameObject.activeInHierarchy)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }


        while (UIAnimBase.s_UIAnimPlay)
        {
            yield return null;
        }

        UIAnimBase.s_UIAnimPlay = true;
        yield return StartCoroutine(UICommon.LoadUIRes(UI_GameLvArrow.GetResName(), new LoadAssetBundle_Callback(() =>
        {
            Transform targetTrans = UIManager.GetUIRoot().transform.Find(targetPath);
            if (targetTrans == null)
            {
                targetTrans = UIManager.GetCurtain().transform.Find(targetPath);
            }
            GameObject parentObj = new GameObject();
            parentObj.transform.parent = targetTrans;
            parentObj.transform.localScale = new Vector3(1, 1, 1);
            parentObj.transform.localPosition = new Vector3(0, 0, 0);
            UIManager.SetDepth(parentObj);
            parentObj.GetComponent<UIPanel>().depth += 902;
            GameObject courseObj = UnityEngine.Object.Instantiate(targetTrans.gameObject);
            if (courseObj.GetComponent<UIWidget>() == null)
            {
                courseObj.AddComponent<UIWidget>();
            }
            courseObj.GetComponent<UIWidget>().color = new Color(1, 1, 1, 0.01f);
            courseObj.transform.parent = parentObj.transform;
            courseObj.transform.localScale = new Vector3(1, 1, 1);
            courseObj.transform.localPosition = new Vector3(0, 0, 0);

            Bounds b = NGUIMath.CalculateAbsoluteWidgetBounds(courseObj.transform);
            Vector3 min = UIManager.GetUICamera().WorldToScreenPoint(b.min);
            Vector3 max = UIManager.GetUICamera().WorldToScreenPoint(b.max);
            courseObj.AddComponent<BoxCollider>().size = new Vector3(max.x - min.x, max.y - min.y, 0);

            if (courseObj.GetComponent<UIDragScrollView>() != null)
            {
                GameObject.Destroy(courseObj.GetComponent<UIDragScrollView>());
            }
            UIEventListener.Get(courseObj).onClick = delegate (GameObject _obj)
            {
                if (targetTrans.gameObject.GetComponent<UIEventListener>() != null)
                {
                    targetTrans.gameObject.GetComponent<UIEventListener>().onClick(targetTrans.gameObject);
                }
                // The click handler here only forwards the click and removes the overlay.
                GameObject.Destroy(_obj.transform.parent.gameObject);
            };
            // The busy flag clears and the next step starts immediately, while this overlay stays
            // until the player clicks it.
            UIAnimBase.s_UIAnimPlay = false;
            DoNextAction(courseId);
            UICommon.SetLayerWithChild(parentObj, (int)PhysicsLayer.UI);
        }), null));
    }

    /// <summary>
    /// 点击按钮操作
    /// </summary>
    private IEnumerator DoClickBtn(int courseId, tbl_GameCourseAction action)
    {
        // Clears leftover finger and glow objects by name. GameObject.Find returns only an active
        // object, and only the first match.
        GameObject shouzhi = GameObject.Find("shouzhi");
        GameObject guangxiao = GameObject.Find("guangxiaoGameLv");
        if (shouzhi != null)
        {
            GameObject.Destroy(shouzhi);
        }
        if (guangxiao != null)
        {
            GameObject.Destroy(guangxiao);
        }
        string targetPath = action.TargetPath[0];

        while (UIManager.GetUIRoot().transform.Find(targetPath) == null
                || !UIManager.GetUIRoot().transform.Find(targetPath).gameObject.activeInHierarchy)
        {
            if (UIManager.GetCurtain() == null
                || UIManager.GetCurtain().transform.Find(targetPath) == null
                || !UIManager.GetCurtain().transform.Find(targetPath).gameObject.activeInHierarchy)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }


        while (UIAnimBase.s_UIAnimPlay)
        {
            yield return null;
        }
        UIAnimBase.s_UIAnimPlay = true;
        yield return StartCoroutine(UICommon.LoadUIRes(UI_GameLvArrow.GetResName(), new LoadAssetBundle_Callback(() =>
        {
            Transform targetTrans = UIManager.GetUIRoot().transform.Find(targetPath);
            if (targetTrans == null)
            {
                targetTrans = UIManager.GetCurtain().transform.Find(targetPath);
            }
            GameObject parentObj = new GameObject();
            parentObj.transform.parent = targetTrans;
            parentObj.transform.localScale = new Vector3(1, 1, 1);
            parentObj.transform.localPosition = new Vector3(0, 0, 0);
            UIManager.SetDepth(parentObj);
            parentObj.GetComponent<UIPanel>().depth += 902;
            GameObject courseObj = UnityEngine.Object.Instantiate(targetTrans.gameObject);
            if (courseObj.GetComponent<UIWidget>() == null)
            {
                courseObj.AddComponent<UIWidget>();
            }
            courseObj.GetComponent<UIWidget>().color = new Color(1, 1, 1, 0.01f);
            courseObj.transform.parent = parentObj.transform;
            courseObj.transform.localScale = new Vector3(1, 1, 1);
            courseObj.transform.localPosition = new Vector3(0, 0, 0);

            Bounds b = NGUIMath.CalculateAbsoluteWidgetBounds(courseObj.transform);
            Vector3 min = UIManager.GetUICamera().WorldToScreenPoint(b.min);
            Vector3 max = UIManager.GetUICamera().WorldToScreenPoint(b.max);
            courseObj.AddComponent<BoxCollider>().size = new Vector3(max.x - min.x, max.y - min.y, 0);

            // An arrow is drawn when the guide-arrow table has a row for this action.
            tbl_PlayerGuideArrow playerGuideArrow = GameData.FindPlayerGuideArrow(action.ID);
            if (playerGuideArrow != null)
            {
                UI_GameLvArrow arrow = UIManager.GetGameLvArrow();
                arrow.CreateArrow(parentObj, playerGuideArrow);
            }

            if (courseObj.GetComponent<UIDragScrollView>() != null)
            {
                GameObject.Destroy(courseObj.GetComponent<UIDragScrollView>());
            }
            // The guide advances only through this click on the copy.
            UIEventListener.Get(courseObj).onClick = delegate (GameObject _obj)
            {
                if (targetTrans.gameObject.GetComponent<UIEventListener>() != null)
                {
                    targetTrans.gameObject.GetComponent<UIEventListener>().onClick(targetTrans.gameObject);
                }
                GameObject.Destroy(_obj.transform.parent.gameObject);
                UIAnimBase.s_UIAnimPlay = false;
                DoNextAction(courseId);
            };
            UICommon.SetLayerWithChild(parentObj, (int)PhysicsLayer.UI);
        }), null));
    }

    /// <summary>
    /// NPC动画操作。
    /// </summary>
    private IEnumerator DoNpcUIAnim(int courseId, tbl_GameCourseAction action)
    {
        // Plays the guide animation UI, then waits for a click anywhere on the blocker.
        while (UIAnimBase.s_UIAnimPlay)
        {
            yield return null;
        }
        UIAnimBase.s_UIAnimPlay = true;
        yield return StartCoroutine(UICommon.LoadUIRes(UI_GameCourseAnim.GetResName(), new LoadAssetBundle_Callback(() =>
        {
            UI_GameCourseAnim _ui = UIManager.GetGameCourseAnim();
            // Moves the animation UI under the curtain.
            UICommon.SetGameObjToCurtain(_ui.gameObject);
            // The click handler is attached only once the animation UI invokes this callback, so
            // earlier clicks on the blocker do nothing.
            _ui.InitData(action.ID, new ActionCallback(delegate ()
                {
                    // Hangs off the blocker's uiBg child, so the whole blocker area acts as a
                    // continue button.
                    UIEventListener.Get(m_CurCorDict[courseId].blockPanel.transform.Find("uiBg").gameObject).onClick =
                    delegate (GameObject _obj)
                    {
                        UIManager.DestroyGameCourseAnim();
                        UIAnimBase.s_UIAnimPlay = false;
                        DoNextAction(courseId);
                        // Detached after use so a later click on the blocker cannot advance the
                        // guide twice.
                        UIEventListener.Get(m_CurCorDict[courseId].blockPanel.transform.Find("uiBg").gameObject).onClick = null;
                    };
                }));
        }), null));
    }

    /// <summary>
    /// 点击按钮操作
    /// </summary>
    private IEnumerator DoClickWithNpcUIAnim(int courseId, tbl_GameCourseAction action)
    {
        // Highlights a target with an arrow and shows the animation UI together. The guide
        // advances on a click on the blocker, not on the copy.
        string targetPath = action.TargetPath[0];

        while (UIManager.GetUIRoot().transform.Find(targetPath) == null
                || !UIManager.GetUIRoot().transform.Find(targetPath).gameObject.activeInHierarchy)
        {
            if (UIManager.GetCurtain() == null
                || UIManager.GetCurtain().transform.Find(targetPath) == null
                || !UIManager.GetCurtain().transform.Find(targetPath).gameObject.activeInHierarchy)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }


        while (UIAnimBase.s_UIAnimPlay)
        {
            yield return null;
        }
        UIAnimBase.s_UIAnimPlay = true;
        List<string> resList = UI_GameLvArrow.GetResName();
        // Loads the arrow and animation resources together before building anything.
        resList.AddRange(UI_GameCourseAnim.GetResName());
        yield return StartCoroutine(UICommon.LoadUIRes(resList, new LoadAssetBundle_Callback(() =>
        {
            Transform targetTrans = UIManager.GetUIRoot().transform.Find(targetPath);
            if (targetTrans == null)
            {
                targetTrans = UIManager.GetCurtain().transform.Find(targetPath);
            }
            GameObject parentObj = new GameObject();
            parentObj.transform.parent = targetTrans;
            parentObj.transform.localScale = new Vector3(1, 1, 1);
            parentObj.transform.localPosition = new Vector3(0, 0, 0);
            UIManager.SetDepth(parentObj);
            parentObj.GetComponent<UIPanel>().depth += 902;
            GameObject courseObj = UnityEngine.Object.Instantiate(targetTrans.gameObject);
            if (courseObj.GetComponent<UIWidget>() == null)
            {
                courseObj.AddComponent<UIWidget>();
            }
            courseObj.GetComponent<UIWidget>().color = new Color(1, 1, 1, 0.01f);
            courseObj.transform.parent = parentObj.transform;
            courseObj.transform.localScale = new Vector3(1, 1, 1);
            courseObj.transform.localPosition = new Vector3(0, 0, 0);

            Bounds b = NGUIMath.CalculateAbsoluteWidgetBounds(courseObj.transform);
            Vector3 min = UIManager.GetUICamera().WorldToScreenPoint(b.min);
            Vector3 max = UIManager.GetUICamera().WorldToScreenPoint(b.max);
            courseObj.AddComponent<BoxCollider>().size = new Vector3(max.x - min.x, max.y - min.y, 0);

            tbl_PlayerGuideArrow playerGuideArrow = GameData.FindPlayerGuideArrow(action.ID);
            if (playerGuideArrow != null)
            {
                UI_GameLvArrow arrow = UIManager.GetGameLvArrow();
                arrow.CreateArrow(parentObj, playerGuideArrow);
            }

            UI_GameCourseAnim _ui = UIManager.GetGameCourseAnim();
            UICommon.SetGameObjToCurtain(_ui.gameObject);
            // Passes a callback that does nothing, along with false. Advancing does not depend on
            // the animation UI here.
            _ui.InitData(action.ID, new ActionCallback(delegate ()
            {
                return;
            }), false);

            // No handler is set on the copy itself; the blocker's uiBg takes the continue click.
            UIEventListener.Get(m_CurCorDict[courseId].blockPanel.transform.Find("uiBg").gameObject).onClick =
                delegate (GameObject _obj)
                {
                    UIManager.DestroyGameCourseAnim();
                    UIAnimBase.s_UIAnimPlay = false;
                    DoNextAction(courseId);
                    // Removes the holder together with the copy.
                    GameObject.Destroy(courseObj.transform.parent.gameObject);
                    UIEventListener.Get(m_CurCorDict[courseId].blockPanel.transform.Find("uiBg").gameObject).onClick = null;
                };
            UICommon.SetLayerWithChild(parentObj, (int)PhysicsLayer.UI);
        }), null));
    }

    /// <summary>
    /// 提示souzhi
    /// </summary>
    private IEnumerator DoTipsUIAnim(int courseId, tbl_GameCourseAction action)
    {
        // Highlights the target with a pulsing glow and advances immediately, with no click.
        string targetPath = action.TargetPath[0];

        while (UIManager.GetUIRoot().transform.Find(targetPath) == null
                || !UIManager.GetUIRoot().transform.Find(targetPath).gameObject.activeInHierarchy)
        {
            if (UIManager.GetCurtain() == null
                || UIManager.GetCurtain().transform.Find(targetPath) == null
                || !UIManager.GetCurtain().transform.Find(targetPath).gameObject.activeInHierarchy)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }


        while (UIAnimBase.s_UIAnimPlay)
        {
            yield return null;
        }
        UIAnimBase.s_UIAnimPlay = true;
        List<string> resList = UI_GameLvArrow.GetResName();
        resList.AddRange(UI_GameCourseAnim.GetResName());
        yield return StartCoroutine(UICommon.LoadUIRes(resList, new LoadAssetBundle_Callback(() =>
        {
            Transform targetTrans = UIManager.GetUIRoot().transform.Find(targetPath);
            if (targetTrans == null)
            {
                targetTrans = UIManager.GetCurtain().transform.Find(targetPath);
            }
            GameObject parentObj = new GameObject();
            parentObj.transform.parent = targetTrans;
            parentObj.transform.localScale = new Vector3(1, 1, 1);
            parentObj.transform.localPosition = new Vector3(0, 0, 0);
            UIManager.SetDepth(parentObj);
            parentObj.GetComponent<UIPanel>().depth += 902;
            GameObject courseObj = UnityEngine.Object.Instantiate(targetTrans.gameObject);
            if (courseObj.GetComponent<UIWidget>() == null)
            {
                courseObj.AddComponent<UIWidget>();
            }
            courseObj.GetComponent<UIWidget>().color = new Color(1, 1, 1, 0.01f);
            courseObj.transform.parent = parentObj.transform;
            courseObj.transform.localScale = new Vector3(1, 1, 1);
            courseObj.transform.localPosition = new Vector3(0, 0, 0);

            Bounds b = NGUIMath.CalculateAbsoluteWidgetBounds(courseObj.transform);
            Vector3 min = UIManager.GetUICamera().WorldToScreenPoint(b.min);
            Vector3 max = UIManager.GetUICamera().WorldToScreenPoint(b.max);
            courseObj.AddComponent<BoxCollider>().size = new Vector3(max.x - min.x, max.y - min.y, 0);

            // Loops the real target's scale forever between 0.8 and 1.2, taking 0.4 s down and 0.5
            // s up.
            iAction.AddAction(targetTrans.gameObject, new ActionForever(new ActionSequence(new ActionBase[] {
                    new ActionScaleTo(.4f, new Vector3(0.8f, 0.8f, 0.8f)),
                    new ActionScaleTo(.5f, new Vector3(1.2f, 1.2f, 1.2f))})));
            UI_PubsBackground.GetLight(targetTrans.gameObject, 0.12f);
            UICommon.SetLayerWithChild(parentObj, (int)PhysicsLayer.UI);

            // The pulse, light and overlay are left in place; this step does not remove them.
            UIAnimBase.s_UIAnimPlay = false;
            DoNextAction(courseId);


        }), null));
    }

    /// <summary>
    /// 提示souzhi
    /// </summary>
    private IEnumerator DoTipsWithNpcUIAnim(int courseId, tbl_GameCourseAction action)
    {
        // Same pulsing highlight as DoTipsUIAnim plus the animation UI; it waits for a click on
        // the blocker.
        string targetPath = action.TargetPath[0];

        while (UIManager.GetUIRoot().transform.Find(targetPath) == null
                || !UIManager.GetUIRoot().transform.Find(targetPath).gameObject.activeInHierarchy)
        {
            if (UIManager.GetCurtain() == null
                || UIManager.GetCurtain().transform.Find(targetPath) == null
                || !UIManager.GetCurtain().transform.Find(targetPath).gameObject.activeInHierarchy)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }


        while (UIAnimBase.s_UIAnimPlay)
        {
            yield return null;
        }
        UIAnimBase.s_UIAnimPlay = true;
        List<string> resList = UI_GameLvArrow.GetResName();
        resList.AddRange(UI_GameCourseAnim.GetResName());
        yield return StartCoroutine(UICommon.LoadUIRes(resList, new LoadAssetBundle_Callback(() =>
        {
            Transform targetTrans = UIManager.GetUIRoot().transform.Find(targetPath);
            if (targetTrans == null)
            {
                targetTrans = UIManager.GetCurtain().transform.Find(targetPath);
            }
            GameObject parentObj = new GameObject();
            parentObj.transform.parent = targetTrans;
            parentObj.transform.localScale = new Vector3(1, 1, 1);
            parentObj.transform.localPosition = new Vector3(0, 0, 0);
            UIManager.SetDepth(parentObj);
            parentObj.GetComponent<UIPanel>().depth += 902;
            GameObject courseObj = UnityEngine.Object.Instantiate(targetTrans.gameObject);
            if (courseObj.GetComponent<UIWidget>() == null)
            {
                courseObj.AddComponent<UIWidget>();
            }
            courseObj.GetComponent<UIWidget>().color = new Color(1, 1, 1, 0.01f);
            courseObj.transform.parent = parentObj.transform;
            courseObj.transform.localScale = new Vector3(1, 1, 1);
            courseObj.transform.localPosition = new Vector3(0, 0, 0);

            Bounds b = NGUIMath.CalculateAbsoluteWidgetBounds(courseObj.transform);
            Vector3 min = UIManager.GetUICamera().WorldToScreenPoint(b.min);
            Vector3 max = UIManager.GetUICamera().WorldToScreenPoint(b.max);
            courseObj.AddComponent<BoxCollider>().size = new Vector3(max.x - min.x, max.y - min.y, 0);

            UI_GameCourseAnim _ui = UIManager.GetGameCourseAnim();
            UICommon.SetGameObjToCurtain(_ui.gameObject);
            _ui.InitData(action.ID, new ActionCallback(delegate ()
            {
                return;
            }), false);

            iAction.AddAction(targetTrans.gameObject, new ActionForever(new ActionSequence(new ActionBase[] {
                    new ActionScaleTo(.4f, new Vector3(0.8f, 0.8f, 0.8f)),
                    new ActionScaleTo(.5f, new Vector3(1.2f, 1.2f, 1.2f))})));
            UI_PubsBackground.GetLight(targetTrans.gameObject, 0.12f);

            // A click anywhere on the blocker continues.
            UIEventListener.Get(m_CurCorDict[courseId].blockPanel.transform.Find("uiBg").gameObject).onClick =
                delegate (GameObject _obj)
                {
                    UIManager.DestroyGameCourseAnim();
                    UIAnimBase.s_UIAnimPlay = false;
                    DoNextAction(courseId);
                    GameObject.Destroy(courseObj.transform.parent.gameObject);
                    // Removes the ActionHandler component and the UI_PubsBackground child from the
                    // real target and restores its scale to 1, so the pulsing highlight does not
                    // remain on the button.
                    GameObject.Destroy(targetTrans.GetComponent<ActionHandler>());
                    GameObject.Destroy(targetTrans.Find("UI_PubsBackground").gameObject);
                    targetTrans.localScale = new Vector3(1, 1, 1);
                    UIEventListener.Get(m_CurCorDict[courseId].blockPanel.transform.Find("uiBg").gameObject).onClick = null;
                };

            UICommon.SetLayerWithChild(parentObj, (int)PhysicsLayer.UI);
        }), null));
    }

    /// <summary>
    /// 点击按钮操作
    /// </summary>
    private IEnumerator DoClickWithNpcUI(int courseId, tbl_GameCourseAction action)
    {
        // Click step with the animation UI. Unlike the others, the overlay is built on this
        // coroutine after loading ends, not inside the load callback.
        string targetPath = action.TargetPath[0];

        while (UIManager.GetUIRoot().transform.Find(targetPath) == null
                || !UIManager.GetUIRoot().transform.Find(targetPath).gameObject.activeInHierarchy)
        {
            if (UIManager.GetCurtain() == null
                || UIManager.GetCurtain().transform.Find(targetPath) == null
                || !UIManager.GetCurtain().transform.Find(targetPath).gameObject.activeInHierarchy)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }


        while (UIAnimBase.s_UIAnimPlay)
        {
            yield return null;
        }
        UIAnimBase.s_UIAnimPlay = true;
        List<string> resList = UI_GameLvArrow.GetResName();
        resList.AddRange(UI_GameCourseAnim.GetResName());
        // The callback is empty; the lines below run once this load coroutine completes.
        yield return StartCoroutine(UICommon.LoadUIRes(resList, new LoadAssetBundle_Callback(() =>
        {
        }), null));
        Transform targetTrans = UIManager.GetUIRoot().transform.Find(targetPath);
        if (targetTrans == null)
        {
            targetTrans = UIManager.GetCurtain().transform.Find(targetPath);
        }
        GameObject parentObj = new GameObject();
        parentObj.transform.parent = targetTrans;
        parentObj.transform.localScale = new Vector3(1, 1, 1);
        parentObj.transform.localPosition = new Vector3(0, 0, 0);
        UIManager.SetDepth(parentObj);
        parentObj.GetComponent<UIPanel>().depth += 902;
        GameObject courseObj = UnityEngine.Object.Instantiate(targetTrans.gameObject);
        if (courseObj.GetComponent<UIWidget>() == null)
        {
            courseObj.AddComponent<UIWidget>();
        }
        courseObj.GetComponent<UIWidget>().color = new Color(1, 1, 1, 0.01f);
        courseObj.transform.parent = parentObj.transform;
        courseObj.transform.localScale = new Vector3(1, 1, 1);
        courseObj.transform.localPosition = new Vector3(0, 0, 0);

        Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(courseObj.transform);
        Vector3 min = UIManager.GetUICamera().WorldToScreenPoint(bounds.min);
        Vector3 max = UIManager.GetUICamera().WorldToScreenPoint(bounds.max);
        courseObj.AddComponent<BoxCollider>().size = new Vector3(max.x - min.x, max.y - min.y, 0);

        tbl_PlayerGuideArrow playerGuideArrow = GameData.FindPlayerGuideArrow(action.ID);
        if (playerGuideArrow != null)
        {
            UI_GameLvArrow arrow = UIManager.GetGameLvArrow();
            arrow.CreateArrow(parentObj, playerGuideArrow);
        }

        UI_GameCourseAnim _ui = UIManager.GetGameCourseAnim();
        UICommon.SetGameObjToCurtain(_ui.gameObject);
        _ui.InitData(action.ID, new ActionCallback(delegate ()
        {
            return;
        }), false);

        if (courseObj.GetComponent<UIDragScrollView>() != null)
        {
            GameObject.Destroy(courseObj.GetComponent<UIDragScrollView>());
        }
        // Clicking the copy forwards the click, removes the overlay and animation UI, and
        // advances.
        UIEventListener.Get(courseObj).onClick = delegate (GameObject _obj)
        {
            if (targetTrans.gameObject.GetComponent<UIEventListener>() != null)
            {
                targetTrans.gameObject.GetComponent<UIEventListener>().onClick(targetTrans.gameObject);
            }
            GameObject.Destroy(_obj.transform.parent.gameObject);
            UIManager.DestroyGameCourseAnim();
            UIAnimBase.s_UIAnimPlay = false;
            DoNextAction(courseId);
        };
        UICommon.SetLayerWithChild(parentObj, (int)PhysicsLayer.UI);
    }

    /// <summary>
    /// Draws the highlight and optional arrow, then advances on a click anywhere on the blocker;
    /// the copy gets no collider-click handler of its own.
    /// </summary>
    private IEnumerator DoClickUIAnim(int courseId, tbl_GameCourseAction action)
    {
        string targetPath = action.TargetPath[0];
        while (UIManager.GetUIRoot().transform.Find(targetPath) == null
                || !UIManager.GetUIRoot().transform.Find(targetPath).gameObject.activeInHierarchy)
        {
            if (UIManager.GetCurtain() == null
                || UIManager.GetCurtain().transform.Find(targetPath) == null
                || !UIManager.GetCurtain().transform.Find(targetPath).gameObject.activeInHierarchy)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }


        while (UIAnimBase.s_UIAnimPlay)
        {
            yield return null;
        }
        UIAnimBase.s_UIAnimPlay = true;
        List<string> resList = UI_GameLvArrow.GetResName();
        yield return StartCoroutine(UICommon.LoadUIRes(resList, new LoadAssetBundle_Callback(() =>
        {
            Transform targetTrans = UIManager.GetUIRoot().transform.Find(targetPath);

            if (targetTrans == null)
            {
                targetTrans = UIManager.GetCurtain().transform.Find(targetPath);
            }

            GameObject parentObj = new GameObject();
            parentObj.transform.parent = targetTrans;
            parentObj.transform.localScale = new Vector3(1, 1, 1);
            parentObj.transform.localPosition = new Vector3(0, 0, 0);
            UIManager.SetDepth(parentObj);
            parentObj.GetComponent<UIPanel>().depth += 902;
            GameObject courseObj = UnityEngine.Object.Instantiate(targetTrans.gameObject);
            if (courseObj.GetComponent<UIWidget>() == null)
            {
                courseObj.AddComponent<UIWidget>();
            }
            courseObj.GetComponent<UIWidget>().color = new Color(1, 1, 1, 0.01f);
            courseObj.transform.parent = parentObj.transform;
            courseObj.transform.localScale = new Vector3(1, 1, 1);
            courseObj.transform.localPosition = new Vector3(0, 0, 0);

            Bounds b = NGUIMath.CalculateAbsoluteWidgetBounds(courseObj.transform);
            Vector3 min = UIManager.GetUICamera().WorldToScreenPoint(b.min);
            Vector3 max = UIManager.GetUICamera().WorldToScreenPoint(b.max);
            courseObj.AddComponent<BoxCollider>().size = new Vector3(max.x - min.x, max.y - min.y, 0);

            tbl_PlayerGuideArrow playerGuideArrow = GameData.FindPlayerGuideArrow(action.ID);
            if (playerGuideArrow != null)
            {
                UI_GameLvArrow arrow = UIManager.GetGameLvArrow();
                arrow.CreateArrow(parentObj, playerGuideArrow);
            }

            // A click anywhere on the blocker clears the flag, advances, removes the overlay and
            // detaches itself.
            UIEventListener.Get(m_CurCorDict[courseId].blockPanel.transform.Find("uiBg").gameObject).onClick =
                delegate (GameObject _obj)
                {
                    UIAnimBase.s_UIAnimPlay = false;
                    DoNextAction(courseId);
                    GameObject.Destroy(courseObj.transform.parent.gameObject);
                    UIEventListener.Get(m_CurCorDict[courseId].blockPanel.transform.Find("uiBg").gameObject).onClick = null;
                };

            UICommon.SetLayerWithChild(parentObj, (int)PhysicsLayer.UI);
        }), null));
    }

    /// <summary>
    /// 快速前往英雄出走功能
    /// </summary>
    /// <param name="courseId"></param>
    /// <param name="action"></param>
    /// <returns></returns>
    private IEnumerator DoClickUIEnterFunc(int courseId, tbl_GameCourseAction action)
    {
        // World-map shortcut step: the click target is the arrow's finger, not a copy of the
        // button.
        string targetPath = action.TargetPath[0];
        while (UIManager.GetUIRoot().transform.Find(targetPath) == null
                || !UIManager.GetUIRoot().transform.Find(targetPath).gameObject.activeInHierarchy)
        {
            if (UIManager.GetCurtain() == null
                || UIManager.GetCurtain().transform.Find(targetPath) == null
                || !UIManager.GetCurtain().transform.Find(targetPath).gameObject.activeInHierarchy)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }


        while (UIAnimBase.s_UIAnimPlay)
        {
            yield return null;
        }
        UIAnimBase.s_UIAnimPlay = true;
        List<string> resList = UI_GameLvArrow.GetResName();
        yield return StartCoroutine(UICommon.LoadUIRes(resList, new LoadAssetBundle_Callback(() =>
        {
            Transform targetTrans = UIManager.GetUIRoot().transform.Find(targetPath);
            if (targetTrans == null)
            {
                targetTrans = UIManager.GetCurtain().transform.Find(targetPath);
            }
            GameObject parentObj = new GameObject();
            parentObj.transform.parent = targetTrans;
            parentObj.transform.localScale = new Vector3(1, 1, 1);
            parentObj.transform.localPosition = new Vector3(0, 0, 0);
            UIManager.SetDepth(parentObj);
            parentObj.GetComponent<UIPanel>().depth += 902;
            GameObject courseObj = UnityEngine.Object.Instantiate(targetTrans.gameObject);
            if (courseObj.GetComponent<UIWidget>() == null)
            {
                courseObj.AddComponent<UIWidget>();
            }
            courseObj.GetComponent<UIWidget>().color = new Color(1, 1, 1, 0.01f);
            courseObj.transform.parent = parentObj.transform;
            courseObj.transform.localScale = new Vector3(1, 1, 1);
            courseObj.transform.localPosition = new Vector3(0, 0, 0);

            // Without an arrow row no handler is attached, so the flag stays set and the guide
            // does not advance past this step.
            tbl_PlayerGuideArrow playerGuideArrow = GameData.FindPlayerGuideArrow(action.ID);
            if (playerGuideArrow != null)
            {
                UI_GameLvArrow arrow = UIManager.GetGameLvArrow();
                arrow.CreateArrow(parentObj, playerGuideArrow);

                // Looks for a child named shouzhi under the holder after CreateArrow and gives it
                // a collider sized like the overlay copies.
                Bounds b = NGUIMath.CalculateAbsoluteWidgetBounds(parentObj.transform.Find("shouzhi"));
                Vector3 min = UIManager.GetUICamera().WorldToScreenPoint(b.min);
                Vector3 max = UIManager.GetUICamera().WorldToScreenPoint(b.max);
                parentObj.transform.Find("shouzhi").gameObject.AddComponent<BoxCollider>().size = new Vector3(max.x - min.x, max.y - min.y, 0);
                UIEventListener.Get(parentObj.transform.Find("shouzhi").gameObject).onClick = delegate (GameObject _obj)
                {
                    // If the world map is open, the click opens the function named in
                    // TargetPath[1]. It advances either way.
                    if (UIManager.UIExist<UI_WorldMap>())
                    {
                        UI_WorldMap _ui = UIManager.FindUI<UI_WorldMap>();
                        _ui.GetWorldMap().GotoFunc(action.TargetPath[1]);
                    }
                    UIAnimBase.s_UIAnimPlay = false;
                    DoNextAction(courseId);
                    GameObject.Destroy(courseObj.transform.parent.gameObject);
                };
            }

            UICommon.SetLayerWithChild(parentObj, (int)PhysicsLayer.UI);
        }), null));

    }

    /// <summary>
    /// Rotates the world map to a given angle and then advances, with no player input.
    /// </summary>
    private IEnumerator DoPlayUIAnimInWorldMap(int courseId, tbl_GameCourseAction action)
    {
        string targetPath = action.TargetPath[0];
        // A short delay before the first check for the world map.
        yield return new WaitForSeconds(0.5f);
        while (!UIManager.UIExist<UI_WorldMap>())
        {
            yield return null;
        }

        while (UIAnimBase.s_UIAnimPlay)
        {
            yield return null;
        }
        UIAnimBase.s_UIAnimPlay = true;

        string[] targetPathArr = action.TargetPath;
        if (UIManager.UIExist<UI_WorldMap>())
        {
            UI_WorldMap worldmap = UIManager.FindUI<UI_WorldMap>();
            WorldMap worldMap = worldmap.GetWorldMap();
            // Every "f" is removed before parsing, so "45f" becomes "45" and z = 45.
            targetPathArr[0] = targetPathArr[0].Replace("f", string.Empty);
            float z = float.Parse(targetPathArr[0]);
            Debug.Log("z: " + z);
            // Turns map_01 to z over 0.3 s, keeping its x and y angles.
            iAction.AddAction(worldMap.transform.Find("map_01").gameObject, new ActionRotateTo(0.3f,
                new Vector3(worldMap.transform.Find("map_01").localEulerAngles.x, worldMap.transform.Find("map_01").localEulerAngles.y, z)));
            // Waits 0.5 s, longer than the 0.3 s turn, so the rotation finishes before the next
            // step.
            yield return new WaitForSeconds(0.5f);
        }

        // Advances even if the world map closed before the rotation.
        UIAnimBase.s_UIAnimPlay = false;
        DoNextAction(courseId);
    }

    /// <summary>
    /// 执行动画。
    /// </summary>
    private IEnumerator DoPlayUIAnim(int courseId, tbl_GameCourseAction action)
    {
        // Plays the new-function animation for a target, then advances when the animation reports
        // completion.
        string targetPath = action.TargetPath[0];
        yield return new WaitForSeconds(0.5f);
        while (UIManager.GetUIRoot().transform.Find(targetPath) == null
                || !UIManager.GetUIRoot().transform.Find(targetPath).gameObject.activeInHierarchy)
        {
            if (UIManager.GetCurtain() == null
                || UIManager.GetCurtain().transform.Find(targetPath) == null
                || !UIManager.GetCurtain().transform.Find(targetPath).gameObject.activeInHierarchy)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }


        while (UIAnimBase.s_UIAnimPlay)
        {
            yield return null;
        }
        UIAnimBase.s_UIAnimPlay = true;

        // TargetPath must hold at least four entries, because all four are passed to InitData
        // below.
        string[] targetPathArr = action.TargetPath;

        List<string> resList = new List<string>();
        resList.Add("Prefabs/UI/Common/UI_NewFuncOpenAnim");
        // TargetPath[1] names a UI prefab path under Prefabs/UI; for example "Main/Shop" loads
        // "Prefabs/UI/Main/Shop".
        resList.Add("Prefabs/UI/" + targetPathArr[1]);
        yield return StartCoroutine(ResourceMgr.LoadResBundle(resList, new LoadAssetBundle_Callback(() =>
        {
            GameObject bgObj = ResourceMgr.CreateGameObject("Prefabs/UI/Common/UI_NewFuncOpenAnim", null, false, false);
            // Placed under the UI root, not the curtain, and fitted to the screen.
            bgObj.transform.parent = UIManager.GetUIRoot().transform;
            bgObj.transform.localScale = new Vector3(1, 1, 1);
            bgObj.transform.localPosition = new Vector3(0, 0, 0);
            UICommon.ScreenAutoFit(bgObj);

            bgObj.GetComponent<UIAnimBase>().InitData(targetPathArr[0], targetPathArr[1], targetPathArr[2], targetPathArr[3]);
            // The busy flag stays set until the animation reports completion.
            bgObj.GetComponent<UIAnimBase>().SetCompleteCallback(new UIAnimCompleteCallback(delegate ()
            {
                UIAnimBase.s_UIAnimPlay = false;
                DoNextAction(courseId);
            }));
        })));
    }

    /// <summary>
    /// 执行剧情。
    /// </summary>
    private IEnumerator DoPlayStory(int courseId, tbl_GameCourseAction action)
    {
        // Runs a story sequence and advances when it ends.
        string targetPath = action.TargetPath[0];
        // Yields one frame before claiming the busy flag.
        yield return null;

        while (UIAnimBase.s_UIAnimPlay)
        {
            yield return null;
        }
        UIAnimBase.s_UIAnimPlay = true;

        // The story's end callback clears the flag and advances the guide.
        Story_Ctrl.StartStory(targetPath, delegate ()
        {
            UIAnimBase.s_UIAnimPlay = false;
            DoNextAction(courseId);
        });
    }

    /// <summary>
    /// 执行下一条操作
    /// </summary>
    private void DoNextAction(int courseId)
    {
        // For a guide with three actions, the steps run at 0, 1 and 2. The third call makes
        // courseStep 3, equal to courseAllStep, so the new DoCourse takes the finish branch.
        m_CurCorDict[courseId].courseStep++;
        StartCoroutine(DoCourse(m_CurCorDict[courseId].courseInfo));
    }

    #endregion

}
