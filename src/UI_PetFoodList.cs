/*
 * Drives a scrollable grid where the player picks food items to feed a pet, either to level it up
 * or, when opened from UI_PetEvo, to reroll its skill. InitUI builds the food list from inventory
 * and clones item cells. Taps, long presses and the Update loop add choices to m_ChoiceInfos
 * through plusExp, and tapping a cell's marker removes one. m_CurNum and m_CurCost track the
 * running totals. The level-up button checks coin and sends the choices to the server. On success
 * a coroutine plays the fly-in effects built in CreateEatFoodEffect, then rebuilds the grid from
 * the new inventory.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_PetFoodList : MonoBehaviour {

	/// <summary>
	/// Sorted food stock shown in the grid; a grid index maps directly into this list.
	/// </summary>
	List<FoodItem> m_FoodInfos = new List<FoodItem>();
	/// <summary>
	/// Chosen items with the amount picked of each; an id appears at most once and entries are
	/// removed when their count reaches zero.
	/// </summary>
	List<PELVATIA_MailItem> m_ChoiceInfos = new List<PELVATIA_MailItem>();
	private GameObject m_BtnBack;
	private GameObject m_BtnLvUp;
	private UIScrollView m_uiScrv;
	private GameObject m_ItemObj;
	private float m_OffsetX;
	private float m_OffsetY;
	private UILabel m_uiLabelNum;
	private UILabel m_uiLabelCost;
	private System.Action m_CloseCallback;
	private System.Action m_UpCallback;
	/// <summary>
	/// Effect descriptions in the order SetData adds them; the loaded child objects named "0".."7"
	/// follow the same order.
	/// </summary>
	private List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();
	private GameObject m_ModelParent;
	private Vector3 m_EndPos;
	private Vector3 m_StartPos;
    /// <summary>
    /// Eight loaded effects: 0 and 1 play at the start, 2 to 6 fly to the pet icon, and 7 plays at
    /// the end point.
    /// </summary>
    private List<GameObject> m_EffectObjs = new List<GameObject>();
	/// <summary>
	/// True while PetEatFoodAim runs; the level-up button ignores clicks during that time.
	/// </summary>
	private bool m_IsPetEatFoodAim = false;
	/// <summary>
	/// Visible rows; together with two spare rows and five columns, this gives the 30-cell pool
	/// that Update recycles.
	/// </summary>
	private int m_SceenRowCount = 4;
	private int m_ColItemCount = 5;

	private bool m_IsPress = false;
	/// <summary>
	/// Start time for hold-to-repeat, set half a second after the press so a short tap does not
	/// repeat.
	/// </summary>
	private float m_AddSec;
	private int m_PetId;
	private int m_PetLevel;
	/// <summary>
	/// Index into m_ItemObjs of the pressed cell, used to find the label that plusExp updates.
	/// </summary>
	private int m_CurItemIndex;
	/// <summary>
	/// Index into m_FoodInfos derived from the cell's local position, since recycled cells no
	/// longer match their pool index.
	/// </summary>
	private int m_CurFoodIndex;
	private int m_CurNum;
	private int m_CurCost;
	private bool m_PressFlag1;
	private bool m_PressFlag2;
	/// <summary>
	/// Number of items added during the current hold; it chooses the repeat speed and is reset on
	/// release.
	/// </summary>
	private int m_AddExpCount;
	private bool m_IsPressAim;
	private bool m_IsDrag;
	/// <summary>
	/// World-space y thresholds of rows -1 and m_SceenRowCount+1; Update recycles a row once it
	/// passes them.
	/// </summary>
	private float m_MinPositionY;
	private float m_MaxPositionY;
	private List<GameObject> m_ItemObjs = new List<GameObject>();
	/// <summary>
	/// Pool cells ordered top row first, so cells 0..4 are the top row and the last five are the
	/// bottom row.
	/// </summary>
	private List<GameObject> m_SortItemObjs = new List<GameObject>();

	private DirectionInfo m_Direction;
	private GameObject m_ScrvGuardObj;
	public UI_PetPage m_uiPetLvUp;
	List<int> m_skillIDs = new List<int>();
	List<int> m_skillLvs = new List<int>();
	private GameObject m_Cover;
	private string m_InterUIName;
	
	/// <summary>
	/// Adds a near-transparent shade over this panel so the UI takes no input during the feeding
	/// animation.
	/// </summary>
	void createCover()
	{
		this.m_Cover = UIManager.GrayShadeBg(999, this.gameObject, 0.01f);
		UIManager.SetDepth(this.m_Cover);
		UICommon.SetUILayerCurtain(m_Cover);
	}
	
	void destroyCover()
	{
		if(null != this.m_Cover)
		{
			GameObject.Destroy(this.m_Cover);
			this.m_Cover = null;
		}
	}

	/// <summary>
	/// Looks up all widgets by hierarchy path. It also reads m_EndPos from a sibling UI_PetDetail
	/// panel, so that panel must already exist under the same parent.
	/// </summary>
	void Awake() {
		UICommon.ScreenAutoFit(gameObject);
		m_BtnBack = transform.Find("info/back").gameObject;
		UIEventListener.Get(m_BtnBack).onClick = (GameObject obj) => {
			this.returnBack();
		};
		m_BtnBack.SetActive(false);
		m_BtnLvUp = transform.Find("info/lvup/lvup_btn").gameObject;
		// Guards run in order: animation in progress, nothing chosen, not enough coin. Only after
		// all three pass is the request routed by mode.
		UIEventListener.Get(m_BtnLvUp).onClick = (GameObject obj) => {
			if(m_IsPetEatFoodAim)
            {
                return;
            }
			if (m_ChoiceInfos.Count == 0)
			{
                UI_Tips.MessageHint(null, GameData.GetLocalText("UI_PetFoodList", "noFood"));
				return;
			}

			if (PlayerData.Coin < m_CurCost)
			{
				// The coin screen's return callback recolors the cost label, because coin may have
				// changed meanwhile.
				UI_GoldStone.CreateNoCoinGoGoldUI(() => {
					if (PlayerData.Coin < m_CurCost)
					{
						m_uiLabelCost.color = Color.red;
					}else
					{
						m_uiLabelCost.color = NGuiHelper.ColorTransform(0x19C341);
					}
				});
				return;
			}

			if(m_InterUIName.Equals("UI_PetEvo"))
			{
				OpenConfirmDialog();
			}
			else
			{
				PetLvUp();
			}
		};
		UILabel uiLabelLvUp = transform.Find("info/lvup/lvup_lbl").GetComponent<UILabel>();
		
		m_uiScrv = transform.Find("info/items/ScrollView").GetComponent<UIScrollView>();
		m_uiScrv.movement = UIScrollView.Movement.Vertical;
		m_ItemObj = transform.Find("info/items/ScrollView/item").gameObject;
		// Column and row steps come from marker objects placed one column and one row away from
		// the template cell.
		m_OffsetX = transform.Find("info/items/ScrollView/col_pos").localPosition.x - m_ItemObj.transform.localPosition.x;
		m_OffsetY = transform.Find("info/items/ScrollView/row_pos").localPosition.y - m_ItemObj.transform.localPosition.y;
		m_ItemObj.SetActive(false);
		m_EndPos = transform.parent.Find("UI_PetDetail/UI_PetPage/lvup/shengji_zu/lvup/icon/icon").position;
		m_uiLabelNum = transform.Find("info/num").GetComponent<UILabel>();
		SetUILabel(m_uiLabelNum);
		m_uiLabelCost = transform.Find("info/cost").GetComponent<UILabel>();
		SetUILabel(m_uiLabelCost);
		transform.Find("info/cost_tag").localPosition += new Vector3(7f, 0f, 0f);
		SetUILabel(transform.Find("info/cost_tag").GetComponent<UILabel>());
		m_StartPos = transform.Find("info/items/Bg").position;

		GameObject baitiaoObj = transform.Find("info/items/ScrollView/baitiao").gameObject;
		// Copies of the bar object sit 56 units above the first row and, through m_ScrvGuardObj,
		// past the last row, so the scroll content spans the full list.
		createObj (baitiaoObj, m_ItemObj.transform.localPosition + new Vector3(0f,56f));
		m_ScrvGuardObj = createObj (baitiaoObj, baitiaoObj.transform.localPosition);

		m_MinPositionY = GetObjPosY (-1);
		m_MaxPositionY = GetObjPosY (m_SceenRowCount + 1);
    }

	GameObject createObj(GameObject obj, Vector3 pos)
	{
		GameObject baitiaoObj = Instantiate(obj);
		baitiaoObj.transform.parent = obj.transform.parent;
		baitiaoObj.transform.localScale = new Vector3(1f, 1f, 1f);
		baitiaoObj.transform.localPosition = pos;
		return baitiaoObj;
	}

	/// <summary>
	/// Converts a row's local position into world y by placing a temporary clone there. The clone
	/// is destroyed right after its position is read.
	/// </summary>
	float GetObjPosY(int index)
	{
		GameObject obj = Instantiate(m_ItemObj);
		obj.transform.parent = m_ItemObj.transform.parent;
		obj.transform.localScale = new Vector3(1f, 1f, 1f);
		obj.transform.localPosition = m_ItemObj.transform.localPosition + index * (new Vector3(0f, m_OffsetY));
		float posY = obj.transform.position.y;
		Destroy (obj);
		return posY;
	}

	void SetUILabel(UILabel uiLabel)
	{
		uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		uiLabel.pivot = UILabel.Pivot.Left;
		uiLabel.alignment = NGUIText.Alignment.Left;
	}

	void Start () {
		CreateEatFoodEffect();
	}

	void returnBack() {
		if (m_CloseCallback != null)
        {
			m_CloseCallback();
		}
		UIManager.DestroyPetFoodList();
	}

	/// <summary>
	/// While a press is held and not dragging, items repeat at 7 to 10 per second, faster as more
	/// are added. temp is the count due so far, and m_AddExpCount catches up by one per frame. For
	/// example, 1 second after pressing, elapsed past m_AddSec is 0.5, times 7 gives temp 3. The
	/// next frames add items until the count reaches 3.
	/// </summary>
	void Update()
    {
        if (m_IsPress && !m_IsDrag)
		{
			int addIngSpeed = 0;
			if (m_AddExpCount >= 0 && m_AddExpCount <= 14)
			{
				addIngSpeed = 7;
			}else if (m_AddExpCount > 14 && m_AddExpCount <= 22)
			{
				addIngSpeed = 8;
			}else if (m_AddExpCount > 22 && m_AddExpCount <= 31)
			{
				addIngSpeed = 9;
			}else 
			{
				addIngSpeed = 10;
			}

			int temp = (int)((Time.realtimeSinceStartup - m_AddSec) * addIngSpeed);
			if (temp > 0)
			{
				if (temp == m_AddExpCount)
				{
					return;
				}
				m_IsPressAim = true;
				m_AddExpCount++;
				plusExp ();
            }
        }
		// Row recycling only runs when there are more foods than the 30-cell pool; smaller lists
		// have one cell per food.
		if (m_FoodInfos != null && m_FoodInfos.Count > (m_SceenRowCount + 2) * m_ColItemCount)
		{
			if (m_SortItemObjs.Count < (m_SceenRowCount + 2) * m_ColItemCount)
			{
				return;
			}

			List<GameObject> topList = new List<GameObject>();
			for (int i = 0; i < m_ColItemCount; i++)
			{
				topList.Add(m_SortItemObjs[i]);
			}

			List<GameObject> bottomList = new List<GameObject>();
			for (int i = (m_SceenRowCount + 1) * m_ColItemCount; i < (m_SceenRowCount + 2) * m_ColItemCount; i++)
			{
				bottomList.Add(m_SortItemObjs[i]);
			}

			GameObject tObj = topList[0];
			GameObject bObj = bottomList[0];
			int index = 0;
			// The top row has scrolled above its threshold, so it moves below the bottom row. The
			// new row's food index comes from the bottom row's position, converted back to a row
			// number.
			if (tObj.transform.position.y > m_MinPositionY)
			{
				index = Mathf.RoundToInt((bObj.transform.localPosition.y + m_OffsetY - 136) / m_OffsetY) * m_ColItemCount;
				// Stops when no food exists for the new row. A partly filled last row hides its
				// leftover cells.
				if (index > (m_FoodInfos.Count - 1))
					return;
				for (int i = 0; i < topList.Count; i++)
				{
					topList[i].transform.localPosition = bottomList[i].transform.localPosition + (new Vector3(0f, m_OffsetY));
					if ((index + i) > (m_FoodInfos.Count - 1))
					{
						topList[i].SetActive(false);
					}else
					{
						topList[i].SetActive(true);
						updateItemInfo(topList[i], index + i);
					}
				}
				m_SortItemObjs.RemoveRange(0, m_ColItemCount);
				m_SortItemObjs.AddRange(topList);
			}
			// The mirror case moves the bottom row above the top row when scrolling down; a
			// negative index means the top of the list is reached.
			if (bObj.transform.position.y < m_MaxPositionY)
			{
				index = Mathf.RoundToInt((tObj.transform.localPosition.y - m_OffsetY - 136) / m_OffsetY) * m_ColItemCount;
				if (index < 0)
					return;
				for (int i = 0; i < bottomList.Count; i++)
				{
					bottomList[i].transform.localPosition = topList[i].transform.localPosition - new Vector3(0f, m_OffsetY);
					bottomList[i].SetActive(true);
					updateItemInfo(bottomList[i], index + i);
				}
				m_SortItemObjs.RemoveRange((m_SceenRowCount + 1) * m_ColItemCount, m_ColItemCount);
				m_SortItemObjs.InsertRange(0, bottomList);
			}
		}
	}

    /// <summary>
    /// Callbacks are only replaced when non-null, so an earlier callback survives a later call that
    /// passes none.
    /// </summary>
    public void InitData(int pedId, System.Action closeCallback = null , System.Action upCallback = null)
    {
        m_PetId = pedId;
        if (closeCallback != null)
        {
			m_CloseCallback = closeCallback;
        }
		if (upCallback != null)
        {
			m_UpCallback = upCallback;
        }
    }

	/// <summary>
	/// Resets choices and totals, then rebuilds the list and cells. The rebuild runs again after
	/// every successful request so counts match the new inventory.
	/// </summary>
	public void InitUI(string InterUIName = "")
	{
		m_InterUIName = InterUIName;
		m_FoodInfos.Clear ();
		m_ChoiceInfos.Clear ();
		m_uiLabelNum.text = GameData.GetLocalText("UI_PetFoodList", "chooseNone");
		m_uiLabelCost.text = "0";
		m_uiLabelCost.color = NGuiHelper.ColorTransform(0x19C341);
		m_CurNum = 0;
		m_CurCost = 0;
		Dictionary<int, int> items = PlayerData.MultiItems;
        foreach (KeyValuePair<int, int> item in items)
        {
            // Only ids strictly between 51000 and 52000 count as pet food here.
            if (item.Key > 51000 && item.Key < 52000)
            {
                m_FoodInfos.Add(new FoodItem(item.Key, item.Value, ResWrapper.GetRare(item.Key)));
            }
        }
        // Sorted by rare ascending, then id descending. After sorting, one mode-specific item is
        // put at the front when the player owns any.
        m_FoodInfos.Sort(sortedFunc);
		if(m_InterUIName.Equals("UI_PetEvo"))
		{
			int curNum = ItemWrapper.GetItemCount(56007);
			if(curNum > 0)
				m_FoodInfos.Insert(0, new FoodItem(56007, curNum, ResWrapper.GetRare(56007)));
		}
		else
		{
			int curNum = ItemWrapper.GetItemCount(56006);
			if(curNum > 0)
				m_FoodInfos.Insert(0, new FoodItem(56006, curNum, ResWrapper.GetRare(56006)));
		}

		for (int i = 0; i < m_ItemObjs.Count; i++) 
		{
			Destroy (m_ItemObjs[i]);
		}
		m_ItemObjs.Clear ();
		m_SortItemObjs.Clear();
		int rowCount = Mathf.CeilToInt((float)m_FoodInfos.Count / (float)m_ColItemCount);

		if (rowCount > 0)
		{
			transform.Find("info/tips").gameObject.SetActive(false);
		}else 
		{
			transform.Find("info/tips").gameObject.SetActive(true);
		}

		// With fewer than 7 rows, at most 30 foods exist, so every food gets a cell. Otherwise
		// only the 30-cell pool is created and Update recycles it.
		if (rowCount < (m_SceenRowCount + 3)) 
		{
			for (int i = 0; i < m_FoodInfos.Count; i++) 
			{
				CloneItemObj(i);
			}
		} else 
		{
			for (int i = 0; i < (m_SceenRowCount + 2) * m_ColItemCount; i++) 
			{
				CloneItemObj(i);
			}
		}
		// Moves the lower bar copy 56 units past the last row, so the scroll range matches the
		// full row count, not the pool size.
		m_ScrvGuardObj.transform.localPosition = m_ItemObj.transform.localPosition + ((rowCount - 1) * (new Vector3(0f, m_OffsetY))) - new Vector3(0f, 56f);
	}
	
	private void CloneItemObj(int index)
    {
        GameObject itemObj = Instantiate(m_ItemObj);
        itemObj.transform.parent = m_ItemObj.transform.parent;
        itemObj.transform.localScale = Vector3.one;
		// Cells are laid out five per row from the template position; index 7 lands at column 2,
		// row 1.
		itemObj.transform.localPosition = m_ItemObj.transform.localPosition + ((index % 5) * (new Vector3(m_OffsetX, 0f, 0f))) + ((index/5) * (new Vector3(0f, m_OffsetY, 0f)));
        itemObj.SetActive(true);
        m_ItemObjs.Add(itemObj);
		m_SortItemObjs.Add(itemObj);
		GameObject pointObj = itemObj.transform.Find("point_pic").gameObject;
		UIEventListener.Get (pointObj).onClick = BtnClick;
		pointObj.SetActive (false);
		UIEventListener.Get (itemObj).onClick = BtnClick;
		UIEventListener.Get(itemObj).onDrag = OnDrag;
        UIEventListener.Get(itemObj).onPress = BtnPress;
        updateItemInfo(itemObj, index);
    }

	/// <summary>
	/// Renames the cell to its food index and shows "chosen/owned" when the food is selected, or
	/// "X" and the owned count otherwise.
	/// </summary>
	private void updateItemInfo(GameObject obj, int index)
	{
		FoodItem item = m_FoodInfos[index];
		obj.name = index.ToString();
		UILabel uiNum = obj.transform.Find("num").GetComponent<UILabel>();
        uiNum.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiNum.pivot = UILabel.Pivot.Right;
        uiNum.alignment = NGUIText.Alignment.Right;
        UISprite uiIcon = obj.transform.Find("icon").GetComponent<UISprite>();
        UISprite uiIconBG = obj.transform.Find("icon_bg").GetComponent<UISprite>();
        UISprite uiFrame = obj.transform.Find("frame").GetComponent<UISprite>();        
        NGuiHelper.ChangeIconBackground(uiIconBG, item.id);
        NGuiHelper.ChangeIconByID(uiIcon, item.id);
        NGuiHelper.ChangeSmallFrameByID(uiFrame, item.id);
		PELVATIA_MailItem choiceItem = null;
		for (int i = 0; i < m_ChoiceInfos.Count; i++) 
		{
			if (m_ChoiceInfos[i].id == item.id)
			{
				choiceItem = m_ChoiceInfos[i];
				break;
			}
		}
		if (choiceItem != null) 
		{
			obj.transform.Find("point_pic").gameObject.SetActive(true);
			uiNum.text = choiceItem.count + "/" + item.count;
		} else {
			obj.transform.Find("point_pic").gameObject.SetActive(false);
			uiNum.text = "X" + item.count;
		}
	}

	/// <summary>
	/// Adds one of the current food to the choices, stopping at the owned count. It then refreshes
	/// the cell label, the chosen total and the cost.
	/// </summary>
	private void plusExp() {
		GameObject obj = m_ItemObjs[m_CurItemIndex];

		if(m_InterUIName.Equals("UI_PetEvo"))
		{
			UIButton uiButtonLvup = transform.Find("info/lvup/lvup_btn").GetComponent<UIButton>();
			// In UI_PetEvo mode an enabled button, set through SetBtnEnable, blocks further
			// choices and shows a hint.
			if(uiButtonLvup.isEnabled)
			{
				UI_Tips.MessageHint(null, GameData.GetLocalText("UI_PetFoodList", "EatSatisfied"));
				return ;
			}
		}else if (m_uiPetLvUp == null)
		{
			m_uiPetLvUp = transform.parent.Find ("UI_PetDetail/UI_PetPage").GetComponent<UI_PetPage> ();
		}

        int curID = m_FoodInfos[m_CurFoodIndex].id;
        int curMaxCount = m_FoodInfos[m_CurFoodIndex].count;
		PELVATIA_MailItem choiceItem = null;
		for (int i = 0; i < m_ChoiceInfos.Count; i++)
		{
			if (m_ChoiceInfos[i].id == curID)
            {
				if (m_ChoiceInfos[i].count == curMaxCount)
				{
					// On a tap the limit hint always shows. During a hold it shows only once,
					// because m_PressFlag1 is cleared after the first time.
					if (!m_IsPressAim || m_PressFlag1)
					{
						m_PressFlag1 = false;
                    	UI_Tips.MessageHint(null, ResWrapper.GetName(curID) + GameData.GetLocalText("UI_PetFoodList", "eaten"));
					}
					return;
				}
				m_ChoiceInfos[i].count++;
				choiceItem = m_ChoiceInfos[i];
				break;
			}
		}
		if (choiceItem == null) 
		{
			choiceItem = new PELVATIA_MailItem(curID, 1);
			m_ChoiceInfos.Add(choiceItem);
			obj.transform.Find("point_pic").gameObject.SetActive(true);
		}
		UILabel uiNum = obj.transform.Find("num").GetComponent<UILabel>();
		uiNum.text = choiceItem.count + "/" + curMaxCount;
		m_CurNum++;
        if(m_InterUIName.Equals("UI_PetEvo"))
        {
            UI_PetEvo uiPetEvo = UIManager.GetPetEvo();
            int satiation = 0;
            for (int i = 0; i < m_ChoiceInfos.Count; i++) 
		    {
                tbl_ItemInfo info = ItemWrapper.FindItemInfo(m_ChoiceInfos[i].id);
                satiation += info.PetSatiation * m_ChoiceInfos[i].count;
		    }
            // In evolve mode the cost comes from UI_PetEvo. In level-up mode each item adds ten
            // times its PetExp, so an item with PetExp 50 adds 500.
            m_CurCost = uiPetEvo.GetPetSkillCost();
        }else
        {
            tbl_ItemInfo info = ItemWrapper.FindItemInfo(curID);
            int exp = info.PetExp;
            m_CurCost += info.PetExp * 10;
        }
		m_uiLabelNum.text = GameData.GetLocalText("UI_PetFoodList", "choose") + m_CurNum;
		m_uiLabelCost.text = m_CurCost.ToString();
		// Red marks a cost higher than the player's coin.
		if (PlayerData.Coin < m_CurCost)
		{
			m_uiLabelCost.color = Color.red;
		}else
		{
			m_uiLabelCost.color = NGuiHelper.ColorTransform(0x19C341);
		}
	}

	/// <summary>
	/// A tap on a cell adds one item. A tap on its marker removes one, hiding the marker when none
	/// are left.
	/// </summary>
	private void BtnClick(GameObject obj) {
		for (int i = 0; i < m_ItemObjs.Count; i++) 
		{
            if (obj == m_ItemObjs[i])
            {
                m_CurItemIndex = i;
				// Inverts the CloneItemObj layout, assuming the template sits at local (-236,
				// 136). A cell at x = -236 + 3·m_OffsetX and y = 136 + 2·m_OffsetY gives 2·5 + 3 =
				// 13.
				m_CurFoodIndex = Mathf.RoundToInt((obj.transform.localPosition.y - 136f) / m_OffsetY) * m_ColItemCount + 
					Mathf.RoundToInt((obj.transform.localPosition.x + 236f) / m_OffsetX);

				plusExp();
				// Cleared after the tap's plusExp so a later tap shows the limit hint again.
				m_IsPressAim = false;
            } else if (obj == m_ItemObjs[i].transform.Find("point_pic").gameObject)
            {
				int index = Mathf.RoundToInt((m_ItemObjs[i].transform.localPosition.y - 136f) / m_OffsetY) * m_ColItemCount + 
					Mathf.RoundToInt((m_ItemObjs[i].transform.localPosition.x + 236f) / m_OffsetX);
				int curID = m_FoodInfos[index].id;
				int curMaxCount = m_FoodInfos[index].count;
				int curCount = 0;
				for (int j = 0; j < m_ChoiceInfos.Count; j++)
				{
					if (m_ChoiceInfos[j].id == curID)
					{
						m_ChoiceInfos[j].count--;
						curCount = m_ChoiceInfos[j].count;
						if (m_ChoiceInfos[j].count == 0)
                        {
							m_ChoiceInfos.RemoveAt(j);
                            obj.SetActive(false);
                        }
						break;
					}
				}

				UILabel uiNum = m_ItemObjs[i].transform.Find("num").GetComponent<UILabel>();
				if (curCount == 0)
				{
					uiNum.text = "X" + curMaxCount;
				}else
				{
					uiNum.text = curCount + "/" + curMaxCount;
				}
				// Removing the last chosen item forces the cost to zero, whatever the subtraction
				// left.
				m_CurNum--;
                if(m_InterUIName.Equals("UI_PetEvo"))
                {
                    UI_PetEvo uiPetEvo = UIManager.GetPetEvo();
                    int satiation = 0;
                    for (int k = 0; k < m_ChoiceInfos.Count; k++) 
                    {
                        tbl_ItemInfo info = ItemWrapper.FindItemInfo(m_ChoiceInfos[k].id);
                        satiation += info.PetSatiation * m_ChoiceInfos[k].count;
                    }
                    m_CurCost = uiPetEvo.GetPetSkillCost();
                }else
                {
                    tbl_ItemInfo info = ItemWrapper.FindItemInfo(curID);
                    m_CurCost -= info.PetExp * 10;
                    int exp = info.PetExp;
                }
                if (m_CurNum == 0)
                {
                    m_CurCost = 0;
                }
                m_uiLabelNum.text = GameData.GetLocalText("UI_PetFoodList", "choose") + m_CurNum;
                m_uiLabelCost.text = string.Empty + m_CurCost;
                if (PlayerData.Coin < m_CurCost)
                {
                    m_uiLabelCost.color = Color.red;
                }else
                {
                    m_uiLabelCost.color = NGuiHelper.ColorTransform(0x19C341);
                }
            }
		}
	}
	
	/// <summary>
	/// Resources loaded for this panel and its effects; OnDestroy releases the same list.
	/// </summary>
	public static List<string> GetResName()
    {
        List<string> list = new List<string>();
        list.Add("Pet/UI_PetFoodList");
        list.Add("Prefabs/Cutscenes/StarPanel/StarPanel_star_baozha");
        list.Add("Prefabs/Cutscenes/StarPanel/UI_StarPanel");
        list.Add("Prefabs/Cutscenes/UI3DCamera/UI3DCamera");
        list.Add("Icons/Equip/CircleAnim");
        return list;
    }

	public void closeCallback() {
		if (m_CloseCallback != null) {
			m_CloseCallback();
		}
	}

	void OnDestroy()
	{
		UIManager.RemoveDict<UI_PetFoodList>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}

	/// <summary>
	/// Queues one looping effect, hidden at first, at a world position and depth for
	/// CreateUI3DEffect.
	/// </summary>
	void SetData(Vector3 pos, string EffectPath, int PosZ)
    {
        UICommon.UI3DData data = new UICommon.UI3DData();
        data.ModelPath = EffectPath;
        data.Pos = pos;
        data.IsLoop = true;
        data.Z = PosZ;
        data.IsHide = true;
        data.Rot = new Vector3(0f, -90f, 0f);
        data.ActionName = new List<string>();
        m_ModelSourceList.Add(data);
    }

	/// <summary>
	/// The eight SetData calls fix the index order of m_EffectObjs. The load callback collects the
	/// children "0".."7" and parks the five fly effects at the start point.
	/// </summary>
	void CreateEatFoodEffect()
    {
        m_ModelSourceList.Clear();
        m_EffectObjs.Clear();
        SetData(m_StartPos, "Prefabs/Effects/UI/effect_uiwenzhang_qianghua", 17);
        SetData(m_StartPos, "Prefabs/Cutscenes/StarPanel/StarPanel_star_baozha", 7);
        SetData(m_StartPos, "Prefabs/Cutscenes/StarPanel/StarPanel_star_fly", 8);
        SetData(m_StartPos, "Prefabs/Cutscenes/StarPanel/StarPanel_star_fly", 8);
        SetData(m_StartPos, "Prefabs/Cutscenes/StarPanel/StarPanel_star_fly", 8);
        SetData(m_StartPos, "Prefabs/Cutscenes/StarPanel/StarPanel_star_fly", 8);
        SetData(m_StartPos, "Prefabs/Cutscenes/StarPanel/StarPanel_star_fly", 8);
        SetData(m_EndPos, "Prefabs/Cutscenes/StarPanel/StarPanel_star_baozha", 18);
        LoadAssetBundle_Callback<GameObject> finishCallback = (obj) =>
        {
            m_ModelParent = obj.transform.parent.gameObject;
            for (int i = 0; i < 8; i++)
            {
                m_EffectObjs.Add(m_ModelParent.transform.Find(i.ToString()).gameObject);
            }
            for (int i = 2; i < 7; i++)
            {
                m_EffectObjs[i].transform.position = m_StartPos;
            }
		UICommon.Set3DLayerNpc(m_ModelParent);
        };

        UICommon.CreateUI3DEffect(m_ModelSourceList, this, null, finishCallback);
    }

	/// <summary>
	/// Runs the feeding animation under an input cover. After it finishes, it runs the up-callback
	/// and rebuilds the list. It then compares the pet's new level with m_PetLevel, which PetLvUp
	/// recorded before the update.
	/// </summary>
	private IEnumerator PetEatFoodAim()
	{
		createCover();
        m_IsPetEatFoodAim = true;
		yield return new WaitForSeconds(0.5f);
		m_EffectObjs[0].SetActive(true);
		m_EffectObjs[1].SetActive(true);
		int count = 2;
		Vector3[] pos = new Vector3[]{new Vector3(0.2f, 0.2f), new Vector3(-0.2f, 0.5f), new Vector3(0.4f, -0.1f), new Vector3(-0.4f, 0.4f), new Vector3(-0.1f, -0.2f)};
		for(int i = 2; i < 7; i++)
		{
			// Each fly effect follows a one-second spline from the grid to the pet icon, bending
			// through its own offset point.
			ActionBSplineTo actionBezierTo = new ActionBSplineTo(1f, m_StartPos, m_StartPos + pos[i - 2], m_EndPos);
			m_EffectObjs[i].SetActive(true);
			// Each finished spline hides the effect at the shared counter, so effects are hidden
			// in completion order starting at index 2.
			iAction.AddAction(m_EffectObjs[i], new ActionSequence(actionBezierTo ,new ActionCallback(() => {
				m_EffectObjs[count].SetActive(false);
				count++;
			})));
		}
		yield return new WaitForSeconds(0.8f);
		m_EffectObjs[7].SetActive(true);
		yield return new WaitForSeconds(0.8f);
		m_EffectObjs[0].SetActive(false);
		m_EffectObjs[1].SetActive(false);
		m_EffectObjs[7].SetActive(false);
		for(int i = 2; i < 7; i++)
		{	
			m_EffectObjs[i].transform.position = m_StartPos;
		}
		if (m_UpCallback != null)
        {
			m_UpCallback();
        }
        InitUI(this.m_InterUIName);
        m_IsPetEatFoodAim = false;
		destroyCover();
		int curPetLevel = HeroWrapper.GetPetByID(m_PetId).level;
		// Crossing into a higher rare tier opens the rare-up dialog. Otherwise a hint shows the
		// number of levels gained, for example 3 when going from 10 to 13.
		if (curPetLevel > m_PetLevel)
		{
			if(UI_Pet.GetPetRareByLevel(curPetLevel) > UI_Pet.GetPetRareByLevel(m_PetLevel))
			{
				StartCoroutine(UICommon.LoadUIRes(UI_SuccessDialog.GetResName(), () =>{
					UI_SuccessDialog uiSuccessDialog = UIManager.GetSuccessDialog();
					uiSuccessDialog.InitPetRareUpWithSkillOpen(m_PetId, UI_Pet.GetPetRareByLevel(m_PetLevel), UI_Pet.GetPetRareByLevel(curPetLevel), null);
				}));
			}else
			{
            	UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_PetFoodList", "petLvUp"), curPetLevel - m_PetLevel));
			}
		}
	}

	public void SetCostLabel()
	{
		UILabel uiLabelCost = transform.Find("info/cost_tag").GetComponent<UILabel>();
		uiLabelCost.text = GameData.GetLocalText("UI_PetFoodList", "RefreshSkillCost");
		UILabel uiLabelLvUp = transform.Find("info/lvup/lvup_lbl").GetComponent<UILabel>();
		uiLabelLvUp.text = GameData.GetLocalText("UI_PetFoodList", "Refresh");
	}

	/// <summary>
	/// In evolve mode an enabled button also stops plusExp from adding more.
	/// </summary>
	public void SetBtnEnable(bool flag)
	{
		UIButton uiButton = transform.Find("info/lvup/lvup_btn").GetComponent<UIButton>();
		uiButton.isEnabled = flag;
	}
	public void SetReferBtnShow(bool flag)
	{
	    transform.Find("info/lvup").gameObject.SetActive(flag);
	}
	/// <summary>
	/// A vertical move over 5 units per event marks a drag. This pauses hold-repeat in Update until
	/// the press is released.
	/// </summary>
	private void OnDrag(GameObject go, Vector2 delta)
    {
        if (delta.y < -5f || delta.y > 5f)
        {
            m_IsDrag = true;
        }
    }

    /// <summary>
    /// On press, the touched pool cell becomes current and repeat starts half a second later.
    /// Release clears every hold flag and the repeat count.
    /// </summary>
    private void BtnPress(GameObject go, bool state)
    {
        if (state)
        {
			for (int i = 0; i < m_ItemObjs.Count; i++) 
			{
				if (go == m_ItemObjs[i])
				{
					m_IsPress = state;
					m_CurItemIndex = i;
					m_CurFoodIndex = Mathf.RoundToInt((go.transform.localPosition.y - 136f) / m_OffsetY) * m_ColItemCount + 
						Mathf.RoundToInt((go.transform.localPosition.x + 236f) / m_OffsetX);
	                m_AddSec = Time.realtimeSinceStartup + 0.5f;
					m_PressFlag1 = true;
					m_PressFlag2 = true;
				}
			}
        }
        else
        {
            m_IsPress = false;
            m_PressFlag1 = false;
            m_PressFlag2 = false;
            m_IsDrag = false;
			m_AddExpCount = 0;
        }
    }

	private int sortedFunc(FoodItem item1, FoodItem item2)
	{
		if (item1.rare > item2.rare)
		{
			return 1;
		}else if (item1.rare < item2.rare)
		{
			return -1;
		}
		if (item1.id > item2.id)
		{
			return -1;
		}else if (item1.id < item2.id)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Sends the chosen items as JSON. On success it stores the pet's level from before the
	/// inventory update and applies item changes. The animation runs on the UIManager coroutine
	/// host instead of this component.
	/// </summary>
	private void PetLvUp()
	{
		NTM_Pet pet = HeroWrapper.GetPetByID(this.m_PetId);
		HttpCmd cmd = HttpCmd.CmdPetUpgrade(pet.index, GameJson.ToJson(m_ChoiceInfos));
		StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) => {
			Debug.Log("PetLvUp: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_PetInfo Info = GameJson.ToObject<PELVATIA_PetInfo>(strJson);
				if (Info.rt == (int)HttpResult.Success)
				{
					// Flag 26 is written only the first time a level-up succeeds.
					if (!PlayerData.GetFlagValue(26))
					{
						UserData.SetUserData(26, true);
					}
					m_PetLevel = pet.level;
					PlayerData.UpdateItemChange(Info.ItemChange, strJson);
					UIManager.GetCoroutineHost().StartCoroutine(PetEatFoodAim());
					closeCallback();
					if (UIManager.UIExist<UI_PetDetail>())
					{
						UIManager.GetPetDetail().SetPetRareLabel();
					}
				}else
				{
					Debug.Log(Info.err);
				}
			}
		}));
	}

	/// <summary>
	/// Shows the new-skill dialog with the pet's name; confirming starts PetChangeSkill.
	/// </summary>
	void OpenConfirmDialog()
	{
		StartCoroutine(UICommon.LoadUIRes(UI_PetNewSkill.GetResName(), () =>
		{
            UI_PetNewSkill uiPetNewSkill = UIManager.GetPetNewSkill();
			tbl_PetAttr info = GameData.GetPetAttrInfo(m_PetId);
			uiPetNewSkill.InitData(info.Name, () =>{	
				PetChangeSkill();
			});
		}));
	}

	/// <summary>
	/// Adds the pet's skill ids and levels to m_skillIDs and m_skillLvs. Below the level at index 2
	/// of s_PetRareUpLv only skill 0 is added. At or above it, LockIndex chooses which skills are
	/// added: -1 adds both, 0 adds skill 1, and 1 adds skill 0.
	/// </summary>
	private void AddSkillIDAndLv(NTM_Pet pet, int LockIndex)
	{
		if(pet.level < UI_Pet.s_PetRareUpLv[2])
		{
			m_skillIDs.Add(pet.Skill[0]);
			m_skillLvs.Add(pet.SkillLv[0]);
		}
		else
		{
			if(LockIndex == -1)
			{
				m_skillIDs.Add(pet.Skill[0]);
				m_skillLvs.Add(pet.SkillLv[0]);
				m_skillIDs.Add(pet.Skill[1]);
				m_skillLvs.Add(pet.SkillLv[1]);
			}
			else if(LockIndex == 0)
			{
				m_skillIDs.Add(pet.Skill[1]);
				m_skillLvs.Add(pet.SkillLv[1]);
			}
			else if(LockIndex == 1)
			{
				m_skillIDs.Add(pet.Skill[0]);
				m_skillLvs.Add(pet.SkillLv[0]);
			}
		}
	}

	/// <summary>
	/// LockIndex is fixed at 0 here. The local count of item 56007 is lowered before the request
	/// goes out.
	/// </summary>
	public void PetChangeSkill()
	{
		NTM_Pet pet = HeroWrapper.GetPetByID(this.m_PetId);
		int LockIndex = 0;
		List<PetMaterial> items = new List<PetMaterial>();
		for (int i = 0; i < m_ChoiceInfos.Count; i++) 
		{
			PetMaterial info = new PetMaterial();
			info.id = m_ChoiceInfos[i].id;
			info.count = m_ChoiceInfos[i].count;
			items.Add(info);
			if (m_ChoiceInfos[i].id == 56007)
				ItemWrapper.AddItem(56007, -m_ChoiceInfos[i].count);
		}
		m_skillIDs = new List<int>();
		m_skillLvs = new List<int>();
		// Called once before the request and once after, so the lists hold the old skills followed
		// by the new ones for the success dialog.
		AddSkillIDAndLv(pet, LockIndex);
		
		HttpCmd cmd = HttpCmd.CmdPetChangeSkill(pet.index, LockIndex, items);
		StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) => {
			Debug.Log("PetChangeSkill: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_PetInfo Info = GameJson.ToObject<PELVATIA_PetInfo>(strJson);
				if (Info.rt == (int)HttpResult.Success)
				{
					PlayerData.UpdateItemChange(Info.ItemChange, strJson);

					if(UIManager.UIExist<UI_PetEvo>())
					{
						// The pet is fetched again only when UI_PetEvo exists. Otherwise the
						// second AddSkillIDAndLv reads the object fetched before the request.
						pet = HeroWrapper.GetPetByID(this.m_PetId);
					}

					AddSkillIDAndLv(pet, LockIndex);

					StartCoroutine(UICommon.LoadUIRes(UI_PetChangeSkillSuccess.GetResName(), () =>
					{
						UI_PetChangeSkillSuccess uiSuccessDialog = UIManager.GetPetChangeSkillSuccess();
						uiSuccessDialog.InitData(m_skillIDs, m_skillLvs, m_PetId, PlayerData.BattleRewardData.Items[56007]);
					}));
					// Rebuilds the grid in evolve mode so the used items disappear from the list.
					this.InitUI("UI_PetEvo");
				}else
				{
					Debug.Log(Info.err);
				}
			}
		}));
	}

}
