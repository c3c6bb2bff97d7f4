/*
 * Drives a hero's skill panel: Awake clones one template row six times inside a scroll view, and
 * initData fills each row from the hero's skill list, levels, upgrade costs and activated-skill
 * count. Clicks go through BtnClick, which buys skill points, renames the first skill, or upgrades
 * a row; an upgrade is applied locally first, then sent to the server by HeroSkillUpgrade. Each
 * frame SetLabelDis recomputes the usable skill points from PlayerData's stored count plus the
 * recovery intervals elapsed since its last update, clamped to the VIP maximum. initData sets
 * m_IsChangeNameOpen, and Update then shows the rename entry once the hero qualifies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_HeroSkill : MonoBehaviour
{
	/// <summary>
	/// Row instances cloned in Awake; index i lines up with m_HeroSkill, m_Level, m_Coin, m_Flag
	/// and m_SkillDes.
	/// </summary>
	private GameObject[] m_SkillItems;

	/// <summary>
	/// Each row's background transform; BtnPress finds the row index by matching the pressed object
	/// against these.
	/// </summary>
	private Transform[] m_SprSkillBg;

	private GameObject m_BtnBuy;

	/// <summary>
	/// Row 0's icon while renaming is offered, null otherwise, so BtnClick's comparison with it
	/// cannot match when the entry is hidden.
	/// </summary>
	private GameObject m_Skill1Spr;

	private UILabel m_uiLabelNextTime;

	private UILabel m_uiLabelSkillPointCount;

	/// <summary>
	/// Per-row level-up description lines, rebuilt by initData and shown by heroSkillUpgradeContent
	/// after an upgrade.
	/// </summary>
	private List<List<string>> m_SkillGrowDes = new List<List<string>>();

	private List<tbl_SkillInfo> m_HeroSkill;

	private int m_HeroId;

	private int m_PlayerCoin;

	private string[] m_SkillDes = new string[6];

	private int[] m_Coin = new int[6];

	private int[] m_Level = new int[6];

	private int m_SkillMax;

	private int m_SkillPoint;

	/// <summary>
	/// Divisor for the point-recovery math in SetLabelDis; set once by the field initializer, so a
	/// later VIP change does not alter it for this instance.
	/// </summary>
	private long m_SkillRecoverTime = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.SPRecoverTime);

	/// <summary>
	/// Time left until the next point recovers, shown through FormatTime.
	/// </summary>
	private long m_Time;

	/// <summary>
	/// True when the player's coins are below the row's upgrade cost; BtnClick then opens the coin
	/// prompt instead of upgrading.
	/// </summary>
	private bool[] m_Flag = new bool[6];

	/// <summary>
	/// Upgrade-button background colours captured in Awake so initData can restore them.
	/// </summary>
	private Color[] m_SkillColorArr = new Color[6];

	/// <summary>
	/// Set by initData; Update shows the rename entry when the hero's Rare is at least 8, and
	/// SetChangeNameShow clears it so the collider is added only once.
	/// </summary>
	private bool m_IsChangeNameOpen;

	/// <summary>
	/// SystemTime of the last local upgrade; SetLabelDis skips recomputing for 1000 units after it,
	/// so the locally decremented count is not overwritten before the server reply updates
	/// PlayerData.
	/// </summary>
	private long m_ClickTime;

	private void Awake()
	{
		m_SkillItems = new GameObject[6];
		m_SprSkillBg = new Transform[6];
		// The gap between the template row and the second row sets the step: if they sit at y=0
		// and y=-100, clone i lands at y=-100*i.
		GameObject templateRow = base.transform.Find("jineng/jinengtiao1/items/ScrollView/jinenegneirong1").gameObject;
		UILabel levelLimitLabel = templateRow.transform.Find("lvlimit_lbl").GetComponent<UILabel>();
		// Pivots are set on the template before cloning, so every clone inherits them.
		levelLimitLabel.pivot = UIWidget.Pivot.Left;
		UILabel rareTipLabel = templateRow.transform.Find("pingzhitishi/pingzhif").GetComponent<UILabel>();
		rareTipLabel.pivot = UIWidget.Pivot.TopLeft;
		Vector3 rowStep = new Vector3(0f, base.transform.Find("jineng/jinengtiao1/items/ScrollView/jinenegneirong2").localPosition.y - templateRow.transform.localPosition.y, 0f);
		for (int i = 0; i < m_SkillItems.Length; i++)
		{
			m_SkillItems[i] = UnityEngine.Object.Instantiate(templateRow);
			m_SkillItems[i].transform.parent = templateRow.transform.parent;
			m_SkillItems[i].transform.localScale = new Vector3(1f, 1f, 1f);
			m_SkillItems[i].transform.localPosition = templateRow.transform.localPosition + (float)i * rowStep;
			m_SprSkillBg[i] = m_SkillItems[i].transform.Find("jinengtiao_di");
			// The clone's root collider is removed; input is handled by the background (press
			// tips) and the upgrade button (clicks).
			UnityEngine.Object.Destroy(m_SkillItems[i].GetComponent<BoxCollider>());
			UIEventListener.Get(m_SprSkillBg[i].gameObject).onPress = BtnPress;
			UIEventListener.Get(m_SkillItems[i].transform.Find("jinengshengji").gameObject).onClick = BtnClick;
			m_SkillColorArr[i] = m_SkillItems[i].transform.Find("jinengshengji/Background").GetComponent<UISprite>().color;
			m_SkillItems[i].transform.Find("kegaiming").gameObject.SetActive(value: false);
			// Dragging a row's background scrolls the list.
			m_SprSkillBg[i].gameObject.AddComponent<UIDragScrollView>().scrollView = base.transform.Find("jineng/jinengtiao1/items/ScrollView").GetComponent<UIScrollView>();
		}
		// Only the template is hidden; the clones stay active.
		templateRow.SetActive(value: false);
		base.transform.Find("jineng/jinengmiaoshu").gameObject.SetActive(value: false);
		m_BtnBuy = base.transform.Find("jineng/jinengtiao1/goumaianniu/btn_buy").gameObject;
		UIEventListener.Get(m_BtnBuy).onClick = BtnClick;
		NGuiHelper.SetLabelFont(base.transform.Find("jineng/jinengtiao1/goumaianniu/text_buy").GetComponent<UILabel>(), 2, Color.black, "FZHTJW");
		m_uiLabelNextTime = base.transform.Find("jineng/jinengtiao1/goumaianniu/next").GetComponent<UILabel>();
		m_uiLabelSkillPointCount = base.transform.Find("jineng/jinengtiao1/jinnegdianshu").GetComponent<UILabel>();
		m_uiLabelSkillPointCount.overflowMethod = UILabel.Overflow.ResizeFreely;
		base.transform.Find("jineng/jinengmiaoshu").gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Resources loaded for this panel, including UI_HeroCircle's; OnDestroy releases this same
	/// list.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> list = new List<string>();
		list.Add("Hero/UI_HeroSkill");
		list.AddRange(UI_HeroCircle.GetResName());
		return list;
	}

	private void OnDestroy()
	{
		UIManager.RemoveDict<UI_HeroSkill>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}

	/// <summary>
	/// Maps the row index to the server slot: rows 0–3 are sent unchanged, and rows 4 and 5 become
	/// 6 and 7, the same mapping initData uses for costs. On rt 0 PlayerData's skill points and
	/// last-update time are synced; rt 2 shows a one-button dialog whose confirm logs out; other
	/// codes are only logged.
	/// </summary>
	private void HeroSkillUpgrade(int index)
	{
		if (index >= 4)
		{
			index += 2;
		}
		HttpCmd cmd = HttpCmd.CmdHeroSkillUpgrade(HeroWrapper.GetHeroByID(m_HeroId).index, index);
		StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("HeroSkillUpgrade: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_SkillUp pelvaTia_SkillUp = GameJson.ToObject<PELVATIA_SkillUp>(strJson);
				switch (pelvaTia_SkillUp.rt)
				{
				case 0:
					PlayerData.SkillPoint = pelvaTia_SkillUp.SkillPoint;
					PlayerData.LastSkillPointUpdate = pelvaTia_SkillUp.LastSkillPointUpdate;
					break;
				case 2:
				{
					UI_ConfirmDialogModel2 confirmDialogModel = UIManager.GetConfirmDialogModel2();
					UICommon.SetGameObjToCurtain(confirmDialogModel.gameObject);
					UIManager.SetDepth(confirmDialogModel.gameObject);
					confirmDialogModel.GetComponent<UIPanel>().depth += 902;
					confirmDialogModel.DiffHandle();
					confirmDialogModel.InitUIWithOneButton(GameData.GetLocalText("UI_HeroSkill", "DataError"), GameData.GetLocalText("UI_HeroSkill", "DataErrorContent"), GameData.GetLocalText("UI_PvPDailyReward", "Confirm"), isClickGray: false, delegate
					{
						SDKScript.logout();
					});
					break;
				}
				default:
					Debug.Log(pelvaTia_SkillUp.err);
					break;
				}
			}
		}));
	}

	/// <summary>
	/// Applies the level-up locally through SkillWrapper; only when that succeeds does it refresh
	/// the hero page and float this row's growth description at aim_pos.
	/// </summary>
	private void heroSkillUpgradeContent(int index)
	{
		if (SkillWrapper.HeroSkillLevelUp(m_HeroId, m_HeroSkill[index].ID))
		{
			UI_Hero component = base.transform.parent.gameObject.GetComponent<UI_Hero>();
			// The hero page stays on this tab, so this page stays active and its request below still goes out.
			component.ResetData(m_HeroId, isUpdate3D: true, isUpdatePage: false);
			GameObject go = component.transform.Find("info/aim_pos").gameObject;
			UI_UpTips.CreateBuoyAim(go, m_SkillGrowDes[index]);
		}
	}

	/// <summary>
	/// On success it updates items and skill points, bumps the VIP purchase counter under the same
	/// key 2, then re-runs initData so the rows and labels reflect the new count.
	/// </summary>
	private void BuySkillPointContent()
	{
		HttpCmd cmd = HttpCmd.CmdBuyItem(2);
		StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("SellEquip: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_BuySkillPoint pelvaTia_BuySkillPoint = GameJson.ToObject<PELVATIA_BuySkillPoint>(strJson);
				if (pelvaTia_BuySkillPoint.rt == (int)HttpResult.Success)
				{
					PlayerData.UpdateItemChange(pelvaTia_BuySkillPoint.ItemChange, strJson);
					PlayerData.SkillPoint = pelvaTia_BuySkillPoint.SkillPoint;
					Debug.Log("~~~~PlayerData.SkillPoint:" + PlayerData.SkillPoint);
					PlayerData.AddVipCountByKey(2);
					initData(m_HeroId);
					UI_Tips.MessageHint(base.transform.parent.gameObject, GameData.GetLocalText("UI_HeroSkill", "buySuccess"));
				}
				else
				{
					Debug.Log(pelvaTia_BuySkillPoint.err);
				}
			}
		}));
	}

	/// <summary>
	/// Loads the dialog resources first. If purchases already reach the VIP allowance (e.g.
	/// allowance 3, bought 3), the hint is needVipUp when the highest VIP row allows more,
	/// otherwise CannotBuy; if not, the price is for purchase number count+1.
	/// </summary>
	private void BuySkillPoint()
	{
		StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), delegate
		{
			int vipCountByKey = PlayerData.GetVipCountByKey(2);
			int vipTimes = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.BuySkillPoint);
			if (vipTimes <= vipCountByKey)
			{
				if (GameData.GetVipTimes(GameDataBase.GetData<tbl_VipConfig>().Count - 1, VipConfigType.BuySkillPoint) > vipTimes)
				{
					UI_Tips.MessageHint(UIManager.GetUIRoot(), GameData.GetLocalText("UI_HeroSkill", "needVipUp"));
				}
				else
				{
					UI_Tips.MessageHint(UIManager.GetUIRoot(), GameData.GetLocalText("UI_HeroSkill", "CannotBuy"));
				}
			}
			else
			{
				int cost = GameData.GetCostByTypeAndTimes(2, vipCountByKey + 1);
				UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_HeroSkill", "notEnoughSkillPoint"), string.Format(GameData.GetLocalText("UI_HeroSkill", "costDiamondBuy"), cost, vipCountByKey), GameData.GetLocalText("UI_HeroSkill", "buy"), delegate
				{
					// Diamonds are checked when the buy button is confirmed, not when the dialog
					// opens.
					if (PlayerData.Diamond < cost)
					{
						UI_ConfirmDialog.CreateNoDiamondGoRechargeUI();
					}
					else
					{
						BuySkillPointContent();
					}
				});
			}
		}));
	}

	private void BtnClick(GameObject button)
	{
		if (button == m_BtnBuy)
		{
			BuySkillPoint();
		}
		else if (button == m_Skill1Spr)
		{
			NTM_Hero heroByID = HeroWrapper.GetHeroByID(m_HeroId);
			// Renaming needs Rare of at least 8 and then VIP level 1, checked in that order.
			if (heroByID.Rare < 8)
			{
				UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_HeroSkill", "openWhenPurple"));
				return;
			}
			if (PlayerData.VipLevel < 1)
			{
				UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_HeroSkill", "openVip1"));
				return;
			}
			List<string> resName = UI_ChangeSkillName.GetResName();
			StartCoroutine(UICommon.LoadUIRes(resName, delegate
			{
				UI_ChangeSkillName changeSkillName = UIManager.GetChangeSkillName();
				changeSkillName.SetLastName(heroByID.SkillName);
				changeSkillName.InitData(GameData.GetLocalText("UI_HeroSkill", "modifySkillName"), m_HeroSkill[0].Name, m_HeroId, delegate(string value)
				{
					HttpCmd cmd = null;
					NTM_Hero hero = HeroWrapper.GetHeroByID(m_HeroId);
					cmd = HttpCmd.CmdChangeSkillName(hero.index, value);
					StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
					{
						Debug.Log("ChangeSkillName: " + strJson);
						if (ret == HttpResult.Success)
						{
							PELVATIA_CommonItem pelvaTia_CommonItem = GameJson.ToObject<PELVATIA_CommonItem>(strJson);
							if (pelvaTia_CommonItem.rt == (int)HttpResult.Success)
							{
								List<int[]> heroSkills = SkillWrapper.GetHeroSkills(m_HeroId);
								SkillWrapper.AddPlayerSkillNameChange(m_HeroId, value);
								// The panel from UIManager is re-initialised so row 0 shows the
								// new name before the rename dialog is destroyed.
								UI_HeroSkill heroSkill = UIManager.GetHeroSkill();
								heroSkill.initData(m_HeroId);
								UIManager.DestroyChangeSkillName();
								PlayerData.UpdateItemChange(pelvaTia_CommonItem.ItemChange, strJson);
							}
							else
							{
								Debug.Log(pelvaTia_CommonItem.err);
							}
						}
					}));
				});
			}));
		}
		else
		{
			// Finds the row whose upgrade button was clicked; every branch ends with break, so at
			// most one row is handled per click.
			for (int i = 0; i < m_SkillItems.Length; i++)
			{
				if (!(m_SkillItems[i].transform.Find("jinengshengji").gameObject == button))
				{
					continue;
				}
				// With no points, owning item 55004 offers to spend one through an alert;
				// otherwise the buy-points flow opens.
				if (m_SkillPoint == 0)
				{
					if (ItemWrapper.GetItemCount(55004) > 0)
					{
						StartCoroutine(UICommon.LoadUIRes(UI_Alert.GetResName(), delegate
						{
							UIManager.GetAlert().Show(AlertType.OK_CANCEL_SHOWITEM, new AlertParam(GameData.GetLocalText("UI_HeroSkill", "LackSkillPoint"), GameData.GetLocalText("UI_HeroSkill", "UseItemAddPoint"), 55004, delegate
							{
								HttpCmd cmd2 = HttpCmd.CmdUseItem(55004, 1);
								UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd2, delegate(HttpResult ret, string strJson)
								{
									if (ret == HttpResult.Success)
									{
										PELVATIA_BuySkillPoint pelvaTia_BuySkillPoint = GameJson.ToObject<PELVATIA_BuySkillPoint>(strJson);
										if (pelvaTia_BuySkillPoint.rt == (int)HttpResult.Success)
										{
											PlayerData.UpdateItemChange(pelvaTia_BuySkillPoint.ItemChange, strJson);
											PlayerData.SkillPoint = pelvaTia_BuySkillPoint.SkillPoint;
											Debug.Log("~~~~PlayerData.SkillPoint:" + PlayerData.SkillPoint);
											initData(m_HeroId);
										}
									}
								}));
							}));
						}));
					}
					else
					{
						BuySkillPoint();
					}
					break;
				}
				NTM_Hero heroByID2 = HeroWrapper.GetHeroByID(m_HeroId);
				// Level plus SkillPower must stay below the hero's level: level 9 with power 1 on
				// a level-10 hero is blocked, and the hint asks for level 11.
				if (m_Level[i] + m_HeroSkill[i].SkillPower >= heroByID2.level)
				{
					UI_Tips.MessageHint(base.transform.parent.gameObject, string.Format(GameData.GetLocalText("UI_HeroSkill", "needHeroLv"), m_Level[i] + m_HeroSkill[i].SkillPower + 1));
					break;
				}
				if (m_Flag[i])
				{
					UI_GoldStone.CreateNoCoinGoGoldUI(delegate
					{
						initData(m_HeroId);
					});
					break;
				}
				// When logged in, the local upgrade runs first, then the point is spent, the
				// request goes out and the label updates at once; m_ClickTime holds SetLabelDis
				// off meanwhile. When not logged in, only the local upgrade runs and no point is
				// spent.
				if (PlayerData.IsLogined)
				{
					if (m_SkillPoint > 0)
					{
						m_ClickTime = PlayerData.SystemTime;
						heroSkillUpgradeContent(i);
						m_SkillPoint--;
						HeroSkillUpgrade(i);
						m_uiLabelSkillPointCount.text = GameData.GetLocalText("UI_HeroSkill", "skillPointLeft") + m_SkillPoint;
					}
				}
				else
				{
					heroSkillUpgradeContent(i);
				}
				break;
			}
		}
	}

	/// <summary>
	/// A press on a row's background shows its description: rows 0 and 1 use a top-left tip raised
	/// 30, the others a bottom-left tip lowered 30. Any release hides the tip.
	/// </summary>
	private void BtnPress(GameObject go, bool state)
	{
		for (int i = 0; i < m_SprSkillBg.Length; i++)
		{
			if (m_SprSkillBg[i].gameObject == go && state)
			{
				TipsBgType tipsType = TipsBgType.VerticalTopLeft;
				Vector3 offset = new Vector3(0f, 0f, 0f);
				if (i == 0 || i == 1)
				{
					tipsType = TipsBgType.VerticalTopLeft;
					offset = new Vector3(0f, 30f, 0f);
				}
				else
				{
					tipsType = TipsBgType.VerticalBottomLeft;
					offset = new Vector3(0f, -30f, 0f);
				}
				UI_CommonTips.ShowVerticalTips(m_SprSkillBg[i].Find("Background").gameObject, m_SkillDes[i], tipsType, offset);
			}
		}
		if (!state)
		{
			UI_CommonTips.OffTips();
		}
	}

	/// <summary>
	/// Left-aligns a label and lets it grow to fit its text.
	/// </summary>
	private void SetLabel(UILabel uiLabel)
	{
		uiLabel.alignment = NGUIText.Alignment.Left;
		uiLabel.pivot = UIWidget.Pivot.Left;
		uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
	}

	/// <summary>
	/// Formats milliseconds as mm:ss, dropping whole hours: 3,725,000 leaves 125,000 after the hour
	/// modulus, giving 2 minutes and 5 seconds, so "02:05".
	/// </summary>
	private string FormatTime(long longTime)
	{
		long minutes = longTime % 3600000 / 60000;
		long seconds = longTime % 60000 / 1000;
		string minuteText = minutes.ToString();
		string secondText = seconds.ToString();
		if (minutes < 10)
		{
			minuteText = "0" + minutes;
		}
		if (seconds < 10)
		{
			secondText = "0" + seconds;
		}
		return minuteText + ":" + secondText;
	}

	public void setScrollViewDepth()
	{
		UIManager.SetDepth(base.transform.Find("jineng/jinengtiao1/items/ScrollView").gameObject);
	}

	/// <summary>
	/// Gives row 0's icon an 80x80 collider routed to BtnClick, shows the kegaiming marker, and
	/// clears the flag so Update does not add another collider.
	/// </summary>
	private void SetChangeNameShow()
	{
		m_Skill1Spr = m_SkillItems[0].transform.Find("jinengtubiao").gameObject;
		BoxCollider boxCollider = m_Skill1Spr.gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(80f, 80f, 1f);
		UIEventListener.Get(m_Skill1Spr).onClick = BtnClick;
		m_SkillItems[0].transform.Find("kegaiming").gameObject.SetActive(value: true);
		m_IsChangeNameOpen = false;
	}

	/// <summary>
	/// Removes the icon collider if present and nulls m_Skill1Spr, so renaming stays off until
	/// Update calls SetChangeNameShow.
	/// </summary>
	private void SetChangeNameNoShow()
	{
		m_Skill1Spr = m_SkillItems[0].transform.Find("jinengtubiao").gameObject;
		BoxCollider component = m_Skill1Spr.gameObject.GetComponent<BoxCollider>();
		if (component != null)
		{
			UnityEngine.Object.Destroy(component);
		}
		m_Skill1Spr = null;
		m_SkillItems[0].transform.Find("kegaiming").gameObject.SetActive(value: false);
	}

	private void Update()
	{
		if (m_IsChangeNameOpen)
		{
			NTM_Hero heroByID = HeroWrapper.GetHeroByID(m_HeroId);
			if (heroByID.Rare >= 8)
			{
				SetChangeNameShow();
			}
		}
		SetLabelDis();
	}

	private void Start()
	{
		setScrollViewDepth();
	}

	public void ResetData()
	{
		initData(m_HeroId);
	}

	/// <summary>
	/// Points equal the stored count plus the whole intervals elapsed; for example, stored 2, an
	/// interval of 300000 and 650000 elapsed give 4 points, with 250000 left ("04:10"). Zero points
	/// shows the buy button with a countdown; at or above m_SkillMax the count is clamped and shown
	/// without a countdown.
	/// </summary>
	private void SetLabelDis()
	{
		if (PlayerData.SystemTime - m_ClickTime < 1000)
		{
			return;
		}
		m_SkillPoint = (int)(PlayerData.SkillPoint + (PlayerData.SystemTime - PlayerData.LastSkillPointUpdate) / m_SkillRecoverTime);
		m_Time = m_SkillRecoverTime - (PlayerData.SystemTime - PlayerData.LastSkillPointUpdate) % m_SkillRecoverTime;
		if (m_SkillPoint == 0)
		{
			m_BtnBuy.transform.parent.gameObject.SetActive(value: true);
			m_uiLabelSkillPointCount.gameObject.SetActive(value: false);
			m_uiLabelNextTime.text = GameData.GetLocalText("UI_HeroSkill", "next") + "(" + FormatTime(m_Time) + ")";
		}
		else
		{
			m_BtnBuy.transform.parent.gameObject.SetActive(value: false);
			m_uiLabelSkillPointCount.gameObject.SetActive(value: true);
			if (m_SkillPoint < m_SkillMax)
			{
				m_uiLabelSkillPointCount.text = GameData.GetLocalText("UI_HeroSkill", "skillPointLeft") + m_SkillPoint + "(" + FormatTime(m_Time) + ")";
			}
			else
			{
				m_SkillPoint = m_SkillMax;
				m_uiLabelSkillPointCount.text = string.Format(GameData.GetLocalText("UI_HeroSkill", "skillPointLeftMax"), m_SkillPoint);
			}
		}
	}

	/// <summary>
	/// Replaces the first skill id only when hero_id is the player hero, that hero's id is 10001 or
	/// 10003, and the power-up stage is not cleared.
	/// </summary>
	private void changeHeroSkill(int hero_id, ref int srcId)
	{
		NTM_Hero player = HeroWrapper.Player;
		if (player.id == hero_id)
		{
			if (player.id == 10001)
			{
				if (!StageWrapper.IsStageCleared(StageWrapper.PowerUpStageID))
				{
					srcId = 20060;
				}
			}
			else if (player.id == 10003 && !StageWrapper.IsStageCleared(StageWrapper.PowerUpStageID))
			{
				srcId = 20076;
			}
		}
	}

	/// <summary>
	/// The skill arrays are copied so the ref replacement below does not change SkillWrapper's
	/// lists. Element 0 of each entry is the skill id, and list[0] requires at least one entry.
	/// </summary>
	private void refreshSkillList()
	{
		m_HeroSkill = new List<tbl_SkillInfo>();
		List<int[]> heroSkills = SkillWrapper.GetHeroSkills(m_HeroId);
		List<int[]> list = new List<int[]>();
		for (int i = 0; i < heroSkills.Count; i++)
		{
			int[] array = new int[heroSkills[i].Length];
			for (int j = 0; j < heroSkills[i].Length; j++)
			{
				array[j] = heroSkills[i][j];
			}
			list.Add(array);
		}
		changeHeroSkill(m_HeroId, ref list[0][0]);
		for (int k = 0; k < list.Count; k++)
		{
			m_HeroSkill.Add(GameData.FindSkillInfo(list[k][0]));
		}
	}

	/// <summary>
	/// m_SkillMax is set first so SetLabelDis clamps with the current VIP maximum. The rename entry
	/// is hidden here, and Update re-shows it on the next frame if the hero qualifies.
	/// </summary>
	public void initData(int id)
	{
		m_SkillMax = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.SPMax);
		SetLabelDis();
		m_HeroId = id;
		tbl_HeroInfo tbl_HeroInfo = HeroWrapper.FindHeroInfo(m_HeroId);
		m_PlayerCoin = PlayerData.Coin;
		refreshSkillList();
		NTM_Hero heroByID = HeroWrapper.GetHeroByID(m_HeroId);
		m_IsChangeNameOpen = true;
		SetChangeNameNoShow();
		int count = m_HeroSkill.Count;
		string[] rareNames = new string[3]
		{
			GameData.GetLocalText("UI_HeroSkill", "nice"),
			GameData.GetLocalText("UI_HeroSkill", "rare"),
			GameData.GetLocalText("UI_HeroSkill", "hero")
		};
		int activateSkillCount = HeroWrapper.GetActivateSkillCount(id);
		m_SkillGrowDes.Clear();
		for (int i = 0; i < count; i++)
		{
			UILabel nameLabel = m_SkillItems[i].transform.Find("jinengmingcheng").GetComponent<UILabel>();
			UILabel levelLabel = m_SkillItems[i].transform.Find("jinengdengji").GetComponent<UILabel>();
			UILabel costLabel = m_SkillItems[i].transform.Find("jibishu").GetComponent<UILabel>();
			GameObject coinIcon = m_SkillItems[i].transform.Find("qian_icon").gameObject;
			UIButton upgradeButton = m_SkillItems[i].transform.Find("jinengshengji").GetComponent<UIButton>();
			UILabel rareTipLabel = m_SkillItems[i].transform.Find("pingzhitishi/pingzhif").GetComponent<UILabel>();
			rareTipLabel.color = Color.red;
			m_SkillItems[i].transform.Find("pingzhitishi/yingxiong").gameObject.SetActive(value: false);
			m_SkillItems[i].transform.Find("pingzhitishi/miaoshu").gameObject.SetActive(value: false);
			UILabel levelLimitLabel = m_SkillItems[i].transform.Find("lvlimit_lbl").GetComponent<UILabel>();
			UISprite stateIcon = m_SkillItems[i].transform.Find("xiaotubiao").GetComponent<UISprite>();
			stateIcon.gameObject.SetActive(value: false);
			m_SkillGrowDes.Add(SkillWrapper.GetSkillLvUpDes(m_HeroSkill[i]));
			// Rows at or beyond the activated count are locked: with 2 activated, rows 2 onward
			// show a quality hint instead of level, cost and button.
			if (i > activateSkillCount - 1)
			{
				m_SkillDes[i] = SkillWrapper.GetSkillDes(m_HeroId, m_HeroSkill[i]);
				rareTipLabel.transform.parent.gameObject.SetActive(value: true);
				levelLabel.gameObject.SetActive(value: false);
				costLabel.gameObject.SetActive(value: false);
				coinIcon.SetActive(value: false);
				upgradeButton.gameObject.SetActive(value: false);
				levelLimitLabel.gameObject.SetActive(value: false);
				if (i == 2 || i == 3)
				{
					// Rows 2 and 3 name the quality needed, taken from rareNames[i - 2].
					rareTipLabel.text = string.Format(GameData.GetLocalText("UI_HeroSkill", "LabelRare"), rareNames[i - 2], i + 1);
				}
				else
				{
					rareTipLabel.text = string.Format(GameData.GetLocalText("UI_HeroSkill", "LabelRare2"), i + 1);
				}
			}
			else
			{
				levelLabel.gameObject.SetActive(value: true);
				rareTipLabel.transform.parent.gameObject.SetActive(value: false);
				// Rows showing the substituted ids 20060 or 20076 read their level from ids 70001
				// and 70003.
				if (m_HeroSkill[i].ID == 20060)
				{
					m_Level[i] = SkillWrapper.GetHeroSkillLevel(id, 70001);
				}
				else if (m_HeroSkill[i].ID == 20076)
				{
					m_Level[i] = SkillWrapper.GetHeroSkillLevel(id, 70003);
				}
				else
				{
					m_Level[i] = SkillWrapper.GetHeroSkillLevel(id, m_HeroSkill[i].ID);
				}
				m_SkillDes[i] = SkillWrapper.GetSkillDes(m_HeroId, m_HeroSkill[i], isAcitive: true, m_Level[i]);
				int num = (i <= 3) ? i : (i + 2);
				m_Coin[i] = EquipWrapper.GetSkillLvUpCost(m_Level[i] + m_HeroSkill[i].SkillPower, tbl_HeroInfo.Tier, num);
				SetLabel(levelLabel);
				levelLabel.text = "Lv." + m_Level[i];
				costLabel.text = m_Coin[i].ToString();
				// A level at the hero-level cap hides the cost; below PlayerData.Lv_Max the hint
				// shows the hero level needed, and at Lv_Max it shows LevelMax and hides the
				// button.
				if (m_Level[i] + m_HeroSkill[i].SkillPower >= heroByID.level)
				{
					m_Flag[i] = false;
					costLabel.gameObject.SetActive(value: false);
					coinIcon.SetActive(value: false);
					if (heroByID.level < PlayerData.Lv_Max)
					{
						levelLimitLabel.gameObject.SetActive(value: true);
						levelLimitLabel.text = string.Format(GameData.GetLocalText("UI_HeroSkill", "needHeroLv"), m_Level[i] + m_HeroSkill[i].SkillPower + 1);
						upgradeButton.gameObject.SetActive(value: true);
					}
					else
					{
						levelLimitLabel.gameObject.SetActive(value: true);
						levelLimitLabel.text = GameData.GetLocalText("UI_BadgeImprovedLeft", "LevelMax");
						upgradeButton.gameObject.SetActive(value: false);
					}
				}
				else
				{
					m_Flag[i] = false;
					levelLimitLabel.gameObject.SetActive(value: false);
					costLabel.gameObject.SetActive(value: true);
					coinIcon.SetActive(value: true);
					upgradeButton.gameObject.SetActive(value: true);
					upgradeButton.isEnabled = true;
					m_SkillItems[i].transform.Find("jinengshengji/Background").GetComponent<UISprite>().color = m_SkillColorArr[i];
				}
				// Runs after both branches, so a coin shortage sets m_Flag even when the cap
				// branch cleared it.
				if (m_PlayerCoin < m_Coin[i])
				{
					m_Flag[i] = true;
					costLabel.color = new Color(1f, 0f, 0f);
				}
				else
				{
					costLabel.color = Color.white;
				}
			}
			SetLabel(nameLabel);
			// Row 0 shows the player's renamed skill name through SkillWrapper; other rows use the
			// table name.
			if (i == 0)
			{
				nameLabel.text = SkillWrapper.GetSkillNameChange(m_HeroSkill[i].ID, m_HeroId, SkillWrapper.SkillNameChangeType.Player);
			}
			else
			{
				nameLabel.text = m_HeroSkill[i].Name;
			}
			int stateID = m_HeroSkill[i].StateID;
			if (stateID != -1)
			{
				stateIcon.gameObject.SetActive(value: true);
				NGuiHelper.ChangeAbnormalStateIconByID(stateIcon, stateID);
				// The state icon is placed relative to the name label's width.
				stateIcon.transform.localPosition = new Vector3(nameLabel.width - 38, 33f, 0f);
			}
			NGuiHelper.ChangeSkillIconByID(m_SkillItems[i].transform.Find("jinengtubiao").GetComponent<UISprite>(), m_HeroSkill[i].ID);
		}
	}
}
