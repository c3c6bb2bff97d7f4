/*
 * Drives a guild notice editor. A read-only label shows the current notice, and selecting the
 * input swaps it for an editable label. On deselect the typed text moves into the read-only label,
 * and a remaining-count hint is recomputed through getStringLength. The confirm button sends the
 * notice with the guild's stored icon, join type and minimum level. Only a success reply saves it
 * to PlayerData.GuildInfo and passes it to the main guild panel before closing.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class UI_UnionSetNotice : MonoBehaviour
{
    GameObject m_BtnBack;
    GameObject m_BtnRefer;
    UILabel m_Content;
    UIInput m_Input;
    UILabel m_TextNum;
    /// <summary>
    /// Used both as the input's character limit and in the remaining-count hint.
    /// </summary>
    int m_CharLimit = 120;
    public static List<string> GetResName()
    {
        return new List<string>() { "Union/UI_UnionSetNotice" };
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_UnionSetNotice>();
        UICommon.ReleaseAssetFromDict(UI_UnionSetNotice.GetResName());
    }

    // Use this for initialization
    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);
        UIManager.GrayShade(-1, gameObject, 0.7f);
        m_BtnBack = transform.Find("back").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        m_BtnRefer = transform.Find("ok_btn/ok").gameObject;
        UIEventListener.Get(m_BtnRefer).onClick = BtnClick;
        m_Content = transform.Find("content/gonggao").GetComponent<UILabel>();
        m_Content.pivot = UIWidget.Pivot.TopLeft;
        m_TextNum = transform.Find("content/zishutishi_lbl").GetComponent<UILabel>();
        m_Input = transform.Find("content/bg2").GetComponent<UIInput>();
        m_Input.validation = UIInput.Validation.None;
        // Must run after m_Content is assigned, because SetUIInput copies its font size and
        // position.
        SetUIInput(m_Input, m_CharLimit, 50);
        // Clamps overflow so text beyond the label's box is cut off instead of resizing the label.
        m_Input.transform.Find("Label").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ClampContent;
        UIEventListener.Get(m_Input.gameObject).onSelect = OnSelect;
    }

    // Use this for initialization
    void Start()
    {
        // Lets the read-only label grow in height to fit longer notices.
        m_Content.overflowMethod = UILabel.Overflow.ResizeHeight;

        // A null or empty notice shows a localized placeholder instead. The hint below is then
        // counted on that placeholder text.
        if (PlayerData.GuildInfo.Notice == null ||PlayerData.GuildInfo.Notice.Equals(string.Empty))
        {
            m_Content.text = GameData.GetLocalText("UI_UnionMain", "LeftNothing");
        }
        else
        {
            m_Content.text = PlayerData.GuildInfo.Notice;
        }

        // The hint value is the limit minus the weighted length, halved by integer division. A
        // text weighing 20 gives (120 - 20) / 2 = 50.
        m_TextNum.text = string.Format(GameData.GetLocalText(GetType().Name, "LabelNum"), (m_CharLimit - getStringLength(m_Content.text)) / 2);
    }

    /// <summary>
    /// Swaps between the read-only label and the edit label. On deselect it copies the typed value
    /// into the read-only label and refreshes the hint.
    /// </summary>
    void OnSelect(GameObject obj,Boolean state)
    {
        if (state)
        {
            m_Content.gameObject.SetActive(false);
            m_Input.transform.Find("Label").gameObject.SetActive(true);
        }
        else
        {
            m_Content.gameObject.SetActive(true);
            m_Content.text = m_Input.value;
            m_Input.transform.Find("Label").gameObject.SetActive(false);
            m_TextNum.text = string.Format(GameData.GetLocalText(GetType().Name, "LabelNum"), (m_CharLimit - getStringLength(m_Content.text)) / 2);
        }
    }

    /// <summary>
    /// Returns a weighted length. The string is ASCII-encoded, each byte counts 1, and each byte
    /// equal to 63 counts 2. Example: five bytes with one such byte return 6. Equals is called on
    /// the argument, so it must not be null.
    /// </summary>
    public int getStringLength(string str)  
	{  
		if (str.Equals(string.Empty))  
		{  
			return 0;  
		}  
	  
		int count = 0;  
		ASCIIEncoding strascii = new ASCIIEncoding();  
		byte[] strbyte = strascii.GetBytes(str);  
		for (int i = 0; i <= (strbyte.Length - 1); i++)  
		{  
			if (strbyte[i] == 63)  //判断是否为汉字或全脚符号  
			{  
				count++;  
			}  
			count++;  
		}  
	    return count;  
    }

    private void SetUIInput(UIInput uiInput, int charLimit, int offSet)
    {
        uiInput.characterLimit = charLimit;
        uiInput.caretColor = Color.white;
        uiInput.activeTextColor = transform.Find("content/gonggao").GetComponent<UILabel>().color;
        UILabel uiLabel = uiInput.gameObject.transform.Find("Label").GetComponent<UILabel>();
        // Sizes the edit label and places it over the read-only label with the same font size, so
        // swapping them in OnSelect keeps the text in place.
        uiLabel.SetDimensions(480, 88);
        uiLabel.pivot = UIWidget.Pivot.TopLeft;
        uiLabel.alignment = NGUIText.Alignment.Left;
        uiLabel.fontSize = m_Content.fontSize;
        uiLabel.transform.position = m_Content.transform.position;
    }

    private void BtnClick(GameObject obj)
    {
        UnityEngine.Debug.Log(obj.name);
        if (obj == m_BtnBack)
        {
            UnityEngine.Debug.Log("m_BtnBack");
            returnBack();
        }
        else if (obj == m_BtnRefer)
        {
            UnityEngine.Debug.Log("m_BtnRefer");
            // Submits the input's value, not the read-only label's text.
            SetNotice(m_Input.value);
        }
    }

    private void returnBack()
    {
        UIManager.DestroyUnionSetNotice();
    }
    // Update is called once per frame
    void Update()
    {
        // Registers the escape callback again every frame, so Escape closes this editor.
        UIManager.SetEscapeCallback<UI_UnionSetNotice>(() =>
        {
            returnBack();
        });
    }

    private void SetNotice(string notice)
    {
        // The same command updates all four fields, so the stored icon, join type and level are
        // resent unchanged.
        HttpCmd cmd = HttpCmd.CmdModifyGuildInfo(PlayerData.GuildInfo.GuildIcon, PlayerData.GuildInfo.JoinType, PlayerData.GuildInfo.MinLev, notice);
        StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            UnityEngine.Debug.Log("CmdCreateGuild: " + strJson);
            PELVATIA_Common common_msg = GameJson.ToObject<PELVATIA_Common>(strJson);
            if (ret == HttpResult.Success)
            {
                // Only a server rt of success saves the notice and updates the main panel. Other
                // rt values do nothing.
                if (common_msg.rt == (int)HttpResult.Success)
                {
                    PlayerData.GuildInfo.Notice = notice;
                    StartCoroutine(UICommon.LoadUIRes(UI_UnionMain.GetResName(), delegate
                    {
                        UI_UnionMain unionMain = UIManager.GetUnionMain();
                        unionMain.SetNotice(notice);
                        UIManager.DestroyUnionSetNotice();
                    }));
                }
            }
            else
            {
                UnityEngine.Debug.Log(common_msg.err);
            }
        }));
    }
}
