/*
 * Screen listing the players who applied to join the guild, each row with an accept and a refuse
 * button. InitData builds one row per applicant from a hidden template, and SetApplyNum shows how
 * many there are. A click is matched back to its row index and sent to the server by Procapply. On
 * a handled reply, Procapply removes the applicant from m_PlayerList and rebuilds every row
 * through InitData. On close, the guild main screen refreshes its member list if it is open.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using System.Linq;


public class UI_UnionApply : MonoBehaviour
{
    #region   组件变量

    GameObject m_BtnBack = null;
    /// <summary>
    /// Rows built by InitData are index-aligned with m_PlayerList, so row i always belongs to
    /// m_PlayerList[i]; BtnClick and Procapply rely on this.
    /// </summary>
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
        // The guild main screen may already be closed, so its member list is refreshed only while
        // it still exists.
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

    /// <summary>
    /// The count also goes into PlayerData.GuildInfo.GuildApplyNum, and the "tips" hint for an
    /// empty list shows only when it is zero.
    /// </summary>
    void SetApplyNum(int num)
    {
        UILabel lb = transform.Find("renshu_lbl").GetComponent<UILabel>();
        lb.overflowMethod = UILabel.Overflow.ResizeFreely;
        lb.text = string.Format(GameData.GetLocalText("UI_UnionApply", "ApplyNums"), num);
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
        // Rows from an earlier call are destroyed first, because Procapply calls InitData again
        // with the shortened list after each handled reply.
        for (int i = 0; i < m_uiItems.Count; i++)
        {
            GameObject.Destroy(m_uiItems[i]);
        }
        m_uiItems.Clear();

        m_PlayerList = PlayerList;
        SetApplyNum(m_PlayerList.Count);

        m_uiItem = transform.Find("items/ScrollView/item").gameObject;
        m_uiItem.SetActive(false);

        // Row spacing is the offset from the template to the "pos" marker: with the template at y
        // 100 and the marker at y 20 the step is -80, so row 2 sits at y -60.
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
        // Last login is shown as the time passed from PlayerData.SystemTime back to the
        // applicant's LoginTime, as GlobalTools.GetPassTime formats it.
        timeLbl.text = GlobalTools.GetPassTime(PlayerData.SystemTime - player.LoginTime).ToString();

        // Both buttons share BtnClick, which finds the row by comparing the clicked object with
        // every row's buttons.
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
            // Each row's two buttons are compared in turn. The matching index picks the applicant:
            // ok sends type 1 (accept) and cancel sends type 2 (refuse).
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
        // Registered every frame so the escape key closes the screen just as the close button
        // does.
        UIManager.SetEscapeCallback<UI_UnionApply>(() => returnBack());
    }

    #endregion

    #region 协议

    /// <summary>
    /// ret is the transport result and rsp.rt the server's code; any rt other than the ones handled
    /// below changes nothing.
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
                if (rsp.rt == (int)HttpResult.Success)
                {
                    for(int i = 0; i < m_PlayerList.Count; i ++)
                    {
                        if(m_PlayerList[i].id == player_id)
                        {
                            // The applicant gets GuildPos 2 whichever choice was made, is handed
                            // to the guild main screen only when accepted, and is then removed
                            // before the rows are rebuilt. The break is needed because the list
                            // has just shifted.
                            m_PlayerList[i].GuildPos = 2;
                            if(proc_type == 1)
                            {
                                UIManager.GetUnionMain().AddMember(m_PlayerList[i]);
                            }
                            m_PlayerList.Remove(m_PlayerList[i]);
                            break;
                        }
                    }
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
                    // Code 7 means the applicant has joined another guild. The applicant is
                    // dropped from the list and the rows are rebuilt, but the guild main screen is
                    // not told.
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_CreateUnionConfirm", "JoinedOtherGuild"));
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
                // A failed request only logs the reply's err field, and the list stays as it was.
                Debug.Log(rsp.err);
            }
        }));
    }

    #endregion
}
