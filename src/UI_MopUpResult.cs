/*
 * Shows a scrollable list of mop-up battle results: one row per loot entry with its experience,
 * coin total and item icons, then a shared bonus row. Awake builds a clipped panel holding a
 * draggable container and reparents the template row, finish label and bonus row into it. init
 * must run before PlayAnim: it fills hidden rows and m_BonusDic, and PlayAnim reveals them with
 * scroll, pop and fade actions and shows a hint for the item in m_fromID. Destroying the object
 * releases its resources and starts PlayAnim1, which opens follow-up panels one after another.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_MopUpResult : MonoBehaviour
{
	private GameObject m_MoveObj;
	/// <summary>
	/// One entry per loot entry passed to init, in the same order; its count also sets the scroll
	/// limit and the container height.
	/// </summary>
	private List<BattleSpoil> m_BattleObj = new List<BattleSpoil>(); 
	private BattleSpoil m_BattleSpoil;
	/// <summary>
	/// Item ID to total count for stage loots with IDs 56001 to 56005, summed across all rows and
	/// shown once in the bonus row rather than in any battle row.
	/// </summary>
	private Dictionary<int, int> m_BonusDic = new Dictionary<int, int>();
	private GameObject m_PanelObj;
	private GameObject m_FinishObj;
	private long m_GoblinShopTime;
	private bool m_IsShowLimitTimeShop = false;
	private GameObject m_Bg;
	private GameObject m_Bonus;
	/// <summary>
	/// Item ID the hint in PlayAnim reports on; 0 turns the hint off. m_IsGet records whether init
	/// found this ID among the merged row items.
	/// </summary>
	int m_fromID = 0;
	bool m_IsGet = false;
	
	public static readonly int MopUpMaxVip = 4;
	
	/// <summary>
	/// Resource paths for this UI; the same list is released in OnDestroy.
	/// </summary>
	public static List<string> GetResName()
	{
		return new List<string>{
			"BattleChoose/UI_MopUpResult"
		};
	}
	
	public void OnDestroy()
	{
		m_BonusDic.Clear();
		UIManager.RemoveDict<UI_MopUpResult>();
		UICommon.ReleaseAssetFromDict(GetResName());
		// Runs on the shared coroutine host because coroutines started on this component stop once
		// its GameObject is destroyed, so the follow-up chain could not run here.
		UIManager.GetCoroutineHost().StartCoroutine(PlayAnim1());
	}
	
	void Awake()
	{
		// The shaded background is kept in m_Bg so PlayAnim can close the result on a click once
		// the animation ends.
		m_Bg = UIManager.GrayShadeBg(-1, gameObject, 0.7f);
		GameObject _close = transform.Find("close").gameObject;
		// The close button destroys the object at once, even during the animation, which still
		// starts PlayAnim1 through OnDestroy.
		UIEventListener.Get(_close).onClick = delegate(GameObject _obj){
			Destroy(gameObject);
		};
		
		// The scene's "zhandou" row is kept hidden as a template; init clones it once per loot
		// entry.
		m_BattleSpoil = new BattleSpoil();
		m_BattleSpoil.battle = transform.Find("zhandou").gameObject;
		m_BattleSpoil.battle.SetActive(false);
		m_Bonus = transform.Find("zhandou1").gameObject;
		m_Bonus.SetActive(false);
		
		// Builds the chain m_PanelObj (clipping panel) then m_MoveObj (dragged content), then
		// moves the template row, finish label and bonus row under m_MoveObj so they scroll
		// together.
		m_PanelObj = new GameObject();
		m_PanelObj.transform.parent = m_BattleSpoil.battle.transform.parent;
		m_PanelObj.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
		m_PanelObj.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
		
		m_MoveObj = new GameObject();
		m_MoveObj.transform.parent = m_PanelObj.transform;
		m_MoveObj.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
		m_MoveObj.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
		
		m_MoveObj.AddComponent<UIWidget>().SetDimensions(643, 432);
		m_MoveObj.AddComponent<BoxCollider>().size = new Vector3(643f, 432f, 1);
		// With a top pivot, rows hang downward from the container origin, matching the negative y
		// offsets init gives to later rows and to the collider center.
		m_MoveObj.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Top;
		
		m_BattleSpoil.battle.transform.parent = m_MoveObj.transform;
		
		m_FinishObj = transform.Find("sdwc").gameObject;
		m_FinishObj.transform.parent = m_MoveObj.transform;

		m_Bonus.transform.parent = m_MoveObj.transform;

		UILabel _label = m_FinishObj.GetComponent<UILabel>();
		_label.applyGradient = true;
		_label.gradientTop = new Color(1, 1, 0);
		_label.gradientBottom = new Color(1, 111.0f / 255, 0);
		
		NGuiHelper.AddSprBoxCollider(transform.Find("menu_bg"));
		
		NGuiHelper.SetDragItem(m_MoveObj, delegate(GameObject dragObj){}, delegate(GameObject dragObj){
					
			// Clamps the dragged y between 216 and (rows + 0.5) * 172. For 3 rows the limit is 3.5
			// * 172 = 602; for 0 rows it is 86, which falls below 216, so the bound stays 216.
			float offY = dragObj.transform.localPosition.y;
			float minOffY = 216f;
			float maxOffY = (m_BattleObj.Count + 1 - 0.5f)*172>minOffY?(m_BattleObj.Count + 1 - 0.5f)*172:minOffY;
			
			if(offY <= minOffY)
			{
				offY = minOffY;
			}
			else if(offY >= maxOffY)
			{
				offY = maxOffY;
			}
			
			dragObj.transform.localPosition = new Vector3(0, offY, 0);
			
		}, delegate(GameObject dragObj){});
		
		UIPanel _panel = m_PanelObj.AddComponent<UIPanel>();
		_panel.clipping = UIDrawCall.Clipping.SoftClip;
		// Shows a 643 by 432 window centered 25 units below the panel origin; content dragged past
		// it is clipped with soft edges.
		_panel.clipRange = new Vector4(0, -25, 643, 432);
		
		GameObject _currObj;
		// Reuses the existing "UI Curtain" object or instantiates it from the asset, then parents
		// this UI under it before fitting the screen and setting the layer on all children.
		if(GameObject.Find("UI Curtain") == null)
		{
			_currObj = Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain"));
			_currObj.name = "UI Curtain";
		}
		else
		{
			_currObj = GameObject.Find("UI Curtain").gameObject;
		}
		transform.parent = _currObj.transform;
		
		UICommon.ScreenAutoFit(gameObject);
		
		UICommon.SetLayerWithChild(gameObject, (int)UICommon.UILayerName.Curtain);
	}
	
	void Start ()
	{
		NGuiHelper.NGuiRebindFont(transform, "Fonts/FZYHJT");
		// Runs after Awake has added the UIPanel, so the depth is set on the panel that already
		// exists.
		UIManager.SetDepth(m_PanelObj);
	}
		
	// Update is called once per frame
	void Update ()
	{	
	}
	
	void pressIcon(GameObject obj, bool _state)
	{
		// The icon sits at item/zhanlipingzu/huoyanwenzhang_icon and the item is named "item_" +
		// ID, so part 1 of the grandparent's name is the item ID.
		string[] _name = obj.transform.parent.parent.name.Split('_');
		if(_state)
		{
			UI_PicTips.ShowSimpleTips(obj, int.Parse(_name[1]), 1, PicTipsBgType.HorizontalBottomLeft, new Vector3(-35, 0, 0));
		}
		else
		{
			UI_PicTips.OffTips();
		}
	}

	/// <summary>
	/// 简单战斗初始胜利结算
	/// </summary>
	public void init(NTM_LootInfo []Loots, long goblinShopTime, int fromid = 0)
	{
		// Fills hidden rows from the loot entries; PlayAnim only shows what is built here, so init
		// must come first.
		m_fromID = fromid;
		m_IsGet = false;
		if(UIManager.UIExist<UI_Hero>())
		{
			UIManager.GetHero().InitData5();
		}
		for(int i = 0; i < Loots.Length; ++i)
		{
			float _length = 1.0f;
			float _coins = 1.0f;
			if(Loots[i].stagebonus != null)
			{
				// stagebonus values are percentages: index 2 scales item counts and index 0 scales
				// the displayed coins, and both default to 1 when stagebonus is null.
				_length = Loots[i].stagebonus[2]/100.0f;
				_coins = Loots[i].stagebonus[0]/100.0f;
			}
			
			GameObject _battle = Instantiate(m_BattleSpoil.battle);
			_battle.transform.parent = m_BattleSpoil.battle.transform.parent;
			_battle.transform.localScale = m_BattleSpoil.battle.transform.localScale;
			// Row i sits 172 units below the template row, so rows stack downward in loot order.
			_battle.transform.localPosition = m_BattleSpoil.battle.transform.localPosition - i*new Vector3(0, 172.0f, 0);
			
			BattleSpoil _battlespoil = new BattleSpoil();
			_battlespoil.battle = _battle;
			m_BattleObj.Add(_battlespoil);
			
			_battle.SetActive(true);
			
			// 战斗第N关
			UILabel _battleLabel = m_BattleObj[i].battle.transform.Find("zhandou").GetComponent<UILabel>();
			string _indexStr = GameData.GetLocalText("UI_MopUpResult", "BattleIndex");
			_battleLabel.text = string.Format(_indexStr, (i+1).ToString());
			
			// 刷新获得的经验值
			UILabel _expLabel = m_BattleObj[i].battle.transform.Find("daibi/jingyan_shuzii").GetComponent<UILabel>();
			// Every row shows the same experience value, taken from the current stage and
			// multiple, not from the loot entry.
			_expLabel.text = "+"+StageWrapper.FindStage(StageWrapper.StageID).Show_Exp*StageWrapper.GetExpMultiple();
			_expLabel.alignment = NGUIText.Alignment.Left;
			UILabel _goldlabel = m_BattleObj[i].battle.transform.Find("daibi/jingbi_shuzi").GetComponent<UILabel>();

			// 道具展示
			GameObject _itembonus = m_Bonus.transform.Find("items/item0").gameObject;
			// _itembonus is not used in this method; the bonus row is filled later in PlayAnim.
			GameObject _item = m_BattleObj[i].battle.transform.Find("items/item0").gameObject;
			_item.transform.Find("shicaikuang").gameObject.SetActive(false);
			_item.transform.Find("zhanlipingzu").gameObject.SetActive(false);
			m_BattleObj[i].spoilList.Add(_item);
			GameObject _posObj = m_BattleObj[i].battle.transform.Find("items/pos").gameObject;
			_posObj.SetActive(false);
			
			// The distance from item0 to the hidden "pos" marker gives the horizontal spacing
			// between item slots.
			Vector3 _dis = _posObj.transform.localPosition - _item.transform.localPosition;
			int num = 0;
			int _coinsTotal = 0;
			Dictionary<int, int> itemDict = new Dictionary<int, int>();
			// Merges enemy loots from every key by item ID. Each entry's count is scaled by
			// _length and truncated on its own, so a count of 3 at 1.5 adds 4.
			foreach(string key in Loots[i].EnemyLoots.Keys)
			{
				for(int j = 0; j < Loots[i].EnemyLoots[key].Length; ++j)
				{
					if(itemDict.ContainsKey(Loots[i].EnemyLoots[key][j][0]))
					{
						itemDict[Loots[i].EnemyLoots[key][j][0]]+=(int)(Loots[i].EnemyLoots[key][j][1]*_length);
					}
					else
					{
						itemDict.Add(Loots[i].EnemyLoots[key][j][0], (int)(Loots[i].EnemyLoots[key][j][1]*_length));
					}
				}
			}
			foreach(int[] arr in Loots[i].stageLoots)
			{
				// IDs 56001 to 56005 go into m_BonusDic instead of this row, and the continue
				// keeps them out of itemDict.
				if(arr[0] >= 56001 && arr[0] <= 56005)
				{
					if(m_BonusDic.ContainsKey(arr[0]))
					{
						m_BonusDic[arr[0]] += (int)(arr[1]*_length);
					}
					else
					{
						m_BonusDic.Add(arr[0], (int)(arr[1]*_length));
					}
					
					continue;
				}
				if(itemDict.ContainsKey(arr[0]))
				{
					itemDict[arr[0]] += (int)(arr[1]*_length);
				}
				else
				{
					itemDict.Add(arr[0], (int)(arr[1]*_length));
				}
			}
			// The "weihuode" object is shown by default and hidden again once the first item slot
			// is filled, so it stays visible only for rows with no displayed items.
			m_BattleObj[i].battle.transform.Find("weihuode").gameObject.SetActive(true);
			foreach(int key in itemDict.Keys)
			{
				if(key == m_fromID)
				{
					m_IsGet = true;
				}
				// ID 50002 gets no icon; its counts are summed into the label held in _goldlabel.
				if(key == 50002)
				{
					_coinsTotal += itemDict[key];
				}
				else
				{
					if(num > 0)
					{
						// Slot 0 reuses the template item0; each later slot is a clone moved right
						// by num times the slot spacing and added to spoilList.
						GameObject _item2 = Instantiate(_item);
						_item2.transform.parent = _item.transform.parent;
						_item2.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
						_item2.transform.localPosition = _item.transform.localPosition + new Vector3(_dis.x*num, 0, 0);
						m_BattleObj[i].spoilList.Add(_item2);
					}
					m_BattleObj[i].spoilList[num].SetActive(true);
					if(num == 0)
					{
						m_BattleObj[i].battle.transform.Find("weihuode").gameObject.SetActive(false);
					}
					m_BattleObj[i].spoilList[num].name = "item_"+key;
					m_BattleObj[i].spoilList[num].transform.Find("zhanlipingzu").gameObject.SetActive(true);
					m_BattleObj[i].spoilList[num].transform.Find("shicaikuang").gameObject.SetActive(false);
					
					NGuiHelper.ChangeIconByID(m_BattleObj[i].spoilList[num].transform.Find("zhanlipingzu/huoyanwenzhang_icon").GetComponent<UISprite>(), key,string.Empty, false, false);
					NGuiHelper.ChangeIconBackground(m_BattleObj[i].spoilList[num].transform.Find("zhanlipingzu/zhuangbei_bg").GetComponent<UISprite>(), key);
					NGuiHelper.ChangeSmallFrameByID(m_BattleObj[i].spoilList[num].transform.Find("zhanlipingzu/tubiaokuang").GetComponent<UISprite>(), key, -1);
					m_BattleObj[i].spoilList[num].transform.Find("zhanlipingzu/spoilNum").GetComponent<UILabel>().text = "x"+itemDict[key];

					// Each slot is left inactive so PlayAnim can reveal it with its pop action.
					m_BattleObj[i].spoilList[num].SetActive(false);

					m_BattleObj[i].spoilList[num].transform.Find("zhanlipingzu/huoyanwenzhang_icon").gameObject.AddComponent<BoxCollider>().size 
						= new Vector3(m_BattleObj[i].spoilList[num].transform.Find("zhanlipingzu/huoyanwenzhang_icon").GetComponent<UISprite>().width, 
						               m_BattleObj[i].spoilList[num].transform.Find("zhanlipingzu/huoyanwenzhang_icon").GetComponent<UISprite>().height,
						               1f);
					
					UIEventListener.Get(m_BattleObj[i].spoilList[num].transform.Find("zhanlipingzu/huoyanwenzhang_icon").gameObject).onPress = pressIcon;

					m_BattleObj[i].spoilList[num].SetActive(false);

					num++;
				}
			}
			// Undoes the item scaling and applies the coin factor: with _length 2 and _coins 1.5,
			// a summed 200 shows as +150.
			_goldlabel.text = "+"+_coinsTotal/_length*_coins;
			_goldlabel.alignment = NGUIText.Alignment.Left;
			
			// The finished row is hidden until PlayAnim reaches it.
			m_BattleObj[i].battle.SetActive(false);
		}
		
		// 刷新动态大小
		m_FinishObj.transform.localPosition = m_FinishObj.transform.localPosition + new Vector3(0, -(m_BattleObj.Count-1)*172, 0);
		m_Bonus.transform.localPosition = m_Bonus.transform.localPosition + new Vector3(0, -(m_BattleObj.Count-1)*172, 0);
		m_FinishObj.SetActive(false);
		
		// The drag area grows to rows + 2 slots of 172. For 3 rows the height is 860 and the
		// center is at -430, because the top pivot places the content below the origin.
		m_MoveObj.GetComponent<BoxCollider>().size = new Vector3(643.0f, (m_BattleObj.Count+2)*172, 1);
		m_MoveObj.GetComponent<UIWidget>().SetDimensions(643, (m_BattleObj.Count+2)*172);
		m_MoveObj.GetComponent<BoxCollider>().center = new Vector3(0, -(m_BattleObj.Count+2)*172/2, 0);
		// The limited-time shop is flagged only on the first-shop condition and only if its end
		// time is still in the future.
		if (PlayerData.GoblinShopFirst)
		{
			long _curTime = GlobalTools.GetNowTime();
			if (goblinShopTime > _curTime)
			{
				m_IsShowLimitTimeShop = true;
				m_GoblinShopTime= goblinShopTime;
			}
		}
	}
	
	public IEnumerator PlayAnim(PlayMopUp_Callback callback = null)
	{
		// Dragging is disabled while the coroutine moves m_MoveObj itself and is enabled again at
		// the end.
		NGuiHelper.DisableDragItem(m_MoveObj);
		for(int i = 0; i < m_BattleObj.Count; ++i)
		{
			m_BattleObj[i].battle.SetActive(true);

			// The first two rows fit in the view; from the third row on, the content scrolls up
			// one 172-unit row before that row appears.
			if(i >= 2)
			{
				iAction.AddAction(m_MoveObj, new ActionMoveBy(0.25f, new Vector3(0, 172, 0)));
				yield return new WaitForSeconds(0.25f);
			}

			for(int j = 0; j < m_BattleObj[i].spoilList.Count; ++j)
			{
				m_BattleObj[i].spoilList[j].SetActive(true);
				Vector3 _curScale = m_BattleObj[i].spoilList[j].transform.localScale;
				// Each item starts at zero scale so the popup scale and fade actions grow it into
				// view, with 0.07 s between items.
				m_BattleObj[i].spoilList[j].transform.localScale = new Vector3(0, 0, 0);
				ActionBezierScaleTo _actionPopup = new ActionBezierScaleTo(0.12f, new Vector3(1.6f, 1.6f, 1.6f), new Vector3(1, 1, 1));
				ActionFadeInNGUI _actionFadeIn = new ActionFadeInNGUI(0.12f, 1, 0);
				
				iAction.AddAction(m_BattleObj[i].spoilList[j], _actionPopup);
				iAction.AddAction(m_BattleObj[i].spoilList[j], _actionFadeIn);
				yield return new WaitForSeconds(0.07f);
			}
		}

		m_FinishObj.SetActive(true);
		ActionBezierScaleTo _actionPopup1 = new ActionBezierScaleTo(0.2f, new Vector3(1.6f, 1.6f, 1.6f), new Vector3(1, 1, 1));
		ActionFadeInNGUI _actionFadeIn1 = new ActionFadeInNGUI(0.2f, 1, 0);
		iAction.AddAction(m_FinishObj, _actionFadeIn1);

		// With more than two rows, the content scrolls one more row so the finish label and bonus
		// row come into view.
		if(m_BattleObj.Count > 2)
		{
			iAction.AddAction(m_MoveObj, new ActionMoveBy(0.25f, new Vector3(0, 172, 0)));
			yield return new WaitForSeconds(0.25f);
		}

		m_Bonus.SetActive(true);
		
		int _bonusindex = 0;
		GameObject _itembonus = m_Bonus.transform.Find("items/item0").gameObject;
		GameObject _posObj = m_Bonus.transform.Find("items/pos").gameObject;

		_posObj.SetActive(false);

		Vector3 _dis1 = _posObj.transform.localPosition - _itembonus.transform.localPosition;
		List<GameObject> _bonuslist = new List<GameObject>();

		foreach(int key in m_BonusDic.Keys)
		{
			// The first bonus item reuses the template item0; later ones are clones moved right by
			// the slot spacing times their index.
			if(_bonusindex == 0)
			{
				_itembonus.name = "item_"+key;
				_itembonus.transform.Find("zhanlipingzu").gameObject.SetActive(true);
				_itembonus.transform.Find("shicaikuang").gameObject.SetActive(false);
				NGuiHelper.ChangeIconByID(_itembonus.transform.Find("zhanlipingzu/huoyanwenzhang_icon").GetComponent<UISprite>(), key,string.Empty, false, false);
				NGuiHelper.ChangeIconBackground(_itembonus.transform.Find("zhanlipingzu/zhuangbei_bg").GetComponent<UISprite>(), key);
				NGuiHelper.ChangeSmallFrameByID(_itembonus.transform.Find("zhanlipingzu/tubiaokuang").GetComponent<UISprite>(), key, -1);
				_itembonus.transform.Find("zhanlipingzu/spoilNum").GetComponent<UILabel>().text = "x"+m_BonusDic[key];
				
				_bonuslist.Add(_itembonus);

				_itembonus.SetActive(false);

				
				_itembonus.transform.Find("zhanlipingzu/huoyanwenzhang_icon").gameObject.AddComponent<BoxCollider>().size 
					= new Vector3(_itembonus.transform.Find("zhanlipingzu/huoyanwenzhang_icon").GetComponent<UISprite>().width, 
					               _itembonus.transform.Find("zhanlipingzu/huoyanwenzhang_icon").GetComponent<UISprite>().height,
					               1f);
				
				UIEventListener.Get(_itembonus.transform.Find("zhanlipingzu/huoyanwenzhang_icon").gameObject).onPress = pressIcon;
			}
			else
			{
				GameObject _item1 = Instantiate(_itembonus);
				_item1.name = "item_"+key;
				_item1.transform.parent = _itembonus.transform.parent;
				_item1.transform.localScale = new Vector3(1f, 1f, 1f);
				_item1.transform.localPosition = _itembonus.transform.localPosition + new Vector3(_dis1.x*_bonusindex, 0, 0);
				_item1.transform.Find("zhanlipingzu").gameObject.SetActive(true);
				_item1.transform.Find("shicaikuang").gameObject.SetActive(false);
				NGuiHelper.ChangeIconByID(_item1.transform.Find("zhanlipingzu/huoyanwenzhang_icon").GetComponent<UISprite>(), key,string.Empty, false, false);
				NGuiHelper.ChangeIconBackground(_item1.transform.Find("zhanlipingzu/zhuangbei_bg").GetComponent<UISprite>(), key);
				NGuiHelper.ChangeSmallFrameByID(_item1.transform.Find("zhanlipingzu/tubiaokuang").GetComponent<UISprite>(), key, -1);
				_item1.transform.Find("zhanlipingzu/spoilNum").GetComponent<UILabel>().text = "x"+m_BonusDic[key];

				_bonuslist.Add(_item1);
				_item1.SetActive(false);

				_item1.transform.Find("zhanlipingzu/huoyanwenzhang_icon").gameObject.AddComponent<BoxCollider>().size 
					= new Vector3(_itembonus.transform.Find("zhanlipingzu/huoyanwenzhang_icon").GetComponent<UISprite>().width, 
					              _item1.transform.Find("zhanlipingzu/huoyanwenzhang_icon").GetComponent<UISprite>().height,
					              1f);
				
				UIEventListener.Get(_item1.transform.Find("zhanlipingzu/huoyanwenzhang_icon").gameObject).onPress = pressIcon;
			}
			_bonusindex ++;
		}

		// Bonus items appear in the dictionary's key order, with the same pop and fade timing as
		// the row items.
		for(int i = 0; i < _bonuslist.Count; ++i)
		{
			_bonuslist[i].SetActive(true);
			Vector3 _curScale = _bonuslist[i].transform.localScale;
			_bonuslist[i].transform.localScale = new Vector3(0, 0, 0);
			ActionBezierScaleTo _actionPopup = new ActionBezierScaleTo(0.12f, new Vector3(1.6f, 1.6f, 1.6f), new Vector3(1, 1, 1));
			ActionFadeInNGUI _actionFadeIn = new ActionFadeInNGUI(0.12f, 1, 0);
			
			iAction.AddAction(_bonuslist[i], _actionPopup);
			iAction.AddAction(_bonuslist[i], _actionFadeIn);
			yield return new WaitForSeconds(0.07f);
		}

		// Clicking the background closes the result only after the whole reveal has run.
		UIEventListener.Get(m_Bg).onClick = delegate(GameObject _obj){
			UIManager.DestroyMopUpResult();
		};

		// The hint appears only when an item ID was given and init found it among the merged row
		// items.
		if(m_fromID != 0 && m_IsGet)
		{
			string itemName = GameData.FindItemInfo(m_fromID).Name;
			int num = ItemWrapper.GetItemCount(m_fromID);
			int Neednum = 0;
			string des = string.Empty;
			if(GameData.FindItemInfo(m_fromID).Type == (int)ITEM_TYPE.FORGE)
			{
				List<tbl_Recipe> dataAll = GameDataBase.GetData<tbl_Recipe>();
				// Scans every recipe with no early exit, so the last recipe whose first fragment
				// matches sets Neednum; if none match, it stays 0.
				for(int i = 0; i < dataAll.Count; ++i)
				{
					tbl_Recipe info = dataAll[i];
					if(info.FragmentID[0] == m_fromID)
					{
						Neednum = info.FragmentNum[0];
					}
				}
				des = GameData.GetLocalText("UI_MopUpResult", "OwnNum")+itemName+" "+num+"/"+Neednum+GameData.GetLocalText("UI_MopUpResult", "Num");
			}
			else if(m_fromID > 52000 && m_fromID <= 52500)
			{
				// IDs above 52000 and up to 52500 map to a hero. An unowned hero uses the cost at
				// star 0; an owned one uses the cost at its current star.
				int heroid = GameData.FindCharacterBySpiritID(m_fromID).ID;
				if(HeroWrapper.GetHeroByID(heroid) == null)
				{
					Neednum = HeroWrapper.FindHeroEvoCost(heroid, 0);
				}
				else
				{
					int star = HeroWrapper.GetHeroByID(heroid).Star;
					Neednum = HeroWrapper.FindHeroEvoCost(heroid, star);
				}
				des = GameData.GetLocalText("UI_MopUpResult", "OwnNum")+itemName+" "+num+"/"+Neednum+GameData.GetLocalText("UI_MopUpResult", "Num");
			}
			else
			{
				des = GameData.GetLocalText("UI_MopUpResult", "OwnNum")+itemName+" "+num+GameData.GetLocalText("UI_MopUpResult", "Num");
			}
			UI_Tips.MessageHint(gameObject, des);
		}

		// The callback runs after all reveals and the hint, just before dragging is enabled again.
		if(callback != null)
		{
			callback();
		}
		
		NGuiHelper.EnableDragItem(m_MoveObj);
	}
	
	public IEnumerator PlayAnim1()
	{
		// The whole chain runs only when the previous scene name is not empty.
		if (SceneMgr.m_LastSceneName != string.Empty)
		{
			// 升级动画
			if (PlayerData.LeaderLevelUp > 0)
			{
				yield return UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_HeroLvUp.GetResName(), delegate(){}));
				UI_HeroLvUp sence = UIManager.GetHeroLvUp();
				// The same level-up panel opens in MopUp mode when the limited-time shop follows,
				// otherwise in Normal mode.
				if (m_IsShowLimitTimeShop)
				{
					sence.InitData(HeroWrapper.Player.level-PlayerData.LeaderLevelUp, HeroWrapper.Player.level,
						HeroLevelUpOpenType.MopUp);                              
				}
				else
				{
					sence.InitData(HeroWrapper.Player.level-PlayerData.LeaderLevelUp, HeroWrapper.Player.level,
						HeroLevelUpOpenType.Normal);
				}
			}
			// Each wait loop holds until the panel before it has closed, so the level-up, shop and
			// skip panels open one after another.
			while (UIManager.UIExist<UI_HeroLvUp>())
			{
				yield return null;
			}
			
			// 限时商店
			if (m_IsShowLimitTimeShop)
			{
				yield return UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_LimitTimeShop.GetResName(), delegate(){}));
				UI_LimitTimeShop shop = UIManager.GetLimitTimeShop();
				NGuiHelper.NGuiPopup(shop.gameObject, new ActionCallback(delegate(){
					shop.Init(m_GoblinShopTime);
				}));
			}
			while (UIManager.UIExist<UI_LimitTimeShop>())
			{
				yield return null;
			}
			
			// 跳过
			if(UI_BattleChooseLv3.m_EntrustFlag)
			{
				yield return UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_SkipEntrust.GetResName(), delegate(){}));
				UI_SkipEntrust uiEn = UIManager.GetSkipEntrust();
				NGuiHelper.NGuiPopup(uiEn.gameObject, new ActionCallback(delegate(){
					uiEn.Init();
					// The entrust flag is cleared inside the popup callback, so the skip panel is
					// not shown again on a later run.
					UI_BattleChooseLv3.m_EntrustFlag = false;
				}));
			}
			while (UIManager.UIExist<UI_SkipEntrust>())
			{
				yield return null;
			}
		}
	}
}
