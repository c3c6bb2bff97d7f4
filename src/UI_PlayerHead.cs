/*
 * A popup panel that either lets the player pick an avatar from owned heroes or pick one reward
 * from a soul box, depending on the mode given to Init. Awake looks up the child objects and hides
 * a template cell. Init then clones that template into a five-column grid and records each clone
 * in a dictionary keyed by the clone, valued by hero or item ID. Clicking a clone moves the
 * highlight and sets the chosen ID. The OK button sends an HTTP request for the current mode, and
 * on success the panel destroys itself through UIManager and refreshes the player info or backpack
 * screen.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

public class UI_PlayerHead : MonoBehaviour {

    #region 资源初始化
    /// <summary>
    /// Returns the one prefab path the loader needs to build this panel.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> resName = new List<string>();
        resName.Add("PlayerInfo/UI_PlayerHead");
		return resName;
    }
    #endregion

    #region Field
    /// <summary>
    /// Hidden in Awake; every grid cell is a clone of it, and its local position is the grid origin
    /// for index 0.
    /// </summary>
    private GameObject m_Item;

    private GameObject m_BtnOk;

    private UILabel m_Title;

    private UILabel m_Tip;

    /// <summary>
    /// The offsets of this marker and the row marker from the template give the column and row
    /// spacing used in CreatHead and CreatItem.
    /// </summary>
    private Transform m_ItemPosX;

    private Transform m_ItemPosY;

    /// <summary>
    /// Maps each clone to its hero or item ID; ChooseHead reads the clicked entry and walks all
    /// keys to clear highlights.
    /// </summary>
    private Dictionary<GameObject, int> m_HeroHeadDic = new Dictionary<GameObject,int>();

    /// <summary>
    /// Filled only in soul-box mode with the count shown on each item; Choose reads it for the
    /// selected ID. Item IDs must be unique within a box, since Add throws on a repeated key.
    /// </summary>
    private Dictionary<int, int> m_ItemNumDic = new Dictionary<int, int>();

    private List<int> m_HerosIDlist;

    /// <summary>
    /// The ID sent on OK; preset while the cells are built, so confirming without a click keeps the
    /// preselected cell.
    /// </summary>
    private int m_ChooseID;

    private List<tbl_SoulBox> m_SoulBoxs = new List<tbl_SoulBox>();

    private int m_BoxID;

    private PlayerHeadOpenType m_OpenType;
    #endregion

	#region 初始化
	private void Awake()
	{
        // Claims the escape-key holder for this panel; OnDestroy hands it back.
        UIManager.s_EscapeHolderClassLock = this.name;
        UICommon.ScreenAutoFit(this.gameObject);

		UIManager.GrayShade(-1,this.gameObject);
		NGuiHelper.NGuiPopup(this.gameObject);

        m_Item = this.transform.Find("items/ScrollView/item").gameObject;
        // Hidden so only the positioned clones are visible.
        m_Item.SetActive(false);

        m_BtnOk = this.transform.Find("qianghuabutton/anniulv").gameObject;

        m_ItemPosX = this.transform.Find("items/ScrollView/col_pos");
        m_ItemPosY = this.transform.Find("items/ScrollView/row_pos");

        m_Title = this.transform.Find("biaoti").GetComponent<UILabel>();

        m_Tip = this.transform.Find("items/ScrollView/tip").GetComponent<UILabel>();

        this.transform.Find("items/ScrollView").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;

        UIEventListener.Get(m_BtnOk).onClick = Choose;
    }

    private void Start()
    {
        // Puts the scroll view's panel one depth above the root panel so the cells draw over the
        // popup background.
        this.transform.Find("items/ScrollView").GetComponent<UIPanel>().depth = this.GetComponent<UIPanel>().depth + 1;
    }

    /// <summary>
    /// itemID is used only in SoulBox mode, where it is the box ID sent with the open request.
    /// </summary>
    public void Init(PlayerHeadOpenType opentype = PlayerHeadOpenType.PlayerHead, int itemID = 0)
    {
        m_OpenType = opentype;
        m_BoxID = itemID;
        switch (opentype)
        {
            case PlayerHeadOpenType.PlayerHead:
                // An icon value below 10000 is replaced by the hero returned for index 1 before
                // any cell is compared against it.
                if (PlayerData.Icon<10000) {
                    PlayerData.Icon = HeroWrapper.GetHeroByIndex(1).id;
                }
                // Counts only the cells actually created, so skipped heroes leave no gaps in the
                // grid.
                int index = 0;
                for (int i = 0; i < HeroWrapper.Heros.Count; i++)
                {
                    if (HeroWrapper.Heros[i].id < 19000 || HeroWrapper.Heros[i].id > 20000)
                    {
                        CreatHead(HeroWrapper.Heros[i].id, index);
                        index++;
                    }
                }
                break;
            case PlayerHeadOpenType.SoulBox:
                m_Title.text = GameData.GetLocalText("UI_PlayerHead", "Titel");
                m_Tip.text = GameData.GetLocalText("UI_PlayerHead", "Subtitle");
                // Each box row supplies an item and a count; the first row becomes the initial
                // selection.
                m_SoulBoxs = GameData.GetSoulBoxInfoByID(itemID);
                for (int i = 0; i < m_SoulBoxs.Count; i++)
                {
                    CreatItem(m_SoulBoxs[i].ItemID, i, m_SoulBoxs[i].Num);
                }
                break;
            default:
                break;
        }
        
    }

    #endregion

    #region 更换背景色
    private void SetBg()
    {
        List<UISprite> uilist = new List<UISprite>();
        for (int i = 0; i < 4; i++)
        {
            uilist.Add(this.transform.Find("huawen" + (i + 1)).GetComponent<UISprite>());
        }
        uilist.Add(this.transform.Find("huawen").GetComponent<UISprite>());
        NGuiHelper.ChangeUIBackground(uilist);
    }
    #endregion

    #region 头像
    /// <summary>
    /// 生成头象
    /// </summary>
    /// <param name="ID">英雄ID</param>
    private void CreatHead(int ID, int index)
    {
        // Skips IDs strictly between 19000 and 20000 even if a caller does not filter them.
        if (ID > 19000 && ID < 20000)
        {
            return;
        }
        GameObject go = Instantiate(m_Item);
        go.transform.parent = m_Item.transform.parent;
        go.transform.localScale = new Vector3(1, 1, 1);
        go.transform.Find("sprite").gameObject.SetActive(false);
        // Example: with template x = -200 and column marker x = -80, the step is -120, so index 7
        // (column 2, row 1) gets x = -200 + 240 = 40, and y moves down by one
        // template-to-row-marker step.
        go.transform.localPosition = new Vector3(-(index % 5) * (m_Item.transform.localPosition.x - m_ItemPosX.localPosition.x) + m_Item.transform.localPosition.x, -(index / 5) * (m_Item.transform.localPosition.y - m_ItemPosY.localPosition.y) + m_Item.transform.localPosition.y, 0);
        go.name = ID.ToString();
        go.SetActive(true);
        m_HeroHeadDic.Add(go, ID);

        Debug.Log("PlayerData.Icon:  " + PlayerData.Icon);

        // Lights the hero that is the current avatar and preselects it.
        if (PlayerData.Icon == ID)
        {
            go.transform.Find("light").gameObject.SetActive(true);
            m_ChooseID = ID;
        }
        else
        {
            go.transform.Find("light").gameObject.SetActive(false);    
        }
        // Avatar cells use the jiangli_icon subtree with the count hidden; item cells use the
        // sprite subtree instead.
        go.transform.Find("jiangli_icon/geshu_shuzi").gameObject.SetActive(false);
        UISprite icon = go.transform.Find("jiangli_icon/baoshi_icon").GetComponent<UISprite>();
        UISprite icon2 = go.transform.Find("jiangli_icon/baoshiikuang").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(icon, ID);
        NGuiHelper.ChangeHeroSmallFrameByRare(icon2,HeroWrapper.GetHeroByID(ID).Rare);
        UIEventListener.Get(go).onClick = ChooseHead;
    }

    private void CreatItem(int ID, int index,int num)
    {
        GameObject go = Instantiate(m_Item);
        go.transform.parent = m_Item.transform.parent;
        go.transform.localScale = new Vector3(1, 1, 1);
        go.transform.Find("jiangli_icon").gameObject.SetActive(false);
        go.transform.localPosition = new Vector3(-(index % 5) * (m_Item.transform.localPosition.x - m_ItemPosX.localPosition.x) + m_Item.transform.localPosition.x, -(index / 5) * (m_Item.transform.localPosition.y - m_ItemPosY.localPosition.y) + m_Item.transform.localPosition.y, 0);
        go.name = ID.ToString();
        go.SetActive(true);
        m_HeroHeadDic.Add(go, ID);
        m_ItemNumDic.Add(ID, num);
        // Preselects the first item so Choose always finds the selected ID in the count
        // dictionary.
        if (index == 0)
        {
            go.transform.Find("light").gameObject.SetActive(true);
            m_ChooseID = ID;
        }
        else
        {
            go.transform.Find("light").gameObject.SetActive(false);
        }
        UISprite icon = go.transform.Find("sprite/baoshi_icon").GetComponent<UISprite>();
        UISprite frame = go.transform.Find("sprite/spr_frame").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(icon,ID);
        // Item IDs in these two ranges get a mask applied to their background sprite.
        if((ID > 52000 && ID <52600)||(ID >= 51166 && ID <=51223))
        {
            NGuiHelper.SetSpriteMask2(go.transform.Find("sprite/spr_bg").GetComponent<UISprite>(),"mask_Sprite");
        }
        NGuiHelper.ChangeSmallFrameByID(frame, ID);
        go.transform.Find("sprite/geshu_shuzi").GetComponent<UILabel>().text = "X" + num;
        UIEventListener.Get(go).onClick = ChooseHead;
    }

    /// <summary>
    /// Only registered clones carry this handler, so the dictionary lookup always finds the clicked
    /// object.
    /// </summary>
    private void ChooseHead(GameObject go)
    {
        foreach (var hero in m_HeroHeadDic.Keys)
        {
            hero.transform.Find("light").gameObject.SetActive(false);
        }
        m_ChooseID = m_HeroHeadDic[go];
        go.transform.Find("light").gameObject.SetActive(true);
    }
    #endregion

    #region 发送更换头象消息
    private void ChangeHeadSendMsg()
    {
        // The request sends the hero's index, not its ID; local state changes only when the result
        // is Success.
        HttpCmd cmd = HttpCmd.CmdSetIcon(HeroWrapper.GetHeroByID(m_ChooseID).index);
        StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult res, string strJson) =>
        {
            if (res==HttpResult.Success)
            {
                PlayerData.Icon = m_ChooseID;
                UIManager.DestroyPlayerHead();
                // Updates the avatar sprite and rarity frame on the open player-info panel to
                // match the new icon.
                NGuiHelper.ChangeIconByID(UIManager.GetMyPlayerInfo().transform.Find("gerenxinxi/xingxikuang/shangbu/touxiang/touxiang_icon").GetComponent<UISprite>(), PlayerData.Icon);
                NGuiHelper.ChangeHeroSmallFrameByRare(UIManager.GetMyPlayerInfo().transform.Find("gerenxinxi/xingxikuang/shangbu/touxiang/youxiangkuang_icon").GetComponent<UISprite>(), HeroWrapper.GetHeroByID(PlayerData.Icon).Rare);
            }
        }));
    }
    #endregion

    #region 发送开箱消息
    private void OpenSoulBoxSendMsg(int itemnum)
    {
        // Requests opening one box, with the chosen item as the picked reward.
        HttpCmd cmd = HttpCmd.CmdOpenSoulBox(m_BoxID, 1, m_ChooseID);
        StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult res, string strJson) =>
        {
            if (res == HttpResult.Success)
            {
                PELVATIA_OpenBox pelvatia = GameJson.ToObject<PELVATIA_OpenBox>(strJson);
                // Both the HTTP result and the response's own rt code must report success before
                // rewards are applied.
                if (pelvatia.rt == (int)HttpResult.Success)
                {
                    // Shows the chosen item with the count that was displayed on its cell.
                    UI_ConfirmDialog.RewardDialog(new int[1] { m_ChooseID }, new int[1] { itemnum }, GameData.GetLocalText("UI_BackpackList", "GetAward"));
                    PlayerData.UpdateItemChange(pelvatia.ItemChange, strJson);
                    UIManager.DestroyPlayerHead();
                    UIManager.GetBackpackList().InitUI(BACKPACK_FROM_UI.OPEN_BOX);
                }
            }
        }));
    }
    #endregion

    #region 点击确认
    private void Choose(GameObject go)
    {
        switch (m_OpenType)
        {
            case PlayerHeadOpenType.PlayerHead:
                ChangeHeadSendMsg();
                break;
            case PlayerHeadOpenType.SoulBox:
                // Looks up the displayed count for the selected item so the reward dialog can show
                // it.
                OpenSoulBoxSendMsg(m_ItemNumDic[m_ChooseID]);
                break;
            default:
                break;
        }        
    }
    #endregion

    #region 返回
    /// <summary>
    /// 返回
    /// </summary>
    private void returnBack()
    {
        UIManager.DestroyPlayerHead();
    }
	#endregion

	#region 监听Esc按键
	private void Update()
	{
		// Registers the escape callback again on every frame while the panel exists.
		UIManager.SetEscapeCallback<UI_PlayerHead>(()=>{
			returnBack();
		});
	}
	#endregion

    #region OnDestroy
    private void OnDestroy()
    {
        // Returns the escape-key holder to the player-info panel if it is still open, otherwise
        // clears it.
        if (UIManager.UIExist<UI_MyPlayerInfo>())
            UIManager.s_EscapeHolderClassLock = "UI_MyPlayerInfo";
        else
            UIManager.s_EscapeHolderClassLock = string.Empty;
    }
    #endregion
}
