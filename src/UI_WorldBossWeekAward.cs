/*
 * Drives a world boss reward panel with a daily page and a weekly page. Awake caches widgets and
 * buttons from the prefab and hides the item template, and Init must follow to store the damages
 * and weekday and show the day page. Each page picks the highest reward tier already reached and
 * the lowest tier not yet reached, destroys earlier icons and passes both tiers to SetData.
 * SetData fills the labels, clones the icons and sizes the progress bar.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_WorldBossWeekAward : MonoBehaviour
{
    private GameObject m_BtnBack;
    private GameObject m_Item;
    /// <summary>
    /// These three values are kept so BtnClick can rebuild either page without calling Init again.
    /// </summary>
    private int m_DamageDay = 0;
    private int m_DamageWeek = 0;
    private int m_WeekDay = 0;
    /// <summary>
    /// Starts true because Init opens the day page; BtnClick uses it to ignore clicks on the tab
    /// already shown.
    /// </summary>
    private bool m_DayPage = true;
    private UILabel m_LabelTop;
    private UILabel m_LabelBottom;
    private UILabel m_LabelDamage;
    private UILabel m_LabelRewardGot;
    private UILabel m_LabelRewardNotGot;
    private UILabel m_LabelDamageNext;
    private UILabel m_LabelProcess;
    private UISprite m_SprProcess;
    private UISprite m_SprLightDay;
    private UISprite m_SprLightWeek;
    private GameObject m_BtnDay;
    private GameObject m_BtnWeek;
    /// <summary>
    /// Local position of the first icon in the reached-tier row; later icons step 72 units to the
    /// right.
    /// </summary>
    private Vector3 m_PosRewardNow = new Vector3(-20, 85, 0);
    /// <summary>
    /// Same as above for the next-tier row.
    /// </summary>
    private Vector3 m_PosRewardNext = new Vector3(-20, -115, 0);
    /// <summary>
    /// Holds the clones made by CreateItems, so ClearItems can remove them on each page rebuild.
    /// </summary>
    private List<GameObject> m_ObjList = new List<GameObject>();

    #region MONOBehaviour
    /// <summary>
    /// OnDestroy releases this same list.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string> {
            "WorldBoss/UI_WorldBossWeekAward"
        };
    }

    void OnDestroy()
    {
        // Unregisters the panel and releases the assets named by GetResName.
        UIManager.RemoveDict<UI_WorldBossWeekAward>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(this.gameObject);
        UIManager.GrayShade(-1, this.gameObject, 0.7f);
        m_BtnBack = transform.Find("back").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        m_Item = transform.Find("icon_item/icon").gameObject;
        // The template stays hidden; only the clones made by CreateItems are shown.
        m_Item.SetActive(false);
        transform.Find("zhoushanghai/boss_shuzhi").gameObject.SetActive(false);
        m_LabelDamage = transform.Find("zhoushanghai/bossshanghai").GetComponent<UILabel>();
        m_LabelDamage.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_LabelDamage.color = Color.white;
        m_LabelRewardGot = transform.Find("zhoushanghai/lingqu1_wenzi").GetComponent<UILabel>();
        m_LabelRewardNotGot = transform.Find("zhoushanghai/nodamage").GetComponent<UILabel>();
        m_LabelDamageNext = transform.Find("zhoushanghai/zaocheng").GetComponent<UILabel>();
        m_LabelDamageNext.pivot = UIWidget.Pivot.TopLeft;
        m_LabelDamageNext.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_LabelDamageNext.color = Color.white;
        Vector3 tempPos_2 = m_LabelDamageNext.transform.localPosition;
        // The TopLeft pivot set just above and this fixed x of -172 make the resized text grow
        // rightward from a fixed left edge.
        m_LabelDamageNext.transform.localPosition = new Vector3(-172, tempPos_2.y, tempPos_2.z);
        m_SprProcess = transform.Find("zhoushanghai/bottom/progressbar").GetComponent<UISprite>();
        // A left pivot makes the width set in SetData grow the bar from its left end.
        m_SprProcess.pivot = UIWidget.Pivot.Left;
        m_LabelProcess = transform.Find("zhoushanghai/bottom/progress_lbl").GetComponent<UILabel>();
        m_LabelProcess.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_SprLightDay = transform.Find("jinri/hero_press").GetComponent<UISprite>();
        m_SprLightWeek = transform.Find("benzhou/hero_press").GetComponent<UISprite>();
        m_BtnDay = transform.Find("jinri/hero_btn").gameObject;
        UIEventListener.Get(m_BtnDay).onClick = BtnClick;
        m_BtnWeek = transform.Find("benzhou/friend_btn").gameObject;
        UIEventListener.Get(m_BtnWeek).onClick = BtnClick;
        m_LabelTop = transform.Find("zhoushanghai/shanghaijiangli").GetComponent<UILabel>();
        m_LabelTop.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_LabelBottom = transform.Find("zhoushanghai/shuoming").GetComponent<UILabel>();
        m_LabelBottom.overflowMethod = UILabel.Overflow.ResizeFreely;
    }
    #endregion

    #region Method
    /// <summary>
    /// 初始化数据
    /// </summary>
    public void Init(int damageDay, int damageWeek, int weekDay)
    {
        // Stores the values for later tab switches and always shows the day page first.
        m_DamageDay = damageDay;
        m_DamageWeek = damageWeek;
        m_WeekDay = weekDay;
        InitPageDay(damageDay, m_WeekDay);
    }

    private void InitPageDay(int damage, int weekDay)
    {
        m_SprLightDay.gameObject.SetActive(true);
        m_SprLightWeek.gameObject.SetActive(false);
        m_LabelTop.text = GameData.GetLocalText("UI_WorldBossWeekAward", "DayTitle");
        m_LabelBottom.text = GameData.GetLocalText("UI_WorldBossWeekAward", "DayTips");       
        // 清除之前的物品
        ClearItems();
        // 设置数据
        tbl_WorldBossDailyReward dataNow = null;
        tbl_WorldBossDailyReward dataNext = null;
        var datas = GameDataBase.GetData<tbl_WorldBossDailyReward>();
        // Rows for other weekdays are skipped. Each remaining row goes to one of two competitions,
        // and the strict comparisons below keep the first row seen when thresholds tie.
        for (int i = 0; i < datas.Count; i++)
        {
            if (datas[i].Weekday != weekDay)
            {
                continue;
            }
            // Thresholds above the damage compete for the next tier, and the lowest one wins.
            // Example: thresholds 100, 500 and 1000 with damage 600 give a next tier of 1000.
            if (datas[i].Damage > damage)
            {
                if (dataNext == null || dataNext.Damage > datas[i].Damage)
                {
                    dataNext = datas[i];
                }
            }
            else if (datas[i].Damage <= damage)
            {
                // Thresholds at or below the damage count as reached, and the highest one wins. In
                // the same example the reached tier is 500; a damage exactly equal to a threshold
                // also reaches it.
                if (dataNow == null || dataNow.Damage < datas[i].Damage)
                {
                    dataNow = datas[i];
                }
            }
        }
        // A value of -1 and null arrays mean "no such tier"; SetData hides the matching UI for
        // them.
        int nextDamage = -1;
        int[] rewardNow = null;
        int[] countNow = null;
        int[] rewardNext = null;
        int[] countNext = null;
        if (dataNow != null)
        {
            rewardNow = dataNow.RewardID;
            countNow = dataNow.RewardNum;
        }
        if (dataNext != null)
        {
            rewardNext = dataNext.RewardID;
            countNext = dataNext.RewardNum;
            nextDamage = dataNext.Damage;
        }
        // Type 0 selects the daily wording for the damage label.
        SetData(damage, nextDamage, rewardNow, countNow, rewardNext, countNext, 0);
    }

    private void InitPageWeek(int damage)
    {
        m_SprLightDay.gameObject.SetActive(false);
        m_SprLightWeek.gameObject.SetActive(true);
        m_LabelTop.text = GameData.GetLocalText("UI_WorldBossWeekAward", "WeekTitle");
        m_LabelBottom.text = GameData.GetLocalText("UI_WorldBossWeekAward", "WeekTips");
        // 清除之前的物品
        ClearItems();
        // 设置数据
        tbl_WorldBossWeeklyReward dataNow = null;
        tbl_WorldBossWeeklyReward dataNext = null;
        var datas = GameDataBase.GetData<tbl_WorldBossWeeklyReward>();
        for (int i = 0; i < datas.Count; i++)
        {
            // Uses the same selection as the day page, but over TotalDamage and with no weekday
            // filter.
            if (datas[i].TotalDamage > damage)
            {
                if (dataNext == null || dataNext.TotalDamage > datas[i].TotalDamage)
                {
                    dataNext = datas[i];
                }
            }
            else if (datas[i].TotalDamage <= damage)
            {
                if (dataNow == null || dataNow.TotalDamage < datas[i].TotalDamage)
                {
                    dataNow = datas[i];
                }
            }
        }
        int nextDamage = -1;
        int[] rewardNow = null;
        int[] countNow = null;
        int[] rewardNext = null;
        int[] countNext = null;
        if (dataNow != null)
        {
            rewardNow = dataNow.RewardID;
            countNow = dataNow.RewardNum;
        }
        if (dataNext != null)
        {
            rewardNext = dataNext.RewardID;
            countNext = dataNext.RewardNum;
            nextDamage = dataNext.TotalDamage;
        }
        // Type 1 selects the weekly wording.
        SetData(damage, nextDamage, rewardNow, countNow, rewardNext, countNext, 1);
    }

    private void ClearItems()
    {
        for (int i = 0; i < m_ObjList.Count; i++)
        {
            // Destroy only takes effect at the end of the frame, but the list is emptied right
            // away so the next page tracks only its own clones.
            Destroy(m_ObjList[i]);
        }
        m_ObjList.Clear();
    }

    private void CreateItems(int[] reward, int[] count, Vector3 pos)
    {
        // count must be at least as long as reward, since both are indexed by i.
        for (int i = 0; i < reward.Length; i++)
        {
            int rewardId = reward[i];
            int num = count[i];
            // Negative ids are skipped, but their slot keeps its spacing. Example: ids [5, -1, 7]
            // put icons at pos and at pos plus 144 on x.
            if (rewardId < 0)
            {
                continue;
            }
            GameObject objCopy = Instantiate(m_Item);
            // Clones sit beside the template under the same parent. Unity keeps the world
            // transform when reparenting, so the local scale is reset to one.
            objCopy.transform.parent = m_Item.transform.parent;
            objCopy.transform.localScale = Vector3.one;
            objCopy.transform.localPosition = pos + new Vector3(i * 72, 0, 0);
            objCopy.name = "item" + i;
            objCopy.SetActive(true);
            m_ObjList.Add(objCopy);
            UISprite sprIcon = objCopy.transform.Find("icon").GetComponent<UISprite>();
            NGuiHelper.ChangeIconByID(sprIcon, reward[i]);
            UISprite sprFrame = objCopy.transform.Find("frame").GetComponent<UISprite>();
            NGuiHelper.ChangeSmallFrameByID(sprFrame, reward[i]);
            UILabel labelCount = objCopy.transform.Find("shuzi").GetComponent<UILabel>();
            // The right pivot keeps the "x" count anchored to the icon's right side as the text
            // length changes.
            labelCount.pivot = UIWidget.Pivot.Right;
            labelCount.overflowMethod = UILabel.Overflow.ResizeFreely;
            labelCount.text = "x" + num;
            labelCount.fontSize = 15;       
            UI_ItemTips.SetItemTips(sprIcon.gameObject, rewardId, num, PicTipsBgType.VerticalBottomRight, new Vector3(0, -30, 0));
        }
    }

    private void SetData(int damage, int nextDamage, int[] rewardNow, int[] countNow, int[] rewardNext, int[] countNext, int type = 0)
    {
        // Type 0 uses the daily damage text; any other value uses the weekly text.
        if (type == 0)
        {
            m_LabelDamage.text = string.Format(GameData.GetLocalText("UI_WorldBossWeekAward", "WorldBossDamageDaily"), GlobalTools.GetDamadgeString(damage));
        }
        else
        {
            m_LabelDamage.text = string.Format(GameData.GetLocalText("UI_WorldBossWeekAward", "WorldBossDamage"), GlobalTools.GetDamadgeString(damage));
        }
        // When no tier is reached, the "not got" label replaces the reward label and no icons are
        // made for that row.
        if (rewardNow == null)
        {
            m_LabelRewardGot.gameObject.SetActive(false);
            m_LabelRewardNotGot.gameObject.SetActive(true);
        }
        else
        {
            m_LabelRewardGot.gameObject.SetActive(true);
            m_LabelRewardNotGot.gameObject.SetActive(false);
            CreateItems(rewardNow, countNow, m_PosRewardNow);
        }
        // When no higher tier exists, a fixed tip is shown and the whole bottom progress section
        // is hidden.
        if (rewardNext == null)
        {
            m_LabelDamageNext.text = GameData.GetLocalText("UI_WorldBossWeekAward", "Tips_2");
            transform.Find("zhoushanghai/bottom").gameObject.SetActive(false);
        }
        else
        {
            CreateItems(rewardNext, countNext, m_PosRewardNext);
            transform.Find("zhoushanghai/bottom").gameObject.SetActive(true);
            // The positive check prevents division by zero. Example: damage 300 and next 1200 give
            // a rate of 0.25, so the bar is 63.75 of its 255 width. Clamp01 caps the rate at full
            // width.
            if (nextDamage > 0)
            {
                m_LabelDamageNext.text = string.Format(GameData.GetLocalText("UI_WorldBossWeekAward", "WorldBossDamage_2"), GlobalTools.GetDamadgeString(nextDamage));
                m_LabelProcess.text = damage + "/" + nextDamage;
                float rate = Mathf.Clamp01(((float)damage) / nextDamage);
                NGuiHelper.SetSpriteWidth(m_SprProcess, 255 * rate, 3);
            }
        }
    }
    #endregion

    #region 按钮回调
    /// <summary>
    /// 按钮回调
    /// </summary>
    private void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            returnBack();
        }
        else if (obj == m_BtnDay)
        {
            // A page is rebuilt only when switching to the other one; clicking the tab already
            // shown does nothing.
            if (!m_DayPage)
            {
                m_DayPage = true;
                InitPageDay(m_DamageDay, m_WeekDay);
            }
        }
        else if (obj == m_BtnWeek)
        {
            if (m_DayPage)
            {
                m_DayPage = false;
                InitPageWeek(m_DamageWeek);
            }
        }
    }
    #endregion

    #region 返回
    /// <summary>
    /// 返回
    /// </summary>
    private void returnBack()
    {
        // The panel is removed through UIManager; OnDestroy then releases its assets.
        UIManager.DestroyWorldBossWeekAward();
    }

    void Update()
    {
        // The escape callback is re-registered every frame and leads to returnBack, the same as
        // the back button.
        UIManager.SetEscapeCallback<UI_WorldBossWeekAward>(() =>
        {
            returnBack();
        });
    }
    #endregion
}
