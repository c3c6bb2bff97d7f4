/*
 * Drives the equipment screen's hero list. It loads the player's heroes, filters them with the
 * class buttons and sorts them. Each hero is shown as a row with its class, rarity frame, level
 * and up to six equipped pieces with their stars. Awake wires the buttons and measures the row
 * spacing; InitUI or SaveData then builds the data and a small pool of row objects, and sets up a
 * 3D camera that either glides from the town camera to its target pose or snaps there. While the
 * list is longer than the pool, Update moves rows that leave one end to the other end and refills
 * them. Touching the NPC copy changes its speech line, tapping a row opens the equipment power-up
 * screen, and OnDestroy saves the scroll state in static fields that SaveData reapplies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 装备强化
/// </summary>
public class UI_Equipment : MonoBehaviour
{
    //返回
    private GameObject m_BtnBack = null;

    //引导
    private GameObject m_BtnGuide = null;

    //初始item位置
    private Vector3 m_ScrvPosition;

    //scrollView
    private UIScrollView m_uiScrv = null;

    //item对象
    private GameObject m_ItemObj = null;

    //装备间隔距离
    private Vector3 m_EquipOffsetX;

    //item间距离
    private float m_OffsetY;

    //star间距
    private Vector3 m_StarOffset;

    //对话列表框
    private GameObject m_DialogObj;

    //栏位对话
    private List<string> m_AllDialogDes;
    /// <summary>
    /// Index into m_AllDialogDes of the line on show; Start begins at DIALOG_HERO, so the list
    /// fetched in Awake needs at least nine entries.
    /// </summary>
    private int m_DialogIndex = 0;
    private const int DIALOG_HERO = 8;
    private GameObject m_CurDialogObj = null;

    //英雄所有数据
    private List<HeroInfo> m_Items = null;

    //3D相机
    private GameObject m_3DCamera;

    //npc
    private GameObject m_NpcObj;
    private GameObject m_ScrvGuardObj;

    //位置
    private Vector3 m_Pos;
    private Quaternion m_Rot;
    /// <summary>
    /// Field of view the 3D camera ends at, whether MoveCam tweens it or CreateCamera sets it
    /// directly.
    /// </summary>
    private const float m_Fov = 20f;

    //小箭头
    private DirectionInfo m_Direction;

    //一屏的array个数
    private int m_SceenRowCount = 4;
    /// <summary>
    /// Rows per screen and items per row. The pool holds (m_SceenRowCount + 2) * m_ColItemCount
    /// objects, 6 with these values, and the row and index arithmetic in Update, SaveData and
    /// BtnClick is built on these two fields.
    /// </summary>
    private int m_ColItemCount = 1;

    //所有显示的item
    private List<GameObject> m_ItemObjs = new List<GameObject>();
    /// <summary>
    /// Static, so it outlives this instance: the entry of m_ItemObjs that is currently the first
    /// row, written by Update and read by SaveData in a later instance.
    /// </summary>
    private static int m_FrontItemIndex;
    private static Vector3 m_FrontItemPos;

    //排序item
    private List<GameObject> m_SortItemObjs = new List<GameObject>();

    //滚动视图界面
    private static Vector2 m_ScrvOffset;
    /// <summary>
    /// Scroll view position and clip offset, saved in OnDestroy and reapplied by SaveData.
    /// </summary>
    private static Vector3 m_ScrvPos;
    /// <summary>
    /// World Y of row -1 and of row m_SceenRowCount + 1, set in Awake; Update compares the first
    /// and last pooled rows against them to decide when to recycle.
    /// </summary>
    private float m_MinPositionY;
    private float m_MaxPositionY;

    //是否存在过场
    private bool m_IsHideUI = true;

    /// <summary>
    /// Resource list for this screen; OnDestroy passes it to UICommon.ReleaseAssetFromDict.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string> { "Equipment/UI_Equipment" };
    }

    void Awake()
    {
        UI_SkipComboSkill.s_FromType = FromType.Equipment;
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>()
        {
            transform.Find("tag").gameObject.GetComponent<UIAnchor>(),
            transform.Find("back").GetComponent<UIAnchor>()
        }, this.gameObject);

        UILabel uiLable = transform.Find("tag/tag_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(uiLable, 2, Color.black, "FZHTJW");

        //返回
        m_BtnBack = transform.Find("back/back_btn").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        //职业筛选按钮
        m_Btns = new GameObject[]
        {
            transform.Find("quanbu/hero_btn").gameObject,
            transform.Find("fang/fang_btn").gameObject,
            transform.Find("gong/hero_btn").gameObject,
            transform.Find("ji/ji_btn").gameObject
        };
        for (int i = 0; i < m_Btns.Length; i++)
        {
            // Button 0 lists every class and buttons 1-3 filter by class i - 1; only the selected
            // button shows its hero_press highlight.
            m_Btns[i].transform.parent.Find("hero_press").gameObject.SetActive(i == m_btnindex);
            // Copy of i for the closure, because a for loop's variable is shared, so capturing i
            // would give every handler the final value.
            int index = i;
            UIEventListener.Get(m_Btns[i]).onClick = delegate (GameObject btn)
            {
                m_btnindex = index;
                for (int j = 0; j < m_Btns.Length; j++)
                {
                    m_Btns[j].transform.parent.Find("hero_press").gameObject.SetActive(false);
                }
                btn.transform.parent.Find("hero_press").gameObject.SetActive(true);
                // Rebuilds the data and the row pool for the chosen filter; the scroll view is
                // reset inside.
                InitItemsData(m_btnindex);
            };
            if (i == 0)
            {
                continue;
            }
            // The all-heroes button keeps its own icon; the others get the class icon for i - 1.
            NGuiHelper.ChangeIconByClass(m_Btns[i].transform.parent.Find("class_icon").GetComponent<UISprite>(), i - 1);
        }

        //引导
        m_BtnGuide = transform.Find("back/guide/guide_btn").gameObject;
        UIEventListener.Get(m_BtnGuide).onClick = BtnClick;

        UILabel tipLable = transform.Find("back/guide/guide_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(tipLable, 2, Color.black, "FZHTJW");

        //scrollview
        m_uiScrv = transform.Find("items/ScrollView").GetComponent<UIScrollView>();
        m_uiScrv.movement = UIScrollView.Movement.Vertical;
        // Start position that InitUI returns the scroll view to.
        m_ScrvPosition = m_uiScrv.transform.localPosition;

        //item
        m_ItemObj = transform.Find("items/ScrollView/item").gameObject;
        // Row step measured from the template to the pos2 marker; every row sits at the template
        // position + index * m_OffsetY.
        m_OffsetY = transform.Find("items/ScrollView/pos2").localPosition.y - m_ItemObj.transform.localPosition.y;
        // Horizontal step between equipment slots inside a row.
        m_EquipOffsetX = new Vector3(transform.Find("items/ScrollView/item/pos3").localPosition.x - transform.Find("items/ScrollView/item/zhuangbei").localPosition.x, 0, 0);
        // The template stays hidden; visible rows are its clones.
        m_ItemObj.SetActive(false);

        //Dialog
        m_DialogObj = transform.Find("dialog").gameObject;
        transform.Find("dialog/talk_bg").GetComponent<UISprite>().pivot = UIWidget.Pivot.BottomLeft;
        SetUILabel2(transform.Find("dialog/talk_lbl").GetComponent<UILabel>());
        m_DialogObj.SetActive(false);

        //dialog所有text
        m_AllDialogDes = ResWrapper.GetFoodDialogDesByType(10);

        // The town character root is switched on first because GameObject.Find only returns active
        // objects; the NPC is then copied so this screen owns the copy and destroys it in
        // OnDestroy.
        Town_Manager.SceneCtrl.GetCharacter().SetActive(true);
        GameObject tempNpc = GameObject.Find("Character/NPCRoot/NPC_Dorin");
        m_NpcObj = Instantiate(tempNpc);
        m_NpcObj.transform.position = tempNpc.transform.position;
        m_NpcObj.transform.localScale = tempNpc.transform.localScale;
        CapsuleCollider cc = m_NpcObj.GetComponent<CapsuleCollider>();
        // The copy's collider is what ModClick's raycast has to hit.
        cc.height = 2.5f;

        List<UISprite> triangleSprites = new List<UISprite>();
        for (int i = 0; i < 4; i++)
        {
            triangleSprites.Add(transform.Find("triangle" + i).GetComponent<UISprite>());
        }
        triangleSprites[0].transform.localPosition -= new Vector3(1f, 1f, 0);
        triangleSprites[1].transform.localPosition -= new Vector3(1f, 1f, 0);
        triangleSprites[2].transform.localPosition -= new Vector3(1f, 0, 0);
        triangleSprites[3].transform.localPosition -= new Vector3(1f, 0, 0);
        triangleSprites.Add(transform.Find("circle").GetComponent<UISprite>());
        NGuiHelper.ChangeUIBackground(triangleSprites);

        GameObject baitiao = transform.Find("items/ScrollView/baitiao").gameObject;
        // Strip placed 47 units above the first row; InitItemsData places the guard copy the same
        // distance below the last row, so the two frame the list's content.
        createObj(baitiao, m_ItemObj.transform.localPosition + new Vector3(0, 47, 0));
        m_ScrvGuardObj = createObj(baitiao, baitiao.transform.localPosition);
        // Both limits come from placing a throwaway clone, since Update compares world Y, not
        // local Y.
        m_MinPositionY = GetObjPosY(-1);
        m_MaxPositionY = GetObjPosY(m_SceenRowCount + 1);
    }

    /// <summary>
    /// Clones obj under the same parent, at unit scale and the given local position; unlike row
    /// clones, it gets no click handler.
    /// </summary>
    private GameObject createObj(GameObject obj, Vector3 pos)
    {
        GameObject newObj = Instantiate(obj);
        newObj.transform.parent = obj.transform.parent;
        newObj.transform.localScale = new Vector3(1f, 1f, 1f);
        newObj.transform.localPosition = pos;
        return newObj;
    }

    /// <summary>
    /// 算第index个item位置的世界坐标Y
    /// </summary>
    private float GetObjPosY(int index)
    {
        // A temporary template clone lets Unity convert the row's local position to world space
        // under the current transforms; the clone is destroyed right after reading.
        GameObject newObj = Instantiate(m_ItemObj);
        newObj.transform.parent = m_ItemObj.transform.parent;
        newObj.transform.localScale = new Vector3(1f, 1f, 1f);
        newObj.transform.localPosition = m_ItemObj.transform.localPosition + index * new Vector3(0, m_OffsetY, 0);
        float ret = newObj.transform.position.y;
        Destroy(newObj);
        return ret;
    }

    /// <summary>
    /// Dialog label keeps a bottom-left pivot and grows in height, so longer lines extend the
    /// bubble upward instead of being cut.
    /// </summary>
    private void SetUILabel2(UILabel uiLabel)
    {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
        uiLabel.pivot = UIWidget.Pivot.BottomLeft;
        uiLabel.alignment = NGUIText.Alignment.Left;
    }

    /// <summary>
    /// 开始,相机挪动时会隐藏 UI, 挪动完成后界面开始显示
    /// </summary>
    void Start()
    {
        // Scroll panel drawn one depth above this screen's panel so the rows render over it.
        m_uiScrv.gameObject.GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth + 1;
        UIManager.SetDepth(m_DialogObj);

        //dialog
        m_DialogIndex = DIALOG_HERO;
        // Opening line shown before any NPC touch; its object is kept so ModClick can destroy it
        // later.
        m_CurDialogObj = NGuiHelper.SetVerticalDialog(m_AllDialogDes[m_DialogIndex], m_DialogObj, "talk_lbl", "talk_bg");

        // Unsubscribed in OnDestroy, so the static event stops calling this component once it is
        // gone.
        EasyTouch.On_TouchUp += OnTouchUp;

        //相机挪动时隐藏UI
        if (m_IsHideUI)
        {
            // Hidden until the camera move in MoveCam finishes and SetUI reactivates it;
            // m_IsHideUI is false after SaveData or InitUI(false).
            this.gameObject.SetActive(false);
        }
        Town_Manager.SceneCtrl.ShowScene(true);
    }

    private string RandomDialogDes()
    {
        while (true)
        {
            // Draws random indices until one differs from the current line, so a touch never
            // repeats the line on show.
            int num = UnityEngine.Random.Range(0, m_AllDialogDes.Count);
            if (num != m_DialogIndex)
            {
                m_DialogIndex = num;
                break;
            }
        }
        return m_AllDialogDes[m_DialogIndex];
    }

    private void returnBack()
    {
        UIManager.ReturnLastUI(this, null, true);
    }

    /// <summary>
    /// 刷新滚动视图中item的数据
    /// </summary>
    private void Update()
    {
        // Registered every frame, so the escape key returns to the previous screen while this one
        // is active.
        UIManager.SetEscapeCallback<UI_Equipment>(() =>
        {
            returnBack();
        });

        // Recycling runs only when there are more items than pooled objects; otherwise every item
        // has its own object.
        if (m_Items != null && m_Items.Count > (m_SceenRowCount + 2) * m_ColItemCount)
        {
            // Skips frames in which the pool is not yet fully built.
            if (m_SortItemObjs.Count < (m_SceenRowCount + 2) * m_ColItemCount) { return; }

            // frontObjs is the first row of the display order and backObjs is the last.
            List<GameObject> frontObjs = new List<GameObject>();
            for (int i = 0; i < m_ColItemCount; i++)
            {
                frontObjs.Add(m_SortItemObjs[i]);
            }
            List<GameObject> backObjs = new List<GameObject>();
            for (int i = (m_SceenRowCount + 1) * m_ColItemCount; i < (m_SceenRowCount + 2) * m_ColItemCount; i++)
            {
                backObjs.Add(m_SortItemObjs[i]);
            }

            GameObject frontObj = frontObjs[0];
            GameObject backObj = backObjs[0];
            int idx = 0;
            // First row has passed row -1, so it moves to just past the last row and loads the
            // next data.
            if (frontObj.transform.position.y > m_MinPositionY)
            {
                // Data index for the row after the current last one, read back from local y with
                // the fixed constant as row 0 and m_OffsetY as the step. With m_OffsetY = -100 and
                // the back row at 182 - 500, (182 - 600 - 182) / -100 = 6, so the moved row shows
                // item 6.
                idx = Mathf.RoundToInt((backObj.transform.localPosition.y + m_OffsetY - 182) / (m_OffsetY)) * m_ColItemCount;
                // Past the end of the data: the row stays where it is.
                if (idx > m_Items.Count - 1)
                {
                    return;
                }
                for (int i = 0; i < frontObjs.Count; i++)
                {
                    frontObjs[i].transform.localPosition = backObjs[i].transform.localPosition + new Vector3(0, m_OffsetY, 0);
                    // When a row has several columns, slots past the last item are hidden.
                    if (idx + i > m_Items.Count - 1)
                    {
                        frontObjs[i].SetActive(false);
                    }
                    else
                    {
                        frontObjs[i].SetActive(true);
                        if (frontObjs[i].transform.Find("xingxi_bg/tipPoint") != null)
                        {
                            // A tipPoint child left from the row's earlier content is removed
                            // before the refill.
                            Destroy(frontObjs[i].transform.Find("xingxi_bg/tipPoint").gameObject);
                        }
                        updateItemInfo(frontObjs[i], idx + i);
                    }
                }

                // Rotates the display order so index 0 is again the first row.
                m_SortItemObjs.RemoveRange(0, m_ColItemCount);
                m_SortItemObjs.AddRange(frontObjs);
                // Pool object k only ever shows rows k, k + 6, and so on. After the first row
                // moves to row idx, the new first row is idx - 5, whose pool index is (idx + 1) %
                // 6 with one column.
                m_FrontItemIndex = (idx + m_ColItemCount) % ((m_SceenRowCount + 2) * m_ColItemCount);
                m_FrontItemPos = m_SortItemObjs[0].transform.localPosition;
            }
            // Mirror case: the last row has passed row m_SceenRowCount + 1, so it moves to just
            // before the first row.
            if (backObj.transform.position.y < m_MaxPositionY)
            {
                // Row before the current first; idx below 0 means the top of the list is already
                // shown.
                idx = Mathf.RoundToInt((frontObj.transform.localPosition.y - m_OffsetY - 182) / (m_OffsetY)) * m_ColItemCount;
                if (idx < 0)
                {
                    return;
                }
                for (int i = 0; i < backObjs.Count; i++)
                {
                    backObjs[i].transform.localPosition = frontObjs[i].transform.localPosition - new Vector3(0, m_OffsetY, 0);
                    backObjs[i].SetActive(true);
                    if (frontObjs[i].transform.Find("xingxi_bg/tipPoint") != null)
                    {
                        Destroy(frontObjs[i].transform.Find("xingxi_bg/tipPoint").gameObject);
                    }
                    updateItemInfo(backObjs[i], idx + i);
                }

                // Drops the last row from the order and puts the moved rows first.
                m_SortItemObjs.RemoveRange((m_SceenRowCount + 1) * m_ColItemCount, m_ColItemCount);
                m_SortItemObjs.InsertRange(0, backObjs);
                // The moved row sits at row idx, so its pool index is idx modulo the pool size.
                m_FrontItemIndex = idx % ((m_SceenRowCount + 2) * m_ColItemCount);
                m_FrontItemPos = m_SortItemObjs[0].transform.localPosition;
            }
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="isCameraMove">是否是过场</param>
    public void InitUI(bool isCameraMove = true)
    {
        // When true, the screen stays hidden during the camera glide; when false, the camera snaps
        // into place.
        m_IsHideUI = isCameraMove;
        init();
        // Scroll starts at the top: the clip offset is zeroed and the position recorded in Awake
        // is restored.
        m_uiScrv.gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
        m_uiScrv.gameObject.transform.localPosition = m_ScrvPosition;
    }

    /// <summary>
    /// 恢复之前保存的滚动位置
    /// </summary>
    public void SaveData()
    {
        // Used when coming back to the screen: no camera glide, and the scroll state saved
        // statically in OnDestroy is reapplied.
        m_IsHideUI = false;
        init();
        m_uiScrv.gameObject.GetComponent<UIPanel>().clipOffset = m_ScrvOffset;
        m_uiScrv.gameObject.transform.localPosition = m_ScrvPos;

        // Reorders m_SortItemObjs to start at the saved first pool index and wrap around; a saved
        // index of 2 gives the order 2, 3, 4, 5, 0, 1.
        if (m_Items.Count > (m_SceenRowCount + 2) * m_ColItemCount)
        {
            m_SortItemObjs.Clear();
            for (int i = m_FrontItemIndex; i < (m_SceenRowCount + 2) * m_ColItemCount; i++)
            {
                m_SortItemObjs.Add(m_ItemObjs[i]);
            }
            for (int i = 0; i < m_FrontItemIndex; i++)
            {
                m_SortItemObjs.Add(m_ItemObjs[i]);
            }
        }
    }
    /// <summary>
    /// 得到列表数据
    /// </summary>
    private void InitItemsData(int index)
    {
        // Index 0 lists all heroes; 1-3 keep only heroes whose class is index - 1.
        if (index == 0)
        {
            m_Items = HeroWrapper.GetHeroInfoList(true);
            for (int i = 0; i < m_Items.Count; i++)
            {
                // Hero ids 19000-20000 are dropped in both branches; after Remove, i-- makes the
                // loop recheck the element that slid into slot i.
                if ((m_Items[i].m_NTM_Hero.id >= 19000) &&
                    (m_Items[i].m_NTM_Hero.id <= 20000))
                {
                    m_Items.Remove(m_Items[i]);
                    i--;
                }
            }
            m_Items.Sort(sortedFunc);

            NTM_Hero player = HeroWrapper.Player;
            tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(player.id);
            // The player is inserted unsorted at the top of the full list.
            m_Items.Insert(0, new HeroInfo(heroInfo, 0, 0, player, 1, 0f));

        }
        else
        {
            m_Items = HeroWrapper.GetHeroInfoList(true);
            for (int i = 0; i < m_Items.Count; i++)
            {
                //去掉特殊英雄
                if (((m_Items[i].m_NTM_Hero.id >= 19000) &&
                    (m_Items[i].m_NTM_Hero.id <= 20000)) ||

                    //职业筛选
                    (HeroWrapper.FindHeroInfo(m_Items[i].m_NTM_Hero.id).Class != index - 1))

                {
                    m_Items.Remove(m_Items[i]);
                    i--;
                }
            }
            m_Items.Sort(sortedFunc);
            // The player also heads the list for the third class button.
            if (index == 3)
            {
                NTM_Hero player = HeroWrapper.Player;
                tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(player.id);
                m_Items.Insert(0, new HeroInfo(heroInfo, 0, 0, player, 1, 0f));
            }
        }
        // The old pool is destroyed before a new one is built for the new data.
        for (int i = 0; i < m_ItemObjs.Count; i++)
        {
            Destroy(m_ItemObjs[i]);
        }
        m_ItemObjs.Clear();
        m_SortItemObjs.Clear();

        // Rows are rounded up; for example, 7 items in 2 columns make 4 rows.
        int itemRowsNum = Mathf.CeilToInt((float)m_Items.Count / m_ColItemCount);

        //当物体小于 可显示Rows + 3 时
        if (itemRowsNum < m_SceenRowCount + 3)
        {
            // Short lists get one object per item; longer ones get only the pool of
            // (m_SceenRowCount + 2) * m_ColItemCount objects, which Update recycles.
            for (int i = 0; i < m_Items.Count; i++)
            {
                CloneItemObj(i);
            }
        }
        else
        {
            for (int i = 0; i < (m_SceenRowCount + 2) * m_ColItemCount; i++)
            {
                CloneItemObj(i);
            }
        }
        // Guard goes 47 units past the last row's position so the scroll view's content covers the
        // whole list although only pooled rows exist; with 10 rows it sits at template + 9 *
        // m_OffsetY - 47.
        m_ScrvGuardObj.transform.localPosition = m_ItemObj.transform.localPosition + (itemRowsNum - 1) * new Vector3(0, m_OffsetY, 0) - new Vector3(0, 47, 0);
        // Recalculates the scroll view against the new content and returns it to its start.
        m_uiScrv.ResetPosition();
    }

    private void init()
    {
        // Builds the list for the selected filter, then loads the 3D camera asynchronously.
        InitItemsData(m_btnindex);
        CreateCamera(m_IsHideUI);
    }

    /// <summary>
    /// show item
    /// </summary>
    /// <param name="index">第几个item</param>
    private void CloneItemObj(int index)
    {
        // Puts the clone on row index and adds it to m_ItemObjs, the fixed pool order, and to
        // m_SortItemObjs, the display order.
        GameObject newItemObj = Instantiate(m_ItemObj);
        newItemObj.transform.parent = m_ItemObj.transform.parent;
        newItemObj.transform.localScale = new Vector3(1f, 1f, 1f);
        newItemObj.transform.localPosition = m_ItemObj.transform.localPosition + index * new Vector3(0, m_OffsetY, 0);
        newItemObj.SetActive(true);

        UIEventListener.Get(newItemObj).onClick = BtnClick;

        m_ItemObjs.Add(newItemObj);
        m_SortItemObjs.Add(newItemObj);

        updateItemInfo(newItemObj, index);
    }

    public void RefreshHeroEquip(int heroID)
    {
        GameObject btn = null;
        // Rows are named after their hero's id in updateItemInfo, so the displayed row is found by
        // name; a hero whose row is not in the pool right now is not refreshed.
        for (int i = 0; i < m_SortItemObjs.Count; i++)
        {
            if (m_SortItemObjs[i].name.Equals(heroID.ToString()))
            {
                btn = m_SortItemObjs[i];
            }
        }

        if (btn != null)
        {
            for (int i = 0; i < m_Items.Count; i++)
            {
                if (m_Items[i].m_NTM_Hero.id == heroID)
                {
                    // Finds the hero's data index to refill that row.
                    updateItemInfo(btn, i);
                }
            }
        }
    }

    /// <summary>
    /// 装备星星
    /// </summary>
    private void setStar(GameObject stargroup, int starnum)
    {
        // Clones the hidden star_pic starnum times, stepped by the star_pos to star_pic distance;
        // a starnum of zero or less shows no stars.
        GameObject stardemo = stargroup.transform.Find("star_pic").gameObject;
        stardemo.SetActive(false);
        Vector3 starOffset = new Vector3(stargroup.transform.Find("star_pos").localPosition.x - stargroup.transform.Find("star_pic").localPosition.x, 0, 0);
        for (int i = 0; i < starnum; i++)
        {
            GameObject equipStar = null;
            equipStar = Instantiate(stardemo);
            equipStar.transform.parent = stardemo.transform.parent;
            equipStar.transform.localScale = new Vector3(1f, 1f, 1f);
            equipStar.transform.localPosition = stardemo.transform.localPosition + i * starOffset;
            equipStar.name = "star_" + i;
            equipStar.SetActive(true);
        }
    }

    /// <summary>
    /// 英雄星星
    /// </summary>
    /// <param name="stargroup"></param>
    /// <param name="starnum"></param>
    private void setHeroStar(GameObject stargroup, int starnum)
    {
        // Always lays out seven stars: the first starnum use star_pic and the rest the empty
        // star_bg_pic, so a starnum of 3 gives three filled and four empty.
        GameObject stardemo = stargroup.transform.Find("star_pic").gameObject;
        GameObject nullstardemo = stargroup.transform.Find("star_bg_pic").gameObject;
        stardemo.SetActive(false);
        nullstardemo.SetActive(false);
        Vector3 starOffset = new Vector3(stargroup.transform.Find("star_pos").localPosition.x - stargroup.transform.Find("star_pic").localPosition.x, 0, 0);

        for (int i = 0; i < 7; i++)
        {
            GameObject star = null;
            if (i < starnum)
            {
                star = Instantiate(stardemo);
            }
            else
            {
                star = Instantiate(nullstardemo);
            }
            star.transform.parent = stardemo.transform.parent;
            star.transform.localScale = new Vector3(1f, 1f, 1f);
            star.transform.localPosition = stardemo.transform.localPosition + i * starOffset;
            star.name = "star_" + i;
            star.SetActive(true);
        }
    }



    /// <summary>
    /// update item info
    /// </summary>
    /// <param name="index">item index</param>
    private void updateItemInfo(GameObject item, int index)
    {
        //goods 
        NTM_Hero hero = m_Items[index].m_NTM_Hero;
        tbl_HeroInfo tbl_Hero = m_Items[index].m_Tbl_Hero;
        // The row is named with the hero id; RefreshHeroEquip finds rows by this name.
        item.name = hero.id.ToString();

        UISprite uiIcon = item.transform.Find("icon").GetComponent<UISprite>();
        UISprite uiClassIcon = item.transform.Find("class_icon").GetComponent<UISprite>();
        UISprite uiFrame = item.transform.Find("frame").GetComponent<UISprite>();

        UILabel uiName = item.transform.Find("name").GetComponent<UILabel>();
        SetUILabel(uiName);
        UILabel uiLevel = item.transform.Find("lv").GetComponent<UILabel>();
        SetUILabel(uiLevel);

        NGuiHelper.ChangeIconByID(uiIcon, hero.id);
        NGuiHelper.ChangeIconByClass(uiClassIcon, tbl_Hero.Class);
        NGuiHelper.ChangeHeroSmallFrameByRare(uiFrame, hero.Rare);

        uiName.text = ResWrapper.GetName(hero.id);
        NGuiHelper.SetItemRareWithOutline(uiName, hero.Rare, true);
        uiLevel.text = "Lv." + hero.level;
        // Recycled rows still hold their old equipment clones, so equip_0 to equip_6 are destroyed
        // before new ones are made.
        for (int i = 0; i < 7; i++)
        {
            if (item.transform.Find("equip_" + i) != null)
            {
                Destroy(item.transform.Find("equip_" + i).gameObject);
            }
        }
        GameObject equipdemo = item.transform.Find("zhuangbei").gameObject;
        equipdemo.SetActive(false);

        int[] equids = hero.Equipids;
        int e_num = 0;
        List<int> eids = new List<int>();
        // Only the first six equipment ids are used, sorted with the power-up screen's order.
        for (int i = 0; i < 6; i++)
        {
            eids.Add(equids[i]);
        }
        eids.Sort(UI_EquipPowerUp.sortequip);
        for (int i = 0; i < eids.Count; i++)
        {
            // Zero ids are skipped; because clones are placed at i * m_EquipOffsetX, a skipped id
            // leaves an empty gap at its slot.
            if (eids[i] == 0) { continue; }
            NTM_Equipment equip = EquipWrapper.GetPlayerEquipByIndex(eids[i]);
            GameObject equidobj = Instantiate(equipdemo);
            equidobj.transform.parent = equipdemo.transform.parent;
            equidobj.transform.localScale = new Vector3(1f, 1f, 1f);
            equidobj.transform.localPosition = equipdemo.transform.localPosition + i * m_EquipOffsetX;
            equidobj.SetActive(true);
            equidobj.name = "equip_" + i;
            e_num++;
            // Each equipment clone gets its own stars inside its star2 group.
            setStar(equidobj.transform.Find("star2").gameObject, equip.Star);
            UISprite equiddobjIcon = equidobj.transform.Find("equip/sd/e_icon").GetComponent<UISprite>();
            UISprite equiddobjFrame = equidobj.transform.Find("equip/sd/e_frame").GetComponent<UISprite>();
            NGuiHelper.ChangeIconByID(equiddobjIcon, equip.id);
            NGuiHelper.ChangeSmallFrameByID(equiddobjFrame, equip.id);
            equidobj.transform.Find("equip/lv").GetComponent<UILabel>().text = "Lv." + equip.level.ToString();
        }
    }

    private void SetUILabel(UILabel uiLabel)
    {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
    }

    private int m_btnindex = 0;
    private GameObject[] m_Btns;
    private void ModClick(Gesture act)
    {
        // Touches before the camera has loaded are ignored.
        if (m_3DCamera == null)
        {
            return;
        }

        // Casts a ray from the 3D camera through the touch point.
        Ray ray = m_3DCamera.GetComponent<Camera>().ScreenPointToRay(act.position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            // Instantiate gives the copy a (Clone) suffix, so only the copy matches, not the
            // town's NPC. The line changes only when no power-up, backpack or recast screen is
            // open.
            if (hit.transform.name.Equals(m_NpcObj.name) &&
                !UIManager.UIExist<UI_EquipPowerUp>() &&
                !UIManager.UIExist<UI_BackpackList>() &&
                !UIManager.UIExist<UI_Recast>())
            {
                // The old bubble is destroyed first, so only one is ever on screen.
                if (m_CurDialogObj != null)
                {
                    Destroy(m_CurDialogObj);
                    m_CurDialogObj = null;
                }
                m_CurDialogObj = NGuiHelper.SetVerticalDialog(RandomDialogDes(), m_DialogObj, "talk_lbl", "talk_bg");
                UIManager.SetDepth(m_CurDialogObj);
            }
        }
    }
    private void OnTouchUp(Gesture act)
    {
        ModClick(act);
    }

    /// <summary>
    /// Shared click handler for the back button, the guide button and every pooled row; it tells
    /// them apart by object.
    /// </summary>
    private void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            returnBack();
            return;
        }
        if (obj == m_BtnGuide)
        {
            // Guide resources are loaded first; the popup is built in the callback.
            StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName(), delegate
            {
                UI_GameIntroduction gameIntroduction = UIManager.GetGameIntroduction();
                gameIntroduction.InitData("UI_EquipPowerUp");
                NGuiHelper.NGuiPopup(gameIntroduction.gameObject);
            }));
            return;
        }
        for (int i = 0; i < m_ItemObjs.Count; i++)
        {
            if (obj == m_ItemObjs[i])
            {
                // Data index read back from the row's local y with the same formula as Update,
                // since a pooled row shows different items over time.
                int index = Mathf.RoundToInt((obj.transform.localPosition.y - 182) / (m_OffsetY)) * m_ColItemCount;
                HeroInfo item = m_Items[index];

                StartCoroutine(UICommon.LoadUIRes(UI_EquipPowerUp.GetResName(), delegate
                {
                    UI_EquipPowerUp equipPowerUp = UIManager.GetEquipPowerUP();
                    equipPowerUp.initData(m_Items[index].m_NTM_Hero.Equipids[1]);
                    NGuiHelper.NGuiPopup(equipPowerUp.transform.Find("info").gameObject);
                }));
                return;
            }
        }
    }


    /// <summary>
    /// Order: higher m_IsInSprite first, then Identity 0 before non-zero, lower m_IsLineUp first,
    /// then higher m_Combat, higher level and higher table ID; returns 0 only when all of these are
    /// equal.
    /// </summary>
    private static int sortedFunc(HeroInfo item1, HeroInfo item2)
    {
        if (item1.m_IsInSprite < item2.m_IsInSprite)
            return 1;
        if (item1.m_IsInSprite > item2.m_IsInSprite)
            return -1;

        if ((item1.m_Tbl_Hero.Identity != 0) && (item2.m_Tbl_Hero.Identity == 0))
            return 1;
        if ((item1.m_Tbl_Hero.Identity == 0) && (item2.m_Tbl_Hero.Identity != 0))
            return -1;

        if (item1.m_IsLineUp > item2.m_IsLineUp)
            return 1;
        if (item1.m_IsLineUp < item2.m_IsLineUp)
            return -1;

        if (item1.m_Combat < item2.m_Combat)
            return 1;
        if (item1.m_Combat > item2.m_Combat)
            return -1;

        if (item1.m_NTM_Hero.level < item2.m_NTM_Hero.level)
            return 1;
        if (item1.m_NTM_Hero.level > item2.m_NTM_Hero.level)
            return -1;

        if (item1.m_Tbl_Hero.ID < item2.m_Tbl_Hero.ID)
            return 1;
        if (item1.m_Tbl_Hero.ID > item2.m_Tbl_Hero.ID)
            return -1;

        return 0;
    }





    private void CreateCamera(bool isCameraMove)
    {
        List<string> cameraRes = new List<string>();
        cameraRes.Add("Prefabs/Cutscenes/ComboSkill/ComboSkillCamera");
        // Runs on UIManager's coroutine host, which keeps running while this object is inactive;
        // any earlier camera is destroyed when the load completes.
        UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(cameraRes, delegate
        {
            if (m_3DCamera != null)
            {
                Destroy(m_3DCamera);
            }
            m_3DCamera = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/ComboSkill/ComboSkillCamera", null);

            Vector3 pos = m_3DCamera.transform.localPosition;
            Quaternion rot = m_3DCamera.transform.localRotation;
            // Target pose is built from the NPC: the camera goes 5.7 units (1.5 * 3.8) above it,
            // with its rotation offset by 3 and 10 degrees.
            m_3DCamera.transform.position = m_NpcObj.transform.position + new Vector3(0, 1.5f, 0) * 3.8f;
            m_3DCamera.transform.rotation = Quaternion.Euler(m_NpcObj.transform.rotation.eulerAngles + new Vector3(3, 10, 0));

            Vector3 temp = m_3DCamera.transform.eulerAngles;
            // m_Pos is the world point at viewport (0.2, 0.6), 30 units in front of that pose;
            // m_Rot is that pose turned 180 degrees about Y.
            m_Pos = m_3DCamera.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.2f, 0.6f, 30));
            m_Rot = Quaternion.Euler(new Vector3(temp.x, temp.y - 180, temp.z));
            //相机挪动
            if (isCameraMove)
            {
                // Prefab pose is restored; MoveCam then starts the camera from the town camera.
                m_3DCamera.transform.localPosition = pos;
                m_3DCamera.transform.localRotation = rot;
                MoveCam();
            }
            else//本身存在移动过程
            {
                // No move: the camera snaps to the target and the town character is hidden, as the
                // move's callback would do.
                m_3DCamera.GetComponent<Camera>().fieldOfView = m_Fov;
                m_3DCamera.transform.localPosition = m_Pos;
                m_3DCamera.transform.localRotation = m_Rot;
                Town_Manager.SceneCtrl.GetCharacter().SetActive(false);
            }
        }));
    }

    private void MoveCam()
    {
        GameObject mainCamera = Town_Manager.SceneCtrl.GetMainCamera();
        m_3DCamera.transform.position = mainCamera.transform.position;
        m_3DCamera.transform.rotation = mainCamera.transform.rotation;
        m_3DCamera.GetComponent<Camera>().fieldOfView = mainCamera.GetComponent<Camera>().fieldOfView;
        Town_Manager.SceneCtrl.GetPlayerNames().SetActive(false);
        mainCamera.SetActive(false);

        float speed = 100.0f;
        // Duration grows with the square root of the distance: 36 units at speed 100 gives
        // sqrt(0.36) = 0.6 s. The move, field of view and rotation all use it, so they end
        // together.
        float ct = Mathf.Sqrt(Vector3.Distance(m_3DCamera.transform.localPosition, m_Pos) / speed);

        // The three actions run side by side; only the move carries the callback that hides the
        // town character and shows this UI.
        iAction.AddAction(m_3DCamera, new ActionSequence(
            new ActionAcceleratedMoveTo(ct, m_Pos),
            new ActionCallback(delegate
            {
                Town_Manager.SceneCtrl.GetCharacter().SetActive(false);
                UIManager.GetCoroutineHost().StartCoroutine(SetUI());
            })
        ));

        iAction.AddAction(m_3DCamera, new ActionSequence(
            new ActionCameraFov(ct, m_Fov)
        ));

        iAction.AddAction(m_3DCamera, new ActionSequence(
            new ActionRotateTo(ct, m_Rot)
        ));

    }

    private IEnumerator SetUI()
    {
        // Shows the screen half a second after the camera arrives; this also runs on the host,
        // because this object is inactive.
        yield return new WaitForSeconds(0.5f);
        this.gameObject.SetActive(true);
    }

    void OnDestroy()
    {
        // Scroll state is stored in static fields so a later instance's SaveData can restore it.
        m_ScrvPos = m_uiScrv.transform.localPosition;
        m_ScrvOffset = m_uiScrv.GetComponent<UIPanel>().clipOffset;
        if (m_3DCamera != null)
        {
            Destroy(m_3DCamera);
        }
        if (m_NpcObj != null)
        {
            Destroy(m_NpcObj);
        }
        EasyTouch.On_TouchUp -= OnTouchUp;
        // Removes this screen from UIManager's registry and releases the assets named by
        // GetResName.
        UIManager.RemoveDict<UI_Equipment>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    /// <summary>
    /// Static helper that opens the same guide popup as the guide button, but without loading its
    /// resources first.
    /// </summary>
    static void showIntroduction()
    {
        UI_GameIntroduction gameIntroduction = UIManager.GetGameIntroduction();
        gameIntroduction.InitData("UI_EquipPowerUp");
        NGuiHelper.NGuiPopup(gameIntroduction.gameObject);
    }
}
