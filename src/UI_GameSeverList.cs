/*
 * Shows the selectable servers as a two-column scrolling grid on the same prefab as UI_GameServer,
 * plus a header row for the current server. Init rebuilds the grid from a list and id passed in,
 * cloning one hidden template item for each server. Awake measures the row and column steps from
 * marker objects, and Update maps the scroll panel's clip offset onto a custom scroll-bar sprite.
 * Any pick, or going back, reopens the UI_QQLogin window on the chosen server and destroys this
 * one.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_GameSeverList : MonoBehaviour
{
	private UILabel m_LoginNumber;

	private UILabel m_LoginServerName;

	private UILabel m_LoginServerState;

	private GameObject m_BtnCurServer;

	private GameObject m_ItemObj;

	private GameObject m_BtnBack;

	private UISprite m_SprBar;

	private List<NTM_Server> m_ServerList;

	/// <summary>
	/// Scroll distance matching a full-scrolled view; it stays 0 when there are 10 or fewer
	/// servers, and 0 turns off the scroll-bar update.
	/// </summary>
	private float m_uiScrvMaxOffset;

	private UIScrollView m_uiScrv;

	/// <summary>
	/// Row and column steps come from the distance between the template item and the pos2 and pos1
	/// markers, so moving those markers in the prefab changes the grid spacing.
	/// </summary>
	private Vector3 m_RowOffSet;

	private Vector3 m_ColOffSet;

	/// <summary>
	/// Clones made by Init, in the same order as m_ServerList, so index i of each list refers to
	/// the same server.
	/// </summary>
	private List<GameObject> m_ItemObjs = new List<GameObject>();

	public static List<string> GetResName()
	{
		return new List<string>
		{
			"Prefabs/UI/Login/UI_GameServer",
			"Prefabs/UI/Login/UI_LoginBackground"
		};
	}

	private void OnDestroy()
	{
		UIManager.RemoveDict<UI_GameSeverList>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}

	private void Awake()
	{
		UICommon.ScreenAutoFit(base.gameObject, false);
		// Hides the UI_GameServer half of the shared prefab.
		base.transform.Find("jingruyouxi").gameObject.SetActive(false);
		Color color = new Color(0.9764706f, 0.9647059f, 0.04313726f);
		Color color2 = new Color(1f, 0.3921569f, 0f);
		m_LoginNumber = base.transform.Find("list/lately/seq").GetComponent<UILabel>();
		m_LoginNumber.gameObject.SetActive(false);
		m_LoginServerName = base.transform.Find("list/lately/name").GetComponent<UILabel>();
		m_LoginServerName.pivot = UIWidget.Pivot.Left;
		m_LoginServerName.alignment = NGUIText.Alignment.Left;
		m_LoginServerName.overflowMethod = UILabel.Overflow.ResizeFreely;
		m_LoginServerName.transform.localPosition -= new Vector3(150f, 0f, 0f);
		m_LoginServerState = base.transform.Find("list/lately/state").GetComponent<UILabel>();
		m_BtnCurServer = base.transform.Find("list/lately/bg3").gameObject;
		UIEventListener.Get(m_BtnCurServer).onClick = BtnClick;
		m_uiScrv = base.transform.Find("list/items/ScrollView").GetComponent<UIScrollView>();
		m_uiScrv.movement = UIScrollView.Movement.Vertical;
		m_ItemObj = base.transform.Find("list/items/ScrollView/item").gameObject;
		// The template's own collider is turned off and it is deactivated below; it only serves as
		// the source for cloned items.
		m_ItemObj.GetComponent<BoxCollider>().enabled = false;
		m_ItemObj.transform.Find("bg1").gameObject.AddComponent<UIDragScrollView>();
		UILabel nameLabel = m_ItemObj.transform.Find("name").GetComponent<UILabel>();
		nameLabel.transform.localPosition -= new Vector3(88f, 0f, 0f);
		nameLabel.pivot = UIWidget.Pivot.Left;
		nameLabel.alignment = NGUIText.Alignment.Left;
		nameLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		m_ItemObj.SetActive(false);
		m_ColOffSet = new Vector3(base.transform.Find("list/items/ScrollView/pos1").localPosition.x - m_ItemObj.transform.localPosition.x, 0f, 0f);
		m_RowOffSet = new Vector3(0f, base.transform.Find("list/items/ScrollView/pos2").localPosition.y - m_ItemObj.transform.localPosition.y, 0f);
		m_BtnBack = base.transform.Find("list/back").gameObject;
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;
		UILabel latelyTagLabel = base.transform.Find("list/lately/tag").GetComponent<UILabel>();
		NGuiHelper.NGuiRebindFont(latelyTagLabel.transform, "Fonts/FZYHJT");
		m_SprBar = base.transform.Find("list/bar").GetComponent<UISprite>();
		UILabel serverTagLabel = base.transform.Find("list/server_tag").GetComponent<UILabel>();
		serverTagLabel.transform.localPosition = new Vector3(-291f, 107f, 0f);
	}

	private void Start()
	{
		UIManager.SetDepth(m_uiScrv.gameObject);
	}

	private void returnBack()
	{
		BackToUIGameServer(UI_GameServer.s_ServerID);
	}

	/// <summary>
	/// Re-registers the escape handler every frame. When the list can scroll, a = -clipOffset.y /
	/// maxOffset is clamped to 0..1 and the bar moves from y 60 down to y -212. Halfway, a = 0.5
	/// puts it at 60 - 136 = -76.
	/// </summary>
	private void Update()
	{
		UIManager.SetEscapeCallback<UI_GameSeverList>(delegate
		{
			returnBack();
		});

        if (m_uiScrvMaxOffset > 0f)
        {
            float a = Mathf.Max(0f, Mathf.Min(-m_uiScrv.transform.GetComponent<UIPanel>().clipOffset.y / m_uiScrvMaxOffset, 1f));
            m_SprBar.transform.localPosition = new Vector3(363f, 60f - 272f * a, 0f);
        }
	}

	/// <summary>
	/// state 1 shows "full" in red, state 2 shows "maintenance" in grey, and any other value,
	/// including unknown ones, shows "normal" in green.
	/// </summary>
	private void SetServerState(UILabel label, int serverState)
	{
		label.color = Color.green;
		if (serverState == 1)
		{
			label.text = GameData.GetLocalText("UI_GameServerList", "full");
			label.color = new Color(0.8745098f, 0.003921569f, 0.003921569f);
		}
		else if (serverState == 2)
		{
			label.text = GameData.GetLocalText("UI_GameServerList", "maintenance");
			label.color = new Color(0.45882353f, 0.45882353f, 0.45882353f);
		}
		else
		{
			label.text = GameData.GetLocalText("UI_GameServerList", "normal");
			label.color = new Color(0.105882354f, 0.76862746f, 0.003921569f);
		}
	}

	/// <summary>
	/// Destroys the previous clones first, so Init can be called again without stacking items.
	/// serverID must exist in serverList, because the header row dereferences the lookup result.
	/// </summary>
	public void Init(List<NTM_Server> serverList, int serverID)
	{
		for (int i = 0; i < m_ItemObjs.Count; i++)
		{
			Object.Destroy(m_ItemObjs[i]);
		}
		m_ItemObjs.Clear();
		m_ServerList = serverList;
		m_SprBar.gameObject.SetActive(serverList.Count > 10);
		m_uiScrvMaxOffset = 0f;
		if (serverList.Count > 10)
		{
			// Rows are ceil(count/2). For example, 11 servers give 6 rows; with a row step of -80
			// the offset is (1-6)*-80 - 260 = 140.
			m_uiScrvMaxOffset = (float)(1 - Mathf.CeilToInt((float)serverList.Count / 2f)) * m_RowOffSet.y - 260f;
		}
		NTM_Server nTM_Server = UI_GameServer.FindServerByID(m_ServerList, serverID);
		m_LoginNumber.text = "S" + nTM_Server.ServerID;
		m_LoginServerName.text = nTM_Server.name;
		SetServerState(m_LoginServerState, nTM_Server.state);
		for (int j = 0; j < m_ServerList.Count; j++)
		{
			GameObject gameObject = Object.Instantiate(m_ItemObj);
			gameObject.transform.parent = m_ItemObj.transform.parent;
			gameObject.transform.localScale = Vector3.one;
			gameObject.SetActive(true);
			// Even indices go in the left column and odd ones in the right, both on row j/2. For
			// example, j = 5 lands on row 2 with one column step added.
			if (j % 2 == 0)
			{
				gameObject.transform.localPosition = m_ItemObj.transform.localPosition + j / 2 * m_RowOffSet;
			}
			else
			{
				gameObject.transform.localPosition = m_ItemObj.transform.localPosition + j / 2 * m_RowOffSet + m_ColOffSet;
			}
			UILabel numLabel = gameObject.transform.Find("num").GetComponent<UILabel>();
			numLabel.text = "S" + m_ServerList[j].ServerID;
			UILabel nameLabel = gameObject.transform.Find("name").GetComponent<UILabel>();
			nameLabel.text = m_ServerList[j].name;
			gameObject.transform.Find("num").gameObject.SetActive(false);
			UILabel stateLabel = gameObject.transform.Find("state").GetComponent<UILabel>();
			SetServerState(stateLabel, m_ServerList[j].state);
			gameObject.transform.Find("state1").gameObject.SetActive(false);
			// Clicks arrive on each clone's bg1 child, which BtnClick maps back to a server by
			// index.
			UIEventListener.Get(gameObject.transform.Find("bg1").gameObject).onClick = BtnClick;
			m_ItemObjs.Add(gameObject);
		}
	}

	/// <summary>
	/// The login window's bundle is loaded before this window is destroyed, so a screen stays
	/// visible during the swap.
	/// </summary>
	private void BackToUIGameServer(int serverID)
	{
		StartCoroutine(ResourceMgr.LoadResBundle(UI_QQLogin.GetResName(), delegate
		{
			UI_QQLogin qQLogin = UIManager.GetQQLogin();
			qQLogin.ShowEnterServer(serverID);
			UIManager.DestroyGameServerList();
		}));
	}

	private void BtnClick(GameObject obj)
	{
		if (obj == m_BtnCurServer || obj == m_BtnBack)
		{
			returnBack();
		}
		else
		{
			// The loop keeps running after a match, but bg1 objects are distinct, so at most one
			// item matches.
			for (int i = 0; i < m_ItemObjs.Count; i++)
			{
				if (obj == m_ItemObjs[i].transform.Find("bg1").gameObject)
				{
					BackToUIGameServer(m_ServerList[i].ServerID);
				}
			}
		}
	}
}
