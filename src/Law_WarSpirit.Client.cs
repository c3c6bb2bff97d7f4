using UnityEngine;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using System.Linq;


public class UI_SetUnionIcon : MonoBehaviour
{
    #region   组件变量

    GameObject m_BtnBack = null;
    GameObject m_BtnConfirm = null;

    GameObject m_ObjIcons = null;
    GameObject m_ObjIcons2 = null;
    GameObject m_ObjIcons3 = null;

    GameObject m_IconPreview = null;
    GameObject m_IconPreview2 = null;
    GameObject m_IconPreview3 = null;

    List<tbl_GuildBadge> m_Bgs = null;
    List<tbl_GuildBadge> m_Frames = null;
    List<tbl_GuildBadge> m_Icons = null;

    int m_Index1 = 0;
    int m_Index2 = 0;
    int m_Index3 = 0;

    GameObject m_Light1 = null;
    GameObject m_Light2 = null;
    GameObject m_Light3 = null;

    float m_Width = 0f;

    bool m_isMoving = false;

    #endregion

    #region 初始化

    public static List<string> GetResName()
    {
        return new List<string>() {
            "Union/UI_SetUnionIcon",
            "Icons/GuildBadge/Guild_Badge"
         };
    }

    void OnDestroy()
    {      
        UIManager.RemoveDict<UI_SetUnionIcon>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake()
    {
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>() { 
            transform.Find("biaoti").GetComponent<UIAnchor>(), 
            transform.Find("fanhui").GetComponent<UIAnchor>(),
        }, gameObject);

        UIManager.CreateUIBg(-1, gameObject);

        m_BtnBack = transform.Find("fanhui/btn_fanhui").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        m_BtnConfirm = transform.Find("chuangjian_icon/search_btn").gameObject;
        UIEventListener.Get(m_BtnConfirm).onClick = BtnClick;

        m_ObjIcons = transform.Find("myfriend").gameObject;
        // The frame and emblem rows are copies of the background row, stacked one and two steps of
        // dtaY below it.
        float dtaY = transform.Find("pos2").localPosition.y - m_ObjIcons.transform.localPosition.y;
        m_ObjIcons2 = NGuiHelper.CopyObj(m_ObjIcons, "myfriend2");
        m_ObjIcons2.transform.localPosition = m_ObjIcons.transform.localPosition + new Vector3(0, dtaY);
        // Only the frame row's template is enlarged. The emblem row is copied from the unscaled
        // first row, so it keeps the original size.
        m_ObjIcons2.transform.Find("items/ScrollView/qianj").localScale = new Vector3(1.8f, 1.8f, 1.8f);
        // The emblem row is copied from m_ObjIcons, not from m_ObjIcons2, so it does not inherit
        // the 1.8 scale.
        m_ObjIcons3 = NGuiHelper.CopyObj(m_ObjIcons, "myfriend3");
        m_ObjIcons3.transform.localPosition = m_ObjIcons.transform.localPosition + new Vector3(0, 2 * dtaY);
        
        m_Light1 = m_ObjIcons.transform.Find("items/ScrollView/choiceone_pic").gameObject;
        m_Light2 = m_ObjIcons2.transform.Find("items/ScrollView/choiceone_pic").gameObject;
        m_Light3 = m_ObjIcons3.transform.Find("items/ScrollView/choiceone_pic").gameObject;
    
        // m_Width is the horizontal spacing between two slots and is used for both layout and
        // scrolling. If pos3.x - qianj.x = 100, item i sits at x = 100*i relative to the template.
        m_Width = m_ObjIcons.transform.Find("items/ScrollView/pos3").localPosition.x - 
                    m_ObjIcons.transform.Find("items/ScrollView/qianj").localPosition.x;


        m_IconPreview = transform.Find("da").gameObject;
        m_IconPreview2 = transform.Find("zhong").gameObject;
        m_IconPreview3 = transform.Find("xiao").gameObject;
    }

    public void InitData(string GuildIcon)
    {
        m_Bgs = GameData.GetGuildBadgeByType(1);
        m_Frames = GameData.GetGuildBadgeByType(2);
        m_Icons = GameData.GetGuildBadgeByType(3);

        // GuildIcon must hold three '|'-separated parts in the order background|frame|emblem. Each
        // part is looked up by its Icon_2D name. A part with no match leaves its index at 0, the
        // first entry. If a name appears twice, the last match wins.
        string[] Icons = GuildIcon.Split('|');
        for (int i = 0; i < m_Bgs.Count; i ++)
        {
            if (m_Bgs[i].Icon_2D.Equals(Icons[0]))
            {
                m_Index1 = i;
            }
        }
        for (int i = 0; i < m_Frames.Count; i++)
        {
            if (m_Frames[i].Icon_2D.Equals(Icons[1]))
            {
                m_Index2 = i;
            }
        }
        for (int i = 0; i < m_Icons.Count; i++)
        {
            if (m_Icons[i].Icon_2D.Equals(Icons[2]))
            {
                m_Index3 = i;
            }
        }

        SetUnionIconPreview(GuildIcon);
        CreateIconList(m_Bgs, m_ObjIcons, m_Index1, m_Light1);
        CreateIconList(m_Frames, m_ObjIcons2, m_Index2, m_Light2);
        CreateIconList(m_Icons, m_ObjIcons3, m_Index3, m_Light3);

        SetLeftRightBtnIsShow(m_ObjIcons, m_Bgs);
        SetLeftRightBtnIsShow(m_ObjIcons2, m_Frames);
        SetLeftRightBtnIsShow(m_ObjIcons3, m_Icons);
    }

    void CreateIconList(List<tbl_GuildBadge> GuildBadgeList, GameObject ObjIcon, int index, GameObject Light)
    {
        GameObject m_ObjIcon = ObjIcon.transform.Find("items/ScrollView/qianj").gameObject;
        m_ObjIcon.SetActive(false);
        UIScrollView scv = ObjIcon.transform.Find("items/ScrollView").GetComponent<UIScrollView>();
        // Dragging is turned off so the row can move only in whole-slot steps driven by the arrow
        // buttons.
        scv.enabled = false;

        GameObject LeftBtn = ObjIcon.transform.Find("jiantopu1").gameObject;
        UIEventListener.Get(LeftBtn).onClick = BtnClick;
        GameObject RightBtn = ObjIcon.transform.Find("jiantopu2").gameObject;
        UIEventListener.Get(RightBtn).onClick = BtnClick;

        for (int i = 0; i < GuildBadgeList.Count; i++)
        {
            // Each copy is named with its badge ID. BtnClick identifies the clicked badge by this
            // name.
            GameObject Icon = NGuiHelper.CopyObj(m_ObjIcon, GuildBadgeList[i].ID.ToString());

            Icon.transform.localPosition = m_ObjIcon.transform.localPosition + new Vector3(m_Width * i, 0);
            Icon.SetActive(true);
            UIEventListener.Get(Icon).onClick = BtnClick;

            UISprite sp = Icon.GetComponent<UISprite>();
            string[] sds = { GuildBadgeList[i].Prefabs, GuildBadgeList[i].Icon_2D, "C" };
            NGuiHelper.ChangeSpriteByAtlas(sp, sds);

            if(i == index)
            {
                // The emblem row needs a larger vertical offset for the highlight than the other
                // two rows. The same offsets are repeated in BtnClick and must be kept in sync.
                if(Light == m_Light3)
                {
                    Light.transform.localPosition = Icon.transform.localPosition + new Vector3(18f, -24f, 0);
                }
                else
                {
                    Light.transform.localPosition = Icon.transform.localPosition + new Vector3(18f, -12f, 0);
                }
            }
        }
    }

    /// <summary>
    /// An empty argument means the preview is rebuilt from the current indices in the same
    /// bg|frame|emblem format that InitData parses.
    /// </summary>
    void SetUnionIconPreview(string GuildIcon = "")
    {
        if(GuildIcon.Equals(string.Empty))
        {
            GuildIcon = m_Bgs[m_Index1].Icon_2D + "|" + m_Frames[m_Index2].Icon_2D + "|" + m_Icons[m_Index3].Icon_2D;
        }
        NGuiHelper.SetGuildIcon(m_IconPreview.transform.Find("xia").gameObject, GuildIcon);
        NGuiHelper.SetGuildIcon(m_IconPreview2.transform.Find("xia").gameObject, GuildIcon);
        NGuiHelper.SetGuildIcon(m_IconPreview3.transform.Find("xia").gameObject, GuildIcon);
    }

    void SetLeftRightBtnIsShow(GameObject obj, List<tbl_GuildBadge> GuildBadgeList)
    {
        UIPanel panel = obj.transform.Find("items/ScrollView").GetComponent<UIPanel>();
        // This computes the index of the first visible slot from the clip offset, with about five
        // slots in view. The +10 absorbs float drift after repeated animated steps so the
        // truncation does not drop a slot. For example, with m_Width 100 and clipOffset.x 190, the
        // index is (int)(200/100) = 2, and 2+5 = 7 < 8 items, so jiantopu1 stays visible.
        if ((int)((panel.clipOffset.x + 10f) / m_Width) + 5 < GuildBadgeList.Count)
        {
            obj.transform.Find("jiantopu1").gameObject.SetActive(true);
        }
        else
        {
            obj.transform.Find("jiantopu1").gameObject.SetActive(false);
        }

        // jiantopu2 scrolls back by -m_Width, so it is shown only once at least one full step has
        // been taken away from slot 0.
        if ((int)((panel.clipOffset.x + 10f) / m_Width) > 0)
        {
            obj.transform.Find("jiantopu2").gameObject.SetActive(true);
        }
        else
        {
            obj.transform.Find("jiantopu2").gameObject.SetActive(false);
        }
    }

    #endregion

    #region 回调

    void BtnClick(GameObject obj)
    {
        Debug.Log(obj.name);
        if (obj == m_BtnBack)                                              //返回
        {
            Debug.Log("m_BtnBack");
            returnBack();
        }
        else if (obj == m_BtnConfirm)
        {
            Debug.Log("m_BtnConfirm");
            // The chosen badge is passed back to whichever parent screen is open. The create
            // screen is checked first, so it takes priority if both are open.
            string GuildIcon = m_Bgs[m_Index1].Icon_2D + "|" + m_Frames[m_Index2].Icon_2D + "|" + m_Icons[m_Index3].Icon_2D;
            if (UIManager.UIExist<UI_CreateUnion>())
            {
                UIManager.GetCreateUnion().SetGuildIcon(GuildIcon);
                UIManager.DestroySetUnionIcon();
            }
            else if (UIManager.UIExist<UI_UnionMain>())
            {
                // UI_UnionSet resources are loaded first. This screen is destroyed only inside the
                // load callback, so it stays open until UnionSet is ready.
                StartCoroutine(UICommon.LoadUIRes(UI_UnionSet.GetResName(), () =>
                {
                    UI_UnionSet obj1 = UIManager.GetUnionSet();
                    obj1.ResetData(GuildIcon);
                    UIManager.DestroySetUnionIcon();
                }));
            }
        }
        else if (obj.name.Equals("jiantopu1"))
        {
            if (m_isMoving)
            {
                return;
            }
            // One flag is shared by all three rows, so only one row can animate at a time. The
            // flag is cleared only in the move callback. If the callback never runs, every arrow
            // stays blocked.
            m_isMoving = true;
            if (obj == m_ObjIcons.transform.Find("jiantopu1").gameObject)
            {
                Debug.Log("m_ObjIcons:  Left");
                // jiantopu1 moves the clip by +m_Width, one whole slot. Because dragging is
                // disabled, clipOffset only ever changes in these exact steps, and the division in
                // SetLeftRightBtnIsShow relies on that.
                iAction.AddActionWithCallback(m_ObjIcons.transform.Find("items/ScrollView").gameObject, new ActionScrvMoveBy(0.2f, new Vector2(m_Width, 0)), () =>
                {
                    m_isMoving = false;
                    SetLeftRightBtnIsShow(m_ObjIcons, m_Bgs);
                });

            }
            else if (obj == m_ObjIcons2.transform.Find("jiantopu1").gameObject)
            {
                Debug.Log("m_ObjIcons2:  Left");
                iAction.AddActionWithCallback(m_ObjIcons2.transform.Find("items/ScrollView").gameObject, new ActionScrvMoveBy(0.2f, new Vector2(m_Width, 0)), () =>
                {
                    m_isMoving = false;
                    SetLeftRightBtnIsShow(m_ObjIcons2, m_Frames);
                });
            }
            else
            {
                Debug.Log("m_ObjIcons3:  Left");
                iAction.AddActionWithCallback(m_ObjIcons3.transform.Find("items/ScrollView").gameObject, new ActionScrvMoveBy(0.2f, new Vector2(m_Width, 0)), () =>
                {
                    m_isMoving = false;
                    SetLeftRightBtnIsShow(m_ObjIcons3, m_Icons);
                });
            }
        }
        else if (obj.name.Equals("jiantopu2"))
        {
            if (m_isMoving)
            {
                return;
            }
            m_isMoving = true;
            if (obj == m_ObjIcons.transform.Find("jiantopu2").gameObject)
            {
                Debug.Log("m_ObjIcons:  Right");
                iAction.AddActionWithCallback(m_ObjIcons.transform.Find("items/ScrollView").gameObject, new ActionScrvMoveBy(0.2f, new Vector2(-m_Width, 0)), () =>
                {
                    m_isMoving = false;
                    SetLeftRightBtnIsShow(m_ObjIcons, m_Bgs);
                });
            }
            else if (obj == m_ObjIcons2.transform.Find("jiantopu2").gameObject)
            {
                Debug.Log("m_ObjIcons2:  Right");
                iAction.AddActionWithCallback(m_ObjIcons2.transform.Find("items/ScrollView").gameObject, new ActionScrvMoveBy(0.2f, new Vector2(-m_Width, 0)), () =>
                {
                    m_isMoving = false;
                    SetLeftRightBtnIsShow(m_ObjIcons2, m_Frames);
                });
            }
            else
            {
                Debug.Log("m_ObjIcons3:  Right");
                iAction.AddActionWithCallback(m_ObjIcons3.transform.Find("items/ScrollView").gameObject, new ActionScrvMoveBy(0.2f, new Vector2(-m_Width, 0)), () =>
                {
                    m_isMoving = false;
                    SetLeftRightBtnIsShow(m_ObjIcons3, m_Icons);
                });
            }
        }
        else
        {
            // Rows are matched by GameObject name, which is the badge ID. The lists are searched
            // in the order background, frame, emblem, so an ID used in more than one list always
            // resolves to the earliest list. IDs must be distinct across the three types for a
            // click to reach the right row.
            for(int i = 0; i < m_Bgs.Count; i ++)
            {
                if(obj.name.Equals(m_Bgs[i].ID.ToString()))
                {
                    Debug.Log(obj.name);
                    m_Index1 = i;
                    m_Light1.transform.localPosition = obj.transform.localPosition + new Vector3(18f, -12f, 0);
                    SetUnionIconPreview();
                    return;
                }
            }

            for (int i = 0; i < m_Frames.Count; i++)
            {
                if (obj.name.Equals(m_Frames[i].ID.ToString()))
                {
                    Debug.Log(obj.name);
                    m_Index2 = i;
                    m_Light2.transform.localPosition = obj.transform.localPosition + new Vector3(18f, -12f, 0);
                    SetUnionIconPreview();
                    return;
                }
            }

            for (int i = 0; i < m_Icons.Count; i ++ )
            {
                if (obj.name.Equals(m_Icons[i].ID.ToString()))
                {
                    Debug.Log(obj.name);
                    m_Index3 = i;
                    m_Light3.transform.localPosition = obj.transform.localPosition + new Vector3(18f, -24f, 0);
                    SetUnionIconPreview();
                    return;
                }
            }
        }
    }

    void Start()
    {
        UIManager.SetDepth(m_ObjIcons.transform.Find("items/ScrollView").gameObject);
        UIManager.SetDepth(m_ObjIcons2.transform.Find("items/ScrollView").gameObject);
        UIManager.SetDepth(m_ObjIcons3.transform.Find("items/ScrollView").gameObject);

    }

    void returnBack()
    {
        UIManager.DestroySetUnionIcon();
    }

    void Update()
    {
        // The escape handler is re-registered every frame, so this screen keeps handling Escape
        // for as long as it is on top.
        UIManager.SetEscapeCallback<UI_SetUnionIcon>(() => returnBack());
    }

    #endregion
}

public class UI_UnionApply : MonoBehaviour
{
    #region   组件变量

    GameObject m_BtnBack = null;
    List<GameObject> m_uiItems = new List<GameObject>();
    GameObject m_uiItem = null;
    List<NTM_GuildMember> m_PlayerList = null;

    #endregion

    #region 初始化

    public static List<string> GetResName()
    {
        return new List<string>() { 
            "Union/UI_UnionApply" 
        };
    }

    void OnDestroy()
    {
        // Closing the apply list refreshes the main guild screen, because accepted applicants were
        // added there while this list was open.
        if (UIManager.UIExist<UI_UnionMain>())
        {
            UIManager.GetUnionMain().RefreshMembers();
        }
        UIManager.RemoveDict<UI_UnionApply>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject);
        
        UIManager.GrayShade(-1, gameObject);
        m_BtnBack = transform.Find("close").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        UIScrollView srv = transform.Find("items/ScrollView").GetComponent<UIScrollView>();
        srv.movement = UIScrollView.Movement.Vertical;
    }

    void SetApplyNum(int num)
    {
        UILabel lb = transform.Find("renshu_lbl").GetComponent<UILabel>();
        lb.overflowMethod = UILabel.Overflow.ResizeFreely;
        lb.text = string.Format(GameData.GetLocalText("UI_UnionApply", "ApplyNums"), num);
        // The global apply count is updated here so other screens see the pending count after each
        // accept or reject.
        PlayerData.GuildInfo.GuildApplyNum = num;

        if(num == 0)
        {
            transform.Find("tips").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("tips").gameObject.SetActive(false);
        }
    }

    public void InitData(List<NTM_GuildMember> PlayerList)
    {
        // All rows are destroyed and rebuilt, which keeps m_uiItems index-aligned with
        // m_PlayerList. BtnClick relies on that alignment to map a button to a player.
        for (int i = 0; i < m_uiItems.Count; i++)
        {
            GameObject.Destroy(m_uiItems[i]);
        }
        m_uiItems.Clear();

        m_PlayerList = PlayerList;
        SetApplyNum(m_PlayerList.Count);

        // The template stays inactive and is never destroyed. Only its copies are tracked in
        // m_uiItems.
        m_uiItem = transform.Find("items/ScrollView/item").gameObject;
        m_uiItem.SetActive(false);

        float dtaY = transform.Find("items/ScrollView/pos").localPosition.y - m_uiItem.transform.localPosition.y;

        for (int i = 0; i < m_PlayerList.Count; i ++ )
        {
            GameObject Player = NGuiHelper.CopyObj(m_uiItem, "Player" + i);
            Player.transform.localPosition = m_uiItem.transform.localPosition + new Vector3(0, dtaY * i);
            Player.SetActive(true);
            SetPlayerInfo(Player, m_PlayerList[i]);

            m_uiItems.Add(Player);
        }
    }

    void SetPlayerInfo(GameObject obj, NTM_GuildMember player)
    {
        UISprite icon = obj.transform.Find("iconInfo/icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(icon, player.Leader);
        NGuiHelper.SetSpriteMask2(icon, "mask_MainUI");

        UILabel nameLbl = obj.transform.Find("name_lbl").GetComponent<UILabel>();
        nameLbl.pivot = UIWidget.Pivot.Left;
        nameLbl.overflowMethod = UILabel.Overflow.ResizeFreely;
        nameLbl.text = player.Name;

        UILabel lvLbl = obj.transform.Find("level_lbl").GetComponent<UILabel>();
        lvLbl.text = "Lv." + player.Lv;

        UILabel vipLbl = obj.transform.Find("vip_lbl").GetComponent<UILabel>();
        NGuiHelper.SetVipNum(vipLbl, player.Viplv);

        UILabel fightLbl = obj.transform.Find("zhandouli_lbl").GetComponent<UILabel>();
        fightLbl.pivot = UIWidget.Pivot.Left;
        fightLbl.overflowMethod = UILabel.Overflow.ResizeFreely;
        fightLbl.text = player.FightPoint.ToString();

        UILabel timeLbl = obj.transform.Find("zjdl_shuzi").GetComponent<UILabel>();
        timeLbl.pivot = UIWidget.Pivot.Left;
        timeLbl.text = GlobalTools.GetPassTime(PlayerData.SystemTime - player.LoginTime).ToString();

        UIEventListener.Get(obj.transform.Find("but/ok_btn").gameObject).onClick = BtnClick;
        UIEventListener.Get(obj.transform.Find("but/cancel_btn").gameObject).onClick = BtnClick;
    }

    #endregion

    #region 回调

    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)                                              //返回
        {
            Debug.Log("m_BtnBack");
            returnBack();
        }
        else
        {
            // The clicked button is compared against every row. The row index i is the same index
            // used into m_PlayerList.
            for (int i = 0; i < m_uiItems.Count; i ++ )
            {
                if(obj == m_uiItems[i].transform.Find("but/ok_btn").gameObject)
                {
                    Debug.Log("m_uiItems:  ok_btn " + i);
                    Procapply(1, m_PlayerList[i].id);
                }
                else if (obj == m_uiItems[i].transform.Find("but/cancel_btn").gameObject)
                {
                    Debug.Log("m_uiItems:  cancel_btn " + i);
                    Procapply(2, m_PlayerList[i].id);
                }
            }
        }
    }

    void Start()
    {
        UIManager.SetDepth(transform.Find("items/ScrollView").gameObject);
    }

    void returnBack()
    {
        UIManager.DestroyUnionApply();
    }

    void Update()
    {
        UIManager.SetEscapeCallback<UI_UnionApply>(() => returnBack());
    }

    #endregion

    #region 协议

    /// <summary>
    /// proc_type 1 accepts and 2 rejects. The list changes only after the server replies, so a
    /// failed request leaves the row in place.
    /// </summary>
    void Procapply(int proc_type, int player_id)        //1: 同意   2：拒绝
    {
        HttpCmd cmd = HttpCmd.CmdProcapply(proc_type, player_id);
        StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("CmdProcapply: " + strJson);
            PELVATIA_Common rsp = GameJson.ToObject<PELVATIA_Common>(strJson);
            if (ret == HttpResult.Success)
            {
                if (rsp.rt == 0)
                {
                    for(int i = 0; i < m_PlayerList.Count; i ++)
                    {
                        if(m_PlayerList[i].id == player_id)
                        {
                            // The position is set before the member is handed to the main screen,
                            // so the added member already carries it. It is set whether the
                            // request was accepted or rejected.
                            m_PlayerList[i].GuildPos = 2;
                            if(proc_type == 1)
                            {
                                UIManager.GetUnionMain().AddMember(m_PlayerList[i]);
                            }
                            // The applicant is removed after both accept and reject. The break
                            // stops the loop right after removing, so no shifted index is read.
                            m_PlayerList.Remove(m_PlayerList[i]);
                            break;
                        }
                    }
                    // Rebuilding also updates the count label and the empty-list tip.
                    InitData(m_PlayerList);
                }
                else if (rsp.rt == 1)               //人数满
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_UnionApply", "MemberNumMax"));
                }
                else if (rsp.rt == 4)               //系统错误
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_UnionApply", "SystemError"));
                }
                else if (rsp.rt == 7)               //此玩家已加入联盟
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_CreateUnionConfirm", "JoinedOtherGuild"));
                    // A player who has already joined another guild is dropped from the list,
                    // because the request can no longer be handled. Codes 1 and 4 keep the row so
                    // it can be retried.
                    for (int i = 0; i < m_PlayerList.Count; i++)
                    {
                        if (m_PlayerList[i].id == player_id)
                        {
                            m_PlayerList.Remove(m_PlayerList[i]);
                            break;
                        }
                    }
                    InitData(m_PlayerList);
                }
            }
            else
            {
                Debug.Log(rsp.err);
            }
        }));
    }

    #endregion
}

public class UI_UnionBattleEnd : MonoBehaviour
{
    #region   组件变量
    GameObject m_BtnBack = null;
    /// <summary>
    /// These statics must be set before this screen is created. Start reads them once and does not
    /// refresh them later.
    /// </summary>
    public static int s_NewRank = 0, s_OldRank = 0;
    public static int s_CurStageID;
    public static int s_UnionExp = 0;
    public static bool s_IsOutTime = false;
    #endregion

    #region 初始化

    public static List<string> GetResName()
    {
        return new List<string>()
        { "Union/UI_UnionBattleEnd" };
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_UnionBattleEnd>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake()
    {
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>() {
            transform.Find("jixumaoxian").GetComponent<UIAnchor>()
        }, gameObject);

        UIManager.GrayShadeBg(-1, gameObject);
        m_BtnBack = transform.Find("jixumaoxian/zhizuoyici").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
    }

    void Start()
    {
        NTM_Hero hero = HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader);
        UISprite icon = transform.Find("jiemian/qiangduo/touxiang1/touxiang_icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(icon, hero.id);
        icon = transform.Find("jiemian/qiangduo/touxiang1/youxiangkuang_icon").GetComponent<UISprite>();
        NGuiHelper.ChangeItemSmallFrameByRare(icon, hero.Rare);
        UILabel lb = transform.Find("jiemian/qiangduo/touxiang1/wanjiamingzi_wenzi").GetComponent<UILabel>();
        lb.text = PlayerData.NickName;

        // On timeout, the combo, damage, progress, rank and experience block is hidden, and only
        // the timeout elements stay visible.
        if (!s_IsOutTime)
        {
            UILabel help_hurt = transform.Find("jiemian/qiangduo/huodeshuxing/ljsz").GetComponent<UILabel>();
            help_hurt.text = BattleMain.ComboMax.ToString();
            List<HeroHpInfo> l = Battle_Manager.UI_HeroInfoBarMgr.GetHpInfoList();

            int reply = 0;
            for (int i = 0; i < l.Count; i++)
            {
                // Only HP entries with index 6 or above are summed into the damage figure. Entries
                // below 6 are ignored.
                if (l[i].index >= 6)
                {
                    reply += l[i].DeltaHp;
                }
            }

            UILabel damage_hurt = transform.Find("jiemian/qiangduo/huodeshuxing/shsz").GetComponent<UILabel>();
            damage_hurt.text = reply.ToString();

            float sc = 1f;
            // The HP scale is used only when the stored stage matches the current stage. Otherwise
            // the bar shows full, sc = 1.
            if (s_CurStageID == StageWrapper.StageID)
            {
                sc = UI_GuildBattle.GetGuildStageHpScale(StageWrapper.StageID);
            }
            UISprite progress = transform.Find("jiemian/qiangduo/huodeshuxing/progressbar").GetComponent<UISprite>();
            progress.pivot = UIWidget.Pivot.Left;
            UILabel prolbl = transform.Find("jiemian/qiangduo/huodeshuxing/progress_lbl").GetComponent<UILabel>();
            // For example, sc 0.35 shows "35%" and a bar width of 220*0.35 = 77.
            prolbl.text = sc * 100 + "%";
            NGuiHelper.SetSpriteWidth(progress, 220f * sc, 20);

            UILabel rankNum = transform.Find("jiemian/qiangduo/huodeshuxing/shpm").GetComponent<UILabel>();
            rankNum.text = s_NewRank.ToString();

            UILabel rankRise = transform.Find("jiemian/qiangduo/huodeshuxing/pmbh").GetComponent<UILabel>();
            // A lower rank number is better. Old rank 12 and new rank 5 show a rise of 7 with the
            // arrow. An unchanged or worse rank hides both.
            if (s_OldRank > s_NewRank)
            {
                rankRise.text = (s_OldRank - s_NewRank).ToString();
                rankRise.gameObject.SetActive(true);
                transform.Find("jiemian/qiangduo/huodeshuxing/jiantou1").gameObject.SetActive(true);
            }
            else
            {
                rankRise.gameObject.SetActive(false);
                transform.Find("jiemian/qiangduo/huodeshuxing/jiantou1").gameObject.SetActive(false);
            }

            transform.Find("jiemian/qiangduo/huodeshuxing/ghjywz").GetComponent<UILabel>().text = s_UnionExp.ToString();

            transform.Find("jiemian/qiangduo/chaoshishuoming").gameObject.SetActive(false);
            transform.Find("jiemian/chaoshi").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("jiemian/zhandoujiesuan").gameObject.SetActive(false);
            transform.Find("jiemian/qiangduo/huodeshuxing").gameObject.SetActive(false);
        }
    }

    #endregion

    #region 回调

    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)                                              //返回
        {
            Debug.Log("m_BtnBack");
            returnBack();
        }
    }

    void returnBack()
    {
        // Leaving this screen always returns to home, through both the button and Escape.
        Battle_Manager.OpenHome();
    }

    void Update()
    {
        UIManager.SetEscapeCallback<UI_UnionBattleEnd>(() => returnBack());
    }

    #endregion
}
