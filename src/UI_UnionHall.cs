/*
 * Runs the guild hall screen: loading its assets, wiring its buttons to other guild screens, and
 * rotating guild log notices across a banner. Awake sets the layout and click handlers, and Start
 * fetches the first notices. Update then re-registers the escape handler each frame, opens chat
 * when a static flag asks for it, and refetches notices on a timer. The static helpers send HTTP
 * requests through UIManager's coroutine host, so they keep working after this hall object is
 * destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UI_UnionHall : MonoBehaviour {
	/// <summary>
	/// Shared with m_OpenChat so that isOpenChat can be called from outside before or while a hall
	/// exists.
	/// </summary>
	private static int m_ChatType;
	private UI_Chat m_ChatCtrl;
	private long noticeUpdateTime;
	private int m_TotNoticeT; //截止到第n条，一共持续多少秒
	
	public static List<string> GetResName()
	{
		List<string> ret = new List<string>();
		ret.Add("Union/UI_UnionHall");
		ret.AddRange (UI_Chat.GetResName ());
		return ret;
	}
	
	public static void ShowUI(bool isShow)
	{
		UI_UnionHall ui = UIManager.FindUI<UI_UnionHall>();
		if (ui != null) {
			ui.gameObject.SetActive(isShow);
		}
	}
	
	public static void CreateUnionHall()
	{
		// Loads the hall's own prefab plus the chat assets from GetResName, then shows the town
		// scene and obtains the hall through UIManager.
		UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_UnionHall.GetResName(), delegate{
            
            Town_Manager.SceneCtrl.ShowAll(true);
			UIManager.GetUnionHall();
			
		}));
	}
	
	private void Awake()
	{
		UICommon.SetAnchorPosByScreen(new List<UIAnchor>{
			transform.Find("notice").GetComponent<UIAnchor>(),
			transform.Find("title").GetComponent<UIAnchor>(),
			transform.Find("fanhui").GetComponent<UIAnchor>(),
			transform.Find("xiamian").GetComponent<UIAnchor>(),
			transform.Find("youbian").GetComponent<UIAnchor>()
		}, gameObject);
        
		transform.Find("title/title").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
		transform.Find("title/title").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_UnionHall", "guildHall"),PlayerData.GuildInfo.GuildName);
		
		SetGuildIcon (PlayerData.GuildInfo.GuildIcon);
		
		UIEventListener.Get(transform.Find("fanhui/btn_fanhui").gameObject).onClick = (GameObject obj)=>{
			returnBack ();
		};
		
        
		NGuiHelper.AddIconFlashCommon(transform.Find ("youbian/obj3/fuben/Background").gameObject);
		UIEventListener.Get(transform.Find("youbian/obj3/fuben").gameObject).onClick = (GameObject obj)=>{
			Town_Manager.PlayerCtrl.AutoNaviNpc(63);
		};
		transform.Find("youbian/obj4").gameObject.SetActive(false);
		UIEventListener.Get(transform.Find("youbian/obj4/gonghuizhan").gameObject).onClick = (GameObject obj)=>{
            Town_Manager.PlayerCtrl.AutoNaviNpc(64);
        };
		
		UIEventListener.Get(transform.Find("xiamian/obj5/shangdian").gameObject).onClick = (GameObject obj)=>{
			// Each guild feature checks its unlock against the guild level, and a click does
			// nothing when the feature is still locked.
			if (GameData.GetGuildSystemIsOpen ("UI_Shop", PlayerData.GuildInfo.GuildLev)) {
				UI_Shop.GetShopUI (ShopTypeInfo.Guild, delegate {
					// Registers the hall with AddLastUI and then destroys it, only after the shop
					// has been created through its callback.
					UIManager.AddLastUI<UI_UnionHall>();
					UIManager.DestroyUnionHall();
					
                }
                );
			}
		};
		UIEventListener.Get(transform.Find("xiamian/obj6/jineng").gameObject).onClick = (GameObject obj)=>{
			if (GameData.GetGuildSystemIsOpen ("UI_GuildSkill", PlayerData.GuildInfo.GuildLev)) {
			    // The skill data is fetched first, so the skill screen is only built when the
			    // request succeeds.
			    GetSkillInfo(delegate (PELVATIA_SkillInfo result){
					UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_GuildSkill.GetResName(), delegate{
						UIManager.GetGuildSkill().InitData(result);
			            UIManager.AddLastUI<UI_UnionHall>();
			            UIManager.DestroyUnionHall();
					}));
				});
			}
		};
		
		transform.Find("xiamian/obj2").gameObject.SetActive(false);
		UIEventListener.Get(transform.Find("xiamian/obj2/yongbing").gameObject).onClick = delegate(GameObject obj) {
			if(GameData.GetSystemIsOpen<UI_RentHeroMain>())
			{
				StartCoroutine(UICommon.LoadUIRes(UI_RentHeroMain.GetResName(), delegate{
					UI_RentHeroMain rentHero = UIManager.GetRentHeroMain();
					// The hall is destroyed only after the rent list callback fires, but AddLastUI
					// runs right away.
					rentHero.GetRentList(delegate{
						UIManager.DestroyUnionHall();
					});
					UIManager.AddLastUI<UI_UnionHall>();
				}));
			}
		};
		UIEventListener.Get(transform.Find("xiamian/obj1/weituo").gameObject).onClick = delegate(GameObject obj) {
			if(GameData.GetSystemIsOpen<UI_Entrust>())
			{
				StartCoroutine(UICommon.LoadUIRes(UI_Entrust.GetResName(), delegate{
					UIManager.DestroyUnionHall();
					UIManager.AddLastUI<UI_UnionHall>();
					UIManager.GetEntrust().InitUI();
				}));
			}
		};
	}
	
	/// <summary>
	/// Rebuilds UI_GuildSkill.s_GuildSkillLv from scratch on success, keyed by skill_id;
	/// Dictionary.Add throws if the reply repeats an id. The callback runs only when both the
	/// transport and the rt code succeed. A transport failure logs err, and a failed rt code does
	/// nothing.
	/// </summary>
	public static void GetSkillInfo(GuildSkillDelegate CallBack = null)
	{
		HttpCmd temp = HttpCmd.CmdGetSkillInfo();
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(temp, delegate(HttpResult ret, string strJson)
		                                                        {
			Debug.Log("CmdOpenGuildUI: " + strJson);
			PELVATIA_SkillInfo result = GameJson.ToObject<PELVATIA_SkillInfo>(strJson);
			if(ret == HttpResult.Success)
			{
				if(result.rt == (int)HttpResult.Success)
				{
					UI_GuildSkill.s_GuildSkillLv = new Dictionary<int, int>();
					for(int i = 0; i < result.skill_levs.Length; i++)
					{
						UI_GuildSkill.s_GuildSkillLv.Add(result.skill_levs[i].skill_id, result.skill_levs[i].skill_lev);
					}
					if(CallBack != null)
					{
						CallBack(result);
					}
				}
			}
			else
			{
				Debug.Log(result.err);
			}
		}));
	}
	
	/// <summary>
	/// On success, loads the guild war screen, initializes it with the reply, and destroys
	/// UnionMain rather than this hall before invoking the callback.
	/// </summary>
	public static void OpenGuildBattleUI(Action callBack = null)
	{
		HttpCmd temp = HttpCmd.CmdOpenGuildBattleUI();
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(temp, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("CmdOpenGuildUI: " + strJson);
			PELVATIA_OpenGuildBattleUI result = GameJson.ToObject<PELVATIA_OpenGuildBattleUI>(strJson);
			if(ret == HttpResult.Success)
			{
				if(result.rt == (int)HttpResult.Success)
				{
					UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_GuildWar.GetResName(), delegate{
						UIManager.GetGuildWar().InitData(result);
						UIManager.AddLastUI<UI_UnionMain>();
						UIManager.DestroyUnionMain();
						if(callBack != null)
						{
							callBack();
						}
					}));
				}
			}
			else
			{
				Debug.Log(result.err);
			}
		}));
	}
	
	//获取公会通知
	private void getGuildNotice()
	{
		// The timestamp is set before the request is sent, so Update's timer counts from the
		// request time whether or not the reply succeeds.
		noticeUpdateTime = PlayerData.SystemTime;
		HttpCmd temp = HttpCmd.CmdGuildNotice();
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(temp, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("CmdGuildNotice: " + strJson);
			if(ret == HttpResult.Success)
			{
				PELVATIA_GuildNoticeList result = GameJson.ToObject<PELVATIA_GuildNoticeList>(strJson);
				if(result.rt == (int)HttpResult.Success)
				{
					List<string> noticeContIDList = new List<string>();
					for(int i = 0; i < result.LogNotice.Count; i ++)
					{
                        // Entries whose logContent has a non-empty second element fill two format
                        // slots; all others fill only the first.
                        if (result.LogNotice[i].logContent.Length > 1 && result.LogNotice[i].logContent[1] != string.Empty)
                        {
                            noticeContIDList.Add(string.Format(GameData.GetGuildLogDesByType(result.LogNotice[i].logType), result.LogNotice[i].logContent[0], result.LogNotice[i].logContent[1]));
                        }
                        else
                        {
                            noticeContIDList.Add(string.Format(GameData.GetGuildLogDesByType(result.LogNotice[i].logType), result.LogNotice[i].logContent[0]));
                        }
					}
					StartCoroutine(playNotice(noticeContIDList));
				}
			}
		}));
	}
	
	private void Start()
	{
		initNotice();
		getGuildNotice();
	}
	
	private void initNotice()
	{
		UIManager.SetDepth(transform.Find("notice").gameObject);
		UIPanel pan = transform.Find("notice").GetComponent<UIPanel>();
		// A soft clip of 600 by 82, raised 4 units, hides the label while it sits below the bar at
		// y -100. The panel and the second label stay hidden until showNotice runs.
		pan.clipping = UIDrawCall.Clipping.SoftClip;
		pan.baseClipRegion = new Vector4(0,4,600, 82);
		pan.gameObject.SetActive(false);
		pan.transform.Find("content2_lbl").gameObject.SetActive(false);
	}
	//如果n条全部播完，共计用时大于3分钟，则属于异常
	private IEnumerator playNotice(List<string> noticeList)
	{
		m_TotNoticeT = 0;
		int i = 0;
		while (i < noticeList.Count)
		{
			yield return StartCoroutine(showNotice(noticeList[i]));
			// Spreads the remaining budget over the remaining notices. With 5 notices, the first
			// wait is drawn from 0 to 35, since the int Range upper bound is exclusive. If that
			// draw gives 20, the next comes from 0 to (160/4 - 1) = 39. The waits between notices
			// therefore total less than 180 seconds, not counting display time.
			int t = UnityEngine.Random.Range(0, (180 - m_TotNoticeT)/(noticeList.Count - i)); 
			yield return new WaitForSeconds(t);
			m_TotNoticeT += t;
			i++;
		}
	}
	/// <summary>
	/// Each notice takes about 3.4 seconds. The bar grows from 8 to 50 in 0.2 s, then the text
	/// slides up from y -100 to 0 and holds. After that the text snaps back below the clip and the
	/// bar shrinks before the panel hides.
	/// </summary>
	private IEnumerator showNotice(string noticeList)
	{
		transform.Find("notice").gameObject.SetActive(true);
		transform.Find("notice/notice_bg_FBarV").GetComponent<UISprite>().height = 8;
		transform.Find("notice/content1_lbl").GetComponent<UILabel>().text = noticeList;
		transform.Find("notice/content1_lbl").localPosition = new Vector3(-2, -100, 0);
		iAction.AddAction(transform.Find("notice/notice_bg_FBarV").gameObject, new ActionSprHeightChange(0.2f, 50, 2));
		yield return new WaitForSeconds(0.2f);
		iAction.AddAction(transform.Find("notice/content1_lbl").gameObject, new ActionMoveTo(0.5f, new Vector3(-2, 0, 0)));
		yield return new WaitForSeconds(3.0f);
		transform.Find("notice/content1_lbl").transform.localPosition = new Vector3(-2, -100, 0);
		iAction.AddAction(transform.Find("notice/notice_bg_FBarV").gameObject, new ActionSprHeightChange(0.2f, 8, 8));
		yield return new WaitForSeconds(0.2f);
		transform.Find("notice").gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		UIManager.SetEscapeCallback<UI_UnionHall>(delegate{
			returnBack();
		});
		// EnterChat consumes m_OpenChat, so a request set through isOpenChat opens chat only once,
		// on the first frame a UI_Chat exists.
		if (UIManager.UIExist<UI_Chat> ())
		{
			EnterChat();
		}
		// getGuildNotice resets noticeUpdateTime, so once this threshold is hit, the refetch fires
		// once and the timer starts over.
		if(GlobalTools.GetSpanTimeMin(noticeUpdateTime) <= -3)
		{
			getGuildNotice();
		}
	}
	
	void OnDestroy()
	{
		UIManager.RemoveDict<UI_UnionHall>();
		UICommon.ReleaseAssetFromDict(UI_UnionHall.GetResName());
	}
	
	private void returnBack()
	{
		StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), delegate{
			// The scene switch back to PlayerData.CurTown happens only on confirm; declining
			// leaves the hall open.
			UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_UnionHall", "title"), GameData.GetLocalText("UI_UnionHall", "content"), GameData.GetLocalText("UI_UnionHall", "Confirm"), GameData.GetLocalText("UI_UnionHall", "No"), delegate{
				UIManager.DestroyUnionHall();
				UIManager.AddLastUI<UI_UnionMain>();
				UIManager.GetCoroutineHost().StartCoroutine(SceneMgr.SceneSwitch(PlayerData.CurTown, true));
			});
		}));
	}
	
	private void SetGuildIcon(string GuildIcon)
	{
		GameObject icon = transform.Find("title/kuang").gameObject;
		NGuiHelper.SetGuildIcon (icon, GuildIcon);
		
	}
	
	void OnEnable()
	{
		// The chat control is fetched again on each enable and locked to the union channel, which
		// EnterChat relies on through m_ChatCtrl.
		m_ChatCtrl = UIManager.GetChat (gameObject);
		m_ChatCtrl.ChatBlock = COMMUNICATE_BLOCK.e_UNION;
		UIManager.SetDepth(m_ChatCtrl.gameObject);
	}
	private static bool m_OpenChat = false;
	/// <summary>
	/// Only stores the request; Update performs it once UI_Chat exists.
	/// </summary>
	public static void isOpenChat(bool flag,int _type)
	{
		m_OpenChat = flag;
		m_ChatType = _type;
	}
	
	void EnterChat()
	{
		if (m_OpenChat) {
			m_OpenChat = false;
			StartCoroutine(m_ChatCtrl.EnterChat(m_ChatType, true));		
		}
	}
}
