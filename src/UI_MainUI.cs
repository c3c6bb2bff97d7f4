/*
 * Builds and runs the main screen: player name, level, power, VIP and icon, the experience bar,
 * the main-quest panel, a tip box, a sliding left block, and rows of buttons generated from
 * tbl_MainUIControl rows. Awake finds fixed children by path, builds the generated buttons with
 * createMainUICtrl, fills the data, and only then publishes itself in m_uiMainUI; Update refreshes
 * that data on alternate frames while the screen is on top and shows tips by player level. Most
 * clicks go to btnClick, which finds the clicked clone, parses its name back to a table ID and
 * hands the row's FuncName to gotoFunc. gotoFunc loads the chosen screen's resources and, in many
 * cases, records this screen as the last UI and destroys it in the load callback. Static fields
 * carry the bottom-menu state and a pending chat request across instances, and OnDestroy clears
 * m_uiMainUI.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UI_MainUI : MonoBehaviour
{
	/// <summary>
	/// Static handle to the live instance. It is null until Awake finishes and again after
	/// OnDestroy, and the static helpers SetMenuBottomState and SetMenuLeftState check it before
	/// use.
	/// </summary>
	public static UI_MainUI m_uiMainUI = null;

	/// <summary>
	/// Clones made by createMainUICtrl for each screen area, each named with its tbl_MainUIControl
	/// ID so btnClick can parse the row back. destroyMainUICtrl destroys the clones and empties all
	/// five lists before a rebuild.
	/// </summary>
	private List<GameObject> m_LeftBtnList = new List<GameObject>();
	private List<GameObject> m_BottomBtnList = new List<GameObject>();
	private List<GameObject> m_TopBtnList = new List<GameObject>();
	private List<GameObject> m_TopLeftBtnList = new List<GameObject>();
	private List<GameObject> m_RightBtnList = new List<GameObject>();

	/// <summary>
	/// Maps each first-level right button to its group list. Index 0 holds the container node
	/// cloned from bottom1 and later entries are the child buttons. A parent with no children maps
	/// to an empty list, and the '+' checks in btnClick and CloseRightGroup test only entry 0.
	/// </summary>
	private Dictionary<GameObject, List<GameObject>> m_RightGroupDict = new Dictionary<GameObject, List<GameObject>>();

	private string m_NickName = string.Empty;
	/// <summary>
	/// The starting value -1 makes the first UpdatePlayData call SetPlayerVip unless
	/// PlayerData.VipLevel is also -1.
	/// </summary>
	private int m_VipLevel = -1;
	private UI_Chat m_ChatCtrl;
	private UISprite m_SprExpBar;
	private int m_ExpMaxWidth;

	private GameObject m_FlexBtn;
	private GameObject m_BtnQuest;
	private GameObject m_PlayerBtn1;
	private GameObject m_PlayerBtn2;
	/// <summary>
	/// Public, but Awake overwrites any assigned value with the shared object from UI_SmallNotice
	/// and reparents it under this screen.
	/// </summary>
	public GameObject m_Notice;
	private GameObject m_OpenLeftBtn;
	private GameObject m_LeftBlock;
	private GameObject m_NewFucTip;
	private GameObject m_Tip;
	private int m_LeaderID;
	private NTM_Marquee[] m_Marquees;
	private bool m_MainUIMoveToTop;
	private bool m_GoogleFlexFlag;
	private bool m_LeftFuncFlexFlag;
	private Vector3 m_LeftBlockPos;

	public List<bool> m_IsPlayedlist = new List<bool>();
	private List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();

	/// <summary>
	/// Pending chat request, stored statically so it can be set before an instance exists.
	/// EnterChat reads and clears m_OpenChat; m_ChatType keeps the last type set.
	/// </summary>
	private static bool m_OpenChat = false;
	private static int m_ChatType;

	/// <summary>
	/// Only records the request. Nothing opens until Update sees this screen reach the top while a
	/// UI_Chat exists and calls EnterChat.
	/// </summary>
	public static void isOpenChat(bool flag, int _type)
	{
		m_OpenChat = flag;
		m_ChatType = _type;
	}

	/// <summary>
	/// Resource list for this screen plus the notice and chat parts it uses. OnDestroy releases the
	/// same list, so anything added here is released with the screen.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> resName = new List<string>();
		resName.Add("MainUI/UI_MainUI");
		resName.AddRange(UI_SmallNotice.GetResName());
		resName.AddRange(UI_Chat.GetResName());
		return resName;
	}

	private Vector3 m_GoogleFlexOffcet = new Vector3();

	/// <summary>
	/// The menu state is stored statically first, so an instance created later applies it in Start.
	/// The routine then waits for an instance and retries until each step reports success.
	/// </summary>
	public static System.Collections.IEnumerator SetMenuBottomState(bool state)
	{
		// When the requested state equals the stored one, this block is skipped; with no live
		// instance the routine then ends without touching any group.
		if (m_FlexGroupVisible != state) {
			m_FlexGroupVisible = state;

			// Waits one frame at a time; if no instance is ever created, the coroutine keeps
			// waiting.
			while (m_uiMainUI == null) {
				yield return null;
			}

			if (m_uiMainUI != null) {
				while (!m_uiMainUI.SetBottomRightBtnVisible(m_FlexGroupVisible, true)) {
					yield return null;
				}
			}
		}

		// Reached whether or not the state changed, so every call with a live instance also
		// retries CloseRightGroup until it reports success.
		if (m_uiMainUI != null) {
			while (!m_uiMainUI.CloseRightGroup()) {
				yield return null;
			}
		}
	}

	/// <summary>
	/// Asks the live instance to slide the left block open and does nothing without one.
	/// OpenLeftBlock ignores the request while a slide is running, but still marks the block as
	/// visible, so the next toggle closes it.
	/// </summary>
	public static void SetMenuLeftState(bool state)
	{
		if (m_uiMainUI != null)
		{
			m_uiMainUI.OpenLeftBlock(true);
		}
	}

	/// <summary>
	/// Created in Awake as a child of this screen; OnEnable switches it into main-screen mode each
	/// time this screen is enabled.
	/// </summary>
	private UI_TopControl m_uiTopControl;

	/// <summary>
	/// This is static, so the bottom-menu state survives destroying and recreating the main screen.
	/// </summary>
	private static bool m_FlexGroupVisible = true;
	private void Awake()
	{
		// Created before the anchor list is built because its UIAnchor is the first entry passed
		// to SetAnchorPosByScreen.
		m_uiTopControl = UI_TopControl.CreateTopControl(gameObject);

		// Each child path here and below must exist in the prefab: a missing one makes Find return
		// null, and the GetComponent or gameObject call on it throws, stopping Awake before
		// m_uiMainUI is set.
		UICommon.SetAnchorPosByScreen(new List<UIAnchor> {
			m_uiTopControl.gameObject.GetComponent<UIAnchor>(),
			transform.Find("bottom").GetComponent<UIAnchor>(),
			transform.Find("leftblock").GetComponent<UIAnchor>(), 
			transform.Find("playerInfo").GetComponent<UIAnchor>(), 
			transform.Find("taskInfo").GetComponent<UIAnchor>(), 
			transform.Find("tishikuang").GetComponent<UIAnchor>(), 
			transform.Find("top").GetComponent<UIAnchor>(), 
			transform.Find("jyt").GetComponent<UIAnchor>(), 
			transform.Find("loopin").GetComponent<UIAnchor>(), 
			transform.Find("guge").GetComponent<UIAnchor>() }, gameObject
		);

		m_Notice = UI_SmallNotice.GetUINoticeObj();
		// The shared notice object is reparented under "gbd" with identity position and scale.
		m_Notice.transform.parent = transform.Find("gbd").transform;
		m_Notice.transform.localPosition = Vector3.zero;
		m_Notice.transform.localScale = new Vector3(1, 1, 1);

		// leftblock/left is the panel that slides. Its prefab position is saved as the open target
		// further down, before Start moves it to left_pos.
		m_LeftBlock = transform.Find("leftblock/left").gameObject;

		// Wired to btnClick below, which sends this button straight to the WorldMap case of
		// gotoFunc.
		m_FlexBtn = transform.Find("bottom/flex/flex_btn").gameObject;

		m_SprExpBar = transform.Find("jyt/jyt_s").GetComponent<UISprite>();
		// The full width is saved before the pivot is set to the left. Later width changes then
		// grow from the left edge, and this saved value is the 100% width.
		m_ExpMaxWidth = m_SprExpBar.width;
		m_SprExpBar.pivot = UIWidget.Pivot.Left;

		// gongneng toggles the left block in btnClick. Its sibling cw_you is the arrow that
		// OpenLeftBlock rotates.
		m_OpenLeftBtn = transform.Find("leftblock/left/chongwu/gongneng").gameObject;
		m_BtnQuest = transform.Find("taskInfo/task_frame").gameObject;

		// Both icon frames are kept because SetPlayerVip shows one or the other by VIP level, and
		// both open the player-info screen.
		m_PlayerBtn1 = transform.Find("playerInfo/iconInfo/icon_bg_vip").gameObject;
		m_PlayerBtn2 = transform.Find("playerInfo/iconInfo/icon_bg").gameObject;
		//newFucTip
		m_NewFucTip = transform.Find("bottom/right/zhuijiji").gameObject;
		// Hidden until ShowNewFucTipBtn finds an entry for the current level, which happens a few
		// steps later in Awake.
		m_NewFucTip.SetActive(false);
		// Clicking beiji loads the new-function tip screen and fills it with the entry for the
		// player's level at click time, looked up again rather than taken from the button.
		UIEventListener.Get(m_NewFucTip.transform.Find("beiji").gameObject).onClick = delegate(GameObject btn) {
			UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_NewFunctionTip.GetResName(),
			                                  delegate() {
				UIManager.GetNewFunctionTip().Init(GameData.GetNewFucInfoByLv(PlayerData.GetPlayerLv()));
			},
			null));
		};

		// All fixed buttons share btnClick, which tells them apart by comparing object references
		// before searching the generated lists.
		UIEventListener.Get(m_OpenLeftBtn).onClick = btnClick;
		UIEventListener.Get(m_BtnQuest).onClick = btnClick;
		UIEventListener.Get(m_PlayerBtn1).onClick = btnClick;
		UIEventListener.Get(m_PlayerBtn2).onClick = btnClick;
		UIEventListener.Get(m_FlexBtn).onClick = btnClick;

		// Read while the block is still at its prefab position. createMainUICtrl, called next, may
		// replace it with x = -65 when there are four or fewer left buttons.
		m_LeftBlockPos = m_LeftBlock.transform.localPosition;

		// Builds the generated buttons before the first data refresh. It reads the
		// Icons/Common/Main_UI_Icon atlas from the UICommon asset dictionary without a null check,
		// so that atlas must already be loaded.
		createMainUICtrl();

		// First fill of labels, quest panel and exp bar. Update repeats these three calls whenever
		// the screen returns to the top.
		UpdatePlayData();
		UpdateQuestData();
		UpdateExpBar();

		ShowNewFucTipBtn();
		// The static instance is set only after the first build and refresh, so waiting coroutines
		// see a fully built screen.
		m_uiMainUI = this;

		transform.Find("loopin").gameObject.SetActive(false);
		transform.Find("guge").gameObject.SetActive(false);

		// The tip box starts hidden and Update decides every frame whether to show it. The left
		// pivot makes longer tip text grow to the right.
		m_Tip = transform.Find("tishikuang").gameObject;
		m_Tip.transform.Find("dafubentips_lbl2").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
		m_Tip.SetActive(false);
    }

	/// <summary>
	/// Runs once, after Awake and OnEnable and before the first Update.
	/// </summary>
	private void Start()
	{
		// Starts the tip period from now, so the first timed tip for levels 11 to 20 waits a full
		// CalTiptime period.
		StaticData.s_TipTime = PlayerData.SystemTime;
		// The notice panel is kept two depth levels above this screen's panel so that it draws on
		// top.
		m_Notice.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 2;
		m_Notice.SetActive(false);

		// The left block starts at its closed position. m_LeftBlockPos, saved in Awake, is the
		// open target.
		m_LeftBlock.transform.localPosition = transform.Find("leftblock/left_pos").localPosition;

		// Reapplies a collapsed bottom menu that was stored statically by an earlier instance or
		// by SetMenuBottomState.
		if (!m_FlexGroupVisible) {
			SetBottomRightBtnVisible(m_FlexGroupVisible, true);
		}

		// The duobeijiangli badge is shown while either stage event check passes. It is decided
		// once here and not rechecked in Update.
		if (UI_Activity.CheckActivityStageEvent()
			|| UI_Activity.CheckKingdomMissionStageEvent())
		{
			transform.Find("bottom/duobeijiangli").gameObject.SetActive(true);
		}
		else
		{
			transform.Find("bottom/duobeijiangli").gameObject.SetActive(false);
		}

		//处理获得英雄界面弹出的弹窗
		if(PlayerData.GetFlagValue(FlagDefine.Enum.GetHero_Flag))
		{
			// At most one popup starts per Start, tried in this order: shopping guide not yet
			// seen, first login notice, shopping guide again, then new hero. The first branch
			// ignores whether a course is running. If the notice branch is chosen during a course,
			// nothing opens because the later branches are not tried.
			if (!PlayerData.GetFlagValue(FlagDefine.Enum.ShoppingGude_Flag) && UI_ShoppingGuide.IsShoppingGuideOpen())
			{
				UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ShoppingGuide.GetResName(),
				 	delegate() {
						UIManager.GetShoppingGuide();
					},
					null));
			}
			else if (UI_Notice.m_IsFirstGoNoticeUI && PlayerData.IsLogined && PlayerData.LoginNotice.Count > 0)
			{
				if (!GameCourse.GetCourseObj().IsDoingCourse()) {
					UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_Notice.GetResName(),
				 	delegate() {
						UIManager.GetNotice().InitData();
					},
					null));
				}
			}
			else if (UI_ShoppingGuide.IsShoppingGuideOpen() && !GameCourse.GetCourseObj().IsDoingCourse())
			{
				UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ShoppingGuide.GetResName(),
				 	delegate() {
						UIManager.GetShoppingGuide();
					},
					null));
			}
			else if (UI_NewHero.IsShowNewHeroUI())
			{
				UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_NewHero.GetResName(),
					delegate() {
						UIManager.GetNewHero().Init();
					},
					null));
			}
		}
	}

	/// <summary>
	/// Every frame this sets the escape handler, refreshes data when the screen reaches the top,
	/// manages the tip box, and hides the new-function effect while another screen covers this one.
	/// </summary>
	void Update()
	{
		// Escape first closes an open chat and then closes the left block. It falls back to the
		// global back action only when neither was open.
		UIManager.SetEscapeCallback<UI_MainUI>(delegate() {
			bool isEscaptEvent = false;
			if (UIManager.UIExist<UI_Chat>() && UI_Chat.GetChatIsOpen())
			{
				m_ChatCtrl.SetChatShow(false);
				isEscaptEvent = true;
			}

			if (m_LeftBlockVisible) {
				// This is only reached while the block is visible, so it always sets the flag to
				// false.
				m_LeftBlockVisible = m_LeftBlockVisible ? false : true;
				OpenLeftBlock(m_LeftBlockVisible);
				isEscaptEvent = true;
			}

			if (isEscaptEvent == false)
			{
				CoroutineHost.AndroidEscapeClick();
			}
		});

		// The refresh runs when this screen is on top and the flag is clear. The else branch
		// clears the flag on the next frame while still on top, so both branches alternate every
		// frame.
		if (UIManager.CheckUITop<UI_MainUI>() && !m_MainUIMoveToTop)
		{
			m_MainUIMoveToTop = true;
			UpdatePlayData();
			UpdateQuestData();
			UpdateExpBar();

			// Turns the flashing effect under the new-function button back on when returning to
			// the top. The check near the end of Update turns it off while another screen is on
			// top.
			if (m_NewFucTip.activeInHierarchy && m_NewFucTip.transform.Find("beiji/Background/newfucbtneeffect") != null)
			{
				m_NewFucTip.transform.Find("beiji/Background/newfucbtneeffect").gameObject.SetActive(true);
			}

			// The level-10 rating prompt is shown once. The flag is set locally before the server
			// call, so a failed request does not show it again.
			if (PlayerData.GetPlayerLv() >= 10
				&& !PlayerData.GetFlagValue(FlagDefine.Enum.LevelUp_Flag)
				 && !GameCourse.GetCourseObj().IsDoingCourse())
			{
				PlayerData.SetFlagValue(FlagDefine.Enum.LevelUp_Flag, true);
				HttpCmd httpCmd = HttpCmd.CmdSetFlag((int)FlagDefine.Enum.LevelUp_Flag);
				UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(httpCmd, delegate(HttpResult ret, string strJson) {
					UnityEngine.Debug.Log("SetFlag: " + strJson);
					if (ret == HttpResult.Success)
					{
						PELVATIA_Common result = GameJson.ToObject<PELVATIA_Common>(strJson);
						
						if (result.rt == (int)HttpResult.Success)
						{
						}
					}
				}));

				// The rating screen loads at the same time as the flag request, without waiting
				// for its reply.
				UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_UserEvaluation.GetResName(),
				                                  delegate() {
					UIManager.GetUserEvaluation().Init();
				},
				null));
			}

			if (UIManager.UIExist<UI_Chat>())
			{
				// A chat request stored through isOpenChat is consumed once, when this screen next
				// comes to the top.
				EnterChat();
			}
		}
		else if (UIManager.CheckUITop<UI_MainUI>())
		{
			m_MainUIMoveToTop = false;
			// Because the branches alternate, GetNotice is called on every other frame while this
			// screen stays on top.
			UI_SmallNotice.GetNotice(this);
		}

		// Up to level 10, the tip stays visible and is only re-rolled when it was hidden. From
		// level 11 to 20, it reappears only once CalTiptime passes while the player is idle and no
		// course is running.
		if (PlayerData.GetPlayerLv() <= 10 && !GameCourse.GetCourseObj().IsDoingCourse())  
		{
			if (!m_Tip.activeInHierarchy) {
				m_Tip.transform.Find("dafubentips_lbl2").GetComponent<UILabel>().text = GameData.GetRandomMainUITip();
			}
			m_Tip.SetActive(true);
		}
		else if (CalTiptime() && PlayerData.GetPlayerLv() <= 20 
			&& !m_Tip.activeInHierarchy 
			&& Town_Manager.PlayerCtrl.PlayerState == Town_PlayerCtrl.State.Normal && !GameCourse.GetCourseObj().IsDoingCourse())
		{
			// CalTiptime is evaluated first in this condition, so its period restarts whenever it
			// fires, even when the level, idle or course checks then fail and no tip is shown. At
			// level 10 or below with no course running, the first branch is taken and CalTiptime
			// is not called at all.
			m_Tip.SetActive(true);
			m_Tip.transform.Find("dafubentips_lbl2").GetComponent<UILabel>().text = GameData.GetRandomMainUITip();
		}

		// While any other screen is on top, the effect is switched off every frame. The
		// top-arrival refresh switches it back on.
		if (!UIManager.CheckUITop<UI_MainUI>())
		{
			if (m_NewFucTip.transform.Find("beiji/Background/newfucbtneeffect") != null)
				m_NewFucTip.transform.Find("beiji/Background/newfucbtneeffect").gameObject.SetActive(false);
		}
    }

	/// <summary>
	/// Returns true once the current time reaches the deadline derived from s_TipTime. It then
	/// restarts the period from the current system time, so a true result consumes the period.
	/// </summary>
	public static bool CalTiptime()
	{
		long time1 = 0;
		time1 = GlobalTools.GetTicksFromTime(StaticData.s_TipTime, 0, 0, 0, 0, 0, 6);

		long time2 = GlobalTools.GetNowTime();

		if (time2 >= time1)
		{
			// The new period starts from PlayerData.SystemTime, not from the GetNowTime value
			// compared above.
			StaticData.s_TipTime = PlayerData.SystemTime;
			UnityEngine.Debug.Log("time2: " + time2);
			return true;
		}
		return false;
	}

    /// <summary>
    /// Logical open state of the left block. The gongneng button and escape toggle it,
    /// SetMenuLeftState sets it, and createMainUICtrl reads it to decide whether new left buttons
    /// start active.
    /// </summary>
    private bool m_LeftBlockVisible = false;
    /// <summary>
    /// True from the moment a slide is queued until the last callback of its sequence runs. Only
    /// those callbacks clear it.
    /// </summary>
    private bool m_LeftBlockAnim = false;
    /// <summary>
    /// Calls made while a slide is running are ignored. m_LeftBlockVisible is still updated, so it
    /// can differ from the block's position if a toggle arrives mid-animation.
    /// </summary>
    private void OpenLeftBlock(bool visible)
    {
        if (m_LeftBlockAnim)
        {
            return;
        }

        // Opening activates the left buttons before the move so they slide in with the panel.
        // Closing deactivates them only after the move ends.
        if (visible)
        {
            m_LeftBlockAnim = true;
            // The cw_you arrow turns over the same 0.15 seconds as the slide, to 180 degrees when
            // opening and back to 0 when closing.
            iAction.AddAction(transform.Find("leftblock/left/chongwu/cw_you").gameObject,
                new ActionRotateTo(0.15f, Quaternion.Euler(new Vector3(0, 0, 180))));
            iAction.AddAction(transform.Find("leftblock/left").gameObject,
                new ActionSequence(
                    new ActionCallback(delegate()
                    {
                        for (int i = 0; i < m_LeftBtnList.Count; i++)
                        {
                            m_LeftBtnList[i].SetActive(true);
                        }
                    }),
                    new ActionMoveTo(0.15f, m_LeftBlockPos),
                    new ActionCallback(delegate()
                {
                    m_LeftBlockAnim = false;
                })));
        }
        else
        {
            m_LeftBlockAnim = true;
            iAction.AddAction(transform.Find("leftblock/left/chongwu/cw_you").gameObject,
                new ActionRotateTo(0.15f, Quaternion.Euler(new Vector3(0, 0, 0))));
            iAction.AddAction(transform.Find("leftblock/left").gameObject,
                    new ActionSequence(
                    new ActionMoveTo(0.15f, transform.Find("leftblock/left_pos").localPosition),
                    new ActionCallback(delegate()
                {
                    for (int i = 0; i < m_LeftBtnList.Count; i++)
                    {
                        m_LeftBtnList[i].SetActive(false);
                    }
                    m_LeftBlockAnim = false;
                })));

        }
        m_LeftBlockVisible = visible;
    }
 
    /// <summary>
    /// Matching is by object identity: fixed buttons first, then the obj_btn child of each clone in
    /// the order left, bottom, top, top-left and right, and finally the children of right groups.
    /// Each branch before the group scan returns on its first match.
    /// </summary>
    private void btnClick(GameObject obj)
    {
        if (obj == m_BtnQuest)
        {
            // Above level 10 the quest button also hides the tip box. At level 10 or below Update
            // shows the tip again anyway.
            if (PlayerData.GetPlayerLv() > 10)
            {
                m_Tip.SetActive(false);
            }
            // Auto-navigation starts before the quest lookup. FindQuestInfo's result is used
            // directly, so MainQuestID must resolve to a quest row here.
            Town_Manager.PlayerCtrl.AutoNavi();
            tbl_QuestInfo questInfo = QuestWrapper.FindQuestInfo(QuestWrapper.MainQuestID);
            // An accept request is sent only when the quest has no dialog in any of slots 1 to 3.
            // MissionID 99999 never triggers one.
            if (questInfo.MissionID != 99999 && 
                QuestWrapper.GetQuestDialogID(questInfo, 1) == -1 &&
                QuestWrapper.GetQuestDialogID(questInfo, 2) == -1 &&
                QuestWrapper.GetQuestDialogID(questInfo, 3) == -1)
            {
                QuestWrapper.QuestAccept(questInfo.MissionID, null);
            }
        }
        else if (obj == m_PlayerBtn1 || obj == m_PlayerBtn2)
        {
            // Resources load first; the main screen is recorded as the last UI and destroyed only
            // inside the callback, after the player-info screen can be created.
            StartCoroutine(UICommon.LoadUIRes(UI_MyPlayerInfo.GetResName(),
                delegate()
                {
                    UIManager.AddLastUI<UI_MainUI>();
                    UIManager.DestroyMainUI();
                    UI_MyPlayerInfo myinfo = UIManager.GetMyPlayerInfo();
                    myinfo.SetPlayerID(PlayerData.PID);                    
                },
                null));
        }
        else if (obj == m_OpenLeftBtn)
        {
            m_LeftBlockVisible = m_LeftBlockVisible ? false : true;
            OpenLeftBlock(m_LeftBlockVisible);
        }

        else if (obj == m_FlexBtn)
        {
            // This button ignores the table and always targets the WorldMap case, which still
            // checks whether the world map system is open.
            gotoFunc("WorldMap", -1);
        }
        else
        {
            for (int i = 0; i < m_LeftBtnList.Count; i++)
            {
                if (obj == m_LeftBtnList[i].transform.Find("obj_btn").gameObject)
                {
                    // Dynamic buttons are named with their tbl_MainUIControl ID, and that name is
                    // parsed back here. Any other name would make int.Parse throw.
                    tbl_MainUIControl table = GameData.GetMainUIControlByID(int.Parse(m_LeftBtnList[i].name));
                    if (table != null)
                    {
                        gotoFunc(table.FuncName, table.FuncParam);
                    }
                    return;
                }
            }
            // The bottom, top and top-left scans repeat the left logic: a row found by the parsed
            // ID goes to gotoFunc, a missing row is ignored, and the method returns either way.
            for (int i = 0; i < m_BottomBtnList.Count; i++)
            {
                if (obj == m_BottomBtnList[i].transform.Find("obj_btn").gameObject)
                {
                    tbl_MainUIControl table = GameData.GetMainUIControlByID(int.Parse(m_BottomBtnList[i].name));
                    if (table != null)
                    {
                        gotoFunc(table.FuncName, table.FuncParam);
                    }
                    return;
                }
            }
            for (int i = 0; i < m_TopBtnList.Count; i++)
            {
                if (obj == m_TopBtnList[i].transform.Find("obj_btn").gameObject)
                {
                    tbl_MainUIControl table = GameData.GetMainUIControlByID(int.Parse(m_TopBtnList[i].name));
                    if (table != null)
                    {
                        gotoFunc(table.FuncName, table.FuncParam);
                    }
                    return;
                }
            }
            for (int i = 0; i < m_TopLeftBtnList.Count; i++)
            {
                if (obj == m_TopLeftBtnList[i].transform.Find("obj_btn").gameObject)
                {
                    tbl_MainUIControl table = GameData.GetMainUIControlByID(int.Parse(m_TopLeftBtnList[i].name));
                    if (table != null)
                    {
                        gotoFunc(table.FuncName, table.FuncParam);
                    }
                    return;
                }
            }
            for (int i = 0; i < m_RightBtnList.Count; i++)
            {
                if (obj == m_RightBtnList[i].transform.Find("obj_btn").gameObject)
                {
                    tbl_MainUIControl table = GameData.GetMainUIControlByID(int.Parse(m_RightBtnList[i].name));
                    if (table != null)
                    {
                        // A right button whose FuncName is null or the text "null" acts as a group
                        // toggle instead of opening a screen.
                        if (table.FuncName != null && table.FuncName != "null")
                        {
                            gotoFunc(table.FuncName, table.FuncParam);
                        }
                        else if (m_RightGroupDict.ContainsKey(m_RightBtnList[i]) && m_RightGroupDict[m_RightBtnList[i]].Count > 0)
                        {
                            // A '+' in the container's name is taken to mean the group is open.
                            // Clicking an open group closes it. Clicking a closed group opens it
                            // and closes every other open group.
                            if (m_RightGroupDict[m_RightBtnList[i]][0].name.Contains("+"))
                            {
                                StartCoroutine(SetRightGroupVisibleAsyn(false, m_RightBtnList[i]));
                            }
                            else
                            {
                                foreach(KeyValuePair<GameObject, List<GameObject>> it in m_RightGroupDict)
                                {
                                    if (it.Key == m_RightBtnList[i])
                                    {
                                        StartCoroutine(SetRightGroupVisibleAsyn(true, m_RightBtnList[i]));
                                    }
                                    else
                                    {
                                        if (m_RightGroupDict[it.Key].Count > 0 && m_RightGroupDict[it.Key][0].name.Contains("+"))
                                        {
                                            StartCoroutine(SetRightGroupVisibleAsyn(false, it.Key));
                                        }
                                    }
                                }
                            }
                        }
                    }

                    return;
                }
            }
            // The group scan does not stop at a match, but each obj_btn belongs to a single clone,
            // so at most one child fires. A child whose FuncName is null or the text null does
            // nothing.
            foreach (KeyValuePair<GameObject, List<GameObject>> it in m_RightGroupDict)
            {
                if (it.Value.Count > 0)
                {
                    // Start at 1 to skip the container node stored at index 0.
                    for (int i = 1; i < it.Value.Count; i++)
                    {
                        if (obj == it.Value[i].transform.Find("obj_btn").gameObject)
                        {
                            tbl_MainUIControl table = GameData.GetMainUIControlByID(int.Parse(it.Value[i].name));
                            if (table != null)
                            {
                                if (table.FuncName != null && table.FuncName != "null")
                                {
                                   gotoFunc(table.FuncName, table.FuncParam);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

	/// <summary>
	/// Runs after Awake when the screen is created and again on each re-enable, so m_ChatCtrl
	/// always refers to the chat control fetched most recently; EnterChat and the escape handler
	/// use it.
	/// </summary>
	void OnEnable()
	{
		// Chat is attached each time the screen is enabled, and its depth is set relative to this
		// screen.
		m_ChatCtrl = UIManager.GetChat(this.gameObject);
		m_ChatCtrl.ChatBlock = 0;
		UIManager.SetDepth(m_ChatCtrl.gameObject);
		
		// Switches the top bar into its main-screen mode each time this screen is enabled.
		if (m_uiTopControl != null) {
			m_uiTopControl.SetMainUIShow();
		}
	}

	/// <summary>
	/// The flag is cleared before the coroutine starts, so each request opens chat at most once.
	/// m_ChatType is not reset.
	/// </summary>
	private void EnterChat()
	{
		if (m_OpenChat)
		{	
			m_OpenChat  = false;
			StartCoroutine(m_ChatCtrl.EnterChat(m_ChatType, true));
		}
	}
    /// <summary>
    /// Closes only the first group whose container name contains '+', in dictionary order, and
    /// returns that call's result. With no open group it returns true, which lets
    /// SetMenuBottomState stop retrying.
    /// </summary>
    private bool CloseRightGroup()
    {
        foreach (KeyValuePair<GameObject, List<GameObject>> it in m_RightGroupDict)
        {
            if (it.Value.Count > 0 && it.Value[0].name.Contains("+"))
            {
                return SetRightGroupVisible(false, it.Key);
            }
        }
        return true;
    }

    /// <summary>
    /// Retries on each frame until SetRightGroupVisible reports success, then ends.
    /// </summary>
    private IEnumerator SetRightGroupVisibleAsyn(bool visible, GameObject groupParent)
    {
        while (!SetRightGroupVisible(visible, groupParent))
        {
            yield return null;
        }
        yield break;
    }

    private bool SetRightGroupVisible(bool visible, GameObject groupParent)
    {
		return true;
    }
    

	private bool SetBottomRightBtnVisible(bool visible, bool isMove = true)
	{
		return true;
	}

    /// <summary>
    /// Clears the static handle first so the static helpers stop using this instance, then
    /// unregisters from UIManager and releases the resources GetResName lists. Static state such as
    /// m_FlexGroupVisible and a pending chat request stays for the next instance.
    /// </summary>
    void OnDestroy()
    {
        m_uiMainUI = null;
        UIManager.RemoveDict<UI_MainUI>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    /// <summary>
    /// Cache of the quest shown in the panel. Both start at 0, so the first UpdateQuestData
    /// refreshes unless the main quest is ID 0 in state 0.
    /// </summary>
    private int m_MainQuestID = 0;
    private int m_MainQuestState = 0;
    /// <summary>
    /// Public, so other code can set the panel directly. It updates the cache too, so
    /// UpdateQuestData then skips until the main quest or its state changes again.
    /// </summary>
    public void SetQuestIcon(int questID, int questState)
    {
        m_MainQuestID = questID;
        m_MainQuestState = questState;
        // The icon comes from the quest's target for the given state, so one quest can show a
        // different icon in each state.
        int id = QuestWrapper.GetQuestTarget(questID, questState);
        UISprite t = transform.Find("taskInfo/taskIcon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(t, id);
		NGuiHelper.SetSpriteMask2(t, "mask_MainUI");
        // GetQuest(questID) must find the quest, because its Name is read without a check.
        transform.Find("taskInfo/task_name_lbl").GetComponent<UILabel>().text = QuestWrapper.GetQuest(questID).Name;
        // Toggling the object off and on makes the sprite pick up the new icon and mask.
        t.gameObject.SetActive(false);
        t.gameObject.SetActive(true);
    }

    private void UpdateQuestData()
    {
        // Both ID and state are compared, so a state change on the same quest also refreshes the
        // icon.
        if (m_MainQuestID != QuestWrapper.MainQuestID || 
            m_MainQuestState != (int)QuestWrapper.MainQuestState)
        {
            // When the current main quest's first NextID is 99999, the quest panel is hidden and
            // never refilled on this instance.
            if (QuestWrapper.FindQuestInfo(QuestWrapper.MainQuestID).NextID[0] == 99999)
            {
                transform.Find("taskInfo").gameObject.SetActive(false);
            }
            else
            {
                SetQuestIcon(QuestWrapper.MainQuestID, (int)QuestWrapper.MainQuestState);
            }
        }
    }

    private void UpdateExpBar()
    {
        // At or above Lv_Max the bar is drawn at full width without reading any exp values.
        if (PlayerData.GetPlayerLv() >= PlayerData.Lv_Max)
		{
			NGuiHelper.SetSpriteWidth(m_SprExpBar, m_ExpMaxWidth, m_SprExpBar.height);
		}
		else
		{
			int needExp = HeroWrapper.GetHeroLevelExp(HeroWrapper.Player.id, HeroWrapper.Player.level);
			// The fill is capped at full width. For example, 150 exp against 100 needed still
			// draws the whole bar, and 50 of 100 draws half of m_ExpMaxWidth.
			NGuiHelper.SetSpriteWidth(m_SprExpBar, Mathf.Min(1f, HeroWrapper.Player.exp*1.0f/needExp) * m_ExpMaxWidth, m_SprExpBar.height);
		}
    }

    /// <summary>
    /// Returns true when fund 1 or fund 2 passes CheckFund. Otherwise it scans EventsA for the
    /// first event that has started and passes both checks, and returns false when none does,
    /// including when EventsA is empty. gotoFunc uses it to choose between the events screen and a
    /// hint.
    /// </summary>
    public bool isEventOpen()
    {
        if (UI_Events.CheckFund(1) || UI_Events.CheckFund(2))
        {
            return true;
        }
        if (PlayerData.EventsA.Length > 0)
        {
            for (int i = 0; i < PlayerData.EventsA.Length; i++)
            {
				// The single '&' evaluates CheckEvent even when CheckEventIsShow is false. An
				// event counts as open only if its start time has passed and both checks pass.
				if (PlayerData.EventsA[i].StartTime < PlayerData.SystemTime
                    && UI_Events.CheckEventIsShow(PlayerData.EventsA[i].EventID)
                    & UI_Events.CheckEvent(PlayerData.EventsA[i]))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void CreateNewFucBtnEffect(Transform parent)
    {
        NGuiHelper.AddIconFlashCommon(parent.gameObject);
    }

    /// <summary>
    /// Called from Awake and from SetPlayerLv, so the button is refilled on every level change.
    /// When no entry exists for the level, the button is hidden and nothing else changes.
    /// </summary>
    private void ShowNewFucTipBtn()
    {
        tbl_NewFucInfo newFucInfo = GameData.GetNewFucInfoByLv(PlayerData.GetPlayerLv());
        if (newFucInfo == null)
        {
            m_NewFucTip.SetActive(false);
            return;
        }
        m_NewFucTip.SetActive(true);
        UISprite icon = m_NewFucTip.transform.Find("icon").GetComponent<UISprite>();
        string atlasPath = "Icons/Common/Main_UI_Icon";
        GameObject atlasObj = UICommon.GetAssetFromDict(atlasPath);
        // If the atlas is missing, the button stays active but its icon, labels and flashing
        // effect are not updated.
        if (atlasObj == null)
        {
            UnityEngine.Debug.LogError("Find atlas failed.: Icons/Common/Main_UI_Icon");
            return;
        }
        UIAtlas atlas = atlasObj.GetComponent<UIAtlas>();
        if (atlas != null)
        {
            icon.atlas = atlas;
        }
        // small is a sprite name inside the Main_UI_Icon atlas; Name and Tips1 fill the two
        // labels.
        icon.spriteName = newFucInfo.small;
        m_NewFucTip.transform.Find("zhujij_lbl1").GetComponent<UILabel>().text = newFucInfo.Name;
        m_NewFucTip.transform.Find("obj_lbl2").GetComponent<UILabel>().text = newFucInfo.Tips1;
        CreateNewFucBtnEffect(m_NewFucTip.transform.Find("icon"));
    }

    /// <summary>
    /// When the menu is collapsed, it is shown for the rebuild and collapsed again afterwards. This
    /// keeps the layout created by createMainUICtrl consistent with the expanded state.
    /// </summary>
    public void RefreshControlText()
    {
        if (!m_FlexGroupVisible)
        {
            m_FlexGroupVisible = true;
            SetBottomRightBtnVisible(m_FlexGroupVisible, false);
            // Destroying first leaves every list empty, so the new clones take their names,
            // positions and showType from the current table state.
            destroyMainUICtrl();
            createMainUICtrl();
            // These only rewrite values that differ from the cached ones, so unchanged labels keep
            // their text after a rebuild.
            UpdatePlayData();
            UpdateQuestData();
            m_FlexGroupVisible = false;
            SetBottomRightBtnVisible(m_FlexGroupVisible, false);
        }
        else
        {
            destroyMainUICtrl();
            createMainUICtrl();
            UpdatePlayData();
            UpdateQuestData();
        }
    }

    private void UpdatePlayData()
    {
        // Each setter runs only when the cached value differs, so unchanged data does not rewrite
        // the labels.
        if (m_NickName != PlayerData.NickName)
        {
            SetPlayerName(PlayerData.NickName);
        }
        if (m_PlayerLv != PlayerData.GetPlayerLv())
        {
            SetPlayerLv(PlayerData.GetPlayerLv());
        }
        if (m_TeamPower != HeroWrapper.GetTeamCombatPower(false))
        {
            SetPlayerFightPower(HeroWrapper.GetTeamCombatPower(false));
        }
        if (m_VipLevel != PlayerData.VipLevel)
        {
            SetPlayerVip(PlayerData.VipLevel);
        }
        if (m_IconID != PlayerData.Icon)
        {
            SetPlayerIcon(PlayerData.Icon);
        }
    }

    /// <summary>
    /// Starts at 0, so the first UpdatePlayData sets the level label and calls ShowNewFucTipBtn
    /// again for any level other than 0.
    /// </summary>
    private int m_PlayerLv = 0;
    /// <summary>
    /// The left pivot and free resizing are reapplied on every call, so a longer name widens the
    /// label to the right.
    /// </summary>
    public void SetPlayerName(string name)
    {
        m_NickName = name;
        transform.Find("playerInfo/name/name_lbl").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        transform.Find("playerInfo/name/name_lbl").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        transform.Find("playerInfo/name/name_lbl").GetComponent<UILabel>().text = name;
    }
    /// <summary>
    /// Besides the label, a level change refreshes the new-function tip button for the new level.
    /// </summary>
    public void SetPlayerLv(int lv)
    {
        m_PlayerLv = lv;
        transform.Find("playerInfo/level/level_lbl").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        transform.Find("playerInfo/level/level_lbl").GetComponent<UILabel>().text = lv.ToString();
        ShowNewFucTipBtn();
    }

    /// <summary>
    /// Starts at 0, so a team power of 0 leaves the power label untouched on the first refresh.
    /// </summary>
    private int m_TeamPower = 0;
    public void SetPlayerVip(int vipLv)
    {
        m_VipLevel = vipLv;
        NGuiHelper.SetVipNum(transform.Find("playerInfo/vip/vip_lbl").GetComponent<UILabel>(), vipLv);
        // VIP players get the VIP icon frame. Both frames are wired to the same click handler.
        if (vipLv > 0)
        {
            transform.Find("playerInfo/iconInfo/icon_bg").gameObject.SetActive(false);
            transform.Find("playerInfo/iconInfo/icon_bg_vip").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("playerInfo/iconInfo/icon_bg").gameObject.SetActive(true);
            transform.Find("playerInfo/iconInfo/icon_bg_vip").gameObject.SetActive(false);
        }
    }

    public void SetPlayerFightPower(int power)
    {
        m_TeamPower = power;
        transform.Find("playerInfo/fightPower/fightPower_lbl").GetComponent<UILabel>().text = power.ToString();
    }

    /// <summary>
    /// Starts at 0, so an icon ID of 0 leaves the player icon untouched on the first refresh.
    /// </summary>
    private int m_IconID = 0;
    public void SetPlayerIcon(int HeroIconID)
    {
        m_IconID = HeroIconID;
		UISprite icon = transform.Find("playerInfo/iconInfo/icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(icon, HeroIconID);
		NGuiHelper.SetSpriteMask2(icon, "mask_MainUI");
        // Toggling the icon off and on here serves the same purpose as in SetQuestIcon.
        icon.gameObject.SetActive(false);
        icon.gameObject.SetActive(true);
    }

    /// <summary>
    /// Tears down everything createMainUICtrl built so it can run again. Templates are not touched
    /// because only clones are stored in the lists and the dictionary.
    /// </summary>
    private void destroyMainUICtrl()
    {
        foreach (KeyValuePair<GameObject, List<GameObject>> it in m_RightGroupDict)
        {
            for (int i = 0; i < it.Value.Count; i++)
            {
                // Objects are renamed and deactivated before Destroy because Destroy only takes
                // effect at the end of the frame. Until then, Find calls and name parses could
                // still reach them.
                it.Value[i].name = "del";
                it.Value[i].SetActive(false);
                it.Key.SetActive(false);
                Destroy(it.Key);
                Destroy(it.Value[i]);
            }
            it.Value.Clear();
        }
        // Each group key is destroyed once per child in the loop above. Groups with no children
        // keep their key object, and it is not destroyed here.
        m_RightGroupDict.Clear();
        m_RightGroupDict = new Dictionary<GameObject, List<GameObject>>();
        for (int i = 0; i < m_LeftBtnList.Count; i++)
        {
            m_LeftBtnList[i].name = "del";
            m_LeftBtnList[i].SetActive(false);
            Destroy(m_LeftBtnList[i]);
        }
        m_LeftBtnList.Clear();
        for (int i = 0; i < m_BottomBtnList.Count; i++)
        {
            m_BottomBtnList[i].name = "del";
            m_BottomBtnList[i].SetActive(false);
            Destroy(m_BottomBtnList[i]);
        }
        m_BottomBtnList.Clear();
        for (int i = 0; i < m_TopBtnList.Count; i++)
        {
            m_TopBtnList[i].name = "del";
            m_TopBtnList[i].SetActive(false);
            Destroy(m_TopBtnList[i]);
        }
        m_TopBtnList.Clear();
        for (int i = 0; i < m_TopLeftBtnList.Count; i++)
        {
            m_TopLeftBtnList[i].name = "del";
            m_TopLeftBtnList[i].SetActive(false);
            Destroy(m_TopLeftBtnList[i]);
        }
        m_TopLeftBtnList.Clear();
        for (int i = 0; i < m_RightBtnList.Count; i++)
        {
            m_RightBtnList[i].name = "del";
            m_RightBtnList[i].SetActive(false);
            Destroy(m_RightBtnList[i]);
        }
        m_RightBtnList.Clear();
    }

    /// <summary>
    /// Works in three passes: each tbl_MainUIControl row gets a showType and is put in an area list
    /// by Parent, each list is sorted with DynamicUIControl.SorDynamicUIControl, then one clone of
    /// the area's template is made per entry, named by ID, given its icon and labels, and bound to
    /// btnClick. Rows whose Parent is outside 0 to 4 are classified but get no button.
    /// </summary>
    private void createMainUICtrl()
    {
        // Fonts are rebound on each template before cloning, so every clone made from it copies
        // the rebound font.
        NGuiHelper.NGuiRebindFont(transform.Find("bottom/right/obj"), "Fonts/FZYHJT");
		// The templates are hidden so that only the clones created below are visible. Clones are
		// activated explicitly.
		transform.Find("bottom/right/obj").gameObject.SetActive(false);
        NGuiHelper.NGuiRebindFont(transform.Find("leftblock/left/obj"), "Fonts/FZYHJT");
		transform.Find("leftblock/left/obj").gameObject.SetActive(false);
        NGuiHelper.NGuiRebindFont(transform.Find("bottom/bottom1/obj"), "Fonts/FZYHJT");
		transform.Find("bottom/bottom1/obj").gameObject.SetActive(false);
        NGuiHelper.NGuiRebindFont(transform.Find("top/obj"), "Fonts/FZYHJT");
		transform.Find("top/obj").gameObject.SetActive(false);
        NGuiHelper.NGuiRebindFont(transform.Find("playerInfo/obj"), "Fonts/FZYHJT");
		transform.Find("playerInfo/obj").gameObject.SetActive(false);
        // The level is read once, so every level check in this build uses the same value.
        int playerLv = PlayerData.GetPlayerLv();
        List<DynamicUIControl> leftlist = new List<DynamicUIControl>();
        List<DynamicUIControl> rightlist = new List<DynamicUIControl>();
        List<DynamicUIControl> bottomlist = new List<DynamicUIControl>();
        List<DynamicUIControl> toplist = new List<DynamicUIControl>();
        List<DynamicUIControl> topleftlist = new List<DynamicUIControl>();
        List<tbl_MainUIControl> tables = GameDataBase.GetData<tbl_MainUIControl>();
        for (int i = 0; i < tables.Count; i++)
        {
            int showType = 0;
            // showType 0 means the entry is not created. 1 means it is shown with its Tips text
            // but is not yet unlocked. 2 means it is open.
            switch (tables[i].OpenType)
            {
                case 0:
                    // OpenParam is the unlock level and ShowParam the preview level. For example,
                    // OpenParam 20 and ShowParam 15 hide the entry below level 15, preview it from
                    // 15 to 19, and open it from 20.
                    if (playerLv >= tables[i].OpenParam)
                    {
                        showType = 2;
                    }
                    else if (playerLv >= tables[i].ShowParam)
                    {
                        showType = 1;
                    }
                    break;
                case 1:
                    // The main quest must be past OpenParam, or on it and finished. Quest IDs are
                    // compared as increasing numbers.
                    if (QuestWrapper.MainQuestID > tables[i].OpenParam ||
                            (QuestWrapper.MainQuestID == tables[i].OpenParam &&
                                QuestWrapper.MainQuestState == QuestState.Finished))
                    {
                        showType = 2;
                    }
                    else if (QuestWrapper.MainQuestID > tables[i].ShowParam ||
                            (QuestWrapper.MainQuestID == tables[i].ShowParam &&
                                    QuestWrapper.MainQuestState == QuestState.Finished))
                    {
                        showType = 1;
                    }
                    break;
                // OpenType 2 rows have no preview state: they appear, as open, only while
                // UIPoint.CheckRedPoint passes for OpenParam.
                case 2:
                    if (UIPoint.CheckRedPoint(tables[i].OpenParam))
                    {
                        showType = 2;
                    }
                    break;
                case 3:
                    // OpenParam 0 shows the entry only to players with no recharge. OpenParam 1
                    // shows it only to players who have recharged.
                    if (tables[i].OpenParam == 0)
                    {
                        if (PlayerData.RechargeMoney == 0)
                        {
                            showType = 2;
                        }
                    }
                    else if (tables[i].OpenParam == 1)
                    {
                        if (PlayerData.RechargeMoney > 0)
                        {
                            showType = 2;
                        }
                    }
                    break;
                // Event-driven rows. The row with OpenParam 14 uses only the shopping guide's
                // validity when a guide instance exists. Otherwise OpenParam is matched as an
                // event ID against Events, EventsA and EventsC.
                case 4:
                    {
                            if (tables[i].OpenParam == 14 && UI_ShoppingGuide.s_ShoppingGuide != null)
                            {
                                if (UI_ShoppingGuide.CheckShoppingGuideValid(0))
                                {
                                    showType = 2;
                                }
                            }
                            else
                            {
                                // The event loops below run in sequence over the same showType. A
                                // later match overwrites an earlier result, so an active EventsC
                                // entry always ends at 2.
                                for (int j = 0; j < PlayerData.Events.Length; ++j)
                                {
                                    // Among Events, only TimeLimitedMonthCard changes showType. A
                                    // match with any other event ID leaves it as it was.
                                    if (PlayerData.Events[j].EventID == tables[i].OpenParam)
                                    {
                                        if (PlayerData.Events[j].EventID == EventDefine.Enum.TimeLimitedMonthCard)
                                        {
                                            // The month card is shown from StartTime through
                                            // EndTime, both included.
                                            if (PlayerData.SystemTime < PlayerData.Events[j].StartTime || PlayerData.SystemTime > PlayerData.Events[j].EndTime)
                                            {
                                                showType = 0;
                                            }
                                            else
                                            {
                                                showType = 2;
                                            }
                                        }
                                    }
                                }

                                for (int j = 0; j < PlayerData.EventsA.Length; ++j)
                                {
                                    if (PlayerData.EventsA[j].EventID == tables[i].OpenParam)
                                    {
                                        if (PlayerData.EventsA[j].EventID == EventDefine.Enum.SevenDayActive ||
                                            PlayerData.EventsA[j].EventID == EventDefine.Enum.CustomSevenActive)
                                        {
                                            long m_StartTime = 0;
                                            if (PlayerData.EventsA[j].EventID == EventDefine.Enum.SevenDayActive)
                                            {
                                                m_StartTime = PlayerData.EventsA[j].StartTime;
                                            }
                                            else if (PlayerData.EventsA[j].EventID == EventDefine.Enum.CustomSevenActive)
                                            {
                                                // For CustomSevenActive the seven-day window starts
                                                // at a time GlobalTools.GetCreateTimeFrom5 derives
                                                // from the account creation time, not at the event's
                                                // StartTime.
                                                m_StartTime = GlobalTools.GetCreateTimeFrom5(PlayerData.CreateTime);
                                            }
                                            // Times are in milliseconds. With sevenDayActiveDays =
                                            // 7, the window is 7 × 24 × 60 × 60 × 1000 =
                                            // 604,800,000 ms after the start time.
                                            long timeSpan = m_StartTime + GameConfig.sevenDayActiveDays * 60 * 60 * 1000 * 24 - PlayerData.SystemTime;
                                            if (timeSpan > 0)
                                            {
                                                showType = 2;
                                            }
                                            else
                                            {
                                                showType = 0;
                                            }
                                        }
                                        else if (PlayerData.EventsA[j].EventID == EventDefine.Enum.WeekCard)
                                        {
                                            // Unlike the month card, the week card window excludes
                                            // EndTime itself, and outside the window showType is
                                            // left unchanged rather than reset to 0.
                                            if (PlayerData.SystemTime >= PlayerData.EventsA[j].StartTime && PlayerData.SystemTime < PlayerData.EventsA[j].EndTime)
                                            {
                                                showType = 2;
                                            }
                                        }
                                        else if (PlayerData.EventsA[j].EventID == EventDefine.Enum.DailyMarsterEvents)
                                        {
                                            // Follows UI_BigEvent.CheckEvents, the same check
                                            // gotoFunc uses for the UI_BigEvent case.
                                            if (UI_BigEvent.CheckEvents())
                                            {
                                                showType = 2;
                                            }
                                        }
                                        else if (PlayerData.EventsA[j].EventID == EventDefine.Enum.TimeLimitedCharge)
                                        {
                                            // Hidden outside its time window, both ends included
                                            // in the window, or when the flag for the event's
                                            // EventIndex at ID 0 is set.
                                            if (PlayerData.SystemTime < PlayerData.EventsA[j].StartTime ||
                                                PlayerData.SystemTime > PlayerData.EventsA[j].EndTime ||
                                                PlayerData.GetFlagByKeyAndId(PlayerData.EventsA[j].EventIndex, 0))
                                            {
                                                showType = 0;
                                            }
                                            else
                                            {
                                                showType = 2;
                                            }
                                        }
                                        else
                                        {
                                            // For other EventsA entries, the unlock level comes
                                            // from the tbl_SystemOpenInfo row with the same
                                            // FuncName. If several rows match, the last one wins.
                                            List<tbl_SystemOpenInfo> funtionList = GameDataBase.GetData<tbl_SystemOpenInfo>();
                                            if (funtionList != null)
                                            {
                                                for (int index = 0; index < funtionList.Count; ++index)
                                                {
                                                    if (funtionList[index].FuncName == tables[i].FuncName)
                                                    {
                                                        if (playerLv >= funtionList[index].OpenParam)
                                                        {
                                                            showType = 2;
                                                        }
                                                        else
                                                        {
                                                            showType = 1;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                for (int j = 0; j < PlayerData.EventsC.Length; ++j)
                                {
                                    if (PlayerData.EventsC[j].EventID == tables[i].OpenParam &&
                                        PlayerData.SystemTime >= PlayerData.EventsC[j].StartTime &&
                                        PlayerData.SystemTime < PlayerData.EventsC[j].EndTime)
                                    {
                                        showType = 2;
                                    }
                                }

                            }
                    }
                    break;
            }

            // Rows left at 0 get no clone, so btnClick can never reach them.
            if (showType == 0)
            {
                continue;
            }
            DynamicUIControl dynamic = new DynamicUIControl();
            dynamic.mainUIControl = tables[i];
            dynamic.showType = showType;
            // Parent picks the area: 0 top, 1 right, 2 bottom, 3 left and 4 the strip under
            // playerInfo.
            switch (tables[i].Parent)
            {
                case 0:
                    toplist.Add(dynamic);
                    break;
                case 1:
                    rightlist.Add(dynamic);
                    break;
                case 2:
                    bottomlist.Add(dynamic);
                    break;
                case 3:
                    leftlist.Add(dynamic);
                    break;
                case 4:
                    topleftlist.Add(dynamic);
                    break;
            }
        }

        // Sorting sets the on-screen order and, on the right side, the grouping, which depends on
        // neighbouring entries.
        rightlist.Sort(DynamicUIControl.SorDynamicUIControl);
        toplist.Sort(DynamicUIControl.SorDynamicUIControl);
        bottomlist.Sort(DynamicUIControl.SorDynamicUIControl);
        leftlist.Sort(DynamicUIControl.SorDynamicUIControl);
        topleftlist.Sort(DynamicUIControl.SorDynamicUIControl);

        //创建游戏对象
        int objBtnTimes = 0;
        int objBottomTimes = 0;
        // objGroupTimes counts first-level right buttons made so far and sets each one's vertical
        // step. objBtnTimes, above, counts children in the current group and is reset for every
        // new parent.
        int objGroupTimes = 0;

        for (int i = 0; i < rightlist.Count; i++)
        {
            int preIndex = 0;
            if (i > 0)
            {
                // Right-side entries are grouped by PosIndex / 10. A new first-level button starts
                // whenever that group number rises from the previous entry; otherwise the entry
                // becomes a child inside the current group. For example, PosIndex 10, 11, 12, 20
                // gives one parent (10) with two children (11, 12), then a second parent (20).
                // This relies on the earlier sort keeping entries with the same tens digit next to
                // each other.
                preIndex = rightlist[i - 1].mainUIControl.PosIndex / 10;
            }
            int curIndex = rightlist[i].mainUIControl.PosIndex / 10;
            int nexIndex = 0;
            if (i + 1 < rightlist.Count)
            {
                nexIndex = rightlist[i + 1].mainUIControl.PosIndex / 10;
            }
            else
            {
                nexIndex = curIndex + 1;
            }
            int index = rightlist[i].mainUIControl.PosIndex % 10;
            //创建一级右功能按钮
            GameObject parentgo = null;
            // The first right entry always has preIndex 0. It only becomes a parent if its
            // PosIndex is at least 10. Otherwise it would be placed as a child of
            // m_RightBtnList[-1].
            if (preIndex < curIndex)
            {
                //计算第一个rightbtn的偏移量
                float rightObj1y = (transform.Find("bottom/right/right1_pos").localPosition - transform.Find("bottom/right/obj").localPosition).y;
                parentgo = Instantiate(transform.Find("bottom/right/obj").gameObject);
                parentgo.name = rightlist[i].mainUIControl.ID.ToString();
                parentgo.transform.parent = transform.Find("bottom/right");
                parentgo.transform.localScale = new Vector3(1, 1, 1);
                // Parents stack vertically by the right1_pos offset times the number of groups
                // already made. For example, with a y offset of -80, the third group sits 160
                // below the template.
                parentgo.transform.localPosition = transform.Find("bottom/right/obj").localPosition + new Vector3(0, rightObj1y * objGroupTimes, 0);
                m_RightBtnList.Add(parentgo);
                // Each parent gets an empty list at once, so later children and the '+' checks can
                // index the dictionary without a missing key.
                m_RightGroupDict[parentgo] = new List<GameObject>();
                objBtnTimes = 0;
                objGroupTimes++;
            }
            else
            {
                //创建二级右功能按钮（左滑收缩式按钮）
                int rightCount = m_RightBtnList.Count - 1;
				
                //计算末元素左边距量
                float bottomObjx = (transform.Find("bottom/right/bottom_pos").localPosition - transform.Find("bottom/right/obj").localPosition).x;
				// Children attach to the newest parent, the last entry of m_RightBtnList, counted
				// just above.
				GameObject objGroup;
                // Entry [0] of each group list is the container node. The buttons follow from
                // index [1]. The click handler and the '+' checks depend on that layout.
                if (objBtnTimes == 0)
                {
                    //创建空节点
                    objGroup = Instantiate(transform.Find("bottom/bottom1").gameObject);
                    // The container's name is not numeric and has no '+'. So a freshly built group
                    // counts as closed, and the click scans never parse it because they start at
                    // index 1.
                    objGroup.name = "objGroup";
                    // The container is parented to its right button first so that the bottom_pos x
                    // offset is applied relative to that button. Reparenting to "bottom" then
                    // keeps the world position, so the group sits beside its button but is no
                    // longer under it.
                    objGroup.transform.parent = m_RightBtnList[rightCount].transform;
                    objGroup.transform.localScale = new Vector3(1, 1, 1);
                    objGroup.transform.localPosition = new Vector3(bottomObjx, 0, 0);
                    objGroup.transform.parent = transform.Find("bottom");
                    m_RightGroupDict[m_RightBtnList[rightCount]].Add(objGroup);
                }
                else
                {                    
                    // Later children reuse the container stored at index 0 for this parent.
                    objGroup = m_RightGroupDict[m_RightBtnList[rightCount]][0];                
                }
                //计算bottom1的偏移量
                float bottom1Obj = (transform.Find("bottom/bottom1/package_pos1").localPosition - transform.Find("bottom/bottom1/obj").localPosition).x;
                // Child buttons use the bottom1/obj template, the same one used for the bottom
                // row.
                parentgo = Instantiate(transform.Find("bottom/bottom1/obj").gameObject);
                parentgo.name = rightlist[i].mainUIControl.ID.ToString();
                parentgo.transform.parent = objGroup.transform;
                parentgo.transform.localScale = new Vector3(1, 1, 1);
                // Children run horizontally inside the container, one package_pos1 x-step per
                // earlier child.
                parentgo.transform.localPosition = transform.Find("bottom/bottom1/obj").localPosition + new Vector3(bottom1Obj * objBtnTimes, 0, 0);
                m_RightGroupDict[m_RightBtnList[rightCount]].Add(parentgo);
                objBtnTimes++;
            }
			List<string> tempList = new List<string>();
			// The sprite is set on the tween target and also as normalSprite, so the button shows
			// the row's icon in its normal state instead of the template's.
			parentgo.transform.Find("obj_btn").GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().atlas = UICommon.GetAssetFromDict("Icons/Common/Main_UI_Icon").GetComponent<UIAtlas>();
			parentgo.transform.Find("obj_btn").GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().spriteName = rightlist[i].mainUIControl.SprName;
			parentgo.transform.Find("obj_btn").GetComponent<UIButton>().normalSprite = rightlist[i].mainUIControl.SprName;

			// Rows with Light 1 get the common flashing effect on the button background. Top,
			// bottom, left and top-left clones follow the same rule.
			if (rightlist[i].mainUIControl.Light == 1) {
				NGuiHelper.AddIconFlashCommon(parentgo.transform.Find("obj_btn/Background").gameObject);
            }

            if (rightlist[i].showType == 1)
            {
                parentgo.transform.Find("obj_lbl1").GetComponent<UILabel>().text = rightlist[i].mainUIControl.Name;
                parentgo.transform.Find("obj_lbl2").GetComponent<UILabel>().text = rightlist[i].mainUIControl.Tips;
            }
            else
            {
                parentgo.transform.Find("obj_lbl2").GetComponent<UILabel>().text = rightlist[i].mainUIControl.Name;
                parentgo.transform.Find("obj_lbl1").GetComponent<UILabel>().text = string.Empty;
                // Open entries show only the name in obj_lbl2 and drop obj_lbl1. Entries with
                // showType 1 show the name plus the Tips text.
                Destroy(parentgo.transform.Find("obj_lbl1").gameObject);
            }
            parentgo.SetActive(true);
            UIEventListener.Get(parentgo.transform.Find("obj_btn").gameObject).onClick = btnClick;
        }
        // Every group with children is collapsed after the build.
        foreach (KeyValuePair<GameObject, List<GameObject>> it in m_RightGroupDict)
        {
            if (it.Value.Count > 0)
            {
                SetRightGroupVisible(false, it.Key);
            }
        }
        // Top buttons come from top/obj and step by the next_pos offset. Unlike left buttons, they
        // are always activated.
        for (int i = 0; i < toplist.Count; i++)
        {
            //计算第一个顶上功能键的像素偏移量
            float chushi = (transform.Find("top/next_pos").localPosition - transform.Find("top/obj").localPosition).x;
            GameObject parentgo = Instantiate(transform.Find("top/obj").gameObject);
            parentgo.name = toplist[i].mainUIControl.ID.ToString();
            parentgo.transform.parent = transform.Find("top");
            parentgo.transform.localScale = new Vector3(1, 1, 1);
            // Top buttons wrap every 8 columns, and each row is 75 units lower. For example, i = 9
            // lands in column 1 of row 1, at x = chushi and y = -75.
            parentgo.transform.localPosition = transform.Find("top/obj").localPosition + new Vector3(chushi * (i % 8), -75 * (i / 8), 0);
            m_TopBtnList.Add(parentgo);
            parentgo.transform.Find("obj_btn").GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().atlas = UICommon.GetAssetFromDict("Icons/Common/Main_UI_Icon").GetComponent<UIAtlas>();
            parentgo.transform.Find("obj_btn").GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().spriteName = toplist[i].mainUIControl.SprName;
            parentgo.transform.Find("obj_btn").GetComponent<UIButton>().normalSprite = toplist[i].mainUIControl.SprName;
            if (toplist[i].mainUIControl.Light == 1)
            {
				NGuiHelper.AddIconFlashCommon(parentgo.transform.Find("obj_btn/Background").gameObject);
            }
            if (toplist[i].showType == 1)
            {
                parentgo.transform.Find("obj_lbl1").GetComponent<UILabel>().text = toplist[i].mainUIControl.Name;
                parentgo.transform.Find("obj_lbl2").GetComponent<UILabel>().text = toplist[i].mainUIControl.Tips;
            }
            else
            {
                parentgo.transform.Find("obj_lbl2").GetComponent<UILabel>().text = toplist[i].mainUIControl.Name;
                parentgo.transform.Find("obj_lbl1").GetComponent<UILabel>().text = string.Empty;
                Destroy(parentgo.transform.Find("obj_lbl1").gameObject);
            }

            parentgo.SetActive(true);
            UIEventListener.Get(parentgo.transform.Find("obj_btn").gameObject).onClick = btnClick;
        }
        // Bottom buttons form a single row from the bottom1 template, one package_pos1 step per
        // index, with no wrapping.
        for (int i = 0; i < bottomlist.Count; i++)
        {
            //计算初始左边距
            float chushi = (transform.Find("bottom/bottom1/package_pos1").localPosition - transform.Find("bottom/bottom1/obj").localPosition).x;
            GameObject bottomgo = Instantiate(transform.Find("bottom/bottom1/obj").gameObject);
            bottomgo.name = bottomlist[i].mainUIControl.ID.ToString();
            bottomgo.transform.parent = transform.Find("bottom/bottom1");
            bottomgo.transform.localScale = new Vector3(1, 1, 1);
            bottomgo.transform.localPosition = transform.Find("bottom/bottom1/obj").localPosition + new Vector3(chushi * i, 0, 0);
            m_BottomBtnList.Add(bottomgo);
            bottomgo.transform.Find("obj_btn").GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().atlas = UICommon.GetAssetFromDict("Icons/Common/Main_UI_Icon").GetComponent<UIAtlas>();
            bottomgo.transform.Find("obj_btn").GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().spriteName = bottomlist[i].mainUIControl.SprName;
            bottomgo.transform.Find("obj_btn").GetComponent<UIButton>().normalSprite = bottomlist[i].mainUIControl.SprName;
            if (bottomlist[i].mainUIControl.Light == 1)
            {
                NGuiHelper.AddIconFlashCommon(bottomgo.transform.Find("obj_btn/Background").gameObject);
            }
            if (bottomlist[i].showType == 1)
            {
                bottomgo.transform.Find("obj_lbl1").GetComponent<UILabel>().text = bottomlist[i].mainUIControl.Name;
                bottomgo.transform.Find("obj_lbl2").GetComponent<UILabel>().text = bottomlist[i].mainUIControl.Tips;
            }
            else
            {
                bottomgo.transform.Find("obj_lbl2").GetComponent<UILabel>().text = bottomlist[i].mainUIControl.Name;
                bottomgo.transform.Find("obj_lbl1").GetComponent<UILabel>().text = string.Empty;
                Destroy(bottomgo.transform.Find("obj_lbl1").gameObject);
            }

            bottomgo.SetActive(true);
            UIEventListener.Get(bottomgo.transform.Find("obj_btn").gameObject).onClick = btnClick;
        }
        if (leftlist.Count > 4)
        {
        }
        else
        {
            // With four or fewer left entries, the open position is pinned to x = -65 and keeps
            // the current y. With more entries, the position taken in Awake is kept.
            m_LeftBlockPos = new Vector3(-65, m_LeftBlock.transform.localPosition.y, 0);
        }
        for (int i = 0; i < leftlist.Count; i++)
        {
            GameObject leftgo = Instantiate(transform.Find("leftblock/left/obj").gameObject);
            leftgo.name = leftlist[i].mainUIControl.ID.ToString();
            leftgo.transform.parent = transform.Find("leftblock/left");
            leftgo.transform.localScale = new Vector3(1, 1, 1);
			// Left buttons fill a column of 4 from pub_pos1 downwards, then move one column step
			// along x. For example, i = 5 is at column 1, row 1.
			leftgo.transform.localPosition = transform.Find("leftblock/left/pub_pos1").localPosition +
				new Vector3((transform.Find("leftblock/left/obj").localPosition - transform.Find("leftblock/left/pub_pos1").localPosition).x * (i / 4),
				            (transform.Find("leftblock/left/pub_pos2").localPosition - transform.Find("leftblock/left/pub_pos1").localPosition).y * (i % 4),
				            0);
            m_LeftBtnList.Add(leftgo);
            leftgo.transform.Find("obj_btn").GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().atlas = UICommon.GetAssetFromDict("Icons/Common/Main_UI_Icon").GetComponent<UIAtlas>();
            leftgo.transform.Find("obj_btn").GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().spriteName = leftlist[i].mainUIControl.SprName;
            leftgo.transform.Find("obj_btn").GetComponent<UIButton>().normalSprite = leftlist[i].mainUIControl.SprName;
            if (leftlist[i].mainUIControl.Light == 1)
            {
                NGuiHelper.AddIconFlashCommon(leftgo.transform.Find("obj_btn/Background").gameObject);
            }
            if (leftlist[i].showType == 1)
            {
                leftgo.transform.Find("obj_lbl1").GetComponent<UILabel>().text = leftlist[i].mainUIControl.Name;
                leftgo.transform.Find("obj_lbl2").GetComponent<UILabel>().text = leftlist[i].mainUIControl.Tips;
            }
            else
            {
                leftgo.transform.Find("obj_lbl2").GetComponent<UILabel>().text = leftlist[i].mainUIControl.Name;
                leftgo.transform.Find("obj_lbl1").GetComponent<UILabel>().text = string.Empty;
                Destroy(leftgo.transform.Find("obj_lbl1").gameObject);
            }
            // Left buttons follow the current open state, so a rebuild while the block is closed
            // keeps them hidden.
            leftgo.SetActive(m_LeftBlockVisible);
            UIEventListener.Get(leftgo.transform.Find("obj_btn").gameObject).onClick = btnClick;
        }
        // Top-left buttons are cloned from playerInfo/obj and placed in one row, one mail_pos step
        // per index.
        for (int i = 0; i < topleftlist.Count; i++)
        {
            GameObject topleftgo = Instantiate(transform.Find("playerInfo/obj").gameObject);
            topleftgo.name = topleftlist[i].mainUIControl.ID.ToString();
            topleftgo.transform.parent = transform.Find("playerInfo");
            topleftgo.transform.localScale = new Vector3(1, 1, 1);
            topleftgo.transform.localPosition = transform.Find("playerInfo/obj").localPosition + new Vector3((transform.Find("playerInfo/mail_pos").localPosition - transform.Find("playerInfo/obj").localPosition).x * i, 0, 0);
            m_TopLeftBtnList.Add(topleftgo);
            topleftgo.transform.Find("obj_btn").GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().atlas = UICommon.GetAssetFromDict("Icons/Common/Main_UI_Icon").GetComponent<UIAtlas>();
            topleftgo.transform.Find("obj_btn").GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().spriteName = topleftlist[i].mainUIControl.SprName;
            topleftgo.transform.Find("obj_btn").GetComponent<UIButton>().normalSprite = topleftlist[i].mainUIControl.SprName;
            if (topleftlist[i].mainUIControl.Light == 1)
            {
                NGuiHelper.AddIconFlashCommon(topleftgo.transform.Find("obj_btn/Background").gameObject);
            }
            if (topleftlist[i].showType == 1)
            {
                topleftgo.transform.Find("obj_lbl1").GetComponent<UILabel>().text = topleftlist[i].mainUIControl.Name;
                topleftgo.transform.Find("obj_lbl2").GetComponent<UILabel>().text = topleftlist[i].mainUIControl.Tips;
            }
            else
            {
                topleftgo.transform.Find("obj_lbl2").GetComponent<UILabel>().text = topleftlist[i].mainUIControl.Name;
                topleftgo.transform.Find("obj_lbl1").GetComponent<UILabel>().text = string.Empty;
                Destroy(topleftgo.transform.Find("obj_lbl1").gameObject);
            }

            topleftgo.SetActive(true);
            UIEventListener.Get(topleftgo.transform.Find("obj_btn").gameObject).onClick = btnClick;
        }
    }

    /// <summary>
    /// Maps a FuncName from tbl_MainUIControl to the code that opens that screen; names that match
    /// no case do nothing further. Many cases check that the system is open, load the target's
    /// resources, and in the callback create the screen, record UI_MainUI as the last UI and
    /// destroy this screen. Popup cases leave the main screen in place.
    /// </summary>
    private void gotoFunc(string funcName, int funcParam)
    { 
		// Player movement is stopped before any navigation, even when the name matches no case.
		Town_Manager.PlayerCtrl.Stop();
		// Empty names and the text null skip the switch; right-group toggle rows use the same null
		// marker.
		if(funcName != string.Empty && funcName != "null")
		{	
			switch(funcName)
	        {
	            case "UI_UnionMain":
					// The guild check uses GetSystemIsOpen with -1 instead of funcParam.
					// OpenGuildUI then picks the guild or recommendation screen from the server
					// reply.
					if (GameData.GetSystemIsOpen<UI_UnionMain>(-1))
					{
						OpenGuildUI();
	                }
	                break;
	            case "UI_Notice":
	                // The notice screen opens only when login notices exist; otherwise nothing is
	                // shown.
	                if (PlayerData.LoginNotice.Count > 0)
	                {
	                    StartCoroutine(UICommon.LoadUIRes(UI_Notice.GetResName(),
	                                      delegate()
	                    {
	                        UIManager.GetNotice().InitData();
	                    },
	                    null));
	                }
	                break;
	            case "WorldMap":
					if (GameData.GetSystemIsOpen<UI_WorldMap>(-1))
					{
	                	// The world map callback also hides the town scene before the main screen
	                	// is destroyed.
	                	StartCoroutine(UICommon.LoadUIRes(UI_WorldMap.GetResName(),
		                                  delegate()
		                {
		                    UI_WorldMap worldMap = UIManager.GetWorldMap();
		                    worldMap.SetLightMap();
		                    Town_Manager.SceneCtrl.ShowAll(false);
		                    UIManager.AddLastUI<UI_MainUI>();
		                    UIManager.DestroyMainUI();
		                },
		                null));	                
	                }
	                break;
	            // This case and the mission, hero list, backpack, daily reward, pubs, mail,
	            // friend, settings, first pay and VIP package cases have no system-open check in
	            // this switch.
	            case "UI_BattleChoose_New":
	                    StartCoroutine(UICommon.LoadUIRes(UI_BattleChoose_New.GetResName(),
	                                      delegate()
	                    {
	                        UIManager.GetBattleChooseUINew();
	                        UIManager.AddLastUI<UI_MainUI>();
	                        UIManager.DestroyMainUI();
	                    },
	                    null));
	                break;
	            // A popup: the main screen stays alive. s_IsFromHeroList is cleared before the
	            // screen is created.
	            case "UI_Mission":
	                StartCoroutine(UICommon.LoadUIRes(UI_Mission.GetResName(),
	                                  delegate()
	                {
	                    UI_Mission.s_IsFromHeroList = false;
	                    UI_Mission mission = UIManager.GetMission();
	                    mission.InitUI();
	                    NGuiHelper.NGuiPopup(mission.gameObject);
	                },
	                null));
	                break;
	            case "UI_HeroList":
	                StartCoroutine(UICommon.LoadUIRes(UI_HeroList.GetResName(),
	                                  delegate()
	                {
	                    UI_SkipComboSkill.s_FromType = FromType.Herolist;
	                    UIManager.GetHeroList();
	                    UIManager.AddLastUI<UI_MainUI>();
	                    UIManager.DestroyMainUI();
	                },
	                null));
	                break;
	            case "UI_StarPanel":
					// Loads the player's morph prefab together with the star panel.
					// GetMorphInfoByIdAndRare must return a row, because MorphID is read directly.
					if (GameData.GetMainUISystemIsOpen<UI_StarPanel>(funcParam))
					{
		                List<int> morphIds = new List<int>();
		                tbl_MorphInfo forminfo = GameData.GetMorphInfoByIdAndRare(HeroWrapper.Player.id, HeroWrapper.Player.SuperClass);
		                morphIds.Add(forminfo.MorphID);
		                List<string> reslist = new List<string>();
						reslist.AddRange(UI_StarPanel.GetResName());
						reslist.AddRange(ModelHelper.GetPrefabPathList(morphIds));
		                StartCoroutine(UICommon.LoadUIRes(reslist, delegate()
		                {
		                    UIManager.GetStarPanel().InitData();
		                    UIManager.AddLastUI<UI_MainUI>();
		                    UIManager.DestroyMainUI();
		                },
		                null));
	                }
	                break;
	            case "UI_BackpackList":
	                StartCoroutine(UICommon.LoadUIRes(UI_BackpackList.GetResName(),
	                                  delegate()
	                {
	                    UIManager.GetBackpackList().InitUI(BACKPACK_FROM_UI.NONE);
	                    UI_SkipComboSkill.s_FromType = FromType.Package;
	                    UIManager.AddLastUI<UI_MainUI>();
	                    UIManager.DestroyMainUI();
	                },
	                null));
	                break;
	            case "UI_Arena":
					if (GameData.GetMainUISystemIsOpen<UI_Arena>(funcParam))
					{
		                // UI_Arena.EnterArena does its own loading; the main screen is dropped
		                // only in its callback.
		                UI_Arena.EnterArena(delegate()
		                {
		                    UIManager.AddLastUI<UI_MainUI>();
		                    UIManager.DestroyMainUI();
		                });
	                }
	                break;
	            case "UI_RobGold":
	                if (GameData.GetMainUISystemIsOpen<UI_RobGold>(funcParam))
	                {
	                    // The loading screen is started before the rob-gold resources are
	                    // requested. 99 and FadeFrameMax 0 are passed as given.
	                    UI_Loading loading = UIManager.GetLoading();
	                    loading.StartLoadModuleWith3DObj(99);
	                    loading.FadeFrameMax = 0;
	                    StartCoroutine(UICommon.LoadUIRes(UI_RobGold.GetResName(),
	                                      delegate()
	                    {
	                        UIManager.DestroyMainUI();
	                        UIManager.AddLastUI<UI_MainUI>();

	                        UIManager.GetRobGold().Init(delegate()
	                        {
	                        });
						},
						null));
	                }
	                break;
	            case "UI_KingdomMission":
					if (GameData.GetMainUISystemIsOpen<UI_KingdomMission>(funcParam))
					{
	                	// Kingdom mission reuses the activity resource list and differs from
	                	// UI_Activity only in the ActivityMode passed to InitData. Neither case
	                	// destroys the main screen.
	                	StartCoroutine(UICommon.LoadUIRes(UI_Activity.GetResName(),
	                	                  delegate()
	                	{
	                	    UI_KingdomMission kingdomMission = UIManager.GetKingdomMission();
	                	    kingdomMission.InitData(ActivityMode.KingdomMission);
	                	},
	                	null));
	                }
	                break;
	            case "UI_Activity":
		            if (GameData.GetMainUISystemIsOpen<UI_Activity>(funcParam))
		            {
	                	StartCoroutine(UICommon.LoadUIRes(UI_Activity.GetResName(),
	                	                  delegate()
	                	{
	                	    UI_Activity activity = UIManager.GetActivity();
	                	    activity.InitData(ActivityMode.Activity);
	                	},
	                	null));	                
	                }
	                break;
	            case "UI_Events":
	                if (GameData.GetMainUISystemIsOpen<UI_Events>(funcParam))
	                {
	                    // If the events menu is unlocked but no event is open, a hint is shown
	                    // instead of the screen.
	                    if (isEventOpen())
	                    {
	                        StartCoroutine(UICommon.LoadUIRes(UI_Events.GetResName(),
	                                          delegate()
	                        {
	                            UIManager.GetEvents().InitData(0);
	                        },
	                        null));
	                    }
	                    else
	                    {
	                        UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_MainUI", "NoEvent"));
	                    }
	                }
	                break;
	            case "UI_WorldBoss":
					if (GameData.GetMainUISystemIsOpen<UI_WorldBoss>(funcParam))
					{
						Debug.Log(GameData.GetLocalText("UI_MainUI", "worldboss"));
						// Instead of opening a screen, this switches to the LV_Battle_boss scene
						// on the shared coroutine host; the log line only prints a local text.
						UIManager.GetCoroutineHost().StartCoroutine(SceneMgr.SceneSwitch("LV_Battle_boss", true));
	                }
	                break;
	            case "UI_DailyReward":
	                StartCoroutine(UICommon.LoadUIRes(UI_DailyReward.GetResName(),
	                                  delegate()
	                {
	                    UIManager.GetDailyReward().ReSetData();
	                },
	                null));                
	                break;
	            case "UI_Pubs_New":
	                // UI_Pubs_New.EnterBar handles its own loading, and the main screen is dropped
	                // in its callback.
	                UI_Pubs_New.EnterBar(delegate()
	                {
	                    UIManager.AddLastUI<UI_MainUI>();
	                    UIManager.DestroyMainUI();
	                });
	                break;
	            case "UI_Equipment":
					if (GameData.GetMainUISystemIsOpen<UI_Equipment>(funcParam))
					{
	                	StartCoroutine(UICommon.LoadUIRes(UI_Equipment.GetResName(),
					                  delegate()
					    {
					        UIManager.GetEquipment().InitUI();
					        UIManager.AddLastUI<UI_MainUI>();
					        UIManager.DestroyMainUI();
					    },
					    null));
	                }
	                break;
	            case "UI_Shop":
					if (GameData.GetMainUISystemIsOpen<UI_Shop>(funcParam))
					{
	                // funcParam is reused as the shop type for this entry.
	                UI_Shop.GetShopUI((ShopTypeInfo)funcParam, delegate()
	                {
	                    UIManager.AddLastUI<UI_MainUI>();
	                    UIManager.DestroyMainUI();
	                }, null, false);
	                }
	                break;
	            case "UI_ComboSkill":
	                if (GameData.GetMainUISystemIsOpen<UI_ComboSkill>(funcParam))
	                {
	                    StartCoroutine(UICommon.LoadUIRes(UI_ComboSkill.GetResName(),
	                                      delegate()
	                    {
	                        UIManager.GetComboSkill().InitData();
	                        UIManager.AddLastUI<UI_MainUI>();
	                        UIManager.DestroyMainUI();
	                    },
	                    null));
	                }
	                break;
	            case "UI_Entrust":
					if (GameData.GetMainUISystemIsOpen<UI_Entrust>(funcParam))
					{
	                    if (!PlayerData.GetFlagValue(FlagDefine.Enum.Entrust_Flag) && !PlayerData.GetFlagValueEx(EventDefine.Enum.ChildMayDayMission))
	                    {
	                        StartCoroutine(UICommon.LoadUIRes(UI_Entrust.GetResName(),
	                                          delegate()
	                        {
	                            UIManager.GetEntrust().InitUI();
	                            UIManager.DestroyMainUI();
	                            UIManager.AddLastUI<UI_MainUI>();
	                        },
	                        null));
	                    }
	                    else
	                    {
	                        StartCoroutine(UICommon.LoadUIRes(UI_Entrust.GetResName(),
	                                          delegate()
	                        {
	                            UIManager.GetEntrust().InitUI();
	                            UIManager.DestroyMainUI();
	                            UIManager.AddLastUI<UI_MainUI>();
	                        },
	                        null));
	                   }
	                }
	                break;
	            case "UI_BadgeHeros":
					if (GameData.GetMainUISystemIsOpen<UI_BadgeHeros>(funcParam))
					{
	                	StartCoroutine(UICommon.LoadUIRes(UI_BadgeHeros.GetResName(),
					                  delegate()
					    {
					        UIManager.GetBadgeHeros();
					        UIManager.DestroyMainUI();
					        UIManager.AddLastUI<UI_MainUI>();
					    },
					    null));
	                }
	                break;
	            case "UI_Pet":
					if (GameData.GetMainUISystemIsOpen<UI_Pet>(funcParam))
					{
	                	StartCoroutine(UICommon.LoadUIRes(UI_Pet.GetResName(),
						                  delegate()
						    {
						        UIManager.GetPet().InitUI();
						        UIManager.DestroyMainUI();
						        UIManager.AddLastUI<UI_MainUI>();
						    },
						    null));
	                }
	                break;
	            case "UI_Gem":
	                break;
	            case "UI_MailBox":
	                // Mail opens through GoMailUI with the MainUI origin. The callback here is
	                // empty, so this code does not destroy the main screen.
	                UI_MailBox.GoMailUI(GoMailBoxUIType.MainUI, delegate()
	                {

	                });
	                break;
	            case "UI_Friend":
	                UI_Friend.GoFriendUI(delegate()
	                {
	                    UIManager.AddLastUI<UI_MainUI>();
	                    UIManager.DestroyMainUI();
	                });
	                break;
	            case "UI_GameSetting":
	                StartCoroutine(UICommon.LoadUIRes(UI_GameSetting.GetResName(),
	                                  delegate()
	                {
	                    // The settings screen is shown as a popup over the main screen.
	                    NGuiHelper.NGuiPopup(UIManager.GetGameSetting().gameObject);
	                },
	                null));
	                break;
	            case "UI_BigEvent":
					Debug.Log("UI_BigEvent");
					// Uses the same CheckEvents test that createMainUICtrl applies to the
					// DailyMarsterEvents row.
					if (UI_BigEvent.CheckEvents())
					{
						StartCoroutine(UICommon.LoadUIRes(UI_BigEvent.GetResName(),
	                                      delegate()
	                    {
	                        NGuiHelper.NGuiPopup(UIManager.GetBigEvent().gameObject);
	                    },
	                    null));
	                }
	                break;
				case "UI_Recharge":
					// Like the guild case, this uses GetSystemIsOpen with -1. The return flag is
					// cleared before the recharge screen is created with InitData(1).
					if (GameData.GetSystemIsOpen<UI_Recharge>(-1))
					{
	                    StartCoroutine(UICommon.LoadUIRes(UI_Recharge.GetResName(),
	                                      delegate()
	                    {
	                        UI_Recharge.SetReturnFlag(false);
	                        UIManager.AddLastUI<UI_MainUI>();
	                        UI_Recharge uiR = UIManager.GetRecharge();
	                        uiR.InitData(1);
	                        UIManager.DestroyMainUI();
	                    },
	                    null));
					}
					break;
	            case "UI_FirstPay":
	                StartCoroutine(UICommon.LoadUIRes(UI_FirstPay.GetResName(),
	                                  delegate()
	                {
	                    UIManager.AddLastUI<UI_MainUI>();
	                    UIManager.GetFirstPay();
	                    UIManager.DestroyMainUI();
	                },
	                null));
	                break;
				case "UI_SevenDay":
	                NTM_EventA m_Event = null;

	                // Any EventsA entry with either seven-day ID is picked. For CustomSevenActive,
	                // the start is derived from the account creation time, not from the event.
	                List<NTM_EventA> eventAs = new List<NTM_EventA>(PlayerData.EventsA);
	                long m_StartTime = 0;
	                for (int i = 0; i < eventAs.Count; ++i)
	                {
	                    if (eventAs[i].EventID == EventDefine.Enum.SevenDayActive)
	                    {
	                        m_Event = eventAs[i];
	                        m_StartTime = m_Event.StartTime;
	                    }
	                    else if (eventAs[i].EventID == EventDefine.Enum.CustomSevenActive)
	                    {
	                        m_Event = eventAs[i];
	                        m_StartTime = GlobalTools.GetCreateTimeFrom5(PlayerData.CreateTime);
	                    }
	                }
	                // The day number rounds up and is at least 1. For example, 1.5 days after the
	                // start is day 2. The screen opens only while the day is no more than
	                // sevenDayActiveDays and a matching event exists. If both event IDs are
	                // present, the later one in EventsA is used.
	                int m_Day = Mathf.Max(1, Mathf.CeilToInt((PlayerData.SystemTime - m_StartTime) / (float)GameConfig.OneDayTicks));
	                // For example, with sevenDayActiveDays = 7, 6.2 days after the start gives day
	                // 7 and opens the screen, while 7.1 days gives day 8 and shows the
	                // OverEventTime hint. With no matching event, m_StartTime stays 0 and the hint
	                // is shown as well.
	                if (m_Event != null && m_Day < GameConfig.sevenDayActiveDays + 1)
	                {
	                    StartCoroutine(UICommon.LoadUIRes(UI_SevenDay.GetResName(),
	                                      delegate()
	                    {
	                        UIManager.AddLastUI<UI_MainUI>();

	                        UIManager.GetSevenDay().InitData(m_Event);

	                        UIManager.DestroyMainUI();
	                    },
	                    null));
	                }
	                else
	                {
	                    UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_MainUI", "OverEventTime"));
	                }
	                break;
	            case "UI_VipTimelimitPackage":
	                StartCoroutine(UICommon.LoadUIRes(UI_VipTimelimitPackage.GetResName(),
	                                  delegate()
	 				{
	                    List<tbl_VipConfig> rechargegifts = GameDataBase.GetData<tbl_VipConfig>();
	                    int curcanbuyIndex = 0;
	                    for (int i = 0; i < rechargegifts.Count; i++)
	                    {
	                        // Picks the first VIP package not yet bought. If all are bought, the
	                        // loop never breaks and the index stays 0.
	                        if (!PlayerData.GetFlagByKeyAndId(FlagDefine.VipTimelimitBuyLog_Key, i))
	                        {
	                            curcanbuyIndex = i;
	                            break;
	                        }
	                    }
	                    UI_VipTimelimitPackage uiVip = UIManager.GetVipTimelimitPackage();
	                    uiVip.InitData(curcanbuyIndex);
	                },
					null));
	                break;
	            case "UI_RentHeroMain":
					if (GameData.GetMainUISystemIsOpen<UI_RentHeroMain>(funcParam))
					{
	                    // The main screen is recorded as the last UI right away but destroyed only
	                    // when GetRentList calls back.
	                    StartCoroutine(UICommon.LoadUIRes(UI_RentHeroMain.GetResName(),
	                                          delegate() 
	                    {
	                        List<tbl_HeroInfo> htList = new List<tbl_HeroInfo>();

	                        UI_RentHeroMain rhMain = UIManager.GetRentHeroMain();
	                        rhMain.GetRentList(delegate(){
	                            UIManager.DestroyMainUI();
	                        });
	                        UIManager.AddLastUI<UI_MainUI>();
	                    },
	                    null));
					}
					break;
	            case "UI_LoginPackage":
					if (GameData.GetMainUISystemIsOpen<UI_LoginPackage>(funcParam))
					{
	                StartCoroutine(UICommon.LoadUIRes(UI_LoginPackage.GetResName(),
	                                  delegate()
	                {
	                    UIManager.GetLoginPackage().Init();
	                },
	                null));
	                }
                    break;
                case "UI_ShoppingGuide":
                    // The same CheckShoppingGuideValid(0) test decides whether createMainUICtrl
                    // shows the row with OpenParam 14.
                    if (UI_ShoppingGuide.CheckShoppingGuideValid(0))
                    {
                        StartCoroutine(UICommon.LoadUIRes(UI_ShoppingGuide.GetResName(),
                            delegate()
                            {
                                UIManager.GetShoppingGuide();
                            },
                            null));
                    }
                    break;
                case "UI_RankList":
					if (GameData.GetMainUISystemIsOpen<UI_RankList>(funcParam))
					{
						// The ranking screen opens only after the server returns rt 0, and it is
						// filled with the returned list.
						HttpCmd cmdranklist = HttpCmd.CmdGetRanklist(0, HeroWrapper.GetTeamCombatPower(true));
						UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmdranklist, delegate(HttpResult res, string strJson) {
							if (res == HttpResult.Success)
							{
								UnityEngine.Debug.Log("ranklist:" + strJson);
								PELVATIA_Ranklist result = GameJson.ToObject<PELVATIA_Ranklist>(strJson);
								if (result.rt == (int)HttpResult.Success)
								{
									UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_RankList.GetResName(), delegate() {
										UI_RankList ui = UIManager.GetRankList();
										ui.m_RankList = result.RankList;
										ui.m_LastDamage = result.LastDamage;
										ui.m_LastRank = result.LastRank;
										ui.Init(RankListType.Power, true);
									}, null));
								}
							}
						}));
					}
					break;
				case "UI_BigWheel":
					if (GameData.GetMainUISystemIsOpen<UI_BigWheel>(funcParam))
					{
						UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_BigWheel.GetResName(), delegate() {
							UIManager.GetBigWheel().Init();
							UIManager.AddLastUI<UI_MainUI>();
		                    UIManager.DestroyMainUI();
						}, null));
					}
				break;
				case "UI_SoulShop":
					if (GameData.GetMainUISystemIsOpen<UI_SoulShop>(funcParam))
					{
						UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_SoulShop.GetResName(), delegate() {
							UIManager.GetSoulShop().InitUI();
							UIManager.AddLastUI<UI_MainUI>();
		                    UIManager.DestroyMainUI();
						}, null));
					}
					break;
				case "UI_HeroCollectMain":
					if (GameData.GetMainUISystemIsOpen<UI_HeroCollectMain>(funcParam))
					{
						UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_HeroCollectMain.GetResName(), delegate() {
							UIManager.GetHeroCollectMain().Init();
							UIManager.AddLastUI<UI_MainUI>();
		                    UIManager.DestroyMainUI();
						}, null));
					}
					break;
				case "UI_BoxShop":
					if (GameData.GetMainUISystemIsOpen<UI_BoxShop>(funcParam))
					{
						UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_BoxShop.GetResName(), delegate() {
							UIManager.GetBoxShop();
							UIManager.AddLastUI<UI_MainUI>();
							UIManager.DestroyMainUI();
						}, null));
					}
					break;
				case "UI_LuckeyCat":
					if (GameData.GetMainUISystemIsOpen<UI_LuckeyCat>(funcParam))
					{
						// The lucky-cat screen is opened by UI_LuckeyCat itself, without loading
						// resources or destroying the main screen here.
						UI_LuckeyCat.OpenLuckeyCat();
					}
					break;
	        }
		}
    }

	/// <summary>
	/// Static entry to the guild area from any screen. It asks the server for the player's guild
	/// state, opens UI_UnionMain for rt 0 or UI_UnionRecommend for rt 1, and runs CallBack after
	/// that screen is created. Any other rt, or a failed request, opens nothing.
	/// </summary>
	public static void OpenGuildUI(System.Action CallBack = null)
	{
		HttpCmd cmd = HttpCmd.CmdOpenGuildUI();
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson) {
			UnityEngine.Debug.Log("CmdOpenGuildUI: " + strJson);
			// The reply is parsed before the result is checked, so the error branch logs the err
			// field of whatever was parsed.
			PELVATIA_OpenGuildUI result = GameJson.ToObject<PELVATIA_OpenGuildUI>(strJson);
			if (ret == HttpResult.Success)
			{
				// rt 0 means the player is in a guild: the local guild data and member list are
				// replaced and the guild screen opens. rt 1 means no guild: guild chat and guild
				// info are reset and the recommendation screen opens.
				if (result.rt == (int)HttpResult.Success)
				{
					PlayerData.GuildInfo.GuildIcon = result.GuildIcon;
					PlayerData.GuildInfo.GuildId = result.GuildId;
					PlayerData.GuildInfo.GuildName = result.GuildName;
					PlayerData.GuildInfo.MemberNum = result.MemberNum;
					PlayerData.GuildInfo.Notice = result.Notice;
					PlayerData.GuildInfo.MinLev = result.MinLev;
					PlayerData.GuildInfo.ActiveValue = result.AllActive;
					PlayerData.GuildInfo.JoinType = result.JoinType;
					PlayerData.GuildInfo.GuildLev = result.GuildLev;
					PlayerData.GuildInfo.GuildExp = result.GuildExp;
					PlayerData.GuildInfo.GuildMaxExp = result.GuildMaxExp;
					// The member list is rebuilt from the reply in the order the server sent it.
					PlayerData.GuildMember.Clear();
					for (int i = 0; i < result.GuildMember.Length; ++ i)
					{
						// The player's own position is taken from their entry in the member list.
						// If they are absent, the previous GuildPos stays.
						if (result.GuildMember[i].id == PlayerData.PID)
						{
							PlayerData.GuildInfo.GuildPos = result.GuildMember[i].GuildPos;
						}
						PlayerData.GuildMember.Add(result.GuildMember[i]);
					}
					UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_UnionMain.GetResName(), delegate() {
						UIManager.GetUnionMain().InitData(result);
						// This method is static and can be called from other screens, so the main
						// screen is only destroyed if it exists.
						if (UIManager.UIExist<UI_MainUI>())
						{
							UIManager.DestroyMainUI();
						}
						if (CallBack != null)
						{
							CallBack();
						}
					}, null));
				}
				else if (result.rt == 1)
				{
					UI_Chat.ClearGuildChat();
					// Replacing GuildInfo with a new object drops every field of the previous
					// guild, including GuildPos.
					PlayerData.GuildInfo = new NTM_GuildList();
					UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_UnionRecommend.GetResName(), delegate() {
						UIManager.GetUnionRecommend().InitData(result);
						UIManager.DestroyMainUI();
						if (CallBack != null)
						{
							CallBack();
						}
					}, null));
				}
			}
			else
			{
				UnityEngine.Debug.Log(result.err);
			}
		}));
	}
}
