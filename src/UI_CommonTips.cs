/*
 * Positions and sizes a shared tooltip, obtained through UIManager.GetCommonTips, next to a parent
 * sprite. Awake collects eight hidden background sprites and sets up the title and description
 * labels; each sprite's list index is a TipsBgType value. Each static Show method finds or creates
 * the "UI Curtain" object, reparents the tooltip under it and shows one background. It then moves
 * the labels into that background, sizes it from the rendered text and calls SetPos to anchor it
 * to the parent. While the title equals the localized stamina title, Update rewrites the
 * description every frame; OffTips destroys the tooltip through UIManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_CommonTips : MonoBehaviour
{
    /// <summary>
    /// Indexed by (int)TipsBgType. Indices 0 to 3 are the "1" sprites and 4 to 7 the "2" sprites,
    /// and the Show methods pick their padding by that split.
    /// </summary>
    private List<UISprite> m_uiSprBgs = null;
    private UILabel m_uiLabelTitle = null;
    private UILabel m_uiLabelDes = null;
    private void Awake()
    {
        UICommon.ScreenAutoFit(gameObject);
        m_uiSprBgs = new List<UISprite>();
        m_uiSprBgs.Add(transform.Find("tip/lb1").GetComponent<UISprite>());
        m_uiSprBgs.Add(transform.Find("tip/rb1").GetComponent<UISprite>());
        m_uiSprBgs.Add(transform.Find("tip/lt1").GetComponent<UISprite>());
        m_uiSprBgs.Add(transform.Find("tip/rt1").GetComponent<UISprite>());
        m_uiSprBgs.Add(transform.Find("tip/lb2").GetComponent<UISprite>());
        m_uiSprBgs.Add(transform.Find("tip/rb2").GetComponent<UISprite>());
        m_uiSprBgs.Add(transform.Find("tip/lt2").GetComponent<UISprite>());
        m_uiSprBgs.Add(transform.Find("tip/rt2").GetComponent<UISprite>());

        for (int i = 0; i < m_uiSprBgs.Count; i++)
        {
            m_uiSprBgs[i].gameObject.SetActive(false);
        }
        m_uiLabelTitle = transform.Find("tip/title").GetComponent<UILabel>();
        m_uiLabelTitle.pivot = UIWidget.Pivot.TopLeft;
        m_uiLabelTitle.alignment = NGUIText.Alignment.Left;
        m_uiLabelTitle.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_uiLabelDes = transform.Find("tip/des").GetComponent<UILabel>();
        m_uiLabelDes.pivot = UIWidget.Pivot.TopLeft;
        m_uiLabelDes.alignment = NGUIText.Alignment.Left;
        // The description keeps its width and grows in height, while the title resizes freely, so
        // the Show methods read each label's drawn size after setting its text.
        m_uiLabelDes.overflowMethod = UILabel.Overflow.ResizeHeight;
    }

    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {
        // Rewritten every frame while this tooltip shows the stamina title, so the countdowns keep
        // ticking down.
        if (m_uiLabelTitle.text.Equals(GameData.GetLocalText("UI_CommonTips", "hp")))
        {
            int count = PlayerData.GetVipCountByKey(1);
            int maxCount = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.BuyPvePowerTime);
            if (PlayerData.PvEPower >= PlayerData.MaxPvEPower)
            {
                m_uiLabelDes.text = string.Format(GameData.GetLocalText("UI_CommonTips", "haveBuyHpMax"), count, maxCount);
            }
            else
            {
                // Each point of power takes 6 minutes (360000 ms). For example, with
                // LastPowerUpdate 0, GrowPVEPower 2, SystemTime 800000 and 3 points missing, time
                // is 720000. The next point is then 280000 ms away ("00:04:40") and full power is
                // 1000000 ms away ("00:16:40").
                long time = PlayerData.LastPowerUpdate + PlayerData.GrowPVEPower * 6 * 60 * 1000;
                long nextStamina = time + 1000 * 60 * 6 - PlayerData.SystemTime;
                long fulllStamina = time + (PlayerData.MaxPvEPower - PlayerData.PvEPower) * 6 * 60 * 1000 - PlayerData.SystemTime;
                m_uiLabelDes.text = string.Format(GameData.GetLocalText("UI_CommonTips", "haveBuyHp"), count, maxCount, FormatTime(nextStamina), FormatTime(fulllStamina));
            }
        }
    }

    /// <summary>
    /// Turns milliseconds into HH:MM:SS using integer division, so partial seconds are dropped.
    /// Parts below 10 get a leading zero; hours of 100 or more print with three digits.
    /// </summary>
    private string FormatTime(long longTime)
    {
        long hour = longTime / 1000 / 3600;
        long minute = (longTime - hour * 3600 * 1000) / 1000 / 60;
        long second = (longTime - hour * 3600 * 1000 - minute * 60 * 1000) / 1000;

        string strHour = hour.ToString();
        string strMinite = minute.ToString();
        string strSecond = second.ToString();
        if (hour < 10)
        {
            strHour = "0" + hour;
        }
        if (minute < 10)
        {
            strMinite = "0" + minute;
        }
        if (second < 10)
        {
            strSecond = "0" + second;
        }

        return strHour + ":" + strMinite + ":" + strSecond;
    }

    /// <summary>
    /// 显示带标题不带关闭按钮的Tips
    /// </summary>
    public static void ShowTipsWithTitle(GameObject parent, string title, string des, TipsBgType type, Vector3 sprPos, bool isBigTitle = false)
    {
        GameObject uiCurtain;
        // The curtain is looked up by name, so any object called "UI Curtain" is reused instead of
        // creating a new one.
        if (GameObject.Find("UI Curtain") == null)
        {
            uiCurtain = Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain")) as GameObject;
            uiCurtain.name = "UI Curtain";
        }
        else
        {
            uiCurtain = GameObject.Find("UI Curtain");
        }
        UI_CommonTips commonTips = UIManager.GetCommonTips();
        commonTips.transform.parent = uiCurtain.transform;
        UISprite uiSpr = commonTips.m_uiSprBgs[(int)type];
        UILabel uiLabelTitle = commonTips.m_uiLabelTitle;
        UILabel uiLabelDes = commonTips.m_uiLabelDes;
        uiLabelTitle.trueTypeFont = ResourceMgr.GetRes<Font>("Fonts/FZHTJW");
        uiSpr.gameObject.SetActive(true);
        uiSpr.pivot = UIWidget.Pivot.TopLeft;
        uiLabelTitle.transform.parent = uiSpr.transform;
        uiLabelDes.transform.parent = uiSpr.transform;
        uiLabelTitle.text = title;
        uiLabelDes.text = des;
        if (isBigTitle)
        {
            // Adds 4 to the font size each time it is called with a big title.
            uiLabelTitle.fontSize += 4;
            uiLabelDes.transform.localPosition += new Vector3(0, -10, 0);
        }
        int height = 0;
        // The "2" backgrounds get 43 units of padding on top of the description height, and the
        // "1" backgrounds get 63. The sprite keeps its current width.
        if ((int)type > 3)
        {
            height = 63 - 20;
        }
        else
        {
            height = 63;
        }
        uiSpr.GetComponent<UISprite>().SetDimensions(uiSpr.width, (int)(uiLabelDes.drawingDimensions.w - uiLabelDes.drawingDimensions.y) + height);
        SetPos(parent, type, sprPos);
    }

    /// <summary>
    /// 显示简单Tips
    /// </summary>
    public static void ShowSimpleTips(GameObject parent, string des, TipsBgType type, Vector3 sprPos)
    {
        GameObject uiCurtain;
        if (GameObject.Find("UI Curtain") == null)
        {
            uiCurtain = Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain")) as GameObject;
            uiCurtain.name = "UI Curtain";
        }
        else
        {
            uiCurtain = GameObject.Find("UI Curtain");
        }
        UI_CommonTips commonTips = UIManager.GetCommonTips();
        commonTips.transform.parent = uiCurtain.transform;
        UISprite uiSpr = commonTips.m_uiSprBgs[(int)type];
        // A simple tip reuses the title label for its text and hides the description label.
        UILabel uiLabelDes = commonTips.m_uiLabelTitle;
        commonTips.m_uiLabelDes.gameObject.SetActive(false);
        uiLabelDes.transform.localPosition = new Vector3(-98, 8, 0);
        uiSpr.gameObject.SetActive(true);
        uiSpr.pivot = UIWidget.Pivot.TopLeft;
        uiLabelDes.transform.parent = uiSpr.transform;
        uiLabelDes.text = des;
        int width = 0;
        // Width is the text width plus 40 for the "2" backgrounds or 20 for the "1" backgrounds;
        // the height stays as it is.
        if ((int)type > 3)
        {
            width = 60 - 20;
        }
        else
        {
            width = 60 - 40;
        }
        uiSpr.GetComponent<UISprite>().SetDimensions((int)(uiLabelDes.drawingDimensions.z - uiLabelDes.drawingDimensions.x) + width, uiSpr.height);
        SetPos(parent, type, sprPos);
    }


    public static void ShowVerticalTips(GameObject parent, string des, TipsBgType type, Vector3 sprPos,int lblWidth =0)
    {
        GameObject uiCurtain;
        if (GameObject.Find("UI Curtain") == null)
        {
            uiCurtain = Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain")) as GameObject;
            uiCurtain.name = "UI Curtain";
        }
        else
        {
            uiCurtain = GameObject.Find("UI Curtain");
        }

        UI_CommonTips commonTips = UIManager.GetCommonTips();
        commonTips.transform.parent = uiCurtain.transform;
        UISprite uiSpr = commonTips.m_uiSprBgs[(int)type];
        UILabel uiLabelDes = commonTips.m_uiLabelDes;

        // A positive lblWidth fixes the description width before the text is set, so long text
        // wraps into more lines rather than widening the tip.
        if (lblWidth>0)
        {
            uiLabelDes.SetDimensions(lblWidth,uiLabelDes.height);
        }       

        commonTips.m_uiLabelTitle.gameObject.SetActive(false);
        uiLabelDes.transform.localPosition = new Vector3(-99, 17, 0);
        uiSpr.gameObject.SetActive(true);
        uiSpr.pivot = UIWidget.Pivot.TopLeft;
        uiLabelDes.transform.parent = uiSpr.transform;
        uiLabelDes.text = des;
        int width = 0;
        int height = 0;
        // The "2" backgrounds add 40 to the width and 18 to the height; the "1" backgrounds add 20
        // and 38.
        if ((int)type > 3)
        {
            width = 60 - 20;
            height = 20 - 2;
        }
        else
        {
            width = 60 - 40;
            height = 40 - 2;
        }
        int tempHeight = (int)(uiLabelDes.drawingDimensions.w - uiLabelDes.drawingDimensions.y) + height;
        // Short text is centred inside the minimum height. For example, minHeight 100 and
        // tempHeight 80 move the label down 10 and make the sprite height 100.
        if (tempHeight < uiSpr.minHeight)
        {
            uiLabelDes.transform.localPosition -= new Vector3(0, (uiSpr.minHeight - tempHeight) / 2, 0);
            tempHeight = uiSpr.minHeight;
        }
        uiSpr.GetComponent<UISprite>().SetDimensions((int)(uiLabelDes.drawingDimensions.z - uiLabelDes.drawingDimensions.x) + width, tempHeight);
        SetPos(parent, type, sprPos);
    }


    private static void SetPos(GameObject parent, TipsBgType type, Vector3 sprPos)
    {
        UI_CommonTips commonTips = UIManager.GetCommonTips();
        UISprite uiSpr = commonTips.m_uiSprBgs[(int)type];

        // The parent's pivot and local position are saved here and restored after placement, so
        // the parent is left as it was found.
        UIWidget.Pivot prePivot = parent.GetComponent<UISprite>().pivot;
        Vector3 preLocalPos = parent.transform.localPosition;
        // Each type pairs a corner of the tip with an edge of the parent. Horizontal types use the
        // parent's top or bottom, and vertical types use its left or right.
        switch (type)
        {
            case TipsBgType.HorizontalBottomLeft:
                uiSpr.pivot = UIWidget.Pivot.BottomLeft;
                parent.GetComponent<UISprite>().pivot = UIWidget.Pivot.Top;
                break;
            case TipsBgType.HorizontalBottomRight:
                uiSpr.pivot = UIWidget.Pivot.BottomRight;
                parent.GetComponent<UISprite>().pivot = UIWidget.Pivot.Top;
                break;
            case TipsBgType.HorizontalTopLeft:
                uiSpr.pivot = UIWidget.Pivot.TopLeft;
                parent.GetComponent<UISprite>().pivot = UIWidget.Pivot.Bottom;
                break;
            case TipsBgType.HorizontalTopRight:
                uiSpr.pivot = UIWidget.Pivot.TopRight;
                parent.GetComponent<UISprite>().pivot = UIWidget.Pivot.Bottom;
                break;
            case TipsBgType.VerticalBottomLeft:
                uiSpr.pivot = UIWidget.Pivot.BottomLeft;
                parent.GetComponent<UISprite>().pivot = UIWidget.Pivot.Right;
                break;
            case TipsBgType.VerticalBottomRight:
                uiSpr.pivot = UIWidget.Pivot.BottomRight;
                parent.GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;
                break;
            case TipsBgType.VerticalTopLeft:
                uiSpr.pivot = UIWidget.Pivot.TopLeft;
                parent.GetComponent<UISprite>().pivot = UIWidget.Pivot.Right;
                break;
            case TipsBgType.VerticalTopRight:
                uiSpr.pivot = UIWidget.Pivot.TopRight;
                parent.GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;
                break;
        }
        // Places the tip's chosen corner at the parent's chosen edge point, then applies the
        // caller's offset in local space.
        uiSpr.transform.position = parent.transform.position;
        uiSpr.transform.localPosition += sprPos;
        parent.GetComponent<UISprite>().pivot = prePivot;
        parent.transform.localPosition = preLocalPos;
        uiSpr.pivot = UIWidget.Pivot.TopLeft;
        // Puts the whole tooltip hierarchy on layer 10.
        UICommon.SetLayerWithChild(commonTips.gameObject, 10);
    }

    public static void OffTips()
    {
        UIManager.DestroyCommonTips();
    }
}
