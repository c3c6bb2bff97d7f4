/*
 * Shows the detail screen for one rentable hero: its name, tags, description, hire cost, four
 * skill rows with press tips, and a 3D model framed by a camera made for it. The player can step
 * through the heroes in UI_RentHeroMain.s_HeroInfolist, swap the offered hero, start a challenge,
 * open a skill preview, or hire at the normal price or at the double price. Awake finds the
 * widgets, builds the skill rows and wires every button, and Init must run after it to fill the
 * screen for one NTM_RentHeroInfo; GoLeft, GoRight and a successful swap call Init again. The
 * model, and then the camera placed from it, load asynchronously on UIManager's coroutine host,
 * and the hire and swap requests act on an rt code in the server's reply. The static
 * s_RentheroIndex holds the slot index sent with hire and swap requests.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Screen component on the root object, which must also hold a UIPanel because Awake and Start read
/// its depth.
/// </summary>
public class UI_RentHeroCheck : MonoBehaviour
{
    /// <summary>
    /// 英雄疑问弹窗
    /// </summary>
    private GameObject m_GoTalk;

    /// <summary>
    /// Field of view that CreateCamera gives the model camera.
    /// </summary>
    private float m_Fov = 20f;
    private float m_Fov_arena = 22.5f;

    private UILabel m_LabHeroName;
    /// <summary>
    /// The three tag objects are switched on together only for heroes whose lengend is above zero.
    /// </summary>
    private GameObject m_GoTag1;
    private GameObject m_GoTag2;
    private GameObject m_GoTag3;
    private UILabel m_LabHeroDes;
    private UISprite m_SprUseItemIcon;
    private UISprite m_SprUseItemFram;
    private UILabel m_LabUseItemNum;
    /// <summary>
    /// Normal-price hire group from the prefab; m_RichRentGroup is a copy of it made once in Init
    /// for the double-price hire.
    /// </summary>
    private GameObject m_GoRentGroup;
    private GameObject m_RichRentGroup;
    /// <summary>
    /// Local position the double-price copy is moved to.
    /// </summary>
    private Transform m_TranRentGroupPos;
    private UIButton m_BtnChange;
    private UIButton m_BtnChallenge;
    private GameObject m_GoChange;
    private GameObject m_GoChallenge;
    private UIButton m_BtnPreview;
    private GameObject m_GoSkill;
    private GameObject m_GoSkillDes;
    private Transform m_TranSkillPos;
    private UIButton m_BtnColse;
    private UIButton m_BtnHelp;
    private UIButton m_BtnGoLeft;
    private UIButton m_BtnGoRight;
    /// <summary>
    /// ID of the scene's Hire NPC; its position, rotation and name are given to the hero model.
    /// </summary>
    private int m_NpcId;
    /// <summary>
    /// Hero shown now; this reference is the key into s_ChangeBtnDic and is searched for in
    /// s_HeroInfolist, so the same instance as in those collections must be passed to Init.
    /// </summary>
    private NTM_RentHeroInfo m_Heroinfo;
    private Transform m_TranModPos;
    private GameObject m_3DCamera;
    /// <summary>
    /// Hero model; each load replaces it and OnDestroy removes it.
    /// </summary>
    private GameObject m_NpcObj;
    /// <summary>
    /// Camera pose worked out in CreateCamera from the model's pose.
    /// </summary>
    private Vector3 m_Pos;
    private Quaternion m_Rot;
    private int m_HeroID;
    /// <summary>
    /// Press targets of the four skill rows, in the same order as m_SkillList, so index i pairs a
    /// row with a skill.
    /// </summary>
    private List<GameObject> m_SkillBtns;
    private List<tbl_SkillInfo> m_SkillList;
    /// <summary>
    /// Speech bubble object made by Init; the next Init destroys it before making a new one.
    /// </summary>
    private GameObject m_CurDialogObj;
   /// <summary>
   /// Set to true just before the skill preview opens.
   /// </summary>
   public static bool s_IsRentHeroPreview = false;
    private int m_index;
    /// <summary>
    /// Slot index sent to the server with hire and swap requests; Init, Preview and a swap update
    /// it.
    /// </summary>
    static public int s_RentheroIndex;
    /// <summary>
    /// Returns the one UI resource path of this screen, for loaders called as
    /// UICommon.LoadUIRes(GetResName(), ...), which is how this file opens other screens.
    /// </summary>
    static public List<string> GetResName()
    {
        return new List<string>()
        {
            "RentHero/UI_RentHeroCheck",
        };
    }

    private void Awake()
    {
        // Anchors six child groups to the screen through the shared UICommon helper.
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>() { transform.Find("jineng").GetComponent<UIAnchor>(),
                                                            transform.Find("anniu/guide").GetComponent<UIAnchor>(),
                                                            transform.Find("zhiyeshuoming").GetComponent<UIAnchor>(),
                                                            transform.Find("anniu/yulan_button").GetComponent<UIAnchor>(),
                                                            transform.Find("anniu/yingxiong").GetComponent<UIAnchor>(),
                                                            transform.Find("anniu/fanhui").GetComponent<UIAnchor>()}, gameObject,null);

        m_GoTalk = transform.Find("dialog").gameObject;
        // The bubble panel sits one depth above this screen so the bubble draws over it; Start
        // sets the same value again.
        m_GoTalk.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;

        UILabel talkLbl = transform.Find("dialog/talk_lbl").GetComponent<UILabel>();
        // Bottom-left pivot with ResizeHeight keeps the label's bottom edge fixed, so a longer
        // text grows upward; the background at the next step uses the same pivot to stay aligned.
        talkLbl.alignment = NGUIText.Alignment.Left;
        talkLbl.pivot = UIWidget.Pivot.BottomLeft;
        talkLbl.overflowMethod = UILabel.Overflow.ResizeHeight;

        transform.Find("dialog/talk_bg").GetComponent<UISprite>().pivot = UIWidget.Pivot.BottomLeft;
        // The dialog object stays hidden; Init passes it to NGuiHelper.SetVerticalDialog and keeps
        // the object that call returns.
        m_GoTalk.SetActive(false);

        m_LabHeroName = transform.Find("zhiyeshuoming/name_lbl").GetComponent<UILabel>();
        m_GoTag1 = transform.Find("zhiyeshuoming/jingying_di").gameObject;
        m_GoTag2 = transform.Find("zhiyeshuoming/yongbing_icon").gameObject;
        m_GoTag3 = transform.Find("zhiyeshuoming/chuanqiyongbing_lbl").gameObject;
        m_LabHeroDes = transform.Find("zhiyeshuoming/zhiyemiaoshu1").GetComponent<UILabel>();
        m_LabHeroDes.pivot = UIWidget.Pivot.Left;
        m_SprUseItemIcon = transform.Find("zhiyeshuoming/zhuangbei1/zhuangbei").GetComponent<UISprite>();
        m_SprUseItemFram = transform.Find("zhiyeshuoming/zhuangbei1/zhuangbeikuang").GetComponent<UISprite>();
        m_LabUseItemNum = transform.Find("zhiyeshuoming/zhuangbei1/meiguankabiaoti").GetComponent<UILabel>();
        m_LabUseItemNum.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_LabUseItemNum.pivot = UIWidget.Pivot.Left;
        m_GoRentGroup = transform.Find("zhiyeshuoming/guyong_zu").gameObject;
        m_TranRentGroupPos = transform.Find("zhiyeshuoming/pos");
        m_BtnChange = transform.Find("anniu/tiaozhan_but/anniu1").GetComponent<UIButton>();
        m_BtnChallenge = transform.Find("anniu/tiaozhan_but/anniu2").GetComponent<UIButton>();
        m_GoChange = transform.Find("anniu/tiaozhan_but/huanyige_wenzi").gameObject;
        m_GoChallenge = transform.Find("anniu/tiaozhan_but/tzcq_wenzi").gameObject;
        m_BtnPreview = transform.Find("anniu/yulan_button/yulan").GetComponent<UIButton>();
        // jinene0 is only a template and stays hidden; the visible rows are clones of it.
        m_GoSkill = transform.Find("jineng/jinene0").gameObject;
        m_GoSkill.SetActive(false);
        m_TranSkillPos = transform.Find("jineng/jinene2");

        m_SkillBtns = new List<GameObject>();
        // Runs for i = 1 to 4 and makes rows named jinene1 to jinene4, the names Init later looks
        // up.
        for (int i = 1; i < 5; i++)
        {
            GameObject go = Instantiate(m_GoSkill);
            go.transform.parent = m_GoSkill.transform.parent;
            go.transform.localScale = m_GoSkill.transform.localScale;
            // Each clone is moved down by the template-to-jinene2 gap times (i - 1); with the
            // template at y 0 and jinene2 at y -60, rows 1 to 4 land at 0, -60, -120 and -180.
            go.transform.localPosition = m_GoSkill.transform.localPosition + new Vector3(0, -(m_GoSkill.transform.localPosition.y - m_TranSkillPos.transform.localPosition.y) * (i - 1), 0);
            go.name = "jinene" + i;
            go.SetActive(true);

            GameObject btnGo = go.transform.Find("jinengtiao_di").gameObject;
            // Every row's background sends presses to the same handler, which tells rows apart by
            // comparing against m_SkillBtns.
            UIEventListener.Get(btnGo).onPress = OnPress;
            m_SkillBtns.Add(btnGo);
        }

        m_GoSkillDes = transform.Find("jineng/jinengmiaoshu").gameObject;
        m_GoSkillDes.SetActive(false);
        m_BtnColse = transform.Find("anniu/fanhui/liaolifanhui").GetComponent<UIButton>();
        m_BtnHelp = transform.Find("anniu/guide/guide_btn").GetComponent<UIButton>();
        m_BtnGoLeft = transform.Find("anniu/tubiao_zuo").GetComponent<UIButton>();
        m_BtnGoRight = transform.Find("anniu/tubiao_you").GetComponent<UIButton>();
        m_TranModPos = transform.Find("pos");

        // Wires each button once; Init only changes which of them are active or enabled.
        UIEventListener.Get(m_BtnChange.gameObject).onClick = ChangeHero;

        UIEventListener.Get(m_BtnChallenge.gameObject).onClick = Challenge;
        UIEventListener.Get(m_BtnPreview.gameObject).onClick = Preview;
        UIEventListener.Get(m_BtnColse.gameObject).onClick = Close;
        UIEventListener.Get(m_BtnHelp.gameObject).onClick = Help;
        UIEventListener.Get(m_BtnGoLeft.gameObject).onClick = GoLeft;
        UIEventListener.Get(m_BtnGoRight.gameObject).onClick = GoRight;
        // Rent is hooked to the normal group's chakanzhengrong button; the double-price copy made
        // in Init hides its own chakanzhengrong and uses jiechuguanxi instead.
        UIEventListener.Get(m_GoRentGroup.transform.Find("chakanzhengrong").gameObject).onClick = Rent;
        // The tip target is zhuangbei4_icon, found under the same parent as the cost item's icon.
        UIEventListener.Get(m_SprUseItemIcon.transform.parent.Find("zhuangbei4_icon").gameObject).onPress = ItemTip;
    }
    /// <summary>
    /// Finds the pressed row by reference; on press down, rows 0 and 1 get a top-right tip raised
    /// 30 units and rows 2 and 3 a bottom-right tip lowered 30 units, which keeps the lower tips
    /// from running off the bottom.
    /// </summary>
    private void OnPress(GameObject obj, bool state)
    {
        for (int i = 0; i < m_SkillBtns.Count; i++)
        {
            if (m_SkillBtns[i].gameObject == obj && state)
            {
                TipsBgType tipBg = TipsBgType.VerticalTopRight;
                Vector3 pos = new Vector3(0, 0, 0);
                if (i == 0 || i == 1)
                {
                    tipBg = TipsBgType.VerticalTopRight;
                    pos = new Vector3(0, 30, 0);
                }
                else
                {
                    tipBg = TipsBgType.VerticalBottomRight;
                    pos = new Vector3(0, -30, 0);

                }
                // The level given to the description is the hero's level minus the skill's
                // SkillPower, so lv 10 and SkillPower 3 give 7; m_SkillList must already be filled
                // by Init.
                string des = SkillWrapper.GetSkillDes(m_HeroID, m_SkillList[i], false, m_Heroinfo.lv - m_SkillList[i].SkillPower);
                UI_CommonTips.ShowVerticalTips(m_SkillBtns[i].transform.Find("Background").gameObject, des, tipBg, pos, 0);
            }
        }
        // Any release, whichever object sent it, hides the current tip.
        if (state == false)
        {
            UI_CommonTips.OffTips();
        }
    }
    /// <summary>
    /// Looks up the dialog list for the given ID and returns the Content of its first entry only,
    /// so the list must hold at least one entry.
    /// </summary>
    string getDialogID(int id)
    {
        int dialogId = 0;
        dialogId = id;
        List<tbl_DialogInfo> list = QuestWrapper.GetDialogList(dialogId);
        return list[0].Content;
    }
    public void Init(NTM_RentHeroInfo heroinfo, bool isPassChallenge = false,bool IsShowPassChalleng = false)
    {
        // Stops every coroutine on this component, including the NpcAction/NpcAction2 idle loop of
        // the previous model; work started on UIManager's coroutine host keeps running.
        StopAllCoroutines();

        // Removes the previous hero's bubble so switching heroes does not stack them.
        if (m_CurDialogObj)
        {
            Destroy(m_CurDialogObj);
        }
        m_Heroinfo = heroinfo;
        m_HeroID = heroinfo.id;
        // s_RentheroIndex changes only when the hero is a key in s_ChangeBtnDic; otherwise it
        // keeps the earlier slot.
        if (UI_RentHeroMain.s_ChangeBtnDic.ContainsKey(m_Heroinfo))
        {
             s_RentheroIndex = UI_RentHeroMain.s_ChangeBtnDic[m_Heroinfo];
        }
        
        // The left arrow is disabled at the first entry and also when IndexOf returns -1 for a
        // hero not in the list.
        if (UI_RentHeroMain.s_HeroInfolist.IndexOf(heroinfo) <= 0)
        {
            m_BtnGoLeft.isEnabled = false;
        }
        else
        {
            m_BtnGoLeft.isEnabled = true;
        }

        // The right arrow is disabled at the last entry; with three heroes, index 2 disables it.
        if (UI_RentHeroMain.s_HeroInfolist.IndexOf(heroinfo) >= UI_RentHeroMain.s_HeroInfolist.Count - 1)
        {
            m_BtnGoRight.isEnabled = false;
        }
        else
        {
            m_BtnGoRight.isEnabled = true;
        }

        // Heroes with lengend above zero show the tags and hide the swap button; lengend 1 also
        // hides the challenge button, while higher values show a bubble and offer the challenge
        // until it is passed.
        if (heroinfo.lengend > 0)
        {
            m_GoTag1.SetActive(true);
            m_GoTag2.SetActive(true);
            m_GoTag3.SetActive(true);
            m_GoChallenge.SetActive(true);
            m_BtnChange.gameObject.SetActive(false);
            m_GoChange.SetActive(false);

            if (heroinfo.lengend <=1)
            {
                m_BtnChallenge.gameObject.SetActive(false);
                m_GoChallenge.SetActive(false);
            }
            else
            {
                // A passed challenge shows the bubble text of dialog 90349 and hides the challenge
                // button; otherwise the button shows with the text of dialog 90348.
                if (isPassChallenge)
                {
                    string text = getDialogID(90349);
                    m_CurDialogObj = NGuiHelper.SetVerticalDialog(text, m_GoTalk, "talk_lbl", "talk_bg");
                    // Raises the bubble above this screen in the same way as the template.
                    m_CurDialogObj.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;
                    m_BtnChallenge.gameObject.SetActive(false);
                    m_GoChallenge.SetActive(false);
                }
                else
                {
                    m_BtnChallenge.gameObject.SetActive(true);
                    m_GoChallenge.SetActive(true);
                    string text = getDialogID(90348);
                    m_CurDialogObj = NGuiHelper.SetVerticalDialog(text, m_GoTalk, "talk_lbl", "talk_bg");
                    m_CurDialogObj.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;
                }
            }
        }
        else
        {
            m_GoTag1.SetActive(false);
            m_GoTag2.SetActive(false);
            m_GoTag3.SetActive(false);
            m_BtnChallenge.gameObject.SetActive(false);
            m_GoChallenge.SetActive(false);
            m_BtnChange.gameObject.SetActive(true);
            m_GoChange.SetActive(true);
        }

        // The normal group's labels are written again on each Init from the localized
        // UI_RentHeroCheck texts.
        m_GoRentGroup.transform.Find("choukao").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RentHeroCheck", "NormalPay");
        m_GoRentGroup.transform.Find("guyongshijian").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        m_GoRentGroup.transform.Find("guyongshijian").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        m_GoRentGroup.transform.Find("guyongshijian").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RentHeroCheck", "FiveFight");
        m_GoRentGroup.transform.Find("baozha_icon").gameObject.SetActive(false);
        m_GoRentGroup.transform.Find("5zhe").Rotate(0, 0, -43);
        m_GoRentGroup.transform.Find("5zhe").gameObject.SetActive(false);
        // The baozha_icon and 5zhe markers show only when the challenge is passed and the hero has
        // a nonzero lengend; in every other case both are hidden.
        if (isPassChallenge && heroinfo.lengend != 0)
        {
            m_GoRentGroup.transform.Find("baozha_icon").gameObject.SetActive(true);
            m_GoRentGroup.transform.Find("5zhe").gameObject.SetActive(true);
        }
        else
        {
            m_GoRentGroup.transform.Find("baozha_icon").gameObject.SetActive(false);
            m_GoRentGroup.transform.Find("5zhe").gameObject.SetActive(false);
        }

        // The double-price copy is made on the first Init and kept afterwards; it copies the
        // normal group as it stands, so every text and marker that must differ is written again
        // below.
        if (!m_RichRentGroup)
        {
            m_RichRentGroup = Instantiate(m_GoRentGroup);
            m_RichRentGroup.transform.parent = m_GoRentGroup.transform.parent;
            m_RichRentGroup.transform.localScale = new Vector3(1, 1, 1);
            m_RichRentGroup.transform.localPosition = m_TranRentGroupPos.localPosition;
            // Only the copy's jiechuguanxi button opens the double-price hire; its chakanzhengrong
            // copy is hidden further down.
            UIEventListener.Get(m_RichRentGroup.transform.Find("jiechuguanxi").gameObject).onClick = RichRent;
        }

        m_RichRentGroup.transform.Find("baozha_icon").gameObject.SetActive(false);
        m_RichRentGroup.transform.Find("5zhe").gameObject.SetActive(false);
        if (isPassChallenge && heroinfo.lengend != 0)
        {
            m_RichRentGroup.transform.Find("baozha_icon").gameObject.SetActive(true);
            m_RichRentGroup.transform.Find("5zhe").gameObject.SetActive(true);
        }
        else
        {
            m_RichRentGroup.transform.Find("baozha_icon").gameObject.SetActive(false);
            m_RichRentGroup.transform.Find("5zhe").gameObject.SetActive(false);
        }

        m_RichRentGroup.transform.Find("choukao").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RentHeroCheck", "DoublePay");
        m_RichRentGroup.transform.Find("guyongshijian").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        m_GoRentGroup.transform.Find("guyongshijian").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        m_RichRentGroup.transform.Find("guyongshijian").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RentHeroCheck", "TenFight");
        m_RichRentGroup.transform.Find("chakanzhengrong").gameObject.SetActive(false);
        m_RichRentGroup.transform.Find("guyong_wenzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RentHeroCheck", "FullHire");

        // cost holds the item ID at 0, a base amount at 1 and an amount added per level above 1 at
        // 2; cost {id, 100, 20} at lv 4 shows ×160 (20 × 3 + 100), the same formula ItemTip uses.
        NGuiHelper.ChangeIconByID(m_SprUseItemIcon, heroinfo.cost[0]);
        NGuiHelper.ChangeSmallFrameByID(m_SprUseItemFram, heroinfo.cost[0]);
        // Static hero table row, used for the description and for the first entry of each of the
        // four skill arrays.
        tbl_HeroInfo heroinfo2 = HeroWrapper.FindHeroInfo(m_HeroID);
        m_LabUseItemNum.text = "×" + (heroinfo.cost[2] * (heroinfo.lv - 1) + heroinfo.cost[1]);

        // Only the first ID of each SkillN array is shown.
        tbl_SkillInfo skill0 = SkillWrapper.FindSkillInfo(heroinfo2.Skill0[0]);
        tbl_SkillInfo skill1 = SkillWrapper.FindSkillInfo(heroinfo2.Skill1[0]);
        tbl_SkillInfo skill2 = SkillWrapper.FindSkillInfo(heroinfo2.Skill2[0]);
        tbl_SkillInfo skill3 = SkillWrapper.FindSkillInfo(heroinfo2.Skill3[0]);
        m_SkillList = new List<tbl_SkillInfo>();
        m_SkillList.Add(skill0);
        m_SkillList.Add(skill1);
        m_SkillList.Add(skill2);
        m_SkillList.Add(skill3);

        // Fills the rows that Awake named jinene1 to jinene4, in the order of m_SkillList.
        for (int i = 0; i < m_SkillList.Count; i++)
        {
            UILabel nameLbl = transform.Find("jineng/jinene" + (i + 1) + "/jinengmingcheng").GetComponent<UILabel>();
            nameLbl.text = m_SkillList[i].Name;
            nameLbl.pivot = UIWidget.Pivot.Left;
            nameLbl.overflowMethod = UILabel.Overflow.ResizeFreely;

            UISprite sprSkillIcon = transform.Find("jineng/jinene" + (i + 1) + "/jinengtubiao").GetComponent<UISprite>();
            NGuiHelper.ChangeSkillIconByID(sprSkillIcon, m_SkillList[i].ID);

            UISprite sprZhuangtaiIcon = transform.Find("jineng/jinene" + (i + 1) + "/xiaotubiao").GetComponent<UISprite>();

            // A StateID of -1 or less hides the state icon; otherwise the icon sits 15 units to
            // the right of the name's drawn width, so a 120-wide name puts it 135 units right of
            // the label.
            if (m_SkillList[i].StateID > -1)
            {
                NGuiHelper.ChangeAbnormalStateIconByID(sprZhuangtaiIcon, m_SkillList[i].StateID);
                sprZhuangtaiIcon.transform.localPosition = nameLbl.transform.localPosition + new Vector3(nameLbl.drawingDimensions.z - nameLbl.drawingDimensions.x + 15, 0, 0);
            }
            else
            {
                sprZhuangtaiIcon.gameObject.SetActive(false);
            }
        }

        m_LabHeroName.text = ResWrapper.GetName(heroinfo.id);
        NGuiHelper.SetItemRareWithoutOutline(m_LabHeroName, heroinfo.rare);

        m_LabHeroDes.text = heroinfo2.Description;
        // The NPC is the Hire-type one for the currently loaded scene; its table entry gives the
        // model's place, facing and name.
        m_NpcId = GameData.FindNpcInfoByLevelAndType(SceneMgr.LoadedSceneName, NpcTypeEnum.Hire).ID;
        tbl_NpcInfo npcInfo = GameData.FindNpcInfo(m_NpcId);

        List<string> resNameList = new List<string>();
        // The model path and all weapon paths go into one bundle load, so the callback runs only
        // when the model and its weapons are both ready.
        resNameList.Add(HeroWrapper.FindHero3DPath(heroinfo.id));
        for (int i = 0; i < ModelHelper.GetHeroWeaponResPath(heroinfo.id).Length; i++)
        {
            resNameList.Add(ModelHelper.GetHeroWeaponResPath(heroinfo.id)[i]);
        }

        // The bundle load runs on the UIManager coroutine host, so StopAllCoroutines on this
        // screen does not cancel it, nor does closing the screen. Its callback therefore does
        // nothing once this screen is destroyed, and destroys any model already present before
        // creating the new one.
        UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(
            resNameList, delegate()
            {
                if (this == null)
                {
                    return;
                }
                if (m_NpcObj != null)
                {
                    Destroy(m_NpcObj);
                }

                List<tbl_HeroGemEffect> gemlist = GameData.GetHeroGemEffect(heroinfo.id, heroinfo.rare);
                tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(heroinfo.id);

                m_NpcObj = ResourceMgr.CreateGameObject(HeroWrapper.FindHero3DPath(heroinfo.id));
                m_NpcObj.transform.localPosition = GlobalTools.Float3ToVector3(npcInfo.Position);
                m_NpcObj.transform.localEulerAngles = GlobalTools.Float3ToVector3(npcInfo.Rotation);
                // The table's Scale is applied on all three axes.
                m_NpcObj.transform.localScale = new Vector3(heroInfo.Scale, heroInfo.Scale, heroInfo.Scale);
                m_NpcObj.name = npcInfo.Name;
                // Loop wrap keeps the stand clip playing during the random waits of the idle loop.
                m_NpcObj.animation.wrapMode = WrapMode.Loop;

                // The idle loop runs on this component, so the next Init's StopAllCoroutines ends
                // it.
                StartCoroutine(NpcAction());
                
                // The shadow and weapon are added after the model exists, keyed by the hero ID.
                ModelHelper.AddShadow(m_NpcObj.transform,heroinfo .id );
                ModelHelper.ChangeWeapon(m_NpcObj.transform, heroinfo.id);

                // Gives the model a collider that the raycast in ModClick can hit.
                CapsuleCollider collider = m_NpcObj.AddComponent<CapsuleCollider>();
                collider.isTrigger = false;
                collider.center = new Vector3(0, 0.68f, 0);
                collider.radius = 0.5f;
                collider.height = 2.5f;

                // The camera is made only after the model, because CreateCamera reads m_NpcObj's
                // position and angles.
                CreateCamera();

                // When requested, loads the UI_RentHeroPassChallenge resources and gets that
                // screen from UIManager.
                if (IsShowPassChalleng)
                {
                    StartCoroutine(UICommon.LoadUIRes(
                        UI_RentHeroPassChallenge.GetResName(),
                        delegate()
                        {
                            UI_RentHeroPassChallenge ui = UIManager.GetRentHeroPassChallenge();
                        }));
                }
            }));
    }

    /// <summary>
    /// Plays stand, waits a random 2 to 8 seconds, plays win for the clip's full length, returns to
    /// stand and then starts NpcAction2 by name; the two routines hand over to each other until
    /// this component's coroutines are stopped.
    /// </summary>
    private IEnumerator NpcAction()
    {
        m_NpcObj.animation.Play("stand");
        yield return new WaitForSeconds(Random.RandomRange(2f, 8f));
        m_NpcObj.animation.Stop();
        m_NpcObj.animation.Play("win");
        yield return new WaitForSeconds(m_NpcObj.animation.GetClip("win").length);
        m_NpcObj.animation.Play("stand");
        StartCoroutine("NpcAction2");
        StopCoroutine("NpcAction");
    }

    /// <summary>
    /// Same cycle as NpcAction without the opening stand, then hands back to NpcAction by name.
    /// </summary>
    private IEnumerator NpcAction2()
    {
        yield return new WaitForSeconds(Random.RandomRange(2f, 8f));
        m_NpcObj.animation.Stop();
        m_NpcObj.animation.Play("win");
        yield return new WaitForSeconds(m_NpcObj.animation.GetClip("win").length);
        m_NpcObj.animation.Play("stand");
        StartCoroutine("NpcAction");
        StopCoroutine("NpcAction2");
    }

    /// <summary>
    /// Shows the previous hero in the list; the RENT_HERO_GUIDE flag is passed as isPassChallenge
    /// and the pass-challenge screen is not opened.
    /// </summary>
    private void GoLeft(GameObject go)
    {
        if (UI_RentHeroMain.s_HeroInfolist.IndexOf(m_Heroinfo) <= 0)
        {
            return;
        }

        Init(UI_RentHeroMain.s_HeroInfolist[UI_RentHeroMain.s_HeroInfolist.IndexOf(m_Heroinfo) - 1], PlayerData.GetFlagValueEx(e_Flag_Extend.RENT_HERO_GUIDE));
    }

    /// <summary>
    /// Shows the next hero in the list, with the same flag passed as isPassChallenge.
    /// </summary>
    private void GoRight(GameObject go)
    {
        if (UI_RentHeroMain.s_HeroInfolist.IndexOf(m_Heroinfo) >= UI_RentHeroMain.s_HeroInfolist.Count - 1)
        {
            return;
        }

        Init(UI_RentHeroMain.s_HeroInfolist[UI_RentHeroMain.s_HeroInfolist.IndexOf(m_Heroinfo) + 1], PlayerData.GetFlagValueEx(e_Flag_Extend.RENT_HERO_GUIDE));
    }

    /// <summary>
    /// On press, shows a tip for the cost item with the level-scaled amount; on release, hides all
    /// picture tips.
    /// </summary>
    private void ItemTip(GameObject go, bool isPressed)
    {
        if (isPressed)
        {
            UI_PicTips.ShowSimpleTips(go.transform.Find("Background").gameObject, m_Heroinfo.cost[0], m_Heroinfo.cost[2] * (m_Heroinfo.lv - 1) + m_Heroinfo.cost[1],
                                   PicTipsBgType.VerticalTopLeft, go.transform.localPosition);
        }
        else
        {
            UI_PicTips.OffAllTips();
        }
    }

    /// <summary>
    /// Leaves through returnBack, as the Escape callback set in Update does.
    /// </summary>
    private void Close(GameObject go)
    {
        returnBack();
    }

    /// <summary>
    /// Loads the game introduction, gives it the UI_RentHeroMain key and shows it as a popup.
    /// </summary>
    private void Help(GameObject go)
    {
        StartCoroutine(UICommon.LoadUIRes(
          UI_GameIntroduction.GetResName(),
           delegate()
           {
               UI_GameIntroduction ui = UIManager.GetGameIntroduction();
               ui.InitData("UI_RentHeroMain");
               NGuiHelper.NGuiPopup(ui.gameObject, null);
           }));
    }

    /// <summary>
    /// Before hiring, the slots in s_ChangeBtnIndexDic are checked. If one with a type other than
    /// -1 holds a hero the player already owns, a confirm dialog is shown. Confirming sends the
    /// hire, and a successful one drops that hero from the roster and the team. Only the first
    /// matching slot is handled, because the loop returns there.
    /// </summary>
    private void Rent(GameObject go)
    {
        // Set on every hire press, before any VIP or slot check.
        UI_SkipComboSkill.s_FromType = FromType.RentHeroCheck;
        // Heroes with lengend 0 skip the VIP check; others need the RENT_HERO_GUIDE flag or a VIP
        // level of at least 6, and without either only the NeedVip6 hint appears.
        if (m_Heroinfo.lengend == 0)
        {
            
                foreach (int s in UI_RentHeroMain.s_ChangeBtnIndexDic.Keys)
                {
                    // A local copy of the key is taken so that the confirm delegate captures this
                    // slot's key.
                    int index = s;
                    if (UI_RentHeroMain.s_ChangeBtnIndexDic[index].type != -1  && HeroWrapper.GetHeroByID(UI_RentHeroMain.s_ChangeBtnIndexDic[index].id) != null&&PlayerData.Heros.Contains(HeroWrapper.GetHeroByID(UI_RentHeroMain.s_ChangeBtnIndexDic[index].id)))
                    {
                        StartCoroutine(UICommon.LoadUIRes(
                          UI_ConfirmDialogModel1.GetResName(),
                          delegate()
                          {
                              UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_RentHeroCheck", "ConfirmChange"), GameData.GetLocalText("UI_RentHeroCheck", "ConfirmChangeContent"), GameData.GetLocalText("UI_PvPDailyReward", "Confirm"),
                                                       delegate() //确认
                                                       {
                                                           // Passes the slot's hero ID so that the success
                                                           // handler removes that hero; the cancel action is
                                                           // null.
                                                           RentSendMsg(UI_RentHeroMain.s_ChangeBtnIndexDic[index].id);
                                                       }
                                                       , null);
                          }));
                        return;
                    }
                }
                // Reached only when no slot matched, so the hire is sent with no hero to replace.
                RentSendMsg();
        
        }
        else
        {
            if (PlayerData.GetFlagValueEx(e_Flag_Extend.RENT_HERO_GUIDE))
            {
                foreach (int s in UI_RentHeroMain.s_ChangeBtnIndexDic.Keys)
                {
                    int index = s;
                    if (UI_RentHeroMain.s_ChangeBtnIndexDic[index].type != -1 && HeroWrapper.GetHeroByID(UI_RentHeroMain.s_ChangeBtnIndexDic[index].id) != null && PlayerData.Heros.Contains(HeroWrapper.GetHeroByID(UI_RentHeroMain.s_ChangeBtnIndexDic[index].id)))
                    {
                        StartCoroutine(UICommon.LoadUIRes(
                          UI_ConfirmDialogModel1.GetResName(),
                          delegate()
                          {
                              UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_RentHeroCheck", "ConfirmChange"), GameData.GetLocalText("UI_RentHeroCheck", "ConfirmChangeContent"), GameData.GetLocalText("UI_PvPDailyReward", "Confirm"),
                                                       delegate() //确认
                                                       {
                                                           RentSendMsg(UI_RentHeroMain.s_ChangeBtnIndexDic[index].id);
                                                       }
                                                       , null);
                          }));
                        return;
                    }
                }
                RentSendMsg();
            }
            else
            {
                // Without the guide flag, a legendary hire needs VIP level 6 or higher.
                if (PlayerData.VipLevel >= 6)
                {
                    foreach (int s in UI_RentHeroMain.s_ChangeBtnIndexDic.Keys)
                    {
                        int index = s;
                        if (UI_RentHeroMain.s_ChangeBtnIndexDic[index].type != -1 && HeroWrapper.GetHeroByID(UI_RentHeroMain.s_ChangeBtnIndexDic[index].id) != null && PlayerData.Heros.Contains(HeroWrapper.GetHeroByID(UI_RentHeroMain.s_ChangeBtnIndexDic[index].id)))
                        {
                            StartCoroutine(UICommon.LoadUIRes(
                              UI_ConfirmDialogModel1.GetResName(),
                              delegate()
                              {
                                  UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_RentHeroCheck", "ConfirmChange"), GameData.GetLocalText("UI_RentHeroCheck", "ConfirmChangeContent"), GameData.GetLocalText("UI_PvPDailyReward", "Confirm"),
                                                           delegate() //确认
                                                           {
                                                               RentSendMsg(UI_RentHeroMain.s_ChangeBtnIndexDic[index].id);
                                                           }
                                                           , null);
                              }));
                            return;
                        }
                    }
                    RentSendMsg();
                }
                else
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_RentHeroCheck", "NeedVip6"));

                }
            }
        }
    }
    /// <summary>
    /// Sends a hire request with 0 as its first argument (RichRentSendMsg sends 1) and the current
    /// slot; rt success applies item changes and closes, rt 2 shows AlreadyHired, rt 4 names the
    /// missing cost item and opens a way to get it, and other rt values or a failed transport do
    /// nothing.
    /// </summary>
    void RentSendMsg(int changeHeroId = 0) {
        HttpCmd cmd = HttpCmd.CmdHire(0, s_RentheroIndex);
        StartCoroutine(HttpBase.SendMsg(
         cmd,
         delegate(HttpResult ret, string strJson)
         {
             if (ret == HttpResult.Success)
             {
                 Debug.Log("CmdHire:" + strJson);
                 PELVATIA_RentHero res = GameJson.ToObject<PELVATIA_RentHero>(strJson);

                 if (res.rt == (int)HttpResult.Success)
                 {
                     UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_RentHeroCheck", "HireSuccess"));
                     PlayerData.UpdateItemChange(res.ItemChange, strJson);
                     // The hired hero that this one replaces leaves the roster and the team only now.
                     if (changeHeroId != 0)
                     {
                         PlayerData.Heros.Remove(HeroWrapper.GetHeroByID(changeHeroId));
                         HeroWrapper.HeroTeamOff(changeHeroId);
                     }

                     // After a successful hire, leaves this screen and returns to the previous UI.
                     Close(null);
                 }
                 else if (res.rt == 2)
                 {
                     UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_RentHeroCheck", "AlreadyHired"));
                 }
                 else if (res.rt == 4)
                 {
                     UnityEngine.Debug.Log("rt==" + res.rt);
                     // The hint starts with the name of the cost item, cost[0].
                     UI_Tips.MessageHint(gameObject, GameData.FindItemInfo(m_Heroinfo.cost[0]).Name + GameData.GetLocalText("UI_RentHeroCheck", "NotEnough"));
                     OpenGetItemWindow(m_Heroinfo);
                 }
             }
         },
        0,
        6f, true));
    }
    /// <summary>
    /// Picks a way to get the cost item by its ID: 50002 opens the coin-to-gold UI, IDs from 51001
    /// to 51223 inclusive open the food cooking popup, and any other ID opens the hero get-path
    /// screen.
    /// </summary>
    private void OpenGetItemWindow(NTM_RentHeroInfo info)
    {
        if (info.cost[0] == 50002)
        {
            UI_GoldStone.CreateNoCoinGoGoldUI(null, null);
        }
        else if (info.cost[0] >= 51001 && info.cost[0] <= 51223)//食物
        {
            StartCoroutine(UICommon.LoadUIRes(
                UI_FoodLv3.GetResName(),
             delegate()
             {
                 UI_FoodLv3 ui = UIManager.GetFoodLv3();
                 // The food popup becomes a child of this screen, so destroying this screen
                 // destroys it too.
                 ui.transform.parent = transform;
                 
                 tbl_FoodInfo food = GameData.FindFoodInfo(info.cost[0]);
                 // The cooking popup opens for that food with a count of 1.
                 ui.InitCookData(food, 1);
                 NGuiHelper.NGuiPopup(ui.gameObject, null);

             }));
        }
        else
        {
            List<string> resNameList = UI_HeroGetPath.GetResName();
            // Started on UIManager's coroutine host rather than on this component, so this
            // screen's StopAllCoroutines does not cancel it.
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(
                resNameList,
                delegate()
                {
                    UIManager.GetHeroGetPath().InitData(info.cost[0], delegate()//returnModle
                    {
                    }, delegate()//updateModle
                    {
                        // The count label is the food popup's, which this screen does not hold for an item that is no food.
                        Transform num = transform.Find("foodLv3/data/num");
                        if (num != null)
                        {
                            UILabel label = num.GetComponent<UILabel>();
                            label.text = ItemWrapper.GetItemCount(info.cost[0]).ToString();
                        }
                    });
                }));
            
        }
    }

    /// <summary>
    /// Double-price hire request; the only difference from RentSendMsg is the first argument, 1,
    /// and its rt handling is the same.
    /// </summary>
    void RichRentSendMsg(int changeHeroId = 0) {
        HttpCmd cmd = HttpCmd.CmdHire(1, s_RentheroIndex);
        StartCoroutine(HttpBase.SendMsg(
         cmd,
         delegate(HttpResult ret, string strJson)
         {
             if (ret == HttpResult.Success)
             {
                 Debug.Log("CmdHire:" + strJson);
                 PELVATIA_RentHero res = GameJson.ToObject<PELVATIA_RentHero>(strJson);

                 if (res.rt == (int)HttpResult.Success)
                 {
                     UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_RentHeroCheck", "HireSuccess"));
                     PlayerData.UpdateItemChange(res.ItemChange, strJson);
                     // The hired hero that this one replaces leaves the roster and the team only now.
                     if (changeHeroId != 0)
                     {
                         PlayerData.Heros.Remove(HeroWrapper.GetHeroByID(changeHeroId));
                         HeroWrapper.HeroTeamOff(changeHeroId);
                     }

                     Close(null);
                 }
                 else if (res.rt == 2)
                 {
                     UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_RentHeroCheck", "AlreadyHired"));
                 }
                 else if (res.rt == 4)
                 {
                     UnityEngine.Debug.Log("rt==" + res.rt);
                     UI_Tips.MessageHint(gameObject, GameData.FindItemInfo(m_Heroinfo.cost[0]).Name + GameData.GetLocalText("UI_RentHeroCheck", "NotEnough"));
                     OpenGetItemWindow(m_Heroinfo);
                 }
             }
         },
    0,
    6f, true));
    }
    /// <summary>
    /// Same checks and confirm flow as Rent, but it ends in the double-price request and does not
    /// set UI_SkipComboSkill.s_FromType.
    /// </summary>
    private void RichRent(GameObject go)
    {
        if (m_Heroinfo.lengend == 0)
        {
                // Same slot scan as in Rent: the first owned hero in a slot whose type is not -1
                // triggers the confirm dialog.
                foreach (int s in UI_RentHeroMain.s_ChangeBtnIndexDic.Keys)
                {
                    int index = s;
                    if (UI_RentHeroMain.s_ChangeBtnIndexDic[index].type != -1 && HeroWrapper.GetHeroByID(UI_RentHeroMain.s_ChangeBtnIndexDic[index].id) != null && PlayerData.Heros.Contains(HeroWrapper.GetHeroByID(UI_RentHeroMain.s_ChangeBtnIndexDic[index].id)))
                    {
                        StartCoroutine(UICommon.LoadUIRes(
                          UI_ConfirmDialogModel1.GetResName(),
                          delegate()
                          {
                              UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_RentHeroCheck", "ConfirmChange"), GameData.GetLocalText("UI_RentHeroCheck", "ConfirmChangeContent"), GameData.GetLocalText("UI_PvPDailyReward", "Confirm"),
                                                       delegate() //确认
                                                       {
                                                           RichRentSendMsg(UI_RentHeroMain.s_ChangeBtnIndexDic[index].id);
                                                       }
                                                       , null);
                          }));
                        return;
                    }
                }
                RichRentSendMsg();
        }
        else
        {
            if (PlayerData.GetFlagValueEx(e_Flag_Extend.RENT_HERO_GUIDE))
            {
                foreach (int s in UI_RentHeroMain.s_ChangeBtnIndexDic.Keys)
                {
                    int index = s;
                    if (UI_RentHeroMain.s_ChangeBtnIndexDic[index].type != -1 && HeroWrapper.GetHeroByID(UI_RentHeroMain.s_ChangeBtnIndexDic[index].id) != null && PlayerData.Heros.Contains(HeroWrapper.GetHeroByID(UI_RentHeroMain.s_ChangeBtnIndexDic[index].id)))
                    {
                        StartCoroutine(UICommon.LoadUIRes(
                          UI_ConfirmDialogModel1.GetResName(),
                          delegate()
                          {
                              UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_RentHeroCheck", "ConfirmChange"), GameData.GetLocalText("UI_RentHeroCheck", "ConfirmChangeContent"), GameData.GetLocalText("UI_PvPDailyReward", "Confirm"),
                                                       delegate() //确认
                                                       {
                                                           RichRentSendMsg(UI_RentHeroMain.s_ChangeBtnIndexDic[index].id);
                                                       }
                                                       , null);
                          }));
                        return;
                    }
                }
                RichRentSendMsg();
            }
            else
            {
                // Without the guide flag, the double-price hire of a legendary hero also needs VIP
                // level 6.
                if (PlayerData.VipLevel >= 6)
                {
                    foreach (int s in UI_RentHeroMain.s_ChangeBtnIndexDic.Keys)
                    {
                        int index = s;
                        if (UI_RentHeroMain.s_ChangeBtnIndexDic[index].type != -1 && HeroWrapper.GetHeroByID(UI_RentHeroMain.s_ChangeBtnIndexDic[index].id) != null && PlayerData.Heros.Contains(HeroWrapper.GetHeroByID(UI_RentHeroMain.s_ChangeBtnIndexDic[index].id)))
                        {
                            StartCoroutine(UICommon.LoadUIRes(
                              UI_ConfirmDialogModel1.GetResName(),
                              delegate()
                              {
                                  UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_RentHeroCheck", "ConfirmChange"), GameData.GetLocalText("UI_RentHeroCheck", "ConfirmChangeContent"), GameData.GetLocalText("UI_PvPDailyReward", "Confirm"),
                                                           delegate() //确认
                                                           {
                                                               RichRentSendMsg(UI_RentHeroMain.s_ChangeBtnIndexDic[index].id);
                                                           }
                                                           , null);
                              }));
                            return;
                        }
                    }
                    RichRentSendMsg();
                }
                else
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_RentHeroCheck", "NeedVip6"));

                }
            }
        }
    }
    /// <summary>
    /// Drops the current hero from s_HeroInfolist first, then asks for the new mercenary list and
    /// takes the entry at s_RentheroIndex as the replacement.
    /// </summary>
    private void GetChangeHeroInfo()
    {
        UI_RentHeroMain.s_HeroInfolist.Remove(m_Heroinfo);
        HttpCmd cmd = HttpCmd.CmdGethireinfo();
       // Runs on UIManager's coroutine host, so the StopAllCoroutines in the Init this request
       // ends with cannot cancel it.
       UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(
           cmd,
           delegate(HttpResult ret, string strJson)
           {
               if (ret == HttpResult.Success)
               {
                   Debug.Log("GetRentList:" + strJson);
                   PELVATIA_Mercenaries res = GameJson.ToObject<PELVATIA_Mercenaries>(strJson);

                   if (res.rt == (int)HttpResult.Success)
                   {
                       // The new hero is mapped to the same slot if it is not yet a key, then
                       // appended, so it moves to the end of the list: with A, B, C and B swapped,
                       // the order becomes A, C, B' and the right arrow is disabled.
                       if (!UI_RentHeroMain.s_ChangeBtnDic.ContainsKey(res.Mercenaries[s_RentheroIndex]))
                       {
                           UI_RentHeroMain.s_ChangeBtnDic.Add(res.Mercenaries[s_RentheroIndex], s_RentheroIndex);
                       }
                       UI_RentHeroMain.s_HeroInfolist.Add(res.Mercenaries[s_RentheroIndex]);
                       Init(res.Mercenaries[s_RentheroIndex], PlayerData.GetFlagValueEx(e_Flag_Extend.RENT_HERO_GUIDE));

                   }

               }
           },
           0,
           6f, true));
    }
    /// <summary>
    /// Needs VIP level 3; VipCounts[106] counts swaps, so while it is below 2 the confirm shows the
    /// free swap number (count 0 shows 1), and from 2 on the price comes from
    /// GetCostByTypeAndTimes(27, count + 1).
    /// </summary>
    private void ChangeHero(GameObject go)
    {
        if (PlayerData.VipLevel < 3)
        {
            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_RentHeroCheck", "NeedVip3"));
            return;
        }
        if (!PlayerData.VipCounts.ContainsKey(106) || PlayerData.VipCounts[106] < 2)
        {
            if (!PlayerData.VipCounts.ContainsKey(106))
            {
                // Adds the counter key as 0, so reading it for the text and incrementing it after
                // success cannot throw.
                PlayerData.VipCounts.Add(106, 0);
            }

            StartCoroutine(
            UICommon.LoadUIRes(
            UI_ConfirmDialogModel1.GetResName(),
            delegate()
            {
                UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_RentHeroCheck", "changeMecenary"), string.Format(GameData.GetLocalText("UI_RentHeroCheck", "freeTimes"), PlayerData.VipCounts[106] + 1), GameData.GetLocalText("UI_PvPDailyReward", "Confirm"),
                                         delegate() //确认
                                         {
                                             HttpCmd cmd = HttpCmd.CmdBuyRentHero(27, s_RentheroIndex);
                                             StartCoroutine(HttpBase.SendMsg(
                                              cmd,
                                              delegate(HttpResult ret, string strJson)
                                              {
                                                  if (ret == HttpResult.Success)
                                                  {
                                                      Debug.Log("changeRentHero:" + strJson);
                                                      PELVATIA_ChangeRentHero res = GameJson.ToObject<PELVATIA_ChangeRentHero>(strJson);

                                                      if (res.rt == (int)HttpResult.Success)
                                                      {
                                                          // The counter rises only after the server returns
                                                          // success; then item changes are applied and the
                                                          // replacement hero is fetched.
                                                          PlayerData.VipCounts[106]++;

                                                          PlayerData.UpdateItemChange(res.ItemChange, strJson);
                                                          GetChangeHeroInfo();
                                                      }
                                                      else
                                                      {
                                                          Debug.Log("Change failed");
                                                      }

                                                  }
                                              },
                                                 0,
                                                 6f, true));

                                         }
                                         , null);
            }));
        }
        else
        {
            // At count 2, the price asked is the one for swap number 3.
            int count = PlayerData.VipCounts[106];
            int cost = GameData.GetCostByTypeAndTimes(27, count + 1);

            StartCoroutine(
            UICommon.LoadUIRes(
            UI_ConfirmDialogModel3.GetResName(),
            delegate()
            {
                UIManager.GetConfirmDialogModel3().InitUI(GameData.GetLocalText("UI_RentHeroCheck", "changeMecenary"), string.Format(GameData.GetLocalText("UI_RentHeroCheck", "DiamonChangeMecenary"), cost, count + 1), GameData.GetLocalText("UI_Arena", "Buy"), cost, CoinTypeInfo.diamond,
                                         delegate() //确认
                                         {
                                             // Diamonds are checked on the client before any
                                             // request; if there are too few, the recharge prompt
                                             // opens and nothing is sent.
                                             if (cost > PlayerData.Diamond)
                                             {
                                                 UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(null);
                                                 return;

                                             }
                                             HttpCmd cmd = HttpCmd.CmdBuyRentHero(27, s_RentheroIndex);
                                             StartCoroutine(HttpBase.SendMsg(
                                              cmd,
                                              delegate(HttpResult ret, string strJson)
                                              {
                                                  if (ret == HttpResult.Success)
                                                  {
                                                      Debug.Log("changeRentHero:" + strJson);
                                                      PELVATIA_ChangeRentHero res = GameJson.ToObject<PELVATIA_ChangeRentHero>(strJson);

                                                      if (res.rt == (int)HttpResult.Success)
                                                      {
                                                          PlayerData.VipCounts[106]++;

                                                          PlayerData.UpdateItemChange(res.ItemChange, strJson);
                                                          GetChangeHeroInfo();
                                                      }
                                                      else
                                                      {
                                                          Debug.Log("Change failed");
                                                      }

                                                  }
                                              },
                                                 0,
                                                 6f, true));
                                         }
                                         , null);
            }));
        }
    }
    /// <summary>
    /// Loads the challenge screen and starts it in RentChallenge mode.
    /// </summary>
    private void Challenge(GameObject go)
    {
        StartCoroutine(UICommon.LoadUIRes(
          UI_RentHeroChallenge.GetResName(),
        delegate() 
        {
            UI_RentHeroChallenge ui = UIManager.GetRentHeroChallenge();
            ui.Init(Enum_RentHeroType.RentChallenge);
        }));
        
    }

    /// <summary>
    /// Starts the loading screen, then opens the skill preview for this hero, hides the town scene
    /// and destroys this screen, whose OnDestroy removes the model and camera.
    /// </summary>
    private void Preview(GameObject go)
    {
        UIManager.GetLoading().StartLoadModule(99f, 2, -1);
        List<string> previewResList = UI_HeroSkillPreview.GetResName();
        StartCoroutine(UICommon.LoadUIRes(
             previewResList,
             delegate()
             {
                 // Uses the indexer without a ContainsKey check, so m_Heroinfo must be a key in
                 // s_ChangeBtnDic.
                 s_RentheroIndex = UI_RentHeroMain.s_ChangeBtnDic[m_Heroinfo];
                 s_IsRentHeroPreview = true;
                 UI_HeroSkillPreview ui = UIManager.GetHeroSkillPreview();
                 ui.InitData(m_HeroID);
                 Town_Manager.SceneCtrl.ShowAll(false);
                 UIManager.DestroyRentHeroCheck();

             }));
    }

    /// <summary>
    /// Loads the camera prefab on UIManager's coroutine host; the callback returns if this screen
    /// is already destroyed and replaces any earlier camera.
    /// </summary>
    void CreateCamera()
    {
        List<string> resNameList = new List<string>();
        resNameList.Add("Prefabs/Cutscenes/ComboSkill/ComboSkillCamera");
        UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(
            resNameList, 
            delegate()
            {
                if (this == null)
                {
                    return;
                }
                if (m_3DCamera != null)
                {
                    Destroy(m_3DCamera);
                }

                m_3DCamera = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/ComboSkill/ComboSkillCamera");
                Vector3 pos = m_3DCamera.transform.localPosition;
                Quaternion tmpRot = m_3DCamera.transform.localRotation;

                // First poses the camera at the model plus (0, 5.7, 0), since 1.5 × 3.8 = 5.7,
                // turned by the model's angles plus (3, 10, 0).
                m_3DCamera.transform.position = m_NpcObj.transform.position+new Vector3(0,1.5f,0)*3.8f;
                m_3DCamera.transform.rotation = Quaternion.Euler(m_NpcObj.transform.eulerAngles +new Vector3(3,10,0));


                Vector3 angle = m_3DCamera.transform.eulerAngles;
                // The final rotation keeps that temporary yaw minus 180 and sets pitch to 2.5; a
                // model yawed 30 gives a temporary yaw of 40 and a final yaw of -140.
                m_Rot = Quaternion.Euler(new Vector3(2.5f,angle.y-180, angle.z));

                Vector3 point = m_3DCamera.GetComponent<Camera>().ScreenToViewportPoint(m_TranModPos.localPosition);
                // The final position is the world point 27 units along the temporary camera's
                // view, slightly right of centre at viewport x 0.55, so the turned camera looks
                // back toward the model.
                m_Pos = m_3DCamera.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.55f, 0.5f, 27));
                m_3DCamera.GetComponent<Camera>().fieldOfView = m_Fov;
                m_3DCamera.transform.localPosition = m_Pos;
                m_3DCamera.transform.localRotation = m_Rot;
                // Hides the town player character while the hero model is on show.
                Town_Manager.SceneCtrl.GetCharacter().SetActive(false);

            }));
    }
    /// <summary>
    /// Sets the bubble depth again, shows the town scene and subscribes to EasyTouch's static
    /// touch-up event; OnDestroy removes the subscription.
    /// </summary>
    void Start()
    {
        m_GoTalk.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;
        Town_Manager.SceneCtrl.ShowScene(true);
        EasyTouch.On_TouchUp += new EasyTouch.TouchUpHandler(OnTouchUp);
    }

    void OnTouchUp(Gesture act)
    {
        ModClick(act);
    }

    /// <summary>
    /// Returns at once until CreateCamera has made the model camera; after that, casts a ray from
    /// the touch point through it.
    /// </summary>
    void ModClick(Gesture act)
    {
        if (m_3DCamera == null)
        {
            return;
        }
        Ray ray = m_3DCamera.GetComponent<Camera>().ScreenPointToRay(act.position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {

        }
    }
    /// <summary>
    /// Hands this screen to UIManager.ReturnLastUI to go back to the previous UI.
    /// </summary>
    void returnBack()
    {
        UIManager.ReturnLastUI(this, null);
    }
    /// <summary>
    /// Registers the Escape callback for this screen again on every frame.
    /// </summary>
    void Update()
    {
        UIManager.SetEscapeCallback<UI_RentHeroCheck>(() => { returnBack(); });
        
    }

    /// <summary>
    /// Destroys the model and camera this screen created.
    /// </summary>
    void OnDestroy()
    {
        if (m_3DCamera != null)
        {
            Destroy(m_3DCamera);
        }
        if (m_NpcObj != null)
        {
            Destroy(m_NpcObj);
        }

        // A new delegate for the same method on the same instance is equal to the one added in
        // Start, so -= removes it and the static event stops holding this destroyed screen.
        EasyTouch.On_TouchUp -= new EasyTouch.TouchUpHandler(OnTouchUp);
    }
}
