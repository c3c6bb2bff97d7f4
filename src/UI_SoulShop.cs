/*
 * Runs a screen where the player picks owned items (ids strictly between 52001 and 52499) from a
 * scrolling grid to fill a SoulCost quota, then pays m_CurCost diamonds to ask the server for a
 * reward. Awake finds widgets and wires the buttons, and InitUI reads the current tier from the
 * player's count under key 111, then lists, sorts and lays out the items. Taps, holds and marker
 * taps add or remove entries in m_ChoiceInfos, while m_CurNum keeps their total and drives the
 * bar, labels and red dot. Update repeats adds while an item is held, keeps a particle effect at
 * the bar's tip and recycles grid rows. A successful request raises the count and calls InitUI
 * again.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_SoulShop : MonoBehaviour
{
	/// <summary>
	/// Set by the CreateEffectAim callback; until then it is null and Update skips placing and
	/// toggling it.
	/// </summary>
	public GameObject m_EffectSlider;
	private GameObject m_Effect;
	private GameObject m_HeroCircle;
	private GameObject m_BtnBack;
	private GameObject m_BtnLvUp;

	private UIScrollView m_uiScrv;
	private GameObject m_ItemObj;
	/// <summary>
	/// Spacing between neighbouring columns and rows, measured in Awake from the col_pos and
	/// row_pos markers against the template item.
	/// </summary>
	private float m_OffsetX;
	private float m_OffsetY;
	private UILabel m_uiLabelNum;
	private UILabel m_uiLabelCost;
	
	private GameObject m_ModelParent;

	/// <summary>
	/// Total units selected across all entries of m_ChoiceInfos; every add or remove changes it by
	/// exactly one.
	/// </summary>
	private int m_CurNum;
	private int m_CurCost;

	private bool m_IsPress;
	/// <summary>
	/// Realtime at which hold-to-repeat starts counting, set to press time plus 0.5 seconds.
	/// </summary>
	private float m_AddSec;
	private int m_CurItemIndex;
	private int m_CurFoodIndex;
	/// <summary>
	/// Set on each press so that a hold which reaches an item's owned count shows the "eaten" hint
	/// once, not on every repeat.
	/// </summary>
	private bool m_PressFlag1;
	private bool m_PressFlag2;
	/// <summary>
	/// Number of repeat adds done during the current hold; it chooses the repeat speed in Update
	/// and is reset on release.
	/// </summary>
	private int m_AddExpCount;
	
	/// <summary>
	/// True while adds come from a held press, which keeps plusExp from repeating the "eaten" hint.
	/// </summary>
	private bool m_IsPressAim = false;	
	/// <summary>
	/// Set by OnDrag when a vertical move exceeds 5 units, which stops hold-to-repeat until
	/// release.
	/// </summary>
	private bool m_IsDrag = false;

	private List<FoodItem> m_FoodInfos = new List<FoodItem>();
	/// <summary>
	/// Selected items as id and count pairs, with one entry per id; this list is serialized and
	/// sent by GetRewardSendMsg.
	/// </summary>
	private List<PELVATIA_MailItem> m_ChoiceInfos = new List<PELVATIA_MailItem>();

	private List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();
	
	private List<GameObject> m_EffectObjs = new List<GameObject>();

	private List<GameObject> m_ItemObjs = new List<GameObject>();
	/// <summary>
	/// The same pooled objects as m_ItemObjs but kept in on-screen order, top row first; Update
	/// reorders it in whole rows of m_ColItemCount.
	/// </summary>
	private List<GameObject> m_SortItemObjs = new List<GameObject>();
	/// <summary>
	/// The pool holds (m_SceenRowCount + 2) * m_ColItemCount = 30 objects; with more items than
	/// that, rows are reused while scrolling.
	/// </summary>
	private int m_SceenRowCount = 4;
	private int m_ColItemCount = 5;
	/// <summary>
	/// World y of grid rows -1 and m_SceenRowCount + 1, taken in Awake; Update compares the first
	/// and last pooled rows against them to decide when to recycle.
	/// </summary>
	private float m_MinPositionY;
	private float m_MaxPositionY;
	DirectionInfo m_Direction;
	/// <summary>
	/// Copy of the "baitiao" object that InitUI moves to sit 56 units below the last row.
	/// </summary>
	private GameObject m_ScrvGuardObj;
	
	private UISprite m_SprReward;
	private UISprite m_SprRewardFrame;
	private UILabel m_LabRewardNum;
	private UILabel m_TimesTip;

	private UILabel m_LabSliderTip;
	private UISprite m_SprSllider;
	/// <summary>
	/// Bar width when m_CurNum equals SoulCost; the bar scales linearly from zero.
	/// </summary>
	private float m_MaxWidthSlider = 219;

	private tbl_SoulShop m_CurSoulShopInfo;
	/// <summary>
	/// Count stored under key 111 plus one; it picks the shop tier, and the label shows it minus
	/// one.
	/// </summary>
	private int m_CurTimes;

	/// <summary>
	/// Returns the resource paths this screen loads, followed by those reported by UI_HeroCircle.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> resName = new List<string>();

		resName.Add("Shop/UI_SoulShop");
		resName.Add("Prefabs/Cutscenes/StarPanel/StarPanel_star_baozha");
		resName.Add("Prefabs/Cutscenes/StarPanel/UI_StarPanel");
		resName.Add("Prefabs/Cutscenes/UI3DCamera/UI3DCamera");
		resName.Add("Prefabs/Cutscenes/StarPanel/StarPanel_star_baozha");
		resName.Add("Prefabs/Effects/UI/effect_uiyingxiongsuipian_lizi");

		resName.AddRange(UI_HeroCircle.GetResName());

		return resName;
	}

	void Awake()
	{
		UICommon.ScreenAutoFit(this.gameObject);
		// Keeps the "tag" and "back" anchors placed according to the screen size.
		UICommon.SetAnchorPosByScreen(new List<UIAnchor>{ transform.Find("tag").GetComponent<UIAnchor>(), transform.Find("back").GetComponent<UIAnchor>()}, this.gameObject);

		m_BtnBack = transform.Find("back/back_btn").gameObject;
		UIEventListener.Get(m_BtnBack).onClick = delegate(GameObject obj)
		{
			returnBack();
		};
		
		m_BtnLvUp = transform.Find("info/lvup/lvup_btn").gameObject;
		UIEventListener.Get(m_BtnLvUp).onClick = delegate(GameObject obj)
		{
			// The level-up button first requires the selection to reach SoulCost, then enough
			// diamonds; only when both pass does it send the request.
			if(m_CurNum < m_CurSoulShopInfo.SoulCost)
			{
				UI_Tips.MessageHint(null,GameData.GetLocalText("UI_SoulShop","noFood"));
				return;
			}

			if(PlayerData.Diamond < m_CurCost)
			{
				UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_ConfirmDialog","insufficientDiamon"));
				// The callback sets the recharge return flag and hides the slider effect, so the
				// particle does not show over the recharge screen.
				UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate()
				{
					UI_Recharge.SetReturnFlag(true);
					m_EffectSlider.SetActive(false) ;
				});
				return;
			}

			GetRewardSendMsg();
		};
		
		UILabel labelLvUp = transform.Find("info/lvup/lvup_lbl").GetComponent<UILabel>();
		
		// If a hero circle UI already exists it is cloned and marked m_IsClone under
		// "info1/xiaoyuan"; otherwise one is requested with that container as parent.
		if(UIManager.UIExist<UI_HeroCircle>())
		{
			GameObject child = UIManager.GetHeroCircle().gameObject;
			m_HeroCircle = GameObject.Instantiate(child);
			m_HeroCircle.GetComponent<UI_HeroCircle>().m_IsClone = true;
			m_HeroCircle.transform.parent = transform.Find("info1/xiaoyuan");
			m_HeroCircle.transform.localPosition = new Vector3(0,0,0);
		}
		else
		{
			m_HeroCircle = UIManager.GetHeroCircle(transform.Find("info1/xiaoyuan").gameObject).gameObject;
		}
		m_HeroCircle.gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

		m_uiScrv = transform.Find("info/items/ScrollView").GetComponent<UIScrollView>();
		m_uiScrv.movement = UIScrollView.Movement.Vertical;

		m_ItemObj = transform.Find("info/items/ScrollView/item").gameObject;
		// The offsets are differences in local position, so a marker above or left of the template
		// gives a negative offset, and every later grid position follows that sign.
		m_OffsetX = transform.Find("info/items/ScrollView/col_pos").localPosition.x - m_ItemObj.transform.localPosition.x;
		m_OffsetY = transform.Find("info/items/ScrollView/row_pos").localPosition.y - m_ItemObj.transform.localPosition.y;
		// The template stays hidden; CloneItemObj copies it for every visible cell.
		m_ItemObj.SetActive(false);
		
		m_uiLabelNum = transform.Find("info/num").GetComponent<UILabel>();
		m_uiLabelCost = transform.Find("info/cost").GetComponent<UILabel>();		
	
		UILabel label1 = transform.Find("info1/weijiesuo/tip1").GetComponent<UILabel>();
		UILabel label2 = transform.Find("info1/weijiesuo/tip2").GetComponent<UILabel>();
		UILabel label3 = transform.Find("info1/weijiesuo/tip3").GetComponent<UILabel>();
		label1.width = 300;
		label2.width = 300;
		label3.width = 300;


		transform.Find("info/cost_tag").localPosition += new Vector3(7,0,0);
		

		GameObject obj_guard = transform.Find("info/items/ScrollView/baitiao").gameObject;
		// One copy of the strip goes 56 units above the first row and is not kept; the second copy
		// is kept and moved by InitUI.
		createObj(obj_guard, m_ItemObj.transform.localPosition + new Vector3(0, 56, 0));
		m_ScrvGuardObj = createObj(obj_guard, obj_guard.transform.localPosition);


		// Needs m_ItemObj and m_OffsetY to be set already, so these lines must stay after the
		// measurements above.
		m_MinPositionY = GetObjPosY(-1);
		m_MaxPositionY = GetObjPosY(m_SceenRowCount + 1);

		transform.Find("info1/baoshi").gameObject.AddComponent<UIPanel>();

		m_SprReward = transform.Find("info1/baoshi/wenzhang_icon").GetComponent<UISprite>();

		// Holding the reward icon shows a tip for the tier's reward id and amount; releasing it
		// closes all tips.
		UIEventListener.Get(m_SprReward.gameObject).onPress = (GameObject btn, bool pressed)=>
		{
			if (pressed)
			{				
				UI_PicTips.OffAllTips();
				UI_PicTips.ShowSimpleTips(m_SprReward.gameObject, m_CurSoulShopInfo.RewardID, m_CurSoulShopInfo.RewardNum, PicTipsBgType.HorizontalBottomLeft);
			}
			else
			{                                                                            
				UI_PicTips.OffAllTips();
			}
		};

		m_SprRewardFrame = transform.Find("info1/baoshi/baoshiikuang").GetComponent<UISprite>();
		m_LabRewardNum = transform.Find("info1/baoshi/num").GetComponent<UILabel>();


		m_TimesTip = transform.Find("info1/weijiesuo/ydhcs_lbl").GetComponent<UILabel>();		
		m_LabSliderTip = transform.Find("info1/baoshi/bar/num").GetComponent<UILabel>();
		m_SprSllider = transform.Find("info1/baoshi/bar/bar").GetComponent<UISprite>();
		// A left pivot makes width changes stretch the bar to the right from a fixed left edge,
		// which is what SetSpriteWidth relies on.
		m_SprSllider.pivot = UIWidget.Pivot.Left;
		GameObject pos_obj = null;
		// Reuses an existing "pos" child or creates one, then puts it at the bar's origin;
		// CreateEffectAim and Update later move it to the bar's tip.
		if(m_SprSllider.transform.Find("pos") == null)
		{
			pos_obj = new GameObject();
			pos_obj.transform.parent = m_SprSllider.transform;
			pos_obj.transform.localScale = Vector3.one;
			pos_obj.name = "pos";
		}
		else
		{
			pos_obj = m_SprSllider.transform.Find("pos").gameObject;
		}
		pos_obj.transform.localPosition = new Vector3(0, 0, 0);
	}

	GameObject createObj(GameObject obj, Vector3 pos)
	{
		GameObject newObj = GameObject.Instantiate(obj);
		newObj.transform.parent = obj.transform.parent;
		newObj.transform.localScale = new Vector3(1,1,1);
		newObj.transform.localPosition = pos;
		return newObj;
	}
	/// <summary>
	/// Builds a throwaway copy of the template at row offset index, reads its world y, and destroys
	/// it; for example index -1 gives the row just before the first one.
	/// </summary>
	float GetObjPosY(int index)
	{
		GameObject lab = GameObject.Instantiate(m_ItemObj);
		lab.transform.parent = m_ItemObj.transform.parent;
		lab.transform.localScale = new Vector3(1,1,1);
		lab.transform.localPosition = m_ItemObj.transform.localPosition + index * new Vector3(0, m_OffsetY, 0);
		
		float y = lab.transform.position.y;
		GameObject.Destroy(lab);
		
		return y;
	}

	void returnBack()
	{
		UIManager.ReturnLastUI(this, null, true);
	}
	
	void Start()
	{
		CreateEffectAim();
		// Lifts the reward area three depth steps above the root panel, and the hero circle and
		// scroll view one step, so the reward area draws on top of both.
		transform.Find("info1/baoshi").gameObject.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 3;
		m_HeroCircle.GetComponent<UIPanel>().depth = transform.GetComponent<UIPanel>().depth + 1;
		transform.Find("info/items/ScrollView").GetComponent<UIPanel>().depth = transform.GetComponent<UIPanel>().depth + 1;
	}

	/// <summary>
	/// Orders by rare ascending, then by id descending; for two items of rare 2 with ids 52010 and
	/// 52020, 52020 comes first.
	/// </summary>
	int sortedFunc(FoodItem item1, FoodItem item2)
	{
		if(item1.rare > item2.rare)
		{
			return 1;
		}
		if(item1.rare < item2.rare)
		{
			return -1;
		}
		if(item1.id > item2.id)
		{
			return -1;
		}
		if(item1.id < item2.id)
		{
			return 1;
		}
		return 0;
	}

	public void InitUI()
	{
		// The tier is picked by how many rewards have been taken so far: a count of 0 selects the
		// data for times 1.
		m_CurTimes = PlayerData.GetVipCountByKey(111)+1;
		m_CurSoulShopInfo = GameData.GetSoulShopInfoByTimes(m_CurTimes);
		m_CurCost = m_CurSoulShopInfo.GoldCost;

		m_FoodInfos.Clear();
		m_ChoiceInfos.Clear();

		m_uiLabelNum.text = GameData.GetLocalText("UI_SoulShop","choose")+"0";
		m_uiLabelCost.text = m_CurCost.ToString();
		// A fresh tier always starts with cost shown in the normal colour; InitRewardItemInfo
		// below turns it red if diamonds are short.
		m_uiLabelCost.color = NGuiHelper.ColorTransform(1691393);
		m_CurNum = 0;
		
		Dictionary<int, int> temp = PlayerData.MultiItems;

	    foreach(var item in temp)
	    {
		// Only keys in this open range are listed; each becomes a FoodItem with its owned count
		// and rare value.
		if(item.Key> 52001 && item.Key<52499)
		    m_FoodInfos.Add(new FoodItem(item.Key, item.Value, ResWrapper.GetRare(item.Key)));
	    }
	    m_FoodInfos.Sort(sortedFunc);

		InitRewardItemInfo();

		// Old pooled objects are destroyed before rebuilding, so calling InitUI again after a
		// reward does not stack duplicates.
		for(int i =0;i< m_ItemObjs.Count;i++)
		{
			Destroy(m_ItemObjs[i]);
		}
		m_ItemObjs.Clear();
		m_SortItemObjs.Clear();
		// Rows are the item count divided by 5, rounded up; 12 items give CeilToInt(2.4) = 3 rows,
		// and zero items show the "tips" object.
		int rowCount = Mathf.CeilToInt((float)m_FoodInfos.Count/(float)m_ColItemCount);
		if(rowCount>0)
		{
			transform.Find("info/tips").gameObject.SetActive(false);
		}
		else
		{
			transform.Find("info/tips").gameObject.SetActive(true);
		}

		// Fewer than 7 rows means at most 30 items, so each gets its own object; otherwise only 30
		// are cloned and Update recycles them.
		if(rowCount < m_SceenRowCount + 3)
		{
			for (int i = 0; i < m_FoodInfos.Count; i++)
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

		// For 3 rows the strip lands at the template position plus 2 * m_OffsetY, minus 56 in y.
		m_ScrvGuardObj.transform.localPosition = m_ItemObj.transform.localPosition + (float)(rowCount - 1) * new Vector3(0, m_OffsetY, 0) - new Vector3(0, 56, 0);

	}

	public void InitRewardItemInfo()
	{
		NGuiHelper.ChangeIconByID(m_SprReward, m_CurSoulShopInfo.RewardID);
		NGuiHelper.ChangeSmallFrameByID(m_SprRewardFrame, m_CurSoulShopInfo.RewardID);
		int max = m_CurSoulShopInfo.SoulCost;
		// Fill is m_CurNum / SoulCost; with SoulCost 20 and 5 selected the bar is 219 * 0.25 =
		// 54.75 wide.
		float Value = m_CurNum*1.0f/max*1.0f;
		NGuiHelper.SetSpriteWidth(m_SprSllider, m_MaxWidthSlider*Value);
		m_LabSliderTip.text = GameData.GetLocalText("UI_SoulShop", "needsoul")+m_CurNum +"/" + max;
		m_TimesTip.text = string.Format(GameData.GetLocalText("UI_SoulShop", "GetTimes"),m_CurTimes-1);
		m_LabRewardNum.text = "X"+m_CurSoulShopInfo.RewardNum.ToString();
		SetPoint();
		if(PlayerData.Diamond < m_CurCost)
		{
			m_uiLabelCost.color = Color.red;
		}
		else
		{
			m_uiLabelCost.color = NGuiHelper.ColorTransform(1691393);
		}
	}

	// 克隆道具对象
	void CloneItemObj(int index)
	{
		GameObject obj = GameObject.Instantiate(m_ItemObj);
		obj.transform.parent = m_ItemObj.transform.parent;
		obj.transform.localScale = Vector3.one;
		// Cell index maps to column index % 5 and row index / 5; index 7 sits two column steps and
		// one row step from the template.
		obj.transform.localPosition = m_ItemObj.transform.localPosition + ((index % 5) * new Vector3(m_OffsetX, 0, 0)) + ((index / 5) * new Vector3(0, m_OffsetY, 0));
		obj.SetActive(true);

		m_ItemObjs.Add(obj);
		m_SortItemObjs.Add(obj);
		
		GameObject selChildObj = obj.transform.Find("point_pic").gameObject;
		// The marker child and the item itself share BtnClick, which tells them apart by comparing
		// against each pooled object.
		UIEventListener.Get(selChildObj).onClick = BtnClick;
		selChildObj.SetActive(false);

		UIEventListener.Get(obj).onClick = BtnClick;
		UIEventListener.Get(obj).onDrag = OnDrag;
		UIEventListener.Get(obj).onPress = BtnPress;

		updateItemInfo(obj, index);
	}

	/// <summary>
	/// Fills a pooled object with the item at index and renames it to that index; a selected item
	/// shows the marker and "chosen/owned", any other shows "X" and the owned count.
	/// </summary>
	void updateItemInfo(GameObject obj, int index)
	{
		FoodItem item = m_FoodInfos[index];

		obj.name = index.ToString();
		
		UILabel itemLab = obj.transform.Find("num").GetComponent<UILabel>();
		itemLab.overflowMethod = UILabel.Overflow.ResizeFreely;
		itemLab.pivot = UIWidget.Pivot.Right;
		itemLab.alignment = NGUIText.Alignment.Right;
		
		UISprite itemPic = obj.transform.Find("icon").GetComponent<UISprite>();
		UISprite itemPic_Bg = obj.transform.Find("icon_bg").GetComponent<UISprite>();
		UISprite itemFrame = obj.transform.Find("Frame").GetComponent<UISprite>();
		
		NGuiHelper.ChangeIconBackground(itemPic_Bg, item.id);
		NGuiHelper.ChangeIconByID(itemPic, item.id);
		NGuiHelper.ChangeSmallFrameByID(itemFrame, item.id);
		
		
		// find PELVATIA_MailItem use item.iD; 
		PELVATIA_MailItem info = null;
		for (int i = 0; i < m_ChoiceInfos.Count; i++)
		{
			if(m_ChoiceInfos[i].id == item.id)
			{
				info = m_ChoiceInfos[i];
				break;
			}
		}

		if(info!=null)
		{			
			obj.transform.Find("point_pic").gameObject.SetActive(true);
			
			itemLab.text = info.count.ToString() + "/" + item.count;
		}
		else
		{
			obj.transform.Find("point_pic").gameObject.SetActive(false);
			
			itemLab.text = "X" + item.count;
		}
	}

	/// <summary>
	/// Adds one unit of the item at m_CurFoodIndex to the selection, unless the quota is full or
	/// every owned unit is already chosen, then refreshes the cell, bar, labels, red dot and reward
	/// effect.
	/// </summary>
	void plusExp()
	{
		GameObject item = m_ItemObjs[m_CurItemIndex];
		
		int max = m_CurSoulShopInfo.SoulCost;
		if(m_CurNum >= max)
		{
			UI_Tips.MessageHint(null,GameData.GetLocalText("UI_SoulShop","enough"));
			return;
		}

		// m_CurItemIndex picks the pooled object to update, while m_CurFoodIndex picks the data
		// entry; after recycling the two differ.
		int id = m_FoodInfos[m_CurFoodIndex].id;
		int itemCount = m_FoodInfos[m_CurFoodIndex].count;

		PELVATIA_MailItem info = null;
		for (int i = 0; i < m_ChoiceInfos.Count; i++)
		{
			if(m_ChoiceInfos[i].id == id)
			{
				if(m_ChoiceInfos[i].count == itemCount)
				{
					// A tap always shows the "eaten" hint; a hold shows it only while m_PressFlag1
					// is still set, and clears it so later repeats stay silent.
					if(!m_IsPressAim || m_PressFlag1)
					{
						if(m_PressFlag1)
							m_PressFlag1 = false;
						UI_Tips.MessageHint(null, ResWrapper.GetName(id)+GameData.GetLocalText("UI_SoulShop","eaten"));
					}
					return;
				}
				else
				{
					m_ChoiceInfos[i].count++;
					info = m_ChoiceInfos[i];
					break;
				}
			}
		}

		if(info == null)
		{
			// The first unit of an id creates a new entry with count 1 and turns on that cell's
			// marker.
			info = new PELVATIA_MailItem(id, 1);
			m_ChoiceInfos.Add(info);

			item.transform.Find("point_pic").gameObject.SetActive(true);
		}
		
		UILabel itemLab = item.transform.Find("num").GetComponent<UILabel>();
		itemLab.text = info.count + "/" + itemCount;
		
		m_CurNum++;

		float Value = m_CurNum*1.0f/max*1.0f;
		NGuiHelper.SetSpriteWidth(m_SprSllider, m_MaxWidthSlider*Value);
		m_LabSliderTip.text =  GameData.GetLocalText("UI_SoulShop", "needsoul")+m_CurNum + "/"+ max;
		SetPoint();
		m_uiLabelNum.text = GameData.GetLocalText("UI_PetFoodList", "choose") + m_CurNum;
		m_uiLabelCost.text = m_CurCost.ToString();
		if(PlayerData.Diamond < m_CurCost)
		{
			m_uiLabelCost.color = Color.red;
		}
		else
		{
			m_uiLabelCost.color = NGuiHelper.ColorTransform(1691393);
		}
		// Each successful add restarts the looping burst on the reward icon; CreateRewardEffect
		// destroys the previous one.
		CreateRewardEffect(m_SprReward.gameObject,"Prefabs/Cutscenes/StarPanel/StarPanel_star_baozha",18, "rewardeffect");

	}

	void OnDrag(GameObject go, Vector2 delta)
	{
		if(delta.y < -5 || delta.y > 5)
		{
			m_IsDrag = true;
		}
	}

	/// <summary>
	/// On press over a pooled item, records which object and which data index were pressed and
	/// starts the 0.5 second delay before repeats; release clears all hold state.
	/// </summary>
	void BtnPress(GameObject go, bool state)
	{
		if(state)
		{
			for (int i = 0; i < m_ItemObjs.Count; i++)
			{
				if(go == m_ItemObjs[i])
				{
					m_IsPress = state;
					m_CurItemIndex = i;
					// 当前点的道具的索引
					m_CurFoodIndex = Mathf.RoundToInt((go.transform.localPosition.y - 136) / m_OffsetY) * m_ColItemCount + Mathf.RoundToInt((go.transform.localPosition.x + 236) / m_OffsetX);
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

	
	void CreateEffectAim()
	{
		GameObject pos_obj = null;
		pos_obj = m_SprSllider.transform.Find("pos").gameObject;
		// Puts the "pos" marker at the bar's scaled width, so the effect starts at the current
		// tip.
		float Width = m_SprSllider.width*m_SprSllider.transform.localScale.x;
		pos_obj.transform.localPosition = new Vector3(Width, 0, 0);

		UICommon.UI3DData data = new UICommon.UI3DData();
		data.ModelPath = "Prefabs/Effects/UI/effect_uiyingxiongsuipian_lizi";
		data.Pos = pos_obj.transform.position;
		data.IsLoop = false;
		data.Z = 17.23543f;
		data.Rot = new Vector3(0, 180, 0);
		data.IsHide = true;
		data.name = "effect";
		data.ActionName = new List<string>();
		m_ModelSourceList.Add(data);
		Destroy(m_ModelParent);
		// The created effect is only known in the callback; the camera depth of 2 and the NPC
		// layer are set there before it is shown.
		UICommon.CreateUI3DExpEffect(m_ModelSourceList, this, null, (obj) =>
		                             {
			m_EffectSlider = obj;		
			UICommon.Set3DLayerNpc(m_EffectSlider.transform.parent.gameObject);
			GameObject cameraObj = m_EffectSlider.transform.parent.transform.Find("CameraMain").gameObject;
			cameraObj.camera.depth = 2;
			m_EffectSlider.SetActive(true);
			m_EffectSlider.transform.localScale = new Vector3(1, 1, 1);
		});
	}

	/// <summary>
	/// A tap on a pooled item adds one unit; a tap on an item's marker removes one unit, and when
	/// that id's count falls to zero it drops the entry and hides the marker.
	/// </summary>
	void BtnClick(GameObject obj)
	{
		for (int i = 0; i < m_ItemObjs.Count; i++)
		{
			if(obj == m_ItemObjs[i])
			{
				m_CurItemIndex = i;
				m_CurFoodIndex = Mathf.RoundToInt((obj.transform.localPosition.y - 136) / m_OffsetY) * m_ColItemCount + Mathf.RoundToInt((obj.transform.localPosition.x + 236) / m_OffsetX);
				plusExp();
				m_IsPressAim = false;
			}
			else
			{
				if(obj == m_ItemObjs[i].transform.Find("point_pic").gameObject)
				{
					// The data index is computed from the owning item's position, the same way as
					// in BtnPress.
					int curFoodIndex = Mathf.RoundToInt((m_ItemObjs[i].transform.localPosition.y - 136) / m_OffsetY) * m_ColItemCount + Mathf.RoundToInt((m_ItemObjs[i].transform.localPosition.x + 236) / m_OffsetX);
					
					int id = m_FoodInfos[curFoodIndex].id;
					int itemCount = m_FoodInfos[curFoodIndex].count;
					int count = 0;
					for (int j = 0; j < m_ChoiceInfos.Count; j++)
					{
						if(m_ChoiceInfos[j].id == id)
						{
							m_ChoiceInfos[j].count--;
							count = m_ChoiceInfos[j].count;
							if(m_ChoiceInfos[j].count == 0)
							{
								m_ChoiceInfos.RemoveAt(j);

								obj.SetActive(false);
							}
							break;
						}
					}

					UILabel itemLab = m_ItemObjs[i].transform.Find("num").GetComponent<UILabel>();
					if(count == 0)
					{
						itemLab.text = "X" + itemCount;
					}
					else
					{
						itemLab.text = count + "/" + itemCount;
					}

					// Removing a unit undoes plusExp's changes: m_CurNum goes down one and the
					// bar, labels, cost colour and red dot are refreshed.
					m_CurNum--;
				
					int max = m_CurSoulShopInfo.SoulCost;
					float Value = m_CurNum*1.0f/max*1.0f;
					NGuiHelper.SetSpriteWidth(m_SprSllider, m_MaxWidthSlider*Value);
					m_LabSliderTip.text = GameData.GetLocalText("UI_SoulShop", "needsoul")+m_CurNum + "/" + max;
					SetPoint();
					m_uiLabelNum.text = GameData.GetLocalText("UI_SoulShop","choose") + m_CurNum;
					m_uiLabelCost.text = ""+m_CurCost;
					if(PlayerData.Diamond < m_CurCost)
					{
						m_uiLabelCost.color = Color.red;
					}
					else
					{
						m_uiLabelCost.color = NGuiHelper.ColorTransform(1691393);
					}
				}
			}
		}
	}

	void CreateRewardEffect(GameObject pos, string EffectPath,float PosZ, string name)
	{
		// This local list is separate from the field of the same name, so the slider effect's data
		// is untouched.
		List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();
		UICommon.UI3DData data = new UICommon.UI3DData();
		data.ModelPath = EffectPath;
		data.Pos = pos.transform.position;
		data.IsLoop = true;
		data.Z = PosZ;
		data.name = name;
		data.Rot = new Vector3(0, 0, 0);
		data.ActionName = new List<string>();
		m_ModelSourceList.Add(data);
		UICommon.CreateUI3DEffect(m_ModelSourceList, this,null,(obj)=>
		                          {
			if(m_Effect)
			{
				Destroy(m_Effect);
			}
			m_Effect = obj.transform.parent.gameObject;
		});
	}

	void GetRewardSendMsg()
	{
		// Sends the selected ids and counts; on success, the count under key 111 goes up, item
		// changes are applied, the reward dialog shows, and InitUI rebuilds for the next tier.
		HttpCmd cmd = HttpCmd.CmdGetSoulShopItem(GameJson.ToJson(m_ChoiceInfos));
		StartCoroutine(
		HttpBase.SendMsg( cmd, ( HttpResult ret, string strJson ) => 
		                 {
			Debug.Log("GetSoulShopItem: "+strJson);
			if(ret == HttpResult.Success)
			{
				PELVATIA_SoulShopGet data = GameJson.ToObject<PELVATIA_SoulShopGet>(strJson);

				if(data.rt == (int)HttpResult.Success)
				{
					PlayerData.AddVipCountByKey(111);
					PlayerData.UpdateItemChange(data.ItemChange, strJson);
					StartCoroutine(UICommon.LoadUIRes(UI_MissionDialog.GetResName(), ()=>
					{
						UI_MissionDialog ui = UIManager.GetMissionDialog();
						ui.InitData(new int[]{m_CurSoulShopInfo.RewardID}, new int[]{m_CurSoulShopInfo.RewardNum}, GameData.GetLocalText("UI_BackpackList","GetAward"));
						InitUI();
					},null));

				}
				else
				{
					// A server-side failure is only logged, and the selection stays as it was.
					Debug.Log(data.err);
				}
				
				
			}
		}));
	}
	void SetPoint()
	{
		int max = m_CurSoulShopInfo.SoulCost;
		// The red dot shows only when the selection meets SoulCost and diamonds cover the cost.
		transform.Find("info/lvup/reddot").gameObject.SetActive(m_CurNum >= max && PlayerData.Diamond >= m_CurCost);
	}
	
	void Update()
	{
		if(m_EffectSlider != null)
		{
			// The slider effect is hidden at an empty selection and follows the bar tip, 2 units
			// short of its width, on every frame.
			if(m_CurNum <= 0)
			{
				m_EffectSlider.SetActive(false) ;
			}
			else
			{
				m_EffectSlider.SetActive(true) ;
			}

			GameObject pos_obj = null;
			pos_obj = m_SprSllider.transform.Find("pos").gameObject;
			float Width = m_SprSllider.width*m_SprSllider.transform.localScale.x;
			pos_obj.transform.localPosition = new Vector3(Width - 2, 0, 0);
			m_EffectSlider.transform.position = pos_obj.transform.position;
		}

		// Registered on every frame, so the escape key always leads back through returnBack.
		UIManager.SetEscapeCallback<UI_SoulShop>(delegate(){
			returnBack();
		});

		if(m_IsPress && !m_IsDrag)
		{
			// 首先计算处应该加的个数
			int speed = 0;
			// Repeat speed rises with the repeat count: 7 adds per second for counts 0 to 14, 8 up
			// to 22, 9 up to 31, then 10.
			if(m_AddExpCount >= 0 && m_AddExpCount <= 14 )
			{
				speed = 7;
			}
			else if(m_AddExpCount > 14 && m_AddExpCount <= 22 )
			{
				speed = 8;
			}
			else if(m_AddExpCount > 22 && m_AddExpCount <= 31 )
			{
				speed = 9;
			}
			else
			{
				speed = 10;
			}
			
			
			// addNum is elapsed time past m_AddSec times speed; one second after press at speed 7
			// it is (1.0 - 0.5) * 7 = 3. Only one add happens per frame, so the count catches up
			// over later frames.
			int addNum = (int)((Time.realtimeSinceStartup - m_AddSec)*speed);
			if(addNum > 0)
			{
				// When the count has caught up, Update returns here, which also skips row
				// recycling for that frame.
				if(addNum == m_AddExpCount)
				{
					return;
				}

				m_IsPressAim = true;
				++m_AddExpCount;
				plusExp();
			}
		}

		// Recycling only runs with more than 30 items, which is when InitUI built just 30 pooled
		// objects.
		if(m_FoodInfos != null && m_FoodInfos.Count > (m_SceenRowCount + 2) * m_ColItemCount)
		{
			if(m_SortItemObjs.Count < (m_SceenRowCount + 2) * m_ColItemCount)
			{
				return;
			}

			List<GameObject> one_Heng = new List<GameObject>();
			for (int i = 0; i < m_ColItemCount; i++)
			{
				one_Heng.Add(m_SortItemObjs[i]);
			}
			
			List<GameObject> end_Heng = new List<GameObject>();
			for (int i = (m_SceenRowCount + 1) * m_ColItemCount; i < (m_SceenRowCount + 2) * m_ColItemCount; i++)
			{
				end_Heng.Add(m_SortItemObjs[i]);
			}
			
			GameObject oneChild = one_Heng[0];
			GameObject endChild = end_Heng[0];
			
			int curIndex = 0;
			if(oneChild.transform.position.y > m_MinPositionY)
			{
				// 顶部显示
				curIndex = Mathf.RoundToInt((endChild.transform.localPosition.y + m_OffsetY - 136) / m_OffsetY) * m_ColItemCount;
				
				if(curIndex > m_FoodInfos.Count - 1)
				{
					return;
				}
				
				for (int i = 0; i < one_Heng.Count; i++)
				{
					// The first row moves below the last one and takes the next data; cells past
					// the data end are hidden, and the list rotates so this row becomes last.
					one_Heng[i].transform.localPosition = end_Heng[i].transform.localPosition + new Vector3(0, m_OffsetY, 0);
					
					if(curIndex + i > m_FoodInfos.Count - 1)
					{
						one_Heng[i].SetActive(false);
					}
					else
					{
						one_Heng[i].SetActive(true);
						updateItemInfo(one_Heng[i], curIndex + i);
					}
				}
				m_SortItemObjs.RemoveRange(0, m_ColItemCount);
				m_SortItemObjs.AddRange(one_Heng);
			}
			
			
			if(endChild.transform.position.y < m_MaxPositionY)
			{
				// 底部显示
				curIndex = Mathf.RoundToInt((oneChild.transform.localPosition.y - m_OffsetY - 136) / m_OffsetY) * m_ColItemCount;
				
				if(curIndex < 0)
				{
					return;
				}
				
				for (int i = 0; i < end_Heng.Count; i++)
				{
					// The last row moves above the first one and takes the earlier data, then is
					// moved to the front of m_SortItemObjs so the order stays top to bottom.
					end_Heng[i].transform.localPosition = one_Heng[i].transform.localPosition - new Vector3 (0, m_OffsetY, 0);
					
					end_Heng[i].SetActive(true);
					updateItemInfo(end_Heng[i], curIndex + i);
				}
				m_SortItemObjs.RemoveRange((m_SceenRowCount + 1) * m_ColItemCount, m_ColItemCount);
				m_SortItemObjs.InsertRange(0, end_Heng);
			}
		}

	}
}
