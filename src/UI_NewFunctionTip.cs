/*
 * Shows a popup announcing a newly unlocked feature, with its name, description and large icon.
 * Awake sets up the intro animations; the caller then passes the feature data to Init, which fills
 * the labels and starts the icon pop and text slide. Tapping the background closes it, and
 * OnDestroy releases the assets listed in GetResName.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_NewFunctionTip : MonoBehaviour
{
    private GameObject m_BtnClose;

    private UILabel m_LabName;
    private UILabel m_LabDes;
    private GameObject m_GoLabGroup;

    private UISprite m_SprIcon;
    private GameObject m_Cire1;
    private GameObject m_Cire2;
    private GameObject m_Bg;

    public static List<string> GetResName()
    {
        return new List<string>()
        {
            "MainUI/UI_NewFunctionTip",
            "Icons/Common/Main_UI_IconBig"
        };
    }

    /// <summary>
    /// The text group starts at x = -778; PlayAction moves it by 896, so it ends at x = 118.
    /// </summary>
    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);
        m_BtnClose = transform.Find("bg").gameObject;
        UIEventListener.Get(m_BtnClose).onClick = delegate(GameObject btn)
        {
            returnback();
        };

        m_LabName = transform.Find("wenzi/mingzi").GetComponent<UILabel>();
        m_LabDes = transform.Find("wenzi/title").GetComponent<UILabel>();
        m_GoLabGroup = transform.Find("wenzi").gameObject;
        m_GoLabGroup.transform.localPosition = new Vector3(-778, m_GoLabGroup.transform.localPosition.y, 0);

        m_SprIcon = transform.Find("touxingh").GetComponent<UISprite>();
        m_Cire1 = transform.Find("waiquan").gameObject;
        m_Cire2 = transform.Find("neiquan").gameObject;
        m_Bg = transform.Find("fxgbl_bg_FBarH").gameObject;

        // The background bar grows vertically from 0.1 to full height over 0.3 s.
        m_Bg.AddComponent<TweenScale>().from = new Vector3(m_Bg.transform.localScale.x, 0.1f, 0);
        m_Bg.GetComponent<TweenScale>().to = new Vector3(m_Bg.transform.localScale.x, 1f, 0);
        m_Bg.GetComponent<TweenScale>().duration = 0.3f;
        m_Bg.GetComponent<TweenScale>().PlayForward();

        // The two rings turn a full circle every 5 s in opposite directions, looping.
        m_Cire1.AddComponent<TweenRotation>().from = Vector3.zero;
        m_Cire1.GetComponent<TweenRotation>().to = new Vector3(0, 0, 360);
        m_Cire1.GetComponent<TweenRotation>().duration = 5;
        m_Cire2.AddComponent<TweenRotation>().from = Vector3.zero;
        m_Cire2.GetComponent<TweenRotation>().to = new Vector3(0, 0, -360);
        m_Cire2.GetComponent<TweenRotation>().duration = 5;
        m_Cire1.GetComponent<TweenRotation>().setStyle = UITweener.Style.Loop;
        m_Cire2.GetComponent<TweenRotation>().setStyle = UITweener.Style.Loop;
        m_Cire1.GetComponent<TweenRotation>().PlayForward();
        m_Cire2.GetComponent<TweenRotation>().PlayForward();
    }

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Stops the town player controller, if there is one, while the tip is shown.
    /// </summary>
    public void Init(tbl_NewFucInfo info)
    {

        if(Town_Manager.PlayerCtrl!=null)
            Town_Manager.PlayerCtrl.Stop();
        m_LabName.text = info.Name;
        m_LabDes.text = info.Tips2;
        ChangeIcon(info.big);

        // Hidden here so PlayAction can reveal it with the popup effect.
        m_SprIcon.gameObject.SetActive(false);
        StartCoroutine(PlayAction());
    }



    /// <summary>
    /// The atlas must already be loaded into the asset dictionary; if it is absent the sprite is
    /// left unchanged, and if it has no UIAtlas only the sprite name changes.
    /// </summary>
    private void ChangeIcon(string iconname)
    {
        string sAtlasPath = "Icons/Common/Main_UI_IconBig";
        GameObject atlasAsset = UICommon.GetAssetFromDict(sAtlasPath);
        if (atlasAsset == null)//图片资源没加载

        {
            Debug.LogError("Find atlas failed.: " + sAtlasPath);
            return;
        }

        UIAtlas atlas = atlasAsset.GetComponent<UIAtlas>();
        if (atlas != null)
        {
            m_SprIcon.atlas = atlas;
        }
        m_SprIcon.spriteName = iconname;
    }


    private IEnumerator PlayAction()
    {
        m_SprIcon.gameObject.SetActive(true);
        NGuiHelper.NGuiPopup(m_SprIcon.gameObject);

        // Short delay so the text slides in after the icon pop has started.
        yield return new WaitForSeconds(0.1f);
        iAction.AddAction(m_GoLabGroup, new ActionMoveBy(0.2f, new Vector3(896, 0, 0)));
    }



    private void returnback()
    {
        UIManager.DestroyNewFunctionTip();
    }

    void OnDestroy()
    {

        UIManager.RemoveDict<UI_NewFunctionTip>();
        UICommon.ReleaseAssetFromDict(GetResName());


    }

    void Update()
    {

    }
}
