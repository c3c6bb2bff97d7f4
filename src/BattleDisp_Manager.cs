/*
 * Drives everything the player sees in a battle, on top of the logic state kept in BattleMain.
 * Awake registers this component as Battle_Manager.DispManager and hands over its hero-data array,
 * so other code reads the same slots. Each round runs through BattleStart, which loads resources,
 * builds the ground points and camera, creates hero models from BattleMain.BattleMembers and plays
 * the entrance, story and dialogue. StartPlaySkill then runs each battle node through the
 * Battle_ActionManager, and DieCheck plays deaths and loot. BattleEnd and CampaignEnd close a
 * round and the whole battle, opening the end screen for the current mode. The action manager is
 * created during BattleStart's setup, so the action and speed calls depend on it having run.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Expects a child named Heros under its own object, which Awake uses as the parent for hero
/// models. The action manager and object manager are later added to this same object as components.
/// </summary>
public class BattleDisp_Manager : MonoBehaviour
{
    /// <summary>
    /// Loaded in PreloadRes and created under the Battle_Local_326 root only in the first battle,
    /// next to the normal environment. After the opening story, PlayStory looks for a child named
    /// LV_Battle_boss_0 under that root.
    /// </summary>
    private static String s_FirstBattleSceneExtra = "Prefabs/Scenes/LV_Battle01/LV_Battle_boss_0";
    /// <summary>
    /// Parent of every hero model and of the next-attacker arrow. In plunder battles with fewer
    /// than four rounds it is moved back 40 units on the first round, together with the reference
    /// points.
    /// </summary>
    private Transform m_HeroRoot;
    /// <summary>
    /// The index must be 0 to 11; any other value throws. Unity's == treats a destroyed Transform
    /// as null, so a model destroyed elsewhere also clears the slot's data on the next read.
    /// </summary>
    private BattleDisp_HeroData GetHeroData(int index)
    {
        // A slot whose transform has been cleared also drops its data here, so every caller that
        // goes through this getter sees null for a destroyed hero.
        if (m_Heros[index] == null)
        {
            m_HeroDatas[index] = null;
        }
        return m_HeroDatas[index];
    }
    /// <summary>
    /// Counts heroes whose entrance move is still running in HeroBirth. Each started move adds one
    /// and its end callback takes one away, and HeroBirth waits for it to return to zero.
    /// </summary>
    private int m_MovingHeroCount = 0;

    /// <summary>
    /// Set by HandleCourse while a scripted course step waits for the player. PlaySuperSkill clears
    /// it, which ends that wait. While it is clear inside a course, the same method ignores casts.
    /// </summary>
    private bool m_CoursePauseFlag = false;
    /// <summary>
    /// Cached once in InitRes from BattleDisp_Util.IsCourseStage. HandleCourse does nothing while
    /// it is false.
    /// </summary>
    private bool m_CourseStage = false;

    private bool m_InitFlag = false;
    /// <summary>
    /// Added to this object in InitRes. Deaths, entrances, speed changes and actions all go through
    /// it, so none of them may run before the first round's setup.
    /// </summary>
    private Battle_ActionManager m_ActionMgr = null;
    /// <summary>
    /// True from a successful super-skill request until the next action starts in _StartPlaySkill.
    /// It is public, so other code can read or reset it.
    /// </summary>
    public bool m_NextIsSuperSkill = false;

    /// <summary>
    /// Inputs of UpdateGameSpeed. They are set through the write-only properties SpeedFlagSkip,
    /// SpeedFlagSlowMotion and SpeedTypeBtnFast, and through SetRoundFastForward and SetRoundBreak.
    /// </summary>
    private bool m_SpeedFlag_Skip = false;
    private bool m_SpeedFlag_SlowMotion = false;
    private BattleSpeed m_SpeedType_BtnFast = BattleSpeed.Normal;

    /// <summary>
    /// The info of the latest round given to _BattleStart. BattleEnd reads it to skip its events
    /// for the goblin round.
    /// </summary>
    private BattleInitInfo m_RoundInfo = null;
    private bool m_NewRoundFlag = false;
    /// <summary>
    /// Both start at -1, so in plunder modes the first call of _BattleStart always sees a changed
    /// round number and counts the round as new. m_AllRound is fetched again from
    /// CampaignMain.CalcRounds at each round start.
    /// </summary>
    private int m_AllRound = -1;
    private int m_CurRound = -1;
    /// <summary>
    /// Loot totals for the whole battle, added to in DieCheck for each dead opponent. In plunder
    /// modes m_AllBox collects jade rather than boxes. The end screens read both through AllGold
    /// and AllBox.
    /// </summary>
    private int m_AllGold = 0;
    private int m_AllBox = 0;
    /// <summary>
    /// Counts of heroes created by CreateHeros for each side, not hit points. Only heroes created
    /// in that call are counted, so a hero kept from an earlier round adds nothing.
    /// </summary>
    private int m_OwnHPAll = 0;
    private int m_OpponentHPAll = 0;
    /// <summary>
    /// Coin and jade still to hand out in the current plunder round. They are set at each new round
    /// from Battle_Manager.PlunderCoinRound and PlunderJadeRound and shared out as opponents die.
    /// </summary>
    private int m_PlunderCoinRemain;
    private int m_PlunderJadeRemain;
    /// <summary>
    /// Reset to 0 at each round start and written from outside through BattleNodeIndex.
    /// PlaySuperSkill passes it to IsInCourse.
    /// </summary>
    private int m_BattleNodeIndex = 0;
    /// <summary>
    /// The course row being played. While it is set, _StartPlaySkill waits before the next action
    /// and IsInCourse returns true. PlaySuperSkill and a type 1 course clear it.
    /// </summary>
    private tbl_BattleCourse m_BattleCourse = null;
    /// <summary>
    /// Slot of the boss or giant found by InitUI, or -1 when there is none. With several matches
    /// the last slot wins. It picks the UI layout, the boss name label and the boss music.
    /// </summary>
    private int m_BossIndex = -1;
    /// <summary>
    /// Scales a base of 15 by how the screen shape differs from 16:9. On a 16:9 screen the factor
    /// is 1 and this gives 15. On a 4:3 screen of 1024x768 the factor is 16/9/1024*768 = 1.333,
    /// giving 20.
    /// </summary>
    private float m_FovDefault = ((float)(16.0f / 9.0f / Screen.width)) * Screen.height * 15f;
    /// <summary>
    /// Takes 60 percent of the screen shape's difference from 16:9 and adds it to 1. A 16:9 screen
    /// gives 1. A 4:3 screen gives (1.333-1)*0.6+1 = 1.2. The cast applies to the whole quotient,
    /// so the division is done in float.
    /// </summary>
    private float m_HeroScaleAdjust = (((((float)(16.0f / 9.0f / Screen.width)) * Screen.height) - 1f) * 0.6f) + 1f;
    /// <summary>
    /// Opponents are placed this far back in HeroBirth and walk forward by the same vector, so they
    /// end on their ground points.
    /// </summary>
    private Vector3 m_OpponentBirthOffset = new Vector3(0, 0, 60.0f);
    /// <summary>
    /// The next-attacker arrow, created on first use in UpdateArrow and kept for the rest of the
    /// scene.
    /// </summary>
    private GameObject m_ObjNextAttackerHint = null;
    /// <summary>
    /// Real time of the last accepted super skill. Starting at -1 lets the first cast pass the 50
    /// ms check.
    /// </summary>
    private float m_LastSuperSkillTimer = -1f;
    /// <summary>
    /// Distance the own team walks at the start of a round, from CalcRoundMoveDist. It is 0 when
    /// the round is not new.
    /// </summary>
    private float m_RoundMoveDist = 0f;
    /// <summary>
    /// Die actions started in DieCheck. WaitDieAction drains the list, and both DieCheck and
    /// _BattleEnd wait on it.
    /// </summary>
    private List<ActionStep> m_DieActionList = new List<ActionStep>();

    /// <summary>
    /// Slots 0 to 5 hold the own team and slots 6 to 11 the opponent; the loops in this class
    /// assume BattleMain.DEFTEAM splits them the same way.
    /// </summary>
    private Transform[] m_Heros = new Transform[12];
    /// <summary>
    /// Awake gives Battle_Manager.HeroDatas this same array object, so writes here, including the
    /// swaps in _SwitchHero, are seen there too. Indexes match m_Heros.
    /// </summary>
    private BattleDisp_HeroData[] m_HeroDatas = new BattleDisp_HeroData[12];

    // Use this for initialization
    void Awake()
    {
        // An FPS display is added when no object named GuiShowFPS is found.
        if (GameObject.Find("GuiShowFPS") == null)
        {
            new GameObject().AddComponent<ShowFPS>();
        }
        // Skill data from an earlier battle is cleared before anything in this battle uses it.
        BattleDisp_Util.ClearSkillData();
        // Outside tower mode the loading screen is fetched from UIManager. In tower mode any
        // BattleTower_Manager on this object is removed instead.
        if (!BattleDisp_Util.IsModeTower)
        {
            UIManager.GetLoading();
        }
        else
        {
            BattleTower_Manager mgr = this.gameObject.GetComponent<BattleTower_Manager>();
            if (mgr != null)
            {
                Destroy(mgr);
            }
        }
        // A new battle starts unpaused and registers this instance and its hero-data array for
        // other code.
        Battle_Manager.PauseFlag = false;
        Battle_Manager.DispManager = this;
        Battle_Manager.HeroDatas = m_HeroDatas;
        // Found by name as a direct child. CreateHero and UpdateArrow place their objects under
        // it.
        m_HeroRoot = this.transform.Find("Heros");
    }
    void OnDestroy()
    {
        // Empties the effect pool. With limited memory, the four bundles that PreloadRes loaded
        // are unloaded. The static reference to this instance is cleared last.
        EffectHelper.ClearPool();
        if (GameSetting.IsLimitMemory())
        {
            BundlePool.UnloadBundles(new List<string>() {
                "Json/Skills/Run",
                "Json/Skills/Attack",
                "Json/Skills/Service",
                "Prefabs/Effects/Battle"
            });
        }
        Battle_Manager.DispManager = null;
    }
    // Use this for initialization
    void Start()
    {
        // Creates the BlackHand prefab from the common scene folder once, when the component
        // starts.
        ResourceMgr.CreateGameObject("Prefabs/Scenes/Common/BlackHand");
    }
    /// <summary>
    /// Gives the health-bar fill for one side, read each frame by Update in PvP and plunder replay.
    /// The slots are read through GetHeroData, so a hero whose model is gone no longer counts.
    /// </summary>
    private float GetHPBarScale(bool ownFlag)
    {
        if (ownFlag)
        {
            if (m_OwnHPAll == 0)
            {
                return 0;
            }
            else
            {
                int liveCount = 0;
                for (int i = 0; i < 6; ++i)
                {
                    BattleDisp_HeroData data = GetHeroData(i);
                    if (data != null)
                    {
                        liveCount++;
                    }
                }
                // Returns the count of live own heroes divided by the count created in
                // CreateHeros, so it is a fraction of heroes left, not of hit points. Example: 4
                // of 6 left gives 0.667. A zero total returns 0 to avoid dividing by zero.
                return (float)liveCount / m_OwnHPAll;
            }
        }
        else
        {
            if (m_OpponentHPAll == 0)
            {
                return 0;
            }
            else
            {
                int liveCount = 0;
                for (int i = 6; i < 12; ++i)
                {
                    BattleDisp_HeroData data = GetHeroData(i);
                    if (data != null)
                    {
                        liveCount++;
                    }
                }
                // Same ratio for the opponent slots 6 to 11, divided by the opponent count from
                // CreateHeros.
                return (float)liveCount / m_OpponentHPAll;
            }
        }
    }
    /// <summary>
    /// Returns the first own slot, 0 to 5, whose hero has the given identity, or -1. It reads the
    /// array directly, without the clearing done by GetHeroData.
    /// </summary>
    private int GetHeroIndex(HeroIdentity identity)
    {
        for (int i = 0; i < 6; ++i)
        {
            BattleDisp_HeroData data = m_HeroDatas[i];
            if (data != null && data.HeroInfo.Identity == (int)identity)
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// Finds a hero's display data by hero ID over all 12 slots and returns the first match, or
    /// null. ID 0 stands for the player's own hero, HeroWrapper.Player.
    /// </summary>
    private BattleDisp_HeroData FindHeroData(int id)
    {
        if (id == 0)
        {
            id = HeroWrapper.Player.id;
        }
        for (int i = 0; i < 12; ++i)
        {
            BattleDisp_HeroData data = m_HeroDatas[i];
            if (data != null && data.HeroInfo.ID == id)
            {
                return data;
            }
        }
        return null;
    }

    // Update is called once per frame
    void Update()
    {
        if (!m_InitFlag)
        {
            return;
        }
        // PvP and plunder replay show a bar for each side, filled with the fraction of heroes left
        // from GetHPBarScale.
        if (BattleDisp_Util.IsModePvp || BattleDisp_Util.IsModePlunderReplay)
        {
            UI_BattleItem ui_compare = UIManager.GetBattleItem();
            if (ui_compare != null)
            {
                ui_compare.setJJCHP(GetHPBarScale(true), GetHPBarScale(false));
            }
        }
        // The next-attacker arrow runs in these modes. PvE and tower show it only when the current
        // stage round's Arrow field is 1; the other modes always run UpdateArrow.
        if (BattleDisp_Util.IsModePve || BattleDisp_Util.IsModeTower || BattleDisp_Util.IsModePvp || BattleDisp_Util.IsModePlunder || BattleDisp_Util.IsModeSimulate)
        {
            if (BattleDisp_Util.IsModePve || BattleDisp_Util.IsModeTower)
            {
                if (CampaignMain.m_CurWorldLevelRound != null && CampaignMain.m_CurWorldLevelRound.Arrow == 1)
                {
                    UpdateArrow();
                }
            }
            else
            {
                UpdateArrow();
            }
        }
    }

    /// <summary>
    /// Places the arrow over the opponent that acts next, taken from BattleMain.NextActionEnemy. An
    /// index below 6, an empty slot or a running story hides it. The final SetActive runs every
    /// frame, so the arrow follows the current state.
    /// </summary>
    void UpdateArrow()
    {
        bool showFlag = false;
        int nextIndex = BattleMain.NextActionEnemy;
        if (nextIndex >= 6)
        {
            BattleDisp_HeroData target = GetHeroData(nextIndex);
            if (target != null)
            {
                if (m_ObjNextAttackerHint == null)
                {
                    m_ObjNextAttackerHint = ResourceMgr.CreateGameObject("Prefabs/Effects/Battle/effect_toudingjiantou_1", m_HeroRoot);
                    m_ObjNextAttackerHint.SetActive(false);
                }
                Vector3 pos = Battle_Manager.ObjectManager.GetHeroPoint(nextIndex, (int)EffectPointEnum.Top).position;
                // Giants and bosses get a larger offset from their top point. Example: a top point
                // at (0, 10, 0) puts the arrow at (-3, 8.5, 0) for a boss and at (-2, 9.5, 0) for
                // other heroes.
                if (target.HeroInfo.Identity == (int)HeroIdentity.Giant || target.HeroInfo.Identity == (int)HeroIdentity.Boss)
                {
                    m_ObjNextAttackerHint.transform.position = pos + new Vector3(-3f, -1.5f, 0);
                }
                else
                {
                    m_ObjNextAttackerHint.transform.position = pos + new Vector3(-2f, -0.5f, 0);
                }
                showFlag = true;
            }
        }
        if (Story_Ctrl.InStory())
        {
            showFlag = false;
        }
        if (m_ObjNextAttackerHint != null)
        {
            m_ObjNextAttackerHint.SetActive(showFlag);
        }
    }
    /// <summary>
    /// Runs after CreateHeros in each round. It sets up each slot's info bar and records the boss
    /// slot, then picks the battle UI layout from the mode and fills in the round, action, names
    /// and tower stars.
    /// </summary>
    void InitUI(BattleInitInfo info)
    {
        m_BossIndex = -1;
        for (int i = 0; i < 12; ++i)
        {
            BattleDisp_HeroData data = GetHeroData(i);
            if (data != null)
            {
                data.InitUI();
                if (data.HeroInfo != null)
                {
                    // Bosses and giants hide their own bar and switch the info-bar manager to boss
                    // mode for their slot. InitUI then runs again for the slot, after that switch.
                    if (data.HeroInfo.Identity == (int)HeroIdentity.Giant || data.HeroInfo.Identity == (int)HeroIdentity.Boss)
                    {
                        data.ShowInfoBar(false);
                        m_BossIndex = i;
                        Battle_Manager.UI_HeroInfoBarMgr.SetBossMode(m_BossIndex);
                        data.InitUI();
                        continue;
                    }
                }
                // Traps never show an info bar. Every other hero with data shows one.
                if (data.HeroInfo != null && data.HeroInfo.Identity == (int)HeroIdentity.Trap)
                {
                    data.ShowInfoBar(false);
                    continue;
                }
                data.ShowInfoBar(true);
            }
        }

        // The gem or box counter is shown only in the plunder modes.
        UIManager.GetBattleItem().setShowGemOrBox(BattleDisp_Util.IsModePlunderAll);
        // Plunder replay marks the opponent by the current battle count, or by -1 on the treasure
        // round.
        if (BattleDisp_Util.IsModePlunderReplay)
        {
            if (IsTreasureRound())
            {
                UIManager.GetBattleItem().SetRobReplayEnemyIndex(-1);
            }
            else
            {
                UIManager.GetBattleItem().SetRobReplayEnemyIndex(CampaignMain.CurBattleCount);
            }
        }
        // The opponent label uses the OppoBox text on the treasure round and OppoCastle otherwise,
        // both filled with the current target's name.
        if (BattleDisp_Util.IsModePlunder || BattleDisp_Util.IsModePlunder)
        {
            string targetName = UI_RobGold.GetCurTargetName();
            if (IsTreasureRound())
            {
                UIManager.GetBattleItem().setRobGoldEnemyName(String.Format(GameData.GetLocalText("BattleDisp_Manager", "OppoBox"), targetName));
            }
            else
            {
                UIManager.GetBattleItem().setRobGoldEnemyName(String.Format(GameData.GetLocalText("BattleDisp_Manager", "OppoCastle"), targetName));
            }
        }

        if (BattleDisp_Util.IsModeExpedition)
        {
            UIManager.GetBattleItem().SetExpeditionMode();
        }
        // This is the default layout. It is replaced in priority order by world boss, guild battle
        // (with or without a boss), the goblin round, and then any boss round. Example: a PvE
        // round with a boss gives GoldAndBtn | BloodBar.
        BattleUIMode uiMode = BattleUIMode.GoldAndBtn | BattleUIMode.FightSChedule;
        if (BattleDisp_Util.IsModeWorldBoss)
        {
            uiMode = BattleUIMode.WorldBoss;
        }
        else if (BattleDisp_Util.IsModeGuildBattle)
        {
            if (m_BossIndex != -1)
            {//boss战
                uiMode = BattleUIMode.BloodBar | BattleUIMode.GuildBattle;
            }
            else
            {
                uiMode = BattleUIMode.FightSChedule | BattleUIMode.GuildBattle;
            }
        }
        else if (IsGoblinRound(info))
        {
            uiMode = BattleUIMode.GoldAndBtn | BattleUIMode.GoblinRun;
        }
        else if (m_BossIndex != -1)
        {
            uiMode = BattleUIMode.GoldAndBtn | BattleUIMode.BloodBar;
        }
        // When logged in, PvP and plunder replay always use the arena layout, whatever was chosen
        // above.
        if (PlayerData.IsLogined)
        {
            if (BattleDisp_Util.IsModePvp || BattleDisp_Util.IsModePlunderReplay)
            {
                uiMode = BattleUIMode.JJCFight;
            }
        }

        UIManager.GetBattleItem().FadeIn();
        UIManager.GetBattleItem().ShowMode(uiMode);

        if (BattleDisp_Util.IsModePvp || BattleDisp_Util.IsModePlunderReplay)
        {
            // Team 0 fills the own side and team 1 the opponent side, with names, levels, members
            // and pets for the fight-power display.
            if (Battle_Manager.Teams != null)
            {
                UIManager.GetBattleItem().setPvpNameAndLevel(Battle_Manager.Teams[0].m_Name, Battle_Manager.Teams[0].m_Level,
                                                             Battle_Manager.Teams[1].m_Name, Battle_Manager.Teams[1].m_Level);
                UIManager.GetBattleItem().setRobFightPoint(Battle_Manager.Teams[0].m_Members, Battle_Manager.Teams[1].m_Members,
														   Battle_Manager.Teams[0].m_Pets, Battle_Manager.Teams[1].m_Pets);
                if (BattleDisp_Util.IsModePlunderReplay)
                {
                    UIManager.GetBattleItem().setBtnBackEnable(true);
                }
            }

        }
        // The round label always starts at round 1 here. HeroBirth rewrites it with
        // CampaignMain.CurRound.
        UIManager.GetBattleItem().setFightTime(String.Format(GameData.GetLocalText("BattleDisp_Manager", "CurRound"), 1, m_AllRound));
        if (m_BossIndex != -1)
        {
            // The boss slot was found in this same array above, so its data is present when this
            // line runs.
            UIManager.GetBattleItem().setBossName(m_HeroDatas[m_BossIndex].HeroInfo.Name, m_HeroDatas[m_BossIndex].Level);
        }
        UILabel timeLabel = UIManager.GetBattleItem().getTimeLabel();
        // The action counter starts at 0 of BattleMain.MaxRound. _StartPlaySkill updates it before
        // each action.
        timeLabel.text = String.Format(GameData.GetLocalText("BattleDisp_Manager", "CurAction"), 0, BattleMain.MaxRound);
        if (BattleDisp_Util.IsModeTower)
        {
            // Tower mode shows the floor and the star conditions, without their animation on this
            // first display.
            UIManager.GetBattleItem().SetTowerMode(UI_EchoChromeMain.s_NowFloor);
            UpdateTower(false);
        }
        // A tip is shown only in PvE, for one stage ID, on its first round.
        if (BattleDisp_Util.IsModePve && CampaignMain.m_CurWorldLevelRound.ID == 118105 && m_CurRound == 1)
        {
            UIManager.GetBattleItem().SetTipShow(true);
        }
    }
    /// <summary>
    /// Given to the combo skill bar as its callback in InitUIComboSkill. A request must pass the
    /// course and action-count checks. It then ends any open course step and asks BattleMain to
    /// prepare the skill for the chosen action index.
    /// </summary>
    void PlaySuperSkill(int actionIndex)
    {
        // In a course stage, casting is refused while the current node is still inside a course
        // and no course step is waiting for the player.
        if (BattleDisp_Util.IsCourseStage())
        {
            if (IsInCourse(m_BattleNodeIndex) && !m_CoursePauseFlag)
            {
                return;
            }
        }
        // No super skill can be cast before the first action of the battle.
        if (BattleMain.ActionTimes == 0)
        {
            return;
        }

        UIManager.GetBattleComboSkillItem().DestroyBarAnim();
        // Clearing the pause flag lets HandleCourse's wait loop end on its next frame.
        m_CoursePauseFlag = false;
        if (m_BattleCourse != null)
        {
            // The sixth condition value, when present and not -1, names a player flag.
            // HandleCourse sets that flag and this line clears it.
            if (m_BattleCourse.CondParam.Length > 5 && m_BattleCourse.CondParam[5] != -1)
            {
                PlayerData.SetFlagValue(m_BattleCourse.CondParam[5], false);
            }
            m_BattleCourse = null;
        }

        // Logged-in PvP takes no manual super skills, but the course state above is still cleared
        // first.
        if (PlayerData.IsLogined && BattleDisp_Util.IsModePvp)
        {
            return;
        }
        float now = Time.realtimeSinceStartup;
        // Two casts within 50 ms of real time are treated as one. PrepareSuperSkill is only
        // reached once the time check passes.
        if ((now - m_LastSuperSkillTimer) > 0.05f && BattleMain.PrepareSuperSkill(actionIndex, true))
        {
            // The combo bar fades out only when BattleDisp_Util reports the skill as played for
            // this index.
            if (BattleDisp_Util.IsSuperSkillPlay(actionIndex))
            {
                UIManager.GetBattleComboSkillItem().FadeOut();
            }
            m_LastSuperSkillTimer = now;
            m_NextIsSuperSkill = true;
        }
        else
        {
            // Reached both when two requests come within 50 ms of each other and when BattleMain
            // refuses the skill.
            Debug.LogError("Play skill failed!!!");
        }
    }

    /// <summary>
    /// Brings in heroes whose data exist but whose model is inactive, such as the doctors and
    /// treasure heroes hidden by HeroBirth. Each one is shown on its ground point and plays an
    /// entrance skill, one after another. The coroutine ends after all the entrances have unlocked.
    /// </summary>
    IEnumerator HeroHelperBirth(BattleInitInfo info)
    {
        List<ActionStep> helpActionList = new List<ActionStep>();
        for (int i = 0; i < 12; ++i)
        {
            BattleDisp_HeroData heroData = GetHeroData(i);
            if (heroData != null && !heroData.IsActive())
            {
                heroData.SetActive(true);
                m_Heros[i].position = Battle_Manager.ObjectManager.GetGroundPoint(i, (int)EffectPointEnum.Center).position;

                // Doctors use DOCTOR_BIRTH. Every other hidden hero uses GOLD_IVORY_TOWER_BIRTH.
                int skillID = (heroData.HeroInfo.Identity == (int)HeroIdentity.Doctor) ? (int)GameConfig.BattleSkillID.DOCTOR_BIRTH : (int)GameConfig.BattleSkillID.GOLD_IVORY_TOWER_BIRTH;
                ActionStep actionStep = m_ActionMgr.StartPlaySkill(i, skillID);
                helpActionList.Add(actionStep);

                // On the first round the entrances are spread out by a random 0.1 to 0.2 s. Later
                // rounds use a fixed 0.1 s.
                if (IsFirstRound(info))
                {
                    yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.2f));
                }
                else
                {
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }
        if (helpActionList.Count > 0)
        {
            // Each helper returns to its standing pose as soon as its entrance skill unlocks. The
            // wait ends once all of them have done so, plus half a second.
            while (helpActionList.Count > 0)
            {
                for (int i = 0; i < helpActionList.Count; ++i)
                {
                    if (!helpActionList[i].IsLock())
                    {
                        int heroIndex = helpActionList[i].SkillAction.SkillDetail.AttackerIndex;
                        m_HeroDatas[heroIndex].transform.animation.CrossFade("standZD", 0.2f);
                        // i is stepped back after RemoveAt so that the element moved into this
                        // slot is still checked.
                        helpActionList.RemoveAt(i); i--;
                    }
                }
                yield return null;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }
    /// <summary>
    /// Plays a round's entrance. Opponents walk in, the own team walks forward by the round
    /// distance while the camera follows, and then hidden helpers appear. It returns only after
    /// every move has finished.
    /// </summary>
    IEnumerator HeroBirth(BattleInitInfo info)
    {
        UIManager.GetBattleItem().setFightTime(String.Format(GameData.GetLocalText("BattleDisp_Manager", "CurRound"), CampaignMain.CurRound, m_AllRound));

        // On the first round own doctors and treasure heroes are hidden, so that HeroHelperBirth
        // can bring them in with their own entrance.
        if (IsFirstRound(info))
        {
            for (int i = 0; i < 6; ++i)
            {
                BattleDisp_HeroData heroData = GetHeroData(i);
                if (heroData != null)
                {
                    if ((HeroIdentity)heroData.HeroInfo.Identity == HeroIdentity.Doctor || (HeroIdentity)heroData.HeroInfo.Identity == HeroIdentity.Treasure)
                    {
                        heroData.SetActive(false);
                    }
                }
            }
        }

        // Counts opponents that walk in. When it stays at zero, a one-second pause is added at the
        // end.
        int moveEnemyCount = 0;
        for (int i = 6; i < 12; ++i)
        {
            // Only new rounds outside boss mode bring the opponents in. The boss check inside this
            // block can never be true here.
            if (m_NewRoundFlag && !BattleDisp_Util.IsModeBoss)
            {
				BattleDisp_HeroData heroData = GetHeroData(i);
				if (heroData != null)
                {
                    GameObject go = heroData.transform.gameObject;
                    if (BattleDisp_Util.IsModeBoss)
                    {
                        go.animation.Play("standZD");
                    }
                    else if (BattleMain.battleinitInfo.m_BattleType == BattleType.BATTLE_TYPE_PLUNDER_EX)
                    {
                        go.animation.Play("standZD");
                    }

                    else if ((HeroIdentity)heroData.HeroInfo.Identity == HeroIdentity.Doctor || (HeroIdentity)heroData.HeroInfo.Identity == HeroIdentity.Treasure)
                    {
                        heroData.SetActive(false);
                    }
                    else
                    {
                        // Each opponent starts 60 units back and walks in at 0.05 s per unit, 3 s
                        // in all. The count of moving heroes goes back down in the callback.
                        go.transform.position -= m_OpponentBirthOffset;
                        m_HeroDatas[i].CrossFade("attack_run", 0.0f, true);
                        m_MovingHeroCount++;
                        moveEnemyCount++;
                        // The slot is passed to the callback as its argument. A for loop shares
                        // one variable i across all iterations, so a lambda that read i later
                        // would see its final value.
                        ActionSequence action = new ActionSequence(new ActionMoveBy(Mathf.Abs(m_OpponentBirthOffset.z) * 0.05f, m_OpponentBirthOffset),
                                                                   new ActionCallback((index) => {
                            m_HeroDatas[index].CrossFade("standZD", 0.2f, true);
                            m_MovingHeroCount--;
                        }, i));
                        iAction.AddAction(go, action);
                    }
                }
            }
        }
        // Boss mode skips the walk and the camera move, so the heroes stay where CreateHeros put
        // them.
        if (!BattleDisp_Util.IsModeBoss)
        {
            float moveDist = m_RoundMoveDist;
            float moveSpeed = 30.0f;
            // Example: 50 units at 30 units per second is 1.67 s. The camera starts 0.2 s late and
            // ends 0.1 s before the heroes do.
            float moveTime = moveDist / moveSpeed;
            // The heroes to move come from BattleDisp_Util.InitRoleIndex and are started in the
            // order of that list.
            List<int> indexList = BattleDisp_Util.InitRoleIndex(m_Heros);
            bool cameraHandled = false;
            for (int i = 0; i < indexList.Count; ++i)
            {
                // On the first round each hero plays the BIRTH_WALK skill instead of a move. These
                // do not change m_MovingHeroCount, so the wait below does not cover them.
                if (IsFirstRound(info))
                {
                    m_ActionMgr.StartPlaySkill(indexList[i], (int)GameConfig.BattleSkillID.BIRTH_WALK);
                }
                else
                {
                    // Later rounds play a looping run and move the model by -moveDist on z. The
                    // callback gets the Animation component as its argument, stops the run and
                    // returns the hero to the standing pose.
                    string runAnimName = "attack_run";
                    BattleDisp_HeroData heroData = m_HeroDatas[indexList[i]];
                    GameObject go = heroData.transform.gameObject;
                    Animation anim = go.animation;
                    // The loop mode keeps the run going for the whole move, however long moveTime
                    // is.
                    anim[runAnimName].wrapMode = WrapMode.Loop;
                    heroData.CrossFadeQueued(runAnimName, 0.2f, QueueMode.PlayNow);
                    m_MovingHeroCount++;
                    ActionSequence action = new ActionSequence(new ActionMoveBy(moveTime, new Vector3(0, 0, -moveDist)),
                                                               new ActionCallback((o) => {
                        Animation a = o as Animation;
                        if (a != null)
                        {
                            a.Stop(runAnimName);
                            a.CrossFade("standZD", 0.2f);
                        }
                        m_MovingHeroCount--;
                    }, anim));
                    iAction.AddAction(go, action);
                }

                if (!cameraHandled)
                {
                    // The camera move starts once about half of the heroes have been sent. With 5
                    // heroes, (5+1)/2 is 3, so it starts on the third. It starts only once per
                    // round.
                    if ((i + 1) >= ((indexList.Count + 1) / 2))
                    {
                        if (m_NewRoundFlag)
                        {
                            cameraHandled = true;

                            // Any camera animation still running is stopped before the new camera
                            // moves are queued.
                            Battle_Manager.CameraMgr.ClearAnim();
                            // First round: after 1 s the camera target moves to z -2 in 0.7 s, and
                            // after 1.5 s the field of view goes to m_FovDefault in 0.2 s.
                            if (IsFirstRound(info))
                            {
                                Vector3 pos = Battle_Manager.CameraTarget.transform.localPosition;
                                Vector3 targetPos = new Vector3(pos.x, pos.y, -2f);
                                iAction.AddAction(Battle_Manager.CameraTarget.gameObject, new ActionSequence(new ActionInterval(1f),
                                                                                                             new ActionMoveTo(0.7f, targetPos)));

                                iAction.AddAction(Battle_Manager.Camera3D.gameObject, new ActionSequence(new ActionInterval(1.5f),
                                                                                                         new ActionCameraFov(0.2f, m_FovDefault)));
                            }
                            else
                            {
                                // Later rounds: the camera target follows the heroes by the same
                                // distance, starting 0.2 s in.
                                Vector3 targetPos = Battle_Manager.CameraTarget.transform.localPosition + new Vector3(0f, 0f, -m_RoundMoveDist);
                                iAction.AddAction(Battle_Manager.CameraTarget.gameObject, new ActionSequence(new ActionInterval(0.2f),
                                                                                                             new ActionMoveTo(moveTime - 0.3f, targetPos)));
                            }
                        }
                    }
                }
                // The next hero starts 0.1 to 0.3 s later on the first round, and 0.1 s later on
                // other rounds.
                if (IsFirstRound(info))
                {
                    yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.3f));
                }
                else
                {
                    yield return new WaitForSeconds(0.1f);
                }
            }
            // Waits for the callbacks of every move to count the moving heroes back down to zero.
            while (m_MovingHeroCount > 0)
            {
                yield return null;
            }
        }
        // Helper entrances run after the main entrance in every mode, boss mode included.
        yield return StartCoroutine(HeroHelperBirth(info));

        // If no opponent walked in, there is one extra second of pause so the round does not start
        // at once.
        if (moveEnemyCount == 0)
        {
            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// Builds or keeps a model and display data for each of the 12 slots from
    /// BattleMain.BattleMembers, and resets the per-side counts. New display data take health, SP,
    /// power-up, buffs and shield from the logic object, so a rebuilt hero shows its current state.
    /// It yields once, after all slots are done.
    /// </summary>
    IEnumerator CreateHeros(BattleInitInfo info)
    {
        BattleObject[] battleMembers = BattleMain.BattleMembers;
        m_OwnHPAll = 0; m_OpponentHPAll = 0;
        for (int i = 0; i < 12; ++i)
        {
            // An empty logic slot also loses its model. Setting the transform to null makes
            // GetHeroData drop the slot's data on its next read.
            if (battleMembers[i] == null)
            {
                if (m_Heros[i] != null)
                {
                    DestroyObject(m_Heros[i].gameObject);
                    m_Heros[i] = null;
                }
                continue;
            }

            // Own heroes are kept between PvE rounds, except in the first battle. Opponents, and
            // the heroes in any other mode, are rebuilt every round.
            if (i >= BattleMain.DEFTEAM || !BattleDisp_Util.IsModePveAll || BattleDisp_Util.IsFirstBattle)
            {
                if (m_Heros[i] != null)
                {
                    DestroyObject(m_Heros[i].gameObject);
                    m_Heros[i] = null;
                }
            }
            // A slot that still holds a model, as own heroes do in later PvE rounds, is left as it
            // is.
            if (m_Heros[i] == null)
            {
                // Members with no health get no model, so their slot stays null.
                if (battleMembers[i].CurHP > 0)  //血量大于0才创建
                {

                    int heroIndex = i;
                    int heroID = battleMembers[i].GetID();
                    // Own heroes go on ground position 0 in boss mode and position 4 on the first
                    // round. On later rounds they go on position 0, moved forward by the round
                    // distance. Opponents always use position 0.
                    if (i < BattleMain.DEFTEAM)
                    {
                        if (BattleDisp_Util.IsModeBoss)
                        {
                            m_Heros[i] = CreateHero(heroID, heroIndex, 0);
                        }
                        else
                        {
                            if (IsFirstRound(info))
                            {
                                m_Heros[i] = CreateHero(heroID, heroIndex, 4);
                            }
                            else
                            {
                                m_Heros[i] = CreateHero(heroID, heroIndex, 0);
                                // Subtracting a negative z moves the hero forward by the round
                                // distance, which cancels the ground points' shift back in
                                // _BattleStart.
                                m_Heros[i].position -= new Vector3(0f, 0f, -m_RoundMoveDist);
                            }
                        }
                    }
                    else
                    {
                        m_Heros[i] = CreateHero(heroID, heroIndex, 0);
                    }
                    // A new data object replaces any earlier one for the slot, even when the
                    // slot's data had not been cleared.
                    BattleDisp_HeroData heroData = new BattleDisp_HeroData(heroIndex);
                    m_HeroDatas[i] = heroData;
                    BattleObject heroLogic = battleMembers[heroIndex];

                    heroData.Init(m_Heros[heroIndex], heroID, heroLogic, BattleMain.Members[heroIndex]);

                    heroData.MaxHP = heroLogic.MaxHP;
                    heroData.CurHP = heroLogic.CurHP;
                    heroData.CurSP = heroLogic.CurSP;
                    heroData.SetPowerUpRemain(heroLogic.BuffProc.GetChangeModelBuff(), true);
                    heroData.InitUIInfoBar();

                    heroData.AddBuffs(heroLogic.CurBuffs, true);
                    heroData.SetShieldBar(heroLogic.CurShield);
                    // The weapon model is changed only when the slot has a member entry, whose
                    // weapon star is then used.
                    if (BattleMain.Members[heroIndex] != null)
                    {
                        ModelHelper.ChangeWeapon(m_Heros[heroIndex].transform, heroID, BattleMain.Members[heroIndex].WeaponStar);
                    }

                    // Example: creating five own heroes and three opponents gives counts of 5 and
                    // 3.
                    if (i < BattleMain.DEFTEAM)
                    {
                        m_OwnHPAll++;
                    }
                    else
                    {
                        m_OpponentHPAll++;
                    }

                    // Every new model starts in the battle standing pose.
                    m_HeroDatas[i].CrossFade("standZD", 0.2f, true);
                }
            }
        }
        yield return null;
    }
    /// <summary>
    /// Swaps two slots in both arrays, gives each moved data its new index, and moves its model
    /// onto that slot's ground point. Swapping a slot with itself does nothing.
    /// </summary>
    void _SwitchHero(int heroIndex1, int heroIndex2)
    {
        if (heroIndex1 == heroIndex2)
        {
            return;
        }
        Transform heroTrans = m_Heros[heroIndex1];
        m_Heros[heroIndex1] = m_Heros[heroIndex2];
        m_Heros[heroIndex2] = heroTrans;

        BattleDisp_HeroData heroData = m_HeroDatas[heroIndex1];
        m_HeroDatas[heroIndex1] = m_HeroDatas[heroIndex2];
        m_HeroDatas[heroIndex2] = heroData;

        // After the swap each slot's data is given its new index and moved onto the ground point
        // for that slot. An empty slot is left as it is.
        if (m_HeroDatas[heroIndex1] != null && m_Heros[heroIndex1] != null)
        {
            m_HeroDatas[heroIndex1].HeroIndex = heroIndex1;
            m_Heros[heroIndex1].position = Battle_Manager.ObjectManager.GetGroundPoint(heroIndex1, (int)EffectPointEnum.Center).position;
        }
        if (m_HeroDatas[heroIndex2] != null && m_Heros[heroIndex2] != null)
        {
            m_HeroDatas[heroIndex2].HeroIndex = heroIndex2;
            m_Heros[heroIndex2].position = Battle_Manager.ObjectManager.GetGroundPoint(heroIndex2, (int)EffectPointEnum.Center).position;
        }
        // The info-bar manager swaps the same two slots, so the bars follow the heroes.
        Battle_Manager.UI_HeroInfoBarMgr.Switch(heroIndex1, heroIndex2);
    }
    /// <summary>
    /// Brings a hero back into an empty slot at the given ground position, with health, SP, shield
    /// and buffs taken from BattleMain.BattleMembers. A slot that still has data is left alone, and
    /// only an error is logged.
    /// </summary>
    IEnumerator _RecallHero(int heroID, int heroIndex, int posIndex)
    {
        BattleDisp_HeroData heroData = GetHeroData(heroIndex);
        if (heroData != null)
        {
            Debug.LogError("RecallHero failed, index " + heroIndex + " exist already");
            yield break;
        }
        
        m_Heros[heroIndex] = CreateHero(heroID, heroIndex, posIndex);
        m_HeroDatas[heroIndex] = new BattleDisp_HeroData(heroIndex);

        m_HeroDatas[heroIndex].CrossFade("standZD", 0.2f, true);
        BattleObject heroLogic = BattleMain.BattleMembers[heroIndex];
        heroData = m_HeroDatas[heroIndex];
        heroData.Init(m_Heros[heroIndex], heroID, heroLogic, BattleMain.Members[heroIndex]);
        heroData.MaxHP = heroLogic.MaxHP;
        // The bars are set from the logic object directly, rather than by copying into CurHP and
        // CurSP as CreateHeros does.
        heroData.SetHPBar(heroLogic.CurHP,-1, true);
        heroData.SetSPBar(heroLogic.CurSP);
        heroData.SetShieldBar(heroLogic.CurShield);

        heroData.AddBuffs(heroLogic.CurBuffs, true);

        heroData.InitUI();
        // A recalled hero always shows its info bar.
        heroData.ShowInfoBar(true);
        yield break;
    }
    /// <summary>
    /// Creates one hero model from the hero ID and the member's star, puts it on the ground point
    /// for its slot and position, and adds a BattleDisp_Hero component with the slot index.
    /// Opponents are turned, mirrored and scaled as set below, and every model is scaled by
    /// m_HeroScaleAdjust.
    /// </summary>
    Transform CreateHero(int heroID, int heroIndex, int posIndex)
    {
        Transform p = Battle_Manager.ObjectManager.GetGroundPoint(heroIndex, posIndex);
        // Expects BattleMain.Members to have an entry for this index. A null model is returned as
        // null, and callers must check for it.
        string modelPath = HeroWrapper.FindHero3DPath(heroID, BattleMain.Members[heroIndex].Star);
        GameObject obj = ResourceMgr.CreateGameObject(modelPath, m_HeroRoot);
        if (obj == null)
        {
            Debug.LogError("CreateHero " + modelPath + ", " + heroID);
            return null;
        }
        tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(heroID);
        // Both arrays must be present. Bind is read with the same index as GuildBoss_Effect, so it
        // needs at least as many entries.
        if (heroInfo.GuildBoss_Effect != null && heroInfo.Bind != null)
        {
            for (int i = 0; i < heroInfo.GuildBoss_Effect.Length; i++)
            {
                Transform bindTransform = obj.transform;
                // Each effect in GuildBoss_Effect is attached to the bone named at the same index
                // of Bind. "Root" means the model root.
                if (heroInfo.Bind[i] != "Root")
                {
                    bindTransform = GlobalTools.FindChild(obj.transform, heroInfo.Bind[i]);
                }
                ResourceMgr.CreateGameObject("Prefabs/Effects/Boss/" + heroInfo.GuildBoss_Effect[i], bindTransform, true);
            }
        }
        // The model takes the ground point's position and rotation before the opponent turn is
        // added.
        obj.transform.position = p.position;
        obj.transform.rotation = p.rotation;
        Vector3 scale = obj.transform.localScale;
        if (heroIndex >= BattleMain.DEFTEAM)
        {
            // Opponents first face their Seim ground point and then turn by RotationWB degrees
            // about y.
            obj.transform.LookAt(Battle_Manager.ObjectManager.GetGroundPoint(heroIndex, (int)EffectPointEnum.Seim));
            float ry = HeroWrapper.FindHeroInfo(heroID).RotationWB;
            obj.transform.eulerAngles += new Vector3(0, ry, 0);
            // Opponents face the target point, are turned by their table rotation, and are
            // mirrored on x. In PvE modes they are also scaled by the stage value for their slot.
            scale.x *= -1;
            if (BattleDisp_Util.IsModePveAll)
            {
                scale = scale * CampaignMain.m_CurWorldLevelRound.Scale[heroIndex - BattleMain.DEFTEAM];
            }
        }
        // Example: an opponent in PvE with a base scale of (1, 1, 1), a stage scale of 1.2 and a
        // 4:3 screen gives (-1, 1, 1), then (-1.2, 1.2, 1.2), then (-1.44, 1.44, 1.44).
        obj.transform.localScale = scale * m_HeroScaleAdjust;
        BattleDisp_Hero hero = obj.AddComponent<BattleDisp_Hero>();
        hero.HeroIndex = heroIndex;
        // Ground checking is turned on for the new model.
        TownBattle_GroundEffect.EnableCheckGround(obj);
        // A simple shadow is added only when the shadow setting is Simple. The hard-shadow
        // distance is set separately in _BattleStart.
        if (GameSetting.ShadowType == ShadowTypeEnum.Simple)
        {
            ModelHelper.AddShadow(obj.transform, heroID);
        }
        return obj.transform;
    }
    /// <summary>
    /// Tells whether the current call opens the battle. It reads m_NewRoundFlag, so it is only
    /// valid after _BattleStart has set that flag. In plunder modes a repeated call for round 1 no
    /// longer counts as a first round.
    /// </summary>
    bool IsFirstRound(BattleInitInfo info)
    {
        // The goblin battle is never a first round, even in round 1.
        return info.m_Round == 1 && m_NewRoundFlag && info.m_BattleType != BattleType.BATTLE_TYPE_GOBLIN;
    }
    bool IsGoblinRound(BattleInitInfo info)
    {
        return info.m_BattleType == BattleType.BATTLE_TYPE_GOBLIN;
    }
    /// <summary>
    /// Gives how far the own team walks at the start of a new round: 23 on a plunder story round,
    /// 40 on other plunder rounds, and 50 in every other mode.
    /// </summary>
    float CalcRoundMoveDist()
    {
        // 出场移动距离计算
        if (BattleDisp_Util.IsModePlunderAll)
        {
            if (IsStoryRound())
            {
                return 23f;
            }
            else
            {
                return 40;
            }
        }
        else
        {
            return 50f;
        }
    }
    public bool IsStoryRound()
    {
        // The story is played in round 2 of a 2- or 3-round battle, and in round 3 of a 4-round
        // battle.
        return ((m_AllRound == 2 && m_CurRound == 2) || ((m_AllRound == 3) && m_CurRound == 2) || ((m_AllRound == 4) && m_CurRound == 3));
    }
    /// <summary>
    /// True only on the last round of a plunder battle or a plunder replay.
    /// </summary>
    public bool IsTreasureRound()
    {
        return ((BattleDisp_Util.IsModePlunder || BattleDisp_Util.IsModePlunderReplay) && (m_AllRound == m_CurRound));
    }

    /// <summary>
    /// Shows or hides every slot that has data, and is used around stories.
    /// </summary>
    private void ShowAllHeros(bool flag)
    {
        for (int i = 0; i < 12; ++i)
        {
            BattleDisp_HeroData heroData = GetHeroData(i);
            if (heroData != null)
            {
                heroData.SetActive(flag);
            }
        }
    }
    /// <summary>
    /// Plays a story and waits until it ends. The string null means no story, and the method then
    /// returns at once. The start callback hides the heroes and the end callback shows them again;
    /// with powerCamera the heroes are left alone, and the scene object is hidden when the story
    /// ends.
    /// </summary>
    public IEnumerator PlayStory(string storyID, bool powerCamera = false)
    {
        bool storyRun = false;
        if (storyID != "null")
        {
            storyRun = true;
            // Story time runs at normal speed unless the battle is paused.
            Time.timeScale = Battle_Manager.PauseFlag ? 0 : 1f;
            Story_Ctrl.StartStory(storyID,
            () => {
                storyRun = false;
                if (powerCamera)
                {
                    if (Battle_Manager.SceneObj != null)
                    {
                        Battle_Manager.SceneObj.SetActive(false);
                    }
                }
                else
                {
                    ShowAllHeros(true);
                }

                if (BattleDisp_Util.IsFirstBattle)
                {
                    // After the first story of the first battle, the old environment and the boss
                    // scene swap names, so that later lookups of "Environment" find the boss
                    // scene.
                    if (storyID == "story0_0")
                    {
                        Battle_Manager.SceneObj = null;
                        Transform root = GameObject.Find("Battle_Local_326").transform;
                        Transform tran = root.Find("Environment");
                        if (tran != null)
                        {
                            tran.gameObject.name = "Environment_Old";
                        }
                        tran = root.Find("LV_Battle_boss_0");
                        if (tran != null)
                        {
                            tran.gameObject.name = "Environment";
                        }
                    }
                }
            }
            , (Story_Ctrl ctrl) => {
                if (!powerCamera)
                {
                    ShowAllHeros(false);
                }
            });
        }
        while (storyRun)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Collects the skill IDs of every living BattleHero among the first 12 entries, for effect
    /// preloading. Duplicates are kept, and members that are not BattleHero add nothing.
    /// </summary>
    public List<int> GetHeroSkillIDs(BattleObject[] members)
    {
        List<int> skillIDs = new List<int>();
        for (int i = 0; i < 12; ++i)
        {
            if (members[i] != null && members[i].CurHP > 0)
            {
                if (members[i] is BattleHero)
                {
                    for (int j = 0; j < members[i].Skills.Count; ++j)
                    {
                        if (members[i].Skills[j] != null)
                        {
                            skillIDs.Add(members[i].Skills[j].SkillID);
                        }
                    }
                }
            }
        }
        return skillIDs;
    }
    /// <summary>
    /// Loads everything a battle needs before the first models are created: hero models with
    /// power-up and recall forms, effects, scene, light map and UI. Effects are pre-created after
    /// the load ends. The scene is created only when no environment exists yet.
    /// </summary>
    IEnumerator PreloadRes(BattleInitInfo info)
    {
        if (GameSetting.IsLimitMemory())
        {
            // With limited memory, the skill and battle-effect bundles are loaded first on the UI
            // coroutine host and awaited here. OnDestroy unloads the same list.
            yield return UIManager.GetCoroutineHost().StartCoroutine(BundlePool.LoadBundles(this, new List<string>() {
                "Json/Skills/Run", "Json/Skills/Attack", "Json/Skills/Service", "Prefabs/Effects/Battle" }));
        }
        // A set is used, so a hero ID shared by several slots is loaded once.
        HashSet<int> heroIDs = new HashSet<int>();

        BattleObject[] members = BattleMain.BattleMembers;
        for (int i = 0; i < 12; ++i)
        {
            if (members[i] != null && members[i].CurHP > 0) { //血量大于0才读取3D资源
                int heroID = members[i].GetID();
                heroIDs.Add(heroID);
            }
        }
        // The goblin model is loaded only when the battle has a goblin round.
        if (Battle_Manager.GoblinRound != -1)
        {
            heroIDs.Add(12001);
        }
        // PvE also loads every enemy of every round of the stage, because later PvE rounds skip
        // this method.
        if (BattleDisp_Util.IsModePveAll)
        {
            List<tbl_WorldLevelRound> ret = GameData.FindStageRoundsInfo(CampaignMain.m_CurWorldLevelRound.ID);
            for (int i = 0; i < ret.Count; i++)
            {
                for (int j = 0; j < ret[i].EnemyID.Length; j++)
                {
                    int enemyID = ret[i].EnemyID[j];
                    if (enemyID != -1)
                    {
                        heroIDs.Add(enemyID);
                    }
                }
            }
        }
        List<int> heroIDList = heroIDs.ToList();
        int heroCount = heroIDList.Count;
        // The count is taken before the loop, so power-up forms added inside the loop are not
        // expanded again.
        for (int i = 0; i < heroCount; ++i)
        {
            int id = heroIDList[i];
            int powerID = BattleDisp_Util.GetHeroIDPowerUp(id);
            if (id != powerID)
            {
                heroIDList.Add(powerID);
            }
        }
        // Heroes that the listed heroes can recall are added too, so their models are loaded as
        // well.
        heroIDList.AddRange(BattleDisp_Util.GetRecallHeroIDs(heroIDList));

        List<string> resPath = new List<string>();
        resPath.AddRange(BattleDisp_Util.GetAllSceneObjPath());
        resPath.AddRange(BattleDisp_Util.GetAllCharactersPath(heroIDList));
        // Effect paths are kept apart from resPath and pre-created after the load.
        List<string> effectList = BattleDisp_Util.GetAllEffectsPath(heroIDList, GetHeroSkillIDs(members));

		if (BattleDisp_Util.IsModePlunderAll)
        {
            // Plunder modes load the resources of the qiangqian story that _BattleStart plays.
            resPath.AddRange(Story_Ctrl.GetStoryResList("qiangqian"));
        }
        string scenePath = "Prefabs/Scenes/" + StageWrapper.BattleSceneName + "/Environment";
        string lightmapPath = "LightMap/" + StageWrapper.BattleSceneName + "/LightmapFar-0";
        // An existing environment means the scene is already there, so its files are not requested
        // again.
        GameObject sceneObj = GameObject.Find("Battle_Local_326/Environment");
        if (!BattleDisp_Util.IsModeWorldBoss)
        {
            if (sceneObj == null)
            {
                resPath.Add(scenePath);
                resPath.Add(lightmapPath);
                if (BattleDisp_Util.IsFirstBattle)
                {
                    resPath.Add(s_FirstBattleSceneExtra);
                }
            }
        }
        else
        {
            // World boss always loads its own scene prefab, which is renamed to Environment after
            // creation.
            scenePath = "Prefabs/Scenes/" + StageWrapper.BattleSceneName + "/Scene";
            resPath.Add(scenePath);
        }
        resPath.AddRange(BattleDisp_Util.GetAllUIsPath());

        bool waitFlag = true;
        // UICommon.LoadUIRes signals the end through its callback, so the wait flag keeps this
        // from going on before the load has finished.
        yield return StartCoroutine(UICommon.LoadUIRes(resPath, () => {
            waitFlag = false;
        }));
        while (waitFlag)
        {
            yield return null;
        }

        // The battle dialog is fetched once the UI resources are in place.
        UIManager.GetBattleDialog();
        for (int i = 0; i < effectList.Count; ++i)
        {
            EffectHelper.PreCreateGameObj(effectList[i], false);
        }

        if (!BattleDisp_Util.IsModeWorldBoss)
        {
            if (sceneObj == null)
            {
                // The scene, its light map and, in the first battle, the extra boss scene are
                // created under the Battle_Local_326 root.
                Transform sceneRoot = GameObject.Find("Battle_Local_326").transform;
                ResourceMgr.CreateGameObject(scenePath, sceneRoot, true);
                LightMapMgr.SetLightMap(lightmapPath);
                if (BattleDisp_Util.IsFirstBattle)
                {
                    ResourceMgr.CreateGameObject(s_FirstBattleSceneExtra, sceneRoot, true);
                }
            }
        }
        else
        {
            Transform sceneRoot = GameObject.Find("Battle_Local_326").transform;
            GameObject obj = ResourceMgr.CreateGameObject(scenePath, sceneRoot, true);
            if (obj != null)
            {
                obj.name = "Environment";
            }
        }
    }

    /// <summary>
    /// Plays the pet display for one side. The leader plays PET_DISP, the pet animation starts 1.2
    /// s later, and the leader returns to standing when its skill unlocks. One true is added to
    /// endFlags when the side is done, even when it has no pet, so the list's count tells how many
    /// sides have finished.
    /// </summary>
    IEnumerator HandlePet(bool ownFlag, List<bool> endFlags)
    {
        int petID = BattleDisp_Util.GetPetLeaderID(ownFlag);
        if (petID <= 0)
        {
            endFlags.Add(true);
            yield break;
        }

        int leaderIndex = BattleDisp_Util.GetLeaderIndex(ownFlag);
        ActionStep actionStep = m_ActionMgr.StartPlaySkill(leaderIndex, (int)GameConfig.BattleSkillID.PET_DISP);
        yield return new WaitForSeconds(1.2f);

        // Team 0 holds the own pets and team 1 the opponent's.
        int teamIndex = ownFlag ? 0 : 1;

        List<NTM_Pet> petlist = BattleMain.PetMembers[teamIndex].ToList();
        bool waitAnim = true;
        StartCoroutine(UIManager.GetBattlePetAnim().PlayAnim(petlist, () => {
            UIManager.DestroyBattlePetAnim();
            waitAnim = false;
        }, ownFlag));

        while (actionStep.IsLock())
        {
            yield return null;
        }
        m_HeroDatas[leaderIndex].CrossFadeQueued("standZD", 0.2f, QueueMode.PlayNow);

        while (waitAnim)
        {
            yield return null;
        }
        endFlags.Add(true);
    }
    /// <summary>
    /// Sets up the ground points and the battle camera under Battle_Local_326. The ground-point
    /// object is replaced when it is empty or in the first battle. The camera is taken from
    /// GroundPoints/CameraMain, and its field of view is set from the screen shape.
    /// </summary>
    IEnumerator InitGroundPointCamera()
    {
        Transform root = GameObject.Find("Battle_Local_326").transform;

        Transform oldGroundPoints = root.Find("GroundPoints");
        // The existing GroundPoints child must be present, because its child count is read without
        // a check.
        if (oldGroundPoints.childCount <= 0 || BattleDisp_Util.IsFirstBattle)
        {
            // Ground-point sets with more than 110 children wait one frame before they are
            // destroyed.
            if (oldGroundPoints.childCount > 110)
            {
                yield return null;
            }
            Vector3 oldPos = oldGroundPoints.localPosition;
            // DestroyImmediate removes the old object at once, so the lookup of
            // GroundPoints/CameraMain below finds only the new one.
            UnityEngine.Object.DestroyImmediate(oldGroundPoints.gameObject);

            GameObject groundPoints = null;
            // Boss mode uses GroundPoints_0 in the first battle and GroundPoints_World at a fixed
            // local position otherwise. Other modes use GroundPoints at the old position.
            if (BattleDisp_Util.IsModeBoss)
            {
                if (BattleDisp_Util.IsFirstBattle)
                {
                    groundPoints = ResourceMgr.CreateGameObject("Prefabs/Scenes/Battle/GroundPoints_0", null, true);
                    GlobalTools.AddChild(root, groundPoints.transform, true, false);
                }
                else
                {
                    groundPoints = ResourceMgr.CreateGameObject("Prefabs/Scenes/Battle/GroundPoints_World");
                    GlobalTools.AddChild(root, groundPoints.transform, false, false);
                    groundPoints.transform.localPosition = new Vector3(92f, -3.88f, -36.56f);
                }
            }
            else
            {
                groundPoints = ResourceMgr.CreateGameObject("Prefabs/Scenes/Battle/GroundPoints");
                GlobalTools.AddChild(root, groundPoints.transform, false, false);
                groundPoints.transform.localPosition = oldPos;
            }
            // The clone gets the plain name, so path lookups such as GroundPoints/CameraMain keep
            // working.
            groundPoints.name = "GroundPoints";
        }

        Camera battleCamera = root.Find("GroundPoints/CameraMain").GetComponent<Camera>();

        // Outside boss mode the camera starts at local z 30.
        if (!BattleDisp_Util.IsModeBoss)
        {
            Vector3 pos = battleCamera.transform.localPosition;
            pos.z = 30;
            battleCamera.transform.localPosition = pos;
        }
        battleCamera.gameObject.AddComponent<Battle_CameraMgr>();
        Battle_Manager.Camera3D = battleCamera;
        Battle_Manager.CameraUI = UIManager.GetUICamera();
        if (BattleDisp_Util.IsModeBoss)
        {
            // Example on a 16:9 screen: the default is 20 in boss mode, and 30 elsewhere, where
            // the view opens at 20.
            m_FovDefault = ((float)(16.0f / 9.0f / Screen.width)) * Screen.height * 20.0f;
            Battle_Manager.Camera3D.fieldOfView = m_FovDefault;
        }
        else
        {
            m_FovDefault = ((float)(16.0f / 9.0f / Screen.width)) * Screen.height * 30.0f;
            // Outside boss mode the view starts at two thirds of the default. HeroBirth widens it
            // back to the default on the first round.
            Battle_Manager.Camera3D.fieldOfView = m_FovDefault * 0.66666666f;
        }

        // The camera manager is given the camera and the default field of view.
        Battle_Manager.CameraMgr.InitData(Battle_Manager.Camera3D, m_FovDefault);
    }
    /// <summary>
    /// One-time setup of the camera, music, action manager, object manager, course objects and info
    /// bars.
    /// </summary>
    IEnumerator InitRes()
    {
        // The camera is set up only once, so later rounds return here straight away.
        if (Battle_Manager.Camera3D != null)
        {
            yield break;
        }
        yield return StartCoroutine(InitGroundPointCamera());
        // PvP and plunder modes play battle03, and all others play battle01.
        if (BattleDisp_Util.IsModePvp || BattleDisp_Util.IsModePlunderAll)
        {
            Tools.PlayBgm("battle03", true);
        }
        else
        {
            Tools.PlayBgm("battle01", true);
        }
        // The action manager is given this component in Init.
        m_ActionMgr = this.gameObject.AddComponent<Battle_ActionManager>();
        m_ActionMgr.Init(this);

        this.gameObject.AddComponent<Battle_ObjectMgr>();

        m_CourseStage = BattleDisp_Util.IsCourseStage();
        // Course stages create their course objects once, here.
        if (m_CourseStage)
        {
            GameCourse.CreateCourseObj();
            Debug.LogError("CourseStage");
        }
        Battle_Manager.UI_HeroInfoBarMgr.Init();
    }
    /// <summary>
    /// Fills the combo skill bar with the own team on the first round, and on every round in
    /// plunder modes. Other rounds only fade the bar back in. The treasure round gets no combo
    /// data, but its SP bars and power-up counters are still refreshed.
    /// </summary>
    void InitUIComboSkill(BattleInitInfo info)
    {
        bool firstRound = false;
        if (IsFirstRound(info) || BattleDisp_Util.IsModePlunderAll)
        {
            firstRound = true;
        }
        if (firstRound)
        {
            List<BattleDisp_HeroData> heroList = new List<BattleDisp_HeroData>();
            for (int i = 0; i < BattleMain.DEFTEAM; ++i)
            {
                if (m_HeroDatas[i] != null)
                {
                    heroList.Add(m_HeroDatas[i]);
                }
            }
            if (!IsTreasureRound())
            {
                UIManager.GetBattleComboSkillItem().InitData(heroList, PlaySuperSkill);
            }
            for (int i = 0; i < 6; ++i)
            {
                BattleDisp_HeroData heroData = m_HeroDatas[i];
                if (heroData != null)
                {
                    heroData.SetSPBar(heroData.CurSP);
                    heroData.SetPowerUpRemain(heroData.PowerUpRemain, true);
                }
            }
        }
        else
        {
            UIManager.GetBattleComboSkillItem().FadeIn();
        }
    }
    /// <summary>
    /// Runs one round's setup in a fixed order: round state, waiting for own heroes to stop,
    /// resources and camera, point shifts, models and UI, and loading screens. Story, plunder
    /// shares and boss music come next, then the entrance, the intro and dialogue, and last the
    /// combo bar and camera.
    /// </summary>
    IEnumerator _BattleStart(BattleInitInfo info)
    {
        // Shadows reach 150 units with hard shadows and are off otherwise.
        QualitySettings.shadowDistance = GameSetting.ShadowType == ShadowTypeEnum.Hard ? 150.0f : 0.0f;

        m_RoundInfo = info;
        // In the plunder modes a round counts as new only when the round number has changed, so
        // calling this twice for one round does not replay the entrances or the move. Every other
        // mode treats each call as a new round.
        m_NewRoundFlag = BattleDisp_Util.IsModePlunderAll ? (m_CurRound != info.m_Round) : true;
        // CalcRounds is asked again every round.
        m_CurRound = info.m_Round;
        m_AllRound = CampaignMain.CalcRounds();
        m_BattleNodeIndex = 0;
        UI_ShareUtil.BattleShareStart();
        {
            // The move distance is taken before the waits below, and it is 0 when the round is not
            // new, so the point and camera shifts further down do nothing.
            m_RoundMoveDist = m_NewRoundFlag ? CalcRoundMoveDist() : 0f;

            float now = Time.realtimeSinceStartup;
            for (int i = 0; i < 6; ++i)
            {
                BattleDisp_HeroData heroData = GetHeroData(i);
                if (heroData != null)
                {
                    while (heroData.IsMoving)
                    {
                        // Waits for each own hero to stop moving, but gives up after 5 real
                        // seconds counted from one start time shared by all six slots, so a stuck
                        // move cannot block the round.
                        if ((Time.realtimeSinceStartup - now) > 5f)
                        {
                            break;
                        }
                        yield return null;
                    }
                }
            }
        }

        // Resources, the camera and the action manager are set up on the first round, or on every
        // round outside the PvE modes. Later PvE rounds keep what is already loaded, apart from
        // the first battle, which rebuilds the ground points.
        if (IsFirstRound(info) || !BattleDisp_Util.IsModePveAll)
        {
            yield return StartCoroutine(PreloadRes(info));
            yield return StartCoroutine(InitRes());
            // The opponent target markers stay hidden during the entrance and are shown again at
            // the end of this method.
            ShowEnemyTargetTeamList(false);
        }
        else if (BattleDisp_Util.IsFirstBattle)
        {
            yield return StartCoroutine(InitGroundPointCamera());
        }

        // 出场移动参考点
        if (IsFirstRound(info))
        {
            if (BattleDisp_Util.IsModePlunderAll && m_AllRound < 4 && m_NewRoundFlag)
            {
                // In plunder battles with fewer than 4 rounds, the reference points and the hero
                // root both move back 40 units on the first round, so the first approach starts
                // further away.
                Vector3 movement = new Vector3(0, 0, -40);
                Battle_Manager.PointsMgr.transform.localPosition += movement;
                m_HeroRoot.transform.localPosition += movement;
            }
        }
        else
        {
            // On later rounds the combo bar fades out and camera animations stop before the points
            // move.
            UIManager.GetBattleComboSkillItem().FadeOut();
            Battle_Manager.CameraMgr.ClearAnim();
            if (!BattleDisp_Util.IsModeBoss)
            {

                // The ground points move back by the round distance while the camera target moves
                // forward by the same amount. HeroBirth then moves the heroes and the camera by
                // -m_RoundMoveDist to close the gap.
                Battle_Manager.PointsMgr.transform.localPosition += new Vector3(0, 0, -m_RoundMoveDist);
                Battle_Manager.CameraTarget.transform.localPosition += new Vector3(0, 0, m_RoundMoveDist);
            }
        }
        // Models are created after the points have moved, so new ones start at the shifted points.
        yield return StartCoroutine(CreateHeros(info));
        InitUI(info);

        if (IsFirstRound(info))
        {
            // On the first round the tower loading screen is told to finish, and the method waits
            // until it is gone. Outside tower mode it also waits for the general loading screen to
            // close.
            if (UIManager.UIExist<UI_EchoChromeLoading>())
            {
                UIManager.GetEchoChromeLoading().LoadingOver();
            }
            while (UIManager.UIExist<UI_EchoChromeLoading>())
            {
                yield return null;
            }
            if (!BattleDisp_Util.IsModeTower)
            {
                yield return StartCoroutine(UIManager.WaitDestroyLoading(true));
            }
            
            // An event is sent for stage 110001 once its first round is loaded.
            if(StageWrapper.StageID == 110001)
	        {
				TalkingGameHelper.OnEvent("400004-首战战斗载入页成功","type");
			}
        }

        // Update does nothing until this is set, so the health bars and the arrow stay idle while
        // loading.
        m_InitFlag = true;
        // Each round starts at normal speed, without fast forward.
        SetRoundFastForward(false);
        //story
        if (BattleDisp_Util.IsModePve && CampaignMain.m_FirstTime && !IsGoblinRound(info))
        {
            // A first PvE run plays the round's first story, except in the goblin round.
            string storyID = CampaignMain.m_CurWorldLevelRound.StoryID[0];
            if (storyID != "null")
            {
                yield return StartCoroutine(PlayStory(storyID));
            }
        }
        else
        {
            if (BattleDisp_Util.IsModePlunderAll)
            {
                if (m_NewRoundFlag)
                {
                    if (Battle_Manager.PlunderCoinRound != null && Battle_Manager.PlunderCoinRound.Length >= m_CurRound)
                    {
                        // Round numbers start at 1, which is why the index is m_CurRound - 1. The
                        // length check only makes sure that index exists.
                        m_PlunderCoinRemain = Battle_Manager.PlunderCoinRound[m_CurRound - 1];
                    }
                    if (Battle_Manager.PlunderJadeRound != null && Battle_Manager.PlunderJadeRound.Length >= m_CurRound)
                    {
                        m_PlunderJadeRemain = Battle_Manager.PlunderJadeRound[m_CurRound - 1];
                    }
                }
                if (IsStoryRound() && m_NewRoundFlag)
                {
                    yield return StartCoroutine(PlayStory("qiangqian"));
                    // After the story the ground points and every hero move by m_RoundMoveDist -
                    // 80. With the story-round distance of 23, that is -57.
                    Vector3 movement = new Vector3(0, 0, m_RoundMoveDist - 80f);
                    Battle_Manager.PointsMgr.transform.localPosition += movement;
                    for (int i = 0; i < 12; ++i)
                    {
                        if (GetHeroData(i) != null)
                        {
                            m_HeroDatas[i].transform.position += movement;
                        }
                    }
                }
            }
        }
        // A boss round shows the boss label, except in boss mode, and changes the music.
        if (m_BossIndex != -1)
        {
            if (!BattleDisp_Util.IsModeBoss)
            {
                UIManager.GetBattleLabelAnim().ShowAnim(BattleAnimMode.BOSS);
            }
            AudioSource bgmSource = UIManager.GetCoroutineHost().AudioSourceBGM;
            Tools.PlaySound("battlebridge");
            // Fades the music out over 2 seconds, waits 4 more, then switches to the boss track at
            // the saved volume.
            iAction.AddAction(bgmSource.gameObject, new ActionSequence(new ActionAudioFade(2, bgmSource, 0f),
                                                                       new ActionInterval(4f),
                                                                       new ActionCallback(() => {
                Tools.PlayBgm("battle02", true);
                bgmSource.volume = GameSetting.GetGameVol();
            })));
        }
        if (BattleDisp_Util.IsModeTower)
        {
            UpdateTower();
        }
        yield return StartCoroutine(HeroBirth(info));

        // On a first PvE run without auto battle, the boss intro is loaded and shown, and the
        // round waits until it closes.
        if (BattleDisp_Util.IsModePve && CampaignMain.m_FirstTime && !Battle_Manager.IsAutoBattle)
        {
            int bossIntroIndex = CampaignMain.m_CurWorldLevelRound.BossTips;
            if (bossIntroIndex != -1)
            {
                bool waitIntro = true;
                StartCoroutine(UICommon.LoadUIRes(UI_BattleHeroIntro.GetResName(), () => {
                    UIManager.GetBattleHeroIntro().Init(bossIntroIndex, () => {
                        waitIntro = false;
                    });
                }));
                while (waitIntro)
                {
                    yield return null;
                }
            }
        }
        // The dialog for the player's hero index runs on a first PvE run, outside the goblin
        // round.
        if (!IsGoblinRound(info) && BattleDisp_Util.IsModePve && CampaignMain.m_FirstTime)
        {
            int dialogID = CampaignMain.m_CurWorldLevelRound.DialogID[HeroWrapper.PlayerIndex];
            yield return StartCoroutine(PlayDialogue(dialogID, true));
        }
        // The round setup ends by preparing the combo bar, starting the camera's round mode and
        // showing the target markers.
        InitUIComboSkill(info);
        Battle_Manager.CameraMgr.RoundStart();
        ShowEnemyTargetTeamList(true);
    }
    /// <summary>
    /// Shows a dialog and waits for its end callback. An ID of 0 or less does nothing. For each
    /// line the speaker's slot is found, and its hero ID and the screen position of its top point
    /// are handed to the dialog.
    /// </summary>
    IEnumerator PlayDialogue(int dialogID, bool autoNext)
    {
        if (dialogID > 0)
        {
            // Dialog time runs at normal speed unless the battle is paused.
            Time.timeScale = Battle_Manager.PauseFlag ? 0 : 1f;
            List<tbl_DialogInfo> dialogList = QuestWrapper.GetDialogList(dialogID);
            List<int> heroIDList = new List<int>();
            List<Vector3> posList = new List<Vector3>();
            for (int i = 0; i < dialogList.Count; ++i)
            {
                int heroIndex = BattleDisp_Util.GetHeroIndexByTalkerID(dialogList[i], m_HeroDatas);
                // The slot found for each speaker must hold data.
                heroIDList.Add(m_HeroDatas[heroIndex].HeroInfo.ID);
                Vector3 pos = Battle_Manager.ObjectManager.GetHeroPoint(heroIndex, (int)EffectPointEnum.Top).position;
                posList.Add(Battle_Manager.Camera3D.WorldToScreenPoint(pos));
            }
			// Events are sent at the start and at the end, with the ID offset by 700000.
			TalkingGameHelper.OnEvent(String.Format("{0}-对话{1}号", 700000+dialogID, dialogID), "Start");
            bool dialogOver = false;
            UI_BattleDialog dialog = UIManager.GetBattleDialog();
            dialog.SetDialogInfo(dialogID, heroIDList, posList, () => {
                dialogOver = true;
            }, autoNext);
            while (!dialogOver)
            {
                yield return null;
            }
			TalkingGameHelper.OnEvent(String.Format("{0}-对话{1}号", 700000+dialogID, dialogID), "End");
        }
    }
    /// <summary>
    /// Checks each frame which die actions in m_DieActionList have unlocked and removes them. It
    /// ends when the list is empty, then clears the list.
    /// </summary>
    public IEnumerator WaitDieAction()
    {
        if (m_DieActionList.Count <= 0)
        {
            yield break;
        }
        while (m_DieActionList.Count > 0)
        {
            for (int i = 0; i < m_DieActionList.Count; i++)
            {
                if (!m_DieActionList[i].IsLock())
                {
                    m_DieActionList.RemoveAt(i);
                    i--;
                }
            }
            yield return null;
        }
        m_DieActionList.Clear();
    }

    /// <summary>
    /// Handles every hero whose health has reached 0 since the last check: first the combo bar,
    /// soul or loot animations, then the death skill, which is queued for the next WaitDieAction.
    /// Afterwards, in plunder, PvE and tower modes, doctors left alone on the opponent side are
    /// killed as well.
    /// </summary>
    public IEnumerator DieCheck()
    {
        // The die actions queued by the previous check must finish before new deaths are handled,
        // so their animations do not overlap.
        yield return StartCoroutine(WaitDieAction());
        for (int i = 0; i < m_HeroDatas.Length; ++i)
        {
            int heroIndex = i;
            BattleDisp_HeroData heroData = GetHeroData(heroIndex);
            if (heroData != null)
            {
                if (BattleDisp_Util.IsModePlunder || BattleDisp_Util.IsModePlunderReplay)
                {
                    // On the last round of a plunder battle, once at least one action has
                    // happened, every opponent's bar is set to zero so that all of them are
                    // handled as dead below.
                    if (m_AllRound == m_CurRound && BattleMain.ActionTimes > 0 && heroIndex >= BattleMain.DEFTEAM)
                    {
                        //PVP战斗战利品模式，最后一关特殊处理，强制使对方死亡
                        heroData.SetHPBar(0,-1, true);
                    }
                }
                // IsAlive is cleared a few lines down, so each hero's death is handled only once
                // even though this check runs after every action.
                if (heroData.CurHP <= 0 && heroData.IsAlive)
                {
                    if (heroIndex < BattleMain.DEFTEAM)
                    {
                        // An own death is reported to the combo bar with the hero's maximum
                        // health.
                        UIManager.GetBattleComboSkillItem().Die(heroIndex, heroData.MaxHP);
                    }
                    else
                    {
                        // The killer gets KillSoulValue souls, which fly from the dead hero to the
                        // killer's combo button.
                        if (heroData.KillerIndex != -1)
                        {
                            SoulMoveAnim(heroData.KillerIndex, heroIndex, m_HeroDatas[heroData.KillerIndex].CurSP, GameConfig.KillSoulValue);
                        }

                        // In PvE and PvE replay each dead opponent drops its gold and boxes for
                        // this round.
                        if (BattleDisp_Util.IsModePve || BattleDisp_Util.IsModePveReplay)
                        {
                            // 掉落金币和宝箱
                            Transform tf = Battle_Manager.ObjectManager.GetHeroPoint(heroIndex, (int)EffectPointEnum.Bottom);
                            var goldCount = Battle_Manager.GetHeroLootGold(m_CurRound, heroIndex);
                            var boxCount = Battle_Manager.GetHeroLootBox(m_CurRound, heroIndex);
                            // 在最后一轮最后一个人死的时候，发放隐藏宝箱
                            if (m_AllRound == m_CurRound && IsWin(0))
                            {
                                // IsWin(0) checks the opponent side and is true once no opponent
                                // has health left. The stage loots are then added once and
                                // cleared.
                                boxCount += (Battle_Manager.StageLoots == null ? 0 : Battle_Manager.StageLoots.Length);
                                Battle_Manager.StageLoots = null;
                            }
                            m_AllGold += goldCount;
                            m_AllBox += boxCount;
                            if (goldCount > 0)
                            {
                                var goldTargetPos = UIManager.GetBattleItem().getGoldPos(Vector3.Distance(Battle_Manager.Camera3D.transform.position, tf.position));
                                // Ten coins fly to the gold counter, whatever the gold amount.
                                var goldObjCount = 10;
                                UIGoldMoveAnim.PlayAnim(tf.position, goldTargetPos, goldObjCount, goldCount);
                            }

                            if (boxCount > 0)
                            {
                                var boxTargetPos = UIManager.GetBattleItem().getBoxPos(Vector3.Distance(Battle_Manager.Camera3D.transform.position, tf.position));
                                UIBoxMoveAnim.PlayAnim(tf.position, boxTargetPos, boxCount);
                            }
                        }
                        else if (BattleDisp_Util.IsModePlunderAll)
                        {
                            // 掉落金币和宝箱
                            Transform tf = Battle_Manager.ObjectManager.GetHeroPoint(heroIndex, (int)EffectPointEnum.Bottom);

                            // Divides the round's remaining coin and jade evenly among the
                            // opponents still marked alive, and this hero still counts as one of
                            // them. Example: 100 coin with 3 alive gives 33 here, then 33 to the
                            // next, then 34 to the last. The count is never zero here, because
                            // this hero's IsAlive is still true.
                            int aliveCount = GetAliveHeroCount(BattleMain.DEFTEAM);// 存活敌人数
                            int goldCount = Mathf.Max(0, m_PlunderCoinRemain / aliveCount);
                            int jadeCount = Mathf.Max(0, m_PlunderJadeRemain / aliveCount);
                            m_PlunderCoinRemain -= goldCount;
                            m_PlunderJadeRemain -= jadeCount;
                            m_AllGold += goldCount;
                            m_AllBox += jadeCount;
                            var goldTargetPos = UIManager.GetBattleItem().getGoldPos(Vector3.Distance(Battle_Manager.Camera3D.transform.position, tf.position));
                            // Plunder shows five coins and five jade pieces, sent to the gold and
                            // box counters.
                            var goldObjCount = 5;
                            UIGoldMoveAnim.PlayAnim(tf.position, goldTargetPos, goldObjCount, goldCount);

                            var jadeTargetPos = UIManager.GetBattleItem().getBoxPos(Vector3.Distance(Battle_Manager.Camera3D.transform.position, tf.position));
                            var jadeObjCount = 5;
                            UIGoldMoveAnim.PlayAnim(tf.position, jadeTargetPos, jadeObjCount, jadeCount, false);
                        }
                    }
                    heroData.IsAlive = false;
                    // A hero whose data asks for the defeated animation plays DEFEATED and others
                    // play DIE. Doctors always play DOCTOR_DIE.
                    int skillID = heroData.IsDefeatedAnim() ? (int)GameConfig.BattleSkillID.DEFEATED : (int)GameConfig.BattleSkillID.DIE;
                    if ((HeroIdentity)heroData.HeroInfo.Identity == HeroIdentity.Doctor)
                    {
                        skillID = (int)GameConfig.BattleSkillID.DOCTOR_DIE;
                    }
                    ActionStep actionStep = m_ActionMgr.StartPlaySkill(heroIndex, skillID);
                    m_DieActionList.Add(actionStep);
                }
            }
        }
        // These modes check whether any opponent that is not a doctor still has health.
        if (BattleDisp_Util.IsModePlunderAll || BattleDisp_Util.IsModePve || BattleDisp_Util.IsModeTower)
        {
            bool heroAlive = false;
            for (int i = BattleMain.DEFTEAM; i < 12; ++i)
            {
                BattleDisp_HeroData heroData = GetHeroData(i);
                if (heroData != null && heroData.CurHP > 0)
                {
                    if ((HeroIdentity)heroData.HeroInfo.Identity != HeroIdentity.Doctor)
                    {
                        heroAlive = true;
                        break;
                    }
                }
            }
            // When only doctors are left, they are set to 0 health and marked dead. The check then
            // runs again so that they play their death like anyone else.
            if (!heroAlive)
            {
                bool doctorAlive = false;
                for (int i = BattleMain.DEFTEAM; i < 12; ++i)
                {
                    if (m_HeroDatas[i] != null && m_HeroDatas[i].CurHP > 0)
                    {
                        if ((HeroIdentity)m_HeroDatas[i].HeroInfo.Identity == HeroIdentity.Doctor)
                        {
                            // The doctor's health is set to 0 on the display data only.
                            m_HeroDatas[i].CurHP = 0;
                            doctorAlive = true;
                        }
                    }
                }
                if (doctorAlive)
                {
                    // One second passes before the doctors are marked dead on their info bars.
                    yield return new WaitForSeconds(1f);
                    for (int i = BattleMain.DEFTEAM; i < 12; ++i)
                    {
                        if (m_HeroDatas[i] != null && (HeroIdentity)m_HeroDatas[i].HeroInfo.Identity == HeroIdentity.Doctor)
                        {
                            Battle_Manager.UI_HeroInfoBarMgr.ShowState(i, "FIX_HeroDeath");
                        }
                    }
                    // The second pass finds no doctor still above 0 health, so the recursion goes
                    // only one level deep.
                    yield return StartCoroutine(DieCheck());
                }
            }
        }
    }
    /// <summary>
    /// Removes a trigger node's buffs from every hero, once per node. The node's TriggerHandled
    /// flag blocks a second run.
    /// </summary>
    private void _HandleTrigger(BattleNode node)
    {
        if (node == null || node.TriggerHandled)
        {
            return;
        }
        node.TriggerHandled = true;

        for (int i = 0; i < 12; ++i)
        {
            BattleDisp_HeroData heroData = GetHeroData(i);
            if (heroData != null)
            {
                heroData.RemoveBuffs(node.RemoveBuffs);
            }
        }
    }
    /// <summary>
    /// Returns the first course row for the current stage and round whose node, skill, action node
    /// and end flag all match, or null. Each row's CondParam must have at least five entries.
    /// </summary>
    tbl_BattleCourse FindBattleCourse(int battleNodeIndex, int skillIndex, int actionNodeIndex, int endFlag)
    {
        List<tbl_BattleCourse> courseList = GameDataBase.GetData<tbl_BattleCourse>();
        for (int i = 0; i < courseList.Count; ++i)
        {
            tbl_BattleCourse info = courseList[i];
            if ((CampaignMain.m_CurWorldLevelRound.ID == info.StageID) &&
                (info.CondParam[0] == m_CurRound) &&
                (info.CondParam[1] == battleNodeIndex) &&
                (info.CondParam[2] == skillIndex) &&
                (info.CondParam[3] == actionNodeIndex) &&
                (info.CondParam[4] == endFlag))
            {
                return info;
            }
        }
        return null;
    }
    /// <summary>
    /// Tells whether the battle is in a course step or has one still ahead. Example: with a type 0
    /// row for this stage and round at node 3, nodes 0 to 3 give true and node 4 gives false. With
    /// no stage round set, it gives false.
    /// </summary>
    public bool IsInCourse(int battleNodeIndex)
    {
        if (CampaignMain.m_CurWorldLevelRound == null)
        {
            return false;
        }
        if (m_BattleCourse != null)
        {
            return true;
        }
        bool flag = false;
        List<tbl_BattleCourse> courseList = GameDataBase.GetData<tbl_BattleCourse>();
        for (int i = 0; i < courseList.Count; ++i)
        {
            tbl_BattleCourse info = courseList[i];
            if ((CampaignMain.m_CurWorldLevelRound.ID == info.StageID) &&
                (info.CondParam[0] == m_CurRound) &&
                (info.CondType == 0) &&
                (info.CondParam[1] >= battleNodeIndex))
            {
                flag = true;
                break;
            }
        }
        return flag;
    }
    /// <summary>
    /// In a course stage, plays the story and dialog of the course row that matches this point,
    /// then holds until the step is released.
    /// </summary>
    public IEnumerator HandleCourse(int battleNodeIndex, int skillIndex, int actionNodeIndex, int endFlag)
    {
        if (!m_CourseStage)
        {
            yield break;
        }
        tbl_BattleCourse course = FindBattleCourse(battleNodeIndex, skillIndex, actionNodeIndex, endFlag);
        if (course != null)
        {
			Debug.LogError("HandleCourse start");
            m_BattleCourse = course;
            // Course story and dialogue wait until every running action has finished, so they
            // never cut into a skill.
            while (!m_ActionMgr.IsAllActionOver)
            {
                yield return null;
            }
            // Story and dialog are chosen by the player's hero index.
            yield return StartCoroutine(PlayStory(course.StoryPath[HeroWrapper.PlayerIndex]));
            yield return StartCoroutine(PlayDialogue(course.DialogID[HeroWrapper.PlayerIndex], true));
            // Stays paused until PlaySuperSkill clears the flag. That happens when the player
            // casts, for condition type 0. Condition type 1 clears it at once, so the wait below
            // ends straight away.
            m_CoursePauseFlag = true;
            if (course.CondParam.Length > 5 && course.CondParam[5] != -1)
            {
                PlayerData.SetFlagValue(course.CondParam[5], true);
            }
            if (course.CondType == 0)
            {
                UIManager.GetBattleComboSkillItem().FadeIn();
            }
            else if (course.CondType == 1)
            {
                m_CoursePauseFlag = false;
                m_BattleCourse = null;
            }
            while (true)
            {
                if (!m_CoursePauseFlag)
                {
                    break;
                }
                yield return null;
            }
			Debug.LogError("HandleCourse end");
        }
    }
    /// <summary>
    /// Refreshes the three tower star conditions from BattleMain.GetStarParam. Star i counts as
    /// reached when BattleMain.TowerStar[i] is not 0. InitUI passes false, so the first display has
    /// no animation.
    /// </summary>
    void UpdateTower(bool animFlag = true)
    {
        int[,] params1 = BattleMain.GetStarParam();
        if (params1 != null)
        {
            for (int i = 0; i < 3; ++i)
            {
                UIManager.GetBattleItem().SetTowerStarShow(i, params1[i, 0], params1[i, 1], animFlag, (BattleMain.TowerStar[i] != 0));
            }
        }
    }
    /// <summary>
    /// Plays one battle node. It waits out any course step, updates the action label and tower
    /// stars, resets speed and shows all info bars. Then it runs the node in the action manager and
    /// checks deaths.
    /// </summary>
    IEnumerator _StartPlaySkill(BattleNode node)
    {
        // No new action starts while a course step is still open.
        while (m_BattleCourse != null)
        {
            yield return null;
        }
        m_NextIsSuperSkill = false;

        UILabel timeLabel = UIManager.GetBattleItem().getTimeLabel();
        timeLabel.text = String.Format(GameData.GetLocalText("BattleDisp_Manager", "CurAction"), BattleMain.ActionTimes, BattleMain.MaxRound);
        if (BattleDisp_Util.IsModeTower)
        {
            UpdateTower();
        }

        SetRoundFastForward(false);
        for (int i = 0; i < 12; ++i)
        {
            BattleDisp_HeroData heroData = GetHeroData(i);
            if (heroData != null)
            {
                if (heroData != null)
                {
                    heroData.ShowInfoBar(true);
                }
            }
        }
        // The node's action runs to its end before deaths are checked.
        yield return StartCoroutine(m_ActionMgr.StartPlaySkill(node));
        // When a super skill is queued, the death check is skipped, so the skill plays before any
        // deaths.
        if (!m_NextIsSuperSkill)
        {
            yield return StartCoroutine(DieCheck());
        }
    }
    /// <summary>
    /// Closes a round: hides the arrow, updates the tower stars, writes plunder health back, and
    /// waits for actions and deaths. It then plays the ending story, or in plunder and simulate
    /// rounds opens the formation screen for the next round.
    /// </summary>
    IEnumerator _BattleEnd()
    {
        if (m_ObjNextAttackerHint != null)
        {
            m_ObjNextAttackerHint.SetActive(false);
        }
        if (BattleDisp_Util.IsModeTower)
        {
            UpdateTower();
        }
        if (BattleDisp_Util.IsModePlunder && !BattleDisp_Util.IsModeSimulate)
        {
            for (int i = 0; i < 6; i++)
            {
                if (BattleMain.BattleMembers[i] != null )
                {
                    // In plunder outside simulate, each attacker keeps the health percentage it
                    // ended the round with.
                    HeroWrapper.GetHeroByID(PlayerData.RobGoldAttackTeam[i]).HP = BattleMain.BattleMembers[i].PercentHP;
                }
            }
        }
        // Actions get up to 3 real seconds to finish before the round goes on.
        float timeStart = Time.realtimeSinceStartup;
        while (!m_ActionMgr.IsAllActionOver)
        {
            if ((Time.realtimeSinceStartup - timeStart) > 3f)
            {
                break;
            }
            yield return null;
        }
        yield return StartCoroutine(WaitDieAction());
        // The target markers are hidden at the end of each round.
        ShowEnemyTargetTeamList(false);
        if (BattleDisp_Util.IsModePve && CampaignMain.m_FirstTime)
        {
            // A first PvE run plays the round's second story.
            string story2ID = CampaignMain.m_CurWorldLevelRound.StoryID[1];
            if (story2ID != "null")
            {
                yield return StartCoroutine(PlayStory(story2ID));
            }
        }
		else if((BattleDisp_Util.IsModePlunder && (CampaignMain.CurRound < m_AllRound - 1 || BattleMain.Battlestate != BattleState.BATTLE_STATE_WIN)) ||
				(BattleDisp_Util.IsModeSimulate && (CampaignMain.CurRound < m_AllRound ||BattleMain.Battlestate != BattleState.BATTLE_STATE_WIN)))
		{
            // Plunder opens the formation screen unless the round is won and is the one before the
            // last or later. Simulate opens it unless the last round is won. Example: in a 4-round
            // plunder, a win in round 1 or 2 opens it and a win in round 3 does not.
            UI_Formation_AttackRobGold.s_EnemyLineNowRound = 0;	//初始化电脑布阵轮数
            // A win moves on to the next round and a loss repeats the same one. Example: a win in
            // round 2 gives 3 and a loss gives 2.
            int roundNum = CampaignMain.CurRound + 1;
            if (BattleMain.Battlestate != BattleState.BATTLE_STATE_WIN)
                roundNum--;
            // The screen needs normal time unless the game is paused.
            Time.timeScale = Battle_Manager.PauseFlag ? 0 : 1f;
            yield return UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_Formation_AttackRobGold.GetResName()));
            
            UI_Formation_AttackRobGold.s_IsAttacking = true;
            
            UI_Formation_AttackRobGold formation = UIManager.GetFormation_AttackRobGold();
            
            // Attack mode 0 shows the real target's coins, jade and exploits. Other modes show the
            // player's own name on both sides, with the round number.
            if (UI_Formation_AttackRobGold.s_AttackMode == 0)
            {
                formation.SetVsInfoNum(PlayerData.NickName,		//左
                    UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Name,	//右
                    UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Coins,
                    UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Jade,
                    UI_RobGold.s_RobGoldInfo.Exploit,	//左 防守方
                    UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Exploit,	//右 防守方
                    UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Award[0]);//获得战功
            }
            else
            {
                formation.SetSimulateVsInfo(
                    PlayerData.NickName,		//左
                    PlayerData.NickName,	//右
                    UI_RobGold.s_RobGoldInfo.Exploit,	//左 防守方
                    UI_RobGold.s_RobGoldInfo.Exploit,	//右 防守方
                    roundNum);	//对局次数
            }
            
            List<PELVATIA_OtherPlayerHeroInfo> heroIdList = new List<PELVATIA_OtherPlayerHeroInfo>();
            // Leader role and fight power of the next opponent team, sent to the formation screen.
            int leaderId = 0;
            int fightPower = 0;
            // Reads the opponent members of the next round, one team's worth of slots each.
            // Example: with roundNum 2 and DEFTEAM 6, that is slots 12 to 17.
            for (int i = roundNum * BattleMain.DEFTEAM; i < BattleMain.Members.Length && i < BattleMain.DEFTEAM + roundNum * BattleMain.DEFTEAM; i++)
            {
                PELVATIA_OtherPlayerHeroInfo info = new PELVATIA_OtherPlayerHeroInfo();
                // An empty or unset member still adds an entry with id 0, so the list keeps one
                // entry per slot.
                if (BattleMain.Members[i] == null || BattleMain.Members[i].RoleID <= 0)
                {
                    info.id = 0;
                    heroIdList.Add(info);
                    continue;
                }
                // The member with Leader 1 names the leader. With several such members, the last
                // one wins.
                if (BattleMain.Members[i].Leader == 1)
                    leaderId = BattleMain.Members[i].RoleID;
                Debug.Log("BattleMain.Members[i].RoleID: " + BattleMain.Members[i].RoleID);
                // Role IDs above 80000 are divided by 100 to get the hero ID, and those roles copy
                // no equipment.
                if (BattleMain.Members[i].RoleID > 80000)
                {
                    info.id = BattleMain.Members[i].RoleID / 100;
                }
                else
                    info.id = BattleMain.Members[i].RoleID;
                info.Star = BattleMain.Members[i].Star;
                // Each entry takes its lineup from the saved defence lineup for this round, by
                // slot within the team.
                info.HeroLineup = UI_RobGoldFormationAttack.s_DefLineUp[roundNum - 1][i % BattleMain.DEFTEAM];
                // Up to six equipment IDs are copied for roles under 80000. Null or missing
                // equipment is skipped.
                if (BattleMain.Members[i].RoleID < 80000)
                    for (int j = 0; j < 6; j++)
                    {
                        if (BattleMain.Members[i].Equips.Length > j && BattleMain.Members[i].Equips[j] != null)
                        {
                            info.Equipids[j] = BattleMain.Members[i].Equips[j].id;
                        }
                    }
                heroIdList.Add(info);
            }
            Debug.Log("roundNum: " + roundNum);
            // The formation screen is told which enemy line to show, one less than the round
            // number.
            UI_Formation_AttackRobGold.s_EnemyLineNowRound = roundNum -1;
            // The fight power is computed from the saved defence lineup and pets, not from the
            // members read above.
            fightPower = HeroWrapper.GetTargetCombatPower(UI_RobGoldFormationAttack.s_DefLineUp[roundNum -1], UI_RobGoldFormationAttack.s_DefPets);
            formation.SetEnemyFormation(heroIdList, leaderId, fightPower);
            formation.ContinueAtk(roundNum);
            // A lost simulate round also shows the SimulateFail hint.
            if (BattleMain.Battlestate != BattleState.BATTLE_STATE_WIN && BattleDisp_Util.IsModeSimulate)
            {
                UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("BattleDisp_Manager", "SimulateFail"));
            }

            yield return null;

            // The combo skill bar stays hidden for as long as any formation, failure or setup
            // screen is open.
            while (UIManager.UIExist<UI_Formation_AttackRobGold>() || UIManager.UIExist<UI_RobGoldFailure>() || UIManager.UIExist<UI_ComboSkillSet>())
            {
                GameObject comboGameObj = UIManager.GetBattleComboSkillItem().gameObject;
                if (comboGameObj.activeInHierarchy)
                {
                    comboGameObj.SetActive(false);
                }
                yield return null;
            }

            GameObject comboGameObj1 = UIManager.GetBattleComboSkillItem().gameObject;
            // The combo bar comes back once every one of those screens has closed.
            comboGameObj1.SetActive(true);
        } 
    }
    /// <summary>
    /// After a win, runs the surviving own heroes to cheer spots around the reference point and
    /// records their models in dictModel by original hero ID. It returns when every runner has
    /// arrived, started the win loop and turned.
    /// </summary>
    IEnumerator WinCheer(Dictionary<int, GameObject> dictModel)
    {
        Battle_Manager.CameraMgr.SwitchCameraCenter(true);
        // The spots alternate in front of and behind the reference point along z, moving further
        // out each time: +1, -5, +7, -11, +13, -17.
        Vector3[] cheerPos = 
        {
            new Vector3(0, 0, 1),new Vector3(0, 0, -5),
            new Vector3(0, 0, 7),new Vector3(0, 0, -11),
            new Vector3(0, 0, 13),new Vector3(0, 0, -17)
        };
        bool moveOnce = true;
        int waitHeroCount = 0;
        for (int i = 0; i < BattleMain.DEFTEAM; ++i)
        {
            BattleDisp_HeroData heroData = GetHeroData(i);
            if (heroData != null && heroData.CurHP > 0)
            {
                // Living doctors play their birth skill and are set to 0 health, so the next loop
                // hides them along with the dead.
                if ((HeroIdentity)heroData.HeroInfo.Identity == HeroIdentity.Doctor)
                {
                    m_ActionMgr.StartPlaySkill(i, (int)GameConfig.BattleSkillID.DOCTOR_BIRTH);
                    heroData.CurHP = 0;
                }
            }
        }
        // j counts the cheer spots, so only the first DEFTEAM surviving own heroes get a spot.
        for (int i = 0, j=0; i < 12 && j < BattleMain.DEFTEAM; ++i)
        {
            BattleDisp_HeroData heroData = GetHeroData(i);
            if (heroData != null)
            {
                // Opponents and dead own heroes are hidden.
                if (i >= BattleMain.DEFTEAM || heroData.CurHP <= 0)
                {
                    heroData.SetActive(false);
                }
                else
                {
                    heroData.ClearStates();
                    heroData.ShowInfoBar(false);
                    GameObject heroObj = heroData.transform.gameObject;
                    heroObj.animation.CrossFade("run", 0.2f);
                    dictModel[heroData.HeroIDOrigin] = heroObj;
                    // The spot is changed into the hero's parent space, because ActionMoveTo sets
                    // the local position.
                    Vector3 dest = Battle_Manager.PointsMgr.transform.position + cheerPos[j] - heroObj.transform.parent.position;
                    ++j;

                    float length = (dest - heroObj.transform.localPosition).magnitude;
                    // Heroes run at 24 units per second. Example: 12 units take 0.5 s.
                    float runTime = length / 24f;
                    if (moveOnce)
                    {
                        moveOnce = false;
                    }
                    waitHeroCount++;
                    ActionSequence action = new ActionSequence(new ActionMoveTo(runTime, dest),
                                                               new ActionCallback((index) => {
                        // On arrival the hero loops its win animation, then turns to 270 degrees
                        // in 0.5 s. The last callback counts it as done.
                        m_HeroDatas[index].transform.gameObject.animation.PlayQueued("win", QueueMode.PlayNow);
                        m_HeroDatas[index].transform.gameObject.animation.wrapMode = WrapMode.Loop;
                    }, i), new ActionRotateTo(0.5f, new Vector3(0f, 270f, 0f)),
                                                               new ActionCallback((index) => {
                        waitHeroCount--;
                    }, i));
                    iAction.AddAction(heroObj, action);
                }
            }
        }
        while (waitHeroCount > 0)
        {
            yield return null;
        }
    }
    /// <summary>
    /// Ends the whole battle. It resets time, hides the hold button and the combo bar, plays the
    /// win cheer and share on a win, fades the music, and opens the end screen for the current
    /// mode. Some branches start the UI load without waiting, so the method can return before that
    /// screen appears.
    /// </summary>
    IEnumerator _CampaignEnd()
    {
        Time.timeScale = Battle_Manager.PauseFlag ? 0f : 1f;
        UIManager.GetBattleItem().SetBtnHoldOnActive(false);
        if (BattleDisp_Util.IsModeTower)
        {
            UpdateTower();
        }

        UIManager.DestroyBattleComboSkillItem();
        Dictionary<int, GameObject> dictModel = new Dictionary<int, GameObject>();
        if (BattleMain.Battlestate == BattleState.BATTLE_STATE_WIN)
        {
            yield return StartCoroutine(WinCheer(dictModel));
            yield return StartCoroutine(UI_ShareUtil.BattleShareEnd());
        }

        AudioSource bgmSource = UIManager.GetCoroutineHost().AudioSourceBGM;
        // The music fades to silence over 2 seconds.
        iAction.AddAction(bgmSource.gameObject, new ActionAudioFade(2, bgmSource, 0f));
        int stars = StageWrapper.CurStageStars;
        if (BattleDisp_Util.IsModePvp)
        {
            // In PvP a top-ranking result opens the arena top screen and clears its flag;
            // otherwise the PvP end screen opens.
            if (UI_Arena.s_IsTop)
            {
                yield return StartCoroutine(UICommon.LoadUIRes(UI_ArenaTop.GetResName(), () => {
                    UI_Arena.s_IsTop = false;
                    UI_ArenaTop arenaTop = UIManager.GetArenaTop();
                    arenaTop.InitData(PlayerData.ArenaDefTeamLeader);
                    NGuiHelper.NGuiPopup(arenaTop.gameObject, new ActionCallback(() => {
                        arenaTop.LabelShow();
                    }));

                }));
            }
            else
            {
                yield return StartCoroutine(UICommon.LoadUIRes(UI_PVPBattleEnd.GetResName(), () => {
                    UI_PVPBattleEnd battleWin = UIManager.GetPVPBattleEnd();
                    NGuiHelper.NGuiPopup(battleWin.transform.Find("jiemian").gameObject, new ActionCallback(() => {
                        battleWin.ShowMode(PvPEndOpenType.PvPEnd);
                    }));
                }));
            }
        }
        else if (BattleDisp_Util.IsModePlunder || BattleDisp_Util.IsModeSimulate)
        {
            // Simulate information is set before the popup. For attack mode 0 only, the plunder
            // result is filled in when the popup shows, with the exploit change, loot totals and
            // target awards.
            yield return StartCoroutine(UICommon.LoadUIRes(UI_PVPBattleEnd.GetResName(), () => {
                UI_PVPBattleEnd battleWin = UIManager.GetPVPBattleEnd();
                if (UI_Formation_AttackRobGold.s_AttackMode != 0)
                {
                    battleWin.setSimulateInfo();
                }
                NGuiHelper.NGuiPopup(battleWin.transform.Find("jiemian").gameObject, new ActionCallback(() => {
                    if (UI_Formation_AttackRobGold.s_AttackMode == 0)
                    {
                        NTM_Hero leaderHero = HeroWrapper.GetHeroByID(PlayerData.RobGoldAttackTeamLeader);
                        battleWin.setPlunderInfo(UI_PVPBattleEnd.s_PlunderResult.result, leaderHero.id, leaderHero.Rare, PlayerData.NickName, (UI_PVPBattleEnd.s_PlunderResult.Exploit - 1000 - UI_RobGold.s_RobGoldInfo.Exploit), Battle_Manager.DispManager.AllGold, Battle_Manager.DispManager.AllBox, UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Award[0], UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Award[1]);
                    }
                }));

            }));
        }
        else if (BattleDisp_Util.IsModeExpedition)
        {
            // An expedition win shows stars, honor, coins and the counts of two items, using 0 for
            // any item not in the reward. A loss shows the failure screen.
            if (BattleMain.Battlestate == BattleState.BATTLE_STATE_WIN)
            {
                NTM_Hero nhero = HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader);
                UI_ExpeditionWin.CreateUI(StageWrapper.ExpeditionStar, PlayerData.NickName, nhero.id, nhero.Rare,
                                          PlayerData.BattleRewardsCoin, StageWrapper.AddHonor,
                                          (PlayerData.BattleRewardData.Items.ContainsKey(UI_Expedition.CrystalItemID) ? PlayerData.BattleRewardData.Items[UI_Expedition.CrystalItemID] : 0),
                                          (PlayerData.BattleRewardData.Items.ContainsKey(UI_Expedition.RecoverItemID) ? PlayerData.BattleRewardData.Items[UI_Expedition.RecoverItemID] : 0));
            }
            else
            {
                StartCoroutine(UICommon.LoadUIRes(UI_BattleFailure.GetResName(), () => {
                    UI_BattleFailure failure = UIManager.GetBattleFailure();
                    failure.Init(BattleMain.Battlestate == BattleState.BATTLE_STATE_OVERTIME);
                }));
            }
        }
        else if (BattleDisp_Util.IsModePlunderReplay)
        {
            StartCoroutine(UICommon.LoadUIRes(UI_PVPBattleEnd.GetResName(), () => {
                UI_PVPBattleEnd battleWin = UIManager.GetPVPBattleEnd();
                NGuiHelper.NGuiPopup(battleWin.transform.Find("jiemian").gameObject, new ActionCallback(() => {
                    NTM_Hero leaderHero = HeroWrapper.Player;
                    // A replay Result of 1 maps to 3 and any other value to 1. The lost coin and
                    // jade are shown as negative values.
                    int result = UI_ReadMail.m_ParamInfo.Result == 1 ? 3 : 1;
                    int coin = UI_ReadMail.m_ParamInfo.Coin == 0 ? 0 : -(UI_ReadMail.m_ParamInfo.Coin);
                    int jade = UI_ReadMail.m_ParamInfo.Jade == 0 ? 0 : -(UI_ReadMail.m_ParamInfo.Jade);
                    battleWin.setPlunderInfo(result, leaderHero.id, leaderHero.Rare, PlayerData.NickName,
                                             UI_ReadMail.m_ParamInfo.Exploit, coin, jade, 0, 0);
                }));

            }));
        }
        else if (BattleDisp_Util.IsModeWorldBoss)
        {
            StartCoroutine(UICommon.LoadUIRes(UI_WorldBossBattleEnd.GetResName(), () => {
                UIManager.GetWorldBossBattleEnd().Init(UI_WorldBoss.WorldBossInfo.RecentDamage, UI_WorldBoss.WorldBossInfo.TotalDamage);
            }));
        }
        else if (BattleDisp_Util.IsModeGuildBattle)
        {
            StartCoroutine(UICommon.LoadUIRes(UI_UnionBattleEnd.GetResName(), () => {
                UIManager.GetUnionBattleEnd();
            }));
        }
        else
        {
            // All other modes remove the battle item first. A win checks the hired heroes, then
            // shows a level-up screen before the result when the leader went up a level.
            UIManager.DestroyBattleItem();
            if (BattleMain.Battlestate == BattleState.BATTLE_STATE_WIN)
            {
                CheckRentHeroIsLeave();
                if (PlayerData.LeaderLevelUp > 0)
                {
                    if (CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_TOWER)
                    {
                        // A current tower floor of 0 becomes 300001, the first floor in the offset
                        // numbering.
                        if (PlayerData.CurTowerLayer == 0)
                        {
                            PlayerData.CurTowerLayer = 300001;
                        }
                        // The pass screen opens only for a new floor, or a repeat of the top floor
                        // that did not reach 3 stars. Floor numbers are stored offset by 300000.
                        if (UI_EchoChromeMain.s_NowFloor + 300000 > PlayerData.MaxTowerLayer || (UI_EchoChromeMain.s_NowFloor + 300000 == PlayerData.MaxTowerLayer && PlayerData.MaxTowerStar != 3))
                        {
                            yield return StartCoroutine(UICommon.LoadUIRes(UI_EchoChromePass.GetResName(), () => {
                                // The level-up screen shows the leader's level before and after,
                                // and sets up the pass screen in its close callback.
                                UIManager.GetHeroLvUp().InitData(HeroWrapper.Player.level - PlayerData.LeaderLevelUp, HeroWrapper.Player.level, HeroLevelUpOpenType.Normal, () => {
                                    UI_EchoChromePass pass = UIManager.GetEchoChromePass();
                                    int countStar = 0;
                                    for (int i = 0; i < BattleMain.TowerStar.Length; i++)
                                    {
                                        if (BattleMain.TowerStar[i] == 1)
                                            countStar++;
                                    }
                                    // The best star count is replaced when the new count reaches
                                    // it, or when it was 3. Example: best 2 and new 1 keeps 2;
                                    // best 3 and new 1 gives 1.
                                    if (countStar >= PlayerData.MaxTowerStar || PlayerData.MaxTowerStar == 3)
                                    {
                                        PlayerData.MaxTowerStar = countStar;
                                    }
                                    // Three stars give the full-star pass, and one or two give the
                                    // partial pass. Both set the current floor and raise the top
                                    // floor if needed. With 0 stars no pass screen is set up.
                                    if (PlayerData.MaxTowerStar == 3)
                                    {
                                        pass.Init(Enum_PassType.FullStarPass, (UI_EchoChromeMain.s_NowFloor + 300000));
                                        PlayerData.CurTowerLayer = UI_EchoChromeMain.s_NowFloor + 300000;
                                        if (PlayerData.CurTowerLayer >= PlayerData.MaxTowerLayer)
                                        {
                                            PlayerData.MaxTowerLayer = PlayerData.CurTowerLayer;
                                        }
                                    }
                                    else if (PlayerData.MaxTowerStar > 0)
                                    {
                                        pass.Init(Enum_PassType.UnFullStarPass, (UI_EchoChromeMain.s_NowFloor + 300000));
                                        PlayerData.CurTowerLayer = UI_EchoChromeMain.s_NowFloor + 300000;
                                        if (PlayerData.CurTowerLayer >= PlayerData.MaxTowerLayer)
                                        {
                                            PlayerData.MaxTowerLayer = PlayerData.CurTowerLayer;
                                        }
                                    }
                                });
                            }));
                        }
                        else
                        {
                            // A repeated floor already at three stars only raises the top floor,
                            // or marks the tower as passed when the current floor is below the
                            // top.
                            if (PlayerData.CurTowerLayer >= PlayerData.MaxTowerLayer)
                            {
                                PlayerData.MaxTowerLayer = PlayerData.CurTowerLayer;
                            }
                            else
                            {
                                BattleTower_Manager.s_IsPassed = true;
                            }
                            List<string> resName = UI_HeroLvUp.GetResName();
                            resName.AddRange(UI_BattleWin.GetResName());
                            yield return StartCoroutine(UICommon.LoadUIRes(resName, () => {

                                UIManager.GetHeroLvUp().InitData(HeroWrapper.Player.level - PlayerData.LeaderLevelUp, HeroWrapper.Player.level, HeroLevelUpOpenType.Normal, () => {
                                    UI_BattleWin battleWin = UIManager.GetBattleWin();
                                    // The combo score is sqrt(mine / 1.1 / best), capped at 1 and
                                    // shown as a percent. Example: mine 110 and best 100 gives
                                    // 100.
                                    battleWin.Init(StageWrapper.StageID, stars, PlayerData.BattleRewardData.FirstCombo, PlayerData.BattleRewardData.MyCombo, Battle_Manager.DispManager.AllGold, (int)(Mathf.Min(1, Mathf.Sqrt(PlayerData.BattleRewardData.MyCombo / 1.1f / PlayerData.BattleRewardData.FirstCombo)) * 100), PlayerData.BattleRewardData.FirstComboName, PlayerData.BattleRewardsItems, dictModel, PlayerData.GoblinShopTime, PlayerData.BattleRewardData.NewCombo);
                                });
                            }));
                        }
                    }
                    else
                    {
                        List<string> resName = UI_HeroLvUp.GetResName();
                        resName.AddRange(UI_BattleWin.GetResName());
                        yield return StartCoroutine(UICommon.LoadUIRes(resName, () => {

                            UIManager.GetHeroLvUp().InitData(HeroWrapper.Player.level - PlayerData.LeaderLevelUp, HeroWrapper.Player.level, HeroLevelUpOpenType.Normal, () => {
                                UI_BattleWin battleWin = UIManager.GetBattleWin();
                                battleWin.Init(StageWrapper.StageID, stars, PlayerData.BattleRewardData.FirstCombo, PlayerData.BattleRewardData.MyCombo, Battle_Manager.DispManager.AllGold, (int)(Mathf.Min(1, Mathf.Sqrt(PlayerData.BattleRewardData.MyCombo / 1.1f / PlayerData.BattleRewardData.FirstCombo)) * 100), PlayerData.BattleRewardData.FirstComboName, PlayerData.BattleRewardsItems, dictModel, PlayerData.GoblinShopTime, PlayerData.BattleRewardData.NewCombo);
                            });
                        }));
                    }
                }
                else
                {
                    if (CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_TOWER)
                    {
                        if (PlayerData.CurTowerLayer == 0)
                        {
                            PlayerData.CurTowerLayer = 300001;
                        }
                        // Same floor and star rules as above, without the level-up screen first.
                        if ((UI_EchoChromeMain.s_NowFloor + 300000 > PlayerData.MaxTowerLayer || (UI_EchoChromeMain.s_NowFloor + 300000 == PlayerData.MaxTowerLayer && PlayerData.MaxTowerStar != 3)))
                        {
                            yield return StartCoroutine(UICommon.LoadUIRes(UI_EchoChromePass.GetResName(), () => {
                                UI_EchoChromePass pass = UIManager.GetEchoChromePass();
                                int countStar = 0;
                                for (int i = 0; i < BattleMain.TowerStar.Length; i++)
                                {
                                    if (BattleMain.TowerStar[i] == 1)
                                        countStar++;
                                }
                                if (countStar >= PlayerData.MaxTowerStar || PlayerData.MaxTowerStar == 3)
                                {
                                    PlayerData.MaxTowerStar = countStar;
                                }
                                if (PlayerData.MaxTowerStar == 3)
                                {
                                    pass.Init(Enum_PassType.FullStarPass, (UI_EchoChromeMain.s_NowFloor + 300000));
                                    PlayerData.CurTowerLayer = UI_EchoChromeMain.s_NowFloor + 300000;
                                    if (PlayerData.CurTowerLayer >= PlayerData.MaxTowerLayer)
                                    {
                                        PlayerData.MaxTowerLayer = PlayerData.CurTowerLayer;
                                    }
                                }
                                else if (PlayerData.MaxTowerStar > 0)
                                {
                                    
                                    pass.Init(Enum_PassType.UnFullStarPass, (UI_EchoChromeMain.s_NowFloor + 300000));
                                    PlayerData.CurTowerLayer = UI_EchoChromeMain.s_NowFloor + 300000;
                                    if (PlayerData.CurTowerLayer >= PlayerData.MaxTowerLayer)
                                    {
                                        PlayerData.MaxTowerLayer = PlayerData.CurTowerLayer;
                                    }
                                }
                            }));
                        }
                        else
                        {
                            if (PlayerData.CurTowerLayer >= PlayerData.MaxTowerLayer)
                            {
                                PlayerData.MaxTowerLayer = PlayerData.CurTowerLayer;
                            }
                            else
                            {
                                BattleTower_Manager.s_IsPassed = true;
                            }
                            yield return StartCoroutine(UICommon.LoadUIRes(UI_BattleWin.GetResName(), () => {
                                // The current floor is set to this floor when the win screen
                                // opens.
                                PlayerData.CurTowerLayer = UI_EchoChromeMain.s_NowFloor + 300000;
                                UI_BattleWin battleWin = UIManager.GetBattleWin();
                                battleWin.Init(StageWrapper.StageID, stars, PlayerData.BattleRewardData.FirstCombo, PlayerData.BattleRewardData.MyCombo, Battle_Manager.DispManager.AllGold, (int)(Mathf.Min(1, Mathf.Sqrt(PlayerData.BattleRewardData.MyCombo / 1.1f / PlayerData.BattleRewardData.FirstCombo)) * 100), PlayerData.BattleRewardData.FirstComboName, PlayerData.BattleRewardsItems, dictModel, PlayerData.GoblinShopTime, PlayerData.BattleRewardData.NewCombo);
                            }));
                        }
                    }
                    else if (BattleDisp_Util.IsModeMercenary)
                    {
                        // Mercenary mode records the challenge as passed and uses the PvP end
                        // screen.
                        UI_RentHeroPassChallenge.SetPassChellange();
                        yield return StartCoroutine(UICommon.LoadUIRes(UI_PVPBattleEnd.GetResName(), () => {
                            UI_PVPBattleEnd battleWin = UIManager.GetPVPBattleEnd();
                            if (UI_Formation_AttackRobGold.s_AttackMode != 0)
                            {
                                battleWin.setMercenaryInfo();
                            }
                            NGuiHelper.NGuiPopup(battleWin.transform.Find("jiemian").gameObject, new ActionCallback(() => {
                                if (UI_Formation_AttackRobGold.s_AttackMode == 0)
                                {
                                    NTM_Hero leaderHero = HeroWrapper.GetHeroByID(PlayerData.RobGoldAttackTeamLeader);
                                    battleWin.setPlunderInfo(UI_PVPBattleEnd.s_PlunderResult.result, leaderHero.id, leaderHero.Rare, PlayerData.NickName, (UI_PVPBattleEnd.s_PlunderResult.Exploit - 1000 - UI_RobGold.s_RobGoldInfo.Exploit), Battle_Manager.DispManager.AllGold, Battle_Manager.DispManager.AllBox, UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Award[0], UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Award[1]);
                                }
                            }));

                        }));
                    }
                    else
                    {
                        yield return StartCoroutine(UICommon.LoadUIRes(UI_BattleWin.GetResName(), () => {
                            UI_BattleWin battleWin = UIManager.GetBattleWin();
                            // Replays show no gold or items and relabel the replay button.
                            if (BattleDisp_Util.IsModePveReplay)
                            {
                                battleWin.Init(StageWrapper.StageID, stars, PlayerData.BattleRewardData.FirstCombo, PlayerData.BattleRewardData.MyCombo, 0, (int)(Mathf.Min(1, Mathf.Sqrt(PlayerData.BattleRewardData.MyCombo / 1.1f / PlayerData.BattleRewardData.FirstCombo)) * 100), PlayerData.BattleRewardData.FirstComboName, null, dictModel, 0, PlayerData.BattleRewardData.NewCombo);
                                battleWin.SetReplayBtnLabel(GameData.GetLocalText("BattleDisp_Manager", "Replay"));
                            }
                            else
                            {
                                battleWin.Init(StageWrapper.StageID, stars, PlayerData.BattleRewardData.FirstCombo, PlayerData.BattleRewardData.MyCombo, PlayerData.BattleRewardsCoin, (int)(Mathf.Min(1, Mathf.Sqrt(PlayerData.BattleRewardData.MyCombo / 1.1f / PlayerData.BattleRewardData.FirstCombo)) * 100), PlayerData.BattleRewardData.FirstComboName, PlayerData.BattleRewardsItems, dictModel, PlayerData.GoblinShopTime, PlayerData.BattleRewardData.NewCombo);
                            }
                        }));
                    }
                    
                }
            }
            else
            {
                // A loss or overtime opens the failure screen, flagged for overtime.
                yield return StartCoroutine(UICommon.LoadUIRes(UI_BattleFailure.GetResName(), () => {
                    UIManager.GetBattleFailure().Init(BattleMain.Battlestate == BattleState.BATTLE_STATE_OVERTIME);
                }));
            }
        }
    }

    /// <summary>
    /// Replaces a slot's model with another hero, such as a power-up form, and keeps the slot's
    /// display data. If the new model cannot be made, nothing changes. The power-up counter comes
    /// from the change-model buff when powerUp is set, and is 0 otherwise.
    /// </summary>
    public void _ChangeHero(int heroID, int heroIndex, bool powerUp)
    {
        Transform heroTrans = CreateHero(heroID, heroIndex, 0);
        if (heroTrans != null)
        {
            if (m_Heros[heroIndex] != null)
            {
                // The old model is hidden first, because Object.Destroy only removes it at the end
                // of the frame.
                m_Heros[heroIndex].gameObject.SetActive(false);
                DestroyObject(m_Heros[heroIndex].gameObject);
            }
            m_Heros[heroIndex] = heroTrans;
            m_HeroDatas[heroIndex].CrossFade("standZD", 0.2f, true);

            BattleObject heroLogic = BattleMain.BattleMembers[heroIndex];
            BattleDisp_HeroData data = m_HeroDatas[heroIndex];
            data.Init(heroTrans, heroID, heroLogic, BattleMain.Members[heroIndex]);
            data.InitUI();
            if (powerUp)
            {
                data.SetPowerUpRemain(heroLogic.BuffProc.GetChangeModelBuff(), true);
            }
            else
            {
                data.SetPowerUpRemain(0, true);
            }
            
            if (BattleMain.Members[heroIndex] != null)
            {
                ModelHelper.ChangeWeapon(m_Heros[heroIndex].transform, heroID, BattleMain.Members[heroIndex].WeaponStar);
            }
            if (heroIndex < BattleMain.DEFTEAM)
            {
                // Own heroes also change their picture on the combo bar.
                UIManager.GetBattleComboSkillItem().setMorphHeroPic(heroIndex, heroID);
            }
        }
    }
    /// <summary>
    /// The public coroutine entry points below run the private versions as nested coroutines on
    /// this component, so they stop if this object is destroyed.
    /// </summary>
    public IEnumerator StartPlaySkill(BattleNode node)
    {
        yield return StartCoroutine(_StartPlaySkill(node));
    }
    /// <summary>
    /// Round 1 outside the goblin battle sends a start event with the stage ID offset by 9000000.
    /// </summary>
    public IEnumerator BattleStart(BattleInitInfo info)
    {
        if (info.m_Round == 1 && !IsGoblinRound(info))
        {
            int stageID = StageWrapper.StageID;
            TalkingGameHelper.OnEvent(String.Format("{0}-副本{1}号", 9000000 + stageID, stageID), "BStart");
        }
        yield return StartCoroutine(_BattleStart(info));
    }
    public IEnumerator BattleEnd()
    {
        yield return StartCoroutine(_BattleEnd());
        // Outside the goblin round an event is sent for each round. Stage 110001 has its own
        // labels for rounds 1 to 3 and none for later rounds; every other stage names the round
        // number.
        if (!IsGoblinRound(m_RoundInfo))
        {
            if (StageWrapper.StageID == 110001)
            {
                if (m_CurRound == 1)
                {
                    TalkingGameHelper.OnEvent("500001-首战A段成功", "type");
                }
                else if (m_CurRound == 2)
                {
                    TalkingGameHelper.OnEvent("500002-首战B段成功", "type");
                }
                else if (m_CurRound == 3)
                {
                    TalkingGameHelper.OnEvent("500005-首战X段成功", "type");
                }
            }
            else
            {
                int stageID = StageWrapper.StageID;
                TalkingGameHelper.OnEvent(String.Format("{0}-副本{1}号", 9000000 + stageID, stageID), "Round " + m_CurRound);
            }
        }
    }
    /// <summary>
    /// Tower ending: after 0.5 s a light effect is loaded without waiting. On a win the own heroes
    /// turn, run off and are hidden; then, 1 s later, the callback runs.
    /// </summary>
    public IEnumerator _TowerEnd(Action callback)
    {
        yield return new WaitForSeconds(0.5f);
        List<string> resName = new List<string>();
        resName.Add("Prefabs/Cutscenes/Echochrome/effect_echochrome_guang");
        UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(resName, () => {
            // Moves the loaded light effect under the environment, 24 units before the reference
            // point.
            GameObject effect = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/Echochrome/effect_echochrome_guang", null, false, false, true, true);
            effect.transform.parent = GameObject.Find("Battle_Local_326/Environment").transform;
            effect.transform.localScale = new Vector3(1f, 1f, 1f);
            // The effect is placed under the environment, 24 units before the reference point.
            effect.transform.position = new Vector3(0f, 0f, -24f) + Battle_Manager.PointsMgr.transform.position;
        }));
        if (BattleMain.Battlestate == BattleState.BATTLE_STATE_WIN)
        {
            // The winners run to 29 units before the reference point at 12 units per second.
            Vector3 cheerPos = Battle_Manager.PointsMgr.transform.position + new Vector3(0f, 0f, -29f);
            int waitHeroCount = 0;
            for (int i = 0; i < BattleMain.DEFTEAM; ++i)
            {
                BattleDisp_HeroData heroData = GetHeroData(i);
                if (heroData != null)
                {
                    GameObject heroObj = heroData.transform.gameObject;
                    heroObj.animation.CrossFade("run", 0.2f);
                    Vector3 dest = cheerPos - heroObj.transform.parent.position;
                    float length = (dest - heroObj.transform.localPosition).magnitude;
                    float runTime = length / 12f;
                    waitHeroCount++;
                    ActionSequence action = new ActionSequence(new ActionRotateTo(0.5f, new Vector3(0f, -150f, 0f)), new ActionMoveTo(runTime, dest),
                                                               new ActionCallback((o) => {
                        // Each winner is hidden by name once it has run off.
                        GameObject.Find(o.name).SetActive(false);
                        waitHeroCount--;
                    }, heroObj));
                    iAction.AddAction(heroObj, action);
                }
            }
            while (waitHeroCount > 0)
            {
                yield return null;
            }
        }
        yield return new WaitForSeconds(1f);
        if (callback != null)
        {
            callback();
        }
    }
    public IEnumerator CampaignEnd()
    {
        yield return StartCoroutine(_CampaignEnd());
    }
    /// <summary>
    /// Starts the tower ending without waiting for it. The end is reported through callback.
    /// </summary>
    public void TowerEnd(Action callback)
    {
        StartCoroutine(_TowerEnd(callback));
    }
    public IEnumerator RecallHero(int heroID, int heroIndex, int posIndex)
    {
        yield return StartCoroutine(_RecallHero(heroID, heroIndex, posIndex));
    }
    public void ChangeHero(int heroID, int heroIndex, bool powerUp)
    {
        _ChangeHero(heroID, heroIndex, powerUp);
    }
    public void SwitchHero(int heroIndex1, int heroIndex2)
    {
        _SwitchHero(heroIndex1, heroIndex2);
    }
    public void HandleTrigger(BattleNode node)
    {
        _HandleTrigger(node);
    }
    /// <summary>
    /// Plays the skill that turns a changed hero back: RECOVER_BOW for the player hero and
    /// RECOVER_CANNON for all others. The returned step is not kept.
    /// </summary>
    public void ChangeHeroBackSkill(int heroID, int heroIndex)
    {
        int skillID = (heroID == (int)(GameConfig.SpecHeroID.PLAYER)) ? (int)GameConfig.BattleSkillID.RECOVER_BOW : (int)GameConfig.BattleSkillID.RECOVER_CANNON;
        ActionStep actionStep = m_ActionMgr.StartPlaySkill(heroIndex, skillID);
    }
    public int CurRound
    {
        get
        {
            return m_CurRound;
        }
    }
    public bool CourseStage
    {
        get
        {
            return m_CourseStage;
        }
    }
    /// <summary>
    /// Returns the array itself, so callers share the slots and can change them.
    /// </summary>
    public BattleDisp_HeroData[] HeroDatas
    {
        get
        {
            return m_HeroDatas;
        }
    }

    public Transform[] Heros
    {
        get
        {
            return m_Heros;
        }
    }
    /// <summary>
    /// Starts a single skill for one slot and returns its step, which callers can poll with IsLock
    /// as this class does.
    /// </summary>
    public ActionStep StartPlaySkill(int heroIndex, int skillID)
    {
        return m_ActionMgr.StartPlaySkill(heroIndex, skillID);
    }
    /// <summary>
    /// Writable from outside, so other code can change the loot shown on the end screens.
    /// </summary>
    public int AllGold
    {
        get
        {
            return m_AllGold;
        }
        set
        {
            m_AllGold = value;
        }
    }
    public int AllBox
    {
        get
        {
            return m_AllBox;
        }
        set
        {
            m_AllBox = value;
        }
    }
    public int PlunderCoinRemain
    {
        get
        {
            return m_PlunderCoinRemain;
        }
        set
        {
            m_PlunderCoinRemain = value;
        }
    }
    public int PlunderJadeRemain
    {
        get
        {
            return m_PlunderJadeRemain;
        }
        set
        {
            m_PlunderJadeRemain = value;
        }
    }
    public int BattleNodeIndex
    {
        get
        {
            return m_BattleNodeIndex;
        }
        set
        {
            m_BattleNodeIndex = value;
        }
    }
    /// <summary>
    /// Flies soul effects from a hero to the combo button of the slot at iconIndex, and sets that
    /// slot's SP bar to curSP. Fast mode sets the bar at once with no effects. An empty icon slot
    /// does nothing.
    /// </summary>
    public void SoulMoveAnim(int iconIndex, int heroIndex, int curSP, int soulCount, bool fastMode = false)
    {
        BattleDisp_HeroData iconHeroData = m_HeroDatas[iconIndex];
        if (iconHeroData == null)
        {
            return;
        }
        if (fastMode)
        {
            iconHeroData.SetSPBar(curSP);
            return;
        }
        float now = Time.realtimeSinceStartup;
        Vector3 fromScreenPos = UIManager.GetBattleComboSkillItem().GetBtnScreenPos(iconIndex);
        // The button's screen point is turned into a world point 60 units in front of the camera.
        fromScreenPos.z = 60;
        Vector3 end = Battle_Manager.Camera3D.ScreenToWorldPoint(fromScreenPos);
        Vector3 begin = Battle_Manager.ObjectManager.GetHeroPoint(heroIndex, (int)EffectPointEnum.Bottom).position;
        for (int i = 0; i < soulCount; ++i)
        {
            GameObject soul = ResourceMgr.CreateGameObject("Prefabs/Effects/Battle/Soul", null, false);
            soul.transform.position = begin;
            // Each soul bends through a random offset. The integer overload of Random.Range gives
            // -3 to 2 on each axis.
            Vector3 offset = new Vector3(UnityEngine.Random.Range(-3, 3), UnityEngine.Random.Range(-3, 3), UnityEngine.Random.Range(-3, 3));
            iAction.AddActionWithCallback(soul, new ActionBezierTo(0.7f, begin + offset, end),
                                               new Action_Callback(() => {
                DestroyObject(soul);
            }));
            if (i == 0)
            {
                // Only the first soul schedules the bar update, at 0.65 s, just before the 0.7 s
                // flight ends.
                iAction.AddActionWithCallback(soul, new ActionInterval(0.65f), new Action_Callback(() => {
                    BattleDisp_HeroData iconHeroData2 = m_HeroDatas[iconIndex];
                    if (iconHeroData2 != null)
                    {
                        // The SP bar is updated only if no newer SP change has happened since this
                        // animation started.
                        if (now >= iconHeroData2.LatestSpTime)
                        {
                            iconHeroData2.SetSPBar(curSP);
                        }
                    }
                }));
            }
        }
    }
    /// <summary>
    /// Breaks the current round in the action manager and sets the skip flag before the speed is
    /// recomputed.
    /// </summary>
    public void SetRoundBreak()
    {
        m_ActionMgr.SetRoundBreak();
        SpeedFlagSkip = true;
        UpdateGameSpeed();
    }
    /// <summary>
    /// True only in auto battle while the camera's field of view is still at its default, within
    /// 0.00001.
    /// </summary>
    public bool IsAutoCamera()
    {
        if (Battle_Manager.IsAutoBattle)
        {
            if (Battle_Manager.Camera3D == null)
            {
                return false;
            }
            return Mathf.Abs((Battle_Manager.Camera3D.fieldOfView - m_FovDefault)) < 0.00001f;
        }
        return false;
    }
    public bool SpeedFlagSkip
    {
        set
        {
            m_SpeedFlag_Skip = value;
        }
    }
    public bool SpeedFlagSlowMotion
    {
        set
        {
            m_SpeedFlag_SlowMotion = value;
        }
    }
    public BattleSpeed SpeedTypeBtnFast
    {
        set
        {
            m_SpeedType_BtnFast = value;
        }
    }
    /// <summary>
    /// Passes the fast-forward state to the action manager, copies it into the skip flag and
    /// recomputes the speed.
    /// </summary>
    public void SetRoundFastForward(bool flag)
    {
        m_ActionMgr.SetRoundFastForward(flag);
        SpeedFlagSkip = flag;
        UpdateGameSpeed();
    }
    public void UpdateGameSpeed(float extraScale = 1.0f)
    {
        // The fast button gives 1.5, 2.0 or 1.1 by default. Slow motion halves that, and a pause
        // sets it to 0. Example: Double with slow motion gives 0.75.
        float speedScaleBtnFast = (m_SpeedType_BtnFast == BattleSpeed.Double ? 1.5f : (m_SpeedType_BtnFast == BattleSpeed.Triple ? 2.0f : 1.1f));
        float speedScaleSkip = (m_SpeedFlag_Skip ? 1.0f : 1.0f);
        float speedScaleSlow = (m_SpeedFlag_SlowMotion ? 0.5f : 1.0f);
        float speed = speedScaleBtnFast * speedScaleSkip * speedScaleSlow * extraScale;
        // A pause always wins and gives 0.
        if (Battle_Manager.PauseFlag)
        {
            speed = 0f;
        }
        // Time.timeScale is written only when the value changes.
        if (Time.timeScale != speed)
        {
            Time.timeScale = speed;
        }
    }
    /// <summary>
    /// Shows or hides the TargetTeam ground points of the opponent slots 6 to 11. Slots without one
    /// are skipped.
    /// </summary>
    public void ShowEnemyTargetTeamList(bool show)
    {
        for (int i = 6; i < 12; ++i)
        {
            Transform tf = Battle_Manager.ObjectManager.GetGroundPoint(i, (int)EffectPointEnum.TargetTeam);
            if (tf != null)
            {
                tf.gameObject.SetActive(show);
            }
        }
    }
    /// <summary>
    /// True when no slot of the other team has data with health above 0; IsAlive is not checked. A
    /// side with no data counts as beaten.
    /// </summary>
    public bool IsWin(int heroIndex)
    {
        // Checks the other team's slots. Example: hero 0 looks at slots 6 to 11.
        int begin = heroIndex < BattleMain.DEFTEAM ? BattleMain.DEFTEAM : 0;
        for (int i = 0; i < BattleMain.DEFTEAM; ++i)
        {
            int index = (begin + i);
            if (m_HeroDatas[index] != null && m_HeroDatas[index].CurHP > 0)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Counts heroes still flagged IsAlive, so a hero at 0 health whose death has not been handled
    /// yet still counts.
    /// </summary>
    public int GetAliveHeroCount(int heroIndex)
    {
        int count = 0;
        // Counts the hero's own team, unlike IsWin.
        int begin = heroIndex < BattleMain.DEFTEAM ? 0 : BattleMain.DEFTEAM;
        for (int i = 0; i < BattleMain.DEFTEAM; ++i)
        {
            int index = (begin + i);
            if (m_HeroDatas[index] != null && m_HeroDatas[index].IsAlive)
            {
                count++;
            }
        }
        return count;
    }
    public void DestroyObject(GameObject obj)
    {
        // Objects from the effect pool are sent back to the pool. All others are destroyed.
        ResHelper resHelper = obj.GetComponent<ResHelper>();
        if (resHelper == null)
        {
            UnityEngine.Object.Destroy(obj);
        }
        else
        {
            EffectHelper.ReturnPrefab(resHelper.m_PrefabPath, obj);
        }
    }
    /// <summary>
    /// Called on a win in the default end branch. When the rent system is open, it asks the server
    /// for hired-hero info. The request runs on the UI coroutine host and is not waited for, and a
    /// reply with rt 0 is checked hero by hero.
    /// </summary>
    public void CheckRentHeroIsLeave()
    {
        if (GameData.GetMainUISystemIsOpen<UI_RentHeroMain>())
        {
            HttpCmd HC = HttpCmd.CmdGethireinfo();
            UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(HC, (HttpResult ret, string strJson) =>
            {
                if (ret == HttpResult.Success)
                {
                    Debug.Log("GetRentList:" + strJson);
                    PELVATIA_Mercenaries n_RentHeroData = GameJson.ToObject<PELVATIA_Mercenaries>(strJson);
                    if (n_RentHeroData.rt == 0)
                    {
                        for (int i = 0; i < n_RentHeroData.Mercenaries.Length; i++)
                        {
                            // A hired hero with no time left is removed from the team and the hero
                            // list. When one or two uses remain, a warning is shown. Only the
                            // first match gives a message.
                            if (n_RentHeroData.Mercenaries[i].type != -1 && HeroWrapper.GetHeroByID(n_RentHeroData.Mercenaries[i].id) != null)
                            {
                                if (PlayerData.Heros.Contains(HeroWrapper.GetHeroByID(n_RentHeroData.Mercenaries[i].id)))
                                {
                                    if (HeroWrapper.GetHeroByID(n_RentHeroData.Mercenaries[i].id).limittime == 0)
                                    {
                                        HeroWrapper.HeroTeamOff(n_RentHeroData.Mercenaries[i].id);
                                        PlayerData.Heros.Remove(HeroWrapper.GetHeroByID(n_RentHeroData.Mercenaries[i].id));
                                        UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_RentHeroMain", "Leave"));
                                        break;
                                    }
                                    else if (HeroWrapper.GetHeroByID(n_RentHeroData.Mercenaries[i].id).limittime <= 2)
                                    {
                                        UI_Tips.MessageHint(this.gameObject, string.Format(GameData.GetLocalText("UI_RentHeroMain", "HaveTimes"), HeroWrapper.GetHeroByID(n_RentHeroData.Mercenaries[i].id).limittime.ToString()));
                                        break;
                                    }
                                }
                            }
                        }

                    }
                }
            }));
        }
    }
}
