/*
 * Shows a dialog for changing the player's nickname or title. Awake fills in the labels, the cost
 * text and the input field. Init then picks the category, puts placeholder text in the input and
 * wires the confirm button, so Init must run after Awake, which finds the input. A nickname is
 * checked locally, and then SetNickName sends it to the server; on success it is stored, the
 * caller's callback runs and the dialog closes. A title is stored only locally. Awake claims the
 * escape lock and OnDestroy hands it back.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_ChangeNameConfirm : MonoBehaviour
{
    /// <summary>
    /// The one input field used for both nickname and title. Awake assigns it, so Init and every
    /// handler it wires depend on Awake having run first.
    /// </summary>
    private UIInput m_uiInputSearchId;
    /// <summary>
    /// True while the input still holds the placeholder text that Init put there. It is cleared by
    /// the first selection of the input or by a random name, and while it is true the confirm
    /// handlers refuse to submit.
    /// </summary>
    private bool m_IsSearchIdFirst;
    static HttpCallback die;
    public enum PlayerNameInfoCategory
    {
        NickName,
        Title
    }

    //初始化界面
    void Awake()
    {
        // Claims escape-key handling for this dialog by name; OnDestroy releases or passes on the
        // claim.
        UIManager.s_EscapeHolderClassLock = this.name;
        UICommon.ScreenAutoFit(gameObject, true);
        UIManager.GrayShade(-1, gameObject);

        transform.Find("search/search_btn/search_lb").GetComponent<UILabel>().text = GameData.GetLocalText("UI_PvPDailyReward", "Confirm");
        NGuiHelper.SetLabelFont(transform.Find("search/search_btn/search_lb").GetComponent < UILabel>(), NGuiHelper.ELabelFont.Arial, Color.white, "FZHTJW");
        m_uiInputSearchId = transform.Find("search/search_dialog/name").GetComponent<UIInput>();
        m_uiInputSearchId.validation = UIInput.Validation.Name;
        // Limits the input to 16 characters and shifts it 20 units right. SetNickName later cuts a
        // nickname to 14 characters, so the last two typed characters can be dropped.
        SetUIInput(m_uiInputSearchId, 16, 20);
        transform.Find("search/search_dialog/inputID").gameObject.SetActive(false);
        UIEventListener.Get(transform.Find("back").gameObject).onClick = delegate(GameObject _obj)
        {
            returnBack();
        };
        transform.Find("search/search_dialog/nichengmingzi_lbl").gameObject.SetActive(false);
        UILabel nickNameLbl = transform.Find("search/search_dialog/nicheng_lbl").GetComponent<UILabel>();
        nickNameLbl.pivot = UIWidget.Pivot.Left;
        nickNameLbl.overflowMethod = UILabel.Overflow.ResizeFreely;
        nickNameLbl.text = string.Format(GameData.GetLocalText("UI_ChangeNameConfirm", "NickName"), PlayerData.NickName);
        GameObject searchChangeIdSprite = transform.Find("search/search_dialog/saizi").gameObject;
        searchChangeIdSprite.SetActive(false);
        if (!PlayerData.GetFlagValueEx(44))
        {
            PlayerData.SetFlagValueEx(44, true);
        }
        transform.Find("search/search_dialog/input_bg").GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;
        transform.Find("search/search_dialog/input_bg").GetComponent<UISprite>().width = 450;

        // A generated name counts as real input, so the flag is cleared to let confirm submit it
        // without a selection first.
        UIEventListener.Get(searchChangeIdSprite).onClick = delegate(GameObject _obj)
        {
            m_uiInputSearchId.value = GameData.GetRandomNickName();
            m_IsSearchIdFirst = false;
        };

        UILabel costLabel = transform.Find("search/search_btn/cost_lbl").GetComponent<UILabel>();
        // Shows 100 when flag 44 is set, the same amount the nickname confirm handler checks the
        // diamond balance against.
        if (PlayerData.GetFlagValueEx(44))
        {
            costLabel.text = "100";
        }
        else
        {
            costLabel.text = GameData.GetLocalText("UI_Pubs_New", "Free");
        }
    }
    // Use this for initialization
    void Start()
    {
        NGuiHelper.NGuiRebindFont(transform, "Fonts/FZYHJT");
        // The request is sent only while the local flag is unset. The flag is set only when both
        // the transport and the server's rt code report success, so after a failure it is sent
        // again the next time the dialog starts. It runs on the UIManager coroutine host, so
        // destroying this dialog does not stop it.
        if (!PlayerData.GetFlagValue(29))
        {
            HttpCmd cmd = HttpCmd.CmdSetFlag(29);
            UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate (HttpResult ret, string strJson)
            {
                Debug.Log("SetFlag: " + strJson);
                if (ret == HttpResult.Success)
                {
                    PELVATIA_Common baseData = GameJson.ToObject<PELVATIA_Common>(strJson);
                    if (baseData.rt == (int)HttpResult.Success)
                    {
                        PlayerData.SetFlagValue(29, true);
                    }
                }
            }));
        }

    }
    void returnBack()
    {
        Object.Destroy(gameObject);
    }
    void Update()
    {
        // Rebinds closing as the escape action on every frame while this dialog exists.
        UIManager.SetEscapeCallback<UI_ChangeNameConfirm>(delegate ()
        {
            returnBack();
        });
    }

    /// <summary>
    /// The same asset list is released in OnDestroy.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> resName = new List<string>();
        resName.Add("Tips/UI_ChangeName");
        return resName;
    }
    void OnDestroy()
    {
        // Undoes the claim from Awake: the lock goes back to the player-info screen if it is still
        // open, and to nobody otherwise.
        if (UIManager.UIExist<UI_MyPlayerInfo>())
        {
            UIManager.s_EscapeHolderClassLock = "UI_MyPlayerInfo";
        }
        else
        {
            UIManager.s_EscapeHolderClassLock = string.Empty;
        }
        UIManager.RemoveDict<UI_ChangeNameConfirm>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }


    /// <summary>
    /// Sets the character limit, moves the field right by offSet, and makes its inner Label
    /// left-anchored, growing freely from a 180 width at font size 32.
    /// </summary>
    private void SetUIInput(UIInput uiInput, int charLimit, int offSet)
    {
        uiInput.characterLimit = charLimit;
        uiInput.gameObject.transform.localPosition += new Vector3(offSet, 0, 0);
        uiInput.activeTextColor = Color.white;
        uiInput.caretColor = Color.white;
        UILabel label = uiInput.gameObject.transform.Find("Label").GetComponent<UILabel>();
        label.overflowMethod = UILabel.Overflow.ResizeFreely;
        label.pivot = UIWidget.Pivot.Left;
        label.alignment = NGUIText.Alignment.Left;        
        label.width = 180;
        label.fontSize = 32;
    }

    public void Init(PlayerNameInfoCategory category, System.Action CallBack = null)
    {
        UILabel uiLabelTitle = transform.Find("search/search_dialog/search_title").GetComponent<UILabel>();

        m_IsSearchIdFirst = true;
        // Only the first selection after Init clears the input, so text typed later is not wiped
        // when the field is focused again.
        UIEventListener.Get(m_uiInputSearchId.gameObject).onSelect = delegate (GameObject _obj, bool _isSelected) {
            if (_obj == m_uiInputSearchId.gameObject && _isSelected)
            {
                if (m_IsSearchIdFirst)
                {
                    m_uiInputSearchId.value = string.Empty;
                    Debug.Log("m_uiInputSearchId.value: " + m_uiInputSearchId.value);
                    m_IsSearchIdFirst = false;
                }
            }
        };

        switch (category)
        {            
            case PlayerNameInfoCategory.NickName:
                //请输入新昵称
                uiLabelTitle.text = GameData.GetLocalText("UI_ChangeNameConfirm", "NewNickName");
                m_uiInputSearchId.value = GameData.GetLocalText("UI_ChangeNameConfirm", "InputNewNickName");
                UIEventListener.Get(transform.Find("search/search_btn/search_btn").gameObject).onClick = delegate (GameObject _obj)
                {
                    // Checks run in order: placeholder still shown, then diamonds, empty text,
                    // forbidden characters, and unchanged name. Only input that passes all of them
                    // reaches SetNickName.
                    if (m_IsSearchIdFirst)
                    {
                        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_ChangeNameConfirm", "PleaseInputNewNickName"));
                        return;
                    }
                    // The diamond check applies only while flag 44 is set; otherwise the change is
                    // not blocked by balance.
                    if (PlayerData.Diamond < 100 && PlayerData.GetFlagValueEx(44))
                    {
                        UI_ConfirmDialog.CreateNoDiamondGoRechargeUI();
                        return;
                    }

                    if (m_uiInputSearchId.value.Equals(string.Empty))
                    {
                        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_ChangeNameConfirm", "NeedNewNickName"));
                    }
                    else if(m_uiInputSearchId.value.Contains("*") || m_uiInputSearchId.value.Contains("\r") || m_uiInputSearchId.value.Contains("\n"))
                    {
                        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_ChangeNameConfirm", "Forbid"));
                    }
                    else if (m_uiInputSearchId.value.Equals(PlayerData.NickName))
                    {
                        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_ChangeSkillName", "NeedNewName"));
                    }
                    else
                    {
                        SetNickName(m_uiInputSearchId.value, CallBack);
                    }
                };
                break;
            case PlayerNameInfoCategory.Title:
                //请输入新称号
                uiLabelTitle.text = GameData.GetLocalText("UI_ChangeNameConfirm", "NewTitle");
                m_uiInputSearchId.value = GameData.GetLocalText("UI_ChangeNameConfirm", "InputNewTitle");
                UIEventListener.Get(transform.Find("search/search_btn/search_btn").gameObject).onClick = delegate (GameObject _obj)
                {
                    if (m_IsSearchIdFirst)
                    {
                        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_ChangeNameConfirm", "PleaseInputNewTitle"));
                    }
                    else if (m_uiInputSearchId.value.Equals(string.Empty))
                    {
                        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_ChangeNameConfirm", "NeedNewTitle"));
                    }
                    else
                    {
                        // The title path makes no server request. It writes the title locally,
                        // pushes it to the player-info screen and closes.
                        PlayerData.Title = m_uiInputSearchId.value;
                        UIManager.GetMyPlayerInfo().SetTitle(PlayerData.Title);
                        Object.Destroy(gameObject);
                    }
                };
                break;
        }
        NGuiHelper.SetLabelFont(uiLabelTitle, NGuiHelper.ELabelFont.Arial, Color.white, "FZHTJW");
    }

    public void SetNickName(string nickName, System.Action callBack)
    {
        // Rechecks '*' because SetNickName is public and may be called without Init's checks.
        if (nickName.Contains("*"))
        {
            UI_Tips.MessageHint(null, GameData.GetLocalText("UI_ChangeNameConfirm", "Forbid2"));
            return;
        }
        // 只显示最多14个字符
        if (nickName.Length > 14)
        {
            // Cutting happens before trimming. For example, "  abcdefghijklmnop" (18 characters)
            // becomes "  abcdefghijkl", and then "abcdefghijkl", so the sent name can be shorter
            // than 14.
            nickName = nickName.Substring(0, 14);
        }
        //去除起始结束的空格，以防后台数据错误
        nickName = nickName.Trim();
        HttpCmd cmd = HttpCmd.CmdChangeNickName(nickName);
        // Runs on this dialog, so if it is destroyed before the reply arrives, the callback never
        // runs.
        StartCoroutine(HttpBase.SendMsg(cmd, delegate (HttpResult ret, string strJson)
        {
            Debug.Log("strJson: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_CommonItem baseData = GameJson.ToObject<PELVATIA_CommonItem>(strJson);
                // A non-success rt shows the name-in-use hint and keeps the dialog open. A
                // transport failure shows nothing and also leaves it open.
                if (baseData.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(baseData.ItemChange, strJson);
                    // Stores the cut and trimmed name that was sent to the server.
                    PlayerData.NickName = nickName;
                    if (!PlayerData.GetFlagValueEx(44))
                    {
                        PlayerData.SetFlagValueEx(44, true);
                    }
                    if (callBack != null)
                    {
                        callBack();
                    }
                    // Closes only after the callback, so the caller sees the updated
                    // PlayerData.NickName.
                    Object.Destroy(gameObject);
                }
                else
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_ChangeNameConfirm", "HasUsed"));
                }
            }
        }));
    }
}
