/*
 * Shows a panel with four numbers (top rank, current rank, rank gain, diamonds) and one confirm
 * button that closes it. Awake binds the labels and button and hides the "map" group. A caller
 * then fills the numbers with InitData, or calls MainQuestOver to show three localized lines in
 * place of the number group. Both confirm and the escape callback close the panel through
 * UIManager.DestroyArenaRankUp.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_ArenaRankUp : MonoBehaviour {

    private UILabel m_TopRank;  // 排名
    private UILabel m_CurRank;  // 当前排名
    private UILabel m_DeltaRank;  // 排名提升了       

    private UILabel m_Diamon; //获得钻石价值

    private GameObject m_BtnBack; // 确认

    private UI_Taitou m_Title;

    /// <summary>
    /// Asset paths for this panel; OnDestroy passes the same list to UICommon.ReleaseAssetFromDict,
    /// so loading and release stay in step.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>() {
            "Arena/UI_ArenaRankUp",
        };
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_ArenaRankUp>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);
        UIManager.GrayShade(-1, gameObject, 0.7f);
        GameObject bg = UIManager.CreateUIBg(-1, gameObject, 0.1f);
        bg.transform.Find("uiBg").GetComponent<UITexture>().depth = 0;

        m_TopRank = transform.Find("tupojilu/zuigaojilu_shuzi").GetComponent<UILabel>();
        m_CurRank = transform.Find("tupojilu/zuigaolianjii_shuzi").GetComponent<UILabel>();    
        m_DeltaRank = transform.Find("tupojilu/expNum").GetComponent<UILabel>();
        // A left pivot keeps the gain number anchored at its left edge as its digit count changes.
        m_DeltaRank.pivot = UIWidget.Pivot.Left;

        m_Diamon = transform.Find("tupojilu/biaoti/jiangli_shuzi").GetComponent<UILabel>();

        // 按钮
        UILabel text_confirm = transform.Find("jixumaoxian/jixumaoxian_wenzi").GetComponent<UILabel>();
        text_confirm.text = GameData.GetLocalText("UI_PvPDailyReward", "Confirm");
        NGuiHelper.SetLabelFont(text_confirm, 1, Color.black, "FZHTJW");
        m_BtnBack = transform.Find("jixumaoxian/zhizuoyici").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        // The quest-over text group stays hidden until MainQuestOver turns it on.
        transform.Find("map").gameObject.SetActive(false);
    }
    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            Debug.Log("m_BtnBack");
            returnBack();
        }
    }
    /// <summary>
    /// Writes each number as a plain integer with no formatting; the title bar built here is the
    /// one Start raises in depth.
    /// </summary>
    public void InitData(int TopRank, int CurRank, int DeltaRank, int Diamon)
    {
        m_Title = UI_Taitou.InitDate(gameObject, GameData.GetLocalText("UI_ArenaRankUp", "Reward"), true);
        UICommon.SetUILayerCurtain(gameObject);
        m_TopRank.text = TopRank.ToString();
        m_CurRank.text = CurRank.ToString();
        m_DeltaRank.text = DeltaRank.ToString();
        m_Diamon.text = Diamon.ToString();
    }

    /// <summary>
    /// Hides the rank group but does not clear its labels, so it works whether or not InitData was
    /// called.
    /// </summary>
    public void MainQuestOver()
    {
        transform.Find("map").gameObject.SetActive(true);
        transform.Find("tupojilu").gameObject.SetActive(false);

        UILabel text_confirm = transform.Find("jixumaoxian/jixumaoxian_wenzi").GetComponent<UILabel>();
        text_confirm.text = GameData.GetLocalText("UI_PvPDailyReward", "Confirm");

        UILabel text_n1 = transform.Find("map/zhuxian").GetComponent<UILabel>();
        text_n1.text = GameData.GetLocalText("UI_ArenaRankUp", "MainQuestOver1");

        UILabel text_n2 = transform.Find("map/qita").GetComponent<UILabel>();
        text_n2.text = GameData.GetLocalText("UI_ArenaRankUp", "MainQuestOver2");

        UILabel text_n3 = transform.Find("map/houxu").GetComponent<UILabel>();
        text_n3.text = GameData.GetLocalText("UI_ArenaRankUp", "MainQuestOver3");

    }

    void Start()
    {
        // Only InitData sets m_Title, so depth is adjusted only when InitData ran before Start.
        if (m_Title != null)
        {
            UIManager.SetDepth(m_Title.gameObject);
        }
    }

    void returnBack()
    {
        UIManager.DestroyArenaRankUp();
    }

    void Update ()
	{
	    // Registered again every frame, so escape closes the panel the same way confirm does.
	    UIManager.SetEscapeCallback<UI_ArenaRankUp>(()=>{
            returnBack();
        });
	}

}
