/*
 * Builds a list of combo skills a hero can equip and, for the selected one, a detail panel on the
 * left. InitData gathers the hero's currently equipped badge skill first, then every other combo
 * skill whose Class and Tag fit the hero, and loads the team's state list. CreateSickSkillObjs
 * clones one row per skill from a hidden template. SetChooesenLightShow(0) highlights the first
 * row and fills the detail panel through initLeft. Clicks go through BtnClick: a row changes the
 * selection, a row's get button sends the equip request, and the back button closes the window.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UI_ComboChoose : MonoBehaviour {
	#region GameObjs
	/// <summary>
	/// Found by path in Awake; BtnClick compares the clicked object against it to tell the back
	/// button apart from row clicks.
	/// </summary>
	private GameObject m_BtnBack;
	private UIScrollView m_ScrollView;
	/// <summary>
	/// Hidden template row; every list row is a clone of it placed under the same parent.
	/// </summary>
	private GameObject m_ObjCombo;
	#endregion
	private NTM_Hero m_Hero;
	
	/// <summary>
	/// Row objects in the same order as m_SickSkillList, so a row's index picks its skill in both
	/// SetChooesenLightShow and BtnClick.
	/// </summary>
	private List<GameObject> m_ObjComboList = new List<GameObject>();
	private List<tbl_SickSkillInfo> m_SickSkillList = new List<tbl_SickSkillInfo>();
	/// <summary>
	/// Filled by HeroWrapper.GetTeamStateList; only its keys are read, as state IDs tested with
	/// ContainsKey.
	/// </summary>
	private Dictionary<int, int> m_HeroStateList = new Dictionary<int, int>();

    /// <summary>
    /// Star and icon clones made by initLeft, kept so the next call can destroy them before it
    /// rebuilds the panel.
    /// </summary>
    public List<GameObject> m_leftStarList = new List<GameObject>();
    public List<GameObject> m_leftIconList = new List<GameObject>();
    /// <summary>
    /// Resource paths this window needs; OnDestroy passes the same list to
    /// UICommon.ReleaseAssetFromDict.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>
            {
                "ComboSkill/UI_ComboChoose",
            };
    }

    void OnDestroy()
    {
        // A UI_ComboSkillInfo panel still open is destroyed along with this window, then this
        // window's entry and assets are released.
        if (UIManager.UIExist<UI_ComboSkillInfo>())
        {
            UIManager.DestroyComboSkillInfo();
        }
        UIManager.RemoveDict<UI_ComboChoose>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject);
        UIManager.GrayShade(-1, gameObject, 0.7f);

        // All children are looked up by fixed hierarchy paths, so renaming a node in the prefab
        // breaks these lookups.
        m_BtnBack = transform.Find("xuanzezhuijiji_zu/back").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        m_ScrollView = transform.Find("xuanzezhuijiji_zu/items/ScrollView").GetComponent<UIScrollView>();
        m_ScrollView.movement = UIScrollView.Movement.Vertical;

        m_ObjCombo = m_ScrollView.transform.Find("item").gameObject;
        // The template stays inactive; each clone is activated in CreateSickSkillObjs.
        m_ObjCombo.SetActive(false);
    }

    /// <summary>
    /// Clones obj under obj's own parent and names it. Assigning transform.parent keeps the world
    /// transform, so the local scale is reset to 1 afterwards.
    /// </summary>
    private GameObject createObj(GameObject obj, string name)
    {
        GameObject newObj = Instantiate(obj) as GameObject;
        newObj.transform.parent = obj.transform.parent;
        newObj.transform.localScale = new Vector3(1f, 1f, 1f);
        newObj.name = name;

        return newObj;
    }

    /// <summary>
    /// Team is optional: when null the default team state list is used, otherwise the state list is
    /// built from the given team.
    /// </summary>
    public void InitData(NTM_Hero hero, List<int> Team = null)
    {
        m_Hero = hero;
        tbl_HeroInfo info = HeroWrapper.FindHeroInfo(m_Hero.id);
        int HeroClass = info.Class;

        List<NTM_ComboSkill> cs = SkillWrapper.GetComboSkillList();
        m_SickSkillList.Clear();

        // The equipped badge skill goes in first, so it becomes row 0 and is the one highlighted
        // on open. It is added without the Class and Tag checks used below.
        if (hero.Badge[0][0] > 0)
        {
            m_SickSkillList.Add(ItemWrapper.GetSickSkillInfo(hero.Badge[0][0]));
        }
        for (int i = 0; i < cs.Count; i++)
        {
            tbl_SickSkillInfo sickInfo = ItemWrapper.GetSickSkillInfo(cs[i].id);
            // A value of -1 in Class or Tag means no restriction. Otherwise Class must equal the
            // hero's class and the hero must have the tag.
            if (sickInfo.Class == -1 || sickInfo.Class == HeroClass)
            {
                if (sickInfo.Tag == -1 || HeroWrapper.CheckHeroTag(hero.id, sickInfo.Tag))
                {
                    // Skips the equipped skill so it is not listed a second time after being added
                    // at the front.
                    if (hero.Badge[0][0] != cs[i].id)
                    {
                        m_SickSkillList.Add(sickInfo);
                    }
                }
            }
        }


        if (Team == null)
        {
            m_HeroStateList = HeroWrapper.GetTeamStateList();
        }
        else
        {
            m_HeroStateList = HeroWrapper.GetTeamStateList(Team);
        }

        CreateSickSkillObjs();
        
        // Selecting index 0 needs at least one row; with an empty list the indexers in
        // SetChooesenLightShow throw.
        SetChooesenLightShow(0);
    }

    /// <summary>
    /// Rebuilds the left detail panel for one combo skill. It runs on every selection, so it first
    /// destroys the clones left by the previous call.
    /// </summary>
    private void initLeft(int comboSkillID)
    {
        for (int i = 0; i < m_leftStarList.Count; i++)
        {
            // Only the clones are destroyed; the star_pic and icon templates are never added to
            // these lists and survive for reuse.
            Destroy(m_leftStarList[i]);
        }
        m_leftStarList.Clear();

        for (int i = 0; i < m_leftIconList.Count; i++)
        {
            Destroy(m_leftIconList[i]);
        }
        m_leftIconList.Clear();

        
        NTM_ComboSkill ncsInfo = SkillWrapper.GetComboSkillByID(comboSkillID);
        tbl_SickSkillInfo csInfo = ItemWrapper.FindSickItemInfo(comboSkillID);

        NGuiHelper.ChangeIconBackground(transform.Find("foodLv3/icon/icon_bg").GetComponent<UISprite>(), csInfo.ID);
        NGuiHelper.ChangeIconByID(transform.Find("foodLv3/icon/icon").GetComponent<UISprite>(), csInfo.ID);
        NGuiHelper.ChangeItemSmallFrameByRare(transform.Find("foodLv3/icon/frame").GetComponent<UISprite>(), ncsInfo.Rare);

        // ResizeFreely lets the name label grow to fit its text. The name and description labels
        // are then moved to the x of the pinzhi node so they line up.
        transform.Find("foodLv3/jinengmingcheng").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        transform.Find("foodLv3/jinengmingcheng").GetComponent<UILabel>().text = csInfo.Name;
        NGuiHelper.SetItemRareWithOutline(transform.Find("foodLv3/jinengmingcheng").GetComponent<UILabel>(), ncsInfo.Rare, true);

        transform.Find("foodLv3/miaoshu").GetComponent<UILabel>().text = csInfo.SkillOpen;
        transform.Find("foodLv3/jinengmingcheng").localPosition = new Vector3(transform.Find("foodLv3/pinzhi").localPosition.x, transform.Find("foodLv3/jinengmingcheng").localPosition.y, transform.Find("foodLv3/jinengmingcheng").localPosition.z);
        transform.Find("foodLv3/miaoshu").localPosition = new Vector3(transform.Find("foodLv3/pinzhi").localPosition.x, transform.Find("foodLv3/miaoshu").localPosition.y, transform.Find("foodLv3/miaoshu").localPosition.z);
        
        transform.Find("foodLv3/bianse").GetComponent<UILabel>().text = NGuiHelper.GetRareName(ncsInfo.Rare);
        NGuiHelper.SetItemRareWithOutline(transform.Find("foodLv3/bianse").GetComponent<UILabel>(), ncsInfo.Rare, false);

        tbl_EffectInfo eInfo = SkillWrapper.GetEffectByComboSkill(csInfo.ID, ncsInfo.Star);
        int[] param = SkillWrapper.GetEffectParamByComboSkill(csInfo.ID, ncsInfo.Star);
        // Both labels are switched back on here because the EffectType 100 branch hides them, and
        // a later call may show a skill of another type.
        transform.Find("foodLv3/shu").gameObject.SetActive(true);
        transform.Find("foodLv3/lv").gameObject.SetActive(true);
        if (eInfo.EffectType == 1)
        {
            transform.Find("foodLv3/lvv").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "hitUp");
            transform.Find("foodLv3/lv").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "exHit");
            // Percent values use integer division. For example param[0]=500, param[1]=100 and
            // Rare=3 give (500+300)/100 = 8, shown as "8%"; a sum of 850 also shows "8%".
            transform.Find("foodLv3/shuzi").GetComponent<UILabel>().text = ((param[0] + param[1] * ncsInfo.Rare) / 100).ToString() + "%";
            transform.Find("foodLv3/shu").GetComponent<UILabel>().text = (param[3] + param[4] * ncsInfo.Rare).ToString();
        }
        else if (eInfo.EffectType == 3)
        {
            transform.Find("foodLv3/lvv").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "recoverUp");
            transform.Find("foodLv3/lv").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "recoverExtra");
            transform.Find("foodLv3/shuzi").GetComponent<UILabel>().text = ((param[0] + param[1] * ncsInfo.Rare) / 100).ToString() + "%";
            // For EffectType 3 the flat value reads param[2] and param[3], while EffectType 1
            // reads param[3] and param[4].
            transform.Find("foodLv3/shu").GetComponent<UILabel>().text = (param[2] + param[3] * ncsInfo.Rare).ToString();
        }
        else if (eInfo.EffectType == 100)
        {
            transform.Find("foodLv3/lvv").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "atkUp");
            transform.Find("foodLv3/shuzi").GetComponent<UILabel>().text = ((param[2] + param[3] * ncsInfo.Rare) / 100).ToString() + "%";
            // These labels are hidden only in this branch; they are shown again above for every
            // other skill.
            transform.Find("foodLv3/shu").gameObject.SetActive(false);
            transform.Find("foodLv3/lv").gameObject.SetActive(false);
        }

        GameObject star_pic = transform.Find("foodLv3/star/star_pic").gameObject;
        star_pic.SetActive(false);
        // Spacing between stars is the x gap from star_pic to the pos2 marker.
        float starLen = transform.Find("foodLv3/star/pos2").localPosition.x - transform.Find("foodLv3/star/star_pic").localPosition.x;
        // Stars are centred on the template at index 0. Star=3 gives i = -1, 0, 1; Star=4 gives i
        // = -2, -1, 0, 1; Star=0 runs no iteration and the template stays hidden.
        for (int i = 0 - ncsInfo.Star / 2; i < Mathf.CeilToInt(ncsInfo.Star / 2f); i++)
        {
            GameObject startObj;

            if (i == 0)
            {
                // The template itself serves as the star at offset 0, so only the other stars are
                // cloned and recorded for cleanup.
                startObj = star_pic;
            }
            else
            {
                startObj = Instantiate(star_pic) as GameObject;
                startObj.transform.parent = star_pic.transform.parent;
                startObj.transform.localScale = new Vector3(1f, 1f, 1f);
                startObj.transform.localPosition = star_pic.transform.localPosition + new Vector3(starLen, 0, 0) * i;

                m_leftStarList.Add(startObj);
            }
            startObj.SetActive(true);
        }





        // The tishi label is hidden when the skill's StateID is in the team state list or is one
        // of two fixed IDs. SetSickSkill uses the same test for name_lbl4 on each row.
        if (m_HeroStateList.ContainsKey(csInfo.StateID) || csInfo.StateID == 120045 || csInfo.StateID == 120046)
        {
            transform.Find("foodLv3/tishi").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("foodLv3/tishi").gameObject.SetActive(true);
        }

        GameObject tubiao_pic = transform.Find("foodLv3/tubiao/icon").gameObject;
        tubiao_pic.SetActive(false);
        // Icon cells are laid out from two markers: pos1 gives the column step in x and pos2 the
        // row step in y.
        float tubiaoLen = transform.Find("foodLv3/tubiao/pos1").localPosition.x - transform.Find("foodLv3/tubiao/icon").localPosition.x;
        float tubiaoHeight = transform.Find("foodLv3/tubiao/pos2").localPosition.y - transform.Find("foodLv3/tubiao/icon").localPosition.y;
        // Six cells are created fresh on each call and all are added to m_leftIconList for the
        // next cleanup.
        for (int i = 0; i < 6; i++)
        {
            GameObject tubiaoObj = Instantiate(tubiao_pic) as GameObject;
            tubiaoObj.transform.parent = tubiao_pic.transform.parent;
            tubiaoObj.transform.localScale = new Vector3(1f, 1f, 1f);
            // The cells form a three-column grid: i%3 picks the column and i/3 the row, so i=4 is
            // column 1, row 1.
            tubiaoObj.transform.localPosition = transform.Find("foodLv3/tubiao/icon").localPosition + new Vector3(tubiaoLen, 0, 0) * (i % 3) + new Vector3(0, tubiaoHeight, 0) * (i / 3);

            tubiaoObj.SetActive(true);
            NGuiHelper.AddBoxCollider(tubiaoObj.transform);

            m_leftIconList.Add(tubiaoObj);

            // Slot i shows the effect unlocked at star i+1. A negative ID means no effect is
            // defined there, and the slot shows only wenhao.
            int effectID = SkillWrapper.GetComboSkillEffectLookIDByStar(csInfo.ID, i + 1);
            if (effectID < 0)
            {
                tubiaoObj.transform.Find("wenhao").gameObject.SetActive(true);
                tubiaoObj.transform.Find("jiesuo_lbl").gameObject.SetActive(false);
                tubiaoObj.transform.Find("zhezhao").gameObject.SetActive(false);
            }
            else
            {
                // With Star=2, slots 0 and 1 are unlocked and show their icons, slot 2 shows the
                // unlock text for star 3, and slots 3 to 5 hide both the label and the mask.
                if (i < 0 || i > ncsInfo.Star)
                {
                    tubiaoObj.transform.Find("jiesuo_lbl").gameObject.SetActive(false);
                    tubiaoObj.transform.Find("zhezhao").gameObject.SetActive(false);
                }
                else if (i < ncsInfo.Star)
                {
                    tubiaoObj.transform.Find("jiesuo_lbl").gameObject.SetActive(false);
                    tubiaoObj.transform.Find("zhezhao").gameObject.SetActive(false);
                    tubiaoObj.transform.Find("wenhao").gameObject.SetActive(false);
                    NGuiHelper.ChangeIconByLookID(tubiaoObj.transform.Find("combo_icon").GetComponent<UISprite>(), effectID);
                }
                else
                {
                    tubiaoObj.transform.Find("wenhao").gameObject.SetActive(false);
                    tubiaoObj.transform.Find("jiesuo_lbl").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_ComboSkillInfo", "StarUnlock"), (i + 1));
                    NGuiHelper.ChangeIconByLookID(tubiaoObj.transform.Find("combo_icon").GetComponent<UISprite>(), effectID);
                }
            }   
            
            // Each cell, like the fdj button below, opens the preview after its resources load.
            // The lambda captures csInfo and ncsInfo from this call, so it previews the skill
            // shown when the cell was made.
            UIEventListener.Get(tubiaoObj).onClick = delegate(GameObject _obj)
            {
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ComboSkillPreview.GetResName(),
                () =>
                {
                    UIManager.GetComboSkillPreview().InitData(csInfo, ncsInfo.Star);
                }));
            };
        }

        UIEventListener.Get(transform.Find("foodLv3/fdj").gameObject).onClick = delegate(GameObject _obj)
        {
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ComboSkillPreview.GetResName(),
            () =>
            {
                UIManager.GetComboSkillPreview().InitData(csInfo, ncsInfo.Star);
            }));
        };
    }

    /// <summary>
    /// Turns off every row's light, lights the chosen row, then rebuilds the left panel for that
    /// row's skill. index must be valid in both lists, which share their ordering.
    /// </summary>
    private void SetChooesenLightShow(int index)
    {
        for (int i = 0; i < m_ObjComboList.Count; i++)
        {
            m_ObjComboList[i].transform.Find("light").gameObject.SetActive(false);
        }

        m_ObjComboList[index].transform.Find("light").gameObject.SetActive(true);

        initLeft(m_SickSkillList[index].ID);
    }

    private void CreateSickSkillObjs()
    {
        // Row spacing is the y gap from the template to the pos marker; row i sits at the template
        // position plus i times that gap.
        float objHeight = m_ObjCombo.transform.parent.Find("pos").localPosition.y - m_ObjCombo.transform.localPosition.y;

        for (int i = 0; i < m_SickSkillList.Count; i++)
        {
            // Each clone is named after its skill ID.
            GameObject ObjSickSkill = createObj(m_ObjCombo, m_SickSkillList[i].ID.ToString());
            ObjSickSkill.SetActive(true);
            ObjSickSkill.transform.localPosition = m_ObjCombo.transform.localPosition + new Vector3(0, i * objHeight, 0);
            m_ObjComboList.Add(ObjSickSkill);
            // The row and its get button both route to BtnClick, which tells them apart by
            // comparing objects.
            UIEventListener.Get(ObjSickSkill).onClick = BtnClick;

            SetSickSkill(ObjSickSkill, m_SickSkillList[i]);
        }
    }

    private void SetSickSkill(GameObject obj, tbl_SickSkillInfo info)
    {
        NTM_ComboSkill ncsInfo = SkillWrapper.GetComboSkillByID(info.ID);

        UILabel name_lbl = obj.transform.Find("name_lbl").GetComponent<UILabel>();
        name_lbl.pivot = UIWidget.Pivot.Left;
        name_lbl.overflowMethod = UILabel.Overflow.ResizeFreely;
        name_lbl.text = info.Name;
        // The name colour uses ResWrapper.GetRare, while the frame below uses the combo skill's
        // own Rare.
        NGuiHelper.SetItemRareWithoutOutline(name_lbl, ResWrapper.GetRare(info.ID), true);

        UISprite icon = obj.transform.Find("icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(icon, info.ID);

        UISprite frame = obj.transform.Find("frame").GetComponent<UISprite>();
        NGuiHelper.ChangeItemSmallFrameByRare(frame, ncsInfo.Rare);

        UISprite trigger_icon = obj.transform.Find("trigger_icon").GetComponent<UISprite>();
        NGuiHelper.ChangeAbnormalStateIconByID(trigger_icon, info.StateID);
        UILabel name_lbl3 = obj.transform.Find("name_lbl3").GetComponent<UILabel>();
        name_lbl3.text = GameData.GetAbnormalStateInfo(info.StateID).StateName;

        UILabel name_lbl1 = obj.transform.Find("name_lbl1").GetComponent<UILabel>();
        name_lbl1.pivot = UIWidget.Pivot.Left;
        name_lbl1.overflowMethod = UILabel.Overflow.ResizeFreely;
        name_lbl1.text = string.Format(GameData.GetLocalText("UI_ComboChoose", "target"), info.Target);

        GameObject star_pic = obj.transform.Find("star/star_pic").gameObject;
        star_pic.SetActive(false);
        float starLen = obj.transform.Find("star/pos2").localPosition.x - obj.transform.Find("star/star_pic").localPosition.x;
        // Same centred star layout as in initLeft, but these clones live under the row and are not
        // tracked in a list.
        for (int i = 0 - ncsInfo.Star / 2; i < Mathf.CeilToInt(ncsInfo.Star / 2f); i++)
        {
            GameObject startObj;

            if (i == 0)
            {
                startObj = star_pic;
            }
            else
            {
                startObj = Instantiate(star_pic) as GameObject;
                startObj.transform.parent = star_pic.transform.parent;
                startObj.transform.localScale = new Vector3(1f, 1f, 1f);
                startObj.transform.localPosition = star_pic.transform.localPosition + new Vector3(starLen, 0, 0) * i;
            }
            startObj.SetActive(true);
        }

        bool IsState = false;
        if (m_HeroStateList.ContainsKey(info.StateID) || info.StateID == 120045 || info.StateID == 120046)
        {
            IsState = true;
        }
        GameObject name_lbl4 = obj.transform.Find("name_lbl4").gameObject;
        name_lbl4.SetActive(IsState);

        GameObject btn = obj.transform.Find("get/get_btn").gameObject;
        UIEventListener.Get(btn).onClick = BtnClick;

        UILabel shiyong = obj.transform.Find("zhengzaishiyong").GetComponent<UILabel>();
        // The row of the equipped badge shows zhengzaishiyong instead of the get button, so it
        // cannot be equipped again from here.
        if (m_Hero.Badge[0][0] == info.ID)
        {
            shiyong.gameObject.SetActive(true);
            obj.transform.Find("get").gameObject.SetActive(false);
        }
        else
        {
            shiyong.gameObject.SetActive(false);
            obj.transform.Find("get").gameObject.SetActive(true);
        }
    }

	void Start () {
        UIManager.SetDepth(m_ScrollView.gameObject);
	}

    /// <summary>
    /// Dispatches all clicks. The back button closes the window; otherwise each row is checked
    /// first for the row itself, then for its get/get_btn child, and the first match ends the
    /// search.
    /// </summary>
    private void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            Debug.Log("Back");
            returnBack();
        }
        else
        {
            for (int i = 0; i < m_ObjComboList.Count; i++)
            {
                if (obj == m_ObjComboList[i])
                {
                    Debug.Log("Obj" + i);
                    SetChooesenLightShow(i);
                    break;
                }
                else if (obj == m_ObjComboList[i].transform.Find("get/get_btn").gameObject)
                {
                    Debug.Log("Btn" + i);
                    EquipCombo(m_SickSkillList[i]);
                    break;
                }
            }
        }
    }

    private void returnBack()
    {
        UIManager.DestroyComboChoose();
    }

    /// <summary>
    /// Registers the escape callback every frame, so the escape key closes this window through
    /// returnBack.
    /// </summary>
    void Update()
    {
        UIManager.SetEscapeCallback<UI_ComboChoose>(() =>
        {
            returnBack();
        });
    }

    /// <summary>
    /// Sends the equip request for info.ID on the hero's index. Nothing changes locally unless both
    /// the transport result and the reply's rt report success.
    /// </summary>
    private void EquipCombo(tbl_SickSkillInfo info)
    {
        int type = info.Type;
        Debug.Log("_Type: "+type);
        int index = m_Hero.index;

        HttpCmd httpCmd = HttpCmd.CmdEquipBadge(info.ID, 0, 0, index);

        StartCoroutine(HttpBase.SendMsg(httpCmd, (ret, strJson) =>
        {
            Debug.Log("EquipBadge: "+strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_EquipBadge js = GameJson.ToObject<PELVATIA_EquipBadge>(strJson);
                if (js.rt == (int)HttpResult.Success)
                {
                    // Item changes from the reply are applied, the window is closed, and the
                    // hero's equipped badge is set to the new ID; UI_ComboSkillSet, if open, is
                    // then refreshed from m_Hero.
                    PlayerData.UpdateItemChange(js.ItemChange, strJson);
                    UIManager.DestroyComboChoose();
                    m_Hero.Badge[0][0] = info.ID;

                    if (UIManager.UIExist<UI_ComboSkillSet>())
                    {
                        UIManager.GetComboSkillSet().ResetObj(m_Hero);
                    }

                    if (!PlayerData.GetFlagValue(14))
                    {
                        UserData.SetUserData(14, true);
                    }

                    // At most one of flags 53, 52 and 54 is set per equip: the first of them still
                    // false, checked in that order.
                    if (!PlayerData.GetFlagValueEx(53))
                    {
                        PlayerData.SetFlagValueEx(53, true);
                    }
                    else if (!PlayerData.GetFlagValueEx(52))
                    {
                        PlayerData.SetFlagValueEx(52, true);
                    }
                    else if (!PlayerData.GetFlagValueEx(54))
                    {
                        PlayerData.SetFlagValueEx(54, true);
                    }

                    UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_ComboChoose", "equiped"), info.Name));
                }
                else
                {
                    // A server-side failure is only logged; a transport failure falls through with
                    // no action.
                    Debug.Log(js.err);
                }
            }
        }));
    }
}

/// <summary>
/// Holds a skill table entry together with two plain int values, an on-hero marker and a hero ID,
/// all set once through the constructor.
/// </summary>
public class ComboSkillInfo
{
    public tbl_SickSkillInfo m_Item;
    public int m_IsOnHero;
    public int m_HeroId;

    public ComboSkillInfo(tbl_SickSkillInfo Item, int IsOnHero, int HeroId)
    {
        m_Item = Item;
        m_IsOnHero = IsOnHero;
        m_HeroId = HeroId;
    }
}
