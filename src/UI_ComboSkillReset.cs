/*
 * Confirms lowering a skill's star level or clearing its rarity, then sends the matching request.
 * After Awake builds a second skill card, the caller picks a mode with InitDataResetStar or
 * InitDataResetRare. That call fills a before card and an after card, lists materials from a cost
 * table, and stores the diamond cost and mode. BtnClick checks the player's diamonds against that
 * cost before resetCmd sends the request. On success, the cached skill is changed the same way,
 * this panel closes and any open skill screens refresh.
 */
using System.Collections.Generic;
using UnityEngine;

//@add:倾泻石重置界面
public class UI_ComboSkillReset : MonoBehaviour
{
    /// <summary>
    /// The buttons are kept as fields because BtnClick, shared by all three, tells them apart by
    /// reference.
    /// </summary>
    GameObject m_BtnBack;
    GameObject m_BtnCancel;
    GameObject m_BtnReset;
    GameObject m_ObjItem;
    /// <summary>
    /// m_ObjSickSkill shows the skill as it is now, and m_ObjSickSkill2, a clone made in Awake,
    /// shows it after the reset.
    /// </summary>
    GameObject m_ObjSickSkill;
    GameObject m_ObjSickSkill2;

    int m_ID;
    int m_State;//0:rest star,1:reset rare
    /// <summary>
    /// The diamond price of the reset, set by CreateItemStar or CreateItemRare and checked in
    /// BtnClick.
    /// </summary>
    int m_Cost;

    public static List<string> GetResName()
    {
        return new List<string>()
        {
            "ComboSkill/UI_ComboSkillReset",
        };
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_ComboSkillReset>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    // Awake
    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject,true);
        UIManager.GrayShade(-1, gameObject, 0.7f);

        m_BtnBack = transform.Find("close").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        m_BtnCancel = transform.Find("quxiao_button/quxiao").gameObject;
        UIEventListener.Get(m_BtnCancel).onClick = BtnClick;

        m_BtnReset = transform.Find("hecheng_button/hecheng").gameObject;
        UIEventListener.Get(m_BtnReset).onClick = BtnClick;

        m_ObjSickSkill = transform.Find("baoshishengji_zu/baoshishengji").gameObject;
        // Cloning here, before SetSickItem adds any stars, gives the second card a single star
        // template of its own.
        m_ObjSickSkill2 = createObj(m_ObjSickSkill, "Skill2");
        m_ObjSickSkill2.transform.localPosition = transform.Find("baoshishengji_zu/baoshishengji_first").localPosition;

        m_ObjItem = transform.Find("items/ScrollView/baoshicailiao").gameObject;
        // The material template stays hidden; only the clones made by CreateItemStar or
        // CreateItemRare are shown.
        m_ObjItem.SetActive(false);

    }

    /// <summary>
    /// Clones keep the template's parent and active state with unit scale; the caller sets position
    /// and visibility. For materials, the name given here is later parsed as the item ID in
    /// BtnPress.
    /// </summary>
    GameObject createObj(GameObject obj,string name)
    {
        GameObject resObj = Instantiate(obj) as GameObject;
        resObj.transform.parent = obj.transform.parent;
        resObj.transform.localScale = new Vector3(1f, 1f, 1f);
        resObj.name = name;

        return resObj;
    }

    /// <summary>
    /// Needs Awake to have run, since it fills m_ObjSickSkill2. The after card is a new record with
    /// one star fewer and the same rarity, so a 3-star skill previews as 2 stars.
    /// </summary>
    public void InitDataResetStar(int id)
    {
        transform.Find("baoshihecheng_wz").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillReset", "resetStar");
        m_ID = id;
        tbl_SickSkillInfo sInfo = ItemWrapper.FindSickItemInfo(id);
        NTM_ComboSkill info = SkillWrapper.GetComboSkillByID(id);
        NTM_ComboSkill info2 = new NTM_ComboSkill();
        info2.id = info.id;
        info2.Star = info.Star - 1;
        info2.Rare = info.Rare;

        SetSickItem(m_ObjSickSkill, sInfo, info);
        SetSickItem(m_ObjSickSkill2, sInfo, info2);
        CreateItemStar(sInfo.ID, info.Star);
        m_State = 0;
    }

    /// <summary>
    /// Works like InitDataResetStar but keeps the stars and previews rarity 0; the title label is
    /// left as the prefab has it.
    /// </summary>
    public void InitDataResetRare(int id)
    {
        m_ID = id;
        tbl_SickSkillInfo sInfo = ItemWrapper.FindSickItemInfo(id);
        NTM_ComboSkill info = SkillWrapper.GetComboSkillByID(id);
        NTM_ComboSkill info2 = new NTM_ComboSkill();
        info2.id = info.id;
        info2.Star = info.Star;
        info2.Rare = 0;

        SetSickItem(m_ObjSickSkill, sInfo, info);
        SetSickItem(m_ObjSickSkill2, sInfo, info2);
        CreateItemRare(sInfo.ID, info.Rare);
        m_State = 1;
    }

    void SetSickItem(GameObject obj, tbl_SickSkillInfo info, NTM_ComboSkill ninfo)
    {
        UILabel CardName = obj.transform.Find("baoshidengji_shuzi").GetComponent<UILabel>();
        CardName.overflowMethod = UILabel.Overflow.ResizeFreely;
        CardName.text = info.Name;
        NGuiHelper.SetItemRareWithoutOutline(CardName, ninfo.Rare, true);

        UISprite icon = obj.transform.Find("baoshi/baoshi_icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(icon, info.ID);

        UISprite frame = obj.transform.Find("baoshi/baoshiikuang").GetComponent<UISprite>();
        NGuiHelper.ChangeItemSmallFrameByRare(frame, ninfo.Rare);

        GameObject starObjSource = obj.transform.Find("star/star_pic").gameObject;
        starObjSource.SetActive(false);

        float gap = obj.transform.Find("star/pos2").localPosition.x - obj.transform.Find("star/star_pic").localPosition.x;
        // Draws Star stars centred on the template, with m running from -Star/2 up to ceil(Star/2)
        // - 1. For 3 stars m is -1, 0, 1; for 4 stars m is -2 to 1, so the template sits third.
        // With 0 stars the loop is empty and the template stays hidden.
        for (int m = 0 - ninfo.Star / 2; m < Mathf.CeilToInt(ninfo.Star / 2f); m++)
        {
            GameObject starObj;
            // Slot 0 reuses the template itself instead of a clone.
            if (m == 0)
            { starObj = starObjSource; }
            else
            {
                starObj = Instantiate(starObjSource) as GameObject;
                starObj.transform.parent = starObjSource.transform.parent;
                starObj.transform.localScale = new Vector3(1f, 1f, 1f);
                starObj.transform.localPosition = starObjSource.transform.localPosition + new Vector3(gap, 0, 0) * m;
            }
            starObj.SetActive(true);
        }
        UILabel rare = obj.transform.Find("yingxiong_shuzi").GetComponent<UILabel>();
        rare.text = NGuiHelper.GetRareName(ninfo.Rare);
        NGuiHelper.SetItemRareWithOutline(rare,ninfo.Rare,true);
    }

    void CreateItemRare(int id,int rare)
    {
        float gap = m_ObjItem.transform.parent.Find("pos").localPosition.x - m_ObjItem.transform.localPosition.x;
        // The cost table is looked up by item ID and current rarity; its list is read only up to
        // the first negative ID.
        tbl_ComboSkillCostInfo info = ItemWrapper.GetComboSkillCostInfo(id, rare);

        for (int i = 0; i < info.ResetID.Length; i++)
        {
            if (info.ResetID[i] < 0)
            { break; }

            GameObject obj = createObj(m_ObjItem, info.ResetID[i].ToString());
            obj.SetActive(true);
            // Materials sit in one row, spaced by the distance from the template to the pos
            // marker.
            obj.transform.localPosition = m_ObjItem.transform.localPosition + new Vector3(i * gap, 0, 0);
            UILabel num = obj.transform.Find("baoshi_shuzi").GetComponent<UILabel>();
            num.text = "x" + info.ResetNum[i];

            UISprite icon = obj.transform.Find("baosh1i_icon").GetComponent<UISprite>();
            NGuiHelper.ChangeIconByID(icon, info.ResetID[i]);
            // A 74 by 74 collider lets the icon receive presses for the tooltip.
            icon.gameObject.AddComponent<BoxCollider>().size = new Vector3(74, 74, 1);
            UIEventListener.Get(icon.gameObject).onPress = BtnPress;
            // The icon is renamed to the count, and its parent was named by item ID in createObj.
            // BtnPress recovers both values from these two names.
            icon.name = info.ResetNum[i].ToString();

            UISprite frame = obj.transform.Find("baoshiikuang").GetComponent<UISprite>();
            NGuiHelper.ChangeSmallFrameByID(frame, info.ResetID[i], -1);
            UISprite bg = obj.transform.Find("baoshi_bg").GetComponent<UISprite>();
            NGuiHelper.ChangeIconBackground(bg, info.ResetID[i]);
        }

        transform.Find("hecheng_button/lbl").GetComponent<UILabel>().text = info.Cost.ToString();
        m_Cost = info.Cost;
    }

    void CreateItemStar(int id, int star)
    {
        float gap = m_ObjItem.transform.parent.Find("pos").localPosition.x - m_ObjItem.transform.localPosition.x;
        // This table is keyed by star - 1, the star count the reset leaves, for example 2 for a
        // 3-star skill.
        tbl_ComboSkillCostInfo2 info = ItemWrapper.GetComboSkillCostInfo2(id, star - 1);

        for (int i = 0; i < info.ItemID.Length; i++)
        {
            if (info.ItemID[i] < 0)
            { break; }

            GameObject obj = createObj(m_ObjItem, info.ItemID[i].ToString());
            obj.SetActive(true);
            obj.transform.localPosition = m_ObjItem.transform.localPosition + new Vector3(i * gap, 0, 0);
            UILabel num = obj.transform.Find("baoshi_shuzi").GetComponent<UILabel>();
            num.text = "x" + info.ItemNum[i];

            UISprite icon = obj.transform.Find("baosh1i_icon").GetComponent<UISprite>();
            NGuiHelper.ChangeIconByID(icon, info.ItemID[i]);
            icon.gameObject.AddComponent<BoxCollider>().size = new Vector3(74, 74, 1);
            UIEventListener.Get(icon.gameObject).onPress = BtnPress;
            icon.name = info.ItemNum[i].ToString();

            UISprite frame = obj.transform.Find("baoshiikuang").GetComponent<UISprite>();
            // Unlike CreateItemRare, no background sprite is set here.
            NGuiHelper.ChangeSmallFrameByID(frame, info.ItemID[i], -1);
        }
        transform.Find("hecheng_button/lbl").GetComponent<UILabel>().text = info.Cost.ToString();
        m_Cost = info.Cost;
    }

    // Start
    void Start()
    {
        UIManager.SetDepth(transform.Find("items/ScrollView").gameObject);
    }

    void BtnPress(GameObject obj, bool state)
    {
        if (state)
        {
            PicTipsBgType bgType = PicTipsBgType.HorizontalBottomLeft;
            Vector3 offsetPos = new Vector3(-20, 0, 0);
            // Shows a tooltip offset 20 units left while the icon is held, and releasing hides all
            // tips.
            UI_PicTips.ShowSimpleTips(obj.gameObject, int.Parse(obj.transform.parent.name), int.Parse(obj.name), bgType, offsetPos);
        }
        else
        { UI_PicTips.OffAllTips(); }
    }

    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack || obj == m_BtnCancel)
        {
            Debug.Log("Back");
            returnBack();
        }
        else if (obj == m_BtnReset)
        {
            Debug.Log("m_BtnReset");
            // With too few diamonds, a recharge dialog is offered instead of sending the request.
            if (PlayerData.Diamond < m_Cost)
            {
                UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate()
                {
                    // The recharge path records UI_ComboSkill as the screen to return to, then
                    // closes the skill, info and reset screens.
                    UI_Recharge.SetReturnFlag(false);
                    UIManager.AddLastUI<UI_ComboSkill>();
                    UIManager.DestroyComboSkill();
                    UIManager.DestroyComboSkillInfo();
                    UIManager.DestroyComboSkillReset();
                });
            }
            else
            {
                resetCmd(m_ID);
            }

        }
    }

    static Confirm_Callback brk;
    void returnBack()
    {
        UIManager.DestroyComboSkillReset();
    }

    // Update
    void Update()
    {
        // # 检测手机返回键
        UIManager.SetEscapeCallback<UI_ComboSkillReset>(delegate() { returnBack(); });
    }

    void resetCmd(int id)
    {
        HttpCmd cmd;
        // m_State, set by whichever InitData method was used, picks the star-down or the dismantle
        // command.
        if (m_State == 0)//重置星级
            cmd = HttpCmd.CmdStarDownSkill(id);
        else
            cmd = HttpCmd.CmdDismakeSkill(id);
        // Only HttpResult.Success is handled; any other result leaves the panel open and changes
        // nothing.
        StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            switch (ret)
            {
                case HttpResult.Success:
                    {
                        PELVATIA_EquipBadge cRet = GameJson.ToObject<PELVATIA_EquipBadge>(strJson);
                        // A transport success can still carry an error code in rt; then only the
                        // error is logged and nothing is updated.
                        if (cRet.rt != (int)HttpResult.Success)
                        {
                            Debug.Log(cRet.err);
                            return;
                        }
                        PlayerData.UpdateItemChange(cRet.ItemChange, strJson);
                        NTM_ComboSkill info = SkillWrapper.GetComboSkillByID(id);

                        // Applies the same change the after card previewed to the cached skill, so
                        // the screens refreshed below show the new state.
                        if (m_State == 0)//重置星级
                        { info.Star -= 1; }
                        else//重置稀有度
                        { info.Rare = 0; }
        
                        // The panel is destroyed before the other screens refresh, and the success
                        // hint is then shown on the info screen.
                        UIManager.DestroyComboSkillReset();
                        UI_ComboSkillInfo uiCSkill = UIManager.FindUI<UI_ComboSkillInfo>();
                        if (uiCSkill != null)
                        {
                            uiCSkill.ResetData();
                        }
                        UI_ComboSkill uiCombo = UIManager.FindUI<UI_ComboSkill>();
                        if (uiCombo != null)
                        {
                            uiCombo.ResetItemObj(id);
                        }


                        if (m_State == 0)
                        { UI_Tips.MessageHint(uiCSkill.gameObject, GameData.GetLocalText("UI_ComboSkillReset", "downStarSuc")); }
                        else
                        { UI_Tips.MessageHint(uiCSkill.gameObject, GameData.GetLocalText("UI_ComboSkillReset", "downRareSuc")); }
                    } break;
            }
        }));
    }
}
