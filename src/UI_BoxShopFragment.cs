/*
 * Runs a popup shop that sells items for the fragment currency, item 50011. Awake hides the item
 * template and builds one entry per row from GameData.GetAllGemFragmentInfo in a two-row grid.
 * Clicking an entry opens a UI_FoodLv3 purchase dialog whose confirm callback runs BuyItem with
 * that entry's list index. BuyItem checks the fragment count locally and TradeShopItem sends the
 * index to the server, then applies the returned item changes. Update refreshes the fragment total
 * and the escape handler every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_BoxShopFragment : MonoBehaviour
{
	private GameObject m_BtnBack;

	private List<tbl_GemFragmentInfo> m_ShopInfo;

	private GameObject m_ObjItem;

	private List<GameObject> m_ObjItemList = new List<GameObject>();

	public static List<string> GetResName()
	{
		return new List<string>
		{
			"MainUI/UI_BoxShopFragment"
		};
	}

	private void OnDestroy()
	{
		UIManager.RemoveDict<UI_BoxShopFragment>();
		UICommon.ReleaseAssetFromDict(UI_BoxShopFragment.GetResName());
	}

	private void Awake()
	{
		UICommon.ScreenAutoFit(base.gameObject, true);
		UIManager.GrayShade(-1, base.gameObject, 0.7f);
		this.m_BtnBack = base.transform.Find("X").gameObject;
		UIEventListener.Get(this.m_BtnBack).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		this.m_ObjItem = base.transform.Find("items/ScrollView/daoju").gameObject;
		// The template must be hidden before InitData copies it, and it stays hidden as the
		// pattern for every entry.
		this.m_ObjItem.SetActive(false);
		this.InitData();
	}

	private void Start()
	{
		UIManager.SetDepth(base.transform.Find("items/ScrollView").gameObject);
	}

	private void SetFragmentCount()
	{
		int itemCount = ItemWrapper.GetItemCount(50011);
		UILabel countLabel = base.transform.Find("zongshu").GetComponent<UILabel>();
		countLabel.text = itemCount.ToString();
	}

	/// <summary>
	/// Rebuilding is repeatable: copies from an earlier call are destroyed before new ones are
	/// made.
	/// </summary>
	public void InitData()
	{
		this.m_ShopInfo = GameData.GetAllGemFragmentInfo();
		for (int i = 0; i < this.m_ObjItemList.Count; i++)
		{
			UnityEngine.Object.Destroy(this.m_ObjItemList[i]);
		}
		this.m_ObjItemList.Clear();
		float offsetX = this.m_ObjItem.transform.parent.Find("pos1").localPosition.x - this.m_ObjItem.transform.localPosition.x;
		float offsetY = this.m_ObjItem.transform.parent.Find("pos2").localPosition.y - this.m_ObjItem.transform.localPosition.y;
		for (int j = 0; j < this.m_ShopInfo.Count; j++)
		{
			GameObject gameObject = NGuiHelper.CopyObj(this.m_ObjItem, this.m_ShopInfo[j].ItemID.ToString());
			gameObject.SetActive(true);
			// Entries fill columns of two: entry j goes to column j / 2 and row j % 2, so entry 3
			// lands in column 1, row 1, offset by one x step toward pos1 and one y step toward
			// pos2.
			gameObject.transform.localPosition = this.m_ObjItem.transform.localPosition + new Vector3((float)(j / 2) * offsetX, (float)(j % 2) * offsetY, 0f);
			this.SetShopItemObj(gameObject, this.m_ShopInfo[j]);
			this.m_ObjItemList.Add(gameObject);
		}
	}

	private void SetShopItemObj(GameObject obj, tbl_GemFragmentInfo info)
	{
		UILabel nameLabel = obj.transform.Find("mingzi").GetComponent<UILabel>();
		nameLabel.text = info.ItemName;
		UILabel numLabel = obj.transform.Find("shuzi").GetComponent<UILabel>();
		numLabel.text = "x" + info.ItemNum;
		UILabel priceLabel = obj.transform.Find("diwen").GetComponent<UILabel>();
		priceLabel.text = info.Price.ToString();
		UISprite icon = obj.transform.Find("zhuangbei_icon").GetComponent<UISprite>();
		NGuiHelper.ChangeIconByID(icon, info.ItemID, string.Empty, false, false);
		UISprite frame = obj.transform.Find("kuang").GetComponent<UISprite>();
		NGuiHelper.ChangeSmallFrameByID(frame, info.ItemID, -1);
		UISprite iconBg = obj.transform.Find("zhuangbei_wuqi").GetComponent<UISprite>();
		NGuiHelper.ChangeIconBackground(iconBg, info.ItemID);
		UIEventListener.Get(obj).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
	}

	/// <summary>
	/// Any click other than the close button is matched against the built entries to find its index
	/// in m_ShopInfo.
	/// </summary>
	private void BtnClick(GameObject obj)
	{
		if (obj == this.m_BtnBack)
		{
			Debug.Log("m_BtnBack");
			this.returnBack();
		}
		else
		{
			int i = 0;
			while (i < this.m_ObjItemList.Count)
			{
				if (this.m_ObjItemList[i] == obj)
				{
					Debug.Log("m_ObjItemList:" + i);
					int _index = i;
					base.StartCoroutine(UICommon.LoadUIRes(UI_FoodLv3.GetResName(), delegate
					{
						UI_FoodLv3 foodLv = UIManager.GetFoodLv3();
						UICommon.SetUILayerCurtain(foodLv.gameObject);
						// The list index is passed both to the dialog and, through the confirm
						// callback, to BuyItem, so the purchase refers to the same position in
						// m_ShopInfo.
						foodLv.InitShopData(this.m_ShopInfo[i].ItemID, this.m_ShopInfo[i].Price, 5, this.m_ShopInfo[i].ItemNum, -1, _index, -1L, delegate
						{
							this.BuyItem(_index);
						});
						NGuiHelper.NGuiPopup(foodLv.gameObject, null);
					}, null));
					return;
				}
				i++;
			}
		}
	}

	private void returnBack()
	{
		UIManager.DestroyBoxShopFragment();
	}

	private void Update()
	{
		UIManager.SetEscapeCallback<UI_BoxShopFragment>(delegate
		{
			this.returnBack();
		});
		this.SetFragmentCount();
	}

	/// <summary>
	/// Compares the entry's price against the player's count of item 50011 and shows a "NotEnough"
	/// hint instead of sending a request when the count is short.
	/// </summary>
	private void BuyItem(int index)
	{
		int itemCount = ItemWrapper.GetItemCount(50011);
		if (this.m_ShopInfo[index].Price > itemCount)
		{
			UI_Tips.MessageHint(null, GameData.GetLocalText("UI_BoxShopFragment", "NotEnough"));
		}
		else
		{
			this.TradeShopItem(index, null);
		}
	}

	/// <summary>
	/// Sends the list index as the item to trade; on success it applies ItemChange to PlayerData,
	/// shows a success hint and runs callBack when one is given.
	/// </summary>
	private void TradeShopItem(int index, Action callBack = null)
	{
		HttpCmd httpCmd = HttpCmd.CmdTradeShopItem(index);
		base.StartCoroutine(HttpBase.SendMsg(httpCmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("HeroRareUp: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_Common pelvaTia_Common = GameJson.ToObject<PELVATIA_Common>(strJson);
				if (pelvaTia_Common.rt == (int)HttpResult.Success)
				{
					PlayerData.UpdateItemChange(pelvaTia_Common.ItemChange, strJson);
					UI_Tips.MessageHint(null, GameData.GetLocalText("UI_BoxShopFragment", "BuySuccess"));
					if (callBack != null)
					{
						callBack();
					}
				}
				else
				{
					Debug.Log(pelvaTia_Common.err);
				}
			}
		}, 0, 6f, true));
	}
}
