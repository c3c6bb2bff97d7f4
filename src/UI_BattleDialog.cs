/*
 * Shows battle speech bubbles, either as a sequence of lines from a dialog table or as a single
 * bubble that times out. Awake finds two hidden bubble templates: one for lines whose Direction is
 * 0 and one for all others. setDialog clones the matching template for each line, sizes it to its
 * text and keeps it on screen. The list overload stores the lines, hero IDs and positions in
 * fields. NextDialog then moves through them on each touch-up and, with auto-destroy, also every
 * 1.5 s. After the last line it removes the bubble and runs the stored callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_BattleDialog : MonoBehaviour
{
    GameObject m_DialogL; 
    GameObject m_DialogR;    
    GameObject m_DialogItem;
    List<tbl_DialogInfo> m_DialogList;
    List<int> m_HeroIDs;
    List<Vector3> m_PosList;
    int m_DialogIndex = 0;
    DialogShowType m_ShowType;
    bool m_IsAutoDestroy;
    System.Action m_Callback;

    public static List<string> GetResName()
    {
        return new List<string>() { "BattleItem/UI_BattleDialog" };
    }

    void Awake()
    {
        //屏幕适配
        UICommon.ScreenAutoFit(this.gameObject, true);

        // The fixed offset is added after the screen fit, so it shifts the already-fitted root.
        transform.localPosition += new Vector3(-170, 50, 0);

        // Both templates stay hidden and are never shown directly; setDialog clones them, so a
        // visible bubble is always a copy.
        m_DialogL = transform.Find("group3").gameObject;
        m_DialogL.SetActive(false);
        m_DialogR = transform.Find("group4").gameObject;
        m_DialogR.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        // The subscription is to a static event, so OnDestroy must remove it; otherwise later
        // touches would call NextDialog on a destroyed component.
        EasyTouch.On_TouchUp += OnTouchUp;
    }

    void OnDestroy()
    {
        EasyTouch.On_TouchUp -= OnTouchUp;
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    /// <summary>
    /// Shows the line at m_DialogIndex and advances the index. Once the index passes the end, it
    /// tears the sequence down. It returns at once when no list is active, so touches do nothing
    /// after a sequence ends or when only the single-bubble overload was used.
    /// </summary>
    void NextDialog()
    {
        if (m_DialogList == null) return;
        if (m_DialogIndex >= m_DialogList.Count)
        {
            // Setting the list to null is what makes later calls return early, so the
            // end-of-sequence work runs only once.
            m_DialogList.Clear();
            m_DialogList = null;
            m_DialogIndex = 0;
            if (m_DialogItem != null)
            {
                DestroyDialog(m_DialogItem);
                m_DialogItem = null;
            }

            if (m_Callback != null)
            {
                // The callback is cleared before it is invoked, so a callback that starts a new
                // sequence keeps its own callback, and the old one can't fire twice.
                System.Action callback = m_Callback;
                m_Callback = null;
                callback();
            }
            return;
        }

        var dialog = m_DialogList[m_DialogIndex];
        int i = Mathf.Min(m_HeroIDs.Count - 1, m_DialogIndex);
        setDialog(m_HeroIDs[i], dialog, m_PosList[i], m_ShowType);

        m_DialogIndex++;
    }

    /// <summary>
    /// Starts a click-driven sequence and shows its first line at once. When IsAutoDestroy is true,
    /// each line also advances on its own after 1.5 s.
    /// </summary>
    public void SetDialogInfo(int dialogID, List<int> heroIDs, List<Vector3> posList, System.Action callback, bool IsAutoDestroy = true)
    {
        m_Callback = callback;
        m_DialogList = QuestWrapper.GetDialogList(dialogID);
        m_HeroIDs = heroIDs;
        m_PosList = posList;
        m_ShowType = DialogShowType.Click;
        m_IsAutoDestroy = IsAutoDestroy;
        NextDialog();
    }

    public void SetDialogInfo(int heroID, int dialogID, Vector3 pos)
    {
        // This path leaves m_DialogList untouched, so touch-ups don't affect the bubble; it
        // removes itself after 2 s.
        setDialog(heroID, QuestWrapper.FindDialog(dialogID), pos, DialogShowType.TimeOut);
    }

    /// <summary>
    /// Pushes a bubble back inside the screen when its background sprite reaches past the right
    /// edge (direction 0) or the top edge (others).
    /// </summary>
    void AdjustDialogPos(int direction, GameObject dialogItem, UISprite wordBG, UISprite sprTail, UISprite sprTail2)
    {
        //判断NGUI是否过界，并修正位置
        Vector3 pos = wordBG.transform.localPosition;
        // The background is briefly moved by its full width and half its height, and both screen
        // points are measured. This gives a screen-space span for a known local size; then the
        // original position is restored.
        Vector3 pos2 = Battle_Manager.CameraUI.WorldToScreenPoint(wordBG.transform.position);
        float dx = Mathf.Abs(wordBG.drawingDimensions.z - wordBG.drawingDimensions.x);
        float dy = Mathf.Abs(wordBG.drawingDimensions.w - wordBG.drawingDimensions.y) / 2;
        wordBG.transform.localPosition += new Vector3(dx, dy, 0);
        Vector3 pos3 = Battle_Manager.CameraUI.WorldToScreenPoint(wordBG.transform.position);
        wordBG.transform.localPosition = pos;
        if (direction == 0) //向左 君王
        {
            if (pos3.x > Screen.width)
            {
                // Converts the screen overflow to local units by the ratio of local size to screen
                // span. With dx = 300, a 150 px span and 20 px overflow, d = 20 * 300 / 150 = 40.
                float d = (pos3.x - Screen.width) * dx / Mathf.Abs(pos2.x - pos3.x);
                dialogItem.transform.localPosition -= new Vector3(d, 0, 0);
                if (sprTail != null) sprTail.transform.localPosition -= new Vector3(d, 0, 0);
            }
        }
        else //向右 科罗耶芙
        {
            // In this branch exactly one tail is hidden: the first when the bubble had to move
            // down, otherwise the second.
            if (pos3.y > Screen.height)
            {
                float d = (pos3.y - Screen.height) * dy / Mathf.Abs(pos2.y - pos3.y);
                dialogItem.transform.localPosition -= new Vector3(0, d, 0);
                if (sprTail != null) sprTail.gameObject.SetActive(false);
            }
            else
            {
                if (sprTail2 != null) sprTail2.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Builds the single visible bubble for one line. pos is read as a screen point; fontSize -1
    /// keeps the template's size.
    /// </summary>
    void setDialog(int heroID, tbl_DialogInfo dialog, Vector3 pos, DialogShowType type, int fontSize = -1, bool isBoss = false)
    {
        // The previous bubble is removed first, so at most one bubble is current. Its shrink
        // animation may still be running while the new one appears.
        if (m_DialogItem != null)
        {
            DestroyDialog(m_DialogItem);
            m_DialogItem = null;
        }

        //修复战斗域名对话不是屏幕正中
        int diaX = 210 * (1 - dialog.Direction * 2);
        int diaY = 20;
        if (dialog.ID == 60007)
        {
            if (dialog.TalkerID == 10 || isBoss)
            {
                diaX -= 35;
                diaY = -35;
            }
        }
        pos.z = 0;
        pos.y += diaY;
        pos.x += diaX;
        // z is zeroed before the conversion, so the point maps onto the UI camera's near plane.
        pos = GameObject.Find("UI Root/Camera").GetComponent<Camera>().ScreenToWorldPoint(pos);

        if (dialog.Direction == 0)  //向左 君王
        {
            m_DialogItem = Instantiate(m_DialogL) as GameObject;

            m_DialogItem.SetActive(true);
            m_DialogItem.transform.parent = m_DialogL.transform.parent;
            m_DialogItem.transform.localScale = m_DialogL.transform.localScale;
            // The clone is named after the hero ID.
            m_DialogItem.name = heroID.ToString();
            m_DialogItem.transform.position = pos;

            GameObject gameObjDiKuang = m_DialogItem.transform.Find("dikuang").gameObject;
            UISprite icon = m_DialogItem.transform.Find("touxiang").GetComponent<UISprite>();
            NGuiHelper.ChangeTalkIconByID(icon, heroID, "L");

            UILabel name = m_DialogItem.transform.Find("mingzi").GetComponent<UILabel>();
            name.pivot = UIWidget.Pivot.Left;
            // Hero IDs 10001 to 10003 show the player's nickname; any other ID is looked up in the
            // hero table.
            if (heroID > 10000 && heroID < 10004)
            {
                //显示自己的玩家名称
                name.text = PlayerData.NickName;
            }
            else
            {
                name.text = HeroWrapper.FindHeroInfo(heroID).Name;
            }
            

            UILabel words = m_DialogItem.transform.Find("words").GetComponent<UILabel>();
            // ResizeHeight keeps the width fixed and grows the height, so the drawn width read
            // below follows from the text.
            words.overflowMethod = UILabel.Overflow.ResizeHeight;
            words.pivot = UIWidget.Pivot.Left;
            words.text = dialog.Content;
            if (fontSize != -1) words.fontSize = fontSize;

            UISprite UIWordBG = gameObjDiKuang.GetComponent<UISprite>();

            UIWordBG.transform.localRotation = new Quaternion(0, 180, 0, 0);

            UIWordBG.pivot = UIWidget.Pivot.Right;
            // The width is the text width plus 140, capped at 450. Text 200 wide gives 340; text
            // 400 wide gives 450.
            int l = Mathf.Min(450, (int)(words.drawingDimensions.z - words.drawingDimensions.x) + 140);
            UIWordBG.SetDimensions(l, UIWordBG.height);

            UISprite jiantouWeiba = m_DialogItem.transform.Find("jiantou weiba").GetComponent<UISprite>();
            // Subtracting twice x negates it, mirroring the tail across the bubble's origin to
            // match its horizontal flip.
            jiantouWeiba.transform.localPosition += new Vector3(-2 * jiantouWeiba.transform.localPosition.x, 0, 0);
            jiantouWeiba.flip = UISprite.Flip.Horizontally;

            // The parts are moved under the background so the scale animation below grows them
            // together. The later "dikuang/..." lookups depend on this too.
            jiantouWeiba.transform.parent = gameObjDiKuang.transform;
            name.transform.parent = gameObjDiKuang.transform;
            icon.transform.parent = gameObjDiKuang.transform;
            m_DialogItem.transform.Find("jiantou").parent = gameObjDiKuang.transform;
            words.transform.parent = gameObjDiKuang.transform;

            AdjustDialogPos(dialog.Direction, m_DialogItem, UIWordBG, jiantouWeiba, null);
            UIManager.SetDepth(m_DialogItem);

            gameObjDiKuang.transform.localScale = Vector3.zero;
            iAction.AddAction(gameObjDiKuang.gameObject, new ActionScaleTo(0.2f, Vector3.one));
        }
        else  //向右 科罗耶芙
        {
            m_DialogItem = Instantiate(m_DialogR) as GameObject;

            m_DialogItem.SetActive(true);
            m_DialogItem.transform.parent = m_DialogR.transform.parent;
            m_DialogItem.transform.localScale = m_DialogR.transform.localScale;
            m_DialogItem.name = heroID.ToString();
            m_DialogItem.transform.position = pos;

            GameObject gameObjDiKuang = m_DialogItem.transform.Find("dikuang1").gameObject;
            // The renames let the shared "dikuang/words" and "dikuang/jiantou" lookups, and
            // DestroyDialog, work for both templates.
            gameObjDiKuang.name = "dikuang";


            UILabel UIWords = m_DialogItem.transform.Find("words1").GetComponent<UILabel>();
            UIWords.name = "words";
            UIWords.overflowMethod = UILabel.Overflow.ResizeHeight;
            UIWords.pivot = UIWidget.Pivot.Right;
            UIWords.text = dialog.Content;
            UIWords.alignment = NGUIText.Alignment.Left;
            UIWords.transform.localPosition += new Vector3(20, 0, 0); //多次调试
            if (fontSize != -1) UIWords.fontSize = fontSize;

            UISprite UIWordBG = gameObjDiKuang.GetComponent<UISprite>();
            UIWordBG.pivot = UIWidget.Pivot.Right;
            // Here the 450 cap is applied before the 70 is added, so the width can reach 520. The
            // height is at least 136; text 500 by 150 gives 520 by 170.
            int dx = Mathf.Min(450, (int)(UIWords.drawingDimensions.z - UIWords.drawingDimensions.x)) + 70;
            int dy = Mathf.Max((int)(UIWords.drawingDimensions.w - UIWords.drawingDimensions.y) + 20, 136);
            UIWordBG.SetDimensions(dx, dy);
            m_DialogItem.transform.Find("jiantou").parent = gameObjDiKuang.transform;
            UIWords.transform.parent = gameObjDiKuang.transform;

            UISprite jiantouWeiba = m_DialogItem.transform.Find("jiantou weiba").GetComponent<UISprite>();
            // The tail moves down by half the extra height, using integer division: a height of
            // 170 moves it 17 units.
            jiantouWeiba.transform.localPosition -= new Vector3(0, (dy - 136) / 2, 0);
            jiantouWeiba.transform.parent = gameObjDiKuang.transform;

            UISprite jiantou1Weiba = m_DialogItem.transform.Find("jiantou1 weiba").GetComponent<UISprite>();
            jiantou1Weiba.transform.parent = gameObjDiKuang.transform;

            AdjustDialogPos(dialog.Direction, m_DialogItem, UIWordBG, jiantouWeiba, jiantou1Weiba);
            UIManager.SetDepth(m_DialogItem);

            // Starting at zero scale, the background and its reparented children grow to full size
            // over 0.2 s.
            gameObjDiKuang.transform.localScale = Vector3.zero;
            iAction.AddAction(gameObjDiKuang.gameObject, new ActionScaleTo(0.2f, Vector3.one));
        }

        if (type == DialogShowType.TimeOut)
        {
            UILabel labelWords = m_DialogItem.transform.Find("dikuang/words").GetComponent<UILabel>();
            labelWords.transform.localPosition = labelWords.transform.localPosition + new Vector3(30, 0, 0); //多次调试
            m_DialogItem.transform.Find("dikuang/jiantou").gameObject.SetActive(false);
            // The delegate reads the field when it runs, 2 s later, not the bubble created here.
            iAction.AddActionWithCallback(m_DialogItem, new ActionInterval(2f), delegate()
            {
                DestroyDialog(m_DialogItem);
                m_DialogItem = null;
            });
        }
        else
        {
            m_DialogItem.transform.Find("dikuang/jiantou").gameObject.SetActive(true);
            // Without auto-destroy, a click-mode line advances only on touch-up.
            if (m_IsAutoDestroy)
                iAction.AddAction(m_DialogItem, new ActionSequence(new ActionInterval(1.5f), new ActionCallback(NextDialog)));
        }
    }

    void DestroyDialog(GameObject obj)
    {
        // The bubble first shrinks over 0.1 s and is destroyed only after that. Callers null their
        // reference right away, so a new bubble can be built meanwhile.
        iAction.AddActionWithCallback(obj.transform.Find("dikuang").gameObject, new ActionScaleTo(0.1f, Vector3.zero), delegate()
        {
            Destroy(obj);
        });
    }

    /// <summary>
    /// Any touch-up anywhere advances an active sequence, whatever it touched.
    /// </summary>
    void OnTouchUp(Gesture act)
    {
        NextDialog();
    }
}
