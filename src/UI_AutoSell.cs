/*
 * Shows a confirmation panel listing the items from ItemWrapper.GetAutoItems with their total sale
 * price, and sells them all in one server request when confirmed. Awake finds the buttons and the
 * hidden template row and measures the row spacing. Start then runs InitData, which clones one row
 * per item, sums the price and stores each icon in m_IconObjs at the same index as its item in
 * m_Items. OnPress relies on that shared index to show a tip for the pressed icon. A successful
 * sale applies the item changes, refreshes the shop and destroys the panel; back, cancel and
 * escape close it without selling.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_AutoSell : MonoBehaviour
{
    /// <summary>
    /// 返回按钮
    /// </summary>
    private GameObject m_BtnBack;
    /// <summary>
    /// 确定按钮
    /// </summary>
    private GameObject m_BtnOK;
    /// <summary>
    /// 确定取消
    /// </summary>
    private GameObject m_BtnCancel;
    /// <summary>
    /// 道具对象
    /// </summary>
    private GameObject m_ItemObj;
    /// <summary>
    /// 道具偏移
    /// </summary>
    private Vector3 m_Offset;
    
    /// <summary>
    /// 价格
    /// </summary>
    private UILabel m_uiLabelCoin;

    /// <summary>
    /// Items to sell, as returned by ItemWrapper.GetAutoItems; the whole list is also serialized as
    /// the sell request body.
    /// </summary>
    private List<PELVATIA_MailItem> m_Items;
    /// <summary>
    /// Icons of the cloned rows; index i belongs to m_Items[i], which is how OnPress finds the
    /// pressed item.
    /// </summary>
    private List<GameObject> m_IconObjs = new List<GameObject>();
    /// <summary>
    /// Total computed in InitData; it is shown on the coin label and in the success hint after
    /// selling.
    /// </summary>
    private int m_Price;

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);
        UIManager.GrayShade(-1, gameObject, 0.7f);

        m_BtnBack = transform.Find("back").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        m_BtnOK = transform.Find("ok_btn").gameObject;
        UIEventListener.Get(m_BtnOK).onClick = BtnClick;

        UILabel label_ok = transform.Find("ok_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(label_ok, 2, Color.black, "FZHTJW");

        m_BtnCancel = transform.Find("cancel_btn").gameObject;
        UIEventListener.Get(m_BtnCancel).onClick = BtnClick;

        UILabel label_cancel = transform.Find("cancel_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(label_cancel, 2, Color.black, "FZHTJW");

        UILabel label_tag = transform.Find("tag").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(label_tag, 2, Color.black, "FZHTJW");

        m_uiLabelCoin = transform.Find("gold").GetComponent<UILabel>();
        m_uiLabelCoin.alignment = NGUIText.Alignment.Left;
        m_uiLabelCoin.pivot = UIWidget.Pivot.Left;
        m_uiLabelCoin.overflowMethod = UILabel.Overflow.ResizeFreely;

        UILabel label_num = transform.Find("item/num").GetComponent<UILabel>();
        label_num.alignment = NGUIText.Alignment.Right;
        label_num.pivot = UIWidget.Pivot.Right;
        label_num.overflowMethod = UILabel.Overflow.ResizeFreely;

        m_ItemObj = transform.Find("item").gameObject;
        // The template row stays hidden; only its clones from InitData are shown.
        m_ItemObj.SetActive(false);
        // Horizontal step between rows, taken as the x distance from the template row to the "pos"
        // marker. For example, template x = -200 and pos x = -100 give an offset of 100, so row i
        // sits at x = -200 + 100·i.
        m_Offset = new Vector3(transform.Find("pos").localPosition.x - m_ItemObj.transform.localPosition.x, 0, 0);
    }

    void Start()
    {
        InitData();
    }

    private void returnBack()
    {
        UIManager.DestroyAutoSell();
    }

    void Update()
    {
        // Re-registered every frame so that escape closes this panel while it exists.
        UIManager.SetEscapeCallback<UI_AutoSell>(() => { returnBack(); });
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    private void InitData()
    {
        // Start calls this after Awake, so the template row, offset and coin label are already
        // found.
        m_Items = ItemWrapper.GetAutoItems();
        m_Price = 0;
        for (int i = 0; i < m_Items.Count; i++)
        {
            // Unit price times count; for example, items priced 50 ×3 and 20 ×2 give 150 + 40 =
            // 190.
            m_Price += ItemWrapper.FindItemInfo(m_Items[i].id).Price * m_Items[i].count;

            GameObject obj = Instantiate(m_ItemObj) as GameObject;
            obj.transform.parent = m_ItemObj.transform.parent;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = m_ItemObj.transform.localPosition + i * m_Offset;
            obj.SetActive(true);

            UISprite spr_icon = obj.transform.Find("icon").GetComponent<UISprite>();
            NGuiHelper.ChangeIconByID(spr_icon, m_Items[i].id);
            UISprite spr_frame = obj.transform.Find("frame").GetComponent<UISprite>();
            NGuiHelper.ChangeSmallFrameByID(spr_frame, m_Items[i].id);
            UILabel label_num = obj.transform.Find("num").GetComponent<UILabel>();
            label_num.text = "X" + m_Items[i].count;


            // The collider sized to the sprite lets the icon receive presses; the icon is then
            // recorded at the same index as its item.
            spr_icon.gameObject.AddComponent<BoxCollider>().size = new Vector3(spr_icon.width, spr_icon.height, 1);
            UIEventListener.Get(spr_icon.gameObject).onPress = OnPress; 
            m_IconObjs.Add(spr_icon.gameObject);
        }
        m_uiLabelCoin.text = m_Price.ToString();
    }

    private void SellItem()
    {
        HttpCmd cmd = HttpCmd.CmdSellItem(GameJson.ToJson(m_Items));
        StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("StarUp: " + strJson);

            // Only a transport success is handled; any other result does nothing and leaves the
            // panel open.
            if (ret == HttpResult.Success)
            {
                PELVATIA_EquipBadge rt = GameJson.ToObject<PELVATIA_EquipBadge>(strJson);
                // The rt field holds the server's result code; a non-success code only logs err.
                if (rt.rt == (int)HttpResult.Success)
                {
                    Tools.PlaySoundByObjPath("SellItem");//出售音效
                    // Shop resources are loaded first so that GetShop in the callback can refresh
                    // the shop. The item changes are then applied, the hint shows m_Price, and
                    // this panel is destroyed last.
                    StartCoroutine(
                        UICommon.LoadUIRes(UI_Shop.GetResName(),() =>
                        {
                            PlayerData.UpdateItemChange(rt.ItemChange, strJson);
                            UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_AutoSell", "successSoldOut"), m_Price));
                            UIManager.GetShop().InitData(-1);
                            UIManager.DestroyAutoSell();
                        }));
                }
                else
                {
                    Debug.Log(rt.err);
                }
            }
        }));
    }

    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack || obj == m_BtnCancel)
        {
            returnBack();
        }
        else if (obj == m_BtnOK)
        {
            SellItem();
        }
    }

    void OnPress(GameObject go, bool state)
    {
        for (int i = 0; i < m_IconObjs.Count; i++)
        {
            // Only a press down on one of the recorded icons opens a tip.
            if (go == m_IconObjs[i] && state == true)
            {
                PicTipsBgType bgType = PicTipsBgType.HorizontalBottomLeft;
                Vector3 vecPos = new Vector3(-35, 0, 0);

                float posX = m_IconObjs[i].transform.position.x;
                float posY = m_IconObjs[i].transform.position.y;
                // Picks the tip background from the icon's world-space quadrant and shifts it 35
                // units toward that side. For example, x = 0.4 and y = -0.2 give
                // HorizontalBottomRight with offset (35, 0, 0); the defaults above match the
                // bottom-left case.
                if (posX <= 0 && posY <= 0)
                {
                    bgType = PicTipsBgType.HorizontalBottomLeft;
                    vecPos = new Vector3(-35, 0, 0);
                }
                else if (posX > 0 && posY <= 0)
                {
                    bgType = PicTipsBgType.HorizontalBottomRight;
                    vecPos = new Vector3(35, 0, 0);
                }
                else if (posX <= 0 && posY > 0)
                {
                    bgType = PicTipsBgType.HorizontalTopLeft;
                    vecPos = new Vector3(-35, 0, 0);
                }
                else if (posX > 0 && posY > 0)
                {
                    bgType = PicTipsBgType.HorizontalTopRight;
                    vecPos = new Vector3(35, 0, 0);
                }


                UI_PicTips.ShowSimpleTips(m_IconObjs[i], m_Items[i].id, m_Items[i].count, bgType, vecPos);
            }
        }
        // Any release, on whichever object, closes the tip.
        if (state == false)
        {
            UI_PicTips.OffTips();
        }
    }

    public static List<string> GetResName()
    {
        return new List<string>() {  
	        "Shop/UI_AutoSell",
        };
    }

    void OnDestroy()
    {
        // Unregisters this panel from UIManager and releases the prefab named in GetResName.
        UIManager.RemoveDict<UI_AutoSell>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
}
