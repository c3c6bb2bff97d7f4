/*
 * Runs the gold-raid map screen. It loads or builds the raid state in s_RobGoldInfo, loads a 3D
 * island map and lays one NGUI island widget over each map island, and it keeps those widgets on
 * their islands while the map camera is dragged or pinched. Init starts the flow. initData builds
 * everything and then calls the loading callback, and Update moves icons and clouds and spawns
 * ambient ships and birds while m_IsPlay is true. Each island button reaches its pop-up info panel
 * through m_BtnIconDict, whose spy and change-target buttons send HTTP commands and then open the
 * attack line-up or refresh that one island. Static fields carry the current target, loot and
 * camera position across screen changes, and static helpers check cannon unlock and upgrade state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_RobGold : MonoBehaviour
{
	private static int s_FreeRefreshTimes = 5;

	/// <summary>
	/// Backing store for the static BuyFreshTime property. Being static, it outlives any one
	/// instance of this screen.
	/// </summary>
	private static int s_BuyFreshTime = 0;

	/// <summary>
	/// One cloned island widget per map slot, in slot order. Entry i sits over map object
	/// Island_(i+1) and shows s_RobGoldInfo.Targets[i]. The slot after the last target, when it
	/// exists, is the locked island.
	/// </summary>
	private List<GameObject> m_EnemyIslandObjList = new List<GameObject>();

	/// <summary>
	/// Index of the target chosen in SpyBtnClick. It is static so that CheckIsWin, run when the
	/// screen is rebuilt, and GetCurTargetName can still read it.
	/// </summary>
	public static int s_CurTarget = 0;

	/// <summary>
	/// Starts as the "shuxing" template that initData clones for every island. Near the end of
	/// initData it is pointed at "shuxing2", the player's own island panel, and PlayWInEffect and
	/// CoinFlyEffect read that panel afterwards.
	/// </summary>
	private GameObject m_MyIslandObj;

	/// <summary>
	/// Five effect templates (texiao1 to texiao5) taken from the map. FireWorkEffect clones one of
	/// them per firework by index.
	/// </summary>
	private List<GameObject> m_FireworksEffect;

	private GameObject m_Honor;

	/// <summary>
	/// Main label showing remaining target refreshes as "left/allowance".
	/// </summary>
	private UILabel m_LblRefreshTime;

	/// <summary>
	/// World position of the map camera when a drag starts. Every drag frame resets the camera to
	/// it and adds the whole drag offset, so movement does not build up from frame to frame.
	/// </summary>
	private Vector3 m_CamInitPos;

	/// <summary>
	/// True while the map is interactive. Update only tracks icons, handles pinch zoom and moves
	/// clouds while it is set. showUI sets it, and CastleBtnClick and SpyBtnClick clear it when
	/// leaving for a line-up.
	/// </summary>
	private bool m_IsPlay;

	/// <summary>
	/// Camera local position saved before leaving for attack or defence. (-1,-1,-1) means nothing
	/// is saved, because initData restores it only when x is not -1. Being static, it survives the
	/// screen being rebuilt.
	/// </summary>
	private static Vector3 s_CamOldPos = new Vector3(-1f, -1f, -1f);

	/// <summary>
	/// Distance between the two touches on the previous pinch frame. 0 means no pinch is in
	/// progress, and the next moving frame seeds it.
	/// </summary>
	private float m_LastDis;

	/// <summary>
	/// Camera local position captured once in initData, before any saved position is restored.
	/// doubleTouch measures zoom height against its y.
	/// </summary>
	private Vector3 m_CameraPos;

	/// <summary>
	/// PlayerData.SystemTime when the last ship wave started. It starts at 0, so the first Update
	/// always spawns a wave.
	/// </summary>
	private long CreateShipTime = 0L;

	/// <summary>
	/// Ships still sailing. ShipMove removes each ship at the end of its route, and OnDestroy
	/// destroys whatever is left.
	/// </summary>
	private List<GameObject> m_ShipList;

	/// <summary>
	/// PlayerData.SystemTime when the last gull was spawned by CreateBirdMod.
	/// </summary>
	private long CreateBirdTime = 0L;

	private List<GameObject> m_BirdList;

	/// <summary>
	/// Screen-space midpoint of the two touches. Pinch zoom focuses on it, and doubleTouch's
	/// snap-back reuses the last value.
	/// </summary>
	private Vector2 m_TargetPos;

	/// <summary>
	/// Camera rotation captured in initData. It is written back after every zoom step, so each step
	/// ends at the starting angle.
	/// </summary>
	private Vector3 m_CameraEulerAngles;

	/// <summary>
	/// The "UI Curtain" object, found by name or instantiated. It hosts uiParent and the cloud
	/// layer, and OnDestroy zeroes its Camera child's position.
	/// </summary>
	private GameObject m_Curtain;

	/// <summary>
	/// Container under the curtain for the HUD groups moved out of this screen in Awake, plus
	/// uiHeadTip, where island info panels live. OnDestroy destroys it.
	/// </summary>
	private GameObject m_UiParent;

	private List<NTM_Badge> m_CurBadgeList;

	private GameObject m_ModelParent;

	/// <summary>
	/// CreateEffect appends its UI3DData entries here.
	/// </summary>
	private List<UICommon.UI3DData> m_ModelSourceList;

	private GameObject m_FireWorkEffect;

	/// <summary>
	/// One cloned bottle widget per drift bottle whose info was found, in dictionary order. A count
	/// above 0 decides whether the bottle bar is shown at all.
	/// </summary>
	private List<GameObject> m_DriftBottle = new List<GameObject>();

	/// <summary>
	/// The drift-bottle bar. Its "item" child is the bottle template, and its "pos" and
	/// "pos1".."posN" children are layout anchors.
	/// </summary>
	private GameObject m_DriftBottleObj;

	/// <summary>
	/// The 3D map instance. Everything is positioned against its "Main Camera" and its
	/// "daoyu/Island_N" children.
	/// </summary>
	private GameObject m_RobGoldMap;

	/// <summary>
	/// Raid state for the session: targets, refreshes used (PlunderTimes) and Exploit. Init fills
	/// it, and after a server load Exploit is stored 1000 below the server value.
	/// </summary>
	public static PELVATIA_RobGoldInfo s_RobGoldInfo = null;

	/// <summary>
	/// Label showing "occupied/total" targets.
	/// </summary>
	private UILabel m_LabOccupationNum;

	/// <summary>
	/// Free-heal label. Update rewrites it every frame.
	/// </summary>
	private UILabel m_LabMedicalkit;

	/// <summary>
	/// Subtracted from PlayerData.Coin when the own-island coin label is first written in initData.
	/// PlayWInEffect sets it back to 0 after its count-up.
	/// </summary>
	public static int s_RobCoin = 0;

	/// <summary>
	/// Same as s_RobCoin, for jade.
	/// </summary>
	public static int s_RobJade = 0;

	/// <summary>
	/// Cleared whenever an island slot is laid out as empty or locked.
	/// </summary>
	public static bool s_backFromBattle = false;

	public static int s_RobState = 0;

	/// <summary>
	/// Maps each island's btn_pf button to its "kuang" info panel. The panels are reparented under
	/// uiHeadTip so they draw above everything, and this dictionary is how click handlers find
	/// them. Each panel is named with its slot index, which SpyBtnClick and sendRefreshTarget parse
	/// back.
	/// </summary>
	private Dictionary<GameObject, GameObject> m_BtnIconDict = new Dictionary<GameObject, GameObject>();

	/// <summary>
	/// Update re-enables the cloud layer only while this is true. SetCloudEnable sets it.
	/// </summary>
	private bool m_CloudEnable = true;

	/// <summary>
	/// Reply of the last successful spy request, stored just before the attack line-up is
	/// configured.
	/// </summary>
	public static PELVATIA_GetRobGoldTargetInfo s_nowTarget;

	/// <summary>
	/// Assets loaded for this screen. OnDestroy releases this list together with GetUIResName, and
	/// UI_Cloud's own list is folded in.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> list = new List<string>();
		list.Add("RobGold/UI_RobGold");
		list.Add("LightMap/RobGold/LightmapFar-0");
		list.AddRange(UI_Cloud.GetResName());
		list.Add("Prefabs/Cutscenes/ship/ship_01");
		list.Add("Prefabs/Cutscenes/Islands/haiou");
		list.Add("Prefabs/Cutscenes/StarPanel/StarPanel_star_baozha");
		return list;
	}

	/// <summary>
	/// Plain static get/set over s_BuyFreshTime, with no checks.
	/// </summary>
	public static int BuyFreshTime
	{
		get
		{
			return s_BuyFreshTime;
		}
		set
		{
			s_BuyFreshTime = value;
		}
	}

	/// <summary>
	/// Name of the target at s_CurTarget. Returns an empty string before any raid info has been
	/// loaded.
	/// </summary>
	public static string GetCurTargetName()
	{
		if (s_RobGoldInfo != null)
		{
			return s_RobGoldInfo.Targets[s_CurTarget].Name;
		}
		return string.Empty;
	}

	/// <summary>
	/// Undoes what Awake and initData set up. It turns multi-touch off, removes clouds, ships and
	/// gulls, zeroes the curtain camera, and destroys the HUD parent that lives under the curtain
	/// rather than under this object. It then drops the UIManager registration, releases the assets
	/// and restores the normal music.
	/// </summary>
	private void OnDestroy()
	{
		Input.multiTouchEnabled = false;
		UI_Cloud.DestroyCloud();
		for (int i = 0; i < m_ShipList.Count; i++)
		{
			UnityEngine.Object.Destroy(m_ShipList[i]);
		}
		m_ShipList = null;
		for (int j = 0; j < m_BirdList.Count; j++)
		{
			UnityEngine.Object.Destroy(m_BirdList[j]);
		}
		m_BirdList = null;
		if (m_Curtain != null)
		{
			m_Curtain.transform.Find("Camera").localPosition = Vector3.zero;
		}
		if (m_UiParent != null)
		{
			UnityEngine.Object.Destroy(m_UiParent);
		}
		if (m_DriftBottleObj != null)
		{
			UnityEngine.Object.Destroy(m_DriftBottleObj);
		}
		UIManager.RemoveDict<UI_RobGold>();
		UICommon.ReleaseAssetFromDict(GetResName());
		UICommon.ReleaseAssetFromDict(GetUIResName());
		Tools.RestoreBgm(true);
	}

	/// <summary>
	/// Wires up the HUD before any data arrives: anchors, static labels, tooltips and button
	/// handlers. It then finds or creates the curtain and moves the HUD groups under a new
	/// uiParent. Everything ends hidden through showUI(false) until initData shows it.
	/// </summary>
	private void Awake()
	{
		Tools.PlaySpecialBgm("plunder", true);
		UICommon.SetAnchorPosByScreen(new List<UIAnchor>
		{
			transform.Find("shangzhenbutton").GetComponent<UIAnchor>(),
			transform.Find("shengyu").GetComponent<UIAnchor>(),
			transform.Find("shuoming").GetComponent<UIAnchor>(),
			transform.Find("fanhui").GetComponent<UIAnchor>(),
			transform.Find("teami").GetComponent<UIAnchor>(),
			transform.Find("piaoliuping").GetComponent<UIAnchor>(),
			transform.Find("shengyu/jiemiananniu").GetComponent<UIAnchor>()
		}, base.gameObject);
		// shuxing2 stays hidden here. initData later takes it over as m_MyIslandObj, the player's
		// own panel.
		transform.Find("shuxing2").gameObject.SetActive(false);
		m_Honor = transform.Find("teami").gameObject;
		m_LblRefreshTime = transform.Find("shengyu/cost1").GetComponent<UILabel>();
		m_LabOccupationNum = transform.Find("shengyu/cost3").GetComponent<UILabel>();
		transform.Find("shengyu/cost6").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
		m_LabMedicalkit = transform.Find("shengyu/cost5").GetComponent<UILabel>();
		transform.Find("shengyu/cost2").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGold", "Refresh");
		m_MyIslandObj = transform.Find("shuxing").gameObject;
		m_DriftBottleObj = transform.Find("piaoliuping").gameObject;
		m_DriftBottleObj.transform.Find("pos").gameObject.SetActive(false);
		// Gives the refresh sprite a box collider the size of the sprite so it can receive input.
		BoxCollider boxCollider = transform.Find("shengyu/shuaxin").gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(transform.Find("shengyu/shuaxin").GetComponent<UISprite>().width, transform.Find("shengyu/shuaxin").GetComponent<UISprite>().height, 0f);
		transform.Find("piaoliuping/piaoliuping_wenzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGold", "DriftBottle");
		NGuiHelper.NGuiRebindFont(transform.Find("piaoliuping/piaoliuping_wenzi"), "Fonts/FZYHJT");
		// The reset button and its text are hidden when the current tier's ResetRobStateTime
		// allowance is negative.
		if (GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.ResetRobStateTime) < 0)
		{
			transform.Find("shengyu/jiemiananniu/congzhi").gameObject.SetActive(false);
			transform.Find("shengyu/jiemiananniu/congzhi_wenzi").gameObject.SetActive(false);
		}
		NGuiHelper.AddSprBoxCollider(transform.Find("shengyu/cobg"));
		// Press shows a titled tooltip and release hides it, using the state flag NGUI passes to
		// onPress. The two handlers below work the same way.
		UIEventListener.Get(transform.Find("shengyu/cobg").gameObject).onPress = delegate(GameObject _obj, bool state)
		{
			if (state)
			{
				UI_CommonTips.ShowTipsWithTitle(_obj, GameData.GetLocalText("UI_RobGold", "RefreshTimes"), GameData.GetLocalText("UI_RobGold", "RefreshTimesContent"), TipsBgType.HorizontalTopLeft, new Vector3(-27f, 0f, 0f));
			}
			else
			{
				UI_CommonTips.OffTips();
			}
		};
		NGuiHelper.AddSprBoxCollider(transform.Find("shengyu/cobg1"));
		UIEventListener.Get(transform.Find("shengyu/cobg1").gameObject).onPress = delegate(GameObject _obj, bool state)
		{
			if (state)
			{
				UI_CommonTips.ShowTipsWithTitle(_obj, GameData.GetLocalText("UI_RobGold", "ProgressOfOccupation"), GameData.GetLocalText("UI_RobGold", "ProgressOfOccupationContent"), TipsBgType.HorizontalTopLeft, new Vector3(-27f, 0f, 0f));
			}
			else
			{
				UI_CommonTips.OffTips();
			}
		};
		NGuiHelper.AddSprBoxCollider(transform.Find("shengyu/cobg2"));
		UIEventListener.Get(transform.Find("shengyu/cobg2").gameObject).onPress = delegate(GameObject _obj, bool state)
		{
			if (state)
			{
				UI_CommonTips.ShowTipsWithTitle(_obj, GameData.GetLocalText("UI_RobGold", "FirstAidBox"), GameData.GetLocalText("UI_RobGold", "FirstAidBoxContent"), TipsBgType.HorizontalTopLeft, new Vector3(-27f, 0f, 0f));
			}
			else
			{
				UI_CommonTips.OffTips();
			}
		};
		// Opens the Expedition shop and passes a callback that hides this screen's HUD with
		// showUI(false).
		UIEventListener.Get(transform.Find("shengyu/jiemiananniu/heishi").gameObject).onPress = delegate
		{
			UI_Shop.GetShopUI(ShopTypeInfo.Expedition, delegate
			{
				showUI(isShow: false);
			}, null, isBackFromRobShop: true);
		};
		UIEventListener.Get(transform.Find("fanhui/btn_fanhui").gameObject).onClick = delegate
		{
			returnBack();
		};
		// The plus button opens the buy-refresh dialog. Only confirming it runs
		// AddRobRefreshTimes, which enforces the purchase limit.
		UIEventListener.Get(transform.Find("shengyu/plus").gameObject).onClick = delegate
		{
			UI_ConfirmDialog.CreateBuyRobTargetRefresh(delegate
			{
				AddRobRefreshTimes();
			});
		};
		UIEventListener.Get(transform.Find("shangzhenbutton/chengbao").gameObject).onClick = CastleBtnClick;
		UIEventListener.Get(transform.Find("shuoming/shuoming_icon").gameObject).onClick = OpenGameIntroduction;
		UIEventListener.Get(transform.Find("shengyu/jiemiananniu/gongxunjl").gameObject).onClick = OpenRobHonor;
		// Reset-targets button. After loading the dialog assets, a tier with 0 or fewer resets
		// gets a hint naming the first higher tier that has any. If resets used are below the
		// allowance, a confirm dialog sends the reset. Otherwise the hint says whether a higher
		// tier allows more.
		UIEventListener.Get(transform.Find("shengyu/jiemiananniu/congzhi").gameObject).onClick = delegate
		{
			UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), delegate
			{
				if (GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.ResetRobStateTime) <= 0)
				{
					// Scans from the player's tier up to the second-to-last row of tbl_VipConfig.
					// For example, at tier 3 with the first positive allowance at tier 6, the hint
					// is formatted with 6.
					for (int i = PlayerData.VipLevel; i < GameDataBase.GetData<tbl_VipConfig>().Count - 1; i++)
					{
						if (GameData.GetVipTimes(i, VipConfigType.ResetRobStateTime) > 0)
						{
							UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_Pubs_New", "NeedVipLv"), i.ToString()));
							return;
						}
					}
				}
				if (PlayerData.GetVipCountByKey((int)VipConfigType.ResetRobStateTime) < GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.ResetRobStateTime))
				{
					string content = GameData.GetLocalText("UI_RobGold", "resetAttack");
					// GiveUpAttack text is added once if any target slot still holds a target, so
					// the player is warned before those targets are dropped.
					for (int j = 0; j < s_RobGoldInfo.Targets.Count; j++)
					{
						if (s_RobGoldInfo.Targets[j] != null)
						{
							content += GameData.GetLocalText("UI_RobGold", "GiveUpAttack");
							break;
						}
					}
					UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_RobGold", "resetAttack2"), content, GameData.GetLocalText("UI_BadgeBag", "Confirm"), delegate
					{
						// On a successful reply, the targets are replaced wholesale and
						// resetRobTarget redraws every island from the new list.
						HttpCmd cmd = HttpCmd.CmdResetRobGoldTarget();
						StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
						{
							UnityEngine.Debug.Log("Getplundertarget: " + strJson);
							if (ret == HttpResult.Success)
							{
								PELVATIA_RobGoldTargetInfo targetInfo = GameJson.ToObject<PELVATIA_RobGoldTargetInfo>(strJson);
								// Targets are replaced, the map is redrawn and the reset is
								// counted only when the reply's rt is 0.
								if (targetInfo.rt == (int)HttpResult.Success)
								{
									s_RobGoldInfo.Targets = targetInfo.Targets;
									resetRobTarget();
									PlayerData.AddVipCountByKey((int)VipConfigType.ResetRobStateTime);
								}
							}
						}));
					});
				}
				else
				{
					// At the limit: if any higher tier allows more resets than the current one,
					// the player is told to raise the tier. Otherwise the hint says no reset is
					// possible.
					for (int k = PlayerData.VipLevel; k < GameDataBase.GetData<tbl_VipConfig>().Count - 1; k++)
					{
						if (GameData.GetVipTimes(k, VipConfigType.ResetRobStateTime) > GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.ResetRobStateTime))
						{
							UI_Tips.MessageHint(null, GameData.GetLocalText("UI_RobGold", "NeedVipUp"));
							return;
						}
					}
					UI_Tips.MessageHint(UIManager.GetUIRoot(), GameData.GetLocalText("UI_RobGold", "CannotRefresh"));
				}
			}, null));
		};
		// Raid report button.
		UIEventListener.Get(transform.Find("shengyu/jiemiananniu/zhanbao").gameObject).onClick = OpenRobMail;
		// Needed for the two-finger zoom in doubleTouch. OnDestroy turns it back off.
		Input.multiTouchEnabled = true;
		// An existing curtain is reused by name. OpenCloud later names the object "UI Curtain" so
		// that this lookup finds it next time.
		if (GameObject.Find("UI Curtain") == null)
		{
			m_Curtain = UnityEngine.Object.Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain"));
		}
		else
		{
			m_Curtain = GameObject.Find("UI Curtain");
		}
		// uiHeadTip receives every island info panel, so they share the HUD's depth and parent.
		GameObject headTip = new GameObject();
		headTip.name = "uiHeadTip";
		UIManager.SetDepth(headTip);
		GameObject uiParent = new GameObject();
		m_UiParent = uiParent;
		UIManager.SetDepth(m_UiParent);
		uiParent.name = "uiParent";
		uiParent.transform.parent = m_Curtain.transform;
		UICommon.ScreenAutoFit(uiParent);
		uiParent.transform.localPosition = new Vector3(0f, 0f, 0f);
		headTip.transform.parent = uiParent.transform;
		headTip.transform.localScale = new Vector3(1f, 1f, 1f);
		headTip.transform.localPosition = new Vector3(0f, 0f, 0f);
		// The HUD groups must be moved into uiParent before showUI runs, because showUI looks them
		// up under m_UiParent, not under this object.
		transform.Find("fanhui").parent = uiParent.transform;
		transform.Find("shangzhenbutton").parent = uiParent.transform;
		transform.Find("shengyu").parent = uiParent.transform;
		transform.Find("shuoming").parent = uiParent.transform;
		transform.Find("teami").parent = uiParent.transform;
		// Sets layer 10 on uiParent and all its children so they share one layer.
		UICommon.SetLayerWithChild(uiParent, 10);
		NGuiHelper.NGuiRebindFont(uiParent.transform, "Fonts/FZYHJT");
		// Hidden until initData has built the map and calls showUI(true).
		showUI(isShow: false);
	}

	/// <summary>
	/// Loads the report UI's assets, then initialises and pops up the report panel. The default
	/// argument lets it serve as a click handler and be called directly.
	/// </summary>
	public void OpenRobMail(GameObject _obj = null)
	{
		base.StartCoroutine(UICommon.LoadUIRes(UI_RobGoldReport.GetResName(), delegate
		{
			UI_RobGoldReport cmp = UIManager.GetRobGoldReport();
			cmp.Init();
			NGuiHelper.NGuiPopup(cmp.gameObject);
		}));
	}

	public void AddRobRefreshTimes()
	{
		// The BuyRobTargetRefresh key counts purchases already made. At the limit the player is told whether a higher
		// tier allows more, or that no more can be bought.
		if (PlayerData.GetVipCountByKey((int)VipConfigType.BuyRobTargetRefresh) >= GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.BuyRobTargetRefresh))
		{
			for (int i = PlayerData.VipLevel; i < GameDataBase.GetData<tbl_VipConfig>().Count - 1; i++)
			{
				if (GameData.GetVipTimes(i, VipConfigType.BuyRobTargetRefresh) > GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.BuyRobTargetRefresh))
				{
					UI_Tips.MessageHint(UIManager.GetUIRoot(), GameData.GetLocalText("UI_RobGold", "NeedVipUp2"));
					return;
				}
			}
			UI_Tips.MessageHint(UIManager.GetUIRoot(), GameData.GetLocalText("UI_RobGold", "CannotAddTimes"));
			return;
		}
		// Sends the purchase. Only when both the HTTP result and the reply's rt are successful
		// does it show the hint, apply the item change, increment the purchase count and redraw
		// the refresh labels.
		HttpCmd cmd = HttpCmd.CmdBuyItem(9);
		StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			UnityEngine.Debug.Log("CmdBuyItem: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_BuyRobRefreshTime result = GameJson.ToObject<PELVATIA_BuyRobRefreshTime>(strJson);
				if (result.rt == (int)HttpResult.Success)
				{
					UI_Tips.MessageHint(UIManager.GetUIRoot(), GameData.GetLocalText("UI_RobGold", "RefreshSuccess"));
					PlayerData.UpdateItemChange(result.ItemChange, strJson);
					PlayerData.AddVipCountByKey((int)VipConfigType.BuyRobTargetRefresh);
					int vipTimes = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.RefreshNum);
					// Same remaining-refresh formula as ChangeTargetBtnClick. The BuyRobTargetRefresh key has just been
					// incremented, so each purchase raises the shown number by 10 against an
					// unchanged denominator.
					m_LblRefreshTime.text = (vipTimes - s_RobGoldInfo.PlunderTimes + PlayerData.GetVipCountByKey((int)VipConfigType.BuyRobTargetRefresh) * 10).ToString() + "/" + vipTimes;
					// Only panels open right now get their refresh count redrawn. Closed panels
					// get theirs when ClickHeadIcon opens them.
					foreach (KeyValuePair<GameObject, GameObject> item in m_BtnIconDict)
					{
						if (item.Value.activeInHierarchy)
						{
							item.Value.transform.Find("huanrenbutton/cost1").GetComponent<UILabel>().text = (vipTimes - s_RobGoldInfo.PlunderTimes + PlayerData.GetVipCountByKey((int)VipConfigType.BuyRobTargetRefresh) * 10).ToString() + "/" + vipTimes;
						}
					}
				}
			}
		}));
	}

	/// <summary>
	/// Creates the ship and gull lists here, so they exist before the first Update spawns more. It
	/// starts one convoy spread along a route and five gulls.
	/// </summary>
	private void Start()
	{
		m_ShipList = new List<GameObject>();
		m_BirdList = new List<GameObject>();
		StartCoroutine(CreateShipOnMiddle());
		// Each of these gulls starts at path point 0 to 4 of its own random route.
		for (int i = 0; i < 5; i++)
		{
			BirdAnim2(i);
		}
	}

	/// <summary>
	/// Names the curtain so later lookups find it. It creates the GoldRob cloud layer one depth
	/// below this panel so the clouds draw behind the HUD.
	/// </summary>
	private void OpenCloud()
	{
		m_Curtain.name = "UI Curtain";
		UI_Cloud.CreateCloud(UseCloudMod.GoldRob);
		UI_Cloud.SetParentAndDepth(m_Curtain, GetComponent<UIPanel>().depth - 1);
	}

	private void returnBack()
	{
		UIManager.ReturnLastUI(this);
	}

	/// <summary>
	/// The escape handler is registered again every frame. While playing, it keeps island icons on
	/// the map, handles pinch zoom and moves the clouds against the camera; otherwise it hides the
	/// clouds. The heal label and the ship and gull timers run in both states.
	/// </summary>
	private void Update()
	{
		UIManager.SetEscapeCallback<UI_RobGold>(delegate
		{
			returnBack();
		});
		if (m_IsPlay)
		{
			refreshIconPos();
			doubleTouch();
			if (m_Curtain != null && m_Curtain.transform.Find("UI_Clouds") != null)
			{
				if (!m_Curtain.transform.Find("UI_Clouds").gameObject.activeInHierarchy && m_CloudEnable)
				{
					m_Curtain.transform.Find("UI_Clouds").gameObject.SetActive(value: true);
				}
				// Clouds move opposite to the camera at 11.5 times its motion. For example, camera
				// local x 10 and z -30 put the clouds at (-115, -11.5 × 24 = -276).
				m_Curtain.transform.Find("UI_Clouds").localPosition = new Vector3(-11.5f * transform.Find("RobGold/Main Camera").localPosition.x, -11.5f * (transform.Find("RobGold/Main Camera").localPosition.z + 54f), 0f);
			}
		}
		else if (m_Curtain != null && m_Curtain.transform.Find("UI_Clouds") != null && m_Curtain.transform.Find("UI_Clouds").gameObject.activeInHierarchy)
		{
			m_Curtain.transform.Find("UI_Clouds").gameObject.SetActive(value: false);
		}
		// The denominator comes from the tier's FreeHealHero setting, replacing the fixed "/10"
		// that initData writes.
		m_LabMedicalkit.text = UI_RobGoldFormationAttack.GetFreeTreatHeroCount() + "/" + GameData.GetVipConfig(PlayerData.VipLevel).FreeHealHero;
		CreateShipMod();
		CreateBirdMod();
	}

	/// <summary>
	/// Starts a new ship wave once SystemTime has moved more than 20000 past the last wave. The
	/// stamp is taken before the coroutine runs, so waves cannot stack within one frame.
	/// </summary>
	private void CreateShipMod()
	{
		if (PlayerData.SystemTime - CreateShipTime > 20000)
		{
			CreateShipTime = PlayerData.SystemTime;
			StartCoroutine(CreateShip());
		}
	}

	/// <summary>
	/// Same as CreateShipMod for a single gull, with a 10000 gap.
	/// </summary>
	private void CreateBirdMod()
	{
		if (PlayerData.SystemTime - CreateBirdTime > 10000)
		{
			CreateBirdTime = PlayerData.SystemTime;
			BirdAnim();
		}
	}

	/// <summary>
	/// heightDiff is the reference height minus the current camera height. With fewer than two
	/// touches, a camera more than 40 below the reference is nudged back (viewport depth -0.2), and
	/// one more than 40 above is nudged forward (1.2), both towards the last pinch midpoint. With
	/// two touches and one moving, zoom runs only while heightDiff is within ±50.
	/// </summary>
	private void doubleTouch()
	{
		float heightDiff = m_CameraPos.y - transform.Find("RobGold/Main Camera").localPosition.y;
		if (Input.touchCount < 2)
		{
			m_LastDis = 0f;
			if (heightDiff > 40f)
			{
				Camera camera = transform.Find("RobGold/Main Camera").GetComponent<Camera>();
				UICommon.SetCameraFocusPoint(camera, camera.ScreenToWorldPoint(new Vector3(m_TargetPos.x, m_TargetPos.y, 10f)));
				Vector3 viewportPos = new Vector3(0.5f, 0.5f, -0.2f);
				transform.Find("RobGold/Main Camera").localPosition = camera.ViewportToWorldPoint(viewportPos);
				transform.Find("RobGold/Main Camera").localEulerAngles = new Vector3(m_CameraEulerAngles.x, m_CameraEulerAngles.y, m_CameraEulerAngles.z);
			}
			if (heightDiff < -40f)
			{
				Camera camera2 = transform.Find("RobGold/Main Camera").GetComponent<Camera>();
				UICommon.SetCameraFocusPoint(camera2, camera2.ScreenToWorldPoint(new Vector3(m_TargetPos.x, m_TargetPos.y, 10f)));
				Vector3 viewportPos2 = new Vector3(0.5f, 0.5f, 1.2f);
				transform.Find("RobGold/Main Camera").localPosition = camera2.ViewportToWorldPoint(viewportPos2);
				transform.Find("RobGold/Main Camera").localEulerAngles = new Vector3(m_CameraEulerAngles.x, m_CameraEulerAngles.y, m_CameraEulerAngles.z);
			}
		}
		// Everything below needs two touches.
		if (Input.touchCount <= 1)
		{
			return;
		}
		if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
		{
			if (heightDiff > 50f || heightDiff < -50f)
			{
				return;
			}
			UnityEngine.Debug.Log("touch");
			Touch touch = Input.GetTouch(0);
			Touch touch2 = Input.GetTouch(1);
			// m_TargetPos becomes the midpoint: touch2 plus half the vector to touch1. For
			// example, touches at (100,100) and (300,200) give (200,150).
			float distance = Vector2.Distance(touch.position, touch2.position);
			m_TargetPos = touch.position - touch2.position;
			m_TargetPos = touch2.position + m_TargetPos / 2f;
			// The first moving frame seeds the distance so the step starts at 0 instead of
			// jumping.
			if (m_LastDis == 0f)
			{
				m_LastDis = distance;
			}
			// Fingers spreading from 200 to 230 give delta -30 and a viewport depth of +3, so the
			// camera moves 3 units forward along its view. Pinching in gives a negative depth and
			// moves it back.
			float delta = m_LastDis - distance;
			UnityEngine.Debug.Log("sub: " + delta);
			UnityEngine.Debug.Log("target: " + m_TargetPos);
			Camera camera3 = transform.Find("RobGold/Main Camera").GetComponent<Camera>();
			UICommon.SetCameraFocusPoint(camera3, camera3.ScreenToWorldPoint(new Vector3(m_TargetPos.x, m_TargetPos.y, 10f)));
			Vector3 viewportPos3 = new Vector3(0.5f, 0.5f, (0f - delta) / 10f);
			transform.Find("RobGold/Main Camera").localPosition = camera3.ViewportToWorldPoint(viewportPos3);
			transform.Find("RobGold/Main Camera").localEulerAngles = new Vector3(m_CameraEulerAngles.x, m_CameraEulerAngles.y, m_CameraEulerAngles.z);
			m_LastDis = distance;
		}
	}

	/// <summary>
	/// Shows or hides every HUD group and the own-island panel together and sets m_IsPlay to match.
	/// The bottle bar is only touched when bottles exist, so it stays hidden when there are none.
	/// </summary>
	public void showUI(bool isShow)
	{
		m_UiParent.transform.Find("uiHeadTip").gameObject.SetActive(isShow);
		m_UiParent.transform.Find("shangzhenbutton").gameObject.SetActive(isShow);
		m_UiParent.transform.Find("shengyu").gameObject.SetActive(isShow);
		m_UiParent.transform.Find("shuoming").gameObject.SetActive(isShow);
		m_UiParent.transform.Find("fanhui").gameObject.SetActive(isShow);
		m_UiParent.transform.Find("teami").gameObject.SetActive(isShow);
		if (m_DriftBottle.Count > 0)
		{
			m_DriftBottleObj.SetActive(isShow);
		}
		m_MyIslandObj.SetActive(isShow);
		m_IsPlay = isShow;
	}

	/// <summary>
	/// Each island is projected through the map camera to screen space, then through the UI camera
	/// back to UI world space. The widget is then raised 40 (own island) or 70 (enemy) local units
	/// so it sits above the island model.
	/// </summary>
	private void refreshIconPos()
	{
		Vector3 screenPos = m_RobGoldMap.transform.Find("Main Camera").GetComponent<Camera>().WorldToScreenPoint(m_RobGoldMap.transform.Find("daoyu/Island_0").position);
		m_MyIslandObj.transform.position = UIManager.GetUICamera().ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
		m_MyIslandObj.transform.localPosition += new Vector3(0f, 40f, 0f);
		for (int i = 0; i < m_EnemyIslandObjList.Count; i++)
		{
			screenPos = m_RobGoldMap.transform.Find("Main Camera").GetComponent<Camera>().WorldToScreenPoint(m_RobGoldMap.transform.Find("daoyu/Island_" + (i + 1)).position);
			m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf").position = UIManager.GetUICamera().ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
			m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf").localPosition += new Vector3(0f, 70f, 0f);
		}
	}

	/// <summary>
	/// Shows Exploit and, when a title exists for that Exploit, its icon, a press tooltip and the
	/// title name. A title with Frame 1 switches both backgrounds to their VIP versions. Otherwise
	/// the plain ones are shown.
	/// </summary>
	private void refreshHonorInfo()
	{
		m_Honor.transform.Find("team_wenzi").GetComponent<UILabel>().text = s_RobGoldInfo.Exploit.ToString();
		tbl_RobTitle robTitleByHonor = GameData.GetRobTitleByHonor(s_RobGoldInfo.Exploit);
		if (robTitleByHonor != null)
		{
			NGuiHelper.ChangeIconByLookID(m_Honor.transform.Find("iconInfo/icon").GetComponent<UISprite>(), robTitleByHonor.LookID);
			BoxCollider boxCollider = m_Honor.transform.Find("iconInfo/icon").gameObject.AddComponent<BoxCollider>();
			boxCollider.size = new Vector3(m_Honor.transform.Find("iconInfo/icon").GetComponent<UISprite>().width, m_Honor.transform.Find("iconInfo/icon").GetComponent<UISprite>().height, 1f);
			UIEventListener.Get(m_Honor.transform.Find("iconInfo/icon").gameObject).onPress = delegate(GameObject _obj, bool state)
			{
				if (state)
				{
					UI_PicTips.GoldRobMainTips(_obj, s_RobGoldInfo.Exploit);
				}
				else
				{
					UI_PicTips.OffAllTips();
				}
			};
			UILabel nameLabel = m_Honor.transform.Find("name/name_lbl").GetComponent<UILabel>();
			nameLabel.pivot = UIWidget.Pivot.Left;
			nameLabel.text = string.Format(GameData.GetLocalText("UI_RobGold", "RobTitleIs"), robTitleByHonor.Title);
			if (robTitleByHonor.Frame == 1)
			{
				m_Honor.transform.Find("name/name_bg").gameObject.SetActive(value: false);
				m_Honor.transform.Find("name/name_bg_vip").gameObject.SetActive(value: true);
				m_Honor.transform.Find("iconInfo/icon_bg").gameObject.SetActive(value: false);
				m_Honor.transform.Find("iconInfo/icon_bg_vip").gameObject.SetActive(value: true);
			}
			else
			{
				m_Honor.transform.Find("name/name_bg").gameObject.SetActive(value: true);
				m_Honor.transform.Find("name/name_bg_vip").gameObject.SetActive(value: false);
				m_Honor.transform.Find("iconInfo/icon_bg").gameObject.SetActive(value: true);
				m_Honor.transform.Find("iconInfo/icon_bg_vip").gameObject.SetActive(value: false);
			}
		}
	}

	/// <summary>
	/// Plays the new-bottle reveal. It hides the bar's parts, waits a frame, pops up the
	/// "findNewBottle" banner, and then pops in each bottle at anchor pos1, pos2 and so on, 0.25 s
	/// apart, with a spinning glow. After 0.5 s the banner hides, the bottles slide into their row
	/// over 1 s, and the glows switch off. The bar needs one pos(j+1) anchor per bottle.
	/// </summary>
	private IEnumerator PlayNewDriftBottle()
	{
		m_DriftBottleObj.SetActive(value: true);
		m_DriftBottleObj.transform.Find("bg_FBarH").gameObject.SetActive(value: false);
		m_DriftBottleObj.transform.Find("piaoliuping_wenzi").gameObject.SetActive(value: false);
		for (int i = 0; i < m_DriftBottle.Count; i++)
		{
			m_DriftBottle[i].SetActive(value: false);
		}
		yield return null;
		m_DriftBottleObj.transform.Find("findNewBottle").gameObject.SetActive(value: true);
		NGuiHelper.NGuiPopup(m_DriftBottleObj.transform.Find("findNewBottle").gameObject);
		yield return new WaitForSeconds(0.5f);
		for (int j = 0; j < m_DriftBottle.Count; j++)
		{
			m_DriftBottle[j].SetActive(value: true);
			m_DriftBottle[j].transform.localPosition = m_DriftBottleObj.transform.Find("pos" + (j + 1)).localPosition;
			m_DriftBottle[j].transform.Find("guangxiao").gameObject.SetActive(value: true);
			// The glow turns 45 degrees every 0.25 s until it is hidden.
			iAction.AddAction(m_DriftBottle[j].transform.Find("guangxiao").gameObject, new ActionForever(new ActionRotateBy(0.25f, new Vector3(0f, 0f, 45f))));
			NGuiHelper.NGuiPopup(m_DriftBottle[j]);
			yield return new WaitForSeconds(0.25f);
		}
		yield return new WaitForSeconds(0.5f);
		m_DriftBottleObj.transform.Find("findNewBottle").gameObject.SetActive(value: false);
		m_DriftBottleObj.transform.Find("bg_FBarH").gameObject.SetActive(value: true);
		m_DriftBottleObj.transform.Find("piaoliuping_wenzi").gameObject.SetActive(value: true);
		Vector3 pos = m_DriftBottleObj.transform.Find("pos").localPosition;
		for (int k = 0; k < m_DriftBottle.Count; k++)
		{
			// Row slot k is item + k × (pos - item). With item at (0,0) and pos at (80,0), bottle
			// 2 goes to (160,0), the same layout initData uses.
			iAction.AddAction(m_DriftBottle[k], new ActionMoveTo(1f, (float)k * (pos - m_DriftBottleObj.transform.Find("item").localPosition) + m_DriftBottleObj.transform.Find("item").localPosition));
		}
		yield return new WaitForSeconds(1f);
		for (int l = 0; l < m_DriftBottle.Count; l++)
		{
			m_DriftBottle[l].transform.Find("guangxiao").gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Redraws the islands after the target list has been replaced. Slots that already have a
	/// widget are updated in place, and new slots get a fresh clone. Slot indices above 9 are
	/// skipped, and the slot equal to Targets.Count is the locked island. Null targets in regular
	/// slots count as occupied.
	/// </summary>
	private void resetRobTarget()
	{
		int occupationNum = 0;
		for (int i = 0; i < s_RobGoldInfo.Targets.Count + 1; i++)
		{
			if (i > 9)
			{
				continue;
			}
			Vector3 screenPos = m_RobGoldMap.transform.Find("Main Camera").GetComponent<Camera>().WorldToScreenPoint(m_RobGoldMap.transform.Find("daoyu/Island_0").position);
			if (i < m_EnemyIslandObjList.Count)
			{
				if (s_RobGoldInfo.Targets[i] == null)
				{
					m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf/headIcon").gameObject.SetActive(value: false);
					m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf/gaoguang1").gameObject.SetActive(value: false);
					m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf/zdcost").gameObject.SetActive(value: false);
					m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf/name").gameObject.SetActive(value: false);
					m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf/Background").gameObject.SetActive(value: false);
					m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf/zhanling").gameObject.SetActive(value: true);
					// A null entry in a regular slot is occupied and counted. The slot at index
					// Targets.Count is instead shown locked, with its unlock requirement.
					if (i != s_RobGoldInfo.Targets.Count)
					{
						occupationNum++;
					}
					else
					{
						m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf/zhanling").gameObject.SetActive(value: false);
						m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf/Background").gameObject.SetActive(value: true);
						m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf/gaoguang1").gameObject.SetActive(value: true);
						GameObject unlockTip = m_EnemyIslandObjList[i].transform.Find("pathFinding/findNewBottle1").gameObject;
						unlockTip.transform.parent = m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf");
						unlockTip.transform.localPosition = new Vector3(0f, -60f, 0f);
						unlockTip.transform.localScale = new Vector3(1f, 1f, 1f);
						tbl_RobGoldConfigure robGoldConfigure = GameData.GetRobGoldConfigure();
						// Island_Open is indexed by slot minus 5, and 1000 is taken off, the same
						// offset Init removes from Exploit. For example, with 6 targets the locked
						// slot is 6 and reads Island_Open[1]; a value of 3000 shows 2000.
						int NeedExploit = robGoldConfigure.Island_Open[i - 5] - 1000;
						unlockTip.transform.Find("content1_lbl").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_RobGold", "FeatsUnlock"), NeedExploit);
						// The locked island's button shows the requirement hint instead of opening
						// a panel.
						UIEventListener.Get(m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf").gameObject).onClick = delegate
						{
							UI_Tips.MessageHint(base.gameObject, string.Format(GameData.GetLocalText("UI_RobGold", "NeedFeatsNum"), NeedExploit));
						};
					}
					s_backFromBattle = false;
				}
				else
				{
					m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf/headIcon").gameObject.SetActive(value: true);
					m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf/gaoguang1").gameObject.SetActive(value: true);
					m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf/zdcost").gameObject.SetActive(value: true);
					m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf/name").gameObject.SetActive(value: true);
					m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf/Background").gameObject.SetActive(value: true);
					m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf/zhanling").gameObject.SetActive(value: false);
					m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf/zdcost").GetComponent<UILabel>().text = "LV." + s_RobGoldInfo.Targets[i].Lv;
					m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf/name").GetComponent<UILabel>().text = s_RobGoldInfo.Targets[i].Name;
					// Reused slots reach the panel through m_BtnIconDict, because the panel was
					// moved under uiHeadTip and is no longer under btn_pf.
					m_BtnIconDict[m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf").gameObject].transform.Find("baoyu").GetComponent<UILabel>().text = s_RobGoldInfo.Targets[i].Coins.ToString();
					m_BtnIconDict[m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf").gameObject].transform.Find("money").GetComponent<UILabel>().text = s_RobGoldInfo.Targets[i].Jade.ToString();
					// The leader's head icon is set only when Leader is below 80000.
					if (s_RobGoldInfo.Targets[i].Leader < 80000)
					{
						NGuiHelper.ChangeIconByID(m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf/headIcon").GetComponent<UISprite>(), s_RobGoldInfo.Targets[i].Leader);
						NGuiHelper.SetSpriteMask2(m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf/headIcon").GetComponent<UISprite>(), "mask_MainUI");
					}
					tbl_ItemInfo item = ItemWrapper.FindItemInfo(s_RobGoldInfo.Targets[i].Award[0]);
					NGuiHelper.ChangeIconByID(m_BtnIconDict[m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf").gameObject].transform.Find("lingjian_icon").GetComponent<UISprite>(), item.ID);
					m_BtnIconDict[m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf").gameObject].transform.Find("lingjian").GetComponent<UILabel>().text = item.Name;
					UIEventListener.Get(m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf").gameObject).onClick = ClickHeadIcon;
					UIEventListener.Get(m_BtnIconDict[m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf").gameObject].transform.Find("zhenchabutton/zhuangbei").gameObject).onClick = SpyBtnClick;
					UIEventListener.Get(m_BtnIconDict[m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf").gameObject].transform.Find("huanrenbutton/zhencha").gameObject).onClick = ChangeTargetBtnClick;
				}
				// The panel is moved to the curtain and then back under uiHeadTip, the same as
				// when it was first built.
				UICommon.SetGameObjToCurtain(m_BtnIconDict[m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf").gameObject]);
				m_BtnIconDict[m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf").gameObject].transform.parent = m_UiParent.transform.Find("uiHeadTip");
				screenPos = m_RobGoldMap.transform.Find("Main Camera").GetComponent<Camera>().WorldToScreenPoint(m_RobGoldMap.transform.Find("daoyu/Island_" + (i + 1)).position);
				m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf").position = UIManager.GetUICamera().ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
				m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf").localPosition += new Vector3(0f, 70f, 0f);
				m_RobGoldMap.transform.Find("daoyu/Island_" + (i + 1)).gameObject.SetActive(value: true);
				m_EnemyIslandObjList[i].SetActive(value: true);
			}
			else
			{
				// No widget exists yet for this slot, so a new one is built the same way initData
				// builds them.
				GameObject island = UnityEngine.Object.Instantiate(m_MyIslandObj);
				island.name = i.ToString();
				island.transform.parent = base.transform;
				island.transform.localScale = new Vector3(1f, 1f, 1f);
				island.transform.Find("pathFinding/btn_pf/zdcost").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
				island.transform.Find("pathFinding/btn_pf/zdcost").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
				island.transform.Find("pathFinding/btn_pf/kuang/baoyu").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
				island.transform.Find("pathFinding/btn_pf/kuang/baoyu").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
				island.transform.Find("pathFinding/btn_pf/kuang/money").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
				island.transform.Find("pathFinding/btn_pf/kuang/money").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
				island.transform.Find("pathFinding/btn_pf/kuang/lingjian").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
				island.transform.Find("pathFinding/btn_pf/kuang/lingjian").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
				island.transform.Find("pathFinding/btn_pf/piaoliuping").gameObject.SetActive(value: false);
				if (PlayerData.DriftBottle.ContainsKey(i))
				{
					tbl_DriftBottleInfo driftBottleInfo = GameData.GetDriftBottleInfo(PlayerData.DriftBottle[i].id);
					if (driftBottleInfo != null)
					{
						NGuiHelper.ChangeIconByLookID(island.transform.Find("pathFinding/btn_pf/piaoliuping").GetComponent<UISprite>(), driftBottleInfo.LookID);
						island.transform.Find("pathFinding/btn_pf/piaoliuping").gameObject.SetActive(value: true);
					}
				}
				if (i == s_RobGoldInfo.Targets.Count || s_RobGoldInfo.Targets[i] == null)
				{
					island.transform.Find("pathFinding/btn_pf/headIcon").gameObject.SetActive(value: false);
					island.transform.Find("pathFinding/btn_pf/gaoguang1").gameObject.SetActive(value: false);
					island.transform.Find("pathFinding/btn_pf/zdcost").gameObject.SetActive(value: false);
					island.transform.Find("pathFinding/btn_pf/name").gameObject.SetActive(value: false);
					island.transform.Find("pathFinding/btn_pf/Background").gameObject.SetActive(value: false);
					island.transform.Find("pathFinding/btn_pf/zhanling").gameObject.SetActive(value: true);
					s_backFromBattle = false;
				}
				else
				{
					island.transform.Find("pathFinding/btn_pf/zdcost").GetComponent<UILabel>().text = "LV." + s_RobGoldInfo.Targets[i].Lv;
					island.transform.Find("pathFinding/btn_pf/name").GetComponent<UILabel>().text = s_RobGoldInfo.Targets[i].Name;
					island.transform.Find("pathFinding/btn_pf/kuang/baoyu").GetComponent<UILabel>().text = s_RobGoldInfo.Targets[i].Coins.ToString();
					island.transform.Find("pathFinding/btn_pf/kuang/money").GetComponent<UILabel>().text = s_RobGoldInfo.Targets[i].Jade.ToString();
					UnityEngine.Debug.Log("s_RobGoldInfo.Targets[i].Leader: " + s_RobGoldInfo.Targets[i].Leader);
					if (s_RobGoldInfo.Targets[i].Leader < 80000)
					{
						NGuiHelper.ChangeIconByID(island.transform.Find("pathFinding/btn_pf/headIcon").GetComponent<UISprite>(), s_RobGoldInfo.Targets[i].Leader);
						NGuiHelper.SetSpriteMask2(island.transform.Find("pathFinding/btn_pf/headIcon").GetComponent<UISprite>(), "mask_MainUI");
					}
					tbl_ItemInfo awardItem = ItemWrapper.FindItemInfo(s_RobGoldInfo.Targets[i].Award[0]);
					NGuiHelper.ChangeIconByID(island.transform.Find("pathFinding/btn_pf/kuang/lingjian_icon").GetComponent<UISprite>(), awardItem.ID);
					island.transform.Find("pathFinding/btn_pf/kuang/lingjian").GetComponent<UILabel>().text = awardItem.Name;
					UIEventListener.Get(island.transform.Find("pathFinding/btn_pf").gameObject).onClick = ClickHeadIcon;
					UIEventListener.Get(island.transform.Find("pathFinding/btn_pf/kuang/zhenchabutton/zhuangbei").gameObject).onClick = SpyBtnClick;
					UIEventListener.Get(island.transform.Find("pathFinding/btn_pf/kuang/huanrenbutton/zhencha").gameObject).onClick = ChangeTargetBtnClick;
				}
				// The panel is registered under its button and named with the slot index that the
				// spy and refresh handlers parse.
				m_BtnIconDict[island.transform.Find("pathFinding/btn_pf").gameObject] = island.transform.Find("pathFinding/btn_pf/kuang").gameObject;
				m_BtnIconDict[island.transform.Find("pathFinding/btn_pf").gameObject].name = i.ToString();
				UICommon.SetGameObjToCurtain(m_BtnIconDict[island.transform.Find("pathFinding/btn_pf").gameObject]);
				m_BtnIconDict[island.transform.Find("pathFinding/btn_pf").gameObject].transform.parent = m_UiParent.transform.Find("uiHeadTip");
				m_EnemyIslandObjList.Add(island);
				screenPos = m_RobGoldMap.transform.Find("Main Camera").GetComponent<Camera>().WorldToScreenPoint(m_RobGoldMap.transform.Find("daoyu/Island_" + (i + 1)).position);
				island.transform.Find("pathFinding/btn_pf").position = UIManager.GetUICamera().ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
				island.transform.Find("pathFinding/btn_pf").localPosition += new Vector3(0f, 70f, 0f);
				m_RobGoldMap.transform.Find("daoyu/Island_" + (i + 1)).gameObject.SetActive(value: true);
				island.SetActive(value: true);
			}
		}
		int count = s_RobGoldInfo.Targets.Count;
		// The total is the number of targets, so the locked slot is not counted.
		m_LabOccupationNum.text = occupationNum + "/" + count;
	}

	/// <summary>
	/// Builds the whole screen in order: bottle widgets, the island template, the 3D map, the
	/// island clones, the own panel, map dragging, the clouds and camera references, and the win
	/// effect. It then plays the daily bottle reveal and any island-unlock notice. callback runs
	/// only after all of that, and the coroutine then waits for the loading screen to go away.
	/// </summary>
	private IEnumerator initData(LoadAssetBundle_Callback callback)
	{
		// Bottles whose info is missing are skipped and do not advance index, so the row has no
		// gaps. For example, with three bottles where the second is unknown, the others fill row
		// slots 0 and 1.
		if (PlayerData.DriftBottle.Count > 0)
		{
			List<int> deleteList = new List<int>();
			int index = 0;
			foreach (KeyValuePair<int, NTM_DriftBottle> item in PlayerData.DriftBottle)
			{
				tbl_DriftBottleInfo bottleInfo = GameData.GetDriftBottleInfo(item.Value.id);
				m_DriftBottleObj.transform.Find("item").gameObject.SetActive(value: false);
				if (bottleInfo != null)
				{
					Vector3 pos = m_DriftBottleObj.transform.Find("pos").localPosition;
					GameObject bottleObj = UnityEngine.Object.Instantiate(m_DriftBottleObj.transform.Find("item").gameObject);
					// The clone is named with the bottle's own index. The click handler below
					// parses that name to tell the confirm dialog which bottle was chosen.
					bottleObj.name = item.Value.index.ToString();
					bottleObj.transform.parent = m_DriftBottleObj.transform;
					bottleObj.transform.localScale = new Vector3(1f, 1f, 1f);
					bottleObj.transform.localPosition = (float)index * (pos - m_DriftBottleObj.transform.Find("item").localPosition) + m_DriftBottleObj.transform.Find("item").localPosition;
					bottleObj.SetActive(value: true);
					bottleObj.transform.Find("guangxiao").gameObject.SetActive(value: false);
					NGuiHelper.ChangeBodyByLookID(bottleObj.transform.Find("piaoliu_zhong").GetComponent<UISprite>(), bottleInfo.LookID);
					m_DriftBottle.Add(bottleObj);
					index++;
				}
			}
		}
		UnityEngine.Debug.Log("line: 652");
		m_DriftBottleObj.transform.Find("findNewBottle").gameObject.SetActive(value: false);
		// The bar stays hidden until the bottle step near the end of this method.
		m_DriftBottleObj.SetActive(value: false);
		UICommon.SetGameObjToCurtain(m_DriftBottleObj);
		int vipTimes = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.RefreshNum);
		m_LblRefreshTime.text = (vipTimes - s_RobGoldInfo.PlunderTimes + PlayerData.GetVipCountByKey((int)VipConfigType.BuyRobTargetRefresh) * 10).ToString() + "/" + vipTimes;
		refreshHonorInfo();
		// The template's labels are left-aligned and its panel and occupied marker hidden before
		// any clone is made, so every clone starts that way.
		m_MyIslandObj.transform.Find("pathFinding/zdcost").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
		m_MyIslandObj.transform.Find("pathFinding/zdcost").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
		m_MyIslandObj.transform.Find("pathFinding/zdcost").GetComponent<UILabel>().text = HeroWrapper.GetRobGoldDefTeamCombatPower().ToString();
		m_MyIslandObj.transform.Find("pathFinding/name").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGold", "MyIsland");
		m_MyIslandObj.transform.Find("kuang").gameObject.SetActive(value: false);
		m_MyIslandObj.transform.Find("zhanling").gameObject.SetActive(value: false);
		UnityEngine.Debug.Log("line: 669");
		GameObject costObj = m_MyIslandObj.transform.Find("pathFinding/zdcost").gameObject;
		GameObject occupiedObj = m_MyIslandObj.transform.Find("zhanling").gameObject;
		GameObject nameObj = m_MyIslandObj.transform.Find("pathFinding/name").gameObject;
		GameObject boxObj = m_MyIslandObj.transform.Find("kuang").gameObject;
		GameObject buttonObj = m_MyIslandObj.transform.Find("pathFinding/btn_pf").gameObject;
		GameObject highlightObj = m_MyIslandObj.transform.Find("pathFinding/gaoguang1").gameObject;
		GameObject headIconObj = m_MyIslandObj.transform.Find("pathFinding/headIcon").gameObject;
		GameObject bottleIconObj = m_MyIslandObj.transform.Find("piaoliuping").gameObject;
		// These parts are moved under btn_pf so that clones have them all at
		// "pathFinding/btn_pf/...", the paths used below and in resetRobTarget, and so they move
		// with the button.
		costObj.transform.parent = buttonObj.transform;
		occupiedObj.transform.parent = buttonObj.transform;
		nameObj.transform.parent = buttonObj.transform;
		boxObj.transform.parent = buttonObj.transform;
		highlightObj.transform.parent = buttonObj.transform;
		headIconObj.transform.parent = buttonObj.transform;
		bottleIconObj.transform.parent = buttonObj.transform;
		m_MyIslandObj.SetActive(value: true);
		m_MyIslandObj.SetActive(value: false);
		UnityEngine.Debug.Log("line: 690");
		NGuiHelper.ChangeIconByID(m_MyIslandObj.transform.Find("pathFinding/btn_pf/headIcon").GetComponent<UISprite>(), HeroWrapper.GetHeroByIndex(HeroWrapper.GetTeamLeader()).id);
		NGuiHelper.SetSpriteMask2(m_MyIslandObj.transform.Find("pathFinding/btn_pf/headIcon").GetComponent<UISprite>(), "mask_MainUI");
		List<string> resName = new List<string>();
		resName.Add("Prefabs/Cutscenes/RobGold/RobGold");
		// Waits for the map bundle before instantiating it.
		yield return UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(resName, delegate
		{
		}));
		LightMapMgr.SetLightMap("LightMap/RobGold/LightmapFar-0");
		// The map is named "RobGold" and parented here, which is what makes
		// transform.Find("RobGold/Main Camera") work elsewhere.
		m_RobGoldMap = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/RobGold/RobGold", null, false, false, true, false);
		m_RobGoldMap.name = "RobGold";
		m_RobGoldMap.transform.parent = transform;
		Vector3 screenPos = m_RobGoldMap.transform.Find("Main Camera").GetComponent<Camera>().WorldToScreenPoint(m_RobGoldMap.transform.Find("daoyu/Island_0").position);
		m_MyIslandObj.transform.Find("pathFinding/btn_pf").position = UIManager.GetUICamera().ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
		m_MyIslandObj.transform.Find("pathFinding/btn_pf").localPosition += new Vector3(0f, 70f, 0f);
		NGuiHelper.NGuiRebindFont(m_MyIslandObj.transform.Find("pathFinding/btn_pf/kuang/money"), "Fonts/FZHTJW");
		NGuiHelper.NGuiRebindFont(m_MyIslandObj.transform.Find("pathFinding/btn_pf/kuang/baoyu"), "Fonts/FZHTJW");
		NGuiHelper.NGuiRebindFont(m_MyIslandObj.transform.Find("pathFinding/btn_pf/kuang/lingjian"), "Fonts/FZHTJW");
		m_RobGoldMap.transform.Find("daoyu/Island_0").gameObject.SetActive(value: true);
		UnityEngine.Debug.Log("line: 714");
		// All ten enemy islands start hidden. Only slots that get a widget below are turned on.
		for (int i = 0; i < 10; i++)
		{
			m_RobGoldMap.transform.Find("daoyu/Island_" + (i + 1)).gameObject.SetActive(value: false);
		}
		int OccupationNum = 0;
		// Targets.Count + 1 slots, the last being the locked island, and indices above 9 are
		// skipped. With 6 targets that is slots 0 to 6 with slot 6 locked. With 10 targets it is
		// slots 0 to 9 and no locked island.
		for (int j = 0; j < s_RobGoldInfo.Targets.Count + 1; j++)
		{
			if (j > 9)
			{
				continue;
			}
			GameObject island = UnityEngine.Object.Instantiate(m_MyIslandObj);
			island.name = j.ToString();
			island.transform.parent = base.transform;
			island.transform.localScale = new Vector3(1f, 1f, 1f);
			island.transform.Find("pathFinding/btn_pf/zdcost").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
			island.transform.Find("pathFinding/btn_pf/zdcost").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
			island.transform.Find("pathFinding/btn_pf/kuang/baoyu").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
			island.transform.Find("pathFinding/btn_pf/kuang/baoyu").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
			island.transform.Find("pathFinding/btn_pf/kuang/money").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
			island.transform.Find("pathFinding/btn_pf/kuang/money").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
			island.transform.Find("pathFinding/btn_pf/kuang/lingjian").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
			island.transform.Find("pathFinding/btn_pf/kuang/lingjian").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
			island.transform.Find("pathFinding/btn_pf/piaoliuping").gameObject.SetActive(value: false);
			if (PlayerData.DriftBottle.ContainsKey(j))
			{
				tbl_DriftBottleInfo driftBottleInfo = GameData.GetDriftBottleInfo(PlayerData.DriftBottle[j].id);
				if (driftBottleInfo != null)
				{
					NGuiHelper.ChangeIconByLookID(island.transform.Find("pathFinding/btn_pf/piaoliuping").GetComponent<UISprite>(), driftBottleInfo.LookID);
					island.transform.Find("pathFinding/btn_pf/piaoliuping").gameObject.SetActive(value: true);
				}
			}
			// Empty or locked slot: target details are hidden and the occupied marker is shown.
			if (j == s_RobGoldInfo.Targets.Count || s_RobGoldInfo.Targets[j] == null)
			{
				island.transform.Find("pathFinding/btn_pf/headIcon").gameObject.SetActive(value: false);
				island.transform.Find("pathFinding/btn_pf/gaoguang1").gameObject.SetActive(value: false);
				island.transform.Find("pathFinding/btn_pf/zdcost").gameObject.SetActive(value: false);
				island.transform.Find("pathFinding/btn_pf/name").gameObject.SetActive(value: false);
				island.transform.Find("pathFinding/btn_pf/Background").gameObject.SetActive(value: false);
				island.transform.Find("pathFinding/btn_pf/zhanling").gameObject.SetActive(value: true);
				if (j != s_RobGoldInfo.Targets.Count)
				{
					OccupationNum++;
				}
				else
				{
					island.transform.Find("pathFinding/btn_pf/zhanling").gameObject.SetActive(value: false);
					island.transform.Find("pathFinding/btn_pf/Background").gameObject.SetActive(value: true);
					island.transform.Find("pathFinding/btn_pf/gaoguang1").gameObject.SetActive(value: true);
					GameObject UnLockisland = island.transform.Find("pathFinding/findNewBottle1").gameObject;
					UnLockisland.transform.parent = island.transform.Find("pathFinding/btn_pf");
					UnLockisland.transform.localPosition = new Vector3(0f, -60f, 0f);
					UnLockisland.transform.localScale = new Vector3(1f, 1f, 1f);
					tbl_RobGoldConfigure robGoldConfigure = GameData.GetRobGoldConfigure();
					int NeedExploit = robGoldConfigure.Island_Open[j - 5] - 1000;
					UnLockisland.transform.Find("content1_lbl").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_RobGold", "FeatsUnlock"), NeedExploit);
					UIEventListener.Get(island.transform.Find("pathFinding/btn_pf").gameObject).onClick = delegate
					{
						UI_Tips.MessageHint(base.gameObject, string.Format(GameData.GetLocalText("UI_RobGold", "NeedFeatsNum"), NeedExploit));
					};
				}
				s_backFromBattle = false;
			}
			else
			{
				island.transform.Find("pathFinding/btn_pf/zdcost").GetComponent<UILabel>().text = "LV." + s_RobGoldInfo.Targets[j].Lv;
				island.transform.Find("pathFinding/btn_pf/name").GetComponent<UILabel>().text = s_RobGoldInfo.Targets[j].Name;
				island.transform.Find("pathFinding/btn_pf/kuang/baoyu").GetComponent<UILabel>().text = s_RobGoldInfo.Targets[j].Coins.ToString();
				island.transform.Find("pathFinding/btn_pf/kuang/money").GetComponent<UILabel>().text = s_RobGoldInfo.Targets[j].Jade.ToString();
				UnityEngine.Debug.Log("s_RobGoldInfo.Targets[i].Leader: " + s_RobGoldInfo.Targets[j].Leader);
				if (s_RobGoldInfo.Targets[j].Leader < 80000)
				{
					NGuiHelper.ChangeIconByID(island.transform.Find("pathFinding/btn_pf/headIcon").GetComponent<UISprite>(), s_RobGoldInfo.Targets[j].Leader);
					NGuiHelper.SetSpriteMask2(island.transform.Find("pathFinding/btn_pf/headIcon").GetComponent<UISprite>(), "mask_MainUI");
				}
				tbl_ItemInfo awardItem = ItemWrapper.FindItemInfo(s_RobGoldInfo.Targets[j].Award[0]);
				NGuiHelper.ChangeIconByID(island.transform.Find("pathFinding/btn_pf/kuang/lingjian_icon").GetComponent<UISprite>(), awardItem.ID);
				island.transform.Find("pathFinding/btn_pf/kuang/lingjian").GetComponent<UILabel>().text = awardItem.Name;
				// A live target: the island button toggles its panel, whose spy and change buttons
				// carry their own handlers.
				UIEventListener.Get(island.transform.Find("pathFinding/btn_pf").gameObject).onClick = ClickHeadIcon;
				UIEventListener.Get(island.transform.Find("pathFinding/btn_pf/kuang/zhenchabutton/zhuangbei").gameObject).onClick = SpyBtnClick;
				UIEventListener.Get(island.transform.Find("pathFinding/btn_pf/kuang/huanrenbutton/zhencha").gameObject).onClick = ChangeTargetBtnClick;
			}
			NGuiHelper.NGuiRebindFont(island.transform.Find("pathFinding/btn_pf/kuang/huanrenbutton/husnren_wenzi"), "Fonts/FZYHJT");
			NGuiHelper.NGuiRebindFont(island.transform.Find("pathFinding/btn_pf/kuang/zhenchabutton/zhencha_wenzi"), "Fonts/FZYHJT");
			m_BtnIconDict[island.transform.Find("pathFinding/btn_pf").gameObject] = island.transform.Find("pathFinding/btn_pf/kuang").gameObject;
			m_BtnIconDict[island.transform.Find("pathFinding/btn_pf").gameObject].name = j.ToString();
			UICommon.SetGameObjToCurtain(m_BtnIconDict[island.transform.Find("pathFinding/btn_pf").gameObject]);
			m_BtnIconDict[island.transform.Find("pathFinding/btn_pf").gameObject].transform.parent = m_UiParent.transform.Find("uiHeadTip");
			m_EnemyIslandObjList.Add(island);
			screenPos = m_RobGoldMap.transform.Find("Main Camera").GetComponent<Camera>().WorldToScreenPoint(m_RobGoldMap.transform.Find("daoyu/Island_" + (j + 1)).position);
			island.transform.Find("pathFinding/btn_pf").position = UIManager.GetUICamera().ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
			island.transform.Find("pathFinding/btn_pf").localPosition += new Vector3(0f, 70f, 0f);
			m_RobGoldMap.transform.Find("daoyu/Island_" + (j + 1)).gameObject.SetActive(value: true);
			island.SetActive(value: true);
		}
		// The template is hidden again. The clones stay active.
		m_MyIslandObj.SetActive(value: false);
		int count = s_RobGoldInfo.Targets.Count;
		m_LabOccupationNum.text = OccupationNum + "/" + count;
		// Temporary "/10" denominator. The next Update replaces it with the tier's value.
		m_LabMedicalkit.text = UI_RobGoldFormationAttack.GetFreeTreatHeroCount() + "/10";
		UnityEngine.Debug.Log("line: 794");
		// From here on, m_MyIslandObj is the player's own island panel, not the template.
		m_MyIslandObj = transform.Find("shuxing2").gameObject;
		m_MyIslandObj.transform.Find("pathFinding1/zdcost1").GetComponent<UILabel>().text = "LV." + HeroWrapper.GetHeroByIndex(1).level;
		m_MyIslandObj.transform.Find("pathFinding1/name1").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGold", "MyIsland");
		NGuiHelper.ChangeIconByID(m_MyIslandObj.transform.Find("pathFinding1/headIcon").GetComponent<UISprite>(), PlayerData.Icon);
		NGuiHelper.SetSpriteMask2(m_MyIslandObj.transform.Find("pathFinding1/headIcon").GetComponent<UISprite>(), "mask_MainUI");
		m_MyIslandObj.transform.Find("money/lbl").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
		m_MyIslandObj.transform.Find("money/lbl").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
		m_MyIslandObj.transform.Find("money/lbl").GetComponent<UILabel>().text = PlayerData.Coin.ToString();
		m_MyIslandObj.transform.Find("baoyu/lbl").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
		m_MyIslandObj.transform.Find("baoyu/lbl").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
		m_MyIslandObj.transform.Find("baoyu/lbl").GetComponent<UILabel>().text = PlayerData.Coin.ToString();
		int width = m_MyIslandObj.transform.Find("money/bar3_pp").GetComponent<UISprite>().width;
		int curWidth = width;
		UISprite moneyBar = m_MyIslandObj.transform.Find("money/bar3_pp").GetComponent<UISprite>();
		moneyBar.pivot = UIWidget.Pivot.Left;
		moneyBar.width = ((curWidth > width) ? width : curWidth);
		width = m_MyIslandObj.transform.Find("baoyu/bar2_pp").GetComponent<UISprite>().width;
		curWidth = width;
		UISprite jadeBar = m_MyIslandObj.transform.Find("baoyu/bar2_pp").GetComponent<UISprite>();
		jadeBar.pivot = UIWidget.Pivot.Left;
		jadeBar.width = ((curWidth > width) ? width : curWidth);
		UILabel label = m_MyIslandObj.transform.Find("money/lbl").GetComponent<UILabel>();
		// The labels show current balances minus the raid loot, so PlayWInEffect can count up from
		// there.
		label.text = (PlayerData.Coin - s_RobCoin).ToString();
		label = m_MyIslandObj.transform.Find("baoyu/lbl").GetComponent<UILabel>();
		label.text = (PlayerData.Jade - s_RobJade).ToString();
		UIEventListener.Get(m_MyIslandObj.transform.Find("pathFinding1/btn3_pf").gameObject).onClick = CastleBtnClick;
		UnityEngine.Debug.Log("line: 827");
		showUI(isShow: true);
		m_IsPlay = true;
		// A transparent background catches taps and drags on the map. A tap closes every info
		// panel.
		GameObject uiBg = UIManager.CreateUIBgWithoutBlackPanel(-1, base.gameObject, 0.001f);
		UIEventListener.Get(uiBg).onClick = delegate
		{
			for (int k = 0; k < m_EnemyIslandObjList.Count; k++)
			{
				CloseTargetInfoPanel(m_EnemyIslandObjList[k].transform.Find("pathFinding/btn_pf").gameObject);
			}
		};
		NGuiHelper.SetDragItem(uiBg, delegate
		{
			for (int k = 0; k < m_EnemyIslandObjList.Count; k++)
			{
				CloseTargetInfoPanel(m_EnemyIslandObjList[k].transform.Find("pathFinding/btn_pf").gameObject);
			}
			// Drag start closes the panels and records the camera position that every drag frame
			// starts from.
			m_CamInitPos = m_RobGoldMap.transform.Find("Main Camera").position;
		}, delegate(GameObject dragObj)
		{
			// Single-finger drags pan the map. The drag offset is divided by 20, with x mapped to
			// -x and y to -z, and the camera is clamped to x in [-50, 50] and z in [-90, 0]. For
			// example, a drag 200 px right and 100 px up moves the camera 10 along -x and 5 along
			// -z.
			if (Input.touchCount <= 1)
			{
				Vector3 startPos = dragObj.GetComponent<UIDragDropItem2>().GetStartPos();
				m_RobGoldMap.transform.Find("Main Camera").position = m_CamInitPos;
				Vector3 offset = dragObj.transform.localPosition - startPos;
				m_RobGoldMap.transform.Find("Main Camera").localPosition += new Vector3(-offset.x / 20f, 0f, (0f - offset.y) / 20f);
				if (m_RobGoldMap.transform.Find("Main Camera").localPosition.x < -50f)
				{
					m_RobGoldMap.transform.Find("Main Camera").localPosition = new Vector3(-50f, m_RobGoldMap.transform.Find("Main Camera").localPosition.y, m_RobGoldMap.transform.Find("Main Camera").localPosition.z);
				}
				if (m_RobGoldMap.transform.Find("Main Camera").localPosition.x > 50f)
				{
					m_RobGoldMap.transform.Find("Main Camera").localPosition = new Vector3(50f, m_RobGoldMap.transform.Find("Main Camera").localPosition.y, m_RobGoldMap.transform.Find("Main Camera").localPosition.z);
				}
				if (m_RobGoldMap.transform.Find("Main Camera").localPosition.z < -90f)
				{
					m_RobGoldMap.transform.Find("Main Camera").localPosition = new Vector3(m_RobGoldMap.transform.Find("Main Camera").localPosition.x, m_RobGoldMap.transform.Find("Main Camera").localPosition.y, -90f);
				}
				if (m_RobGoldMap.transform.Find("Main Camera").localPosition.z > 0f)
				{
					m_RobGoldMap.transform.Find("Main Camera").localPosition = new Vector3(m_RobGoldMap.transform.Find("Main Camera").localPosition.x, m_RobGoldMap.transform.Find("Main Camera").localPosition.y, 0f);
				}
			}
		});
		// The curtain is looked up again and named so that OpenCloud and later screens find the
		// same object.
		if (GameObject.Find("UI Curtain") == null)
		{
			m_Curtain = UnityEngine.Object.Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain"));
		}
		else
		{
			m_Curtain = GameObject.Find("UI Curtain");
		}
		m_Curtain.name = "UI Curtain";
		UnityEngine.Debug.Log("line: 875");
		OpenCloud();
		// The references are taken before s_CamOldPos is restored, so zoom limits are measured
		// from the map's default camera.
		m_CameraPos = new Vector3(transform.Find("RobGold/Main Camera").localPosition.x, transform.Find("RobGold/Main Camera").localPosition.y, transform.Find("RobGold/Main Camera").localPosition.z);
		m_CameraEulerAngles = new Vector3(transform.Find("RobGold/Main Camera").localEulerAngles.x, transform.Find("RobGold/Main Camera").localEulerAngles.y, transform.Find("RobGold/Main Camera").localEulerAngles.z);
		transform.Find("RobGold/Directional light").GetComponent<Light>().cullingMask = 1;
		// Returns the camera to where it was before leaving for a battle or the defence line-up.
		if (s_CamOldPos.x != -1f)
		{
			transform.Find("RobGold/Main Camera").localPosition = new Vector3(s_CamOldPos.x, s_CamOldPos.y, s_CamOldPos.z);
		}
		// The fireworks list has to be filled before CheckIsWin, which may start the win effect
		// right away.
		m_FireworksEffect = new List<GameObject>();
		m_FireworksEffect.Add(m_RobGoldMap.transform.Find("texiao1").gameObject);
		m_FireworksEffect.Add(m_RobGoldMap.transform.Find("texiao2").gameObject);
		m_FireworksEffect.Add(m_RobGoldMap.transform.Find("texiao3").gameObject);
		m_FireworksEffect.Add(m_RobGoldMap.transform.Find("texiao4").gameObject);
		m_FireworksEffect.Add(m_RobGoldMap.transform.Find("texiao5").gameObject);
		CheckIsWin();
		NGuiHelper.NGuiRebindFont(base.transform, "Fonts/FZYHJT");
		UnityEngine.Debug.Log("line: 895");
		if (m_DriftBottle.Count > 0)
		{
			// Day-name key for the once-per-day reveal.
			string dayKey = GlobalTools.GetNowDayOfWeek().ToString();
			// The new-bottle animation also needs flags RobGoldCourse1, RobGoldCourse2 and RobGoldCourse3. Without them the bottles
			// are just shown in place with no animation.
			if (GameSetting.GetValue("DriftBottle", dayKey) != "1" && PlayerData.GetFlagValue((int)GameFlags.RobGoldCourse1) && PlayerData.GetFlagValue((int)GameFlags.RobGoldCourse2) && PlayerData.GetFlagValue((int)GameFlags.RobGoldCourse3))
			{
				// All seven day keys are cleared and today's is set. For example, after a reveal
				// on a Monday with no visit until the next Monday, Monday is still "1" and no
				// reveal plays. A visit on any other day clears it again.
				GameSetting.SetValue("DriftBottle", "Sunday", "0", saveFlag: true);
				GameSetting.SetValue("DriftBottle", "Monday", "0", saveFlag: true);
				GameSetting.SetValue("DriftBottle", "Tuesday", "0", saveFlag: true);
				GameSetting.SetValue("DriftBottle", "Wednesday", "0", saveFlag: true);
				GameSetting.SetValue("DriftBottle", "Thursday", "0", saveFlag: true);
				GameSetting.SetValue("DriftBottle", "Friday", "0", saveFlag: true);
				GameSetting.SetValue("DriftBottle", "Saturday", "0", saveFlag: true);
				GameSetting.SetValue("DriftBottle", dayKey, "1", saveFlag: true);
				yield return StartCoroutine(PlayNewDriftBottle());
			}
			else
			{
				m_DriftBottleObj.SetActive(value: true);
			}
			// Each bottle gets a collider sized to its sprite. Tapping it opens the confirm dialog
			// with the bottle index parsed from the clone's name.
			for (int l = 0; l < m_DriftBottle.Count; l++)
			{
				BoxCollider boxCollider = m_DriftBottle[l].transform.Find("piaoliu_zhong").gameObject.AddComponent<BoxCollider>();
				boxCollider.size = new Vector3(m_DriftBottle[l].transform.Find("piaoliu_zhong").GetComponent<UISprite>().width, m_DriftBottle[l].transform.Find("piaoliu_zhong").GetComponent<UISprite>().height, 1f);
				UIEventListener.Get(m_DriftBottle[l].transform.Find("piaoliu_zhong").gameObject).onClick = delegate(GameObject obj)
				{
					UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_DriftBottleConfirm.GetResName(), delegate
					{
						UI_DriftBottleConfirm driftBottleConfirm = UIManager.GetDriftBottleConfirm();
						driftBottleConfirm.InitData(int.Parse(obj.transform.parent.name), this);
						NGuiHelper.NGuiPopup(driftBottleConfirm.gameObject);
					}));
				};
			}
		}
		// At tier 10 or above, once RobGoldCourse2 is set, a single "all unlocked" notice replaces the
		// per-island ones. RobGoldIslandAll keeps it to one showing.
		if (PlayerData.VipLevel >= 10 && PlayerData.GetFlagValue((int)GameFlags.RobGoldCourse2))
		{
			// The flag is set before the dialog is closed, so the notice will not show again even
			// if the dialog is dismissed early.
			if (!PlayerData.GetFlagValue((int)GameFlags.RobGoldIslandAll))
			{
				showUI(isShow: false);
				base.StartCoroutine(UICommon.LoadUIRes(UI_RentHeroPassChallenge.GetResName(), delegate
				{
					UI_RentHeroPassChallenge rentHeroPassChallenge = UIManager.GetRentHeroPassChallenge();
					rentHeroPassChallenge.OtherInit(GameData.GetLocalText("UI_RobGold", "AllUnlock"), GameData.GetLocalText("UI_RobGold", "AllUnlockContent"), delegate
					{
						UnityEngine.Debug.Log("aaaaaa");
						showUI(isShow: true);
					}, null, null);
				}));
				// Flags are set locally at once and sent to the server in the background.
				SetFlag((int)GameFlags.RobGoldIslandAll);
			}
		}
		else if (PlayerData.VipLevel >= 5)
		{
			// Tiers 5 to 9 check islands from 5 downwards while the index is above VipLevel - 5.
			// For example, tier 7 checks islands 5, 4 and 3. Only the highest island that is
			// reached and not yet flagged shows a notice, then the loop stops.
			tbl_RobGoldConfigure robGoldConfigure2 = GameData.GetRobGoldConfigure();
			for (int islandIndex = 5; islandIndex > PlayerData.VipLevel - 5; islandIndex--)
			{
				// Maps island numbers 1 to 5 to their flags. The initial value only stands until
				// the switch sets the real one.
				GameFlags flagtype = GameFlags.RobGoldIsland1;
				switch (islandIndex)
				{
				case 1:
					flagtype = GameFlags.RobGoldIsland1;
					break;
				case 2:
					flagtype = GameFlags.RobGoldIsland2;
					break;
				case 3:
					flagtype = GameFlags.RobGoldIsland3;
					break;
				case 4:
					flagtype = GameFlags.RobGoldIsland4;
					break;
				case 5:
					flagtype = GameFlags.RobGoldIsland5;
					break;
				}
				// Adding back 1000 undoes the offset Init subtracts, so Exploit is compared on the
				// server's scale.
				if (s_RobGoldInfo.Exploit + 1000 >= robGoldConfigure2.Island_Open[islandIndex - 1] && !PlayerData.GetFlagValue((int)flagtype))
				{
					showUI(isShow: false);
					base.StartCoroutine(UICommon.LoadUIRes(UI_RentHeroPassChallenge.GetResName(), delegate
					{
						UI_RentHeroPassChallenge rentHeroPassChallenge2 = UIManager.GetRentHeroPassChallenge();
						string str = string.Format(GameData.GetLocalText("UI_RobGold", "MoreIsland"), s_RobGoldInfo.Exploit);
						string str2 = string.Format(GameData.GetLocalText("UI_RobGold", "MoreIsland1"), (s_RobGoldInfo.Targets.Count - 1).ToString(), s_RobGoldInfo.Targets.Count.ToString());
						rentHeroPassChallenge2.OtherInit(GameData.GetLocalText("UI_RobGold", "UnlockNewIsland"), str, delegate
						{
							UnityEngine.Debug.Log("aaaaaa");
							showUI(isShow: true);
							// Closing the notice shows the HUD again and flies the camera to the
							// last target slot, where it opens that island's panel.
							MoveCamToTarget(s_RobGoldInfo.Targets.Count - 1);
						}, GameData.GetLocalText("UI_RobGold", "GoCheck"), str2);
					}));
					SetFlag((int)flagtype);
					break;
				}
			}
		}
		else
		{
			// Below tier 5, all five islands are checked, from 5 down to 1, with the same
			// stop-at-first rule.
			tbl_RobGoldConfigure robGoldConfigure3 = GameData.GetRobGoldConfigure();
			for (int islandIndex2 = 5; islandIndex2 > 0; islandIndex2--)
			{
				GameFlags flagtype = GameFlags.RobGoldIsland1;
				switch (islandIndex2)
				{
				case 1:
					flagtype = GameFlags.RobGoldIsland1;
					break;
				case 2:
					flagtype = GameFlags.RobGoldIsland2;
					break;
				case 3:
					flagtype = GameFlags.RobGoldIsland3;
					break;
				case 4:
					flagtype = GameFlags.RobGoldIsland4;
					break;
				case 5:
					flagtype = GameFlags.RobGoldIsland5;
					break;
				}
				if (s_RobGoldInfo.Exploit + 1000 >= robGoldConfigure3.Island_Open[islandIndex2 - 1] && !PlayerData.GetFlagValue((int)flagtype))
				{
					showUI(isShow: false);
					base.StartCoroutine(UICommon.LoadUIRes(UI_RentHeroPassChallenge.GetResName(), delegate
					{
						UI_RentHeroPassChallenge rentHeroPassChallenge = UIManager.GetRentHeroPassChallenge();
						string str = string.Format(GameData.GetLocalText("UI_RobGold", "MoreIsland"), s_RobGoldInfo.Exploit);
						string str2 = string.Format(GameData.GetLocalText("UI_RobGold", "MoreIsland1"), (s_RobGoldInfo.Targets.Count - 1).ToString(), s_RobGoldInfo.Targets.Count.ToString());
						rentHeroPassChallenge.OtherInit(GameData.GetLocalText("UI_RobGold", "UnlockNewIsland"), str, delegate
						{
							UnityEngine.Debug.Log("aaaaaa");
							showUI(isShow: true);
							MoveCamToTarget(s_RobGoldInfo.Targets.Count - 1);
						}, GameData.GetLocalText("UI_RobGold", "GoCheck"), str2);
					}));
					SetFlag((int)flagtype);
					break;
				}
			}
		}
		// Reports that loading has finished only after the map, islands and notices are in place.
		callback();
		yield return UIManager.GetCoroutineHost().StartCoroutine(UIManager.WaitDestroyLoading());
	}

	/// <summary>
	/// Writes the current refresh count into the clicked island's panel and hides every other
	/// panel. The clicked panel toggles: if open it is closed, otherwise refreshHeadTips places and
	/// shows it.
	/// </summary>
	private void ClickHeadIcon(GameObject _obj)
	{
		int vipTimes = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.RefreshNum);
		// The count is tier allowance minus refreshes used, plus 10 per purchase, the same formula
		// as the refresh labels.
		m_BtnIconDict[_obj].transform.Find("huanrenbutton/cost1").GetComponent<UILabel>().text = (vipTimes - s_RobGoldInfo.PlunderTimes + PlayerData.GetVipCountByKey((int)VipConfigType.BuyRobTargetRefresh) * 10).ToString() + "/" + vipTimes;
		foreach (KeyValuePair<GameObject, GameObject> item in m_BtnIconDict)
		{
			if (!(_obj == item.Key))
			{
				item.Value.SetActive(value: false);
			}
			else if (item.Value.activeInHierarchy)
			{
				CloseTargetInfoPanel(item.Key);
			}
			else
			{
				refreshHeadTips(item.Key);
			}
		}
	}

	/// <summary>
	/// Places the panel to the right of its button, half the panel's width plus 50 away, with its
	/// arrow at -139 pointing back. CheckIsFullInScreen then adjusts it. The first callback starts
	/// again from the button and shifts by size + 50 when size is positive, or by size - 80 with
	/// the arrow flipped to 152 otherwise. The second callback shifts it vertically by two-fifths
	/// of its size.
	/// </summary>
	private void refreshHeadTips(GameObject _obj)
	{
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(m_BtnIconDict[_obj].transform, true);
		m_BtnIconDict[_obj].transform.position = _obj.transform.position;
		m_BtnIconDict[_obj].transform.localPosition += new Vector3(bounds.size.x / 2f + 50f, 0f, 0f);
		m_BtnIconDict[_obj].transform.Find("jiantou").localScale = new Vector3(1f, 1f, 1f);
		m_BtnIconDict[_obj].transform.Find("jiantou").localPosition = new Vector3(-139f, m_BtnIconDict[_obj].transform.Find("jiantou").localPosition.y, 0f);
		UICommon.CheckIsFullInScreen(m_BtnIconDict[_obj].transform, delegate(float size)
		{
			m_BtnIconDict[_obj].transform.position = _obj.transform.position;
			if (size > 0f)
			{
				size += 50f;
				m_BtnIconDict[_obj].transform.localPosition += new Vector3(size, 0f, 0f);
				m_BtnIconDict[_obj].transform.Find("jiantou").localScale = new Vector3(1f, 1f, 1f);
				m_BtnIconDict[_obj].transform.Find("jiantou").localPosition = new Vector3(-139f, m_BtnIconDict[_obj].transform.Find("jiantou").localPosition.y, 0f);
			}
			else
			{
				// For example, size -100 moves the panel 180 units left of the button, and the
				// arrow is flipped to point right.
				size -= 80f;
				m_BtnIconDict[_obj].transform.localPosition += new Vector3(size, 0f, 0f);
				m_BtnIconDict[_obj].transform.Find("jiantou").localScale = new Vector3(-1f, 1f, 1f);
				m_BtnIconDict[_obj].transform.Find("jiantou").localPosition = new Vector3(152f, m_BtnIconDict[_obj].transform.Find("jiantou").localPosition.y, 0f);
			}
		}, delegate(float size)
		{
			m_BtnIconDict[_obj].transform.localPosition += new Vector3(0f, size / 5f * 2f, 0f);
		});
		m_BtnIconDict[_obj].SetActive(value: true);
	}

	/// <summary>
	/// Sets a game flag locally first, so checks in this session see it at once, and then tells the
	/// server. The reply is only logged.
	/// </summary>
	private void SetFlag(int index)
	{
		PlayerData.SetFlagValue(index, flag: true);
		HttpCmd cmd = HttpCmd.CmdSetFlag(index);
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			UnityEngine.Debug.Log("SetFlag: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_Common result = GameJson.ToObject<PELVATIA_Common>(strJson);
				if (result.rt == (int)HttpResult.Success)
				{
				}
			}
		}));
	}

	/// <summary>
	/// Puts a panel back at uiHeadTip's origin, restores its arrow to the left-pointing layout and
	/// hides it. Calling it on an already closed panel has no further effect.
	/// </summary>
	private void CloseTargetInfoPanel(GameObject _obj)
	{
		m_BtnIconDict[_obj].transform.localPosition = new Vector3(0f, 0f, 0f);
		m_BtnIconDict[_obj].transform.Find("jiantou").localScale = new Vector3(1f, m_BtnIconDict[_obj].transform.Find("jiantou").localScale.y, m_BtnIconDict[_obj].transform.Find("jiantou").localScale.z);
		m_BtnIconDict[_obj].transform.Find("jiantou").localPosition = new Vector3(-139f, m_BtnIconDict[_obj].transform.Find("jiantou").localPosition.y, 0f);
		m_BtnIconDict[_obj].SetActive(value: false);
	}

	/// <summary>
	/// The target index comes from the panel's name (button, then button group, then panel). The
	/// reply's team list has its first three entries swapped with the next three, the camera is
	/// saved, and the attack line-up is opened for that target.
	/// </summary>
	private void SpyBtnClick(GameObject obj)
	{
		int index = int.Parse(obj.transform.parent.parent.name);
		HttpCmd cmd = HttpCmd.CmdGetplundertargetinfo(index);
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			UnityEngine.Debug.Log("CmdGetplundertargetinfo: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_GetRobGoldTargetInfo s_Target_ = GameJson.ToObject<PELVATIA_GetRobGoldTargetInfo>(strJson);
				if (s_Target_.rt == (int)HttpResult.Success)
				{
					// Swaps entries 0↔3, 1↔4 and 2↔5, so TeamList must have at least six entries.
					PELVATIA_OtherPlayerHeroInfo temp = s_Target_.TeamList[0];
					s_Target_.TeamList[0] = s_Target_.TeamList[3];
					s_Target_.TeamList[3] = temp;
					temp = s_Target_.TeamList[1];
					s_Target_.TeamList[1] = s_Target_.TeamList[4];
					s_Target_.TeamList[4] = temp;
					temp = s_Target_.TeamList[2];
					s_Target_.TeamList[2] = s_Target_.TeamList[5];
					s_Target_.TeamList[5] = temp;
					// Only the elements of lineup[0] are replaced below, never lineup[0] itself,
					// so the value assigned here also sees any story heroes put in below.
					UI_RobGoldFormationAttack.s_DefLineUp[0] = s_Target_.targetinfo.lineup[0];
					s_CamOldPos = transform.Find("RobGold/Main Camera").localPosition;
					// Before RobGoldCourse1 is set, the defender's first lineup is overwritten from story
					// team 10. Only hero slots with an id above 0 are replaced. Each replaced slot
					// gets skill levels of 1, empty equipment arrays of 6, and one badge entry.
					if (!PlayerData.GetFlagValue((int)GameFlags.RobGoldCourse1))
					{
						tbl_StoryFightTeam storyTeam = StageWrapper.FindStoryFightTeam(10);
						if (storyTeam.Hero1 > 0)
						{
							s_Target_.targetinfo.lineup[0][0] = new NTM_LineUp();
							s_Target_.targetinfo.lineup[0][0].id = storyTeam.Hero1;
							s_Target_.targetinfo.lineup[0][0].level = storyTeam.LV1;
							s_Target_.targetinfo.lineup[0][0].SkillLevel = new int[8];
							s_Target_.targetinfo.lineup[0][0].Star = 1;
							s_Target_.targetinfo.lineup[0][0].Equipids = new int[6];
							s_Target_.targetinfo.lineup[0][0].Equips = new NTM_Equipment[6];
							s_Target_.targetinfo.lineup[0][0].Badges = new NTM_Badge[3][];
							s_Target_.targetinfo.lineup[0][0].Badge = new int[1][];
							s_Target_.targetinfo.lineup[0][0].Badge[0] = new int[1];
							// Only the first four of the eight skill levels are set to 1. The
							// other four stay 0.
							for (int i = 0; i < 4; i++)
							{
								s_Target_.targetinfo.lineup[0][0].SkillLevel[i] = 1;
							}
						}
						if (storyTeam.Hero2 > 0)
						{
							s_Target_.targetinfo.lineup[0][1] = new NTM_LineUp();
							s_Target_.targetinfo.lineup[0][1].id = storyTeam.Hero2;
							s_Target_.targetinfo.lineup[0][1].level = storyTeam.LV2;
							s_Target_.targetinfo.lineup[0][1].SkillLevel = new int[8];
							s_Target_.targetinfo.lineup[0][1].Star = 1;
							s_Target_.targetinfo.lineup[0][1].Equipids = new int[6];
							s_Target_.targetinfo.lineup[0][1].Equips = new NTM_Equipment[6];
							s_Target_.targetinfo.lineup[0][1].Badges = new NTM_Badge[3][];
							s_Target_.targetinfo.lineup[0][1].Badge = new int[1][];
							s_Target_.targetinfo.lineup[0][1].Badge[0] = new int[1];
							for (int j = 0; j < 4; j++)
							{
								s_Target_.targetinfo.lineup[0][1].SkillLevel[j] = 1;
							}
						}
						if (storyTeam.Hero3 > 0)
						{
							s_Target_.targetinfo.lineup[0][2] = new NTM_LineUp();
							s_Target_.targetinfo.lineup[0][2].id = storyTeam.Hero3;
							s_Target_.targetinfo.lineup[0][2].level = storyTeam.LV3;
							s_Target_.targetinfo.lineup[0][2].SkillLevel = new int[8];
							s_Target_.targetinfo.lineup[0][2].Star = 1;
							s_Target_.targetinfo.lineup[0][2].Equipids = new int[6];
							s_Target_.targetinfo.lineup[0][2].Equips = new NTM_Equipment[6];
							s_Target_.targetinfo.lineup[0][2].Badges = new NTM_Badge[3][];
							s_Target_.targetinfo.lineup[0][2].Badge = new int[1][];
							s_Target_.targetinfo.lineup[0][2].Badge[0] = new int[1];
							for (int k = 0; k < 4; k++)
							{
								s_Target_.targetinfo.lineup[0][2].SkillLevel[k] = 1;
							}
						}
						if (storyTeam.Hero4 > 0)
						{
							s_Target_.targetinfo.lineup[0][3] = new NTM_LineUp();
							s_Target_.targetinfo.lineup[0][3].id = storyTeam.Hero4;
							s_Target_.targetinfo.lineup[0][3].level = storyTeam.LV4;
							s_Target_.targetinfo.lineup[0][3].SkillLevel = new int[8];
							s_Target_.targetinfo.lineup[0][3].Star = 1;
							s_Target_.targetinfo.lineup[0][3].Equipids = new int[6];
							s_Target_.targetinfo.lineup[0][3].Equips = new NTM_Equipment[6];
							s_Target_.targetinfo.lineup[0][3].Badges = new NTM_Badge[3][];
							s_Target_.targetinfo.lineup[0][3].Badge = new int[1][];
							s_Target_.targetinfo.lineup[0][3].Badge[0] = new int[1];
							for (int l = 0; l < 4; l++)
							{
								s_Target_.targetinfo.lineup[0][3].SkillLevel[l] = 1;
							}
						}
						if (storyTeam.Hero5 > 0)
						{
							s_Target_.targetinfo.lineup[0][4] = new NTM_LineUp();
							s_Target_.targetinfo.lineup[0][4].id = storyTeam.Hero5;
							s_Target_.targetinfo.lineup[0][4].level = storyTeam.LV5;
							s_Target_.targetinfo.lineup[0][4].SkillLevel = new int[8];
							s_Target_.targetinfo.lineup[0][4].Star = 1;
							s_Target_.targetinfo.lineup[0][4].Equipids = new int[6];
							s_Target_.targetinfo.lineup[0][4].Equips = new NTM_Equipment[6];
							s_Target_.targetinfo.lineup[0][4].Badges = new NTM_Badge[3][];
							s_Target_.targetinfo.lineup[0][4].Badge = new int[1][];
							s_Target_.targetinfo.lineup[0][4].Badge[0] = new int[1];
							for (int m = 0; m < 4; m++)
							{
								s_Target_.targetinfo.lineup[0][4].SkillLevel[m] = 1;
							}
						}
						if (storyTeam.Hero6 > 0)
						{
							s_Target_.targetinfo.lineup[0][5] = new NTM_LineUp();
							s_Target_.targetinfo.lineup[0][5].id = storyTeam.Hero6;
							s_Target_.targetinfo.lineup[0][5].level = storyTeam.LV6;
							s_Target_.targetinfo.lineup[0][5].SkillLevel = new int[8];
							s_Target_.targetinfo.lineup[0][5].Star = 1;
							s_Target_.targetinfo.lineup[0][5].Equipids = new int[6];
							s_Target_.targetinfo.lineup[0][5].Equips = new NTM_Equipment[6];
							s_Target_.targetinfo.lineup[0][5].Badges = new NTM_Badge[3][];
							s_Target_.targetinfo.lineup[0][5].Badge = new int[1][];
							s_Target_.targetinfo.lineup[0][5].Badge[0] = new int[1];
							for (int n = 0; n < 4; n++)
							{
								s_Target_.targetinfo.lineup[0][5].SkillLevel[n] = 1;
							}
						}
					}
					// Once the line-up UI is loaded, it records the source, the current target and
					// the fetched reply, hands over the enemy formation and the vs numbers, and
					// hides this screen's HUD and bottles.
					base.StartCoroutine(UICommon.LoadUIRes(UI_Formation_AttackRobGold.GetResName(), delegate
					{
						UI_SkipComboSkill.s_FromType = FromType.RobAtt;
						s_CurTarget = index;
						UI_Formation_AttackRobGold.s_AttackMode = 0;
						UI_Formation_AttackRobGold.s_IsAttacking = false;
						UI_Formation_AttackRobGold formation_AttackRobGold = UIManager.GetFormation_AttackRobGold();
						s_nowTarget = s_Target_;
						formation_AttackRobGold.SetEnemyAllFormation(s_Target_.targetinfo.lineup, s_Target_.targetinfo.Leader, s_Target_.targetinfo.Pets, null);
						formation_AttackRobGold.SetTargetIndex(index);
						formation_AttackRobGold.SetVsInfoNum(PlayerData.NickName, s_RobGoldInfo.Targets[index].Name, s_RobGoldInfo.Targets[index].Coins, s_RobGoldInfo.Targets[index].Jade, s_RobGoldInfo.Exploit, s_RobGoldInfo.Targets[index].Exploit, s_RobGoldInfo.Targets[index].Award[0]);
						m_UiParent.gameObject.SetActive(value: false);
						m_DriftBottleObj.SetActive(value: false);
						m_IsPlay = false;
					}));
				}
			}
		}));
	}

	/// <summary>
	/// Change-target button in an island's panel. It either refreshes that one target or offers to
	/// buy more refreshes.
	/// </summary>
	private void ChangeTargetBtnClick(GameObject obj)
	{
		int vipTimes = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.RefreshNum);
		// Refreshes left = tier allowance - refreshes used + 10 for every purchase (key BuyRobTargetRefresh). For
		// example, allowance 20, used 12, bought 1 gives 20 - 12 + 10 = 18. At 0 or below the
		// purchase dialog opens instead of sending a refresh.
		if (vipTimes - s_RobGoldInfo.PlunderTimes + PlayerData.GetVipCountByKey((int)VipConfigType.BuyRobTargetRefresh) * 10 <= 0)
		{
			UI_ConfirmDialog.CreateBuyRobTargetRefresh(delegate
			{
				AddRobRefreshTimes();
			});
		}
		else
		{
			sendRefreshTarget(obj);
		}
	}

	/// <summary>
	/// Asks the server for a new target in one slot. On success it stores the reply at
	/// result.Index, redraws the island and its panel from the slot parsed locally, plays a fade-in
	/// and a burst effect, and counts the refresh through RefreshRefreshTimes.
	/// </summary>
	private void sendRefreshTarget(GameObject obj)
	{
		int Index = int.Parse(obj.transform.parent.parent.name);
		HttpCmd cmd = HttpCmd.CmdRefreshplundertarget(Index);
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			UnityEngine.Debug.Log("RefreshTarget: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_RobRefreshTarget result = GameJson.ToObject<PELVATIA_RobRefreshTarget>(strJson);
				if (result.rt == (int)HttpResult.Success)
				{
					s_RobGoldInfo.Targets[result.Index] = result.Target;
					m_EnemyIslandObjList[Index].transform.Find("pathFinding/btn_pf/zdcost").GetComponent<UILabel>().text = "LV." + s_RobGoldInfo.Targets[Index].Lv;
					m_EnemyIslandObjList[Index].transform.Find("pathFinding/btn_pf/name").GetComponent<UILabel>().text = s_RobGoldInfo.Targets[Index].Name;
					m_EnemyIslandObjList[Index].transform.Find("pathFinding/btn_pf/zdcost").gameObject.SetActive(value: true);
					m_EnemyIslandObjList[Index].transform.Find("pathFinding/btn_pf/name").gameObject.SetActive(value: true);
					m_EnemyIslandObjList[Index].transform.Find("pathFinding/btn_pf/headIcon").gameObject.SetActive(value: true);
					NGuiHelper.NGuiFadeIn(m_EnemyIslandObjList[Index].transform.Find("pathFinding/btn_pf").gameObject, 0.7f, 1f);
					StartCoroutine(EffectHelper.PlayParticle("Prefabs/Cutscenes/StarPanel/StarPanel_star_baozha", UICommon.UILayerName.Curtain, 0.7f, m_EnemyIslandObjList[Index].transform.Find("pathFinding/btn_pf").gameObject));
					NGuiHelper.ChangeIconByID(m_EnemyIslandObjList[Index].transform.Find("pathFinding/btn_pf/headIcon").GetComponent<UISprite>(), s_RobGoldInfo.Targets[Index].Leader);
					NGuiHelper.SetSpriteMask2(m_EnemyIslandObjList[Index].transform.Find("pathFinding/btn_pf/headIcon").GetComponent<UISprite>(), "mask_MainUI");
					// obj.transform.parent.parent is the info panel itself, so its labels are
					// reached without going through m_BtnIconDict.
					obj.transform.parent.parent.Find("baoyu").GetComponent<UILabel>().text = s_RobGoldInfo.Targets[Index].Coins.ToString();
					obj.transform.parent.parent.Find("money").GetComponent<UILabel>().text = s_RobGoldInfo.Targets[Index].Jade.ToString();
					obj.transform.parent.parent.Find("baoyu").gameObject.SetActive(value: true);
					obj.transform.parent.parent.Find("money").gameObject.SetActive(value: true);
					tbl_ItemInfo awardItem = ItemWrapper.FindItemInfo(s_RobGoldInfo.Targets[Index].Award[0]);
					obj.transform.parent.parent.Find("lingjian").GetComponent<UILabel>().text = awardItem.Name;
					NGuiHelper.ChangeIconByID(obj.transform.parent.parent.Find("lingjian_icon").GetComponent<UISprite>(), awardItem.ID);
					RefreshRefreshTimes(Index);
				}
			}
		}));
	}

	/// <summary>
	/// Closes all panels, saves the camera, hides the HUD and bottles, and flies the camera to (0,
	/// 50, -22) over 0.25 s. Only when that move ends does it stop interaction and open the defence
	/// line-up. ShowObjectUI reverses this.
	/// </summary>
	public void CastleBtnClick(GameObject obj)
	{
		for (int i = 0; i < m_EnemyIslandObjList.Count; i++)
		{
			CloseTargetInfoPanel(m_EnemyIslandObjList[i].transform.Find("pathFinding/btn_pf").gameObject);
		}
		s_CamOldPos = transform.Find("RobGold/Main Camera").localPosition;
		m_UiParent.SetActive(value: false);
		m_DriftBottleObj.SetActive(value: false);
		iAction.AddAction(transform.Find("RobGold/Main Camera").gameObject, new ActionSequence(new ActionMoveTo(0.25f, new Vector3(0f, 50f, -22f)), new ActionCallback(delegate
		{
			m_IsPlay = false;
			OpenRobDefendPanel();
		})));
	}

	/// <summary>
	/// Loads the defence line-up assets, records that it was opened from here, and fetches the
	/// defence line-up from UIManager.
	/// </summary>
	public void OpenRobDefendPanel()
	{
		base.StartCoroutine(UICommon.LoadUIRes(UI_Formation_DefenseRobGold.GetResName(), delegate
		{
			UI_SkipComboSkill.s_FromType = FromType.RobDef;
			UI_Formation_DefenseRobGold formation_DefenseRobGold = UIManager.GetFormation_DefenseRobGold();
		}));
	}

	// Called on the way back from the defence line-up: my island shows the new defence team power
	public void RefreshUI()
	{
		m_MyIslandObj.transform.Find("pathFinding/zdcost").GetComponent<UILabel>().text = HeroWrapper.GetRobGoldDefTeamCombatPower().ToString();
	}

	/// <summary>
	/// Re-enables interaction and the HUD and flies the camera back to s_CamOldPos over 0.25 s. The
	/// bottle bar returns only when bottles exist.
	/// </summary>
	public void ShowObjectUI()
	{
		m_IsPlay = true;
		m_UiParent.gameObject.SetActive(value: true);
		iAction.AddAction(transform.Find("RobGold/Main Camera").gameObject, new ActionMoveTo(0.25f, s_CamOldPos));
		if (m_DriftBottle.Count > 0)
		{
			m_DriftBottleObj.SetActive(value: true);
		}
	}

	/// <summary>
	/// Entry point. When the player is not logged in, it builds local sample raid data; otherwise
	/// it requests targets from the server. In both cases initData then builds the screen. On an
	/// HTTP error, or a reply whose rt is not success, initData is not started and callback is
	/// never called.
	/// </summary>
	public void Init(LoadAssetBundle_Callback callback)
	{
		if (!PlayerData.IsLogined)
		{
			UnityEngine.Debug.Log("not IsLogined");
			// Local sample data: Exploit 10000, 5 refreshes used, and ten targets named "0" to "9"
			// with Lv = index × 1000. With ten targets, every map slot is used and there is no
			// locked island.
			s_RobGoldInfo = new PELVATIA_RobGoldInfo();
			s_RobGoldInfo.Exploit = 10000;
			s_RobGoldInfo.PlunderTimes = 5;
			DateTime dateTime = new DateTime(2014, 11, 24, 21, 0, 0);
			s_RobGoldInfo.NoFightTime = dateTime.Ticks;
			s_RobGoldInfo.Targets = new List<PELVATIA_RobGoldTarget>();
			for (int i = 0; i < 10; i++)
			{
				PELVATIA_RobGoldTarget target = new PELVATIA_RobGoldTarget();
				target.Name = i.ToString();
				target.Lv = i * 1000;
				target.Leader = 10001;
				target.Coins = 100000;
				target.Jade = 100000;
				s_RobGoldInfo.Targets.Add(target);
			}
			StartCoroutine(initData(callback));
		}
		else
		{
			HttpCmd cmd = HttpCmd.CmdGetplundertarget();
			UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
			{
				UnityEngine.Debug.Log("Getplundertarget: " + strJson);
				if (ret == HttpResult.Success)
				{
					s_RobGoldInfo = GameJson.ToObject<PELVATIA_RobGoldInfo>(strJson);
					// PlunderTimes is taken from the locally kept count under key 100, which
					// RefreshRefreshTimes increments, so the two stay in step.
					s_RobGoldInfo.PlunderTimes = PlayerData.GetVipCountByKey(100);
					// Exploit is kept 1000 below the server value. The unlock checks add the 1000
					// back, and the unlock text subtracts it from the thresholds.
					s_RobGoldInfo.Exploit -= 1000;
					if (s_RobGoldInfo.rt == (int)HttpResult.Success)
					{
						UIManager.GetCoroutineHost().StartCoroutine(initData(callback));
					}
				}
			}));
		}
	}

	/// <summary>
	/// Picks a route from 1 to 6 (the upper bound is exclusive) and starts info.Num ships at path
	/// points 0, 1, 2 and so on, so the first convoy is already spread along the route.
	/// </summary>
	private IEnumerator CreateShipOnMiddle()
	{
		int id = UnityEngine.Random.Range(1, 7);
		tbl_GoldRobRoad info = GameData.GetGoldRobRoad(id);
		for (int i = 0; i < info.Num; i++)
		{
			ShipAnim(id, i);
		}
		yield return null;
	}

	/// <summary>
	/// Sends info.Num ships from the start of a random route, one after another. The pause is
	/// info.Time / 1000 in integer arithmetic, so a Time of 2500 gives 2 seconds.
	/// </summary>
	private IEnumerator CreateShip()
	{
		int id = UnityEngine.Random.Range(1, 7);
		tbl_GoldRobRoad info = GameData.GetGoldRobRoad(id);
		for (int i = 0; i < info.Num; i++)
		{
			ShipAnim(id, 0);
			yield return new WaitForSeconds((float)(info.Time / 1000));
		}
	}

	/// <summary>
	/// Returns a new empty list.
	/// </summary>
	public static List<string> GetUIResName()
	{
		List<string> list = new List<string>();
		return list;
	}

	/// <summary>
	/// Loads the ship bundle, creates a ship, records it, places it at point index of the route and
	/// starts it sailing. The ship is added to the list before the null check.
	/// </summary>
	private void ShipAnim(int id, int index)
	{
		UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle("Prefabs/Cutscenes/ship/ship_01", delegate
		{
			GameObject ship = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/ship/ship_01", null, false, false, true, false);
			m_ShipList.Add(ship);
			if (ship != null)
			{
				List<Vector3> goldShipPosList = GameData.GetGoldShipPosList(id);
				ship.transform.localPosition = goldShipPosList[index];
				ShipMove(goldShipPosList, index, ship);
			}
		}));
	}

	/// <summary>
	/// Sails one leg per call, chaining the next leg from the move's callback. Reaching index 10
	/// removes and destroys the ship, so a route needs points 0 to 10. The turn takes 1 s, and the
	/// move time equals the leg length, so a 12-unit leg takes 12 s.
	/// </summary>
	private void ShipMove(List<Vector3> posList, int index, GameObject obj)
	{
		if (index >= 10)
		{
			m_ShipList.Remove(obj);
			UnityEngine.Object.Destroy(obj);
			return;
		}
		// LookAt is used only to read the final angles. The old angles are put back so the turn
		// can be animated.
		Vector3 oldAngles = obj.transform.localEulerAngles;
		obj.transform.LookAt(posList[index + 1]);
		Vector3 targetAngles = obj.transform.localEulerAngles;
		obj.transform.localEulerAngles = oldAngles;
		iAction.AddAction(obj, new ActionRotateTo(1f, targetAngles));
		float time = (posList[index + 1] - posList[index]).magnitude * 1f;
		iAction.AddAction(obj, new ActionSequence(new ActionMoveTo(time, posList[index + 1]), new ActionCallback(delegate
		{
			ShipMove(posList, index + 1, obj);
		})));
	}

	/// <summary>
	/// Spawns a gull at point 0 of a random route with a looping animation and lets BirdMove fly it
	/// along the route.
	/// </summary>
	private void BirdAnim()
	{
		UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle("Prefabs/Cutscenes/ship/ship_01", delegate
		{
			int id = UnityEngine.Random.Range(1, 7);
			List<Vector3> goldShipPosList = GameData.GetGoldShipPosList(id);
			GameObject bird = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/Islands/haiou", null, false, false, true, false);
			m_BirdList.Add(bird);
			bird.transform.localScale = new Vector3(40f, 40f, -40f);
			bird.transform.localPosition = goldShipPosList[0];
			bird.animation.wrapMode = WrapMode.Loop;
			BirdMove(goldShipPosList, 0, bird);
		}));
	}

	/// <summary>
	/// Like BirdAnim, but the gull starts at point pos and its first target index is 6 to 9, so its
	/// first flight jumps well ahead along the route.
	/// </summary>
	private void BirdAnim2(int pos)
	{
		UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle("Prefabs/Cutscenes/ship/ship_01", delegate
		{
			int id = UnityEngine.Random.Range(1, 7);
			List<Vector3> goldShipPosList = GameData.GetGoldShipPosList(id);
			GameObject bird = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/Islands/haiou", null, false, false, true, false);
			m_BirdList.Add(bird);
			bird.transform.localScale = new Vector3(40f, 40f, -40f);
			bird.transform.localPosition = goldShipPosList[pos];
			int index = UnityEngine.Random.Range(6, 10);
			bird.animation.wrapMode = WrapMode.Loop;
			BirdMove(goldShipPosList, index, bird);
		}));
	}

	/// <summary>
	/// Each hop goes 1 to 3 points ahead, capped at 10, flying 4 units above the route, and takes
	/// half the distance in seconds. For example, at point 8 a roll of 3 gives 11, capped to 10,
	/// and the next call destroys the gull.
	/// </summary>
	private void BirdMove(List<Vector3> posList, int index1, GameObject obj)
	{
		if (index1 >= 10)
		{
			m_BirdList.Remove(obj);
			UnityEngine.Object.Destroy(obj);
			return;
		}
		int nextIndex = index1 + UnityEngine.Random.Range(1, 4);
		nextIndex = ((nextIndex > 10) ? 10 : nextIndex);
		obj.transform.LookAt(posList[nextIndex] + new Vector3(0f, 4f, 0f));
		float time = (posList[nextIndex] - posList[index1]).magnitude * 0.5f;
		iAction.AddAction(obj, new ActionSequence(new ActionMoveTo(time, posList[nextIndex] + new Vector3(0f, 4f, 0f)), new ActionCallback(delegate
		{
			BirdMove(posList, nextIndex, obj);
		})));
	}

	/// <summary>
	/// pos arrives as a slot index and becomes the island number used in "Island_N" names. It plays
	/// fireworks, then after 0.2 s coin and jade streams, then after 0.8 s counts the own labels up
	/// from before-reward to current balances. It re-shows the island with its background fading in
	/// and, a frame later, clears the loot amounts.
	/// </summary>
	private IEnumerator PlayWInEffect(int pos)
	{
		pos++;
		StartCoroutine(PlayFireWork(pos));
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(CoinFlyEffect(pos, 1));
		StartCoroutine(CoinFlyEffect(pos, 0));
		yield return new WaitForSeconds(0.8f);
		UILabel label = m_MyIslandObj.transform.Find("money/lbl").GetComponent<UILabel>();
		StartCoroutine(NumChange(PlayerData.Coin - PlayerData.BattleRewardsCoin, PlayerData.Coin, label, PlayerData.Coin));
		label = m_MyIslandObj.transform.Find("baoyu/lbl").GetComponent<UILabel>();
		StartCoroutine(NumChange(PlayerData.Jade - PlayerData.BattleRewardsJade, PlayerData.Jade, label, PlayerData.Jade));
		m_EnemyIslandObjList[pos - 1].SetActive(value: true);
		m_EnemyIslandObjList[pos - 1].transform.Find("pathFinding/btn_pf/Background").GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0f);
		iAction.AddAction(m_EnemyIslandObjList[pos - 1].transform.Find("pathFinding/btn_pf/Background").gameObject, new ActionFadeInNGUI(1f, 1f, 0f));
		yield return 1;
		s_RobJade = 0;
		s_RobCoin = 0;
	}

	/// <summary>
	/// Fires the five firework types 0.2 s apart over the same island.
	/// </summary>
	private IEnumerator PlayFireWork(int pos)
	{
		for (int i = 0; i < 5; i++)
		{
			StartCoroutine(FireWorkEffect(pos, i));
			yield return new WaitForSeconds(0.2f);
		}
	}

	/// <summary>
	/// Clones firework template index and attaches it to the island. Each index gets its own Bezier
	/// arc, with the child names using index + 1. After 0.5 s the flying part switches to the
	/// burst, and the clone is destroyed 1.5 s later.
	/// </summary>
	private IEnumerator FireWorkEffect(int pos, int index)
	{
		GameObject Effect = UnityEngine.Object.Instantiate(m_FireworksEffect[index]);
		Effect.transform.parent = m_RobGoldMap.transform.Find("daoyu/Island_" + pos);
		Effect.transform.localPosition = Vector3.zero;
		Effect.transform.Find("Islands_yanhua_fly_" + (index + 1)).gameObject.SetActive(value: true);
		switch (index)
		{
		case 1:
			iAction.AddAction(Effect, new ActionBezierBy(0.5f, new Vector3(0.8f, 3f, 0f), new Vector3(1f, 4f, 0f)));
			break;
		case 2:
			iAction.AddAction(Effect, new ActionBezierBy(0.5f, new Vector3(-0.8f, 3f, 0f), new Vector3(-1f, 4f, 0f)));
			break;
		case 3:
			iAction.AddAction(Effect, new ActionBezierBy(0.5f, new Vector3(-1f, 3f, 0f), new Vector3(-1.5f, 4f, 0f)));
			break;
		case 4:
			iAction.AddAction(Effect, new ActionBezierBy(0.5f, new Vector3(1f, 3f, 0f), new Vector3(1.5f, 4f, 0f)));
			break;
		default:
			iAction.AddAction(Effect, new ActionBezierBy(0.5f, new Vector3(0f, 3f, 0f), new Vector3(0f, 4f, 0f)));
			break;
		}
		yield return new WaitForSeconds(0.5f);
		Effect.transform.Find("Islands_yanhua_fly_" + (index + 1)).gameObject.SetActive(value: false);
		Effect.transform.Find("Islands_yanhua_baozha_" + (index + 1)).gameObject.SetActive(value: true);
		yield return new WaitForSeconds(1.5f);
		UnityEngine.Object.Destroy(Effect);
	}

	/// <summary>
	/// Counts the label up over 35 frames in equal integer steps, then sets the exact end value,
	/// which covers the remainder. For example, 100 to 200 steps by 2 and reaches 170 before
	/// snapping to 200.
	/// </summary>
	private IEnumerator NumChange(int num1, int num2, UILabel label, int max)
	{
		int coin = num2 - num1;
		for (int i = 0; i < 35; i++)
		{
			num1 += coin / 35;
			label.text = num1.ToString();
			yield return 1;
		}
		label.text = num2.ToString();
		yield return null;
	}

	/// <summary>
	/// Sends ten coins, 0.1 s apart, from the enemy island to the player's island (Island_0), with
	/// isgold passed through. Each coin queues a small pulse on the coin and jade icons after 0.7
	/// s. Leftover pulses are cleared first.
	/// </summary>
	private IEnumerator CoinFlyEffect(int pos, int isgold)
	{
		Transform _transform = m_RobGoldMap.transform.Find("daoyu/Island_" + pos).transform;
		Vector3 targetPos = m_RobGoldMap.transform.Find("daoyu/Island_0").position;
		GameObject moneyObj = m_MyIslandObj.transform.Find("money/money").gameObject;
		iAction.ClearAction(moneyObj);
		GameObject jadeIconObj = m_MyIslandObj.transform.Find("baoyu/baoyu_icon").gameObject;
		iAction.ClearAction(jadeIconObj);
		for (int i = 0; i < 10; i++)
		{
			UIGoldMoveAnim.RobPlayAnim(_transform.position, targetPos, isgold);
			yield return new WaitForSeconds(0.1f);
			iAction.AddAction(moneyObj, new ActionSequence(new ActionInterval(0.7f), new ActionScaleTo(0.05f, new Vector3(1.1f, 1.1f, 1.1f)), new ActionScaleTo(0.05f, Vector3.one)));
			iAction.AddAction(jadeIconObj, new ActionSequence(new ActionInterval(0.7f), new ActionScaleTo(0.05f, new Vector3(1.1f, 1.1f, 1.1f)), new ActionScaleTo(0.05f, Vector3.one)));
		}
	}

	private void CheckIsWin()
	{
		// Runs only when a plunder result is waiting with result 2. It hides that island before
		// the effect re-shows it and clears the result so the effect plays once.
		if (UI_PVPBattleEnd.s_PlunderResult != null && UI_PVPBattleEnd.s_PlunderResult.result == 2)
		{
			UnityEngine.Debug.Log("Island:" + s_CurTarget);
			m_EnemyIslandObjList[s_CurTarget].SetActive(value: false);
			StartCoroutine(PlayWInEffect(s_CurTarget));
			UI_PVPBattleEnd.s_PlunderResult = null;
		}
	}

	/// <summary>
	/// Counts one used refresh under key 100, copies the new count into PlunderTimes and redraws
	/// both refresh labels. For example, allowance 20, used going from 12 to 13 and one purchase
	/// show 20 - 13 + 10 = 17.
	/// </summary>
	public void RefreshRefreshTimes(int index)
	{
		PlayerData.AddVipCountByKey(100);
		s_RobGoldInfo.PlunderTimes = PlayerData.GetVipCountByKey(100);
		int vipTimes = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.RefreshNum);
		m_BtnIconDict[m_EnemyIslandObjList[index].transform.Find("pathFinding/btn_pf").gameObject].transform.Find("huanrenbutton/cost1").GetComponent<UILabel>().text = (vipTimes - s_RobGoldInfo.PlunderTimes + PlayerData.GetVipCountByKey((int)VipConfigType.BuyRobTargetRefresh) * 10).ToString() + "/" + vipTimes;
		m_LblRefreshTime.text = (vipTimes - s_RobGoldInfo.PlunderTimes + PlayerData.GetVipCountByKey((int)VipConfigType.BuyRobTargetRefresh) * 10).ToString() + "/" + vipTimes;
	}

	/// <summary>
	/// Casts a ray from the screen centre against layer mask 1 and measures the ground-plane offset
	/// from the hit point to the target island. The camera moves over 0.4 s to centre that island
	/// and then opens its panel. If the ray hits nothing, the camera stays put.
	/// </summary>
	public void MoveCamToTarget(int index)
	{
		Camera camera = m_RobGoldMap.transform.Find("Main Camera").GetComponent<Camera>();
		Ray ray = camera.ScreenPointToRay(new Vector3((float)Screen.width / 2f, (float)Screen.height / 2f, 0f));
		UnityEngine.Debug.DrawRay(ray.origin, ray.direction * 100000f, Color.yellow);
		RaycastHit hitInfo;
		if (Physics.Raycast(ray, out hitInfo, 2.14748365E+09f, 1))
		{
			Vector3 point = ray.GetPoint(hitInfo.distance);
			Vector3 offset = m_RobGoldMap.transform.Find("daoyu/Island_" + (index + 1)).position - point;
			UnityEngine.Debug.Log("_targetPos: " + offset);
			offset = new Vector3(offset.x, 0f, offset.z);
			Vector3 oldPos = camera.transform.position;
			// The camera is moved by the world offset only long enough to read the matching local
			// position, then put back, so the move can be animated in local space.
			camera.transform.position += offset;
			Vector3 targetPos = new Vector3(camera.transform.localPosition.x, camera.transform.localPosition.y, camera.transform.localPosition.z);
			camera.transform.position = oldPos;
			iAction.AddAction(camera.gameObject, new ActionSequence(new ActionMoveTo(0.4f, targetPos), new ActionCallback(delegate
			{
				ClickHeadIcon(m_EnemyIslandObjList[index].transform.Find("pathFinding/btn_pf").gameObject);
			})));
		}
	}

	/// <summary>
	/// Shows or hides the clouds now and records the choice so that Update does not turn them back
	/// on.
	/// </summary>
	public void SetCloudEnable(bool flag)
	{
		UI_Cloud.Cloud().SetActive(flag);
		m_CloudEnable = flag;
	}

	/// <summary>
	/// Describes a looping model at pos's world position, turned -90 degrees on y, with the given Z
	/// and no actions, and appends it to m_ModelSourceList.
	/// </summary>
	private void CreateEffect(GameObject pos, string EffectPath, int PosZ)
	{
		UICommon.UI3DData data = new UICommon.UI3DData();
		data.ModelPath = EffectPath;
		data.Pos = pos.transform.position;
		data.IsLoop = true;
		data.Z = PosZ;
		data.Rot = new Vector3(0f, -90f, 0f);
		data.ActionName = new List<string>();
		m_ModelSourceList.Add(data);
	}

	/// <summary>
	/// True as soon as any cannon in the cannon set has info and passes IsCannonCanUnlockByID. An
	/// empty set returns false.
	/// </summary>
	public static bool IsCannonCanUnlock()
	{
		List<int> cannonSet = GameData.GetCannonSet();
		for (int i = 0; i < cannonSet.Count; i++)
		{
			tbl_CannonInfo cannonInfo = GameData.FindCannonInfo(cannonSet[i]);
			if (cannonInfo != null && IsCannonCanUnlockByID(cannonInfo.ID))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when the player does not yet own the cannon under its SiegeWeaponID, hero info exists
	/// for the cannon's ID, and the hero at index 1 has reached OpenLv.
	/// </summary>
	public static bool IsCannonCanUnlockByID(int ID)
	{
		tbl_CannonInfo cannonInfo = GameData.FindCannonInfoByID(ID);
		tbl_HeroInfo heroInfo = GameData.FindCharacterInfo(cannonInfo.ID);
		NTM_Hero cannonById = HeroWrapper.GetCannonById(cannonInfo.SiegeWeaponID);
		if (cannonById == null && heroInfo != null && cannonInfo != null && cannonInfo.OpenLv <= HeroWrapper.GetHeroByIndex(1).level)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// False when the cannon is not owned or already has 10 stars. Otherwise it needs OpenLv
	/// reached and both costs covered, read from CostInfo as pairs: item 0 with amount 1, and item
	/// 2 with amount 3.
	/// </summary>
	public static bool IsCannonCanUpByID(int ID)
	{
		NTM_Hero cannonById = HeroWrapper.GetCannonById(ID);
		if (cannonById != null)
		{
			if (cannonById.Star == 10)
			{
				return false;
			}
			tbl_CannonInfo cannonInfo = GameData.FindCannonInfo(cannonById.id);
			if (cannonInfo.OpenLv <= HeroWrapper.GetHeroByIndex(1).level)
			{
				tbl_CannonCost cannonCost = GameData.GetCannonCost(ID, cannonById.level, cannonById.Star);
				if (ItemWrapper.GetItemCount(cannonCost.CostInfo[0]) >= cannonCost.CostInfo[1] && ItemWrapper.GetItemCount(cannonCost.CostInfo[2]) >= cannonCost.CostInfo[3])
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True as soon as any unlocked-by-level cannon in the set can be upgraded. The ID passed on is
	/// cannonInfo.ID / 100 in integer arithmetic, so 12345 becomes 123.
	/// </summary>
	public static bool IsCannonCanUp()
	{
		List<int> cannonSet = GameData.GetCannonSet();
		for (int i = 0; i < cannonSet.Count; i++)
		{
			tbl_CannonInfo cannonInfo = GameData.FindCannonInfo(cannonSet[i]);
			if (cannonInfo != null && cannonInfo.OpenLv <= HeroWrapper.GetHeroByIndex(1).level && IsCannonCanUpByID(cannonInfo.ID / 100))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Loads the introduction UI's assets and opens it with the "UI_Plunder" entry.
	/// </summary>
	private void OpenGameIntroduction(GameObject _obj)
	{
		base.StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName(), delegate
		{
			UIManager.GetGameIntroduction().InitData("UI_Plunder");
		}));
	}

	/// <summary>
	/// Loads the honor UI's assets and pops it up.
	/// </summary>
	private void OpenRobHonor(GameObject _obj)
	{
		base.StartCoroutine(UICommon.LoadUIRes(UI_RobHonor.GetResName(), delegate
		{
			UI_RobHonor robHonor = UIManager.GetRobHonor();
			NGuiHelper.NGuiPopup(robHonor.gameObject);
		}));
	}
}
