/*
 * Shows a popup card for another player with avatar, level, VIP and guild labels, plus action
 * buttons cloned from one template, then places the card near a given point. Awake caches the
 * widgets and reads five slot positions. A caller then fills the card through InitData for a
 * FriendPlayerInfo or InitDataByGuild for a guild member; both store the player id, name and level
 * that the click handler uses later. Every button routes through BtnClick, which tells them apart
 * by comparing the clicked object with the stored button references. The dialog is closed through
 * UIManager.DestroyAddFriendDialog.
 */
using UnityEngine; 

using System;
using System;using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Data passed to InitData: pId identifies the player for the friend check, the request and chat;
/// id picks the icon; rare picks the frame; and pos is clamped into a screen-dependent box to place
/// the dialog.
/// </summary>
public class FriendPlayerInfo
{
    public int pId;

    public int id;

    public string name;

    public int rare;

    public int level;

    public int vipLv;

    /// <summary>
    /// A null GuildName makes InitData show the localized notInSociaty text instead.
    /// </summary>
    public string GuildName;
    public string GuildIcon;

    public Vector3 pos;
}


public class UI_AddFriendsDialog : MonoBehaviour 
{
    GameObject m_BtnBack;

    UISprite m_uiSprIcon;

    UISprite m_uiSprFrame;

    UILabel m_uiLabelName;

    UILabel m_uiLabelLevel;

    UILabel m_uiLabelVipLv;

    UILabel m_uiLabelGuideName;

    /// <summary>
    /// These hold the apply_btn child returned by cloneItem, not the cloned root, so BtnClick can
    /// match them against the clicked object; any button the Init method did not create stays null
    /// and never matches a click.
    /// </summary>
    GameObject m_BtnSkip;

    GameObject m_BtnChat;

    GameObject m_BtnApply;

    /// <summary>
    /// Its btn/get parent group is hidden in Awake; only InitDataByGuild shows it and moves it to
    /// slot 2.
    /// </summary>
    GameObject m_BtnGuildKickOut;

    /// <summary>
    /// Five slot positions: index 0 is the template's own position and 1 to 4 come from the pos1 to
    /// pos4 markers, so both Init methods depend on Awake having run first.
    /// </summary>
    private List<Vector3> m_PosList;
    /// <summary>
    /// Button template that cloneItem copies; it is hidden once cloning is done, so only the clones
    /// are visible.
    /// </summary>
    private GameObject m_ItemObj;
    /// <summary>
    /// Set by either Init method and read later by BtnClick and ApplyFriend.
    /// </summary>
    private int m_PId;
    private string m_Name;
    private int m_Level;

    static Action_Callback cdn = null;
      //////////////////////////////////////////////////////////////////////////
    public static List<string> GetResName()
	{
		List<string> lst = new List<string>();
		lst.Add("Prefabs/UI/Friend/UI_AddFriendsDialog");
		return lst;
	}
    
    /// <summary>
    /// Ends the wanderer talk, unregisters the dialog from UIManager and releases its prefab, so
    /// this cleanup runs whichever path destroys the dialog.
    /// </summary>
    void OnDestroy ()
    {
		Town_AIWanderer.TalkEnd();
		
		UIManager.RemoveDict<UI_AddFriendsDialog>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
   
    void Awake () 
    {
		//调整界面适配
      UICommon.ScreenAutoFit(gameObject);
        //遮罩
		UIManager.GrayShade(-1, gameObject, 0.01f);

        m_BtnBack = transform.Find("guanbi").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        m_uiSprIcon = transform.Find("playerInfo/hero/icon").GetComponent<UISprite>();
        m_uiSprFrame = transform.Find("playerInfo/hero/frame").GetComponent<UISprite>();

        m_uiLabelName = transform.Find("playerInfo/name_lbl").GetComponent<UILabel>();
        SetUILabel(m_uiLabelName);

        m_uiLabelLevel = transform.Find("playerInfo/level_lbl").GetComponent<UILabel>();
        SetUILabel(m_uiLabelLevel);

        m_uiLabelVipLv = transform.Find("playerInfo/vip_lbl").GetComponent<UILabel>();
        SetUILabel(m_uiLabelVipLv);

        m_uiLabelGuideName = transform.Find("playerInfo/guild_lbl").GetComponent<UILabel>();
        SetUILabel(m_uiLabelGuideName);

        m_ItemObj = transform.Find("btn/apply").gameObject;
        m_PosList = new List<Vector3>();
		
        // Slot 0 is the template's own spot; the loop then adds pos1 to pos4 and hides each
        // marker, leaving m_PosList with exactly five entries.
        m_PosList.Add(m_ItemObj.transform.localPosition);
        for (int i = 1; i < 5; i++)
        {
            m_PosList.Add(transform.Find("btn/pos"+i).localPosition);
            transform.Find("btn/pos" + i).gameObject.SetActive(false);
        }
        m_BtnGuildKickOut = transform.Find("btn/get/get_btn").gameObject;
        UIEventListener.Get(m_BtnGuildKickOut).onClick = BtnClick;
        m_BtnGuildKickOut.transform.parent.gameObject.SetActive(false);

    }

    /// <summary>
    /// Left pivot and left alignment with free resizing make each info label grow rightward from
    /// its anchored left edge as the text length changes.
    /// </summary>
    void SetUILabel(UILabel uiLabel)
    {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Left;
        uiLabel.alignment = NGUIText.Alignment.Left;
    }
    
    public void InitData(FriendPlayerInfo friend)
    {
        NGuiHelper.ChangeIconByID(m_uiSprIcon, friend.id);
        NGuiHelper.ChangeHeroSmallFrameByRare(m_uiSprFrame, friend.rare);

        m_uiLabelName.text = friend.name;
        
        m_uiLabelLevel.text = "Lv."+friend.level;
        
        NGuiHelper.SetVipNum(m_uiLabelVipLv, friend.vipLv);

        if (friend.GuildName != null)
        {
            m_uiLabelGuideName.text = friend.GuildName;
        }
        else
        {
            m_uiLabelGuideName.text = GameData.GetLocalText("UI_AddFriendsDialog","notInSociaty");
        }

        m_PId = friend.pId;
        m_Name = friend.name;
        m_Level = friend.level;

        // Existing friends get view and chat buttons at slots 3 and 4. Other players get add and
        // view at slots 0 and 1, plus chat at slot 2, except in the LV_Battle_boss scene, where no
        // chat button is made and the frame and background are shortened instead.
        if (PlayerData.ContainsFriendByPId(m_PId))
        {
            m_BtnSkip = cloneItem(m_PosList[3], GameData.GetLocalText("UI_AddFriendsDialog","formationView"));
            m_BtnChat = cloneItem(m_PosList[4], GameData.GetLocalText("UI_AddFriendsDialog","havePrivateTalk"));
        }
        else
        {
            m_BtnApply = cloneItem(m_PosList[0], GameData.GetLocalText("UI_AddFriendsDialog","addFriend"));
            m_BtnSkip = cloneItem(m_PosList[1], GameData.GetLocalText("UI_AddFriendsDialog","formationView"));

			if(SceneMgr.LoadedSceneName.Equals("LV_Battle_boss"))
			{
				// A Top pivot keeps the top edge fixed, so the y scales of 0.79 and 0.8 shorten
				// these sprites from the bottom.
				UISprite kuangdaijinbian = transform.Find("kuangdaijinbian").GetComponent<UISprite>();
				kuangdaijinbian.pivot = UIWidget.Pivot.Top;
				kuangdaijinbian.transform.localScale = new Vector3(1,0.79f,1);
				
				UISprite ui_Bg = transform.Find("ui_Bg").GetComponent<UISprite>();
				ui_Bg.pivot = UIWidget.Pivot.Top;
				ui_Bg.transform.localScale = new Vector3(1,0.8f,1);
			}
			else
			{
				 m_BtnChat = cloneItem(m_PosList[2], GameData.GetLocalText("UI_AddFriendsDialog","havePrivateTalk"));			
			}
        }
        // Hidden only after every clone exists, because Instantiate copies the template's active
        // state.
        m_ItemObj.SetActive(false);

        // When the aspect ratio is below 1.5, height becomes two thirds of the width; a 1024x768
        // screen gives rate 1.33 and height 682.7.
        float width = Screen.width;
        float height = Screen.height;
        float widthRate = width / height;
        if (widthRate < 1.5f)
        {
            height = width / 3 * 2;
        }
        // Compares against the 1136x640 reference. For 1024x768, 682.7/640 = 1.067 exceeds
        // 1024/1136 = 0.901, so the first box applies. Any screen narrower than 3:2 always takes
        // it, since width/960 exceeds width/1136. A 1920x1080 screen gives 1.6875 against 1.690
        // and uses the second box.
        if (height / 640 > width / 1136)//高的更比宽的更缩放
        {
            // Min applies the upper bound and Max the lower, so pos.x 500 becomes 310 and pos.y
            // -100 becomes -67.
            this.transform.localPosition = new Vector3(

                Mathf.Max(Mathf.Min(friend.pos.x, 310), -320), Mathf.Max(Mathf.Min(friend.pos.y, 305), -67), 0);
        }
        else
        {
            this.transform.localPosition = new Vector3(

                Mathf.Max(Mathf.Min(friend.pos.x, 412), -425), Mathf.Max(Mathf.Min(friend.pos.y, 300), 10), 0);
        }
    }

    /// <summary>
    /// Copies the template under the same parent at the given slot, centres and sizes its label,
    /// sets the text and font, and wires apply_btn to BtnClick. It returns that child button rather
    /// than the clone root, and the returned object is what BtnClick compares against.
    /// </summary>
    private GameObject cloneItem(Vector3 pos, string des)
    {
        GameObject obj = Instantiate(m_ItemObj) as GameObject;
        obj.transform.parent = m_ItemObj.transform.parent;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = pos;

        UILabel lbl = obj.transform.Find("apply_lbl").GetComponent<UILabel>();
        lbl.alignment = NGUIText.Alignment.Center;
        lbl.pivot = UIWidget.Pivot.Center;
        lbl.overflowMethod = UILabel.Overflow.ResizeFreely;
        lbl.text = des;
		NGuiHelper.SetLabelFont(lbl, 2,Color.black,"FZHTJW");
        GameObject btn = obj.transform.Find("apply_btn").gameObject;
        UIEventListener.Get(btn).onClick = BtnClick;

        return btn;
    }

    /// <summary>
    /// Guild-member variant with no friend-list check: the frame rarity is fixed at 4 and the guild
    /// label always shows notInSociaty. The buttons are always add friend at slot 0 and chat at
    /// slot 1, with the kick-out group moved to slot 2.
    /// </summary>
    public void InitDataByGuild(NTM_GuildMember friend,Vector3 pos)
    {
        NGuiHelper.ChangeIconByID(m_uiSprIcon, friend.Leader);
        NGuiHelper.ChangeHeroSmallFrameByRare(m_uiSprFrame, 4);

        m_uiLabelName.text = friend.Name;

        m_uiLabelLevel.text = "Lv." + friend.Lv;

        NGuiHelper.SetVipNum(m_uiLabelVipLv, friend.Viplv);

        m_uiLabelGuideName.text = GameData.GetLocalText("UI_AddFriendsDialog","notInSociaty");


        m_PId = friend.id;
        m_Name = friend.Name;
        m_Level = friend.Lv;

        m_BtnApply = cloneItem(m_PosList[0], GameData.GetLocalText("UI_AddFriendsDialog","addFriend"));
        m_BtnChat = cloneItem(m_PosList[1], GameData.GetLocalText("UI_AddFriendsDialog","havePrivateTalk"));

        m_BtnGuildKickOut.transform.parent.localPosition = m_PosList[2];
        m_BtnGuildKickOut.transform.parent.gameObject.SetActive(true);

        m_ItemObj.SetActive(false);

        float width = Screen.width;
        float height = Screen.height;
        float widthRate = width / height;
        if (widthRate < 1.5f)
        {
            height = width / 3 * 2;
        }
        // Same screen test as InitData, but the lower y bounds here are -87 and -10 rather than
        // -67 and 10.
        if (height / 640 > width / 1136)//高的更比宽的更缩放
        {
            this.transform.localPosition = new Vector3(

                Mathf.Max(Mathf.Min(pos.x, 310), -320), Mathf.Max(Mathf.Min(pos.y, 305), -87), 0);
        }
        else
        {
            this.transform.localPosition = new Vector3(

                Mathf.Max(Mathf.Min(pos.x, 412), -425), Mathf.Max(Mathf.Min(pos.y, 300), -10), 0);
        }
    }

    /// <summary>
    /// Sends the apply request for m_PId in a coroutine on this component, so the callback does not
    /// run if the dialog is destroyed first. Nothing happens unless the transport result is
    /// Success. Then rs.rt decides: success shows a hint and closes the dialog; codes 1 to 4 each
    /// show their own localized hint, formatted with m_Name except for code 1; any other code only
    /// logs rs.err.
    /// </summary>
    private void ApplyFriend()
    {
        HttpCmd cmd = HttpCmd.CmdApplyFriend(m_PId);
        StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("StarUp: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_Common rs = GameJson.ToObject<PELVATIA_Common>(strJson);
                if (rs.rt == (int)HttpResult.Success)
                {
                    UI_Tips.MessageHint(this.gameObject, string.Format(GameData.GetLocalText("UI_AddFriendsDialog","successApplyForFriend"), m_Name));
                   UIManager.DestroyAddFriendDialog();
                }
                else if (rs.rt == 1)
                {
                    UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_AddFriendsDialog","friendNumMax"));
                }
                else if (rs.rt == 2)
                {
                    UI_Tips.MessageHint(this.gameObject, string.Format(GameData.GetLocalText("UI_AddFriendsDialog","friendNotExist"), m_Name));
                }
                else if(rs.rt == 3)
                {
                    UI_Tips.MessageHint(this.gameObject, string.Format(GameData.GetLocalText("UI_AddFriendsDialog","friendExist"), m_Name));
                }
                else if (rs.rt == 4)
                {
                    UI_Tips.MessageHint(this.gameObject, string.Format(GameData.GetLocalText("UI_AddFriendsDialog","friendOwnMax"), m_Name));
                }
                else
                {
                    Debug.Log(rs.err);
                }
            }
        }));
    }

    /// <summary>
    /// Checks the clicked object against the stored references in order; buttons the Init method
    /// never created are null and cannot match.
    /// </summary>
    private void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            returnBack();
        }
        else if (obj == m_BtnSkip)
        {
         
            // Loads UI_FriendInfo's resources first. In the callback the main UI is torn down and
            // one return target is queued with AddLastUI, in priority order world boss, guild
            // main, then main UI. The dialog and rank list are destroyed only when the friend info
            // view calls its init callback.
            StartCoroutine(UICommon.LoadUIRes(UI_FriendInfo.GetResName(), () =>
            {
				if(UIManager.UIExist<UI_Chat>()&& UI_Chat.GetChatIsOpen())
				{
					UI_MainUI.isOpenChat(true, 0);
				}
                UIManager.DestroyMainUI();
                if (SceneMgr.LoadedSceneName.Equals("LV_Battle_boss"))
                {
                    UIManager.AddLastUI<UI_WorldBoss>();
                }
                else if (UIManager.UIExist<UI_UnionMain>())
                {
                    UIManager.AddLastUI<UI_UnionMain>();
                }
                else
                {
                    UIManager.AddLastUI<UI_MainUI>();
                }
            

                // Runs after AddLastUI, so the earlier UIExist check still sees UI_UnionMain when
                // choosing the return target.
                if (UIManager.UIExist<UI_UnionMain>())
                {
                    UIManager.DestroyUnionMain();
                }

                UI_FriendInfo ui = UIManager.GetFriendInfo();
                ui.SetInitCallback(() =>
                {
                    UIManager.DestroyAddFriendDialog();
                    UIManager.DestroyRankList();
                });
                ui.SetPlayerID(m_PId);
            }, null));
        }
        else if (obj == m_BtnApply)
        {
            // The friend list is read again at click time, so a player who became a friend after
            // the dialog opened gets a hint instead of a request.
            if (PlayerData.ContainsFriendByPId(m_PId))
            {
                UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_AddFriendsDialog","addErr1"), m_Name));
            }
            else
            {
                ApplyFriend();
            }
        }
        else if (obj == m_BtnChat)
        {
            Debug.Log(GameData.GetLocalText("UI_AddFriendsDialog","privateTalk"));
            // The chat target is set before this dialog closes and main UI chat opens; rank list
            // and guild main are then closed if present.
            UI_Chat.SetChatPlayer(m_PId, m_Name, m_Level);
            UIManager.DestroyAddFriendDialog();
            UIManager.EnterMainUIChat(1);
            if (UIManager.UIExist<UI_RankList>())
            {
                UIManager.DestroyRankList();
            }
            if (UIManager.UIExist<UI_UnionMain>())
            {
                UIManager.DestroyUnionMain();
            }
        }
    }

    void returnBack()
    {
       UIManager.DestroyAddFriendDialog();
    }
    
    void Update()
    {
        // Registered again every frame, so the escape key keeps closing this dialog through
        // returnBack.
        UIManager.SetEscapeCallback<UI_AddFriendsDialog>( () => { returnBack();} );
    }
};
