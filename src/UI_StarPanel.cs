/*
 * A Unity/NGUI panel where the player spends stage stars to activate potential nodes one at a
 * time. It shows the next node's cost and bonus, the running attribute totals, morph progress and
 * a 3D hero model. Awake wires the buttons and creates the animation prefab with its
 * StarPanelCtrl, and an external InitData call then fills the panel. A click applies one
 * activation locally at once and reports it to the server. A hold repeats activations every 0.25 s
 * and sends one batched count on release. A server rejection overwrites the local counts and
 * redraws the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_StarPanel : MonoBehaviour
{
    private GameObject m_BtnBack;
    private GameObject m_BtnActivate;
    private GameObject m_BtnMorph; //升阶
    private GameObject m_BtnDes;
    private GameObject m_uiShow;
    private GameObject m_uiNoshow;
    /// <summary>
    /// Resource paths this panel depends on; OnDestroy releases the same list, and the second entry
    /// is the prefab instantiated in Awake.
    /// </summary>
    public static System.Collections.Generic.List<string> GetResName()
    {
        return new System.Collections.Generic.List<string>() { "StarPanel/UI_StarPanel", "Prefabs/Cutscenes/StarPanel/UI_StarPanel", "Prefabs/Cutscenes/StarPanel/StarPanel_star_baozha", "Prefabs/Cutscenes/StarPanel/StarPanel_star_fly" };
    }
    /// <summary>
    /// Six total-attribute labels whose order must match m_BuffName and the slot order of the buff
    /// arrays from GameData; slots 4 and 5 are shown as percentages.
    /// </summary>
    private List<UILabel> m_TotalBuffList;
    /// <summary>
    /// Rest position of the totals block, cached so setTotalBuffShow and setTotalBuffNoShow move
    /// relative to a fixed point rather than the current position.
    /// </summary>
    private Vector3 m_BuffItemPosition;
    private GameObject m_BuffItem;
    private GameObject m_StarPanelAnim;
    private GameObject m_MainCamera;
    private GameObject m_uiAddBuff;
    private StarPanelCtrl m_StarPanelCtrl;
    /// <summary>
    /// Id of the node the activate button acts on; InitData sets it to PlayerData.ActiveStar + 1.
    /// </summary>
    private int m_ActivateID;
    /// <summary>
    /// Attribute display names indexed by buff-array slot, so slot 0 takes attribute 2 and slot 4
    /// takes attribute 11.
    /// </summary>
    private string[] m_BuffName;
    private GameObject m_playerMod;

    private void Awake()
    {
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>() { transform.Find("fanhui_button").gameObject.GetComponent<UIAnchor>(),
                                                                     transform.Find("qianlijihuo").gameObject.GetComponent<UIAnchor>(),
                                                                     transform.Find("shuxingjiemian").gameObject.GetComponent<UIAnchor>(),
                                                                     transform.Find("tujian").gameObject.GetComponent<UIAnchor>(),
                                                                     transform.Find("jihuo").gameObject.GetComponent<UIAnchor>(),
                                                                     transform.Find("qianlishuoming").gameObject.GetComponent<UIAnchor>()
        }, gameObject);
        UIManager.CreateUIBg(-1, gameObject);
        UI_SkipComboSkill.s_FromType = FromType.Transformation;
        m_BtnBack = transform.Find("fanhui_button/fanhui").gameObject;
        m_BtnActivate = transform.Find("jihuo/jihuoanniu").gameObject;
        m_uiAddBuff = transform.Find("qianlijihuo2/buff").gameObject;
        m_BuffItem = transform.Find("shuxingjiemian/item").gameObject;
        m_BuffItemPosition = m_BuffItem.transform.localPosition;

        m_TotalBuffList = new List<UILabel>();
        m_TotalBuffList.Add(transform.Find("shuxingjiemian/item/zhushuxing/sm1").GetComponent<UILabel>());
        m_TotalBuffList.Add(transform.Find("shuxingjiemian/item/zhushuxing/gj1").GetComponent<UILabel>());
        m_TotalBuffList.Add(transform.Find("shuxingjiemian/item/zhushuxing/fy1").GetComponent<UILabel>());
        m_TotalBuffList.Add(transform.Find("shuxingjiemian/item/zhushuxing/sd1").GetComponent<UILabel>());
        m_TotalBuffList.Add(transform.Find("shuxingjiemian/item/zhushuxing/shl1").GetComponent<UILabel>());
        m_TotalBuffList.Add(transform.Find("shuxingjiemian/item/zhushuxing/msl1").GetComponent<UILabel>());

        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        UIEventListener.Get(m_BtnActivate).onClick = BtnClick;
        // Holding the button sets m_ActivePress and starts the repeating unlock. The click handler
        // skips its single unlock while this flag is set or after a hold has started repeating.
        UIEventListener.Get(m_BtnActivate).onPress = (_obj, state) =>
        {
            m_ActivePress = state;
            if (state)
            {
                m_HoldRepeated = false;
                StartCoroutine(ActiveStarAnim());
            }
        };

        // Created with a null parent, so it is not torn down with this panel; OnDestroy destroys
        // it explicitly.
        m_StarPanelAnim = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/StarPanel/UI_StarPanel", null, false, false, true);
        m_StarPanelAnim.name = "UI_StarPanel";
        m_StarPanelAnim.transform.localPosition = new Vector3(0, 0, 0);
        m_StarPanelAnim.transform.localScale = new Vector3(1, 1, 1);
        NGuiHelper.NGuiRebindFont(m_StarPanelAnim.transform);
        m_StarPanelCtrl = m_StarPanelAnim.AddComponent<StarPanelCtrl>();

        // The order of these ids fixes which name goes with which slot in every buff and total
        // array.
        m_BuffName = new string[] { GameData.GetAttrIndexInfoByID(2).Name, GameData.GetAttrIndexInfoByID(0).Name,
                                    GameData.GetAttrIndexInfoByID(1).Name, GameData.GetAttrIndexInfoByID(3).Name,
                                    GameData.GetAttrIndexInfoByID(11).Name, GameData.GetAttrIndexInfoByID(12).Name };

        UILabel label = transform.Find("jihuo/jihuo_wenzi").GetComponent<UILabel>();
        NGuiHelper.SetDoubleColorFont(label, new Color(1, 0.984f, 0.008f), new Color(0.984f, 0.608f, 0.259f), "FZHTJW", 2);

        UILabel morph = transform.Find("shengjieanniu/shengjie_wenzi").GetComponent<UILabel>();
        morph.text = GameData.GetLocalText("UI_StarPanel", "Check");
        m_BtnMorph = transform.Find("shengjieanniu/shengjie").gameObject;
        UIEventListener.Get(m_BtnMorph).onClick = BtnClick;
    }
    private void OnDestroy()
    {
        Destroy(m_StarPanelAnim);
        UIManager.RemoveDict<UI_StarPanel>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
    private void setBuffMove()
    {
        // Clones the bonus banner template, fills the clone with the nonzero bonuses of
        // m_ActivateID, and floats it upward before destroying it. ActiveStar calls this before
        // InitData advances m_ActivateID, so the clone lists the node just activated.
        GameObject buff = Instantiate(m_uiAddBuff);
        buff.transform.parent = m_uiAddBuff.transform.parent;
        buff.transform.localPosition = m_uiAddBuff.transform.localPosition;
        buff.transform.localScale = m_uiAddBuff.transform.localScale;
        buff.SetActive(true);
        // Hides the template so only the moving clone is seen; setCurActivateInfo re-enables it
        // when a next node exists.
        m_uiAddBuff.SetActive(false);
        UILabel uilabel = buff.transform.Find("jihuo_wenzi6").GetComponent<UILabel>();
        uilabel.overflowMethod = UILabel.Overflow.ResizeFreely;

        // Only positive slots are listed, so a node with bonuses only in slots 1 and 3 yields two
        // entries.
        int[] starPanelBuff = GameData.FindStarPanelBuff(m_ActivateID);
        string str = string.Empty;
        for (int i = 0; i < starPanelBuff.Length; i++)
        {
            if (starPanelBuff[i] > 0)
            {
                str += "  [ffffff]" + m_BuffName[i] + "[ffff00]+" + starPanelBuff[i] + "  ";
            }
        }
        uilabel.text = str;

        ActionCallback actionCallback = new ActionCallback(() =>
        {
            Destroy(buff);
        });
        // Two separate fade instances, one for each child object being faded.
        ActionFadeOutNGUI actionfade = new ActionFadeOutNGUI(0.5f, 1);
        ActionFadeOutNGUI actionfade2 = new ActionFadeOutNGUI(0.5f, 1);
        iAction.AddAction(buff.transform.Find("jihuo_heidi_FBarH").gameObject, actionfade);
        iAction.AddAction(buff.transform.Find("jihuo_wenzi6").gameObject, actionfade2);
        // Moves the clone up 150 over 0.5 s, waits another 0.5 s, then the callback destroys it.
        iAction.AddAction(buff, new ActionSequence(new ActionMoveBy(0.5f, new Vector3(0, 150, 0)),
             new ActionInterval(0.5f), actionCallback));
    }
    /// <summary>
    /// Routes every button on the panel. The portrait is matched by a path lookup because Start
    /// registers it without caching a field.
    /// </summary>
    private void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack) //返回
        {
            returnBack();
        }
        else if (obj == m_BtnActivate) //激活
        {
            // The sound plays on any click while the star check passes, including the click that
            // ends a hold.
            if (GameData.checkStageStarNum(1))
            {
                Tools.PlaySoundByObjPath("StarPanel");
            }
            if (!m_ActivePress && !m_HoldRepeated)
            {
                if (GameData.checkStageStarNum(1))
                {
                    // Applies the activation locally first, then reports a count of one to the
                    // server.
                    ActiveStar();
                    SendActiveStar(1);
                }
                else
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_StarPanel", "LackStageStar"));
                }                
            }            
        }
        else if (obj == m_BtnMorph)
        {
            // The morph button and the portrait both load the transformation UI's resources before
            // initialising it.
            List<string> resList = UI_Transformation.GetResName();
            StartCoroutine(UICommon.LoadUIRes(resList, () =>
            {
                UIManager.GetTransformation().InitData();
            }));
        }
        else if (obj == transform.Find("tujian/renwutujian").gameObject)
        {
            List<string> resList = UI_Transformation.GetResName();
            StartCoroutine(UICommon.LoadUIRes(resList, () =>
            {
                UIManager.GetTransformation().InitData();
            }));
        }
        else if (obj == m_BtnDes)
        {
            StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName(), () =>
            {
                UIManager.GetGameIntroduction().InitData("UI_StarPanel");
            }));
        }
    }
    private void setTotalBuffShow()
    {
        iAction.AddAction(m_BuffItem, new ActionMoveTo(0.25f, m_BuffItemPosition + new Vector3(0, 0, 0)));
    }

    private void setTotalBuffNoShow()
    {
        // Slides the totals block 600 units below its rest position over 0.25 s; setTotalBuffShow
        // moves it back.
        iAction.AddAction(m_BuffItem, new ActionMoveTo(0.25f, m_BuffItemPosition + new Vector3(0, -600, 0)));
    }
    
#region logic
    private bool m_ActivePress;

    /// <summary>
    /// True once a hold has passed its initial delay, so the click that follows its release is skipped.
    /// </summary>
    private bool m_HoldRepeated;

    /// <summary>
    /// Rebuilds the panel from PlayerData.ActiveStar. With ActiveStar = 5, node 6 is shown as next
    /// and the totals are those at node 5. IfChange = true highlights node 5's increments in green.
    /// </summary>
    public void InitData(bool IfChange = false) //根据hero类,设置升星面板
    {
        tbl_HeroInfo herodata = HeroWrapper.FindHeroInfo(HeroWrapper.Player.id);
        int Activate = PlayerData.ActiveStar;
        UILabel label50 = transform.Find("qianlijihuo/fubenxingshu/fubenxingshuzhi_wenzi").GetComponent<UILabel>();
        label50.overflowMethod = UILabel.Overflow.ResizeFreely;
        label50.text = "x" + PlayerData.StageStar;

        setCurActivateInfo(Activate + 1);
        setLeftTotalBuff(Activate, IfChange);
    }

    /// <summary>
    /// Fills the morph info box for the hero's current SuperClass, or hides it when there is no
    /// morph entry. Hero id 10001 selects the "Warrior" text and every other id selects "Archer",
    /// each formatted with the stars left from GetTime.
    /// </summary>
    public void SetMorphInfo()
    {
        NTM_Hero hero = HeroWrapper.Player;
        tbl_MorphInfo info = GameData.GetMorphInfoByIdAndRare(hero.id, hero.SuperClass);

        if (info != null)
        {
            UILabel labelBuff = transform.Find("tujian/xinxilan1/shenjie").GetComponent<UILabel>();
            labelBuff.text = string.Format(GameData.GetLocalText("UI_StarPanel", "Ability"), info.Effect2);

            UILabel label = transform.Find("tujian/xinxilan1/jihuoshengjie_wenzi_wenzi").GetComponent<UILabel>();
            // GetTime returns -1 once no morph level above the current one still needs stars.
            if (GetTime(hero.SuperClass) < 0)
                label.text = GameData.GetLocalText("UI_StarPanel", "PowerCanBeMax");
            else
            {
                if (HeroWrapper.Player.id == 10001)
                    label.text = string.Format(GameData.GetLocalText("UI_StarPanel", "Warrior"), GetTime(hero.SuperClass));
                else
                    label.text = string.Format(GameData.GetLocalText("UI_StarPanel", "Archer"), GetTime(hero.SuperClass));
            }
                
        }
        else
        {
            transform.Find("tujian/xinxilan1").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the hint text about the hero's next star level and refreshes the morph box first.
    /// </summary>
    private void setRightItem()
    {
        SetMorphInfo();

        tbl_HeroPotentialInfo Curinfo = GameData.FindHeroPotentialInfo(PlayerData.ActiveStar);
        tbl_HeroPotentialInfo Nextinfo = GameData.FindHeroPotentialInfo(PlayerData.ActiveStar + 1);

        // Before any node has been activated there may be no current entry, so the distance comes
        // from the next node plus one.
        int lvnext = Curinfo == null ? Nextinfo.Distance + 1 : Curinfo.Distance;
        UILabel labelText = transform.Find("tujian/xinxilan/redian_wenzi").GetComponent<UILabel>();
        labelText.SetDimensions(280, 48);
        labelText.alignment = NGUIText.Alignment.Left;

        // Required activation count for the next star level. With Star = 3 this looks up level 4,
        // and the text reports either that level 4 is reachable or how far away it is.
        int needStarNum = GameData.GetStarPanelTimes(HeroWrapper.Player.Star + 1);

        // From star level 10 upward only the maximum message is shown.
        if (HeroWrapper.Player.Star < 10)
        {
            if (PlayerData.ActiveStar >= needStarNum)
            {
                labelText.text = string.Format(GameData.GetLocalText("UI_StarPanel", "PlayerCanLvup"), HeroWrapper.Player.Star + 1);
            }
            else
            {
                labelText.text = string.Format(GameData.GetLocalText("UI_StarPanel", "PlayerCanLvupNeedMore"), lvnext, HeroWrapper.Player.Star + 1);
            }
        }
        else
        {
            labelText.text = GameData.GetLocalText("UI_StarPanel", "StarLvMax");
        }
    }

    /// <summary>
    /// Shows the node to activate next: its name, cost, bonuses and morph progress.
    /// </summary>
    private void setCurActivateInfo(int ActivateID)
    {
        m_ActivateID = ActivateID;
        tbl_HeroPotentialInfo herodata = GameData.FindHeroPotentialInfo(ActivateID);
        // Past the last node, the activate button, bonus banner and hint are hidden. The early
        // return skips setRightItem and the morph label.
        if (herodata == null)
        {
            transform.Find("jihuo").gameObject.SetActive(false);
            transform.Find("qianlijihuo2").gameObject.SetActive(false);
            transform.Find("tujian/xinxilan").gameObject.SetActive(false);
            return;
        }

        UILabel label = transform.Find("qianlijihuo2/name/jihuo_wenzi2").GetComponent<UILabel>();
        label.text = herodata.Name;
        label.transform.localPosition = new Vector3(0, -2, 0);

        // The cost is drawn with a one-pixel black outline.
        UILabel labelcost = transform.Find("jihuo/xingshu_wenzi").GetComponent<UILabel>();
        labelcost.text = "x" + herodata.Cost;
        labelcost.effectStyle = UILabel.Effect.Outline;
        labelcost.effectColor = Color.black;
        labelcost.effectDistance = new Vector2(1, 1);

        UILabel labelBuff = transform.Find("qianlijihuo2/buff/jihuo_wenzi6").GetComponent<UILabel>();
        labelBuff.overflowMethod = UILabel.Overflow.ResizeFreely;
        label.transform.localPosition = new Vector3(0, -2, 0);

        int[] starPanelBuff = GameData.FindStarPanelBuff(ActivateID);
        string str = string.Empty;
        for (int i = 0; i < starPanelBuff.Length; i++)
        {
            if (starPanelBuff[i] > 0)
            {
                string attr = starPanelBuff[i].ToString();
                // Slots above 3 hold hundredths of a percent, so 250 is written as "2.5%".
                if(i > 3)
                {
                    attr = (starPanelBuff[i] / 100f).ToString("F1") + "%";
                }

                str += "  [ffffff]" + m_BuffName[i] + "[ffff00]+" + attr + "  ";
            }
        }
        labelBuff.text = str;

        setRightItem();
        m_uiAddBuff.SetActive(true);

        NTM_Hero hero = HeroWrapper.Player;
        // Looks one morph level ahead; a missing entry means the hero is already at the top morph.
        tbl_MorphInfo info = GameData.GetMorphInfoByIdAndRare(hero.id, hero.SuperClass + 1);

        UILabel labelBuff2 = transform.Find("tujian/xinxilan1/jihuoshengjie_wenzi_wenzi").GetComponent<UILabel>();
        labelBuff2.overflowMethod = UILabel.Overflow.ResizeFreely;
        if (info == null)
        {
            labelBuff2.text = GameData.GetLocalText("UI_StarPanel", "PowerMax");
        }
        else if (GetTime(hero.SuperClass) < 0)
        {
            labelBuff2.text = GameData.GetLocalText("UI_StarPanel", "PowerCanBeMax");
        }
        else
        {
            if (HeroWrapper.Player.id == 10001)
                labelBuff2.text = string.Format(GameData.GetLocalText("UI_StarPanel", "Warrior"), GetTime(hero.SuperClass));
            else
                labelBuff2.text = string.Format(GameData.GetLocalText("UI_StarPanel", "Archer"), GetTime(hero.SuperClass));
        }
        // The numeric label in the banner stays hidden; the bonus text carries the values.
        transform.Find("qianlijihuo2/buff/jihuo_shuzi6").gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns true only if five conditions all hold. A current morph entry must exist, ActiveStar
    /// must have reached its StarLimit, and a next morph level must exist. The first cost item must
    /// be held in the required amount. The second cost item must be held as well, unless its id is
    /// 0 or below.
    /// </summary>
    public static bool IsCanMainHeroTransform()
    {
        NTM_Hero hero = HeroWrapper.Player;
        tbl_MorphInfo info = GameData.GetMorphInfoByIdAndRare(hero.id, hero.SuperClass);

        if (info == null)
            return false;

        if (info.StarLimit - PlayerData.ActiveStar > 0)
            return false;

        var infoNext = GameData.GetMorphInfoByIdAndRare(hero.id, hero.SuperClass + 1);
        if (infoNext == null)
            return false;

        // Each cost pair is read as item id at index 0 and required quantity at index 1.
        if (ItemWrapper.GetItemCount(info.Cost_Info_1[0]) < info.Cost_Info_1[1])
            return false;

        if (info.Cost_Info_2[0] > 0)
        {
            if (ItemWrapper.GetItemCount(info.Cost_Info_2[0]) < info.Cost_Info_2[1])
                return false;
        }

        return true;
    }

    /// <summary>
    /// Stars still needed to reach the first morph level, from SuperClass upward, whose StarLimit
    /// exceeds ActiveStar. For example, with ActiveStar 12 and limits of 10 at SuperClass 2 and 20
    /// at SuperClass 3, GetTime(2) recurses and returns 8. It returns -1 when it runs out of morph
    /// entries.
    /// </summary>
    private int GetTime(int SuperClass)
    {
        NTM_Hero hero = HeroWrapper.Player;
        tbl_MorphInfo info = GameData.GetMorphInfoByIdAndRare(hero.id, SuperClass);

        if (info != null)
        {
            if (info.StarLimit - PlayerData.ActiveStar <= 0)
            {
                return GetTime(SuperClass + 1);
            }

            return info.StarLimit - PlayerData.ActiveStar;

        }

        return -1;
    }

    /// <summary>
    /// Writes the cumulative totals at node ActivateID into the six labels. The totals array must
    /// have at least six entries, because the loop is bounded by the label count.
    /// </summary>
    private void setLeftTotalBuff(int ActivateID, bool IfChange)
    {
        int[] starPanelTotalBuff = GameData.FindStarPanelTotalBuff(ActivateID);
        for (int i = 0; i < m_TotalBuffList.Count; i++)
        {
            // Also resets the label colour to white, so the inline colour tag alone decides the
            // tint.
            SetUILabelRight(m_TotalBuffList[i]);
            string attr = starPanelTotalBuff[i].ToString();
            if (i > 3)
            {
                attr = (starPanelTotalBuff[i] / 100f).ToString("F1") + "%";
            }
            m_TotalBuffList[i].text = "[c5b8a6]" + attr;
        }

        // Recolours only the slots node ActivateID raised, in green with the increment. A total of
        // 1250 with an increment of 250 in slot 4 reads "12.5%(+2.5%)".
        if (IfChange)
        {
            int[] starPanelBuff = GameData.FindStarPanelBuff(ActivateID);
            if (starPanelBuff != null)
            {
                for (int i = 0; i < starPanelBuff.Length; i++)
                {
                    if (starPanelBuff[i] > 0)
                    {
                        string attrTotal = starPanelTotalBuff[i].ToString();
                        string attr = starPanelBuff[i].ToString();
                        if (i > 3)
                        {
                            attrTotal = (starPanelTotalBuff[i] / 100f).ToString("F1") + "%";
                            attr = (starPanelBuff[i] / 100f).ToString("F1") + "%";
                        }
                        m_TotalBuffList[i].text = "[00ff00]" + attrTotal + "(+" + attr + ")";
                    }
                }
            }
        }
    }

    //点击激活
    private void ActiveStar()
    {
        // There is no cost check here; both callers first require GameData.checkStageStarNum(1) to
        // pass. The local counts change before the server replies.
        tbl_HeroPotentialInfo herodata = GameData.FindHeroPotentialInfo(m_ActivateID);
        PlayerData.ActiveStar += 1;
        PlayerData.StageStar -= herodata.Cost;

        //插入获得动画 
        setBuffMove();

        // Plays the star animation for the number of stars spent. InitData then advances
        // m_ActivateID and redraws with the increments highlighted.
        m_StarPanelCtrl.PlayStarAnim(herodata.Cost);

        InitData(true);
    }

    /// <summary>
    /// Reports count activations to the server, and the reply either confirms or corrects the local
    /// state. When the request itself fails, nothing is rolled back.
    /// </summary>
    private void SendActiveStar(int count)
    {
        Debug.Log("count: " + count);
        HttpCmd cmd = HttpCmd.CmdActiveStar(count);
        StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("CmdActiveStar: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_ActiveStar result = GameJson.ToObject<PELVATIA_ActiveStar>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    // A successful activation sets the panel-opened user flag, but only if it is
                    // not already set.
                    if (!PlayerData.GetFlagValue((int)GameFlags.StarPanelFunc_Open))
                    {
                        UserData.SetUserData((int)GameFlags.StarPanelFunc_Open, true);
                    }
                }
                else if (result.rt == 1 || result.rt == 2 || result.rt == 3)
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_StarPanel", "LackStageStar"));
                    PlayerData.ActiveStar = result.ActiveStar;
                    PlayerData.StageStar = result.StageStar;
                    InitData(true);
                }
                else
                {
                    Debug.Log(result.err);
                }
            }
        }));
    }

    void SetUILabelLeft(UILabel uiLabel)
    {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Left;
        uiLabel.alignment = NGUIText.Alignment.Left;
    }
    /// <summary>
    /// Right-aligns a total label and lets it grow with its text so the numbers line up on their
    /// right edge.
    /// </summary>
    void SetUILabelRight(UILabel uiLabel)
    {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Right;
        uiLabel.alignment = NGUIText.Alignment.Right;
        uiLabel.color = Color.white;
    }

    /// <summary>
    /// Model requests collected by CreatePlayerRole and handed to CreateUI3DModel2 in Start.
    /// </summary>
    List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();
    /// <summary>
    /// Queues the morph model at the anchor's world position. It is yawed -80° and loops the
    /// "standZD" idle animation.
    /// </summary>
    void CreatePlayerRole(GameObject pos, int Heroid)
    {
        UICommon.UI3DData data = new UICommon.UI3DData();
        data.ModelID = Heroid;
        data.IsCharacter = true;
        data.Pos = pos.transform.position;
        data.Z = 150;
        data.Rot = new Vector3(0, -80, 0);
        data.IsLoop = true;
        data.ActionName = new List<string>();
        data.ActionName.Add("standZD");
        m_ModelSourceList.Add(data);
    }

	/// <summary>
	/// Turns the portrait into a clickable target and spawns the morph model over it.
	/// </summary>
	void Start () 
	{
        UISprite spritePlayer = transform.Find("tujian/renwutujian").GetComponent<UISprite>();
        spritePlayer.transform.localPosition = spritePlayer.transform.localPosition + new Vector3(0, -150, 0);

        // The sprite gets a 320×400 collider centred 175 units up, so NGUI can deliver its clicks
        // to BtnClick.
        BoxCollider boxC = spritePlayer.gameObject.AddComponent<BoxCollider>();
        boxC.center = new Vector3(0, 175, 0);
        boxC.size = new Vector3(320, 400, 1);
        
        UIEventListener.Get(spritePlayer.gameObject).onClick = this.BtnClick;
        tbl_MorphInfo info = GameData.GetMorphInfoByIdAndRare(HeroWrapper.Player.id, HeroWrapper.Player.SuperClass);
        // With no morph entry no model is created, and m_playerMod stays null.
        if (info == null)
            return;
        CreatePlayerRole(spritePlayer.gameObject, info.MorphID);
        UICommon.CreateUI3DModel2(m_ModelSourceList, this, (go) =>
            {
                m_playerMod = go.transform.Find("0").gameObject;
                m_playerMod.animation.Play("attack");
                Camera cam = go.transform.Find("CameraMain").GetComponent<Camera>();
                // The model's camera renders only layer 14, and the whole model hierarchy is moved
                // to that layer so it appears in that view.
                cam.cullingMask = (1 << 14);
                UICommon.SetLayerWithChild(go, 14);
            });
    }
    /// <summary>
    /// Returns to the hero screen when UIHeroInfo.Flag is set, clearing the flag after the hero
    /// view is rebuilt. Otherwise it goes back to the previous UI.
    /// </summary>
    private void returnBack()
    {
        if (HeroWrapper.UIHeroInfo.Flag)
        {
            StartCoroutine(UICommon.LoadUIRes(UI_Hero.GetResName(), () =>
            {
                UIManager.GetHero().InitData(HeroWrapper.UIHeroInfo.CurHero, HeroWrapper.UIHeroInfo.HeroList);
                UIManager.DestroyStarPanel();
                HeroWrapper.UIHeroInfo.Flag = false;
            }));
        }
        else
        {
            UIManager.ReturnLastUI(this, null, true);
        }
    }

    void Update()
    {
        // The escape callback is registered again each frame, so Escape keeps calling returnBack.
        UIManager.SetEscapeCallback<UI_StarPanel>(() =>
        {
            returnBack();
        });
        if (m_StarPanelCtrl != null)
        {
            // While the transformation UI exists, the star animation and hero model are hidden;
            // both come back when it closes.
            if (UIManager.UIExist<UI_Transformation>())
            {
                m_StarPanelCtrl.gameObject.SetActive(false);
                m_playerMod.gameObject.SetActive(false);
            }
            else
            {
                if (m_StarPanelCtrl.gameObject.activeInHierarchy == false)
                {
                    m_StarPanelCtrl.gameObject.SetActive(true);
                    m_playerMod.gameObject.SetActive(true);
                }
            }
        }

        if (m_playerMod != null)
        {
            // Once the current clip ends (first the "attack" started in Start), the idle "standZD"
            // is queued again.
            if (!m_playerMod.animation.isPlaying)
            {
                m_playerMod.animation.PlayQueued("standZD", QueueMode.CompleteOthers);
            }
        }
    }

    /// <summary>
    /// Hold handler for the activate button. If the button is released within 0.5 s, the loop never
    /// runs and the release click does a single activation. While held, it activates one node every
    /// 0.25 s. Holding about 1.3 s activates at roughly 0.5, 0.75, 1.0 and 1.25 s, giving a count
    /// of 4.
    /// </summary>
    IEnumerator ActiveStarAnim()
    {
        yield return new WaitForSeconds(0.5f);
        m_HoldRepeated = m_ActivePress;
        int count = 0;
        while (m_ActivePress)
        {
            if (GameData.checkStageStarNum(1))
            {
                ActiveStar();
                count++;
            }
            else
            {
                // Running out of stars ends the loop as if the button were released.
                UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_StarPanel", "LackStageStar"));
                m_ActivePress = false;
            }
            yield return new WaitForSeconds(0.25f);
        }

        // All activations made during the hold go to the server in one request.
        if (count > 0)
        {
            Debug.Log("count: " + count);
            SendActiveStar(count);
        }
    }
#endregion
}
