/*
 * Shows the rewards from sweeping consecutive tower floors as a vertically scrolling list with one
 * reward row per floor. CreateItems merges the server loot into per-floor item totals and builds
 * at most six reusable rows under a draggable container. SetItemInfo fills a row with item icons,
 * and Update recycles rows that leave the view so more floors than rows can be shown. PlayAnim
 * then reveals the rows and icons in order, shows the completion marker and sets mBoo_IsAcitoned,
 * which turns on closing, icon tooltips and scrolling. SendTowerSweepMsg shows the required call
 * order: request, CreateItems, popup, then PlayAnim.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UI_AutoSweep: MonoBehaviour 
{
	public static readonly int MopUpMaxVip = 4;
	
	public static List<string> GetResName()
	{	
		return new List<string>()
		{	
			"AutoSweep/UI_AutoSweep"
		};
	}
	
	/// <summary>
	/// Container built in Awake that parents the row template and every row clone, so moving it by
	/// drag or in PlayAnim scrolls all rows together.
	/// </summary>
	private GameObject m_MoveObj;

	/// <summary>
	/// One entry per swept floor, in floor order; entry i is shown by the row whose name is i.
	/// </summary>
	private List<TowerSweepData> m_TowerSweepDatalist = new List<TowerSweepData>();

	private List<BattleSpoil> m_BattleObj = new List<BattleSpoil>();
	private BattleSpoil m_BattleSpoil;
	private GameObject m_PanelObj;

	private long m_GoblinShopTime;
	private bool m_IsShowLimitTimeShop = false;

	private GameObject m_Bg;

	/// <summary>
	/// Pool of at most six row objects, kept ordered from top to bottom; Update rotates the entries
	/// as rows are recycled.
	/// </summary>
	private List<GameObject> m_Itemlist = new List<GameObject>();

	private GameObject m_GoSweepOver;

	private int m_CurTowerFloor;

	private NTM_LootInfo[] mLoots;

	/// <summary>
	/// Maps each icon GameObject to its item id; SetItemInfo hands this same dictionary to every
	/// TowerSweepData, and pressIcon reads it back to build tooltips.
	/// </summary>
	private Dictionary<GameObject,int> m_icondic = new Dictionary<GameObject, int>();

	/// <summary>
	/// Bounds on the data index a recycled row may take in Update; CreateItems sets the maximum to
	/// the last loot index.
	/// </summary>
	private int mItemMaxIndex;
	private int mItemMinIndex;
	private bool mBoo_IsRefresh;
	/// <summary>
	/// Becomes true only at the end of PlayAnim; until then close, escape, icon tooltips and
	/// scrolling do nothing, and rows filled by SetItemInfo stay hidden.
	/// </summary>
	private bool mBoo_IsAcitoned = false;

	/// <summary>
	/// Filled only when there are more than six floors, pairing each initial pooled row with its
	/// data.
	/// </summary>
	private Dictionary<GameObject,TowerSweepData> m_ObjDatadic = new Dictionary<GameObject, TowerSweepData> ();

	public void OnDestroy()
	{
		UIManager.RemoveDict<UI_AutoSweep> ();
		UICommon.ReleaseAssetFromDict (UI_AutoSweep.GetResName());
	}

	public void Awake () 
	{	
		//灰色background
		m_Bg = UIManager.GrayShadeBg (-1, this.gameObject);
		UIEventListener.Get(transform.Find("close").gameObject).onClick = (GameObject _obj) =>
		{
			returnBack();
		};
		{
			// The template row stays hidden; CreateItems clones it once for each visible row.
			m_BattleSpoil = new BattleSpoil();
			m_BattleSpoil.battle = transform.Find ("items/ScrollView/item").gameObject;
			m_BattleSpoil.battle.SetActive(false);
			// The completion marker stays hidden until PlayAnim places it below the last row.
			m_GoSweepOver = transform.Find ("sdwc").gameObject;
			m_GoSweepOver.SetActive (false);
			m_PanelObj = transform.Find("items/ScrollView").gameObject;
			m_PanelObj.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
			// The container is sized to the viewport (643x432, pivot Top) and given a collider so
			// it can be dragged; the template is reparented under it, so clones parented to the
			// template's parent also land here.
			m_MoveObj = new GameObject();
			m_MoveObj.transform.parent = m_PanelObj.transform;
			m_MoveObj.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			m_MoveObj.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
			m_MoveObj.AddComponent<UIWidget>().SetDimensions(643 , 432);
			m_MoveObj.AddComponent<BoxCollider>().size = new Vector3(643.0f,432.0f,1.0f);
			m_MoveObj.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Top;
			m_BattleSpoil.battle.transform.parent = m_MoveObj.transform;
		}

		//对戏面板增加BoxCollider
		NGuiHelper.AddSprBoxCollider (transform.Find ("menu_bg"));

		// The drag handler holds the container's y between 216 and max((count - 0.5) * 150, 216);
		// with three entries the upper bound is 2.5 * 150 = 375, and with none both bounds are
		// 216.
		NGuiHelper.SetDragItem(m_MoveObj
			, (GameObject dragObj) =>
			{
			}
			, (GameObject dragObj) =>
			{
				float dragPosy = dragObj.transform.localPosition.y;
				float topPosY = 216.0f;
				float buttomPos = (m_BattleObj.Count - 0.5f) * 150.0f > 216.0f ? (m_BattleObj.Count - 0.5f) * 150.0f : 216.0f;
				if(dragPosy <= 216.0f)
				{
					dragPosy = 216.0f;
				}
				else if(dragPosy >= buttomPos)
				{
					dragPosy = buttomPos;
				}
				dragObj.transform.localPosition = new Vector3(0.0f, dragPosy, 0.0f);
			}
			, (GameObject dragObj) =>
			{
			});
		GameObject curtainObj;
		// Reuses an existing curtain object found by name, creating it from the loaded asset only
		// when none exists, then parents this panel under it.
		if(GameObject.Find("UI Curtain") == null)
		{
			curtainObj = Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain")) as GameObject;
			curtainObj.name = "UI Curtain";
		}
		else
		{
			curtainObj = GameObject.Find("UI Curtain").gameObject;
		}
		transform.parent = curtainObj.transform;
		UICommon.ScreenAutoFit (this.gameObject);
		UICommon.SetLayerWithChild(this.gameObject, 10);
	}
	
	// Use this for initialization
	void Start ()
	{
		NGuiHelper.NGuiRebindFont(transform, "Fonts/FZYHJT");
		UIManager.SetDepth(m_PanelObj);
		// The scroll view stays off until Update turns it on once the animation has ended.
		m_PanelObj.GetComponent<UIScrollView> ().enabled = false;
	}
	
	private void returnBack()
	{
		// Closing is ignored while the reveal animation is still running.
		if(mBoo_IsAcitoned == false)
		{
			return;
		}
		Destroy(this.gameObject);
		m_icondic.Clear();
		m_TowerSweepDatalist.Clear();
		m_BattleObj.Clear();
		m_Itemlist.Clear();
	}
	// Update is called once per frame
	void Update ()
	{
		// The escape handler is registered again on every frame and routes to the same gated
		// returnBack.
		UIManager.SetEscapeCallback<UI_AutoSweep>(() =>
		{
			returnBack();
		});
		if(mBoo_IsAcitoned == true)
		{
			if(m_PanelObj.GetComponent<UIScrollView>().enabled == false)
			{
				m_PanelObj.GetComponent<UIScrollView>().enabled = true;
			}
		}
		if(m_Itemlist.Count > 0)
		{
			// When the top row rises above world y 1, it is moved 145 below the bottom row, takes
			// the next index and is refilled. For example, with rows 0..5, row 0 becomes row 6,
			// and the list is rotated so it sits last.
			if(m_Itemlist[0].transform.position.y > 1.0f)
			{
				mBoo_IsRefresh = true;
				//上移
				if(mBoo_IsRefresh == true)
				{
					// Recycling stops once the bottom row already shows the last floor; this
					// return also skips the downward check for the current frame.
					if(int.Parse(m_Itemlist[m_Itemlist.Count - 1].name) >= mItemMaxIndex)
					{
						return;
					}
					m_Itemlist[0].transform.localPosition = new Vector3(m_Itemlist[0].transform.localPosition.x,
					                                                    m_Itemlist[m_Itemlist.Count - 1].transform.localPosition.y - 145.0f,
					                                                    0.0f);
					m_Itemlist[0].name = (int.Parse(m_Itemlist[m_Itemlist.Count - 1].name) + 1).ToString();
					CleanIcon(m_Itemlist[0]);
					SetItemInfo(m_Itemlist[0], m_TowerSweepDatalist[int.Parse(m_Itemlist[0].name)],int.Parse(m_Itemlist[0].name),-1);
					GameObject moveobj = m_Itemlist[0];
					for(int i = 0; i < m_Itemlist.Count -1;i++)
					{
						m_Itemlist[i] = m_Itemlist[i + 1];
					}
					m_Itemlist[m_Itemlist.Count - 1] = moveobj;
					mBoo_IsRefresh = false;
				}
			}
			// This mirrors the upward case: when the bottom row drops below world y -2, it moves
			// 145 above the top row and takes the index one lower, but never below mItemMinIndex.
			if(m_Itemlist[m_Itemlist.Count - 1].transform.position.y < -2.0f)
			{
				mBoo_IsRefresh = true;
				//下移
				if(mBoo_IsRefresh == true)
				{
					if(int.Parse(m_Itemlist[0].name) <= mItemMinIndex)
					{
						return;
					}
					m_Itemlist[m_Itemlist.Count - 1].transform.localPosition = new Vector3(m_Itemlist[0].transform.localPosition.x,
					                                                    m_Itemlist[0].transform.localPosition.y + 145.0f,
					                                                    0.0f);
					m_Itemlist[m_Itemlist.Count - 1].name = (int.Parse(m_Itemlist[0].name) - 1).ToString();
					CleanIcon(m_Itemlist[m_Itemlist.Count - 1]);
					SetItemInfo(m_Itemlist[m_Itemlist.Count - 1], m_TowerSweepDatalist[int.Parse(m_Itemlist[m_Itemlist.Count -1].name)],int.Parse(m_Itemlist[m_Itemlist.Count - 1 ].name), 1);
					GameObject moveobj = m_Itemlist[m_Itemlist.Count - 1];
					for(int i = 0; i < m_Itemlist.Count -1;i++)
					{
						m_Itemlist[m_Itemlist.Count - 1 - i] = m_Itemlist[m_Itemlist.Count - 2 - i];
					}
					m_Itemlist[0] = moveobj;
					mBoo_IsRefresh = false;
				}
			}
		}
	}

	private void CleanIcon(GameObject go)
	{
		// Removes the icon copies made by SetItemInfo, which Instantiate names item0(Clone), and
		// keeps the item0 template so the row can be refilled.
		Transform[] transs = go.transform.GetComponentsInChildren<Transform> (true);
		for(int i = 0;i < transs.Length;i++)
		{
			if(transs[i].gameObject.name == "item0(Clone)")
			{
				UnityEngine.Object.Destroy(transs[i].gameObject);
			}
		}
	}

	private void pressIcon(GameObject obj,bool _state)
	{
		if(mBoo_IsAcitoned == false)
		{
			return;
		}
		string[] temp = obj.transform.parent.parent.name.Split ('_');
		if(_state)
		{
			for(int i = 0;i < m_TowerSweepDatalist.Count;i++)
			{
				// Every data entry holds the same icon dictionary, so the first match supplies the
				// item id. The count is read from the sibling spoilNum label with its first
				// character removed, so x12 gives 12.
				if(m_TowerSweepDatalist[i].mIconDic.ContainsKey(obj))
				{
					UI_PicTips.ShowSimpleTips(obj, 
					                          m_TowerSweepDatalist[i].mIconDic[obj],
					                          int.Parse(obj.transform.parent.Find("spoilNum").GetComponent<UILabel>().text.Remove(0, 1)),
					                          PicTipsBgType.HorizontalBottomLeft, 
					                          new Vector3(-35.0f, 0.0f, 0.0f));
					return;
				}
			}
		}
		else
		{
			// Releasing any icon hides the tooltip.
			UI_PicTips.OffTips();
		}
	}

	private List<GameObject> SetItemInfo(GameObject Item,TowerSweepData Data,int index, int flag = 0)
	{
		if(mBoo_IsAcitoned)
		{
			Item.SetActive(true);
		}
		else
		{
			Item.SetActive (false);
		}
		// The floor label is the starting floor plus the data index; for example, starting floor
		// 10 and index 2 show 12.
		Item.transform.Find ("zhandou").GetComponent<UILabel> ().text = string.Format(GameData.GetLocalText("UI_AutoSweep", "TowerLevel"),(m_CurTowerFloor + index).ToString());
		List<GameObject> goItemlist = new List<GameObject>();
		GameObject Item0 = Item.transform.Find("item0").gameObject;
		Item0.transform.Find("shicaikuang").gameObject.SetActive(false);
		Item0.transform.Find("zhanlipingzu").gameObject.SetActive(false);
		goItemlist.Add(Item0);
		GameObject pos = Item.transform.Find("pos").gameObject;
		pos.SetActive(false);
		// Horizontal spacing comes from the hidden pos marker; the j-th icon sits at item0's
		// position plus j times this x offset.
		Vector3 dis = pos.transform.localPosition - Item0.transform.localPosition;
		int j = 0;
		int gold = 0;
		foreach (KeyValuePair<int, int> kvp in Data.itemDict)
		{
			// Entries keyed 50002 get no icon; their amount is only added to a local total.
			if (kvp.Key == 50002)
			{
				gold += kvp.Value;
				continue;
			}
			// The first shown item reuses the template item0, and each later item is a copy placed
			// beside it.
			if(j > 0)
			{
				GameObject item = Instantiate(Item0) as GameObject;
				if(!m_icondic.ContainsKey(item.transform.Find("zhanlipingzu/huoyanwenzhang_icon").gameObject))
				{
					m_icondic.Add(item.transform.Find("zhanlipingzu/huoyanwenzhang_icon").gameObject,kvp.Key);
				}
				else
				{
					m_icondic[item.transform.Find("zhanlipingzu/huoyanwenzhang_icon").gameObject] = kvp.Key;
				}
				item.transform.parent = Item0.transform.parent;
				item.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
				item.transform.localPosition = Item0.transform.localPosition + new Vector3(dis.x * j , 0.0f, 0.0f);
				goItemlist.Add(item);
				if(mBoo_IsAcitoned)
				{
					goItemlist[j].SetActive(true);
				}
				else
				{
					goItemlist[j].SetActive(false);
				}
			}

			if(j == 0)
			{
				if(!m_icondic.ContainsKey(goItemlist[j].transform.Find("zhanlipingzu/huoyanwenzhang_icon").gameObject))
				{
					m_icondic.Add(goItemlist[j].transform.Find("zhanlipingzu/huoyanwenzhang_icon").gameObject,kvp.Key);
				}
				else
				{
					m_icondic[goItemlist[j].transform.Find("zhanlipingzu/huoyanwenzhang_icon").gameObject] = kvp.Key;
				}
			}

			if(mBoo_IsAcitoned)
			{
				goItemlist[j].SetActive(true);
			}
			else
			{
				goItemlist[j].SetActive(false);
			}
			goItemlist[j].transform.Find("zhanlipingzu").gameObject.SetActive(true);
			goItemlist[j].transform.Find("shicaikuang").gameObject.SetActive(false);
			NGuiHelper.ChangeIconByID(goItemlist[j].transform.Find("zhanlipingzu/huoyanwenzhang_icon").GetComponent<UISprite>(),kvp.Key);
			NGuiHelper.ChangeIconBackground(goItemlist[j].transform.Find("zhanlipingzu/zhuangbei_bg").GetComponent<UISprite>(), kvp.Key);
			NGuiHelper.ChangeSmallFrameByID(goItemlist[j].transform.Find("zhanlipingzu/tubiaokuang").GetComponent<UISprite>(), kvp.Key);
			goItemlist[j].transform.Find("zhanlipingzu/spoilNum").GetComponent<UILabel>().text = "x" + kvp.Value.ToString();
			
			// The collider is added only once and is sized to the sprite, so the icon receives the
			// press events wired below.
			if(goItemlist[j].transform.Find("zhanlipingzu/huoyanwenzhang_icon").gameObject.GetComponent<BoxCollider>() == null)
			{
				goItemlist[j].transform.Find("zhanlipingzu/huoyanwenzhang_icon").gameObject.AddComponent<BoxCollider>().size 
					= new Vector3(goItemlist[j].transform.Find("zhanlipingzu/huoyanwenzhang_icon").GetComponent<UISprite>().width,
				              goItemlist[j].transform.Find("zhanlipingzu/huoyanwenzhang_icon").GetComponent<UISprite>().height, 
				              1.0f); 
			}
			
			UIEventListener.Get(goItemlist[j].transform.Find("zhanlipingzu/huoyanwenzhang_icon").gameObject).onPress = pressIcon;
			j ++;
		}
		// The row's icons and the shared dictionary are stored on the data and written back at
		// index; PlayAnim later walks these icon lists to pop them in.
		Data.mIconlist = goItemlist;
		Data.mIconDic = m_icondic;
		m_TowerSweepDatalist[index] = Data;
		return goItemlist;
	}
	
	public void CreateItems(NTM_LootInfo[] Loots)
	{
		// The starting floor must be read before any SetItemInfo call, which adds it to each index
		// for the floor label.
		m_CurTowerFloor = UI_EchoChromeMain.s_NowFloor;
		// With no loots the maximum index is 0 and no rows are created.
		if(Loots.Length > 0)
		{
			mItemMaxIndex = Loots.Length - 1;
		}
		else
		{
			mItemMaxIndex = 0;
		}
		// For up to six floors there is one row per floor. Rows start hidden and are placed 145
		// units apart below the template.
		if(Loots.Length <= 6)
		{
			for(int i = 0;i < Loots.Length;i++)
			{
				GameObject item = Instantiate(m_BattleSpoil.battle) as GameObject;
				item.name = i.ToString();
				item.gameObject.SetActive (false);
				item.transform.parent = m_BattleSpoil.battle.transform.parent;
				item.transform.localScale = m_BattleSpoil.battle.transform.localScale;
				item.transform.localPosition = m_BattleSpoil.battle.transform.localPosition - i * (new Vector3( 0.0f, 145.0f, 0.0f ));
				m_Itemlist.Add(item);
				
				TowerSweepData TempData = new TowerSweepData();
				// Each int[] is read as an [id, amount] pair, and amounts for the same id are
				// summed across enemy and stage loot; for example, enemy [7,2] and stage [7,3]
				// give {7: 5}.
				foreach (KeyValuePair<string, int[][]> enemyLoots in Loots[i].EnemyLoots)
				{
					for (int j = 0; j < enemyLoots.Value.Length; ++j)
					{
						if (TempData.itemDict.ContainsKey(enemyLoots.Value[j][0]))
						{
							TempData.itemDict[enemyLoots.Value[j][0]] += enemyLoots.Value[j][1];
						}
						else
						{
							TempData.itemDict.Add(enemyLoots.Value[j][0], enemyLoots.Value[j][1]);
						}
					}
				}
				foreach (int[] stageLoot in Loots[i].stageLoots)
				{
					if (TempData.itemDict.ContainsKey(stageLoot[0]))
					{
						TempData.itemDict[stageLoot[0]] += stageLoot[1];
					}
					else
					{
						TempData.itemDict.Add(stageLoot[0], stageLoot[1]);
					}
				}
				m_TowerSweepDatalist.Add(TempData);
			}
			
			for(int i = 0;i < m_Itemlist.Count;i++)
			{
				SetItemInfo(m_Itemlist[i],m_TowerSweepDatalist[i],i,0);
			}
		}
		else
		{
			// For more than six floors only six rows are built; the remaining floors are reached
			// by Update renaming and refilling rows as they scroll out of view.
			for(int i = 0;i < 6;i++)
			{
				GameObject item = Instantiate(m_BattleSpoil.battle) as GameObject;
				item.name = i.ToString();
				item.SetActive (false);
				item.transform.parent = m_BattleSpoil.battle.transform.parent;
				item.transform.localScale = m_BattleSpoil.battle.transform.localScale;
				item.transform.localPosition = m_BattleSpoil.battle.transform.localPosition - i * (new Vector3( 0.0f, 145.0f, 0.0f ));
				m_Itemlist.Add(item);
			}
			
			// The same merge runs for every floor, so data already exists for the rows that Update
			// fills later.
			for(int i = 0;i < Loots.Length;i++)
			{
				TowerSweepData TempData = new TowerSweepData();
				foreach (KeyValuePair<string, int[][]> enemyLoots in Loots[i].EnemyLoots)
				{
					for (int j = 0; j < enemyLoots.Value.Length; ++j)
					{
						if (TempData.itemDict.ContainsKey(enemyLoots.Value[j][0]))
						{
							TempData.itemDict[enemyLoots.Value[j][0]] += enemyLoots.Value[j][1];
						}
						else
						{
							TempData.itemDict.Add(enemyLoots.Value[j][0], enemyLoots.Value[j][1]);
						}
					}
				}
				foreach (int[] stageLoot in Loots[i].stageLoots)
				{
					if (TempData.itemDict.ContainsKey(stageLoot[0]))
					{
						TempData.itemDict[stageLoot[0]] += stageLoot[1];
					}
					else
					{
						TempData.itemDict.Add(stageLoot[0], stageLoot[1]);
					}
				}
				m_TowerSweepDatalist.Add(TempData);
			}
			
			for(int i = 0;i < m_Itemlist.Count;i++)
			{
				m_ObjDatadic.Add(m_Itemlist[i], m_TowerSweepDatalist[i]);
				SetItemInfo(m_Itemlist[i],m_TowerSweepDatalist[i],i,0);
			}
		}
	}

	public IEnumerator  PlayAnim(PlayMopUp_Callback callback = null)
	{
		// Floors are revealed in order. A row is activated only if its name currently equals i,
		// and rows renamed by Update's recycling can also match.
		for(int i = 0;i < m_TowerSweepDatalist.Count; i ++)
		{
			for(int k = 0;k < m_Itemlist.Count;k++)
			{
				if(int.Parse(m_Itemlist[k].name) == i)
				{
					m_Itemlist[k].SetActive(true);
				}
			}
			// From the third floor on, the container moves up one row height (145) over 0.25 s
			// before the icons appear, so the newest row stays in view.
			if(i >= 2)
			{
				iAction.AddAction(m_MoveObj,new ActionMoveBy(0.25f, new Vector3(0.0f,145.0f,0.0f)));
				yield return new WaitForSeconds(0.25f);
				Debug.Log("localpos:" + m_Itemlist[0].transform.localPosition);
				Debug.Log("pos:" + m_Itemlist[0].transform.position);
			}
			
			// Each icon starts at scale 0, then scales through 1.6 to 1 while fading in over 0.12
			// s; icons start 0.07 s apart.
			for(int j = 0;j < m_TowerSweepDatalist[i].mIconlist.Count;j ++)
			{
				m_TowerSweepDatalist[i].mIconlist[j].SetActive(true);
				Vector3 curScale = m_TowerSweepDatalist[i].mIconlist[j].transform.localScale;
				m_TowerSweepDatalist[i].mIconlist[j].transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
				ActionBezierScaleTo actionPopup = new ActionBezierScaleTo(0.12f, new Vector3(1.6f,1.6f,1.6f), new Vector3(1.0f,1.0f,1.0f));
				ActionFadeInNGUI actionFadeIn = new ActionFadeInNGUI(0.12f, 1.0f, 0.0f);
				iAction.AddAction(m_TowerSweepDatalist[i].mIconlist[j], actionPopup);
				iAction.AddAction(m_TowerSweepDatalist[i].mIconlist[j], actionFadeIn);
				yield return new WaitForSeconds(0.07f);
			}
		}
		// The completion marker is placed one row height below the last pooled row.
		if(m_Itemlist.Count > 0)
		{
			m_GoSweepOver.transform.parent = m_Itemlist[m_Itemlist.Count - 1].transform.parent;
			m_GoSweepOver.transform.localPosition = m_Itemlist[m_Itemlist.Count - 1].transform.localPosition - new Vector3(0.0f, 145.0f, 0.0f);
		}
		m_GoSweepOver.SetActive (true);
		//扫荡完成特效
		ActionBezierScaleTo _actionPopup = new ActionBezierScaleTo(0.2f, new Vector3(1.6f,1.6f,1.6f), new Vector3(1.0f,1.0f,1.0f));
		ActionFadeInNGUI _actionFadeIn = new ActionFadeInNGUI(0.2f, 1.0f, 0.0f);
		iAction.AddAction(m_GoSweepOver, _actionFadeIn);
		// From here on close, escape, tooltips, scrolling and visible row refills take effect, and
		// a click on the grey background destroys the result panel.
		mBoo_IsAcitoned = true;
		UIEventListener.Get(m_Bg).onClick = (GameObject _obj) =>
		{
			UIManager.DestroyMopUpResult();
		};
		// The caller is notified only after every floor and the completion marker have been shown.
		if(callback != null)
		{
			callback();
		}
	}
	
	private void SendTowerSweepMsg ()
	{
		int towerId = 300001;
		HttpCmd cmd = HttpCmd.CmdTowerseckill (towerId);
		// Order matters here: the resources load, CreateItems builds the data and rows, the popup
		// runs, and only when the popup completes does PlayAnim start on the same instance.
		UIManager.GetCoroutineHost ().StartCoroutine (HttpBase.SendMsg (cmd, (HttpResult ret, string strJson) => 
		{
			Debug.Log("TowerSweepLoot: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_TowerSweepLoot result = GameJson.ToObject<PELVATIA_TowerSweepLoot> (strJson);
				
				if(result.rt == (int)HttpResult.Success)
				{
					StartCoroutine(UICommon.LoadUIRes(GetResName(), delegate()
					                                  {
						UI_AutoSweep _ui_AutoSweep = UIManager.GetUIAutoSweep();
						_ui_AutoSweep.CreateItems(result.Loots);
						NGuiHelper.NGuiPopup(UIManager.GetUIAutoSweep().gameObject, new ActionCallback(() => 
						{
							_ui_AutoSweep.StartCoroutine(_ui_AutoSweep.PlayAnim(() => 
							{

							}));
						}));
					}, null));
				}
				else
				{
					Debug.Log(ret);
				}
			}
		}, 0, 6.0f, true));
	}
}
