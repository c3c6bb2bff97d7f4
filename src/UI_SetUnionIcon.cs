/*
 * Lets the player build a union badge from three layers (background, frame and emblem), each
 * picked from its own horizontal row of clickable icons, with a live preview shown at three sizes.
 * Awake makes the second and third rows by cloning the first and caches the highlights and the
 * icon spacing. InitData must run after Awake: it loads the three badge lists, finds the selected
 * index in each from a "bg|frame|emblem" string, fills the rows and sets the arrows. The three
 * m_Index fields hold the shared selection, which icon clicks update and Confirm joins back into
 * the same pipe-separated string for whichever union screen is open.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using System.Linq;


public class UI_SetUnionIcon : MonoBehaviour
{
    #region   组件变量

    GameObject m_BtnBack = null;
    GameObject m_BtnConfirm = null;

    /// <summary>
    /// Rows for backgrounds, frames and emblems, in that order; the second and third are clones of
    /// the first, made in Awake.
    /// </summary>
    GameObject m_ObjIcons = null;
    GameObject m_ObjIcons2 = null;
    GameObject m_ObjIcons3 = null;

    /// <summary>
    /// Previews at three sizes; the "xia" child of each receives the combined badge string.
    /// </summary>
    GameObject m_IconPreview = null;
    GameObject m_IconPreview2 = null;
    GameObject m_IconPreview3 = null;

    /// <summary>
    /// These stay null until InitData loads badge types 1, 2 and 3; BtnClick reads them on Confirm
    /// and on icon clicks.
    /// </summary>
    List<tbl_GuildBadge> m_Bgs = null;
    List<tbl_GuildBadge> m_Frames = null;
    List<tbl_GuildBadge> m_Icons = null;

    /// <summary>
    /// Positions in the lists above, not badge IDs; the preview and Confirm read Icon_2D at these
    /// positions.
    /// </summary>
    int m_Index1 = 0;
    int m_Index2 = 0;
    int m_Index3 = 0;

    /// <summary>
    /// Highlight markers, one per row, moved onto the selected icon.
    /// </summary>
    GameObject m_Light1 = null;
    GameObject m_Light2 = null;
    GameObject m_Light3 = null;

    /// <summary>
    /// Horizontal distance between adjacent icons; it spaces the clones, sets the size of each
    /// arrow scroll step and turns the clip offset into a page index.
    /// </summary>
    float m_Width = 0f;

    /// <summary>
    /// One flag shared by all three rows, so while any row is scrolling, every arrow click is
    /// ignored.
    /// </summary>
    bool m_isMoving = false;

    #endregion

    #region 初始化

    /// <summary>
    /// The same list serves callers that load this screen's resources and OnDestroy, which releases
    /// them.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>() {
            "Union/UI_SetUnionIcon",
            "Icons/GuildBadge/Guild_Badge"
         };
    }

    /// <summary>
    /// Unregisters the screen from UIManager and releases the assets named by GetResName.
    /// </summary>
    void OnDestroy()
    {      
        UIManager.RemoveDict<UI_SetUnionIcon>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake()
    {
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>() { 
            transform.Find("biaoti").GetComponent<UIAnchor>(), 
            transform.Find("fanhui").GetComponent<UIAnchor>(),
        }, gameObject);

        UIManager.CreateUIBg(-1, gameObject);

        m_BtnBack = transform.Find("fanhui/btn_fanhui").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        m_BtnConfirm = transform.Find("chuangjian_icon/search_btn").gameObject;
        UIEventListener.Get(m_BtnConfirm).onClick = BtnClick;

        m_ObjIcons = transform.Find("myfriend").gameObject;
        // Vertical step between rows, taken from the pos2 marker; row 2 sits one step from the
        // original and row 3 two steps.
        float dtaY = transform.Find("pos2").localPosition.y - m_ObjIcons.transform.localPosition.y;
        m_ObjIcons2 = NGuiHelper.CopyObj(m_ObjIcons, "myfriend2");
        m_ObjIcons2.transform.localPosition = m_ObjIcons.transform.localPosition + new Vector3(0, dtaY);
        m_ObjIcons3 = NGuiHelper.CopyObj(m_ObjIcons, "myfriend3");
        m_ObjIcons3.transform.localPosition = m_ObjIcons.transform.localPosition + new Vector3(0, 2 * dtaY);
        // Only the emblem row's template is enlarged, which its larger highlight offset follows.
        m_ObjIcons3.transform.Find("items/ScrollView/qianj").localScale = new Vector3(1.8f, 1.8f, 1.8f);
        
        m_Light1 = m_ObjIcons.transform.Find("items/ScrollView/choiceone_pic").gameObject;
        m_Light2 = m_ObjIcons2.transform.Find("items/ScrollView/choiceone_pic").gameObject;
        m_Light3 = m_ObjIcons3.transform.Find("items/ScrollView/choiceone_pic").gameObject;
    
        // Measured in the template row as pos3.x minus qianj.x, before any clones are made.
        m_Width = m_ObjIcons.transform.Find("items/ScrollView/pos3").localPosition.x - 
                    m_ObjIcons.transform.Find("items/ScrollView/qianj").localPosition.x;


        m_IconPreview = transform.Find("da").gameObject;
        m_IconPreview2 = transform.Find("zhong").gameObject;
        m_IconPreview3 = transform.Find("xiao").gameObject;
    }

    public void InitData(string GuildIcon)
    {
        m_Bgs = GameData.GetGuildBadgeByType(1);
        m_Frames = GameData.GetGuildBadgeByType(2);
        m_Icons = GameData.GetGuildBadgeByType(3);

        // The string needs at least three pipe-separated parts, or Icons[1] or Icons[2] throws.
        // Each loop keeps the last matching position. A part with no match leaves that index
        // unchanged, which is 0 on the first call.
        string[] Icons = GuildIcon.Split('|');
        for (int i = 0; i < m_Bgs.Count; i ++)
        {
            if (m_Bgs[i].Icon_2D.Equals(Icons[0]))
            {
                m_Index1 = i;
            }
        }
        for (int i = 0; i < m_Frames.Count; i++)
        {
            if (m_Frames[i].Icon_2D.Equals(Icons[1]))
            {
                m_Index2 = i;
            }
        }
        for (int i = 0; i < m_Icons.Count; i++)
        {
            if (m_Icons[i].Icon_2D.Equals(Icons[2]))
            {
                m_Index3 = i;
            }
        }

        // The preview uses the given string as it is, while the rows and highlights reflect the
        // resolved indices.
        SetUnionIconPreview(GuildIcon);
        CreateIconList(m_Bgs, m_ObjIcons, m_Index1, m_Light1);
        CreateIconList(m_Frames, m_ObjIcons2, m_Index2, m_Light2);
        CreateIconList(m_Icons, m_ObjIcons3, m_Index3, m_Light3);

        SetLeftRightBtnIsShow(m_ObjIcons, m_Bgs);
        SetLeftRightBtnIsShow(m_ObjIcons2, m_Frames);
        SetLeftRightBtnIsShow(m_ObjIcons3, m_Icons);
    }

    /// <summary>
    /// Hides the template icon and adds one clone per badge to the right of it. Each clone shows
    /// the badge sprite from atlas info (Prefabs, Icon_2D, "C"). It wires the arrows and icons to
    /// BtnClick and places the row's highlight on the icon at index.
    /// </summary>
    void CreateIconList(List<tbl_GuildBadge> GuildBadgeList, GameObject ObjIcon, int index, GameObject Light)
    {
        GameObject m_ObjIcon = ObjIcon.transform.Find("items/ScrollView/qianj").gameObject;
        m_ObjIcon.SetActive(false);
        // Dragging is turned off, so the row moves only through the arrow buttons.
        UIScrollView scv = ObjIcon.transform.Find("items/ScrollView").GetComponent<UIScrollView>();
        scv.enabled = false;

        GameObject LeftBtn = ObjIcon.transform.Find("jiantopu1").gameObject;
        UIEventListener.Get(LeftBtn).onClick = BtnClick;
        GameObject RightBtn = ObjIcon.transform.Find("jiantopu2").gameObject;
        UIEventListener.Get(RightBtn).onClick = BtnClick;

        for (int i = 0; i < GuildBadgeList.Count; i++)
        {
            // Each clone is named with its badge ID, and BtnClick uses that name to tell which
            // badge was clicked.
            GameObject Icon = NGuiHelper.CopyObj(m_ObjIcon, GuildBadgeList[i].ID.ToString());

            // Example: with m_Width 100, the badge at i = 2 sits 200 units right of the template.
            Icon.transform.localPosition = m_ObjIcon.transform.localPosition + new Vector3(m_Width * i, 0);
            Icon.SetActive(true);
            UIEventListener.Get(Icon).onClick = BtnClick;

            UISprite sp = Icon.GetComponent<UISprite>();
            string[] atlasInfo = { GuildBadgeList[i].Prefabs, GuildBadgeList[i].Icon_2D, "C" };
            NGuiHelper.ChangeSpriteByAtlas(sp, atlasInfo);

            if(i == index)
            {
                // The emblem row uses a lower vertical offset (-24 instead of -12) because its
                // template was scaled up in Awake; BtnClick repeats the same offsets.
                if(Light == m_Light3)
                {
                    Light.transform.localPosition = Icon.transform.localPosition + new Vector3(18f, -24f, 0);
                }
                else
                {
                    Light.transform.localPosition = Icon.transform.localPosition + new Vector3(18f, -12f, 0);
                }
            }
        }
    }

    /// <summary>
    /// With no argument, the string is rebuilt from the current indices in the same
    /// "bg|frame|emblem" form that InitData parses, and then applied to all three previews.
    /// </summary>
    void SetUnionIconPreview(string GuildIcon = "")
    {
        if(GuildIcon.Equals(string.Empty))
        {
            GuildIcon = m_Bgs[m_Index1].Icon_2D + "|" + m_Frames[m_Index2].Icon_2D + "|" + m_Icons[m_Index3].Icon_2D;
        }
        NGuiHelper.SetGuildIcon(m_IconPreview.transform.Find("xia").gameObject, GuildIcon);
        NGuiHelper.SetGuildIcon(m_IconPreview2.transform.Find("xia").gameObject, GuildIcon);
        NGuiHelper.SetGuildIcon(m_IconPreview3.transform.Find("xia").gameObject, GuildIcon);
    }

    void SetLeftRightBtnIsShow(GameObject obj, List<tbl_GuildBadge> GuildBadgeList)
    {
        UIPanel panel = obj.transform.Find("items/ScrollView").GetComponent<UIPanel>();
        // Page index is (int)((clipOffset.x + 10) / m_Width), where the +10 absorbs small drift
        // below a whole step. Example: clipOffset.x 0, m_Width 100 and 8 badges give page 0, so
        // jiantopu1 shows (0 + 5 < 8) and jiantopu2 hides. At clipOffset.x 300 the page is 3, so
        // jiantopu1 hides (8 is not below 8) and jiantopu2 shows.
        if ((int)((panel.clipOffset.x + 10f) / m_Width) + 5 < GuildBadgeList.Count)
        {
            obj.transform.Find("jiantopu1").gameObject.SetActive(true);
        }
        else
        {
            obj.transform.Find("jiantopu1").gameObject.SetActive(false);
        }

        if ((int)((panel.clipOffset.x + 10f) / m_Width) > 0)
        {
            obj.transform.Find("jiantopu2").gameObject.SetActive(true);
        }
        else
        {
            obj.transform.Find("jiantopu2").gameObject.SetActive(false);
        }
    }

    #endregion

    #region 回调

    /// <summary>
    /// Single handler for every button on the screen. The back and confirm buttons are matched by
    /// reference, the arrows by their shared names, and anything else as a badge icon by its ID
    /// name.
    /// </summary>
    void BtnClick(GameObject obj)
    {
        Debug.Log(obj.name);
        if (obj == m_BtnBack)                                              //返回
        {
            Debug.Log("m_BtnBack");
            returnBack();
        }
        else if (obj == m_BtnConfirm)
        {
            Debug.Log("m_BtnConfirm");
            // Confirm builds the string from the three current indices in the same pipe-separated
            // form InitData accepts.
            string GuildIcon = m_Bgs[m_Index1].Icon_2D + "|" + m_Frames[m_Index2].Icon_2D + "|" + m_Icons[m_Index3].Icon_2D;
            // The string goes to UI_CreateUnion if it exists, otherwise to UI_UnionSet if
            // UI_UnionMain exists; if neither exists, the click does nothing.
            if (UIManager.UIExist<UI_CreateUnion>())
            {
                UIManager.GetCreateUnion().SetGuildIcon(GuildIcon);
                UIManager.DestroySetUnionIcon();
            }
            else if (UIManager.UIExist<UI_UnionMain>())
            {
                // UI_UnionSet's resources are loaded before it is fetched, and this screen is
                // destroyed only inside that callback.
                StartCoroutine(UICommon.LoadUIRes(UI_UnionSet.GetResName(), () =>
                {
                    UI_UnionSet obj1 = UIManager.GetUnionSet();
                    obj1.ResetData(GuildIcon);
                    UIManager.DestroySetUnionIcon();
                }));
            }
        }
        else if (obj.name.Equals("jiantopu1"))
        {
            if (m_isMoving)
            {
                return;
            }
            // Set before the scroll starts and cleared only in the completion callback, which also
            // refreshes that row's arrows.
            m_isMoving = true;
            // The row is found by comparing against each row's own arrow; any arrow not matched to
            // row 1 or row 2 is treated as row 3.
            if (obj == m_ObjIcons.transform.Find("jiantopu1").gameObject)
            {
                Debug.Log("m_ObjIcons:  Left");
                // Moves the scroll view by one icon width over 0.2 seconds; jiantopu2 below moves
                // by the same width in the opposite sign.
                iAction.AddActionWithCallback(m_ObjIcons.transform.Find("items/ScrollView").gameObject, new ActionScrvMoveBy(0.2f, new Vector2(m_Width, 0)), () =>
                {
                    m_isMoving = false;
                    SetLeftRightBtnIsShow(m_ObjIcons, m_Bgs);
                });

            }
            else if (obj == m_ObjIcons2.transform.Find("jiantopu1").gameObject)
            {
                Debug.Log("m_ObjIcons2:  Left");
                iAction.AddActionWithCallback(m_ObjIcons2.transform.Find("items/ScrollView").gameObject, new ActionScrvMoveBy(0.2f, new Vector2(m_Width, 0)), () =>
                {
                    m_isMoving = false;
                    SetLeftRightBtnIsShow(m_ObjIcons2, m_Frames);
                });
            }
            else
            {
                Debug.Log("m_ObjIcons3:  Left");
                iAction.AddActionWithCallback(m_ObjIcons3.transform.Find("items/ScrollView").gameObject, new ActionScrvMoveBy(0.2f, new Vector2(m_Width, 0)), () =>
                {
                    m_isMoving = false;
                    SetLeftRightBtnIsShow(m_ObjIcons3, m_Icons);
                });
            }
        }
        else if (obj.name.Equals("jiantopu2"))
        {
            if (m_isMoving)
            {
                return;
            }
            m_isMoving = true;
            if (obj == m_ObjIcons.transform.Find("jiantopu2").gameObject)
            {
                Debug.Log("m_ObjIcons:  Right");
                iAction.AddActionWithCallback(m_ObjIcons.transform.Find("items/ScrollView").gameObject, new ActionScrvMoveBy(0.2f, new Vector2(-m_Width, 0)), () =>
                {
                    m_isMoving = false;
                    SetLeftRightBtnIsShow(m_ObjIcons, m_Bgs);
                });
            }
            else if (obj == m_ObjIcons2.transform.Find("jiantopu2").gameObject)
            {
                Debug.Log("m_ObjIcons2:  Right");
                iAction.AddActionWithCallback(m_ObjIcons2.transform.Find("items/ScrollView").gameObject, new ActionScrvMoveBy(0.2f, new Vector2(-m_Width, 0)), () =>
                {
                    m_isMoving = false;
                    SetLeftRightBtnIsShow(m_ObjIcons2, m_Frames);
                });
            }
            else
            {
                Debug.Log("m_ObjIcons3:  Right");
                iAction.AddActionWithCallback(m_ObjIcons3.transform.Find("items/ScrollView").gameObject, new ActionScrvMoveBy(0.2f, new Vector2(-m_Width, 0)), () =>
                {
                    m_isMoving = false;
                    SetLeftRightBtnIsShow(m_ObjIcons3, m_Icons);
                });
            }
        }
        else
        {
            // The lists are searched in order and the first name match returns, so a badge ID
            // present in two lists always resolves to the earlier list.
            for(int i = 0; i < m_Bgs.Count; i ++)
            {
                if(obj.name.Equals(m_Bgs[i].ID.ToString()))
                {
                    Debug.Log(obj.name);
                    m_Index1 = i;
                    // Same highlight offset as CreateIconList uses for this row, so the marker
                    // lands where it would after InitData.
                    m_Light1.transform.localPosition = obj.transform.localPosition + new Vector3(18f, -12f, 0);
                    SetUnionIconPreview();
                    return;
                }
            }

            for (int i = 0; i < m_Frames.Count; i++)
            {
                if (obj.name.Equals(m_Frames[i].ID.ToString()))
                {
                    Debug.Log(obj.name);
                    m_Index2 = i;
                    m_Light2.transform.localPosition = obj.transform.localPosition + new Vector3(18f, -12f, 0);
                    SetUnionIconPreview();
                    return;
                }
            }

            for (int i = 0; i < m_Icons.Count; i ++ )
            {
                if (obj.name.Equals(m_Icons[i].ID.ToString()))
                {
                    Debug.Log(obj.name);
                    m_Index3 = i;
                    m_Light3.transform.localPosition = obj.transform.localPosition + new Vector3(18f, -24f, 0);
                    SetUnionIconPreview();
                    return;
                }
            }
        }
    }

    void Start()
    {
        // Runs after Awake has cloned the rows, so all three scroll views receive a depth.
        UIManager.SetDepth(m_ObjIcons.transform.Find("items/ScrollView").gameObject);
        UIManager.SetDepth(m_ObjIcons2.transform.Find("items/ScrollView").gameObject);
        UIManager.SetDepth(m_ObjIcons3.transform.Find("items/ScrollView").gameObject);

    }

    void returnBack()
    {
        UIManager.DestroySetUnionIcon();
    }

    void Update()
    {
        // The escape callback is re-registered every frame while this screen exists, and it closes
        // the screen the same way as the back button.
        UIManager.SetEscapeCallback<UI_SetUnionIcon>(() => returnBack());
    }

    #endregion
}
