/*
 * Unity component that lists a pet's skills in four stacked rows and shows each skill's
 * description as a press tip. Awake clones a hidden template row four times and hooks a press
 * handler on each clone. InitData must run before any press or ResetInitData, since both read
 * m_Pet. It loads the pet and fills the rows: row 0 holds the birth skill for the pet's star, and
 * rows 1–3 take PoolID entries. Rows whose unlock star is not yet reached show a star hint instead
 * of the description.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_PetEvo : MonoBehaviour
{
    /// <summary>
    /// OnDestroy passes these paths to the asset release call.
    /// </summary>
    static public List<string> GetResName()
    {
        return new List<string>()
        {
            "Pet/UI_PetEvo",
        };
    }


    NTM_Pet m_Pet = null;
    GameObject m_GoItem = null;
    /// <summary>
    /// Vertical spacing between rows, measured from two rows placed in the scene.
    /// </summary>
    float m_Offect = 0;
    int[] m_UnlockNeedExp = { 10, 25, 50, 75, 100 };
    int[] m_LockNeedExp = { 20, 50, 100, 150, 200 };
    List<GameObject> m_SkillInfoObjlist = new List<GameObject>();
    /// <summary>
    /// Indexed by the level bracket from GetPetIndexByLevel, 0 to 4.
    /// </summary>
    static int[] s_UnlockNeedCoin = { 1000, 3000, 5000, 8000, 15000 };
    static int[] s_LockNeedCoin = { 1500, 5000, 8000, 15000, 20000 };

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_PetEvo>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake()
    {
        // The template stays hidden and serves only as the clone source.
        m_GoItem = (transform.Find("items/jinenegneirong1")).gameObject;
        m_GoItem.SetActive(false);

        Transform trScollView = transform.Find("items/jinenegneirong2");
        m_Offect = trScollView.transform.localPosition.y - m_GoItem.transform.localPosition.y;
        for (int i = 0; i < 4; i++)
        {
            GameObject go = (UnityEngine.Object.Instantiate(m_GoItem)) as GameObject;
            go.transform.parent = m_GoItem.transform.parent;
            go.transform.localScale = new Vector3(1, 1, 1);
            go.name = i.ToString();
            // Row i sits i spacings from the template, so row 2 lands at template y + 2 *
            // m_Offect.
            go.transform.localPosition = new Vector3(m_GoItem.transform.localPosition.x, m_Offect * i + m_GoItem.transform.localPosition.y, 0);
            go.SetActive(true);
            m_SkillInfoObjlist.Add(go);

            // Only the row's background reacts to presses, so ShowTip recovers the row from the
            // pressed object's parent.
            UIEventListener.Get(go.transform.Find("jinengtiao_di").gameObject).onPress = ShowTip;
        }
    }

    void ShowTip(GameObject go, bool state)
    {
        if (state)
        {
            // If the parent matches no row, the index stays 0 and the birth skill is used.
            int index = 0;
            for (int i = 0; i < m_SkillInfoObjlist.Count; i++)
            {
                if (go.transform.parent.gameObject == m_SkillInfoObjlist[i])
                {
                    index = i;
                    break;
                }
            }
            tbl_PetAttr petAttrInfo = GameData.GetPetAttrInfo(m_Pet.id);
            // Star 1 maps to BirthSkill[0]. This choice mirrors RefreshSkill, so both must change
            // together.
            tbl_PetSkill petSkill = GameData.GetPetSkillInfo((Int16)petAttrInfo.BirthSkill[m_Pet.Star - 1]);
            if (index > 0)
                petSkill = GameData.GetPetSkillInfo((Int16)petAttrInfo.PoolID[index - 1]);

            string s = SkillWrapper.GetPetSkillDes(m_Pet.id, petSkill.SkillID);
            UI_CommonTips.ShowVerticalTips(go.transform.Find("Background").gameObject, s, TipsBgType.HorizontalBottomLeft, go.transform.position);
        }
        else
        {
            // Releasing the press hides the tip.
            UI_CommonTips.OffTips();
        }
    }

    public void ResetInitData()
    {
        InitData(m_Pet.id);
    }

    public void InitData(int ID)
    {
        m_Pet = HeroWrapper.GetPetByID(ID);
        RefreshSkill();
    }

    void RefreshSkill()
    {
        tbl_PetAttr petAttrInfo = GameData.GetPetAttrInfo(m_Pet.id);
        // Star 0 would index BirthSkill at -1.
        tbl_PetSkill petSkill = GameData.GetPetSkillInfo((Int16)petAttrInfo.BirthSkill[m_Pet.Star - 1]);
        for (int i = 0; i < m_SkillInfoObjlist.Count; i++)
        {
            if (i > 0)
                petSkill = GameData.GetPetSkillInfo((Int16)petAttrInfo.PoolID[i - 1]);
            SetSkillInfo(m_SkillInfoObjlist[i], petSkill, i);
        }
    }
    void SetSkillInfo(GameObject go, tbl_PetSkill skillinfo, int index)
    {
        UISprite icon = go.transform.Find("jinengtubiao").GetComponent<UISprite>();
        GameObject yongbing = go.transform.Find("yongbing").gameObject;
        yongbing.SetActive(false);
        UILabel name = go.transform.Find("jinengmingcheng").GetComponent<UILabel>();
        UILabel miaoshu = go.transform.Find("miaoshu").GetComponent<UILabel>();
        UILabel tihsi = go.transform.Find("tihsi").GetComponent<UILabel>();
        // Rows are reused on each refresh, so the hint and marker are reset before being set
        // again.
        tihsi.gameObject.SetActive(false);

        int lookid = GameData.FindSkillInfo((Int16)skillinfo.SkillID).LookID;
        NGuiHelper.ChangeIconByLookID(icon, lookid);

        if (index == 0)
        {
            // The marker appears only on the birth-skill row.
            yongbing.SetActive(true);
        }
        name.text = skillinfo.Name;
        miaoshu.text = SkillWrapper.GetPetSkillDes(m_Pet.id, skillinfo.SkillID);
        miaoshu.gameObject.SetActive(true);

        tbl_PetAttr petAttrInfo = GameData.GetPetAttrInfo(m_Pet.id);
        // For example, with Star 2 and an unlock star of 3, the row shows the hint and hides the
        // description.
        if (index != 0 && m_Pet.Star < petAttrInfo.Unlockstar[index - 1])
        {
            tihsi.gameObject.SetActive(true);
            tihsi.text = string.Format(GameData.GetLocalText("UI_PetEvo", "ActStar"), petAttrInfo.Unlockstar[index - 1]);
            miaoshu.gameObject.SetActive(false);
            return;
        }
    }

    public int GetPetSkillCost()
    {
        // For example, level 65 falls in bracket 3, so the cost is 8000.
        int type = GetPetIndexByLevel(m_Pet.level);
        return s_UnlockNeedCoin[type];
    }

    public static int GetPetIndexByLevel(int level)
    {
        // Level 19 or below, including negatives, falls in bracket 0, and 90 or above falls in
        // bracket 4.
        if (level >= 90) return 4;
        if (level >= 60) return 3;
        if (level >= 40) return 2;
        if (level >= 20) return 1;
        return 0;
    }

    public void SetPageBtnShow(bool flag)
    {
        GameObject go = transform.Find("lvup/ok_btn").gameObject;
        go.SetActive(flag);
    }

    void Start()
    {
    }

    void BtnClick(GameObject obj)
    {
    }

    void Update()
    {
    }
}
