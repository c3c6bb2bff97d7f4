/*
 * Shows the player's mail box: it fetches the mail list from the server when the cached copy is
 * stale, splits it into per-type lists sorted newest first, and lists the selected tab's mails as
 * rows in a vertical scroll view. Awake clones the tab buttons and keeps the row template hidden;
 * InitUI groups the mails and then runs SetCurBtn, initData and init, which clone one row per mail
 * through CloneItemObj and fill it in updateMailInfo. Above 150 mails only 150 rows exist, in
 * three blocks of 50, and Update moves whole blocks down the list as the view scrolls. Claiming
 * everything updates the shared PlayerData.MailList, closes the window, and OnDestroy reopens it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Pairs a mail record from the server with the table row that InitUI looks up by its MailType;
/// tbl_Info is never null in a MailInfo that InitUI files into a tab.
/// </summary>
public class MailInfo
{
    public PELVATIA_MailInfo PELVATIA_Info; // 邮件数据
    public tbl_MailInfo tbl_Info; // 表数据
}

public class UI_MailBox : MonoBehaviour
{
    private GameObject m_BtnBack;
    private UISprite m_SprBar;
    private Vector3 m_BarPos;
    private UIScrollView m_uiScrv;
    private Vector3 m_ScrvPosition;
    private GameObject m_ItemObj;
    private GameObject m_CommonObj;
    private GameObject m_PlunderObj;

    private List<GameObject> m_BtnTypeList; // 第一层按钮
    private GameObject m_Btn; // 邮件条目按钮
    /// <summary>
    /// Index of the selected tab, used both in m_BtnTypeList and in m_MailsList.
    /// </summary>
    private int m_BtnIndex;

    private List<GameObject> m_ItemObjs;
    /// <summary>
    /// The three row blocks of 50 used while scrolling; they stay empty unless the tab has more
    /// than 150 mails.
    /// </summary>
    private List<List<GameObject>> m_ItemObjsList;
    /// <summary>
    /// Starting position of every row in each block; Update adds a whole-screen offset to these.
    /// </summary>
    private List<List<Vector3>> m_ItemObjsPosList;
    /// <summary>
    /// Rows per block; the row pool holds three blocks.
    /// </summary>
    private int m_SceenItemCount = 50; // 屏幕内数量
    /// <summary>
    /// Set from the drag direction in OnScrvDrag; it selects which of the two block formulas Update
    /// uses.
    /// </summary>
    private bool m_IsLow = false;
    /// <summary>
    /// Vertical spacing between rows: the pos1 marker's y minus the template row's y. Row i sits at
    /// template + i * this.
    /// </summary>
    private float m_OffsetY;
    /// <summary>
    /// Height of one block of 50 rows.
    /// </summary>
    private float m_ScreenOffsetY;
    /// <summary>
    /// Number of the block the clip offset is currently in, rounded to the nearest block.
    /// </summary>
    private int m_SceenSeqCount;

    /// <summary>
    /// One list per table Type, filled by InitUI, which always creates three.
    /// </summary>
    private List<List<MailInfo>> m_MailsList;
    /// <summary>
    /// Refers to the same list object as the selected entry of m_MailsList, so removing a mail here
    /// also removes it from that tab.
    /// </summary>
    private List<MailInfo> m_Mails; // 邮件列表
    /// <summary>
    /// Full scroll range for the scrollbar. init sets it only when there are more than 4 mails;
    /// otherwise it keeps its earlier value.
    /// </summary>
    private float m_uiScrvMaxOffset;

    public static GoMailBoxUIType m_GoMailBoxUIType;

    private GameObject m_GoNoMail;
    private UIButton m_BtnGetAllMail;
    /// <summary>
    /// Set by ResetAllData so that OnDestroy reopens the mail box.
    /// </summary>
    private bool m_IsGetAll;

    private void Awake()
    {
        // Takes the escape-key holder for this window; OnDestroy hands it back.
        UIManager.s_EscapeHolderClassLock = this.gameObject.name;
        UICommon.ScreenAutoFit(gameObject);
        UIManager.GrayShade(-1, this.gameObject, 0.7f);
        UILabel label = transform.Find("mail/mail_tag").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(label, 2, Color.black, "FZHTJW");

        m_BtnBack = transform.Find("mail/back").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        m_SprBar = transform.Find("mail/barcom/bar").GetComponent<UISprite>();
        m_BarPos = m_SprBar.transform.localPosition;

        m_uiScrv = transform.Find("mail/mail_list/ScrollView").GetComponent<UIScrollView>();
        m_uiScrv.movement = UIScrollView.Movement.Vertical;
        m_ScrvPosition = m_uiScrv.transform.localPosition;

        m_ItemObj = transform.Find("mail/mail_list/ScrollView/mail_body").gameObject;
        SetUILabel2(m_ItemObj.transform.Find("common/theme").GetComponent<UILabel>());
        SetUILabel(m_ItemObj.transform.Find("common/sender").GetComponent<UILabel>());
        SetUILabel(m_ItemObj.transform.Find("common/date").GetComponent<UILabel>());

        m_OffsetY = transform.Find("mail/mail_list/ScrollView/pos1").localPosition.y - m_ItemObj.transform.localPosition.y;

        // Moving date and sender on the template means every cloned row inherits the shift.
        transform.Find("mail/mail_list/ScrollView/mail_body/common/date").localPosition += new Vector3(29, 0, 0);
        transform.Find("mail/mail_list/ScrollView/mail_body/common/sender").localPosition += new Vector3(29, 0, 0);

        // The template is never shown; only clones are shown.
        m_ItemObj.SetActive(false);

        m_ScreenOffsetY = m_OffsetY * m_SceenItemCount;

        m_GoNoMail = transform.Find("mail/tips").gameObject;
        m_GoNoMail.SetActive(false);

        m_BtnGetAllMail = transform.Find("mail/but/cancel_btn").GetComponent<UIButton>();

        GameObject obj = transform.Find("mail/select/system").gameObject;
        // Spacing between tab buttons, measured from the system and plunder nodes.
        Vector3 offSet = new Vector3(0, (transform.Find("mail/select/plunder").localPosition.y - obj.transform.localPosition.y), 0);
        m_BtnTypeList = new List<GameObject>();
        List<UILabel> btnNames = new List<UILabel>();
        string[] textArray = new string[] { GameData.GetLocalText("UI_MailBox", "system"), GameData.GetLocalText("UI_MailBox", "sociaty") };
        string[] nameArray = new string[] { "sys", "rob", "team" };
        // Clones two tab buttons from the system template; button i sits i * offSet from it, so
        // button 0 takes the template's own place.
        for (int i = 0; i < 2; ++i)
        {
            GameObject newObj = Instantiate(obj);
            newObj.transform.parent = obj.transform.parent;
            newObj.transform.localScale = new Vector3(1, 1, 1);
            newObj.transform.localPosition = obj.transform.localPosition + offSet * i;
            newObj.name = nameArray[i];
            // The inner btn object is what gets stored and what gets clicked, so BtnClick matches
            // the tab by that object.
            m_BtnTypeList.Add(newObj.transform.Find("weixuanzhong_but/btn").gameObject);
            NGuiHelper.SetButtonChoose(newObj.transform.Find("weixuanzhong_but/btn").gameObject, NGuiHelper.BTN_LIGHT.OFF);
            btnNames.Add(newObj.transform.Find("lbl").GetComponent<UILabel>());
            btnNames[i].text = textArray[i];
            btnNames[i].alignment = NGUIText.Alignment.Center;
            btnNames[i].overflowMethod = UILabel.Overflow.ResizeFreely;
            btnNames[i].pivot = UIWidget.Pivot.Center;
            UIEventListener.Get(m_BtnTypeList[i]).onClick = BtnClick;
            newObj.transform.Find("xuanzhong_but/btn_di").gameObject.SetActive(false);
            newObj.transform.Find("reddot").gameObject.SetActive(false);
        }
        obj.SetActive(false);
        for (int i = 0; i < btnNames.Count; ++i)
        {
            NGuiHelper.SetLabelFont(btnNames[i], 2, Color.black, "FZHTJW");
        }

        m_ItemObjs = new List<GameObject>();
        m_ItemObjsList = new List<List<GameObject>>();
        m_ItemObjsPosList = new List<List<Vector3>>();
        m_MailsList = new List<List<MailInfo>>();
        m_Mails = new List<MailInfo>();

        m_PlunderObj = transform.Find("mail/mail_list/ScrollView/mail_body/plunder").gameObject;
        m_CommonObj = transform.Find("mail/mail_list/ScrollView/mail_body/common").gameObject;

        UILabel resultLabel = transform.Find("mail/mail_list/ScrollView/mail_body/plunder/result").GetComponent<UILabel>();
        UILabel titleLabel = transform.Find("mail/mail_list/ScrollView/mail_body/plunder/title").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(resultLabel, 2, Color.black, "FZHTJW");
        NGuiHelper.SetLabelFont(titleLabel, 2, Color.black, "FZHTJW");
        NGuiHelper.SetLabelFont(transform.Find("mail/mail_list/ScrollView/mail_body/plunder/fail1").GetComponent<UILabel>(), 2, Color.black, "FZHTJW");
        // The claim-all button gets its own handler, not BtnClick.
        UIEventListener.Get(m_BtnGetAllMail.gameObject).onClick = GetAllMail;
    }

    private void Start()
    {
        UIManager.SetDepth(m_uiScrv.gameObject);
    }

    /// <summary>
    /// Asks the server to claim every attachment. On success the returned item changes go to the
    /// player and ResetAllData applies the same claim locally and closes the window; a failure is
    /// only logged.
    /// </summary>
    private void GetAllMail(GameObject go)
    {
        HttpCmd cmd = HttpCmd.CmdGetAllMail();
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("GetAllMail: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_GetAllMail result = GameJson.ToObject<PELVATIA_GetAllMail>(strJson);
                if (result.rt == (byte)HttpResult.Success)
                {
                    // 因为奖励条数无限,所以防止刷新出现问题,特殊处理
                    PlayerData.UpdateItemChange(result.ItemChange, strJson);
                    UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_ReadMail", "successGet"));
                    ResetAllData();
                }
                else
                {
                    Debug.Log(result.err);
                }
            }
        }));
    }

    /// <summary>
    /// Fetches the mail list only if it was never fetched (time 0), new mail is flagged, or the
    /// last fetch is older than UpdateDataGapTime; otherwise it reuses PlayerData.MailList. If the
    /// request or its rt fails, no window opens and callback is not called.
    /// </summary>
    public static void GoMailUI(GoMailBoxUIType type, Action callback = null)
    {
        if (PlayerData.LastGetMailListTime == 0 || PlayerData.NewMailState > 0 || Time.realtimeSinceStartup - PlayerData.LastGetMailListTime > PlayerData.UpdateDataGapTime)
        {
            HttpCmd cmd = HttpCmd.CmdGetMailList(0);
            UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
            {
                Debug.Log("GetMailList: " + strJson);
                if (ret == HttpResult.Success)
                {
                    PELVATIA_MailList result = GameJson.ToObject<PELVATIA_MailList>(strJson);
                    if (result.rt == (byte)HttpResult.Success)
                    {
                        // The new list is stored inside the load callback, so it becomes
                        // PlayerData.MailList just before InitUI reads it.
                        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), () =>
                        {
                            PlayerData.MailList = result.Mails.ToList();
                            PlayerData.LastGetMailListTime = Time.realtimeSinceStartup;
                            UIManager.GetMailBox().InitUI(type);
                            if(callback != null)
                            {
                                callback();
                            }
                        }));
                    }
                    else
                    {
                        Debug.Log(result.err);
                    }
                }
            }));
        }
        else
        {
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), () =>
            {
                UIManager.GetMailBox().InitUI(type);
                if (callback != null)
                {
                    callback();
                }
            }));
        }
    }

    /// <summary>
    /// Left-anchored labels that grow to fit their text, used for sender and date.
    /// </summary>
    private void SetUILabel(UILabel uiLabel)
    {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Left;
        uiLabel.alignment = NGUIText.Alignment.Left;
    }

    /// <summary>
    /// Centred labels that grow to fit their text, used for the theme.
    /// </summary>
    private void SetUILabel2(UILabel uiLabel)
    {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Center;
    }

    // 邮件箱返回行为
    private void returnBack()
    {
        UIManager.DestroyMailBox();
    }

    private void Update()
    {
        // The escape callback is registered again every frame.
        UIManager.SetEscapeCallback<UI_MailBox>(() =>
        {
            returnBack();
        });

        if (m_Mails != null)
        {
            if (m_Mails.Count == 0)
            {
                m_GoNoMail.SetActive(true);
            }
            else
            {
                m_GoNoMail.SetActive(false);
            }

            // 元素的数量大于三屏的数量
            if (m_Mails.Count > 3 * m_SceenItemCount)
            {
                float clipOffsetY = m_uiScrv.transform.GetComponent<UIPanel>().clipOffset.y;
                // Dividing the clip offset by one block's height gives the current block number;
                // integer division in the formulas below snaps it to groups of three blocks.
                m_SceenSeqCount = Mathf.RoundToInt(clipOffsetY / m_ScreenOffsetY);
                float curOffset = 0f;
                int count = 0;
                // Example while moving up with block number 4: (4 - 1) / 3 * 3 = 3 blocks of
                // offset, and count 1 makes UpdateMailItems move block (4 - 1) % 3 = 0. That
                // block's rows go from 0-49 to 150-199.
                if (!m_IsLow)
                {
                    curOffset = (m_SceenSeqCount - 1) / 3 * 3 * m_ScreenOffsetY;
                    count = 1;
                }
                else
                {
                    // Example while moving down with block number 4: ((4 - 2) / 3 + 1) * 3 = 3
                    // blocks of offset, and count 2 selects block (4 - 2) % 3 = 2. That block's
                    // rows go from 100-149 to 250-299.
                    curOffset = ((m_SceenSeqCount - 2) / 3 + 1) * 3 * m_ScreenOffsetY;
                    count = 2;
                }
                UpdateMailItems(curOffset, count);
            }
        }
        if (m_uiScrvMaxOffset > 0)
        {
            // Scroll fraction clamped to 0..1 moves the bar from y 150 down to y -150; for example
            // a fraction of 0.5 puts it at 0.
            float value = Mathf.Max(0, Mathf.Min(-m_uiScrv.transform.GetComponent<UIPanel>().clipOffset.y / m_uiScrvMaxOffset, 1));
            m_SprBar.transform.localPosition = new Vector3(0, 150 - 300 * value, 0);
        }
    }

    // 刷新元素排序
    private void UpdateMailItems(float offsetY, int count)
    {
        // Near the top the block number is smaller than count, so no block is moved.
        if (m_SceenSeqCount < count)
        {
            return;
        }
        int seq = (m_SceenSeqCount - count) % 3;
        List<GameObject> list = m_ItemObjsList[seq];
        List<Vector3> posList = m_ItemObjsPosList[seq];
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].transform.localPosition != posList[i] + new Vector3(0, offsetY, 0))
            {
                // Maps the row's new y back to a mail index with the same formula BtnClick uses.
                int index = Mathf.RoundToInt((posList[i].y + offsetY - 178) / m_OffsetY);
                if (index > m_Mails.Count - 1 || index < 0)
                {
                    // Returns rather than continuing, so once one row falls outside the list the
                    // rest of the block stays where it was.
                    return;
                }
                list[i].transform.localPosition = posList[i] + new Vector3(0, offsetY, 0);
                updateMailInfo(list[i], index);
            }
        }
    }

    /// <summary>
    /// Builds the tab lists from PlayerData.MailList and shows tab btnIndex. The button index must
    /// be 0 or 1, because only two tab buttons exist.
    /// </summary>
    public void InitUI(GoMailBoxUIType goBoxUIType, int btnIndex = 0)
    {
        m_GoMailBoxUIType = goBoxUIType;
        m_Btn = m_BtnTypeList[btnIndex];
        NGuiHelper.SetButtonChoose(m_Btn, NGuiHelper.BTN_LIGHT.ON);
        m_BtnIndex = btnIndex;
        List<PELVATIA_MailInfo> m_MailInfos = PlayerData.MailList;
        m_MailsList.Clear();
        m_MailsList.Add(new List<MailInfo>());
        m_MailsList.Add(new List<MailInfo>());
        m_MailsList.Add(new List<MailInfo>());


        for (int i = 0; i < m_MailInfos.Count; ++i)
        {
            tbl_MailInfo tbl = GameData.GetMailInfo(m_MailInfos[i].MailType);
            MailInfo info = new MailInfo();
            info.PELVATIA_Info = m_MailInfos[i];
            info.tbl_Info = tbl;
            // Mails with no table entry are dropped. tbl.Type is used directly as the list index,
            // so it must be 0, 1 or 2.
            if (tbl != null)
            {
                m_MailsList[tbl.Type].Add(info);
            }
        }
        for (int i = 0; i < m_MailsList.Count; ++i)
        {
            m_MailsList[i].Sort(sortedFunc);
        }

        // Claim-all stays enabled while any mail has attachments, unless it is MailType 1 with
        // bOpened already 2.
        m_BtnGetAllMail.isEnabled = false;

        for (int i = 0; i < m_MailsList.Count; i++)
        {
            for (int j = 0; j < m_MailsList[i].Count; j++)
            {
                if (m_MailsList[i][j].PELVATIA_Info.item != null && m_MailsList[i][j].PELVATIA_Info.item.Length > 0)
                {
                    if (m_MailsList[i][j].PELVATIA_Info.MailType != 1 || m_MailsList[i][j].PELVATIA_Info.bOpened != 2)
                    {
                        m_BtnGetAllMail.isEnabled = true;
                    }
                }
            }
        }

        m_Mails = m_MailsList[btnIndex];
        SetCurBtn();
    }

    /// <summary>
    /// Applies a successful claim-all locally. Mails with attachments are removed unless their
    /// MailType is 1; those are kept and marked bOpened = 2. Mails without attachments are marked
    /// bOpened = 1.
    /// </summary>
    public void ResetAllData()
    {
        for (int i = 0; i < m_MailsList.Count; ++i)
        {
            for (int j = 0; j < m_MailsList[i].Count; ++j)
            {
                if (m_MailsList[i][j].PELVATIA_Info.item != null && m_MailsList[i][j].PELVATIA_Info.item.Length > 0)
                {
                    if (m_MailsList[i][j].PELVATIA_Info.MailType != 1)
                    {
                        m_MailsList[i].Remove(m_MailsList[i][j]);
                        // Stepping back after a removal keeps the loop on the element that shifted
                        // into this slot.
                        j--;
                    }
                    else
                    {
                        m_MailsList[i][j].PELVATIA_Info.bOpened = 2;
                    }
                }
                else
                {
                    m_MailsList[i][j].PELVATIA_Info.bOpened = 1;
                }
            }
        }

        // Applies the same rules to the shared PlayerData.MailList, lowering NewMailState once for
        // every mail with attachments.
        for (int i = 0; i < PlayerData.MailList.Count; i++)
        {
            if (PlayerData.MailList[i].item != null && PlayerData.MailList[i].item.Length > 0)
            {
                if (PlayerData.MailList[i].MailType != 1)
                {
                    PlayerData.MailList.Remove(PlayerData.MailList[i]);
                    i--;
                }
                else
                {
                    PlayerData.MailList[i].bOpened = 2;
                }
                PlayerData.NewMailState -= 1;
            }
            else
            {
                PlayerData.MailList[i].bOpened = 1;
            }
        }

        m_IsGetAll = true;
        // Closing with m_IsGetAll set makes OnDestroy reopen the mail box with fresh rows.
        returnBack();
    }

    /// <summary>
    /// Removes one mail by Id from the current tab and from PlayerData.MailList, then rebuilds the
    /// rows without resetting the scroll position.
    /// </summary>
    public void ResetData(MailInfo info)
    {
        for (int i = 0; i < m_Mails.Count; i++)
        {
            if (m_Mails[i].PELVATIA_Info.Id == info.PELVATIA_Info.Id)
            {
                m_Mails.RemoveAt(i);
                break;
            }
        }
        for (int i = 0; i < PlayerData.MailList.Count; i++)
        {
            if (info.PELVATIA_Info.Id == PlayerData.MailList[i].Id)
            {
                PlayerData.MailList.Remove(PlayerData.MailList[i]);
                break;
            }
        }
        init();
    }

    /// <summary>
    /// Scrolls back to the top before rebuilding the rows.
    /// </summary>
    public void initData()
    {
        m_uiScrv.gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
        m_uiScrv.gameObject.transform.localPosition = m_ScrvPosition;
        init();
    }

    /// <summary>
    /// Rebuilds all rows for m_Mails. The scrollbar is shown only for more than 4 mails, and the
    /// old rows are destroyed before new ones are cloned.
    /// </summary>
    private void init()
    {
        m_SprBar.transform.localPosition = m_BarPos;
        if (m_Mails.Count > 4)
        {
            m_SprBar.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            m_SprBar.transform.parent.gameObject.SetActive(false);
        }
        for (int j = 0; j < m_ItemObjs.Count; ++j)
        {
            Destroy(m_ItemObjs[j]);
        }
        m_ItemObjs.Clear();
        m_ItemObjsList.Clear();
        m_ItemObjsList.Add(new List<GameObject>());
        m_ItemObjsList.Add(new List<GameObject>());
        m_ItemObjsList.Add(new List<GameObject>());
        m_ItemObjsPosList.Clear();
        m_ItemObjsPosList.Add(new List<Vector3>());
        m_ItemObjsPosList.Add(new List<Vector3>());
        m_ItemObjsPosList.Add(new List<Vector3>());
        // With 150 or fewer mails every mail gets a row and the block lists stay empty.
        if (m_Mails.Count < m_SceenItemCount * 3 + 1)
        {
            for (int i = 0; i < m_Mails.Count; ++i)
            {
                CloneItemObj(i);
            }
        }
        else
        {
            // Otherwise 150 rows are made, and row i goes into block i / 50: rows 0-49 into block
            // 0, rows 50-99 into block 1, rows 100-149 into block 2.
            for (int i = 0; i < m_SceenItemCount * 3; ++i)
            {
                CloneItemObj(i);
                m_ItemObjsList[i / m_SceenItemCount].Add(m_ItemObjs[i]);
                m_ItemObjsPosList[i / m_SceenItemCount].Add(m_ItemObjs[i].transform.localPosition);
            }
        }
        if (m_Mails.Count > 4)
        {
            // Example with 10 mails: the range is -9 * m_OffsetY - 297.
            m_uiScrvMaxOffset = (1 - m_Mails.Count) * m_OffsetY - 297f;
        }

        // Recomputes claim-all with the same rule InitUI uses, since ResetData may have removed a
        // mail.
        m_BtnGetAllMail.isEnabled = false;

        for (int i = 0; i < m_MailsList.Count; i++)
        {
            for (int j = 0; j < m_MailsList[i].Count; j++)
            {
                if (m_MailsList[i][j].PELVATIA_Info.item != null && m_MailsList[i][j].PELVATIA_Info.item.Length > 0)
                {
                    if (m_MailsList[i][j].PELVATIA_Info.MailType != 1 || m_MailsList[i][j].PELVATIA_Info.bOpened != 2)
                    {
                        m_BtnGetAllMail.isEnabled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places the clone index rows below the template and fills it. Callers pass consecutive
    /// indices from 0 after the list is cleared, so m_ItemObjs[index] is this clone.
    /// </summary>
    private void CloneItemObj(int index)
    {
        GameObject newObj = Instantiate(m_ItemObj);
        newObj.transform.parent = m_ItemObj.transform.parent;
        newObj.transform.localScale = new Vector3(1, 1, 1);
        newObj.transform.localPosition = m_ItemObj.transform.localPosition + new Vector3(0, index * m_OffsetY, 0);

        newObj.SetActive(true);
        updateMailInfo(newObj, index);
        m_ItemObjs.Add(newObj);
        UIEventListener.Get(m_ItemObjs[index]).onClick = BtnClick;
        UIEventListener.Get(m_ItemObjs[index]).onDrag = OnScrvDrag;
    }

    /// <summary>
    /// Names the row after the mail Id and, on tab 0 or 1, fills the icon, theme, sender and date.
    /// Other tab indexes leave the row unchanged.
    /// </summary>
    private void updateMailInfo(GameObject item, int index)
    {
        item.name = m_Mails[index].PELVATIA_Info.Id.ToString();
        if (m_BtnIndex == 0 || m_BtnIndex == 1)
        {
            UISprite icon = item.transform.Find("common/icon").GetComponent<UISprite>();
            GameObject regList = item.transform.Find("common/mail").gameObject;
            UISprite frame = item.transform.Find("common/kuang").GetComponent<UISprite>();
            UISprite iconBg = item.transform.Find("common/di").GetComponent<UISprite>();

            if (m_Mails[index].PELVATIA_Info.item != null && m_Mails[index].PELVATIA_Info.item.Length > 0)
            {
                icon.gameObject.SetActive(true);
                regList.SetActive(false);
                PELVATIA_MailItem[] mailItem = m_Mails[index].PELVATIA_Info.item;
                // The icon shows only the first attachment.
                int iconID = mailItem[0].id;
                NGuiHelper.ChangeIconByID(icon, iconID);
                int rare = 0;
                // Ids strictly between 10000 and 20000 get a hero frame; every other id gets a
                // frame and background chosen by its id.
                if (iconID > 10000 && iconID < 20000)
                {
                    NGuiHelper.ChangeHeroSmallFrameByRare(frame, rare);
                }
                else
                {
                    NGuiHelper.ChangeSmallFrameByID(frame, iconID);
                    NGuiHelper.ChangeIconBackground(iconBg, iconID);

                }
            }
            else
            {
                icon.gameObject.SetActive(false);
                regList.SetActive(true);
            }
            icon.SetDimensions(77, 77);
            frame.SetDimensions(85, 85);
            iconBg.SetDimensions(77, 77);

            UILabel theme = item.transform.Find("common/theme").GetComponent<UILabel>();
            // MailType 2 uses the mail's Param as its theme; other types use the table theme.
            if (m_Mails[index].PELVATIA_Info.MailType == 2)
            {
                theme.text = (string)m_Mails[index].PELVATIA_Info.Param;
            }
            else
            {
                theme.text = m_Mails[index].tbl_Info.Theme;
            }
            UILabel sender = item.transform.Find("common/sender").GetComponent<UILabel>();
            sender.text = GameData.GetLocalText("UI_MailBox", "mailSender") + m_Mails[index].tbl_Info.Sender;
            UILabel date = item.transform.Find("common/date").GetComponent<UILabel>();
            date.text = GameData.GetLocalText("UI_MailBox", "time") + GlobalTools.GetDate(m_Mails[index].PELVATIA_Info.GetTime);
            GameObject isReadSecond = item.transform.Find("common/reddot").gameObject;
            // The red dot is always hidden on a row.
            isReadSecond.SetActive(false);
        }
    }

    /// <summary>
    /// Splits a millisecond span into whole hours and remaining minutes, each padded to two digits.
    /// Example: 5,400,000 ms gives "01" and "30". Hours are not wrapped at 24.
    /// </summary>
    private string FormatTime(long longTime)
    {
        long hour = longTime / (3600 * 1000);
        long minute = longTime % (3600 * 1000) / 60000;
        string hourStr = hour.ToString();
        string minuteStr = minute.ToString();
        if (hour < 10)
        {
            hourStr = "0" + hour;
        }
        if (minute < 10)
        {
            minuteStr = "0" + minute;
        }
        return string.Format(GameData.GetLocalText("UI_MailBox", "timeBefore"), hourStr, minuteStr);
    }

    /// <summary>
    /// Gives the previously selected tab its normal sprite back and makes it clickable again.
    /// </summary>
    private void SetLastBtn()
    {
        if (m_Btn == null) { return; }
        m_Btn.GetComponent<UIButton>().normalSprite = "btn@button";
        m_Btn.GetComponent<UIButton>().enabled = true;
    }

    /// <summary>
    /// Marks the selected tab with a different sprite and disables it so it cannot be clicked
    /// again, then switches m_Mails and rebuilds from the top.
    /// </summary>
    private void SetCurBtn()
    {
        if (m_Btn == null) { return; }
        m_Btn.GetComponent<UIButton>().normalSprite = "btn_di@button";
        m_Btn.GetComponent<UIButton>().enabled = false;
        m_Mails = m_MailsList[m_BtnIndex];
        if (m_BtnIndex == 0)
        {
            m_PlunderObj.SetActive(false);
            m_CommonObj.SetActive(true);
        }
        else if (m_BtnIndex == 1)
        {
            m_PlunderObj.SetActive(false);
            m_CommonObj.SetActive(true);
        }
        initData();
    }

    // 按钮功能
    private void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            returnBack();
            return;
        }
        for (int i = 0; i < m_BtnTypeList.Count; ++i)
        {
            if (obj == m_BtnTypeList[i])
            {
                SetLastBtn();
                NGuiHelper.SetButtonChoose(m_Btn, NGuiHelper.BTN_LIGHT.OFF);
                m_Btn = obj;
                NGuiHelper.SetButtonChoose(m_Btn, NGuiHelper.BTN_LIGHT.ON);
                m_BtnIndex = i;
                SetCurBtn();
                return;
            }
        }
        for (int i = 0; i < m_ItemObjs.Count; ++i)
        {
            if (obj == m_ItemObjs[i])
            {
                // A row's index is worked out from its current y rather than from its list slot,
                // because recycled rows move to other mails.
                int index = Mathf.RoundToInt((m_ItemObjs[i].transform.localPosition.y - 178) / m_OffsetY);
                MailInfo info = m_Mails[index];
                // Opens the read-mail window with this mail's server record and pops it up once
                // that window has finished initData.
                StartCoroutine(UICommon.LoadUIRes(UI_ReadMail.GetResName(), () =>
                {
                    UI_ReadMail ui = UIManager.GetReadMail();
                    ui.initData(info.PELVATIA_Info, () =>
                    {
                        NGuiHelper.NGuiPopup(ui.gameObject);
                    });
                }));
                //邮件放进邮件详情界面
            }
        }
    }       

    // 排序算法
    private static int sortedFunc(MailInfo item1, MailInfo item2)
    {
        if (item1.PELVATIA_Info.GetTime < item2.PELVATIA_Info.GetTime)
            return 1;
        else if (item1.PELVATIA_Info.GetTime > item2.PELVATIA_Info.GetTime)
            return -1;
        else
            return 0;
    }

    //屏幕滑动状态
    private void OnScrvDrag(GameObject go, Vector2 delta)
    {
        if (delta.y < -10.0f)
        {
            m_IsLow = true;
        }
        if (delta.y > 10.0f)
        {
            m_IsLow = false;
        }
    }

    /// <summary>
    /// Returns a new list on each call.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>(){"Mail/UI_MailBox"};
    }

    /// <summary>
    /// Gives the escape holder to UI_MyPlayerInfo if that window exists, otherwise clears it.
    /// </summary>
    private void OnDestroy()
    {
        if (UIManager.UIExist<UI_MyPlayerInfo>())
            UIManager.s_EscapeHolderClassLock = "UI_MyPlayerInfo";
        else
            UIManager.s_EscapeHolderClassLock = string.Empty;

        // After a claim-all the mail box reopens at once, so its resources are not released here.
        if (m_IsGetAll)
        {
            GoMailUI(GoMailBoxUIType.MainUI);
        }
        else
        {
            UIManager.RemoveDict<UI_MailBox>();
            UICommon.ReleaseAssetFromDict(GetResName());
        }
    }
}
