/*
 * A popup that shows a player's profile, team heroes and, for other players, an add-friend button.
 * Init keeps the FriendPlayerInfo. For the local player it builds the team from HeroWrapper at
 * once; for anyone else it requests the team from the server and builds the popup in the reply.
 * Either path runs CreatTeam, then setInfo, then activates the object. Awake hides the object, and
 * Start hides it again unless the local-player path cleared m_IsActFalse. AddFriend sends a friend
 * request and maps the server's rt code to a hint message.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class UI_EchoChromeAddFriend : MonoBehaviour
{
    private GameObject m_GoSelfbg;
    private GameObject m_Gootherbg;
    private GameObject m_GoClose;

    private UISprite m_uiSprIcon;
    private UISprite m_uiSprFrame;
    private UILabel m_uiLabelName;
    private UILabel m_uiLabelLevel;
    private UILabel m_uiLabelVipLv;
    private UILabel m_uiLabelGuideName;

    private GameObject m_GoTeams;
    private GameObject m_GoAddFriend;
    private GameObject m_GoAdded;

    /// <summary>
    /// Layout anchors for team icons. The "pos" x sets the horizontal step from the template, and
    /// "pos1" marks the start of the second row.
    /// </summary>
    private Transform m_pos_x;
    private Transform m_pos_y;

    /// <summary>
    /// Copied from FriendInfo in setInfo. AddFriend sends m_PId and puts m_Name in its messages.
    /// </summary>
    private int m_PId;
    private string m_Name;
    private int m_Level;

    private FriendPlayerInfo m_FriendInfo;
    /// <summary>
    /// Left true for other players, so Start deactivates the popup. GetPlayerInfo clears it only
    /// for the local player.
    /// </summary>
    private bool m_IsActFalse = true;

    public static List<string> GetResName()
    {
        List<string> resPath = new List<string>()
            {
                "EchoChrome/UI_EchoChromeAddFriend",
            };
        return resPath;
    }

    void OnDestroy()
    {
        // Ends the wanderer's talk only when the popup closes in the "LV_Battle_boss" scene. In
        // every scene it then removes the UIManager entry and releases the prefab asset.
        if(SceneMgr.LoadedSceneName.Equals("LV_Battle_boss"))
        {
            Town_AIWanderer.TalkEnd();
        }
        UIManager.RemoveDict<UI_EchoChromeAddFriend>();

        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(this.gameObject);
        UIManager.GrayShade(-1, this.gameObject, 0.7f);
        m_GoSelfbg = this.transform.Find("duan").gameObject;
        m_Gootherbg = this.transform.Find("chang").gameObject;
        m_GoClose = this.transform.Find("guanbi").gameObject;
        m_uiSprIcon = this.transform.Find("playerInfo/hero/icon").GetComponent<UISprite>(); 
        m_uiSprFrame = this.transform.Find("playerInfo/hero/frame").GetComponent<UISprite>(); 
        m_uiLabelName = this.transform.Find("playerInfo/name_lbl").GetComponent<UILabel>(); 
        // Each profile label is set to left pivot and free resizing, so its text grows rightward
        // from a fixed left edge.
        SetUILabel(m_uiLabelName);
        m_uiLabelLevel = this.transform.Find("playerInfo/level_lbl").GetComponent<UILabel>(); 
        SetUILabel(m_uiLabelLevel);
        m_uiLabelVipLv = this.transform.Find("playerInfo/vip_lbl").GetComponent<UILabel>(); 
        SetUILabel(m_uiLabelVipLv);
        m_uiLabelGuideName = this.transform.Find("playerInfo/guild_lbl").GetComponent<UILabel>(); 
        SetUILabel(m_uiLabelGuideName);
        m_GoTeams = this.transform.Find("item").gameObject;
        m_pos_x = this.transform.Find("pos");
        m_pos_y = this.transform.Find("pos1");
        // The "item" child is only a template: it stays hidden, and CreatHero places clones of it.
        m_GoTeams.SetActive(false);
        m_GoAddFriend = this.transform.Find("chang/apply/apply_btn").gameObject;
        m_GoAdded = this.transform.Find("chang/tips").gameObject;
        UIEventListener.Get(m_GoClose).onClick = (GameObject go) => 
        {
            returnBack();
        };
        this.gameObject.SetActive(false);
    }

    private void setInfo(FriendPlayerInfo FriendInfo)
    {
        NGuiHelper.ChangeIconByID(m_uiSprIcon, FriendInfo.id, string.Empty,false,false);
        NGuiHelper.ChangeHeroSmallFrameByRare(m_uiSprFrame,FriendInfo.rare);
        m_uiLabelName.text = FriendInfo.name;
        m_uiLabelLevel.text ="Lv."+ FriendInfo.level;
        NGuiHelper.SetVipNum(m_uiLabelVipLv, FriendInfo.vipLv);
        // A null guild name shows the localized "not in society" text instead.
        if (FriendInfo.GuildName != null)
        {
            m_uiLabelGuideName.text = FriendInfo.GuildName;
        }
        else
        {
            m_uiLabelGuideName.text = GameData.GetLocalText("UI_AddFriendsDialog", "notInSociaty");
        }

        m_PId = FriendInfo.pId;
        m_Name = FriendInfo.name;
        m_Level = FriendInfo.level;
        // There are three states. For the local player, only the "duan" background shows. For an
        // existing friend, the "chang" background shows with the apply group hidden and the "tips"
        // object shown. Otherwise the apply group shows and its button is wired to AddFriend.
        if (PlayerData.PID == m_PId)
        {
            m_GoSelfbg.SetActive(true);
            m_Gootherbg.SetActive(false);
        }
        else if (PlayerData.ContainsFriendByPId(m_PId))
        {            
            m_GoSelfbg.SetActive(false);
            m_Gootherbg.SetActive(true);
            // The apply button's parent is toggled, so the whole apply group hides, not just the
            // button.
            m_GoAddFriend.transform.parent.gameObject.SetActive(false);
            m_GoAdded.SetActive(true);
        }
        else
        {            
            m_GoSelfbg.SetActive(false);
            m_Gootherbg.SetActive(true);
            m_GoAddFriend.transform.parent.gameObject.SetActive(true);
            m_GoAdded.SetActive(false);
            UIEventListener.Get(m_GoAddFriend).onClick = AddFriend;
        }
    }

    public void Init(FriendPlayerInfo FriendInfo)
    { 
        m_FriendInfo = FriendInfo;
        GetPlayerInfo(FriendInfo.pId);
    }

    private void GetPlayerInfo(int PID)
    { 
        // For the local player, no request is made and the popup builds from local team data.
        if (PlayerData.PID == PID)
        {
            m_IsActFalse = false;
            CreatTeam(HeroWrapper.GetTeamHeroInfo());
            setInfo(m_FriendInfo);
            this.gameObject.SetActive(true);
        }
        else
        {
            HttpCmd cmd = HttpCmd.CmdGetFriendPlayerInfo(PID);
            StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
            {
                Debug.Log("strJson: " + strJson);
                if (ret == HttpResult.Success)
                {

                    PELVATIA_FriendPlayerInfo playerInfo = GameJson.ToObject<PELVATIA_FriendPlayerInfo>(strJson);
                    // The popup is built only when both the transport result and the payload's rt
                    // report success. On any failure it is never filled or shown.
                    if (playerInfo.rt == (int)HttpResult.Success)
                    {
                        Debug.Log("playerInfo.TeamList.count::::" + playerInfo.TeamList.Count);
                        CreatTeam(playerInfo.TeamList);
                        setInfo(m_FriendInfo);
                        this.gameObject.SetActive(true);
                    }
                }
            }));
        }
    }

    /// <summary>
    /// Slots with id 0 or less are dropped first, so the remaining heroes get consecutive indices
    /// with no gaps in the layout.
    /// </summary>
    private void CreatTeam(List<PELVATIA_OtherPlayerHeroInfo> TeamInfo)
    {
        var oTeamInfo = new List<PELVATIA_OtherPlayerHeroInfo>();
        for (int i = 0; i < TeamInfo.Count; i++)
        {
            if (TeamInfo[i].id > 0)
            {
                oTeamInfo.Add(TeamInfo[i]);
            }
        }
        for (int i = 0; i < oTeamInfo.Count; i++)
        {
            CreatHero(oTeamInfo[i], i);
        }
    }

    private void CreatHero(PELVATIA_OtherPlayerHeroInfo heroinfo, int index)
    {
        GameObject go = Instantiate(m_GoTeams) as GameObject;
        UISprite goSpr = go.transform.Find("touxiang/hero_icon").GetComponent<UISprite>();
        UISprite goFrameSpr = go.transform.Find("touxiang/hero_frame").GetComponent<UISprite>();
        UISprite goClassSpr = go.transform.Find("class_icon").GetComponent<UISprite>();
        GameObject goUpStar = go.transform.Find("star").gameObject;
        go.transform.parent = m_GoTeams.transform.parent;
        go.transform.localScale = new Vector3(1, 1, 1);
        go.name = heroinfo.id.ToString();
        go.SetActive(true);
        // Layout for two rows of three, with step = pos.x − template.x. Example: with template x
        // −100 and pos x 0 (step 100), indices 0, 1 and 2 get x −100, 0 and 100 on the template's
        // row. Index 3 takes pos1's position, and indices 4 and 5 get x 0 and 100 on pos1's row.
        if (index % 3 == 0)
        {
            if (index == 0)
            {
                go.transform.localPosition = m_GoTeams.transform.localPosition;
            }
            else
            {
                go.transform.localPosition = m_pos_y.transform.localPosition;
            }
        }
        else if (index < 3)
        {
            go.transform.localPosition = new Vector3((index - 1) * (m_pos_x.localPosition.x - m_GoTeams.transform.localPosition.x) + m_pos_x.localPosition.x, m_GoTeams.transform.localPosition.y, 0);
        }
        else
        {
            go.transform.localPosition = new Vector3((index - 4) * (m_pos_x.localPosition.x - m_GoTeams.transform.localPosition.x) + m_pos_x.localPosition.x, m_pos_y.transform.localPosition.y, 0);
        }
        NGuiHelper.ChangeHeroSmallFrameByRare(goFrameSpr, heroinfo.Rare);
        NGuiHelper.ChangeIconByID(goSpr, heroinfo.id,string.Empty,false,false);
        // The class icon comes from the local hero table looked up by id, not from the server
        // payload.
        NGuiHelper.ChangeIconByClass(goClassSpr, HeroWrapper.FindHeroInfo(heroinfo.id).Class);
        Debug.Log(heroinfo.id + "star                  :" + heroinfo.Star);
        InitStarData(heroinfo.Star, goUpStar);
    }

    private void AddFriend(GameObject go)
    { 
        HttpCmd cmd = HttpCmd.CmdApplyFriend(m_PId);
        StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("StarUp: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_Common pelvatia = GameJson.ToObject<PELVATIA_Common>(strJson);
                if (pelvatia.rt == (int)HttpResult.Success)
                {
                    //申请好友成功
                    UI_Tips.MessageHint(this.gameObject, string.Format(GameData.GetLocalText("UI_AddFriendsDialog", "successApplyForFriend"), m_Name));
                    // Only a successful request closes the popup. The known failure codes show a
                    // hint and leave it open, and unknown codes are only logged.
                    UIManager.DestroyEchoChromeAddFriend();
                }
                else if (pelvatia.rt == 1)
                {
                    //好友已达上限
                    UI_Tips.MessageHint(this.gameObject,GameData.GetLocalText("UI_AddFriendsDialog", "friendNumMax"));
                }
                else if (pelvatia.rt == 2)
                {
                    //目标好友不存在
                    UI_Tips.MessageHint(this.gameObject, string.Format(GameData.GetLocalText("UI_AddFriendsDialog", "friendNotExist"), m_Name));
                }
                else if (pelvatia.rt == 3)
                {
                    //对方已经是你的好友
                    UI_Tips.MessageHint(this.gameObject, string.Format(GameData.GetLocalText("UI_AddFriendsDialog", "friendExist"), m_Name));
                }
                else if (pelvatia.rt == 4)
                {
                    //对方已达好友上限
                    UI_Tips.MessageHint(this.gameObject, string.Format(GameData.GetLocalText("UI_AddFriendsDialog", "friendOwnMax"), m_Name));
                }
                else
                {
                    Debug.Log(pelvatia.err);
                }
            }
        }));
    }

    /// <summary>
    /// Left pivot plus free resizing keeps each label's left edge fixed while the text width
    /// changes.
    /// </summary>
    private void SetUILabel(UILabel uiLabel)
    {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Left;
        uiLabel.alignment = NGUIText.Alignment.Left;
    }

    // 初始化星级
    private void InitStarData(int starNum, GameObject StarGroup)
    {
        // The "star_pic" template is hidden, and clones are spaced by the offset from it to
        // "star_pos". Example: for 3 stars with an offset of (20,0,0), clones sit at +0, +20 and
        // +40, so the first one covers the template's spot. A count of 0 or less adds no stars.
        GameObject starItem = StarGroup.transform.Find("star_pic").gameObject;
        starItem.SetActive(false);

        Vector3 deltaPos = StarGroup.transform.Find("star_pos").localPosition - starItem.transform.localPosition;

        for (int i = 0; i < starNum; ++i)
        {
            GameObject obj = null;

            obj = Instantiate(starItem) as GameObject;
            obj.transform.parent = starItem.transform.parent;
            obj.name = "starobj";
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.transform.localPosition = starItem.transform.localPosition + i * deltaPos;
            obj.SetActive(true);
        }
    }

    void Start()
    {
        UIManager.SetDepth(this.gameObject);
        if (m_IsActFalse)
        {
            this.gameObject.SetActive(false);
        }
    }

    private void returnBack()
    {
        UIManager.DestroyEchoChromeAddFriend();
    }

    void Update()
    {
        // Re-registers the Escape handler on every frame the popup updates. The handler closes the
        // popup the same way the close button does.
        UIManager.SetEscapeCallback<UI_EchoChromeAddFriend>(delegate()
        {
            returnBack();
        });
    }
}
