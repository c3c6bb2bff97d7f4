/*
 * Shows the bag's badges in a two-column scrolling grid, lets the player pick badges to melt,
 * totals what melting returns and sends the melt request. Init sorts the bag badges by rarity and
 * clones at most twelve row objects from a hidden template. Update recycles those clones as the
 * list scrolls, moving a whole row from one end to the other and rebinding it through
 * updateItemInfo. The selection lives in m_ChoosedBadges and is changed by clicks in
 * ChooseOrCancel or by rarity in RefreshChoose. Every change ends in SetCost, whose item lists
 * MeltSendMsg later shows as the reward.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_MeltBadge : MonoBehaviour
{
	GameObject m_BtnClose;
	GameObject m_BtnChoose;
	GameObject m_LabBtnChoose;
	GameObject m_BtnFastChoose;
	GameObject m_LabBtnFastChoose;
	GameObject m_ItemObj;
	GameObject m_CostGroup;
	UILabel m_LabTip;
	GameObject m_LabNull;

	UIScrollView m_ScrollView;
	/// <summary>
	/// Distance between neighbouring columns (x) and rows (y) in the scroll view's local space,
	/// measured in Awake from the pos1 and pos2 markers against the template.
	/// </summary>
	float m_OffsetX;
	float m_OffsetY;
	/// <summary>
	/// World-space y of a row placed one step before the first row, and of row m_SceenRowCount + 1;
	/// Update compares the end rows against these to decide when to recycle.
	/// </summary>
	float m_MinPositionY;
	float m_MaxPositionY;
	float m_minOffsety;

	List<int> m_ItemIDlist = new List<int>();
	List<NTM_Badge> m_Badges = new List<NTM_Badge>();
	/// <summary>
	/// Badges picked for melting; entries are the same objects as in m_Badges and are matched by
	/// their index field.
	/// </summary>
	List<NTM_Badge> m_ChoosedBadges = new List<NTM_Badge>();
	List<GameObject> m_ItemObjs = new List<GameObject>();
	/// <summary>
	/// Pooled row objects in on-screen order, top row first; Update rotates whole rows of
	/// m_ColItemCount entries here, while m_ItemObjs keeps creation order.
	/// </summary>
	List<GameObject> m_SortItemObjs = new List<GameObject>();
	/// <summary>
	/// With four visible rows and two columns the pool holds (4 + 2) * 2 = 12 objects, one spare
	/// row above and one below.
	/// </summary>
	int m_SceenRowCount = 4;
	int m_ColItemCount = 2;
	/// <summary>
	/// Reward item ids and amounts built by SetCost in matching order, passed to the reward dialog
	/// after a successful melt.
	/// </summary>
	List<int> m_ItemList = new List<int>();
	List<int> m_ItemNumList = new List<int>();

	public static List<string> GetResName()
	{
		return new List<string>()
		{
			"Badge/UI_MeltBadge",
		};
	}

	/// <summary>
	/// Finds the world y a row would have at the given row index by placing a temporary clone of
	/// the template there, reading its position and destroying it; the row offset is local to the
	/// scroll view, so the clone is what turns it into a world value.
	/// </summary>
	float GetObjPosY(int index)
	{
		GameObject go = GameObject.Instantiate(m_ItemObj);
		go.transform.parent = m_ItemObj.transform.parent;
		go.transform.localScale = new Vector3(1f, 1f, 1f);
		go.transform.localPosition = m_ItemObj.transform.localPosition + index * new Vector3(0f, m_OffsetY, 0f);
		float posy = go.transform.position.y;
		GameObject.Destroy(go);
		return posy;
	}

	void OnDestroy()
	{
		UIManager.RemoveDict<UI_MeltBadge>();
		UICommon.ReleaseAssetFromDict(UI_MeltBadge.GetResName());
	}

	// Use this for initialization
	void Awake()
	{
		UIManager.GrayShadeBg(-1, this.gameObject);
		UICommon.ScreenAutoFit(this.gameObject, true);

		m_BtnClose = this.transform.Find("bg/guanbi").gameObject;
		m_BtnChoose = this.transform.Find("btn/btn4").gameObject;
		m_LabBtnChoose = this.transform.Find("btn/qdrl_wenzi").gameObject;
		m_BtnFastChoose = this.transform.Find("btn/kjxz_w").gameObject;
		m_LabBtnFastChoose = this.transform.Find("btn/kjxz_wenzi").gameObject;
		m_ItemObj = this.transform.Find("huadongtiao/ScrollView/zhankuangzu").gameObject;
		// The template stays hidden; only its clones are shown.
		m_ItemObj.SetActive(false);
		m_CostGroup = this.transform.Find("jiangli").gameObject;
		m_LabTip = this.transform.Find("tishi").GetComponent<UILabel>();
		m_OffsetX = this.transform.Find("huadongtiao/ScrollView/pos1").localPosition.x - m_ItemObj.transform.localPosition.x;
		m_OffsetY = this.transform.Find("huadongtiao/ScrollView/pos2").localPosition.y - m_ItemObj.transform.localPosition.y;
		// Row -1 and row 5 (m_SceenRowCount + 1) mark the limits past which a pooled row counts as
		// scrolled out of view.
		m_MinPositionY = GetObjPosY(-1);
		m_MaxPositionY = GetObjPosY(m_SceenRowCount + 1);

		m_ScrollView = this.transform.Find("huadongtiao/ScrollView").GetComponent<UIScrollView>();
		m_ScrollView.movement = UIScrollView.Movement.Vertical;

		m_LabNull = this.transform.Find("bg/tishi").gameObject;
		m_LabNull.SetActive(false);

		UIEventListener.Get(m_BtnClose).onClick = (GameObject btn) => { returnback(); };

		UIEventListener.Get(m_BtnChoose).onClick = (GameObject btn) => 
		{
			MeltSendMsg();
		};

		UIEventListener.Get(m_BtnFastChoose).onClick = (GameObject btn) => {
			// Loads the rarity-choice window's resources before asking UIManager for that window.
			UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ChooseBadgeRare.GetResName(), () => {
				UIManager.GetChooseBadgeRare();
			}));
		};

		UICommon.SetGameObjToCurtain(this.gameObject);
	}

	/// <summary>
	/// Sends the index of every selected badge, and with nothing selected no request goes out. On
	/// success the item changes are applied, each melted badge is removed through SkillWrapper, and
	/// the reward dialog shows the totals SetCost computed, not values read from the reply. Any
	/// failure leaves the window open with no message.
	/// </summary>
	void MeltSendMsg()
	{
		List<int> BadgeIndexs = new List<int>();
		for (int i = 0; i < m_ChoosedBadges.Count; i++)
		{
			BadgeIndexs.Add(m_ChoosedBadges[i].index);
		}

		if (BadgeIndexs.Count <= 0)
		{
			return;
		}

		HttpCmd cmd = HttpCmd.CmdMeltBadge(BadgeIndexs.ToArray());
		StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
		{
			if (ret == HttpResult.Success)
			{
				var task = GameJson.ToObject<PELVATIA_MeltBadge>(strJson);
				Debug.Log("MeltBadge: " + strJson);
				if (task.rt == (int)HttpResult.Success)
				{
					PlayerData.UpdateItemChange(task.ItemChange, strJson);
					for (int i = 0; i < m_ChoosedBadges.Count; i++)
					{
						SkillWrapper.RemoveBadge(m_ChoosedBadges[i]);
					}
					UI_ConfirmDialog.RewardDialog(m_ItemList, m_ItemNumList, GameData.GetLocalText("UI_BackpackList", "GetAward"));
					returnback();
				}
			}
		}));
	}

	/// <summary>
	/// Loads the window's resources, then fills it through Init.
	/// </summary>
	public static void OpenMeltBadges()
	{
		UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_MeltBadge.GetResName(), () =>
		{
			UIManager.GetMeltBadge().Init();
		}));
	}

	/// <summary>
	/// Replaces the whole selection, including badges picked by hand, with every badge of each
	/// rarity whose flag is set. It then rebinds each pooled row so its marker matches and
	/// recomputes the totals.
	/// </summary>
	public void RefreshChoose(List<bool> IsChoosed)
	{
		m_ChoosedBadges.Clear();
		for (int i = 0; i < m_SortItemObjs.Count; i++)
		{
			m_SortItemObjs[i].transform.Find("arrow_pic").gameObject.SetActive(false);
		}
		for (int i = 0; i < IsChoosed.Count; i++)
		{
			if (IsChoosed[i])
			{
				FarstChooseByRare(m_Badges, i);
			}
		}
		
		for (int i = 0; i < m_SortItemObjs.Count; i++)
		{
			updateItemInfo(m_SortItemObjs[i], int.Parse(m_SortItemObjs[i].name));
		}
		SetCost();
	}

	private void FarstChooseByRare(List<NTM_Badge> AllBadge, int Rare)
	{
		// Flag position 2 stands for rarity 4, while other positions are used as the rarity
		// itself, so flags false, true, true select the rarity 1 and rarity 4 badges.
		int r = Rare;
		if (r == 2)
		{
			r = 4;
		}
		List<NTM_Badge> Badge = new List<NTM_Badge>(AllBadge);
		for (int i = 0; i < Badge.Count; i++)
		{
			tbl_BadgeInfo tblBadge = GameData.FindBadgeInfo(Badge[i].id);
			if (r == tblBadge.Rare)
			{
				m_ChoosedBadges.Add(Badge[i]);
			}
		}
	}

	public void Init()
	{
		// Sorting works on a copy of the bag list; itemsort puts lower rarities first.
		m_Badges = new List<NTM_Badge>(SkillWrapper.GetBadgesInBag());
		m_Badges.Sort(new System.Comparison<NTM_Badge>(itemsort));
		// Example: 13 badges give Rows = ceil(13 / 2) = 7, which is not below 4 + 3, so only the
		// 12 pooled objects are cloned; with 12 badges Rows is 6 and one object is cloned per
		// badge.
		int Rows = Mathf.CeilToInt(m_Badges.Count / (float)m_ColItemCount);
		m_minOffsety = (m_Badges.Count / m_ColItemCount - 5) * -110f;
		if (m_Badges.Count == 0)
		{
			m_LabNull.SetActive(true);
		}
		if (Rows < m_SceenRowCount + 3)
		{
			for (int i = 0; i < m_Badges.Count; i++)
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
		SetCost();
	}

	void SetCost()
	{
		// With no selection the totals and the melt button are hidden and the tip is shown
		// instead.
		if (m_ChoosedBadges.Count <= 0)
		{
			m_CostGroup.SetActive(false);
			m_LabTip.gameObject.SetActive(true);
			m_BtnChoose.SetActive(false);
			m_LabBtnChoose.SetActive(false);
			return;
		}
		else
		{
			m_BtnChoose.SetActive(true);
			m_LabBtnChoose.SetActive(true);
		}

		int GoldCount = 0;
		int UpanishadNum = 0;
		// Each badge's combined level is level + Break * 10, so level 3 with Break 2 gives 23, and
		// with its rarity this picks a GetBadgeBack row whose second entry adds to UpanishadNum.
		// Gold adds EvoGold[0] through EvoGold[Break - 1], so Break 2 adds the first two entries.
		for (int i = 0; i < m_ChoosedBadges.Count; i++)
		{
			tbl_BadgeInfo tblBadge = GameData.FindBadgeInfo(m_ChoosedBadges[i].id);
			int Lvs = m_ChoosedBadges[i].level + m_ChoosedBadges[i].Break * 10;
			int[] Colsts = GameData.GetBadgeBack(Lvs, tblBadge.Rare);
			for (int j = 0; j < m_ChoosedBadges[i].Break; j++)
			{
				GoldCount += tblBadge.EvoGold[j];
			}
			UpanishadNum += Colsts[1];
		}
		m_ItemList.Clear();
		m_ItemNumList.Clear();
		// An item whose total is zero is left out of the reward lists, though both labels below
		// still show their totals.
		if (GoldCount > 0)
		{
			m_ItemList.Add(50002);
			m_ItemNumList.Add(GoldCount);
		}
		if (UpanishadNum > 0)
		{
			m_ItemList.Add(55028);
			m_ItemNumList.Add(UpanishadNum);
		}
		m_CostGroup.SetActive(true);
		m_LabTip.gameObject.SetActive(false);
		UISprite UISpGold = m_CostGroup.transform.Find("gold").GetComponent<UISprite>();
		UISprite UISpUpa = m_CostGroup.transform.Find("gold1").GetComponent<UISprite>();
		NGuiHelper.ChangeIconByID2(UISpGold, 50002);
		NGuiHelper.ChangeIconByID2(UISpUpa, 55028);
		UILabel LGold = m_CostGroup.transform.Find("cost").GetComponent<UILabel>();
		UILabel LUpa = m_CostGroup.transform.Find("cost1").GetComponent<UILabel>();
		LGold.text = GoldCount.ToString();
		LUpa.text = UpanishadNum.ToString();

	}

	void CloneItemObj(int index)
	{
		GameObject go = GameObject.Instantiate(m_ItemObj);
		go.transform.parent = m_ItemObj.transform.parent;
		go.transform.localScale = Vector3.one;
		// Column is index % 2 and row is index / 2, so index 5 lands in column 1, row 2, offset by
		// m_OffsetX and 2 * m_OffsetY from the template.
		go.transform.localPosition = m_ItemObj.transform.localPosition + (index % m_ColItemCount) * new Vector3(m_OffsetX, 0f, 0f)+ (index / m_ColItemCount) * new Vector3(0f, m_OffsetY, 0f);
		go.SetActive(true);
		m_ItemObjs.Add(go);
		m_SortItemObjs.Add(go);

		// The clone is captured, so a click acts on whatever badge the object shows at that
		// moment, even after recycling.
		UIEventListener.Get(go).onClick = (GameObject btn) =>
		{
			ChooseOrCancel(go);
		};

		updateItemInfo(go, index);
	}

	void ChooseOrCancel(GameObject go)
	{
		// The object's name holds the m_Badges position set by updateItemInfo, and the visible
		// marker serves as the selected state.
		int index = int.Parse(go.name);
		int Idex = m_Badges[index].index;
		if (go.transform.Find("arrow_pic").gameObject.activeInHierarchy)
		{
			for (int i = 0; i < m_ChoosedBadges.Count; i++)
			{
				if (Idex == m_ChoosedBadges[i].index)
				{
					m_ChoosedBadges.Remove(m_ChoosedBadges[i]);
					go.transform.Find("arrow_pic").gameObject.SetActive(false);
					break;
				}
			}
		}
		else
		{
			for (int i = 0; i < m_Badges.Count; i++)
			{
				if (Idex == m_Badges[i].index)
				{
					m_ChoosedBadges.Add(m_Badges[i]);
					go.transform.Find("arrow_pic").gameObject.SetActive(true);
					break;
				}
			}
		}
		SetCost();
	}

	/// <summary>
	/// Orders by rarity ascending; List.Sort is not stable, so badges of equal rarity have no
	/// guaranteed order.
	/// </summary>
	int itemsort(NTM_Badge a, NTM_Badge b)
	{
		if (GameData.FindBadgeInfo(a.id).Rare > GameData.FindBadgeInfo(b.id).Rare)
		{
			return 1;
		}
		else if (GameData.FindBadgeInfo(a.id).Rare < GameData.FindBadgeInfo(b.id).Rare)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Binds a pooled object to m_Badges[index] and stores index in its name for later clicks. The
	/// name gets +Break when Break is above zero, and the level label shows +(level + Break * 10),
	/// left empty when that sum is zero.
	/// </summary>
	void updateItemInfo(GameObject obj, int index)
	{
		int Idx = m_Badges[index].index;
		obj.name = index.ToString();
		float[] Attrs = SkillWrapper.GetBadgeAttrByIDLvBreak(m_Badges[index].id, m_Badges[index].level, m_Badges[index].Break);
		tbl_BadgeInfo BadgeTbl = GameData.GetBadgeInfoByID(m_Badges[index].id);
		UILabel BadgeName = obj.transform.Find("fumo").GetComponent<UILabel>();
		UILabel Attrs0 = obj.transform.Find("sxm0").GetComponent<UILabel>();
		UILabel Attrs1 = obj.transform.Find("sxm").GetComponent<UILabel>();
		UILabel Desc = obj.transform.Find("icon/gongxue_lbl").GetComponent<UILabel>();
		UILabel Lv = obj.transform.Find("icon/Lv_lbl").GetComponent<UILabel>();
		UISprite Type = obj.transform.Find("icon/icon").GetComponent<UISprite>();
		UISprite Frame = obj.transform.Find("icon/frame").GetComponent<UISprite>();
		GameObject chose = obj.transform.Find("arrow_pic").gameObject;
		chose.SetActive(false);
		BadgeName.text = m_Badges[index].Break == 0 ? BadgeTbl.Name : BadgeTbl.Name + "+" + m_Badges[index].Break;
		// Properties in this id set show the value divided by 100 with a percent sign, so 1250
		// becomes 12.5%; others are truncated to an integer.
		bool IsAttr0Percent = (BadgeTbl.Property1 == 5 || BadgeTbl.Property1 == 6 || BadgeTbl.Property1 == 3 || BadgeTbl.Property1 == 8 || BadgeTbl.Property1 == 13 || BadgeTbl.Property1 == 16 || BadgeTbl.Property1 == 9 || BadgeTbl.Property1 == 11 || BadgeTbl.Property1 == 12);
		Attrs0.text = IsAttr0Percent ? GameData.GetAttrIndexInfoByID(BadgeTbl.Property1).Name + Attrs[0] / 100f + "%" : GameData.GetAttrIndexInfoByID(BadgeTbl.Property1).Name + (int)Attrs[0];
		if (BadgeTbl.Property2 > 0)
		{
			bool IsAttr1Percent = (BadgeTbl.Property2 == 5 || BadgeTbl.Property2 == 6 || BadgeTbl.Property2 == 3 || BadgeTbl.Property2 == 8 || BadgeTbl.Property2 == 13 || BadgeTbl.Property2 == 16 || BadgeTbl.Property2 == 9 || BadgeTbl.Property2 == 11 || BadgeTbl.Property2 == 12);
			Attrs1.text = IsAttr1Percent ? GameData.GetAttrIndexInfoByID(BadgeTbl.Property2).Name + Attrs[1] / 100f + "%" : GameData.GetAttrIndexInfoByID(BadgeTbl.Property2).Name + (int)Attrs[1];
		}
		else
		{
			Attrs1.text = string.Empty;
		}
		Desc.text = BadgeTbl.Display[0];
		Lv.text = m_Badges[index].level + m_Badges[index].Break * 10 == 0 ? string.Empty : "+" + (m_Badges[index].level + m_Badges[index].Break * 10);
		NGuiHelper.ChangeIconByID2(Type, m_Badges[index].id);
		NGuiHelper.ChangeSmallFrameByID(Frame, m_Badges[index].id);
		// The marker was reset above and comes back only if this badge is selected, so a recycled
		// object never keeps a stale mark.
		for (int i = 0; i < m_ChoosedBadges.Count; i++)
		{
			if (Idx == m_ChoosedBadges[i].index)
			{
				chose.SetActive(true);
			}
		}
	}

	// Use this for initialization
	void Start()
	{
		// Puts the scroll view's panel one depth above the window's panel so the list draws over
		// the window.
		m_ScrollView.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;
	}

	void returnback()
	{
		UIManager.DestroyMeltBadge();
	}

	// Update is called once per frame
	void Update()
	{
		UIManager.SetEscapeCallback<UI_EquipChoose>(() =>
		{
			returnback();
		});

		// Recycling runs only when there are more badges than the 12 pooled objects and the pool
		// is full.
		if (m_Badges != null && m_Badges.Count > (m_SceenRowCount + 2) * m_ColItemCount)
		{
			if (m_SortItemObjs.Count < (m_SceenRowCount + 2) * m_ColItemCount)
			{
				return;
			}
			List<GameObject> NewTop = new List<GameObject>();
			for (int i = 0; i < m_ColItemCount; i++)
			{
				NewTop.Add(m_SortItemObjs[i]);
			}
			List<GameObject> NewBottom = new List<GameObject>();
			for (int i = (m_SceenRowCount + 1) * m_ColItemCount; i < (m_SceenRowCount + 2) * m_ColItemCount; i++)
			{
				NewBottom.Add(m_SortItemObjs[i]);
			}
			
			// Only the first object of each end row is checked, since both objects of a row share
			// a y.
			GameObject topObj = NewTop[0];
			GameObject bottomObj = NewBottom[0];
			int index = 0;

			//level down
			if (topObj.transform.position.y > m_MinPositionY)
			{
				// When the top row has moved above row -1's world y, it moves one step past the
				// bottom row and is rebound to that row's badges. The data index comes from the
				// bottom row's local y, and slots past the end are hidden, so an odd badge count
				// leaves the second slot of the last row hidden.
				index = Mathf.RoundToInt((bottomObj.transform.localPosition.y + m_OffsetY - 136f) / m_OffsetY) * m_ColItemCount;
				if (index > m_Badges.Count - 1)
				{
					return;
				}
				for (int i = 0; i < NewTop.Count; i++)
				{
					NewTop[i].transform.localPosition = NewBottom[i].transform.localPosition + new Vector3(0f, m_OffsetY, 0f);
					//check null
					if (index + i > m_Badges.Count - 1)
					{
						NewTop[i].SetActive(false);
					}
					else
					{
						NewTop[i].SetActive(true);
						updateItemInfo(NewTop[i], index + i);
					}
				}
				// The moved row goes to the end of the list, keeping m_SortItemObjs in screen
				// order.
				m_SortItemObjs.RemoveRange(0, m_ColItemCount);
				m_SortItemObjs.AddRange(NewTop);
			}

			//level up
			if (bottomObj.transform.position.y < m_MaxPositionY)
			{
				// Mirror case: when the bottom row falls below row 5's world y, it moves one step
				// before the top row and is rebound to that row's badges; a negative data index
				// means the start of the list is already shown.
				index = Mathf.RoundToInt((topObj.transform.localPosition.y - m_OffsetY - 136f) / m_OffsetY) * m_ColItemCount;
				if (index < 0)
				{
					return;
				}
				for (int i = 0; i < NewBottom.Count; i++)
				{
					NewBottom[i].transform.localPosition = NewTop[i].transform.localPosition - new Vector3(0f, m_OffsetY, 0f);
					NewBottom[i].SetActive(true);
					updateItemInfo(NewBottom[i], index + i);
				}
				// Drops the last row and puts it first, keeping screen order.
				m_SortItemObjs.RemoveRange((m_SceenRowCount + 1) * m_ColItemCount, m_ColItemCount);
				m_SortItemObjs.InsertRange(0, NewBottom);
			}
		}
	}
}
