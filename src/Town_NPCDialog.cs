/*
 * Shows a short speech bubble above an NPC. Awake finds and hides two template groups.
 * SetDialogInfo picks the text: the guild notice for a guild boss, or a random line for other
 * NPCs. setDialog clones the right-hand template, sizes the frame to the text and pops it in, then
 * after a delay shrinks and destroys it. One bubble at a time is held in m_DialogItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Town_NPCDialog : MonoBehaviour
{
    //图片
    GameObject m_DialogL;
    GameObject m_DialogR;

    GameObject m_DialogItem;

    Camera m_UICamera;

    public static List<string> GetResName()
    {
        return new List<string>
        {
            "BattleItem/UI_BattleDialog",
        };
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);
        m_UICamera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
        m_DialogL = transform.Find("group3").gameObject;
        m_DialogL.SetActive(false);
        m_DialogR = transform.Find("group4").gameObject;
        m_DialogR.SetActive(false);
    }

    void OnDestroy()
    {
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    public void SetDialogInfo(tbl_NpcInfo npcInfo, Vector3 pos)
    {
        if (npcInfo.GuildBoss)
        {
            string notice = PlayerData.GuildInfo.Notice;
            // An empty notice shows no bubble.
            if (notice.Length > 0)
            {
                setDialog(notice, pos);
            }
        }
        else
        {
            // Random.Range with int bounds excludes the upper bound, so any index of Dialogue2 can
            // be picked.
            int id = npcInfo.Dialogue2[UnityEngine.Random.Range(0, npcInfo.Dialogue2.Length)];
            setDialog(QuestWrapper.FindDialog(id).Content, pos);
        }
    }


    void setDialog(string content, Vector3 pos3d)
    {
        // A new line replaces the bubble on screen, which shrinks away first.
        if (m_DialogItem != null)
        {
            DestroyDialog(m_DialogItem);
            m_DialogItem = null;
        }
        m_DialogItem = Instantiate(m_DialogR) as GameObject;
        m_DialogItem.SetActive(true);
        m_DialogItem.transform.parent = m_DialogR.transform.parent;
        m_DialogItem.transform.localScale = m_DialogR.transform.localScale;
        m_DialogItem.transform.position = pos3d;

        Camera cam = Town_Manager.CameraCtrl.GetComponent<Camera>();

        // Keeps the bubble tracking the 3D point through the town camera and the UI camera.
        iAction.AddAction(m_DialogItem,
            new ActionUIFollow3D(2.5f, m_DialogItem.transform, cam, m_UICamera, pos3d)
            );

        GameObject group = m_DialogItem.transform.Find("dikuang1").gameObject;
        // Renamed so that the lookups of "dikuang" and "dikuang/words" below and in DestroyDialog
        // find the clone's parts.
        group.name = "dikuang";

        UILabel label = m_DialogItem.transform.Find("words1").GetComponent<UILabel>();
        label.name = "words";
        label.overflowMethod = UILabel.Overflow.ResizeHeight;
        label.pivot = UIWidget.Pivot.Left;
        label.text = content;
        label.alignment = NGUIText.Alignment.Left;

        UISprite spr = group.GetComponent<UISprite>();
        spr.pivot = UIWidget.Pivot.Bottom;
        // Width is the text width capped at 450, plus 70. Height is the text height plus 20, but
        // at least 136. Text of 300 by 50 gives 370 by 136; text of 600 by 200 gives 520 by 220.
        int w = Mathf.Min(450, (int)(label.drawingDimensions.z - label.drawingDimensions.x)) + 70;
        int h = Mathf.Max((int)(label.drawingDimensions.w - label.drawingDimensions.y) + 20, 136);
        spr.SetDimensions(w, h);

        // These parts are moved under the frame group so the scale animation below carries all of
        // them.
        m_DialogItem.transform.Find("jiantou").parent = group.transform;
        label.transform.parent = group.transform;
        Vector3 pos = label.transform.localPosition;
        pos.z = 0;
        label.transform.localPosition = pos;

        UISprite kuang = m_DialogItem.transform.Find("jiantou weiba").GetComponent<UISprite>();
        // The tail shifts by half the frame's growth beyond 60 by 136, using integer division. A
        // 370 by 136 frame lowers its x by 155 and leaves y unchanged.
        kuang.transform.localPosition -= new Vector3((w - 60) / 2, (h - 136) / 2, 0);
        kuang.transform.parent = group.transform;

        UISprite leftKang = m_DialogItem.transform.Find("jiantou1 weiba").GetComponent<UISprite>();
        leftKang.transform.parent = group.transform;
        leftKang.gameObject.SetActive(false);

        UIManager.SetDepth(m_DialogItem);

        // The frame starts at zero size and grows to full size over 0.2 seconds.
        group.transform.localScale = Vector3.zero;
        iAction.AddAction(group.gameObject,
            new ActionScaleTo(0.2f, Vector3.one)
            );

        label = m_DialogItem.transform.Find("dikuang/words").GetComponent<UILabel>();
        label.transform.localPosition += new Vector3(30, 0, 0);
        m_DialogItem.transform.Find("dikuang/jiantou").gameObject.SetActive(false);

        // After a 2 second interval the bubble closes itself.
        iAction.AddActionWithCallback(m_DialogItem,
            new ActionInterval(2),
            new Action_Callback(
                delegate()
                {
                    DestroyDialog(m_DialogItem);
                    m_DialogItem = null;
                })
            );
    }

    void DestroyDialog(GameObject obj)//结束对话框
    {
        // Shrinks the frame to zero over 0.1 seconds, and only then destroys the whole bubble.
        iAction.AddActionWithCallback(obj.transform.Find("dikuang").gameObject,
            new ActionScaleTo(0.1f, Vector3.zero),
            new Action_Callback(
                delegate()
                {
                    GameObject.Destroy(obj);
                })
            );
    }
}
