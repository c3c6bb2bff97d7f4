/*
 * Shows another player's profile screen. initOtherData gets the player's details, either from a
 * static per-player cache or from the server, and passes them to initInfo, which fills the labels
 * and wires the buttons. It then hands the team to the base class through CreateCamera.
 * createHeroModel, an override of the base hook, builds the 3D team in the town scene, takes over
 * the main camera's view and fires the callbacks set in Awake that reveal the buttons. The back
 * button reads m_State: 0 leaves the screen, and 1 undoes the lineup view opened by the view
 * button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Pairs a fetched profile with the time it was stored (GlobalTools.GetNowTime), so initOtherData
/// can judge how old a cached entry is before reusing it.
/// </summary>
class FriendInfoWithTicks
{
    public PELVATIA_FriendPlayerInfo info = null;
    public long ticks = 0;
}
 
public class UI_FriendInfo : UI_PlayerInfo{

	/// <summary>
	/// Chooses what the jiechuguanxi button does: delete with confirmation when true, send a friend
	/// application when false. Set in initInfo and cleared after a successful delete.
	/// </summary>
	private bool m_IsFriend;
	private int m_Level;
	/// <summary>
	/// Stays -1 until initInfo runs; the delete, apply and chat handlers all send or use this id.
	/// </summary>
	private int m_Pid = -1;

	// Use this for initialization
	void Awake () {
		// The lock holds this object's name until OnDestroy resets it to an empty string.
		UIManager.s_EscapeHolderClassLock = this.name;

        UICommon.SetAnchorPosByScreen(new List<UIAnchor>(){ gameObject.transform.Find("chakan").GetComponent<UIAnchor>(),
												            gameObject.transform.Find("fanhui").GetComponent<UIAnchor>(),
												            gameObject.transform.Find("siliao").GetComponent<UIAnchor>()},
													        gameObject, null, true);

        base.Awake ();

		Town_Manager.SceneCtrl.ShowAll (true);

		// The three panels stay hidden until the team models exist; m_CreateHeroCallback turns
		// them back on from createHeroModel.
		gameObject.transform.Find("fanhui").gameObject.SetActive(false);
		gameObject.transform.Find("chakan").gameObject.SetActive(false);
		gameObject.transform.Find("siliao").gameObject.SetActive(false);

		m_PlayerTeamName = gameObject.transform.Find("chakan/chakanzhenrong_wenzi").GetComponent<UILabel>();
		// The original label color is kept so the back button can restore it after the lineup view
		// changes it.
		m_Color = m_PlayerTeamName.color;
		m_PlayerTeamName.gameObject.SetActive(false);

		// Runs from createHeroModel once team members and pets are created, revealing the panels,
		// the background parent and the team-name label together.
		m_CreateHeroCallback = delegate()
		{
			gameObject.transform.Find("fanhui").gameObject.SetActive(true);
			gameObject.transform.Find("chakan").gameObject.SetActive(true);
			gameObject.transform.Find("siliao").gameObject.SetActive(true);
			gameObject.transform.Find("uibgParent").gameObject.SetActive(true);
            m_PlayerTeamName.gameObject.SetActive(true);
		};
		
		// Unlike m_CreateHeroCallback, this leaves fanhui visible, so the back button stays
		// reachable while the other panels are hidden.
		m_ChooseHeroCallback = delegate()
		{
			gameObject.transform.Find("chakan").gameObject.SetActive(false);
			gameObject.transform.Find("siliao").gameObject.SetActive(false);
		};
	}

	// Use this for initialization
	void Start () {
		base.Start ();
	}

	void returnBack ()
	{
		UIManager.ReturnLastUI (this);
	}

    void Update()
    {
        // Registered again every frame, not once, so the escape key always maps to returnBack
        // while this screen exists.
        UIManager.SetEscapeCallback<UI_FriendInfo>(returnBack);

		// The star node under gerenxinxi is forced off whenever the hero info object is inactive
		// in the hierarchy.
		if (!m_ObjHeroInfo.activeInHierarchy)
		{
			gameObject.transform.Find("gerenxinxi/star").gameObject.SetActive(false);
		}
    }

    void OnDestroy()
    {
        base.OnDestroy ();

		// Undoes Awake's lock, unregisters this screen and releases every asset listed by
		// GetResName, including the base class's.
		UIManager.s_EscapeHolderClassLock = string.Empty;
		UIManager.RemoveDict<UI_FriendInfo> ();
		UICommon.ReleaseAssetFromDict(GetResName());
    }
    
	/// <summary>
	/// Lists this screen's own prefab first, then appends the base class's resources; OnDestroy
	/// passes the combined list to UICommon.ReleaseAssetFromDict.
	/// </summary>
	public static List<string> GetResName()
	{
		var listResName = new List<string>();
		
		listResName.Add("PlayerInfo/UI_FriendInfo");
		listResName.AddRange(UI_PlayerInfo.GetResName());
		
		return listResName;
	}

    
    // Set up the vip label
    void setVipPic(int lv)
    {
        // Only the label and level are stored here; the number is drawn later by
        // NGuiHelper.SetVipNum, which is called after initInfo on both the cache and network paths.
        m_LblVipLv = gameObject.transform.Find("chakan/toubu1/vip/vip_lbl").gameObject.GetComponent<UILabel>();
        
        m_LblVipLv.pivot = UIWidget.Pivot.Left;
        m_LblVipLv.overflowMethod = UILabel.Overflow.ResizeFreely;

		m_VipLv = lv;
    }

    /// <summary>
    /// Static cache keyed by player id, shared by every instance and kept across screen openings.
    /// Entries are written only on the successful network path of initOtherData.
    /// </summary>
    static Dictionary<int, FriendInfoWithTicks> m_FriendDetailInfo = new Dictionary<int, FriendInfoWithTicks>();

    /// <summary>
    /// Fills the profile from info and records m_TargetName, m_Level, m_Pid and m_VipLv for the
    /// button handlers. The handlers are assigned with '=', so calling this again replaces them
    /// instead of adding more.
    /// </summary>
    void initInfo(PELVATIA_FriendPlayerInfo info)
    {

        UILabel lblPlayerName = gameObject.transform.Find("chakan/toubu1/wanjiamingzi_wenzi").GetComponent<UILabel>();
        lblPlayerName.text = info.Name;
        lblPlayerName.alignment = NGUIText.Alignment.Left;
        lblPlayerName.overflowMethod = UILabel.Overflow.ResizeFreely;

        m_TargetName = info.Name;

        UILabel lblPlayerLv = gameObject.transform.Find("chakan/toubu1/dengji_weizi").GetComponent<UILabel>();
        lblPlayerLv.pivot = UIWidget.Pivot.Left;
        lblPlayerLv.text = "Lv：" + info.Lv.ToString();
        lblPlayerLv.overflowMethod = UILabel.Overflow.ResizeFreely;
        
        m_Level = info.Lv;
        
        UILabel lblPlayerID = gameObject.transform.Find("chakan/toubu1/zhanghaoID_weizi").GetComponent<UILabel>();
        lblPlayerID.pivot = UIWidget.Pivot.Left;
        lblPlayerID.text = string.Format(GameData.GetLocalText("UI_FriendInfo", "PlayerID"), info.id.ToString());
        lblPlayerID.alignment = NGUIText.Alignment.Left;
        lblPlayerID.overflowMethod = UILabel.Overflow.ResizeFreely;

		m_Pid = info.id;

        setVipPic(info.Viplv);
        
        // chenghao
        UILabel lblHonorTitle = gameObject.transform.Find("chakan/zhongbu/chenghao/chmz_wenzi").GetComponent<UILabel>();;
        lblHonorTitle.pivot = UIWidget.Pivot.Left;
        
        // The title row appears only when the UI_RobGold system is open; the title and its icon
        // are looked up from info.Exploit.
        if (GameData.GetSystemIsOpen<UI_RobGold>())
        {
            tbl_RobTitle temp = GameData.GetRobTitleByHonor(info.Exploit);
            
            lblHonorTitle.text = temp.Title;
            lblHonorTitle.overflowMethod = UILabel.Overflow.ResizeFreely;
            
            NGuiHelper.ChangeIconByLookID(gameObject.transform.Find("chakan/zhongbu/chenghao/chenghao_icon").GetComponent<UISprite>(), temp.LookID);
		}
		else
		{
            lblHonorTitle.gameObject.SetActive(false);
            gameObject.transform.Find("chakan/zhongbu/chenghao/chenghao_icon").gameObject.SetActive(false);
        }
        
        // gonghui
        UILabel lblGuildName = gameObject.transform.Find("chakan/zhongbu/gonghui/gonghuiming_weizi").GetComponent<UILabel>();
        lblGuildName.overflowMethod = UILabel.Overflow.ResizeFreely;
        // A null guild name shows as empty text, and a null guild icon hides the icon object.
        lblGuildName.text = (info.GuildName != null) ? info.GuildName : string.Empty;
        
        GameObject objGuildIcon = gameObject.transform.Find("chakan/zhongbu/gonghui/gonghui_icon").gameObject;
        
        if (info.GuildIcon != null)
        {
            NGuiHelper.SetGuildIcon(objGuildIcon, info.GuildIcon);
        }
        else
        {
            // Do not set icon, set to invalid
            objGuildIcon.SetActive(false);
        }
        
        UILabel lblFightNum = gameObject.transform.Find("chakan/zhanli/zhanli_shuzi").GetComponent<UILabel>();
        // The server's combat power is replaced by one computed from lineup and pets. It is
        // written back into info, so the cached copy and the FightPoint later passed to
        // CreateCamera both carry this value.
        info.FightPoint = HeroWrapper.GetTargetCombatPower(info.targetinfo.lineup, info.targetinfo.Pets);
        lblFightNum.text = info.FightPoint.ToString();    
        lblFightNum.overflowMethod = UILabel.Overflow.ResizeFreely;

		// The label is moved under the screen root at (150, 260); the back button's camera-return
		// callback puts it back at the same spot.
		m_PlayerTeamName.transform.parent = this.gameObject.transform;
		m_PlayerTeamName.transform.localPosition = new Vector3(150, 260, 0);
		m_PlayerTeamName.text = string.Format(GameData.GetLocalText("UI_FriendInfo", "Formation"), info.Name);
		m_PlayerTeamName.applyGradient = true;
		m_PlayerTeamName.gradientTop = new Color(1.0f, 0.9882353f, 0.47843137f);
		m_PlayerTeamName.gradientBottom = new Color(1.0f, 0.70980394f, 0.047058824f);

        // Only one label of the shared button stays visible: not yet a friend hides the remove
        // text and leaves the add text, and a friend hides the add text.
        if (!PlayerData.ContainsFriendByPId(info.id))
        {
            gameObject.transform.Find("chakan/anniu/jiechuguanxi_wz").gameObject.SetActive(false);
            m_IsFriend = false;
        }
        else
        {
            gameObject.transform.Find("chakan/anniu/tianjiahaoyou_wz").gameObject.SetActive(false);
            m_IsFriend = true;
        }
        
        // leaderID
        NGuiHelper.ChangeIconByID(gameObject.transform.Find("chakan/toubu1/touxiang/touxiang_icon").GetComponent<UISprite>(), info.Leader, string.Empty, false, false);
        NGuiHelper.ChangeHeroSmallFrameByRare(gameObject.transform.Find("chakan/toubu1/touxiang/youxiangkuang_icon").GetComponent<UISprite>(), info.Rare);
        
		// window and scene are captured by the click handlers below. The back button slides window
		// and the lineup view hides it.
		GameObject window = gameObject.transform.Find("chakan").gameObject;
		GameObject objCharacter = Town_Manager.SceneCtrl.GetCharacter();
        GameObject scene = Town_Manager.SceneCtrl.GetScene();

		scene.SetActive(true);

        // View and regroup
		UIEventListener.Get(transform.Find ("chakan/anniu/chakanzhengrong").gameObject).onClick = delegate(GameObject _obj) {
			
			gameObject.transform.Find("chakan").gameObject.SetActive(false);
			gameObject.transform.Find("siliao").gameObject.SetActive(false);

            // Save target camera location
            Camera tmpCamera = m_3DCamera.GetComponent<Camera>();
			m_CamOriginalPos = tmpCamera.transform.localPosition;
            m_CamOriginalRot = tmpCamera.transform.localRotation;

			// The formation type is the second underscore-separated field of the first child's
			// name under Home/Home0. For example, a child named "zhenxing_3" gives
			// MoveToTarget(3). The name must have an underscore followed by an integer.
			if (scene.transform.Find("Home/Home0").GetChildCount() > 0)
            {
                string[] tmpArr = scene.transform.Find("Home/Home0").GetChild(0).name.Split(new char[1]{'_'});
                int formationType = int.Parse(tmpArr[1]);
                MoveToTarget(formationType);
            }
		};

        // Remove or add friendship
		UIEventListener.Get(transform.Find ("chakan/anniu/jiechuguanxi").gameObject).onClick = delegate(GameObject _obj) {
		
			// Removing a friend first loads the confirm dialog's resources; the delete request is
			// sent only when the confirm button is pressed.
			if (m_IsFriend)
            {
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(),
				() => {
					
                    UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_FriendInfo", "RemoveFriend"), string.Empty, GameData.GetLocalText("UI_FriendInfo", "Comfirm"), delegate() {
                        
                        HttpCmd _deleCmd = HttpCmd.CmdDeleFriend(m_Pid);
						StartCoroutine(HttpBase.SendMsg (_deleCmd, delegate(HttpResult ret, string strJson) {

                            Debug.Log("strJson: " + strJson);
							
                            if (ret == HttpResult.Success)
                            {
								// The first friend entry with a matching id is removed by copying
								// the array to a list and back. If none is found the array stays
								// as it was, but the buttons still switch to the add label.
								int index_find = -1;

                                for (int i = 0; i < PlayerData.MyFriendList.Friends.Length; i++)
                                {
                                    if (PlayerData.MyFriendList.Friends[i].id == m_Pid)
                                    {
										index_find = i;

										break;
                                    }
                                }

								if (index_find >= 0)
								{

	                                var tmp_list_friends = PlayerData.MyFriendList.Friends.ToList();

	                                tmp_list_friends.RemoveAt(index_find);

	                                PlayerData.MyFriendList.Friends = tmp_list_friends.ToArray();
	                            }

                                gameObject.transform.Find("chakan/anniu/jiechuguanxi_wz").gameObject.SetActive(false);
                                gameObject.transform.Find("chakan/anniu/tianjiahaoyou_wz").gameObject.SetActive(true);
                                m_IsFriend = false;
                            }
                        }));
                    }, null);
				}
				));
            }
			else
            {
                // An application only shows a tip on success. m_IsFriend stays false because the
                // other player has not accepted yet.
                var _applyCmd = HttpCmd.CmdApplyFriend(m_Pid);
				
                StartCoroutine(HttpBase.SendMsg (_applyCmd, delegate(HttpResult ret, string strJson) {
					
                    Debug.Log("strJson: " + strJson);

                    if (ret == HttpResult.Success)
					{
                        // Apply for success prompt
                        UI_Tips.MessageHint(gameObject, string.Format(GameData.GetLocalText("UI_FriendInfo", "FriendApply"), m_TargetName));
                    }
                }));
            }
        };

        // Friend private chat
		UIEventListener.Get(transform.Find ("siliao/siliao").gameObject).onClick = delegate(GameObject _obj) {
			Debug.Log("private chat");
            // The chat target is set before this screen and the friend screen are destroyed, then
            // the main UI opens in chat mode 1.
            UI_Chat.SetChatPlayer(m_Pid, m_TargetName, m_Level);
            UIManager.DestroyFriendInfo();
            UIManager.DestroyFriend();            
            UIManager.EnterMainUIChat(1);
		};

		UIEventListener.Get(transform.Find ("fanhui/fanhui").gameObject).onClick = delegate(GameObject _obj) {

			// Hero info is hidden and the label color reset for every state. Any m_State other
			// than 0 or 1 does nothing more.
			m_ObjHeroInfo.SetActive(false);

			m_PlayerTeamName.applyGradient = true;
			m_PlayerTeamName.color = m_Color;

			if (m_State == 0){
				returnBack();
			} else if (m_State == 1) {
				m_PlayerTeamName.text = string.Format (GameData.GetLocalText("UI_FriendInfo", "Formation"), m_TargetName);
				m_PlayerTeamName.gameObject.SetActive(false);
				m_Formation.transform.Find("zhengxiing").gameObject.SetActive (false);
				m_HeroEquip.gameObject.SetActive (false);
				m_HeroEquip.setEquipShow (false);

				// The window is placed off to the left at x -550 and slides to -189 over 0.2 s.
				// Meanwhile the camera moves and rotates back to its saved pose over 0.5 s, and
				// the team-name label returns once the move finishes.
				window.transform.localPosition = new Vector3(-550, window.transform.localPosition.y, 0);
                window.SetActive (true);
				gameObject.transform.Find("siliao").gameObject.SetActive (true);
                scene.transform.Find("SceneStaticRoot/yingdi_01").gameObject.SetActive(true);
				m_State = 0;

                CloseArrow();

                // action
                iAction.AddAction(m_3DCamera, new ActionSequence(
                    new ActionMoveTo(0.5f, m_CamOriginalPos),
                    new ActionCallback(() => {
                        m_PlayerTeamName.transform.localPosition = new Vector3(150, 260, 0);
                        m_PlayerTeamName.gameObject.SetActive(true);
                    })));
				iAction.AddAction(m_3DCamera, new ActionRotateTo(0.5f, m_CamOriginalRot));
                iAction.AddAction(window, new ActionMoveTo(0.2f, new Vector3(-189, window.transform.localPosition.y, 0)));

                // Show the other team members
                Town_Manager.SceneCtrl.ShowTeamMember(true);
			}
		};
	}
    
    /// <summary>
    /// A cached entry is reused when GlobalTools.GetSpanTimeMin of its ticks is above -10;
    /// otherwise it is removed and the details are fetched again. For example, a span of -5 reuses
    /// the entry and -10 evicts it.
    /// </summary>
    protected override void initOtherData(int pid)
    {
        if (m_FriendDetailInfo.ContainsKey(pid))
        {
            int spanMinutes = GlobalTools.GetSpanTimeMin(m_FriendDetailInfo[pid].ticks);
            if (spanMinutes > -10)
            {
                PELVATIA_FriendPlayerInfo tmpInfo = m_FriendDetailInfo[pid].info;
                
                initInfo(tmpInfo);

                // Set vip number information
                NGuiHelper.SetVipNum(m_LblVipLv, m_VipLv);
       
                // Only non-null team slots with an id above 0 go into m_ListOtherPlayerHeroInfo,
                // so empty slots never become models.
                for (int i = 0; i < tmpInfo.TeamList.Count; i++)
                {                    
                    if (tmpInfo.TeamList[i] != null && tmpInfo.TeamList[i].id > 0)
                    {
                        m_ListOtherPlayerHeroInfo.Add(tmpInfo.TeamList[i]);
                    }
                }

                m_LineUps = tmpInfo.targetinfo.lineup;
				m_Pets = tmpInfo.targetinfo.Pets;
                m_ActiveStar = tmpInfo.targetinfo.ActiveStar;
                m_Tags = UI_HeroCollectMain.ConvertNetDataToLocalData(tmpInfo.targetinfo.Tags);
                m_TagStar = GlobalTools.ConvDicToDic<int>(tmpInfo.targetinfo.TagStar);

                CreateCamera(tmpInfo.TeamList, tmpInfo.Leader, UI_PlayerInfo.PlayerInfoType.FriendInfo, tmpInfo.Lv, tmpInfo.FightPoint, tmpInfo.TeamPetList);
                
                m_Pid = pid;
                
                // m_InitCallback fires only after CreateCamera, on both paths. A failed request
                // never calls it.
                if (m_InitCallback != null) m_InitCallback();

                return;
            }
            else
            {
                m_FriendDetailInfo.Remove(pid);
            }
        }

        HttpCmd _cmdFriendPlayerInfo;
        // Arena players are fetched with the arena command when the rank list is open on its Arena
        // tab; every other case uses the friend command.
        if (UIManager.UIExist<UI_RankList>() && UIManager.GetRankList().m_RankType == RankListType.Arena)
        {
	        _cmdFriendPlayerInfo = HttpCmd.CmdGetArenaPlayerInfo(pid);
        }
        else
        {
         	_cmdFriendPlayerInfo = HttpCmd.CmdGetFriendPlayerInfo(pid);
        }

        StartCoroutine(HttpBase.SendMsg(_cmdFriendPlayerInfo, delegate(HttpResult ret, string strJson) {

            Debug.Log("strJson: " + strJson);

            if (ret == HttpResult.Success)
            {
                PELVATIA_FriendPlayerInfo pelvaTia_FriendPlayerInfo = GameJson.ToObject<PELVATIA_FriendPlayerInfo>(strJson);

                // Both the HTTP result and the rt field inside the JSON must be Success. Otherwise
                // nothing is shown and nothing is cached.
                if (pelvaTia_FriendPlayerInfo.rt == (int)HttpResult.Success)
                {
                    // Exploit is lowered by 1000 before display and before caching, so the cached
                    // object already holds the lowered value and the cache path does not subtract
                    // again. For example, a server value of 1500 looks up the title for 500.
                    pelvaTia_FriendPlayerInfo.Exploit = pelvaTia_FriendPlayerInfo.Exploit - 1000;
                    initInfo(pelvaTia_FriendPlayerInfo);
                    
					// Set vip number information
                    NGuiHelper.SetVipNum(m_LblVipLv, m_VipLv);

                    for (int i = 0; i < pelvaTia_FriendPlayerInfo.TeamList.Count; i++)
                    {                    
                        //根据阵容设置正确的徽章instanceID
                        if(pelvaTia_FriendPlayerInfo.TeamList[i] != null && pelvaTia_FriendPlayerInfo.targetinfo.lineup[i] != null)
                        {
                            pelvaTia_FriendPlayerInfo.TeamList[i].Badge = pelvaTia_FriendPlayerInfo.targetinfo.lineup[i].SkillBadge;                        
                        }

                        if (pelvaTia_FriendPlayerInfo.TeamList[i] != null && pelvaTia_FriendPlayerInfo.TeamList[i].id > 0)
                        {
                            m_ListOtherPlayerHeroInfo.Add(pelvaTia_FriendPlayerInfo.TeamList[i]);
                        }
                    }

                    m_LineUps = pelvaTia_FriendPlayerInfo.targetinfo.lineup;
					m_Pets = pelvaTia_FriendPlayerInfo.targetinfo.Pets;
                    m_ActiveStar = pelvaTia_FriendPlayerInfo.targetinfo.ActiveStar;
                    m_Tags = UI_HeroCollectMain.ConvertNetDataToLocalData(pelvaTia_FriendPlayerInfo.targetinfo.Tags);
                    m_TagStar = GlobalTools.ConvDicToDic<int>(pelvaTia_FriendPlayerInfo.targetinfo.TagStar);
                    
                    CreateCamera(pelvaTia_FriendPlayerInfo.TeamList, pelvaTia_FriendPlayerInfo.Leader,
                                 UI_PlayerInfo.PlayerInfoType.FriendInfo, pelvaTia_FriendPlayerInfo.Lv,
                                 pelvaTia_FriendPlayerInfo.FightPoint,
                                 pelvaTia_FriendPlayerInfo.TeamPetList);

                    // The entry is stored only after the screen is built and is stamped with the
                    // current time for the age check above.
                    m_FriendDetailInfo[pid] = new FriendInfoWithTicks();
                    m_FriendDetailInfo[pid].info = pelvaTia_FriendPlayerInfo;
                    m_FriendDetailInfo[pid].ticks = GlobalTools.GetNowTime();
                    
                    if (m_InitCallback != null) m_InitCallback();
                }
            }
        }));
    }

	/// <summary>
	/// Builds the team and pets in the town scene, then lets m_3DCamera take the main camera's
	/// view. The main camera and player names are hidden, and the callbacks from Awake and the base
	/// class fire.
	/// </summary>
	protected override void createHeroModel(List<PELVATIA_OtherPlayerHeroInfo> heroIdList, List<PELVATIA_OtherPlayerPetInfo> petInfo = null)
	{
        Town_Manager.SceneCtrl.CreateTeamMember(heroIdList, 0);        
        Town_Manager.SceneCtrl.CreateTeamPet(petInfo);

		GameObject mainCamera = Town_Manager.SceneCtrl.GetMainCamera();

		// m_3DCamera's local pose and field of view are saved here and put back below, so the
		// moves in between leave the camera where it began.
		Vector3 originPos = m_3DCamera.transform.localPosition;
		Quaternion originRot = m_3DCamera.transform.localRotation;
		float originFOV = m_3DCamera.GetComponent<Camera>().fieldOfView;

        // Raise 5 units vertically
        Vector3 cameraPosition = mainCamera.transform.localPosition + new Vector3(0, 5, 0);
        m_3DCamera.transform.position = cameraPosition;
		UICommon.SetCameraFocusPoint(m_3DCamera.GetComponent<Camera>(), Town_Manager.SceneCtrl.GetScene().transform.Find("Home").position);

        m_3DCamera.transform.position = mainCamera.transform.position;
        m_3DCamera.transform.rotation = mainCamera.transform.rotation;
        m_3DCamera.GetComponent<Camera>().fieldOfView = mainCamera.GetComponent<Camera>().fieldOfView;

        mainCamera.SetActive(false);
        Town_Manager.SceneCtrl.GetPlayerNames().SetActive(false);        

        // Action to desired position
        speed = 100;
        // Time is the square root of the distance to the saved position divided by speed. For
        // example, a distance of 400 with speed 100 gives sqrt(4) = 2. The value is only logged.
        float time = Mathf.Sqrt((Vector3.Distance(m_3DCamera.transform.localPosition, originPos) / speed));
        Debug.Log("time: " + time);

        m_3DCamera.transform.localPosition = originPos;
		m_3DCamera.transform.localRotation = originRot;
		m_3DCamera.GetComponent<Camera> ().fov = originFOV;

		// The order of calls: first the panels are revealed, then the camera-move callback and
		// then the formation callback run, each only when set.
		if (m_CreateHeroCallback != null)
        {
			m_CreateHeroCallback();
		}

		if (m_MoveCamera1Callback != null)
        {
			m_MoveCamera1Callback();
		}

		if (m_CreateFormationCallback != null)
        {
			m_CreateFormationCallback();
		}

		// The town's own player character is hidden so that only the viewed team shows.
		Town_Manager.SceneCtrl.GetCharacter().SetActive(false);
	}
}
