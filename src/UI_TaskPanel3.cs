/*
 * Shows the current main quest as a panel with the NPC portrait, title, dialog text, condition,
 * experience, gold and up to four reward slots, and picks its buttons by the quest's state. Awake
 * caches every widget and clones the reward slot. Start then fills the widgets from QuestWrapper
 * for the main quest and the current PlayerIndex. Accept and claim clicks send an HTTP request,
 * apply the reply to PlayerData and call NextPanel, which plays a story, opens UI_TaskPanel2 or
 * runs the follow-up at once, depending on the next dialog id. Pressing a reward icon shows a tip
 * for that reward until the press ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Every widget is found by a fixed transform path, so renaming or moving a child in the prefab
/// makes InitCtrl throw a NullReferenceException when GetComponent is called on the missing child.
/// </summary>
public class UI_TaskPanel3 : MonoBehaviour
{
    #region 变量

    UILabel m_uiLabelTitle;
    UILabel m_uiLabelTitleValue;
    UILabel m_uiLabelCond;
    UILabel m_uiLabelCondValue;
    UILabel m_uiLabelReward;
    UILabel m_uiLabelExp;
    UILabel m_uiLabelExpValue;
    UILabel m_uiLabelCoin;
    UILabel m_uiLabelCoinValue;
    UISprite m_uiSprIcon;
    GameObject m_ObjBtnAccept;
    UILabel m_uiLabelAccept;
    GameObject m_ObjBtnCancel;
    UILabel m_uiLabelCancel;
    GameObject m_ObjContinueIcon;
    GameObject m_ObjRewardIcon;
    GameObject m_ObjAcceptIcon;
    UILabel m_ObjLabelContinue;
    UILabel m_ObjLabelReward;
    GameObject m_ObjBtnQuest;
    GameObject m_ObjSprHeadIcon;
    GameObject m_ObjSprMarkQuestion;
    GameObject m_ObjSprMarkQuestionGray;
    GameObject m_ObjSprMarkExclam;
    GameObject m_ObjSprMarkFinish;
    GameObject m_ObjHintPanel;
    UILabel m_uiLabelHintName;
    UILabel m_uiLabelHintDesc;
    UISprite m_uiSprHintIcon;
    UISprite m_uiSprHintIconFrame;
    UISprite m_uiSprHintBg;

    /// <summary>
    /// Four reward slots share one index across these three arrays. Index 0 is the prefab's own
    /// slot, and indexes 1 to 3 are clones placed where the hidden placeholders were.
    /// </summary>
    GameObject[] m_RewardItem;
    UISprite[] m_uiSprReward;
    UILabel[] m_uiLabelCount;
    //奖励
    int[][] m_Rewards = new int[4][];

    /// <summary>
    /// Captured once in InitData and used by NextPanel. The HTTP requests read
    /// QuestWrapper.MainQuestID directly instead.
    /// </summary>
    int m_MainQuestID;
    /// <summary>
    /// Set to true as soon as NextPanel starts, after which OnClick ignores every button. Nothing
    /// in this class sets it back to false.
    /// </summary>
    bool m_ShieldBtn;

    #endregion


    /// <summary>
    /// The same list is used to load the panel and, in OnDestroy, to release it.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>()
        {
            "Task/UI_TaskPanel3",
        };
    }

    /// <summary>
    /// Unregisters the panel from UIManager and releases the assets listed by GetResName, so a
    /// later open reloads them.
    /// </summary>
    void OnDestroy()
    {
        UIManager.RemoveDict<UI_TaskPanel3>();

        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake()
    {
        InitCtrl();
    }

    /// <summary>
    /// Runs after Awake, so all cached references already exist when the hint panel's depth is set
    /// and InitData fills the widgets.
    /// </summary>
    void Start()
    {
        UIManager.SetDepth(m_ObjHintPanel);

        InitData();

        Town_NPCCtrl.CheckNpcAppear();
    }

    void InitCtrl()
    {
        // Anchors the button group to the screen size before any of its children are looked up.
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>() { transform.Find("group2_button").GetComponent<UIAnchor>() }, gameObject);

        m_uiLabelTitle = transform.Find("renwukuang/top/mission/mission name1").GetComponent<UILabel>();
        m_uiLabelTitle.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_uiLabelTitleValue = transform.Find("renwukuang/top/words5").GetComponent<UILabel>();
        m_uiLabelTitleValue.pivot = UIWidget.Pivot.TopLeft;
        m_uiLabelTitleValue.overflowMethod = UILabel.Overflow.ResizeHeight;

        m_uiLabelCond = transform.Find("renwukuang/middle/task conditions/renwu tiaojian").GetComponent<UILabel>();
        m_uiLabelCondValue = transform.Find("renwukuang/middle/mission name2").GetComponent<UILabel>();
        m_uiLabelCondValue.pivot = UIWidget.Pivot.Left;
        // The condition text is fixed at 310 wide and grows in height, so long text wraps downward
        // from its left pivot.
        m_uiLabelCondValue.SetDimensions(310, 30);
        m_uiLabelCondValue.overflowMethod = UILabel.Overflow.ResizeHeight;

        m_uiLabelReward = transform.Find("renwukuang/bottom/rewards/renwu jiangli").GetComponent<UILabel>();

        m_uiLabelExp = transform.Find("renwukuang/bottom/experience/word_jingyan").GetComponent<UILabel>();
        m_uiLabelExpValue = transform.Find("renwukuang/bottom/experience/shuzi1").GetComponent<UILabel>();

        m_uiLabelCoin = transform.Find("renwukuang/bottom/money/word_jinbi").GetComponent<UILabel>();
        m_uiLabelCoinValue = transform.Find("renwukuang/bottom/money/shuzi2").GetComponent<UILabel>();
        m_uiLabelCoinValue.overflowMethod = UILabel.Overflow.ResizeFreely;

        m_uiSprIcon = transform.Find("renwukuang/top/role/role").GetComponent<UISprite>();

        m_ObjHintPanel = transform.Find("renwukuang/xingxitishi").gameObject;
        // The hint panel gets its own UIPanel, which turns it into a separate panel whose depth
        // Start sets through UIManager.SetDepth.
        m_ObjHintPanel.AddComponent<UIPanel>();
        m_uiLabelHintName = transform.Find("renwukuang/xingxitishi/xingxitishi").GetComponent<UILabel>();
        m_uiLabelHintName.pivot = UIWidget.Pivot.Left;
        m_uiLabelHintName.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_uiLabelHintDesc = transform.Find("renwukuang/xingxitishi/daojumingzii").GetComponent<UILabel>();
        m_uiLabelHintDesc.pivot = UIWidget.Pivot.TopLeft;
        m_uiLabelHintDesc.overflowMethod = UILabel.Overflow.ResizeHeight;
        // Hint descriptions wrap at 350 wide and grow downward from the top-left pivot.
        m_uiLabelHintDesc.SetDimensions(350, 18);
        m_uiSprHintIcon = transform.Find("renwukuang/xingxitishi/xiaotubiao").GetComponent<UISprite>();
        m_uiSprHintIcon.pivot = UIWidget.Pivot.TopLeft;
        m_uiSprHintBg = transform.Find("renwukuang/xingxitishi/xingxitishi_bg").GetComponent<UISprite>();
        m_uiSprHintBg.pivot = UIWidget.Pivot.Top;
        
        m_RewardItem = new GameObject[4];
        m_uiSprReward = new UISprite[4];
        m_uiLabelCount = new UILabel[4];
        m_RewardItem[0] = transform.Find("renwukuang/bottom/props box/first").gameObject;
        // Instantiate is called without a parent, so each clone starts at the scene root and is
        // reparented in the loop below.
        m_RewardItem[1] = UnityEngine.Object.Instantiate(m_RewardItem[0]);
        m_RewardItem[2] = UnityEngine.Object.Instantiate(m_RewardItem[0]);
        m_RewardItem[3] = UnityEngine.Object.Instantiate(m_RewardItem[0]);

        GameObject[] temp = { transform.Find("renwukuang/bottom/props box/second").gameObject,
                             transform.Find("renwukuang/bottom/props box/third").gameObject,
                             transform.Find("renwukuang/bottom/props box/fourth").gameObject};

        // Clone 1 takes the local position of "second", clone 2 that of "third" and clone 3 that
        // of "fourth". Each placeholder is then hidden, which leaves exactly four active slots.
        // Scale is reset to one after reparenting.
        for (int i = 1; i < 4; i++)
        {
            m_RewardItem[i].transform.parent = m_RewardItem[0].transform.parent;
            m_RewardItem[i].transform.localPosition = temp[i - 1].transform.localPosition;
            m_RewardItem[i].transform.localScale = Vector3.one;
            temp[i - 1].SetActive(false);
        }

        for (int i = 0; i < 4; i++)
        {
            m_uiSprReward[i] = m_RewardItem[i].transform.Find("zhuangbei4_icon").GetComponent<UISprite>();
            // Raises every slot's background by 2 units, the original slot included. This runs
            // only once, in Awake.
            m_RewardItem[i].transform.Find("common/zhuangbeikuang_1_bg").localPosition += new Vector3(0, 2, 0);
            m_uiLabelCount[i] = m_RewardItem[i].transform.Find("shuzi6").GetComponent<UILabel>();
            m_uiLabelCount[i].overflowMethod = UILabel.Overflow.ResizeFreely;
            m_uiLabelCount[i].effectStyle = UILabel.Effect.Outline;
            m_uiLabelCount[i].alignment = NGUIText.Alignment.Right;
            m_uiLabelCount[i].pivot = UIWidget.Pivot.Right;
            // Count labels are right-aligned at a fixed offset in the slot's corner, so longer
            // numbers grow to the left.
            m_uiLabelCount[i].transform.localPosition = new Vector3(32, -35, 0);
        }

        m_ObjAcceptIcon = transform.Find("group2_button/jieshourenwu_button/jieshourenwu_icon").gameObject;
        m_ObjBtnAccept = transform.Find("group2_button/jieshourenwu_button/jiehsourenwu2").gameObject;
        m_ObjBtnCancel = transform.Find("group2_button/kaolvxia").gameObject;
        m_ObjBtnQuest = transform.Find("group2_button/lingqujiangli_button/jiehsourenwu2").gameObject;
        m_ObjContinueIcon = transform.Find("group2_button/lingqujiangli_button/jixurenwu_icon").gameObject;
        m_ObjRewardIcon = transform.Find("group2_button/lingqujiangli_button/lingqujiangli_icon").gameObject;
        m_ObjLabelContinue = transform.Find("group2_button/wenzikuang1").GetComponent<UILabel>();
        m_ObjLabelReward = transform.Find("group2_button/wenzikuang2").GetComponent<UILabel>();
        m_uiLabelCancel = transform.Find("group2_button/wenzi1").GetComponent<UILabel>();
        m_uiLabelAccept = transform.Find("group2_button/wenzikuang3").GetComponent<UILabel>();

        // Captions are filled from the localized table before the shared font, size and colour are
        // applied to the same four labels.
        SetLabelMultiLanguage();

        NGuiHelper.SetLabelFont(m_ObjLabelContinue, 2, Color.black, "FZHTJW");
        NGuiHelper.SetLabelFont(m_ObjLabelReward, 2, Color.black, "FZHTJW");
        NGuiHelper.SetLabelFont(m_uiLabelCancel, 2, Color.black, "FZHTJW");
        NGuiHelper.SetLabelFont(m_uiLabelAccept, 2, Color.black, "FZHTJW");

        m_ObjSprMarkQuestion = transform.Find("renwukuang/top/role/huangsewenhao").gameObject;
        m_ObjSprMarkQuestionGray = transform.Find("renwukuang/top/role/huisewenhao").gameObject;
        m_ObjSprMarkExclam = transform.Find("renwukuang/top/role/gantanhao").gameObject;
        m_ObjSprMarkFinish = transform.Find("renwukuang/middle/duihao").gameObject;
        m_ObjSprHeadIcon = transform.Find("renwukuang/top/role/role").gameObject;

        // All three buttons share OnClick, which tells them apart by comparing the clicked object.
        UIEventListener.Get(m_ObjBtnAccept).onClick = OnClick;
        UIEventListener.Get(m_ObjBtnCancel).onClick = OnClick;
        UIEventListener.Get(m_ObjBtnQuest).onClick = OnClick;

    }

    void SetLabelMultiLanguage()
    {
        m_uiLabelCancel.text = GameData.GetLocalText("UI_TaskPanel3", "BtnLabel1");
        m_ObjLabelContinue.text = GameData.GetLocalText("UI_TaskPanel3", "BtnLabel2");
        m_ObjLabelReward.text = GameData.GetLocalText("UI_TaskPanel3", "BtnLabel3");
        m_uiLabelAccept.text = GameData.GetLocalText("UI_TaskPanel3", "BtnLabel4");
    }

    /// <summary>
    /// Runs once, from Start. It needs every reference from InitCtrl and reads the main quest, its
    /// state and PlayerIndex from QuestWrapper and HeroWrapper.
    /// </summary>
    void InitData()
    {
        m_MainQuestID = QuestWrapper.MainQuestID;
        NGuiHelper.ChangeIconByID(m_uiSprIcon, QuestWrapper.GetMainQuestCurNPCID(m_MainQuestID));
        NGuiHelper.SetSpriteMask2(m_uiSprIcon, "mask_MainUI");
        // The portrait is mirrored horizontally after its icon and mask are set.
        m_uiSprIcon.flip = UISprite.Flip.Horizontally;
        tbl_QuestInfo quest = QuestWrapper.GetMainQuest();

        m_uiLabelTitle.text = quest.Name;

        m_uiLabelCondValue.text = quest.MissionText;
        m_uiLabelExpValue.text = quest.EXP.ToString();
        // Gold shows element 1 of quest.Gold; element 0 is not read here.
        m_uiLabelCoinValue.text = quest.Gold[1].ToString();

        // A result of -1 means there is no dialog for the current state, and the body text is then
        // left empty.
        int panelDialogID = GetMainQuestPanelDialogID(m_MainQuestID);
        if (panelDialogID != -1)
        {
            m_uiLabelTitleValue.text = QuestWrapper.FindDialog(panelDialogID).Content;
        }
        else
        {
            m_uiLabelTitleValue.text = string.Empty;
        }

        //隐藏检视界面
        m_ObjHintPanel.SetActive(false);
       
        //根据状态显示按钮
        switch (QuestWrapper.MainQuestState)
        {
            //已开始
            case QuestState.Started:
                // Started: accept and cancel are shown, the claim button and both of its icons and
                // labels are hidden, and the exclamation mark is on the portrait.
                m_ObjBtnAccept.transform.parent.gameObject.SetActive(true);
                m_uiLabelAccept.gameObject.SetActive(true);
                m_ObjBtnCancel.SetActive(true);
                m_uiLabelCancel.gameObject.SetActive(true);

                m_ObjBtnQuest.SetActive(false);
                m_ObjContinueIcon.SetActive(false);
                m_ObjLabelContinue.gameObject.SetActive(false);
                m_ObjRewardIcon.SetActive(false);
                m_ObjLabelReward.gameObject.SetActive(false);

                m_ObjSprMarkQuestion.SetActive(false);
                m_ObjSprMarkQuestionGray.SetActive(false);
                m_ObjSprMarkExclam.SetActive(true);
                m_ObjSprMarkFinish.SetActive(false);

                break;
            //已接受
            case QuestState.Accepted:
                // Accepted: only the claim button is shown, with its continue icon and label, plus
                // the grey question mark.
                m_ObjBtnAccept.transform.parent.gameObject.SetActive(false);
                m_uiLabelAccept.gameObject.SetActive(false);
                m_ObjBtnCancel.SetActive(false);
                m_uiLabelCancel.gameObject.SetActive(false);

                m_ObjBtnQuest.SetActive(true);
                m_ObjContinueIcon.SetActive(true);
                m_ObjLabelContinue.gameObject.SetActive(true);
                m_ObjRewardIcon.SetActive(false);
                m_ObjLabelReward.gameObject.SetActive(false);

                m_ObjSprMarkQuestion.SetActive(false);
                m_ObjSprMarkQuestionGray.SetActive(true);
                m_ObjSprMarkExclam.SetActive(false);
                m_ObjSprMarkFinish.SetActive(false);
                break;

            //已完成
            case QuestState.Finished:
                // Finished: the claim button is shown with the reward icon and label, along with
                // the non-grey question mark and the tick beside the condition. Any state not
                // handled here leaves all these widgets as the prefab set them.
                m_ObjBtnAccept.transform.parent.gameObject.SetActive(false);
                m_uiLabelAccept.gameObject.SetActive(false);
                m_ObjBtnCancel.SetActive(false);
                m_uiLabelCancel.gameObject.SetActive(false);

                m_ObjBtnQuest.SetActive(true);
                m_ObjContinueIcon.SetActive(false);
                m_ObjLabelContinue.gameObject.SetActive(false);
                m_ObjRewardIcon.SetActive(true);
                m_ObjLabelReward.gameObject.SetActive(true);

                m_ObjSprMarkQuestion.SetActive(true);
                m_ObjSprMarkQuestionGray.SetActive(false);
                m_ObjSprMarkExclam.SetActive(false);
                m_ObjSprMarkFinish.SetActive(true);
                break;
        }

        List<GameObject> labels = new List<GameObject>()
            {
                m_ObjLabelContinue.gameObject,
                m_ObjLabelReward.gameObject,
                m_uiLabelAccept.gameObject,
            };
        // Passes the captions and icons of all three buttons, including the ones just hidden, so
        // the animation list does not depend on the quest state.
        UI_TaskPanel1.StartBtnAnim(labels,
            new List<GameObject>()
            {
                m_ObjRewardIcon,
                m_ObjContinueIcon,
                m_ObjAcceptIcon
            });

        #region 奖励道具
        // PlayerIndex 0 takes Reward1-4 and any other index takes Reward5-8. Each entry is read as
        // [id, count].
        if (HeroWrapper.PlayerIndex == 0)
        {
            m_Rewards[0] = quest.Reward1;
            m_Rewards[1] = quest.Reward2;
            m_Rewards[2] = quest.Reward3;
            m_Rewards[3] = quest.Reward4;
        }
        else
        {
            m_Rewards[0] = quest.Reward5;
            m_Rewards[1] = quest.Reward6;
            m_Rewards[2] = quest.Reward7;
            m_Rewards[3] = quest.Reward8;
        }

        // For example, a reward of [52001, 500] whose look id is not -1 goes down the currency
        // branch, gets the icon and small frame for 52001, and shows 500. Any id for which
        // GetLookID returns -1 hides its whole slot.
        for (int i = 0; i < 4; i++)
        {
            int id = m_Rewards[i][0];
            int num = m_Rewards[i][1];
            int packageID = ResWrapper.GetLookID(id);
            UISprite frameSpr = null;

            if (packageID == -1)
            {
                m_RewardItem[i].SetActive(false);
            }
            else
            {
                // 货币
                if (id > 52000 && id < 53000)
                {
                    // Currency ids use the "sprite" subtree and hide "common". The frame is drawn
                    // one depth above the icon, and the separate picture sprite is hidden.
                    m_RewardItem[i].transform.Find("common").gameObject.SetActive(false);
                    frameSpr = m_RewardItem[i].transform.Find("sprite/spr_frame").GetComponent<UISprite>();
                    frameSpr.depth = m_uiSprReward[i].depth + 1;
                    m_RewardItem[i].transform.Find("sprite/spr_pic").gameObject.SetActive(false);
                    NGuiHelper.ChangeIconByID(m_uiSprReward[i], id);
                    NGuiHelper.SetSpriteMask2(m_uiSprReward[i], "mask_Sprite");
                    NGuiHelper.ChangeSmallFrameByID(frameSpr, id);
                }
                else
                {
                    // Every other id uses the "common" subtree and hides "sprite".
                    m_RewardItem[i].transform.Find("sprite").gameObject.SetActive(false);
                    frameSpr = m_RewardItem[i].transform.Find("common/zhuangbeikuang").GetComponent<UISprite>();

                    // For these id ranges and the two listed ids, the frame is drawn one depth
                    // above the icon. All other items keep the prefab's depth order.
                    if ((id > 51000 && id < 52000) || (id > 53000 && id < 54000) || (id == 50005 || id == 50003))
                    {
                        frameSpr.GetComponent<UIWidget>().depth = m_uiSprReward[i].GetComponent<UIWidget>().depth + 1;
                    }

                    NGuiHelper.ChangeSmallFrameByID(frameSpr, id);
                    NGuiHelper.ChangeIconByID(m_uiSprReward[i], id);
                }

                // Only visible slots get a count, the press handler and a BoxCollider sized to the
                // icon, so hidden slots never raise OnPress.
                m_uiLabelCount[i].text = num.ToString();
                UIEventListener.Get(m_uiSprReward[i].gameObject).onPress = OnPress;
                BoxCollider box3 = m_uiSprReward[i].gameObject.AddComponent<BoxCollider>();
                box3.size = m_uiSprReward[i].localSize;
            }
        }

        #endregion
    }

    /// <summary>
    /// Selects the body dialog by state: Dialogue2 for Started, Dialogue4 for Accepted and
    /// Dialogue6 for Finished, each indexed by PlayerIndex, and -1 for any other state. The state
    /// comes from QuestWrapper, not from the questID argument.
    /// </summary>
    int GetMainQuestPanelDialogID(int questID)
    {
        tbl_QuestInfo quest = QuestWrapper.FindQuestInfo(questID);

        int dialogID = -1;
        switch (QuestWrapper.MainQuestState)
        {
            case QuestState.Started:
                dialogID = quest.Dialogue2[HeroWrapper.PlayerIndex];
                break;
            case QuestState.Accepted:
                dialogID = quest.Dialogue4[HeroWrapper.PlayerIndex];
                break;
            case QuestState.Finished:
                dialogID = quest.Dialogue6[HeroWrapper.PlayerIndex];
                break;
        }

        return dialogID;
    }

    /// <summary>
    /// Selects the dialog that follows a button press: Dialogue3 when Accepted, Dialogue7 when
    /// Started, and -1 otherwise. Both callers reach this only after PlayerData.UpdateQuests has
    /// run, so the state is read as it stands after that update.
    /// </summary>
    int GetMainQuestNextDialogID(int questID)
    {
        tbl_QuestInfo quest = QuestWrapper.FindQuestInfo(questID);

        int dialogID = -1;
        switch (QuestWrapper.MainQuestState)
        {
            case QuestState.Accepted:
                dialogID = quest.Dialogue3[HeroWrapper.PlayerIndex];
                break;
            case QuestState.Started:
                dialogID = quest.Dialogue7[HeroWrapper.PlayerIndex];
                break;
        }

        return dialogID;
    }

    /// <summary>
    /// Routes to the next step and blocks further clicks. For example, a next id of -1 runs
    /// nextFunc at once, 20010 starts story "story20010" with nextFunc as its callback, and 1500
    /// loads UI_TaskPanel2 and hands it the quest id, the dialog id and nextFunc.
    /// </summary>
    void NextPanel(Action nextFunc)
    {
        int nextDialogID = GetMainQuestNextDialogID(m_MainQuestID);
        m_ShieldBtn = true;
        if (nextDialogID == -1)
        {
            nextFunc.Invoke();
        }
        else if (nextDialogID >= 20000)
        {
            string storyKey = "story" + nextDialogID;
            Story_Ctrl.StartStory(storyKey, nextFunc);
        }
        else
        {
            List<string> resname = UI_TaskPanel2.GetResName();
            StartCoroutine(UICommon.LoadUIRes(resname, () =>
            {
                // This panel is destroyed inside the load callback, so it stays on screen until
                // the dialog panel's resources are ready.
                UIManager.DestroyTaskPanel();
                UIManager.GetTaskPanel2().SetDialogID(m_MainQuestID, nextDialogID, nextFunc);
            }));
        }
    }

    /// <summary>
    /// Ends the NPC talk and then either opens the level-up panel or starts auto-navigation. Both
    /// coroutines run on UIManager's coroutine host, so they can keep running after this panel has
    /// been destroyed, as it is on the UI_TaskPanel2 path.
    /// </summary>
    void NextAutoNavi()
    {
        Town_Manager.SceneCtrl.FinishTalk();

        //升级检测
        if (PlayerData.LeaderLevelUp > 0)
        {
            UIManager.GetCoroutineHost().
                StartCoroutine(UICommon.LoadUIRes(UI_HeroLvUp.GetResName(), () =>
                {
                    // The old level is the current level minus the gain. For example, level 12
                    // with LeaderLevelUp 2 shows a rise from 10 to 12.
                    UIManager.GetHeroLvUp().InitData(
                        HeroWrapper.Player.level - PlayerData.LeaderLevelUp,
                        HeroWrapper.Player.level, HeroLevelUpOpenType.Mission);
                }));
        }
        else
        {
            UIManager.GetCoroutineHost().StartCoroutine(AutoNavi());
        }
    }

    IEnumerator AutoNavi()
    {
        // Waits 0.3 s before the checks, so they see the UI as it stands after the talk has ended.
        yield return new WaitForSeconds(0.3f);

        // Navigates only when no course object exists or none is running, and only when UI_MainUI
        // is the top UI; otherwise it does nothing.
        if (GameCourse.GetCourseObj() == null ||
         !GameCourse.GetCourseObj().IsDoingCourse())
        {
            if (UIManager.CheckUITop<UI_MainUI>())
            {
                Debug.LogError("Task AutoNavi");
                Town_Manager.PlayerCtrl.AutoNavi();
            }
        }
    }

    void NextFinishTalk()
    {
        Town_Manager.SceneCtrl.FinishTalk();
    }

    /// <summary>
    /// Maps the pressed icon back to its slot index so that m_Rewards supplies the id and count for
    /// the tip. An object that matches no slot shows nothing.
    /// </summary>
    void OnPress(GameObject obj, bool isPressed)
    {
        if (isPressed)
        {
            int index = -1;
            for (int i = 0; i < 4; i++)
            {
                if (obj == m_uiSprReward[i].gameObject)
                {
                    index = i;
                    break;
                }
            }

            if (index != -1)
            {
                int id = m_Rewards[index][0];
                int num = m_Rewards[index][1];

                UI_PicTips.ShowSimpleTips(m_uiSprReward[index].gameObject, id, num, PicTipsBgType.HorizontalBottomLeft, new Vector3(-35, 9, 0));
            }
        }

        // Any release hides the tip, whichever object raised it.
        if (!isPressed)
        {
            UI_PicTips.OffTips();
        }
    }

    /// <summary>
    /// Cancel only ends the talk. Accept and claim send a request only when PlayerData.IsLogined is
    /// true; otherwise the click does nothing.
    /// </summary>
    void OnClick(GameObject obj)
    {
        if (m_ShieldBtn)
            return;

        if (obj == m_ObjBtnCancel)
        {
            returnBack();
        }
        else if (obj == m_ObjBtnAccept)
        {
            // The quest object is read before the request, so the switch in the reply uses this
            // object rather than one looked up after PlayerData.UpdateQuests.
            tbl_QuestInfo quest = QuestWrapper.GetMainQuest();

            // 如果是已登陆过的(游客转正式用户推委托)
            if (PlayerData.IsLogined)
            {
                HttpCmd httpCmd = HttpCmd.CmdQuestAccept(QuestWrapper.MainQuestID);
                // The reply handler runs on this component's coroutine, so this panel must still
                // exist when the response arrives.
                StartCoroutine(HttpBase.SendMsg(httpCmd, (ret, strJson) =>
                {
                    Debug.Log("QuestAccept: " + strJson);
                    if (ret == HttpResult.Success)
                    {
                        var _rec = GameJson.ToObject<PELVATIA_CommonQuest>(strJson);
                        // Two checks must both pass: ret is the transport result and _rec.rt is
                        // the server's result code.
                        if (_rec.rt == (int)HttpResult.Success)
                        {
                            //保存已接主线到数据管理器
                            PlayerData.UpdateQuests(_rec.missions, _rec.MissionsToAccept);
                            // Only Defeat and Dialogue quests continue through NextPanel. Other
                            // types update PlayerData and leave the panel open with its buttons
                            // still active.
                            switch ((QuestType)(quest.Type))
                            {

                                case QuestType.Defeat:
                                case QuestType.Dialogue:

                                    NextPanel(NextAutoNavi);
                                    break;
                            }
                        }
                        else
                        {
                            Debug.Log(_rec.err);
                        }
                    }
                }));
            }
        }
        else if (obj == m_ObjBtnQuest)
        {
            // 接受中
            if (QuestWrapper.MainQuestState == QuestState.Accepted)
            {
                // In the Accepted state the claim button only ends the talk. Any other state is
                // treated as finished and sent to the server as a completion.
                Town_Manager.SceneCtrl.FinishTalk();
            }
            // 完成
            else
            {
                // 如果是已登陆过的(游客转正式用户推委托)
                if (PlayerData.IsLogined)
                {
                    HttpCmd httpCmd = HttpCmd.CmdQuestComplete(QuestWrapper.MainQuestID);
                    StartCoroutine(HttpBase.SendMsg(httpCmd, OnQuestCompleteResponse));
                }
            }
        }
    }

    void returnBack()
    {
        Town_Manager.SceneCtrl.FinishTalk();
    }

    /// <summary>
    /// Every frame, this removes any Town_NPCDialog panel and registers returnBack as this panel's
    /// escape handler.
    /// </summary>
    void Update()
    {
        if (UIManager.UIExist<Town_NPCDialog>())
        {
            UIManager.DestroyTownNpcDialog();
        }

        UIManager.SetEscapeCallback<UI_TaskPanel3>(delegate()
        {
            returnBack();
        });
    }

    /// <summary>
    /// Applies the item changes, quest lists and PvE power from the completion reply, in that
    /// order, before choosing the next step. Failures are only logged and leave the panel as it
    /// was.
    /// </summary>
    void OnQuestCompleteResponse(HttpResult ret, string strJson)
    {
        Debug.Log("QuestComplete: " + strJson);
        if (ret == HttpResult.Success)
        {
            var _rec = GameJson.ToObject<PELVATIA_CommonReward>(strJson);
            if (_rec.rt == (int)HttpResult.Success)
            {
                //保存已接主线到数据管理器
                PlayerData.UpdateItemChange(_rec.ItemChange, strJson);
                PlayerData.UpdateQuests(_rec.missions, _rec.MissionsToAccept);
                PlayerData.PvEPower = _rec.CurPvEPower;

                // When the first NextID of the quest found under MainQuestID after the update
                // equals 99999, the talk ends and UI_ArenaRankUp's MainQuestOver is shown instead
                // of continuing through NextPanel.
                if (QuestWrapper.FindQuestInfo(QuestWrapper.MainQuestID).NextID[0] == 99999)
                {
                    Town_Manager.SceneCtrl.FinishTalk();
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ArenaRankUp.GetResName(), () =>
                    {
                        UI_ArenaRankUp panel = UIManager.GetArenaRankUp();
                        panel.MainQuestOver();
                    }));
                }
                else
                {
                    NextPanel(NextAutoNavi);
                }
            }
            else
            {
                Debug.Log(_rec.err);
            }
        }
    }

    static void ShowMainQuestOver()
    {
        UI_ArenaRankUp panel =UIManager.GetArenaRankUp();

        panel.MainQuestOver();
    }
}
