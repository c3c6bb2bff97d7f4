/*
 * Runs a commission board screen. It builds one card for each slot in PlayerData.CurrEntrusts,
 * keeps the countdowns of running cards current in Update, and sends card clicks to unlocking, the
 * hero-selection popups, skip requests or completion requests. Awake prepares the templates, a
 * cloned NPC and its effects. InitUI or SaveData then rebuilds the cards and flies or snaps a 3D
 * camera to the NPC, and Start keeps the panel hidden until the flight ends when asked to. A
 * completion reply picks a chest tier and plays a timed coroutine that ends in the reward popup.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_Entrust : MonoBehaviour
{   
    /// <summary>
    /// Player level recorded in doComplete when a completion reply arrives; it is static, so it is
    /// still there after this panel is destroyed.
    /// </summary>
    public static int m_PlayerLv;
    public static bool m_LimitFlag = false;

    /// <summary>
    /// Cutscene placement table, read once when the class is first used. Every pose field below
    /// copies elements 0 to 2 from one of its arrays, so each of those arrays needs at least three
    /// entries.
    /// </summary>
    private static tbl_EntrustAnim entrustanim = GameData.GetEntrustAnim();
    /// <summary>
    /// One cloned card per slot, in the same order as m_Items, so a card's position in this list is
    /// its slot index.
    /// </summary>
    private List<GameObject> m_ItemObjs = new List<GameObject>();
    /// <summary>
    /// Reward icon objects for each running card, searched by OnPress; a null entry marks a reward
    /// position that got no icon.
    /// </summary>
    private List<List<GameObject>> m_IconObjs = new List<List<GameObject>>();
    /// <summary>
    /// Text built alongside m_IconObjs, with the same slot and reward positions.
    /// </summary>
    private List<List<string>> m_IconDes = new List<List<string>>();
    private GameObject m_BtnBack;
    private GameObject m_BtnGuide;
    
    private UIScrollView m_uiScrv;
    /// <summary>
    /// Scroll view position captured in Awake; InitUI restores it to show the list from the top.
    /// </summary>
    private Vector3 m_ScrvPosition;
    /// <summary>
    /// Hidden template card that CloneItem copies; styling done on it in Awake carries over to
    /// every clone.
    /// </summary>
    private GameObject m_ItemObj;
    /// <summary>
    /// Column and row steps, measured from the marker objects col_pos and row_pos against the
    /// template card. CloneItem adds them to place cards in a two-column grid.
    /// </summary>
    private Vector3 m_OffsetX;
    private Vector3 m_OffsetY;
    private Vector3 m_IconOffset;

    /// <summary>
    /// Field of view the 3D camera ends with, both when snapped into place and at the end of the
    /// flight in MoveCam.
    /// </summary>
    private float m_Fov = 20f;
    /// <summary>
    /// Read by Start: when true, the panel is deactivated and comes back only through SetUI after
    /// the camera flight. InitUI and SaveData overwrite it, so they must run before Start for their
    /// choice to count.
    /// </summary>
    private bool m_IsHideUI = true;

    /// <summary>
    /// Template for speech bubbles; NGuiHelper builds each bubble from it, and the template itself
    /// stays hidden.
    /// </summary>
    private GameObject m_DialogObj;
    private List<string> m_AllDialogDes;
    /// <summary>
    /// Index of the last randomly chosen line. Start sets it to 0, so the first random pick never
    /// uses entry 0.
    /// </summary>
    private int m_DialogIndex;
    /// <summary>
    /// Bubble currently shown. Every replacement destroys the old one first, so only one bubble
    /// exists at a time.
    /// </summary>
    private GameObject m_CurDialogObj;

    /// <summary>
    /// Chest that exists from doComplete until EntrustCompleteAim destroys it; returnBack refuses
    /// to leave while it is set.
    /// </summary>
    private GameObject m_BoxObj;
    private GameObject m_DoorObj;
	/// <summary>
	/// Chest tier 0 to 2, set in BtnClick's load callbacks; EntrustCompleteAim uses it to choose
	/// which NPC effects play.
	/// </summary>
	private int m_BoxLv;

    private Vector3 m_DoorPos = new Vector3(entrustanim.DoorPos[0], entrustanim.DoorPos[1], entrustanim.DoorPos[2]);
    private Vector3 m_DoorRot = new Vector3(entrustanim.DoorRot[0], entrustanim.DoorRot[1], entrustanim.DoorRot[2]);

    /// <summary>
    /// The chest flies from m_BoxStartPos to m_BoxEndPos. Its effect uses one of the three effect
    /// positions depending on the tier.
    /// </summary>
    private Vector3 m_BoxStartPos = new Vector3(entrustanim.BoxStartPos[0], entrustanim.BoxStartPos[1], entrustanim.BoxStartPos[2]);
    private Vector3 m_BoxEndPos = new Vector3(entrustanim.BoxEndPos[0], entrustanim.BoxEndPos[1], entrustanim.BoxEndPos[2]);
    private Vector3 m_BoxEffectPos1 = new Vector3(entrustanim.BoxEffectPos1[0], entrustanim.BoxEffectPos1[1], entrustanim.BoxEffectPos1[2]);
    private Vector3 m_BoxEffectPos2 = new Vector3(entrustanim.BoxEffectPos2[0], entrustanim.BoxEffectPos2[1], entrustanim.BoxEffectPos2[2]);
    private Vector3 m_BoxEffectPos3 = new Vector3(entrustanim.BoxEffectPos3[0], entrustanim.BoxEffectPos3[1], entrustanim.BoxEffectPos3[2]);
    private Vector3 m_BoxRot = new Vector3(entrustanim.BoxRot[0], entrustanim.BoxRot[1], entrustanim.BoxRot[2]);

    /// <summary>
    /// Local pose shared by all four effects parented to the cloned NPC.
    /// </summary>
    private Vector3 m_NpcEffectPos = new Vector3(entrustanim.NpcEffectPos[0], entrustanim.NpcEffectPos[1], entrustanim.NpcEffectPos[2]);
    private Vector3 m_NpcEffectRot = new Vector3(entrustanim.NpcEffectRot[0], entrustanim.NpcEffectRot[1], entrustanim.NpcEffectRot[2]);

    private int m_TownIndex = Town_Manager.GetCurrentTownIndex();
    /// <summary>
    /// Timings for EntrustCompleteAim, in seconds. m_BoxFlyTime is the chest's move duration; the
    /// others are waits between steps, in roughly the order they are declared.
    /// </summary>
    private float m_BoxOpenDelayTime = 1f;
    private float m_BoxFlyTime = 0.5f;
    private float m_NpcActionDelayTime = -0.3f;
    private float m_NpcEffectDelayTime = 0.6f;
    private float m_TopBoxNpcEffectGapTime = 0.2f;
    private float m_DoorHideDelayTime = 0.3f;//暗门关闭
    private float m_RewardUIOpenDelayTime = 1.2f;//奖励界面显示
    private float m_NpcStandDelayTime = 0.5f;//结束后停留时间

    /// <summary>
    /// Created by CreateCamera and replaced on each rebuild; ModClick does nothing while it is
    /// null.
    /// </summary>
    private GameObject m_3DCamera;
    /// <summary>
    /// Copy of the scene NPC made in Awake, so its animations and attached effects leave the
    /// original untouched.
    /// </summary>
    public GameObject m_NpcObj;
    /// <summary>
    /// Target camera pose computed in CreateCamera; MoveCam flies to it and the no-move path snaps
    /// to it.
    /// </summary>
    private Vector3 m_Pos;
    private Quaternion m_Rot;
    /// <summary>
    /// Static so the scroll state saved in OnDestroy survives into the next instance, where
    /// SaveData applies it.
    /// </summary>
    private static Vector2 m_ScrvOffset;
    private static Vector3 m_ScrvPos;
    private GameObject m_ModelParent;
    private List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();
    /// <summary>
    /// Four effects in a fixed order created in Awake. Index 0 is used for tier 0, index 1 for
    /// tiers 1 and 2, and indexes 2 and 3 for tier 2 only.
    /// </summary>
    private List<GameObject> m_NpcEffectObjs = new List<GameObject>();

    private GameObject m_BoxEffect;
    /// <summary>
    /// Copy of PlayerData.CurrEntrusts made in init; a null entry is a locked slot.
    /// </summary>
    private List<PELVATIA_Consignation> m_Items = new List<PELVATIA_Consignation>();

    /// <summary>
    /// Animation clip and dialog line picked per tier when a completion reply is handled.
    /// </summary>
    private string m_NpcActionName;
    private int m_NpcDialogId;

    /// <summary>
    /// Kept by doComplete so the reward popup opened at the end of EntrustCompleteAim can use them
    /// after the reply callback has returned.
    /// </summary>
    private PELVATIA_Consignation m_Consignation;
    private int[][] m_BasicRewards;
    private int[][] m_ExRewards;

    void Awake()
    {
        // Anchors the tag and back groups to the screen size before the labels inside them are
        // styled.
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>() { transform.Find("tag").gameObject.GetComponent<UIAnchor>(), transform.Find("back").GetComponent<UIAnchor>() }, gameObject);
        UILabel tagLbl = transform.Find("tag/tag_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(tagLbl, 2, Color.black, "FZHTJW");
        
        m_BtnBack = transform.Find("back/back_btn").gameObject;
        // The back button and the guide button share BtnClick, which tells them apart by reference
        // before treating a click as a card click.
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        UILabel backLbl = transform.Find("back/fanhui").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(backLbl, 2, Color.black, "FZHTJW");

        m_BtnGuide = transform.Find("back/guide/guide_btn").gameObject;
        UIEventListener.Get(m_BtnGuide).onClick = BtnClick;

        UILabel guideLbl = transform.Find("back/guide/guide_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(guideLbl, 2, Color.black, "FZHTJW");
        
        m_uiScrv = transform.Find("info/items/ScrollView").GetComponent<UIScrollView>();
        
        // Vertical-only scrolling fits the grid, which grows downward one row for every two cards.
        m_uiScrv.movement = UIScrollView.Movement.Vertical;
        m_ScrvPosition = m_uiScrv.transform.localPosition;
        m_ItemObj = transform.Find("info/items/ScrollView/item").gameObject;

        // The limit, doing and new tags get the same slanted pose, so whichever one is shown sits
        // in the same corner spot.
        UILabel timeLbl = m_ItemObj.transform.Find("tag/limit_time_tag").GetComponent<UILabel>();
        timeLbl.transform.localPosition = new Vector3(7.4f, 10.4f, 0f);
        timeLbl.transform.localEulerAngles = new Vector3(0, 0, -45.5f);
        NGuiHelper.SetLabelFont(timeLbl, 1, Color.black, "FZHTJW");

        UILabel doingLbl = m_ItemObj.transform.Find("tag/doing").GetComponent<UILabel>();
        doingLbl.transform.localPosition = new Vector3(7.4f, 10.4f, 0f);
        doingLbl.transform.localEulerAngles = new Vector3(0, 0, -45.5f);
        doingLbl.overflowMethod = UILabel.Overflow.ResizeFreely;
        NGuiHelper.SetLabelFont(doingLbl, 1, Color.black, "FZHTJW");

        UILabel newLbl = m_ItemObj.transform.Find("tag/new").GetComponent<UILabel>();
        newLbl.transform.localPosition = new Vector3(7.4f, 10.4f, 0f);
        newLbl.transform.localEulerAngles = new Vector3(0, 0, -45.5f);
        // Colour components are divided by 255 to turn byte values into Unity's 0 to 1 range.
        Color effectClr1 = new Color(249f / 255, 246f / 255, 11f / 255);
        Color effectClr2 = new Color(255f / 255, 100f / 255, 0f / 255);
        NGuiHelper.SetLabelStyle(newLbl, 1, Color.black, effectClr1, effectClr2, "FZHTJW");
        newLbl.effectStyle = UILabel.Effect.Outline;

        UILabel timeTagLbl = m_ItemObj.transform.Find("time/time_tag").GetComponent<UILabel>();
        UILabel timeLblLbl = m_ItemObj.transform.Find("time/time_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(timeTagLbl, 1, Color.black, "FZHTJW");
        NGuiHelper.SetLabelFont(timeLblLbl, 1, Color.black, "FZHTJW");
        timeLblLbl.overflowMethod = UILabel.Overflow.ResizeFreely;

        UILabel nameLbl = m_ItemObj.transform.Find("name").GetComponent<UILabel>();
        // Card labels are styled on the template, so every clone made by CloneItem inherits the
        // pivots and overflow modes set here.
        setLbl(nameLbl);

        UILabel timerTagLbl = m_ItemObj.transform.Find("timer/time_lbl").GetComponent<UILabel>();
        setLbl(timerTagLbl);

        UILabel info1Lbl = m_ItemObj.transform.Find("info/time").GetComponent<UILabel>();
        setLbl(info1Lbl);

        UILabel info2Lbl = m_ItemObj.transform.Find("info/num").GetComponent<UILabel>();
        setLbl(info2Lbl);

        UILabel info3Lbl = m_ItemObj.transform.Find("info/content").GetComponent<UILabel>();
        setLbl2(info3Lbl);

        UISprite timerIcon = m_ItemObj.transform.Find("timer/icon/icon").GetComponent<UISprite>();
        // NGUI sends press events only to objects with colliders. The template's reward icon gets
        // a box sized to its sprite, so the OnPress handlers set on clones receive presses.
        timerIcon.gameObject.AddComponent<BoxCollider>().size = new Vector3(timerIcon.width, timerIcon.height, 1);

        // Example: with col_pos at x 300 and the template at x 0, odd-indexed cards move 300 units
        // right.
        m_OffsetX = new Vector3(transform.Find("info/items/ScrollView/col_pos").localPosition.x - m_ItemObj.transform.localPosition.x, 0f, 0f);
        m_OffsetY = new Vector3(0f, transform.Find("info/items/ScrollView/row_pos").localPosition.y - m_ItemObj.transform.localPosition.y, 0f);

        m_IconOffset = new Vector3(0f, transform.Find("info/items/ScrollView/item/timer/item_pos").localPosition.y - transform.Find("info/items/ScrollView/item/timer/item_pos").localPosition.y, 0f);

        // The template stays hidden; only clones are shown.
        m_ItemObj.SetActive(false);


        m_DialogObj = transform.Find("dialog").gameObject;
        UISprite bgSp = transform.Find("dialog/talk_bg").GetComponent<UISprite>();
        bgSp.pivot = UIWidget.Pivot.BottomLeft;
        UILabel talkLbl = transform.Find("dialog/talk_lbl").GetComponent<UILabel>();
        SetUILabel2(talkLbl);

        m_DialogObj.SetActive(false);
        // Pool of lines for RandomDialogDes.
        m_AllDialogDes = ResWrapper.GetFoodDialogDesByType(12);

        UILabel tipsLbl = transform.Find("info/tips").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(tipsLbl, 3, Color.black, "FZHTJW");

        // GameObject.Find only finds active objects, so the character root is switched on before
        // the NPC below is looked up.
        Town_Manager.SceneCtrl.GetCharacter().SetActive(true);

        GameObject npcGo = GameObject.Find("Character/NPCRoot/NPC_Faulks");
        // The copy takes the source's world position and scale; from here on only the copy is
        // animated.
        m_NpcObj = UnityEngine.Object.Instantiate(npcGo) as GameObject;
        m_NpcObj.transform.position = npcGo.transform.position;
        m_NpcObj.transform.localScale = npcGo.transform.localScale;

        CapsuleCollider cc = m_NpcObj.GetComponent<CapsuleCollider>();
        // A taller capsule gives ModClick's raycast a larger target on the NPC.
        cc.height = 2.5f;

        // Door effect placed from the table and kept hidden until EntrustCompleteAim shows it;
        // OnDestroy destroys it.
        m_DoorObj = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/Entrust/meng01/effect_zsszhaohuan_meng");
        m_DoorObj.transform.localScale = new Vector3(2, 2, 2);
        m_DoorObj.transform.localPosition = m_DoorPos;
        m_DoorObj.transform.localEulerAngles = m_DoorRot;
        m_DoorObj.SetActive(false);

        GameObject go = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/Entrust/meng02/effect_weituo_yanlei");
        // Parenting to the NPC copy makes the effect follow the NPC and be destroyed along with it
        // in OnDestroy.
        go.transform.parent = m_NpcObj.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = m_NpcEffectPos;
        go.transform.localEulerAngles = m_NpcEffectRot;
        go.SetActive(false);
        m_NpcEffectObjs.Add(go);

        // The next three effects use the same pose and are only used for the top chest tier, shown
        // one after another.
        go = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/Entrust/yanhua/Islands_yanhua_baozha_1");
        go.transform.parent = m_NpcObj.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = m_NpcEffectPos;
        go.transform.localEulerAngles = m_NpcEffectRot;
        go.SetActive(false);
        m_NpcEffectObjs.Add(go);

        go = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/Entrust/yanhua/Islands_yanhua_baozha_2");
        go.transform.parent = m_NpcObj.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = m_NpcEffectPos;
        go.transform.localEulerAngles = m_NpcEffectRot;
        go.SetActive(false);
        m_NpcEffectObjs.Add(go);

        go = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/Entrust/yanhua/Islands_yanhua_baozha_3");
        go.transform.parent = m_NpcObj.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = m_NpcEffectPos;
        go.transform.localEulerAngles = m_NpcEffectRot;
        go.SetActive(false);
        m_NpcEffectObjs.Add(go);
    }

    /// <summary>
    /// Clones obj under the same parent with unit scale at the given local position.
    /// </summary>
    private GameObject createObj(GameObject obj, Vector3 pos)
    {
        GameObject NewObj = UnityEngine.Object.Instantiate(obj) as GameObject;
        NewObj.transform.parent = obj.transform.parent;
        NewObj.transform.localScale = new Vector3(1f, 1f, 1f);
        NewObj.transform.localPosition = pos;
        return NewObj;
    }

    void setLbl(UILabel lbl)
    {
        // A left pivot with free resizing makes the text grow rightward from a fixed anchor as its
        // length changes.
        lbl.pivot = UIWidget.Pivot.Left;
        lbl.alignment = NGUIText.Alignment.Left;
        lbl.overflowMethod = UILabel.Overflow.ResizeFreely;
    }

    void setLbl2(UILabel lbl)
    {
        // A top-left pivot with height resizing keeps the width fixed and lets longer descriptions
        // wrap downward.
        lbl.pivot = UIWidget.Pivot.TopLeft;
        lbl.alignment = NGUIText.Alignment.Left;
        lbl.overflowMethod = UILabel.Overflow.ResizeHeight;
    }


    void Start()
    {
        // Raises the list and the bubble template to the UI manager's depth so they draw in the
        // right order.
        UIManager.SetDepth(m_uiScrv.gameObject);
        UIManager.SetDepth(m_DialogObj);
        m_DialogIndex = 0;
        // Shows a first bubble straight away; later ones come from NPC taps and from the
        // completion animation.
        m_CurDialogObj = NGuiHelper.SetVerticalDialog(RandomDialogDes(), m_DialogObj, "talk_lbl", "talk_bg");

        // Paired with the unsubscribe in OnDestroy; without it the static event would keep calling
        // into a destroyed panel.
        EasyTouch.On_TouchUp += OnTouchUp;
        if (m_IsHideUI)
        {
            // Hidden until MoveCam's callback starts SetUI, so the list doesn't appear while the
            // camera is still flying.
            gameObject.SetActive(false);
        }

        Town_Manager.SceneCtrl.ShowScene(true);
    }

    private string RandomDialogDes()
    {
        if (PlayerData.GetFlagValue((int)GameFlags.EntrustCourse))
        {
            // Redraws until the index differs from the previous pick, so the same line never
            // appears twice in a row. Random.Range excludes its integer upper bound, so every
            // index is valid.
            while (true)
            {
                int index = UnityEngine.Random.Range(0, m_AllDialogDes.Count);
                if (index != m_DialogIndex)
                {
                    m_DialogIndex = index;
                    break;
                }
            }
            return m_AllDialogDes[m_DialogIndex];
        }
        else
        {
            return ResWrapper.GetFoodDialogDesById(90315);
        }
    }

    private void returnBack()
    {
        // Leaving is refused while a chest exists. Unity's == reports destroyed objects as null,
        // so leaving works again as soon as the animation destroys the chest.
        if (m_BoxObj == null)
        {
            UIManager.ReturnLastUI(this);
        }
    }

    void Update()
    {
        // The escape callback is registered again every frame, keeping the escape key routed to
        // returnBack while this panel updates.
        UIManager.SetEscapeCallback<UI_Entrust>(
          delegate()
          {
              returnBack();
          });

        for (int i = 0; i < m_ItemObjs.Count; i++)
        {
            GameObject go = m_ItemObjs[i];
            if (go == null)
            {
                // A missing card ends the whole refresh for this frame, not just this card.
                return;
            }
            if (i > m_Items.Count - 1)
            {
                return;
            }
            PELVATIA_Consignation item = m_Items[i];

            UILabel time1 = go.transform.Find("time/time_lbl").GetComponent<UILabel>();

            UILabel timeLbl = go.transform.Find("timer/time_lbl").GetComponent<UILabel>();
            // The timer is activated only for running cards with time left, so locked (null) slots
            // never reach item.Time here.
            if (timeLbl.gameObject.activeInHierarchy)
            {
                // Remaining time is clamped at zero so the label never shows a negative countdown
                // after the end time passes.
                timeLbl.text = GameData.GetLocalText("UI_Entrust", "timeLeft") + GlobalTools.FormatTime2((long)Mathf.Max(0f, item.Time - PlayerData.SystemTime));

                tbl_ConsignationInfo info = GameData.GetConsignationInfo(item.ID);
                // HangTime is in minutes; multiplying by 60 and 1000 puts it in the same
                // milliseconds as item.Time and SystemTime.
                long allTime = info.HangTime * 60 * 1000;

                UISprite bar1 = go.transform.Find("timer/bar1_pp").GetComponent<UISprite>();
                // The bar fills by the elapsed share of 162 units. Example: HangTime 30 gives
                // 1,800,000 ms; with 450,000 ms left, 1,350,000 have passed and the width is
                // 121.5.
                NGuiHelper.SetSpriteWidth(bar1, Mathf.Clamp(162f * (float)(allTime - (item.Time - PlayerData.SystemTime)) / (float)allTime, 0f, 162f), 22);

                // Once the end time has passed, the card switches to its complete view here
                // instead of waiting for a rebuild.
                if (item.Time < PlayerData.SystemTime)
                {
                    go.transform.Find("timer").gameObject.SetActive(false);
                    go.transform.Find("complete").gameObject.SetActive(true);
                    UILabel doingLbl = go.transform.Find("tag/doing").GetComponent<UILabel>();
                    doingLbl.text = GameData.GetLocalText("UI_Entrust", "done");
                    doingLbl.color = Color.white;
                }
            }
        }
    }

    public void InitUI(bool isCameraMove = true)
    {
        // True flies the camera in from the main camera and hides the panel until it arrives;
        // false snaps the camera into place.
        m_IsHideUI = isCameraMove;
        initData();
        // Resets the clip offset and position to the Awake values, so the list opens at the top.
        m_uiScrv.GetComponent<UIPanel>().clipOffset = new Vector2(0f, 0f);
        m_uiScrv.transform.localPosition = m_ScrvPosition;
    }

    public void SaveData()
    {
        // The no-move camera path is forced, and the scroll state saved in statics by the previous
        // instance's OnDestroy is restored.
        m_IsHideUI = false;
        initData();
        m_uiScrv.GetComponent<UIPanel>().clipOffset = m_ScrvOffset;
        m_uiScrv.transform.localPosition = m_ScrvPos;
    }

    private void initData()
    {
        // Cards are rebuilt before the camera bundle load is started; the camera is created later
        // in its load callback.
        init();
        CreateCamera(m_IsHideUI);
    }

    private int GetDoingNum()
    {
        int num = 0;
        for (int i = 0; i < m_Items.Count; i++)
        {
            if (m_Items[i].State == 2)
            {
                num++;
            }
        }
        return num;
    }

    private void init()
    {
        m_Items.Clear();
        // A new copy, so PlayerData.CurrEntrusts itself is not changed by edits to this list.
        m_Items = new List<PELVATIA_Consignation>(PlayerData.CurrEntrusts);
        // The tips label appears only when there are no slots at all; locked slots still count as
        // entries.
        if (m_Items.Count == 0)
        {
            transform.Find("info/tips").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("info/tips").gameObject.SetActive(false);
        }
        // Clones from a previous build are destroyed and the icon lists cleared before cloning, so
        // indexes start again at 0 and match m_Items.
        for (int i = 0; i < m_ItemObjs.Count; i++)
        {
            Destroy(m_ItemObjs[i]);
        }
        m_ItemObjs.Clear();
        m_IconObjs.Clear();
        m_IconDes.Clear();

        for(int i=0;i<m_Items.Count;i++)
        {
            CloneItem(i);
        }
    }

    private void SetConitions(GameObject group, List<string> des)
    {
        // Three fixed labels: the first des.Count get text and are shown, and the rest stay
        // hidden.
        GameObject[] objs = new GameObject[] { group.transform.Find("time1").gameObject, group.transform.Find("num1").gameObject, group.transform.Find("content1").gameObject };
        for (int i = 0; i < objs.Length; i++)
        {
            objs[i].SetActive(false);
        }
        for (int i = 0; i < des.Count; i++)
        {
            objs[i].GetComponent<UILabel>().text = des[i];
            objs[i].gameObject.SetActive(true);
        }
    }

    private void UnLockEntrustSendMsg(int index)
    {
        HttpCmd cmd = HttpCmd.CmdUnlockEntrust(index);
        // The reply is handled only when both the transport and the rt field report success; any
        // other result is only logged.
        StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("UnLockEntrust: " + strJson);

            if (ret == HttpResult.Success)
            {
                PELVATIA_UnLockEntrust unlock = GameJson.ToObject<PELVATIA_UnLockEntrust>(strJson);
                if (unlock.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(unlock.ItemChange, strJson);
                    // The card is redrawn before m_Items is updated, so the new entrust is passed
                    // in explicitly to stand in for the stale null entry.
                    SetItemInfo(m_ItemObjs[index], index, unlock.Entrust);

                    PlayerData.CurrEntrusts[index] = unlock.Entrust;
                    // m_Items is copied again so it matches PlayerData for Update, BtnClick and
                    // OnPress.
                    m_Items = new List<PELVATIA_Consignation>(PlayerData.CurrEntrusts);
                }
                else
                {
                    Debug.Log(unlock.err);
                }
            }
        }));
    }

    private void SetItemInfo(GameObject item, int index, PELVATIA_Consignation newentrust = null)
    {
        // Every optional part of the card is switched off first; each branch below turns on only
        // what its state needs, so a card reused after unlocking shows no leftovers.
        GameObject suo = item.transform.Find("suo").gameObject;
        suo.SetActive(false);
        GameObject jssm = item.transform.Find("jssm").gameObject;
        jssm.SetActive(false);
        GameObject open1 = item.transform.Find("open1").gameObject;
        open1.SetActive(false);
        
        PELVATIA_Consignation consignable = m_Items[index];
        // Set only by the unlock reply, which redraws before m_Items is refreshed.
        if (newentrust != null)
        {
            consignable = newentrust;
        }

        // Unlock cost and conditions depend on the slot index, not on the entrust in it.
        tbl_EntrustInfo entrustinfo = GameData.GetEntrustInfoByIndex(index);
		
		UILabel costLbl = open1.transform.Find("cost1").GetComponent<UILabel>();
		costLbl.text = entrustinfo.Cost.ToString();

        // The handler captures this slot's index and cost. Too few diamonds opens the recharge
        // prompt; otherwise a confirm dialog sends the unlock request.
        UIEventListener.Get(open1.transform.Find("open_btn").gameObject).onClick = delegate(GameObject btn)
        {
            if (PlayerData.Diamond < entrustinfo.Cost)
            {
                UI_ConfirmDialog.CreateNoDiamondGoRechargeUI();
                return;
            }

            StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel3.GetResName(), delegate()
            {
                UI_ConfirmDialogModel3 ui_ConfirmDialogModel3Ctrl = UIManager.GetConfirmDialogModel3();
                ui_ConfirmDialogModel3Ctrl.SetContent();

                ui_ConfirmDialogModel3Ctrl.InitUI(GameData.GetLocalText("UI_Entrust", "unlocktitle"),
                string.Format(GameData.GetLocalText("UI_Entrust", "unlockdes"), entrustinfo.Cost),
                GameData.GetLocalText("UI_Entrust", "unlock"),
                entrustinfo.Cost, CoinTypeInfo.diamond,
                    delegate
                    {
                        UnLockEntrustSendMsg(index);
                    }
                    , null);
            }));

        };

        GameObject w = item.transform.Find("white_frame").gameObject;
        GameObject g = item.transform.Find("green_frame").gameObject;
        GameObject b = item.transform.Find("blue_frame").gameObject;
        GameObject p = item.transform.Find("purple_frame").gameObject;
        GameObject y = item.transform.Find("yellow_frame").gameObject;
        // At most one of the coloured frames is shown, picked by rarity below.
        w.SetActive(false);
        g.SetActive(false);
        b.SetActive(false);
        p.SetActive(false);
        y.SetActive(false);

        UILabel labelTime = item.transform.Find("tag/limit_time_tag").GetComponent<UILabel>();
        GameObject time = item.transform.Find("tag/limit_icon").gameObject;
        time.SetActive(false);
        UILabel labelDoing = item.transform.Find("tag/doing").GetComponent<UILabel>();
        GameObject doingIcon = item.transform.Find("tag/doing_icon").gameObject;
        doingIcon.SetActive(false);
        GameObject labelNew = item.transform.Find("tag/new").gameObject;
        GameObject newIcon = item.transform.Find("tag/new_icon").gameObject;
        newIcon.SetActive(false);
        labelTime.gameObject.SetActive(false);
        labelDoing.gameObject.SetActive(false);
        labelNew.SetActive(false);
        GameObject timer = item.transform.Find("timer").gameObject;
        GameObject complete = item.transform.Find("complete").gameObject;
        GameObject info = item.transform.Find("info").gameObject;
        timer.SetActive(false);
        complete.SetActive(false);
        info.SetActive(false);
        GameObject time1 = item.transform.Find("time").gameObject;
        time1.SetActive(false);

        // A null entry is a locked slot: it shows the lock and either its unmet conditions or the
        // open button, then returns before any entrust fields are read.
        if (consignable == null)
        {
            item.transform.Find("name").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Entrust", "Open");
            suo.SetActive(true);
            bool isActive = true;
            List<string> des = new List<string>();
            // Each condition builds one text line, and any single unmet condition keeps the slot
            // closed.
            for (int i = 0; i < entrustinfo.Unlockcondition.Length; i++)
            {
                tbl_UnlockCondition unlockcondition = GameData.GetUnlockCondition(entrustinfo.Unlockcondition[i]);
                // The result is called with the first type and number plus the full lists; a
                // negative result means the condition is not met.
                int isUnlock = GameData.CheckUnlockCondition(unlockcondition.Unlocktype[0], unlockcondition.Unlocknum[0], new List<int>(unlockcondition.Unlocktype), new List<int>(unlockcondition.Unlocknum));
                List<string> datums = new List<string>();
                for (int j = 0; j < unlockcondition.Param.Length; j++)
                {
                    // Param holds 1-based positions into the Unlocktype and Unlocknum arrays.
                    // Example: Param {2}, Unlocktype {1,3}, Unlocknum {10,4} gives type 3, so the
                    // value 4 is shown as a rarity name.
                    if (unlockcondition.Unlocktype[unlockcondition.Param[j] - 1] == 3)
                    {
                        datums.Add(NGuiHelper.GetRareName(unlockcondition.Unlocknum[unlockcondition.Param[j] - 1], true));
                    }
                    else
                    {
                        datums.Add(unlockcondition.Unlocknum[unlockcondition.Param[j] - 1].ToString());
                    }
                }
                des.Add(string.Format(unlockcondition.Des, datums.ToArray()));
                if (isUnlock < 0)
                {
                    isActive = false;
                }
            }
            SetConitions(jssm, des);
            // Conditions are shown only while the slot can't be opened, and the open button only
            // once all conditions are met.
            jssm.SetActive(!isActive);
            open1.SetActive(isActive);

            NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(item.transform.Find("frame").GetComponent<UISprite>(), 0);
            return;
        }

        tbl_ConsignationConfig config = GameData.GetConsignationConfig(consignable.DES);
        tbl_ConsignationInfo info1 = GameData.GetConsignationInfo(consignable.ID);

        UILabel nameLbl = item.transform.Find("name").GetComponent<UILabel>();
        nameLbl.text = string.Format(GameData.GetLocalText("UI_Entrust", "entrustName"), config.Name);

        UISprite icon = item.transform.Find("icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByLookID(icon, config.LookID);
        UISprite frame = item.transform.Find("frame").GetComponent<UISprite>();
        NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(frame, info1.Rare);

        // Only rarities 0, 1, 3, 6 and 10 have a coloured frame; any other value leaves all five
        // hidden.
        switch (info1.Rare)
        {
            case 0:
                w.SetActive(true);
                break;
            case 1:
                g.SetActive(true);
                break;
            case 3:
                b.SetActive(true);
                break;
            case 6:
                p.SetActive(true);
                break;
            case 10:
                y.SetActive(true);
                break;
        }

        List<GameObject> objs = new List<GameObject>();
        List<string> desList = new List<string>();

        // States 0 and 1 show the task summary. Type 2 shows the limit-time tags, and other types
        // show the new tag only in state 0.
        if (consignable.State == 0 || consignable.State == 1)
        {
            switch (consignable.Type)
            {
                case 2:
                    labelTime.gameObject.SetActive(true);
                    time.SetActive(true);
                    time1.SetActive(true);
                    break;
                default:
                    if (consignable.State == 0)
                    {
                        labelNew.SetActive(true);
                        newIcon.SetActive(true);
                    }
                    break;
            }

            info.SetActive(true);
            UILabel timeLbl = info.transform.Find("time").GetComponent<UILabel>();
            // Under an hour is shown in minutes. Otherwise integer maths keeps one decimal,
            // truncated: HangTime 90 gives 900/60 = 15, so 1.5; 100 gives 16, so 1.6.
            if (info1.HangTime < 60)
            {
                timeLbl.text = string.Format(GameData.GetLocalText("UI_Entrust", "timeMinute"), info1.HangTime);
            }
            else
            {
                timeLbl.text = string.Format(GameData.GetLocalText("UI_Entrust", "timeHour"), info1.HangTime * 10 / 60 / 10f);
            }
            UILabel numLbl = info.transform.Find("num").GetComponent<UILabel>();
            numLbl.text = string.Format(GameData.GetLocalText("UI_Entrust", "needHero"), info1.HeroNum);

            UILabel desLbl = info.transform.Find("content").GetComponent<UILabel>();
            desLbl.text = info1.Explain;
        }
        else if (consignable.State == 2)
        {
            labelDoing.gameObject.SetActive(true);
            item.transform.Find("tag/doing_icon").gameObject.SetActive(true);

            // A running task with time left shows the timer and reward icons; once the end time
            // has passed it shows the complete view instead.
            if (PlayerData.SystemTime < consignable.Time)
            {
                labelDoing.text = GameData.GetLocalText("UI_Entrust", "inProgress");
                // The doing tag is turned back off while the timer runs; Update shows it only
                // through the complete view.
                item.transform.Find("tag/doing_icon").gameObject.SetActive(false);
                labelDoing.gameObject.SetActive(false);
                labelDoing.color = Color.yellow;

                timer.SetActive(true);
                UISprite bar1 = timer.transform.Find("bar1_pp").GetComponent<UISprite>();
                bar1.pivot = UIWidget.Pivot.Left;

                GameObject icons = timer.transform.Find("icon").gameObject;
                // The step between reward icons is the x distance from the template icon to the
                // item_pos marker.
                Vector3 offset = new Vector3(timer.transform.Find("item_pos").localPosition.x - icons.transform.localPosition.x, 0f, 0f);
                icons.SetActive(false);

                if (consignable.ExReward != null)
                {
                    for (int i = 0; i < consignable.ExReward.Length; i++)
                    {
                        // A condition of -1 gets no icon, but a null and an empty string keep
                        // reward position i in line with icon index j in OnPress.
                        if (consignable.Condition[i] == -1)
                        {
                            objs.Add(null);
                            desList.Add(string.Empty);
                            continue;
                        }
                        tbl_ConsignationReward reward = GameData.GetConsignationReward(consignable.ExReward[i]);
                        GameObject c = UnityEngine.Object.Instantiate(icons) as GameObject;
                        c.transform.parent = icons.transform.parent;
                        c.transform.localScale = Vector3.one;
                        // Icons keep their reward position, so a skipped reward leaves a gap.
                        // Example: with a step of 60, reward 2 sits 120 units right of the
                        // template.
                        c.transform.localPosition = icons.transform.localPosition + i * offset;
                        c.SetActive(true);
                        UISprite icon3 = c.transform.Find("icon").GetComponent<UISprite>();
                        UISprite frame3 = c.transform.Find("frame").GetComponent<UISprite>();

                        // LookIDs in these two ranges get the mask sprite on the icon background
                        // here and on the shade below.
                        if (reward.LookID > 52000 && reward.LookID < 52600 || 
                            (reward.LookID >= 51166 && reward.LookID <= 51223))
                        {
                            NGuiHelper.SetSpriteMask2(c.transform.FindChild("icon_bg").GetComponent<UISprite>(), "mask_Sprite");
                        }

                        NGuiHelper.ChangeIconByID(icon3, reward.LookID);
                        
                        NGuiHelper.ChangeSmallFrameByID(frame3, reward.LookID, -1);
                        UISprite shade3 = c.transform.Find("shade").GetComponent<UISprite>();

                        if (reward.LookID > 52000 && reward.LookID < 52600 || 
                            (reward.LookID >= 51166 && reward.LookID <= 51223))
                        {
                            NGuiHelper.SetSpriteMask2(shade3, "mask_Sprite");
                        }

                        objs.Add(icon3.gameObject);
                        UIEventListener.Get(icon3.gameObject).onPress = OnPress;
                        if (c.transform.Find("frame/pic") != null)
                        {
                            c.transform.Find("frame/pic").localScale = new Vector3(0.7f, 0.7f, 0.7f);
                        }

                        // Bit i of Reward marks reward i as earned, and earned rewards lose their
                        // shade. Example: Reward 5 (binary 101) unshades rewards 0 and 2.
                        bool getted = ((1 << i) & consignable.Reward) != 0;
                        GameObject shaded = c.transform.Find("shade").gameObject;
                        if (getted)
                        {
                            shaded.SetActive(false);
                        }
                        else
                        {
                            shaded.SetActive(true);
                        }

                        // A single-part text is used as is. Otherwise the parts are joined and
                        // part 1 is replaced by RewardInfo[1] times ExRewardNumber[i]: parts {"Get
                        // ", "x", " gold"} with 50 and 3 give "Get 150 gold".
                        if (reward.Explain.Length == 1)
                        {
                            desList.Add(reward.Explain[0]);
                        }
                        else
                        {
                            string resStr = string.Empty;
                            for (int j = 0; j < reward.Explain.Length; j++)
                            {
                                if (j == 1)
                                {
                                    resStr += reward.RewardInfo[1] * GameData.GetConsignationInfo(consignable.ID).ExRewardNumber[i];
                                }
                                else
                                {
                                    resStr += reward.Explain[j];
                                }
                            }
                            desList.Add(resStr);
                        }
                    }
                }
            }
            else
            {
                labelDoing.text = GameData.GetLocalText("UI_Entrust", "done");
                labelDoing.color = Color.white;
                complete.SetActive(true);
            }
            // Icon lists are appended only for running items. Earlier items get empty lists so an
            // index in m_IconObjs matches the item index.
            while (m_IconObjs.Count < index)
            {
                m_IconObjs.Add(new List<GameObject>());
                m_IconDes.Add(new List<string>());
            }
            if (m_IconObjs.Count < index + 1)
            {
                m_IconObjs.Add(objs);
                m_IconDes.Add(desList);
            }
        }
    }

    private void CloneItem(int index)
    {
        GameObject NewItemObj = UnityEngine.Object.Instantiate(m_ItemObj) as GameObject;
        NewItemObj.transform.parent = m_ItemObj.transform.parent;
        NewItemObj.transform.localScale = Vector3.one;
        NewItemObj.name = index.ToString();
        // Two cards per row: the row is index/2 and odd indexes add the column step. Example:
        // index 5 goes two rows down in the right column.
        if (index % 2 == 0)
        {
            NewItemObj.transform.localPosition = m_ItemObj.transform.localPosition + (index / 2) * m_OffsetY;
        }
        else
        {
            NewItemObj.transform.localPosition = m_ItemObj.transform.localPosition + (index / 2) * m_OffsetY + m_OffsetX;
        }
        NewItemObj.SetActive(true);
        // Cards share BtnClick, which finds the slot by reference in m_ItemObjs.
        UIEventListener.Get(NewItemObj).onClick = BtnClick;
        m_ItemObjs.Add(NewItemObj);
        // Drawn after being added to m_ItemObjs, so the card's list index equals its slot index.
        SetItemInfo(NewItemObj, index);
    }

    private void SetUILabel2(UILabel uiLabel)
    {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
        uiLabel.pivot = UIWidget.Pivot.BottomLeft;
        uiLabel.alignment = NGUIText.Alignment.Left;
    }

    void ModClick(Gesture act)
    {
        if (m_3DCamera == null)
        {
            return;
        }

        // Rays come from the 3D camera, not the main camera, because the main camera is switched
        // off during MoveCam.
        Ray ray = m_3DCamera.GetComponent<Camera>().ScreenPointToRay(act.position);

        RaycastHit hit;

        // Instantiate adds a "(Clone)" suffix to the copy's name, so only the NPC copy matches by
        // name. Taps are ignored while the consignation info popup exists.
        if (Physics.Raycast(ray, out hit))
        {
            //点中NPC
            if (hit.transform.name.Equals(m_NpcObj.name) && !UIManager.UIExist<UI_ConsignationInfo>())
            {
                // The old bubble is destroyed before a new random line is shown, so taps never
                // stack bubbles.
                if (m_CurDialogObj != null)
                {
                    Destroy(m_CurDialogObj);
                    m_CurDialogObj = null;
                }
                m_CurDialogObj = NGuiHelper.SetVerticalDialog(RandomDialogDes(), m_DialogObj, "talk_lbl", "talk_bg");
                
                UIManager.SetDepth(m_CurDialogObj);
            }
            else if (m_BoxObj != null && hit.transform.name.Equals(m_BoxObj.name))
            {

            }
            return;
        }
    }

    public void SetUIActive(bool active = true)
    {
        // Hides the list, the title and the back controls while the completion animation plays.
        transform.Find("info").gameObject.SetActive(active);
        transform.Find("tag").gameObject.SetActive(active);
        transform.Find("back").gameObject.SetActive(active);
    }

    void OnTouchUp(Gesture act)
    {
        ModClick(act);
    }

    void BtnClick(GameObject obj)
    {
        // Back and guide are checked first; any other object is looked up among the cards.
        if (obj == m_BtnBack)
        {
            returnBack();
            return;
        }

        if (obj == m_BtnGuide)
        {
            StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName(), delegate()
            {
                UI_GameIntroduction ui_GameIntroductionCtrl = UIManager.GetGameIntroduction();
                ui_GameIntroductionCtrl.InitData("UI_Entrust");
                NGuiHelper.NGuiPopup(ui_GameIntroductionCtrl.gameObject);
            }));

            return;
        }
        int index;
        for (index = 0; index < m_ItemObjs.Count; index++)
        {
            if (obj == m_ItemObjs[index])
            {
                PELVATIA_Consignation consignation = m_Items[index];

                // Locked slots ignore card clicks; they are opened through their own button.
                if (consignation == null)
                {
                    return;
                }


                // && binds tighter than ||, so this means state 1, or state 2 with time left, or
                // state 0. State 2 past its end time, and any other state, falls through to the
                // completion request.
                if (consignation.State == 1 || consignation.State == 2 && consignation.Time > PlayerData.SystemTime || consignation.State == 0)
                {
                    // Both popups open only from inside this callback.
                    UI_Friend.GoFriendUI2(() =>
					{
						// Tasks that are already accepted, or running with time left, open the
						// hero list and the consignation info popups directly.
						if (consignation.State == 1 || consignation.State == 2 && consignation.Time > PlayerData.SystemTime)
						{
							List<string> resList = UI_ConsignationInfo.GetResName();
							resList.AddRange(UI_EntrustHeroList.GetResName());

							StartCoroutine(UICommon.LoadUIRes(resList, delegate()
							{
								UI_EntrustHeroList item = UIManager.GetEntrustHeroList();
								item.InitUI(consignation);
								item.transform.Find("info").localPosition = new Vector3(1026f, -12f, 0f);
								item.transform.Find("info/friend").gameObject.SetActive(false);

								UI_ConsignationInfo consignationInfo = UIManager.GetConsignationInfo();
								consignationInfo.InitData(consignation);
                                NGuiHelper.NGuiPopup(consignationInfo.gameObject);
								}));
							return;  
						}

						//如果是新委托，请求跳过
						else if (consignation.State == 0)
						{
							GameObject LabelNew = obj.transform.Find("tag/new").gameObject;
							// A new task first sends a skip request; only on success does the card
							// lose its new tag and open the same popups.
							HttpCmd skipCmd = HttpCmd.CmdSkipEntrust(index);
							UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(skipCmd, (HttpResult ret, string strJson) =>
							{
								if (ret == HttpResult.Success)
								{
									PELVATIA_Common skip = GameJson.ToObject<PELVATIA_Common>(strJson);
									if (skip.rt == (int)HttpResult.Success)
									{
										List<string> resList = UI_ConsignationInfo.GetResName();
										resList.AddRange(UI_EntrustHeroList.GetResName());
										StartCoroutine(UICommon.LoadUIRes(resList, delegate()
										{
											LabelNew.SetActive(false);
											obj.transform.Find("tag/new_icon").gameObject.SetActive(false);
											// Only the local copy moves to state 1, so the next
											// click takes the direct branch without another
											// request.
											consignation.State = 1;

											UI_EntrustHeroList item = UIManager.GetEntrustHeroList();
											item.InitUI(consignation);
											item.transform.Find("info").localPosition = new Vector3(1026f, -12f, 0f);
											item.transform.Find("info/friend").gameObject.SetActive(false);

											UI_ConsignationInfo consignationInfo = UIManager.GetConsignationInfo();
											consignationInfo.InitData(consignation);
                                            NGuiHelper.NGuiPopup(consignationInfo.gameObject);
										}));
									}
									else
									{
										Debug.Log(skip.err);
									}
								}
							}));

							return;
						}
					});
                    // Ends the card search; the request and the popups finish in callbacks later.
                    break;
                }

                // Completion goes by the entrust's own Index field, which doComplete also uses to
                // store the reply in PlayerData.
                HttpCmd cmd = HttpCmd.CmdCompletEntrust(consignation.Index);
                UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
                {
                    Debug.Log("CmdCompletEntrust: " + strJson);
                    if (ret == HttpResult.Success)
                    {
                        PELVATIA_ResfreshEntrust result = GameJson.ToObject<PELVATIA_ResfreshEntrust>(strJson);
                        if (result.rt == (int)HttpResult.Success)
                        {
                            Debug.LogError(result);
                            // Counts the earned extra rewards, as set bits of Reward over the
                            // ExReward positions; the count picks the chest tier.
                            int rewardIndex = 0;
                            if (consignation.ExReward != null)
                            {
                                for (int i = 0; i < consignation.ExReward.Length; i++)
                                {
                                    tbl_ConsignationReward reward = GameData.GetConsignationReward(consignation.ExReward[i]);
                                    bool getted = ((1 << i) & consignation.Reward) != 0;
                                    if (getted)
                                    {
                                        rewardIndex++;
                                    }
                                }
                            }
                            PlayerData.PvEPower = result.CurPvEPower;

                            GameObject boxObj = null;
                            List<int> dialogIds = new List<int>();
                            Vector3 effectPos = Vector3.zero;
                            int effectScale = 0;
                            List<string> resources = new List<string>();
                            resources.Add("Prefabs/Cutscenes/TreasureChests/effect/effect_baoxiang");
                            // Zero or one earned reward gives tier 0, two give tier 1, three or
                            // more give tier 2. Example: Reward 3 (binary 011) gives 2, so the
                            // second chest, effect scale 40 and m_BoxLv 1.
                            if (rewardIndex == 0 || rewardIndex == 1)
                            {
                                resources.Add("Prefabs/Cutscenes/TreasureChests/baoxiang");
                                // The chest and its effect are created only after both bundles
                                // have loaded, and doComplete runs from there.
                                UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(resources, delegate()
                                    {
                                        boxObj = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/TreasureChests/baoxiang");
                                        dialogIds.Add(90322);
                                        dialogIds.Add(90323);
                                        dialogIds.Add(90324);
                                        m_NpcActionName = "dijijiangli";
                                        effectPos = m_BoxEffectPos1;
                                        effectScale = 20;
                                        m_BoxLv = 0;
                                        var effect = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/TreasureChests/effect/effect_baoxiang");
                                        doComplete(dialogIds, boxObj, effect, effectScale, effectPos, result, consignation, strJson, result.BasicRewards, result.ExRewards);
                                    }));
                            }
                            else if (rewardIndex == 2)
                            {
                                resources.Add("Prefabs/Cutscenes/TreasureChests/baoxiang2");
                                UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(resources, delegate()
                                    {
                                        boxObj = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/TreasureChests/baoxiang2");
                                        dialogIds.Add(90319);
                                        dialogIds.Add(90320);
                                        dialogIds.Add(90321);
                                        m_NpcActionName = "zhongjijiangli";
                                        effectPos = m_BoxEffectPos2;
                                        effectScale = 40;
                                        m_BoxLv = 1;
                                        var effect = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/TreasureChests/effect/effect_baoxiang");
                                        doComplete(dialogIds, boxObj, effect, effectScale, effectPos, result, consignation, strJson, result.BasicRewards, result.ExRewards);
                                    }));
                            }
                            else
                            {
                                resources.Add("Prefabs/Cutscenes/TreasureChests/baoxiang3");
                                UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(resources, delegate()
                                    {
                                        boxObj = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/TreasureChests/baoxiang3");
                                        dialogIds.Add(90316);
                                        dialogIds.Add(90317);
                                        dialogIds.Add(90318);
                                        m_NpcActionName = "gaojijiangli";
                                        effectPos = m_BoxEffectPos3;
                                        effectScale = 60;
                                        m_BoxLv = 2;
                                        var effect = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/TreasureChests/effect/effect_baoxiang");
                                        doComplete(dialogIds, boxObj, effect, effectScale, effectPos, result, consignation, strJson, result.BasicRewards, result.ExRewards);
                                    }));
                            }
                        }
                        else
                        {
                            Debug.Log(result.err);
                        }
                    }
                }));
                break;
            }
        }
    }

    private void doComplete(List<int> dialogIds, GameObject boxObj, GameObject effectObj, float effectScale, Vector3 effectPos,
        PELVATIA_ResfreshEntrust result, PELVATIA_Consignation consignation, string strJson, int[][] BasicRewards, int[][] ExRewards)
    {
        // Random.Range excludes its integer upper bound, so one of the first three ids is picked;
        // every caller passes exactly three.
        m_NpcDialogId = dialogIds[UnityEngine.Random.Range(0, 3)];
        m_BoxObj = boxObj;

		// The chest starts hidden at the start position with a fixed scale; the coroutine shows it
		// and flies it to the end position.
		m_BoxObj.transform.localScale = new Vector3(40f, 40f, 40f);
		m_BoxObj.transform.localPosition = m_BoxStartPos;
        m_BoxObj.transform.localEulerAngles = m_BoxRot;
        // The capsule gives the chest a raycast target for ModClick.
        CapsuleCollider co = m_BoxObj.AddComponent<CapsuleCollider>();
        co.isTrigger = false;
        co.center = new Vector3(0f, 0.68f, 0f);
        co.radius = 0.5f;
        co.height = 2.5f;
        // Layer 0 is applied to the chest and all its children.
        UICommon.SetLayerWithChild(m_BoxObj, 0);
        m_BoxObj.SetActive(false);

        m_BoxEffect = effectObj;
        m_BoxEffect.transform.localScale = new Vector3(effectScale, effectScale, effectScale);
        m_BoxEffect.transform.localPosition = effectPos;
        m_BoxEffect.transform.localEulerAngles = m_BoxRot;
        UICommon.SetLayerWithChild(m_BoxEffect, 0);
        m_BoxEffect.SetActive(false);

        // The coroutine runs right away only up to its first wait, and it reads the reward fields
        // below only at its end, so setting them after starting it is enough.
        UIManager.GetCoroutineHost().StartCoroutine(EntrustCompleteAim());
		
        // The reply's entrust replaces the slot in PlayerData; m_Items keeps the old object until
        // the next init.
        PlayerData.CurrEntrusts[consignation.Index] = result.Entrust;
        m_PlayerLv = HeroWrapper.Player.level;
        PlayerData.UpdateItemChange(result.ItemChange, strJson);
        m_Consignation = consignation;
        m_BasicRewards = BasicRewards;
        m_ExRewards = ExRewards;

    }

    private IEnumerator EntrustCompleteAim()
    {
        // Removes any open bubble so the cutscene starts with none.
        if (m_CurDialogObj != null)
        {
            Destroy(m_CurDialogObj);
            m_CurDialogObj = null;
        }
        m_DoorObj.SetActive(true);
        SetUIActive(false);
        yield return new WaitForSeconds(m_BoxOpenDelayTime);
        m_BoxObj.SetActive(true);
        ActionMoveTo moveTo = new ActionMoveTo(m_BoxFlyTime, m_BoxEndPos);
        // The chest moves from start to end over m_BoxFlyTime while its drop clip plays.
        iAction.AddAction(m_BoxObj, moveTo);
        m_BoxObj.animation.Play("weituodiaochu");

        yield return new WaitForSeconds(m_NpcActionDelayTime);
        // PlayNow queues the tier's clip to start right away; the Once wrap mode lets it run a
        // single time.
        m_NpcObj.animation.PlayQueued(m_NpcActionName, QueueMode.PlayNow);
        m_NpcObj.animation.wrapMode = WrapMode.Once;
        yield return new WaitForSeconds(m_NpcEffectDelayTime);

        // Tier 0 uses effect 0 and tier 1 uses effect 1. Tier 2 fires effects 1, 2 and 3 one gap
        // apart.
        if (m_BoxLv == 0)
        {
            m_NpcEffectObjs[0].SetActive(true);
        }
        else if (m_BoxLv == 1)
        {
            m_NpcEffectObjs[1].SetActive(true);
        }
        else if (m_BoxLv == 2)
        {
            m_NpcEffectObjs[1].SetActive(true);
            yield return new WaitForSeconds(m_TopBoxNpcEffectGapTime);
            m_NpcEffectObjs[2].SetActive(true);
            yield return new WaitForSeconds(m_TopBoxNpcEffectGapTime);
            m_NpcEffectObjs[3].SetActive(true);
        }

        if (m_CurDialogObj != null)
        {
            Destroy(m_CurDialogObj);
            m_CurDialogObj = null;
        }

        // The tier's dialog line, picked in doComplete, replaces any bubble.
        m_CurDialogObj = NGuiHelper.SetVerticalDialogAim(ResWrapper.GetFoodDialogDesById(m_NpcDialogId), m_DialogObj, "talk_lbl", "talk_bg");
        UIManager.SetDepth(m_CurDialogObj);
        if (m_BoxLv == 2)
        {
            // The top tier subtracts the two gap waits already spent on its staggered effects.
            yield return new WaitForSeconds(m_DoorHideDelayTime-2*m_TopBoxNpcEffectGapTime);
        }
        else
        {
            yield return new WaitForSeconds(m_DoorHideDelayTime);
        }
        m_DoorObj.SetActive(false);

        // The door hides as the chest plays its opening clip and the chest effect appears.
        m_BoxObj.animation.Play("dakai");
        m_BoxEffect.SetActive(true);

        yield return new WaitForSeconds(m_RewardUIOpenDelayTime);
        // The reward popup loads with the reward data kept by doComplete.
        StartCoroutine(UICommon.LoadUIRes(UI_EntrustReward.GetResName(), delegate()
                {
                    UI_EntrustReward ui_EntrustRewardCtrl = UIManager.GetEntrustReward();
                    ui_EntrustRewardCtrl.Initdata(m_Consignation, m_BasicRewards, m_ExRewards);

                    NGuiHelper.NGuiPopup(ui_EntrustRewardCtrl.gameObject);
                }));

        // The chest is destroyed here, which lets returnBack allow leaving again.
        Destroy(m_BoxObj);
        Destroy(m_BoxEffect);
        yield return new WaitForSeconds(m_NpcStandDelayTime);

        // CompleteOthers lets the reward clip finish before the looping stand clip takes over.
        m_NpcObj.animation.PlayQueued("stand", QueueMode.CompleteOthers);
        m_NpcObj.animation.wrapMode = WrapMode.Loop;
        // Turns off the same effects that were turned on for this tier.
        if (m_BoxLv == 0)
        {
            m_NpcEffectObjs[0].SetActive(false);
        }
        else if (m_BoxLv == 1)
        {
            m_NpcEffectObjs[1].SetActive(false);
        }
        else if (m_BoxLv == 2)
        {
            m_NpcEffectObjs[1].SetActive(false);
            m_NpcEffectObjs[2].SetActive(false);
            m_NpcEffectObjs[3].SetActive(false);
        }
    }

    public void UpdateEntrustNum()
    {
    }

    void OnPress(GameObject go, bool state)
    {
        for (int i = 0; i < m_IconObjs.Count; i++)
        {
            for (int j = 0; j < m_IconObjs[i].Count; j++)
            {
                // Finds the pressed object among the reward icons of every slot; its indexes i and
                // j give the slot and the reward position.
                if (go == m_IconObjs[i][j] && state)
                {
                    PicTipsBgType type = PicTipsBgType.HorizontalBottomLeft;
                    Vector3 offsetEx = new Vector3(-35, 0, 0);
                    float x = go.transform.position.x;
                    float y = go.transform.position.y;

                    // The tip's layout and side come from the quadrant of the icon's world
                    // position around the origin. Example: x 0.4, y -0.2 gives the bottom-right
                    // layout, shifted 35 units right.
                    if (x <= 0 && y <= 0)
                    {
                        type = PicTipsBgType.HorizontalBottomLeft;
                        offsetEx = new Vector3(-35, 0, 0);
                    }
                    else if (x > 0 && y <= 0)
                    {
                        type = PicTipsBgType.HorizontalBottomRight;
                        offsetEx = new Vector3(35, 0, 0);
                    }
                    else if (x <= 0 && y > 0)
                    {
                        type = PicTipsBgType.HorizontalTopLeft;
                        offsetEx = new Vector3(-35, 0, 0);
                    }
                    else if (x > 0 && y > 0)
                    {
                        type = PicTipsBgType.HorizontalTopRight;
                        offsetEx = new Vector3(35, 0, 0);
                    }

                    // m_Items[i].ExReward[j] relies on m_IconObjs index i matching item i and icon
                    // j matching reward j. Skipped rewards and non-running items keep placeholders.
                    tbl_ConsignationReward reward = GameData.GetConsignationReward(m_Items[i].ExReward[j]);
                    int num;
                    // These three LookIDs always show a count of 1. Other rewards show
                    // RewardInfo[1] times the task's ExRewardNumber for that position.
                    if ((reward.LookID == 56300 || reward.LookID == 56301 || reward.LookID == 56302))
                    {
                        num = 1;
                    }
                    else
                    {
                        num = reward.RewardInfo[1] * GameData.GetConsignationInfo(m_Items[i].ID).ExRewardNumber[j];
                    }
                    UI_PicTips.ShowSimpleTips(go, reward.LookID, num, type, offsetEx);
                    // This break leaves only the inner loop; the outer loop still goes through the
                    // remaining slots.
                    break;
                }
            }
        }
        // Releasing the press closes any open tip.
        if (!state)
        {
            UI_PicTips.OffTips();
        }
    }

    private void CreateCamera(bool isCameraMove)
    {

        List<string> res = new List<string>();
        res.Add("Prefabs/Cutscenes/ComboSkill/ComboSkillCamera");
      
        UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(res, delegate()
            {
                // The previous camera is destroyed before a new one is created, so a rebuild
                // doesn't leave a second camera behind.
                if (m_3DCamera != null)
                {
                    Destroy(m_3DCamera);
                }

                m_3DCamera = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/ComboSkill/ComboSkillCamera");

                Vector3 mCameraLocalPos = m_3DCamera.transform.localPosition;
                Quaternion mCameraLocalRot = m_3DCamera.transform.localRotation;

                // The camera first sits 5.7 units (1.5 × 3.8) above the NPC, turned 3° down and
                // 20° aside from the NPC's rotation, only to derive the target pose.
                m_3DCamera.transform.position = m_NpcObj.transform.position + new Vector3(0f, 1.5f, 0f) * 3.8f;
                m_3DCamera.transform.rotation = Quaternion.Euler(m_NpcObj.transform.rotation.eulerAngles + new Vector3(3f, 20f, 0f));
                Vector3 tem = m_3DCamera.transform.eulerAngles;

                // The target point lies 30 units in front of that temporary pose, at 18% across
                // and 60% up the view; the target rotation turns the same angles 180° round to
                // face back.
                m_Pos = m_3DCamera.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.18f, 0.6f, 30.0f));
                m_Rot = Quaternion.Euler(new Vector3(tem.x, tem.y - 180f, tem.z));
                
                Town_Manager.SceneCtrl.ShowAll(true);
                // With movement, the camera returns to its prefab pose and MoveCam flies it;
                // otherwise it snaps to the target and hides the town characters.
                if (isCameraMove)
                {
                    m_3DCamera.transform.localPosition = mCameraLocalPos;
                    m_3DCamera.transform.localRotation = mCameraLocalRot;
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
    private void MoveCam()
    {
        GameObject mainCamera = Town_Manager.SceneCtrl.GetMainCamera();

        // The flight starts exactly at the main camera's pose and field of view, so the switch
        // between cameras can't be seen.
        m_3DCamera.transform.position = mainCamera.transform.position;
        m_3DCamera.transform.rotation = mainCamera.transform.rotation;
        m_3DCamera.GetComponent<Camera>().fieldOfView = mainCamera.GetComponent<Camera>().fieldOfView;

        Town_Manager.SceneCtrl.GetPlayerNames().SetActive(false);
        mainCamera.SetActive(false);

        float speed = 100f;
        // The duration grows with the square root of the distance at a speed of 100. Example: 400
        // units gives sqrt(4) = 2 seconds.
        float time1 = Mathf.Sqrt(Vector3.Distance(m_3DCamera.transform.localPosition, m_Pos) / speed);

        // The callback after the move hides the town characters and starts SetUI, which shows the
        // panel again.
        iAction.AddAction(m_3DCamera, new ActionSequence(
            new ActionAcceleratedMoveTo(time1, m_Pos),
            new ActionCallback(delegate()
                {
                    Town_Manager.SceneCtrl.GetCharacter().SetActive(false);
                    UIManager.GetCoroutineHost().StartCoroutine(SetUI());
                })
            ));

        // Field of view and rotation run as separate actions with the same duration, so all three
        // finish together.
        iAction.AddAction(m_3DCamera, new ActionSequence(new ActionCameraFov(time1, m_Fov)));
        iAction.AddAction(m_3DCamera, new ActionSequence(new ActionRotateTo(time1, m_Rot)));
    }

    private IEnumerator SetUI()
    {
        // Waits half a second after the camera arrives before showing the panel.
        yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Orders entrusts by SortState, highest first, with Rare deciding ties, again highest first;
    /// equal on both returns 0.
    /// </summary>
    private int sortedFunc(PELVATIA_Consignation item1, PELVATIA_Consignation item2)
    {
        if (item1.SortState > item2.SortState)
        {
            return -1;
        }
        else if (item1.SortState < item2.SortState)
        {
            return 1;
        }
        else
        {
            if (item1.Rare > item2.Rare)
            {
                return -1;
            }
            else if (item1.Rare < item2.Rare)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

    public static List<string> GetResName()
    {
        // Every bundle this panel creates objects from; OnDestroy releases the same list.
        return new List<string>() { "Entrust/UI_Entrust",
        "Prefabs/Cutscenes/Entrust/meng01/effect_zsszhaohuan_meng",
        "Prefabs/Cutscenes/TreasureChests/baoxiang",
        "Prefabs/Cutscenes/TreasureChests/baoxiang2",
        "Prefabs/Cutscenes/TreasureChests/baoxiang3",
        "Prefabs/Cutscenes/TreasureChests/effect/effect_baoxiang",
        "Prefabs/Cutscenes/Entrust/meng02/effect_weituo_yanlei",
        "Prefabs/Cutscenes/Entrust/yanhua/Islands_yanhua_baozha_1",
        "Prefabs/Cutscenes/Entrust/yanhua/Islands_yanhua_baozha_2",
        "Prefabs/Cutscenes/Entrust/yanhua/Islands_yanhua_baozha_3"};
    }

    private void OnDestroy()
    {
        // Scroll state is saved to the statics before teardown so a later SaveData can restore it.
        m_ScrvPos = m_uiScrv.transform.localPosition;
        m_ScrvOffset = m_uiScrv.GetComponent<UIPanel>().clipOffset;
        // Objects created outside this panel's hierarchy are destroyed here; the NPC effects go
        // with their NPC parent.
        if (m_3DCamera != null)
        {
            Destroy(m_3DCamera);
        }
        if (m_NpcObj != null)
        {
            Destroy(m_NpcObj);
        }
        if (m_DoorObj != null)
        {
            Destroy(m_DoorObj);
        }
        EasyTouch.On_TouchUp -= OnTouchUp;

        // Unregisters the panel from the UI manager and releases its bundle assets.
        UIManager.RemoveDict<UI_Entrust>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    /// <summary>
    /// 获取最近委托剩余时间,如果没有返回0,时间单位为秒
    /// </summary>
    /// <returns></returns>
    public static int GetDoingEntrusts()
    {
        // Zero doubles as "none found yet", so the first running task always replaces it.
        long nearestTime = 0;

        for (int i = 0; i < PlayerData.CurrEntrusts.Count; i++)
        {
            if (PlayerData.CurrEntrusts[i] == null)
            {
                continue;
            }
            if (PlayerData.CurrEntrusts[i].State == 2 && PlayerData.CurrEntrusts[i].Time > PlayerData.SystemTime)
            {
                long timeSpan = PlayerData.CurrEntrusts[i].Time - PlayerData.SystemTime;

                // Keeps the smallest remaining time among running tasks that haven't reached their
                // end time.
                if (timeSpan < nearestTime || nearestTime == 0)
                {
                    nearestTime = timeSpan;
                }
            }
        }

        // Milliseconds divided by 1000 with integer truncation. Example: 30,500 ms left returns
        // 30.
        return (int)nearestTime / 1000;
    }

    void OnGUI()
    {
    }
}
