using System.Collections.Generic;
using UnityEngine;

// The backpack (Backpack/UI_BackpackList), opened from the main screen's bag button: the player's
// items in one tab per ITEM_TYPE. A tapped item is used (boxes give their rewards through
// UI_OpenItem's lists, soul boxes open the soul choice), or shown in UI_FoodLv3 with its sell,
// drop and combine buttons. Opened to pick a gem (BACKPACK_FROM_UI.EQUIP_GEM, EQUIP_GEM_COMBINE)
// it lists only gems, and the gem tapped goes into the equipment's slot or to the gem level-up.
public class UI_BackpackList : MonoBehaviour
{
    private BACKPACK_FROM_UI m_From = BACKPACK_FROM_UI.NONE;
    private int m_Tab = (int)ITEM_TYPE.USE;
    private List<GameObject> m_Tabs = new List<GameObject>();
    private GameObject m_ItemObj;
    private Vector3 m_OffsetX;
    private Vector3 m_OffsetY;
    private int m_ColCount = 5;
    private List<GameObject> m_ItemObjs = new List<GameObject>();

    public static List<string> GetResName()
    {
        return new List<string>() { "Backpack/UI_BackpackList" };
    }

    // The red point of a box: the player holds one.
    public static bool CheckBoxPoint(int id)
    {
        return ItemWrapper.GetItemCount(id) > 0;
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);
        UIManager.CreateUIBg(-1, gameObject);
        UIEventListener.Get(transform.Find("back").gameObject).onClick = (GameObject btn) => { returnBack(); };
        for (int i = 0; i < (int)ITEM_TYPE.MAX; i++)
        {
            GameObject tab = transform.Find("tab" + i).gameObject;
            int type = i;
            UIEventListener.Get(tab).onClick = (GameObject btn) =>
            {
                m_Tab = type;
                ResetUI();
            };
            m_Tabs.Add(tab);
        }
        m_ItemObj = transform.Find("items/item").gameObject;
        m_ItemObj.SetActive(false);
        m_OffsetX = new Vector3(transform.Find("items/pos1").localPosition.x - m_ItemObj.transform.localPosition.x, 0, 0);
        m_OffsetY = new Vector3(0, transform.Find("items/pos2").localPosition.y - m_ItemObj.transform.localPosition.y, 0);
    }

    void Update()
    {
        UIManager.SetEscapeCallback<UI_BackpackList>(() => { returnBack(); });
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_BackpackList>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void returnBack()
    {
        UIManager.ReturnLastUI(this, null, true);
    }

    public void InitUI(BACKPACK_FROM_UI from)
    {
        m_From = from;
        if (from == BACKPACK_FROM_UI.EQUIP_GEM || from == BACKPACK_FROM_UI.EQUIP_GEM_COMBINE)
        {
            m_Tab = (int)ITEM_TYPE.GEM;
        }
        ResetUI();
    }

    // Rebuilds the icons of the current tab from the player's items, by the items' Priority.
    public void ResetUI()
    {
        for (int i = 0; i < m_ItemObjs.Count; i++)
        {
            Destroy(m_ItemObjs[i]);
        }
        m_ItemObjs.Clear();
        bool gemOnly = m_From == BACKPACK_FROM_UI.EQUIP_GEM || m_From == BACKPACK_FROM_UI.EQUIP_GEM_COMBINE;
        for (int i = 0; i < m_Tabs.Count; i++)
        {
            m_Tabs[i].SetActive(!gemOnly || i == (int)ITEM_TYPE.GEM);
        }

        List<tbl_ItemInfo> items = new List<tbl_ItemInfo>();
        foreach (KeyValuePair<int, int> pair in PlayerData.MultiItems)
        {
            tbl_ItemInfo info = ItemWrapper.FindItemInfo(pair.Key);
            if (pair.Value > 0 && info != null && info.Type == m_Tab)
            {
                items.Add(info);
            }
        }
        items.Sort((a, b) => a.Priority != b.Priority ? a.Priority.CompareTo(b.Priority) : a.ID.CompareTo(b.ID));

        for (int i = 0; i < items.Count; i++)
        {
            int id = items[i].ID;
            GameObject obj = Instantiate(m_ItemObj) as GameObject;
            obj.name = id.ToString();
            obj.transform.parent = m_ItemObj.transform.parent;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = m_ItemObj.transform.localPosition + (i % m_ColCount) * m_OffsetX + (i / m_ColCount) * m_OffsetY;
            obj.SetActive(true);
            NGuiHelper.ChangeIconByID(obj.transform.Find("icon").GetComponent<UISprite>(), id);
            NGuiHelper.ChangeSmallFrameByID(obj.transform.Find("frame").GetComponent<UISprite>(), id);
            obj.transform.Find("num").GetComponent<UILabel>().text = ItemWrapper.GetItemCount(id).ToString();
            UIEventListener.Get(obj).onClick = (GameObject btn) => { ItemClick(id); };
            m_ItemObjs.Add(obj);
        }
    }

    void ItemClick(int id)
    {
        if (m_From == BACKPACK_FROM_UI.EQUIP_GEM)
        {
            GemOn(id);
        }
        else if (m_From == BACKPACK_FROM_UI.EQUIP_GEM_COMBINE)
        {
            StartCoroutine(UICommon.LoadUIRes(UI_GemLevelUp.GetResName(), () =>
            {
                UIManager.GetGemLevelUp().InitData(id, true);
            }));
        }
        else if (ItemWrapper.FindItemInfo(id).Type == (int)ITEM_TYPE.USE && (GameData.GetSoulBoxInfoByID(id).Count > 0 || GameData.GetItemConfigByID(id) != null))
        {
            if (GameData.GetSoulBoxInfoByID(id).Count > 0)
            {
                StartCoroutine(UICommon.LoadUIRes(UI_PlayerHead.GetResName(), () =>
                {
                    UIManager.GetPlayerHead().Init(PlayerHeadOpenType.SoulBox, id);
                }));
            }
            else
            {
                UseItem(id);
            }
        }
        else
        {
            StartCoroutine(UICommon.LoadUIRes(UI_FoodLv3.GetResName(), () =>
            {
                UIManager.GetFoodLv3().InitBackpackData(id);
            }));
        }
    }

    // Uses one item (a soul box or an item of item_config); the rewards of a box (BoxItem as id/count pairs) are
    // shown page by page, the stamina and skill points come back as the potion's and the skill book's replies.
    void UseItem(int id)
    {
        HttpCmd cmd = HttpCmd.CmdUseItem(id, 1);
        StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("CmdUseItem: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_OpenBox result = GameJson.ToObject<PELVATIA_OpenBox>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(result.ItemChange, strJson);
                    PlayerData.PvEPower = GameJson.ToObject<PELVATIA_UseStrPotion>(strJson).CurPvEPower;
                    PlayerData.SkillPoint = GameJson.ToObject<PELVATIA_BuySkillPoint>(strJson).SkillPoint;
                    if (result.BoxItem != null && result.BoxItem.Length > 1)
                    {
                        for (int i = 0; i + 1 < result.BoxItem.Length; i += 2)
                        {
                            UI_OpenItem.s_ItemIDs.Add(result.BoxItem[i]);
                            UI_OpenItem.s_Nums.Add(result.BoxItem[i + 1]);
                        }
                        UI_ConfirmDialog.RewardDialogByOpenBoxs();
                    }
                    ResetUI();
                }
            }
        }));
    }

    // Puts the gem into the slot of the equipment open in UI_EquipPowerUp, then goes back there.
    void GemOn(int gemID)
    {
        int equipIndex = UI_EquipPowerUp.m_EquipIndex;
        HttpCmd cmd = HttpCmd.CmdGemOn(equipIndex, gemID);
        StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("GemOn: " + strJson);
            PELVATIA_CommonItem result = GameJson.ToObject<PELVATIA_CommonItem>(strJson);
            if (ret == HttpResult.Success)
            {
                PlayerData.UpdateItemChange(result.ItemChange, strJson);
                NTM_Equipment equip = EquipWrapper.GetPlayerEquipByIndex(equipIndex);
                equip.Slot = gemID;
                EquipWrapper.AddEquip(equip);
                returnBack();
            }
            else
            {
                Debug.Log(result.err);
            }
        }, 0, 6f, true));
    }
}
