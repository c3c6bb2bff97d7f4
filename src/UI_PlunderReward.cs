/*
 * A reward-style popup whose optional widgets are all hidden in Awake, leaving only the back area,
 * which destroys it. Each Init method then turns on just the parts it needs. InitGetReward enables
 * nothing. InitWithdraw shows cancel and ok buttons, localized retreat texts, an icon and the
 * exploit value, and runs an optional callback when ok is pressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_PlunderReward : MonoBehaviour
{
	public static List<string> GetResName()
	{
		List<string> list = new List<string>();
		list.Add("Tips/UI_PlunderReward");
		return list;
	}

	private void OnDestroy()
	{
		UIManager.RemoveDict<UI_PlunderReward>();
		UICommon.ReleaseAssetFromDict(UI_PlunderReward.GetResName());
	}

	private void Awake()
	{
		UICommon.ScreenAutoFit(base.gameObject, true);
		UIManager.GrayShade(-1, base.gameObject, 0.7f);
		// Everything optional starts hidden, so a popup that is never initialized shows only its
		// frame and back area.
		base.transform.Find("icon").gameObject.SetActive(false);
		base.transform.Find("mark").gameObject.SetActive(false);
		base.transform.Find("confirm/cancel_btn").gameObject.SetActive(false);
		base.transform.Find("confirm/center_btn").gameObject.SetActive(false);
		base.transform.Find("confirm/ok_btn").gameObject.SetActive(false);
		base.transform.Find("confirm/plunderreward/diamondicon").gameObject.SetActive(false);
		base.transform.Find("confirm/plunderreward/teami_con").gameObject.SetActive(false);
		UIEventListener.Get(base.transform.Find("back").gameObject).onClick = delegate(GameObject _obj)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		};
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void InitGetReward()
	{
	}

	public void InitWithdraw(int exploit, Action callback = null)
	{
		// The whole tree is rebound first; the later calls then override the font for the
		// description and cost labels only, so this order must be kept.
		NGuiHelper.NGuiRebindFont(base.transform, "Fonts/FZYHJT");
		base.transform.Find("confirm/cancel_btn").gameObject.SetActive(true);
		base.transform.Find("confirm/ok_btn").gameObject.SetActive(true);
		UIEventListener.Get(base.transform.Find("confirm/cancel_btn/cancel").gameObject).onClick = delegate(GameObject _obj)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		};
		UIEventListener.Get(base.transform.Find("confirm/ok_btn/ok").gameObject).onClick = delegate(GameObject _obj)
		{
			// Unity defers Destroy to the end of the frame, so the callback below still runs after
			// it.
			UnityEngine.Object.Destroy(base.gameObject);
			if (callback != null)
			{
				callback();
			}
		};
		base.transform.Find("confirm/plunderreward/teami_con").gameObject.SetActive(true);
		// The title text comes from another popup's localization table.
		base.transform.Find("confirm/plunderreward/reward_tag").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldFailure", "Retreat");
		base.transform.Find("confirm/plunderreward/reward_des_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_PlunderReward", "RetreatTips");
		base.transform.Find("confirm/plunderreward/reward_des_lbl").GetComponent<UILabel>().color = new Color(1f, 1f, 1f);
		NGuiHelper.NGuiRebindFont(base.transform.Find("confirm/plunderreward/reward_des_lbl"), "Fonts/FZHTJW");
		// The value is shown as a plain integer with no formatting.
		base.transform.Find("confirm/plunderreward/cost_lbl").GetComponent<UILabel>().text = exploit.ToString();
		NGuiHelper.NGuiRebindFont(base.transform.Find("confirm/plunderreward/cost_lbl"), "Fonts/FZHTJW");
	}
}
