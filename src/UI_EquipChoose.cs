/*
 * Lets the player pick up to four items, drawn from a range of consecutive item IDs, as experience
 * material for equipment level-up. Init expands each ID into one entry per owned copy, sorts them
 * by rarity, moves items already chosen to the front and builds a two-column grid from clones of a
 * hidden template. For long lists only six rows of clones exist, and Update recycles whole rows
 * from one edge to the other as the scroll view moves, rebinding each row through updateItemInfo.
 * The choose button hands the chosen ID list to the level-up dialog and closes this one.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_EquipChoose : MonoBehaviour
{
    #region 组件
    GameObject m_BtnClose;
    GameObject m_BtnChoose;
    GameObject m_ItemObj;
    UILabel m_LabChooseNum;
    GameObject m_Slider;
    UIScrollView m_ScrollView;
    #endregion
    /// <summary>
    /// Holds one entry per owned copy, so an ID appears as many times as the player owns that item.
    /// </summary>
    List<int> m_ItemIDlist = new List<int>();
    /// <summary>
    /// Init stores the caller's list reference without copying it, so later adds and removes change
    /// that caller's list too.
    /// </summary>
    List<int> m_ChoosedItemIDlist = new List<int>();
    List<GameObject> m_ItemObjs = new List<GameObject>();
    /// <summary>
    /// Holds the same clones as m_ItemObjs but in on-screen order, top row first, with
    /// m_ColItemCount clones per row; Update rotates rows inside it.
    /// </summary>
    List<GameObject> m_SortItemObjs = new List<GameObject>();
    /// <summary>
    /// Holds positions in m_ItemIDlist, not IDs, so the selection mark can be restored when a
    /// recycled clone is bound to a position.
    /// </summary>
    List<int> m_ChoosedIndexes = new List<int>();
    /// <summary>
    /// Maps each clone to the list position it currently shows; updateItemInfo rewrites it on every
    /// rebind.
    /// </summary>
    Dictionary<GameObject, int> m_ObjIndexes = new Dictionary<GameObject, int>();
    /// <summary>
    /// Four rows are visible; the recycled pool has two extra rows, (4 + 2) * 2 = 12 clones.
    /// </summary>
    int m_SceenRowCount = 4;
    int m_ColItemCount = 2;
    float m_OffsetX;
    float m_OffsetY;
    float m_MinPositionY;
    float m_MaxPositionY;
    float m_minOffsety;

    public static List<string> GetResName()
    {
        return new List<string>(new string[] { "Equipment/UI_EquipChoose" });
    }

	/// <summary>
	/// Places a temporary clone at the given row offset, reads its world Y, then destroys it; Awake
	/// uses this to get thresholds one row above the first row and at row five.
	/// </summary>
	float GetObjPosY(int index)
	{
		GameObject go = Instantiate (m_ItemObj) as GameObject;
		go.transform.parent = m_ItemObj.transform.parent;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = m_ItemObj.transform.localPosition + index * new Vector3 (0, m_OffsetY, 0);
		float posY = go.transform.position.y;
		Destroy (go);
		return posY;
	}

    void Awake()
    {
        UIManager.GrayShadeBg(-1, gameObject, 0.7f);//氤氲
        UICommon.ScreenAutoFit(gameObject, true);
        #region 查找组件
        m_BtnClose = transform.Find("guanbi").gameObject;
        m_BtnChoose = transform.Find("qianghuabutton/anniulv").gameObject;
        m_ItemObj = transform.Find("neirong/zhuangbeixingxi/ScrollView/zhuangbeixingxi").gameObject;
        m_ItemObj.SetActive(false);
        m_ScrollView = transform.Find("neirong/zhuangbeixingxi/ScrollView").GetComponent<UIScrollView>();
        m_ScrollView.movement = UIScrollView.Movement.Vertical;
        m_Slider = transform.Find("huantiao/huabiao").gameObject;
        m_LabChooseNum = transform.Find("yixuaze_wenzi").GetComponent<UILabel>();
        // The column and row steps are measured from the template's siblings named 1 and 2, so the
        // grid follows the layout in the prefab.
        m_OffsetX = transform.Find("neirong/zhuangbeixingxi/ScrollView/zhuangbeixingxi1").localPosition.x - m_ItemObj.transform.localPosition.x;
        m_OffsetY = transform.Find("neirong/zhuangbeixingxi/ScrollView/zhuangbeixingxi2").localPosition.y - m_ItemObj.transform.localPosition.y;
		m_MinPositionY = GetObjPosY (-1);
		m_MaxPositionY = GetObjPosY (m_SceenRowCount + 1);
        #endregion
        UIEventListener.Get(m_BtnClose).onClick = delegate(GameObject btn)
        {
            returnback();
        };
        UIEventListener.Get(m_BtnChoose).onClick = delegate(GameObject btn)
        {
            UI_EquipLevelUp NowDialog = UIManager.GetEquipLevelUP();
            // Hands over the list reference itself, so the level-up dialog sees the selection as
            // it stands.
            NowDialog.m_ExpItems = m_ChoosedItemIDlist;
            NowDialog.RefreshEddExp();
            returnback();
        };

    }

    void returnback()
    {
        UIManager.DestroyEquipChoose();
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_EquipChoose>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    // Use this for initialization

    void Start()
    {
        // Draws the scrolled items one depth above this window's own panel.
        m_ScrollView.GetComponent<UIPanel>().depth = this.GetComponent<UIPanel>().depth + 1;
    }
    /// <summary>
    /// 初始化背包内道具
    /// </summary>
    public void Init(int starID, int IDcount, List<int> ChoosedItems)
    {
        m_ChoosedItemIDlist = ChoosedItems;

        // For example starID 100, IDcount 3 and counts 2, 0, 1 give the list [100, 100, 102].
        for (int i = 0; i < IDcount; ++i)
        {
            int num = ItemWrapper.GetItemCount(starID + i);
            for (int j = 0; j < num; ++j)
            {
                m_ItemIDlist.Add(starID + i);
            }
        }

        // itemsort puts higher Rare first; List.Sort is not stable, so items of equal rarity may
        // end up in any order.
        m_ItemIDlist.Sort(itemsort);
        // Removes one copy for each chosen entry, so an ID that was chosen twice loses two copies.
        for (int i = 0; i < m_ChoosedItemIDlist.Count; i++)
        {
            for (int j = 0; j < m_ItemIDlist.Count; j++)
            {
                if (m_ItemIDlist[j] == m_ChoosedItemIDlist[i])
                {
                    m_ItemIDlist.Remove(m_ItemIDlist[j]);
                    break;
                }
            }
        }
        for (int i = 0; i < m_ChoosedItemIDlist.Count; i++)
        {
            // Inserting at 0 reverses the chosen order: chosen [A, B] become [B, A, ...], but
            // positions 0 to n-1 still cover exactly the chosen entries.
            m_ItemIDlist.Insert(0, m_ChoosedItemIDlist[i]);
            m_ChoosedIndexes.Add(i);
        }

        // For example 13 items in two columns give seven rows.
        int totalRowCount = Mathf.CeilToInt((float)m_ItemIDlist.Count / m_ColItemCount);
        // Uses integer division: 13 items give (6 - 5) * -110 = -110, the clip offset at which
        // Update treats the slider as full.
        m_minOffsety = (m_ItemIDlist.Count / m_ColItemCount - 5) * -110f;

        // With fewer than seven rows every item gets its own clone and no recycling happens;
        // otherwise a fixed pool of 12 clones is created, matching the count Update checks.
        if (totalRowCount < m_SceenRowCount + 3)
        {
            for (int i = 0; i < m_ItemIDlist.Count; ++i)
            {
                CloneItemObj(i);
            }
        }
        else
        {
            for (int i = 0; i < (m_SceenRowCount + 2) * m_ColItemCount; ++i)
            {
                CloneItemObj(i);
            }
        }

        refreshChooseNum();
    }

    void refreshChooseNum()
    {
        m_LabChooseNum.text = GameData.GetLocalText("UI_EquipChoose", "Choosed") + m_ChoosedItemIDlist.Count + "/4";
    }
    /// <summary>
    /// Clones the item object for the given index.
    /// </summary>
    /// <param name="index">Index.</param>
    void CloneItemObj(int index)
    {
        GameObject go = Instantiate(m_ItemObj) as GameObject;
        go.transform.parent = m_ItemObj.transform.parent;
        go.transform.localScale = Vector3.one;
        // Index 5 lands in column 5 % 2 = 1 and row 5 / 2 = 2.
        go.transform.localPosition = m_ItemObj.transform.localPosition + (index % m_ColItemCount) * new Vector3(m_OffsetX, 0, 0) + (index / m_ColItemCount) * new Vector3(0, m_OffsetY, 0);
        go.SetActive(true);
        m_ItemObjs.Add(go);
        m_SortItemObjs.Add(go);
        
        int ID = m_ItemIDlist[index];
        
        // The handler captures the clone, not a position, so it stays correct after Update rebinds
        // the clone.
        UIEventListener.Get(go).onClick = delegate (GameObject btn)
			{
				ChooseOrCancel(go);
			};
        updateItemInfo(go, index);
    }

    void ChooseOrCancel(GameObject go)
    {
        // Reads the ID from the name that updateItemInfo gave the clone.
        int ID = int.Parse(go.name);
        // The visible item6 mark decides between deselecting and selecting.
        if (go.transform.Find("item6").gameObject.activeInHierarchy)
        {
            for (int i = 0; i < m_ChoosedItemIDlist.Count; i++)
            {
                if (ID == m_ChoosedItemIDlist[i])
                {
                    // Removes the first matching ID and the position this clone is bound to,
                    // keeping the ID list and position list the same length.
                    m_ChoosedItemIDlist.Remove(m_ChoosedItemIDlist[i]);
                    m_ChoosedIndexes.Remove(m_ObjIndexes[go]);
                    go.transform.Find("item6").gameObject.SetActive(false);
                    break;
                }
            }
        }
        else
        {
            // The cap of four matches the "/4" shown by refreshChooseNum.
            if (m_ChoosedItemIDlist.Count >= 4)
            {
                UI_Tips.MessageHint(null, GameData.GetLocalText("UI_EquipChoose", "Enough"));
                return;
            }
            m_ChoosedItemIDlist.Add(ID);
            m_ChoosedIndexes.Add(m_ObjIndexes[go]);
            go.transform.Find("item6").gameObject.SetActive(true);
        }
        refreshChooseNum();
    }

    void updateItemInfo(GameObject obj, int index)
    {
        // Rebinding sets the clone's name, its recorded position and its mark state together,
        // because ChooseOrCancel relies on all three.
        int ID = m_ItemIDlist[index];
        obj.name = ID.ToString();
        m_ObjIndexes[obj] = index;
        tbl_ItemInfo itemInfo = ItemWrapper.FindItemInfo(ID);
        UILabel chineseName = obj.transform.Find("wenzhangneirong/renwuzhiye_wenzi").GetComponent<UILabel>();
        UILabel exp = obj.transform.Find("wenzhangneirong/Lv").GetComponent<UILabel>();
        UISprite icon = obj.transform.Find("wenzhang_icon").GetComponent<UISprite>();
        UISprite quality = obj.transform.Find("zhuangbeikuang").GetComponent<UISprite>();
        GameObject IforC = obj.transform.Find("item6").gameObject;
        IforC.SetActive(false);
        // The selection mark follows the list positions recorded as chosen, starting with the
        // chosen items that Init placed at the front.
        if (m_ChoosedIndexes.Contains(index))
        {
            IforC.SetActive(true);
        }

        chineseName.text = itemInfo.Name;
        exp.text = "Exp+" + GameData.GetItemConfigByID(ID).Param;
        NGuiHelper.ChangeIconByID(icon, ID);
        NGuiHelper.ChangeSmallFrameByID(quality, ID);
    }


    /// <summary>
    /// Sorts by Rare descending; items of equal rarity compare as 0.
    /// </summary>
    int itemsort(int a, int b)
    {
        tbl_ItemInfo itemInfoa = ItemWrapper.FindItemInfo(a);
        tbl_ItemInfo itemInfob = ItemWrapper.FindItemInfo(b);
        if (itemInfoa.Rare > itemInfob.Rare)
        {
            return -1;
        }
        else if (itemInfoa.Rare < itemInfob.Rare)
        {
            return 1;
        }

        return 0;
    }

    // Update is called once per frame

    void Update()
    {
        // The escape callback is registered again on every frame.
        UIManager.SetEscapeCallback<UI_EquipChoose>(() =>
        {
            returnback();
        });
        //进度条逻辑
        if (m_Slider.gameObject.activeInHierarchy)
        {
            float ProgressValue;
            float offsetY = m_ScrollView.GetComponent<UIPanel>().clipOffset.y;
            if (offsetY >= 0)
            {
                ProgressValue = 0;
            }
            else if (offsetY <= m_minOffsety)
            {
                ProgressValue = 1;
            }
            else
            {
                // For example, a clip offset of -55 with m_minOffsety of -110 gives 0.5, so the
                // slider sits at 155 - 160 = -5.
                ProgressValue = offsetY / m_minOffsety;
            }
            m_Slider.transform.localPosition = new Vector3(0, 155 - ProgressValue * 320, 0);
        }

        // Recycling runs only when there are more items than the 12 pooled clones.
        if (m_ItemIDlist != null && m_ItemIDlist.Count > (m_SceenRowCount + 2) * m_ColItemCount)
        {
            if (m_SortItemObjs.Count < (m_SceenRowCount + 2) * m_ColItemCount)
            {
                return;
            }
            List<GameObject> TopLevelObjs = new List<GameObject>();
            for (int i = 0; i < m_ColItemCount; i++)
            {
                TopLevelObjs.Add(m_SortItemObjs[i]);
            }
            List<GameObject> BottomLevelObjs = new List<GameObject>();
            for (int i = (m_SceenRowCount + 1) * m_ColItemCount; i < (m_SceenRowCount + 2) * m_ColItemCount; i++)
            {
                BottomLevelObjs.Add(m_SortItemObjs[i]);
            }

            GameObject topLevel = TopLevelObjs[0];
            GameObject bottomLevel = BottomLevelObjs[0];
            int removecount;
            // When the top row has scrolled past the upper threshold, it moves below the bottom
            // row. Its first list position comes from the bottom row's local Y plus one row step,
            // rounded to a whole row and multiplied by the column count. If that position is past
            // the last item, nothing moves this frame.
            if (topLevel.transform.position.y > m_MinPositionY)
            {
                removecount = Mathf.RoundToInt((bottomLevel.transform.localPosition.y + m_OffsetY - 136) / m_OffsetY) * m_ColItemCount;
                if (removecount > m_ItemIDlist.Count - 1)
                {
                    return;
                }
                for (int i = 0; i < TopLevelObjs.Count; i++)
                {
                    TopLevelObjs[i].transform.localPosition = BottomLevelObjs[i].transform.localPosition + new Vector3(0, m_OffsetY, 0);
                    // With an odd item count, the last row's second clone has no item and is
                    // hidden.
                    if (removecount + i > m_ItemIDlist.Count - 1)
                    {
                        TopLevelObjs[i].SetActive(false);
                    }
                    else
                    {
                        TopLevelObjs[i].SetActive(true);
                        updateItemInfo(TopLevelObjs[i], removecount + i);
                    }
                }
                // The moved top row now becomes the last row in on-screen order.
                m_SortItemObjs.RemoveRange(0, m_ColItemCount);
                m_SortItemObjs.AddRange(TopLevelObjs);
            }

            if (bottomLevel.transform.position.y < m_MaxPositionY)
            {
                // Mirrors the case above: the bottom row moves above the top row. A negative start
                // position means the list is already at its first row, so nothing moves.
                removecount = Mathf.RoundToInt((topLevel.transform.localPosition.y - m_OffsetY - 136) / m_OffsetY) * m_ColItemCount;
                if (removecount < 0)
                {
                    return;
                }
                for (int i = 0; i < BottomLevelObjs.Count; i++)
                {
                    BottomLevelObjs[i].transform.localPosition = TopLevelObjs[i].transform.localPosition - new Vector3(0, m_OffsetY, 0);
                    BottomLevelObjs[i].SetActive(true);
                    updateItemInfo(BottomLevelObjs[i], removecount + i);
                }
                // The last row is taken out and put at the front, keeping m_SortItemObjs in
                // top-to-bottom order.
                m_SortItemObjs.RemoveRange((m_SceenRowCount + 1) * m_ColItemCount, m_ColItemCount);
                m_SortItemObjs.InsertRange(0, BottomLevelObjs);
            }
        }
    }
}
