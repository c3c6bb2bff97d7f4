/*
 * Shows a horizontal row of VIP-level buttons built from the VIP config table, and for the chosen
 * level shows its package price, reward icons, remaining time and a buy button. Awake finds the
 * widgets and moves the template button into a scroll group. Start clones one button for each
 * table row after the first. InitData redraws one level's price, rewards and claimed state, and
 * ChoseVip, GoLeft, GoRight and Buy all go through it via the shared m_VipLv and the level-keyed
 * dictionaries. Update clamps the row's x each frame and keeps its panel clip region fixed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_VipTimelimitPackage : MonoBehaviour
{
	public UI_VipTimelimitPackage()
	{
	}

	/// <summary>
	/// Returns the single resource path that must be loaded before this UI can be created.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> list = new List<string>();
		list.AddRange(new string[]
		{
			"VipTimelimitPackage/UI_VipTimelimitPackage"
		});
		return list;
	}

	private void Awake()
	{
		// Runs before Start and before any outside InitData call, so every widget reference used
		// later is resolved here.
		UIManager.GrayShade(-1, base.gameObject, 0.7f);
		UICommon.ScreenAutoFit(base.gameObject, true);
		this.m_GoClose = base.transform.Find("back").gameObject;
		this.m_VipBtn = base.transform.Find("jiage_zu/items/ScrollView/system").gameObject;
		// The template button's own collider is turned off; clicks are taken by its child buttons,
		// which are wired in Start.
		this.m_VipBtn.GetComponent<BoxCollider>().enabled = false;
		this.m_btnpos = this.m_VipBtn.transform.parent.Find("pos");
		this.m_btnLeft = base.transform.Find("jiage_zu/tubiao_zuo").GetComponent<UIButton>();
		this.m_btnRight = base.transform.Find("jiage_zu/tubiao_you").GetComponent<UIButton>();
		this.m_labVipNum = base.transform.Find("vip_lbl2").GetComponent<UILabel>();
		this.m_labOriginalCost = base.transform.Find("jiage_zu/yuanjia_shuzi").GetComponent<UILabel>();
		this.m_labNowCost = base.transform.Find("jiage_zu/tejia_shuzi").GetComponent<UILabel>();
		this.m_Refreshtime = base.transform.Find("jiage_zu/chongzhishijian").GetComponent<UILabel>();
		this.m_Refreshtime.overflowMethod = UILabel.Overflow.ResizeFreely;
		this.m_Refreshtime.pivot = UIWidget.Pivot.Right;
		this.m_btmBuy = base.transform.Find("lijigoumai/ok_btn").GetComponent<UIButton>();
		this.m_GoItem = base.transform.Find("jiage_zu/item/jiangli_icon").gameObject;
		this.m_itempos = this.m_GoItem.transform.parent.Find("pos1");
		this.m_Gogot1 = base.transform.Find("got").gameObject;
		this.m_Gogot2 = base.transform.Find("yilingqu_kuang").gameObject;
		this.m_VipBtnGroup = base.transform.Find("jiage_zu/items/ScrollView").gameObject;
		this.m_labTitle = base.transform.Find("xianshilibao").GetComponent<UILabel>();
		this.m_labTitle1 = base.transform.Find("tuquanlibao_wenzi").GetComponent<UILabel>();
		// The scroll group is reparented beside the template button and given a UIScrollView. The
		// template and its position marker then move inside it, so their spacing stays valid in
		// the group's coordinates.
		this.m_VipBtnGroup.transform.parent = this.m_VipBtn.transform.parent;
		this.m_VipBtnGroup.AddComponent<UIScrollView>();
		UIPanel component = this.m_VipBtnGroup.GetComponent<UIPanel>();
		this.m_VipBtnGroup.transform.localScale = new Vector3(1f, 1f, 1f);
		this.m_VipBtn.transform.parent = this.m_VipBtnGroup.transform;
		this.m_btnpos.parent = this.m_VipBtnGroup.transform;
		this.m_itemTran = base.transform.Find("jiage_zu/item");
		UIEventListener.Get(this.m_btmBuy.gameObject).onClick = new UIEventListener.VoidDelegate(this.Buy);
		UIEventListener.Get(this.m_btnLeft.gameObject).onClick = new UIEventListener.VoidDelegate(this.GoLeft);
		UIEventListener.Get(this.m_btnRight.gameObject).onClick = new UIEventListener.VoidDelegate(this.GoRight);
		UIEventListener.Get(this.m_GoClose).onClick = new UIEventListener.VoidDelegate(this.Close);
		// The group's starting x is kept so that Update can set clipOffset to m_x minus the
		// current x. This keeps the visible window fixed while the contents slide.
		this.m_x = this.m_VipBtnGroup.transform.localPosition.x;
	}

	private void Start()
	{
		// Puts the scrolling panel three depth steps above this UI's panel so the buttons draw
		// over the window background.
		this.m_VipBtnGroup.GetComponent<UIPanel>().depth = base.transform.GetComponent<UIPanel>().depth + 3;
		UI_PubsBackground.GetLight(base.transform.Find("guangxiao").gameObject, 0.3f);
		List<tbl_VipConfig> data = GameDataBase.GetData<tbl_VipConfig>();
		this.m_labTitle.text = GameData.GetLocalText("UI_VipTimelimitPackage", "Gift1");
		this.m_labTitle1.text = GameData.GetLocalText("UI_VipTimelimitPackage", "Gift2");
		// Table row 0 reuses the template button itself and is named "0". Each later row i is
		// cloned with index i-1 and named "i", so a button's name matches its row. A VIPLv that
		// appears twice makes Dictionary.Add throw.
		for (int i = 0; i < data.Count; i++)
		{
			if (i == 0)
			{
				// The highlight matches only if InitData set m_VipLv before Start ran; otherwise
				// m_VipLv is still 0.
				if (data[i].VIPLv == this.m_VipLv)
				{
					this.m_VipBtn.transform.Find("xuanzhong_but").gameObject.SetActive(true);
				}
				else
				{
					this.m_VipBtn.transform.Find("xuanzhong_but").gameObject.SetActive(false);
				}
				// UIDragScrollView on each child button lets a drag that starts on a button scroll
				// the whole row.
				this.m_VipBtn.transform.Find("xuanzhong_but/btn_di").gameObject.AddComponent<UIDragScrollView>();
				this.m_VipBtn.transform.Find("btn1").gameObject.AddComponent<UIDragScrollView>();
				this.m_VipBtn.transform.Find("weixuanzhong_but/btn").gameObject.AddComponent<UIDragScrollView>();
				this.m_VipBtn.name = "0";
				this.m_VipBtn.transform.Find("btn1").gameObject.SetActive(false);
				this.m_VipBtn.transform.Find("lbl").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
				NGuiHelper.SetVipNum(this.m_VipBtn.transform.Find("lbl").GetComponent<UILabel>(), data[i].VIPLv);
				this.m_VipBtnDic.Add(this.m_VipBtn.transform.Find("weixuanzhong_but/btn").gameObject, data[i].VIPLv);
				this.m_VipBtnLvDic.Add(data[i].VIPLv, this.m_VipBtn.transform.Find("weixuanzhong_but/btn").gameObject);
				UIEventListener.Get(this.m_VipBtn.transform.Find("weixuanzhong_but/btn").gameObject).onClick = new UIEventListener.VoidDelegate(this.ChoseVip);
				this.m_VipBtnDic.Add(this.m_VipBtn.transform.Find("btn1").gameObject, data[i].VIPLv);
			}
			else
			{
				this.CreatVipBtn(data[i].VIPLv, i - 1);
			}
		}
		this.m_VipBtn.transform.parent = this.m_VipBtnGroup.transform;
	}

	/// <summary>
	/// Clones the template for one level. The x position is index times the gap between the
	/// template and the pos marker, plus the marker's x. Example: template at 0 and marker at 148
	/// give index 0 at 148 and index 1 at 296.
	/// </summary>
	public void CreatVipBtn(int lv, int index)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(this.m_VipBtn);
		gameObject.name = (index + 1).ToString();
		gameObject.transform.parent = this.m_VipBtn.transform.parent;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject.transform.localPosition = new Vector3((float)index * (this.m_btnpos.localPosition.x - this.m_VipBtn.transform.localPosition.x) + this.m_btnpos.localPosition.x, this.m_btnpos.localPosition.y, this.m_btnpos.localPosition.z);
		// The btn1 child is shown only for levels more than one above the player's current VIP
		// level. Example: at VIP 3, levels 5 and up show it.
		if (PlayerData.VipLevel + 1 < lv)
		{
			gameObject.transform.Find("btn1").gameObject.SetActive(true);
		}
		else
		{
			gameObject.transform.Find("btn1").gameObject.SetActive(false);
		}
		if (lv == this.m_VipLv)
		{
			gameObject.transform.Find("xuanzhong_but").gameObject.SetActive(true);
		}
		else
		{
			gameObject.transform.Find("xuanzhong_but").gameObject.SetActive(false);
		}
		NGuiHelper.SetVipNum(gameObject.transform.Find("lbl").GetComponent<UILabel>(), lv);
		// Both clickable children map to the same level in m_VipBtnDic. Only the unselected-state
		// btn goes into the level-to-button map used by GoLeft and GoRight.
		this.m_VipBtnDic.Add(gameObject.transform.Find("weixuanzhong_but/btn").gameObject, lv);
		this.m_VipBtnLvDic.Add(lv, gameObject.transform.Find("weixuanzhong_but/btn").gameObject);
		UIEventListener.Get(gameObject.transform.Find("weixuanzhong_but/btn").gameObject).onClick = new UIEventListener.VoidDelegate(this.ChoseVip);
		UIEventListener.Get(gameObject.transform.Find("btn1").gameObject).onClick = new UIEventListener.VoidDelegate(this.ChoseVip);
		this.m_VipBtnDic.Add(gameObject.transform.Find("btn1").gameObject, lv);
		gameObject.transform.parent = this.m_VipBtnGroup.transform;
	}

	/// <summary>
	/// Handles a click on any level button. A level more than one above the player's level shows a
	/// hint instead, unless the player is already at level 15. Otherwise it moves the highlight,
	/// redraws the level through InitData and slides the row so that level sits at x = 1 - (lv - 1)
	/// * 148. Example: lv 4 slides to -443.
	/// </summary>
	private void ChoseVip(GameObject go)
	{
		if (this.m_VipBtnDic.ContainsKey(go))
		{
			if (PlayerData.VipLevel + 1 < this.m_VipBtnDic[go] && PlayerData.VipLevel < 15)
			{
				UI_Tips.MessageHint(base.gameObject, string.Format(GameData.GetLocalText("UI_VipTimelimitPackage", "VipCanBuy"), this.m_VipBtnDic[go]));
			}
			else
			{
				this.RefreshVipBtn(go);
				this.InitData(this.m_VipBtnDic[go], false);
				if (this.m_VipBtnDic[go] >= 0 && this.m_VipBtnDic[go] <= 15)
				{
					iAction.AddAction(this.m_VipBtnGroup, new ActionMoveTo(0.2f, new Vector3(1f - (float)(this.m_VipBtnDic[go] - 1) * 148f, this.m_VipBtnGroup.transform.localPosition.y, this.m_VipBtnGroup.transform.localPosition.z)));
				}
			}
		}
	}

	/// <summary>
	/// Clears the highlight on every button by walking up from each "btn" key to its button root,
	/// then turns on the highlight for the clicked button's root.
	/// </summary>
	private void RefreshVipBtn(GameObject go)
	{
		foreach (GameObject gameObject in this.m_VipBtnDic.Keys)
		{
			if (gameObject.name == "btn")
			{
				gameObject.transform.parent.parent.Find("xuanzhong_but").gameObject.SetActive(false);
			}
		}
		go.transform.parent.parent.Find("xuanzhong_but").gameObject.SetActive(true);
	}

	/// <summary>
	/// Destroys the reward clones but keeps the template item, which InitData reuses for the first
	/// reward. The existence check skips entries whose objects are already destroyed.
	/// </summary>
	private void Cleardata()
	{
		foreach (GameObject gameObject in this.m_ItemDic.Keys)
		{
			if (gameObject != this.m_GoItem && gameObject)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
		}
		this.m_ItemDic.Clear();
		this.m_itemNumDic.Clear();
	}

	/// <summary>
	/// Only empties the lookup maps; the GameObjects are destroyed along with the UI in returnBack.
	/// </summary>
	private void DeInit()
	{
		this.m_ItemDic.Clear();
		this.m_VipBtnDic.Clear();
		this.m_VipBtnLvDic.Clear();
		this.m_itemNumDic.Clear();
	}

	private void Close(GameObject go)
	{
		this.returnBack();
	}

	/// <summary>
	/// Redraws everything for one level. It recomputes the remaining time, clears old reward
	/// clones, stores the level, shows the original and current prices from Cost2[0] and Cost2[1],
	/// and rebuilds one icon per RewardID2 entry. With isTheFirst the row jumps straight to the
	/// level's position instead of sliding there.
	/// </summary>
	public void InitData(int VipLv, bool isTheFirst = false)
	{
		UIPoint.CreateIdObj(VipLv);
		this.GetHaveTime();
		this.Cleardata();
		this.m_VipLv = VipLv;
		NGuiHelper.SetVipNum(this.m_labVipNum, this.m_VipLv);
		this.m_tbl_VipConfig = GameData.GetVipConfig(this.m_VipLv);
		this.m_labOriginalCost.text = this.m_tbl_VipConfig.Cost2[0].ToString();
		this.m_labNowCost.text = this.m_tbl_VipConfig.Cost2[1].ToString();
		if (isTheFirst)
		{
			this.m_VipBtnGroup.transform.localPosition = new Vector3(1f - (float)(this.m_VipLv - 1) * 148f, this.m_VipBtnGroup.transform.localPosition.y, this.m_VipBtnGroup.transform.localPosition.z);
		}
		// Players below the level get a grey buy button but can still press it; Buy then shows the
		// hint. The off and on toggle runs the button's disable and enable handlers after its
		// colors change.
		if (PlayerData.VipLevel >= this.m_VipLv)
		{
			this.m_btmBuy.transform.FindChild("Background").GetComponent<UISprite>().color = Color.white;
			this.m_btmBuy.defaultColor = Color.white;
			this.m_btmBuy.hover = Color.white;
			this.m_btmBuy.gameObject.SetActive(false);
			this.m_btmBuy.gameObject.SetActive(true);
		}
		else
		{
			this.m_btmBuy.transform.FindChild("Background").GetComponent<UISprite>().color = Color.grey;
			this.m_btmBuy.defaultColor = Color.grey;
			this.m_btmBuy.hover = Color.grey;
			this.m_btmBuy.gameObject.SetActive(false);
			this.m_btmBuy.gameObject.SetActive(true);
		}
		// Once the level's flag is set, the buy row is hidden and the two claimed markers are
		// shown.
		if (PlayerData.GetFlagByKeyAndId(102, this.m_VipLv))
		{
			this.m_btmBuy.transform.parent.gameObject.SetActive(false);
			this.m_Gogot1.SetActive(true);
			this.m_Gogot2.SetActive(true);
		}
		else
		{
			this.m_btmBuy.transform.parent.gameObject.SetActive(true);
			this.m_Gogot1.SetActive(false);
			this.m_Gogot2.SetActive(false);
		}
		// With an hour or less left in the current period, the text shows days and minutes.
		// Otherwise it shows days and whole hours minus one. Example: at 4:30 the hour count is 1,
		// so it shows 30 minutes.
		if (this.m_havehower <= 1)
		{
			this.m_Refreshtime.text = string.Format(GameData.GetLocalText("UI_VipTimelimitPackage", "NeedTime1"), this.m_haveday, this.m_haveMinute);
		}
		else
		{
			this.m_Refreshtime.text = string.Format(GameData.GetLocalText("UI_VipTimelimitPackage", "NeedTime2"), this.m_haveday, this.m_havehower - 1);
		}
		// The first reward fills the template item, and reward i is cloned with index i-1. A
		// reward ID that appears twice makes m_itemNumDic.Add throw.
		for (int i = 0; i < this.m_tbl_VipConfig.RewardID2.Length; i++)
		{
			if (i == 0)
			{
				UISprite component = this.m_GoItem.transform.Find("baoshi_bg").GetComponent<UISprite>();
				UISprite uisprite = this.m_GoItem.transform.Find("baoshi_icon").GetComponent<UISprite>();
				if (!uisprite.GetComponent<BoxCollider>())
				{
					// A collider sized to the sprite is added once, so the icon can receive the
					// press events used for tips.
					uisprite.gameObject.AddComponent<BoxCollider>().size = new Vector3((float)uisprite.width, (float)uisprite.height, 0f);
				}
				UISprite component2 = this.m_GoItem.transform.Find("baoshiikuang").GetComponent<UISprite>();
				UILabel component3 = this.m_GoItem.transform.Find("geshu_shuzi").GetComponent<UILabel>();
				NGuiHelper.ChangeIconBackground(component, this.m_tbl_VipConfig.RewardID2[i]);
				NGuiHelper.ChangeIconByID(uisprite, this.m_tbl_VipConfig.RewardID2[i], string.Empty, false, false);
				NGuiHelper.ChangeSmallFrameByID(component2, this.m_tbl_VipConfig.RewardID2[i], -1);
				if (this.m_tbl_VipConfig.RewardNum2[i] > 1)
				{
					component3.gameObject.SetActive(true);
					component3.text = "×" + this.m_tbl_VipConfig.RewardNum2[i].ToString();
				}
				else
				{
					component3.gameObject.SetActive(false);
				}
				this.m_ItemDic.Add(this.m_GoItem, this.m_tbl_VipConfig.RewardID2[i]);
				this.m_itemNumDic.Add(this.m_tbl_VipConfig.RewardID2[i], this.m_tbl_VipConfig.RewardNum2[i]);
				UIEventListener.Get(uisprite.gameObject).onPress = new UIEventListener.BoolDelegate(this.pressIcon);
			}
			else
			{
				this.CreatItem(this.m_tbl_VipConfig.RewardID2[i], i - 1, this.m_tbl_VipConfig.RewardNum2[i]);
			}
		}
		// Shifts the reward row left by 52 for each reward after the first. Example: 3 rewards put
		// it at 31 - 2 * 52 = -73.
		base.transform.Find("jiage_zu/item").transform.localPosition = new Vector3((float)(31 - (this.m_tbl_VipConfig.RewardID2.Length - 1) * 52), base.transform.Find("jiage_zu/item").transform.localPosition.y, base.transform.Find("jiage_zu/item").transform.localPosition.z);
	}

	/// <summary>
	/// The press listener sits on the icon sprite, so its parent is the item root that keys
	/// m_ItemDic. Pressing shows a tip with the reward ID and its count, and releasing hides it.
	/// </summary>
	private void pressIcon(GameObject obj, bool _state)
	{
		string[] array = obj.transform.parent.parent.name.Split(new char[]
		{
			'_'
		});
		if (_state)
		{
			UI_PicTips.ShowSimpleTips(obj, this.m_ItemDic[obj.transform.parent.gameObject], this.m_itemNumDic[this.m_ItemDic[obj.transform.parent.gameObject]], PicTipsBgType.HorizontalBottomLeft, new Vector3(-35f, 0f, 0f));
		}
		else
		{
			UI_PicTips.OffTips();
		}
	}

	/// <summary>
	/// Clones the template reward item and places it with the same spacing rule as CreatVipBtn,
	/// using the pos1 marker. Its ID and count are registered so that pressIcon can look them up.
	/// </summary>
	public void CreatItem(int ID, int index, int Num)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(this.m_GoItem);
		gameObject.transform.parent = this.m_GoItem.transform.parent;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject.transform.localPosition = new Vector3((float)index * (this.m_itempos.localPosition.x - this.m_GoItem.transform.localPosition.x) + this.m_itempos.localPosition.x, this.m_itempos.localPosition.y, this.m_itempos.localPosition.z);
		UISprite component = gameObject.transform.Find("baoshi_bg").GetComponent<UISprite>();
		UISprite component2 = gameObject.transform.Find("baoshi_icon").GetComponent<UISprite>();
		UISprite component3 = gameObject.transform.Find("baoshiikuang").GetComponent<UISprite>();
		UILabel component4 = gameObject.transform.Find("geshu_shuzi").GetComponent<UILabel>();
		NGuiHelper.ChangeIconBackground(component, ID);
		NGuiHelper.ChangeIconByID(component2, ID, string.Empty, false, false);
		NGuiHelper.ChangeSmallFrameByID(component3, ID, -1);
		if (Num > 1)
		{
			component4.gameObject.SetActive(true);
			component4.text = "×" + Num.ToString();
		}
		else
		{
			component4.gameObject.SetActive(false);
		}
		this.m_ItemDic.Add(gameObject, ID);
		this.m_itemNumDic.Add(ID, Num);
		UIEventListener.Get(component2.gameObject).onPress = new UIEventListener.BoolDelegate(this.pressIcon);
	}

	/// <summary>
	/// Selects the level below. If ChoseVip refuses, m_VipLv is unchanged and the slide re-centres
	/// on the current level. A level with no button makes the lookup throw.
	/// </summary>
	private void GoLeft(GameObject go)
	{
		if (this.m_VipLv - 1 < 0)
		{
			return;
		}
		this.ChoseVip(this.m_VipBtnLvDic[this.m_VipLv - 1]);
		this.m_ActionFlag = -1;
		iAction.AddAction(this.m_VipBtnGroup, new ActionMoveTo(0.2f, new Vector3(1f - (float)(this.m_VipLv - 1) * 148f, this.m_VipBtnGroup.transform.localPosition.y, this.m_VipBtnGroup.transform.localPosition.z)));
	}

	/// <summary>
	/// The upper bound is data.Count - 1, so levels are taken to run 0 to Count-1 to match the
	/// table rows.
	/// </summary>
	private void GoRight(GameObject go)
	{
		List<tbl_VipConfig> data = GameDataBase.GetData<tbl_VipConfig>();
		if (this.m_VipLv + 1 > data.Count - 1)
		{
			return;
		}
		this.ChoseVip(this.m_VipBtnLvDic[this.m_VipLv + 1]);
		iAction.AddAction(this.m_VipBtnGroup, new ActionMoveTo(0.2f, new Vector3(1f - (float)(this.m_VipLv - 1) * 148f, this.m_VipBtnGroup.transform.localPosition.y, this.m_VipBtnGroup.transform.localPosition.z)));
	}

	/// <summary>
	/// True only when the player has reached the level, has not claimed it yet, and has at least
	/// the current price Cost2[1] in diamonds.
	/// </summary>
	public static bool IsCanBuy(int vipLv)
	{
		return PlayerData.VipLevel >= vipLv && (!PlayerData.GetFlagByKeyAndId(102, vipLv) && PlayerData.Diamond >= GameData.GetVipConfig(vipLv).Cost2[1]);
	}

	/// <summary>
	/// Needs the level reached and enough diamonds before the request is sent. On a success result
	/// it applies the item changes, sets the claimed flag, opens a dialog listing the rewards, and
	/// moves to the next level. On the last level it reselects the current one so the claimed state
	/// is redrawn.
	/// </summary>
	private void Buy(GameObject go)
	{
		if (PlayerData.VipLevel >= this.m_VipLv)
		{
			if (PlayerData.Diamond >= GameData.GetVipConfig(this.m_VipLv).Cost2[1])
			{
				HttpCmd cmd = HttpCmd.CmdBuyVipPackage(this.m_VipLv);
				base.StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult res, string strJson)
				{
					Debug.Log("BuyVipPackage:" + strJson);
					if (res == HttpResult.Success)
					{
						PELVATIA_BuyVipPackage pelvatia_BuyVipPackage = GameJson.ToObject<PELVATIA_BuyVipPackage>(strJson);
						if (pelvatia_BuyVipPackage.rt == (int)HttpResult.Success)
						{
							tbl_VipConfig vipConfig = GameData.GetVipConfig(this.m_VipLv);
							PlayerData.UpdateItemChange(pelvatia_BuyVipPackage.ItemChange, strJson);
							List<tbl_VipConfig> data = GameDataBase.GetData<tbl_VipConfig>();
							PlayerData.SetFlagByKeyAndId(102, this.m_VipLv);
							base.StartCoroutine(UICommon.LoadUIRes(UI_MissionDialog.GetResName(), delegate()
							{
								UI_MissionDialog missionDialog = UIManager.GetMissionDialog();
								missionDialog.InitData(vipConfig.RewardID2, vipConfig.RewardNum2, GameData.GetLocalText("UI_Recharge", "GetGift"));
								UICommon.SetUILayerCurtain(missionDialog.gameObject);
							}, null));
							if (this.m_VipLv < data.Count - 1)
							{
								this.GoRight(null);
							}
							else
							{
								this.ChoseVip(this.m_VipBtnLvDic[this.m_VipLv]);
							}
						}
					}
				}, 0, 6f, true));
			}
			else
			{
				// When diamonds are short, this UI is recorded as the one to return to, and the
				// recharge prompt closes it when confirmed.
				UIManager.AddLastUI<UI_VipTimelimitPackage>();
				UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate()
				{
					this.Close(null);
				});
				UI_Recharge.SetReturnFlag(false);
			}
		}
		else
		{
			UI_Tips.MessageHint(base.gameObject, string.Format(GameData.GetLocalText("UI_VipTimelimitPackage", "VipCanBuy"), this.m_VipLv));
		}
	}

	/// <summary>
	/// Day and week use PlayerData.SystemTime, but hour and minute come from m_time, which is fixed
	/// when the component is created. Example: Wednesday gives 1 - 3 + 6 = 4 days. At hour 8, hours
	/// are 24 - 3 = 21. At hour 3, hours are 24 - 22 = 2. At minute 0, minutes are 60.
	/// </summary>
	private void GetHaveTime()
	{
		if (GlobalTools.GetDayOfWeek(PlayerData.SystemTime) != DayOfWeek.Sunday)
		{
			if (GlobalTools.GetDayOfWeek(PlayerData.SystemTime) == DayOfWeek.Monday && this.m_time.Hour <= 5)
			{
				this.m_haveday = 0;
			}
			else
			{
				this.m_haveday = 1 - (int)GlobalTools.GetDayOfWeek(PlayerData.SystemTime) + 6;
			}
		}
		else if (this.m_time.Hour >= 5)
		{
			this.m_haveday = 0;
		}
		else
		{
			this.m_haveday = 1;
		}
		if (this.m_time.Hour >= 5)
		{
			this.m_havehower = 24 - (this.m_time.Hour - 5);
		}
		else
		{
			this.m_havehower = 24 - (this.m_time.Hour + 24 - 5);
		}
		this.m_haveMinute = 60 - this.m_time.Minute;
	}

	private void SetBg()
	{
		List<UISprite> list = new List<UISprite>();
		for (int i = 0; i < 4; i++)
		{
			list.Add(base.transform.Find("triangle" + i).GetComponent<UISprite>());
		}
		list.Add(base.transform.Find("circle").GetComponent<UISprite>());
		NGuiHelper.ChangeUIBackground(list);
	}

	/// <summary>
	/// Empties the maps before the manager destroys this UI.
	/// </summary>
	private void returnBack()
	{
		this.DeInit();
		UIManager.DestroyVipTimelimitPackage();
	}

	/// <summary>
	/// The escape callback is registered again every frame. The row's x is clamped to the range
	/// -1539 to 1 and the clip offset is recomputed so the visible area stays still.
	/// </summary>
	private void Update()
	{
		UIManager.SetEscapeCallback<UI_VipTimelimitPackage>(delegate()
		{
			this.returnBack();
		});
		if (this.m_VipBtnGroup.transform.localPosition.x <= -1539f)
		{
			this.m_VipBtnGroup.transform.localPosition = new Vector3(-1539f, this.m_VipBtnGroup.transform.localPosition.y, this.m_VipBtnGroup.transform.localPosition.z);
			this.m_VipBtnGroup.GetComponent<UIPanel>().clipOffset = new Vector2(this.m_x - this.m_VipBtnGroup.transform.localPosition.x, 0f);
		}
		else if (this.m_VipBtnGroup.transform.localPosition.x >= 1f)
		{
			this.m_VipBtnGroup.transform.localPosition = new Vector3(1f, this.m_VipBtnGroup.transform.localPosition.y, this.m_VipBtnGroup.transform.localPosition.z);
			this.m_VipBtnGroup.GetComponent<UIPanel>().clipOffset = new Vector2(this.m_x - this.m_VipBtnGroup.transform.localPosition.x, 0f);
		}
		else
		{
			this.m_VipBtnGroup.GetComponent<UIPanel>().clipOffset = new Vector2(this.m_x - this.m_VipBtnGroup.transform.localPosition.x, 0f);
		}
		// The arrows are hidden at the end levels, 0 and 15.
		if (this.m_VipLv == 0)
		{
			this.m_btnLeft.gameObject.SetActive(false);
		}
		else
		{
			this.m_btnLeft.gameObject.SetActive(true);
		}
		if (this.m_VipLv == 15)
		{
			this.m_btnRight.gameObject.SetActive(false);
		}
		else
		{
			this.m_btnRight.gameObject.SetActive(true);
		}
	}

	private GameObject m_GoClose;

	private GameObject m_VipBtn;

	private UIButton m_btnLeft;

	private UIButton m_btnRight;

	private UILabel m_labVipNum;

	private UILabel m_labOriginalCost;

	private UILabel m_labNowCost;

	private UILabel m_Refreshtime;

	private UIButton m_btmBuy;

	/// <summary>
	/// Maps both clickable children of each level button to that level.
	/// </summary>
	private Dictionary<GameObject, int> m_VipBtnDic = new Dictionary<GameObject, int>();

	/// <summary>
	/// Maps each level to its unselected-state button, which GoLeft, GoRight and Buy pass to
	/// ChoseVip.
	/// </summary>
	private Dictionary<int, GameObject> m_VipBtnLvDic = new Dictionary<int, GameObject>();

	/// <summary>
	/// Maps each reward item root, the template included, to its reward ID. Cleardata empties it.
	/// </summary>
	private Dictionary<GameObject, int> m_ItemDic = new Dictionary<GameObject, int>();

	private GameObject m_GoItem;

	private int m_VipLv;

	private tbl_VipConfig m_tbl_VipConfig;

	/// <summary>
	/// Local time at creation, built from SystemTime plus SystemTimeArea in milliseconds after the
	/// epoch. It is not refreshed later.
	/// </summary>
	private DateTime m_time = new DateTime(1970, 1, 1, 0, 0, 0).AddMilliseconds((double)PlayerData.SystemTime).AddMilliseconds((double)PlayerData.SystemTimeArea);

	private Transform m_itempos;

	private Transform m_btnpos;

	private GameObject m_VipBtnGroup;

	/// <summary>
	/// Maps each reward ID to its count for the press tips.
	/// </summary>
	private Dictionary<int, int> m_itemNumDic = new Dictionary<int, int>();

	private Transform m_itemTran;

	private int m_haveday;

	private int m_havehower;

	private int m_haveMinute;

	private UILabel m_labTitle;

	private UILabel m_labTitle1;

	private GameObject m_Gogot1;

	private GameObject m_Gogot2;

	private bool m_IsFirst = true;

	private int m_ActionFlag;

	private float m_x = 1f;
}
