/*
 * Drives the battle HUD overlay. Awake finds and caches the child widgets, Start slides the top
 * and bottom bars in, and battle code then chooses which panels appear through ShowMode's
 * BattleUIMode bit flags. After that, battle code pushes values in through setters such as
 * setGold, setBloodBar, setJJCHP, WorldBoss_SetWorldBossCurDamage and SetTowerStarShow. Update
 * eases the trailing HP bar and the arena bars toward the targets those setters store. The
 * auto-fight and speed buttons share one OnClick handler, and they write their choice both to
 * Battle_Manager and to GameSetting under the "BattleSpeed" section, so the next battle's Start
 * reads it back.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using ProtoBuf;
using ProtoBuf.Meta;


using UnityEngine;

/// <summary>
/// Most child lookups here use fixed paths under this transform. If a prefab child is renamed or
/// moved, the matching transform.Find returns null and the following member access throws a
/// NullReferenceException at runtime.
/// </summary>
public class UI_BattleItem : MonoBehaviour
{
    ///////////////////UI通用////////////////////////////
    GameObject m_uiGoblinTop;
    GameObject m_uiGoblinRun;
    GameObject m_uiBloodBar;
    GameObject m_uiJJC;
    GameObject m_uiFightSChedule;

    UILabel m_LbGold;
    UILabel m_LbBox;
    UILabel m_LbTimeOut;
    UILabel m_LbTimeOut2;
    UILabel m_LbTimeOut3;
    UILabel m_LbTimeOut4;
    UILabel m_LbFightTime;
    UISprite m_BloodBar1;
    UISprite m_BloodBar3;
    UILabel m_HpCnt;

    GameObject m_BtnHandFight;
    GameObject m_BtnAutoFight;
    GameObject m_BtnHoldOn;

    GameObject m_BtnJJCBack;
    GameObject m_BtnReplay;
    /// <summary>
    /// Only one of the three speed buttons is visible at a time, and the visible one marks the
    /// current speed; setFightSpeed keeps that true.
    /// </summary>
    UIButton m_BtnSpeedDouble;
    UIButton m_BtnSpeedNormal;
    UIButton m_BtnSpeedTriple;

    GameObject m_TopItems;

    private float m_HPCurScale;
    /// <summary>
    /// Target clipOffset.x for the player's arena bar, set by setJJCHP and approached 4 units per
    /// frame in Update. -220 means full and 220 means empty.
    /// </summary>
    private float m_JJCHpPlayer = 0;
    /// <summary>
    /// Target clipOffset.x for the enemy's arena bar, with the sign reversed: 220 means full and
    /// -220 means empty.
    /// </summary>
    private float m_JJCHpEnemey = 0;

    /// <summary>
    /// Target width of the trailing white bar m_BloodBar3. 330 is above the full width of 265 used
    /// everywhere else, so it works as "no target yet", and Update leaves the bar alone until
    /// setBloodBar or WorldBoss_SetBossHP stores a real value.
    /// </summary>
    private float m_HPTarget = 330;

    /// <summary>
    /// Two-step goblin animation chain filled by PlayGoblinAnim and walked by AnimNext; the object
    /// at index 0 plays first and index 1 follows.
    /// </summary>
    private List<GameObject> m_animGoblinRun = new List<GameObject>();
    /// <summary>
    /// Countdown label that ShowMode picks for the current mode and getTimeLabel returns; it is
    /// null until ShowMode has run.
    /// </summary>
    UILabel m_FightTime;

    UILabel m_BtnName;
    UILabel m_JJCName1;
    UILabel m_JJCLevel1;
    UILabel m_JJCName2;
    UILabel m_JJCLevel2;

    GameObject m_StateIconOrigin;
    /// <summary>
    /// Pool of state icons cloned from m_StateIconOrigin by UpdateHeroStates. Entries are reused
    /// and hidden but never destroyed, so slot i always keeps the grid cell it got when it was
    /// created.
    /// </summary>
    List<GameObject> m_StateIcons = new List<GameObject>();

    /// <summary>
    /// True while the HUD bars count as away from their resting spots. FadeIn acts only when it is
    /// true and FadeOut only when it is false, so repeating the same call queues no extra moves.
    /// </summary>
    private bool mIsMove = true;
    /// <summary>
    /// Resting local positions of the top group and the "zidong" group. Start captures them before
    /// pushing the groups off screen, and FadeIn uses them as its targets.
    /// </summary>
    Vector3 m_Top;
    Vector3 m_Bottom;

    /// <summary>
    /// Last speed applied by setFightSpeed, handed to Battle_Manager.DispManager each time it is
    /// set.
    /// </summary>
    BattleSpeed m_BattleSpeed = BattleSpeed.Normal;

    /// <summary>
    /// Three star condition rows: the prefab row at index 0 and two clones made in Awake.
    /// SetTowerMode and SetTowerStarShow address them by index 0 to 2.
    /// </summary>
    List<GameObject> m_StarCondition = new List<GameObject>();

    /// <summary>
    /// Panels added in ShowMode's arena branch. Update slides the bars only once they are non-null,
    /// so outside arena mode they stay null and are skipped.
    /// </summary>
    UIPanel m_GreenBar;
    UIPanel m_RedBar;
    UIPanel m_PanelVS;

    /// <summary>
    /// -1 means nothing has been cached. 0 or 1 is the value Battle_Manager.IsAutoBattle had when
    /// ShowMode entered arena mode, and OnDestroy writes it back.
    /// </summary>
    private int m_AutoFightFlag = -1;     // 主动设置的自动战斗状态缓存

    /// <summary>
    /// The flags are tested with bitwise AND in ShowMode, Update, OnEnable, setBloodBar and
    /// WorldBoss_SetWorldBossCurDamage, so several modes can be active at once.
    /// </summary>
    private BattleUIMode m_CurMode = BattleUIMode.None; //当前战斗模式
    /// <summary>
    /// setBloodBar's segmented path sets this field and m_TarIndex to the same count of full
    /// segments.
    /// </summary>
    private int m_CurIndex = -1;
    private int m_TarIndex = -1;

    /// <summary>
    /// Template row that WorldBoss_PassAnim copies. Only the world-boss and guild branches of
    /// ShowMode assign it, so one of those branches must have run before a pass animation.
    /// </summary>
    GameObject m_ObjPass;
    /// <summary>
    /// The five boss HP layer sprites bossxuetiao1 to bossxuetiao5, stored at indexes 0 to 4 in
    /// that order.
    /// </summary>
    List<UISprite> m_BossHPs = new List<UISprite>();
    GameObject m_BtnSwitchView;

    /// <summary>
    /// Running totals that addGold and addBox add to.
    /// </summary>
    private int curGold;
    private int curBox;
    /// <summary>
    /// Condition texts for the current tower floor, aligned by index with m_StarCondition.
    /// </summary>
    private List<string> m_TowerConditions;
    private tbl_towers_info m_towerinfo;
    /// <summary>
    /// Highest damage shown so far; the label's pop animation plays only when a new value is
    /// higher.
    /// </summary>
    private int m_CurDamage;

    /// <summary>
    /// Damage, hero id and name of the next ranked player to overtake. The -1 damage lets the first
    /// damage update of 0 count as passing this target, so a real target gets chosen. The -1 id
    /// suppresses the pass animation for that first step.
    /// </summary>
    private int m_NextPlayerDamage = -1;
    private int m_NextPlayerID = -1;
    private string m_NextPlayerName;
    /// <summary>
    /// Index of the boss HP layer currently in front. The starting -1 makes WorldBoss_SetBossHP
    /// arrange the layers on its first call.
    /// </summary>
    private int m_HPIndex = -1;

    /// <summary>
    /// The single pass-animation copy in flight, or null when none is running; WorldBoss_PassAnim
    /// checks it before starting another.
    /// </summary>
    GameObject m_WorldBossPassAnimObj;

    /// <summary>
    /// In PvP and plunder replay, ShowMode may have forced auto fight, so the cached choice is
    /// written back to Battle_Manager and to the saved setting. While m_AutoFightFlag is still -1,
    /// nothing is restored. The asset list from GetResName is released in every mode.
    /// </summary>
    void OnDestroy()
    {
        // 如果是跨服pvp，作保护，设置战斗速度回原来的
        if (BattleDisp_Util.IsModePvp || BattleDisp_Util.IsModePlunderReplay)
        {
            if (m_AutoFightFlag > -1)
            {
                Battle_Manager.IsAutoBattle = m_AutoFightFlag > 0;
                GameSetting.SetValue("BattleSpeed", "IsAutoBattle", m_AutoFightFlag.ToString());
            }
        }
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    /// <summary>
    /// This is static so callers can load these assets before the HUD exists, the same way
    /// returnBack loads UI_BattleHoldOn.GetResName, and OnDestroy releases exactly this list. Awake
    /// reads the HeroIcon_Battle prefab through ResourceMgr, so that prefab must already be loaded
    /// when the HUD wakes.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>()
        {
            "Prefabs/UI/BattleItem/UI_BattleItem",
            "Prefabs/UI/Anim/UI_GoblinAnim_4_1",
            "Prefabs/UI/Anim/UI_GoblinAnim_4_2",
            "Prefabs/UI/Battle/HeroIcon_Battle",
        };
    }
    /// <summary>
    /// Caches the widgets and hides every optional panel, so that ShowMode alone decides what
    /// appears. Start, ShowMode and all the setters rely on these fields having been filled here
    /// first.
    /// </summary>
    void Awake()
    {
        /////////////////// 对齐方式 ////////////////////////
        List<UIAnchor> list = new List<UIAnchor>(){transform.Find("zidong").gameObject.GetComponent<UIAnchor>(), transform.Find("gebuling").gameObject.GetComponent<UIAnchor>(), transform.Find("fanhui").gameObject.GetComponent<UIAnchor>(), transform.Find("baoxiang").gameObject.GetComponent<UIAnchor>(), transform.Find("tishi").gameObject.GetComponent<UIAnchor>(), transform.Find("xinjiaxiaoguo").gameObject.GetComponent<UIAnchor>()};
		// Anchors the six top-level groups to the screen size before any of them is hidden.
		UICommon.SetAnchorPosByScreen(list, gameObject);

        ///////////////////赋值////////////////////////
        m_uiGoblinTop = transform.Find("gebuling/gubulingtop").gameObject;
        m_uiGoblinRun = transform.Find("gebuling/gubuling").gameObject;
        m_uiBloodBar = transform.Find("gebuling/xuetiao").gameObject;
        m_uiJJC = transform.Find ("gebuling/JJCzhandou").gameObject;
        m_uiFightSChedule = transform.Find ("gebuling/zhanchang").gameObject;

        //隐藏
        m_uiGoblinTop.SetActive(false);
        m_uiGoblinRun.SetActive(false);
        m_uiBloodBar.SetActive(false);
        m_uiJJC.SetActive(false);
        m_uiFightSChedule.SetActive (false);
        transform.Find ("faxiangubulin").gameObject.SetActive (false);
        
        m_StateIconOrigin = transform.Find("gebuling/xuetiao/zhuangtai_icon").gameObject;
        // The state icon template draws from the atlas on the HeroIcon_Battle prefab, so the
        // clones that UpdateHeroStates makes inherit that atlas.
        m_StateIconOrigin.GetComponent<UISprite>().atlas = 
            ResourceMgr.GetRes<GameObject>("Prefabs/UI/Battle/HeroIcon_Battle").GetComponent<UIAtlas>();
        m_StateIconOrigin.SetActive(false);
        
        m_BtnJJCBack = transform.Find ("fanhui/jingjichangfanhui").gameObject;
        m_BtnReplay = transform.Find("gebuling/JJCzhandou/buofang/buofang").gameObject;
        
        m_BtnName = transform.Find ("zidong/zidongzhandou").GetComponent<UILabel>();
        m_BtnName.color = Color.white;
        NGuiHelper.SetLabelFont(m_BtnName,1, Color.black, "FZHTJW");
        
        UILabel lbJingyan = transform.Find ("fanhui/jingyan").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont (lbJingyan, 1, Color.black, "FZHTJW");
        
        // 遮罩
        transform.Find("zidong/zhezhao").gameObject.SetActive(false);

        // PVP
        UILabel lblJJCFightP1 = m_uiJJC.transform.Find ("zhandouli1/zhanli").GetComponent<UILabel> ();
        lblJJCFightP1.overflowMethod = UILabel.Overflow.ResizeFreely;
        lblJJCFightP1.pivot = UIWidget.Pivot.Left;

        UILabel lblJJCFightP2 = m_uiJJC.transform.Find ("zhandouli2/zhanli").GetComponent<UILabel> ();
        lblJJCFightP2.overflowMethod = UILabel.Overflow.ResizeFreely;
        lblJJCFightP2.pivot = UIWidget.Pivot.Left;

        GameObject objJJCProCon = m_uiJJC.transform.Find("suxingkuang").gameObject;
        
        ///////////////////以前的东东////////////////////////
        //如果有就隐藏
        transform.Find("diren/diren_shu").gameObject.SetActive(false);
        transform.Find("diren/diren").gameObject.SetActive(false);

        ///////////////////目前的东东////////////////////////
        m_LbGold = transform.Find("gebuling/gubulingtop/jinbi/jinbi").GetComponent<UILabel>();
        m_LbBox = transform.Find("gebuling/gubulingtop/baoxiang/baoxiangi").GetComponent<UILabel>();
        m_LbTimeOut = transform.Find("gebuling/gubuling/taopao/taopaoijishi").GetComponent<UILabel>();
        m_LbTimeOut2 = transform.Find("gebuling/xuetiao/xuetiaojishi/xuetiaoijishi").GetComponent<UILabel>();
        m_LbTimeOut3 = transform.Find ("gebuling/zhanchang/zhanchangijishi").GetComponent<UILabel>();
        m_LbTimeOut4 = transform.Find ("gebuling/JJCzhandou/xuetiaojishi/xuetiaoijishi").GetComponent<UILabel>();
        m_LbFightTime = transform.Find("gebuling/zhanchang/zhanchangcishu").GetComponent<UILabel>();
        
        m_BtnHandFight = transform.Find("zidong/sgoudong").gameObject;
        m_BtnAutoFight = transform.Find("zidong/zidong").gameObject;
        m_BtnHoldOn = transform.Find("zidong/zhanting").gameObject;
        m_BtnSwitchView = transform.Find("zidong/shijiao").gameObject;

        m_BtnSpeedNormal = transform.Find("zidong/jiasu").GetComponent<UIButton>();
        m_BtnSpeedDouble = transform.Find("zidong/jiasu1").GetComponent<UIButton>();
        m_BtnSpeedTriple = transform.Find("zidong/jiasu3").GetComponent<UIButton>();
        
        m_BloodBar1 = transform.Find("gebuling/xuetiao/hongxuetiao").GetComponent<UISprite>();
        m_HpCnt = transform.Find("gebuling/xuetiao/wenzi_xuetiao").GetComponent<UILabel>();
        m_HpCnt.gameObject.SetActive(false);
        
        m_BloodBar3 = transform.Find("gebuling/xuetiao/baixuetiao").GetComponent<UISprite>();
        m_BloodBar1.pivot = UIWidget.Pivot.Left;
        m_BloodBar3.pivot = UIWidget.Pivot.Left;
        
        // All buttons route to one OnClick, which tells them apart by comparing the clicked
        // object.
        UIEventListener.Get(m_BtnHoldOn).onClick = OnClick;
        UIEventListener.Get(m_BtnHandFight).onClick = OnClick;
        UIEventListener.Get(m_BtnAutoFight).onClick = OnClick;

        UIEventListener.Get(m_BtnSpeedDouble.gameObject).onClick = OnClick;
        UIEventListener.Get(m_BtnSpeedNormal.gameObject).onClick = OnClick;
        UIEventListener.Get(m_BtnSpeedTriple.gameObject).onClick = OnClick;

        UIEventListener.Get(m_BtnJJCBack).onClick = OnClick;
        UIEventListener.Get(m_BtnReplay).onClick = OnClick;
        UIEventListener.Get(m_BtnSwitchView).onClick = OnClick;

        m_TopItems = transform.Find("gebuling").gameObject;

        // Hides the group holding the arena back button; ShowMode turns it back on for arena mode
        // without a stored result and for PvE replay.
        setBtnBackEnable(false);
        
        m_JJCName1 = m_uiJJC.transform.Find ("zhandouli1/mingzi").GetComponent<UILabel>();
        m_JJCLevel1 = m_uiJJC.transform.Find ("zhandouli1/dengji").GetComponent<UILabel>();
        
        m_JJCName2 = m_uiJJC.transform.Find ("zhandouli2/mingzi").GetComponent<UILabel>();
        m_JJCLevel2 = m_uiJJC.transform.Find ("zhandouli2/dengji").GetComponent<UILabel>();

        transform.Find("xinjiaxiaoguo/shang/shuzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        transform.Find("xinjiaxiaoguo/shang/mingzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        transform.Find("xinjiaxiaoguo/shang/chaoyue").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        transform.Find("xinjiaxiaoguo/xia/mingzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        transform.Find("xinjiaxiaoguo/xia/shuzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;

        //星数区域
        GameObject objStar = transform.Find ("gebuling/xingshuxinxi").gameObject;
        objStar.SetActive (false);

        GameObject objTiaojian = objStar.transform.Find ("tiaojian_item").gameObject;
        m_StarCondition.Add (objTiaojian);
        // Row spacing is the distance between the star_pos marker and the template row, and the
        // clones sit one and two spacings away. Example: a template at y 0 and star_pos at y -40
        // give rows at 0, -40 and -80.
        float offssetY = objStar.transform.Find ("star_pos").localPosition.y - objTiaojian.transform.localPosition.y;
        GameObject tiaojian1 = NGuiHelper.CopyObj (objTiaojian, "tiaojian_item1");
        tiaojian1.transform.localPosition = objTiaojian.transform.localPosition + new Vector3 (0, offssetY, 0);
        m_StarCondition.Add (tiaojian1);

        GameObject tiaojian2 = NGuiHelper.CopyObj (objTiaojian, "tiaojian_item2");
        tiaojian2.transform.localPosition = objTiaojian.transform.localPosition + new Vector3 (0, offssetY * 2, 0);
        m_StarCondition.Add (tiaojian2);

        //大段公告
        UISprite duanSp = transform.Find("xinjiaxiaoguo/shang/biaoqian_bg_FBarH").GetComponent<UISprite>();

        transform.Find("tishi/gantanhao_icon").gameObject.SetActive(false);
        string content = GameData.GetLocalText("UI_BattleItem","daduan");

        // 大段公告
        RichTextHelper.CreateRichText (transform.Find ("tishi/daduani").transform.parent, content,
                                       transform.Find ("tishi/daduani").GetComponent<UILabel>());

        transform.Find("baoxiang").gameObject.SetActive(false);

        transform.Find("tishi").gameObject.SetActive(false);
        transform.Find("xinjiaxiaoguo").gameObject.SetActive(false);

        transform.Find ("gebuling/xuetiao/kuangbao").gameObject.SetActive (false);
        m_uiBloodBar.SetActive (false);
        // Collects the five boss HP layers, placed one depth below the white bar and pivoted left,
        // so width changes through SetSpriteWidth keep their left edge in place.
        for (int i = 1; i <= 5; i++)
        {
            GameObject go = transform.Find ("gebuling/xuetiao/bossxuetiao" + i).gameObject;
            go.GetComponent<UISprite>().depth = m_BloodBar3.depth - 1;
            go.GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;
            m_BossHPs.Add (go.GetComponent<UISprite>());
            go.SetActive (false);
        }

        // 扩张模式关闭 
        transform.Find ("gebuling/expedition").gameObject.SetActive (false);
    }

    /// <summary>
    /// 架设      PVP,名称和等级的字体 icon父容器现在为ui_2d_panel，想要实现攻防中层级问题，所以字体位置要调节，需要改动字体的父容器
    /// </summary>
    public void setPvpNameAndLevel(string name1, int level1, string name2, int level2)
    {
        // Reparents each label under m_PanelVS, which exists only after ShowMode has run with the
        // JJCFight flag; calling this earlier throws a NullReferenceException. Assigning
        // Transform.parent keeps each label's world position.
        m_JJCName1.transform.parent = m_PanelVS.transform;
        m_JJCName1.text = name1;
        NGuiHelper.SetLabelFont(m_JJCName1,1,Color.black,"FZHTJW");

        m_JJCLevel1.transform.parent = m_PanelVS.transform;
        m_JJCLevel1.text = "Lv." + level1;
        NGuiHelper.SetLabelFont(m_JJCLevel1,1,Color.black,"FZHTJW");

        m_JJCName2.transform.parent = m_PanelVS.transform;
        m_JJCName2.text = name2;
        NGuiHelper.SetLabelFont(m_JJCName2,1,Color.black,"FZHTJW");

        m_JJCLevel2.transform.parent = m_PanelVS.transform;
        m_JJCLevel2.text = "Lv." + level2;
        NGuiHelper.SetLabelFont(m_JJCLevel2,1,Color.black,"FZHTJW");
    }
    /// <summary>
    /// Starts the gold and box counters at 0 with their pop animation, slides the bars in, and
    /// applies the auto-fight choice for this battle.
    /// </summary>
    void Start()
    {
        setGold(0);
        setBox(0);
        
        // The top group starts 300 units above its resting spot and the "zidong" group 300 below.
        // Each moves back by 300 over 0.5 seconds, which produces the slide-in.
        Vector3 pos = m_TopItems.transform.localPosition;
        m_Top = pos;
        pos.y += 300;
        m_TopItems.transform.localPosition = pos;
        iAction.AddAction(m_TopItems.gameObject, new ActionMoveBy(1 * 0.5f, new Vector3(0, -300, 0)));

        GameObject objBottom = transform.Find("zidong").gameObject;
        pos = objBottom.transform.localPosition;
        m_Bottom = pos;
        pos.y -= 300;
        objBottom.transform.localPosition = pos;
        iAction.AddAction(objBottom.gameObject, new ActionMoveBy(1*0.5f, new Vector3(0, 300, 0)));
        
        m_HPCurScale = 1;
        // Continuous fight always forces auto mode. Otherwise the saved choice is used: a missing
        // setting counts as 0, and a course stage forces manual. setAutoFight then also applies
        // the matching speed.
        bool bool_cf_contiueflagrole = SetContinousLabelAnim();
        if(bool_cf_contiueflagrole == true)
        {//连续战斗
            setAutoFight(true);
        }
        else{
            //自动挂机
            string auto = GameSetting.GetValue("BattleSpeed", "IsAutoBattle");
            // int.Parse throws if the stored value is not a number; setAutoFight and OnDestroy
            // only ever write "0" or "1".
            int ret = auto != null ? int.Parse(auto) : 0;
            ret = BattleDisp_Util.IsCourseStage() ? 0 : ret;
            setAutoFight(ret > 0);
        }
    }

    /// <summary>
    /// When UI_BattleChooseLv3.s_IsContinuousFight is set, shows the continuous-fight label, starts
    /// its dot loop and returns true, so Start forces auto fight. Otherwise it hides the label
    /// group and returns false. ClearAction runs first so that a second call cannot leave two loops
    /// running on the label.
    /// </summary>
    bool SetContinousLabelAnim()
    {
        //连续战斗
        UILabel lblContinuous = transform.Find("gebuling/lxzd_zu/lxzd").GetComponent<UILabel>();
        lblContinuous.pivot = UIWidget.Pivot.Left;
        lblContinuous.overflowMethod = UILabel.Overflow.ResizeFreely;
        
        if(UI_BattleChooseLv3.s_IsContinuousFight == true)
        {//开启状态
            lblContinuous.text = GameData.GetLocalText("UI_BattleItem","ContinuouslyFight");
            lblContinuous.transform.parent.gameObject.SetActive(true);
            iAction.ClearAction(lblContinuous.gameObject,false);
            iAction.AddAction(lblContinuous.gameObject,new
                ActionForever(new 
                              ActionSequence(
                    new ActionInterval (0.3f),
                    new ActionCallback (SetLabelText)
                )
            )
            );
            return true;
        }
        else{//关闭状态
            lblContinuous.transform.parent.gameObject.SetActive(false);
        }
        return false;
    }
    
    /// <summary>
    /// Runs every 0.3 seconds. It appends one dot and resets to the bare text once six dots would
    /// show, so the label cycles through zero to five dots. Example: "X....." plus one dot becomes
    /// "X......", which is replaced by "X".
    /// </summary>
    void SetLabelText()
    {
        UILabel lblContinuous = transform.Find("gebuling/lxzd_zu/lxzd").GetComponent<UILabel>();
        lblContinuous.text = lblContinuous.text + ".";
        if(lblContinuous.text.Equals(GameData.GetLocalText("UI_BattleItem","ContinuouslyFight") + "......"))
        {//三步走
            lblContinuous.text = GameData.GetLocalText("UI_BattleItem","ContinuouslyFight");
            
        }
    }

    /// <summary>
    /// Back action for Escape and for the hold-on button. If the hold-on button is visible, it
    /// loads the pause dialog, passes it the current Time.timeScale before zeroing it, sets
    /// Battle_Manager.PauseFlag and lifts the dialog's panel depth by 900. If only the arena back
    /// button is visible, it goes home instead.
    /// </summary>
    void returnBack()
    {
        if (UIManager.UIExist<UI_BattleItem>())
        {
            if (m_BtnHoldOn.activeInHierarchy)
            {
                StartCoroutine(UICommon.LoadUIRes(UI_BattleHoldOn.GetResName(), () =>
                {
                    UI_BattleHoldOn dlg = UIManager.GetBattleHoldOn();
                    dlg.SetTimeScale(Time.timeScale);
                    Time.timeScale = 0;
                    Battle_Manager.PauseFlag = true;
					UICommon.SetUILayerCurtain(dlg.gameObject);
                    dlg.GetComponent<UIPanel>().depth += 900;
                }));
            }
            else if (m_BtnJJCBack.activeInHierarchy)
            {
                Battle_Manager.OpenHome();
            }
        }
    }

    /// <summary>
    /// Acts only on resume, that is when paused is false, and only if no pause dialog is already
    /// open. It then shows the dialog in its single-button form and freezes time the same way
    /// returnBack does.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        Debug.Log("game pause");
        if (!paused)
        {
            if (!UIManager.UIExist<UI_BattleHoldOn>())
            {
                StartCoroutine(UICommon.LoadUIRes(UI_BattleHoldOn.GetResName(), () =>
                {
                    UI_BattleHoldOn dlg = UIManager.GetBattleHoldOn();
                    dlg.SetTimeScale(Time.timeScale);
                    dlg.SetOneButton();
                    Time.timeScale = 0;
                    Battle_Manager.PauseFlag = true;
					UICommon.SetUILayerCurtain(dlg.gameObject);
                    dlg.GetComponent<UIPanel>().depth += 900;
                }));
            }
        }
    }

    /// <summary>
    /// The Escape callback is registered again on every frame. After that, the arena bars slide
    /// toward their targets, then the white bar trails the red one.
    /// </summary>
    void Update()
    {
        UIManager.SetEscapeCallback<UI_BattleItem>(() =>
        {
            returnBack();
        });

        if (m_GreenBar != null)
        {
            MoveHPBar(m_GreenBar, m_JJCHpPlayer);
        }

        if (m_RedBar != null)
        {
            MoveHPBar(m_RedBar, m_JJCHpEnemey);
        }

        if ((m_CurMode & BattleUIMode.GuildBattle) == BattleUIMode.GuildBattle)
        {   // 公会战，血量全满
        }
        else
        {
            // The white bar changes width by 4 units per frame toward m_HPTarget and snaps once it
            // is within 4. Its current length is its drawn width times its x scale. Example: from
            // length 265 with target 132.5, it takes 33 frames to reach 133, then snaps to 132.5.
            if (m_HPTarget < 330f)
            {
                float length = (m_BloodBar3.drawingDimensions.z - m_BloodBar3.drawingDimensions.x) * m_BloodBar3.transform.localScale.x;
                float lengthDelta = length - m_HPTarget;
                float speed = 4f;
                if (Mathf.Abs(lengthDelta) < speed)
                {
                    NGuiHelper.SetSpriteWidth(m_BloodBar3, m_HPTarget, 30);
                }
                else if (lengthDelta > 0)
                {
                    NGuiHelper.SetSpriteWidth(m_BloodBar3, length - speed, 30);
                }
                else if (lengthDelta < 0)
                {
                    NGuiHelper.SetSpriteWidth(m_BloodBar3, length + speed, 30);
                }
            }
        }
    }

    /// <summary>
    /// Slides a clipping panel's x offset toward Pos_x by 4 units per frame and snaps once it is
    /// closer than 4; y is set to 0 every time. Example: offset -220 with target -110 takes 27
    /// steps to reach -112, then snaps to -110.
    /// </summary>
    void MoveHPBar(UIPanel spr, float Pos_x)
    {
        float lengthDelta = Pos_x - spr.clipOffset.x;
        
        float speed = 4f;
        if (Mathf.Abs(lengthDelta) < speed)
        {
            spr.clipOffset = new Vector2(Pos_x, 0);
        }
        else if (lengthDelta > 0)
        {
            spr.clipOffset = new Vector2(spr.clipOffset.x + speed, 0);
        }
        else if (lengthDelta < 0)
        {
            spr.clipOffset = new Vector2(spr.clipOffset.x - speed, 0);
        }
    }

    /// <summary>
    /// Polls every frame until the animation at index stops. After the first clip it hides that
    /// object, shows and plays the second, and chains itself for index 1. After the second clip it
    /// shows the taopaoijishi countdown label.
    /// </summary>
    IEnumerator AnimNext(int index)
    {
        while (m_animGoblinRun[index].animation.isPlaying)
            yield return 1;

        switch (index) 
        {
        case 0:
            m_animGoblinRun[index].SetActive(false);

            m_animGoblinRun[index + 1].SetActive(true);
            m_animGoblinRun[index + 1].animation.Play();

            Debug.Log("play anim:" + (index + 1));
            StartCoroutine(AnimNext(1));
            break;
        case 1:
            Debug.Log("play anim:" + (index + 1));
            
            transform.Find("gebuling/gubuling/taopao/taopaoijishi").gameObject.SetActive(true);
            break;
        }
    }
    //扩张模式
    public void SetExpeditionMode(){
		// Points the schedule panel and m_LbTimeOut3 at the "expedition" objects instead of
		// "zhanchang". A later ShowMode with FightSChedule then shows this panel and uses its
		// label as m_FightTime, so this call must come before ShowMode to take effect there.
		transform.Find("gebuling/expedition").gameObject.SetActive (true);
		m_LbTimeOut3 = transform.Find("gebuling/expedition/zhanchangcishu").GetComponent<UILabel>();

		transform.Find ("gebuling/zhanchang").gameObject.SetActive (false);
		m_uiFightSChedule = transform.Find ("gebuling/expedition").gameObject;
}
    /// <summary>
    /// Needs the Animation components that ShowMode's GoblinRun branch adds. The list is cleared
    /// first so that a repeated call starts the chain again from index 0.
    /// </summary>
    public void PlayGoblinAnim()
    {
        m_animGoblinRun.Clear();
        m_animGoblinRun.Add(transform.Find("faxiangubulin").gameObject);
        m_animGoblinRun.Add(m_uiGoblinRun.transform.Find("taopao/taopaoi").gameObject);

        m_animGoblinRun[0].SetActive(true);
        m_animGoblinRun[0].animation.Play();
        StartCoroutine(AnimNext(0));
    }
    
    /// <summary>
    /// Dispatches by reference comparison, so each branch matches exactly one button.
    /// </summary>
    void OnClick(GameObject obj)
    {
        if (obj == m_BtnHandFight.gameObject)
        {
            Debug.Log("Click AutoFight");
            // Toggling is allowed when stage 110202 has at least one star or the player is not
            // logged in. Course stages ignore the click silently, and every other case shows a
            // hint instead.
            if (StageWrapper.GetStageStar(110202) > 0 || !PlayerData.IsLogined)
            {
                if (!BattleDisp_Util.IsCourseStage())
                {
                    setAutoFight(!Battle_Manager.IsAutoBattle);
                }
            }
            else
            {
                UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BattleItem","autoFightTips"));
            }
        }
        else if (obj == m_BtnAutoFight.gameObject)
        {
            setAutoFight(!Battle_Manager.IsAutoBattle);
            Debug.Log("Click HandFight");
        }
        else if (obj == m_BtnSpeedNormal.gameObject)
        {
            Debug.Log("Click m_BtnSpeedNormal");
            // The normal-speed button is visible only in manual mode, so clicking it only shows
            // the hint that auto fight is needed.
            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BattleItem","NeedAutoFight"));
        }
        else if (obj == m_BtnSpeedDouble.gameObject)
        {
            Debug.Log("Click DoubleSpeed");
            // The visible button marks the current speed, so clicking double asks for triple and
            // clicking triple drops back to double. A refused triple falls back to double inside
            // setFightSpeed.
            setFightSpeed(BattleSpeed.Triple, true);
        }
        else if (obj == m_BtnSpeedTriple.gameObject)
        {
            Debug.Log("Click TripleSpeed");
            setFightSpeed(BattleSpeed.Double, true);
        }
        else if (obj == m_BtnJJCBack.gameObject)
        {
            Debug.Log("Click m_BtnJJCBack");
            Battle_Manager.OpenHome();
        }
        else if (obj == m_BtnHoldOn)
        {
            Debug.Log("m_BtnHoldOn");
            returnBack();
        }
        else if (obj == m_BtnReplay.gameObject)
        {
            Debug.Log("Click m_BtnReplay");
            // The stored result is cleared before re-entering the PvP battle; ShowMode shows the
            // back button only while that result is null.
            PlayerData.CurPVPBattleResult = null;
            StageWrapper.StageEnterPvP(PlayerData.CurPVPBattle);
        }
        else if (obj == transform.Find ("zidong/zhezhao").gameObject)
        {
            // The mask gets a collider and this handler only in arena mode. Clicking it shows one
            // hint text in PvP mode and another in all other modes.
            if(BattleDisp_Util.IsModePvp)
            {
                UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BattleItem","AutoFight1"));
            }
            else{
                UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_BattleItem","AutoFight2"));
            }
        }
        else if (obj == m_BtnSwitchView)
        {
            Battle_Manager.CameraMgr.SwitchCamera();
        }
    }
    /// <summary>
    /// A positive index shows the localized enemy-index text and plays the label's entrance
    /// animation; zero or below hides the label.
    /// </summary>
    public void SetRobReplayEnemyIndex(int index)
    {
        UILabel direnIndex = transform.Find("diren/diren").GetComponent<UILabel>();
        if (index > 0)
        {
            direnIndex.text = string.Format(GameData.GetLocalText("UI_BattleItem","EnemyIndex"), index);

            NGuiHelper.SetLabelFont(direnIndex,1,Color.black,"FZHTJW");
            StartCoroutine(RobLabelAnim());
        }
        else
        {
            direnIndex.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The label starts at 1% size at the centre, grows to full size in 0.5 seconds, then moves to
    /// x -450 over another 0.5 seconds. The coroutine itself ends after one frame; the iAction
    /// sequence carries the motion.
    /// </summary>
    IEnumerator RobLabelAnim()
    {
        GameObject label = transform.Find("diren/diren").gameObject;
        label.SetActive(true);
        label.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

        label.transform.localPosition = new Vector3(0, 0, 0);
        iAction.AddActionWithCallback(label,
                                      new ActionSequence(
            new ActionScaleTo(0.5f, Vector3.one),
            new ActionMoveTo(0.5f, new Vector3(-450, 0, 0))),
                                      () => { }
        );
        yield return null;
    }

    /// <summary>
    /// Each section tests its own bit, so flags combine. m_FightTime is overwritten by every
    /// matching section in the order GoblinRun, BloodBar, FightSChedule, WorldBoss, JJCFight, so
    /// the last match wins. The final lines use m_FightTime, so a first call that includes none of
    /// these flags throws a NullReferenceException.
    /// </summary>
    public void ShowMode(BattleUIMode mode)
    {
        m_CurMode = mode;
        // 关卡第一天，右上角的菜单按钮隐藏掉
        if (Battle_Manager.DispManager.IsTreasureRound())      //是神秘关卡
        {
            m_BtnHoldOn.SetActive(false);
        }

        if (BattleDisp_Util.IsModePlunderReplay || BattleDisp_Util.IsModePveReplay)
        {
            m_BtnHoldOn.SetActive(false);
        }

        if(PlayerData.IsLogined && CampaignMain.m_CurWorldLevelRound != null)
        {
            // Rounds 110000 and 110001 hide both the hold-on button and the auto-fight button
            // group.
            if(CampaignMain.m_CurWorldLevelRound.ID == 110000 || CampaignMain.m_CurWorldLevelRound.ID == 110001)
            {
                m_BtnHoldOn.SetActive(false);
                m_BtnAutoFight.transform.parent.gameObject.SetActive(false);
            }
        }

        ////////金币和按钮
        if ((mode & BattleUIMode.GoldAndBtn) == BattleUIMode.GoldAndBtn)
        {
            m_uiGoblinTop.SetActive(true);
        }
        else
        {
            m_uiGoblinTop.SetActive(false);
        }

        ////////跑图
        if ((mode & BattleUIMode.GoblinRun) == BattleUIMode.GoblinRun)
        {
            // The Animation components are attached at runtime, using clips fetched from
            // UICommon's asset dictionary. Both objects start hidden, and PlayGoblinAnim shows
            // them in turn; the second clip is set to loop.
            m_uiGoblinRun.SetActive(true);
            //挂载动画
            Animation anim1 = transform.Find("faxiangubulin").gameObject.AddComponent<Animation>();
            anim1.clip = UICommon.GetAssetFromDict<AnimationClip>("Anim/UI_GoblinAnim_4_1") as AnimationClip;
            anim1.AddClip(anim1.clip, anim1.clip.name);
            anim1.playAutomatically = false;

            Animation anim2 = m_uiGoblinRun.transform.Find("taopao/taopaoi").gameObject.AddComponent<Animation>();
            anim2.clip = UICommon.GetAssetFromDict<AnimationClip>("Anim/UI_GoblinAnim_4_2") as AnimationClip;
            anim2.AddClip(anim2.clip, anim2.clip.name);
            anim2.playAutomatically = false;
            anim2.wrapMode = WrapMode.Loop;

            transform.Find("faxiangubulin").gameObject.SetActive(false);
            transform.Find("gebuling/gubuling/taopao/taopaoi").gameObject.SetActive(false);

            m_FightTime = m_LbTimeOut;

            PlayGoblinAnim();
        }
        else
        {
            m_uiGoblinRun.SetActive(false);
        }

        ////////血条
        if ((mode & BattleUIMode.BloodBar) == BattleUIMode.BloodBar)
        {
            m_uiBloodBar.SetActive(true);
			m_FightTime = m_LbTimeOut2;
        }

        //扩张模式
        if ((mode & BattleUIMode.FightSChedule) == BattleUIMode.FightSChedule)
        {
			m_uiFightSChedule.SetActive(true);
			m_FightTime = m_LbTimeOut3;
        }
		else{
			m_uiFightSChedule.SetActive (false);
		}
        
        if ((mode & BattleUIMode.WorldBoss) == BattleUIMode.WorldBoss)
        {
            m_uiBloodBar.SetActive(true);
            m_FightTime = m_LbTimeOut2;
            
            // World-boss mode draws HP with the five layered boss bars, so the plain red bar is
            // hidden.
            transform.Find("gebuling/xuetiao/hongxuetiao").gameObject.SetActive(false);
            
            transform.Find("xinjiaxiaoguo").gameObject.SetActive(true);
            m_ObjPass = transform.Find("xinjiaxiaoguo/xia").gameObject;
            m_ObjPass.transform.localPosition = new Vector3(-548, -42, 0);
            // Calling WorldBoss_SetWorldBossCurDamage(0) runs its overtake scan once, because 0
            // exceeds the initial -1. The lines below then set RankList[0] as the next player
            // whenever the rank list is not empty.
            WorldBoss_SetWorldBossCurDamage(0);
            WorldBoss_SetBossHP(0);
            
            // Rage level 0 hides the rage badge, while buff id 120116 still sets the badge icon
            // and its press tip.
            WorldBoss_SetWorldBossRage(0, 120116);
            
            SetBuffs(UI_WorldBoss.s_WorldBossBuffIDs);
            
            UISprite duanSp = transform.Find("xinjiaxiaoguo/shang/biaoqian_bg_FBarH").GetComponent<UISprite>();
            
            // With an empty rank list there is nobody to overtake, so the next-player widgets are
            // hidden and the banner shifts to x -226.
            if (UI_WorldBoss.WorldBossInfo.RankList.Length > 0)
            {
                WorldBoss_SetNextPlayer(UI_WorldBoss.WorldBossInfo.RankList[0].Leader,
                                        UI_WorldBoss.WorldBossInfo.RankList[0].Name, UI_WorldBoss.WorldBossInfo.RankList[0].Damage);
                duanSp.transform.localPosition = new Vector3(0, -7, 0);
            }
            else
            {
                transform.Find("xinjiaxiaoguo/shang/icon_bg").gameObject.SetActive(false);
                transform.Find("xinjiaxiaoguo/shang/iconLight").gameObject.SetActive(false);
                transform.Find("xinjiaxiaoguo/shang/mingzi").gameObject.SetActive(false);
                transform.Find("xinjiaxiaoguo/shang/shuzi").gameObject.SetActive(false);
                transform.Find("xinjiaxiaoguo/shang/chaoyue").gameObject.SetActive(false);
                transform.Find("xinjiaxiaoguo/shang/icon").gameObject.SetActive(false);
                duanSp.transform.localPosition = new Vector3(-226, -7, 0);
            }
        }
        else
        {
            SetBuffs(null);    
        }

        // Guild battle reuses the damage panel without a next-player target;
        // WorldBoss_SetWorldBossCurDamage skips its overtake logic outside world-boss mode.
        if ((mode & BattleUIMode.GuildBattle) == BattleUIMode.GuildBattle)
        {
            transform.Find("xinjiaxiaoguo").gameObject.SetActive(true);
            m_ObjPass = transform.Find("xinjiaxiaoguo/xia").gameObject;
            m_ObjPass.transform.localPosition = new Vector3(-548, -42, 0);
            WorldBoss_SetWorldBossCurDamage(0);

            UISprite duanSp = transform.Find("xinjiaxiaoguo/shang/biaoqian_bg_FBarH").GetComponent<UISprite>();
            duanSp.transform.localPosition = new Vector3(-226, -7, 0);

            transform.Find("xinjiaxiaoguo/shang/icon_bg").gameObject.SetActive(false);
            transform.Find("xinjiaxiaoguo/shang/iconLight").gameObject.SetActive(false);
            transform.Find("xinjiaxiaoguo/shang/mingzi").gameObject.SetActive(false);
            transform.Find("xinjiaxiaoguo/shang/shuzi").gameObject.SetActive(false);
            transform.Find("xinjiaxiaoguo/shang/chaoyue").gameObject.SetActive(false);
            transform.Find("xinjiaxiaoguo/shang/icon").gameObject.SetActive(false);
        }

        ///////////竞技场战斗
        if ((mode & BattleUIMode.JJCFight) == BattleUIMode.JJCFight)
        {
            // 记录之前战斗速度
            m_AutoFightFlag = Battle_Manager.IsAutoBattle ? 1 : 0;

            // Auto fight is forced and the auto button is disabled below, with the lock icon and a
            // clickable mask shown over the button area.
            setAutoFight(true);
            m_BtnHoldOn.SetActive(false);
            
            m_uiJJC.SetActive(true);
            m_FightTime = m_LbTimeOut4;
            
            // 点击遮罩，需要注册事件
            GameObject objMask = transform.Find ("zidong/zhezhao").gameObject;
            // A 100 by 100 collider makes the mask clickable; it also gets its own UIPanel and a
            // depth from UIManager.SetDepth.
            BoxCollider clMask = objMask.AddComponent<BoxCollider>();
            clMask.size = new Vector3(100, 100, 1);
            objMask.SetActive(true);
            UIEventListener.Get(objMask).onClick = OnClick;

            if (objMask.GetComponent<UIPanel>() == null)
            {
                objMask.AddComponent<UIPanel>();
            }
            UIManager.SetDepth(objMask);

            transform.Find ("zidong/suo").gameObject.SetActive (true);
            m_BtnAutoFight.GetComponent<UIButton>().isEnabled = false;

            UILabel lblPlay = transform.Find("gebuling/JJCzhandou/buofang/duihuani_lbl").GetComponent<UILabel>();
            NGuiHelper.SetLabelFont (lblPlay, 1, Color.black, "FZHTJW");

            setBtnReplayEnable (false);

            // The back button appears only while no battle result is stored.
            if (PlayerData.CurPVPBattleResult == null)
            {
                setBtnBackEnable (true);
            }
            else
            {
                setBtnBackEnable (false);
            }

            UISprite spVs = transform.Find("gebuling/JJCzhandou/VS").GetComponent <UISprite>();
            
            if(m_PanelVS == null)
            {
                m_PanelVS = spVs.gameObject.AddComponent<UIPanel>();
            }
            
            // The green player bar is pivoted right and clipped by a 380-wide soft-clip panel at
            // offset -220; the red enemy bar mirrors it with a left pivot and offset 220. Both
            // offsets equal the full-HP targets that setJJCHP(1, 1) produces below, so nothing
            // slides at the start.
            UISprite spGreen = transform.Find("gebuling/JJCzhandou/lvse_xuetiao").GetComponent <UISprite>();
            spGreen.pivot = UIWidget.Pivot.Right;
            
            if(m_GreenBar == null)
            {
                m_GreenBar = spGreen.gameObject.AddComponent<UIPanel>();
            }
            
            m_GreenBar.clipping = UIDrawCall.Clipping.SoftClip;
            m_GreenBar.depth = spGreen.depth;
            m_GreenBar.clipOffset = new Vector2(-220, 0);
            m_GreenBar.clipRange = new Vector4(0, 0, 380, 200);
            UIManager.SetDepth(spGreen.gameObject);

            UISprite spRed = transform.Find ("gebuling/JJCzhandou/hong_xuetiao").GetComponent <UISprite>();
            spRed.pivot = UIWidget.Pivot.Left;

            if(m_RedBar == null)
            {
                m_RedBar = spRed.gameObject.AddComponent<UIPanel>();
            }

            m_RedBar.clipping = UIDrawCall.Clipping.SoftClip;
            m_RedBar.depth = spRed.depth;
            m_RedBar.clipOffset = new Vector2(220, 0);
            m_RedBar.clipRange = new Vector4(0, 0, 380, 200);
            UIManager.SetDepth(spRed.gameObject);

            UIManager.SetDepth(spVs.gameObject);

            GameObject objGrey = transform.Find("gebuling/JJCzhandou/buofang/grey").gameObject;
            if( objGrey.GetComponent<UIPanel>() == null)
            {
                objGrey.AddComponent<UIPanel>();
            }
            UIManager.SetDepth(objGrey);
            
            // The replay and back-button parents get their own panels so that UIManager.SetDepth
            // can layer them.
            UIPanel panel = m_BtnReplay.transform.parent.gameObject.AddComponent<UIPanel>();

            UIManager.SetDepth(panel.gameObject);

            panel = m_BtnJJCBack.transform.parent.gameObject.AddComponent<UIPanel>();

            UIManager.SetDepth(panel.gameObject);

            setJJCHP(1, 1);
        }
        else
        {
            // Outside arena mode, the arena panel, the back group and the lock icon are hidden.
            m_uiJJC.SetActive(false);
            setBtnBackEnable(false);

            transform.Find("zidong/suo").gameObject.SetActive(false);
        }

        // 偷夺界面设置为收缩框，该界面的战斗速度不能设置
        if (BattleDisp_Util.IsModePveReplay)
        {
            // PvE replay also forces auto fight behind the lock, but it shows the back button and
            // hides the gold and box bar.
            setAutoFight(true);
            transform.Find("zidong/suo").gameObject.SetActive(true);
            m_BtnAutoFight.GetComponent<UIButton>().isEnabled = false;

			setBtnBackEnable(true);
            m_uiGoblinTop.SetActive(false);
        }
        
        //重置
        m_FightTime.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_FightTime.text = GameData.GetLocalText("UI_BattleItem","ActionTimesZero");
    }

    /// <summary>
    /// Re-layers the arena panels relative to this HUD's own panel each time it is enabled: the VS
    /// panel two above, both bars one above. The mode check skips this until ShowMode has created
    /// those panels, including the first enable, which runs before ShowMode.
    /// </summary>
    void OnEnable()
    {
        if ((m_CurMode & BattleUIMode.JJCFight) == BattleUIMode.JJCFight)
        {
            UIPanel panel = this.GetComponent<UIPanel>();
            m_PanelVS.depth = panel.depth + 2;
            m_GreenBar.depth = panel.depth + 1;
            m_RedBar.depth = panel.depth + 1;
        }
    }

    //// 设置自动打
    public void setAutoFight(bool _type)
    {
        // Updates Battle_Manager, swaps the auto and manual buttons, saves "1" or "0", then picks
        // a speed. In auto mode it uses triple when the saved speed is the string "3" and double
        // otherwise; in manual mode it always uses normal. Triple still has to pass the level and
        // VIP check in setFightSpeed.
        Battle_Manager.IsAutoBattle = _type;

        m_BtnAutoFight.SetActive(_type);
        m_BtnHandFight.SetActive(!_type);

        if (_type)
        {
            GameSetting.SetValue("BattleSpeed", "IsAutoBattle", "1");
        }
        else
        {
            GameSetting.SetValue("BattleSpeed", "IsAutoBattle", "0");
        }

        if (_type)
        {
            string speed = GameSetting.GetValue("BattleSpeed", "BattleSpeed");
            if (speed != null && speed.Equals ("3"))
            {
                setFightSpeed (BattleSpeed.Triple);
            }
            else
            {
                setFightSpeed (BattleSpeed.Double);
            }
            
        }
        else
        {
            setFightSpeed (BattleSpeed.Normal);
        }
    }

    /// <summary>
    /// Toggles the parent group of the arena back button, not the button itself.
    /// </summary>
    public void setBtnBackEnable(bool _type)
    {
        m_BtnJJCBack.transform.parent.gameObject.SetActive(_type);
    }
    public void setBtnReplayEnable(bool _type)
    {
        GameObject objReplay = transform.Find("gebuling/JJCzhandou/buofang").gameObject;
        
        objReplay.SetActive (_type);
    }

    /// <summary>
    /// Shows either the baoyu_icon or the baoxiang icon, never both.
    /// </summary>
    public void setShowGemOrBox(bool flag)
    {
        transform.Find("gebuling/gubulingtop/baoxiang/baoyu_icon").gameObject.SetActive(flag);
        transform.Find("gebuling/gubulingtop/baoxiang/baoxiang").gameObject.SetActive(!flag);
    }

    /// <summary>
    /// Maps remaining-HP fractions to clip offsets for the two arena bars. Values above 1 are
    /// clamped to 1; values below 0 are not clamped. Example: scale1 of 1, 0.5 and 0 give -220, 0
    /// and 220 for the player, and scale2 of 1 and 0 give 220 and -220 for the enemy.
    /// </summary>
    public void setJJCHP(float scale1, float scale2)
    {
        scale1 = scale1 > 1 ? 1 : scale1;
        scale2 = scale2 > 1 ? 1 : scale2;

        m_JJCHpPlayer = 220 - 440 * scale1;
        m_JJCHpEnemey = -220 + 440 * scale2;
    }

    private void setJJCLabel()
    {
        NTM_PvpBattleResult battleInfo = PlayerData.CurPVPBattle;

        NTM_LineUp lu1 = NGuiHelper.GetMainRole(battleInfo.Attacker.lineup);
        NTM_LineUp lu2 = NGuiHelper.GetMainRole(battleInfo.Defender.lineup);

        setPvpNameAndLevel(battleInfo.AttackerName, lu1.level, battleInfo.DefenderName, lu2.level);
     
        UILabel lbl1 = m_uiJJC.transform.Find ("zhandouli1/zhanli").GetComponent<UILabel>();
        lbl1.text = HeroWrapper.GetTargetCombatPower (battleInfo.Attacker.lineup, battleInfo.Attacker.Pets,
                                                      UI_HeroCollectMain.ConvertNetDataToLocalData (battleInfo.Attacker.Tags), battleInfo.Attacker.ActiveStar, 
                                                      GlobalTools.ConvDicToDic<int> (battleInfo.Attacker.TagStar)).ToString();
        
        UILabel lbl2 = m_uiJJC.transform.Find ("zhandouli2/zhanli").GetComponent<UILabel>();
        lbl2.text = HeroWrapper.GetTargetCombatPower (battleInfo.Defender.lineup, battleInfo.Defender.Pets,
                                                      UI_HeroCollectMain.ConvertNetDataToLocalData (battleInfo.Defender.Tags), battleInfo.Defender.ActiveStar, 
                                                      GlobalTools.ConvDicToDic<int> (battleInfo.Defender.TagStar)).ToString();
        
    }

    // 设置复仇关卡的自身战力
    public void setRobFightPoint(NTM_LineUp[] hero, NTM_LineUp[] hero2, NTM_Pet[] pets1, NTM_Pet[] pets2)
    {
        // The left label shows the player's own team power from HeroWrapper; the right label shows
        // the power computed from hero2 and pets2.
        UILabel lbl1 = m_uiJJC.transform.Find ("zhandouli1/zhanli").GetComponent<UILabel>();
        lbl1.text = HeroWrapper.GetTeamCombatPower(false).ToString(); 
        
        UILabel lbl2 = m_uiJJC.transform.Find ("zhandouli2/zhanli").GetComponent<UILabel>();
        lbl2.text = HeroWrapper.GetTargetCombatPower (hero2, pets2).ToString();
    }

    public void setBossName(string Name, int lv)
    {
        //世界boss：圣诞老人 Lv.100
        UILabel nameLable = transform.Find ("gebuling/xuetiao/bossming").GetComponent<UILabel>();
        nameLable.pivot = UIWidget.Pivot.Left;
        nameLable.text = Name + "  Lv." + lv;
    }

    /// <summary>
    /// Triple speed is allowed when the player level reaches LimitGameSpeed[0] or the VIP level
    /// reaches LimitGameSpeed[1]. Otherwise it returns false and, if isShowTips is set, shows a
    /// hint formatted with both thresholds.
    /// </summary>
    private bool CheckSpeedCondition(bool isShowTips)
    {
        if(HeroWrapper.Player.level >= GameConfig.LimitGameSpeed[0])
        {
            return true;
        }
        
        if(PlayerData.VipLevel >= GameConfig.LimitGameSpeed[1])
        {
            return true;
        }
        if(isShowTips)
        {
            // “您等级或vip等级不足，只能开启2倍速”
            UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_BattleItem", "GameSpeedCondition"), GameConfig.LimitGameSpeed[0], GameConfig.LimitGameSpeed[1]));    
        }
        
        return false;
    }
    
    /// <summary>
    /// Shows only the button for the chosen speed. Triple and double are saved as the enum's
    /// integer value; normal is applied but not saved, so the stored speed keeps the last fast
    /// choice for setAutoFight to read. A refused triple recurses once with Double and isShow
    /// false, so the player sees the condition hint but no speed-change message.
    /// </summary>
    public void setFightSpeed(BattleSpeed Speed, bool isShow = false)
    {
        if(Speed == BattleSpeed.Triple)
        {
            if( CheckSpeedCondition(true) == true)
            {
                m_BattleSpeed = BattleSpeed.Triple;
                m_BtnSpeedTriple.gameObject.SetActive(true);
                m_BtnSpeedDouble.gameObject.SetActive(false);
                m_BtnSpeedNormal.gameObject.SetActive(false);
                if(isShow)
                {
                    UI_Tips.MessageHint(null,string.Format(GameData.GetLocalText("UI_BattleItem","SpeedChange"),"3"));
                }
                
                //存储
                GameSetting.SetValue("BattleSpeed", "BattleSpeed", ((int)m_BattleSpeed).ToString());
            }
            else{
                setFightSpeed(BattleSpeed.Double);
            }
            
        }
        else if(Speed == BattleSpeed.Double)
        {
            m_BattleSpeed = BattleSpeed.Double;
            m_BtnSpeedDouble.gameObject.SetActive(true);
            m_BtnSpeedTriple.gameObject.SetActive(false);
            m_BtnSpeedNormal.gameObject.SetActive(false);
        	if(isShow)
            {
                UI_Tips.MessageHint(null,string.Format(GameData.GetLocalText("UI_BattleItem","SpeedChange"),"2"));
            }
            
            //存储
            GameSetting.SetValue("BattleSpeed", "BattleSpeed", ((int)m_BattleSpeed).ToString());
        }
        else if(Speed == BattleSpeed.Normal)
        {
            m_BattleSpeed = BattleSpeed.Normal;
            m_BtnSpeedNormal.gameObject.SetActive(true);
            m_BtnSpeedTriple.gameObject.SetActive(false);
            m_BtnSpeedDouble.gameObject.SetActive(false);
        }

        // When DispManager is null, only the buttons and the saved setting change.
        if (Battle_Manager.DispManager != null)
        {
            Battle_Manager.DispManager.SpeedTypeBtnFast = m_BattleSpeed;
            Battle_Manager.DispManager.UpdateGameSpeed();
        }
    }

    /// <summary>
    /// Uses the UILabel on the "baoxiang" group itself, makes the group visible and shows the name
    /// there.
    /// </summary>
    public void setRobGoldEnemyName(string name)
    {
        UILabel goldEnemy = transform.Find("baoxiang").GetComponent<UILabel>();
        goldEnemy.gameObject.SetActive(true);
        goldEnemy.text = name;
    }

    /// <summary>
    /// Stores the total, shows it, pops both the number and the coin icon, and returns the new
    /// total. Example: with curGold at 120, addGold(30) shows 150 and returns 150.
    /// </summary>
    public int setGold(int gold)
    {
        curGold = gold;
        m_LbGold.text = gold.ToString();

        AddAnim(m_LbGold.gameObject);
        AddAnim(m_LbGold.transform.parent.Find("money").gameObject);

        return curGold;
    }

    public int addGold(int gold)
    {
        return setGold(curGold + gold);
    }

    /// <summary>
    /// Works like setGold but for boxes, popping the number and both box icons, since
    /// setShowGemOrBox decides which icon is visible.
    /// </summary>
    public int setBox(int box)
    {
        curBox = box;
        m_LbBox.text = box.ToString();

        AddAnim(m_LbBox.gameObject);
        AddAnim(m_LbBox.transform.parent.Find("baoyu_icon").gameObject);
        AddAnim(m_LbBox.transform.parent.Find("baoxiang").gameObject);
        
        return box;
    }

    public int addBox(int box)
    {
        return setBox(curBox + box);
    }

    /// <summary>
    /// ClearAction runs first so that a quick second update restarts the 0.3-second pop from 1.3
    /// down to 1 instead of stacking scale actions.
    /// </summary>
    void AddAnim(GameObject obj)
    {
        iAction.ClearAction(obj.gameObject,false);
        obj.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);

        iAction.AddAction(obj.gameObject, new ActionScaleTo(0.3f, Vector3.one));
    }

    /// <summary>
    /// Writes the same text to the goblin-run, blood-bar and schedule countdown labels; the arena
    /// countdown is reached through getTimeLabel when arena mode picked it.
    /// </summary>
    public void setTimeOut(string time)
    {
        m_LbTimeOut.text = time;
        m_LbTimeOut3.text = time;
        m_LbTimeOut2.text = time;
    }

    public void setFightTime(string times)
    {
        m_LbFightTime.text = times;
    }

	public UILabel getTimeLabel()
	{
		return m_FightTime;
	}

    /// <summary>
    /// In world-boss mode hp counts down from hpMax, so hpMax - hp is the damage passed to the
    /// damage label and to the boss layers.
    /// </summary>
    public void setBloodBar(int hp, int hpMax, int EveryHP = -1)
    {
        if ((m_CurMode & BattleUIMode.WorldBoss) == BattleUIMode.WorldBoss)
        {
            int cur = hpMax - hp;
            WorldBoss_SetWorldBossCurDamage(cur);
            WorldBoss_SetBossHP(cur);
        }
        else
        {
            // With EveryHP above 0, the bar is split into segments of EveryHP. Integer division
            // gives the count of full segments, shown as "x" plus that count. The front sprite
            // takes its look from bossxuetiao (count % 5 + 1), and the back sprite takes it from
            // the previous layer.
            if (EveryHP > 0)
            {
                //按怪物总数计算比例
                m_TarIndex = Mathf.FloorToInt(hp / EveryHP);
                m_CurIndex = Mathf.FloorToInt(hp / EveryHP); //显示的总数
                if (!m_HpCnt.gameObject.activeInHierarchy)
                {
                    m_HpCnt.gameObject.SetActive(true);
                }
                m_HpCnt.text = "x" + m_TarIndex;
                m_BloodBar1.spriteName =
                    transform.Find("gebuling/xuetiao/bossxuetiao" + (m_CurIndex % 5 + 1).ToString()).GetComponent<UISprite>().spriteName;
                if (m_CurIndex > 0)
                {
                    m_BloodBar3.spriteName =
                        transform.Find("gebuling/xuetiao/bossxuetiao" + ((m_CurIndex - 1) % 5 + 1).ToString()).GetComponent<UISprite>().spriteName;
                }
                else
                {
                    // With zero full segments there is no layer behind, so the white bar and the
                    // counter are hidden.
                    m_BloodBar3.gameObject.SetActive(false);
                    m_HpCnt.gameObject.SetActive(false);
                }

                // The front width is the remainder's share of 265. Example: hp 2350 and EveryHP
                // 1000 give "x2", front look from bossxuetiao3, back from bossxuetiao2, and width
                // 0.35 × 265 = 92.75.
                float radio = (hp % EveryHP) / (float) EveryHP;
                NGuiHelper.SetSpriteWidth(m_BloodBar1, radio * 265f, 30);
            }
            else
            {
                // Plain mode sets the red bar straight to hp / hpMax of 265, floored at 0, and
                // stores the same width as the target the white bar trails in Update. Example:
                // 1000 of 4000 gives 66.25.
                float radio = Math.Max(hp / (float) hpMax, 0);
                NGuiHelper.SetSpriteWidth(m_BloodBar1, radio * 265f, 30);
                m_HPTarget = radio * 265f;
            }
        }
    }

    /// <summary>
    /// Converts the gold label's UI position to a 3D point at depth z through
    /// Battle_Manager.ConvPosUITo3d.
    /// </summary>
    public Vector3 getGoldPos(float z)
    {
        return Battle_Manager.ConvPosUITo3d(m_LbGold.transform.position, z);
    }

    public Vector3 getBoxPos(float z)
    {
        return Battle_Manager.ConvPosUITo3d(m_LbBox.transform.position, z);
    }

    IEnumerator HideAnim(GameObject obj)
    {
        while (obj.animation.isPlaying)
        {
            yield return null;
        }
        obj.SetActive(false);
    }

    /// <summary>
    /// Moves the top group up by 300 and the bottom group down by 300. Because mIsMove starts true,
    /// FadeOut does nothing until FadeIn has run once.
    /// </summary>
    public void FadeOut()
    {
        if (!mIsMove)
        {
            mIsMove = true;
            //上来也放到下面来
            iAction.AddAction(m_TopItems, new ActionMoveBy(1*0.5f, new Vector3(0, 300, 0)));
            
            iAction.AddAction(transform.Find("zidong").gameObject, new ActionMoveBy(1*0.5f, new Vector3(0, -300, 0)));
        }
    }

    /// <summary>
    /// Uses MoveTo with the positions saved in Start rather than MoveBy, so the bars land on their
    /// resting spots whatever offset they had.
    /// </summary>
    public void FadeIn()
    {
        if (mIsMove)
        {
            mIsMove = false;
            iAction.AddAction(m_TopItems.gameObject, new ActionMoveTo(1*0.5f, m_Top));
            iAction.AddAction(transform.Find("zidong").gameObject, new ActionMoveTo(1*0.5f, m_Bottom));
        }
    }

    IEnumerator createPlayScoreAnim(UIWidget node, float duration, int oldNum, int newNum, int times, Vector3 scale_origin, Vector3 nodePos)
    {
        float time = 0f;
        float scale_delta = 0f;
        float posy_origin = nodePos.y;
        float posy_delta = 0f;
        
        float oldDeltaRatio = 1f;
        int seTimes = 0;
        
        float curTime = Time.realtimeSinceStartup;
        while (true)
        {
            time = Time.realtimeSinceStartup - curTime;
            yield return 1;
            
            // 0-1
            float timeRatio = Mathf.Min(time / duration, 1f);    // 实时时间的百分比
            float deltaRatio = timeRatio * times;    // 实际已执行次数
            deltaRatio -= Mathf.Floor(deltaRatio);      // 完成的相应百分比
            //0-0.5 正常变化， 0.5-1 缩放变化
            if (deltaRatio < 0.5)
            {
                scale_delta = 1f * deltaRatio;
            }
            else
            {
                scale_delta = 1f * (1 - deltaRatio);
            }
            
            posy_delta = (0.25f - (deltaRatio - 0.5f) * (deltaRatio - 0.5f)) * 50;      // 放大缩小2次必须，作过多变动了最后要还原到原有值
            
            if (seTimes < times && oldDeltaRatio >= 0.5f && deltaRatio < 0.5f)
            {
                seTimes++;
                
            }
            oldDeltaRatio = deltaRatio;
            
            // 显示值
            int num = Mathf.FloorToInt(oldNum * (1 - timeRatio) + newNum * timeRatio);
            
            node.transform.localScale = scale_origin * (1 + scale_delta);
            Vector3 _pos = node.transform.localPosition;
            _pos.y = posy_origin + posy_delta;
            node.transform.localPosition = _pos;
            node.GetComponent<UILabel>().text = num.ToString();
            if (time >= duration)
            {
                node.transform.localScale = scale_origin;
                _pos = node.transform.localPosition;
                _pos.y = posy_origin;
                node.transform.localPosition = _pos;
                break;
            }
        }
    }
    /// <summary>
    /// Shows one icon for each state that has a 2D icon. A state counts when its table row exists
    /// and Icon_2D[0] is not the text "null", and the icon name is Icon_2D[1]. Shown icons fill the
    /// pool in order, and the template is cloned only when the pool is too short. Leftover pool
    /// entries are hidden, and a null list hides them all.
    /// </summary>
    public void UpdateHeroStates(List<string> stateList)
    {
        int iSeq = 0;
        if (stateList != null)
        {
            for (int i = 0; i < stateList.Count; i ++)
            {
                tbl_AbnormalStateInfo tbl = GameData.GetAbnormalStateInfo (stateList [i]);
                string sIconName = (tbl != null && tbl.Icon_2D [0] != "null") ? tbl.Icon_2D [1] : string.Empty;
                if (sIconName != string.Empty)
                {
                    iSeq++;
                    
                    int index = iSeq - 1;
                    GameObject obj = null;
                    
                    if (iSeq > m_StateIcons.Count)
                    {	
                        obj = (GameObject)GameObject.Instantiate(m_StateIconOrigin);
                        obj.name = m_StateIconOrigin.name + "_" + sIconName;
                        obj.transform.parent = m_StateIconOrigin.transform.parent;
                        obj.transform.localRotation = Quaternion.identity;
                        obj.transform.localScale = Vector3.one;
                        obj.transform.localPosition = m_StateIconOrigin.transform.localPosition;
                        m_StateIcons.Add(obj);
                        
                        // New clones are laid out six per row, 29 units apart across and 30 units
                        // down per row. Example: the eighth icon, index 7, lands in row 1, column
                        // 1, at offset (29, -30).
                        int rowCount = index / 6;
                        int colCount = index % 6;
                        
                        obj.transform.localPosition += new Vector3(colCount * 29, rowCount * -30, 0);
                    }
                    
                    obj = m_StateIcons[index];
                    obj.SetActive(true);
                    
                    UISprite icon = obj.GetComponent<UISprite>();
                    icon.spriteName = sIconName;
                }
            }
        }
        for (int i = iSeq; i < m_StateIcons.Count; i ++)
        {
            GameObject obj = m_StateIcons[i];
            obj.SetActive(false);
        }
    }
    
    /// <summary>
    /// The player's own side comes from PlayerData and HeroWrapper; only the opponent's name, level
    /// and power come from the arguments.
    /// </summary>
    public void setItemInfo(int level, String name, int fightPoint)
    {
        UILabel myName = m_uiJJC.transform.Find("wanjiamingzi").GetComponent<UILabel>();
        myName.text = PlayerData.NickName;
        
        UILabel myLevel = m_uiJJC.transform.Find("wanjiadengji").GetComponent<UILabel>();
        myLevel.text = "Lv." + HeroWrapper.Player.level;
        
        UILabel myFightPoint = m_uiJJC.transform.Find("wanjiazhanli").GetComponent<UILabel>();
        myFightPoint.text = HeroWrapper.GetTeamCombatPower(false).ToString();
        
        UILabel uname = m_uiJJC.transform.Find("duishoumingzi").GetComponent<UILabel>();
        uname.text = name;
        
        UILabel lev = m_uiJJC.transform.Find("duishoudengji").GetComponent<UILabel>();
        lev.text = "Lv." + level;
        
        UILabel fight = m_uiJJC.transform.Find("duishouzhanli").GetComponent<UILabel>();
        fight.text = fightPoint.ToString();
    }

    //初始化层数界面
    public void SetTowerMode(int floor)
    {
        // Swaps the gold and box bar for the tower star panel, shows the floor number, loads the
        // condition texts and tower info under floor + 300000, and hides all three stars. It must
        // run before SetTowerStarShow, which reads m_towerinfo and m_TowerConditions.
        GameObject obj = transform.Find("gebuling/xingshuxinxi").gameObject;
        obj.SetActive(true);
        transform.Find("gebuling/gubulingtop").gameObject.SetActive(false);

        UILabel lbl = obj.transform.Find("wuxianhuilang_sz").GetComponent<UILabel>();
        lbl.text = floor.ToString();

        m_TowerConditions = UI_EchoChromeMain.FindParamByID(floor + 300000); 
        for(int i=0; i<3; ++i)
        {
            GameObject star = m_StarCondition[i].transform.Find("star/star_pic").gameObject;
            star.SetActive(false);
        }
        m_towerinfo = GameData.FindTowersInfo (floor + 300000);
    }
    
    //设置星续显示
    public void SetTowerStarShow(int index, int cur, int total, bool AnimFlag, bool isShow = false)
    {
        // Without animation, the star simply follows isShow. With animation it acts only when
        // visibility changes and UI_BattleComboSkillItem.s_isAnimPlaying is true; a newly shown
        // star plays a sound, pops to 2x and back, and flies along a Bezier path, with every
        // duration multiplied by Time.timeScale.
        bool show = isShow;
        GameObject obj = m_StarCondition[index].transform.Find("star/star_pic").gameObject;
        if (!AnimFlag)
        { //非动画
            obj.SetActive(show);
        }
        else
        { //动画
            if (obj.activeInHierarchy != show)
            {
                if (!UI_BattleComboSkillItem.s_isAnimPlaying)
                {
                    ;//不播放
                }
                else
                {
                    obj.SetActive(show);
                    if (show == true)
                    { //显示
                        //播放显示动作
                        Tools.PlaySoundByObjPath("GetStar");
                        iAction.ClearAction(obj, false);
                        obj.transform.localPosition = new Vector3(750, -270, 0);
                        iAction.AddAction(obj,
                                          new ActionSequence(
                            new ActionScaleTo(0.2f * Time.timeScale, new Vector3(2,2,2)),
                            new ActionScaleTo(0.4f * Time.timeScale, Vector3.one)
                        )
                        );
                        iAction.AddActionWithCallback(obj,
                                                      new ActionBezierTo(0.6f * Time.timeScale, new Vector3(870, -70, 0), new Vector3(680, 0, 0), new Vector3(0, 0, 0)),
                                                      () => { }
                        );
                    }
                }
            }
        }
        
        UILabel lbl = m_StarCondition[index].transform.Find("tongguantiaojian_lbl").GetComponent<UILabel>();
        lbl.pivot = UIWidget.Pivot.Left;
        cur = Mathf.Min(cur, total);

        int starId;

        // Rows 0 and 1 read GetStar1 and GetStar2; any other index reads GetStar3. Only the first
        // id of each array is checked.
        if (index == 0)
        {
            starId = m_towerinfo.GetStar1[0];
        }
        else if (index == 1)
        {
            starId = m_towerinfo.GetStar2[0];
        }
        else
        {
            starId = m_towerinfo.GetStar3[0];
        }
        // The "(cur/total)" counter, with cur already capped at total, appears only when total
        // exceeds 1 and the id is neither 17 nor 7. Example: text "T" with cur 5 and total 3 gives
        // "T(3/3)".
        if (total > 1 && starId != 17 && starId != 7)
        {
            //显示（x/y）
            lbl.text = m_TowerConditions[index] + "(" + cur + "/" + total + ")";
        }
        else
        {   //不显示
            lbl.text = m_TowerConditions[index];
        }  
    }

    public void SetBtnHoldOnActive(bool flag)
    {
        m_BtnHoldOn.SetActive(flag);
    }

    /// <summary>
    /// Showing the tip hides the blood bar and the schedule panel; hiding the tip sets both active
    /// again.
    /// </summary>
    public void SetTipShow(bool Flag)
    {
        transform.Find("tishi").gameObject.SetActive(Flag);
        //如果tips显示，其他UIbattleItem元素先隐藏
        m_uiBloodBar.SetActive(!Flag);
        m_uiFightSChedule.SetActive(!Flag);
    }

    void WorldBoss_GetBossHPsAndSetEnable(bool isShow)
    {
        for (int i = 0; i < m_BossHPs.Count; ++i)
        {
            m_BossHPs[i].gameObject.SetActive(isShow);
        }
    }
    
    /// <summary>
    /// 设置世界boss血量上的怒气值
    /// </summary>
    public void WorldBoss_SetWorldBossRage(int lv, int buffID = -1)
    {
        // A positive buffID sets the badge icon and adds a 65 by 65 collider: pressing it shows a
        // tip, releasing hides the tip. A positive lv shows the badge with "x" plus lv, and 0 or
        // below hides it. WorldBoss_SetBossHP passes -1 here so that only the level changes.
        if (buffID > 0)
        {
            UISprite BuffPic = m_uiBloodBar.transform.Find("kuangbao/weizi").GetComponent<UISprite>();
            NGuiHelper.ChangeIconByLookID(BuffPic, buffID);
            
            BuffPic.gameObject.AddComponent<BoxCollider>().size = new Vector3(65, 65, 1);
            UIEventListener.Get(BuffPic.gameObject).onPress = (GameObject _obj, bool _flag) =>
            {
                if (_flag)
                {
                    TipsBgType arrow = TipsBgType.HorizontalTopRight;
                    Vector3 offset = new Vector3(27, 0, 0);
                    UI_CommonTips.ShowVerticalTips(BuffPic.gameObject, GameData.GetLocalText("UI_BattleItem", "WorldBossTips"), arrow, offset, 0);
                }
                else
                {
                    UI_CommonTips.OffTips();
                }
            };
        }
        if (lv > 0)
        {
            transform.Find("gebuling/xuetiao/kuangbao").gameObject.SetActive(true);
            UILabel lbl = m_uiBloodBar.transform.Find("kuangbao/wenzil").GetComponent<UILabel>();
            lbl.text = "x" + lv;
        }
        else
        {
            transform.Find("gebuling/xuetiao/kuangbao").gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Always updates the damage label, but the pop plays only when damage beats m_CurDamage. The
    /// overtake check that follows runs only in world-boss mode.
    /// </summary>
    public void WorldBoss_SetWorldBossCurDamage(int damage)
    {
        UILabel lbl = transform.Find("xinjiaxiaoguo/shang/shuzi_sz").GetComponent<UILabel>();
        lbl.text = damage.ToString();
        
        //动画
        if (damage > m_CurDamage)
        {
            m_CurDamage = damage;
            iAction.ClearAction(lbl.gameObject, false);
            lbl.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
            
            iAction.AddAction(lbl.gameObject, new ActionScaleTo(0.2f, Vector3.one));
        }
        
        //检测超越状态
        if ((m_CurMode & BattleUIMode.WorldBoss) == BattleUIMode.WorldBoss)
        {
            // Once damage exceeds the stored target's damage, that player gets the pass animation
            // when an id is set. The rank list is then scanned in list order for the first entry
            // with more damage, which becomes the new target. Example: a target at 5000 and damage
            // 5200 trigger the pass, then the scan picks the first entry above 5200. If there is
            // none, the target is cleared and its widgets are hidden.
            if (damage > m_NextPlayerDamage)
            {
                if (m_NextPlayerID > 0)
                {
                    WorldBoss_PassAnim(m_NextPlayerID, m_NextPlayerName, m_NextPlayerDamage);
                }
                //设置下一个超越玩家
                for (int i = 0; i < UI_WorldBoss.WorldBossInfo.RankList.Length; ++i)
                {
                    int Damage = UI_WorldBoss.WorldBossInfo.RankList[i].Damage;
                    if (Damage > damage)
                    {
                        WorldBoss_SetNextPlayer(UI_WorldBoss.WorldBossInfo.RankList[i].Leader,
                                                UI_WorldBoss.WorldBossInfo.RankList[i].Name, UI_WorldBoss.WorldBossInfo.RankList[i].Damage);
                        return;
                    }
                }
                
                //已经没有超越玩家
                m_NextPlayerID = -1;
                transform.Find("xinjiaxiaoguo/shang/icon_bg").gameObject.SetActive(false);
                transform.Find("xinjiaxiaoguo/shang/iconLight").gameObject.SetActive(false);
                transform.Find("xinjiaxiaoguo/shang/mingzi").gameObject.SetActive(false);
                transform.Find("xinjiaxiaoguo/shang/shuzi").gameObject.SetActive(false);
                transform.Find("xinjiaxiaoguo/shang/chaoyue").gameObject.SetActive(false);
                transform.Find("xinjiaxiaoguo/shang/icon").gameObject.SetActive(false);
                
                UISprite duanSp = transform.Find("xinjiaxiaoguo/shang/biaoqian_bg_FBarH").GetComponent<UISprite>();
                duanSp.transform.localPosition = new Vector3(-226, -7, 0);
            }
        }
    }
    
    /// <summary>
    /// Stores the target that the overtake check compares against, and fills its icon, name and
    /// damage widgets.
    /// </summary>
    public void WorldBoss_SetNextPlayer(int heroID, string name, int damage)
    {
        m_NextPlayerID = heroID;
        m_NextPlayerName = name;
        m_NextPlayerDamage = damage;
        
        UISprite pic = transform.Find("xinjiaxiaoguo/shang/icon").GetComponent<UISprite>();
        UILabel lbl1 = transform.Find("xinjiaxiaoguo/shang/mingzi").GetComponent<UILabel>();
        UILabel lbl2 = transform.Find("xinjiaxiaoguo/shang/shuzi").GetComponent<UILabel>();
        NGuiHelper.ChangeIconByID(pic, heroID, string.Empty, false, false);
        NGuiHelper.SetSpriteMask2(pic, "mask_MainUI");
        lbl1.text = name;
        lbl2.text = damage.ToString();
    }
    
    /// <summary>
    /// Only one copy runs at a time, so a pass that arrives while another is animating is dropped.
    /// The copy of m_ObjPass slides to (-48, -44) in 0.5 seconds, waits 1 second and moves 500
    /// units left; its callback then destroys it and clears the field so the next pass can start.
    /// </summary>
    public void WorldBoss_PassAnim(int heroID, string name, int damage)
    {
        if (m_WorldBossPassAnimObj != null)
        {
            return;
        }
        m_WorldBossPassAnimObj = NGuiHelper.CopyObj(m_ObjPass, heroID.ToString());
        m_WorldBossPassAnimObj.transform.localPosition = m_ObjPass.transform.localPosition;
        
        UISprite pic = m_WorldBossPassAnimObj.transform.Find("icon").GetComponent<UISprite>();
        UILabel lbl1 = m_WorldBossPassAnimObj.transform.Find("mingzi").GetComponent<UILabel>();
        UILabel lbl2 = m_WorldBossPassAnimObj.transform.Find("shuzi").GetComponent<UILabel>();
        NGuiHelper.ChangeIconByID(pic, heroID, string.Empty, false, false);
        NGuiHelper.SetSpriteMask2(pic, "mask_MainUI");
        lbl1.text = name;
        lbl2.text = damage.ToString();
        
        iAction.AddActionWithCallback(m_WorldBossPassAnimObj,
                                      new ActionSequence(
            new ActionMoveTo(0.5f, new Vector3(-48, -44, 0)),
            new ActionInterval(1f),
            new ActionMoveBy(0.5f, new Vector3(-500, 0, 0))),
                                      () => { Destroy(m_WorldBossPassAnimObj); m_WorldBossPassAnimObj = null; }
        );
    }
    
    /// <summary>
    /// Splits damage into rage segments of RageHP, which is the base value plus player level times
    /// the per-level increase; RageHP must be positive or the division throws. The segment count
    /// picks the front layer, count % 5, and the back layer, (count + 1) % 5, so the colours cycle.
    /// Example: RageHP 1000 and damage 2350 give front layer 2, back layer 3, and front width 0.65
    /// × 265 = 172.25.
    /// </summary>
    public void WorldBoss_SetBossHP(int damage)
    {
        BattleMain.Damage = damage;
        //传damage
        tbl_HeroInfo hero = HeroWrapper.FindHeroInfo(UI_WorldBoss.WorldBossInfo.BossInfo.BossID);
        int lv = HeroWrapper.Player.level;
        int RageHP = hero.RageHP + lv * hero.LvIncRageHP;
        int frontLayer = damage / RageHP % 5;
        int backLayer = (damage / RageHP + 1) % 5;
        UISprite backBar = m_BossHPs[backLayer];
        NGuiHelper.SetSpriteWidth(backBar, 265f, 30);
        
        float radio = Mathf.Max((RageHP - damage % RageHP) / (float)RageHP, 0);
        UISprite frontBar = m_BossHPs[frontLayer];
        NGuiHelper.SetSpriteWidth(frontBar, radio * 265f, 30);
        m_HPTarget = radio * 265f;
        
        // When the front layer changes, all layers are hidden and only the front and back ones are
        // shown, the front above the white bar and the back below it. The white bar resets to full
        // width so it trails from 265 within the new segment, and the rage badge shows the segment
        // count.
        if (m_HPIndex != frontLayer)
        {
            WorldBoss_GetBossHPsAndSetEnable(false);
            m_BossHPs[frontLayer].gameObject.SetActive(true);
            m_BossHPs[frontLayer].depth = m_BloodBar3.depth + 1;
            
            m_BossHPs[backLayer].gameObject.SetActive(true);
            m_BossHPs[backLayer].depth = m_BloodBar3.depth - 1;
            
            m_HPIndex = frontLayer;
            NGuiHelper.SetSpriteWidth(m_BloodBar3, 265f, 30);
            
            WorldBoss_SetWorldBossRage(damage / RageHP, -1);
        }
    }
    
    /// <summary>
    /// Clones the hidden template once per buff id, spaced by the distance between cion_pos and the
    /// template. Example: a template at x 0 and cion_pos at x 55 put three buffs at 0, 55 and 110.
    /// A null list hides the buff group through SetBuffsBg(0).
    /// </summary>
    public void SetBuffs(List<int> BuffIDs)
    {
        if (BuffIDs != null)
        {
            GameObject Pic = transform.Find("xinjiaxiaoguo/jn/Buff_cion").gameObject;
            Pic.SetActive(false);
            float offset = transform.Find("xinjiaxiaoguo/jn/cion_pos").localPosition.x - Pic.transform.localPosition.x;
            for (int i = 0; i < BuffIDs.Count; ++i)
            {
                tbl_WorldBossBuff buff = GameData.GetWorldBossBuff(BuffIDs[i]);
                GameObject go = (GameObject)GameObject.Instantiate(Pic);
                go.transform.parent = Pic.transform.parent;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Pic.transform.localPosition + new Vector3(offset * i, 0);
                go.name = "buff" + buff.ID;
                go.SetActive(true);
                
                UISprite icon = go.transform.Find("jineng").GetComponent<UISprite>();
                NGuiHelper.ChangeIconByLookID(icon, buff.LookID);
            }
            
            SetBuffsBg(BuffIDs.Count);
        }
        else
        {
            SetBuffsBg(0);
        }
    }
    
    /// <summary>
    /// Widens the left-pivoted background to 15 plus 55 per buff, so 3 buffs give 180; a count of
    /// zero hides the whole group.
    /// </summary>
    void SetBuffsBg(int num)
    {
        UISprite sp = transform.Find("xinjiaxiaoguo/jn/bg_bottom").GetComponent<UISprite>();
        sp.pivot = UIWidget.Pivot.Left;
        if (num > 0)
        {
            sp.transform.parent.gameObject.SetActive(true);
            sp.SetDimensions(15 + 55 * num, sp.height);
        }
        else
        {
            sp.transform.parent.gameObject.SetActive(false);
        }
    }
}
