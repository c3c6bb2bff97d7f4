/*
 * A Unity popup that upgrades or composes a gem into the gem named by its CraftID. Awake binds
 * labels and buttons and clones the gem card into a second card. InitData (reached directly or
 * through ResetData) fills the current-gem card and the crafted-gem card and queues their 3D
 * models. It then spawns those models and enables the confirm button only when material count and
 * jade cost are both met. Confirming sends one of two HTTP commands chosen by the backpack flag
 * and, on success, shows a result popup and refreshes. Static fields carry the gem and origin
 * across panel instances so a rebuilt panel can restore itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_GemLevelUp : MonoBehaviour
{
	/// <summary>
	/// Static so it outlives this panel; ResetData with no id reads it to rebuild the same gem
	/// after another panel returns here.
	/// </summary>
	private static int m_GemID;

	private UnityEngine.GameObject m_uiGemItem;

	private UnityEngine.GameObject m_uiGemItem2;

	private UnityEngine.GameObject m_BtnCancle;

	private UnityEngine.GameObject m_BtnRefer;

	private UnityEngine.GameObject m_Curtain;

	private UI_GemLevelUp m_Self = null;

	private UnityEngine.GameObject m_BtnBack;

	private UnityEngine.GameObject m_BtnEnterBackBag;

	private bool m_IsFromBackPack = false;

	/// <summary>
	/// Static copy of the origin flag, read only by ResetData when it is called with id &lt;= 0.
	/// </summary>
	private static bool m_LastIsFromBackPack = false;

	private UnityEngine.GameObject m_ModelParent;

	/// <summary>
	/// Filled inside the CreateUI3DEffect callback with the model children named "0" and "1".
	/// </summary>
	private System.Collections.Generic.List<UnityEngine.GameObject> m_GemModle;

	/// <summary>
	/// Recreated on each InitData; each SetGemInfo call appends one entry through CreateEffect, so
	/// it holds the current gem's model first and the crafted gem's second.
	/// </summary>
	private System.Collections.Generic.List<UICommon.UI3DData> m_ModelSourceList;

	private System.Collections.Generic.List<UnityEngine.GameObject> m_GemList = new System.Collections.Generic.List<UnityEngine.GameObject>();

	private UnityEngine.GameObject m_uiGem;

	/// <summary>
	/// Jade price taken from the crafted gem's CostGemNum and compared against PlayerData.Jade.
	/// </summary>
	private int m_Cost;

	public UI_GemLevelUp()
	{
	}

	/// <summary>
	/// The same list is used to load this panel's assets and to release them in OnDestroy.
	/// </summary>
	public static List<string> GetResName()
	{
		string[] strArrays = new string[] { "Hero/UI_GemLevelUp" };
		return new List<string>(strArrays);
	}

	private void Awake()
	{
		UICommon.ScreenAutoFit(base.gameObject, true);
		UIManager.GrayShade(-1, base.gameObject, 0.7f);
		this.m_uiGemItem = base.transform.Find("baoshishengji_zu/baoshishengji").gameObject;
		// The clone becomes the crafted-gem card and is placed at the local position of the
		// "baoshishengji_first" node; the original card shows the current gem.
		this.m_uiGemItem2 = UnityEngine.Object.Instantiate(this.m_uiGemItem);
		this.m_uiGemItem2.transform.parent = this.m_uiGemItem.transform.parent;
		this.m_uiGemItem2.transform.localScale = this.m_uiGemItem.transform.localScale;
		this.m_uiGemItem2.transform.localPosition = base.transform.Find("baoshishengji_zu/baoshishengji_first").transform.localPosition;
		UILabel component = base.transform.Find("baoshihecheng_wz").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(component, 2, Color.black, "FZHTJW");
		component = base.transform.Find("xiaohaocaiiai_wenzi").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(component, 2, Color.black, "FZHTJW");
		component = base.transform.Find("baoshibugou/huodebaoshi_wenzi").GetComponent<UILabel>();
		component.text = GameData.GetLocalText("UI_GemLevelUp", "GotoBackBag");
		NGuiHelper.SetLabelFont(component, 1, Color.black, "FZHTJW");
		component = base.transform.Find("quxiao_button/quxiao_wenzi").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(component, 1, Color.black, "FZHTJW");
		component = base.transform.Find("hecheng_button/hechengi_wenzi").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(component, 1, Color.black, "FZHTJW");
		this.m_BtnBack = base.transform.Find("close").gameObject;
		UIEventListener.Get(this.m_BtnBack).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		this.m_BtnEnterBackBag = base.transform.Find("baoshibugou/huodebaoshi").gameObject;
		UIEventListener.Get(this.m_BtnEnterBackBag).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		this.m_BtnCancle = base.transform.Find("quxiao_button/quxiao").gameObject;
		UIEventListener.Get(this.m_BtnCancle).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		this.m_BtnRefer = base.transform.Find("hecheng_button/hecheng").gameObject;
		UIEventListener.Get(this.m_BtnRefer).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		// Adds a 558 by 478 collider to "baoshihecheng_bg", the node that BtnClick later activates
		// and tweens.
		BoxCollider boxCollider = base.transform.Find("baoshihecheng_bg").gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(558f, 478f, 1f);
		base.transform.Find("baoshibugou/baoshibugou_tishi").gameObject.SetActive(false);
		UICommon.SetUILayerCurtain(base.gameObject);
	}

	/// <summary>
	/// The default -1, or any id &lt;= 0, restores the static gem and origin. A positive id keeps
	/// this instance's flag, which is false on a freshly created panel, as in the ResetData(id)
	/// call from GemComposeEquip.
	/// </summary>
	public void ResetData(int id = -1)
	{
		if (id <= 0)
		{
			this.InitData(UI_GemLevelUp.m_GemID, UI_GemLevelUp.m_LastIsFromBackPack);
		}
		else
		{
			this.InitData(id, this.m_IsFromBackPack);
		}
	}

	/// <summary>
	/// Order matters: the model list must be recreated before the two SetGemInfo calls append to
	/// it, and CreateUI3DEffect must run after both so it receives two entries.
	/// </summary>
	public void InitData(int GemID, bool flag)
	{
		UI_GemLevelUp.m_GemID = GemID;
		this.m_IsFromBackPack = flag;
		UI_GemLevelUp.m_LastIsFromBackPack = flag;
		tbl_GemInfo gemInfo = GameData.GetGemInfo(UI_GemLevelUp.m_GemID);
		// Drops the previous model root so repeated InitData calls do not leave old models behind.
		if (this.m_ModelParent != null)
		{
			this.m_ModelParent.SetActive(true);
			UnityEngine.Object.Destroy(this.m_ModelParent);
			this.m_ModelParent = null;
		}
		for (int i = 0; i < this.m_GemList.Count; i++)
		{
			UnityEngine.Object.Destroy(this.m_GemList[i]);
		}
		this.m_ModelSourceList = new System.Collections.Generic.List<UICommon.UI3DData>();
		this.m_GemModle = new System.Collections.Generic.List<UnityEngine.GameObject>();
		this.SetGemInfo(this.m_uiGemItem, UI_GemLevelUp.m_GemID);
		this.SetGemInfo(this.m_uiGemItem2, gemInfo.CraftID);
		// The callback takes the spawned object's parent as the model root. It then finds children
		// "0" and "1" in the order they were queued and multiplies each local scale by 250, so a
		// unit scale becomes 250.
		UICommon.CreateUI3DEffect(this.m_ModelSourceList, this, this.m_ModelParent, (GameObject _obj) => {
			this.m_ModelParent = _obj.transform.parent.gameObject;
			UICommon.Set3DLayerNpc(this.m_ModelParent);
			for (int j = 0; j < 2; j++)
			{
				GameObject gameObject = this.m_ModelParent.transform.Find(j.ToString()).gameObject;
				this.m_GemModle.Add(gameObject);
				gameObject.transform.localScale = gameObject.transform.localScale * 250f;
				UnityEngine.Vector3 vector3 = gameObject.transform.eulerAngles;
				NGuiHelper.SetObjRot(gameObject, vector3);
			}
		});
		this.m_uiGem = base.transform.Find("xiaohaobaoshi/ScrollView/baoshicailiao").gameObject;
		UISprite component = this.m_uiGem.transform.Find("baosh1i_icon").GetComponent<UISprite>();
		NGuiHelper.ChangeIconByID(component, UI_GemLevelUp.m_GemID, string.Empty, false, false);
		tbl_ItemInfo tblItemInfo = ItemWrapper.FindItemInfo(UI_GemLevelUp.m_GemID);
		UISprite component1 = this.m_uiGem.transform.Find("baoshiikuang").GetComponent<UISprite>();
		NGuiHelper.ChangeItemSmallFrameByRare(component1, tblItemInfo.Rare);
		NGuiHelper.ChangeIconBackground(this.m_uiGem.transform.Find("baoshi_bg").GetComponent<UISprite>(), UI_GemLevelUp.m_GemID);
		UIEventListener.Get(this.m_uiGem).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		// From here gemInfo refers to the crafted gem, whose MaterialNum and CostGemNum set the
		// requirements.
		gemInfo = GameData.GetGemInfo(gemInfo.CraftID);
		this.m_GemList = new System.Collections.Generic.List<UnityEngine.GameObject>();
		this.m_Cost = gemInfo.CostGemNum;
		UILabel uILabel = this.m_uiGem.transform.Find("baoshi_shuzi").GetComponent<UILabel>();
		uILabel.pivot = UIWidget.Pivot.Right;
		uILabel.SetDimensions(75, 18);
		// When not opened from the backpack, one is added to the held count. For example, holding
		// 2 against a MaterialNum of 3 shows "3/3" and passes the check.
		int num = (!this.m_IsFromBackPack ? 1 : 0);
		int _itemCount = ItemWrapper.GetItemCount(UI_GemLevelUp.m_GemID) + num;
		uILabel.text = string.Concat(_itemCount, "/", gemInfo.MaterialNum);
		// With enough material the "baoshibugou" group is hidden. Otherwise the count turns red
		// and the group with the backpack button shows only when not opened from the backpack.
		if (_itemCount >= gemInfo.MaterialNum)
		{
			uILabel.color = NGuiHelper.ColorTransform(16777215);
			this.m_BtnEnterBackBag.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			uILabel.color = UnityEngine.Color.red;
			if (!this.m_IsFromBackPack)
			{
				this.m_BtnEnterBackBag.transform.parent.gameObject.SetActive(true);
			}
			else
			{
				this.m_BtnEnterBackBag.transform.parent.gameObject.SetActive(false);
			}
		}
		UILabel component2 = base.transform.Find("xiaohaojinbi/xiaohaojinbi_shuzi").GetComponent<UILabel>();
		component2.text = this.m_Cost.ToString();
		// The cost label turns green when jade covers the cost and red otherwise.
		if (this.m_Cost <= PlayerData.Jade)
		{
			component2.color = new UnityEngine.Color(0.2f, 0.8627451f, 0.023529412f);
		}
		else
		{
			component2.color = UnityEngine.Color.red;
		}
		UIButton uIButton = this.m_BtnRefer.GetComponent<UIButton>();
		// Confirm is enabled only when jade covers the cost and the held count reaches
		// MaterialNum.
		if (this.m_Cost > PlayerData.Jade || _itemCount < gemInfo.MaterialNum)
		{
			uIButton.isEnabled = false;
		}
		else
		{
			uIButton.isEnabled = true;
		}
		UILabel uILabel1 = base.transform.Find("hecheng_button/hechengi_wenzi").GetComponent<UILabel>();
		UILabel component3 = base.transform.Find("baoshihecheng_wz").GetComponent<UILabel>();
		// The origin flag chooses between the level-up wording and the compose wording for both
		// the button and the title.
		if (!this.m_IsFromBackPack)
		{
			uILabel1.text = GameData.GetLocalText("UI_GemLevelUp", "LevelUp");
			component3.text = GameData.GetLocalText("UI_GemLevelUp", "GemLevelUp");
		}
		else
		{
			uILabel1.text = GameData.GetLocalText("UI_GemLevelUp", "Compose");
			component3.text = GameData.GetLocalText("UI_GemLevelUp", "GemCompose");
		}
	}

	/// <summary>
	/// Fills one card from the gem table and item table. The icon sprite is hidden, and its world
	/// position is used as the spot for the gem's first Model3D entry, queued with Z 150.
	/// </summary>
	private void SetGemInfo(UnityEngine.GameObject obj, int GemID)
	{
		tbl_GemInfo gemInfo = GameData.GetGemInfo(GemID);
		tbl_ItemInfo tblItemInfo = ItemWrapper.FindItemInfo(GemID);
		UILabel component = obj.transform.Find("baoshidengji_shuzi").GetComponent<UILabel>();
		NGuiHelper.SetItemRareWithOutline(component, tblItemInfo.Rare, true);
		component.text = tblItemInfo.Name;
		component = obj.transform.Find("liliang_shuzi").GetComponent<UILabel>();
		component.overflowMethod = UILabel.Overflow.ResizeFreely;
		component.color = UnityEngine.Color.white;
		// Produces text such as the attribute name followed by "+ " and the gem's value.
		component.text = string.Concat(GameData.GetAttrIndexInfoByID(gemInfo.Type).Name, "+ ", gemInfo.Value);
		UISprite component1 = obj.transform.Find("baoshi/baoshi_icon").GetComponent<UISprite>();
		component1.gameObject.SetActive(false);
		UISprite uISprite = obj.transform.Find("baoshi/baoshi_bg").GetComponent<UISprite>();
		NGuiHelper.ChangeIconBackground(uISprite, GemID);
		UISprite uISprite1 = obj.transform.Find("baoshi/baoshiikuang").GetComponent<UISprite>();
		NGuiHelper.ChangeItemSmallFrameByRare(uISprite1, tblItemInfo.Rare);
		int lookID = ResWrapper.GetLookID(GemID);
		tbl_ResInfo item = GameData.FindResInfo(lookID);
		this.CreateEffect(component1.gameObject, item.Model3D[0], 150);
	}

	/// <summary>
	/// Unregisters the panel and releases the assets listed by GetResName.
	/// </summary>
	private void OnDestroy()
	{
		UIManager.RemoveDict<UI_GemLevelUp>();
		UICommon.ReleaseAssetFromDict(UI_GemLevelUp.GetResName());
	}

	/// <summary>
	/// Only queues a model description; nothing is spawned until InitData passes the list to
	/// CreateUI3DEffect.
	/// </summary>
	private void CreateEffect(UnityEngine.GameObject pos, string EffectPath, int PosZ)
	{
		UICommon.UI3DData uI3DDatum = new UICommon.UI3DData()
		{
			ModelPath = EffectPath,
			Pos = pos.transform.position,
			IsLoop = true,
			Z = PosZ,
			Rot = new UnityEngine.Vector3(-90f, -90f, 0f),
			ActionName = new System.Collections.Generic.List<string>()
		};
		this.m_ModelSourceList.Add(uI3DDatum);
	}

	/// <summary>
	/// Back and cancel both destroy the panel. The material icon opens the get-path panel, the
	/// backpack button opens the backpack, and confirm plays a tween and sends the request.
	/// </summary>
	private void BtnClick(UnityEngine.GameObject obj)
	{
		if (obj == this.m_BtnBack)
		{
			this.returnBack();
			return;
		}
		if (obj != this.m_BtnRefer)
		{
			if (obj != this.m_BtnCancle)
			{
				if (obj == this.m_uiGem)
				{
					// The first callback registers the previous UI according to the origin. The
					// second reloads this panel and calls ResetData(-1), which relies on the
					// static gem and origin; it runs on the coroutine host because this instance
					// may no longer exist.
					base.StartCoroutine(UICommon.LoadUIRes(UI_HeroGetPath.GetResName(), () => {
						UIManager.GetHeroGetPath().InitData(UI_GemLevelUp.m_GemID, () => {
							if (this.m_IsFromBackPack)
							{
								UIManager.AddLastUI<UI_BackpackList>();
								BattleBackConfigInfo.backUIName = "Backpack";
							}
							else
							{
								UI_EquipPowerUp.GemOn = "GemLevelUp";
								UIManager.AddLastUI<UI_EquipPowerUp>();
							}
						}, () => {
							UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_GemLevelUp.GetResName(), () => UIManager.GetGemLevelUp().ResetData(-1), null));
						}, null);
					}, null));
					return;
				}
				else if (obj == this.m_BtnEnterBackBag)
				{
					base.StartCoroutine(UICommon.LoadUIRes(UI_BackpackList.GetResName(), () => {
						// GemOn is set according to whether UI_Equipment is open. The equip panels
						// and this panel are then destroyed, leaving the backpack in gem-combine
						// mode.
						if (UIManager.UIExist<UI_Equipment>())
						{
							UI_EquipPowerUp.GemOn = "GemOn";
						}
						else
						{
							UI_EquipPowerUp.GemOn = "GemOn2";
						}
						UIManager.AddLastUI<UI_EquipPowerUp>();
						UI_BackpackList uIBackpackList = UIManager.GetBackpackList();
						uIBackpackList.InitUI(BACKPACK_FROM_UI.EQUIP_GEM_COMBINE);
						UICommon.SetUILayerCurtain(uIBackpackList.gameObject);
						UIManager.DestroyEquipPowerUP();
						UIManager.DestroyEquipment();
						UIManager.DestroyGemLevelUp();
					}, null));
				}
			}
			else
			{
				UIManager.DestroyGemLevelUp();
			}
			return;
		}
		// Shows "baoshihecheng_bg" with an alpha and scale tween whose events go to this panel's
		// object.
		GameObject _gameObject = base.transform.Find("baoshihecheng_bg").gameObject;
		_gameObject.SetActive(true);
		UIWidget component = _gameObject.GetComponent<UIWidget>();
		component.pivot = UIWidget.Pivot.Center;
		TweenAlpha.Begin(_gameObject, 0.2f, 1f).eventReceiver = base.gameObject;
		TweenScale.Begin(_gameObject, 1f, Vector3.one).eventReceiver = base.gameObject;
		tbl_GemInfo gemInfo = GameData.GetGemInfo(UI_GemLevelUp.m_GemID);
		// The request always targets the crafted gem's id: GemComposeEquip when not opened from
		// the backpack, GemCompose otherwise.
		if (!this.m_IsFromBackPack)
		{
			this.GemComposeEquip(gemInfo.CraftID);
			return;
		}
		else
		{
			this.GemCompose(gemInfo.CraftID);
			return;
		}
	}

	private void Start()
	{
		// Depth is set for the panel and separately for the material scroll view.
		UIManager.SetDepth(base.gameObject);
		UIManager.SetDepth(base.transform.Find("xiaohaobaoshi/ScrollView").gameObject);
	}

	private void returnBack()
	{
		UIManager.DestroyGemLevelUp();
	}

	private void Update()
	{
		// The escape handler is re-registered every frame so escape always closes this panel.
		UIManager.SetEscapeCallback<UI_GemLevelUp>(() => this.returnBack());
		if (this.m_ModelParent != null)
		{
			// Models are hidden while any of the four listed panels exists and re-shown once none
			// do.
			if (UIManager.UIExist<UI_HeroGetPath>() || UIManager.UIExist<UI_BattleChooseLv3>() || UIManager.UIExist<UI_PubsItem>() || UIManager.UIExist<UI_LimitTimeShop>())
			{
				this.m_ModelParent.SetActive(false);
			}
			else if (!this.m_ModelParent.activeInHierarchy)
			{
				this.m_ModelParent.SetActive(true);
			}
		}
	}

	/// <summary>
	/// The response is parsed before the result check, so the failure branch can log its err field.
	/// </summary>
	private void GemCompose(int id)
	{
		HttpCmd httpCmd = HttpCmd.CmdGemCompose(id);
		base.StartCoroutine(HttpBase.SendMsg(httpCmd, (HttpResult ret, string strJson) => {
			Debug.Log("GemCompose: " + strJson);
			PELVATIA_CommonItem commonItem = GameJson.ToObject<PELVATIA_CommonItem>(strJson);
			if (ret == HttpResult.Success)
			{
				Tools.PlaySoundByObjPath("GemLvup");
				// On success the item changes are applied first. The InitData refresh below then
				// reads updated counts, and the backpack list is rebuilt.
				PlayerData.UpdateItemChange(commonItem.ItemChange, strJson);
				tbl_GemInfo gemInfo = GameData.GetGemInfo(UI_GemLevelUp.m_GemID);
				tbl_ItemInfo tblItemInfo = ItemWrapper.FindItemInfo(gemInfo.CraftID);
				List<string> resNames = UI_PubsBg.GetResName();
				resNames.AddRange(UI_PubsBackground.GetResName());
				resNames.AddRange(UI_PubsItem.GetResName());
				base.StartCoroutine(UICommon.LoadUIRes(resNames, () => {
					UI_PubsItem pubsItem = UIManager.GetPubsItem();
					// The popup shows the composed gem with no close callback, so this panel stays
					// as it is.
					pubsItem.GemInitData(id, null);
					NGuiHelper.NGuiPopup(pubsItem.gameObject.transform.Find("dialog").gameObject, null);
				}, null));
				this.InitData(UI_GemLevelUp.m_GemID, this.m_IsFromBackPack);
				UIManager.GetBackpackList().InitUI(BACKPACK_FROM_UI.NONE);
			}
			else
			{
				Debug.Log(commonItem.err);
			}
		}, 0, 6f, true));
	}

	private void GemComposeEquip(int id)
	{
		// The equipment index is copied into a local, so the response callback uses the same slot
		// the request was sent for.
		int num = UI_EquipPowerUp.m_EquipIndex;
		HttpCmd httpCmd = HttpCmd.CmdGemComposeEquip(id, num);
		base.StartCoroutine(HttpBase.SendMsg(httpCmd, (HttpResult ret, string strJson) => {
			Debug.Log("GemComposeEquip: " + strJson);
			PELVATIA_CommonItem commonItem = GameJson.ToObject<PELVATIA_CommonItem>(strJson);
			if (ret == HttpResult.Success)
			{
				Tools.PlaySoundByObjPath("GemLvup");
				PlayerData.UpdateItemChange(commonItem.ItemChange, strJson);
				UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_GemLevelUp", "Success"));
				NTM_Equipment equipment = EquipWrapper.GetPlayerEquipByIndex(num);
				// The local equipment record gets the new gem id in its Slot and is stored again
				// before the power-up panel refreshes.
				equipment.Slot = id;
				EquipWrapper.AddEquip(equipment);
				UIManager.GetEquipPowerUP().ResetAllInfo();
				List<string> resNames = UI_PubsBg.GetResName();
				resNames.AddRange(UI_PubsBackground.GetResName());
				resNames.AddRange(UI_PubsItem.GetResName());
				base.StartCoroutine(UICommon.LoadUIRes(resNames, () => {
					UI_PubsItem pubsItem = UIManager.GetPubsItem();
					tbl_GemInfo gemInfo = GameData.GetGemInfo(id);
					// Below the maximum gem level, closing the popup reopens this panel for the
					// new gem through ResetData(id). At the maximum the popup has no follow-up and
					// this panel is destroyed.
					if (gemInfo.Lv < GameConfig.maxGemLv)
					{
						pubsItem.GemInitData(id, () => {
							UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_GemLevelUp.GetResName(), () => UIManager.GetGemLevelUp().ResetData(id), null));
						});
					}
					else
					{
						pubsItem.GemInitData(id, null);
						UIManager.DestroyGemLevelUp();
					}
					NGuiHelper.NGuiPopup(pubsItem.gameObject.transform.Find("dialog").gameObject, null);
				}, null));
			}
			else
			{
				Debug.Log(commonItem.err);
			}
		}, 0, 6f, true));
	}
}
