/*
 * Shows one guide NPC speech box and then hands control back through a callback. Awake must run
 * before InitData because it caches "group3" into m_Group, hides it and styles its labels.
 * InitData looks up a guide row by index, places and fills the box, and optionally starts a
 * looping move on "main/jiantou". It then calls PlayAnim, which reveals the group and runs a fade
 * on "main" followed by the caller's callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_GameCourseAnim : MonoBehaviour {

    private GameObject m_Group;
    private ActionCallback m_ActionCallback;

    /// <summary>
    /// Returns a single resource path; the shown screens pass lists like this to UICommon.LoadUIRes
    /// or ResourceMgr.LoadResBundle before opening a UI.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>()
        {
            "GameGuide/UI_GameGuide",
        };
    }

    void OnDestroy()
    {
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject);
        m_Group = transform.Find("group3").gameObject;
        // The group stays hidden until PlayAnim activates it, so nothing shows between Awake and
        // InitData.
        m_Group.SetActive(false);

        m_Group.transform.Find("main/renwumingzi").GetComponent<UILabel>().applyGradient = true;
        // The gradient keeps red at 1 and blue at 0 while green drops from 246/255 at the top to
        // 144/255 at the bottom.
        m_Group.transform.Find("main/renwumingzi").GetComponent<UILabel>().gradientTop = new Color(1f, 246f / 255f, 0f);
        m_Group.transform.Find("main/renwumingzi").GetComponent<UILabel>().gradientBottom = new Color(1f, 144f / 255f, 0f);
        // With ShrinkContent the text scales down to fit the 411 by 84 box instead of spilling out
        // of it.
        m_Group.transform.Find("main/words").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ShrinkContent;
        m_Group.transform.Find("main/words").GetComponent<UILabel>().pivot = UIWidget.Pivot.Center;
        m_Group.transform.Find("main/words").GetComponent<UILabel>().SetDimensions(411, 84);

        // Only the transform of "pos" is used, as the parent when position is 0, so its sprite is
        // turned off.
        transform.Find("pos").GetComponent<UISprite>().enabled = false;
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void InitData(int index, ActionCallback callback, bool isShowTriangle = true)
    {
        m_ActionCallback = callback;
        tbl_PlayerGuideNpc info = GameData.FindPlayerGuideNpc(index);
        // For position 0 the group moves under "pos" and gets x scale -1. The three child labels
        // also get -1, so the two flips cancel and their text still reads left to right.
        if (info.position == 0)
        {
            m_Group.transform.parent = transform.Find("pos");
            m_Group.transform.localScale = new Vector3(-1f, 1f, 1f);
            m_Group.transform.localPosition = new Vector3(0, 0, 0);
            m_Group.transform.Find("main/words").localScale = new Vector3(-1f, 1f, 1f);
            m_Group.transform.Find("main/mingzi").localScale = new Vector3(-1f, 1f, 1f);
            m_Group.transform.Find("main/renwumingzi").localScale = new Vector3(-1f, 1f, 1f);
            m_Group.transform.Find("main/words").GetComponent<UILabel>().text = info.text;
            m_Group.transform.Find("main/words").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
            // offsetPos needs at least two entries, used as local x and y with z 0. In the
            // position 0 branch they are relative to "pos".
            m_Group.transform.localPosition = new Vector3(info.offsetPos[0], info.offsetPos[1]);
        }
        else
        {
            m_Group.transform.Find("main/words").GetComponent<UILabel>().text = info.text;
            m_Group.transform.Find("main/words").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
            m_Group.transform.localPosition = new Vector3(info.offsetPos[0], info.offsetPos[1]);
        }

        //设置三角形动画
        if (!isShowTriangle)
        {
            m_Group.transform.Find("main/mingzi").gameObject.SetActive(false);
            m_Group.transform.Find("main/jiantou").gameObject.SetActive(false);
        }
        else
        {
            // The loop moves 5 units down over 0.25s and 5 up over 0.3s, a net of zero, so the
            // arrow bobs around its start point.
            iAction.AddAction(m_Group.transform.Find("main/jiantou").gameObject,new ActionForever(
                                                                               new ActionSequence(
                                                                                new ActionMoveBy(0.25f, new Vector3(0f, -5f, 0f)),
                                                                                new ActionMoveBy(0.3f, new Vector3(0f, 5f, 0f))
                                                                                   )
                                                                              ));

        }
        // PlayAnim reads m_ActionCallback, which is why the callback is stored at the top of
        // InitData.
        PlayAnim();
    }

    private void PlayAnim()
    {
        m_Group.SetActive(true);
        // "main" is switched off while a UIWidget with alpha 0 is added to it, so it only
        // reappears once the fade has set up its start state.
        m_Group.transform.Find("main").gameObject.SetActive(false);
        m_Group.transform.Find("renwu2").gameObject.GetComponent<UIWidget>().alpha = 0;
        m_Group.transform.Find("main").gameObject.AddComponent<UIWidget>().alpha = 0;

        m_Group.transform.Find("main").gameObject.SetActive(true);
        // The callback from InitData runs as the second step of the sequence, only after the
        // ActionFadeInNGUI step on "main".
        iAction.AddAction(m_Group.transform.Find("main").gameObject,
           new ActionSequence(
           new ActionFadeInNGUI(0.1f, 1.0f, 0.0f),m_ActionCallback
           ));
    }
}
