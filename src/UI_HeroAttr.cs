/*
 * Shows one hero's attribute panel. Awake finds the scroll view and adjusts its layout, and Start
 * sets its depth. initData must run after Awake because it reads m_uiScrv. It builds the hero's
 * battle object, writes the stat labels, fills the description and signature, and rebuilds the tag
 * buttons from a hidden template. m_ObjTagList holds those copies between calls so that each
 * initData can destroy the previous set. Pressing a tag shows its tip, releasing hides all tips,
 * and OnDestroy unregisters the panel and releases the resources named by GetResName.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_HeroAttr : MonoBehaviour
{
    /// <summary>
    /// 英雄属性资源名
    /// </summary>
    public static List<string> GetResName()
    {
        // Returns a new list on each call; OnDestroy passes the same name to ReleaseAssetFromDict.
        return new List<string>
        {
            "Hero/UI_HeroAttr"
        };
    }
    /// <summary>
    /// 滚动条
    /// </summary>
    private UIScrollView m_uiScrv;
    /// <summary>
    /// 英雄ID
    /// </summary>
    private int m_heroID;

    /// <summary>
    /// 标签对象list
    /// </summary>
    private List<GameObject> m_ObjTagList = new List<GameObject>();




    void Awake()
    {
        // Every later method reaches its widgets through this cached scroll view, so this path
        // must exist in the prefab.
        m_uiScrv = this.transform.Find("shuxing/yingxiongxiangxi/ScrollView").GetComponent<UIScrollView>();
        m_uiScrv.movement = UIScrollView.Movement.Vertical;
        m_uiScrv.transform.Find("js_zu").localPosition = new Vector3(-2, -275, 0);
        // Removes the intro group's own collider; Destroy takes effect at the end of the frame,
        // not immediately.
        UnityEngine.Object.Destroy(m_uiScrv.transform.Find("js_zu").gameObject.GetComponent<BoxCollider>());
        GameObject obj = m_uiScrv.transform.Find("item").gameObject;
        BoxCollider boxcl = obj.GetComponent<BoxCollider>();
        // With centre y = -80 and height 360, the item collider spans local y from -260 to 100.
        boxcl.center = new Vector3(0, -80, 0);
        boxcl.size = new Vector3(247, 360, 1);
    }

    void Start()
    {
        // Depth is set in Start, after Awake has cached m_uiScrv.
        UIManager.SetDepth(m_uiScrv.gameObject);
    }
    void OnDestroy()
    {
        // Unregisters this panel type from UIManager and releases the same resource names that
        // GetResName lists.
        UIManager.RemoveDict<UI_HeroAttr>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
    void Update()
    {
    }
    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="heroId">英雄ID</param>
    public void initData(int heroId)
    {
        m_heroID = heroId;

        tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(heroId);
        NTM_Hero data = HeroWrapper.GetHeroByID(heroId);
        // data.id is read directly, so GetHeroByID must return a hero for this id. All stat labels
        // below read from heroobj, which combines lineup info, pets, the collection tag
        // dictionaries and the active star.
        BattleObject heroobj = HeroWrapper.GetBattleHeroData(HeroWrapper.GetHeroLineupInfo(data.id, false), PlayerData.Pets.ToArray(), UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic);

        //生命
        UILabel top_HPLable = m_uiScrv.transform.Find("item/yingxiongzhuyaoshuzhi/sm").gameObject.GetComponent<UILabel>();
        // ResizeFreely lets the label grow to fit the localized prefix plus the number.
        top_HPLable.overflowMethod = UILabel.Overflow.ResizeFreely;
        // Flat stats are shown as whole numbers; for example, 1234.6 becomes 1235.
        top_HPLable.text = GameData.GetLocalText("UI_HeroAttr", "MaxHP") + Mathf.RoundToInt(heroobj.GetValue(ObjectFields.OBJECT_FIELD_MAXHP));
        //攻击
        UILabel top_AtkLable = m_uiScrv.transform.Find("item/yingxiongzhuyaoshuzhi/gj").gameObject.GetComponent<UILabel>();
        top_AtkLable.overflowMethod = UILabel.Overflow.ResizeFreely;
        top_AtkLable.text = GameData.GetLocalText("UI_HeroAttr", "ATK") + Mathf.RoundToInt(heroobj.GetValue(ObjectFields.OBJECT_FIELD_ATK));
        //防御
        UILabel top_DefLable = m_uiScrv.transform.Find("item/yingxiongzhuyaoshuzhi/fy").gameObject.GetComponent<UILabel>();
        top_DefLable.overflowMethod = UILabel.Overflow.ResizeFreely;
        top_DefLable.text = GameData.GetLocalText("UI_HeroAttr", "DEF") + Mathf.RoundToInt(heroobj.GetValue(ObjectFields.OBJECT_FIELD_DEF));
        //速度
        UILabel top_SpdLable = m_uiScrv.transform.Find("item/yingxiongzhuyaoshuzhi/sd").gameObject.GetComponent<UILabel>();
        top_SpdLable.overflowMethod = UILabel.Overflow.ResizeFreely;
        top_SpdLable.text = GameData.GetLocalText("UI_HeroAttr", "SPD") + Mathf.RoundToInt(heroobj.GetValue(ObjectFields.OBJECT_FIELD_SPD));
        //暴击率
        UILabel top_CritLable = m_uiScrv.transform.Find("item/yingxiongzhuyaoshuzhi/bjl").gameObject.GetComponent<UILabel>();
        top_CritLable.overflowMethod = UILabel.Overflow.ResizeFreely;
        // Rate stats are divided by 100 and printed with two decimals, so a stored 1550 shows as
        // 15.50%. The same conversion applies to every percentage label below.
        top_CritLable.text = GameData.GetLocalText("UI_HeroAttr", "CRIT") + (heroobj.GetValue(ObjectFields.OBJECT_FIELD_CRIT) / 100f).ToString("F2") + "%";
        //抗暴率
        UILabel top_AntiCritLable = m_uiScrv.transform.Find("item/yingxiongzhuyaoshuzhi/kbl").gameObject.GetComponent<UILabel>();
        top_AntiCritLable.overflowMethod = UILabel.Overflow.ResizeFreely;
        top_AntiCritLable.text = GameData.GetLocalText("UI_HeroAttr", "ANTICRIT") + (heroobj.GetValue(ObjectFields.OBJECT_FIELD_ANTICRIT) / 100f).ToString("F2") + "%";
        //暴击强度
        UILabel top_CritStrLable = m_uiScrv.transform.Find("item/yingxiongzhuyaoshuzhi/bjqd").gameObject.GetComponent<UILabel>();
        top_CritStrLable.overflowMethod = UILabel.Overflow.ResizeFreely;
        top_CritStrLable.text = GameData.GetLocalText("UI_HeroAttr", "CRITSTR") + (heroobj.GetValue(ObjectFields.OBJECT_FIELD_CRITSTR) / 100f).ToString("F2") + "%";
        //格挡率
        UILabel top_GeLable = m_uiScrv.transform.Find("item/yingxiongzhuyaoshuzhi/gdl").gameObject.GetComponent<UILabel>();
        top_GeLable.overflowMethod = UILabel.Overflow.ResizeFreely;
        top_GeLable.text = GameData.GetLocalText("UI_HeroAttr", "BLOCK") + (heroobj.GetValue(ObjectFields.OBJECT_FIELD_BLOCK) / 100f).ToString("F2") + "%";
        //破挡率
        UILabel top_BreakLable = m_uiScrv.transform.Find("item/yingxiongzhuyaoshuzhi/pjl").gameObject.GetComponent<UILabel>();
        top_BreakLable.overflowMethod = UILabel.Overflow.ResizeFreely;
        top_BreakLable.text = GameData.GetLocalText("UI_HeroAttr", "ANTIBLOCK") + (heroobj.GetValue(ObjectFields.OBJECT_FIELD_ANTIBLOCK) / 100f).ToString("F2") + "%";
        //格挡强度
        UILabel top_GeQdLable = m_uiScrv.transform.Find("item/yingxiongzhuyaoshuzhi/gdqd").gameObject.GetComponent<UILabel>();
        top_GeQdLable.overflowMethod = UILabel.Overflow.ResizeFreely;
        top_GeQdLable.text = GameData.GetLocalText("UI_HeroAttr", "BLOCKSTR") + (heroobj.GetValue(ObjectFields.OBJECT_FIELD_BLOCKSTR) / 100f).ToString("F2") + "%";
        //伤害提升
        UILabel top_HurtAddLable = m_uiScrv.transform.Find("item/yingxiongzhuyaoshuzhi/shl").gameObject.GetComponent<UILabel>();
        top_HurtAddLable.overflowMethod = UILabel.Overflow.ResizeFreely;
        top_HurtAddLable.text = GameData.GetLocalText("UI_HeroAttr", "DAMAGEADD") + (heroobj.GetValue(ObjectFields.OBJECT_FIELD_DAMAGEUPPCT) / 100f).ToString("F2") + "%";
        //伤害减免
        UILabel top_HurtMinusLable = m_uiScrv.transform.Find("item/yingxiongzhuyaoshuzhi/msl").gameObject.GetComponent<UILabel>();
        top_HurtMinusLable.overflowMethod = UILabel.Overflow.ResizeFreely;
        top_HurtMinusLable.text = GameData.GetLocalText("UI_HeroAttr", "DAMAGEMINUS") + (heroobj.GetValue(ObjectFields.OBJECT_FIELD_DAMAGEDOWNPCT) / 100f).ToString("F2") + "%";


        #region 英雄介绍 简介 标签
        //英雄介绍
        string description = ResWrapper.GetDescription(heroId);
        UILabel tow_CardLable = m_uiScrv.transform.Find("js_zu/yingxiongjianjie").gameObject.GetComponent<UILabel>();
        tow_CardLable.pivot = UIWidget.Pivot.TopLeft;
        // The label is pinned top-left at width 260, and ResizeHeight keeps that width while the
        // height grows with long text.
        tow_CardLable.SetDimensions(260, 80);
        tow_CardLable.overflowMethod = UILabel.Overflow.ResizeHeight;
        // The literal text "null" is treated as no description and clears the label.
        if (description.Equals("null"))
        {
            tow_CardLable.text = string.Empty;
        }
        else
        {
            tow_CardLable.text = description;
        }

        //简介
        string signature = heroInfo.Signature.ToString();
        UILabel tow_RaceLable = m_uiScrv.transform.Find("js_zu/yingxiongzongjie").gameObject.GetComponent<UILabel>();
        if (signature.Equals("null"))
        {
            tow_RaceLable.text = string.Empty;
        }
        else
        {
            tow_RaceLable.text = signature;;
        }

        //标签
        GameObject tow_RaceObj = m_uiScrv.transform.Find("js_zu/biaoqian").gameObject;
        // The template stays hidden; only its copies are shown.
        tow_RaceObj.SetActive(false);
        //获取父节点与标签父节点的x差值
        float displacement = m_uiScrv.transform.Find("js_zu/pos_y").localPosition.x - tow_RaceObj.transform.localPosition.x;
        //先删除list中所有物体 然后清空list
        for (int i = 0; i < m_ObjTagList.Count; i++)
        {
            UnityEngine.Object.Destroy(m_ObjTagList[i]);
        }
        m_ObjTagList.Clear();
        int a = 0;
        // Tag ids are read in order until the first negative id, which ends the list.
        for (int i = 0; i < heroInfo.Tag.Length; i++)
        {
            if (heroInfo.Tag[i] < 0)
                break;
            tbl_HeroTagInfo tagInfo = GameData.GetHeroTagByID(heroInfo.Tag[i]);
            //第一个标签丢掉
            if(tagInfo != null && i != 0)
            {
                // Each copy is named with its TagID so that TagPress can parse the id back from
                // the object name.
                GameObject objTag = NGuiHelper.CopyObj(tow_RaceObj, tagInfo.TagID.ToString());
                objTag.gameObject.SetActive(true);
                // Places tags four per row, with column a%4 times displacement and each row 60
                // lower, shifted down by the signature label's height. For example, a = 5 gives
                // column 1, row 1: x + displacement, y - 60 + 18 - height.
                objTag.transform.localPosition = tow_RaceObj.transform.localPosition + new Vector3((a % 4) * displacement, -(a / 4) * 60 + 18 -tow_RaceLable.height, 0);
                NGuiHelper.ChangeButtonSpriteByLookID(objTag, tagInfo.LookID);
                // onPress fires on both press and release; TagPress tells them apart by isPressed.
                UIEventListener.Get(objTag).onPress = TagPress;
                m_ObjTagList.Add(objTag);
                a++;
            }
        }
        #endregion
    }
    /// <summary>
    /// 标签按钮点击
    /// </summary>
    void TagPress(GameObject obj, bool isPressed)
    {
        if(isPressed)
        {
            // This relies on the numeric name set when the copy was made.
            tbl_HeroTagInfo tagInfo = GameData.GetHeroTagByID( int.Parse(obj.name));
            // The tip is anchored on the copy's Background child, with fixed offset and size
            // vectors.
            UI_PicTips.HeroTagTips(obj.transform.Find("Background").gameObject,tagInfo.LookID, tagInfo.TagName, tagInfo.TagTips, PicTipsBgType.HorizontalBottomLeft, new Vector3(-25, 0, 0), new Vector3(135, 55, 0)); 
        }
        else
        {
            // Releasing hides every open tip, not only this tag's tip.
            UI_PicTips.OffAllTips();
        }
    }
}
