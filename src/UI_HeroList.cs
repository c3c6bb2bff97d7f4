/*
 * Drives the hero handbook screen. It takes the handbook entries from the character table and
 * splits the selected class into two lists: owned or recruitable heroes in m_CurHeroList, and
 * heroes still collecting fragments in m_OtherHeroList. Awake builds the class tabs, the player
 * panel and the 3D player model, and Start picks the class and restores any saved scroll state.
 * Update recycles a window of at most 15 item objects as the scroll view moves, and it plays idle
 * clips on the player model. Clicking a recruitable hero sends a make-hero request, and
 * MakeHeroAnim then plays the fragment animation and rebuilds the items. Static fields keep the
 * tab, scroll position and first shown index while the screen is destroyed for a detail screen;
 * the back button clears them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//英雄图鉴
public class UI_HeroList : MonoBehaviour
{
    /// <summary>
    /// Returns the asset list to load before this screen opens. OnDestroy passes the same list to
    /// ReleaseAssetFromDict, so loading and releasing cover the same assets.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> _ResList = new List<string>
        {
            "Hero/UI_HeroList",
        };
        return _ResList;
    }

    /// <summary>
    /// Selected class tab. Tab 0 matches every hero, and tab i (1 to 3) matches heroes whose Class
    /// equals i - 1. It is static so the choice survives while the screen is destroyed for a detail
    /// view; returnBack resets it to 0.
    /// </summary>
    private static int m_CurClass;
    /// <summary>
    /// Set to the panel clip offset before a detail or preview screen opens, and reset to zero on a
    /// class switch or on back.
    /// </summary>
    private static Vector2 m_LastPos = Vector2.zero;

    /// <summary>
    /// Live item objects for entries of m_CurHeroList. Each object is named with its hero ID, and
    /// BtnClick parses that name back to find the entry.
    /// </summary>
    private List<GameObject> m_ObjHeroList = new List<GameObject>();
    /// <summary>
    /// Live item objects for entries of m_OtherHeroList. They are placed below the current-hero
    /// section, shifted by m_HeightY.
    /// </summary>
    private List<GameObject> m_ObjHeroList2 = new List<GameObject>();
    private GameObject m_BtnBack;
    /// <summary>
    /// Model descriptions handed to CreateUI3DModel2, in this order: the optional rarity effect,
    /// Role, s1, s2 and s3. The callback finds the created objects by these names.
    /// </summary>
    private List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();
    /// <summary>
    /// After the model loads this holds seven objects: index 0 is s1, indices 1 to 5 are s2 and
    /// four clones of it, and index 6 is s3. MakeHeroAnim addresses them by these indices.
    /// </summary>
    private List<GameObject> m_SpriteEffectObjs = new List<GameObject>();

    /// <summary>
    /// Normal tab buttons, one per class index. All are named "btn", which BtnClick uses to detect
    /// a tab click.
    /// </summary>
    private List<GameObject> m_BtnClassList;
    /// <summary>
    /// Highlighted "press" objects for the tabs, sharing indices with m_BtnClassList and
    /// m_CurClass.
    /// </summary>
    private List<GameObject> m_BtnClassChooselist;
    private GameObject m_BtnFormation;
    private List<tbl_HeroInfo> m_HeroList;
    private List<HeroInfo> m_CurHeroList;
    private List<HeroInfo> m_OtherHeroList;
    private UIScrollView m_ScrollView;
    private UILabel m_TagLabel;
    private UILabel m_TagLabel2;
    private GameObject m_HeroPos;
    private UILabel m_LabHeroCollect;
    /// <summary>
    /// PlayerModAnim reads these entries in pairs: seed 0 uses entries 0 and 1, and seed 1 uses
    /// entries 2 and 3.
    /// </summary>
    private List<string> WarriorAnim = new List<string>{
        "xuanren_idle",
        "xuanren_qianjin",
        "xuanren_idle",
        "xuanren_houtui", };
    //战士按idle,qianjin,idle,houtui,循环两次idle,循环一次qianjin
    private List<string> ArcherAnim = new List<string>{
        "xuanren_idle",
        "xuanre_qianjin",
        "xuanren_idle",
        "xuanren_houtui", };
    //弓箭手按idle,houtui,循环两次idle,循环一次houtui
    private int[] Times = { 2, 1, };
    /// <summary>
    /// Queue of clip names for the player model. PlayerModAnim plays and removes the front entry
    /// and refills the queue once it is empty.
    /// </summary>
    List<string> animList = new List<string>();
    private GameObject m_ModelParent;
    private GameObject m_Effect;
	
	private GameObject m_playerMod;
    private GameObject m_CurItemObj;
    /// <summary>
    /// True while the fragment animation runs; during that time Update keeps s1 on the bar's end.
    /// </summary>
    private bool m_MakeHeroAim;
    /// <summary>
    /// Holder placed under the UIManager curtain for the player name, stars and bar object moved
    /// out of this hierarchy. Because it is not a child of this object, OnDestroy destroys it
    /// explicitly.
    /// </summary>
    private GameObject m_CurtainItem;
    private UI_Formation_Hero m_Formation;
    /// <summary>
    /// Saved local position of the scroll view. A z of -1 marks "nothing saved", and Start only
    /// applies the position when z differs from -1.
    /// </summary>
    private static Vector3 m_CurScrPos = new Vector3 (0, 0, -1);
	/// <summary>
	/// Index, in the combined sequence of current heroes followed by other heroes, of the first
	/// item CreateHeroObj builds. It is saved from m_CurHeroIndex1 before leaving for a detail
	/// screen.
	/// </summary>
	private static int m_MinHero = 0;
	/// <summary>
	/// Saved clip offset of the scroll view's UIPanel. Start restores it.
	/// </summary>
	private static Vector2 m_CurScrOffset = new Vector3 (0, 0);
	
	
    /// <summary>
    /// Destroys the curtain holder first, because it lives outside this object's hierarchy. Then
    /// unregisters the screen and releases the assets named by GetResName.
    /// </summary>
    void OnDestroy()
    {
        if (m_CurtainItem != null)
        {
            GameObject.Destroy(m_CurtainItem);
            m_CurtainItem = null;
        }
        UIManager.RemoveDict<UI_HeroList>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    // Use this for initialization
    void Awake()
    {
        // While the guided course runs, saved scroll state is discarded so the screen always opens
        // at the top of the list.
        if (GameCourse.GetCourseObj().IsDoingCourse()) {
			m_CurScrPos = new Vector3 (0, 0, -1);
			m_MinHero = 0;
			m_CurScrOffset = new Vector3 (0, 0);
		}
        // Records this screen as the source for UI_SkipComboSkill.
        UI_SkipComboSkill.s_FromType = FromType.Herolist;
        //UI_BG
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>
        {
            transform.Find("back").GetComponent<UIAnchor>(),
            transform.Find("tag").GetComponent<UIAnchor>(),
            transform.Find("tj").GetComponent<UIAnchor>(),
        }, gameObject);
        UIManager.CreateUIBg(-1, gameObject);
        //标签
        m_LabHeroCollect = transform.Find("hero/sjjd").GetComponent<UILabel>();
        m_BtnBack = transform.Find("back/back_btn").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        m_BtnFormation = transform.Find("hero/zx_button/zx_btn").gameObject;
        UIEventListener.Get(m_BtnFormation).onClick = BtnClick;		
		
		 // The handbook icon loads the mission UI resources in a coroutine. The callback sets the
		 // shared flag and tab index 2 before InitUI runs, then puts the mission UI on the curtain
		 // layer and pops it up.
		 UIEventListener.Get(transform.Find("tj/tujian_icon").gameObject).onClick = (obj) => {			 
		base.StartCoroutine(	UICommon.LoadUIRes(
			UI_Mission.GetResName(),
			() => { 
				UI_Mission.s_IsFromHeroList=true;		// 图鉴和航海分享, <是否为Hero触发>
				UI_Mission.m_BtnIndex = 2; 
                UI_Mission m_Mission = UIManager.GetMission();
                m_Mission.InitUI(true);
                UICommon.SetUILayerCurtain(m_Mission.gameObject);
                NGuiHelper.NGuiPopup(m_Mission.gameObject);
			}	
		));
		};
        
        
        //HeroList
        m_ScrollView = transform.Find("hero/items/ScrollView").GetComponent<UIScrollView>();
        // Only vertical scrolling is allowed. refreshHeroObj compares y positions only.
        m_ScrollView.movement = UIScrollView.Movement.Vertical;
        //TagLabel
        m_TagLabel = transform.Find("hero/items/ScrollView/guide_lbl").GetComponent<UILabel>();
        // Clone of the guide label carrying the "noHero" text. CreateHeroObj places it at the
        // header between the two sections.
        m_TagLabel2 = GameObject.Instantiate(m_TagLabel) as UILabel;
        m_TagLabel2.transform.parent = m_TagLabel.transform.parent;
        m_TagLabel2.transform.localScale = Vector3.one;
        m_TagLabel2.text = GameData.GetLocalText("UI_HeroList", "noHero");
        //UI3DFrame
        UISprite UI3DSpr = transform.Find("hero_bg02").GetComponent<UISprite>();
        UI3DSpr.SetDimensions(1280, 1024);
        // The order below matters. Tabs must exist before Start calls SetCurClass. m_HeroList must
        // be filled before getCurHeroList runs. The model load is asynchronous. SetPlayer creates
        // m_CurtainItem, which Start then activates.
        UIPoint.CreateIdObj(HeroWrapper.Player.id);
        CreateHeroClassBtn();		
        GetHeroBookHeroList();
        Create3dEffect();
        SetPlayer();
    }

    /// <summary>
    /// Uses the template button as tab 0 (all classes). Three clones, tabs 1 to 3, are stacked at
    /// steps of offset, each with label classnamelist[i] and the icon for class i - 1. For example,
    /// with btn_pos 80 below the template, offset is -80 and tab 2 sits 160 below. The name list
    /// needs at least four entries.
    /// </summary>
    private void CreateHeroClassBtn()
    {
        List<string> classnamelist = ResWrapper.GetClassNameList(true);
        m_BtnClassList = new List<GameObject>();
        m_BtnClassChooselist = new List<GameObject>();
        GameObject obj = transform.Find("hero/class/btn").gameObject;
        m_BtnClassList.Add(obj.transform.Find("btn").gameObject);
        m_BtnClassChooselist.Add(obj.transform.Find("press").gameObject);
        obj.transform.Find("press").gameObject.SetActive(false);
        UIEventListener.Get(m_BtnClassList[0]).onClick = BtnClick;
        // Vertical spacing between tabs, measured from the template to the btn_pos marker.
        float offset = transform.Find("hero/class/btn_pos").localPosition.y - obj.transform.localPosition.y;
        for (int i = 1; i <= 3; i++)
        {
            GameObject g = GameObject.Instantiate(obj);
            g.transform.parent = obj.transform.parent;
            g.transform.localScale = Vector3.one;
            g.transform.localPosition = obj.transform.localPosition + new Vector3(0, offset * i, 0);
            g.name = "Class" + i;
            UILabel classname = g.transform.Find("btn_lbl").GetComponent<UILabel>();
            classname.text = classnamelist[i];
            UISprite v = g.transform.Find("class_icon").GetComponent<UISprite>();
            NGuiHelper.ChangeIconByClass(v, i - 1);

            m_BtnClassList.Add(g.transform.Find("btn").gameObject);
            m_BtnClassChooselist.Add(g.transform.Find("press").gameObject);
            g.transform.Find("press").gameObject.SetActive(false);
            UIEventListener.Get(m_BtnClassList[i]).onClick = BtnClick;
        }
        UILabel labelname = obj.transform.Find("btn_lbl").GetComponent<UILabel>();//由于piaozi比较小,所以将文字位置偏左
        labelname.text = classnamelist[0];
        labelname.transform.localPosition += new Vector3(-22, 0, 0);
        // The all-classes tab shows no class icon.
        obj.transform.Find("class_icon").gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the player panel with name, level, experience bar and stars. It adds a click box over
    /// the model area, then moves the name, stars and bar object into the curtain holder, which
    /// stays inactive until Start.
    /// </summary>
    private void SetPlayer()
    {
        //Player
        UILabel labName = transform.Find("hero_xingxi/yibgxiongmingzi_wenzi").GetComponent<UILabel>();
        labName.text = PlayerData.NickName;
        NGuiHelper.SetItemRareWithOutline(labName, HeroWrapper.Player.Rare);
        UILabel labLv = transform.Find("hero_xingxi/dengji1_wenzi").GetComponent<UILabel>();
        UILabel labExp = transform.Find("hero_xingxi/expBar/jingyantiao_wenzi").GetComponent<UILabel>();
        labLv.text = "Lv." + HeroWrapper.Player.level;

        int Herolvexp = HeroWrapper.GetHeroLevelExp(HeroWrapper.Player.id, HeroWrapper.Player.level);
        GameObject Fullobj = transform.Find("hero_xingxi/expBar/bar1_pp").gameObject;
        // Below max level the fill width is width × min(1, exp / levelExp). For example, 300 of
        // 1200 exp on a 400-wide bar gives 100, and exp above the requirement is clamped to a full
        // bar. At max level the full bar object and the max-level text are shown instead.
        if (PlayerData.Lv_Max > HeroWrapper.Player.level)
        {
            Fullobj.SetActive(false);
            UISprite ExpWidSpr = transform.Find("hero_xingxi/expBar/bar2_pp").GetComponent<UISprite>();
            ExpWidSpr.pivot = UIWidget.Pivot.Left;
            NGuiHelper.SetSpriteWidth(ExpWidSpr, Mathf.Min(1.0f, (float)HeroWrapper.Player.exp/(float)Herolvexp) * ExpWidSpr.width, 26);
            labExp.text = string.Format(GameData.GetLocalText("UI_Hero", "exp"), HeroWrapper.Player.exp, Herolvexp);
        }
        else
        {
            Fullobj.SetActive(true);
            labExp.text = GameData.GetLocalText("UI_HeroList", "lvMax");
        }

        m_HeroPos = transform.Find("hero_xingxi/hero_pos").gameObject;
        // The pos object has no collider of its own. This 350 × 450 box, raised 190 units, makes
        // the model area clickable and routes clicks to BtnClick.
        BoxCollider b = m_HeroPos.AddComponent<BoxCollider>();
        b.size = new Vector3(350, 450, 1);
        b.center = new Vector3(0, 190, 0);
        UIEventListener.Get(m_HeroPos).onClick = BtnClick;
        //Star
        GameObject starObj = transform.Find("hero_xingxi/star/star01_pic").gameObject;
        starObj.SetActive(false);
        // Star spacing comes from the template to the star01_pos marker. The template stays hidden
        // and only the clones are shown.
        Vector3 offset = transform.Find("hero_xingxi/star/star01_pos").localPosition - starObj.transform.localPosition;
        SetHeroStarHorizontal(starObj, offset, HeroWrapper.Player.Star);

        // The name label, star row and bar object are moved under this holder on the curtain.
        // Update hides the holder together with the model while UI_PubsBg exists.
        m_CurtainItem = new GameObject();
        m_CurtainItem.name = "HeroListItem";
        m_CurtainItem.transform.parent = UIManager.GetCurtain().transform;
        labName.transform.parent = m_CurtainItem.transform;
        GameObject StarParentObj = transform.Find("hero_xingxi/star").gameObject;
        StarParentObj.transform.parent = m_CurtainItem.transform;
        GameObject m_jihuo_FBarHandHObj = transform.Find("hero_xingxi/jihuo_huangdi_FBarH").gameObject;
        m_jihuo_FBarHandHObj.transform.parent = m_CurtainItem.transform;
        m_CurtainItem.SetActive(false);
    }

    /// <summary>
    /// Clones the star template starNum times at template position + i × offset and shows each
    /// clone. For example, offset (30,0,0) and three stars give clones at +0, +30 and +60, the
    /// first one on the hidden template. A starNum of zero or less creates nothing.
    /// </summary>
    private void SetHeroStarHorizontal(GameObject m_StarObj, Vector3 m_StarOffset, int starNum)
    {
        for (int i = 0; i < starNum; i++)
        {
            GameObject m_Star = null;
            if (i < starNum) //转身前的星星
            {
                m_Star = GameObject.Instantiate(m_StarObj);
                m_Star.transform.parent = m_StarObj.transform.parent;
                m_Star.transform.localScale = new Vector3(1, 1, 1);
                m_Star.transform.localPosition = m_StarObj.transform.localPosition + i * m_StarOffset;
                m_Star.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Walks the character table in order and stops at the first ID above 20000, so nothing after
    /// that entry is considered. It keeps IDs below 19000 whose handbook value from FindHeroInfo is
    /// positive.
    /// </summary>
    private void GetHeroBookHeroList()
    {
        List<tbl_HeroInfo> allHeroinfos = GameData.FindAllCharacterInfo();
        m_HeroList = new List<tbl_HeroInfo>();
        for (int i = 0; i < allHeroinfos.Count; i++)
        {
            if (allHeroinfos[i].ID > 20000)
            {
                //20000ID开始的是boss录
                break;
            }
            if (allHeroinfos[i].ID < 19000 && HeroWrapper.FindHeroInfo(allHeroinfos[i].ID).handbook > 0)
            {
                m_HeroList.Add(allHeroinfos[i]);
            }
        }
    }

    /// <summary>
    /// Describes four models: three fragment effects at the origin and the player character Role at
    /// hero_pos, turned 180 degrees on Y. A rarity effect is added first when Rare is positive. The
    /// models are created asynchronously, and the callback wires the results.
    /// </summary>
    private void Create3dEffect()
    {
        m_ModelSourceList.Clear();
        UICommon.UI3DData effect = new UICommon.UI3DData();
        effect.ModelPath = "Prefabs/Effects/UI/effect_uiyingxiongsuipian_lizi";
        effect.Pos = new Vector3(0, 0, 0);
        effect.IsLoop = false;
        effect.Z = 17.23543f;
        effect.Rot = new Vector3(0f, 0f, 0f);
        effect.name = "s1";
        effect.ActionName = new List<string>();
        UICommon.UI3DData stone = new UICommon.UI3DData();
        stone.ModelPath = "Prefabs/Effects/UI/effect_uiyingxiongsuipian_fly";
        stone.Pos = new Vector3(0, 0, 0);
        stone.IsLoop = false;
        stone.Z = 17.23543f;
        stone.Rot = new Vector3(0f, 0f, 0f);
        stone.name = "s2";
        stone.ActionName = new List<string>();
        UICommon.UI3DData stoneBoom = new UICommon.UI3DData();
        stoneBoom.ModelPath = "Prefabs/Effects/UI/effect_uiyingxiongsuipian_baozha";
        stoneBoom.Pos = new Vector3(0, 0, 0);
        stoneBoom.IsLoop = false;
        stoneBoom.Z = 17.23543f;
        stoneBoom.Rot = new Vector3(0f, 0f, 0f);
        stoneBoom.name = "s3";
        stoneBoom.ActionName = new List<string>();
        UICommon.UI3DData box = new UICommon.UI3DData();
        box.ModelID = HeroWrapper.Player.id;
        box.WeaponStar = HeroWrapper.GetHeroLineupInfo(HeroWrapper.Player.id).WeaponStar;//武器强化
        box.IsCharacter = true;
        box.Pos = transform.Find("hero_xingxi/hero_pos").position;
        box.Z =  80;
        box.Rot = new Vector3(0f, 180f, 0f);
        box.IsLoop = false;
        box.name = "Role";
        box.ActionName = new List<string>();
        // Rarity tiers: Rare 1–3 → 1, 4–7 → 2, 8–12 → 3, 13 and above → 4. For example, Rare 9
        // loads effect_hero_rare_3.
        if (HeroWrapper.Player.Rare > 0)
        {
            //玩家特效
            int prefabType = 1;
            if (HeroWrapper.Player.Rare > 12)
            {
                prefabType = 4;
            }
            else if (HeroWrapper.Player.Rare > 7)
            {
                prefabType = 3;
            }
            else if (HeroWrapper.Player.Rare > 3)
            {
                prefabType = 2;
            }
            UICommon.UI3DData effectPart = new UICommon.UI3DData();
            effectPart.ModelPath = "Prefabs/Effects/UI/effect_hero_rare_" + prefabType;
            effectPart.Pos = transform.Find("hero_xingxi/hero_pos").position;
            effectPart.IsLoop = false;
            effectPart.Z = 17.23543f;
            effectPart.Rot = new Vector3(0f, 0f, 0f);
            effectPart.name = "PlayerEffect";
            effectPart.ActionName = new List<string>();
            m_ModelSourceList.Add(effectPart);
        }
        m_ModelSourceList.Add(box);
        m_ModelSourceList.Add(effect);
        m_ModelSourceList.Add(stone);
        m_ModelSourceList.Add(stoneBoom);
        // WrapMode.Once plus Stop leaves the model idle. Update then sees isPlaying false and
        // starts the clip queue, and each clip ends on its own so the next can follow.
        UICommon.CreateUI3DModel2(m_ModelSourceList, this, (obj) =>
        {
            m_ModelParent = obj;
            m_playerMod = obj.transform.Find("Role").gameObject;
			m_playerMod.animation.wrapMode = WrapMode.Once;
			m_playerMod.animation.Stop();
            if (HeroWrapper.Player.Rare > 0)
            {
                m_Effect = obj.transform.Find("PlayerEffect").gameObject;
                // The rarity effect is reparented onto Role so it moves with the model, with a
                // small fixed local lift.
                m_Effect.transform.parent = m_playerMod.transform;
                m_Effect.transform.localPosition = new Vector3(0f, 0.035f, 0f);
                m_Effect.transform.localRotation = Quaternion.Euler(Vector3.zero);
                m_Effect.transform.localScale = Vector3.one;
            }

            //获得材料动画
            for (int i = 0; i < 2; i++)
            {
                m_SpriteEffectObjs.Add(obj.transform.Find("s" + (i + 1)).gameObject);
            }
            m_SpriteEffectObjs.Add(createObj(m_SpriteEffectObjs[1], m_SpriteEffectObjs[1].transform.localPosition));
            m_SpriteEffectObjs.Add(createObj(m_SpriteEffectObjs[1], m_SpriteEffectObjs[1].transform.localPosition));
            m_SpriteEffectObjs.Add(createObj(m_SpriteEffectObjs[1], m_SpriteEffectObjs[1].transform.localPosition));
            m_SpriteEffectObjs.Add(createObj(m_SpriteEffectObjs[1], m_SpriteEffectObjs[1].transform.localPosition));
            m_SpriteEffectObjs.Add(obj.transform.Find("s3").gameObject);
            for (int i = 0; i < m_SpriteEffectObjs.Count; i++)
            {
                m_SpriteEffectObjs[i].SetActive(false);
            }
        }, true);
    }

    /// <summary>
    /// Clones obj as a sibling with unit scale at the given local position.
    /// </summary>
    private GameObject createObj(GameObject obj, Vector3 pos)
    {
        GameObject m_Obj = GameObject.Instantiate(obj);
        m_Obj.transform.parent = obj.transform.parent;
        m_Obj.transform.localScale = new Vector3(1, 1, 1);
        m_Obj.transform.localPosition = pos;
        return m_Obj;
    }

    /// <summary>
    /// Shows every normal tab, then swaps the selected one for its pressed state. SetCurClass hides
    /// the previous pressed state before m_CurClass changes.
    /// </summary>
    private void SetCurClassBtn()
    {
        for (int i = 0; i < m_BtnClassList.Count; i++)
        {
            m_BtnClassList[i].SetActive(true);
        }
        m_BtnClassList[m_CurClass].SetActive(false);
        m_BtnClassChooselist[m_CurClass].SetActive(true);
    }

    /// <summary>
    /// Rebuilds both lists for the current class. sprCounts counts entries that are recruitable but
    /// not yet owned. The label shows (current − recruitable) over (current + other); for example,
    /// 10 current with 2 recruitable and 5 others gives 8 and 15.
    /// </summary>
    private void getCurHeroList()
    {
        //星矿数量
        int sprCounts = 0;
        m_CurHeroList = new List<HeroInfo>();
        m_OtherHeroList = new List<HeroInfo>();

        for (int i = 0; i < m_HeroList.Count; i++)
        {
            // Tab 0 accepts every hero; tab i accepts Class i - 1.
            if (m_CurClass == 0 || m_HeroList[i].Class == m_CurClass - 1)
            {
                if (GetHeroInfoNew(m_HeroList[i]))
                {
                    sprCounts++;
                }
            }
        }
        m_CurHeroList.Sort(sortedFunc);
        // During the course, or while flag 42 is set and flag 43 is not, the first entry with ID
        // 10014 or 10012 is moved to the front after sorting. BtnClick sets flag 43 on the first
        // formation click, which ends this.
        if (GameCourse.GetCourseObj().IsDoingCourse() || (PlayerData.GetFlagValue(42) && ! PlayerData.GetFlagValue(43)))
        {
            int guideHeroIndex = -1;
            HeroInfo tempheroinfo = null;
            for (int i = 0; i < m_CurHeroList.Count; i++)
            {
                if (m_CurHeroList[i].m_Tbl_Hero.ID == 10014 || m_CurHeroList[i].m_Tbl_Hero.ID == 10012)
                {
                    tempheroinfo = m_CurHeroList[i];
                    guideHeroIndex = i;
                    break;
                }
            }
            if (guideHeroIndex >= 0)
            {
                m_CurHeroList.RemoveAt(guideHeroIndex);
                m_CurHeroList.Insert(0, tempheroinfo);
            }
        }
        m_OtherHeroList.Sort(sortedFunc);
        //图鉴计算
        m_LabHeroCollect.text = string.Format(GameData.GetLocalText("UI_HeroList", "Collect"), m_CurHeroList.Count - sprCounts, m_CurHeroList.Count + m_OtherHeroList.Count);
    }

    /// <summary>
    /// For an owned hero, adds an entry to the current list with 0 when the hero is in the team (1
    /// otherwise), its combat power, and a final value of 1.1 in the two guided cases or 0
    /// otherwise. For an unowned hero it compares fragments with the cost at step 0. Short of the
    /// cost, the hero goes to the other list with final value count / cost (30 of 50 → 0.6).
    /// Otherwise it goes to the current list with 1 and the method returns true.
    /// </summary>
    private bool GetHeroInfoNew(tbl_HeroInfo heroInfo)
    {
        bool re = false;
        NTM_Hero Hero = HeroWrapper.GetHeroByID(heroInfo.ID);
        if (Hero != null)
        {
            int inteam = HeroWrapper.IsHeroInTeam(heroInfo.ID) ? 0 : 1;
            if (heroInfo.ID == 10014 && PlayerData.GetFlagValue(9) && !PlayerData.GetFlagValue(10))
            {
                m_CurHeroList.Add(new HeroInfo(heroInfo, inteam, HeroWrapper.GetHeroCombatPower(HeroWrapper.GetHeroLineupInfo(Hero.id), PlayerData.Pets.ToArray(),UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic), Hero, 1, 1.1f));
            }
            else if (heroInfo.ID == 10012 && GameCourse.GetCourseObj().IsDoingCourse())
            {
                //托比
                m_CurHeroList.Add(new HeroInfo(heroInfo, inteam, HeroWrapper.GetHeroCombatPower(HeroWrapper.GetHeroLineupInfo(Hero.id), PlayerData.Pets.ToArray(),UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic), Hero, 1, 1.1f));
            }
            else
            {
                m_CurHeroList.Add(new HeroInfo(heroInfo, inteam, HeroWrapper.GetHeroCombatPower(HeroWrapper.GetHeroLineupInfo(Hero.id), PlayerData.Pets.ToArray(),UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic), Hero, 1, 0));
            }

        }
        else
        {
            int heroCounts = HeroWrapper.GetHeroSpriteCount(heroInfo.ID);
            int costCounts = HeroWrapper.FindHeroEvoCost(heroInfo.ID, 0);
            if (heroCounts < costCounts)
            {
                //还没招到,未解放
                m_OtherHeroList.Add(new HeroInfo(HeroWrapper.FindHeroInfo(heroInfo.ID), 1, 0, null, 0, ((float)heroCounts) / costCounts));
            }
            else
            {
                //可召唤
                m_CurHeroList.Add(new HeroInfo(heroInfo, 1, 0, null, 0, 1));
                //可召唤业数加1
                re = true;
            }
        }
        return re;
    }

    /// <summary>
    /// When either entry has m_IsInSprite 1, entries are ordered by higher m_SpriteRatio first.
    /// Ties fall to lower m_IsLineUp, then higher m_Combat, then higher level, then higher ID. When
    /// both are 0, entries are ordered by lower handbook first, then higher ratio, then lower ID.
    /// For example, ratios 0.6 and 0.3 put the 0.6 entry first.
    /// </summary>
    private static int sortedFunc(HeroInfo item1, HeroInfo item2) {
        if (item1.m_IsInSprite == 1 || item2.m_IsInSprite == 1)
        {
            if (item1.m_SpriteRatio < item2.m_SpriteRatio)
            {
                return 1;
            }
            else if (item1.m_SpriteRatio > item2.m_SpriteRatio)
            {
                return -1;
            }
            else
            {
                //比出战
                if (item1.m_IsLineUp > item2.m_IsLineUp)
                {
                    return 1;
                }
                else if (item1.m_IsLineUp < item2.m_IsLineUp)
                {
                    return -1;
                }
                else
                    //比战力
                 if (item1.m_Combat < item2.m_Combat)
                {
                    return 1;
                }
                else if (item1.m_Combat > item2.m_Combat)
                {
                    return -1;
                }
                else
                //比等级
                if(item1.m_NTM_Hero.level < item2.m_NTM_Hero.level)
                {
                    return 1;
                }
                else if(item1.m_NTM_Hero.level > item2.m_NTM_Hero.level)
                {
                    return -1;
                }
                else
                //比英雄ID
                if(item1.m_Tbl_Hero.ID < item2.m_Tbl_Hero.ID)
                {
                    return 1;
                }
                else if(item1.m_Tbl_Hero.ID > item2.m_Tbl_Hero.ID)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }
        else {
            //比图鉴顺序
            if (item1.m_Tbl_Hero.handbook < item2.m_Tbl_Hero.handbook)
            {
                return -1;
            }
            else if (item1.m_Tbl_Hero.handbook > item2.m_Tbl_Hero.handbook)
            {
                return 1;
            }
            else
            //比剩余英雄石
                if (item1.m_SpriteRatio < item2.m_SpriteRatio)
            {
                return 1;
            }
            else if (item1.m_SpriteRatio > item2.m_SpriteRatio)
            {
                return -1;
            }
            else
                //比英雄ID
                if(item1.m_Tbl_Hero.ID > item2.m_Tbl_Hero.ID)
                {
                    return 1;
                }
                else if(item1.m_Tbl_Hero.ID < item2.m_Tbl_Hero.ID)
                {
                    return -1;
                }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Fills one item. The icon is dimmed for handbook 2, and rarity comes from the owned hero or
    /// defaults to 0. Entries with m_IsInSprite 0 show a fragment bar and their initial stars, plus
    /// a blinking recruit label once fragments reach the cost. Other entries show combat power, the
    /// team label when m_IsLineUp is 0, and their current stars.
    /// </summary>
    private void SetHeroObj(GameObject obj, HeroInfo heroInfo)
    {
        UISprite heroicon = obj.transform.Find("touxiang/hero_icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(heroicon, heroInfo.m_Tbl_Hero.ID);
        if (heroInfo.m_Tbl_Hero.handbook == 2)
        {
            heroicon.color = new Color(0.3921569f, 0.3921569f, 0.3921569f);
        }
        int heroRare = heroInfo.m_NTM_Hero == null ? 0 : heroInfo.m_NTM_Hero.Rare;
        UISprite heroframe = obj.transform.Find("touxiang/hero_frame").GetComponent<UISprite>();
        NGuiHelper.ChangeItemSmallFrameByRare(heroframe, heroRare);
        UILabel heroname = obj.transform.Find("hero_name").GetComponent<UILabel>();
        heroname.text = heroInfo.m_Tbl_Hero.Name;
        NGuiHelper.SetItemRareWithOutline(heroname, heroRare);
        UISprite classSpr = obj.transform.Find("class_icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByClass(classSpr, heroInfo.m_Tbl_Hero.Class);
        GameObject starObj = obj.transform.Find("star/star_pic").gameObject;
        starObj.SetActive(false);
        Vector3 offset = obj.transform.Find("star/star_pos").localPosition - starObj.transform.localPosition;
        UILabel inteam = obj.transform.Find("shangzhen/inteam").GetComponent<UILabel>();
        inteam.transform.parent.gameObject.SetActive(false);
        if (heroInfo.m_IsInSprite == 0)//石头
        {
            obj.transform.Find("zhandouli").gameObject.SetActive(false);
            UILabel sprnum = obj.transform.Find("bar/num").GetComponent<UILabel>();
            int sprcount = HeroWrapper.GetHeroSpriteCount(heroInfo.m_Tbl_Hero.ID);
			int needsprcount = HeroWrapper.FindHeroEvoCost(heroInfo.m_Tbl_Hero.ID, 0);
            sprnum.text = sprcount + "/" + needsprcount;
            if (sprcount >= needsprcount)
            {
                inteam.transform.parent.gameObject.SetActive(true);
                inteam.text = GameData.GetLocalText("UI_HeroList", "CanBeRecruited");
                ActionFadeOutNGUI _out = new ActionFadeOutNGUI(0.5f);
                ActionInterval interval1 = new ActionInterval(0.2f);
                ActionFadeInNGUI _in = new ActionFadeInNGUI(0.5f,1,0);
                ActionInterval interval2 = new ActionInterval(0.3f);
                // Endless blink: fade out 0.5 s, wait 0.2 s, fade in 0.5 s, wait 0.3 s, a 1.5 s
                // cycle.
                iAction.AddAction(inteam.gameObject, new ActionForever(new ActionSequence(_out, interval1, _in, interval2)));
            }
            UISprite sprbar = obj.transform.Find("bar/bar").GetComponent<UISprite>();
            sprbar.pivot = UIWidget.Pivot.Left;
            // Bar width is min(1, count / need) of the full width. For example, 30/50 on a
            // 200-wide bar gives 120.
            NGuiHelper.SetSpriteWidth(sprbar, Mathf.Min(1.0f, (float)sprcount/(float)needsprcount) * sprbar.width, 20);
            SetHeroStarHorizontal(starObj, offset, heroInfo.m_Tbl_Hero.InitStar);
        }
        else {
            obj.transform.Find("bar").gameObject.SetActive(false);
            UILabel combat = obj.transform.Find("zhandouli/power_tag").GetComponent<UILabel>();
            combat.text = heroInfo.m_Combat.ToString();
            if (heroInfo.m_IsLineUp == 0) {
                inteam.transform.parent.gameObject.SetActive(true);
            }

            SetHeroStarHorizontal(starObj, offset, heroInfo.m_NTM_Hero.Star);
        }
        UIEventListener.Get(obj).onClick = BtnClick;
    }

    /// <summary>
    /// Destroys every live item in both lists and empties them, before CreateHeroObj builds a new
    /// window.
    /// </summary>
    private void DestroyHeroObj()
    {
        for (int i = 0; i < m_ObjHeroList.Count; i++)
        {
            GameObject.Destroy(m_ObjHeroList[i]);
        }
        m_ObjHeroList.Clear();
        for (int i = 0; i < m_ObjHeroList2.Count; i++)
        {
            GameObject.Destroy(m_ObjHeroList2[i]);
        }
        m_ObjHeroList2.Clear();
    }

    /// <summary>
    /// m_Height and m_Width are the row and column steps from the template to its markers.
    /// m_HeightY shifts the other section down past the current one. m_CurHeroIndex1 and
    /// m_CurHeroIndex2 are the first and last combined indices currently built.
    /// </summary>
    GameObject m_HeroObj;
    float m_HeightY, m_Width, m_Height;
    int m_CurHeroIndex1;				/// <产生的CurHero数量>
    int m_CurHeroIndex2;				/// <产生的OtherHero数量>
    /// <summary>
    /// Scroll-adjusted y limits. An item beyond m_RefreshY1 is recycled to the end of the window,
    /// and one beyond m_RefreshY2 to its start.
    /// </summary>
    float m_RefreshY1, m_RefreshY2;
    /// <summary>
    /// Builds a window of up to 15 items (five rows of three), starting at combined index
    /// m_MinHero. Current heroes are placed first, then the section header, then other heroes
    /// offset by m_HeightY.
    /// </summary>
    void CreateHeroObj()
    {
        DestroyHeroObj();
        m_HeroObj = transform.Find("hero/items/ScrollView/item").gameObject;
        m_HeroObj.SetActive(false);
        m_Height = transform.Find("hero/items/ScrollView/row_pos").localPosition.y - m_HeroObj.transform.localPosition.y;
        m_Width = transform.Find("hero/items/ScrollView/col_pos").localPosition.x - m_HeroObj.transform.localPosition.x;
        //CurObj
        m_CurHeroIndex1 = m_MinHero;
        for (int i = m_CurHeroIndex1; i < m_CurHeroList.Count && i < m_CurHeroIndex1 + 15; i++)
        {
            m_ObjHeroList.Add(createCurHeroObj(i));
        }
        //TagLable
        GameObject nametaglbl = transform.Find("hero/items/ScrollView/name_bg_FBarH").gameObject;
        if (m_CurHeroList.Count > 0)
        {
            m_TagLabel.gameObject.SetActive(true);
            // (Count - 1) / 3 is the last row index in integer math. For example, 7 heroes with
            // m_Height -200 gives 2 × -200 - 110 = -510 for the header, and -620 after the second
            // 110 for the start of the other section.
            m_HeightY = ((m_CurHeroList.Count - 1) / 3) * m_Height - 110;
            nametaglbl.transform.localPosition = new Vector3(0, m_HeroObj.transform.localPosition.y + m_HeightY, 0);//重置位置	
            m_HeightY -= 110;
            m_TagLabel2.transform.localPosition = nametaglbl.transform.localPosition;
        }
        else
        {
            // With no current heroes the header takes its alternate marker position, and other
            // items start at the template row.
            m_TagLabel.gameObject.SetActive(false);
            m_HeightY = 0;
            m_TagLabel2.transform.localPosition = m_TagLabel.transform.localPosition;
            nametaglbl.transform.localPosition = transform.Find("hero/items/ScrollView/name_bg2_FBarH").localPosition;
        }
        //OtherObj
        if (m_CurHeroIndex1 < m_CurHeroList.Count)
        {
            for (int j = 0; j < m_OtherHeroList.Count && j < 15 - m_ObjHeroList.Count; j++)
            {
                m_ObjHeroList2.Add(createOtherHeroObj(j));
            }
        }
        else {
            for (int j = m_CurHeroIndex1 - m_CurHeroList.Count; j < m_CurHeroList.Count + m_OtherHeroList.Count && j < (m_CurHeroIndex1 - m_CurHeroList.Count) + 15; j++)
            {
                m_ObjHeroList2.Add(createOtherHeroObj(j));
            }
        }
        // Thresholds are taken relative to the template row. For example, template y 0 and
        // m_Height -150 give limits 375 and -525.
        m_RefreshY1 = transform.Find("hero/items/ScrollView/item").localPosition.y - 2.5f * m_Height;
        m_RefreshY2 = transform.Find("hero/items/ScrollView/item").localPosition.y + 3.5f * m_Height;
        // Last combined index built: first index plus every item created, minus one.
        m_CurHeroIndex2 = m_CurHeroIndex1 + m_ObjHeroList2.Count + m_ObjHeroList.Count - 1;
    }

    /// <summary>
    /// Grid placement uses column index % 3 and row index / 3. For example, index 7 sits in column
    /// 1, row 2. The object is named with the hero ID so clicks can be mapped back.
    /// </summary>
    private GameObject createCurHeroObj(int index)
    {
        GameObject obj = GameObject.Instantiate(m_HeroObj);
        obj.transform.parent = m_HeroObj.transform.parent;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = m_HeroObj.transform.localPosition + new Vector3((index % 3) * m_Width, (index / 3) * m_Height, 0);
        obj.name = m_CurHeroList[index].m_Tbl_Hero.ID.ToString();
        obj.SetActive(true);
        SetHeroObj(obj, m_CurHeroList[index]);
        return obj;
    }

    /// <summary>
    /// Same grid as createCurHeroObj, but shifted by m_HeightY, so other index 0 sits at the start
    /// of the second section.
    /// </summary>
    private GameObject createOtherHeroObj(int index)
    {
        GameObject obj = GameObject.Instantiate(m_HeroObj);
        obj.transform.parent = m_HeroObj.transform.parent;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = m_HeroObj.transform.localPosition + new Vector3((index % 3) * m_Width, (index / 3) * m_Height + m_HeightY, 0);
        obj.name = m_OtherHeroList[index].m_Tbl_Hero.ID.ToString();
        obj.SetActive(true);
        SetHeroObj(obj, m_OtherHeroList[index]);
        return obj;
    }

    /// <summary>
    /// Runs every frame. Each item past the top limit, while the window has not reached the last
    /// combined entry, is replaced by the entry after m_CurHeroIndex2. Each item past the bottom
    /// limit, while m_CurHeroIndex1 is above 0, is replaced by the entry before m_CurHeroIndex1.
    /// Removals and new objects are gathered first and applied after both loops, so neither list
    /// changes while it is walked.
    /// </summary>
    void refreshHeroObj()
    {
        List<GameObject> list1 = new List<GameObject>();
        List<GameObject> list2 = new List<GameObject>();
        List<GameObject> create1 = new List<GameObject>();
        List<GameObject> create2 = new List<GameObject>();
        for (int i = 0; i < m_ObjHeroList.Count; i++)
        {
            if (m_ObjHeroList[i] == null)
            {
                continue;
            }
            if (m_ObjHeroList[i].transform.localPosition.y + m_ScrollView.transform.localPosition.y > m_RefreshY1)
            {
                if (m_CurHeroIndex2 >= m_OtherHeroList.Count + m_CurHeroList.Count - 1)
                {
                    continue;
                }
                list1.Add(m_ObjHeroList[i]);
                m_CurHeroIndex1++;
                m_CurHeroIndex2++;
                // Combined indices at or past the current count map into the other list. For
                // example, with 12 current heroes, index 13 is other entry 1.
                if (m_CurHeroIndex2 >= m_CurHeroList.Count)
                {
                    create2.Add(createOtherHeroObj(m_CurHeroIndex2 - m_CurHeroList.Count));
                }
                else {
                    create1.Add(createCurHeroObj(m_CurHeroIndex2));
                }
            }
            else if (m_ObjHeroList[i].transform.localPosition.y + m_ScrollView.transform.localPosition.y < m_RefreshY2)
            {
                if (m_CurHeroIndex1 < 1)
                {
                    continue;
                }
                list1.Add(m_ObjHeroList[i]);
                m_CurHeroIndex1--;
                m_CurHeroIndex2--;
                // Moving up, the new first index picks its list the same way: below the current
                // count it is a current hero, otherwise it is other index minus the current count.
                if (m_CurHeroIndex1 < m_CurHeroList.Count)
                {
                    create1.Add(createCurHeroObj(m_CurHeroIndex1));
                }
                else
                {
                    create2.Add(createOtherHeroObj(m_CurHeroIndex1 - m_CurHeroList.Count));
                }
            }
        }
        for (int i = 0; i < m_ObjHeroList2.Count; i++)
        {
            if (m_ObjHeroList2[i] == null)
            {
                continue;
            }
            if (m_ObjHeroList2[i].transform.localPosition.y + m_ScrollView.transform.localPosition.y > m_RefreshY1)
            {
                if (m_CurHeroIndex2 >= m_OtherHeroList.Count + m_CurHeroList.Count - 1)
                {
                    continue;
                }
                list2.Add(m_ObjHeroList2[i]);
                m_CurHeroIndex1++;
                m_CurHeroIndex2++;
                if (m_CurHeroIndex2 >= m_CurHeroList.Count)
                {
                    create2.Add(createOtherHeroObj(m_CurHeroIndex2 - m_CurHeroList.Count));
                }
                else
                {
                    create1.Add(createCurHeroObj(m_CurHeroIndex2));
                }
            }
            else if (m_ObjHeroList2[i].transform.localPosition.y + m_ScrollView.transform.localPosition.y < m_RefreshY2)
            {
                if (m_CurHeroIndex1 < 1)
                {
                    continue;
                }
                list2.Add(m_ObjHeroList2[i]);
                m_CurHeroIndex1--;
                m_CurHeroIndex2--;
                if (m_CurHeroIndex1 < m_CurHeroList.Count)
                {
                    create1.Add(createCurHeroObj(m_CurHeroIndex1));
                }
                else
                {
                    create2.Add(createOtherHeroObj(m_CurHeroIndex1 - m_CurHeroList.Count));
                }
            }
        }
        // Removed items are destroyed and the new ones appended. List order no longer matches
        // combined order, which the index bookkeeping does not depend on.
        for (int i = 0; i < list1.Count; i++)
        {
            m_ObjHeroList.Remove(list1[i]);
            GameObject.Destroy(list1[i]);
        }
        for (int i = 0; i < list2.Count; i++)
        {
            m_ObjHeroList2.Remove(list2[i]);
            GameObject.Destroy(list2[i]);
        }
        for (int i = 0; i < create1.Count; i++)
        {
            m_ObjHeroList.Add(create1[i]);
        }
        for (int i = 0; i < create2.Count; i++)
        {
            m_ObjHeroList2.Add(create2[i]);
        }
    }

    /// <summary>
    /// The previous pressed highlight is hidden using the old m_CurClass before it is overwritten.
    /// Then the tabs are restyled, the lists rebuilt, the items recreated and the scroll view
    /// reset.
    /// </summary>
    private void SetCurClass(int _class)
    {
        m_BtnClassChooselist[m_CurClass].SetActive(false);
        m_CurClass = _class;
        SetCurClassBtn();
        getCurHeroList();
        CreateHeroObj();
        m_ScrollView.ResetPosition();
    }

    /// <summary>
    /// SetCurClass uses the static class kept from the previous visit. The saved position and clip
    /// offset are applied afterwards, so they override the reset done inside SetCurClass.
    /// </summary>
    void Start() {
        UIManager.SetDepth(m_ScrollView.gameObject);
        SetCurClass(m_CurClass);
        m_CurtainItem.SetActive(true);
		
		if (m_CurScrPos.z != -1f) {
			m_ScrollView.transform.localPosition = new Vector3(m_CurScrPos.x,m_CurScrPos.y,m_CurScrPos.z);
		}
		m_ScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(m_CurScrOffset.x,m_CurScrOffset.y);
    }

    /// <summary>
    /// Dispatches by the clicked object: back, formation, the player model area, any tab (all named
    /// "btn"), and otherwise hero items, matched through their ID names.
    /// </summary>
    private void BtnClick(GameObject button)
    {
        if (button == m_BtnBack)
        {
            returnBack();
        }
        else if (button == m_BtnFormation)
        {
            Debug.Log("Formation");
            List<string> _res = UI_Formation_HeroList.GetResName();
            StartCoroutine(UICommon.LoadUIRes(
                _res,
                () =>
                {
                    // The screen is recorded as the last UI before it is destroyed, so the
                    // formation screen can return here.
                    UIManager.AddLastUI<UI_HeroList>();
                    UIManager.DestroyHeroList();
                    UI_Formation_HeroList m_Formation = UIManager.GetFormationHeroList();
                    UI_Formation_HeroList.s_IsfromHerolist = false;
                    m_Formation.ShowFormation(() => {
                        m_Formation.SetFormation(Formation_HeroList_OpenType.HeroList);
                        m_Formation.SetScrollViewDepth();
                    });
                }
                )
            );
            //第一次点击编队按钮并且触发判断，新手引导封印河畔后
            if (PlayerData.GetFlagValue(9) && !PlayerData.GetFlagValue(10))
            {
                UserData.SetUserData(10, true);
            }
            if(PlayerData.GetFlagValue(42)&& !PlayerData.GetFlagValue(43))
            {
                UserData.SetUserData(43, true);
            }
        }
        else if (button == m_HeroPos)
        {
            Debug.Log("PlayerMode");
            // The player's ID comes first, followed by every owned hero (m_IsInSprite 1) in the
            // current list's order. UI_Hero receives this as its browsable sequence.
            List<int> ids = new List<int>();
            ids.Add(HeroWrapper.Player.id);
            for (int i = 0; i < m_CurHeroList.Count; i++)
            {
                if (m_CurHeroList[i].m_IsInSprite == 1)
                {
                    ids.Add(m_CurHeroList[i].m_Tbl_Hero.ID);
                }
            }
            StartCoroutine(UICommon.LoadUIRes(
                UI_Hero.GetResName(),
                () =>
                {
                    UIManager.GetHero().InitData(HeroWrapper.Player.id, ids);
                    UIManager.AddLastUI<UI_HeroList>();
                    UIManager.DestroyHeroList();
                }
                )
            );
        }
        else if (button.name.Equals("btn"))
        {
            // The tab index is its position in m_BtnClassList. Saved scroll state is cleared so
            // the new tab opens at the top.
            for (int i = 0; i < m_BtnClassList.Count; i++)
            {
                if (m_BtnClassList[i] == button)
                {
                    Debug.Log("Job" + i);
                    m_LastPos = Vector2.zero;
					m_CurScrPos = new Vector3(0,0,-1);
                    m_MinHero =0 ;
                    m_CurScrOffset = new Vector3(0,0);
                    SetCurClass(i);
                }
            }
        }
        else
        {
            for (int i = 0; i < m_ObjHeroList.Count; i++)
            {
                if (button == m_ObjHeroList[i])
                {
                    Debug.Log("Hero" + i);
                    List<int> ids = new List<int>();
                    ids.Add(HeroWrapper.Player.id);
                    for (int j = 0; j < m_CurHeroList.Count; j++)
                    {
                        // The item name is the hero ID given in createCurHeroObj. Owned heroes
                        // open the detail view; recruitable ones open a confirm dialog.
                        if (int.Parse(m_ObjHeroList[i].name) == m_CurHeroList[j].m_Tbl_Hero.ID)
                        {
                            if (m_CurHeroList[j].m_IsInSprite == 1)
                            {
                                for (int k = 0; k < m_CurHeroList.Count; k++)
                                {
                                    if (m_CurHeroList[k].m_IsInSprite == 1)
                                    {
                                        ids.Add(m_CurHeroList[k].m_Tbl_Hero.ID);
                                    }
                                }
                                m_LastPos = m_ScrollView.GetComponent<UIPanel>().clipOffset;

                                StartCoroutine(UICommon.LoadUIRes(
                                    UI_Hero.GetResName(),
                                    () =>
                                    {
                                        // The lambda captures j, which still holds the matched
                                        // index because the loop breaks right after this branch.
                                        UIManager.GetHero().InitData(m_CurHeroList[j].m_Tbl_Hero.ID, ids);
                                        UIManager.AddLastUI<UI_HeroList>();
                                        UIManager.DestroyHeroList();
					
										// Scroll position, clip offset and first index are stored
										// in the statics, so Start can rebuild the same window
										// when this screen is reopened.
										m_CurScrPos = new Vector3(m_ScrollView.transform.localPosition.x, m_ScrollView.transform.localPosition.y, m_ScrollView.transform.localPosition.z);
										m_CurScrOffset = new Vector2(m_ScrollView.GetComponent<UIPanel>().clipOffset.x,m_ScrollView.GetComponent<UIPanel>().clipOffset.y);
										m_MinHero = m_CurHeroIndex1;
                                    }
                                    )
                                );
                            }
                            else
                            {
                                //等招募
                                Debug.Log("Sprite To Hero");
                                // The clicked item is kept for MakeHeroAnim, which reads its bar
                                // and icon.
                                m_CurItemObj = m_ObjHeroList[i];
                                // Copied to a local so the confirm callback needs no loop index.
                                int heroID = m_CurHeroList[j].m_Tbl_Hero.ID;
                                StartCoroutine(UICommon.LoadUIRes(
                                    UI_ConfirmDialogModel1.GetResName(),
                                    () =>
                                    {
                                        UIManager.GetConfirmDialogModel1().InitUI
                                            (GameData.GetLocalText("UI_HeroList", "isRecruitHero"),
                                             GameData.GetLocalText("UI_HeroList", "confirmContent"),
                                             GameData.GetLocalText("UI_HeroList", "confirm"),
                                             () => { MakeHero(heroID); });
                                    }
                                    )
                                );
                            }
                            break;
                        }
                    }
                }
            }
            for (int i = 0; i < m_ObjHeroList2.Count; i++)
            {
                if (button == m_ObjHeroList2[i])
                {
                    for (int j = 0; j < m_OtherHeroList.Count; j++)
                    {
                        if (int.Parse(m_ObjHeroList2[i].name) == m_OtherHeroList[j].m_Tbl_Hero.ID)
                        {
                            Debug.Log("Stone" + i);
                            // Handbook 2 heroes, whose icons SetHeroObj dims, only show a hint and
                            // open no preview.
                            if (m_OtherHeroList[j].m_Tbl_Hero.handbook == 2)
                            {
                                UI_Tips.MessageHint(null, GameData.GetLocalText("UI_HeroList", "WaitLater"));
                            }
                            else
                            {
                                m_LastPos = m_ScrollView.GetComponent<UIPanel>().clipOffset;
                                StartCoroutine(UICommon.LoadUIRes(
                                    UI_HeroPreview.GetResName(),
                                    () =>
                                    {
                                        UI_HeroPreview _preview = UIManager.GetHeroPreview();
                                        List<int> _list = new List<int>();
                                        // The preview gets the IDs of every other-list hero, in
                                        // list order.
                                        for (int k = 0; k < m_OtherHeroList.Count; k++)
                                        {
                                            _list.Add(m_OtherHeroList[k].m_Tbl_Hero.ID);
                                        }
                                        _preview.InitData(m_OtherHeroList[j].m_Tbl_Hero.ID, _list);
                                        UIManager.AddLastUI<UI_HeroList>();
                                        UIManager.DestroyHeroList();
						
										m_CurScrPos = new Vector3(m_ScrollView.transform.localPosition.x, m_ScrollView.transform.localPosition.y, m_ScrollView.transform.localPosition.z);
										m_CurScrOffset = new Vector2(m_ScrollView.GetComponent<UIPanel>().clipOffset.x,m_ScrollView.GetComponent<UIPanel>().clipOffset.y);
										m_MinHero = m_CurHeroIndex1;
                                    }
                                    )
                                );
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears every static so the next visit opens on the all-classes tab at the top, then returns
    /// to the previous UI.
    /// </summary>
    private void returnBack()
    {
        Debug.Log("Back");
        m_CurClass = 0;
        m_LastPos = Vector2.zero;
		m_CurScrPos = new Vector3(0,0,-1);
		m_MinHero =0 ;
        m_CurScrOffset = new Vector3(0,0);
        UIManager.ReturnLastUI(this);
        
        
    }
	
    //PC输入捕捉逃跑按键
    void Update()
    {
        refreshHeroObj();
        UIManager.SetEscapeCallback<UI_HeroList>(() => {
            returnBack();
        });
        if(m_MakeHeroAim && m_CurItemObj!=null)
        {
            UISprite itemSpr = m_CurItemObj.transform.Find("bar/bar").GetComponent<UISprite>();
            GameObject posObj = itemSpr.transform.Find("pos").gameObject;
            // With the bar's left pivot, width × scale x is its right edge. For example, width 120
            // at scale 1 puts the marker at x 120, and the marker follows as the bar shrinks.
            float itemPosX = itemSpr.width * itemSpr.transform.localScale.x;
            posObj.transform.localPosition = new Vector3(itemPosX, 0, 0);
            m_SpriteEffectObjs[0].transform.position = posObj.transform.position;
        }
        if (m_ModelParent != null)
        {
            if (UIManager.UIExist<UI_PubsBg>())
            {
                m_ModelParent.SetActive(false);
                m_CurtainItem.SetActive(false);
                if (m_Cover != null)
                {
                    m_Cover.SetActive(false);
                }
            }
            else if (!m_ModelParent.activeInHierarchy)
            {
                m_ModelParent.SetActive(true);
                m_CurtainItem.SetActive(true);
                if (m_Cover != null)
                {
                    m_Cover.SetActive(true);
                }
            }
            
            if(! m_playerMod.animation.isPlaying){
				PlayerModAnim();
            }

        }
    }

    /// <summary>
    /// Random.Range(0, 2) on ints yields 0 or 1. Player ID 10001 uses WarriorAnim and any other ID
    /// uses ArcherAnim. For example, seed 1 queues entry 2 twice and entry 3 once, while seed 0
    /// queues entry 0 twice and entry 1 once. The front clip is then played and removed.
    /// </summary>
    void PlayerModAnim()
    {
        if (animList.Count == 0)
        {
            int seed = UnityEngine.Random.Range(0, 2);
            if (HeroWrapper.Player.id == 10001)
            {
                for (int i = 0; i < Times[0]; i++)
                {
                    animList.Add(WarriorAnim[0 + seed*2]);
                }
                for (int i = 0; i < Times[1]; i++)
                {
                    animList.Add(WarriorAnim[1 + seed*2]);
                }
            }
            else {
                for (int i = 0; i < Times[0]; i++)
                {
                    animList.Add(ArcherAnim[0 + seed * 2]);
                }
                for (int i = 0; i < Times[1]; i++)
                {
                    animList.Add(ArcherAnim[1 + seed*2]);
                }
            }
        }
		m_playerMod.animation.Play ( animList [ 0 ] );
        animList.Remove(animList[0]);
    }
	
    /// <summary>
    /// Sends the recruit request and proceeds only when both the transport result and rt report
    /// success; otherwise the error is just logged. The animation runs on UIManager's coroutine
    /// host. getCurHeroList rebuilds the lists while that coroutine waits out its first 0.5 s.
    /// </summary>
    private void MakeHero(int heroId){
        HttpCmd cmd = HttpCmd.CmdMakeHero(heroId);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) => {
            Debug.Log("MakeHero: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_CommonReward makeret = GameJson.ToObject<PELVATIA_CommonReward>(strJson);
                if (makeret.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(makeret.ItemChange, strJson);
                    UIManager.GetCoroutineHost().StartCoroutine(MakeHeroAnim(heroId));
                    //第一次点击星引导功能
                    if(!PlayerData.GetFlagValue(9) && heroId == 10014)
                    {
                        UserData.SetUserData(9, true);
                        // Flags 1002 and 1001 are cleared in both guide cases.
                        PlayerData.SetFlagValue(1002, false);
                        PlayerData.SetFlagValue(1001, false);
                    }
                    // FirstOpenVitalityMask（童话阶段，第一次转换英雄）
                    if (!PlayerData.GetFlagValue(42) && heroId == 10012)
                    {
                        UserData.SetUserData(42, true);
                        PlayerData.SetFlagValue(1002, false);
                        PlayerData.SetFlagValue(1001, false);
                    }
                    getCurHeroList();
                }
                else {
                    Debug.Log(makeret.err);
                }
            }
        }, 0,6.0f,true));
    }

    /// <summary>
    /// Gray shade overlay shown during recruiting. Update hides and shows it together with the
    /// model, and it is destroyed after a delay once UI_PubsBg calls back.
    /// </summary>
    GameObject m_Cover;
    /// <summary>
    /// Timeline: the cover and a pos marker under the bar appear first. At 0.5 s s1 appears and
    /// starts tracking the bar, and five fragments fly from the bar to the icon. 0.3 s later the
    /// bar starts shrinking, and 0.5 s later s3 bursts on the icon. After 0.8 s more the effects
    /// hide, the hero's entry is replaced with its owned form, and UI_PubsBg plays before the items
    /// are rebuilt.
    /// </summary>
    IEnumerator MakeHeroAnim(int heroId)
    {
        m_Cover = UIManager.GrayShadeBg(999, gameObject, 0.01f);
        UICommon.SetUILayerCurtain(m_Cover);
        UIManager.SetDepth(m_Cover);
        UISprite uiSprBar = m_CurItemObj.transform.Find("bar/bar").GetComponent<UISprite>();
        uiSprBar.pivot = UIWidget.Pivot.Left;
        GameObject PosObj = new GameObject();
        PosObj.transform.parent = uiSprBar.transform;
        PosObj.transform.localScale = Vector3.one;
        PosObj.name = "pos";
        yield return new WaitForSeconds(0.5f);
        m_SpriteEffectObjs[0].SetActive(true);
        m_MakeHeroAim = true;
        Vector3 endPos = m_CurItemObj.transform.Find("touxiang/hero_icon").position;
        GameObject barPosObj = m_CurItemObj.transform.Find("bar/bar_bg").gameObject;
        int count = 1;
        // Control-point offsets added to the start position, one per flying fragment, in order.
        Vector3[] pos = new Vector3[] { new Vector3(0.2f, 0.2f, 0), 
                                        new Vector3(-0.2f, 0.5f, 0), 
                                        new Vector3(0.4f, -0.1f, 0), 
                                        new Vector3(-0.4f, 0.4f, 0), 
                                        new Vector3(-0.1f, -0.2f, 0) };
        for (int i = 1; i < 6; i++)
        {
            m_SpriteEffectObjs[i].SetActive(true);
            m_SpriteEffectObjs[i].transform.position = barPosObj.transform.position;
            Vector3 startPos = barPosObj.transform.position;
            ActionBSplineTo actionBezierTo = new ActionBSplineTo(1.0f, startPos, startPos + pos[i - 1], endPos);
            iAction.AddAction(m_SpriteEffectObjs[i], 
                new ActionSequence(actionBezierTo, new ActionCallback(() => { m_SpriteEffectObjs[count].SetActive(false); count++; })));
        }
        yield return new WaitForSeconds(0.3f);
        ActionSprWidthChange sprAction = new ActionSprWidthChange(0.7f, 0f, 30);
        iAction.AddAction(uiSprBar.gameObject, sprAction);
        yield return new WaitForSeconds(0.5f);
        m_SpriteEffectObjs[6].transform.position = endPos;
        m_SpriteEffectObjs[6].SetActive(true);
        yield return new WaitForSeconds(0.8f);
        m_SpriteEffectObjs[0].SetActive(false);
        m_SpriteEffectObjs[6].SetActive(false);
        m_MakeHeroAim = false;
        int Index = -1;
        for (int i = 0; i < m_CurHeroList.Count; i++)
        {
            if (m_CurHeroList[i].m_Tbl_Hero.ID == heroId)
            {
                Index = i;
                break;
            }
        }
        // The lookup is by ID in the list that getCurHeroList has already rebuilt. The hero is now
        // owned there, and its entry is replaced by one built from the server-updated data.
        m_CurHeroList.RemoveAt(Index);
        NTM_Hero hero = HeroWrapper.GetHeroByID(heroId);
        tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(heroId);
        // In the two guided cases the new entry is pinned to index 0 with the 1.1 final value.
        // Otherwise it is appended and the list re-sorted.
        if (heroInfo.ID == 10014&& PlayerData.GetFlagValue(9) && !PlayerData.GetFlagValue(10))
        {
            m_CurHeroList.Insert(0, new HeroInfo(heroInfo, 1, HeroWrapper.GetHeroCombatPower(HeroWrapper.GetHeroLineupInfo(hero.id), PlayerData.Pets.ToArray(),UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic), hero, 1, 1.1f));
        }
        else if(heroInfo.ID==10012&&(GameCourse.GetCourseObj().IsDoingCourse() || (PlayerData.GetFlagValue(42) && !PlayerData.GetFlagValue(43))))
        {
            m_CurHeroList.Insert(0, new HeroInfo(heroInfo, 1, HeroWrapper.GetHeroCombatPower(HeroWrapper.GetHeroLineupInfo(hero.id), PlayerData.Pets.ToArray(),UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic), hero, 1, 1.1f));
        }
        else {
            m_CurHeroList.Add(new HeroInfo(heroInfo, 1, HeroWrapper.GetHeroCombatPower(HeroWrapper.GetHeroLineupInfo(hero.id), PlayerData.Pets.ToArray(),UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic), hero, 1, 0));
            m_CurHeroList.Sort(sortedFunc);
        }
        StartCoroutine(
            UICommon.LoadUIRes(
                UI_PubsBg.GetResName(),
                () =>
                {
                    UIManager.GetPubsBg().initData(delegate ()
                    {
                        // Items are only rebuilt once UI_PubsBg calls back, so the new order shows
                        // after that animation.
                        CreateHeroObj();
                        // The two guided heroes keep the cover for 1.5 s, and others for 0.5 s.
                        float delaytime = (heroId==10014 || heroId==10012) ? 1.5f : 0.5f;
                        iAction.AddActionCallbackDelay(m_Cover, delaytime, delegate()
                            {
                                if (m_Cover != null)
                                {
                                    GameObject.Destroy(m_Cover);
                                }
                                m_Cover = null;
                            });
                    });
                    UI_PubsBg.PlayAnim2(heroId, HeroWrapper.GetHeroByID(heroId).Star,false);
                }
                )
            );

    }
}
