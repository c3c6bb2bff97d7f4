/*
 * A gift-pack shop popup driven by the static event data in s_ShoppingGuide. The static checks use
 * the event time window, player level and per-entry bought flags to decide whether the popup
 * should open. CreateGift clones a template row for each eligible entry of package index 0 and
 * names each clone after its entry index; click and purchase handlers parse that name to find the
 * entry again. Purchases go through platform recharge, and BuyItemCallBack marks the matching
 * entry as bought. OnDestroy writes server flags and may open the next popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_ShoppingGuide : MonoBehaviour
{
	public static bool s_IsCheckAgain = true;

	/// <summary>
	/// Static, so once Start or IsShoppingGuideOpen clears it, the automatic opening is blocked for
	/// the rest of the process.
	/// </summary>
	public static bool s_IsFirstShow = true;

	public static string PicPath = "Icons/Common/Package";

	/// <summary>
	/// Position within each entry's Param array of the "itemId|price" string.
	/// </summary>
	public static int s_ParamIndex = 3;

	public static NTM_ShoppingGuide s_ShoppingGuide;

	private GameObject m_uiItem;

	private GameObject m_BtnHook;

	private GameObject m_BtnBack;

	/// <summary>
	/// Mirrors the arrow_pic visibility. If it is true when the popup closes, flag 30 is stored,
	/// which makes IsShoppingGuideOpen return false from then on.
	/// </summary>
	private bool m_isHookShow;

	/// <summary>
	/// Price buttons; each one's grandparent is a clone whose name is its entry index.
	/// </summary>
	private List<GameObject> m_BtnItemList = new List<GameObject>();

	public static List<string> GetResName()
	{
		List<string> list = new List<string>();
		list.Add("Tips/UI_ShoppingGuide");
		list.Add(UI_ShoppingGuide.PicPath);
		// The atlas and background resources are listed here so that OnDestroy releases them
		// together with the prefab.
		list.AddRange(UI_PubsBackground.GetResName());
		return list;
	}

	private void OnDestroy()
	{
		if (this.m_isHookShow)
		{
			HttpCmd cmd = HttpCmd.CmdSetFlag(30);
			UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
			{
				UnityEngine.Debug.Log("SetFlag: " + strJson);
				if (ret == HttpResult.Success)
				{
					PELVATIA_Common pelvaTia_Common = GameJson.ToObject<PELVATIA_Common>(strJson);
					// The flag is set locally only when both the HTTP call and the response's rt
					// code report success.
					if (pelvaTia_Common.rt == (int)HttpResult.Success)
					{
						PlayerData.SetFlagValue(30, true);
					}
				}
			}, 0, 6f, true));
		}
		// Flag 34 is requested on every close until the server confirms it.
		if (!PlayerData.GetFlagValue(34))
		{
			HttpCmd cmd2 = HttpCmd.CmdSetFlag(34);
			UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd2, delegate(HttpResult ret, string strJson)
			{
				UnityEngine.Debug.Log("SetFlag: " + strJson);
				if (ret == HttpResult.Success)
				{
					PELVATIA_Common pelvaTia_Common = GameJson.ToObject<PELVATIA_Common>(strJson);
					if (pelvaTia_Common.rt == (int)HttpResult.Success)
					{
						PlayerData.SetFlagValue(34, true);
					}
				}
			}, 0, 6f, true));
		}
		// At most one follow-up popup opens, and the big event takes priority over the new-hero
		// popup.
		if (UI_BigEvent.CheckEvents() && UI_BigEvent.s_IsFirstShow && !UIManager.UIExist<UI_MyPlayerInfo>() && !GameCourse.GetCourseObj().IsDoingCourse())
		{
			UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_BigEvent.GetResName(), delegate
			{
				UIManager.GetBigEvent();
			}, null));
		}
		else if (UI_NewHero.IsShowNewHeroUI())
		{
			UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_NewHero.GetResName(), delegate
			{
				UIManager.GetNewHero().Init();
			}, null));
		}
		UIManager.RemoveDict<UI_ShoppingGuide>();
		UICommon.ReleaseAssetFromDict(UI_ShoppingGuide.GetResName());
	}

	private void Awake()
	{
		UICommon.ScreenAutoFit(base.gameObject, true);
		UIManager.GrayShade(-1, base.gameObject, 0.7f);
		this.m_uiItem = base.transform.Find("items/ScrollView/fuben").gameObject;
		// The template stays hidden; only its clones are activated in CreateGift, and they inherit
		// the stamp rotation set below.
		this.m_uiItem.SetActive(false);
		GameObject gameObject = this.m_uiItem.transform.Find("but/suo").gameObject;
		gameObject.SetActive(false);
		GameObject gameObject2 = this.m_uiItem.transform.Find("but/wz").gameObject;
		gameObject2.SetActive(false);
		this.m_uiItem.transform.Find("yilingqu").localRotation = Quaternion.Euler(new Vector3(0f, 0f, 19f));
		this.m_BtnHook = base.transform.Find("arrow/arrow_bg").gameObject;
		// The collider is what lets the arrow receive NGUI click events.
		this.m_BtnHook.AddComponent<BoxCollider>().size = new Vector3(40f, 40f, 1f);
		UIEventListener.Get(this.m_BtnHook).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		this.m_BtnBack = base.transform.Find("back").gameObject;
		UIEventListener.Get(this.m_BtnBack).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		base.transform.Find("page").gameObject.SetActive(true);
		UILabel component = base.transform.Find("page/page_lbl").GetComponent<UILabel>();
		component.pivot = UIWidget.Pivot.TopLeft;
		component.overflowMethod = UILabel.Overflow.ResizeHeight;
		UI_PubsBackground.GetLight(base.transform.Find("caidai").gameObject, 0.3f);
	}

	private void Start()
	{
		this.SetHookShowState(false);
		this.CreateGift();
		UI_ShoppingGuide.s_IsFirstShow = false;
		// Depth is set after CreateGift so that the new clones are included.
		UIManager.SetDepth(this.m_uiItem.transform.parent.gameObject);
	}

	/// <summary>
	/// Counts entries whose package index matches, within a window that excludes both endpoints; it
	/// does not filter on level or Desc length.
	/// </summary>
	public static List<ShoppingGuide> GetShopItemByIndex(int index)
	{
		List<ShoppingGuide> list = new List<ShoppingGuide>();
		if (UI_ShoppingGuide.s_ShoppingGuide != null && UI_ShoppingGuide.s_ShoppingGuide.StartTime < PlayerData.SystemTime && UI_ShoppingGuide.s_ShoppingGuide.EndTime > PlayerData.SystemTime && UI_ShoppingGuide.s_ShoppingGuide.Param.Length > 0)
		{
			for (int i = 0; i < UI_ShoppingGuide.s_ShoppingGuide.Param.Length; i++)
			{
				string[] array = UI_ShoppingGuide.s_ShoppingGuide.Param[i].Desc.Split(new char[]
				{
					'|'
				});
				tbl_PackageControl packageBySpriteName = GameData.GetPackageBySpriteName(array[0]);
				if (packageBySpriteName != null)
				{
					if (packageBySpriteName.index == index)
					{
						list.Add(UI_ShoppingGuide.s_ShoppingGuide.Param[i]);
					}
				}
			}
		}
		return list;
	}

	private void CreateGift()
	{
		UIAtlas component = UICommon.GetAssetFromDict(UI_ShoppingGuide.PicPath).GetComponent<UIAtlas>();
		int num = 0;
		// Spacing between slots, taken from the distance between the pos1 marker and the template.
		float num2 = base.transform.Find("items/ScrollView/pos1").localPosition.x - this.m_uiItem.transform.localPosition.x;
		int num3 = 0;
		List<ShoppingGuide> shopItemByIndex = UI_ShoppingGuide.GetShopItemByIndex(0);
		// This loop reads s_ShoppingGuide.Param directly, so it needs s_ShoppingGuide to be set.
		for (int i = 0; i < UI_ShoppingGuide.s_ShoppingGuide.Param.Length; i++)
		{
			string[] array = UI_ShoppingGuide.s_ShoppingGuide.Param[i].Desc.Split(new char[]
			{
				'|'
			});
			tbl_PackageControl packageBySpriteName = GameData.GetPackageBySpriteName(array[0]);
			// Entries without a level field or with an unknown sprite are skipped, as in
			// CheckShoppingGuideValid.
			if (array.Length >= 3 && packageBySpriteName != null && PlayerData.GetPlayerLv() >= int.Parse(array[2]))
			{
				if (packageBySpriteName.index == 0)
				{
					// The clone's name is the entry index, which BtnClick and BuyItemCallBack
					// parse back.
					GameObject gameObject = NGuiHelper.CopyObj(this.m_uiItem, i.ToString());
					gameObject.SetActive(true);
					GameObject gameObject2 = gameObject.transform.Find("yilingqu").gameObject;
					GameObject gameObject3 = gameObject.transform.Find("yilingqu_kuang").gameObject;
					UISprite component2 = gameObject.transform.Find("td").GetComponent<UISprite>();
					component2.atlas = component;
					component2.spriteName = array[0];
					string[] array2 = UI_ShoppingGuide.s_ShoppingGuide.Param[i].Param[UI_ShoppingGuide.s_ParamIndex].Split(new char[]
					{
						'|'
					});
					UILabel component3 = gameObject.transform.Find("but/jiage_wz").GetComponent<UILabel>();
					component3.overflowMethod = UILabel.Overflow.ResizeFreely;
					component3.text = "₩" + array2[1];
					bool flagByKeyAndId = PlayerData.GetFlagByKeyAndId(UI_ShoppingGuide.s_ShoppingGuide.EventIndex, i);
					gameObject2.SetActive(flagByKeyAndId);
					gameObject3.SetActive(flagByKeyAndId);
					component3.transform.parent.gameObject.SetActive(!flagByKeyAndId);
					GameObject gameObject4 = gameObject.transform.Find("but/jiage").gameObject;
					UIEventListener.Get(gameObject4).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
					this.m_BtnItemList.Add(gameObject4);
					// Unbought rows fill slots from the left, and bought rows fill from the right
					// end backwards. Example with a total of 3 and A bought, B and C not: A gets
					// num=1 and offset 2, B gets 1-1=0, C gets 2-1=1, giving the order B, C, A.
					if (flagByKeyAndId)
					{
						num++;
						gameObject.transform.localPosition = this.m_uiItem.transform.localPosition + new Vector3(num2 * (float)(shopItemByIndex.Count - num), 0f, 0f);
					}
					else
					{
						gameObject.transform.localPosition = this.m_uiItem.transform.localPosition + new Vector3(num2 * (float)(num3 - num), 0f, 0f);
					}
					num3++;
				}
			}
		}
	}

	public void BuyItemCallBack(string ItemID)
	{
		UnityEngine.Debug.Log("ItemID:" + ItemID);
		for (int i = 0; i < this.m_BtnItemList.Count; i++)
		{
			// The clone name is the entry index, so Param[index] is the entry that built this row.
			int index = int.Parse(this.m_BtnItemList[i].transform.parent.parent.name);
			string[] array = UI_ShoppingGuide.s_ShoppingGuide.Param[index].Param[UI_ShoppingGuide.s_ParamIndex].Split(new char[]
			{
				'|'
			});
			if (array[0].Equals(ItemID))
			{
				GameObject gameObject = this.m_BtnItemList[i].transform.parent.parent.gameObject;
				// The flag is set only locally here. The row is marked as bought but is not moved.
				PlayerData.SetFlagByKeyAndId(UI_ShoppingGuide.s_ShoppingGuide.EventIndex, index);
				GameObject gameObject2 = gameObject.transform.Find("yilingqu").gameObject;
				GameObject gameObject3 = gameObject.transform.Find("yilingqu_kuang").gameObject;
				gameObject2.SetActive(true);
				gameObject3.SetActive(true);
				UILabel component = gameObject.transform.Find("but/jiage_wz").GetComponent<UILabel>();
				component.transform.parent.gameObject.SetActive(false);
				UI_Tips.MessageHint(null, GameData.GetLocalText("UI_ShoppingGuide", "GetGift"));
				// Only the first row with a matching item id is updated.
				break;
			}
		}
	}

	private void SetHookShowState(bool isShow)
	{
		this.m_isHookShow = isShow;
		base.transform.Find("arrow/arrow_pic").gameObject.SetActive(isShow);
	}

	private void SetEventLabel(string content)
	{
		base.transform.Find("page").gameObject.SetActive(true);
		UILabel component = base.transform.Find("page/page_lbl").GetComponent<UILabel>();
		component.pivot = UIWidget.Pivot.Left;
		component.overflowMethod = UILabel.Overflow.ResizeHeight;
		component.text = content;
	}

	private void BtnClick(GameObject obj)
	{
		// The clicked object is identified by reference against the stored buttons.
		if (this.m_BtnBack == obj)
		{
			UnityEngine.Debug.Log("m_BtnBack");
			UIManager.DestroyShoppingGuide();
		}
		else if (this.m_BtnHook == obj)
		{
			UnityEngine.Debug.Log("m_BtnHook");
			this.SetHookShowState(!this.m_isHookShow);
		}
		else if (this.m_BtnItemList.Contains(obj))
		{
			int index = int.Parse(obj.transform.parent.parent.name);
			string[] array = UI_ShoppingGuide.s_ShoppingGuide.Param[index].Param[UI_ShoppingGuide.s_ParamIndex].Split(new char[]
			{
				'|'
			});
			string text = string.Empty;
			// Desc has the form "sprite|name|level"; the name becomes empty when it is missing.
			string[] array2 = UI_ShoppingGuide.s_ShoppingGuide.Param[index].Desc.Split(new char[]
			{
				'|'
			});
			if (array2.Length > 1)
			{
				text = array2[1];
			}
			int num = 0;
			// A price that does not parse is sent as cost 0.
			if (int.TryParse(array[1], out num))
			{
				this.BuyItem(array[0], text, num);
			}
			else
			{
				this.BuyItem(array[0], text, 0);
			}
		}
	}

	private void returnBack()
	{
		UIManager.DestroyShoppingGuide();
	}

	private void Update()
	{
		// The escape handler is registered again on every frame while the popup exists.
		UIManager.SetEscapeCallback<UI_ShoppingGuide>(delegate
		{
			this.returnBack();
		});
	}

	/// <summary>
	/// Returns true as soon as any in-window, level-eligible entry with a known sprite and matching
	/// package index is still unbought. The window includes the start time and excludes the end
	/// time.
	/// </summary>
	public static bool CheckShoppingGuideValid(int index)
	{
		if (UI_ShoppingGuide.s_ShoppingGuide != null && PlayerData.SystemTime >= UI_ShoppingGuide.s_ShoppingGuide.StartTime && PlayerData.SystemTime < UI_ShoppingGuide.s_ShoppingGuide.EndTime)
		{
			for (int i = 0; i < UI_ShoppingGuide.s_ShoppingGuide.Param.Length; i++)
			{
				string[] array = UI_ShoppingGuide.s_ShoppingGuide.Param[i].Desc.Split(new char[]
				{
					'|'
				});
				// A missing level field gives 0, but such entries are rejected by the length check
				// anyway.
				int num = (array.Length < 3) ? 0 : int.Parse(array[2]);
				if (array.Length >= 3 && PlayerData.GetPlayerLv() >= num)
				{
					tbl_PackageControl packageBySpriteName = GameData.GetPackageBySpriteName(array[0]);
					if (packageBySpriteName != null)
					{
						if (packageBySpriteName.index == index)
						{
							bool flagByKeyAndId = PlayerData.GetFlagByKeyAndId(UI_ShoppingGuide.s_ShoppingGuide.EventIndex, i);
							if (!flagByKeyAndId)
							{
								return true;
							}
						}
					}
				}
			}
		}
		return false;
	}

	public static bool IsShoppingGuideOpen()
	{
		// flagValue is true while flag 30 has not been stored.
		bool flagValue = !PlayerData.GetFlagValue(30);
		if (UI_ShoppingGuide.s_IsFirstShow && flagValue && UI_ShoppingGuide.s_ShoppingGuide != null)
		{
			if (UI_ShoppingGuide.CheckShoppingGuideValid(0))
			{
				// Has a side effect: after the first true result, every later call returns false.
				UI_ShoppingGuide.s_IsFirstShow = false;
				return true;
			}
		}
		return false;
	}

	private void BuyItem(string ItemID, string ItemName, int cost)
	{
		UnityEngine.Debug.Log("BuyItem:" + ItemID);
		// The item id is sent both as the description and as the product id.
		UI_Recharge.PlatformRecharge(new tbl_Recharge
		{
			Cost = cost,
			Type = 3,
			Description1 = ItemID,
			pID_kk = ItemID
		});
	}
}
