/*
 * Shows a confirmation panel before a consignation starts. It lists the basic rewards on one row
 * and every extra reward slot on a second row, and greys out and marks as not activated any slot
 * the caller's bitmask does not select. Initdata fills the cells and stores the callback. OK
 * invokes that callback and then destroys the panel, while Cancel, Back and Escape destroy it
 * without calling the callback. Each cell's id and count are recorded in parallel lists that
 * OnPress reads to show an item tip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class UI_EntrustStartConfirm : MonoBehaviour 
{
    /// <summary>
    /// Holds the cloned cells in creation order, index-aligned with m_ItemIds and m_ItemNums.
    /// </summary>
    List<GameObject> m_ItemObjs = new List<GameObject>();
    GameObject m_ItemObj = null;
    Vector3 m_RowOffset;
    Vector3 m_ColOffset;
    List<int> m_ItemIds = new List<int>();
    List<int> m_ItemNums = new List<int>();

    UILabel m_uiLabelExTag;
    UILabel m_uiLabelTime;

    /// <summary>
    /// Set by Initdata. When no callback was passed it is null, and OK only closes the panel.
    /// </summary>
    private Action m_Callback;

    void Awake()
    {
        UICommon.ScreenAutoFit(this.gameObject);
        UIManager.GrayShade(-1, this.gameObject);

        GameObject btnReturn = transform.Find("back").gameObject;
        UIEventListener.Get(btnReturn).onClick = (GameObject obj) =>
        {
            returnBack();
        };

        GameObject btnOK = transform.Find("ok/ok_btn").gameObject;
        UIEventListener.Get(btnOK).onClick = (GameObject obj) =>
        {
            // The callback runs before the panel is destroyed.
            if (m_Callback != null)
            {
                m_Callback();
            }
            UIManager.DestroyEntrustStartConfirm();
        };

        UILabel lableOK = transform.Find("ok/ok_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(lableOK, 2, Color.black, "FZHTJW");

        GameObject btnCancel = transform.Find("cancel/cancel_btn").gameObject;
        UIEventListener.Get(btnCancel).onClick = (GameObject obj) =>
        {
            UIManager.DestroyEntrustStartConfirm();
        };

        UILabel lableCancel = transform.Find("cancel/cancel_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(lableCancel, 2, Color.black, "FZHTJW");

        UILabel title = transform.Find("info/title").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(title,2, Color.black,"FZHTJW");

        UILabel uiLabelTag = transform.Find("info/base_tag").GetComponent<UILabel>();
        m_uiLabelExTag = transform.Find("info/ex_tag").GetComponent<UILabel>();
        m_ItemObj = transform.Find("item").gameObject;
        m_ItemObj.SetActive(false);

        // Column and row steps, measured from the col_pos and row_pos markers relative to the
        // hidden template.
        m_ColOffset = new Vector3(transform.Find("col_pos").localPosition.x - m_ItemObj.transform.localPosition.x, 0, 0);
        m_RowOffset = new Vector3(0, transform.Find("row_pos").localPosition.y - m_ItemObj.transform.localPosition.y, 0);
        UILabel uiNum = transform.Find("item/num").GetComponent<UILabel>();
        uiNum.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiNum.pivot = UIWidget.Pivot.Right;
        uiNum.alignment = NGUIText.Alignment.Right;
        // The time label is nudged 7 units left and anchored on its left, so resized text grows to
        // the right.
        m_uiLabelTime = transform.Find("info/time").GetComponent<UILabel>();
        m_uiLabelTime.transform.localPosition += new Vector3(-7, 0, 0);
        m_uiLabelTime.pivot = UIWidget.Pivot.Left;
        m_uiLabelTime.alignment = NGUIText.Alignment.Left;
        m_uiLabelTime.overflowMethod = UILabel.Overflow.ResizeFreely;
        NGuiHelper.NGuiRebindFont(m_uiLabelTime.transform, "Fonts/FZYHJT");

        NGuiHelper.NGuiRebindFont(transform.Find("info/diamond_tag"), "Fonts/FZYHJT");

        // The icon is sized to 78 by 78 before the collider is added, so the collider matches the
        // icon and every clone copies both.
        UISprite icon = transform.Find("item/icon").GetComponent<UISprite>();
        icon.SetDimensions(78, 78);
        icon.gameObject.AddComponent<BoxCollider>().size = new Vector3(icon.width, icon.height, 1);
    }

    // Use this for initialization
    void Start()
    {
    }

    void returnBack()
    {
        UIManager.DestroyEntrustStartConfirm();
    }


    // Update is called once per frame
    void Update()
    {
        UIManager.SetEscapeCallback<UI_EntrustStartConfirm>(() =>
        {
            returnBack();
        });
    }

    /// <summary>
    /// rewardIndex is a bitmask of extra reward slots, not an index: bit i set means slot i is
    /// shown as activated.
    /// </summary>
    public void Initdata(PELVATIA_Consignation consignation, int rewardIndex, Action callback = null)
    {
        m_Callback = callback;
        tbl_ConsignationInfo mConsignationInfo = GameData.GetConsignationInfo(consignation.ID);
        // Times under 60 minutes are shown in minutes. Longer times are shown in hours, truncated
        // to one decimal by integer maths: 90 gives 900 / 60 = 15 and then 1.5, while 100 gives 16
        // and then 1.6.
        if (mConsignationInfo.HangTime < 60)
        {
            m_uiLabelTime.text = string.Format(GameData.GetLocalText("UI_EntrustStartConfirm", "needMinute"), mConsignationInfo.HangTime);
        }
        else
        {
            m_uiLabelTime.text = string.Format(GameData.GetLocalText("UI_EntrustStartConfirm", "needHour"), mConsignationInfo.HangTime * 10 / 60 / 10.0f);
        }

        // DropTime is read at the same index as BasicReward, so it must be at least as long.
        // Skipping a -1 reward also skips its DropTime entry.
        int[] BasicReward = mConsignationInfo.BasicReward;
        int[] DropTime = mConsignationInfo.DropTime;
        int itemIndex = 0;
        for (int i = 0; i < BasicReward.Length; i++)
        {
            if (BasicReward[i] == -1)
            {
                continue;
            }
            GameObject obj = UnityEngine.Object.Instantiate(m_ItemObj) as GameObject;
            obj.transform.parent = m_ItemObj.transform.parent;
            obj.transform.localScale = UnityEngine.Vector3.one;
            obj.transform.localPosition = m_ItemObj.transform.localPosition + itemIndex * m_ColOffset;
            obj.SetActive(true);
            // Basic cells hide both the shade and the not-activated label.
            obj.transform.Find("shade").gameObject.SetActive(false);
            obj.transform.Find("weijihuo").gameObject.SetActive(false);
            itemIndex++;
            tbl_ConsignationReward mConsignationReward = GameData.GetConsignationReward(BasicReward[i]);
            //显示
            UISprite icon = obj.transform.Find("icon").GetComponent<UISprite>();
            NGuiHelper.ChangeIconByID(icon, mConsignationReward.LookID);
            UISprite frame = obj.transform.Find("frame").GetComponent<UISprite>();
            NGuiHelper.ChangeSmallFrameByID(frame, mConsignationReward.LookID);
            UILabel num = obj.transform.Find("num").GetComponent<UILabel>();
            // The shown count is drops times the per-drop amount. For example, DropTime 3 with
            // RewardInfo[1] of 20 shows X60.
            num.text = "X" + DropTime[i] * mConsignationReward.RewardInfo[1];

            UISprite icon_bg = obj.transform.Find("icon_bg").GetComponent<UISprite>(); 
            NGuiHelper.ChangeIconBackground(icon_bg, mConsignationReward.LookID);

            m_ItemIds.Add(mConsignationReward.LookID);
            m_ItemNums.Add(mConsignationReward.RewardInfo[1] * DropTime[i]);
            UIEventListener.Get(icon.gameObject).onPress = OnPress;
            m_ItemObjs.Add(obj);
        }
        // Reset to count extra cells. Every slot whose Condition is not -1 gets a cell, whether it
        // is activated or not.
        itemIndex = 0;
        if (consignation.ExReward != null)
        {
            for (int i = 0; i < consignation.ExReward.Length; i++)
            {
                if (consignation.Condition[i] == -1)
                {
                    continue;
                }

                GameObject obj = UnityEngine.Object.Instantiate(m_ItemObj) as GameObject;
                obj.transform.parent = m_ItemObj.transform.parent;
                obj.transform.localScale = UnityEngine.Vector3.one;
                obj.transform.localPosition = m_ItemObj.transform.localPosition + m_RowOffset + itemIndex * m_ColOffset;
                obj.SetActive(true);

                GameObject lblWeiJiHuoEx = obj.transform.Find("weijihuo").gameObject;
                lblWeiJiHuoEx.SetActive(true);
                NGuiHelper.NGuiRebindFont(lblWeiJiHuoEx.transform, "Fonts/FZYHJT");

                tbl_ConsignationReward mConsignationReward = GameData.GetConsignationReward(consignation.ExReward[i]);
                // For example, a mask of 6 (binary 110) activates slots 1 and 2 and greys out slot
                // 0.
                bool enableExReward = (rewardIndex & (1 << i)) != 0 ? true : false;
                if (enableExReward == false)
                {
                    // Inactive slots get the localized not-activated text in red, with dimmed icon
                    // colours.
                    lblWeiJiHuoEx.GetComponent<UILabel>().text = GameData.GetLocalText("UI_EntrustStartConfirm", "noActivate");
                    lblWeiJiHuoEx.GetComponent<UILabel>().color = new Color(255 / 255.0f, 42 / 255.0f, 42 / 255.0f);
                    obj.transform.Find("icon_bg").GetComponent<UISprite>().color = new Color(0.5f, 0.25f, 0.5f);
                    obj.transform.Find("icon").GetComponent<UISprite>().color = new Color(0.5f, 0.5f, 0.5f);
                    obj.transform.Find("shade").gameObject.SetActive(false);
                }
                else
                {
                    lblWeiJiHuoEx.GetComponent<UILabel>().text = "";
                    lblWeiJiHuoEx.GetComponent<UILabel>().color = new Color(60 / 255.0f, 1.0f, 0.0f);
                    obj.transform.Find("shade").gameObject.SetActive(false);
                }

                itemIndex++;
                //显示
                UISprite icon = obj.transform.Find("icon").GetComponent<UISprite>();
                NGuiHelper.ChangeIconByID(icon, mConsignationReward.LookID);
                UISprite frame = obj.transform.Find("frame").GetComponent<UISprite>();
                NGuiHelper.ChangeSmallFrameByID(frame, mConsignationReward.LookID);

                UISprite icon_bg = obj.transform.Find("icon_bg").GetComponent<UISprite>();
                NGuiHelper.ChangeIconBackground(icon_bg, mConsignationReward.LookID);

                // The mask is applied to the shade only for reward looks in these two id ranges.
                UISprite shade = obj.transform.Find("shade").GetComponent<UISprite>();
                if ((mConsignationReward.LookID > 52000 && mConsignationReward.LookID < 52600) || (mConsignationReward.LookID >= 51166 && mConsignationReward.LookID <= 51223))
                {
                    NGuiHelper.SetSpriteMask2(shade, "mask_Sprite");
                }

                // Inactive slots record 1 for these three looks and the per-drop amount for all
                // others. That value only reaches the press tip, because their count label is
                // hidden.
                int number = 0;
                if (mConsignationReward.LookID == 56300 || mConsignationReward.LookID == 56301 || mConsignationReward.LookID == 56302)
                {
                    number = 1;
                }
                else
                {
                    number = mConsignationReward.RewardInfo[1];
                }

                UILabel num = obj.transform.Find("num").GetComponent<UILabel>();
                // Activated slots replace the value with the amount times the table's
                // ExRewardNumber[i].
                if (enableExReward)
                {
                    number = mConsignationReward.RewardInfo[1] * GameData.GetConsignationInfo(consignation.ID).ExRewardNumber[i];
                    num.text = "X" + number;
                }
                else
                {
                    num.gameObject.SetActive(false);
                }
                m_ItemIds.Add(mConsignationReward.LookID);
                m_ItemNums.Add(number);
                UIEventListener.Get(icon.gameObject).onPress = OnPress;
                m_ItemObjs.Add(obj);
            }
        }
        // Hides the extra heading only when no slot had a Condition other than -1.
        if (itemIndex == 0)
        {
            m_uiLabelExTag.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows a simple tip with the pressed cell's recorded id and count. Releasing the press hides
    /// the tip.
    /// </summary>
    void OnPress(GameObject go, bool state)
    {
        for (int i = 0; i < m_ItemObjs.Count; i++)
        {
            GameObject iconObj = m_ItemObjs[i].transform.Find("icon").gameObject;
            if (go == iconObj && state)
            {
                UI_PicTips.ShowSimpleTips(go, m_ItemIds[i], m_ItemNums[i],
                    PicTipsBgType.HorizontalBottomLeft, new Vector3(-35, 9, 0));
                break;
            }
        }
        if (state == false)
        {
            UI_PicTips.OffTips();
        }
    }

    /// <summary>
    /// Lists only this panel's own asset, which OnDestroy releases after removing the panel from
    /// the manager.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>() { "Entrust/UI_EntrustStartConfirm" };
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_EntrustStartConfirm>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
}
