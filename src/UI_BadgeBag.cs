/*
 * Shows the player's badge bag as a two-column scrolling grid and serves several purposes chosen
 * by BadgeOpenType: browsing, picking a badge for a hero's slot (equip or unequip), picking one
 * badge to improve, or picking many badges to feed into an improvement. InitData sets the mode,
 * builds the rarity drop-down and fills the grid through SetCurBadgeInfo, which filters and sorts
 * PlayerData.Badges and then builds only a window of item objects. Update moves that window as the
 * scroll panel's clip offset changes. Clicks from every button and item go through BtnClick, which
 * sends each one to the right handler. Equip and unequip requests go to the server and leave this
 * screen only when the reply succeeds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_BadgeBag : MonoBehaviour
{
	/// <summary>
	/// Drop-down rows: indexes 0..3 are clones for each rarity and index 4 is the template row, so
	/// a row's list index is the rarity filter value it selects.
	/// </summary>
	private List<GameObject> m_RareItemList;
	private GameObject m_uiDropItem;
	private BadgeType m_BadgeType;
	private BadgeOpenType m_OpenType;
	private int m_CurProperty = 0;
	/// <summary>
	/// Badges that pass the current rarity and type filters, in display order; grid item i always
	/// shows entry i.
	/// </summary>
	private List<NTM_Badge> m_CurBadgeList;
	/// <summary>
	/// Badges picked as improvement material in ImprovedMulti mode, obtained from
	/// UI_BadgeImprovedRight and handed back to it when leaving.
	/// </summary>
	private List<NTM_Badge> m_CurChoosenList;
	/// <summary>
	/// Rarity filter: 0..3 keep only that rarity and 4 keeps all; it also indexes RareLabel and
	/// m_RareItemList.
	/// </summary>
	private int m_CurBadgeRare = 0;
	private UIScrollView m_ScrollView;
	private GameObject m_BtnShow; 
	private GameObject m_BtnShow2; 
	private GameObject m_BtnBack; 
	/// <summary>
	/// Holds the state the next setCurIsShow call will apply, not the current state of the
	/// drop-down.
	/// </summary>
	private bool m_isShow = false;
	private GameObject m_BtnEquip; 
	private GameObject m_BtnUnequip; 
	/// <summary>
	/// One slot per filtered badge; a slot is null while its item lies outside the built window.
	/// </summary>
	private GameObject[] m_uiBadgeList = new GameObject[] {};
	private GameObject m_uiBadgeItem;
	private List<GameObject> m_uiBadgeType;
	private UI_BadgeImprovedLeft m_uiImprovedLeft;
	/// <summary>
	/// First badge index of the built window, or the value last passed to CreateBadgeItem, which
	/// may be negative.
	/// </summary>
	private int m_CurBadgeIndex;
	/// <summary>
	/// Level the improved badge would reach with the current material, as last worked out by
	/// setImprovedLeft.
	/// </summary>
	private int m_BadgeLevel2=0;
	private NTM_Badge m_CurClickBadge;
	/// <summary>
	/// Number of grid items kept alive at once by CreateBadgeItem.
	/// </summary>
	private int BadgeCount = 30;
	static LoadAssetBundle_Callback bos = null;
	/// <summary>
	/// Asset paths released in OnDestroy.
	/// </summary>
	private List<string> m_AssetList = new List<string>();
	/// <summary>
	/// Entries 0..3 are the rarity names and entry 4 is the "All" text, matching the m_CurBadgeRare
	/// values; the texts are looked up when the component is constructed.
	/// </summary>
	private string[] RareLabel=new string[]{GameData.GetLocalText("UI_Transformation","HeroRare1"),
											GameData.GetLocalText("UI_Transformation","HeroRare3"),
											GameData.GetLocalText("UI_Transformation","HeroRare6"),
											GameData.GetLocalText("UI_Transformation","HeroRare10"),
											GameData.GetLocalText("UI_BadgeBag","All")};

	/// <summary>
	/// Asset paths to load before this screen is created, including the ones the improvement left
	/// panel needs.
	/// </summary>
	public static List<string>  GetResName()
	{
		List<string> assetList = new List<string> ();
		assetList.Add ("CoatOfArm/UI_BadgeBag");
		assetList.AddRange (UI_BadgeImprovedLeft.GetResName ());
		return  assetList;
		}

	/// <summary>
	/// Looks up the fixed children, wires their clicks to BtnClick, and builds the four type-filter
	/// buttons by cloning the first one.
	/// </summary>
	private void Awake ()
	{
		//屏幕适配
		UIAnchor buttonAnchor_wen = this.transform.Find("wenzhang").gameObject.GetComponent<UIAnchor>();
		UIAnchor buttonAnchor_fan = this.transform.Find("fanhui").gameObject.GetComponent<UIAnchor>();
		UICommon.SetAnchorPosByScreen (new List<UIAnchor>(){buttonAnchor_wen,buttonAnchor_fan }, this.gameObject, null, true);

		UIManager.CreateUIBg (-1, gameObject, 1.0f);
		m_ScrollView = transform.Find ("items/ScrollView").GetComponent<UIScrollView> ();
		m_ScrollView.movement = UIScrollView.Movement.Vertical;

		m_BtnBack = transform.Find ("fanhui/liaolifanhui").gameObject;
		UIEventListener.Get (m_BtnBack).onClick = BtnClick;
		m_BtnShow = transform.Find ("xialacaidan/xialalanniu/xialaanniu").gameObject;
		UIEventListener.Get (m_BtnShow).onClick = BtnClick;
		m_BtnShow2 = transform.Find ("xialacaidan/xiala_bg").gameObject;
		// The drop-down background gets a 165 by 46 collider so it can take clicks and toggle the
		// list like the arrow button does.
		BoxCollider boxCollider	= m_BtnShow2.AddComponent<BoxCollider>();
		boxCollider.size =new Vector3(165,46,0);
		UIEventListener.Get (m_BtnShow2).onClick = BtnClick;

		m_BtnEquip = transform.Find ("foodLv3/compose/compose_btn").gameObject;
		UIEventListener.Get (m_BtnEquip).onClick = BtnClick;
		m_BtnUnequip = transform.Find ("foodLv3/xiexia/xiexia_btn").gameObject;
		UIEventListener.Get (m_BtnUnequip).onClick = BtnClick;

		m_uiBadgeItem = m_ScrollView.transform.Find ("badge").gameObject;
		m_uiBadgeItem.SetActive (false);

		m_uiBadgeType = new List<GameObject> ();
		m_uiBadgeType.Add (transform.Find ("rareup/item").gameObject);
		m_uiBadgeType [0].transform.Find ("anniu_di").gameObject.SetActive (false);
		// Vertical step between type buttons; clone k is placed k steps from the template, so the
		// buttons' list indexes 0..3 match m_CurProperty values.
		float row_dis = transform.Find ("rareup/pos").localPosition.y - m_uiBadgeType [0].transform.localPosition.y;
		m_uiBadgeType.Add (Instantiate (m_uiBadgeType [0]) as GameObject);
		m_uiBadgeType [1].transform.parent = m_uiBadgeType [0].transform.parent;
		m_uiBadgeType [1].transform.localScale = m_uiBadgeType [0].transform.localScale;
		m_uiBadgeType [1].transform.localPosition = m_uiBadgeType [0].transform.localPosition + new Vector3 (0, row_dis, 0);
		UILabel label  = m_uiBadgeType [1].transform.Find ("qianghua_wenzi").GetComponent<UILabel> ();
		label.text = GameData.GetLocalText ("UI_BadgeBag", "Attack");

		m_uiBadgeType.Add (Instantiate (m_uiBadgeType [0]) as GameObject);
		m_uiBadgeType [2].transform.parent = m_uiBadgeType [0].transform.parent;
		m_uiBadgeType [2].transform.localScale = m_uiBadgeType [0].transform.localScale;
		m_uiBadgeType [2].transform.localPosition = m_uiBadgeType [0].transform.localPosition + new Vector3 (0, row_dis*2, 0);
		label  = m_uiBadgeType [2].transform.Find ("qianghua_wenzi").GetComponent<UILabel> ();
		label.text = GameData.GetLocalText ("UI_BadgeBag", "Defend");

		m_uiBadgeType.Add (Instantiate (m_uiBadgeType [0]) as GameObject);
		m_uiBadgeType [3].transform.parent = m_uiBadgeType [0].transform.parent;
		m_uiBadgeType [3].transform.localScale = m_uiBadgeType [0].transform.localScale;
		m_uiBadgeType [3].transform.localPosition = m_uiBadgeType [0].transform.localPosition + new Vector3 (0, row_dis*3, 0);
		label  = m_uiBadgeType [3].transform.Find ("qianghua_wenzi").GetComponent<UILabel> ();
		label.text = GameData.GetLocalText ("UI_BadgeBag", "Exp");

		m_uiBadgeType [0].transform.Find ("anniu_di").gameObject.SetActive (true);

		for (int i = 0; i < m_uiBadgeType.Count; i++) 
		{
			UIEventListener.Get (m_uiBadgeType [i].transform.Find ("anniu").gameObject).onClick = BtnClick;;
		}
		GameObject light = m_ScrollView.transform.Find("light").gameObject;
		// With its collider removed, the selection highlight placed over a badge cannot take that
		// badge's clicks.
		Destroy(light.GetComponent<BoxCollider>());
		transform.Find("fanhui/guide").gameObject.SetActive(false);
	}

	/// <summary>
	/// Collects the four numbered decoration sprites plus the unnumbered one and passes all five to
	/// the shared background helper.
	/// </summary>
	void SetBg()
	{
		List<UISprite> uisprites = new List<UISprite>();
		for(int i=0;i<4;i++)
		{
			uisprites.Add(transform.Find("huawen"+(i+1)).GetComponent<UISprite>());
		}
		uisprites.Add(transform.Find("huawen").GetComponent<UISprite>());
		NGuiHelper.ChangeUIBackground(uisprites);
		}

	/// <summary>
	/// Resets both filters to "all" before building, so every open starts from the full sorted
	/// list. In ImprovedMulti mode the chosen list and the left panel must exist before
	/// SetCurBadgeInfo, because item setup and sorting read them.
	/// </summary>
	public void InitData(BadgeOpenType openType,BadgeType _type=BadgeType.All)
	{
		m_OpenType = openType;
		m_BadgeType = _type;
		m_CurBadgeRare = 4;
		m_CurProperty = 0;
		if (openType == BadgeOpenType.ImprovedMulti)
		{
			m_CurChoosenList = UI_BadgeImprovedRight.GetChoosenList ();
			m_uiImprovedLeft = UIManager.GetBadgeImprovedLeft (gameObject);
			m_uiImprovedLeft.InitData (UI_BadgeImprovedRight.GetCurBadgeIndex ());
			setImprovedLeft ();
		}

		// Setting false and then toggling hides the drop-down and leaves m_isShow true, so the
		// first click opens it.
		m_isShow = false;
		setCurIsShow ();
		CreateRareItem ();

		SetCurBadgeInfo ();
		setTitleLabelStyle ();
	}


	/// <summary>
	/// Picks the title text for the mode; in ImprovedMulti mode the back button's label reads as a
	/// confirm action, because going back passes the chosen list on.
	/// </summary>
	void setTitleLabelStyle()
	{
		UILabel otherLabel = transform.Find("fanhui/jingyan").GetComponent<UILabel>();
		UILabel transmigrationsLabel =transform.Find("wenzhang/wenzhang_wenzi").GetComponent<UILabel>();
	
		transmigrationsLabel.overflowMethod=UILabel.Overflow.ResizeFreely;
		transmigrationsLabel.pivot=UIWidget.Pivot.Left;


		if (m_OpenType == BadgeOpenType.ImprovedMulti) 
		{
		transmigrationsLabel.text = GameData.GetLocalText("UI_BadgeBag","ChooseBadge");
		otherLabel.text = GameData.GetLocalText("UI_BadgeBag","Confirm");
		}
		else
		{
			transmigrationsLabel.text = GameData.GetLocalText("UI_BadgeBag","MyBadges");
		}

		NGuiHelper.NGuiRebindFont(transmigrationsLabel.transform,"Fonts/FZYHJT");
	}

	/// <summary>
	/// Rebuilds the grid from scratch after a filter change: it destroys all existing items, sizes
	/// the slot array to the new filtered list and builds the first window.
	/// </summary>
	void SetCurBadgeInfo()
	{
		setCurBadgeList(PlayerData.Badges);

		for (int i = 0; i < m_uiBadgeList.Length; i++)
		{
			Destroy (m_uiBadgeList [i]);
		}
		m_uiBadgeList = new GameObject[m_CurBadgeList.Count];
		// Resetting to 0 makes the following CreateBadgeItem(-10) differ from the stored index, so
		// it cannot return early.
		m_CurBadgeIndex = 0;
		// With index -10 the window covers badges 0..19; Update computes the same -10 at clip
		// offset 0, so it builds nothing more until the panel scrolls.
		CreateBadgeItem (-10);
		// The count shows every owned badge, not just the filtered ones.
		SetBadgeNum(PlayerData.Badges.Count);
		SetCurRareLabel ();
		SetBadgeTypeBtn(m_CurProperty);
		UILabel tips = transform.Find ("tips").GetComponent <UILabel> ();

		if(m_CurBadgeList.Count>0)
		{
			tips.gameObject.SetActive(false);
		}
		else
		{
			if(m_CurBadgeRare<4)
				{
				tips.text = string.Format(GameData.GetLocalText("UI_BadgeBag","NoBadge"),RareLabel[m_CurBadgeRare]);
			   }
			else
			{
				tips.text =GameData.GetLocalText("UI_BadgeBag","NoCurBadge");
	
			}
			tips.gameObject.SetActive(true);
		}

		// While user flag 18 is false, the badge with id 71001 is selected if it is in the list,
		// and the method returns at once; otherwise the first item is selected.
		if (PlayerData.GetFlagValue (18) == false) 
		{
		   for(int i = 0;i<m_CurBadgeList.Count;i++)
		   {
				if (m_CurBadgeList[i].id == 71001)
				{
					SetCurClickBadgeInfo (i);	
					return;
				}
		   }
		}
		else 
		{
			SetCurClickBadgeInfo (0);
		}
		// The scroll panel goes back to its starting position so the grid shows from the top.
		m_ScrollView.transform.localPosition = new Vector3 (m_ScrollView.transform.localPosition.x,-38,m_ScrollView.transform.localPosition.z);
		m_ScrollView.GetComponent<UIPanel> ().clipOffset = new Vector2 (0, 0);
		if (m_OpenType == BadgeOpenType.ImprovedMulti) 
		{
			m_ScrollView.transform.Find ("light").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Adds up the experience of every chosen badge and works out how many levels the improved
	/// badge would gain, then shows cost, level range and experience on the left panel. Example
	/// with made-up table values: level 3, exp 40, level-3 need 100, cost 200 gives 240 &gt; 100,
	/// so the level becomes 4 with 140 left over; if level 4 needs 120 the level becomes 5 with 20
	/// left over; if level 5 needs 150 the loop stops at 5.
	/// </summary>
	void setImprovedLeft()
	{		
		int cost = 0;
		for (int i = 0; i < m_CurChoosenList.Count; i++) 
		{
			cost +=SkillWrapper.GetBadgeExp (m_CurChoosenList [i]);
		}
		NTM_Badge badge = SkillWrapper.GetBadgeByIndex (UI_BadgeImprovedRight.GetCurBadgeIndex());
		tbl_BadgeInfo info = GameData.GetBadgeInfoByID (badge.id);
		m_uiImprovedLeft.setBadgeCost (cost);
		int curlvExp = GameData.GetBadgeExpByLevelAndRare (badge.level, info.Rare);
		m_uiImprovedLeft.setExpColorA();
		// A level is gained only when the total is strictly above the current level's need and the
		// badge is below maxBadgeLv.
		if(cost+badge.exp>curlvExp && badge.level<GameConfig.maxBadgeLv)
		{
			m_BadgeLevel2=badge.level+1;
			int overflowExp=cost+badge.exp-curlvExp;
			// Each further level costs its own table amount; the loop never goes past maxBadgeLv.
			for(int i =m_BadgeLevel2;i<GameConfig.maxBadgeLv;i++)
			{
				int _addExp = GameData.GetBadgeExpByLevelAndRare (i, info.Rare);
				if(overflowExp<_addExp){break;}
				m_BadgeLevel2++;
				overflowExp-=_addExp;

			}
			m_uiImprovedLeft.setLevel (GameData.GetLocalText("UI_BadgeImprovedLeft","IntensifyLv"),badge.level,m_BadgeLevel2);
			m_uiImprovedLeft.setBadgeExpAdd (cost, badge.level);
		}
		else
		{
			m_BadgeLevel2=badge.level;
			m_uiImprovedLeft.setBadgeExpAdd (cost, badge.level);
		    m_uiImprovedLeft.setLevel (GameData.GetLocalText("UI_BadgeImprovedLeft","IntensifyLv"),badge.level,badge.level);
		}
		m_uiImprovedLeft.setCueExpLabel (badge.exp, curlvExp);
	}

	/// <summary>
	/// In ImprovedMulti mode, loads the right improvement panel, gives it back the current badge
	/// index and the chosen list, and only then destroys this bag. In other modes, it returns to
	/// the previous screen and marks the left panel's asset for release in OnDestroy.
	/// </summary>
	void returnBack()
	{
		if (m_OpenType == BadgeOpenType.ImprovedMulti) 
		{		
			UIManager.DestroyBadgeImprovedLeft ();
			List<string> assetList = UI_BadgeImprovedRight.GetResName ();
			StartCoroutine (UICommon.LoadUIRes (assetList, () => 
			                                    {
				UI_BadgeImprovedRight badgeImprovedRight = UIManager.GetBadgeImprovedRight();
				badgeImprovedRight.InitData (UI_BadgeImprovedRight.GetCurBadgeIndex(),1);
				badgeImprovedRight.SetChoosenList (m_CurChoosenList);
				UIManager.DestroyBadgeBag ();
			}, null));
		} 
		else 
		{
			m_AssetList.Add ("CoatOfArm/UI_BadgeImprovedLeft");
			UIManager.ReturnLastUI (this, null,true);
		}
	}

	void Update()
	{
		// The escape handler is registered again every frame, so the system back key always acts
		// like the back button here.
		UIManager.SetEscapeCallback<UI_BadgeBag> (() => {
			returnBack ();
		});

		// Each grid row is taken to be 50 units high, and the window starts 10 badges, five rows,
		// before the first visible row. Example: offset -1000 gives -(-20) - 10 = 10, so badges
		// 10..39 are built.
		float offset = m_ScrollView.GetComponent<UIPanel>().clipOffset.y;
		CreateBadgeItem (-Mathf.FloorToInt(offset / 50) - 10);
	}

	/// <summary>
	/// Keeps only the items whose index is in the window [index, index + BadgeCount) and destroys
	/// the rest; it does nothing when the window has not moved. Item i goes in column i % 2 and row
	/// i / 2, measured from the template with spacing taken from the row_pos and col_pos markers.
	/// </summary>
	void CreateBadgeItem(int index)
	{
		if (m_CurBadgeIndex == index) 
		{
			return;
		}
		m_CurBadgeIndex = index;
		for (int i = 0; i < m_CurBadgeList.Count; i++) 
		{
			if (i >= m_CurBadgeIndex && i < m_CurBadgeIndex + BadgeCount) 
			{
				if (m_uiBadgeList [i] == null) 
				{
					float row_dis = m_ScrollView.transform.Find ("row_pos").localPosition.y - m_uiBadgeItem.transform.localPosition.y; 
					float col_dis = m_ScrollView.transform.Find ("col_pos").localPosition.x - m_uiBadgeItem.transform.localPosition.x; 
					GameObject badge = Instantiate (m_uiBadgeItem) as GameObject;
					badge.transform.parent = m_uiBadgeItem.transform.parent;
					badge.transform.localPosition = m_uiBadgeItem.transform.localPosition + 
						new Vector3 (col_dis * (i % 2), row_dis * (i / 2), 0);
					badge.transform.localScale = Vector3.one;
					badge.name = "Badge" + i;
					badge.SetActive (true);

					SetBadgeItem (badge, i);
					m_uiBadgeList [i] = badge;
				}
			} 
			else if (m_uiBadgeList [i] != null) 
			{
				Destroy (m_uiBadgeList [i]);
				m_uiBadgeList [i] = null;
			}
		}
	}

	/// <summary>
	/// Fills one grid item for the badge at this index. In ImprovedMulti mode the hero and position
	/// markers are hidden and the arrow shows only for chosen badges; in other modes the arrow is
	/// hidden and either the equipping hero's icon or the position label is shown.
	/// </summary>
	void SetBadgeItem(GameObject obj,int index)
	{
		UILabel pos_lbl = obj.transform.Find ("weizhuangbei").GetComponent<UILabel> ();
		pos_lbl.overflowMethod = UILabel.Overflow.ResizeFreely;
		UILabel gem_num = obj.transform.Find ("gem_num_lbl").GetComponent<UILabel> ();
		if (m_OpenType == BadgeOpenType.ImprovedMulti) 
		{
			obj.transform.Find ("touxiang").gameObject.SetActive (false);
			gem_num.gameObject.SetActive (false);
			pos_lbl.gameObject.SetActive (false);
			if (!m_CurChoosenList.Contains (m_CurBadgeList [index])) 
			{
				obj.transform.Find ("arrow").gameObject.SetActive (false);
			}
		} 
		else 
		{
			obj.transform.Find ("arrow").gameObject.SetActive (false);
			int equip_hero = SkillWrapper.GetHeroIdByBadgeIndex (m_CurBadgeList [index].index);
			if (equip_hero > 0) 
			{
				pos_lbl.gameObject.SetActive (false);
				UISprite heroicon = obj.transform.Find ("touxiang/touxiang").GetComponent<UISprite> ();
				NGuiHelper.ChangeIconByID (heroicon, equip_hero, string.Empty,false,false);
			} 
			else 
			{
				gem_num.gameObject.SetActive (false);
				obj.transform.Find ("touxiang").gameObject.SetActive (false);
			}
		}
		UISprite combo_icon = obj.transform.Find ("combo_icon").GetComponent<UISprite> ();
		NGuiHelper.ChangeIconByID (combo_icon, m_CurBadgeList [index].id, string.Empty,false,false);

		UILabel level_lbl = obj.transform.Find ("compose_lbl").GetComponent<UILabel> ();
		level_lbl.text = "Lv." + m_CurBadgeList [index].level;
		UILabel name_lbl = obj.transform.Find ("combo_name_lbl").GetComponent<UILabel> ();
		tbl_BadgeInfo badgeinfo = GameData.GetBadgeInfoByID (m_CurBadgeList [index].id);
		name_lbl.text = badgeinfo.Name;
		UISprite combo_frame = obj.transform.Find ("combo_frame").GetComponent<UISprite> ();
		NGuiHelper.ChangeFoodOrEquipSmallFrameByRare (combo_frame, badgeinfo.Rare);	

		// Item clicks reach ClickItemBtn through the last branch of BtnClick.
		UIEventListener.Get (obj).onClick = BtnClick;
	}

	/// <summary>
	/// Keeps a badge only if it matches the rarity filter when that is below 4, and its table Type
	/// equals m_CurProperty when that is above 0, then sorts the result.
	/// </summary>
	void setCurBadgeList(List<NTM_Badge> BadgeList)
	{
		m_CurBadgeList = new List<NTM_Badge> ();
		for (int i = 0; i < BadgeList.Count; i++) 
		{
			tbl_BadgeInfo info = GameData.GetBadgeInfoByID (BadgeList [i].id);
			if (m_CurBadgeRare < 4) 
			{
				if (info.Rare != m_CurBadgeRare) 
				{
					continue;
				}
			}
			if (m_CurProperty > 0) 
			{
			   if (!(info.Type == m_CurProperty)) 
			     {
					continue;
			   	 }
			}
			m_CurBadgeList.Add (BadgeList [i]);
		}
		m_CurBadgeList = SortedBadge (m_CurBadgeList);
	}

	/// <summary>
	/// Gives each badge a weight before sorting: 2 for the badge in the hero slot being edited, 1
	/// for badges equipped on any hero, -1 for free badges. In ImprovedMulti mode the badge being
	/// improved and every equipped badge are left out, so none of them can be chosen as material.
	/// </summary>
	List<NTM_Badge> SortedBadge(List<NTM_Badge> Badges)
	{
		List<AllBadgeInfo> allBadgesInfo = new List<AllBadgeInfo> ();
		List<NTM_Badge> sortedBadges = new List<NTM_Badge> ();
		int badgeIndex = -1;
		if (m_OpenType == BadgeOpenType.Equip || m_OpenType == BadgeOpenType.UnEquip) 
		{
             int heroID =  UI_BadgeSet.GetBadgeHeroID ();
			badgeIndex = SkillWrapper.GetHeroBadgeByIDAndPos (heroID, UI_BadgeSet.GetBadgePosIndex ());
		} 
		else if(m_OpenType == BadgeOpenType.ImprovedMulti)
		{
			badgeIndex = UI_BadgeImprovedRight.GetCurBadgeIndex ();
			// Reloaded here because SetBadgeItem and ClickItemBtn use this list right after
			// sorting.
			m_CurChoosenList = UI_BadgeImprovedRight.GetChoosenList ();
		}
		for (int i = 0; i < Badges.Count; i++) 
		{
			tbl_BadgeInfo info = GameData.GetBadgeInfoByID (Badges [i].id);
			if (badgeIndex == Badges [i].index) 
			{
				if(m_OpenType==BadgeOpenType.ImprovedMulti)
				{
					continue;
			    }
				if (m_OpenType == BadgeOpenType.Equip || m_OpenType == BadgeOpenType.UnEquip) 
				{
					allBadgesInfo.Add (new AllBadgeInfo (Badges [i], info, 2));
				}
			} 
			else if (SkillWrapper.GetHeroIdByBadgeIndex (Badges [i].index) > 0) 
			{
				if (m_OpenType == BadgeOpenType.ImprovedMulti) 
				{
					continue;
				}
				allBadgesInfo.Add (new AllBadgeInfo (Badges [i], info, 1));
			} 
			else 
			{
				allBadgesInfo.Add (new AllBadgeInfo (Badges [i], info, -1));
			}
		}
		allBadgesInfo.Sort (sortedFunc);
		for (int i = 0; i < allBadgesInfo.Count; i++)
		{
			sortedBadges.Add (allBadgesInfo [i].Badge);
		}
		return sortedBadges;
	}

	/// <summary>
	/// Orders descending by weight, then rarity, then level, then id; it returns 1 when info1 has
	/// the smaller value, which puts info1 later.
	/// </summary>
	static int  sortedFunc(AllBadgeInfo info1,AllBadgeInfo info2)
	{
		if (info1.Weight < info2.Weight)  
		{
			return 1;
		} 
		else if (info1.Weight > info2.Weight) 
		{
			return -1;
		} 
		else if (info1.BadgeInfo.Rare < info2.BadgeInfo.Rare) 
		{
			return 1;
		} 
		else if (info1.BadgeInfo.Rare > info2.BadgeInfo.Rare) 
		{
			return -1;
		} 
		else if (info1.Badge.level < info2.Badge.level) 
		{
			return 1;
		} 
		else if (info1.Badge.level > info2.Badge.level) 
		{
			return -1;
		} 
		else if (info1.Badge.id < info2.Badge.id) 
		{
			return 1;
		} 
		else if (info1.Badge.id > info2.Badge.id) 
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Marks the selected rarity row and copies that row's colour and text onto the drop-down
	/// header label.
	/// </summary>
	void SetCurRareLabel()
	{
		for (int i = 0; i < m_RareItemList.Count; i++) 
		{
			m_RareItemList [i].transform.Find ("tiao/xuanzhong").gameObject.SetActive (false);
		}
		m_RareItemList [m_CurBadgeRare].transform.Find ("tiao/xuanzhong").gameObject.SetActive (true);
		UILabel label = transform.Find ("xialacaidan/pinzhi_wenzi").GetComponent<UILabel> ();
		label.SetDimensions (80, 30);
		label.overflowMethod = UILabel.Overflow.ResizeHeight;
		setLabelInfo (m_CurBadgeRare,label);	
	}

	/// <summary>
	/// Highlights only the type button at index; index must be 0..3.
	/// </summary>
	void SetBadgeTypeBtn(int index)
	{
		for (int i = 0; i < m_uiBadgeType.Count; i++) 
		{
			m_uiBadgeType [i].transform.Find ("anniu_di").gameObject.SetActive (false);
		}
		m_uiBadgeType [index].transform.Find ("anniu_di").gameObject.SetActive (true);
		}

	void SetBadgeNum(int num)
	{
		UILabel label = transform.Find ("wenzhang/yingxiongjieshao").GetComponent<UILabel> ();
		label.overflowMethod=UILabel.Overflow.ResizeFreely;
		label.text = string.Format (GameData.GetLocalText ("UI_BadgeBag","BagNum"), num);
	}

	/// <summary>
	/// Depths are set for the scroll view and the drop-down list.
	/// </summary>
	void Start ()
	{
		UIManager.SetDepth (m_ScrollView.gameObject);
		UIManager.SetDepth (transform.Find ("xialacaidan/xialaliebiao").gameObject);
	}

	/// <summary>
	/// Unregisters this screen and releases any assets queued in m_AssetList.
	/// </summary>
	void OnDestroy()
	{
		UIManager.RemoveDict<UI_BadgeBag> ();
		UICommon.ReleaseAssetFromDict (m_AssetList);
	}

	/// <summary>
	/// Builds the rarity drop-down: four clones stacked one, two, three and four steps from the
	/// template, named "0".."3", then the template itself as the "All" row at index 4. Each row's
	/// "moren" child is wired to BtnClick, which finds the row by its list index.
	/// </summary>
	void CreateRareItem()
	{
		UIManager.SetDepth (transform.Find ("xialacaidan/xialaliebiao").gameObject);
		m_RareItemList = new List<GameObject> ();
		m_uiDropItem = transform.Find ("xialacaidan/xialaliebiao/xialatiao").gameObject;
		float row_dis = transform.Find ("xialacaidan/xialaliebiao/zhuobiao").localPosition.y - m_uiDropItem.transform.localPosition.y;
		for(int i =0;i<4;i++)
		{
			GameObject obj = Instantiate(m_uiDropItem) as GameObject;
			obj.transform.parent = m_uiDropItem.transform.parent;
			obj.transform.localScale = m_uiDropItem.transform.localScale;
			obj.transform.localPosition = m_uiDropItem.transform.localPosition+new Vector3(0,row_dis*(i+1),0);
			obj.name = i.ToString();
			UILabel label = obj.transform.Find("tiao/quanbu").GetComponent<UILabel>();
			setLabelInfo(i,label);
			obj.transform.Find ("tiao/xuanzhong").gameObject.SetActive (false);
			m_RareItemList.Add(obj);
			UIEventListener.Get(obj.transform.Find("tiao/moren").gameObject).onClick = BtnClick;
		}
		m_RareItemList.Add(m_uiDropItem);
		UILabel label1 = m_uiDropItem.transform.Find("tiao/quanbu").GetComponent<UILabel>();
		setLabelInfo(4,label1);
		UIEventListener.Get(m_uiDropItem.transform.Find("tiao/moren").gameObject).onClick=BtnClick;

	}
	/// <summary>
	/// Colours the label for rarity 0..3 and uses white for any other index; index must stay within
	/// RareLabel's 0..4.
	/// </summary>
	void setLabelInfo(int index,UILabel label)
	{
		switch(index)
		{
		case 0:label.color=new Color(0.388f,0.96f,0.784f);
			break;
		case 1:label.color=new Color(0.306f,0.84f,1f);
			break;
		case 2:label.color=new Color(0.89f,0.376f,1f);
			break;
		case 3:label.color=new Color(1f,0.604f,0.086f);
			break;
		default:label.color=new Color(1f,1f,1f);
			break;
		}
		label.text=RareLabel[index];
		NGuiHelper.SetLabelFont(label,1,Color.black,"FZHTJW");
	}

	/// <summary>
	/// Shows the up or down arrow and the list according to m_isShow, then flips it so the next
	/// call does the opposite.
	/// </summary>
	void setCurIsShow()
	{
		transform.Find ("xialacaidan/xialalanniu/sanjiaoshang").gameObject.SetActive (m_isShow);
		transform.Find ("xialacaidan/xialalanniu/sanjiaoxia").gameObject.SetActive (!m_isShow );
		transform.Find ("xialacaidan/xialaliebiao").gameObject.SetActive (m_isShow);
		m_isShow = !m_isShow;
	}

	/// <summary>
	/// Moves the highlight onto the item at index and fills the detail panel with that badge's
	/// icon, level, name and frame. The action buttons follow the mode: unequip for the badge
	/// already in the edited slot, disabled equip for a badge the same hero has in another slot,
	/// enabled equip otherwise, an equip button relabelled to "Improve" in SelecteOne mode, and no
	/// buttons in other modes.
	/// </summary>
	void SetCurClickBadgeInfo(int index)
	{
		GameObject light = m_ScrollView.transform.Find("light").gameObject;
		if (m_CurBadgeList.Count == 0) 
		{
			light.SetActive(false);
			return;
		}
		else 
		{
			light.SetActive(true);
		}
		// The item at index must already be built, because its position places the highlight.
		light.transform.localPosition = m_uiBadgeList [index].transform.localPosition;
		m_CurClickBadge = m_CurBadgeList [index];
		UISprite food_icon = transform.Find ("foodLv3/uidata/icon") .GetComponent<UISprite> ();
		NGuiHelper.ChangeIconByID (food_icon, m_CurClickBadge.id, string.Empty,false,false);
		UILabel num_tag = transform.Find ("foodLv3/data/num_tag") .GetComponent <UILabel>();
		num_tag.text = "Lv." + m_CurClickBadge.level;
		UILabel card_name = transform.Find ("foodLv3/data/name") .GetComponent <UILabel>();
		tbl_BadgeInfo badgeinfo = GameData.GetBadgeInfoByID (m_CurClickBadge.id);
		card_name.text = badgeinfo.Name;
		UISprite food_frame = transform.Find ("foodLv3/uidata/frame") .GetComponent<UISprite> ();
		NGuiHelper.ChangeFoodOrEquipSmallFrameByRare (food_frame, badgeinfo.Rare);	
		if (m_OpenType == BadgeOpenType.Equip || m_OpenType == BadgeOpenType.UnEquip) 
		{
			int heroID =  UI_BadgeSet.GetBadgeHeroID ();
			int curEquipBadgeIndex = SkillWrapper.GetHeroBadgeByIDAndPos (heroID, UI_BadgeSet.GetBadgePosIndex ());
			List<NTM_Badge> equipBadges = SkillWrapper.GetHeroBadgesByID (heroID);
			if (m_CurClickBadge.index == curEquipBadgeIndex) 
			{
				m_BtnEquip.transform.parent.gameObject.SetActive (false);
				m_BtnUnequip.transform.parent.gameObject.SetActive (true);
			} 
			else 
			{
				if (equipBadges.Contains (m_CurClickBadge))
				{
					m_BtnEquip.transform.parent.gameObject.SetActive (true);
					m_BtnUnequip.transform.parent.gameObject.SetActive (false);
					UIButton btn = m_BtnEquip.GetComponent<UIButton>();
					btn.isEnabled = false;
					
				} 
				else 
				{
					m_BtnEquip.transform.parent.gameObject.SetActive (true);
					m_BtnUnequip.transform.parent.gameObject.SetActive (false);
					UIButton btn = m_BtnEquip.GetComponent<UIButton>();
					btn.isEnabled = true;
				}
			}
		}
		else if(m_OpenType==BadgeOpenType.SelecteOne)
		{
			m_BtnEquip.transform.parent.gameObject.SetActive (true);
			m_BtnUnequip.transform.parent.gameObject.SetActive (false);
			UILabel label = m_BtnEquip.transform.parent.Find ("compose_lbl").GetComponent<UILabel> ();
			label.text = GameData.GetLocalText("UI_BadgeBag","Improve");
		}
		else
		{
			m_BtnEquip.transform.parent.gameObject.SetActive (false);
			m_BtnUnequip.transform.parent.gameObject.SetActive (false);
		}
		UILabel pro_lbl0 = transform.Find ("foodLv3/data/pro0").GetComponent<UILabel> ();
		pro_lbl0.overflowMethod = UILabel.Overflow.ResizeFreely;
		pro_lbl0.pivot =  UIWidget.Pivot.Left;
		UILabel pro_lbl1 = transform.Find ("foodLv3/data/pro1").GetComponent<UILabel> ();
		pro_lbl1.overflowMethod = UILabel.Overflow.ResizeFreely;
	}

	/// <summary>
	/// Finds which built item was clicked and selects it. In ImprovedMulti mode the click instead
	/// toggles the badge in the chosen list: it removes a chosen badge, and adds a new one only
	/// while fewer than 30 are chosen and the projected level is still below maxBadgeLv; each
	/// change reruns setImprovedLeft.
	/// </summary>
	void ClickItemBtn(GameObject obj)
	{
		for (int i = 0; i < m_uiBadgeList.Length; i++)
		{
			if (m_uiBadgeList [i]!=null) 
			{
				if (obj == m_uiBadgeList [i]) 
				{
					SetCurClickBadgeInfo (i);
					if (m_OpenType == BadgeOpenType.ImprovedMulti) 
					{
						m_ScrollView.transform.Find ("light").gameObject.SetActive(false);
						if (m_CurChoosenList.Contains (m_CurBadgeList [i]))
						{
							m_uiBadgeList [i].transform.Find ("arrow").gameObject.SetActive (false);
							m_CurChoosenList.Remove(m_CurBadgeList [i]);
							setImprovedLeft ();
						}
						else if (m_CurChoosenList.Count<30) 
						{
							if(m_BadgeLevel2<GameConfig.maxBadgeLv)
							{
								m_uiBadgeList [i].transform.Find ("arrow").gameObject.SetActive (true);
								m_CurChoosenList.Add(m_CurBadgeList [i]);
								setImprovedLeft ();
							}
							else
							{
								UI_Tips.MessageHint(null,GameData.GetLocalText("UI_BadgeImprovedLeft","LevelMax"));
						    }
						}
						else
						{
							UI_Tips.MessageHint(this.gameObject,GameData.GetLocalText("UI_BadgeImprovedRight","ChoosenNumMax"));
						}
					} 
					return;
				}
			}
		}
	}

	/// <summary>
	/// Branch order matters: the fixed buttons come first, then rarity rows, found by the child
	/// name "moren", then type buttons, and any other object is treated as a grid item. Grid items
	/// are named "Badge" plus a number, so they never match "moren".
	/// </summary>
	void BtnClick(GameObject obj)
	{
		if (obj == m_BtnBack) 
		{
			returnBack ();
		} 
		else if (obj == m_BtnShow||obj==m_BtnShow2) 
		{
			setCurIsShow ();
		} 
		else if (obj == m_BtnEquip) 
		{
			if (m_OpenType == BadgeOpenType.Equip || m_OpenType == BadgeOpenType.UnEquip) 
			{
				EquipBadge (m_CurClickBadge.index);
			} 
			else if (m_OpenType == BadgeOpenType.SelecteOne) 
			{
				List<string> assetList = UI_BadgeImprovedRight.GetResName ();
				StartCoroutine (UICommon.LoadUIRes (assetList, () => 
				                                    {
					UI_BadgeImprovedRight badgeImprovedRight = UIManager.GetBadgeImprovedRight();
					badgeImprovedRight.InitData (m_CurClickBadge.index,1);
					UIManager.DestroyBadgeBag ();
				}, null));
			}
		} 
		else if (obj == m_BtnUnequip) 
		{
			UnequipBadge (m_CurClickBadge.index);
		} 
		else if(obj.name.Equals("moren"))
		{
			for(int i = 0;i<m_RareItemList.Count;i++)
			{
				if(obj==m_RareItemList[i].transform.Find("tiao/moren").gameObject)
				{
					setCurIsShow();
					// The row's list index becomes the rarity filter, so row 4, the template,
					// means all rarities.
					m_CurBadgeRare=i;
					SetCurBadgeInfo();
					return;
			}
			}
		}	
		else 
		{
			for (int i = 0; i < m_uiBadgeType.Count; i++) 
			{
				if (m_uiBadgeType [i].transform.Find ("anniu").gameObject == obj) 
				{
					m_CurProperty = i;
					SetCurBadgeInfo ();
					return;
				}
			}
			ClickItemBtn (obj);
		}
	}

	/// <summary>
	/// Refuses when the hero already has a badge with the same id in a different slot, then asks
	/// the server to equip. On success it sets user flag 18 if needed and returns to the previous
	/// screen, destroying this bag; on failure it only logs the error.
	/// </summary>
	void EquipBadge(int index)
	{		
		NTM_Hero hero = HeroWrapper.GetHeroByID (UI_BadgeSet.GetBadgeHeroID());
		NTM_Badge badge = SkillWrapper.GetBadgeByIndex (index);
		for (int i = 0; i < hero.Badge [1].Length; i++) 
		{
			NTM_Badge curEquipBadge = SkillWrapper.GetBadgeByIndex (hero.Badge [1] [i]);
			if (curEquipBadge != null && badge.id == curEquipBadge.id && UI_BadgeSet.GetBadgePosIndex () != i) 
			{
				UI_Tips.MessageHint(this.gameObject,GameData.GetLocalText("UI_BadgeBag","CannotEquip"));
				return;
			}
		}
		HttpCmd cmd = HttpCmd.CmdEquipBadge (index, 1, UI_BadgeSet.GetBadgePosIndex (), hero.index);
		StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
		{
			Debug.Log("EquipBadge: " + strJson);
			if(ret == HttpResult.Success)
			{
				PELVATIA_EquipBadge response = GameJson.ToObject<PELVATIA_EquipBadge>(strJson);
				if (response.rt ==(int)HttpResult.Success)  
				{
					Debug.Log ("EquipBadge: " + index+"  pos:"+UI_BadgeSet.GetBadgePosIndex ()+"  HeroIndex:"+hero.index);
					if (PlayerData.GetFlagValue (18) == false) 
					{
						UserData.SetUserData (18, true);
					}
					UIManager.ReturnLastUI (this, () => 
					                        {
						UIManager.DestroyBadgeBag ();
					},true);
				}
				else 
				{
					Debug.Log(response.err);
				}
			}
		}, 0, 6f, true));
	}

	/// <summary>
	/// Asks the server to clear the edited slot; on success it applies the item changes in the
	/// reply and then returns to the previous screen, destroying this bag.
	/// </summary>
	void UnequipBadge(int index)
	{
		NTM_Hero hero = HeroWrapper.GetHeroByID (UI_BadgeSet.GetBadgeHeroID());
		Debug.Log ("UnequipBadge:   pos:"+UI_BadgeSet.GetBadgePosIndex ()+"  HeroIndex:"+hero.index);
		HttpCmd cmd = HttpCmd.CmdUnequipBadge (index, UI_BadgeSet.GetBadgePosIndex (), hero.index);
		StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
		                                {
			Debug.Log("UnequipBadge: " + strJson);
			if(ret == HttpResult.Success)
			{
				PELVATIA_EquipBadge response = GameJson.ToObject<PELVATIA_EquipBadge>(strJson);
				if (response.rt == (int)HttpResult.Success) 
				{
					PlayerData.UpdateItemChange(response.ItemChange,strJson);
					UIManager.ReturnLastUI (this, () => 
					                        {
						UIManager.DestroyBadgeBag ();
					},true);
				}
				else
				{
					Debug.Log(response.err);
				}
			}
		}, 0, 6f, true));

	}
}
