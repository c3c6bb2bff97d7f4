/*
 * Runs a slide-in chat panel with three channels (world, private, guild) whose messages are kept
 * in static lists that outlive any one instance. Awake finds the UI nodes and builds the three tab
 * buttons. EnterChat, started from the show button, slides the panel in and then either fetches
 * from the server through GetChat or rebuilds the current tab through SetChatTypeBtn. Each tab's
 * init method sets the layout and calls CreateChats, which sorts the channel newest first, copies
 * it into m_CurChatList and has AutoCreateChatItem instantiate only a window of rows around
 * m_ChatItemIndex. Update moves that window as the scroll view moves and polls the server on two
 * timers. BtnClick is the click handler for the buttons, rows and history entries and routes by
 * object identity, while WorldChat, PrivateChat and GuildChat post messages and record them in a
 * short history of recent entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Chat : MonoBehaviour
{
	/// <summary>
	/// Labels cloned for the history drop-down, kept index-paired with m_ChatOldContentBtns;
	/// ResetChatContent destroys both lists through one shared index, so they must stay the same
	/// length.
	/// </summary>
	private List<UILabel> m_ChatOldContents = new List<UILabel>();

	private List<GameObject> m_ChatOldContentBtns = new List<GameObject>();

	/// <summary>
	/// Static so GetChatIsOpen can read it without an instance; CreateChats does nothing while it
	/// is false, and Update uses it to pick the polling interval.
	/// </summary>
	private static bool m_ChatIsOpened;

	/// <summary>
	/// Read by BtnClick when the show button is pressed: 0 enters the main UI chat on tab 0, 1
	/// enters the union hall on tab 2, and any other value keeps the current m_ChatType.
	/// </summary>
	public int ChatBlock;

	/// <summary>
	/// Polling threshold used by Update while the panel is open, compared with
	/// PlayerData.SystemTime minus m_LastFreshTime.
	/// </summary>
	private int m_FreshTime_Chat = 60000;

	/// <summary>
	/// Polling threshold used by Update while the panel is closed.
	/// </summary>
	private int m_FreshTime_Main = 360000;

	/// <summary>
	/// The channel lists are static, so received messages survive the component being destroyed;
	/// ClearGuildChat and GetChat are the only places that empty or replace them.
	/// </summary>
	private static List<NTM_ChatInfo> m_WorldChatList = new List<NTM_ChatInfo>();

	private static List<NTM_ChatInfo> m_PrivateChatList = new List<NTM_ChatInfo>();

	private static List<NTM_ChatInfo> m_GuildChatList = new List<NTM_ChatInfo>();

	/// <summary>
	/// Copy of whichever channel is on screen; its indices line up with m_ChatItems, m_ItemsPosY
	/// and the row object names.
	/// </summary>
	private static List<NTM_ChatInfo> m_CurChatList = new List<NTM_ChatInfo>();

	/// <summary>
	/// Size of the live row window: AutoCreateChatItem keeps rows from index-3 to
	/// index+ChatItemMax-4, so at most 13 rows exist, with 3 of them above the anchor row.
	/// </summary>
	private int ChatItemMax = 13;

	private List<GameObject> m_ChatTypeButton;

	private GameObject m_ChatObj;

	private GameObject m_BtnShow;

	private GameObject m_BtnNoShow;

	/// <summary>
	/// Current tab: 0, 1 or 2, matching the World, Private and Society buttons; it indexes
	/// m_ChatTypeButton and m_BeginPosY and selects the row filler.
	/// </summary>
	private int m_ChatType;

	private GameObject m_BtnChatOldWord;

	private bool m_ChatOldShow;

	private GameObject m_ChatOldWordContent;

	private GameObject m_BtnWorldChat;

	private GameObject m_BtnPrivateChat;

	private GameObject m_BtnGuildChat;

	private UIInput m_InputChat;

	private UIScrollView m_ChatScrollView;

	private GameObject m_ChatItem;

	private GameObject m_ChatBg;

	/// <summary>
	/// One slot for each entry of m_CurChatList; slots outside the live window are null.
	/// </summary>
	private GameObject[] m_ChatItems;

	/// <summary>
	/// List copy of m_ChatItems, null slots included; Update looks up the anchor row in it and
	/// CreateChats destroys its contents before a rebuild.
	/// </summary>
	private List<GameObject> m_ChatItemList = new List<GameObject>();

	/// <summary>
	/// Index of the anchor row that the window is built around. It starts at -1 and is static, so
	/// AutoCreateChatItem clamps it into range before use.
	/// </summary>
	private static int m_ChatItemIndex = -1;

	private int m_ScrollviewHeights;

	private GameObject m_ChatOnPos;

	/// <summary>
	/// Blocks a second EnterChat while the first is still waiting out its delay.
	/// </summary>
	private bool MoveFlag = true;

	/// <summary>
	/// Slide offset: the hidden panel sits at m_ChatOnPos plus this vector, and SetChatShow moves
	/// it by this amount.
	/// </summary>
	private Vector3 m_pos = new Vector3(-600f, 0f, 0f);

	/// <summary>
	/// Current private chat target. An Id above 0 enables the private send button; SetChatPlayer or
	/// a click on an avatar in the private tab changes it.
	/// </summary>
	private static NTM_ChatInfo m_ChatPlayer = new NTM_ChatInfo();

	/// <summary>
	/// Set whenever a request is sent, so any send also pushes back the next automatic poll.
	/// </summary>
	private static long m_LastFreshTime;

	/// <summary>
	/// Height of each built row (40 plus its bubble height, with extra padding on the private tab),
	/// filled by SetWorldChat or SetPrivateChat and used to stack the rows.
	/// </summary>
	private float[] m_ItemsPosY;

	/// <summary>
	/// Start y of the scroll view for each tab. CreateChats sets clipOffset to -beginPosY - 85, so
	/// -85 gives an offset of 0 and -125 gives 40.
	/// </summary>
	private static int[] m_BeginPosY = new int[]
	{
		-85,
		-125,
		-85
	};

	/// <summary>
	/// Asset list for this panel; OnDestroy releases the same list.
	/// </summary>
	public static List<string> GetResName()
	{
		return new List<string>
		{
			"MainUI/UI_Chat"
		};
	}

	/// <summary>
	/// Clears the static open flag so the static state stops reporting the panel as open once the
	/// instance is gone; the channel lists are kept.
	/// </summary>
	private void OnDestroy()
	{
		UI_Chat.m_ChatIsOpened = false;
		UIManager.RemoveDict<UI_Chat>();
		UICommon.ReleaseAssetFromDict(UI_Chat.GetResName());
	}

	public static bool GetChatIsOpen()
	{
		return UI_Chat.m_ChatIsOpened;
	}

	private void Awake()
	{
		// Anchors are placed relative to the parent before any child is looked up or moved.
		UICommon.SetAnchorPosByScreen(new List<UIAnchor>
		{
			base.transform.Find("flex").gameObject.GetComponent<UIAnchor>(),
			base.transform.Find("liaotian").gameObject.GetComponent<UIAnchor>(),
			base.transform.Find("pos").gameObject.GetComponent<UIAnchor>()
		}, base.transform.parent.gameObject, null, false);
		this.m_ChatObj = base.transform.Find("liaotian").gameObject;
		// The panel starts hidden; SetChatShow activates it and slides it in.
		this.m_ChatObj.SetActive(false);
		this.m_ChatOnPos = base.transform.Find("pos").gameObject;
		this.m_BtnShow = base.transform.Find("flex/btn_notice_flex").gameObject;
		UIEventListener.Get(this.m_BtnShow).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		this.m_BtnNoShow = base.transform.Find("flex/btn_notice_flex2").gameObject;
		UIEventListener.Get(this.m_BtnNoShow).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		// The close button stays hidden until the slide-in callback in SetChatShow shows it.
		this.m_BtnNoShow.SetActive(false);
		this.m_ChatOldWordContent = base.transform.Find("liaotian/xialaliebiao").gameObject;
		// An own UIPanel lets the history drop-down take a separate depth; SetOldBtnClick puts it
		// two above this panel.
		this.m_ChatOldWordContent.AddComponent<UIPanel>();
		// Both nodes are templates that SetOldContent clones, so the originals stay hidden.
		this.m_ChatOldWordContent.transform.Find("liaotianlishi").gameObject.SetActive(false);
		this.m_ChatOldWordContent.transform.Find("moren").gameObject.SetActive(false);
		// Row template: AutoCreateChatItem clones it, and the anchor clone copies its local
		// position.
		this.m_ChatItem = base.transform.Find("liaotian/items_list/ScrollView/item").gameObject;
		this.m_ChatItem.transform.Find("gonggao").gameObject.SetActive(false);
		UILabel vipLabel = this.m_ChatItem.transform.Find("VIP").GetComponent<UILabel>();
		// The VIP font is switched to bitmap on the template before cloning, so each cloned row
		// inherits it.
		vipLabel.trueTypeFont = null;
		vipLabel.bitmapFont = UICommon.GetAssetFromDict<GameObject>("Font/VipFont").GetComponent<UIFont>();
		this.m_ChatItem.SetActive(false);
		this.m_ChatScrollView = base.transform.Find("liaotian/items_list/ScrollView").GetComponent<UIScrollView>();
		this.m_ChatScrollView.movement = UIScrollView.Movement.Vertical;
		this.m_ChatBg = base.transform.Find("liaotian/bg1").gameObject;
		UISprite sprite = this.m_ChatBg.GetComponent<UISprite>();
		// The scaled background height becomes the base for the clip regions set by the three init
		// methods.
		this.m_ScrollviewHeights = this.SetBGScale(sprite, sprite.width, sprite.height);
		sprite = base.transform.Find("liaotian/shijie/zi_zhezhao").GetComponent<UISprite>();
		sprite.pivot = UIWidget.Pivot.Top;
		// The mask is 200 units shorter than the scaled background.
		sprite.SetDimensions(545, this.m_ScrollviewHeights - 200);
		sprite = base.transform.Find("liaotian/siliao/zi_zhezhao_siliao").GetComponent<UISprite>();
		sprite.pivot = UIWidget.Pivot.Top;
		GameObject arrow = base.transform.Find("liaotian/items_list/ScrollView/item/qipaoweizhi/liantianqipao/jiantou_zuo").gameObject;
		arrow.transform.localPosition = new Vector3(-38f, 2f, 0f);
		this.m_InputChat = base.transform.Find("liaotian/shurulan/disframe").GetComponent<UIInput>();
		// Input accepts up to 100 characters, although each send method cuts the text to 50.
		this.SetUIInput(this.m_InputChat, 100, 130);
		// Runs last because it opens the default tab, which needs every node found above.
		this.InitData();
	}

	private int SetBGScale(UISprite sprBg, int width, int height)
	{
		// Divides by the parent's x scale so the drawn height stays the same after the parent
		// scales it; a height of 800 under a scale of 0.8 becomes 1000.
		int scaledHeight = (int)((float)height / this.transform.parent.localScale.x);
		sprBg.pivot = UIWidget.Pivot.Top;
		sprBg.SetDimensions(width, scaledHeight);
		return scaledHeight;
	}

	private void InitData()
	{
		// The template button becomes tab 0, and clones 1 and 2 are placed 170 and 340 units to
		// its right.
		this.m_ChatTypeButton = new List<GameObject>();
		GameObject template = base.transform.Find("liaotian/guild").gameObject;
		this.m_ChatTypeButton.Add(template);
		for (int i = 1; i <= 2; i++)
		{
			GameObject button = UnityEngine.Object.Instantiate(template) as GameObject;
			button.transform.parent = template.transform.parent;
			button.transform.localScale = template.transform.localScale;
			button.transform.localPosition = template.transform.localPosition + new Vector3((float)(170 * i), 0f, 0f);
			this.m_ChatTypeButton.Add(button);
			button.name = "guild" + i.ToString();
		}
		string[] titles = new string[]
		{
			GameData.GetLocalText("UI_Chat", "World"),
			GameData.GetLocalText("UI_Chat", "Private"),
			GameData.GetLocalText("UI_Chat", "Society")
		};
		// Button j maps to chat type j when BtnClick passes its index to SetChatTypeBtn.
		for (int j = 0; j < 3; j++)
		{
			UILabel label = this.m_ChatTypeButton[j].transform.Find("guild_lbl").GetComponent<UILabel>();
			label.text = titles[j];
			UIEventListener.Get(this.m_ChatTypeButton[j].transform.Find("anniu").gameObject).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		}
		this.m_BtnChatOldWord = base.transform.Find("liaotian/shurulan/liaotianjiantou").gameObject;
		UIEventListener.Get(this.m_BtnChatOldWord).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		// Opens the tab held in m_ChatType, which is 0 on a new instance.
		this.SetChatTypeBtn(this.m_ChatType);
	}

	/// <summary>
	/// Switches the world tab between showing a one-diamond cost and hiding it, based on freeCount.
	/// It moves m_BtnWorldChat, so initNormalChat must assign that button first.
	/// </summary>
	private void SetWorldChatFreeTime()
	{
		int freeCount = PlayerData.GetVipCountByKey(PlayerData.VipFunction.Word);
		freeCount = 5;
		UILabel freeLabel = base.transform.Find("liaotian/shijie/free").GetComponent<UILabel>();
		UILabel hintLabel = base.transform.Find("liaotian/shijie/guangbo_wenzi").GetComponent<UILabel>();
		UILabel costLabel = base.transform.Find("liaotian/shijie/zuanshi_shuzi").GetComponent<UILabel>();
		costLabel.text = "1";
		GameObject diamondIcon = base.transform.Find("liaotian/shijie/zuanshi").gameObject;
		diamondIcon.GetComponent<UISprite>().depth = costLabel.depth;
		// Below 10 the cost icon and label are hidden and the send button and hint move to y 224;
		// otherwise the cost shows and the hint sits at (217, 234).
		if (freeCount < 10)
		{
			diamondIcon.SetActive(false);
			costLabel.gameObject.SetActive(false);
			freeLabel.gameObject.SetActive(true);
			freeLabel.gameObject.SetActive(false);
			this.m_BtnWorldChat.transform.localPosition = new Vector3(this.m_BtnWorldChat.transform.localPosition.x, 224f, this.m_BtnWorldChat.transform.localPosition.z);
			hintLabel.transform.localPosition = new Vector3(205f, 224f, 0f);
		}
		else
		{
			diamondIcon.SetActive(true);
			costLabel.gameObject.SetActive(true);
			freeLabel.gameObject.SetActive(false);
			hintLabel.transform.localPosition = new Vector3(217f, 234f, 0f);
		}
	}

	/// <summary>
	/// Opens the world tab: clears the unread world count, shows the shijie subtree, binds its send
	/// button and places the input label and background between the tab's sprites.
	/// </summary>
	private void initNormalChat()
	{
		PlayerData.WorldMessage = 0;
		base.transform.Find("liaotian/siliao").gameObject.SetActive(false);
		base.transform.Find("liaotian/shijie").gameObject.SetActive(true);
		this.m_BtnWorldChat = base.transform.Find("liaotian/shijie/send_btn").gameObject;
		UIEventListener.Get(this.m_BtnWorldChat).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		this.m_InputChat.transform.Find("Label").GetComponent<UILabel>().depth = base.transform.Find("liaotian/shijie/shijie").GetComponent<UISprite>().depth - 1;
		this.m_InputChat.transform.Find("Background").GetComponent<UISprite>().depth = base.transform.Find("liaotian/shijie/zi_zhezhao").GetComponent<UISprite>().depth + 1;
		float clipHeight = (float)(this.m_ScrollviewHeights - 200 - 20);
		// For a scroll height h of 1000, clipHeight is 780, so the region is centred at y
		// -(780-420)/2 = -180 and is 520 by 790.
		this.m_ChatScrollView.GetComponent<UIPanel>().baseClipRegion = new Vector4(0f, -(clipHeight - 420f) / 2f, 520f, (float)(this.m_ScrollviewHeights - 210));
		UILabel hintLabel = base.transform.Find("liaotian/shijie/guangbo_wenzi").GetComponent<UILabel>();
		hintLabel.text = GameData.GetLocalText("UI_Chat", "SentMes2");
		// Closes the history drop-down whenever a tab opens.
		this.SetOldBtnClick(false);
		// Builds rows before SetWorldChatFreeTime places the send button and hint.
		this.CreateChats(UI_Chat.m_WorldChatList);
		this.m_InputChat.transform.Find("Label").gameObject.SetActive(true);
		this.SetWorldChatFreeTime();
	}

	/// <summary>
	/// Opens the private tab. It is the only tab that binds a click on the input field, so BtnClick
	/// can warn when no target is chosen; the binding stays after a tab switch, and BtnClick checks
	/// the tab.
	/// </summary>
	private void initPrivateChat()
	{
		PlayerData.PrivateMessage = 0;
		base.transform.Find("liaotian/siliao").gameObject.SetActive(true);
		base.transform.Find("liaotian/shijie").gameObject.SetActive(false);
		this.m_BtnPrivateChat = base.transform.Find("liaotian/siliao/send_btn").gameObject;
		UIEventListener.Get(this.m_BtnPrivateChat).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		this.m_InputChat.transform.Find("Label").GetComponent<UILabel>().depth = base.transform.Find("liaotian/siliao/zi_zhezhao_siliao").GetComponent<UISprite>().depth - 1;
		this.m_InputChat.transform.Find("Background").GetComponent<UISprite>().depth = base.transform.Find("liaotian/shijie/zi_zhezhao").GetComponent<UISprite>().depth + 1;
		UIEventListener.Get(this.m_InputChat.gameObject).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		UILabel sendToLabel = base.transform.Find("liaotian/siliao/siliaoduixiang/fasonggei").GetComponent<UILabel>();
		UILabel targetNameLabel = base.transform.Find("liaotian/siliao/siliaoduixiang/siliaomingzi").GetComponent<UILabel>();
		// With no target (Id 0) the send button is disabled, the send-to label hidden and a prompt
		// shown instead of a name.
		if (UI_Chat.m_ChatPlayer.Id > 0)
		{
			this.m_BtnPrivateChat.GetComponent<UIButton>().isEnabled = true;
			sendToLabel.gameObject.SetActive(true);
			targetNameLabel.text = UI_Chat.m_ChatPlayer.Name;
			this.m_InputChat.transform.Find("Label").gameObject.SetActive(true);
		}
		else
		{
			this.m_BtnPrivateChat.GetComponent<UIButton>().isEnabled = false;
			sendToLabel.gameObject.SetActive(false);
			targetNameLabel.text = GameData.GetLocalText("UI_Chat", "ChoosePrivate");
			this.m_InputChat.transform.Find("Label").gameObject.SetActive(false);
		}
		UILabel hintLabel = base.transform.Find("liaotian/siliao/guangbo_wenzi").GetComponent<UILabel>();
		hintLabel.text = GameData.GetLocalText("UI_Chat", "SentMes");
		float clipHeight = (float)(this.m_ScrollviewHeights - 240 - 20);
		// For h = 1000, clipHeight is 740, so the region is centred at y -(740-390)/2 - 20 = -195
		// and is 520 by 740.
		this.m_ChatScrollView.GetComponent<UIPanel>().baseClipRegion = new Vector4(0f, -(clipHeight - 390f) / 2f - 20f, 520f, clipHeight);
		this.SetOldBtnClick(false);
		this.CreateChats(UI_Chat.m_PrivateChatList);
	}

	/// <summary>
	/// Opens the guild tab with the world subtree and its send button. Nulling m_BtnWorldChat makes
	/// BtnClick, which tests the world button before the guild button, send this shared button's
	/// clicks to GuildChat.
	/// </summary>
	private void initUnionChat()
	{
		PlayerData.GuildMessage = 0;
		base.transform.Find("liaotian/siliao").gameObject.SetActive(false);
		base.transform.Find("liaotian/shijie").gameObject.SetActive(true);
		this.m_BtnWorldChat = null;
		this.m_BtnGuildChat = base.transform.Find("liaotian/shijie/send_btn").gameObject;
		UIEventListener.Get(this.m_BtnGuildChat).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		this.m_InputChat.transform.Find("Label").gameObject.SetActive(true);
		this.m_InputChat.transform.Find("Label").GetComponent<UILabel>().depth = base.transform.Find("liaotian/shijie/shijie").GetComponent<UISprite>().depth - 1;
		this.m_InputChat.transform.Find("Background").GetComponent<UISprite>().depth = base.transform.Find("liaotian/shijie/zi_zhezhao").GetComponent<UISprite>().depth + 1;
		float clipHeight = (float)(this.m_ScrollviewHeights - 200 - 20);
		this.m_ChatScrollView.GetComponent<UIPanel>().baseClipRegion = new Vector4(0f, -(clipHeight - 420f) / 2f, 520f, (float)(this.m_ScrollviewHeights - 210));
		this.SetOldBtnClick(false);
		this.CreateChats(UI_Chat.m_GuildChatList);
		// The cost display of the shared subtree is hidden and the hint and button use the same y
		// 224 as the free world layout.
		UILabel freeLabel = base.transform.Find("liaotian/shijie/free").GetComponent<UILabel>();
		freeLabel.gameObject.SetActive(false);
		UILabel costLabel = base.transform.Find("liaotian/shijie/zuanshi_shuzi").GetComponent<UILabel>();
		costLabel.gameObject.SetActive(false);
		GameObject diamondIcon = base.transform.Find("liaotian/shijie/zuanshi").gameObject;
		diamondIcon.gameObject.SetActive(false);
		UILabel hintLabel = base.transform.Find("liaotian/shijie/guangbo_wenzi").GetComponent<UILabel>();
		hintLabel.text = GameData.GetLocalText("UI_Chat", "SentMes");
		hintLabel.transform.localPosition = new Vector3(205f, 224f, 0f);
		this.m_BtnGuildChat.transform.localPosition = new Vector3(this.m_BtnGuildChat.transform.localPosition.x, 224f, this.m_BtnGuildChat.transform.localPosition.z);
	}

	/// <summary>
	/// Rebuilds the visible rows for the given channel; it returns at once while the panel is
	/// closed, so incoming messages only update the lists.
	/// </summary>
	private void CreateChats(List<NTM_ChatInfo> ChatList)
	{
		if (!UI_Chat.m_ChatIsOpened)
		{
			return;
		}
		// Sorts the source list in place, newest first, so the static channel list itself is
		// reordered.
		ChatList.Sort(new Comparison<NTM_ChatInfo>(this.ChatSort));
		UI_Chat.m_CurChatList.Clear();
		for (int i = 0; i < ChatList.Count; i++)
		{
			UI_Chat.m_CurChatList.Add(ChatList[i]);
		}
		// Destroys the previous build's rows before the arrays are resized for the new count.
		for (int j = 0; j < this.m_ChatItemList.Count; j++)
		{
			UnityEngine.Object.Destroy(this.m_ChatItemList[j]);
		}
		this.m_ChatItemList.Clear();
		this.m_ChatItems = new GameObject[UI_Chat.m_CurChatList.Count];
		this.m_ItemsPosY = new float[UI_Chat.m_CurChatList.Count];
		if (UI_Chat.m_CurChatList.Count > 0)
		{
			// Passes the old anchor so the view stays near where it was; AutoCreateChatItem clamps
			// it, and the starting value of -1 becomes 0.
			int oldIndex = UI_Chat.m_ChatItemIndex;
			UI_Chat.m_ChatItemIndex = 0;
			this.AutoCreateChatItem(oldIndex);
		}
		// Resets the scroll view to the tab's start position; the clip offset moves with it so the
		// rows stay in the same place on screen.
		int beginPosY = UI_Chat.m_BeginPosY[this.m_ChatType];
		this.m_ChatScrollView.transform.localPosition = new Vector3(-296f, beginPosY, 0f);
		this.m_ChatScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0f, -(float)beginPosY - 85);
	}

	/// <summary>
	/// Clamps index to the range 0 to Count-ChatItemMax+3, keeps rows from index-3 to
	/// index+ChatItemMax-4 and destroys the rest. With 30 entries the largest index is 20, whose
	/// window covers rows 17 to 29; with 5 entries index clamps to 0 and rows 0 to 4 are built.
	/// </summary>
	private void AutoCreateChatItem(int index)
	{
		index = ((index < UI_Chat.m_CurChatList.Count - this.ChatItemMax + 3) ? index : (UI_Chat.m_CurChatList.Count - this.ChatItemMax + 3));
		index = ((index >= 0) ? index : 0);
		UI_Chat.m_ChatItemIndex = index;
		bool created = false;
		for (int i = 0; i < UI_Chat.m_CurChatList.Count; i++)
		{
			// Rows outside the window are destroyed and their slots nulled, so scrolling back
			// rebuilds them.
			if (i < index - 3 || i >= index + this.ChatItemMax - 3)
			{
				if (this.m_ChatItems[i] != null)
				{
					UnityEngine.Object.Destroy(this.m_ChatItems[i]);
					this.m_ChatItems[i] = null;
				}
			}
			else if (this.m_ChatItems[i] == null)
			{
				GameObject item = UnityEngine.Object.Instantiate(this.m_ChatItem) as GameObject;
				item.transform.parent = this.m_ChatItem.transform.parent;
				item.transform.localScale = this.m_ChatItem.transform.localScale;
				// Only the anchor row takes the template position, 20 lower on the private tab;
				// the layout pass below places the others relative to it.
				if (i == index)
				{
					item.transform.localPosition = this.m_ChatItem.transform.localPosition;
					if (this.m_ChatType == 1)
					{
						item.transform.localPosition -= new Vector3(0f, 20f, 0f);
					}
				}
				item.name = i.ToString();
				// Tabs 0 and 2 share SetWorldChat and tab 1 uses SetPrivateChat; each one writes
				// m_ItemsPosY[i].
				if (this.m_ChatType == 0)
				{
					this.SetWorldChat(item, UI_Chat.m_CurChatList[i], i);
				}
				else if (this.m_ChatType == 1)
				{
					this.SetPrivateChat(item, UI_Chat.m_CurChatList[i], i);
				}
				else
				{
					this.SetWorldChat(item, UI_Chat.m_CurChatList[i], i);
				}
				this.m_ChatItems[i] = item;
				created = true;
			}
		}
		// The layout runs only when at least one row was created, so an unchanged window leaves
		// the positions alone.
		if (created)
		{
			float offset = 0f;
			// Rows from the anchor downward stack by cumulative height, capped at Count: with
			// heights 80 and 100, the next two rows sit 80 and 180 below the anchor.
			int end = (index + this.ChatItemMax - 3 > UI_Chat.m_CurChatList.Count) ? UI_Chat.m_CurChatList.Count : (index + this.ChatItemMax - 3);
			for (int j = index; j < end; j++)
			{
				// On the private tab, rows from other players are raised 20 units.
				if (PlayerData.PID != UI_Chat.m_CurChatList[j].Id && this.m_ChatType == 1)
				{
					this.m_ChatItems[j].transform.localPosition = this.m_ChatItems[index].transform.localPosition + new Vector3(0f, -offset + 20f, 0f);
				}
				else
				{
					this.m_ChatItems[j].transform.localPosition = this.m_ChatItems[index].transform.localPosition + new Vector3(0f, -offset, 0f);
				}
				offset += this.m_ItemsPosY[j];
			}
			offset = 0f;
			// Lays out the up to three rows above the anchor, moving upward by their own heights.
			// The loop is skipped when index is 0, since no row lies above the anchor.
			end = ((index - 3 > 0) ? (index - 3) : 0);
			if (index - 1 >= 0)
			{
				for (int k = index - 1; k >= end; k--)
				{
					// The height is added before the move, so row index-1 sits its own height
					// above the anchor.
					offset += this.m_ItemsPosY[k];
					this.m_ChatItems[k].transform.localPosition = this.m_ChatItems[index].transform.localPosition + new Vector3(0f, offset, 0f);
				}
			}
			// Rebuilt from the array, null slots included, so list and array indices still match
			// m_CurChatList.
			this.m_ChatItemList = new List<GameObject>(this.m_ChatItems);
		}
	}

	/// <summary>
	/// Fills a world or guild row and stores its height. A null Content returns before the height
	/// is written, so that row adds 0 to the stacking.
	/// </summary>
	private void SetWorldChat(GameObject obj, NTM_ChatInfo chat, int index)
	{
		obj.SetActive(true);
		if (chat.Content == null)
		{
			return;
		}
		UILabel nameLabel = null;
		UILabel levelLabel = null;
		UILabel timeLabel = null;
		UILabel vipLabel = obj.transform.Find("VIP").GetComponent<UILabel>();
		// Rows from players with a VIP level above 0 have the avatar frame hidden.
		if (chat.Viplv > 0)
		{
			obj.transform.Find("touxiangshijian/frame").gameObject.SetActive(false);
		}
		obj.transform.Find("siliao").gameObject.SetActive(false);
		UISprite icon = obj.transform.Find("touxiangshijian/icon").GetComponent<UISprite>();
		NGuiHelper.ChangeIconByID(icon, chat.Leader, string.Empty, false, false);
		NGuiHelper.SetSpriteMask2(icon, "mask_MainUI");
		UISprite bubble = obj.transform.Find("qipaoweizhi/liantianqipao/duihua_di").GetComponent<UISprite>();
		UILabel contentLabel = obj.transform.Find("qipaoweizhi/liantianqipao/content").GetComponent<UILabel>();
		// The content label is reparented under the bubble, so it follows the bubble's pivot and
		// position.
		contentLabel.transform.parent = bubble.transform;
		contentLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		contentLabel.text = chat.Content;
		// The text is measured unconstrained first; at 216 units or wider the width is fixed at
		// 216 and the height grows, so long messages wrap.
		if (contentLabel.drawingDimensions.z - contentLabel.drawingDimensions.x >= 216f)
		{
			contentLabel.SetDimensions(216, 20);
			contentLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
		}
		int contentOffsetX = 10;
		// The player's own messages go on the right through the you nodes with the text shifted
		// -10; other players' go on the left through the zuo nodes with +10.
		if (PlayerData.PID == chat.Id)
		{
			contentOffsetX = -10;
			nameLabel = obj.transform.Find("you/name").GetComponent<UILabel>();
			nameLabel.pivot = UIWidget.Pivot.Right;
			nameLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
			nameLabel.text = chat.Name;
			float nameExtra = nameLabel.drawingDimensions.z - nameLabel.drawingDimensions.x;
			// Only the name width beyond 65 counts: a 90-unit name pushes the bubble 25 units left
			// and puts the time label at x -180.
			nameExtra = ((nameExtra - 65f > 0f) ? (nameExtra - 65f) : 0f);
			obj.transform.Find("qipaoweizhi/liantianqipao").localPosition = obj.transform.Find("qipaoweizhi/qipao_you").localPosition + new Vector3(-nameExtra, 0f, 0f);
			bubble.pivot = UIWidget.Pivot.TopRight;
			contentLabel.pivot = UIWidget.Pivot.TopRight;
			contentLabel.alignment = NGUIText.Alignment.Left;
			obj.transform.Find("zuo").gameObject.SetActive(false);
			levelLabel = obj.transform.Find("you/level").GetComponent<UILabel>();
			timeLabel = obj.transform.Find("you/time").GetComponent<UILabel>();
			timeLabel.transform.localPosition = new Vector3(-155f - nameExtra, 0f, 0f);
			obj.transform.Find("touxiangshijian").localPosition = obj.transform.Find("pos").localPosition;
			vipLabel.gameObject.SetActive(false);
			obj.transform.Find("VIP").gameObject.SetActive(false);
			obj.transform.Find("qipaoweizhi/liantianqipao/jiantou_zuo").gameObject.SetActive(false);
		}
		else
		{
			nameLabel = obj.transform.Find("zuo/name").GetComponent<UILabel>();
			nameLabel.pivot = UIWidget.Pivot.Left;
			nameLabel.text = chat.Name;
			obj.transform.Find("qipaoweizhi/liantianqipao").localPosition = obj.transform.Find("qipaoweizhi/qipao_zuo").localPosition;
			bubble.pivot = UIWidget.Pivot.TopLeft;
			contentLabel.pivot = UIWidget.Pivot.TopLeft;
			obj.transform.Find("you").gameObject.SetActive(false);
			timeLabel = obj.transform.Find("zuo/time").GetComponent<UILabel>();
			timeLabel.transform.localPosition = new Vector3(220f, 0f, 0f);
			levelLabel = obj.transform.Find("zuo/level").GetComponent<UILabel>();
			NGuiHelper.SetVipNum(vipLabel, chat.Viplv);
			// Another player's avatar gets a 180 by 80 collider, centred 60 units right, so
			// BtnClick can catch a click on it; the drag component lets a drag on it still scroll
			// the list.
			icon.gameObject.AddComponent<BoxCollider>().size = new Vector3(180f, 80f, 1f);
			icon.gameObject.GetComponent<BoxCollider>().center = new Vector3(60f, 0f, 0f);
			icon.gameObject.AddComponent<UIDragScrollView>().scrollView = this.m_ChatScrollView;
			UIEventListener.Get(icon.gameObject).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
			obj.transform.Find("qipaoweizhi/liantianqipao/jiantou_you").gameObject.SetActive(false);
		}
		levelLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		levelLabel.text = "Lv." + chat.Lv.ToString();
		// The returned bubble height sets both the separator position and the row height.
		int bubbleHeight = this.setAutoDialogSize(contentLabel, bubble, chat.Content);
		contentLabel.transform.localPosition = new Vector3(contentOffsetX, -13f, 0f);
		List<int> dayHourMinSec = GlobalTools.GetDayHourMinSec(chat.Time);
		// Hour and minute come from slots 1 and 2 of the list and are zero-padded, so 7 and 5 show
		// as 07:05.
		string hour = (dayHourMinSec[1] > 9) ? dayHourMinSec[1].ToString() : ("0" + dayHourMinSec[1]);
		string minute = (dayHourMinSec[2] > 9) ? dayHourMinSec[2].ToString() : ("0" + dayHourMinSec[2]);
		timeLabel.text = hour + ":" + minute;
		// The time label moves toward the bubble by 236 minus the bubble width: a 136-wide bubble
		// gives 100, so a left-side label at 220 ends at 120, and a right-side one at -155 ends at
		// -55.
		float widthGap = 236f - bubble.drawingDimensions.z + bubble.drawingDimensions.x;
		float timeX = (timeLabel.transform.localPosition.x <= 0f) ? (timeLabel.transform.localPosition.x + widthGap) : (timeLabel.transform.localPosition.x - widthGap);
		timeLabel.transform.localPosition = new Vector3(timeX, 0f, 0f);
		obj.transform.Find("fengexian").localPosition = new Vector3(0f, -(float)bubbleHeight, 0f);
		// Row height is 40 plus the bubble: a 65-high bubble gives 105.
		this.m_ItemsPosY[index] = (float)(40 + bubbleHeight);
	}

	/// <summary>
	/// Sizes the bubble to the text: height is text height plus 25 and width is text width plus 20,
	/// at least 40. Text 150 by 40 gives a 170 by 65 bubble and returns 65.
	/// </summary>
	private int setAutoDialogSize(UILabel uiLabelDes, UISprite uiSprDes, string des)
	{
		uiLabelDes.text = des;
		int height = (int)(uiLabelDes.drawingDimensions.w - uiLabelDes.drawingDimensions.y) + 25;
		uiSprDes.SetDimensions(Mathf.Max((int)(uiLabelDes.drawingDimensions.z - uiLabelDes.drawingDimensions.x) + 20, 40), height);
		return height;
	}

	/// <summary>
	/// Fills a private row like SetWorldChat but without a null-Content check; the player's own
	/// messages also show the recipient's name and level in the siliao node, moved to pos2.
	/// </summary>
	private void SetPrivateChat(GameObject obj, NTM_ChatInfo chat, int index)
	{
		obj.SetActive(true);
		UILabel nameLabel = null;
		UILabel levelLabel = null;
		UILabel timeLabel = null;
		UILabel vipLabel = obj.transform.Find("VIP").GetComponent<UILabel>();
		if (chat.Viplv > 0)
		{
			obj.transform.Find("touxiangshijian/frame").gameObject.SetActive(false);
		}
		UISprite icon = obj.transform.Find("touxiangshijian/icon").GetComponent<UISprite>();
		NGuiHelper.ChangeIconByID(icon, chat.Leader, string.Empty, false, false);
		NGuiHelper.SetSpriteMask2(icon, "mask_MainUI");
		UISprite bubble = obj.transform.Find("qipaoweizhi/liantianqipao/duihua_di").GetComponent<UISprite>();
		UILabel contentLabel = obj.transform.Find("qipaoweizhi/liantianqipao/content").GetComponent<UILabel>();
		contentLabel.transform.parent = bubble.transform;
		contentLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		contentLabel.text = chat.Content;
		if (contentLabel.drawingDimensions.z - contentLabel.drawingDimensions.x >= 216f)
		{
			contentLabel.SetDimensions(216, 20);
			contentLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
		}
		int contentOffsetX = 10;
		if (PlayerData.PID == chat.Id)
		{
			contentOffsetX = -10;
			nameLabel = obj.transform.Find("you/name").GetComponent<UILabel>();
			nameLabel.pivot = UIWidget.Pivot.Right;
			nameLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
			nameLabel.text = chat.Name;
			float nameExtra = nameLabel.drawingDimensions.z - nameLabel.drawingDimensions.x;
			nameExtra = ((nameExtra - 65f > 0f) ? (nameExtra - 65f) : 0f);
			obj.transform.Find("qipaoweizhi/liantianqipao").localPosition = obj.transform.Find("qipaoweizhi/qipao_you").localPosition + new Vector3(-nameExtra, 0f, 0f);
			bubble.pivot = UIWidget.Pivot.TopRight;
			contentLabel.pivot = UIWidget.Pivot.TopRight;
			contentLabel.alignment = NGUIText.Alignment.Left;
			obj.transform.Find("siliao").localPosition = obj.transform.Find("pos2").localPosition;
			UILabel sendToLabel = obj.transform.Find("siliao/fasonggei").GetComponent<UILabel>();
			UILabel targetNameLabel = obj.transform.Find("siliao/name").GetComponent<UILabel>();
			targetNameLabel.pivot = UIWidget.Pivot.Left;
			targetNameLabel.text = chat.TargetName;
			UILabel targetLevelLabel = obj.transform.Find("siliao/level").GetComponent<UILabel>();
			targetLevelLabel.text = "Lv." + chat.TargetLv;
			obj.transform.Find("zuo").gameObject.SetActive(false);
			levelLabel = obj.transform.Find("you/level").GetComponent<UILabel>();
			timeLabel = obj.transform.Find("you/time").GetComponent<UILabel>();
			timeLabel.transform.localPosition = new Vector3(-155f - nameExtra, 0f, 0f);
			obj.transform.Find("touxiangshijian").localPosition = obj.transform.Find("pos").localPosition;
			vipLabel.gameObject.SetActive(false);
			obj.transform.Find("VIP").gameObject.SetActive(false);
			obj.transform.Find("qipaoweizhi/liantianqipao/jiantou_zuo").gameObject.SetActive(false);
		}
		else
		{
			obj.transform.Find("siliao").gameObject.SetActive(false);
			obj.transform.Find("qipaoweizhi/liantianqipao").localPosition = obj.transform.Find("qipaoweizhi/qipao_zuo").localPosition;
			bubble.pivot = UIWidget.Pivot.TopLeft;
			contentLabel.pivot = UIWidget.Pivot.TopLeft;
			obj.transform.Find("you").gameObject.SetActive(false);
			nameLabel = obj.transform.Find("zuo/name").GetComponent<UILabel>();
			nameLabel.pivot = UIWidget.Pivot.Left;
			nameLabel.text = chat.Name;
			timeLabel = obj.transform.Find("zuo/time").GetComponent<UILabel>();
			timeLabel.transform.localPosition = new Vector3(220f, 0f, 0f);
			levelLabel = obj.transform.Find("zuo/level").GetComponent<UILabel>();
			NGuiHelper.SetVipNum(vipLabel, chat.Viplv);
			icon.gameObject.AddComponent<BoxCollider>().size = new Vector3(180f, 80f, 1f);
			icon.gameObject.GetComponent<BoxCollider>().center = new Vector3(60f, 0f, 0f);
			UIEventListener.Get(icon.gameObject).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
			obj.transform.Find("qipaoweizhi/liantianqipao/jiantou_you").gameObject.SetActive(false);
		}
		levelLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		levelLabel.text = "Lv." + chat.Lv.ToString();
		int bubbleHeight = this.setAutoDialogSize(contentLabel, bubble, chat.Content);
		contentLabel.transform.localPosition = new Vector3(contentOffsetX, -13f, 0f);
		List<int> dayHourMinSec = GlobalTools.GetDayHourMinSec(chat.Time);
		string hour = (dayHourMinSec[1] > 9) ? dayHourMinSec[1].ToString() : ("0" + dayHourMinSec[1]);
		string minute = (dayHourMinSec[2] > 9) ? dayHourMinSec[2].ToString() : ("0" + dayHourMinSec[2]);
		timeLabel.text = hour + ":" + minute;
		float widthGap = 236f - bubble.drawingDimensions.z + bubble.drawingDimensions.x;
		float timeX = (timeLabel.transform.localPosition.x <= 0f) ? (timeLabel.transform.localPosition.x + widthGap) : (timeLabel.transform.localPosition.x - widthGap);
		timeLabel.transform.localPosition = new Vector3(timeX, 0f, 0f);
		obj.transform.Find("fengexian").localPosition = new Vector3(0f, -(float)bubbleHeight, 0f);
		this.m_ItemsPosY[index] = (float)(40 + bubbleHeight);
		// The first row gets 20 extra and the player's own rows another 20, so the player's own
		// first row with a 65-high bubble is 40+65+20+20 = 145 high.
		if (index == 0)
		{
			this.m_ItemsPosY[0] += 20f;
		}
		if (contentOffsetX < 0)
		{
			this.m_ItemsPosY[index] += 20f;
		}
	}

	/// <summary>
	/// Sorts by Time descending: the later message comes first.
	/// </summary>
	private int ChatSort(NTM_ChatInfo chat1, NTM_ChatInfo chat2)
	{
		if (chat1.Time > chat2.Time)
		{
			return -1;
		}
		return 1;
	}

	/// <summary>
	/// Opens tab mod. The guild tab needs the guild system open and a GuildId above 0; otherwise a
	/// hint shows or it returns early, and m_ChatType keeps its old value.
	/// </summary>
	private void SetChatTypeBtn(int mod)
	{
		if (mod == 0)
		{
			this.m_ChatType = mod;
			this.initNormalChat();
		}
		else if (mod != 1)
		{
			if (!GameData.GetSystemIsOpen<UI_UnionMain>(-1, true))
			{
				return;
			}
			if (PlayerData.GuildInfo.GuildId > 0)
			{
				this.m_ChatType = mod;
				this.initUnionChat();
			}
			else
			{
				UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_Chat", "NeedJoinAUnion"));
			}
		}
		else
		{
			this.m_ChatType = mod;
			this.initPrivateChat();
		}
		// Every tab is reset, then the current one shows anniu_di and hides anniu, the node that
		// carries the click listener, so the active tab cannot be clicked again.
		for (int i = 0; i < 3; i++)
		{
			this.m_ChatTypeButton[i].transform.Find("anniu_di").gameObject.SetActive(false);
			this.m_ChatTypeButton[i].transform.Find("anniu").gameObject.SetActive(true);
		}
		this.m_ChatTypeButton[this.m_ChatType].transform.Find("anniu_di").gameObject.SetActive(true);
		this.m_ChatTypeButton[this.m_ChatType].transform.Find("anniu").gameObject.SetActive(false);
		// This panel goes one above its parent and the scroll view one above this panel, so the
		// rows draw over the panel.
		base.GetComponent<UIPanel>().depth = this.transform.parent.GetComponent<UIPanel>().depth + 1;
		this.m_ChatScrollView.GetComponent<UIPanel>().depth = base.GetComponent<UIPanel>().depth + 1;
	}

	/// <summary>
	/// Opens or closes the history drop-down and swaps the arrow icons; opening rebuilds the
	/// entries.
	/// </summary>
	private void SetOldBtnClick(bool flag)
	{
		this.m_ChatOldShow = flag;
		this.m_InputChat.transform.parent.Find("jiantouxia").gameObject.SetActive(!flag);
		this.m_InputChat.transform.parent.Find("jiantoushang").gameObject.SetActive(flag);
		this.m_ChatOldWordContent.SetActive(flag);
		if (flag)
		{
			this.m_ChatOldWordContent.GetComponent<UIPanel>().depth = base.GetComponent<UIPanel>().depth + 2;
			this.ResetChatContent();
		}
	}

	/// <summary>
	/// Clears old clones, then builds one entry for each item in PlayerData.ChatContent. An empty
	/// history shows a hint and closes again; the close call does not rebuild, so it cannot
	/// recurse.
	/// </summary>
	private void ResetChatContent()
	{
		for (int i = 0; i < this.m_ChatOldContents.Count; i++)
		{
			UnityEngine.Object.Destroy(this.m_ChatOldContents[i]);
			UnityEngine.Object.Destroy(this.m_ChatOldContentBtns[i]);
		}
		this.m_ChatOldContents.Clear();
		this.m_ChatOldContentBtns.Clear();
		if (PlayerData.ChatContent.Count == 0)
		{
			UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_Chat", "NoRecord"));
			this.SetOldBtnClick(false);
			return;
		}
		for (int j = 0; j < PlayerData.ChatContent.Count; j++)
		{
			this.SetOldContent(j);
		}
		UISprite background = this.m_ChatOldWordContent.transform.Find("xialaltiao_bg").GetComponent<UISprite>();
		background.pivot = UIWidget.Pivot.Top;
		// Three entries give a background 3*50+20 = 170 high.
		background.SetDimensions(background.width, PlayerData.ChatContent.Count * 50 + 20);
	}

	/// <summary>
	/// Clones the history template label and button for entry index, 50 units lower for each index.
	/// Text longer than 10 characters is cut to 10 plus an ellipsis.
	/// </summary>
	private void SetOldContent(int index)
	{
		UILabel templateLabel = this.m_ChatOldWordContent.transform.Find("liaotianlishi").GetComponent<UILabel>();
		GameObject templateButton = this.m_ChatOldWordContent.transform.Find("moren").gameObject;
		UILabel label = UnityEngine.Object.Instantiate(templateLabel) as UILabel;
		label.transform.parent = templateLabel.transform.parent;
		label.transform.localScale = templateLabel.transform.localScale;
		label.transform.localPosition = templateLabel.transform.localPosition + new Vector3(10f, -(float)(50 * index), 0f);
		label.name = "content" + index;
		label.pivot = UIWidget.Pivot.Left;
		label.overflowMethod = UILabel.Overflow.ResizeFreely;
		if (PlayerData.ChatContent[index].Length > 10)
		{
			label.text = PlayerData.ChatContent[index].Substring(0, 10) + "…";
		}
		else
		{
			label.text = PlayerData.ChatContent[index];
		}
		this.m_ChatOldContents.Add(label);
		GameObject button = UnityEngine.Object.Instantiate(templateButton) as GameObject;
		button.transform.parent = templateButton.transform.parent;
		button.transform.localScale = templateButton.transform.localScale;
		button.transform.localPosition = templateButton.transform.localPosition + new Vector3(0f, -(float)(50 * index), 0f);
		button.name = "BtnContent" + index;
		UIEventListener.Get(button).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		this.m_ChatOldContentBtns.Add(button);
		// The label is parented to its button so the two move together; the button's list index
		// equals its index in PlayerData.ChatContent, which BtnClick uses to fill the input.
		label.transform.parent = button.transform;
		label.gameObject.SetActive(true);
		button.SetActive(true);
	}

	/// <summary>
	/// Caps input length and shifts the input label right by offSet, right-aligned at a fixed width
	/// and font size.
	/// </summary>
	private void SetUIInput(UIInput uiInput, int charLimit, int offSet)
	{
		uiInput.characterLimit = charLimit;
		UILabel label = uiInput.gameObject.transform.Find("Label").GetComponent<UILabel>();
		label.gameObject.transform.localPosition += new Vector3(offSet, 0f, 0f);
		label.overflowMethod = UILabel.Overflow.ResizeFreely;
		label.pivot = UIWidget.Pivot.Right;
		label.alignment = NGUIText.Alignment.Right;
		label.width = 250;
		label.fontSize = 30;
	}

	/// <summary>
	/// Coroutine that opens the panel on tab index. The 0.3 s wait outlasts the 0.25 s slide. With
	/// isFresh it does a full fetch (1) when no channel is shown and an incremental one (0)
	/// otherwise, and the tab is then rebuilt from GetChat's callback.
	/// </summary>
	public IEnumerator EnterChat(int index, bool isFresh = false)
	{
		if (this.MoveFlag)
		{
			this.MoveFlag = false;
			this.m_ChatType = index;
			UIManager.SetDepth(base.gameObject);
			this.m_ChatScrollView.GetComponent<UIPanel>().depth = base.GetComponent<UIPanel>().depth + 1;
			this.SetChatShow(true);
			yield return new WaitForSeconds(0.3f);
			if (isFresh)
			{
				if (UI_Chat.m_CurChatList.Count == 0)
				{
					this.GetChat(1, index);
				}
				else
				{
					this.GetChat(0, index);
				}
			}
			else
			{
				UI_Chat.m_LastFreshTime = PlayerData.SystemTime;
				this.SetChatTypeBtn(this.m_ChatType);
			}
			this.MoveFlag = true;
		}
		yield break;
	}

	/// <summary>
	/// Routes clicks by object identity, in order; m_BtnWorldChat and m_BtnGuildChat can refer to
	/// the same object, so which one is non-null decides the route.
	/// </summary>
	private void BtnClick(GameObject obj)
	{
		if (this.m_BtnShow == obj)
		{
			switch (this.ChatBlock)
			{
			case 0:
				UIManager.EnterMainUIChat(0);
				this.m_ChatType = 0;
				break;
			case 1:
				UIManager.EnterUnionHall(2);
				this.m_ChatType = 2;
				break;
			}
			base.StartCoroutine(this.EnterChat(this.m_ChatType, true));
		}
		else if (this.m_BtnNoShow == obj)
		{
			// Hiding resets the anchor, so the next build starts at the newest row.
			UI_Chat.m_ChatItemIndex = 0;
			this.SetChatShow(false);
		}
		else if (this.m_BtnWorldChat == obj)
		{
			this.WorldChat(this.m_InputChat.value);
		}
		else if (this.m_BtnPrivateChat == obj)
		{
			// Private and guild sends clear the input at once; a world send clears it only in its
			// success callback.
			this.PrivateChat(this.m_InputChat.value);
			this.m_InputChat.value = string.Empty;
		}
		else if (this.m_BtnGuildChat == obj)
		{
			Debug.Log("m_BtnGuildChat");
			this.GuildChat(this.m_InputChat.value);
			this.m_InputChat.value = string.Empty;
		}
		else if (this.m_BtnChatOldWord == obj)
		{
			this.SetOldBtnClick(!this.m_ChatOldShow);
		}
		else if (this.m_InputChat.gameObject == obj)
		{
			if (UI_Chat.m_ChatPlayer.Id == 0 && this.m_ChatType == 1)
			{
				UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_Chat", "NeedATarget"));
			}
		}
		else
		{
			// Other clicks are matched against tab buttons, then history entries, then row
			// avatars.
			for (int i = 0; i < this.m_ChatTypeButton.Count; i++)
			{
				if (obj == this.m_ChatTypeButton[i].transform.Find("anniu").gameObject)
				{
					this.SetChatTypeBtn(i);
					return;
				}
			}
			for (int j = 0; j < this.m_ChatOldContentBtns.Count; j++)
			{
				if (this.m_ChatOldContentBtns[j] == obj)
				{
					this.SetOldBtnClick(false);
					// Copies the full history text, not the truncated label, into the input.
					this.m_InputChat.value = PlayerData.ChatContent[j];
					return;
				}
			}
			for (int k = 0; k < this.m_ChatItemList.Count; k++)
			{
				// k indexes m_ChatItems and m_CurChatList together; null slots are skipped because
				// rows outside the window do not exist.
				if (!(this.m_ChatItems[k] == null) && obj == this.m_ChatItems[k].transform.Find("touxiangshijian/icon").gameObject)
				{
					// On the world and guild tabs, an avatar click opens a friend dialog; the
					// loaded scene name decides which dialog is loaded.
					if (this.m_ChatType == 0 || this.m_ChatType == 2)
					{
						FriendPlayerInfo friendInfo = new FriendPlayerInfo
						{
							pId = UI_Chat.m_CurChatList[k].Id,
							id = UI_Chat.m_CurChatList[k].Leader,
							name = UI_Chat.m_CurChatList[k].Name,
							rare = 0,
							level = UI_Chat.m_CurChatList[k].Lv,
							vipLv = UI_Chat.m_CurChatList[k].Viplv,
							GuildName = UI_Chat.m_CurChatList[k].GuildName
						};
						if (SceneMgr.LoadedSceneName.Equals("LV_Battle_boss") || SceneMgr.LoadedSceneName.Equals("LV_TownGuild"))
						{
							base.StartCoroutine(UICommon.LoadUIRes(UI_EchoChromeAddFriend.GetResName(), delegate
							{
								UIManager.GetEchoChromeAddFriend().Init(friendInfo);
							}, null));
						}
						else
						{
							List<string> resName = UI_AddFriendsDialog.GetResName();
							base.StartCoroutine(UICommon.LoadUIRes(resName, delegate
							{
								UIManager.GetAddFriendDialog().InitData(friendInfo);
							}, null));
						}
					}
					else if (this.m_ChatType == 1)
					{
						// On the private tab, the target becomes the other party: the recipient if
						// the player sent the message, otherwise the sender. Reopening the tab
						// then enables the send button.
						if (UI_Chat.m_CurChatList[k].Id == PlayerData.PID)
						{
							UI_Chat.m_ChatPlayer.Name = UI_Chat.m_CurChatList[k].TargetName;
							UI_Chat.m_ChatPlayer.Lv = UI_Chat.m_CurChatList[k].TargetLv;
							UI_Chat.m_ChatPlayer.Id = UI_Chat.m_CurChatList[k].TargetID;
						}
						else
						{
							UI_Chat.m_ChatPlayer.Name = UI_Chat.m_CurChatList[k].Name;
							UI_Chat.m_ChatPlayer.Lv = UI_Chat.m_CurChatList[k].Lv;
							UI_Chat.m_ChatPlayer.Id = UI_Chat.m_CurChatList[k].Id;
						}
						UI_Tips.MessageHint(base.gameObject, string.Format(GameData.GetLocalText("UI_Chat", "CanTalkTo"), UI_Chat.m_ChatPlayer.Name));
						this.SetChatTypeBtn(this.m_ChatType);
					}
					return;
				}
			}
		}
	}

	/// <summary>
	/// Does nothing if already in the requested state. Pending actions are cleared so quick toggles
	/// do not stack; opening jumps out by m_pos and then moves to m_ChatOnPos, and closing moves
	/// back by m_pos.
	/// </summary>
	public void SetChatShow(bool flag)
	{
		if (UI_Chat.m_ChatIsOpened == flag)
		{
			return;
		}
		UI_Chat.m_ChatIsOpened = flag;
		iAction.ClearAction(this.m_ChatObj, false);
		if (flag)
		{
			this.m_ChatObj.SetActive(true);
			this.m_ChatObj.transform.localPosition += this.m_pos;
			iAction.AddActionWithCallback(this.m_ChatObj, new ActionMoveTo(0.25f, this.m_ChatOnPos.transform.localPosition), delegate
			{
				this.m_BtnNoShow.SetActive(true);
			});
		}
		else
		{
			iAction.AddAction(this.m_ChatObj, new ActionMoveBy(0.25f, this.m_pos));
			this.m_BtnNoShow.SetActive(false);
		}
	}

	/// <summary>
	/// Puts the panel straight at its hidden position without animation and marks it closed.
	/// </summary>
	public void SetChatBeginPos()
	{
		UI_Chat.m_ChatIsOpened = false;
		iAction.ClearAction(this.m_ChatObj, false);
		this.m_ChatObj.transform.localPosition = this.m_pos + this.m_ChatOnPos.transform.localPosition;
		this.m_BtnNoShow.SetActive(false);
	}

	private void Start()
	{
	}

	/// <summary>
	/// Moves the row window one step per frame: with the anchor at y -100 and 80 high, the anchor
	/// moves back a row once -scrollY+88 passes -60 and forward once it drops below -140.
	/// </summary>
	private void Update()
	{
		if (UI_Chat.m_ChatIsOpened && this.m_ChatItemList.Count > 0)
		{
			float itemY = this.m_ChatItemList[UI_Chat.m_ChatItemIndex].transform.localPosition.y;
			if (-this.m_ChatScrollView.transform.localPosition.y + 88f > itemY + this.m_ItemsPosY[UI_Chat.m_ChatItemIndex] / 2f)
			{
				this.AutoCreateChatItem(UI_Chat.m_ChatItemIndex - 1);
			}
			else if (-this.m_ChatScrollView.transform.localPosition.y + 88f < itemY - this.m_ItemsPosY[UI_Chat.m_ChatItemIndex] / 2f)
			{
				this.AutoCreateChatItem(UI_Chat.m_ChatItemIndex + 1);
			}
		}
		// Polling continues while closed, only on the longer interval; GetChat resets the
		// timestamp when it sends, so at most one request starts per interval.
		if (UI_Chat.m_ChatIsOpened && PlayerData.SystemTime - UI_Chat.m_LastFreshTime > this.m_FreshTime_Chat)
		{
			this.GetChat(0, this.m_ChatType);
		}
		else if (!UI_Chat.m_ChatIsOpened && PlayerData.SystemTime - UI_Chat.m_LastFreshTime > this.m_FreshTime_Main)
		{
			this.GetChat(0, this.m_ChatType);
		}
	}

	/// <summary>
	/// Saves private entry i as ten settings keys that end in i.
	/// </summary>
	private void GameSettingToChatInfo(NTM_ChatInfo ChatInfo, int i)
	{
		GameSetting.SetValue("UI_MainUI", "PrivateChatContent" + i, ChatInfo.Content, true);
		GameSetting.SetValue("UI_MainUI", "PrivateChatName" + i, ChatInfo.Name, true);
		GameSetting.SetValue("UI_MainUI", "PrivateChatTargetName" + i, ChatInfo.TargetName, true);
		GameSetting.SetValue("UI_MainUI", "PrivateChatTime" + i, ChatInfo.Time.ToString(), true);
		GameSetting.SetValue("UI_MainUI", "PrivateChatLeader" + i, ChatInfo.Leader.ToString(), true);
		GameSetting.SetValue("UI_MainUI", "PrivateChatViplv" + i, ChatInfo.Viplv.ToString(), true);
		GameSetting.SetValue("UI_MainUI", "PrivateChatId" + i, ChatInfo.Id.ToString(), true);
		GameSetting.SetValue("UI_MainUI", "PrivateChatLv" + i, ChatInfo.Lv.ToString(), true);
		GameSetting.SetValue("UI_MainUI", "PrivateChatTargetID" + i, ChatInfo.TargetID.ToString(), true);
		GameSetting.SetValue("UI_MainUI", "PrivateChatTargetLv" + i, ChatInfo.TargetLv.ToString(), true);
	}

	/// <summary>
	/// Merges entries into PlayerData.PrivateChatContent at the front, and only those newer than
	/// the current front. With a front time of 100, incoming 90, 120 and 130 insert 120 and then
	/// 130, while 130 followed by 120 inserts only 130. The list is trimmed to 100, then rebuilt
	/// into m_PrivateChatList and saved.
	/// </summary>
	private void ResetPrivateContent(List<NTM_ChatInfo> ChatList)
	{
		for (int i = 0; i < ChatList.Count; i++)
		{
			if (PlayerData.PrivateChatContent.Count == 0 || ChatList[i].Time > PlayerData.PrivateChatContent[0].Time)
			{
				PlayerData.PrivateChatContent.Insert(0, ChatList[i]);
				if (ChatList[i].Id != PlayerData.PID)
				{
					// Only messages from other players raise the unread private count.
					PlayerData.PrivateMessage++;
				}
			}
			if (PlayerData.PrivateChatContent.Count > 100)
			{
				PlayerData.PrivateChatContent.RemoveAt(100);
			}
		}
		UI_Chat.m_PrivateChatList = new List<NTM_ChatInfo>();
		for (int j = 0; j < PlayerData.PrivateChatContent.Count; j++)
		{
			this.GameSettingToChatInfo(PlayerData.PrivateChatContent[j], j);
			UI_Chat.m_PrivateChatList.Add(PlayerData.PrivateChatContent[j]);
		}
	}

	/// <summary>
	/// Builds an entry for an outgoing message from the current player, the chat target and the
	/// system time.
	/// </summary>
	private NTM_ChatInfo GetChatInfo(string content)
	{
		return new NTM_ChatInfo
		{
			Id = PlayerData.PID,
			Name = PlayerData.NickName,
			Lv = HeroWrapper.Player.level,
			TargetID = UI_Chat.m_ChatPlayer.Id,
			TargetName = UI_Chat.m_ChatPlayer.Name,
			TargetLv = UI_Chat.m_ChatPlayer.Lv,
			Content = content,
			Time = PlayerData.SystemTime,
			Viplv = PlayerData.VipLevel,
			Leader = HeroWrapper.Leader.id
		};
	}

	/// <summary>
	/// Sets the private target without an instance; it shows the next time the private tab opens.
	/// </summary>
	public static void SetChatPlayer(int pid, string Name, int level)
	{
		UI_Chat.m_ChatPlayer.Id = pid;
		UI_Chat.m_ChatPlayer.Name = Name;
		UI_Chat.m_ChatPlayer.Lv = level;
	}

	/// <summary>
	/// Keeps up to 8 unique sent texts, newest first. A repeat is neither added nor moved; with 8
	/// entries, index 7 is dropped before the new text goes to index 0, and then the whole list is
	/// saved.
	/// </summary>
	private void ResetOldContent(string content)
	{
		bool isNew = true;
		for (int i = 0; i < PlayerData.ChatContent.Count; i++)
		{
			if (PlayerData.ChatContent[i].Equals(content))
			{
				isNew = false;
				break;
			}
		}
		if (isNew)
		{
			if (PlayerData.ChatContent.Count >= 8)
			{
				PlayerData.ChatContent.RemoveAt(7);
			}
			PlayerData.ChatContent.Insert(0, content);
			for (int j = 0; j < PlayerData.ChatContent.Count; j++)
			{
				GameSetting.SetValue("UI_MainUI", "OldContent" + j, PlayerData.ChatContent[j], true);
			}
		}
	}

	public static void ClearGuildChat()
	{
		UI_Chat.m_GuildChatList.Clear();
	}

	/// <summary>
	/// Fetches chat. With firstlogin 1 it replaces the world and guild lists, seeds the private
	/// history and sets the unread counts to the array lengths; with 0 it appends and counts only
	/// other players' messages. The tab is rebuilt only if the panel is open.
	/// </summary>
	private void GetChat(int firstlogin, int mod)
	{
		HttpCmd cmd = HttpCmd.CmdGetChat(firstlogin);
		UI_Chat.m_LastFreshTime = PlayerData.SystemTime;
		base.StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("GetChat: " + strJson);
			PELVATIA_GetChat result = GameJson.ToObject<PELVATIA_GetChat>(strJson);
			if (ret == HttpResult.Success)
			{
				if (firstlogin == 1)
				{
					UI_Chat.m_WorldChatList = new List<NTM_ChatInfo>(result.WorldChat);
					// A null guild array is treated as empty.
					UI_Chat.m_GuildChatList = ((result.GuildChat != null) ? new List<NTM_ChatInfo>(result.GuildChat) : new List<NTM_ChatInfo>());
					this.ResetPrivateContent(new List<NTM_ChatInfo>(result.PrivateChat));
					PlayerData.WorldMessage = result.WorldChat.Length;
					PlayerData.GuildMessage = ((result.GuildChat != null) ? result.GuildChat.Length : 0);
				}
				else
				{
					for (int i = 0; i < result.WorldChat.Length; i++)
					{
						UI_Chat.m_WorldChatList.Add(result.WorldChat[i]);
						if (PlayerData.PID != result.WorldChat[i].Id)
						{
							PlayerData.WorldMessage++;
						}
					}
					for (int j = 0; j < result.PrivateChat.Length; j++)
					{
						UI_Chat.m_PrivateChatList.Add(result.PrivateChat[j]);
					}
					// Merges the grown private list into the saved history, which also rebuilds
					// m_PrivateChatList.
					this.ResetPrivateContent(UI_Chat.m_PrivateChatList);
					if (result.GuildChat != null)
					{
						for (int k = 0; k < result.GuildChat.Length; k++)
						{
							UI_Chat.m_GuildChatList.Add(result.GuildChat[k]);
							if (PlayerData.PID != result.GuildChat[k].Id)
							{
								PlayerData.GuildMessage++;
							}
						}
					}
				}
				if (UI_Chat.m_ChatIsOpened)
				{
					this.SetChatTypeBtn(this.m_ChatType);
				}
			}
			else
			{
				Debug.Log(result.err);
			}
		}, 0, 6f, true));
	}

	/// <summary>
	/// Sends a world message. Diamonds are checked only when freeCount is 10 or more; blank text is
	/// rejected and longer text is cut to 50 characters before sending.
	/// </summary>
	private void WorldChat(string content)
	{
		int freeCount = PlayerData.GetVipCountByKey(PlayerData.VipFunction.Word);
		freeCount = 5;
		if (freeCount >= 10 && PlayerData.Diamond < 1)
		{
			UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(null);
			return;
		}
		if (content.Trim().Length == 0)
		{
			UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_Chat", "NeedContent"));
			return;
		}
		if (content.Length > 50)
		{
			content = content.Substring(0, 50);
		}
		HttpCmd cmd = HttpCmd.CmdWorldChat(content);
		UI_Chat.m_LastFreshTime = PlayerData.SystemTime;
		base.StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("WorldChat: " + strJson);
			// The text enters the history before the result is checked, so it is recorded even
			// when the send fails.
			this.ResetOldContent(content);
			PELVATIA_ChatInfo result = GameJson.ToObject<PELVATIA_ChatInfo>(strJson);
			if (ret == HttpResult.Success)
			{
				// On success the item change is applied, the VIP use count increases, and the
				// returned entries are appended before the rows and cost display refresh.
				PlayerData.UpdateItemChange(result.ItemChange, strJson);
				PlayerData.AddVipCountByKey(PlayerData.VipFunction.Word);
				for (int i = 0; i < result.chatcontent.Length; i++)
				{
					UI_Chat.m_WorldChatList.Add(result.chatcontent[i]);
				}
				this.SetWorldChatFreeTime();
				this.CreateChats(UI_Chat.m_WorldChatList);
				this.m_InputChat.value = string.Empty;
			}
			else
			{
				Debug.Log(result.err);
			}
		}, 0, 6f, true));
	}

	/// <summary>
	/// Sends to the current m_ChatPlayer after the same blank and 50-character checks. On success
	/// the reply is merged into the private history, the anchor is reset to the newest row and the
	/// tab is rebuilt.
	/// </summary>
	private void PrivateChat(string content)
	{
		if (content.Trim().Length == 0)
		{
			UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_Chat", "NeedContent"));
			return;
		}
		if (content.Length > 50)
		{
			content = content.Substring(0, 50);
		}
		HttpCmd cmd = HttpCmd.CmdPrivateChat(UI_Chat.m_ChatPlayer.Id, content);
		UI_Chat.m_LastFreshTime = PlayerData.SystemTime;
		base.StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("PrivateChat: " + strJson);
			this.ResetOldContent(content);
			PELVATIA_ChatInfo result = GameJson.ToObject<PELVATIA_ChatInfo>(strJson);
			if (ret == HttpResult.Success)
			{
				List<NTM_ChatInfo> chatList = new List<NTM_ChatInfo>(result.chatcontent);
				this.ResetPrivateContent(chatList);
				UI_Chat.m_ChatItemIndex = 0;
				this.CreateChats(UI_Chat.m_PrivateChatList);
				this.m_InputChat.value = string.Empty;
			}
			else
			{
				Debug.Log(result.err);
			}
		}, 0, 6f, true));
	}

	/// <summary>
	/// Sends a guild message with the same checks. On success the reply entries are appended to the
	/// guild list, the anchor is reset and the rows are rebuilt.
	/// </summary>
	private void GuildChat(string content)
	{
		if (content.Trim().Length == 0)
		{
			UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_Chat", "NeedContent"));
			return;
		}
		if (content.Length > 50)
		{
			content = content.Substring(0, 50);
		}
		HttpCmd cmd = HttpCmd.CmdGuildChat(content);
		UI_Chat.m_LastFreshTime = PlayerData.SystemTime;
		base.StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("GuildChat: " + strJson);
			this.ResetOldContent(content);
			PELVATIA_ChatInfo result = GameJson.ToObject<PELVATIA_ChatInfo>(strJson);
			if (ret == HttpResult.Success)
			{
				List<NTM_ChatInfo> chatList = new List<NTM_ChatInfo>(result.chatcontent);
				UI_Chat.m_ChatItemIndex = 0;
				for (int i = 0; i < chatList.Count; i++)
				{
					UI_Chat.m_GuildChatList.Add(chatList[i]);
				}
				this.CreateChats(UI_Chat.m_GuildChatList);
				this.m_InputChat.value = string.Empty;
			}
			else
			{
				Debug.Log(result.err);
			}
		}, 0, 6f, true));
	}
}
