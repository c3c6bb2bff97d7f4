/*
 * Drives a standalone battle scene for previewing skills. Awake swaps in a ground-point prefab and
 * camera and publishes them through Battle_Manager. Start sets the camera field of view and idles
 * the initial heroes. Init preloads resources, spawns models from heroIDs and builds their display
 * data through BattleStart, which runs once, guarded by m_Inited, from either Init or
 * StartPlaySkill. StartPlaySkill then picks the damage type shown on targets, resets HP bars and
 * hands off to BattleTest_ActionManager. Slots 0 to 5 form one side and slots 6 to 11 the mirrored
 * opposing side.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;


public class BattleTest_DispManager : MonoBehaviour
{
    public static List<Transform> s_HerosInit = null;
    /// <summary>
    /// Scales a 30-degree base by aspect: a 1920x1080 screen gives 1.7777778/1920*1080*30 = 30, and
    /// a 1024x768 screen gives 40, so narrower screens get a wider view.
    /// </summary>
    float m_FovDefault = 1.7777778f / Screen.width * Screen.height * 30f;

    /// <summary>
    /// Paths collected by PreloadRes and released together in OnDestroy.
    /// </summary>
    List<string> m_ResPath = new List<string>();

    public  bool skillPreviewFlag = false;
    public  List<int> targetIndexes;
    public  DamageTypeEnum targetsDamageType;
    public  List<int> heroIDs;
    public  bool bossDie = false;
    public int skillID = -1;
    public int fightbackSkillID = -1;
    public int actorIndex = -1;
    public int gemEffectLevel = -1;
    public int gemEffectHeroID = -1;

    Transform m_HeroRoot = null;
    bool m_Inited = false;
    /// <summary>
    /// Indexed by hero slot 0 to 11. BattleStart fills it from s_HerosInit, and RecallHero and
    /// ChangeHero store CreateHero results here.
    /// </summary>
    Transform[] m_Heros = new Transform[12];
    BattleDisp_HeroData[] m_HeroDatas = new BattleDisp_HeroData[12];
    BattleTest_ActionManager m_ActionMgr = null;

	public bool isBossEditorMode = false;
	private float fixedFovDefault = 20f;

    public BattleDisp_HeroData[] HeroDatas
    {
        get{ return m_HeroDatas; }
    }
    
    public int ActionHeroID
    {
        // Slot 4 is also the actorIndex that Init sets, so this is the acting hero's ID when
        // heroIDs has at least five entries.
        get { return heroIDs[4]; }
    }

    private void Awake()
    {
        PlayerData.Init();
        if (GameObject.Find("GuiShowFPS") == null)
        {
            new GameObject().AddComponent<ShowFPS>();
        }

        BattleDisp_Util.ClearSkillData();
        Battle_Manager.HeroDatas = m_HeroDatas;

        // Keeps only the local offset of the scene's existing GroundPoints, then destroys that
        // object so the prefab below replaces it.
        Transform teamLocal = GameObject.Find("Battle_Local_326").transform;
        Transform groundPointsRoot = teamLocal.Find("GroundPoints").transform;
        Vector3 deltaPos = groundPointsRoot.transform.localPosition;
        GameObject.Destroy(groundPointsRoot.gameObject);

        Camera camera3D = null;
        if (isBossEditorMode)
        {
            // Boss editor mode uses the world prefab at its own position and ignores deltaPos.
            GameObject groundPoints = ResourceMgr.CreateGameObject("Prefabs/Scenes/Battle/GroundPoints_World");
            GlobalTools.AddChild(teamLocal, groundPoints.transform);
            camera3D = teamLocal.Find("GroundPoints_World/CameraMain").GetComponent<Camera>();
        }
        else
        {
            GameObject groundPoints = ResourceMgr.CreateGameObject("Prefabs/Scenes/Battle/GroundPoints");
            GlobalTools.AddChild(teamLocal, groundPoints.transform);
            groundPoints.transform.localPosition = deltaPos;
            camera3D = teamLocal.Find("GroundPoints/CameraMain").GetComponent<Camera>();
        }

        // Start reads Battle_Manager.CameraMgr, so this component must be on the camera before
        // Start runs.
        camera3D.gameObject.AddComponent<Battle_CameraMgr>();
        Battle_Manager.Camera3D = camera3D;
        Battle_Manager.CameraUI = UIManager.GetUICamera();

        m_ActionMgr = gameObject.AddComponent<BattleTest_ActionManager>();
        m_ActionMgr.Init(this);
        gameObject.AddComponent<Battle_ObjectMgr>();
        m_HeroRoot = transform.Find("Heros");
        // Start indexes this list for slots 0 to 11.
        s_HerosInit = m_HeroRoot.gameObject.GetComponent<Battle_HerosMgr>().Heros;
    }
    
    void OnDestroy()
    {
        // UpdateGameSpeed leaves timeScale at 1.1 or more, so it is reset here for scenes loaded
        // afterwards.
        Time.timeScale = 1;
        UIManager.DestroyBattleComboSkillItem();
        
        ResourceMgr.ReleaseRes(m_ResPath);

        //只要battle场景释放了，那么技能相关的cache需要全部清除
        EffectHelper.ClearPool();

        // Mirrors the bundle list that PreloadRes loads under the same memory setting.
        if (GameSetting.IsLimitMemory())
        {
            BundlePool.UnloadBundles(new List<string>
            {
                "Json/Skills/Run",
                "Json/Skills/Attack",
                "Json/Skills/Service",
                "Prefabs/Effects/Battle"
            });
        }
    }
    
    public void DestroyObject(GameObject obj)
    {
        // Objects carrying ResHelper go back to EffectHelper's pool under their prefab path; all
        // others are destroyed outright.
        ResHelper helper = obj.GetComponent<ResHelper>();
        if (helper == null)
        {
            GameObject.Destroy(obj);
        }
        else
        {
            EffectHelper.ReturnPrefab(helper.m_PrefabPath, obj);
        }
    }
    
    void Start()
    {
		if (isBossEditorMode) 
		{
			Battle_Manager.Camera3D.fieldOfView = fixedFovDefault;
			Battle_Manager.CameraMgr.InitData(Battle_Manager.Camera3D, fixedFovDefault, true);
			Battle_Manager.CameraMgr.RoundStart();
            Battle_Manager.CameraMgr.CameraTarget.transform.localPosition = new Vector3(17f, 2.8f, -31.5f);
		}
		else
		{
			Battle_Manager.Camera3D.fieldOfView = m_FovDefault;
	        Battle_Manager.CameraMgr.InitData(Battle_Manager.Camera3D, m_FovDefault, true);
	        Battle_Manager.CameraMgr.RoundStart();
		}
		
        // Assumes s_HerosInit has at least twelve entries; empty slots are null and skipped.
        for (int i = 0; i < 12; i++)
        {
            Transform heroTrans = s_HerosInit[i];
            if (heroTrans != null)
            {
                // The loop mode is set before Play so the idle clip repeats instead of stopping
                // after one pass.
                heroTrans.animation["standZD"].wrapMode = WrapMode.Loop;
                heroTrans.animation.Play("standZD");
            }
        }
    }
    
    public IEnumerator RecallHero(int heroID, int heroIndex, int posIndex)
    {
        // Refuses to recall into an occupied slot and logs an error instead of replacing it;
        // ChangeHero handles replacement.
        BattleDisp_HeroData heroData = m_HeroDatas[heroIndex];
        if (heroData != null)
        {
            Debug.LogError("RecallHero failed, " + heroIndex + " exist already");
            yield break;
        }

        m_Heros[heroIndex] = CreateHero(heroID, heroIndex, posIndex);
        
        heroData = new BattleDisp_HeroData(heroIndex);
        m_HeroDatas[heroIndex] = heroData;

        heroData.Init(m_Heros[heroIndex], heroID, null, null);
        // Recalled heroes start at a fixed 100 of 100 HP, not the 200 used in skill preview.
        heroData.MaxHP = 100;
        heroData.CurHP = 100;

        heroData.CrossFade("standZD", 0.2f, true);
    }

    public void ChangeHero(int heroID, int heroIndex, bool powerUp)
    {
        // Always spawns at ground position 0; nothing changes when CreateHero returns null.
        Transform newHeroTrans = CreateHero(heroID, heroIndex, 0);
        if (newHeroTrans != null)
        {
            if (m_Heros[heroIndex] != null)
            {
                // The model is deactivated first so it vanishes this frame, since Destroy only
                // takes effect at the end of the frame.
                m_Heros[heroIndex].gameObject.SetActive(false);
                GameObject.Destroy(m_Heros[heroIndex].gameObject);
            }

            m_Heros[heroIndex] = newHeroTrans;

            // Reuses the slot's existing display data, so the slot must already hold one, created
            // by BattleStart or RecallHero.
            BattleDisp_HeroData battlDisp = m_HeroDatas[heroIndex];
            battlDisp.Init(newHeroTrans, heroID, null, null);
            battlDisp.MaxHP = 100;
            battlDisp.CurHP = 100;

            battlDisp.CrossFade("standZD", 0.2f, true);
        }
    }

    Transform CreateHero(int heroID, int heroIndex, int posIndex)
    {
        Transform groundPoint = Battle_Manager.ObjectManager.GetGroundPoint(heroIndex, posIndex);
        // Hero models are parented under the Heros child found in Awake.
        GameObject obj = ResourceMgr.CreateGameObject(HeroWrapper.FindHero3DPath(heroID), m_HeroRoot);
        obj.transform.position = groundPoint.position;
        obj.transform.rotation = groundPoint.rotation;
        
        ModelHelper.ChangeWeapon(obj.transform, heroID);

        Vector3 scale = obj.transform.localScale;
        // Slots 6 and above face ground point 1 of their own slot and are mirrored on X; for
        // example, a scale of (1,1,1) becomes (-1,1,1).
        if (heroIndex >= 6)
        {
            obj.transform.LookAt(Battle_Manager.ObjectManager.GetGroundPoint(heroIndex, 1));
            scale.x *= -1;
        }
        obj.transform.localScale = scale;
        
        obj.AddComponent<BattleDisp_Hero>().HeroIndex = heroIndex;

        return obj.transform;
    }
    
    void BattleStart()
    {
        for (int i = 0; i < 12; i++)
        {
            m_Heros[i] = s_HerosInit[i];
            if (m_Heros[i] != null)
            {
                int heroIndex = i;
                // Slots beyond the end of heroIDs, or with heroIDs null, fall back to hero ID
                // 10001.
                int heroID = heroIDs != null && i < heroIDs.Count ? heroIDs[i] : 10001;

                BattleDisp_HeroData battlDisp = new BattleDisp_HeroData(heroIndex);
                m_HeroDatas[i] = battlDisp;
                battlDisp.Init(m_Heros[i], heroID, null, null);
                // Only preview mode gives HP, UI and info bars; ShowInfoBar receives true for
                // slots 6 to 11.
                if (skillPreviewFlag)
                {
                    battlDisp.MaxHP = 200;
                    battlDisp.CurHP = 200;
                    battlDisp.InitUI();
                    battlDisp.ShowInfoBar(i >= 6);
                }
                m_HeroDatas[i].CrossFade("standZD", 0.2f, true);
            }

            if (i >= 6)
            {
                // Ground point 14 of each slot from 6 to 11 is switched on whether or not a hero
                // stands there.
                Battle_Manager.ObjectManager.GetGroundPoint(i, 14).gameObject.SetActive(true);
            }
        }
    }

    #region For Editor
    IEnumerator PreloadRes()
    {
        if (GameSetting.IsLimitMemory())
        {
            yield return UIManager.GetCoroutineHost().StartCoroutine(BundlePool.LoadBundles(this, new List<string>
            {
                "Json/Skills/Run",
                "Json/Skills/Attack",
                "Json/Skills/Service",
                "Prefabs/Effects/Battle"
            }));
        }

        // Deduplicates the IDs, then appends each distinct power-up ID. The loop stops at
        // heroCount, so appended IDs are not expanded again. Example: heroIDs A, A, B, where only
        // A has a different power-up ID A2, yields A, B and A2.
        HashSet<int> idSet = new HashSet<int>();
        for (int i = 0; i < heroIDs.Count; i++)
        {
            idSet.Add(heroIDs[i]);
        }
        List<int> heroIDList = idSet.ToList();
        int heroCount = heroIDList.Count;
        for (int i = 0; i < heroCount; i++)
        {
            int id = heroIDList[i];
            int powerID = BattleDisp_Util.GetHeroIDPowerUp(id);
            if (id != powerID)
            {
                heroIDList.Add(powerID);
            }
        }

        m_ResPath.AddRange(BattleDisp_Util.GetAllCharactersPath(heroIDList));
        m_ResPath.AddRange(BattleDisp_Util.GetAllEffectsPath(heroIDList, null));
        m_ResPath.AddRange(BattleUI_HeroInfoBarMgr.GetResName());

        // The callback may fire after the loading coroutine ends, so the wait continues until it
        // clears waitFlag.
        bool waitFlag = true;
        yield return StartCoroutine(UICommon.LoadUIRes(m_ResPath, delegate ()
        {
            waitFlag = false;
        }));
        while (waitFlag) yield return null;
    }

    /// <summary>
    /// Skill-preview entry point: sets the actor to slot 4, waits for resources, and spawns one
    /// model per heroID. An ID of -1 adds a null entry so list indexes stay aligned with hero
    /// slots.
    /// </summary>
    public IEnumerator Init(List<int> _heroIDs)
    {
        skillPreviewFlag = true;
        heroIDs = _heroIDs;
        actorIndex = 4;
        yield return StartCoroutine(PreloadRes());

        List<Transform> heroList = new List<Transform>();
        for (int i = 0; i < heroIDs.Count; i++)
        {
            int heroID = heroIDs[i];
            if (heroID != -1)
            {
                Transform objTrans = CreateHero(heroID, i, 0);
                heroList.Add(objTrans);
            }
            else
            {
                heroList.Add(null);
            }
        }
        // Replaces the list captured in Awake, so BattleStart below uses the freshly spawned
        // models.
        s_HerosInit = heroList;

        Battle_Manager.UI_HeroInfoBarMgr.Init();
        // BattleStart runs only once, so a later Init call spawns new models but does not rebuild
        // the hero data.
        if (!m_Inited)
        {
            m_Inited = true;
            BattleStart();
        }
		
		yield return StartCoroutine(UIManager.WaitDestroyLoading(destroyFlag: true));
    }

    public IEnumerator StartPlaySkill()
    {
        if (!m_Inited)
        {
            m_Inited = true;
            BattleStart();
        }
        
        if (skillPreviewFlag)
        {
            int heroID = HeroDatas[actorIndex].HeroInfo.ID;
            // For these two hero IDs, certain incoming skill IDs are swapped for alternates before
            // lookup; all other IDs pass through unchanged.
            if (heroID == 11017)
            {
                skillID = skillID == 20357 ? 20363 : skillID;
                skillID = skillID == 10135 ? 10136 : skillID;
                skillID = skillID == 20359 ? 20365 : skillID;
            }
            else if (heroID == 11019)
            {
                skillID = skillID == 20377 ? 20373 : skillID;
                skillID = skillID == 10137 ? 10138 : skillID;
                skillID = skillID == 20375 ? 20379 : skillID;
            }

            var skillInfo = GameData.FindSkillInfo(skillID);
            // Stays Miss unless an effect matches. Each matching effect overwrites the previous
            // one, so the last HP or damage effect in EffectTarget decides; for example, effects
            // ATK then HP give HealingN. Null effect infos are skipped.
            targetsDamageType = DamageTypeEnum.Miss;
            for (int i = 0; i < skillInfo.EffectTarget.Length; i++)
            {
                var effectInfo = GameData.FindEffectInfo(skillInfo.EffectTarget[i]);
                if (effectInfo != null)
                {
                    if (effectInfo.EffectType == (int)tbl_EffectInfo.EffectTypeEnum.HP)
                    {
                        targetsDamageType = DamageTypeEnum.HealingN;
                    }
                    else if (effectInfo.EffectType == (int)tbl_EffectInfo.EffectTypeEnum.ATK
                        || effectInfo.EffectType == (int)tbl_EffectInfo.EffectTypeEnum.Flame
                        || effectInfo.EffectType == (int)tbl_EffectInfo.EffectTypeEnum.MagicATK
                        || effectInfo.EffectType == (int)tbl_EffectInfo.EffectTypeEnum.Sting
                        || effectInfo.EffectType == (int)tbl_EffectInfo.EffectTypeEnum.Lightning)
                    {
                        targetsDamageType = DamageTypeEnum.DamageN;
                    }
                }
            }

            for (int i = 0; i < m_HeroDatas.Length; i++)
            {
                if (m_HeroDatas[i] != null)
                {
                    // Resets every existing hero to 200 HP and clears states so each preview
                    // starts from the same condition.
                    m_HeroDatas[i].SetHPBar(200, -1, true);
                    m_HeroDatas[i].ClearStates();
                }
            }
        }

        // 添加虹之宝石 切换武器
        if (gemEffectLevel != -1 && gemEffectHeroID != -1)
        {
            // The gem effect applies only when both gem fields are set and the actor slot holds a
            // model.
            Transform trans = m_Heros[actorIndex];
            if (trans != null)
            {
                ModelHelper.AddHeroGemEffectByWeaponStar(trans, gemEffectHeroID, gemEffectLevel, true);
            }
        }

        UpdateGameSpeed();

        yield return StartCoroutine(m_ActionMgr.StartPlaySkill());
    }

    // extraScale: fight speed scale （战斗加速对应的倍率）
    public void UpdateGameSpeed(float extraScale = 1f)
    {
        // Base speed is 1.1, so an extraScale of 2 gives a timeScale of 2.2; OnDestroy restores it
        // to 1.
        Time.timeScale = 1.1f * extraScale;
    }

    #endregion

}
