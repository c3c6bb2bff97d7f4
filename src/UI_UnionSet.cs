/*
 * Drives a guild settings panel where the player picks one of three join modes, a guild icon and a
 * minimum level, then submits them to the server. Awake wires all six clickable targets to
 * BtnClick and sets up the level input, and InitData or ResetData then fill the view. The icon,
 * minimum level and chosen join mode live in static fields, so they outlive any one instance of
 * the panel and ResetData can restore them. Submitting sends all three together with the current
 * notice. Only a success reply copies them into PlayerData.GuildInfo and closes the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_UnionSet : MonoBehaviour
{
    private GameObject m_BtnBack;
    private GameObject m_BtnSetIcon;
    private GameObject m_BtnRefer;
    private GameObject m_HookFreeIn;
    private GameObject m_HookLimitLv;
    private GameObject m_HookForbidden;
    private UIInput m_Input;
    /// <summary>
    /// Tick images kept in join-type order, so indexes 0, 1 and 2 line up with the values SetHook
    /// casts to UnionJoinType.
    /// </summary>
    private List<GameObject> m_Hooks = new List<GameObject>();
    /// <summary>
    /// These fields are static, so every instance shares them and they keep their values after
    /// OnDestroy. ResetData relies on that.
    /// </summary>
    private static string m_GuildIcon = string.Empty;
    private static int m_Minlev = 1;
    private static UnionJoinType m_CurJoinType;
    /// <summary>
    /// Asset list the UI loader uses for this panel. OnDestroy passes the same list to release it.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>() { "Union/UI_UnionSet" };
    }

    /// <summary>
    /// Unregisters the panel from UIManager and frees its loaded asset.
    /// </summary>
    void OnDestroy()
    {
        UIManager.RemoveDict<UI_UnionSet>();
        UICommon.ReleaseAssetFromDict(UI_UnionSet.GetResName());
    }

    private void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);
        UIManager.GrayShade(-1, gameObject, 0.7f);
        m_BtnBack = transform.Find("back").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        m_BtnSetIcon = transform.Find("content/ok_btn").gameObject;
        UIEventListener.Get(m_BtnSetIcon).onClick = BtnClick;
        m_BtnRefer = transform.Find("ok_btn").gameObject;
        UIEventListener.Get(m_BtnRefer).onClick = BtnClick;
        m_HookFreeIn = transform.Find("content/item/arrow_bg").gameObject;
        UIEventListener.Get(m_HookFreeIn).onClick = BtnClick;
        m_HookLimitLv = transform.Find("content/item1/arrow_bg").gameObject;
        UIEventListener.Get(m_HookLimitLv).onClick = BtnClick;
        m_HookForbidden = transform.Find("content/item2/arrow_bg").gameObject;
        UIEventListener.Get(m_HookForbidden).onClick = BtnClick;
        transform.Find("content/inputID").gameObject.SetActive(false);
        // Added in the same order as the three arrow_bg targets above, so the index SetHook
        // receives matches the row that was pressed.
        m_Hooks.Add(transform.Find("content/item/arrow_pic").gameObject);
        m_Hooks.Add(transform.Find("content/item1/arrow_pic").gameObject);
        m_Hooks.Add(transform.Find("content/item2/arrow_pic").gameObject);
        m_Input = transform.Find("content/name").GetComponent<UIInput>();
        // Integer validation and the two-character limit set below keep typed values within two
        // digits. The select handler still has to deal with a blank field or a value below 1.
        m_Input.validation = UIInput.Validation.Integer;
        SetUIInput(m_Input, 2, 150);
        // When focus is lost, the text is turned into m_Minlev. A blank field restores the last
        // stored level. Text containing an asterisk, or a value below 1, resets it to 26. Anything
        // else is parsed. Example: typing 0 and leaving the field stores 26 and shows 26.
        UIEventListener.Get(m_Input.gameObject).onSelect = (GameObject _obj, Boolean _isSelected) =>
        {
            if (!_isSelected)
            {
                if (m_Input.value.Equals(string.Empty))
                {
                    m_Input.value = m_Minlev.ToString();
                }
                else if (m_Input.value.Contains("*"))
                {
                    m_Minlev = 26;
                    m_Input.value = "26";
                }
                else
                {
                    if (Int32.Parse(m_Input.value) < 1)
                    {
                        m_Minlev = 26;
                        m_Input.value = "26";
                    }
                    else
					    m_Minlev = Int32.Parse(m_Input.value);
                }
            }
		};
        transform.Find("content/yunxuchadui").gameObject.SetActive(false);
        transform.Find("content/but").gameObject.SetActive(false);
        transform.Find("content/OFF_lbl").gameObject.SetActive(false);
    }

    /// <summary>
    /// Applies the character limit and white text, then moves the label offSet pixels right and
    /// left-pivots it, so typed digits grow rightwards from a fixed start.
    /// </summary>
    private void SetUIInput(UIInput uiInput, int charLimit, int offSet)
    {
        uiInput.characterLimit = charLimit;
        uiInput.activeTextColor = Color.white;
        uiInput.caretColor = Color.white;
        UILabel uiLabel = uiInput.gameObject.transform.Find("Label").GetComponent<UILabel>();
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.gameObject.transform.localPosition += new Vector3(offSet, 0, 0);
        uiLabel.pivot = UIWidget.Pivot.Left;
        uiLabel.alignment = NGUIText.Alignment.Left;
        uiLabel.width = 180;
        uiLabel.fontSize = 32;
    }

    /// <summary>
    /// Fills the view from PlayerData.GuildInfo, overwriting the static selections with the saved
    /// values.
    /// </summary>
    public void InitData()
    {
        SetHook(PlayerData.GuildInfo.JoinType);
        SetGuildIcon(PlayerData.GuildInfo.GuildIcon);
        m_Minlev = PlayerData.GuildInfo.MinLev;
        m_Input.value = PlayerData.GuildInfo.MinLev.ToString();
    }

    /// <summary>
    /// Takes only a new icon and restores the join mode and level from the static fields rather
    /// than from PlayerData, so unsaved choices are kept.
    /// </summary>
    public void ResetData(string GuildIcon)
    {
        m_GuildIcon = GuildIcon;
        SetHook((int)m_CurJoinType);
        SetGuildIcon(m_GuildIcon);
        m_Input.value = m_Minlev.ToString();
    }
    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Hides every tick, shows the one at index and records it as the current join type. The index
    /// must be 0 to 2, or the list access throws.
    /// </summary>
    private void SetHook(int index)
    {
        for (int i = 0; i < m_Hooks.Count; i++)
        {
            m_Hooks[i].SetActive(false);
        }
        m_Hooks[index].SetActive(true);
        m_CurJoinType = (UnionJoinType)index;
    }

    public void SetGuildIcon(string GuildIcon)
    {
        m_GuildIcon = GuildIcon;
        GameObject headIcon = transform.Find("content/gonggui_icon").gameObject;
        NGuiHelper.SetGuildIcon(headIcon, GuildIcon);
    }

    /// <summary>
    /// One handler serves every clickable target, choosing the action by comparing object
    /// references.
    /// </summary>
    private void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            UnityEngine.Debug.Log("m_BtnBack");
            returnBack();
        }
        else if (obj == m_BtnSetIcon)
        {
            UnityEngine.Debug.Log("m_BtnSetIcon");
            // The icon picker loads asynchronously, and it only receives the current icon once its
            // resources are ready.
            StartCoroutine(UICommon.LoadUIRes(UI_SetUnionIcon.GetResName(), delegate
            {
                UI_SetUnionIcon icon = UIManager.GetSetUnionIcon();
                icon.InitData(m_GuildIcon);
            }));
        }
        else if (obj == m_BtnRefer)
        {
            UnityEngine.Debug.Log("m_BtnRefer");
            SetUnion();
        }
        else if (obj == m_HookFreeIn)
        {
            UnityEngine.Debug.Log("m_HookFreeIn");
            // Choosing free entry also forces the level to 26 and shows it.
            SetHook(0);
            m_Minlev = 26;
            m_Input.value = m_Minlev.ToString();
        }
        else if (obj == m_HookLimitLv)
        {
            UnityEngine.Debug.Log("m_HookLimitLv");
            SetHook(1);
        }
        else if (obj == m_HookForbidden)
        {
            UnityEngine.Debug.Log("m_HookForbidden");
            SetHook(2);
        }
    }

    private void returnBack()
    {
        UIManager.DestroyUnionSet();
    }

    // Update is called once per frame
    void Update()
    {
        // Registers the escape callback again every frame, so Escape closes this panel.
        UIManager.SetEscapeCallback<UI_UnionSet>(() =>
        {
            returnBack();
        });
    }

    private void SetUnion()
    {
        // The same command sets all four fields, so the stored notice is resent unchanged
        // alongside the static selections.
        HttpCmd cmd = HttpCmd.CmdModifyGuildInfo(m_GuildIcon, (int)m_CurJoinType, m_Minlev, PlayerData.GuildInfo.Notice);
        StartCoroutine(HttpBase.SendMsg(cmd, OnSetUnionBack));
    }

    private void OnSetUnionBack(HttpResult ret, string strJson)
    {
        UnityEngine.Debug.Log("CmdCreateGuild: " + strJson);
        // The reply is parsed before ret is checked, so its error text can be logged in the
        // failure branch.
        PELVATIA_Common common_msg = GameJson.ToObject<PELVATIA_Common>(strJson);
        if (ret == HttpResult.Success)
        {
            // Transport success alone is not enough: the server's rt must also report success
            // before local data changes. Otherwise nothing happens.
            if (common_msg.rt == (int)HttpResult.Success)
            {
                UI_Tips.MessageHint(null, GameData.GetLocalText(GetType().Name, "ChangeSuccess"));
                PlayerData.GuildInfo.GuildIcon = m_GuildIcon;
                PlayerData.GuildInfo.JoinType = (int)m_CurJoinType;
                PlayerData.GuildInfo.MinLev = m_Minlev;
                // Loads the main guild panel, passes it the new icon, and only then closes this
                // panel.
                StartCoroutine(UICommon.LoadUIRes(UI_UnionMain.GetResName(), delegate
                {
                    UI_UnionMain unionMain = UIManager.GetUnionMain();
                    unionMain.SetGuildIcon(m_GuildIcon);
                    UIManager.DestroyUnionSet();
                }));
            }
        }
        else
        {
            UnityEngine.Debug.Log(common_msg.err);
        }
    }
}
