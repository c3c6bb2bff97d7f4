/*
 * Shows a combo skill's detail panel. The left side previews either a rarity upgrade (state 0) or
 * a star upgrade (any other state), with its costs; the right side shows the icon, stars, effect
 * values and six star-effect slots. CreateComboSkillInfo loads the prefab and calls initData,
 * which builds the left side and then the right. The tab buttons rebuild only the left side, and
 * m_State keeps the chosen mode for ResetData, UpCmd and getItem. UpCmd checks the costs and sends
 * the upgrade request; on success it bumps the local rarity or star, plays the item-fly animation,
 * rebuilds the panel and opens the confirm panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each rebuild first destroys the clones it made last time (stars, effect slots, cost icons),
/// because the panel is rebuilt in place many times and the clones would otherwise pile up.
/// </summary>
public class UI_ComboSkillInfo : MonoBehaviour
{
    /// <summary>
    /// Mode of the left side: 0 means rarity upgrade and any other value means star upgrade. Only
    /// initLeft writes it; ResetData, UpCmd and the getItem callback read it so they act on the tab
    /// the user is viewing.
    /// </summary>
    int m_State = 0;
    int m_ComboSkillID;
    /// <summary>
    /// A new Color has alpha 0, which marks "not yet captured". The first initLeft stores the hint
    /// label's original colour with alpha 1 here, so that after the hint is turned red it can be
    /// set back.
    /// </summary>
    Color m_LblCol = new Color();
    /// <summary>
    /// Cost-item icon clones made by initLeft. They are destroyed and cleared at the start of every
    /// initLeft, and UpCmd passes this list to itemFly3times as the source for the flying icons.
    /// </summary>
    List<GameObject> m_ItemIcon = new List<GameObject>();
    /// <summary>
    /// The six star-effect slot clones from initRight, rebuilt every time initRight runs.
    /// </summary>
    List<GameObject> m_EffectIcon = new List<GameObject>();
    /// <summary>
    /// Upgrade button, cached in Awake. initLeft writes the current state into its name and turns
    /// it on or off depending on whether a cost record exists.
    /// </summary>
    GameObject m_UpBtn;
    /// <summary>
    /// Holds only the cloned stars; the template star_pic is reused as the centre star and never
    /// goes in this list, so it survives when the list is destroyed.
    /// </summary>
    List<GameObject> m_StarObj = new List<GameObject>();
    /// <summary>
    /// The loader in CreateComboSkillInfo and the release in OnDestroy both call this, so the same
    /// resource list is loaded and freed.
    /// </summary>
    public static List<string> GetResName()
    { 
        List<string> resnameList = new List<string>(); 
        resnameList.Add("ComboSkill/" + "UI_ComboSkillInfo");
        return resnameList; 
    }

    /// <summary>
    /// The panel doesn't exist before its resources load, so the coroutine runs on UIManager's host
    /// object. The callback then fetches the instance and opens it in rarity mode (state 0).
    /// </summary>
    public static void CreateComboSkillInfo(int comboSkillID)
    {
        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), delegate(){
                UI_ComboSkillInfo comboSkillInfo = UIManager.GetComboSkillInfo();
                comboSkillInfo.initData(comboSkillID, 0);
            }));
    }

    /// <summary>
    /// Makes a second tab group, qieye1, by cloning qieye and placing the clone at pos3. Both
    /// children of the original call enhanceBtnClick and both children of the clone call
    /// evolBtnClick, so which child is currently visible doesn't change the mode a click selects.
    /// </summary>
    void Awake()
    {
        UIManager.GrayShade(-1, gameObject, 0.7f);
        UICommon.ScreenAutoFit(gameObject, true);

        UIEventListener.Get(transform.Find("youce/zan/qieye/jinhua").gameObject).onClick = delegate(GameObject _obj) { enhanceBtnClick(_obj); };
        UIEventListener.Get(transform.Find("youce/zan/qieye/qianghua").gameObject).onClick = delegate(GameObject _obj) { enhanceBtnClick(_obj); };
        GameObject qieye = transform.Find("youce/zan/qieye").gameObject;
        GameObject qieye1 = (GameObject)Instantiate(qieye);
        qieye1.name = "qieye1";
        qieye1.transform.parent = transform.Find("youce/zan/qieye").parent;
        qieye1.transform.localScale = new Vector3(1f, 1f, 1f);
        qieye1.transform.localPosition = transform.Find("youce/zan/pos3").localPosition;
        // The cloned tab takes the ok_lbl2 caption, the same text initLeft puts on the upgrade
        // button in star mode.
        qieye1.transform.Find("wenzi_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "ok_lbl2");
        UIEventListener.Get(qieye1.transform.Find("jinhua").gameObject).onClick = delegate(GameObject _obj) { evolBtnClick(_obj); };
        UIEventListener.Get(qieye1.transform.Find("qianghua").gameObject).onClick = delegate(GameObject _obj) { evolBtnClick(_obj); };

        UIEventListener.Get(transform.Find("youce/btn/btn4").gameObject).onClick = delegate(GameObject _obj) { resetBtnClick(_obj); };
        UIEventListener.Get(transform.Find("zuoce/iconzu/jiangxing_button/jaingxing").gameObject).onClick = delegate(GameObject _obj) { subStarBtnClick(_obj); };
        UIEventListener.Get(transform.Find("youce/close").gameObject).onClick = delegate(GameObject _obj) { returnBack(); };
        // The upgrade button runs UpCmd, which reads m_State to choose between rarity up and star
        // up.
        UIEventListener.Get(transform.Find("zuoce/btn/btn4").gameObject).onClick = delegate(GameObject _obj) { UpCmd(); };

        // iconzu holds the star-upgrade preview; initLeft shows it only when the state is not 0.
        transform.Find("zuoce/iconzu").gameObject.SetActive(false);
        m_UpBtn = transform.Find("zuoce/btn/btn4").gameObject;
    }

    void Start()
    {

    }

    /// <summary>
    /// Unregisters the panel from UIManager and releases the resources that GetResName listed for
    /// loading.
    /// </summary>
    void OnDestroy()
    {
        UIManager.RemoveDict<UI_ComboSkillInfo>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    /// <summary>
    /// Rebuilds the whole panel with the stored skill ID and mode, so the current tab is kept.
    /// </summary>
    public void ResetData()
    {
        initData(m_ComboSkillID, m_State);
    }

    /// <summary>
    /// ncsInfo is the runtime record (id, Rare, Star) and csInfo the table record (ID, Name,
    /// SkillOpen); both sides read both. initLeft runs first and is what stores the state in
    /// m_State.
    /// </summary>
    void initData(int comboSkillID, int state)
    {
        UIPoint.CreateIdObj(comboSkillID);

        m_ComboSkillID = comboSkillID;
        NTM_ComboSkill ncsInfo = SkillWrapper.GetComboSkillByID(comboSkillID);
        tbl_SickSkillInfo csInfo = ItemWrapper.FindSickItemInfo(comboSkillID);
        initLeft(ncsInfo, csInfo, state);
        initRight(ncsInfo, csInfo, state);
    }

    /// <summary>
    /// Called again on every refresh, so the star and effect clones from the last build are
    /// destroyed before new ones are made.
    /// </summary>
    void initRight(NTM_ComboSkill ncsInfo, tbl_SickSkillInfo csInfo, int state)
    {
        foreach (GameObject star in m_StarObj)
        {
            Destroy(star);
        }
        m_StarObj.Clear();
        foreach (GameObject each in m_EffectIcon)
        {
            Destroy(each);
        }
        m_EffectIcon.Clear();

        GameObject youce = transform.Find("youce").gameObject;

        // Tab visuals: in state 0 the first tab shows qianghua and the clone shows jinhua; in any
        // other state they swap. enhanceBtnClick and evolBtnClick set the same pattern.
        if (state == 0)
        {
            youce.transform.Find("zan/qieye/jinhua").gameObject.SetActive(false);
            youce.transform.Find("zan/qieye/qianghua").gameObject.SetActive(true);
            youce.transform.Find("zan/qieye1/qianghua").gameObject.SetActive(false);
            youce.transform.Find("zan/qieye1/jinhua").gameObject.SetActive(true);
        }
        else
        {
            youce.transform.Find("zan/qieye/jinhua").gameObject.SetActive(true);
            youce.transform.Find("zan/qieye/qianghua").gameObject.SetActive(false);
            youce.transform.Find("zan/qieye1/qianghua").gameObject.SetActive(true);
            youce.transform.Find("zan/qieye1/jinhua").gameObject.SetActive(false);
        }

        //icon图标
        NGuiHelper.ChangeIconBackground(youce.transform.Find("icon/combo_icon_bg").GetComponent<UISprite>(), csInfo.ID);
        NGuiHelper.ChangeIconByID(youce.transform.Find("icon/combo_icon").GetComponent<UISprite>(), csInfo.ID, string.Empty, false, false);
        NGuiHelper.ChangeItemSmallFrameByRare(youce.transform.Find("icon/combo_frame").GetComponent<UISprite>(), ncsInfo.Rare);

        //星星等级
        GameObject starpic = youce.transform.Find("star/star_pic").gameObject;

        // With zero stars even the template is hidden. Any stars left over from an earlier build
        // were already destroyed above.
        if (ncsInfo.Star == 0)
        {
            starpic.SetActive(false);
        }
        else
        {
            // Star spacing is the x distance from the template to the pos2 marker.
            float starPosX = youce.transform.Find("star/pos2").localPosition.x - starpic.transform.localPosition.x;

            // Runs exactly Star times, centred on the template at i = 0. For Star = 3, -3/2 = -1
            // and ceil(1.5) = 2, so i = -1, 0, 1. For Star = 4 it runs i = -2..1, so an even count
            // leans one step to the left.
            for (int i = 0 - ncsInfo.Star / 2; i < Mathf.CeilToInt(ncsInfo.Star / 2f); i++)
            {
                GameObject star = null;

                // The centre star reuses the template rather than a clone. Every other star is
                // placed at template x plus starPosX times i.
                if (i == 0)
                {
                    star = starpic;
                }
                else
                {
                    star = (GameObject)Instantiate(starpic);
                    star.transform.parent = starpic.transform.parent;
                    star.transform.localScale = new Vector3(1f, 1f, 1f);
                    star.transform.localPosition = starpic.transform.localPosition + new Vector3(starPosX, 0f, 0f) * i;
                   
                    m_StarObj.Add(star);
                }
                star.SetActive(true);
             }

        }

        //名称，稀有度，简介
        youce.transform.Find("jinengmingcheng").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        youce.transform.Find("jinengmingcheng").GetComponent<UILabel>().text = csInfo.Name;
        NGuiHelper.SetItemRareWithOutline(youce.transform.Find("jinengmingcheng").GetComponent<UILabel>(), ncsInfo.Rare, true);
        youce.transform.Find("jinengmingcheng").localPosition = new Vector3(youce.transform.Find("pingzhif").localPosition.x, youce.transform.Find("jinengmingcheng").localPosition.y, youce.transform.Find("jinengmingcheng").localPosition.z);
        youce.transform.Find("pingzhif1").GetComponent<UILabel>().text = NGuiHelper.GetRareName(ncsInfo.Rare, false);
        NGuiHelper.SetItemRareWithOutline(youce.transform.Find("pingzhif1").GetComponent<UILabel>(), ncsInfo.Rare, false);
        youce.transform.Find("miaoshu").GetComponent<UILabel>().text = csInfo.SkillOpen;
        youce.transform.Find("miaoshu").localPosition = new Vector3(youce.transform.Find("pingzhif").localPosition.x, youce.transform.Find("miaoshu").localPosition.y, youce.transform.Find("miaoshu").localPosition.z);
        //效果描述
        tbl_EffectInfo effectInfo = SkillWrapper.GetEffectByComboSkill(csInfo.ID, ncsInfo.Star);
        // Effect parameters for the current star. Each shown value is a base plus a per-rarity
        // step times Rare. Percentages are divided by 100 and printed with the "F" fixed-point
        // format (two decimals in the invariant culture). For example, 1500 and 250 with Rare 2
        // give (1500 + 500) / 100 = "20.00%".
        int[] effector = SkillWrapper.GetEffectParamByComboSkill(csInfo.ID, ncsInfo.Star);
        
        // Type 1 takes the percentage from indexes 0 and 1 and the flat value from 3 and 4. Type 3
        // takes them from 0, 1 and 2, 3 and relabels both rows. Type 100 takes only the
        // percentage, from 2 and 3, and hides the flat row. Any other type leaves these labels as
        // they are.
        if (effectInfo.EffectType == 1)
        {
            float fNum = (effector[0] + effector[1] * ncsInfo.Rare) / 100.0f;
            youce.transform.Find("shuzi").GetComponent<UILabel>().text = string.Format("{0:F}", fNum) + "%";
            youce.transform.Find("shu").GetComponent<UILabel>().text = (effector[3] + effector[4] * ncsInfo.Rare).ToString();
        }
        else if (effectInfo.EffectType == 3)
        {
            youce.transform.Find("lvv").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "recoverUp");
            youce.transform.Find("lv").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "recoverExtra");
            float fNum = (effector[0] + effector[1] * ncsInfo.Rare) / 100.0f;
            youce.transform.Find("shuzi").GetComponent<UILabel>().text = string.Format("{0:F}", fNum) + "%";
            youce.transform.Find("shu").GetComponent<UILabel>().text = (effector[2] + effector[3] * ncsInfo.Rare).ToString();
        }
        else if (effectInfo.EffectType == 100)
        {
            youce.transform.Find("lvv").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "atkUp");
            float fNum = (effector[2] + effector[3] * ncsInfo.Rare) / 100.0f;
            youce.transform.Find("shuzi").GetComponent<UILabel>().text = string.Format("{0:F}", fNum) + "%";
            youce.transform.Find("shu").gameObject.SetActive(false);
            youce.transform.Find("lv").gameObject.SetActive(false);
        }

        //已解锁的星级效果
        GameObject effectobj = youce.transform.Find("icon1").gameObject;
        effectobj.SetActive(false);
        float posX = youce.transform.Find("pos1").localPosition.x - youce.transform.Find("icon1").localPosition.x;
        float posY = youce.transform.Find("pos2").localPosition.y - youce.transform.Find("icon1").localPosition.y;
        for (int i = 0; i < 6; i++)
        {
            GameObject effect = (GameObject)Instantiate(effectobj);
            effect.transform.parent = effectobj.transform.parent;
            effect.transform.localScale = new Vector3(1f, 1f, 1f);
            effect.transform.localPosition = youce.transform.Find("icon1").localPosition + new Vector3(posX, 0f, 0f) * (i % 3) + new Vector3(0f, posY, 0f) * (i / 3);
            effect.SetActive(true);

            m_EffectIcon.Add(effect);
            NGuiHelper.AddBoxCollider(effect.transform);

            // Slot i stands for star i + 1. A negative look ID means there is no effect to show,
            // so the slot shows only the question mark.
            int comboEffectLookID = SkillWrapper.GetComboSkillEffectLookIDByStar(csInfo.ID, i + 1);

            if (comboEffectLookID < 0)
            {
                effect.transform.Find("wenhao").gameObject.SetActive(true);
                effect.transform.Find("jiesuo_lbl").gameObject.SetActive(false);
                effect.transform.Find("zhezhao").gameObject.SetActive(false);
            }
            else
            {
                // When i < Star, that star is already unlocked and shows its plain icon. The last
                // branch is i == Star, the next star to unlock: it shows the icon with a blinking
                // "StarUnlock" label formatted with i + 1. For example, at Star = 2 slot i = 2
                // blinks "3".
                if (i < 0 || i > ncsInfo.Star)
                {
                    effect.transform.Find("jiesuo_lbl").gameObject.SetActive(false);
                    effect.transform.Find("zhezhao").gameObject.SetActive(false);
                }
                else if (i < ncsInfo.Star)
                {
                    effect.transform.Find("jiesuo_lbl").gameObject.SetActive(false);
                    effect.transform.Find("zhezhao").gameObject.SetActive(false);
                    effect.transform.Find("wenhao").gameObject.SetActive(false);

                    NGuiHelper.ChangeIconByLookID(effect.transform.Find("combo_icon").GetComponent<UISprite>(), comboEffectLookID);
                }
                else
                {
                    effect.transform.Find("wenhao").gameObject.SetActive(false);
                    effect.transform.Find("jiesuo_lbl").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_ComboSkillInfo", "StarUnlock"), i + 1);
                    NGuiHelper.ChangeIconByLookID(effect.transform.Find("combo_icon").GetComponent<UISprite>(), comboEffectLookID);
                    NGuiHelper.NGuiBlink(effect.transform.Find("jiesuo_lbl").gameObject, 0.5f);
                }
            }
        
            // Each slot, and the fdj button below, opens the preview with csInfo and the star
            // count captured when this build ran. A later rebuild binds new handlers with the new
            // values.
            UIEventListener.Get(effect).onClick = delegate(GameObject _obj)
            {
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ComboSkillPreview.GetResName(), delegate(){
                        UIManager.GetComboSkillPreview().InitData(csInfo, ncsInfo.Star);
                    }));

            };
        }
        UIEventListener.Get(youce.transform.Find("fdj").gameObject).onClick = delegate(GameObject _obj)
        {
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ComboSkillPreview.GetResName(), delegate(){
                        UIManager.GetComboSkillPreview().InitData(csInfo, ncsInfo.Star);
                    }));

        };
    }

    /// <summary>
    /// Stores the state and writes it into the upgrade button's name, then destroys the old cost
    /// icons before laying out new ones.
    /// </summary>
    void initLeft(NTM_ComboSkill ncsInfo, tbl_SickSkillInfo csInfo, int state)
    {
        m_State = state;
        m_UpBtn.name = m_State.ToString();
        foreach (GameObject each in m_ItemIcon)
        {
            Destroy(each);
        }
        m_ItemIcon.Clear();

        // The lower-star button only makes sense once at least one star exists. Its parent,
        // iconzu, is visible only in star mode.
        if (ncsInfo.Star <= 0)
        {
            transform.Find("zuoce/iconzu/jiangxing_button").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("zuoce/iconzu/jiangxing_button").gameObject.SetActive(true);
        }

        GameObject zuoce = transform.Find("zuoce").gameObject;
        // Reads the hint's original colour only once, before any red colour has been applied, so
        // m_LblCol always holds the original.
        if (m_LblCol.a == 0f)
        {
            m_LblCol = new Color(zuoce.transform.Find("tishi").GetComponent<UILabel>().color.r, zuoce.transform.Find("tishi").GetComponent<UILabel>().color.g, zuoce.transform.Find("tishi").GetComponent<UILabel>().color.b, 1f);
        }

        // The top-reached text starts hidden; only the branches with no cost record turn it back
        // on.
        zuoce.transform.Find("wenzi").gameObject.SetActive(false);

        if (state == 0)
        {
            zuoce.transform.Find("iconzu").gameObject.SetActive(false);
            zuoce.transform.Find("zu").gameObject.SetActive(true);
            zuoce.transform.Find("p_tag").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "p_tag1");
            zuoce.transform.Find("pro_tag").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "pro_tag1");
            zuoce.transform.Find("btn/ok_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "ok_lbl1");
            zuoce.transform.Find("zu/pinzhitisheng/putong").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
            zuoce.transform.Find("zu/pinzhitisheng/putong").GetComponent<UILabel>().text = NGuiHelper.GetRareName(ncsInfo.Rare, false);
            NGuiHelper.SetItemRareWithOutline(zuoce.transform.Find("zu/pinzhitisheng/putong").GetComponent<UILabel>(), ncsInfo.Rare, true);
            zuoce.transform.Find("zu/pinzhitisheng/jingliang").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
            // A next-rarity name of "??" is treated as "no higher rarity". The target rarity label
            // and its arrow are hidden and only the current rarity is shown.
            if (NGuiHelper.GetRareName(ncsInfo.Rare + 1, false) == "??")
            {
                zuoce.transform.Find("zu/pinzhitisheng/jingliang").gameObject.SetActive(false);
                zuoce.transform.Find("zu/pinzhitisheng/jiantou").gameObject.SetActive(false);
            }
            else
            {
                zuoce.transform.Find("zu/pinzhitisheng/jingliang").GetComponent<UILabel>().text = NGuiHelper.GetRareName(ncsInfo.Rare + 1, false);
            }
            NGuiHelper.SetItemRareWithOutline(zuoce.transform.Find("zu/pinzhitisheng/jingliang").GetComponent<UILabel>(), ncsInfo.Rare + 1, true);
            tbl_EffectInfo effectInfo = SkillWrapper.GetEffectByComboSkill(csInfo.ID, ncsInfo.Star);
            int[] effector = SkillWrapper.GetEffectParamByComboSkill(csInfo.ID, ncsInfo.Star);
            // Same formulas and indexes as in initRight. The red labels show the value at Rare and
            // the green labels the value at Rare + 1. For example, type 1 with 1500 and 250 at
            // Rare 2 gives 20.00% going to 22.50%.
            if (effectInfo.EffectType == 1)
            {
                float fNum = (effector[0] + effector[1] * ncsInfo.Rare) / 100.0f;
                zuoce.transform.Find("zu/shanghaibeilv/hongzi").GetComponent<UILabel>().text = string.Format("{0:F}", fNum) + "%";
                zuoce.transform.Find("zu/ewaishanghai/hongse").GetComponent<UILabel>().text = (effector[3] + effector[4] * ncsInfo.Rare).ToString();
                if (NGuiHelper.GetRareName(ncsInfo.Rare + 1, false) == "??")
                {
                    zuoce.transform.Find("zu/shanghaibeilv/jiantou2").gameObject.SetActive(false);
                    zuoce.transform.Find("zu/ewaishanghai/jiantou").gameObject.SetActive(false);
                    zuoce.transform.Find("zu/shanghaibeilv/lvzi").gameObject.SetActive(false);
                    zuoce.transform.Find("zu/ewaishanghai/lvse").gameObject.SetActive(false);
                }
                else
                {
                    fNum = (effector[0] + effector[1] * (ncsInfo.Rare + 1)) / 100.0f;
                    zuoce.transform.Find("zu/shanghaibeilv/lvzi").GetComponent<UILabel>().text = string.Format("{0:F}", fNum) + "%";
                    zuoce.transform.Find("zu/ewaishanghai/lvse").GetComponent<UILabel>().text = (effector[3] + effector[4] * (ncsInfo.Rare + 1)).ToString();

                    zuoce.transform.Find("zu/shanghaibeilv/jiantou2").gameObject.SetActive(true);
                    zuoce.transform.Find("zu/ewaishanghai/jiantou").gameObject.SetActive(true);
                    zuoce.transform.Find("zu/shanghaibeilv/lvzi").gameObject.SetActive(true);
                    zuoce.transform.Find("zu/ewaishanghai/lvse").gameObject.SetActive(true);
                }
                

            }
            else if (effectInfo.EffectType == 3)
            {
                zuoce.transform.Find("zu/shanghaibeilv/shanghai").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "recoverUp");
                float fNum = (effector[0] + effector[1] * ncsInfo.Rare) / 100.0f;
                zuoce.transform.Find("zu/shanghaibeilv/hongzi").GetComponent<UILabel>().text = string.Format("{0:F}", fNum) + "%";
                zuoce.transform.Find("zu/ewaishanghai/hongse").GetComponent<UILabel>().text = (effector[2] + effector[3] * ncsInfo.Rare).ToString();
                zuoce.transform.Find("zu/ewaishanghai/ewai").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "recoverExtra");
                if (NGuiHelper.GetRareName(ncsInfo.Rare + 1, false) == "??")
                {
                    zuoce.transform.Find("zu/shanghaibeilv/jiantou2").gameObject.SetActive(false);
                    zuoce.transform.Find("zu/shanghaibeilv/lvzi").gameObject.SetActive(false);
                    zuoce.transform.Find("zu/ewaishanghai/jiantou").gameObject.SetActive(false);
                    zuoce.transform.Find("zu/ewaishanghai/lvse").gameObject.SetActive(false);
                }
                else
                {
                    fNum = (effector[0] + effector[1] * (ncsInfo.Rare + 1)) / 100.0f;
                    zuoce.transform.Find("zu/shanghaibeilv/lvzi").GetComponent<UILabel>().text = string.Format("{0:F}", fNum) + "%";
                    zuoce.transform.Find("zu/ewaishanghai/lvse").GetComponent<UILabel>().text = (effector[2] + effector[3] * (ncsInfo.Rare + 1)).ToString();
                    zuoce.transform.Find("zu/shanghaibeilv/jiantou2").gameObject.SetActive(true);
                    zuoce.transform.Find("zu/shanghaibeilv/lvzi").gameObject.SetActive(true);
                    zuoce.transform.Find("zu/ewaishanghai/jiantou").gameObject.SetActive(true);
                    zuoce.transform.Find("zu/ewaishanghai/lvse").gameObject.SetActive(true);
                }
                
            }
            else if (effectInfo.EffectType == 100)
            {
                zuoce.transform.Find("zu/ewaishanghai").gameObject.SetActive(false);
                zuoce.transform.Find("zu/shanghaibeilv/shanghai").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "atkUp");
                float fNum = (effector[2] + effector[3] * ncsInfo.Rare) / 100.0f;
                zuoce.transform.Find("zu/shanghaibeilv/hongzi").GetComponent<UILabel>().text = string.Format("{0:F}", fNum) + "%";
                if (NGuiHelper.GetRareName(ncsInfo.Rare + 1, false) == "??")
                {
                    zuoce.transform.Find("zu/shanghaibeilv/jiantou2").gameObject.SetActive(false);
                    zuoce.transform.Find("zu/shanghaibeilv/lvzi").gameObject.SetActive(false);

                }
                else
                {
                    fNum = (effector[2] + effector[3] * (ncsInfo.Rare + 1)) / 100.0f;
                    zuoce.transform.Find("zu/shanghaibeilv/lvzi").GetComponent<UILabel>().text = string.Format("{0:F}", fNum) + "%";
                    zuoce.transform.Find("zu/shanghaibeilv/jiantou2").gameObject.SetActive(true);
                    zuoce.transform.Find("zu/shanghaibeilv/lvzi").gameObject.SetActive(true);
                }
                // For type 100 the ewaishanghai row is hidden, so the zhandouli row moves up to
                // that row's y position and no gap is left.
                zuoce.transform.Find("zu/zhandouli").localPosition = new Vector3(zuoce.transform.Find("zu/zhandouli").localPosition.x, zuoce.transform.Find("zu/ewaishanghai").localPosition.y, zuoce.transform.Find("zu/zhandouli").localPosition.z);
            }
            // The combat-weight value is shown for the current rarity, and also for Rare + 1 when
            // a higher rarity exists.
            zuoce.transform.Find("zu/zhandouli/hong").GetComponent<UILabel>().text = HeroWrapper.GetComboWeight(ncsInfo.id, ncsInfo.Rare, ncsInfo.Star).ToString();
            if (NGuiHelper.GetRareName(ncsInfo.Rare + 1, false) == "??")
            {
                zuoce.transform.Find("zu/zhandouli/jiantou2").gameObject.SetActive(false);
                zuoce.transform.Find("zu/zhandouli/lv").gameObject.SetActive(false);
                
            }
            else
            {
                zuoce.transform.Find("zu/zhandouli/lv").GetComponent<UILabel>().text = HeroWrapper.GetComboWeight(ncsInfo.id, ncsInfo.Rare + 1, ncsInfo.Star).ToString();
                zuoce.transform.Find("zu/zhandouli/jiantou2").gameObject.SetActive(true);
                zuoce.transform.Find("zu/zhandouli/lv").gameObject.SetActive(true);
            }

            // The cost record is looked up by runtime id and current rarity. A negative LvLimit
            // hides the level hint. The hint turns red while the player's level is below LvLimit
            // and goes back to the stored colour otherwise.
            tbl_ComboSkillCostInfo costInfo = ItemWrapper.GetComboSkillCostInfo(ncsInfo.id, ncsInfo.Rare);
            zuoce.transform.Find("tishi").gameObject.SetActive(true);

            if (costInfo.LvLimit < 0)
            {
                zuoce.transform.Find("tishi").gameObject.SetActive(false);
            }
            zuoce.transform.Find("tishi").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_ComboSkillInfo", "tishi1"), costInfo.LvLimit);
            if (costInfo.LvLimit > PlayerData.GetPlayerLv())
            {
                zuoce.transform.Find("tishi").GetComponent<UILabel>().color = new Color(1.0f, 0f, 0f, 1f);
            }
            else
            {
                zuoce.transform.Find("tishi").GetComponent<UILabel>().color = m_LblCol; 
            }
            GameObject iconobj = zuoce.transform.Find("icon").gameObject;
            iconobj.SetActive(false);

            float posX = zuoce.transform.Find("pos1").localPosition.x - zuoce.transform.Find("icon").localPosition.x;
            // Cost icons are built only when the first item ID is positive. Otherwise the upgrade
            // button is disabled and the top-rarity text is shown instead.
            if (costInfo != null && costInfo.ItemID[0] > 0)
            {
                for (int i = 0; i < costInfo.ItemID.Length; i++)
                {
                   
                    // ItemID and ItemNum are parallel arrays, and a negative ID ends the list
                    // early.
                    if (costInfo.ItemID[i] < 0) break;

                    GameObject currItemIcon = (GameObject)Instantiate(iconobj);
                    // The name holds "ID|count"; for example item 7 needing 5 gives "7|5". The
                    // plus-button handler reads it back from the parent name, and BtnPress reads
                    // it for the tooltip.
                    currItemIcon.name = costInfo.ItemID[i].ToString() + "|" + costInfo.ItemNum[i];
                    currItemIcon.transform.parent = iconobj.transform.parent;
                    currItemIcon.transform.localScale = new Vector3(1f, 1f, 1f);
                    currItemIcon.transform.localPosition = iconobj.transform.localPosition + new Vector3(posX, 0f, 0f) * i;
                    currItemIcon.SetActive(true);
                    // The added widget's depth is set one above the icon's background sprite.
                    currItemIcon.AddComponent<UIWidget>().depth = currItemIcon.transform.Find("combo_icon_bg").GetComponent<UISprite>().depth + 1;
                    m_ItemIcon.Add(currItemIcon);

                    NGuiHelper.ChangeIconBackground(currItemIcon.transform.Find("combo_icon_bg").GetComponent<UISprite>(), costInfo.ItemID[i]);
                    NGuiHelper.ChangeIconByID(currItemIcon.transform.Find("combo_icon").GetComponent<UISprite>(), costInfo.ItemID[i], string.Empty, false, false);
                    NGuiHelper.ChangeSmallFrameByID(currItemIcon.transform.Find("combo_frame").GetComponent<UISprite>(), costInfo.ItemID[i], -1);
                    currItemIcon.transform.Find("500").GetComponent<UILabel>().text = costInfo.ItemNum[i].ToString();
                    // When the player is short of an item, the plus button opens getItem for that
                    // ID, read from the icon's name; otherwise the plus button is hidden.
                    if (ItemWrapper.GetItemCount(costInfo.ItemID[i]) < costInfo.ItemNum[i])
                    {
                        UIEventListener.Get(currItemIcon.transform.Find("jiahao").gameObject).onClick = delegate(GameObject _obj)
                        {
                            string[] info = _obj.transform.parent.name.Split(new char[] { '|' });
                            getItem(int.Parse(info[0]));
                        };
                    }
                    else 
                    {
                        currItemIcon.transform.Find("jiahao").gameObject.SetActive(false);
                    }
                    
                    NGuiHelper.AddBoxCollider(currItemIcon.transform);
                    UIEventListener.Get(currItemIcon).onPress = BtnPress;
                    if (ItemWrapper.GetItemCount(costInfo.ItemID[i]) < costInfo.ItemNum[i])
                    {
                        currItemIcon.transform.Find("500").GetComponent<UILabel>().color = new Color(1f, 0f, 0f);
                    }

                }
                // The button is enabled even when items are short. UpCmd checks the level and item
                // counts again before it sends anything.
                m_UpBtn.GetComponent<UIButton>().state = UIButtonColor.State.Normal;
                m_UpBtn.GetComponent<UIButton>().isEnabled = true;
            }
            else
            {
                m_UpBtn.GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
                m_UpBtn.GetComponent<UIButton>().isEnabled = false;
                zuoce.transform.Find("wenzi").gameObject.SetActive(true);
                zuoce.transform.Find("wenzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "rareTop");
            }

        }
        else
        {
            // Star mode previews the effect of star Star + 1: its name, its description, and its
            // icon, or a question mark when the look ID is negative.
            zuoce.transform.Find("iconzu").gameObject.SetActive(true);
            zuoce.transform.Find("zu").gameObject.SetActive(false);
            zuoce.transform.Find("tishi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "tishi2");
            zuoce.transform.Find("tishi").GetComponent<UILabel>().color = m_LblCol;
            zuoce.transform.Find("p_tag").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "p_tag2");
            zuoce.transform.Find("pro_tag").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "pro_tag2");
            zuoce.transform.Find("btn/ok_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "ok_lbl2");
            zuoce.transform.Find("iconzu/item/znmz").GetComponent<UILabel>().text = SkillWrapper.GetComboSkillEffectNameByStar(csInfo.ID, ncsInfo.Star + 1);
            zuoce.transform.Find("iconzu/item/pingzhif").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeHeight;
            zuoce.transform.Find("iconzu/item/pingzhif").GetComponent<UILabel>().text = SkillWrapper.GetComboSkillEffectDesByStar(csInfo.ID, ncsInfo.Star + 1);
            int comboEffectLookID = SkillWrapper.GetComboSkillEffectLookIDByStar(csInfo.ID, ncsInfo.Star + 1);

            if (comboEffectLookID < 0)
            {
                zuoce.transform.Find("iconzu/item/wenhao").gameObject.SetActive(true); 
            }
            else
            {
                zuoce.transform.Find("iconzu/item/wenhao").gameObject.SetActive(false);
                NGuiHelper.ChangeIconByLookID(zuoce.transform.Find("iconzu/item/icon1/combo_icon").GetComponent<UISprite>(), comboEffectLookID);
            }

            // The star cost is looked up by table ID and current star. A null record means no
            // further star exists, so the button is disabled and the starTop text is shown.
            tbl_ComboSkillCostInfo2 costInfo = ItemWrapper.GetComboSkillCostInfo2(csInfo.ID, ncsInfo.Star);
            GameObject iconobj = zuoce.transform.Find("icon").gameObject;
            iconobj.SetActive(false);

            float posX = zuoce.transform.Find("pos1").localPosition.x - zuoce.transform.Find("icon").localPosition.x;
            if (costInfo != null)
            {
                for (int i = 0; i < costInfo.ItemID.Length; i++)
                {
                    // Uses the same negative-ID stop and "ID|count" naming as the rarity branch.
                    // The shortage check here also turns the count red.
                    if (costInfo.ItemID[i] < 0) break;

                    GameObject currItemIcon = (GameObject)Instantiate(iconobj);
                    currItemIcon.name = costInfo.ItemID[i].ToString() + "|" + costInfo.ItemNum[i];
                    currItemIcon.transform.parent = iconobj.transform.parent;
                    currItemIcon.transform.localScale = new Vector3(1f, 1f, 1f);
                    currItemIcon.transform.localPosition = iconobj.transform.localPosition + new Vector3(posX, 0f, 0f) * i;
                    currItemIcon.SetActive(true);
                    currItemIcon.AddComponent<UIWidget>().depth = currItemIcon.transform.Find("combo_icon_bg").GetComponent<UISprite>().depth + 1;
                    m_ItemIcon.Add(currItemIcon);
                    currItemIcon.AddComponent<UIWidget>();

                    NGuiHelper.ChangeIconBackground(currItemIcon.transform.Find("combo_icon_bg").GetComponent<UISprite>(), costInfo.ItemID[i]);
                    NGuiHelper.ChangeIconByID(currItemIcon.transform.Find("combo_icon").GetComponent<UISprite>(), costInfo.ItemID[i], string.Empty, false, false);
                    NGuiHelper.ChangeSmallFrameByID(currItemIcon.transform.Find("combo_frame").GetComponent<UISprite>(), costInfo.ItemID[i], -1);
                    currItemIcon.transform.Find("500").GetComponent<UILabel>().text = costInfo.ItemNum[i].ToString();
                    NGuiHelper.AddBoxCollider(currItemIcon.transform);
                    UIEventListener.Get(currItemIcon).onPress = BtnPress;
                    if (ItemWrapper.GetItemCount(costInfo.ItemID[i]) < costInfo.ItemNum[i])
                    {
                        currItemIcon.transform.Find("500").GetComponent<UILabel>().color = new Color(1f, 0f, 0);
                        UIEventListener.Get(currItemIcon.transform.Find("jiahao").gameObject).onClick = delegate(GameObject _obj)
                        {
                            string[] info = _obj.transform.parent.name.Split(new char[] { '|' });
                            getItem(int.Parse(info[0]));
                        };
                    }
                    else
                    {
                        currItemIcon.transform.Find("jiahao").gameObject.SetActive(false);
                    }
                }
                m_UpBtn.GetComponent<UIButton>().state = UIButtonColor.State.Normal;
                m_UpBtn.GetComponent<UIButton>().isEnabled = true;
            }
            else
            {
                m_UpBtn.GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
                m_UpBtn.GetComponent<UIButton>().isEnabled = false;
                zuoce.transform.Find("wenzi").gameObject.SetActive(true);
                zuoce.transform.Find("wenzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "starTop");
            }
        }

    }

    /// <summary>
    /// Switches to rarity mode. Only the left side is rebuilt, and initLeft updates m_State; the
    /// right side keeps its content and only the tab sprites change.
    /// </summary>
    void enhanceBtnClick(GameObject obj)
    {
        NTM_ComboSkill ncsInfo = SkillWrapper.GetComboSkillByID(m_ComboSkillID);
        tbl_SickSkillInfo csInfo = ItemWrapper.FindSickItemInfo(m_ComboSkillID);
        initLeft(ncsInfo, csInfo, 0);
        transform.Find("youce/zan/qieye/jinhua").gameObject.SetActive(false);
        transform.Find("youce/zan/qieye/qianghua").gameObject.SetActive(true);
        transform.Find("youce/zan/qieye1/jinhua").gameObject.SetActive(true);
        transform.Find("youce/zan/qieye1/qianghua").gameObject.SetActive(false);
    }

    /// <summary>
    /// Switches to star mode, the same way enhanceBtnClick switches to rarity mode.
    /// </summary>
    void evolBtnClick(GameObject obj)
    {
        NTM_ComboSkill ncsInfo = SkillWrapper.GetComboSkillByID(m_ComboSkillID);
        tbl_SickSkillInfo csInfo = ItemWrapper.FindSickItemInfo(m_ComboSkillID);
        initLeft(ncsInfo, csInfo, 1);
        transform.Find("youce/zan/qieye/jinhua").gameObject.SetActive(true);
        transform.Find("youce/zan/qieye/qianghua").gameObject.SetActive(false);
        transform.Find("youce/zan/qieye1/jinhua").gameObject.SetActive(false);
        transform.Find("youce/zan/qieye1/qianghua").gameObject.SetActive(true);
    }

    /// <summary>
    /// Rarity can only be reset above 0; at 0 a hint is shown and the reset panel isn't loaded.
    /// </summary>
    void resetBtnClick(GameObject obj)
    {
        if (SkillWrapper.GetComboSkillByID(m_ComboSkillID).Rare > 0)
        {
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ComboSkillReset.GetResName(), delegate(){
                    UI_ComboSkillReset comboSkillReset = UIManager.GetComboSkillReset();
                    comboSkillReset.InitDataResetRare(m_ComboSkillID);
                }));	
        }
        else
        {
            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_ComboSkillInfo", "canNotResetRare"));
        }
       
    }

    /// <summary>
    /// The star-reset panel opens only when at least one star exists; otherwise a hint is shown.
    /// </summary>
    void subStarBtnClick(GameObject obj)
    {
        if (SkillWrapper.GetComboSkillByID(m_ComboSkillID).Star > 0)
        {
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ComboSkillReset.GetResName(), delegate(){
                    UI_ComboSkillReset comboSkillReset = UIManager.GetComboSkillReset();
                    comboSkillReset.InitDataResetStar(m_ComboSkillID);
                }));	
        }
        else
        {
            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_ComboSkillInfo", "canNotResetStar"));
        }
    }

    /// <summary>
    /// The command is built first, but every failed check returns before SendMsg, so nothing is
    /// sent when the level or items are short. Only rarity mode checks the player level.
    /// </summary>
    void UpCmd()
    {
        NTM_ComboSkill ninfo = SkillWrapper.GetComboSkillByID(m_ComboSkillID);
        HttpCmd cmd;
        if (m_State == 0)
        {
            cmd = HttpCmd.CmdComboRareUp(m_ComboSkillID);
            tbl_ComboSkillCostInfo costInfo = ItemWrapper.GetComboSkillCostInfo(m_ComboSkillID, ninfo.Rare);
            if (costInfo.LvLimit > PlayerData.GetPlayerLv())
            {
                UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_ComboSkillInfo", "notEnoughLv"));
                return;
            }
            for (int i = 0; i < costInfo.ItemID.Length; i++)
            {
                if (ItemWrapper.GetItemCount(costInfo.ItemID[i]) < costInfo.ItemNum[i])
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_ComboSkillInfo", "notEnoughItem"));
                    return;
                }
            }
        }
        else
        {
            cmd = HttpCmd.CmdComboStarUp(m_ComboSkillID);
            tbl_ComboSkillCostInfo2 costInfo = ItemWrapper.GetComboSkillCostInfo2(m_ComboSkillID, ninfo.Star);
            for (int i = 0; i < costInfo.ItemID.Length; i++)
            {
                if (ItemWrapper.GetItemCount(costInfo.ItemID[i]) < costInfo.ItemNum[i])
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_ComboSkillInfo", "notEnoughItem"));
                    return;
                }
            }
        }
        StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson) {
            if (ret == HttpResult.Success)
            {
                // The reply body is parsed and its rt code checked as well, because a successful
                // HTTP result can still carry an error in the body. On success the item changes
                // are applied to the player's data.
                PELVATIA_EquipBadge nt = GameJson.ToObject<PELVATIA_EquipBadge>(strJson);
                if (nt.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(nt.ItemChange, strJson);

                    // Rare or Star is raised on the fetched record according to the mode at reply
                    // time. The same record then goes to itemFly3times and on to the confirm
                    // panel.
                    if (m_State == 0)
                    {
                        ninfo.Rare++;
                    }
                    else
                    {
                        ninfo.Star++;
                    }
                    // StartCoroutine runs itemFly3times at once up to its first yield, so the cost
                    // icons are cloned before initData on the next line destroys and clears
                    // m_ItemIcon. m_State is passed by value, so the confirm panel gets the mode
                    // that applied when the reply arrived.
                    StartCoroutine(itemFly3times(m_ItemIcon, transform.Find("youce/icon").gameObject, ninfo, m_State));
                    initData(ninfo.id, m_State);
                    // If the combo skill list panel is open, its entry for this skill is refreshed
                    // too.
                    UI_ComboSkill comboSkillBg = UIManager.FindUI<UI_ComboSkill>();
                   
                    if (comboSkillBg != null)
                    {       
                        comboSkillBg.ResetItemObj(m_ComboSkillID); 
                        
                    }
                }
                else
                {
                    Debug.Log(nt.err);
                }
            }
        }
        ,0,6,true));  
    }


    /// <summary>
    /// Takes hidden copies of the cost icons so that later rebuilds can't remove the animation's
    /// sources. It then runs itemFly three times in a row; each run yields after only 0.5 s, so the
    /// rounds overlap. When all three are done it opens the confirm panel.
    /// </summary>
    IEnumerator itemFly3times(List<GameObject> itemObj, GameObject endobj, NTM_ComboSkill ninfo, int state)
    {
        
        List<GameObject> _itemObjList = new List<GameObject>();
        for (int i = 0; i < itemObj.Count; i++)
        {
            GameObject _itemObj = (GameObject)Instantiate(itemObj[i]);
            _itemObj.transform.parent = itemObj[i].transform.parent;
            _itemObj.transform.localScale = new Vector3(1f, 1f, 1f);
            _itemObj.transform.localPosition = itemObj[i].transform.localPosition;
            _itemObj.SetActive(false);
            _itemObjList.Add(_itemObj);
        }
        
        yield return StartCoroutine(itemFly(_itemObjList, endobj, ninfo));

        yield return StartCoroutine(itemFly(_itemObjList, endobj, ninfo));

        yield return StartCoroutine(itemFly(_itemObjList, endobj, ninfo));

        UI_ComboSkillUpConfirm.CreateConfirm(ninfo, state);
    }


    /// <summary>
    /// Plays one non-looping forge effect at objParent's world position. The callback rebinds
    /// objParent to the effect's parent object, shows the effect, and destroys that parent 1.5 s
    /// later through an action queued on this panel.
    /// </summary>
    void CreateForgeEffect(GameObject objParent)
    {
        List<UICommon.UI3DData> ui3dDataList = new List<UICommon.UI3DData>();
        UICommon.UI3DData ui3dData = new UICommon.UI3DData();
        ui3dData.ModelPath = "Prefabs/Effects/UI/effect_uiduanzao";
        ui3dData.Pos = objParent.transform.position;
        ui3dData.IsLoop = false;		
        ui3dData.Z = 17.23543f;
        ui3dData.Rot = new Vector3(0f,0f,0f);
        ui3dData.ActionName = new List<string>();
        ui3dData.name = "effect_uiduanzao";
        ui3dData.IsHide = true;
        ui3dDataList.Add(ui3dData);
        UICommon.CreateUI3DExpEffect(ui3dDataList, this, null, delegate(GameObject obj){
                objParent = obj.transform.parent.gameObject;
                objParent.transform.Find("effect_uiduanzao").gameObject.SetActive(true);
                iAction.AddAction(gameObject, new ActionSequence(new ActionBase[]{new ActionInterval(1.5f), new ActionCallback(delegate(){
                            Destroy(objParent);
                        })}));
            });
    }

    /// <summary>
    /// Each round clones the icons again, visible this time with their count label hidden. It also
    /// clones the right-side icon as the target, placing it under the icons' parent at the same
    /// world position so its local position lines up with the icons' coordinates.
    /// </summary>
    IEnumerator itemFly(List<GameObject> itemObj, GameObject endobj, NTM_ComboSkill ninfo)
    {
        List<GameObject> iconlist = new List<GameObject>();
        for (int i = 0; i < itemObj.Count; i++)
        {
            GameObject _icon = (GameObject)Instantiate(itemObj[i]);
            _icon.transform.parent = itemObj[i].transform.parent;
            _icon.transform.localScale = new Vector3(1f, 1f, 1f);
            _icon.transform.localPosition = itemObj[i].transform.localPosition;
            _icon.transform.Find("500").gameObject.SetActive(false);
            _icon.SetActive(true);
            iconlist.Add(_icon);
        }

        GameObject endObj = (GameObject)Instantiate(endobj);
        endObj.transform.parent = itemObj[0].transform.parent;
        endObj.transform.localScale = new Vector3(1f, 1f, 1f);
        endObj.transform.position = endobj.transform.position;



        // Icon i starts after i * 0.3 s; with three icons they leave at 0, 0.3 and 0.6 s. Each
        // moves along a 0.5 s Bezier curve whose control point equals its start, and at the same
        // time scales to zero. The ease value is 5 for even indexes and 10 for odd ones.
        for (int i = 0; i < iconlist.Count; i++)
        {
            int speed = 0;
            if (i % 2 == 0)
            {
                speed = 5;
            }
            else
            {
                speed = 10;
            }
            ActionBezierTo bsTo = new ActionBezierTo(0.5f, iconlist[i].transform.localPosition, iconlist[i].transform.localPosition, endObj.transform.localPosition);
            ActionEase scaleTo = new ActionEase(0.5f, speed, new ActionScaleTo(0.5f, new Vector3(0f, 0f, 0f)));
            ActionInterval delay = new ActionInterval(i * 0.3f);
            iAction.AddAction(iconlist[i], new ActionSequence(new ActionBase[] { delay, bsTo, new ActionCallback(delegate() { })  }));
            iAction.AddAction(iconlist[i], new ActionSequence(new ActionBase[] { delay, scaleTo }));
        }


        // The forge effect plays on the target clone. The flying icons are destroyed after 2 s and
        // the target clone after 1 s, using actions queued on this panel.
        CreateForgeEffect(endObj);
        iAction.AddAction(gameObject, new ActionSequence(new ActionBase[] { new ActionInterval(2), new ActionCallback(delegate()
        {          
            for (int i = 0; i < iconlist.Count; i++)
            {
                Destroy(iconlist[i]);
            }
        }) }));
        iAction.AddAction(gameObject, new ActionSequence(new ActionBase[] { new ActionInterval(1), new ActionCallback(delegate() {
            Destroy(endObj);
        }) }));

        // The caller resumes after 0.5 s, before this round's animation ends.
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Closing goes through UIManager, which handles the panel's teardown; OnDestroy then
    /// unregisters it and releases its resources.
    /// </summary>
    void returnBack()
    {
		UIManager.DestroyComboSkillInfo();
    }

    /// <summary>
    /// Registers the escape callback again every frame, so while the panel exists the escape key
    /// closes it.
    /// </summary>
    void Update()
    {
        UIManager.SetEscapeCallback<UI_ComboSkillInfo>(() => 
       { 
           returnBack(); 
       });

    }

    /// <summary>
    /// On press, shows a tooltip with the item ID and count parsed from the icon's "ID|count" name.
    /// On release, hides all tooltips.
    /// </summary>
    void BtnPress(GameObject obj, bool state)
    {
        if (state)      
        {
            string[] info = obj.name.Split(new char[] { '|' });
            PicTipsBgType tipsBGtype = PicTipsBgType.HorizontalBottomLeft;
            Vector3 position = new Vector3(-20f, 0, 0);
            UI_PicTips.ShowSimpleTips(obj.gameObject, int.Parse(info[0]), int.Parse(info[1]), tipsBGtype, position);
        }
        else
        {   
            UI_PicTips.OffAllTips();
        }
    }

    /// <summary>
    /// One specific item ID goes to the UI_GoldStone flow, whose callback rebuilds the left side in
    /// the current mode. Every other ID opens the get-path panel, whose callback calls
    /// UIManager.AddLastUI&lt;UI_ComboSkill&gt;().
    /// </summary>
    void getItem(int id)
    {
        if (id == 50002)
        {
            UI_GoldStone.CreateNoCoinGoGoldUI(delegate(){
                    NTM_ComboSkill ninfo = SkillWrapper.GetComboSkillByID(m_ComboSkillID);
                    tbl_SickSkillInfo csInfo = ItemWrapper.FindSickItemInfo(m_ComboSkillID);
                    initLeft(ninfo, csInfo, m_State);
                }, null);
        }
        else
        {
            List<string> resnamelist = UI_HeroGetPath.GetResName();
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(resnamelist, delegate(){
                    UIManager.GetHeroGetPath().InitData(id,
                                         delegate()
                                         {
                                             UIManager.AddLastUI<UI_ComboSkill>();
                                         }, null, null);
                }));
        }
    }

}
