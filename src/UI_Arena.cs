/*
 * Runs the arena screen: a 3D tower scene whose camera the player scrolls vertically, with
 * opponent hero models on tower slots, screen-projected name tags, and buttons for shop, rewards,
 * reports, defence formation, cooldown clearing and buying attempts. Server data lands in
 * PlayerData.PvpTargetList (EnterArena, PvpTargetList, PvpTargetList2); AddHeroModle or
 * MoveToTower then loads the hero bundles and calls InitData, which tears down and rebuilds
 * towers, models and tags. Update eases the camera toward m_TorgetY, which clicks, drags and
 * refreshes set, and also refreshes the attempts label and cooldown and spawns ships. A click on
 * the drag area followed by a touch-up raycasts into the scene and matches the hit model's name
 * ("ten"/"three" plus rank) to start a challenge or a worship. OnDestroy undoes what Awake,
 * OnEnable and Start set up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_Arena : MonoBehaviour
{
	private GameObject m_BtnBack;
	private GameObject m_BtnReport;
	private GameObject m_BtnShop;
	private GameObject m_BtnCheckReward;
	private GameObject m_BtnRefresh;
	private GameObject m_BtnDescription;
	private GameObject m_BtnAddTimes;
	private GameObject m_BtnTowerBox;
	private GameObject m_BtnReward;
	/// <summary>
	/// The three top-rank buttons in the order found in Awake (jinse/1, yingse/2, tongse/3); index
	/// i here matches index i in setTop3, setIcoinEffect and the camera targets in BtnClick.
	/// </summary>
	private List<GameObject> m_BtnPlayers;
	private List<GameObject> m_HeroNameList;
	private GameObject m_ModelCamera;
	private GameObject m_uiHeroName;
	private GameObject m_ModTower2;
	private GameObject m_ModTower3;
	private GameObject m_uiPlayerMod;
	private GameObject m_uiPlayerNameInfo;
	/// <summary>
	/// Hero slots: the first three come from tower2 pos0-pos2, the rest are appended by
	/// CreateTowerMod in segment order; top-10 hero k uses slot k and target l uses slot l + 10.
	/// </summary>
	private List<GameObject> m_ModPosList;
	private List<GameObject> m_CopyTowerList;
	/// <summary>
	/// Models created for Type 1 and 2 heroes, kept parallel with m_HeroNameList so Update can
	/// place tag j over model j.
	/// </summary>
	private List<GameObject> m_ModHeroList;
	private List<NTM_Target> m_heroID10;
	/// <summary>
	/// Challenge targets sorted by ascending rank; ClickOnMod maps their position to a server
	/// index.
	/// </summary>
	private List<NTM_Target> m_heroIDList;
	/// <summary>
	/// Height the camera moves toward in Update; -1 marks "not set yet", which InitData replaces
	/// with m_TowerHeightY.
	/// </summary>
	private float m_TorgetY = -1f;
	/// <summary>
	/// Lowest camera height, set by InitData to 230.9 (ranked below 10) or 288.78 (top 10); it
	/// stays 0 until InitData runs.
	/// </summary>
	private float m_TowerHeightY;
	/// <summary>
	/// Five-slot sliding window of refresh-button times in ms: a refresh is allowed only when the
	/// oldest entry is more than 5000 ms old, so at most five refreshes fall inside any 5-second
	/// span.
	/// </summary>
	private List<long> m_ClickTime = new List<long>
	{
		0L,
		0L,
		0L,
		0L,
		0L
	};
	/// <summary>
	/// Stays true until the daily rank reward request is sent after hour 21.
	/// </summary>
	private bool m_SendFlag = true;
	/// <summary>
	/// Count of segments skipped for slots in CreateTowerMod and part of the segment count in
	/// InitData.
	/// </summary>
	private int MiddleTower = 3;
	/// <summary>
	/// Opponent index sent with the battle result; -1 makes PvpBattleResult send nothing.
	/// </summary>
	private int m_ClickHeroIndex;
	private long m_CDTime;
	private UILabel m_CDTimeLabel;
	private GameObject m_BtnClearCD;
	private GameObject m_BtnDefTeam;
	private GameObject m_BtnScoreReward;
	/// <summary>
	/// Set when the drag area reports a click and consumed by the next touch-up, so the raycast in
	/// ClickOnMod runs only after such a click.
	/// </summary>
	private bool m_ClickFlag;
	/// <summary>
	/// Three camera stops for the top-three view, lowest to highest: LocalPos (y 326.6), LocalPos1
	/// (y 344.5, ranks 2 and 3) and LocalPos2 (y 361, rank 1); setTop3Camera interpolates x and z
	/// between them.
	/// </summary>
	private Vector3 LocalPos = new Vector3(-5.25f, 326.6f, -208.4f);
	private Vector3 LocalPos1 = new Vector3(-2.74f, 344.5f, -118.5f);
	private Vector3 LocalPos2 = new Vector3(-1.25f, 361f, -76.85f);
	private int m_GetRewardRank;
	private long m_GetRewardDate;
	public static UI_Arena UI_ArenaMainHandler = null;
	public static bool s_IsTop = false;
	/// <summary>
	/// Ambient light saved in OnEnable and restored in OnDestroy.
	/// </summary>
	private Color m_RenderSettingColor;
	/// <summary>
	/// Time of the last ship spawn; starting at 0 makes the first Update spawn one.
	/// </summary>
	private long CreateShipTime;
	private List<GameObject> m_shipList;
	/// <summary>
	/// Last challenge state shown; SetCDTime toggles the UI only when this changes.
	/// </summary>
	private bool m_IsCanChallenge = true;
	/// <summary>
	/// Six defence-team icons cloned in Awake, filled by SetDefTeam.
	/// </summary>
	private List<GameObject> m_DefObjList = new List<GameObject>();
	
	public UI_Arena()
	{
	}
	
	/// <summary>
	/// Assets that must be loaded before the screen opens; OnDestroy releases the same list, and
	/// AddHeroModle and MoveToTower append hero model paths to a fresh copy of it.
	/// </summary>
	public static List<string> GetResName()
	{
		return new List<string>
		{
			"Prefabs/UI/Arena/UI_Arena",
			"Prefabs/Cutscenes/Arena/ArenaItem",
			"Prefabs/Cutscenes/ship/ship_new"
		};
	}
	
	/// <summary>
	/// Unhooks the touch handler, clears the static handle, destroys the arena scene and any ships
	/// still flying, restores ambient light, unregisters the UI, releases the assets and restores
	/// the music.
	/// </summary>
	private void OnDestroy()
	{
		EasyTouch.On_TouchUp -= new EasyTouch.TouchUpHandler(this.OnTouchUp);
		UI_Arena.UI_ArenaMainHandler = null;
		UI_ArenaItem.DestroyAll();
		for (int i = 0; i < this.m_shipList.Count; i++)
		{
			global::UnityEngine.Object.Destroy(this.m_shipList[i]);
		}
		this.m_shipList = null;
		RenderSettings.ambientLight = this.m_RenderSettingColor;
		UIManager.RemoveDict<UI_Arena>();
		UICommon.ReleaseAssetFromDict(UI_Arena.GetResName());
		Tools.RestoreBgm(true);
	}
	
	/// <summary>
	/// Looks up every widget by its hierarchy path, so renaming a child in the prefab breaks the
	/// matching Find here; also wires every button to BtnClick and the drag area to BtnDrag.
	/// </summary>
	private void Awake()
	{
		Tools.PlaySpecialBgm("arena", true);
		UI_Arena.UI_ArenaMainHandler = this;
		UICommon.SetAnchorPosByScreen(new List<UIAnchor>
		{
			base.transform.Find("fanhui").GetComponent<UIAnchor>(),
			base.transform.Find("jiemiananniu").GetComponent<UIAnchor>(),
			base.transform.Find("zhenrong").GetComponent<UIAnchor>(),
			base.transform.Find("tiaozhancizhu").GetComponent<UIAnchor>(),
			base.transform.Find("qiansanming").GetComponent<UIAnchor>(),
			base.transform.Find("shuoming").GetComponent<UIAnchor>(),
			base.transform.Find("chongzhi").GetComponent<UIAnchor>()
		}, base.gameObject, null, false);
		this.m_BtnBack = base.transform.Find("fanhui/liaolifanhui").gameObject;
		this.m_BtnReport = base.transform.Find("shuoming/zhanbao/zhanbao").gameObject;
		this.m_BtnShop = base.transform.Find("jiemiananniu/shengwangduihuan").gameObject;
		this.m_BtnReward = base.transform.Find("jiemiananniu/chakanjiangl").gameObject;
		this.m_BtnRefresh = base.transform.Find("jiemiananniu/huanyip").gameObject;
		this.m_BtnCheckReward = base.transform.Find("jiemiananniu/meirijiangl").gameObject;
		this.m_BtnDescription = base.transform.Find("shuoming/shuoming_icon").gameObject;
		this.m_BtnAddTimes = base.transform.Find("tiaozhancizhu/plus").gameObject;
		this.m_BtnTowerBox = base.transform.Find("huadongquyu").gameObject;
		// Enlarges the drag area's collider to 500 x 650 so the whole tower view catches drags and
		// clicks.
		this.m_BtnTowerBox.GetComponent<BoxCollider>().size = new Vector3(500f, 650f, 1f);
		UIEventListener.Get(this.m_BtnTowerBox).onDrag = new UIEventListener.VectorDelegate(this.BtnDrag);
		UIEventListener.Get(this.m_BtnTowerBox).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		// Alpha 0.01 keeps the drag-area sprite practically invisible while it is still drawn.
		this.m_BtnTowerBox.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0.01f);
		// Hidden template for opponent name tags; setNameInfo clones it.
		this.m_uiHeroName = base.transform.Find("duishouxianshi").gameObject;
		this.m_uiHeroName.SetActive(false);
		UILabel label = this.m_uiHeroName.transform.Find("duishoumingzi").GetComponent<UILabel>();
		label.fontSize = 20;
		label.overflowMethod = UILabel.Overflow.ResizeFreely;
		label = this.m_uiHeroName.transform.Find("duishoumingci").GetComponent<UILabel>();
		label.fontSize = 24;
		label.overflowMethod = UILabel.Overflow.ResizeFreely;
		this.m_CDTimeLabel = base.transform.Find("chongzhi/mobai/zhujie_weizi").GetComponent<UILabel>();
		this.m_BtnClearCD = base.transform.Find("chongzhi/siliao").gameObject;
		this.m_BtnDefTeam = base.transform.Find("zhenrong/anniu/fangshou").gameObject;
		this.m_BtnScoreReward = base.transform.Find("jiemiananniu/jiangli").gameObject;
		UIEventListener.Get(this.m_BtnBack).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		UIEventListener.Get(this.m_BtnReport).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		UIEventListener.Get(this.m_BtnShop).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		UIEventListener.Get(this.m_BtnReward).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		UIEventListener.Get(this.m_BtnRefresh).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		UIEventListener.Get(this.m_BtnDescription).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		UIEventListener.Get(this.m_BtnAddTimes).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		UIEventListener.Get(this.m_BtnClearCD).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		UIEventListener.Get(this.m_BtnDefTeam).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		UIEventListener.Get(this.m_BtnScoreReward).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		UIEventListener.Get(this.m_BtnCheckReward).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		UIEventListener.Get(base.transform.Find("kongbai").gameObject).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		this.m_BtnPlayers = new List<GameObject>();
		GameObject playerButton = base.transform.Find("qiansanming/jinse/1").gameObject;
		this.m_BtnPlayers.Add(playerButton);
		UIEventListener.Get(playerButton).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		playerButton = base.transform.Find("qiansanming/yingse/2").gameObject;
		this.m_BtnPlayers.Add(playerButton);
		UIEventListener.Get(playerButton).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		playerButton = base.transform.Find("qiansanming/tongse/3").gameObject;
		this.m_BtnPlayers.Add(playerButton);
		UIEventListener.Get(playerButton).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		this.m_ModelCamera = UI_ArenaItem.GetArenaItem().transform.Find("Main_Camera").gameObject;
		// Field of view scales with how much taller the screen is than 16:9. Example: 1920x1080
		// gives ((1.0 - 1) * 0.5 + 1) * 5 = 5; 1024x768 gives ((1.333 - 1) * 0.5 + 1) * 5 ≈ 5.83.
		this.m_ModelCamera.GetComponent<Camera>().fieldOfView = ((1.7777778f / (float)Screen.width * (float)Screen.height - 1f) * 0.5f + 1f) * 5f;
		this.m_ModTower2 = UI_ArenaItem.GetArenaItem().transform.Find("Arena_tower/Arena_tower2").gameObject;
		this.m_ModTower3 = UI_ArenaItem.GetArenaItem().transform.Find("Arena_tower/Arena_tower3").gameObject;
		// Tower3 is only a template; CreateTowerMod clones it into visible segments.
		this.m_ModTower3.SetActive(false);
		GameObject iconTemplate = base.transform.Find("zhenrong/icon").gameObject;
		// Gap between icons comes from the x distance to the icon_pos marker in the prefab.
		float iconSpacing = base.transform.Find("zhenrong/icon_pos").localPosition.x - iconTemplate.transform.localPosition.x;
		iconTemplate.SetActive(false);
		// Six copies, one per defence-team slot read in SetDefTeam.
		for (int i = 0; i < 6; i++)
		{
			GameObject icon = UnityEngine.Object.Instantiate(iconTemplate) as GameObject;
			icon.transform.parent = iconTemplate.transform.parent;
			icon.transform.localScale = Vector3.one;
			icon.transform.localPosition = iconTemplate.transform.localPosition + new Vector3(iconSpacing * (float)i, 0f, 0f);
			this.m_DefObjList.Add(icon);
		}
	}
	
	/// <summary>
	/// Runs the scene raycast only if a click on the drag area came first, and clears the flag so
	/// each click triggers it once.
	/// </summary>
	private void OnTouchUp(Gesture act)
	{
		if (this.m_ClickFlag)
		{
			this.m_ClickFlag = false;
			this.ClickOnMod(act.position);
		}
	}
	
	private void returnBack()
	{
		UIManager.ReturnLastUI(this, null, true);
	}
	
	/// <summary>
	/// Dispatches by comparing the sender with the cached buttons; several branches load UI assets
	/// asynchronously and act in the callback.
	/// </summary>
	private void BtnClick(GameObject obj)
	{
		if (obj == this.m_BtnBack)
		{
			this.returnBack();
		}
		else if (obj == this.m_BtnReport)
		{
			this.GetWarReport(true);
		}
		else if (obj == this.m_BtnTowerBox)
		{
			this.m_ClickFlag = true;
		}
		else if (obj == this.m_BtnClearCD)
		{
			// Cost is for the next purchase of item 23, looked up with the count already bought
			// plus one.
			base.StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel3.GetResName(), delegate
			{
				int vipCountByKey = PlayerData.GetVipCountByKey(23);
				int costByTypeAndTimes = GameData.GetCostByTypeAndTimes(23, vipCountByKey + 1);
				UI_ConfirmDialogModel3 confirmDialogModel = UIManager.GetConfirmDialogModel3();
				confirmDialogModel.InitUI(GameData.GetLocalText("UI_Arena", "ClearCD"), string.Format(GameData.GetLocalText("UI_Arena", "ClearCDCost"), costByTypeAndTimes), GameData.GetLocalText("UI_Arena", "Reset"), costByTypeAndTimes, CoinTypeInfo.diamond, delegate
				{
					// Re-checks the cooldown when the player confirms, because it may have run out
					// while the dialog was open.
					if (PlayerData.PvpTargetList.PvPCD - PlayerData.SystemTime > 0L)
					{
						this.ClearPVPCD();
					}
					else
					{
						UI_Tips.MessageHint(null, GameData.GetLocalText("UI_Arena", "noNeedDiamon"));
						UIManager.DestroyConfirmDialogModel3();
					}
				}, null);
			}, null));
		}
		else if (obj == this.m_BtnDefTeam || obj == base.transform.Find("kongbai").gameObject)
		{
			List<string> resName = UI_Formation_ArenaDef.GetResName();
			base.StartCoroutine(UICommon.LoadUIRes(resName, delegate
			{
				UI_Formation_ArenaDef m_Formation = UIManager.GetFormationArenaDef();
				// The static mode must be set before the formation is shown.
				UI_SkipComboSkill.s_FromType = FromType.PVPDef;
				m_Formation.ShowFormation(delegate
				{
					m_Formation.SetFormation();
					m_Formation.SetScrollViewDepth();
				});
			}, null));
		}
		else if (obj == this.m_BtnCheckReward)
		{
			Debug.Log("m_BtnCheckReward");
			List<string> resName = UI_ArenaRank.GetResName();
			base.StartCoroutine(UICommon.LoadUIRes(resName, delegate
			{
				UIManager.GetArenaRank();
			}, null));
		}
		else if (obj == this.m_BtnShop)
		{
			// Shop 3's cached item list is fetched again when it is missing or its refresh time
			// has passed; otherwise the shop opens from the cache.
			PELVATIA_ShopInfo pelvatia_ShopInfo = null;
			if (PlayerData.ShopInfo.ContainsKey(3))
			{
				pelvatia_ShopInfo = PlayerData.ShopInfo[3];
			}
			if (pelvatia_ShopInfo == null || PlayerData.SystemTime >= pelvatia_ShopInfo.NextRefreshTime)
			{
				this.GetShopItems();
			}
			else
			{
				List<string> resName = UI_Shop.GetResName();
				base.StartCoroutine(UICommon.LoadUIRes(resName, delegate
				{
					UIManager.GetShop().InitData(3);
					// Destroys the 3D scene and registers this screen as the one to return to
					// before the arena UI itself is destroyed.
					UnityEngine.Object.Destroy(UI_ArenaItem.GetArenaItem());
					UIManager.AddLastUI<UI_Arena>();
					UIManager.DestroyArenaMain();
				}, null));
			}
		}
		else if (obj == this.m_BtnReward)
		{
			List<string> resName = UI_ArenaRankReward.GetResName();
			base.StartCoroutine(UICommon.LoadUIRes(resName, delegate
			{
				UI_ArenaRankReward arenaRankReward = UIManager.GetArenaRankReward();
				arenaRankReward.InitData(GameData.GetAllArenaRankReward());
				UIManager.AddLastUI<UI_Arena>();
				UIManager.DestroyArenaMain();
			}, null));
		}
		else if (obj == this.m_BtnScoreReward)
		{
			Debug.Log("m_BtnScoreReward");
			List<string> resName = UI_ArenaScoreReward.GetResName();
			base.StartCoroutine(UICommon.LoadUIRes(resName, delegate
			{
				UI_ArenaScoreReward arenaScoreReward = UIManager.GetArenaScoreReward();
				arenaScoreReward.InitData();
				NGuiHelper.NGuiPopup(arenaScoreReward.gameObject, null);
			}, null));
		}
		else if (obj == this.m_BtnRefresh)
		{
			// Example: after five quick refreshes at times 10000-10004 the window is
			// [10000..10004]; a sixth at 10005 gives 10005 - 10000 = 5, not over 5000, so the hint
			// is shown.
			long firstClickTime = this.m_ClickTime[0];
			long systemTime = PlayerData.SystemTime;
			if (systemTime - firstClickTime > 5000L)
			{
				this.m_ClickTime.RemoveAt(0);
				this.m_ClickTime.Add(PlayerData.SystemTime);
				this.PvpTargetList();
			}
			else
			{
				UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_Arena", "TakeBreak"));
			}
		}
		else if (obj == this.m_BtnDescription)
		{
			base.StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName(), delegate
			{
				UIManager.GetGameIntroduction().InitData("UI_Arena");
			}, null));
		}
		else if (obj == this.m_BtnAddTimes)
		{
			// Buying attempts needs the VIP level from GameData; at VIP 15 a different hint is
			// shown.
			if (GameData.GetPvPAddTimeOpenVipLevel() > PlayerData.VipLevel)
			{
				if (PlayerData.VipLevel == 15)
				{
					UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_Arena", "BuyTimesMax"));
				}
				else
				{
					UI_Tips.MessageHint(base.gameObject, string.Format(GameData.GetLocalText("UI_Arena", "NeedVip"), GameData.GetPvPAddTimeOpenVipLevel()));
				}
			}
			else if (PlayerData.PvPPower >= 5)
			{
				UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_Arena", "TimesMax"));
			}
			else
			{
				// With the index at -1, the PvpBattleResult(3) call that AddPVPTimes makes after a
				// purchase sends no request.
				this.m_ClickHeroIndex = -1;
				int vipCountByKey = PlayerData.GetVipCountByKey(3);
				int cost = GameData.GetCostByTypeAndTimes(3, vipCountByKey + 1);
				// Captured so the dialog text shows how many purchases were already made.
				int count = vipCountByKey;
				base.StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel3.GetResName(), delegate
				{
					UIManager.GetConfirmDialogModel3().InitUI(GameData.GetLocalText("UI_Arena", "BuyTimes"), string.Format(GameData.GetLocalText("UI_Arena", "BuyTimesCost"), cost, count), GameData.GetLocalText("UI_Arena", "Buy"), cost, CoinTypeInfo.diamond, delegate
					{
						// Diamonds are checked before any request; too few opens the recharge
						// prompt instead.
						if (cost > PlayerData.Diamond)
						{
							UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(null);
						}
						else
						{
							this.AddPVPTimes();
						}
					}, null);
				}, null));
			}
		}
		else if (obj == this.m_BtnPlayers[0])
		{
			// Top-three buttons only move the camera: rank 1 to the highest stop, ranks 2 and 3 to
			// the middle stop.
			this.m_TorgetY = this.LocalPos2.y;
		}
		else if (obj == this.m_BtnPlayers[1])
		{
			this.m_TorgetY = this.LocalPos1.y;
		}
		else if (obj == this.m_BtnPlayers[2])
		{
			this.m_TorgetY = this.LocalPos1.y;
		}
	}
	
	private void setPvPPowerLabel()
	{
		// Shows remaining attempts out of 5; Update calls this every frame.
		UILabel costLabel = base.transform.Find("tiaozhancizhu/cost1").GetComponent<UILabel>();
		costLabel.text = PlayerData.PvPPower + "/5";
	}
	
	/// <summary>
	/// Skips destruction on the first call, when m_ModHeroList is still null, then always starts
	/// with empty lists; the player's own avatar is not destroyed here.
	/// </summary>
	private void DestroyAll()
	{
		if (this.m_ModHeroList != null)
		{
			for (int i = 0; i < this.m_ModHeroList.Count; i++)
			{
				UnityEngine.Object.Destroy(this.m_ModHeroList[i]);
			}
			for (int j = 0; j < this.m_HeroNameList.Count; j++)
			{
				UnityEngine.Object.Destroy(this.m_HeroNameList[j]);
			}
			for (int k = 0; k < this.m_CopyTowerList.Count; k++)
			{
				UnityEngine.Object.Destroy(this.m_CopyTowerList[k]);
			}
			UnityEngine.Object.Destroy(this.m_uiPlayerNameInfo);
		}
		this.m_ModHeroList = new List<GameObject>();
		this.m_HeroNameList = new List<GameObject>();
		this.m_CopyTowerList = new List<GameObject>();
	}
	
	/// <summary>
	/// Ascending by Rank, so rank 1 sorts first.
	/// </summary>
	private static int sortedFunc(NTM_Target info1, NTM_Target info2)
	{
		if (info1.Rank > info2.Rank)
		{
			return 1;
		}
		if (info1.Rank < info2.Rank)
		{
			return-1;
		}
		return 0;
	}
	
	/// <summary>
	/// Rebuilds the whole scene from PlayerData.PvpTargetList; it expects the arena item and the
	/// hero model bundles to be loaded already.
	/// </summary>
	public void InitData()
	{
		PlayerData.ArenaTopRank = PlayerData.PvpTargetList.TopRank;
		this.DestroyAll();
		this.m_heroID10 = new List<NTM_Target>(PlayerData.PvpTargetList.Top10List);
		// With no target list, m_heroIDList keeps whatever it held before.
		if (PlayerData.PvpTargetList.TargetList != null)
		{
			this.m_heroIDList = new List<NTM_Target>(PlayerData.PvpTargetList.TargetList);
			this.m_heroIDList.Sort(new Comparison<NTM_Target>(UI_Arena.sortedFunc));
		}
		this.m_ModTower2 = UI_ArenaItem.GetArenaItem().transform.Find("Arena_tower/Arena_tower2").gameObject;
		this.m_CopyTowerList = new List<GameObject>();
		this.m_ModPosList = new List<GameObject>();
		this.m_ModPosList.Add(this.m_ModTower2.transform.Find("pos0").gameObject);
		this.m_ModPosList.Add(this.m_ModTower2.transform.Find("pos1").gameObject);
		this.m_ModPosList.Add(this.m_ModTower2.transform.Find("pos2").gameObject);
		// A rank of 0 or less is stored as 99999, so an unranked player takes the "outside top 10"
		// path everywhere.
		if (PlayerData.PvpTargetList.Rank <= 0)
		{
			PlayerData.PvpTargetList.Rank = 99999;
		}
		int rank = PlayerData.PvpTargetList.Rank;
		// segmentEnd is 18. Outside the top 10, segments 4-17 are built: slot rules give 7 slots
		// from 4-10 and 4 from 14-17, plus 3 from tower2, for 14 slots (top 10 in 0-9, targets in
		// 10-13). In the top 10, segments 4-11 give 7 slots, 10 in total.
		int segmentEnd = 13 + this.MiddleTower + 2;
		if (rank > 10)
		{
			for (int i = 4; i < segmentEnd; i++)
			{
				this.CreateTowerMod(i);
			}
			this.m_TowerHeightY = 230.9f;
		}
		else
		{
			for (int j = 4; j < 12; j++)
			{
				this.CreateTowerMod(j);
			}
			this.m_TowerHeightY = 288.78f;
		}
		// Top-10 models are named "ten" + rank and registered with Type 1.
		for (int k = 0; k < this.m_heroID10.Count; k++)
		{
			this.CreateHeroMod(this.m_heroID10[k], this.m_ModPosList[k], 1, "ten");
		}
		// Targets are placed only when ranked outside the top 10, named "three" + rank and
		// registered with Type 2.
		if (rank > 10)
		{
			for (int l = 0; l < this.m_heroIDList.Count; l++)
			{
				this.CreateHeroMod(this.m_heroIDList[l], this.m_ModPosList[l + 10], 2, "three");
			}
		}
		// setTop3 reads the first three entries, so Top10List needs at least three.
		this.setTop3(this.m_heroID10);
		this.m_ModelCamera = UI_ArenaItem.GetArenaItem().transform.Find("Main_Camera").gameObject;
		GameObject playerPos = this.m_ModelCamera.transform.Find("Arena_tower/pos").gameObject;
		// Ranks 1-3 hide the player's avatar and big name tag.
		if (rank < 4)
		{
			playerPos.transform.parent.gameObject.SetActive(false);
			base.transform.Find("darenwu").gameObject.SetActive(false);
		}
		else
		{
			// A target already set by a click or refresh is kept.
			if (this.m_TorgetY < 0f)
			{
				this.m_TorgetY = this.m_TowerHeightY;
			}
			// Creates m_uiPlayerMod, which the lines below read to place the name tag.
			this.ResetTeamLeaderMod();
			UILabel nameLabel = base.transform.Find("darenwu/mingzi").GetComponent<UILabel>();
			nameLabel.text = PlayerData.NickName;
			nameLabel.transform.localPosition = Vector3.zero;
			UILabel rankLabel = base.transform.Find("darenwu/mingci").GetComponent<UILabel>();
			rankLabel.text = string.Format(GameData.GetLocalText("UI_Arena", "Rank"), PlayerData.PvpTargetList.Rank);
			NGuiHelper.SetLabelFont(rankLabel, 1, Color.black, "FZHTJW");
			rankLabel.transform.localPosition = new Vector3(120f, -120f, 0f);
			base.transform.Find("darenwu/wenzi_bg_FBarH").localPosition = new Vector3(0f, 0f, 0f);
			// Converts screen pixels to NGUI units on an 1136-wide reference, measured from screen
			// centre. Example: screenPos.x = 960 on a 1280-wide screen gives (960-640)*0.8875 = 284.
			float unitsPerPixel = 1136f / (float)Screen.width;
			// Anchors the player's name tag over point 2 of the avatar's point list.
			BattleHero_PointsInfo pointsInfo = this.m_uiPlayerMod.GetComponent<BattleHero_PointsInfo>();
			Vector3 screenPos = this.m_ModelCamera.GetComponent<Camera>().WorldToScreenPoint(pointsInfo.PointsArray[2].position);
			base.transform.Find("darenwu").transform.localPosition = new Vector3((screenPos.x - (float)(Screen.width / 2)) * unitsPerPixel, (screenPos.y - (float)(Screen.height / 2)) * unitsPerPixel, -1f);
		}
		this.SetDefTeam();
		this.SetClearCDCost(PlayerData.GetVipCountByKey(23));
		// Hidden to match m_IsCanChallenge = true; SetCDTime shows it on the next frame if a
		// cooldown is running.
		base.transform.Find("chongzhi").gameObject.SetActive(false);
		this.m_IsCanChallenge = true;
	}
	
	/// <summary>
	/// Type picks the role: 1 top-10 hero and 2 target (both added to m_ModHeroList with a name
	/// tag), 3 the player's avatar beside the camera, 4 the player's model placed into their top-10
	/// slot.
	/// </summary>
	private void CreateHeroMod(NTM_Target heroInfo, GameObject pos, int Type, string objName = "")
	{
		float modelScale = 1.3f;
		// If loading fails, model is null. The Type branches below still dereference it.
		GameObject model = ResourceMgr.CreateGameObject(HeroWrapper.FindHero3DPath(heroInfo.Leader), pos.transform, false, false, true, false);
		if (model != null)
		{
			model.transform.parent = pos.transform;
			ModelHelper.ChangeWeapon(model.transform, heroInfo.Leader, heroInfo.WeaponStar, false);
			model.transform.localPosition = Vector3.zero;
			model.transform.localRotation = Quaternion.Euler(new Vector3(0f, 35f, 0f));
			// This name is what ClickOnMod compares the raycast hit against.
			model.name = objName + heroInfo.Rank;
			List<string> anims = new List<string>
			{
				"standZD"
			};
			for (int i = 0; i < anims.Count; i++)
			{
				model.animation.Play(anims[i]);
				model.animation.wrapMode = WrapMode.Once;
			}
			// The "standZD" animation is replayed forever on the model.
			iAction.AddAction(model, new ActionForever(new ActionPlayModelAnim(model, anims)));
		}
		else
		{
			Debug.LogError("Find Hero Mod failed");
		}
		if (Type == 4)
		{
			// Type 4 overwrites the existing entry at rank-1, so the top-10 models must already be
			// in the list.
			this.m_ModHeroList[heroInfo.Rank - 1] = model;
			// Negating z mirrors the model before the uniform 1.3 scale.
			model.transform.localScale = new Vector3(model.transform.localScale.x, model.transform.localScale.y, -model.transform.localScale.z) * modelScale;
		}
		else if (Type < 3)
		{
			// Added in step with the name tag from setNameInfo so both lists share indexes.
			this.m_ModHeroList.Add(model);
			this.setNameInfo(heroInfo, Type, 100);
			model.transform.localScale = new Vector3(model.transform.localScale.x, model.transform.localScale.y, -model.transform.localScale.z) * modelScale;
		}
		else
		{
			// The avatar is scaled without mirroring and turned to 120 degrees.
			model.transform.localScale *= modelScale;
			model.transform.localRotation = Quaternion.Euler(new Vector3(0f, 120f, 0f));
			this.m_uiPlayerMod = model;
		}
	}
	
	/// <summary>
	/// Index defaults to 100, which gives a new clone unless more than 100 tags exist;
	/// AddWorshipById passes a real index to refresh an existing tag.
	/// </summary>
	private void setNameInfo(NTM_Target HeroInfo, int Type, int Index = 100)
	{
		GameObject nameTag;
		if (this.m_HeroNameList.Count > Index)
		{
			nameTag = this.m_HeroNameList[Index];
		}
		else
		{
			nameTag = (UnityEngine.Object.Instantiate(this.m_uiHeroName) as GameObject);
			nameTag.transform.parent = this.m_uiHeroName.transform.parent;
			nameTag.transform.localScale = Vector3.one;
			nameTag.SetActive(true);
			nameTag.name = "enemy" + Index;
		}
		UILabel rankLabel = nameTag.transform.Find("duishoumingci").GetComponent<UILabel>();
		rankLabel.effectStyle = UILabel.Effect.Outline;
		rankLabel.text = string.Format(GameData.GetLocalText("UI_Arena", "Rank"), HeroInfo.Rank);
		NGuiHelper.SetLabelFont(rankLabel, "FZHTJW");
		UILabel nameLabel = nameTag.transform.Find("duishoumingzi").GetComponent<UILabel>();
		nameLabel.text = HeroInfo.Name;
		// For the types used here the worship count is hidden and the rank label shifted by (-80,
		// -80).
		if (Type < 3)
		{
			UILabel worshipLabel = nameTag.transform.Find("mobaicishu").GetComponent<UILabel>();
			worshipLabel.gameObject.SetActive(false);
			rankLabel.transform.localPosition += new Vector3(-80f, -80f, 0f);
			// Type 0 only refreshes a tag and does not add it again.
			if (Type > 0)
			{
				this.m_HeroNameList.Add(nameTag);
			}
		}
	}
	
	/// <summary>
	/// Stacks tower segments downward from the template, 9.5 units per index above 4; example:
	/// index 6 sits 19 units below the template.
	/// </summary>
	private void CreateTowerMod(int index)
	{
		this.m_ModTower3 = UI_ArenaItem.GetArenaItem().transform.Find("Arena_tower/Arena_tower3").gameObject;
		GameObject segment = UnityEngine.Object.Instantiate(this.m_ModTower3) as GameObject;
		segment.SetActive(true);
		segment.transform.parent = this.m_ModTower3.transform.parent;
		segment.transform.localScale = Vector3.one;
		segment.transform.localRotation = this.m_ModTower3.transform.localRotation;
		segment.transform.localPosition = this.m_ModTower3.transform.localPosition - new Vector3(0f, 9.5f * (float)(index - 4), 0f);
		// With MiddleTower 3, indexes 11-13 get no slot and indexes 19 and above get none; odd
		// indexes use pos1, even ones pos2.
		if ((index < 11 || index > 10 + this.MiddleTower) && index < 10 + this.MiddleTower + 4 + 2)
		{
			if (index % 2 == 1)
			{
				this.m_ModPosList.Add(segment.transform.Find("pos1").gameObject);
			}
			else
			{
				this.m_ModPosList.Add(segment.transform.Find("pos2").gameObject);
			}
		}
		// Every segment is tracked so DestroyAll can remove it.
		this.m_CopyTowerList.Add(segment);
	}
	
	/// <summary>
	/// Fills the three top-rank buttons with the leader icons of the first three entries, in list
	/// order.
	/// </summary>
	private void setTop3(List<NTM_Target> heroID10)
	{
		for (int i = 0; i < 3; i++)
		{
			UISprite leaderIcon = this.m_BtnPlayers[i].transform.parent.Find("duizhangtouxiang1").GetComponent<UISprite>();
			NGuiHelper.ChangeIconByID(leaderIcon, heroID10[i].Leader, string.Empty, false, false);
			NGuiHelper.SetSpriteMask2(leaderIcon, "mask_MainUI");
		}
	}
	
	/// <summary>
	/// Returns true when no cooldown remains; otherwise shows the time left and returns false.
	/// </summary>
	private bool InCDCheck()
	{
		long timeLeft = PlayerData.PvpTargetList.PvPCD - PlayerData.SystemTime;
		if (timeLeft > 0L)
		{
			UI_Tips.MessageHint(null, this.FormatTime(timeLeft));
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Picks a model by the name of the transform the ray hits; a hit on anything unnamed this way
	/// does nothing.
	/// </summary>
	private void ClickOnMod(Vector3 pos)
	{
		Ray ray = this.m_ModelCamera.GetComponent<Camera>().ScreenPointToRay(pos);
		RaycastHit raycastHit;
		if (Physics.Raycast(ray, out raycastHit))
		{
			// Outside the top 10, targets can be challenged and top-10 heroes only worshipped.
			if (PlayerData.PvpTargetList.Rank > 10)
			{
				for (int i = 0; i < this.m_heroIDList.Count; i++)
				{
					if (raycastHit.transform.name.Equals("three" + this.m_heroIDList[i].Rank))
					{
						if (!this.InCDCheck())
						{
							return;
						}
						// Targets are sorted by rank, so position i maps to index 2 - i. Example:
						// targets ranked 15, 20 and 25; clicking rank 15 (i = 0) sends index 2,
						// rank 25 sends 0.
						this.m_ClickHeroIndex = 2 - i;
						this.PvpTargetInfo(2 - i);
						return;
					}
				}
				for (int j = 0; j < this.m_heroID10.Count; j++)
				{
					if (raycastHit.transform.name.Equals("ten" + this.m_heroID10[j].Rank))
					{
						this.Worship(j);
						return;
					}
				}
			}
			else
			{
				// In the top 10, clicking your own model worships; any other sends index k + 1 if
				// the cooldown allows.
				for (int k = 0; k < this.m_heroID10.Count; k++)
				{
					if (raycastHit.transform.name.Equals("ten" + this.m_heroID10[k].Rank))
					{
						this.m_ClickHeroIndex = k + 1;
						if (this.m_heroID10[k].Pid == PlayerData.PID)
						{
							this.Worship(k);
						}
						else if (this.InCDCheck())
						{
							this.PvpTargetInfo(k + 1);
						}
						return;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Places the camera 0.01 below m_TowerHeightY, so it reads the value InitData set.
	/// </summary>
	private void Start()
	{
		EasyTouch.On_TouchUp += new EasyTouch.TouchUpHandler(this.OnTouchUp);
		this.m_shipList = new List<GameObject>();
		this.m_ModelCamera.transform.localPosition = new Vector3(this.LocalPos.x, this.m_TowerHeightY - 0.01f, this.LocalPos.z);
		UIManager.SetDepth(base.transform.Find("chongzhi").gameObject);
	}
	
	/// <summary>
	/// Saves the current ambient light, hides the town scene, sets white ambient light and loads
	/// the arena light map.
	/// </summary>
	private void OnEnable()
	{
		this.m_RenderSettingColor = RenderSettings.ambientLight;
		Town_Manager.SceneCtrl.ShowAll(false);
		RenderSettings.ambientLight = new Color(1f, 1f, 1f);
		List<string> list = new List<string>();
		list.Add("LightMap/anera/LightmapFar-0");
		UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(list, delegate
		{
			LightMapMgr.SetLightMap("LightMap/anera/LightmapFar-0");
		}));
	}
	
	/// <summary>
	/// Interpolates camera x and z by height between the three stops. Example: y 335.55 is halfway
	/// from 326.6 to 344.5, giving x -3.995 and z -163.45. Below LocalPos or above LocalPos2 x and
	/// z stay unchanged.
	/// </summary>
	private void setTop3Camera(Transform transform)
	{
		Vector3 position = new Vector3();
		if (transform.localPosition.y > this.LocalPos.y && transform.localPosition.y <= this.LocalPos1.y)
		{
			float t = (transform.localPosition.y - this.LocalPos.y) / (this.LocalPos1.y - this.LocalPos.y);
			position = new Vector3(this.LocalPos.x + t * (this.LocalPos1.x - this.LocalPos.x), transform.localPosition.y, this.LocalPos.z + t * (this.LocalPos1.z - this.LocalPos.z));
		}
		else if (transform.localPosition.y > this.LocalPos1.y && transform.localPosition.y <= this.LocalPos2.y)
		{
			float t2 = (transform.localPosition.y - this.LocalPos1.y) / (this.LocalPos2.y - this.LocalPos1.y);
			position = new Vector3(this.LocalPos1.x + t2 * (this.LocalPos2.x - this.LocalPos1.x), transform.localPosition.y, this.LocalPos1.z + t2 * (this.LocalPos2.z - this.LocalPos1.z));
		}
		else
		{
			position = transform.localPosition;
		}
		this.m_ModelCamera.transform.localPosition = position;
	}
	
	/// <summary>
	/// In the 249-282.2 band the target is pushed to the band edge in the direction of travel and 1
	/// is returned to speed up Update's step. Example: camera at 260, target 265 becomes 282.2.
	/// </summary>
	private float setMidllePartCamera(float height)
	{
		if (height > 249f && height < 282.2f)
		{
			if (this.m_TorgetY > height)
			{
				if (this.m_TorgetY < 282.2f)
				{
					this.m_TorgetY = 282.2f;
				}
			}
			else if (this.m_TorgetY > 249f)
			{
				this.m_TorgetY = 249f;
			}
			return 1f;
		}
		return 0f;
	}
	
	/// <summary>
	/// Dragging down (negative delta.y) raises the target. Near a stop (within 5) it jumps to the
	/// next stop; otherwise it moves by 0.12 per unit for fast drags (over 20) or 0.05 for slow
	/// ones, e.g. delta.y -30 adds 3.6.
	/// </summary>
	private void BtnDrag(GameObject go, Vector2 delta)
	{
		if (go == this.m_BtnTowerBox)
		{
			float localY = this.m_ModelCamera.transform.localPosition.y;
			if (Mathf.Abs(localY - this.LocalPos2.y) < 5f)
			{
				if (-delta.y > 0f)
				{
					this.m_TorgetY = this.LocalPos2.y;
				}
				else
				{
					this.m_TorgetY = this.LocalPos1.y;
				}
			}
			else if (Mathf.Abs(localY - this.LocalPos1.y) < 5f)
			{
				if (-delta.y > 0f)
				{
					this.m_TorgetY = this.LocalPos2.y;
				}
				else
				{
					this.m_TorgetY = this.LocalPos.y;
				}
			}
			else if (Mathf.Abs(localY - this.LocalPos.y) < 5f && -delta.y > 0f)
			{
				this.m_TorgetY = this.LocalPos1.y;
			}
			else if (Mathf.Abs(delta.y) > 20f)
			{
				this.m_TorgetY += -delta.y * 0.12f;
			}
			else
			{
				this.m_TorgetY += -delta.y * 0.05f;
			}
			// Second pass keeps the target from skipping a stop: when sitting on a stop it is
			// redirected to the neighbour, and between stops it is clamped to the nearer bound.
			if (Mathf.Abs(localY - this.LocalPos2.y) < 0.1f)
			{
				if (this.m_TorgetY < this.LocalPos2.y)
				{
					this.m_TorgetY = this.LocalPos1.y;
				}
			}
			else if (Mathf.Abs(localY - this.LocalPos1.y) < 0.1f)
			{
				if (this.m_TorgetY > this.LocalPos1.y)
				{
					this.m_TorgetY = this.LocalPos2.y;
				}
				else
				{
					this.m_TorgetY = this.LocalPos.y;
				}
			}
			else if (Mathf.Abs(localY - this.LocalPos.y) < 0.1f)
			{
				if (this.m_TorgetY > this.LocalPos.y)
				{
					this.m_TorgetY = this.LocalPos1.y;
				}
			}
			else if (localY < this.LocalPos.y && this.m_TorgetY > this.LocalPos.y)
			{
				this.m_TorgetY = this.LocalPos.y;
			}
			else if (localY > this.LocalPos.y && localY < this.LocalPos1.y && this.m_TorgetY > this.LocalPos1.y)
			{
				this.m_TorgetY = this.LocalPos1.y;
			}
			else if (localY > this.LocalPos.y && localY < this.LocalPos1.y && this.m_TorgetY < this.LocalPos.y)
			{
				this.m_TorgetY = this.LocalPos.y;
			}
			else if (localY > this.LocalPos1.y && localY < this.LocalPos2.y && this.m_TorgetY < this.LocalPos1.y)
			{
				this.m_TorgetY = this.LocalPos1.y;
			}
			else if (localY > this.LocalPos1.y && localY < this.LocalPos2.y && this.m_TorgetY > this.LocalPos2.y)
			{
				this.m_TorgetY = this.LocalPos2.y;
			}
			else if (this.m_TorgetY < this.m_TowerHeightY)
			{
				this.m_TorgetY = this.m_TowerHeightY - 3f;
			}
		}
	}
	
	private void Update()
	{
		// The escape-key callback is registered again every frame.
		UIManager.SetEscapeCallback<UI_Arena>(delegate()
		{
			this.returnBack();
		});

		if (this.m_ModelCamera != null)
		{
			float localY = this.m_ModelCamera.transform.localPosition.y;
			// Step grows with distance. Example: target 300, camera 280 gives 0.6 + 20/20 = 1.6,
			// or 2.6 inside the 249-282.2 band.
			float step = 0.6f + Mathf.Abs(this.m_TorgetY - localY) / 20f + this.setMidllePartCamera(localY);
			// Snaps when within one step so the camera never overshoots.
			if (Mathf.Abs(this.m_TorgetY - localY) <= step)
			{
				this.m_ModelCamera.transform.localPosition = new Vector3(this.m_ModelCamera.transform.localPosition.x, this.m_TorgetY, this.m_ModelCamera.transform.localPosition.z);
				if (this.m_TorgetY < this.m_TowerHeightY)
				{
					this.m_TorgetY = this.m_TowerHeightY + 0.01f;
				}
			}
			else if (this.m_TorgetY > localY)
			{
				this.m_ModelCamera.transform.localPosition += new Vector3(0f, step, 0f);
			}
			else if (this.m_TorgetY < localY)
			{
				this.m_ModelCamera.transform.localPosition += new Vector3(0f, -step, 0f);
			}
			// After the height changes, x and z follow the stop path.
			this.setTop3Camera(this.m_ModelCamera.transform);
			for (int i = 0; i < 3; i++)
			{
				this.setIcoinEffect(localY, i);
			}
			// Tags are positioned by m_HeroNameList index over m_ModHeroList, so the two lists
			// must stay the same length and order.
			float unitsPerPixel = 1136f / (float)Screen.width;
			if (this.m_HeroNameList != null && this.m_ModPosList != null)
			{
				for (int j = 0; j < this.m_HeroNameList.Count; j++)
				{
					BattleHero_PointsInfo pointsInfo = this.m_ModHeroList[j].GetComponent<BattleHero_PointsInfo>();
					Vector3 screenPos = this.m_ModelCamera.GetComponent<Camera>().WorldToScreenPoint(pointsInfo.PointsArray[2].position);
					this.m_HeroNameList[j].transform.localPosition = new Vector3((screenPos.x - (float)(Screen.width / 2)) * unitsPerPixel, (screenPos.y - (float)(Screen.height / 2)) * unitsPerPixel, -1f);
					// The first three tags get their rank label offset scaled to the screen width.
					if (j < 3)
					{
						GameObject rankObj = this.m_HeroNameList[j].transform.Find("duishoumingci").gameObject;
						rankObj.transform.localPosition = new Vector3(100f * unitsPerPixel, -120f * unitsPerPixel, 0f);
					}
				}
			}
		}
		this.setPvPPowerLabel();
		this.SetCDTime();
		this.CreateShipMod();
		// Keeps trying the daily rank reward request until m_SendFlag clears.
		if (this.m_SendFlag)
		{
			this.sendRankReward();
		}
	}
	
	/// <summary>
	/// Updates the countdown label only while cooling down; the reset panel and refresh button
	/// change only when the state flips.
	/// </summary>
	private void SetCDTime()
	{
		this.m_CDTime = PlayerData.PvpTargetList.PvPCD - PlayerData.SystemTime;
		bool canChallenge = false;
		if (this.m_CDTime > 0L)
		{
			this.m_CDTimeLabel.text = this.FormatTime(this.m_CDTime);
			canChallenge = false;
		}
		else
		{
			canChallenge = true;
		}
		if (canChallenge != this.m_IsCanChallenge)
		{
			this.m_IsCanChallenge = canChallenge;
			base.transform.Find("chongzhi").gameObject.SetActive(!canChallenge);
			this.SetChangeBtnShow(canChallenge);
		}
	}
	
	private void SetChangeBtnShow(bool isShow)
	{
		base.transform.Find("jiemiananniu/huanyip").gameObject.SetActive(isShow);
		base.transform.Find("jiemiananniu/shuaxintubiao").gameObject.SetActive(isShow);
		base.transform.Find("jiemiananniu/huanyipi_wenzi").gameObject.SetActive(isShow);
	}
	
	/// <summary>
	/// Formats milliseconds as zero-padded minutes and seconds within the hour. Example: 125000 ms
	/// gives "02" and "05"; 3725000 ms (1 h 2 min 5 s) also gives 02:05.
	/// </summary>
	private string FormatTime(long longTime)
	{
		long minutes = longTime % 3600000L / 60000L;
		long seconds = longTime % 60000L / 1000L;
		string minutesText = minutes.ToString();
		string secondsText = seconds.ToString();
		if (minutes < 10L)
		{
			minutesText = "0" + minutes;
		}
		if (seconds < 10L)
		{
			secondsText = "0" + seconds;
		}
		return string.Format(GameData.GetLocalText("UI_Arena", "CDTime"), minutesText, secondsText);
	}
	
	/// <summary>
	/// Shows the cost of the next cooldown clear, for purchase count time + 1.
	/// </summary>
	private void SetClearCDCost(int time)
	{
		int costByTypeAndTimes = GameData.GetCostByTypeAndTimes(23, time + 1);
		UILabel costLabel = base.transform.Find("chongzhi/mobai/lbl").GetComponent<UILabel>();
		costLabel.text = costByTypeAndTimes.ToString();
	}
	
	/// <summary>
	/// Reads six defence slots, moves the non-zero hero ids to the front and shows one icon per id.
	/// Example: [0, 12, 0, 7, 0, 0] fills the first two icons with 12 and 7 and hides the rest.
	/// </summary>
	public void SetDefTeam()
	{
		List<int> arenaDefTeam = PlayerData.ArenaDefTeam;
		List<int> list = new List<int>();
		for (int i = 0; i < 6; i++)
		{
			if (arenaDefTeam[i] > 0)
			{
				list.Add(arenaDefTeam[i]);
			}
			this.m_DefObjList[i].SetActive(false);
		}
		for (int j = 0; j < list.Count; j++)
		{
			this.m_DefObjList[j].SetActive(true);
			UISprite icon = this.m_DefObjList[j].transform.Find("icon_di1").GetComponent<UISprite>();
			NGuiHelper.ChangeIconByID(icon, list[j], string.Empty, false, false);
			NGuiHelper.SetSpriteMask2(icon, "mask_MainUI");
		}
	}
	
	/// <summary>
	/// From hour 21 of PlayerData.SystemTime onward, sends the rank reward request once and clears
	/// the flag without waiting for the reply.
	/// </summary>
	private void sendRankReward()
	{
		long systemTime = PlayerData.SystemTime;
		if (GlobalTools.GetDayHour(systemTime) >= 21)
		{
			this.RankAward();
			this.m_SendFlag = false;
		}
	}
	
	/// <summary>
	/// Shows a top-rank button once the camera is more than 10 below its stop and grows it toward
	/// full size. Example: index 0 stops at 366; camera at 351 gives 15, scale (15 - 10.02) / 10 =
	/// 0.498 and rotation about -45.2.
	/// </summary>
	private void setIcoinEffect(float height, int index)
	{
		float[] stopHeights = new float[]
		{
			this.LocalPos2.y + 5f,
			this.LocalPos1.y + 5f,
			this.LocalPos1.y + 5f
		};
		float distanceBelow = stopHeights[index] - height;
		// Between 5 and 10 below, the button is visible at whatever scale it last had.
		if (distanceBelow > 5f)
		{
			this.m_BtnPlayers[index].transform.parent.gameObject.SetActive(true);
			if (distanceBelow > 10f)
			{
				float scale = Mathf.Min((distanceBelow - 10.02f) / 10f, 1f);
				this.m_BtnPlayers[index].transform.parent.localScale = new Vector3(scale, scale, scale);
				this.m_BtnPlayers[index].transform.parent.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -90f + 90f * scale));
			}
		}
		else
		{
			this.m_BtnPlayers[index].transform.parent.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Fetches a new opponent list; on success sets the camera target by the new rank (1 top stop,
	/// 2-3 middle stop, else the tower base) and rebuilds through MoveToTower.
	/// </summary>
	private void PvpTargetList()
	{
		HttpCmd cmd = HttpCmd.CmdPvpTargetList();
		base.StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("PvpTargetList: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_PvpTargetList pelvatia_PvpTargetList = GameJson.ToObject<PELVATIA_PvpTargetList>(strJson);
				if (pelvatia_PvpTargetList.rt == (int)HttpResult.Success)
				{
					PlayerData.PvpTargetList = pelvatia_PvpTargetList;
					Debug.Log("CDTime:" + PlayerData.PvpTargetList.PvPCD);
					if (PlayerData.PvpTargetList.Rank == 1)
					{
						this.m_TorgetY = this.LocalPos2.y;
					}
					else if (PlayerData.PvpTargetList.Rank < 4)
					{
						this.m_TorgetY = this.LocalPos1.y;
					}
					else
					{
						this.m_TorgetY = this.m_TowerHeightY;
					}
					this.MoveToTower();
				}
				else
				{
					Debug.Log(pelvatia_PvpTargetList.err);
				}
			}
		}, 0, 6f, true));
	}
	
	/// <summary>
	/// scale is how far up the camera is between the tower base and the top stop. Example: base
	/// 230.9, camera 296 gives (296 - 230.9) / 130.1 ≈ 0.5, so InitData runs after about 0.95 s.
	/// </summary>
	private void MoveToTower()
	{
		float scale = (this.m_ModelCamera.transform.localPosition.y - this.m_TowerHeightY) / (this.LocalPos2.y - this.m_TowerHeightY);
		List<int> list = new List<int>();
		if (PlayerData.PvpTargetList.TargetList != null)
		{
			for (int i = 0; i < PlayerData.PvpTargetList.TargetList.Length; i++)
			{
				list.Add(PlayerData.PvpTargetList.TargetList[i].Leader);
			}
		}
		for (int j = 0; j < PlayerData.PvpTargetList.Top10List.Length; j++)
		{
			list.Add(PlayerData.PvpTargetList.Top10List[j].Leader);
		}
		List<string> resName = UI_Arena.GetResName();
		// Hero model bundles for every target and top-10 leader are loaded before the rebuild.
		resName.AddRange(ModelHelper.GetPrefabPathList(list));
		UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(resName, delegate
		{
			iAction.AddAction(base.gameObject, new ActionSequence(new ActionBase[]
			{
				new ActionInterval(1.5f * scale + 0.2f),
				new ActionCallback(delegate()
				{
					UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_Arena", "ChangeEmemy"));
					this.InitData();
				})
			}));
		}));
	}
	
	/// <summary>
	/// Refreshes the opponent list after a battle result, then registers the arena for return and
	/// enters the replay stored in CurPVPBattleResult.
	/// </summary>
	private void PvpTargetList2()
	{
		HttpCmd cmd = HttpCmd.CmdPvpTargetList();
		base.StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("PvpTargetList: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_PvpTargetList pelvatia_PvpTargetList = GameJson.ToObject<PELVATIA_PvpTargetList>(strJson);
				if (pelvatia_PvpTargetList.rt == (int)HttpResult.Success)
				{
					PlayerData.PvpTargetList = pelvatia_PvpTargetList;
					Debug.Log("CDTime:" + PlayerData.PvpTargetList.PvPCD);
					UIManager.AddLastUI<UI_Arena>();
					StageWrapper.StageEnterPvP(PlayerData.CurPVPBattleResult.replay);
				}
				else
				{
					Debug.Log(pelvatia_PvpTargetList.err);
				}
			}
		}, 0, 6f, true));
	}
	
	/// <summary>
	/// Static entry point: shows loading, fetches the opponent list and builds the screen through
	/// AddHeroModle; CallBack2 runs only when the server answers with an error code, and a failed
	/// transport runs neither callback.
	/// </summary>
	public static void EnterArena(Action CallBack = null, Action CallBack2 = null)
	{
		UIManager.GetLoading().StartLoadModule(2f, 2, -1);
		HttpCmd cmd = HttpCmd.CmdPvpTargetList();
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("PvpTargetList: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_PvpTargetList pelvatia_PvpTargetList = GameJson.ToObject<PELVATIA_PvpTargetList>(strJson);
				if (pelvatia_PvpTargetList.rt == (int)HttpResult.Success)
				{
					PlayerData.PvpTargetList = pelvatia_PvpTargetList;
					Debug.Log("CDTime:" + PlayerData.PvpTargetList.PvPCD);
					UI_Arena.AddHeroModle(CallBack);
				}
				else
				{
					Debug.Log(pelvatia_PvpTargetList.err);
					if (CallBack2 != null)
					{
						CallBack2();
					}
				}
			}
		}, 0, 6f, true));
	}
	
	public void PvpTargetInfo(int index)
	{
		// Opens the info panel in challenge state; its camera callback hides this screen and the
		// 3D scene.
		base.StartCoroutine(UICommon.LoadUIRes(UI_ArenaInfo.GetResName(), delegate
		{
			UI_ArenaInfo arenaInfo = UIManager.GetArenaInfo();
			arenaInfo.SetArenaState(UI_ArenaInfo.ArenaState.Chanllenge, index);
			arenaInfo.SetMoveCamera1Callback(delegate
			{
				base.gameObject.SetActive(false);
				UI_ArenaItem.GetArenaItem().SetActive(false);
			});
			// Calls OnEnable again to re-apply ambient light and light map.
			this.OnEnable();
			arenaInfo.SetPlayerID(index);
		}, null));
	}
	
	/// <summary>
	/// Sends the result with m_ClickHeroIndex; on success it stores the new ranks, points and
	/// items, spends one attempt locally and chains into PvpTargetList2.
	/// </summary>
	public void PvpBattleResult(int type)
	{
		Debug.Log("Send PVP Result:" + 3 + " index" + this.m_ClickHeroIndex);
		if (this.m_ClickHeroIndex > -1)
		{
			HttpCmd cmd = HttpCmd.CmdPvpBattleResult(type, this.m_ClickHeroIndex);
			base.StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
			{
				Debug.Log("PvpBattleResult: " + strJson);
				if (ret == HttpResult.Success)
				{
					PELVATIA_PvpBattleResult pelvatia_PvpBattleResult = GameJson.ToObject<PELVATIA_PvpBattleResult>(strJson);
					if (pelvatia_PvpBattleResult.rt == (int)HttpResult.Success)
					{
						PlayerData.PvpTargetList.Rank = pelvatia_PvpBattleResult.Rank;
						PlayerData.PvpTargetList.TopRank = pelvatia_PvpBattleResult.TopRank;
						PlayerData.ArenaTopRank = pelvatia_PvpBattleResult.TopRank;
						PlayerData.ArenaPoint = pelvatia_PvpBattleResult.ArenaPoint;
						PlayerData.UpdateItemChange(pelvatia_PvpBattleResult.ItemChange, strJson);
						PlayerData.PvPPower--;
						PlayerData.CurPVPBattleResult = pelvatia_PvpBattleResult;
						this.PvpTargetList2();
					}
					else
					{
						Debug.Log(pelvatia_PvpBattleResult.err);
					}
				}
			}, 0, 6f, true));
		}
	}
	
	/// <summary>
	/// Hides this screen and registers it for return before showing the worship view for the top-10
	/// player at index.
	/// </summary>
	private void Worship(int index)
	{
		base.StartCoroutine(UICommon.LoadUIRes(UI_ArenaInfo.GetResName(), delegate
		{
			base.gameObject.SetActive(false);
			UIManager.AddLastUI<UI_Arena>();
			UI_ArenaInfo arenaInfo = UIManager.GetArenaInfo();
			arenaInfo.SetArenaState(UI_ArenaInfo.ArenaState.Worship, index);
			arenaInfo.SetMoveCamera1Callback(delegate
			{
				base.gameObject.SetActive(false);
				UI_ArenaItem.GetArenaItem().SetActive(false);
			});
			arenaInfo.SetPlayerID(this.m_heroID10[index].Pid);
		}, null));
	}
	
	/// <summary>
	/// Raises the worship count for every top-10 entry with this pid and refreshes its existing tag
	/// at the same index.
	/// </summary>
	public void AddWorshipById(int pid)
	{
		for (int i = 0; i < this.m_heroID10.Count; i++)
		{
			if (this.m_heroID10[i].Pid == pid)
			{
				this.m_heroID10[i].WorshipCount++;
				this.setNameInfo(this.m_heroID10[i], 0, i);
			}
		}
	}
	
	/// <summary>
	/// Collects target and top-10 leader ids, loads their model bundles with the arena assets, then
	/// builds the screen: InitData, the rank reward request, the camera target from rank, and
	/// finally CallBack.
	/// </summary>
	public static void AddHeroModle(Action CallBack = null)
	{
		List<int> list = new List<int>();
		if (PlayerData.PvpTargetList.TargetList != null)
		{
			for (int i = 0; i < PlayerData.PvpTargetList.TargetList.Length; i++)
			{
				list.Add(PlayerData.PvpTargetList.TargetList[i].Leader);
			}
		}
		for (int j = 0; j < PlayerData.PvpTargetList.Top10List.Length; j++)
		{
			list.Add(PlayerData.PvpTargetList.Top10List[j].Leader);
		}
		List<string> resName = UI_Arena.GetResName();
		resName.AddRange(ModelHelper.GetPrefabPathList(list));
		UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(resName, delegate
		{
			UI_ArenaItem.GetArenaItem();
			UI_Arena arenaMain = UIManager.GetArenaMain();
			arenaMain.InitData();
			arenaMain.RankAward();
			arenaMain.CheckRank();
			if (CallBack != null)
			{
				CallBack();
			}
		}));
	}
	
	/// <summary>
	/// Rank 1 aims at the top stop and ranks 2-3 at the middle stop; any other rank leaves the
	/// target unchanged.
	/// </summary>
	private void CheckRank()
	{
		int rank = PlayerData.PvpTargetList.Rank;
		if (rank == 1)
		{
			this.m_TorgetY = this.LocalPos2.y;
		}
		else if (rank < 4)
		{
			this.m_TorgetY = this.LocalPos1.y;
		}
	}
	
	/// <summary>
	/// Rebuilds the player's avatar from PlayerData; in the top 10 it also puts the player's own
	/// model in their slot, and in the top 3 their defence leader's icon.
	/// </summary>
	public void ResetTeamLeaderMod()
	{
		UILabel nameLabel = base.transform.Find("darenwu/mingzi").GetComponent<UILabel>();
		nameLabel.text = PlayerData.NickName;
		GameObject playerPos = this.m_ModelCamera.transform.Find("Arena_tower/pos").gameObject;
		NTM_Target ntm_Target = new NTM_Target();
		ntm_Target.Leader = PlayerData.Icon;
		ntm_Target.Rank = PlayerData.PvpTargetList.Rank;
		ntm_Target.WorshipCount = PlayerData.PvpTargetList.WorshipCount;
		ntm_Target.SkillBadge = HeroWrapper.GetHeroByID(PlayerData.Icon).SkillBadge;
		if (this.m_uiPlayerMod != null)
		{
			UnityEngine.Object.Destroy(this.m_uiPlayerMod);
		}
		this.CreateHeroMod(ntm_Target, playerPos, 3, string.Empty);
		if (ntm_Target.Rank < 11)
		{
			// Destroys the top-10 model at slot rank-1 before the Type 4 model takes its index.
			for (int i = 0; i < this.m_ModPosList[ntm_Target.Rank - 1].transform.childCount; i++)
			{
				UnityEngine.Object.Destroy(this.m_ModHeroList[ntm_Target.Rank - 1]);
			}
			this.CreateHeroMod(ntm_Target, this.m_ModPosList[ntm_Target.Rank - 1], 4, "ten");
		}
		if (ntm_Target.Rank < 4)
		{
			for (int i = 0; i < this.m_heroID10.Count; i++)
			{
				if (this.m_heroID10[i].Pid == PlayerData.PID)
				{
					// Only the player's own top-10 entry gets the defence leader as icon.
					this.m_heroID10[i].Leader = PlayerData.ArenaDefTeamLeader;
					break;
				}
			}
			this.setTop3(this.m_heroID10);
		}
	}
	
	/// <summary>
	/// Requests the rank reward state; on success after hour 21 it clears m_SendFlag and sets the
	/// reward button text.
	/// </summary>
	public void RankAward()
	{
		HttpCmd cmd = HttpCmd.CmdRankAward();
		base.StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("RankAward: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_RankAward pelvatia_RankAward = GameJson.ToObject<PELVATIA_RankAward>(strJson);
				if (pelvatia_RankAward.rt == (int)HttpResult.Success)
				{
					long systemTime = PlayerData.SystemTime;
					if (GlobalTools.GetDayHour(systemTime) >= 21)
					{
						this.m_SendFlag = false;
					}
					UILabel checkRewardLabel = base.transform.Find("jiemiananniu/chakanjiangli_wz").GetComponent<UILabel>();
					checkRewardLabel.text = GameData.GetLocalText("UI_Arena", "CheckReward");
				}
				else
				{
					Debug.Log(pelvatia_RankAward.err);
				}
			}
		}, 0, 6f, true));
	}
	
	/// <summary>
	/// Claims the daily rank reward, applies item changes, clears ArenaReward and shows the reward
	/// popup.
	/// </summary>
	private void GetRankAward()
	{
		HttpCmd cmd = HttpCmd.CmdGetRankAward();
		base.StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("GetRankAward: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_Worship pelvatia_Worship = GameJson.ToObject<PELVATIA_Worship>(strJson);
				if (pelvatia_Worship.rt == (int)HttpResult.Success)
				{
					PlayerData.UpdateItemChange(pelvatia_Worship.ItemChange, strJson);
					UILabel checkRewardLabel = base.transform.Find("jiemiananniu/chakanjiangli_wz").GetComponent<UILabel>();
					checkRewardLabel.text = GameData.GetLocalText("UI_Arena", "CheckReward");
					NGuiHelper.SetLabelStyle(checkRewardLabel, 2, Color.black, Color.white, Color.white, "FZHTJW");
					PlayerData.ArenaReward = 0;
					List<string> resName = UI_PvPDailyReward.GetResName();
					base.StartCoroutine(UICommon.LoadUIRes(resName, delegate
					{
						List<tbl_ArenaReward> arenaReward = GameData.GetArenaReward();
						tbl_ArenaReward tbl_ArenaReward = arenaReward[0];
						// Picks the reward row whose PlayerRank range contains m_GetRewardRank,
						// falling back to the first row; if ranges overlap the last match wins.
						for (int i = 0; i < arenaReward.Count; i++)
						{
							if (this.m_GetRewardRank >= arenaReward[i].PlayerRank[0] && this.m_GetRewardRank <= arenaReward[i].PlayerRank[1])
							{
								tbl_ArenaReward = arenaReward[i];
							}
						}
						UI_PvPDailyReward pvPDailyReward = UIManager.GetPvPDailyReward();
						pvPDailyReward.InitData(tbl_ArenaReward.Cointype, tbl_ArenaReward.Price, this.m_GetRewardRank, this.m_GetRewardDate);
						this.m_GetRewardRank = 0;
					}, null));
				}
				else
				{
					Debug.Log(pelvatia_Worship.err);
				}
			}
		}, 0, 6f, true));
	}
	
	/// <summary>
	/// Loads war reports into PlayerData, then opens the report screen, as a popup only when
	/// isPopUp is true.
	/// </summary>
	public void GetWarReport(bool isPopUp = true)
	{
		HttpCmd cmd = HttpCmd.CmdGetWarReport();
		base.StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("GetWarReport: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_WarReport pelvatia_WarReport = GameJson.ToObject<PELVATIA_WarReport>(strJson);
				if (pelvatia_WarReport.rt == (int)HttpResult.Success)
				{
					PlayerData.WarReportList = new List<NTM_PvpBattleResult>(pelvatia_WarReport.WarReports);
					List<string> resName = UI_ArenaReport.GetResName();
					base.StartCoroutine(UICommon.LoadUIRes(resName, delegate
					{
						UI_ArenaReport arenaReport = UIManager.GetArenaReport();
						if (isPopUp)
						{
							NGuiHelper.NGuiPopup(arenaReport.gameObject, null);
						}
						arenaReport.InitData();
					}, null));
				}
				else
				{
					Debug.Log(pelvatia_WarReport.err);
				}
			}
		}, 0, 6f, true));
	}
	
	/// <summary>
	/// Fetches shop 3's items, stores or replaces them in PlayerData.ShopInfo, then opens the shop
	/// and tears the arena down as the cached path in BtnClick does.
	/// </summary>
	private void GetShopItems()
	{
		int shopType = 3;
		HttpCmd cmd = HttpCmd.CmdGetShopItems(shopType);
		base.StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("StarUp: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_ShopInfo result = GameJson.ToObject<PELVATIA_ShopInfo>(strJson);
				if (result.rt == (int)HttpResult.Success)
				{
					base.StartCoroutine(UICommon.LoadUIRes(UI_Shop.GetResName(), delegate
					{
						if (PlayerData.ShopInfo.ContainsKey(shopType))
						{
							PlayerData.ShopInfo[shopType] = result;
						}
						else
						{
							PlayerData.ShopInfo.Add(shopType, result);
						}
						UIManager.GetShop().InitData(shopType);
						UnityEngine.Object.Destroy(UI_ArenaItem.GetArenaItem());
						UIManager.AddLastUI<UI_Arena>();
						UIManager.DestroyArenaMain();
					}, null));
				}
				else
				{
					Debug.Log(result.err);
				}
			}
		}, 0, 6f, true));
	}
	
	/// <summary>
	/// Every 40 seconds spawns a ship, choosing left or right with equal odds since Random.Range(0,
	/// 2) returns 0 or 1.
	/// </summary>
	private void CreateShipMod()
	{
		if (PlayerData.SystemTime - this.CreateShipTime > 40000L)
		{
			this.CreateShipTime = PlayerData.SystemTime;
			if (UnityEngine.Random.Range(0, 2) > 0)
			{
				this.FlyShip();
			}
			else
			{
				this.FlyShipRight();
			}
		}
	}
	
	/// <summary>
	/// Spawns a ship 50 below the camera and moves it by (150, 0, 1380) over 45 s, then removes it
	/// from m_shipList and destroys it.
	/// </summary>
	private void FlyShip()
	{
		UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle("Prefabs/Cutscenes/ship/ship_new", delegate
		{
			GameObject obj = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/ship/ship_new", null, false, false, true, false);
			obj.transform.localScale = new Vector3(10f, 10f, 10f);
			obj.transform.localRotation = Quaternion.Euler(new Vector3(0f, -50f, 0f));
			obj.transform.localPosition = new Vector3(-50f, this.m_ModelCamera.transform.localPosition.y - 50f, 100f);
			this.m_shipList.Add(obj);
			iAction.AddActionWithCallback(obj, new ActionMoveBy(45f, new Vector3(150f, 0f, 1380f)), delegate
			{
				this.m_shipList.Remove(obj);
				UnityEngine.Object.Destroy(obj);
			});
		}));
	}
	
	/// <summary>
	/// Mirror of FlyShip: negative x scale, starts on the right and moves by (-150, 0, 900).
	/// </summary>
	private void FlyShipRight()
	{
		UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle("Prefabs/Cutscenes/ship/ship_new", delegate
		{
			GameObject obj = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/ship/ship_new", null, false, false, true, false);
			obj.transform.localScale = new Vector3(-10f, 10f, 10f);
			obj.transform.localPosition = new Vector3(60f, this.m_ModelCamera.transform.localPosition.y - 50f, 100f);
			obj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 45f, 0f));
			this.m_shipList.Add(obj);
			iAction.AddActionWithCallback(obj, new ActionMoveBy(45f, new Vector3(-150f, 0f, 900f)), delegate
			{
				this.m_shipList.Remove(obj);
				UnityEngine.Object.Destroy(obj);
			});
		}));
	}
	
	/// <summary>
	/// Refuses when today's purchase count reached the VIP limit; on success takes the new attempt
	/// count from the server and counts the purchase.
	/// </summary>
	private void AddPVPTimes()
	{
		int vipCountByKey = PlayerData.GetVipCountByKey(3);
		tbl_VipConfig vipConfig = GameData.GetVipConfig(PlayerData.VipLevel);
		if (vipCountByKey >= vipConfig.BuyPvPTime)
		{
			UI_Tips.MessageHint(null, GameData.GetLocalText("UI_Arena", "VipLevelLack"));
		}
		else
		{
			HttpCmd cmd = HttpCmd.CmdBuyItem(3);
			base.StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
			{
				Debug.Log("AddPVPTimes: " + strJson);
				if (ret == HttpResult.Success)
				{
					PELVATIA_BuyPVPTimes pelvatia_BuyPVPTimes = GameJson.ToObject<PELVATIA_BuyPVPTimes>(strJson);
					if (pelvatia_BuyPVPTimes.rt == (int)HttpResult.Success)
					{
						UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_Arena", "BuyTimeSuccese"));
						PlayerData.UpdateItemChange(pelvatia_BuyPVPTimes.ItemChange, strJson);
						PlayerData.PvPPower = pelvatia_BuyPVPTimes.CurPvPPower;
						PlayerData.AddVipCountByKey(3);
						UIManager.DestroyConfirmDialogModel2();
						this.PvpBattleResult(3);
					}
					else
					{
						Debug.Log(pelvatia_BuyPVPTimes.err);
					}
				}
			}, 0, 6f, true));
		}
	}
	
	/// <summary>
	/// Checks diamonds before sending; on success sets PvPCD to 0 locally, so SetCDTime shows the
	/// challenge state on the next frame.
	/// </summary>
	private void ClearPVPCD()
	{
		int vipCountByKey = PlayerData.GetVipCountByKey(23);
		int costByTypeAndTimes = GameData.GetCostByTypeAndTimes(23, vipCountByKey + 1);
		if (costByTypeAndTimes > PlayerData.Diamond)
		{
			UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(null);
		}
		else
		{
			HttpCmd cmd = HttpCmd.CmdBuyItem(23);
			base.StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
			{
				Debug.Log("ClearPVPCD: " + strJson);
				if (ret == HttpResult.Success)
				{
					PELVATIA_CommonItem pelvatia_CommonItem = GameJson.ToObject<PELVATIA_CommonItem>(strJson);
					if (pelvatia_CommonItem.rt == (int)HttpResult.Success)
					{
						PlayerData.UpdateItemChange(pelvatia_CommonItem.ItemChange, strJson);
						PlayerData.AddVipCountByKey(23);
						PlayerData.PvpTargetList.PvPCD = 0L;
					}
					else
					{
						Debug.Log(pelvatia_CommonItem.err);
					}
				}
			}, 0, 6f, true));
		}
	}
}
