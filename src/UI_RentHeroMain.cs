/*
 * Builds a screen that lists heroes for hire, with an NPC model and a 3D camera behind it.
 * GetRentList asks the server for the hire list, keeps it in a static list and calls Init. Init
 * rebuilds one row per entry: it fills the scene's item object for the first entry and clones it
 * through CreatItem for the rest, then loads the NPC, whose load in turn runs CreateCamera.
 * CreateCamera shows the screen and invokes the caller's callback. Row buttons are mapped to their
 * entries in dictionaries so Check, Change and Challenge know which entry was clicked; a
 * successful Change refetches the list and redraws everything. Touching the NPC swaps its speech
 * bubble text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UI_RentHeroMain : MonoBehaviour
{
    /// <summary>
    /// Field of view given to the 3D camera in CreateCamera.
    /// </summary>
    private const float m_Fov = 20.0f;

    private const float m_Fov_arena = 22.5f;

    #region Members

    /// <summary>
    /// Callback passed to GetRentList; CreateCamera invokes it once the screen is visible, and a
    /// null value is simply skipped.
    /// </summary>
    private RentHeroCallBack m_CallBack;

    /// <summary>
    /// The scene's "item" row; Init writes the first entry straight into it, and its offset from
    /// m_pos sets the spacing of cloned rows.
    /// </summary>
    private GameObject m_Goitem;

    /// <summary>
    /// Found by the same path as m_Goitem, so CreatItem clones the very row Init has already filled
    /// for the first entry.
    /// </summary>
    private GameObject m_GoitemClone;

    private GameObject m_GoTalk;

    private GameObject m_GoClose;

    private GameObject m_GoHelp;

    /// <summary>
    /// Every star instance InitStarData creates is appended here.
    /// </summary>
    private List<GameObject> m_StarObjList = new List<GameObject>();

    /// <summary>
    /// Text now shown in the NPC bubble; Start sets it before any touch so the Equals calls in
    /// SetNpcDialog and ModClick have a value to compare.
    /// </summary>
    private string m_TalkDes;

    private GameObject m_DialogObj;

    /// <summary>
    /// Bubble object returned by SetVerticalDialog; destroyed before a new one is made so only one
    /// bubble exists at a time.
    /// </summary>
    private GameObject m_CurDialogObj;

    private int m_NpcId;

    private Transform m_pos;

    /// <summary>
    /// Camera created by CreateCamera; ModClick ignores touches while it is null.
    /// </summary>
    private GameObject m_3DCamera;

    private GameObject m_NpcObj;

    /// <summary>
    /// World point computed in CreateCamera from the camera's first pose and then assigned to the
    /// camera.
    /// </summary>
    private Vector3 m_Pos;

    private Quaternion m_Rot;

    /// <summary>
    /// Name from the hero config of the last legend entry processed by Init or CreatItem.
    /// </summary>
    public static string s_lengendHeroName;
    #endregion

    /// <summary>
    /// Maps each row's "chakanzhengrong" button to its entry; Check looks the clicked object up
    /// here, so an unregistered button would throw.
    /// </summary>
    public Dictionary<GameObject, NTM_RentHeroInfo> m_ChangeBtnDic = new Dictionary<GameObject, NTM_RentHeroInfo>();

    /// <summary>
    /// Maps each row's "jiechuguanxi" button to its entry; Change uses it to find the row index
    /// sent to the server.
    /// </summary>
    public Dictionary<GameObject, NTM_RentHeroInfo> m_ChangeRentHeroBtnDic = new Dictionary<GameObject, NTM_RentHeroInfo>();

    /// <summary>
    /// Entry to row index, where index equals the entry's position in m_RentHeroInfoList; filled
    /// with Add, so it must be cleared before each rebuild or a repeated key throws.
    /// </summary>
    public static Dictionary<NTM_RentHeroInfo, int> s_ChangeBtnDic = new Dictionary<NTM_RentHeroInfo, int>();

    /// <summary>
    /// Reverse of s_ChangeBtnDic: row index to entry.
    /// </summary>
    public static Dictionary<int, NTM_RentHeroInfo> s_ChangeBtnIndexDic = new Dictionary<int, NTM_RentHeroInfo>();

    /// <summary>
    /// Entries the player does not own and whose type is -1, the rows that show the get button.
    /// </summary>
    public static List<NTM_RentHeroInfo> s_HeroInfolist = new List<NTM_RentHeroInfo>();
    /// <summary>
    /// Overwritten for each row, so after a rebuild it reflects only the last entry processed.
    /// </summary>
    public static bool s_IsLegend = false;
    /// <summary>
    /// Replaced on each successful GetRentList reply; Init reads it by position, and position zero
    /// is the row written into the template itself.
    /// </summary>
    public static List<NTM_RentHeroInfo> m_RentHeroInfoList = new List<NTM_RentHeroInfo>();
    /// <summary>
    /// Bundle names to load before this screen can be created.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>()
        {
            "RentHero/UI_RentHeroMain"
        };
    }

    /// <summary>
    /// Caches child objects and sets up the dialog template, then deactivates the object; it stays
    /// hidden until CreateCamera activates it.
    /// </summary>
    private void Awake()
    {
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>() { transform.Find("fanhui").GetComponent<UIAnchor>(), transform.Find("tag").GetComponent<UIAnchor>(), transform.Find("guide").GetComponent<UIAnchor>(), }, gameObject, null, false);
       
        m_Goitem = transform.Find("item").gameObject;
        m_GoitemClone = transform.Find("item").gameObject;
        // Turns both tag icons 45 degrees so they sit diagonally on the row corner.
        m_Goitem.transform.Find("tag/zhouredian").Rotate(0f, 0f, 45f);
        m_Goitem.transform.Find("tag/riredian").Rotate(0f, 0f, 45f);
        m_GoTalk = transform.Find("dialog").gameObject;
        // Two above this panel so the dialog draws over the rows.
        m_GoTalk.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 2;
        m_DialogObj = m_GoTalk;
        m_GoClose = transform.Find("fanhui/liaolifanhui").gameObject;
        m_GoHelp = transform.Find("guide/guide_btn").gameObject;
        m_pos = transform.Find("pos");

        UILabel dialogLabel = transform.Find("dialog/talk_lbl").GetComponent<UILabel>();
        // A bottom-left pivot with ResizeHeight lets the text and its background grow upward from
        // a fixed corner as the speech gets longer.
        dialogLabel.alignment = NGUIText.Alignment.Left;
        dialogLabel.pivot = UIWidget.Pivot.BottomLeft;
        dialogLabel.overflowMethod = UILabel.Overflow.ResizeHeight; 
        transform.Find("dialog/talk_bg").GetComponent<UISprite>().pivot = UIWidget.Pivot.BottomLeft;
        m_DialogObj.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 2;
        m_DialogObj.SetActive(false);
        


        UIEventListener.Get(m_GoClose).onClick = Close;
        UIEventListener.Get(m_GoHelp).onClick = Help;

      
        // Hidden here; CreateCamera shows it after the NPC and camera exist.
        gameObject.SetActive(false);
    }

    /// <summary>
    ///   关闭.
    /// </summary>
    private void Close(GameObject go)
    {
        // Same path the Escape key takes in Update.
        returnBack();
    }

    private void Help(GameObject go)
    {
        // Loads the introduction bundle asynchronously; only inside the callback is the component
        // available to initialise with this screen's key and pop up.
        StartCoroutine(
            UICommon.LoadUIRes(
                UI_GameIntroduction.GetResName(),
                new LoadAssetBundle_Callback(() =>
                    {
                        UI_GameIntroduction GameIntroductionComponent = UIManager.GetGameIntroduction();
                        GameIntroductionComponent.InitData("UI_RentHeroMain");
                        NGuiHelper.NGuiPopup(GameIntroductionComponent.gameObject);
                    })));
    }

    public static void GetlengendHeroName()
    {
        // Sends the same hire-info request as GetRentList and deserializes a successful reply;
        // unlike GetRentList it leaves the list and the screen as they are.
        HttpCmd ms = HttpCmd.CmdGethireinfo();
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(
            ms, (HttpResult ret, string strJson) =>
            {
                if (ret == HttpResult.Success)
                {
                    Debug.Log("GetRentList:" + strJson);
                    PELVATIA_Mercenaries _PELVATIA_Mercenaries = GameJson.ToObject<PELVATIA_Mercenaries>(strJson);
                    if (_PELVATIA_Mercenaries.rt == (int)HttpResult.Success)
                    {
                        NTM_RentHeroInfo[] mertable;
                        mertable = _PELVATIA_Mercenaries.Mercenaries;
                    }
                }
            }));
    }

    public void GetRentList(RentHeroCallBack callback = null)
    {
        // Stored before the request because the callback is only used at the end of the Init, NPC
        // and camera chain.
        m_CallBack = callback;
        HttpCmd ms = HttpCmd.CmdGethireinfo();
        // Runs on UIManager's coroutine host since Awake leaves this object inactive, and Unity
        // cannot start a coroutine on an inactive object. Both the transport result and the
        // reply's rt must be Success; otherwise nothing is redrawn and the callback is never
        // invoked.
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(
            ms, (HttpResult ret, string strJson) =>
            {
                if (ret == HttpResult.Success)
                {
                    Debug.Log("GetRentList:" + strJson);
                    PELVATIA_Mercenaries _PELVATIA_Mercenaries = GameJson.ToObject<PELVATIA_Mercenaries>(strJson);
                    if (_PELVATIA_Mercenaries.rt == (int)HttpResult.Success)
                    {
                        m_RentHeroInfoList = _PELVATIA_Mercenaries.Mercenaries.ToList();
                        Init();
                    }
                }
            }));
    }

    public NTM_Hero Gethero(NTM_RentHeroInfo heroinfo)
    {
        // Builds a throwaway hero from a hire entry for the power calculation; it is not added to
        // the player's heroes.
        NTM_Hero hero = new NTM_Hero();
        hero.id = heroinfo.id;
        hero.level = heroinfo.lv;
        // All eight skill levels are set to the hero's level, so the preview hero matches the hire
        // entry without needing real skill data.
        hero.SkillLevel = new int[] { heroinfo.lv, heroinfo.lv, heroinfo.lv, heroinfo.lv, heroinfo.lv, heroinfo.lv, heroinfo.lv, heroinfo.lv };
        hero.Rare = heroinfo.rare;
        hero.Star = heroinfo.star;
        hero.Badge = null;
        return hero;
    }

    public void Init()
    {
        // The dictionaries are filled with Add, which throws on a repeated key, so they are
        // emptied before any row is registered again.
        ClearDic();
        m_ChangeBtnDic.Clear();
        m_ChangeRentHeroBtnDic.Clear();
        // Removes every row that CreatItem cloned on an earlier refresh, and the stars drawn into
        // the template row. Only objects named "1" or "starobj" match, so the template row and
        // "pos" stay in place.
        for (int j = 0; j < m_Goitem.transform.parent.GetComponentsInChildren<Transform>().Length; j++)
        {
            // Unity defers Destroy until the end of the frame, so the repeated
            // GetComponentsInChildren calls in this loop keep returning the same array while
            // objects are marked.
            if (m_Goitem.transform.parent.GetComponentsInChildren<Transform>()[j].name == "1" || m_Goitem.transform.parent.GetComponentsInChildren<Transform>()[j].name == "starobj")
            {
                Destroy(m_Goitem.transform.parent.GetComponentsInChildren<Transform>()[j].gameObject);
            }
        }

        // Entry zero fills the template row, and every later entry i gets a clone placed at slot i
        // - 1; with three entries, i = 1 goes at m_pos and i = 2 one row-step below it.
        for (int i = 0; i < m_RentHeroInfoList.Count; i++)
        {
            if (i == 0)
            {
                UILabel NemeLabel = m_Goitem.transform.Find("name_lbl").GetComponent<UILabel>();
                UILabel LevelLabel = m_Goitem.transform.Find("level_lbl").GetComponent<UILabel>();
                UILabel PowerLabel = m_Goitem.transform.Find("power_lbl").GetComponent<UILabel>();
                GameObject StarGroup = m_Goitem.transform.Find("star").gameObject;
                GameObject GetObj = m_Goitem.transform.Find("get").gameObject;
                GameObject GoObj = m_Goitem.transform.Find("go").gameObject;
                GameObject hot_pot_dev_icon = m_Goitem.transform.Find("tag").gameObject;
                // Tag and legend markers start hidden and are switched on only by the checks
                // below.
                hot_pot_dev_icon.SetActive(false);
                UISprite IconBgSpr = m_Goitem.transform.Find("icon_bg").gameObject.GetComponent<UISprite>();
                UISprite MarryItemSpr = m_Goitem.transform.Find("icon").gameObject.GetComponent<UISprite>();
                UISprite BorderSpr = m_Goitem.transform.Find("frame").gameObject.GetComponent<UISprite>();
                GameObject JingYingTipsSp = m_Goitem.transform.Find("jingying_di").gameObject;
                GameObject legendHeroFlag = m_Goitem.transform.Find("yongbing_icon").gameObject;
                GameObject legendHeroLabel = m_Goitem.transform.Find("chuanqiyongbing_lbl").gameObject;
                JingYingTipsSp.SetActive(false);
                legendHeroFlag.SetActive(false);
                legendHeroLabel.SetActive(false);
                UILabel lab_CD = m_Goitem.transform.Find("guyongzhong/shengyushijian_cd").GetComponent<UILabel>();
                tbl_HeroInfo HeroConfig = HeroWrapper.FindHeroInfo(m_RentHeroInfoList[i].id);
                NemeLabel.text = ResWrapper.GetName(m_RentHeroInfoList[i].id, false);
                NGuiHelper.SetItemRareWithoutOutline(NemeLabel, m_RentHeroInfoList[i].rare, true);
                LevelLabel.text = "Lv." + (m_RentHeroInfoList[i].lv).ToString();
                // hotpot 1 selects the riredian child, 2 the zhouredian child, and any other value
                // hides the tag.
                if (m_RentHeroInfoList[i].hotpot == 1)
                {
                    hot_pot_dev_icon.SetActive(true);
                    hot_pot_dev_icon.transform.Find("zhouredian").gameObject.SetActive(false);
                    hot_pot_dev_icon.transform.Find("riredian").gameObject.SetActive(true);
                } else
                  if (m_RentHeroInfoList[i].hotpot == 2)
                {
                    hot_pot_dev_icon.SetActive(true);
                    hot_pot_dev_icon.transform.Find("zhouredian").gameObject.SetActive(true);
                    hot_pot_dev_icon.transform.Find("riredian").gameObject.SetActive(false);
                }
                else
                {
                    hot_pot_dev_icon.SetActive(false);
                }
                hot_pot_dev_icon.SetActive(false);
                // Legend entries label the go button as a challenge and wire it to Challenge.
                // lengend 1 hides the button; values above 1 show it unless the RENT_HERO_GUIDE
                // flag is set, so lengend 2 with the flag false is visible.
                if (m_RentHeroInfoList[i].lengend > 0)
                {
                    s_IsLegend = true;
                    GoObj.transform.Find("go_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RentHeroChallenge", "challenge");

                    s_lengendHeroName = HeroWrapper.FindHeroInfo(m_RentHeroInfoList[i].id).Name;
                    if (m_RentHeroInfoList[i].lengend <= 1)
                    {
                        GoObj.gameObject.SetActive(false);
                    }
                    else if(PlayerData.GetFlagValueEx(e_Flag_Extend.RENT_HERO_GUIDE) == true)
                    {
                        GoObj.gameObject.SetActive(false);
                    }
                    else
                    {
                        GoObj.gameObject.SetActive(true);
                    }
                    JingYingTipsSp.SetActive(true);
                    legendHeroFlag.SetActive(true);
                    legendHeroLabel.SetActive(true);

                    UIEventListener.Get(GoObj.transform.Find("jiechuguanxi").gameObject).onClick = Challenge;
                }
                else
                {
                    // Non-legend entries label the button as a swap and wire it to Change.
                    s_IsLegend = false;
                    GoObj.transform.Find("go_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RentHeroMain", "swape");
                    UIEventListener.Get(GoObj.transform.Find("jiechuguanxi").gameObject).onClick = Change;
                }
                // A hero returned by ID counts as owned only if PlayerData.Heros contains it;
                // otherwise it is treated as null.
                NTM_Hero player = HeroWrapper.GetHeroByID(m_RentHeroInfoList[i].id);
                if (PlayerData.Heros.Contains(player) == false)
                {
                    player = null;
                }

                if (player == null)
                {
                    // Not owned with type -1: the status block is hidden, get is shown, go is
                    // shown for non-legend entries, and the entry is listed in s_HeroInfolist. Any
                    // other type shows the TodayHired text with both buttons and the counter
                    // hidden.
                    if (m_RentHeroInfoList[i].type == -1)
                    {
                        lab_CD.transform.parent.gameObject.SetActive(false);
                        GetObj.gameObject.SetActive(true);
                        if (m_RentHeroInfoList[i].lengend <= 0)
                        {
                            GoObj.gameObject.SetActive(true);
                        }
                        s_HeroInfolist.Add(m_RentHeroInfoList[i]);
                    }
                    else
                    {
                        lab_CD.transform.parent.gameObject.SetActive(true);
                        GetObj.gameObject.SetActive(false);
                        GoObj.gameObject.SetActive(false);
                        lab_CD.transform.parent.Find("guyongzhong_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RentHeroMain", "TodayHired");
                        lab_CD.gameObject.SetActive(false);
                    }
                }
                else
                {
                    // Owned: both buttons hidden and the Hired text shown; the counter label
                    // appears only while limittime is above zero.
                    lab_CD.transform.parent.gameObject.SetActive(true);
                    GetObj.gameObject.SetActive(false);
                    GoObj.gameObject.SetActive(false);
                    if (player.limittime > 0)
                    {
                        lab_CD.transform.parent.Find("guyongzhong_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RentHeroMain", "Hired");
                        lab_CD.text = string.Format(GameData.GetLocalText("UI_RentHeroMain", "FightNo"), player.limittime);
                    }
                    else
                    {
                        lab_CD.transform.parent.Find("guyongzhong_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RentHeroMain", "Hired");
                        lab_CD.gameObject.SetActive(false);
                    }
                }
                // For owned heroes of type 0 or 1, the counter is rewritten with a cap and shown
                // even when limittime is 0; limittime 3 with type 0 gives the FightNo text for 3
                // followed by "/5".
                if (m_RentHeroInfoList[i].type == 0 && player != null)
                {
                    lab_CD.text = string.Format(GameData.GetLocalText("UI_RentHeroMain", "FightNo"), player.limittime) + "/" + 5;
                    lab_CD.gameObject.SetActive(true);
                }
                else if (m_RentHeroInfoList[i].type == 1 && player != null)
                {
                    lab_CD.text = string.Format(GameData.GetLocalText("UI_RentHeroMain", "FightNo"), player.limittime) + "/" + 10;
                    lab_CD.gameObject.SetActive(true);
                }
                NTM_Hero hero = Gethero(m_RentHeroInfoList[i]);
                // Power is computed for the preview hero together with the player's pets and
                // collection bonuses.
                PowerLabel.text = HeroWrapper.GetHeroCombatPower(HeroWrapper.GetHeroLineupInfo(hero, false), PlayerData.Pets.ToArray(), UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic).ToString();
                InitStarData(m_RentHeroInfoList[i].star, StarGroup);
                UIEventListener.Get(GetObj.transform.Find("chakanzhengrong").gameObject).onClick = Check;
                // Registers the row's buttons and its index i, which Change later sends to the
                // server.
                m_ChangeBtnDic.Add(GetObj.transform.Find("chakanzhengrong").gameObject, m_RentHeroInfoList[i]);
                m_ChangeRentHeroBtnDic.Add(GoObj.transform.Find("jiechuguanxi").gameObject, m_RentHeroInfoList[i]);
                s_ChangeBtnDic.Add(m_RentHeroInfoList[i], i);
                s_ChangeBtnIndexDic.Add(i, m_RentHeroInfoList[i]);
                NGuiHelper.ChangeHeroSmallFrameByRare(BorderSpr, m_RentHeroInfoList[i].rare);
                NGuiHelper.ChangeIconByID(MarryItemSpr, m_RentHeroInfoList[i].id, string.Empty, false, false);
            }
            else
            {
                CreatItem(m_RentHeroInfoList[i], i - 1);
            }
        }

        //Init npc
        m_NpcId = GameData.FindNpcInfoByLevelAndType(SceneMgr.LoadedSceneName, NpcTypeEnum.Hire).ID;
        // Looks up the hire NPC of the loaded scene and loads its prefab bundle; the NPC is built
        // in the callback, and only then is the camera created.
        tbl_NpcInfo npcInfo = GameData.FindNpcInfo(m_NpcId);
        List<string> _ResName = new List<string>();

        _ResName.Add(npcInfo.Prefab);
        UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(
           _ResName, delegate
           {
               // Init runs again after every successful Change, so the previous NPC is removed to
               // avoid stacking copies.
               if (m_NpcObj != null)
               {
                   Destroy(m_NpcObj);
               }
               m_NpcObj = ResourceMgr.CreateGameObject(npcInfo.Prefab, null, false, false);
               m_NpcObj.transform.localPosition = GlobalTools.Float3ToVector3(npcInfo.Position);
               m_NpcObj.transform.localEulerAngles = GlobalTools.Float3ToVector3(npcInfo.Rotation);
               m_NpcObj.transform.localScale = GlobalTools.Float3ToVector3(npcInfo.Scale);
               // ModClick recognises a touch on the NPC by comparing the hit object's name with
               // this name.
               m_NpcObj.name = npcInfo.Name;

               m_NpcObj.animation.wrapMode = WrapMode.Loop;
               m_NpcObj.animation.Play("stand");
               ModelHelper.AddShadow(m_NpcObj.transform, npcInfo.ID);

               // A solid capsule, raised 0.68 units, gives the raycast in ModClick something to
               // hit on the NPC model.
               CapsuleCollider col = m_NpcObj.AddComponent<CapsuleCollider>();
               col.isTrigger = false;
               col.center = new Vector3(0, 0.68f, 0);
               col.radius = 0.5f;
               col.height = 2.5f;
               ModelHelper.ChangeWeaponNPC(m_NpcObj, npcInfo.WeaponLookID, true);

               // Must follow the NPC creation because CreateCamera positions the camera from
               // m_NpcObj's transform.
               CreateCamera();
           }));
    }

    /// <summary>
    /// Empties only the three static collections; Init clears the two instance dictionaries itself.
    /// </summary>
    public static void ClearDic()
    {
        s_ChangeBtnDic.Clear();
        s_ChangeBtnIndexDic.Clear();
        s_HeroInfolist.Clear();
    }

    /// <summary>
    /// Hides the star_pic template and clones it starNum times, stepping each copy by the offset
    /// from star_pic to star_pos. With star_pic at x 0 and star_pos at x 20, three stars land at 0,
    /// 20 and 40; zero or negative starNum creates none.
    /// </summary>
    private void InitStarData(int starNum, GameObject StarGroup)
    {
        GameObject _CurStarObj = StarGroup.transform.Find("star_pic").gameObject;
        _CurStarObj.SetActive(false);
        Vector3 _smallOffset = StarGroup.transform.Find("star_pos").localPosition - _CurStarObj.transform.localPosition;
        for (int i = 0; i < starNum; i++)
        {
            GameObject _StarObj = null;
            _StarObj = Instantiate(_CurStarObj);
            _StarObj.transform.parent = _CurStarObj.transform.parent;
            // The "starobj" name is what Init and CreatItem search for when removing old stars.
            _StarObj.name = "starobj";
            _StarObj.transform.localScale = new Vector3(1f, 1f, 1f);
            _StarObj.transform.localPosition = _CurStarObj.transform.localPosition + i * _smallOffset;
            _StarObj.SetActive(true);
            m_StarObjList.Add(_StarObj);
        }
    }

    /// <summary>
    /// Replaces the bubble with a new random speech. The loop ends only when a text different from
    /// the current one is drawn, so the pool must contain at least two distinct texts.
    /// </summary>
    public void SetNpcDialog(int dialogState)
    {
        if (m_CurDialogObj != null)
        {
            Destroy(m_CurDialogObj);
            m_CurDialogObj = null;
        }
        while (true)
        {
            String tmp = getRandomDialogID();
            if (!m_TalkDes.Equals(tmp))
            {
                m_TalkDes = tmp;
                break;
            }
        }
        GetTalk();

    }

    /// <summary>
    /// Random.Range with int arguments excludes the maximum, so the ID is 90340 plus 0 to 6; a roll
    /// of 4 gives 90344. The first dialog entry's content is returned, and an empty list makes the
    /// index throw.
    /// </summary>
    private String getRandomDialogID()
    {
        int _DialogID = 0;
        _DialogID = 90340 + UnityEngine.Random.Range(0, 7);
        List<tbl_DialogInfo> _DialogInfoList = QuestWrapper.GetDialogList(_DialogID);
        return _DialogInfoList[0].Content;
    }

    private void ModClick(Gesture act)
    {
        if (m_3DCamera == null)
            return;
        // Casts a ray from the 3D camera through the touch point; only a hit whose name equals the
        // NPC's name changes the speech.
        Ray _Ray = m_3DCamera.GetComponent<Camera>().ScreenPointToRay(act.position);
        RaycastHit _RaycastHit;
        if (Physics.Raycast(_Ray, out _RaycastHit))
        {
            if (_RaycastHit.transform.name.Equals(m_NpcObj.name))
            {
                if (m_CurDialogObj != null)
                {
                    Destroy(m_CurDialogObj);
                    m_CurDialogObj = null;
                }
                while (true)
                {
                    String tmp = getRandomDialogID();
                    if (!m_TalkDes.Equals(tmp))
                    {
                        m_TalkDes = tmp;
                        break;
                    }
                }
                GetTalk();

            }
        }
    }

    /// <summary>
    /// Builds a bubble from the hidden dialog template with the current text, using the named label
    /// and background children, and keeps it above the main panel.
    /// </summary>
    private void GetTalk()
    {

        m_CurDialogObj = NGuiHelper.SetVerticalDialog(m_TalkDes, m_DialogObj, "talk_lbl", "talk_bg");
        m_CurDialogObj.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 2;
    }

    /// <summary>
    /// Subscribed to EasyTouch's static touch-up event in Start and removed in OnDestroy.
    /// </summary>
    private void OnTouchUp(Gesture act)
    {
        ModClick(act);
    }

    /// <summary>
    /// Clones the template row for one entry at slot index, fills it the same way Init fills the
    /// template, and registers it under row index index + 1.
    /// </summary>
    private void CreatItem(NTM_RentHeroInfo heroinfo, int index)
    {
        GameObject tmp = Instantiate(m_GoitemClone);
        // The "1" name is what Init searches for when removing cloned rows on the next refresh.
        tmp.name = "1";
        tmp.transform.parent = m_Goitem.transform.parent;
        tmp.transform.localScale = new Vector3(1, 1, 1);
        // The row step is the template's height above m_pos, and each slot goes that far below
        // m_pos. With the template at y 100 and pos at y 0, slot 0 sits at 0, slot 1 at -100 and
        // slot 2 at -200; z is fixed at 1.
        tmp.transform.localPosition = new Vector3(m_pos.localPosition.x, m_pos.localPosition.y - (m_Goitem.transform.localPosition.y - m_pos.localPosition.y) * index, 1);

        UILabel NemeLabel = tmp.transform.Find("name_lbl").GetComponent<UILabel>();
        UILabel LevelLabel = tmp.transform.Find("level_lbl").GetComponent<UILabel>();
        UILabel PowerLabel = tmp.transform.Find("power_lbl").GetComponent<UILabel>();
        GameObject StarGroup = tmp.transform.Find("star").gameObject;
        // The clone copied the template's stars for entry zero, so they are removed before this
        // entry's stars are drawn.
        for (int j = 0; j < StarGroup.transform.GetComponentsInChildren<Transform>().Length; j++)
        {
            if (StarGroup.transform.GetComponentsInChildren<Transform>()[j].name == "starobj")
            {
                Destroy(StarGroup.transform.GetComponentsInChildren<Transform>()[j].gameObject);
            }
        }
        GameObject GetObj = tmp.transform.Find("get").gameObject;
        GameObject GoObj = tmp.transform.Find("go").gameObject;
        GameObject hot_pot_dev_icon = tmp.transform.Find("tag").gameObject;
        hot_pot_dev_icon.SetActive(false);

        UISprite IconBgSpr = tmp.transform.Find("icon_bg").gameObject.GetComponent<UISprite>();
        UISprite MarryItemSpr = tmp.transform.Find("icon").gameObject.GetComponent<UISprite>();
        UISprite BorderSpr = tmp.transform.Find("frame").gameObject.GetComponent<UISprite>();
        GameObject JingYingTipsSp = tmp.transform.Find("jingying_di").gameObject;
        GameObject legendHeroFlag = tmp.transform.Find("yongbing_icon").gameObject;
        GameObject legendHeroLabel = tmp.transform.Find("chuanqiyongbing_lbl").gameObject;
        JingYingTipsSp.SetActive(false);
        legendHeroFlag.SetActive(false);
        legendHeroLabel.SetActive(false);

        UILabel lab_CD = tmp.transform.Find("guyongzhong/shengyushijian_cd").GetComponent<UILabel>();
        tbl_HeroInfo HeroConfig = HeroWrapper.FindHeroInfo(heroinfo.id);
        NemeLabel.text = ResWrapper.GetName(heroinfo.id, false);
        NGuiHelper.SetItemRareWithoutOutline(NemeLabel, heroinfo.rare, true);
        LevelLabel.text = "Lv." + (heroinfo.lv).ToString();
        // hotpot 1 selects riredian, 2 selects zhouredian, and other values hide the tag.
        if (heroinfo.hotpot == 1)
        {
            hot_pot_dev_icon.SetActive(true);
            hot_pot_dev_icon.transform.Find("zhouredian").gameObject.SetActive(false);
            hot_pot_dev_icon.transform.Find("riredian").gameObject.SetActive(true);
        }
        else
        {
            if (heroinfo.hotpot == 2)
            {
                hot_pot_dev_icon.SetActive(true);
                hot_pot_dev_icon.transform.Find("riredian").gameObject.SetActive(false);
                hot_pot_dev_icon.transform.Find("zhouredian").gameObject.SetActive(true);
            }
            else
            {
                hot_pot_dev_icon.SetActive(false);
            }
        }
        hot_pot_dev_icon.SetActive(false);
        // Legend handling matches Init: lengend 1 hides the go button, and above 1 it shows unless
        // the RENT_HERO_GUIDE flag is set.
        if (heroinfo.lengend > 0)
        {
            s_IsLegend = true;
            GoObj.transform.Find("go_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RentHeroChallenge", "challenge");

            s_lengendHeroName = HeroWrapper.FindHeroInfo(heroinfo.id).Name;
            if (heroinfo.lengend <= 1)
            {
                GoObj.gameObject.SetActive(false);
            }
            else if(PlayerData.GetFlagValueEx(e_Flag_Extend.RENT_HERO_GUIDE) == true)
            {
                GoObj.gameObject.SetActive(false);
            }
            else
            {
                GoObj.gameObject.SetActive(true);
            }
            JingYingTipsSp.SetActive(true);
            legendHeroFlag.SetActive(true);
            legendHeroLabel.SetActive(true);
             
            

            UIEventListener.Get(GoObj.transform.Find("jiechuguanxi").gameObject).onClick = Challenge;

        }
        else
        {
            s_IsLegend = false;
            GoObj.transform.Find("go_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RentHeroMain", "swape");
            UIEventListener.Get(GoObj.transform.Find("jiechuguanxi").gameObject).onClick = Change;

        }
        // Ownership is checked against PlayerData.Heros as in Init. Here an owned hero with
        // limittime 0 gets the TodayHired text.
        NTM_Hero player = HeroWrapper.GetHeroByID(heroinfo.id);
        if (PlayerData.Heros.Contains(player) == false)
        {
            player = null;
        }

        if (player == null)
        {
            if (heroinfo.type == -1)
            {
                lab_CD.transform.parent.gameObject.SetActive(false);
                GetObj.gameObject.SetActive(true);
                if (heroinfo.lengend <= 0)
                {
                    GoObj.gameObject.SetActive(true);
                }

                s_HeroInfolist.Add(heroinfo);
            }
            else
            {
                lab_CD.transform.parent.gameObject.SetActive(true);
                GetObj.gameObject.SetActive(false);
                GoObj.gameObject.SetActive(false);
                lab_CD.transform.parent.Find("guyongzhong_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RentHeroMain", "TodayHired");
                lab_CD.gameObject.SetActive(false);
            }
        }
        else
        {
            lab_CD.transform.parent.gameObject.SetActive(true);
            GetObj.gameObject.SetActive(false);
            GoObj.gameObject.SetActive(false);
            if (player.limittime > 0)
            {
                lab_CD.transform.parent.Find("guyongzhong_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RentHeroMain", "Hired");
                lab_CD.text = string.Format(GameData.GetLocalText("UI_RentHeroMain", "FightNo"), player.limittime);
            }
            else
            {
                lab_CD.transform.parent.Find("guyongzhong_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RentHeroMain", "TodayHired");
                lab_CD.gameObject.SetActive(false);
            }
        }
        // Type 0 and 1 owned heroes get a counter capped at 5 or 10, shown even when limittime is
        // 0.
        if (heroinfo.type == 0 && player != null)
        {
            lab_CD.text = string.Format(GameData.GetLocalText("UI_RentHeroMain", "FightNo"), player.limittime) + "/" + 5;
            lab_CD.gameObject.SetActive(true);
        }
        else if (heroinfo.type == 1 && player != null)
        {
            lab_CD.text = string.Format(GameData.GetLocalText("UI_RentHeroMain", "FightNo"), player.limittime) + "/" + 10;
            lab_CD.gameObject.SetActive(true);
        }
        NTM_Hero tmphero = Gethero(heroinfo);
        PowerLabel.text = HeroWrapper.GetHeroCombatPower(HeroWrapper.GetHeroLineupInfo(tmphero, false), PlayerData.Pets.ToArray(), UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic).ToString();
        InitStarData(heroinfo.star, StarGroup);
        UIEventListener.Get(GetObj.transform.Find("chakanzhengrong").gameObject).onClick = Check;
        m_ChangeBtnDic.Add(GetObj.transform.Find("chakanzhengrong").gameObject, heroinfo);
        m_ChangeRentHeroBtnDic.Add(GoObj.transform.Find("jiechuguanxi").gameObject, heroinfo);
        // index + 1 equals this entry's position in m_RentHeroInfoList, because slot 0 belongs to
        // entry 1.
        s_ChangeBtnDic.Add(heroinfo, index + 1);
        s_ChangeBtnIndexDic.Add(index + 1, heroinfo);
        NGuiHelper.ChangeHeroSmallFrameByRare(BorderSpr, heroinfo.rare);
        NGuiHelper.ChangeIconByID(MarryItemSpr, heroinfo.id, string.Empty, false, false);
    }

    /// <summary>
    /// Loads the camera bundle and, in the callback, replaces any previous camera, places it from
    /// the NPC's pose, shows this screen, invokes the stored callback and shows the town scene.
    /// </summary>
    private void CreateCamera()
    {
        List<string> _ResName = new List<string>();
        _ResName.Add("Prefabs/Cutscenes/ComboSkill/ComboSkillCamera");
        UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(
            _ResName, delegate
            {
                if (m_3DCamera != null)
                {
                    Destroy(m_3DCamera);
                }
                m_3DCamera = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/ComboSkill/ComboSkillCamera", null, false, false);
                Vector3 beforeLocalPos = m_3DCamera.transform.localPosition;
                Quaternion beforeLocalRot = m_3DCamera.transform.localRotation;
                // Places the camera 1.5 × 3.8 = 5.7 units above the NPC, with the NPC's rotation
                // plus 3 degrees pitch and 10 yaw.
                m_3DCamera.transform.position = m_NpcObj.transform.position + new Vector3(0f, 1.5f, 0) * 3.8f;
                m_3DCamera.transform.rotation = Quaternion.Euler(m_NpcObj.transform.eulerAngles + new Vector3(3f, 10f, 0f));
                Vector3 tempEuler = m_3DCamera.transform.eulerAngles;
                // The stored rotation turns 179 degrees further around y and tilts 2 degrees up
                // from that first pose.
                m_Rot = Quaternion.Euler(new Vector3(tempEuler.x - 2.0f, tempEuler.y - 179.0f, tempEuler.z));
                // Uses the pose set just above, so these steps must stay in this order: the point
                // is 27 units in front of the camera, 15 % from the left edge and at mid height.
                m_Pos = m_3DCamera.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.15f, 0.5f, 27f));
                m_3DCamera.GetComponent<Camera>().fieldOfView = m_Fov;
                m_3DCamera.transform.localPosition = m_Pos;
                m_3DCamera.transform.localRotation = m_Rot;
				
                // Hides the town character while the screen is up and then reveals this screen.
                Town_Manager.SceneCtrl.GetCharacter().SetActive(false);
                gameObject.SetActive(true);

                if (m_CallBack != null)
                {
                    m_CallBack();
                }
                Town_Manager.SceneCtrl.ShowScene(true);
            }));
    }

    #region Unity event functions

    /// <summary>
    /// Runs only after the object is first activated, since Awake deactivates it. The first speech
    /// is chosen here so m_TalkDes is set before any touch handler compares against it.
    /// </summary>
    private void Start()
    {
        gameObject.SetActive(false);
        Town_Manager.SceneCtrl.ShowScene(true);
        m_TalkDes = getRandomDialogID();
        GetTalk();

        EasyTouch.On_TouchUp += OnTouchUp;

    }

    private void returnBack()
    {
        UIManager.ReturnLastUI(this, null, true);
    }

    private void Update()
    {
        // Re-registered every frame so the Escape key always returns from this screen while it
        // updates.
        UIManager.SetEscapeCallback<UI_RentHeroMain>(delegate
        {
            returnBack();
        });

    }

    private void Challenge(GameObject go)
    {
        // Loads the challenge screen bundle and initialises it in challenge mode once loaded.
        StartCoroutine(
            UICommon.LoadUIRes(UI_RentHeroChallenge.GetResName(), new LoadAssetBundle_Callback(() =>
            {
                UI_RentHeroChallenge RentHeroChallengeComponent = UIManager.GetRentHeroChallenge();
                RentHeroChallengeComponent.Init(Enum_RentHeroType.RentChallenge);
            })));
            
    }

    private void Check(GameObject go)
    {
        // Opens the detail view for the entry behind the clicked button, passing the
        // RENT_HERO_GUIDE flag. This screen is then recorded as the last UI and destroyed, so
        // going back rebuilds it.
        StartCoroutine(
            UICommon.LoadUIRes(UI_RentHeroCheck.GetResName(), new LoadAssetBundle_Callback(() =>
            {
                List<tbl_HeroInfo> tmp = new List<tbl_HeroInfo>();
                UI_RentHeroCheck RentHeroCheckComponent = UIManager.GetRentHeroCheck();

                RentHeroCheckComponent.Init(m_ChangeBtnDic[go], PlayerData.GetFlagValueEx(e_Flag_Extend.RENT_HERO_GUIDE), false);
                
				
                UIManager.AddLastUI<UI_RentHeroMain>();
                UIManager.DestroyRentHeroMain();
            })));
    }

    /// <summary>
    /// Swapping an entry needs VIP level 3 or more. Counter 106 below 2 takes the free confirmation
    /// path; at 2 or more a diamond cost applies. A counter of 0 shows free use 1, and a counter of
    /// 2 prices the third swap.
    /// </summary>
    private void Change(GameObject go)
    {
        if (PlayerData.VipLevel < 3)
        {
            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_RentHeroCheck", "NeedVip3"));
            return;
        }
        if (!PlayerData.VipCounts.ContainsKey(106) || PlayerData.VipCounts[106] < 2)
        {
            StartCoroutine(UICommon.LoadUIRes(
                UI_ConfirmDialogModel1.GetResName(),
                new LoadAssetBundle_Callback(() =>
                {
                    //免费次数
                    if (!PlayerData.VipCounts.ContainsKey(106))
                    {
                        // Created as 0 so the +1 text and the later increment have a key to use.
                        PlayerData.VipCounts.Add(106, 0);
                    }

                    UIManager.GetConfirmDialogModel1()
                        .InitUI(GameData.GetLocalText("UI_RentHeroCheck", "changeMecenary"),
                                string.Format(GameData.GetLocalText("UI_RentHeroCheck", "freeTimes"),
                                              PlayerData.VipCounts[106] + 1),
                                GameData.GetLocalText("UI_PvPDailyReward", "Confirm"),
                                delegate
                                {
                                    // Sends cost type 27 with the row index found through the
                                    // button and its entry. The counter rises only after the
                                    // server reports success, and the whole list is then fetched
                                    // and redrawn.
                                    HttpCmd ms = HttpCmd.CmdBuyRentHero(27, s_ChangeBtnDic[m_ChangeRentHeroBtnDic[go]]);
                                    StartCoroutine(HttpBase.SendMsg(
                                        ms, (HttpResult res, string strJson) =>
                                        {
                                            if (res == HttpResult.Success)
                                            {
                                                Debug.Log("changeRentHero:" + strJson);
                                                PELVATIA_ChangeRentHero _PELVATIA_ChangeRentHero = GameJson.ToObject<PELVATIA_ChangeRentHero>(strJson);
                                                if (_PELVATIA_ChangeRentHero.rt == (int)HttpResult.Success)
                                                {
                                                    PlayerData.VipCounts[106]++;
                                                    PlayerData.UpdateItemChange(_PELVATIA_ChangeRentHero.ItemChange, strJson);
                                                    GetRentList();
                                                }
                                                else //logic error
                                                {
                                                    Debug.Log("Change failed");
                                                }
                                            }
                                        }));
                                }, null);
                })));
        }
        //转换
        else
        {

            // The cost is looked up once, when the button is clicked, for swap number count + 1,
            // and is captured by the confirm delegate.
            int count = PlayerData.VipCounts[106];

            int cost = GameData.GetCostByTypeAndTimes(27, count + 1);

            StartCoroutine(UICommon.LoadUIRes(
                UI_ConfirmDialogModel3.GetResName(),
                new LoadAssetBundle_Callback(() =>
                {
                    UIManager.GetConfirmDialogModel3().InitUI(
                        GameData.GetLocalText("UI_RentHeroCheck", "changeMecenary"),
                        string.Format(GameData.GetLocalText("UI_RentHeroCheck", "DiamonChangeMecenary"), cost,
                                      count + 1),
                        GameData.GetLocalText("UI_Arena", "Buy"), cost, CoinTypeInfo.diamond,
                        delegate
                        {
                            // Diamonds are checked locally first; when they are short, a recharge
                            // prompt opens and no request is sent.
                            if (cost > PlayerData.Diamond)
                            {
                                UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(null);
                                return;
                            }
						
							
                            // Same request and success handling as the free path: increment the
                            // counter, apply the item changes, refetch the list.
                            HttpCmd ms = HttpCmd.CmdBuyRentHero(27, s_ChangeBtnDic[m_ChangeRentHeroBtnDic[go]]);
                            StartCoroutine(HttpBase.SendMsg(
                                ms, (HttpResult res, string strJson) =>
                                {
                                    if (res == HttpResult.Success)
                                    {
                                        Debug.Log("changeRentHero:" + strJson);
                                        PELVATIA_ChangeRentHero _PELVATIA_ChangeRentHero = GameJson.ToObject<PELVATIA_ChangeRentHero>(strJson);
                                        if (_PELVATIA_ChangeRentHero.rt == (int)HttpResult.Success)
                                        {
                                            PlayerData.VipCounts[106]++;
                                            PlayerData.UpdateItemChange(_PELVATIA_ChangeRentHero.ItemChange, strJson);
                                            GetRentList();
                                        }
                                        else //logic error
                                        {
                                            Debug.Log("Change failed");
                                        }
                                    }
                                }));
							
							
                        },
                        null);
                })));
        }
    }

    /// <summary>
    /// The camera and NPC are created by separate calls, so they are destroyed here explicitly. The
    /// handler is removed from the static touch event so it no longer references this destroyed
    /// component.
    /// </summary>
    private void OnDestroy()
    {
        if (m_3DCamera != null)
        {
            Destroy(m_3DCamera);
        }
        if (m_NpcObj != null)
        {
            Destroy(m_NpcObj);
        }

        EasyTouch.On_TouchUp -= OnTouchUp;
    }

    #endregion
}
