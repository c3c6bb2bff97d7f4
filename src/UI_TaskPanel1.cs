/*
 * Runs the first NPC talk panel in town, which shows the NPC's portrait, name, a random line and
 * up to two buttons. Awake finds the child widgets and routes all four clickable objects to
 * BtnClick, and Start then reads the main quest and the current NPC to choose the quest icon and
 * button text. A click rerolls the line, ends the talk, or moves on. For the main quest's current
 * NPC it moves to a story, the second dialogue panel or the third task panel; for any other NPC it
 * opens that NPC type's feature panel and then closes the main UI and this panel. Update strips
 * any town NPC dialog and re-registers the escape handler every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 任务NPC对话界面一
/// </summary>
public class UI_TaskPanel1 : MonoBehaviour {

    /// <summary>
    /// Holds the NPC's spoken line; InitData fills it and GenRandomWord replaces it when the
    /// background is clicked.
    /// </summary>
    private UILabel m_uiLabelWords;
    private UILabel m_uiLabelQuestName;
    private UILabel m_uiLabelCancel;
    private UISprite m_uiSprArrow;
    /// <summary>头像</summary>
    private UISprite m_uiSprIcon;
    /// <summary>
    /// Near-transparent background created in InitCtrl; clicking it rerolls the spoken line rather
    /// than closing the panel.
    /// </summary>
    private GameObject m_ObjBg;
    /// <summary>取消按钮</summary>
    private GameObject m_BtnCancel;
    /// <summary>返回按钮</summary>
    private GameObject m_BtnBack;
    /// <summary>任务相关按钮</summary>
    private GameObject m_BtnQuest;
    /// <summary>接受任务</summary>
    private GameObject m_SprQuestAccept;
    /// <summary>任务未完成</summary>
    private GameObject m_SprQuestGray;
    /// <summary>提交任务</summary>
    private GameObject m_SprQuestSubmit;
    /// <summary>
    /// Icon on the quest button for function NPCs; InitData hides it when the NPC's resource has
    /// the literal "null" as its first Function_2D entry.
    /// </summary>
    private UISprite m_SprBtnIcon;
    /// <summary>npcName</summary>
    private UILabel m_NpcName;
    /// <summary>当前NPCInfo</summary>
    private tbl_NpcInfo m_NpcInfo;
    /// <summary>
    /// Captured once in InitData and reused by BtnClick and NextPanel, so both work on the quest
    /// that was main when the panel started.
    /// </summary>
    private int m_MainQuestID;

    private static LoadAssetBundle_Callback loadCallback;
    /// <summary>
    /// 按钮或标签特效
    /// </summary>
    public static void StartBtnAnim(List<GameObject> labels, List<GameObject> btns) {
        GameObject label;
        for (int i = 0; i < labels.Count; ++i) {
            label = labels[i];
            // Pulses each label horizontally: width to 1.05 over 0.5 s, to 0.95 over 0.833 s, back
            // to 1 over 0.333 s, so one loop lasts about 1.67 s and repeats forever.
            iAction.AddAction(label, new ActionForever(new ActionSequence(new ActionScaleTo(0.5f, new Vector3(1.05f, 1, 1)), new ActionScaleTo(0.8333333f, new Vector3(0.95f, 1, 1)), new ActionScaleTo(0.33333334f, new Vector3(1, 1, 1)))));
        }
        GameObject btn ;
        for (int i = 0; i < btns.Count; ++i) {
            btn = btns[i];
            // Each button gets two forever actions running side by side: a wobble to 357° (-3°),
            // then 3°, then 0°, and below it a uniform scale pulse with the same timings, so
            // rotation and scale stay in step.
            iAction.AddAction(btn, new ActionForever(new ActionSequence(new ActionRotateTo(0.5f, new Vector3(0, 0, 357)), new ActionRotateTo(0.8333333f, new Vector3(0, 0, 3)), new ActionRotateTo(0.33333334f, new Vector3(0, 0, 0)))));
            iAction.AddAction(btn, new ActionForever(new ActionSequence(new ActionScaleTo(0.5f, new Vector3(1.1f, 1.1f, 1.1f)), new ActionScaleTo(0.8333333f, new Vector3(0.95f, 0.95f, 0.95f)), new ActionScaleTo(0.33333334f, new Vector3(1, 1, 1)))));
        }
    }
    /// <summary>返回资源名字</summary>
    public static List<string> GetResName() {
        // The same list is released in OnDestroy, and other panels pass their own lists to
        // UICommon.LoadUIRes before opening, as NextPanel does for panels 2 and 3.
        return new List<string> {
            "Task/UI_TaskPanel1"
            };
    }
    /// <summary>
    /// On teardown, this panel's entry is dropped from the UI dictionary and its asset bundle is
    /// released.
    /// </summary>
    private void OnDestroy() {
        UIManager.RemoveDict<UI_TaskPanel1>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
    /// <summary>
    /// Awake runs before Start, so every widget reference exists before InitData sets text and
    /// visibility.
    /// </summary>
    private void Awake() {
        InitCtrl();
    }
    // Use this for initialization
    private void Start() {
        InitData();
    }
    /// <summary>
    /// 隐藏所有任务图标
    /// </summary>
    private void HideAllSpriteIcon() {
        // Called after InitCtrl looks up the widgets and again before a quest state is shown, so
        // at most one state icon stays visible.
        m_SprQuestAccept.SetActive(false);
        m_SprQuestGray.SetActive(false);
        m_SprQuestSubmit.SetActive(false);
        m_SprBtnIcon.gameObject.SetActive(false);
    }
    private void InitCtrl() {
        // Keeps the button group and the back button anchored to screen edges.
        UICommon.SetAnchorPosByScreen(new List<UIAnchor> { transform.Find("group1_button").GetComponent<UIAnchor>(), transform.Find("back").GetComponent<UIAnchor>() }, gameObject);
        m_uiLabelWords = transform.Find("group3/words").GetComponent<UILabel>();
        // With a left pivot and ResizeHeight, long lines grow downward and do not spill sideways;
        // the label is then moved 13 units to the right.
        m_uiLabelWords.pivot = UIWidget.Pivot.Left;
        m_uiLabelWords.overflowMethod = UILabel.Overflow.ResizeHeight;
        m_uiLabelWords.gameObject.transform.localPosition += new Vector3(13, 0, 0);
        m_uiLabelQuestName = transform.Find("group1_button/wenzikuang1").GetComponent<UILabel>();
        m_uiLabelQuestName.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_uiLabelCancel = transform.Find("group1_button/wenzikuang2").GetComponent<UILabel>();
        m_uiLabelCancel.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_uiSprArrow = transform.Find("group3/jiantou").GetComponent<UISprite>();
        m_uiSprArrow.gameObject.SetActive(false);
        m_uiSprIcon = transform.Find("group3/touxiang").GetComponent<UISprite>();
        UILabel lb = transform.Find("back/back_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(lb, 2, Color.black, "FZHTJW");
        m_BtnQuest = transform.Find("group1_button/anniu_di").gameObject;
        m_BtnCancel = transform.Find("group1_button/jieshurenwu").gameObject;
        m_BtnBack = transform.Find("back/back_btn").gameObject;
        m_SprQuestAccept = transform.Find("group1_button/wanchengrenwu_button/jieshourenwu").gameObject;
        m_SprQuestGray = transform.Find("group1_button/wanchengrenwu_button/jixurenwu").gameObject;
        m_SprQuestSubmit = transform.Find("group1_button/wanchengrenwu_button/wanchengrenwu").gameObject;
        m_SprBtnIcon = transform.Find("group1_button/wanchengrenwu_button/icon").GetComponent<UISprite>();
        HideAllSpriteIcon();
        m_NpcName = transform.Find("group3/mingzi").GetComponent<UILabel>();
        m_NpcName.overflowMethod = UILabel.Overflow.ResizeFreely;
        // Clicks on this background go to BtnClick like the buttons do.
        m_ObjBg = UIManager.CreateUIBgWithoutBlackPanel(-1, gameObject, 0.01f);
        // All four clickables share one handler, which tells them apart by comparing the sender
        // with the stored references.
        UIEventListener.Get(m_ObjBg).onClick = BtnClick;
        UIEventListener.Get(m_BtnCancel).onClick = BtnClick;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        UIEventListener.Get(m_BtnQuest).onClick = BtnClick;
    }
    /// <summary>初始化数据</summary>
    private void InitData() {
        m_MainQuestID = QuestWrapper.MainQuestID;
        // curNPCID is the NPC the main quest currently needs; a match with the talked-to NPC
        // switches the panel into quest mode.
        int curNPCID = QuestWrapper.GetMainQuestCurNPCID(m_MainQuestID);
        int npcID = Town_Manager.SceneCtrl.NPC.NpcID;
        m_NpcInfo = GameData.FindNpcInfo(npcID);
        // The button icon comes from the NPC's LookID resource; the first Function_2D entry being
        // the string "null" means no icon.
        var btnInfo = GameData.FindResInfo(m_NpcInfo.LookID);
        if (btnInfo.Function_2D[0] == "null") {
            m_SprBtnIcon.gameObject.SetActive(false);
        } else {
            NGuiHelper.ChangeSpriteByAtlas(m_SprBtnIcon, btnInfo.Function_2D, string.Empty);
        }
        NGuiHelper.ChangeTalkIconByID(m_uiSprIcon, npcID);
        m_NpcName.text = ResWrapper.GetName(npcID);
        m_uiLabelCancel.text = m_NpcInfo.ButtonName;
        NGuiHelper.SetLabelFont(m_uiLabelCancel, 2, Color.black, "FZHTJW");
        // Three layouts: quest NPC (state icon and quest name), plain NPC (no quest button), and
        // function NPC (its function icon and ButtonName2).
        if (npcID == curNPCID) {
            tbl_QuestInfo questInfo = QuestWrapper.GetMainQuest();
            QuestState questState = QuestWrapper.MainQuestState;
            // An Accepted quest of Type 1 is shown as Finished, with the submit icon and the
            // CompleteMission text; BtnClick handles the same case with a server request.
            if (questInfo.Type == 1 && questState == QuestState.Accepted)
                questState = QuestState.Finished;
            HideAllSpriteIcon();
            // Rewarded leaves every state icon hidden and the quest label text as it was.
            switch (questState) {
                case QuestState.Started:
                    m_SprQuestAccept.SetActive(true);
                    m_uiLabelQuestName.text = questInfo.Name;
                    break;
                case QuestState.Accepted:
                    m_SprQuestGray.SetActive(true);
                    m_uiLabelQuestName.text = questInfo.Name;
                    break;
                case QuestState.Finished:
                    m_SprQuestSubmit.SetActive(true);
                    m_uiLabelQuestName.text = GameData.GetLocalText("UI_TaskPanel1", "CompleteMission");
                    break;
                case QuestState.Rewarded:
                    break;
            }
            NGuiHelper.SetLabelFont(m_uiLabelQuestName, 2, Color.black, "FZHTJW");
        } else if (m_NpcInfo.Type == (int)NpcTypeEnum.None) {
            m_uiLabelQuestName.gameObject.SetActive(false);
            m_BtnQuest.SetActive(false);
            Vector3 vector = new Vector3(240, 0, 0);
            m_BtnCancel.transform.localPosition += vector;
            m_uiLabelCancel.transform.localPosition += vector;
        } else {
            HideAllSpriteIcon();
            m_SprBtnIcon.gameObject.SetActive(true);
            m_uiLabelQuestName.text = m_NpcInfo.ButtonName2;
            NGuiHelper.SetLabelFont(m_uiLabelQuestName, 2, Color.black, "FZHTJW");
        }
        List<GameObject> labels = new List<GameObject> { m_uiLabelQuestName.gameObject };
        // All four icons are animated even when hidden, so whichever one is shown is already
        // pulsing.
        StartBtnAnim(labels, new List<GameObject> { m_SprQuestAccept, m_SprQuestGray, m_SprQuestSubmit, m_SprBtnIcon.gameObject });
        m_uiLabelWords.text = QuestWrapper.GetNpcDialogueRandom(npcID);
    }
    /// <summary>
    /// 获取主线任务下一个dialog id
    /// </summary>
    private int GetMainQuestNextDialogID(int questID) {
        var questInfo = QuestWrapper.FindQuestInfo(questID);
        int nextDialogID = -1;
        switch (QuestWrapper.MainQuestState) {
            case QuestState.Started:
                nextDialogID = questInfo.Dialogue1[HeroWrapper.PlayerIndex];
                break;
            case QuestState.Finished:
                nextDialogID = questInfo.Dialogue5[HeroWrapper.PlayerIndex];
                break;
        }
        return nextDialogID;
    }
    private void NextPanel(Action nextFunc) {
        // Routing by id: -1 opens panel 3; 20000 and above plays the story named "story"+id, so
        // 20015 plays "story20015"; anything lower opens panel 2 with that dialog id.
        int nextDialogID = GetMainQuestNextDialogID(m_MainQuestID);
        if (nextDialogID == -1) {
            NextTaskPanel3();
        } else {
            if (nextDialogID >= 20000) {
                //判断一下。没有对话格式的话。走剧情id格式
                string name = "story" + nextDialogID;
                // The panel is destroyed before the story starts, and nextFunc is passed on for
                // the story to run.
                UIManager.DestroyTaskPanel();
                Story_Ctrl.StartStory(name, nextFunc);
            } else {
                //走对话框格式。根据下一步需要的条件判断
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(
                    UI_TaskPanel2.GetResName(),
                    () => {
                        // This panel is destroyed only once panel 2's assets are loaded, so it
                        // stays visible during the load.
                        UIManager.DestroyTaskPanel();
                        UIManager.GetTaskPanel2().SetDialogID(m_MainQuestID, nextDialogID, nextFunc);
                    }
                    ));
            }
        }
    }
    private void NextTaskPanel3() {
        // If no last scene name is recorded, nothing happens and this panel stays open.
        if (SceneMgr.m_LastSceneName == String.Empty)
            return;
        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(
            UI_TaskPanel3.GetResName(),
            () => {
                UIManager.DestroyTaskPanel();
                UIManager.GetTaskPanel3();
            }
            ));
    }
    /// <summary>对话随机</summary>
    private void GenRandomWord() {
        // Draws up to 10 lines to find one that differs from the current text; if all 10 match,
        // the text stays the same.
        string word = m_uiLabelWords.text;
        for (int i = 0; i < 10; ++i) {
            string strNew = QuestWrapper.GetNpcDialogueRandom(m_NpcInfo.ID);
            if (word != strNew) {
                word = strNew;
                break;
            }
        }
        m_uiLabelWords.text = word;
    }
    /// <summary>关闭UiMain和task</summary>
    private void CloseUiMainAndTask() {
        // Only one of the main UI or the union hall is closed, and it is recorded with AddLastUI
        // before it is destroyed.
        if (UIManager.UIExist<UI_MainUI>()) {
            UIManager.AddLastUI<UI_MainUI>();
            UIManager.DestroyMainUI();
        }else if (UIManager.UIExist<UI_UnionHall>()) {
            UIManager.AddLastUI<UI_UnionHall>();
            UIManager.DestroyUnionHall();
        }
        // Ends the player's talk, returns the camera to walk mode and then destroys this panel;
        // every feature-panel path in BtnClick ends here.
        Town_Manager.PlayerCtrl.FinishTalk();
        Town_Manager.CameraCtrl.SetCameraWalk();
        UIManager.DestroyTaskPanel();
    }
    /// <summary>按钮点击</summary>
    private void BtnClick(GameObject obj) {
        if (obj == m_ObjBg) {
            //文字随机
            GenRandomWord();
        } else if (obj == m_BtnCancel || obj == m_BtnBack) {
            returnBack();
        } else if (obj == m_BtnQuest) {
            // The current quest NPC is read again at click time, not taken from InitData.
            int curNPCID = QuestWrapper.GetMainQuestCurNPCID(m_MainQuestID);
            if (curNPCID == m_NpcInfo.ID) {
                //主线任务
                var questInfo = QuestWrapper.GetMainQuest();
                // For an Accepted Type 1 quest, a logged-in player sends a dialog request with
                // questInfo.Param. On success the quests are updated and NextPanel reads the quest
                // state again. A server error is only logged, and a player who is not logged in
                // gets no response.
                if (QuestWrapper.MainQuestState == QuestState.Accepted &&
                    questInfo.Type == 1) {
                    //向特殊服务器请求对话
                    if (PlayerData.IsLogined) {
                        HttpCmd cmd = HttpCmd.CmdRequestDialog(questInfo.Param);
                        StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) => {
                            Debug.Log("RequestDialog: " + strJson);
                            if (ret == HttpResult.Success) {
                                PELVATIA_CommonQuest cmdRet = GameJson.ToObject<PELVATIA_CommonQuest>(strJson);
                                if (cmdRet.rt == (int)HttpResult.Success) {
                                    PlayerData.UpdateQuests(cmdRet.missions, cmdRet.MissionsToAccept);
                                    NextPanel(NextTaskPanel3);
                                } else {
                                    Debug.Log(cmdRet.err);
                                }
                            }
                        }));
                    }
                } else if (QuestWrapper.MainQuestState == QuestState.Accepted) {
                    //已经接收任务，直接查看任务
                    NextTaskPanel3();
                } else {
                    // Started and Finished go through their dialogue first; Rewarded returns -1
                    // from GetMainQuestNextDialogID and so goes straight to panel 3.
                    NextPanel(NextTaskPanel3);
                }
            } else {
                //非主线任务
                Action callBack = delegate() {
                    CloseUiMainAndTask();
                };
                // Group-chat NPCs only reroll their line. Every other type first checks that its
                // system is open, and the click does nothing if it is not. Feature panels load and
                // initialise before CloseUiMainAndTask tears this panel down.
                if (m_NpcInfo.Type == (int)NpcTypeEnum.Dialogue) {//群聊
                    GenRandomWord();
                } else if (m_NpcInfo.Type == (int)NpcTypeEnum.Pub) {//酒馆老板
                    if (GameData.GetSystemIsOpen<UI_Pubs_New>()) {
                        UI_Pubs_New.EnterBar(callBack);
                    }
                } else if (m_NpcInfo.Type == (int)NpcTypeEnum.Combo) {//连携技能
                    if (GameData.GetSystemIsOpen<UI_ComboSkill>()) {
                        StartCoroutine(UICommon.LoadUIRes(UI_ComboSkill.GetResName(), delegate {
                        UIManager.GetComboSkill().InitData(true);
                        CloseUiMainAndTask();
                        }));
                    }
                } else if (m_NpcInfo.Type == (int)NpcTypeEnum.Shop) {//神秘商店
                    // The mystery shop passes 1 to the open check; the guild shop below checks
                    // against the guild's level instead.
                    if (GameData.GetSystemIsOpen<UI_Shop>(1)) {
                    UI_Shop.GetShopUI(ShopTypeInfo.Mystery, delegate {
                        CloseUiMainAndTask();
                    });
                    }
                } else if (m_NpcInfo.Type == (int)NpcTypeEnum.Badge) {//英雄头像
                    if (GameData.GetSystemIsOpen<UI_BadgeHeros>()) {
                        StartCoroutine(UICommon.LoadUIRes(UI_BadgeHeros.GetResName(), delegate {
                            UIManager.GetBadgeHeros();
                            CloseUiMainAndTask();
                        }));
                    }
                }  else if (m_NpcInfo.Type == (int)NpcTypeEnum.Equip) {//装备
                    if (GameData.GetSystemIsOpen<UI_Equipment>()) {
                        StartCoroutine(UICommon.LoadUIRes(UI_Equipment.GetResName(), delegate {
                            UIManager.GetEquipment().InitUI(true);
                            CloseUiMainAndTask();
                        }));
                    }
                }else if (m_NpcInfo.Type == (int)NpcTypeEnum.Pet) {//宠物
                    if (GameData.GetSystemIsOpen<UI_Pet>()) {
                        StartCoroutine(UICommon.LoadUIRes(UI_Pet.GetResName(), delegate {
                            UIManager.GetPet().InitUI(true);
                            CloseUiMainAndTask();
                        }));
                    }
                } else if (m_NpcInfo.Type ==(int)NpcTypeEnum.Hook) {//委托
                    if (GameData.GetSystemIsOpen<UI_Entrust>()) {
                        StartCoroutine(UICommon.LoadUIRes(UI_Entrust.GetResName(), delegate {
                            UIManager.GetEntrust().InitUI(true);
                            CloseUiMainAndTask();
                        }));
                    }
                } else if (m_NpcInfo.Type == (int)NpcTypeEnum.Hire) {//租借
                    // Renting checks a main-UI system with -1, and the panel closes only after the
                    // rent list has been fetched.
                    if (GameData.GetMainUISystemIsOpen<UI_RentHeroMain>(-1)) {
                        StartCoroutine(UICommon.LoadUIRes(UI_RentHeroMain.GetResName(), delegate {
                            UI_RentHeroMain rentHero = UIManager.GetRentHeroMain();
                            rentHero.GetRentList(delegate {
                                CloseUiMainAndTask();
                            });
                        }));
                    }
                }else if (m_NpcInfo.Type == (int)NpcTypeEnum.Guild) {//公会
                    if (GameData.GetSystemIsOpen<UI_UnionMain>()) {
                        UI_MainUI.OpenGuildUI(delegate {
                            CloseUiMainAndTask();
                        });
                    }
                } else if (m_NpcInfo.Type == (int)NpcTypeEnum.BoxShop) {//宝箱商店
                    if (GameData.GetSystemIsOpen<UI_BoxShop>()) {
                        StartCoroutine(UICommon.LoadUIRes(UI_BoxShop.GetResName(), delegate {
                            UI_BoxShop boxShop = UIManager.GetBoxShop();
                            CloseUiMainAndTask();
                        }));
                    }
                } else if (m_NpcInfo.Type == (int)NpcTypeEnum.HeroCollect) {//英雄图鉴
                    if (GameData.GetMainUISystemIsOpen<UI_HeroCollectMain>()) {
                        // Unlike the types above, this coroutine runs on UIManager's host and not
                        // on this component.
                        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_HeroCollectMain.GetResName(), delegate {
                            UIManager.GetHeroCollectMain().Init();
                            CloseUiMainAndTask();
                        }));
                    }
                } else if (m_NpcInfo.Type == (int)NpcTypeEnum.GuildShop) {//公会商店
                    if (GameData.GetGuildSystemIsOpen("UI_Shop", PlayerData.GuildInfo.GuildLev)) {
                        UI_Shop.GetShopUI(ShopTypeInfo.Guild, delegate {
                            CloseUiMainAndTask();
                        });
                    }
                } else if (m_NpcInfo.Type == (int)NpcTypeEnum.GuildSkill) {//公会技能
                    // Guild skills have no open check; the skill info is fetched first and then
                    // handed to the panel once it loads.
                    UI_UnionHall.GetSkillInfo(delegate(PELVATIA_SkillInfo result) {
                        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_GuildSkill.GetResName(), delegate {
                            UI_GuildSkill guild = UIManager.GetGuildSkill();
                            guild.InitData(result);
                            CloseUiMainAndTask();
                        }));
                    });
                }
            }
        }
    }
    private void returnBack() {
        // Cancel also routes here, so neither cancel nor escape ends the talk while the back
        // button is inactive in the hierarchy.
        if (m_BtnBack.activeInHierarchy) {
            Town_Manager.SceneCtrl.FinishTalk();
        }
    }
    void Update() {
        // While this panel exists, any town NPC dialog is destroyed on every frame, so the two
        // never show together.
        if (UIManager.UIExist<Town_NPCDialog>()) {
            UIManager.DestroyTownNpcDialog();
        }
        // Re-registered every frame, so escape always leads to returnBack for this panel.
        UIManager.SetEscapeCallback<UI_TaskPanel1>(() => {
            returnBack();
        });
    }
}
