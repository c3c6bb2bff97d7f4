/*
 * Runs a pet list screen built with NGUI over a 3D town scene. InitUI or SaveData calls initData,
 * which rebuilds the grid of pet cards through init and CloneItem. It then loads a dedicated 3D
 * camera that MoveCam either flies in from the town's main camera or that is placed directly.
 * Cards are copies of one hidden template laid out two per column, and Update creates or hides
 * their 3D models as columns scroll in and out of the clip area. BtnClick routes a card click to
 * the detail screen, an unlock-condition screen or a recruit request, with m_MakeHeroAim blocking
 * input while a recruit runs. OnDestroy stores the scroll state in static fields so that SaveData
 * can restore it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 宠物系统列表界面
/// </summary>

public class UI_Pet : MonoBehaviour
{

    /// <summary>
    /// 存储物品物体的列表
    /// </summary>
    private List<GameObject> m_ItemObjs = new List<GameObject>();

    /// <summary>
    /// 默认的视场角
    /// </summary>
    private float m_Fov = 20;
    /// <summary>
    /// 返回按钮
    /// </summary>
    private GameObject m_BtnBack;
    /// <summary>
    /// 精灵攻略按钮
    /// </summary>
    private GameObject m_BtnGuide;

    /// <summary>
    /// 从其它界面进入的标记位
    /// </summary>
    private bool m_IsHideUI = true;

    /// <summary>
    /// itemlist
    /// </summary>
    private UIScrollView m_uiScrv;

    /// <summary>
    /// Scroll view local position captured in Awake. It is the reset target whenever the list is
    /// rewound to its first column.
    /// </summary>
    private Vector3 m_ScrvPosition;

    /// <summary>
    /// Hidden template card. Every card in the list is an Instantiate copy parented next to it.
    /// </summary>
    private GameObject m_ItemObj;//克隆体

    /// <summary>
    /// Horizontal step between columns: the col_pos marker's x minus the template's x. Column n
    /// sits n times this step from the template.
    /// </summary>
    private Vector3 m_OffsetX;
    /// <summary>
    /// Vertical step from the top row to the second row, measured from the row_pos marker. Only
    /// odd-indexed cards add it.
    /// </summary>
    private Vector3 m_OffsetY;
    /// <summary>
    /// Step between star slots: the y distance between star_pos and star_pic. Slot i is placed (4 -
    /// i) times this step from star_pic.
    /// </summary>
    private Vector3 m_StarOffset;

    /// <summary>
    /// 对话的text对象父节点
    /// </summary>
    private GameObject m_DialogObj;
    /// <summary>
    /// 存储所有对话
    /// </summary>
    private List<string> m_AllDialogDes = new List<string>();
    /// <summary>
    /// 当前对话索引，自动控制随机
    /// </summary>
    private int m_DialogIndex;
    /// <summary>
    /// 装载对话的物体
    /// </summary>
    private GameObject m_CurDialogObj;

    /// <summary>
    /// 当前物品列表
    /// </summary>
    private List<PetInfo> m_Items;

    /// <summary>
    /// 3D摄像机
    /// </summary>
    private GameObject m_3DCamera;
    /// <summary>
    /// Copy of the town NPC made in Awake. ModClick reacts only to ray hits on an object with this
    /// copy's name, and CreateCamera positions the 3D camera relative to it.
    /// </summary>
    private GameObject m_NpcObj;

    /// <summary>
    /// 摄像机移动的位置
    /// </summary>
    private Vector3 m_Pos;
    /// <summary>
    /// 移动的角度
    /// </summary>
    private Quaternion m_Rot;

    /// <summary>
    /// Static, so it outlives this component. OnDestroy writes the clip offset here and SaveData
    /// applies it to the next instance.
    /// </summary>
    private static Vector2 m_ScrvOffset;
    /// <summary>
    /// Scroll view local position stored together with m_ScrvOffset by OnDestroy and restored by
    /// SaveData.
    /// </summary>
    private static Vector3 m_ScrvPos;

    /// <summary>
    /// Level thresholds read by GetPetRareByLevel, checked from the highest entry down. The array
    /// needs at least five ascending entries.
    /// </summary>
    public static int[] s_PetRareUpLv = { 0, 20, 40, 60, 90 };

    /// <summary>
    /// Shade that MakePetAim puts over the screen during the recruit effect. It is destroyed once
    /// the result screen has loaded.
    /// </summary>
    private GameObject m_Cover;

    /// <summary>
    /// Starts null and is passed to CreateUI3DExpEffect. That call's callback replaces it with the
    /// parent of the loaded effects, under which s1, s2 and s3 are looked up.
    /// </summary>
    private GameObject m_ModelParent;

    /// <summary>
    /// Card chosen in BtnClick. MakePetAim reads its model_pos and progress bar as the target of
    /// the effects.
    /// </summary>
    private GameObject m_CurItemObj;

    private int m_CurSpriteNum;
    private int m_CurNeedSpriteNum;
    /// <summary>
    /// True from the recruit confirmation until the request or its result screen finishes. While it
    /// is set, BtnClick and returnBack ignore input.
    /// </summary>
    private bool m_MakeHeroAim;
    private int ITEM_MAX = 8;


    /// <summary>
    /// 存储精灵特效列表
    /// </summary>
    private List<GameObject> m_SpriteEffectObjs = new List<GameObject>();
    /// <summary>
    /// Descriptions of the three effect prefabs. CreateSpriteEffect clears and refills this list
    /// before handing it to CreateUI3DExpEffect.
    /// </summary>
    private List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();

    /// <summary>
    /// Each card's top panel. CloneItem collects them so that SetPanelDepth can raise them above
    /// the scroll view's panel.
    /// </summary>
    private List<GameObject> m_TopUIPanel = new List<GameObject>();


    /// <summary>
    /// Sets up the template and scene objects once. The offsets measured and the NPC copy made here
    /// are used by every later rebuild.
    /// </summary>
    private void Awake()
    {
        // Anchors the pet and back groups to the screen size before any positions are read from
        // them.
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>() { transform.Find("pet").gameObject.GetComponent<UIAnchor>(), transform.Find("back").GetComponent<UIAnchor>() }, gameObject, null);

        UILabel petTag = transform.Find("pet/pet_tag").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(petTag, 2, Color.black);

        m_BtnBack = transform.Find("back/back_btn").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        m_BtnGuide = transform.Find("back/guide/guide_btn").gameObject;
        UIEventListener.Get(m_BtnGuide).onClick = BtnClick;

        UILabel guideLbl = transform.Find("back/guide/guide_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(guideLbl, 2, Color.black);

        m_uiScrv = transform.Find("info/items/ScrollView").GetComponent<UIScrollView>();

        m_ScrvPosition = m_uiScrv.transform.localPosition;

        m_ItemObj = transform.Find("info/items/ScrollView/item").gameObject;
        // A separate UIPanel on the template means the nodes moved under it draw in their own
        // panel. Every clone inherits this panel, and SetPanelDepth sets its depth later.
        GameObject topPanelObj = new GameObject();//动态添加panel，作为最上层
        topPanelObj.transform.parent = m_ItemObj.transform;
        topPanelObj.transform.localScale = Vector3.one;
        topPanelObj.transform.localPosition = Vector3.zero;
        topPanelObj.AddComponent<UIPanel>();
        topPanelObj.name = "top";

        //设置NGUI控件的层级 , top 层级
        int index = 4001;
        // The name background and the name get fixed depths 4001 and 4002, one apart, so the label
        // draws over its background.
        m_ItemObj.transform.Find("name_bg_FBarH").GetComponent<UISprite>().depth = index;
        m_ItemObj.transform.Find("name").GetComponent<UILabel>().depth = index + 1;

        UICommon.SetLayerWithChild(topPanelObj, (int)UICommon.UILayerName.GUI);
        //顶层UI的父节点，存在多个时，是并列关系的，渲染最上层
        m_ItemObj.transform.Find("pet").parent = topPanelObj.transform;
        m_ItemObj.transform.Find("name").parent = topPanelObj.transform;
        m_ItemObj.transform.Find("name_bg_FBarH").parent = topPanelObj.transform;

        // Offsets are measured against the template's own local position, so they stay correct if
        // the layout markers move in the prefab.
        m_OffsetX = new Vector3(base.transform.Find("info/items/ScrollView/col_pos").localPosition.x - m_ItemObj.transform.localPosition.x, 0, 0);
        m_OffsetY = new Vector3(0, base.transform.Find("info/items/ScrollView/row_pos").localPosition.y - m_ItemObj.transform.localPosition.y, 0);
        m_StarOffset = new Vector3(0, base.transform.Find("info/items/ScrollView/item/top/pet/star/star_pos").localPosition.y - base.transform.Find("info/items/ScrollView/item/top/pet/star/star_pic").localPosition.y, 0);

        // The model anchor starts inactive. Update treats an inactive model_pos in a visible
        // column as a card whose 3D model has not been created yet.
        m_ItemObj.transform.Find("model/model_pos").gameObject.SetActive(false);
        // The template itself stays hidden; CloneItem activates each copy.
        m_ItemObj.SetActive(false);

        m_DialogObj = transform.Find("dialog").gameObject;
        // 设置UI的Y轴
        transform.Find("dialog/talk_bg").GetComponent<UISprite>().pivot = UIWidget.Pivot.BottomLeft;
        SetUILabel2(transform.Find("dialog/talk_lbl").GetComponent<UILabel>());
        m_DialogObj.SetActive(false);
        // Start reads entry 0 of this list, so the list needs at least one entry.
        m_AllDialogDes = ResWrapper.GetFoodDialogDesByType(11);




        // The town characters are shown so the NPC can be found by path. CreateCamera or MoveCam
        // hides them again once the camera is in place.
        Town_Manager.SceneCtrl.GetCharacter().SetActive(true);
        GameObject NPCObj = GameObject.Find("Character/NPCRoot/NPC_Baily");
        // Instantiate gives the copy a name different from the original. That lets ModClick tell a
        // hit on the copy from a hit on the town NPC.
        m_NpcObj = Instantiate(NPCObj);
        m_NpcObj.transform.position = NPCObj.transform.position;
        m_NpcObj.transform.localScale = NPCObj.transform.localScale;
        CapsuleCollider CapsuleColliderDest = m_NpcObj.GetComponent<CapsuleCollider>();
        // A taller capsule gives the copy a larger target for the raycast in ModClick.
        CapsuleColliderDest.height = 2.5f;



        // The combat label is configured on the template, so every clone inherits the
        // left-aligned, freely resizing layout.
        UILabel combatLabel = m_ItemObj.transform.Find("top/pet/combat").GetComponent<UILabel>();
        SetUILabel(combatLabel);


    }

    /// <summary>
    /// Copies obj as a sibling under the same parent, at unit scale and at the given local
    /// position.
    /// </summary>
    private GameObject createObj(GameObject obj, Vector3 pos)
    {
        GameObject target = Instantiate(obj);
        target.transform.parent = obj.transform.parent;
        target.transform.localScale = new Vector3(1, 1, 1);
        target.transform.localPosition = pos;
        return target;

    }

    /// <summary>
    /// Loads the three recruit effects once. If m_SpriteEffectObjs is not empty, the effects
    /// already exist and the call does nothing.
    /// </summary>
    private void CreateSpriteEffect()
    {
        if (m_SpriteEffectObjs.Count > 0)
        {
            return;
        }
        m_ModelSourceList.Clear();

        // The three entries share position, rotation, depth Z and an empty action list. They
        // differ only in path and in the name the callback looks up: s1, s2 and s3.
        UICommon.UI3DData modelData = new UICommon.UI3DData();
        modelData.ModelPath = "Prefabs/Effects/UI/effect_uiyingxiongsuipian_lizi";
        modelData.Pos = new Vector3(0.0f, 0f, 0f);
        modelData.IsLoop = false;
        modelData.Z = 17.23543f;
        modelData.Rot = new Vector3(0, 0, 0);
        modelData.name = "s1";
        modelData.ActionName = new List<string>();

        UICommon.UI3DData modelData4 = new UICommon.UI3DData();
        modelData4.ModelPath = "Prefabs/Effects/UI/effect_uiyingxiongsuipian_fly";
        modelData4.Pos = new Vector3(0.0f, 0f, 0f);
        modelData4.IsLoop = false;
        modelData4.Z = 17.23543f;
        modelData4.Rot = new Vector3(0, 0, 0);
        modelData4.name = "s2";
        modelData4.ActionName = new List<string>();

        UICommon.UI3DData modelData2 = new UICommon.UI3DData();
        modelData2.ModelPath = "Prefabs/Effects/UI/effect_uiyingxiongsuipian_baozha";
        modelData2.Pos = new Vector3(0.0f, 0f, 0f);
        modelData2.IsLoop = false;
        modelData2.Z = 17.23543f;
        modelData2.Rot = new Vector3(0, 0, 0);
        modelData2.name = "s3";
        modelData2.ActionName = new List<string>();




        m_ModelSourceList.Add(modelData);
        m_ModelSourceList.Add(modelData4);
        m_ModelSourceList.Add(modelData2);

        // The callback runs when loading finishes and fills m_SpriteEffectObjs in the layout
        // MakePetAim indexes. Entry 0 is s1, entry 1 is s2, entries 2 to 5 are copies of s2 and
        // entry 6 is s3, seven entries in all.
        UICommon.CreateUI3DExpEffect(m_ModelSourceList, this, m_ModelParent, delegate (GameObject obj)
        {
            m_ModelParent = obj.transform.parent.gameObject;



            // Adds only s1 and s2. s3 is appended after the copies so that it lands at index 6.
            for (int i = 0; i < 2; i++)
            {
                m_SpriteEffectObjs.Add(m_ModelParent.transform.Find("s" + (i + 1)).gameObject);
            }




            // Each copy is made from entry 1 at its position. Together with s2 this gives five
            // flying effects at indices 1 to 5.
            m_SpriteEffectObjs.Add(createObj(m_SpriteEffectObjs[1], m_SpriteEffectObjs[1].transform.localPosition));
            m_SpriteEffectObjs.Add(createObj(m_SpriteEffectObjs[1], m_SpriteEffectObjs[1].transform.localPosition));
            m_SpriteEffectObjs.Add(createObj(m_SpriteEffectObjs[1], m_SpriteEffectObjs[1].transform.localPosition));
            m_SpriteEffectObjs.Add(createObj(m_SpriteEffectObjs[1], m_SpriteEffectObjs[1].transform.localPosition));




            m_SpriteEffectObjs.Add(m_ModelParent.transform.Find("s3").gameObject);

            // All effects start hidden; MakePetAim turns them on one stage at a time.
            for (int i = 0; i < m_SpriteEffectObjs.Count; i++)
            {
                m_SpriteEffectObjs[i].SetActive(false);
            }

        });

    }


    /// <summary>
    /// Runs after Awake and reads m_IsHideUI, which InitUI or SaveData sets. When the flag is true,
    /// the panel is hidden here until MoveCam's callback starts SetUI.
    /// </summary>
    private void Start()
    {
        UIManager.SetDepth(m_uiScrv.gameObject);
        UIManager.SetDepth(m_DialogObj);
        m_DialogIndex = 0;
        // Shows the first dialog line in the bubble. ModClick destroys this object before it
        // creates the next one.
        m_CurDialogObj = NGuiHelper.SetVerticalDialog(m_AllDialogDes[m_DialogIndex], m_DialogObj, "talk_lbl", "talk_bg");
        // Subscribes to a static touch event. OnDestroy removes the handler so a destroyed screen
        // is no longer called.
        EasyTouch.On_TouchUp += OnTouchUp;
        if (m_IsHideUI)
        {
            this.gameObject.SetActive(false);
        }


        Town_Manager.SceneCtrl.ShowScene(true);


    }

    /// <summary>
    /// Picks a random dialog index different from the current one, so the same line never appears
    /// twice in a row. Integer Random.Range excludes its upper bound, so indices run from 0 to
    /// Count - 1.
    /// </summary>
    private string RandomDialogDes()
    {
        int newIndex;
        while (true)
        {
            newIndex = UnityEngine.Random.Range(0, m_AllDialogDes.Count);
            if (newIndex == m_DialogIndex)
            {
                continue;
            }
            m_DialogIndex = newIndex;
            break;
        }
        return m_AllDialogDes[m_DialogIndex];

    }

    /// <summary>
    /// Ignored while a recruit is running, so the screen cannot close under the effect coroutine or
    /// the request callback.
    /// </summary>
    private void returnBack()
    {
        if (m_MakeHeroAim)
        {
            return;
        }
        UIManager.ReturnLastUI(this);
    }

    /// <summary>
    /// Registers the escape callback every frame, then creates or hides card models according to
    /// column visibility.
    /// </summary>
    private void Update()
    {
        UIManager.SetEscapeCallback<UI_Pet>(delegate ()
        {
            returnBack();
        });
        // clipOffset.x is how far the list has scrolled and clipRange.z is the visible width, both
        // in the scroll panel's local units.
        float xoffset = transform.Find("info/items/ScrollView").GetComponent<UIPanel>().clipOffset.x;
        float width = transform.Find("info/items/ScrollView").GetComponent<UIPanel>().clipRange.z;

        for (int i = 0; i < m_ItemObjs.Count; i++)
        {

            // Cards are processed in order, and the loop stops at the last list entry, the
            // placeholder card, which never gets a model. Reaching it returns from Update.
            if (i >= m_Items.Count - 1)
            {
                return;
            }
            PELVATIA_OtherPlayerHeroInfo create3DIntro = new PELVATIA_OtherPlayerHeroInfo();

            create3DIntro.id = (m_Items[i].m_Tbl_Pet.ID);
            create3DIntro.Badge = 0;
            // Column i/2 starts 243 units per column step and is 235 units wide. For i = 4 the
            // column covers 486 to 721, and it counts as visible when xoffset < 721 and xoffset +
            // width > 486.
            if (i / 2 * 243 + 235 > xoffset && i / 2 * 243 < xoffset + width)
            {
                // Only a card whose model anchor is inactive is handled, so each time a column
                // scrolls into view, each card gets at most one creation call.
                if (m_ItemObjs[i].transform.Find("model/model_pos").gameObject.activeInHierarchy == false)
                {
                    // Reads as (i > 0 and the previous pet is owned) or i == 0. The first card and
                    // any card right after an owned pet get a model; other cards only have their
                    // anchor turned on.
                    if (i > 0 && m_Items[i - 1].m_IsInSprite == 1 || i == 0)
                    {
                        UICommon.Create3DCardActivity(create3DIntro, base.gameObject, m_ItemObjs[i].transform.Find("model/model_pos").gameObject, 14, 16384, m_Items[i].m_Tbl_Pet.BGP_perfab, false, i);
                    }


                    m_ItemObjs[i].transform.Find("model/model_pos").gameObject.SetActive(true);
                }

            }
            else
            {


                // Hiding the anchor while off screen lets the branch above create the model again
                // when the column scrolls back.
                m_ItemObjs[i].transform.Find("model/model_pos").gameObject.SetActive(false);
            }
        }

        m_OriXoffset = transform.Find("info/items/ScrollView").GetComponent<UIPanel>().clipOffset.x;
    }

    /// <param name="isCameraMove">如果是从其他界面跳转过来的，则不播放摄像机移动动画。从主城点击获得精灵的按钮，播放摄像机移动动画</param>
    public void InitUI(bool isCameraMove = true)
    {
        // The parameter doubles as m_IsHideUI. When true, the panel stays hidden in Start and
        // appears only after the camera flight, and the list is also rewound.
        m_IsHideUI = isCameraMove;
        initData();
        if (isCameraMove)
        {
            // A fresh entry starts at the first column: clip offset zero and the scroll view at
            // the position recorded in Awake.
            m_uiScrv.gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
            m_uiScrv.gameObject.transform.localPosition = m_ScrvPosition;
        }
    }



    /// <summary>
    /// Rebuilds the screen when returning from another screen. It restores the scroll state that
    /// OnDestroy saved in the statics and places the camera directly, without the flight.
    /// </summary>
    public void SaveData()
    {



        m_uiScrv.gameObject.GetComponent<UIPanel>().clipOffset = m_ScrvOffset;
        m_uiScrv.gameObject.transform.localPosition = m_ScrvPos;



        // False keeps the panel visible in Start and makes CreateCamera skip MoveCam.
        m_IsHideUI = false;
        initData();
    }

    /// <summary>
    /// Rebuilds the cards first, then loads the camera. The camera mode follows m_IsHideUI as set
    /// by the caller.
    /// </summary>
    private void initData()
    {
        init();

        CreateCamera(m_IsHideUI);
    }
    /// <summary>
    /// 初始化所有数据
    /// </summary>
    private void init()
    {
        // Rebuilds the whole list from HeroWrapper on every call. The last entry is always treated
        // as the not-yet-open placeholder.
        m_Items = HeroWrapper.GetPetInfoList();

        // Old clones are destroyed and both lists emptied before cloning, so repeated calls from
        // MakePet or MakePetAim do not stack cards.
        for (int i = 0; i < m_ItemObjs.Count; i++)
        {
            Destroy(m_ItemObjs[i]);
        }
        m_ItemObjs.Clear();
        m_TopUIPanel.Clear();
        for (int i = 0; i < m_Items.Count; i++)
        {

            CloneItem(i);


        }

        // While a course is running, the first card and the card whose pet ID is 40005 swap
        // positions. Both are recorded by CloneItem, so a card with that ID must be in the list.
        if (GameCourse.GetCourseObj().IsDoingCourse())
        {
            m_firstItem.transform.localPosition = m_Guide;
            m_GuideItem.transform.localPosition = m_first;
        }
        // Runs on the shared coroutine host, whose coroutine keeps running whether or not this
        // panel's GameObject is active.
        UIManager.GetCoroutineHost().StartCoroutine(SetPanelDepth());


    }
    /// <summary>
    /// Waits one frame, then sets every card's top panel depth to two above the scroll view's
    /// panel.
    /// </summary>
    private IEnumerator SetPanelDepth()
    {
        // 上层面板深度不设置会出错
        yield return null;
        for (int i = 0; i < m_TopUIPanel.Count; i++)
        {
            m_TopUIPanel[i].GetComponent<UIPanel>().depth = m_uiScrv.GetComponent<UIPanel>().depth + 2;
        }
    }


    /// <summary>
    /// Makes the card for m_Items[index] and places it in the two-row grid. It then fills the card
    /// by state: owned, locked or placeholder.
    /// </summary>
    private void CloneItem(int index)
    {
        PetInfo temp_info = m_Items[index];


        // This local hides the field of the same name, so the field keeps the card that BtnClick
        // picked.
        GameObject m_CurItemObj = Instantiate(m_ItemObj);
        m_CurItemObj.transform.parent = m_ItemObj.transform.parent;
        m_CurItemObj.transform.localScale = new Vector3(1, 1, 1);
        // The last entry is named notopen; all others are named after their pet ID.
        if (index == m_Items.Count - 1)
            m_CurItemObj.name = "notopen";
        else
            m_CurItemObj.name = (temp_info.m_Tbl_Pet.ID).ToString();

        // Even indices fill the top row and odd indices the second row of column index / 2. For
        // example, index 5 lands at template + 2 * m_OffsetX + m_OffsetY.
        if (index % 2 == 0)
        {
            m_CurItemObj.transform.localPosition = m_ItemObj.transform.localPosition + (index / 2) * m_OffsetX;
        }
        else
        {
            m_CurItemObj.transform.localPosition = m_ItemObj.transform.localPosition + (index / 2) * m_OffsetX + m_OffsetY;
        }

        m_CurItemObj.SetActive(true);
        // Recorded for SetPanelDepth.
        m_TopUIPanel.Add(m_CurItemObj.transform.Find("top").gameObject);

        UISprite model = m_CurItemObj.transform.Find("model/model_pos").GetComponent<UISprite>();

        PELVATIA_OtherPlayerHeroInfo create3DIntro = new PELVATIA_OtherPlayerHeroInfo();


        // The placeholder's pet ID is not copied into the model request.
        if (index != m_Items.Count - 1)
        {
            create3DIntro.id = (temp_info.m_Tbl_Pet.ID);
        }
        create3DIntro.Badge = 0;

        UILabel name = m_CurItemObj.transform.Find("top/name").GetComponent<UILabel>();
        SetUILabel3(name);

        GameObject topview = m_CurItemObj.transform.Find("top/pet").gameObject;
        GameObject suo = m_CurItemObj.transform.Find("suo").gameObject;
        GameObject Unlocklbl = m_CurItemObj.transform.Find("jiesuo_lbl").gameObject;
        GameObject WenHao = m_CurItemObj.transform.Find("wenhao").gameObject;
        // Lock, unlock hint and question mark start hidden. Only the locked branch below turns one
        // of them on.
        suo.SetActive(false);
        Unlocklbl.SetActive(false);
        WenHao.SetActive(false);
        int rareIndex = 0;
        // The combat rows and battle picture start hidden.
        m_CurItemObj.transform.Find("top/pet/combat").gameObject.SetActive(false);
        m_CurItemObj.transform.Find("top/pet/combat_tag").gameObject.SetActive(false);
        m_CurItemObj.transform.Find("top/pet/battle_pic").gameObject.SetActive(false);
        // Owned pet: the dark cover is removed, a model is created if the column is visible,
        // rarity comes from the level and the star row is built.
        if (temp_info.m_IsInSprite == 1)
        {
            m_CurItemObj.transform.Find("heidi").gameObject.SetActive(false);
            float xoffset = transform.Find("info/items/ScrollView").GetComponent<UIPanel>().clipOffset.x;
            float width = transform.Find("info/items/ScrollView").GetComponent<UIPanel>().clipRange.z;
            // Same visibility test as in Update, but with a 235-unit column step. For index 2 the
            // column covers 235 to 470.
            if (index / 2 * 235 + 235 > xoffset && index / 2 * 235 < xoffset + width)
            {
                UICommon.Create3DCardActivity(create3DIntro, base.gameObject, model.gameObject, 14, 16384, temp_info.m_Tbl_Pet.BGP_perfab, false, index);
            }





            // Only owned pets get a rarity above 0. It colours the name outline further down.
            rareIndex = GetPetRareByLevel(temp_info.m_NTM_Pet.level);



            UILabel combat = topview.transform.Find("combat").GetComponent<UILabel>();
            combat.text = (HeroWrapper.GetPetCombatPower(temp_info.m_NTM_Pet)).ToString();
            tbl_PetAttr m_PetAttrInfo = GameData.GetPetAttrInfo(temp_info.m_NTM_Pet.id);

            //星级
            GameObject starSpr = topview.transform.Find("star/star_pic").gameObject;
            GameObject redStarSpr = topview.transform.Find("star/red_star_pic").gameObject;
            GameObject starBgSpr = topview.transform.Find("star/star_bg_pic").gameObject;

            starSpr.SetActive(false);
            redStarSpr.SetActive(false);
            starBgSpr.SetActive(false);
            // Five slots are always built. Up to 5 stars, the first star2 slots use star_pic and
            // the rest use star_bg_pic. Above 5, the first star2 - 5 slots use red_star_pic and
            // the rest use star_pic, so seven stars give two red and three normal.
            int star2 = temp_info.m_NTM_Pet.Star;
            if (star2 <= 5)
            {
                for (int i = 0; i < 5; i++)
                {
                    GameObject obj = null;
                    if (i < star2)
                    {
                        obj = Instantiate(starSpr);
                    }
                    else
                    {
                        obj = Instantiate(starBgSpr);
                    }
                    obj.transform.parent = starSpr.transform.parent;
                    obj.transform.localScale = new Vector3(1, 1, 1);
                    // Slot 0 is placed four steps from star_pic and slot 4 sits on it, so filling
                    // runs from that far end.
                    obj.transform.localPosition = starSpr.transform.localPosition + (4 - i) * m_StarOffset;
                    obj.SetActive(true);
                }
            }
            else
            {
                int star3 = star2 - 5;

                for (int i = 0; i < 5; i++)
                {
                    GameObject obj = null;
                    if (i < star3)
                    {
                        obj = Instantiate(redStarSpr);
                    }
                    else
                    {
                        obj = Instantiate(starSpr);
                    }
                    obj.transform.parent = starSpr.transform.parent;
                    obj.transform.localScale = new Vector3(1, 1, 1);
                    obj.transform.localPosition = starSpr.transform.localPosition + (4 - i) * m_StarOffset;
                    obj.SetActive(true);
                }

            }
        }
        else if (temp_info.m_IsInSprite == 0)
        {
            // Not owned: the model, lock and unlock hint appear only for the first card or a card
            // right after an owned pet, and never for the placeholder. Other locked cards show the
            // name and a question mark.
            float xoffset = transform.Find("info/items/ScrollView").GetComponent<UIPanel>().clipOffset.x;
            float width = transform.Find("info/items/ScrollView").GetComponent<UIPanel>().clipRange.z;
            if (index / 2 * 235 + 235 > xoffset && index / 2 * 235 < xoffset + width)
            {
                if (index == 0 || (index > 0 && m_Items[index - 1].m_IsInSprite == 1 && index < m_Items.Count - 1))
                {
                    UICommon.Create3DCardActivity(create3DIntro, base.gameObject, model.gameObject, 14, 16384, temp_info.m_Tbl_Pet.BGP_perfab, false, index);
                    suo.SetActive(true);



                    // CheckIsCanUnlock decides whether the unlock hint is shown. When the check
                    // passes, the hint blinks.
                    if (!CheckIsCanUnlock(temp_info))
                    {
                        Unlocklbl.SetActive(false);

                    }
                    else
                    {
                        Unlocklbl.SetActive(true);


                        // The hint fades out, pauses 0.2 s, fades in and pauses 0.3 s, repeated
                        // forever.
                        ActionFadeOutNGUI fadeout = new ActionFadeOutNGUI(0.5f, 1f);
                        ActionInterval actionInterval = new ActionInterval(0.2f);
                        ActionFadeInNGUI fadeIn = new ActionFadeInNGUI(0.5f, 1f, 0);
                        ActionInterval actionInterval2 = new ActionInterval(0.3f);

                        iAction.AddAction(Unlocklbl.gameObject, new ActionForever(new ActionSequence(new ActionBase[] {
                        fadeout,
                       actionInterval,
                        fadeIn,
                        actionInterval2
                        })));




                    }
                }
                else
                {
                    name.gameObject.SetActive(true);
                    // The placeholder also falls into this branch. A missing table entry shows the
                    // local noopen text.
                    if (temp_info.m_Tbl_Pet != null)
                    {
                        name.text = ResWrapper.GetName(temp_info.m_Tbl_Pet.ID);
                    }
                    else
                    {
                        name.text = GameData.GetLocalText("UI_Pet", "noopen");
                    }
                    WenHao.SetActive(true);

                }

            }
            // The whole top/pet block, with combat power and stars, is hidden for every pet that
            // is not owned.
            topview.SetActive(false);
        }

        // Every card except the placeholder gets its table name and a rarity outline. rareIndex
        // stays 0 for pets that are not owned.
        if (index != m_Items.Count - 1)
        {


            name.text = ResWrapper.GetName(temp_info.m_Tbl_Pet.ID);

            NGuiHelper.SetItemRareWithOutline(name, rareIndex, true);





            // The first card and the card for pet ID 40005 are remembered with their positions so
            // that init can swap them during a course.
            if (index == 0)
            {
                m_first = m_CurItemObj.transform.localPosition;
                m_firstItem = m_CurItemObj;
            }

            if (temp_info.m_Tbl_Pet.ID == 40005)
            {
                m_Guide = m_CurItemObj.transform.localPosition;
                m_GuideItem = m_CurItemObj;
            }
        }

        // All cards share BtnClick, which finds the card's index by comparing the clicked object
        // against m_ItemObjs.
        UIEventListener.Get(m_CurItemObj).onClick = BtnClick;

        // An index into m_ItemObjs matches the same index into m_Items. Update, OnPress and
        // BtnClick rely on this.
        m_ItemObjs.Add(m_CurItemObj);
    }

    private float m_OriXoffset;

    /// <summary>
    /// True only when every unlock condition of the pet passes, so a pet with no conditions is
    /// unlockable. Each check passes the condition's first type and number plus its full type and
    /// number lists, and a negative index fails it. The loop continues after a failure, so every
    /// condition is evaluated.
    /// </summary>
    public static bool CheckIsCanUnlock(PetInfo petinfo)
    {

        bool result = true;


        for (int i = 0; i < petinfo.m_Tbl_Pet.Unlockcondition.Length; i++)
        {
            tbl_UnlockCondition condition = GameData.GetUnlockCondition(petinfo.m_Tbl_Pet.Unlockcondition[i]);

            int unlockIndex = GameData.CheckUnlockCondition(condition.Unlocktype[0], condition.Unlocknum[0], new List<int>(condition.Unlocktype), new List<int>(condition.Unlocknum));
            if (unlockIndex < 0)
            {
                result = false;


            }


        }
        return result;

    }


    /// <summary>
    /// Same check by pet ID. A pet that HeroWrapper already finds by ID returns false before any
    /// condition is read.
    /// </summary>
    public static bool CheckIsCanUnlock(int id)
    {

        tbl_PetAttr petinfo = GameData.GetPetAttrInfo(id);
        if (HeroWrapper.GetPetByID(id) != null)
        {
            return false;

        }
        bool result = true;

        for (int i = 0; i < petinfo.Unlockcondition.Length; i++)
        {
            tbl_UnlockCondition condition = GameData.GetUnlockCondition(petinfo.Unlockcondition[i]);

            int unlockIndex = GameData.CheckUnlockCondition(condition.Unlocktype[0], condition.Unlocknum[0], new List<int>(condition.Unlocktype), new List<int>(condition.Unlocknum));
            if (unlockIndex < 0)
            {
                result = false;


            }


        }
        return result;
    }


    /// <summary>
    /// 显示技能详细描述的tips
    /// </summary>
    /// <param name="go"></param>
    /// <param name="state"></param>
    private void OnPress(GameObject go, bool state)
    {
        // Looks for the card whose top/skill_icon is the pressed object. The matching index also
        // selects the pet in m_Items.
        for (int i = 0; i < m_ItemObjs.Count; i++)
        {
            if (go == m_ItemObjs[i].transform.Find("top/skill_icon").gameObject && state)
            {
                PicTipsBgType tipsType = PicTipsBgType.HorizontalBottomLeft;
                Vector3 offSet = new Vector3(-35, 0, 0);
                float x = go.transform.position.x;
                float y = go.transform.position.y;
                // The icon's world-position quadrant picks the tip layout: the left side gets an x
                // offset of -35 and the right side +35. An icon at (0.3, -0.2) uses the
                // bottom-right layout with offset 35.
                if (x <= 0 && y <= 0)
                {
                    tipsType = PicTipsBgType.HorizontalBottomLeft;
                    offSet = new Vector3(-35, 0, 0);
                }
                else if (x > 0 && y <= 0)
                {
                    tipsType = PicTipsBgType.HorizontalBottomRight;
                    offSet = new Vector3(35, 0, 0);
                }
                else if (x <= 0 && y > 0)
                {
                    tipsType = PicTipsBgType.HorizontalTopLeft;
                    offSet = new Vector3(-35, 0, 0);
                }
                else if (x > 0 && y > 0)
                {
                    tipsType = PicTipsBgType.HorizontalTopRight;
                    offSet = new Vector3(35, 0, 0);
                }


                UI_PicTips.ShowPetSkillTips(go, m_Items[i].m_Tbl_Pet.ID, tipsType, offSet);
                break;
            }
        }

        // Releasing any pressed object closes the tip.
        if (!state)
        {
            UI_PicTips.OffTips();
        }
    }

    /// <summary>
    /// 将UILabel控件左上角与其父节点对齐
    /// </summary>
    private void SetUILabel(UILabel uiLabel)
    {
        // Grows freely with its text from a left pivot, so a longer value extends to the right.
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Left;
        uiLabel.alignment = NGUIText.Alignment.Left;

    }
    private void SetUILabel3(UILabel uiLabel)
    {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        // Grows freely around a centre pivot, so the name stays centred on the card.
        uiLabel.pivot = UIWidget.Pivot.Center;
        uiLabel.alignment = NGUIText.Alignment.Center;

    }
    /// <summary>
    /// 设置UILabel向上自动拉伸
    /// </summary>
    /// <param name="uiLabel"></param>
    private void SetUILabel2(UILabel uiLabel)
    {
        // Only the height grows. With a bottom-left pivot, the label expands upward from a fixed
        // bottom edge.
        uiLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
        uiLabel.pivot = UIWidget.Pivot.BottomLeft;
        uiLabel.alignment = NGUIText.Alignment.Left;

    }
    /// <summary>
    /// 点击了人物后播放对话
    /// </summary>
    /// <param name="act"></param>
    private void ModClick(Gesture act)
    {
        // Without a camera no ray can be cast, so touches before CreateCamera finishes are
        // ignored.
        if (m_3DCamera == null)
        {
            return;
        }
        // Casts a ray from the touch point through the 3D camera. Only the first hit counts, so
        // anything other than the NPC copy is ignored, even with the NPC behind it.
        Ray theRay = m_3DCamera.GetComponent<Camera>().ScreenPointToRay(act.position);

        RaycastHit hit;

        if (Physics.Raycast(theRay, out hit))
        {
            if (!hit.transform.name.Equals(m_NpcObj.name))
            {
                return;
            }




            // The previous bubble is destroyed before a new one is made, so only one bubble is
            // shown at a time.
            if (m_CurDialogObj != null)
            {
                Destroy(m_CurDialogObj);
                m_CurDialogObj = null;
            }

            m_CurDialogObj = NGuiHelper.SetVerticalDialog(RandomDialogDes(), m_DialogObj, "talk_lbl", "talk_bg");
            UIManager.SetDepth(m_CurDialogObj);
        }
    }


    private void OnTouchUp(Gesture act)
    {
        // Every touch release reaches ModClick, which decides from the raycast whether it hit the
        // NPC copy.
        ModClick(act);
    }

    /// <summary>
    /// Sends the recruit request for pet Id. On success with rt 0, the item change is applied and
    /// the result screen loads; its init callback clears m_MakeHeroAim, rewinds the list and
    /// rebuilds the cards. A non-zero rt clears m_MakeHeroAim and logs the error.
    /// </summary>
    private void MakePet(int Id)
    {
        HttpCmd Cmd = HttpCmd.CmdMakePet(Id);
        StartCoroutine(HttpBase.SendMsg(Cmd, delegate (HttpResult ret, string strJson)
        {
            UnityEngine.Debug.Log("MakePet: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_EquipBadge jo = GameJson.ToObject<PELVATIA_EquipBadge>(strJson);
                if (0 == jo.rt)
                {
                    // Stores false for Buy_Pet in user data while the player flag is still unset.
                    // The player flag itself is set to true later, in the result callback.
                    if (!PlayerData.GetFlagValue(PlayerData.EN_Flag.Buy_Pet))
                    {
                        UserData.SetUserData(PlayerData.EN_Flag.Buy_Pet, false);
                    }
                    PlayerData.UpdateItemChange(jo.ItemChange, strJson);
                    StartCoroutine(UICommon.LoadUIRes(UI_PubsBg.GetResName(), delegate ()
                    {
                        UIManager.GetPubsBg().initData(delegate ()
                        {
                            // The rewind and rebuild happen only when a previous scene name is
                            // recorded.
                            if (SceneMgr.m_LastSceneName != string.Empty)
                            {


                                if (!PlayerData.GetFlagValue(PlayerData.EN_Flag.Buy_Pet))
                                {
                                    PlayerData.SetFlagValue(PlayerData.EN_Flag.Buy_Pet, true);
                                }

                                m_MakeHeroAim = false;
                                m_uiScrv.gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
                                m_uiScrv.gameObject.transform.localPosition = m_ScrvPosition;

                                init();
                            }
                        });

                        // The animation starts right after initData is requested, without waiting
                        // for its callback.
                        UI_PubsBg.PlayAnim2(Id, 1, false, 0, null, false, false);
                    }));

                }
                else
                {
                    m_MakeHeroAim = false;
                    UnityEngine.Debug.Log(jo.err);
                }
            }
        }, 0, 6f, true));
    }


    /// <summary>
    /// Plays the recruit effect using the m_SpriteEffectObjs layout from CreateSpriteEffect and the
    /// m_CurItemObj set by BtnClick. The sequence is: shade, s1, five particles flying from the bar
    /// to the model, bar fill, s3 burst, then the result screen. Waits of 0.5, 0.3, 0.5 and 0.8
    /// seconds separate the stages.
    /// </summary>
    private IEnumerator MakePetAim(int Id )
    {
        m_Cover = UIManager.GrayShadeBg(999, base.gameObject, 0.01f);
        UICommon.SetUILayerCurtain(m_Cover);
        UIManager.SetDepth(m_Cover);

        yield return new WaitForSeconds(0.5f);

        m_SpriteEffectObjs[0].SetActive(true);

        Vector3 endPos = m_CurItemObj.transform.Find("model/model_pos").position;

        UISprite uiSprBar = m_CurItemObj.transform.Find("top/sprite/bar/bar").GetComponent<UISprite>();
        // Width change for the bar, started only after the particles have flown for 0.3 seconds.
        ActionSprWidthChange sprAction = new ActionSprWidthChange(0.7f, 0, 24);

        GameObject barPosObj = uiSprBar.transform.Find("pos").gameObject;
        float X = 0;
        int count = 1;
        // Control-point offsets, one per particle. Particle i uses pos[i - 1], so the five paths
        // bend differently.
        Vector3[] pos =
        {
            new Vector3(0.2f,0.2f,0),
            new Vector3(-0.2f,0.5f,0),
            new Vector3(0.4f,-0.1f,0),
            new Vector3(-0.4f,0.4f,0),
            new Vector3(-0.1f,-0.2f,0),
        };
        // Indices 1 to 5 are the five flying effects. Each starts at the bar's pos marker, placed
        // at x = 66, and follows a spline through its offset point to the model anchor.
        for (int i = 1; i < 6; i++)
        {

            m_SpriteEffectObjs[i].SetActive(true);
            X = 66;

            barPosObj.transform.localPosition = new Vector3(X, 0, 0);

            m_SpriteEffectObjs[i].transform.position = barPosObj.transform.position;

            Vector3 startPos = m_SpriteEffectObjs[i].transform.position;


            ActionBSplineTo actionBezierTo = new ActionBSplineTo(1, startPos, startPos + pos[i - 1], endPos);

            // count is shared by all five callbacks and starts at 1. Each finished flight hides
            // the next of entries 1 to 5, in order of completion.
            iAction.AddAction(m_SpriteEffectObjs[i], new ActionSequence(new ActionBase[] { actionBezierTo, new ActionCallback(delegate ()
            {
                m_SpriteEffectObjs[count].SetActive(false);
                count++;
            }) }));
        }

        yield return new WaitForSeconds(0.3f);

        iAction.AddAction(uiSprBar.gameObject, sprAction);

        yield return new WaitForSeconds(0.5f);

        // Entry 6 (s3) plays at the model anchor after the bar has started filling.
        m_SpriteEffectObjs[6].transform.position = endPos;
        m_SpriteEffectObjs[6].SetActive(true);

        yield return new WaitForSeconds(0.8f);
        m_SpriteEffectObjs[0].SetActive(false);
        m_SpriteEffectObjs[6].SetActive(false);
        // The CameraMain under the effects' parent is turned off here and turned back on in the
        // result callback after the list is rebuilt.
        m_SpriteEffectObjs[6].transform.parent.Find("CameraMain").gameObject.SetActive(false);

        StartCoroutine(UICommon.LoadUIRes(UI_PubsBg.GetResName(), delegate ()
        {
            UIManager.GetPubsBg().initData(delegate ()
            {
                if (SceneMgr.m_LastSceneName != string.Empty)
                {


                    if (!PlayerData.GetFlagValue(PlayerData.EN_Flag.Buy_Pet))
                    {
                        PlayerData.SetFlagValue(PlayerData.EN_Flag.Buy_Pet, true);

                    }

                    m_MakeHeroAim = false;
                    m_uiScrv.gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
                    m_uiScrv.gameObject.transform.localPosition = m_ScrvPosition;
                    init();
                    m_SpriteEffectObjs[6].transform.parent.Find("CameraMain").gameObject.SetActive(true);

                }
            });
            UI_PubsBg.PlayAnim2(Id, 1, false, 0, null, false, false);
            // The shade is destroyed as soon as the result screen has loaded, not after its init
            // finishes.
            if (m_Cover != null)
            {
                Destroy(m_Cover);

            }

            m_Cover = null;



        }));



    }

    /// <summary>
    /// Set by CloneItem for the first card and the card of pet ID 40005. init swaps their positions
    /// during a course.
    /// </summary>
    GameObject m_firstItem;
    GameObject m_GuideItem;
    Vector3 m_first;
    Vector3 m_Guide;

    /// <summary>
    /// Shared click handler for the back button, the guide button and every card. Everything is
    /// ignored while m_MakeHeroAim is set.
    /// </summary>
    private void BtnClick(GameObject obj)
    {
        if (m_MakeHeroAim)
        {
            return;
        }
        if (obj == m_BtnBack)
        {
            returnBack();
            return;
        }
        else if (obj == m_BtnGuide)
        {
            StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName(), delegate ()
            {
                UI_GameIntroduction introuI = UIManager.GetGameIntroduction();
                introuI.InitData("UI_Pet");
                NGuiHelper.NGuiPopup(introuI.gameObject, null);
            }));
            return;
        }
        else
        {
            for (int i = 0; i < m_ItemObjs.Count; i++)
            {
                if (obj == m_ItemObjs[i])
                {
                    PetInfo info;


                    // The placeholder card only shows a hint.
                    if (i >= m_Items.Count - 1)
                    {
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_Pet", "PleaseHope"));
                        return;
                    }
                    // A card can be opened only when the card before it is owned; otherwise a
                    // not-open hint appears. This matches the rule CloneItem and Update use for
                    // creating models.
                    if (i > 0 && m_Items[i - 1].m_IsInSprite == 0)
                    {
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_Pet", "NotOpen"));
                        return;
                    }
                    // Stored for MakePetAim, which reads this card's model and bar.
                    m_CurItemObj = m_ItemObjs[i];
                    m_CurSpriteNum = ItemWrapper.GetItemCount(m_Items[i].m_Tbl_Pet.SpiritID);
                    m_CurNeedSpriteNum = HeroWrapper.FindHeroEvoCost(m_Items[i].m_Tbl_Pet.ID, 0);

                    info = m_Items[i];
                    // Not owned: an unlockable pet gets a confirm dialog that sets m_MakeHeroAim
                    // and calls MakePet. Any other pet opens the unlock-condition screen.
                    if (info.m_IsInSprite == 0)
                    {
                        if (CheckIsCanUnlock(info))
                        {
                            StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), delegate ()
                            {
                                UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_Pet", "recruitPet"), string.Empty, GameData.GetLocalText("UI_Pet", "confirm"), delegate ()
                                {
                                    m_MakeHeroAim = true;

                                    MakePet(info.m_Tbl_Pet.ID);






                                });
                            }));
                        }
                        else
                        {
                            UI_UnlockCondition.CreateUIByPetInfo(info);

                        }
                    }
                    else
                    {
                        // Owned: opens the detail screen, with serverEvo set to 1 when HeroWrapper
                        // reports that the pet's skill can change. The town scene is hidden, this
                        // screen is destroyed and UI_Pet is registered as the screen to return to.
                        // OnDestroy saves the scroll state that SaveData later restores.
                        StartCoroutine(UICommon.LoadUIRes(UI_PetDetail.GetResName(), delegate ()
                        {

                            int serverEvo = 0;
                            if (HeroWrapper.IsPetSkillCanChangeById(info.m_NTM_Pet.id))
                            {
                                serverEvo = 1;
                            }

                            UIManager.GetPetDetail().InitUI(info.m_NTM_Pet.id, serverEvo);
                            Town_Manager.SceneCtrl.ShowScene(false);
                            UIManager.DestroyPet();
                            UIManager.AddLastUI<UI_Pet>();
                        }));

                    }
                }
            }
        }
    }

    /// <summary>
    /// 创建摄像机
    /// </summary>
    /// <param name="isCameraMove">是否播放摄像机移动动画</param>
    private void CreateCamera(bool isCameraMove)
    {

        // Loads the camera prefab, replaces any existing camera and computes the end pose m_Pos
        // and m_Rot relative to the NPC copy.
        List<string> prefabList = new List<string> { "Prefabs/Cutscenes/ComboSkill/ComboSkillCamera" };
        //相机
        UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(prefabList, delegate ()
        {

            // Repeated rebuilds replace the camera rather than adding another one.
            if (m_3DCamera != null)
            {
                Destroy(m_3DCamera);
            }

            m_3DCamera = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/ComboSkill/ComboSkillCamera");



            // The prefab's own local pose is saved and put back before MoveCam when the camera is
            // going to fly.
            Vector3 oldPos = m_3DCamera.transform.localPosition;
            Quaternion oldRot = m_3DCamera.transform.localRotation;

            //与NPC保持3.8米的距离
            m_3DCamera.transform.position = m_NpcObj.transform.position + new Vector3(0, 1.5f, 0) * 3.8f;
            // The offset works out to (0, 5.7, 0) above the NPC copy. The rotation is the NPC's
            // rotation plus 3 degrees of pitch and 20 degrees of yaw.
            m_3DCamera.transform.rotation = Quaternion.Euler(m_NpcObj.transform.rotation.eulerAngles + new Vector3(3, 20, 0));

            Vector3 angle = m_3DCamera.transform.eulerAngles;

            // The end position is the world point 30 units deep at viewport (0.15, 0.6) as seen
            // from this temporary pose. The end rotation adds 180 degrees to its yaw so the camera
            // looks back.
            m_Pos = m_3DCamera.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.15f, 0.6f, 30));
            m_Rot = Quaternion.Euler(new Vector3(angle.x, angle.y - 180, angle.z));
            // Flight mode restores the prefab pose and animates. Direct mode applies the end pose
            // and field of view at once and hides the town characters.
            if (isCameraMove)
            {
                m_3DCamera.transform.localPosition = oldPos;
                m_3DCamera.transform.localRotation = oldRot;
                MoveCam();

            }
            else
            {
                m_3DCamera.GetComponent<Camera>().fieldOfView = m_Fov;
                m_3DCamera.transform.localPosition = m_Pos;
                m_3DCamera.transform.localRotation = m_Rot;
                Town_Manager.SceneCtrl.GetCharacter().SetActive(false);

            }



        }));

    }


    /// <summary>
    /// Starts the 3D camera at the main camera's pose and field of view, then hides the main camera
    /// and player names. Move, field-of-view and rotation actions then run in parallel on the
    /// camera, each lasting time.
    /// </summary>
    private void MoveCam()
    {
        //摄像机开始动画得位置 主城动画结束位置
        GameObject cameraMain = Town_Manager.SceneCtrl.GetMainCamera();
        m_3DCamera.transform.position = cameraMain.transform.position;
        m_3DCamera.transform.rotation = cameraMain.transform.rotation;
        m_3DCamera.GetComponent<Camera>().fieldOfView = cameraMain.GetComponent<Camera>().fieldOfView;


        //角色 角色名字 技能 攻击范围 隐藏
        Town_Manager.SceneCtrl.GetPlayerNames().SetActive(false);
        cameraMain.SetActive(false);
        //计算距离，加速度匀速移动
        float acceleration = 100;//加速度
        // time = sqrt(distance / 100), so a distance of 400 gives 2 seconds.
        float time = Mathf.Sqrt(Vector3.Distance(m_3DCamera.transform.localPosition, m_Pos) / acceleration);

        // Only the move sequence ends with a callback. It hides the town characters and starts
        // SetUI, which shows the panel 0.5 seconds later.
        iAction.AddAction(m_3DCamera, new ActionSequence(new ActionBase[] {
            new ActionAcceleratedMoveTo(time, m_Pos),
            new ActionCallback(delegate() {
                Town_Manager.SceneCtrl.GetCharacter().SetActive(false);
                UIManager.GetCoroutineHost().StartCoroutine(SetUI());
            })
        }));

        //FOV 先减后加 镜头拉远
        iAction.AddAction(m_3DCamera, new ActionSequence(new ActionBase[] {
            new ActionCameraFov(time, m_Fov)
        }));

        //摄像机 先减后加 镜头旋转
        iAction.AddAction(m_3DCamera, new ActionSequence(new ActionBase[] {
            new ActionRotateTo(time, m_Rot)
        }));


    }





    /// <summary>
    /// Shows the panel hidden in Start, half a second after the camera arrives.
    /// </summary>
    private IEnumerator SetUI()
    {
        yield return new WaitForSeconds(0.5f);
        this.gameObject.SetActive(true);
    }
    // 排序函数
    private int sortedFunc(PetInfo item1, PetInfo item2)
    {
        // 有精灵的排前面

        if (item1.m_IsInSprite < item2.m_IsInSprite)
        {
            // A negative result puts item1 first. Owned pets (m_IsInSprite 1) come before the
            // others.
            return 1;
        }
        else if (item1.m_IsInSprite > item2.m_IsInSprite)
        {
            return -1;
        }
        else
        {
            // 是否在编队
            if (item1.m_IsInSprite == 1)
            {
                // Among owned pets, lower m_IsLineUp comes first, then higher level, then higher
                // Star, then higher ID.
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
            else
            {
                // 精灵数量进行比较
                if (item1.m_SpriteRatio < item2.m_SpriteRatio)
                {
                    // Among pets that are not owned, higher m_SpriteRatio comes first, then higher
                    // ID.
                    return 1;
                }
                else if (item1.m_SpriteRatio > item2.m_SpriteRatio)
                {
                    return -1;
                }
                else
                {
                    // id排序 id从大到小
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

        // Returns 0 when every compared field is equal, including two pets that share an ID.
        return 0;
    }



    ///获取当前的资源目录
    ///在图鉴中时拼接的时NormalRes的目录下的
    public static List<string> GetResName()
    {
        // Resources this screen needs: its own prefab and the small 3D card resources. OnDestroy
        // releases the same list.
        List<string> lstRes = new List<string>();
        lstRes.Add("Pet/UI_Pet");
        lstRes.Add(UICommon.Get3DSmallCardResPath());

        return lstRes;

    }



    void OnDestroy()
    {
        // Saves the scroll state to the statics for SaveData, then destroys the camera and the NPC
        // copy. It also unsubscribes the touch handler and releases the screen's resources.
        m_ScrvPos = m_uiScrv.transform.localPosition;
        m_ScrvOffset = m_uiScrv.GetComponent<UIPanel>().clipOffset;
        if (m_3DCamera != null)
            Destroy(m_3DCamera);
        if (m_NpcObj != null)
            Destroy(m_NpcObj);
        EasyTouch.On_TouchUp -= OnTouchUp;
        UIManager.RemoveDict<UI_Pet>();

        UICommon.ReleaseAssetFromDict(GetResName());
    }

    /// <summary>
    /// Maps a level to the rarity index used for the name outline. Level 90 and up gives 10, 60 to
    /// 89 gives 6, 40 to 59 gives 3, 20 to 39 gives 1 and below 20 gives 0, so level 45 returns 3.
    /// </summary>
    public static int GetPetRareByLevel(int level)
    {
        if (level >= s_PetRareUpLv[4])
        {

            return 10;




        }
        else if (level >= s_PetRareUpLv[3])
        {
            return 6;


        }
        else if (level >= s_PetRareUpLv[2])
        {
            return 3;


        }
        else if (level >= s_PetRareUpLv[1])
        {
            return 1;


        }
        else
        {
            return 0;

        }
    }


}
