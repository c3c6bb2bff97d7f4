/*
 * Character selection screen. Awake repositions the anchored widgets, adds a background texture,
 * clones a third role slot and hooks the buttons to BtnClick. Start then calls ShowChooseRole,
 * which shows up to three saved characters from PlayerData, or switches to the creation screen
 * when there are none. SetCurInfo fills the detail panel for the chosen index and loads that
 * hero's 3D model. The enter and delete buttons send HTTP requests through InitPlayer and
 * DelPlayerRole, which either enter the game or rebuild the list. m_ChooseIndex, m_uiRoleHeads and
 * m_PlayerModel are shared between these steps.
 */
using UnityEngine;
using System.Collections.Generic;


public class UI_CreateCharacter : MonoBehaviour
{
    /// <summary>
    /// Number of role slots. Awake fills m_RoleList with exactly this many objects, and
    /// ShowChooseRole loops over all of them.
    /// </summary>
    const int MAX_ROLE_COUNT = 3;

    List<GameObject> m_RoleList = new List<GameObject>();
    GameObject m_BtnBack;
    GameObject m_BtnEnter;
    GameObject m_BtnDelete;
    GameObject m_NewRole;
    /// <summary>
    /// Clickable frame of each shown role, in player-list order. Each ShowChooseRole rebuilds it,
    /// and BtnClick searches it to turn a click back into an index.
    /// </summary>
    GameObject[] m_uiRoleHeads;
    /// <summary>
    /// Index of the selected role in PlayerData's player list. The enter and delete buttons read
    /// it.
    /// </summary>
    int m_ChooseIndex;
    /// <summary>
    /// Model of the selected hero. It is replaced on each selection, and Update keeps it animating.
    /// </summary>
    GameObject m_PlayerModel;

    public static List<string> GetResName()
    {
        List<string> bundleNames = new List<string>();

        bundleNames.Add("Prefabs/UI/Login/UI_CreateCharacter");
        bundleNames.Add("Prefabs/UI/Icons/Bg/CreatRoleBG1");

        return bundleNames;
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_CreateCharacter>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }


    void Awake()
	{       
        // These widgets are repositioned against the screen together. The clone below copies
        // m_NewRole's position only after this has run.
        List<UIAnchor> anchorList = new List<UIAnchor>();
        anchorList.Add(transform.Find("xuanjuesejiamian/zheyexuanzhe4").gameObject.GetComponent<UIAnchor>());
        anchorList.Add(transform.Find("xuanjuesejiamian/zheyexuanzhe5").gameObject.GetComponent<UIAnchor>());
        anchorList.Add(transform.Find("xuanjuesejiamian/fanhui").gameObject.GetComponent<UIAnchor>());
        anchorList.Add(transform.Find("xuanjuesejiamian/kaishimaoxiang_button").gameObject.GetComponent<UIAnchor>());
        anchorList.Add(transform.Find("xuanjuesejiamian/xingjian").gameObject.GetComponent<UIAnchor>());
        anchorList.Add(transform.Find("xuanjuesejiamian/zhiyeshuoming").gameObject.GetComponent<UIAnchor>());
        anchorList.Add(transform.Find("xuanjuesejiamian/xunjuetaitou").gameObject.GetComponent<UIAnchor>());
        UICommon.SetAnchorPosByScreen(anchorList, this.gameObject);

        UIManager.CreateUIBg(-1, this.gameObject);

        // Second background layer: a bare object with a UITexture at depth -1. Its texture is
        // taken from the CreatRoleBG1 asset listed in GetResName.
        GameObject uiBg = new GameObject();
        uiBg.name = "uiBg";
        uiBg.transform.parent = this.transform;
        uiBg.transform.localScale = Vector3.one;
        uiBg.transform.localPosition = Vector3.zero;
        uiBg.SetActive(true);
        UITexture uiTexture = uiBg.AddComponent<UITexture>();
		uiTexture.SetDimensions(1280,1024);
        uiTexture.depth = -1;
		uiTexture.mainTexture = UICommon.GetAssetFromDict("Icons/Bg/CreatRoleBG1").GetComponent<UITexture>().mainTexture;
		
        m_BtnBack = transform.Find("xuanjuesejiamian/fanhui/liaolifanhui").gameObject;
        m_BtnEnter = transform.Find("xuanjuesejiamian/kaishimaoxiang_button/kaishi").gameObject;
        m_NewRole = transform.Find("xuanjuesejiamian/xingjian").gameObject;
        
        GameObject role0 = transform.Find("xuanjuesejiamian/zheyexuanzhe4").gameObject;
        GameObject role1 = transform.Find("xuanjuesejiamian/zheyexuanzhe5").gameObject;
        // The third slot is a copy of the first, moved to the new-role entry's position. Its
        // UIAnchor is disabled so anchoring does not override the position set here.
        GameObject role2 = Instantiate(role0) as GameObject;
        role2.transform.parent = role0.transform.parent;
        role2.transform.localScale = role0.transform.localScale;
        role2.transform.localPosition = m_NewRole.transform.localPosition;
        role2.GetComponent<UIAnchor>().enabled = false;

        // Slot order matters, because slot i displays player i.
        m_RoleList.Add(role0);
        m_RoleList.Add(role1);
        m_RoleList.Add(role2);
        // Tilts the pos node, which later parents the hero model, by -15 degrees about X.
        transform.Find("pos").transform.localRotation = Quaternion.Euler(new Vector3(-15, 0, 0));

        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        UIEventListener.Get(m_BtnEnter).onClick = BtnClick;
        // The new-role button is the xingjian child. BtnClick finds it with the same Find call to
        // recognise it.
        UIEventListener.Get(m_NewRole.transform.Find( "xingjian" ).gameObject).onClick = BtnClick;		
	}

    void Start()
    {
        // Start runs after Awake, so all three slots already exist here.
        ShowChooseRole();       
    }

    /// <summary>
    /// Loads the login UI resources first. Only inside the callback does it show the server entry
    /// for the stored server ID and then destroy this screen.
    /// </summary>
    void returnBack()
    {        
        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_QQLogin.GetResName(), delegate()
        {
            UI_QQLogin qqLogin = UIManager.GetQQLogin();
            
			qqLogin.ShowEnterServer(UI_GameServer.s_ServerID);
            UIManager.DestroyCreateCharacter();			
        }));
    }

    void Update()
	{
        // Registers the escape handler on every frame, so escape leads back to login just like the
        // back button.
        UIManager.SetEscapeCallback<UI_CreateCharacter>(delegate()
        {
            returnBack();
        });

        // Once the current clip ends, such as the attack clip started in CreatePlayerRole, the
        // standZD clip is queued.
        if (m_PlayerModel != null && !m_PlayerModel.animation.isPlaying)
            m_PlayerModel.animation.PlayQueued("standZD");		
	}

    void ShowChooseRole()
    {
        // Clamped to the slot count, so five saved players show three slots. A null list counts as
        // zero.
        int roleCount = 0;
        List<NTM_PlayerInfo> playerList = PlayerData.GetPlayerInfoList();
        if (playerList != null)
            roleCount = Mathf.Min(MAX_ROLE_COUNT, playerList.Count);

        for (int i = 0; i < MAX_ROLE_COUNT; i++)
        {
            if (i < roleCount)
                m_RoleList[i].SetActive(true);
            else
                m_RoleList[i].SetActive(false);
        }

        // With two roles, for example, slot 2 stays hidden and the new-role entry moves to slot
        // 2's position. With three, the entry is hidden.
        if (roleCount < MAX_ROLE_COUNT)
        {
            m_NewRole.SetActive(true);
            m_NewRole.transform.localPosition = m_RoleList[roleCount].transform.localPosition;
        }
        else
            m_NewRole.SetActive(false);

        // With no roles, the screen goes straight to creation, which also skips SetCurInfo(0)
        // below.
        if (roleCount == 0)
        {
            ShowCreateRole();
            return;
        }


        // Sized to roleCount, so hidden slots get no clickable frame.
        m_uiRoleHeads = new GameObject[roleCount];
        for (int i = 0; i < roleCount; i++)
        {
            UISprite roleIcon = m_RoleList[i].transform.Find("zhiye_weixuanzhong/remwutouxiang").GetComponent<UISprite>();

            NGuiHelper.ChangeIconByID(roleIcon, playerList[i].major.id, string.Empty, false,false);
            NGuiHelper.SetSpriteMask2(roleIcon, "mask_CreateCharacter");

            UISprite roleIconClass = m_RoleList[i].transform.Find("mushitubiaoxiao").GetComponent<UISprite>();
            tbl_HeroInfo heroInfo = GameData.FindCharacterInfo(playerList[i].major.id);

            NGuiHelper.ChangeIconByClass(roleIconClass, heroInfo.Class);

            UILabel roleLevel = m_RoleList[i].transform.Find("wenzi/lv_wenzi").GetComponent<UILabel>();
            roleLevel.text = "Lv:" + playerList[i].major.level;
            roleLevel.pivot = UIWidget.Pivot.Left;
            UILabel levelPanelLabel = roleLevel.GetComponent<UILabel>();
            levelPanelLabel.effectStyle = UILabel.Effect.Outline;
            levelPanelLabel.effectColor = Color.black;
            levelPanelLabel.effectDistance = Vector2.one;

            UILabel roleName = m_RoleList[i].transform.Find("wenzi/juesemingzi_wenzi").GetComponent<UILabel>();
            roleName.text = playerList[i].name;
            UILabel roleNamePanelLabel = roleName.GetComponent<UILabel>();
            roleNamePanelLabel.effectStyle = UILabel.Effect.Shadow;
            roleNamePanelLabel.effectColor = Color.black;
            roleNamePanelLabel.effectDistance = new Vector2(2, 2); 

            m_uiRoleHeads[i] = m_RoleList[i].transform.Find("zhiye_weixuanzhong/kuang_weixuanzhong").gameObject;
            UIEventListener.Get(m_uiRoleHeads[i]).onClick = BtnClick;
        }

        // Selects the first role by default, which also loads its model.
        SetCurInfo(0);
    }

    /// <summary>
    /// Fills the detail panel for player index, highlights only that slot and loads its model. The
    /// class label changes only for Fighter and Archer, so any other class leaves the previous text
    /// in place.
    /// </summary>
    private void SetCurInfo(int index)
    {
        m_ChooseIndex = index;
        List<NTM_PlayerInfo> playerList = PlayerData.GetPlayerInfoList();
        tbl_HeroInfo heroInfo = GameData.FindCharacterInfo(playerList[index].major.id);

        Transform roleInfo = transform.Find("xuanjuesejiamian");
        UILabel uiLblRoleType = roleInfo.Find("zhiyeshuoming/zhiyemingcheng_wenzi").GetComponent<UILabel>();
        if (heroInfo.Class == (int)HeroClass.Fighter)
        {
            uiLblRoleType.text = GameData.GetLocalText("UI_CreateCharacter", "Zhanshi");
        }
        else if (heroInfo.Class == (int)HeroClass.Archer)
        {
            uiLblRoleType.text = GameData.GetLocalText("UI_CreateCharacter", "Gongjianshou");
        }

        for (int i = 0; i < m_RoleList.Count; i++)
        {
            m_RoleList[i].transform.Find("zhiye_xuanzhong").gameObject.SetActive(i == m_ChooseIndex);
        }

        UILabel uiLblRoleDesc = roleInfo.Find("zhiyeshuoming/zhiyemiaoshu1").GetComponent<UILabel>();
        uiLblRoleDesc.text = heroInfo.Description;
        uiLblRoleDesc.pivot = UIWidget.Pivot.Left;

        UILabel uiLblRoleName = roleInfo.Find("zhiyeshuoming/juesemingzi").GetComponent<UILabel>();
        uiLblRoleName.text = playerList[index].name;

        UILabel uiLblRoleLevelPoint = roleInfo.Find("zhiyeshuoming/zhiyemiaoshu2").GetComponent<UILabel>();
        // The localized format string receives the level as argument 0 and fightpoint as argument
        // 1.
        uiLblRoleLevelPoint.text = string.Format(GameData.GetLocalText("UI_CreateCharacter", "LevelAndPoint"), playerList[index].major.level, playerList[index].fightpoint);
        uiLblRoleLevelPoint.pivot = UIWidget.Pivot.Left;

        UISprite uiSprIcon = roleInfo.Find("zhiyeshuoming/zhiyetubiao").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByClass(uiSprIcon, heroInfo.Class);

        // Looked up and bound again on each selection. BtnClick compares the clicked object
        // against this reference.
        m_BtnDelete = roleInfo.Find("zhiyeshuoming/zhiyejiashao_bg/shanchujuese_button/shanchu").gameObject;
        UIEventListener.Get(m_BtnDelete).onClick = BtnClick;

        CreatePlayerRole(playerList[index]);        
    }

    /// <summary>
    /// Starts the loading screen and loads the bundles for UI_CreateCharacter2. The callback then
    /// opens that screen and destroys this one.
    /// </summary>
    void ShowCreateRole()
    {
        UIManager.GetLoading().StartLoadModule(SceneMgr.s_LoadingBarTime2, (int)UIManager.SCENE_MODULE.UI_CREATECHARACTER);
		StartCoroutine(ResourceMgr.LoadResBundle(UI_CreateCharacter2.GetResName(), 
		delegate() {
            UIManager.GetCreateCharacter2();
            UIManager.DestroyCreateCharacter();
        }));
    }

    /// <summary>
    /// Single click handler. Buttons are matched by object identity, and role frames are matched by
    /// name first and then by searching m_uiRoleHeads for the index. The player list is read again
    /// on every click, so m_ChooseIndex indexes the current list.
    /// </summary>
    void BtnClick(GameObject obj)
    {
        List<NTM_PlayerInfo> playerList = PlayerData.GetPlayerInfoList();

        if (obj == m_BtnBack)
        {
            returnBack();
        }
        else if (obj == m_BtnEnter)
        {
            InitPlayer(playerList[m_ChooseIndex].pid);
        }
        else if (obj == m_BtnDelete)
        {
            DelPlayerRole(playerList[m_ChooseIndex].pid);
        }
        else if (obj == m_NewRole.transform.Find("xingjian").gameObject)
        {
            ShowCreateRole();
        }
        else if (obj.name.Equals("kuang_weixuanzhong"))
        {
            for (int i = 0; i < m_uiRoleHeads.Length; i++)
            {
                if (obj == m_uiRoleHeads[i])
                {
                    SetCurInfo(i);
                    return;
                }
            }
        }
    }	
	
    /// <summary>
    /// Destroys the old model immediately, then loads the hero's prefab bundle and builds the new
    /// model in the callback. The callback destroys any model again because another selection's
    /// load may have finished in between. When loads overlap, the last callback wins and only one
    /// model remains.
    /// </summary>
    void CreatePlayerRole(NTM_PlayerInfo playerInfo)
    {
        NTM_Hero hero = playerInfo.major;
        int heroID = hero.id;

        if (m_PlayerModel != null)
        {
            Destroy(m_PlayerModel);
            m_PlayerModel = null;
        }

        List<string> pathList = ModelHelper.GetPrefabPathList(new List<int>() { heroID });

        StartCoroutine(ResourceMgr.LoadResBundle(pathList, delegate()
        {
            if (m_PlayerModel != null)
                Destroy(m_PlayerModel);
            m_PlayerModel = ModelHelper.CreateModel(heroID);
            // Parented under the tilted pos node, scaled, placed and turned 180 degrees about Y.
            // Its layer, children included, is set to this screen's layer.
            m_PlayerModel.transform.parent = transform.Find("pos");
            m_PlayerModel.transform.localScale = new Vector3(210, 210, 210);
            m_PlayerModel.transform.localPosition = new Vector3(0, 70, -320);
            m_PlayerModel.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
            ModelHelper.ChangeWeapon(m_PlayerModel.transform, hero.id, playerInfo.weaponstar, true);
            UICommon.SetLayerWithChild(m_PlayerModel, gameObject.layer);

            // Two hero IDs start a hero-specific attack clip, and every other hero plays attack.
            // Update then queues standZD after the clip ends.
            switch (heroID)
            {
                case 10001:
                    m_PlayerModel.animation.Play("attack_shalushengyan");
                    break;
                case 10002:
                    m_PlayerModel.animation.Play("attack_zhengyichongji");
                    break;
                default: m_PlayerModel.animation.Play("attack"); break;
            }
            // The model is named after its hero ID.
            m_PlayerModel.name = heroID.ToString();
        }));
    }

    /// <summary>
    /// This is static so it can be called without this screen. Scene switching happens only when
    /// the server returns Success; other results only log, with a hint for InitPlayerError.
    /// </summary>
    public static void InitPlayer(int pid)
    {
        HttpCmd cmd = HttpCmd.CmdInitPlayer(pid);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("InitPlayer: " + strJson);
            // Requires two checks: the transport result and then the rt field of the JSON body.
            // Only when both are Success does PlayerData get initialised and a scene switch
            // follow.
            if (ret == HttpResult.Success)
            {
                PELVATIA_InitPlayer initInfo = GameJson.ToObject<PELVATIA_InitPlayer>(strJson);
                if (initInfo.rt == (int)HttpResult.Success)
                {
                    PlayerData.InitPlayer(initInfo, false, strJson);
                    CheckEnterGuideBattle();
                }
                else
                {
                    Debug.Log(initInfo.err);

                    if (initInfo.rt == (int)HttpResult.InitPlayerError)
                    {
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_CreateCharacter", "InitPlayerError"));
                    }
                }
            }
        }, 0, 6f, true));
    }

    /// <summary>
    /// Picks the first scene from flag 6. When the flag is false, it reports an event and switches
    /// to LV_Opening. When it is true, it switches to the main quest town and records that town as
    /// CurTown.
    /// </summary>
    static void CheckEnterGuideBattle()
    {
        {
            bool guide = PlayerData.GetFlagValue(6);
            if (!guide)
            {
                TalkingGameHelper.OnEvent("400001-进入首战剧情动画载入页", "type");

                UIManager.GetCoroutineHost().StartCoroutine(SceneMgr.SceneSwitch("LV_Opening"));
            }
            else
            {
				UIManager.GetCoroutineHost().StartCoroutine(SceneMgr.SceneSwitch(QuestWrapper.MainQuestTown));
                PlayerData.CurTown = QuestWrapper.MainQuestTown;
            }
        }
    }

    /// <summary>
    /// After the server confirms, the local entry is removed by the index that was selected when
    /// the request was sent, not by pid.
    /// </summary>
    void DelPlayerRole(int pid)
    {
        // Captured before the request so that a selection change while the request is pending does
        // not change which entry gets removed.
        int delIndex = m_ChooseIndex;
        HttpCmd cmd = HttpCmd.CmdRemovePlayer(pid);
        StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("RemovePlayer: " + strJson);
            if (ret == HttpResult.Success)
            {
                // An entry is removed locally only when both the transport result and the body's
                // rt are Success.
                PELVATIA_Common resInfo = GameJson.ToObject<PELVATIA_Common>(strJson);
                if (resInfo.rt == (int)HttpResult.Success)
                {
                    Debug.Log("Delete Player:" + delIndex);
                    PlayerData.RemovePlayerInfo(delIndex);
                    // Rebuilds the slots. If the deleted role was the last one, ShowChooseRole
                    // moves on to the creation screen.
                    ShowChooseRole();
                }
            }
        }, 0, 6f, true));
    }
}
