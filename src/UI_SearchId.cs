/*
 * A popup with one text field and one button, reused for three jobs: looking up a player by id,
 * redeeming a gift code, and finding a guild by name. Awake finds the buttons and the input field
 * and wires them up. The caller then picks a mode with Init, InitGift or InitSearchUnion, which
 * set m_SearchType and the placeholder text. BtnClick branches on m_SearchType to SearchFriend,
 * GiftExchange or FindGuild. Each of these sends an HTTP command in a coroutine and reacts to the
 * server's rt code. OnDestroy hands the escape lock back and releases the prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 玩家id搜索界面
/// </summary>
public class UI_SearchId : MonoBehaviour
{
    /// <summary>
    /// Picks which request BtnClick sends and which validation InputSelect applies; Friend is the
    /// zero value, so the dialog acts as a friend search until another Init method runs.
    /// </summary>
    public enum SearchType
    {
        Friend = 0,
        Gift = 1,
        Union = 2,
    }

    // 默认字段
    private string m_TextDefault = GameData.GetLocalText("UI_SearchId", "inputPlayerId");
    private GameObject m_BtnBack;
    private GameObject m_BtnSearch;
    private UIInput m_uiInputSearchId;
    private SearchType m_SearchType;

    /// <summary>
    /// The same path list is loaded by callers and released again in OnDestroy through
    /// UICommon.ReleaseAssetFromDict.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> resName = new List<string>()
        {
            "Prefabs/UI/Friend/UI_SearchId",
        };
        return resName;
    }

    void OnDestroy()
    {
        // Awake locked escape handling to this window's name; Friend mode clears the lock on
        // destroy, while Gift and Union mode set it to "UI_MyPlayerInfo".
        if (m_SearchType == SearchType.Friend)
        {
            UIManager.s_EscapeHolderClassLock = string.Empty;
        }
        else
        {
            UIManager.s_EscapeHolderClassLock = "UI_MyPlayerInfo";
        }

        UIManager.RemoveDict<UI_SearchId>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
    // Use this for initialization
    void Awake()
    {
        UIManager.s_EscapeHolderClassLock = name;
        UICommon.ScreenAutoFit(gameObject, true);
        UIManager.GrayShade(-1, gameObject, 0.7f);

        m_BtnBack = transform.Find("back").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        m_BtnSearch = transform.Find("search/search_btn/search_btn").gameObject;
        UIEventListener.Get(m_BtnSearch).onClick = BtnClick;

        var bgClick = transform.Find("bg").gameObject;
        // The bg object gets a BoxCollider sized to its sprite's width and height, so the
        // background area takes clicks.
        var collider = bgClick.AddComponent<BoxCollider>();
        collider.size = new Vector3(transform.Find("bg").GetComponent<UISprite>().width, transform.Find("bg").GetComponent<UISprite>().height);

        // The separate inputID field is hidden; the "name" input serves every mode.
        transform.Find("search/search_dialog/inputID").gameObject.SetActive(false);
        m_uiInputSearchId = transform.Find("search/search_dialog/name").GetComponent<UIInput>();
        m_uiInputSearchId.NeedCheckBlockWord = false;

        // Limits input to 16 characters and shifts the field 43 units right of its prefab
        // position.
        SetUIInput(m_uiInputSearchId, 16, 43);
        m_uiInputSearchId.caretColor = m_uiInputSearchId.activeTextColor;
        UIEventListener.Get(m_uiInputSearchId.gameObject).onSelect = InputSelect;

        UILabel labTitle = transform.Find("search/search_dialog/search_title").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(labTitle, 2, Color.black, "FZHTJW");

        UILabel labSearch = transform.Find("search/search_btn/search_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(labSearch, 2, Color.black, "FZHTJW");
    }

    /// <summary>
    /// The offset is added to the current localPosition, so each call moves the field further. The
    /// label grows freely from its left edge, starting at width 180 and font size 32.
    /// </summary>
    private void SetUIInput(UIInput uiInput, int charLimit, int offSet)
    {
        uiInput.characterLimit = charLimit;
        uiInput.gameObject.transform.localPosition += new Vector3(offSet, 0, 0);
        UILabel uiLabelTemp = uiInput.gameObject.transform.Find("Label").GetComponent<UILabel>();
        uiLabelTemp.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabelTemp.pivot = UIWidget.Pivot.Left;
        uiLabelTemp.alignment = NGUIText.Alignment.Left;
        uiLabelTemp.width = 180;
        uiLabelTemp.fontSize = 32;
    }

    /// <summary>
    /// Needs Awake to have run first, because m_uiInputSearchId is assigned there.
    /// </summary>
    public void Init()
    {
        m_SearchType = SearchType.Friend;
        m_uiInputSearchId.value = m_TextDefault;
    }

    // 搜索好友
    private void SearchFriend()
    {
        // BtnClick has already rejected an empty value, the placeholder, and values longer than 10
        // characters.
        string id = m_uiInputSearchId.value.Trim();

        HttpCmd cmd = HttpCmd.CmdSearchFriend(id);
        StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("CmdSearchFriend: " + strJson);
            // Only a successful transport result is handled; otherwise the response is just logged
            // above.
            if (ret == HttpResult.Success)
            {
                PELVATIA_SearchFriendInfo info = GameJson.ToObject<PELVATIA_SearchFriendInfo>(strJson);
                // A Success rt means a player was found and rt 1 means there is no such player;
                // any other code only logs info.err.
                if (info.rt == (int)HttpResult.Success)
                {
                    // 搜索结果
                    StartCoroutine(ResourceMgr.LoadResBundle(UI_Friend.GetResName(), delegate
                    {
                        // The friend UI's resources are loaded first, then it receives the found
                        // player, and only then is this dialog destroyed.
                        UIManager.GetFriend().SetFriendData(info.Friend);
                        UIManager.DestroySearchId();

                        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_SearchId", "successSearch"));
                    }));
                }
                else if (info.rt == 1)
                {
                    // 玩家不存在
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_SearchId", "playerNotExist"));
                }
                else
                {
                    Debug.Log(info.err);
                }
            }
        }, 0, 6.0f, true));
    }

    /// <summary>
    /// Switches the dialog to gift-code mode: a new placeholder and title, a "Confirm" button label
    /// moved to x = 2, and the search icon hidden.
    /// </summary>
    public void InitGift()
    {
        m_SearchType = SearchType.Gift;
        m_TextDefault = GameData.GetLocalText("UI_SearchId", "GiftNum");
        m_uiInputSearchId.value = m_TextDefault;
        UILabel labConfirm = transform.Find("search/search_btn/search_lbl").GetComponent<UILabel>();
        labConfirm.text = GameData.GetLocalText("UI_PvPDailyReward", "Confirm");
        labConfirm.transform.localPosition = new Vector3(2, labConfirm.transform.localPosition.y, labConfirm.transform.localPosition.z);
        transform.Find("search/search_btn/search_pic").gameObject.SetActive(false);
        transform.Find("search/search_dialog/search_title").GetComponent<UILabel>().text = GameData.GetLocalText("UI_SearchId", "GetGift");
    }

    // 礼品兑换
    private void GiftExchange()
    {
        // In Gift mode BtnClick calls this directly, so the raw field value is sent without
        // trimming.
        string cdkey = m_uiInputSearchId.value;

        HttpCmd cmd = HttpCmd.CmdCdkeyaward(cdkey);
        StartCoroutine(HttpBase.SendMsg(cmd, delegate (HttpResult ret, string strJson)
        {
            Debug.Log("Cdkeyaward: " + strJson);

            if (ret == HttpResult.Success)
            {
                // 解析数据
                PELVATIA_Cdkeyaward info = GameJson.ToObject<PELVATIA_Cdkeyaward>(strJson);
                if (info.rt == (int)HttpResult.Success)
                {
                    // 礼包领取
                    List<int> Itemlist = new List<int>();
                    List<int> ItemNumlist = new List<int>();
                    // Each key of Multi is an item id held as a string. The amount shown is the
                    // server's value minus the count already in PlayerData.MultiItems, or minus 0
                    // if the id is absent. For example, key "1001" with 15, when the player holds
                    // 10, gives item 1001 with amount 5. int.Parse throws if a key is not numeric.
                    foreach (var items in info.ItemChange.Multi.Keys)
                    { 
                        int num = 0;
                        Itemlist.Add(int.Parse(items));
                        if (PlayerData.MultiItems.ContainsKey(int.Parse(items)) == false)
                        {
                            num = 0;
                        }
                        else
                        {
                            num = PlayerData.MultiItems[int.Parse(items)];
                        }
                        ItemNumlist.Add(info.ItemChange.Multi[items] - num);
                    }
                    // The old counts were read in the loop above, before UpdateItemChange receives
                    // the same ItemChange.
                    PlayerData.UpdateItemChange(info.ItemChange, strJson);
                    // The mission dialog's resources are loaded first; the callback then shows the
                    // item ids and gained amounts under the "GetAward" text.
                    StartCoroutine(UICommon.LoadUIRes(UI_MissionDialog.GetResName(), () =>
                    {
                        UI_MissionDialog dialog = UIManager.GetMissionDialog();
                        dialog.InitData(Itemlist, ItemNumlist, GameData.GetLocalText("UI_BackpackList", "GetAward"), null);
                        UICommon.SetUILayerCurtain(dialog.gameObject);
                    }, null));
                }
                else if (info.rt == 1)
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_SearchId", "WrongGiftNum"));
                }
                else if (info.rt == 2)
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_SearchId", "Participated"));
                }
                else if (info.rt == 3)
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_SearchId", "HasUsed"));
                }
                else if (info.rt == 5)
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_SearchId", "timeout"));
                }
                else if (info.rt == 6)
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_SearchId", "wrongserver"));
                }
            }
        },0, 6f, true));
    }


    /// <summary>
    /// Unlike the other modes, guild mode sets Name validation at once instead of waiting for
    /// InputSelect.
    /// </summary>
    public void InitSearchUnion()
    {
        m_SearchType = SearchType.Union;
        m_TextDefault = GameData.GetLocalText("UI_SearchId", "InputGuildName");
        m_uiInputSearchId.validation = UIInput.Validation.Name;
        m_uiInputSearchId.value = m_TextDefault;
        UILabel labConfirm = transform.Find("search/search_dialog/search_title").GetComponent<UILabel>();
        labConfirm.text = GameData.GetLocalText("UI_SearchId", "SerchGuild");
    }

    /// <summary>
    /// Both buttons share this handler and are told apart by reference.
    /// </summary>
    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            returnBack();
        }
        else if (obj == m_BtnSearch)
        {
            if (m_SearchType == SearchType.Friend)
            {
                if (m_uiInputSearchId.value.Trim().Equals(string.Empty) || m_uiInputSearchId.value.Equals(m_TextDefault))
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_SearchId", "playerIdNotNull"));
                }
                else
                {
                    // The untrimmed length is tested, so an 11-character entry gets
                    // "playerNotExist" locally without any request.
                    if (m_uiInputSearchId.value.Length > 10)
                    {
                        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_SearchId", "playerNotExist"));
                    }
                    else
                    {
                        SearchFriend();
                    }
                }
            }
            else if (m_SearchType == SearchType.Gift)
            {
                GiftExchange();
            }
            else if(m_SearchType == SearchType.Union)
            {
                // Union mode refuses only an empty trimmed name; the hint is shown with a null
                // parent.
                if (!m_uiInputSearchId.value.Trim().Equals(string.Empty))
                {
                    FindGuild(m_uiInputSearchId.value.Trim());
                }
                else
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_SearchId", "pleaseInput"));
                }

            }
        }
    }

    // 输入框被选中
    void InputSelect(GameObject obj, bool isSelected)
    {
        // On focus, a field still showing the placeholder is cleared. When focus is lost with an
        // empty field, the placeholder comes back. Either way, validation is set first: Name for
        // Friend and Union, Username for Gift.
        if (isSelected && m_uiInputSearchId.value == m_TextDefault)
        {
            if (m_SearchType == SearchType.Friend)
            {
                m_uiInputSearchId.validation = UIInput.Validation.Name;
            }
            else if(m_SearchType == SearchType.Union)
            {
                m_uiInputSearchId.validation = UIInput.Validation.Name;
            }
            else
            {
                m_uiInputSearchId.validation = UIInput.Validation.Username;
            }

            m_uiInputSearchId.value = string.Empty;
        }
        else if (isSelected == false && m_uiInputSearchId.value == string.Empty)
        {
            if (m_SearchType == SearchType.Friend)
            {
                m_uiInputSearchId.validation = UIInput.Validation.Name;
            }
            else if (m_SearchType == SearchType.Union)
            {
                m_uiInputSearchId.validation = UIInput.Validation.Name;
            }
            else
            {
                m_uiInputSearchId.validation = UIInput.Validation.Username;
            }

            m_uiInputSearchId.value = m_TextDefault;
        }
    }

    /// <summary>
    /// The back button and the escape callback both close the dialog through here.
    /// </summary>
    void returnBack()
    {
        UIManager.DestroySearchId();
    }

    void Update()
    {
        // The escape callback is registered again every frame while this window exists.
        UIManager.SetEscapeCallback<UI_SearchId>(() =>
        {
            returnBack();
        });
    }

    private void FindGuild(string guild_name)
    {
        HttpCmd cmd = HttpCmd.CmdFindGuild(guild_name);
        StartCoroutine(HttpBase.SendMsg(cmd, delegate (HttpResult ret, string strJson)
        {
            Debug.Log("CmdFindGuild: " + strJson);

            // Unlike the other requests, the response is parsed before the transport result is
            // checked, so info.err can be logged in the failure branch.
            PELVATIA_FindGuild info = GameJson.ToObject<PELVATIA_FindGuild>(strJson);
            if (ret == HttpResult.Success)
            {
                if(info.rt == (int)HttpResult.Success)
                {
                    // The found guild goes to UI_UnionRecommend only when that window exists;
                    // otherwise nothing happens and this dialog stays open.
                    if (UIManager.UIExist<UI_UnionRecommend>())
                    {
                        // A Success rt with no FindResult is treated the same as rt 1, with the
                        // "CannotFind" hint.
                        if(info.FindResult!= null)
                        {
                            UIManager.GetUnionRecommend().AddGuild(info.FindResult); 
                            UIManager.DestroySearchId();
                        }
                        else
                        {
                            UI_Tips.MessageHint(null, GameData.GetLocalText("UI_SearchId", "CannotFind"));
                        }
                   
                    }
                }
                else if(info.rt == 1)
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_SearchId", "CannotFind"));
                }
            }
            else
            {
                Debug.Log(info.err);
            }
        }, 0, 6.0f, true));

    }
}
