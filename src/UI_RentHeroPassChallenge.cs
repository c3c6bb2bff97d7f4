/*
 * Shows a confirm dialog with a title bar, one or two description labels and a single button.
 * Callers either rely on defaults, which Start sets (success title, mercenary-name text), or call
 * OtherInit with their own title, texts and callback. OtherInit sets m_IsChangeTitle, so it must
 * run before Start for its content to replace the defaults. The button and Escape both go through
 * returnBack, which runs the callback and then destroys the dialog. SetPassChellange is a static
 * request that sets a player flag when it succeeds.
 */
using UnityEngine;

using System.Collections.Generic;


public class UI_RentHeroPassChallenge : MonoBehaviour
{
    private UIButton m_btnOk;
    private UI_Taitou m_uiTaiTou1;
    private UI_Taitou m_uiTaiTou2;
    private UILabel m_BtnDes;
    private UILabel m_Des;
    private UILabel m_Des2;
    private RentHeroPassCallBack m_Callback;
    /// <summary>
    /// Stays false unless OtherInit runs, which is what lets Start apply the default title and
    /// text.
    /// </summary>
    private bool m_IsChangeTitle = false;

    public static List<string> GetResName()
    {
        List<string> lsResName = new List<string>();
        lsResName.Add("RentHero/UI_RentHeroPassChallenge");
        lsResName.AddRange(UI_Taitou.GetResName());
        return lsResName;

    }

    void Awake()
    {
        UIManager.GrayShadeBg(-1, gameObject, 0.7f);
        m_btnOk = transform.Find("get/get_btn").GetComponent<UIButton>();
        m_BtnDes = transform.Find("get/ok_lbl").GetComponent<UILabel>();
        m_Des = transform.Find("zhiyemiaoshu1").GetComponent<UILabel>();
        m_Des.pivot = UIWidget.Pivot.Left;
        m_Des2 = transform.Find("zhiyemiaoshu2").GetComponent<UILabel>();
        m_Des2.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_Des2.pivot = UIWidget.Pivot.Left;

        
        UIEventListener.Get(m_btnOk.gameObject).onClick = GoNext;
    }

    /// <summary>
    /// A null BtnDes falls back to the localized Confirm text. A null Des2 leaves the second label
    /// untouched.
    /// </summary>
    public void OtherInit(string Title, string Des, RentHeroPassCallBack callback, string BtnDes = null, string Des2 = null)
    {
        m_IsChangeTitle = true;
        m_Callback = callback;
        m_uiTaiTou1 = UI_Taitou.InitDate(gameObject, Title, true);
        if (BtnDes != null)
        {
            m_BtnDes.text = BtnDes;
        }
        else
        {
            m_BtnDes.text = GameData.GetLocalText("UI_PvPDailyReward", "Confirm");
        }
        m_Des.text = Des;

        if (Des2 != null)
        {
            RichTextHelper.CreateRichText(m_Des2.transform.parent, Des2, m_Des2);
        }

        NGuiHelper.setLabelStyle(m_Des, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeHeight);
    }
    void Start()
    {
        if (!m_IsChangeTitle)
        {
            m_uiTaiTou1 = UI_Taitou.InitDate(gameObject, GameData.GetLocalText("UI_RentHeroPassChallenge", "challengeSuccess"), true); 
            transform.Find("zhiyemiaoshu1").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_RentHeroPassChallenge", "mercenaryName"), UI_RentHeroMain.s_lengendHeroName);
        }
    }

    /// <summary>
    /// Sets the RENT_HERO_GUIDE flag only when both the HTTP result and the server's rt field equal
    /// Success; any other outcome changes nothing.
    /// </summary>
    public static void SetPassChellange()
    {
        HttpCmd _httpCmd = HttpCmd.CmdSetlengend();

        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(_httpCmd, delegate(HttpResult res, string strJson)
        {
            if (res == HttpResult.Success)
            {
                Debug.Log("setLengend:" + strJson);

                PELVATIA_PassLengend resSvr = GameJson.ToObject<PELVATIA_PassLengend>(strJson);
                if (resSvr.rt == (int)HttpResult.Success)
                {
                    PlayerData.SetFlagValueEx(e_Flag_Extend.RENT_HERO_GUIDE, true);
                }
            }

        }, 0, 6f, true));
    }
   



    void GoNext(GameObject go)
    {
        returnBack();

    }

    /// <summary>
    /// The callback runs before the dialog is destroyed, so it can still reach this dialog.
    /// </summary>
    void returnBack()
    {
        if (m_Callback!=null)
        {
            m_Callback();
        }
        UIManager.DestroyRentHeroPassChallenge();        
    }
    void Update()
    {
        UIManager.SetEscapeCallback<UI_RentHeroPassChallenge>(() => { returnBack(); });
    }



}
