/*
 * Builds a character viewer. initHeroData sorts the ids that yield a 3D model into three chapter
 * lists by id range and groups weapon ids by class. InitHeroCase then shows one character as a 3D
 * model under a draggable background, together with its 2D sprites. OnGUI draws IMGUI arrow
 * buttons on a 1024x768 layout; they step the chapter, character, animation clip and weapon
 * indices with wrap-around and call SetChapter, InitHeroCase, playerAnimation or wearEquip. Those
 * methods share the index fields, the current model m_3DHero and the clip-name list that
 * ShowHeroDis fills. initHeroData must run before the first InitHeroCase, as Start does, because
 * every later step indexes its lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Hero3DDisplay:MonoBehaviour
{

    /// <summary>
    /// Position within m_3DIdList[m_ChapterIndex]; OnGUI keeps it in [0, m_CharacterMax) by modular
    /// stepping, and SetChapter resets it to 0.
    /// </summary>
    private int m_CharacterIndex;
    private int m_CharacterMax;
    private int m_ChapterIndex;
    private int m_ChapterMax;
    /// <summary>
    /// Position within m_EquipWeaponIdList[m_CurClass]; InitHeroCase resets it to 0 for each new
    /// character.
    /// </summary>
    private int m_WeaponIndex;
    private int m_WeaponMax;

    private string m_HeroName;
    private string m_EquipName;
    /// <summary>
    /// One label per chapter, in the same order as the three lists that initHeroData adds to
    /// m_3DIdList.
    /// </summary>
    private string[] m_ChapterName;

    private List<string> m_AnimationNameList;
    /// <summary>
    /// Index into m_AnimationNameList; after ShowHeroDis it already points one past the clip that
    /// was started automatically.
    /// </summary>
    private int m_AnimationSequence;

    private List<List<int>> m_3DIdList;
    /// <summary>
    /// Weapon ids grouped by class in the order Fighter, Archer, Cannon, Cleric; InitHeroCase
    /// indexes this list with the hero's raw Class value, so those enum values must be 0 to 3 in
    /// that order.
    /// </summary>
    private List<List<int>> m_EquipWeaponIdList;

    private int m_CurClass;
    /// <summary>
    /// isEquiped picks which label the equip toggle button shows; isPlaying tells Show3DHero to
    /// restart the current clip after it rebuilds the model.
    /// </summary>
    private bool isEquiped;
    private bool isPlaying;

    private GameObject m_3DHero;
    private GameObject m_Spr3DHeroBg;
    private GUIStyle m_guiChapterStyle;
    private GUIStyle m_guiEquipNameStyle;
    private GUIStyle m_guiHeroNameStyle;
    private UILabel m_uiLabelActionName;

    private GameObject m_Spr2DBodyHero;
    /// <summary>
    /// Body sprite scale per chapter index: 0.5 for chapter 0 and 1.5 for chapters 1 and 2.
    /// </summary>
    private Vector3[] m_Spr2DBodyHeroScale;
    private GameObject m_Spr2DIconHero;
    private GameObject m_Spr2DTalkHero;
    private GameObject m_SprHeroClass;
    private GameObject m_SprHeroTier;

    private GameObject m_LabelHeroStr;
    private GameObject m_LabelHeroAgi;
    private GameObject m_LabelHeroInt;
    private GameObject m_LabelHeroVit;
    private GameObject m_LabelHeroSpeed;

    /// <summary>
    /// Set by ReSetComponents so that the first playerAnimation call plays the current index
    /// without stepping it.
    /// </summary>
    private bool m_IsFirstPlay;

    /// <summary>
    /// Screen size at the last refit; both start at 0, so the first Update always runs
    /// ScreenAutoFit.
    /// </summary>
    private float screenX;
    private float screenY;

    void Awake()
    {
        GameData.Init();
        m_Spr3DHeroBg = transform.Find("Hero3DDisplay/m_Spr3DHeroBg").gameObject;
        // The collider takes the sprite's pixel width and height so that drags anywhere on the
        // background reach BtnDrag.
        m_Spr3DHeroBg.AddComponent<BoxCollider>().size = new Vector3(m_Spr3DHeroBg.GetComponent<UISprite>().width, m_Spr3DHeroBg.GetComponent<UISprite>().height, 1f);
        UIEventListener.Get(m_Spr3DHeroBg).onDrag = BtnDrag;

        m_Spr2DBodyHero = transform.Find("Hero3DDisplay/m_Spr2DBodyHero").gameObject;
        m_Spr2DIconHero = transform.Find("Hero3DDisplay/m_Spr2DIconHero").gameObject;
        m_Spr2DTalkHero = transform.Find("Hero3DDisplay/m_Spr2DTalkHero").gameObject;
        m_SprHeroClass = transform.Find("Hero3DDisplay/m_SprHeroClass").gameObject;
        m_SprHeroTier = transform.Find("Hero3DDisplay/m_SprHeroTier").gameObject;
        m_uiLabelActionName=transform.Find("Hero3DDisplay/m_LabelActionName").GetComponent<UILabel>();
        m_uiLabelActionName.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_uiLabelActionName.pivot = UIWidget.Pivot.Center;
        m_uiLabelActionName.alignment = NGUIText.Alignment.Center;
        m_LabelHeroStr = transform.Find("Hero3DDisplay/m_LabelHeroStr").gameObject;
        SetUILabel(m_LabelHeroStr);
        m_LabelHeroAgi = transform.Find("Hero3DDisplay/m_LabelHeroAgi").gameObject;
        SetUILabel(m_LabelHeroAgi);
        m_LabelHeroInt = transform.Find("Hero3DDisplay/m_LabelHeroInt").gameObject;
        SetUILabel(m_LabelHeroInt);
        m_LabelHeroVit = transform.Find("Hero3DDisplay/m_LabelHeroVit").gameObject;
        SetUILabel(m_LabelHeroVit);
        m_LabelHeroSpeed = transform.Find("Hero3DDisplay/m_LabelHeroSpeed").gameObject;
        SetUILabel(m_LabelHeroSpeed);

        m_guiChapterStyle = new GUIStyle();
        m_guiChapterStyle.normal.textColor = new Color(1f,1f,0);
        m_guiChapterStyle.fontSize = 40;
        m_guiEquipNameStyle = new GUIStyle();
        m_guiEquipNameStyle.normal.textColor = new Color(1f, 1f, 0);
        m_guiEquipNameStyle.alignment = TextAnchor.MiddleCenter;
        m_guiEquipNameStyle.fontSize = 30;
        m_guiHeroNameStyle = new GUIStyle();
        m_guiHeroNameStyle.normal.textColor = new Color(1f, 1f, 0);
        m_guiHeroNameStyle.alignment = TextAnchor.MiddleCenter;
        m_guiHeroNameStyle.fontSize = 18;

        m_ChapterName = new string[] {"英雄篇","小怪篇","大怪篇"};
        // DiffHandle can later override this per hero id.
        m_Spr2DBodyHeroScale = new Vector3[]{new Vector3(0.5f,0.5f,0.5f),new Vector3(1.5f,1.5f,1.5f),new Vector3(1.5f,1.5f,1.5f)};
        m_3DIdList = new List<List<int>>();
        m_EquipWeaponIdList = new List<List<int>>();
        m_AnimationNameList=new List<string>();

    }

    void Start()
    {
        // initHeroData must come first because InitHeroCase indexes the lists it builds.
        initHeroData();
        InitHeroCase();
    }

    void Update()
    {
        if (Screen.width != screenX || Screen.height != screenY)
        {
            ScreenAutoFit(transform.Find("Hero3DDisplay").gameObject);
        }
    }

    // Actual resolution.
    private static Vector2 NativeResolution = new Vector2(1024, 768);
    /// <summary>
    /// Rewritten on every OnGUI by BeginUIResizing; OnGUI divides by it.
    /// </summary>
    private static float _guiScaleFactor = -1f;
    private bool _didResizeUI = false;
    private static Vector3 _offset = Vector3.zero;

    private void ScreenAutoFit(GameObject obj)
    {
        // Example: at 1280x720, lateX is 1.25 and lateY is 0.9375, so the panel scales uniformly
        // by 0.9375 and the whole 4:3 layout fits on screen.
        float lateX = (Screen.width/NativeResolution.x);
        float lateY = (Screen.height/NativeResolution.y);
        float scale = Mathf.Min(lateX, lateY);
        obj.transform.localScale = new Vector3(scale, scale, scale);
        // Recording the size stops Update from refitting until the resolution changes again.
        screenX = Screen.width;
        screenY = Screen.height;
    }

    /// <summary>
    /// Saved GUI matrices: BeginUIResizing pushes one and EndUIResizing pops it, so the two must be
    /// paired within one OnGUI call.
    /// </summary>
    private static List<Matrix4x4> stack = new List<Matrix4x4>();

    private void BeginUIResizing()
    {
        Vector2 screenSize = NativeResolution;
        _didResizeUI = true;
        stack.Add(GUI.matrix);
        Matrix4x4 matrix = new Matrix4x4();
        float screenHeight = Screen.width;
        float screenWidth = Screen.height;
        // Despite the local names, screenRatio is width divided by height.
        float screenRatio = screenHeight / screenWidth;
        Vector3 translation = Vector3.zero;
        // If the screen is narrower than 4:3, the code fits by width and centres vertically: at
        // 1024x1024 the scale is 1 and translation.y is (1024-768)/2 = 128. Otherwise it fits by
        // height: at 1920x1080 the scale is 1.40625, the layout spans 1440 pixels and
        // translation.x is 240.
        if (screenRatio < screenSize.x / screenSize.y)
        {
            _guiScaleFactor = Screen.width / screenSize.x;
            translation.y += (Screen.height - screenSize.y * _guiScaleFactor) * 0.5f;
        }
        else
        {
            _guiScaleFactor = Screen.height / screenSize.y;
            translation.x += (Screen.width - screenSize.x * _guiScaleFactor) * 0.5f;
        }
        matrix.SetTRS(translation, Quaternion.identity, Vector3.one * _guiScaleFactor);
        // Multiplying onto the current matrix lets every later GUI rect in this frame use 1024x768
        // layout units.
        GUI.matrix *= matrix;
    }

    private void EndUIResizing()
    {
        GUI.matrix = stack[stack.Count - 1];
        stack.RemoveAt(stack.Count - 1);
        _didResizeUI = false;
    }


    private void initHeroData()
    {
        m_3DIdList.Clear();
        List<int> idList = HeroWrapper.GetHeroIdList() ;
        List<int> heroList = new List<int>();
        List<int> monsterList = new List<int>();
        List<int> BossList = new List<int>();
        for (int i = 0; i < idList.Count; i++)
        {
            // IsHas3DMode builds and destroys a model for every id. Ids strictly inside
            // 10000-20000, 20000-30000 or 60000-70000 go to chapters 0, 1 and 2; any other id,
            // including the exact boundaries, is dropped.
            if (IsHas3DMode(idList[i]))
            {
                //部分怪物没有3D模型
                if (idList[i] > 10000 && idList[i] < 20000)
                {
                    heroList.Add(idList[i]);
                }else if(idList[i] > 20000&&idList[i] < 30000)
                {
                    monsterList.Add(idList[i]);
                }
                else if (idList[i] > 60000&&idList[i] < 70000)
                {
                    BossList.Add(idList[i]);
                }
            }
          
        }
        m_3DIdList.Add(heroList);
        m_3DIdList.Add(monsterList);
        m_3DIdList.Add(BossList);
        // m_ChapterIndex is still 0 when Start calls this, so this is the first chapter's count.
        m_CharacterMax = m_3DIdList[m_ChapterIndex].Count;
        m_ChapterMax=m_3DIdList.Count;

        m_EquipWeaponIdList.Clear();
            List<tbl_EquipInfo> equipWeapons=EquipWrapper.GetEquipWeapons();
            List<int> warriorEquipIds = new List<int>();
            List<int> assassinEquipIds = new List<int>();
            List<int> magicianEquipIds = new List<int>();
            List<int> priestEquipIds = new List<int>();
            // Weapons whose class matches none of the four values are not listed.
            for (int i = 0; i < equipWeapons.Count; i++)
            {
                if (equipWeapons[i].Class == (int)HeroClass.Fighter)
                {
                    warriorEquipIds.Add(equipWeapons[i].ID);
                }else if (equipWeapons[i].Class == (int)HeroClass.Archer)
                {
                    assassinEquipIds.Add(equipWeapons[i].ID);
                }else if (equipWeapons[i].Class == (int)HeroClass.Cannon )
                {
                    magicianEquipIds.Add(equipWeapons[i].ID);
                }
                else if (equipWeapons[i].Class == (int)HeroClass.Cleric)
                {
                    priestEquipIds.Add(equipWeapons[i].ID);
                }
            }
            // The order of these Add calls defines the class index used by InitHeroCase and
            // wearEquip.
            m_EquipWeaponIdList.Add(warriorEquipIds);
            m_EquipWeaponIdList.Add(assassinEquipIds);
            m_EquipWeaponIdList.Add(magicianEquipIds);
            m_EquipWeaponIdList.Add(priestEquipIds);

    }

    /// <summary>
    /// Runs several times per frame. Layout coordinates are in 1024x768 units inside the Begin/End
    /// resizing pair, and each button that changes state calls its handler directly from here.
    /// </summary>
    private void OnGUI()
    {
        BeginUIResizing();

        float lateX = (_offset.x / _guiScaleFactor);
        float lateY = (_offset.y / _guiScaleFactor);

        GUI.Label(new Rect(453-lateX, 70-lateY, 100, 50), m_ChapterName[m_ChapterIndex],m_guiChapterStyle);
        GUI.backgroundColor = new Color(0, 1, 0);
        if (GUI.Button(new Rect(393 - lateX, 70-lateY, 50, 50), "<"))
        {
            // Adding m_ChapterMax before subtracting keeps the result non-negative: index 0 with 3
            // chapters gives (0+3-1)%3 = 2.
            m_ChapterIndex = (m_ChapterIndex + m_ChapterMax - 1) % m_ChapterMax;
            SetChapter();
        }
        GUI.backgroundColor = new Color(0, 1, 0);
        if (GUI.Button(new Rect(583 - lateX, 70 - lateY, 50, 50), ">"))
        {
            m_ChapterIndex = (m_ChapterIndex + 1) % m_ChapterMax;
            SetChapter();
        }


        GUI.Label(new Rect(205-lateX, 145-lateY, 100, 50), m_HeroName,m_guiHeroNameStyle);
        GUI.backgroundColor = new Color(0, 1, 0);
        if (GUI.Button(new Rect(160-lateX, 145-lateY, 50, 50), "<"))
        {
            // Wraps the same way as the chapter buttons; the modulo assumes the current chapter
            // list is not empty.
            m_CharacterIndex = (m_CharacterIndex + m_CharacterMax - 1) % m_CharacterMax;
            InitHeroCase();
        }
        GUI.backgroundColor = new Color(0, 1, 0);
        if (GUI.Button(new Rect(300-lateX, 145-lateY, 50, 50), ">"))
        {
            m_CharacterIndex = (m_CharacterIndex + 1) % m_CharacterMax;
            InitHeroCase();
        }

        GUI.backgroundColor = new Color(0, 1, 0);
        if (GUI.Button(new Rect(543-lateX, 555-lateY, 50, 50), ">"))
        {
            playerAnimation(PlayerState.Next);
        }
        GUI.backgroundColor = new Color(0, 1, 0);
        if (GUI.Button(new Rect(433-lateX, 555-lateY, 50, 50), "<"))
        {
            playerAnimation(PlayerState.Last);
        }
        // Relies on m_3DHero existing, which Start's InitHeroCase ensures. Pausing clears
        // isPlaying, so a later Show3DHero rebuild does not restart the clip.
        if (m_3DHero.animation.isPlaying)
        {
            GUI.backgroundColor = new Color(1, 0, 0);
            if (GUI.Button(new Rect(488-lateX, 555-lateY, 50, 50), "暂停"))
            {
                m_3DHero.animation.Stop();
                isPlaying = false;
            }
        }
        else
        {
            GUI.backgroundColor = new Color(0, 0, 1);
            if (GUI.Button(new Rect(488-lateX, 555-lateY, 50, 50), "继续"))
            {
                playerAnimation(PlayerState.Player);
            }
        }

        GUI.Label(new Rect(730-lateX, 205-lateY, 100, 50), m_EquipName,m_guiEquipNameStyle);
        GUI.backgroundColor = new Color(0, 1, 0);
        if (GUI.Button(new Rect(810-lateX, 145-lateY, 50, 50), ">"))
        {
            wearEquip(WearState.Next);
        }
        GUI.backgroundColor = new Color(0, 1, 0);
        if (GUI.Button(new Rect(700-lateX, 145-lateY, 50, 50), "<"))
        {
            wearEquip(WearState.Last);
        }
        // The toggle's label and colour follow isEquiped, which wearEquip sets.
        if (isEquiped)
        {
            GUI.backgroundColor = new Color(1, 0,0);
            if (GUI.Button(new Rect(755-lateX, 145-lateY, 50, 50), "脱下"))
            {
                wearEquip(WearState.Off);
            }
        }
        else
        {
            GUI.backgroundColor = new Color(0, 0, 1);
            if (GUI.Button(new Rect(755-lateX, 145-lateY, 50, 50), "穿上"))
            {
                wearEquip(WearState.On);
            }
         
        }
        // Pops the matrix pushed at the start of this call.
        EndUIResizing();
    }

    void SetChapter()
    {
        // The chapter scale is applied first, so DiffHandle inside InitHeroCase can still override
        // it for particular ids.
        m_Spr2DBodyHero.transform.localScale = m_Spr2DBodyHeroScale[m_ChapterIndex];
        m_CharacterIndex = 0;
        m_CharacterMax = m_3DIdList[m_ChapterIndex].Count;
        InitHeroCase();
    }

    /// <summary>
    /// ShowHeroDis rebuilds the model and sprites. The hero's class then selects the weapon list,
    /// and the weapon state goes back to index 0 and unequipped.
    /// </summary>
    private void InitHeroCase()
    {
        m_HeroName = ResWrapper.GetName(m_3DIdList[m_ChapterIndex][m_CharacterIndex]);
        ShowHeroDis(m_3DIdList[m_ChapterIndex][m_CharacterIndex]);
        m_CurClass = HeroWrapper.FindHeroInfo(m_3DIdList[m_ChapterIndex][m_CharacterIndex]).Class;
        m_WeaponMax = m_EquipWeaponIdList[m_CurClass].Count;
        m_WeaponIndex = 0;
        m_EquipName = "无装备";
        isEquiped = false;
    }

    /// <summary>
    /// Off leaves equipId at 0 and isEquiped false. With 3 weapons at index 0, Next moves to index
    /// 1 and Last to index 2, while On uses the current index. An id of 0 shows the no-equipment
    /// name, and the model is then rebuilt.
    /// </summary>
    private void wearEquip(WearState state)
    {
        int heroId = m_3DIdList[m_ChapterIndex][m_CharacterIndex];
        int equipId=0;
        isEquiped = false;
        if (state == WearState.Next)
        {
            m_WeaponIndex = (m_WeaponIndex + 1) % m_WeaponMax;
            equipId = m_EquipWeaponIdList[m_CurClass][m_WeaponIndex];
            isEquiped = true;
        }else if (state == WearState.Last)
        {
            m_WeaponIndex = (m_WeaponIndex + m_WeaponMax - 1) % m_WeaponMax;
            equipId = m_EquipWeaponIdList[m_CurClass][m_WeaponIndex];
            isEquiped = true;
        }else if (state == WearState.On)
        {
            equipId = m_EquipWeaponIdList[m_CurClass][m_WeaponIndex];
            isEquiped = true;
        }

        if (equipId == 0)
        {
            m_EquipName = "无装备";
        }else
        {
            m_EquipName = ResWrapper.GetName(equipId);
        }
        Show3DHero(heroId, equipId);
    }

    private void Show3DHero( int heroId, int equipId)
    {
        // The old model is replaced on every equip change rather than modified.
        Destroy(m_3DHero);
        m_3DHero = ModelHelper.CreateModel(heroId);
        m_3DHero.transform.parent = m_Spr3DHeroBg.transform;
        m_3DHero.transform.localScale = new Vector3(160,160,160);
        m_3DHero.transform.localPosition = new Vector3(0f,-100f,0);
        m_3DHero.transform.localRotation =Quaternion.Euler(new Vector3(0f, 155f, 0f));
        // DiffHandle runs after the default 160 scale so that its per-id scales take effect.
        DiffHandle(heroId);
        if (isPlaying)
        {
            // Reuses the clip list that ShowHeroDis collected for the same hero.
            m_3DHero.animation.Play(m_AnimationNameList[m_AnimationSequence]);
            m_3DHero.animation.wrapMode = WrapMode.Loop;
        }
        ModelHelper.ChangeWeapon(m_3DHero.transform, heroId);
        // The layer is copied to all children so the model renders with this UI's camera layer.
        UICommon.SetLayerWithChild(m_3DHero, gameObject.layer);
    }

    void playerAnimation(PlayerState state)
    {
        // ShowHeroDis already advanced the index, so the first press plays the clip after the
        // auto-started one. With 3 clips, clip 0 starts, then the first press plays clip 1, and
        // after that '>' plays 2 and '<' plays 0.
        if (!m_IsFirstPlay)
        {
            if (state == PlayerState.Next)
            {
               
                    m_AnimationSequence = (m_AnimationSequence + 1) % (m_AnimationNameList.Count);
            
            }
            else if (state == PlayerState.Last)
            {
            
                    m_AnimationSequence = (m_AnimationSequence + m_AnimationNameList.Count - 1) % (m_AnimationNameList.Count);
              
            }
        }
        else
        {
            m_IsFirstPlay = false;
        }
        isPlaying = true;
        // PlayNow starts the clip at once instead of waiting for the current one to finish.
        m_3DHero.animation.PlayQueued(m_AnimationNameList[m_AnimationSequence], QueueMode.PlayNow);
        m_uiLabelActionName.text= m_AnimationNameList[m_AnimationSequence];
        m_3DHero.animation.wrapMode = WrapMode.Loop;
    }

    private bool IsHas3DMode(int heroId)
    {
        // A null result means the id has no 3D model; otherwise the test instance is destroyed
        // immediately.
        GameObject model= ModelHelper.CreateModel(heroId);
        if(model==null)
        {
            return false;
        }
        Destroy(model);
        return true;
    }

    void ReSetSpr(GameObject Spr)
    {
        UISprite uiSpr = Spr.GetComponent<UISprite>();
        if(uiSpr==null)
        {
            return;
        }
        // Clearing the atlas and sprite name blanks the sprite; an object without a UISprite is
        // skipped.
        uiSpr.atlas = null;
        uiSpr.spriteName = null;
    }

    void ReSetLabel(GameObject Label)
    {
        UILabel uiLabel=Label.GetComponent<UILabel>();
        if(uiLabel==null)
        {
            return;
        }
        uiLabel.text = string.Empty;
    }

    /// <summary>
    /// Called by ShowHeroDis before each new character, so stale sprites, stats and clips never
    /// carry over. It also rearms m_IsFirstPlay and restarts the clip index at 0.
    /// </summary>
    void ReSetComponents()
    {
        Destroy(m_3DHero);
        ReSetSpr(m_Spr3DHeroBg);
        ReSetSpr(m_Spr2DBodyHero);
        ReSetSpr(m_Spr2DIconHero);
        ReSetSpr(m_Spr2DTalkHero);
        ReSetSpr(m_SprHeroClass);
        ReSetSpr(m_SprHeroTier);
        ReSetLabel(m_LabelHeroStr);
        ReSetLabel(m_LabelHeroAgi);
        ReSetLabel(m_LabelHeroInt);
        ReSetLabel(m_LabelHeroVit);
        ReSetLabel(m_LabelHeroSpeed);
        m_IsFirstPlay = true;
        m_AnimationNameList.Clear();
        m_AnimationSequence = 0;
    }

    void DiffHandle(int heroId)
    {
        // Two specific ids use the chapter-0 body scale. Other chapter-1 ids get their chapter
        // scale reapplied, which undoes an earlier override.
        if (heroId == 20022 || heroId == 20034)
        {
            m_Spr2DBodyHero.transform.localScale = m_Spr2DBodyHeroScale[ 0];
        }else if (m_ChapterIndex == 1)
        {
            m_Spr2DBodyHero.transform.localScale = m_Spr2DBodyHeroScale[m_ChapterIndex];

        }
        // These three ids replace the default model scale of 160.
        if (heroId == 60001)
        {
            m_3DHero.transform.localScale = new Vector3(130,130,130);
        }else if (heroId == 60004)
        {
            m_3DHero.transform.localScale = new Vector3(20,20,20);
        }else if (heroId == 60002)
        {
            m_3DHero.transform.localScale = new Vector3(100, 100, 100);
        }
    }

    void SetUILabel(GameObject Label)
    {
        Label.transform.localScale = new Vector3(1,1,1);
        UILabel uiLabel = Label.GetComponent<UILabel>();
        // Stat labels grow with their text and extend rightwards from a left pivot.
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Left;
        uiLabel.alignment = NGUIText.Alignment.Left;
        uiLabel.fontSize = 40;
    }

    void ShowHeroDis(int heroId)
    {
        tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(heroId);
        // The created model is cloned with Instantiate and then destroyed, so m_3DHero holds only
        // the clone.
        GameObject heroGo = ModelHelper.CreateModel(heroId);
           
        // This runs after CreateModel but before the clone is made, so it destroys the previous
        // character's model, not the new one.
        ReSetComponents();
        m_3DHero = Instantiate(heroGo);
        Destroy(heroGo);
        m_3DHero.transform.parent = m_Spr3DHeroBg.transform;
        m_3DHero.transform.localScale = new Vector3(160, 160, 160);
        m_3DHero.transform.localPosition = new Vector3(0f, -100f, 0);
        m_3DHero.transform.localRotation = Quaternion.Euler(new Vector3(0f, 155f, 0f));
        DiffHandle(heroId);
        // Enumerating an Animation component yields its AnimationStates, so this collects every
        // clip name; the Play below needs at least one.
        foreach(AnimationState ani in m_3DHero.animation)
        {
            m_AnimationNameList.Add(ani.name);
        }
        m_3DHero.animation.Play(m_AnimationNameList[m_AnimationSequence]);
        m_uiLabelActionName.text = m_AnimationNameList[m_AnimationSequence];
        isPlaying = true;
        m_3DHero.animation.wrapMode = WrapMode.Loop;
        // Advances past the auto-played clip; this is the index that playerAnimation's first press
        // uses.
        m_AnimationSequence = (m_AnimationSequence + 1) % m_AnimationNameList.Count;
       
        UICommon.SetLayerWithChild(m_3DHero, gameObject.layer);
            
        UISprite Spr2DBodyHeroUISprite = m_Spr2DBodyHero.GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(Spr2DBodyHeroUISprite, heroId);
        // Only a sprite that was found is resized to the atlas sprite's native pixel size, which
        // localScale then scales.
        if (!Spr2DBodyHeroUISprite.spriteName.Equals(string.Empty))
        {
            UISpriteData data=Spr2DBodyHeroUISprite.atlas.GetSprite(Spr2DBodyHeroUISprite.spriteName);
            Spr2DBodyHeroUISprite.SetDimensions(data.width,data.height);
        }
        NGuiHelper.ChangeIconByID(m_Spr2DIconHero.GetComponent<UISprite>(), heroId);
        NGuiHelper.ChangeTalkIconByID(m_Spr2DTalkHero.GetComponent<UISprite>(), heroId);
        NGuiHelper.ChangeIconByClass(m_SprHeroClass.GetComponent<UISprite>(), heroInfo.Class);

    }

    void BtnDrag(GameObject go, Vector2 delta)
    {
        if (go == m_Spr3DHeroBg)
        {
            // Horizontal drag spins the model about its Y axis: a drag of 10 pixels to the right
            // turns it by -10 degrees.
            m_3DHero.transform.localEulerAngles = m_3DHero.transform.localEulerAngles + new Vector3(0f, -delta.x, 0f);
        }
    }

}
