/*
 * Drives an event turntable screen whose reward slots are built from the player event with EventID
 * 15. Awake wires widgets and buttons, and Init builds the slot list, costs, lights, the top-prize
 * panel and the NPC. A spin button calls SendMsg, and the server reply fills the per-result lists
 * and starts PlayStartOnceAction or PlayStartTenAction. Those coroutines step a highlight around a
 * ring indexed 0 to 15, block input through m_BtnLock until GetRewardLightAction releases it, and
 * open a reward dialog; Update then notices the dialog has closed and plays the NPC talk. Server
 * notices collect in a static list that ShowNotice plays one at a time as a sliding banner, and
 * the dialog bubble and top-prize panel live under the UI curtain, so the back, recharge and
 * Destorythis paths destroy them explicitly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UI_BigWheel : MonoBehaviour
{
	/// <summary>
	/// Asset paths this screen needs loaded; OnDestroy releases the same list.
	/// </summary>
	public static List<string> GetResName()
	{
		return new List<string>
		{
			"Active/UI_BigWheel",
			"Prefabs/UI/Active/BigWheelbg_Atlas"
		};
	}

	/// <summary>
	/// The top-prize panel and dialog bubble were reparented under the UI curtain in
	/// SetBigRewardInfo and Awake, and the reward effect is the root of a separate 3D effect
	/// object, so none of them goes away with this object and each is destroyed here before the
	/// screen itself.
	/// </summary>
	public void Destorythis()
	{
		UnityEngine.Object.Destroy(this.m_BigRewardGroup);
		UnityEngine.Object.Destroy(this.m_RewardEffect);
		UnityEngine.Object.Destroy(this.m_DialogObj);
		UIManager.DestroyBigWheel();
	}

	/// <summary>
	/// Back and escape handler; it does nothing while a spin is running (m_BtnLock false) and
	/// otherwise destroys the same detached objects as Destorythis before returning to the previous
	/// UI.
	/// </summary>
	private void returnback()
	{
		if (!this.m_BtnLock)
		{
			return;
		}
		UnityEngine.Object.Destroy(this.m_BigRewardGroup);
		UnityEngine.Object.Destroy(this.m_RewardEffect);
		UnityEngine.Object.Destroy(this.m_DialogObj);
		UIManager.ReturnLastUI(this, null, true);
	}

	private void Awake()
	{
		// Shared top bar for this screen; three of its counters are hidden here.
		this.m_uiTopControl = UI_TopControl.CreateTopControl(base.gameObject);
		this.m_uiTopControl.transform.Find("petfood").gameObject.SetActive(false);
		this.m_uiTopControl.transform.Find("money").gameObject.SetActive(false);
		this.m_uiTopControl.transform.Find("energy").gameObject.SetActive(false);
		UICommon.SetAnchorPosByScreen(new List<UIAnchor>
		{
			this.m_uiTopControl.gameObject.GetComponent<UIAnchor>(),
			base.transform.Find("notice").GetComponent<UIAnchor>(),
			base.transform.Find("tag").GetComponent<UIAnchor>(),
			base.transform.Find("back").GetComponent<UIAnchor>()
		}, base.gameObject, null, false);
		this.m_BtnBack = base.transform.Find("back/back_btn").gameObject;
		// Each input handler on this screen starts with the same m_BtnLock test, so nothing reacts
		// from the start of a spin until GetRewardLightAction sets the lock back to true.
		UIEventListener.Get(this.m_BtnBack).onClick = delegate(GameObject _Btn)
		{
			if (!this.m_BtnLock)
			{
				Debug.Log("ClickLocked");
				return;
			}
			this.returnback();
		};
		// Template slot: kept hidden and cloned once per reward in CreatItems; its light1 is
		// switched off first so every clone starts unlit.
		this.m_GoItem = base.transform.Find("icon/icon_zu").gameObject;
		this.m_GoItem.transform.Find("light1").gameObject.SetActive(false);
		this.m_GoItem.SetActive(false);
		this.m_BigRewardGroup = base.transform.Find("benqudajiang").gameObject;
		this.m_BigRewardGroup.SetActive(false);
		this.m_LabHaveTime = base.transform.Find("benqudajiang/shengyushijian_lbl").GetComponent<UILabel>();
		this.m_LabBigRewardName = base.transform.Find("benqudajiang/name").GetComponent<UILabel>();
		this.m_LabBigRewardHaveNum = base.transform.Find("benqudajiang/name_sz").GetComponent<UILabel>();
		// ResizeFreely lets the top-prize count label widen with its text instead of clipping it.
		this.m_LabBigRewardHaveNum.overflowMethod = UILabel.Overflow.ResizeFreely;
		this.m_SprBigRewardFrame = base.transform.Find("benqudajiang/frame").GetComponent<UISprite>();
		this.m_SprBigRewardIcon = base.transform.Find("benqudajiang/icon").GetComponent<UISprite>();
		this.m_LabBigRewardNum = base.transform.Find("benqudajiang/num_lbl").GetComponent<UILabel>();
		this.m_BtnStartOnce = base.transform.Find("zhongxinlan/zhuanquan_button/siliao").gameObject;
		this.m_Ticket = base.transform.Find("zhongxinlan/zhuanquan_button/wheel").gameObject;
		this.m_Ticket.SetActive(false);
		this.m_SprBg = base.transform.Find("hero_bg02").GetComponent<UISprite>();
		this.m_LabOnceMoney = base.transform.Find("zhongxinlan/zhuanquan_button/lbl").GetComponent<UILabel>();
		this.m_LabTenMoney = base.transform.Find("zhongxinlan/zahunshiquan_button/lbl").GetComponent<UILabel>();
		// The multi-spin price is fixed from Bigwheelprice[1]; the single-spin label is set in
		// RefreshCost because it switches between free, ticket and diamond states.
		this.m_LabTenMoney.text = GameConfig.Bigwheelprice[1].ToString();
		base.transform.Find("zhongxinlan/zahunshiquan_button/9zhe").eulerAngles = new Vector3(0f, 0f, -50f);
		// Single spin: checks the lock, the event end time, then diamonds against m_NeedOnceCost;
		// RefreshCost sets that cost to 0 when the spin is free or a ticket is held, so those
		// cases always pass the diamond check.
		UIEventListener.Get(this.m_BtnStartOnce).onClick = delegate(GameObject _Btn)
		{
			if (!this.m_BtnLock)
			{
				Debug.Log("ClickLocked");
				return;
			}
			if (PlayerData.SystemTime > this.m_Eventinfo.EndTime)
			{
				UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_Events", "event_over"));
				return;
			}
			if (PlayerData.Diamond < this.m_NeedOnceCost)
			{
				UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_ConfirmDialog", "insufficientDiamon"));
				// On going to recharge, this screen is registered to be returned to, then
				// destroyed together with its curtain-parented objects.
				UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate()
				{
					UI_Recharge.SetReturnFlag(false);
					UIManager.AddLastUI<UI_BigWheel>();
					UIManager.DestroyBigWheel();
					UnityEngine.Object.Destroy(this.m_BigRewardGroup);
					UnityEngine.Object.Destroy(this.m_DialogObj);
					UnityEngine.Object.Destroy(this.m_RewardEffect);
				});
				return;
			}
			// Type 0 asks the server for a single result.
			this.SendMsg(0);
		};
		this.m_BtnStartTen = base.transform.Find("zhongxinlan/zahunshiquan_button/again_btn").gameObject;
		// Multi spin: same checks as the single button, against m_NeedEightCost.
		UIEventListener.Get(this.m_BtnStartTen).onClick = delegate(GameObject _Btn)
		{
			if (!this.m_BtnLock)
			{
				Debug.Log("ClickLocked");
				return;
			}
			if (PlayerData.SystemTime > this.m_Eventinfo.EndTime)
			{
				UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_Events", "event_over"));
				return;
			}
			if (PlayerData.Diamond < this.m_NeedEightCost)
			{
				UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_ConfirmDialog", "insufficientDiamon"));
				UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate()
				{
					UI_Recharge.SetReturnFlag(false);
					UIManager.AddLastUI<UI_BigWheel>();
					UIManager.DestroyBigWheel();
					UnityEngine.Object.Destroy(this.m_BigRewardGroup);
					UnityEngine.Object.Destroy(this.m_RewardEffect);
					UnityEngine.Object.Destroy(this.m_DialogObj);
				});
				return;
			}
			// SendMsg appends to m_TargetIndexs without clearing it, so it is emptied here before
			// each multi request; otherwise earlier landing slots would be animated again.
			this.m_TargetIndexs.Clear();
			this.SendMsg(1);
		};
		this.m_Light1 = base.transform.Find("deng").gameObject;
		this.m_Light2 = base.transform.Find("deng2").gameObject;
		this.m_Light1.SetActive(false);
		this.m_Light2.SetActive(false);
		this.m_Notice = base.transform.Find("notice").gameObject;
		// The banner gets its own soft-clipped UIPanel so the text, parked below at y -100, stays
		// hidden until it slides into the clip region.
		if (this.m_Notice.GetComponent<UIPanel>() == null)
		{
			this.m_Notice.AddComponent<UIPanel>();
		}
		this.m_Notice.GetComponent<UIPanel>().clipping = UIDrawCall.Clipping.SoftClip;
		this.m_Notice.GetComponent<UIPanel>().baseClipRegion = new Vector4(0f, 4f, 600f, 82f);
		this.m_Notice.transform.Find("content1_lbl").localPosition = new Vector3(-2f, -100f, 0f);
		this.m_Notice.transform.Find("notice_bg_FBarH").GetComponent<UISprite>().height = 8;
		this.m_Notice.transform.Find("notice_bg_FBarH").GetComponent<UISprite>().width = 504;
		this.m_Notice.SetActive(false);
		// The bubble moves to layer 10 under the curtain; from here on it is not a child of this
		// object and must be destroyed separately.
		this.m_DialogObj = base.transform.Find("group4").gameObject;
		UICommon.SetLayerWithChild(this.m_DialogObj, 10);
		this.m_DialogObj.transform.parent = UIManager.GetCurtain().transform;
		this.m_DialogObj.SetActive(false);
	}

	/// <summary>
	/// Runs only when SendMsg recorded a hero reward: after half a second it loads the pub screen
	/// resources and plays the hero reveal, passing m_HadHero so the reveal knows whether the
	/// player already owned that hero.
	/// </summary>
	private IEnumerator PlayGetHeroAction()
	{
		if (this.m_RewardHeroID > 0)
		{
			yield return new WaitForSeconds(0.5f);
			tbl_HeroInfo heroinfo = HeroWrapper.FindHeroInfo(this.m_RewardHeroID);
			List<string> resNames = UI_PubsBg.GetResName();
			resNames.AddRange(UI_PubsBackground.GetResName());
			base.StartCoroutine(UICommon.LoadUIRes(resNames, delegate()
			{
				UIManager.GetPubsBg().initData(delegate()
				{
				});
				UICommon.SetUILayerCurtain(UIManager.GetPubsBg().gameObject);
				UIManager.SetDepth(UIManager.GetPubsBg().gameObject);
				if (!this.m_HadHero)
				{
					UI_PubsBg.PlayAnim2(this.m_RewardHeroID, HeroWrapper.FindHeroInfo(this.m_RewardHeroID).InitStar, false, 0, null, false, true);
					return;
				}
				UI_PubsBg.PlayAnim2(this.m_RewardHeroID, HeroWrapper.FindHeroInfo(this.m_RewardHeroID).InitStar, true, 0, null, false, true);
			}, null));
		}
		yield break;
	}

	/// <summary>
	/// Keeps only the first line of the given dialog; the list must hold at least one entry.
	/// </summary>
	private void getDialogbyID(int id)
	{
		List<tbl_DialogInfo> dialogList = QuestWrapper.GetDialogList(id);
		this.m_TalkDes = dialogList[0].Content;
	}

	/// <summary>
	/// Shows m_TalkDes in the bubble for 3 seconds, then fades frame and text over 1 second; alphas
	/// are reset first so a bubble faded out by an earlier call becomes visible again.
	/// </summary>
	private IEnumerator GetTalk()
	{
		if (this.m_CurDialogObj)
		{
			UnityEngine.Object.Destroy(this.m_CurDialogObj);
		}
		this.m_DialogObj.SetActive(true);
		this.m_DialogObj.transform.Find("dikuang1").GetComponent<UISprite>().alpha = 1f;
		this.m_DialogObj.transform.Find("words1").GetComponent<UILabel>().alpha = 1f;
		this.m_DialogObj.transform.Find("words1").GetComponent<UILabel>().text = this.m_TalkDes;
		yield return new WaitForSeconds(3f);
		iAction.AddAction(this.m_DialogObj.transform.Find("dikuang1").gameObject, new ActionFadeOutNGUI(1f, 1f));
		iAction.AddAction(this.m_DialogObj.transform.Find("words1").gameObject, new ActionFadeOutNGUI(1f, 1f));
		yield break;
	}

	/// <summary>
	/// Plays the first queued notice, removes it, and restarts itself, so the static list drains
	/// one entry per cycle of about 6.5 seconds (0.1 + 0.2 + 3 + 0.2 + 3); m_IsPlayingNotice is
	/// cleared only when a call finds the list empty.
	/// </summary>
	public IEnumerator ShowNotice()
	{
		this.m_PlayNoticNowIndex = 0;
		if (UI_BigWheel.m_Noticelist.Count <= 0)
		{
			this.m_IsPlayingNotice = false;
			yield break;
		}
		Debug.Log("m_Noticelist.Count:" + UI_BigWheel.m_Noticelist.Count);
		string name = UI_BigWheel.m_Noticelist[this.m_PlayNoticNowIndex].name;
		// grid is a slot index into m_ItemIDlist; ids from 10000 to 19999 are named through the
		// hero table, all others through the item table with rarity colour.
		int itemid = this.m_ItemIDlist[UI_BigWheel.m_Noticelist[this.m_PlayNoticNowIndex].grid];
		string itemname = string.Empty;
		if (itemid < 10000 || itemid >= 20000)
		{
			itemname = NGuiHelper.SetLabelRareColor2(ItemWrapper.FindItemInfo(itemid).Name, ItemWrapper.FindItemInfo(itemid).Rare);
		}
		else
		{
			itemname = NGuiHelper.SetLabelRareColor2(HeroWrapper.FindHeroInfo(itemid).Name, 0);
		}
		UI_BigWheel.m_Noticelist.Remove(UI_BigWheel.m_Noticelist[this.m_PlayNoticNowIndex]);
		// Two above this screen's panel depth so the banner draws over the wheel.
		this.m_Notice.GetComponent<UIPanel>().depth = base.gameObject.GetComponent<UIPanel>().depth + 2;
		this.m_Notice.transform.Find("content1_lbl").localPosition = new Vector3(-2f, -100f, 0f);
		this.m_Notice.transform.Find("notice_bg_FBarH").GetComponent<UISprite>().height = 8;
		this.m_Notice.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		this.m_Notice.GetComponent<UIPanel>().baseClipRegion = new Vector4(0f, 4f, 600f, 62f);
		this.m_Notice.transform.Find("content1_lbl").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_BigWheel", "Notice"), name, itemname);
		// Banner opens: the bar grows from height 8 to 50 over 0.2 seconds, then the text slides
		// up from y -100 to 0 over 0.5 seconds.
		iAction.AddAction(this.m_Notice.transform.Find("notice_bg_FBarH").gameObject, new ActionSprHeightChange(0.2f, 50f, 2));
		yield return new WaitForSeconds(0.2f);
		iAction.AddAction(this.m_Notice.transform.Find("content1_lbl").gameObject, new ActionMoveTo(0.5f, new Vector3(-2f, 0f, 0f)));
		yield return new WaitForSeconds(3f);
		// After the display time the text is snapped back below the clip and the bar shrinks back
		// to 8 before the banner is hidden.
		this.m_Notice.transform.Find("content1_lbl").transform.localPosition = new Vector3(-2f, -100f, 0f);
		iAction.AddAction(this.m_Notice.transform.Find("notice_bg_FBarH").gameObject, new ActionSprHeightChange(0.2f, 8f, 8));
		yield return new WaitForSeconds(0.2f);
		this.m_Notice.SetActive(false);
		this.m_PlayNoticNowIndex++;
		yield return new WaitForSeconds(3f);
		// A fresh coroutine handles the next notice; it resets the index and exits if the list has
		// emptied.
		base.StartCoroutine(this.ShowNotice());
		yield break;
	}

	/// <summary>
	/// Requested when the screen opens; a successful reply also refreshes the top-prize count and
	/// starts the banner when notices arrived.
	/// </summary>
	private void GetNotice()
	{
		HttpCmd cmd = HttpCmd.CmdGetTurntableNotice();
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("GetTurntableNotice: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_BigWheelNotice response = GameJson.ToObject<PELVATIA_BigWheelNotice>(strJson);
				if (response.rt == (int)HttpResult.Success)
				{
					this.m_HaveBigRewardNum = response.TopPrize;
					this.RefreshBigRewardHaveNum();
					// Appended to the static list, so notices still queued from an earlier opening
					// of the screen are kept ahead of these.
					UI_BigWheel.m_Noticelist.AddRange(Enumerable.ToList<NTM_BigWheelNotice>(response.turntablemsg));
					if (UI_BigWheel.m_Noticelist.Count > 0)
					{
						base.StartCoroutine(this.ShowNotice());
						this.m_IsPlayingNotice = true;
					}
				}
			}
		}, 0, 6f, true));
	}

	/// <summary>
	/// Sends a spin request (type 0 from the single button, 1 from the multi button). Reward lists
	/// and hero state are reset before sending, so a failed or rejected reply leaves them empty and
	/// starts no animation; a good reply fills per-result lists and then starts the matching
	/// animation coroutine.
	/// </summary>
	private void SendMsg(int type)
	{
		this.m_Rewards.Clear();
		this.m_RewardsID.Clear();
		this.m_RewardsNum.Clear();
		this.m_RewardHeroID = 0;
		this.m_HadHero = false;
		HttpCmd cmd = HttpCmd.CmdTurntable(type);
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("BigWheel: " + strJson);
			if (ret == HttpResult.Success)
			{
				PELVATIA_BigWheel response = GameJson.ToObject<PELVATIA_BigWheel>(strJson);
				if (response.rt == (int)HttpResult.Success)
				{
					this.m_HaveBigRewardNum = response.TopPrize;
					this.RefreshBigRewardHaveNum();
					// Flag 62 is cleared here and set again below only when the last result landed
					// a no-item slot; Init reads it back into m_IsDouble, so the double tags
					// persist across openings.
					PlayerData.SetFlagValueEx(62, false);
					this.m_IsDouble = false;
					this.m_IsRewardDouble = false;
					// More than one result takes the multi path; exactly one takes the single
					// path. An empty lotteryresult also reaches the single path, where
					// lotteryresult[0] throws.
					if (response.lotteryresult.Length > 1)
					{
						this.m_IsDoubleFlags.Clear();
						this.m_IsRewardDoubleFlags.Clear();
						this.m_IsBigReward = false;
						this.m_PlayNoticNowIndex = 0;
						UI_BigWheel.m_Noticelist.AddRange(Enumerable.ToList<NTM_BigWheelNotice>(response.turntablemsg));
						for (int i = 0; i < response.lotteryresult.Length; i++)
						{
							// Any result on a slot flagged by IsPlayerNotice queues the NPC talk;
							// Update clears m_IsTalk after playing it.
							if (this.IsPlayerNotice(response.lotteryresult[i].grid))
							{
								this.m_IsTalk = true;
							}
							// An item id of 0 or less means the result hit a no-item slot; these
							// per-result flags drive refreshTenDoubleTags during the animation.
							if (response.lotteryresult[i].item.id <= 0)
							{
								this.m_IsDoubleFlags.Add(true);
							}
							else
							{
								this.m_IsDoubleFlags.Add(false);
							}
							// Hero ids lie strictly between 10000 and 20000; with several hero
							// results only the last one is kept, so PlayGetHeroAction reveals a
							// single hero.
							if (response.lotteryresult[i].item.id < 20000 && response.lotteryresult[i].item.id > 10000)
							{
								this.m_RewardHeroID = response.lotteryresult[i].item.id;
								NTM_Hero hero = HeroWrapper.GetHeroByID(this.m_RewardHeroID);
								if (hero == null)
								{
									this.m_HadHero = false;
								}
								else
								{
									this.m_HadHero = true;
								}
							}
							this.m_TargetIndexs.Add(response.lotteryresult[i].grid);
							this.m_RewardsID.Add(response.lotteryresult[i].item.id);
							// combo 1 doubles the stored count: item count 3 with combo 1 is
							// stored as 6 and flagged, so the ten-reward dialog can mark it.
							if (response.lotteryresult[i].combo == 1)
							{
								this.m_RewardsNum.Add(response.lotteryresult[i].item.count * 2);
								this.m_IsRewardDoubleFlags.Add(true);
							}
							else
							{
								this.m_RewardsNum.Add(response.lotteryresult[i].item.count);
								this.m_IsRewardDoubleFlags.Add(false);
							}
							// m_IsBigReward ends true if any result hit the top-prize slot.
							if (response.lotteryresult[i].grid == this.m_BigRewardIndex)
							{
								this.m_IsBigReward = true;
								this.RefreshBigRewardHaveNum();
							}
						}
						// Only the last result decides whether the doubled state carries to the
						// next spin.
						if (response.lotteryresult[response.lotteryresult.Length - 1].item.id <= 0)
						{
							this.m_IsDouble = true;
							PlayerData.SetFlagValueEx(62, true);
						}
						base.StartCoroutine(this.PlayStartTenAction());
					}
					else
					{
						// Flag 63 marks the single spin as used, so RefreshCost no longer shows it
						// as free.
						PlayerData.SetFlagValueEx(63, true);
						this.m_PlayNoticNowIndex = 0;
						UI_BigWheel.m_Noticelist.AddRange(Enumerable.ToList<NTM_BigWheelNotice>(response.turntablemsg));
						// The single path sets the target here; the multi path sets m_TargetIndex
						// per leg inside PlayStartTenAction.
						this.m_TargetIndex = response.lotteryresult[0].grid;
						if (response.lotteryresult[0].item.id < 20000 && response.lotteryresult[0].item.id > 10000)
						{
							this.m_RewardHeroID = response.lotteryresult[0].item.id;
							NTM_Hero hero = HeroWrapper.GetHeroByID(this.m_RewardHeroID);
							if (hero == null)
							{
								this.m_HadHero = false;
							}
							else
							{
								this.m_HadHero = true;
							}
						}
						this.m_RewardsID.Add(response.lotteryresult[0].item.id);
						if (this.IsPlayerNotice(response.lotteryresult[0].grid))
						{
							this.m_IsTalk = true;
						}
						if (response.lotteryresult[0].combo == 1)
						{
							this.m_RewardsNum.Add(response.lotteryresult[0].item.count * 2);
						}
						else
						{
							this.m_RewardsNum.Add(response.lotteryresult[0].item.count);
						}
						if (response.lotteryresult[0].combo == 1)
						{
							this.m_IsRewardDouble = true;
						}
						if (response.lotteryresult[0].item.id <= 0)
						{
							this.m_IsDouble = true;
							PlayerData.SetFlagValueEx(62, true);
						}
						if (response.lotteryresult[0].grid == this.m_BigRewardIndex)
						{
							this.m_IsBigReward = true;
							this.RefreshBigRewardHaveNum();
						}
						else
						{
							this.m_IsBigReward = false;
						}
						base.StartCoroutine(this.PlayStartOnceAction());
					}
					// Item changes are applied after the lists are filled, and RefreshCost then
					// recomputes labels from the new ticket and diamond counts.
					PlayerData.UpdateItemChange(response.ItemChange, strJson);
					Debug.Log("m_TargetIndex:" + this.m_TargetIndex);
					this.RefreshCost();
				}
			}
		}, 0, 6f, true));
	}

	/// <summary>
	/// Finds event 15 (the last matching entry wins) and returns the first reward id of
	/// Param[index]; -1 when index is out of range or that entry has no rewards, since the inner
	/// loop never runs for an empty reward array.
	/// </summary>
	public static int GetBigWheelRewardIDByIndex(int index)
	{
		NTM_EventC eventInfo = new NTM_EventC();
		for (int i = 0; i < PlayerData.EventsC.Length; i++)
		{
			if (PlayerData.EventsC[i].EventID == 15)
			{
				eventInfo = PlayerData.EventsC[i];
			}
		}
		for (int j = 0; j < eventInfo.Param.Length; j++)
		{
			for (int k = 0; k < eventInfo.Param[j].Reward.Length; k++)
			{
				if (index == j)
				{
					return eventInfo.Param[j].Reward[k].id;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Count of item 55022 in the player's multi-item table, 0 when the key is absent.
	/// </summary>
	private static int GetTicketNum()
	{
		int result;
		if (!PlayerData.MultiItems.ContainsKey(55022))
		{
			result = 0;
		}
		else
		{
			result = PlayerData.MultiItems[55022];
		}
		return result;
	}

	/// <summary>
	/// Builds the wheel state: notices are requested first, the event is located, reward lists are
	/// flattened, then cost, background, marquee, slots, top-prize panel, NPC and greeting are set
	/// up; CreatItems and SetBigRewardInfo read m_ItemIDlist and m_BigRewardIndex, so they must
	/// follow the loop.
	/// </summary>
	public void Init()
	{
		this.m_IsPlayingNotice = false;
		this.GetNotice();
		this.m_NeedEightCost = GameConfig.Bigwheelprice[1];
		// Restored before CreatItems, which reads it to decide whether each slot's double tag
		// starts visible.
		this.m_IsDouble = PlayerData.GetFlagValueEx(62);
		for (int i = 0; i < PlayerData.EventsC.Length; i++)
		{
			if (PlayerData.EventsC[i].EventID == 15)
			{
				this.m_Eventinfo = PlayerData.EventsC[i];
			}
		}
		// Without event 15 nothing after this point is built.
		if (this.m_Eventinfo == null)
		{
			Debug.LogError("EventBigWheel is Null");
			return;
		}
		int count = 0;
		// Flattens every reward of every Param into parallel id and count lists; slots, notices
		// and the top prize all index these lists by grid, so grid N matches list position N only
		// when each Param holds exactly one reward.
		for (int j = 0; j < this.m_Eventinfo.Param.Length; j++)
		{
			for (int k = 0; k < this.m_Eventinfo.Param[j].Reward.Length; k++)
			{
				int[] param = this.m_Eventinfo.Param[j].Param;
				// A Param entry whose second value is 1 names the top-prize slot in its first
				// value: {3, 1, ...} makes slot 3 the top prize.
				if (param[1] == 1)
				{
					this.m_BigRewardIndex = param[0];
				}
				this.m_ItemIDlist.Add(this.m_Eventinfo.Param[j].Reward[k].id);
				this.m_ItemNumList.Add(this.m_Eventinfo.Param[j].Reward[k].count);
				count++;
			}
		}
		this.RefreshCost();
		// The background atlas comes from the second path in GetResName, which must already be
		// loaded.
		this.m_SprBg.atlas = ResourceMgr.GetRes<GameObject>("Prefabs/UI/Active/BigWheelbg_Atlas", true).GetComponent<UIAtlas>();
		this.m_SprBg.spriteName = "bg@sprite";
		base.StartCoroutine(this.LightAction());
		this.CreatItems();
		this.SetBigRewardInfo();
		this.CreateNpc();
		this.getDialogbyID(90355);
		base.StartCoroutine(this.GetTalk());
	}

	/// <summary>
	/// Tells whether landing on slot RewardIndex should queue the NPC talk: true when the last
	/// value of Param[RewardIndex].Param is nonzero. Returns false for an out-of-range index or an
	/// entry with no rewards, since the inner loop never reaches the check.
	/// </summary>
	private bool IsPlayerNotice(int RewardIndex)
	{
		for (int i = 0; i < this.m_Eventinfo.Param.Length; i++)
		{
			for (int j = 0; j < this.m_Eventinfo.Param[i].Reward.Length; j++)
			{
				if (i == RewardIndex)
				{
					int[] param = this.m_Eventinfo.Param[i].Param;
					if (param[param.Length - 1] == 0)
					{
						return false;
					}
					return true;
				}
			}
		}
		return false;
	}

	private void RefreshBigRewardHaveNum()
	{
		// Localized prefix followed by the count from the last notice or spin reply.
		this.m_LabBigRewardHaveNum.text = GameData.GetLocalText("UI_BigWheel", "BigRewardNum") + this.m_HaveBigRewardNum;
	}

	/// <summary>
	/// Fills the top-prize panel from slot m_BigRewardIndex and moves it under the curtain on layer
	/// 10, like the dialog bubble. Names use the same id ranges as ShowNotice; pressing the icon
	/// shows simple tips with the count for ids above 50000 and hero-style tips otherwise.
	/// </summary>
	private void SetBigRewardInfo()
	{
		UICommon.SetLayerWithChild(this.m_BigRewardGroup, 10);
		this.m_BigRewardGroup.transform.parent = UIManager.GetCurtain().transform;
		this.m_BigRewardGroup.SetActive(true);
		NGuiHelper.ChangeIconByID(this.m_SprBigRewardIcon, this.m_ItemIDlist[this.m_BigRewardIndex], string.Empty, false, false);
		NGuiHelper.ChangeSmallFrameByID(this.m_SprBigRewardFrame, this.m_ItemIDlist[this.m_BigRewardIndex], -1);
		NGuiHelper.ChangeIconBackground(this.m_BigRewardGroup.transform.Find("icon_bg/Background").GetComponent<UISprite>(), this.m_ItemIDlist[this.m_BigRewardIndex]);
		if (this.m_ItemIDlist[this.m_BigRewardIndex] < 10000 || this.m_ItemIDlist[this.m_BigRewardIndex] >= 20000)
		{
			this.m_LabBigRewardName.text = ItemWrapper.FindItemInfo(this.m_ItemIDlist[this.m_BigRewardIndex]).Name;
		}
		else
		{
			this.m_LabBigRewardName.text = HeroWrapper.FindHeroInfo(this.m_ItemIDlist[this.m_BigRewardIndex]).Name;
		}
		this.m_LabBigRewardNum.text = "X" + this.m_ItemNumList[this.m_BigRewardIndex];
		this.m_LabHaveTime.text = GameData.GetLocalText("UI_SevenDay", "remainingTime") + GlobalTools.FormatTime3((double)this.m_Eventinfo.EndTime - PlayerData.SystemTime);
		this.m_BigRewardGroup.transform.Find("guangxiao_icon1").gameObject.SetActive(true);
		// Loops the glow's rotation from 0 to 360 degrees every 5 seconds.
		this.m_BigRewardGroup.transform.Find("guangxiao_icon1").gameObject.AddComponent<TweenRotation>().style = UITweener.Style.Loop;
		this.m_BigRewardGroup.transform.Find("guangxiao_icon1").gameObject.GetComponent<TweenRotation>().from = new Vector3(0f, 0f, 0f);
		this.m_BigRewardGroup.transform.Find("guangxiao_icon1").gameObject.GetComponent<TweenRotation>().to = new Vector3(0f, 0f, 360f);
		this.m_BigRewardGroup.transform.Find("guangxiao_icon1").gameObject.GetComponent<TweenRotation>().duration = 5f;
		UIEventListener.Get(this.m_BigRewardGroup.transform.Find("icon_bg").gameObject).onPress = delegate(GameObject btn, bool pressed)
		{
			if (!this.m_BtnLock)
			{
				Debug.Log("ClickLocked");
				return;
			}
			if (pressed)
			{
				UI_PicTips.OffAllTips();
				if (this.m_ItemIDlist[this.m_BigRewardIndex] > 50000)
				{
					UI_PicTips.ShowSimpleTips(this.m_BigRewardGroup.transform.Find("icon_bg/Background").gameObject, this.m_ItemIDlist[this.m_BigRewardIndex], this.m_ItemNumList[this.m_BigRewardIndex], PicTipsBgType.HorizontalBottomLeft, new Vector3(0f, 0f, 0f));
					return;
				}
				UI_PicTips.ShowSignInHeroTips(this.m_BigRewardGroup.transform.Find("icon_bg/Background").gameObject, this.m_ItemIDlist[this.m_BigRewardIndex], null, PicTipsBgType.HorizontalBottomLeft, new Vector3(0f, 0f, 0f));
				return;
			}
			else
			{
				UI_PicTips.OffAllTips();
			}
		};
	}

	/// <summary>
	/// Idle marquee: alternates the two light objects every 0.25 seconds until m_IsStopLightAction
	/// is set, then switches both off. The 0.001-second waits turn the next light on a frame before
	/// the other goes off, so no frame is fully dark.
	/// </summary>
	private IEnumerator LightAction()
	{
		for (;;)
		{
			if (this.m_IsStopLightAction)
			{
				break;
			}
			this.m_Light1.SetActive(true);
			yield return new WaitForSeconds(0.001f);
			this.m_Light2.SetActive(false);
			yield return new WaitForSeconds(0.25f);
			this.m_Light2.SetActive(true);
			yield return new WaitForSeconds(0.001f);
			this.m_Light1.SetActive(false);
			yield return new WaitForSeconds(0.25f);
		}
		this.m_Light2.SetActive(false);
		this.m_Light1.SetActive(false);
		yield break;
	}

	/// <summary>
	/// Landing flash: also starts the notice banner if notices are queued and none is playing. Both
	/// lights blink 5 times at 0.15 seconds on and 0.15 off, 1.5 seconds in all.
	/// </summary>
	private IEnumerator GetRewardLightAction()
	{
		Tools.PlaySoundByObjPath("wheelreward");
		if (!this.m_IsPlayingNotice && UI_BigWheel.m_Noticelist.Count > 0)
		{
			base.StartCoroutine(this.ShowNotice());
			this.m_IsPlayingNotice = true;
		}
		int times = 0;
		while (times < 5)
		{
			this.m_Light1.SetActive(true);
			this.m_Light2.SetActive(true);
			yield return new WaitForSeconds(0.15f);
			this.m_Light1.SetActive(false);
			this.m_Light2.SetActive(false);
			yield return new WaitForSeconds(0.15f);
			times++;
		}
		// The stop flag is cleared only after the 1.5-second flash; the old marquee checks it
		// about every 0.5 seconds, so it has ended by then and two marquees never run together.
		// Releasing m_BtnLock last ends the spin.
		this.m_IsStopLightAction = false;
		base.StartCoroutine(this.LightAction());
		this.m_BtnLock = true;
		yield break;
	}

	/// <summary>
	/// Single-spin animation: moves the highlight one slot per step around the 16-slot ring to
	/// m_TargetIndex, adding four full laps and slowing near the end. des is the forward distance
	/// with wrap: from slot 12 to slot 4 it is 16 - 8 = 8.
	/// </summary>
	private IEnumerator PlayStartOnceAction()
	{
		this.m_BtnLock = false;
		int des;
		if (this.m_TargetIndex >= this.m_NowIndex)
		{
			des = this.m_TargetIndex - this.m_NowIndex;
		}
		else
		{
			des = 16 - Mathf.Abs(this.m_TargetIndex - this.m_NowIndex);
		}
		// Steps = des + 64. From slot 3 to slot 10: des 7, cont 71; each pass moves once, tests
		// cont <= 1, then decrements, so exactly 71 moves happen, and 3 + 71 = 74, 74 mod 16 = 10.
		int cont = des + 64;
		int contall = cont;
		float waittime = 0.1f;
		for (;;)
		{
			int oldindex = this.m_NowIndex;
			this.m_NowIndex++;
			if (this.m_NowIndex > 15)
			{
				this.m_NowIndex = 0;
			}
			// Speed depends on the steps left: with contall 71, 0.02 seconds while cont >= 17.75,
			// 0.05 down to 8.52, 0.25 down to 2.84, and 0.7 before the final move.
			if (cont >= contall * 0.25)
			{
				waittime = 0.02f;
			}
			else if (cont >= contall * 0.12)
			{
				waittime = 0.05f;
			}
			else if (cont >= contall * 0.04)
			{
				waittime = 0.25f;
			}
			else
			{
				waittime = 0.7f;
			}
			Tools.PlaySoundByObjPath("wheelgrid");
			// light marks the current slot; light1 is the trail that fades on the slot just left.
			this.m_ItemsList[this.m_NowIndex].transform.Find("light").gameObject.SetActive(true);
			this.m_ItemsList[this.m_NowIndex].transform.Find("light1").gameObject.SetActive(true);
			this.m_ItemsList[this.m_NowIndex].transform.Find("light1").GetComponent<UISprite>().alpha = 1f;
			// Landing: fades the previous slot, stops the marquee and starts the flash, then
			// pulses a clone of the light to twice its size while it fades over 0.4 seconds.
			if (cont <= 1)
			{
				iAction.AddAction(this.m_ItemsList[oldindex].transform.Find("light1").gameObject, new ActionFadeOutNGUI(0.2f, 1f));
				this.m_ItemsList[oldindex].transform.Find("light").gameObject.SetActive(false);
				this.m_IsStopLightAction = true;
				base.StartCoroutine(this.GetRewardLightAction());
				GameObject effect = UnityEngine.Object.Instantiate(this.m_ItemsList[this.m_NowIndex].transform.Find("light").gameObject) as GameObject;
				effect.transform.parent = this.m_ItemsList[this.m_NowIndex].transform.Find("light").parent;
				effect.transform.localScale = new Vector3(1f, 1f, 1f);
				effect.transform.localPosition = this.m_ItemsList[this.m_NowIndex].transform.Find("light").localPosition;
				iAction.AddAction(effect, new ActionScaleTo(0.4f, new Vector3(2f, 2f, 2f)));
				iAction.AddAction(effect, new ActionFadeOutNGUI(0.4f, 1f));
				yield return new WaitForSeconds(0.4f);
				UnityEngine.Object.Destroy(effect);
				// A positive first reward id opens the dialog with the rewarded ids and counts and
				// may follow with the hero reveal; otherwise the landing was a no-item slot and
				// the dialog opens without items. m_IsShowReward lets Update detect when the
				// dialog closes.
				if (this.m_RewardsID[0] > 0)
				{
					base.StartCoroutine(UICommon.LoadUIRes(UI_MissionDialog.GetResName(), delegate
					{
						List<int> ids = new List<int>();
						List<int> nums = new List<int>();
						for (int i = 0; i < this.m_RewardsID.Count; i++)
						{
							ids.Add(this.m_RewardsID[i]);
							nums.Add(this.m_RewardsNum[i]);
						}
						UI_MissionDialog missionDialog = UIManager.GetMissionDialog();
						missionDialog.InitData(ids, nums, GameData.GetLocalText("UI_BackpackList", "GetAward"), null);
						this.m_IsShowReward = true;
						this.CreateRewardEffect(base.gameObject, "Prefabs/Effects/UI/effect_uitaitou_caidai", 18f, "rewardeffect");
						base.StartCoroutine(this.PlayGetHeroAction());
					}, null));
				}
				else
				{
					base.StartCoroutine(UICommon.LoadUIRes(UI_MissionDialog.GetResName(), delegate
					{
						UI_MissionDialog missionDialog = UIManager.GetMissionDialog();
						missionDialog.InitDataBigWheel(GameData.GetLocalText("UI_BackpackList", "GetAward"));
						this.m_IsShowReward = true;
						this.CreateRewardEffect(base.gameObject, "Prefabs/Effects/UI/effect_uitaitou_caidai", 18f, "rewardeffect");
					}, null));
				}
				// Double tags now reflect the m_IsDouble value set by SendMsg.
				this.refreshDoubleTag();
				break;
			}
			ActionFadeOutNGUI actionFadeOutNGUI = new ActionFadeOutNGUI(0.3f, 1f);
			iAction.AddAction(this.m_ItemsList[oldindex].transform.Find("light1").gameObject, actionFadeOutNGUI);
			this.m_ItemsList[oldindex].transform.Find("light").gameObject.SetActive(false);
			ActionBase actionBase = iAction.FindAction(this.m_ItemsList[oldindex].transform.Find("light1").gameObject, "ActionFadeOutNGUI");
			iAction.RemoveAction(this.m_ItemsList[oldindex].transform.Find("light1").gameObject, actionBase);
			cont--;
			yield return new WaitForSeconds(waittime);
		}
		yield break;
	}

	/// <summary>
	/// Multi-spin animation: for each result in order, moves the highlight to its slot at
	/// 0.001-second steps, each leg starting where the previous one landed.
	/// </summary>
	private IEnumerator PlayStartTenAction()
	{
		this.m_BtnLock = false;
		for (int i = 0; i < this.m_TargetIndexs.Count; i++)
		{
			this.m_TargetIndex = this.m_TargetIndexs[i];
			int des;
			if (this.m_TargetIndex >= this.m_NowIndex)
			{
				des = this.m_TargetIndex - this.m_NowIndex;
			}
			else
			{
				des = 16 - Mathf.Abs(this.m_TargetIndex - this.m_NowIndex);
			}
			int cont = 0;
			// Legs shorter than 8 get one extra lap: from slot 2 to 5, des 3, cont 19, and 2 + 19
			// = 21, 21 mod 16 = 5; from 2 to 12, des 10, cont 10; a target equal to the current
			// slot gives a full lap of 16.
			if (des < 8)
			{
				cont = des + 16;
			}
			else
			{
				cont = des;
			}
			int contall = cont;
			float waittime = 0.1f;
			for (;;)
			{
				int oldindex = this.m_NowIndex;
				this.m_NowIndex++;
				if (this.m_NowIndex > 15)
				{
					this.m_NowIndex = 0;
				}
				waittime = 0.001f;
				Tools.PlaySoundByObjPath("wheelgrid");
				this.m_ItemsList[this.m_NowIndex].transform.Find("light").gameObject.SetActive(true);
				this.m_ItemsList[this.m_NowIndex].transform.Find("light1").gameObject.SetActive(true);
				this.m_ItemsList[this.m_NowIndex].transform.Find("light1").GetComponent<UISprite>().alpha = 1f;
				if (cont <= 1)
				{
					iAction.AddAction(this.m_ItemsList[oldindex].transform.Find("light1").gameObject, new ActionFadeOutNGUI(0.2f, 1f));
					this.m_ItemsList[oldindex].transform.Find("light").gameObject.SetActive(false);
					// After each landing the double tags follow this result's flag, and the slot's
					// icon bursts.
					this.refreshTenDoubleTags(i);
					base.StartCoroutine(this.PlayIconAction());
					GameObject effect = UnityEngine.Object.Instantiate(this.m_ItemsList[this.m_NowIndex].transform.Find("light").gameObject) as GameObject;
					effect.transform.parent = this.m_ItemsList[this.m_NowIndex].transform.Find("light").parent;
					effect.transform.localScale = new Vector3(1f, 1f, 1f);
					effect.transform.localPosition = this.m_ItemsList[this.m_NowIndex].transform.Find("light").localPosition;
					iAction.AddAction(effect, new ActionScaleTo(0.3f, new Vector3(2f, 2f, 2f)));
					iAction.AddAction(effect, new ActionFadeOutNGUI(0.3f, 1f));
					yield return new WaitForSeconds(0.3f);
					// Only after the last result: stop the marquee, start the flash that releases
					// m_BtnLock, wait 0.5 seconds, then show the ten-reward dialog with the
					// per-result doubled flags.
					if (i == this.m_TargetIndexs.Count - 1)
					{
						this.m_IsStopLightAction = true;
						base.StartCoroutine(this.GetRewardLightAction());
						yield return new WaitForSeconds(0.5f);
						base.StartCoroutine(UICommon.LoadUIRes(UI_BigWheelTenReward.GetResName(), delegate
						{
							UI_BigWheelTenReward bigWheelTenReward = UIManager.GetBigWheelTenReward();
							bigWheelTenReward.InitDataBigWheel(this.m_RewardsID, this.m_RewardsNum, GameData.GetLocalText("UI_BackpackList", "GetAward"), this.m_IsRewardDoubleFlags);
							this.m_IsShowReward = true;
							this.CreateRewardEffect(bigWheelTenReward.gameObject, "Prefabs/Effects/UI/effect_uitaitou_caidai", 18f, "rewardeffect");
							base.StartCoroutine(this.PlayGetHeroAction());
						}, null));
					}
					UnityEngine.Object.Destroy(effect);
					break;
				}
				ActionFadeOutNGUI actionFadeOutNGUI = new ActionFadeOutNGUI(0.3f, 1f);
				iAction.AddAction(this.m_ItemsList[oldindex].transform.Find("light1").gameObject, actionFadeOutNGUI);
				this.m_ItemsList[oldindex].transform.Find("light").gameObject.SetActive(false);
				ActionBase actionBase = iAction.FindAction(this.m_ItemsList[oldindex].transform.Find("light1").gameObject, "ActionFadeOutNGUI");
				iAction.RemoveAction(this.m_ItemsList[oldindex].transform.Find("light1").gameObject, actionBase);
				cont--;
				yield return new WaitForSeconds(waittime);
			}
		}
		yield break;
	}

	/// <summary>
	/// Icon burst: clones the landed slot, strips its lights, glow and count, disables its button,
	/// and raises each widget's depth by bxtb's depth so the clone draws over the originals (bxtb
	/// depth 4 turns depth 3 into 7). It grows to 3.5 times over 0.6 seconds, fades from 0.3
	/// seconds over 0.4, and is destroyed 1.6 seconds after starting.
	/// </summary>
	private IEnumerator PlayIconAction()
	{
		Tools.PlaySoundByObjPath("wheelitem");
		GameObject iconeffect = UnityEngine.Object.Instantiate(this.m_ItemsList[this.m_NowIndex].gameObject) as GameObject;
		iconeffect.transform.Find("tubiao_zu/guangxiao_icon1").gameObject.SetActive(false);
		iconeffect.transform.Find("light").gameObject.SetActive(false);
		iconeffect.transform.Find("light1").gameObject.SetActive(false);
		iconeffect.transform.Find("tubiao_zu/di").GetComponent<UIButton>().enabled = false;
		iconeffect.transform.Find("tubiao_zu/geshu_shuzi").gameObject.SetActive(false);
		int depthsb = iconeffect.transform.Find("jlfb_zu/bxtb").GetComponent<UISprite>().depth;
		iconeffect.transform.Find("icon_dk").GetComponent<UISprite>().depth += depthsb;
		iconeffect.transform.Find("tubiao_zu/di/Background").GetComponent<UISprite>().depth += depthsb;
		iconeffect.transform.Find("tubiao_zu/icon").GetComponent<UISprite>().depth += depthsb;
		iconeffect.transform.Find("tubiao_zu/kuang").GetComponent<UISprite>().depth += depthsb;
		iconeffect.transform.Find("tubiao_zu/sb").GetComponent<UILabel>().depth += depthsb;
		iconeffect.transform.Find("jlfb_zu/di").GetComponent<UISprite>().depth += depthsb;
		iconeffect.transform.Find("jlfb_zu/bxtb").GetComponent<UISprite>().depth += depthsb;
		iconeffect.transform.Find("jlfb_zu/jlfb").GetComponent<UILabel>().depth += depthsb;
		iconeffect.transform.parent = this.m_ItemsList[this.m_NowIndex].transform.parent;
		iconeffect.transform.localScale = new Vector3(1f, 1f, 1f);
		iconeffect.transform.localPosition = this.m_ItemsList[this.m_NowIndex].transform.localPosition;
		iAction.AddAction(iconeffect, new ActionScaleTo(0.6f, new Vector3(3.5f, 3.5f, 3.5f)));
		yield return new WaitForSeconds(0.3f);
		iAction.AddAction(iconeffect.transform.Find("icon_dk").gameObject, new ActionFadeOutNGUI(0.4f, 1f));
		iAction.AddAction(iconeffect.transform.Find("tubiao_zu/di/Background").gameObject, new ActionFadeOutNGUI(0.4f, 1f));
		iAction.AddAction(iconeffect.transform.Find("tubiao_zu/icon").gameObject, new ActionFadeOutNGUI(0.4f, 1f));
		iAction.AddAction(iconeffect.transform.Find("tubiao_zu/kuang").gameObject, new ActionFadeOutNGUI(0.4f, 1f));
		iAction.AddAction(iconeffect.transform.Find("tubiao_zu/geshu_shuzi").gameObject, new ActionFadeOutNGUI(0.4f, 1f));
		iAction.AddAction(iconeffect.transform.Find("tubiao_zu/sb").gameObject, new ActionFadeOutNGUI(0.4f, 1f));
		iAction.AddAction(iconeffect.transform.Find("jlfb_zu/di").gameObject, new ActionFadeOutNGUI(0.4f, 1f));
		iAction.AddAction(iconeffect.transform.Find("jlfb_zu/bxtb").gameObject, new ActionFadeOutNGUI(0.4f, 1f));
		iAction.AddAction(iconeffect.transform.Find("jlfb_zu/jlfb").gameObject, new ActionFadeOutNGUI(0.4f, 1f));
		yield return new WaitForSeconds(1.3f);
		UnityEngine.Object.Destroy(iconeffect);
		yield break;
	}

	/// <summary>
	/// One clone per flattened reward, named by its index; list position is the slot index the spin
	/// coroutines use, and those wrap at 15, so m_ItemsList needs at least 16 entries.
	/// </summary>
	private void CreatItems()
	{
		for (int i = 0; i < this.m_ItemIDlist.Count; i++)
		{
			GameObject item = UnityEngine.Object.Instantiate(this.m_GoItem) as GameObject;
			item.name = i.ToString();
			item.transform.parent = this.m_GoItem.transform.parent;
			item.transform.localScale = new Vector3(1f, 1f, 1f);
			this.SetItemInfo(item, this.m_ItemIDlist[i], this.m_ItemNumList[i], i);
			this.m_ItemsList.Add(item);
		}
	}

	/// <summary>
	/// Slot 0 sits at the template position and starts lit, matching m_NowIndex starting at 0;
	/// other slots use the sibling icon_posN transform. An id of 0 or less shows the jlfb_zu group
	/// instead of the icon and gets no press handler or double tag, so m_DoubleTags holds only item
	/// slots.
	/// </summary>
	private void SetItemInfo(GameObject go, int ID, int Num, int index)
	{
		go.SetActive(true);
		if (index == 0)
		{
			go.transform.localPosition = this.m_GoItem.transform.localPosition;
			go.transform.Find("light").gameObject.SetActive(true);
		}
		else
		{
			go.transform.localPosition = go.transform.parent.Find("icon_pos" + index).localPosition;
			go.transform.Find("light").gameObject.SetActive(false);
		}
		if (ID <= 0)
		{
			go.transform.Find("tubiao_zu").gameObject.SetActive(false);
			go.transform.Find("jlfb_zu").gameObject.SetActive(true);
		}
		else
		{
			go.transform.Find("tubiao_zu").gameObject.SetActive(true);
			go.transform.Find("jlfb_zu").gameObject.SetActive(false);
			go.transform.Find("tubiao_zu/guangxiao_icon1").gameObject.SetActive(false);
			UISprite iconSprite = go.transform.Find("tubiao_zu/icon").GetComponent<UISprite>();
			UISprite frameSprite = go.transform.Find("tubiao_zu/kuang").GetComponent<UISprite>();
			UILabel doubleLabel = go.transform.Find("tubiao_zu/sb").GetComponent<UILabel>();
			UILabel countLabel = go.transform.Find("tubiao_zu/geshu_shuzi").GetComponent<UILabel>();
			go.transform.Find("tubiao_zu/di").GetComponent<UIButton>().tweenTarget = null;
			UIEventListener.Get(go.transform.Find("tubiao_zu/di").gameObject).onPress = delegate(GameObject btn, bool pressed)
			{
				if (!this.m_BtnLock)
				{
					Debug.Log("ClickLocked");
					return;
				}
				if (pressed)
				{
					UI_PicTips.OffAllTips();
					PicTipsBgType bgType = PicTipsBgType.HorizontalBottomRight;
					// Slots 0 to 5 open their tips toward the top right, the rest toward the
					// bottom right.
					if (index >= 0 && index <= 5)
					{
						bgType = PicTipsBgType.HorizontalTopRight;
					}
					if (ID > 50000)
					{
						UI_PicTips.ShowSimpleTips(go.transform.Find("tubiao_zu/di/Background").gameObject, ID, Num, bgType, new Vector3(0f, 0f, 0f));
						return;
					}
					UI_PicTips.ShowSignInHeroTips(go.transform.Find("tubiao_zu/di/Background").gameObject, ID, null, bgType, new Vector3(0f, 0f, 0f));
					return;
				}
				else
				{
					UI_PicTips.OffAllTips();
				}
			};
			this.m_DoubleTags.Add(doubleLabel.gameObject);
			if (this.m_IsDouble)
			{
				doubleLabel.gameObject.SetActive(true);
			}
			else
			{
				doubleLabel.gameObject.SetActive(false);
			}
			NGuiHelper.ChangeIconByID(iconSprite, ID, string.Empty, false, false);
			NGuiHelper.ChangeSmallFrameByID(frameSprite, ID, -1);
			NGuiHelper.ChangeIconBackground(go.transform.Find("tubiao_zu/di/Background").GetComponent<UISprite>(), ID);
			countLabel.text = "X" + Num;
			// The top-prize slot gets the looping glow, and ids outside the hero range also get a
			// rarity effect on the frame.
			if (index == this.m_BigRewardIndex)
			{
				go.transform.Find("tubiao_zu/guangxiao_icon1").gameObject.SetActive(true);
				go.transform.Find("tubiao_zu/guangxiao_icon1").gameObject.AddComponent<TweenRotation>().style = UITweener.Style.Loop;
				go.transform.Find("tubiao_zu/guangxiao_icon1").gameObject.GetComponent<TweenRotation>().from = new Vector3(0f, 0f, 0f);
				go.transform.Find("tubiao_zu/guangxiao_icon1").gameObject.GetComponent<TweenRotation>().to = new Vector3(0f, 0f, 360f);
				go.transform.Find("tubiao_zu/guangxiao_icon1").gameObject.GetComponent<TweenRotation>().duration = 5f;
				if (ID < 10000 || ID >= 20000)
				{
					this.CreateEffect(frameSprite.gameObject, this.GetEffectPath(ID), 18f, index.ToString());
				}
			}
		}
	}

	/// <summary>
	/// Single-spin cost in priority order: free while flag 63 is unset, then tickets (their count
	/// is shown), otherwise the diamond price Bigwheelprice[0], in red when diamonds are short.
	/// m_NeedOnceCost is 0 in the first two cases, so the button's diamond check passes.
	/// </summary>
	private void RefreshCost()
	{
		if (!PlayerData.GetFlagValueEx(63))
		{
			this.m_Ticket.SetActive(false);
			this.m_Ticket.transform.parent.Find("diamond").gameObject.SetActive(true);
			this.m_LabOnceMoney.text = GameData.GetLocalText("UI_Pubs_New", "Free");
			this.m_LabOnceMoney.color = new Color(0.11764706f, 1f, 0f);
			this.m_NeedOnceCost = 0;
		}
		else if (UI_BigWheel.GetTicketNum() > 0)
		{
			this.m_Ticket.SetActive(true);
			this.m_Ticket.transform.parent.Find("diamond").gameObject.SetActive(false);
			this.m_LabOnceMoney.color = Color.white;
			this.m_LabOnceMoney.text = UI_BigWheel.GetTicketNum().ToString();
			this.m_NeedOnceCost = 0;
		}
		else
		{
			this.m_Ticket.SetActive(false);
			this.m_Ticket.transform.parent.Find("diamond").gameObject.SetActive(true);
			this.m_LabOnceMoney.text = GameConfig.Bigwheelprice[0].ToString();
			this.m_LabOnceMoney.color = Color.white;
			this.m_NeedOnceCost = GameConfig.Bigwheelprice[0];
			if (PlayerData.Diamond < this.m_NeedOnceCost)
			{
				this.m_LabOnceMoney.color = Color.red;
			}
		}
		// The multi-spin label turns red when diamonds are below m_NeedEightCost.
		base.transform.Find("zhongxinlan/zahunshiquan_button/lbl").GetComponent<UILabel>().color = Color.white;
		if (PlayerData.Diamond < this.m_NeedEightCost)
		{
			base.transform.Find("zhongxinlan/zahunshiquan_button/lbl").GetComponent<UILabel>().color = Color.red;
		}
	}

	/// <summary>
	/// Shows or hides every double tag together according to the flag of result index.
	/// </summary>
	private void refreshTenDoubleTags(int index)
	{
		for (int i = 0; i < this.m_DoubleTags.Count; i++)
		{
			if (this.m_IsDoubleFlags[index])
			{
				this.m_DoubleTags[i].SetActive(true);
			}
			else
			{
				this.m_DoubleTags[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Same as refreshTenDoubleTags, driven by m_IsDouble for the single spin.
	/// </summary>
	private void refreshDoubleTag()
	{
		for (int i = 0; i < this.m_DoubleTags.Count; i++)
		{
			if (this.m_IsDouble)
			{
				this.m_DoubleTags[i].SetActive(true);
			}
			else
			{
				this.m_DoubleTags[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Spawns NPC model 17 at renwu_pos playing a looping stand2; the callback keeps the Role
	/// object for PlayNpcAnim, scales it 5 times and tilts the model's light.
	/// </summary>
	private void CreateNpc()
	{
		this.m_ModelSourceList.Clear();
		UICommon.UI3DData item = new UICommon.UI3DData
		{
			ModelID = 17,
			IsCharacter = true,
			Pos = base.transform.Find("renwu_pos").position,
			Z = 100f,
			Rot = new Vector3(0f, 180f, 0f),
			IsLoop = true,
			name = "Role",
			ActionName = new List<string>
			{
				"stand2"
			}
		};
		this.m_ModelSourceList.Add(item);
		UICommon.CreateUI3DModel2(this.m_ModelSourceList, this, delegate(GameObject obj)
		{
			this.m_NpcObj = obj.transform.Find("Role").gameObject;
			this.m_NpcObj.transform.localScale = new Vector3(5f, 5f, 5f);
			GameObject light = obj.transform.Find("Directional light").gameObject;
			light.transform.localRotation = Quaternion.Euler(new Vector3(68f, -94f, 50f));
		}, true);
	}

	private void PlayNpcAnim()
	{
		// m_NpcObj is set only once the model callback has run.
		this.m_NpcObj.animation.Play("jiangli");
	}

	private void Start()
	{
		// Runs after Awake has created the top control, so its depth can be set here.
		UIManager.SetDepth(this.m_uiTopControl.gameObject);
	}

	private void CreateCamera()
	{
		List<string> list = new List<string>();
		list.Add("Prefabs/Cutscenes/ComboSkill/ComboSkillCamera");
		UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(list, delegate
		{
			if (this.m_3DCamera != null)
			{
				UnityEngine.Object.Destroy(this.m_3DCamera);
			}
			this.m_3DCamera = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/ComboSkill/ComboSkillCamera", null, false, false, true, false);
			Vector3 localPosition = this.m_3DCamera.transform.localPosition;
			Quaternion localRotation = this.m_3DCamera.transform.localRotation;
			this.m_3DCamera.transform.position = this.m_NpcObj.transform.position + new Vector3(0f, 1.5f, 0f) * 3.8f;
			this.m_3DCamera.transform.rotation = Quaternion.Euler(this.m_NpcObj.transform.eulerAngles + new Vector3(3f, 10f, 0f));
			Vector3 eulerAngles = this.m_3DCamera.transform.eulerAngles;
			this.m_Rot = Quaternion.Euler(new Vector3(2.5f, eulerAngles.y - 180f, eulerAngles.z));
			Vector3 viewportPos = this.m_3DCamera.GetComponent<Camera>().ScreenToViewportPoint(this.m_TranModPos.localPosition);
			this.m_Pos = this.m_3DCamera.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.55f, 0.5f, 27f));
			this.m_3DCamera.GetComponent<Camera>().fieldOfView = this.m_Fov;
			this.m_3DCamera.transform.localPosition = this.m_Pos;
			this.m_3DCamera.transform.localRotation = this.m_Rot;
			Town_Manager.SceneCtrl.GetCharacter().SetActive(false);
		}));
	}

	/// <summary>
	/// Spawns a looping 3D effect at pos's world position with depth PosZ, turned 90 degrees about
	/// Y; SetItemInfo passes the slot index as name.
	/// </summary>
	private void CreateEffect(GameObject pos, string EffectPath, float PosZ, string name)
	{
		List<UICommon.UI3DData> list = new List<UICommon.UI3DData>();
		UICommon.UI3DData item = new UICommon.UI3DData
		{
			ModelPath = EffectPath,
			Pos = pos.transform.position,
			IsLoop = true,
			Z = PosZ,
			name = name,
			Rot = new Vector3(0f, 90f, 0f),
			ActionName = new List<string>()
		};
		list.Add(item);
		UICommon.CreateUI3DEffect(list, this, null, null);
	}

	/// <summary>
	/// Like CreateEffect but unrotated, and its callback keeps a single reward effect: any previous
	/// root is destroyed before the new root is stored.
	/// </summary>
	private void CreateRewardEffect(GameObject pos, string EffectPath, float PosZ, string name)
	{
		List<UICommon.UI3DData> list = new List<UICommon.UI3DData>();
		UICommon.UI3DData item = new UICommon.UI3DData
		{
			ModelPath = EffectPath,
			Pos = pos.transform.position,
			IsLoop = true,
			Z = PosZ,
			name = name,
			Rot = new Vector3(0f, 0f, 0f),
			ActionName = new List<string>()
		};
		list.Add(item);
		UICommon.CreateUI3DEffect(list, this, null, delegate(GameObject obj)
		{
			if (this.m_RewardEffect)
			{
				UnityEngine.Object.Destroy(this.m_RewardEffect);
			}
			this.m_RewardEffect = obj.transform.parent.gameObject;
			UICommon.SetLayerWithChild(this.m_RewardEffect, 14);
			this.m_RewardEffect.transform.Find("CameraMain").GetComponent<Camera>().depth = 5f;
			// 16384 is 1 << 14, so this camera draws only layer 14, the layer just given to the
			// effect; depth 5 makes it draw after lower-depth cameras.
			this.m_RewardEffect.transform.Find("CameraMain").GetComponent<Camera>().cullingMask = 16384;
			this.m_RewardEffect.transform.Find("CameraMain").eulerAngles = new Vector3(0f, 0f, 0f);
			// The effect is reparented under the camera so it stays at a fixed spot in view:
			// offset (0, -1.2, 22.8) and scale 0.008.
			this.m_RewardEffect.transform.Find("rewardeffect").parent = this.m_RewardEffect.transform.Find("CameraMain");
			this.m_RewardEffect.transform.Find("CameraMain/rewardeffect").localPosition = new Vector3(0f, -1.2f, 22.8f);
			this.m_RewardEffect.transform.Find("CameraMain/rewardeffect").localScale = new Vector3(0.008f, 0.008f, 0.008f);
		});
	}

	/// <summary>
	/// Maps item rarity to one of five effect prefabs: above 9 gives 5, 6 to 9 gives 4, 3 to 5
	/// gives 3, 1 to 2 gives 2, otherwise 1; rarity 7 gives effect_uizhuangbei_4.
	/// </summary>
	private string GetEffectPath(int id)
	{
		int rare = ItemWrapper.FindItemInfo(id).Rare;
		if (rare > 9)
		{
			return "Prefabs/Effects/UI/effect_uizhuangbei_5";
		}
		if (rare > 5)
		{
			return "Prefabs/Effects/UI/effect_uizhuangbei_4";
		}
		if (rare > 2)
		{
			return "Prefabs/Effects/UI/effect_uizhuangbei_3";
		}
		if (rare > 0)
		{
			return "Prefabs/Effects/UI/effect_uizhuangbei_2";
		}
		return "Prefabs/Effects/UI/effect_uizhuangbei_1";
	}

	/// <summary>
	/// Static form of RefreshCost's zero-cost cases, usable without an open screen.
	/// </summary>
	public static bool IsFree()
	{
		return !PlayerData.GetFlagValueEx(63) || UI_BigWheel.GetTicketNum() > 0;
	}

	private void OnDestroy()
	{
		// m_Noticelist is static and is not cleared here, so unplayed notices survive to the next
		// opening.
		UIManager.RemoveDict<UI_BigWheel>();
		UICommon.ReleaseAssetFromDict(UI_BigWheel.GetResName());
	}

	/// <summary>
	/// Each frame: once a reward dialog opened by a spin has closed, a queued talk (dialog 90356
	/// plus the NPC reward animation) plays once. Then the countdown label is refreshed and the
	/// escape callback is registered again so escape runs returnback.
	/// </summary>
	private void Update()
	{
		if (this.m_IsShowReward && !UIManager.UIExist<global::UI_BigWheelTenReward>() && !UIManager.UIExist<UI_MissionDialog>())
		{
			this.m_IsShowReward = false;
			if (this.m_IsTalk)
			{
				this.m_IsTalk = false;
				this.getDialogbyID(90356);
				base.StartCoroutine(this.GetTalk());
				this.PlayNpcAnim();
			}
		}
		this.m_LabHaveTime.text = GameData.GetLocalText("UI_SevenDay", "remainingTime") + GlobalTools.FormatTime3((double)this.m_Eventinfo.EndTime - PlayerData.SystemTime);
		UIManager.SetEscapeCallback<UI_BigWheel>(delegate
		{
			this.returnback();
		});
	}

	/// <summary>
	/// Shared by every instance: GetNotice and SendMsg append, ShowNotice removes the first entry.
	/// </summary>
	private static List<NTM_BigWheelNotice> m_Noticelist = new List<NTM_BigWheelNotice>();

	private GameObject m_BtnBack;

	private GameObject m_GoItem;

	private UILabel m_LabHaveTime;

	private UILabel m_LabBigRewardName;

	private UILabel m_LabBigRewardHaveNum;

	private UISprite m_SprBigRewardFrame;

	private UISprite m_SprBigRewardIcon;

	private GameObject m_BigRewardGroup;

	private UILabel m_LabBigRewardNum;

	private GameObject m_BtnHelp;

	private GameObject m_BtnStartOnce;

	private GameObject m_BtnStartTen;

	private GameObject m_Light1;

	private GameObject m_Light2;

	private GameObject m_NpcObj;

	/// <summary>
	/// Slot currently lit; starts at 0, matching SetItemInfo, and each spin continues from the last
	/// landing.
	/// </summary>
	private int m_NowIndex;

	private GameObject m_Notice;

	private GameObject m_DialogObj;

	private GameObject m_CurDialogObj;

	private UISprite m_SprBg;

	/// <summary>
	/// Set true to end LightAction; GetRewardLightAction clears it before restarting the marquee.
	/// </summary>
	private bool m_IsStopLightAction;

	private NTM_EventC m_Eventinfo;

	/// <summary>
	/// Whether double tags show; mirrors player flag 62.
	/// </summary>
	private bool m_IsDouble;

	private bool m_IsRewardDouble;

	/// <summary>
	/// Slot index of the top prize, set in Init.
	/// </summary>
	private int m_BigRewardIndex;

	private bool m_IsBigReward;

	private bool m_IsTalk;

	private string m_TalkDes;

	private UILabel m_LabOnceMoney;

	private UILabel m_LabTenMoney;

	private int m_HaveBigRewardNum;

	private int m_NeedOnceCost;

	private int m_NeedEightCost;

	private int m_PlayNoticNowIndex;

	private GameObject m_RewardEffect;

	private bool m_IsPlayingNotice;

	private GameObject m_Ticket;

	private int m_TicketNum;

	private bool m_IsCanPlayAction;

	private bool m_IsShowReward;

	private UI_TopControl m_uiTopControl;

	private int m_RewardHeroID;

	private bool m_HadHero;

	private List<GameObject> m_ItemsList = new List<GameObject>();

	/// <summary>
	/// Overwritten before each use by SendMsg or PlayStartTenAction.
	/// </summary>
	private int m_TargetIndex = 5;

	/// <summary>
	/// True means input is accepted; the spin coroutines set it false and GetRewardLightAction sets
	/// it back.
	/// </summary>
	public bool m_BtnLock = true;

	/// <summary>
	/// Landing slots of a multi spin, in the order they are animated.
	/// </summary>
	private List<int> m_TargetIndexs = new List<int>();

	/// <summary>
	/// Reward id per slot, parallel to m_ItemNumList.
	/// </summary>
	private List<int> m_ItemIDlist = new List<int>();

	private List<int> m_ItemNumList = new List<int>();

	/// <summary>
	/// Double labels of item slots only, toggled together.
	/// </summary>
	private List<GameObject> m_DoubleTags = new List<GameObject>();

	private List<PELVATIA_MailItem> m_Rewards = new List<PELVATIA_MailItem>();

	/// <summary>
	/// Reward id per result of the last spin, parallel to m_RewardsNum, whose counts are already
	/// doubled for combo results.
	/// </summary>
	private List<int> m_RewardsID = new List<int>();

	private List<int> m_RewardsNum = new List<int>();

	private Dictionary<int, int> m_RewardDic = new Dictionary<int, int>();

	/// <summary>
	/// Per result: whether it landed a no-item slot.
	/// </summary>
	private List<bool> m_IsDoubleFlags = new List<bool>();

	/// <summary>
	/// Per result: whether combo doubled its count.
	/// </summary>
	private List<bool> m_IsRewardDoubleFlags = new List<bool>();

	private List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();

	private GameObject m_3DCamera;

	private Transform m_TranModPos;

	private Vector3 m_Pos;

	private Quaternion m_Rot;

	private float m_Fov = 20f;

	private float m_Fov_arena = 22.5f;
}
