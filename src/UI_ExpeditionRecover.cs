/*
 * Shows the player's heroes and cannons as a scrolling two-column list of health cards, and lets
 * the player spend an item to bring one back to full health. CreateUI takes a snapshot of each
 * unit's health, rage, level and combat power and loads the prefab. Once the popup opens it calls
 * initData, which sorts the snapshot and shows the all-classes tab. Five class tabs filter the
 * sorted list into m_ShowDataList, and a pool of at most twelve cards cloned from a hidden
 * template shows it. Each frame, cards that scroll past a threshold jump six rows and take the
 * next or previous data index. Clicking a card sends a recover request; on success the item counts
 * and the card are updated.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_ExpeditionRecover : MonoBehaviour
{
    /// <summary>
    /// Hidden card template. Clones take its parent, and its local position is the origin of the
    /// card grid.
    /// </summary>
    private GameObject m_ItemObj = null;
    private GameObject m_ScrollView = null;
    /// <summary>
    /// Column and row offsets of the card grid, read in Awake as the distances from the template to
    /// the pos1 and pos2 markers.
    /// </summary>
    private float m_DeltaX = 0;
    private float m_DeltaY = 0;
    private int m_CurType = 0;
    /// <summary>
    /// Starting local position of the scroll view. It is restored on every tab change so that card
    /// positions and recycle thresholds line up again.
    /// </summary>
    private Vector3 m_ScrollViewPos = Vector3.zero;
    /// <summary>
    /// Range of data indices currently bound to pooled cards. Recycling moves both ends by one
    /// together, so the width of the window never changes.
    /// </summary>
    private int m_MinIndex = 0;
    private int m_MaxIndex = 0;
    /// <summary>
    /// Recycle thresholds in the scroll view's parent space. A card past ScreenY1, two row steps
    /// before the first row, is moved to the end. A card past ScreenY2, five row steps after it, is
    /// moved to the start.
    /// </summary>
    private float m_ScreenY1 = 0;
    private float m_ScreenY2 = 0;
     

    /// <summary>
    /// Tab objects in creation order. Each is named by its type number.
    /// </summary>
    private List<GameObject> m_TypeObjList = new List<GameObject>();
    /// <summary>
    /// Pool of card clones, capped at twelve, which is six rows of two.
    /// </summary>
    private List<GameObject> m_ItemObjList = new List<GameObject>();

    /// <summary>
    /// Full sorted snapshot. m_ShowDataList is the subset for the current tab, and each card's name
    /// is an index into it.
    /// </summary>
    private List<UIObjData> m_DataList = new List<UIObjData>();
    private List<UIObjData> m_ShowDataList = new List<UIObjData>();

    /// <summary>
    /// Sorts by ascending Hp so the most damaged units come first, and breaks ties by descending
    /// FightP. For example, Hp 0.3 sorts before Hp 0.8, and two units at Hp 1 with power 500 and
    /// 900 put 900 first.
    /// </summary>
    private static int sortData(UIObjData a, UIObjData b)
    {
        if (a.Hp > b.Hp)
        {
            return 1;
        }
        else if (a.Hp == b.Hp)
        {
            if (a.FightP < b.FightP)
            {
                return 1;
            }
            else if (a.FightP == b.FightP)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// The same resource list is used to load the prefab and to release it in OnDestroy.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string> { "Expedition/UI_ExpeditionRecover" };
    }

    public static void CreateUI()
    {



        List<UIObjData> objDataList = new List<UIObjData>();

        // Heroes and cannons go into one list, heroes first, before initData sorts them.
        List<NTM_Hero> LineUpHeros = new List<NTM_Hero>(PlayerData.Heros);
        LineUpHeros.AddRange(PlayerData.Cannons);
        for (int i = 0; i < LineUpHeros.Count; ++i)
        {
            tbl_HeroInfo baseInfo = GameData.FindCharacterInfo(LineUpHeros[i].id);
            string name = string.Empty;
            // The unit whose index is 1 shows the player's nickname instead of its table name.
            if(LineUpHeros[i].index  == 1)
            {
                name = PlayerData.NickName;
            }
            else
            {
                name = baseInfo.Name;
            }
            // HP and SP are divided by 100 into fractions. For example, HP 40 gives 0.4, which
            // later sets the bar width and the full-health test Hp >= 1.
            objDataList.Add(UIObjData.CreateUIObjData(LineUpHeros[i].id, baseInfo.LookID, baseInfo.Class, LineUpHeros[i].HP / 100f, LineUpHeros[i].SP / 100f, LineUpHeros[i].level
                                                    , HeroWrapper.GetHeroCombatPower(HeroWrapper.GetHeroLineupInfo(LineUpHeros[i].id, false), PlayerData.Pets.ToArray(), UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic)
                                                    , LineUpHeros[i].Star, LineUpHeros[i].Rare,name));
        }


        // initData runs only after the prefab has loaded and the popup has opened, using the
        // snapshot built above.
        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), delegate 
        {
            UI_ExpeditionRecover ui = UIManager.GetExpeditionRecover();
            NGuiHelper.NGuiPopup(ui.gameObject, delegate()
            {
                ui.initData(objDataList, ItemWrapper.GetItemCount(UI_Expedition.RecoverItemID), ItemWrapper.GetItemCount(UI_Expedition.RepairItemID));
            });
        }));
    }

    void Awake()
    {
        UIManager.GrayShade(-1, gameObject, 0.7f);
        UICommon.ScreenAutoFit(gameObject);
        UIEventListener.Get(transform.Find("close").gameObject).onClick = delegate(GameObject _obj)
        {
            returnBack();
        };


        // The template tab is hidden. Five clones spaced by deltaY give tab 0 for all classes and
        // tabs 1 to 4 for class ids 0 to 3.
        GameObject obj = transform.Find("zhiyebutton/shengjiebutton").gameObject;
        obj.SetActive(false);

        float deltaY = transform.Find("zhiyebutton/shengjie_wenzhi").localPosition.y - transform.Find("zhiyebutton/shengjiebutton").localPosition.y;
        createType(obj, deltaY, 0);
        createType(obj, deltaY, 1);
        createType(obj, deltaY, 2);
        createType(obj, deltaY, 3);
        createType(obj, deltaY, 4);
 
        m_ScrollView = transform.Find("xingxi/ScrollView").gameObject;
        m_ScrollView.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
        // Saved before any scrolling so refreshIconByType can put the view back at its start.
        m_ScrollViewPos = new Vector3(m_ScrollView.transform.localPosition.x, m_ScrollView.transform.localPosition.y, m_ScrollView.transform.localPosition.z);
        m_ItemObj = transform.Find("xingxi/ScrollView/ixingxi").gameObject;
        m_ItemObj.SetActive(false);

        m_DeltaX = transform.Find("xingxi/ScrollView/pos1").transform.localPosition.x - transform.Find("xingxi/ScrollView/ixingxi").transform.localPosition.x;
        m_DeltaY = transform.Find("xingxi/ScrollView/pos2").transform.localPosition.y - transform.Find("xingxi/ScrollView/ixingxi").transform.localPosition.y;
        // For example, with template y 0, scroll view y 0 and a row step of -100, ScreenY1 is 200
        // and ScreenY2 is -500.
        m_ScreenY1 = m_ItemObj.transform.localPosition.y - 2 * m_DeltaY + m_ScrollView.transform.localPosition.y;
        m_ScreenY2 = m_ItemObj.transform.localPosition.y + 5 * m_DeltaY + m_ScrollView.transform.localPosition.y;
    }

    void createType(GameObject obj, float deltaY , int type)
    {
        GameObject typeObj = GameObject.Instantiate(obj);
        // The numeric name is parsed back into the type by refreshTypeBtn and typeBtnClick, so it
        // must stay an integer.
        typeObj.name = type.ToString() ;
        typeObj.transform.parent = obj.transform.parent;
        typeObj.transform.localScale = new Vector3(1, 1, 1);
        typeObj.transform.localPosition = obj.transform.localPosition + type * new Vector3(0, deltaY, 0);

        // If no class info is found, the tab keeps the template's text and icon.
        if(type > 0)
        {
            tbl_ClassIcon iconInfo = GameData.GetHeroClassInfo(type - 1);
            if (iconInfo != null)
            {
                typeObj.transform.Find("quanbui_wenzil").gameObject.SetActive(false);
                typeObj.transform.Find("gongjianxi_wenzil").GetComponent<UILabel>().text = iconInfo.Name;
                NGuiHelper.ChangeIconByClass(typeObj.transform.Find("zhiyetubiao").GetComponent<UISprite>(), iconInfo.Class);
            }
        }
        else
        {
            typeObj.transform.Find("zhiyetubiao").gameObject.SetActive(false);
            typeObj.transform.Find("gongjianxi_wenzil").gameObject.SetActive(false);
        }

        typeObj.SetActive(true);
        m_TypeObjList.Add(typeObj);
        // The click target is two levels below the tab root, which typeBtnClick depends on.
        UIEventListener.Get(typeObj.transform.Find("biaoqian2/biaoqian2").gameObject).onClick = typeBtnClick;
    }

    /// <summary>
    /// The selected tab shows biaoqian1, and the others show biaoqian2. That also hides the
    /// selected tab's click target, which sits under biaoqian2.
    /// </summary>
    void refreshTypeBtn(int type)
    {
        for (int i = 0; i < m_TypeObjList.Count; ++i)
        {
            if(int.Parse(m_TypeObjList[i].name) == type)
            {
                m_TypeObjList[i].transform.Find("biaoqian1").gameObject.SetActive(true);
                m_TypeObjList[i].transform.Find("biaoqian2").gameObject.SetActive(false);
            }
            else
            {
                m_TypeObjList[i].transform.Find("biaoqian1").gameObject.SetActive(false);
                m_TypeObjList[i].transform.Find("biaoqian2").gameObject.SetActive(true);
            }
        }
    }

    GameObject createItemIcon(GameObject obj)
    {
        GameObject itemObj = GameObject.Instantiate(obj);
        // Scale is reset after reparenting so the clone keeps its own size under the scroll view.
        itemObj.transform.parent = obj.transform.parent;
        itemObj.transform.localScale = new Vector3(1, 1, 1);
        itemObj.SetActive(true);
        return itemObj;
    }

    void typeBtnClick(GameObject obj)
    {
        // Walks from the clicked object up to the tab root, whose name is the type.
        refreshIconByType( int.Parse( obj.transform.parent.parent.name));
    }

    void refreshIconByType(int type)
    {
        m_ShowDataList.Clear();
        refreshTypeBtn(type);

        if(type == 0)
        {
            // Tab 0 replaces the list with a copy of every entry. Other tabs keep entries whose
            // Classtype equals type minus one.
            m_ShowDataList = new List<UIObjData>(m_DataList);
        }
        else
        {
            for(int i=0;i < m_DataList.Count;++i)
            {
                if(m_DataList[i].Classtype == type - 1)
                {
                    m_ShowDataList.Add(m_DataList[i]);
                }
            }
        }
        // The scroll view and clip offset go back to their start, because card positions below are
        // computed from the template as if nothing were scrolled.
        m_ScrollView.transform.localPosition = new Vector3(m_ScrollViewPos.x, m_ScrollViewPos.y, m_ScrollViewPos.z);
        m_ScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
        // Binds the first min(count, 12) entries in grid order and creates pool cards only when
        // needed.
        for (int i = 0; i < m_ShowDataList.Count && i < 12; ++i)
        {
            if(m_ItemObjList.Count <= i)
            {
                GameObject itemObj = createItemIcon(m_ItemObj);
                m_ItemObjList.Add(itemObj);
            }
            refreshIconObj(m_ItemObjList[i], m_ShowDataList[i], i);
            m_ItemObjList[i].SetActive(true);
        }
        // Pool cards beyond the filtered count are hidden but kept for later tabs.
        if(m_ShowDataList.Count < m_ItemObjList.Count)
        {
            for(int i=m_ShowDataList.Count;i<m_ItemObjList.Count;++i)
            {
                m_ItemObjList[i].SetActive(false);
            }
        }
        // The window restarts at data index 0 to match the freshly laid out cards.
        m_MinIndex = 0;
        m_MaxIndex = m_ItemObjList.Count - 1;
    }

    /// <summary>
    /// Runs every frame. Example with 20 entries and Min 0, Max 11: when card 0 scrolls past
    /// ScreenY1, the window becomes 1 to 12. Card 0 moves six rows on, into column 12 % 2 = 0, and
    /// shows entry 12.
    /// </summary>
    void updateIconObj()
    {
        for (int i = 0; i < m_ItemObjList.Count; ++i)
        {
            if(m_ItemObjList[i].transform.localPosition.y + m_ScrollView.transform.localPosition.y > m_ScreenY1)
            {
                // Past the last entry, cards stay where they are instead of wrapping.
                if(m_MaxIndex >= m_ShowDataList.Count - 1)
                {
                    continue;
                }
                ++m_MinIndex;
                ++m_MaxIndex;
                // A six-row jump moves a card from the first row of the twelve-card window to the
                // row just after its last.
                m_ItemObjList[i].transform.localPosition = new Vector3(m_ItemObj.transform.localPosition.x + m_MaxIndex % 2 * m_DeltaX
                                                                     , m_ItemObjList[i].transform.localPosition.y + 6 * m_DeltaY
                                                                     , m_ItemObjList[i].transform.localPosition.z);
                refreshIconInfo(m_ItemObjList[i], m_ShowDataList[m_MaxIndex], m_MaxIndex);
            }
            else if (m_ItemObjList[i].transform.localPosition.y + m_ScrollView.transform.localPosition.y < m_ScreenY2)
            {
                // At data index 0, cards scrolled past ScreenY2 stay in place.
                if(m_MinIndex < 1)
                {
                    continue;
                }
                --m_MinIndex;
                --m_MaxIndex;
                // Mirror of the forward case: the card moves six rows back and takes the column
                // and data of the new MinIndex.
                m_ItemObjList[i].transform.localPosition = new Vector3(m_ItemObj.transform.localPosition.x + m_MinIndex % 2 * m_DeltaX
                                                                     , m_ItemObjList[i].transform.localPosition.y - 6 * m_DeltaY
                                                                     , m_ItemObjList[i].transform.localPosition.z);
                refreshIconInfo(m_ItemObjList[i], m_ShowDataList[m_MinIndex], m_MinIndex);
            }
        }
    }

    void setRepairAndRecover(int repairNum, int recoverNum)
    {
        // The repair count goes to shu and the recover count to shuzi.
        transform.Find("youxiajiao/shu").GetComponent<UILabel>().text = repairNum.ToString();
        transform.Find("youxiajiao/shuzi").GetComponent<UILabel>().text = recoverNum.ToString();
    }

    /// <summary>
    /// Callers pass the recover count before the repair count, the reverse of setRepairAndRecover's
    /// order.
    /// </summary>
    void initData(List<UIObjData> dataList, int recoverNum, int repairNum)
    {
        m_DataList = new List<UIObjData>(dataList);
        m_DataList.Sort(sortData);

        setRepairAndRecover(repairNum, recoverNum);
        refreshIconByType(0);
    }

    void refreshIconInfo(GameObject obj, UIObjData dataList, int index)
    {
        // The card name holds its index into m_ShowDataList, which doRecoverObj parses on click.
        obj.name = index.ToString();
        obj.transform.Find("info/zdl").GetComponent<UILabel>().text = "Lv." + dataList.Lv;
        obj.transform.Find("info/Lv").GetComponent<UILabel>().text = dataList.FightP.ToString();
        obj.transform.Find("mingzi").GetComponent<UILabel>().text = dataList.Name;

        // A unit below full health shows the blinking jia1 marker.
        if(dataList.Hp >=1)
        {
            obj.transform.Find("jia1").gameObject.SetActive(false);
        }
        else
        {
            obj.transform.Find("jia1").gameObject.SetActive(true);
            NGuiHelper.XingxingBlink(obj.transform.Find("jia1/Background").gameObject);
        }
        //  血条
        obj.transform.Find("xuetiao/lv").GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;
        // With the left pivot, the bar shrinks toward its left edge. For example, Hp 0.4 shows 40
        // percent of its width.
        obj.transform.Find("xuetiao/lv").localScale = new Vector3(dataList.Hp, 1, 1);
        //  怒气条
        obj.transform.Find("nuqitiao/zise").GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;
        obj.transform.Find("nuqitiao/zise").localScale = new Vector3(dataList.Mp, 1, 1);
        // Units with an ID above 80000 have their rage bar hidden.
        if (dataList.ID > 80000)
        {
            obj.transform.Find("nuqitiao").gameObject.SetActive(false);
        }

        //  星星
        GameObject srcStar = obj.transform.Find("xingxing/xingxing1").gameObject;
        srcStar.SetActive(false);
        float deltaX = obj.transform.Find("xingxing/xingxing_weizhi").localPosition.x - obj.transform.Find("xingxing/xingxing1").localPosition.x;
        // Seven star slots are cloned from a hidden template once and reused on later refreshes.
        // Slots below Star keep only the lit sprite, and the rest keep only the dark one.
        for (int i = 0; i < 7; ++i)
        {
            Transform oldStar = srcStar.transform.parent.Find("xingxing_slot" + i);
            GameObject starObj = oldStar != null ? oldStar.gameObject : GameObject.Instantiate(srcStar);
            starObj.name = "xingxing_slot" + i;
            starObj.transform.parent = srcStar.transform.parent;
            starObj.transform.localScale = new Vector3(1, 1, 1);
            starObj.transform.localPosition = srcStar.transform.localPosition + i * new Vector3(deltaX, 0, 0);
            if(i < dataList.Star)
            {
                starObj.transform.Find("xingxing_liang").gameObject.SetActive(true);
                starObj.transform.Find("xingxing_an").gameObject.SetActive(false);
            }
            else
            {
                starObj.transform.Find("xingxing_an").gameObject.SetActive(true);
                starObj.transform.Find("xingxing_liang").gameObject.SetActive(false);
            }
        }   
        //  头像
        NGuiHelper.ChangeIconByLookID(obj.transform.Find("touxiang2/duizhangtouxiang_icon").GetComponent<UISprite>(), dataList.Lookid);
        NGuiHelper.ChangeIconBackground(obj.transform.Find("touxiang2/touxiang_bg").GetComponent<UISprite>(),dataList.ID);
        NGuiHelper.ChangeItemSmallFrameByRare(obj.transform.Find("touxiang2/kuang_baise").GetComponent<UISprite>(), dataList.Rare);
        //  图标
        NGuiHelper.ChangeIconByClass(obj.transform.Find("zhiyetubiao").GetComponent<UISprite>(), dataList.Classtype);
    }

    void refreshIconObj(GameObject obj, UIObjData dataList, int index)
    {
        // Column is index % 2 and row is index / 2. For example, index 5 lands one column over and
        // two row steps from the template.
        obj.transform.localPosition = m_ItemObj.transform.localPosition 
                                      + (index % 2) * new Vector3(m_DeltaX, 0, 0)
                                      + (index / 2) * new Vector3(0, m_DeltaY, 0);
        refreshIconInfo(obj, dataList, index);
        // The collider is added only once, since pooled cards are bound many times.
        if (obj.GetComponent<BoxCollider>() == null)
        {
            NGuiHelper.AddBoxCollider(obj.transform);
        }
        // The listener passes the card itself, so the click is resolved through the card's current
        // name, not a captured index.
        UIEventListener.Get(obj).onClick = delegate(GameObject _obj)
        {
            doRecoverObj(_obj);
        };
    }

    void doRecoverObj(GameObject obj)
    {
        // The index is read from the card name at click time, so a card reused by scrolling acts
        // on the entry it currently shows.
        int dataIndex = int.Parse(obj.name);
        int HeroID = m_ShowDataList[dataIndex].ID;
        int index = 0;
        int type = 0;
        NTM_Hero hero = HeroWrapper.GetHeroByID(HeroID);
        tbl_HeroInfo info = GameData.FindCharacterInfo(HeroID);
        // Hero HP counts out of 100, so 100 or more means there is nothing to restore.
        if(hero.HP >= 100)
        {
            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_ExpeditionRecover", "heroFullHp"));
            return;
        }
        // Classes above 2 use the repair item with request type 1. Others use the recover item
        // with type 0.
        if(info.Class > 2)
        {
            type = 1;
            
            if(ItemWrapper.GetItemCount(UI_Expedition.RepairItemID) <= 0)
            {
                UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_ExpeditionRecover", "ItemNotEnough1"));
                return;
            }
        }
        else
        {
            type = 0;
            
            if (ItemWrapper.GetItemCount(UI_Expedition.RecoverItemID) <= 0)
            {
                UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_ExpeditionRecover", "ItemNotEnough2"));
                return;
            }
        }
        // The server request identifies the unit by its index, not by its ID.
        index = hero.index;

        HttpCmd cmd = HttpCmd.CmdExpeditionRecover(type, index);
        UIManager.GetCoroutineHost().StartCoroutine(
            HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
            {
                Debug.Log("CmdExpeditionRecover: " + strJson);
                if (ret == HttpResult.Success)
                {
                    PELVATIA_Cannon tr = GameJson.ToObject<PELVATIA_Cannon>(strJson);

                    // Both transport success and the rt field in the reply are required before any
                    // local state changes.
                    if (tr.rt == (int)HttpResult.Success)
                    {
                        PlayerData.UpdateItemChange(tr.ItemChange, strJson);
                        setRepairAndRecover( ItemWrapper.GetItemCount(UI_Expedition.RepairItemID),  ItemWrapper.GetItemCount(UI_Expedition.RecoverItemID));
                        // Local state is set to full instead of fetched again. Hp 1 hides the
                        // marker and fills the bar.
                        m_ShowDataList[dataIndex].Hp = 1;
                        hero.HP = 100;
                        refreshIconInfo(obj, m_ShowDataList[dataIndex], dataIndex);

                        // The expedition screen, if open, gets the new counts in
                        // recover-then-repair order.
                        UI_Expedition ui_expedition = UIManager.FindUI<UI_Expedition>();
                        if (UIManager.FindUI<UI_Expedition>())
                        {
                           ui_expedition.SetRepairNum(ItemWrapper.GetItemCount(UI_Expedition.RecoverItemID), ItemWrapper.GetItemCount(UI_Expedition.RepairItemID));
                        }
                        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_ExpeditionRecover", "recoverSuc"));
                    }
                }
            }));
    }

    // Use this for initialization
    void Start()
    {
        // Runs after Awake, once the scroll view reference is set.
        UIManager.SetDepth(m_ScrollView);
    }



    // Update is called once per frame
    void Update()
    {
        // The escape callback is registered again every frame, then cards are recycled.
        UIManager.SetEscapeCallback<UI_ExpeditionRecover>(delegate { returnBack(); });
        updateIconObj();
    }

    void returnBack()
    {
        // Both the close button and escape lead here.
        UIManager.DestroyExpeditionRecover();
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_ExpeditionRecover>();
        // Releases the prefab resources loaded by CreateUI.
        UICommon.ReleaseAssetFromDict(GetResName());
    }
}
