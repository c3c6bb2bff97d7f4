/*
 * Shows an arena opponent's profile panel on top of the shared player-info screen. It fetches the
 * target's arena data from the server, or for worship and revenge views reuses a static per-pid
 * cached copy. initInfo fills the name, level, ID, VIP, title, guild, power, rank and win labels,
 * and the team, pets, stars and tags are handed to CreateCamera so createHeroModel can build the
 * 3D scene. SetArenaState must run before initOtherData, because m_ArenaState picks the request,
 * the PvP type and which action button stays visible. The action button either spends coins on a
 * worship or starts a fight through EnterFight, first buying an extra attempt when PvPPower is
 * zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// The three overrides and the two callbacks set in Awake are where this panel plugs into the
/// shared UI_PlayerInfo flow; the base-class fields it fills (m_LineUps, m_Pets, m_ActiveStar,
/// m_Tags, m_TagStar, m_ListOtherPlayerHeroInfo) must be set before CreateCamera is called.
/// </summary>
public class UI_ArenaInfo : UI_PlayerInfo {
    /// <summary>
    /// Set by initInfo from PlayerData's friend list; the relationship button reads it to decide
    /// between deleting the friend and sending a friend application.
    /// </summary>
    private bool m_IsFriend = false;
    /// <summary>
    /// Target's rank, stored by initInfo. The create-hero callback compares it with the player's
    /// own rank, and the worship request sends it instead of the pid.
    /// </summary>
    private int m_Rank;
    /// <summary>
    /// Set by SetArenaState. Passed both to the arena attack formation (SetTargetIndex) and to
    /// CmdPvpBattleResult, so both refer to the same opponent slot.
    /// </summary>
    public int m_ChallengeIndex;

    /// <summary>
    /// Static, so it outlives this panel and is shared by every instance. It maps a pid to the
    /// fetched info plus the time it was fetched, is written after successful fetches in
    /// initOtherData and initSelfData, and is only read in the worship/revenge path.
    /// </summary>
    private static Dictionary<int, ArenaInfoWithTicks> m_ArenaWorshipDetailInfo = new Dictionary<int, ArenaInfoWithTicks>();

    /// <summary>
    /// Read by initInfo to choose the visible action button, by initOtherData to choose the
    /// request, and by the action button handler to choose worship or fight.
    /// </summary>
    private ArenaState m_ArenaState;

    /// <summary>
    /// Worship and Revenge share the cached-info path and PvP type 4; Chanllenge alone uses the
    /// PvpTargetInfo request and PvP type 3.
    /// </summary>
    public enum ArenaState
    {
        Chanllenge,
        Worship,
        Revenge
    }

    /// <summary>
    /// Set true when the server sends id 0. The relationship button then only shows the "applied"
    /// hint, without contacting the server.
    /// </summary>
    private bool m_IsRobot = false;

    /// <summary>
    /// 3：小怪;4:boss
    /// </summary>
    private int m_PvpType = 0;

    /// <summary>
    /// Stays -1 until initInfo runs. It is used for the friend commands, AddWorshipById and the
    /// is-it-me checks that hide the buttons.
    /// </summary>
    private int m_Pid = -1;

    /// <summary>
    /// Assigned in this file only in the challenge path, after a successful PvpTargetInfo response;
    /// public and static so it can be read outside this panel.
    /// </summary>
    public static PELVATIA_ArenaPlayerInfo s_NowArenaPlayerInfo = null;

    /// <summary>
    /// Puts this panel's prefab in front of the base class resources. OnDestroy releases the same
    /// list, so anything added here is freed with the panel.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> list = new List<string>();
        list.Add("PlayerInfo/UI_ArenaInfo");
        list.AddRange(UI_PlayerInfo.GetResName());
        return list;
    }

    #region Unity funcs

    /// <summary>
    /// Claims the escape-key lock under this object's name. OnDestroy resets it to an empty string.
    /// </summary>
    void Awake()
    {
        UIManager.s_EscapeHolderClassLock = name;

        // The three root panels are anchored to the screen before base.Awake runs and before they
        // are hidden below.
        UICommon.SetAnchorPosByScreen(new List<UIAnchor> {
            transform.Find("wanjiajingjichang").GetComponent<UIAnchor>(),
            transform.Find("fanhui").GetComponent<UIAnchor>(),
            transform.Find("siliao").GetComponent<UIAnchor>()
        }, gameObject);

        base.Awake();
        // The worship price shown here is the same 30000 that the worship handler checks against
        // PlayerData.Coin; change both together.
        transform.Find("siliao/mobai/lbl").GetComponent<UILabel>().text = 30000.ToString();

        // All three panels start hidden and stay so until m_CreateHeroCallback runs at the end of
        // createHeroModel, so nothing shows before the 3D team exists.
        transform.Find("fanhui").gameObject.SetActive(false);
        transform.Find("wanjiajingjichang").gameObject.SetActive(false);
        transform.Find("siliao").gameObject.SetActive(false);
        m_PlayerTeamName = transform.Find("wanjiajingjichang/chakanzhenrong_wenzi").GetComponent<UILabel>();
        m_PlayerTeamName.gameObject.SetActive(false);
        m_PlayerTeamName.overflowMethod = UILabel.Overflow.ResizeFreely;
        
        // Keeps the label's original color so the back button can restore it after the gradient
        // settings in initInfo.
        m_Color = m_PlayerTeamName.color;

        // Invoked from createHeroModel. When the player's own rank number is smaller than the
        // target's, or the target is the player, all three actions are hidden. For example, own
        // rank 5 against target 12 gives 5 < 12, so the actions are hidden; own rank 20 against
        // target 12 leaves them visible.
        m_CreateHeroCallback = delegate
        {
            transform.Find("fanhui").gameObject.SetActive(true);            
            transform.Find("wanjiajingjichang").gameObject.SetActive(true);
            if (PlayerData.PvpTargetList.Rank < m_Rank || m_Pid == PlayerData.PID)
            {
                transform.Find("siliao/tiaozhan").gameObject.SetActive(false);
                transform.Find("siliao/mobai").gameObject.SetActive(false);
                transform.Find("siliao/siliao").gameObject.SetActive(false);
            }
            transform.Find("uibgParent").gameObject.SetActive(true);
            m_PlayerTeamName.gameObject.SetActive(true);
        };

        // Hides the info and action panels while a single hero is being inspected; the back button
        // puts the info panel back.
        m_ChooseHeroCallback = delegate
        {
            transform.Find("wanjiajingjichang").gameObject.SetActive(false);
            transform.Find("siliao").gameObject.SetActive(false);
        };
    }

    void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Shared by the escape callback and by the back button when m_State is 0.
    /// </summary>
    private void returnBack()
    {
        UIManager.ReturnLastUI(this);
    }

    /// <summary>
    /// Registers the escape callback again on every frame, so Escape always returns to the previous
    /// UI while this panel is alive. The star widget is also forced off whenever the hero detail
    /// object is inactive.
    /// </summary>
    void Update()
    {
        UIManager.SetEscapeCallback<UI_ArenaInfo>(delegate
        {
            returnBack();
        });

        if (!m_ObjHeroInfo.activeInHierarchy)
        {
            transform.Find("gerenxinxi/star").gameObject.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// Frees the lock, the UIManager entry and the assets. m_ArenaWorshipDetailInfo is static and
    /// is not cleared, so cached entries survive into the next time the panel opens.
    /// </summary>
    void OnDestroy()
    {
        base.OnDestroy();
        UIManager.s_EscapeHolderClassLock = string.Empty;
        UIManager.RemoveDict<UI_ArenaInfo>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
    #region functions
    //根据数据修改界面信息
    private void initInfo(PELVATIA_ArenaPlayerInfo info)
    {
        // Each header label is left-pivoted, left-aligned and ResizeFreely, so text grows
        // rightward from a fixed edge. m_TargetName is kept for the friend hint and the formation
        // title.
        UILabel label = transform.Find("wanjiajingjichang/toubu/wanjiamingzi_wenzi").GetComponent<UILabel>();
        label.pivot = UIWidget.Pivot.Left;
        label.text = info.Name;
        label.alignment = NGUIText.Alignment.Left;
        label.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_TargetName = info.Name;

        UILabel label2 = transform.Find("wanjiajingjichang/toubu/dengji_weizi").GetComponent<UILabel>();
        label2.pivot = UIWidget.Pivot.Left;
        label2.text = "Lv：" + info.Lv.ToString();
        label2.overflowMethod = UILabel.Overflow.ResizeFreely;
        label2.alignment = NGUIText.Alignment.Left;

        UILabel label3 = transform.Find("wanjiajingjichang/toubu/zhanghaoID_weizi").GetComponent<UILabel>();
        label3.pivot = UIWidget.Pivot.Left;
        label3.alignment = NGUIText.Alignment.Left;
        label3.overflowMethod = UILabel.Overflow.ResizeFreely;
        // Robots arrive with id 0. Their display ID is derived from the name's hash reduced modulo
        // 10000 and shown as an absolute value, and m_IsRobot switches the friend button to
        // hint-only.
        if (info.id == 0)
        {
            m_Pid = (int)Mathf.Sqrt(info.Name.GetHashCode()) % 10000;
            m_IsRobot = true;
            label3.text = string.Format(GameData.GetLocalText("UI_ArenaInfo", "PlayerID"), Mathf.Abs(m_Pid));
        }
        else
        {
            m_Pid = info.id;
            label3.text = string.Format(GameData.GetLocalText("UI_ArenaInfo", "PlayerID"), info.id);
        }

        // Only stores the level and the label; callers set the VIP text afterwards with
        // NGuiHelper.SetVipNum.
        setVipPic(info.Viplv);

        UILabel label4 = transform.Find("wanjiajingjichang/zhongbu/chenghao/chmz_wenzi").GetComponent<UILabel>();
        // The title row appears only when the UI_RobGold system is open. Its text and icon come
        // from GetRobTitleByHonor using info.Exploit, which the fetch paths have already reduced
        // by 1000.
        if (GameData.GetSystemIsOpen<UI_RobGold>(-1))
        {
            tbl_RobTitle robTitle = GameData.GetRobTitleByHonor(info.Exploit);
            label4.text = robTitle.Title;
            label4.overflowMethod = UILabel.Overflow.ResizeFreely;
            NGuiHelper.ChangeIconByLookID(transform.Find("wanjiajingjichang/zhongbu/chenghao/chenghao_icon").GetComponent<UISprite>(), robTitle.LookID);
        }
        else
        {
            label4.gameObject.SetActive(false);
            transform.Find("wanjiajingjichang/zhongbu/chenghao/chenghao_icon").gameObject.SetActive(false);
        }

        UILabel label5 = transform.Find("wanjiajingjichang/zhongbu/gonghui/gonghuiming_weizi").GetComponent<UILabel>();
        label5.text = info.GuildName;
        label5.overflowMethod = UILabel.Overflow.ResizeFreely;

        GameObject icon = transform.Find("wanjiajingjichang/zhongbu/gonghui/gonghui_icon").gameObject;
        // Without a guild icon the prefab's icon is left unchanged.
        if (info.GuildIcon != null)
        {
            NGuiHelper.SetGuildIcon(icon, info.GuildIcon);
        }

        UILabel label6 = transform.Find("wanjiajingjichang/zhanli/zhanli_shuzi").GetComponent<UILabel>();
        // Overwrites the server's FightPoint with a value computed locally from lineup and pets.
        // The label and the later CreateCamera call both use this recomputed number.
        info.FightPoint = HeroWrapper.GetTargetCombatPower(info.targetinfo.lineup, info.targetinfo.Pets);
        label6.text = info.FightPoint.ToString();
        label6.overflowMethod = UILabel.Overflow.ResizeFreely;

        UILabel label7 = transform.Find("wanjiajingjichang/changci/paiming_weizi").GetComponent<UILabel>();
        label7.text = string.Format(GameData.GetLocalText("UI_ArenaInfo", "Rank"), info.Rank);
        label7.alignment = NGUIText.Alignment.Left;
        label7.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_Rank = info.Rank;

        UILabel label8 = transform.Find("wanjiajingjichang/changci/shengchang_weizi").GetComponent<UILabel>();
        label8.text = string.Format(GameData.GetLocalText("UI_ArenaInfo", "Win"), info.Win);
        label8.alignment = NGUIText.Alignment.Left;
        label8.overflowMethod = UILabel.Overflow.ResizeFreely;

        // The team-name label is reparented to the panel root at (150, 260). The back button's
        // camera callback puts it back at the same position.
        m_PlayerTeamName.transform.parent = transform;
        m_PlayerTeamName.transform.localPosition = new Vector3(150f, 260f, 0f);
        m_PlayerTeamName.text = string.Format(GameData.GetLocalText("UI_ArenaInfo", "Name"), info.Name);
        m_PlayerTeamName.applyGradient = true;
        m_PlayerTeamName.gradientTop = new Color(1.0f, 252.0f / 255.0f, 122.0f / 255.0f);
        m_PlayerTeamName.gradientBottom = new Color(1.0f, 181.0f / 255.0f, 12.0f / 255.0f);

        //结交关系
        if (!PlayerData.ContainsFriendByPId(info.id))
        {
            // For non-friends the ID label is hidden as well, so the account ID is shown only to
            // friends and to the player.
            transform.Find("wanjiajingjichang/anniu/jiechuguanxi_wz").gameObject.SetActive(false);
            m_IsFriend = false;
            transform.Find("wanjiajingjichang/toubu/zhanghaoID_weizi").gameObject.SetActive(false);
        }
        else
        {   
            // For friends only the apply text is hidden, so the same button reads as "remove".
            transform.Find("wanjiajingjichang/anniu/tianjiahaoyou_wz").gameObject.SetActive(false);
            m_IsFriend = true;
        }

        // Checked after the friend branch so that viewing oneself hides the relationship button
        // and both of its texts.
        if (m_Pid == PlayerData.PID)
        {
            transform.Find("wanjiajingjichang/anniu/jiechuguanxi").gameObject.SetActive(false);
            transform.Find("wanjiajingjichang/anniu/tianjiahaoyou_wz").gameObject.SetActive(false);
            transform.Find("wanjiajingjichang/anniu/jiechuguanxi_wz").gameObject.SetActive(false);
        }
        // Exactly one of challenge and worship remains visible under siliao, chosen by
        // m_ArenaState.
        if (m_ArenaState == ArenaState.Worship)
        {
            transform.Find("siliao/tiaozhan").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("siliao/mobai").gameObject.SetActive(false);
        }
        NGuiHelper.ChangeIconByID(transform.Find("wanjiajingjichang/toubu/touxiang/touxiang_icon").GetComponent<UISprite>(), info.Leader);
        NGuiHelper.ChangeHeroSmallFrameByRare(transform.Find("wanjiajingjichang/toubu/touxiang/youxiangkuang_icon").GetComponent<UISprite>(), info.Rare);

        // playerPanel and scene are captured by the click handlers below, and the back button
        // reuses them.
        GameObject playerPanel = transform.Find("wanjiajingjichang").gameObject;
        GameObject cha = Town_Manager.SceneCtrl.GetCharacter();
        GameObject scene = Town_Manager.SceneCtrl.GetScene();
        scene.SetActive(true);
        // Saves the camera pose before moving so the back button can return to it. The first child
        // of Home/Home0 is expected to be named "something_N", and N is passed to MoveToTarget: a
        // child named "hero_2" gives 2. A name without an underscore or with a non-numeric part
        // throws.
        UIEventListener.Get(transform.Find("wanjiajingjichang/anniu/chakanzhengrong").gameObject).onClick = (GameObject _obj) =>
        {
            transform.Find("wanjiajingjichang").gameObject.SetActive(false);
            transform.Find("siliao").gameObject.SetActive(false);
            Camera cam = m_3DCamera.GetComponent<Camera>();
            m_CamOriginalPos = cam.transform.localPosition;
            m_CamOriginalRot = cam.transform.localRotation;
            if (scene.transform.Find("Home/Home0").GetChildCount() > 0)
            {
                string[] str = scene.transform.Find("Home/Home0").GetChild(0).name.Split('_');
                int index = int.Parse(str[1]);
                MoveToTarget(index);
            }
        };
        // Removes a friend after confirmation when m_IsFriend is true; otherwise applies for
        // friendship.
        UIEventListener.Get(transform.Find("wanjiajingjichang/anniu/jiechuguanxi").gameObject).onClick = (GameObject _obj) =>
             {
                 if (m_IsFriend)
                 {
                     // The delete request is sent only from the confirm callback, so cancelling
                     // the dialog changes nothing.
                     UIManager.GetConfirmDialogModel1()
                         .InitUI(GameData.GetLocalText("UI_ArenaInfo", "RemoveFriend"), string.Empty, 
                             GameData.GetLocalText("UI_ArenaInfo", "Comfirm"), 
                             delegate
                             {
                                 HttpCmd cmd = HttpCmd.CmdDeleFriend(m_Pid);
                                 StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
                                 {
                                     Debug.Log("strJson: " + strJson);
                                     if (ret == HttpResult.Success)
                                     {
                                         // Only the first entry matching m_Pid is removed from the
                                         // local list. The array is rebuilt through a List and the
                                         // loop stops right after.
                                         for (int i = 0; i < PlayerData.MyFriendList.Friends.Length; i++)
                                         {
                                             if (PlayerData.MyFriendList.Friends[i].id == m_Pid)
                                             {
                                                 List<PELVATIA_FriendInfo> list = PlayerData.MyFriendList.Friends.ToList();
                                                 list.RemoveAt(i);
                                                 PlayerData.MyFriendList.Friends = list.ToArray();
                                                 break;
                                             }                                }
                                     }
                                 }));
                             });
                 }
                 else
                 {
                     // Robots get the same success hint that a real application shows, but no
                     // request is sent.
                     if (m_IsRobot)
                     {
                         UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_ArenaInfo", "ApplyFriend"), m_TargetName));
                     }
                     else
                     {
                         HttpCmd cmd = HttpCmd.CmdApplyFriend(m_Pid);
                         StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
                         {
                             if (ret == HttpResult.Success)
                             {
                                 UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_ArenaInfo", "ApplyFriend"), m_TargetName));
                                 m_IsRobot = true;
                             }
                         }));
                     }
                 }
             };
        // Serves both actions: in Worship state it worships, otherwise it starts or buys a
        // challenge.
        UIEventListener.Get(transform.Find("siliao/siliao").gameObject).onClick = (GameObject _obj) =>
            {
                if (m_ArenaState == ArenaState.Worship)
                {
                    // Worship is limited to once per count period: a stored count of 1 or more
                    // blocks it before the coin check runs.
                    int worshipCount = PlayerData.GetVipCountByKey((int)VipConfigType.Worship_Count);
                    if (worshipCount >= 1)
                    {
                        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_ArenaInfo", "Worship"));
                        return;
                    }
                    if (PlayerData.Coin < 30000)
                    {
                        UI_GoldStone.CreateNoCoinGoGoldUI();
                        return;
                    }
                    // The worship request is keyed by the target's rank, while the local worship
                    // record uses m_Pid.
                    HttpCmd cmd = HttpCmd.CmdWorship(m_Rank);
                    StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
                    {
                        Debug.Log("Worship: " + strJson);
                        if (ret == HttpResult.Success)
                        {
                            // A successful HTTP result only means the reply arrived; the rt field
                            // in the body must also equal Success before anything is applied.
                            PELVATIA_Worship worship = GameJson.ToObject<PELVATIA_Worship>(strJson);
                            if (worship.rt == (int)HttpResult.Success)
                            {
                                PlayerData.UpdateItemChange(worship.ItemChange, strJson);
                                PlayerData.PvEPower = worship.CurPvEPower;
                                // Raising the worship count makes the next click stop at the
                                // once-only check above.
                                PlayerData.AddVipCountByKey((int)VipConfigType.Worship_Count);

                                UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_ArenaInfo", "Recover"));
                                UI_Arena.UI_ArenaMainHandler.AddWorshipById(m_Pid);
                                info.Worship++;
                            }
                        }
                    }));               
                }
                else
                {
                    // With attempts left the fight starts at once; at zero the player is offered a
                    // paid reset first.
                    if (PlayerData.PvPPower > 0)
                    {
                        EnterFight();
                    }
                    else
                    {
                        // The price is looked up for the next purchase, count + 1: with 2
                        // purchases made, the cost for the 3rd is shown.
                        int count = PlayerData.GetVipCountByKey(3); //重置次数
                        int cost = GameData.GetCostByTypeAndTimes(3, count + 1); //需要消耗的钻石
                        // The dialog resources are loaded first; the dialog is used only in the
                        // load callback.
                        StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel2.GetResName(), delegate
                        {
                            UIManager.GetConfirmDialogModel2().DiffHandle();
                            UIManager.GetConfirmDialogModel2().InitUI(
                                GameData.GetLocalText("UI_ArenaInfo", "BuyAtkTimes"),
                                string.Format(GameData.GetLocalText("UI_ArenaInfo", "BuyAtkTips"), cost, count),
                                GameData.GetLocalText("UI_ArenaInfo", "BuyAtk"),
                                delegate
                                {
                                    // The diamond balance is checked when the player confirms, not
                                    // when the dialog opens.
                                    if (cost > PlayerData.Diamond)
                                    {
                                        UI_ConfirmDialog.CreateNoDiamondGoRechargeUI();
                                        return;
                                    }
                                    AddPVPTimes();
                                });
                        }));
                        return;
                    }
                }
            };
        // m_State 0 means the info panel is showing, so back leaves the panel. m_State 1 means the
        // lineup view is showing, so back restores the info panel.
        UIEventListener.Get(transform.Find("fanhui/fanhui").gameObject).onClick = (GameObject _obj) =>
            {
                m_ObjHeroInfo.SetActive(false);
                m_PlayerTeamName.applyGradient = true;
                m_PlayerTeamName.color = m_Color;

                if (m_State == 0)
                {
                    returnBack();
                }
                else if (m_State == 1)
                {
                    m_PlayerTeamName.text =  string.Format(GameData.GetLocalText("UI_ArenaInfo", "Formation"), m_TargetName);
                    m_PlayerTeamName.gameObject.SetActive(false);
                    m_Formation.transform.Find("zhengxiing").gameObject.SetActive(false);
                    m_HeroEquip.gameObject.SetActive(false);
                    m_HeroEquip.setEquipShow(false);
                    // The panel is placed at x = -550 and slid to -195 over 0.2 seconds below,
                    // giving a slide-in from the left.
                    playerPanel.transform.localPosition = new Vector3(-550f, playerPanel.transform.localPosition.y, 0f);
                    playerPanel.SetActive(true);
                    scene.transform.Find("SceneStaticRoot/yingdi_01").gameObject.SetActive(true);
                    m_State = 0;
                    CloseArrow();
                    // The callback is sequenced after the 0.5 second move so the team-name label
                    // reappears only once the camera is back. The rotation is added as a separate
                    // action with the same duration.
                    iAction.AddAction(m_3DCamera, new ActionSequence(
                        new ActionMoveTo(0.5f, m_CamOriginalPos),
                        new ActionCallback(delegate
                        {
                            m_PlayerTeamName.transform.localPosition = new Vector3(150f, 260f, 0f);
                            m_PlayerTeamName.gameObject.SetActive(true);
                        })));
                    iAction.AddAction(m_3DCamera, new ActionRotateTo(0.5f, m_CamOriginalRot));
                    iAction.AddAction(playerPanel, new ActionMoveTo(0.2f, new Vector3(-195f, playerPanel.transform.localPosition.y, 0f)));
                    Town_Manager.SceneCtrl.ShowTeamMember(true);
                }
            };
    }

    //初始化背景 前景页数 
    protected override void initOtherData(int pid)
    {
        // Both the worship and revenge views use type 4 and may show data from the static cache
        // instead of asking the server.
        if (m_ArenaState == ArenaState.Worship || m_ArenaState == ArenaState.Revenge)
        {
            m_PvpType = 4;
            if (m_ArenaWorshipDetailInfo.ContainsKey(pid))
            {
                // A cached entry is reused while GlobalTools.GetSpanTimeMin on its stored ticks
                // returns more than -10. Otherwise it is removed and fetched again.
                int timeMin = GlobalTools.GetSpanTimeMin(m_ArenaWorshipDetailInfo[pid].ticks);
                if (timeMin > -10)
                {
                    PELVATIA_ArenaPlayerInfo info = m_ArenaWorshipDetailInfo[pid].info;
                    initInfo(info);
                    NGuiHelper.SetVipNum(m_LblVipLv, m_VipLv);
                    // Empty slots and heroes with id 0 or less are skipped, so only real heroes
                    // reach the base list.
                    for (int i = 0; i < info.TeamList.Count; i++)
                    {
                        if (info.TeamList[i] != null && info.TeamList[i].id > 0)
                        {
                            m_ListOtherPlayerHeroInfo.Add(info.TeamList[i]);
                        }
                    }
                    //英雄信息
                    m_LineUps = info.targetinfo.lineup;

                    //宠物信息
                    m_Pets = info.targetinfo.Pets;

                    //激活点亮
                    m_ActiveStar = info.targetinfo.ActiveStar;

                    //标签信息
                    m_Tags = UI_HeroCollectMain.ConvertNetDataToLocalData(info.targetinfo.Tags);

                    //羁绊等级
                    m_TagStar = GlobalTools.ConvDicToDic<int>(info.targetinfo.TagStar);

                    // The cached info already had its Exploit reduced and its badges copied when
                    // it was stored, so neither step is repeated here.
                    CreateCamera(info.TeamList.ToList(), info.Leader, PlayerInfoType.ArenaInfo, info.Lv, info.FightPoint, info.TeamPetList);
                    m_Pid = pid;
                    return;
                }
                m_ArenaWorshipDetailInfo.Remove(pid);
            }
            // Cache miss or stale entry: fetch the data, then fill the panel the same way as the
            // cached path.
            HttpCmd cmd = HttpCmd.CmdGetArenaPlayerInfo(pid);
            StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
            {
                Debug.Log("strJson: " + strJson);
                if (ret == HttpResult.Success)
                {
                    PELVATIA_ArenaPlayerInfo info = GameJson.ToObject<PELVATIA_ArenaPlayerInfo>(strJson);
                    if (info.rt == (int)HttpResult.Success)
                    {
                        // Exploit is reduced once here before display. The cache then stores the
                        // reduced value, and the cached path does not subtract again.
                        info.Exploit -= 1000;
                        initInfo(info);
                        NGuiHelper.SetVipNum(m_LblVipLv, m_VipLv);
                        for (int i = 0; i < info.TeamList.Count; i++)
                        {
                            // Copies each lineup slot's SkillBadge onto the matching team entry,
                            // index by index.
                            if (info.targetinfo.lineup[i] != null)
                            {
                                info.TeamList[i].Badge = info.targetinfo.lineup[i].SkillBadge;
                            }

                            if (info.TeamList[i] != null && info.TeamList[i].id > 0)
                            {
                                m_ListOtherPlayerHeroInfo.Add(info.TeamList[i]);
                            }
                        }

                        //英雄信息
                        m_LineUps = info.targetinfo.lineup; 

                        //宠物信息
                        m_Pets = info.targetinfo.Pets;

                        //激活点亮
                        m_ActiveStar = info.targetinfo.ActiveStar;

                        //标签信息
                        m_Tags = UI_HeroCollectMain.ConvertNetDataToLocalData(info.targetinfo.Tags);

                        //羁绊等级
                        m_TagStar = GlobalTools.ConvDicToDic<int>(info.targetinfo.TagStar);

                        CreateCamera(info.TeamList, info.Leader, PlayerInfoType.ArenaInfo, info.Lv, info.FightPoint, info.TeamPetList);
                        m_Pid = pid;
                        // A new entry is stored only after a successful fetch, with the current
                        // time used for the staleness check above.
                        m_ArenaWorshipDetailInfo[pid] = new ArenaInfoWithTicks();
                        m_ArenaWorshipDetailInfo[pid].info = info;
                        m_ArenaWorshipDetailInfo[pid].ticks = GlobalTools.GetNowTime();
                    }
                }
            }));
        }
        else
        {
            // The challenge path skips initInfo and CreateCamera. It fills the arena attack
            // formation with the enemy lineup, leader, pets, tags, the target index and both
            // names.
            m_PvpType = 3;
            HttpCmd cmd = HttpCmd.CmdPvpTargetInfo(pid);
            StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
            {
                Debug.Log("PvpTargetInfo: " + strJson);
                if (ret == HttpResult.Success)
                {
                    PELVATIA_ArenaPlayerInfo info = GameJson.ToObject<PELVATIA_ArenaPlayerInfo>(strJson);
                    if (info.rt == (int)HttpResult.Success)
                    {
                        s_NowArenaPlayerInfo = info;
                        for (int i = 0; i < info.TeamList.Count; i++)
                        {
                            if (info.targetinfo.lineup[i] != null)
                            {
                                info.TeamList[i].Badge = info.targetinfo.lineup[i].SkillBadge;
                            }
                            if (info.TeamList[i] != null && info.TeamList[i].id > 0)
                            {
                                m_ListOtherPlayerHeroInfo.Add(info.TeamList[i]);
                            }
                        }

                        //英雄信息
                        m_LineUps = info.targetinfo.lineup; 

                        //宠物信息
                        m_Pets = info.targetinfo.Pets;

                        //激活点亮
                        m_ActiveStar = info.targetinfo.ActiveStar;

                        //标签信息
                        m_Tags = UI_HeroCollectMain.ConvertNetDataToLocalData(info.targetinfo.Tags);

                        //羁绊等级
                        m_TagStar = GlobalTools.ConvDicToDic<int>(info.targetinfo.TagStar);

                        // Marks the coming combo-skip screen as coming from a PvP attack.
                        UI_SkipComboSkill.s_FromType = FromType.PVPAtt;
                        UI_Formation_ArenaAttack formation = UIManager.GetFormationArenaAttack();
                        UI_Formation_AttackRobGold.s_EnemyTags = GlobalTools.ConvDicToDic<int>(info.targetinfo.Tags);
                        formation.SetEnemyAllFormation(m_LineUps, info.targetinfo.Leader, info.targetinfo.Pets);
                        formation.SetTargetIndex(m_ChallengeIndex);
                        formation.SetVsInfoNum(PlayerData.NickName, info.Name);
                    }
                }
            }));
        }
    }

    /// <summary>
    /// Must be called before initOtherData runs, since that method and initInfo branch on
    /// m_ArenaState and the challenge path reads m_ChallengeIndex.
    /// </summary>
    public void SetArenaState(ArenaState arenaState, int fightIndex)
    {
        m_ArenaState = arenaState;
        m_ChallengeIndex = fightIndex;
    }

    /// <summary>
    /// Buys one more attempt (item 3). On success it raises the VIP count under key 3, the same key
    /// used for the price lookup, so the next offer is priced one step higher. It then starts the
    /// fight directly.
    /// </summary>
    private void AddPVPTimes()
    {
        HttpCmd cmd = HttpCmd.CmdBuyItem(3);
        StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("AddPVPTimes: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_BuyPVPTimes add = GameJson.ToObject<PELVATIA_BuyPVPTimes>(strJson);
                if (add.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(add.ItemChange, strJson);
                    PlayerData.PvPPower = add.CurPvPPower;
                    PlayerData.AddVipCountByKey(3);
                    EnterFight(); 
                }
                else
                {
                    Debug.Log(add.err);
                }
            }    
        }));
    }

    /// <summary>
    /// Stores the VIP label and level for the SetVipNum call that follows initInfo.
    /// </summary>
    private void setVipPic(int lv)
    {
        m_LblVipLv = transform.Find("wanjiajingjichang/toubu/vip/vip_lbl").gameObject.GetComponent<UILabel>();
        m_LblVipLv.pivot = UIWidget.Pivot.Left;
        m_LblVipLv.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_VipLv = lv;
    }



    /// <summary>
    /// Fights are resolved on the server. The rank, top rank, points and items are applied, and one
    /// attempt is taken off locally. The target list is then fetched again, and only when that
    /// second request succeeds is UI_Arena set as the return UI and the replay stage entered. If it
    /// fails, the data is updated but no stage is entered.
    /// </summary>
    public void EnterFight()
    {
        HttpCmd cmd = HttpCmd.CmdPvpBattleResult(m_PvpType, m_ChallengeIndex);
        StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("PvpBattleResult: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_PvpBattleResult result = GameJson.ToObject<PELVATIA_PvpBattleResult>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    PlayerData.PvpTargetList.Rank = result.Rank;
                    PlayerData.PvpTargetList.TopRank = result.TopRank;
                    PlayerData.ArenaTopRank = result.TopRank;
                    PlayerData.ArenaPoint = result.ArenaPoint;

                    PlayerData.UpdateItemChange(result.ItemChange, strJson);
                    PlayerData.PvPPower--;
                    PlayerData.CurPVPBattleResult = result;

                    cmd = HttpCmd.CmdPvpTargetList();
                    StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult _ret, string _strJson)
                    {
                        Debug.Log("PvpTargetList: " + _strJson);
                        if (_ret == HttpResult.Success)
                        {
                            PELVATIA_PvpTargetList targetList = GameJson.ToObject<PELVATIA_PvpTargetList>(_strJson);
                            if (targetList.rt == (int)HttpResult.Success)
                            {
                                PlayerData.PvpTargetList = targetList;
                                UIManager.AddLastUI<UI_Arena>();
                                StageWrapper.StageEnterPvP(PlayerData.CurPVPBattleResult.replay);
                            }
                        }
                    }));                   
                }
                else
                {
                    Debug.Log(result.err);
                }
            }
        }));
    }

    #endregion

    #region impliment fuction
    /// <summary>
    /// Spawns the team and pets in the town scene and replaces the main camera with m_3DCamera. It
    /// then runs the callbacks that show this panel.
    /// </summary>
    protected override void createHeroModel(List<PELVATIA_OtherPlayerHeroInfo> heroIdList, List<PELVATIA_OtherPlayerPetInfo> petInfo = null)
    {
        Town_Manager.SceneCtrl.CreateTeamMember(heroIdList, 0);
        Town_Manager.SceneCtrl.CreateTeamPet(petInfo);

        GameObject mainCamObj = Town_Manager.SceneCtrl.GetMainCamera();
        // The camera's local position, rotation and field of view are saved here and written back
        // at the end, so the temporary focus moves below leave it where it started.
        Vector3 pos = m_3DCamera.transform.localPosition;
        Quaternion rot = m_3DCamera.transform.localRotation;
        float fov = m_3DCamera.GetComponent<Camera>().fieldOfView;
        Vector3 HomeCenter = mainCamObj.transform.localPosition + new Vector3(0.0f, 5.0f, 0.0f);
        m_3DCamera.transform.position = HomeCenter;

        Quaternion rot1 = UICommon.SetCameraFocusPoint(m_3DCamera.GetComponent<Camera>(), Town_Manager.SceneCtrl.GetScene().transform.Find("Home").position);
        m_3DCamera.transform.position = mainCamObj.transform.position;
        m_3DCamera.transform.rotation = mainCamObj.transform.rotation;
        m_3DCamera.GetComponent<Camera>().fieldOfView = mainCamObj.GetComponent<Camera>().fieldOfView;
        
        // The main camera and the players' name tags are hidden while this panel owns the scene.
        mainCamObj.SetActive(false);
        Town_Manager.SceneCtrl.GetPlayerNames().SetActive(false);
        speed = 100f;
        float time = Mathf.Sqrt(Vector3.Distance(m_3DCamera.transform.localPosition, pos) / speed);
        Debug.Log("time: " + time);
        time = 0f;
        m_3DCamera.transform.localPosition = pos;
        m_3DCamera.transform.localRotation = rot;
        m_3DCamera.GetComponent<Camera>().fov = fov;

        // Each callback is optional and null-checked. They run in order: show the panels, move the
        // camera, then build the formation.
        if (m_CreateHeroCallback != null)
        {
            m_CreateHeroCallback();
        }
        if (m_MoveCamera1Callback != null)
        {
            m_MoveCamera1Callback();
        }
        if (m_CreateFormationCallback != null)
        {
            m_CreateFormationCallback();
        }
        Town_Manager.SceneCtrl.GetCharacter().SetActive(false);
    }

    /// <summary>
    /// Fetches the player's own arena data with PlayerData.PID and follows the same steps as the
    /// worship fetch. It caches the result under the player's own pid, so a later worship or
    /// revenge view of oneself can reuse it while it is still fresh.
    /// </summary>
    protected override void initSelfData()
    {        
        int pid = PlayerData.PID;

        HttpCmd cmd = HttpCmd.CmdGetArenaPlayerInfo(pid);
        StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("strJson: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_ArenaPlayerInfo info = GameJson.ToObject<PELVATIA_ArenaPlayerInfo>(strJson);
                if (info.rt == (int)HttpResult.Success)
                {
                    info.Exploit -= 1000;
                    initInfo(info);
                    NGuiHelper.SetVipNum(m_LblVipLv, m_VipLv);
                    for (int i = 0; i < info.TeamList.Count; i++)
                    {
                        if (info.targetinfo.lineup[i] != null)
                        {
                            info.TeamList[i].Badge = info.targetinfo.lineup[i].SkillBadge;
                        }
                        if (info.TeamList[i] != null && info.TeamList[i].id > 0)
                        {
                            m_ListOtherPlayerHeroInfo.Add(info.TeamList[i]);
                        }
                    }

                    //英雄信息
                    m_LineUps = info.targetinfo.lineup;

                    //宠物信息
                    m_Pets = info.targetinfo.Pets;

                    //激活点亮
                    m_ActiveStar = info.targetinfo.ActiveStar;

                    //标签信息
                    m_Tags = UI_HeroCollectMain.ConvertNetDataToLocalData(info.targetinfo.Tags);

                    //羁绊等级
                    m_TagStar = GlobalTools.ConvDicToDic<int>(info.targetinfo.TagStar);

                    CreateCamera(info.TeamList, info.Leader, PlayerInfoType.ArenaInfo, info.Lv, info.FightPoint, info.TeamPetList);
                    m_Pid = pid;
                    m_ArenaWorshipDetailInfo[pid] = new ArenaInfoWithTicks();
                    m_ArenaWorshipDetailInfo[pid].info = info;
                    m_ArenaWorshipDetailInfo[pid].ticks = GlobalTools.GetNowTime();
                }
            }
        }));
    }
    #endregion
}
