/*
 * Runs the recruit screen. The static EnterBar fetches or reuses PlayerData.PubsInfo, picks
 * m_CurType from s_IsSoulOpen and s_IsKorea, and loads the bundles. It then gets the screen,
 * builds its 3D scene with CreatePub3D and calls SetShowMode, which needs m_3DCamera and so must
 * come after CreatePub3D. SetShowMode switches between PubsMain, where SetPubMain lays out one
 * card per draw station, and BuyHero, where the camera moves to station m_CurIndex and
 * SetPubDetail fills prices and buy handlers. Buy clicks reach PickChest or PickSoulBox, which
 * send the request, update PlayerData, play the draw animation, open the result UI and destroy
 * this screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Instance fields describe the screen currently built. The static fields below outlive it, so a
/// screen rebuilt by EnterBar after a draw reopens in the same mode and at the same station.
/// </summary>
public class UI_Pubs_New : MonoBehaviour
{
    /// <summary>
    /// Set to true by PickChest after a successful draw made while PlayerData.GetFlagValue(0) is
    /// false; nothing in this class sets it back.
    /// </summary>
    public static bool m_IsFirst = false;
    /// <summary>
    /// Like m_IsFirst, but set by a draw made while flag 0 is set and flag 1 is not.
    /// </summary>
    public static bool m_IsFirst2 = false;
    /// <summary>
    /// Reset and recomputed by the online path of EnterBar. It becomes true when the VIP config
    /// SoulBoxOpen value for the player's level is zero or more, or when an event with EventID 10
    /// has started. The cached path of EnterBar and OnEnable read the last value.
    /// </summary>
    public static bool s_IsSoulOpen = false;
    /// <summary>
    /// Set to true by PickSoulBox before its request goes out; this class never clears it.
    /// </summary>
    public static bool s_IsFromSoulBox = false;
    /// <summary>
    /// Station shown in BuyHero mode, or -1 on the main view. It indexes m_CameraPosList,
    /// DialogFlag, the hero models named "hero" plus the index, and the card button list, so it
    /// must lie in 0 to m_MaxIndex - 1 whenever BuyHero is shown.
    /// </summary>
    private static int m_CurIndex = -1;
    /// <summary>
    /// Station count set by SetPubMain: 2, or 3 for the Korea types, plus 1 for the soul box types.
    /// Being static, it keeps the last count when a screen opens straight into BuyHero without
    /// running SetPubMain.
    /// </summary>
    private static int m_MaxIndex = 0;
    /// <summary>
    /// Last mode passed to SetShowMode. EnterBar hands it back to SetShowMode, so a rebuilt screen
    /// reopens in the view the player left.
    /// </summary>
    public static PubShowMode m_CurMode = PubShowMode.PubsMain;
    private static bool m_isPubMain = false;
    /// <summary>
    /// Chosen in EnterBar before the screen is fetched. SetSoulLimit in Awake, OnEnable,
    /// CreatePub3D and the station mapping in SetPubDetail all read it.
    /// </summary>
    public static PubType m_CurType;
    /// <summary>
    /// Target camera position of the latest SetShowMode call, written before any camera tween
    /// starts.
    /// </summary>
    public static Vector3 m_CurCameraPos;
    /// <summary>
    /// Camera targets per station, rebuilt by SetSoulLimit: 4 entries for Korea_SoulBox, 2 for
    /// Normal and 3 for SoulBox and Korea. These counts match the number of stations SetPubMain
    /// builds for each type.
    /// </summary>
    private static List<Vector3> m_CameraPosList = null;

    /// <summary>
    /// Camera target for the main view.
    /// </summary>
    Vector3 CameraPos = new Vector3(-1.62f, 0.03f, -9.47f);

    private GameObject m_BtnBack = null;
    /// <summary>
    /// Each card's "anniu1" button, in the order SetPubMain created the cards, so a button's list
    /// position equals its station index for BtnClick.
    /// </summary>
    private List<GameObject> m_BtnCheckList = null;
    /// <summary>
    /// Element 0 is the single draw button and element 1 the ten draw button; BtnClick and the
    /// Set*Call methods rely on this order.
    /// </summary>
    private List<GameObject> m_BtnBuyList = null;

    private GameObject m_uiPub;
    private GameObject m_MainItem;
    private GameObject m_SecretItem;
    private GameObject m_NormalItem;
    private GameObject m_BtnHeroBook;
    private GameObject m_Cover;
    private GameObject m_uiUseItem;
    private UILabel m_LbTitle;
    private UILabel m_uiLabelBronzeTime;
    private UILabel m_uiLabelGoldTime;
    private UILabel m_uiLabelHighTimes;
    private List<Transform> m_PosList;
    /// <summary>
    /// Card clones made by SetPubMain. ResetData destroys them on every SetShowMode, so old cards
    /// never stack up.
    /// </summary>
    private List<GameObject> m_NormalItemList;
    /// <summary>
    /// Head icons built by setSecretRight; a non-empty list makes later calls skip the rebuild.
    /// OnDestroy replaces it with an empty list.
    /// </summary>
    private List<GameObject> m_SecretHeadList = new List<GameObject>();

    /// <summary>
    /// Replaced by setCommonInfo on every mode change; returnBack and CallBackBtnClickEvent invoke
    /// it.
    /// </summary>
    private Pubs_Callback m_ClickBtnBack;
    /// <summary>
    /// Single and ten draw handlers rebuilt by the Set*Call method of the station shown. Each
    /// closure keeps the values read when it was built.
    /// </summary>
    private Pubs_Callback m_ClickBuyOne;
    private Pubs_Callback m_ClickBuyTen;

    /// <summary>
    /// Gates swipes and 3D clicks. A swipe that moves the camera and the start of PickChest clear
    /// it. The camera tween callback or the end of a draw sets it again.
    /// </summary>
    private bool m_MoveFlag = true;

    /// <summary>
    /// Milliseconds until the next free draw, recomputed each frame in Update from
    /// PlayerData.NextFreeTime[0] or [1] minus PlayerData.SystemTime. Zero or less means the timer
    /// has run out.
    /// </summary>
    private long m_BronzeFreeTime;
    private long m_GoldFreeTime;

    private UI_Pubs3D m_uiPubs3D;
    private Camera m_3DCamera;
    /// <summary>
    /// True from the start of a draw until its result UI has loaded or the server refuses it.
    /// BtnClick and returnBack ignore input meanwhile.
    /// </summary>
    private bool m_AnimFlag =false;
    /// <summary>
    /// Live clone of the m_DialogObj template. At most one exists, because ShowRoleDialog and
    /// SetShowMode destroy the old one first.
    /// </summary>
    private GameObject m_CurDialogObj = null;
    private GameObject m_DialogObj;
    /// <summary>
    /// One first-show flag per station; four entries cover the largest layout. getDialogID clears a
    /// station's flag the first time it picks a line for it.
    /// </summary>
    private bool[] DialogFlag = new bool[4] {true, true, true, true};
    /// <summary>
    /// Dialog type numbers by station. DialogType serves Normal and SoulBox, which have up to 3
    /// stations; DialogType2 serves the Korea types, which have up to 4.
    /// </summary>
    private int[] DialogType = new int[3] {14, 15, 16};
    private int[] DialogType2 = new int[4] {14, 20, 15, 16};
    /// <summary>
    /// Three texts filled in Awake; setNormal reads them by station index.
    /// </summary>
    public List<string> m_PubsDeslist = new List<string>();


    /// <summary>
    /// Names of effect children under each hero position, picked by the adjusted station index in
    /// CardAnim. TenCardAnimName has only two entries, so ten draws must land on index 0 or 1.
    /// </summary>
    private string[] CardAnimName = new string[]{"effect_putongchouka_1", "effect_zuanshichouka_1", "effect_hunxia"};
    private string[] TenCardAnimName = new string[]{"effect_putongchouka_2", "effect_zuanshichouka_2"};
    /// <summary>
    /// Ids parsed from the latest draw reply; IsChangeToSprite removes one copy per lookup.
    /// </summary>
    private List<int> m_RewardHeroIdList = new List<int>();
    public static bool s_IsKorea;
    /// <summary>
    /// Station index last given to SetPubDetail; OnPressKaQuan uses it to choose which item tip to
    /// show.
    /// </summary>
    private int m_Type;
    /// <summary>
    /// Set when a press starts on m_Cover. OnTouchUp consumes it and turns the release into a 3D
    /// click.
    /// </summary>
    private bool m_ClickFlag = false;
    /// <summary>
    /// Four hero ids copied by SetSoulLimit: three from PubsInfo.SoulBox[0] and one from
    /// SoulBox[1][0].
    /// </summary>
    public List<int> m_SoulBoxHeroId;
    /// <summary>
    /// Effect that CreatePub3D parents to the 3D camera; LightAnimOn and LightAnimOff fade its
    /// material.
    /// </summary>
    private GameObject m_BlackCurtain;

    /// <summary>
    /// Row of event reward icons built by SetPickChestUP. It is shown on the main view and the gold
    /// station; SetPubDetail hides it first.
    /// </summary>
    private GameObject m_uiPickChestUP;

    /// <summary>
    /// Ranking panel for the soul box event. OpenRankList fills it, and Update keeps its bar and
    /// remaining time current.
    /// </summary>
    private GameObject m_RankList;
    private GameObject m_RanklistBar;
    private List<GameObject> m_RankListObj = new List<GameObject>();

    private UI_TopControl m_uiTopControl;
	/// <summary>
	/// Last active event with EventID 12 found by SetPickChestUP; its EndTime feeds the tip
	/// countdown.
	/// </summary>
	private NTM_EventA m_Event;

    /// <summary>
    /// Base resources of the screen. Each call returns a new list, so EnterBar can add the 3D
    /// prefab for the chosen type without changing what OnDestroy releases.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string> {
            "Prefabs/UI/Pubs/UI_Pubs_New",
            "Prefabs/UI/Pubs/effect_gaojichouka_black",
            "LightMap/pub/LightmapFar-0",
            "LightMap/pub3/LightmapFar-0",
            "Prefabs/Cutscenes/Pub/effect_gaojichouka_1_shouzhi",
            "Prefabs/Cutscenes/Pub/effect_gaojichouka_1_shu",
            "Prefabs/Cutscenes/Pub/effect_gaojichouka_1_shu_2",
            "Prefabs/Cutscenes/Pub/effect_gaojichouka_1_shu_3"
        };
    }

    /// <summary>
    /// Undoes Start and CreatePub3D. The touch handler is removed, and the 3D scene, which
    /// CreatePub3D creates without a parent, is destroyed with the ambient light set back to white.
    /// </summary>
    void OnDestroy()
    {
        EasyTouch.On_TouchUp -= OnTouchUp;
        if (m_uiPubs3D != null)
        {
            RenderSettings.ambientLight = new Color(1f, 1f, 1f);
            Destroy(m_uiPubs3D.gameObject);
            m_SecretHeadList = new List<GameObject>();
        }
        // Removes the screen from UIManager's lookup, releases the base resources and restores the
        // music changed in Awake.
        UIManager.RemoveDict<UI_Pubs_New>();
        UICommon.ReleaseAssetFromDict(GetResName());
        Tools.RestoreBgm();
    }
    
    /// <summary>
    /// Finds and prepares child widgets, hides the templates that later steps clone, and wires
    /// input. CreatePub3D only runs later on this instance, so nothing here may touch m_3DCamera or
    /// m_uiPubs3D.
    /// </summary>
    void Awake()
    {
        Tools.PlaySpecialBgm("tavern", true);

        m_uiTopControl = UI_TopControl.CreateTopControl(gameObject);
        // Anchors the top bar, back button and title to the screen edges.
        UICommon.SetAnchorPosByScreen(new List<UIAnchor> {
            m_uiTopControl.gameObject.GetComponent<UIAnchor>(), 
            transform.Find("fanhui").gameObject.GetComponent<UIAnchor>(),
            transform.Find("jiuguan_title").gameObject.GetComponent<UIAnchor>(),
        },gameObject);
        m_uiTopControl.SetPubsShow();

        m_BtnBack = transform.Find("fanhui/liaolifanhui").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        
        //init UI
        m_uiPub = transform.Find("jiuguan").gameObject;
        // Stays hidden until setCommonInfo activates it during the first SetShowMode.
        m_uiPub.SetActive(false);
        m_MainItem = m_uiPub.transform.Find("yingxiong_xiao").gameObject;
        // m_MainItem is the card template. Every frame and glow variant is switched off here, so
        // clones made by SetPubMain start blank and setNormal or setSecret turns on only the one
        // that fits.
        m_MainItem.SetActive(false);
        m_MainItem.transform.Find("zikuang").gameObject.SetActive(false);
        m_MainItem.transform.Find("lvkuang").gameObject.SetActive(false);
        m_MainItem.transform.Find("hongkuang").gameObject.SetActive(false);
        m_MainItem.transform.Find("lankuang").gameObject.SetActive(false);
        m_MainItem.transform.Find("ziguang").gameObject.SetActive(false);
        m_MainItem.transform.Find("huangguang").gameObject.SetActive(false);
        m_MainItem.transform.Find("languang").gameObject.SetActive(false);

        UILabel lbComment = m_MainItem.transform.Find("shoucao").GetComponent<UILabel>() as UILabel;
        string Text = GameData.GetLocalText("UI_Pubs_New","Word1");
        // Set on the template so every cloned card inherits the text.
        lbComment.text = GameData.GetLocalText("UI_Pubs_New","Word1");

        lbComment = m_MainItem.transform.Find("teding").GetComponent<UILabel>() as UILabel;
        
        m_NormalItem = m_uiPub.transform.Find("yingxiong_da").gameObject;
        m_NormalItem.SetActive(false);
        UISprite uiLangmujiu = m_NormalItem.transform.Find("da_button/yige/langmujiu1").GetComponent<UISprite>() as UISprite;
        uiLangmujiu.gameObject.SetActive(false);
        UISprite uiBoluopi = m_NormalItem.transform.Find("da_button/yige/boluopi1").GetComponent<UISprite>() as UISprite;
        uiBoluopi.gameObject.SetActive(false);

        lbComment = m_NormalItem.transform.Find("da_button/yige/shige").GetComponent<UILabel>() as UILabel;
        lbComment.text = GameData.GetLocalText("UI_Pubs_New","BuyOne");

        lbComment = m_NormalItem.transform.Find("da_button/shige/9zhe").GetComponent<UILabel>() as UILabel;
        // Tilts the "9zhe" label by -45 degrees and pins it at (98, 13) on the ten draw button.
        lbComment.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -45f));
        lbComment.transform.localPosition = new Vector3(98f, 13f, 0f);

        m_SecretItem = m_uiPub.transform.Find("hunxia").gameObject;
        m_SecretItem.SetActive(false);

        m_LbTitle = transform.Find("jiuguan_title/jiuguan").GetComponent<UILabel>() as UILabel;

        m_PosList = new List<Transform>();
        // Collects "zuobiao1" to "zuobiao5" in that order.
        for (int i = 1; i <= 5; ++i)
        {
            m_PosList.Add(m_uiPub.transform.Find("zuobiao" + i));
        }

        lbComment = m_NormalItem.transform.Find("jishi").GetComponent<UILabel>() as UILabel;
        // ResizeFreely lets the countdown text written by Update grow without being cut.
        lbComment.overflowMethod = UILabel.Overflow.ResizeFreely;
        lbComment = m_MainItem.transform.Find("mianfei").GetComponent<UILabel>() as UILabel;
        lbComment.overflowMethod = UILabel.Overflow.ResizeFreely;

        //Buy Button
        m_BtnBuyList = new List<GameObject>();
        GameObject uiBtnTen = m_NormalItem.transform.Find("da_button/shige/zhizuoshici").gameObject;
        GameObject uiBtnOne = m_NormalItem.transform.Find("da_button/yige/zhizuoyici").gameObject;
        // Adding the single button first and the ten button second fixes the index meaning that
        // BtnClick relies on.
        m_BtnBuyList.Add(uiBtnOne);
        m_BtnBuyList.Add(uiBtnTen);
        UIEventListener.Get(uiBtnOne).onClick = BtnClick;
        UIEventListener.Get(uiBtnTen).onClick = BtnClick;

        m_uiUseItem = transform.Find("jiuguan/yingxiong_da/kaquan").gameObject;
        // The item row's background gets a 160 by 40 collider, so a press on it can show the item
        // tip.
        m_uiUseItem.transform.Find("kaquan_di").gameObject.AddComponent<BoxCollider>().size = new Vector3(160, 40, 0);
        UIEventListener.Get(m_uiUseItem.transform.Find("kaquan_di").gameObject).onPress = OnPressKaQuan;

        //Click Layer
        m_Cover = transform.Find("whitescreen").gameObject;
        // m_Cover spans the 3D area and takes drags and presses. Its alpha stays at .004 except
        // during setLight's flash, which restores this same value. The collider covers 1136 by 430
        // units, raised by 50.
        m_Cover.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, .004f);
        m_Cover.GetComponent<UISprite>().SetDimensions(1280, 1024);
        BoxCollider uiBoxCollider = m_Cover.AddComponent<BoxCollider>();
        uiBoxCollider.center = new Vector3(0f, 50f, 0f);
        uiBoxCollider.size = new Vector3(1136f, 430f, 1f);
        UIEventListener.Get(m_Cover).onDrag = BtnDrag;
        UIEventListener.Get(m_Cover).onPress = OnPress;

        //DIalog
        m_DialogObj = transform.Find("jiuguan/dialog").gameObject;
        // Left pivots on the bubble background and text make both grow rightward from their
        // position, which ShowRoleDialog's layout math assumes.
        m_DialogObj.transform.Find("talk_bg").GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;
        UILabel uiTalkLable = m_DialogObj.transform.Find("talk_lbl").GetComponent<UILabel>();
        uiTalkLable.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiTalkLable.pivot = UIWidget.Pivot.Left;
        uiTalkLable.alignment = NGUIText.Alignment.Left;
        m_DialogObj.SetActive(false);

        m_uiPickChestUP = transform.Find("fanhui/item3").gameObject;
        m_uiPickChestUP.SetActive(false);
        // Builds the event icons now; SetPickChestUP clones them inside the row, which stays
        // hidden.
        SetPickChestUP();

        //招募排行
        m_RankList = transform.Find("jifenpaihang").gameObject;
        // The added UIPanel gives the rank list its own depth. Start sets that depth above the
        // cover, and ShowRoleDialog uses it as a base.
        m_RankList.AddComponent<UIPanel>();
        m_RankList.SetActive(false);
        m_RanklistBar = m_RankList.transform.Find("vbar").gameObject;
        // The slider becomes the scroll view's vertical scroll bar; Update moves the bar sprite
        // according to its value.
        m_RanklistBar.AddComponent<UISlider>();
        m_RanklistBar.GetComponent<UISlider>().value = 0f;
        m_RankList.transform.Find("items/ScrollView").GetComponent<UIScrollView>().verticalScrollBar = 
            m_RanklistBar.GetComponent<UISlider>() as UISlider;

        // Opens UI_PubsActive once its resources load. Unlike OnEnable, it does not set
        // UI_PubsActive.s_IsOpened.
        UIEventListener.Get(m_RankList.transform.Find("btn/s").gameObject).onClick = (GameObject btn) => {
            Debug.Log("OpenRewardList");
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_PubsActive.GetResName(), delegate() {
                UI_PubsActive uiPubsActive = UIManager.GetPubsActive();//创建物体
                uiPubsActive.Init();
            }));
        };

        // Order matters: setNormal reads m_PubsDeslist by station index 0, 1 or 2.
        m_PubsDeslist.Add(GameData.GetLocalText("UI_Pubs_New", "KR_Gold"));
        m_PubsDeslist.Add(GameData.GetLocalText("UI_Pubs_New", "KR_Highly"));
        m_PubsDeslist.Add(GameData.GetLocalText("UI_Pubs_New", "KR_Diamond"));

        //灵魂石条
        m_uiPub.transform.Find("hunxia/bar/bar").gameObject.GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;
        // Needs m_CurType already set, which EnterBar does before it fetches the screen.
        SetSoulLimit();
    }

    /// <summary>
    /// A press shows a tip for item 55007 when the normal station is shown (m_Type 0) and for item
    /// 55008 otherwise; release clears all tips. The row is only visible on stations whose Set*Call
    /// enabled it.
    /// </summary>
    void OnPressKaQuan(GameObject obj, bool state)
    {
        if (state)
        {
            Vector3 offsetPos = new Vector3(0, -30, 0);
            PicTipsBgType uiPicTipBgType = PicTipsBgType.HorizontalTopLeft;
            if (m_Type == 0)
            {
                UI_PicTips.ShowSimpleTips(obj, 55007, 1, uiPicTipBgType, offsetPos);
            }
            else
            {
                UI_PicTips.ShowSimpleTips(obj, 55008, 1, uiPicTipBgType, offsetPos);
            }
        }
        else
        {
            UI_PicTips.OffAllTips();
        }
    }

    /// <summary>
    /// Passes the sprites "tujian/huawen1" to "huawen4" and then "tujian/huawen", five in all, to
    /// NGuiHelper.ChangeUIBackground.
    /// </summary>
    private void setBG()
    {
        List<UISprite> huawenList = new List<UISprite>();
        for(int i = 0;i < 4;i++)
        {
            huawenList.Add(transform.Find("tujian/huawen"+(i+1)).GetComponent<UISprite>() as UISprite);
        }
        huawenList.Add(transform.Find("tujian/huawen").GetComponent<UISprite>() as UISprite);
        NGuiHelper.ChangeUIBackground(huawenList);
    }

    /// <summary>
    /// Builds m_CameraPosList for m_CurType and copies the soul box hero ids. PlayerData.PubsInfo
    /// must be filled first; on the online path of EnterBar, any event 10 override has already been
    /// written into it.
    /// </summary>
    private void SetSoulLimit()
    {
        m_CameraPosList = new List<Vector3>();
        // The positions share y and z and step along x, one per station, so list index equals
        // station index.
        if (m_CurType == global::PubType.Korea_SoulBox)
        {
            Vector3 pos = new Vector3(-2.97f, 0.23f, -6.5f); 
            Vector3 pos2 = new Vector3(-2.1f, 0.23f, -6.5f);
            Vector3 pos3 = new Vector3(-1.21f, .23f, -6.5f);
            Vector3 pos4 = new Vector3(-0.318f, .23f, -6.5f);
            m_CameraPosList.Add(pos);
            m_CameraPosList.Add(pos2);
            m_CameraPosList.Add(pos3);
            m_CameraPosList.Add(pos4);
        }
        else if (m_CurType == global::PubType.Normal)
        {
            Vector3 pos = new Vector3(-2.36f, 0.23f, -6.5f); 
            Vector3 pos2 = new Vector3(-0.71f, .23f, -6.5f);
            m_CameraPosList.Add(pos);
            m_CameraPosList.Add(pos2);
        }
        else
        {
            // Covers SoulBox and Korea, both of which have three stations.
            Vector3 pos = new Vector3(-2.85f, 0.23f, -6.5f); 
            Vector3 pos2 = new Vector3(-1.62f, .23f, -6.5f);
            Vector3 pos3 = new Vector3(-0.43f, .23f, -6.5f);
            m_CameraPosList.Add(pos);
            m_CameraPosList.Add(pos2);
            m_CameraPosList.Add(pos3);
        }
        // This order fixes how the ids are used: indices 0 to 2 are the small heads, and index 3
        // is the featured hero in setSecret and setSecretRight.
        m_SoulBoxHeroId = new List<int>();
        m_SoulBoxHeroId.Add(PlayerData.PubsInfo.SoulBox[0][0]);
        m_SoulBoxHeroId.Add(PlayerData.PubsInfo.SoulBox[0][1]);
        m_SoulBoxHeroId.Add(PlayerData.PubsInfo.SoulBox[0][2]);
        m_SoulBoxHeroId.Add(PlayerData.PubsInfo.SoulBox[1][0]);
    }

    /// <summary>
    /// Creates the 3D scene for _type, one prefab per PubType, and the camera handle that every
    /// later camera move needs. EnterBar calls it right after fetching the screen and before
    /// SetShowMode.
    /// </summary>
    public void CreatePub3D(PubType _type)
    {
        GameObject uiPub3DObj = null;
        if (_type == global::PubType.Normal)
        {
            uiPub3DObj = ResourceMgr.CreateGameObject("Prefabs/UI/Pubs/UI_Pubs3D2");
        }
        else if(_type == global::PubType.SoulBox)
        {
            uiPub3DObj = ResourceMgr.CreateGameObject ("Prefabs/UI/Pubs/UI_Pubs3D");
        }
        else if (_type == global::PubType.Korea)
        {
            uiPub3DObj = ResourceMgr.CreateGameObject("Prefabs/UI/Pubs/UI_Pubs3D4");
        }
        else if (_type == global::PubType.Korea_SoulBox)
        {
            uiPub3DObj = ResourceMgr.CreateGameObject("Prefabs/UI/Pubs/UI_Pubs3D3");
        }

        // The scene is renamed and reset to the origin and unit scale. The UI_Pubs3D component
        // added next builds the models through CreateMod.
        uiPub3DObj.name = "UI_Pubs3D";
        uiPub3DObj.transform.localPosition = new Vector3(0f, 0f, 0f);
        uiPub3DObj.transform.localScale = new Vector3(1f, 1f, 1f);
        m_uiPubs3D = uiPub3DObj.AddComponent<UI_Pubs3D>();
        m_uiPubs3D.CreateMod(_type);
        m_3DCamera = m_uiPubs3D.transform.Find("Main Camera").GetComponent<Camera>();
        
        // Attached at the camera origin, so the fade layer moves with every camera tween.
        m_BlackCurtain = ResourceMgr.CreateGameObject("Prefabs/UI/Pubs/effect_gaojichouka_black");
        m_BlackCurtain.transform.parent = m_3DCamera.transform;
        m_BlackCurtain.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Fills the event row for each event with EventID 12 whose time window contains SystemTime. It
    /// adds one icon per Param entry, showing the id of that entry's first reward. Icons step right
    /// by the gap between the template and "pos": with the template at x 0 and "pos" at x 60, they
    /// land at 0, 60 and 120. m_Event keeps the last match; icons exist only when there is a match,
    /// so PickChestUPPress always has an event to read.
    /// </summary>
    private void SetPickChestUP()
    {
        GameObject uiIconObj = m_uiPickChestUP.transform.Find("jiac").gameObject;
        // The template stays hidden; only the clones are shown.
        uiIconObj.SetActive(false);
        for (int i = 0; i < PlayerData.EventsA.Length; ++i)
        {
            if (PlayerData.EventsA[i].EventID == 12 &&
                PlayerData.EventsA[i].StartTime < PlayerData.SystemTime && 
                PlayerData.EventsA[i].EndTime > PlayerData.SystemTime)
            {
                m_Event = PlayerData.EventsA[i];
                float offset = m_uiPickChestUP.transform.Find("pos").localPosition.x - uiIconObj.transform.localPosition.x;
                for (int j = 0; j < PlayerData.EventsA[i].Param.Length; ++j)
                {
                    int itemId = PlayerData.EventsA[i].Param[j].Reward[0].id;
                    Debug.Log("PickChestUP ID:"+itemId);
                    GameObject uiItemObj = NGuiHelper.CopyObj(uiIconObj, itemId.ToString());
                    uiItemObj.transform.localPosition = uiIconObj.transform.localPosition + new Vector3(offset * j, 0f, 0f);
                    uiItemObj.SetActive(true);
                    UISprite uiIcon = uiItemObj.transform.Find("obj_btn").GetComponent<UISprite>() as UISprite;
                    NGuiHelper.ChangeIconByID(uiIcon, itemId, string.Empty);
                    NGuiHelper.SetSpriteMask2(uiIcon, "mask_MainUI");
                    // A collider the size of the icon makes it pressable for PickChestUPPress.
                    uiIcon.gameObject.AddComponent<BoxCollider>().size = new Vector3(uiIcon.width, uiIcon.height, 1f);
                    UIEventListener.Get(uiIcon.gameObject).onPress = PickChestUPPress;
                }
            }
        }
    }

    /// <summary>
    /// A press shows the event tip with the time left until m_Event.EndTime; release hides all
    /// tips.
    /// </summary>
    private void PickChestUPPress(GameObject obj, bool state)
    {
        if (state)
        {
            UI_PicTips.PickChestUP(obj, GameData.GetLocalText("UI_Pubs_New", "PickChestUP"), string.Format(GameData.GetLocalText("UI_Pubs_New", "LeftTime"), GlobalTools.FormatTime3(m_Event.EndTime - PlayerData.SystemTime)));
        }
        else
        {
            UI_PicTips.OffAllTips();
        }
    }
    
    /// <summary>
    /// Opens the screen. When PlayerData.m_IsGoPubs is false, it first asks the server for pub
    /// info; otherwise it reuses the cached PubsInfo and s_IsSoulOpen. Both paths pick m_CurType,
    /// load the base resources plus the matching 3D prefab, fetch the screen, call CreatePub3D and
    /// restore m_CurMode without a camera tween. callback runs only after all that, so a failed
    /// request leaves the screen unopened and callback uncalled.
    /// </summary>
    public static void EnterBar(System.Action callback = null)
    {
        if (!PlayerData.m_IsGoPubs)
        {
            // Cleared first, so a true left over from an earlier visit cannot survive when neither
            // check below passes.
            s_IsSoulOpen = false;

            HttpCmd cmd = HttpCmd.CmdEnterBar();
            UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(
            cmd, delegate(HttpResult ret, string strJson)
            {
                Debug.Log("EnterBar: " + strJson);
                if (ret == HttpResult.Success)
                {
                    PELVATIA_PubsInfo pubsInfo = GameJson.ToObject<PELVATIA_PubsInfo>(strJson);
                    if (pubsInfo.rt == (int)HttpResult.Success)
                    {
                        // Stored before the screen is fetched, because SetSoulLimit, run from
                        // Awake, copies hero ids out of PubsInfo.
                        PlayerData.PubsInfo = pubsInfo;
                        PlayerData.FreeTimes = pubsInfo.FreeTimes;//免费机会

                        bool isInActive = false;
                        if (GameData.GetVipConfig(PlayerData.VipLevel).SoulBoxOpen >= 0)
                        {
                            s_IsSoulOpen = true;
                        }

                        // The first event with EventID 10 that has started opens the soul box;
                        // only StartTime is compared. That event also overwrites the four soul box
                        // hero ids with reward ids from its first two Param entries.
                        for (int i = 0; i < PlayerData.EventsA.Length; i++)
                        {
                            if (PlayerData.EventsA[i].StartTime < PlayerData.SystemTime &&
                                PlayerData.EventsA[i].EventID == 10)
                            {
                                s_IsSoulOpen = true;
                                PlayerData.PubsInfo.SoulBox[0][0] = PlayerData.EventsA[i].Param[0].Reward[0].id;
                                PlayerData.PubsInfo.SoulBox[0][1] = PlayerData.EventsA[i].Param[0].Reward[1].id;
                                PlayerData.PubsInfo.SoulBox[0][2] = PlayerData.EventsA[i].Param[0].Reward[2].id;
                                PlayerData.PubsInfo.SoulBox[1][0] = PlayerData.EventsA[i].Param[1].Reward[0].id;
                                break;
                            }
                        }
                        List<string> resName = GetResName();

                        // Type table: soul open and Korea gives Korea_SoulBox with UI_Pubs3D3;
                        // soul open alone gives SoulBox with UI_Pubs3D; Korea alone gives Korea
                        // with UI_Pubs3D4; neither gives Normal with UI_Pubs3D2. CreatePub3D maps
                        // each type to the same prefab.
                        if (s_IsSoulOpen)
                        {
                            if (s_IsKorea)
                            {
                                resName.Add("Prefabs/UI/Pubs/UI_Pubs3D3");
                                m_CurType = global::PubType.Korea_SoulBox;
                            }
                            else
                            {
                                resName.Add("Prefabs/UI/Pubs/UI_Pubs3D");
                                m_CurType = global::PubType.SoulBox;
                            }
                        }
                        else
                        {
                            if (s_IsKorea)
                            {
                                resName.Add("Prefabs/UI/Pubs/UI_Pubs3D4");
                                m_CurType = global::PubType.Korea;
                            }
                            else
                            {
                                resName.Add("Prefabs/UI/Pubs/UI_Pubs3D2");
                                m_CurType = global::PubType.Normal;
                            }
                        }
                        
                        UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(resName, delegate()
                        {
                            Tools.PlaySoundByObjPath("EnterPub");
                            // The screen's Awake and OnEnable read m_CurType, which was set above
                            // before this call.
                            UI_Pubs_New uiPubs = UIManager.GetPubs_New();
                            uiPubs.CreatePub3D(m_CurType);

                            // No tween here: BuyHero places the camera directly, and PubsMain lays
                            // out its cards at once.
                            uiPubs.SetShowMode(m_CurMode, false);

                            // A negative ProgressBarMax hides the soul stone bar and hint.
                            // Otherwise, with ProgressBar 3 and ProgressBarMax 10, the text reads
                            // "3 / 10" and the fill scale is 0.3.
                            if (pubsInfo.ProgressBarMax < 0)
                            {
                                uiPubs.transform.Find("jiuguan/hunxia/bar").gameObject.SetActive(false);
                                uiPubs.transform.Find("jiuguan/hunxia/hint").gameObject.SetActive(false);
                            }
                            else
                            {
                                uiPubs.transform.Find("jiuguan/hunxia/bar/num").GetComponent<UILabel>().text = pubsInfo.ProgressBar + " / " + pubsInfo.ProgressBarMax;
                                uiPubs.transform.Find("jiuguan/hunxia/bar/bar").localScale = new Vector3((float)pubsInfo.ProgressBar / (float)pubsInfo.ProgressBarMax, 1f, 1f);
                            }

                            if (callback != null)
                            {
                                callback();
                            }                            
                        }));
                    }
                    else
                    {
                        Debug.Log(pubsInfo.err);
                    }
                }
            }, 0, 6f));//EnterBar END---------------
        }
        else
        {
            // Cached path: no request is sent, so s_IsSoulOpen and PubsInfo keep the values of the
            // last online call, and the progress bar is not updated.
            List<string> resName = GetResName();
            if (s_IsSoulOpen)
            {
                if (s_IsKorea)
                {
                    resName.Add("Prefabs/UI/Pubs/UI_Pubs3D3");
                    m_CurType = global::PubType.Korea_SoulBox;
                }
                else
                {
                    resName.Add("Prefabs/UI/Pubs/UI_Pubs3D");
                    m_CurType = global::PubType.SoulBox;
                }
            }
            else
            {
                if (s_IsKorea)
                {
                    resName.Add("Prefabs/UI/Pubs/UI_Pubs3D4");
                    m_CurType = global::PubType.Korea;
                }
                else
                {
                    resName.Add("Prefabs/UI/Pubs/UI_Pubs3D2");
                    m_CurType = global::PubType.Normal;
                }
            }
            
            UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(resName, delegate()
                {
                    Tools.PlaySoundByObjPath("EnterPub");
                    UI_Pubs_New uiPubs = UIManager.GetPubs_New();
                    uiPubs.CreatePub3D(m_CurType);
                    uiPubs.SetShowMode(m_CurMode, false);

                    if (callback != null)
                    {
                        callback();
                    }
                    
                }));
        }
    }

    #region input response

    /// <summary>
    /// Swipes between stations in BuyHero. A horizontal delta over 30 moves to the previous station
    /// and one under -30 to the next, within 0 to m_MaxIndex - 1; with 3 stations at index 2, a
    /// left swipe does nothing. m_MoveFlag is cleared, so further swipes wait until the camera
    /// tween callback sets it again.
    /// </summary>
    void BtnDrag(GameObject go, Vector2 delta)
    {
        if (go == m_Cover)
        {
            if (m_CurMode == PubShowMode.BuyHero && m_MoveFlag)
            {
                if (delta.x > 30f)
                {
                    if (m_CurIndex > 0)
                    {
                        m_MoveFlag = false;
                        m_CurIndex--;
                        SetShowMode(PubShowMode.BuyHero);
                    }
                }
                else if (delta.x < -30f)
                {
                    if (m_CurIndex < m_MaxIndex - 1)
                    {
                        m_MoveFlag = false;
                        m_CurIndex++;
                        SetShowMode(PubShowMode.BuyHero);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Gives each SetShowMode a blank start. Timer labels are dropped so Update stops writing to
    /// them, old cards are destroyed, and both detail panels are hidden.
    /// </summary>
    void ResetData()
    {
        m_uiLabelBronzeTime = null;
        m_uiLabelGoldTime = null;

        m_BtnCheckList = new List<GameObject>();

        if (m_NormalItemList != null)
        {
            for (int i = 0; i < m_NormalItemList.Count; ++i)
            {
                Destroy(m_NormalItemList[i]);
            }
        }

        m_NormalItemList = new List<GameObject>();
        m_NormalItem.SetActive(false);
        m_SecretItem.SetActive(false);
    }


    /// <summary>
    /// Sets the title and the back action for mode. On the main view, back clears
    /// PlayerData.m_IsGoPubs, so the next EnterBar queries the server again, and returns to the
    /// previous UI. In BuyHero, back shows the main view and resets m_CurIndex to -1.
    /// </summary>
    private void setCommonInfo(PubShowMode mode)
    {
        bool isMD = false;//英雄图鉴活动
        m_LbTitle.text = GameData.GetLocalText("UI_Pubs_New","Pub");
        NGuiHelper.SetLabelFont(m_LbTitle, "FZHTJW");

        if (mode == PubShowMode.PubsMain)
        {
            m_isPubMain = true;
            //back invoke
            m_ClickBtnBack = delegate()
            {
                PlayerData.m_IsGoPubs = false;
                UIManager.ReturnLastUI(this,null,true);
            };
        }
        else if (mode == PubShowMode.BuyHero)
        {
            m_isPubMain = false;        
            //back invoke
            m_ClickBtnBack = delegate()
            {
                SetShowMode(PubShowMode.PubsMain);
                m_CurIndex = -1;
            };
        }

        // isMD is false here, so the cover, the panel and "pub_btn" are shown and "tujian_icon" is
        // hidden.
        m_Cover.SetActive(!isMD);
        m_uiPub.SetActive(!isMD);

        transform.Find("jiuguan_title/tujian_icon").gameObject.SetActive(isMD);
        transform.Find("jiuguan_title/pub_btn").gameObject.SetActive(!isMD);
    }

    /// <summary>
    /// Switches the view, and the order of steps matters. ResetData and setCommonInfo clear old
    /// cards and rebind back. Pending camera actions are cleared so an older tween's callback
    /// cannot lay out the wrong view, and the bubble is removed. m_CurMode is written last, so the
    /// BuyHero branch compares against the previous mode. m_3DCamera must already exist, so
    /// CreatePub3D has to run first.
    /// </summary>
    public void SetShowMode(PubShowMode mode, bool CameraMoveFlag = true)
    {
        ResetData();
        setCommonInfo(mode);
        iAction.ClearAction(m_3DCamera.transform.gameObject);

        if (m_CurDialogObj != null)
        {
            Destroy(m_CurDialogObj);
            m_CurDialogObj = null;
        }

        if (mode == PubShowMode.PubsMain)
        {
            // Fades the black curtain out while heading to the main camera spot.
            StartCoroutine(LightAnimOff());
            m_CurCameraPos = CameraPos;
            if (CameraMoveFlag)
            {
                // Cards are laid out only when the 0.2 second move ends, because SetPubMain places
                // them where the camera sees the station points.
                iAction.AddAction(m_3DCamera.gameObject, new ActionSequence(
                    new ActionMoveTo(0.2f, CameraPos)
                    , new ActionCallback(delegate()
                    {
                        SetPubMain();
                        m_MoveFlag = true;
                    })));
            }
            else
            {
                SetPubMain();
            }
        }
        else if (mode == PubShowMode.BuyHero)
        {
            // m_CurIndex must already name a valid station here.
            m_CurCameraPos = m_CameraPosList[m_CurIndex];
            // The curtain fades in only when arriving from another mode, not when swiping between
            // stations.
            if (m_CurMode != mode)
            {
                StartCoroutine(LightAnimOn());
            }
            if (CameraMoveFlag)
            {
                // The detail panel and bubble appear after the move, and the tween callback
                // reopens swiping.
                iAction.AddAction(m_3DCamera.gameObject, new ActionSequence(
                    new ActionMoveTo(0.2f, m_CameraPosList[m_CurIndex])
                    , new ActionCallback(delegate()
                    {
                        SetPubDetail(m_CurIndex);
                        ShowRoleDialog(m_CurIndex);
						m_MoveFlag = true;
                    })));
            }
            else
            {
                // Without a tween, the camera is placed directly at the station.
                SetPubDetail(m_CurIndex);
                ShowRoleDialog(m_CurIndex);
                m_3DCamera.transform.localPosition = m_CameraPosList[m_CurIndex];
            }
        }
        
        m_CurMode = mode;
    }

    /// <summary>
    /// Fades the curtain in over 11 frames, adding 6 to the alpha each frame: 6/255 on the first
    /// frame, up to 66/255 on the last. It writes sharedMaterial, so every renderer using that
    /// material changes too.
    /// </summary>
    IEnumerator LightAnimOn()
    {   
        MeshRenderer renderer = m_BlackCurtain.transform.Find("effect_gaojichouka_black/effect_gaojichouka_black_1").GetComponent<MeshRenderer>();
        Material material = renderer.sharedMaterial;
        int alpha = 0;
        for (int i = 0; i < 11; ++i)
        {
            yield return 1;
            alpha += 6;
            material.SetColor("_TintColor", new Color(0.4745098f, 0.4745098f, 0.4745098f, alpha / 255f));
        }
    }

    /// <summary>
    /// Fades the curtain out over 10 frames, starting from the material's current alpha and
    /// subtracting one tenth of it each frame. A step that would go past zero sets zero instead, so
    /// rounding over ten steps never leaves a negative value.
    /// </summary>
    IEnumerator LightAnimOff()
    {
        MeshRenderer renderer = m_BlackCurtain.transform.Find("effect_gaojichouka_black/effect_gaojichouka_black_1").GetComponent<MeshRenderer>();
        Material material = renderer.sharedMaterial;
        float alpha = material.GetColor("_TintColor").a;
        float delta = alpha / 10;
        for (int i = 0; i < 10; ++i)
        {
            yield return 1;
            if (alpha > delta)
            {
                alpha -= delta;
            }
            else
            {
                alpha = 0;
            }
            material.SetColor("_TintColor",new Color(0.4745098f, 0.4745098f, 0.4745098f, alpha / 255f));
        }
    }

    /// <summary>
    /// Configures the detail panel for station 0: coin prices, the countdown label Update fills,
    /// the row for item 55007, and buy handlers that call PickChest with type 0.
    /// </summary>
    private void SetNormalCall()
    {
        UILabel lbTitle = m_NormalItem.transform.Find("biaoti1").GetComponent<UILabel>() as UILabel;
        lbTitle.text = GameData.GetLocalText("UI_Pubs_New","NormoalCall");
        NGuiHelper.SetLabelStyle(lbTitle, 2, Color.black, new Color(0f, .99607843f, .6862745f), new Color(0f, .85490197f, .9843137f), "FZHTJW");
        
        UILabel lbTime = m_NormalItem.transform.Find("jishi1").GetComponent<UILabel>() as UILabel;
        lbTime.gameObject.SetActive(false);
        UILabel lbTime2 = m_NormalItem.transform.Find("jishi2").GetComponent<UILabel>() as UILabel;
        lbTime2.gameObject.SetActive(true);
        lbTime2.text = GameData.GetLocalText("UI_Pubs_New","NormoalCallWord");
        UILabel lbBuyOne = m_NormalItem.transform.Find("da_button/yige/shige").GetComponent<UILabel>(); 
        lbBuyOne.text = GameData.GetLocalText("UI_Pubs_New","BuyOne"); 

        //BtnBuy
        m_BtnBuyList[0].transform.parent.gameObject.SetActive(true);
        m_BtnBuyList[0].transform.parent.localPosition = new Vector3(-138f, 0f, 0f);
        m_BtnBuyList[1].transform.parent.localPosition = new Vector3(138f, 0f, 0f);

        m_uiLabelBronzeTime = m_NormalItem.transform.Find("jishi").GetComponent<UILabel>() as UILabel;
        m_uiLabelBronzeTime.gameObject.SetActive(true);
        m_uiLabelHighTimes = null;
        m_uiLabelGoldTime = null;

        // The item row shows only while the player holds item 55007, with its name and count.
        if (ItemWrapper.GetItemCount(55007) == 0)
        {
            m_uiUseItem.SetActive(false);
        }
        else
        {
            m_uiUseItem.SetActive(true);
            m_uiUseItem.transform.Find("langmujiu_icon").GetComponent<UISprite>().gameObject.SetActive(false);
            m_uiUseItem.transform.Find("boluopi_icon").GetComponent<UISprite>().gameObject.SetActive(true);
            m_uiUseItem.transform.Find("kaquan_shuzi").GetComponent<UILabel>().text = string.Empty;
            m_uiUseItem.transform.Find("kaquan_wenzi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
            m_uiUseItem.transform.Find("kaquan_wenzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
            m_uiUseItem.transform.Find("kaquan_wenzi").GetComponent<UILabel>().text = ItemWrapper.FindItemInfo(55007).Name + "x" + ItemWrapper.GetItemCount(55007).ToString();
        }

        UISprite uiMoneyIcon = m_NormalItem.transform.Find("da_button/yige/money").GetComponent<UISprite>() as UISprite;
        UILabel lbMoneyNum = m_NormalItem.transform.Find("da_button/yige/shuzhi").GetComponent<UILabel>() as UILabel;
        // The single price shows the item icon and 1 when the item is held and either the free
        // timer has more than 1 ms left or all 5 free draws are used. Otherwise it shows
        // drawCardPrice[0] in coins. Update may overwrite it with the free text once the timer
        // runs out.
        if ((ItemWrapper.GetItemCount(55007) > 0 && PlayerData.NextFreeTime[0] - PlayerData.SystemTime > 1) ||
            (PlayerData.PubsInfo.FreeTimes == 5 && ItemWrapper.GetItemCount(55007) > 0))
        {
            uiMoneyIcon.spriteName = "boluopi1@sprite";
            lbMoneyNum.text = "1";
        }
        else
        {
            uiMoneyIcon.spriteName = "money@sprite";
            lbMoneyNum.text = GameConfig.drawCardPrice[0].ToString();
        }

        UISprite uiShuijingIcon = m_NormalItem.transform.Find("da_button/shige/diamond").GetComponent<UISprite>() as UISprite;
        uiShuijingIcon.spriteName = "money@sprite";
        UILabel lbShuijingNum = m_NormalItem.transform.Find("da_button/shige/shuzhi").GetComponent<UILabel>();
        lbShuijingNum.text = GameConfig.drawCardPrice[1].ToString();
        UILabel lbBuyTen = m_NormalItem.transform.Find("da_button/shige/shige").GetComponent<UILabel>();
        lbBuyTen.text = GameData.GetLocalText("UI_Pubs_New","BuyTen");

        m_SecretItem.SetActive(false);
        m_NormalItem.transform.Find("da_button/shige/9zhe").gameObject.SetActive(true);
        m_NormalItem.transform.Find("da_button/shige/baozha_icon").gameObject.SetActive(true);

        m_BtnBuyList[0].name = "putong";

        // The draw goes ahead when the player can pay in coins, has a free draw (fewer than 5 used
        // and the timer below zero), or holds the item; otherwise the missing coin UI opens. For
        // example, with 3 used, the timer out and no coins, the draw still goes ahead.
        m_ClickBuyOne = delegate () 
        {
            if (PlayerData.Coin >= GameConfig.drawCardPrice[0] || 
                ((PlayerData.PubsInfo.FreeTimes < 5 && m_BronzeFreeTime < 0) || ItemWrapper.GetItemCount(55007) > 0))
            {
                PickChest(0, 0);
            }
            else
            {
                UI_GoldStone.CreateNoCoinGoGoldUI(null, null);
            }
        };
        
        // Ten draws here always cost drawCardPrice[1] in coins.
        m_ClickBuyTen = delegate() 
        {
            if (PlayerData.Coin < GameConfig.drawCardPrice[1])
            {
                UI_GoldStone.CreateNoCoinGoGoldUI(null, null);
            }
            else
            {
                PickChest(0, 1);
            }
        };
    }

    /// <summary>
    /// Configures the Korea station 1 panel. freeTime is 5 minus the VIP count under key 109, the
    /// number of coin-priced draws left. With a count of 2, 3 remain and the single draw costs
    /// drawCardPrice[5] coins; at 5 or more it costs drawCardPrice[7] diamonds. Ten draws always
    /// cost drawCardPrice[6] diamonds, and both buttons use PickChest type 3.
    /// </summary>
    private void SetHighlyCall()
    {
        UILabel lbTitle = m_NormalItem.transform.Find("biaoti1").GetComponent<UILabel>() as UILabel;
        lbTitle.text = GameData.GetLocalText("UI_Pubs_New","HighlyCall");
        NGuiHelper.SetLabelStyle(lbTitle, 2, Color.black, new Color(.88235295f, .9764706f, 1f), new Color(0f, .7051793f, 1f), "FZHTJW");

        UILabel lbTime = m_NormalItem.transform.Find("jishi1").GetComponent<UILabel>() as UILabel;
        lbTime.gameObject.SetActive(false);
        UILabel lbTime2 = m_NormalItem.transform.Find("jishi2").GetComponent<UILabel>() as UILabel;
        lbTime2.gameObject.SetActive(false);
        UILabel lbBuyOne = m_NormalItem.transform.Find("da_button/yige/shige").GetComponent<UILabel>() as UILabel;
        lbBuyOne.text = GameData.GetLocalText("UI_Pubs_New","BuyOne");

        //BtnBuy
        m_BtnBuyList[0].transform.parent.gameObject.SetActive(true);
        m_BtnBuyList[0].transform.parent.localPosition = new Vector3(-138f, 0f, 0f);
        m_BtnBuyList[1].transform.parent.localPosition = new Vector3(138f, 0f, 0f);

        m_uiLabelHighTimes = m_NormalItem.transform.Find("jishi").GetComponent<UILabel>() as UILabel;
        m_uiLabelHighTimes.gameObject.SetActive(true);
        m_uiLabelBronzeTime = null;
        m_uiLabelGoldTime = null;
        // This station never shows the item row.
        m_uiUseItem.SetActive(false);

        UISprite uiMoneyIcon = m_NormalItem.transform.Find("da_button/yige/money").GetComponent<UISprite>() as UISprite;
        UILabel lbMoneyNum = m_NormalItem.transform.Find("da_button/yige/shuzhi").GetComponent<UILabel>() as UILabel;
        int freeTime = 5 - PlayerData.GetVipCountByKey(109);
        if (freeTime > 0)
        {
            uiMoneyIcon.spriteName = "money@sprite";
            m_uiLabelHighTimes.text = string.Format(GameData.GetLocalText("UI_Pubs_New","CoinTime"), freeTime);
            lbMoneyNum.text = GameConfig.drawCardPrice[5].ToString();
        }
        else
        {
            uiMoneyIcon.spriteName = "diamond@sprite";
            m_uiLabelHighTimes.text = string.Format(GameData.GetLocalText("UI_Pubs_New","CoinTime"), "0");
            lbMoneyNum.text = GameConfig.drawCardPrice[7].ToString();
        }
        
        
        UISprite uiShuijingIcon = m_NormalItem.transform.Find("da_button/shige/diamond").GetComponent<UISprite>() as UISprite;
        uiShuijingIcon.spriteName = "diamond@sprite";
        UILabel lbShuijingNum = m_NormalItem.transform.Find("da_button/shige/shuzhi").GetComponent<UILabel>() as UILabel;
        lbShuijingNum.text = GameConfig.drawCardPrice[6].ToString();
        UILabel lbBuyTen = m_NormalItem.transform.Find("da_button/shige/shige").GetComponent<UILabel>() as UILabel;
        lbBuyTen.text = GameData.GetLocalText("UI_Pubs_New","BuyTen");

        m_SecretItem.SetActive(false);
        m_NormalItem.transform.Find("da_button/shige/9zhe").gameObject.SetActive(true);
        m_NormalItem.transform.Find("da_button/shige/baozha_icon").gameObject.SetActive(true);

        m_BtnBuyList[0].name = "gaoji";

        m_ClickBuyOne = delegate() 
        {
            // freeTime is captured when the handler is built; SetPubDetail rebuilds the handler
            // after each successful draw.
            if (freeTime > 0)
            {
                if (PlayerData.Coin < GameConfig.drawCardPrice[5])
                {
                    UI_GoldStone.CreateNoCoinGoGoldUI(null, null);
                }
                else
                {
                    PickChest(3, 0);
                }
            }
            else
            {
                if (PlayerData.Diamond < GameConfig.drawCardPrice[7])
                {
                    // When diamonds are short, the recharge prompt's callback clears the recharge
                    // return flag, records this screen as UIManager's last UI and destroys it.
                    UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate()
                    {
                        UI_Recharge.SetReturnFlag(false);
                        UIManager.AddLastUI<UI_Pubs_New>();
                        UIManager.DestroyPubs_New();
                    });
                }
                else
                {
                    PickChest(3, 0);
                }
            }
        };

        m_ClickBuyTen = delegate() 
        {
            if (PlayerData.Diamond < GameConfig.drawCardPrice[6])
            {
                UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate()
                {
                    UI_Recharge.SetReturnFlag(false);
                    UIManager.AddLastUI<UI_Pubs_New>();
                    UIManager.DestroyPubs_New();
                });
            }
            else
            {
                PickChest(3, 1);
            }
        };
    }

    /// <summary>
    /// Configures the gold station, which is station 1, or station 2 on the Korea types: diamond
    /// prices, the countdown label, the row for item 55008 and the event row. Buys go through
    /// PickChest type 1.
    /// </summary>
    private void SetGoldCall()
    {
        UILabel lbTitle = m_NormalItem.transform.Find("biaoti1").GetComponent<UILabel>() as UILabel;
        lbTitle.text = GameData.GetLocalText("UI_Pubs_New","GoldCall");
        NGuiHelper.SetLabelStyle(lbTitle, 2, Color.black, new Color(1f, .98039216f, 0f), new Color(1f, .7882353f, 0f), "FZHTJW");

        UILabel lbTime = m_NormalItem.transform.Find("jishi1").GetComponent<UILabel>() as UILabel;
        lbTime.transform.localPosition = new Vector3(20f, lbTime.transform.localPosition.y, lbTime.transform.localPosition.z);
        lbTime.gameObject.SetActive(true);
        
        UILabel lbBuyOne = m_NormalItem.transform.Find("da_button/yige/shige").GetComponent<UILabel>() as UILabel;

        // A countremian of 1 or less shows the zero texts. Otherwise the label shows countremian -
        // 1, so 4 shows 3.
        if (PlayerData.PubsInfo.countremian <= 1)
        {
            lbTime.text = GameData.GetLocalText("UI_Pubs_New","HeroLeftTimes0");
            lbBuyOne.text = GameData.GetLocalText("UI_Pubs_New","HeroLeftTimes0_1");
        }
        else
        {
            lbBuyOne.text = GameData.GetLocalText("UI_Pubs_New","BuyOne");
            lbTime.text = string.Format(GameData.GetLocalText("UI_Pubs_New","HeroLeftTimes"),PlayerData.PubsInfo.countremian-1);
        }

        UILabel lbTime2 = m_NormalItem.transform.Find("jishi2").GetComponent<UILabel>() as UILabel;
        lbTime2.gameObject.SetActive(true);
        lbTime2.text = GameData.GetLocalText("UI_Pubs_New","GoldCallWord");

        //BtnBuy
        m_BtnBuyList[0].transform.parent.gameObject.SetActive(true);
        m_BtnBuyList[0].transform.parent.localPosition = new Vector3(-138f, 0f, 0f);
        m_BtnBuyList[1].transform.parent.localPosition = new Vector3(138f, 0f, 0f);

        m_uiLabelGoldTime = m_NormalItem.transform.Find("jishi").GetComponent<UILabel>() as UILabel;
        m_uiLabelGoldTime.gameObject.SetActive(true);
        m_uiLabelHighTimes = null;
        m_uiLabelBronzeTime = null;

        if (ItemWrapper.GetItemCount(55008) == 0)
        {
            m_uiUseItem.SetActive(false);
        }
        else
        {
            m_uiUseItem.SetActive(true);
            m_uiUseItem.transform.Find("langmujiu_icon").GetComponent<UISprite>().gameObject.SetActive(true);
            m_uiUseItem.transform.Find("boluopi_icon").GetComponent<UISprite>().gameObject.SetActive(false);
            m_uiUseItem.transform.Find("kaquan_shuzi").GetComponent<UILabel>().text = string.Empty;
            m_uiUseItem.transform.Find("kaquan_wenzi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
            m_uiUseItem.transform.Find("kaquan_wenzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
            m_uiUseItem.transform.Find("kaquan_wenzi").GetComponent<UILabel>().text = ItemWrapper.FindItemInfo(55008).Name + "x" + ItemWrapper.GetItemCount(55008).ToString();
        }

        UISprite uiMoneyIcon = m_NormalItem.transform.Find("da_button/yige/money").GetComponent<UISprite>() as UISprite;
        UILabel lbMoneyNum = m_NormalItem.transform.Find("da_button/yige/shuzhi").GetComponent<UILabel>() as UILabel;
        // The item icon and 1 show only when the item is held and the free timer has more than 1
        // ms left; otherwise the price is drawCardPrice[2] diamonds.
        if (ItemWrapper.GetItemCount(55008) > 0 && PlayerData.NextFreeTime[1] - PlayerData.SystemTime > 1)
        {
            uiMoneyIcon.spriteName = "langmujiu1@sprite";
            lbMoneyNum.text = "1";
        }
        else
        {
            uiMoneyIcon.spriteName = "diamond@sprite";
            lbMoneyNum.text = GameConfig.drawCardPrice[2].ToString();
        }

        UISprite uiShuijingIcon = m_NormalItem.transform.Find("da_button/shige/diamond").GetComponent<UISprite>() as UISprite;
        uiShuijingIcon.spriteName = "diamond@sprite";
        UILabel lbShuijingNum = m_NormalItem.transform.Find("da_button/shige/shuzhi").GetComponent<UILabel>() as UILabel;
        lbShuijingNum.text = GameConfig.drawCardPrice[3].ToString();
        UILabel lbBuyTen = m_NormalItem.transform.Find("da_button/shige/shige").GetComponent<UILabel>() as UILabel;
        lbBuyTen.text = GameData.GetLocalText("UI_Pubs_New","BuyTen");

        m_SecretItem.SetActive(false);
        m_NormalItem.transform.Find("da_button/shige/9zhe").gameObject.SetActive(true);
        m_NormalItem.transform.Find("da_button/shige/baozha_icon").gameObject.SetActive(true);

        m_BtnBuyList[0].name = "huangjin";

        m_ClickBuyOne = delegate() 
        {
            // The recharge prompt opens only when all three hold: too few diamonds, the free timer
            // still running, and no item 55008. If any one of them fails, the request is sent.
            if (PlayerData.Diamond < GameConfig.drawCardPrice[2] && m_GoldFreeTime > 0 && ItemWrapper.GetItemCount(55008) == 0)
            {
                UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate()
                {
                    UI_Recharge.SetReturnFlag(false);
                    UIManager.AddLastUI<UI_Pubs_New>();
                    UIManager.DestroyPubs_New();
                });
            }
            else
            {
                PickChest(1, 0);
            }
        };

        m_ClickBuyTen = delegate() 
        {
            if (PlayerData.Diamond < GameConfig.drawCardPrice[3])
            {
                UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate()
                {
                    UI_Recharge.SetReturnFlag(false);
                    UIManager.AddLastUI<UI_Pubs_New>();
                    UIManager.DestroyPubs_New();
                });
            }
            else
            {
                PickChest(1, 1);
            }
        };
        // The event reward row belongs to this station as well as to the main view.
        m_uiPickChestUP.SetActive(true);
    }

    /// <summary>
    /// Configures the soul box station: diamond prices drawCardPrice[4] and [8], the soul panel
    /// with its hero heads, the rank list when event 10 has started, and buy handlers that call
    /// PickSoulBox.
    /// </summary>
    private void SetSoulBoxCall()
    {
        UILabel lbTitle = m_NormalItem.transform.Find("biaoti1").GetComponent<UILabel>() as UILabel;
        lbTitle.text = GameData.GetLocalText("UI_Pubs_New","SecretCall");
        NGuiHelper.SetLabelStyle(lbTitle, 2, Color.black, new Color(.98039216f, .654902f, .9529412f), new Color(.7607843f, .18431373f, .96862745f), "FZHTJW");

        UILabel lbTime = m_NormalItem.transform.Find("jishi1").GetComponent<UILabel>() as UILabel;
        UILabel lbTime2 = m_NormalItem.transform.Find("jishi2").GetComponent<UILabel>() as UILabel;
        lbTime2.gameObject.SetActive(false);

        //BtnBuy
        m_BtnBuyList[0].transform.parent.gameObject.SetActive(true);
        m_BtnBuyList[0].transform.parent.localPosition = new Vector3(-138f, 0f, 0f);
        m_BtnBuyList[1].transform.parent.localPosition = new Vector3(138f, 0f, 0f);

        lbTime.gameObject.SetActive(false);
        m_uiLabelGoldTime = null;
        m_uiLabelHighTimes = null;
        m_uiLabelBronzeTime = null;

        UISprite uiMoneyIcon = m_NormalItem.transform.Find("da_button/yige/money").GetComponent<UISprite>() as UISprite;
        UILabel lbMoneyNum = m_NormalItem.transform.Find("da_button/yige/shuzhi").GetComponent<UILabel>() as UILabel;
        uiMoneyIcon.spriteName = "diamond@sprite";
        lbMoneyNum.text = GameConfig.drawCardPrice[4].ToString();

        UISprite uiShuijingIcon = m_NormalItem.transform.Find("da_button/shige/diamond").GetComponent<UISprite>() as UISprite;
        uiShuijingIcon.spriteName = "diamond@sprite";
        UILabel lbShuijingNum = m_NormalItem.transform.Find("da_button/shige/shuzhi").GetComponent<UILabel>();;
        lbShuijingNum.text = GameConfig.drawCardPrice[8].ToString();

        m_SecretItem.SetActive(true);
        m_NormalItem.transform.Find("jishi").gameObject.SetActive(false);
        // Builds the soul panel heads once per screen; later calls return early.
        setSecretRight();

        UILabel lbBuyOne = m_NormalItem.transform.Find("da_button/yige/shige").GetComponent<UILabel>();
        lbBuyOne.text = GameData.GetLocalText("UI_Pubs_New","BuyOne");
        UILabel lbBuyTen = m_NormalItem.transform.Find("da_button/shige/shige").GetComponent<UILabel>();
        lbBuyTen.text = GameData.GetLocalText("UI_Pubs_New","BuyTen");

        m_BtnBuyList[0].name = "linghun";
        // Removes the "tipPoint" child under the single button if it is present.
        if (m_BtnBuyList[0].transform.Find("Background/tipPoint") != null)
        {
            Destroy(m_BtnBuyList[0].transform.Find("Background/tipPoint").gameObject);
        }

		// The rank list opens for the first started event with EventID 10, using EndTime -
		// SystemTime as its time left. OpenRankList shows the panel only after its own request
		// succeeds.
		for (int i = 0; i < PlayerData.EventsA.Length; i++)
		{
			if (PlayerData.EventsA[i].StartTime < PlayerData.SystemTime &&
				PlayerData.EventsA[i].EventID == 10)
			{
				OpenRankList(PlayerData.EventsA[i].EndTime-PlayerData.SystemTime);
				break;
			}
		}

        m_ClickBuyOne = delegate()
        {
			// With no started event 10, drawing needs at least one SoulBoxOpen time at the
			// player's VIP level. If there is none, the first level at or above the player's with
			// a positive value is named in a hint and the click ends; the scan stops one row
			// before the end of tbl_VipConfig. For VIP 2, where level 5 is the first with a value,
			// the hint names 5. If no such level exists, the click ends silently.
			bool isInActive = false;
			for (int i = 0; i < PlayerData.EventsA.Length; i++)
			{
				if (PlayerData.EventsA[i].StartTime < PlayerData.SystemTime && 
					PlayerData.EventsA[i].EventID == 10)
				{
					isInActive = true;
					break;
				}
			}

            if (!isInActive)
            {
                int playerVipSoulBoxOpenTimes = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.SoulBoxOpen);

                if (playerVipSoulBoxOpenTimes < 1)
                {
                    for (int i = PlayerData.VipLevel; i < GameDataBase.GetData<tbl_VipConfig>().Count - 1; i++)
                    {
                        if (GameData.GetVipTimes(i, VipConfigType.SoulBoxOpen) > 0)
                        {
                            UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_Pubs_New", "SoulBoxOpen"), i.ToString()));
                            break;
                        }
                    }

                    return;
                }
            }

            // Diamonds are checked only after the VIP gate passes.
            if (PlayerData.Diamond < GameConfig.drawCardPrice[4])
            {
                UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate()
                {
                    UI_Recharge.SetReturnFlag(false);
                    UIManager.AddLastUI<UI_Pubs_New>();
                    UIManager.DestroyPubs_New();
                });
            }
            else
            {
                PickSoulBox(0);
            }
        };
        // Same gate as the single draw, checked against the ten draw price drawCardPrice[8].
        m_ClickBuyTen = delegate() 
        {
            bool isInActive = false;
            for (int i = 0; i < PlayerData.EventsA.Length; i++)
            {
                if (PlayerData.EventsA[i].StartTime < PlayerData.SystemTime && 
                    PlayerData.EventsA[i].EventID == 10)
                {
                    isInActive = true;
                    break;
                }
            }

            if (!isInActive)
            {
                int playerVipSoulBoxOpenTimes = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.SoulBoxOpen);

                if (playerVipSoulBoxOpenTimes < 1)
                {
                    for (int i = PlayerData.VipLevel; i < GameDataBase.GetData<tbl_VipConfig>().Count - 1; i++)
                    {
                        if (GameData.GetVipTimes(i, VipConfigType.SoulBoxOpen) > 0)
                        {
                            UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_Pubs_New", "SoulBoxOpen"), i.ToString()));
                            break;
                        }
                    }

                    return;
                }
            }

            if (PlayerData.Diamond < GameConfig.drawCardPrice[8])
            {
                UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate()
                {
                    UI_Recharge.SetReturnFlag(false);
                    UIManager.AddLastUI<UI_Pubs_New>();
                    UIManager.DestroyPubs_New();
                });
            }
            else
            {
                PickSoulBox(1);
            }
        };
        // Hides "duihuakuang_bg_FBarH", the item row and the two ten draw badges that the other
        // stations show.
        m_NormalItem.transform.Find("duihuakuang_bg_FBarH").gameObject.SetActive(false);

        m_uiUseItem.SetActive(false);
        m_NormalItem.transform.Find("da_button/shige/9zhe").gameObject.SetActive(false);
        m_NormalItem.transform.Find("da_button/shige/baozha_icon").gameObject.SetActive(false);
    }

    /// <summary>
    /// Maps a station index to its panel. Normal and SoulBox: 0 normal, 1 gold, 2 soul box. Korea
    /// and Korea_SoulBox: 0 normal, 1 SetHighlyCall, 2 gold, 3 soul box. The rank list and event
    /// row are hidden first, and the chosen Set*Call may show them again.
    /// </summary>
    public void SetPubDetail(int index)
    {
        m_Type = index;
        m_RankList.SetActive(false);
        m_uiPickChestUP.SetActive(false);
        if (index == 0)//普通
        {
            SetNormalCall();
        }
        else if (index == 1)
        {
            if (m_CurType == global::PubType.Korea || m_CurType == global::PubType.Korea_SoulBox)
            {
                SetHighlyCall();
            }
            else
            {
                SetGoldCall();
            }
        }
        else if (index == 2)
        {
            if (m_CurType == global::PubType.Korea || m_CurType == global::PubType.Korea_SoulBox)
            {
                SetGoldCall();
            }
            else
            {
                SetSoulBoxCall();
            }
        }
        else
        {
            SetSoulBoxCall();
        }

        m_NormalItem.SetActive(true);
    }

    /// <summary>
    /// Shows the station's speech bubble, except on the soul box station while an event with
    /// EventID 10 has started. The template is cloned under the same parent and drawn 3 depth steps
    /// above the rank list. The text is 315 wide and grows in height; the background is 350 by 80.
    /// The arrow sits 6 units past the background's right edge, and the bubble is moved left by the
    /// background width plus 26, to x -376 at y 150.
    /// </summary>
    private void ShowRoleDialog(int index)
    {
        if ((m_CurType == global::PubType.Korea_SoulBox && index == 3) ||
            (m_CurType == global::PubType.SoulBox && index == 2))
        {
            for (int i = 0; i < PlayerData.EventsA.Length; i++)
            {
                if (PlayerData.EventsA[i].StartTime < PlayerData.SystemTime && 
                    PlayerData.EventsA[i].EventID == 10)
                {
                    return;
                }
            }
        }

        if (m_CurDialogObj != null)
        {
            Destroy(m_CurDialogObj);
            m_CurDialogObj = null;
        }

        m_CurDialogObj = Instantiate(m_DialogObj);
        m_CurDialogObj.transform.parent = m_DialogObj.transform.parent;
        m_CurDialogObj.transform.localScale = new Vector3(1f, 1f, 1f);
        m_CurDialogObj.transform.localPosition = m_DialogObj.transform.localPosition;

        m_CurDialogObj.GetComponent<UIPanel>().depth = m_RankList.GetComponent<UIPanel>().depth + 3;
        UILabel uiLable = m_CurDialogObj.transform.Find("talk_lbl").GetComponent<UILabel>();
        uiLable.color = Color.white;
        uiLable.text = getDialogID(index);
        uiLable.SetDimensions(315, 48);
        uiLable.overflowMethod = UILabel.Overflow.ResizeHeight;

        UISprite uiBg = m_CurDialogObj.transform.Find("talk_bg").GetComponent<UISprite>();
        uiBg.SetDimensions( 350, 80);
        m_CurDialogObj.transform.Find("talk_arrow").localPosition = new Vector3(uiBg.transform.localPosition.x + (float)uiBg.width + 6f, 0f, 0f);
        m_CurDialogObj.transform.localPosition = new Vector3((float)(-26 - uiBg.width), 150f, 0f);
        m_CurDialogObj.SetActive(true);

        // The bubble fades and destroys itself after about 3.5 seconds.
        SetDialogAutoHide();
    }

    /// <summary>
    /// Each child that carries a UIWidget waits 3 seconds, fades over 0.5 seconds and then destroys
    /// the whole bubble. The first callback to run removes it. Unity's null check then makes
    /// m_CurDialogObj compare equal to null.
    /// </summary>
    private void SetDialogAutoHide()
    {
        for (int i = 0; i < m_CurDialogObj.transform.childCount; ++i)
        {
            Transform sTrans = m_CurDialogObj.transform.GetChild(i);
            UIWidget uiWidget = sTrans.GetComponent<UIWidget>();
            if (uiWidget != null)
            {
                ActionCallback actionCallback = new ActionCallback(delegate()
                        {
                            Destroy(sTrans.transform.parent.gameObject);
                        });
                ActionInterval ai = new ActionInterval(3f);
                ActionFadeOutNGUI afon = new ActionFadeOutNGUI(0.5f);

                iAction.AddAction(sTrans.gameObject, new ActionSequence(ai, afon, actionCallback));
            }
        }
    }

    /// <summary>
    /// Picks bubble text from the dialog list of the station's type. A station's first bubble uses
    /// the last entry when it is station 0 with extended flag 1 unset, or station 1 with flag 3
    /// unset; any other first bubble uses the second to last entry. Later bubbles use a random
    /// entry from 0 to 3, since Random.Range excludes its int upper bound. With six entries that is
    /// 5, then 4, then 0 to 3, so each list needs at least four entries.
    /// </summary>
    private string getDialogID(int index)
    {
        int dialogType;
        if(m_CurType == global::PubType.Normal || m_CurType == global::PubType.SoulBox)
        {
            dialogType = DialogType[index];
        }
        else
        {
            dialogType = DialogType2[index];
        }
        List<tbl_DialogInfo> owerDialogList = QuestWrapper.GetDialogListByType(dialogType);

        if ((index == 0 && !PlayerData.GetFlagValueEx(1)) || 
            (index == 1 && !PlayerData.GetFlagValueEx(3)))
        {
            if (DialogFlag[index])
            {
                DialogFlag[index] = false;
                return owerDialogList[owerDialogList.Count - 1].Content;
            }
        }

        if (DialogFlag[index])
        {
            DialogFlag[index] = false;
            return owerDialogList[owerDialogList.Count - 2].Content;
        }
        else
        {
            int id = UnityEngine.Random.Range(0, 4);
            return owerDialogList[id].Content;
        }
    }

    /// <summary>
    /// Converts station i's world point to UI units: screen position, offset from the screen
    /// centre, scaled to a 1136-wide layout. On a 2272 by 1280 screen the ratio is 0.5, so a point
    /// at (1704, 640) maps to (284, 0).
    /// </summary>
    private Vector3 GetEffectPos(int index)
    {
        float ratio = 1136f / Screen.width;
        Vector3 viewPosition = m_3DCamera.WorldToScreenPoint(m_uiPubs3D.GetPosTransform()[index].position);
        return new Vector3((viewPosition.x - (Screen.width) / 2) * ratio, (viewPosition.y - Screen.height/ 2) * ratio, 0f);
    }

    /// <summary>
    /// Builds the main view cards, one per draw station, cloned from m_MainItem under
    /// m_NormalItem's parent. The soul box card comes last, so its index matches its station. Each
    /// card sits 40 units above its station's projected point, so GetPosTransform must list at
    /// least m_MaxIndex points.
    /// </summary>
    private void SetPubMain()
    {
        m_NormalItemList = new List<GameObject>();
        m_BtnCheckList = new List<GameObject>();

        m_MaxIndex = 2;
        if (m_CurType == global::PubType.Korea || m_CurType == global::PubType.Korea_SoulBox)
        {
            m_MaxIndex = 3;
        }

        for (int i = 0; i < m_MaxIndex; ++i)
        {
            GameObject uiMainItemObj = Instantiate(m_MainItem);
            uiMainItemObj.transform.parent = m_NormalItem.transform.parent;
            uiMainItemObj.transform.localScale = m_NormalItem.transform.localScale;
            uiMainItemObj.SetActive(true);

            setNormal(uiMainItemObj, i);
            m_NormalItemList.Add(uiMainItemObj);
        }

        if (m_CurType == global::PubType.Korea_SoulBox || m_CurType == global::PubType.SoulBox)
        {
            m_MaxIndex ++;
            GameObject uiMainItemObj = Instantiate(m_MainItem);
            uiMainItemObj.transform.parent = m_NormalItem.transform.parent;
            uiMainItemObj.transform.localScale = m_NormalItem.transform.localScale;
            uiMainItemObj.SetActive(true);
            uiMainItemObj.name = "MainItem" + m_MaxIndex;
            setSecret(uiMainItemObj);
           
            m_NormalItemList.Add(uiMainItemObj);

            if (m_CurType == global::PubType.Korea_SoulBox)
            {
                // The field of view widens as the screen's aspect moves past 1136 by 640. The term
                // height * 1136 / width / 640 - 1 is 0 at 1136 by 640, giving 19.5 or 20 degrees.
                // At 1024 by 768 it is 0.33125, giving about 25.96 for Korea_SoulBox and 21.66 for
                // SoulBox.
                m_3DCamera.fieldOfView = 19.5f + 19.5f * (Screen.height * 1136f / Screen.width / 640 - 1f);
            }
            else
            {
                m_3DCamera.fieldOfView = 20f + 5f * (Screen.height * 1136f / Screen.width / 640 - 1f);
            }
        }

        for (int i = 0; i < m_MaxIndex; ++i)
        {
            m_NormalItemList[i].transform.localPosition = GetEffectPos(i) + new Vector3(0f, 40f, 0f);
        } 
        m_uiPickChestUP.SetActive(true);
    }

    /// <summary>
    /// Dresses a cloned card for a non-soul station and appends its "anniu1" button to
    /// m_BtnCheckList, which is how BtnClick learns the station index. Index 0 is the normal card,
    /// index 1 on the Korea types is the SetHighlyCall card, and any other index is the gold card.
    /// </summary>
    void setNormal(GameObject obj, int index)
    {
        UILabel lbTitle = obj.transform.Find("biaoti").GetComponent<UILabel>() as UILabel;
        UILabel lbContent = obj.transform.Find("hodeneirong").GetComponent<UILabel>() as UILabel;
        lbContent.overflowMethod = UILabel.Overflow.ResizeFreely;

        if (index == 0)
        {
            obj.name = "MainItem0";
            lbTitle.text = GameData.GetLocalText("UI_Pubs_New","NormoalCall");
            lbContent.text = m_PubsDeslist[index];
            NGuiHelper.SetLabelStyle(lbTitle, 2, Color.black, new Color(0f, .99607843f, .6862745f), new Color(0f, .85490197f, .9843137f), "FZHTJW");
            NGuiHelper.SetLabelStyle(lbContent, 2, Color.black, new Color(0f, .9764706f, .627451f), new Color(0f, .7882353f, .21568628f), "FZHTJW");

            UILabel lbVow = obj.transform.Find("teding").GetComponent<UILabel>() as UILabel;
            if (m_CurType == global::PubType.Korea || m_CurType == global::PubType.Korea_SoulBox)
            {
                lbVow.text = GameData.GetLocalText("UI_Pubs_New","BuyCanGet_2");
                obj.transform.Find("shoucao").gameObject.SetActive(false);
            }
            else
            {
                if (PlayerData.GetFlagValueEx(1))
                {
                    lbVow.gameObject.SetActive(true);
                    obj.transform.Find("shoucao").gameObject.SetActive(false);
                }
                else
                {
                    lbVow.gameObject.SetActive(false);
                    UILabel lbExp = obj.transform.Find("shoucao").GetComponent<UILabel>() as UILabel;
                    lbExp.text = GameData.GetLocalText("UI_Pubs_New","Word3");
                    lbExp.gameObject.SetActive(true);
                }
            }

            // Whatever the branch above chose, both labels end up hidden.
            lbVow.gameObject.SetActive(false);
            obj.transform.Find("shoucao").gameObject.SetActive(false);

            // Update writes the normal free countdown into this card's "mianfei" label.
            m_uiLabelBronzeTime = obj.transform.Find("mianfei").GetComponent<UILabel>() as UILabel;
            obj.transform.Find("lvkuang").gameObject.SetActive(true);
        }
        else
        {
            if (index == 1 && (m_CurType == global::PubType.Korea || m_CurType == global::PubType.Korea_SoulBox))
            {
                obj.name = "MainItem2";
                lbTitle.text = GameData.GetLocalText("UI_Pubs_New","HighlyCall");
                lbContent.text = m_PubsDeslist[index];
                NGuiHelper.SetLabelStyle(lbTitle, 2, Color.black, new Color(.88235295f, .9764706f, 1f), new Color(0f, .7051793f, 1f), "FZHTJW");
                NGuiHelper.SetLabelStyle(lbContent, 2, Color.black, new Color(.16862746f, .79607844f, 1f), new Color(0f, .46666667f, .9411765f), "FZHTJW");

                UILabel lbVow = obj.transform.Find("teding").GetComponent<UILabel>() as UILabel;
                lbVow.text = GameData.GetLocalText("UI_Pubs_New","BuyCanGet_2");
                lbVow.gameObject.SetActive(true);
                lbVow.gameObject.SetActive(false);

                lbContent = obj.transform.Find("mianfei").GetComponent<UILabel>() as UILabel;
                // Shows the coin-priced draws left, 5 minus the VIP count under key 109, floored
                // at 0.
                int freeTime = 5 - PlayerData.GetVipCountByKey(109);
                if (freeTime > 0)
                {
                    lbContent.text = string.Format(GameData.GetLocalText("UI_Pubs_New","CoinTime"), (5 - PlayerData.GetVipCountByKey(109)));
                }
                else
                {
                    lbContent.text = string.Format(GameData.GetLocalText("UI_Pubs_New","CoinTime"), 0);
                }
                
                obj.transform.Find("shoucao").gameObject.SetActive(false);
                GameObject uiObj = obj.transform.Find("languang").gameObject;
                uiObj.SetActive(true);
                // The glow turns 180 degrees about z per step of length 4, repeated forever.
                ActionRotateBy doRotate = new ActionRotateBy(4, new Vector3(0f,0f,180f));
                iAction.AddAction(uiObj, new ActionForever(doRotate));
                obj.transform.Find("lankuang").gameObject.SetActive(true);
            }
            else
            {
                obj.name = "MainItem1";
                lbTitle.text = GameData.GetLocalText("UI_Pubs_New","GoldCall");
                lbContent.text = m_PubsDeslist[index];
                NGuiHelper.SetLabelStyle(lbTitle, 2, Color.black, new Color(1f, .98039216f, 0f), new Color(1f, .7882353f, 0f), "FZHTJW");
                NGuiHelper.SetLabelStyle(lbContent, 2, Color.black, new Color(1f, .9098039f, .007843138f), new Color(1f, .69803923f, .05490196f), "FZHTJW");

                if (PlayerData.GetFlagValueEx(3))
                {
                    lbContent = obj.transform.Find("teding").GetComponent<UILabel>() as UILabel;
                    lbContent.text = GameData.GetLocalText("UI_Pubs_New","CanGet");
                    lbContent.gameObject.SetActive(true);
                    obj.transform.Find("shoucao").gameObject.SetActive(false);
                }
                else
                {
                    obj.transform.Find("teding").gameObject.SetActive(false);
                    UILabel lbExp = obj.transform.Find("shoucao").GetComponent<UILabel>() as UILabel;
                    lbExp.text = GameData.GetLocalText("UI_Pubs_New","Word4");
                    lbExp.gameObject.SetActive(true);
                }

                obj.transform.Find("teding").gameObject.SetActive(false);
                obj.transform.Find("shoucao").gameObject.SetActive(false);

                // Update writes the gold free countdown into this label.
                m_uiLabelGoldTime = obj.transform.Find("mianfei").GetComponent<UILabel>() as UILabel;
                GameObject uiObj = obj.transform.Find("huangguang").gameObject;
                uiObj.SetActive(true);
                ActionRotateBy doRotate = new ActionRotateBy(4, new Vector3(0f,0f,180f));
                iAction.AddAction(uiObj, new ActionForever(doRotate));
                obj.transform.Find("hongkuang").gameObject.SetActive(true);
            }
        }


        obj.transform.Find("rediantouxiang").gameObject.SetActive(false);
        GameObject uiBtn = obj.transform.Find("chakananniu/anniu1").gameObject;
        UIEventListener.Get(uiBtn).onClick = BtnClick;
        m_BtnCheckList.Add(uiBtn);
    }

    /// <summary>
    /// Dresses the soul box card with fixed texts, a purple glow and frame, and four hero heads
    /// from m_SoulBoxHeroId. Its card button is appended last to m_BtnCheckList.
    /// </summary>
    void setSecret(GameObject obj)
    {
        UILabel lbTitle = obj.transform.Find("biaoti").GetComponent<UILabel>() as UILabel;
        UILabel lbContent = obj.transform.Find("hodeneirong").GetComponent<UILabel>() as UILabel;
        lbContent.overflowMethod = UILabel.Overflow.ResizeFreely;

        lbTitle.text = GameData.GetLocalText("UI_Pubs_New","SecretCall");
        lbContent.text = GameData.GetLocalText("UI_Pubs_New","SoulStone");

        NGuiHelper.SetLabelStyle(lbTitle, 2, Color.black, new Color(.98039216f, .654902f, .9529412f), new Color(.7607843f, .18431373f, .96862745f), "FZHTJW");
        NGuiHelper.SetLabelStyle(lbContent, 2, Color.black, new Color(1f, 1f, 1f), new Color(.96862745f, .26666668f, .8901961f), "FZHTJW");

        UILabel lbVow = obj.transform.Find("teding").GetComponent<UILabel>() as UILabel;
        lbVow.text = GameData.GetLocalText("UI_Pubs_New","BuyCanGet");
        lbVow.gameObject.SetActive(true);

        GameObject uiObj = obj.transform.Find("ziguang").gameObject;
        uiObj.SetActive(true);
        ActionRotateBy doRotate = new ActionRotateBy(4, new Vector3(0f, 0f, 180f));
        iAction.AddAction(uiObj, new ActionForever(doRotate));
        obj.transform.Find("zikuang").gameObject.SetActive(true); 

        obj.transform.Find("shoucao").gameObject.SetActive(false);
        obj.transform.Find("rediantouxiang").gameObject.SetActive(true);
        List<GameObject> items = new List<GameObject>();

        GameObject uiHead = obj.transform.Find("rediantouxiang/touxiang2").gameObject;
        uiHead.SetActive(false);
        for (int i = 0; i < 4; ++i)
        {
            GameObject uiHead2 = Instantiate(uiHead);
            uiHead2.transform.parent = uiHead.transform.parent;
            uiHead2.transform.localScale = uiHead.transform.localScale;
            // Heads step 47 units right (40 plus 7), landing at 0, 47, 94 and 141 from the
            // template.
            uiHead2.transform.localPosition = uiHead.transform.localPosition + new Vector3((40+7)*i, 0f);
            setHeadItemInfo(uiHead2, m_SoulBoxHeroId[i]);
            items.Add(uiHead2);
            uiHead2.SetActive(true);
        }
        // The fourth head is then moved to (87, 0).
        items[3].transform.localPosition = new Vector3(22 + 65, 0);

        GameObject uiBtn = obj.transform.Find("chakananniu/anniu1").gameObject;
        UIEventListener.Get(uiBtn).onClick = BtnClick;
        m_BtnCheckList.Add(uiBtn);

        // The soul card has no free timer.
        obj.transform.Find("mianfei").gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the head icon from HeroID and the frame for rarity 0.
    /// </summary>
    void setHeadItemInfo(GameObject obj, int HeroID)
    {
        UISprite uiIcon = obj.transform.Find("duizhangtouxiang_icon").GetComponent<UISprite>() as UISprite;
        NGuiHelper.ChangeIconByID(uiIcon, HeroID, string.Empty);
        tbl_HeroInfo heroDefine = HeroWrapper.FindHeroInfo(HeroID);
        UISprite uiColor = obj.transform.Find("kuang_baise").GetComponent<UISprite>() as UISprite;
        NGuiHelper.ChangeItemSmallFrameByRare(uiColor, 0);
    }

    /// <summary>
    /// Builds the soul panel's right side once per screen. The "top" copy of "jingriredian" shows
    /// the featured hero SoulBox[1][0] with its name, its potential and the name of the first skill
    /// in Skill0. The template's "wenzi" and "touxiang" are hidden only after "top" is copied, so
    /// the copy keeps its own. Three heads for ids 0 to 2 are then cloned 84 units apart, and the
    /// featured head is the fourth entry in m_SecretHeadList.
    /// </summary>
    void setSecretRight()
    {
        if (m_SecretHeadList.Count > 0)
        {
            return;
        }

        GameObject jingrirendian = m_SecretItem.transform.Find("jingriredian").gameObject;
        GameObject top = Instantiate(jingrirendian);
        top.transform.parent = jingrirendian.transform.parent;
        top.transform.localScale = jingrirendian.transform.localScale;
        top.transform.localPosition = m_SecretItem.transform.Find("zuobiaodian").localPosition;
        top.name = "top";
        
        UILabel lbRDText = top.transform.Find("redian_zi").GetComponent<UILabel>() as UILabel;
        lbRDText.text = GameData.GetLocalText("UI_Pubs_New","WeekHotHero");


        tbl_HeroInfo heroDefine = HeroWrapper.FindHeroInfo(global::PlayerData.PubsInfo.SoulBox[1][0]);
        UILabel lbRWName = top.transform.Find("wenzi/juiaohuang").GetComponent<UILabel>() as UILabel;
        lbRWName.pivot = UIWidget.Pivot.Left;
        lbRWName.text = heroDefine.Name;

        UILabel lbRWZZ = top.transform.Find("wenzi/zizi").GetComponent<UILabel>() as UILabel;
        lbRWZZ.pivot = UIWidget.Pivot.Left;
        lbRWZZ.text = string.Format(GameData.GetLocalText("UI_Pubs_New","Potential"), heroDefine.Potential);

        UILabel lbSkill = top.transform.Find("wenzi/jueji").GetComponent<UILabel>() as UILabel;
        tbl_SkillInfo skillDefine = SkillWrapper.FindSkillInfo(heroDefine.Skill0[0]);
        lbSkill.pivot = UIWidget.Pivot.Left;
        lbSkill.text = string.Format(GameData.GetLocalText("UI_Pubs_New", "SecretSkill"), skillDefine.Name);

        GameObject RIghtSpace = jingrirendian.transform.Find("wenzi").gameObject;
        RIghtSpace.SetActive(false);

        GameObject head = jingrirendian.transform.Find("touxiang").gameObject;
        head.SetActive(false);
        for (int i = 0; i < 3; ++i)
        {
            GameObject uiHead = Instantiate(head);
            uiHead.transform.parent = head.transform.parent;
            uiHead.transform.localScale = head.transform.localScale;
            uiHead.transform.localPosition = head.transform.localPosition + new Vector3(42 * 2 * i, 0f);
            uiHead.name = "head"+i;
            uiHead.SetActive(true);
            m_SecretHeadList.Add(uiHead);

            setHeadItemInfo(uiHead, m_SoulBoxHeroId[i]);
        }
        m_SecretHeadList.Add(top.transform.Find("touxiang").gameObject);
        setHeadItemInfo(top.transform.Find("touxiang").gameObject, m_SoulBoxHeroId[3]);
    }

    /// <summary>
    /// Turns a screen release into a station pick by raycasting through the 3D camera. A hit on a
    /// collider named "hero0" to "hero3" picks that station: if it is already shown it gets a fresh
    /// bubble, otherwise it becomes m_CurIndex and BuyHero is shown. Ignored while m_MoveFlag is
    /// false.
    /// </summary>
    void ClickOnMod(Vector3 pos)
    {
        if (!m_MoveFlag)
        {
            return;
        }
        Ray ray = m_3DCamera.ScreenPointToRay(pos);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            for (int i = 0; i < 4; ++i)
            {
                if (hit.transform.name.Equals("hero" + i))
                {
                    if (m_CurIndex == i)
                    {
                        ShowRoleDialog(i);
                    }
                    else
                    {
                        m_CurIndex = i;
                        SetShowMode(PubShowMode.BuyHero);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only presses that start on m_Cover arm the 3D click.
    /// </summary>
    void OnPress(GameObject obj, bool state)
    {
        if (obj == m_Cover && state)
        {
            m_ClickFlag = true;
        }
    }

    /// <summary>
    /// Routes clicks while no draw is running. Back goes through returnBack, a card's "anniu1"
    /// button opens BuyHero at its list position, and the buy buttons call the handlers of the
    /// station shown.
    /// </summary>
    void BtnClick(GameObject obj)
    {
        if (m_AnimFlag)
        {
            return;
        }

        if (obj == m_BtnBack)
        {
            returnBack();
        }
        else if (obj.name.Equals("anniu1"))
        {
            for (int i = 0; i < m_BtnCheckList.Count; ++i)
            {
                if (m_BtnCheckList[i] == obj)
                {
                    m_CurIndex = i;
                    SetShowMode(PubShowMode.BuyHero);
                }
            }        
       }
        else if (m_BtnBuyList.Contains(obj))
        {
            if (m_BtnBuyList[0] == obj)
            {
                m_ClickBuyOne();
            }
            else if (m_BtnBuyList[1] == obj)
            {
                m_ClickBuyTen();
            }
        }
    }

    /// <summary>
    /// Loads the hero preview, records this screen as the last UI, initialises the preview with
    /// heroID and destroys this screen.
    /// </summary>
    void EnterHeroPreview(int heroID)
    {
        List<string> resName = UI_HeroPreview.GetResName();
        StartCoroutine(UICommon.LoadUIRes(resName, delegate() {
            UIManager.AddLastUI<UI_Pubs_New>();//送入栈中
            UI_HeroPreview uiHeroPreview = UIManager.GetHeroPreview();
            uiHeroPreview.InitData(heroID);
            UIManager.DestroyPubs_New();
            }));
    }

    /// <summary>
    /// Runs right after Awake, so m_CurType from EnterBar is already set. Korea_SoulBox uses the
    /// "pub3" lightmap and every other type uses "pub".
    /// </summary>
    void OnEnable()
    {
        if (m_CurType == global::PubType.Korea_SoulBox)
        {
            LightMapMgr.SetLightMap("LightMap/pub3/LightmapFar-0");
        }
        else
        {
            LightMapMgr.SetLightMap("LightMap/pub/LightmapFar-0");
        }

        if (!UI_PubsActive.s_IsOpened && s_IsSoulOpen && !GameCourse.GetCourseObj().IsDoingCourse() && PlayerData.GetFlagValue(1))
        {//欢迎界面在UI切换中打开    当后边的几个条件都满足 且引导不在执行时才执行
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_PubsActive.GetResName(), delegate()
                {                    
                    UI_PubsActive.s_IsOpened = true;
                    UI_PubsActive uiPubsActive = UIManager.GetPubsActive();
                    uiPubsActive.Init();
                }));
        }
    }

    /// <summary>
    /// Consumes the flag set by OnPress. OnTouchUp receives every release that EasyTouch reports,
    /// and the flag limits raycasts to presses that began on m_Cover.
    /// </summary>
    void OnTouchUp(Gesture act)
    {
        if (m_ClickFlag)
        {
            m_ClickFlag = false;
            ClickOnMod(act.position);
        }
    }

    /// <summary>
    /// Formats milliseconds as zero-padded hours, minutes and seconds inside the localised "Time"
    /// text. 3,725,000 ms gives 1 h, 2 min and 5 s, shown as 01, 02 and 05; hours above 99 keep all
    /// their digits.
    /// </summary>
    private string FormatTime(long longTime)
    {
        long hour = longTime / (1000 * 60 * 60);
        long minute = (longTime % (1000 * 60 * 60) / (1000 * 60));
        long second = (longTime % (1000 * 60) / 1000);

        string hourStr = hour.ToString();
        string minuteStr = minute.ToString();
        string secondStr = second.ToString();
        if (hour < 10)
        {
            hourStr = "0" + hour;
        }
        if (minute < 10)
        {
            minuteStr = "0" + minute;
        }
        if (second < 10)
        {
            secondStr = "0" + second;
        }
        return string.Format(GameData.GetLocalText("UI_Pubs_New", "Time"), hourStr, minuteStr, secondStr);
    }

    #endregion

    #region animation

    /// <summary>
    /// Plays the single draw scene at the current station and calls callback at the flash. Korea
    /// station 1 uses NPC effects 0 to 2; other stations clone an effect named in CardAnimName. In
    /// both cases the white flash starts together with a 0.2 second camera push to z -4, which ends
    /// with a snap to -6, and callback runs 0.1 seconds later.
    /// </summary>
    IEnumerator CardAnim(Pubs_Callback callback)
    {
        List<Transform> Trans = m_uiPubs3D.GetHeroPosTransform();
        GameObject heroModel = Trans[m_CurIndex].Find("hero"+ m_CurIndex).gameObject;

        Animation anim = heroModel.GetComponent<Animation>();
        anim.Play("chouka");

        // Korea station 1 timing: a 1.65 second wait, a 0.1 second flash, callback 0.1 seconds
        // later, and the effects switched off 1.3 seconds after that.
        if (m_CurIndex == 1 && s_IsKorea)
        {
            List<GameObject> Effects = m_uiPubs3D.GetNewNpcEffectList();
            Effects[0].SetActive(true);
            Effects[1].SetActive(true);
            Effects[2].SetActive(true);
            yield return new WaitForSeconds(1.65f);

            float time = 0.2f;
            setLight(time - 0.1f);
            iAction.AddAction(m_3DCamera.gameObject, new ActionSequence(
                new ActionMoveTo(time, new Vector3(m_3DCamera.transform.localPosition.x, m_3DCamera.transform.localPosition.y, -4f))
                , new ActionCallback(delegate()
                {
                    m_3DCamera.transform.localPosition = new Vector3(m_3DCamera.transform.localPosition.x, m_3DCamera.transform.localPosition.y, -6f);
                })));

            yield return new WaitForSeconds(time-0.1f);

            callback();

            yield return new WaitForSeconds(1.5f - time);

            Effects[0].SetActive(false);
            Effects[1].SetActive(false);
            Effects[2].SetActive(false);

        }
        else
        {
            // On the Korea types, station indexes above 1 drop by one because station 1 is handled
            // above, so station 2 uses effect 1 and station 3 effect 2. Other types use the index
            // as it is.
            int index = m_CurIndex;
            if (index > 1 && s_IsKorea)
            {
                index--;
            }

            GameObject Effect0 = Trans[m_CurIndex].Find(CardAnimName[index]).gameObject;
            GameObject effect = Instantiate(Effect0);
            effect.transform.parent = Effect0.transform.parent;
            effect.transform.localPosition = Effect0.transform.localPosition;
            effect.SetActive(true);

            // The soul box station waits 0.9 seconds; the others wait 0.8 seconds plus 0.5 per
            // index, so 0.8 or 1.3.
            if ((m_CurIndex == 2 && m_CurType == global::PubType.SoulBox) || 
                (m_CurIndex == 3 && m_CurType == global::PubType.Korea_SoulBox))
            {
                yield return new WaitForSeconds(0.9f);
            }
            else
            {
                yield return new WaitForSeconds(0.8f + (float)index * 0.5f);
            }

            float time = 0.2f;
            setLight(time - 0.05f);

            iAction.AddAction(m_3DCamera.gameObject, new ActionSequence(
                new ActionMoveTo(time, new Vector3(m_3DCamera.transform.localPosition.x, m_3DCamera.transform.localPosition.y, -4f))
                , new ActionCallback(delegate () {
                    m_3DCamera.transform.localPosition = new Vector3(m_3DCamera.transform.localPosition.x, m_3DCamera.transform.localPosition.y, -6f);
                })));

            yield return new WaitForSeconds(time- 0.1f); 

            callback();

            // The effect clone is removed 0.9 seconds after callback.
            yield return new WaitForSeconds(1.9f - time - 0.8f);

            Destroy(effect);
        }
    }

    /// <summary>
    /// Ten draw version of CardAnim, using the "shilianchou" clip. Korea station 1 uses NPC effects
    /// 0, 1 and 3 and waits 1.7 seconds. Other stations use TenCardAnimName, so the adjusted index
    /// must be 0 or 1.
    /// </summary>
    IEnumerator TenCardAnim(Pubs_Callback callback)
    { 
        List<Transform> Trans = m_uiPubs3D.GetHeroPosTransform();
        GameObject hero = Trans[m_CurIndex].Find("hero"+m_CurIndex).gameObject;
        Animation anim = hero.GetComponent<Animation>();
        anim.Play("shilianchou");

        if (m_CurIndex == 1 && s_IsKorea)
        {
            List<GameObject> Effects = m_uiPubs3D.GetNewNpcEffectList();
            Effects[0].SetActive(true);
            Effects[1].SetActive(true);
            Effects[3].SetActive(true);
            yield return new WaitForSeconds(1.7f);
            float time = 0.2f;
            setLight(time - 0.05f);

            iAction.AddAction(m_3DCamera.gameObject, new ActionSequence(
                new ActionMoveTo(time, new Vector3(m_3DCamera.transform.localPosition.x, m_3DCamera.transform.localPosition.y, -4f))
                , new ActionCallback(delegate () {
                    m_3DCamera.transform.localPosition = new Vector3(m_3DCamera.transform.localPosition.x, m_3DCamera.transform.localPosition.y, -6f);
                })));
            yield return new WaitForSeconds(time-0.1f);

            callback();
            
            yield return new WaitForSeconds(1.5f-time);

            Effects[0].SetActive(false);
            Effects[1].SetActive(false);
            Effects[3].SetActive(false);
        }
        else
        {
            int index = m_CurIndex;
            if (index > 1 && s_IsKorea)
            {
                index--;
            }
            GameObject Effect0 = Trans[m_CurIndex].Find(TenCardAnimName[index]).gameObject;
            GameObject effect = Instantiate(Effect0);
            effect.transform.parent = Effect0.transform.parent;
            effect.transform.localPosition = Effect0.transform.localPosition;
            effect.SetActive(true);

            // Index 1 also plays "shilianchou" on the crystal ball; Update puts "stand" back once
            // it stops.
            if (index == 1)
            {
                m_uiPubs3D.transform.Find("shuijing/BALL/BALL").gameObject.animation.Play("shilianchou");
            }

            // Waits 1.4 seconds for index 0 and 1.1 seconds for index 1 before the flash.
            yield return new WaitForSeconds(1.4f - 0.3f * index);

            float time = 0.2f;
            
            setLight(time - 0.05f);//亮屏

            iAction.AddAction(m_3DCamera.gameObject, new ActionSequence(
                new ActionMoveTo(time, new Vector3(m_3DCamera.transform.localPosition.x, m_3DCamera.transform.localPosition.y, -4f))
                , new ActionCallback(delegate () {
                    m_3DCamera.transform.localPosition = new Vector3(m_3DCamera.transform.localPosition.x, m_3DCamera.transform.localPosition.y, -6f);
                })));

            yield return new WaitForSeconds(time-0.1f);

            callback();

            yield return new WaitForSeconds(1.5f - time); 
            Destroy(effect);
        }
    }

    /// <summary>
    /// Flashes m_Cover white. The alpha starts at 0, ActionFadeInNGUI runs for time, a 0.2 second
    /// hold follows, and then the alpha goes back to the .004 set in Awake.
    /// </summary>
    private void setLight(float time)
    {
        GameObject white = transform.Find("whitescreen").gameObject;
        white.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0f);
        iAction.AddAction(white.gameObject, new ActionSequence(
            new ActionFadeInNGUI(time, 1f, .004f)
            , new ActionInterval(.2f)
            , new ActionCallback(delegate()
            {
                white.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, .004f);
            })));
    }


    #endregion

    #region common function

    // Use this for initialization
    void Start()
    {
        // Subscribes OnTouchUp for the screen's lifetime; OnDestroy removes it.
        EasyTouch.On_TouchUp += OnTouchUp;
        RenderSettings.ambientLight = new Color(.957f, .957f, .957f);

        // Depth order: the cover, top bar and event row get depths through UIManager. The rank
        // list sits one above the cover and its scroll view one above that; ShowRoleDialog adds 3
        // on top of the rank list.
        UIManager.SetDepth(m_Cover);
        UIManager.SetDepth(m_uiTopControl.gameObject);
        UIManager.SetDepth(m_uiPickChestUP);
        m_RankList.GetComponent<UIPanel>().depth = m_Cover.GetComponent<UIPanel>().depth + 1;
        m_RankList.transform.Find("items/ScrollView").GetComponent<UIPanel>().depth = m_RankList.GetComponent<UIPanel>().depth + 1;
    }

    /// <summary>
    /// Hides the rank list even while a draw blocks the back action. m_ClickBtnBack is set by the
    /// first SetShowMode.
    /// </summary>
    void returnBack()
    {
        m_RankList.SetActive(false);
        if (m_AnimFlag)
        {
            return;
        }
        m_ClickBtnBack();
    }

	/// <summary>
	/// Reopens the rank list when an event with EventID 10 has started, and shows the soul panel
	/// again after PickSoulBox hid it.
	/// </summary>
	public void RefreshSoulBox()
	{
		for (int i = 0; i < PlayerData.EventsA.Length; i++)
		{
			if (PlayerData.EventsA[i].StartTime < PlayerData.SystemTime &&
				PlayerData.EventsA[i].EventID == 10)
			{
				OpenRankList(PlayerData.EventsA[i].EndTime-PlayerData.SystemTime);
				break;
			}
		}
		m_SecretItem.SetActive (true);
	}
    // Update is called once per frame
    void Update()
    {
        // The escape callback is registered every frame and routes to returnBack.
        UIManager.SetEscapeCallback<UI_Pubs_New>(delegate () { returnBack(); });

        //Refresh ranklist bar
        if (m_RanklistBar.activeInHierarchy)
        {
            // The bar's y runs from 142 at slider value 0 to -118 at value 1 (142 - 260).
            m_RanklistBar.transform.localPosition = new Vector3(m_RanklistBar.transform.localPosition.x,
                142f - m_RanklistBar.GetComponent<UISlider>().value * 260f,
                0f);
        }

        //Refresh ranklist activity time
        if (m_RankList.activeInHierarchy)
        {
            for (int i = 0; i < PlayerData.EventsA.Length; i++)
            {
                if (PlayerData.EventsA[i].StartTime < PlayerData.SystemTime &&
                    PlayerData.EventsA[i].EventID == 10)
                {
                    RefreshRankListTime(PlayerData.EventsA[i].EndTime-PlayerData.SystemTime);
                    break;
                }
            }
        }

        long freeTime = PlayerData.NextFreeTime[1];
        // Recomputed every frame, so the buy handlers and labels always see current timers.
        m_BronzeFreeTime = PlayerData.NextFreeTime[0] - PlayerData.SystemTime;
        m_GoldFreeTime = PlayerData.NextFreeTime[1] - PlayerData.SystemTime;

        if (m_uiLabelBronzeTime != null)
        {
            // Normal card label: when all 5 free draws are used it shows the finished text, and
            // while the timer runs it shows FormatTime. Otherwise it shows the free draws left, 5
            // - FreeTimes (3 when 2 are used), and the single price label reads free.
            if (PlayerData.PubsInfo.FreeTimes == 5)
            {
                m_uiLabelBronzeTime.text = GameData.GetLocalText("UI_Pubs_New", "FreeTimesFinished");
            }
            else if (m_BronzeFreeTime > 0)
            {
                m_uiLabelBronzeTime.text = FormatTime(m_BronzeFreeTime);
            }
            else
            {
                m_uiLabelBronzeTime.text = string.Format(GameData.GetLocalText("UI_Pubs_New", "FreeTimes"), 5 - PlayerData.PubsInfo.FreeTimes);
                if ((5 - PlayerData.PubsInfo.FreeTimes) > 0)
                {
                    UILabel lbBuyOne = m_NormalItem.transform.Find("da_button/yige/shuzhi").GetComponent<UILabel>();
                    lbBuyOne.text = GameData.GetLocalText("UI_Pubs_New", "Free");
                }
            }
        }

        if (m_uiLabelGoldTime != null)
        {
            // Gold label: a running timer shows the countdown; otherwise the label shows the free
            // text and the single price label reads free.
            if (m_GoldFreeTime > 0)
            {
                m_uiLabelGoldTime.text = FormatTime(m_GoldFreeTime);
            }
            else
            {
                m_uiLabelGoldTime.text = GameData.GetLocalText("UI_Pubs_New", "CurFree");
                UILabel lbBuyOne = m_NormalItem.transform.Find("da_button/yige/shuzhi").GetComponent<UILabel>();
                lbBuyOne.text = GameData.GetLocalText("UI_Pubs_New", "Free");
            }
        }

        // Keeps the crystal ball looping "stand" whenever no clip is playing.
        if (m_uiPubs3D != null)
        {
            GameObject uiObj = m_uiPubs3D.transform.Find("shuijing/BALL/BALL").gameObject;
            if (!uiObj.animation.isPlaying)
            {
                uiObj.animation.Play("stand");
            }
        }
    }

    private List<int> toIdList(string strJson)
    {
        return GameJson.ToIDList(strJson);
    }

    /// <summary>
    /// Each id in m_RewardHeroIdList answers false once and is then removed; later lookups of that
    /// id answer true. With the list [11001] and a ten draw holding 11001 twice, the first lookup
    /// gets false and the second true.
    /// </summary>
    bool IsChangeToSprite(int heroId)
    {
        if (m_RewardHeroIdList.Contains(heroId))
        {
            m_RewardHeroIdList.Remove(heroId);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Sends a draw of the given type (0 normal, 1 gold, 3 from SetHighlyCall) with combo 0 for one
    /// draw or 1 for ten. On success it stores counts, timers, items and flags, refreshes the panel
    /// and plays the animation. From the animation's callback it loads the result UI, records this
    /// screen as the last UI and destroys it.
    /// </summary>
    void PickChest(int type, int combo)
    {
        // m_AnimFlag blocks BtnClick and returnBack, and clickBg covers the screen. Both are
        // cleared in the final load callbacks, or when the reply's rt is non-zero.
        m_AnimFlag = true;
        GameObject clickBg = NGuiHelper.CreateClickBg(gameObject);
        // Stops swipes and 3D clicks until the draw ends.
        m_MoveFlag = false;

        HttpCmd cmd = HttpCmd.CmdPickChest(type, combo);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(
            cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("PickChest:   type " + type + "  combo " + combo + ":" + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_PubsChest pubsChest = GameJson.ToObject<PELVATIA_PubsChest>(strJson);
                if (pubsChest.rt == (int)HttpResult.Success)
                {
                    PlayerData.PubsInfo.FreeTimes = pubsChest.FreeTimes;
                    PlayerData.NextFreeTime = pubsChest.NextFreeTime;
                    PlayerData.FreeTimes = pubsChest.FreeTimes;
                    
                    
                    PlayerData.UpdateItemChange(pubsChest.ItemChange, strJson);
                    PlayerData.FlagValueEx = pubsChest.FlagValueEx;
                    PlayerData.PubsInfo.countremian = pubsChest.countremian;

                    // Rebuilds labels and handlers from the new counts before the animation
                    // starts.
                    SetPubDetail(m_CurIndex);

                    //英雄转换
                    m_RewardHeroIdList = toIdList(strJson);


                    // lotteryresult rows hold the id at [1] and a count at [2]; for hero ids the
                    // single draw passes [4] instead of [2].
                    if (combo == 0)
                    {
                        if (type == 3)//VIP钻石招募
						{
							PlayerData.AddVipCountByKey(109);
						}


                        int itemId = pubsChest.lotteryresult[0][1];
                        int itemCount = pubsChest.lotteryresult[0][2];
                        
                        // Ids from 10001 to 19999 play the result as kind 0, with IsChangeToSprite
                        // deciding the last argument. Ids from 30001 to 39999 and from 50001 to
                        // 59999 play as kind 1.
                        if (itemId > 10000 && itemId < 20000) //英雄         
                        {
                            itemCount = pubsChest.lotteryresult[0][4];
                            StartCoroutine(CardAnim(delegate()
                                {
                                    List<string> resName = UI_PubsBg.GetResName();
                                    resName.AddRange(UI_PubsBackground.GetResName());
                                    StartCoroutine(UICommon.LoadUIRes(resName, delegate()
                                        {
                                            UIManager.GetPubsBg();
                                            UIManager.AddLastUI<UI_Pubs_New>();//送入栈中
                                            UIManager.DestroyPubs_New();
                                            UI_PubsBg.PlayAnim(0, itemId, type, itemCount, IsChangeToSprite(itemId));
                                            m_AnimFlag = false;
                                            Destroy(clickBg);
                                            m_MoveFlag = true;
                                        }));
                                }));

                        }
						else if (itemId > 30000 && itemId < 40000 || itemId > 50000 && itemId < 60000)//伙伴
                        {
                            StartCoroutine(CardAnim(delegate()
                                {
                                    List<string> resName = UI_PubsBg.GetResName();
                                    resName.AddRange(UI_PubsBackground.GetResName());
                                    StartCoroutine(UICommon.LoadUIRes(resName, delegate()
                                        {
                                            UIManager.GetPubsBg();
                                            UIManager.AddLastUI<UI_Pubs_New>();//送入栈中
                                            UIManager.DestroyPubs_New();
                                            UI_PubsBg.PlayAnim(1, itemId, type, itemCount, false);
                                            m_AnimFlag = false;
                                            Destroy(clickBg);
                                            m_MoveFlag = true;
                                        }));
                                }));
                        }
                    }
                    else
                    {
                        // Ten draw: four parallel lists with one entry per row. IsChangeToSprite
                        // is asked only for hero ids; every other id gets false.
                        List<int> itemIdList = new List<int>();
                        List<int> itemCountList = new List<int>();
                        List<int> itemStarList = new List<int>();
                        List<bool> heroIsChangeToSpriteList = new List<bool>();
                        

                        foreach (int[] id in pubsChest.lotteryresult)
                        {
                            itemIdList.Add(id[1]);
                            itemCountList.Add(id[2]);
                            itemStarList.Add(id[4]);
                            if (itemIdList[itemIdList.Count - 1] > 10000 && itemIdList[itemIdList.Count - 1] < 20000)
                            {
                                heroIsChangeToSpriteList.Add(IsChangeToSprite(itemIdList[itemIdList.Count - 1]));
                            }
                            else
                            {
                                heroIsChangeToSpriteList.Add(false);
                            }
                        }

                        StartCoroutine(TenCardAnim(delegate()
                                {
                                    List<string> resName = UI_PubsBg.GetResName();
                                    resName.AddRange(UI_PubsTenPump.GetResName());
                                    StartCoroutine(UICommon.LoadUIRes(resName, delegate()
                                        {
                                            UIManager.GetPubsBg();
                                            UIManager.GetPubsTenPump().InitData(itemIdList, itemCountList, itemStarList, heroIsChangeToSpriteList, type);
                                            UIManager.AddLastUI<UI_Pubs_New>();//送入栈中
                                            UIManager.DestroyPubs_New();
                                            m_AnimFlag = false;
                                            Destroy(clickBg);
                                            m_MoveFlag = true;
                                        }));
                                }));
                    }


                    //newbie
                    if (!PlayerData.GetFlagValue(0))
                    {
                        // First draw while user flag 0 is unset: it sets the flag, raises
                        // m_IsFirst and writes each hero id left in m_RewardHeroIdList into team
                        // slot 1 in turn, so the last one stays. With flag 0 set and flag 1 unset,
                        // the same happens for slot 5 and m_IsFirst2.
                        UserData.SetUserData(0, true);
                        m_IsFirst = true;
                        //set fisrt reward hero on first squd
                        for (int i = 0; i < m_RewardHeroIdList.Count; ++i)
                        {
                            if (m_RewardHeroIdList[i] < 20000 && m_RewardHeroIdList[i] > 10000)
                            {
                                NTM_Hero heroInfo = HeroWrapper.GetHeroByID(m_RewardHeroIdList[i]);
                                HeroWrapper.GetHeroTeam()[1] = heroInfo.index;
                            }
                        }
                    }
                    else if (!PlayerData.GetFlagValue(1))
                    {
                        UserData.SetUserData(1, true);
                        m_IsFirst2 = true;
                        for (int i = 0; i < m_RewardHeroIdList.Count; ++i)
                        {
                            if (m_RewardHeroIdList[i] < 20000 && m_RewardHeroIdList[i] > 10000)
                            {
                                NTM_Hero heroInfo = HeroWrapper.GetHeroByID(m_RewardHeroIdList[i]);
                                HeroWrapper.GetHeroTeam()[5] = heroInfo.index;
                            }
                        }
                    }

                    // Ten draws of type 1 and type 0 also play their sounds.
                    if (type == 1)
                    {
                        if (combo == 1)
                        {
                            Tools.PlaySoundByObjPath("DiamondCraft10");
                        }
                    }
                    else if (type == 0)
                    {
                        if (combo == 1)
                        {
                            Tools.PlaySoundByObjPath("GoldCraft10");
                        }
                    }
                }
                else
                {
                    // When the server refuses the draw, input and the click blocker are restored
                    // here.
                    Debug.Log(pubsChest.err);
                    m_AnimFlag = false;
                    Destroy(clickBg);
                    m_MoveFlag = true;
                }
            }
        }, 0, 6f));//PickChest END---------
    }

    /// <summary>
    /// Shows the localised "havetime" text followed by FormatTime3 of the time left.
    /// </summary>
    void RefreshRankListTime(long havetime)
    {
        m_RankList.transform.Find("juiaohuang").GetComponent<UILabel>().text =
            GameData.GetLocalText("UI_Pubs_New","havetime")
            +
            GlobalTools.FormatTime3(havetime);
    }

    /// <summary>
    /// Rebuilds the rank list: old rows are destroyed, then ranking 11 is requested. On success the
    /// rows are reversed and cloned from "paihang". They stack downward by the gap between
    /// "paihang" and "pos1" (with a gap of 50, at 0, -50 and -100), numbered from 1, and the panel
    /// is shown with the player's points.
    /// </summary>
    void OpenRankList(long haveTime)
    {
        for (int i = 0; i < m_RankListObj.Count; ++i)
        {
            Destroy(m_RankListObj[i].gameObject);
        }
        m_RankListObj.Clear();

        HttpCmd cmd = HttpCmd.CmdGetRanklist(11, 0);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(
            cmd, delegate(HttpResult res, string strJson)
            {

                if (res == HttpResult.Success)
                {
                    Debug.Log("ranklist:" + strJson);
                    PELVATIA_Ranklist rankList = GameJson.ToObject<PELVATIA_Ranklist>(strJson);
                    if (rankList.rt == (int)HttpResult.Success)
                    {
						List<NTM_Ranklist> rankListTemp = new List<NTM_Ranklist>(rankList.RankList);
						rankListTemp.Reverse();
						GameObject uiRankEntryObj = m_RankList.transform.Find("items/ScrollView/paihang").gameObject;
						float offsetY = uiRankEntryObj.transform.localPosition.y - m_RankList.transform.Find("items/ScrollView/pos1").localPosition.y;
						uiRankEntryObj.SetActive(false);

						RefreshRankListTime(haveTime);
						for (int i = 0; i < rankListTemp.Count; ++i)
						{                          
							GameObject uiRankEntry = Instantiate(uiRankEntryObj);
							uiRankEntry.transform.parent = m_RankList.transform.Find("items/ScrollView/paihang").parent;                           
							uiRankEntry.transform.localScale = new Vector3(1f, 1f, 1f);
							uiRankEntry.name = i.ToString();
							uiRankEntry.transform.localPosition = new Vector3(uiRankEntryObj.transform.localPosition.x,
							                                                  uiRankEntryObj.transform.localPosition.y - i * offsetY,
							                                                  0f);
							uiRankEntry.SetActive(true);

							m_RankListObj.Add(uiRankEntry);
							setRankListItemInfo(uiRankEntry, rankListTemp[i], i + 1);
						}

						m_RankList.transform.Find("wodejifen").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Pubs_New", "selfpoints") + rankList.Point;

						m_RankList.SetActive(true);
					}
                    
                }

            }, 0, 6f
            ));
    }

    /// <summary>
    /// Ranks 1 to 3 show the sprites "tupian1" to "tupian3" and hide the number; rank 4 and later
    /// show the number in "si".
    /// </summary>
    private void setRankListItemInfo(GameObject go, NTM_Ranklist rankinfo, int index)
    {
        go.transform.Find("jifen").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Pubs_New", "points") + rankinfo.Point;
        go.transform.Find("mingzi").GetComponent<UILabel>().text = rankinfo.Name;

        //tupian1-3
        go.transform.Find("si").GetComponent<UILabel>().text = index.ToString();
        switch (index)
        {
            case 1:
                go.transform.Find("tupian1").gameObject.SetActive(true);
                go.transform.Find("tupian2").gameObject.SetActive(false);
                go.transform.Find("tupian3").gameObject.SetActive(false);
                go.transform.Find("si").gameObject.SetActive(false);
                break;
            case 2:
                go.transform.Find("tupian1").gameObject.SetActive(false);
                go.transform.Find("tupian2").gameObject.SetActive(true);
                go.transform.Find("tupian3").gameObject.SetActive(false);
                go.transform.Find("si").gameObject.SetActive(false);
                break;
            case 3:
                go.transform.Find("tupian1").gameObject.SetActive(false);
                go.transform.Find("tupian2").gameObject.SetActive(false);
                go.transform.Find("tupian3").gameObject.SetActive(true);
                go.transform.Find("si").gameObject.SetActive(false);
                break;
            default:
                go.transform.Find("tupian1").gameObject.SetActive(false);
                go.transform.Find("tupian2").gameObject.SetActive(false);
                go.transform.Find("tupian3").gameObject.SetActive(false);
                go.transform.Find("si").gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Runs the current back action directly, without returnBack's draw check.
    /// </summary>
    public void CallBackBtnClickEvent()
    {
        m_ClickBtnBack();
    }

    #endregion

    #region network

    /// <summary>
    /// Soul box draw, with combo 0 for one draw and 1 for ten. It hides the rank list and soul
    /// panel and blocks input. On success it updates the soul stone bar and items, plays CardAnim
    /// for both single and ten draws, and opens the results with type -1.
    /// </summary>
    void PickSoulBox(int combo=0)
    {
        m_RankList.SetActive(false);
        m_SecretItem.SetActive(false);
        s_IsFromSoulBox = true;

        m_AnimFlag = true;
        GameObject clickBg = NGuiHelper.CreateClickBg(gameObject);
        HttpCmd cmd = HttpCmd.CmdPickSoulBoxRK(combo);
        StartCoroutine(HttpBase.SendMsg(
            cmd, delegate(HttpResult ret, string strJson)
                {
                    Debug.Log("PickSoulBox: " + strJson);
                    if (ret == HttpResult.Success)
                    {
                        PELVATIA_PubsChest pubsChest = GameJson.ToObject<PELVATIA_PubsChest>(strJson);
                        if (pubsChest.rt == (int)HttpResult.Success)
                        {
                            // ProgressBar 4 with ProgressBarMax 10 shows "4 / 10" and a 0.4 fill.
                            transform.Find("jiuguan/hunxia/bar/num").GetComponent<UILabel>().text = pubsChest.ProgressBar + " / " + pubsChest.ProgressBarMax;

                            transform.Find("jiuguan/hunxia/bar/bar").localScale = new Vector3((float)pubsChest.ProgressBar / (float)pubsChest.ProgressBarMax, 1f, 1f);

                            //英雄转换
                            PlayerData.UpdateItemChange(pubsChest.ItemChange, strJson);
                            m_RewardHeroIdList = toIdList(strJson);
                            if (combo == 0)
                            {
                                int itemId = pubsChest.lotteryresult[0][1];
                                int itemCount = pubsChest.lotteryresult[0][2];
                                if (itemId > 10000 && itemId < 20000)//英雄         
                                {
                                    itemCount = pubsChest.lotteryresult[0][4];
                                    StartCoroutine(CardAnim(delegate()
                                            {
                                                List<string> resName = UI_PubsBg.GetResName();
                                                resName.AddRange(UI_PubsBackground.GetResName());
                                                StartCoroutine(UICommon.LoadUIRes(resName, delegate()
                                                        {
                                                            UIManager.GetPubsBg();
                                                            UI_PubsBg.PlayAnim(0, itemId, -1, itemCount, IsChangeToSprite(itemId));
                                                            UIManager.AddLastUI<UI_Pubs_New>();
                                                            UIManager.DestroyPubs_New();
                                                            m_AnimFlag = false;
                                                            Destroy(clickBg);
                                                            m_MoveFlag = true;
                                                        }));
                                            }));

                                }
                                else if (itemId > 30000 && itemId < 40000 || itemId > 50000 && itemId < 60000)//伙伴
                                {

                                    StartCoroutine(CardAnim(delegate()
                                            {

                                                List<string> resName = UI_PubsBg.GetResName();
                                                resName.AddRange(UI_PubsBackground.GetResName());
                                                StartCoroutine(UICommon.LoadUIRes(resName, delegate()
                                                        {
                                                            UIManager.GetPubsBg();
                                                            UI_PubsBg.PlayAnim(1, itemId, -1, itemCount, false);
                                                            UIManager.AddLastUI<UI_Pubs_New>();
                                                            UIManager.DestroyPubs_New();
                                                            m_AnimFlag = false;
                                                            Destroy(clickBg);
                                                            m_MoveFlag = true;
                                                        }));
                                            }));
                                }
                            }
                            else
                            {

                                List<int> itemIdList = new List<int>();
                                List<int> itemCountList = new List<int>();
                                List<int> itemStarList = new List<int>();
                                List<bool> heroIsChangeToSpriteList = new List<bool>();

                                foreach (int[] id in pubsChest.lotteryresult)
                                {
                                    itemIdList.Add(id[1]);
                                    itemCountList.Add(id[2]);
                                    itemStarList.Add(id[4]);
                                    if (itemIdList[itemIdList.Count - 1] > 10000 && itemIdList[itemIdList.Count - 1] < 20000)//英雄         
                                    {
                                        heroIsChangeToSpriteList.Add(IsChangeToSprite(itemIdList[itemIdList.Count - 1]));
                                    }
                                    else
                                    {
                                        heroIsChangeToSpriteList.Add(false);
                                    }
                                }

                                StartCoroutine(CardAnim(delegate()
                                        {
                                            List<string> resName = UI_PubsBg.GetResName();
                                            resName.AddRange(UI_PubsTenPump.GetResName());
                                            StartCoroutine(UICommon.LoadUIRes(resName, delegate()
                                                    {                                                        
                                                        UIManager.GetPubsBg();
                                                        UIManager.AddLastUI<UI_Pubs_New>();
                                                        UIManager.DestroyPubs_New();
                                                        // The trailing true is passed only for soul box ten
                                                        // draws.
                                                        UIManager.GetPubsTenPump().InitData(itemIdList, itemCountList, itemStarList, heroIsChangeToSpriteList, -1, true);
                                                        m_AnimFlag = false;
                                                        Destroy(clickBg);
                                                        m_MoveFlag = true;
                                                    }));
                                        }));
                            }

                        }
                        else
                        {
                            // When the server refuses the draw, input and the click blocker are
                            // restored.
                            Debug.Log(pubsChest.err);
                            m_AnimFlag = false;
                            Destroy(clickBg);
                            m_MoveFlag = true;
                        }
                    }
                }, 0, 6f));//PickSoulBox END------
    }

    #endregion

}
