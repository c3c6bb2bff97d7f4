/*
 * Hosts the hero picker next to a formation screen: heroes are sorted, laid out as a two-column
 * grid inside a vertical scroll view, and ticked when they are in the team. SetFormation must
 * supply the formation and team list before InitHeroData or any refresh, since RefreshHeroIcon,
 * returnBack and ClickOpenAndClose read them. Clicks to add or remove a hero are passed to the
 * UI_Formation_Hero, which then calls SetHeroOnOrOff to update the tick. Recommended hero IDs set
 * through SetRecommendHeros drive both the sort order and the recommendation badge on each button.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class UI_HeroFormation : UI_RobGoldFormation
{
    /// <summary>
    /// Formation that receives on/off requests and decides which close or back path applies, from
    /// its formation type.
    /// </summary>
    protected UI_Formation_Hero m_Formation;
    private GameObject m_PanelParen;
    /// <summary>
    /// Hero IDs currently in the team, matched against button names to show the tick; must be
    /// non-null before RefreshHeroIcon runs.
    /// </summary>
    private List<int> m_TeamList;
    /// <summary>
    /// Remembered so ResetHeroData can rebuild with the same mercenary setting used by the last
    /// InitHeroData call.
    /// </summary>
    private bool m_IsNeedMercenary;
    private List<int> m_RecommendHeroIDs = new List<int>();
    
    /// <summary>
    /// Comparator for List.Sort: recommended heroes come first, then team members in a fixed slot
    /// order, then the rest by PlayerData.SortHero. A negative result puts a before b.
    /// </summary>
    int SortHero(NTM_Hero a, NTM_Hero b)
    {
        bool ainRecommend = m_RecommendHeroIDs.Contains(a.id);
        bool binRecommend = m_RecommendHeroIDs.Contains(b.id);
        if(binRecommend && !ainRecommend)
        {
            return 1;
        }
        else if(!binRecommend && ainRecommend)
        {
            return -1;
        }
        // The recommend flags are reused here to mean "is in PlayerData.Team".
        ainRecommend = PlayerData.Team.Contains(a.index);
        binRecommend =PlayerData.Team.Contains(b.index);
        var aFight = a.FightPower;
        var bFight = b.FightPower;
        // A team member always sorts ahead of a non-member; when only a is in the team, control
        // falls through to the final return -1.
        if(binRecommend && !ainRecommend)
        {
            return 1;
        }
        else if(binRecommend && ainRecommend)
        {
            int aIndex = PlayerData.Team.IndexOf(a.index);
            int bIndex = PlayerData.Team.IndexOf(b.index);
            // Team slots are remapped to a display rank, 0→5, 1→3, 2→1, 3→4, 4→2, 5→0, and the
            // lower rank sorts first, giving slot order 5, 2, 4, 1, 3, 0. For example, slot 5
            // (rank 0) beats slot 0 (rank 5). Slots above 5 keep their raw index.
            switch (aIndex)
            {
                case 0:
                    aIndex = 5;
                    break;
                case 1:
                    aIndex = 3;
                    break;
                case 2:
                    aIndex = 1;
                    break;
                case 3:
                    aIndex = 4;
                    break;
                case 4:
                    aIndex = 2;
                    break;
                case 5:
                    aIndex = 0;
                    break;
                default:
                    break;
            }
            switch (bIndex)
            {
                case 0:
                    bIndex = 5;
                    break;
                case 1:
                    bIndex = 3;
                    break;
                case 2:
                    bIndex = 1;
                    break;
                case 3:
                    bIndex = 4;
                    break;
                case 4:
                    bIndex = 2;
                    break;
                case 5:
                    bIndex = 0;
                    break;
                default:
                    break;
            }
            if (bIndex < aIndex)
            {
                return 1;
            }
            else if (bIndex == aIndex)
            {
                return 0;
            }
            return -1;

        }
        else if(!binRecommend && !ainRecommend)
        {
            return PlayerData.SortHero(a, b);
        }
        return -1;
    }
    /// <summary>
    /// Anchors the "fanhui" back button to the screen before base.Awake runs. It then moves the
    /// relationship group and job buttons under the "fang" panel so they follow it when it slides
    /// or hides.
    /// </summary>
    new void Awake()
    {
        List<UIAnchor> objs = new List<UIAnchor>();
        objs.Add(transform.Find("fanhui").GetComponent<UIAnchor>());
        UICommon.SetAnchorPosByScreen(objs, gameObject);
        base.Awake();
        m_Panel = transform.Find("fang").gameObject;
        m_Panel.SetActive(true);
        transform.Find("fanhui").gameObject.SetActive(false);
        transform.Find("shuoming").gameObject.SetActive(false);
        transform.Find("duiwuzuhe/dwzh_zu").localPosition = transform.Find("duiwuzuhe/pos").localPosition;
        transform.Find("duiwuzuhe").parent = m_Panel.transform;
        m_Panel.transform.Find("xingxi/ScrollView").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
        UIManager.SetDepth(m_Panel.transform.Find("xingxi/ScrollView").gameObject);

        transform.Find("zhiyebutton").parent = m_Panel.transform;
        for (int i = 0; i < m_JobBtnList.Count; ++i)
            m_JobBtnList[i].SetActive(true);
        // The formation type is set to HeroFormation only when no arena-defence or world-boss
        // formation is already open, so those screens keep their own type.
        if (!UIManager.UIExist<UI_Formation_ArenaDef>() && !UIManager.UIExist<UI_Formation_AttackWorldBoss>())
        {
            s_FormationType = FormationType.HeroFormation;
            
        }
        m_Panel.transform.localPosition = new Vector3(0f, 0f, 0f);
        UIEventListener.Get(transform.Find("fanhui/btn_fanhui").gameObject).onClick = delegate(GameObject _obj)
        {
            returnBack();            
        };
    }
    void Start()
    {
        NGuiHelper.NGuiRebindFont(transform, "Fonts/FZYHJT");
    }
    /// <summary>
    /// Also unwinds UI_BattleChooseLv3 when it is open, then closes according to the formation
    /// type. Types other than the three listed close nothing further.
    /// </summary>
    void returnBack()
    {
        if(UIManager.UIExist<UI_BattleChooseLv3>())
        {
            UIManager.GetBattleChooseUILv3().returnBack();
        }
        if (m_Formation.GetFormationType() == UI_PlayerInfo.PlayerInfoType.ArenaDef)
        {
            UIManager.DestroyFormationArenaDef();
        }
        else if (m_Formation.GetFormationType() == UI_PlayerInfo.PlayerInfoType.WorldBoss)
        {
            UIManager.DestroyFormation_AttackWorldBoss();
        }
        else if (m_Formation.GetFormationType() == UI_PlayerInfo.PlayerInfoType.HeroList)
        {
            UIManager.ReturnLastUI(this);
        }

    }
    void Update()
    {

        // The escape callback is registered again on every frame while this UI is alive.
        UIManager.SetEscapeCallback<UI_HeroFormation>(delegate()
        {
            returnBack();
        });

    }
    /// <summary>
    /// m_Panel is destroyed explicitly together with the hero-list formation.
    /// </summary>
    void OnDestroy()
    {
        Destroy(m_Panel);
        UIManager.DestroyFormationHeroList();
    }
    public void SetScrollViewDepth()
    {
        {
            UIManager.SetDepth(m_Panel.transform.Find("xingxi/ScrollView").gameObject);
        }
    }
    /// <summary>
    /// Rebuilds with the stored mercenary flag, then sorts again and re-lays out the grid.
    /// </summary>
    public void ResetHeroData()
    {
        InitHeroData(m_IsNeedMercenary);
        HeroWrapper.Heros.Sort(SortHero);
        RefreshHeroIcon();
    }
    public void InitHeroData( bool isNeedMercenary = false)
    {
        m_IsNeedMercenary = isNeedMercenary; 
        // Fight power is refreshed before the sort and before CreateHeroData runs.
        HeroWrapper.RefreshAllHeroFightPower();
        HeroWrapper.Heros.Sort(SortHero);
        CreateHeroData(isNeedMercenary);
        RefreshHeroIcon();
        int relationLv = 0;
        // A zero bonus hides the combat label and its icon. Otherwise the label resizes to fit and
        // shows the value with a plus sign, e.g. 3 becomes "+3".
        if (relationLv == 0)
        {
            m_GoRelationship.transform.Find("dwzh_zu/combat").gameObject.SetActive(false);
            m_GoRelationship.transform.Find("dwzh_zu/combat_pic").gameObject.SetActive(false);
        }
        else
        {
            m_GoRelationship.transform.Find("dwzh_zu/combat").gameObject.SetActive(true);
            m_GoRelationship.transform.Find("dwzh_zu/combat_pic").gameObject.SetActive(true);
            m_GoRelationship.transform.Find("dwzh_zu/combat").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
            m_GoRelationship.transform.Find("dwzh_zu/combat").GetComponent<UILabel>().text = "+" + relationLv.ToString();
        }
    }
    public void SetRecommendHeros(List<int> HeroIDs)
    {
        // Keeps the caller's list itself, not a copy, so later edits to it change both the sort
        // and the badges. Set it before InitHeroData for the recommended-first order to apply.
        m_RecommendHeroIDs = HeroIDs;
    }
    protected override void OpenRelationShip( GameObject go)
    {
        if (m_TeamList != null)
        {
            List<int> wrapperList = m_TeamList;
        }
    }
    protected override void RefreshHeroIcon()
    {
        // Resets the scroll to the top: the view is shifted by the clip offset, which is then
        // zeroed, so the visible area stays consistent.
        float _offsetY = m_Panel.transform.Find("xingxi/ScrollView").GetComponent<UIPanel>().clipOffset.y;
        m_Panel.transform.Find("xingxi/ScrollView").localPosition += new Vector3(0f, _offsetY, 0f);
        m_Panel.transform.Find("xingxi/ScrollView").GetComponent<UIPanel>().clipOffset = new Vector2(0f, 0f);
        // Three template cells give the grid geometry: ixingxi_wenzhi is the first cell, wenzhi1
        // is one row below and wenzhi2 is one column to the right. The offsets between them become
        // the row and column steps.
        Transform ixinxi = m_Panel.transform.Find("xingxi/ScrollView/ixingxi_wenzhi");
        ixinxi.gameObject.SetActive(false);
        Transform ixinxi1 = m_Panel.transform.Find("xingxi/ScrollView/ixingxi_wenzhi1");
        Transform ixinxi2 = m_Panel.transform.Find("xingxi/ScrollView/ixingxi_wenzhi2");
        ixinxi2.gameObject.SetActive(false);
        
        Vector3 valueOffsetUD = new Vector3(0,ixinxi1.localPosition.y - ixinxi.localPosition.y,0);
        Vector3 valueOffsetLR = new Vector3(ixinxi2.localPosition.x - ixinxi.localPosition.x, 0, 0);
        int j = 0;
        for (int i = 0; i < m_HeroBtnList.Count; ++i)
        {
            m_HeroBtnList[i].transform.Find("sanzheng").gameObject.SetActive(false);
            m_HeroBtnList[i].transform.Find("liangzheng").gameObject.SetActive(false);
            m_HeroBtnList[i].transform.Find("yizheng").gameObject.SetActive(false);
            m_HeroBtnList[i].transform.Find("duigou").gameObject.SetActive(false);
            m_HeroBtnList[i].transform.Find("mingzi").gameObject.SetActive(true);
            m_HeroBtnList[i].transform.Find("info").gameObject.SetActive(true);
            m_HeroBtnList[i].transform.Find("xingxing").gameObject.SetActive(true);
            // Button names hold hero IDs; int.Parse throws if a name is not numeric.
            if (m_RecommendHeroIDs.Contains(int.Parse(m_HeroBtnList[i].name)))
            {
                m_HeroBtnList[i].transform.Find("tuijian").gameObject.SetActive(true);
                m_HeroBtnList[i].transform.Find("tuijian/tuijian_zii").localRotation = Quaternion.Euler(new Vector3(0, 0, -45));
            }
            if (m_TeamList.Contains(int.Parse(m_HeroBtnList[i].name)))
            {
                m_HeroBtnList[i].transform.Find("duigou").gameObject.SetActive(true);
            }
            m_HeroBtnList[i].GetComponent<UIDragScrollView>().scrollView = m_Panel.transform.Find("xingxi/ScrollView").GetComponent<UIScrollView>();
            m_HeroBtnList[i].transform.parent = m_Panel.transform.Find("xingxi/ScrollView");
            m_HeroBtnList[i].transform.localScale = new Vector3(1f, 1f, 1f);
            m_HeroBtnList[i].SetActive(true);
            // The class filter passes every hero for All; otherwise it passes a hero whose Class
            // equals the mode's enum value minus one. Hidden heroes do not consume a grid slot,
            // because j advances only for shown ones.
            if (m_HeroClassMode == HeroClassMode.All ||
                HeroWrapper.FindHeroInfo(int.Parse(m_HeroBtnList[i].name)).Class == (int)m_HeroClassMode - 1)
            {
                m_HeroBtnList[i].SetActive(true);
                m_HeroBtnList[i].transform.Find("shoushang").gameObject.SetActive(false);
                m_HeroBtnList[i].transform.Find("mingzi").gameObject.SetActive(false);
                m_HeroBtnList[i].transform.Find("info").gameObject.SetActive(false);
                m_HeroBtnList[i].transform.Find("xingxing").gameObject.SetActive(false);
                m_HeroBtnList[i].transform.Find("mingzi").gameObject.SetActive(true);
                m_HeroBtnList[i].transform.Find("info").gameObject.SetActive(true);
                m_HeroBtnList[i].transform.Find("xingxing").gameObject.SetActive(true);
                // Two columns: j % 2 picks the column and j / 2 the row. For example, j = 3 gives
                // column 1, row 1, which is the origin plus one column step and one row step.
                m_HeroBtnList[i].transform.localPosition = ixinxi.localPosition + valueOffsetLR * (((j) % 2)) +
                                                           valueOffsetUD * (j / 2);
                j++;
            }

            else
            {
                m_HeroBtnList[i].SetActive(false);
            }
        }
        // The "point" cell is cloned from the wenzhi1 template only once, since later refreshes
        // find it under the same parent.
        if (ixinxi1.parent.Find("point") == null)
        {
            GameObject pointGo = Instantiate(ixinxi1.gameObject);
            pointGo.name = "point";
            pointGo.transform.parent = ixinxi1.parent;
            pointGo.transform.localScale = new Vector3(1f, 1f, 1f);
            pointGo.transform.localPosition = new Vector3(0, -226f, 0f);
            pointGo.SetActive(true);
        }
    }
    /// <summary>
    /// When CheckOpenOrClose is false, the panel is closed for the current formation type and the
    /// formation's state is reset. Otherwise only BattleChoose reopens it, sliding the panel in.
    /// </summary>
    public override void ClickOpenAndClose(GameObject obj, Action callback = null)
    {
        if (!CheckOpenOrClose())
        {
            if (m_Formation.GetFormationType() == UI_PlayerInfo.PlayerInfoType.HeroList
                || m_Formation.GetFormationType() == UI_PlayerInfo.PlayerInfoType.WorldBoss)
            {
                m_Formation.ClickOnClose();
                transform.Find("fang").localPosition = new Vector3(-920f, -28f, 0f);
                transform.Find("fang").gameObject.SetActive(false);
            }
            else if (m_Formation.GetFormationType() == UI_PlayerInfo.PlayerInfoType.BattleChoose
                || m_Formation.GetFormationType() == UI_PlayerInfo.PlayerInfoType.ArenaDef)
            {
                transform.Find("fang").gameObject.SetActive(false);
                transform.Find("fang").localPosition = new Vector3(-17f, -33f, 0f);
                Transform UI_BattleChooseLv3 = UIManager.GetCurtain().transform.Find("UI_BattleChooseLv3");
                if (UI_BattleChooseLv3 != null)
                {
                    // UI_BattleChooseLv3 slides 751 units left over 0.2 s, while its grayObj child
                    // moves the opposite way, so grayObj keeps its place on screen.
                    iAction.AddAction(UI_BattleChooseLv3.gameObject, new ActionMoveBy(0.2f, new Vector3(-751f, 0f, 0f)));
                    iAction.AddAction(UI_BattleChooseLv3.Find("grayObj").gameObject, new ActionMoveBy(0.2f, new Vector3(751f, 0f, 0f)));
                }
            }
            m_Formation.ResetState();
        }
        else
        {
            if (m_Formation.GetFormationType() == UI_PlayerInfo.PlayerInfoType.BattleChoose)
            {
                // The panel starts at x −17 and moves to x 170 over 0.1 s. The battle-choose
                // screen shifts 751 units right, reversing the closing move.
                transform.Find("fang").localPosition = new Vector3(-17f, -33f, 0f);
                transform.Find("fang").gameObject.SetActive(true);
                iAction.AddAction(transform.Find("fang").gameObject,
                    new ActionSequence(new ActionMoveTo(0.1f, new Vector3(170f, -33f, 0f)),
                        new ActionCallback(delegate()
                        {
                            transform.Find("fang").gameObject.SetActive(true);
                            transform.Find("fang").gameObject.SetActive(true);
                        })));
                Transform UI_BattleChooseLv3 = UIManager.GetCurtain().transform.Find("UI_BattleChooseLv3");
                if (UI_BattleChooseLv3 != null)
                {
                    iAction.AddAction(UI_BattleChooseLv3.gameObject, new ActionMoveBy(0.2f, new Vector3(751f, 0f, 0f)));
                    iAction.AddAction(UI_BattleChooseLv3.Find("grayObj").gameObject, new ActionMoveBy(0.2f, new Vector3(-751f, 0f, 0f)));
                }
            }            
            
        }
    }    
    protected override void BattleTeamOff( GameObject obj)
    {
        // The clicked object's name is parsed as the hero ID.
        m_Formation.HeroOffFormation(int.Parse(obj.name));
    }
    protected override void BattleTeamOn(int heroid)
    {
        m_Formation.PutHeroOnBattle(heroid);
    }
    public void SetFormation(UI_Formation_Hero uiFormation, List<int> teamList)
    {
        m_Formation = uiFormation;
        m_TeamList = teamList; 
    }
    /// <summary>
    /// Updates the tick on the first button whose name matches the ID; an unknown ID changes
    /// nothing.
    /// </summary>
    public void SetHeroOnOrOff(int id,bool isOn)
    {
        for (int i = 0; i < m_HeroBtnList.Count; ++i)
        {
            if(int.Parse(m_HeroBtnList[i].name)==id)
            {
                m_HeroBtnList[i].transform.Find("duigou").gameObject.SetActive(isOn);
                return;
            }
        }
    }
}
