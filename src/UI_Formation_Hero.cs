/*
 * Runs the hero formation screen: a six-slot 3D line-up where the player places, removes, swaps
 * and picks a leader for heroes, with side panels for the hero list and the combo skill view.
 * After creation a caller picks a mode (HeroListMode, SetFormationWithBattleChoose plus
 * ShowFormationWithBattleChoose, PlayerInfoMode, HeroMode or a SetFormationIn... layout), and
 * later clicks and model callbacks branch on the m_PlayerInfoType and shown team it sets. Team
 * edits pass through putModel and HeroOffFormation, which change the team ID list, write it back
 * through HeroWrapper, then refresh leader, models, tag badges, fight power and the side panels.
 * SendCmdHeroOnBattle compares team and leader with their backups and sends only what changed.
 * Guild mode swaps PlayerData's team for the stored guild team until OnDestroy swaps it back.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using System;
using PlayerInfoType = UI_PlayerInfo.PlayerInfoType;

/// <summary>
/// ui_ Editor of the formation of the hero
/// </summary>
public class UI_Formation_Hero : UI_Formation {

    /// <summary>
    /// 单例
    /// </summary>
    private static UI_Formation_Hero m_SelfHandle;

	/// <summary>
	/// 战力标签；
	/// </summary>
	protected GameObject m_PowerLbl;

    /// <summary>
    /// 战力背景标签；
    /// </summary>
    protected GameObject m_PowerBg;
	
	/// <summary>
	/// 战力图片；
	/// </summary>
	protected GameObject m_PowerPic;
	
	/// <summary>
	/// 武将阵法管理
	/// </summary>
	public UI_HeroFormation m_HeroPanel;
    /// <summary>
    /// 连携技面板
    /// </summary>
    protected UI_SkipComboSkill m_SkipComboSkillPanel;

    /// <summary>
    /// 关闭按钮；
    /// </summary>
    protected GameObject m_Close;

    /// <summary>
    /// ID of the hero waiting to be placed. PutHeroOnBattle and ShowFormationWithoutClose set it,
    /// and putModel reads it twice: for the LookID clash check against the other slots and as the
    /// value written into the chosen slot. It stays -1 until one of those setters runs.
    /// </summary>
    protected int m_CurHeroId = -1;

	/// <summary>
	/// 判断战斗类型 是否公会副本
	/// </summary>
	private bool m_IsGuild;
	
	/// <summary>
	/// 设置图标标签
	/// </summary>
	private List<List<int>> m_HeroTages = new List<List<int>>();
    /// <summary>
    /// Badge components cloned in Awake, kept in slot order. CheckHeroTag indexes this list with
    /// the same index it uses for PlayerData.Team, so it needs at least as many entries as the team
    /// has slots; Awake adds six.
    /// </summary>
    private List<Formation_HeroTag> m_ObjHeroTagList = new List<Formation_HeroTag>();
	
	/// <summary>
	/// 前面挡板面板修改前队伍
	/// </summary>
	private List<int> m_OldPveTeam;

    /// <summary>
    /// 前面挡板面板修改前队长
    /// </summary>
    private int m_OldPveLeader;

    private int m_oldpower;

    /// <summary>
    /// Resources for loading.
    /// </summary>
    /// <returns>Resource name list.</returns>
    public static List<string> GetResName()
    {
        // Starts from the base formation resource list and appends the rob-gold formation and
        // combo-skill lists, because this screen builds those panels too; OnDestroy releases the
        // same combined list, so both places stay in step through this one method.
        var _resList = UI_Formation.GetResName();
        _resList.AddRange(UI_RobGoldFormation.GetResName());
        _resList.AddRange(UI_SkipComboSkill.GetResName());
        
        
        return _resList;
    }


    
    /// <summary>
    /// Takes a hero off the team whether or not this screen is open; when it is open the full
    /// HeroOffFormation path runs, including its checks and refreshes.
    /// </summary>
    public static void PutHeroOffLine(int heroId)
    {
        // The live path ignores the bool that HeroOffFormation returns, so a refused removal
        // reaches the caller only as the on-screen hint shown inside HeroOffFormation.
        if (m_SelfHandle != null)
        {
            m_SelfHandle.HeroOffFormation(heroId);
        }
        else
        {
            // With no live instance the team list is edited directly: the first slot whose hero ID
            // matches is cleared to 0, with no leader update, model removal or server send.
            var _tempTeam = HeroWrapper.GetHeroTeam();
            for (var i = 0; i < _tempTeam.Count; i++)
            {
                // Entries of 0 or less mark empty slots and are skipped before any hero lookup is
                // made for them.
                if (_tempTeam[i] > 0)
                {
                    // GetHeroTeam holds hero indices rather than IDs, so each entry is resolved
                    // through GetHeroByIndex before its id is compared with heroId; putModel and
                    // HeroOffFormation work on the ID list from GetHeroTeamID instead.
                    if (HeroWrapper.GetHeroByIndex(_tempTeam[i]).id == heroId)
                    {
                        _tempTeam[i] = 0;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs once when the screen is created: resolves child objects, hides anniu, icon_wo and the
    /// close button, wires the four side-button backgrounds to BtnClick, shows the current team
    /// power and clones the six slot tag badges.
    /// </summary>
    void Awake()
    {
        // The singleton is set before base.Awake so PutHeroOffLine can reach this screen as soon
        // as it exists.
        m_SelfHandle = this;

        // The lookups after this call use inherited fields such as m_FormatPanel, m_FormatButton
        // and m_ComboSkillButton, so they come after base.Awake has run.
        base.Awake();
        transform.Find("zhengxiing").gameObject.SetActive(true);
		transform.Find("anniu").gameObject.SetActive(false);
        transform.Find("zhengxiing/icon_wo").gameObject.SetActive(false);
        m_Close = transform.Find("zhengxiing/guanbi").gameObject;
		
		m_FormatPanel.transform.Find("zheban1").gameObject.SetActive(true);
		
		m_PetButton = transform.Find("anniu/chongwu").gameObject;
        
        m_PowerLbl = transform.Find("zhengxiing/icon_wo/power_tag_lbl").gameObject;
        // ResizeFreely lets the power label widen as the number gets longer; SetFightPower sets
        // the same mode again before every text change.
        m_PowerLbl.GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        // Both backgrounds of each side button go to the same BtnClick handler, which tells the
        // four apart by comparing the clicked object with fresh Find results on every click.
        UIEventListener.Get(m_FormatButton.transform.Find("zhengxinganniu_bg").gameObject).onClick = BtnClick;
        UIEventListener.Get(m_FormatButton.transform.Find("zhengxinganniu_bg2").gameObject).onClick = BtnClick;
        UIEventListener.Get(m_ComboSkillButton.transform.Find("zj_bg").gameObject).onClick = BtnClick;
        UIEventListener.Get(m_ComboSkillButton.transform.Find("zj_bg2").gameObject).onClick = BtnClick;
        // The label starts with the player's own team power; mode setup methods that show another
        // team do not change it here.
        refreshFightPower();

        m_Close.SetActive(false);

        transform.Find("zhengxiing/bq_zu").gameObject.SetActive(true);
        // The template badge itself stays hidden so only its six copies can appear.
        var m_TagOb = transform.Find("zhengxiing/bq_zu/zfs_icon").gameObject;
        m_TagOb.SetActive(false);
        // Six tag badges are cloned from the hidden template, one per formation slot, placed at
        // pos1..pos6; CheckHeroTag indexes them by team slot.
        for (int i = 0; i < 6; i++)
        {
            var ob = NGuiHelper.CopyObj(m_TagOb, "obj" + i);
            ob.SetActive(false);
            ob.transform.localPosition = transform.Find("zhengxiing/bq_zu/pos" + (i + 1)).localPosition;
            // Each copy gets its own Formation_HeroTag component, and the list order is the slot
            // order CheckHeroTag relies on.
            m_ObjHeroTagList.Add(ob.AddComponent<Formation_HeroTag>());
        }
    }

    void Start()
    {
        // m_TouchObj is read only after base.Start, and the loop below needs at least six slot
        // objects in it.
        base.Start();
        // Each of the six slot touch objects gets its "jiahao" (empty slot) button routed to
        // BtnClick, which handles it like the formation button.
        for ( int i = 0; i < 6; ++i )
		{
			UIEventListener.Get(m_TouchObj[i].transform.Find("jiahao").gameObject).onClick = BtnClick;
		}
    }

    void Update()
    {

        // The escape callback is re-registered every frame, so the back key always returns to the
        // Lv3 battle-choose screen while that screen exists.
        UIManager.SetEscapeCallback<UI_Formation_Hero>(() =>
        {
            if (UIManager.UIExist<UI_BattleChooseLv3>())
            {
                UIManager.GetBattleChooseUILv3().returnBack();
            }
        });
        // The escape callback is registered before base.Update each frame.
        base.Update();

    }

    /// <summary>
    /// 获取副本的武将Buff
    /// </summary>
    /// <returns></returns>
    private List<int> GetStageBuffHeros()
    {
        // The current stage's static data supplies the BUFF array that both this method and
        // CheckHeroTag read.
        var _stage = StageWrapper.GetStageStatic();
        var _tags = new List<int>(); //副本buff表筛选后的效果值
        // Stage BUFF entries from index 2 onward are treated as hero tag values; the first two
        // entries are skipped here and in CheckHeroTag, so both must change together.
        for (int i = 2; i < _stage.BUFF.Length; i++)
        {
            _tags.Add(_stage.BUFF[i]);
        }

        var _heroIds = new List<int>();
        // Every owned hero in PlayerData.Heros is scanned, not only the team, so the
        // recommendation list can include heroes that are off the team.
        for (var i = 0; i < PlayerData.Heros.Count; i++)
        {
            var _hero = HeroWrapper.GetHeroInfoByIndex(PlayerData.Heros[i].index);
            for (var p = 0; p < _hero.Tag.Length; p++)
            {
                // A hero whose tags match more than one stage tag is added once per match, so the
                // returned list can hold duplicate IDs.
                if (_tags.Contains(_hero.Tag[p]))
                {
                    _heroIds.Add(_hero.ID);
                }
            }
        }
        return _heroIds;
    }

    /// <summary>
    /// Builds the hero list and combo skill panels under this screen; the combo panel starts
    /// hidden. Both are destroyed in OnDestroy.
    /// </summary>
    private void createPanel(Action callback = null)
    {
        // The shared hero-formation panel from UIManager is reparented under this screen and
        // shown; its fang child is hidden until a click or ShowFormation slides it in.
        m_HeroPanel = UIManager.GetHeroFormation();
        m_HeroPanel.transform.parent = transform;
        m_HeroPanel.gameObject.SetActive(true);

        // Recommended heroes are set before SetFormation and InitHeroData, passing the possibly
        // duplicated ID list from GetStageBuffHeros.
        m_HeroPanel.SetRecommendHeros(GetStageBuffHeros());

        m_HeroPanel.transform.Find("fang").gameObject.SetActive(false);
        // The panel receives this screen and the current team ID list, the same pair putModel and
        // HeroOffFormation pass again after each team change.
        m_HeroPanel.SetFormation(this, HeroWrapper.GetHeroTeamID());
        m_HeroPanel.InitHeroData(true);

        m_SkipComboSkillPanel = UIManager.GetSkipComboSkill();
        m_SkipComboSkillPanel.transform.parent = transform;
        // The combo panel is filled from the team ID list; putModel and HeroOffFormation call
        // InitData again after every change so the combo view follows the team.
        m_SkipComboSkillPanel.InitData(ModelType.BigModel, HeroWrapper.GetHeroTeamID());
        m_SkipComboSkillPanel.gameObject.SetActive(false);
        // The callback runs only after both panels exist, so callers may use m_HeroPanel and
        // m_SkipComboSkillPanel inside it.
        if (callback != null)
        {
            callback();
        }
    }

    public UI_HeroFormation GetHeroPanel()
    {
        // Null until createPanel has run, which happens in HeroListMode and
        // ShowFormationWithBattleChoose.
        return m_HeroPanel;
    }

    public void SetScrollViewDepth()
    {
        // Either panel can be missing before createPanel, so each is raised only when it has been
        // built.
        if (m_HeroPanel != null)
        {
            UIManager.SetDepth(m_HeroPanel.gameObject);
            m_HeroPanel.SetScrollViewDepth();
        }

        if (m_SkipComboSkillPanel != null)
        {
            UIManager.SetDepth(m_SkipComboSkillPanel.gameObject);
            UIManager.SetDepth(m_SkipComboSkillPanel.transform.Find("info/items/ScrollView").gameObject);
        }
        // Depths are raised in this order so this screen ends on top of the panels raised before
        // it.
        UIManager.SetDepth(m_Tex.transform.parent.gameObject);
        UIManager.SetDepth(gameObject);
    }

    void OnDestroy()
    {
        // Runs the inherited teardown before destroying the two panels this screen created and
        // reparented.
        base.OnDestroy();
        if (m_HeroPanel != null)
        {
            Destroy(m_HeroPanel.gameObject);
        }
        if (m_SkipComboSkillPanel != null)
        {
            Destroy(m_SkipComboSkillPanel.gameObject);
        }

        // Removes this screen type from UIManager's registry and releases the combined resource
        // list from GetResName.
        UIManager.RemoveDict<UI_Formation_Hero>();
        UICommon.ReleaseAssetFromDict(GetResName());

        // In guild mode the edited team is stored for the union battle map and the player's normal
        // team and leader are restored from the copy taken in ShowFormationWithBattleChoose.
        if (m_IsGuild)
        {
            // new List copies in both directions, so later edits to PlayerData.Team cannot change
            // the stored guild team, and the restored normal team is independent of m_OldPveTeam.
            UI_UnionBattleMap.s_UnionPveTeam = new List<int>(PlayerData.Team);
            UI_UnionBattleMap.s_UnionPveLeader = PlayerData.TeamLeader;
            // m_OldPveTeam and m_OldPveLeader are set whenever m_IsGuild is true, because
            // ShowFormationWithBattleChoose assigns all three together.
            PlayerData.Team = new List<int>(m_OldPveTeam);
            PlayerData.TeamLeader = m_OldPveLeader;
        }
    }

    /// <summary>
    /// Handles two groups of buttons: the formation group (both formation backgrounds and any
    /// slot's jiahao button), which acts only in BattleChoose mode, and the combo group, which acts
    /// in HeroList and BattleChoose modes. Clicks in other modes fall through without effect.
    /// </summary>
    protected void BtnClick(GameObject obj)
    {
        // m_BtnLock is held while a slide animation runs and released in its callback, so clicks
        // in that time are dropped.
        if (m_BtnLock)
        {
            return;
        }
        // The group is found by comparing the clicked object against fresh Find results, while any
        // object named jiahao counts regardless of which slot it belongs to.
        if (obj.Equals(m_FormatButton.transform.Find("zhengxinganniu_bg").gameObject) ||
            obj.Equals(m_FormatButton.transform.Find("zhengxinganniu_bg2").gameObject) ||
            obj.name == "jiahao")
        {
            // Before createPanel has run there is no list to open, so the click does nothing.
            if (m_HeroPanel == null)
            {
                return;
            }
            if (m_PlayerInfoType == PlayerInfoType.BattleChoose)
            {
                // The branch turns on CheckOpenOrClose: true slides fang in from x -17 and flips
                // the formation arrow to jiantou_zuo; false calls ClickOpenAndClose, flips back to
                // jiantou_you, slides the side buttons back and calls ResetState.
                if (m_HeroPanel.CheckOpenOrClose())
                {
                    m_BtnLock = true;
                    m_HeroPanel.transform.Find("fang").gameObject.SetActive(true);
                    // The list panel starts at x -17 and slides to 170; the Lv3 battle-choose node
                    // moves 751 right while its gray overlay moves 751 left, so the overlay keeps
                    // its screen position.
                    m_HeroPanel.transform.Find("fang").localPosition = new Vector3(-17, -32, 0);
                    // The slide is a 0.01 second pause followed by a 0.1 second move; the callback
                    // that clears m_BtnLock runs after both.
                    iAction.AddAction(m_HeroPanel.transform.Find("fang").gameObject, new ActionSequence(
                        new ActionInterval(0.01f),
                        new ActionMoveTo(0.1f, new Vector3(170, -32, 0)),
                        new ActionCallback(() =>
                        {
                            m_HeroPanel.transform.Find("fang").gameObject.SetActive(true);
                            m_HeroPanel.transform.Find("fang").gameObject.SetActive(true);
                            m_BtnLock = false;
                        })
                        ));
                    // Only one side panel is shown at a time: opening the hero list hides an open
                    // combo panel, otherwise the battle-choose node is pushed aside.
                    if ((m_SkipComboSkillPanel != null) && (m_SkipComboSkillPanel.gameObject.activeInHierarchy))
                    {
                        m_SkipComboSkillPanel.gameObject.SetActive(false);
                        m_ComboSkillButton.transform.Find("zj_you").gameObject.SetActive(true);
                        m_ComboSkillButton.transform.Find("zj_zuo").gameObject.SetActive(false);
                    }
                    else
                    {
                        var _node = UIManager.GetCurtain().transform.Find("UI_BattleChooseLv3");
                        if (_node != null)
                        {
                            iAction.AddAction(_node.gameObject, new ActionMoveBy(0.2f, new Vector3(751, 0, 0)));
                            iAction.AddAction(_node.Find("grayObj").gameObject, new ActionMoveBy(0.2f, new Vector3(-751, 0, 0)));
                        }
                    }
                    // The right arrow is hidden and the left one shown while the list is out, the
                    // reverse of the closing branch below.
                    m_FormatButton.transform.Find("jiantou_you").gameObject.SetActive(false);
                    m_FormatButton.transform.Find("jiantou_zuo").gameObject.SetActive(true);
                    // Slides both side buttons to x 341 so they sit beside the opened list.
                    moveBtnBattleChoose(true);
                }
                else
                {
                    // Closing does not move the battle-choose node back; only the combo branch
                    // below applies the -751 reverse offset.
                    m_HeroPanel.ClickOpenAndClose(null, null);
                    m_FormatButton.transform.Find("jiantou_you").gameObject.SetActive(true);
                    m_FormatButton.transform.Find("jiantou_zuo").gameObject.SetActive(false);
                    moveBtnBattleChoose(false);
					// ResetState is inherited and runs after the button slide has been queued.
					ResetState();
                }
            }
        }
        // This check is separate from the one above, but the two groups match different objects,
        // so one click acts in at most one branch.
        if (obj.Equals(m_ComboSkillButton.transform.Find("zj_bg").gameObject)
            || obj.Equals(m_ComboSkillButton.transform.Find("zj_bg2").gameObject))
        {
            // Before createPanel has run there is no combo panel, so the click does nothing.
            if (m_SkipComboSkillPanel == null)
            {
                return;
            }
            if (m_PlayerInfoType == PlayerInfoType.HeroList)
            {
                if (m_SkipComboSkillPanel.gameObject.activeInHierarchy)
                {
                    // Closing the combo view in hero-list mode also goes through ClickOnClose,
                    // which hides fang and, outside guild mode, sends the team to the server.
                    ClickOnClose();
                    m_SkipComboSkillPanel.gameObject.SetActive(false);
                }
                else
                {
                    // When CheckOpenOrClose is false, ClickOpenAndClose runs before the combo view
                    // is shown, the same call the formation branch uses when closing the list.
                    if (!m_HeroPanel.CheckOpenOrClose())
                    {
                        m_HeroPanel.ClickOpenAndClose(null, null);
                    }
                    showComboSkill();
                }
            }
            else if (m_PlayerInfoType == PlayerInfoType.BattleChoose)
            {
                if (m_SkipComboSkillPanel.gameObject.activeInHierarchy)
                {
                    // Hides the combo view and swaps its arrows back, then slides the side buttons
                    // back to x -330.
                    m_SkipComboSkillPanel.gameObject.SetActive(false);
                    m_ComboSkillButton.transform.Find("zj_you").gameObject.SetActive(true);
                    m_ComboSkillButton.transform.Find("zj_zuo").gameObject.SetActive(false);
                    moveBtnBattleChoose(false);
                    var _node = UIManager.GetCurtain().transform.Find("UI_BattleChooseLv3");
                    if (_node != null)
                    {
                        // Reverses the 751 offset applied when a side panel was opened; open and
                        // close must stay paired or the node drifts.
                        iAction.AddAction(_node.gameObject, new ActionMoveBy(0.2f, new Vector3(-751, 0, 0)));
                        iAction.AddAction(_node.Find("grayObj").gameObject, new ActionMoveBy(0.2f, new Vector3(751, 0, 0)));
                    }
                }
                else
                {
                    // When the hero list is not open it is hidden and reset to its start position;
                    // when it is open the battle-choose node is already shifted, so it is shifted
                    // only in the other case.
                    if (!m_HeroPanel.CheckOpenOrClose())
                    {
                        m_HeroPanel.transform.Find("fang").gameObject.SetActive(false);
                        m_HeroPanel.transform.Find("fang").localPosition = new Vector3(-17, -32, 0);
                        m_FormatButton.transform.Find("jiantou_you").gameObject.SetActive(true);
                        m_FormatButton.transform.Find("jiantou_zuo").gameObject.SetActive(false);
                    }
                    else
                    {
                        var _node = UIManager.GetCurtain().transform.Find("UI_BattleChooseLv3");
                        if (_node != null)
                        {
                            iAction.AddAction(_node.gameObject, new ActionMoveBy(0.2f, new Vector3(751, 0, 0)));
                            iAction.AddAction(_node.Find("grayObj").gameObject, new ActionMoveBy(0.2f, new Vector3(-751, 0, 0)));
                        }
                    }
                    // The combo arrow flips to jiantou_zuo and both side buttons slide to x 341,
                    // matching the formation branch when a panel opens.
                    m_ComboSkillButton.transform.Find("zj_you").gameObject.SetActive(false);
                    m_ComboSkillButton.transform.Find("zj_zuo").gameObject.SetActive(true);
                    moveBtnBattleChoose(true);
                    // The info block starts at x -170, keeping its current y, and then slides to x
                    // 170.
                    m_SkipComboSkillPanel.transform.Find("info").localPosition = new Vector3(-170, m_SkipComboSkillPanel.transform.Find("info").localPosition.y, 0);
                    m_SkipComboSkillPanel.gameObject.SetActive(true);
                    // The lock is taken only after the panel is shown and released by the slide's
                    // callback, as in the formation branch.
                    m_BtnLock = true;
                    iAction.AddAction(m_SkipComboSkillPanel.transform.Find("info").gameObject, new ActionSequence(
                        new ActionInterval(0.01f),
                        new ActionMoveTo(0.1f, new Vector3(170, m_SkipComboSkillPanel.transform.Find("info").localPosition.y, 0)),
                        new ActionCallback(() =>
                        {
                            m_BtnLock = false;
                        })));
                }
            }

        }
    }

    /// <summary>
    /// true slides both side buttons to x 341 beside an open panel, false back to x -330.
    /// </summary>
    protected void moveBtnBattleChoose(bool isTo)
    {
        // Each move is a 0.01 second pause then a 0.1 second tween. The current y is read when the
        // call is made, so only x changes: 341 when opening and -330 when closing.
        if (isTo)
        {
            iAction.AddAction(m_FormatButton, new ActionSequence(
                        new ActionInterval(0.01f),
                        new ActionMoveTo(0.1f, new Vector3(341, m_FormatButton.transform.localPosition.y, 0))));
            iAction.AddAction(m_ComboSkillButton, new ActionSequence(
                        new ActionInterval(0.01f),
                        new ActionMoveTo(0.1f, new Vector3(341, m_ComboSkillButton.transform.localPosition.y, 0))));
        }
        else
        {
            iAction.AddAction(m_FormatButton, new ActionSequence(
                        new ActionInterval(0.01f),
                        new ActionMoveTo(0.1f, new Vector3(-330, m_FormatButton.transform.localPosition.y, 0))));
            iAction.AddAction(m_ComboSkillButton, new ActionSequence(
                        new ActionInterval(0.01f),
                        new ActionMoveTo(0.1f, new Vector3(-330, m_ComboSkillButton.transform.localPosition.y, 0))));
        }
	}



    /// <summary>
    /// Used from hero-list mode: puts the formation panel at (-360, 34), hides the parent's
    /// yingxiong/anniu, sends chuangkou and item along Bezier paths through x 1255 and 1155, slides
    /// the combo info from x 0 to 112, and moves both side buttons to x 296 with the combo arrow
    /// flipped.
    /// </summary>
    protected void showComboSkill()
    {
        m_FormatPanel.transform.localPosition = new Vector3(-360, 34, 0);
        m_FormatPanel.SetActive(true);
        transform.parent.transform.Find("yingxiong/anniu").gameObject.SetActive(false);

        GameObject item = transform.parent.transform.Find("item").gameObject;
        UIPanel uiPanelSrcv = item.transform.Find("yingxionghero/ScrollView").GetComponent<UIPanel>();
        GameObject chuangkou = transform.parent.transform.Find("chuangkou").gameObject;
        // Pending actions on chuangkou and on item are cleared before each new Bezier slide is
        // queued, so an earlier slide such as the one in ShowBtn is not queued alongside it.
        iAction.ClearAction(chuangkou, false);
        iAction.AddAction(chuangkou, new ActionBezierTo(0.2f, new Vector3(1255, chuangkou.transform.localPosition.y, 0), new Vector3(1155, chuangkou.transform.localPosition.y, 0)));

        iAction.ClearAction(item, false);
        iAction.AddAction(item, new ActionSequence(
                new ActionBezierTo(0.2f, new Vector3(1255, item.transform.localPosition.y, 0), new Vector3(1155, item.transform.localPosition.y, 0)),
                new ActionCallback(delegate ()
                {
                    return;
                })));
        // The info block is placed at x 0 before the panel is shown, so each opening starts from
        // the same spot.
        m_SkipComboSkillPanel.transform.Find("info").localPosition = new Vector3(0, -32, 0);
        m_SkipComboSkillPanel.gameObject.SetActive(true);
        iAction.AddAction(m_SkipComboSkillPanel.transform.Find("info").gameObject, new ActionSequence(
                                            new ActionInterval(0.01f),
                new ActionMoveTo(0.1f, new Vector3(112, -32, 0))));
        iAction.AddAction(m_FormatButton, new ActionMoveTo(0.2f, new Vector3(296, m_FormatButton.transform.localPosition.y, 0)));
        iAction.AddAction(m_ComboSkillButton, new ActionMoveTo(0.2f, new Vector3(296, m_ComboSkillButton.transform.localPosition.y, 0)));
        m_ComboSkillButton.transform.Find("zj_you").gameObject.SetActive(false);
        m_ComboSkillButton.transform.Find("zj_zuo").gameObject.SetActive(true);

    }

    /// <summary>
    /// Same slide-out of chuangkou and item as showComboSkill, but it brings in fang from x 0 to
    /// 113 and flips the formation arrow instead of the combo arrow; both side buttons still go to
    /// x 296.
    /// </summary>
    protected void ShowFormation()
    {
        m_FormatPanel.transform.localPosition = new Vector3(-360, 34, 0);
        m_FormatPanel.SetActive(true);
        transform.parent.transform.Find("yingxiong/anniu").gameObject.SetActive(false);

        GameObject item = transform.parent.transform.Find("item").gameObject;
        UIPanel uiPanelSrcv = item.transform.Find("yingxionghero/ScrollView").GetComponent<UIPanel>();
        GameObject chuangkou = transform.parent.transform.Find("chuangkou").gameObject;
        iAction.ClearAction(chuangkou, false);
        iAction.AddAction(chuangkou, new ActionBezierTo(0.2f, new Vector3(1255, chuangkou.transform.localPosition.y, 0), new Vector3(1155, chuangkou.transform.localPosition.y, 0)));

        iAction.ClearAction(item, false);
        iAction.AddAction(item, new ActionSequence(
                new ActionBezierTo(0.2f, new Vector3(1255, item.transform.localPosition.y, 0), new Vector3(1155, item.transform.localPosition.y, 0)),
                new ActionCallback(delegate ()
                {
                    return;
                })));


        // fang is placed at (0, -32) before being shown, so the tween always starts from the same
        // point.
        m_HeroPanel.transform.Find("fang").localPosition = new Vector3(0, -32, 0);
        m_HeroPanel.transform.Find("fang").gameObject.SetActive(true);
        iAction.AddAction(m_HeroPanel.transform.Find("fang").gameObject, new ActionSequence(
                new ActionInterval(0.01f),
                new ActionMoveTo(0.1f, new Vector3(113, -32, 0))));
        iAction.AddAction(m_FormatButton, new ActionMoveTo(0.2f, new Vector3(296, m_FormatButton.transform.localPosition.y, 0)));
        m_FormatButton.transform.Find("jiantou_you").gameObject.SetActive(false);
        m_FormatButton.transform.Find("jiantou_zuo").gameObject.SetActive(true);
        iAction.AddAction(m_ComboSkillButton, new ActionMoveTo(0.2f, new Vector3(296, m_ComboSkillButton.transform.localPosition.y, 0)));

    }

    public override void LoadModelCallback()
    {
        // Other players' line-ups render on the UI_ObjEffect layer with camera and light limited
        // to it; the player's own team uses UI_Obj plus UI_Effect for the ground.
        if (m_PlayerInfoType == UI_PlayerInfo.PlayerInfoType.RobGold ||
            m_PlayerInfoType == UI_PlayerInfo.PlayerInfoType.ArenaAtk ||
			m_PlayerInfoType == UI_PlayerInfo.PlayerInfoType.Mercenary ||
			m_PlayerInfoType == UI_PlayerInfo.PlayerInfoType.Expedition
            )
        {
            UICommon.SetLayerWithChild(m_FormationCtrl.gameObject, RenderLayer.UI_ObjEffect);

            // 1 << layer builds a single-bit culling mask: for a layer numbered 10 the mask would
            // be 1024, so camera and light see only that layer.
            m_FormationCtrl.transform.Find("GroundPoints/Camera").GetComponent<Camera>().cullingMask = (1 << RenderLayer.UI_ObjEffect);
            m_FormationCtrl.transform.Find("Directional light").GetComponent<Light>().cullingMask = (1 << RenderLayer.UI_ObjEffect);
        }
        else
        {
            UICommon.SetLayerWithChild(m_FormationCtrl.gameObject, RenderLayer.UI_Obj);

            UICommon.SetLayerWithChild(m_FormationCtrl.gameObject.transform.Find("3Dbuzhen_ground").gameObject, RenderLayer.UI_Effect);
            // Adding the two single-bit masks selects both layers as long as their numbers differ,
            // letting the camera see the models and the ground effect.
            m_FormationCtrl.transform.Find("GroundPoints/Camera").GetComponent<Camera>().cullingMask = (1 << RenderLayer.UI_Obj) + (1 << RenderLayer.UI_Effect);
        }
    }

    public override void CreateModelCallback()
    {
        if (m_PlayerInfoType == UI_PlayerInfo.PlayerInfoType.RobGold ||
            m_PlayerInfoType == UI_PlayerInfo.PlayerInfoType.ArenaAtk ||
			m_PlayerInfoType == UI_PlayerInfo.PlayerInfoType.Mercenary ||
			m_PlayerInfoType == UI_PlayerInfo.PlayerInfoType.Expedition
            )
        {
            UICommon.SetLayerWithChild(m_FormationCtrl.gameObject, RenderLayer.UI_ObjEffect);
            // Ground points 1..6 map to line-up slots 4,5,6,1,2,3 (1-based), so the back row shows
            // first; after a win the index shifts by 6 into the second half of the hero list.
            for (var i = 1; i < 7; i++)
            {
                // Every ground point is turned -40 degrees around y before its line-up slot is
                // worked out.
                m_FormationCtrl.transform.Find("GroundPoints/Points_0" + i.ToString()).transform.localRotation = Quaternion.Euler(new Vector3(0, -40, 0));

                int _index = 0;
                switch (i)
                {
                    case 1:
                        _index = 4;
                        break;
                    case 2:
                        _index = 5;
                        break;
                    case 3:
                        _index = 6;
                        break;
                    case 4:
                        _index = 1;
                        break;
                    case 5:
                        _index = 2;
                        break;
                    case 6:
                        _index = 3;
                        break;
                }

                // Trace for point 2: its line-up slot is 5; after a win it becomes 11, and after a
                // loss or overtime BattleMembers[7] is checked and model index 4 is set dead.
                if (BattleMain.Battlestate == BattleState.BATTLE_STATE_WIN)
                {
                    _index = _index + 6;
                }

                if (BattleMain.Battlestate == BattleState.BATTLE_STATE_LOST || BattleMain.Battlestate == BattleState.BATTLE_STATE_OVERTIME)
                {
                    // BattleMembers entries 6..11 are checked for the dead state, i.e. i + 5 for
                    // points 1..6.
                    if (BattleMain.BattleMembers[i + 5] != null && BattleMain.BattleMembers[i + 5].IsDead())
                    {
                        // SetModelDead takes a 0-based index, hence _index - 1.
                        SetModelDead(_index - 1);
                    }
                }

                if (m_PlayerInfoType == UI_PlayerInfo.PlayerInfoType.Expedition)
                {
                    // In expedition mode a hero with 50 HP or less is shown dead.
                    if (m_HeroIDList[_index - 1] != null &&
                    m_HeroIDList[_index - 1].id > 0 &&
                    m_HeroIDList[_index - 1].HeroLineup.HP <= 50)
                    {
                        SetModelDead(_index - 1);                        
                    }
                }
            }
        }
        else
        {
            // The player's own line-up gets no rotation or death marking here; only the layers are
            // set.
            UICommon.SetLayerWithChild(m_FormationCtrl.gameObject, RenderLayer.UI_Obj);
            UICommon.SetLayerWithChild(m_FormationCtrl.gameObject.transform.Find("3Dbuzhen_ground").gameObject, RenderLayer.UI_Effect);
        }
        // Stage tag badges are refreshed only while the hero list panel exists.
        if (UIManager.UIExist<UI_HeroFormation>())
        {
            CheckHeroTag();
        }
    }

    /// <summary>
    /// Sets up the player's own team editor: shows anniu, builds the panels, hides the pet button,
    /// snaps both side buttons to their pos1 markers with only their first background and right
    /// arrow showing, loads the team and leader, and marks the mode HeroList before the callback
    /// runs.
    /// </summary>
    public void HeroListMode(Action callback = null)
    {
        transform.Find("anniu").gameObject.SetActive(true);
        createPanel();
        // ShowBtn reads m_HeroPanel, so it must follow createPanel; with false it only hides the
        // formation panel and fang.
        ShowBtn(false);
        m_PetButton.SetActive(false);

        m_FormatButton.transform.position = transform.Find("zhenxingannoiu_pos1").position;
        m_FormatButton.transform.Find("zhengxinganniu_bg2").gameObject.SetActive(false);
        m_FormatButton.transform.Find("jiantou_zuo").gameObject.SetActive(false);

        m_ComboSkillButton.transform.position = transform.Find("chakanzhuijiji_pos1").position;
        m_ComboSkillButton.transform.Find("zj_bg2").gameObject.SetActive(false);
        m_ComboSkillButton.transform.Find("zj_zuo").gameObject.SetActive(false);

        m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip();
        // Fails if the team leader index resolves to no hero; SetFormationWithBattleChoose guards
        // this case and uses 0.
        m_LeaderId = HeroWrapper.GetHeroByIndex(HeroWrapper.GetTeamLeader()).id;

        // The mode is set after the team is loaded, and the callback runs last, so it sees the
        // finished HeroList state.
        m_PlayerInfoType = PlayerInfoType.HeroList;
	    if (callback != null)
	    {
		    callback();
	    }
    }

    /// <summary>
    /// Shows another player's line-up: the given hero list and leader ID are used as they are, and
    /// m_IsPlayerInfo makes objClick show tips instead of editing and makes SendCmdHeroOnBattle
    /// return early.
    /// </summary>
    public void PlayerInfoMode(List<PELVATIA_OtherPlayerHeroInfo> heroIdList, int leaderId, PlayerInfoType type, int lv = 0)
    {
        m_FormatPanel.SetActive(false);
        m_HeroIDList = heroIdList;
        m_LeaderId = leaderId;
        // Shifts the leader label 60 right each call, so calling this more than once moves it
        // further.
        m_TeamLeaderLbl.transform.localPosition += new Vector3(60, 0, 0);
        m_IsPlayerInfo = true;
        m_PlayerInfoType = type;

        // In rob-gold mode anniu is hidden, so the side buttons do not appear.
        if (type == UI_PlayerInfo.PlayerInfoType.RobGold)
        {
            transform.Find("anniu").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Loads the player's own team and leader with the formation panel hidden; it leaves
    /// m_PlayerInfoType alone and builds no panels.
    /// </summary>
    public void HeroMode()
    {
        m_FormatPanel.SetActive(false);
        m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip();
        m_LeaderId = HeroWrapper.GetHeroByIndex(HeroWrapper.GetTeamLeader()).id;
    }

    /// <summary>
    /// false only hides the formation panel and fang. true also shows the parent's yingxiong/anniu,
    /// slides chuangkou and item back along Bezier paths through x -60 and 0, and tweens both side
    /// buttons to their pos1 markers with right arrows showing.
    /// </summary>
    public void ShowBtn(bool isMove)
    {
        m_FormatPanel.SetActive(false);
        // m_HeroPanel must already exist, so this is called only after createPanel.
        m_HeroPanel.transform.Find("fang").gameObject.SetActive(false);
        if (isMove)
        {
            transform.parent.transform.Find("yingxiong/anniu").gameObject.SetActive(true);
            GameObject item = transform.parent.transform.Find("item").gameObject;
            UIPanel uiPanelSrcv = item.transform.Find("yingxionghero/ScrollView").GetComponent<UIPanel>();
            GameObject chuangkou = transform.parent.transform.Find("chuangkou").gameObject;
            // Before item slides back, a scroll clip offset past 0 is pulled back: for example a
            // clipOffset.x of 120 becomes (0, 0) and the scroll view is placed at (0, -77, 0),
            // since -maxClipOffsetX is 0.
            int maxClipOffsetX = 0;
            iAction.AddAction(chuangkou, new ActionBezierTo(0.2f, new Vector3(-60, chuangkou.transform.localPosition.y, 0), new Vector3(0, chuangkou.transform.localPosition.y, 0)));
            iAction.AddAction(item, new ActionSequence(
                    new ActionCallback(delegate ()
                    {
                        if (uiPanelSrcv.clipOffset.x > maxClipOffsetX)
                        {
                            uiPanelSrcv.clipOffset = new Vector2(maxClipOffsetX, 0);
                            uiPanelSrcv.transform.localPosition = new Vector3(-maxClipOffsetX, -77, 0);
                        }
                        return;
                    }),
                    new ActionBezierTo(0.2f, new Vector3(-60, item.transform.localPosition.y, 0), new Vector3(0, item.transform.localPosition.y, 0))));

            // The target local position is found by snapping to the marker and reading it back,
            // then the button is put back and tweened there.
            Vector3 localPos= m_FormatButton.transform.localPosition;
            m_FormatButton.transform.position = transform.Find("zhenxingannoiu_pos1").position;
            Vector3 temp = m_FormatButton.transform.localPosition;
            m_FormatButton.transform.localPosition = localPos;
            iAction.AddAction(m_FormatButton, new ActionMoveTo(0.2f, temp));
            m_FormatButton.transform.Find("jiantou_you").gameObject.SetActive(true);
            m_FormatButton.transform.Find("jiantou_zuo").gameObject.SetActive(false);

            // Unlike the formation button, the combo button is placed at x -330 (keeping y) before
            // it tweens to its marker, so it slides in from the left.
            localPos = m_ComboSkillButton.transform.localPosition;
            m_ComboSkillButton.transform.position = transform.Find("chakanzhuijiji_pos1").position;
            temp = m_ComboSkillButton.transform.localPosition;
            m_ComboSkillButton.transform.localPosition = new Vector3(-330, m_ComboSkillButton.transform.localPosition.y, 0);
            iAction.AddAction(m_ComboSkillButton, new ActionMoveTo(0.2f, temp));
            m_ComboSkillButton.transform.Find("zj_you").gameObject.SetActive(true);
            m_ComboSkillButton.transform.Find("zj_zuo").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Prepares slot picking for one hero: hides the close and lead buttons, sets m_IsSetOnBattle,
    /// records the hero to place from curIndex, moves the power label and icon out of icon_wo, and
    /// shows or hides the finger hint when a hint exists.
    /// </summary>
    public void ShowFormationWithoutClose(bool isOnbattle, int curIndex = -1)
	{
		m_Close.SetActive(false);
		m_FormatPanel.transform.localPosition = new Vector3( -360, 34, 0 );
		m_LeadButton.SetActive(false);
		m_FormatPanel.transform.Find("duizhangbutton/shezhiduizhang_wenzi").gameObject.SetActive(false);
        m_IsSetOnBattle = isOnbattle;
        // curIndex defaults to -1; the lookup result is used without a null check.
        m_CurHeroId = HeroWrapper.GetHeroByIndex(curIndex).id;
		m_PowerLbl.transform.parent = transform.Find("zhengxiing");
		// The icon is looked up only once; after the first call its parent is already zhengxiing,
		// so a fresh Find under icon_wo would no longer reach it and the cached reference is
		// reused.
		if (m_PowerPic == null)
		{
			m_PowerPic = transform.Find("zhengxiing/icon_wo/power_pic").gameObject;
		}
		m_PowerPic.transform.parent = transform.Find("zhengxiing");
        // The finger hint follows m_IsSetOnBattle: shown while picking a slot, hidden otherwise.
        if ( m_IsExistFinger )
        {
            if ( m_IsSetOnBattle )
            {
                ShowFinger();
            }
            else
            {
                OffFinger();
            }
        }
        m_FormatPanel.gameObject.SetActive(true);
        m_FormatPanel.transform.Find("zheban1").gameObject.SetActive(true);
        // zhengxiing is moved to (-360, 34), the same spot the formation panel was given at the
        // start of this method.
        transform.Find("zhengxiing").localPosition = new Vector3(-360, 34, 0);
		m_FormatPanel.transform.Find("zheban2").gameObject.SetActive(false);

    }

    /// <summary>
    /// Lays out the battle-choose screen: shows anniu, hides fang and the pet button, parks the
    /// combo button at x -330, loads the team and leader, shows the formation panel at (-340, -34),
    /// moves the power label and icon out of icon_wo, and sets the mode to BattleChoose.
    /// </summary>
    public void SetFormationWithBattleChoose()
	{
		transform.Find("anniu").gameObject.SetActive(true);
		ShowBtn(false);
		m_PetButton.SetActive(false);

		m_FormatButton.transform.Find("zhengxinganniu_bg2").gameObject.SetActive(false);
		m_FormatButton.transform.Find("jiantou_zuo").gameObject.SetActive(false);

		// The combo button takes its y from zhuijiji_pos and then has x forced to -330, the closed
		// position moveBtnBattleChoose(false) also uses.
		m_ComboSkillButton.transform.position = transform.Find("zhuijiji_pos").position;
        m_ComboSkillButton.transform.localPosition = new Vector3( -330, m_ComboSkillButton.transform.localPosition.y, 0 );
		m_ComboSkillButton.transform.Find("zj_bg2").gameObject.SetActive(false);
		m_ComboSkillButton.transform.Find("zj_zuo").gameObject.SetActive(false);

		m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip();
		if (HeroWrapper.GetHeroByIndex(HeroWrapper.GetTeamLeader()) != null)
		{
			m_LeaderId = HeroWrapper.GetHeroByIndex(HeroWrapper.GetTeamLeader()).id;
		}
		else
		{
			m_LeaderId = 0;
		}
		m_Close.SetActive(false);
        m_FormatPanel.SetActive(true);
        m_FormatPanel.transform.Find("zheban1").gameObject.SetActive(true);
        m_FormatPanel.transform.localPosition = new Vector3( -340, -34, 0);

        // A left pivot keeps the label's left edge fixed while the number of digits changes.
        m_PowerLbl.GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        // The power label and icon are moved out of icon_wo so they stay visible, since icon_wo is
        // hidden in Awake.
        transform.Find("zhengxiing/icon_wo/power_tag_lbl").parent = transform.Find("zhengxiing");
        transform.Find("zhengxiing/icon_wo/power_pic").parent = transform.Find("zhengxiing");

        m_PlayerInfoType = PlayerInfoType.BattleChoose;

    }

    /// <summary>
    /// Loads models for the current m_HeroIDList as another player's team, with dragging turned
    /// off.
    /// </summary>
    public void RefreshHeroListAndLeader()
    {
        setEnemyHeroListAndLeader();
    }

    /// <summary>
    /// Rob-gold layout: hides close, zheban1, the lead button's parent with its siblings, and
    /// several info blocks, shows icon_wo without lvk, and narrows the texture panel's clip range.
    /// </summary>
    public void SetFormationInRobGold()
    {
        m_Close.SetActive(false);
        m_FormatPanel.transform.Find("zheban1").gameObject.SetActive(false);
        // Hiding the parent takes every sibling of the lead button with it.
        m_LeadButton.transform.parent.gameObject.SetActive(false);
        m_FormatPanel.transform.Find("dangqianguanghuan").gameObject.SetActive(false);
        m_FormatPanel.transform.Find("jinengtubiao").gameObject.SetActive(false);
        m_FormatPanel.transform.Find("yongqiguanghuan").gameObject.SetActive(false);
        m_FormatPanel.transform.Find("icon_wo").gameObject.SetActive(true);
        m_FormatPanel.transform.Find("icon_wo/lvk").gameObject.SetActive(false);
        m_FormatPanel.transform.Find("mingtiao").gameObject.SetActive(false);
        m_FormatPanel.SetActive(true);

        // Clip range of 340 by 420 limits the texture panel for the rob-gold layout.
        m_FormatPanel.transform.Find("texParent").GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 340, 420);
    }


	/// <summary>
	/// Arena layout: shows the formation panel with zheban1, hides duizhangbutton, and moves the
	/// power icon and label out of icon_wo.
	/// </summary>
	public void SetFormationInArena()
	{
		m_Close.SetActive(false);
		m_FormatPanel.SetActive(true);
		m_FormatPanel.transform.Find("zheban1").gameObject.SetActive(true);
		m_FormatPanel.transform.Find("duizhangbutton").gameObject.SetActive(false);
		transform.Find("zhengxiing/icon_wo/power_pic").parent = transform.Find("zhengxiing");
		transform.Find("zhengxiing/icon_wo/power_tag_lbl").parent = transform.Find("zhengxiing");

	}

    /// <summary>
    /// Writes the number as plain text with no grouping, so 12345 shows as 12345; the overflow mode
    /// is set again before every write.
    /// </summary>
    public void SetFightPower(int fightPower, bool isEnemy = false)
    {
        m_PowerLbl.GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        m_PowerLbl.GetComponent<UILabel>().text = fightPower.ToString();

    }

    /// <summary>
    /// Player-info layout; with a positive id it also makes the matching hero's model celebrate. An
    /// id of 0 or less stops after the layout, leaving all animations as they were.
    /// </summary>
    public void SetFormationInPlayerInfo(int id)
    {
        m_Close.SetActive(false);
        m_FormatPanel.transform.Find("zheban1").gameObject.SetActive(true);
        m_FormatPanel.transform.Find("icon_wo/zheban2").gameObject.SetActive(false);

        m_LeadButton.transform.parent.gameObject.SetActive(false);
        m_FormatPanel.SetActive(true);
        m_FormatPanel.transform.Find("icon_wo").gameObject.SetActive(true);
        m_FormatPanel.transform.Find("icon_wo/hongk").gameObject.SetActive(false);
        m_FormatPanel.transform.Find("icon_wo/lvk").gameObject.SetActive(false);

        if (id <= 0)
        {
            return;
        }
        // Only the model whose hero ID matches plays the win-then-stand loop and effect; all
        // others return to a looped stand and hide the effect.
        for (var i = 0; i < 6; i++)
        {
            // Transform.Find returns null for a point with no model loaded, so empty points are
            // skipped.
            if (m_FormationCtrl.transform.Find("GroundPoints/Points_0" + (i + 1).ToString() + "/model") != null)
            {
                var _npc = m_FormationCtrl.transform.Find("GroundPoints/Points_0" + (i + 1).ToString() + "/model").gameObject;
                var _scale = _npc.transform.localScale;
                // m_HeroIDList is read at indices 0 to 5, matching Points_01 to Points_06.
                if (m_HeroIDList[i] != null && m_HeroIDList[i].id == id)
                {
                    var _list = new List<string>();
                    _list.Add("win");
                    _list.Add("standZD");
                    _npc.animation.wrapMode = WrapMode.Once;
                    iAction.AddAction(_npc, new ActionForever(new ActionPlayModelAnim(_npc, _list)));
                    if (_npc.transform.Find("NpcEffect") == null)
                    {                        
                        // A new effect is parented at the model's origin, scaled to half size and
                        // put on the UI_Obj layer with its children.
                        var _effect = Instantiate(Town_Manager.SceneCtrl.GetNPCEffect());
                        _effect.name = "NpcEffect";
                        _effect.transform.parent = _npc.transform;
                        _effect.transform.localPosition = new Vector3(0f, 0f, 0f);
                        _effect.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                        UICommon.SetLayerWithChild(_effect, RenderLayer.UI_Obj);
                        _effect.SetActive(true);
                    }
                    else
                    {
                        // Toggling off then on restarts the existing effect without creating a
                        // second copy.
                        _npc.transform.Find("NpcEffect").gameObject.SetActive(false);
                        _npc.transform.Find("NpcEffect").gameObject.SetActive(true);
                    }
                }
                else
                {
                    // Pending actions on the model are cleared before standZD is queued to play at
                    // once and loop.
                    iAction.ClearAction(_npc, true);
                    _npc.animation.PlayQueued("standZD", QueueMode.PlayNow);
                    _npc.animation.wrapMode = WrapMode.Loop;
                    if (_npc.transform.Find("NpcEffect") != null)
                    {
                        _npc.transform.Find("NpcEffect").gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the battle-choose formation, swapping in the guild team first when isGuild is set,
    /// then builds the panels, puts them on the ShaderMask layer and runs the callback.
    /// </summary>
    public void ShowFormationWithBattleChoose(Action callback,bool isGuild = false)
    {
        m_FormatPanel.SetActive(true);
		
        m_IsGuild = isGuild;
		if (m_IsGuild)
		{
			// The normal team is copied before being replaced by the guild team; OnDestroy relies
			// on this copy to restore it.
			m_OldPveTeam = new List<int>(PlayerData.Team);
            m_OldPveLeader = PlayerData.TeamLeader;
			// With no stored guild team, every slot and the leader start empty.
			if (UI_UnionBattleMap.s_UnionPveTeam.Count < 1)
			{
				for (var i = 0; i < PlayerData.Team.Count; i++)
				{
					PlayerData.Team[i] = 0;
				}
				PlayerData.TeamLeader = 0;
			}
			else
			{
				PlayerData.Team = new List<int>(UI_UnionBattleMap.s_UnionPveTeam);
				PlayerData.TeamLeader = UI_UnionBattleMap.s_UnionPveLeader;
			}
		}
		
		// createPanel runs after the team swap above, so the panels are filled while
		// PlayerData.Team holds the guild team.
		createPanel();
        m_HeroPanel.gameObject.SetActive(true);

		
		// Both panels are moved to the ShaderMask layer with their children; this needs
		// createPanel to have set m_SkipComboSkillPanel.
		UICommon.SetLayerWithChild(m_HeroPanel.gameObject, RenderLayer.ShaderMask);
		UICommon.SetLayerWithChild(m_SkipComboSkillPanel.gameObject, RenderLayer.ShaderMask);
        if (callback != null)
        {
            callback();
        }
    }

    public void ClickOnClose()
    {
		// fang is hidden in every mode; only the send depends on m_IsGuild.
		m_HeroPanel.transform.Find("fang").gameObject.SetActive(false);
        // Guild formations are not sent to the server from here; the team is kept locally in
        // OnDestroy.
        if (!m_IsGuild)
        {
            SendCmdHeroOnBattle();
        }
    }

    /// <summary>
    /// The dead-state coroutine runs on this component, so it stops if this screen's object is
    /// destroyed or deactivated.
    /// </summary>
    public void SetModelDead(int index)
    {
        StartCoroutine(m_FormationCtrl.SetModelDead(index));
    }

    /// <summary>
    /// Slot clicks are handled in priority order: leader picking, then slot picking for placement,
    /// then another player's line-up, and otherwise the player's own team shows a tip. Slot object
    /// names are numbers parsed with int.Parse.
    /// </summary>
    protected override void objClick(GameObject obj)
    {
        if ( m_IsSetTeamLeader )
        {
            // ChangeTeamLeader receives the 1-based slot number itself and subtracts 1 inside.
            ChangeTeamLeader( int.Parse( obj.name ) );
        }
        else if ( m_IsSetOnBattle )
        {
            // Slot object names are 1-based numbers; putModel takes a 0-based index.
            putModel( int.Parse( obj.name ) - 1);
            OffFinger();
            List<int> tempList = new List<int>();
            switch (UI_RobGoldFormation.s_FormationType)
            {
                case FormationType.RobAtt:
                    tempList = PlayerData.RobGoldAttackTeam;
                    break;
                case FormationType.RobDef:
                    // The defense team is chosen only when s_State is a valid index; otherwise
                    // tempList stays empty.
                    if ((UI_RobGoldFormationDefence.s_State + 1) <= PlayerData.RobGoldDefenseTeam.Count)
                    {
                        tempList = PlayerData.RobGoldDefenseTeam[UI_RobGoldFormationDefence.s_State];
                    }
                    break;
                case FormationType.ArenaAttack:
                    tempList = HeroWrapper.GetHeroTeamID();
                    break;
                case FormationType.HeroFormation:
                    tempList = HeroWrapper.GetHeroTeamID();
                    break;
                case FormationType.ArenaDef:
                    tempList = PlayerData.ArenaDefTeam;
                    break;
				case FormationType.WorldBoss:
					tempList = PlayerData.WorldBossTeam;
					break;
                default:
                break;
                    
            }

            int _count = 0;
            string name = null;
            if ( name != null )
            {
                UIManager.GetCoroutineHost().StartCoroutine( ShowTip( name ) );
            }
            
        }
        else if ( m_IsPlayerInfo )
        {
            if (m_PlayerInfoType == UI_PlayerInfo.PlayerInfoType.RobGold ||
                m_PlayerInfoType == UI_PlayerInfo.PlayerInfoType.ArenaAtk ||
				m_PlayerInfoType == UI_PlayerInfo.PlayerInfoType.Mercenary ||
				m_PlayerInfoType == UI_PlayerInfo.PlayerInfoType.Expedition
                )
            {
                // Clicking the same slot twice clears the selection and shows no tip.
                int heroInex = (int.Parse(obj.name) - 1);
                if (m_CurClickIndex == heroInex)
                {
                    m_CurClickIndex = -1;
                    return;
                }
                m_CurClickIndex = heroInex;

                NTM_LineUp _temLineup = null;
                // Up to three enemy line-ups are searched; only rob gold fills all three, the
                // other modes fill index 0.
                NTM_LineUp[][] array = new NTM_LineUp[3][];
                int[] _leader = new int[3];
                // Arena attack, mercenary and expedition each supply one line-up and one leader in
                // index 0; any other type here takes the rob-gold arrays whole.
                if (m_PlayerInfoType == UI_PlayerInfo.PlayerInfoType.ArenaAtk)
                {
                    array[0] = UI_Formation_ArenaAttack.GetEnemyLineup();
                    _leader[0] = UI_Formation_ArenaAttack.GetEnemyLeader();
                }
                else if (m_PlayerInfoType == UI_PlayerInfo.PlayerInfoType.Mercenary)
                {
                    array[0] = UI_Formation_Mercenary.GetEnemyLineup();
                    _leader[0] = UI_Formation_Mercenary.GetEnemyLeader();
                }
                else if (m_PlayerInfoType == UI_PlayerInfo.PlayerInfoType.Expedition)
                {
                    array[0] = UI_ExpeditionAtk.GetEnemyLineup();
                    _leader[0] = UI_ExpeditionAtk.GetEnemyLeader();
                }
                else
                {
                    array = UI_Formation_AttackRobGold.GetEnemyLineup();
                    _leader = UI_Formation_AttackRobGold.GetEnemyLeader();
                }

                for (int j = 0; j < 3; j++)
                {
                    // Rows that were not filled stay null and are skipped.
                    if (array[j] != null)
                    {
                        for (int i = 0; i < array[j].Length; i++)
                        {
                            // Display slots and line-up slots are offset by three rows: entries
                            // 0..2 map to 3..5 and 3..5 map to 0..2.
                            int _index = -1;
                            switch (i)
                            {
                                case 0:
                                    _index = 3;
                                    break;
                                case 1:
                                    _index = 4;
                                    break;
                                case 2:
                                    _index = 5;
                                    break;
                                case 3:
                                    _index = 0;
                                    break;
                                case 4:
                                    _index = 1;
                                    break;
                                case 5:
                                    _index = 2;
                                    break;
                            }
                            // Trace: clicking slot object 2 gives heroInex 1; entries 3, 4, 5, 0,
                            // 1, 2 of each row are checked in turn, and the first whose id equals
                            // m_HeroIDList[1].id supplies the tip.
                            if (array[j][_index] != null && m_HeroIDList[heroInex] != null)
                            {
                                if (array[j][_index].id == m_HeroIDList[heroInex].id)
                                {
                                    _temLineup = array[j][_index];

                                    GameObject _parentOb = m_TouchObj[int.Parse(obj.name) - 1];
                                    Vector3 _SceenPos = UICommon.GetScreenPos(_parentOb.transform.position);
                                    PicTipsBgType _picBgType;
                                    // Slots 2 and 5 anchor the tip from the top, other slots from
                                    // the bottom.
                                    if (heroInex == 2 || heroInex == 5)
                                    {
                                        _picBgType = PicTipsBgType.VerticalTopRight;
                                    }
                                    else
                                    {
                                        _picBgType = PicTipsBgType.VerticalBottomRight;
                                    }
									// An empty entry ends the click with no tip, while
									// m_CurClickIndex keeps the new slot.
									if (_temLineup.id <= 0)
									{
										return;
									}

                                    int _leaderIndex = 0;
                                    // The whole row is passed to the tip as a list in its own
                                    // order, with _index as the selected entry and _leaderIndex as
                                    // the leader's entry; another player's tip gets an empty name.
                                    List<NTM_LineUp> _templist = array[j].ToList<NTM_LineUp>();
                                    for (int l = 0; l < _templist.Count; l++)
                                    {
                                        // Leader position is matched on the line-up index field,
                                        // not the hero ID; it stays 0 if none matches.
                                        if (_templist[l] != null && _templist[l].index == _leader[j])
                                        {
                                            _leaderIndex = l;
                                        }
                                    }
                                    UI_PicTips.SetFormationHero(_templist, _index, _leaderIndex, _picBgType, _SceenPos, String.Empty);
                                    // The halo view is given the chosen hero's id and the same row
                                    // list.
                                    ShowHeroTeamHalo2(_temLineup.id, _templist);
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // For these info types a filled slot scrolls the matching info screen to that
                // hero; any other type, or an empty slot, does nothing.
                if (m_HeroIDList[int.Parse(obj.name) - 1].id > 0)
                {
                    switch (m_PlayerInfoType)
                    {
                        case PlayerInfoType.MyPlayerInfo:
                            UIManager.GetMyPlayerInfo().MoveToTarget(m_HeroIDList[int.Parse(obj.name) - 1].id);
                            break;
                        case PlayerInfoType.FriendInfo:
                            UIManager.GetFriendInfo().MoveToTarget(m_HeroIDList[int.Parse(obj.name) - 1].id);
                            break;
                        case PlayerInfoType.ArenaInfo:
                            UIManager.GetArenaInfo().MoveToTarget(m_HeroIDList[int.Parse(obj.name) - 1].id);
                            break;
                    }
                }
            }
        }
        else
        {
            // The player's own team: a repeated click on the same slot clears the selection, any
            // other click shows that hero's tip anchored on the left side.
            int heroInex = (int.Parse(obj.name) - 1);
            if (m_CurClickIndex == heroInex)
            {
                m_CurClickIndex = -1;
                return;
            }
            m_CurClickIndex = heroInex;
            NTM_LineUp _temLineup = null;
            // The line-up is looked up by the hero id in the clicked slot.
            _temLineup = HeroWrapper.GetHeroLineupInfo(m_HeroIDList[heroInex].id);
            {
                GameObject _parentOb = m_TouchObj[heroInex];
                Vector3 _SceenPos = UICommon.GetScreenPos(_parentOb.transform.position);
                PicTipsBgType _picBgType;
                if (heroInex == 2 || heroInex == 5)
                {
                    _picBgType = PicTipsBgType.VerticalTopLeft;
                }
                else
                {
                    _picBgType = PicTipsBgType.VerticalBottomLeft;
                }
				// Empty slots (id 0 or less) show no tip, though the click is still recorded in
				// m_CurClickIndex.
				if (_temLineup.id <= 0)
				{
					return;
				}
                List<NTM_LineUp> tempList = new List<NTM_LineUp>();
                int templeaderIndex = -1;
                // The tip list is rebuilt from every entry of m_HeroIDList in order, so positions
                // match the slots; the leader position is the slot whose id equals m_LeaderId, or
                // -1 when none does.
                for (int i = 0; i < m_HeroIDList.Count; i++)
                {
                    tempList.Add(HeroWrapper.GetHeroLineupInfo(m_HeroIDList[i].id));
                    if (m_HeroIDList[i].id == m_LeaderId)
                    {
                        templeaderIndex = i;
                    }
                }

                // The own-team tip also receives the player's nickname, hero tag collection data,
                // active star, tag star data and pets.
                UI_PicTips.SetFormationHero(tempList, m_CurClickIndex, templeaderIndex, _picBgType, _SceenPos, PlayerData.NickName,
                    UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic, PlayerData.Pets.ToArray());
                // The halo view gets the chosen hero's id and the same ordered list.
                ShowHeroTeamHalo1(_temLineup.id, tempList);
            }
        }
	}

    /// <summary>
    /// Waits half a second, then shows the localized UI_Relationship Active text with the given
    /// name appended.
    /// </summary>
    private IEnumerator ShowTip( string Name )
    {
		yield return new WaitForSeconds(0.5f);
        UI_Tips.MessageHint( null, GameData.GetLocalText( "UI_Relationship", "Active" ) + Name);
    }

    protected void showFingerOnBattle( int id )
    {
        for ( int i = 0; i < 6; ++i )
        {
            // The hint animation is restarted on every slot before its visibility flips.
            m_TouchObj[i].transform.Find("shouzhi/shouzhi").GetComponent<ActionHandler>().Restart();
            // Toggles each slot's finger hint and the on-battle flag; a second call turns both
            // back off.
            m_TouchObj[i].transform.Find("shouzhi").gameObject.SetActive(m_TouchObj[i].transform.Find("shouzhi").gameObject.activeInHierarchy ? false : true);
        }
        m_IsSetOnBattle = m_IsSetOnBattle ? false : true;
        
    }

    /// <summary>
    /// One team-power value from GetTeamCombatPower(false) feeds this screen's label, the
    /// UI_HeroList node's label when that node is under the UI root, and a refresh of UI_Hero
    /// through InitData5 when that screen exists.
    /// </summary>
    private void refreshFightPower()
    {
        var _fightPower = HeroWrapper.GetTeamCombatPower(false);
        SetFightPower(_fightPower);

        var _node = UIManager.GetUIRoot().transform.Find("UI_HeroList");
        if (_node != null)
        {
            _node.transform.Find("yingxiong/fightPower/lbl").GetComponent<UILabel>().text = _fightPower.ToString();
        }

        if (UIManager.UIExist<UI_Hero>())
        {
            UIManager.GetHero().InitData5();
        }
    }

    /// <summary>
    /// Places m_CurHeroId into slot index (0-based): refuses a LookID clash, removes any hero
    /// already there, warns about an empty first badge, writes the slot, updates the leader, writes
    /// the team back and refreshes models, power, the slot button and the combo panel.
    /// </summary>
    private void putModel(int index)
    {
        // The team list is edited in place and then written back through SetPlayerDataTeamByID.
        var _tempTeam = HeroWrapper.GetHeroTeamID();
        // _toHero is the hero ID already in the target slot, 0 or less when the slot is empty.
        var _toHero = _tempTeam[index];

        for (int i = 0; i < _tempTeam.Count; i++)
        {
            if (i == index)
            {
                continue;
            }
            // A hero may not join if another slot already holds a hero with the same LookID; the
            // target slot itself is skipped, so replacing is allowed.
            if (GameData.FindCharacterInfo(_tempTeam[i]).LookID == GameData.FindCharacterInfo(m_CurHeroId).LookID)
            {
                UI_Tips.MessageHint(UIManager.GetCoroutineHost().gameObject, GameData.GetLocalText("UI_Formation_Hero", "CannotBeOnBattle"));
                return;
            }
        }

        // Worked out before HeroOffFormation, because removing the leader makes HeroOffFormation
        // choose a new leader, after which the replaced hero could no longer be recognised as the
        // old leader. A leader of 0 short-circuits the lookup.
        var _wasLeader = PlayerData.TeamLeader != 0 && _toHero == HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id;
        if (_toHero > 0)
        {
            // The hero in the target slot is removed first; if removal is refused the whole
            // placement stops.
            if (!HeroOffFormation(_toHero))
            {
                return;
            }
        }

        // The badge warning is checked only when the combo skill system is open for the player.
        if (GameData.GetSystemIsOpen<UI_ComboSkill>(-1, false))
        {
            var _curHero = HeroWrapper.GetHeroByID(m_CurHeroId);
            var _heroInfo = HeroWrapper.FindHeroInfo(m_CurHeroId);
            // Only warns when the first badge slot is empty; placement still goes ahead.
            if (_curHero != null && _curHero.Badge != null && _curHero.Badge[0][0] <= 0)
            {
                UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_Formation_HeroList", "UnequipComboSkill"), _heroInfo.Name));
            }
        }

        // The new ID goes into the list taken at the start of this method, so the other slots keep
        // the values read then.
        _tempTeam[index] = m_CurHeroId;

        if (m_HeroPanel != null)
        {
            // The hero list marks the hero as on the team before the team is written back.
            m_HeroPanel.SetHeroOnOrOff(m_CurHeroId, true);
        }
        // The new hero becomes leader when there was none or when it replaced the leader.
        if (PlayerData.TeamLeader == 0 || _wasLeader)
        {
            refreshTeamLeader(m_CurHeroId);
        }
        // Writes the edited ID list back as the player's team; the reads that follow see the new
        // hero in place.
        HeroWrapper.SetPlayerDataTeamByID(_tempTeam);

        if (m_HeroPanel != null)
        {
            m_HeroPanel.SetFormation(this, HeroWrapper.GetHeroTeamID());
        }

        // Passing m_CurHeroId makes setHeroListAndLeader load a model only for the new hero.
        setHeroListAndLeader(m_CurHeroId);
        refreshFightPower();

        // The slot's jiahao button is hidden once it holds a hero; HeroOffFormation shows it
        // again.
        m_TouchObj[index].transform.Find("jiahao").gameObject.SetActive(false);
		if (m_SkipComboSkillPanel != null)
        {
            m_SkipComboSkillPanel.InitData(ModelType.BigModel, HeroWrapper.GetHeroTeamID());
        }
    }

    /// <summary>
    /// 交换位置
    /// </summary>
    public override void ExchangeHero(int index1, int index2)
    {
        // The inherited swap runs first, then the badges are rechecked so each follows its hero to
        // the new slot.
        base.ExchangeHero(index1, index2);


        CheckHeroTag();
    }

    /// <summary>
    /// Builds one entry per team slot: the stage BUFF values from index 2 on that the slot's hero
    /// carries, in BUFF order, or null for an empty slot. Example: BUFF {x, y, 3, 8, 5} and hero
    /// tags {5, 3} give {3, 5}.
    /// </summary>
    private void CheckHeroTag()
    {
        var _heros = new List<List<int>>(); 
        var _tempTeam = PlayerData.Team;
        var _stage = StageWrapper.GetStageStatic();

        for (int i = 0; i < _tempTeam.Count; i++)
        {
            if (_tempTeam[i] > 0)
            {
                // PlayerData.Team holds hero indices, so heroes are resolved by index here.
                var _hero = HeroWrapper.GetHeroInfoByIndex(_tempTeam[i]);
                var _type = new List<int>();
                for (int y = 2; y < _stage.BUFF.Length; y++)
                {
                    var _tags = new List<int>(_hero.Tag);
                    if (_tags.Contains(_stage.BUFF[y]))
                    {
                        _type.Add(_stage.BUFF[y]);
                    }
                }
                _heros.Add(_type);
            }
            else
            {
                _heros.Add(null);
            }
        }
        // The badge list is empty only before Awake has cloned the badges, in which case nothing
        // is drawn but the new tags are still stored.
        if (m_ObjHeroTagList.Count > 0)
        {
            for (int i = 0; i < _heros.Count; i++)
            {
                if (_heros[i] != null && _heros[i].Count > 0)
                {
                    // A slot's badge is rebuilt when it has no earlier entry, a different tag
                    // count, or any tag differing in order; slots with no tags are not cleared
                    // here.
                    if (i >= m_HeroTages.Count || m_HeroTages[i] == null || _heros[i].Count != m_HeroTages[i].Count)
                    {
                        StartCoroutine(m_ObjHeroTagList[i].SetData(_heros[i]));
                    }
                    else
                    {
                        // Example: previous {3, 5} and new {5, 3} have the same count but differ
                        // at position 0, so the badge is rebuilt; {3, 5} again leaves it alone.
                        for (int y = 0; y < _heros[i].Count; y++)
                        {
                            if (m_HeroTages[i][y] != _heros[i][y])
                            {
                                StartCoroutine(m_ObjHeroTagList[i].SetData(_heros[i]));
                                break;
                            }
                        }
                    }
                }
            }
        }
        // Stored per slot so the next call only rebuilds changed badges; empty slots store null.
        m_HeroTages = _heros;
    }

    /// <summary>
    /// Loads a model for each slot of m_HeroIDList with an id above 0, passing the 1-based ground
    /// point, turns off dragging on that slot, and deletes models in every other slot. The load
    /// callback marks the leader once its model exists and moves the formation to UI_ObjEffect.
    /// </summary>
    private void setEnemyHeroListAndLeader()
    {
        if (m_FormationCtrl != null)
        {
            if (m_LeaderId <= 0)
            {
                // With no leader, refreshTeamLeader runs; when the player's team list exists it
                // hides the halo and sets PlayerData.TeamLeader to 0.
                refreshTeamLeader(m_LeaderId);
            }
            
            for (int i = 0; i < 6; ++i)
            {
                if (m_HeroIDList != null && m_HeroIDList.Count > i && m_HeroIDList[i].id > 0)
                {
                    LoadAssetBundle_Callback<int> callback = null;
                    // The loader hands back the slot index, and the callback compares that slot's
                    // id with m_LeaderId, so the leader mark is applied once the leader's model
                    // has loaded.
                    callback = new LoadAssetBundle_Callback<int>((index) =>
                    {
                        if (m_LeaderId == m_HeroIDList[index].id)
                        {
                            refreshEnemyTeamLeader(m_LeaderId);
                        }
                        UICommon.SetLayerWithChild(m_FormationCtrl.gameObject, RenderLayer.UI_ObjEffect);
                    });
                    m_FormationCtrl.PutNewModel(m_HeroIDList[i].HeroLineup, m_HeroIDList[i].Star, i + 1, callback);
                    m_TouchObj[i].GetComponent<UIDragDropItem2>().enabled = false;
                }
                else
                {
                    m_FormationCtrl.DeleteModel(i + 1);
                }
            }
        }
    }



    /// <summary>
    /// Reloads m_HeroIDList and m_LeaderId from the player's team, refreshes tag badges, then syncs
    /// models: filled slots stay draggable and only the slot holding putId gets a new model, while
    /// empty slots lose theirs. With the default putId of 0 no model is loaded, since only ids
    /// above 0 reach that check.
    /// </summary>
    private void setHeroListAndLeader(int putId = 0)
    {
        // If PlayerData.Team is null, m_HeroIDList stays as the cleared list, so every model is
        // deleted below.
        if (m_HeroIDList != null)
            m_HeroIDList.Clear();
        // -1 stands for no leader until the team leader index resolves to a hero.
        m_LeaderId = -1;
        if (PlayerData.Team != null)
        {
            m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(HeroWrapper.GetHeroTeamID());
        }
        if (HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader) != null)
        {
            m_LeaderId = HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id;
        }

        CheckHeroTag();

        if (m_FormationCtrl != null)
        {
			if (m_LeaderId <= 0)
			{
				refreshTeamLeader(m_LeaderId);
			}
            
            for (int i = 0; i < 6; ++i)
            {
                if (m_HeroIDList != null && m_HeroIDList.Count > i && m_HeroIDList[i].id > 0)
                {
                    LoadAssetBundle_Callback<int> callback = null;
                    callback = new LoadAssetBundle_Callback<int>((index) =>
                    {
                        if (m_LeaderId == m_HeroIDList[index].id)
                        {
                            refreshTeamLeader(m_LeaderId);
                        }
                    });
                    // Only the newly placed hero's model is loaded; others already exist, while
                    // empty slots are deleted.
                    if (m_HeroIDList[i].id == putId)
                    {
                        m_FormationCtrl.PutNewModel(m_HeroIDList[i].HeroLineup, m_HeroIDList[i].Star, i + 1, callback);
                    }
                    // Dragging is turned back on for filled slots, which setEnemyHeroListAndLeader
                    // turns off.
                    m_TouchObj[i].GetComponent<UIDragDropItem2>().enabled = true;
                }
                else
                {
                    m_FormationCtrl.DeleteModel(i + 1);
                }
            }
        }
    }

    /// <summary>
	/// 切换主角
	/// </summary>
	/// <param name="index"></param>
	protected override void ChangeTeamLeader(int index)
	{
		GameObject thisObj = gameObject;
		// Empty slots and heroes with Identity 9 cannot become leader.
		if (m_HeroIDList[index - 1].id == 0 || HeroWrapper.FindHeroInfo(m_HeroIDList[index - 1].id).Identity == 9)
		{
			return;
		}
		
		// The leader is set from the index list (GetHeroTeam), not the ID list, matching
		// PlayerData.TeamLeader holding a hero index.
		HeroWrapper.SetTeamLeader(HeroWrapper.GetHeroTeam()[index - 1]);
        m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip();
        m_LeaderId = HeroWrapper.GetHeroByIndex(HeroWrapper.GetTeamLeader()).id;
		// The formation control gets fresh team and leader values rather than m_HeroIDList.
		m_FormationCtrl.SetHeroIDList(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(), HeroWrapper.GetHeroByIndex(HeroWrapper.GetTeamLeader()).id);
		_refreshTeamLeader(m_LeaderId);

        m_HaloLbl.text = SkillWrapper.FindSkillInfo(HeroWrapper.GetHeroInfoByIndex(HeroWrapper.GetTeamLeader()).LeaderAura).Name;
        NGuiHelper.ChangeSkillIconByID(m_HaloIcon.GetComponent<UISprite>(), HeroWrapper.GetHeroInfoByIndex(HeroWrapper.GetTeamLeader()).LeaderAura);
        // ClickOnLeadButton runs after the change only while no slot picking is in progress.
        if (!m_IsSetOnBattle)
        {
            ClickOnLeadButton();
        }
	}

    public override void SendCmdHeroOnBattle(CmdResultCallback callback = null)
    {
        // Guild teams, a missing last scene, and other players' line-ups are never sent.
        if ( StageWrapper.Difficulty == HardLevel.Guild )
        {
            return;
        }
        if (SceneMgr.m_LastSceneName == string.Empty)
        {
            return;
        }
        if (m_IsPlayerInfo)
        {
            return;
        }

        // Decides between a full team send, a leader-only send and no send by comparing with the
        // backups from HeroWrapper and PlayerData.TeamLeaderBak.
        bool _isChange = false;
        var _tempTeam = HeroWrapper.GetHeroTeam();
        var _tempTeamBak = HeroWrapper.GetHeroTeamBak();
        // The team counts as changed if any slot differs from the backup or the backup is shorter.
        for (var i = 0; i < _tempTeam.Count; i++)
        {
            // Example: team {3, 5, 0, 0, 0, 0} against backup {3, 5, 0, 0, 0} counts as changed at
            // i 5, because the backup is shorter.
            if (i >= _tempTeamBak.Count || _tempTeam[i] != _tempTeamBak[i])
            {
                _isChange = true;
                break;
            }
        }
        if (!_isChange)
        {
            // With an unchanged team only the leader is sent, and only if it differs from its
            // backup; the callback then runs after server success, or at once when nothing
            // changed.
            if ( PlayerData.TeamLeaderBak != PlayerData.TeamLeader )
            {
                Debug.Log( "PlayerData.TeamLeader: " + PlayerData.TeamLeader );
                // Leader-only request carrying PlayerData.TeamLeader, a hero index.
                HttpCmd _leadCmd = HttpCmd.CmdSetTeamLead( PlayerData.TeamLeader );
                UIManager.GetCoroutineHost().StartCoroutine( HttpBase.SendMsg(_leadCmd, ( ret, strJson ) =>
                {
                    Debug.Log( "SetTeamLead: " + strJson );
                    if (ret == HttpResult.Success)
                    {
                        PELVATIA_Common _cmdReturnInfoCommon = GameJson.ToObject<PELVATIA_Common>(strJson);
                        // The reply's rt must equal the Success result value; any other code
                        // leaves TeamLeaderBak as it was, so the leader is sent again next time.
                        if (_cmdReturnInfoCommon.rt == (int)ret)
                        {
                            // On success the town scene's team members are rebuilt from the
                            // updated team.
                            Town_Manager.SceneCtrl.CreateTeamMember(HeroWrapper.GetTeamHeroInfoOnlyWithEquip());
                            PlayerData.TeamLeaderBak = PlayerData.TeamLeader;
                            if ( callback != null )
                            {
                                callback();
                            }
                        }
                        
                    }
                }, 0, 6, true ) );
            }
            else
            {
                if ( callback != null )
                {
                    callback();
                }
            }
            return;
        }

        // The full request sends the team index array together with the current leader, so both
        // backups can be updated from one reply.
        HttpCmd _httpCmd = HttpCmd.CmdHeroOnBattle(HeroWrapper.GetHeroTeam().ToArray(), PlayerData.TeamLeader);
        // Captured for the hint shown when the server rejects the team.
        GameObject thisObj = gameObject;
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(_httpCmd,
            (ret, strJson) =>
            {
                Debug.Log("BattleOn: " + strJson);
                if (ret == HttpResult.Success)
                {
                    NTM_HeroOnBattle CmdResultInfoGetHeroOnBattle = GameJson.ToObject<NTM_HeroOnBattle>(strJson);
                    if (CmdResultInfoGetHeroOnBattle.rt == (int)ret)
                    {
                        PlayerData.TeamLeaderBak = PlayerData.TeamLeader;
                        // The backup is updated only after the server confirms, so a failed send
                        // is retried on the next call.
                        for (var i = 0; i < _tempTeam.Count; i++)
                        {
                            // The backup grows with Add when it is shorter, so after success it
                            // holds at least as many entries as the team, each equal to the team's
                            // value.
                            if (i < _tempTeamBak.Count)
                            {
                                _tempTeamBak[i] = _tempTeam[i];
                            }
                            else
                            {
                                _tempTeamBak.Add(_tempTeam[i]);
                            }
                        }
                        Town_Manager.SceneCtrl.CreateTeamMember(HeroWrapper.GetTeamHeroInfoOnlyWithEquip());
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                    else
                    {
                        // A server-side rejection keeps the local team, so it differs from the
                        // backup, and asks the player to refresh.
                        Debug.Log(CmdResultInfoGetHeroOnBattle.err);
                        UI_Tips.MessageHint(thisObj, GameData.GetLocalText("UI_Formation_Hero", "RefreshLineup"));
                    }
                }
            }, 0, 6, true));
    }

    /// <summary>
    /// 武将上阵
    /// </summary>
	public virtual void PutHeroOnBattle(int heroId)
    {
        if (m_IsSetTeamLeader)
        {
            ClickOnLeadButton();
        }
        // A second put request while slot picking is active cancels picking instead of placing.
        if (m_IsSetOnBattle)
        {
            m_IsSetOnBattle = false;
            OffFinger();
            return;
        }

        // Recorded before slot choice so putModel, whether called here or from a later slot click,
        // knows which hero to place.
        m_CurHeroId = heroId;

        List<int> _tempHeroTeam = HeroWrapper.GetHeroTeamID();
        // With no team, six empty slots are used locally.
        if (_tempHeroTeam == null)
        {
            _tempHeroTeam = new List<int>();
            _tempHeroTeam.Add(0);
            _tempHeroTeam.Add(0);
            _tempHeroTeam.Add(0);
            _tempHeroTeam.Add(0);
            _tempHeroTeam.Add(0);
            _tempHeroTeam.Add(0);
        }
        // Class below 2 fills the first free slot from the front; other classes fill from the
        // back. If full, the player picks a slot.
        if (HeroWrapper.FindHeroInfo(heroId).Class < 2)
        {
            for (int i = 0; i < 6; i++)
            {
                if (_tempHeroTeam[i] <= 0)
                {
                    putModel(i);
                    return;
                }
            }
        }
        else
        {
            for (int j = 5; j > -1; j--)
            {
                if (_tempHeroTeam[j] <= 0)
                {
                    putModel(j);
                    return;
                }
            }
        }

        // All six slots are filled, so the finger hints are shown and m_IsSetOnBattle is flipped
        // on for the next slot click.
        showFingerOnBattle( heroId );
    }
    /// <summary>
    /// Removes the hero with this ID from the team and refreshes everything that depends on it;
    /// returns true only when the hero was found and cleared, false after showing a hint otherwise.
    /// </summary>
    public virtual bool HeroOffFormation(int id)
    {
        // Leader picking and slot picking are both ended first, but unlike PutHeroOnBattle the
        // removal goes on afterwards.
        if (m_IsSetTeamLeader)
        {
            ClickOnLeadButton();
        }
        if (m_IsSetOnBattle)
        {
            m_IsSetOnBattle = false;
            OffFinger();
        }
        List<int> _tempHeroTeam = HeroWrapper.GetHeroTeamID();
        if (_tempHeroTeam == null)
        {
            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Formation_Hero", "OffLineTips1"));
            return false;
        }
        // The hero at index 1 cannot be taken off outside guild mode.
        if (!m_IsGuild && HeroWrapper.GetHeroByIndex(1).id == id)
        {
            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Formation_Hero", "OffLineTips2"));
            return false;
        }
        for (int i = 0; i < _tempHeroTeam.Count; i++)
        {
            if (_tempHeroTeam[i] == id)
            {
                // Only the first matching slot is cleared, since the method returns inside the
                // loop.
                _tempHeroTeam[i] = 0;
                // When the leader is removed, the first remaining hero in slot order becomes
                // leader, or none if the team is empty.
                if (id == HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id)
                {
                    bool _isTeam = false;
                    for (int j = 0; j < _tempHeroTeam.Count; j++)
                    {
                        // Example: team {0, 12, 0, 8, 0, 0} with leader 12 removed clears slot 1,
                        // then the first remaining hero 8 becomes leader.
                        if (_tempHeroTeam[j] > 0)
                        {
                            refreshTeamLeader(_tempHeroTeam[j]);
                            _isTeam = true;
                            break;
                        }
                    }
                    if (!_isTeam)
                    {
                        refreshTeamLeader(0);
                    }
                }
                // DeleteModel takes the 1-based ground point, hence i + 1.
                m_FormationCtrl.DeleteModel(i + 1);

                if (m_HeroPanel != null)
                {
                    m_HeroPanel.SetHeroOnOrOff(id, false);
                }
                // After refreshTeamLeader(0) PlayerData.TeamLeader is 0, and when the lookup then
                // gives no hero the models are refreshed with leader 0.
                if (HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader) != null)
                {
                    m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(_tempHeroTeam), HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id);
                }
                else
                {
                    m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(_tempHeroTeam), 0);
                }
                // Writes the edited ID list back as the player's team, so later reads see the slot
                // as empty.
                HeroWrapper.SetPlayerDataTeamByID(_tempHeroTeam);

                if (m_HeroPanel != null)
                {
                    m_HeroPanel.SetFormation(this, HeroWrapper.GetHeroTeamID());
                }
                refreshFightPower();

                // Called with no putId, so no model is loaded; it only reloads the lists and
                // deletes the emptied slot's model.
                setHeroListAndLeader();
                m_TouchObj[i].transform.Find("jiahao").gameObject.SetActive(true);
                // The slot's jiahao button reappears and blinks to show it is free again.
                NGuiHelper.XingxingBlink(m_TouchObj[i].transform.Find("jiahao").gameObject);
				if (m_SkipComboSkillPanel != null)
				{
					m_SkipComboSkillPanel.InitData(ModelType.BigModel, HeroWrapper.GetHeroTeamID());
				}
                return true;
            }
        }
        // Reached when the hero is not on the team.
        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Formation_Hero", "OffLineTips1"));
        return false;
    }


    /// <summary>
    /// Marks the leader model for another player's list; unlike refreshTeamLeader it leaves the
    /// halo and PlayerData.TeamLeader untouched.
    /// </summary>
    private void refreshEnemyTeamLeader(int leaderId)
    {
        if (m_HeroIDList == null)
        {
            m_FormationCtrl.SetModelLeader(null, leaderId);
            return ;
        }
        
        if (leaderId > 0)
        {
            m_FormationCtrl.SetModelLeader(m_HeroIDList, leaderId);
        }
        else
        {
            m_FormationCtrl.SetModelLeader(m_HeroIDList, leaderId);
        }

    }

    /// <summary>
    /// leaderId is a hero ID. A positive ID marks the model, runs _refreshTeamLeader, shows the
    /// halo name and icon of that hero's LeaderAura, and stores the hero's index in
    /// PlayerData.TeamLeader. Zero or less unmarks, hides the halo and sets PlayerData.TeamLeader
    /// to 0. With no team list it only updates the model and hides the halo, leaving
    /// PlayerData.TeamLeader as it was.
    /// </summary>
    private void refreshTeamLeader(int leaderId)
	{
		var _tem = HeroWrapper.GetHeroTeamID();
		if (_tem == null)
		{
			m_FormationCtrl.SetModelLeader(null, leaderId);
			m_HaloLbl.gameObject.SetActive(false);
			m_HaloIcon.SetActive(false);
			return;
		}
		if (leaderId > 0)
		{
			m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(_tem), leaderId);
			_refreshTeamLeader(leaderId);
			m_HaloLbl.text = SkillWrapper.FindSkillInfo(HeroWrapper.FindHeroInfo(leaderId).LeaderAura).Name;
			m_HaloLbl.gameObject.SetActive(true);
			NGuiHelper.ChangeSkillIconByID(m_HaloIcon.GetComponent<UISprite>(), HeroWrapper.FindHeroInfo(leaderId).LeaderAura);
			m_HaloIcon.SetActive(true);
            // Stores the leader as the hero's index, not its ID; 0 means no leader.
            PlayerData.TeamLeader = HeroWrapper.GetHeroByID(leaderId).index;
		}
		else
		{
            m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(_tem), leaderId);
			m_HaloLbl.gameObject.SetActive(false);
			m_HaloIcon.SetActive(false);
            PlayerData.TeamLeader = 0;
		}
	}

    /// <summary>
    /// Returns the mode most recently set by HeroListMode, PlayerInfoMode or
    /// SetFormationWithBattleChoose.
    /// </summary>
    public PlayerInfoType GetFormationType()
    {
        return m_PlayerInfoType;
    }
}
