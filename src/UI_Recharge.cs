/*
 * Drives a full-screen recharge panel with three modes, tracked in m_CurMod: a grid of recharge
 * packages (1), one page per VIP level (2) and a row of shop gift packs for one tab (3). Awake
 * caches buttons and the bar width, InitData builds the package grid, the tabs and the starting
 * mode, and RefreshVipInfo redraws the VIP bar and the active mode's items. A purchase runs from
 * PlatformRecharge through the SDK pay callback and the StartRecharge delay coroutine to Recharge.
 * Recharge confirms the order over HTTP, writes the result into PlayerData and refreshes any open
 * instance of this panel. The static members run on UIManager's coroutine host, so they keep
 * working after this panel is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Recharge : MonoBehaviour
{
    /// <summary>
    /// Passed to GameData.GetRecharge in InitData to choose which recharge rows are listed.
    /// </summary>
    public static int s_ShowFlag;
    /// <summary>
    /// Highest VIP level the pages, the progress bar and the gift checks handle. m_VipRights is
    /// sized from this value when the instance is created, so changing it later does not resize
    /// that array.
    /// </summary>
    public static int VipMax = 15;

    /// <summary>
    /// Horizontal distance between neighbouring VIP pages. It is used both to place a page and to
    /// work out the scroll offset, so a page for level v sits at m_Width * (v -
    /// PlayerData.VipLevel).
    /// </summary>
    private int m_Width = 1023;
    private GameObject m_BtnBack;
    private GameObject m_BtnPrivilege;
    private GameObject m_BtnRecharge;
    private GameObject m_BtnLeft;
    private GameObject m_BtnRight;
    private GameObject m_Item;
    private GameObject m_Item2;
    /// <summary>
    /// Live copies of the package templates, in the same order as m_RechargeList. BtnClick and
    /// RefreshVipInfo both pair the two lists by index.
    /// </summary>
    private List<GameObject> m_RechargeItemList = new List<GameObject>();
    private List<tbl_Recharge> m_RechargeList;
    private UIScrollView m_RightScrollView;
    private Vector3 m_ScrvPosition;
    /// <summary>
    /// Sliding window of instantiated VIP pages indexed by level - 1. SetCurVipRight keeps only the
    /// current level and its two neighbours here, and every other slot is null.
    /// </summary>
    private GameObject[] m_VipRights = new GameObject[VipMax];
    /// <summary>
    /// Reward IDs and counts of the level currently shown. BtnPress reads them at the same
    /// positions as m_CurVipItemList.
    /// </summary>
    private int[] m_CurVipGiftID;
    private int[] m_CurVipGiftNum;
    /// <summary>
    /// Starts at 0, so the first SetCurVipRight call never matches it and never returns early.
    /// </summary>
    private int m_CurVipLevel;
    private List<GameObject> m_CurVipItemList;
    // 1 充值 2 特权 3 商品
    private int m_CurMod;

    /// <summary>
    /// Package chosen by the most recent grid click, assigned before the payment starts.
    /// </summary>
    public tbl_Recharge m_CurRecharge;
    public string m_CurOrderID;
    /// <summary>
    /// Full width of the progress bar sprite, read once in Awake. SetBar scales the bar down from
    /// this value, so it must be read before any resizing.
    /// </summary>
    private float m_BarMaxWidth;
    /// <summary>
    /// Tab buttons built in InitData. Each one's name is its shop guide group index, which BtnClick
    /// parses back with Int32.Parse.
    /// </summary>
    private List<GameObject> m_GiftList = new List<GameObject>();
    /// <summary>
    /// Template tab that switches back to the recharge grid. Its copies become the gift tabs.
    /// </summary>
    private GameObject m_objBtnRecharge;

    //商品礼包数据缓存
    private List<GameObject> m_ObjShopGift = new List<GameObject>();
    /// <summary>
    /// Atlas resource that initShopGift loads the gift pack icons from. GetResName also lists it,
    /// so the same asset is released in OnDestroy.
    /// </summary>
    private string PicPath = UI_ShoppingGuide.PicPath;
    /// <summary>
    /// Shop tab index while mode 3 is active, and -1 when the recharge grid was the last tab. The
    /// recharge header button uses it to reopen whichever tab was last shown.
    /// </summary>
    private int m_CurShopGiftIndex = -1;
    /// <summary>
    /// Static, so a value set by SetReturnFlag applies to the next panel that closes. returnBack
    /// resets it to true after it has been used once.
    /// </summary>
    private static bool m_ReturnFlag = true;
    /// <summary>
    /// Resource paths this panel depends on. OnDestroy releases the same list.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>()
        {
            "Recharge/UI_Recharge",
            UI_ShoppingGuide.PicPath,
        };
    }
    void OnDestroy()
    {
        // Unregisters the panel from UIManager before releasing its assets, so lookups such as
        // UIExist<UI_Recharge> in the static purchase code stop finding it.
        UIManager.RemoveDict<UI_Recharge>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
    void Awake()
    {
        // Repositions the three anchored groups for the current screen size before any child
        // lookups below read their positions.
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>()
		{ 
			transform.Find("back").GetComponent<UIAnchor>(),
			transform.Find("friend_tag").GetComponent<UIAnchor>(),
            transform.Find("shangduan").GetComponent<UIAnchor>()
		},
        gameObject);

        // Places a background behind this panel.
        UIManager.CreateUIBg(-1, gameObject);

        m_BtnBack = transform.Find("back/back_btn").gameObject;
        // Every button in the panel shares BtnClick, which tells them apart by comparing object
        // references.
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        m_BtnPrivilege = transform.Find("shangduan/anniu").gameObject;
        UIEventListener.Get(m_BtnPrivilege).onClick = BtnClick;

        m_BtnRecharge = transform.Find("shangduan/anniu1").gameObject;
        UIEventListener.Get(m_BtnRecharge).onClick = BtnClick;

        m_BtnRight = transform.Find("tequan/tubiao_you").gameObject;
        UIEventListener.Get(m_BtnRight).onClick = BtnClick;

        m_BtnLeft = transform.Find("tequan/tubiao_zuo").gameObject;
        UIEventListener.Get(m_BtnLeft).onClick = BtnClick;

        m_RightScrollView = transform.Find("tequan/items/ScrollView").GetComponent<UIScrollView>();
        // Rest position of the VIP scroll view. ScrollviewMove passes it to each page animation.
        m_ScrvPosition = m_RightScrollView.transform.localPosition;

        UISprite bar = transform.Find("shangduan/jinghuajingdutiao2").GetComponent<UISprite>();        
        m_BarMaxWidth = bar.width;
    }

    /// <summary>
    /// Fills the progress label and bar with num1 out of num2. num1 is first capped at the money
    /// needed for VipMax, and the fill ratio is capped at 1. For example, 500 of 1000 sets the bar
    /// to half of m_BarMaxWidth.
    /// </summary>
    private void SetBar(int num1, int num2)
    {
        int maxNeed = GameData.GetVipNeedMoney(VipMax);
        num1 = num1 > maxNeed ? maxNeed : num1;

        UILabel num_lbl = transform.Find("shangduan/VIPjinyan_shuzi").GetComponent<UILabel>();
        num_lbl.overflowMethod = UILabel.Overflow.ResizeFreely;
        num_lbl.text = num1 + "/" + num2;

        UISprite bar = transform.Find("shangduan/jinghuajingdutiao2").GetComponent<UISprite>();
        // The bar is pivoted on its left edge so that narrowing it shrinks it toward the left.
        bar.pivot = UIWidget.Pivot.Left;
        // If num2 is 0, the float division gives infinity or NaN instead of throwing.
        float num = (float)num1 / num2;
        num = num > 1 ? 1 : num;

        NGuiHelper.SetSpriteWidth(bar, m_BarMaxWidth * num);
    }

    /// <summary>
    /// Shows the current level and the next level. At VipMax or above, the next level label and the
    /// remaining amount text are hidden because there is no higher level to show.
    /// </summary>
    private void SetVipLabel(int CurVip)
    { 
        UILabel lbl1 = transform.Find("shangduan/vip_lbl1").GetComponent<UILabel>();
        lbl1.overflowMethod = UILabel.Overflow.ResizeFreely;
        NGuiHelper.SetVipNum(lbl1, CurVip);        
        UILabel lbl2 = transform.Find("shangduan/vip_lbl2").GetComponent<UILabel>();
        lbl2.overflowMethod = UILabel.Overflow.ResizeFreely;
        if (CurVip >= VipMax)
        {
            lbl2.gameObject.SetActive(false);
            transform.Find("shangduan/zaichongzhi_wenzi").gameObject.SetActive(false);
        }
        else
        {
            NGuiHelper.SetVipNum(lbl2, CurVip + 1);
        }
    }

    /// <summary>
    /// Shows how much more recharge is needed. Negative amounts, which happen when the player has
    /// already passed the threshold, are shown as 0.
    /// </summary>
    private void SetVipLevelCount(int Count)
    {
        Count = Count < 0 ? 0 : Count;
        UILabel desc_lbl = transform.Find("shangduan/zaichongzhi_wenzi").GetComponent<UILabel>();        
        desc_lbl.text = string.Format(GameData.GetLocalText("UI_Recharge", "NeedMoreRecharge"), Count);
    }

    /// <summary>
    /// Comparison for List.Sort that orders packages by ascending Grid, which decides the slot each
    /// package takes in the grid.
    /// </summary>
    private int SortRecharge(tbl_Recharge Recharge1, tbl_Recharge Recharge2)
    {
        if (Recharge1.Grid > Recharge2.Grid)
        {
            return 1;
        }
        else if (Recharge1.Grid < Recharge2.Grid)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Must run after Awake, since it uses m_RightScrollView and m_objBtnRecharge. It builds the
    /// package grid, the shop tabs and the VIP page template state, then opens mode 1 or mode 2 and
    /// ends with RefreshVipInfo, which fills in the package text. Any other mod value builds
    /// everything but opens neither mode.
    /// </summary>
    public void InitData(int mod = 1)
    {
        m_RechargeList = GameData.GetRecharge(s_ShowFlag);
        m_RechargeList.Sort(SortRecharge);

        m_Item = transform.Find("chongzhi/items/ScrollView/item").gameObject;
        // Both templates stay hidden. Only their copies are shown.
        m_Item.SetActive(false);
        m_Item2 = transform.Find("chongzhi/items/ScrollView/item1").gameObject;
        m_Item2.SetActive(false);

        // Destroys copies left from an earlier call, so calling InitData again rebuilds the grid
        // instead of adding a second set.
        for (int i = 0; i < m_RechargeItemList.Count; ++i)
        {
            Destroy(m_RechargeItemList[i]);
        }
        m_RechargeItemList = new List<GameObject>();

        // Column and row spacing come from marker objects placed relative to the template in the
        // layout.
        float width = transform.Find("chongzhi/items/ScrollView/pos").localPosition.x - transform.Find("chongzhi/items/ScrollView/item").localPosition.x;
        float height = transform.Find("chongzhi/items/ScrollView/pos1").localPosition.y - transform.Find("chongzhi/items/ScrollView/item").localPosition.y;

        GameObject obj = m_Item;
        for (int i = 0; i < m_RechargeList.Count; ++i)
        {
            // Packages of Type 2 use m_Item as their template, and all other types use m_Item2.
            obj = m_Item2;
            if (m_RechargeList[i].Type == 2)
            {
                obj = m_Item;
            }
            GameObject iobj = Instantiate(obj);
            iobj.transform.parent = obj.transform.parent;
            iobj.transform.localScale = obj.transform.localScale;
            iobj.name = "Recharge" + i;
            iobj.SetActive(true);

            // Fills the grid column by column in two rows. Index i goes to column i / 2 and row i
            // % 2, so i = 3 lands in column 1, row 1.
            iobj.transform.localPosition = obj.transform.localPosition
                + new Vector3((i / 2 * width), i % 2 * height, 0);

            // Removes the copy's own collider so that clicks land on the itmes_bg child, which
            // BtnClick matches against.
            Destroy(iobj.GetComponent<BoxCollider>());
            UIEventListener.Get(iobj.transform.Find("itmes_bg").gameObject).onClick = BtnClick;
            // Lets the player drag the grid by grabbing a package background.
            UIDragScrollView sv = iobj.transform.Find("itmes_bg").gameObject.AddComponent<UIDragScrollView>();
            sv.scrollView = transform.Find("chongzhi/items/ScrollView").GetComponent<UIScrollView>();
            m_RechargeItemList.Add(iobj);
        }

        // Copies a marker and moves it to a fixed x in both horizontal scroll views.
        GameObject pos2 = NGuiHelper.CopyObj(transform.Find("chongzhi/shanpin/lbyq/shopitems/ScrollView/pos").gameObject, "pos2");
        pos2.transform.localPosition = new Vector3(450, 0, 0);

        GameObject pos22 = NGuiHelper.CopyObj(transform.Find("chongzhi/yq_but/items/ScrollView/pos").gameObject, "pos2");
        pos22.transform.localPosition = new Vector3(500, 0, 0);

        m_objBtnRecharge = transform.Find("chongzhi/yq_but/items/ScrollView/yq_zu").gameObject;
        UILabel lbl = m_objBtnRecharge.transform.Find("gongjianxi_wenzi").GetComponent<UILabel>();
        lbl.text = GameData.GetLocalText("UI_Recharge", "Recharge");

        UIEventListener.Get(m_objBtnRecharge.transform.Find("biaoqian2").gameObject).onClick = BtnClick;
        // Spacing between tabs, taken from the pos marker in the same scroll view.
        float twidth = transform.Find("chongzhi/yq_but/items/ScrollView/pos").localPosition.x - m_objBtnRecharge.transform.localPosition.x;
        int gindex = 1;
        // Checks shop guide groups 1 to 9. Each group that has items gets a tab placed to the
        // right of the recharge tab, in order; gindex counts only the groups that have items.
        for (int i = 1; i < 10; ++i)
        {
            List<ShoppingGuide> list = UI_ShoppingGuide.GetShopItemByIndex(i);
            if (list.Count > 0)
            {
                // The copy is named after the group index, and BtnClick later parses that name to
                // know which group to open.
                var gift = NGuiHelper.CopyObj(m_objBtnRecharge, i.ToString());
                gift.SetActive(true);
                gift.transform.localPosition = m_objBtnRecharge.transform.localPosition + new Vector3(twidth * gindex, 0, 0);
                gindex++;

                // The first '|' field of the first item's Desc is a sprite name, and it is used to
                // look up the package whose name labels the tab.
                string[] style = list[0].Desc.Split('|');
                tbl_PackageControl package = GameData.GetPackageBySpriteName(style[0]);
                // When no package matches, the tab copy stays visible but is not added to
                // m_GiftList and gets no click handler.
                if (package != null)
                {
                    gift.transform.Find("gongjianxi_wenzi").GetComponent<UILabel>().text = package.pagename;
                    m_GiftList.Add(gift);
                    UIEventListener.Get(gift.transform.Find("biaoqian2").gameObject).onClick = BtnClick;

                }

            }
        }

        // Puts the three scroll panels one depth above this panel so that their clipped contents
        // draw on top of it.
        m_RightScrollView.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;
        transform.Find("chongzhi/yq_but/items/ScrollView").GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;
        transform.Find("chongzhi/shanpin/lbyq/shopitems/ScrollView").GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;
        
        transform.Find("tequan/items/Bg").GetComponent<UIDragScrollView>().enabled = false;
        //获取模板
        GameObject obj1 = m_RightScrollView.transform.Find("item").gameObject;
        // The page template is hidden, and its drag script is disabled before any copy is made.
        obj1.GetComponent<UIDragScrollView>().enabled = false;
        obj1.SetActive(false);       

        if (mod == 1)
        {
            InitRechargeUI();
            // Marks the recharge tab as selected by hiding its button. ClickTagBtn shows every
            // other tab button.
            ClickTagBtn(m_objBtnRecharge.transform.Find("biaoqian2").gameObject);
        }
        else if (mod == 2)
        {
            InitVipRightUI();
        }

        RefreshVipInfo();
    }

    /// <summary>
    /// Switches to mode 1 and clears the shop tab index, so the recharge header button later
    /// reopens the grid.
    /// </summary>
    private void InitRechargeUI()
    {
        m_CurMod = 1;
        m_CurShopGiftIndex = -1;

        transform.Find("tequan").gameObject.SetActive(false);
        transform.Find("chongzhi").gameObject.SetActive(true);
        transform.Find("chongzhi/shanpin").gameObject.SetActive(false);
        transform.Find("chongzhi/items").gameObject.SetActive(true);

        UILabel lbl = transform.Find("friend_tag/friend_lbl").GetComponent<UILabel>();
        lbl.text = GameData.GetLocalText("UI_Recharge", "Recharge");

        UILabel lbl1 = transform.Find("shangduan/tequanshangcheng").GetComponent<UILabel>();
        lbl1.text = GameData.GetLocalText("UI_Recharge", "PrivilegeMall");

        m_BtnPrivilege.SetActive(true);
        m_BtnRecharge.SetActive(false);
    }

    /// <summary>
    /// Switches to mode 2 and opens the first page that should get attention.
    /// </summary>
    private void InitVipRightUI()
    {
        m_CurMod = 2;

        transform.Find("tequan").gameObject.SetActive(true);
        transform.Find("chongzhi").gameObject.SetActive(false);

        UILabel lbl = transform.Find("friend_tag/friend_lbl").GetComponent<UILabel>();
        lbl.text = GameData.GetLocalText("UI_Recharge", "Privilege");

        UILabel lbl1 = transform.Find("shangduan/tequanshangcheng").GetComponent<UILabel>();
        lbl1.text = GameData.GetLocalText("UI_Recharge", "RechargeImmediately");

        m_BtnPrivilege.SetActive(false);
        m_BtnRecharge.SetActive(true);

        // Starting page. It is the lowest level below the current VIP level whose gift flag (level
        // + 20) is not set; otherwise it is the current level, or 1 when VIP is 0. For example,
        // VIP 5 with flags 21 and 22 set and 23 unset opens page 3.
        int vip = (PlayerData.VipLevel == 0) ? 1 : PlayerData.VipLevel;

        for (int i = 1; i < vip; ++i)
        {
            if (!PlayerData.GetFlagValueEx(i + 20))
            {
                vip = i;
                break;
            }
        }

        SetCurVipRight(vip);
    }

    
    /// <summary>
    /// Fills one VIP page: its position, prices, two title banners, the claim button state, the
    /// text list and the reward icons.
    /// </summary>
    private void SetVipRightItemInfo(int vip, GameObject obj)
    {
        // Pages are laid out relative to the player's own level. With VipLevel 3, the page for
        // level 5 sits at x = 2046.
        obj.transform.localPosition = new Vector3(m_Width * (vip - PlayerData.VipLevel), 0, 0);
        tbl_VipConfig info = GameData.GetVipConfig(vip);

        // 价格
        UILabel lbl = obj.transform.Find("jiage_zu/yuanjia_shuzi").GetComponent<UILabel>();
        // Cost[0] fills the first price label and Cost[1] the second. BuyVipItem charges Cost[1]
        // in diamonds.
        lbl.text = info.Cost[0].ToString();
        UILabel lbl1 = obj.transform.Find("jiage_zu/tejia_shuzi").GetComponent<UILabel>();
        lbl1.text = info.Cost[1].ToString();

        // 文字的两种背景
        GameObject formal = obj.transform.Find("tequanbiaoti/tuquan").gameObject;
        // The title banner is duplicated: the original gets the PrivilegeList text and the copy,
        // moved to pos2, gets the PrivilegeGift text.
        GameObject copy = Instantiate(formal);
        copy.transform.parent = formal.transform.parent;
        copy.transform.localScale = formal.transform.localScale;
        copy.transform.localPosition = obj.transform.Find("tequanbiaoti/pos2").localPosition;
        UILabel vlbl = formal.transform.Find("vip_lbl2").GetComponent<UILabel>();
        NGuiHelper.SetVipNum(vlbl, vip);
        UILabel lbl2 = formal.transform.Find("tuquanlebao_wenzi").GetComponent<UILabel>();
        lbl2.text = GameData.GetLocalText("UI_Recharge", "PrivilegeList");
        NGuiHelper.SetLabelFont(lbl2, 1, Color.black, "FZHTJW");
        vlbl = copy.transform.Find("vip_lbl2").GetComponent<UILabel>();
        NGuiHelper.SetVipNum(vlbl, vip);
        lbl2 = copy.transform.Find("tuquanlebao_wenzi").GetComponent<UILabel>();
        lbl2.text = GameData.GetLocalText("UI_Recharge", "PrivilegeGift");
        NGuiHelper.SetLabelFont(lbl2, 1, Color.black, "FZHTJW");

        //按钮
        GameObject btn = obj.transform.Find("lijigoumai/ok_btn").gameObject;
        UIEventListener.Get(btn).onClick = BtnClick;
        // 现价
        lbl1 = obj.transform.Find("jiage_zu/tejia_wenzi").GetComponent<UILabel>();
        lbl1.overflowMethod = UILabel.Overflow.ResizeFreely;
        lbl1.text = GameData.GetLocalText("UI_Recharge", "CurPrice");
        
        UISprite yComplete = obj.transform.Find("yilingqu/yilingqu_kuang").GetComponent<UISprite>();
        // The claimed stamp is rotated on every page built, and it starts hidden until the flag
        // check below.
        yComplete.transform.Rotate(0, 0, 163);
        yComplete.transform.parent.gameObject.SetActive(false);

        UILabel lbl0 = obj.transform.Find("lijigoumai/lajigoumai_wenzi").GetComponent<UILabel>();
        // A second cost of 0 makes the page free: it shows the free price text, hides the diamond
        // and the price number, and relabels the button.
        if (info.Cost[1] == 0)
        {
            lbl1.text = GameData.GetLocalText("UI_Recharge", "CurPriceFree");
            lbl1.transform.localPosition += new Vector3(40, 0, 0);
            obj.transform.Find("jiage_zu/diamond1").gameObject.SetActive(false);
            obj.transform.Find("jiage_zu/tejia_shuzi").gameObject.SetActive(false);
            lbl0.text = GameData.GetLocalText("UI_Recharge", "Get");
        }

        NGuiHelper.SetLabelFont(lbl1, 1, Color.black, "FZHTJW");

        // Flag vip + 20 records that this level's gift was claimed. A claimed page hides the
        // button and shows the stamp. Otherwise the button is active only if the player's VIP
        // level has reached this page.
        if (PlayerData.GetFlagValueEx(vip + 20))
        {
            btn.SetActive(false);
            lbl0.gameObject.SetActive(false);
            yComplete.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            if (PlayerData.VipLevel < vip)
            {
                btn.GetComponent<UIButton>().isEnabled = false;
            }
            else
            {
                btn.GetComponent<UIButton>().isEnabled = true;
            }
        }
        NGuiHelper.SetLabelFont(lbl0, 1, Color.black, "FZHTJW");
        SetVipList(vip, obj.transform.Find("content/ScrollView").gameObject);
        GameObject itemTemplate = obj.transform.Find("jiangli_icon/item").gameObject;
        itemTemplate.SetActive(false);
        float width = obj.transform.Find("jiangli_icon/pos1").localPosition.x - obj.transform.Find("jiangli_icon/item").localPosition.x;
        float height = obj.transform.Find("jiangli_icon/pos").localPosition.y - obj.transform.Find("jiangli_icon/item").localPosition.y;

        // Stops at the first ID that is 0 or less, so rewards after a gap are never drawn.
        for (int i = 0; i < info.RewardID.Length; i++)
        {
            if (info.RewardID[i] <= 0)
            {
                break;
            }
            int iRewardId = info.RewardID[i];
            GameObject rewardItem = UnityEngine.Object.Instantiate(itemTemplate);
            rewardItem.transform.parent = itemTemplate.transform.parent;
            rewardItem.transform.localScale = itemTemplate.transform.localScale;
            // The layout depends on the array length, not on how many IDs are valid. More than 4
            // slots gives four per row (i = 5 goes to column 1, row 1); otherwise there is a
            // single row offset by half the row spacing.
            if (info.RewardID.Length > 4)
            {
                rewardItem.transform.localPosition = itemTemplate.transform.localPosition + new Vector3((float)(i % 4) * width, (float)(i / 4) * height, 0f);
            }
            else
            {
                rewardItem.transform.localPosition = itemTemplate.transform.localPosition + new Vector3((float)(i % 4) * width, height / 2f, 0f);
            }
            // Each icon is named by its reward ID. SetCurVipRight finds icons by this name, so two
            // equal IDs on one page resolve to the same object.
            rewardItem.name = info.RewardID[i].ToString(); 
            UISprite sprite = rewardItem.transform.Find("frame").GetComponent<UISprite>();
            // IDs between 10000 and 20000, exclusive, get frame style 0 and all other IDs get -1.
            // BtnPress uses the same range to show hero tips.
            if (iRewardId > 10000 && iRewardId < 20000)
            {
                NGuiHelper.ChangeSmallFrameByID(sprite, iRewardId, 0);
            }
            else
            {
                NGuiHelper.ChangeSmallFrameByID(sprite, iRewardId, -1);
            }           

            UISprite icon = rewardItem.transform.Find("icon").GetComponent<UISprite>();
            NGuiHelper.ChangeIconByID(icon, iRewardId, string.Empty);
            UISprite icon_bg = rewardItem.transform.Find("icon_bg").GetComponent<UISprite>();
            NGuiHelper.ChangeIconBackground(icon_bg, iRewardId);
            sprite.transform.localPosition = icon_bg.transform.localPosition;

            GameObject numObj = rewardItem.transform.Find("num").gameObject;
            UILabel lbl3 = numObj.GetComponent<UILabel>();
            lbl3.overflowMethod = UILabel.Overflow.ResizeFreely;
            lbl3.pivot = UIWidget.Pivot.Right;
            lbl3.text = "X" + info.RewardNum[i];
            rewardItem.SetActive(true);
            // The icons get a collider so they can take presses, and pressing one opens an item
            // tip.
            BoxCollider boxCollider = rewardItem.AddComponent<BoxCollider>();
            boxCollider.size = new Vector3(82f, 82f, 1f);
            UIEventListener.Get(rewardItem).onPress = BtnPress;
        }
    }

    /// <summary>
    /// Switches to mode 3 and rebuilds the gift pack row for one tab index. Old copies are
    /// destroyed first, so repeated calls replace the row.
    /// </summary>
    private void initShopGift(int index)
    {
        m_CurMod = 3;
        m_CurShopGiftIndex = index;

        transform.Find("tequan").gameObject.SetActive(false);
        transform.Find("chongzhi").gameObject.SetActive(true);
        transform.Find("chongzhi/shanpin").gameObject.SetActive(true);
        transform.Find("chongzhi/items").gameObject.SetActive(false);

        UILabel lbl = transform.Find("friend_tag/friend_lbl").GetComponent<UILabel>();
        lbl.text = GameData.GetLocalText("UI_Recharge", "Recharge");

        UILabel lbl1 = transform.Find("shangduan/tequanshangcheng").GetComponent<UILabel>();
        lbl1.text = GameData.GetLocalText("UI_Recharge", "PrivilegeMall");

        m_BtnPrivilege.SetActive(true);
        m_BtnRecharge.SetActive(false);

        //先置空物体链表
        for (int i = 0; i < m_ObjShopGift.Count; i++)
        {
            Destroy(m_ObjShopGift[i]);
        }
        m_ObjShopGift.Clear();

        // Icons are taken from the PicPath atlas, which must already be loaded into UICommon's
        // dictionary.
        UIAtlas atlas = UICommon.GetAssetFromDict(PicPath).GetComponent<UIAtlas>();
        //获取模板
        GameObject obj1 = transform.Find("chongzhi/shanpin/lbyq/shopitems/ScrollView/lb_zu").gameObject;
        obj1.SetActive(false);

       
        float width = obj1.transform.parent.Find("pos").localPosition.x - obj1.transform.localPosition.x;
        // The drag script is added to the template before copying, so each copy made after this
        // carries it.
        UIDragScrollView sv = obj1.transform.Find("td").gameObject.AddComponent<UIDragScrollView>();
        sv.scrollView = transform.Find("chongzhi/shanpin/lbyq/shopitems/ScrollView").GetComponent<UIScrollView>();
        int iCurShopIndex = 0;
        // Walks every shop guide entry and keeps those whose package index matches the tab. Each
        // copy is named after its position in the full Param list, and BtnClick and
        // BuyItemCallBack rely on that position.
        List<ShoppingGuide> list = new List<ShoppingGuide>(UI_ShoppingGuide.s_ShoppingGuide.Param);
        for (int i = 0; i < list.Count; ++i)
        {
            // Desc is split on '|': field 0 is the sprite name, field 1 is the display name used
            // when buying, and field 2, if present, is the required player level.
            string[] style = list[i].Desc.Split('|');
            tbl_PackageControl package = GameData.GetPackageBySpriteName(style[0]);
            if (package != null && package.index == index)
            {
                GameObject gamecopy1 = NGuiHelper.CopyObj(obj1, i.ToString());
                gamecopy1.SetActive(true);
                gamecopy1.transform.localPosition = obj1.transform.localPosition + new Vector3(width * iCurShopIndex, 0, 0);
                iCurShopIndex++;
                UISprite icon = gamecopy1.transform.Find("td").GetComponent<UISprite>();
                icon.atlas = atlas;
                icon.spriteName = style[0];
                UILabel cost = gamecopy1.transform.Find("jg_lbl").GetComponent<UILabel>();
                cost.overflowMethod = UILabel.Overflow.ResizeFreely;
                // With fewer than three fields there is no level gate. int.Parse throws if the
                // third field is not an integer.
                int needLv = style.Length < 3 ? 0 : int.Parse(style[2]);
                if (PlayerData.GetPlayerLv() >= needLv)
                {
                    // The selected Param entry holds the product ID in field 0 and the price in
                    // field 1.
                    string[] parameter = list[i].Param[UI_ShoppingGuide.s_ParamIndex].Split('|');

                    // Bought state is stored per entry position under the guide's EventIndex key,
                    // and BuyItemCallBack sets it after a successful purchase.
                    bool bBought = PlayerData.GetFlagByKeyAndId(UI_ShoppingGuide.s_ShoppingGuide.EventIndex, i);
                    if (!bBought)
                    {
                        cost.text = "₩" + parameter[1];
                        
                        // Only packs that are affordable by level and not yet bought get a
                        // collider and a click handler, so the other packs cannot be clicked.
                        icon.gameObject.AddComponent<BoxCollider>().size = new Vector3(icon.width, icon.height, 1);
                        UIEventListener.Get(icon.gameObject).onClick = BtnClick;
                    }
                    else
                    {
                        cost.text = GameData.GetLocalText("UI_Recharge", "Bought");
                    }

                }
                else
                {
                    cost.text = string.Format(GameData.GetLocalText("UI_UnionRecommend", "NeedPlayerLevel"), needLv);
                }
                m_ObjShopGift.Add(gamecopy1);
            }
        }
    }

    /// <summary>
    /// Fills a page's scrolling text list with the lines for one level, stacking each label under
    /// the one before. Levels outside 1 to VipMax leave the list empty.
    /// </summary>
    private void SetVipList(int vip, GameObject obj)
    {
        if (vip < 1 || vip > VipMax)
        {
            return;
        }

        obj.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
        // Puts the list two depths above the page scroll view so that it draws on top of the page.
        obj.GetComponent<UIPanel>().depth = m_RightScrollView.GetComponent<UIPanel>().depth + 2;

        List<tbl_VipRightInfo> infolist = GameData.GetVipRightInfo(vip);
        GameObject obj1 = obj.transform.Find("tequanjiashao").gameObject;
        obj1.SetActive(false);

        float height = 0;
        for (int i = 0; i < infolist.Count; ++i)
        {
            GameObject objcopy = Instantiate(obj1);
            objcopy.transform.parent = obj1.transform.parent;
            objcopy.transform.localScale = obj1.transform.localScale;
            // Each line starts below the total height of the earlier labels plus 5 for each. With
            // label heights 30 and 40, the second line sits 35 down and the third 80 down.
            objcopy.transform.localPosition = obj1.transform.localPosition + new Vector3(0, -height, 0);
            objcopy.SetActive(true);

            UILabel desc = objcopy.transform.Find("teqanxinxi").GetComponent<UILabel>();
            desc.color = Color.white;
            // ResizeHeight is set before the text is assigned, so desc.height on the next line
            // reflects the wrapped text.
            desc.overflowMethod = UILabel.Overflow.ResizeHeight;
            desc.pivot = UIWidget.Pivot.TopLeft;
            desc.text = infolist[i].Content;
            desc.transform.localPosition = new Vector3(desc.transform.localPosition.x, 10, 0);
            height += desc.height + 5;
        }

        GameObject pos4 = obj.transform.Find("pos4").gameObject;
        pos4.transform.localPosition = obj1.transform.localPosition + new Vector3(0, -275, 0);
    }

    /// <summary>
    /// Fills one grid copy from m_RechargeList[index]: the name, the recommendation tag, the
    /// description, the price and the icon.
    /// </summary>
    private void SetRechargeItemInfo(GameObject obj, int index)
    {
        tbl_Recharge info = m_RechargeList[index];
        
        UILabel lbl = obj.transform.Find("tuijian_wenzi").GetComponent<UILabel>();
        lbl.overflowMethod = UILabel.Overflow.ResizeFreely;
        lbl.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -45));
        GameObject recommendIcon = obj.transform.Find("tuijian_icon").gameObject;
        UILabel lbl1 = obj.transform.Find("zuanshijiage/yueka_shuzi").GetComponent<UILabel>();
        lbl1.text = info.Name;

        // Type 1 packages show Recommend2 once their flag is set and Recommend1 before that. The
        // literal string "null" means there is no text, and the tag and its icon are hidden.
        if (info.Type == 1)
        {
            if (PlayerData.GetFlagValueEx(info.Flag))
            {
                if (!info.Recommend2.Equals("null"))
                {
                    lbl.text = info.Recommend2;
                }
                else
                {
                    lbl.gameObject.SetActive(false);
                    recommendIcon.SetActive(false);
                }
            }
            else
            {
                if (!info.Recommend1.Equals("null"))
                {
                    lbl.text = info.Recommend1;
                }
                else
                {
                    lbl.gameObject.SetActive(false);
                    recommendIcon.SetActive(false);
                }
            }           
        }
        else
        {
            // For other types, the tag is hidden while RechargeLimit holds an expiry later than
            // SystemTime for this package ID. This is the same check BtnClick uses to refuse a
            // second card.
            if (PlayerData.RechargeLimit.ContainsKey(info.ID.ToString()) &&
                PlayerData.RechargeLimit[info.ID.ToString()] > PlayerData.SystemTime)
            {
                lbl.gameObject.SetActive(false);
                recommendIcon.SetActive(false);
            }
            else
            {
                if (!info.Recommend1.Equals("null"))
                {
                    lbl.text = info.Recommend1;
                }
                else
                {
                    lbl.gameObject.SetActive(false);
                    recommendIcon.SetActive(false);
                }
            }

            UILabel lbl5 = obj.transform.Find("meitianlingzuan/meitianlingzuan_wenzi").GetComponent<UILabel>();
            lbl5.overflowMethod = UILabel.Overflow.ResizeFreely;
            UILabel lbl2 = obj.transform.Find("meitianlingzuan/meitianlingzuan_shuzi").GetComponent<UILabel>();
            lbl2.pivot = UIWidget.Pivot.Left;

            lbl5.pivot = UIWidget.Pivot.Center;
            lbl5.text = info.Description1;

            // For these types only the centred description stays visible in that group, and the
            // number and diamond are hidden.
            obj.transform.Find("meitianlingzuan/meitianlingzuan_shuzi").gameObject.SetActive(false);
            obj.transform.Find("meitianlingzuan/diamond1").gameObject.SetActive(false);
        }

        UILabel lbl3 = obj.transform.Find("jiage").GetComponent<UILabel>();       
        // Currency and price are joined as plain strings with no separator.
        lbl3.text = info.CurrencyType + info.Price;
        lbl3.overflowMethod = UILabel.Overflow.ResizeFreely;

        UISprite image = obj.transform.Find("icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByLookID(image, info.Icon);
    }

    /// <summary>
    /// On press-down, finds which reward of the current page was pressed and shows a hero tip for
    /// IDs between 10000 and 20000, exclusive, or an item tip with the count for other IDs. On
    /// release, all tips are closed.
    /// </summary>
    void BtnPress(GameObject obj, bool state)
    {
        if (state)
        {
            // Uses the list position to index m_CurVipGiftID and m_CurVipGiftNum. The positions
            // agree while every positive ID comes before any nonpositive one.
            for (int i = 0; i < m_CurVipItemList.Count; i++)
            {
                if (m_CurVipItemList[i] == obj)
                {
                    PicTipsBgType picType = PicTipsBgType.HorizontalBottomRight;
                    Vector3 offset = new Vector3(35, 0, 0);
                    if (m_CurVipGiftID[i] > 10000 && m_CurVipGiftID[i] < 20000)
                    {
                        UI_PicTips.ShowSignInHeroTips(m_CurVipItemList[i].transform.Find("icon").gameObject, m_CurVipGiftID[i], string.Empty, picType, offset);
                    }
                    else
                    {
                        UI_PicTips.ShowSimpleTips(m_CurVipItemList[i].transform.Find("icon").gameObject, m_CurVipGiftID[i], m_CurVipGiftNum[i], picType, offset);
                    }
                    break;
                }
            }
        }
        else
        {
            UI_PicTips.OffAllTips();
        }
    }

    private void ScrollviewMove(int vip)
    {
        // Offset to the current page, using the same spacing as SetVipRightItemInfo. For example,
        // showing level 4 while VipLevel is 2 gives 2046. The move is animated over 0.2 from the
        // stored rest position.
        Vector3 offset = new Vector3(m_Width * (m_CurVipLevel - PlayerData.VipLevel), 0, 0);
        iAction.AddAction(m_RightScrollView.gameObject, new ActionScrvMoveTo(0.2f, m_ScrvPosition, offset));
    }

    /// <summary>
    /// Shows page vip. It hides the arrows at the ends, keeps only vip - 1 to vip + 1 built, caches
    /// that level's reward icons for BtnPress and scrolls to the page. Out-of-range levels, and the
    /// level already shown, are ignored.
    /// </summary>
    private void SetCurVipRight(int vip)
    {
        if (vip < 1 || vip > VipMax)
        {
            return;
        }

        if (m_CurVipLevel == vip)
        {
            return;
        }
       
        if (vip == 1)
        {
            m_BtnLeft.SetActive(false);
        }
        else
        {
            m_BtnLeft.SetActive(true);
        }

        if (vip == VipMax)
        {
            m_BtnRight.SetActive(false);
        }
        else
        {
            m_BtnRight.SetActive(true);
        }

        m_CurVipLevel = vip;

        //获取模板
       GameObject obj1 = m_RightScrollView.transform.Find("item").gameObject;

        for (int i = 1; i <= VipMax; ++i)
        {
            // Pages that are not built yet inside the window are created from the template. Pages
            // outside it are destroyed and their slot set to null, which is why BtnClick and
            // BuyVipItem check for null.
            if (i >= m_CurVipLevel - 1 && i <= m_CurVipLevel + 1)
            {
                if (m_VipRights[i - 1] == null)
                {
                    GameObject iobj = Instantiate(obj1);
                    iobj.transform.parent = obj1.transform.parent;
					iobj.transform.localScale = obj1.transform.localScale;
                    iobj.name = i.ToString();
                    iobj.SetActive(true);
                    SetVipRightItemInfo(i, iobj);
                    m_VipRights[i - 1] = iobj;
                }
            }
            else
            {
                if (m_VipRights[i - 1] != null)
                {
                    Destroy(m_VipRights[i - 1]);
                    m_VipRights[i - 1] = null;
                }
            }
        }

        tbl_VipConfig info = GameData.GetVipConfig(m_CurVipLevel);
        m_CurVipGiftID = info.RewardID;
        m_CurVipGiftNum = info.RewardNum;
        m_CurVipItemList = new List<GameObject>();
        for (int i = 0; i < m_CurVipGiftID.Length; ++i)
        {
            // Collects the icons of positive IDs by the names SetVipRightItemInfo gave them. Find
            // returns null for an ID that was not drawn, and .gameObject on it then throws.
            if (m_CurVipGiftID[i] > 0)
            {
                GameObject item = m_VipRights[m_CurVipLevel - 1].transform.Find("jiangli_icon/" + m_CurVipGiftID[i]).gameObject;
                m_CurVipItemList.Add(item);
            }
        }

        ScrollviewMove(m_CurVipLevel);
    }

    /// <summary>
    /// Sets how the next close behaves. With false, returnBack goes back to the previous UI instead
    /// of destroying the panel and refreshing a shop.
    /// </summary>
    public static void SetReturnFlag(bool flag)
    {
        m_ReturnFlag = flag;
    }

    /// <summary>
    /// Tab selection works by hiding the chosen tab's button and showing all the others, so the
    /// hidden button marks the active tab.
    /// </summary>
    private void ClickTagBtn(GameObject obj)
    {
        m_objBtnRecharge.transform.Find("biaoqian2").gameObject.SetActive(true);
        for (int i = 0; i < m_GiftList.Count; i++)
        {
            m_GiftList[i].transform.Find("biaoqian2").gameObject.SetActive(true);
        }

        obj.SetActive(false);
    }

    /// <summary>
    /// Dispatches on object identity in a fixed order: header and arrow buttons, the recharge tab,
    /// shop pack icons, gift tabs, grid packages and finally page claim buttons. The first match
    /// wins.
    /// </summary>
    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            returnBack();
        }
        else if (obj == m_BtnPrivilege)
        {
            InitVipRightUI();
        }
        else if (obj == m_BtnRecharge)
        {
            // Goes back to the grid or to the last opened shop tab, depending on
            // m_CurShopGiftIndex.
            if (m_CurShopGiftIndex < 0)
            {
                InitRechargeUI();
            }
            else
            {
                initShopGift(m_CurShopGiftIndex);
            }
        }
        else if (obj == m_BtnLeft)
        {
            SetCurVipRight(m_CurVipLevel - 1);
        }
        else if (obj == m_BtnRight)
        {
            SetCurVipRight(m_CurVipLevel + 1);
        }
        else if (obj == m_objBtnRecharge.transform.Find("biaoqian2").gameObject)
        {
            Debug.Log("m_objBtnRecharge");
            ClickTagBtn(obj);
            InitRechargeUI();
        }
        //商品礼包的领取按钮判断
        else if (m_ObjShopGift.Contains(obj.transform.parent.gameObject))
        {
            Debug.Log("" + obj.name);
            int id = Convert.ToInt32(obj.transform.parent.name);
            string[] parameter1 = UI_ShoppingGuide.s_ShoppingGuide.Param[id].Param[UI_ShoppingGuide.s_ParamIndex].Split('|');           
            string Name = string.Empty;
            string[] desc = UI_ShoppingGuide.s_ShoppingGuide.Param[id].Desc.Split('|');
            if (desc.Length > 1)
            { 
              Name = desc[1]; 
            }           
            int cost = 0;
            // A price that does not parse as an integer is sent as 0.
            if (int.TryParse(parameter1[1], out cost))
            {
                BuyItem(parameter1[0], Name, cost);
            }
            else
            {
                BuyItem(parameter1[0], Name, 0);
            }
        }else
        {
            for (int i = 0; i < m_GiftList.Count; i++)
            {
                if (obj == m_GiftList[i].transform.Find("biaoqian2").gameObject)
                {
                    Debug.Log("m_GiftList:" + i );
                    ClickTagBtn(obj);
                    initShopGift(Int32.Parse(m_GiftList[i].name));
                    return;
                }
            }

            for (int i = 0; i < m_RechargeItemList.Count; ++i)
            {
                // The grid copy's position in m_RechargeItemList is the index of its package in
                // m_RechargeList.
                if (m_RechargeItemList[i].transform.Find("itmes_bg").gameObject == obj)
                {          
                    m_CurRecharge = m_RechargeList[i];
                    // 月卡只能购买一张
                    if (m_CurRecharge.Type == 2)
                    {
                        // 只能购买1个月卡，购买月卡也会限制购买周卡
                        List<tbl_Recharge> rech = GameData.GetRecharge(0);
                        // A Type 2 purchase is refused while any Type 2 package from
                        // GetRecharge(0) has an expiry later than SystemTime, not only the package
                        // clicked.
                        for (int j = 0; j < rech.Count; j++)
                        {
                            if (rech[j].Type == 2)
                            {
                                if (PlayerData.RechargeLimit.ContainsKey(rech[j].ID.ToString()) &&
                                    PlayerData.RechargeLimit[rech[j].ID.ToString()] > PlayerData.SystemTime)
                                {
                                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_Recharge", "OnlyOneMonthCard"));
                                    return;
                                }
                            }
                        }
                    }

                    PlatformRecharge(m_RechargeList[i]);
                    return;
                }
            }

            // Page index i belongs to VIP level i + 1, matching the slot rule of m_VipRights.
            for (int i = 0; i < m_VipRights.Length; ++i )
            {
                if (m_VipRights[i] != null)
                {
                    if (obj == m_VipRights[i].transform.Find("lijigoumai/ok_btn").gameObject)
                    {
                        BuyVipItem(i + 1);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hands off to the SDK's purchase check.
    /// </summary>
    public void CheckPurchase()
    {
        Debug.Log("UI_Recharge Startttttttttttttt");
        SDKScript.checkpurhase();
    }

    /// <summary>
    /// Redraws the header for the next level's threshold, then refreshes the active mode: text on
    /// the grid copies in mode 1 or the pack row in mode 3. Mode 2 pages are not redrawn here.
    /// </summary>
    private void RefreshVipInfo()
    {
        // Uses the next level's threshold, capped at VipMax. VIP 14 gives 15, and VIP 15 stays at
        // 15, so at the cap the bar and the remaining amount use the top threshold.
        int level = PlayerData.VipLevel > 14 ? VipMax : PlayerData.VipLevel + 1;
        SetBar(PlayerData.RechargeMoney, GameData.GetVipNeedMoney(level));
        SetVipLevelCount(GameData.GetVipNeedMoney(level) - PlayerData.RechargeMoney);
        SetVipLabel(PlayerData.VipLevel);
         
        if (m_CurMod == 1)
        {
            for (int i = 0; i < m_RechargeItemList.Count; ++i)
            {
                SetRechargeItemInfo(m_RechargeItemList[i], i);
            }
        }else if (m_CurMod == 3)
        {
            initShopGift(m_CurShopGiftIndex);
        }

    }

    /// <summary>
    /// Builds a temporary Type 3 package for a shop pack. Description1 carries the product ID so
    /// that Recharge can pass it back to BuyItemCallBack; Sum is left at its default.
    /// </summary>
    private void BuyItem(string ItemID, string ItemName, int cost)
    {
        Debug.Log("BuyItem:" + ItemID);

        tbl_Recharge r = new tbl_Recharge();
        r.Cost = cost;
        r.Type = 3;
        r.Description1 = ItemID;
        r.pID_gp = ItemID;
        PlatformRecharge(r);
    }

    /// <summary>
    /// Marks the bought entry by matching its product ID against field 0 of each Param entry, then
    /// rebuilds the row. Only the first match is marked, and nothing happens while the shop tab
    /// index is 0 or less.
    /// </summary>
    public void BuyItemCallBack(string ItemID)
    {
        Debug.Log("ItemID:" + ItemID);
        if (m_CurShopGiftIndex > 0)
        {
            for (int i = 0; i < UI_ShoppingGuide.s_ShoppingGuide.Param.Length;i++)
            { 
                string[] parameter1 = UI_ShoppingGuide.s_ShoppingGuide.Param[i].Param[UI_ShoppingGuide.s_ParamIndex].Split('|');
                if (parameter1[0].Equals(ItemID))
                {
                    PlayerData.SetFlagByKeyAndId(UI_ShoppingGuide.s_ShoppingGuide.EventIndex, i);
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_ShoppingGuide", "GetGift"));
                    initShopGift(m_CurShopGiftIndex);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Sets the depth of the grid scroll view once the panel has started.
    /// </summary>
    void Start()
    {
        UIManager.SetDepth(transform.Find("chongzhi/items/ScrollView").gameObject);
    }

    /// <summary>
    /// Starts a platform payment for a package. When the SDK reports success (0), it records the
    /// request and queues server confirmation with retry count 1 on UIManager's coroutine host, so
    /// confirmation does not depend on this panel staying open.
    /// </summary>
    public static void PlatformRecharge(tbl_Recharge info)
    {
        string sku = info.pID_gp;
        sku = info.pID_kk;
        SDKScript.pay((int)info.Cost, info.Sum, sku, info.ID.ToString(), PlayerData.PID.ToString()
        , PlayerData.NickName, UI_GameServer.s_ServerID.ToString(), "", (success, order) =>
        {
            if (success == 0)
            {
                UIManager.GetCoroutineHost().StartCoroutine(StartRecharge(info, order, 1));
                TalkingGameHelper.OnChargeRequest(order, info.InLogName, info.Cost, "CNY", info.Sum, "LocoCoin");
            }
            else
            {
                Debug.LogError("Google Pay failed" + order);
            }
        });
    }

    /// <summary>
    /// 请求充值协程（重试3次）
    /// </summary>
    public static IEnumerator StartRecharge(tbl_Recharge info, string orderID, int retryTimes)
    {
        // The waiting overlay covers the delay before each attempt. Retry counts 1 to 4 wait 3, 5,
        // 10 and 20 seconds, and any other count continues at once.
        UIManager.ShowWaiting();
        if (retryTimes == 1)
        {
            yield return new WaitForSeconds(3);
        }
        else if (retryTimes == 2)
        {
            yield return new WaitForSeconds(5);
        }
        else if (retryTimes == 3)
        {
            yield return new WaitForSeconds(10);
        }
        else if (retryTimes == 4)
        {
            yield return new WaitForSeconds(20);
        } 
        UIManager.HideWaiting();
        Recharge(info, orderID, retryTimes);
    }

    /// <summary>
    /// Confirms an order with the server and applies the result. A success code updates VIP,
    /// recharge totals, card expiry and items and refreshes open screens; 100 schedules another
    /// attempt; 101 only consumes the purchase on the SDK side; anything else is logged.
    /// </summary>
    private static void Recharge(tbl_Recharge info, string orderID = null, int retryTimes = 0)
    {
        HttpCmd cmd = HttpCmd.CmdGooglePurchase(orderID);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("Recharge: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_Recharge result = GameJson.ToObject<PELVATIA_Recharge>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    if (orderID != null)
                    {
                        TalkingGameHelper.OnChargeSuccess(orderID);
                    }
                    UI_LuxuryReward.m_RechargeTimes = result.SignRechargeTimes;
                    PlayerData.SetFlagValueEx(39, true);
                    if (UI_LuxuryReward.m_Luxurystate)
                    {
                        UIManager.GetLuxuryReward().UpDateView();
                    }

                    TalkingGameHelper.OnEvent("120001-任意充值成功","type"); 
                    // Logs one event for each level gained and must run before VipLevel is
                    // overwritten below. Going from 2 to 4 logs codes 130003 and 130004.
                    if (PlayerData.VipLevel != result.Viplv)
                    {
                        for (int i = PlayerData.VipLevel; i < result.Viplv; ++i)
                        {
                            int vipLv = i + 1;
                            TalkingGameHelper.OnEvent(string.Format("{0}-成为{1}级VIP", 130000 + vipLv, vipLv),"type");
                        }
                    }

                    PlayerData.FlagValueEx = result.FlagValueEx;
                    PlayerData.RechargeEventFlagSet(result.Sum);
                    UI_BigEvent.s_CurReChargeNum = info.Cost;

                    // RechargeMoney still holds the old total here, because it is replaced further
                    // down, so 0 means this was the first recharge. The first-pay reward flow runs
                    // only for non-Type 3 packages while this panel is open.
                    if (PlayerData.RechargeMoney == 0)
                    {
                        //添加首冲
                        if (info.Type != 3 && UIManager.UIExist<UI_Recharge>())
                        {                           
                            tbl_FirstPay firstPay = GameData.GetFirstPay();
                            UI_Recharge recharge = UIManager.GetRecharge();
                            UIManager.GetCoroutineHost().StartCoroutine(recharge.GetHeroOrPet(firstPay.HeroID, () =>
                                {
                                    // Slot 0 holds the first-pay hero with count 1, and the
                                    // first-pay rewards follow it shifted by one place.
                                    int[] reward = new int[firstPay.RewardID.Length + 1];
                                    int[] rewardNum = new int[firstPay.RewardID.Length + 1];
                                    reward[0] = firstPay.HeroID;
                                    rewardNum[0] = 1;
                                    for (int i = 0; i < firstPay.RewardID.Length; i++)
                                    {
                                         reward[i + 1]=firstPay.RewardID[i]; 
                                         rewardNum[i + 1] = firstPay.RewardNum[i];
                                    }
                                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_FirstPayReward.GetResName(), () =>
                                    {
                                        UI_FirstPayReward uiReward = UIManager.GetFirstPayReward();                                        
                                        UICommon.SetUILayerCurtain(uiReward.gameObject);
                                        NGuiHelper.NGuiPopup(uiReward.gameObject, new ActionCallback(new Action_Callback(() =>
                                        {
                                            uiReward.InitData(reward, rewardNum,firstPay.RewardID2,firstPay.RewardNum2);
                                        })));
                                    }, null));

                                }));
                        }
                    }
                    //添加累充礼包
                    else if (!UIManager.UIExist<UI_ShoppingGuide>())
                    {
                        UI_BigEvent.GetBigEventReward();
                    }
                    PlayerData.VipLevel = result.Viplv;

                    PlayerData.RechargeMoney = result.TotalRecharge;

                    PlayerData.UpdateItemChange(result.ItemChange, strJson);

                    if (UIManager.UIExist<UI_Recharge>())
                    {
                        UI_Tips.MessageHint(UIManager.GetCoroutineHost().gameObject, string.Format(GameData.GetLocalText("UI_Recharge", "BuySucGetAward"), PlayerData.BattleRewardData.Diamond));
                    }

                    //是否月卡周卡
                    if (info.Type == 2)
                    {
                        // Card time is counted in milliseconds. Times days are added to the
                        // current expiry if it is still in the future, otherwise to SystemTime.
                        // Times 30 adds 2,592,000,000.
                        if (PlayerData.RechargeLimit.ContainsKey(info.ID.ToString()))
                        {
                            long time = PlayerData.RechargeLimit[info.ID.ToString()];
                            if (time > PlayerData.SystemTime)
                            {
                                PlayerData.RechargeLimit[info.ID.ToString()] = time + info.Times * 3600L * 24L * 1000L;
                            }
                            else
                            {
                                PlayerData.RechargeLimit[info.ID.ToString()] = PlayerData.SystemTime + info.Times * 3600L * 24L * 1000L;
                            }
                        }
                        else
                        {
                            PlayerData.RechargeLimit.Add(info.ID.ToString(), PlayerData.SystemTime + info.Times * 3600L * 24L * 1000L);
                        }
                    }

                    //礼包的充值回调
                    if (info.Type == 3)
                    {
                        if (UIManager.UIExist<UI_ShoppingGuide>())
                        {
                            UIManager.FindUI<UI_ShoppingGuide>().BuyItemCallBack(info.Description1);
                        }
                        else if (UIManager.UIExist<UI_Recharge>())
                        {
                            UIManager.FindUI<UI_Recharge>().BuyItemCallBack(info.Description1);
                        }
                    }

                    if (UIManager.UIExist<UI_Recharge>())
                    {
                        UI_Recharge recharge = UIManager.GetRecharge();
                        recharge.RefreshVipInfo();
                    }

                    SDKScript.googleconsume();
                }
                else if (result.rt == 100)
                {
                    // Counts 1 to 3 schedule the next delayed attempt. At count 4 the error is
                    // only logged, so an order gets at most four attempts.
                    if (retryTimes < 4)
                    {
                        UIManager.GetCoroutineHost().StartCoroutine(StartRecharge(info, orderID, retryTimes + 1));
                    }
                    else
                    {
                        Debug.Log(result.err);
                    }
                }
                else if (result.rt == 101)
                {
                    SDKScript.googleconsume();
                }
                else
                {
                    Debug.Log(result.err);
                }
            }
        }));
    }

    // 打开领取首冲礼包后，等待英雄播放归位动画
    private IEnumerator GetHeroOrPet(int id, Action callback = null)
    {
        //等动画结束

        if (id >= 10001 && id < 20000)
        {
            // 判断英雄是否已拥有
            NTM_Hero hero = HeroWrapper.GetHeroByID(id);
            List<string> resNameList = UI_PubsBg.GetResName();
            resNameList.AddRange(UI_PubsBackground.GetResName());
            yield return UIManager.GetCoroutineHost().StartCoroutine(
                UICommon.LoadUIRes(resNameList, () =>
                {
                }, null));
            UI_PubsBg senceUI = UIManager.GetPubsBg();
            senceUI.initData(() =>
            {
            });
            UI_PubsBg.PlayAnim2(id, HeroWrapper.FindHeroInfo(id).InitStar, hero != null);

        }
        else if (id > 40000 && id < 50000)
        {
            NTM_Pet pet = HeroWrapper.GetPetByID(id);
            yield return UIManager.GetCoroutineHost().StartCoroutine(
                UICommon.LoadUIRes(UI_PubsBg.GetResName(), () =>
                {
                }, null));
            UI_PubsBg senceUI = UIManager.GetPubsBg();
            senceUI.initData(() =>
            {

            });
            UICommon.SetUILayerCurtain(senceUI.gameObject);
            UI_PubsBg.PlayAnim2(id, 1, pet != null);
        }

        // Polls once per frame, so the callback fires only after the reveal scene has been
        // removed.
        while (UIManager.UIExist<UI_PubsBg>())
        {
            yield return null;
        }

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Claims the gift for one VIP level with diamonds. A player with fewer diamonds than Cost[1]
    /// is sent to the no-diamond dialog and no request is made.
    /// </summary>
    private void BuyVipItem(int viplevel)
    {
        tbl_VipConfig info = GameData.GetVipConfig(viplevel);
        if (PlayerData.Diamond < info.Cost[1])
        {
            UI_ConfirmDialog.CreateNoDiamondGoRechargeUI();
            return;
        }
        HttpCmd cmd = HttpCmd.CmdBuyVipItem(viplevel);
        StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("BuyVipItem: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_CommonItem result = GameJson.ToObject<PELVATIA_CommonItem>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    // 标记已领取
                    PlayerData.SetFlagValueEx(20 + viplevel, true);
                    // 成功后控制模块显示
                    UILabel lbl = m_VipRights[viplevel - 1].transform.Find("lijigoumai/lajigoumai_wenzi").GetComponent<UILabel>();
                    lbl.gameObject.SetActive(false);
                    m_VipRights[viplevel - 1].transform.Find("yilingqu").gameObject.SetActive(true);
                    NGuiHelper.SetLabelFont(lbl, 1, Color.black, "FZHTJW");
                    m_VipRights[viplevel - 1].transform.Find("lijigoumai/ok_btn").gameObject.SetActive(false);

                    // 如果有英雄则需要播放归位动画
                    int HeroID = 0;
                    // If several rewards are heroes, the last one in the array is used for the
                    // reveal.
                    for (int i = 0; i < info.RewardID.Length; i++)
                    {
                        if (info.RewardID[i] < 20000 && info.RewardID[i] > 10000)
                        {
                            HeroID = info.RewardID[i];
                        }
                    }
                    
                    if (HeroID > 0)
                    {
                        NTM_Hero hero = HeroWrapper.GetHeroByID(HeroID);
                        tbl_HeroInfo heroinfo = HeroWrapper.FindHeroInfo(HeroID);
                        //播放解锁动画 不设置回调请传null
                        List<string> resNameList = UI_PubsBg.GetResName();
                        resNameList.AddRange(UI_PubsBackground.GetResName());
                        // Item changes are applied after the reveal resources load, and the reward
                        // dialog opens from the scene's initData callback.
                        StartCoroutine(UICommon.LoadUIRes(
                            resNameList, () =>
                        {

                            UI_PubsBg SenceUI = UIManager.GetPubsBg();
                            UICommon.SetUILayerCurtain(SenceUI.gameObject);
                            SenceUI.initData(() =>
                            {
                                //非动画回调
                                UI_ConfirmDialog.RewardDialog(info.RewardID, info.RewardNum, GameData.GetLocalText("UI_Recharge", "GetGift"));
                            });
                            if (hero == null)                            
                            {
                                UI_PubsBg.PlayAnim2(HeroID, heroinfo.InitStar, false);
                            }
                            else
                            {
                                UI_PubsBg.PlayAnim2(HeroID, heroinfo.InitStar, true);
                            }
                            PlayerData.UpdateItemChange(result.ItemChange, strJson);
                        }, null));

                    }
                    else
                    {
                        PlayerData.UpdateItemChange(result.ItemChange, strJson);
                        UI_ConfirmDialog.RewardDialog(info.RewardID, info.RewardNum, GameData.GetLocalText("UI_Recharge", "GetGift"));
                    }
                }
                else
                {
                    Debug.Log(result.err);
                }
            }
        }));
    }

    /// <summary>
    /// True when the level's gift is unclaimed (flag vipLv + 20 unset) and the player's VIP level
    /// has reached it.
    /// </summary>
    public static bool IsHaveVipGiftByVipLv(int vipLv)
    {
        // 已领取
        if (PlayerData.GetFlagValueEx(vipLv + 20))
        {
            return false;
        }
        // 等级不足
        if (PlayerData.VipLevel < vipLv)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Checks levels from 1 upward and decides at the first level whose gift is unclaimed: true if
    /// VipLevel reaches it, false otherwise. It returns false when every level up to VipMax is
    /// claimed.
    /// </summary>
    public static bool IsHaveVipGift()
    {
        for (int i = 1; i <= VipMax; ++i)
        {
            // 已领取
            if (PlayerData.GetFlagValueEx(i + 20))
            {
                continue;
            }
            // 等级不足
            if (PlayerData.VipLevel < i)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// With the flag set, it destroys this panel and refreshes whichever shop screen is underneath,
    /// reopening the food detail view if the shop flag asks for it. Otherwise it resets the flag
    /// and returns to the previous UI.
    /// </summary>
    private void returnBack()
    {
        if (m_ReturnFlag)
        {
            UIManager.DestroyRecharge();
            if (UIManager.UIExist<UI_Shop>())
            {
                UI_Shop.GetShopUI((ShopTypeInfo)UIManager.GetShop().m_ShopType, null, null,UI_Shop.m_isBackFromRobShop);
                if (UI_Shop.s_ShopItemFlag)
                {
                    UI_Shop.s_ShopItemFlag = false;
                    UI_FoodLv3 foodlv3 = UIManager.GetFoodLv3();
                    foodlv3.InitShopData(UI_FoodLv3.m_ItemId, UI_FoodLv3.m_Cost, UI_FoodLv3.m_CoinType, UI_FoodLv3.m_ItemCount, 
                    UIManager.GetShop().m_ShopType, UIManager.GetFoodLv3().m_GridIndex, UIManager.GetFoodLv3().m_NextRefreshTime, null);
                }
            }
            else if (UIManager.UIExist<UI_SoulShop>())
            {
                UI_SoulShop soulshop = UIManager.GetSoulShop();
                soulshop.InitRewardItemInfo();
                soulshop.m_EffectSlider.SetActive(true);
            }
        }
        else
        {
            m_ReturnFlag = true;
            UIManager.ReturnLastUI(this, null, true);
        }
    }

    void Update()
    {
        // Re-registers the escape handler every frame, so the back key always closes this panel
        // the same way the back button does.
        UIManager.SetEscapeCallback<UI_Recharge>(() =>
        {
            returnBack();
        });
    }
}
