/*
 * Shows a pop-up that lists invitable friends and a ladder of invite-count rewards, and handles
 * sending invites and claiming rewards. CreateKKInvite loads the prefab and calls initData, which
 * fills both lists. Each list uses a small pool of row objects, up to six friend rows and five
 * reward rows, and Update moves rows that scroll out of view to the other end and rebinds them to
 * the next data index. Sending an invite waits on an SDK flag, reads the result code passed to
 * SetInviteFriendMsg, and on code 0 reports the invite to the server and updates the counters.
 * Claiming a reward sends a server request, sets a player flag and redraws that row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One invitable friend as the list shows it, copied field by field from a KK_FriendInfo.
/// </summary>
public class InviteData
{
    public string UUID;
    public string Name;
    public string UserId;
    public string PicUrl;
    public string TalkOs;
    public int    IsAllowedMsg;//是否允许发送邀请
	public string ServiceID;
    /// <summary>
    /// Copies the fields without any checks, so a null info throws here.
    /// </summary>
    public static InviteData CreateData(KK_FriendInfo info)
    {
        InviteData d = new InviteData();
        d.UUID = info.uuid;
        d.Name = info.profileNickname;
        d.PicUrl = info.profileThumbnailImage;
        d.TalkOs = info.talkOs;
        d.UserId = info.userId;
        d.IsAllowedMsg = info.isAllowedMsg;
		d.ServiceID = info.serviceUserId;

        return d;
    }
}

/// <summary>
/// One rung of the reward ladder: the items given once the total invite count reaches InviteNum.
/// </summary>
public class RewardData
{
    /// <summary>
    /// ID and Num are parallel lists: ID[j] is an item id and Num[j] is its count, and setRewardObj
    /// reads both at the same j.
    /// </summary>
    public List<int> ID;
    public List<int> Num;
    public int InviteNum;
    public int Index;

    /// <summary>
    /// Builds new lists from the table arrays, so later changes to ID or Num do not touch the table
    /// row. Param becomes the invite count the reward needs.
    /// </summary>
    public static RewardData CreateData(tbl_KK_InviteReward reward)
    {
        RewardData d = new RewardData();
        d.ID = new List<int>(reward.RewardID);
        d.Num = new List<int>(reward.RewardNum);
        d.InviteNum = reward.Param;
        d.Index = reward.Index;

        return d;
    }
}

public class UI_InviteKKFriend : MonoBehaviour
{
    private List<InviteData> m_Data = new List<InviteData>();
    private List<RewardData> m_RewardData = new List<RewardData>();
    private int m_TodayInviteNum = 0;
    private int m_TotalInviteNum = 0;

    private GameObject m_KKObj;
    /// <summary>
    /// Vertical gap between two friend rows, taken from the template row and the pos1 marker. Row i
    /// sits at the template position plus i times this gap.
    /// </summary>
    private float m_KKDeltaY;
    /// <summary>
    /// Data indices bound to the first and last pooled friend rows. They always move together, so
    /// the pool covers one unbroken range of m_Data.
    /// </summary>
    private int m_KKDataIndex1;
    private int m_KKDataIndex2;
    /// <summary>
    /// Scroll limits in list space. When a row passes one of them, refreshFriendIcon moves it to
    /// the other end of the pool.
    /// </summary>
    private float m_KKY1;
    private float m_KKY2;
    /// <summary>
    /// Positions of the first and last rows in the current range. A recycled row is placed one gap
    /// beyond one of them.
    /// </summary>
    private Vector3 m_KKObj1Y;
    private Vector3 m_KKObj2Y;
    private Dictionary<GameObject, int> m_KKObjDict = new Dictionary<GameObject, int>();
    private List<GameObject> m_KKObjList = new List<GameObject>();

    private GameObject m_RewardObj;
    private float m_RewardDeltaY;
    private int m_RewardIndex1;
    private int m_RewardIndex2;
    private float m_RewardY1;
    private float m_RewardY2;
    private Vector3 m_RewardObj1Y;
    private Vector3 m_RewardObj2Y;
    private List<GameObject> m_RewardObjList = new List<GameObject>();
    /// <summary>
    /// Item icons created inside each reward row, keyed by that row, so setRewardObj can destroy
    /// them before it rebinds the row.
    /// </summary>
    private Dictionary<GameObject, List<GameObject>> m_RewardItemDict = new Dictionary<GameObject, List<GameObject>>();

    /// <summary>
    /// Prefab path that UICommon.LoadUIRes must load before the panel can be created.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> list = new List<string>();
        list.Add("Prefabs/UI/Friend/UI_InviteKKFriend");

        return list;
    }

    /// <summary>
    /// Runs after the resources have loaded. If the panel already exists it only refills it with
    /// the new data, so calling this again does not open a second pop-up.
    /// </summary>
    public static void CreateKKInvite(List<InviteData> data, List<RewardData> rewardData, int todayNum, int totalNum)
    {
      UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), () => {
        UI_InviteKKFriend ui = UIManager.FindUI<UI_InviteKKFriend>();
        if (ui == null)
        {
            ui = UIManager.GetInviteKKFriend();
            ui.initData(data, rewardData, todayNum, totalNum);
            NGuiHelper.NGuiPopup(ui.gameObject, null);
        }
        else
        {
            ui.initData(data, rewardData, todayNum, totalNum);
        }
      }, null));
        
    }

    /// <summary>
    /// Result code of the last SDK invite call. inviteKKFriend reads it once
    /// s_WaitKakaoInviteCallback turns false, and 0 means success.
    /// </summary>
    private int m_InviteIsSuc;
    /// <summary>
    /// int.Parse throws a FormatException if msg is not an integer.
    /// </summary>
    public void SetInviteFriendMsg(string msg)
    {
        m_InviteIsSuc = int.Parse(msg);
    }

    // Use this for initialization
    void Awake()
    {
        UIManager.GrayShade(-1, this.gameObject, 0.7f);
        UICommon.ScreenAutoFit(this.gameObject, true);
        // The template rows stay hidden and are only used as the source for Instantiate and as
        // position references.
        m_KKObj = transform.Find("items/ScrollView/item").gameObject;
        m_KKObj.SetActive(false);

        // With a made-up gap of -100 and the template at y=0: m_KKY1 = 0 - (-100) = 100 and m_KKY2
        // = 0 + 5·(-100) = -500. A row is recycled when its y plus the scroll offset goes above
        // 100 or below -500.
        m_KKDeltaY = transform.Find("items/ScrollView/pos1").localPosition.y - transform.Find("items/ScrollView/item").localPosition.y;
        m_KKY1 = transform.Find("items/ScrollView/item").localPosition.y - m_KKDeltaY;
        m_KKY2 = transform.Find("items/ScrollView/item").localPosition.y + 5 * m_KKDeltaY;

        m_RewardObj = transform.Find("lingjiang/ScrollView/neirong").gameObject;
		transform.Find("lingjiang/ScrollView").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
        m_RewardObj.SetActive(false);

        m_RewardDeltaY = transform.Find("lingjiang/ScrollView/pos3").localPosition.y - transform.Find("lingjiang/ScrollView/neirong").localPosition.y;
        m_RewardY1 = transform.Find("lingjiang/ScrollView/neirong").localPosition.y - m_RewardDeltaY;
        // The reward list uses a window of 4.5 gaps instead of 5 because its pool holds five rows
        // rather than six.
        m_RewardY2 = transform.Find("lingjiang/ScrollView/neirong").localPosition.y + 4.5f * m_RewardDeltaY;

        UIEventListener.Get(transform.Find("bg/close").gameObject).onClick = (GameObject _obj) => {
            UIManager.DestroyInviteKKFriend();
        };

    }

    void Start()
    {
        UIManager.SetDepth(transform.Find("items/ScrollView").gameObject);
        UIManager.SetDepth(transform.Find("lingjiang/ScrollView").gameObject);
    }

    /// <summary>
    /// Refills both lists. Rows from any earlier call are destroyed first, so repeated calls do not
    /// pile up objects. rewardData must not be empty, because its last entry gives the top count
    /// shown in the label.
    /// </summary>
    void initData(List<InviteData> data, List<RewardData> rewardData, int todayNum, int totalNum)
    {
        for (int i = 0; i < m_KKObjList.Count; i++ )
        {
            GameObject.Destroy(m_KKObjList[i]);
        }
        m_KKObjList.Clear();
        for (int i = 0; i < m_RewardObjList.Count; i++)
        {
            GameObject.Destroy(m_RewardObjList[i]);
        }
        m_RewardObjList.Clear();

        // With no friends, tapping the list background fetches the profile again and reopens the
        // invite flow, and a hint label is shown. Otherwise that handler is cleared.
        if (data.Count == 0)
        {
            UIEventListener.Get(transform.Find("items/Bg").gameObject).onClick = (GameObject _obj) => {
                StartCoroutine(getInviteKKFriend());
            };
            transform.Find("tishi_lbl").gameObject.SetActive(true);
        }
        else
        {
            UIEventListener.Get(transform.Find("items/Bg").gameObject).onClick = null;
            transform.Find("tishi_lbl").gameObject.SetActive(false);
        }

        m_Data = data;
        m_RewardData = rewardData;
        m_TodayInviteNum = todayNum;
        m_TotalInviteNum = totalNum;

        // The daily cap of 30 shown here matches the check in the invite button handler.
        transform.Find("shumu").GetComponent<UILabel>().text = todayNum + "/30";
        transform.Find("shuzi").GetComponent<UILabel>().text = totalNum + "/" + rewardData[rewardData.Count - 1].InviteNum;

        m_KKDataIndex1 = 0;
        m_KKObj1Y = m_KKObj.transform.localPosition;
        // Creates at most six rows no matter how many friends there are. The last row made (index
        // 5, or Count-1 when the list is shorter) becomes the bottom of the pool range.
        for (int i = 0; i < 6 && i < data.Count; i++)
        {
            GameObject obj = Instantiate(m_KKObj);
            obj.transform.parent = m_KKObj.transform.parent;
            obj.transform.localScale = new Vector3(1, 1, 1);
            // Rows are spaced by whole gaps from the template position, the same spacing
            // refreshFriendIcon keeps when it moves a row.
            obj.transform.localPosition = m_KKObj.transform.localPosition + i * (new Vector3(0, m_KKDeltaY, 0));
            obj.SetActive(true);
            m_KKObjList.Add(obj);
            setFriendObj(obj, i);

            // When data is empty no row is made, and m_KKDataIndex2 and m_KKObj2Y keep their
            // values from before.
            if (i == 5 || i == data.Count - 1)
            {
                m_KKDataIndex2 = i;
                m_KKObj2Y = obj.transform.localPosition;
            }
        }

        m_RewardIndex1 = 0;
        m_RewardObj1Y = m_RewardObj.transform.localPosition;
        // Same pooling as the friend list, capped at five rows.
        for (int i = 0; i < 5 && i < rewardData.Count; i++)
        {
            GameObject obj = Instantiate(m_RewardObj);
            obj.transform.parent = m_RewardObj.transform.parent;
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.transform.localPosition = m_RewardObj.transform.localPosition + i * (new Vector3(0, m_RewardDeltaY, 0));
            obj.SetActive(true);
            m_RewardObjList.Add(obj);
            setRewardObj(obj, i);

            if (i == 4 || i == rewardData.Count - 1)
            {
                m_RewardIndex2 = i;
                m_RewardObj2Y = obj.transform.localPosition;
            }
        }
    }

    void setFriendObj(GameObject obj, int index)
    {
        // The row's name holds its current data index. Click handlers parse it when clicked, so a
        // recycled row acts on the friend it now shows.
        obj.name = index.ToString();

        obj.transform.Find("kakao_touxiang/hero_icon_bg").gameObject.SetActive(false);
        obj.transform.Find("kakao_touxiang/hero_frame").gameObject.SetActive(false);
        UISprite sprite = obj.transform.Find("kakao_touxiang/hero_icon").GetComponent<UISprite>();
        NGuiHelper.SetKaKaoIcon(sprite, m_Data[index].PicUrl);
        obj.transform.Find("name_lbl").GetComponent<UILabel>().text = m_Data[index].Name;

        // The button sits two levels below the row object, so the index is read from
        // parent.parent.name.
        UIEventListener.Get(obj.transform.Find("btn/btn4").gameObject).onClick = (GameObject _obj) => {
            int _index = int.Parse(_obj.transform.parent.parent.name);

            // Checks run in order: the daily cap, then whether the friend accepts invites
            // (IsAllowedMsg 0 shows a hint), then the platform, where only the string "android"
            // goes on to the confirm dialog.
            if (m_TodayInviteNum < 30)
            {
                if (m_Data[_index].IsAllowedMsg == 0)
                {
                    UI_Tips.MessageHint(this.gameObject, "초대 메시지를 차단한 유저 입니다.");
                }
                else
                {
                    if (m_Data[_index].TalkOs == "android")
                    {
                        StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), () => {
                            UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_InviteKKFriend", "inviteTitle"),
                                string.Format(GameData.GetLocalText("UI_InviteKKFriend", "inviteContent"), m_Data[_index].Name),
                                GameData.GetLocalText("UI_InviteKKFriend", "Confirm"),
                                GameData.GetLocalText("UI_InviteKKFriend", "No"),
                                () => {
                                    // m_Data[_index] is read again when the confirm is pressed.
                                    // This still works after a refill, as long as _index is within
                                    // the current list.
                                    StartCoroutine(inviteKKFriend(m_Data[_index].UUID));
                                },
                                null);
                        }, null));
                    }
                    else
                    {
                        UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_InviteKKFriend", "notSupportOS"));
                    }
                }
            }
            else
            {
                UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_InviteKKFriend", "todayInviteMax"));
            }
        };
    }

    /// <summary>
    /// Requests the player's own profile from the SDK and waits one frame at a time until the SDK
    /// clears the shared wait flag, then reopens the invite flow.
    /// </summary>
    IEnumerator getInviteKKFriend()
    {
        UIManager.ShowWaiting();
        SDKScript.GetSelfProfile();

        while (SDKScript.s_WaitKakaoInviteCallback == true)
        {
            yield return null;
        }

        UI_Friend.OpenKKInvite(null);
        UIManager.HideWaiting();
    }

    /// <summary>
    /// Sends an invite through the SDK, waits on the same shared flag, and then chooses a message
    /// based on m_InviteIsSuc.
    /// </summary>
    IEnumerator inviteKKFriend(string uuid)
    {
        UIManager.ShowWaiting();
        SDKScript.SendInviteMsg(uuid);

        while (SDKScript.s_WaitKakaoInviteCallback == true)
        {
            yield return null;
        }
        // Codes 1 to 5 each show a hint, 0 goes on to the server report, and any other value is
        // only logged.
        if (m_InviteIsSuc == 1)
        {
            UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_InviteKKFriend", "31dayLimit"));
        }
        else if (m_InviteIsSuc == 2)
        {
            UI_Tips.MessageHint(this.gameObject, "초대메시지를 차단한 유저 입니다.");
        }
        else if (m_InviteIsSuc == 3)
        {
            UI_Tips.MessageHint(this.gameObject, "네트워크가 원활하지 않습니다.잠시후 다시 시도하세요.");
        }
        else if (m_InviteIsSuc == 4)
        {
            UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_InviteKKFriend", "notSupportOS"));
        }
        else if (m_InviteIsSuc == 5)
        {
            UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_InviteKKFriend", "todayInviteMax"));
        }
        else if (m_InviteIsSuc == 0)
        {
            // The server call runs on the UIManager coroutine host, and the waiting indicator is
            // hidden right after it starts, before any response comes back.
            HttpCmd cmd = HttpCmd.CmdInvitefriend();
            UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) => {
                Debug.Log("CmdInvitefriend: " + strJson);
                if (ret == HttpResult.Success)
                {
                    // The local counters and the PlayerData counters both go up by one.
                    // setRewardObj reads PlayerData's total, so the redraw below can turn a row
                    // into a claimable one.
                    m_TodayInviteNum++;
                    m_TotalInviteNum++;
                    PlayerData.MyFriendList.KKInviteNum++;
                    PlayerData.MyFriendList.KKTdInviteNum++;
                    transform.Find("shumu").GetComponent<UILabel>().text = m_TodayInviteNum + "/30";
                    transform.Find("shuzi").GetComponent<UILabel>().text = m_TotalInviteNum + "/" + m_RewardData[m_RewardData.Count - 1].InviteNum;
                    // Only pooled rows are redrawn, each with the index stored in its name. Rows
                    // that are off screen get the new state when they are rebound.
                    for (int i = 0; i < m_RewardObjList.Count; i++)
                    {
                        setRewardObj(m_RewardObjList[i], int.Parse(m_RewardObjList[i].name));
                    }
                    UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_InviteKKFriend", "invitedfriendsuc"));
                }
            }));
        }
        else
        {
            Debug.Log("invite friend m_InviteIsSuc: " + m_InviteIsSuc);
        }
        UIManager.HideWaiting();
    }

    /// <summary>
    /// Binds a row to reward index. It rebuilds the item icons and shows exactly one state: not yet
    /// reached (wdc_lbl), already claimed (done), or claimable (lj_lbl together with the yeqie_d
    /// button).
    /// </summary>
    void setRewardObj(GameObject obj, int index)
    {
        obj.name = index.ToString();
        // Removes the icons made by the last binding, so a recycled or refreshed row does not keep
        // old items.
        if (m_RewardItemDict.ContainsKey(obj))
        {
            for (int j = 0; j < m_RewardItemDict[obj].Count; j++)
            {
                Destroy(m_RewardItemDict[obj][j]);
            }
            m_RewardItemDict.Remove(obj);
        }

        obj.name = index.ToString();
        obj.transform.Find("jlu_lbl").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_InviteKKFriend", "rewardTitle"), m_RewardData[index].InviteNum);
        List<GameObject> itemList = new List<GameObject>();
        GameObject icon = obj.transform.Find("icon").gameObject;
        icon.SetActive(false);
        // Icon spacing is the x gap between the template icon and pos2. For example, with icon at
        // x=0 and pos2 at x=80, item j is placed at x=80·j.
        float deltaX = obj.transform.Find("pos2").localPosition.x - obj.transform.Find("icon").localPosition.x;
        for (int j = 0; j < m_RewardData[index].ID.Count; j++)
        {
            GameObject item = Instantiate(icon);
            item.transform.parent = icon.transform.parent;
            item.transform.localScale = new Vector3(1, 1, 1);
            item.transform.localPosition = icon.transform.localPosition + j * (new Vector3(deltaX, 0, 0));
            item.SetActive(true);
            NGuiHelper.ChangeIconByID(item.transform.Find("wenzhang_icon").GetComponent<UISprite>(), m_RewardData[index].ID[j]);
            NGuiHelper.ChangeIconBackground(item.transform.Find("zhuangbei_bg").GetComponent<UISprite>(), m_RewardData[index].ID[j]);
            NGuiHelper.ChangeSmallFrameByID(item.transform.Find("zhuangbeikuang").GetComponent<UISprite>(), m_RewardData[index].ID[j]);
            item.transform.Find("Lv_lbl").GetComponent<UILabel>().text = "x" + m_RewardData[index].Num[j];
            UI_ItemTips.SetItemTips(item.transform.Find("wenzhang_icon").gameObject, m_RewardData[index].ID[j], m_RewardData[index].Num[j], PicTipsBgType.HorizontalBottomLeft, new Vector3(0, 30, 0));
            itemList.Add(item);
        }
        m_RewardItemDict.Add(obj, itemList);

        obj.transform.Find("done").gameObject.SetActive(false);
        obj.transform.Find("lj_lbl").gameObject.SetActive(false);
        obj.transform.Find("yeqie_d").gameObject.SetActive(false);
        obj.transform.Find("wdc_lbl").gameObject.SetActive(false);

        // Compares against PlayerData's total invite count, not m_TotalInviteNum. The claimed flag
        // is only checked after the threshold is reached.
        if (PlayerData.MyFriendList.KKInviteNum < m_RewardData[index].InviteNum)
        {
            obj.transform.Find("wdc_lbl").gameObject.SetActive(true);
        }
        else
        {
            if (PlayerData.GetFlagByKeyAndId((int)eFlagKey.InviteKKFriendReward, m_RewardData[index].Index))
            {
                obj.transform.Find("done").gameObject.SetActive(true);
            }
            else
            {
                obj.transform.Find("lj_lbl").gameObject.SetActive(true);
                obj.transform.Find("yeqie_d").gameObject.SetActive(true);
            }
        }

        // The handler is set again on every binding and reads the index from the row name when
        // clicked, so it always claims the reward the row shows.
        UIEventListener.Get(obj.transform.Find("yeqie_d").gameObject).onClick = (GameObject _obj) => {
            sendGetReward(_obj.transform.parent.gameObject, m_RewardData[int.Parse(_obj.transform.parent.name)].Index);
        };
    }

    /// <summary>
    /// index is the reward's Index field (its flag id), not its position in the list. The caller
    /// passes the row so it can be redrawn.
    /// </summary>
    void sendGetReward(GameObject obj, int index)
    {
        Debug.Log("getreward index: " + index);
        HttpCmd cmd = HttpCmd.CmdInviteaward(index);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) => {
            Debug.Log("CmdInviteaward: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_InviteFriendReward rsp = GameJson.ToObject<PELVATIA_InviteFriendReward>(strJson);
                // Checks both the transport result and the rt code inside the response. No other
                // result is handled.
                if (rsp.rt == (int)HttpResult.Success)
                {
                    Dictionary<int, int> result = PlayerData.UpdateItemChange(rsp.ItemChange, strJson);
                    // The flag is set locally before the redraw, so the row switches to the
                    // claimed state without another server round trip.
                    PlayerData.SetFlagByKeyAndId((int)eFlagKey.InviteKKFriendReward, index);
                    setRewardObj(obj, int.Parse(obj.name));

                    // Splits the item-change dictionary into parallel id and count arrays for the
                    // reward dialog.
                    List<int> ID1 = new List<int>();
                    List<int> Num1 = new List<int>();
                    foreach(KeyValuePair<int,int> k in result)
                    {
                        ID1.Add(k.Key); Num1.Add(k.Value);
                    }
                    UI_ConfirmDialog.RewardDialog(ID1.ToArray(), Num1.ToArray(), GameData.GetLocalText("UI_PvPDailyReward", "GetReward"));
                }
            }
        }));
    }

    /// <summary>
    /// Checks every pooled row once per frame. A row that has left the window at one end is moved
    /// one gap past the other end and bound to the next index in that direction.
    /// </summary>
    void refreshFriendIcon()
    {
        for (int i = 0; i < m_KKObjList.Count; i++)
        {
            if (m_KKObjList[i].transform.localPosition.y + transform.Find("items/ScrollView").localPosition.y > m_KKY1)
            {
                // At the end of the data nothing is moved, so the pool stops recycling at the end
                // of the list.
                if (m_KKDataIndex2 == m_Data.Count - 1)
                {
                    continue;
                }
                m_KKDataIndex1++;
                m_KKDataIndex2++;
                m_KKObj1Y += new Vector3(0, m_KKDeltaY, 0);
                m_KKObj2Y += new Vector3(0, m_KKDeltaY, 0);
                m_KKObjList[i].transform.localPosition = new Vector3(m_KKObj2Y.x, m_KKObj2Y.y, m_KKObj2Y.z);
                setFriendObj(m_KKObjList[i], m_KKDataIndex2);
            }
            else if (m_KKObjList[i].transform.localPosition.y + transform.Find("items/ScrollView").localPosition.y < m_KKY2)
            {
                // At the top of the data nothing is moved either, so index 0 stays the first row.
                if (m_KKDataIndex1 == 0)
                {
                    continue;
                }
                m_KKDataIndex1--;
                m_KKDataIndex2--;
                m_KKObj1Y -= new Vector3(0, m_KKDeltaY, 0);
                m_KKObj2Y -= new Vector3(0, m_KKDeltaY, 0);
                m_KKObjList[i].transform.localPosition = new Vector3(m_KKObj1Y.x, m_KKObj1Y.y, m_KKObj1Y.z);
                setFriendObj(m_KKObjList[i], m_KKDataIndex1);
            }
        }
    }

    /// <summary>
    /// Same recycling as refreshFriendIcon, using the reward pool, its limits, and setRewardObj for
    /// rebinding.
    /// </summary>
    void refreshRewardIcon()
    {
        for (int i = 0; i < m_RewardObjList.Count; i++)
        {
            if (m_RewardObjList[i].transform.localPosition.y + transform.Find("lingjiang/ScrollView").localPosition.y > m_RewardY1)
            {
                if (m_RewardIndex2 == m_RewardData.Count - 1)
                {
                    continue;
                }
                m_RewardIndex1++;
                m_RewardIndex2++;
                m_RewardObj1Y += new Vector3(0, m_RewardDeltaY, 0);
                m_RewardObj2Y += new Vector3(0, m_RewardDeltaY, 0);
                m_RewardObjList[i].transform.localPosition = new Vector3(m_RewardObj2Y.x, m_RewardObj2Y.y, m_RewardObj2Y.z);
                setRewardObj(m_RewardObjList[i], m_RewardIndex2);
            }
            else if (m_RewardObjList[i].transform.localPosition.y + transform.Find("lingjiang/ScrollView").localPosition.y < m_RewardY2)
            {
                if (m_RewardIndex1 == 0)
                {
                    continue;
                }
                m_RewardIndex1--;
                m_RewardIndex2--;
                m_RewardObj1Y -= new Vector3(0, m_RewardDeltaY, 0);
                m_RewardObj2Y -= new Vector3(0, m_RewardDeltaY, 0);
                m_RewardObjList[i].transform.localPosition = new Vector3(m_RewardObj1Y.x, m_RewardObj1Y.y, m_RewardObj1Y.z);
                setRewardObj(m_RewardObjList[i], m_RewardIndex1);
            }
        }
    }


    // Update is called once per frame
    void Update()
    {
        // The escape handler is registered again every frame, so a back press always closes this
        // pop-up while it exists.
        UIManager.SetEscapeCallback<UI_InviteKKFriend>(() => {
            UIManager.DestroyInviteKKFriend();
        });

        // Both lists are checked every frame instead of on scroll events.
        refreshFriendIcon();
        refreshRewardIcon();

    }
}
