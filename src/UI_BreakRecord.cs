/*
 * Shows a record-break banner. Awake builds and caches the PVE branch: it hides the PVP branch,
 * adds a localized title bar and a gray shade. Init then fills the cached labels, so it must run
 * after Awake. OnDestroy releases the same asset list that GetResName reports.
 */
using System.Collections.Generic;
using UnityEngine;


public class UI_BreakRecord : MonoBehaviour
{
    private UILabel m_LblComboNum;
    private UILabel m_LblGameLvId;
    private UILabel m_LblGameLvName;
    private UILabel m_LblPlayerName;
    private UI_Taitou m_TitleObj;

    public UI_BreakRecord()
    {
    }

    /// <summary>
    /// Lists the banner prefab plus the title bar's assets, so that releasing this list in
    /// OnDestroy also frees the title bar.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> resList = new List<string>();
        resList.Add("Battle/UI_BreakRecord");
        resList.AddRange(UI_Taitou.GetResName());
        return resList;
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);

        this.transform.Find("tupojilu/pvp").gameObject.SetActive(false);
        this.m_LblComboNum = this.transform.Find("tupojilu/pve/lianji_wenzi").GetComponent<UILabel>();
        this.m_LblGameLvName = this.transform.Find("tupojilu/pve/yinyingsenlin_wenzi").GetComponent<UILabel>();
        this.m_LblPlayerName = this.transform.Find("tupojilu/pve/wanjiaming_wenzi").GetComponent<UILabel>();
        // Keeps the title bar so Start can fix its depth after everything is built.
        this.m_TitleObj = UI_Taitou.InitDate(gameObject, GameData.GetLocalText("UI_BreakRecord", "BreakRecord"), true);

        // Strips every BoxCollider in this hierarchy before the shade is added.
        UICommon.RemoveComponentWithChild<BoxCollider>(gameObject);
        UIManager.GrayShade(-1, this.gameObject, 0.7f);
    }

    // Use this for initialization
    void Start()
    {
        NGuiHelper.NGuiRebindFont(this.transform, "Fonts/FZYHJT");
        UIManager.SetDepth(this.m_TitleObj.gameObject);
    }

    void Update()
    {
    }

    void OnDestroy()
    {
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    /// <summary>
    /// The labels are cached in Awake, which Unity runs on instantiation, so calling this right
    /// after instantiating is fine. Passing null to a string overwrites that label's text.
    /// </summary>
    public void Init(string gameLvId, string gameName, string comboNum, string playerName)
    {
        this.m_LblComboNum.text = comboNum;
        this.m_LblGameLvName.text = gameName;
        this.m_LblPlayerName.text = playerName;
    }
}
