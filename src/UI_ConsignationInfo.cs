/*
 * Shows the detail panel for one consignation entry and lets the player build a team for it. Awake
 * caches widgets by child path, clones the title label and hides the item, hero and condition
 * templates. InitData then fills the labels and builds clones of those templates from table data.
 * The accept button and the empty hero slots slide this panel left and the sibling
 * UI_EntrustHeroList panel into view; m_IsMoved keeps a second slide from starting while one runs.
 * AddHero and RemoveHero edit m_Heros, recompute the condition bitmask m_Reward in arouse and
 * animate the slot change, so they rely on InitData having set m_Consignation and built
 * m_HeroObjs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the root of the prefab named in GetResName. Every Find path below is relative to that
/// root, so renaming a child in the prefab breaks the matching lookup.
/// </summary>
public class UI_ConsignationInfo : MonoBehaviour
{
	/// <summary>
	/// Unity calls this once when the object is created. It sets every cached widget, template and
	/// spacing offset that InitData, Update and the animations read later.
	/// </summary>
	private void Awake()
	{
		UICommon.ScreenAutoFit(base.gameObject, true);
		this.m_BtnBack = base.transform.Find("info/back").gameObject;
		UIEventListener.Get(this.m_BtnBack).onClick = delegate(GameObject obj)
		{
			this.returnBack();
		};
		// Resting position of the info panel. The accept handler slides it out to x -570 and back
		// to x 22.
		base.transform.Find("info").transform.localPosition = new Vector3(20f, -22f, 0f);
		// The original title label becomes the main heading that InitData fills in. The same
		// object is also the template cloned for the three section headers.
		GameObject titleTemplate = base.transform.Find("info/title/title").gameObject;
		this.m_uiLabelTitle = titleTemplate.transform.Find("title_lbl").GetComponent<UILabel>();
		this.m_uiLabelTitle.overflowMethod = UILabel.Overflow.ResizeFreely;
		NGuiHelper.SetLabelFont(this.m_uiLabelTitle, 1, Color.black, "FZHTJW");
		// The return value is dropped because this header's text never changes after setup.
		this.createTitleObj(titleTemplate, base.transform.Find("info/title/pos1").localPosition, GameData.GetLocalText("UI_ConsignationInfo", "entrustInfo"));
		// Kept because InitData, initAddData and InitHeroIcon keep rewriting this header with the
		// chosen and required hero counts.
		this.m_uiLabelHeroNum = this.createTitleObj(titleTemplate, base.transform.Find("info/title/pos2").localPosition, GameData.GetLocalText("UI_ConsignationInfo", "chooseHeroMax"));
		this.m_uiLabelHeroNum.overflowMethod = UILabel.Overflow.ResizeFreely;
		this.createTitleObj(titleTemplate, base.transform.Find("info/title/pos3").localPosition, GameData.GetLocalText("UI_ConsignationInfo", "extraBonus"));
		this.m_uiSprNpcIcon = base.transform.Find("info/npc/npc_icon").GetComponent<UISprite>();
		this.m_uiSprNpcFrame = base.transform.Find("info/npc/npc_frame").GetComponent<UISprite>();
		this.m_uiLabelNpcDes = base.transform.Find("info/npc/npc_des").GetComponent<UILabel>();
		this.setLbl2(this.m_uiLabelNpcDes);
		this.m_uiLabelLimitTime = base.transform.Find("info/limittime/time").GetComponent<UILabel>();
		this.m_uiLabelLimitTime.overflowMethod = UILabel.Overflow.ResizeFreely;
		this.m_uiLabelNeedTime = base.transform.Find("info/info/time").GetComponent<UILabel>();
		this.setLbl(this.m_uiLabelNeedTime);
		this.m_uiLabelNeedNum = base.transform.Find("info/info/num").GetComponent<UILabel>();
		this.setLbl(this.m_uiLabelNeedNum);
		this.m_uiSprBar = base.transform.Find("info/bar/bar").GetComponent<UISprite>();
		// With a left pivot, the SetSpriteWidth call in Update grows the progress bar to the right
		// from a fixed left edge.
		this.m_uiSprBar.pivot = UIWidget.Pivot.Left;
		this.m_uiLabelProcess = base.transform.Find("info/bar/time").GetComponent<UILabel>();
		this.m_uiLabelProcess.overflowMethod = UILabel.Overflow.ResizeFreely;
		this.m_ItemObj = base.transform.Find("info/item/item").gameObject;
		UILabel itemNumLabel = this.m_ItemObj.transform.Find("num").GetComponent<UILabel>();
		this.setLbl3(itemNumLabel);
		// Horizontal step between reward items: the distance from the template to the pos5 marker.
		// Item k is placed at template + k * offset; with the template at x 0 and pos5 at x 90,
		// the third item lands at x 180.
		this.m_ItemOffset = new Vector3(base.transform.Find("info/item/pos5").localPosition.x - this.m_ItemObj.transform.localPosition.x, 0f, 0f);
		UISprite itemIcon = this.m_ItemObj.transform.Find("item_icon").GetComponent<UISprite>();
		// The collider lets NGUI deliver press events on the icon to OnPress. It is sized to the
		// icon before cloning so every clone carries the same hit area.
		itemIcon.gameObject.AddComponent<BoxCollider>().size = new Vector3((float)itemIcon.width, (float)itemIcon.height, 1f);
		// The template stays hidden; only its clones made in InitData are shown.
		this.m_ItemObj.SetActive(false);
		this.m_HeroObj = base.transform.Find("info/hero/hero").gameObject;
		// Column and row steps for the hero grid, measured from marker objects. InitData lays
		// slots out three per row using these offsets.
		this.m_ColOffset = new Vector3(base.transform.Find("info/hero/col_pos").localPosition.x - this.m_HeroObj.transform.localPosition.x, 0f, 0f);
		this.m_RowOffset = new Vector3(0f, base.transform.Find("info/hero/row_pos").localPosition.y - this.m_HeroObj.transform.localPosition.y, 0f);
		this.m_HeroObj.SetActive(false);
		this.m_ConObj = base.transform.Find("info/condition/condition").gameObject;
		UILabel conditionDesLabel = this.m_ConObj.transform.Find("des").GetComponent<UILabel>();
		this.setLbl4(conditionDesLabel);
		// Vertical step between condition rows, taken from the pos4 marker.
		this.m_ConOffset = new Vector3(0f, base.transform.Find("info/condition/pos4").localPosition.y - this.m_ConObj.transform.localPosition.y, 0f);
		UISprite conditionIcon = this.m_ConObj.transform.Find("icon").GetComponent<UISprite>();
		conditionIcon.gameObject.AddComponent<BoxCollider>().size = new Vector3((float)conditionIcon.width, (float)conditionIcon.height, 1f);
		this.m_ConObj.SetActive(false);
		this.m_BtnAccept = base.transform.Find("info/btn/accept_btn").gameObject;
		// The accept label's text doubles as the toggle state. If it still reads acceptEntrust,
		// the click opens the hero picker; otherwise it closes the picker.
		UIEventListener.Get(this.m_BtnAccept).onClick = delegate(GameObject obj)
		{
			// Ignores clicks while a slide is running. The flag is cleared only by the callback on
			// the hero list's move.
			if (this.m_IsMoved)
			{
				return;
			}
			this.m_IsMoved = true;
			if (this.m_uiLabelAccept.text.Equals(GameData.GetLocalText("UI_ConsignationInfo", "acceptEntrust")))
			{
				// The hero list must exist as a sibling under the same parent. Otherwise Find
				// returns null and reading .gameObject throws.
				GameObject heroListInfo = base.transform.parent.Find("UI_EntrustHeroList/info").gameObject;
				iAction.AddAction(heroListInfo, new ActionSequence(new ActionBase[]
				{
					new ActionMoveTo(this.m_MoveTime, new Vector3(173f, -12f, 0f)),
					new ActionCallback(delegate()
					{
						this.m_IsMoved = false;
					})
				}));
				// The label switches to cancel, and the effects are created, only after the info
				// panel has finished moving.
				iAction.AddAction(base.transform.Find("info").gameObject, new ActionSequence(new ActionBase[]
				{
					new ActionMoveTo(this.m_MoveTime, new Vector3(-570f, -22f, 0f)),
					new ActionCallback(delegate()
					{
						this.m_uiLabelAccept.text = GameData.GetLocalText("UI_ConsignationInfo", "cancelEntrust");
						this.CreateEffects();
					})
				}));
				iAction.AddAction(base.transform.Find("info/btn").gameObject, new ActionSequence(new ActionBase[]
				{
					new ActionMoveTo(this.m_MoveTime, new Vector3(150f, -220f, 0f)),
					new ActionCallback(delegate()
					{
					})
				}));
			}
			else
			{
				// Reverse slide: the hero list goes back off to x 1026, the info panel returns to
				// x 22 and the button to x 9.
				GameObject heroListInfo = base.transform.parent.Find("UI_EntrustHeroList/info").gameObject;
				iAction.AddAction(heroListInfo, new ActionSequence(new ActionBase[]
				{
					new ActionMoveTo(this.m_MoveTime, new Vector3(1026f, -12f, 0f)),
					new ActionCallback(delegate()
					{
						this.m_IsMoved = false;
					})
				}));
				iAction.AddAction(base.transform.Find("info").gameObject, new ActionSequence(new ActionBase[]
				{
					new ActionMoveTo(this.m_MoveTime, new Vector3(22f, -22f, 0f)),
					new ActionCallback(delegate()
					{
						this.m_uiLabelAccept.text = GameData.GetLocalText("UI_ConsignationInfo", "acceptEntrust");
					})
				}));
				iAction.AddAction(base.transform.Find("info/btn").gameObject, new ActionSequence(new ActionBase[]
				{
					new ActionMoveTo(this.m_MoveTime, new Vector3(9f, -220f, 0f)),
					new ActionCallback(delegate()
					{
					})
				}));
			}
		};
		// Assigned after the click delegate is registered. This works because the delegate reads
		// the field only when a click happens.
		this.m_uiLabelAccept = base.transform.Find("info/btn/accept_lb").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(this.m_uiLabelAccept, 2, Color.black, "FZHTJW");
		this.m_uiLabelAccept.text = GameData.GetLocalText("UI_ConsignationInfo", "acceptEntrust");
		UISprite heroIcon = base.transform.Find("info/hero/hero/hero_icon").GetComponent<UISprite>();
		// Resized on the template so that every hero slot cloned in InitData inherits 60 by 63.
		heroIcon.SetDimensions(60, 63);
	}

	/// <summary>
	/// Clones a header template under the same parent and sets its caption. Assigning
	/// transform.parent keeps the world transform, so local scale and position are reset explicitly
	/// afterwards.
	/// </summary>
	private UILabel createTitleObj(GameObject titleObj, Vector3 pos, string des)
	{
		GameObject titleCopy = UnityEngine.Object.Instantiate(titleObj) as GameObject;
		titleCopy.transform.parent = titleObj.transform.parent;
		titleCopy.transform.localScale = Vector3.one;
		titleCopy.transform.localPosition = pos;
		UILabel titleLabel = titleCopy.transform.Find("title_lbl").GetComponent<UILabel>();
		titleLabel.text = des;
		return titleLabel;
	}

	/// <summary>
	/// Left pivot with free resizing: the label grows rightward from a fixed left edge as its text
	/// changes.
	/// </summary>
	private void setLbl(UILabel lbl)
	{
		lbl.pivot = UIWidget.Pivot.Left;
		lbl.alignment = NGUIText.Alignment.Left;
		lbl.overflowMethod = UILabel.Overflow.ResizeFreely;
	}

	/// <summary>
	/// Top-left pivot with height-only resizing: the width stays fixed, and long descriptions wrap
	/// and grow downward.
	/// </summary>
	private void setLbl2(UILabel lbl)
	{
		lbl.pivot = UIWidget.Pivot.TopLeft;
		lbl.alignment = NGUIText.Alignment.Left;
		lbl.overflowMethod = UILabel.Overflow.ResizeHeight;
	}

	/// <summary>
	/// Right pivot: the item count text stays flush with the item's right edge and grows leftward.
	/// </summary>
	private void setLbl3(UILabel lbl)
	{
		lbl.pivot = UIWidget.Pivot.Right;
		lbl.alignment = NGUIText.Alignment.Right;
		lbl.overflowMethod = UILabel.Overflow.ResizeFreely;
	}

	/// <summary>
	/// Left-anchored, fixed width with wrapping: condition text grows in height around its vertical
	/// center.
	/// </summary>
	private void setLbl4(UILabel lbl)
	{
		lbl.pivot = UIWidget.Pivot.Left;
		lbl.alignment = NGUIText.Alignment.Left;
		lbl.overflowMethod = UILabel.Overflow.ResizeHeight;
	}

	private void Start()
	{
		// Runs after Awake, once the hierarchy is built, so the depth assignment covers the whole
		// panel.
		UIManager.SetDepth(base.gameObject);
	}

	/// <summary>
	/// Destroying the panel also triggers OnDestroy, which tears down the hero list panel.
	/// </summary>
	private void returnBack()
	{
		UIManager.DestroyConsignationInfo();
	}

	/// <summary>
	/// Re-registers the escape handler every frame, so Escape always closes this panel.
	/// </summary>
	private void Update()
	{
		UIManager.SetEscapeCallback<UI_ConsignationInfo>(delegate()
		{
			this.returnBack();
		});
		// The countdown runs only while the limit-time group is visible (type 2 entries in state 0
		// or 1) and the deadline has not passed. Mathf.Max clamps the remaining time at zero
		// before formatting.
		if (this.m_uiLabelLimitTime.transform.parent.gameObject.activeInHierarchy && this.m_Consignation != null && this.m_Consignation.Time > 0L && this.m_Consignation.Time >= PlayerData.SystemTime)
		{
			this.m_uiLabelLimitTime.text = GlobalTools.FormatTime2((long)Mathf.Max(0f, (float)(this.m_Consignation.Time - PlayerData.SystemTime)));
			if (this.m_Consignation.Time < PlayerData.SystemTime)
			{
				UIManager.DestroyConsignationInfo();
			}
		}
		// The progress bar group is shown only for states other than 0 and 1. Here
		// m_Consignation.Time is read as the end time of the running job.
		if (this.m_uiLabelProcess.gameObject.activeInHierarchy)
		{
			this.m_uiLabelProcess.text = GameData.GetLocalText("UI_ConsignationInfo", "timeLeft") + GlobalTools.FormatTime2((long)Mathf.Max(0f, (float)(this.m_Consignation.Time - PlayerData.SystemTime)));
			tbl_ConsignationInfo info = GameData.GetConsignationInfo(this.m_Consignation.ID);
			// Total duration in the same unit as Time - SystemTime. For example, a HangTime of 30
			// gives 30 * 60 * 1000 = 1,800,000.
			long totalTime = info.HangTime * 60 * 1000;
			// Width is 658 times the elapsed fraction, capped at 1. With a total of 1,800,000 and
			// 450,000 remaining, the fraction is 1,350,000 / 1,800,000 = 0.75, giving a width of
			// 493.5 and a height of 23.
			NGuiHelper.SetSpriteWidth(this.m_uiSprBar, 658f * Mathf.Min(1f, (float)(totalTime - (this.m_Consignation.Time - PlayerData.SystemTime)) / (float)totalTime), 23);
			if (this.m_Consignation.Time < PlayerData.SystemTime)
			{
				UIManager.DestroyConsignationInfo();
			}
		}
	}

	/// <summary>
	/// Can be called again with another entry: it destroys the previous clones and rebuilds them.
	/// It does not clear m_Heros or m_Reward.
	/// </summary>
	public void InitData(PELVATIA_Consignation consignation)
	{
		this.m_Consignation = consignation;
		// DES selects the config row (name, look, description). ID selects the info row (hang
		// time, rewards, hero count, rarity).
		tbl_ConsignationConfig config = GameData.GetConsignationConfig(this.m_Consignation.DES);
		tbl_ConsignationInfo info = GameData.GetConsignationInfo(this.m_Consignation.ID);
		this.m_uiLabelTitle.text = string.Format(GameData.GetLocalText("UI_ConsignationInfo", "entrust"), config.Name);
		NGuiHelper.ChangeIconByLookID(this.m_uiSprNpcIcon, config.LookID);
		NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(this.m_uiSprNpcFrame, info.Rare);
		this.m_uiLabelNpcDes.text = config.Description;
		// States 0 and 1 show the accept button; any other state shows the progress bar instead.
		// The limit-time row appears only for type 2 in the button states.
		if (this.m_Consignation.State == 0 || this.m_Consignation.State == 1)
		{
			base.transform.Find("info/btn").gameObject.SetActive(true);
			base.transform.Find("info/bar").gameObject.SetActive(false);
			if (this.m_Consignation.Type == 2)
			{
				this.m_uiLabelLimitTime.transform.parent.gameObject.SetActive(true);
			}
			else
			{
				this.m_uiLabelLimitTime.transform.parent.gameObject.SetActive(false);
			}
		}
		else
		{
			base.transform.Find("info/btn").gameObject.SetActive(false);
			base.transform.Find("info/bar").gameObject.SetActive(true);
			this.m_uiLabelLimitTime.transform.parent.gameObject.SetActive(false);
		}
		// Under 60 the time is shown in minutes. Otherwise integer math truncates the hours to one
		// decimal: 90 becomes 900 / 60 = 15, shown as 1.5; 100 becomes 1000 / 60 = 16, shown as
		// 1.6.
		if (info.HangTime < 60)
		{
			this.m_uiLabelNeedTime.text = string.Format(GameData.GetLocalText("UI_ConsignationInfo", "needMinute"), info.HangTime);
		}
		else
		{
			this.m_uiLabelNeedTime.text = string.Format(GameData.GetLocalText("UI_ConsignationInfo", "needHour"), (float)(info.HangTime * 10 / 60) / 10f);
		}
		this.m_uiLabelNeedNum.text = string.Format(GameData.GetLocalText("UI_ConsignationInfo", "needHero"), info.HeroNum);
		// Destroy takes effect at the end of the frame, but the lists are cleared right away, so
		// the new clones are tracked on their own.
		for (int i = 0; i < this.m_ItemObjs.Count; i++)
		{
			UnityEngine.Object.Destroy(this.m_ItemObjs[i]);
		}
		this.m_ItemObjs.Clear();
		for (int j = 0; j < this.m_HeroObjs.Count; j++)
		{
			UnityEngine.Object.Destroy(this.m_HeroObjs[j]);
		}
		this.m_HeroObjs.Clear();
		for (int k = 0; k < this.m_ConObjs.Count; k++)
		{
			UnityEngine.Object.Destroy(this.m_ConObjs[k]);
		}
		this.m_ConObjs.Clear();
		// m_ItemIds and m_ItemNums stay parallel to m_ItemObjs so OnPress can match a pressed icon
		// by index.
		this.m_ItemIds.Clear();
		this.m_ItemNums.Clear();
		int[] basicReward = info.BasicReward;
		int[] dropTime = info.DropTime;
		int itemIndex = 0;
		// basicReward and dropTime are read as parallel arrays. Entries of -1 are skipped and
		// itemIndex counts only the shown items, so [-1, 7, 9] fills positions 0 and 1 with no
		// gap.
		for (int l = 0; l < basicReward.Length; l++)
		{
			if (basicReward[l] != -1)
			{
				GameObject itemObj = UnityEngine.Object.Instantiate(this.m_ItemObj) as GameObject;
				itemObj.transform.parent = this.m_ItemObj.transform.parent;
				itemObj.transform.localScale = Vector3.one;
				itemObj.transform.localPosition = this.m_ItemObj.transform.localPosition + (float)itemIndex * this.m_ItemOffset;
				itemObj.SetActive(true);
				this.m_ItemObjs.Add(itemObj);
				itemIndex++;
				tbl_ConsignationReward reward = GameData.GetConsignationReward(basicReward[l]);
				UISprite itemIcon = itemObj.transform.Find("item_icon").GetComponent<UISprite>();
				NGuiHelper.ChangeIconByID(itemIcon, reward.LookID, string.Empty, false, false);
				UIEventListener.Get(itemIcon.gameObject).onPress = new UIEventListener.BoolDelegate(this.OnPress);
				UISprite itemFrame = itemObj.transform.Find("item_frame").GetComponent<UISprite>();
				NGuiHelper.ChangeSmallFrameByID(itemFrame, reward.LookID, -1);
				UILabel numLabel = itemObj.transform.Find("num").GetComponent<UILabel>();
				// The quantity is the drop count times RewardInfo[1]; for example, 3 drops of 5
				// shows X15.
				numLabel.text = "X" + dropTime[l] * reward.RewardInfo[1];
				this.m_ItemIds.Add(reward.LookID);
				this.m_ItemNums.Add(reward.RewardInfo[1] * dropTime[l]);
			}
		}
		// In state 2 the slots show the committed team: first Heros, then Friends for the
		// remaining slots.
		int ownHeroCount = 0;
		if (this.m_Consignation.State == 2)
		{
			ownHeroCount = this.m_Consignation.Heros.Length;
		}
		for (int m = 0; m < info.HeroNum; m++)
		{
			GameObject heroObj = UnityEngine.Object.Instantiate(this.m_HeroObj) as GameObject;
			heroObj.transform.parent = this.m_HeroObj.transform.parent;
			heroObj.transform.localScale = Vector3.one;
			// Three slots per row: slot 4 sits at column 4 % 3 = 1, row 4 / 3 = 1.
			heroObj.transform.localPosition = this.m_HeroObj.transform.localPosition + (float)(m % 3) * this.m_ColOffset + (float)(m / 3) * this.m_RowOffset;
			heroObj.SetActive(true);
			this.m_HeroObjs.Add(heroObj);
			UISprite heroIcon = heroObj.transform.Find("hero_icon").GetComponent<UISprite>();
			UISprite heroFrame = heroObj.transform.Find("hero_frame").GetComponent<UISprite>();
			GameObject plusObj = heroObj.transform.Find("plus_pic").gameObject;
			if (this.m_Consignation.State == 2)
			{
				plusObj.SetActive(false);
				heroIcon.gameObject.SetActive(true);
				if (m < ownHeroCount)
				{
					NGuiHelper.ChangeIconByID(heroIcon, this.m_Consignation.Heros[m].ID, string.Empty, false, false);
					NGuiHelper.ChangeHeroSmallFrameByRare(heroFrame, this.m_Consignation.Heros[m].Rare);
				}
				else
				{
					// Friends fill the slots after the player's own heroes. With 2 own heroes,
					// slot 3 reads Friends[1], so Heros.Length plus Friends.Length must reach
					// HeroNum.
					NGuiHelper.ChangeIconByID(heroIcon, this.m_Consignation.Friends[m - ownHeroCount].ID, string.Empty, false, false);
					NGuiHelper.ChangeHeroSmallFrameByRare(heroFrame, this.m_Consignation.Friends[m - ownHeroCount].Rare);
				}
			}
			else
			{
				plusObj.SetActive(true);
				// Skips the blink loop when the Background already has an ActionHandler, so a
				// second loop is not stacked on the same sprite.
				if (plusObj.transform.Find("Background").GetComponent<ActionHandler>() == null)
				{
					float fadeTime = 0.5f;
					float delayTime = 1f;
					// Each cycle waits 1 s, fades out over 0.5 s and fades back in over 0.5 s,
					// repeating every 2 s.
					ActionInterval interval = new ActionInterval(delayTime);
					ActionFadeOutNGUI fadeOut = new ActionFadeOutNGUI(fadeTime, 1f);
					ActionFadeInNGUI fadeIn = new ActionFadeInNGUI(fadeTime, 1f, 0f);
					iAction.AddAction(plusObj.transform.Find("Background").gameObject, new ActionForever(new ActionSequence(new ActionBase[]
					{
						interval,
						fadeOut,
						fadeIn
					})));
				}
				heroIcon.gameObject.SetActive(false);
				NGuiHelper.ChangeHeroSmallFrameByRare(heroFrame, 0);
				// Tapping an empty slot goes to BtnClick, which opens the hero picker.
				UIEventListener.Get(plusObj).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
			}
		}
		if (this.m_Consignation.State == 2)
		{
			// A committed team shows a full count; otherwise the count starts at 0 and AddHero and
			// RemoveHero update it.
			this.m_uiLabelHeroNum.text = string.Format(GameData.GetLocalText("UI_ConsignationInfo", "chooseHero"), info.HeroNum, info.HeroNum);
		}
		else
		{
			this.m_uiLabelHeroNum.text = string.Format(GameData.GetLocalText("UI_ConsignationInfo", "chooseHero"), 0, info.HeroNum);
		}
		// ExReward and Condition are read as parallel arrays. Rows are placed at index n rather
		// than at a running count, so a skipped -1 condition leaves an empty row position.
		if (this.m_Consignation.ExReward != null)
		{
			for (int n = 0; n < this.m_Consignation.ExReward.Length; n++)
			{
				if (this.m_Consignation.Condition[n] != -1)
				{
					tbl_ConsignationReward exReward = GameData.GetConsignationReward(this.m_Consignation.ExReward[n]);
					GameObject conditionObj = UnityEngine.Object.Instantiate(this.m_ConObj) as GameObject;
					conditionObj.transform.parent = this.m_ConObj.transform.parent;
					conditionObj.transform.localScale = Vector3.one;
					conditionObj.transform.localPosition = this.m_ConObj.transform.localPosition + (float)n * this.m_ConOffset;
					conditionObj.SetActive(true);
					UISprite rewardIcon = conditionObj.transform.Find("icon").GetComponent<UISprite>();
					UISprite rewardFrame = conditionObj.transform.Find("frame").GetComponent<UISprite>();
					UISprite rewardBackground = conditionObj.transform.Find("npc_bg").GetComponent<UISprite>();
					NGuiHelper.ChangeIconByID(rewardIcon, exReward.LookID, string.Empty, false, false);
					NGuiHelper.ChangeIconBackground(rewardBackground, exReward.LookID);
					UILabel rewardNumLabel = conditionObj.transform.Find("num").GetComponent<UILabel>();
					rewardNumLabel.pivot = UIWidget.Pivot.Right;
					// For these three look IDs the count label is hidden, and OnPress reports a
					// count of 1.
					if (exReward.LookID == 56300 || exReward.LookID == 56301 || exReward.LookID == 56302)
					{
						rewardNumLabel.gameObject.SetActive(false);
					}
					else
					{
						// The shown count is RewardInfo[1] times the info row's ExRewardNumber for
						// the same index n.
						rewardNumLabel.text = "x" + (exReward.RewardInfo[1] * GameData.GetConsignationInfo(this.m_Consignation.ID).ExRewardNumber[n]).ToString();
					}
					NGuiHelper.ChangeSmallFrameByID(rewardFrame, exReward.LookID, -1);
					// Rewards whose look ID falls in these two ranges get grey count text. The
					// same ranges are dimmed further below while their condition is unmet.
					if ((exReward.LookID > 52000 && exReward.LookID < 52600) || (exReward.LookID >= 51166 && exReward.LookID <= 51223))
					{
						rewardNumLabel.color = Color.grey;
					}
					this.m_ConObjs.Add(conditionObj);
					UIEventListener.Get(rewardIcon.gameObject).onPress = new UIEventListener.BoolDelegate(this.OnPress);
					tbl_ConsignationCondition condition = GameData.GetConsignationCondition(this.m_Consignation.Condition[n]);
					UILabel desLabel = conditionObj.transform.Find("des").GetComponent<UILabel>();
					// A single-piece description is used as is. Otherwise the pieces are joined
					// with piece 1 replaced by a computed value: the player level for type 4, or
					// ExRewardInfo[2] + ExRewardInfo[3] * (Lv - LimitLv[0]), e.g. 100 + 10 * (5 -
					// 3) = 120. This matches the threshold arouse checks for type 2.
					if (condition.Description.Length == 1)
					{
						desLabel.text = condition.Description[0];
					}
					else
					{
						string description = string.Empty;
						for (int part = 0; part < condition.Description.Length; part++)
						{
							if (part == 1)
							{
								if (condition.ExRewardInfo[0] == 4)
								{
									description += PlayerData.GetPlayerLv();
								}
								else
								{
									description += condition.ExRewardInfo[2] + condition.ExRewardInfo[3] * (this.m_Consignation.Lv - condition.LimitLv[0]);
								}
							}
							else
							{
								description += condition.Description[part];
							}
						}
						desLabel.text = description;
					}
					// Bit n of the stored Reward marks condition n as met, the same bit layout
					// arouse writes into m_Reward.
					bool isReached = (this.m_Consignation.Reward & 1 << n) != 0;
					GameObject shadeObj = conditionObj.transform.Find("shade").gameObject;
					if (((exReward.LookID > 52000 && exReward.LookID < 52600) || (exReward.LookID >= 51166 && exReward.LookID <= 51223)) && !isReached)
					{
						UISprite picSprite = conditionObj.transform.Find("frame/pic").GetComponent<UISprite>();
						rewardIcon.color = Color.grey;
						picSprite.color = Color.grey;
						// The Vector4 converts to a Color; alpha 0 makes the shade invisible for
						// these dimmed entries even while it stays active.
						shadeObj.GetComponent<UISprite>().color = new Vector4(255f, 255f, 255f, 0f);
						conditionObj.transform.Find("frame/pic").GetComponent<UISprite>().SetDimensions(30, 30);
					}
					else
					{
						rewardIcon.color = Color.white;
						shadeObj.GetComponent<UISprite>().color = new Vector4(255f, 255f, 255f, 255f);
					}
					// A met condition hides the shade and uses the lighter text color; an unmet
					// one shows the shade with muted text. arouse switches between these same two
					// looks.
					if (isReached)
					{
						shadeObj.SetActive(false);
						desLabel.color = new Color(0.8392157f, 0.7019608f, 0.43529412f);
					}
					else
					{
						shadeObj.SetActive(true);
						desLabel.color = new Color(0.50980395f, 0.4862745f, 0.44313726f);
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds the effects once; later calls return early. There is one effect per condition row,
	/// named by its row index, and arouse indexes m_EffectObjs by that same row order.
	/// </summary>
	private void CreateEffects()
	{
		if (this.m_EffectObjs.Count > 0)
		{
			return;
		}
		List<UICommon.UI3DData> effectDatas = new List<UICommon.UI3DData>();
		for (int i = 0; i < this.m_ConObjs.Count; i++)
		{
			UICommon.UI3DData data = new UICommon.UI3DData();
			data.ModelPath = "Prefabs/Effects/UI/effect_uiduanzao";
			data.Pos = this.m_ConObjs[i].transform.Find("icon").position;
			data.IsLoop = false;
			data.Z = 37.23543f;
			data.Rot = new Vector3(0f, 0f, 0f);
			data.ActionName = new List<string>();
			data.name = string.Empty + i;
			data.IsHide = true;
			effectDatas.Add(data);
		}
		// When loading finishes, finds each effect by its index name among the loaded object's
		// siblings and hides it until arouse plays it.
		UICommon.CreateUI3DExpEffect(effectDatas, this, null, delegate(GameObject obj)
		{
			for (int j = 0; j < this.m_ConObjs.Count; j++)
			{
				this.m_EffectObjs.Add(obj.transform.parent.Find(string.Empty + j).gameObject);
				this.m_EffectObjs[j].SetActive(false);
			}
		});
	}

	/// <summary>
	/// Finds which slot owns the tapped plus and plays the same opening slide as the accept button,
	/// with the info panel stopping at x -565. While a slide is running it ignores the tap only if
	/// the picker is not yet open.
	/// </summary>
	private void BtnClick(GameObject obj)
	{
		for (int i = 0; i < this.m_HeroObjs.Count; i++)
		{
			if (this.m_HeroObjs[i].transform.Find("plus_pic").gameObject == obj)
			{
				if (this.m_IsMoved)
				{
					if (this.m_uiLabelAccept.text.Equals(GameData.GetLocalText("UI_ConsignationInfo", "acceptEntrust")))
					{
						return;
					}
				}
				this.m_IsMoved = true;
				GameObject heroListInfo = base.transform.parent.Find("UI_EntrustHeroList/info").gameObject;
				iAction.AddAction(heroListInfo, new ActionSequence(new ActionBase[]
				{
					new ActionMoveTo(this.m_MoveTime, new Vector3(173f, -12f, 0f)),
					new ActionCallback(delegate()
					{
						this.m_IsMoved = false;
					})
				}));
				iAction.AddAction(base.transform.Find("info").gameObject, new ActionSequence(new ActionBase[]
				{
					new ActionMoveTo(this.m_MoveTime, new Vector3(-565f, -22f, 0f)),
					new ActionCallback(delegate()
					{
						this.m_uiLabelAccept.text = GameData.GetLocalText("UI_ConsignationInfo", "cancelEntrust");
						this.CreateEffects();
					})
				}));
				iAction.AddAction(base.transform.Find("info/btn").gameObject, new ActionSequence(new ActionBase[]
				{
					new ActionMoveTo(this.m_MoveTime, new Vector3(150f, -220f, 0f)),
					new ActionCallback(delegate()
					{
					})
				}));
			}
		}
	}

	/// <summary>
	/// Pressing a reward item or condition icon shows its tip; any release hides the tip. The index
	/// of the matched object is used to look up its id and count.
	/// </summary>
	private void OnPress(GameObject go, bool state)
	{
		for (int i = 0; i < this.m_ItemObjs.Count; i++)
		{
			GameObject itemIcon = this.m_ItemObjs[i].transform.Find("item_icon").gameObject;
			if (go == itemIcon && state)
			{
				UI_PicTips.ShowSimpleTips(go, this.m_ItemIds[i], this.m_ItemNums[i], PicTipsBgType.HorizontalBottomLeft, new Vector3(-35f, 9f, 0f));
				break;
			}
		}
		for (int j = 0; j < this.m_ConObjs.Count; j++)
		{
			GameObject conditionIcon = this.m_ConObjs[j].transform.Find("icon").gameObject;
			if (go == conditionIcon && state)
			{
				tbl_ConsignationReward reward = GameData.GetConsignationReward(this.m_Consignation.ExReward[j]);
				int count;
				if (reward.LookID == 56300 || reward.LookID == 56301 || reward.LookID == 56302)
				{
					count = 1;
				}
				else
				{
					// Uses j to index both the entry's ExReward and the info row's ExRewardNumber.
					count = reward.RewardInfo[1] * GameData.GetConsignationInfo(this.m_Consignation.ID).ExRewardNumber[j];
				}
				UI_PicTips.ShowSimpleTips(go, reward.LookID, count, PicTipsBgType.HorizontalBottomLeft, new Vector3(-35f, 9f, 0f));
				break;
			}
		}
		if (!state)
		{
			UI_PicTips.OffTips();
		}
	}

	/// <summary>
	/// The new hero is inserted at the front, so it always takes slot 0 and the existing heroes
	/// shift right. initAddData animates the icon from trans into that slot.
	/// </summary>
	public void AddHero(PELVATIA_ConsignationHeroInfo hero, Transform trans)
	{
		this.m_Heros.Insert(0, hero);
		this.arouse();
		this.initAddData(trans);
	}

	/// <summary>
	/// Removes the first hero matching both player id and hero id. arouse runs even when nothing
	/// matched.
	/// </summary>
	public void RemoveHero(int pId, int Id)
	{
		for (int i = 0; i < this.m_Heros.Count; i++)
		{
			if (this.m_Heros[i].PlayerId == pId && this.m_Heros[i].ID == Id)
			{
				this.m_Heros.RemoveAt(i);
				this.initDeleteData(i);
				break;
			}
		}
		this.arouse();
	}

	/// <summary>
	/// Rebuilds m_Reward from zero, setting bit i when any chosen hero meets condition i.
	/// ExRewardInfo[0] picks the test: 0 class, 1 any of four State entries, 2 a battle stat, 3
	/// star, 4 level at least the player's, 5 any hero whose PlayerId is not 0, 6 rarity, 7 an own
	/// hero with that ID, 8 any hero with that ID. Other types leave the bit clear.
	/// </summary>
	private void arouse()
	{
		int target = 0;
		this.m_Reward = 0;
		for (int i = 0; i < this.m_Consignation.Condition.Length; i++)
		{
			if (this.m_Consignation.Condition[i] != -1)
			{
				tbl_ConsignationCondition condition = GameData.GetConsignationCondition(this.m_Consignation.Condition[i]);
				switch (condition.ExRewardInfo[0])
				{
				case 0:
					for (int j = 0; j < this.m_Heros.Count; j++)
					{
						if (HeroWrapper.FindHeroInfo(this.m_Heros[j].ID).Class == condition.ExRewardInfo[1])
						{
							// i & 31 keeps the shift inside a 32-bit int.
							this.m_Reward |= 1 << (i & 31);
							break;
						}
					}
					break;
				case 1:
					for (int k = 0; k < this.m_Heros.Count; k++)
					{
						// The inner break only leaves the State scan; the outer loop keeps going,
						// which is harmless because OR-ing the same bit again changes nothing.
						for (int l = 0; l < 4; l++)
						{
							if (HeroWrapper.FindHeroInfo(this.m_Heros[k].ID).State[l] == condition.ExRewardInfo[1])
							{
								this.m_Reward |= 1 << (i & 31);
								break;
							}
						}
					}
					break;
				case 2:
					// Threshold example: ExRewardInfo[2] 100, ExRewardInfo[3] 10, Lv 5, LimitLv[0]
					// 3 gives 100 + 2 * 10 = 120.
					target = condition.ExRewardInfo[2] + ((this.m_Consignation.Lv - condition.LimitLv[0]) * condition.ExRewardInfo[3]);
					for (int m = 0; m < this.m_Heros.Count; m++)
					{
						if (this.m_Heros[m].PlayerId == 0)
						{
							// Only own heroes (PlayerId 0) have their full battle data computed
							// and checked against the stat chosen by ExRewardInfo[1].
							BattleObject battleHero = HeroWrapper.GetBattleHeroData(HeroWrapper.GetHeroLineupInfo(this.m_Heros[m].ID, false), PlayerData.Pets.ToArray(), UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic);
							if (battleHero.GetValue((ObjectFields)condition.ExRewardInfo[1]) >= (float)target)
							{
								this.m_Reward |= 1 << (i & 31);
								break;
							}
						}
					}
					break;
				case 3:
					for (int n = 0; n < this.m_Heros.Count; n++)
					{
						if (this.m_Heros[n].Star >= condition.ExRewardInfo[1])
						{
							this.m_Reward |= 1 << (i & 31);
							break;
						}
					}
					break;
				case 4:
					target = PlayerData.GetPlayerLv();
					for (int p = 0; p < this.m_Heros.Count; p++)
					{
						if (this.m_Heros[p].Level >= target)
						{
							this.m_Reward |= 1 << (i & 31);
							break;
						}
					}
					break;
				case 5:
					for (int q = 0; q < this.m_Heros.Count; q++)
					{
						if (this.m_Heros[q].PlayerId != 0)
						{
							this.m_Reward |= 1 << (i & 31);
						}
					}
					break;
				case 6:
					target = condition.ExRewardInfo[1];
					for (int r = 0; r < this.m_Heros.Count; r++)
					{
						if (this.m_Heros[r].Rare >= target)
						{
							this.m_Reward |= 1 << (i & 31);
						}
					}
					break;
				case 7:
					target = condition.ExRewardInfo[1];
					for (int s = 0; s < this.m_Heros.Count; s++)
					{
						if (this.m_Heros[s].ID == target && this.m_Heros[s].PlayerId == 0)
						{
							this.m_Reward |= 1 << (i & 31);
						}
					}
					break;
				case 8:
					target = condition.ExRewardInfo[1];
					for (int t = 0; t < this.m_Heros.Count; t++)
					{
						if (this.m_Heros[t].ID == target)
						{
							this.m_Reward |= 1 << (i & 31);
						}
					}
					break;
				}
			}
		}
		// Maps each shown row to its condition index by skipping -1 entries. For Condition [5, -1,
		// 8], rows 0 and 1 map to indexes 0 and 2.
		int conditionIndex = -1;
		for (int conIndex = 0; conIndex < this.m_ConObjs.Count; conIndex++)
		{
			conditionIndex++;
			while (this.m_Consignation.Condition[conditionIndex] == -1)
			{
				conditionIndex++;
			}
			bool isReached = (this.m_Reward & 1 << (conditionIndex & 31)) != 0;
			GameObject shadeObj = this.m_ConObjs[conIndex].transform.Find("shade").gameObject;
			UILabel desLabel = this.m_ConObjs[conIndex].transform.Find("des").GetComponent<UILabel>();
			if (isReached)
			{
				// Acts only on a state change: a row becoming met hides its shade and replays its
				// effect by turning it off and back on. This needs CreateEffects to have filled
				// m_EffectObjs.
				if (shadeObj.activeInHierarchy)
				{
					shadeObj.SetActive(false);
					desLabel.color = new Color(0.8392157f, 0.7019608f, 0.43529412f);
					this.m_EffectObjs[conIndex].SetActive(false);
					this.m_EffectObjs[conIndex].SetActive(true);
					if (this.m_ConObjs[conIndex].transform.Find("frame/pic") != null)
					{
						this.m_ConObjs[conIndex].transform.Find("frame/pic").GetComponent<UISprite>().color = Color.white;
					}
					this.m_ConObjs[conIndex].transform.Find("icon").GetComponent<UISprite>().color = Color.white;
				}
			}
			else if (!shadeObj.activeInHierarchy)
			{
				if (this.m_ConObjs[conIndex].transform.Find("frame/pic") != null)
				{
					this.m_ConObjs[conIndex].transform.Find("frame/pic").GetComponent<UISprite>().color = Color.grey;
				}
				this.m_ConObjs[conIndex].transform.Find("icon").GetComponent<UISprite>().color = Color.grey;
				shadeObj.SetActive(true);
				desLabel.color = new Color(0.50980395f, 0.4862745f, 0.44313726f);
				this.m_EffectObjs[conIndex].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Spawns a temporary copy of slot 0 at the tapped world position and moves it to slot 0 over
	/// 0.2 s, then redraws every slot from m_Heros. DestroyObj removes the copy at 0.3 s, after the
	/// move ends.
	/// </summary>
	private void initAddData(Transform trans)
	{
		tbl_ConsignationInfo info = GameData.GetConsignationInfo(this.m_Consignation.ID);
		UISprite uiSprHeroIcon = null;
		UISprite uiSprHeroFrame = null;
		GameObject plusObj = null;
		GameObject movingHero = UnityEngine.Object.Instantiate(this.m_HeroObjs[0]) as GameObject;
		movingHero.transform.parent = this.m_HeroObjs[0].transform.parent;
		movingHero.transform.localScale = Vector3.one;
		movingHero.transform.position = trans.position;
		uiSprHeroIcon = movingHero.transform.Find("hero_icon").GetComponent<UISprite>();
		uiSprHeroFrame = movingHero.transform.Find("hero_frame").GetComponent<UISprite>();
		plusObj = movingHero.transform.Find("plus_pic").gameObject;
		// Depth -1 puts the plus background behind the hero icon; empty slots below get depth 50
		// to bring it to the front.
		plusObj.transform.Find("Background").GetComponent<UISprite>().depth = -1;
		uiSprHeroIcon.gameObject.SetActive(true);
		NGuiHelper.ChangeIconByID(uiSprHeroIcon, this.m_Heros[0].ID, string.Empty, false, false);
		NGuiHelper.ChangeHeroSmallFrameByRare(uiSprHeroFrame, this.m_Heros[0].Rare);
		// The header shows the new count right away, before the move finishes.
		this.m_uiLabelHeroNum.text = string.Format(GameData.GetLocalText("UI_ConsignationInfo", "chooseHero"), this.m_Heros.Count, info.HeroNum);
		iAction.AddAction(movingHero, new ActionSequence(new ActionBase[]
		{
			new ActionMoveTo(0.2f, this.m_HeroObjs[0].transform.localPosition),
			new ActionCallback(delegate()
			{
				for (int i = 0; i < info.HeroNum; i++)
				{
					GameObject heroObj = this.m_HeroObjs[i];
					uiSprHeroIcon = heroObj.transform.Find("hero_icon").GetComponent<UISprite>();
					uiSprHeroFrame = heroObj.transform.Find("hero_frame").GetComponent<UISprite>();
					plusObj = heroObj.transform.Find("plus_pic").gameObject;
					if (i < this.m_Heros.Count)
					{
						plusObj.transform.Find("Background").GetComponent<UISprite>().depth = -1;
						uiSprHeroIcon.gameObject.SetActive(true);
						NGuiHelper.ChangeIconByID(uiSprHeroIcon, this.m_Heros[i].ID, string.Empty, false, false);
						NGuiHelper.ChangeHeroSmallFrameByRare(uiSprHeroFrame, this.m_Heros[i].Rare);
					}
					else
					{
						plusObj.transform.Find("Background").GetComponent<UISprite>().depth = 50;
						uiSprHeroIcon.gameObject.SetActive(false);
						NGuiHelper.ChangeHeroSmallFrameByRare(uiSprHeroFrame, 0);
					}
				}
			})
		}));
		base.StartCoroutine(this.DestroyObj(movingHero));
	}

	/// <summary>
	/// A copy of the removed slot rises 100 units and fades out over 0.2 s. InitHeroIcon redraws
	/// the shifted slots at 0.1 s, and the copy is destroyed at 0.3 s.
	/// </summary>
	private void initDeleteData(int index)
	{
		GameObject fadingHero = UnityEngine.Object.Instantiate(this.m_HeroObjs[index]) as GameObject;
		fadingHero.transform.parent = this.m_HeroObjs[index].transform.parent;
		fadingHero.transform.localScale = Vector3.one;
		fadingHero.transform.localPosition = this.m_HeroObjs[index].transform.localPosition;
		iAction.AddAction(fadingHero, new ActionMoveBy(0.2f, new Vector3(0f, 100f, 0f)));
		// Only direct children that carry a UIWidget get a fade action.
		for (int i = 0; i < fadingHero.transform.childCount; i++)
		{
			Transform child = fadingHero.transform.GetChild(i);
			UIWidget widget = child.GetComponent<UIWidget>();
			if (widget != null)
			{
				ActionFadeOutNGUI fadeOut = new ActionFadeOutNGUI(0.2f, 1f);
				iAction.AddAction(child.gameObject, fadeOut);
			}
		}
		base.StartCoroutine(this.InitHeroIcon());
		base.StartCoroutine(this.DestroyObj(fadingHero));
	}

	/// <summary>
	/// The 0.3 s wait outlasts the 0.2 s move and fade animations, so the copy is removed only
	/// after they finish.
	/// </summary>
	private IEnumerator DestroyObj(GameObject obj)
	{
		yield return new WaitForSeconds(0.3f);
		UnityEngine.Object.Destroy(obj);
		yield break;
	}

	/// <summary>
	/// Same slot refresh as the callback in initAddData: slots below m_Heros.Count show a hero, the
	/// rest show the plus.
	/// </summary>
	private IEnumerator InitHeroIcon()
	{
		yield return new WaitForSeconds(0.1f);
		tbl_ConsignationInfo info = GameData.GetConsignationInfo(this.m_Consignation.ID);
		UISprite uiSprHeroIcon = null;
		UISprite uiSprHeroFrame = null;
		GameObject plusObj = null;
		this.m_uiLabelHeroNum.text = string.Format(GameData.GetLocalText("UI_ConsignationInfo", "chooseHero"), this.m_Heros.Count, info.HeroNum);
		for (int i = 0; i < info.HeroNum; i++)
		{
			GameObject heroObj = this.m_HeroObjs[i];
			uiSprHeroIcon = heroObj.transform.Find("hero_icon").GetComponent<UISprite>();
			uiSprHeroFrame = heroObj.transform.Find("hero_frame").GetComponent<UISprite>();
			plusObj = heroObj.transform.Find("plus_pic").gameObject;
			if (i < this.m_Heros.Count)
			{
				plusObj.transform.Find("Background").GetComponent<UISprite>().depth = -1;
				uiSprHeroIcon.gameObject.SetActive(true);
				NGuiHelper.ChangeIconByID(uiSprHeroIcon, this.m_Heros[i].ID, string.Empty, false, false);
				NGuiHelper.ChangeHeroSmallFrameByRare(uiSprHeroFrame, this.m_Heros[i].Rare);
			}
			else
			{
				plusObj.transform.Find("Background").GetComponent<UISprite>().depth = 50;
				uiSprHeroIcon.gameObject.SetActive(false);
				NGuiHelper.ChangeHeroSmallFrameByRare(uiSprHeroFrame, 0);
			}
		}
		yield break;
	}

	/// <summary>
	/// Resource path shared by loading and by the release call in OnDestroy.
	/// </summary>
	public static List<string> GetResName()
	{
		return new List<string>
		{
			"Entrust/UI_ConsignationInfo"
		};
	}

	/// <summary>
	/// Closing this panel also unregisters it, releases its asset and destroys the hero list panel.
	/// </summary>
	private void OnDestroy()
	{
		UIManager.RemoveDict<UI_ConsignationInfo>();
		UICommon.ReleaseAssetFromDict(UI_ConsignationInfo.GetResName());
		UIManager.DestroyEntrustHeroList();
	}

	private GameObject m_BtnBack;

	private UILabel m_uiLabelTitle;

	private UILabel m_uiLabelHeroNum;

	private UISprite m_uiSprNpcIcon;

	private UISprite m_uiSprNpcFrame;

	private UILabel m_uiLabelNpcDes;

	private UILabel m_uiLabelLimitTime;

	private UILabel m_uiLabelNeedTime;

	private UILabel m_uiLabelNeedNum;

	private UISprite m_uiSprBar;

	private UILabel m_uiLabelProcess;

	private GameObject m_ItemObj;

	private Vector3 m_ItemOffset;

	/// <summary>
	/// Reward item clones, in display order; m_ItemIds and m_ItemNums hold their look id and count
	/// at the same index.
	/// </summary>
	private List<GameObject> m_ItemObjs = new List<GameObject>();

	private List<int> m_ItemIds = new List<int>();

	private List<int> m_ItemNums = new List<int>();

	private GameObject m_HeroObj;

	private Vector3 m_RowOffset;

	private Vector3 m_ColOffset;

	private List<GameObject> m_HeroObjs = new List<GameObject>();

	private GameObject m_ConObj;

	private Vector3 m_ConOffset;

	/// <summary>
	/// Condition row clones in shown order, which can skip condition indexes; arouse maps them
	/// back.
	/// </summary>
	private List<GameObject> m_ConObjs = new List<GameObject>();

	private GameObject m_BtnAccept;

	private UILabel m_uiLabelAccept;

	private PELVATIA_Consignation m_Consignation;

	/// <summary>
	/// True while a slide is running; the hero list move callback clears it.
	/// </summary>
	private bool m_IsMoved;

	private float m_MoveTime = 0.2f;

	/// <summary>
	/// Chosen heroes in slot order, newest first; AddHero, RemoveHero and arouse read and edit this
	/// list.
	/// </summary>
	public List<PELVATIA_ConsignationHeroInfo> m_Heros = new List<PELVATIA_ConsignationHeroInfo>();

	/// <summary>
	/// One effect per condition row, filled asynchronously by CreateEffects and indexed like
	/// m_ConObjs.
	/// </summary>
	private List<GameObject> m_EffectObjs = new List<GameObject>();

	/// <summary>
	/// Bitmask of met conditions; bit i matches Condition[i].
	/// </summary>
	public int m_Reward;
}
