/*
 * A loading popup whose bar grows from m_SliderNowWide by m_speed units each frame, with a cursor
 * sprite following its right end. The popup destroys itself once the width passes the bar's
 * original width. LoadingOver raises the speed from 5 to 15 to finish sooner, and Init fills three
 * condition labels for the current floor.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_EchoChromeLoading : MonoBehaviour
{
    private Transform m_TramStarPos;

    // 进度条
    private UILabel m_LabConndition1;
    private UILabel m_LabConndition2;
    private UILabel m_LabConndition3;
    private UISprite m_SprSlider;
    private UISprite m_SprBarCur;

    public int m_BarWidthFull;
    public int m_SliderNowWide;
    public int m_speed = 5;

    public static List<string> GetResName()
    {
        List<string> resPath = new List<string>()
            {
                "EchoChrome/UI_EchoChromeLoading",
            };
        return resPath;
    }

    void Awake()
    {
        UIManager.GrayShadeBg(-1, this.gameObject, 0.7f);
        UICommon.ScreenAutoFit(this.gameObject);

        m_LabConndition1 = this.transform.Find("content/contenta").GetComponent<UILabel>();
        NGuiHelper.setLabelStyle(m_LabConndition1, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
        m_LabConndition2 = this.transform.Find("content/contentb").GetComponent<UILabel>();
        NGuiHelper.setLabelStyle(m_LabConndition2, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
        m_LabConndition3 = this.transform.Find("content/contentc").GetComponent<UILabel>();
        NGuiHelper.setLabelStyle(m_LabConndition3, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
        m_SprBarCur = this.transform.Find("content/guangbiao").GetComponent<UISprite>();
        m_SprSlider = this.transform.Find("content/bar_pp").GetComponent<UISprite>(); 
        // The prefab's bar width is read as the full width before the bar is shrunk to the
        // starting width.
        m_BarWidthFull = m_SprSlider.width;
        // A left pivot makes SetDimensions grow the bar rightward from a fixed left edge.
        m_SprSlider.pivot = UIWidget.Pivot.Left;
        m_SprSlider.SetDimensions(m_SliderNowWide, m_SprSlider.height);
    }

    void Start()
    {
        
    }

    public void Init()
    {
        UILabel[] Buffs = new UILabel[] { m_LabConndition1, m_LabConndition2, m_LabConndition3 };
        for (int i = 0; i < Buffs.Length; i++)
        {
            // The parameters are looked up by floor + 300000, and Init needs at least three
            // entries, one per label.
            Buffs[i].text = UI_EchoChromeMain.FindParamByID(UI_EchoChromeMain.s_NowFloor + 300000)[i];
        }
    }

    public void LoadingOver()
    {
        m_speed = 15;       
    }

    void Update()
    {
        // Example: with full width 300, speed 5 and a start of 0, widths 0 through 300 are applied
        // over 61 frames and the 62nd frame destroys the popup. At speed 15 this takes 21 frames.
        if (m_SliderNowWide <= m_BarWidthFull)
        {
            m_SprSlider.SetDimensions(m_SliderNowWide, m_SprSlider.height);
            m_SliderNowWide = m_SliderNowWide + m_speed;
        }
        else
        {
            UIManager.DestroyEchoChromeLoading();
        }
        // Runs even on the frame that destroys the popup. The cursor sits 6 units left of the
        // bar's next width.
        m_SprBarCur.transform.localPosition = m_SprSlider.transform.localPosition + new Vector3(m_SliderNowWide - 6, 0, 0);
    }
}
