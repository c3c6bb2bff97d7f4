/*
 * Shows a scrollable box of stages in groups of five, ten rows at a time, each row listing
 * first-time loot icons and a claimed marker. InitItemInfo picks the two groups to show from the
 * requested ID, the player's tower progress and the table size, and CreateItem clones the template
 * for each row. CreateItem also records every icon in the maps that ShowTip reads. Up and Down
 * clear everything with DeInitItemInfo and rebuild five IDs earlier or later. Awake must run
 * before InitItemInfo because it resolves the template, the buttons and the bar.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_StarBox : MonoBehaviour
{
    private Dictionary<int, tbl_towers_info> m_TowerInfoDic = new Dictionary<int, tbl_towers_info>();
    /// <summary>
    /// Row objects keyed by stage ID. DeInitItemInfo destroys them, and Add throws if an ID is
    /// created twice without clearing.
    /// </summary>
    private Dictionary<int, GameObject> m_ItemDic = new Dictionary<int, GameObject>();
    /// <summary>
    /// Maps each icon object to its item ID, and itemNumdic maps it to its count, for ShowTip to
    /// read on press.
    /// </summary>
    private Dictionary<GameObject, int> m_Icondic = new Dictionary<GameObject, int>();
    private Dictionary<GameObject, int> itemNumdic = new Dictionary<GameObject, int>();

    private GameObject m_GoItem;
    private GameObject m_CloseBtn;
    private GameObject m_UpBtn;
    private GameObject m_DownBtn;
    private tbl_towers_info m_TowerInfo;
    private UISlider m_Slider;
    /// <summary>
    /// ID the view was built from. Up and Down rebuild from it minus or plus five, and the
    /// last-group branch lowers it by five.
    /// </summary>
    private int m_iNowTowerIDShow;
    private int m_iNowGroup;
    private int m_iMaxGroup;
    /// <summary>
    /// Player's current stage ID, which is PlayerData.MaxTowerLayer or 300001 when that is zero.
    /// Rows below it count as claimed.
    /// </summary>
    private int m_iNowTowerID;
    private GameObject m_bar;
    /// <summary>
    /// True when the first group is shown and Up is hidden, which moves the rows 60 units higher.
    /// </summary>
    private bool m_isCloseUpBtm = false;

    void Awake()
    {
        UIManager.GrayShade(-1, gameObject, 0.7f);
        UICommon.ScreenAutoFit(gameObject, true);
        m_GoItem = transform.Find("items/ScrollView/item").gameObject;
        m_GoItem.SetActive(false);

        m_CloseBtn = transform.Find("back").gameObject;
        m_UpBtn = transform.Find("items/ScrollView/tubiao_shang").gameObject;
        m_DownBtn = transform.Find("items/ScrollView/tubiao_xia").gameObject;
        // The added UISlider becomes the scroll view's vertical scrollbar, so scrolling changes
        // the value that Update reads to place m_bar.
        transform.Find("barcom").gameObject.AddComponent<UISlider>();
        m_Slider = transform.Find("barcom").GetComponent<UISlider>();
        m_bar = transform.Find("barcom/bar").gameObject;
        transform.Find("items/ScrollView").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
        transform.Find("items/ScrollView").GetComponent<UIScrollView>().verticalScrollBar = m_Slider;

        UIEventListener.Get(m_CloseBtn).onClick = Close;
        UIEventListener.Get(m_UpBtn).onClick = Up;
        UIEventListener.Get(m_DownBtn).onClick = Down;
    }

    void DeInitItemInfo()
    {
        foreach (int id in m_ItemDic.Keys)
        {
            // Destroying a row also removes its icon children, so afterwards only the maps need
            // clearing.
            Destroy(m_ItemDic[id]);
        }

        m_ItemDic.Clear();
        m_TowerInfoDic.Clear();
        m_Icondic.Clear();
        itemNumdic.Clear();
    }

    void CreateItem(int ID, tbl_StageInfo twoersinfo, int index, bool isCloseUpbtn)
    {
        Dictionary<int, int> items = new Dictionary<int, int>();
        GameObject item = Instantiate(m_GoItem);
        item.name = ID.ToString();
        item.transform.parent = transform.Find("items/ScrollView");
        item.SetActive(true);
        if (!isCloseUpbtn)
        {
            // Rows are 135 units apart. With Up shown, index 3 sits at 100 - 405 = -305, and
            // without Up every row starts 60 units higher.
            item.transform.localPosition = new Vector3(0, 100 - index * 135, 0);
        }
        else
        {
            item.transform.localPosition = new Vector3(0, 160 - index * 135, 0);
        }
        item.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // Down is placed 100 units below the newest row, so after the last call it sits under the
        // bottom row.
        m_DownBtn.transform.localPosition = new Vector3(0, item.transform.localPosition.y - 100, 0);
        m_ItemDic.Add(ID, item);

        UILabel ceshu = item.transform.Find("cengshu").GetComponent<UILabel>();
        ceshu.text = twoersinfo.StageName;

        GameObject tips = item.transform.Find("tips").gameObject;
        GameObject yilingqu_kuang = item.transform.Find("yilingqu_kuang").gameObject;
        GameObject yilingqu = item.transform.Find("yilingqu").gameObject;
        yilingqu.transform.Rotate(0.0f, 0.0f, 19.0f);
        // Rows before the player's current ID, or the current ID itself at three or more stars,
        // show the yilingqu markers instead of tips.
        if (ID < m_iNowTowerID && PlayerData.MaxTowerLayer != 0)
        {
            tips.SetActive(false);
            yilingqu_kuang.SetActive(true);
            yilingqu.SetActive(true);
        }
        else if (ID == m_iNowTowerID && PlayerData.MaxTowerStar >= 3)
        {
            tips.SetActive(false);
            yilingqu_kuang.SetActive(true);
            yilingqu.SetActive(true);
        }
        else
        {
            tips.SetActive(true);
            yilingqu_kuang.SetActive(false);
            yilingqu.SetActive(false);
        }

        #region 物品信息
        GameObject goiItem = item.transform.Find("icon1/icon").gameObject;
        goiItem.SetActive(false);
        Transform item_pos = item.transform.Find("icon1/icon_pos");
        // Each loot array holds flat pairs of item ID then count and is read Length/2 pairs until
        // an ID of -1. All four lists merge into one map, and Dictionary.Add throws if the same ID
        // appears twice.
        for (int i = 0; i < twoersinfo.FirstTimeLoot1.Length / 2; i++)
        {
            if (twoersinfo.FirstTimeLoot1[i * 2] == -1)
            {
                break;
            }
            items.Add(twoersinfo.FirstTimeLoot1[i * 2], twoersinfo.FirstTimeLoot1[i * 2 + 1]);
        }
        for (int i = 0; i < twoersinfo.FirstTimeLoot2.Length / 2; i++)
        {
            if (twoersinfo.FirstTimeLoot2[i * 2] == -1)
            {
                break;
            }
            items.Add(twoersinfo.FirstTimeLoot2[i * 2], twoersinfo.FirstTimeLoot2[i * 2 + 1]);
        }
        for (int i = 0; i < twoersinfo.FirstTimeLoot3.Length / 2; i++)
        {
            if (twoersinfo.FirstTimeLoot3[i * 2] == -1)
            {
                break;
            }
            items.Add(twoersinfo.FirstTimeLoot3[i * 2], twoersinfo.FirstTimeLoot3[i * 2 + 1]);
        }
        for (int i = 0; i < twoersinfo.FirstTimeLoot4.Length / 2; i++)
        {
            if (twoersinfo.FirstTimeLoot4[i * 2] == -1)
            {
                break;
            }
            items.Add(twoersinfo.FirstTimeLoot4[i * 2], twoersinfo.FirstTimeLoot4[i * 2 + 1]);
        }
        int index2 = 0;
        foreach (int iKey in items.Keys)
        {
            GameObject goo = Instantiate(goiItem);
            goo.SetActive(true);
            goo.transform.parent = item_pos;
            // Icons run left to right 100 units apart, so the first three sit at -93, 7 and 107.
            goo.transform.localPosition = new Vector3(-93 + index2 * 100, 0, 0);
            goo.transform.localScale = new Vector3(1, 1, 1);
            UISprite icon = goo.transform.FindChild("icon").GetComponent<UISprite>();
            NGuiHelper.ChangeIconByID(icon, iKey);
            NGuiHelper.ChangeIconBackground(goo.transform.FindChild("di").GetComponent<UISprite>(), iKey);
            // Item IDs inside these two ranges also get the mask sprite on their background.
            if ((iKey > 52000 && iKey < 52600) || (iKey >= 51166 && iKey <= 51223))
            {
                NGuiHelper.SetSpriteMask2(goo.transform.FindChild("di").GetComponent<UISprite>(), "mask_Sprite");
            }
            NGuiHelper.ChangeSmallFrameByID(goo.transform.FindChild("kuang").GetComponent<UISprite>(), iKey);
            // The collider sized to the sprite lets the icon receive the press that ShowTip
            // handles.
            icon.gameObject.AddComponent<BoxCollider>().size = new Vector3(icon.width, icon.height, 0);
            // A count label appears only above one, for example ×5, and single items hide it.
            if (items[iKey] > 1)
            {
                goo.transform.FindChild("num").GetComponent<UILabel>().text = "×" + items[iKey].ToString();
            }
            else
            {
                goo.transform.FindChild("num").gameObject.SetActive(false);
            }

            UIEventListener.Get(icon.gameObject).onPress = ShowTip;
            m_Icondic.Add(icon.gameObject, iKey);
            itemNumdic.Add(icon.gameObject, items[iKey]);
            index2++;
        }
        #endregion
        // Every InitItemInfo branch creates ten rows, so index 9 clears the flag after the last
        // row. The current call has already received the flag by value.
        if (index >= 9)
        {
            m_isCloseUpBtm = false;
        }
    }

    /// <summary>
    /// Groups IDs in fives by their offset from 300000. For 300007, 7 % 5 = 2, so the result is 7 /
    /// 5 + 1 = 2. For 300010 it is 10 / 5 = 2, and 300011 gives 3.
    /// </summary>
    public int GetGroup(int ID)
    {
        if ((ID - 300000) % 5 == 0)
        {
            return (ID - 300000) / 5;
        }
        else
        {
            return (ID - 300000) / 5 + 1;
        }
    }

    public void InitItemInfo(int MaxID)
    {
        if (PlayerData.MaxTowerLayer != 0)
        {
            m_iNowTowerID = PlayerData.MaxTowerLayer;
        }
        else
        {
            m_iNowTowerID = 300001;
        }
        m_iNowTowerIDShow = MaxID;
        List<tbl_towers_info> towerlist = GameDataBase.GetData<tbl_towers_info>();
        // Integer division, so a table of 23 rows yields 4 groups and drops the partial one.
        m_iMaxGroup = towerlist.Count / 5;
        m_iNowGroup = GetGroup(m_iNowTowerIDShow);
        int sGroup = GetGroup(m_iNowTowerID);
        // At group 1 or below, Up is hidden and the flag shifts the rows upward.
        if (m_iNowGroup <= 1)
        {
            m_isCloseUpBtm = true;
            m_UpBtn.gameObject.SetActive(false);
        }
        else
        {
            m_UpBtn.gameObject.SetActive(true);
        }

        // Only when the view starts at the player's ID does the slider jump to one of five preset
        // values chosen by ID % 5. Up and Down overwrite that value afterwards.
        if (m_iNowTowerIDShow == m_iNowTowerID)
        {
            switch (m_iNowTowerID % 5)
            {
                case 1:
                    m_bar.transform.parent.GetComponent<UISlider>().value = 0.01f;
                    break;
                case 2:
                    m_bar.transform.parent.GetComponent<UISlider>().value = 0.15f;
                    break;
                case 3:
                    m_bar.transform.parent.GetComponent<UISlider>().value = 0.29f;
                    break;
                case 4:
                    m_bar.transform.parent.GetComponent<UISlider>().value = 0.43f;
                    break;
                case 0:
                    m_bar.transform.parent.GetComponent<UISlider>().value = 0.56f;
                    break;
                default:
                    break;
            }
        }
        int index = 0;
        // m_iNowGroup < sGroup + 1 means at or before the player's group. Outside the last two
        // groups this shows the group and the next one and keeps Down visible, so group 3 covers
        // IDs 300011 to 300020.
        if (m_iNowGroup < sGroup + 1 && m_iNowGroup != m_iMaxGroup && m_iNowGroup != m_iMaxGroup - 1)
        {
            for (int i = m_iNowGroup * 5 - 4; i <= m_iNowGroup * 5; i++)
            {
                tbl_StageInfo twoersinfo = GameData.FindStageInfo(i + 300000);
                CreateItem(i + 300000, twoersinfo, index, m_isCloseUpBtm);
                index++;
            }
            for (int i = (m_iNowGroup + 1) * 5 - 4; i <= (m_iNowGroup + 1) * 5; i++)
            {
                tbl_StageInfo twoersinfo = GameData.FindStageInfo(i + 300000);
                CreateItem(i + 300000, twoersinfo, index, m_isCloseUpBtm);
                index++;
            }
            m_DownBtn.gameObject.SetActive(true);
        }
        else if (m_iNowGroup == sGroup && m_iNowGroup == m_iMaxGroup)
        {
            m_iNowGroup--;
            m_iNowTowerIDShow = m_iNowTowerIDShow - 5;
            for (int i = m_iNowGroup * 5 - 4; i <= m_iNowGroup * 5; i++)
            {
                tbl_StageInfo twoersinfo = GameData.FindStageInfo(i + 300000);
                CreateItem(i + 300000, twoersinfo, index, m_isCloseUpBtm);
                index++;
            }
            for (int i = m_iMaxGroup * 5 - 4; i <= m_iMaxGroup * 5; i++)
            {
                tbl_StageInfo twoersinfo = GameData.FindStageInfo(i + 300000);
                CreateItem(i + 300000, twoersinfo, index, m_isCloseUpBtm);
                index++;
            }
            m_DownBtn.gameObject.SetActive(false);
        }
        else
        {
            // The remaining cases show the group and the next one, with Down hidden.
            m_DownBtn.gameObject.SetActive(false);
            for (int i = m_iNowGroup * 5 - 4; i <= m_iNowGroup * 5; i++)
            {
                tbl_StageInfo twoersinfo = GameData.FindStageInfo(i + 300000);
                CreateItem(i + 300000, twoersinfo, index, m_isCloseUpBtm);
                index++;
            }
            for (int i = (m_iNowGroup + 1) * 5 - 4; i <= (m_iNowGroup + 1) * 5; i++)
            {
                tbl_StageInfo twoersinfo = GameData.FindStageInfo(i + 300000);
                CreateItem(i + 300000, twoersinfo, index, m_isCloseUpBtm);
                index++;
            }
        }
    }

    void ShowTip(GameObject go, bool Pressed)
    {
        if (Pressed)
        {
            // IDs above 50000 get the simple tip with their count, and the others get the hero
            // tip. Releasing the icon closes all tips.
            if (m_Icondic[go] > 50000)
            {
                UI_PicTips.ShowSimpleTips(go, m_Icondic[go], itemNumdic[go], PicTipsBgType.VerticalTopLeft, go.transform.localPosition);
            }
            else
            {
                UI_PicTips.ShowSignInHeroTips(go, m_Icondic[go], null, PicTipsBgType.VerticalTopLeft, new Vector3(0, 0, 0));
            }
        }
        else
        {
            UI_PicTips.OffAllTips();
        }
    }

    void Start()
    {
        // The scroll view's panel draws one depth above the box's own panel, so the rows render on
        // top.
        transform.Find("items/ScrollView").GetComponent<UIPanel>().depth = transform.GetComponent<UIPanel>().depth + 1;
    }

    void Close(GameObject go)
    {
        returnBack();
    }

    void Up(GameObject go)
    {
        // Clearing comes first because the maps' Add calls would throw on the keys that the
        // rebuild adds again.
        DeInitItemInfo();
        InitItemInfo(m_iNowTowerIDShow - 5);
        // This is set after InitItemInfo, so it overrides any preset value chosen there.
        m_bar.transform.parent.GetComponent<UISlider>().value = 0;
    }

    void Down(GameObject go)
    {
        DeInitItemInfo();
        InitItemInfo(m_iNowTowerIDShow + 5);
        m_bar.transform.parent.GetComponent<UISlider>().value = 0.72f;
    }

    /// <summary>
    /// Returns the resource path list for this box, which holds one entry.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> res = new List<string>()
        {
            "StarBox/UI_StarBox",
        };

        return res;
    }

    void returnBack()
    {
        UIManager.DestroyStarBox();
    }

    void Update()
    {
        // Escape closes the box through returnBack, the same path as the back button.
        UIManager.SetEscapeCallback<UI_StarBox>(() =>
        {
            returnBack();
        });

        // Bar y is 200 - value × 400, so 0 gives 200, 0.56 gives -24 and 0.72 gives -88.
        m_bar.transform.localPosition = new Vector3(0.0f, 200.0f - m_bar.transform.parent.GetComponent<UISlider>().value * 400.0f, 0);
    }
}
