/*
 * Shows the result dialog for a single draw: the item's icon, name, count and description, plus a
 * "draw again" button whose cost label and currency sprite depend on the draw type and on how many
 * of certain items the player holds. InitData fills the dialog from an item id, count and type.
 * GemInitData reuses the same layout for a gem, hiding the buttons and icon and spinning a 3D
 * model instead. Pressing the again button checks coin or diamond balances against
 * GameConfig.drawCardPrice, then sends PickChest or PickSoulBox. On success the response updates
 * PlayerData and hands the new item to UI_PubsBg.PlayAnim before this dialog is destroyed. m_Type,
 * set by InitData, is read later by BtnClick and OnPress, so InitData must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UI_PubsItem : MonoBehaviour
{

    /// <summary>
    /// Both buttons share BtnClick, which tells them apart by comparing the clicked object with
    /// these two references.
    /// </summary>
    GameObject m_BtnBack;
    UILabel m_uiLabelBack;
    GameObject m_BtnBuyAgain;
    UILabel m_uiLabelBuyAgain;

    UILabel m_uiLabelItemDes;
    UILabel m_uiLabelItemName;
    UISprite m_uiSprItemIcon;
    UISprite m_uiSprItemIconBg;
    UISprite m_uiSprItemFrame;
    UILabel m_uiLabelItemCount;

    /// <summary>
    /// Draw type set by InitData. The values 0, 1, -1, 3 and 4 get their own branches. GemInitData
    /// never sets it, so it keeps its default of 0 there.
    /// </summary>
    int m_Type;
    /// <summary>
    /// Panel showing the held count and name of item 55007 or 55008. It is pressable for a tip, and
    /// InitData shows it only for types 0 and 1 when that item is held.
    /// </summary>
    GameObject m_kaquan;

    UILabel m_uiLabelTitle;
    /// <summary>
    /// Five attribute labels (pro0 to pro4). Both init methods loop over exactly five entries to
    /// match this array.
    /// </summary>
    UILabel[] m_uiLabelAttr;

    /// <summary>
    /// Invoked once from OnDestroy. Only GemInitData assigns it, so it stays null for dialogs set
    /// up by InitData.
    /// </summary>
    System.Action m_Callback;

    // 3d gem
    GameObject m_ModelParent;
    /// <summary>
    /// The gem model is assigned asynchronously in the CreateUI3DEffect callback. It stays null
    /// until that callback runs.
    /// </summary>
    GameObject m_GemModle;
    /// <summary>
    /// Rebuilt on each GemInitData call; CreateEffect appends one entry before the list is handed
    /// to CreateUI3DEffect.
    /// </summary>
    List<UICommon.UI3DData> m_ModelSourceList;
    /// <summary>
    /// Starting rotation of the gem model. Each spin step is an offset from it, and the loop resets
    /// the model to it after every full turn.
    /// </summary>
    Vector3 m_GemModleRot;

    /// <summary>
    /// Caches child objects through fixed hierarchy paths. Transform.Find returns null for a
    /// missing path, so any renamed child makes the following .gameObject or GetComponent call
    /// throw.
    /// </summary>
    void Awake()
    {
        //fit
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>() { transform.Find("btn").gameObject.GetComponent<UIAnchor>() }, this.gameObject);

        m_BtnBack = transform.Find("btn/back/back_btn").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        m_BtnBuyAgain = transform.Find("btn/again/again_btn").gameObject;
        UIEventListener.Get(m_BtnBuyAgain).onClick = BtnClick;
        m_uiLabelBack = transform.Find("btn/back/back_lbli").GetComponent<UILabel>();
        m_uiLabelBuyAgain = transform.Find("btn/again/again_lbl").GetComponent<UILabel>();
        // Must come after both button labels are cached just above, since it writes their text.
        SetLabelMultiLauguage();
        NGuiHelper.SetLabelFont(m_uiLabelBack, 2, Color.black, "FZHTJW");
        NGuiHelper.SetLabelFont(m_uiLabelBuyAgain, 2, Color.black, "FZHTJW");

        m_uiLabelItemDes = transform.Find("dialog/items/des/des_lbl").GetComponent<UILabel>();
        // The description grows vertically with its text, anchored on the left.
        m_uiLabelItemDes.overflowMethod = UILabel.Overflow.ResizeHeight;
        m_uiLabelItemDes.pivot = UIWidget.Pivot.Left;
        m_uiLabelItemDes.alignment = NGUIText.Alignment.Left;
        m_uiLabelItemName = transform.Find("dialog/items/name_lbl").GetComponent<UILabel>();
        m_uiLabelItemCount = transform.Find("dialog/items/num_lbl").GetComponent<UILabel>();
        m_uiLabelItemCount.effectStyle = UILabel.Effect.Outline;
        m_uiLabelItemCount.effectDistance = new Vector2(1, 1);
        m_uiSprItemIcon = transform.Find("dialog/items/item/icon").GetComponent<UISprite>();
        m_uiSprItemIconBg = transform.Find("dialog/items/item/icon_bg").GetComponent<UISprite>();
        m_uiSprItemFrame = transform.Find("dialog/items/item/frame").GetComponent<UISprite>();
        
        m_uiLabelTitle = transform.Find("dialog/head/head_lbl").GetComponent<UILabel>();
        UI_PubsBackground.GetLight(transform.Find("dialog/head/head_bg").gameObject, 0.3f);
        m_kaquan = transform.Find("kaquan").gameObject;
        // Adds a 160 by 40 collider so the sprite can receive the press events wired up two lines
        // below.
        m_kaquan.transform.Find("kaquan_di").gameObject.AddComponent<BoxCollider>().size = new Vector3(160, 40, 0);
        // Hidden by default; InitData shows it again only for type 1.
        this.transform.Find("btn/again/baodi").gameObject.SetActive(false);
        UIEventListener.Get(m_kaquan.transform.Find("kaquan_di").gameObject).onPress = OnPress;
        m_kaquan.SetActive(false);

        // The loop bound 5 must match the pro0 to pro4 children in the prefab and the five recipe
        // description slots read in InitData.
        m_uiLabelAttr = new UILabel[5];
        for (int i = 0; i < 5; i++)
        {
            m_uiLabelAttr[i] = transform.Find("dialog/items/des/att/pro" + i).GetComponent<UILabel>();
            SetUILabel(m_uiLabelAttr[i]);
        }

        UICommon.SetUILayerCurtain(this.gameObject);
    }

    /// <summary>
    /// On press down, shows a tip for item 55007 when m_Type is 0 and for 55008 for any other type.
    /// The tip appears 30 units below the pressed object. Release closes every open tip.
    /// </summary>
    void OnPress(GameObject obj, bool state)
    {
        if (state)
        {
            PicTipsBgType picTipBgType;//背景
            Vector3 picTipPos;                                  //位置
            picTipPos = new Vector3(0, -30, 0);
            picTipBgType = PicTipsBgType.HorizontalTopLeft;
            if (m_Type == 0)
            {
                UI_PicTips.ShowSimpleTips(obj, 55007, 1, picTipBgType, picTipPos);
            }
            else
            {
                UI_PicTips.ShowSimpleTips(obj, 55008, 1, picTipBgType, picTipPos);
            }
        }
        else
        {
            UI_PicTips.OffAllTips();
        }
    }

    /// <summary>
    /// ResizeFreely lets each attribute label widen to fit its text while staying left-anchored.
    /// </summary>
    void SetUILabel(UILabel uiLabel)
    {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Left;
        uiLabel.alignment = NGUIText.Alignment.Left;
    }


    /// <summary>
    /// 设置Label的多语言
    /// </summary>
    void SetLabelMultiLauguage()
    {
        m_uiLabelBack.text = GameData.GetLocalText("UI_PubsItem", "back");
        m_uiLabelBuyAgain.text = GameData.GetLocalText("UI_PubsItem", "moreAgain");
    }
    void Start()
    {
    }
    /// <summary>
    /// Clears the soul-box entry flag before leaving. The pubs background is destroyed only in the
    /// completion callback, after UIManager has returned to the previous UI.
    /// </summary>
    void returnBack()
    {
        if (UI_Pubs_New.s_IsFromSoulBox)
        {
            UI_Pubs_New.s_IsFromSoulBox = false;
        }
        UIManager.ReturnLastUI(this,
            delegate ()
            {
                UIManager.DestroyPubsBg();
            }
        );
    }
    // Update is called once per frame
    void Update()
    {
        // Re-registers the escape handler each frame so Escape goes back through returnBack while
        // this dialog is open. This matters for gem dialogs, whose back button is hidden.
        UIManager.SetEscapeCallback<UI_PubsItem>(delegate
        {
            returnBack();
        }); 
    }

    /// <summary>
    /// The single resource path is also passed to ReleaseAssetFromDict in OnDestroy, so loading and
    /// release use the same list.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string> { 
            "Pubs/" + "UI_PubsItem"
        };
    }

    /// <summary>
    /// Runs the stored callback first, then removes this dialog from UIManager's registry and
    /// releases its prefab resource.
    /// </summary>
    void OnDestroy()
    {
        if (m_Callback != null)
        {
            m_Callback();
        }
        UIManager.RemoveDict<UI_PubsItem>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
    /// <summary>
    /// type:抽卡类型
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="itemCount"></param>
    public void InitData(int itemId, int itemCount, int type)
    {
        // Item ids strictly between 51000 and 52000 take their attribute text from a recipe. Any
        // other id shows the plain description with all attribute labels hidden.
        m_Type = type;
        if (itemId > 51000 && itemId < 52000)
        {
            m_kaquan.SetActive(false);
            var recipe = ItemWrapper.FindRecipe(itemId);
            // Despite its name, this becomes true once any slot has text. That hides the plain
            // description. Example: slots ["A","null","null","null","null"] show label 0, hide
            // labels 1 to 4, and hide the description.
            bool isAttrEmpty = false;
            for (int i = 0; i < 5; i++)
            {
                // Assumes Description has at least five entries. The literal string "null" marks
                // an empty slot.
                string des = recipe.Description[i];
                if (!des.Equals("null")) 
                {
                    m_uiLabelAttr[i].text = des;
                    isAttrEmpty = true;
                }
                else
                {
                    m_uiLabelAttr[i].gameObject.SetActive(false);
                }
            }
            if (isAttrEmpty)
            {
                m_uiLabelItemDes.gameObject.SetActive(false);
            }
            else
            {
                m_uiLabelItemDes.text = ResWrapper.GetDescription(itemId);
            }
        }
        else
        {
            m_uiLabelItemDes.text = ResWrapper.GetDescription(itemId);
            for (int i = 0; i < 5; i++)
            {
                m_uiLabelAttr[i].gameObject.SetActive(false);
            }
        }
        // Hides both ticket icons on the again button; the branches below pick the currency
        // through the money or diamond sprite instead.
        this.transform.Find("btn/again/boluopi1").gameObject.SetActive(false);
        this.transform.Find("btn/again/langmujiu1").gameObject.SetActive(false);
        // Cost label for the again button. The type branches below write it; any type outside 0,
        // 1, -1, 3 and 4 leaves its prefab text unchanged.
        UILabel uiCost = this.transform.Find("btn/again/cost_lbl").GetComponent<UILabel>();
        uiCost.overflowMethod = UILabel.Overflow.ResizeFreely;
        // Type 0 first fills the panel for item 55007, then shows or hides it by the held count.
        // If the item is held, the cost is "1" with the boluopi1 sprite. Otherwise the cost is
        // drawCardPrice[0] with the money sprite.
        if (m_Type == 0)
        {
            //set boluo card form
            m_kaquan.SetActive(true);
            m_kaquan.transform.Find("langmujiu_icon").GetComponent<UISprite>().gameObject.SetActive(false);
            m_kaquan.transform.Find("boluopi_icon").GetComponent<UISprite>().gameObject.SetActive(true);
            m_kaquan.transform.Find("kaquan_shuzi").GetComponent<UILabel>().text = "x" + ItemWrapper.GetItemCount(55007).ToString();
            m_kaquan.transform.Find("kaquan_wenzi").GetComponent<UILabel>().text = ItemWrapper.FindItemInfo(55007).Name;
            if (ItemWrapper.GetItemCount(55007) > 0)
            {
                m_kaquan.SetActive(true);
                uiCost.text = "1";
                this.transform.Find("btn/again/money").GetComponent<UISprite>().spriteName = "boluopi1@sprite";
            }
            else
            {
                m_kaquan.SetActive(false);
                uiCost.text = GameConfig.drawCardPrice[0].ToString();
                this.transform.Find("btn/again/money").GetComponent<UISprite>().spriteName = "money@sprite";
            }
            this.transform.Find("btn/again/diamond").gameObject.SetActive(false);
            if(UIManager.UIExist<UI_Pubs_New>())
                UIManager.GetPubs_New().SetPubDetail(0);
        }
        else if (m_Type == 1 || m_Type == -1)
        {
            m_kaquan.SetActive(true);
            m_kaquan.transform.Find("langmujiu_icon").GetComponent<UISprite>().gameObject.SetActive(true);
            m_kaquan.transform.Find("boluopi_icon").GetComponent<UISprite>().gameObject.SetActive(false);
            m_kaquan.transform.Find("kaquan_shuzi").GetComponent<UILabel>().text = "x" + ItemWrapper.GetItemCount(55008).ToString();
            m_kaquan.transform.Find("kaquan_wenzi").GetComponent<UILabel>().text = ItemWrapper.FindItemInfo(55008).Name;
            if (m_Type == -1)
            {
                // 韩国版十连抽取消半价
                m_kaquan.SetActive(false);
                uiCost.text = GameConfig.drawCardPrice[4].ToString();
                this.transform.Find("btn/again/diamond").GetComponent<UISprite>().spriteName = "diamond@sprite";
            }
            else
            {
                if (ItemWrapper.GetItemCount(55008) > 0)
                {
                    m_kaquan.SetActive(true);
                    uiCost.text = "1";
                    this.transform.Find("btn/again/diamond").GetComponent<UISprite>().spriteName = "langmujiu1@sprite";
                }
                else
                {
                    m_kaquan.SetActive(false);
                    uiCost.text = GameConfig.drawCardPrice[2].ToString();
                    this.transform.Find("btn/again/diamond").GetComponent<UISprite>().spriteName = "diamond@sprite";
                }
                // Shows the remaining-count label only for type 1. With countremian 3 it formats
                // the text with 2. With countremian 1 or less it uses the fixed HeroLeftTimes0
                // text.
                this.transform.Find("btn/again/baodi").gameObject.SetActive(true);
                UILabel HeroLeftTimes = this.transform.Find("btn/again/baodi").GetComponent<UILabel>();
                if (PlayerData.PubsInfo.countremian <= 1)
                {
                    HeroLeftTimes.text = GameData.GetLocalText("UI_Pubs_New", "HeroLeftTimes0");
                }
                else
                {
                    HeroLeftTimes.text = string.Format(GameData.GetLocalText("UI_Pubs_New", "HeroLeftTimes"), PlayerData.PubsInfo.countremian - 1);
                }
            }
            this.transform.Find("btn/again/money").gameObject.SetActive(false);
            // Tells the pubs screen which detail to show, when that screen exists. When s_IsKorea
            // is set, type -1 maps to -1 and type 1 to 2; otherwise both map to 1.
            if(UIManager.UIExist<UI_Pubs_New>())
            {
                if (UI_Pubs_New.s_IsKorea)
                {
                    if (m_Type == -1)
                        UIManager.GetPubs_New().SetPubDetail(-1);
                    else UIManager.GetPubs_New().SetPubDetail(2);                      
                }
                else
                    UIManager.GetPubs_New().SetPubDetail(1);
            }
        }
        else if (m_Type == 3)
        {
            m_kaquan.SetActive(false);
            // Remaining count is 5 minus the use count stored under key 109. Example: 2 used
            // leaves 3, so the coin price drawCardPrice[5] applies. At 5 or more used it drops to
            // 0 or below, and drawCardPrice[7] shows with the diamond sprite on the money object.
            int vipCount = 5 - PlayerData.GetVipCountByKey(109);
            if (vipCount > 0)
            {
                uiCost.text = GameConfig.drawCardPrice[5].ToString();
                this.transform.Find("btn/again/money").GetComponent<UISprite>().spriteName = "money@sprite";
            }
            else
            {
                uiCost.text = GameConfig.drawCardPrice[7].ToString();
                this.transform.Find("btn/again/money").GetComponent<UISprite>().spriteName = "diamond@sprite";
            }
            this.transform.Find("btn/again/diamond").gameObject.SetActive(false);
            if(UIManager.UIExist<UI_Pubs_New>())
                UIManager.GetPubs_New().SetPubDetail(1);
        }
        else if (m_Type == 4)
        {
            // Type 4 uses item 55027 when held, shown with that item's icon and cost "1".
            // Otherwise it shows UI_BoxShop.s_OneTimesCost with the icon of item 50003.
            m_kaquan.SetActive(false);
            UISprite uiSpr = this.transform.Find("btn/again/money").GetComponent<UISprite>();
            if (ItemWrapper.GetItemCount(55027) > 0)
            {
                uiCost.text = "1";
                NGuiHelper.ChangeIconByID(uiSpr, 55027, string.Empty, false, false);
            }
            else
            {
                uiCost.text = UI_BoxShop.s_OneTimesCost.ToString();
                NGuiHelper.ChangeIconByID(uiSpr, 50003, string.Empty, false, false);
            }
            this.transform.Find("btn/again/diamond").gameObject.SetActive(false);
        }

        // Common to every type: rarity-coloured name, count such as "x3" for itemCount 3, icon,
        // frame and background all come from itemId.
        tbl_ItemInfo item = ItemWrapper.FindItemInfo(itemId);
        NGuiHelper.SetItemRareWithOutline(m_uiLabelItemName, item.Rare, true);
        m_uiLabelItemName.text = ResWrapper.GetName(itemId);
        m_uiLabelItemCount.text = "x" + itemCount;
        NGuiHelper.ChangeIconByID(m_uiSprItemIcon, itemId);
        NGuiHelper.ChangeSmallFrameByID(m_uiSprItemFrame, itemId);
        NGuiHelper.ChangeIconBackground(m_uiSprItemIconBg, itemId);

        m_uiLabelTitle.text = GameData.GetLocalText("UI_PubsItem", "getBonus");
        NGuiHelper.SetLabelFont(m_uiLabelTitle, 2, Color.black, "FZHTJW");

    }

    /// <summary>
    /// 宝石界面的宝石item,界面中间显示的是宝石的加属性说明
    /// </summary>
    /// <param name="itemId"></param>
    public void GemInitData(int itemId, System.Action callback = null)
    {
        // Dims the area behind this dialog and keeps the callback for OnDestroy.
        UIManager.GrayShade(-1, this.gameObject, 0.7f);
        m_Callback = callback;
        tbl_ItemInfo item = ItemWrapper.FindItemInfo(itemId);
        tbl_GemInfo gem = GameData.GetGemInfo(itemId);
        // The description shows the gem's attribute name followed by "+ " and its value.
        m_uiLabelItemDes.text = GameData.GetAttrIndexInfoByID(gem.Type).Name + "+ " + gem.Value;
        for (int i = 0; i < 5; i++)
        {
            m_uiLabelAttr[i].gameObject.SetActive(false);
        }

        tbl_ItemInfo gemInfo = ItemWrapper.FindItemInfo(itemId);
        NGuiHelper.SetItemRareWithOutline(m_uiLabelItemName, gemInfo.Rare, true);
        m_uiLabelItemName.text = ResWrapper.GetName(itemId);
        // The count and flat icon are hidden; the icon object still serves as the position anchor
        // for the 3D effect built below.
        m_uiLabelItemCount.gameObject.SetActive(false);
        NGuiHelper.ChangeSmallFrameByID(m_uiSprItemFrame, itemId);
        m_uiSprItemIcon.gameObject.SetActive(false);
        
        NGuiHelper.ChangeIconBackground(m_uiSprItemIconBg, itemId);

        m_uiLabelTitle.text = GameData.GetLocalText("UI_PubsItem", "lvUp");
        NGuiHelper.SetLabelFont(m_uiLabelTitle, 2, Color.black, "FZHTJW");

        // Hides both button groups, so BtnClick cannot fire. The dialog can then only be left
        // through Escape in Update.
        m_BtnBack.transform.parent.gameObject.SetActive(false);
        m_BtnBuyAgain.transform.parent.gameObject.SetActive(false);

        // The model path comes from the first Model3D entry of the resource info found through the
        // item's look id.
        int lookId = ResWrapper.GetLookID(itemId);
        tbl_ResInfo resInfo = GameData.FindResInfo(lookId);
        m_ModelSourceList = new List<UICommon.UI3DData>();
        //1 绘制UI3d光效
        CreateEffect(m_uiSprItemIcon.gameObject, resInfo.Model3D[0], 150);
        // The callback receives the created object. It stores the object's parent as
        // m_ModelParent, scales it up 250 times and records its start rotation. It then starts the
        // endless spin and moves the parent to the NPC 3D layer.
        UICommon.CreateUI3DEffect(m_ModelSourceList, this, m_ModelParent, delegate (GameObject _obj)
        {
            m_ModelParent = _obj.transform.parent.gameObject;
            _obj.transform.localScale *= 250;
            m_GemModle = _obj;
            m_GemModleRot = m_GemModle.transform.eulerAngles;
            SetObjRot(m_GemModle);
            UICommon.Set3DLayerNpc(m_ModelParent);
        });

    }
    /// <summary>
    /// Builds one looping 3D entry placed at the anchor's world position with the given Z depth.
    /// The fixed rotation is (-90, -90, 0) with no action names, and the entry is appended to
    /// m_ModelSourceList, which must already exist.
    /// </summary>
    void CreateEffect(GameObject pos, string EffectPath, int PosZ)
    {
        UICommon.UI3DData data = new UICommon.UI3DData();
        data.ModelPath = EffectPath;
        data.Pos = pos.transform.position;
        data.IsLoop = true;
        data.Z = PosZ;
        data.Rot = new Vector3(-90, -90, 0);
        data.ActionName = new List<string>();
        m_ModelSourceList.Add(data);

    }

    /// <summary>
    /// Chains eight 0.65 s rotations, each 45 degrees further around Y, down to -360, for 5.2 s per
    /// turn. The closing callback snaps the object back to m_GemModleRot so angles don't drift.
    /// ActionForever repeats the sequence.
    /// </summary>
    void SetObjRot(GameObject obj)
    {
        float _intTime = 0.65f;
        ActionRotateTo _actionRotate01 = new ActionRotateTo(_intTime, m_GemModleRot + new Vector3(0, -45, 0));
        ActionRotateTo _actionRotate02 = new ActionRotateTo(_intTime, m_GemModleRot + new Vector3(0, -90, 0));
        ActionRotateTo _actionRotate03 = new ActionRotateTo(_intTime, m_GemModleRot + new Vector3(0, -135, 0));
        ActionRotateTo _actionRotate04 = new ActionRotateTo(_intTime, m_GemModleRot + new Vector3(0, -180, 0));
        ActionRotateTo _actionRotate05 = new ActionRotateTo(_intTime, m_GemModleRot + new Vector3(0, -225, 0));
        ActionRotateTo _actionRotate06 = new ActionRotateTo(_intTime, m_GemModleRot + new Vector3(0, -270, 0));
        ActionRotateTo _actionRotate07 = new ActionRotateTo(_intTime, m_GemModleRot + new Vector3(0, -315, 0));
        ActionRotateTo _actionRotate08 = new ActionRotateTo(_intTime, m_GemModleRot + new Vector3(0, -360, 0));

        ActionCallback _actionCallback = new ActionCallback(delegate
        {
            obj.transform.eulerAngles = m_GemModleRot;
        });

        ActionSequence _actionSquence = new ActionSequence(new ActionBase[] { _actionRotate01, _actionRotate02,
            _actionRotate03,_actionRotate04,_actionRotate05,_actionRotate06,_actionRotate07,_actionRotate08,_actionCallback});

        iAction.AddAction(obj, new ActionForever(_actionSquence));
    }

    /// <summary>
    /// Returns true when heroId is absent from the id list parsed from the response JSON. The
    /// result is passed to PlayAnim for hero results.
    /// </summary>
    bool IsChangeToSprite(string strJson, int heroId)
    {
        List<int> list = GameJson.ToIDList(strJson);
        return !list.Contains(heroId);
    }

    /// <summary>
    /// Sends the soul-box draw request with argument 0. This handler parses the JSON without first
    /// checking ret and relies only on the rt field.
    /// </summary>
    void PickSoulBox()
    {
        HttpCmd cmd = HttpCmd.CmdPickSoulBoxRK(0);
        StartCoroutine(HttpBase.SendMsg(cmd, delegate (HttpResult ret, string strJson)
        {
            Debug.Log("PickSoulBox: " + strJson);
            PELVATIA_PubsChest pubsChest = GameJson.ToObject<PELVATIA_PubsChest>(strJson);
            if (pubsChest.rt == (int)HttpResult.Success)
            {
                if (UIManager.UIExist<UI_Pubs_New>())
                {
                    UI_Pubs_New ui = UIManager.GetPubs_New();
                    // Updates the pubs progress bar. Example: ProgressBar 3 and ProgressBarMax 10
                    // show "3 / 10" and scale the bar to 0.3 on X.
                    ui.transform.Find("jiuguan/hunxia/bar/num").GetComponent<UILabel>().text = pubsChest.ProgressBar + " / " + pubsChest.ProgressBarMax;
                    ui.transform.Find("jiuguan/hunxia/bar/bar").localScale = new Vector3((float)pubsChest.ProgressBar / (float)pubsChest.ProgressBarMax, 1, 1);
                }
                PlayerData.PubsInfo.FreeTimes = pubsChest.FreeTimes;
                PlayerData.FreeTimes = pubsChest.FreeTimes;
                PlayerData.UpdateItemChange(pubsChest.ItemChange, strJson);
                // The first lotteryresult row holds the item id at index 1 and the count at index
                // 2. Hero ids, strictly between 10000 and 20000, take their count from index 4
                // instead.
                int itemId = pubsChest.lotteryresult[0][1];
                int itemCount = pubsChest.lotteryresult[0][2];
                if (itemId > 10000 && itemId < 20000)
                {
                    itemCount = pubsChest.lotteryresult[0][4];
                    // Hero results load the hero UI resources first, then play animation 0 and
                    // destroy this dialog. Ids in 30000 to 40000 or 50000 to 60000, both
                    // exclusive, play animation 1 at once. Any other id runs neither branch, and
                    // this dialog stays open.
                    StartCoroutine(UICommon.LoadUIRes(UI_PubsHero.GetResName(), delegate
                    {
                        UI_PubsBg.PlayAnim(0, itemId, -1, itemCount, IsChangeToSprite(strJson, itemId));
                        UIManager.DestroyPubsItem();
                    }, null));
                }
                else if ((itemId > 30000 && itemId < 40000) || (itemId > 50000 && itemId < 60000))
                {
                    UI_PubsBg.PlayAnim(1, itemId, -1, itemCount, false);
                    UIManager.DestroyPubsItem();
                }
            }
            else
            {
                Debug.Log(pubsChest.err);
            }
        }, eWarningLevel.Normal, 6f));
    }

    /// <summary>
    /// 抽奖
    /// </summary>
    /// <param name="type">0:普通;1:宝石</param>
    void PickChest(int type, int combo)
    {
        // Sends a draw request for the given type and combo. Only a successful transport result is
        // parsed, and the game data is touched only when rt also reports success.
        HttpCmd cmd = HttpCmd.CmdPickChest(type, combo);
        StartCoroutine(HttpBase.SendMsg(cmd, delegate (HttpResult ret, string strJson)
        {
            Debug.Log("CmdPickChest: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_PubsChest pubsChest = GameJson.ToObject<PELVATIA_PubsChest>(strJson);
                if (pubsChest.rt == (int)HttpResult.Success)
                {
                    // A single type 3 draw raises the key 109 counter, which lowers the remaining
                    // count InitData and BtnClick compute for the next draw.
                    if (type == 3 && combo == 0)
                    {
                        PlayerData.AddVipCountByKey(109);
                    }
                    // PubsInfo may not exist yet, so one is created before the response fields are
                    // copied in.
                    if (PlayerData.PubsInfo == null)
                    {
                        PlayerData.PubsInfo = new PELVATIA_PubsInfo();
                    }
                    PlayerData.PubsInfo.FreeTimes = pubsChest.FreeTimes;
                    PlayerData.PubsInfo.countremian = pubsChest.countremian;
                    PlayerData.NextFreeTime = pubsChest.NextFreeTime;
                    PlayerData.FreeTimes = pubsChest.FreeTimes;
                    PlayerData.UpdateItemChange(pubsChest.ItemChange, strJson);
                    PlayerData.FlagValueEx = pubsChest.FlagValueEx;
                    int itemId = pubsChest.lotteryresult[0][1];
                    int itemCount = pubsChest.lotteryresult[0][2];
                    if (itemId > 10000 && itemId < 20000)
                    {
                        itemCount = pubsChest.lotteryresult[0][4];
                        StartCoroutine(UICommon.LoadUIRes(UI_PubsHero.GetResName(), delegate
                        {
                            // Unlike PickSoulBox, the draw type is forwarded to PlayAnim so the
                            // next result dialog keeps the same type.
                            UI_PubsBg.PlayAnim(0, itemId, type, itemCount, IsChangeToSprite(strJson, itemId));
                            UIManager.DestroyPubsItem();
                        }, null));
                    }
                    else if ((itemId > 30000 && itemId < 40000) || (itemId > 50000 && itemId < 60000))
                    {
                        UI_PubsBg.PlayAnim(1, itemId, type, itemCount, false);
                        UIManager.DestroyPubsItem();
                    }
                }
                else
                {
                    Debug.Log(pubsChest.err);
                }
            }
        }, eWarningLevel.Normal, 6f));
    }

    /// <summary>
    /// The again button first checks the balance for the current type. On shortfall it opens a coin
    /// or recharge prompt and returns without sending anything. If the check passes, it sends
    /// PickChest(m_Type, 0); type -1 instead goes to PickSoulBox.
    /// </summary>
    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            returnBack();
        }
        else if (obj == m_BtnBuyAgain)
        {
            // Type -1 has its own path: it needs drawCardPrice[4] diamonds and then sends
            // PickSoulBox instead of PickChest.
            if (m_Type == -1)
            {
                if (PlayerData.Diamond < GameConfig.drawCardPrice[4])
                {
                    UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate
                    {
                        UI_Recharge.SetReturnFlag(false);
                        UIManager.DestroyPubs_New();
                        UIManager.DestroyPubsBg();
                        UIManager.DestroyPubsItem();
                    });
                    return;
                }
                PickSoulBox();
                return;
            }

            // A type 0 draw while holding item 55007 skips the coin check entirely and goes
            // straight to PickChest.
            if (m_Type == 0 && ItemWrapper.GetItemCount(55007) == 0)
            {
                if (
                    PlayerData.Coin < GameConfig.drawCardPrice[0])
                {
                    UI_GoldStone.CreateNoCoinGoGoldUI();
                    return;
                }
            }
            else if (m_Type == 3)
            {
                // Same remaining-count rule as InitData. Above 0, the coin price drawCardPrice[5]
                // is checked; at 0 or below, the diamond price drawCardPrice[7] is checked.
                int vipCount = 5 - PlayerData.GetVipCountByKey(109);
                if (vipCount > 0 && PlayerData.Coin < GameConfig.drawCardPrice[5])
                {
                    UI_GoldStone.CreateNoCoinGoGoldUI();
                    return;
                }
                if (vipCount <= 0 && PlayerData.Diamond < GameConfig.drawCardPrice[7])
                {
                    // Confirming the recharge prompt closes the pubs screen, its background and
                    // this dialog.
                    UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate
                    {
                        UI_Recharge.SetReturnFlag(false);
                        UIManager.DestroyPubs_New();
                        UIManager.DestroyPubsBg();
                        UIManager.DestroyPubsItem();
                    });
                    return;
                }
            }
            else if (m_Type == 1 && ItemWrapper.GetItemCount(55008) == 0)
            {
                if (
                    PlayerData.Diamond < GameConfig.drawCardPrice[2])
                {
                    UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate
                    {
                        UI_Recharge.SetReturnFlag(false);
                        UIManager.DestroyPubs_New();
                        UIManager.DestroyPubsBg();
                        UIManager.DestroyPubsItem();
                    });
                    return;
                }
            }
            else if (m_Type == 4 && ItemWrapper.GetItemCount(55027) == 0 && PlayerData.Diamond < UI_BoxShop.s_OneTimesCost)
            {
                UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate
                {
                    UI_Recharge.SetReturnFlag(false);
                    UIManager.DestroyPubsBg();
                    UIManager.DestroyPubsItem();
                });
                return;
            }
            PickChest(m_Type, 0);
        }
    }
}

/// <summary>
/// Plain holder pairing an item id and a change-to-sprite flag with icon, zone and 3D box objects
/// and the box's opened state. The constructor assigns all six fields exactly as passed.
/// </summary>
public class TenPumpInfo
{
    public int itemId;
    public bool isChangeToSprite;
    public GameObject itemIcon;
    public GameObject itemZone;
    public GameObject box3D;
    public bool box3DIsOpened;

    public TenPumpInfo(int itemId, bool isChangeToSprite, GameObject itemIcon, GameObject itemZone, GameObject box3D, bool box3DIsOpened)
    {
        this.itemId = itemId;
        this.isChangeToSprite = isChangeToSprite;
        this.itemIcon = itemIcon;
        this.itemZone = itemZone;
        this.box3D = box3D;
        this.box3DIsOpened = box3DIsOpened;
    }
}
