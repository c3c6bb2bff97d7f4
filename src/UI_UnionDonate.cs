/*
 * Shows a guild donation dialog with four donation tiers built from one template row and the rows
 * of GameData.GetGuildDonate. Awake clones the row and fills each copy from the table entry with
 * the same index. Start selects the first tier and shows today's donation count. Clicking a row
 * moves the selection. The confirm button checks the player's coin or diamond balance for that
 * tier and sends the donation. On success, the response updates the guild fields and the daily
 * count, and the dialog closes once the VIP limit is reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_UnionDonate : MonoBehaviour
{
    private GameObject m_BtnBack;
    private List<GameObject> m_BtnItems = new List<GameObject>();
    private GameObject m_BtnRefer;

    /// <summary>
    /// Index into both m_BtnItems and m_DonateInfo. The server is sent this value plus one.
    /// </summary>
    private int m_CurIndex;
    private List<tbl_GuildDonate> m_DonateInfo;

    public static List<string> GetResName()
    {
        return new List<string> { "Union/UI_UnionDonate" };
    }

    private void OnDestroy()
    {
        UIManager.RemoveDict<UI_UnionDonate>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    private void Awake()
    {
        UICommon.ScreenAutoFit(base.gameObject);
        UIManager.GrayShade(-1, base.gameObject, 0.7f);
        this.m_BtnBack = base.transform.Find("back").gameObject;
        UIEventListener.Get(this.m_BtnBack).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
        this.m_BtnRefer = base.transform.Find("stone/stone_btn").gameObject;
        UIEventListener.Get(this.m_BtnRefer).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
        this.m_DonateInfo = GameData.GetGuildDonate();
        GameObject item = base.transform.Find("result/item").gameObject;
        this.m_BtnItems.Add(item);
        // Row spacing comes from the gap between the template and the "pos" marker. For example,
        // item at y 100 and pos at y 40 gives -60, so the clones land at 40, -20 and -80.
        float num = base.transform.Find("result/pos").localPosition.y - item.transform.localPosition.y;
        for (int i = 1; i <= 3; i++)
        {
            GameObject clone = NGuiHelper.CopyObj(item, "item" + i);
            clone.transform.localPosition = item.transform.localPosition + new Vector3(0f, num * i, 0f);
            this.m_BtnItems.Add(clone);
        }
        // Row j shows table entry j, so m_DonateInfo needs at least four entries.
        for (int j = 0; j < this.m_BtnItems.Count; j++)
        {
            GameObject target = this.m_BtnItems[j];
            UILabel component = target.transform.Find("huode_shuzi").GetComponent<UILabel>();
            component.pivot = UIWidget.Pivot.Left;
            component.text = this.m_DonateInfo[j].Reward.ToString();
            UILabel label2 = target.transform.Find("juanxian_shuzi").GetComponent<UILabel>();
            label2.pivot = UIWidget.Pivot.Left;
            label2.text = this.m_DonateInfo[j].CurrencyNum.ToString();
            UILabel label3 = target.transform.Find("huodejy_wenzi").GetComponent<UILabel>();
            label3.pivot = UIWidget.Pivot.Left;
            label3.text = string.Format(GameData.GetLocalText("UI_UnionDonate", "GetGuildExp"), this.m_DonateInfo[j].GuildExp);
            // The hidden item1_bg of each row is its click target. BtnClick finds which row was
            // hit by comparing against these objects.
            UIEventListener.Get(target.transform.Find("item1_bg").gameObject).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
            // Type 2 rows swap the gold sprite for another icon. Other types keep the template's
            // sprite.
            if (this.m_DonateInfo[j].Type == 2)
            {
                NGuiHelper.ChangeIconByID(target.transform.Find("gold").GetComponent<UISprite>(), 0xc353, string.Empty);
            }
        }
    }

    /// <summary>
    /// Clears every row first, then marks only the chosen one. Hiding its item1_bg also leaves the
    /// selected row with nothing to click until another row is chosen.
    /// </summary>
    private void SetPoint(int index)
    {
        for (int i = 0; i < this.m_BtnItems.Count; i++)
        {
            this.m_BtnItems[i].transform.Find("dot0").gameObject.SetActive(false);
            this.m_BtnItems[i].transform.Find("item1_bg").gameObject.SetActive(true);
        }
        this.m_BtnItems[index].transform.Find("dot0").gameObject.SetActive(true);
        this.m_BtnItems[index].transform.Find("item1_bg").gameObject.SetActive(false);
        this.m_CurIndex = index;
    }

    private void SetDonateCount()
    {
        // The DonateCount key holds today's donation count; the same key is incremented after a successful
        // donation.
        int vipCountByKey = PlayerData.GetVipCountByKey((int)VipConfigType.DonateCount);
        // Shown as used over allowed, where the allowed count depends on the player's current VIP
        // level.
        int vipTimes = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.DonateCount);
        this.transform.Find("jrjx_sz").GetComponent<UILabel>().text = vipCountByKey + "/" + vipTimes;
    }

    private void Start()
    {
        this.SetPoint(0);
        this.SetDonateCount();
    }

    private void BtnClick(GameObject obj)
    {
        Debug.Log(obj.name);
        if (obj == this.m_BtnBack)
        {
            Debug.Log("m_BtnBack");
            this.returnBack();
        }
        else if (obj == this.m_BtnRefer)
        {
            Debug.Log("m_BtnRefer");
            // Type 1 is checked against coins and type 2 against diamonds. Any other type skips
            // the balance check and donates directly.
            if (this.m_DonateInfo[this.m_CurIndex].Type == 1)
            {
                if (PlayerData.Coin < this.m_DonateInfo[this.m_CurIndex].CurrencyNum)
                {
                    // When the balance is too low, a purchase prompt opens and nothing is sent.
                    // The callback passed to the prompt closes this dialog.
                    UI_GoldStone.CreateNoCoinGoGoldUI(delegate {
                        UIManager.DestroyUnionDonate();
                    }, null);
                    return;
                }
            }
            else if ((this.m_DonateInfo[this.m_CurIndex].Type == 2) && (PlayerData.Diamond < this.m_DonateInfo[this.m_CurIndex].CurrencyNum))
            {
                UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate {
                    UIManager.DestroyUnionDonate();
                });
                return;
            }
            // The server's donate_type is 1-based, so tier index 0 is sent as 1.
            this.GuildDonate(this.m_CurIndex + 1);
        }
        else
        {
            // Any other clicked object is taken to be a row background and matched against each
            // row's item1_bg.
            for (int i = 0; i < this.m_BtnItems.Count; i++)
            {
                if (this.m_BtnItems[i].transform.Find("item1_bg").gameObject == obj)
                {
                    Debug.Log("m_BtnItems:" + i);
                    this.SetPoint(i);
                    break;
                }
            }
        }
    }

    private void returnBack()
    {
        UIManager.DestroyUnionDonate();
    }

    private void Update()
    {
        UIManager.SetEscapeCallback<UI_UnionDonate>(new Escape_Callback(() => {
            this.returnBack();
        }));
    }

    private void GuildDonate(int donate_type)
    {
        HttpCmd cmd = HttpCmd.CmdGuildDonate(donate_type);
        // Runs on this component, so Unity stops the coroutine, and no reply is handled, if the
        // dialog is destroyed first.
        base.StartCoroutine(HttpBase.SendMsg(cmd, delegate (HttpResult ret, string strJson) {
            Debug.Log("CmdGuildDonate: " + strJson);
            PELVATIA_GuildDonate pResult = GameJson.ToObject<PELVATIA_GuildDonate>(strJson);
            if (ret == HttpResult.Success)
            {
                if (pResult.rt == (int)HttpResult.Success)
                {
                    PlayerData.GuildInfo.GuildLev = pResult.GuildLev;
                    PlayerData.GuildInfo.GuildMaxExp = pResult.GuildMaxExp;
                    PlayerData.GuildInfo.GuildExp = pResult.GuildExp;
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_UnionDonate", "DonateSuccess"));
                    PlayerData.UpdateItemChange(pResult.ItemChange, strJson);
                    // The daily count is raised locally instead of being read from the response,
                    // and the label and the union main screen are refreshed from it.
                    PlayerData.AddVipCountByKey((int)VipConfigType.DonateCount);
                    this.SetDonateCount();
                    if (UIManager.UIExist<UI_UnionMain>())
                    {
                        UIManager.GetUnionMain().RefreshDonateCountAndGuildLv();
                    }
                    int vipCountByKey = PlayerData.GetVipCountByKey((int)VipConfigType.DonateCount);
                    int vipTimes = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.DonateCount);
                    // The count is read again after the increment. For example, with a limit of 3,
                    // the third success brings it to 3 and closes the dialog.
                    if (vipCountByKey >= vipTimes)
                    {
                        UIManager.DestroyUnionDonate();
                    }
                }
            }
            else
            {
                // A failed request only logs the error. The dialog and all local counts stay
                // unchanged.
                Debug.Log(pResult.err);
            }
        }, 0, 6f, true));
    }
}
