/*
 * Displays a tower-climb result card with the stage count, combat power and the player's icon,
 * frame, name and server, and lets the player capture it as an image. Awake finds the labels and
 * buttons, and Init, which must follow Awake, fills them and keeps a callback. Start moves the
 * player-info block onto layer 13 under its own panel so that UI_ShareUtil.Take can render it. The
 * kept callback fires once, when the screen is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//爬塔战报
public class UI_ShareTower : MonoBehaviour
{
    /// <summary>
    /// 按钮组
    /// </summary>
    private GameObject m_ObjBtnGroup;
    /// <summary>
    /// 截图按钮
    /// </summary>
    private GameObject m_BtnShare;
    /// <summary>
    /// 返回按钮
    /// </summary>
    private GameObject m_BtnBack;

    private GameObject m_ExtraRoot;
    /// <summary>
    /// 关卡数量
    /// </summary>
    private UILabel m_LabelStageNum;
    /// <summary>
    /// 战斗力
    /// </summary>
    private UILabel m_LabelCombatPower;

    /// <summary>
    /// Called from OnDestroy at most once and then set to null.
    /// </summary>
    private Action m_Callback;

    /// <summary>
    /// Reads m_ExtraRoot and the labels set up in Awake, so Awake must have run before this is
    /// called.
    /// </summary>
    public void Init(int stageNum, int combatPower, Action callback)
    {
        m_Callback = callback;

        m_LabelStageNum.text = stageNum.ToString();
        m_LabelCombatPower.text = combatPower.ToString();

        UISprite spr = m_ExtraRoot.transform.Find("wanjaitouxiang/hero_icon").GetComponent<UISprite>();
        UI_ShareUtil.ChangeShareIcon(spr);
        UISprite sprt = m_ExtraRoot.transform.Find("wanjaitouxiang/hero_frame").GetComponent<UISprite>();
        UI_ShareUtil.ChangeShareFrame(sprt);
        m_ExtraRoot.transform.Find("mizi").GetComponent<UILabel>().text = UI_ShareUtil.PlayerName;
        m_ExtraRoot.transform.Find("fuwuqi").GetComponent<UILabel>().text = UI_ShareUtil.ServerName;
    }

    public static List<string> GetResName()
    {
        return new List<string>() {  
            "Prefabs/UI/Share/UI_ShareTower",
        };
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_ShareTower>();
        UICommon.ReleaseAssetFromDict(GetResName());
        if (m_Callback != null)
        {
            m_Callback();
            m_Callback = null;
        }
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);
        UIManager.GrayShadeBg(-1, gameObject, 0.7f);

        m_ObjBtnGroup = transform.Find("btn").gameObject;
        
        m_BtnShare = transform.Find("btn/but_hua").gameObject;
        UIEventListener.Get(m_BtnShare).onClick = BtnClick;
        m_BtnBack = transform.Find("back").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        m_ExtraRoot = transform.Find("wanjialogo").gameObject;
        m_LabelStageNum = transform.Find("shuzi_lbl").GetComponent<UILabel>();
        m_LabelStageNum.fontStyle = FontStyle.Italic;

        m_LabelCombatPower = transform.Find("zhanli_lbl").GetComponent<UILabel>();
        m_LabelCombatPower.fontStyle = FontStyle.Italic;
    }

    // Use this for initialization
    void Start()
    {
        UICommon.SetLayerWithChild(m_ExtraRoot, 13);
        // The new panel sits one depth above the UIPanel on this object, which is required here.
        m_ExtraRoot.AddComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;
        m_ExtraRoot.SetActive(false);
        // The off-and-on toggle re-runs OnDisable and OnEnable on the block and its children after
        // the layer and panel change.
        m_ExtraRoot.SetActive(true);
    }

    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnShare)
        {
            // The buttons stay hidden while Take runs, and its callback brings them back even when
            // saving fails. The region read is 960×540 pixels from (88, 50).
            m_ObjBtnGroup.SetActive(false);
            StartCoroutine(UI_ShareUtil.Take(new Rect(88, 50, 960, 540), () => { m_ObjBtnGroup.SetActive(true); }));
        }
        else if (obj == m_BtnBack)
        {
            returnBack();
        }
    }

    private void returnBack()
    {
        UIManager.DestroyShareTower();
    }

    void Update()
    {
        // Registered again each frame so that escape closes this screen while it exists.
        UIManager.SetEscapeCallback<UI_ShareTower>(() => { returnBack(); });
    }
}
