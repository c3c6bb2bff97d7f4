/*
 * A popup for the rental-hero flow that runs in one of two modes, RentOver or RentChallenge. Awake
 * caches child widgets by their paths and wires the close and ok buttons. Init must then be called
 * with a mode, which sets the title and hides the widgets that mode does not use. In RentOver mode
 * the ok button only closes the popup; in RentChallenge mode it also opens the mercenary formation
 * screen. Closing and the Escape key both go through returnBack, which has UIManager destroy the
 * popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_RentHeroChallenge : MonoBehaviour
{

    private GameObject m_GoRentOver;
    private GameObject m_GoContent;

    private UILabel m_LabTitle;
    private UIButton m_btnClose;

    private UIButton m_btmOk;
    private GameObject m_GoShure;
    private GameObject m_GoChoseHero1;
    private GameObject m_GoChoseHero2;

    /// <summary>
    /// Set only by Init, and GoNext branches on it. A value matching neither case leaves the ok
    /// button doing nothing.
    /// </summary>
    private Enum_RentHeroType m_RentHeroType;

    public static List<string> GetResName()
    {
        return new List<string> { "RentHero/UI_RentHeroChallenge" };
    }

    // Use this for initialization
    void Awake()
    {
        UIManager.GrayShade(-1, this.gameObject, 0.7f);

        m_GoRentOver = transform.Find("likai").gameObject;

        m_GoContent = transform.Find("content").gameObject;
        // "content" resizes freely in both directions, while "content2" keeps its width and grows
        // only in height, so long text there wraps.
        m_GoContent.transform.Find("content").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        m_GoContent.transform.Find("content").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        m_GoContent.transform.Find("content2").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeHeight;
        m_GoContent.transform.Find("content2").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;

        m_LabTitle = transform.Find("title").GetComponent<UILabel>();

        m_btnClose = transform.Find("back").GetComponent<UIButton>();

        m_btmOk = transform.Find("ok_btn/ok").GetComponent<UIButton>();
        m_GoShure = transform.Find("ok_btn/ok1_lbl").gameObject;
        m_GoChoseHero1 = transform.Find("ok_btn/ok_lbl").gameObject;
        m_GoChoseHero2 = transform.Find("ok_btn/youjiantou2").gameObject;

        UIEventListener.Get(m_btnClose.gameObject).onClick = Close;
        UIEventListener.Get(m_btmOk.gameObject).onClick = GoNext;

    }

    void GoNext(GameObject go)
    {
        switch (m_RentHeroType)
        {
            case Enum_RentHeroType.RentOver:
                Close(null);
                break;
            case Enum_RentHeroType.RentChallenge:
                Close(null);
                // Set before the formation screen opens, so code that reads s_FromType can tell
                // this flow came from the rental challenge.
                UI_SkipComboSkill.s_FromType = FromType.RentHeroChallenge;
                UI_Formation_Mercenary.OpenFrame(UI_RentHeroMain.s_lengendHeroName);
                break;
            default:
                break;
        }
    }

    void Close(GameObject go)
    {
        returnBack();
    }

    public void Init(Enum_RentHeroType RentHeroType)
    {
        m_RentHeroType = RentHeroType;
        switch (m_RentHeroType)
        {
            // RentOver hides the hero-choice prompt and the content block. RentChallenge instead
            // hides the confirm label and the "likai" object.
            case Enum_RentHeroType.RentOver:
                m_LabTitle.text = GameData.GetLocalText("UI_RentHeroChallenge", "left");
                m_GoChoseHero1.gameObject.SetActive(false);
                m_GoChoseHero2.gameObject.SetActive(false);
                m_GoContent.gameObject.SetActive(false);
                break;
            case Enum_RentHeroType.RentChallenge:
                m_LabTitle.text = GameData.GetLocalText("UI_RentHeroChallenge", "challenge");
                m_GoShure.gameObject.SetActive(false);
                m_GoRentOver.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }



    // Use this for initialization
    void Start()
    {

    }

    void returnBack()
    {
        UIManager.DestroyRentHeroChallenge();
    }

    // Update is called once per frame
    void Update()
    {
        // Registered again on every frame, so Escape destroys this popup for as long as it exists.
        UIManager.SetEscapeCallback<UI_RentHeroChallenge>(() =>
        {
            returnBack();
        });
    }
}
