/*
 * Shows a popup for one guild member with their icon, name, level, VIP level and guild position,
 * plus a grid of action buttons whose set depends on the viewer's and the member's guild
 * positions. InitDataByGuild fills the view and clones a hidden template button for each label.
 * Each clone's button object is renamed to its label text, and BtnClick dispatches on that name.
 * The actions open chat or the member's info view, send a friend request, or, after a confirm
 * dialog, kick the member or change their position through HTTP commands whose callbacks update
 * the guild UI and close this popup. InitDataByGuild relies on Awake having already found the
 * template button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_GuildHeroTip : MonoBehaviour
{
    GameObject						m_BtnBack;
    GameObject						m_ItemBtn;
    List<GameObject>				m_BtnList		=	new List<GameObject>( );
    NTM_GuildMember					m_Friend;
    /// <summary>
    /// Label set for a viewer at guild position 1 looking at a member not at position 3: the basic
    /// actions plus promotion, transfer and kick. Field initializers call GetLocalText when the
    /// component is constructed, so localized text must already be loaded. The same strings later
    /// become button names and BtnClick's dispatch keys.
    /// </summary>
    string[]						m_BtnLabel1	=new string[] {
                                                GameData.GetLocalText("UI_GuildHeroTip","BtnLabel1"),
                                                GameData.GetLocalText("UI_GuildHeroTip","BtnLabel2"),
                                                GameData.GetLocalText("UI_AddFriendsDialog","formationView"),
                                                GameData.GetLocalText("UI_GuildHeroTip","BtnLabel3"),
                                                GameData.GetLocalText("UI_GuildHeroTip","BtnLabel4"),
                                                GameData.GetLocalText("UI_GuildHeroTip","BtnLabel5"),
                                                };
    /// <summary>
    /// Three basic actions only. Used when the viewer is at position 2, or at position 3 looking at
    /// a member at position 1 or 3.
    /// </summary>
    string[]						m_BtnLabel2	=new string[] {
                                                GameData.GetLocalText("UI_GuildHeroTip","BtnLabel1"),
                                                GameData.GetLocalText("UI_GuildHeroTip","BtnLabel2"),
                                                GameData.GetLocalText("UI_AddFriendsDialog","formationView"),
                                                };
    /// <summary>
    /// Basic actions plus kick. This is the default when the viewer is at none of positions 1, 2 or
    /// 3, and is used by a position-3 viewer for members at other positions.
    /// </summary>
    string[]						m_BtnLabel3=new string[] {
                                                GameData.GetLocalText("UI_GuildHeroTip","BtnLabel1"),
                                                GameData.GetLocalText("UI_GuildHeroTip","BtnLabel2"),
                                                GameData.GetLocalText("UI_AddFriendsDialog","formationView"),
                                                GameData.GetLocalText("UI_GuildHeroTip","BtnLabel5")
                                                };
    /// <summary>
    /// For a position-1 viewer looking at a position-3 member: BtnLabel3 is replaced by BtnLabel6,
    /// which BtnClick turns into a change to position 2.
    /// </summary>
    string[]						m_BtnLabel4=new string[] {
                                                GameData.GetLocalText("UI_GuildHeroTip","BtnLabel1"),
                                                GameData.GetLocalText("UI_GuildHeroTip","BtnLabel2"),
                                                GameData.GetLocalText("UI_AddFriendsDialog","formationView"),
                                                GameData.GetLocalText("UI_GuildHeroTip","BtnLabel6"),
                                                GameData.GetLocalText("UI_GuildHeroTip","BtnLabel4"),
                                                GameData.GetLocalText("UI_GuildHeroTip","BtnLabel5")
                                                };

    /// <summary>
    /// Asset paths for this popup. OnDestroy passes the same list to ReleaseAssetFromDict, so
    /// loading and release use one list.
    /// </summary>
    public static List<string> GetResName(){
        List<string> resName = new List<string>(){
            "Union/UI_GuildHeroTip",
        };
        return resName;
    }
    
    void OnDestroy()
    {
        UIManager.RemoveDict<UI_GuildHeroTip>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
	
	void Awake()
	{
        UICommon.ScreenAutoFit(gameObject);
        UIManager.GrayShade(-1, gameObject);

		m_BtnBack			=	transform.Find( "back" ).gameObject;
		UIEventListener.Get( m_BtnBack ).onClick	= 	BtnClick	;

        // The template stays hidden. GetBtnCopy clones it and measures grid spacing from its
        // position.
        m_ItemBtn			=	transform.Find("but/item").gameObject;
        m_ItemBtn.SetActive( false );
	}
	
	void Start( )
	{
		
	}
	
	public void InitDataByGuild( NTM_GuildMember friend ,Vector3 pos )
	{
		m_Friend	=	friend;

        UISprite icon = transform.Find("iconInfo/icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(icon, friend.Leader);
        NGuiHelper.SetSpriteMask2(icon, "mask_MainUI");

		UILabel name_lbl					=	transform.Find( "name_lbl" ).GetComponent< UILabel >( );
		UILabel level_lbl					=	transform.Find( "level_lbl" ).GetComponent< UILabel >( );
		UILabel vip_lbl						=	transform.Find( "vip_lbl" ).GetComponent< UILabel >( );
		UILabel refused_lbl					=	transform.Find( "refused_lbl" ).GetComponent< UILabel >( );

		name_lbl.text		=	friend.Name;
		level_lbl.text		=	"Lv."+ friend.Lv;
        NGuiHelper.SetVipNum(vip_lbl, friend.Viplv);
        // A VIP member's icon background is hidden. At VIP level 0 it keeps its prefab state.
        if (friend.Viplv > 0)
        {
            transform.Find("iconInfo/icon_bg").gameObject.SetActive(false);
        }
        
		// GuildPos is used directly as an index into s_PlayerIdentity, so it must be within that
		// collection's range.
		refused_lbl.text	=	UI_UnionMain.s_PlayerIdentity[friend.GuildPos];

        m_BtnList.Clear( );
        UISprite mKuangdaijinbiantuisi = transform.Find("kuangdaijinbian").GetComponent<UISprite>();
        // A Top pivot means the Y scaling applied for a position-2 viewer keeps each frame's top
        // edge in place and shortens it from the bottom.
        mKuangdaijinbiantuisi.pivot = UIWidget.Pivot.Top;
        UISprite mPage_dsprite = transform.Find("page_d").GetComponent<UISprite>();
        mPage_dsprite.pivot = UIWidget.Pivot.Top;
        // Default when the viewer's own position matches none of the branches below.
        string[] labLabel = m_BtnLabel3;
        // Branches first on the viewer's cached position, then on the member's. For example,
        // viewer 1 with member 3 gives m_BtnLabel4: six buttons in two rows of three.
        if( PlayerData.GuildInfo.GuildPos == 1 )
        {
            if ( m_Friend.GuildPos == 3 )
            {
                labLabel	=	m_BtnLabel4;
            }
            else
            {
                labLabel	=	m_BtnLabel1;
            }
        }
        else if( PlayerData.GuildInfo.GuildPos == 3	 )
        {
            if ( m_Friend.GuildPos == 3 || m_Friend.GuildPos == 1 )
            {
                labLabel	=	m_BtnLabel2;
            }
			else
			{
				labLabel	=	m_BtnLabel3;
			}
        }
        else if( PlayerData.GuildInfo.GuildPos == 2 )
        {
            // Shrinks both frames vertically for the three-button list, which fills a single row.
            mKuangdaijinbiantuisi.transform.localScale = new Vector3(1, 0.75f, 1);
            mPage_dsprite.transform.localScale = new Vector3(1, 0.77f, 1);
            labLabel	=	m_BtnLabel2;
        }

        for( int i = 0; i < labLabel.Length; i ++ )
        {
            m_BtnList.Add( GetBtnCopy( m_ItemBtn, labLabel[i], i ) );
        }
	}
    
	/// <summary>
	/// Clones the template into a three-column grid. x is the column step from the template to
	/// but/pos, and y is the row step to but/pos1. Index 4 gives column 4 % 3 = 1 and row 4 / 3 =
	/// 1, so it lands at the template position plus (x, y). Returns the inner ok or cancel button,
	/// not the cloned root.
	/// </summary>
	private GameObject GetBtnCopy( GameObject obj, string btnLabel, int index )
	{
		float	x				=	base.transform.Find("but/pos").localPosition.x - obj.transform.localPosition.x;
		float	y				=	base.transform.Find("but/pos1").localPosition.y - obj.transform.localPosition.y;

        GameObject goTarget     =   NGuiHelper.CopyObj(obj, "btn"+index);
        goTarget.SetActive(true);
		goTarget.transform.localPosition		=	obj.transform.localPosition + new Vector3( index % 3 * x, index / 3 * y, 0 );
		
		UILabel label					=	goTarget.transform.Find( "ok_lbl" ).GetComponent< UILabel >( );
		label.text						=	btnLabel;
		
		GameObject btn;
        // The kick label gets the cancel-style button and every other label the ok-style one. The
        // unused button is hidden.
        if (btnLabel.Equals(GameData.GetLocalText("UI_GuildHeroTip", "BtnLabel5")))
        {
			goTarget.transform.Find( "ok_btn" ).gameObject.SetActive(false);
			btn			    	=	goTarget.transform.Find( "cancel_btn" ).gameObject;
        }
        else
        {
            goTarget.transform.Find("cancel_btn").gameObject.SetActive(false);
            btn = goTarget.transform.Find("ok_btn").gameObject;
        }
        UIEventListener.Get(btn).onClick = BtnClick;
        // All grid buttons share one handler, so this name is the only thing that tells them
        // apart.
        btn.name = btnLabel;

		return btn;
	}
	
	/// <summary>
	/// Compares the clicked object's name with localized text looked up again, trying the branches
	/// in order. A name matching no branch does nothing.
	/// </summary>
	private void BtnClick( GameObject obj )
	{
		if( obj == m_BtnBack )
		{
            Debug.Log("m_BtnBack");
			returnBack( );
		}
        else if (obj.name.Equals(GameData.GetLocalText("UI_GuildHeroTip", "BtnLabel1")))
        {
            Debug.Log("m_BtnList:  0  ");
            //跳转聊天
            UI_Chat.SetChatPlayer(m_Friend.id, m_Friend.Name, m_Friend.Lv);
            UIManager.EnterMainUIChat(1);
            UIManager.DestroyGuildHeroTip();
            if (UIManager.UIExist<UI_UnionMain>())
            {
                UIManager.DestroyUnionMain();
            }
        }
        else if (obj.name.Equals(GameData.GetLocalText("UI_GuildHeroTip", "BtnLabel2")))
        {
            Debug.Log("m_BtnList:  1  ");
            // Checks the local friend list first, so no request is sent for an existing friend.
            if (PlayerData.ContainsFriendByPId(m_Friend.id))
            {
				UI_Tips.MessageHint(null,GameData.GetLocalText("UI_GuildHeroTip","IsYourFriendAlready"));
            }
            else
            {
                //添加好友
                ApplyFriend();
            }
        }
        else if (obj.name.Equals(GameData.GetLocalText("UI_AddFriendsDialog", "formationView")))
        {
            Debug.Log("formationView:");
            // Loads the info view's assets first. The popup and guild UI close only inside the
            // load callback.
            StartCoroutine(UICommon.LoadUIRes(UI_FriendInfo.GetResName(), delegate()
            {
                UIManager.DestroyGuildHeroTip();
                if (UIManager.UIExist<UI_UnionMain>())
                {
                    // The guild main UI is recorded with AddLastUI before it is destroyed.
                    UIManager.AddLastUI<UI_UnionMain>();
                    UIManager.DestroyUnionMain();
                }
                UI_FriendInfo friendInfo = UIManager.GetFriendInfo();
                // Once the info view initializes, this callback closes the add-friend dialog and
                // the rank list.
                friendInfo.SetInitCallback(delegate()
                {
                    UIManager.DestroyAddFriendDialog();
                    UIManager.DestroyRankList();
                });
                friendInfo.SetPlayerID(m_Friend.id);
            }));
        }
        else if (obj.name.Equals(GameData.GetLocalText("UI_GuildHeroTip", "BtnLabel5")))
        {
            Debug.Log("m_BtnGuildKickOut");
            // Kick and the three position changes below follow one pattern. Load the confirm
            // dialog's assets, open it with a title and a message formatted with the member's
            // name, and send the HTTP command only from its confirm action.
            StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), delegate()
            {
                UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_GuildHeroTip", "BtnLabel5"),
                    string.Format(GameData.GetLocalText("UI_GuildHeroTip", "KickOutContent"), m_Friend.Name),
                    GameData.GetLocalText("UI_HeroList", "confirm"),
                    delegate()
                    {
                        KickOut(m_Friend.id);
                    }
                    );
            }));
        }
        else if (obj.name.Equals(GameData.GetLocalText("UI_GuildHeroTip", "BtnLabel3")))
        {
            // Each confirm maps to a fixed target position: BtnLabel3 to 3, BtnLabel4 to 1 and
            // BtnLabel6 to 2.
            StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), delegate()
            {
                UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_GuildHeroTip", "BtnLabel3"),
                    string.Format(GameData.GetLocalText("UI_GuildHeroTip", "BeElite"), m_Friend.Name),
                    GameData.GetLocalText("UI_HeroList", "confirm"),
                    delegate()
                    {
                        AdjustGuildPos(m_Friend.id, 3);
                    }
                    );
            }));
        }
        else if (obj.name.Equals(GameData.GetLocalText("UI_GuildHeroTip", "BtnLabel4")))
        {
            StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), delegate()
            {
                UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_GuildHeroTip", "BtnLabel4"),
                    string.Format(GameData.GetLocalText("UI_GuildHeroTip", "BeChairMan"), m_Friend.Name),
                    GameData.GetLocalText("UI_HeroList", "confirm"),
                    delegate()
                    {
                        AdjustGuildPos(m_Friend.id, 1);
                    }
                    );
            }));
        }
        else if (obj.name.Equals(GameData.GetLocalText("UI_GuildHeroTip", "BtnLabel6")))
        {
            StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), delegate()
            {
                UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_GuildHeroTip", "BtnLabel6"),
                    string.Format(GameData.GetLocalText("UI_GuildHeroTip", "BeMember"), m_Friend.Name),
                    GameData.GetLocalText("UI_HeroList", "confirm"),
                    delegate()
                    {
                        AdjustGuildPos(m_Friend.id, 2);
                    }
                    );
            }));
        }
	}

	private void returnBack( )
	{
		UIManager.DestroyGuildHeroTip();
	}
	
	void Update( )
	{
		// Re-registered every frame, so escape closes the popup the same way the back button does.
		UIManager.SetEscapeCallback<UI_GuildHeroTip>( () =>
		{returnBack( ); } );
	}

    /// <summary>
    /// The popup closes only on success. Result codes 1 to 4 each show their own hint, any other
    /// code only logs err, and a failed HTTP result shows nothing.
    /// </summary>
    private void ApplyFriend()
    {
        HttpCmd cmd = HttpCmd.CmdApplyFriend(m_Friend.id);
        StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("StarUp: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_Common common = GameJson.ToObject<PELVATIA_Common>(strJson);
                if (common.rt == (int)HttpResult.Success)
                {
                    UI_Tips.MessageHint(gameObject, String.Format(GameData.GetLocalText("UI_AddFriendsDialog", "successApplyForFriend"), m_Friend.Name));
                    UIManager.DestroyGuildHeroTip();
                }
                else if (common.rt == 1)
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_AddFriendsDialog", "friendNumMax"));
                }
                else if (common.rt == 2)
                {
                    UI_Tips.MessageHint(gameObject, String.Format(GameData.GetLocalText("UI_AddFriendsDialog", "friendNotExist"), m_Friend.Name));
                }
                else if (common.rt == 3)
                {
                    UI_Tips.MessageHint(gameObject, String.Format(GameData.GetLocalText("UI_AddFriendsDialog", "friendExist"), m_Friend.Name));
                }
                else if (common.rt == 4)
                {
                    UI_Tips.MessageHint(gameObject, String.Format(GameData.GetLocalText("UI_AddFriendsDialog", "friendOwnMax"), m_Friend.Name));
                }
                else
                {
                    Debug.Log(common.err);
                }
            }
        }));
    }

    /// <summary>
    /// On success the member is removed from the open guild UI, the list is refreshed and the popup
    /// closes. If the guild UI is not open, the popup stays. Result code 1 shows the KickOutTimeMax
    /// hint.
    /// </summary>
    private void KickOut(int player_id)
    {
        HttpCmd cmd = HttpCmd.CmdKickOut(player_id);
        StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("CmdKickOut: " + strJson);
            PELVATIA_Common common = GameJson.ToObject<PELVATIA_Common>(strJson);
            if (ret == HttpResult.Success)
            {
                if (common.rt == (int)HttpResult.Success)
                {
                    if (UIManager.UIExist<UI_UnionMain>())
                    {
                        UI_UnionMain guildUI = UIManager.GetUnionMain();
                        guildUI.RemoveMember(player_id);
                        guildUI.RefreshMembers();
                        UIManager.DestroyGuildHeroTip();
                    }
                }

                if (common.rt == 1)
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_GuildHeroTip", "KickOutTimeMax"));
                }
            }
            else
            {
                Debug.Log(common.err);
            }
        }));
    }

    /// <summary>
    /// After a successful change, the guild UI reopens and this popup closes in its callback.
    /// Moving a member to position 1 also sets the viewer's cached position to 2, so later calls to
    /// InitDataByGuild choose label sets from the new value. Result code 3 shows the EliteNumMax
    /// hint.
    /// </summary>
    private void AdjustGuildPos(int player_id, int new_pos)
    {
        HttpCmd cmd = HttpCmd.CmdAdjustGuildPos(player_id, new_pos);
        StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("CmdAdjustGuildPos: " + strJson);
            PELVATIA_Common common = GameJson.ToObject<PELVATIA_Common>(strJson);
            if (ret == HttpResult.Success)
            {
                if (common.rt == (int)HttpResult.Success)
                {
                    if (new_pos == 1)
                    {
                        PlayerData.GuildInfo.GuildPos = 2;
                    }
                    UI_MainUI.OpenGuildUI(delegate() { UIManager.DestroyGuildHeroTip(); });
                }

                if (common.rt == 3)
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_GuildHeroTip", "EliteNumMax"));
                }
            }
            else
            {
                Debug.Log(common.err);
            }
        }));
    }
}
