/*
 * Runs a world-boss buff shop with five slots. Awake builds the slots by cloning one template
 * item, and InitData fills them from a list of buff IDs plus the index of the one slot that costs
 * nothing. SetItemInfo draws each slot against the active-buff list taken from UI_WorldBoss and
 * attaches a click handler only to slots whose buff is not active. A click goes through BtnClick
 * to BuyBossBuff, which checks diamonds and active state and then sends the purchase request. On
 * success it adds the buff to the world boss and redraws every slot through ResetData.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_ActiveBuff : MonoBehaviour {
    private GameObject m_BtnBack;
    private GameObject m_ObjItem;
    private List<GameObject> m_ItemList = new List<GameObject>();
    private int m_FreeIndex;
    private List<int> m_ActiveBuff;

    private int[] m_BuffList;

    /// <summary>
    /// OnDestroy releases these same paths, so the assets loaded for this panel and the ones
    /// released come from one list.
    /// </summary>
    public static List<string> GetResName() {
        List<string> resNameList = new List<string>();
        resNameList.Add("WorldBoss/UI_ActiveBuff");
        return resNameList;
    }

    void OnDestroy() {
        UIManager.RemoveDict<UI_ActiveBuff>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake() {
        UICommon.ScreenAutoFit(gameObject);
        UIManager.GrayShade(-1, gameObject);
        m_BtnBack = transform.Find("guanbi").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        UILabel lable = transform.Find("shishishanghai").GetComponent<UILabel>();
        m_ObjItem = transform.Find("xinxi").gameObject;
        // The collider lets the item receive the clicks that SetItemInfo wires up, and the clones
        // made below copy it.
        m_ObjItem.AddComponent<BoxCollider>().size = new Vector3(150f, 205, 1);
        UISprite freeSprite = m_ObjItem.transform.Find("mianfeibg/duandai_hong").GetComponent<UISprite>();
        // The free ribbon and the tag start hidden, and SetItemInfo turns them back on only for
        // the recommended or free slot.
        freeSprite.gameObject.SetActive(false);
        m_ObjItem.transform.Find("tuijian").gameObject.SetActive(false);
        m_ItemList.Add(m_ObjItem);
        // Clones are spaced by the gap between the template and the xinxi_pos marker. With the
        // template at x 0 and the marker at 160, the slots land at 0, 160, 320, 480 and 640.
        float Xoffset = transform.Find("xinxi_pos").localPosition.x - m_ObjItem.transform.localPosition.x;
        for (int i = 1; i <= 4; ++i) {
            GameObject item = Instantiate(m_ObjItem) as GameObject;
            item.transform.parent = m_ObjItem.transform.parent;
            item.transform.localPosition = m_ObjItem.transform.localPosition + new Vector3(Xoffset * i, 0, 0);
            item.transform.localScale = Vector3.one;
            item.name = "xinxi" + i;
            m_ItemList.Add(item);
        }

        GameObject bg = transform.Find("bg").gameObject;
        bg.AddComponent<BoxCollider>().size = new Vector3(836, 384, 1);
    }

    /// <summary>
    /// buffList needs at least as many entries as there are slots (five), or indexing throws. An
    /// entry of zero or less leaves that slot as Awake left it.
    /// </summary>
    public void InitData(int[] buffList, int freeIndex) {
        m_BuffList = buffList;
        m_FreeIndex = freeIndex;
        m_ActiveBuff = UI_WorldBoss.GetActiveBuff();
        for (int i = 0; i < m_ItemList.Count; ++i) {
            if (buffList[i] > 0) {
                tbl_WorldBossBuff info = GameData.GetWorldBossBuff(m_BuffList[i]);
                SetItemInfo(m_ItemList[i], info, i);
            }
        }
    }

    /// <summary>
    /// It reuses the stored list and free index, so the only new input on a redraw is the
    /// active-buff list fetched again.
    /// </summary>
    void ResetData() {
        InitData(m_BuffList, m_FreeIndex);
    }
    void BtnClick(GameObject obj) {
        if (obj == m_BtnBack) {
            Debug.Log("m_BtnBack");
            returnBack();
        } else {
            for (int i = 0; i < m_ItemList.Count; ++i) {
                if (obj == m_ItemList[i]) {
                    Debug.Log("m_ItemList:" + i);
                    BuyBossBuff(i);
                    break;
                }
            }
        }
    }

    void SetItemInfo(GameObject obj, tbl_WorldBossBuff info, int index) {
        UILabel name = obj.transform.Find("jineng").GetComponent<UILabel>();
        name.overflowMethod = UILabel.Overflow.ResizeFreely;
        name.text = info.Name;
        UILabel priceLable = obj.transform.Find("zuanshi_wenzi").GetComponent<UILabel>();
        priceLable.overflowMethod = UILabel.Overflow.ResizeFreely;
        UILabel descriptionLable = obj.transform.Find("wulishanghai").GetComponent<UILabel>();
        // Description must hold at least two strings, the effect text and its value.
        descriptionLable.text = info.Description[0];
        UILabel valueLable = obj.transform.Find("shanghai_wenzi").GetComponent<UILabel>();
        valueLable.text = info.Description[1];
        UISprite icon = obj.transform.Find("icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByLookID(icon, info.LookID);
        bool bRecommend = info.Type > 0;
        obj.transform.Find("tuijianbg").gameObject.SetActive(bRecommend);
        obj.transform.Find("mianfeibg").gameObject.SetActive(!bRecommend);
        UILabel freeTag = obj.transform.Find("tuijian").GetComponent<UILabel>();
        if (bRecommend) {
            freeTag.text = GameData.GetLocalText("UI_ActiveBuff", "recommended");
            freeTag.gameObject.SetActive(true);
        }
        else {
            // For a slot that is not recommended, the tag gets the free text but stays hidden
            // unless this is the free slot below.
            freeTag.text = GameData.GetLocalText("UI_ActiveBuff", "Free");
        }
        // The free slot moves its price label to where the diamond icon was and shows the ribbon
        // and tag.
        if (m_FreeIndex == index) {
            obj.transform.Find("mianfeibg/duandai_hong").gameObject.SetActive(true);
            obj.transform.Find("tuijian").gameObject.SetActive(true);
            obj.transform.Find("zuanshi_icon").gameObject.SetActive(false);//免费
            priceLable.text = GameData.GetLocalText("UI_ActiveBuff", "Free");
            priceLable.transform.localPosition = new Vector3(0, -64, 0);
        }
        else {
            priceLable.text = info.Price.ToString();
        }
        // An active buff overrides the price text set above, even on the free slot. It gets no
        // click handler here.
        if (m_ActiveBuff.Contains(info.ID)) {
            obj.transform.Find("zuanshi_icon").gameObject.SetActive(false);
            priceLable.text = GameData.GetLocalText("UI_ActiveBuff", "Active");
            priceLable.transform.localPosition = new Vector3(0, -64, 0);
            priceLable.color = Color.red;
        }
        else {
            UIEventListener.Get(obj).onClick = BtnClick;
        }
    }
    void returnBack() {
        UIManager.DestroyActiveBuff();
    }

    /// <summary>
    /// The escape callback is registered again every frame, so it keeps pointing at returnBack for
    /// this panel.
    /// </summary>
    void Update() {
        UIManager.SetEscapeCallback<UI_ActiveBuff>(() => {
            returnBack();
        });
    }

    void BuyBossBuff(int index) {
        tbl_WorldBossBuff info = GameData.GetWorldBossBuff(m_BuffList[index]);
        // The diamond check is skipped for the free slot, so it can be taken with too few
        // diamonds.
        if (PlayerData.Diamond < info.Price && index != m_FreeIndex) {
            UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(null);
            return;
        }
        // This check also covers slots that got a handler in an earlier draw and became active
        // later.
        if (m_ActiveBuff.Contains(info.ID)) {
            return;
        }
        // The request carries the slot index, not the buff ID.
        HttpCmd httpcmd = HttpCmd.CmdBuyBossBuff(index);
        StartCoroutine(HttpBase.SendMsg(httpcmd, (ret, strJson) => {
            Debug.Log("BuyBossBuff: " + strJson);
            if (ret == HttpResult.Success) {
                PELVATIA_CommonItem res = GameJson.ToObject<PELVATIA_CommonItem>(strJson);
                // A transport success can still carry a failing result code, which is only logged
                // and leaves the screen unchanged.
                if (res.rt == (int)HttpResult.Success) {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_ActiveBuff", "ActiveBuffSuccess"));
                    PlayerData.UpdateItemChange(res.ItemChange, strJson);
                    // The buff is added to the world boss before ResetData, so the redraw reads an
                    // updated active-buff list.
                    UIManager.GetWorldBoss().AddBuff(m_BuffList[index]);
                    ResetData();
                }
                else {
                    Debug.Log(res.err);
                }
            }
        }));
    }


}
