/*
 * Confirmation dialog for creating a guild, filled by UI_CreateUnion through InitData. Pressing OK
 * checks the player's diamonds and sends the create request. On success it writes the new guild
 * into PlayerData, opens the guild main screen and closes both creation screens. Back and Cancel
 * close only this dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_CreateUnionConfirm : MonoBehaviour
{
    private GameObject m_BtnBack;
    private GameObject m_BtnCancle;
    private GameObject m_BtnCreate;
    private string m_GuildName;
    private string m_GuildIcon;
    private UnionJoinType m_JoinType;
    private int m_MinLev;

    public static List<string> GetResName()
    {
        return new List<string>()
        {
            "Union/UI_CreateUnionConfirm",
        };
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_CreateUnionConfirm>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(this.gameObject);
        // Puts a shade behind the dialog at factor 0.7.
        UIManager.GrayShade(-1, this.gameObject, 0.7f);
        m_BtnBack = transform.Find("back").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = this.BtnClick;

        m_BtnCancle = transform.Find("but/cancel_btn").gameObject;
        UIEventListener.Get(m_BtnCancle).onClick = this.BtnClick;

        m_BtnCreate = transform.Find("but/ok_btn").gameObject;
        UIEventListener.Get(m_BtnCreate).onClick = this.BtnClick;
    }

    /// <summary>
    /// Keeps the values the request needs. Limit is only the localized join-rule text shown in the
    /// dialog, and lv is shown as well as sent.
    /// </summary>
    public void InitData(string Name, string GuildIcon, UnionJoinType Type, string Limit, int lv)
    {
        m_GuildName = Name;
        m_GuildIcon = GuildIcon;
        m_JoinType = Type;
        m_MinLev = lv;

        UILabel nameLbl = transform.Find("content/gonghuiming_lbl").GetComponent<UILabel>();
        nameLbl.overflowMethod = UILabel.Overflow.ResizeFreely;
        nameLbl.text = Name;

        GameObject icon = transform.Find("content/gonggui_icon").gameObject;
        NGuiHelper.SetGuildIcon(icon, GuildIcon);

        UILabel typeLbl = transform.Find("content/ziyoujiaru_lbl").GetComponent<UILabel>();
        typeLbl.overflowMethod = UILabel.Overflow.ResizeFreely;
        typeLbl.text = Limit;

        UILabel lvLbl = transform.Find("content/dengji_lbl").GetComponent<UILabel>();
        lvLbl.overflowMethod = UILabel.Overflow.ResizeFreely;
        lvLbl.text = lv.ToString();
    }    

    void BtnClick(GameObject obj)
    {
        // Back and Cancel both just close the dialog.
        if (obj == m_BtnBack || obj == m_BtnCancle)
        {
            Debug.Log("m_BtnBack");           
            returnBack();
        }
        else if (obj == m_BtnCreate)
        {
            Debug.Log("m_BtnCreate");
            CreateUnion();
        }
    }

    void CreateUnion()
    {
        //钻石不足
        if (PlayerData.Diamond < UI_CreateUnion.CreateUnionCost)
        {
            UI_ConfirmDialog.CreateNoDiamondGoRechargeUI();
            return;
        }
        HttpCmd req = HttpCmd.CmdCreateGuild(m_GuildName, m_GuildIcon, (int)m_JoinType, m_MinLev);
        StartCoroutine(HttpBase.SendMsg(req, delegate (HttpResult ret, string strJson)
        {
            Debug.Log("CmdCreateGuild: " + strJson);
            // The reply is parsed before the transport result is checked, so rev.err can be logged
            // on failure.
            NTM_CreateGuild rev = GameJson.ToObject<NTM_CreateGuild>(strJson);
            if (ret == HttpResult.Success)
            {
                if (rev.rt == (int)HttpResult.Success)
                {
                    // On success the local guild state is rebuilt: the server's guild id and max
                    // exp, the chosen name and crest, and fixed starting values of level 1,
                    // position 1, exp 0 and activity 0.
                    PlayerData.UpdateItemChange(rev.ItemChange, strJson);
                    PlayerData.GuildInfo.GuildId = rev.guildid;
                    PlayerData.GuildInfo.GuildName = m_GuildName;
                    PlayerData.GuildInfo.GuildIcon = m_GuildIcon;
                    PlayerData.GuildInfo.ActiveValue = 0;
                    PlayerData.GuildInfo.GuildPos = 1;
                    PlayerData.GuildInfo.GuildLev = 1;
                    PlayerData.GuildInfo.GuildExp = 0;
                    PlayerData.GuildInfo.GuildMaxExp = rev.GuildMaxExp;
                    // Cleared first so only the members returned by the server remain.
                    PlayerData.GuildMember.Clear();
                    for (int i = 0; i < rev.GuildMember.Length; i++)
                    {
                        PlayerData.GuildMember.Add(rev.GuildMember[i]);
                    }
                    StartCoroutine(UICommon.LoadUIRes(UI_UnionMain.GetResName(), delegate ()
                    {
                        UI_UnionMain union = UIManager.GetUnionMain();
                        union.CreateGuildData();
                        // Both creation screens are destroyed only after the main guild screen has
                        // loaded and received its data.
                        UIManager.DestroyCreateUnionConfirm();
                        UIManager.DestroyCreateUnion();
                    }));
                }
                else if (rev.rt == (int)HttpResult.SameName)
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_CreateUnionConfirm", "NeedANewName"));
                }
                //已加入过公会
                else if ((int)rev.rt == (int)HttpResult.AlreadyJoinGuildErr)
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_CreateUnionConfirm", "JoinedOtherGuild"));
                    // The player already belongs to a guild, so the guild UI is opened and both
                    // creation screens are closed in its callback.
                    UI_MainUI.OpenGuildUI(delegate ()
                    {
                        UIManager.DestroyCreateUnion();
                        UIManager.DestroyCreateUnionConfirm();
                    });
                }
            }
            else
            {
                Debug.Log(rev.err);
            }
        }, 0, 6f, true));
    }

    void Start()
    {
        
    }

    /// <summary>
    /// Destroys only this dialog, leaving the creation form underneath.
    /// </summary>
    void returnBack()
    {
        UIManager.DestroyCreateUnionConfirm();
    }

    void Update()
    {
        // Re-registered every frame, so escape closes this dialog while it is active.
        UIManager.SetEscapeCallback<UI_CreateUnionConfirm>(delegate () {
            returnBack();
        });
    }
}
