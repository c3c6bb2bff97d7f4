/*
 * A confirmation popup for buying extra attempts, with one localized text per label. Awake wires
 * the back and cancel buttons to close it and the ok button to run the stored callback and then
 * close. It also moves the popup under a shared "UI Curtain" object, creating that object from an
 * asset when none exists yet. InitUI must be called afterwards to store the callback and choose
 * between an item-count display and a diamond-cost display.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_PlunderBuyTimes : MonoBehaviour
{
	/// <summary>
	/// Set only by InitUI; it stays null when InitUI is skipped or given no callback, which the ok
	/// handler checks before calling.
	/// </summary>
	private Confirm_Callback m_Callback;

	public static List<string> GetResName()
	{
		List<string> list = new List<string>();
		list.Add("Prefabs/UI/Tips/UI_PlunderBuyTimes");
		return list;
	}

	private void OnDestroy()
	{
		UIManager.RemoveDict<UI_PlunderBuyTimes>();
		UICommon.ReleaseAssetFromDict(UI_PlunderBuyTimes.GetResName());
	}

	private void Awake()
	{
		UICommon.ScreenAutoFit(base.gameObject, true);
		UIManager.GrayShade(-1, base.gameObject, 0.7f);
		UILabel component = base.transform.Find("confirm/plunderbuytimes/jiangli").GetComponent<UILabel>();
		component.text = GameData.GetLocalText("UI_PlunderBuyTimes", "BuyRefreshTime");
		component = base.transform.Find("confirm/plunderbuytimes/shaxin_wenzi").GetComponent<UILabel>();
		component.text = GameData.GetLocalText("UI_PlunderBuyTimes", "AddSerchTime");
		UIEventListener.Get(base.transform.Find("back").gameObject).onClick = delegate(GameObject _obj)
		{
			UIManager.DestroyPlunderBuyTimes();
		};
		UIEventListener.Get(base.transform.Find("confirm/cancel_btn/cancel").gameObject).onClick = delegate(GameObject _obj)
		{
			UIManager.DestroyPlunderBuyTimes();
		};
		UIEventListener.Get(base.transform.Find("confirm/ok_btn/ok").gameObject).onClick = delegate(GameObject _obj)
		{
			if (this.m_Callback != null)
			{
				// The callback runs before the popup is torn down, so it can still read this
				// popup's state.
				this.m_Callback();
			}
			UIManager.DestroyPlunderBuyTimes();
		};
		GameObject gameObject;
		// Reusing an existing curtain lets several popups share one parent instead of each
		// creating its own.
		if (GameObject.Find("UI Curtain") == null)
		{
			gameObject = UnityEngine.Object.Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain"));
			gameObject.name = "UI Curtain";
		}
		else
		{
			gameObject = GameObject.Find("UI Curtain").gameObject;
		}
		base.transform.parent = gameObject.transform;
		// Fitting is applied again because the parent changed after the first fit in this method.
		UICommon.ScreenAutoFit(base.gameObject, true);
		// The layer is set on the whole subtree, including children created from the prefab.
		UICommon.SetLayerWithChild(base.gameObject, (int)UICommon.UILayerName.Curtain);
	}

	private void Start()
	{
		NGuiHelper.NGuiRebindFont(base.transform.Find("confirm/plunderbuytimes/jiangli"), "Fonts/FZYHJT");
		NGuiHelper.NGuiRebindFont(base.transform.Find("confirm/cancel_btn"), "Fonts/FZYHJT");
		NGuiHelper.NGuiRebindFont(base.transform.Find("confirm/ok_btn"), "Fonts/FZYHJT");
	}

	private void Update()
	{
	}

	public void InitUI(Confirm_Callback callback = null)
	{
		this.m_Callback = callback;
		int itemCount = ItemWrapper.GetItemCount(55001);
		int vipCountByKey = PlayerData.GetVipCountByKey(13);
		// Owning the item takes priority over paying: the diamond widgets are hidden and the count
		// label is shown instead.
		if (itemCount > 0)
		{
			base.transform.Find("confirm/plunderbuytimes/diamond").gameObject.SetActive(false);
			base.transform.Find("confirm/plunderbuytimes/sy1").gameObject.SetActive(false);
			UILabel component = base.transform.Find("confirm/plunderbuytimes/sy").GetComponent<UILabel>();
			component.pivot = UIWidget.Pivot.Left;
			// Shows the count left after this use, e.g. 3 owned displays 2.
			component.text = string.Format(GameData.GetLocalText("UI_PlunderBuyTimes", "LeftTimes"), itemCount - 1);
		}
		else
		{
			base.transform.Find("confirm/plunderbuytimes/yaoshui_icon").gameObject.SetActive(false);
			base.transform.Find("confirm/plunderbuytimes/sy").gameObject.SetActive(false);
			UILabel component = base.transform.Find("confirm/plunderbuytimes/sy1").GetComponent<UILabel>();
			// Asks for the price of the next purchase, e.g. after 2 purchases it shows the cost of
			// the third.
			int costByTypeAndTimes = GameData.GetCostByTypeAndTimes(13, vipCountByKey + 1);
			component.text = costByTypeAndTimes.ToString();
		}
	}
}
