/*
 * Builds a guild management panel in Awake from one button template, which is cloned three times;
 * each copy gets its own localized label. Every ok_btn and the back button share BtnClick, which
 * tells them apart by comparing the clicked object. The fourth button and the full-height frames
 * appear only when PlayerData.GuildInfo.GuildPos is 1. A click closes the panel, loads another
 * union window through UICommon.LoadUIRes, or, for the first button, requests the apply list over
 * HTTP before opening the apply window.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_UnionManage : MonoBehaviour
{
    private GameObject m_BtnBack;

    private GameObject m_uiItem;
    private GameObject m_uiItem2;
    private GameObject m_uiItem3;
    private GameObject m_uiItem4;

	/// <summary>
	/// OnDestroy passes this same list to UICommon.ReleaseAssetFromDict, so the loaded and released
	/// assets stay in step.
	/// </summary>
	public static List<string> GetResName()
	{
		return new List<string>(){"Union/UI_UnionManage"};
	}

    // Use this for initialization
    void Awake()
    {
		UICommon.ScreenAutoFit(gameObject, true);
		UIManager.GrayShade(-1, gameObject, 0.7f);

        m_BtnBack = transform.Find("back").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        m_uiItem = transform.Find("but/item").gameObject;
        UILabel l1 = m_uiItem.transform.Find("ok_lbl").GetComponent<UILabel>();
        l1.text = GameData.GetLocalText("UI_UnionManage", "BtnLabel1");
        UIEventListener.Get(m_uiItem.transform.Find("ok_btn").gameObject).onClick = BtnClick;

        // Button spacing comes from marker objects: posX is the column step and posY the row step,
        // both relative to the template. Example: pos.x 200 and item.x -100 give posX 300, so
        // item2 lands at x 200 and item3 at x 500, while item4 starts a second row.
        float posX = transform.Find("but/pos").localPosition.x - m_uiItem.transform.localPosition.x;
        float posY = transform.Find("but/pos1").localPosition.y - m_uiItem.transform.localPosition.y;

        m_uiItem2 = NGuiHelper.CopyObj(m_uiItem, "item2");
        m_uiItem2.transform.localPosition = m_uiItem.transform.localPosition + new Vector3(posX, 0, 0);
        UILabel l2 = m_uiItem2.transform.Find("ok_lbl").GetComponent<UILabel>();
        l2.text = GameData.GetLocalText("UI_UnionManage", "BtnLabel2");
        UIEventListener.Get(m_uiItem2.transform.Find("ok_btn").gameObject).onClick = BtnClick;

        m_uiItem3 = NGuiHelper.CopyObj(m_uiItem, "item3");
        m_uiItem3.transform.localPosition = m_uiItem.transform.localPosition + new Vector3(posX * 2, 0, 0);
        UILabel l3 = m_uiItem3.transform.Find("ok_lbl").GetComponent<UILabel>();
        l3.text = GameData.GetLocalText("UI_UnionManage", "BtnLabel3");
        UIEventListener.Get(m_uiItem3.transform.Find("ok_btn").gameObject).onClick = BtnClick;

        m_uiItem4 = NGuiHelper.CopyObj(m_uiItem, "item4");
        m_uiItem4.transform.localPosition = m_uiItem.transform.localPosition + new Vector3(0, posY, 0);
        UILabel l4 = m_uiItem4.transform.Find("ok_lbl").GetComponent<UILabel>();
        l4.text = GameData.GetLocalText("UI_UnionManage", "BtnLabel4");
        UIEventListener.Get(m_uiItem4.transform.Find("ok_btn").gameObject).onClick = BtnClick;

        UILabel text = transform.Find("guanlishuoming").GetComponent<UILabel>();
        // GuildPos is used directly as an index into UI_UnionMain.s_PlayerIdentity, so it must lie
        // inside that array.
        text.text = string.Format(GameData.GetLocalText("UI_UnionManage", "BtnLabel5"), UI_UnionMain.s_PlayerIdentity[PlayerData.GuildInfo.GuildPos]);

        // Top pivots let the y scaling below shrink these frames downward while their top edges
        // stay in place.
        UISprite di = transform.Find("kuangdaijinbian").GetComponent<UISprite>();
        di.pivot = UIWidget.Pivot.Top;
        UISprite page = transform.Find("page_d").GetComponent<UISprite>();
        page.pivot = UIWidget.Pivot.Top;

        // GuildPos 1 shows all four buttons; any other value hides item4 and cuts the frame and
        // page heights to 0.78 and 0.8 to drop the empty row.
        if (PlayerData.GuildInfo.GuildPos == 1)
        {
            m_uiItem4.gameObject.SetActive(true);
            di.transform.localScale = new Vector3(1f, 1f, 1f);
            page.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            m_uiItem4.gameObject.SetActive(false);
            di.transform.localScale = new Vector3(1f, 0.78f, 1f);
            page.transform.localScale = new Vector3(1f, 0.8f, 1f);
        }
    }

	void OnDestroy()
	{
		UIManager.RemoveDict<UI_UnionManage>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}

    void Start()
    {

    }

    /// <summary>
    /// Each branch matches one button and returns, so at most one action runs per click; the item
    /// buttons are looked up again by path on every call.
    /// </summary>
    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            Debug.Log("m_BtnBack");
            returnBack();
            return;
        }
        if (obj == m_uiItem.transform.Find("ok_btn").gameObject)
        {
            Debug.Log("m_uiItem");
			GetApplyList();
            return;
        }
        if (obj == m_uiItem2.transform.Find("ok_btn").gameObject)
        {
            Debug.Log("m_uiItem2");
			StartCoroutine(UICommon.LoadUIRes(UI_UnionSetNotice.GetResName(), ()=>{
				UI_UnionSetNotice set = UIManager.GetUnionSetNotice();
			}, null));
            return;
        }
        if (obj == m_uiItem3.transform.Find("ok_btn").gameObject)
        {
            Debug.Log("m_uiItem3");
            // The settings window needs InitData, so that call sits inside the load callback and
            // runs only once the resources are ready.
            StartCoroutine(UICommon.LoadUIRes(UI_UnionSet.GetResName(), () => {
                UI_UnionSet set = UIManager.GetUnionSet();
                set.InitData();
            }, null));
            return;
        }
        if (obj == m_uiItem4.transform.Find("ok_btn").gameObject)
        {
            Debug.Log("m_uiItem4");
            if (GameData.GetSystemIsOpen<UI_GuildBattle>(-1, true))
            {
                UI_GuildRewardItemByHand.OpenGuildRewardItemByHand();
            }
            return;
        }
    }

    private void returnBack()
    {
        UIManager.DestroyUnionManage();
    }

    void Update()
    {
        // This is registered again on every frame, so while the panel is active Escape closes it
        // through returnBack.
        UIManager.SetEscapeCallback<UI_UnionManage>(() =>
		{
			returnBack();
		});
    }

	/// <summary>
	/// The apply window opens only when both the transport result and the reply's rt report
	/// success. It then receives a new list built from result.ApplyList.
	/// </summary>
	void GetApplyList()
	{
		HttpCmd cmd = HttpCmd.CmdGetApplyList();
		StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) => {
			Debug.Log("CmdGetApplyList: " + strJson);
			PELVATIA_GetApplyList result = GameJson.ToObject<PELVATIA_GetApplyList>(strJson);
			if(ret == HttpResult.Success)
			{
				if(result.rt == (int)HttpResult.Success)
				{
					StartCoroutine(UICommon.LoadUIRes(UI_UnionApply.GetResName(), ()=>{
						UI_UnionApply apply = UIManager.GetUnionApply();
						apply.InitData(new List<NTM_GuildMember>(result.ApplyList));
					}, null));
				}
			}
			else
			{
				Debug.Log(result.err);
			}
		}, 0, 6f, true));
	}
}
