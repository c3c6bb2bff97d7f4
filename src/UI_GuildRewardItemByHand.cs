/*
 * Lets a guild member hand out stored stage reward items to chosen guild members.
 * OpenGuildRewardItemByHand fetches the item and member lists and the time value, fills them into
 * the window, and calls Init. IsEmpty groups the items by stage into m_ItemDic, and Init draws one
 * row per item under a header for each stage, then builds the member list. Clicking an item row
 * stores its stage and item and reveals the member panel. Clicking a member stores the player and
 * opens a confirm dialog, and confirming sends all three stored ids through SendMsgHandItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UI_GuildRewardItemByHand : MonoBehaviour
{
    public List<NTM_GuildHandItems> m_AllList = new List<NTM_GuildHandItems>();
    public List<NTM_GuildHandPlayer> m_PlayerInfoList = new List<NTM_GuildHandPlayer>();
    /// <summary>
    /// Filled only by IsEmpty and keyed by stage id. It holds only stages whose item list is not
    /// empty.
    /// </summary>
    public Dictionary<int, List<NTM_GuildItem>> m_ItemDic = new Dictionary<int, List<NTM_GuildItem>>();
    GameObject m_BtnClose;
    GameObject m_GoItem;
    /// <summary>
    /// Server send_time value; Init shows it divided by 60.
    /// </summary>
    int m_GetTime;
    GameObject m_PlayerListObj;
    /// <summary>
    /// Selection state shared between the two click handlers. The item row click sets stage and
    /// item, and the member click sets player id and name. The confirm dialog reads all of them
    /// when it is accepted.
    /// </summary>
    int m_StageId;
    int m_ItemId;
    int m_PlayerId;
    GameObject m_GoPlayerItem;
    GameObject m_BtnPlayerClose;
    Transform m_PlayerPos;
    string m_PlayerName;
    /// <summary>
    /// Row gaps in the item list: 104 between items of one stage, and 146 before the first item of
    /// each new stage so that its header fits.
    /// </summary>
    float m_OffcetSmallSmall = 104f; 
    float m_OffcetSmallBig = 146f;
    List<GameObject> m_AllItemObjList = new List<GameObject>();
    public static List<string> GetResName()
    {
        return new List<string>() { "Union/UI_GuildRewardItemByHand" };
    }

    void Awake()
    {
        UIManager.GrayShadeBg(-1, gameObject);
        UICommon.ScreenAutoFit(gameObject);
        m_BtnClose = transform.Find("zlpfp/close").gameObject;
        m_GoItem = transform.Find("zlpfp/items/ScrollView/item").gameObject;
        m_GoItem.SetActive(false);
        m_PlayerListObj = transform.Find("fph").gameObject;
        // The member panel gets its own UIPanel here so that Start can give it a depth above the
        // item list.
        m_PlayerListObj.AddComponent<UIPanel>();
        m_GoPlayerItem = transform.Find("fph/items1/ScrollView/item1").gameObject;
        m_BtnPlayerClose = transform.Find("fph/back").gameObject;
        m_PlayerPos = transform.Find("fph/items1/ScrollView/pos");
        m_PlayerListObj.SetActive(false);
        m_GoPlayerItem.SetActive(false);
        transform.Find("zlpfp/items/ScrollView").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
        transform.Find("fph/items1/ScrollView").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
        // The member panel's back button only hides it. The built rows stay in place and are
        // reused on the next item click.
        UIEventListener.Get(m_BtnPlayerClose).onClick = delegate(GameObject _btn)
        {
            m_PlayerListObj.SetActive(false);
        };
        UIEventListener.Get(m_BtnClose).onClick = delegate(GameObject _btn)
        {
            returnback();
        };
    }

    void returnback()
    {
        UIManager.DestroyGuildRewardItemByHand();
    }

    /// <summary>
    /// Depth order: item scroll view at root + 1, member panel at root + 2, member scroll view at
    /// root + 4. This keeps the member panel drawn over the item list.
    /// </summary>
    void Start()
    {
        transform.Find("zlpfp/items/ScrollView").GetComponent<UIPanel>().depth = transform.GetComponent<UIPanel>().depth + 1;
        m_PlayerListObj.GetComponent<UIPanel>().depth = transform.GetComponent<UIPanel>().depth + 2;
        transform.Find("fph/items1/ScrollView").GetComponent<UIPanel>().depth = m_PlayerListObj.GetComponent<UIPanel>().depth + 2;
    }

    /// <summary>
    /// Loads the window only when both the HTTP result and the rt code report success. On failure
    /// nothing is shown.
    /// </summary>
    public static void OpenGuildRewardItemByHand()
    {
        HttpCmd msg = HttpCmd.CmdGetGuildRewardByHand();
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(msg, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("GetGuildRewardByHand: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_GuildRewardHandItems jd = GameJson.ToObject<PELVATIA_GuildRewardHandItems>(strJson);
                if (jd.rt == (int)HttpResult.Success)
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), delegate
                    {
                        UI_GuildRewardItemByHand info = UIManager.GetGuildRewardItemByHand();
                        info.m_AllList = new List<NTM_GuildHandItems>(jd.all_list);
                        info.m_PlayerInfoList = new List<NTM_GuildHandPlayer>(jd.member_list);
                        info.m_GetTime = jd.send_time;
                        info.Init();
                    }));
                }
            }
        }));
    }

    /// <summary>
    /// Builds one row per guild member, each stepped down by the distance between the member
    /// template and the pos marker. For example, template y 0 and marker y -80 put row 2 at y -160.
    /// </summary>
    void InitPlayerIist()
    {
        for (int i = 0; i < m_PlayerInfoList.Count; i++)
        {
            GameObject obj = GameObject.Instantiate(m_GoPlayerItem);
            obj.transform.parent = m_GoPlayerItem.transform.parent;
            obj.name = i.ToString();
            obj.transform.localScale = new Vector3(1, 1, 1);
            float offect = (m_GoPlayerItem.transform.localPosition.y - m_PlayerPos.transform.localPosition.y);
            obj.transform.localPosition = new Vector3(m_GoPlayerItem.transform.localPosition.x, m_GoPlayerItem.transform.localPosition.y - offect * i);
            SetPlayerInfo(obj, i, m_PlayerInfoList[i]);
            obj.SetActive(true);
        }
    }

    /// <summary>
    /// Sends the hand-out request. On success the window closes and a success hint is shown. rt
    /// codes 1, 3 and 4 each show their own hint, and any other code shows nothing.
    /// </summary>
    void SendMsgHandItem(int stageid, int itemid, int playerid)
    {
        HttpCmd msg = HttpCmd.CmdGetGuildHandReward(stageid, itemid, playerid);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(msg, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("GetGuildHandReward: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_GuildHandReward jd = GameJson.ToObject<PELVATIA_GuildHandReward>(strJson);
                if (jd.rt == (int)HttpResult.Success)
                {
                    returnback();
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_GuildRewardItemByHand", "Sucess"));
                }
                else if (jd.rt == 1)
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_GuildRewardItemByHand", "ItemNotEnought"));
                }
                else if (jd.rt == 3)
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_GuildRewardItemByHand", "LvNotEnought"));
                }
                else if (jd.rt == 4)
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_GuildRewardItemByHand", "TimesOver"));
                }
            }
        }));
    }

    /// <summary>
    /// Fills one member row and wires its button. index is 0-based, so the shown rank is index + 1.
    /// </summary>
    void SetPlayerInfo(GameObject go, int index, NTM_GuildHandPlayer info)
    {
        if (info.Viplv > 0)
        {
            go.transform.Find("iconInfo/icon_bg_vip").gameObject.SetActive(true);
            go.transform.Find("iconInfo/icon_bg").gameObject.SetActive(false);
        }
        else
        {
            go.transform.Find("iconInfo/icon_bg_vip").gameObject.SetActive(false);
            go.transform.Find("iconInfo/icon_bg").gameObject.SetActive(true);
        }
        NGuiHelper.ChangeIconByID(go.transform.Find("iconInfo/icon").GetComponent<UISprite>(), info.Leader, string.Empty);
        NGuiHelper.SetSpriteMask2(go.transform.Find("iconInfo/icon").GetComponent<UISprite>(), "mask_MainUI");
        go.transform.Find("paiming").GetComponent<UILabel>().text = (index + 1).ToString();
        go.transform.Find("name_lbl").GetComponent<UILabel>().text = info.Name;
        go.transform.Find("level_lbl").GetComponent<UILabel>().text = "Lv." + info.Lv;
        // The id is copied into a local so that each row's click handler keeps its own player, not
        // the last one built.
        int playerid = info.id;
        UIEventListener.Get(go.transform.Find("xiangqing/xiangqing_btn").gameObject).onClick = delegate(GameObject _btn)
        {
            m_PlayerId = playerid;
            m_PlayerName = info.Name;
            StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), delegate
            {                
                // The dialog text uses m_ItemId from the last item row click, so a member button
                // only makes sense after an item row has been clicked.
                UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_GuildRewardItemByHand", "Titel"), string.Format(GameData.GetLocalText("UI_GuildRewardItemByHand", "Des"), ItemWrapper.FindItemInfo(m_ItemId).Name, m_PlayerName), GameData.GetLocalText("UI_PvPDailyReward", "Confirm"), delegate
                {
                    SendMsgHandItem(m_StageId, m_ItemId, m_PlayerId);
                });
            }));
        };
    }
    /// <summary>
    /// Must run after m_AllList is filled. IsEmpty both tests the data and fills m_ItemDic, so it
    /// has to run before the loop below reads that dictionary.
    /// </summary>
    void Init()
    {
        if (IsEmpty())
        {
            transform.Find("zlpfp/tips").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("zlpfp/tips").gameObject.SetActive(false);
            foreach (int i in m_ItemDic.Keys)
            {
                for (int j = 0; j < m_ItemDic[i].Count; j++)
                {
                    int itemid = m_ItemDic[i][j].item_id;
                    int stageid = i;
                    GameObject obj = GameObject.Instantiate(m_GoItem);
                    obj.transform.parent = m_GoItem.transform.parent;
                    obj.transform.localScale = new Vector3(1, 1, 1);
                    obj.transform.Find("bt").gameObject.SetActive(false);
                    obj.transform.Find("touxiang2/baoshi_shuzi").GetComponent<UILabel>().text = "X" + m_ItemDic[i][j].item_count;
                    // The first row overall sits at the template position with its stage header.
                    // After that, every row is placed relative to the last row in
                    // m_AllItemObjList, and only the first item of each stage shows a header.
                    if (m_AllItemObjList.Count <= 0)
                    {
                        obj.transform.localPosition = m_GoItem.transform.localPosition;
                        obj.transform.Find("bt").gameObject.SetActive(true);
                        // The stage key divided by 100 with integer division gives the dungeon id,
                        // so stage 1203 looks up dungeon 12.
                        obj.transform.Find("bt/miwuzaoze").GetComponent<UILabel>().text = StageWrapper.FindDungeon(i / 100).Name;
                    }
                    else
                    {
                        if (j == 0)
                        {
                            obj.transform.localPosition = new Vector3(m_GoItem.transform.localPosition.x, m_AllItemObjList[m_AllItemObjList.Count - 1].transform.localPosition.y - m_OffcetSmallBig);
                            obj.transform.Find("bt").gameObject.SetActive(true);
                            obj.transform.Find("bt/miwuzaoze").GetComponent<UILabel>().text = StageWrapper.FindDungeon(i / 100).Name;
                        }
                        else
                        {
                            obj.transform.localPosition = new Vector3(m_GoItem.transform.localPosition.x, m_AllItemObjList[m_AllItemObjList.Count - 1].transform.localPosition.y - m_OffcetSmallSmall);
                        }
                    }
                    NGuiHelper.ChangeIconByID(obj.transform.Find("touxiang2/icon").GetComponent<UISprite>(), itemid, string.Empty);
                    NGuiHelper.ChangeSmallFrameByID(obj.transform.Find("touxiang2/frame").GetComponent<UISprite>(), itemid);
                    NGuiHelper.ChangeIconBackground(obj.transform.Find("touxiang2/icon_bg").GetComponent<UISprite>(), itemid);
                    obj.transform.Find("wupinmingcheng").GetComponent<UILabel>().text = m_ItemDic[i][j].apply_count + GameData.GetLocalText("UI_GuildRewardItemByHand", "HavePlayer");
                    // Integer division drops the remainder, so a value of 150 shows as 2.
                    obj.transform.Find("shenqing_shuzi").GetComponent<UILabel>().text = (m_GetTime / 60) + GameData.GetLocalText("UI_GuildRewardItemByHand", "HaveTime");
                    // stageid and itemid are per-row locals, so each row's click stores its own
                    // pair before opening the member panel.
                    UIEventListener.Get(obj.transform.Find("xiangqing/xiangqing_btn").gameObject).onClick = delegate(GameObject _btn)
                    {
                        m_StageId = stageid;
                        m_ItemId = itemid;
                        m_PlayerListObj.SetActive(true);
                        UnityEngine.Debug.Log("分配人itemid:" + m_ItemId + "     m_StageId:" + m_StageId);
                    };
                    obj.SetActive(true);
                    m_AllItemObjList.Add(obj);
                }                
            }
            // Runs once per Init, after all item rows exist, so the member list is shared by every
            // item row.
            InitPlayerIist();
        }
    }

    /// <summary>
    /// Returns true when no entry in m_AllList has any items, including when the list is empty. As
    /// a side effect it adds every non-empty stage to m_ItemDic.
    /// </summary>
    bool IsEmpty()
    {
        bool tag = true;
        for (int i = 0; i < m_AllList.Count; i++)
        {
            if (m_AllList[i].item_list.Length > 0)
            {
                // Dictionary.Add throws if two entries have the same stage_id.
                m_ItemDic.Add(m_AllList[i].stage_id, new List<NTM_GuildItem>(m_AllList[i].item_list));
                tag = false;
            }
        }
        return tag;
    }

    /// <summary>
    /// Registered every frame so that the back key closes the whole window, not just the member
    /// panel.
    /// </summary>
    void Update()
    {
        UIManager.SetEscapeCallback<UI_GuildRewardItemByHand>(() =>
        {
            returnback();
        });
    }

}
