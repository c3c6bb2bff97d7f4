/*
 * Drives a settings panel built from named child objects: Awake fills labels, builds a volume
 * slider at runtime, sets the push master switch, five push-category checkboxes and three
 * graphics-quality marks, and binds their click handlers. Push categories persist through
 * GameSetting under "Notification" keys grouped by m_PushInfoIDs; GetHookState reads a group and
 * SetHookState writes it. Update mirrors the slider into the saved volume every frame. Start
 * snapshots the push state so OnDestroy tells the SDK only when it changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_GameSetting : MonoBehaviour
{
	/// <summary>
	/// Knob position for "off", read in Awake before the knob can be moved; the toggle handler
	/// restores it when push is turned off.
	/// </summary>
	private Vector3 m_PropellingBtnPos = Vector3.zero;

	private UISlider m_SliderVol = null;

	/// <summary>
	/// Seeded from GameSetting in Awake, then overwritten from the slider on every Update.
	/// </summary>
	private float m_GameVol = 1f;

	/// <summary>
	/// Baseline push state taken in Start and compared in OnDestroy.
	/// </summary>
	private bool m_PropellingEnabled;

	/// <summary>
	/// Row i backs checkbox child "item"+(i+3); its IDs are Notification keys written together.
	/// Example: index 1 (item4) writes keys "2" and "4", but reads use only "2".
	/// </summary>
	static int[][] m_PushInfoIDs = new int[][]{
		new int[]{5}, new int[]{2,4}, new int[]{6}, new int[]{1,3}, new int[]{7}
	};

    public static List<string> GetResName()
    {
        List<string> l_ResList = new List<string>();
        l_ResList.Add("MainUI/UI_GameSetting");
        return l_ResList;
    }

	void Awake()
	{
        // Claims the escape-key lock by object name; OnDestroy passes it on to "UI_MyPlayerInfo".
        UIManager.s_EscapeHolderClassLock = gameObject.name;

        m_GameVol = GameSetting.GetGameVol();
		
		UICommon.ScreenAutoFit(gameObject, true);
		UIManager.GrayShade( -1, gameObject, 0.7f );

		transform.Find("banbenhao_shuzi").gameObject.SetActive(false);
		transform.Find("banbenhao_wenzi").gameObject.SetActive(false);

        // Right pivot with free resizing keeps the version text anchored at its right edge as it
        // grows.
        transform.Find("zhuxiao/banbenhao_shuzi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        transform.Find("zhuxiao/banbenhao_shuzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Right;
        transform.Find("zhuxiao/banbenhao_shuzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Right;
        transform.Find("zhuxiao/banbenhao_shuzi").GetComponent<UILabel>().text = VerCtrl.VersionShow;

        UIEventListener.Get(transform.Find("zhuxiao/cancel_btn").gameObject).onClick = OnUnlinkClick;
        transform.Find("kakaohuiyuanhao/zhanghao").gameObject.GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        transform.Find("kakaohuiyuanhao/zhanghao").gameObject.GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        transform.Find("kakaohuiyuanhao/zhanghao").gameObject.GetComponent<UILabel>().text = PlayerData.KKUserid;
		
        SetMsgBlock();

        UIEventListener.Get(transform.Find("kakaoxiaoxi/kakao").gameObject).onClick = OnLogoutClick;
        // The SDK message-block call is made only for KakaoTalk users; anyone else gets a hint.
        UIEventListener.Get(transform.Find("kakaoxiaoxi/arrow_bg").gameObject).onClick = delegate (GameObject _obj) {
            if(PlayerData.KaKaoTalkProfile.isKaKaoTalkUser)
            {
                SDKScript.MsgBlock();
            }
            else
            {
                UI_Tips.MessageHint(gameObject, " you are not a kakaotalk user");
            }
         };

        // The thumb gets a 23 by 45 collider so it can receive input.
        transform.Find("yingxiao/kuai").gameObject.AddComponent<BoxCollider>().size = new Vector3(23, 45, 0);
        // Must run before the knob is moved below, or the "off" position would be lost.
        m_PropellingBtnPos = transform.Find("tuisongkaig/on").localPosition;
        // The slider is assembled here; its value is set only after the foreground, background and
        // thumb are assigned.
        m_SliderVol = transform.Find("yingxiao/bossxuetiao3").gameObject.AddComponent<UISlider>();
        m_SliderVol.foregroundWidget = transform.Find("yingxiao/bossxuetiao3").GetComponent<UISprite>();
        m_SliderVol.backgroundWidget = transform.Find("yingxiao/barbg").GetComponent<UISprite>();
        m_SliderVol.thumb = transform.Find("yingxiao/kuai");
        m_SliderVol.value = m_GameVol;

        // Both speaker icons start hidden; the first Update shows the one that matches the slider.
        transform.Find("yingxiao/laba_off_icon").gameObject.SetActive(false);
        transform.Find("yingxiao/laba_on_icon").gameObject.SetActive(false);

        if (Tools.PropellingEnabled)
        {
            transform.Find("tuisongkaig/frame0_on_bg").gameObject.SetActive(true);
            transform.Find("tuisongkaig/on").localPosition = transform.Find("tuisongkaig/on_button_pos").localPosition;
        }
        else
        {
            transform.Find("tuisongkaig/frame0_on_bg").gameObject.SetActive(false);
            transform.Find("tuisongkaig/on").localPosition = m_PropellingBtnPos;
        }

        // A null value means no push setting is stored yet. Defaults are then applied: clear all
        // five categories, check indices 3, 0 and 2 (items 6, 3 and 5, keys 1, 3, 5 and 6), and
        // enable push.
        if (GameSetting.GetValue("GameSetting", "Propelling") == null)
        {
			transform.Find("tuisongkaig/tuiskg1").GetComponent<UILabel>().text = GameData.GetLocalText("UI_GameSetting", "On");

			// On this path the loop only clears; display is always false.
			for (int i = 0; i < 5; i++)
			{
				var display = false;
				transform.Find("item" + (i + 3) + "/arrow_pic").gameObject.SetActive(display);
				SetHookState(i, display);
			}
			SetHookState(3, true);
			SetHookState(0, true);
			SetHookState(2, true);
			transform.Find("item" + 6 + "/arrow_pic").gameObject.SetActive(true);
			transform.Find("item" + 3 + "/arrow_pic").gameObject.SetActive(true);
			transform.Find("item" + 5 + "/arrow_pic").gameObject.SetActive(true);
			GameSetting.EnablePropelling(true, true);
        }
        else
        {
			SetOnOFF();
        }

        // Clears all three quality marks and then marks the current type; any other enum value
        // leaves none marked.
        transform.Find("item/arrow_pic").gameObject.SetActive(false);
        transform.Find("item1/arrow_pic").gameObject.SetActive(false);
        transform.Find("item2/arrow_pic").gameObject.SetActive(false);
        switch (GameSetting.GraphicsType)
        {
            case GraphicsTypeEnum.High:
                transform.Find("item/arrow_pic").gameObject.SetActive(true);
                break;
            case GraphicsTypeEnum.Medium:
                transform.Find("item1/arrow_pic").gameObject.SetActive(true);
                break;
            case GraphicsTypeEnum.Low:
                transform.Find("item2/arrow_pic").gameObject.SetActive(true);
                break;
        }
		UIEventListener.Get(transform.Find("guanbi").gameObject).onClick = delegate(GameObject _obj)
        {
            returnBack();
        };

        // Each quality button shows only its own mark, shows a success hint and saves the new
        // type.
        UIEventListener.Get(transform.Find("item/arrow_bg").gameObject).onClick = delegate(GameObject _obj)
        {
            transform.Find("item/arrow_pic").gameObject.SetActive(true);
            transform.Find("item1/arrow_pic").gameObject.SetActive(false);
            transform.Find("item2/arrow_pic").gameObject.SetActive(false);
			UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_GameSetting", "Success"));
            GameSetting.SetGraphicsType(GraphicsTypeEnum.High, true);
        };
        UIEventListener.Get(transform.Find("item1/arrow_bg").gameObject).onClick = delegate(GameObject _obj)
        {
            transform.Find("item/arrow_pic").gameObject.SetActive(false);
            transform.Find("item1/arrow_pic").gameObject.SetActive(true);
            transform.Find("item2/arrow_pic").gameObject.SetActive(false);
			UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_GameSetting", "Success"));
            GameSetting.SetGraphicsType(GraphicsTypeEnum.Medium, true);
        };
        UIEventListener.Get(transform.Find("item2/arrow_bg").gameObject).onClick = delegate(GameObject _obj)
        {
            transform.Find("item/arrow_pic").gameObject.SetActive(false);
            transform.Find("item1/arrow_pic").gameObject.SetActive(false);
            transform.Find("item2/arrow_pic").gameObject.SetActive(true);
			UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_GameSetting", "Success"));
            GameSetting.SetGraphicsType(GraphicsTypeEnum.Low, true);
        };
		// Flips push on or off, moves the knob between the saved "off" position and on_button_pos,
		// then SetAllOnOFF forces every category to the new state. Turning push on therefore
		// checks all five.
		UIEventListener.Get(transform.Find("tuisongkaig/on").gameObject).onClick = delegate(GameObject _obj)
		{
			if (Tools.PropellingEnabled)
			{
				GameSetting.EnablePropelling(false, true);
				transform.Find("tuisongkaig/frame0_on_bg").gameObject.SetActive(false);
				transform.Find("tuisongkaig/on").localPosition = m_PropellingBtnPos;
			}
			else
			{
				GameSetting.EnablePropelling(true, true);
				transform.Find("tuisongkaig/frame0_on_bg").gameObject.SetActive(true);
				transform.Find("tuisongkaig/on").localPosition = transform.Find("tuisongkaig/on_button_pos").localPosition;
			}
			SetAllOnOFF(Tools.PropellingEnabled);
		};
		// Syncs each checkbox with its stored value and binds BtnClick. Writing the value back
		// aligns every key in a group with its first key: if "2" is "1" and "4" is "0", index 1
		// rewrites both to "1".
		for (int i = 0; i < 5; i++)
		{
			var display = GetHookState(i);
			transform.Find("item" + (i + 3) + "/arrow_pic").gameObject.SetActive(display);

			UIEventListener.Get(transform.Find("item" + (i + 3) + "/arrow_bg").gameObject).onClick = BtnClick;
			SetHookState(i, display);
		}

    }

    /// <summary>
    /// Only the exact string "true" counts as blocked and hides the mark; any other value, null
    /// included, shows it.
    /// </summary>
    public void SetMsgBlock()
    {
        Debug.Log("SetMsgBlock: " + PlayerData.KKMsgBlock);
        if (PlayerData.KKMsgBlock == "true")
        {
            transform.Find("kakaoxiaoxi/arrow_pic").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("kakaoxiaoxi/arrow_pic").gameObject.SetActive(true);
        }
    }

    void Start()
    {
        // Runs after Awake, so a first-run default set there is part of the baseline.
        m_PropellingEnabled = Tools.PropellingEnabled;
    }

    /// <summary>
    /// Sets the label to On or Off and sets all five categories and their marks to flag.
    /// </summary>
    void SetAllOnOFF(bool flag)
    {
		if(flag)
		{
			transform.Find("tuisongkaig/tuiskg1").GetComponent<UILabel>().text = GameData.GetLocalText("UI_GameSetting", "On");
			for (int i = 0; i < 5; i++)
			{
				bool display = true;
				transform.Find("item" + (i + 3) + "/arrow_pic").gameObject.SetActive(flag);
				SetHookState(i, display);
			}
		}
		else
		{
			transform.Find("tuisongkaig/tuiskg1").GetComponent<UILabel>().text = GameData.GetLocalText("UI_GameSetting", "Off");
			for (int i = 0; i < 5; i++)
			{
				bool display = false;
				transform.Find("item" + (i + 3) + "/arrow_pic").gameObject.SetActive(flag);
				SetHookState(i, display);
			}
		}
    }

	void SetOnOFF()
	{
		// Used when push settings already exist. The label follows the current push state.
		transform.Find("tuisongkaig/tuiskg1").GetComponent<UILabel>().text = GameData.GetLocalText("UI_GameSetting", Tools.PropellingEnabled ? "On" : "Off");
		// Reading and writing back each group keeps all of its keys equal to the first key.
		for (int i = 0; i < 5; i++)
		{
			bool display = GetHookState(i);
			transform.Find("item" + (i + 3) + "/arrow_pic").gameObject.SetActive(display);
			SetHookState(i, display);
		}


	}

    /// <summary>
    /// Does nothing but show a hint while push is off. Otherwise it finds which of the five
    /// arrow_bg objects was clicked, toggles only that category and returns; an object that matches
    /// none changes nothing.
    /// </summary>
    private void BtnClick(GameObject obj)
    {
		if(!Tools.PropellingEnabled)
		{
			UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_GameSetting", "open"));
			return;
		}
        for (int i = 0; i < 5; i++)
        {
            if (obj == transform.Find("item" + (i + 3) + "/arrow_bg").gameObject)
            {
                bool display = GetHookState(i);
                transform.Find("item" + (i + 3) + "/arrow_pic").gameObject.SetActive(!display);
                SetHookState(i, !display);
                return;
            }
        }
    }

    /// <summary>
    /// _type must be 0 to 4 or the array index throws. Only the group's first ID is read, and any
    /// stored value other than "0" counts as checked.
    /// </summary>
    public static bool GetHookState(int _type)
    {
        bool display = true;
        string value = GameSetting.GetValue("Notification", m_PushInfoIDs[_type][0].ToString());
        if (value == null)
        {
            SetHookState(_type, false);
        }
        else if (value != null && value.Equals("0"))
        {
            display = false;
        }

        return display;
    }

    /// <summary>
    /// Writes "1" or "0" to every ID in the group, so a two-key group always changes as one.
    /// </summary>
    public static void SetHookState(int _type, bool state)
    {
        string display = state ? "1" : "0";
        for (int i = 0; i < m_PushInfoIDs[_type].Length; i++)
        {
            GameSetting.SetValue("Notification", m_PushInfoIDs[_type][i].ToString(), display, true);
        }
    }

    void returnBack()
    {
        UIManager.DestroyGameSetting();
    }

	/// <summary>
	/// The icons are swapped only when the wanted one is not already active, which avoids repeated
	/// SetActive calls.
	/// </summary>
	void Update()
	{

		if (m_SliderVol.value == 0)
		{
			if (!transform.Find("yingxiao/laba_off_icon").gameObject.activeInHierarchy)
			{
				transform.Find("yingxiao/laba_off_icon").gameObject.SetActive(true);
				transform.Find("yingxiao/laba_on_icon").gameObject.SetActive(false);
			}
		}
		else if (m_SliderVol.value > 0)
		{
			if (!transform.Find("yingxiao/laba_on_icon").gameObject.activeInHierarchy)
			{
				transform.Find("yingxiao/laba_off_icon").gameObject.SetActive(false);
				transform.Find("yingxiao/laba_on_icon").gameObject.SetActive(true);
			}
		}
        // Volume is saved every frame whether or not the slider moved.
        m_GameVol = m_SliderVol.value;
        GameSetting.SaveGameVol(m_GameVol, true);

        // The escape callback is registered again on every frame while the panel exists.
        UIManager.SetEscapeCallback<UI_GameSetting>(delegate() { returnBack(); });
	}

	void OnDestroy()
	{
        // Hands the escape lock back to "UI_MyPlayerInfo" as the panel closes.
        UIManager.s_EscapeHolderClassLock = "UI_MyPlayerInfo";

        // The SDK is called only if the push state differs from the Start snapshot; turning push
        // off and on again sends nothing.
        if (Tools.PropellingEnabled != m_PropellingEnabled)
		{
			if (Tools.PropellingEnabled)
			{
				SDKScript.ShowGCMMessage(true);
			}
			else
			{
				SDKScript.ShowGCMMessage(false);
			}
		}
	}

    void OnUnlinkClick(GameObject _obj)
	{		
	    // Loads the confirm dialog resources in a coroutine, then fills the dialog. Confirm calls
	    // the SDK unlink; the cancel action is null.
	    StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), delegate () {
            UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_GameSetting", "cancelTitle")
                                                    , GameData.GetLocalText("UI_GameSetting", "cancelContent")
                                                    , GameData.GetLocalText("UI_GameSetting", "cancelConfirm")
                                                    , GameData.GetLocalText("UI_GameSetting", "cancelNo")
                                                    , delegate () { SDKScript.unlink(); }
                                                    , null);
        }, null));
	}
	
    void OnLogoutClick(GameObject _obj)
    {
        // Same pattern as unlink, but confirming calls the SDK logout.
        StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), delegate () {
            UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_GameSetting", "logoutTitle")
                                                    , GameData.GetLocalText("UI_GameSetting", "logoutContent")
                                                    , GameData.GetLocalText("UI_GameSetting", "logoutConfirm")
                                                    , GameData.GetLocalText("UI_GameSetting", "logoutNo")
                                                    , delegate () { SDKScript.logout();  }
                                                    , null);
         }, null));
    }
}
