/*
 * Runs a world-boss team editor on top of the shared formation screen. It edits the six-slot hero
 * id list in PlayerData.WorldBossTeam and the leader id in PlayerData.WorldBossTeamLeader in
 * place, then redraws the models, leader halo and combat power after each change. Awake takes a
 * snapshot of the team and leader. SendCmdHeroOnBattle compares the current team against that
 * snapshot, sends the lineup only when something differs, and takes a new snapshot only after a
 * successful reply. Placing a hero goes through putModel, which calls HeroOffFormation to clear an
 * occupied slot. BtnClick switches the hero list and combo-skill panels that createPanel builds
 * and OnDestroy destroys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Formation_AttackWorldBoss : UI_Formation_Hero
{
    /// <summary>
    /// Leader id at the last snapshot, taken in Awake or after a successful send.
    /// SendCmdHeroOnBattle compares it with the current leader.
    /// </summary>
    private int m_OldDefTeamLeader;
    private int m_oldPower;
    /// <summary>
    /// Team slots at the last snapshot. AddRange copies the int ids, so later in-place edits to
    /// PlayerData.WorldBossTeam do not change this list.
    /// </summary>
    private List<int> m_OldDefTeam = new List<int>();
    /// <summary>
    /// Merges the asset name lists of the base formation, the rob-gold formation and the skip-combo
    /// panel. OnDestroy releases exactly this list, so any asset this screen loads must be added
    /// here to be freed.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> list = UI_Formation.GetResName();
        list.AddRange(UI_RobGoldFormation.GetResName());
        list.AddRange(UI_SkipComboSkill.GetResName());
        return list;
    }

    private void Awake()
    {
        base.Awake();
        base.transform.Find("zhengxiing").gameObject.SetActive(true);
        base.transform.Find("anniu").gameObject.SetActive(false);
        base.transform.Find("zhengxiing/icon_wo").gameObject.SetActive(false);
        // s_FormationType is static, so this sets the formation type for every user of
        // UI_RobGoldFormation, not only this screen.
        UI_RobGoldFormation.s_FormationType = FormationType.WorldBoss;
        this.m_Close = base.transform.Find("zhengxiing/guanbi").gameObject;
        this.m_FormatPanel.transform.Find("zheban1").gameObject.SetActive(true);
        this.m_PetButton = base.transform.Find("anniu/chongwu").gameObject;
        this.m_PowerLbl = base.transform.Find("zhengxiing/icon_wo/power_tag_lbl").gameObject;
        // With a left pivot and free resizing, the power label grows to the right as the number
        // gets longer.
        this.m_PowerLbl.GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        this.m_PowerLbl.GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        // All four backgrounds share one handler. BtnClick tells them apart by comparing the
        // clicked object against each Find result.
        UIEventListener.Get(m_FormatButton.transform.Find("zhengxinganniu_bg").gameObject).onClick = BtnClick;
        UIEventListener.Get(m_FormatButton.transform.Find("zhengxinganniu_bg2").gameObject).onClick = BtnClick;
        UIEventListener.Get(m_ComboSkillButton.transform.Find("zj_bg").gameObject).onClick = BtnClick;
        UIEventListener.Get(m_ComboSkillButton.transform.Find("zj_bg2").gameObject).onClick = BtnClick;
        this.m_Close.SetActive(false);
        // Snapshot used by SendCmdHeroOnBattle to decide whether a send is needed.
        this.m_OldDefTeam.AddRange(PlayerData.WorldBossTeam);
        this.m_OldDefTeamLeader = PlayerData.WorldBossTeamLeader;
        UICommon.SetGameObjToCurtain(gameObject);
        this.refreshFightPower();
    }

    /// <summary>
    /// Rebuilds m_HeroIDList from the team and reloads the leader id, then walks the six slots. For
    /// a filled slot, a model is loaded only when the hero id equals putId, and dragging is
    /// enabled. For an empty slot, the model at the 1-based position i + 1 is deleted. Example:
    /// putId 37 in slot index 2 calls PutNewModel at position 3. The default putId of 0 loads
    /// nothing, because only ids above 0 reach the comparison.
    /// </summary>
    private void setHeroListAndLeader(int putId = 0)
    {
        if (this.m_HeroIDList != null)
        {
            this.m_HeroIDList.Clear();
        }
        this.m_LeaderId = -1;
        if (PlayerData.WorldBossTeam != null)
        {
            this.m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(PlayerData.WorldBossTeam);
        }
        this.m_LeaderId = PlayerData.WorldBossTeamLeader;
        if (this.m_FormationCtrl != null)
        {
            // With no positive leader, the halo is hidden right away. Otherwise the leader is
            // marked later, in the load callback, once the leader's model exists.
            if (this.m_LeaderId <= 0)
            {
                this.refreshTeamLeader(this.m_LeaderId);
            }
            for (int i = 0; i < 6; i++)
            {
                if (this.m_HeroIDList != null && this.m_HeroIDList.Count > i && this.m_HeroIDList[i].id > 0)
                {
                    LoadAssetBundle_Callback<int> loadAssetBundle_Callback = null;
                    // The callback gets the slot index and reads m_HeroIDList when it runs, not
                    // when it was created.
                    loadAssetBundle_Callback = delegate (int index)
                    {
                        if (this.m_LeaderId == this.m_HeroIDList[index].id)
                        {
                            this.refreshTeamLeader(this.m_LeaderId);
                        }
                    };
                    if (this.m_HeroIDList[i].id == putId)
                    {
                        this.m_FormationCtrl.PutNewModel(this.m_HeroIDList[i].HeroLineup, this.m_HeroIDList[i].Star, i + 1, loadAssetBundle_Callback);
                    }
                    m_TouchObj[i].GetComponent<UIDragDropItem2>().enabled = true;
                }
                else
                {
                    this.m_FormationCtrl.DeleteModel(i + 1);
                }
            }
        }
    }

    /// <summary>
    /// Handles three cases. A null team clears the model leader and hides the halo. A positive id
    /// marks that hero, shows its LeaderAura skill name and icon, and stores the id in PlayerData.
    /// Any other id marks the models with that id and hides the halo.
    /// </summary>
    private void refreshTeamLeader(int leaderId)
    {
        List<int> worldBossTeam = PlayerData.WorldBossTeam;
        if (worldBossTeam == null)
        {
            this.m_FormationCtrl.SetModelLeader(null, leaderId);
            this.m_HaloLbl.gameObject.SetActive(false);
            this.m_HaloIcon.SetActive(false);
        }
        else
        {
            if (leaderId > 0)
            {
                this.m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(worldBossTeam), leaderId);
                this._refreshTeamLeader(leaderId);
                this.m_HaloLbl.text = SkillWrapper.FindSkillInfo(HeroWrapper.FindHeroInfo(leaderId).LeaderAura).Name;
                this.m_HaloLbl.gameObject.SetActive(true);
                NGuiHelper.ChangeSkillIconByID(this.m_HaloIcon.GetComponent<UISprite>(), HeroWrapper.FindHeroInfo(leaderId).LeaderAura);
                this.m_HaloIcon.SetActive(true);
                // Only a positive id is written back. A call with 0 leaves
                // PlayerData.WorldBossTeamLeader holding its previous value.
                PlayerData.WorldBossTeamLeader = leaderId;
            }
            else
            {
                this.m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(worldBossTeam), leaderId);
                this.m_HaloLbl.gameObject.SetActive(false);
                this.m_HaloIcon.SetActive(false);
            }
        }
    }

    private void refreshFightPower()
    {
        base.SetFightPower(HeroWrapper.GetWorldBossTeamCombatPower(), false);
    }

    /// <summary>
    /// index is 0-based. An occupied slot is first emptied through HeroOffFormation, and a false
    /// return aborts the placement. wasLeader is read before that call, because HeroOffFormation
    /// may hand the leadership to another hero.
    /// </summary>
    private void putModel(int index)
    {
        List<int> worldBossTeam = PlayerData.WorldBossTeam;
        int num = worldBossTeam[index];
        bool wasLeader = num == PlayerData.WorldBossTeamLeader;
        if (num > 0 && !this.HeroOffFormation(num))
        {
            return;
        }
        // The badge check only shows a hint naming the hero. Placement goes on either way.
        if (GameData.GetSystemIsOpen<UI_ComboSkill>(-1, false))
        {
            NTM_Hero heroByID = HeroWrapper.GetHeroByID(this.m_CurHeroId);
            tbl_HeroInfo hero = HeroWrapper.FindHeroInfo(this.m_CurHeroId);
            if (heroByID != null && heroByID.Badge != null && heroByID.Badge[0][0] <= 0)
            {
                UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_Formation_HeroList", "UnequipComboSkill"), hero.Name));
            }
        }
        // Writes into the shared PlayerData list itself, so the change is visible to every other
        // reader right away.
        worldBossTeam[index] = this.m_CurHeroId;
        if (this.m_HeroPanel != null)
        {
            this.m_HeroPanel.SetHeroOnOrOff(this.m_CurHeroId, true);
        }
        // The new hero becomes leader when it replaces the leader or lands in a slot holding 0.
        // Example: slot 2 holds leader 15, and placing hero 22 there makes 22 the leader.
        if (wasLeader || num == 0)
        {
            this.refreshTeamLeader(this.m_CurHeroId);
        }
        // Passing the new id makes setHeroListAndLeader load only that hero's model.
        this.setHeroListAndLeader(this.m_CurHeroId);
        this.refreshFightPower();
        if (this.m_SkipComboSkillPanel != null)
        {
            // The skip-combo panel is rebuilt from the updated team, so its list matches the new
            // lineup.
            this.m_SkipComboSkillPanel.InitData(ModelType.BigModel, PlayerData.WorldBossTeam, false);
        }
    }

    /// <summary>
    /// Re-applies UI depth to the hero panel and its scroll view, the skip-combo panel and its
    /// inner ScrollView, m_Tex's parent, and finally this object. Each panel is skipped if it has
    /// not been created.
    /// </summary>
    public void SetScrollViewDepth()
    {
        if (this.m_HeroPanel != null)
        {
            UIManager.SetDepth(this.m_HeroPanel.gameObject);
            this.m_HeroPanel.SetScrollViewDepth();
        }
        if (this.m_SkipComboSkillPanel != null)
        {
            UIManager.SetDepth(this.m_SkipComboSkillPanel.gameObject);
            UIManager.SetDepth(this.m_SkipComboSkillPanel.transform.Find("info/items/ScrollView").gameObject);
        }
        UIManager.SetDepth(this.m_Tex.transform.parent.gameObject);
        UIManager.SetDepth(gameObject);
    }

    /// <summary>
    /// First leaves leader-select mode. If the screen is waiting for a slot pick, the click only
    /// ends that mode. Otherwise, heroes with Class below 2 fill the first empty slot scanning from
    /// index 0, and other heroes scan from index 5 down. Example: for the team [5,0,0,8,0,0], a
    /// class 1 hero goes to index 1 and a class 3 hero goes to index 5.
    /// </summary>
    public override void PutHeroOnBattle(int heroId)
    {
        if (this.m_IsSetTeamLeader)
        {
            this.ClickOnLeadButton();
        }
        if (this.m_IsSetOnBattle)
        {
            this.m_IsSetOnBattle = false;
            this.OffFinger();
            return;
        }
        this.m_CurHeroId = heroId;
        List<int> list = PlayerData.WorldBossTeam;
        // This six-zero list only drives the slot choice. It is not stored into
        // PlayerData.WorldBossTeam, and putModel reads that list itself.
        if (list == null || list.Count == 0)
        {
            list = new List<int>();
            list.Add(0);
            list.Add(0);
            list.Add(0);
            list.Add(0);
            list.Add(0);
            list.Add(0);
        }
        if (HeroWrapper.FindHeroInfo(heroId).Class < 2)
        {
            for (int i = 0; i < 6; i++)
            {
                if (list[i] <= 0)
                {
                    this.putModel(i);
                    return;
                }
            }
        }
        else
        {
            for (int num = 5; num > -1; num--)
            {
                if (list[num] <= 0)
                {
                    this.putModel(num);
                    return;
                }
            }
        }
        // With no empty slot, the user is asked to pick one. objClick then handles the pick while
        // m_IsSetOnBattle is set.
        base.showFingerOnBattle(heroId);
    }

    /// <summary>
    /// index is the 1-based slot taken from the touch object's name, and an empty slot is ignored.
    /// The leader is set from the team slot, the hero list is rebuilt, and the halo name and icon
    /// are redrawn from the leader's LeaderAura.
    /// </summary>
    protected override void ChangeTeamLeader(int index)
    {
        if (this.m_HeroIDList[index - 1].id == 0)
        {
            return;
        }
        PlayerData.WorldBossTeamLeader = PlayerData.WorldBossTeam[index - 1];
        this.m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(PlayerData.WorldBossTeam);
        this.m_LeaderId = PlayerData.WorldBossTeamLeader;
        this.m_FormationCtrl.SetHeroIDList(this.m_HeroIDList, this.m_LeaderId);
        this.m_HaloLbl.gameObject.SetActive(true);
        this.m_HaloIcon.gameObject.SetActive(true);
        this._refreshTeamLeader(this.m_LeaderId);
        this.m_HaloLbl.text = SkillWrapper.FindSkillInfo(GameData.FindCharacterInfo(this.m_LeaderId).LeaderAura).Name;
        NGuiHelper.ChangeSkillIconByID(this.m_HaloIcon.GetComponent<UISprite>(), HeroWrapper.FindHeroInfo(this.m_LeaderId).LeaderAura);
        // Calls ClickOnLeadButton, as the other entry points do when leader-select mode is on,
        // unless slot-pick mode is active.
        if (!this.m_IsSetOnBattle)
        {
            this.ClickOnLeadButton();
        }
    }

    /// <summary>
    /// Waits 0.5 seconds, then shows a hint made of the localized "Active" text followed by the
    /// name.
    /// </summary>
    private IEnumerator ShowTip(string Name)
    {
        yield return new WaitForSeconds(0.5f);
        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_Relationship", "Active") + Name);
    }

    /// <summary>
    /// The slot objects are named by number, and int.Parse of the name gives the 1-based slot.
    /// Leader-select mode changes the leader, and slot-pick mode places m_CurHeroId at the 0-based
    /// slot. Otherwise a tip popup is shown for the hero in that slot.
    /// </summary>
    protected override void objClick(GameObject obj)
    {
        if (this.m_IsSetTeamLeader)
        {
            int index = int.Parse(obj.name);
            ChangeTeamLeader(index);
            return;
        }
        if (this.m_IsSetOnBattle)
        {
            this.putModel(int.Parse(obj.name) - 1);
            this.OffFinger();
            return;
        }
        int index2 = int.Parse(obj.name) - 1;
        List<int> worldBossTeam = PlayerData.WorldBossTeam;
        NTM_LineUp heroLineupInfo = HeroWrapper.GetHeroLineupInfo(worldBossTeam[index2], false);
        GameObject gameObject = this.m_TouchObj[int.Parse(obj.name) - 1];
        Vector3 screenPos = UICommon.GetScreenPos(gameObject.transform.position, true);
        PicTipsBgType type;
        // Slots at index 2 and 5 open the tip with a top-left background, and every other slot
        // uses bottom-left.
        if (index2 == 2 || index2 == 5)
        {
            type = PicTipsBgType.VerticalTopLeft;
        }
        else
        {
            type = PicTipsBgType.VerticalBottomLeft;
        }
        // An empty slot shows no tip.
        if (worldBossTeam[index2] <= 0)
        {
            return;
        }
        List<NTM_LineUp> list2 = new List<NTM_LineUp>();
        // Stays -1 when no slot holds the stored leader id.
        int leaderIndex = -1;
        for (int i = 0; i < worldBossTeam.Count; i++)
        {
            list2.Add(HeroWrapper.GetHeroLineupInfo(worldBossTeam[i], false));
            if (worldBossTeam[i] == PlayerData.WorldBossTeamLeader)
            {
                leaderIndex = i;
            }
        }
        UI_PicTips.SetFormationHero(list2, index2, leaderIndex, type, screenPos, PlayerData.NickName, UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic, PlayerData.Pets.ToArray());
        base.ShowHeroTeamHalo1(worldBossTeam[index2], worldBossTeam);
    }

    /// <summary>
    /// Leaves both selection modes, then clears the first slot holding id by setting it to 0. When
    /// the leader leaves, leadership passes to the first remaining hero, scanning from index 0.
    /// Example: the team [0,12,7] with leader 12 becomes [0,0,7] with leader 7. A null team or an
    /// id not found shows a hint and returns false, which putModel treats as a reason to cancel
    /// placement.
    /// </summary>
    public override bool HeroOffFormation(int id)
    {
        if (this.m_IsSetTeamLeader)
        {
            this.ClickOnLeadButton();
        }
        if (this.m_IsSetOnBattle)
        {
            this.m_IsSetOnBattle = false;
            this.OffFinger();
        }
        List<int> defTeam = PlayerData.WorldBossTeam;
        if (defTeam == null)
        {
            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Formation_ArenaDef", "OffLineTips1"));
            return false;
        }
        for (int i = 0; i < defTeam.Count; i++)
        {
            if (defTeam[i] == id)
            {
                defTeam[i] = 0;
                if (id == PlayerData.WorldBossTeamLeader)
                {
                    bool flag = false;
                    for (int j = 0; j < defTeam.Count; j++)
                    {
                        if (defTeam[j] > 0)
                        {
                            this.refreshTeamLeader(defTeam[j]);
                            flag = true;
                            break;
                        }
                    }
                    // With no hero left, refreshTeamLeader(0) hides the halo. It does not store 0
                    // in PlayerData.
                    if (!flag)
                    {
                        this.refreshTeamLeader(0);
                    }
                }
                this.m_FormationCtrl.DeleteModel(i + 1);
                if (this.m_HeroPanel != null)
                {
                    this.m_HeroPanel.SetHeroOnOrOff(id, false);
                }
                this.m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(defTeam), PlayerData.WorldBossTeamLeader);
                this.refreshFightPower();
                // With the default putId of 0 this loads no model, and the removed slot's model
                // was already deleted above.
                this.setHeroListAndLeader();
                if (this.m_SkipComboSkillPanel != null)
                {
                    this.m_SkipComboSkillPanel.InitData(ModelType.BigModel, PlayerData.WorldBossTeam, false);
                }
                return true;
            }
        }
        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Formation_ArenaDef", "OffLineTips1"));
        return false;
    }

    /// <summary>
    /// Gets the hero list panel, parents it under this screen, and recommends heroes whose handbook
    /// tag matches the current week's boss Tag. It then binds the panel to the team list. The
    /// skip-combo panel is created and filled in the same way but stays hidden until BtnClick shows
    /// it. callback runs synchronously at the end.
    /// </summary>
    private void createPanel(Action callback = null)
    {
        this.m_HeroPanel = UIManager.GetHeroFormation();
        this.m_HeroPanel.transform.parent = base.transform;
        this.m_HeroPanel.gameObject.SetActive(true);
        tbl_WorldBossInfo worldBossInfo = GameData.GetWorldBossInfo(UI_WorldBoss.WorldBossInfo.BossInfo.OpenWeek);
        this.m_HeroPanel.SetRecommendHeros(HeroWrapper.GetHeroIDListByHandbookTag(1, worldBossInfo.Tag));
        this.m_HeroPanel.transform.Find("fang").gameObject.SetActive(false);
        this.m_HeroPanel.transform.Find("fanhui").gameObject.SetActive(true);
        this.m_HeroPanel.SetFormation(this, PlayerData.WorldBossTeam);
        this.m_HeroPanel.InitHeroData(false);
        UIManager.CreateUIBg(-1, this.m_HeroPanel.gameObject, 0.001f);
        UIManager.GrayShadeBg(-1, this.m_HeroPanel.gameObject, 0.7f);
        this.m_SkipComboSkillPanel = UIManager.GetSkipComboSkill();
        this.m_SkipComboSkillPanel.transform.parent = base.transform;
        this.m_SkipComboSkillPanel.InitData(ModelType.BigModel, PlayerData.WorldBossTeam, false);
        this.m_SkipComboSkillPanel.gameObject.SetActive(false);
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Does not send when the last scene name is empty or when the screen shows player info.
    /// Otherwise it compares the team slot by slot against the snapshot, then compares the leader.
    /// When either differs, it sends a six-entry array of hero indexes, with 0 for empty slots,
    /// together with the leader's index. Example: the snapshot [3,0,...] against the current
    /// [0,3,...] triggers a send.
    /// </summary>
    public override void SendCmdHeroOnBattle(CmdResultCallback callback = null)
    {
        if (SceneMgr.m_LastSceneName == string.Empty)
        {
            return;
        }
        if (this.m_IsPlayerInfo)
        {
            return;
        }
        bool flag = false;
        List<int> worldBossTeam = PlayerData.WorldBossTeam;
        for (int i = 0; i < this.m_OldDefTeam.Count; i++)
        {
            if (i >= this.m_OldDefTeam.Count || worldBossTeam[i] != this.m_OldDefTeam[i])
            {
                flag = true;
                break;
            }
        }
        if (PlayerData.WorldBossTeamLeader != this.m_OldDefTeamLeader)
        {
            flag = true;
        }
        if (flag)
        {
            // Captured so the asynchronous reply handler can anchor its hint.
            GameObject thisObj = gameObject;
            int[] array = new int[6];
            for (int j = 0; j < 6 && j < PlayerData.WorldBossTeam.Count; j++)
            {
                if (PlayerData.WorldBossTeam[j] > 0)
                {
                    array[j] = HeroWrapper.GetHeroByID(PlayerData.WorldBossTeam[j]).index;
                }
            }
            HttpCmd reqcmd = HttpCmd.CmdSetBossLineup(array, HeroWrapper.GetHeroByID(PlayerData.WorldBossTeamLeader).index);
            // The coroutine runs on UIManager's host, so it does not stop if this component is
            // disabled or destroyed before the reply arrives.
            UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(reqcmd, (HttpResult ret, string strJson) => {
                Debug.Log("BattleOn: " + strJson);
                if (ret == HttpResult.Success)
                {
                    NTM_HeroOnBattle nTM_HeroOnBattle = GameJson.ToObject<NTM_HeroOnBattle>(strJson);
                    // The snapshot is refreshed and callback invoked only on a successful result
                    // code. On failure the snapshot is kept, so the next call sends again.
                    if (nTM_HeroOnBattle.rt == (int)HttpResult.Success)
                    {
                        this.m_OldDefTeam.Clear();
                        this.m_OldDefTeam.AddRange(PlayerData.WorldBossTeam);
                        this.m_OldDefTeamLeader = PlayerData.WorldBossTeamLeader;
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                    else
                    {
                        Debug.Log(nTM_HeroOnBattle.err);
                        UI_Tips.MessageHint(thisObj, GameData.GetLocalText("UI_Formation_ArenaDef", "RefreshLineup"));
                    }
                }
            }, 0, 6f, true));
        }
    }

    /// <summary>
    /// Shows the formation panel, creates both side panels, and moves them and their children onto
    /// layer 10 before running callback.
    /// </summary>
    public void ShowFormation(Action callback)
    {
        this.m_FormatPanel.SetActive(true);
        this.createPanel();
        this.m_HeroPanel.gameObject.SetActive(true);
        UICommon.SetLayerWithChild(this.m_HeroPanel.gameObject, 10);
        UICommon.SetLayerWithChild(this.m_SkipComboSkillPanel.gameObject, 10);
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Switches to a compact layout. It hides the pet button, the secondary backgrounds and the
    /// left arrows, and moves the combo button to zhuijiji_pos. It also moves the formation panel
    /// to (-330, -28).
    /// </summary>
    public void SetFormation()
    {
        this.transform.Find("anniu").gameObject.SetActive(true);
        this.ShowBtn(false);
        m_PetButton.SetActive(false);
        this.m_FormatButton.transform.Find("zhengxinganniu_bg2").gameObject.SetActive(false);
        this.m_FormatButton.transform.Find("jiantou_zuo").gameObject.SetActive(false);
        this.m_ComboSkillButton.transform.position = base.transform.Find("zhuijiji_pos").position;
        this.m_ComboSkillButton.transform.Find("zj_bg2").gameObject.SetActive(false);
        this.m_ComboSkillButton.transform.Find("zj_zuo").gameObject.SetActive(false);
        this.m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(PlayerData.WorldBossTeam);
        this.m_LeaderId = PlayerData.WorldBossTeamLeader;
        this.m_Close.SetActive(false);
        this.m_FormatPanel.SetActive(true);
        this.m_FormatPanel.transform.localPosition = new Vector3(-330f, -28f, 0f);
        this.m_FormatPanel.transform.Find("zheban1").gameObject.SetActive(true);
        // Awake hid icon_wo. Reparenting the power label and picture to zhengxiing lets them show,
        // because a child of an inactive object stays inactive.
        base.transform.Find("zhengxiing/icon_wo/power_tag_lbl").parent = base.transform.Find("zhengxiing");
        base.transform.Find("zhengxiing/icon_wo/power_pic").parent = base.transform.Find("zhengxiing");
        this.m_PlayerInfoType = UI_PlayerInfo.PlayerInfoType.WorldBoss;
    }

    private void Start()
    {
        base.Start();
        // Opens the hero list on start by simulating a click on the main formation button.
        BtnClick(m_FormatButton.transform.Find("zhengxinganniu_bg").gameObject);
    }

    private void Update()
    {
        this.touchCloseTips();
    }

    private void OnDestroy()
    {
        base.OnDestroy();
        if (this.m_HeroPanel != null)
        {
            UnityEngine.Object.Destroy(this.m_HeroPanel.gameObject);
        }
        if (m_SkipComboSkillPanel != null)
        {
            UnityEngine.Object.Destroy(this.m_SkipComboSkillPanel.gameObject);
        }
        // Removes this screen's entry, then releases the assets listed by GetResName.
        UIManager.RemoveDict<UI_Formation_AttackWorldBoss>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    /// <summary>
    /// m_BtnLock ignores clicks while a slide runs, and each slide's final ActionCallback clears
    /// it. A formation-button click falls through to the combo check below, which returns because
    /// the object is not a combo button.
    /// </summary>
    protected void BtnClick(GameObject obj)
    {
        if (this.m_BtnLock)
        {
            return;
        }
        if (obj.Equals(m_FormatButton.transform.Find("zhengxinganniu_bg").gameObject) || obj.Equals(m_FormatButton.transform.Find("zhengxinganniu_bg2").gameObject))
        {
            if (this.m_HeroPanel == null)
            {
                return;
            }
            // When CheckOpenOrClose is true, fang slides from x -17 to 170 over 0.1 seconds after
            // a 0.01-second delay.
            if (this.m_HeroPanel.CheckOpenOrClose())
            {
                this.m_BtnLock = true;
                this.m_HeroPanel.transform.Find("fang").gameObject.SetActive(value: true);
                this.m_HeroPanel.transform.Find("fang").localPosition = new Vector3(-17f, -32f, 0f);
                iAction.AddAction(this.m_HeroPanel.transform.Find("fang").gameObject, new ActionSequence(new ActionBase[] { new ActionInterval(0.01f), new ActionMoveTo(0.1f, new Vector3(170f, -32f, 0f)), new ActionCallback(delegate
                {
                    this.m_HeroPanel.transform.Find("fang").gameObject.SetActive(value: true);
                    this.m_HeroPanel.transform.Find("fang").gameObject.SetActive(value: true);
                    this.m_BtnLock = false;
                }) }));
                // If the combo panel is open, it is closed and the curtain is left in place.
                // Otherwise, every curtain child except grayObj moves 751 units right and UI3D is
                // shown.
                if (this.m_SkipComboSkillPanel != null && this.m_SkipComboSkillPanel.gameObject.activeInHierarchy)
                {
                    this.m_SkipComboSkillPanel.gameObject.SetActive(value: false);
                    this.m_ComboSkillButton.transform.Find("zj_you").gameObject.SetActive(value: true);
                    this.m_ComboSkillButton.transform.Find("zj_zuo").gameObject.SetActive(value: false);
                }
                else
                {
                    Transform battleChooseLv3 = UIManager.GetCurtain().transform.Find("UI_BattleChooseLv3");
                    if (battleChooseLv3 != null)
                    {
                        for (int i = 0; i < battleChooseLv3.GetChildCount(); i++)
                        {
                            if (battleChooseLv3.GetChild(i).name != "grayObj")
                            {
                                iAction.AddAction(battleChooseLv3.GetChild(i).gameObject, new ActionMoveBy(0.2f, new Vector3(751f, 0f, 0f)));
                            }
                            if (battleChooseLv3.GetChild(i).name == "UI3D")
                            {
                                battleChooseLv3.GetChild(i).gameObject.SetActive(value: true);
                            }
                        }
                    }
                }
                this.m_FormatButton.transform.Find("jiantou_you").gameObject.SetActive(value: false);
                this.m_FormatButton.transform.Find("jiantou_zuo").gameObject.SetActive(value: true);
                base.moveBtnBattleChoose(true);
            }
            else
            {
                this.m_HeroPanel.ClickOpenAndClose(null, null);
                this.m_FormatButton.transform.Find("jiantou_you").gameObject.SetActive(value: true);
                this.m_FormatButton.transform.Find("jiantou_zuo").gameObject.SetActive(value: false);
                base.moveBtnBattleChoose(false);
                ResetState();
            }
        }
        // Everything below handles only the two combo-skill backgrounds.
        if (!obj.Equals(m_ComboSkillButton.transform.Find("zj_bg").gameObject) && !obj.Equals(m_ComboSkillButton.transform.Find("zj_bg2").gameObject))
        {
            return;
        }
        if (this.m_SkipComboSkillPanel == null)
        {
            return;
        }
        // Hiding the combo panel moves the curtain children back by -751 and shows UI3D.
        if (this.m_SkipComboSkillPanel.gameObject.activeInHierarchy)
        {
            this.m_SkipComboSkillPanel.gameObject.SetActive(value: false);
            this.m_ComboSkillButton.transform.Find("zj_you").gameObject.SetActive(value: true);
            this.m_ComboSkillButton.transform.Find("zj_zuo").gameObject.SetActive(value: false);
            base.moveBtnBattleChoose(false);
            Transform battleChooseLv3 = UIManager.GetCurtain().transform.Find("UI_BattleChooseLv3");
            if (battleChooseLv3 != null)
            {
                for (int j = 0; j < battleChooseLv3.GetChildCount(); j++)
                {
                    if (battleChooseLv3.GetChild(j).name != "grayObj")
                    {
                        iAction.AddAction(battleChooseLv3.GetChild(j).gameObject, new ActionMoveBy(0.2f, new Vector3(-751f, 0f, 0f)));
                    }
                    if (battleChooseLv3.GetChild(j).name == "UI3D")
                    {
                        battleChooseLv3.GetChild(j).gameObject.SetActive(value: true);
                    }
                }
            }
        }
        else
        {
            // When the combo panel opens while CheckOpenOrClose is false, the hero panel's fang is
            // hidden and reset to x -17. When it is true, the curtain slides right and UI3D is
            // hidden instead.
            if (!this.m_HeroPanel.CheckOpenOrClose())
            {
                this.m_HeroPanel.transform.Find("fang").gameObject.SetActive(value: false);
                this.m_HeroPanel.transform.Find("fang").localPosition = new Vector3(-17f, -32f, 0f);
                this.m_FormatButton.transform.Find("jiantou_you").gameObject.SetActive(value: true);
                this.m_FormatButton.transform.Find("jiantou_zuo").gameObject.SetActive(value: false);
            }
            else
            {
                Transform battleChooseLv3 = UIManager.GetCurtain().transform.Find("UI_BattleChooseLv3");
                if (battleChooseLv3 != null)
                {
                    for (int k = 0; k < battleChooseLv3.GetChildCount(); k++)
                    {
                        if (battleChooseLv3.GetChild(k).name != "grayObj")
                        {
                            iAction.AddAction(battleChooseLv3.GetChild(k).gameObject, new ActionMoveBy(0.2f, new Vector3(751f, 0f, 0f)));
                        }
                        if (battleChooseLv3.GetChild(k).name == "UI3D")
                        {
                            battleChooseLv3.GetChild(k).gameObject.SetActive(value: false);
                        }
                    }
                }
            }
            this.m_ComboSkillButton.transform.Find("zj_you").gameObject.SetActive(value: false);
            this.m_ComboSkillButton.transform.Find("zj_zuo").gameObject.SetActive(value: true);
            base.moveBtnBattleChoose(true);
            // info starts at x -170 and slides to 170 over 0.1 seconds, keeping its y value.
            this.m_SkipComboSkillPanel.transform.Find("info").localPosition = new Vector3(-170f, this.m_SkipComboSkillPanel.transform.Find("info").localPosition.y, 0f);
            this.m_SkipComboSkillPanel.gameObject.SetActive(value: true);
            this.m_BtnLock = true;
            iAction.AddAction(this.m_SkipComboSkillPanel.transform.Find("info").gameObject, new ActionSequence(new ActionBase[] { new ActionInterval(0.01f), new ActionMoveTo(0.1f, new Vector3(170f, this.m_SkipComboSkillPanel.transform.Find("info").localPosition.y, 0f)), new ActionCallback(delegate
            {
                this.m_BtnLock = false;
            }) }));
        }
    }

    /// <summary>
    /// index1 and index2 are 1-based slots. The swap is done in place on the shared team list. The
    /// leader is stored by hero id, not by slot, so it follows the moved hero. Example:
    /// ExchangeHero(1, 4) on [5,0,0,8,0,0] gives [8,0,0,5,0,0].
    /// </summary>
    public override void ExchangeHero(int index1, int index2)
    {
        List<int> worldBossTeam = PlayerData.WorldBossTeam;
        int num = worldBossTeam[index1 - 1];
        worldBossTeam[index1 - 1] = worldBossTeam[index2 - 1];
        worldBossTeam[index2 - 1] = num;
        this.m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(PlayerData.WorldBossTeam);
        this.m_LeaderId = PlayerData.WorldBossTeamLeader;
        this.m_FormationCtrl.SetHeroIDList(this.m_HeroIDList, this.m_LeaderId);
    }
}
