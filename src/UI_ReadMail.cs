/*
 * Shows one mail in an NGUI panel, either as a normal mail (table type 0 or 1, with or without
 * attachments) or as a plunder battle report (table type 2). Awake caches child widgets by fixed
 * hierarchy paths and routes every button to BtnClick. initData or initPlunderData stores an
 * optional callback and calls initUI, which builds the shared static m_MailInfo from the server
 * mail and its table row, sends an open-mail request and then runs init to fill the view. Button
 * handlers send HTTP commands to delete the mail, claim attachments or kill rewards, or load the
 * siege battle replay. Claims run GetHeroOrPet so hero and pet reveal animations play one after
 * another before the follow-up UI step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_ReadMail : MonoBehaviour {
		private GameObject m_BtnBack;

		private GameObject m_NormalObj;
		private UILabel m_uiLabelTitle;
		private UILabel m_uiLabelSender;

		private GameObject m_CommonObj;
		private UILabel m_uiLabelContent1;
		private GameObject m_BtnOK;

		private GameObject m_AttachmentObj;
		private UILabel m_uiLabelContent2;
		private GameObject m_BtnGet;
		private GameObject m_ItemObj;
		/// <summary>
		/// Horizontal step between attachment slots, measured in Awake as pos1.x minus the
		/// template's x; slot i is placed at template + i * offset.
		/// </summary>
		private Vector3 m_ItemOffset;
		/// <summary>
		/// Static, so every instance shares it and the most recent initUI call overwrites it; HTTP
		/// callbacks read it when they run, not when the request was sent.
		/// </summary>
		public static MailInfo m_MailInfo;
		/// <summary>
		/// Refilled in init from the mail's Content JSON for plunder reports; supplies Result,
		/// Exploit, Coin, Jade and Deads.
		/// </summary>
		private PELVATIA_MailInfo m_ParamInfo_Content = new PELVATIA_MailInfo();

		private GameObject m_PlunderObj;
		private UILabel m_uiLabelPlunderTitle;
		private UILabel m_uiLabelResult;
		private UILabel m_uiLabelExploit;
		private UILabel m_uiLabelGold;
		private UILabel m_uiLabelJade;
		private GameObject m_LabelPlaybacked;
		private GameObject m_LabelGot;
		private GameObject m_BtnPlayback;
		private GameObject m_BtnGetReward;
		private UILabel m_uiLabelDate;
		private UIScrollView m_uiScrv;
		private GameObject m_HeroObj;
		/// <summary>
		/// Row and column steps for the dead-hero grid, measured from the pos2 and pos1 markers
		/// against the hero template.
		/// </summary>
		private Vector3 m_RowOffset;
		private Vector3 m_ColOffset;
		//判断胜利还是失败
		private GameObject m_SprSuccessBg;
		private GameObject m_SprFailBg;

		private List<GameObject> m_HeroObjs;
		private List<NTM_LineUp> m_DeadHeros;
		/// <summary>
		/// Clones for normal-mail attachments; m_ItemObjs2 holds clones for plunder kill-reward
		/// items, and OnPress searches both lists.
		/// </summary>
		private List<GameObject> m_ItemObjs;
		private List<GameObject> m_ItemObjs2;
		/// <summary>
		/// Set to true at the end of the first init; until then the callback may still fire and
		/// playback hides the panel before OpenMail.
		/// </summary>
		private bool m_HaveGOPlunderMail;
		private System.Action m_Callback;
		private static HttpCallback clc;
		/// <summary>
		/// Static battle parameters handed to CampaignMain before the siege scene loads.
		/// </summary>
		public static PELVATIA_MailPlunderParamInfo m_ParamInfo = new PELVATIA_MailPlunderParamInfo();

		/// <summary>
		/// Every child is found by a fixed path; Transform.Find returns null for a missing child,
		/// so renaming a child in the prefab makes Awake throw on the following member access.
		/// </summary>
		void Awake(){
				UICommon.ScreenAutoFit(this.gameObject, true);
				// Claims the escape-key lock with this object's name; OnDestroy sets it back to an
				// empty string.
				UIManager.s_EscapeHolderClassLock = this.name;
				m_BtnBack = this.transform.Find("back").gameObject;
				UIEventListener.Get(m_BtnBack).onClick = BtnClick;
				m_NormalObj = this.transform.Find("readmail").gameObject;
				m_uiLabelTitle = this.transform.Find("readmail/title").GetComponent<UILabel>();
				m_uiLabelSender = this.transform.Find("readmail/sender").GetComponent<UILabel>();
				SetUILabel(m_uiLabelTitle);
				m_uiLabelTitle.trueTypeFont = ResourceMgr.GetRes<Font>("Fonts/FZHTJW");
				SetUILabel(m_uiLabelSender);
				m_CommonObj = this.transform.Find("readmail/withoutattachment").gameObject;
				UIScrollView scrView = this.transform.Find("readmail/withoutattachment/content/ScrollView").GetComponent<UIScrollView>();
				scrView.movement = UIScrollView.Movement.Vertical;
				m_uiLabelContent1 = this.transform.Find("readmail/withoutattachment/content/ScrollView/content_lbl").GetComponent<UILabel>();
				m_BtnOK = this.transform.Find("readmail/withoutattachment/ok/ok_btn").gameObject;
				UIEventListener.Get(m_BtnOK).onClick = BtnClick;
				UILabel btnLabel = this.transform.Find("readmail/withoutattachment/ok/ok_lbl").GetComponent<UILabel>();
				NGuiHelper.SetLabelFont(btnLabel, 2, Color.black, "FZHTJW");
				SetUILabel2(m_uiLabelContent1);
        m_AttachmentObj = this.transform.Find("readmail/withattachment").gameObject;
				UIScrollView scrView1 = this.transform.Find("readmail/withattachment/content/ScrollView").GetComponent<UIScrollView>();
				scrView1.movement = UIScrollView.Movement.Vertical;
        m_uiLabelContent2 = this.transform.Find("readmail/withattachment/content/ScrollView/content_lbl").GetComponent<UILabel>();
        m_BtnGet = this.transform.Find("readmail/withattachment/get/get_btn").gameObject;
				UIEventListener.Get(m_BtnGet).onClick = BtnClick;
				UILabel btnLabel2 = this.transform.Find("readmail/withattachment/get/get_lbl").GetComponent<UILabel>();
				NGuiHelper.SetLabelFont(btnLabel2, 2, Color.black, "FZHTJW");
				SetUILabel2(m_uiLabelContent2);
        m_ItemObj = this.transform.Find("attachment/item").gameObject;
				// Example: with pos1 at x = 100 and the template at x = 0 the offset is (100, 0,
				// 0), so the item with index 2 lands at x = 200.
				m_ItemOffset = new Vector3(this.transform.Find("attachment/pos1").localPosition.x -m_ItemObj.transform.localPosition.x, 0f, 0f);
        // The template stays hidden; only clones made by CreateItem are shown.
        m_ItemObj.SetActive(false);
				
				m_PlunderObj = this.transform.Find("plunder").gameObject;
				m_uiLabelPlunderTitle = this.transform.Find("plunder/title").GetComponent<UILabel>();
				m_uiLabelPlunderTitle.alignment = NGUIText.Alignment.Left;
				m_uiLabelPlunderTitle.pivot = UIWidget.Pivot.Left;
				m_uiLabelPlunderTitle.overflowMethod = UILabel.Overflow.ResizeFreely;
				m_uiLabelPlunderTitle.trueTypeFont = ResourceMgr.GetRes<Font>("Fonts/FZHTJW");
        m_uiLabelResult = this.transform.Find("plunder/fail").GetComponent<UILabel>();
				NGuiHelper.SetLabelFont(m_uiLabelResult, 2, Color.black, "FZHTJW");
        m_uiLabelExploit = this.transform.Find("plunder/exploit_lbl").GetComponent<UILabel>();
        m_uiLabelGold = this.transform.Find("plunder/gold_lbl").GetComponent<UILabel>();
        m_uiLabelJade = this.transform.Find("plunder/jade_lbl").GetComponent<UILabel>();
        SetUILabel3(m_uiLabelExploit);
        SetUILabel3(m_uiLabelGold);
        SetUILabel3(m_uiLabelJade);
				m_LabelPlaybacked = this.transform.Find("plunder/playbacked").gameObject;
				// Hidden by default; init shows it only for plunder rewards already claimed
				// (bOpened == 2).
				this.transform.Find("plunder/yilingqu_kuang").gameObject.SetActive(false);
				m_LabelGot = this.transform.Find("plunder/got").gameObject;
				m_LabelGot.GetComponent<UILabel>().trueTypeFont = ResourceMgr.GetRes<Font>("Fonts/FZHTJW");
				m_BtnPlayback = this.transform.Find("plunder/playback/playback_btn").gameObject;
				UIEventListener.Get(m_BtnPlayback).onClick = BtnClick;
				UILabel btnLabel3 = this.transform.Find("plunder/playback/playback_lbl").GetComponent<UILabel>();
				NGuiHelper.SetLabelFont(btnLabel3, 2, Color.black, "FZHTJW");
				m_BtnGetReward = this.transform.Find("plunder/get/get_btn").gameObject;
				UIEventListener.Get(m_BtnGetReward).onClick = BtnClick;
				UILabel btnLabel4 = this.transform.Find("plunder/get/get_lbl").GetComponent<UILabel>();
				NGuiHelper.SetLabelFont(btnLabel4, 2, Color.black, "FZHTJW");
				m_uiLabelDate = this.transform.Find("plunder/date").GetComponent<UILabel>();
				m_uiScrv = this.transform.Find("plunder/heros/ScrollView").GetComponent<UIScrollView>();
				m_uiScrv.movement = UIScrollView.Movement.Vertical;
				m_HeroObj = this.transform.Find("plunder/heros/ScrollView/hero").gameObject;
				m_ColOffset = new Vector3(this.transform.Find("plunder/heros/ScrollView/pos1").localPosition.x -m_HeroObj.transform.localPosition.x, 0f, 0f);
				m_RowOffset = new Vector3(0f, this.transform.Find("plunder/heros/ScrollView/pos2").localPosition.y -m_HeroObj.transform.localPosition.y, 0f);
				// The hero template stays hidden; init clones one copy per dead hero.
				m_HeroObj.SetActive(false);
				// 胜利还是失败
				m_SprSuccessBg = this.transform.Find("plunder/success_bg_FBarH").gameObject;
				m_SprFailBg = this.transform.Find("plunder/fail_bg_FBarH").gameObject;

				// The lists are created here, so init and CreateItem must not run before Awake.
				m_HeroObjs = new List<GameObject>();
				m_ItemObjs = new List<GameObject>();
				m_ItemObjs2 = new List<GameObject>();
				m_DeadHeros = new List<NTM_LineUp>();
		}

		/// <summary>
		/// Centered, auto-resizing style used for the title, the sender and the item count labels.
		/// </summary>
		void SetUILabel(UILabel uiLabel){
				uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
				uiLabel.pivot = UIWidget.Pivot.Center;
				uiLabel.alignment = NGUIText.Alignment.Center;
		}

		/// <summary>
		/// Clamps text into a fixed top-left box, used for the mail bodies inside the vertical
		/// scroll views.
		/// </summary>
		void SetUILabel2(UILabel uiLabel){
				uiLabel.overflowMethod = UILabel.Overflow.ClampContent;
				uiLabel.pivot = UIWidget.Pivot.TopLeft;
				uiLabel.alignment = NGUIText.Alignment.Left;
		}

		/// <summary>
		/// Left-pivoted, auto-resizing style, so the plunder exploit, gold and jade numbers grow to
		/// the right.
		/// </summary>
		void SetUILabel3(UILabel uiLabel)
		{
			uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
			uiLabel.pivot = UIWidget.Pivot.Left;
			uiLabel.alignment = NGUIText.Alignment.Left;
		}

		// Use this for initialization
		void Start () {
				// Depth is set on the panel and on each scroll view so the clipped content draws
				// at the right layer.
				UIManager.SetDepth(this.gameObject);
				UIManager.SetDepth(m_uiScrv.gameObject);
				UIManager.SetDepth(this.transform.Find("readmail/withattachment/content/ScrollView").gameObject);
				UIManager.SetDepth(this.transform.Find("readmail/withoutattachment/content/ScrollView").gameObject);
		}

		private void returnBack()
		{
				UIManager.DestroyReadMail();
		}

		// Update is called once per frame
		void Update () {
				// The escape handler is registered again on every frame; pressing escape closes
				// the panel the same way as the back button.
				UIManager.SetEscapeCallback<UI_ReadMail>(()=>{
						returnBack();
				});
		}
		
		//打开邮件
		private void OpenMail(){
				HttpCmd cmd = HttpCmd.CmdSetMailReport(m_MailInfo.PELVATIA_Info.Id);
				UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson)=>{
						Debug.Log("OpenMail: " + strJson);
						if(ret == HttpResult.Success)
						{
								PELVATIA_OpenMailInfo result = GameJson.ToObject<PELVATIA_OpenMailInfo>(strJson);
								if(result.rt == (int)HttpResult.Success)
								{
										if(m_MailInfo.PELVATIA_Info.bOpened == 0)
										{
												m_MailInfo.PELVATIA_Info.bOpened	= 1;
												PlayerData.NewMailState--;
										}
										if(m_MailInfo.tbl_Info.Type == 0 || m_MailInfo.tbl_Info.Type == 1)
										{//记录打开的抢夺战斗参数
												PlayerData.SetPlunderParamInfo(m_MailInfo.PELVATIA_Info.Id, result.Param);
										}
										// Shown again because the playback path may have hidden it
										// before calling this method.
										this.gameObject.SetActive(true);
										UIManager.AddLastUI<UI_ReadMail>();
										// The parameters are read back from PlayerData, not from
										// result.Param. On this path they were stored there just
										// above for type 0 and type 1 mails.
										m_ParamInfo = GameJson.ToObject<PELVATIA_MailPlunderParamInfo>(PlayerData.GetPlunderParamInfo(m_MailInfo.PELVATIA_Info.Id));
										CampaignMain.Instance.SetInitialInfo(m_ParamInfo);
										StageWrapper.LoadBattleScene("LV_Battle_siege",true);
										UIManager.DestroyReadMail();
								}
								else
								{
										Debug.Log(result.err);
								}
						}
				}));
		}

		/// <summary>
		/// Modal entry point: puts a gray shade behind the panel at 0.7 and keeps the callback for
		/// init to fire once.
		/// </summary>
		public void initData(PELVATIA_MailInfo mailInfo,System.Action callBack = null)
		{
				UIManager.GrayShade(-1,this.gameObject,0.7f);
				m_Callback = callBack;
				initUI(mailInfo);
		}

		/// <summary>
		/// Entry point when opened from the plunder screen: moves the panel to pos, makes the
		/// mailbox return to the plunder UI, hides the back button and adds no shade.
		/// </summary>
		public void initPlunderData(PELVATIA_MailInfo mailInfo, Vector3 pos, System.Action callBack = null)
		{
				this.transform.localPosition = pos;
				UI_MailBox.m_GoMailBoxUIType = GoMailBoxUIType.PlunderUI;
				m_Callback = callBack;
				m_BtnBack.SetActive(false);
				initUI(mailInfo);
		}


		/// <summary>
		/// Builds m_MailInfo from the mail and its table row and sends CmdOpenMail, but init runs
		/// at once without waiting for the reply.
		/// </summary>
		public void initUI(PELVATIA_MailInfo mailInfo)
		{
				tbl_MailInfo tbl_Info = GameData.GetMailInfo(mailInfo.MailType);
				m_MailInfo = new MailInfo();
				m_MailInfo.PELVATIA_Info = mailInfo;
				m_MailInfo.tbl_Info = tbl_Info;
				//只剩附件的未读邮件收取附件时修改bOpened状态,保证跑马灯能单独切换
				HttpCmd cmd = HttpCmd.CmdOpenMail(m_MailInfo.PELVATIA_Info.Id);
				UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson)=>{
						// Only mails without attachments count as read here; mails with items stay
						// unread until a claim succeeds and sets bOpened.
						if(m_MailInfo.PELVATIA_Info.item == null || m_MailInfo.PELVATIA_Info.item.Length == 0)
						{
								if(m_MailInfo.PELVATIA_Info.bOpened == 0)
								{
										m_MailInfo.PELVATIA_Info.bOpened = 1;
										PlayerData.NewMailState--;
								}
						}
				}));
				init();
		}

    /// <summary>
    /// Clones the attachment template for item[index], places it index steps along m_ItemOffset,
    /// names it after the item id and sets icon, count and frame.
    /// </summary>
    private GameObject CreateItem(int index)
    {
				PELVATIA_MailItem item = m_MailInfo.PELVATIA_Info.item[index];
        GameObject obj1 = Instantiate(m_ItemObj);
        obj1.transform.parent = m_ItemObj.transform.parent;
        obj1.transform.localPosition = m_ItemObj.transform.localPosition + index * m_ItemOffset;
				obj1.transform.localScale = new Vector3(1, 1, 1);
        obj1.name = item.id.ToString();
        obj1.SetActive(true);
        UISprite iconSpr = obj1.transform.Find("icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(iconSpr, item.id);
				UILabel num = obj1.transform.Find("num").GetComponent<UILabel>();
				// The count label is moved under the icon at a fixed offset inside the slot.
				num.transform.localPosition = new Vector3(-2, -38, 0);
        SetUILabel(num);
        num.text = item.count.ToString();
        UISprite kuang = obj1.transform.Find("kuang").GetComponent<UISprite>();
				UISprite di = obj1.transform.Find("di").GetComponent<UISprite>();
        // Ids strictly between 10000 and 20000 are drawn with a hero frame using this rarity of 0;
        // all other ids use the item frame and background chosen by id.
        int rare = 0;
        int stype = item.id;
        if (stype > 10000 && stype < 20000)
        {
						NGuiHelper.ChangeHeroSmallFrameByRare(kuang, rare);
        }
        else
        {
             NGuiHelper.ChangeSmallFrameByID(kuang, stype);
             NGuiHelper.ChangeIconBackground(di, stype);
        }
        iconSpr.SetDimensions(68, 68);
        kuang.SetDimensions(75, 75);
				di.SetDimensions(68, 68);
				di.transform.localPosition = new Vector3(0, 11, 0);
        // The collider matches the 68 x 68 icon so the clone receives presses, which OnPress turns
        // into tooltips.
        BoxCollider bc1 = obj1.AddComponent<BoxCollider>();
        bc1.size = new Vector3(iconSpr.width, iconSpr.height, 1);
				UIEventListener.Get(obj1).onPress = OnPress;

				return obj1;
    }

		
		//初始化数据
		private void init(){
				UILabel attachmTitleLabel = this.transform.Find("attachment/attachment_title").GetComponent<UILabel>();
				attachmTitleLabel.pivot = UIWidget.Pivot.Left;
				UILabel plunderTitleLabel = this.transform.Find("plunder/hero_tag").GetComponent<UILabel>();
				plunderTitleLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
				//统一邮件
				if(m_MailInfo.tbl_Info.Type == 0||m_MailInfo.tbl_Info.Type == 1)
				{
						m_PlunderObj.SetActive(false);
						attachmTitleLabel.text = GameData.GetLocalText("UI_ReadMail", "accessory");
						plunderTitleLabel.text = GameData.GetLocalText("UI_ReadMail", "enemyHurtHero");
						if(m_MailInfo.PELVATIA_Info.MailType == 2)
						{//为击杀设置文本
								// For MailType 2 the title comes from the mail's Param, which must
								// hold a string.
								m_uiLabelTitle.text = (string)m_MailInfo.PELVATIA_Info.Param;
						}
						else
						{
								m_uiLabelTitle.text = m_MailInfo.tbl_Info.Theme;
						}
						m_uiLabelSender.text = GameData.GetLocalText("UI_ReadMail", "mailSender") + m_MailInfo.tbl_Info.Sender;
						PELVATIA_MailItem[] items = m_MailInfo.PELVATIA_Info.item;
						this.transform.Find("attachment/tips").gameObject.SetActive(false);
						// No attachments: the plain view and content label 1 are used and the
						// whole attachment area is hidden.
						if(items == null || items.Length == 0)
						{
								m_AttachmentObj.SetActive(false);
								// Index 2 shows the server-supplied text as is; 17 and 18 fill
								// placeholders of the table text from Param; any other index shows
								// the table text unchanged.
								if(m_MailInfo.tbl_Info.Index == 2)
								{//为自定义文本设置文本
										m_uiLabelContent1.text = m_MailInfo.PELVATIA_Info.Content;
								}
								else if(m_MailInfo.tbl_Info.Index == 17)
								{
										var guildMailInfo1 = GameJson.ToObject<NTM_GuildMail>((string)m_MailInfo.PELVATIA_Info.Param);
										// Param holds guild-mail JSON; {0} receives the
										// president's name and {1} the guild's name.
										m_uiLabelContent1.text = string.Format(m_MailInfo.tbl_Info.Content, guildMailInfo1.PresidentName, guildMailInfo1.GuildName);
								}
								else if(m_MailInfo.tbl_Info.Index == 18)
								{
										m_uiLabelContent1.text = string.Format(m_MailInfo.tbl_Info.Content, (string)m_MailInfo.PELVATIA_Info.Param);
								}
								else
								{
										m_uiLabelContent1.text = m_MailInfo.tbl_Info.Content;
								}
								this.transform.Find("attachment").gameObject.SetActive(false);
						}
						else
						{
								// With attachments the attachment view and content label 2 are
								// used instead.
								m_CommonObj.SetActive(false);
								// Indices 4, 5, 6, 7, 12, 13 and 19 put Param as an int into {0};
								// 11 and 14 put the name of the item whose id is Param; 21 adds
								// the guild exp from the rank reward row for that rank.
								if(m_MailInfo.tbl_Info.Index == 5)
								{
										m_uiLabelContent2.text = string.Format(m_MailInfo.tbl_Info.Content, (int)m_MailInfo.PELVATIA_Info.Param);
								}
								else if(m_MailInfo.tbl_Info.Index == 6)
								{
										m_uiLabelContent2.text = string.Format(m_MailInfo.tbl_Info.Content, (int)m_MailInfo.PELVATIA_Info.Param);
								}
								else if(m_MailInfo.tbl_Info.Index == 7)
								{
										m_uiLabelContent2.text = string.Format(m_MailInfo.tbl_Info.Content, (int)m_MailInfo.PELVATIA_Info.Param);
								}
								else if(m_MailInfo.tbl_Info.Index == 4)
								{
										m_uiLabelContent2.text = string.Format(m_MailInfo.tbl_Info.Content, (int)m_MailInfo.PELVATIA_Info.Param);
								}
								else if(m_MailInfo.tbl_Info.Index == 2)
								{
										m_uiLabelContent2.text = m_MailInfo.PELVATIA_Info.Content;
								}
								else if(m_MailInfo.tbl_Info.Index == 11)
								{
										m_uiLabelContent2.text = string.Format(m_MailInfo.tbl_Info.Content, ItemWrapper.FindItemInfo((int)m_MailInfo.PELVATIA_Info.Param).Name);
								}
								else if(m_MailInfo.tbl_Info.Index == 12)
								{
										m_uiLabelContent2.text = string.Format(m_MailInfo.tbl_Info.Content, (int)m_MailInfo.PELVATIA_Info.Param);
								}
								else if(m_MailInfo.tbl_Info.Index == 13)
								{
										m_uiLabelContent2.text = string.Format(m_MailInfo.tbl_Info.Content, (int)m_MailInfo.PELVATIA_Info.Param);
								}
								else if(m_MailInfo.tbl_Info.Index == 14)
								{
										m_uiLabelContent2.text = string.Format(m_MailInfo.tbl_Info.Content, ItemWrapper.FindItemInfo((int)m_MailInfo.PELVATIA_Info.Param).Name);
								}
								else if(m_MailInfo.tbl_Info.Index == 19)
								{
										m_uiLabelContent2.text = string.Format(m_MailInfo.tbl_Info.Content, (int)m_MailInfo.PELVATIA_Info.Param);
								}
								else if (m_MailInfo.tbl_Info.Index == 21)
								{
										m_uiLabelContent2.text = string.Format(m_MailInfo.tbl_Info.Content, (int)m_MailInfo.PELVATIA_Info.Param, GameData.GetGuildRankRewardByIndex((int)m_MailInfo.PELVATIA_Info.Param).guildexp);
								}
								else
								{
										m_uiLabelContent2.text = m_MailInfo.tbl_Info.Content;
								}
								// Earlier clones are destroyed first so repeated init calls do not
								// stack slots.
								for (int i = 0; i < m_ItemObjs.Count; i++)
								{
										Destroy(m_ItemObjs[i]);
								}
								m_ItemObjs.Clear();
								for(int i=0;i<items.Length;i++)
								{
										m_ItemObjs.Add(CreateItem(i));
								}
						}
				}//抢夺战报
				else if(m_MailInfo.tbl_Info.Type == 2)
				{
						// Type 2 is a plunder report: the normal view is hidden and the playback
						// mark is reset.
						m_NormalObj.SetActive(false);
						m_LabelPlaybacked.SetActive(false);
						attachmTitleLabel.text = GameData.GetLocalText("UI_ReadMail", "KillReward");
						plunderTitleLabel.text = GameData.GetLocalText("UI_ReadMail", "killHero");
						PELVATIA_MailItem[] items = m_MailInfo.PELVATIA_Info.item;
						// The tips object appears only when the report carries no reward items at
						// all.
						this.transform.Find("attachment/tips").gameObject.SetActive(items == null);
						if(items != null)
						{
								// bOpened == 2 means the reward was already claimed: the claim
								// button is replaced by the got label and its frame.
								if(m_MailInfo.PELVATIA_Info.bOpened == 2)
								{
										m_BtnGetReward.transform.parent.gameObject.SetActive(false);
										m_LabelGot.SetActive(true);
										this.transform.Find("plunder/yilingqu_kuang").gameObject.SetActive(true);
								}
								else
								{
										m_LabelGot.SetActive(false);
										this.transform.Find("plunder/yilingqu_kuang").gameObject.SetActive(false);
										m_BtnGetReward.transform.parent.gameObject.SetActive(true);
								}
								for (int i = 0; i < m_ItemObjs2.Count; i++)
								{
										Destroy(m_ItemObjs2[i]);
								}
								m_ItemObjs2.Clear();
								//和杀人奖励有关的物品只有道具一种
								for(int i=0;i<items.Length;i++)
								{
										// The loop stops at the first item with id 1 or -1, so
										// nothing after it is shown; ids [3001, 1, 3002] give a
										// single slot.
										if(items[i].id == 1 || items[i].id == -1)
										{
												break;
										}
										m_ItemObjs2.Add(CreateItem(i));
								}
						}
						else
						{
								m_BtnGetReward.transform.parent.gameObject.SetActive(false);
								m_LabelGot.SetActive(false);
								this.transform.Find("plunder/yilingqu_kuang").gameObject.SetActive(false);
						}
						for (int i = 0; i < m_HeroObjs.Count; i++)
						{
								Destroy(m_HeroObjs[i]);
						}
						m_HeroObjs.Clear();
						// The same Content JSON is parsed twice: once for the result and numbers,
						// once for the opponent's Name used in the title.
						m_ParamInfo_Content = GameJson.ToObject<PELVATIA_MailInfo>(m_MailInfo.PELVATIA_Info.Content);
						PELVATIA_MailPlunderContentInfo param = GameJson.ToObject<PELVATIA_MailPlunderContentInfo>(m_MailInfo.PELVATIA_Info.Content);
						// Only Result == 1 counts as a defeat; any other value is shown as a win.
						if(m_ParamInfo_Content.Result == 1)
						{//战败
								m_uiLabelPlunderTitle.text = string.Format(GameData.GetLocalText("UI_ReadMail", "beDefeated"),param.Name);
								//战败后设置一系列失败显示的UI
								m_uiLabelResult.text = GameData.GetLocalText("UI_ReadMail", "lose");
								m_SprSuccessBg.SetActive(false);
								m_SprFailBg.SetActive(true);
								// A defeat shows exploit without a sign; a win shows "+" before
								// any non-zero value.
								m_uiLabelExploit.text = "" + m_ParamInfo_Content.Exploit;
						}
						else
						{//赢
								m_uiLabelPlunderTitle.text = string.Format(GameData.GetLocalText("UI_ReadMail", "winDefend"), param.Name);
								//赢后设置一系列成功显示的UI
								m_uiLabelResult.text = GameData.GetLocalText("UI_ReadMail", "win");
								m_SprSuccessBg.SetActive(true);
								m_SprFailBg.SetActive(false);
								if(m_ParamInfo_Content.Exploit == 0)
								{
										m_uiLabelExploit.text = "" + m_ParamInfo_Content.Exploit;
								}else
								{
										m_uiLabelExploit.text = "+" + m_ParamInfo_Content.Exploit;
								}
						}
						// Nonzero gold and jade are shown with a leading "-", so a Coin of 500
						// reads "-500"; zero stays "0".
						if(m_ParamInfo_Content.Coin == 0)
						{
								m_uiLabelGold.text = "" + m_ParamInfo_Content.Coin;
						}else
						{
								m_uiLabelGold.text =  "-" + m_ParamInfo_Content.Coin;
						}
						if(m_ParamInfo_Content.Jade == 0)
						{
							m_uiLabelJade.text = "" + m_ParamInfo_Content.Jade;
						}
						else
						{
							m_uiLabelJade.text = "-" + m_ParamInfo_Content.Jade;
						}
						// The time part comes from FormatTime, whose leading space separates it
						// from the date.
						m_uiLabelDate.text = GlobalTools.GetDate(m_MailInfo.PELVATIA_Info.GetTime) + FormatTime(m_MailInfo.PELVATIA_Info.GetTime);
						if(m_ParamInfo_Content.Deads != null)
						{
								for(int i=0; i<m_ParamInfo_Content.Deads.Count; i++)
								{
										GameObject obj = Instantiate(m_HeroObj);
										obj.transform.parent = m_HeroObj.transform.parent;
										obj.transform.localScale = new Vector3(1f, 1f, 1f);
										// Five heroes per row: i = 7 gives column 7 % 5 = 2 and
										// row 7 / 5 = 1, so the clone sits at template + 2 *
										// column step + 1 * row step.
										obj.transform.localPosition = m_HeroObj.transform.localPosition + (i%5)*m_ColOffset + (i/5)*m_RowOffset;
										obj.name = m_ParamInfo_Content.Deads[i].ID.ToString();
										obj.SetActive(true);
										m_HeroObjs.Add(obj);
										UISprite icon = obj.transform.Find("icon").GetComponent<UISprite>();
										UISprite frame = obj.transform.Find("frame").GetComponent<UISprite>();
										NGuiHelper.ChangeIconByID(icon, m_ParamInfo_Content.Deads[i].ID);
										NGuiHelper.ChangeHeroSmallFrameByRare(frame, m_ParamInfo_Content.Deads[i].Rare);
										UIEventListener.Get(obj).onPress = OnPress;
								}
						}                
				}
				// The callback fires only on the first init for this panel; re-inits after a claim
				// skip it.
				if(!m_HaveGOPlunderMail && m_Callback != null)
				{
						m_Callback();
				}
				m_HaveGOPlunderMail = true;
		}

		/// <summary>
		/// Uses elements 1 to 3 of the list as hours, minutes and seconds and ignores element 0;
		/// each is padded to two digits, so 9, 5, 30 becomes " 09:05:30".
		/// </summary>
		private string FormatTime(long longTime){
				List<int> list = GlobalTools.GetDayHourMinSec(longTime);
				string h = list[1].ToString();
				string m = list[2].ToString();
				string s = list[3].ToString();
				if(list[1] < 10)
				{
						h = "0" + h;
				}
				if(list[2] < 10)
				{
						m = "0" + m;
				}
				if(list[3] < 10)
				{
						s = "0" + s;
				}
				return " " + h + ":" + m + ":" + s;
		}

    /// <summary>
    /// Walks the claimed items in order; ids 10001 to 19999 play the hero reveal and ids 40001 to
    /// 49999 the pet reveal, each after loading the pub resources and applying the item change.
    /// </summary>
    IEnumerator GetHeroOrPet(string strJson, PELVATIA_EquipBadge result, PELVATIA_MailItem[] mailItem, System.Action callback = null)
    {
        for (int i = 0; i < mailItem.Length; i++)
        {
            int star = mailItem[i].id;
            if (star >= 10001 && star < 20000)
            {
                NTM_Hero hero = HeroWrapper.GetHeroByID(star);
                PlayerData.UpdateItemChange(result.ItemChange, strJson);
                List<string> resName = UI_PubsBg.GetResName();
                resName.AddRange(UI_PubsBackground.GetResName());
                yield return UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(resName, delegate(){}));
                UIManager.GetPubsBg().initData(delegate(){});
                UI_PubsBg.PlayAnim2(star, HeroWrapper.FindHeroInfo(star).InitStar, hero != null, 0, null,false,false);
            }
            else if (star > 40000 && star < 50000)
            {
                NTM_Pet pet = HeroWrapper.GetPetByID(star);
                PlayerData.UpdateItemChange(result.ItemChange, strJson);
                yield return UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_PubsBg.GetResName(), delegate(){}));
                UIManager.GetPubsBg().initData(delegate(){});
                UI_PubsBg.PlayAnim2(star, 1, pet != null, 0, null,false,false);
            }
            // Waits frame by frame while the pub background exists, so each reveal finishes before
            // the next item; other ids pass through when none is open.
            while (UIManager.UIExist<UI_PubsBg>())
                yield return null;
        }
        // The callback runs only after every item has been processed.
        if (callback != null)
            callback();
    }

		//提取附件
		private void GetMailItem(){
				HttpCmd cmd = HttpCmd.CmdGetMailItem(m_MailInfo.PELVATIA_Info.Id);
				this.StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson)=>{
						Debug.Log("StarUp: " + strJson);
						if(ret == HttpResult.Success)
						{
								PELVATIA_EquipBadge result = GameJson.ToObject<PELVATIA_EquipBadge>(strJson);
								PlayerData.UpdateItemChange(result.ItemChange, strJson);
								if(result.rt == (int)HttpResult.Success)
								{
										if(m_MailInfo.PELVATIA_Info.bOpened == 0)
										{
												m_MailInfo.PELVATIA_Info.bOpened	= 1;
												PlayerData.NewMailState--;
										}
										// The panel is destroyed before the reveals; the nested
										// callbacks still work because m_MailInfo is static and
										// needs no live instance.
										UIManager.DestroyReadMail();
										UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_MailBox.GetResName(), delegate{
												UIManager.GetCoroutineHost().StartCoroutine(GetHeroOrPet(strJson, result, m_MailInfo.PELVATIA_Info.item, delegate{
														UI_MailBox mailUI = UIManager.GetMailBox();
														mailUI.ResetData(m_MailInfo);
														UI_Tips.MessageHint(mailUI.gameObject, GameData.GetLocalText("UI_ReadMail", "successGet"));
												}));
										}));
								}
								else
								{
										Debug.Log(result.err);
								}
								// The mailbox list is refreshed after any reply that arrives with
								// HttpResult.Success, whether rt reports success or not.
								if(UIManager.UIExist<UI_MailBox>())
								{
										UIManager.GetMailBox().initData();
								}
						}
				}));
		}

		//提取钻石
		private void GetDiamond()
		{
				HttpCmd cmd = HttpCmd.CmdGetMailItem(m_MailInfo.PELVATIA_Info.Id);
				this.StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson)=>{
						Debug.Log("GetMailItem: " + strJson);
						if(ret == HttpResult.Success)
						{
								PELVATIA_EquipBadge result = GameJson.ToObject<PELVATIA_EquipBadge>(strJson);
								PlayerData.UpdateItemChange(result.ItemChange, strJson);
								if(result.rt == (int)HttpResult.Success)
								{
										if(m_MailInfo.PELVATIA_Info.bOpened == 0)
										{
												m_MailInfo.PELVATIA_Info.bOpened	= 1;
												PlayerData.NewMailState--;
										}
										UIManager.GetCoroutineHost().StartCoroutine(GetHeroOrPet(strJson, result, m_MailInfo.PELVATIA_Info.item, delegate{
												UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_ReadMail", "GetSuc"));
												//更改已领取状态
												m_MailInfo.PELVATIA_Info.bOpened = 2;
												init();
										}));
								}
								else
								{
										Debug.Log(result.err);
								}
								if(UIManager.UIExist<UI_MailBox>())
								{
										UIManager.GetMailBox().initData();
								}
						}
				}));
		}


		/// <summary>
		/// Dispatches by comparing the clicked object with each cached button.
		/// </summary>
		private void BtnClick(GameObject obj){
				if(obj == m_BtnBack)
				{
						returnBack();
				}
				else if(obj == m_BtnOK)
				{
						// Deletes the mail on the server; only when rt reports success is the
						// mailbox reset and the panel closed.
						HttpCmd cmd = HttpCmd.CmdDelmail(m_MailInfo.PELVATIA_Info.Id);
						UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson)=>{
								Debug.Log("DelMail: " + strJson);
								if(ret == HttpResult.Success)
								{
										PELVATIA_OpenMailInfo result = GameJson.ToObject<PELVATIA_OpenMailInfo>(strJson);
										if(result.rt == (int)HttpResult.Success)
										{
												UI_MailBox mailUI = UIManager.GetMailBox();
												mailUI.ResetData(m_MailInfo);
												returnBack();
										}else
										{
												Debug.Log(result.err);
										}
								}
						}));
				}
				else if(obj == m_BtnGet)
				{//提取附件
						GetMailItem();
				}//观看战报
				else if(obj == m_BtnPlayback)
				{
						tbl_MailInfo tbl_Info = GameData.GetMailInfo(m_MailInfo.PELVATIA_Info.MailType);
						// The report is fetched first through OpenMail when a type 0 mail is still
						// unread or a type 1 mail has no stored parameters; otherwise the stored
						// parameters start the replay directly.
						if((tbl_Info.Type == 0 && m_MailInfo.PELVATIA_Info.bOpened == 0) || (tbl_Info.Type == 1 && PlayerData.GetPlunderParamInfo(m_MailInfo.PELVATIA_Info.Id) == null))
						{
								// The panel is hidden only while the first init has not finished;
								// OpenMail shows it again on success.
								if(!m_HaveGOPlunderMail)
								{
										this.gameObject.SetActive(false);
								}
								OpenMail();
						}
						else
						{
								UIManager.AddLastUI<UI_ReadMail>();
								m_ParamInfo = GameJson.ToObject<PELVATIA_MailPlunderParamInfo>(PlayerData.GetPlunderParamInfo(m_MailInfo.PELVATIA_Info.Id));
								CampaignMain.Instance.SetInitialInfo(m_ParamInfo);
								StageWrapper.LoadBattleScene("LV_Battle_siege",true);
								UIManager.DestroyReadMail();
						}
				}//击杀奖励
				else if(obj == m_BtnGetReward)
				{
						GetDiamond();
				}
		}

		/// <summary>
		/// On press down, finds the pressed clone and shows its tooltip; on release, closes all
		/// tooltips.
		/// </summary>
		private void OnPress(GameObject go, bool state){
				for(int i = 0; i < m_ItemObjs.Count;i++){
						if(go == m_ItemObjs[i] && state)
						{
								PicTipsBgType index = PicTipsBgType.HorizontalBottomLeft;
								Vector3 pos = new Vector3(-35, 9, 0);
								// Slots after the third are anchored bottom-right at +35, so
								// pressing the fourth slot (i = 3) uses HorizontalBottomRight at
								// (35, 9, 0).
								if(i > 2)
								{
										index = PicTipsBgType.HorizontalBottomRight;
										pos = new Vector3(35, 9, 0);
								}
								// Clone i maps to item[i] because clones were created in item
								// order.
								int star = m_MailInfo.PELVATIA_Info.item[i].id;
								if(star > 10000 && star < 20000)
								{
										UI_PicTips.ShowSignInHeroTips(m_ItemObjs[i].transform.Find("icon").gameObject, star, "", index, pos);
								}
								else
								{
										UI_PicTips.ShowSimpleTips(m_ItemObjs[i].transform.Find("icon").gameObject, star, m_MailInfo.PELVATIA_Info.item[i].count, index, pos);
								}
								break;
						}
				}
				for (int i = 0; i < m_ItemObjs2.Count; i++)
				{
						if (go == m_ItemObjs2[i] && state)
						{
								PicTipsBgType index = PicTipsBgType.HorizontalBottomLeft;
								Vector3 pos = new Vector3(-35, 9, 0);
								if (i > 2)
								{
										index = PicTipsBgType.HorizontalBottomRight;
										pos = new Vector3(35, 9, 0);
								}
								int star = m_MailInfo.PELVATIA_Info.item[i].id;
								// For kill-reward clones, hero ids show no tooltip at all.
								if (star > 10000 && star < 20000)
								{
								}
								else
								{
										UI_PicTips.ShowSimpleTips(m_ItemObjs2[i].transform.Find("icon").gameObject, star, m_MailInfo.PELVATIA_Info.item[i].count, index, pos);
								}
								break;
						}
				}
				if(!state)
				{
						UI_PicTips.OffAllTips();
				}
		}

    /// <summary>
    /// The single prefab path is also what OnDestroy releases.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> resName = new List<string>() { "Mail/UI_ReadMail" };
        return resName;
    }

    /// <summary>
    /// Unregisters the panel, releases its prefab asset and clears the escape lock claimed in
    /// Awake.
    /// </summary>
    void OnDestroy()
    {
				UIManager.RemoveDict<UI_ReadMail>();
        UICommon.ReleaseAssetFromDict(GetResName());
				UIManager.s_EscapeHolderClassLock = string.Empty;
    }

}
