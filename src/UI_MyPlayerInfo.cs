/*
 * Builds and runs the player's own profile screen in the town scene, on top of the UI_PlayerInfo
 * base class. Awake finds the widgets and turns each team hero into line-up and hero-info records
 * in base fields. It also builds the right-bottom function buttons from the tbl_MainUIControl
 * table and binds click handlers that slide the info panel while moving m_3DCamera. The main
 * panels stay hidden until m_CreateHeroCallback fires from createHeroModel. The initSelfData
 * override fills every label from PlayerData and HeroWrapper, then calls CreateCamera and
 * m_InitCallback. returnBack either leaves the screen or comes back from the team view, depending
 * on m_State, and SetNickName and SetTitle change labels only after a successful server reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 广场上玩家个人信息
/// </summary>
public class UI_MyPlayerInfo : UI_PlayerInfo
{
    /// <summary>
    /// Name label in the info panel; set from PlayerData.NickName in initSelfData and refreshed
    /// after a rename, both in the rename-confirm callback and in SetNickName.
    /// </summary>
    private UILabel m_PlayerName;
    private UILabel m_PlayerTitle;
    private GameObject m_ChangeName;
    /// <summary>
    /// The change-title button is hidden in Awake and its click handler is empty, so the title
    /// label only changes through SetTitle or initSelfData.
    /// </summary>
    private GameObject m_ChangeTitle;
    private GameObject m_ChangeHead;
    private GameObject m_ShowInfo;
    private GameObject m_CloseInfo;
    private GameObject m_HookIcon;
    private Color      m_BtnHookBgColor;		//背景底色
    private Color      m_BtnHookDefColor;		//钩选底色
    private Color      m_BtnHookHoverColor;		//移入底色

    //是否移动摄像机
    private bool m_IsMoveCam = true;

    //经验条管理器
    UISprite m_ProgressMax;
    /// <summary>
    /// Exp bar whose width initSelfData scales by the exp ratio; m_ProgressMax above is the full
    /// bar shown only at max level, and m_LabExp holds the exp text.
    /// </summary>
    UISprite m_Progress;
    UILabel  m_LabExp;

    /// <summary>
    /// Function-button strip; shown and hidden together with the info panel by the open, close and
    /// choose-hero handlers and by returnBack.
    /// </summary>
    GameObject m_RightBottomBlock;

    /// <summary>
    /// Clones made by createMainUICtrl in sorted order; btnClick walks this list to map a clicked
    /// child back to its table ID through the clone's name.
    /// </summary>
    private List<GameObject> m_BottomBtnList = new List<GameObject>();

    /// <summary>
    /// 取得界面资源
    /// </summary>
    /// <returns></returns>
    public static List<string> GetResName()
    {
        // Own prefab first, then the base class's resources; OnDestroy passes this same list to
        // ReleaseAssetFromDict, so loading and release cover the same set.
        List<string> __list = new List<string>();
        __list.Add(@"PlayerInfo/UI_PlayerInfo");
        __list.AddRange(UI_PlayerInfo.GetResName());

        return __list;
    }

    //UnityEngine回调
    void Awake()
    {
        // Claims the escape-key holder under this object's name; OnDestroy resets it to an empty
        // string.
        UIManager.s_EscapeHolderClassLock = base.name;
        // These anchors are placed by screen size before base.Awake runs.
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>()
        {
            transform.Find(@"gerenxinxi/rightBottom").GetComponent<UIAnchor>(),
            transform.Find(@"gerenxinxi/xuanzeshijie").GetComponent<UIAnchor>(),
            transform.Find(@"gerenxinxi/xingxikuang").GetComponent<UIAnchor>(),
            transform.Find(@"fanhui").GetComponent<UIAnchor>(),
        }, gameObject);

        //调用基类处理界面资源
        base.Awake();

        //经验条动画管理
        m_ProgressMax = transform.Find(@"gerenxinxi/xingxikuang/progress/progressbar1").GetComponent<UISprite>();
        // Left pivot makes SetSpriteWidth in initSelfData shorten the bar from the right, so its
        // left edge stays put.
        m_Progress = transform.Find(@"gerenxinxi/xingxikuang/progress/progressbar").GetComponent<UISprite>();
        m_Progress.pivot = UIWidget.Pivot.Left;
        m_LabExp = transform.Find(@"gerenxinxi/xingxikuang/progress/progress_lbl").GetComponent<UILabel>();

        // 逻辑运行
        // 人间信息
        //读取上阵英雄ID
        List<int> __teamID = HeroWrapper.GetHeroTeamID();

        // Sized to the full team count, so a slot whose hero lookup fails stays null while
        // m_ListOtherPlayerHeroInfo gets no entry; the two collections can differ in length.
        m_LineUps = new NTM_LineUp[__teamID.Count];
        // Fill base-class fields with the player's own pets, active star and hero-tag collections,
        // the same fields used when showing another player.
        m_Pets = PlayerData.Pets.ToArray();
        m_ActiveStar = PlayerData.ActiveStar;
        m_Tags = UI_HeroCollectMain.HeroTagCollectDic;
        m_TagStar = UI_HeroCollectMain.HeroTagCollectHeroStarsDic;

        for (int i = 0; i < __teamID.Count; i++)
        {
            // Each team hero ID becomes both a PELVATIA_OtherPlayerHeroInfo and an NTM_LineUp, the
            // shapes used for another player's data.
            PELVATIA_OtherPlayerHeroInfo __data = new PELVATIA_OtherPlayerHeroInfo();

            NTM_LineUp lineUp = new NTM_LineUp();
            __data.id = __teamID[i];
            lineUp.id = __teamID[i];

            Debug.Log("teamId[" + i + "]: " + __teamID[i]);

            NTM_Hero __hero = HeroWrapper.GetHeroByID(__teamID[i]);

            // Unknown hero: no info entry is added and m_LineUps[i] is left null.
            if (__hero == null)
            {
                continue;
            }

            // __data.Equipids is indexed by j, so it must already have at least as many entries as
            // __hero.Equipids; slots whose equipment lookup returns null keep their default value.
            for (int j = 0; j < __hero.Equipids.Length; j++)
            {
                if (EquipWrapper.GetPlayerEquipByIndex(__hero.Equipids[j]) == null)
                {
                    continue;
                }
                __data.Equipids[j] = EquipWrapper.GetPlayerEquipByIndex(__hero.Equipids[j]).id;
            }

            // Unlike the ID array above, Equips takes the lookup result as is, so an empty slot
            // holds null here.
            lineUp.Equips = new NTM_Equipment[__hero.Equipids.Length];

            for (int j = 0; j < __hero.Equipids.Length; j++)
            {
                lineUp.Equips[j] = EquipWrapper.GetPlayerEquipByIndex(__hero.Equipids[j]);
            }
            lineUp.SkillLevel = __hero.SkillLevel;
            lineUp.Badge = __hero.Badge;
            lineUp.level = __hero.level;
            lineUp.Rare = __hero.Rare;
            lineUp.Star = __hero.Star;
            lineUp.Food = __hero.Food;
            // Three outer slots whose inner arrays stay null; the single Badge value is copied
            // separately above.
            lineUp.Badges = new NTM_Badge[3][];

            m_ListOtherPlayerHeroInfo.Add(__data);
            // Stored at index i, so slot order matches the order of __teamID.
            m_LineUps[i] = lineUp;
        }

        // 动画：玩家人物镜头进入
        Town_Manager.SceneCtrl.ShowAll(true);

        m_RightBottomBlock = transform.Find(@"gerenxinxi/rightBottom").gameObject;


        // 逻辑运行
        // 人间信息
        // 玩家名字
        m_PlayerName = transform.Find(@"gerenxinxi/xingxikuang/shangbu/wanjiaming_wenzi").GetComponent<UILabel>();
        // ResizeFreely with a Left pivot lets the label grow to the right with the length of the
        // name.
        m_PlayerName.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_PlayerName.pivot = UIWidget.Pivot.Left;

        // 玩家称号
        m_PlayerTitle = transform.Find(@"gerenxinxi/xingxikuang/zhongbu/chenghao/chmz_wenzi").GetComponent<UILabel>();
        m_PlayerTitle.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_PlayerTitle.pivot = UIWidget.Pivot.Left;

        // 更换按钮
        // 更换名字按钮
        m_ChangeName = transform.Find(@"gerenxinxi/xingxikuang/shangbu/xiugainicheng/xiugainicheng").gameObject;
        // 更换头像按钮
        m_ChangeHead = transform.Find(@"gerenxinxi/xingxikuang/shangbu/shezhixingxiang/xiugainicheng").gameObject;
        // 更换称号按钮
        m_ChangeTitle = transform.Find(@"gerenxinxi/xingxikuang/zhongbu/chenghao/genghuan").gameObject;
        // The title-change caption and button are both hidden.
        transform.Find(@"gerenxinxi/xingxikuang/zhongbu/chenghao/genghuan_weizi").gameObject.SetActive(false);
        m_ChangeTitle.gameObject.SetActive(false);
        // 显示界面按钮
        m_ShowInfo = transform.Find(@"gerenxinxi/xuanzeshijie/btn_xuanzeshijie").gameObject;
        // 关闭界面按钮
        m_CloseInfo = transform.Find(@"gerenxinxi/xingxikuang/guanbi").gameObject;

        // 人名字
        m_PlayerTeamName = transform.Find(@"gerenxinxi/wjmzzy_wenzi").GetComponent<UILabel>();
        m_PlayerTeamName.overflowMethod = UILabel.Overflow.ResizeFreely;
        // Start position (150,260); the open handler moves it to (150,248), the close handler to
        // (-14,248), and returnBack's team branch puts it back at (150,260).
        m_PlayerTeamName.transform.localPosition = new Vector3(150f, 260f, 0f);
        // Saved so returnBack can restore the team-name label's original color.
        m_Color = m_PlayerTeamName.color;

        // 逻辑运行
        GameObject __closeBtn = transform.Find(@"gerenxinxi/xingxikuang/guanbi").gameObject;
        // Locals captured by the click handlers and callbacks below.
        GameObject __info = transform.Find(@"gerenxinxi/xingxikuang").gameObject;
        GameObject __vsBtn = transform.Find(@"gerenxinxi/xuanzeshijie/btn_xuanzeshijie").gameObject;
        GameObject __mainPlayer = Town_Manager.SceneCtrl.GetCharacter();
        GameObject __scene = Town_Manager.SceneCtrl.GetScene();

        // Hides the template button; createMainUICtrl clones it and activates each clone, so only
        // the clones show.
        transform.Find(@"gerenxinxi/rightBottom/youjian").gameObject.SetActive(false);

        // Builds the right-bottom function buttons from the table; see createMainUICtrl.
        createMainUICtrl();

        // 逻辑运行
        // 事件绑定//更换按钮
        UIEventListener.Get(transform.Find(@"gerenxinxi/xingxikuang/shangbu/xiugainicheng/xiugainicheng").gameObject).onClick = delegate(GameObject _obj)
        {
            // Loads the rename-confirm resources before initialising it; its completion callback
            // refreshes both name labels from PlayerData.NickName.
            StartCoroutine(UICommon.LoadUIRes(UI_ChangeNameConfirm.GetResName(), delegate()
            {
                UIManager.GetChangeNameConfirm().Init(UI_ChangeNameConfirm.PlayerNameInfoCategory.NickName,
                    delegate()
                    {
                        m_PlayerName.text = PlayerData.NickName;
                        m_PlayerTeamName.text = string.Format(GameData.GetLocalText(@"UI_MyPlayerInfo", @"Formation"), PlayerData.NickName);
                    }
                );
            }));
        };

        // 更换个人头像
        UIEventListener.Get(transform.Find(@"gerenxinxi/xingxikuang/shangbu/shezhixingxiang/xiugainicheng").gameObject).onClick = delegate(GameObject _obj)
        {
            // Loads the head picker's resources before opening it.
            StartCoroutine(UICommon.LoadUIRes(UI_PlayerHead.GetResName(), delegate()
            {
                UIManager.GetPlayerHead().Init(PlayerHeadOpenType.PlayerHead);
            }));
        };

        // 更换个人称号
        UIEventListener.Get(transform.Find(@"gerenxinxi/xingxikuang/zhongbu/chenghao/genghuan").gameObject).onClick = delegate(GameObject _obj)
        {
        };

        // 返回按钮
        UIEventListener.Get(transform.Find(@"fanhui/back").gameObject).onClick = delegate(GameObject _obj)
        {
            returnBack();
        };

        // Open handler, ignored until m_3DCamera exists. It puts the panel at x=-758 and slides it
        // to -353 over 0.25s, while the camera moves and rotates to a fixed team-view pose.
        UIEventListener.VoidDelegate UI_openClick = delegate(GameObject _obj)
        {
            if (m_3DCamera == null)
            {
                return;
            }

            // Reset off-screen before every tween, so the slide always starts from the same x.
            __info.transform.localPosition = new Vector3(-758, __info.transform.localPosition.y, 0);

            // 对战信息页被打开
            iAction.AddAction(__info, new ActionMoveTo(0.25f, new Vector3(-353, __info.transform.localPosition.y, 0)));
            __info.SetActive(true);
            m_RightBottomBlock.SetActive(true);
            // Hides the group holding the open button while the panel is shown; the close handler
            // shows it again.
            __vsBtn.transform.parent.gameObject.SetActive(false);

            // 摄像机移动到组队界面
            iAction.AddAction(m_3DCamera, new ActionMoveTo(0.25f, new Vector3(-53.64741f, 5.731392f, -8.277119f)));
            iAction.AddAction(m_3DCamera, new ActionRotateTo(0.25f, Quaternion.Euler(new Vector3(4.968f, 77.30797f, 0.9562f))));
            iAction.AddAction(m_PlayerTeamName.gameObject, new ActionMoveTo(0.25f, new Vector3(150f, 248f, 0f)));
        };

        // Close handler: the panel and strip hide at once with no slide-out, and the camera and
        // team-name label tween back to other fixed positions.
        UIEventListener.VoidDelegate UI_closeClick = delegate(GameObject _obj)
        {
            if (m_3DCamera == null)
            {
                return;
            }

            // 对战信息页被关闭
            __info.SetActive(false);
            m_RightBottomBlock.SetActive(false);
            __vsBtn.transform.parent.gameObject.SetActive(true);

            // 摄像机移动回来
            iAction.AddAction(m_3DCamera, new ActionMoveTo(0.25f, new Vector3(-40.34178f, 4.669661f, -8.819967f)));
            iAction.AddAction(m_3DCamera, new ActionRotateTo(0.25f, Quaternion.Euler(new Vector3(4.91455f, 80.15909f, 1.201753f))));
            iAction.AddAction(m_PlayerTeamName.gameObject, new ActionMoveTo(0.25f, new Vector3(-14f, 248f, 0f)));
        };

        // 事件绑定//按键
        // 打开对战信息页
        UIEventListener.Get(__vsBtn).onClick = UI_openClick;

        // 关闭对战信息页
        UIEventListener.Get(__closeBtn).onClick = UI_closeClick;

        // 隐藏小人的对战信息
        __vsBtn.transform.parent.gameObject.SetActive(false);
        // Everything stays hidden until the hero models exist; m_CreateHeroCallback shows these
        // three again.
        transform.Find(@"fanhui").gameObject.SetActive(false);
        transform.Find(@"gerenxinxi").gameObject.SetActive(false);
        transform.Find(@"uibgParent").gameObject.SetActive(false);

        // createHeroModel calls this after the team models are created on its own path, where
        // m_IsMoveCam is false.
        m_CreateHeroCallback = delegate()
        {
            transform.Find(@"fanhui").gameObject.SetActive(true);
            transform.Find(@"gerenxinxi").gameObject.SetActive(true);
            transform.Find(@"uibgParent").gameObject.SetActive(true);
        };

        // Hides the panel, strip and open-button group; unlike the close handler it leaves the
        // camera where it is.
        m_ChooseHeroCallback = delegate()
        {
            __info.SetActive(false);
            m_RightBottomBlock.SetActive(false);
            __vsBtn.transform.parent.gameObject.SetActive(false);
        };
    }

    /// <summary>
    /// Looks up the VIP label on each call, stores it and the level in base fields, and sets the
    /// level display through NGuiHelper.SetVipNum.
    /// </summary>
    void setVipPic(int lv)
    {
        m_LblVipLv = transform.Find(@"gerenxinxi/xingxikuang/shangbu/vip/vip_lbl").gameObject.GetComponent<UILabel>();

        m_LblVipLv.pivot = UIWidget.Pivot.Left;
        m_LblVipLv.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_VipLv = lv;

        NGuiHelper.SetVipNum(m_LblVipLv, m_VipLv);
    }

    // Use this for initialization
    void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Back action, used by the back button and the escape callback; first hides the hero-info
    /// object and restores the team-name label's gradient and saved color.
    /// </summary>
    void returnBack()
    {
        m_ObjHeroInfo.SetActive(false);
        m_PlayerTeamName.applyGradient = true;
        m_PlayerTeamName.color = m_Color;

        GameObject __info = transform.Find(@"gerenxinxi/xingxikuang").gameObject;
        GameObject __scene = Town_Manager.SceneCtrl.GetScene();

        // 发起者
        if (m_State == (int)UI_PlayerInfo.StateIndex.MyPlayerInfo)
        {
            // 应该回到城堡内
            if (PlayerData.GetFlagValue(34) == false && UI_ShoppingGuide.IsShoppingGuideOpen() == true)
            {
                // In MyPlayerInfo state, when flag 34 is false and the shopping guide is open,
                // this loads its resources and then clears the UI stack, destroys this screen,
                // shows the main UI and opens the guide; otherwise the base returnBack handles
                // leaving.
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ShoppingGuide.GetResName(), 
                delegate()
                {
                    UIManager.ClearUIStack();
                    UIManager.DestroyMyPlayerInfo();
                    UIManager.ShowMainUI(true, null);
                    UIManager.GetShoppingGuide();
                }));
            }
            else
            {
                base.returnBack();
            }
        }
        // 追随
        else if (m_State == (int)UI_PlayerInfo.StateIndex.TeamPlayerInfo)
        {
            // TeamPlayerInfo branch: returns from the team view to the player's own view,
            // resetting the label text and hiding the formation and equipment views.
            m_PlayerTeamName.text = string.Format(GameData.GetLocalText(@"UI_MyPlayerInfo", @"Formation"), PlayerData.NickName);
            m_PlayerTeamName.gameObject.SetActive(false);

            // 组队信息关闭
            m_Formation.transform.Find(@"zhengxiing").gameObject.SetActive(false);
            m_HeroEquip.gameObject.SetActive(false);
            m_HeroEquip.setEquipShow(false);

            // 对战人物信息页被返回至中央
            Vector3 __localPos = __info.transform.localPosition;
            // The current position is kept in __localPos, the panel jumps to x=-758, and it tweens
            // back to the kept position over 0.2s below.
            __info.transform.localPosition = new Vector3(-758, __info.transform.localPosition.y, 0);
            __info.SetActive(true);
            m_RightBottomBlock.SetActive(true);
            __scene.transform.Find(@"SceneStaticRoot/yingdi_01").gameObject.SetActive(true);


            // State is switched back first, so a second back press takes the MyPlayerInfo branch.
            m_State = (int)UI_PlayerInfo.StateIndex.MyPlayerInfo;
            CloseArrow();

            // The camera returns to m_CamOriginalPos over 0.5s, and the team-name label reappears
            // at its start position only when that move finishes.
            iAction.AddAction(m_3DCamera, new ActionSequence(
                new ActionMoveTo(0.5f, m_CamOriginalPos),
                new ActionCallback(delegate()
                {
                    // 回到原来的位置
                    m_PlayerTeamName.transform.localPosition = new Vector3(150f, 260f, 0f);
                    m_PlayerTeamName.gameObject.SetActive(true);
                })
            ));
            iAction.AddAction(m_3DCamera, new ActionRotateTo(0.5f, m_CamOriginalRot));

            iAction.AddAction(__info, new ActionMoveTo(0.2f, __localPos));

            Town_Manager.SceneCtrl.ShowTeamMember(true);
        }

        // Runs after either branch. On the shopping-guide path this happens at once, before the
        // deferred destroy.
        UIManager.SetDepth(transform.Find(@"tubiao_you").gameObject);
        UIManager.SetDepth(transform.Find(@"tubiao_zuo").gameObject);
        UIManager.SetDepth(m_HeroEquip.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        // The escape callback is set again every frame, and the diamond label is reformatted from
        // PlayerData.Diamond every frame, so changes show without an explicit refresh.
        base.Update();

        // 判断手机返回键
        UIManager.SetEscapeCallback<UI_MyPlayerInfo>(delegate()
            {
                returnBack();
            }
        );

        // 更新资成显示
        transform.Find(@"gerenxinxi/xingxikuang/xiabu/zuanshi_weizi").GetComponent<UILabel>().text
            = string.Format(GameData.GetLocalText(@"UI_MyPlayerInfo", @"Diamond"), PlayerData.Diamond.ToString());
    }

    void OnDestroy()
    {
        base.OnDestroy();

        // Undoes Awake's escape lock, removes this screen from the UIManager registry and releases
        // the resources listed by GetResName.
        UIManager.s_EscapeHolderClassLock = string.Empty;
        UIManager.RemoveDict<UI_MyPlayerInfo>();

        UICommon.ReleaseAssetFromDict(GetResName());
    }

    /// <summary>
    /// Builds one cloned button per visible table row whose Parent is 5, laid out left of or right
    /// of the template by a fixed step.
    /// </summary>
    private void createMainUICtrl()
    {
        NGuiHelper.NGuiRebindFont(transform.Find(@"gerenxinxi/rightBottom"), @"Fonts/FZYHJT");
        transform.Find(@"gerenxinxi/rightBottom/youjian/btnbg").GetComponent<UISprite>().pivot = UIWidget.Pivot.Right;

        //创建是否显示控件

        int __playerLevel = PlayerData.GetPlayerLv();

        // Each row gets showType 2 when its open condition holds, 1 when only its show condition
        // holds, and 0 otherwise; rows left at 0 are skipped.
        List<tbl_MainUIControl> __mainUIControl = GameDataBase.GetData<tbl_MainUIControl>();
        List<DynamicUIControl> __dynamicUIControl = new List<DynamicUIControl>();

        for (int i = 0; i < __mainUIControl.Count; i++)
        {
            int __showType = 0;

            // Row 37 is skipped while UI_Recharge.s_ShowFlag is 1; rows 40 and 41 are always
            // skipped.
            if (UI_Recharge.s_ShowFlag == 1 && __mainUIControl[i].ID == 37)
            {
                continue;
            }

            if (__mainUIControl[i].ID == 40)
            {
                continue;
            }

            if (__mainUIControl[i].ID == 41)
            {
                continue;
            }

            //工会提醒
            if (__mainUIControl[i].ID == 42)
            {
                // Rows 42 and 44 are always set to 2 and bypass OpenType.
                __showType = 2;
            }
            else if (__mainUIControl[i].ID == 44)
            {
                __showType = 2;
            }
            else
            {
                switch (__mainUIControl[i].OpenType)
                {
                    // 1类型  玩家等级 
                    case 0:
                        // OpenType 0 compares player level, e.g. OpenParam 20 and ShowParam 10:
                        // level 25 gives 2, level 15 gives 1, and level 5 gives 0, so the row is
                        // skipped.
                        if (__playerLevel >= __mainUIControl[i].OpenParam)
                        {
                            __showType = 2;
                        }
                        else if (__playerLevel >= __mainUIControl[i].ShowParam)
                        {
                            __showType = 1;
                        }
                        break;

                    // 2类型  做到第几章任务(不包括)
                    case 1:
                        // OpenType 1 passes when the main quest ID is past the parameter, or equal
                        // to it and Finished; e.g. with OpenParam 100, quest 100 still in progress
                        // does not give 2.
                        if (QuestWrapper.MainQuestID > __mainUIControl[i].OpenParam
                            || (QuestWrapper.MainQuestID == __mainUIControl[i].OpenParam && QuestWrapper.MainQuestState == QuestState.Finished))
                        {
                            __showType = 2;
                        }
                        else if (QuestWrapper.MainQuestID > __mainUIControl[i].ShowParam
                          || (QuestWrapper.MainQuestID == __mainUIControl[i].ShowParam && QuestWrapper.MainQuestState == QuestState.Finished))
                        {
                            __showType = 1;
                        }
                        break;

                    // 3类型  红点提醒
                    case 2:
                        // OpenType 2 gives only 2 or 0, depending on the red-point check; any
                        // other OpenType leaves 0 and the row is dropped.
                        if (UIPoint.CheckRedPoint(__mainUIControl[i].OpenParam))
                        {
                            __showType = 2;
                        }
                        break;
                }
            }
            if (__showType == 0)
            {
                continue;
            }
            DynamicUIControl __DUC = new DynamicUIControl();
            __DUC.mainUIControl = __mainUIControl[i];
            __DUC.showType = __showType;

            // Only Parent 5 rows become buttons; this method treats showType 1 and 2 alike.
            int __parent = __mainUIControl[i].Parent;
            // 右下角
            if (__parent == 5)
            {
                __dynamicUIControl.Add(__DUC);
            }
        }

        // Sorted before layout, so list index i after sorting sets each button's x offset.
        __dynamicUIControl.Sort(DynamicUIControl.SorDynamicUIControl);

        // 逻辑运行
        for (int i = 0; i < __dynamicUIControl.Count; i++)
        {
            // The step is the x distance from the template to the haiyou_pos marker; e.g. template
            // x=0 and marker x=-120 place buttons at 0, -120, -240.
            float __disX = (transform.Find(@"gerenxinxi/rightBottom/haiyou_pos").localPosition
                - transform.Find(@"gerenxinxi/rightBottom/youjian").localPosition).x;

            GameObject __btn = UnityEngine.Object.Instantiate(transform.Find(@"gerenxinxi/rightBottom/youjian").gameObject);

            // Named with the table ID so btnClick can parse it back.
            __btn.name = __dynamicUIControl[i].mainUIControl.ID.ToString();

            // Setting transform.parent keeps world scale, so localScale is reset to 1 afterwards.
            __btn.transform.parent = transform.Find(@"gerenxinxi/rightBottom");
            __btn.transform.localScale = new Vector3(1f, 1f, 1f);
            __btn.transform.localPosition = transform.Find(@"gerenxinxi/rightBottom/youjian").localPosition
                + new Vector3(__disX * i, 0f, 0f);

            m_BottomBtnList.Add(__btn);

            // The icon comes from the Main_UI_Icon atlas, which must already be in the asset
            // dictionary; sprite and normalSprite both get SprName, so the normal state keeps the
            // same icon.
            __btn.transform.Find(@"youjian").GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().atlas = UICommon.GetAssetFromDict("Icons/Common/Main_UI_Icon").GetComponent<UIAtlas>();
            __btn.transform.Find(@"youjian").GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().spriteName = __dynamicUIControl[i].mainUIControl.SprName;
            __btn.transform.Find(@"youjian").GetComponent<UIButton>().normalSprite = __dynamicUIControl[i].mainUIControl.SprName;
            __btn.transform.Find(@"youjian_weizi").GetComponent<UILabel>().text = __dynamicUIControl[i].mainUIControl.Name;

            __btn.SetActive(true);

            // All clones share one handler, which tells them apart by name.
            UIEventListener.Get(__btn.transform.Find(@"youjian").gameObject).onClick = btnClick;
        }
    }

    /// <summary>
    /// Finds the clone whose youjian child was clicked, turns its name back into a table ID, and
    /// dispatches that row's FuncName; it stops at the first match.
    /// </summary>
    private void btnClick(GameObject obj)
    {
        for (int i = 0; i < m_BottomBtnList.Count; i++)
        {
            if (obj == m_BottomBtnList[i].transform.Find(@"youjian").gameObject)
            {
                // Names come from ID.ToString in createMainUICtrl, so int.Parse gets the row ID
                // back.
                tbl_MainUIControl __tbl = GameData.GetMainUIControlByID(int.Parse(m_BottomBtnList[i].name));
                if (__tbl != null)
                {
                    gotoFunc(__tbl.FuncName, __tbl.FuncParam);
                }

                break;
            }
        }
    }

    /// <summary>
    /// Maps a table function name to an action; an empty name or the literal "null" does nothing,
    /// and names not listed fall through with no effect.
    /// </summary>
    private void gotoFunc(string funcName, int funcParam)
    {
        if (funcName == string.Empty || funcName == "null")
        {
            return;
        }

        switch (funcName)
        {
            // 邮箱
            case "UI_MailBox":
                // Opens the mail UI from the main-UI entry with an empty completion callback.
                UI_MailBox.GoMailUI(GoMailBoxUIType.MainUI, delegate()
                {

                });
                break;
            //好友
            case "UI_Friend":
                UI_Friend.GoFriendUI(delegate()
                {
                    // After the friend UI opens, this screen is destroyed and recorded through
                    // AddLastUI.
                    UIManager.DestroyMyPlayerInfo();
                    UIManager.AddLastUI<UI_MyPlayerInfo>();
                }, null);
                break;
            // 公告
            case "UI_Notice":
                // Each of these screens loads its resources first and is only fetched from
                // UIManager inside the load callback.
                StartCoroutine(UICommon.LoadUIRes(UI_Notice.GetResName(), delegate()
                {
                    UIManager.GetNotice().InitData();
                }));
                break;
            // 设置界面
            case "UI_GameSetting":
                StartCoroutine(UICommon.LoadUIRes(UI_GameSetting.GetResName(), delegate()
                {
                    NGuiHelper.NGuiPopup(UIManager.GetGameSetting().gameObject);
                }));
                break;
            // 搜索界面
            case "UI_SearchId":
                StartCoroutine(UICommon.LoadUIRes(UI_SearchId.GetResName(), delegate()
                {
                    UIManager.GetSearchId().InitGift();
                }));
                break;
            // 成就
            case "null@achievement":
                {
                    // Names with the "null@" prefix call platform services directly instead of
                    // opening a UI screen.
                    Debug.Log("null@achievement");
                    GoogleWrapper.ShowAchievement();
                    break;
                }
            // 排行榜
            case "null@leaderboards":
                {
                    Debug.Log("null@leaderboards");
                    GoogleWrapper.ShowLeaderboards(string.Empty);
                    break;
                }
            // 客服
            case "null@clientService":
                {
                    Debug.Log("null@clientService");
                    // Passes player ID, session and server ID, all as strings.
                    SDKScript.ClientService(PlayerData.PID.ToString(), PlayerData.Session, UI_GameServer.s_ServerID.ToString());
                    break;
                }
            // 官方论坛
            case "null@forum":
                {
                    Debug.Log("null@forum");
                    GameInfo.OpenUrl(GameConfig.urlCafe);
                    break;
                }
        }
    }

    /// <summary>
    /// Fills the panel from live player data, then builds the 3D team view through CreateCamera and
    /// runs m_InitCallback last.
    /// </summary>
    protected override void initSelfData()
    {
        // 动画：设置自己的经验条
        if (PlayerData.GetPlayerLv() >= PlayerData.Lv_Max)
        {
            // At max level the full bar and max text show; otherwise width = min(1, exp/needed) *
            // current width, e.g. exp 300, needed 1200, width 200 gives 50.
            m_ProgressMax.gameObject.SetActive(true);
            m_LabExp.text = GameData.GetLocalText(@"UI_HeroList", @"lvMax");
        }
        else
        {
            int __lvExp = HeroWrapper.GetHeroLevelExp(HeroWrapper.Player.id, HeroWrapper.Player.level);

            m_ProgressMax.gameObject.SetActive(false);
            // The float cast avoids integer division, which would make 300/1200 zero.
            NGuiHelper.SetSpriteWidth(m_Progress, Mathf.Min(1.0f, HeroWrapper.Player.exp / (float)__lvExp) * (float)m_Progress.width, m_Progress.height);
            m_LabExp.text = string.Format(GameData.GetLocalText(@"UI_Hero", @"exp"), HeroWrapper.Player.exp, __lvExp);
        }

        #region 玩家姓名头像选择称号修改 逻辑运算
        m_PlayerName.text = PlayerData.NickName;

        // Title and its icon appear only when the Expedition system is open; the rob title is
        // chosen by PlayerData.Exploit.
        if (GameData.GetSystemIsOpen<UI_Expedition>())
        {
            tbl_RobTitle __robTitle = GameData.GetRobTitleByHonor(PlayerData.Exploit);

            m_PlayerTitle.text = __robTitle.Title;

            NGuiHelper.ChangeIconByLookID(
                transform.Find(@"gerenxinxi/xingxikuang/zhongbu/chenghao/chenghao_icon").GetComponent<UISprite>(),
                __robTitle.LookID);
        }
        else 
        {
            m_PlayerTitle.gameObject.SetActive(false);
            transform.Find(@"gerenxinxi/xingxikuang/zhongbu/chenghao/chenghao_icon").gameObject.SetActive(false);
        }

        // Own nickname as target name, plus a two-color gradient on the team-name label, which
        // returnBack turns back on.
        m_TargetName = PlayerData.NickName;
        m_PlayerTeamName.text = string.Format(GameData.GetLocalText("UI_MyPlayerInfo", "Formation"), PlayerData.NickName);
        m_PlayerTeamName.applyGradient = true;
        m_PlayerTeamName.gradientTop = new Color(1f, 252f / 255f, 122f / 255f, 1f);
        m_PlayerTeamName.gradientBottom = new Color(1f, 181f / 255f, 12f / 255f, 1f);

        transform.Find(@"gerenxinxi/xingxikuang/shangbu/dengji").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        // Level is read from the hero at index 1, the same value passed to CreateCamera below.
        transform.Find(@"gerenxinxi/xingxikuang/shangbu/dengji").GetComponent<UILabel>().text
            = string.Format(GameData.GetLocalText(@"UI_MyPlayerInfo", @"LV"), HeroWrapper.GetHeroByIndex(1).level);
        transform.Find(@"gerenxinxi/xingxikuang/shangbu/dengji").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;

        transform.Find(@"gerenxinxi/xingxikuang/shangbu/zhanghaiID").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        transform.Find(@"gerenxinxi/xingxikuang/shangbu/zhanghaiID").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText(@"UI_MyPlayerInfo", @"PlayerID"), PlayerData.PID);
        transform.Find(@"gerenxinxi/xingxikuang/shangbu/zhanghaiID").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;

        // 左上角信息赋值
        setVipPic(PlayerData.VipLevel);

        transform.Find(@"gerenxinxi/xingxikuang/zhongbu/gonghui/gonghuiming_weizi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        transform.Find(@"gerenxinxi/xingxikuang/zhongbu/gonghui/gonghuiming_weizi").GetComponent<UILabel>().text = PlayerData.GuildInfo.GuildName;
        transform.Find(@"gerenxinxi/xingxikuang/zhongbu/gonghui/gonghuiming_weizi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;

        GameObject __gonghuiicon = transform.Find(@"gerenxinxi/xingxikuang/zhongbu/gonghui/gonghui_icon").gameObject;
        // The guild icon is set only when GuildIcon is non-null; the guild name label is set
        // regardless.
        if (PlayerData.GuildInfo.GuildIcon != null)
        {
            NGuiHelper.SetGuildIcon(__gonghuiicon, PlayerData.GuildInfo.GuildIcon);
        }

        transform.Find(@"gerenxinxi/xingxikuang/xiabu/tili_weizi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        transform.Find(@"gerenxinxi/xingxikuang/xiabu/tili_weizi").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText(@"UI_MyPlayerInfo", @"Power"), PlayerData.PvEPower.ToString());
        transform.Find(@"gerenxinxi/xingxikuang/xiabu/tili_weizi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;

        transform.Find(@"gerenxinxi/xingxikuang/xiabu/jinbi_weizii").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        transform.Find(@"gerenxinxi/xingxikuang/xiabu/jinbi_weizii").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText(@"UI_MyPlayerInfo", @"Gold"),
            PlayerData.Coin.ToString());
        transform.Find(@"gerenxinxi/xingxikuang/xiabu/jinbi_weizii").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;

        transform.Find(@"gerenxinxi/xingxikuang/xiabu/zuanshi_weizi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        transform.Find(@"gerenxinxi/xingxikuang/xiabu/zuanshi_weizi").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_MyPlayerInfo", "Diamond"), PlayerData.Diamond.ToString());
        transform.Find(@"gerenxinxi/xingxikuang/xiabu/zuanshi_weizi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;

        // icon 赋值
        NGuiHelper.ChangeIconByID(
            transform.Find(@"gerenxinxi/xingxikuang/shangbu/touxiang/touxiang_icon").GetComponent<UISprite>(),
            HeroWrapper.GetHeroByID(PlayerData.Icon).id);

        // The head icon and frame both come from the hero whose ID is PlayerData.Icon.
        NGuiHelper.ChangeHeroSmallFrameByRare(
            transform.Find(@"gerenxinxi/xingxikuang/shangbu/touxiang/youxiangkuang_icon").GetComponent<UISprite>(),
            HeroWrapper.GetHeroByID(PlayerData.Icon).Rare);
        #endregion

        // 需要针对自己生成3D模型
        CreateCamera(
            HeroWrapper.GetTeamHeroInfoOnlyWithEquip(),
            HeroWrapper.GetHeroByIndex(HeroWrapper.GetTeamLeader()).id,
            PlayerInfoType.MyPlayerInfo,
            HeroWrapper.GetHeroByIndex(1).level,
            HeroWrapper.GetTeamCombatPower(false),
            HeroWrapper.GetTeamPetCampInfo()
         );

        // Runs after CreateCamera, so the callback sees a fully filled panel.
        if (null != m_InitCallback)
        {
            m_InitCallback();
        }
    }

    /// <summary>
    /// Sends a rename request. Only when both the transport result and the reply's rt are Success
    /// does it update PlayerData, the name labels and the diamond label, which uses the count of
    /// item 50003; any failure changes nothing.
    /// </summary>
    public void SetNickName(string nickName)
    {
        HttpCmd __cmd = HttpCmd.CmdChangeNickName(nickName);

        StartCoroutine(HttpBase.SendMsg(__cmd,

            delegate(HttpResult __ret, string __strJson)
            {
                Debug.Log("strJson: " + __strJson);
                if (HttpResult.Success == __ret)
                {
                    PELVATIA_Common __common = GameJson.ToObject<PELVATIA_Common>(__strJson);

                    if (__common.rt == (int)HttpResult.Success)
                    {
                        PlayerData.NickName = nickName;
                        m_PlayerName.text = nickName;
                        m_PlayerTeamName.text = string.Format(GameData.GetLocalText(@"UI_MyPlayerInfo", @"Formation"), PlayerData.NickName);

                        transform.Find(@"gerenxinxi/xingxikuang/xiabu/zuanshi_weizi").GetComponent<UILabel>().text =
                            string.Format(GameData.GetLocalText(@"UI_MyPlayerInfo", @"Diamond"), ItemWrapper.GetItemCount(50003).ToString());
                    }
                }
            }
        ));
    }

    /// <summary>
    /// Like SetNickName, but on success only the title label changes; PlayerData is not touched.
    /// </summary>
    public void SetTitle(string title)
    {
        HttpCmd __cmd = HttpCmd.CmdChangeTitle(title);

        StartCoroutine(HttpBase.SendMsg(__cmd,

            delegate(HttpResult __ret, string __strJson)
            {
                Debug.Log("strJson: " + __strJson);
                if (HttpResult.Success == __ret)
                {
                    PELVATIA_Common __common = GameJson.ToObject<PELVATIA_Common>(__strJson);

                    if (__common.rt == (int)HttpResult.Success)
                    {
                        m_PlayerTitle.text = title;
                    }
                }
            }
        ));
    }

    //时分秒text  时分秒显示格式 （ 时小于10，显示0X）
    private string FormatTime(long longTime)
    {
        // Splits milliseconds into hours, minutes and seconds, e.g. 3723000 gives 1, 2, 3 and
        // returns "01:02:03"; hours do not wrap, so 90000000 gives "25:00:00".
        long __hourLong = longTime / (3600 * 1000);
        long __minuteLong = (longTime % (3600 * 1000)) / (60 * 1000);
        long __secondlong = (longTime % (60 * 1000)) / 1000;

        string __hourStr = __hourLong.ToString();
        string __minuteStr = __minuteLong.ToString();
        string __secondStr = __secondlong.ToString();

        // Each part under 10 gets a leading zero, so it shows as two digits.
        if (__hourLong < 10)
        {
            __hourStr = "0" + __hourLong;
        }

        if (__minuteLong < 10)
        {
            __minuteStr = "0" + __minuteLong;
        }

        if (__secondlong < 10)
        {
            __secondStr = "0" + __secondlong;
        }

        return __hourStr + ":" + __minuteStr + ":" + __secondStr;
    }

    /// <summary>
    /// With m_IsMoveCam true (the default) the base class builds the models; otherwise the team and
    /// pets are created in the town scene and the UI callbacks run here.
    /// </summary>
    protected override void createHeroModel(
        List<PELVATIA_OtherPlayerHeroInfo> heroIdList,
        List<PELVATIA_OtherPlayerPetInfo> petInfo = null)
    {
        if (m_IsMoveCam)
        {
            base.createHeroModel(heroIdList, petInfo);
            return;
        }

        Town_Manager.SceneCtrl.CreateTeamMember(heroIdList);
        Town_Manager.SceneCtrl.CreateTeamPet(petInfo);

        // Camera
        GameObject __cameraObj = Town_Manager.SceneCtrl.GetMainCamera();
        // The 3D camera's local pose and FOV are saved, the camera is moved briefly, and then the
        // pose is restored below, so it ends where it started.
        Vector3 __camOriginalPos = m_3DCamera.transform.localPosition;
        Quaternion __camOriginalRot = m_3DCamera.transform.localRotation;
        float __originalFOV = m_3DCamera.GetComponent<Camera>().fieldOfView;

        // 人名头像
        Vector3 __tempPos = __cameraObj.transform.localPosition + new Vector3(0f, 5f, 0f);
        m_3DCamera.transform.position = __tempPos;
        Quaternion __tempRot = UICommon.SetCameraFocusPoint(m_3DCamera.GetComponent<Camera>(), Town_Manager.SceneCtrl.GetScene().transform.Find(@"Home").position);

        // 看着主镜头移动
        m_3DCamera.transform.position = __cameraObj.transform.position;
        m_3DCamera.transform.rotation = __cameraObj.transform.rotation;
        m_3DCamera.GetComponent<Camera>().fieldOfView = __cameraObj.GetComponent<Camera>().fieldOfView;
        // The main town camera and the player-name objects are turned off while this screen shows.
        __cameraObj.SetActive(false);
        Town_Manager.SceneCtrl.GetPlayerNames().SetActive(false);

        // 动画：移动相机
        speed = 100f;
        float moveCameraTime = Mathf.Sqrt(Vector3.Distance(m_3DCamera.transform.localPosition, __camOriginalPos) / speed);
        Debug.Log("time: " + moveCameraTime.ToString());
        moveCameraTime = 0.0f;

        // Restores the pose and FOV saved above.
        m_3DCamera.transform.localPosition = __camOriginalPos;
        m_3DCamera.transform.localRotation = __camOriginalRot;
        m_3DCamera.GetComponent<Camera>().fov = __originalFOV;

        // Callbacks run in order: create-hero (shows the hidden panels), move-camera, then
        // create-formation.
        if (null != m_CreateHeroCallback)
        {
            m_CreateHeroCallback();
        }

        if (null != m_MoveCamera1Callback)
        {
            m_MoveCamera1Callback();
        }

        if (null != m_CreateFormationCallback)
        {
            m_CreateFormationCallback();
        }

        // 不是追踪的-小队成员的显隐性
        Town_Manager.SceneCtrl.GetCharacter().SetActive(false);
    }

    /// <summary>
    /// 设置相机是否移动
    /// </summary>
    /// <param name="isMove"></param>
    public void SetIsMoveCam(bool isMove)
    {
        // Read by createHeroModel, so it must be set before that call to take effect.
        m_IsMoveCam = isMove;
    }
}
