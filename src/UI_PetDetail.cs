/*
 * Drives the pet detail screen: for one owned pet it shows the name, stars, soul-stone bar, 3D
 * model and guard or rest state, and switches between a level-up page and a skill page. InitUI
 * builds the ordered list of pet ids and calls Init. The arrows, star-up and get-path callbacks
 * all reuse Init to repaint the screen. Every press goes through BtnClick, which sends lineup,
 * star-up and rename requests over HTTP and applies each reply to PlayerData. A star-up reply sets
 * m_StarUpAim, which blocks input and lets Update drive the bar label until MakePetAim finishes
 * and calls Init again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 宠物详情面板
/// </summary>
public class UI_PetDetail : MonoBehaviour
{
    /// <summary>
    /// Static, so the chosen tab outlives this panel instance and is shared by every instance. 0
    /// selects the level-up tab, 1 the skill tab and 2 the guard button, as mapped in Init and used
    /// by SetLastBtn and SetCurBtn.
    /// </summary>
    public static int m_BtnIndex = -1; //打开按钮类型
    /// <summary>
    /// Static copy of the pet shown last. Init writes it on each repaint, and it keeps its value
    /// after the panel is destroyed.
    /// </summary>
    public static int m_PetId = -1;

    public static bool IsHeroPath = true;
    private GameObject m_BtnBack;
    private GameObject m_BtnPetLvUp;
    private GameObject m_BtnPetSkill;
    private GameObject m_BtnPetEnterTeam;
    private GameObject m_BtnOff;
    private GameObject m_BtnEvo;
    private GameObject m_BtnAddSoulStone; //精魄加号按钮

    private GameObject m_BtnChangeName; //改名按钮
    private UILabel m_uiLabelEnterTeam;
    private UISprite m_uiSprEvolutionBar; //进化进度条
    /// <summary>
    /// Read once in Awake, before Init resizes the bar. Init always derives the width from this
    /// value, so repeated repaints do not shrink it cumulatively: width = m_BarWidth × min(have /
    /// need, 1), truncated to int. With 200, 3 of 10 stones gives 60, and 12 of 10 stays at 200.
    /// </summary>
    private int m_BarWidth; //初始进度条进度长度
    private UILabel m_uiLabelEvolutionCount; //右边的统计label
    private UILabel m_uiLabelName;
    private UILabel m_uiLabelLevel;
    private UILabel m_uiLabelCombat;
    private UILabel m_uiLabelTitle;
    private UISprite m_uiSprRareBg;
    private UILabel m_uiLabelState; //标签（出战状态）
    private GameObject m_StarBg; // 空星对象
    private GameObject m_StarObj; // 亮星对象
    /// <summary>
    /// Step between neighbouring star slots, taken as star_pos minus star_pic in Awake.
    /// InitStarData places slot i at (4 − i) of these steps from star_pic.
    /// </summary>
    private Vector3 m_StarOffset; // 星位移
    /// <summary>
    /// Star clones made by the last InitStarData call. They are destroyed and rebuilt on every
    /// call.
    /// </summary>
    private List<GameObject> m_StarObjList;
    /// <summary>
    /// Root returned by the model loader. m_3DPet is its child found at "id/id". Update and BtnDrag
    /// touch m_3DPet only while this root is non-null.
    /// </summary>
    private GameObject m_3DPetParent;
    private GameObject m_3DPet;
    private GameObject m_3DPetBg;
    private NTM_Pet m_Pet;
    private GameObject m_Btn;
    /// <summary>
    /// Request list reused by Create3DModel. It is cleared before each load, so only the current
    /// pet is requested.
    /// </summary>
    private List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();
    private List<UICommon.UI3DData> m_ModelSourceList2 = new List<UICommon.UI3DData>();

    /// <summary>
    /// Names of every AnimationState on the loaded model, refilled on each model load. A tap on the
    /// model picks one of them at random.
    /// </summary>
    private List<string> m_AnimationNameList;
    /// <summary>
    /// Last clip picked by a tap, so the next tap can pick a different one. It is -1 before the
    /// first pick.
    /// </summary>
    private int m_AnimIndex = -1; //动作下标

    private GameObject m_RareUpEffectParent;
    private GameObject m_RareUpEffect; //升品光
    private GameObject m_LeftArrow;
    private GameObject m_RightArrow;
    /// <summary>
    /// Position of m_Pet in m_PetIds, used by the arrows. IndexOf gives -1 when the id is not in
    /// the list.
    /// </summary>
    private int m_PetSeq = -1; //当前所在链表下标
    private GameObject m_uiHeroCircle; //星级影响培养的界面
    public UI_PetPage m_uiLvUp;
    private UI_PetEvo m_uiEvo;
    private UI_PetTeam m_uiTeam;
    /// <summary>
    /// Filled once in CreateSpriteEffect with seven objects: index 0 is the particle at the bar
    /// end, 1–5 are the flying copies and 6 is the burst at the target. MakePetAim relies on this
    /// layout.
    /// </summary>
    private List<GameObject> m_SpriteEffectObjs = new List<GameObject>(); //灵魂石飞入粒子
    private int m_CurSpriteNum; //当前灵魂石数量
    private int m_CurNeedSpriteNum; //当前需要的灵魂石数量
    /// <summary>
    /// True from a successful star-up reply until MakePetAim ends. While it is set, BtnClick
    /// ignores every press and Update recomputes the bar label each frame.
    /// </summary>
    private bool m_StarUpAim; //进化动画
    /// <summary>
    /// Pet ids in the order HeroWrapper.GetPetInfoListWithoutSprite returns them. InitUI rebuilds
    /// the list and the arrows step through it.
    /// </summary>
    private List<int> m_PetIds = new List<int>();
    private int m_StartLv; //宠物进入时状态

    /// <summary>
    /// Kept in step with PlayerData.PetLineup by Init, RefreshLineUpBtn and the guard buttons.
    /// Update reads it to decide whether to show the state label again.
    /// </summary>
    private bool m_IsOnTeam; //宠物是否上阵

    private UI_TopControl m_uiTopControl;

    /// <summary>
    /// Resources preloaded for this panel: its own prefab plus everything the hero circle needs.
    /// OnDestroy releases the same list.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> resName = new List<string>();
        resName.Add("Hero/UI_Hero");
        resName.AddRange(UI_HeroCircle.GetResName());

        return resName;
    }

    /// <summary>
    /// Closes an open food-list panel, unregisters this panel from UIManager and releases the
    /// preloaded resources.
    /// </summary>
    void OnDestroy()
    {
        if (UIManager.UIExist<UI_PetFoodList>())
        {
            UIManager.DestroyPetFoodList();
        }

        UIManager.RemoveDict<UI_PetDetail>();
        UICommon.ReleaseAssetFromDict(GetResName());
        // The state label and the star container were both handed to UICommon.SetGameObjToCurtain,
        // and they are destroyed explicitly here together with the panel.
        Destroy(m_uiLabelState.gameObject);
        Destroy(m_StarObj.transform.parent.gameObject);

    }

    /// <summary>
    /// Caches every widget and wires every click handler. Init, Update and BtnClick read these
    /// fields without null checks, so Awake has to run before InitUI.
    /// </summary>
    void Awake()
    {
        //创建顶部UI
        m_uiTopControl = UI_TopControl.CreateTopControl(gameObject);

        //设置锚点
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>()
        {
                transform.Find("tag").gameObject.GetComponent<UIAnchor>(), //标签头
                transform.Find("back").GetComponent<UIAnchor>(), //返回栏
                transform.Find("left_arrow").gameObject.GetComponent<UIAnchor>(),
                transform.Find("right_arrow").GetComponent<UIAnchor>(),
                m_uiTopControl.gameObject.GetComponent<UIAnchor>()
        }, gameObject, null, true);
        // Backdrop for the panel, created through UIManager before any widget is set up.
        UIManager.CreateUIBg(-1, gameObject, 1.0f);

        transform.Find("info/pet/combat").gameObject.SetActive(false); 
        transform.Find("info/pet/combat_pic").gameObject.SetActive(false); 
        m_uiTopControl.SetPetShow(56006);

        m_BtnBack = transform.Find("back/back_btn").gameObject;
        // Every button shares BtnClick, which tells the buttons apart by comparing the sender with
        // the cached fields.
        UIEventListener.Get(m_BtnBack).onClick = BtnClick; 
        transform.Find("info/bq").gameObject.SetActive(false);

        //顶部标签
        UILabel tagLabel = transform.Find("tag/hero_tag").GetComponent<UILabel>();
        tagLabel.text = GameData.GetLocalText("UI_PetDetail", "pet");
        NGuiHelper.SetLabelFont(tagLabel, 2, Color.black, "FZHTJW");

        GameObject itemObj = transform.Find("info/btn/rareup/item").gameObject;
        itemObj.transform.Find("biaoqian1").gameObject.SetActive(false);

        // Distance from the first tab to its "pos" marker. The skill-tab clone is placed one such
        // step further along, so moving the marker in the prefab changes the spacing of the tabs.
        Vector3 offset = transform.Find("info/btn/rareup/pos").localPosition - itemObj.transform.localPosition;

        transform.Find("info/info/rare").gameObject.SetActive(false);

        m_BtnPetLvUp = itemObj.transform.Find("biaoqian2").gameObject;
        UIEventListener.Get(m_BtnPetLvUp).onClick = BtnClick;
        UILabel rareupLabel = itemObj.transform.Find("rareup_lbl").GetComponent<UILabel>();
        rareupLabel.text = GameData.GetLocalText("UI_PetDetail", "lvUp");
        NGuiHelper.SetLabelFont(rareupLabel, 2, Color.black, "FZHTJW");

        // The skill tab is a clone of the level-up tab, so it inherits the same sprites and
        // children. Only its name, label text and click target change below.
        GameObject itemObj2 = createObj(itemObj, itemObj.transform.localPosition + offset);
        itemObj2.name = "item2";
        m_BtnPetSkill = itemObj2.transform.Find("biaoqian2").gameObject;
        UIEventListener.Get(m_BtnPetSkill).onClick = BtnClick;
        UILabel skillLabel = itemObj2.transform.Find("rareup_lbl").GetComponent<UILabel>();
        skillLabel.text = GameData.GetLocalText("UI_PetDetail", "skill");
        NGuiHelper.SetLabelFont(skillLabel, 2, Color.black, "FZHTJW");

        transform.Find("info/yuanfen").gameObject.SetActive(false);


        
        //出战按钮
        m_BtnPetEnterTeam = transform.Find("info/btn/et/green_btn").gameObject;
        UIEventListener.Get(m_BtnPetEnterTeam).onClick = BtnClick;
        //休息按钮
        m_BtnOff = transform.Find("info/btn/et/yellow_btn").gameObject;
        UIEventListener.Get(m_BtnOff).onClick = BtnClick;

        m_uiLabelEnterTeam = transform.Find("info/btn/et/et_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(m_uiLabelEnterTeam, 2, Color.black, "FZHTJW");

        m_BtnEvo = transform.Find("info/btn/starup/shengxing_btn").gameObject;
        UIEventListener.Get(m_BtnEvo).onClick = BtnClick;
        UILabel starupLabel = transform.Find("info/btn/starup/starup_lbl").GetComponent<UILabel>();
        starupLabel.text = GameData.GetLocalText("UI_Hero", "lvUp");
        NGuiHelper.SetLabelFont(starupLabel, 2, Color.black, "FZHTJW");

        m_BtnAddSoulStone = transform.Find("info/btn/plus").gameObject;
        UIEventListener.Get(m_BtnAddSoulStone).onClick = BtnClick;

        m_BtnChangeName = transform.Find("info/pet/changename/changename_btn").gameObject;
        UIEventListener.Get(m_BtnChangeName).onClick = BtnClick;

        UILabel changenamelabel = transform.Find("info/pet/changename/changename_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(changenamelabel, 1, Color.black, "FZHTJW");

        m_uiLabelState = transform.Find("info/pet/state").GetComponent<UILabel>();
        // The state label goes onto the curtain layer, which is also why OnDestroy has to remove
        // it explicitly.
        UICommon.SetGameObjToCurtain(m_uiLabelState.gameObject);
        Color uiLabelStateColor = new Color(1, 1, 0);
        Color uiLabelStateGradientColor = new Color(1, 0.43529412f, 0);
        NGuiHelper.SetLabelStyle(m_uiLabelState, 1, Color.black, uiLabelStateColor, uiLabelStateGradientColor, "FZHTJW");

        m_uiSprEvolutionBar = transform.Find("info/bar/bar").GetComponent<UISprite>();
        // With a left pivot, width changes grow and shrink the bar from its left edge. The "pos"
        // arithmetic in Update and MakePetAim is measured from that edge.
        m_uiSprEvolutionBar.pivot = UIWidget.Pivot.Left;
        // Captured after the pivot change and before any Init, so it holds the prefab's full
        // width.
        m_BarWidth = m_uiSprEvolutionBar.width;

        //进度条末端位置点
        GameObject obj = null;
        // The bar needs a child named "pos" that marks its right end. If the prefab lacks one it
        // is created, and in either case it is reset to the origin. Update and MakePetAim move it
        // along x and read its world position.
        if (m_uiSprEvolutionBar.transform.Find("pos") == null)
        {
            obj = new GameObject();
            obj.transform.parent = m_uiSprEvolutionBar.transform;
            obj.transform.localScale = Vector3.one;
            obj.name = "pos";
        }
        else
        {
            obj = m_uiSprEvolutionBar.transform.Find("pos").gameObject;
        }

        obj.transform.localPosition = new Vector3(0, 0, 0);

        m_uiLabelEvolutionCount = transform.Find("info/bar/num").GetComponent<UILabel>();
        // ResizeFreely lets the "have / need" text grow with large counts instead of being
        // clipped.
        m_uiLabelEvolutionCount.overflowMethod = UILabel.Overflow.ResizeFreely;

        //等级标签
        m_uiLabelLevel = transform.Find("info/lv").GetComponent<UILabel>();
        SetUILabel(m_uiLabelLevel);

        //战力标签
        m_uiLabelCombat = transform.Find("info/pet/combat").GetComponent<UILabel>();
        SetUILabel(m_uiLabelCombat);

        m_uiLabelName = transform.Find("info/info/name").GetComponent<UILabel>();
        SetUILabel2(m_uiLabelName);

        m_uiLabelTitle = transform.Find("info/info/rare").GetComponent<UILabel>();
        SetUILabel2(m_uiLabelTitle);

        // Title font set after SetUILabel2, so only the font changes here; overflow and centring
        // stay as SetUILabel2 left them.
        NGuiHelper.SetLabelFont(m_uiLabelTitle, 1, Color.black, "FZHTJW");

        //星、角色底版
        m_StarBg = transform.Find("info/star/star_bg_pic").gameObject;
        m_StarObj = transform.Find("info/star/star_pic").gameObject;
        m_StarOffset = transform.Find("info/star/star_pos").localPosition - m_StarObj.transform.localPosition;
        m_StarBg.SetActive(false);
        m_StarObj.SetActive(false);
        // The whole star row is placed 60 units to the right of the pos_wuxingdian marker,
        // independent of where the prefab put it.
        m_StarObj.transform.parent.localPosition = transform.Find("info/pos_wuxingdian").localPosition + new Vector3(60.0f, 0.0f, 0.0f);
        m_StarObjList = new List<GameObject>();


        m_3DPetBg = transform.Find("info/mode_bg").gameObject;
        // A BoxCollider the size of the background sprite is added so that taps and drags on the
        // model area reach BtnClick and BtnDrag.
        m_3DPetBg.AddComponent<BoxCollider>().size = new Vector3(m_3DPetBg.GetComponent<UISprite>().width, m_3DPetBg.GetComponent<UISprite>().height, 1);
        UIEventListener.Get(m_3DPetBg).onClick = BtnClick;
        UIEventListener.Get(m_3DPetBg).onDrag = BtnDrag;

        m_LeftArrow = transform.Find("left_arrow").gameObject;
        m_RightArrow = transform.Find("right_arrow").gameObject;
        UIEventListener.Get(m_LeftArrow).onClick = BtnClick;
        UIEventListener.Get(m_RightArrow).onClick = BtnClick;

        GameObject aimPos = transform.Find("info/aim_pos").gameObject;
        // The circle widget's panel depth is swapped with this panel's in Start.
        m_uiHeroCircle = UI_HeroCircle.CreateCircle(aimPos, true, true);

        m_AnimationNameList = new List<string>();

        //隐藏英雄用的组件，宠物不做显示
        transform.Find("info/hero").gameObject.SetActive(false);
        transform.Find("tag/hero_pic").gameObject.SetActive(false);
        transform.Find("back/des").gameObject.SetActive(false);
        transform.Find("back/strategy").gameObject.SetActive(false);
        transform.Find("info/btn/skip").gameObject.SetActive(false);
        transform.Find("arouse").gameObject.SetActive(false);
        transform.Find("diamond").gameObject.SetActive(false);
        transform.Find("money").gameObject.SetActive(false);
        transform.Find("info/lv").gameObject.SetActive(false);

    }

    /// <summary>
    /// Stores the pet's current level as HeroWrapper reports it at call time. m_Pet must already
    /// have been set by Init.
    /// </summary>
    public void SetStartLv()
    {
        m_StartLv = HeroWrapper.GetPetByID(m_Pet.id).level;
    }

    /// <summary>
    /// Shows or hides both arrows. When showing, each arrow is hidden again at its end of m_PetIds.
    /// flag ends up true only when exactly one end matches; with a single pet both checks flip it
    /// back to false, and the fade restart is skipped.
    /// </summary>
    public void SetArrowState(bool state)
    {
        m_LeftArrow.SetActive(state);
        m_RightArrow.SetActive(state);
        if (state)
        {
            bool flag = false;
            if (m_PetSeq == 0)
            {
                m_LeftArrow.SetActive(false);
                flag = !flag;
            }

            if (m_PetSeq == m_PetIds.Count - 1)
            {
                m_RightArrow.SetActive(false);
                flag = !flag;
            }

            if (flag)
            {
                // Stops the running fade actions, resets alpha to 1 and starts the fade again, so
                // the arrow that remains visible starts from full opacity.
                iAction.ClearAction(m_LeftArrow.transform.Find("Background").gameObject, false);
                iAction.ClearAction(m_RightArrow.transform.Find("Background").gameObject, false);
                m_LeftArrow.transform.Find("Background").GetComponent<UISprite>().alpha = 1;
                m_RightArrow.transform.Find("Background").GetComponent<UISprite>().alpha = 1;
                NGuiHelper.SetArrowFade(m_LeftArrow);
                NGuiHelper.SetArrowFade(m_RightArrow);
            }
        }
    }

    /// <summary>
    /// Left pivot and left alignment with ResizeFreely, so the label grows to the right from a
    /// fixed left edge as its text changes.
    /// </summary>
    void SetUILabel(UILabel uiLabel)
    {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Left;
        uiLabel.alignment = NGUIText.Alignment.Left;
    }

    /// <summary>
    /// Same as SetUILabel but centred, so the name and title stay centred on their anchor as the
    /// text length changes.
    /// </summary>
    void SetUILabel2(UILabel uiLabel)
    {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Center;
        uiLabel.alignment = NGUIText.Alignment.Center;
    }

    /// <summary>
    /// Swaps the panel depths of this panel and the hero circle, then puts the top bar one above
    /// this panel's original depth. Example: this panel at 5 and the circle at 8 end as 8 and 5,
    /// with the top bar at 6.
    /// </summary>
    void Start()
    {
        int temp = GetComponent<UIPanel>().depth;
        GetComponent<UIPanel>().depth = m_uiHeroCircle.GetComponent<UIPanel>().depth;
        m_uiHeroCircle.GetComponent<UIPanel>().depth = temp;
        NGuiHelper.SetArrowFade(m_LeftArrow);
        NGuiHelper.SetArrowFade(m_RightArrow);

        // Both effect loads finish asynchronously. Until their callbacks run, m_SpriteEffectObjs
        // is empty and m_RareUpEffect is null, so MakePetAim and RareUpAim depend on them having
        // completed.
        CreateSpriteEffect();
        CreateRareUpEffect();
        m_uiTopControl.GetComponent<UIPanel>().depth = temp + 1;
    }

    /// <summary>
    /// Loads the rank-up effect at model_pos. The callback destroys any earlier effect root, turns
    /// off the light bundled with the effect and keeps the effect hidden until RareUpAim.
    /// </summary>
    private void CreateRareUpEffect()
    {
        m_ModelSourceList2.Clear();

        UICommon.UI3DData data2 = new UICommon.UI3DData();
        data2.ModelPath = "Prefabs/Cutscenes/Jinjie/effect_jinjie";
        data2.Pos = transform.Find("info/model_pos").position;
        data2.Z = 120.0f;
        data2.Rot = new Vector3(0, -60, 0);
        data2.IsLoop = false;
        data2.name = "rareUpEffect";
        data2.ActionName = new List<string>();
        m_ModelSourceList2.Add(data2);

        UICommon.CreateUI3DModel(m_ModelSourceList2, this, (GameObject obj) =>
        {
            Destroy(m_RareUpEffectParent);
            m_RareUpEffectParent = obj;
            this.m_RareUpEffect = obj.transform.Find("rareUpEffect").gameObject;
            
            (obj.transform.Find("Directional light")).GetComponent<Light>().enabled = false;
            
            m_RareUpEffect.SetActive(false);
        });
        
    }
    
    /// <summary>
    /// Turning the effect off and then on re-enables it, even while it is already showing.
    /// CreateRareUpEffect's callback must have run first, or m_RareUpEffect is null.
    /// </summary>
    public void RareUpAim()
    {
        m_RareUpEffect.SetActive(false);
        m_RareUpEffect.SetActive(true);
    }

    /// <summary>
    /// Clones obj under the same parent, with unit scale at the given local position. It makes the
    /// skill tab and the extra flying soul-stone copies.
    /// </summary>
    GameObject createObj(GameObject obj, Vector3 pos)
    {
        GameObject newObj = Instantiate(obj);
        newObj.transform.parent = obj.transform.parent;
        newObj.transform.localScale = new Vector3(1f, 1f, 1f);
        newObj.transform.localPosition = pos;

        return newObj;
    }
    
    /// <summary>
    /// Loads three effects, named s1, s2 and s3 under one parent. The callback collects s1 and s2,
    /// adds four clones of s2 and then s3, giving indices 0, 1–5 and 6 for MakePetAim. All seven
    /// start hidden.
    /// </summary>
    void CreateSpriteEffect()
    {
        List<UICommon.UI3DData> modelSourceList = new List<UICommon.UI3DData>();
        
        //1
        UICommon.UI3DData data1 = new UICommon.UI3DData(); //灵魂石粒子效果
        data1.ModelPath = "Prefabs/Effects/UI/effect_uiyingxiongsuipian_lizi";
        data1.Pos = new Vector3(0f, 0f, 0f);
        data1.IsLoop = false;
        data1.Z = 17.23543f;
        data1.Rot = new Vector3(0f, 0f, 0f);
        data1.name = "s1";
        data1.ActionName = new List<string>();
        
        //2
        UICommon.UI3DData data2 = new UICommon.UI3DData();
        data2.ModelPath = "Prefabs/Effects/UI/effect_uiyingxiongsuipian_fly";
        data2.Pos = new Vector3(0f, 0f, 0f);
        data2.IsLoop = false;
        data2.Z = 17.23543f;
        data2.Rot = new Vector3(0f, 0f, 0f);
        data2.name = "s2";
        data2.ActionName = new List<string>();

        //3
        UICommon.UI3DData data3 = new UICommon.UI3DData();
        data3.ModelPath = "Prefabs/Effects/UI/effect_uiyingxiongsuipian_baozha";
        data3.Pos = new Vector3(0f, 0f, 0f);
        data3.IsLoop = false;
        data3.Z = 17.23543f;
        data3.Rot = new Vector3(0f, 0f, 0f);
        data3.name = "s3";
        data3.ActionName = new List<string>();

        modelSourceList.Add(data1);
        modelSourceList.Add(data2);
        modelSourceList.Add(data3);
        
        UICommon.CreateUI3DExpEffect(modelSourceList, this, null, (GameObject obj) =>
        {
            GameObject parentObj = obj.transform.parent.gameObject;
            // j = 0 and 1 pick s1 and s2, so s2 lands at index 1 and is the template for the
            // clones below.
            for(int j = 0; j < 2; j++)
            {
                m_SpriteEffectObjs.Add(parentObj.transform.Find("s" + (j + 1)).gameObject);
            }
            
            // Four clones plus the original s2 give five flying copies, matching the five spline
            // offsets in MakePetAim.
            m_SpriteEffectObjs.Add(createObj(m_SpriteEffectObjs[1], m_SpriteEffectObjs[1].transform.localPosition));
            m_SpriteEffectObjs.Add(createObj(m_SpriteEffectObjs[1], m_SpriteEffectObjs[1].transform.localPosition));
            m_SpriteEffectObjs.Add(createObj(m_SpriteEffectObjs[1], m_SpriteEffectObjs[1].transform.localPosition));
            m_SpriteEffectObjs.Add(createObj(m_SpriteEffectObjs[1], m_SpriteEffectObjs[1].transform.localPosition));
            
            m_SpriteEffectObjs.Add(parentObj.transform.Find("s3").gameObject);
            
            for (int i = 0; i < m_SpriteEffectObjs.Count; i++)
            {
                m_SpriteEffectObjs[i].SetActive(false);
            }
            
            UICommon.Set3DLayerNpc(parentObj);
        });
    }


    /// <summary>
    /// Sends the whole PlayerData.PetLineup; callers write slot 0 before calling. On success it
    /// applies item changes and shows a hint chosen by whether slot 0 now holds a pet. It also sets
    /// the Pet3 user flag when player flag 27 is not yet set. Failed transport and error replies
    /// are only logged, and the lineup and buttons stay as the caller set them.
    /// </summary>
    private void PetOnBattle()
    {
        HttpCmd cmd = HttpCmd.CmdPetOnBattle(GameJson.ToJson(PlayerData.PetLineup));
        // Runs on UIManager's coroutine host rather than on this panel, so the reply is handled
        // independently of this panel's lifetime.
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("MakePet: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_Common res = GameJson.ToObject<PELVATIA_Common>(strJson);
                if (res.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(res.ItemChange, strJson);
                    tbl_PetAttr tblPetAttr = GameData.GetPetAttrInfo(m_Pet.id);

                    // Slot 0 holds a pet index after a guard press and 0 after a rest press, which
                    // selects the "protecting" or "go rest" text.
                    if (PlayerData.PetLineup[0] > 0)
                    {
                        UI_Tips.MessageHint(null, tblPetAttr.Name + GameData.GetLocalText("UI_PetDetail", "ProtectingYou"));
                    }
                    else
                    {
                        UI_Tips.MessageHint(null, tblPetAttr.Name + GameData.GetLocalText("UI_PetDetail", "GoRest"));
                    }
                    if (!PlayerData.GetFlagValue(27))
                    {
                        UserData.SetUserData((int)GameFlags.Pet3, true);
                    }
                }
                else
                {
                    Debug.Log(res.err);
                }
            }
        }));
    }

    /// <summary>
    /// Leaves through UIManager.ReturnLastUI. When the level-up page shows its "quxiaobaocun"
    /// child, a confirm dialog opens first, and the panel leaves only from the dialog's confirm
    /// callback. The back button and the escape key both come here.
    /// </summary>
    private void returnBack()
    {
        if (m_uiLvUp != null && m_uiLvUp.transform.Find("quxiaobaocun").gameObject.activeInHierarchy)
        {
            UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_PetDetail", "IsBackTitle"), GameData.GetLocalText("UI_PetDetail", "Des"),
                GameData.GetLocalText("UI_PvPDailyReward", "Confirm"), delegate()
                {
                    UIManager.ReturnLastUI(this, null, true);
                });
        }
        else
        {
            UIManager.ReturnLastUI(this, null, true);
        }
    }

    /// <summary>
    /// Each frame it registers the escape callback again and keeps the model idle when no clip
    /// plays. It hides model, stars and state label while an overlay dialog is up. During star-up
    /// it keeps the bar label in step with the bar's current width.
    /// </summary>
    void Update()
    {
        UIManager.SetEscapeCallback<UI_PetDetail>(delegate() {

            returnBack();

        });

        if (m_3DPetParent != null)
        {

            // Tap clips play with WrapMode.Once. When one ends, "stand" restarts with looping.
            if (!m_3DPet.animation.isPlaying)
            {
                m_3DPet.animation.Play("stand");
                m_3DPet.animation.wrapMode = WrapMode.Loop;
            }

            // && binds tighter than ||, so the food list counts only when it exists and is active
            // in the hierarchy. Each of the other three dialogs counts as soon as it exists.
            if (UIManager.UIExist<UI_PetFoodList>() && transform.parent.Find("UI_PetFoodList").gameObject.activeInHierarchy
                || UIManager.UIExist<UI_PetSkillChange>()
                || UIManager.UIExist<UI_ChangeSkillName>()
                || UIManager.UIExist<UI_BattleChooseLv3>()
               )
            {
                m_3DPetParent.SetActive(false);
                m_uiLabelState.gameObject.SetActive(false);
                m_StarObj.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                // Shown again once the overlays are gone; the state label returns only when the
                // pet is on guard.
                if (!m_3DPetParent.activeInHierarchy)
                {
                    m_3DPetParent.SetActive(true);
                    m_StarObj.transform.parent.gameObject.SetActive(true);
                    if (m_IsOnTeam)
                        m_uiLabelState.gameObject.SetActive(true);
                }
            }
        }

        if (m_StarUpAim)
        {
            if (m_uiSprEvolutionBar != null)
            {
                GameObject barPosObj = m_uiSprEvolutionBar.transform.Find("pos").gameObject;
                // X is the bar's displayed width in the bar's parent units: sprite width times its
                // x scale.
                float X = m_uiSprEvolutionBar.width * m_uiSprEvolutionBar.transform.localScale.x;
                barPosObj.transform.localPosition = new Vector3(X, 0, 0);
                m_SpriteEffectObjs[0].transform.position = barPosObj.transform.position;
                // The shown count falls as X falls: have − (int)(((208 − X) / 208) × need).
                // Example: X = 52, need 20, have 25 gives (156 / 208) × 20 = 15, so the label
                // reads "10 / 20".
                m_uiLabelEvolutionCount.text = (this.m_CurSpriteNum - (int)(((208 - X) / 208.0f) * m_CurNeedSpriteNum)) + " / " + m_CurNeedSpriteNum;
            }
        }
    }

    /// <summary>
    /// Destroys the previous call's star clones. For counts up to 5 it builds five slots, lit for
    /// the first starNum and empty for the rest; above 5 the row stays empty. Each call passes the
    /// row to the curtain layer.
    /// </summary>
    void InitStarData(int starNum)
    {
        for (int i = 0; i < m_StarObjList.Count; ++i)
        {
            Destroy(m_StarObjList[i]);
        }

        m_StarObjList.Clear();

        if (starNum <= 5)
        {
            for (int i = 0; i < 5; ++i)
            {
                GameObject createObj = null;
                if (i < starNum)
                {
                    createObj = Instantiate(m_StarObj);
                }
                else
                {
                    createObj = Instantiate(m_StarBg);
                }

                createObj.transform.parent = m_StarObj.transform.parent;
                createObj.transform.localScale = new Vector3(1, 1, 1);
                // Slot i sits (4 − i) steps from star_pic, so slot 0 is four steps away and slot 4
                // sits on star_pic itself. Lit stars therefore fill from the far end.
                createObj.transform.localPosition = m_StarObj.transform.localPosition + (4 - i) * m_StarOffset;
                createObj.SetActive(true);
                m_StarObjList.Add(createObj);
            }
        }

        UICommon.SetGameObjToCurtain(m_StarObj.transform.parent.gameObject);
    }
    
    /// <summary>
    /// Entry point: stores the tab to open, rebuilds m_PetIds from the current pet list and then
    /// shows petId. The tab is stored before Init because Init chooses which page to open from
    /// m_BtnIndex.
    /// </summary>
    public void InitUI(int petId, int btnIndex = 0)
    {
        m_BtnIndex = btnIndex;
        List<PetInfo> petInfoList = HeroWrapper.GetPetInfoListWithoutSprite();
        m_PetIds.Clear();
        for (int i = 0; i < petInfoList.Count; i++)
        {
            m_PetIds.Add(petInfoList[i].m_NTM_Pet.id);
        }

        Init(petId);
    }

    /// <summary>
    /// Repaints the whole panel for petId and reopens the current tab. The arrows, star-up and
    /// get-path callbacks call it again, so each repaint reads fresh data from HeroWrapper,
    /// ItemWrapper and PlayerData.
    /// </summary>
    void Init(int petId)
    {
        m_Pet = HeroWrapper.GetPetByID(petId);
        UIPoint.CreateIdObj(m_Pet.id);
        tbl_PetAttr tbl_pet = GameData.GetPetAttrInfo(m_Pet.id);

        m_LeftArrow.SetActive(true);
        m_RightArrow.SetActive(true);
        // When petId is missing from m_PetIds this gives -1. Neither end check then matches, and
        // both arrows stay visible.
        m_PetSeq = m_PetIds.IndexOf(petId);
        m_PetId = petId;
        // Example with three pets: at index 0 only the left arrow hides, flag becomes true and the
        // fades restart. With one pet both arrows hide and flag is flipped twice, back to false.
        bool flag = false; //只有当前界面可以跳转到1、宠物第一个  2、宠物最后一个
        if (m_PetSeq == 0)
        {
            m_LeftArrow.SetActive(false);
            flag = !flag;
        }
        
        if (m_PetSeq == m_PetIds.Count - 1)
        {
            m_RightArrow.SetActive(false);
            flag = !flag;
        }
        
        if (flag)
        {
            iAction.ClearAction(m_LeftArrow.transform.Find("Background").gameObject, false);
            iAction.ClearAction(m_RightArrow.transform.Find("Background").gameObject, false);
            m_LeftArrow.transform.Find("Background").GetComponent<UISprite>().alpha = 1;
            m_RightArrow.transform.Find("Background").GetComponent<UISprite>().alpha = 1;
            NGuiHelper.SetArrowFade(m_LeftArrow);
            NGuiHelper.SetArrowFade(m_RightArrow);
        }

        //等级
        m_uiLabelLevel.text = "Lv." + m_Pet.level;
        //战力
        m_uiLabelCombat.text = GameData.GetLocalText("UI_PetDetail", "power") + HeroWrapper.GetPetCombatPower(m_Pet);

        SetPetRareLabel();

        //进化数量
        m_CurSpriteNum = ItemWrapper.GetItemCount(tbl_pet.SpiritID); ;
        // The evolution cost is looked up for the pet's current star count, so it changes after
        // every star-up.
        m_CurNeedSpriteNum = HeroWrapper.FindHeroEvoCost(m_Pet.id, m_Pet.Star);
        // At 10 stars the count text becomes the max message, and both the evolution button group
        // and the soul-stone plus button are hidden.
        if (m_Pet.Star == 10) // 满星
        {
            m_uiLabelEvolutionCount.text = GameData.GetLocalText("UI_PetDetail", "evolutionMax");
            m_BtnEvo.transform.parent.gameObject.SetActive(false);
            m_BtnAddSoulStone.SetActive(false);
        }
        else
        {
            m_uiLabelEvolutionCount.text = m_CurSpriteNum + " / " + m_CurNeedSpriteNum;
            m_BtnEvo.transform.parent.gameObject.SetActive(true);
            m_BtnAddSoulStone.SetActive(true);
        }

        // PetLineup stores pet index values rather than ids, so membership is tested with
        // m_Pet.index.
        m_IsOnTeam = PlayerData.PetLineup.Contains(m_Pet.index);
        //是否上阵
        m_uiLabelState.gameObject.SetActive(m_IsOnTeam);
        if (m_IsOnTeam)
        {
            m_uiLabelEnterTeam.text = GameData.GetLocalText("UI_PetDetail", "rest");
            m_BtnOff.SetActive(true);
            m_BtnPetEnterTeam.SetActive(false);
        }
        else
        {
            m_uiLabelEnterTeam.text = GameData.GetLocalText("UI_PetDetail", "guard");
            m_BtnOff.SetActive(false);
            m_BtnPetEnterTeam.SetActive(true);
        }

        //计算进度条长度比列 
        NGuiHelper.SetSpriteWidth(m_uiSprEvolutionBar, (int)(m_BarWidth * Mathf.Min((float)m_CurSpriteNum / (float)m_CurNeedSpriteNum, 1.0f)), 30);

        //设置星数
        InitStarData(m_Pet.Star);

        // Create3DModel returns early when the model for this pet is already loaded, so repaints
        // after star-up or get-path keep the same model.
        Create3DModel();

        // Indices 0–2 map to the two tabs and the guard button. Any other value leaves m_Btn as it
        // was.
        if (m_BtnIndex == 0)
            m_Btn = m_BtnPetLvUp;
        else if (m_BtnIndex == 1)
            m_Btn = m_BtnPetSkill;
        else if (m_BtnIndex == 2)
            m_Btn = m_BtnPetEnterTeam;

        // m_Btn and m_BtnIndex already hold the target here. ResetPage therefore hides that page
        // through SetLastBtn, and SetCurBtn shows it again with the new pet's data; this is how
        // the arrows refresh an open tab.
        ResetPage(m_Btn, m_BtnIndex);
    }

    /// <summary>
    /// Undoes the selection of the current m_Btn. Tabs 0 and 1 get the unselected sprite back and
    /// are re-enabled, and the page for the index is hidden. Index 2 has no page and no sprite
    /// change. Nothing happens while m_Btn is null.
    /// </summary>
    void SetLastBtn()
    {
        if (m_Btn == null)
        {
            return;
        }

        if (m_BtnIndex < 2)
        {
            m_Btn.GetComponent<UIButton>().normalSprite = "biaoqian2@button";
            m_Btn.GetComponent<UIButton>().enabled = true;
        }

        switch (m_BtnIndex)
        {
            case 0:
                if (m_uiLvUp != null)
                    m_uiLvUp.gameObject.SetActive(false);
                break;
            case 1:
                if (m_uiEvo != null)
                    m_uiEvo.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Marks the current tab selected by giving it the "biaoqian1@button" sprite and disabling it,
    /// then shows its page: the level-up page for 0 and UI_PetEvo for 1. Pages are created on first
    /// use; later calls reactivate them and re-initialise them with m_Pet.id.
    /// </summary>
    void SetCurBtn(Action callback = null)
    {
        if (m_Btn == null)
        {
            return;
        }

        if (m_BtnIndex < 2)
        {
            m_Btn.GetComponent<UIButton>().normalSprite = "biaoqian1@button";
            m_Btn.GetComponent<UIButton>().enabled = false;
        }

        switch (m_BtnIndex)
        {
            case 0:
                if (m_uiLvUp == null)
                {
                    // The page is fetched and initialised only after its resources finish loading.
                    // The callback reads m_Pet at that moment, so if the arrows change the pet in
                    // the meantime, the newer pet is used.
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_PetPage.GetResName(), delegate()
                    {
                        m_uiLvUp = UIManager.GetPetPage();
                        m_uiLvUp.InitData(m_Pet.id);
                    }));
                }
                else
                {
                    m_uiLvUp.gameObject.SetActive(true);
                    m_uiLvUp.InitData(m_Pet.id);
                }
                break;
            case 1:
                if (m_uiEvo == null)
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_PetEvo.GetResName(), delegate()
                    {
                        m_uiEvo = UIManager.GetPetEvo();
                        m_uiEvo.InitData(m_Pet.id);
                    }));
                }
                else
                {
                    m_uiEvo.gameObject.SetActive(true);
                    m_uiEvo.InitData(m_Pet.id);
                }

                break;
        }
    }

    void ResetPage(GameObject obj, int index, Action callback = null)
    {
        SetLastBtn();
        // The order matters: SetLastBtn must see the old m_Btn and m_BtnIndex to deselect and hide
        // the old page before both are overwritten and the new tab is selected.
        m_BtnIndex = index;
        m_Btn = obj;
        SetCurBtn(callback);


    }

    /// <summary>
    /// Dragging on the model background spins the model about Y by minus the horizontal drag delta:
    /// a drag of 30 to the right subtracts 30 degrees.
    /// </summary>
    void BtnDrag(GameObject go, Vector2 delta)
    {
        if (go == m_3DPetBg)
        {
            if (m_3DPetParent != null)
            {
                m_3DPet.transform.localEulerAngles = m_3DPet.transform.localEulerAngles + new Vector3(0, -delta.x, 0);
            }
        }
    }

    /// <summary>
    /// Runs when evolution is pressed without enough stones. It shows a hint, waits 0.5 s, then
    /// opens the get-path panel for the pet and writes this panel's name to
    /// BattleBackConfigInfo.backUIName. The second callback given to InitData repaints through Init
    /// and reloads the get-path resources.
    /// </summary>
    IEnumerator SpriteNoEnough()
    {
        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_PetDetail", "soulStoneNotEnough"));
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(
            UICommon.LoadUIRes(UI_HeroGetPath.GetResName(), delegate()
                {
                    BattleBackConfigInfo.backUIName = "UI_PetDetail";
                    UIManager.GetHeroGetPath()
                    .InitData(m_Pet.id, delegate ()
                    {
                        return;
                    }, delegate()
                    {
                        Init(m_Pet.id);
                        StartCoroutine(UICommon.LoadUIRes(UI_HeroGetPath.GetResName(), delegate ()
                        {
                            return;
                        }));
                    });
                })
        );
    }

    /// <summary>
    /// Sets the guard state without a server call. It toggles the state label and swaps the guard
    /// and rest buttons along with the label text, matching what Init does.
    /// </summary>
    public void RefreshLineUpBtn(bool isOn)
    {
        m_IsOnTeam = isOn;
        m_uiLabelState.gameObject.SetActive(m_IsOnTeam);
        if (m_IsOnTeam)
        {
            m_uiLabelEnterTeam.text = GameData.GetLocalText("UI_PetDetail", "rest");
            m_BtnOff.SetActive(true);
            m_BtnPetEnterTeam.SetActive(false);
        }
        else
        {
            m_uiLabelEnterTeam.text = GameData.GetLocalText("UI_PetDetail", "guard");
            m_BtnOff.SetActive(false);
            m_BtnPetEnterTeam.SetActive(true);
        }
    }

    /// <summary>
    /// Single handler for every button. Presses are ignored during the star-up animation and while
    /// the level-up page reports m_IsMoveAim. While the level-up page shows "quxiaobaocun", presses
    /// other than back, guard, rest and the model background wait for a confirm dialog; the rest
    /// run at once.
    /// </summary>
    void BtnClick(GameObject button)
    {
        if (m_StarUpAim)
        {
            return;
        }

        if (m_uiLvUp != null)
        {
            if (m_uiLvUp.m_IsMoveAim)
            {
                return;
            }
        }

        if (m_uiLvUp != null && m_uiLvUp.transform.Find("quxiaobaocun").gameObject.activeInHierarchy)
        {
            // These four skip the dialog. Back still asks through returnBack, and guard, rest and
            // model taps run immediately in the branch below.
            if (button != m_BtnBack && button != m_BtnPetEnterTeam && button != m_BtnOff && button != m_3DPetBg)
            {
                // The branches inside this callback run only after the player confirms the dialog.
                UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_PetDetail", "IsBackTitle"), GameData.GetLocalText("UI_PetDetail", "Des"),
                    GameData.GetLocalText("UI_PvPDailyReward", "Confirm"), delegate()
                    {
                        if (button == m_BtnBack)
                        {
                            returnBack();
                        }
                        else if (button == m_BtnPetLvUp)
                        {
                            // The unselected sprite name tells whether the tab is already open, so
                            // pressing the open tab does nothing.
                            if (m_BtnPetLvUp.GetComponent<UIButton>().normalSprite.Equals("biaoqian2@button"))
                            {
                                ResetPage(m_BtnPetLvUp, 0);
                            }
                        }
                        else if (button == m_BtnPetSkill)
                        {
                            if (m_BtnPetSkill.GetComponent<UIButton>().normalSprite.Equals("biaoqian2@button"))
                            {
                                ResetPage(m_BtnPetSkill, 1);
                            }
                        }
                        else if (button == m_BtnPetEnterTeam || button == m_BtnOff)
                        {
                            // Membership is read fresh on every press. Guarding writes this pet's
                            // index into slot 0, replacing whatever pet was there, and resting
                            // writes 0. Buttons and the state label switch at once, before the
                            // server replies.
                            m_IsOnTeam = PlayerData.PetLineup.Contains(m_Pet.index);
                            if (!m_IsOnTeam)
                            {
                                PlayerData.PetLineup[0] = m_Pet.index;
                                PetOnBattle();
                                m_uiLabelEnterTeam.text = GameData.GetLocalText("UI_PetDetail", "rest");
                                m_BtnOff.SetActive(true);
                                m_BtnPetEnterTeam.SetActive(false);
                                m_uiLabelState.gameObject.SetActive(true);

                            }
                            else
                            {
                                PlayerData.PetLineup[0] = 0;
                                PetOnBattle();
                                m_uiLabelEnterTeam.text = GameData.GetLocalText("UI_PetDetail", "guard");
                                m_BtnOff.SetActive(false);
                                m_BtnPetEnterTeam.SetActive(true);
                                m_uiLabelState.gameObject.SetActive(false);
                            }
                        }
                        else if (button == m_BtnEvo)
                        {
                            // At 5 stars a "level max" hint is shown and no request is sent.
                            if (this.m_Pet.Star == 5)
                            {
                                UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_PetDetail", "lvMax"));
                                return;
                            }
                            // Below the evolution cost the hint and get-path flow run; at or above
                            // it the star-up request goes out.
                            if (m_CurSpriteNum < m_CurNeedSpriteNum)
                            {
                                StartCoroutine(SpriteNoEnough());
                            }
                            else
                            {
                                StarUpgrade();
                            }
                        }
                        else if (button == m_BtnAddSoulStone)
                        {
                            // Opens the get-path panel for the pet's soul-stone item (SpiritID).
                            // The first callback adds this panel back through UIManager.AddLastUI;
                            // the second repaints through Init and reloads the get-path resources.
                            StartCoroutine(UICommon.LoadUIRes(UI_HeroGetPath.GetResName(), delegate ()
                                {
                                    UIManager.GetHeroGetPath()
                                    .InitData(GameData.GetPetAttrInfo(m_Pet.id).SpiritID, delegate()
                                    {
                                        UIManager.AddLastUI<UI_PetDetail>();
                                    }, delegate () 
                                    {
                                        Init(m_Pet.id);
                                        StartCoroutine(UICommon.LoadUIRes(UI_HeroGetPath.GetResName(), delegate ()
                                        {
                                            return;
                                        }));
                                    });
                                })
                            );
                        }
                        else if (button == m_3DPetBg)
                        {
                            // Model tap: with no clips nothing happens, and a single clip always
                            // replays. Otherwise indices are drawn until one differs from the last
                            // pick, so two taps in a row never repeat a clip; with two or more
                            // clips the loop ends once a different index comes up.
                            if (m_AnimationNameList.Count == 0)
                            {
                                return;
                            }
                            if (m_AnimationNameList.Count == 1)
                            {
                                m_AnimIndex = 0;
                            }
                            else
                            {
                                while (true)
                                {
                                    int index = UnityEngine.Random.Range(0, m_AnimationNameList.Count);
                                    if (index != m_AnimIndex)
                                    {
                                        m_AnimIndex = index;
                                        break;
                                    }
                                }
                            }
                            // PlayQueued waits for the current clip to end. WrapMode.Once lets
                            // Update's not-playing check return the model to "stand" afterwards.
                            m_3DPet.animation.PlayQueued(m_AnimationNameList[m_AnimIndex]);
                            m_3DPet.animation.wrapMode = WrapMode.Once;
                        }
                        else if (button == m_LeftArrow)
                        {
                            // The arrows are hidden at the ends of the list, so m_PetSeq − 1 and
                            // m_PetSeq + 1 stay in range whenever an arrow can be pressed.
                            Init(m_PetIds[m_PetSeq - 1]);
                        }
                        else if (button == m_RightArrow)
                        {
                            Init(m_PetIds[m_PetSeq + 1]);
                        }
                        else if (button == m_BtnChangeName)
                        {
                            // Loads the rename dialog and shows it on the curtain layer, with the
                            // name the panel displays passed as the previous name. On submit it
                            // sends CmdChangePetName with the pet index and the new value.
                            StartCoroutine(UICommon.LoadUIRes(UI_ChangeSkillName.GetResName(), delegate ()
                                {
                                    // The table name from tbl_PetAttr goes to InitData, separately
                                    // from the displayed name passed to SetLastName.
                                    tbl_PetAttr tblPet = GameData.GetPetAttrInfo(m_Pet.id);
                                    string name = tblPet.Name;
                                    UI_ChangeSkillName uiChangeSkillName = UIManager.GetChangeSkillName();
                                    UICommon.SetUILayerCurtain(uiChangeSkillName.gameObject);
                                    uiChangeSkillName.SetLastName(ResWrapper.GetName(m_Pet.id));
                                    uiChangeSkillName.InitData(GameData.GetLocalText("UI_PetDetail", "modifyPetName"), name, m_Pet.id, delegate(string value)
                                        {
                                            HttpCmd cmd = HttpCmd.CmdChangePetName(m_Pet.index, value);
                                            StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
                                            {
                                                Debug.Log("ChangeSkillName: " + strJson);
                                                if (ret == HttpResult.Success)
                                                {
                                                    var res = GameJson.ToObject<PELVATIA_PetInfo>(strJson);
                                                    // Only a successful reply refreshes the name label,
                                                    // tells the level-up page and closes the dialog.
                                                    // Failures are logged and the dialog stays open.
                                                    if (res.rt == (int)HttpResult.Success)
                                                    {
                                                        PlayerData.UpdateItemChange(res.ItemChange, strJson);
                                                        SetPetRareLabel();
                                                        if (m_uiLvUp != null)
                                                        {
                                                            m_uiLvUp.ChangeName();
                                                        }
                                                        UIManager.DestroyChangeSkillName();
                                                    }
                                                    else
                                                    {
                                                        Debug.Log(res.err);
                                                    }
                                                }
                                            }));
                                        });
                                })
                            );

                        }
                        

                    }, null);

            }
            else
            {
                // Reached while the level-up page shows "quxiaobaocun" but the press is back,
                // guard, rest or a model tap, so no confirm dialog is shown.
                if (button == m_BtnBack)
                {
                returnBack();
                    
                }
                else if (button == m_BtnPetLvUp)
                {
                    if (m_BtnPetLvUp.GetComponent<UIButton>().normalSprite.Equals("biaoqian2@button"))
                    {
                        ResetPage(m_BtnPetLvUp, 0);
                    }
                }
                else if (button == m_BtnPetSkill)
                {
                    if (m_BtnPetSkill.GetComponent<UIButton>().normalSprite.Equals("biaoqian2@button"))
                    {
                        ResetPage(m_BtnPetSkill, 1);
                    }
                }
                else if (button == m_BtnPetEnterTeam || button == m_BtnOff)
                {
                    // PetLineup[0] is the only slot this panel writes, whatever the length of the
                    // lineup.
                    m_IsOnTeam = PlayerData.PetLineup.Contains(m_Pet.index);
                    if (!m_IsOnTeam)
                    {
                        PlayerData.PetLineup[0] = m_Pet.index;
                        PetOnBattle();
                        m_uiLabelEnterTeam.text = GameData.GetLocalText("UI_PetDetail", "rest");
                        m_BtnOff.SetActive(true);
                        m_BtnPetEnterTeam.SetActive(false);
                        m_uiLabelState.gameObject.SetActive(true);

                    }
                    else
                    {
                        PlayerData.PetLineup[0] = 0;
                        PetOnBattle();
                        m_uiLabelEnterTeam.text = GameData.GetLocalText("UI_PetDetail", "guard");
                        m_BtnOff.SetActive(false);
                        m_BtnPetEnterTeam.SetActive(true);
                        m_uiLabelState.gameObject.SetActive(false);
                    }

                }
                else if (button == m_BtnEvo)
                {
                    if (this.m_Pet.Star == 5)
                    {
                        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_PetDetail", "lvMax"));
                        return;
                    }
                    if (m_CurSpriteNum < m_CurNeedSpriteNum)
                    {

                        StartCoroutine(SpriteNoEnough());
                    }
                    else
                    {
                        StarUpgrade();
                    }
                }
                else if (button == m_BtnAddSoulStone)
                {
                    
                    StartCoroutine(UICommon.LoadUIRes(UI_HeroGetPath.GetResName(), delegate ()
                        {
                            UIManager.GetHeroGetPath()
                            .InitData(GameData.GetPetAttrInfo(m_Pet.id).SpiritID, delegate ()
                            {
                                UIManager.AddLastUI<UI_PetDetail>();
                                
                            }, delegate () 
                            {
                                // Repainting with Init after the get-path panel picks up any
                                // change in the soul-stone count.
                                Init(m_Pet.id);
                                StartCoroutine(UICommon.LoadUIRes(UI_HeroGetPath.GetResName(), delegate ()
                                {
                                    return;
                                }));
                            });
                        })
                    );
                }
                else if (button == m_3DPetBg)
                {
                    if (m_AnimationNameList.Count == 0)
                    {
                        return;
                    }
                    if (m_AnimationNameList.Count == 1)
                    {
                        m_AnimIndex = 0;
                    }
                    else
                    {
                        while (true)
                        {
                            int index = UnityEngine.Random.Range(0, m_AnimationNameList.Count);
                            if (index != m_AnimIndex)
                            {
                                m_AnimIndex = index;
                                break;
                            }
                        }
                    }
                    m_3DPet.animation.PlayQueued(m_AnimationNameList[m_AnimIndex]);
                    m_3DPet.animation.wrapMode = WrapMode.Once;
                }
                else if (button == m_LeftArrow)
                {
                    Init(m_PetIds[m_PetSeq - 1]);
                }
                else if (button == m_RightArrow)
                {
                    Init(m_PetIds[m_PetSeq + 1]);
                }
                else if (button == m_BtnChangeName)
                {
                    StartCoroutine(UICommon.LoadUIRes(UI_ChangeSkillName.GetResName(), delegate ()
                        {
                            tbl_PetAttr tblPet = GameData.GetPetAttrInfo(m_Pet.id);
                            string name = tblPet.Name;
                            UI_ChangeSkillName uiChangeSkillName = UIManager.GetChangeSkillName();
                            UICommon.SetUILayerCurtain(uiChangeSkillName.gameObject);
                            uiChangeSkillName.SetLastName(ResWrapper.GetName(m_Pet.id));
                            uiChangeSkillName.InitData(GameData.GetLocalText("UI_PetDetail", "modifyPetName"), name, m_Pet.id, delegate(string value)
                                {
                                    HttpCmd cmd = HttpCmd.CmdChangePetName(m_Pet.index, value);
                                    StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
                                    {
                                        Debug.Log("ChangeSkillName: " + strJson);
                                        if (ret == HttpResult.Success)
                                        {
                                            var res = GameJson.ToObject<PELVATIA_PetInfo>(strJson);
                                            if (res.rt == (int)HttpResult.Success)
                                            {
                                                PlayerData.UpdateItemChange(res.ItemChange, strJson);
                                                SetPetRareLabel();
                                                if (m_uiLvUp != null)
                                                {
                                                    m_uiLvUp.ChangeName();
                                                }
                                                UIManager.DestroyChangeSkillName();
                                            }
                                            else
                                            {
                                                Debug.Log(res.err);
                                            }
                                        }
                                    }));
                                });
                        })
                    );

                }

            }
        }
        else
        {
            // Normal path when the level-up page is not showing "quxiaobaocun": every button acts
            // directly.
            if (button == m_BtnBack)
            {
                returnBack();
            }
            else if (button == m_BtnPetLvUp)
            {
                if (m_BtnPetLvUp.GetComponent<UIButton>().normalSprite.Equals("biaoqian2@button"))
                {
                    ResetPage(m_BtnPetLvUp, 0);
                }
            }
            else if (button == m_BtnPetSkill)
            {
                if (m_BtnPetSkill.GetComponent<UIButton>().normalSprite.Equals("biaoqian2@button"))
                {
                    ResetPage(m_BtnPetSkill, 1);
                }
            }
            else if (button == m_BtnPetEnterTeam || button == m_BtnOff)
            {
                m_IsOnTeam = PlayerData.PetLineup.Contains(m_Pet.index);
                if (!m_IsOnTeam)
                {
                    // The old slot-0 pet is overwritten without a separate rest request; one
                    // PetOnBattle call sends the whole lineup.
                    PlayerData.PetLineup[0] = m_Pet.index;
                    PetOnBattle();
                    m_uiLabelEnterTeam.text = GameData.GetLocalText("UI_PetDetail", "rest");
                    m_BtnOff.SetActive(true);
                    m_BtnPetEnterTeam.SetActive(false);
                    m_uiLabelState.gameObject.SetActive(true);                    
                }
                else
                {
                    PlayerData.PetLineup[0] = 0;
                    PetOnBattle();
                    m_uiLabelEnterTeam.text = GameData.GetLocalText("UI_PetDetail", "guard");
                    m_BtnOff.SetActive(false);
                    m_BtnPetEnterTeam.SetActive(true);
                    m_uiLabelState.gameObject.SetActive(false);
                }
                
            }
            else if (button == m_BtnEvo)
            {
                if (this.m_Pet.Star == 5)
                {
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_PetDetail", "lvMax"));
                    return;
                }
                if (m_CurSpriteNum < m_CurNeedSpriteNum)
                {
                    
                    StartCoroutine(SpriteNoEnough());
                }
                else
                {
                    StarUpgrade();
                }
            }
            else if (button == m_BtnAddSoulStone)
            {
                StartCoroutine(UICommon.LoadUIRes(UI_HeroGetPath.GetResName(), delegate ()
                    {
                        UIManager.GetHeroGetPath()
                        .InitData(GameData.GetPetAttrInfo(m_Pet.id).SpiritID, delegate ()
                        {
                            UIManager.AddLastUI<UI_PetDetail>();
                        }, delegate() {
                            // Init re-reads the item count and cost, so the bar and the evolution
                            // button reflect any stones gained.
                            Init(m_Pet.id);
                            StartCoroutine(UICommon.LoadUIRes(UI_HeroGetPath.GetResName(), delegate ()
                            {
                                return;
                            }));
                        });
                    })
                );
            }
            else if (button == m_3DPetBg)
            {
                if (m_AnimationNameList.Count == 0)
                {
                    return;
                }
                if (m_AnimationNameList.Count == 1)
                {
                    m_AnimIndex = 0;
                }
                else
                {
                    while (true)
                    {
                        int index = UnityEngine.Random.Range(0, m_AnimationNameList.Count);
                        if (index != m_AnimIndex)
                        {
                            m_AnimIndex = index;
                            break;
                        }
                    }
                }
                m_3DPet.animation.PlayQueued(m_AnimationNameList[m_AnimIndex]);
                m_3DPet.animation.wrapMode = WrapMode.Once;
            }
            else if (button == m_LeftArrow)
            {
                Init(m_PetIds[m_PetSeq - 1]);
            }
            else if (button == m_RightArrow)
            {
                Init(m_PetIds[m_PetSeq + 1]);
            }
            else if (button == m_BtnChangeName)
            {
                StartCoroutine(UICommon.LoadUIRes(UI_ChangeSkillName.GetResName(), delegate ()
                    {
                        tbl_PetAttr tblPet = GameData.GetPetAttrInfo(m_Pet.id);
                        string name = tblPet.Name;
                        UI_ChangeSkillName uiChangeSkillName = UIManager.GetChangeSkillName();
                        UICommon.SetUILayerCurtain(uiChangeSkillName.gameObject);
                        uiChangeSkillName.SetLastName(ResWrapper.GetName(m_Pet.id));
                        uiChangeSkillName.InitData(GameData.GetLocalText("UI_PetDetail", "modifyPetName"), name, m_Pet.id, delegate(string value)
                            {
                                HttpCmd cmd = HttpCmd.CmdChangePetName(m_Pet.index, value);
                                // Started on this panel, so the rename reply is handled only while
                                // the panel's GameObject exists; Unity stops a MonoBehaviour's
                                // coroutines when its object is destroyed.
                                StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
                                {
                                    Debug.Log("ChangeSkillName: " + strJson);
                                    if (ret == HttpResult.Success)
                                    {
                                        var res = GameJson.ToObject<PELVATIA_PetInfo>(strJson);
                                        if (res.rt == (int)HttpResult.Success)
                                        {
                                            PlayerData.UpdateItemChange(res.ItemChange, strJson);
                                            SetPetRareLabel();
                                            if (m_uiLvUp != null)
                                            {
                                                m_uiLvUp.ChangeName();
                                            }
                                            UIManager.DestroyChangeSkillName();
                                        }
                                        else
                                        {
                                            Debug.Log(res.err);
                                        }
                                    }
                                }));
                            });
                    })
                );

            }
        }
        
    }

    /// <summary>
    /// Sends the star-up request for the pet index. On success it sets m_StarUpAim first, which
    /// blocks input, applies the item changes, re-reads m_Pet and starts MakePetAim. Failures are
    /// logged only, with the panel unchanged.
    /// </summary>
    void StarUpgrade()
    {
        HttpCmd cmd = HttpCmd.CmdPetStarUpgrade(m_Pet.index);
        StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("StarUpgrade: " + strJson);
            if (ret == HttpResult.Success)
            {
                var res = GameJson.ToObject<PELVATIA_EquipBadge>(strJson);
                if (res.rt == (int)HttpResult.Success)
                {
                    m_StarUpAim = true;
                    PlayerData.UpdateItemChange(res.ItemChange, strJson);

                    // m_Pet is read again after UpdateItemChange, so the congratulation text, the
                    // success dialog and the final Init see the new star count.
                    m_Pet = HeroWrapper.GetPetByID(m_Pet.id);
                    
                    StartCoroutine(MakePetAim());
                    
                    if(UIManager.UIExist<UI_PetEvo>())
                    {
                    }
                }
                else
                {
                    Debug.Log(res.err);
                }
            }
        }));
    }

    /// <summary>
    /// Plays the star-up sequence. Five copies fly for 1 s from the bar to aim_pos. After 0.3 s a
    /// width action is added to the bar, and after a further 0.5 s the burst appears at the target.
    /// After 0.8 s more the bar particle and burst hide, a hint and success dialog show, Init
    /// repaints and input is re-enabled.
    /// </summary>
    IEnumerator MakePetAim()
    {
        m_SpriteEffectObjs[0].SetActive(true);
        GameObject aimObj = transform.Find("info/aim_pos").gameObject;
        Vector3 endPos = aimObj.transform.position;

        ActionSprWidthChange sprAction = new ActionSprWidthChange(0.7f, 0.0f, 30);
        
        GameObject barPosObj = m_uiSprEvolutionBar.transform.Find("pos").gameObject;
        float X = 0.0f;
        int count = 1;
        
        // One midpoint offset per flying copy; copy i uses pos[i − 1], so the five paths bend
        // differently.
        Vector3[] pos = { new  Vector3(0.2f, 0.2f, 0),
                          new  Vector3(-0.2f, 0.5f, 0),
                          new  Vector3(0.4f, -0.1f, 0),
                          new  Vector3(-0.4f, 0.4f, 0),
                          new  Vector3(-0.1f, -0.2f, 0) };
        
        for(int i = 1; i < 6; i++)
        {
            m_SpriteEffectObjs[i].SetActive(true);
            // Every copy starts from the same point, 74 units along the bar. Only the spline
            // midpoint differs between them.
            X = 74.0f;
            barPosObj.transform.localPosition = new Vector3(X, 0, 0);
            m_SpriteEffectObjs[i].transform.position = barPosObj.transform.position;
            
            Vector3 startPos = m_SpriteEffectObjs[i].transform.position;
            // Each copy follows a B-spline from its start through start plus its offset to
            // aim_pos, taking 1.0 s.
            ActionBSplineTo actionBezierTo = new ActionBSplineTo(1.0f, startPos, (startPos + pos[i-1]), endPos);

            iAction.AddAction(m_SpriteEffectObjs[i], new ActionSequence(new ActionBase[] { actionBezierTo,
                                                                                          new ActionCallback(delegate ()
                                                                                            {
                                                                                                // The callback uses the shared count, which starts
                                                                                                // at 1, not the loop variable. Each finished flight
                                                                                                // hides the next index in turn, and since all
                                                                                                // flights last the same time they finish and hide in
                                                                                                // order 1 to 5.
                                                                                                m_SpriteEffectObjs[count].SetActive(false);
                                                                                                count++;
                                                                                            })}));
        }
        
        yield return new WaitForSeconds(0.3f);
        
        // The bar action starts 0.3 s in. While it runs, Update recomputes the count label from
        // the bar's changing width.
        iAction.AddAction(m_uiSprEvolutionBar.gameObject, sprAction);
        
        yield return new WaitForSeconds(0.5f);
        
        // The burst (index 6) appears at the flight target 0.8 s after the flights began.
        m_SpriteEffectObjs[6].transform.position = endPos;
        m_SpriteEffectObjs[6].SetActive(true);

        yield return new WaitForSeconds(0.3f);


        yield return new WaitForSeconds(0.5f);
        
        m_SpriteEffectObjs[0].SetActive(false);
        m_SpriteEffectObjs[6].SetActive(false);

        UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_PetDetail", "congratulation"), ResWrapper.GetName(m_Pet.id)));

        UI_SuccessDialog3.OpenPetStarUpSuccess(m_Pet.id);

        // Init writes the label and the new bar width before m_StarUpAim is cleared, so from the
        // next frame Update stops overwriting the label.
        Init(m_Pet.id);
        m_StarUpAim = false;
    }

    /// <summary>
    /// Name text comes from ResWrapper and its colour from a rarity derived from the pet's level
    /// through UI_Pet.GetPetRareByLevel. A successful rename calls this again.
    /// </summary>
    public void SetPetRareLabel()
    {
        m_uiLabelName.text = ResWrapper.GetName(m_Pet.id);
        int rare = UI_Pet.GetPetRareByLevel(m_Pet.level);
        NGuiHelper.SetItemRareWithoutOutline(m_uiLabelName, rare);
    }

    void Create3DModel()
    {
        // The loaded model object is named after the pet id, so a matching name means this pet is
        // already shown and nothing is reloaded.
        if (m_3DPetParent != null && m_3DPet.name.Equals(m_Pet.id.ToString()))
        {
            return;
        }
        m_ModelSourceList.Clear();
        UICommon.UI3DData data1 = new UICommon.UI3DData();
        data1.ModelID = m_Pet.id;
        data1.Z = 90f;
        data1.Rot = new Vector3(0, -120, 0);
        data1.IsLoop = false;
        data1.ActionName = new List<string>();
        data1.ActionName.Add("stand");
        data1.name = m_Pet.id.ToString();
        m_ModelSourceList.Add(data1);
        
        // Until this callback runs, m_3DPetParent still holds the previous pet's model, and taps
        // and drags act on it.
        UICommon.CreatePet3DModel(m_ModelSourceList, this, delegate (GameObject obj)
        {
            Destroy(m_3DPetParent);
            m_AnimationNameList.Clear();
            m_3DPetParent = obj;
            // The model sits at "id/id" under the loaded root. The clip list is rebuilt from its
            // Animation component for the tap handler.
            m_3DPet = obj.transform.Find(m_Pet.id + "/" + m_Pet.id).gameObject;
            foreach (AnimationState anim in m_3DPet.animation)
            {
                m_AnimationNameList.Add(anim.name);
            }
        });
    }

    /// <summary>
    /// Sets the title text and the rarity background colour by group: 0, 1–2, 3–5, 6–9 and 10–14.
    /// The title is white except in group 0, where it is black. Any other value only sets the title
    /// colour to white.
    /// </summary>
    void SetLabelRareAndColor(int Rare)
    {
        m_uiLabelTitle.color = Color.white;
        switch (Rare)
        {
            case 0:
                //普通
                m_uiSprRareBg.color = Color.white;
                m_uiLabelTitle.text = GameData.GetLocalText("UI_PetDetail", "normal");
                m_uiLabelTitle.color = Color.black;
                break;
            case 1:
            case 2:
                //优良
                m_uiSprRareBg.color = new Color(55f / 255f, 157f / 255f, 0);
                m_uiLabelTitle.text = GameData.GetLocalText("UI_PetDetail", "nice");
                break;
            case 3:
            case 4:
            case 5:
                //稀有
                m_uiSprRareBg.color = new Color(0f, 168f / 255f, 1f);
                m_uiLabelTitle.text = GameData.GetLocalText("UI_PetDetail", "rare");
                break;
            case 6:
            case 7:
            case 8:
            case 9:
                //英雄
                m_uiSprRareBg.color = new Color(154f / 255f, 0f, 225f / 255f);
                m_uiLabelTitle.text = GameData.GetLocalText("UI_PetDetail", "hero");
                break;
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
                //传奇
                m_uiSprRareBg.color = new Color(255f / 255f, 144f / 255f, 0);
                m_uiLabelTitle.text = GameData.GetLocalText("UI_PetDetail", "legend");
                break;
        }
    }

    /// <summary>
    /// Comparison&lt;PetInfo&gt;: a negative result puts item1 first. m_IsInSprite is sorted
    /// descending. Among entries with 1, m_IsLineUp is ascending, then level, Star and table ID are
    /// descending. Other entries go by m_SpriteRatio descending, then ID descending. Example: two
    /// entries that match down to level, at 30 and 25, give 30 first.
    /// </summary>
    private int sortedFunc(PetInfo item1, PetInfo item2)
    {
        if (item1.m_IsInSprite < item2.m_IsInSprite)
        {
            return 1;
        }
        else if (item1.m_IsInSprite > item2.m_IsInSprite)
        {
            return -1;
        }
        else
        {
            // m_IsInSprite is equal here, so its value picks which set of tie-breakers applies.
            if (item1.m_IsInSprite == 1)
            {
                if (item1.m_IsLineUp > item2.m_IsLineUp)
                {
                    return 1;
                }
                else if (item1.m_IsLineUp < item2.m_IsLineUp)
                {
                    return -1;
                }
                else
                {
                    if (item1.m_NTM_Pet.level < item2.m_NTM_Pet.level)
                    {
                        return 1;
                    }
                    else if (item1.m_NTM_Pet.level > item2.m_NTM_Pet.level)
                    {
                        return -1;
                    }
                    else
                    {
                        if (item1.m_NTM_Pet.Star < item2.m_NTM_Pet.Star)
                        {
                            return 1;
                        }
                        else if (item1.m_NTM_Pet.Star > item2.m_NTM_Pet.Star)
                        {
                            return -1;
                        }
                        else
                        {
                            if (item1.m_Tbl_Pet.ID < item2.m_Tbl_Pet.ID)
                            {
                                return 1;
                            }
                            else if (item1.m_Tbl_Pet.ID > item2.m_Tbl_Pet.ID)
                            {
                                return -1;
                            }
                        }
                    }
                }
            }
            else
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
                    if (item1.m_Tbl_Pet.ID < item2.m_Tbl_Pet.ID)
                    {
                        return 1;
                    }
                    else if (item1.m_Tbl_Pet.ID > item2.m_Tbl_Pet.ID)
                    {
                        return -1;
                    }
                }
            }
            // Reached when every compared key is equal, meaning neither entry comes first.
            return 0;
        }
    }
}
