/*
 * Drives the guild war screen. Awake finds the buttons and panel groups, hides every
 * phase-specific group and routes all buttons to BtnClick. InitData then shows the groups that
 * match battle_phase in the server reply. InitData also builds two deadlines, m_ApplyLeftTime and
 * m_PrepareTime, from rest_sec, and Update counts them down each frame through SetApplyLeftTime
 * and SetPrepareTime until they reach zero. The static GuildWarSignup and GetMyLineup send HTTP
 * requests on the UIManager coroutine host and run their callback only when both the transport and
 * the reply's rt report success.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class UI_GuildWar : MonoBehaviour {

    #region GuildWar
    private GameObject m_BtnBack;
    private GameObject m_BtnDes;
    private GameObject m_BtnRank;
    private GameObject m_BtnSchedule;
    private GameObject m_BtnExchange;
    private GameObject m_BtnSupply;
    private GameObject m_BtnKit;
    private GameObject m_BtnApply;

    /// <summary>
    /// Activity threshold: InitData writes it into the signup group, and BtnClick compares it with
    /// the guild's ActiveValue before a phase 1 signup is sent.
    /// </summary>
    private int m_NeedActiveValue = 20;

    /// <summary>
    /// Last reply passed to InitData. BtnClick reads battle_phase from it and the signup callback
    /// overwrites its battle_result, so InitData must run before the apply button is clicked.
    /// </summary>
    private PELVATIA_OpenGuildBattleUI m_OpenGuildBattleUIInfo;

    /// <summary>
    /// Absolute end of the signup countdown on the PlayerData.SystemTime clock, in milliseconds.
    /// Zero means no countdown, and Update then skips it.
    /// </summary>
    private long m_ApplyLeftTime;
    /// <summary>
    /// Absolute end of the preparation countdown, with the same zero-means-off rule as
    /// m_ApplyLeftTime.
    /// </summary>
    private long m_PrepareTime;
    /// <summary>
    /// Asset list that is loaded before the screen is created and released again in OnDestroy.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>() { "Union/UI_GuildWar" };
    }

    /// <summary>
    /// Unregisters the screen from UIManager and frees its assets, so a later open loads them
    /// again.
    /// </summary>
    void OnDestroy()
    {
        UIManager.RemoveDict<UI_GuildWar>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake()
    {

        // The anchors of the five top-level groups are fitted to the screen before anything is
        // shown.
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>
        {
            transform.Find("fanhui").GetComponent<UIAnchor>(),
            transform.Find("wenzhang").GetComponent<UIAnchor>(),
            transform.Find("yxj").GetComponent<UIAnchor>(),
            transform.Find("bhbs").GetComponent<UIAnchor>(),
            transform.Find("zdzbz").GetComponent<UIAnchor>(),
        }, gameObject);

        UIManager.CreateUIBg(-1, gameObject);

        m_BtnBack = transform.Find("fanhui/liaolifanhui").gameObject;
        
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        m_BtnDes =  transform.Find("fanhui/guide/guide_btn").gameObject;
        
        UIEventListener.Get(m_BtnDes).onClick = BtnClick;

        m_BtnRank =  transform.Find("fanhui/guide/ph_btn").gameObject;
        
        UIEventListener.Get(m_BtnRank).onClick = BtnClick;

        m_BtnSchedule =  transform.Find("fanhui/guide/sc_btn").gameObject;
        
        UIEventListener.Get(m_BtnSchedule).onClick = BtnClick;

        m_BtnExchange =  transform.Find("fanhui/guide/dh_btn").gameObject;
        
        UIEventListener.Get(m_BtnExchange).onClick = BtnClick;

        m_BtnSupply =  transform.Find("yxj/yellow_btn").gameObject;
        
        UIEventListener.Get(m_BtnSupply).onClick = BtnClick;

        m_BtnKit =  transform.Find("yxj/yellow1_btn").gameObject;
        
        UIEventListener.Get(m_BtnKit).onClick = BtnClick;

        m_BtnApply =  transform.Find("bhbs/ref_btn").gameObject;
        
        UIEventListener.Get(m_BtnApply).onClick = BtnClick;


        // These groups start hidden, and InitData turns on only the ones its phase branch names; a
        // phase value with no branch leaves them all hidden.
        transform.Find("yxj").gameObject.SetActive(false);
        transform.Find("bhbs").gameObject.SetActive(false);
        transform.Find("swbm").gameObject.SetActive(false);
        transform.Find("zdzbz").gameObject.SetActive(false);
        transform.Find("findNewBottle").gameObject.SetActive(false);
    }


    public void InitData(PELVATIA_OpenGuildBattleUI result)
    {
        m_OpenGuildBattleUIInfo = result;
        if(m_OpenGuildBattleUIInfo.battle_phase == 1)        //report phase
        {
            // With battle_result 1 the signup groups are hidden and the countdown is cleared. This
            // is the same state the signup callback in BtnClick sets.
            if(m_OpenGuildBattleUIInfo.battle_result == 1)
            {
                transform.Find("swbm").gameObject.SetActive(false);
                transform.Find("bhbs").gameObject.SetActive(false);

                m_ApplyLeftTime = 0;
            }
            else
            {
                transform.Find("bhbs").gameObject.SetActive(true);
                transform.Find("swbm").gameObject.SetActive(true);

                SetApplyNeedActiveValue(m_NeedActiveValue);

                // rest_sec is in seconds and the deadline is in milliseconds. With rest_sec 90 and
                // SystemTime T the deadline is T + 90000, and Update passes T + 90000 - now to
                // SetApplyLeftTime until that reaches zero.
                m_ApplyLeftTime = PlayerData.SystemTime + m_OpenGuildBattleUIInfo.rest_sec * 1000;
            }
        }
        else if(m_OpenGuildBattleUIInfo.battle_phase == 2)
        {
            transform.Find("zdzbz").gameObject.SetActive(true);
            transform.Find("bhbs").gameObject.SetActive(true);

            // In phase 2 the bhbs group is reused for the team button, so its activity widgets are
            // hidden and its label text is replaced.
            transform.Find("bhbs/huoyuedu").gameObject.SetActive(false);
            transform.Find("bhbs/huoyuedu_lbl").gameObject.SetActive(false);
            transform.Find("bhbs/xbar10").gameObject.SetActive(false);

            UILabel lab1 =  transform.Find("bhbs/ref_lbl").GetComponent<UILabel>();
            lab1.text = GameData.GetLocalText("UI_GuildWar", "myTeam");

            // Same seconds-to-milliseconds deadline as the signup countdown; SetPrepareTime draws
            // it.
            m_PrepareTime = PlayerData.SystemTime + m_OpenGuildBattleUIInfo.rest_sec * 1000;

            transform.Find("findNewBottle").gameObject.SetActive(true);
            UILabel lab =  transform.Find("findNewBottle/t7_lbl").GetComponent<UILabel>();
            lab.text = PlayerData.GuildInfo.GuildName;

            UILabel labMatch =  transform.Find("findNewBottle/t8_lbl").GetComponent<UILabel>();
            
            // For battle_result 4 the opponent label is hidden and the status label gets the "bye"
            // text. Only the other results read guild_info for the opponent name.
            if(m_OpenGuildBattleUIInfo.battle_result == 4)
            {
                labMatch.gameObject.SetActive(false);

                UILabel lab2 =  transform.Find("zdzbz/zbz_lbl").GetComponent<UILabel>();
                lab2.text = GameData.GetLocalText("UI_GuildWar", "bye");
            }
            else
            {
                labMatch.text = m_OpenGuildBattleUIInfo.guild_info.GuildName;
            }
        }
        else if(m_OpenGuildBattleUIInfo.battle_phase == 3)
        {
            transform.Find("yxj").gameObject.SetActive(true);
            transform.Find("findNewBottle").gameObject.SetActive(true);
            UILabel lab =  transform.Find("findNewBottle/t7_lbl").GetComponent<UILabel>();
            lab.text = PlayerData.GuildInfo.GuildName;

            // Phase 3 shows the supply and kit counts from the reply and sets no deadline.
            SetSupplyCount(m_OpenGuildBattleUIInfo.battle_count);

            SetKitCount(m_OpenGuildBattleUIInfo.blood_bag_count);

        }
        else if(m_OpenGuildBattleUIInfo.battle_phase == 0)
        {
            transform.Find("swbm").gameObject.SetActive(true);
            transform.Find("swbm/blswbm_lbl").gameObject.SetActive(false);
            UILabel leftTimeLabel =  transform.Find("swbm/jssj_lbl").GetComponent<UILabel>();
            // Phases 0 and 5 use the signup group only for a message. The label is moved to the
            // group's origin and no deadline is set, so Update does nothing for them.
            leftTimeLabel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            // The long multiplier converts before formatting, so 3600 seconds becomes 3600000
            // milliseconds without int overflow.
            leftTimeLabel.text = string.Format(GameData.GetLocalText("UI_GuildWar", "firstGuildOpen"), GlobalTools.FormatTime3(m_OpenGuildBattleUIInfo.rest_sec * 1000L));
        }
        else if(m_OpenGuildBattleUIInfo.battle_phase == 5)
        {
            transform.Find("swbm").gameObject.SetActive(true);
            transform.Find("swbm/blswbm_lbl").gameObject.SetActive(false);
            UILabel leftTimeLabel =  transform.Find("swbm/jssj_lbl").GetComponent<UILabel>();
            leftTimeLabel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            leftTimeLabel.text = GameData.GetLocalText("UI_GuildWar", "noman");
        }
        
    }

    /// <summary>
    /// Writes the activity threshold into the signup group's label; only the phase 1 branch of
    /// InitData calls it.
    /// </summary>
    void SetApplyNeedActiveValue(int count)
    {
        UILabel lab = transform.Find("bhbs/huoyuedu_lbl").GetComponent<UILabel>();
        lab.text = count.ToString();
    }

    // Use this for initialization
    void Start () 
    {

        
    }

    /// <summary>
    /// Receives the remaining milliseconds from Update. At zero or below it clears m_PrepareTime,
    /// which stops Update from calling again, and hides the label.
    /// </summary>
    void SetPrepareTime(long time)
    {
        UILabel lab =  transform.Find("zdzbz/bjjs_lbl").GetComponent<UILabel>();
        if(time > 0)
        {
            lab.gameObject.SetActive(true);
            // FormatTime3 takes milliseconds.
            lab.text = string.Format(GameData.GetLocalText("UI_GuildWar", "prepareEnd"), GlobalTools.FormatTime3(time));
        }
        else
        {
            m_PrepareTime = 0;

            lab.gameObject.SetActive(false);
        }
        
    }

    /// <summary>
    /// Same countdown rule as SetPrepareTime, but for the signup deadline. Clearing m_ApplyLeftTime
    /// ends the per-frame calls.
    /// </summary>
    void SetApplyLeftTime(long time)
    {
        UILabel lab =  transform.Find("swbm/jssj_lbl").GetComponent<UILabel>();
        if(time > 0)
        {
            lab.gameObject.SetActive(true);
            lab.text = "报名结束:" + GlobalTools.FormatTime3(time);
        }
        else
        {
            m_ApplyLeftTime = 0;

            lab.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Writes the count followed by a slash into the supply label; nothing after the slash is set
    /// here.
    /// </summary>
    void SetSupplyCount(int count)
    {
        UILabel m_SupplyCountLab =  transform.Find("yxj/ghbj_sz").GetComponent<UILabel>();
            
        m_SupplyCountLab.text = count + "/";
    }

    /// <summary>
    /// Same format as SetSupplyCount, applied to the kit label.
    /// </summary>
    void SetKitCount(int count)
    {
        UILabel m_SupplyCountLab =  transform.Find("yxj/jjb_sz").GetComponent<UILabel>();
            
        m_SupplyCountLab.text = count + "/";
    }

    /// <summary>
    /// Single handler for all eight buttons, matched by reference against the objects found in
    /// Awake. Only the back and apply buttons do more than log.
    /// </summary>
    void BtnClick(GameObject obj)
    {
        if(obj == m_BtnBack)            //Back
        {
            Debug.Log("m_BtnBack");

            returnBack();
        }
        else if(obj == m_BtnDes)
        {
            Debug.Log("m_BtnDes");
        }
        else if(obj == m_BtnRank)
        {
            Debug.Log("m_BtnRank");
        }
        else if(obj == m_BtnSchedule)
        {
            Debug.Log("m_BtnSchedule");
        }
        else if(obj == m_BtnExchange)
        {
            Debug.Log("m_BtnExchange");
        }
        else if(obj == m_BtnSupply)
        {
            Debug.Log("m_BtnSupply");
        }
        else if(obj == m_BtnKit)
        {
            Debug.Log("m_BtnKit");
        }
        else if(obj == m_BtnApply)
        {
            Debug.Log("m_BtnApply");

            // The apply button's action depends on the stored phase. Phase 2 fetches the lineup
            // and then calls UIManager.GetMyTeams, phase 1 attempts signup, and any other phase
            // does nothing.
            if(m_OpenGuildBattleUIInfo.battle_phase == 2)
            {
                GetMyLineup(()=>
                {
                    UIManager.GetMyTeams();
                });
            }
            else if(m_OpenGuildBattleUIInfo.battle_phase == 1)
            {
                //活跃度
                if(m_NeedActiveValue > PlayerData.GuildInfo.ActiveValue)
                {
                    UI_Tips.MessageHint(null, "活跃度不足");
                    return;
                }
                //会长副会长
                if(PlayerData.GuildInfo.GuildPos == 2)
                {
                    UI_Tips.MessageHint(null, " 权限不足");
                    return;
                }

                // The request is sent only after both local checks pass; GuildWarSignup then
                // handles the server's own rt codes.
                GuildWarSignup(()=>
                {
                    //reset status
                    m_OpenGuildBattleUIInfo.battle_result = 1;

                    // On success the screen enters the same state as InitData's phase 1 branch
                    // with battle_result 1, without a new reply from the server.
                    transform.Find("swbm").gameObject.SetActive(false);
                    transform.Find("bhbs").gameObject.SetActive(false);

                    m_ApplyLeftTime = 0;
                });
            }
        }
    }

    void returnBack()
    {
        UIManager.ReturnLastUI(this);
    }

    // Update is called once per frame
    void Update () 
    {
        // The escape callback is registered again every frame, so escape returns from this screen
        // while it updates.
        UIManager.SetEscapeCallback<UI_GuildWar>( () => {
            returnBack();
        } );

        // Each frame compares the deadlines with the current SystemTime. The setters reset a
        // deadline to zero once it has passed, which ends that countdown.
        if(m_ApplyLeftTime > 0)
        {
            SetApplyLeftTime(m_ApplyLeftTime - PlayerData.SystemTime);
        }

        if(m_PrepareTime > 0)
        {
            SetPrepareTime(m_PrepareTime - PlayerData.SystemTime);
        }
    }

    /// <summary>
    /// Static so it can be called without this screen. CallBack runs only on HttpResult.Success with rt
    /// 0; other rt values show a hint, and codes without a branch do nothing.
    /// </summary>
    public static void GuildWarSignup(Action CallBack = null)
    {
        HttpCmd httpCmd = HttpCmd.CmdSignup();
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(httpCmd, (HttpResult ret, string strJson) =>
        {
            UnityEngine.Debug.Log("GuildWarSignup: " + strJson);          
            // The reply is parsed before the transport result is checked, so the failure branch
            // can log result.err.
            PELVATIA_OpenGuildBattleUI result = GameJson.ToObject<PELVATIA_OpenGuildBattleUI>(strJson);
            if (ret == HttpResult.Success)
            {
                if(result.rt == (int)HttpResult.Success)
                {
                    if (CallBack != null)
                    {
                        CallBack();
                    }
                }
                else if(result.rt == 1)
                {
                    UI_Tips.MessageHint(null, " 活跃度不足");
                }
                else if(result.rt == 2)
                {
                    UI_Tips.MessageHint(null, " 权限不足");
                }
                else if(result.rt == 3)
                {
                    UI_Tips.MessageHint(null, " 本次已报名，无需重复报名");
                }
                else if(result.rt == 8)
                {
                    UI_Tips.MessageHint(null, " 权限不足");
                }
            }
            else
            {
                UnityEngine.Debug.Log(result.err);
            }
        }));
    }

    /// <summary>
    /// Requests the lineup with argument 0. The callback runs only when both levels succeed; a
    /// nonzero rt is ignored without a hint.
    /// </summary>
    public static void GetMyLineup(Action CallBack = null)
    {
        HttpCmd httpCmd = HttpCmd.CmdGetMyLineup(0);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(httpCmd, (HttpResult ret, string strJson) =>
        {
            UnityEngine.Debug.Log("GetMyLineup: " + strJson);          
            PELVATIA_OpenGuildBattleUI result = GameJson.ToObject<PELVATIA_OpenGuildBattleUI>(strJson);
            if (ret == HttpResult.Success)
            {
                if(result.rt == (int)HttpResult.Success)
                {
                    if (CallBack != null)
                    {
                        CallBack();
                    }
                }
            }
            else
            {
                UnityEngine.Debug.Log(result.err);
            }
        }));
    }
    #endregion
}
