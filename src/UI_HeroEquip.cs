/*
 * Drives a seven-slot equipment panel for one hero. Awake clones template slot widgets and moves
 * each slot's icon and gem sprite under a shared "equip" object, which SetUILayer hangs under a
 * global "UI Curtain" object on the curtain layer. initData fills the slots for a hero id, and
 * initData2 fills them from a lineup snapshot. Both clear old stars and slots, place each
 * equipment by its table Type, and queue looping effects for gem-socketed items, which
 * UICommon.CreateUI3DEffect builds under m_ModelParent. Update hides those curtain pictures while
 * certain other screens exist, and clicks open the detail or enhance screens or fire a callback.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_HeroEquip : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Every slot array is indexed by equipment Type, 0 to 6; Awake fills all seven entries, and
    /// the order of localPosArr decides where each index appears on screen.
    /// </summary>
    private GameObject[] m_BtnEquips = new GameObject[7];
    /// <summary>
    /// Icons and gems are reparented under m_Pic by SetUILayer, so they do not follow their slot's
    /// activation and are shown or hidden on their own.
    /// </summary>
    private UISprite[] m_uiSprEquipIcons = new UISprite[7];
    private UISprite[] m_uiSprEquipFrames = new UISprite[7];
    private UISprite[] m_EquipGem = new UISprite[7];
    private UILabel[] m_EquipLevels = new UILabel[7];
    private GameObject[] m_EquipStarGroup = new UnityEngine.GameObject[7];
    private GameObject[] m_BtnEquipTypes = new GameObject[7];
    private GameObject m_BtnAutoEquip;
    private GameObject m_Curtain;
    private GameObject m_Pic;
    private UILabel m_uiLabelAutoEquip;
    private UILabel m_uiLabelEquipTag;
    private UILabel m_uiLabelCombat;
    /// <summary>
    /// Equipment currently shown; any entry whose Type is outside 0..6 would index past the slot
    /// arrays.
    /// </summary>
    private List<NTM_Equipment> m_Equips = new List<NTM_Equipment>();
    private int m_HeroId;
    /// <summary>
    /// Invoked only when m_IsHeroEquipPage is false, that is after initData2.
    /// </summary>
    private HeroEquip_Callback m_Callback;
    /// <summary>
    /// Set while the one-key level-up animation runs and cleared in its finish callback.
    /// </summary>
    private bool m_AimIsPlaying;
    /// <summary>
    /// True until initData2 switches this instance to lineup display; nothing sets it back.
    /// </summary>
    private bool m_IsHeroEquipPage = true;
    /// <summary>
    /// Star clones made by setStar; each init destroys and clears them before new ones are made.
    /// </summary>
    private List<GameObject> m_StarObjs = new List<GameObject>();
    /// <summary>
    /// Effect objects found under m_ModelParent once CreateUI3DEffect reports back.
    /// </summary>
    private List<GameObject> m_EffectList = new List<GameObject>();
    /// <summary>
    /// Parent of the built effects, taken from the creation callback and destroyed at the start of
    /// each init.
    /// </summary>
    private GameObject m_ModelParent;
    /// <summary>
    /// Effect descriptors collected by CreateEffect during an init, then built in one batch.
    /// </summary>
    private List<UICommon.UI3DData> m_ModelSourceList;

    #region 初始化
    void Awake()
    {
        // obj0 is the template for a filled slot and objedit0 for an empty one; both are
        // deactivated at the end of Awake so only the clones show.
        GameObject obj0 = this.transform.Find("yingxiongzhuangbei/zhuangbei/zhuangbeitubiao1").gameObject;
        GameObject objedit0 = this.transform.Find("yingxiongzhuangbei/zhuangbei/weizhuangbei").gameObject;
        UISprite emptySlotBg = objedit0.transform.Find("weizhuangbei_bg").GetComponent<UISprite>();

        // The collider is added to the template before cloning, so every empty-slot clone receives
        // clicks over the area of its background sprite.
        BoxCollider box = objedit0.AddComponent<BoxCollider>();
        box.size = new Vector3(emptySlotBg.width, emptySlotBg.height, 1);
        // Index 0 keeps the template's own position; indexes 1 to 6 take pos1, pos5, pos6, pos2,
        // pos4 and pos3 in that order.
        Vector3[] localPosArr = new Vector3[7] { 
            obj0.transform.localPosition,
            this.transform.Find("yingxiongzhuangbei/zhuangbei/pos1").localPosition ,
            this.transform.Find("yingxiongzhuangbei/zhuangbei/pos5").localPosition ,
            this.transform.Find("yingxiongzhuangbei/zhuangbei/pos6").localPosition ,
            this.transform.Find("yingxiongzhuangbei/zhuangbei/pos2").localPosition ,
            this.transform.Find("yingxiongzhuangbei/zhuangbei/pos4").localPosition ,
            this.transform.Find("yingxiongzhuangbei/zhuangbei/pos3").localPosition 
        };
        // m_Pic must exist before the loop, because SetUILayer reparents it under the curtain and
        // then puts icons and gems under it.
        m_Pic = new GameObject();
        m_Pic.name = "equip";
        UILabel[] slotTypeLabels = new UILabel[7];
        for (int i = 0; i < 7; i++)
        {
            GameObject obj = Instantiate(obj0);
            obj.transform.parent = obj0.transform.parent;
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.transform.localPosition = localPosArr[i];
            // Each clone is named by its slot index.
            obj.name = i.ToString();
            m_uiSprEquipIcons[i] = obj.transform.Find("zhuangbei_icon").GetComponent<UISprite>();
            m_uiSprEquipFrames[i] = obj.transform.Find("zhuangbeikuang").GetComponent<UISprite>();
            m_EquipGem[i] = obj.transform.Find("baoshi_icon").GetComponent<UISprite>();
            m_BtnEquips[i] = obj.transform.Find("zhuangbei_wuqi").gameObject;
            // Filled and empty versions of a slot share the same handlers; BtnClick and OnPress
            // find the slot by comparing against both arrays.
            UIEventListener.Get(m_BtnEquips[i]).onClick = BtnClick;
            UIEventListener.Get(m_BtnEquips[i]).onPress = OnPress;

            m_EquipLevels[i] = obj.transform.Find("lv").GetComponent<UILabel>();
            m_EquipLevels[i].transform.localPosition += new Vector3(0, -2, 0);
            m_EquipStarGroup[i] = obj.transform.Find("star").gameObject;

            // Moves the gem and icon out of the slot clone onto the curtain layer; they start
            // hidden and an init shows them only for equipped slots.
            SetUILayer(m_EquipGem[i].gameObject);
            SetUILayer(m_uiSprEquipIcons[i].gameObject);
            m_EquipGem[i].gameObject.SetActive(false);
            m_uiSprEquipIcons[i].gameObject.SetActive(false);

            GameObject objedit = Instantiate(objedit0);
            objedit.transform.parent = objedit0.transform.parent;
            objedit.transform.localScale = new Vector3(1, 1, 1);
            objedit.transform.localPosition = localPosArr[i];
            slotTypeLabels[i] = objedit.transform.Find("weizhuang").GetComponent<UILabel>();
            m_BtnEquipTypes[i] = objedit;
            UIEventListener.Get(m_BtnEquipTypes[i]).onClick = BtnClick;
            UIEventListener.Get(m_BtnEquipTypes[i]).onPress = OnPress;
        }
        // These labels name each index: 0 helmet, 1 armor, 2 ring, 3 shoe, 4 necklace, 5 weapon, 6
        // wings.
        slotTypeLabels[0].text = GameData.GetLocalText("UI_HeroEquip", "helmet");
        slotTypeLabels[1].text = GameData.GetLocalText("UI_HeroEquip", "armor");
        slotTypeLabels[2].text = GameData.GetLocalText("UI_HeroEquip", "ring");
        slotTypeLabels[3].text = GameData.GetLocalText("UI_HeroEquip", "shoe");
        slotTypeLabels[4].text = GameData.GetLocalText("UI_HeroEquip", "necklace");
        slotTypeLabels[5].text = GameData.GetLocalText("UI_HeroEquip", "weapon");
        slotTypeLabels[6].text = GameData.GetLocalText("UI_HeroEquip", "wings");

        Color color = new Color(0, 68f / 255f, 74f / 255f);
        for (int i = 0; i < 7; i++)
        {
            NGuiHelper.SetLabelFont(slotTypeLabels[i], 2, Color.black, "FZHTJW");
        }
        // Templates are hidden so only the seven clones of each kind show.
        obj0.SetActive(false);
        objedit0.SetActive(false);
        m_BtnAutoEquip = this.transform.Find("yingxiongzhuangbei/yijiananniu/anniu").gameObject;
        UIEventListener.Get(m_BtnAutoEquip).onClick = BtnClick;
        m_uiLabelAutoEquip = this.transform.Find("yingxiongzhuangbei/yijiananniu/yijianzhuangbei_wz").GetComponent<UILabel>();
        m_uiLabelAutoEquip.text = GameData.GetLocalText("UI_HeroEquip", "oneClickEnhance");
        m_uiLabelEquipTag = this.transform.Find("yingxiongzhuangbei/zhuangbei_zi").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(m_uiLabelAutoEquip, 1, Color.black, "FZHTJW");
        NGuiHelper.SetLabelFont(m_uiLabelEquipTag, 1, Color.black, "FZHTJW");

        // Disables the UIButton component on the challenge object inside the combat group.
        this.transform.Find("yingxiongzhuangbei/zhandouli/challenge").GetComponent<UIButton>().enabled = false;
        m_uiLabelCombat = transform.Find("yingxiongzhuangbei/zhandouli/zhandouli_zhi").GetComponent<UILabel>();
        // Centered pivot with free resizing keeps the combat value centered whatever its digit
        // count.
        m_uiLabelCombat.pivot = UIWidget.Pivot.Center;
        m_uiLabelCombat.alignment = NGUIText.Alignment.Center;
        m_uiLabelCombat.overflowMethod = UILabel.Overflow.ResizeFreely;
    }

    /// <summary>
    /// Clones five star objects: the first starnum from star_pic and the rest from star_bg_pic,
    /// spaced by the x distance from star_pic to star_pos. For starnum 3 that gives filled stars at
    /// offsets 0, 1 and 2 times the step and background stars at 3 and 4; starnum 0 shows none, and
    /// any value of 5 or more gives five filled.
    /// </summary>
    private void setStar(GameObject stargroup, int starnum)
    {
        GameObject star = stargroup.transform.Find("star_pic").gameObject;
        GameObject starbg = stargroup.transform.Find("star_bg_pic").gameObject;
        star.SetActive(false);
        starbg.SetActive(false);
        // The step is measured before the early return, so star_pos must exist even when no stars
        // are drawn.
        Vector3 DeltaPos = new Vector3(stargroup.transform.Find("star_pos").localPosition.x - stargroup.transform.Find("star_pic").localPosition.x, 0, 0);
        if (starnum == 0)
        {
            return;
        }
        for (int i = 0; i < 5; i++)
        {
            GameObject obj = null;
            if (i < starnum)
            {
                obj = Instantiate(star);

            }
            else
            {
                obj = Instantiate(starbg);
            }

            // Clones are recorded in m_StarObjs so the next init can destroy them.
            obj.transform.parent = star.transform.parent;
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.transform.localPosition = star.transform.localPosition + i * DeltaPos;
            obj.name = "star_" + i;
            obj.SetActive(true);
            m_StarObjs.Add(obj);
        }
    }
    #endregion
    #region 资源管理

    //batch res load.
    public static List<string> GetResName()
    {
        // The effect paths here are the ones GetEffectPath can return; OnDestroy releases this
        // same list.
        return new List<string>() {  "Hero/UI_HeroEquip", 
            "Prefabs/Effects/UI/effect_uizhuangbei_5",
            "Prefabs/Effects/UI/effect_uizhuangbei_4", 
            "Prefabs/Effects/UI/effect_uizhuangbei_3", 
            "Prefabs/Effects/UI/effect_uizhuangbei_2",
            "Prefabs/Effects/UI/effect_uizhuangbei_1"
        };

    }
    /// <summary>
    /// Icons and gems live under m_Pic on the curtain, not under this object, so m_Pic is destroyed
    /// here while the curtain still exists before the panel is unregistered and its assets
    /// released.
    /// </summary>
    void OnDestroy()
    {
        if (GameObject.Find("UI Curtain") != null)
        {
            for (int i = 0; i < m_uiSprEquipIcons.Length; i++)
            {
                m_uiSprEquipIcons[i] = null;
                m_EquipGem[i] = null;
            }
            GameObject.Destroy(m_Pic);
        }
        m_Pic = null;
        UIManager.RemoveDict<UI_HeroEquip>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
    #endregion
    void Start()
    {
    }

    /// <summary>
    /// While any of the listed screens exists, the curtain pictures and effect model are hidden
    /// each frame; otherwise they are re-shown only when m_Pic is inactive in the hierarchy.
    /// </summary>
    void Update()
    {
        if (UIManager.UIExist<UI_EquipPowerUp>() || UIManager.UIExist<UI_BattleChooseLv3>() || UIManager.UIExist<UI_EquipPowerUp>() || UIManager.UIExist<UI_Recast>())
        {
            setEquipShow(false);
            if (m_ModelParent != null)
                m_ModelParent.SetActive(false);
        }
        else
        {
            if (!m_Pic.activeInHierarchy)
            {
                setEquipShow(true);
                if (m_ModelParent != null)
                    m_ModelParent.SetActive(true);
            }
        }
    }
    /// <summary>
    /// m_Pic is shown whenever the panel is enabled.
    /// </summary>
    void OnEnable()
    {
        setEquipShow(true);
    }
    public void setEquipShow(bool flag)
    {
        m_Pic.SetActive(flag);
    }
    /// <summary>
    /// Destroys the recorded effect objects only when a model parent exists; the list itself is
    /// left as is.
    /// </summary>
    public void DeleteEffect()
    {
        if (m_ModelParent != null)
            for (int i = 0; i < m_EffectList.Count; i++)
            {
                Destroy(m_EffectList[i]);
            }
    }
    /// <summary>
    /// Fills the panel for a hero id from EquipWrapper's data and hides the combat group, which
    /// only initData2 fills.
    /// </summary>
    public void initData(int id)
    {
        m_uiLabelCombat.transform.parent.gameObject.SetActive(false);
        m_HeroId = id;
        this.m_Equips = EquipWrapper.GetHeroEquipsByID(id);

        for (int i = 0; i < m_StarObjs.Count; i++)
        {
            Destroy(m_StarObjs[i]);
        }
        m_StarObjs.Clear();

        for (int i = 0; i < 7; i++)
        {
            // Every slot is first set to its empty look, so slots with no equipment keep the
            // placeholder.
            m_uiSprEquipFrames[i].transform.parent.gameObject.SetActive(false);
            m_BtnEquipTypes[i].SetActive(true);
            m_uiSprEquipIcons[i].gameObject.SetActive(false);
            m_EquipGem[i].gameObject.SetActive(false);
        }

        tbl_HeroInfo hero = HeroWrapper.FindHeroInfo(m_HeroId);
        // The placeholder at index 6 is always hidden, so the wings slot shows nothing unless
        // something fills it.
        m_BtnEquipTypes[6].SetActive(false);

        // Effects from a previous init are destroyed before new descriptors are gathered.
        if (m_ModelParent != null)
        {
            GameObject.Destroy(m_ModelParent);
            m_ModelParent = null;
        }

        m_ModelSourceList = new List<UICommon.UI3DData>();
        m_EffectList = new List<GameObject>();
        for (int i = 0; i < m_Equips.Count; i++)
        {
            tbl_EquipInfo equipInfo = EquipWrapper.FindEquipInfo(m_Equips[i].id);
            // Each equipment lands in the slot of its table Type; the level text, stars, frame and
            // icon all use that index.
            m_EquipLevels[equipInfo.Type].overflowMethod = UILabel.Overflow.ResizeFreely;
            m_EquipLevels[equipInfo.Type].text = "Lv." + m_Equips[i].level;
            setStar(m_EquipStarGroup[equipInfo.Type], m_Equips[i].Star);
            m_uiSprEquipFrames[equipInfo.Type].transform.parent.gameObject.SetActive(true);
            m_BtnEquipTypes[equipInfo.Type].SetActive(false);
            m_uiSprEquipIcons[equipInfo.Type].gameObject.SetActive(true);
            NGuiHelper.ChangeIconByID(m_uiSprEquipIcons[equipInfo.Type], equipInfo.ID);
            NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(m_uiSprEquipFrames[equipInfo.Type], equipInfo.Rare);

            // A positive Slot is treated as an item id: its icon becomes the gem sprite and its
            // item rarity picks the effect.
            if (m_Equips[i].Slot > 0)
            {
                m_EquipGem[equipInfo.Type].type = UISprite.Type.Simple;
                m_EquipGem[equipInfo.Type].SetDimensions(40, 40);
                NGuiHelper.ChangeIconByID(m_EquipGem[equipInfo.Type], m_Equips[i].Slot);
                m_EquipGem[equipInfo.Type].gameObject.SetActive(true);
                // The effect is queued at the frame's world position with Z 16; nothing is created
                // until CreateUI3DEffect runs after the loop.
                CreateEffect(m_uiSprEquipFrames[equipInfo.Type].gameObject, GetEffectPath(m_Equips[i].Slot), 16);
                m_EquipGem[equipInfo.Type].gameObject.SetActive(true);
            }
        }
        if (m_ModelSourceList.Count > 0)
        {
            // The callback object's parent becomes m_ModelParent; the built children are looked up
            // by the names "0", "1" and so on in descriptor order, and its directional light is
            // switched off.
            UICommon.CreateUI3DEffect(m_ModelSourceList, this, m_ModelParent,
                delegate(GameObject _obj)
                {
                    m_ModelParent = _obj.transform.parent.gameObject;
                    m_ModelParent.transform.Find("Directional light").gameObject.SetActive(false);
                    for (int i = 0; i < m_ModelSourceList.Count; i++)
                    {
                        GameObject _Obj = m_ModelParent.transform.Find(i.ToString()).gameObject;
                        m_EffectList.Add(_Obj);
                        setEquipShow(true);
                    }
                });
        }
    }
    /// <summary>
    /// Picks an effect by the item's rarity: above 9 gives _5, 6 to 9 gives _4, 3 to 5 gives _3, 1
    /// to 2 gives _2, and 0 or below gives _1. For example rarity 7 gives effect_uizhuangbei_4.
    /// </summary>
    private string GetEffectPath(int id)
    {
        int rare = ItemWrapper.FindItemInfo(id).Rare;
        if (rare > 9)
        {
            return ("Prefabs/Effects/UI/effect_uizhuangbei_5");
        }
        else if (rare > 5)
        {
            return ("Prefabs/Effects/UI/effect_uizhuangbei_4");
        }
        else if (rare > 2)
        {
            return ("Prefabs/Effects/UI/effect_uizhuangbei_3");
        }
        else if (rare > 0)
        {
            return ("Prefabs/Effects/UI/effect_uizhuangbei_2");
        }
        return ("Prefabs/Effects/UI/effect_uizhuangbei_1");
    }
    /// <summary>
    /// Appends one looping effect descriptor, turned 90 degrees about Y with no action names, to
    /// the batch that the calling init builds.
    /// </summary>
    private void CreateEffect(GameObject pos, string EffectPath, int PosZ)
    {
        UICommon.UI3DData tempItem = new UICommon.UI3DData();
        tempItem.ModelPath = EffectPath;
        tempItem.Pos = pos.transform.position;
        tempItem.IsLoop = true;
        tempItem.Z = PosZ;
        tempItem.Rot = new Vector3(0, 90, 0);
        tempItem.ActionName = new List<string>();
        m_ModelSourceList.Add(tempItem);
    }
    /// <summary>
    /// Shows a lineup snapshot instead of a live hero and switches click handling to the callback.
    /// Unlike initData it hides the auto button, fills the combat value, and its effect callback
    /// neither turns off the light nor calls setEquipShow.
    /// </summary>
    public void initData2(NTM_LineUp lineUp, NTM_Pet[] pets = null, Dictionary<int, List<int>> Tags = null, int ActiveStar = 0, Dictionary<int, int> TagStar = null, HeroEquip_Callback callback = null)
    {
        m_Callback = callback;
        this.m_IsHeroEquipPage = false;
        m_BtnAutoEquip.transform.parent.gameObject.SetActive(false);
        float parentScale = transform.parent.localScale.x;
        // Scale and x offset follow the parent's x scale; a parent scale of 0.5 gives scale 160
        // and x 340.
        m_Pic.transform.localScale = new Vector3(320, 320, 320) * parentScale;
        m_Pic.transform.localPosition = new Vector3(680 * parentScale, 6, 0);

        for (int i = 0; i < m_StarObjs.Count; i++)
        {
            Destroy(m_StarObjs[i]);
        }
        m_StarObjs.Clear();

        m_HeroId = lineUp.id;
        m_Equips.Clear();
        for (int i = 0; i < lineUp.Equips.Length; i++)
        {
            // Empty lineup entries are skipped, so their slots keep the placeholder.
            if (lineUp.Equips[i] == null)
            {
                continue;
            }
            m_Equips.Add(lineUp.Equips[i]);
        }

        for (int i = 0; i < 7; i++)
        {
            m_uiSprEquipIcons[i].gameObject.SetActive(false);
            m_uiSprEquipFrames[i].transform.parent.gameObject.SetActive(false);
            m_BtnEquipTypes[i].SetActive(true);
            m_EquipGem[i].gameObject.SetActive(false);
        }

        tbl_HeroInfo hero = HeroWrapper.FindHeroInfo(m_HeroId);
        m_BtnEquipTypes[6].SetActive(false);

        if (m_ModelParent != null)
        {
            GameObject.Destroy(m_ModelParent);
            m_ModelParent = null;
        }

        m_ModelSourceList = new List<UICommon.UI3DData>();
        m_EffectList = new List<GameObject>();
        for (int i = 0; i < m_Equips.Count; i++)
        {
            tbl_EquipInfo equipInfo = EquipWrapper.FindEquipInfo(m_Equips[i].id);
            m_EquipLevels[equipInfo.Type].overflowMethod = UILabel.Overflow.ResizeFreely;
            m_EquipLevels[equipInfo.Type].text = "Lv." + m_Equips[i].level;
            m_uiSprEquipFrames[equipInfo.Type].transform.parent.gameObject.SetActive(true);
            m_BtnEquipTypes[equipInfo.Type].SetActive(false);
            m_uiSprEquipIcons[equipInfo.Type].gameObject.SetActive(true);
            setStar(m_EquipStarGroup[equipInfo.Type], m_Equips[i].Star);
            NGuiHelper.ChangeIconByID(m_uiSprEquipIcons[equipInfo.Type], equipInfo.ID);
            NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(m_uiSprEquipFrames[equipInfo.Type], equipInfo.Rare);

            if (m_Equips[i].Slot > 0)
            {
                m_EquipGem[equipInfo.Type].type = UISprite.Type.Simple;
                m_EquipGem[equipInfo.Type].SetDimensions(40, 40);
                NGuiHelper.ChangeIconByID(m_EquipGem[equipInfo.Type], m_Equips[i].Slot);
                m_EquipGem[equipInfo.Type].gameObject.SetActive(true);
                CreateEffect(m_uiSprEquipFrames[equipInfo.Type].gameObject, GetEffectPath(m_Equips[i].Slot), 16);
                m_EquipGem[equipInfo.Type].gameObject.SetActive(true);
            }
        }
        if (m_ModelSourceList.Count > 0)
        {
            UICommon.CreateUI3DEffect(m_ModelSourceList, this, m_ModelParent,
                delegate(GameObject _obj)
                {
                    m_ModelParent = _obj.transform.parent.gameObject;
                    for (int i = 0; i < m_ModelSourceList.Count; i++)
                    {
                        GameObject _Obj = m_ModelParent.transform.Find(i.ToString()).gameObject;
                        m_EffectList.Add(_Obj);
                    }
                });
        }

        // Combat value is computed from the lineup and the optional pets, tags and star data.
        m_uiLabelCombat.text = HeroWrapper.GetHeroCombatPower(lineUp, pets, Tags, ActiveStar, TagStar).ToString();
    }
    /// <summary>
    /// Sends the one-key level-up request for this hero's index and, on success, plays the
    /// animation and floating gain tips.
    /// </summary>
    private void HeroEquipLvUp()
    {
        HttpCmd cmd = HttpCmd.CmdHeroEquipLvUp(HeroWrapper.GetHeroByID(m_HeroId).index);
        StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("EquipLvup: " + strJson);
            // Both the transport result and the response's rt field must be Success before
            // anything changes.
            if (ret == HttpResult.Success)
            {
                PELVATIA_EquipLvUp pelvatia = GameJson.ToObject<PELVATIA_EquipLvUp>(strJson);
                if (pelvatia.rt == (int)HttpResult.Success)
                {
                    Tools.PlaySoundByObjPath("EquipLevelUp");
                    // Any running level-up animation is removed before a new one starts.
                    if (UIManager.UIExist<UI_EquipLvUpAim>())
                    {
                        UIManager.DestroyEquipLvUpAim();
                    }
                    m_AimIsPlaying = true;

                    // Levels are read before PlayerData.UpdateItemChange applies the response,
                    // then read again after it to get each gain; 5 before and 8 after records 3.
                    Dictionary<int, int> indexLevelDic_before = new Dictionary<int, int>();
                    int[] Equipids = HeroWrapper.GetHeroByID(m_HeroId).Equipids;
                    for (int i = 0; i < Equipids.Length; i++)
                    {
                        if (Equipids[i] == 0)
                        {
                            continue;
                        }
                        NTM_Equipment equip = EquipWrapper.GetPlayerEquipByIndex(Equipids[i]);
                        // Dictionary.Add throws if the same index appears twice in Equipids.
                        indexLevelDic_before.Add(Equipids[i], equip.level);
                    }


                    PlayerData.UpdateItemChange(pelvatia.ItemChange, strJson);
                    Dictionary<int, int> indexLevelDic = new Dictionary<int, int>();
                    foreach (KeyValuePair<int, int> item in indexLevelDic_before)
                    {
                        int index = item.Key;
                        int level = item.Value;
                        NTM_Equipment equip = EquipWrapper.GetPlayerEquipByIndex(index);
                        indexLevelDic.Add(index, equip.level - level);
                    }
                    // The animation screen's resources load first; its finish callback refreshes
                    // the parent UI_Hero and shows the tips.
                    StartCoroutine(UICommon.LoadUIRes(UI_EquipLvUpAim.GetResName(), delegate()
                    {
                        UI_EquipLvUpAim _ui = UIManager.GetEquipLvUpAim2();
                        _ui.initHeroOneKeyData(pelvatia.Critical, delegate()
                        {
                            UI_Hero ui_Hero = this.transform.parent.GetComponent<UI_Hero>();
                            ui_Hero.ResetData(m_HeroId, true);
                            List<string> strList = new List<string>();
                            foreach (KeyValuePair<int, int> item in indexLevelDic)
                            {
                                int index = item.Key;
                                int level = item.Value;

                                // Only equipment that actually gained levels contributes
                                // description lines.
                                if (level > 0)
                                {
                                    List<string> list = EquipWrapper.GetEquipLvUpProDes(index, level);

                                    strList.AddRange(list);
                                }
                            }
                            GameObject start = ui_Hero.transform.Find("info/aim_pos").gameObject;
                            UI_UpTips.CreateBuoyAim(start, strList);
                            m_AimIsPlaying = false;
                        });
                    }));

                }
                else
                {
                    Debug.Log(pelvatia.err);
                }
            }
        }, 0, 6, true));
    }

    #region UI层调整函数

    /// <summary>
    /// Reuses the object named "UI Curtain", or creates one from the asset and gives it that name
    /// so later lookups find it; then puts m_Pic under it and obj under m_Pic, setting the curtain
    /// layer on obj and all its children.
    /// </summary>
    private void SetUILayer(GameObject obj)
    {
        if (GameObject.Find("UI Curtain") == null)
        {
            m_Curtain = Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain"));
            m_Curtain.name = "UI Curtain";
            m_Pic.transform.parent = m_Curtain.transform;
        }
        else
        {
            m_Curtain = GameObject.Find("UI Curtain");
            m_Pic.transform.parent = m_Curtain.transform;
        }
        obj.transform.parent = m_Pic.transform;
        UICommon.SetLayerWithChild(obj, (int)UICommon.UILayerName.Curtain);
    }
    #endregion

    #region 按钮事件
    // A slot's icon and gem sit on the curtain, apart from the pressed button, so they take the
    // pressed look themselves while it is held.
    private void OnPress(GameObject button, bool state)
    {
        for (int i = 0; i < 7; i++)
        {
            if (button == m_BtnEquips[i] || button == m_BtnEquipTypes[i])
            {
                m_uiSprEquipIcons[i].color = state ? Color.gray : Color.white;
                m_EquipGem[i].color = state ? Color.gray : Color.white;
            }
        }
    }

    private void BtnClick(UnityEngine.GameObject button)
    {
        // The auto button opens the enhance screen.
        if (button == m_BtnAutoEquip)//一键强化
        {
            if (m_Equips.Count == 0)
            {
                return;
            }
            StartCoroutine(UICommon.LoadUIRes(UI_EquipPowerUp.GetResName(), delegate()
            {
                // The enhance screen opens on the first equipment in m_Equips; nothing opens when
                // the hero has no equipment.
                UI_EquipPowerUp.m_BtnIndex = 0;
                UIManager.GetEquipPowerUP().initData(m_Equips[0].index);
                // Any equipment detail popup is removed once the enhance screen is set up.
                UIManager.DestroyUIEquipDetailUI();
            }));
        }
        else
        {
            // A slot click is matched against both its filled and its empty button.
            for (int i = 0; i < 7; i++)
            {
                if (button == m_BtnEquips[i] || button == m_BtnEquipTypes[i])
                {
                    if (this.m_IsHeroEquipPage)
                    {
                        int _indexTemp = i;
                        bool _openNew = false;
                        for (int j = 0; j < m_Equips.Count; j++)
                        {
                            // A per-iteration copy is captured so each delayed popup reads its own
                            // equipment.
                            int indexJ = j;
                            // Every equipment whose Type matches the clicked slot opens a detail
                            // popup; an empty slot opens none.
                            if (EquipWrapper.FindEquipInfo(m_Equips[indexJ].id).Type == _indexTemp)
                            {
                                _openNew = true;


                                StartCoroutine(UICommon.LoadUIRes(UI_EquipDetail.GetResName(), delegate()
                                {
                                    UI_EquipDetail _ui = UIManager.CreateUIEquipDetailUI();
                                    _ui.InitUI(m_HeroId, m_Equips[indexJ].index);
                                    NGuiHelper.NGuiPopup(_ui.gameObject);
                                }));

                            }
                        }
                    }
                    else
                    {
                        // In lineup mode the callback gets the table id of the first equipment of
                        // the clicked Type; an empty slot leaves the id at 0 and the callback is
                        // not called.
                        if (this.m_Callback != null)
                        {
                            int _id = 0;
                            for (int j = 0; j < m_Equips.Count; j++)
                            {
                                tbl_EquipInfo _info = EquipWrapper.FindEquipInfo(m_Equips[j].id);
                                if (_info.Type == i)
                                {
                                    _id = m_Equips[j].id;
                                    break;
                                }
                            }
                            if (_id != 0)
                            {
                                m_Callback(_id);
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion
}


/// <summary>
/// Plain holder pairing a hero's table row and server record with lineup state, combat value and
/// the two sprite values, which default to 0.
/// </summary>
public class HeroInfo
{
    public tbl_HeroInfo m_Tbl_Hero;
    public NTM_Hero m_NTM_Hero;
    public int m_IsLineUp; //0 not in lineUp. 1 in lineUp
    public int m_Combat;//战斗力
    public int m_IsInSprite;
    public float m_SpriteRatio;

    public HeroInfo(tbl_HeroInfo Tbl_Hero, int IsLineUp, int Combat, NTM_Hero NTM_Hero, int IsInSprite = 0, float SpriteRatio = 0)
    {
        m_Tbl_Hero = Tbl_Hero;
        m_IsLineUp = IsLineUp;
        m_Combat = Combat;
        m_NTM_Hero = NTM_Hero;
        m_IsInSprite = IsInSprite;
        m_SpriteRatio = SpriteRatio;
    }
}
