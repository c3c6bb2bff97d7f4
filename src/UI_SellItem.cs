/*
 * Lets the player choose how many of one held item to sell and sends the sale to the server. Awake
 * looks up the labels and wires the buttons before initData runs. Every later count change goes
 * through SetCount, the one place that clamps m_Count and recomputes the price. SellItem closes
 * the screen only when both the transport and the reply's rt code report success.
 */
using System.Collections.Generic;
using UnityEngine;

// Selling an item of the backpack (Backpack/UI_SellItem, from UI_FoodLv3's sell button): the count
// goes from 1 to all held with the minus, plus and max buttons, the price is the item's Price times
// the count, and the sale goes through CmdSellItem like UI_AutoSell's.
public class UI_SellItem : MonoBehaviour
{
    private int m_ItemId;
    private int m_Count = 1;
    private UILabel m_uiLabelCount;
    private UILabel m_uiLabelCoin;

    public static List<string> GetResName()
    {
        return new List<string>() { "Backpack/UI_SellItem" };
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);
        UIManager.GrayShade(-1, gameObject, 0.7f);
        m_uiLabelCount = transform.Find("count").GetComponent<UILabel>();
        m_uiLabelCoin = transform.Find("gold").GetComponent<UILabel>();
        // Back and cancel both only close the screen; nothing is sold.
        UIEventListener.Get(transform.Find("back").gameObject).onClick = (GameObject btn) => { UIManager.DestroySellItem(); };
        UIEventListener.Get(transform.Find("cancel_btn").gameObject).onClick = (GameObject btn) => { UIManager.DestroySellItem(); };
        UIEventListener.Get(transform.Find("ok_btn").gameObject).onClick = (GameObject btn) => { SellItem(); };
        UIEventListener.Get(transform.Find("minus").gameObject).onClick = (GameObject btn) => { SetCount(m_Count - 1); };
        UIEventListener.Get(transform.Find("plus").gameObject).onClick = (GameObject btn) => { SetCount(m_Count + 1); };
        // Asks for the full held count; SetCount still clamps it, so holding none leaves the count
        // at 1.
        UIEventListener.Get(transform.Find("max").gameObject).onClick = (GameObject btn) => { SetCount(ItemWrapper.GetItemCount(m_ItemId)); };
    }

    void Update()
    {
        // Set again on every frame while this screen exists.
        UIManager.SetEscapeCallback<UI_SellItem>(() => { UIManager.DestroySellItem(); });
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_SellItem>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    public void initData(int itemId)
    {
        // Must be set before SetCount below, which looks the item up by this id.
        m_ItemId = itemId;
        NGuiHelper.ChangeIconByID(transform.Find("item/icon").GetComponent<UISprite>(), itemId);
        NGuiHelper.ChangeSmallFrameByID(transform.Find("item/frame").GetComponent<UISprite>(), itemId);
        transform.Find("item/name").GetComponent<UILabel>().text = ResWrapper.GetName(itemId, false);
        transform.Find("item/num").GetComponent<UILabel>().text = ItemWrapper.GetItemCount(itemId).ToString();
        SetCount(1);
    }

    void SetCount(int count)
    {
        // Holding 5, a request of 7 gives 5 and 0 gives 1; holding 0, the upper bound is Max(1, 0)
        // = 1, so the count stays 1.
        m_Count = Mathf.Clamp(count, 1, Mathf.Max(1, ItemWrapper.GetItemCount(m_ItemId)));
        m_uiLabelCount.text = m_Count.ToString();
        // With a Price of 30 and a count of 4, the label shows 120.
        m_uiLabelCoin.text = (ItemWrapper.FindItemInfo(m_ItemId).Price * m_Count).ToString();
    }

    void SellItem()
    {
        // Worked out before the request and captured by the callback, so the hint shows the total
        // for the count that was sent.
        int price = ItemWrapper.FindItemInfo(m_ItemId).Price * m_Count;
        List<PELVATIA_MailItem> items = new List<PELVATIA_MailItem>() { new PELVATIA_MailItem(m_ItemId, m_Count) };
        HttpCmd cmd = HttpCmd.CmdSellItem(GameJson.ToJson(items));
        StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("SellItem: " + strJson);
            // A failed transport does nothing beyond the log above.
            if (ret == HttpResult.Success)
            {
                PELVATIA_EquipBadge rt = GameJson.ToObject<PELVATIA_EquipBadge>(strJson);
                if (rt.rt == (int)HttpResult.Success)
                {
                    Tools.PlaySoundByObjPath("SellItem");
                    PlayerData.UpdateItemChange(rt.ItemChange, strJson);
                    UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_AutoSell", "successSoldOut"), price));
                    if (UIManager.UIExist<UI_BackpackList>())
                    {
                        UIManager.GetBackpackList().ResetUI();
                    }
                    UIManager.DestroySellItem();
                }
                else
                {
                    // The screen stays open, so the sale can be tried again.
                    Debug.Log(rt.err);
                }
            }
        }));
    }
}
