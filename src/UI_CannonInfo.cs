/*
 * Builds and runs the cannon screen: a scrolling list of every cannon on the right and a detail
 * panel on the left with a level/rarity tab and a star/skill tab. CreateUI loads the prefab, turns
 * each visible cannon table row plus the player's owned record into a CannonData, sorts the list
 * and passes it to initData, which fills the list through initRight and opens the first tab
 * through refreshTab and initLeft. The right list keeps at most six row objects, and Update calls
 * refreshCannonObj every frame to move a row that scrolled out to the other end and rebind it to
 * the next or previous entry of m_CannonInfoList. The unlock, level-up, rarity-up and star-up
 * buttons send HTTP requests, and on a successful reply resetCannonInfo rebuilds that cannon's
 * data and redraws its row and the left panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_CannonInfo : MonoBehaviour {
	/// <summary>
	/// Scroll view holding the rows; its local y is added to a row's local y to get the row's
	/// scrolled position, and initLeft sets its name to the active tab index.
	/// </summary>
	private GameObject m_ScrollView;
	
	/// <summary>
	/// Hidden template row cloned for every list row; its position is slot 0.
	/// </summary>
	private GameObject m_ItemObj;
	
	/// <summary>
	/// Tab buttons in tab order; index 0 shows level and rarity, index 1 shows stars and skills,
	/// and this index is passed to initLeft as type.
	/// </summary>
	private List<GameObject> m_TabBtnList = new List<GameObject>();
	/// <summary>
	/// m_IconList, m_SkillList and m_LeftStarList hold objects created for the left panel; each
	/// initLeft call destroys and refills them so redraws don't pile up copies.
	/// </summary>
	private List<GameObject> m_IconList = new List<GameObject>();
	private List<GameObject> m_SkillList = new List<GameObject>();
	private List<GameObject> m_LeftStarList = new List<GameObject>();
	/// <summary>
	/// Stars and description lines created inside each row object, keyed by that row so
	/// refreshCannonItem can destroy them before a recycled row is rebound.
	/// </summary>
	private Dictionary<GameObject, List<GameObject>> m_CannonObjStar = new Dictionary<GameObject, List<GameObject>>();
	private Dictionary<GameObject, List<GameObject>> m_CannonObjDes = new Dictionary<GameObject, List<GameObject>>();
	
	/// <summary>
	/// Vertical step between rows, taken from the pos marker minus the template row; row i sits at
	/// the template y plus i times this value.
	/// </summary>
	private float m_DeltaY;
	
	/// <summary>
	/// Full sorted list of cannons; m_ObjIndex1 and m_ObjIndex2 index into it.
	/// </summary>
	private List<CannonData> m_CannonInfoList = new List<CannonData>();
	/// <summary>
	/// Data for every cannon whose row has been bound so far. Entries are added as rows scroll in
	/// and are never removed, and click handlers read from it by ID.
	/// </summary>
	private Dictionary<int, CannonData> m_CannonInfoDict = new Dictionary<int, CannonData>();
	/// <summary>
	/// Cannon ID to the row object currently showing it; holds at most six entries and is rekeyed
	/// whenever refreshCannonObj rebinds a row.
	/// </summary>
	private Dictionary<int, GameObject> m_CannonObjDict = new Dictionary<int, GameObject>();
	
	/// <summary>
	/// ID shown in the left panel. It stays -1 until initLeft draws an owned cannon, which makes
	/// refreshTab fall back to the first dictionary entry.
	/// </summary>
	private int m_CurLeftID = -1;
	/// <summary>
	/// Tab index last drawn on the left, reused when a row click or a server reply redraws the
	/// panel.
	/// </summary>
	private int m_CurLeftType;
	/// <summary>
	/// Recycling thresholds set in Awake, one step before slot 0 and at slot 5, compared against a
	/// row's scrolled y.
	/// </summary>
	private float m_ObjRefresh1;
	private float m_ObjRefresh2;
	/// <summary>
	/// List indices of the first and last entries currently bound to row objects; each recycle
	/// moves both by one.
	/// </summary>
	private int m_ObjIndex1;
	private int m_ObjIndex2;
	/// <summary>
	/// Original colour of the row's status label, restored when a row shows a locked cannon after
	/// it showed the green blinking text.
	/// </summary>
	private Color m_UnlockTextColor;
	
	/// <summary>
	/// Number of star slots drawn for each cannon in the row and in the left panel.
	/// </summary>
	public static int CannonMaxStar = 5;
	
	/// <summary>
	/// Prefab path list used both to load the screen and to release it in OnDestroy.
	/// </summary>
	public static List<string> GetResName()
	{
		return new List<string>{"Expedition/UI_CannonInfo"};
	}
	
	/// <summary>
	/// Comparison for List.Sort that places every unlocked cannon before every locked one. For
	/// example, unlocked honors 100 and 300 and locked honors 500 and 200 sort as 300, 100, 200,
	/// 500.
	/// </summary>
	private static int sortData(CannonData a, CannonData b)
	{
		//未解锁的按照荣誉要求从低到高排序
		//已解锁按照荣誉要求从高到低排序
		
		if((a.isUnlock == false) && (b.isUnlock == true))
		{
			return 1;
		}
		else if((a.isUnlock == false) && (b.isUnlock == false))
		{
			if(a.UnlockHonor > b.UnlockHonor)
			{
				return 1;
			}
			else if(a.UnlockHonor == b.UnlockHonor)
			{
				return 0;
			}
			
			return -1;
		}
		else if((a.isUnlock == true) && (b.isUnlock == true))
		{
			if(a.UnlockHonor < b.UnlockHonor)
			{
				return 1;
			}
			else if(a.UnlockHonor == b.UnlockHonor)
			{
				return 0;
			}
			
			return -1;
		}
		
		// Reached only when a is unlocked and b is locked, which puts a first.
		return -1;
	}
	
	/// <summary>
	/// Fills CurInfo with the stats at the current level and rarity, and NextInfo with the stats
	/// after the next step plus that step's cost lists. At the level cap the next step is a rarity
	/// raise; otherwise it is one level.
	/// </summary>
	private static CannonData InitInfo(CannonData cannonData, NTM_Hero nInfo, tbl_HeroInfo lInfo)
	{
		BattleCannon battleCannon = new BattleCannon(nInfo.id, nInfo.Star, nInfo.level, nInfo.Rare);
		
		tbl_Cannon_Lvup cannonLvup = GameData.GetCannonLvup(nInfo.level);
		tbl_Cannon_Rareup cannonRareup = GameData.GetCannonRareup(nInfo.Rare);
		
		cannonData.CurInfo = new CannonDetailInfo();
		cannonData.CurInfo.CurLv = nInfo.level;
		// MaxLv is indexed by rarity, so the table needs an entry for the current rarity and, at
		// the cap, for the next one.
		cannonData.CurInfo.MaxLv = lInfo.MaxLv[nInfo.Rare];
		cannonData.CurInfo.Atk = battleCannon.Atk;
		cannonData.CurInfo.Def = battleCannon.Def;
		cannonData.CurInfo.Spe = (int)battleCannon.Speed;
		cannonData.CurInfo.Hp = battleCannon.MaxHP;
		
		if(cannonData.CurInfo.CurLv == cannonData.CurInfo.MaxLv) //即将突破
		{
			// When Rare is above 16, NextInfo and the cost lists stay null, and initLeft shows
			// that as the top-rarity state with the rarity button disabled.
			if(nInfo.Rare <= 16) //如果没有到最高级
			{
				// The level stays the same and only the rarity goes up by one.
				BattleCannon nextBattleCannon = new BattleCannon(nInfo.id, nInfo.Star, nInfo.level, nInfo.Rare + 1);
				
				cannonData.NextInfo = new CannonDetailInfo();
				cannonData.NextInfo.CurLv = nInfo.level;
				cannonData.NextInfo.MaxLv = lInfo.MaxLv[nInfo.Rare + 1];
				cannonData.NextInfo.Atk = nextBattleCannon.Atk;
				cannonData.NextInfo.Def = nextBattleCannon.Def;
				cannonData.NextInfo.Spe = (int)nextBattleCannon.Speed;
				cannonData.NextInfo.Hp = nextBattleCannon.MaxHP;
				
				cannonData.LvUpCostID = new List<int>();
				cannonData.LvUpCostNum = new List<int>();
				
				// Costs come from the current rarity's rare-up row as parallel arrays and stop at
				// the first -1 item. For example, Item {a, b, -1, c} gives two cost entries.
				for(int i = 0; i < cannonRareup.Item.Length; ++i)
				{
					if(cannonRareup.Item[i] == -1)
					{
						break;
					}
					
					cannonData.LvUpCostID.Add(cannonRareup.Item[i]);
					cannonData.LvUpCostNum.Add(cannonRareup.Number[i]);
				}
			}
		}
		else
		{
			// Below the cap, NextInfo describes the same rarity one level higher.
			BattleCannon nextBattleCannon = new BattleCannon(nInfo.id, nInfo.Star, nInfo.level + 1, nInfo.Rare);
				
			cannonData.NextInfo = new CannonDetailInfo();
			cannonData.NextInfo.CurLv = nInfo.level + 1;
			cannonData.NextInfo.MaxLv = lInfo.MaxLv[nInfo.Rare];
			cannonData.NextInfo.Atk = nextBattleCannon.Atk;
			cannonData.NextInfo.Def = nextBattleCannon.Def;
			cannonData.NextInfo.Spe = (int)nextBattleCannon.Speed;
			cannonData.NextInfo.Hp = nextBattleCannon.MaxHP;
			
			cannonData.LvUpCostID = new List<int>();
			cannonData.LvUpCostNum = new List<int>();
				
			// A level step always costs one item type, and its count column is chosen by the
			// cannon's Tier, from 0 to 3.
			cannonData.LvUpCostID.Add(cannonLvup.ItemID);
			
			switch(lInfo.Tier)
			{
			case 0:
				cannonData.LvUpCostNum.Add(cannonLvup.Num_Tier0);
				break;
			case 1:
				cannonData.LvUpCostNum.Add(cannonLvup.Num_Tier1);
				break;
			case 2:
				cannonData.LvUpCostNum.Add(cannonLvup.Num_Tier2);
				break;
			case 3:
				cannonData.LvUpCostNum.Add(cannonLvup.Num_Tier3);
				break;
			}
		}
		
		return cannonData;
	}
	
	/// <summary>
	/// Builds the CannonData for one cannon. nInfo is the player's owned record and is null when
	/// the cannon isn't owned; in that case stars and rarity are 0, CurInfo and NextInfo stay null
	/// and the base LookID is used.
	/// </summary>
	private static CannonData setCannonInfo(NTM_Hero nInfo, tbl_HeroInfo lInfo, tbl_CannonInfo cannonInfo)
	{
		int rareLvLimit = 0;
		
		if(nInfo != null)
		{
			tbl_Cannon_Rareup cannonRareUp = GameData.GetCannonRareup(nInfo.Rare);
			rareLvLimit = cannonRareUp.Lvlimit;
		}
		
		CannonData cannon = new CannonData();
		
		cannon.ID = lInfo.ID;
		// isGet marks ownership, and isUnlock below marks whether the cannon may be unlocked or is
		// already owned.
		cannon.isGet = (nInfo == null ? false : true);
		
		if(nInfo != null)
		{
			cannon.isUnlock = true;
		}
		else
		{
			// An unowned cannon counts as unlocked once total honor reaches the requirement. For
			// example, honor 500 against a requirement of 500 unlocks it, while 499 doesn't.
			cannon.isUnlock = (PlayerData.AllHonor < lInfo.Unlock ? false : true);
		}
		
		cannon.Des = new List<string>(cannonInfo.WeaponFeature);
		// Owned cannons take their look from LookIDs indexed by the current star count.
		cannon.LookID = (nInfo == null ? lInfo.LookID : lInfo.LookIDs[nInfo.Star]);
		cannon.Name = lInfo.Name;
		cannon.Rare = (nInfo == null ? 0 : nInfo.Rare);
		cannon.RareLvLimit = rareLvLimit;
		cannon.Star = (nInfo == null ? 0 : nInfo.Star);
		cannon.StarUpItemID = lInfo.SpiritID;
		// When the cannon isn't owned, the star-up cost is looked up for star 1.
		cannon.StarUpItemNum = HeroWrapper.FindHeroEvoCost(cannonInfo.ID, (nInfo == null ? 1 : nInfo.Star));
		cannon.Skill = new List<CannonSkill>();
		cannon.UnlockHonor = lInfo.Unlock;
		
		// Three skills are read from the first entry of Skill1 to Skill3, and their unlock star
		// counts from SkillOpen entries 1 to 3.
		CannonSkill skillOne = new CannonSkill();
		tbl_SkillInfo skillInfoOne = GameData.FindSkillInfo(lInfo.Skill1[0]);
		skillOne.Name = skillInfoOne.Name;
		skillOne.UnlockStar = lInfo.SkillOpen[1];
		skillOne.Des = skillInfoOne.Description[0];
		skillOne.LookID = skillInfoOne.LookID;
		cannon.Skill.Add(skillOne);
		
		CannonSkill skillTwo = new CannonSkill();
		tbl_SkillInfo skillInfoTwo = GameData.FindSkillInfo(lInfo.Skill2[0]);
		skillTwo.Name = skillInfoTwo.Name;
		skillTwo.UnlockStar = lInfo.SkillOpen[2];
		skillTwo.Des = skillInfoTwo.Description[0];
		skillTwo.LookID = skillInfoTwo.LookID;
		cannon.Skill.Add(skillTwo);
		
		CannonSkill skillThree = new CannonSkill();
		tbl_SkillInfo skillInfoThree = GameData.FindSkillInfo(lInfo.Skill3[0]);
		skillThree.Name = skillInfoThree.Name;
		skillThree.UnlockStar = lInfo.SkillOpen[3];
		skillThree.Des = skillInfoThree.Description[0];
		skillThree.LookID = skillInfoThree.LookID;
		cannon.Skill.Add(skillThree);
		
		if(nInfo != null)
		{
			// Only owned cannons get stats and costs; initLeft returns before reading them for
			// unowned ones.
			cannon = InitInfo(cannon, nInfo, lInfo);
		}
		
		return cannon;
	}
	
	/// <summary>
	/// Static entry point that loads the prefab and, once the UI instance exists, builds, sorts and
	/// shows the data.
	/// </summary>
	public static void CreateUI()
	{
		UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), delegate
			{
				UI_CannonInfo uiCannonInfo = UIManager.GetCannonInfo();
				
				List<CannonData> cannonList = new List<CannonData>();
				List<tbl_CannonInfo> sList = GameData.FindCannonInfo();
				
				for(int i = 0; i < sList.Count; ++i)
				{
					// Null for cannons the player doesn't own, and setCannonInfo branches on that.
					NTM_Hero nInfo = HeroWrapper.GetCannonById(sList[i].ID);
					tbl_HeroInfo lInfo = GameData.FindCharacterInfo(sList[i].ID);
					
					if(lInfo.handbook == 0) //0表示隐藏
					{
						continue;
					}
					
					CannonData cannon = setCannonInfo(nInfo, lInfo, sList[i]);
					
					cannonList.Add(cannon);
				}
				
				// The list is sorted before initData so the scroll rows follow sortData order.
				cannonList.Sort(sortData);
					
				uiCannonInfo.initData(cannonList);
			}
			));
	}
	
	void Awake()
	{
		// Anchors the title, help, back and top-right groups to the screen.
		UICommon.SetAnchorPosByScreen(
			new List<UIAnchor>{this.transform.Find("taitoubiaoti").GetComponent<UIAnchor>(),
												this.transform.Find("shuoming").GetComponent<UIAnchor>(),
												this.transform.Find("fanhui").GetComponent<UIAnchor>(),
												this.transform.Find("topright").GetComponent<UIAnchor>()},
			this.gameObject
		);
		
		UIManager.GrayShadeBg(-1, this.gameObject, 0.7f);
		
		///---帮助按钮---///
		UIEventListener.Get(this.transform.Find ("shuoming/shuoming_icon").gameObject).onClick = (GameObject _obj) => {
			// The help panel is opened with this screen's name as its key.
			StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName(), ()=>{
				UIManager.GetGameIntroduction().InitData("UI_CannonInfo");
			}));
		};

		//【返回】按钮
		UIEventListener.Get(this.transform.Find ("fanhui/btn_fanhui").gameObject).onClick = (GameObject _obj) => {
			returnBack();
		};
		
		m_ScrollView = this.transform.Find ("fang/huopaofenye/ScrollView").gameObject;
		// Row template inside the scroll view; it is hidden so only its clones are visible.
		m_ItemObj = this.transform.Find ("fang/huopaofenye/ScrollView/huopaixinxi").gameObject;
		
		m_ItemObj.SetActive(false);
		
		m_DeltaY = this.transform.Find ("fang/huopaofenye/ScrollView/pos").localPosition.y - this.transform.Find ("fang/huopaofenye/ScrollView/huopaixinxi").localPosition.y;
		
		// The tab in the prefab becomes tab "0", and a clone placed at pos1 becomes tab "1" with
		// the star-up label. Both listen on their biaoqian2 child, which refreshTab treats as the
		// unselected look.
		GameObject tabBtn1 = this.transform.Find ("qianhua_btn/btn").gameObject;
		tabBtn1.name = "0";
		
		GameObject tabBtn2 = (GameObject)GameObject.Instantiate(tabBtn1);
		tabBtn2.name = "1";
		tabBtn2.transform.parent = tabBtn1.transform.parent;
		tabBtn2.transform.localScale = new Vector3(1f, 1f, 1f);
		tabBtn2.transform.localPosition = new Vector3(this.transform.Find ("qianhua_btn/pos1").localPosition.x, this.transform.Find ("qianhua_btn/pos1").localPosition.y, this.transform.Find ("qianhua_btn/pos1").localPosition.z);
		tabBtn2.transform.Find("gongjianxi_wenzil").GetComponent<UILabel>().text = GameData.GetLocalText("UI_CannonInfo", "StarUp");
		
		UIEventListener.Get(tabBtn1.transform.Find("biaoqian2").gameObject).onClick = refreshTab;
		UIEventListener.Get(tabBtn2.transform.Find("biaoqian2").gameObject).onClick = refreshTab;
		
		m_TabBtnList.Add(tabBtn1);
		m_TabBtnList.Add(tabBtn2);
		
		// Example: a template y of 0 and a step of -100 give thresholds of 100 and -500.
		m_ObjRefresh1 = m_ItemObj.transform.localPosition.y - m_DeltaY;
		m_ObjRefresh2 = m_ItemObj.transform.localPosition.y + 5 * m_DeltaY;
		
		// Saved before any row changes the label's colour.
		m_UnlockTextColor = m_ItemObj.transform.Find ("jieshuo_wenzi").GetComponent<UILabel>().color;
	}
	
	/// <summary>
	/// Recycles at most one row per call. A row that has scrolled past m_ObjRefresh2 and holds the
	/// last bound entry moves one step beyond the first row and takes the previous list entry. A
	/// row past m_ObjRefresh1 that holds the first bound entry moves one step beyond the last row
	/// and takes the next entry. With the Awake example (step -100), a bottom row below -500 goes
	/// to the top and a top row above 100 goes to the bottom.
	/// </summary>
	void refreshCannonObj()
	{
		List<int> delID = new List<int>();
		List<GameObject> newObjList = new List<GameObject>();
		List<int> newIDList = new List<int>();
		
		// Keys are changed only after the loop, because changing a Dictionary while enumerating it
		// throws.
		foreach(KeyValuePair<int, GameObject> pair in m_CannonObjDict)
		{
			if(pair.Value.transform.localPosition.y + m_ScrollView.transform.localPosition.y < m_ObjRefresh2)
			{
				// The m_ObjIndex1 >= 1 test keeps the window from moving before the first list
				// entry.
				if(m_ObjIndex1 >= 1 && m_CannonInfoList[m_ObjIndex2].ID == pair.Key)
				{
					pair.Value.transform.localPosition = -1 * new Vector3(0, m_DeltaY, 0) + m_CannonObjDict[m_CannonInfoList[m_ObjIndex1].ID].transform.localPosition;
					--m_ObjIndex1;
					--m_ObjIndex2;
					
					// After the decrement, m_ObjIndex1 names the entry that now fills the moved
					// row. The row's name is the ID that the click handler reads back.
					pair.Value.name = m_CannonInfoList[m_ObjIndex1].ID.ToString();
					refreshCannonItem(pair.Value, m_CannonInfoList[m_ObjIndex1]);
			
					// Binding a row to an entry for the first time adds that entry's data, which
					// is how m_CannonInfoDict grows.
					if(m_CannonInfoDict.ContainsKey(m_CannonInfoList[m_ObjIndex1].ID) == false)
					{
						m_CannonInfoDict.Add(m_CannonInfoList[m_ObjIndex1].ID, m_CannonInfoList[m_ObjIndex1]);
					}

					delID.Add(pair.Key);
					newObjList.Add(pair.Value);
					newIDList.Add(m_CannonInfoList[m_ObjIndex1].ID);
					
					break;
				}
			}
			else if(pair.Value.transform.localPosition.y + m_ScrollView.transform.localPosition.y > m_ObjRefresh1)
			{
				// Stops at the end of the list, so the top row moves only while entries remain
				// below the last bound one.
				if(m_ObjIndex2 < m_CannonInfoList.Count - 1 && m_CannonInfoList[m_ObjIndex1].ID == pair.Key)
				{
					pair.Value.transform.localPosition = new Vector3(0, m_DeltaY, 0) + m_CannonObjDict[m_CannonInfoList[m_ObjIndex2].ID].transform.localPosition;
					++m_ObjIndex1;
					++m_ObjIndex2;
					
					pair.Value.name = m_CannonInfoList[m_ObjIndex2].ID.ToString();
					refreshCannonItem(pair.Value, m_CannonInfoList[m_ObjIndex2]);
					
					if(m_CannonInfoDict.ContainsKey(m_CannonInfoList[m_ObjIndex2].ID) == false)
					{
						m_CannonInfoDict.Add(m_CannonInfoList[m_ObjIndex2].ID, m_CannonInfoList[m_ObjIndex2]);
					}
					
					delID.Add(pair.Key);
					newObjList.Add(pair.Value);
					newIDList.Add(m_CannonInfoList[m_ObjIndex2].ID);
					
					break;
				}
			}
		}
		
		// The old key is removed before the new one is added, so each row keeps exactly one key.
		for(int i = 0; i < delID.Count; ++i)
		{
			m_CannonObjDict.Remove(delID[i]);
		}
		
		for(int i = 0; i < newIDList.Count; ++i)
		{
			m_CannonObjDict.Add(newIDList[i], newObjList[i]);
		}
	}
	
	/// <summary>
	/// obj is a tab's biaoqian2 child, so its parent identifies the clicked tab. Every tab is reset
	/// to biaoqian2, the clicked one is switched to biaoqian1, and the left panel is redrawn with
	/// that tab index. The cannon shown is the current left one or, when there is none yet,
	/// whichever entry m_CannonInfoDict enumerates first, so the dictionary must hold at least one
	/// entry.
	/// </summary>
	void refreshTab(GameObject obj)
	{
		for(int i = 0; i < m_TabBtnList.Count; ++i)
		{
			m_TabBtnList[i].transform.Find ("biaoqian2").gameObject.SetActive(true);
			m_TabBtnList[i].transform.Find ("biaoqian1").gameObject.SetActive(false);
			
			if(m_TabBtnList[i].Equals(obj.transform.parent.gameObject))
			{
				m_TabBtnList[i].transform.Find ("biaoqian2").gameObject.SetActive(false);
				m_TabBtnList[i].transform.Find ("biaoqian1").gameObject.SetActive(true);
				
				int id = 0;
				
				if(m_CurLeftID > 0)
				{
					id = m_CurLeftID;
				}
				else
				{
					foreach(KeyValuePair<int, CannonData> pair in m_CannonInfoDict)
					{
						id = pair.Key;
						break;
					}
				}
				
				initLeft(m_CannonInfoDict[id], i);
			}
		}
	}
	
	/// <summary>
	/// Redraws the left panel for one cannon in tab type, destroying the objects made by the
	/// previous call first. An unowned cannon hides the panel and returns before m_CurLeftID and
	/// m_CurLeftType change, so the previous selection stays current.
	/// </summary>
	void initLeft(CannonData cannonData, int type)
	{
		UIPoint.CreateIdObj(cannonData.ID);
		
		m_ScrollView.name = type.ToString();
		
		if(m_CannonObjDict.ContainsKey(cannonData.ID))
		{
			// Highlights only this cannon's row; a row click clears the others beforehand.
			m_CannonObjDict[cannonData.ID].transform.Find ("light").gameObject.SetActive(true);
		}
		
		for(int i = 0; i < m_LeftStarList.Count; ++i)
		{
			GameObject.Destroy(m_LeftStarList[i]);
		}
		
		m_LeftStarList.Clear();
		
		for(int i = 0; i < m_IconList.Count; ++i)
		{
			GameObject.Destroy(m_IconList[i]);
		}
		
		m_IconList.Clear();
		
		for(int i = 0; i < m_SkillList.Count; ++i)
		{
			GameObject.Destroy(m_SkillList[i]);
		}
		
		m_SkillList.Clear();
		
		GameObject leftObj = this.transform.Find ("zuoce").gameObject;
		
		leftObj.transform.Find ("zhuangbeiming").GetComponent<UILabel>().text = cannonData.Name;
		NGuiHelper.SetItemRareWithOutline(leftObj.transform.Find ("zhuangbeiming").GetComponent<UILabel>(), cannonData.Rare, true);
		
		if(cannonData.isGet == false)
		{
			leftObj.SetActive(false);
			return;
		}
		
		leftObj.SetActive(true);
		
		m_CurLeftID = cannonData.ID;
		m_CurLeftType = type;
		
		GameObject starObj = leftObj.transform.Find ("star_zu/star").gameObject;
		
		starObj.SetActive(false);
		
		float starDelta = leftObj.transform.Find ("star_zu/pos").localPosition.x - leftObj.transform.Find ("star_zu/star").localPosition.x;
		
		// Draws CannonMaxStar stars; the first Star of them keep only the bright sprite and the
		// rest keep only the dark one. For example, Star 3 gives three bright stars and two dark
		// ones.
		for(int i = 0; i < CannonMaxStar; ++i)
		{
			GameObject star = (GameObject)GameObject.Instantiate(starObj);
			star.transform.parent = starObj.transform.parent;
			star.transform.localScale = new Vector3 (1f, 1f, 1f);
			star.transform.localPosition = starObj.transform.localPosition + i * new Vector3(starDelta, 0, 0);
			star.SetActive(true);
			
			m_LeftStarList.Add(star);
			
			if(i < cannonData.Star)
			{
				star.transform.Find ("star_dark").gameObject.SetActive(false);
			}
			else
			{
				star.transform.Find ("star_bright").gameObject.SetActive(false);
			}
		}
		
		NGuiHelper.ChangeIconByLookID(leftObj.transform.Find ("uidata/icon").GetComponent<UISprite>(), cannonData.LookID);
		NGuiHelper.ChangeItemSmallFrameByRare(leftObj.transform.Find ("uidata/kuang").GetComponent<UISprite>(), cannonData.Rare);
		NGuiHelper.ChangeIconBackground(leftObj.transform.Find ("uidata/icon_bg").GetComponent<UISprite>(), cannonData.ID);
		
		// Tab 0 shows stats, costs and the level and rarity buttons.
		if(type == 0)
		{
			leftObj.transform.Find ("jinerng").gameObject.SetActive(false);
			leftObj.transform.Find ("shuxing").gameObject.SetActive(true);
			leftObj.transform.Find ("xiaohao").gameObject.SetActive(true);
			leftObj.transform.Find ("qianghua_button").gameObject.SetActive(true);
			leftObj.transform.Find ("shengjie_but").gameObject.SetActive(true);
			leftObj.transform.Find ("tishi").gameObject.SetActive(true);
			
			// At the level cap the level button hides and the rarity button shows, with a hint
			// when the player level is below the rarity's level limit. Below the cap it is the
			// other way round.
			if(cannonData.CurInfo.CurLv == cannonData.CurInfo.MaxLv)
			{
				leftObj.transform.Find ("qianghua_button").gameObject.SetActive(false);
				
				if(cannonData.RareLvLimit > PlayerData.GetPlayerLv())
				{
					leftObj.transform.Find ("tishi").GetComponent<UILabel>().text = String.Format(GameData.GetLocalText("UI_CannonInfo", "rareUpLimit"), cannonData.RareLvLimit);
				}
				else
				{
					leftObj.transform.Find ("tishi").gameObject.SetActive(false);
				}
				
				leftObj.transform.Find ("xiaohao/qianghuaxiaohao_wz").GetComponent<UILabel>().text = GameData.GetLocalText("UI_CannonInfo", "rareUpCost");
			}
			else
			{
				leftObj.transform.Find ("tishi").gameObject.SetActive(false);
				leftObj.transform.Find ("shengjie_but").gameObject.SetActive(false);
				leftObj.transform.Find ("xiaohao/qianghuaxiaohao_wz").GetComponent<UILabel>().text = GameData.GetLocalText("UI_CannonInfo", "lvUpCost");
			}
			
			leftObj.transform.Find ("shuxing/dengji/dengshu").GetComponent<UILabel>().text = cannonData.CurInfo.CurLv.ToString() + "/" + cannonData.CurInfo.MaxLv.ToString();
			leftObj.transform.Find ("shuxing/shengming/shengshu").GetComponent<UILabel>().text = cannonData.CurInfo.Hp.ToString();
			leftObj.transform.Find ("shuxing/gongji/gongshu").GetComponent<UILabel>().text = cannonData.CurInfo.Atk.ToString();
			leftObj.transform.Find ("shuxing/fangyu/fangshu").GetComponent<UILabel>().text = cannonData.CurInfo.Def.ToString();
			leftObj.transform.Find ("shuxing/sudu/sushu").GetComponent<UILabel>().text = cannonData.CurInfo.Spe.ToString();
			
			// For an owned cannon, NextInfo is null only at the cap with rarity above 16, and then
			// the arrows and next-step values hide.
			if(cannonData.NextInfo != null)
			{
				leftObj.transform.Find ("shuxing/gongji/gonglv").gameObject.SetActive(true);
				leftObj.transform.Find ("shuxing/gongji/jiantou").gameObject.SetActive(true);
				leftObj.transform.Find ("shuxing/fangyu/shulv").gameObject.SetActive(true);
				leftObj.transform.Find ("shuxing/fangyu/jiantou").gameObject.SetActive(true);
				leftObj.transform.Find ("shuxing/dengji/denglv").gameObject.SetActive(true);
				leftObj.transform.Find ("shuxing/dengji/jiantou").gameObject.SetActive(true);
				leftObj.transform.Find ("shuxing/shengming/sdhenglv").gameObject.SetActive(true);
				leftObj.transform.Find ("shuxing/shengming/jiantou").gameObject.SetActive(true);
				leftObj.transform.Find ("shuxing/sudu/lv").gameObject.SetActive(true);
				leftObj.transform.Find ("shuxing/sudu/jiantou").gameObject.SetActive(true);
				
				leftObj.transform.Find ("shuxing/gongji/gonglv").GetComponent<UILabel>().text = cannonData.NextInfo.Atk.ToString();
				leftObj.transform.Find ("shuxing/fangyu/shulv").GetComponent<UILabel>().text = cannonData.NextInfo.Def.ToString();
				leftObj.transform.Find ("shuxing/dengji/denglv").GetComponent<UILabel>().text = cannonData.NextInfo.CurLv.ToString() + "/" + cannonData.NextInfo.MaxLv.ToString();
				leftObj.transform.Find ("shuxing/shengming/sdhenglv").GetComponent<UILabel>().text = cannonData.NextInfo.Hp.ToString();
				leftObj.transform.Find ("shuxing/sudu/lv").GetComponent<UILabel>().text = cannonData.NextInfo.Spe.ToString();
			}
			else
			{
				leftObj.transform.Find ("shuxing/gongji/gonglv").gameObject.SetActive(false);
				leftObj.transform.Find ("shuxing/gongji/jiantou").gameObject.SetActive(false);
				leftObj.transform.Find ("shuxing/fangyu/shulv").gameObject.SetActive(false);
				leftObj.transform.Find ("shuxing/fangyu/jiantou").gameObject.SetActive(false);
				leftObj.transform.Find ("shuxing/dengji/denglv").gameObject.SetActive(false);
				leftObj.transform.Find ("shuxing/dengji/jiantou").gameObject.SetActive(false);
				leftObj.transform.Find ("shuxing/shengming/sdhenglv").gameObject.SetActive(false);
				leftObj.transform.Find ("shuxing/shengming/jiantou").gameObject.SetActive(false);
				leftObj.transform.Find ("shuxing/sudu/lv").gameObject.SetActive(false);
				leftObj.transform.Find ("shuxing/sudu/jiantou").gameObject.SetActive(false);
			}
			
			GameObject iconObj = leftObj.transform.Find ("xiaohao/tubiao/iocn").gameObject;
			
			iconObj.SetActive(false);
			
			float iconDelta = leftObj.transform.Find ("xiaohao/tubiao/pos1").localPosition.x - leftObj.transform.Find ("xiaohao/tubiao/iocn").localPosition.x;
			
			// Any cost that exceeds the owned count turns this false. The handlers bound below
			// capture the value, so they reflect counts at draw time until the next redraw. Each
			// handler is assigned with =, which replaces the previous one, so redraws don't stack
			// handlers.
			bool matEnough = true;
			
			if(cannonData.LvUpCostID != null)
			{
				for(int i = 0; i < cannonData.LvUpCostID.Count; ++i)
				{
					GameObject icon = (GameObject)GameObject.Instantiate(iconObj);
					icon.transform.parent = iconObj.transform.parent;
					icon.transform.localScale = new Vector3 (1f, 1f, 1f);
					icon.transform.localPosition = iconObj.transform.localPosition + i * new Vector3(iconDelta, 0, 0);
					icon.SetActive(true);
					
					m_IconList.Add(icon);
					
					NGuiHelper.ChangeIconByID(icon.transform.Find ("e_icon").GetComponent<UISprite>(), cannonData.LvUpCostID[i]);
					NGuiHelper.ChangeSmallFrameByID(icon.transform.Find ("e_frame").GetComponent<UISprite>(), cannonData.LvUpCostID[i]);
					NGuiHelper.ChangeIconBackground(icon.transform.Find ("e_bg").GetComponent<UISprite>(), cannonData.LvUpCostID[i]);
					
					// Item 50002 shows only the needed count; every other item shows owned/needed.
					if(cannonData.LvUpCostID[i] == 50002)
					{
						UILabel label = icon.transform.Find ("shuzi").GetComponent<UILabel>();
						label.text = cannonData.LvUpCostNum[i].ToString();
					}
					else
					{
						icon.transform.Find ("shuzi").GetComponent<UILabel>().text = ItemWrapper.GetItemCount(cannonData.LvUpCostID[i]) + "/" + cannonData.LvUpCostNum[i];
					}
					
					if(ItemWrapper.GetItemCount(cannonData.LvUpCostID[i]) >= cannonData.LvUpCostNum[i])
					{
						icon.transform.Find ("jiahao").gameObject.SetActive(false);
					}
					else
					{
						// A cost that is short turns red and keeps the plus button. That button's
						// child is renamed to the item ID, so the handler reads the ID back from
						// the clicked object.
						Color oldCol = icon.transform.Find ("shuzi").GetComponent<UILabel>().color;
						icon.transform.Find ("shuzi").GetComponent<UILabel>().color = new Color(1f, 0f, 0f);
						matEnough = false;
						
						UIEventListener.Get(icon.transform.Find ("jiahao/bg_").gameObject).onClick = (GameObject _obj) => {
							int id = int.Parse(_obj.name);
							
							if(id == 50002)
							{
								// When that UI calls back, the colour is restored and the panel is
								// redrawn from stored data with the current tab.
								UI_GoldStone.CreateNoCoinGoGoldUI(()=>{
									icon.transform.Find ("shuzi").GetComponent<UILabel>().color = oldCol;
									initLeft(m_CannonInfoDict[m_CurLeftID], m_CurLeftType);
								}, null);
							}
							else
							{
								getItem(id);
							}
						};
						
						icon.transform.Find ("jiahao/bg_").name = cannonData.LvUpCostID[i].ToString();
					}
				}
			
				// When costs exist the rarity button is enabled; when there are none it is
				// disabled and the toprare text shows.
				leftObj.transform.Find ("xiaohao/tishi").gameObject.SetActive(false);
				
				leftObj.transform.Find ("shengjie_but/btn4").GetComponent<UIButton>().state = UIButtonColor.State.Normal;
				leftObj.transform.Find ("shengjie_but/btn4").GetComponent<UIButton>().isEnabled = true;
			}
			else
			{
				leftObj.transform.Find ("shengjie_but/btn4").GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
				leftObj.transform.Find ("shengjie_but/btn4").GetComponent<UIButton>().isEnabled = false;
				
				leftObj.transform.Find ("xiaohao/tishi").gameObject.SetActive(true);
				leftObj.transform.Find ("xiaohao/tishi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_CannonInfo", "toprare");
			}
			
			// The auto-add button passes 1 to lvUp, and the plain level button passes 0.
			UIEventListener.Get(leftObj.transform.Find ("qianghua_button/zidongtianjia").gameObject).onClick = (GameObject _obj) => {
				if(matEnough)
				{
					lvUp(m_CurLeftID, 1);
				}
				else
				{
					UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_CannonInfo", "lvupNoEnough"));
				}
			};
			
			if(matEnough)
			{
				UIEventListener.Get(leftObj.transform.Find ("qianghua_button/qianghua").gameObject).onClick = (GameObject _obj) => {
					lvUp(m_CurLeftID, 0);
				};
			}
			else
			{
				UIEventListener.Get(leftObj.transform.Find ("qianghua_button/qianghua").gameObject).onClick = (GameObject _obj) => {
					UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_CannonInfo", "lvupNoEnough"));
				};
			}
			
			if(matEnough)
			{
				UIEventListener.Get(leftObj.transform.Find ("shengjie_but/btn4").gameObject).onClick = (GameObject _obj) => {
					rareUp(m_CurLeftID);
				};
			}
			else
			{
				UIEventListener.Get(leftObj.transform.Find ("shengjie_but/btn4").gameObject).onClick = (GameObject _obj) => {
					UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_CannonInfo", "rareupNoEnough"));
				};
			}
		}
		else
		{
			// Tab 1 hides the stat and cost groups and shows skills and the star progress.
			leftObj.transform.Find ("jinerng").gameObject.SetActive(true);
			leftObj.transform.Find ("shuxing").gameObject.SetActive(false);
			leftObj.transform.Find ("xiaohao").gameObject.SetActive(false);
			leftObj.transform.Find ("qianghua_button").gameObject.SetActive(false);
			leftObj.transform.Find ("shengjie_but").gameObject.SetActive(false);
			leftObj.transform.Find ("tishi").gameObject.SetActive(false);
			
			GameObject skillObj = leftObj.transform.Find ("jinerng/items").gameObject;
			
			skillObj.SetActive(false);
			
			float skillDelta = leftObj.transform.Find ("jinerng/pos1").localPosition.y - leftObj.transform.Find ("jinerng/items").localPosition.y;
			
			for(int i = 0; i < cannonData.Skill.Count; ++i)
			{
				// Copy of i for the press handler's tip placement.
				int index = i;
				GameObject skillItem = (GameObject)GameObject.Instantiate(skillObj);
				// Named by index so the press handler can find the skill through parent.parent,
				// which is this item above the pressed jinengtiao_di.
				skillItem.name = i.ToString();
				skillItem.transform.parent = skillObj.transform.parent;
				skillItem.transform.localScale = new Vector3(1f, 1f, 1f);
				skillItem.transform.localPosition = skillObj.transform.localPosition + i * new Vector3(0, skillDelta, 0);
				skillItem.SetActive(true);
				
				m_SkillList.Add(skillItem);
				
				skillItem.transform.Find ("icon/jinengmingcheng").GetComponent<UILabel>().text = cannonData.Skill[i].Name;
				skillItem.transform.Find ("icon/pingzhif").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeHeight;
				
				// A skill that needs more stars than the cannon has shows its unlock requirement
				// instead of its description.
				if(cannonData.Star < cannonData.Skill[i].UnlockStar)
				{
					skillItem.transform.Find ("icon/pingzhif").GetComponent<UILabel>().text = String.Format(GameData.GetLocalText("UI_CannonInfo", "skillUnlock"), cannonData.Skill[i].UnlockStar);
				}
				else
				{
					skillItem.transform.Find ("icon/pingzhif").GetComponent<UILabel>().text = cannonData.Skill[i].Des;
				}
				
				NGuiHelper.ChangeIconByLookID(skillItem.transform.Find ("icon/jinengtubiao").GetComponent<UISprite>(), cannonData.Skill[i].LookID);
				
				UIEventListener.Get(skillItem.transform.Find ("icon/jinengtiao_di").gameObject).onPress = (GameObject _obj, bool _state) => {
					if(_state)
					{
						TipsBgType tipsType = TipsBgType.VerticalTopLeft;
						Vector3 offset = new Vector3(0f, 0f, 0f);
						
						// The first two skills open their tip above (offset +30), and later skills
						// open it below (offset -30).
						if(index == 0 || index == 1)
						{
							tipsType = TipsBgType.VerticalTopLeft;
							offset = new Vector3(0f, 30f, 0f);
						}
						else
						{
							tipsType = TipsBgType.VerticalBottomLeft;
							offset = new Vector3(0f, -30f, 0f);
						}
						
						UI_CommonTips.ShowVerticalTips(_obj.transform.Find ("Background").gameObject, cannonData.Skill[int.Parse(_obj.transform.parent.parent.name)].Des, tipsType, offset);
					}
					else
					{
						UI_CommonTips.OffTips();
					}
				};
			}
			
			int starItemNum = ItemWrapper.GetItemCount(cannonData.StarUpItemID);
			// A left pivot makes the x scale shrink the bar toward its left end. For example, 30
			// of 60 items gives a scale of 0.5, and 90 of 60 is clamped to 1.
			leftObj.transform.Find ("jinerng/jiyanzhi/bar").GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;
			leftObj.transform.Find ("jinerng/jiyanzhi/jyz_shuzi").GetComponent<UILabel>().text = starItemNum + "/" + cannonData.StarUpItemNum;
			leftObj.transform.Find ("jinerng/jiyanzhi/bar").localScale = new Vector3(((float)starItemNum / (float)cannonData.StarUpItemNum) > 1f ? 1f : ((float)starItemNum / (float)cannonData.StarUpItemNum), 1f, 1f);
			
			UIEventListener.Get(leftObj.transform.Find ("jinerng/jiyanzhi/plus").gameObject).onClick = (GameObject _obj) => {
				getItem(m_CannonInfoDict[m_CurLeftID].StarUpItemID);
			};
			
			// The shortage test runs before the star check, so the max-star message shows only
			// when enough items are held.
			if(starItemNum < cannonData.StarUpItemNum)
			{
				leftObj.transform.Find ("jinerng/shengjie_but/tanjiu_wenzi").gameObject.SetActive(true);
				leftObj.transform.Find ("jinerng/shengjie_but/btn4").gameObject.SetActive(true);
				leftObj.transform.Find ("jinerng/starmax").gameObject.SetActive(false);
				
				UIEventListener.Get(leftObj.transform.Find ("jinerng/shengjie_but/btn4").gameObject).onClick = (GameObject _obj) => {
					UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_CannonInfo", "starUpNoEnough"));
				};
			}
			else if(cannonData.Star == 5)
			{
				leftObj.transform.Find ("jinerng/starmax").gameObject.SetActive(true);
				leftObj.transform.Find ("jinerng/starmax").GetComponent<UILabel>().text = GameData.GetLocalText("UI_CannonInfo", "topstar");
				leftObj.transform.Find ("jinerng/shengjie_but/tanjiu_wenzi").gameObject.SetActive(false);
				leftObj.transform.Find ("jinerng/shengjie_but/btn4").gameObject.SetActive(false);
				
				UIEventListener.Get(leftObj.transform.Find ("jinerng/shengjie_but/btn4").gameObject).onClick = (GameObject _obj) => {
					UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_CannonInfo", "starUpEnough"));
				};
			}
			else
			{
				leftObj.transform.Find ("jinerng/starmax").gameObject.SetActive(false);
				leftObj.transform.Find ("jinerng/shengjie_but/tanjiu_wenzi").gameObject.SetActive(true);
				leftObj.transform.Find ("jinerng/shengjie_but/btn4").gameObject.SetActive(true);
				
				UIEventListener.Get(leftObj.transform.Find ("jinerng/shengjie_but/btn4").gameObject).onClick = (GameObject _obj) => {
					starUp(m_CurLeftID);
				};
			}
		}
	}
	
	/// <summary>
	/// Destroys existing row objects, clears both dictionaries and creates up to six rows for the
	/// first entries, binding and wiring each one. m_ObjIndex2 starts at 5 when the list has six or
	/// more entries.
	/// </summary>
	void initRight(List<CannonData> cannonList)
	{
		foreach(KeyValuePair<int, GameObject> pair in m_CannonObjDict)
		{
			GameObject.Destroy(pair.Value);
		}
		
		m_CannonObjDict.Clear();
		m_CannonInfoDict.Clear();
		
		m_ObjIndex1 = 0;
		m_ObjIndex2 = cannonList.Count >= 6 ? 5 : cannonList.Count;
		
		for(int i = 0; i < 6 && i < cannonList.Count; ++i)
		{
			GameObject obj = (GameObject)GameObject.Instantiate(m_ItemObj);
			obj.name = cannonList[i].ID.ToString();
			obj.transform.parent = m_ItemObj.transform.parent;
			obj.transform.localScale = new Vector3 (1f, 1f, 1f);
			obj.transform.localPosition = m_ItemObj.transform.localPosition + i * new Vector3(0, m_DeltaY, 0);
			obj.SetActive(true);
			
			m_CannonObjDict[cannonList[i].ID] = obj;
			m_CannonInfoDict[cannonList[i].ID] = cannonList[i];
			
			NGuiHelper.AddBoxCollider(obj.transform);

			// Clears every row's light and reads the cannon ID from the row's name, which
			// refreshCannonObj updates on recycle. An unlocked but unowned cannon sends an unlock
			// request, an owned one redraws the left panel in the current tab, and a locked one
			// shows a hint when honor is short.
			UIEventListener.Get(obj).onClick = (GameObject _obj) => {
				foreach(KeyValuePair<int, GameObject> pair in m_CannonObjDict)
				{
					pair.Value.transform.Find ("light").gameObject.SetActive(false);
				}
				
				int id = int.Parse(_obj.name);
				
				if(m_CannonInfoDict[id].isUnlock)
				{
					if(!m_CannonInfoDict[id].isGet)
					{
						doUnlockCannon(id);
					}
					else
					{
						initLeft(m_CannonInfoDict[id], m_CurLeftType);
					}
				}
				else
				{
					if(m_CannonInfoDict[id].UnlockHonor > PlayerData.AllHonor)
					{
						UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_CannonInfo", "HonorNotEnough"));
					}
				}
			};
			
			refreshCannonItem(obj, cannonList[i]);
		}
	}
	
	/// <summary>
	/// Sends an unlock request. On success it applies the item changes from the reply, shows a
	/// hint, reloads the cannon through resetCannonInfo and sets a player flag; a failed reply
	/// leaves the screen unchanged.
	/// </summary>
	void doUnlockCannon(int id)
	{
		HttpCmd httpCmd = HttpCmd.CmdUnlockCannon(id);
		
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(httpCmd, (HttpResult ret, string strJson)=>{
			Debug.Log ("CmdCannonLvUp: " + strJson);
			
			if(ret == HttpResult.Success)
			{
            	// Both the transport result and the reply's rt must report success before any
            	// change is applied.
            	PELVATIA_Cannon pelvaTiaInfo = GameJson.ToObject<PELVATIA_Cannon>(strJson);
            	
           		if(pelvaTiaInfo.rt == (int)HttpResult.Success)
            	{
					PlayerData.UpdateItemChange(pelvaTiaInfo.ItemChange, strJson);
					
					UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_CannonInfo", "unlockCannonSuc"));
					resetCannonInfo(id);
					PlayerData.SetFlagValueEx(PlayerFlagEx.Hand_BuyCannon_Guide, true);
				}
        	}
		}));
	}
	
	/// <summary>
	/// Binds a row object to one cannon. Stars and description lines made by the previous binding
	/// are destroyed first, so a recycled row doesn't keep another cannon's children.
	/// </summary>
	void refreshCannonItem(GameObject obj, CannonData info)
	{
		obj.transform.Find ("light").gameObject.SetActive(false);
		
		// The light stays on only for the cannon shown on the left.
		if(info.ID == m_CurLeftID)
		{
			obj.transform.Find ("light").gameObject.SetActive(true);
		}
		if(m_CannonObjStar.ContainsKey(obj))
		{
			for(int i = 0; i < m_CannonObjStar[obj].Count; ++i)
			{
				GameObject.Destroy(m_CannonObjStar[obj][i]);
			}
			
			m_CannonObjStar[obj].Clear();
		}
		else
		{
			m_CannonObjStar.Add(obj, new List<GameObject>());
		}
		
		if(m_CannonObjDes.ContainsKey(obj))
		{
			for(int i = 0; i < m_CannonObjDes[obj].Count; ++i)
			{
				GameObject.Destroy(m_CannonObjDes[obj][i]);
			}
			
			m_CannonObjDes[obj].Clear();
		}
		else
		{
			m_CannonObjDes.Add(obj, new List<GameObject>());
		}
		
		NGuiHelper.ChangeIconByLookID(obj.transform.Find ("huopao_icon/huopao_icon").GetComponent<UISprite>(), info.LookID);
		NGuiHelper.ChangeItemSmallFrameByRare(obj.transform.Find ("huopao_icon/kuang").GetComponent<UISprite>(), info.Rare);
		NGuiHelper.ChangeIconBackground(obj.transform.Find ("huopao_icon/icon_bg").GetComponent<UISprite>(), info.ID);
		
		obj.transform.Find ("huopao_mingzi").GetComponent<UILabel>().text = info.Name;
		NGuiHelper.SetItemRareWithOutline(obj.transform.Find ("huopao_mingzi").GetComponent<UILabel>(), info.Rare, true);
		
		if(info.isUnlock)
		{
			if(info.isGet)
			{
				obj.transform.Find ("jieshuo_wenzi").gameObject.SetActive(false);
				
				GameObject starObj = obj.transform.Find ("star_zu").gameObject;
				
				starObj.SetActive(false);
				
				float starDelta = obj.transform.Find ("pos").localPosition.x - obj.transform.Find ("star_zu").localPosition.x;
				
				for(int i = 0; i < CannonMaxStar; ++i)
				{
					GameObject star = (GameObject)GameObject.Instantiate(starObj);
					star.transform.parent = starObj.transform.parent;
					star.transform.localScale = new Vector3 (1f, 1f, 1f);
					star.transform.localPosition = starObj.transform.localPosition + i * new Vector3(starDelta, 0, 0);
					star.SetActive(true);
					
					m_CannonObjStar[obj].Add(star);
					
					if(i < info.Star)
					{
						star.transform.Find ("star_dark").gameObject.SetActive(false);
					}
					else
					{
						star.transform.Find ("star_bright").gameObject.SetActive(false);
					}
				}
			}
			else
			{
				obj.transform.Find ("star_zu").gameObject.SetActive(false);
				
				obj.transform.Find ("jieshuo_wenzi").gameObject.SetActive(true);
				obj.transform.Find ("jieshuo_wenzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_CannonInfo", "clickUnlock");
				
				// An unowned but unlocked cannon gets green status text that fades out and in
				// forever.
				iAction.AddAction(obj.transform.Find ("jieshuo_wenzi").gameObject, new ActionForever(new ActionSequence(new ActionFadeOutNGUI(0.5f, 1f), new ActionFadeInNGUI(0.5f, 1f, 0f))));
				obj.transform.Find ("jieshuo_wenzi").GetComponent<UILabel>().color = new Color(0f, 1f, 0f);
			}
		}
		else
		{
			obj.transform.Find ("star_zu").gameObject.SetActive(false);
			
			obj.transform.Find ("jieshuo_wenzi").gameObject.SetActive(true);
			obj.transform.Find ("jieshuo_wenzi").GetComponent<UILabel>().text = String.Format(GameData.GetLocalText("UI_CannonInfo", "unlockHonor"), info.UnlockHonor);
			
			// A locked cannon restores the original colour and clears any blink left from an
			// earlier binding of this row.
			obj.transform.Find ("jieshuo_wenzi").GetComponent<UILabel>().color = m_UnlockTextColor;
			
			iAction.ClearAction(obj.transform.Find ("jieshuo_wenzi").gameObject, false);
		}
		
		GameObject desObj = obj.transform.Find ("shuoming_zu1/item").gameObject;
		
		desObj.SetActive(false);
		
		float desDelta = obj.transform.Find ("shuoming_zu1/pos").localPosition.y - obj.transform.Find ("shuoming_zu1/item").localPosition.y;
		
		// One label per feature line, stepped down by desDelta.
		for(int i = 0; i < info.Des.Count; ++i)
		{
			GameObject skillObj = (GameObject)GameObject.Instantiate(desObj);
			skillObj.transform.parent = desObj.transform.parent;
			skillObj.transform.localScale = new Vector3(1f, 1f, 1f);
			skillObj.transform.localPosition = desObj.transform.localPosition + i * new Vector3(0, desDelta, 0);
			skillObj.SetActive(true);
			
			skillObj.transform.Find ("huopaoshuoming").GetComponent<UILabel>().text = info.Des[i];
			
			m_CannonObjDes[obj].Add(skillObj);
		}
	}
	
	/// <summary>
	/// Relies on Awake having built m_TabBtnList. It passes tab 0's biaoqian2 child because
	/// refreshTab reads the tab from that child's parent.
	/// </summary>
	void initData(List<CannonData> cannonList)
	{
		m_CannonInfoList = cannonList;
		
		initRight(cannonList);
		refreshTab(m_TabBtnList[0].transform.Find ("biaoqian2").gameObject);
	}
	
	void Start()
	{
		UIManager.SetDepth(m_ScrollView);
	}
	
	// Update is called once per frame
	void Update () {
		// Registered every frame; escape closes the screen the same way as the back button.
		UIManager.SetEscapeCallback<UI_CannonInfo>(()=>{
			returnBack();
		});
		
		// Each frame moves at most one row.
		refreshCannonObj();
	}
	
	void returnBack()
	{
		UIManager.DestroyCannonInfo();
	}
	
	/// <summary>
	/// Opens the item acquisition panel for id; its callback marks this screen with AddLastUI and
	/// then destroys it.
	/// </summary>
	void getItem(int id)
	{
		List<string> resList = UI_HeroGetPath.GetResName();
		UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(resList, ()=>{
			UIManager.GetHeroGetPath().InitData(id, null, null, ()=>{
				UIManager.AddLastUI<UI_CannonInfo>();
				UIManager.DestroyCannonInfo();     
			});
		}));
	}
	
	/// <summary>
	/// Reloads one cannon from the current owned record and tables, replacing it in both the
	/// dictionary and the sorted list so a later rebind uses the new data. The list isn't
	/// re-sorted, so the cannon keeps its position.
	/// </summary>
	void resetCannonInfo(int id)
	{
		NTM_Hero nInfo = HeroWrapper.GetCannonById(id);
		tbl_HeroInfo lInfo = GameData.FindCharacterInfo(id);
		tbl_CannonInfo cannonInfo = GameData.FindCannonInfo(id);
					
		m_CannonInfoDict[id] = setCannonInfo(nInfo, lInfo, cannonInfo);
		
		for(int i = 0; i < m_CannonInfoList.Count; ++i)
		{
			if(m_CannonInfoList[i].ID == id)
			{
				m_CannonInfoList[i] = m_CannonInfoDict[id];
				break;
			}
		}
						
		// The row is redrawn only when it is in the live window. Otherwise refreshCannonObj
		// binds the stored data when the row scrolls back in.
		if(m_CannonObjDict.ContainsKey(id))
		{
			refreshCannonItem(m_CannonObjDict[id], m_CannonInfoDict[id]);
		}
		initLeft(m_CannonInfoDict[id], m_CurLeftType);

	}
	
	void rareUp(int id)
	{
		// The player level is checked against the displayed cannon's rarity level limit before any
		// request is sent.
		if(PlayerData.GetPlayerLv() < m_CannonInfoDict[m_CurLeftID].RareLvLimit)
		{
			UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_CannonInfo", "playerLvNotEnough"));
			return;
		}
		
		// Requests carry the owned record's index, not the cannon ID.
		HttpCmd httpCmd = HttpCmd.CmdCannonRareUp(HeroWrapper.GetCannonById(id).index);
		
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(httpCmd, (HttpResult ret, string strJson)=>{
			Debug.Log ("CmdCannonRareUp: " + strJson);
			
			if(ret == HttpResult.Success)
			{
            	PELVATIA_Cannon pelvaTiaInfo = GameJson.ToObject<PELVATIA_Cannon>(strJson);
            	
           		if(pelvaTiaInfo.rt == (int)HttpResult.Success)
            	{
					PlayerData.UpdateItemChange(pelvaTiaInfo.ItemChange, strJson);
					resetCannonInfo(id);
				}
        	}
		}));
	}
	
	/// <summary>
	/// Passes onekey through to the request: 1 from the auto-add button, 0 from the level button. A
	/// success applies item changes and reloads through resetCannonInfo; any other reply changes
	/// nothing.
	/// </summary>
	void lvUp(int id, int onekey)
	{
		HttpCmd httpCmd = HttpCmd.CmdCannonLvUp(HeroWrapper.GetCannonById(id).index, onekey);
		
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(httpCmd, (HttpResult ret, string strJson)=>{
			Debug.Log ("CmdCannonLvUp: " + strJson);
			
			if(ret == HttpResult.Success)
			{
            	PELVATIA_Cannon pelvaTiaInfo = GameJson.ToObject<PELVATIA_Cannon>(strJson);
            	
           		if(pelvaTiaInfo.rt == (int)HttpResult.Success)
            	{
					PlayerData.UpdateItemChange(pelvaTiaInfo.ItemChange, strJson);
					resetCannonInfo(id);
				}
        	}
		}));
	}
	
	void lvUpOneKey(int id)
	{
		
	}
	
	/// <summary>
	/// Star-up request, handled the same way as lvUp.
	/// </summary>
	void starUp(int id)
	{
		HttpCmd httpCmd = HttpCmd.CmdCannonStarUp(HeroWrapper.GetCannonById(id).index);
		
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(httpCmd, (HttpResult ret, string strJson)=>{
			Debug.Log ("CmdCannonStarUp: " + strJson);
			
			if(ret == HttpResult.Success)
			{
            	PELVATIA_Cannon pelvaTiaInfo = GameJson.ToObject<PELVATIA_Cannon>(strJson);
            	
           		if(pelvaTiaInfo.rt == (int)HttpResult.Success)
            	{
					PlayerData.UpdateItemChange(pelvaTiaInfo.ItemChange, strJson);
					resetCannonInfo(id);
				}
        	}
		}));
	}
    /// <summary>
    /// Unregisters the screen and releases the assets that CreateUI loaded.
    /// </summary>
    void OnDestroy()
    {
		UIManager.RemoveDict<UI_CannonInfo>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
}
