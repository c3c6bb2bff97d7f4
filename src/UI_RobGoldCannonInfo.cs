/*
 * Builds the research panel for one cannon and drives its level-up. Init reads the cannon's id,
 * level (0 to 5) and Star and fills in a progress bar, three milestone rows, two material-cost
 * items, a star row and the research button. The clones it spawns go into m_ItemList and
 * m_StarList, and the next call destroys them first, so Init can be re-run on the same panel. The
 * button handler checks stock and hero level, then starts cannonLvUp. That coroutine sends the
 * request, changes the cannon in place, plays the moveItem1/moveItem2 fly-in animations and the
 * CreateRareUpEffect effect, and calls Init again. m_LvUPFlg stays set while that coroutine runs
 * so a second click cannot start another.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_RobGoldCannonInfo : MonoBehaviour
{
	/// <summary>
	/// Set for the whole run of cannonLvUp and checked by the button handler before starting it.
	/// </summary>
	private bool m_LvUPFlg = false;
	private List<GameObject> m_StarList = new List<GameObject>();
	
	private List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();
	private List<GameObject> m_ItemList = new List<GameObject>();
	
    private NTM_Hero m_CannonInfo;
    
    /// <summary>
    /// Lists this panel's prefab together with UI_CannonStarRaise's resources, because cannonLvUp
    /// opens that panel. OnDestroy releases this same list, so the loaded and released sets match.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> strList = new List<string>();
        strList.Add("Prefabs/UI/RobGold/UI_CannonResearch");
        strList.AddRange(UI_CannonStarRaise.GetResName());
        return strList;
    }

    void OnDestroy()
    {
        // Unregisters the panel and releases every asset named by GetResName.
        UIManager.RemoveDict<UI_RobGoldCannonInfo>();
        UICommon.ReleaseAssetFromDict(UI_RobGoldCannonInfo.GetResName());
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(this.gameObject, true);
        
        // Awake runs once per instance, so this 6-unit shift is applied once and not again on each
        // Init.
        transform.Find("jinduxinxi/teshuqingkuang/jinduzhi").localPosition += new Vector3(6, 0, 0);
        transform.Find("jinduxinxi/teshuqingkuang/jinduzhi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Fills the whole panel from the cannon record and is called again by cannonLvUp after each
    /// upgrade. It therefore clears or reuses every object it created on an earlier call. The
    /// cannon reference is kept and also captured by the click handler.
    /// </summary>
    public void Init(NTM_Hero cannon)
    {
        m_CannonInfo = cannon;
        tbl_CannonInfo curCannonInfo = GameData.FindCannonInfo(cannon.id);
        
        #region cannonIconAndNameInfo
        tbl_CannonInfo cannonUIInfo2 = GameData.FindCannonInfo(cannon.id);
		// The character record is looked up by the cannon table's ID and supplies the icon LookID,
		// the display name and the Skill5/Skill6/Skill7 arrays used below.
		tbl_HeroInfo cachedCannonInfo = GameData.FindCharacterInfo(curCannonInfo.ID);
        
        NGuiHelper.ChangeIconByLookID(transform.Find("uidata/icon").GetComponent<UISprite>(), cachedCannonInfo.LookID);
        transform.Find("zhuangbeiming").GetComponent<UILabel>().text = cachedCannonInfo.Name;
        NGuiHelper.NGuiRebindFont(transform.Find("zhuangbeiming"), "Fonts/FZYHJT");
        #endregion
        
        #region progressBar
        // A left pivot makes the x-scale below grow the bar from its left edge and not from its
        // centre.
        transform.Find("jingdutiao/xuetiao_bantouming").GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;
		// Fill fraction is level out of 5: level 3 gives scale 0.6, level 5 fills the bar.
		transform.Find("jingdutiao/xuetiao_bantouming").localScale = new Vector3(cannon.level/5.0f, 1, 1);
        transform.Find("jingdutiao/xuetiao1_wenzi").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_RobGoldCannonInfo", "Schedule"));
        // Percentage text from the same fraction, truncated to int: level 5 gives "100%", level 0
        // gives "0%".
        transform.Find("jingdutiao/xuetiao2_wenzi").GetComponent<UILabel>().text = (int)(cannon.level/5.0f*100) + "%";
        #endregion
        
        #region skillInfo
        transform.Find("jinduxinxi/teshuqingkuang/jinduzhi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        transform.Find("jinduxinxi/teshuqingkuang/jinduzhi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        int skillnum = 0;
        transform.Find("jinduxinxi/teshuqingkuang").gameObject.SetActive(false);
        // At full level the label uses the same colour as the reached milestone rows below.
        // Otherwise it uses the dim colour of the unreached rows.
        if (cannon.level == 5)
        {
            transform.Find("jinduxinxi/teshuqingkuang/jinduzhi").GetComponent<UILabel>().color = new Color(214 / 255f, 179 / 255f, 111 / 255f);
        }
        else
        {
            transform.Find("jinduxinxi/teshuqingkuang/jinduzhi").GetComponent<UILabel>().color = new Color(148 / 255f, 140 / 255f, 127 / 255f);
        }
        transform.Find("jinduxinxi/teshuqingkuang").gameObject.SetActive(true);

        skillnum = 3;

        Color lightcolor = transform.Find("jinduxinxi/jindu20/jinduzhi_zu/jinduzhi_wenzi").GetComponent<UILabel>().color;
        // Hides clones named jinduzhi_zu1 and up left from an earlier Init. The template is named
        // jinduzhi_zu with no digit, so this loop does not touch it.
        for (int i = 0; i < 5; i++)
        {
            Transform skilltf = transform.Find("jinduxinxi/jindu20/jinduzhi_zu" + i);
            if (skilltf != null)
				skilltf.gameObject.SetActive(false);
        }
        // Row 0 is the template itself. Row i reuses the clone named jinduzhi_zu+i, or creates one
        // offset vertically by i times the y gap between the template and the "pos" marker. With a
        // gap of -30, row 2 sits 60 below the template.
        for (int i = 0; i < skillnum; i++)
        {
            GameObject rarezu;
            if (i == 0)
            {
                rarezu = transform.Find("jinduxinxi/jindu20/jinduzhi_zu").gameObject;
            }
            else
            {
                Transform tf = transform.Find("jinduxinxi/jindu20/jinduzhi_zu" + i);
                if (tf == null)
                {
                    rarezu = Instantiate(transform.Find("jinduxinxi/jindu20/jinduzhi_zu").gameObject);
                    rarezu.name = "jinduzhi_zu" + i;
                    rarezu.transform.parent = transform.Find("jinduxinxi/jindu20");
                    rarezu.transform.localScale = new Vector3(1, 1, 1);
                    rarezu.transform.localPosition = transform.Find("jinduxinxi/jindu20/jinduzhi_zu").localPosition + i * new Vector3(0, (transform.Find("jinduxinxi/jindu20/pos").localPosition - transform.Find("jinduxinxi/jindu20/jinduzhi_zu").localPosition).y, 0);
                }
                else
                {
                    rarezu = tf.gameObject;
                }
            }
			
			// Reactivates the row, including clones hidden by the loop above.
			rarezu.SetActive(true);
            
            rarezu.transform.Find("jinduzhi_wenzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
            rarezu.transform.Find("jinduzhi_wenzi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
            rarezu.transform.Find("jinduzhi_wenzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
            rarezu.transform.Find("jinduzhi_shuzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
            rarezu.transform.Find("jinduzhi_shuzi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
            rarezu.transform.Find("jinduzhi_shuzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
            // Rows with index below the level use the reached colour. Level 2 lights rows 0 and 1
            // and leaves row 2 dim.
            if (i < cannon.level)
            {
                rarezu.transform.Find("jinduzhi_wenzi").GetComponent<UILabel>().color = new Color(214 / 255f, 179 / 255f, 111 / 255f);
                rarezu.transform.Find("jinduzhi_shuzi").GetComponent<UILabel>().color = new Color(214 / 255f, 179 / 255f, 111 / 255f);
            }
            else
            {
                rarezu.transform.Find("jinduzhi_wenzi").GetComponent<UILabel>().color = new Color(148 / 255f, 140 / 255f, 127 / 255f);
                rarezu.transform.Find("jinduzhi_shuzi").GetComponent<UILabel>().color = new Color(148 / 255f, 140 / 255f, 127 / 255f);
            }
            // Row i shows the milestone (i+1)*20 percent: 20, 40, 60. Skill5/6/7 feed rows 0/1/2,
            // with element 0 used as the skill id for the description and element 4 shown as the
            // "+N%" bonus.
            switch (i)
            {
                case 0:
                    rarezu.transform.Find("jinduzhi_wenzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldCannonInfo", "Schedule") + ((i + 1) * 20).ToString() + "%: " + SkillWrapper.FindSkillInfo(cachedCannonInfo.Skill5[0]).Description[0];
                    rarezu.transform.Find("jinduzhi_shuzi").GetComponent<UILabel>().text = "+" + cachedCannonInfo.Skill5[4] + "%";
                    break;
                case 1:
                    rarezu.transform.Find("jinduzhi_wenzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldCannonInfo", "Schedule") + ((i + 1) * 20).ToString() + "%: " + SkillWrapper.FindSkillInfo(cachedCannonInfo.Skill6[0]).Description[0];
                    rarezu.transform.Find("jinduzhi_shuzi").GetComponent<UILabel>().text = "+" + cachedCannonInfo.Skill6[4] + "%";
                    break;
                case 2:
                    rarezu.transform.Find("jinduzhi_wenzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldCannonInfo", "Schedule") + ((i + 1) * 20).ToString() + "%: " + SkillWrapper.FindSkillInfo(cachedCannonInfo.Skill7[0]).Description[0];
                    rarezu.transform.Find("jinduzhi_shuzi").GetComponent<UILabel>().text = "+" + cachedCannonInfo.Skill7[4] + "%";
                    break;
                case 3:
                    break;
                case 4:
					break;
            }
        }
        #endregion

        // Cost for the current id, level and Star. CostInfo is read below as [left item id, left
        // count, right item id, right count].
        tbl_CannonCost curCost = GameData.GetCannonCost(cannon.id, cannon.level, cannon.Star);

        #region materialItems
		// Destroys the item clones from the previous Init so repeated calls do not stack icons.
		for (int i = 0; i < m_ItemList.Count; i++)
		{
			Destroy(m_ItemList[i]);
		}
		m_ItemList.Clear();
		
		// The template stays hidden. The left clone sits at the template's spot and the right
		// clone at the "pos" marker.
		transform.Find("xiaohao/item").gameObject.SetActive(false);
		
		GameObject leftGo = Instantiate(transform.Find("xiaohao/item").gameObject);
		leftGo.SetActive(true);
		leftGo.transform.parent = transform.Find("xiaohao");
		leftGo.transform.localScale = new Vector3(1,1,1);
		leftGo.transform.localPosition = transform.Find("xiaohao/item").localPosition;
		GameObject rightGo = Instantiate(transform.Find("xiaohao/item").gameObject);
		rightGo.SetActive(true);
		rightGo.transform.parent = leftGo.transform.parent;
		rightGo.transform.localScale = leftGo.transform.localScale;
		rightGo.transform.localPosition = transform.Find("xiaohao/pos").localPosition;
		m_ItemList.Add(leftGo);
		m_ItemList.Add(rightGo);
		
		tbl_ItemInfo itemLeftInfo = GameData.FindItemInfo(curCost.CostInfo[0]);
		
        // The clone is named with the item id because the press handler gets the id back with
        // int.Parse of the icon's parent name. A non-numeric name would make that parse throw.
        leftGo.name = curCost.CostInfo[0].ToString();
        NGuiHelper.ChangeIconByID(leftGo.transform.Find("icon").GetComponent<UISprite>(), curCost.CostInfo[0]);
        // The collider is sized to the sprite so the icon receives the press events set below.
        leftGo.transform.Find("icon").gameObject.AddComponent<BoxCollider>().size = new Vector3(leftGo.transform.Find("icon").GetComponent<UISprite>().width, leftGo.transform.Find("icon").GetComponent<UISprite>().height, 1);
        NGuiHelper.ChangeItemSmallFrameByRare(leftGo.transform.Find("frame").GetComponent<UISprite>(), itemLeftInfo.Rare);
        leftGo.transform.Find("xiaohao_shuzi1").GetComponent<UILabel>().pivot = UIWidget.Pivot.Center;
        leftGo.transform.Find("xiaohao_shuzi1").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        leftGo.transform.Find("xiaohao_shuzi1").GetComponent<UILabel>().text = "x" + curCost.CostInfo[1];
        if (leftGo.GetComponent<UIWidget>() == null)
        {
            leftGo.AddComponent<UIWidget>();
        }
        // The required count turns red when the player owns fewer than needed, for example 3 owned
        // against x5.
        if (ItemWrapper.GetItemCount(curCost.CostInfo[0]) < curCost.CostInfo[1])
        {
            leftGo.transform.Find("xiaohao_shuzi1").GetComponent<UILabel>().color = new Color(1, 0, 0);
        }
        NGuiHelper.SetLabelFont(leftGo.transform.Find("xiaohao_shuzi1").GetComponent<UILabel>(), 1, new Color(0, 0, 0), "FZHTJW");
		
        // Shows the item tip while the icon is held and hides it on release. The left item's tip
        // opens bottom-left, 35 units to the left.
        UIEventListener.Get(leftGo.transform.Find("icon").gameObject).onPress =
            (GameObject _obj, bool _state) =>
            {
                PicTipsBgType dir = PicTipsBgType.HorizontalBottomLeft;
                Vector3 relaPos = new Vector3(-35f, 0f, 0f);
                if (_state)
                    UI_PicTips.ShowSimpleTips(_obj, int.Parse(_obj.transform.parent.name), 1, dir, relaPos);
                else
                    UI_PicTips.OffTips();
            };
		
		
		// Same setup as the left item, using CostInfo[2] and CostInfo[3].
		tbl_ItemInfo itemRightInfo = GameData.FindItemInfo(curCost.CostInfo[2]);
		
        rightGo.name = curCost.CostInfo[2].ToString();
        NGuiHelper.ChangeIconByID(rightGo.transform.Find("icon").GetComponent<UISprite>(), curCost.CostInfo[2]);
        NGuiHelper.ChangeItemSmallFrameByRare(rightGo.transform.Find("frame").GetComponent<UISprite>(), itemRightInfo.Rare);
        rightGo.transform.Find("xiaohao_shuzi1").GetComponent<UILabel>().pivot = UIWidget.Pivot.Center;
        rightGo.transform.Find("xiaohao_shuzi1").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        rightGo.transform.Find("xiaohao_shuzi1").GetComponent<UILabel>().text = "x" + curCost.CostInfo[3];
        if (ItemWrapper.GetItemCount(curCost.CostInfo[2]) < curCost.CostInfo[3])
        {
            rightGo.transform.Find("xiaohao_shuzi1").GetComponent<UILabel>().color = new Color(1, 0, 0);
        }
        rightGo.transform.Find("icon").gameObject.AddComponent<BoxCollider>().size = new Vector3(rightGo.transform.Find("icon").GetComponent<UISprite>().width, rightGo.transform.Find("icon").GetComponent<UISprite>().height, 1);
        NGuiHelper.SetLabelFont(rightGo.transform.Find("xiaohao_shuzi1").GetComponent<UILabel>(), 1, new Color(0, 0, 0), "FZHTJW");
		
        if (rightGo.GetComponent<UIWidget>() == null)
        {
            rightGo.AddComponent<UIWidget>();
        }
        // Mirror of the left handler: the tip opens bottom-right, 35 units to the right.
        UIEventListener.Get(rightGo.transform.Find("icon").gameObject).onPress =
            (GameObject _obj, bool _state) =>
            {
                PicTipsBgType dir = PicTipsBgType.HorizontalBottomRight;
                Vector3 relaPos = new Vector3(35f, 0f, 0f);
                if (_state)
                    UI_PicTips.ShowSimpleTips(_obj, int.Parse(_obj.transform.parent.name), 1, dir, relaPos);
                else
                    UI_PicTips.OffTips();
            };
        #endregion

        // Button and cost area are shown by default and hidden only in the fully upgraded case
        // below.
        transform.Find("yanjiu_but").gameObject.SetActive(true);
        transform.Find("xiaohao").gameObject.SetActive(true);
        transform.Find("zhujie").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        NGuiHelper.NGuiRebindFont(transform.Find("zhujie"), "Fonts/FZHTJW");
        
        // Star 10 at level 5 is the final state: the panel shows the max text and hides both the
        // button and the costs.
        if (cannon.Star == 10 && cannon.level == 5)
        {
            transform.Find("zhujie").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldCannonInfo", "DefendWeaponLvMax");
            transform.Find("yanjiu_but").gameObject.SetActive(false);
            transform.Find("xiaohao").gameObject.SetActive(false);
            NGuiHelper.NGuiRebindFont(transform.Find("zhujie"), "Fonts/FZYHJT");
        }
        else
        {
            // Level 5 below max star means the next step is a star unlock. It is gated on hero
            // index 1's level reaching OpenLv, and the red text names the required level.
            if (cannon.level == 5)
            {
                if (cannonUIInfo2.OpenLv > HeroWrapper.GetHeroByIndex(1).level)
                {
                    transform.Find("zhujie").GetComponent<UILabel>().color = new Color(1, 0, 0);
                    transform.Find("zhujie").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_RobGoldCannonInfo", "CanAddStar"), cannonUIInfo2.OpenLv);
                }
                else
                {
                    transform.Find("zhujie").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldCannonInfo", "UnlockAddStar");
                }
                transform.Find("yanjiu_but/tanjiu_wenzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldCannonInfo", "Unlock");
            }
            else
            {
                transform.Find("zhujie").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldCannonInfo", "AddSchedule");
                transform.Find("yanjiu_but/tanjiu_wenzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldCannonInfo", "Study");
            }

        	#region levelUp
        	// Each Init assigns a new delegate, so the handler always uses the cost and item
        	// records from the latest call.
        	UIEventListener.Get(transform.Find("yanjiu_but/anniu").gameObject).onClick = (GameObject obj)=>
            {
                // An item name is stored only when that material is short; an empty string means
                // there is enough of it.
                string item1 = string.Empty;
                string item2 = string.Empty;
				if (ItemWrapper.GetItemCount(curCost.CostInfo[0]) < curCost.CostInfo[1])
				{
					item1 = itemLeftInfo.Name;
				}
                if (ItemWrapper.GetItemCount(curCost.CostInfo[2]) < curCost.CostInfo[3])
				{
                    item2 = itemRightInfo.Name;
                }
                string lv = string.Empty;
                // The level-5 path repeats the hero-level check at click time and shows the hint
                // instead of checking materials. A null cannon record makes the click do nothing.
                if (cannon.level == 5)
				{
					lv = GameData.GetLocalText("UI_RobGoldCannonInfo", "Unlock");
					if (cannonUIInfo2 != null)
					{
						if (cannonUIInfo2.OpenLv > HeroWrapper.GetHeroByIndex(1).level)
						{
							UI_Tips.MessageHint(this.gameObject, string.Format(GameData.GetLocalText("UI_RobGoldCannonInfo", "CanAddStar"), cannonUIInfo2.OpenLv));
							return;
						}
					}
					else
					{
						return;
					}
				}
				else
				{
					lv = GameData.GetLocalText("UI_RobGoldCannonInfo", "LevelUp");
				}
				// Both materials short uses LackItem1 with both names, one short uses LackItem2
				// with that name, and the upgrade starts only when neither is short and no upgrade
				// is already running.
				if (item1 != string.Empty && item2 != string.Empty)
                {
                    UI_Tips.MessageHint(this.gameObject, string.Format(GameData.GetLocalText("UI_RobGoldCannonInfo", "LackItem1"), lv, item1, item2));
                }
                else if (item1 != string.Empty)
                {
                    UI_Tips.MessageHint(this.gameObject, string.Format(GameData.GetLocalText("UI_RobGoldCannonInfo", "LackItem2"), lv, item1));
                }
                else if (item2 != string.Empty)
                {
                    UI_Tips.MessageHint(this.gameObject, string.Format(GameData.GetLocalText("UI_RobGoldCannonInfo", "LackItem2"), lv, item2));
				}
				else
                {
					if (!m_LvUPFlg)
						StartCoroutine(cannonLvUp(cannon));
                }
            };
        	#endregion
        }
        // Rebinds the button label's font after either text branch has set its text.
        NGuiHelper.NGuiRebindFont(transform.Find("yanjiu_but/tanjiu_wenzi"), "Fonts/FZYHJT");

        #region star
        // The three star templates are hidden; only the clones in m_StarList are shown.
        GameObject starglod = transform.Find("star_zu/star/star_bright").gameObject;
		starglod.SetActive(false);
		GameObject starglod2 = transform.Find("star_zu/star/star_dark").gameObject;
		starglod2.SetActive(false);
		GameObject starred = transform.Find("star_zu/star/red_star_pic").gameObject;
		starred.SetActive(false);

        // Destroys the star clones from the previous Init.
        for (int i = 0; i < m_StarList.Count; i++)
        {
            Destroy(m_StarList[i]);
        }
        m_StarList.Clear();
        transform.Find("star_zu/pos").gameObject.SetActive(false);
        // World-space step between adjacent star slots, measured from the bright template to the
        // "pos" marker. Star slot i sits at template + i*v3.
        Vector3 v3 = transform.Find("star_zu/pos").position - starglod.transform.position;
        // Five base slots: bright for index below Star, dark otherwise. Star 3 gives three bright
        // stars and two dark ones.
        for (int i = 0; i < 5; ++i)
        {
            GameObject go = null;
            if (i < cannon.Star)
            {
                go = Instantiate(starglod);
                go.name = "star_bright" + i;
            }
            else
            {
                go = Instantiate(starglod2);
                go.name = "star_dark" + i;
            }
            go.transform.parent = starglod.transform.parent;
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.position = starglod.transform.position + i * v3;
            go.SetActive(true);
            m_StarList.Add(go);
        }
		// Stars 6 to 10 are drawn as red stars over base slots 0 to 4. Star 7 gives five bright
		// stars with red ones on slots 0 and 1. The loop stops at the first index not below Star.
		for ( int i = 5; i < 10; ++i )
		{
			GameObject go = null;
			if (i < cannon.Star)
			{
				go = Instantiate(starred);
				go.name = "red_star_pic" + i;
			}
			else
			{
				break;
			}
			go.transform.parent = starglod.transform.parent;
			go.transform.localScale = new Vector3(1, 1, 1);
			go.transform.position = starglod.transform.position + (i - 5) * v3;
			go.SetActive(true);
			m_StarList.Add(go);
		}
        #endregion
    }
    
    /// <summary>
    /// Flies copies of the left cost item toward the "uidata" point, one every 0.2 s, at most 5
    /// copies even when more are required. The cost is looked up again from the cannon's fields as
    /// they stand when this runs. It also spawns one upgrade effect.
    /// </summary>
    IEnumerator moveItem1(NTM_Hero cannon)
    {
		tbl_CannonCost curCost = GameData.GetCannonCost(cannon.id, cannon.level, cannon.Star);
		
		tbl_CannonInfo cannonInfo = GameData.FindCannonInfo(cannon.id);
		tbl_HeroInfo cannonHeroInfo = GameData.FindCharacterInfo(cannonInfo.ID);
		CreateRareUpEffect();
        for (int i = 0; i < curCost.CostInfo[1] && i < 5; ++i)
		{
            GameObject icon = Instantiate(m_ItemList[0]);
            icon.transform.Find("xiaohao_shuzi1").gameObject.SetActive(false);
            // A separate UIPanel with depth raised by 999 draws the flying copy above the panel's
            // other widgets.
            icon.AddComponent<UIPanel>().depth += 999;
            icon.transform.parent = m_ItemList[0].transform.parent;
            icon.transform.localScale = new Vector3(1, 1, 1);
            // The copy is placed at the "uidata" world position only to read that point as a local
            // target (pos1), then moved back to the item's own spot to start.
            icon.transform.position = transform.Find("uidata").position;
            Vector3 pos1 = icon.transform.localPosition;
            icon.transform.localPosition = m_ItemList[0].transform.localPosition;
            // Half-second Bezier to pos1 whose control point lies 50*(5-i) units left of the item
            // and at two-thirds of the target height. Copy 0 bows 250 units left, copy 4 only 50.
            iAction.AddAction(icon, new ActionBezierTo(0.5f, new Vector3(icon.transform.localPosition.x - 50 * (5 - i), pos1.y / 3.0f * 2, 0), pos1));
            // A second action scales the copy to a quarter size, then destroys it, so no copy
            // outlives its flight.
            iAction.AddAction(icon, new ActionSequence(new ActionScaleTo(0.5f, new Vector3(0.25f, 0.25f, 0.25f)), new ActionCallback((obj) => { Destroy(obj);  }, icon)));
			yield return new WaitForSeconds(0.2f);
		}
    }
    
	/// <summary>
	/// Right-item version of moveItem1. It starts 0.07 s later so the two streams do not launch
	/// together, and its control point bows 20*(5-i) units to the right.
	/// </summary>
	IEnumerator moveItem2(NTM_Hero cannon)
	{
		yield return new WaitForSeconds(0.07f);
		tbl_CannonCost curCost = GameData.GetCannonCost(cannon.id, cannon.level, cannon.Star);
		
		tbl_CannonInfo cannonInfo = GameData.FindCannonInfo(cannon.id);
		tbl_HeroInfo cannonHeroInfo = GameData.FindCharacterInfo(cannonInfo.ID);
		// Each of the two animations calls this, so an upgrade spawns two effects.
		CreateRareUpEffect();
		
        for (int i = 0; i < curCost.CostInfo[3] && i < 5; ++i)
        {
            GameObject icon = Instantiate(m_ItemList[1]);
            icon.transform.Find("xiaohao_shuzi1").gameObject.SetActive(false);
            icon.AddComponent<UIPanel>().depth += 999;
            icon.transform.parent = m_ItemList[1].transform.parent;
            icon.transform.localScale = new Vector3(1, 1, 1);
            icon.transform.position = transform.Find("uidata").position;
            Vector3 pos1 = icon.transform.localPosition;
            icon.transform.localPosition = m_ItemList[1].transform.localPosition;
            iAction.AddAction(icon, new ActionBezierTo(0.5f, new Vector3(icon.transform.localPosition.x + 20 * (5 - i), pos1.y / 3.0f * 2, 0), pos1));
            iAction.AddAction(icon, new ActionSequence(new ActionScaleTo(0.5f, new Vector3(0.25f, 0.25f, 0.25f)), new ActionCallback((obj)=>{ Destroy(obj); }, icon)));
            yield return new WaitForSeconds(0.2f);
        }
	}

    /// <summary>
    /// Runs one upgrade: sends CmdCannonLvUp, waits on the shared coroutine host for the reply,
    /// then plays tips and animations, re-runs Init, and clears m_LvUPFlg.
    /// </summary>
    IEnumerator cannonLvUp(NTM_Hero cannon)
    {
        m_LvUPFlg = true;
        
		tbl_CannonCost curCost = GameData.GetCannonCost(cannon.id, cannon.level, cannon.Star);
        
		tbl_CannonInfo cannonInfo = GameData.FindCannonInfo(cannon.id);
		tbl_HeroInfo cannonHeroInfo = GameData.FindCharacterInfo(cannonInfo.ID);
		
        
        // The branch is chosen from the level before the request. Level 5 means a star raise,
        // anything lower means a level step.
        if (cannon.level == 5)
        {
            HttpCmd cmd = HttpCmd.CmdCannonLvUp(cannon.index);

            yield return UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
            {
                Debug.Log("setdeflineup: " + strJson);
                if (ret == HttpResult.Success)
                {
                    PELVATIA_Cannon rsp = GameJson.ToObject<PELVATIA_Cannon>(strJson);
                    // Only a success code in the reply body changes the cannon. The star raise
                    // resets level to 0 and adds one Star, so the progress bar starts over.
                    if (rsp.rt == (int)HttpResult.Success)
                    {
						cannon.level = 0;
						cannon.Star++;
						
						PlayerData.UpdateItemChange(rsp.ItemChange, strJson);

						// Loads the star-raise resources, then opens that panel with the cannon
						// table ID read before the request and one looked up after the change.
						StartCoroutine(UICommon.LoadUIRes(UI_CannonStarRaise.GetResName(), () =>
                        {
                            UI_CannonStarRaise cannonStarRase = UIManager.GetCannonStarRaise();
                            
                            tbl_CannonInfo curCannonInfo = GameData.FindCannonInfo(cannon.id);

                            cannonStarRase.Init(cannonInfo.ID, curCannonInfo.ID);

                            NGuiHelper.NGuiPopup(cannonStarRase.gameObject, null);
                        }, null));
                    }
                }
            }, 0));
            
			List<string> strlist = new List<string>();
			// Floating tip showing the cannon name and its Star value as it stands after the
			// reply.
			strlist.Add(string.Format(GameData.GetLocalText("UI_RobGoldCannonInfo", "ItemStarLevelUp"), cannonHeroInfo.Name, cannon.Star));
			
            UI_UpTips.CreateBuoyAim(gameObject, strlist);
			
			// The right-item animation runs alongside, while this coroutine waits only for the
			// left one before rebuilding.
			StartCoroutine(moveItem2(cannon));
			
            yield return StartCoroutine(moveItem1(cannon));
		
            Init(cannon);
            // The formation defence panel re-reads its current cannon after the star change.
            UIManager.GetRobGoldFormationDefence().RefreshCurCannonData();
        }
        else
        {
            HttpCmd cmd = HttpCmd.CmdCannonLvUp(cannon.index);

            yield return UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
            {
                Debug.Log("setdeflineup: " + strJson);
                if (ret == HttpResult.Success)
                {
                    PELVATIA_Cannon rsp = GameJson.ToObject<PELVATIA_Cannon>(strJson);
                    if (rsp.rt == (int)HttpResult.Success)
                    {
						// A successful level step only adds one level and applies the item
						// changes.
						cannon.level++;
						
						PlayerData.UpdateItemChange(rsp.ItemChange, strJson);
                    }
                }
            }, 0));

			List<string> strlist = new List<string>();
			// Tip for the level reached, matching Init's rows: level 1 shows the Skill5 bonus, 2
			// shows Skill6, 3 shows Skill7. Other levels leave the list empty.
			switch (cannon.level)
			{
				case 1:
					strlist.Add(SkillWrapper.FindSkillInfo(cannonHeroInfo.Skill5[0]).Description[0] + "+" + cannonHeroInfo.Skill5[4] + "%");
					break;
				case 2:
					strlist.Add(SkillWrapper.FindSkillInfo(cannonHeroInfo.Skill6[0]).Description[0] + "+" + cannonHeroInfo.Skill6[4] + "%");
					break;
				case 3:
					strlist.Add(SkillWrapper.FindSkillInfo(cannonHeroInfo.Skill7[0]).Description[0] + "+" + cannonHeroInfo.Skill7[4] + "%");
					break;
				case 4:
					break;
				case 5:
					break;
			}
			
            UI_UpTips.CreateBuoyAim(gameObject, strlist);
			
			StartCoroutine(moveItem2(cannon));
			
            yield return StartCoroutine(moveItem1(cannon));
			
            Init(cannon);
        }

		// Waits one more frame before allowing another upgrade.
		yield return null;
        m_LvUPFlg = false;
    }

    /// <summary>
    /// Spawns a single non-looping 3D effect at the "uidata" point, with Z 400 and a -60 degree y
    /// rotation. The source list is cleared first so only this entry is passed. Each created effect
    /// is destroyed 3 seconds after it appears.
    /// </summary>
    private void CreateRareUpEffect()
    {
        m_ModelSourceList.Clear();

        UICommon.UI3DData data = new UICommon.UI3DData();
        data.ModelPath = "Prefabs/Cutscenes/Jinjie/effect_jinjie";
        data.Pos = transform.Find("uidata").position;
        data.Z = 400;
        data.Rot = new Vector3(0, -60, 0);
        data.IsLoop = false;
        data.name = "rareUpEffect";
        data.ActionName = new List<string>();

        m_ModelSourceList.Add(data);

        UICommon.CreateUI3DModel(m_ModelSourceList, this, (GameObject obj)=>
        {
            iAction.AddAction(obj, new ActionSequence(new ActionInterval(3f), new ActionCallback((_obj)=>{
                Destroy(_obj);
            }, obj)));
        });
    }
}
