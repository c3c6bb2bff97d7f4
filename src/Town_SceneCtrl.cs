/*
 * Runs a town scene from load to teardown. Awake registers the controller with Town_Manager, fixes
 * the frame rate and time scale, and starts the town music. Start launches the Prepare coroutine,
 * which loads bundles, builds the Character and Scene objects, spawns the player, NPCs, camera
 * controller, team models and pets, then either plays a first-visit story or returns to the last
 * UI. Each frame, Update animates team models near the home area and shows or hides the exit
 * portal. Talking to an NPC runs StartTalk, DoStartTalk, QuestAccept or QuestComplete, then
 * FinishTalk, and m_NPCCtrl holds the NPC for that span.
 */
using UnityEngine;
using System.Collections;
using System.Text .RegularExpressions;
using System.Collections.Generic;
using System;

/// <summary>
/// 城镇，场景管理类
/// </summary>
public class Town_SceneCtrl : MonoBehaviour
{
    private Town_NPCCtrl   m_NPCCtrl        = null;         //NPC管理脚本(当前对话的npc)
    private GameObject     m_Scene          = null;         //场景
    private GameObject     m_MainCamera     = null;         //主摄像机
    private GameObject     m_Player         = null;         //阿克汉
    private GameObject     m_Characters     = null;
    private GameObject     m_OtherPlayers   = null;         //其他玩家
    private GameObject     m_PetRoot        = null;         //宠物
    private GameObject     m_NPCs           = null;         //Npc
    private GameObject     m_NPCEffectRef   = null;         //Npc特效
    private GameObject     m_TargetMark     = null;         //点彻特效的指示标记
    private GameObject	   m_TownLight		= null;			//城镇灯光
    private GameObject     m_ScenePlayerNames = null;       //城镇中人物名称的节点
    private GameObject     m_TownExit            = null;    //出口传送点
    /// <summary>
    /// Hero models placed on the Home slots by CreateSceneTeamMember. The list is destroyed and
    /// rebuilt on every call, and CheckPlayerAndCampDis drives their animations each frame.
    /// </summary>
    private List<GameObject> s_TeamMemberCtrl = new List<GameObject>();
    /// <summary>
    /// Pet models placed on the Home/Pet slots by CreateSceneTeamPet. The list is destroyed and
    /// rebuilt on every call.
    /// </summary>
    private List<GameObject> s_TeamPetCtrl = new List<GameObject>();
    /// <summary>
    /// In this file it is only read, in CreatePlayer, where it is compared with
    /// QuestWrapper.MainQuestState to decide on auto-navigation.
    /// </summary>
    public static QuestState m_QuestState = QuestState.Started;
    /// <summary>
    /// The realtimeSinceStartup at which the click mark was last shown. At -1 the next show always
    /// passes the one-second check in ShowTargetMark, because realtimeSinceStartup minus -1 is at
    /// least 1.
    /// </summary>
    private float m_TargetMarkLastTime = -1.0f;

    /// <summary>
    /// Multiplies the click-mark size: 0.3 * 1.9 gives a uniform local scale of 0.57.
    /// </summary>
    public static float SCENE_SCALE = 1.9f;

    //NPC管理脚本(当前对话的npc)
    public Town_NPCCtrl NPC { get { return m_NPCCtrl; } set { m_NPCCtrl = value; } }
    public GameObject PetRoot { get { return m_PetRoot; } }

    /// <summary>
    /// Does nothing until Prepare has found the directional light in the scene prefab.
    /// </summary>
    public void TownLightActive(bool flag)
    {
        if(m_TownLight != null)
        {
            m_TownLight.SetActive(flag);
        }
    }
    /// <summary>
    /// 游戏数据对象
    /// </summary>
    void Awake()
    {
        // Other town scripts reach this controller through Town_Manager.SceneCtrl, so it is set
        // first. OnDestroy clears it again.
        Town_Manager.SceneCtrl = this;
        s_TeamMemberCtrl.Clear();

        Application.targetFrameRate = 30;
        Time.timeScale = 1;

        // Player data is initialised before the music lookup and before Start, both of which read
        // it.
        PlayerData.Init();

        //FPS计数器
        new GameObject().AddComponent<ShowFPS>();

        //初始化场景管理器
        UIManager.GetLoading();

        //主摄像机
        m_MainCamera = GameObject.Find("Main Camera");

        tbl_TownInfo currTownInfo = Town_Manager.GetCurrectTownInfo();
        // Music starts only when the current town has an info record.
        if (null != currTownInfo)
        {
            Tools.PlayBgm(currTownInfo.BGM, true);
        }

        UIManager.GetUIRoot();


    }

    void OnDestroy()
    {
        // Clears the static reference so nothing keeps calling into a destroyed scene controller.
        Town_Manager.SceneCtrl = null;
    }

    /// <summary>
    /// Finishes entering the town. It runs either directly at the end of Prepare or from the
    /// story's end callback. It auto-navigates the player only when logged in, auto-navigation is
    /// requested and no course is running. It clears the UI stack while a course or guide is
    /// active.
    /// </summary>
    private void PrepareEnd()
    {
        GameCourse gameCourse = GameCourse.GetCourseObj();

        if (PlayerData.IsLogined)
        {
            bool needAutoNavi = QuestWrapper.QuestAutoNavi;
            // While a course is running, auto-navigation is skipped and the course keeps control
            // of the player.
            if (gameCourse != null && gameCourse.IsDoingCourse())
            {
                
            }
            else
            {
                if (needAutoNavi)
                {
                    Town_Manager.PlayerCtrl.AutoNavi();
                }
            }
        }
        
        if (gameCourse != null)
        {
            if (gameCourse.IsDoingCourse() || PlayerData.IsInGuide)
            {
                UIManager.ClearUIStack();
            }
        }
    }

    //准备数据
    private IEnumerator Prepare()
    {
        // The course object is created before PrepareEnd and ServerSys call
        // GameCourse.GetCourseObj, because ServerSys uses the result without a null check.
        GameCourse.CreateCourseObj();

        //加载场景资源
        List<string> resName = new List<string>();
        //任务对话头像公用部分
        resName.Add("Prefabs/UI/Task/UI_NpcName");

        resName.Add("Prefabs/Effects/effect_dianji");
        // Shared resources load first. The scene-specific Scene and Character bundles load in a
        // second batch that waits for the first.
        yield return UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(resName));


        resName.Clear();
        string scenePath = "Prefabs/Scenes/" + SceneMgr.LoadedSceneName + "/Scene";
        resName.Add(scenePath);
        resName.Add("Prefabs/Scenes/" + SceneMgr.LoadedSceneName + "/Character");

        yield return UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(resName));

        //(1)创建人物
        m_Characters = ResourceMgr.CreateGameObject("Prefabs/Scenes/" + SceneMgr.LoadedSceneName + "/Character", null, false, false, true, false);
        // The instance is renamed so that the paths "Character/PetRoot" and "Character/NPCRoot"
        // resolve.
        m_Characters.name = "Character";
        //阿克汉
        m_Player = GameObject.Find("Player");
        //其他玩家
        m_OtherPlayers = GameObject.Find("OtherPlayers");
        //宠物
        m_PetRoot = GameObject.Find("Character/PetRoot");
        //npc人物
        m_NPCs = GameObject.Find("Character/NPCRoot");
        
        //(2)创建场景
        m_Scene = ResourceMgr.CreateGameObject(scenePath, null, false, false, true, false);
        // Renamed so that "Scene/..." paths, such as the guild icon lookup below, resolve.
        m_Scene.name = "Scene";
        //创建场景序列控制
        m_Scene.AddComponent<Town_LightMapCtrl>();
        //灯光
        m_TownLight = m_Scene.transform.Find("SceneStaticRoot/Directional light").gameObject;
        //出口,进入大世界地图
        m_TownExit = m_Scene.transform.Find("Portals/Town").gameObject;
        //Npc头顶特效(引导各种各样的，感叹号等)
        m_NPCEffectRef = m_Scene.transform.Find("effect_npcxuanze").gameObject;

        // CreatePlayer reads spawn points under m_Scene, so it runs after the scene exists.
        // Prepare waits until the player and pet are spawned.
        yield return StartCoroutine(CreatePlayer());

        //创建Npc
        CreateNPCs();

        //创建相机
        CreateCamera();

        if ("LV_TownGuild" == SceneMgr.LoadedSceneName)
        {
            GameObject guildIcon = GameObject.Find("Scene/SceneStaticRoot/Rally/Battle_Rally3/ico");
            // In the guild town only, the rally icon shows the guild's own icon texture.
            guildIcon.renderer.material.mainTexture = UI_UnionMain.GetGuildIconTex();
        }

        resName.Clear();
        resName.Add("MainUI/UI_TopControl");
        resName.Add("Icons/Common/point_Atlas");
        resName.Add("Font/VipFont");
        resName.Add("Icons/Equip/CircleAnim");
        resName.Add("Prefabs/Cutscenes/UI3DCamera/UI3DCamera");
        resName.Add("Icons/Common/Main_UI_Icon");
        // The static UI resources load in two batches. The second batch comes from
        // UI_MainUI.GetResName.
        yield return UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIStaticRes(resName));

        resName.Clear();
        resName.AddRange(UI_MainUI.GetResName());
        yield return UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIStaticRes(resName));

        //点击地面位置标记(特效)
        m_TargetMark = ResourceMgr.CreateGameObject("Prefabs/Effects/effect_dianji", m_Scene.transform);
        // The click mark starts hidden and is moved and shown later by ShowTargetMark.
        m_TargetMark.transform.localScale = Vector3.one * 0.3f * SCENE_SCALE;
        m_TargetMark.SetActive(false);

        //点击黑手
        ResourceMgr.CreateGameObject("Prefabs/Scenes/Common/BlackHand");

        // Both coroutines run on the UI coroutine host, not on this component, so their lifetime
        // follows that host. ServerSys loops forever, re-checking every 10 seconds.
        UIManager.GetCoroutineHost().StartCoroutine(ServerSys());
        UIManager.GetCoroutineHost().StartCoroutine(UpdatePower());

        if (m_NPCEffectRef != null)
        {
            m_NPCEffectRef.SetActive(false);
        }

        bool playStory = false;

        tbl_TownInfo townInfo = GameData.FindTownInfo(SceneMgr.LoadedSceneName);
        // A story plays only when the town record exists, its StoryCamera is not the text "null",
        // the player is logged in and Town_Manager reports this as the first entry. FadeFrameMax
        // is then set to 0.
        if (townInfo != null && townInfo.StoryCamera != "null" &&
            PlayerData.IsLogined && Town_Manager.IsTownFirstIn(SceneMgr.LoadedSceneName))
        {
            playStory = true;
            UIManager.GetLoading().FadeFrameMax = 0;
        }

        //只有不是万古神瞳的时候才创建
        if (7 != townInfo.Index)
        {
            // Both calls only start coroutines on the UI host, so the team models and pets appear
            // after loading finishes. Prepare does not wait for them.
            CreateTeamMember(HeroWrapper.GetTeamHeroInfoOnlyWithEquip());
            CreateTeamPet(HeroWrapper.GetTeamPetCampInfo());
        }
        
        bool startStory = false;
        if (playStory)
        {
            // The loading screen is torn down before the story starts.
            yield return StartCoroutine(UIManager.WaitDestroyLoading(false));

            if ("LV_Town01" == SceneMgr.LoadedSceneName)
            {
                TalkingGameHelper.OnEvent("400006-主城载入页成功，最终登录完成", "type");
            }
            
            // The first callback runs PrepareEnd, returns to the last UI and records the town with
            // SetTownFirstIn. The second callback configures the Story_Ctrl it receives, hiding
            // the story black bars, the skip button and the next button, and removes the loading
            // screen.
            Story_Ctrl.StartStory(
                townInfo.StoryCamera, 
                delegate()
                {
                    PrepareEnd();
                    UIManager.ReturnLastUI();
                    Town_Manager.SetTownFirstIn(SceneMgr.LoadedSceneName, true);
                },
                delegate(Story_Ctrl ctrl) { 
                    ctrl.m_ShowSkipBtn = false;
                    ctrl.m_HideFlags = StoryActionHideFlags.HideStoryBlack | StoryActionHideFlags.HideSkipBtn | StoryActionHideFlags.HideNextBtn;
                    UIManager.DestroyLoading();
                });
            startStory = true;
        }

        if (!startStory)
        {
            // Without a story, the town is finished at once, and the loading screen is destroyed
            // only after the last UI has been restored.
            PrepareEnd();
            UIManager.ReturnLastUI(null, delegate()
            {
                UIManager.GetCoroutineHost().StartCoroutine(UIManager.WaitDestroyLoading());
            });
        }
    }

    //与服务器交互
    private IEnumerator ServerSys()
    {
        while (true)
        {
            //pve体力获取
            if (GlobalTools.GetSpanTimeMin(PlayerData.LastPowerUpdate) <= -6 && !GameCourse.GetCourseObj().IsDoingCourse())
            {
                // Stamping the time before the request starts makes the next 10-second poll fail
                // the check, so a pending request is not sent twice.
                PlayerData.LastPowerUpdate = PlayerData.SystemTime;
                UIManager.GetCoroutineHost().StartCoroutine(UpdatePower());
            }
            yield return new WaitForSeconds(10);
        }
    }

    //初始化
    void Start()
    {
        PlayerData.SetFlagValue(1000, false);

        //开始准备数据
        StartCoroutine(Prepare());
    }

    void Update()
    {
        //距离公会的距离
        CheckPlayerAndCampDis();

        // Both checks run every frame, so the portal state follows quest progress without any
        // event.
        CheckTownExit();
        
    }

    //检测出口
    void CheckTownExit()
    {
        // With no limit-battle quest, the portal keeps whatever active state it already has.
        tbl_QuestInfo quest = QuestWrapper.GetLimitBattleQusetInfo();
        if(null == quest)
        {
            return ;
        }

        int stars = 0;
        bool isComplete = QuestWrapper.IsCompleteBattleQuest(quest, out stars);
        //当前副本挑战任务已经完成就显示传送口
        if (isComplete)
        {
            //传送口
            if (null != m_TownExit)
            {
                m_TownExit.SetActive(true);
            }
        }
        else
        {
            //不显示传送口
            if (null != m_TownExit)
            {
                m_TownExit.SetActive(false);
            }
            //但是对于当前进入改次副本的状态，还是显示传送口
            string lastSceneName=   SceneMgr.LastSceneName;
            // When the quest is unfinished but the player arrived from an opening or battle scene,
            // the portal is shown again after being hidden above.
            if (SceneMgr.IsOpeningScene(lastSceneName) || SceneMgr.IsBattleScene(lastSceneName) )
            {
                if (null != m_TownExit)
                {
                    m_TownExit.SetActive(true);
                }
            }
        }
    }

    //摄像机
    private void CheckPlayerAndCampDis()
    {
        // Before Prepare has built the scene, or in scenes without a "Home" object, the team
        // models are left alone.
        if (m_MainCamera == null || m_Scene == null)
        {
            return;
        }

        if (m_Scene.transform.Find("Home") == null)
        {
            return;
        }


        Vector3 disPos = m_Scene.transform.Find("Home").position - m_Characters.transform.Find("Player").position;
        // With the main camera inactive, every team member is forced back to a looping "stand".
        if (!m_MainCamera.activeInHierarchy)
        {
            for (int i = 0; i < s_TeamMemberCtrl.Count; ++i)
            {
                if (false == s_TeamMemberCtrl[i].animation.IsPlaying("stand"))
                {
                    s_TeamMemberCtrl[i].animation.CrossFadeQueued("stand", 0.15f, QueueMode.PlayNow);
                    s_TeamMemberCtrl[i].animation.wrapMode = WrapMode.Loop;
                }
            }

            return;
        }

        float sqrDis = disPos.x * disPos.x + disPos.y * disPos.y + disPos.z * disPos.z;
        // The vector length is compared in squared form: 650 corresponds to about 25.5 units
        // between the Home point and the player.
        if (sqrDis < 650)
        {
            // The roll is 0 to 199 and picks at most one member per frame, the one whose index
            // equals it. For a team of five, each member has a 1 in 200 chance per frame, about
            // 0.15 per second at 30 fps.
            int roll = UnityEngine.Random.RandomRange(0, 200);
            int st = 0;
            for (int i = 0; i < s_TeamMemberCtrl.Count; ++i)
            {
                if (s_TeamMemberCtrl[i].animation.IsPlaying("win") || s_TeamMemberCtrl[i].animation.IsPlaying("attack"))
                {
                    ++st;
                }

                // st counts members up to index i that are playing "win" or "attack". The picked
                // member starts a one-shot "win" or "attack", chosen 50/50, only while that count
                // is below 2.
                if (roll == i && st < 2)
                {
                    int anmNum = UnityEngine.Random.RandomRange(0, 2);
                    if (0 == anmNum)
                    {
                        s_TeamMemberCtrl[i].animation.CrossFadeQueued("win", 0.15f, QueueMode.PlayNow);
                        s_TeamMemberCtrl[i].animation.wrapMode = WrapMode.Once;
                    }
                    else
                    {
                        s_TeamMemberCtrl[i].animation.CrossFadeQueued("attack", 0.15f, QueueMode.PlayNow);
                        s_TeamMemberCtrl[i].animation.wrapMode = WrapMode.Once;
                    }
                }
                else
                {
                    // Members that were not picked fall back to a looping "standZD" once any
                    // one-shot has ended.
                    if (false == s_TeamMemberCtrl[i].animation.IsPlaying("standZD") &&
                        false == s_TeamMemberCtrl[i].animation.IsPlaying("win") &&
                        false == s_TeamMemberCtrl[i].animation.IsPlaying("attack"))
                    {
                        s_TeamMemberCtrl[i].animation.CrossFadeQueued("standZD", 0.15f, QueueMode.PlayNow);
                        s_TeamMemberCtrl[i].animation.wrapMode = WrapMode.Loop;
                    }
                }
            }
        }
        else
        {
            // Outside the radius, all members return to the looping "stand".
            for (int i = 0; i < s_TeamMemberCtrl.Count; ++i)
            {
                if (false == s_TeamMemberCtrl[i].animation.IsPlaying("stand"))
                {
                    s_TeamMemberCtrl[i].animation.CrossFadeQueued("stand", 0.15f, QueueMode.PlayNow);
                    s_TeamMemberCtrl[i].animation.wrapMode = WrapMode.Loop;
                }
            }
        }
    }

    //创建摄像机
    private void CreateCamera()
    {
        //主相机
        if (m_MainCamera.GetComponent<Town_CameraCtrl>() == null)
        {
            // The component is added only once, so calling this again keeps the existing camera
            // controller.
            m_MainCamera.AddComponent<Town_CameraCtrl>();
        }
    }

    //创建Npc
    void CreateNPCs()
    {
        //过场景对话的会话
        m_ScenePlayerNames = GameObject.Find("UI Root/ScenePlayerNames");
        // The name node is created under the UI root when the scene has none, and it becomes the
        // parent of every NPC's name label.
        if (null == m_ScenePlayerNames)
        {
            m_ScenePlayerNames = new GameObject("ScenePlayerNames");
            GlobalTools.AddChild(UIManager.GetUIRoot().transform, m_ScenePlayerNames.transform);
        }

        // m_OtherPlayers comes from the character prefab, so this must run after Prepare has found
        // it.
        m_OtherPlayers.AddComponent<Town_OtherPlayersCtrl>();
        List<tbl_NpcInfo> npcList = GameData.FindNpcInfoByLevel(SceneMgr.LoadedSceneName);
        for (int i = 0; i < npcList.Count; ++i)
        {
            tbl_NpcInfo npcInfo = npcList[i];
            // NPCs with LookID -1 or Open 0 are skipped before the appearance check.
            if (-1 == npcInfo.LookID || 0 == npcInfo.Open)
            {
                continue;
            }
            bool appear = Town_NPCCtrl.IsNpcAppear(npcInfo.ID);
            if (appear)
            {
                // A LookID of 999 is replaced on npcInfo with the look of the guild boss's leader
                // hero. The name, hero ID and weapon star are also taken from the guild boss
                // before the NPC is created.
                if (999 == npcInfo.LookID)
                {//英雄委托传送带
                    NTM_GuildMember guildBoss = PlayerData.GetGuildBoss();
                    npcInfo.LookID = ResWrapper.GetLookID(guildBoss.Leader);
                    npcInfo.Name = guildBoss.Name;
                    npcInfo.HeroID = guildBoss.Leader;
                    npcInfo.WeaponStar = guildBoss.WeaponStar;
                }

                Town_NPCCtrl.CreateNPC(npcInfo, m_NPCs.transform, m_ScenePlayerNames.transform);
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////

    private IEnumerator CreatePlayer()
    {
        List<int> heroIdList = new List<int>();
        heroIdList.Add(HeroWrapper.Leader.id);
        // Only the team leader's model bundles are loaded here. The spawn code runs in the load
        // callback.
        List<string> resNames = ModelHelper.GetPrefabPathList(heroIdList);

        bool waitFlag = true;
        StartCoroutine(ResourceMgr.LoadResBundle(resNames, delegate()
        {
            Town_PlayerCtrl playerCtrl = m_Player.AddComponent<Town_PlayerCtrl>();
            // Returning from an opening or battle scene on a town that is not a first entry spawns
            // at BattleExit. Every other case spawns at BirthPoint.
            if (SceneMgr.IsOpeningScene(SceneMgr.LastSceneName) || SceneMgr.IsBattleScene(SceneMgr.LastSceneName))
            {
                if (!Town_Manager.IsTownFirstIn(SceneMgr.LoadedSceneName))
                {
                    playerCtrl.Init(m_Scene.transform.FindChild("SceneStaticRoot/BattleExit").transform);
                    // Auto-navigation after a battle happens only when AutoFinishTask is set and
                    // the main quest state differs from m_QuestState. The flag is then set to true
                    // either way.
                    if (PlayerData.AutoFinishTask && m_QuestState != QuestWrapper.MainQuestState)
                    {
                        UIManager.ClearUIStack();
                        playerCtrl.AutoNavi();
                    }
                    PlayerData.AutoFinishTask = true;
                }
                else
                {
                    playerCtrl.Init(m_Scene.transform.FindChild("SceneStaticRoot/BirthPoint").transform);
                }
            }
            else
            {
                playerCtrl.Init(m_Scene.transform.FindChild("SceneStaticRoot/BirthPoint").transform);
            }
            
            //人物宠物
            if (GraphicsTypeEnum.Low != GameSetting.GraphicsType &&
                null != m_PetRoot)
            {
                GameObject petOb = new GameObject();
                petOb.name = "MyPet";
                petOb.transform.parent = m_PetRoot.transform;
                petOb.transform.position = m_Player.transform.position;
                Town_AIPet petCtrl = petOb.GetComponent<Town_AIPet>();
                if (null == petCtrl)
                {
                    petCtrl = petOb.AddComponent<Town_AIPet>();
                }
                petCtrl.Init(m_Player.GetComponent<NavMeshAgent>(), HeroWrapper.GetPetLeaderId(), true);
            }

            // Clearing the flag is what lets the polling loop below, and so Prepare, continue. The
            // coroutine ends only after the load callback has run.
            waitFlag = false;
        }));

        while(waitFlag)
        {
            yield return null;
        }
    }

    public void ShowTeamMember(bool flag)
    {
        // Walks slots Home0 to Home5 and activates the first child of each slot that has one.
        for (int i = 0; i < 6; ++i)
        {
            if(m_Scene.transform.Find("Home/Home" + i).GetChildCount() > 0)
            m_Scene.transform.Find("Home/Home" + i).GetChild(0).gameObject.SetActive(true);
        }
    }

    IEnumerator CreateSceneTeamPet(List<PELVATIA_OtherPlayerPetInfo> petList)
    {
        // Earlier pet models are destroyed first, so repeated calls replace the set instead of
        // adding to it.
        for (int i = 0; i < s_TeamPetCtrl.Count; ++i)
        {
            if (null != s_TeamPetCtrl[i])
            {
                GameObject.Destroy(s_TeamPetCtrl[i]);
            }
        }
        s_TeamPetCtrl.Clear();

        if (null != petList && petList.Count > 0)
        {
            List<string> res = new List<string>();
            for (int i = 0; i < petList.Count; ++i)
            {
                if (null != petList[i])
                {
                    int lookId = ResWrapper.GetLookID(petList[i].id);
                    if (lookId > 0)
                    {
                        tbl_ResInfo resInfo = GameData.FindResInfo(lookId);
                        if (null != resInfo)
                        {
                            res.Add(resInfo.Model3D[0]);
                        }
                    }
                    else
                    {
                        // Empty strings keep res in step with petList. Entry i later goes to slot
                        // Home/Pet(i+1). For pets [A, null, B], A goes to Pet1 and B goes to Pet3.
                        res.Add(string.Empty);
                    }
                }
                else
                {
                    res.Add(string.Empty);
                }
            }

            yield return UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(res, delegate()
            {
                // The scene may have been destroyed while the bundles loaded. In that case nothing
                // is created.
                if (null == m_Scene)
                {
                    return;
                }

                for (int i = 0; i < res.Count; ++i)
                {
                    GameObject go = ResourceMgr.CreateGameObject(res[i]);
                    if (null == go)
                    {
                        continue;
                    }

                    go.animation.Play("stand");
                    // Random.Range(0, 9) on integers returns 0 to 8, so the speed of the first
                    // "stand" is 1 to 9. Looping is then handled by ActionForever.
                    go.animation["stand"].speed = 1 + UnityEngine.Random.Range(0, 9);
                    go.animation.wrapMode = WrapMode.Once;

                    List<string> animList = new List<string>();
                    animList.Add("stand");
                    iAction.AddAction(go, new ActionForever(new ActionPlayModelAnim(go, animList)));

                    // Models for null entries, or for pets without attribute data, are not
                    // parented, named or tracked.
                    if (null == petList[i])
                    {
                        continue;
                    }

                    tbl_PetAttr pet = GameData.GetPetAttrInfo(petList[i].id);
                    if (null == pet)
                    {
                        continue;
                    }


                    go.transform.parent = m_Scene.transform.Find("Home/Pet" + (i + 1).ToString());
                    go.name = "campPet_" + petList[i].id;
                    go.transform.localPosition = new Vector3(0, 0, 0);
                    go.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

                    s_TeamPetCtrl.Add(go);

                    
                    // A simple shadow is added only when the shadow setting is Simple.
                    if (ShadowTypeEnum.Simple == GameSetting.ShadowType)
                    {
                        ModelHelper.AddShadow(go.transform, petList[i].id);
                    }

                }

            }));
        }
    }

    //创建队伍的成员（可能是战斗场景或者是世界地图->传入;或者是阿克汉自己的队伍
    IEnumerator CreateSceneTeamMember(List<PELVATIA_OtherPlayerHeroInfo> heroList, int homeStartIndex = 1)
    {
        //移除已有的
        for (int i = 0; i < s_TeamMemberCtrl.Count; ++i)
        {
            if (null != s_TeamMemberCtrl[i])
            {
                GameObject.Destroy(s_TeamMemberCtrl[i]);
            }
        }
        s_TeamMemberCtrl.Clear();

        List<int> heroIdList = new List<int>();
        // Null heroes become ID 0 so that indexes in heroIdList still match heroList, which is
        // read for WeaponStar below.
        for (int i = 0; i < heroList.Count; i++)
        {
            if (null != heroList[i])
            {
                heroIdList.Add(heroList[i].id);
            }
            else
            {
                heroIdList.Add(0);
            }
        }

        // A start index of 1 means this is the player's own team. The leader's ID is set to 0 at
        // its first occurrence, and the remaining members fill Home1 onward.
        if (1 == homeStartIndex)
        { //说明是世界地图阿克汉，那么需要将阿克汉本人的队伍排除
            int leaderIdx = heroIdList.IndexOf(HeroWrapper.GetHeroInfoByIndex(HeroWrapper.GetTeamLeader()).ID);
            if (leaderIdx >= 0)
            {
                heroIdList[leaderIdx] = 0;
            }
        }

        List<string> resNames = ModelHelper.GetPrefabPathList(heroIdList);
        yield return UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(resNames, delegate()
        {
            // The scene may have been destroyed while the bundles loaded. In that case nothing is
            // created.
            if (null == m_Scene)
            {
                return;
            }

            // homeIndex advances only for models actually created, so the slots are packed. For
            // IDs [0, 12, 0, 15] starting at 1, hero 12 goes to Home1 and hero 15 to Home2.
            int homeIndex = homeStartIndex;
            for (int i = 0; i < heroIdList.Count; i++)
            {
                if (heroIdList[i] <= 0)
                {
                    continue;
                }
                GameObject go = ModelHelper.CreateModel(heroIdList[i]);

                go.animation.Play("stand");
                go.animation["stand"].speed = 1 + UnityEngine.Random.Range(0, 9);
                go.animation.wrapMode = WrapMode.Once;

                List<string> animList = new List<string>();
                animList.Add("stand");
                iAction.AddAction(go, new ActionForever(new ActionPlayModelAnim(go, animList)));

                ModelHelper.ChangeWeapon(go.transform, heroIdList[i], heroList[i].WeaponStar);

                go.name = "campModel_" + heroIdList[i];

                go.transform.parent = m_Scene.transform.Find("Home/Home" + homeIndex);
                go.transform.localPosition = new Vector3(0, 0, 0);
                go.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

                BoxCollider boxCollider = go.AddComponent<BoxCollider>();
                // Each model gets a 0.7 x 3 x 0.7 box collider.
                boxCollider.size = new Vector3(0.7f, 3f, 0.7f);

                s_TeamMemberCtrl.Add(go);

                if (ShadowTypeEnum.Simple == GameSetting.ShadowType)
                {
                    ModelHelper.AddShadow(go.transform, heroIdList[i]);
                }


                ++homeIndex;
            }
        }));
    }

    public void CreateTeamMember(List<PELVATIA_OtherPlayerHeroInfo> heroList, int homeStartIndex = 1)
    {
        // These return at once. The models are built later on the UI coroutine host.
        UIManager.GetCoroutineHost().StartCoroutine(CreateSceneTeamMember(heroList, homeStartIndex));
    }
    public void CreateTeamPet(List<PELVATIA_OtherPlayerPetInfo> petList)
    {
        UIManager.GetCoroutineHost().StartCoroutine(CreateSceneTeamPet(petList));
    }

    IEnumerator _StartTalk(Town_NPCCtrl npc)
    {
        Debug.Log("_StartTalk");
        //在世界地图过场景的过程中，_StartTalk函数会执行，因为过场景，在1.75s之后这还不知道通过场景对话任务本身
        //是否可以执行，因此这儿设置一个时间间隔，如果NPC为null那么，说明过场景还没有完成，就先等一会儿，等一会反复
        //执行这个函数
        if (null == npc)
        {
            // For a null NPC the coroutine waits 0.25 seconds and ends without starting a
            // conversation.
            yield return new WaitForSeconds(0.25f);
            yield break;
        }


        // The task panel resources load first. Then the main UI or the guild hall is hidden, and
        // the talk setup runs in the callback.
        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_TaskPanel1.GetResName(), delegate
        {
            if (UIManager.UIExist<UI_MainUI>())
            {
                UIManager.ShowMainUI(false);
            }
            else if (UIManager.UIExist<UI_UnionHall>())
            {
                UI_UnionHall.ShowUI(false);
            }

            ShowNpcEffect(false, Vector3.zero);

            // m_NPCCtrl must be set before DoStartTalk, which reads its NpcID.
            m_NPCCtrl = npc;
            m_NPCCtrl.StartTalk();

            Town_Manager.CameraCtrl.SetCameraTalk(npc);

            DoStartTalk();

        }));
    }

    void QuestAccept(int id)
    {
        tbl_QuestInfo questInfo = QuestWrapper.FindQuestInfo(id);
        // When the quest has a dialog in slot 2, TaskPanel1 is shown instead of accepting
        // directly.
        if (QuestWrapper.GetQuestDialogID(questInfo, 2) > -1)
        {
            UIManager.ShowTaskPanel1(true);
        }
        else
        {
            QuestWrapper.QuestAccept(id, delegate()
            {
                // After acceptance, quests of type 2 go straight back into DoStartTalk with the
                // same NPC. Other types end the conversation.
                if (2 != questInfo.Type)
                {
                    Town_Manager.SceneCtrl.FinishTalk();
                }
                else
                {
                    DoStartTalk();
                }
            });
        }
    }

    void QuestComplete(int id)
    {
        tbl_QuestInfo questInfo = QuestWrapper.FindQuestInfo(id);
        // Same pattern as QuestAccept, using dialog slot 6 and always ending the conversation
        // after completion.
        if (QuestWrapper.GetQuestDialogID(questInfo, 6) > -1)
        {
            UIManager.ShowTaskPanel1(true);
        }
        else
        {
            QuestWrapper.QuestComplete(id, delegate()
            {
                Town_Manager.SceneCtrl.FinishTalk();
            });
        }
    }

    /// <summary>
    /// Handles each quest tied to the current NPC. For a started quest with a slot 1 dialog but no
    /// slot 2 dialog, that dialog is shown in TaskPanel2 with QuestAccept as its continuation;
    /// otherwise QuestAccept runs directly. Finished quests use slots 5 and 6 with QuestComplete in
    /// the same way. Any other state shows TaskPanel1.
    /// </summary>
    void DoStartTalk()
    {

        List<tbl_QuestInfo> questInfoList = QuestWrapper.GetQuestInfoByNpcId(m_NPCCtrl.NpcID);
        // An NPC with no quests only opens TaskPanel1. The loop below then does nothing.
        if (questInfoList.Count == 0)
        {
            UIManager.ShowTaskPanel1(true);
        }

        Debug.LogWarning("questInfoList: " + questInfoList.Count);

        //这个Npc有可能存在多条任务
        for (int i = 0; i < questInfoList.Count; ++i)
        {
            QuestState state = PlayerData.GetQuestStateByID(questInfoList[i].MissionID);
            Debug.Log("QuestState: " + state);

            if (state == QuestState.Started)
            {
                int missionID = questInfoList[i].MissionID;
                int preMissionDialogID = QuestWrapper.GetQuestDialogID(questInfoList[i], 1);
                int newMissionDialogID = QuestWrapper.GetQuestDialogID(questInfoList[i], 2);
                if (preMissionDialogID > -1 && newMissionDialogID < 0)
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_TaskPanel2.GetResName(), delegate()
                    {
                        UIManager.GetTaskPanel2().SetDialogID(missionID, preMissionDialogID, QuestAccept);
                    }));
                }
                else
                {
                    QuestAccept(missionID);
                }


            }
            else if (state == QuestState.Finished)
            {
                int missionID = questInfoList[i].MissionID;
                int missionInProcessId = QuestWrapper.GetQuestDialogID(questInfoList[i], 5);
                int missionCompletedId = QuestWrapper.GetQuestDialogID(questInfoList[i], 6);
                if (missionInProcessId > -1 && missionCompletedId < 0)
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_TaskPanel2.GetResName(), delegate()
                    {
                        UIManager.GetTaskPanel2().SetDialogID(missionID, missionInProcessId, QuestComplete);
                    }));
                }
                else
                {
                    QuestComplete(missionID);
                }
            }
            else
            {
                UIManager.ShowTaskPanel1(true);
            }
        }
    }

    IEnumerator _FinishTalk()
    {
        // Undoes _StartTalk: it ends the NPC's talk, returns the player and camera to walking,
        // removes the task panel and shows the main UI or guild hall again.
        if (null != m_NPCCtrl)
        {
            m_NPCCtrl.FinishTalk();
            m_NPCCtrl = null;
        }

        Town_Manager.PlayerCtrl.FinishTalk();
        Town_Manager.CameraCtrl.SetCameraWalk();
        UIManager.DestroyTaskPanel();
        if (UIManager.UIExist<UI_MainUI>())
        {
            UIManager.ShowMainUI(true);
        }
        else if (UIManager.UIExist<UI_UnionHall>())
        {
            UI_UnionHall.ShowUI(true);
        }
        yield return null;
    }

    private int GetMainQuestNextDialogID()
    {
        tbl_QuestInfo mainQuestInfo = QuestWrapper.FindQuestInfo(QuestWrapper.MainQuestID);
        // Integer division maps two player indexes to one dialog entry. For example, PlayerIndex 3
        // gives index 1.
        int index = HeroWrapper.PlayerIndex / 2;

        int nextDialogId = -1;

        // Only main quests 10001 and 10002 have a next dialog here. Any other main quest returns
        // -1.
        if (10001 == QuestWrapper.MainQuestID)
        { //主线任务觉醒
            nextDialogId = mainQuestInfo.Dialogue7[index];
        }
        else if (10002 == QuestWrapper.MainQuestID)
        {
            nextDialogId = mainQuestInfo.Dialogue1[index];
        }
        return nextDialogId;
    }

    //开始和结束对话
    public void StartTalk(Town_NPCCtrl npc)
    {
        // Started on this component, so a conversation still in progress stops if the scene
        // controller is destroyed.
        StartCoroutine(_StartTalk(npc));
    }

    //结束对话
    public void FinishTalk()
    {
        StartCoroutine(_FinishTalk());
    }

    //////////////////////////////////////////////////////////////////////////

    //显示所有其他人物, 包括：同伴、npc
    public void ShowCharacter(bool flag)
    {
        if (null != m_OtherPlayers)
        {
            m_OtherPlayers.SetActive(flag);
        }

        if (null != m_PetRoot)
        {
            m_PetRoot.gameObject.SetActive(flag);
        }

        Town_Manager.PlayerCtrl.gameObject.SetActive(flag);
    }

    //显示场景所有元素 - 隐藏主角
    public void ShowAll(bool flag)
    {
        // The player is stopped before the scene is hidden, so it does not keep moving while
        // invisible.
        if (!flag && null != Town_Manager.PlayerCtrl)
        {
            Town_Manager.PlayerCtrl.Stop();
        }

        if (null != m_Scene)
        {
            m_Scene.gameObject.SetActive(flag);
        }

        if (null != m_Characters)
        {
            m_Characters.gameObject.SetActive(flag);
        }

        if (null != m_ScenePlayerNames)
        {
            m_ScenePlayerNames.gameObject.SetActive(flag);
        }


        //摄像机比较特殊，立刻呈现，有利于界面显示不会黑
        if (null != m_MainCamera)
        {
            m_MainCamera.gameObject.SetActive(flag);
        }
    }

    public GameObject GetMainCamera()
    {
        return m_MainCamera;
    }

    public GameObject GetPlayerNames()
    {
        return m_ScenePlayerNames;
    }

    public GameObject GetCharacter()
    {
        return m_Characters;
    }

    public GameObject GetScene()
    {
        return m_Scene;
    }

    //显示npc对话特效指引
    public void ShowNpcEffect(bool flag, Vector3 pos)
    {
        if (null == m_NPCEffectRef)
        {
            return;
        }

        if (flag)
        {
            m_NPCEffectRef.SetActive(true);
            m_NPCEffectRef.transform.position = pos;
        }
        else
        {
            m_NPCEffectRef.SetActive(false);
        }
    }

    public GameObject GetNPCEffect()
    {
        return m_NPCEffectRef;
    }

    public void ShowTargetMark(bool flag, Vector3 pos, bool forceFlag = false)
    {
        if (null == m_TargetMark)
        {
            return;
        }

        if (flag)
        {
            //重复标记的时候需要多等待时间，而且偏移坐标
            if (((Time.realtimeSinceStartup - m_TargetMarkLastTime) >= 1.0f) || forceFlag)
            {
                m_TargetMarkLastTime = Time.realtimeSinceStartup;
                m_TargetMark.SetActive(true);
                m_TargetMark.transform.position = pos;
            }
        }
        else
        {
            m_TargetMark.SetActive(false);
            // Hiding resets the timer, so the next show appears at once.
            m_TargetMarkLastTime = -1.0f;
        }
    }

    //在当前场景查找任务相关NPC
    public Town_NPCCtrl FindNpc(int id)
    {
        if (null == m_NPCs)
        {
            return null;
        }

        // Only direct children of NPCRoot are searched. The first active child with a matching
        // NpcID is returned.
        for (int i = 0; i < m_NPCs.transform.childCount; ++i)
        {
            Town_NPCCtrl npcCtrl = m_NPCs.transform.GetChild(i).GetComponent<Town_NPCCtrl>();
            if (npcCtrl != null && npcCtrl.gameObject.activeSelf && npcCtrl.NpcID == id)
            {
                return npcCtrl;
            }
        }
        return null;
    }

    //显示世界场景信息
    public void ShowScene(bool flag)
    {
        if (null != m_Scene)
        {
            m_Scene.gameObject.SetActive(flag);
        }
    }

    //写PVE体力信息
    public static IEnumerator UpdatePower(Action callback = null)
    {
        // When not logged in, the coroutine ends without sending anything or calling the callback.
        if (PlayerData.IsLogined)
        {
            // All three power values are computed with the same flag, true when
            // PlayerData.DataCheck is 1.
            int fightpower = HeroWrapper.GetTeamCombatPower(PlayerData.DataCheck == 1);
            int totalfightpower = HeroWrapper.GetAllHeroCombatPower(PlayerData.DataCheck == 1);
            int maxPower = HeroWrapper.GetMaxCombatPower(PlayerData.DataCheck == 1);

            HttpCmd cmd = HttpCmd.CmdUpdatePVEPower(fightpower, totalfightpower, maxPower);
            yield return UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
            {
                Debug.Log("UpdatePower: " + strJson);
                if (HttpResult.Success == ret)
                {
                    PELVATIA_PowerInfo powerInfo = GameJson.ToObject<PELVATIA_PowerInfo>(strJson);
                    if ((int)HttpResult.Success == powerInfo.rt)
                    {
                        PlayerData.BasePvEPower = powerInfo.CurPvEPower;
                        // The server's update time is copied only when GlobalTools.GetSpanTimeMin
                        // gives more than -6 for it. Otherwise the local stamp set by ServerSys is
                        // kept.
                        if (GlobalTools.GetSpanTimeMin(powerInfo.LastPowerUpdate) > -6)
                        {
                            PlayerData.LastPowerUpdate = powerInfo.LastPowerUpdate;
                        }
                        PlayerData.GetFriendPVEPowerState = powerInfo.Gift;
                        PlayerData.NewMailState = powerInfo.NewMail;
                        PlayerData.NewMailCount = powerInfo.NewMail;

                        PlayerData.ApplyFriendState = powerInfo.Apply;
                        PlayerData.FreeTimes = powerInfo.FreeTimes;
                        PlayerData.NextFreeTime = powerInfo.NextFreeTime;

                        PlayerData.PrivateMessage = powerInfo.PM;
                        PlayerData.GuildMessage = powerInfo.GM;

                        PlayerData.StartServerTimeMs = powerInfo.Time;
                        // The cast applies before the multiplication, so whole seconds are kept:
                        // 12.7 s becomes 12000.
                        PlayerData.StartGameTimeMs = (long)Time.realtimeSinceStartup * 1000;

                        // Marquees are matched on createtime and content. Local entries missing
                        // from the reply are removed, survivors keep their order and new entries
                        // are appended. Local [A, B] with reply [B, C] becomes [B, C]. An empty
                        // reply array leaves the local list unchanged.
                        if (powerInfo.Marquees.Length > 0)
                        {
                            List<NTM_Marquee> tempMarquees = new List<NTM_Marquee>(PlayerData.Marquees);
                            List<NTM_Marquee> removeMarquees = new List<NTM_Marquee>();
                            List<NTM_Marquee> addMarquees = new List<NTM_Marquee>();
                            for (int i = 0; i < powerInfo.Marquees.Length; ++i)
                            {
                                bool marqueeIsNew = true;
                                for (int j = 0; j < tempMarquees.Count; ++j)
                                {
                                    if (powerInfo.Marquees[i].createtime == tempMarquees[j].createtime && powerInfo.Marquees[i].content == tempMarquees[j].content)
                                    {
                                        marqueeIsNew = false;
                                        break;
                                    }
                                }
                                if (marqueeIsNew)
                                {
                                    addMarquees.Add(powerInfo.Marquees[i]);
                                }
                            }
                            for (int j = 0; j < tempMarquees.Count; ++j)
                            {
                                bool marqueeOverTime = true;
                                for (int i = 0; i < powerInfo.Marquees.Length; ++i)
                                {
                                    if (powerInfo.Marquees[i].createtime == tempMarquees[j].createtime && powerInfo.Marquees[i].content == tempMarquees[j].content)
                                    {
                                        marqueeOverTime = false;
                                        break;
                                    }
                                }
                                if (marqueeOverTime)
                                {
                                    removeMarquees.Add(tempMarquees[j]);
                                }
                            }
                            for (int i = 0; i < removeMarquees.Count; ++i)
                            {
                                tempMarquees.Remove(removeMarquees[i]);
                            }
                            for (int i = 0; i < addMarquees.Count; ++i)
                            {
                                tempMarquees.Add(addMarquees[i]);
                            }
                            PlayerData.Marquees = tempMarquees.ToArray();
                        }

                        // The callback runs only when both the transport and the server result
                        // succeed.
                        if (null != callback)
                        {
                            callback();
                        }
                    }
                    else
                    {
                        Debug.Log(powerInfo.err);
                    }
                }
            }));
        }
    }
}
