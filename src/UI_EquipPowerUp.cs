/*
 * Drives an NGUI screen for one hero's equipment: a header with the hero's icon and name, a
 * three-column grid of equipment slots, attribute lines, a gem slot, and two tabs that open
 * level-up and forge sub-pages. initData fills a sorted hero list and calls ResetData, which
 * builds the slot grid once, refreshes every widget for the hero that owns the equipment id, and
 * opens the tab held in the static m_BtnIndex. Arrow clicks call ResetData with an equipment id
 * from the neighbouring hero, while slot clicks call ResetData2, which only moves the selection.
 * Sub-pages are loaded lazily and then reused. 3D gem models and slot effects are queued in
 * m_ModelSourceList by CreateGem and CreateEffect, then built under m_ModelParent by the Create3D
 * coroutine.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;


/// <summary>
/// Awake and setEquipGem look up children by fixed paths such as info/..., tubiao_zuo and
/// left_arrow_bg. Transform.Find returns null for a missing path, so renaming a child makes the
/// next dereference throw.
/// </summary>
public class UI_EquipPowerUp : MonoBehaviour {

    //左上角返回按钮
    private GameObject m_BtnBack;
    //重铸按钮
    private GameObject m_BtnRecast;

    /// <summary>
    /// Both fields hold the inner biaoqian2/biaoqian2 child that initButton returns, not the cloned
    /// tab root. BtnClick matches the click sender against these objects and reads their
    /// UIButton.normalSprite to tell whether the tab is already selected.
    /// </summary>
    private GameObject m_BtnForge;
    private GameObject m_BtnLevelUp;
    /// <summary>
    /// Order matters here: index 0 is level-up and index 1 is forge. This matches m_BtnIndex and
    /// the cases in SetCurBtn, SetCurBtn2 and HidePage.
    /// </summary>
    private List<GameObject> m_BtnList = new List<GameObject>();

    private UISprite m_uiSprHeroIcon;
    private UISprite m_uiSprHeroFrame;
    private UILabel m_uiLabelHeroName;

    private GameObject m_Gemobj;

    //英雄属性描述
    private GameObject[] m_LabelProDes = new GameObject[6];

    //左右小箭头
    private GameObject m_LeftArrow;
    private GameObject m_RightArrow;
    /// <summary>
    /// These backgrounds are shown in place of an arrow when the current hero sits at that end of
    /// m_HeroInfos (see ResetData).
    /// </summary>
    private GameObject m_LeftArrowBg;
    private GameObject m_RightArrowBg;

    //上个按钮，用来判断
    private GameObject m_LastBtn;

    //按钮是否可操作
    private bool m_BtnIsOperational = true;

    //英雄宝石属性配置
    private Vector3[] m_GemPos = new Vector3[4];
    private GameObject[] m_Gems = new GameObject[4];


    #region 数据缓存

    //要显示装备的index
    public static int m_EquipIndex;

    //英雄列表
    public List<HeroInfo> m_HeroInfos;
    //装备对应的英雄id
    public int m_HeroId;

    //当前英雄装备当前装备是英雄列表中的哪个序号
    public int m_HeroSeq = -1;
    //当前英雄装备当前装备是英雄装备中的哪个序号  0,1,2,3,4,5
    public int m_EquipSeq;

    //界面
    private UI_EquipLevelUp m_EquipLevelUp;
    /// <summary>
    /// Each sub-page is fetched from UIManager after its resources finish loading, then kept. Later
    /// tab switches only toggle it active and call its initData again.
    /// </summary>
    private UI_EquipForge m_EquipForge;

    //模型对象
    private GameObject m_ModelParent;
    /// <summary>
    /// The gem model's GameObject name is the gem id as text. Create3D reads that name back as
    /// OldGemID to find and destroy the previous model.
    /// </summary>
    private GameObject m_GemModle;
    //模型列表
    private List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();
    //强化装备对象
    private List<GameObject> m_EquipObjs = new List<GameObject>();
    //强化装备按钮
    private List<GameObject> m_EquipBtns = new List<GameObject>();
    //强化装备对象含有的宝石Id
    private List<int> m_CurHeroEquipsGemID = new List<int>() { 0, 0, 0, 0, 0, 0, 0 };
    //当前装备宝石Id
    private int m_CurEquipGemID = -1;

    //当前英雄装备信息
    private List<int> m_CurHeroEquipsIndex = new List<int>();

    //当前英雄装备对象
    private List<UISprite> m_uiSprEquipIcons = new List<UISprite>();

    //英雄当前装备
    private List<UISprite> m_EquipGem = new List<UISprite>();

    /// <summary>
    /// Only the first three entries are filled: the item template and the pos1/pos2 markers. Their
    /// offsets from the template give the column and row spacing of the equipment grid.
    /// </summary>
    private GameObject[] m_EquipPos = new GameObject[7];
    //星星
    private List<GameObject> m_StarObjs = new List<GameObject>();
    #endregion

    /// <summary>
    /// This is the parent that UICommon.CreateUI3DExpEffect creates for the forge effect, so
    /// destroying it removes the whole effect.
    /// </summary>
    private GameObject m_ForgeEffectParentObj;
    private GameObject m_ForgeEffectObj;



    //页面是否滑动
    private bool m_MoveFlag = false;
    //伪界面层
    private GameObject m_Curtain;
    //镜头前景景
    private GameObject m_Pic;

    //右半边
    private GameObject m_InfoObj;

    /// <summary>
    /// Tab captions, looked up by the index passed to initButton. They are filled in the field
    /// initializer, so GameData must already serve localized text when this component is created.
    /// </summary>
    string[] lbl_name = new string[]
    {
        GameData.GetLocalText("UI_EquipPowerUp","enhance"),
        GameData.GetLocalText("UI_EquipPowerUp","forge"),
        GameData.GetLocalText("UI_EquipPowerUp","gem"),
        GameData.GetLocalText("UI_EquipPowerUp","arouse")
    };

    /// <summary>
    /// Its name is overwritten with m_BtnIndex as text each time the data or the selected tab
    /// changes.
    /// </summary>
    private GameObject m_ItemObj;

    /// <summary>
    /// This static marker is set to "Recast" just before control passes to the recast screen in
    /// BtnClick.
    /// </summary>
    public static string GemOn = string.Empty;

    /// <summary>
    /// Awake runs before any initData call. It creates the tabs and caches the arrows and labels
    /// that ResetData dereferences on its first run.
    /// </summary>
    private void Awake() {
        List<UIAnchor> anchor = new List<UIAnchor>()
        { 
          base.transform.Find("tubiao_zuo").GetComponent<UIAnchor>(),
          base.transform.Find("tubiao_you").GetComponent<UIAnchor>(), 
          base.transform.Find("left_arrow_bg").GetComponent<UIAnchor>(), 
          base.transform.Find("right_arrow_bg").GetComponent<UIAnchor>()
        };
        // Anchors both arrows and their background images to the screen through UICommon before
        // any other layout happens.
        UICommon.SetAnchorPosByScreen(anchor, this.gameObject);


        //开启碰撞
        BoxCollider collider = base.transform.Find("info/yingxiongzhuangbei/kuang_d").gameObject.AddComponent<BoxCollider>();
        // The collider takes the kuang_d sprite's pixel width and height so the whole frame
        // catches touches. The two-argument Vector3 leaves z at 0.
        collider.size = new Vector3(base.transform.Find("info/yingxiongzhuangbei/kuang_d").GetComponent<UISprite>().width,
            base.transform.Find("info/yingxiongzhuangbei/kuang_d").GetComponent<UISprite>().height);

        // 加载灰背景遮罩
        UIManager.GrayShade(-1, base.gameObject);

        m_BtnBack = base.transform.Find("info/guanbi").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        // The panel's localPosition also works as a state flag. ResetData and ResetData2 compare
        // it with (180, 5, 0), the end point of the slide in SetCurBtn2, to tell whether the panel
        // has already moved over.
        m_InfoObj = base.transform.Find("info").gameObject;

        m_BtnRecast = base.transform.Find("info/yingxiongzhuangbei/cz_an/cz_but").gameObject;
        UIEventListener.Get(m_BtnRecast).onClick = BtnClick;
        // obj1 is the template tab. diffPos is the offset from obj1 to the qianghua_wenzhi label
        // and is used as the step between stacked tabs. Example: template at (0,100,0) and label
        // at (0,40,0) give diffPos (0,60,0), so tab 0 stays at (0,100,0) and tab 1 lands at
        // (0,40,0).
        GameObject obj1 = base.transform.Find("info/yingxiongzhuangbei/zhuangbeifenye/qianghuabutton").gameObject;
        Vector3 pos = obj1.transform.localPosition;
        Vector3 diffPos = obj1.transform.localPosition - base.transform.Find("info/yingxiongzhuangbei/zhuangbeifenye/qianghua_wenzhi").gameObject.transform.localPosition;

        GameObject tempObj = createObj(obj1, pos - diffPos * 0);
        tempObj.name = 1 + "";
        m_BtnLevelUp = initButton(tempObj, 0);


        tempObj = createObj(obj1, pos - diffPos * 1);
        tempObj.name = 2 + "";
        m_BtnForge = initButton(tempObj, 1);

        // The template is hidden once both clones exist, so only the two configured tabs show.
        obj1.SetActive(false);

        m_BtnList.Add(m_BtnLevelUp);
        m_BtnList.Add(m_BtnForge);

        // m_BtnIndex is static and reset to -1 by returnBack, so -1 means no tab was requested on
        // entry. In that case the info panel starts at (0, 5, 0) instead of the shifted (180, 5,
        // 0).
        if (m_BtnIndex == -1) {
            base.transform.Find("info").localPosition = new Vector3(0, 5, 0);
        }


        //头像
        m_uiSprHeroIcon = base.transform.Find("info/yingxiongzhuangbei/touxiang/hero_icon").GetComponent<UISprite>();
        //头像frame
        m_uiSprHeroFrame = base.transform.Find("info/yingxiongzhuangbei/touxiang/youxiangkuang_icon").GetComponent<UISprite>();
        //名字
        m_uiLabelHeroName = base.transform.Find("info/yingxiongzhuangbei/hero_name").GetComponent<UILabel>();
        SetUILabel(m_uiLabelHeroName);


        // 设置装备属性

        m_LabelProDes[0] = base.transform.Find("info/yingxiongzhuangbei/zhuangbeishuxing/miaoshu1_wenzi").gameObject; ;
        // The array order does not follow the child names: slot 1 is miaoshu3_wenzi and slot 2 is
        // miaoshu2_wenzi. Description line i from EquipWrapper is written into whichever child
        // sits at slot i.
        m_LabelProDes[1] = base.transform.Find("info/yingxiongzhuangbei/zhuangbeishuxing/miaoshu3_wenzi").gameObject; ;
        m_LabelProDes[2] = base.transform.Find("info/yingxiongzhuangbei/zhuangbeishuxing/miaoshu2_wenzi").gameObject; ;
        m_LabelProDes[3] = base.transform.Find("info/yingxiongzhuangbei/zhuangbeishuxing/miaoshu4_wenzi").gameObject; ;
        m_LabelProDes[4] = base.transform.Find("info/yingxiongzhuangbei/zhuangbeishuxing/miaoshu5_wenzi").gameObject; ;
        m_LabelProDes[5] = base.transform.Find("info/yingxiongzhuangbei/zhuangbeishuxing/miaoshu6_wenzi").gameObject; ;

        // The description labels grow freely and stay anchored on their left edge, so values of
        // any length extend to the right.
        for (int i = 0; i < m_LabelProDes.Length; i++) {
            SetUILabel2(m_LabelProDes[i].GetComponent<UILabel>());
        }
        

        m_LeftArrow = base.transform.Find("tubiao_zuo").gameObject;
        m_RightArrow = base.transform.Find("tubiao_you").gameObject;

        //改变两个左右箭头的碰撞
        BoxCollider box = m_LeftArrow.GetComponent<BoxCollider>();
        // Only the left collider's centre is moved. The right collider also gets a 100x200 size.
        box.center = new Vector3(5, 0, 0);

        box = m_RightArrow.GetComponent<BoxCollider>();
        box.size = new Vector3(100, 200, 1);
        box.center = new Vector3(5, 0, 0);

        UIEventListener.Get(m_LeftArrow).onClick = BtnClick;
        UIEventListener.Get(m_RightArrow).onClick = BtnClick;

        m_LeftArrowBg = base.transform.Find("left_arrow_bg").gameObject;
        m_RightArrowBg = base.transform.Find("right_arrow_bg").gameObject;
    }

    //初始化菜单按钮
    private void initEquipBtn(List<int> equips) {
        // Called from ResetData only while m_EquipObjs is empty, so the grid is built for the
        // first hero shown. Later heroes only relabel, show or hide these slots.
        m_ItemObj = base.transform.Find("info/items").gameObject;
        GameObject item = base.transform.Find("info/items/item").gameObject;
        // The template stays hidden, and every slot is a clone of it.
        item.SetActive(false);
        m_EquipPos[0] = item;
        m_EquipPos[1] = base.transform.Find("info/items/pos1").gameObject;
        m_EquipPos[2] = base.transform.Find("info/items/pos2").gameObject;
        // m_Pic is a bare scene object named EquipPowerUp. setEquipShow toggles it,
        // SetUILayerCurtain reparents it, and OnDestroy destroys it.
        m_Pic = new GameObject();
        m_Pic.name = "EquipPowerUp";
        // A UIPanel is added before cloning so every slot carries its own panel. Start then gives
        // each one a depth through UIManager.SetDepth.
        item.AddComponent<UIPanel>();
        for (int i = 0; i < equips.Count; i++) {
            GameObject equipObj = Instantiate(item);
            equipObj.name = i + "";
            equipObj.transform.parent = item.transform.parent;
            equipObj.transform.localScale = new Vector3(1, 1, 1);
            // The grid has three columns: i % 3 picks the column and i / 3 the row, spaced by
            // pos1's x offset and pos2's y offset from the template. Example: with pos1 at +80 in
            // x and pos2 at -90 in y, i = 4 is column 1, row 1, so it sits at template + (80, -90,
            // 0).
            equipObj.transform.localPosition = m_EquipPos[0].transform.localPosition +
                new Vector3(((i % 3) * (m_EquipPos[1].transform.localPosition - m_EquipPos[0].transform.localPosition).x), 0, 0) +
                new Vector3(0, (i / 3) * (m_EquipPos[2].transform.localPosition - m_EquipPos[0].transform.localPosition).y, 0);
            // The yuanfen child is turned by -45 degrees about z, once per slot at creation.
            equipObj.transform.Find("yuanfen").Rotate(0, 0, -45);
            // m_EquipBtns[i], m_EquipObjs[i] and m_CurHeroEquipsIndex[i] share the index i.
            // BtnClick relies on this to map a clicked slot back to its sorted equipment id.
            m_EquipBtns.Add(equipObj.transform.Find("equip_btn").gameObject);
            UIEventListener.Get(m_EquipBtns[i]).onClick = BtnClick;
            m_EquipObjs.Add(equipObj);
        }
    }

    /// <summary>
    /// Clones obj under the same parent. Assigning transform.parent keeps world position and scale,
    /// so the local position and a unit scale are set afterwards.
    /// </summary>
    private GameObject createObj(GameObject obj, Vector3 pos) {
        GameObject tempObj = Instantiate(obj);
        tempObj.transform.parent = obj.transform.parent;

        tempObj.transform.localPosition = pos;
        tempObj.transform.localScale = new Vector3(1, 1, 1);
        return tempObj;
    }

    /// <summary>
    /// Routes the tab's biaoqian2/biaoqian2 child to BtnClick, sets the caption lbl_name[index] in
    /// black with the FZHTJW font, and hides the biaoqian1/biaoqian1 highlight. The returned child
    /// is what the tab fields and m_BtnList store.
    /// </summary>
    private GameObject initButton(GameObject parent, int index) {
        GameObject tempObj = parent.transform.Find("biaoqian2/biaoqian2").gameObject;
        UIEventListener.Get(tempObj).onClick = BtnClick;
        UILabel l = parent.transform.Find("gongjianxi_wenzi").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(l, 2, Color.black, "FZHTJW");
        l.text = lbl_name[index];
        parent.transform.Find("biaoqian1/biaoqian1").gameObject.SetActive(false);
        return tempObj;
    }

    /// <summary>
    /// Public and static, so it keeps its value across instances and can be set before the screen
    /// opens. Values are 0 for level-up, 1 for forge, or -1 for no tab. Awake and ResetData read it
    /// to decide whether to open a tab at once.
    /// </summary>
    public static int m_BtnIndex = -1;


    /// <summary>
    /// obj is the inner tab button, and its grandparent is the tab root whose biaoqian1/biaoqian1
    /// child is the highlight. A null obj does nothing, which covers the first selection, when
    /// m_LastBtn is still unset.
    /// </summary>
    public static void SetButtonChoose(GameObject obj, BTN_LIGHT status) {
        if (obj != null) {
            if (status == BTN_LIGHT.ON) {
                obj.transform.parent.transform.parent.transform.Find("biaoqian1/biaoqian1").gameObject.SetActive(true);
            } else {
                obj.transform.parent.transform.parent.transform.Find("biaoqian1/biaoqian1").gameObject.SetActive(false);
            }
        }
    }

    public enum BTN_LIGHT {
        OFF, ON
    }

    // Use this for initialization
    void Start() {
        //设置深度0-10
        UIManager.SetDepth(base.gameObject);
        // Each slot has its own UIPanel from initEquipBtn, so each one needs its own depth.
        for (int i = 0; i < m_EquipObjs.Count; i++) {
            UIManager.SetDepth(m_EquipObjs[i]);
        }
        //设置透明渐变
        NGuiHelper.SetArrowFade(m_LeftArrow);
        NGuiHelper.SetArrowFade(m_RightArrow);
    }

    //开启强化动画效果
    public void StartForgeAnim() {
        // Just waits before the effect is built. Call DestroyForgeEffect to remove the effect
        // later.
        StartCoroutine(ForgeAnim());
    }

    IEnumerator ForgeAnim() {
        // WaitForSeconds uses scaled time, so the 0.5 s delay stretches or shrinks with
        // Time.timeScale.
        yield return new WaitForSeconds(0.5f);
        CreateForgeEffect();
    }
    //关闭强化动画效果
    public void DestroyForgeEffect() {
        Destroy(m_ForgeEffectParentObj);
    }

    /// <summary>
    /// 创建强化特效
    /// </summary>
    void CreateForgeEffect() {
        // Describes a single non-looping effect placed on the forge page's m_uiSprToEquipIcon. The
        // page must exist as a child named UI_EquipForge, otherwise Find returns null and this
        // throws.
        List<UICommon.UI3DData> ForgeEffectDatas = new List<UICommon.UI3DData>();
        UICommon.UI3DData ef_ForgeEffect = new UICommon.UI3DData();
        ef_ForgeEffect.ModelPath = "Prefabs/Effects/UI/effect_uiduanzao";
        //建立当前按钮特效
        ef_ForgeEffect.Pos = base.transform.Find("UI_EquipForge").GetComponent<UI_EquipForge>().m_uiSprToEquipIcon.transform.position;
        ef_ForgeEffect.IsLoop = false;
        ef_ForgeEffect.Z = 17.23543f;
        ef_ForgeEffect.Rot = new Vector3(0, 0, 0);
        ef_ForgeEffect.ActionName = new List<string>();
        ef_ForgeEffect.name = "effect_uiduanzao";
        // The effect is created hidden, and the callback below activates it once it exists.
        ef_ForgeEffect.IsHide = true;//默认隐藏
        ForgeEffectDatas.Add(ef_ForgeEffect);

        // The callback first destroys the previous effect's parent, so repeated forging keeps one
        // effect rather than stacking them. It then stores the new parent and activates its
        // effect_uiduanzao child.
        UICommon.CreateUI3DExpEffect(ForgeEffectDatas, this, null, delegate(GameObject obj) {
            if (m_ForgeEffectParentObj != null) {
                Destroy(m_ForgeEffectParentObj);
            }
            m_ForgeEffectParentObj = obj.transform.parent.gameObject;
            m_ForgeEffectObj = m_ForgeEffectParentObj.transform.Find("effect_uiduanzao").gameObject;
            m_ForgeEffectObj.SetActive(true);
        });
    }

    //右半边弹出后设为false
    public void SetBtnIsOperate(bool btnCan) {
        // While this is false, BtnClick returns at once for every button, including back and the
        // arrows.
        m_BtnIsOperational = btnCan;
    }

    //设置label格式
    void SetUILabel(UILabel uiLabel) {
        // Centred, freely resizing labels keep the hero name and the Lv. text centred whatever
        // their length.
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Center;
        uiLabel.alignment = NGUIText.Alignment.Center;
    }

    void SetUILabel2(UILabel uiLabel) {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Left;
    }

    /// <summary>
    /// These assets are loaded before the screen opens and released in OnDestroy. The list holds
    /// all five paths that GetEffectPath can return.
    /// </summary>
    public static List<string> GetResName() {
        return new List<string>() {
            "Equipment/UI_EquipPowerUp",
            "Tips/UI_HeroCircle",
            "Icons/Equip/CircleAnim",
            "Prefabs/Effects/UI/effect_uizhuangbei_5",
            "Prefabs/Effects/UI/effect_uizhuangbei_4",
            "Prefabs/Effects/UI/effect_uizhuangbei_3",
            "Prefabs/Effects/UI/effect_uizhuangbei_2",
            "Prefabs/Effects/UI/effect_uizhuangbei_1"
        };
    }


    /// <summary>
    /// Destroys m_Pic, which lives outside this hierarchy, and refreshes UI_Hero if it is open,
    /// then unregisters the screen and releases its assets. The reload runs on UIManager's
    /// coroutine host because coroutines started on this component stop when it is destroyed.
    /// </summary>
    private void OnDestroy() {
        Destroy(m_Pic);
        if (UIManager.UIExist<UI_Hero>()) {
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_Hero.GetResName(), delegate() {
                UIManager.GetHero().InitData4();
            }, null));
        }
        UIManager.RemoveDict<UI_EquipPowerUp>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    /// <summary>
    /// Clears the static tab index so the next opening starts with no tab, then has UIManager
    /// destroy the screen, which triggers OnDestroy.
    /// </summary>
    private void returnBack() {
        m_BtnIndex = -1;
        UIManager.DestroyEquipPowerUP();
    }
    // Update is called once per frame
    void Update() {
        // The escape callback is registered again every frame, so the back key always routes to
        // returnBack while this screen exists.
        UIManager.SetEscapeCallback<UI_EquipPowerUp>(
            delegate() {
                this.returnBack();
            }
            );

        //当进入遇到高级界面时装备点消失
        if (m_ModelParent != null) {
            // The 3D models are hidden while UI_BattleChooseLv3 or UI_Recharge is open and shown
            // again once both are gone.
            if (UIManager.UIExist<UI_BattleChooseLv3>() || UIManager.UIExist<UI_Recharge>()) {
                m_ModelParent.SetActive(false);
            } else {
                if (!m_ModelParent.activeInHierarchy) {
                    m_ModelParent.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds m_HeroInfos: fetched, sorted with sortedFunc, cleared of heroes whose id is in
    /// 19000..20000 inclusive, then the player hero is inserted at index 0. The player therefore
    /// always comes first, and ResetData hides the left arrow for it.
    /// </summary>
    public void updateHeroData() {
        m_HeroInfos = HeroWrapper.GetHeroInfoList(true);
        m_HeroInfos.Sort(sortedFunc);

        for (int i = 0; i < m_HeroInfos.Count; i++) {
            if (m_HeroInfos[i].m_NTM_Hero.id >= 19000 && m_HeroInfos[i].m_NTM_Hero.id <= 20000) {
                // Decrementing i re-examines the element that shifted into the removed slot, so
                // back-to-back matches are all removed.
                m_HeroInfos.Remove(m_HeroInfos[i]);
                i--;
            }
        }

        NTM_Hero pHero = HeroWrapper.Player;
        m_HeroInfos.Insert(0, new HeroInfo(HeroWrapper.FindHeroInfo(pHero.id), 0, 0, pHero, 1, 0));
    }
    /// <param name="equipIndex">装备index， 10001-19999为英雄升级武器装备</param>
    public void initData(int equipIndex) {
        // The order matters: GetHeroId and GetHeroSeq inside ResetData search m_HeroInfos, so the
        // list must be rebuilt first.
        updateHeroData();
        ResetData(equipIndex);
    }

    //获取当前英雄列表在的序号
    private int GetHeroSeq() {
        // Ids from 10001 to 19999 are matched against the hero id, and any other id is searched
        // for in each hero's Equipids. If nothing matches, the result is 0, the player's row.
        if (m_EquipIndex > 10000 && m_EquipIndex < 20000) {
            //如果是武器升级，需要特殊处理
            for (int i = 0; i < m_HeroInfos.Count; i++) {
                if (m_HeroInfos[i].m_NTM_Hero.id == m_EquipIndex) {
                    return i;
                }
            }
        } else {
            for (int i = 0; i < m_HeroInfos.Count; i++) {
                if (GlobalTools.FindInArray(m_HeroInfos[i].m_NTM_Hero.Equipids, m_EquipIndex)) {
                    return i;
                }
            }
        }
        return 0;
    }

    //英雄装备列表key 
    private int GetEquipSeq() {
        // Returns the position of m_EquipIndex in m_CurHeroEquipsIndex, the list sorted by
        // sortequip. This is a display slot, not an index into the hero's Equipids. Returns 0 when
        // the id is missing or the list is empty.
        for (int i = 0; i < m_CurHeroEquipsIndex.Count; i++) {
            if (GlobalTools.FindInArray(m_CurHeroEquipsIndex.ToArray(), m_EquipIndex)) {
                return GlobalTools.GetIndexInArray(m_CurHeroEquipsIndex.ToArray(), m_EquipIndex);
            }
        }
        return 0;
    }

    //获取装备从属英雄id
    private int GetHeroId() {
        // Ids from 10001 to 19999 are returned unchanged as the hero id. Otherwise the owner is
        // found through Equipids, with 0 returned when no hero holds the id.
        if (m_EquipIndex > 10000 && m_EquipIndex < 20000) {
            return m_EquipIndex;
        } else {
            for (int i = 0; i < m_HeroInfos.Count; i++) {
                if (GlobalTools.FindInArray(m_HeroInfos[i].m_NTM_Hero.Equipids, m_EquipIndex)) {
                    return m_HeroInfos[i].m_NTM_Hero.id;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// 刷新预览界面所有信息
    /// </summary>
    public void ResetAllInfo() {
        // Rebuilds everything for the currently shown equipment id, for use after that equipment's
        // data has changed.
        ResetData(m_EquipIndex);
    }

    /// <summary>
    /// 完整刷新界面所需所有数据
    /// </summary>
    /// <param name="equipIndex">装备索引</param>
    public void ResetData(int equipIndex) {

        // The static m_EquipIndex is written first, because every helper below reads it instead of
        // the parameter.
        m_EquipIndex = equipIndex;
        // Both arrows are switched on here, and the end-of-list checks further down switch one or
        // both back off.
        m_LeftArrow.SetActive(true);
        m_RightArrow.SetActive(true);
        m_LeftArrowBg.SetActive(false);
        m_RightArrowBg.SetActive(false);

        m_HeroId = GetHeroId();
        NTM_Hero hero = HeroWrapper.GetHeroByID(m_HeroId);
        // Only the first six entries of Equipids are read, so the array must hold at least six.
        int[] equips = hero.Equipids;

        //用于显示
        List<int> sortEquipIds = new List<int>();
        for (int i = 0; i < 6; i++)
        {
            sortEquipIds.Add(equips[i]);
        }
        // Slots are shown in ascending table Order. List.Sort is not stable, so equal Orders may
        // appear in either order.
        sortEquipIds.Sort(sortequip);
        if (m_EquipObjs.Count == 0)
        {
            initEquipBtn(sortEquipIds);
        }
        // m_CurHeroEquipsIndex must be replaced before GetEquipSeq runs, and GetHeroSeq depends on
        // m_HeroInfos from updateHeroData.
        m_CurHeroEquipsIndex = sortEquipIds;
        m_EquipSeq = GetEquipSeq();
        m_HeroSeq = GetHeroSeq();

        UIPoint.CreateIdObj(m_HeroId);

        // IsHide flips once per hidden arrow. It ends true when exactly one arrow is hidden, and
        // false when none or both are, as with a one-hero list. Only in the true case are both
        // fade actions cleared, alpha reset to 1, and the fade restarted.
        bool IsHide = false;
        if (m_HeroSeq == 0) {
            m_LeftArrow.SetActive(false);
            m_LeftArrowBg.SetActive(true);
            IsHide = !IsHide;
        }
        if (m_HeroSeq == m_HeroInfos.Count - 1) {
            m_RightArrow.SetActive(false);
            m_RightArrowBg.SetActive(true);
            IsHide = !IsHide;
        }
        if (IsHide) {
            iAction.ClearAction(m_LeftArrow.transform.Find("Background").gameObject);
            iAction.ClearAction(m_RightArrow.transform.Find("Background").gameObject);
            m_LeftArrow.transform.Find("Background").GetComponent<UISprite>().alpha = 1;
            m_RightArrow.transform.Find("Background").GetComponent<UISprite>().alpha = 1;
            NGuiHelper.SetArrowFade(m_LeftArrow);
            NGuiHelper.SetArrowFade(m_RightArrow);
        }

        //设置头像
        NGuiHelper.ChangeIconByID(m_uiSprHeroIcon, m_HeroId, "", false, false);
        // The frame follows the hero's rarity, and the name gets a rarity colour plus a localized
        // suffix.
        NGuiHelper.ChangeHeroSmallFrameByRare(m_uiSprHeroFrame, hero.Rare);
        m_uiLabelHeroName.text = ResWrapper.GetName(m_HeroId);
        NGuiHelper.SetItemRareWithoutOutline(m_uiLabelHeroName, hero.Rare);
        m_uiLabelHeroName.text += GameData.GetLocalText("UI_EquipPowerUp", "equipOf");

        NTM_Equipment equipItem = null;
        tbl_EquipInfo equip_info = null;

        // A weapon id in 10001..19999 hides the attribute block. For equipment, the description
        // lines from the hero's full Equipids fill m_LabelProDes, and more than six values would
        // index past its six entries.
        if (m_EquipIndex > 10000 && m_EquipIndex < 20000) {
            base.transform.Find("info/yingxiongzhuangbei/zhuangbeishuxing").gameObject.SetActive(false);
        } else {
            base.transform.Find("info/yingxiongzhuangbei/zhuangbeishuxing").gameObject.SetActive(true);
            equipItem = EquipWrapper.GetPlayerEquipByIndex(m_EquipIndex);
            equip_info = EquipWrapper.FindEquipInfo(equipItem.id);
            List<string> values = EquipWrapper.GetEquipAllDescriptionAndValu(m_HeroInfos[m_HeroSeq].m_NTM_Hero.Equipids);
            for (int i = 0; i < values.Count; i++) {
                m_LabelProDes[i].GetComponent<UILabel>().text = values[i];
            }
        }
        // Records the current tab index (-1 if none) as the name of the items container.
        m_ItemObj.name = m_BtnIndex + "";

        m_ModelSourceList.Clear();

        // setStar adds new star objects on every call, so the previous hero's stars are destroyed
        // before the slots are redrawn.
        for (int i = 0; i < m_StarObjs.Count; i++) {
            Destroy(m_StarObjs[i]);
        }
        m_StarObjs.Clear();
        for (int i = 0; i < sortEquipIds.Count; i++) {
            GameObject tempObj = m_EquipObjs[i];
            // Id 0 marks an empty slot, which is hidden and renamed "0". Every other slot is named
            // after its equipment id.
            if (sortEquipIds[i] == 0) {
                tempObj.name = "0";
                tempObj.SetActive(false);
                continue;
            } else {
                tempObj.SetActive(true);
                tempObj.name = sortEquipIds[i] + "";
                equipItem = EquipWrapper.GetPlayerEquipByIndex(sortEquipIds[i]);
                equip_info = EquipWrapper.FindEquipInfo(equipItem.id);
                tempObj.SetActive(true);
                GameObject light = tempObj.transform.Find("light").gameObject;
                // Only the slot at m_EquipSeq gets its light on; ResetData2 later moves it.
                if (i == m_EquipSeq) {
                    light.SetActive(true);
                } else {
                    light.SetActive(false);
                }
                UISprite icon = tempObj.transform.Find("frame").GetComponent<UISprite>();
                UISprite icon2 = null;
                icon2 = tempObj.transform.Find("icon").GetComponent<UISprite>();
                m_uiSprEquipIcons.Add(icon2);
                setStar(tempObj.transform.Find("star").gameObject, equipItem.Star);
                GameObject yuanfen = tempObj.transform.Find("yuanfen").gameObject;
                GameObject yuanfen_bg = tempObj.transform.Find("yuanfen_bg").gameObject;
                yuanfen.SetActive(false);
                yuanfen_bg.SetActive(false);

                // The yuanfen marker and its background appear only when EquipWrapper reports the
                // equipment's relation as active for this hero.
                if (EquipWrapper.GetEquipRelationshIsActive(sortEquipIds[i], m_HeroId)) {
                    yuanfen.SetActive(true);
                    yuanfen_bg.SetActive(true);
                }


                NGuiHelper.ChangeIconByID(icon2, equipItem.id, "", false, false);
                NGuiHelper.ChangeSmallFrameByID(icon, equipItem.id, -1);
                UILabel lv = tempObj.transform.Find("lv").GetComponent<UILabel>();
                SetUILabel(lv);
                // Example: an equipment at level 12 shows "Lv.12".
                lv.text = "Lv." + equipItem.level;
            }
        }
        
        // A preselected tab opens here. If the info panel is not yet at (180, 5, 0), ResetPage2
        // slides it and the page in; otherwise ResetPage only swaps the tab content. With no tab
        // chosen, nothing opens.
        if (m_BtnIndex != -1 && m_EquipSeq != -1) {
            //解决直接进入升级
            if (m_InfoObj.transform.localPosition != new Vector3(180, 5, 0)) {
                ResetPage2(m_BtnIndex);
            } else {
                ResetPage(m_BtnIndex);
            }
        } else {
            //ResetPage用在首次进入时调用
        }

    }
    /// <summary>
    /// 初啟排序
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int sortequip(int a, int b) {
        // Orders by tbl_EquipInfo.Order, ascending. Example: Orders 3 and 1 return 1, so b is
        // placed before a. Every id in the list, including 0 for an empty slot, goes through
        // GetPlayerEquipByIndex and its result is dereferenced.
        NTM_Equipment item1 = EquipWrapper.GetPlayerEquipByIndex(a);
        NTM_Equipment item2 = EquipWrapper.GetPlayerEquipByIndex(b);
        tbl_EquipInfo TBL_item1 = EquipWrapper.FindEquipInfo(item1.id);
        tbl_EquipInfo TBL_item2 = EquipWrapper.FindEquipInfo(item2.id);

        if (TBL_item1.Order > TBL_item2.Order)
            return 1;
        else if (TBL_item1.Order < TBL_item2.Order)
            return -1;
        return 0;
    }

    /// <summary>
    /// 设置星级
    /// </summary>
    /// <param name="stargroup"></param>
    /// <param name="starnum"></param>
    private void setStar(GameObject stargroup, int starnum) {
        // The hidden star_pic and star_bg_pic children act as templates, and star_pos's x offset
        // from star_pic sets the spacing. A starnum of 0 or above 5 draws nothing, and any other
        // value draws five stars with the first starnum lit. Example: starnum 3 with spacing 20
        // gives lit stars at +0, +20 and +40 and unlit ones at +60 and +80. A negative value draws
        // five unlit stars.
        GameObject light = stargroup.transform.Find("star_pic").gameObject;
        GameObject notLight = stargroup.transform.Find("star_bg_pic").gameObject;
        light.SetActive(false);
        notLight.SetActive(false);
        Vector3 dis = new Vector3(stargroup.transform.Find("star_pos").localPosition.x - stargroup.transform.Find("star_pic").localPosition.x, 0, 0);

        if (starnum == 0) {
            return;
        }

        if (starnum <= 5) {
            for (int i = 0; i < 5; i++) {
                GameObject obj = null;
                if (i < starnum) {
                    obj = UnityEngine.Object.Instantiate(light);
                }
                else {
                    obj = UnityEngine.Object.Instantiate(notLight);
                }
                obj.transform.parent = light.transform.parent;
                obj.transform.localScale = new Vector3(1, 1, 1);
                obj.transform.localPosition = light.transform.localPosition + i * dis;
                obj.name = "star_" + i;
                obj.SetActive(true);
                // Keeping every clone in m_StarObjs lets ResetData destroy them before drawing the
                // next hero.
                m_StarObjs.Add(obj);
            }
        }
    }

    /// <summary>
    /// 切换选中装备
    /// </summary>
    /// <param name="equipIndex"></param>
    private void ResetData2(int equipIndex) {
        // Changes the selected slot within the current hero. It reuses the grid, header and
        // arrows, and refreshes only the light, the attribute block and the open tab.
        m_EquipIndex = equipIndex;

        GameObject light = null;
        // The old slot's light is cleared before m_EquipSeq is replaced, because the new value is
        // the only way to find the new slot.
        if (m_EquipSeq != -1) {
            light = m_EquipObjs[m_EquipSeq].transform.Find("light").gameObject;
            light.SetActive(false);
        }
        m_EquipSeq = GetEquipSeq();
        light = m_EquipObjs[m_EquipSeq].transform.Find("light").gameObject;
        light.SetActive(true);

        NTM_Equipment equipItem = null;
        tbl_EquipInfo equip_info = null;

        if (m_EquipIndex > 10000 && m_EquipIndex < 20000) {
            base.transform.Find("info/yingxiongzhuangbei/zhuangbeishuxing").gameObject.SetActive(false);
        } else {
            base.transform.Find("info/yingxiongzhuangbei/zhuangbeishuxing").gameObject.SetActive(true);
            equipItem = EquipWrapper.GetPlayerEquipByIndex(m_EquipIndex);
            equip_info = EquipWrapper.FindEquipInfo(equipItem.id);
            List<string> values = EquipWrapper.GetEquipAllDescriptionAndValu(m_HeroInfos[m_HeroSeq].m_NTM_Hero.Equipids);
            for (int i = 0; i < values.Count; i++) {
                m_LabelProDes[i].GetComponent<UILabel>().text = values[i];
            }
        }
        // Uses the same rule as in ResetData: the open tab is re-initialised with the new
        // m_EquipIndex, and the panel slides only if it is not already shifted.
        if (m_BtnIndex != -1 && m_EquipSeq != -1) {
            //解决直接进入升级
            if (m_InfoObj.transform.localPosition != new Vector3(180, 5, 0)) {
                ResetPage2(m_BtnIndex);
            } else {
                ResetPage(m_BtnIndex);
            }
        } else {
            //ResetPage用在首次进入时调用
        }

    }

    /// <summary>
    /// Picks the effect by item rarity: above 9 gives _5, 6..9 gives _4, 3..5 gives _3, 1..2 gives
    /// _2, and 0 or below gives _1. Example: rarity 7 selects effect_uizhuangbei_4.
    /// </summary>
    private string GetEffectPath(int id) {
        tbl_ItemInfo itemInfo = ItemWrapper.FindItemInfo(id);
        int rare = itemInfo.Rare;
        if (rare > 9)
            return "Prefabs/Effects/UI/effect_uizhuangbei_5";
        if (rare > 5)
            return "Prefabs/Effects/UI/effect_uizhuangbei_4";
        if (rare > 2)
            return "Prefabs/Effects/UI/effect_uizhuangbei_3";
        if (rare > 0)
            return "Prefabs/Effects/UI/effect_uizhuangbei_2";
        return "Prefabs/Effects/UI/effect_uizhuangbei_1";
    }

    public void setEquipShow(bool flag)
    {
        // Shows or hides the separate m_Pic object that OnDestroy also tears down.
        m_Pic.SetActive(flag);
    }

    /// <summary>
    /// Reuses a scene object named "UI Curtain" if one exists, otherwise instantiates the
    /// Camera/UI_Curtain asset under that name. m_Pic is then placed under it. The icon and gem
    /// sprites at the same index i are moved under m_Pic, so m_EquipGem must be at least as long as
    /// m_uiSprEquipIcons.
    /// </summary>
    void SetUILayerCurtain() {
        // 创建灰色背景
        if (GameObject.Find("UI Curtain") == null) {
            m_Curtain = Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain"));
            m_Curtain.name = "UI Curtain";
            m_Pic.transform.parent = m_Curtain.transform;
        } else {
            m_Curtain = GameObject.Find("UI Curtain");
            m_Pic.transform.parent = m_Curtain.transform;
        }

        for (int i = 0; i < m_uiSprEquipIcons.Count; i++) {
            m_uiSprEquipIcons[i].transform.parent = m_Pic.transform;
            m_EquipGem[i].transform.parent = m_Pic.transform;
        }

        m_Pic.SetActive(false);
        // Layer 10 is applied to m_Pic and all its children while it is inactive, and then it is
        // switched back on.
        UICommon.SetLayerWithChild(m_Pic, 10);
        m_Pic.SetActive(true);
    }

    /// <summary>
    /// Puts each icon back under the slot with the same index and returns the icons and gems to
    /// layer 0.
    /// </summary>
    void SetUILayerDefault() {
        for (int i = 0; i < m_uiSprEquipIcons.Count; i++) {
            m_uiSprEquipIcons[i].transform.parent = m_EquipObjs[i].transform;
            UICommon.SetLayerWithChild(m_uiSprEquipIcons[i].gameObject, 0);
            UICommon.SetLayerWithChild(m_EquipGem[i].gameObject, 0);
        }
    }

    /// <summary>
    /// 页面选择更新
    /// </summary>
    private void SetLastBtn() {
        // Restores the previous tab to its unselected sprite biaoqian2@button and re-enables it,
        // which BtnClick's sprite check needs before it will accept that tab again. Does nothing
        // when no tab was chosen yet.
        if (m_LastBtn == null) {
            return;
        }
        if (m_BtnIndex < 4) {

            m_LastBtn.GetComponent<UIButton>().normalSprite = "biaoqian2@button";
            m_LastBtn.GetComponent<UIButton>().enabled = true;
        }
    }

    /// <summary>
    /// Marks the current tab as selected with sprite biaoqian1@button and disables it. The page for
    /// m_BtnIndex is then loaded through a resource coroutine the first time, or reactivated and
    /// re-initialised later.
    /// </summary>
    private void SetCurBtn(int lastBtnIndex) {
        if (m_LastBtn == null) {
            return;
        }

        m_LastBtn.GetComponent<UIButton>().normalSprite = "biaoqian1@button";
        m_LastBtn.GetComponent<UIButton>().enabled = false;

        switch (m_BtnIndex) {
            case 0:
                if (m_EquipLevelUp == null) {
                    StartCoroutine(UICommon.LoadUIRes(UI_EquipLevelUp.GetResName(), delegate() {
                        m_EquipLevelUp = UIManager.GetEquipLevelUP();
                        m_EquipLevelUp.initData(m_EquipIndex);
                    }, null));
                } else {
                    m_EquipLevelUp.gameObject.SetActive(true);
                    m_EquipLevelUp.initData(m_EquipIndex);
                }
                break;
            case 1:
                if (m_EquipForge == null) {
                    StartCoroutine(UICommon.LoadUIRes(UI_EquipForge.GetResName(), delegate() {
                        m_EquipForge = UIManager.GetEquipForge();
                        m_EquipForge.initData(m_EquipIndex);
                    }, null));
                } else {
                    m_EquipForge.gameObject.SetActive(true);
                    m_EquipForge.initData(m_EquipIndex);
                }
                break;
            default:

                break;
        }
        // The old page is hidden only when the index really changed, so re-selecting the same tab
        // keeps its page visible.
        if (m_BtnIndex != lastBtnIndex) {
            HidePage(lastBtnIndex);
        }
        // Create3D starts right away and does not wait for a page that is still loading.
        StartCoroutine(Create3D());
    }
    /// <summary>
    /// 切换时隐藏上一个
    /// </summary>
    /// <param name="index"></param>
    private void HidePage(int index) {
        // Indexes other than 0 and 1 hide nothing.
        switch (index) {
            case 0:
                if (m_EquipLevelUp != null) {
                    m_EquipLevelUp.gameObject.SetActive(false);
                }
                break;
            case 1:
                if (m_EquipForge != null) {
                    m_EquipForge.gameObject.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// 重置整个页面
    /// </summary>
    /// <param name="index"></param>
    private void ResetPage(int index) {
        // SetLastBtn must run while m_LastBtn still points at the old tab. lastBtnIndex is
        // captured before m_BtnIndex is overwritten, so SetCurBtn can hide the old page.
        SetLastBtn();
        int lastBtnIndex = m_BtnIndex;
        m_BtnIndex = index;
        SetButtonChoose(m_LastBtn, BTN_LIGHT.OFF);
        m_LastBtn = m_BtnList[index];
        SetButtonChoose(m_LastBtn, BTN_LIGHT.ON); 
        SetCurBtn(lastBtnIndex);
        //ItemObj
        m_ItemObj.name = m_BtnIndex + "";
    }


    /// <summary>
    /// 重置装备菜单按钮界面
    /// </summary>
    /// <param name="index"></param>
    private void ResetPage2(int index) {
        // Used when no tab was open yet. Unlike ResetPage, it neither restores an old tab sprite
        // nor hides an old page, and it triggers the slide-in through SetCurBtn2.
        m_BtnIndex = index;
        SetButtonChoose(m_LastBtn, BTN_LIGHT.OFF);
        m_LastBtn = m_BtnList[index];
        SetButtonChoose(m_LastBtn, BTN_LIGHT.ON);
        //跳转页面
        SetCurBtn2();
        //ItemObj
        m_ItemObj.name = m_BtnIndex + "";
    }

    /// <summary>
    /// Works like SetCurBtn, but every page goes through SetUIMove to slide in from the left. The
    /// info panel also moves to (180, 5, 0) over 0.2 s, with m_MoveFlag true until that move ends.
    /// </summary>
    void SetCurBtn2() {
        m_LastBtn.GetComponent<UIButton>().normalSprite = "biaoqian1@button";
        m_LastBtn.GetComponent<UIButton>().enabled = false;
        GameObject pageObj = null;
        switch (m_BtnIndex) {
            case 0:
                if (m_EquipLevelUp == null) {
                    StartCoroutine(UICommon.LoadUIRes(UI_EquipLevelUp.GetResName(), delegate() {
                        m_EquipLevelUp = UIManager.GetEquipLevelUP();
                        pageObj = m_EquipLevelUp.transform.Find("zhuzhao").gameObject;
                        SetUIMove(pageObj);
                        m_EquipLevelUp.initData(m_EquipIndex);
                    }, null));
                } else {
                    m_EquipLevelUp.gameObject.SetActive(true);
                    pageObj = m_EquipLevelUp.transform.Find("zhuzhao").gameObject;
                    SetUIMove(pageObj);
                    m_EquipLevelUp.initData(m_EquipIndex);
                }
                break;
            case 1:
                if (m_EquipForge == null) {
                    StartCoroutine(UICommon.LoadUIRes(UI_EquipForge.GetResName(), delegate() {
                        m_EquipForge = UIManager.GetEquipForge();
                        pageObj = m_EquipForge.transform.Find("zhuzhao").gameObject;
                        SetUIMove(pageObj);
                        m_EquipForge.initData(m_EquipIndex);
                    }, null));
                } else {
                    m_EquipForge.gameObject.SetActive(true);
                    pageObj = m_EquipForge.transform.Find("zhuzhao").gameObject;
                    SetUIMove(pageObj);
                    m_EquipForge.initData(m_EquipIndex);
                }
                break;
            default:

                break;
        }
        //界面移动效果
        m_MoveFlag = true;
        // The panel's end position (180, 5, 0) is the value ResetData and ResetData2 test to tell
        // whether the slide already happened.
        iAction.AddActionWithCallback(m_InfoObj, new ActionMoveTo(0.2f, new Vector3(180, 5, 0)), delegate() {
            m_MoveFlag = false;
        });
    }
    /// <summary>
    /// Destroying m_ModelParent forces Create3D to rebuild every model. The page jumps to x = -740
    /// and moves to x = -346 over 0.2 s with its y unchanged, then the callback runs and
    /// Create3D(true) rebuilds the models.
    /// </summary>
    void SetUIMove(GameObject obj, System.Action callBack = null) {
        if (m_ModelParent != null)
        {
            Destroy(m_ModelParent);
        }
        obj.transform.localPosition = new Vector3(-740, obj.transform.localPosition.y, 0);
        iAction.AddActionWithCallback(obj, new ActionMoveTo(0.2f, new Vector3(-346, obj.transform.localPosition.y, 0)), () =>
        {
            if (callBack != null) callBack();
            StartCoroutine(Create3D(true));
        });
    }
    /// <summary>
    /// Fills m_ModelSourceList with an optional gem model and one effect per slot that has a gem,
    /// waits a frame, then has UICommon build them. Refresh = true forces the gem model to be
    /// rebuilt even when its id has not changed.
    /// </summary>
    IEnumerator Create3D(bool Refresh = false) {

        m_ModelSourceList.Clear();
        //英雄装备武器创建
        string OldGemID = "0";
        if (m_ModelParent != null)
        {
            //创建框包保存上一个ID
            if (m_GemModle != null) {
                OldGemID = m_GemModle.name;
            }
            // Slot effects are named by slot index "0".."5", so these are removed before being
            // queued again below.
            for (int i = 0; i < 6; i++)
            {
                if (m_ModelParent.transform.Find(i.ToString()) != null)
                {
                    Destroy(m_ModelParent.transform.Find(i.ToString()).gameObject);
                }
            }
        }

        //镶嵌宝石展示
        if (m_CurEquipGemID > 0) {
            // The gem model is rebuilt when Refresh is set, when no model exists, or when the gem
            // id differs from the model's name. Otherwise the existing model stays.
            if (Refresh || m_GemModle == null || !m_CurEquipGemID.ToString().Equals(OldGemID)) {
                if (m_GemModle != null) {
                    Destroy(m_ModelParent.transform.Find(OldGemID).gameObject);
                }
                //创建宝石
                int lookID = ResWrapper.GetLookID(m_CurEquipGemID);
                tbl_ResInfo resInfo = GameData.FindResInfo(lookID);
                CreateGem(base.transform.Find("info/yingxiongzhuangbei/zhuangbeishuxing/baoshi/baoshitubiao/gaoguang1").gameObject, resInfo.Model3D[0], 270, m_CurEquipGemID.ToString());
            }
        }else {
            if (m_CurEquipGemID <= 0 && m_GemModle != null) {
                Destroy(m_ModelParent.transform.Find(OldGemID).gameObject);
            }
        }
        //英雄装备
        for (int i = 0; i < m_CurHeroEquipsGemID.Count; i++)
        {
            if (m_CurHeroEquipsGemID[i] > 0) {
                CreateEffect(m_EquipObjs[i].transform.Find("frame").gameObject, GetEffectPath(m_CurHeroEquipsGemID[i]), 18, i.ToString());
            }
        }
        // Yielding an int waits one frame, and the value 3 itself sets no delay.
        yield return 3;
        if (m_ModelSourceList.Count > 0) {
            // Existing models stay under m_ModelParent. The first build adopts the created
            // object's parent as m_ModelParent.
            UICommon.CreateUI3DEffect(m_ModelSourceList, this, m_ModelParent, delegate(GameObject _obj)
            {
                if (m_ModelParent == null && _obj != null)
                {
                    m_ModelParent = _obj.transform.parent.gameObject;
                }

                //显示英雄挂件宝石
                if (m_CurEquipGemID > 0 )
                {
                    if (Refresh || m_GemModle == null || !m_CurEquipGemID.ToString().Equals(OldGemID))
                    {
                        m_GemModle = m_ModelParent.transform.Find(m_CurEquipGemID.ToString()).gameObject;
                        // The gem model is scaled up by 250 only while its x scale is below 1.1,
                        // so an already scaled model is left as it is. Example: 1 becomes 250.
                        if (m_GemModle.transform.localScale.x < 1.1f) {
                            m_GemModle.transform.localScale *= 250;
                        }
                        Vector3 rot = m_GemModle.transform.eulerAngles;
                        NGuiHelper.SetObjRot(m_GemModle, rot);
                    }
                }
                else
                {
                    // No equipped gem clears the cached model reference so the next Create3D
                    // starts fresh.
                    if (m_CurEquipGemID <= 0) {
                        m_GemModle = null;
                    }
                }
                
            });   
        }
    }

    /// <summary>
    /// 调整宝石特效坐标
    /// </summary>
    private void Rest3DEffectPos() {
        // Reads each equipment's Slot value by its position in the hero's Equipids and stores 0
        // when the equipment is missing or has no gem. setEquipGem then refreshes the gem widgets.
        m_ModelSourceList.Clear();
        NTM_Hero ntmHero = HeroWrapper.GetHeroByID(m_HeroId);
        int[] equips = ntmHero.Equipids;
        for (int i = 0; i < equips.Length; i++)
        {
            NTM_Equipment equip = EquipWrapper.GetPlayerEquipByIndex(equips[i]);
            if (equip != null  && equip.Slot > 0 )
            {
                m_CurHeroEquipsGemID[i] = equip.Slot;
            }
            else
            {
                m_CurHeroEquipsGemID[i] = 0;
            }
        }
        setEquipGem();
    }

    /// <summary>
    /// 设置宝石及附属信息
    /// </summary>
    public void setEquipGem()
    {
        // The equipment's Slot value is the gem id. Every optional gem widget is hidden first, and
        // the branch below re-enables only the ones that apply.
        NTM_Equipment equip = EquipWrapper.GetPlayerEquipByIndex(m_EquipIndex);
        int gemID = equip.Slot;
        UILabel gemName = base.transform.Find("info/yingxiongzhuangbei/zhuangbeishuxing/baoshi/comboskill_name").GetComponent<UILabel>();
        gemName.pivot = UIWidget.Pivot.Left;
        UILabel gemProperty  = base.transform.Find("info/yingxiongzhuangbei/zhuangbeishuxing/baoshi/baoshishuxing").GetComponent<UILabel>();
        UILabel weixiangqian = base.transform.Find("info/yingxiongzhuangbei/zhuangbeishuxing/baoshi/weixiangqian").GetComponent<UILabel>();
        weixiangqian.gameObject.SetActive(false);
        UISprite gemIcon =  base.transform.Find("info/yingxiongzhuangbei/zhuangbeishuxing/baoshi/baoshitubiao/baoshi").GetComponent<UISprite>();
        UISprite gemIconBg = base.transform.Find("info/yingxiongzhuangbei/zhuangbeishuxing/baoshi/baoshitubiao/baoshi_bg1").GetComponent<UISprite>();
        UISprite gemIconFrame = base.transform.Find("info/yingxiongzhuangbei/zhuangbeishuxing/baoshi/baoshitubiao/gaoguang1").GetComponent<UISprite>();
        UILabel Unlock = base.transform.Find("info/yingxiongzhuangbei/zhuangbeishuxing/baoshi/weijiesuo").GetComponent<UILabel>();
        Unlock.gameObject.SetActive(false);
        GameObject suo = base.transform.Find("info/yingxiongzhuangbei/zhuangbeishuxing/baoshi/suo").gameObject;
        suo.gameObject.SetActive(false);

        GameObject gem = base.transform.Find("info/yingxiongzhuangbei/zhuangbeishuxing/baoshi/gem").gameObject;
        gem.gameObject.SetActive(false);
        UILabel canSetGem = base.transform.Find("info/yingxiongzhuangbei/zhuangbeishuxing/baoshi/weikaifang").gameObject.GetComponent<UILabel>();
        canSetGem.gameObject.SetActive(false);
        BoxCollider tempCollder = gemIconFrame.gameObject.AddComponent<BoxCollider>();
        tempCollder.size = new Vector3(80, 80, 1);
        UIEventListener.Get(gemIconFrame.gameObject).onClick = BtnClick;
        GameObject BgObj = base.transform.Find("info/yingxiongzhuangbei/zhuangbeishuxing/baoshi/baoshitubiao/baoshi_bg1").gameObject;
        // With a gem, the name is coloured by rarity and the property reads as the attribute name,
        // "+ ", and the value. Setting m_CurEquipGemID makes Create3D show the gem model.
        if (gemID > 0)
        {
            tbl_GemInfo gemInfo = GameData.GetGemInfo(gemID);
            tbl_ItemInfo itemInfo = ItemWrapper.FindItemInfo(gemID);

            gemName.overflowMethod = UILabel.Overflow.ResizeFreely;

            NGuiHelper.SetItemRareWithOutline(gemName, itemInfo.Rare);

            gemName.text = itemInfo.Name;
            gemProperty.overflowMethod = UILabel.Overflow.ResizeFreely;
            gemProperty.pivot = UIWidget.Pivot.Left;
            gemProperty.text = GameData.GetAttrIndexInfoByID(gemInfo.Type).Name + "+ " + gemInfo.Value;
            NGuiHelper.ChangeItemSmallFrameByRare(gemIconFrame, itemInfo.Rare);
            gemName.gameObject.SetActive(true);
            gemProperty.gameObject.SetActive(true);
            gemIcon.gameObject.SetActive(false);
            NGuiHelper.ChangeIconBackground(gemIconBg, gemID);
            m_CurEquipGemID = gemID;
        }
        else
        {
            // Without a gem the checks run in order: system not open shows the opening hint, a
            // level below the unlock level shows the lock text, gem id 0 shows notSet, and
            // anything else shows canSetEquipment with the lock icon.
            NGuiHelper.ChangeIconBackground(gemIconBg, -1);
            int unlocklevel = GetUnlockLevel(equip.id);
            gemName.gameObject.SetActive(false);
            gemProperty.gameObject.SetActive(false);
            gemIcon.gameObject.SetActive(false);

            NGuiHelper.ChangeItemSmallFrameByRare(gemIconFrame, 0);
            //装备强化界面Hide状态
            if (!GameData.GetSystemIsOpen<UI_EquipGem>(-1, false)) {
                
                gem.SetActive(true);
                canSetGem.gameObject.SetActive(true);
                // The timeToOpenStone text is a format string filled with UI_EquipGem's open
                // parameter from GameData.
                canSetGem.text = string.Format(GameData.GetLocalText("UI_EquipPowerUp", "timeToOpenStone"), GameData.GetSystemOpenParam<UI_EquipGem>());
                gemIconFrame.gameObject.SetActive(false);
                BgObj.SetActive(false);
                
            } else if (equip.level < unlocklevel) {
                Unlock.text = string.Format(GameData.GetLocalText("UI_EquipPowerUp", "equipEnhanceToUnlock"), unlocklevel);
                Unlock.gameObject.SetActive(true);
                suo.SetActive(true);
            } else if (gemID == 0) {
                weixiangqian.gameObject.SetActive(true);
                weixiangqian.text = GameData.GetLocalText("UI_EquipPowerUp", "notSet");
            } else {
                weixiangqian.gameObject.SetActive(true);
                weixiangqian.pivot = UIWidget.Pivot.Left;
                weixiangqian.overflowMethod = UILabel.Overflow.ResizeFreely;
                weixiangqian.text = GameData.GetLocalText("UI_EquipPowerUp", "canSetEquipment");
                suo.SetActive(true);
            }
            
            // -1 tells Create3D to drop any gem model.
            m_CurEquipGemID = -1;
        }
    }

    /// <summary>
    /// 获取宝石可镶嵌等级
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private int GetUnlockLevel(int id) {
        tbl_EquipInfo equipInfo = EquipWrapper.FindEquipInfo(id);
        return 0;
    }

    /// <summary>
    /// 创建宝石模型
    /// </summary>
    /// <param name="pos">挂点</param>
    /// <param name="EffectPath">模型资源目录</param>
    /// <param name="PosZ">模型坐标</param>
    /// <param name="name">模型位置</param>
    void CreateGem(GameObject pos,string EffectPath, int PosZ, string name){
        // Only queues a looping model description. Nothing appears until Create3D hands
        // m_ModelSourceList to UICommon.CreateUI3DEffect, which finds the model again by name.
        UICommon.UI3DData ef_Gem = new UICommon.UI3DData();
        ef_Gem.ModelPath = EffectPath;
        ef_Gem.Pos = pos.transform.position;
        ef_Gem.IsLoop = true;
        ef_Gem.Z = PosZ;
        ef_Gem.name = name;
        ef_Gem.Rot = new Vector3(-90, -90, 0);
        ef_Gem.ActionName = new List<string>();

        m_ModelSourceList.Add(ef_Gem);
    }

    /// <summary>
    /// 创建装备强化特效
    /// </summary>
    /// <param name="pos">挂点</param>
    /// <param name="EffectPath">模型资源Path</param>
    /// <param name="PosZ">模型PosZ</param>
    /// <param name="name">模型位置name</param>
    void CreateEffect(GameObject pos, string EffectPath, float PosZ, string name) {

        // Queues a looping effect at the slot frame's world position with rotation (0, 90, 0).
        // Create3D finds and destroys it later by its slot-index name.
        UICommon.UI3DData ef_Gem = new UICommon.UI3DData();
        ef_Gem.ModelPath = EffectPath;
        ef_Gem.Pos = pos.transform.position - new Vector3(0f, 0f, 0f);
        ef_Gem.IsLoop = true;
        ef_Gem.Z = PosZ;
        ef_Gem.name = name;
        //宿命缠绕方位调整
        ef_Gem.Rot = new Vector3(0, 90, 0);
        ef_Gem.ActionName = new List<string>();

        m_ModelSourceList.Add(ef_Gem);
    }

    /// <summary>
    /// 英雄战力排序，由高到低
    /// </summary>
    /// <param name="item1"></param>
    /// <param name="item2"></param>
    /// <returns></returns>
    static int sortedFunc(HeroInfo item1, HeroInfo item2) {
        // A return of 1 puts item1 after item2. The keys apply in order: higher m_IsInSprite
        // first, Identity 0 first, lower m_IsLineUp first, then higher combat, level and table ID.
        // Example: with all earlier keys equal, combat 800 comes before 500.
        if (item1.m_IsInSprite < item2.m_IsInSprite) {
            return 1;
        } else if (item1.m_IsInSprite > item2.m_IsInSprite) {
            return -1;
        }

        // A hero whose table Identity is 0 sorts ahead of one whose Identity is non-zero.
        if (item1.m_Tbl_Hero.Identity != 0 && item2.m_Tbl_Hero.Identity == 0) {
            return 1;
        } else if (item1.m_Tbl_Hero.Identity == 0 && item2.m_Tbl_Hero.Identity != 0) {
            return -1;
        }

        // This key runs the other way from the rest: the lower m_IsLineUp value comes first.
        if (item1.m_IsLineUp > item2.m_IsLineUp) {
            return 1;
        } else if (item1.m_IsLineUp < item2.m_IsLineUp) {
            return -1;
        }

        if (item1.m_Combat < item2.m_Combat) {
            return 1;
        } else if (item1.m_Combat > item2.m_Combat) {
            return -1;
        }

        if (item1.m_NTM_Hero.level < item2.m_NTM_Hero.level) {
            return 1;
        } else if (item1.m_NTM_Hero.level > item2.m_NTM_Hero.level) {
            return -1;
        }

        // ID排序
        if (item1.m_Tbl_Hero.ID < item2.m_Tbl_Hero.ID) {
            return 1;
        } else if (item1.m_Tbl_Hero.ID > item2.m_Tbl_Hero.ID) {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// 通用设置按钮
    /// </summary>
    /// <param name="index"></param>
    private void SetBtn(int index) {

        // Used for weapon ids 10001..19999. It only moves the tab highlight and marks the tab
        // selected, without loading a sub-page or sliding the panel.
        SetLastBtn();
        m_BtnIndex = index;
        SetButtonChoose(m_LastBtn, BTN_LIGHT.OFF);
        m_LastBtn = m_BtnList[index];
        SetButtonChoose(m_LastBtn, BTN_LIGHT.ON);
        m_LastBtn.GetComponent<UIButton>().normalSprite = "biaoqian1@button";
        m_LastBtn.GetComponent<UIButton>().enabled = false;
        m_ItemObj.name = m_BtnIndex + "";
    }
    /// <summary>
    /// Every wired button routes here, and the sender is compared against the cached objects. Any
    /// object that matches none of them and is not a slot button does nothing.
    /// </summary>
    private void BtnClick(GameObject obj) {
        if (!m_BtnIsOperational) { return; }
        if (obj == m_BtnBack) {
            returnBack();
            //锻造菜单
        } else if (obj == m_BtnForge) {
            // A normal sprite of biaoqian2@button means the tab is not the selected one, so
            // clicking the selected tab does nothing.
            if (m_BtnForge.GetComponent<UIButton>().normalSprite == "biaoqian2@button") {
                //武器界面按参数进入
                if (m_EquipIndex > 10000 && m_EquipIndex < 20000) {
                    SetBtn(1);
                } else {
                    // With no tab open, ResetPage2 slides the panel and page in. Otherwise
                    // ResetPage swaps the content in place.
                    if (m_BtnIndex == -1) {
                        ResetPage2(1);//这个的后面进入已经有值了
                    } else {
                        ResetPage(1);//切换相同页
                    }
                }
            }
        } else if (obj == m_BtnRecast) {
            // Acts only when the recast system is open. After loading, it records this screen as
            // the last UI, sets GemOn, opens recast with the hero's index, and then closes this
            // screen.
            if (GameData.GetSystemIsOpen<UI_Recast>()) {
                StartCoroutine(UICommon.LoadUIRes(UI_Recast.GetResName(), delegate() {
                    UIManager.AddLastUI<UI_EquipPowerUp>();
                    GemOn = "Recast";
                    UIManager.GetRecast().initData(HeroWrapper.GetHeroByID(m_HeroId).index);
                    returnBack();
                }, null));
                

            }
        } else if (obj == m_BtnLevelUp) {
            if (m_BtnLevelUp.GetComponent<UIButton>().normalSprite == "biaoqian2@button") {
                //招式升级
                if (m_EquipIndex > 10000 && m_EquipIndex < 20000) {
                    SetBtn(0);
                } else {
                    if (m_BtnIndex == -1) {
                        ResetPage2(0);
                    } else {
                        ResetPage(0);
                    }
                }
            }
            //左箭头，将导致ResetData(m_CurLogicHero);
        } else if (obj == m_LeftArrow) {
            // Sorts the previous hero's six ids the same way and reopens at the same display slot.
            // Example: with m_EquipSeq 2, the third-lowest Order id is shown. The left arrow is
            // hidden when m_HeroSeq is 0, which keeps m_HeroSeq - 1 in range.
            int[] equips = m_HeroInfos[m_HeroSeq - 1].m_NTM_Hero.Equipids;
            List<int> sortEquipIds = new List<int>();
            for (int i = 0; i < 6; i++) {
                sortEquipIds.Add(equips[i]);
            }
            sortEquipIds.Sort(sortequip);
            ResetData(sortEquipIds[m_EquipSeq]);
            //右箭头，将导致ResetData(m_CurLogicHero);
        } else if (obj == m_RightArrow) {
            // Mirrors the left arrow. It is hidden on the last hero, which keeps m_HeroSeq + 1
            // within m_HeroInfos.
            int[] equips = m_HeroInfos[m_HeroSeq + 1].m_NTM_Hero.Equipids;
            List<int> sortEquipIds = new List<int>();
            for (int i = 0; i < 6; i++) {
                sortEquipIds.Add(equips[i]);
            }
            sortEquipIds.Sort(sortequip);
            ResetData(sortEquipIds[m_EquipSeq]);
        } else {
            //英雄装备按钮
            for (int i = 0; i < m_EquipBtns.Count; i++) {
                // The slot index maps to m_CurHeroEquipsIndex[i] because both lists follow the
                // same sorted order.
                if (obj == m_EquipBtns[i]) {
                    //装备选择
                    ResetData2(m_CurHeroEquipsIndex[i]);
                }
            }
        }
    }
}
