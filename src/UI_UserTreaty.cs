/*
 * Shows two agreement texts in scrollable panels, each with its own checkbox, and enables the OK
 * button only while both boxes are ticked. Awake caches the labels and button and wires the
 * clicks. Init uses those cached labels, so it must run after Awake; it stores the callback,
 * clears both boxes and loads the two texts from Resources. Pressing OK runs the callback, records
 * in game settings that the treaty was seen, and closes the window. OnDestroy then unregisters the
 * window and releases the asset named by GetResName.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class UI_UserTreaty:MonoBehaviour
{
    UILabel         m_LabDesLeft;
    UILabel         m_LabDesRight;

    UIButton        m_BtmOk;

    bool            m_Agree1 = false;
    bool            m_Agree2 = false;

    string          m_StrText1;
    string          m_StrText2;
    
    UserTreatyCallback m_CallBack;
  
    void Awake()
    {
        UIManager.GrayShadeBg(-1, gameObject, 0.7f);
        m_LabDesLeft  = transform.Find("zu1/items/ScrollView/content_lbl").GetComponent<UILabel>();
        // The label's height grows with its text, and Init reads that height to set the starting
        // scroll position.
        m_LabDesLeft.overflowMethod = UILabel.Overflow.ResizeHeight;
        m_LabDesLeft.pivot = UIWidget.Pivot.Left;
        m_LabDesRight = transform.Find("zu2/items1/ScrollView/content_lbl1").GetComponent<UILabel>();
        m_LabDesRight.overflowMethod = UILabel.Overflow.ResizeHeight;
        m_LabDesRight.pivot = UIWidget.Pivot.Left;

        m_BtmOk = transform.Find("ok/OK").GetComponent<UIButton>();
        transform.Find("zu1/items/ScrollView").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
        transform.Find("zu2/items1/ScrollView").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;

        UIEventListener.Get(m_BtmOk.gameObject).onClick = delegate(GameObject _btn)
        {
            if (m_CallBack != null)
            {
                m_CallBack();
            }
            GameSetting.SetValueCommon("UI_UserTreaty", "Looked", "1", true);
            UIManager.DestroyUserTreaty();

        };
        // Passing the current state toggles it, because SetBtn1 stores the inverse: an unticked
        // box (false) becomes ticked (true).
        UIEventListener.Get(transform.Find("zu1/arrow/arrow_bg").gameObject).onClick = delegate(GameObject _btn)
        {
            SetBtn1(m_Agree1);
        };
        UIEventListener.Get(transform.Find("zu2/arrow/arrow_bg").gameObject).onClick = delegate(GameObject _btn)
        {
            SetBtn2(m_Agree2);
        };

    }

    public static List<string> GetResName()
    {

        return new List<string>() { "Login/UI_UserTreaty" };

    }

    // Use this for initialization
    void Start()
    {
        // One depth above the root panel so the clipped scroll content draws over the window
        // itself.
        transform.Find("zu1/items/ScrollView").GetComponent<UIPanel>().depth = transform.GetComponent<UIPanel>().depth + 1;
        transform.Find("zu2/items1/ScrollView").GetComponent<UIPanel>().depth = transform.GetComponent<UIPanel>().depth + 1;
   
    }

    public void Init(UserTreatyCallback callback = null)
    {
        m_CallBack = callback;

        // Passing true leaves both boxes unticked, so OK starts disabled until the user ticks
        // both.
        SetBtn1(true);
        SetBtn2(true);

        m_StrText1 = ((TextAsset)Resources.Load("User")).text;
        m_StrText2 = ((TextAsset)Resources.Load("GameTreaty")).text;

        m_LabDesLeft.text = m_StrText1;
        m_LabDesRight.text = m_StrText2;
        // Offset and position move by equal and opposite amounts, so the clip window stays in
        // place while the content shifts. A label 400 high gives 140 and -140. Height is an int,
        // so the halving truncates.
        transform.Find("zu1/items/ScrollView").GetComponent<UIPanel>().clipOffset = new Vector2(0, m_LabDesLeft.height / 2 - 60);
        transform.Find("zu1/items/ScrollView").transform.localPosition = new Vector3(transform.Find("zu1/items/ScrollView").transform.localPosition.x, -(m_LabDesLeft.height / 2 - 60), 0);
        transform.Find("zu2/items1/ScrollView").GetComponent<UIPanel>().clipOffset = new Vector2(0, m_LabDesRight.height / 2 - 60);
        transform.Find("zu2/items1/ScrollView").transform.localPosition = new Vector3(transform.Find("zu2/items1/ScrollView").transform.localPosition.x, -(m_LabDesRight.height / 2 - 60), 0);

    }

    void SetBtn1(bool OpenOrClose)
    {
        // The argument means the box is currently ticked. The stored state is its inverse, and the
        // tick image is shown to match that stored state.
        m_Agree1 = !OpenOrClose;
        transform.Find("zu1/arrow/arrow_pic").gameObject.SetActive(!OpenOrClose);
        CheckOk();
    }

    void SetBtn2(bool OpenOrClose)
    {
        m_Agree2 = !OpenOrClose;
        transform.Find("zu2/arrow/arrow_pic").gameObject.SetActive(!OpenOrClose);
        CheckOk();
    }


    void CheckOk()
    {
        if (m_Agree1 && m_Agree2)
        {
            m_BtmOk.isEnabled = true;
        }
        else
        {
            m_BtmOk.isEnabled = false;
        }

    }

    void OnDestroy()
    {

        // Removes this window's registration from UIManager and releases the asset listed by
        // GetResName.
        UIManager.RemoveDict<UI_UserTreaty>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }


    // Update is called once per frame
    void Update()
    {

    }
}
