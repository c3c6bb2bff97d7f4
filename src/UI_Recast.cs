/*
 * Builds a recast screen for one hero's equipment and sends the recast request. Awake caches the
 * scroll view and bar positions and wires the close and recast buttons, and initData must then be
 * called with the hero index to fill the screen. initData walks the equipped items, sums the gold
 * cost into m_LvCnt, merges the returned items by item id, and lays both out in three-column
 * grids. It then records how much the scroll content grew, which Update uses to move the bar.
 * Confirming the recast sends the request, and on success resets the slots to the hero's starting
 * equipment and plays a result animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Recast : MonoBehaviour
{
    /// <summary>
    /// The player's count of this item is compared with m_LvCnt before a recast is allowed.
    /// </summary>
    private const int LvPID = 50003;
    
    /// <summary>
    /// Captured in Awake before any scrolling; Update measures scroll offset against this.
    /// </summary>
    private Vector3             m_ScrollViewOrgPos = new Vector3();
    private Vector3             m_barViewOrgPos = new Vector3();
    private GameObject          m_bar;
    //指定的heroID
    private int                 m_HeroIndex;
    private bool                m_UIIsInit;
    /// <summary>
    /// Extra scroll content height added by initData; scrolling feedback is shown only when this is
    /// above 0.
    /// </summary>
    private float               m_DeltaSrollviewY;
    private int                 m_PCnt;
    private int                 m_PID;
    /// <summary>
    /// Total gold shown on the button (level-up gold plus recast gold); 0 means there is nothing to
    /// recast.
    /// </summary>
    private int                 m_LvCnt;
    /// <summary>
    /// True while the result animation plays, so Escape is ignored until its callback clears it.
    /// </summary>
    private bool                m_IsPlayAn;
    

	/// <summary>
	/// Resource paths to load before this screen is shown; the list has one entry.
	/// </summary>
	public static List<string> GetResName()
    {
        List<string> reslist = new List<string>
        {
            "Equipment/UI_Recast", 
        };
        return reslist;
    }

    private void Awake()
    {
        UICommon.ScreenAutoFit(gameObject);
        UIManager.GrayShadeBg(-1, gameObject, 0.7f);
        m_bar = transform.Find("huantiao/huabiao").gameObject;
        m_barViewOrgPos = transform.Find("huantiao/huabiao").localPosition;
        transform.Find("items/ScrollView").gameObject.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
        m_ScrollViewOrgPos = transform.Find("items/ScrollView").localPosition;
        transform.Find("anniu/biaoqian2/pt_wenzi").gameObject.GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;

        UIEventListener.Get(transform.Find("guanbi").gameObject).onClick = (GameObject obj) =>
            {
                UIManager.ReturnLastUI(this);
            };

        // The recast button has three outcomes: a hint when the cost is zero, the recharge dialog
        // when the player holds too little of the LvPID item, otherwise a confirm dialog.
        UIEventListener.Get(transform.Find("anniu/biaoqian2/biaoqian2").gameObject).onClick = (GameObject obj) =>
        {
            //需要的幻灵石
            if (m_LvCnt == 0)
            {
                UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Recast", "DontNeedRecast"));
                return;
            }
            else if (ItemWrapper.GetItemCount(LvPID) < m_LvCnt)
            {
                UI_ConfirmDialog.CreateNoDiamondGoRechargeUI();
                return;
            }


            // The dialog's resources are loaded before the dialog is fetched; only the confirm
            // callback sends the request, and cancel does nothing.
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), () =>
            {
                UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_Recast", "recastTitle"),
                GameData.GetLocalText("UI_Recast", "recastContent1"),
                GameData.GetLocalText("UI_Recast", "ok"),
                () =>
                {
                    // Recast type 0 is sent; the same value is later passed to the result
                    // animation.
                    sendRecastCmd(0);
                },
                () =>
                {

                });
            }));

        };


    }

    /// <summary>
    /// Fills the screen for the hero at heroIndex, reusing each grid template as its first cell and
    /// cloning it for every later cell.
    /// </summary>
    public void initData(int heroIndex)
    {
        // Measured before any cells are added so growth can be computed at the end.
        Bounds srollviewBoundsOrg = NGUIMath.CalculateRelativeWidgetBounds(transform.Find("items/ScrollView"));
        m_HeroIndex = heroIndex;
        NTM_Hero hero = HeroWrapper.GetHeroByIndex(heroIndex);
        transform.Find("tag").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_Recast", "tag"), ResWrapper.GetName(hero.id, true, hero.Rare));
        NGuiHelper.SetItemRareWithoutOutline(transform.Find("tag").GetComponent<UILabel>(), hero.Rare);
        int needgold = 0;
        int needPower = 0;
        int equipLvGold = 0;
        Dictionary<int, int> itemList = new Dictionary<int, int>();
        //装备区域
        GameObject refObj = transform.Find("items/ScrollView/zq/zb_zu").gameObject;
        //物品区域
        GameObject refObj1 = transform.Find("items/ScrollView/zh/zy_zu").gameObject;
        // Column and row spacing come from marker objects placed one column right and one row
        // below the template.
        float deltaX = transform.Find("items/ScrollView/zq/pos_zb").localPosition.x - refObj.transform.localPosition.x;
        float deltaY = refObj.transform.localPosition.y - transform.Find("items/ScrollView/zq/pos_zb1").localPosition.y;
        int showIndex = 0;
        for (int i = 0; i < hero.Equipids.Length; i++)
        {
            if(hero.Equipids[i] == 0)
            {
                continue;
            }
            NTM_Equipment equip = EquipWrapper.GetPlayerEquipByIndex(hero.Equipids[i]);
            tbl_EquipInfo equipInfo = EquipWrapper.FindEquipInfo(equip.id);
            // Equipment of types 2 and 4 is neither shown nor costed; sendRecastCmd skips the same
            // types.
            if(equipInfo.Type == 2 || equipInfo.Type == 4)
            {
                continue;
            }
            tbl_EquipRecast itemRecast = GameData.GetEquipRecastInfo(equip.id);
            // Gold cost is summed over all shown equipment, while needPower below keeps only the
            // last processed item's Cost_P[0].
            needgold += itemRecast.Cost_P[1];
            tbl_EquipLvupCost equipLvupdata = EquipWrapper.GetEquipLvupData(equip.level);
            equipLvGold += equipLvupdata.NeedGold;
            // Item 50002 gets every shown item's ReturnCoin added, even when it is 0, so it gets a
            // cell whenever at least one item is shown.
            if(itemList.ContainsKey(50002))
            {
                itemList[50002] = itemList[50002] + equipLvupdata.ReturnCoin;
            }
            else
            {
                itemList.Add(50002, equipLvupdata.ReturnCoin);
            }
            
            needPower = itemRecast.Cost_P[0];
            // ItemID and ItemNum are parallel arrays; a new id is added only when its amount is
            // positive, but amounts for existing ids are always added.
            for(int j = 0; j < itemRecast.ItemID.Length; j++)
            {
                if (itemList.ContainsKey(itemRecast.ItemID[j]))
                {
                    itemList[itemRecast.ItemID[j]] = itemList[itemRecast.ItemID[j]] + itemRecast.ItemNum[j];
                }
                else if (itemRecast.ItemNum[j] > 0)
                {
                    itemList.Add(itemRecast.ItemID[j], itemRecast.ItemNum[j]);
                }
            }

            GameObject zbObj;
            // The template itself is reused for the first shown item; every later item is a clone.
            if(showIndex == 0)
            {
                zbObj = refObj;

            }
            else
            {
                zbObj = Instantiate(refObj);
            }
            zbObj.transform.Find("dj_lbl").gameObject.GetComponent<UILabel>().text = "Lv." + equip.level;
            zbObj.transform.Find("zhuangbeiming").gameObject.GetComponent<UILabel>().text = EquipWrapper.FindEquipInfo(equip.id).Name;
            zbObj.transform.Find("wenzhang_icon").gameObject.SetActive(false);
            NGuiHelper.ChangeIconByID(zbObj.transform.Find("zhuangbei_icon").gameObject.GetComponent<UISprite>(), equip.id);
            NGuiHelper.ChangeIconBackground(zbObj.transform.Find("zhuangbei_bg").gameObject.GetComponent<UISprite>(), equip.id);
            NGuiHelper.ChangeSmallFrameByID(zbObj.transform.Find("zhuangbeikuang").gameObject.GetComponent<UISprite>(), equip.id);
            // Clones are moved under the template's parent and the scale is reset to 1 so all
            // cells match.
            zbObj.transform.parent = refObj.transform.parent;
            zbObj.transform.localScale = new Vector3(1, 1, 1);
            // Cell n goes to column n % 3 and row n / 3; for showIndex 4 that is column 1, row 1,
            // so x = template.x + deltaX and y = template.y - deltaY.
            zbObj.transform.localPosition = new Vector3( showIndex % 3 * deltaX + refObj.transform.localPosition.x, refObj.transform.localPosition.y - showIndex / 3 * deltaY, 0);
            showIndex++;

        }
        // A single EquipRecastItem stands in for the gold cost when the player owns one and the
        // gold cost is nonzero; otherwise the cost is the summed gold with needPower as the id.
        if(ItemWrapper.GetItemCount(GameConfig.EquipRecastItem) > 0 && needgold != 0)
        {
            m_PCnt = 1;
            m_PID = GameConfig.EquipRecastItem;
        }
        else
        {
            m_PCnt = needgold;
            m_PID = needPower;
        }

        transform.Find("anniu/biaoqian2/pt_shuzi").gameObject.GetComponent<UILabel>().text = (equipLvGold + needgold).ToString();
        m_LvCnt = equipLvGold + needgold;
        int curindex = 0;
        float deltaX1 = transform.Find("items/ScrollView/zh/pos_zb3").localPosition.x - refObj1.transform.localPosition.x;
        float deltaY1 = refObj1.transform.localPosition.y - transform.Find("items/ScrollView/zh/pos_zb2").localPosition.y;
        foreach (KeyValuePair<int, int> pair in itemList)
        {
            GameObject refObj2;
            if (curindex == 0)
            {
                refObj2 = refObj1;
            }

            else
            {
                refObj2 = Instantiate(refObj1);
            }
            NGuiHelper.ChangeIconByID(refObj2.transform.Find("wenzhang_icon").gameObject.GetComponent<UISprite>(), pair.Key);
            NGuiHelper.ChangeIconBackground(refObj2.transform.Find("zhuangbei_bg").gameObject.GetComponent<UISprite>(), pair.Key);
            NGuiHelper.ChangeSmallFrameByID(refObj2.transform.Find("zhuangbeikuang").gameObject.GetComponent<UISprite>(), pair.Key);
            // The 50002 entry gets an extra localized suffix after its name.
            if (pair.Key == 50002)
            {
                refObj2.transform.Find("zhuangbeiming").gameObject.GetComponent<UILabel>().text = ItemWrapper.FindItemInfo(pair.Key).Name + GameData.GetLocalText("UI_Recast", "RecastAllGet");
            }
            else
            {
                refObj2.transform.Find("zhuangbeiming").gameObject.GetComponent<UILabel>().text = ItemWrapper.FindItemInfo(pair.Key).Name;
            }
            
            // ResizeFreely lets the count label widen for large numbers instead of clipping.
            refObj2.transform.Find("duangzhaodengj").gameObject.GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
            refObj2.transform.Find("duangzhaodengj").gameObject.GetComponent<UILabel>().text = pair.Value.ToString();
            refObj2.transform.parent = refObj1.transform.parent;
            refObj2.transform.localScale = new Vector3(1, 1, 1);
            refObj2.transform.localPosition = new Vector3(curindex % 3 * deltaX1 + refObj1.transform.localPosition.x, refObj1.transform.localPosition.y - curindex / 3 * deltaY1, 0);
            curindex++;
        }
        Bounds srollviewBounds = NGUIMath.CalculateRelativeWidgetBounds(transform.Find("items/ScrollView"));
        // Growth of the content, e.g. 300 high before and 700 after gives 400.
        m_DeltaSrollviewY = srollviewBounds.size.y - srollviewBoundsOrg.size.y;
        m_UIIsInit = true;
        // When the content did not grow, the bar is hidden and Update never moves it.
        if (m_DeltaSrollviewY <= 0)
        {
            transform.Find("huantiao").gameObject.SetActive(false);
        }
    }


	void Start() {
        UIManager.SetDepth(transform.Find("items/ScrollView").gameObject);
	}

	void Update()
    {
        // The Escape callback is registered again every frame and does nothing during the
        // animation.
        UIManager.SetEscapeCallback<UI_EquipPowerUp>(() =>
        {
            if (m_IsPlayAn)
            {
                return;
            }
            UIManager.ReturnLastUI(this);
        });
        if(m_UIIsInit && m_DeltaSrollviewY > 0)
        {
            // Delta is how far the scroll view moved from its start, clamped to between
            // -m_DeltaSrollviewY and 0.
            float delta = m_ScrollViewOrgPos.y - transform.Find("items/ScrollView").localPosition.y;
            if (delta >= 0)
            {
                delta = 0;
            }
            if (Mathf.Abs(delta) >= m_DeltaSrollviewY)
            {
                delta = -m_DeltaSrollviewY;
            }
            // The bar travels up to 280 units down in proportion; with growth 400 and delta -200
            // it moves 140 down.
            m_bar.transform.localPosition = new Vector3(m_barViewOrgPos.x, m_barViewOrgPos.y + delta / m_DeltaSrollviewY * 280, 0);
        }  
    }

    /// <summary>
    /// Sends the recast request for the current hero; nothing happens unless the result is Success.
    /// </summary>
    void sendRecastCmd(int recastType)
    {
        HttpCmd cmd = HttpCmd.CmdRecastEquip(m_HeroIndex, recastType);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            if (ret == HttpResult.Success)
            {
                NTM_RecastEquip recast = GameJson.ToObject<NTM_RecastEquip>(strJson);
                // Item changes from the response are applied before the equipment ids are reset.
                PlayerData.UpdateItemChange(recast.ItemChange, strJson);
                NTM_Hero hero = HeroWrapper.GetHeroByIndex(m_HeroIndex);
                tbl_HeroInfo heroInfo = GameData.FindCharacterInfo(hero.id);
                for (int i = 0; i < hero.Equipids.Length; i++)
                {
                    if (hero.Equipids[i] == 0)
                    {
                        continue;
                    }
                    NTM_Equipment equip = EquipWrapper.GetPlayerEquipByIndex(hero.Equipids[i]);
                    tbl_EquipInfo equipInfo = GameData.FindEquipInfo(equip.id);
                    if (equipInfo.Type == 2 || equipInfo.Type == 4)
                    {
                        continue;
                    }
                    // The slot index i also indexes BornEquip, so BornEquip needs at least as many
                    // entries as Equipids.
                    equip.id = heroInfo.BornEquip[i];
                }

                StartCoroutine(UICommon.LoadUIRes(UI_EquipLvUpAim.GetResName(), () =>
                {
                    // Set before the animation starts; the animation's finish callback closes this
                    // screen and clears the flag.
                    m_IsPlayAn = true;
                    UIManager.GetEquipLvUpAim2().initRecastData(recastType, () =>
                    {
                        UIManager.ReturnLastUI(this);
                        m_IsPlayAn = false;
                    });
                }));
                
            }
        }));
    }
}
