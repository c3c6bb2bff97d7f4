/*
 * Shows the arouse attributes of one equipment piece. Awake finds and styles four pairs of
 * property name and value labels and wires the arouse button. initData then fills the names from
 * EquipWrapper and computes each value as that slot's potential pool times its ratio, so it must
 * run after Awake has built the label lists. Clicking the button loads the arouse dialog and
 * passes it the same equipment index. OnDestroy unregisters this panel from UIManager and releases
 * the asset named by GetResName.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_EquipArouse : MonoBehaviour 
{
    GameObject m_BtnArouse;
    List<UILabel> m_uiLabelPros;
    List<UILabel> m_uiLabelValues;
    int m_EquipIndex;
    void Awake()
    {
        Transform tranBgBox = transform.Find("info/ui/big_di");
        // The collider is sized from the sprite's pixel width and height; the two-argument Vector3
        // leaves its depth at zero.
        BoxCollider box= tranBgBox.gameObject.AddComponent<BoxCollider>();
        UISprite bgSprite = tranBgBox.GetComponent<UISprite>();
        box.size = new Vector3(bgSprite.width, bgSprite.height);

        m_BtnArouse = transform.Find("info/btn/arouse_btn").gameObject;
        // All clicks go to BtnClick, which acts only when the sender is this same button object.
        UIEventListener.Get(m_BtnArouse).onClick = BtnClick;
        UILabel lblArouse = transform.Find("info/btn/arouse_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(lblArouse, UIManager.LabelFontSize.Font_20, Color.black, UIManager.FontName.FZHTJW);

        m_uiLabelPros = new List<UILabel>();
        m_uiLabelValues = new List<UILabel>();
        // The count of four is fixed; pro0 to pro3 and value0 to value3 share index i, so index i
        // in both lists describes the same attribute slot.
        for (int i = 0; i < 4; ++i)
        {
            m_uiLabelPros.Add(transform.Find("info/pro/pro" + i).GetComponent<UILabel>());
            // ResizeFreely lets the label grow in both directions to fit its text while staying
            // anchored on its left edge.
            SetUILabel2(m_uiLabelPros[i]);
            m_uiLabelValues.Add(transform.Find("info/pro/value" + i).GetComponent<UILabel>());
            SetUILabel2(m_uiLabelValues[i]);
        }

        UILabel lblTip0 = transform.Find("info/tip/tip0").GetComponent<UILabel>();
        SetUILabel2(lblTip0);
        UILabel lblTip1 = transform.Find("info/tip/tip1").GetComponent<UILabel>();
        SetUILabel2(lblTip1);

        UILabel lblProTag = transform.Find("info/pro_tag").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(lblProTag, UIManager.LabelFontSize.Font_20, Color.black, UIManager.FontName.FZHTJW);
        UILabel lblTipTag = transform.Find("info/tip_tag").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(lblTipTag, UIManager.LabelFontSize.Font_20, Color.black, UIManager.FontName.FZHTJW);
    }

    void SetUILabel(UILabel uiLabel)
    {
        // Unlike SetUILabel2, ResizeHeight keeps the label's width and grows only its height, so
        // long text wraps.
        uiLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
        uiLabel.pivot = UIWidget.Pivot.Left;
        uiLabel.alignment = NGUIText.Alignment.Left;
    }

    void SetUILabel2(UILabel uiLabel)
    {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Left;
        uiLabel.alignment = NGUIText.Alignment.Left;
    }

    // Use this for initialization
    void Start() 
    {
    }

    public void initData(int equipIndex)
    {
        m_EquipIndex = equipIndex;
        List<string> lstPro = EquipWrapper.GetEquipArouseProName(m_EquipIndex);
        // Only as many name labels as the wrapper returns are written; any remaining labels keep
        // their earlier text.
        for (int i = 0; i < lstPro.Count; ++i)
        {
            m_uiLabelPros[i].text = lstPro[i];
        }
        
        NTM_Equipment playerEquip = EquipWrapper.GetPlayerEquipByIndex(m_EquipIndex);
        int[] potentialPools = playerEquip.PotentialPool;
        // A missing pool is treated as four zeros, so every value label shows "0" rather than
        // reading from null.
        if (potentialPools == null)
        {
            potentialPools = new int[4] {0,0,0,0};
        }

        tbl_EquipInfo equipInfo = EquipWrapper.FindEquipInfo(playerEquip.id);
        float[] ratios = new float[4] { equipInfo.PotentialRatio1, equipInfo.PotentialRatio2, equipInfo.PotentialRatio3, equipInfo.PotentialRatio4 };

        for(int i = 0; i < m_uiLabelValues.Count; ++i)
        {
            // The cast truncates toward zero: a pool of 15 with ratio 1.5 gives 22.5, which
            // displays as "22".
            m_uiLabelValues[i].text = ((int)(potentialPools[i]*ratios[i])).ToString();
        }
    }
    
    // Update is called once per frame
    void Update() 
    {
    }

    void BtnClick(GameObject obj)
    {
        if(obj == m_BtnArouse)
        {
            // The dialog is initialised in the callback that runs after its resources load, and it
            // reads m_EquipIndex at that moment.
            StartCoroutine(UICommon.LoadUIRes(UI_ArouseDialog.GetResName(), delegate()
            {
                UIManager.GetArouseDialog().initData(m_EquipIndex);
            }));
        }
    }

    /// <summary>
    /// A new list is built on each call; OnDestroy uses it to release this panel's asset.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>(new string[] { "Equipment/UI_EquipArouse" });
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_EquipArouse>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
} 
