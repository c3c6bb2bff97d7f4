/*
 * Result screen of a guild battle, filled from static fields set before it opens: the new and old
 * rank, the stage fought, the guild experience won and whether the fight ran out of time. Start
 * shows the team leader's icon and frame and the player's name. It then shows either the fight's
 * figures or, on a timeout, only the timeout parts. Leaving by button or by escape returns home
 * through Battle_Manager.OpenHome.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using System.Linq;


public class UI_UnionBattleEnd : MonoBehaviour
{
    #region   组件变量
    GameObject m_BtnBack = null;
    /// <summary>
    /// Read in Start, where a smaller number counts as a better rank.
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

        if (!s_IsOutTime)
        {
            UILabel help_hurt = transform.Find("jiemian/qiangduo/huodeshuxing/ljsz").GetComponent<UILabel>();
            help_hurt.text = BattleMain.ComboMax.ToString();
            // The figure shown is the sum of DeltaHp over the hero info bar entries whose index is
            // 6 or more.
            List<HeroHpInfo> l = Battle_Manager.UI_HeroInfoBarMgr.GetHpInfoList();

            int reply = 0;
            for (int i = 0; i < l.Count; i++)
            {
                if (l[i].index >= 6)
                {
                    reply += l[i].DeltaHp;
                }
            }

            UILabel damage_hurt = transform.Find("jiemian/qiangduo/huodeshuxing/shsz").GetComponent<UILabel>();
            damage_hurt.text = reply.ToString();

            // The stage's HP scale is used only when the stored stage is the one just fought;
            // otherwise the bar stays full. A scale of 0.5 reads "50%" and draws the bar 110 of
            // its 220 width.
            float sc = 1f;
            if (s_CurStageID == StageWrapper.StageID)
            {
                sc = UI_GuildBattle.GetGuildStageHpScale(StageWrapper.StageID);
            }
            UISprite progress = transform.Find("jiemian/qiangduo/huodeshuxing/progressbar").GetComponent<UISprite>();
            progress.pivot = UIWidget.Pivot.Left;
            UILabel prolbl = transform.Find("jiemian/qiangduo/huodeshuxing/progress_lbl").GetComponent<UILabel>();
            prolbl.text = sc * 100 + "%";
            NGuiHelper.SetSpriteWidth(progress, 220f * sc, 20);

            UILabel rankNum = transform.Find("jiemian/qiangduo/huodeshuxing/shpm").GetComponent<UILabel>();
            rankNum.text = s_NewRank.ToString();

            UILabel rankRise = transform.Find("jiemian/qiangduo/huodeshuxing/pmbh").GetComponent<UILabel>();
            // The rise and its arrow appear only for a better rank: old 12 and new 5 show 7, while
            // an equal or worse rank hides both.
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

            // The timeout notes are hidden after a normal fight; on a timeout they keep the state
            // the prefab gives them.
            transform.Find("jiemian/qiangduo/chaoshishuoming").gameObject.SetActive(false);
            transform.Find("jiemian/chaoshi").gameObject.SetActive(false);
        }
        else
        {
            // On a timeout, the battle summary and the figures are hidden instead.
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
        Battle_Manager.OpenHome();
    }

    void Update()
    {
        // Set every frame so escape also leaves for home.
        UIManager.SetEscapeCallback<UI_UnionBattleEnd>(() => returnBack());
    }

    #endregion
}
