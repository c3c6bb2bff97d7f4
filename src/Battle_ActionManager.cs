/*
 * Drives battle skill playback as a tree of coroutines. StartPlaySkill(BattleNode) wraps a node in
 * a SkillStep and starts PlaySkillNextNode, which takes the step's actions one at a time, loads
 * each action's skill JSON, can wait for heroes to finish moving or being hit, and starts
 * DoSkillAction on the first entry of that JSON's action list. DoSkillAction dispatches on the
 * action type, and the handlers fan out into further DoSkillAction coroutines through their
 * related actions. Lock counters on the steps plus m_ActionCount report when playback is over, and
 * SetRoundBreak and SetRoundFastForward steer all tracked steps through IsBreak and IsFast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Battle_ActionManager: MonoBehaviour
{
    /// <summary>
    /// Display manager that owns HeroDatas, indexed by battle position, and the trigger, course,
    /// game-speed and object-destruction calls used throughout; only Init assigns it, so Init must
    /// run before any playback.
    /// </summary>
    private BattleDisp_Manager m_DispMgr;
    /// <summary>
    /// Set by SetRoundBreak and cleared only when a node from StartPlaySkill(BattleNode) finishes
    /// without being broken. While it is set, the fade-in and fade-out handlers special-case the
    /// mabi clip for three skill IDs, and ActionFloatNumber may show the interrupt effect.
    /// </summary>
    private bool m_LastInterrupt =false;
     
    /// <summary>
    /// Count of DoSkillAction coroutines in progress. It is raised at entry, before any delay, and
    /// lowered after the handler finishes, so IsAllActionOver stays false while a delayed related
    /// action is still waiting.
    /// </summary>
    private int m_ActionCount = 0;
 
    /// <summary>
    /// Folder prefix joined to an action's ActionPath before BattleDisp_Util.ReadSkillData loads
    /// it; both StartPlaySkill overloads and PlaySkillNextNode use it.
    /// </summary>
    private string m_SkillJsonPath = "Json/Skills/";
    /// <summary>
    /// Folder prefix for effect prefabs spawned by ActionObjectCreate and for the block effect
    /// spawned in ActionFloatNumber.
    /// </summary>
    private string m_EffectPrefabPath = "Prefabs/Effects/Battle/";
    /// <summary>
    /// Steps started by StartPlaySkill(BattleNode). Each is added before its first
    /// PlaySkillNextNode and removed after it fully finishes. Break and fast-forward reach only
    /// these; the step built by StartPlaySkill(int, int) is never added, so neither call touches
    /// it.
    /// </summary>
    private List<SkillStep> m_SkillStepList = new List<SkillStep>();
    /// <summary>
    /// When true, a RunEnd action outside a course with no Attack left in the step plays without
    /// taking the step lock, and ActionFloatNumber may release step locks early; when false,
    /// PlaySkillNextNode always takes the step lock once it creates the ActionStep.
    /// </summary>
    bool m_UltimatePlay = true;
    /// <summary>
    /// Latest combo count per side, written in ActionFloatNumber: slot 0 when the attacker's index
    /// is below 6, slot 1 otherwise.
    /// </summary>
    int[] m_Combo = new int[2];
    /// <summary>
    /// Stores the display manager; no other member assigns it.
    /// </summary>
    public void Init(BattleDisp_Manager dispMgr)
    {
        m_DispMgr = dispMgr;
    }

    /// <summary>
    /// Frame time clamped to 0.1 s so that a long frame does not make flying or moving objects
    /// jump: a 0.3 s hitch advances them as if only 0.1 s had passed. BattleWaitForSeconds uses
    /// unclamped Time.deltaTime, and the timeout checks use real time instead.
    /// </summary>
    float DeltaTime
    {
        get
        {
            return Mathf.Min(0.1f, Time.deltaTime);
        }
    }

    /// <summary>
    /// Waits up to time seconds of scaled Time.deltaTime and ends early once the step turns fast.
    /// IsFast is checked before time is added, so fast-forward ends a wait on the next frame. A
    /// time of zero or less ends on the first pass without yielding, so the caller continues in the
    /// same frame. Example: 0.5 s at 60 fps takes about 30 frames.
    /// </summary>
    IEnumerator BattleWaitForSeconds(SkillStep step, float time)
    {
        float elapseTime = 0;
        while (true)
        {
            if (step.IsFast)
            {
                break;
            }
            elapseTime += Time.deltaTime;
            if (elapseTime >= time)
            {
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// True only when no DoSkillAction coroutine sits between its increment and decrement of
    /// m_ActionCount. It does not reflect PlaySkillNextNode coroutines that are waiting between
    /// actions.
    /// </summary>
    public bool IsAllActionOver
    {
        get
        {
            return m_ActionCount == 0;
        }
    }
    /// <summary>
    /// Aborts every tracked step. IsBreak makes handlers skip object creation, triggers, hero swaps
    /// and recalls, IsFast cuts all waits short, and the node's TriggerLists is emptied. A broken
    /// step also skips HandleTrigger when StartPlaySkill(BattleNode) finishes. m_LastInterrupt
    /// stays set until a later node ends unbroken.
    /// </summary>
    public void SetRoundBreak()
    {
        for (int i = 0; i < m_SkillStepList.Count; ++i)
        {
            SkillStep step = m_SkillStepList[i];
            if (step != null)
            {
                step.IsBreak = true;
                step.IsFast = true;
                step.Node.TriggerLists.Clear();
            }
        }
        m_LastInterrupt = true;
    }

    /// <summary>
    /// Sets or clears IsFast on every tracked step; clearing it also clears the flag on steps that
    /// SetRoundBreak made fast. Turning fast-forward on hides the combo counter animation, because
    /// ActionFloatNumber stops updating that counter while a step is fast.
    /// </summary>
    public void SetRoundFastForward(bool flag)
    {
        for (int i = 0; i < m_SkillStepList.Count; ++i)
        {
            SkillStep step = m_SkillStepList[i];
            if (step != null)
            {
                step.IsFast = flag;
            }
        }

        if (flag)
        {
            UIManager.GetBattleComboNum().HideComboAnim();
        }
    }

    /// <summary>
    /// Starts the related actions whose IsBindToStart equals cmpValue, each as its own
    /// DoSkillAction coroutine with its own delay. Handlers call this with true before their work
    /// and with false after it, so a related action fires either at the start or at the end of its
    /// parent. An exit path that skips the false call never fires the end-bound ones.
    /// </summary>
    private void StartRelatedAction(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData, bool cmpValue)
    {
        List<RelatedData> dataList = actionData.RelatedActionList;
        for (int i = 0; i < dataList.Count; ++i)
        {
            if (actionData.RelatedActionList[i].IsBindToStart == cmpValue)
                StartCoroutine(DoSkillAction(dataList[i].ActionNumber, actionStep, detailData, (float)dataList[i].Delay));
        }
    }
    /// <summary>
    /// Starts every related action regardless of IsBindToStart. Handlers use it when their work is
    /// instant or when they only decide whether the chain continues, as the branch handlers do.
    /// </summary>
    private void StartRelatedAction(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        List<RelatedData> dataList = actionData.RelatedActionList;
        for (int i = 0; i < dataList.Count; ++i)
        {
            StartCoroutine(DoSkillAction(dataList[i].ActionNumber, actionStep, detailData, (float)dataList[i].Delay));
        }
    }

    /// <summary>
    /// Maps a hero-detail slot of the skill to its display hero. It returns null when the slot
    /// number is past the end of m_HeroDetails, and it can also return a null entry of HeroDatas;
    /// ActionObjectMove then skips its dead-target check.
    /// </summary>
    private BattleDisp_HeroData GetHeroData(Skill_DetailData detailData, int number)
    {
        if (number < detailData.m_HeroDetails.Count)
        {
            return m_DispMgr.HeroDatas[detailData.m_HeroDetails[number].heroIndex];
        }
        else
        {
            return null;
        }
    }


    /// <summary>
    /// Plays one skill for one hero outside any BattleNode, such as skill 9998, which
    /// ActionFloatNumber starts for certain dead targets. The fresh SkillStep is never tracked, so
    /// round break and fast-forward do not reach it. The ActionStep is returned at once while
    /// DoSkillAction runs on, and the caller can poll its lock.
    /// </summary>
    public ActionStep StartPlaySkill(int heroIndex, int skillID)
    {

        SkillStep step = new SkillStep(null);
        step.InitActionSingle(heroIndex, skillID);
        // TakeNextAction(true) takes the action that InitActionSingle prepared; its SkillDetail
        // supplies the hero details and skill info used below.
        SkillStep.Action action = step.TakeNextAction(true);

        SkillData skillData = BattleDisp_Util.ReadSkillData(m_SkillJsonPath + action.ActionPath);
        if (skillData == null)
            Debug.LogError("Error! Failed to read skill file " + action.ActionPath);

        Skill_DetailData detailData = action.SkillDetail;
        detailData.m_SkillData = skillData;


        // Only skill 9992 shows the skill-name banner, anchored at the hero's point 2; the banner
        // is skipped when that point is missing.
        if (skillID == 9992)
        {
            //显示技能名称
            int heroID = m_DispMgr.HeroDatas[heroIndex].HeroInfo.ID;
            Transform tf = Battle_Manager.ObjectManager.GetHeroPoint(heroIndex, 2);
            if (tf != null)
            {
                UIManager.GetBattleComboSkillItem().SetNormalSkill(heroIndex, heroID, detailData.m_SkillInfo, detailData.m_SkillLevel, tf.position);
            }
        }

        // No previous ActionStep and no delay: the first entry of the JSON action list starts now,
        // and its related actions carry the rest of the chain.
        ActionStep actionStep = new ActionStep(skillData, action, null);
        StartCoroutine(DoSkillAction(skillData.ActionList[0].ActionNumber, actionStep, detailData, 0));
        return actionStep;
    }


    /// <summary>
    /// Coroutine that plays one battle node to completion and then hands it to HandleTrigger; an
    /// empty node goes to HandleTrigger at once. Otherwise the node's SkillStep is tracked and
    /// PlaySkillNextNode is started. This coroutine then polls every frame until the step has no
    /// actions left and holds neither its lock nor its assist lock. After that the follow-up
    /// effects are cleaned up and the step is untracked.
    /// </summary>
    public IEnumerator StartPlaySkill(BattleNode node)
    {
        //在播放强力必杀技的时候，客户端因为先播计数，所以连击需要手工提前。
        node.BattleNodeIndex = m_DispMgr.BattleNodeIndex;
        // The node takes the current index before the counter moves. With the counter at 5, this
        // node gets 5 and the next node gets 6; in the SkillType 8 case the counter stays at 5.
        if (node.ActionNodes.Count >= 1 && node.ActionNodes[0].Spell != null && node.ActionNodes[0].Spell.SkillInfo.SkillType == 8)
        { }
        else
            m_DispMgr.BattleNodeIndex++;

        if (node.ActionNodes.Count == 0)
        {
            m_DispMgr.HandleTrigger(node);
            yield break;
        }

        int attackerIndex = -1;
        SkillStep step = new SkillStep(node);
        Skill_DetailData actionDetailData = step.InitAction(node, m_DispMgr.HeroDatas);
        // The step is tracked before PlaySkillNextNode starts, so a SetRoundBreak or fast-forward
        // issued from this point on already reaches it.
        m_SkillStepList.Add(step);
        if (actionDetailData != null)
        {


            attackerIndex = actionDetailData.AttackerIndex;
            // The combo counter continues from the first spell's ComboStart, and ActionFloatNumber
            // raises it on each damaging hit; with ComboStart 3, the first hit shows 4.
            if (node.Spells.Count > 0)
            {
               
                step.Combo = node.Spells[0].ComboStart;

            }


            // For a change-model skill, the CHANGEMODEL buffs of the first spell target are
            // copied. If there are any, the attacker's HP bar is reset and the power-up countdown
            // starts from the first buff's Duration.
            if (actionDetailData.IsChangeModelSkill)
            {
                BattleTarget actor = actionDetailData.m_Spell.TargetList(0);
                List<BattleBuff> powerUpList = BattleBuff.ListClone(actor.Buffs, (int)EffectType.EFFECT_TYPE_CHANGEMODEL);
                if (powerUpList.Count > 0)
                {
                    m_DispMgr.HeroDatas[attackerIndex].CallResetHpBarToNormalState();
                    m_DispMgr.HeroDatas[attackerIndex].SetPowerUpRemain(powerUpList[0].EffectInfo.Duration,true);
                }    
            }

        }
        StartCoroutine(PlaySkillNextNode(step, null));
        // Polls once per frame. The assist lock matters here because PlaySkillNextNode holds it
        // across course hooks, burst waits and the pauses between sub-steps; during those the step
        // could otherwise look finished.
        while (true)
        {
            if (step.ActionCount <= 0 && !step.IsLock() && !step.IsLockAssist())
            {

                break;
            }
            yield return null;
        }

        // Follow-up cleanup runs only when the step gathered follow-up details. In all-PVE mode it
        // runs only for attackers below index 6, the same test that guards SetComboSkillSmall.
        if (actionDetailData != null && attackerIndex != -1&&step.FollowUp.m_DetailList.Count>0)
        {
            if (!BattleDisp_Util.IsModePveAll || attackerIndex < 6)
            {
                if (step.FollowUp.m_EffectObj != null)
                {
                    UnityEngine.Object.Destroy(step.FollowUp.m_EffectObj);
                    step.FollowUp.m_EffectObj = null;
                }
                UIManager.GetBattleComboSkillItem().DestroyComboSkillAnim();
            }
        }

        // The step is untracked first so that later break and fast-forward calls no longer touch
        // it. A broken step skips HandleTrigger and leaves m_LastInterrupt set.
        m_SkillStepList.Remove(step);
        if (!step.IsBreak)
        {
            m_LastInterrupt = false;
            m_DispMgr.HandleTrigger(node);
        }
    }



    /// <summary>
    /// Plays one action of the step and then starts itself again for the next one, so a step's
    /// actions form a chain of separate coroutines rather than one loop. preActionStep is the
    /// ActionStep of the action before, which ActionFloatNumber may unlock early. When no action is
    /// left, the step's sub-steps play instead.
    /// </summary>
    IEnumerator PlaySkillNextNode(SkillStep step, ActionStep preActionStep)
    {
        float timeStart = Time.realtimeSinceStartup;

        // The false call is used only to inspect the mode of the next action; each branch below
        // fetches the action it plays again with TakeNextAction(true).
        SkillStep.Action skillAction = step.TakeNextAction(false);
        if (skillAction == null)
        {
            // Sub-steps start in order. Between two consecutive ones, but not after the last, the
            // parent waits 0.5 s unless fast, holding its assist lock so that StartPlaySkill does
            // not treat it as finished. With three sub-steps: start, wait, start, wait, start.
            for (int i = 0; i < step.SubStepList.Count; ++i)
            {
                StartCoroutine(PlaySkillNextNode(step.SubStepList[i], preActionStep));
                if (!step.IsFast)
                {
                    if ((i != step.SubStepList.Count - 1))
                    {
                        step.LockAssistRetain();
                        yield return StartCoroutine(BattleWaitForSeconds(step, 0.5f));
                        step.LockAssistRelease();
                    }

                }
            }
            yield break;
        }

        // A trigger action waits until the step holds no locks, so it fires only after the earlier
        // actions finish, and then the triggered hero handles it. A broken step takes the trigger
        // but does not fire it. Either way, the next action starts in a new coroutine.
        if (skillAction.Mode == SkillStep.ActionMode.Trigger)
        {
            skillAction = step.TakeNextAction(true);
            if (!step.IsBreak)
            {
                while (step.IsLock() || step.IsLockAssist())
                {
                    yield return null;
                }
                TriggerNode trigger = skillAction.SkillTrigger;
                BattleDisp_HeroData heroData = m_DispMgr.HeroDatas[trigger.Index];
                if (heroData != null)
                {
                    heroData.TriggerHandle(trigger);
                }
            }
            StartCoroutine(PlaySkillNextNode(step, preActionStep));
            yield break;
        }




        skillAction = step.TakeNextAction(true);


        string filePath = m_SkillJsonPath + skillAction.ActionPath;
        // The skill JSON is read again for every action; a failed read is only logged.
        SkillData skillData = BattleDisp_Util.ReadSkillData(filePath);
        if (skillData == null)
            Debug.LogError("Error! Failed to read skill file " + skillAction.ActionPath);
        Skill_DetailData detailData = skillAction.SkillDetail;
        detailData.m_SkillData = skillData;

        int attackerIndex = detailData.AttackerIndex;
        // In PVE each action is wrapped by course hooks, phase 0 here before the action and phase
        // 1 after it, both under the assist lock so the node is not seen as finished while a hook
        // runs.
        if (BattleDisp_Util.IsModePve)
        {
            step.LockAssistRetain();
            yield return StartCoroutine(
                m_DispMgr.HandleCourse(step.Node.BattleNodeIndex, detailData.StepDetailIndex, skillAction.DetailRefIndex, 0));
            step.LockAssistRelease();
        }
      
        // Named skills other than normal and follow-up ones show their name on their Attack
        // action. The hero ID comes from attackerIndex, while the anchor point comes from the
        // first hero detail.
        if ( (skillAction.Mode == SkillStep.ActionMode.Attack)
            && (!detailData.IsNormalSkill && !detailData.IsFollowUpSkill))
        {
            //显示技能名称
            int heroID = m_DispMgr.HeroDatas[attackerIndex].HeroInfo.ID;
            Transform tf = Battle_Manager.ObjectManager.GetHeroPoint(detailData.m_HeroDetails[0].heroIndex, 2);
            if (tf != null)
            {        
                
               UIManager.GetBattleComboSkillItem().SetNormalSkill(attackerIndex, heroID, detailData.m_SkillInfo, detailData.m_SkillLevel, tf.position);
                
                
            }
        }

        //起手的时候等待怒气值动画播放，使用偷懒的办法直接强制等待怒气值飞行和数字出现的时间
        if (detailData.IsBurstSkill)
        {
            // The first burst action waits under the assist lock until the step lock is free and
            // DieCheck has run; after 5 s it logs on every frame but keeps waiting.
            if (skillAction.IsSkillFirstAction)
            {
                step.LockAssistRetain();
                while (step.IsLock())
                {
                    if (Time.realtimeSinceStartup - timeStart > 5)
                    {
                        Debug.LogError("Burst wait");
                    }
                    yield return null;
                }
                yield return StartCoroutine(m_DispMgr.DieCheck());
                step.LockAssistRelease();
            }
            // Checked on every burst action, not only the first. Once the attacker has won, is
            // missing or has no HP left, this action is skipped and the chain continues with no
            // previous ActionStep.
            if (m_DispMgr.IsWin(attackerIndex) || m_DispMgr.HeroDatas[attackerIndex] == null || m_DispMgr.HeroDatas[attackerIndex].CurHP <= 0)
            {
                StartCoroutine(PlaySkillNextNode(step, null));
                yield break;
            }
        }

        BattleDisp_HeroData[] heroDatas = m_DispMgr.HeroDatas;
        // A RunEnd action for a missing or dead attacker is skipped. A dead attacker's IsMoving is
        // cleared so that heroes waiting on it can go, and on a super skill's last action the
        // heroes it hid are still shown again.
        if (skillAction.Mode == SkillStep.ActionMode.RunEnd)
        {
            if (heroDatas[attackerIndex] == null || heroDatas[attackerIndex].CurHP <= 0)
            {
                if (heroDatas[attackerIndex] != null && heroDatas[attackerIndex].CurHP <= 0)
                {
                    heroDatas[attackerIndex].IsMoving = false;
                }
                if (detailData.IsSuperSkill && skillAction.IsSkillLastAction)
                {
                    detailData.HandleHideList(heroDatas, true);
                }
                StartCoroutine(PlaySkillNextNode(step, null));
                yield break;
            }
        }

        // The step lock keeps the node from finishing while this action plays. With
        // m_UltimatePlay, a trailing RunEnd outside a course with no Attack left takes no lock, so
        // the attacker's run back does not hold the node.
        ActionStep actionStep = new ActionStep(skillData, skillAction, preActionStep);
        if (m_UltimatePlay)
        {
            if (!m_DispMgr.IsInCourse(step.Node.BattleNodeIndex) && skillAction.Mode == SkillStep.ActionMode.RunEnd && !step.FindAction(SkillStep.ActionMode.Attack))
            { }
            else
                actionStep.StepLockRetain(step, skillData.Path);
        }
        else
            actionStep.StepLockRetain(step, skillData.Path);

        // Only the first action of a non-fight-back skill waits for the related heroes: the
        // attacker until it stops being hit, every other hero until it stops moving. The scan
        // stops at the first hero that blocks and retries next frame; after 5 s it logs on every
        // frame but never gives up.
        if (!detailData.IsFightBackSkill)
        {
            //判断触发时间的关系，这个动作需要等待被攻击者播放完毕 hit 和 move back 2个动作
            if (skillAction.IsSkillFirstAction)
            {
                List<int> relatedIndexList = BattleDisp_Util.GetRelatedIndexList(detailData);
                while (true)
                {
                    bool waitFlag = false;
                    for (int i = 0; i < relatedIndexList.Count; ++i)
                    {
                        int index = relatedIndexList[i];
                        if (heroDatas[index] != null)
                        {
                            if (index == attackerIndex)
                            {
                                if (heroDatas[index].IsHitting)
                                {
                                    waitFlag = true;
                                    float waitTime = Time.realtimeSinceStartup - timeStart;
                                    if (waitTime > 5)
                                    {
                                        Debug.LogError("Need waiting hitting end: " + index + ", " + waitTime);
                                    }
                                    break;
                                }
                            }
                            else
                            {
                                if (heroDatas[index].IsMoving)
                                {
                                    waitFlag = true;
                                    float waitTime = Time.realtimeSinceStartup - timeStart;
                                    if (waitTime > 5)
                                    {
                                        Debug.LogError("Need waiting move back: " + index + ", " + attackerIndex + ", " + waitTime);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    if (!waitFlag)
                    {
                        break;
                    }
                    yield return null;
                }
            }
        }

        // An Attack waits for the attacker's own movement to end and then claims IsMoving, so
        // another skill of the same hero queues behind it; a RunEnd clears the flag after its
        // action. The info bar stays hidden until the action ends.
        if (heroDatas[attackerIndex] != null)
        {
            if (skillAction.Mode == SkillStep.ActionMode.Attack)
            {
                while (heroDatas[attackerIndex].IsMoving)
                {
                    if (Time.realtimeSinceStartup - timeStart > 5)
                    {
                        Debug.LogError("Wait moving end " + attackerIndex);
                    }
                    yield return null;
                }
                heroDatas[attackerIndex].IsMoving = true;
            }
            heroDatas[attackerIndex].ShowInfoBar(false);
        }


        // Auto and super skills switch the game speed to the skill's Speed as their action starts.
        if (detailData.IsAutoSkill || detailData.IsSuperSkill)
        {
            m_DispMgr.UpdateGameSpeed(detailData.m_SkillInfo.Speed);
        }
        // Target-team handling starts for both Attack and RunEnd actions, but only Attack actions
        // end it afterwards (false, below).
        if (skillAction.Mode == SkillStep.ActionMode.Attack || skillAction.Mode == SkillStep.ActionMode.RunEnd)
        {
            detailData.HandleTargetTeamList(true);
        }
        // A positive Dialogue shows a dialog at the screen position of the attacker's point 2; it
        // is skipped when that point is missing.
        if (detailData.m_SkillInfo.Dialogue > 0)
        {
            Transform tf = Battle_Manager.ObjectManager.GetHeroPoint(attackerIndex, 2);
            if (tf != null)
            {
                Vector3 pos = tf.position;
                int heroID = heroDatas[attackerIndex].HeroInfo.ID;
                UI_BattleDialog dialog = UIManager.GetBattleDialog();
                dialog.SetDialogInfo(heroID, detailData.m_SkillInfo.Dialogue, Battle_Manager.Camera3D.WorldToScreenPoint(pos));
            }
        }

        if (skillAction.Mode == SkillStep.ActionMode.Attack)
        {


            if (detailData.IsSuperSkill)
            {
                // A super skill's Attack sets the attacker's SP bar from the CurSP of the first
                // spell target.
                heroDatas[attackerIndex].SetSPBar(detailData.m_Spell.TargetList(0).CurSP);
            }

            if (!step.IsFast)
            {
                // Follow-up Attacks mark every target with the FIX_FOLLOWUP state and play an aim
                // animation at the target's point 4; both are skipped when fast.
                if (detailData.IsFollowUpSkill)
                {
                    List<int> targetIndexList = detailData.TargetIndexList;
                    for (int i = 0; i < targetIndexList.Count; ++i)
                    {
                        int targetIndex = targetIndexList[i];
                        Battle_Manager.UI_HeroInfoBarMgr.ShowState(targetIndex, "FIX_FOLLOWUP");

                        Vector3 pos = Battle_Manager.ObjectManager.GetHeroPoint(targetIndex, 4).position;

                        UIManager.GetBattleComboSkillItem().PlayAimAnim(pos);
                    }
                }
            }
        }
        //连击 合击大招 如果已经开始执行大招释放
        if (detailData.IsFollowUpSkill && detailData.m_FollowupIndex != -1 )
        {
            // On its first action, a follow-up with a valid index shows the small combo banner.
            // The last argument tells the UI whether the attacker is below index 6, and in all-PVE
            // mode only those attackers get the banner.
            if(skillAction.IsSkillFirstAction){
                if (!BattleDisp_Util.IsModePveAll || attackerIndex < 6)
                {
                    UIManager.GetBattleComboSkillItem().SetComboSkillSmall(m_DispMgr.HeroDatas[attackerIndex].HeroInfo.ID, detailData.m_FollowupIndex, (attackerIndex < 6));
                }
            }    
        }

        // Service actions apply target-list handling before the action plays and undo it (false)
        // after the action ends.
        if (skillAction.Mode == SkillStep.ActionMode.Service)
        {
            detailData.HandleTargetList(heroDatas, true);
        }

        // A super skill hides the listed heroes on its first action. It shows them again on its
        // last action, or at a RunEnd skipped because the attacker is gone.
        if (detailData.IsSuperSkill && skillAction.IsSkillFirstAction)
        {

            detailData.HandleHideList(heroDatas, false);
        }

        //处理技能武将施放技能的动作
        if (skillAction.IsSkillFirstAction)
        {
            // A positive SkillTime creates the delay bar now and starts it 0.5 s later through an
            // iAction sequence on this object; the action itself starts without waiting.
            if (detailData.m_SkillInfo.SkillTime > 0)
            {
                //显示延时条
                Transform trans = Battle_Manager.ObjectManager.GetHeroPoint(attackerIndex, 2);
                UIManager.GetBattleComboSkillItem().CreateBarAnim(trans);
                iAction.AddAction(gameObject, new ActionSequence(new ActionBase[]{
                    new ActionInterval(0.5f),
                    new ActionCallback( ()=>{UIManager.GetBattleComboSkillItem().StartBarAnim(detailData.m_SkillInfo.SkillTime); })
                }));
            }
            //被克制 
            bool keZhi = false;
            // keZhi is set when any non-null hero detail carries flag 4 << 16 in DamageTypeXX, and
            // the suppress sound then plays 0.5 s later.
            for (int i=0;i<detailData.m_HeroDetails.Count;i++)
            {
                if (detailData.m_HeroDetails[i]!=null && (detailData.m_HeroDetails[i].DamageTypeXX & (4 << 16)) != 0)
                {
                    keZhi = true;
                    break;
                }
            }

            if (keZhi)
            {
                iAction.AddActionCallbackDelay(gameObject, 0.5f, () => {
                    Tools.PlaySound("suppress");
                });
           }
           
            //播放 漫画片段
            if (detailData.m_PowerCamera)
            {
                // With m_PowerCamera, the story clip for SkillPlus plays to its end before the
                // action starts.
                yield return StartCoroutine(m_DispMgr.PlayStory(detailData.m_SkillInfo.SkillPlus, true));
            }

        }
        // The first JSON action starts, and the loop waits until the ActionStep lock is free.
        // Related actions started by a handler reach their own LockRetain before the parent's
        // LockRelease, because StartCoroutine runs a coroutine up to its first yield at once.
        StartCoroutine(DoSkillAction(skillData.ActionList[0].ActionNumber, actionStep, detailData, 0));
        while (actionStep.IsLock())
        {
            yield return null;
        }


        if (skillAction.Mode == SkillStep.ActionMode.Service)
        {
            detailData.HandleTargetList(heroDatas, false);
        }


        if (detailData.IsSuperSkill && skillAction.IsSkillLastAction)
        {

            detailData.HandleHideList(heroDatas, true);
        }


        if (skillAction.Mode == SkillStep.ActionMode.Attack)
        {
            detailData.HandleTargetTeamList(false);
        }

        // A finished RunEnd frees the attacker for its next Attack, and the info bar is shown
        // again.
        if (heroDatas[attackerIndex] != null)
        {
            if (skillAction.Mode == SkillStep.ActionMode.RunEnd)
            {
                heroDatas[attackerIndex].IsMoving = false;
            }
            heroDatas[attackerIndex].ShowInfoBar(true);
        }

        // In fast mode the objects this skill created are cleared at once rather than waiting for
        // their life timers or Delete actions.
        if (step.IsFast)
        {
            detailData.ClearDynamicObjects();
        }

        // ActionFloatNumber may already have released the step lock early. The phase 1 PVE hook
        // then runs under the assist lock.
        actionStep.StepLockRelease(step);
        if (BattleDisp_Util.IsModePve)
        {
            step.LockAssistRetain();
            yield return StartCoroutine(
                m_DispMgr.HandleCourse(step.Node.BattleNodeIndex, detailData.StepDetailIndex, skillAction.DetailRefIndex, 1));
            step.LockAssistRelease();
        }

        // UserAction may already have started the next action in the middle of this chain;
        // NextStarted ensures only one of the two starts it, so the chain is not forked.
        if (!actionStep.NextStarted)
        {
            actionStep.NextStarted = true;
            StartCoroutine(PlaySkillNextNode(step, actionStep));
        }
    }

    delegate void AnimFadeInDelegate(AnimationState aState, Animation anim, string animName);

    /// <summary>
    /// Runs one action of an ActionStep. It counts the action in m_ActionCount, retains the
    /// ActionStep lock, waits delayTime unless fast, finds the action's data and hands it to the
    /// handler for its type. Handlers that yield are awaited, so the lock is released only after
    /// they end. An unknown or missing action number does nothing but still releases the lock.
    /// </summary>
    IEnumerator DoSkillAction(int actionNumber, ActionStep actionStep, Skill_DetailData detailData,float delayTime)
    {



        SkillStep step = detailData.m_SkillStep;

        m_ActionCount++;
        actionStep.LockRetain();
        // Fast mode skips the delay entirely, so a fast-forwarded chain can run many related
        // actions in the same frame.
        if (!step.IsFast)
        {
            if (delayTime > 0)
            {
                yield return StartCoroutine(BattleWaitForSeconds(step, delayTime));
            }
        }


        ActionData actionData = actionStep.FindActionData(actionNumber);
        if (actionData != null)
        {
            switch (actionData.ActionType)
            {
                case ActionTypeEnum.AnimFadeIn:
                    yield return StartCoroutine(ActionAnimFadeIn(actionData, actionStep, detailData));
                    break;
                case ActionTypeEnum.AnimFadeOut:
                    yield return StartCoroutine(ActionAnimFadeOut(actionData, actionStep, detailData));
                    break;
                case ActionTypeEnum.ObjectMove:
                    yield return StartCoroutine(ActionObjectMove(actionData, actionStep, detailData));
                    break;
                case ActionTypeEnum.ObjectTurn:
                    yield return StartCoroutine(ActionObjectTurn(actionData, actionStep, detailData));
                    break;
                case ActionTypeEnum.ObjectCreate:
                    yield return StartCoroutine(ActionObjectCreate(actionData, actionStep, detailData));
                    break;
                case ActionTypeEnum.ObjectDelete:
                    yield return StartCoroutine(ActionObjectDelete(actionData, actionStep, detailData));
                    break;
                case ActionTypeEnum.FloatNumber:
                    ActionFloatNumber(actionData, actionStep, detailData);
                    break;
                case ActionTypeEnum.DamageBranch:
                    ActionDamageBranch(actionData, actionStep, detailData);
                    break;
                case ActionTypeEnum.DeathBranch:
                    ActionDeathBranch(actionData, actionStep, detailData);
                    break;
                // These types do no work of their own and only pass control to all their related
                // actions.
                case ActionTypeEnum.ShowHP:
                case ActionTypeEnum.HeroIdle:
                case ActionTypeEnum.Empty:
                case ActionTypeEnum.SkillBreak:
                    StartRelatedAction(actionData, actionStep, detailData);
                    break;
                case ActionTypeEnum.Other:
                    yield return StartCoroutine(ActionOther(actionData, actionStep, detailData));
                    break;
                case ActionTypeEnum.UserAction:
                    UserAction(actionData, actionStep, detailData);
                    break;
                case ActionTypeEnum.CameraAction:
                    CameraAction(actionData, actionStep, detailData);
                    break;
                case ActionTypeEnum.CameraHideAction:
                    yield return StartCoroutine(CameraHideAction(actionData, actionStep, detailData));
                    break;
                case ActionTypeEnum.SceneShow:
                    SceneMgrAction(actionData, actionStep, detailData);
                    break;
                case ActionTypeEnum.CallHero:
                    yield return StartCoroutine(RecallHeroAction(actionData, actionStep, detailData));
                    break;
            }
        }
        actionStep.LockRelease();
        m_ActionCount--;
    }

    /// <summary>
    /// Waits for a queued animation state to end. Unity destroys a state returned by
    /// CrossFadeQueued when it finishes, after which it compares equal to null and the loop ends.
    /// Fast mode jumps the state to its end, and a mabi state is abandoned after 2 s of real time.
    /// The callback runs on every exit path, including when the state is null from the start.
    /// </summary>
    IEnumerator WaitAnimState(SkillStep step, AnimationState aState, Action callback = null)
    {
        float timeStart = Time.realtimeSinceStartup;
        while (aState != null)
        {
            if (step.IsFast)
            {
                aState.normalizedTime = 1f;
                break;
            }
            if (Time.realtimeSinceStartup - timeStart > 2)
            {
                if (aState.name == "mabi")
                {
                    break;
                }
            }
            yield return null;
        }

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Knock-back flight for a defeated hero. It sets up the six fly and glide clips on the
    /// action's layer, then throws the body under gravity until it crosses the screen edge on its
    /// side. It finishes with a short fly-end move for Type1, or with a glide and a fall to ground
    /// height for Type2, and then waits on the last clip.
    /// </summary>
    IEnumerator DefeatedFly(Transform tf, ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        SkillStep step = detailData.m_SkillStep;
        ActionData_AnimFadeIn data = actionData.FadeInData;
        int heroIndex = detailData.m_HeroDetails[data.ObjectNumber].heroIndex;
        BattleDisp_HeroData heroData = m_DispMgr.HeroDatas[heroIndex];
        Animation anim = tf.animation;
        anim["be_fly_star"].layer = data.AnimLayer;
        anim["be_fly_star"].wrapMode = WrapMode.Once;
        anim["be_fly_loop"].layer = data.AnimLayer;
        anim["be_fly_loop"].wrapMode = WrapMode.Loop;
        anim["be_fly_end"].layer = data.AnimLayer;
        anim["be_fly_end"].wrapMode = WrapMode.Once;
        anim["be_glide_end1"].layer = data.AnimLayer;
        anim["be_glide_end1"].wrapMode = WrapMode.Loop;
        anim["be_glide_end2"].layer = data.AnimLayer;
        anim["be_glide_end2"].wrapMode = WrapMode.Loop;
        anim["be_glide_end3"].layer = data.AnimLayer;
        anim["be_glide_end3"].wrapMode = WrapMode.Once;

        AnimationState aState = heroData.CrossFadeQueued("be_fly_star", 0.1f, QueueMode.PlayNow);
        aState = heroData.CrossFadeQueued("be_fly_loop", 0.1f, QueueMode.CompleteOthers);
        float groundH = 99.5f;
        // Initial throw: no vertical speed for Type1, otherwise 50 plus Random.Range(-20, 30), so
        // 30 to 80 upward. The z speed is -50 for indices 6 and up and +50 below 6, and gravity is
        // -9.8 on y.
        Vector3 vel = new Vector3(0, detailData.FlightType == FlightTypeEnum.Type1 ? 0 : 50f + UnityEngine.Random.Range(-20f, 30f), -50);
        Vector3 acc = new Vector3(0, -9.8f, 0);
        if (heroIndex < 6)
        {
            vel.z *= -1;
        }
        // Bounds at 5% and 95% of screen width: heroes below index 6 stop at the left bound, all
        // others at the right. On a 1000 px screen that means x <= 50 or x >= 950.
        float boundR = Screen.width * 0.95f;
        float boundL = Screen.width * 0.05f;
        while (true)
        {
            Vector3 oldPos = tf.position;
            bool breakFlag = false;
            // Each frame samples 11 points from the current position to the end of this frame's
            // move (i = 0 to 10) and stops at the first point past the bound, so the body halts
            // near the edge instead of overshooting by a whole frame. Example: a z speed of 50
            // with DeltaTime 0.02 gives a 1-unit move checked every 0.1 units.
            for (int i = 0; i <= 10; ++i)
            {
                tf.position = oldPos + vel * DeltaTime * i / 10;
                Vector3 screenPos = Camera.main.WorldToScreenPoint(tf.position);
                if (heroIndex < 6)
                {
                    if (screenPos.x <= boundL)
                    {
                        breakFlag = true;
                        break;
                    }
                }
                else
                {
                    if (screenPos.x >= boundR)
                    {
                        breakFlag = true;
                        break;
                    }
                }
            }
            vel += acc * DeltaTime;
            if (breakFlag)
            {
                break;
            }
            yield return null;
        }

        // Type1 hands ActionMoveBy a 0.2 s move of 3 to 8 units along z (5 plus Random.Range(-2,
        // 3)), with the same sign rule by side as the throw, while be_fly_end plays.
        if (detailData.FlightType == FlightTypeEnum.Type1)
        {
            vel.Set(0, 0, 5 + UnityEngine.Random.Range(-2f, 3f));
            if (heroIndex < 6)
            {
                vel.z *= -1;
            }
            iAction.AddAction(tf.gameObject, new ActionMoveBy(0.2f, vel));
            aState = heroData.CrossFadeQueued("be_fly_end", 0.05f, QueueMode.PlayNow);
        }
        else
        {
            // Type2 glides for 1 s (cut short when fast), then falls from -20 with acceleration
            // -50 until y drops below 99.5, where it is clamped to that height. The fall loop also
            // ends if the transform has been destroyed.
            aState = heroData.CrossFadeQueued("be_glide_end1", 0, QueueMode.PlayNow);
            yield return StartCoroutine(BattleWaitForSeconds(step, 1f));
            aState = heroData.CrossFadeQueued("be_glide_end2", 0, QueueMode.PlayNow);
            vel.Set(0, -20, 0);
            acc.Set(0, -50, 0);
            while (true)
            {
                if (tf == null)
                {
                    break;
                }
                tf.position += vel * DeltaTime;
                vel += acc * DeltaTime;
                if (tf.position.y < groundH)
                {
                    Vector3 tmp = tf.position;
                    tmp.y = groundH;
                    tf.position = tmp;
                    break;
                }
                yield return null;
            }
            aState = heroData.CrossFadeQueued("be_glide_end3", 0.05f, QueueMode.PlayNow);
        }
        yield return StartCoroutine(WaitAnimState(step, aState, null));
    }

    /// <summary>
    /// Plays an animation on one object or on a whole team. The while (true) with a final break is
    /// a single-pass block: every early break jumps past the rest, including the end-bound related
    /// actions. The handlers below follow the same pattern.
    /// </summary>
    IEnumerator ActionAnimFadeIn(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        SkillStep step = detailData.m_SkillStep;
        while (true)
        {
            StartRelatedAction(actionData, actionStep, detailData, true);
            ActionData_AnimFadeIn data = actionData.FadeInData;
            // TartgetType 0 animates the single object given by ObjectNumber; any other value
            // animates every hero of that object's team.
            if (data.TartgetType == 0)
            {
                Transform tf = BattleDisp_Util.CalcOriginTransform(detailData, data.ObjectNumber);
                if (tf == null)
                {
                    break;
                }
                AnimationState aState;
                string animName = data.AnimName;
                int heroIndex = detailData.m_HeroDetails[data.ObjectNumber].heroIndex;           
                BattleDisp_HeroData heroData = m_DispMgr.HeroDatas[heroIndex];
               


                bool flyFlag = false;
                // The flight choice is made once per skill detail: at the first hero other than
                // detail 0's that is animated while FlightType is Uninit, and it is reused for
                // every later target. With a FlightType of 30 in the skill info, Random.Range(1,
                // 100) yields 1 to 99, so 29 of the 99 values pick a flight. A 50/50 draw then
                // picks Type1 or Type2.
                if (detailData.m_HeroDetails[0].heroIndex != heroIndex)
                {
                    if (detailData.FlightType == FlightTypeEnum.Uninit)
                    {
                        int flightPercent = detailData.m_SkillInfo.FlightType;
                        if (flightPercent > 0 && UnityEngine.Random.Range(1, 100) < flightPercent)
                        {
                            detailData.FlightType = UnityEngine.Random.Range(0, 100) < 50 ? FlightTypeEnum.Type1 : FlightTypeEnum.Type2;
                        }
                        else
                        {
                            detailData.FlightType = FlightTypeEnum.None;
                        }
                    }
                    if (detailData.FlightType == FlightTypeEnum.Type1 || detailData.FlightType == FlightTypeEnum.Type2)
                    {
                        // Only heroes whose HeroInfo.Flight equals 1 and whose HP is already at 0
                        // or below fly; all others play the clip named in the data.
                        if (heroData.HeroInfo.Flight == 1
                            && heroData.CurHP <= 0)
                        {
                            flyFlag = true;
                        }
                    }

                }
                if (flyFlag)
                {

                    yield return StartCoroutine(DefeatedFly(tf, actionData, actionStep, detailData));
                }
                else
                {
                    aState = tf.animation[animName];
                    if (aState == null)
                    {
                        Debug.LogError("Error： not found anim - " + tf.animation.gameObject.name + ", " + animName);
                    }
                    else
                    {
                        aState.layer = data.AnimLayer;
                        aState.wrapMode = data.AnimLoop ? WrapMode.Loop : WrapMode.Once;

                        // While m_LastInterrupt is set, the mabi clip is not played for the three
                        // listed skill IDs; only its name is logged.
                        if (m_LastInterrupt && animName == "mabi"
                            && (detailData.m_SkillInfo.ID == 20241 || detailData.m_SkillInfo.ID == 20253 || detailData.m_SkillInfo.ID == 20226))
                        {
                            Debug.LogError(animName);
                        }
                        else
                        {
                            // With AnimInQueue the clip waits for the current one (CompleteOthers)
                            // instead of cutting in. The speed is set on the returned queued
                            // state, which is the state WaitAnimState then waits on.
                            aState = heroData.CrossFadeQueued(animName, (float)data.AnimFadeInLength, data.AnimInQueue ? QueueMode.CompleteOthers : QueueMode.PlayNow);
                            aState.speed = (float)data.AnimSpeed;
                            yield return StartCoroutine(WaitAnimState(step, aState, null));
                        }
                    }
                }
            }
            else
            {
                // For a team animation, each hero that has the clip gets it queued and counted in
                // targetCount. Each WaitAnimState callback lowers the count and stops the clip,
                // and the loop below waits until all have ended. Heroes without the clip are
                // logged and skipped without being counted.
                if (data.ObjectNumber >= detailData.m_HeroDetails.Count)
                {
                    Debug.LogError("Index error");
                    break;
                }
                int heroIndex = detailData.m_HeroDetails[data.ObjectNumber].heroIndex;
                List<int> teamIndexList = BattleDisp_Util.GetTeamIndexList(heroIndex, false);
                int targetCount = 0;
                for (int i = 0; i < teamIndexList.Count; ++i)
                {
                    int index = teamIndexList[i];
                    Transform tf = Battle_Manager.ObjectManager.GetHero(index);
                    if (tf != null)
                    {
                        Animation anim = tf.animation;
                        string animName2 = data.AnimName;                       
                        AnimationState aState = anim[animName2];
                        if (aState == null)
                        {
                            Debug.LogError("Error： not found anim - " + animName2);
                            continue;
                        }
                        aState.layer = data.AnimLayer;
                        aState.speed = (float)data.AnimSpeed;
                        aState.wrapMode = data.AnimLoop ? WrapMode.Loop : WrapMode.Once;
                        aState = anim.CrossFadeQueued(animName2, (float)data.AnimFadeInLength,
                            data.AnimInQueue ? QueueMode.CompleteOthers : QueueMode.PlayNow);
                        aState.name = animName2;
                        targetCount++;
                        // Passing the state, the Animation and the name as parameters ties each
                        // callback to its own hero. The lambdas share targetCount through the
                        // closure, so the wait loop below sees their decrements.
                        AnimFadeInDelegate animFunc = (AnimationState aState0, Animation anim0, string animName0) =>
                        {
                            StartCoroutine(WaitAnimState(step, aState0, () =>
                            {
                                targetCount--;
                                anim0.Stop(animName0);
                            }));
                        };
                        animFunc(aState, anim, animName2);

                    }
                }
                while (targetCount > 0)
                {
                    yield return null;
                }
            }

            StartRelatedAction(actionData, actionStep, detailData, false);
            break;
        }
    }



    /// <summary>
    /// Keeps the named clip playing for AnimFadeOutLength seconds of clamped time and then stops
    /// it; a step that turns fast stops it at once. If the step is already fast on entry, nothing
    /// is stopped and only the related actions run. A missing clip is logged, and the end-bound
    /// related actions still fire.
    /// </summary>
    IEnumerator ActionAnimFadeOut(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        SkillStep step = detailData.m_SkillStep;
        while (true)
        {
            StartRelatedAction(actionData, actionStep, detailData, true);
            ActionData_AnimFadeOut data = actionData.FadeOutData;
            Transform tf = BattleDisp_Util.CalcOriginTransform(detailData, data.ObjectNumber);
            if (tf == null)
            {
                break;
            }
            if (!step.IsFast)
            {
                Animation anim = tf.animation;
                string animName = data.AnimName;
                if (anim[animName] == null)
                {
                    Debug.LogError(tf.animation.name + " has no anim: " + animName);
                    StartRelatedAction(actionData, actionStep, detailData, false);
                    break;
                }

                float weight = anim[animName].weight;
                float timeElapsed = 0;
                float timeLength = (float)data.AnimFadeOutLength;
                while (true)
                {
                    if (step.IsFast)
                    {
                        anim.Stop(animName);
                        break;
                    }
                    timeElapsed += DeltaTime;
                    if (anim == null)
                    {
                        break;
                    }
                    if (timeElapsed >= timeLength)
                    {
                        // The same interrupt exception as in the fade-in: for the three listed
                        // skills the mabi clip is left playing. The related actions after the loop
                        // still run.
                        if (m_LastInterrupt && animName == "mabi")
                        {
                            if (detailData.m_SkillInfo.ID == 20241 || detailData.m_SkillInfo.ID == 20253 || detailData.m_SkillInfo.ID == 20226)
                            {
                                Debug.LogError(animName);
                                break;
                            }
                            
                        }
                        anim.Stop(animName);
                        break;
                    }
                    yield return null;
                }
            }
            StartRelatedAction(actionData, actionStep, detailData, false);
            break;
        }
    }

    /// <summary>
    /// Moves tf1 toward tf2 until it stands minDist away. initDist is the gap beyond minDist, and
    /// the move takes MoveTime seconds, or initDist / MoveSpeed when MoveTime is not positive. Each
    /// frame tf1 is placed on the current line to tf2 at minDist + initDist * (1 - elapsed /
    /// moveTime), so it follows a moving target. Example: distance 10, Distance 2 and MoveTime 0.5
    /// give initDist 8, and after 0.25 s tf1 is 6 away.
    /// </summary>
    IEnumerator ActionObjectMove(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        SkillStep step = detailData.m_SkillStep;
        while (true)
        {
            StartRelatedAction(actionData, actionStep, detailData, true);
            ActionData_Move data = actionData.MoveData;
            Transform tf1 = BattleDisp_Util.CalcOriginTransform(detailData, data.ObjectNumber);
            if (tf1 == null)
            {
                break;
            }
            Transform tf2 = BattleDisp_Util.CalcTargetTransform(detailData, data.TargetObjectNumber, data.TargetType, data.TargetIndex);
            if (tf2 == null)
            {
                break;
            }
            if (tf1 == tf2)
            {
                break;
            }
            BattleDisp_HeroData targetHeroData = GetHeroData(detailData, data.TargetObjectNumber);
            float minDist = (float)data.Distance;
            float initDist = Mathf.Max(0, Vector3.Distance(tf1.position, tf2.position) - minDist);
            float moveTime = (float)data.MoveTime;
            if (moveTime <= 0)
            {
                float moveSpeed = (float)data.MoveSpeed;
                if (moveSpeed > 0)
                {
                    moveTime = initDist / moveSpeed;
                }
            }
            if (moveTime > 0)
            {
                float elapsed = 0;
                while (true)
                {
                    if (step.IsFast)
                    {
                        break;
                    }
                    // A hero detail (ObjectNumber below 12) stops approaching once the target hero
                    // is dead; created objects keep moving.
                    if (targetHeroData != null)
                    {
                        if (targetHeroData.CurHP <= 0)
                        {
                            if (data.ObjectNumber < 12)
                            {
                                break;
                            }
                        }
                    }
                    if (tf1 == null || tf2 == null)
                    {
                        break;
                    }
                    elapsed += DeltaTime;
                    if (elapsed < moveTime)
                    {
                        tf1.position = tf2.position + (tf1.position - tf2.position).normalized * (minDist + initDist * (1 - elapsed / moveTime));
                    }
                    else
                    {
                        break;
                    }
                    yield return null;
                }
            }
            // Every exit from the loop, including fast-forward and a dead target, snaps tf1 to
            // exactly minDist from tf2 while both still exist. When neither MoveTime nor MoveSpeed
            // is positive, this snap is the whole move.
            if (tf1 != null && tf2 != null)
            {
                tf1.position = tf2.position + (tf1.position - tf2.position).normalized * minDist;
            }
            StartRelatedAction(actionData, actionStep, detailData, false);
            break;
        }
    }

    /// <summary>
    /// Turns the object to face its target. For hero details (ObjectNumber below 12), the hero's
    /// RotationWB from HeroWrapper is then added as extra yaw.
    /// </summary>
    IEnumerator ActionObjectTurn(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        SkillStep step = detailData.m_SkillStep;
        while (true)
        {
            StartRelatedAction(actionData, actionStep, detailData, true);
            ActionData_Turn data = actionData.TurnData;
            Transform tf1 = BattleDisp_Util.CalcOriginTransform(detailData, data.ObjectNumber);
            if (tf1 == null)
            {
                break;
            }
            Transform tf2 = BattleDisp_Util.CalcTargetTransform(detailData, data.TargetObjectNumber, data.TargetType, data.TargetIndex);
            if (tf2 == null)
            {
                break;
            }
            tf1.LookAt(tf2.position);
            if (data.ObjectNumber < 12)
            {
                int heroIndex = detailData.m_HeroDetails[data.ObjectNumber].heroIndex;
                int heroID = m_DispMgr.HeroDatas[heroIndex].HeroInfo.ID;
                float bossRotOffset = HeroWrapper.FindHeroInfo(heroID).RotationWB;
                tf1.eulerAngles += new Vector3(0, bossRotOffset, 0);
            }
            StartRelatedAction(actionData, actionStep, detailData, false);
            break;
        }
        yield break;
    }

    /// <summary>
    /// Creates the object numbered ObjectNumber at the target transform; the number must be 12 or
    /// higher and must not exist yet. ObjectType 0 is an effect prefab, 1 a sound and 2 a
    /// super-skill scene effect. A broken step creates nothing but still fires its end-bound
    /// related actions, and fast mode skips creation in the same way. Created effects are
    /// registered as dynamic objects of the skill, so Delete actions and fast-mode cleanup can find
    /// them.
    /// </summary>
    IEnumerator ActionObjectCreate(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        SkillStep step = detailData.m_SkillStep;
        while (true)
        {
            StartRelatedAction(actionData, actionStep, detailData, true);
            if (step.IsBreak)
            {
                StartRelatedAction(actionData, actionStep, detailData, false);
                break;
            }
            ActionData_Create data = actionData.CreateData;
            if (data.ObjectNumber < 12)
            {
                Debug.LogError("ActionObjectCreate fail1");
                break;
            }
            if (detailData.IsContainsObject(data.ObjectNumber))
            {
                break;
            }
            Transform tf2 = BattleDisp_Util.CalcTargetTransform(detailData, data.TargetObjectNumber, data.TargetType, data.TargetIndex);
            if (tf2 == null)
            {
                break;
            }
            int actionIndex = detailData.AttackerIndex;
            // A follow-up can request the skill-name banner from its create action; the banner is
            // anchored at the attacker's point 2.
            if (data.IsShowSkillName && detailData.IsFollowUpSkill)
            {
                int heroID = m_DispMgr.HeroDatas[actionIndex].HeroInfo.ID;

                Transform tf = Battle_Manager.ObjectManager.GetHeroPoint(actionIndex, 2);
                if (tf != null)
                {
                    UIManager.GetBattleComboSkillItem().SetNormalSkill(actionIndex, heroID, detailData.m_SkillInfo, detailData.m_SkillLevel, tf.position);

                }
            }

            if (!step.IsFast)
            {
                if (data.ObjectType == 0)
                {
                    string path = m_EffectPrefabPath + data.ObjectName;
                    GameObject prefab = EffectHelper.ApplyPrefab(path, null, false, false);
                    if (prefab == null)
                    {
                        Debug.LogError("Resources load:" + path + " failed!");
                        StartRelatedAction(actionData, actionStep, detailData, false);
                        break;
                    }
                    TransformFixer.BeginFix(tf2);
                    GameObject obj = prefab;
                    obj.transform.position = tf2.position;
                    obj.transform.rotation = tf2.rotation;
                    Transform objTF = obj.transform;
                    Transform oldParent = objTF.parent;
                    // The effect is parented to tf2 so that the data's offsets are applied in
                    // tf2's local space.
                    objTF.parent = tf2;
                    Vector3 localEuler = obj.transform.localEulerAngles;
                    Vector3 localPosition = obj.transform.localPosition;
                    Vector3 localScale = obj.transform.localScale;

                    // Attackers at index 6 and up with NotBindButMirror get a mirrored placement:
                    // the x position and y rotation offsets are negated and the x scale is forced
                    // negative. For example, Position_x 0.5 and Rotate_y 30 become -0.5 and -30 on
                    // that side. Every other case forces positive scale.
                    if (actionIndex >= 6 && data.GetBindType() == ObjectBindType.NotBindButMirror)
                    {
                        localEuler.x += (float)data.Rotate_x;
                        localEuler.y += -(float)data.Rotate_y;
                        localEuler.z += (float)data.Rotate_z;

                        localPosition.x += -(float)data.Position_x;
                        localPosition.y += (float)data.Position_y;
                        localPosition.z += (float)data.Position_z;

                        localScale.x = -Mathf.Abs(localScale.x);
                        localScale.y = Mathf.Abs(localScale.y);
                        localScale.z = Mathf.Abs(localScale.z);
                    }
                    else
                    {
                        localEuler.x += (float)data.Rotate_x;
                        localEuler.y += (float)data.Rotate_y;
                        localEuler.z += (float)data.Rotate_z;

                        localPosition.x += (float)data.Position_x;
                        localPosition.y += (float)data.Position_y;
                        localPosition.z += (float)data.Position_z;

                        localScale.x = Mathf.Abs(localScale.x);
                        localScale.y = Mathf.Abs(localScale.y);
                        localScale.z = Mathf.Abs(localScale.z);
                    }

                    obj.transform.localEulerAngles = localEuler;
                    obj.transform.localPosition = localPosition;
                    obj.transform.localScale = localScale;

                    // Unless the bind type is Bind, the effect returns to its old parent.
                    // Assigning Transform.parent keeps the world pose, so the effect stays where
                    // it was placed but no longer follows tf2.
                    if (data.GetBindType() != ObjectBindType.Bind)
                    {
                        objTF.parent = oldParent;
                    }
                    TransformFixer.EndFix();

                    detailData.AddDynamicObject(data.ObjectNumber, objTF);

                    // A positive ObjectLife destroys the effect through m_DispMgr after that many
                    // seconds, using an iAction sequence on the effect itself.
                    if (data.ObjectLife > 0)
                    {
                        iAction.AddAction(objTF.gameObject, new ActionSequence(new ActionBase[]{
                            new ActionInterval((float)data.ObjectLife),
                            new ActionCallback( ()=>{ 
                                    m_DispMgr.DestroyObject(objTF.gameObject); 
                                } )
                        }));
                    }
                }
                else if (data.ObjectType == 1)
                {
                    Tools.PlaySound(data.ObjectName);
                }
                else if (data.ObjectType == 2)
                {
                    // Scene effects are created only when BattleDisp_Util.IsSuperSkillPlay allows
                    // it for the attacker, or for a super skill of hero ID 10006. They are
                    // parented to PointsMgr and take the data's rotation and position as absolute
                    // local values rather than offsets.
                    if (BattleDisp_Util.IsSuperSkillPlay(actionIndex)
                        || (detailData.IsSuperSkill && m_DispMgr.HeroDatas[actionIndex] != null && m_DispMgr.HeroDatas[actionIndex].HeroInfo.ID == 10006))
                    {
                        string path = m_EffectPrefabPath + data.ObjectName;
                        GameObject prefab = EffectHelper.ApplyPrefab(path, null, true, false);
                        if (prefab == null)
                        {
                            Debug.LogError("resources load:" + path + " Failed!");
                            StartRelatedAction(actionData, actionStep, detailData, false);
                            break;
                        }
                        Transform objTF = prefab.transform;
                        objTF.parent = Battle_Manager.PointsMgr.transform;
                        Vector3 euler = prefab.transform.localEulerAngles;
                        euler.x = (float)data.Rotate_x;
                        euler.y = (float)data.Rotate_y;
                        euler.z = (float)data.Rotate_z;
                        prefab.transform.localEulerAngles = euler;

                        Vector3 localPosition = prefab.transform.localPosition;
                        localPosition.x = (float)data.Position_x;
                        localPosition.y = (float)data.Position_y;
                        localPosition.z = (float)data.Position_z;
                        prefab.transform.localPosition = localPosition;

                        Vector3 localScale = prefab.transform.localScale;
                        localScale.x = Mathf.Abs(localScale.x);
                        localScale.y = Mathf.Abs(localScale.y);
                        localScale.z = Mathf.Abs(localScale.z);
                        prefab.transform.localScale = localScale;

                        detailData.AddDynamicObject(data.ObjectNumber, objTF);

                        if (data.ObjectLife > 0)
                        {
                            iAction.AddAction(objTF.gameObject, new ActionSequence(new ActionBase[]{
                                new ActionInterval((float)data.ObjectLife),
                                new ActionCallback(()=>{ 
                                        m_DispMgr.DestroyObject(objTF.gameObject); 
                                    })
                            }));
                        }


                    }
                }
            }
            StartRelatedAction(actionData, actionStep, detailData, false);
            break;
        }
        yield break;
    }

    /// <summary>
    /// Deletes a created object after Delay seconds, cut short when fast; a broken step deletes
    /// nothing. The null check after the wait matters because the object's life timer may destroy
    /// it during the delay.
    /// </summary>
    IEnumerator ActionObjectDelete(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        SkillStep step = detailData.m_SkillStep;
        while (true)
        {
            StartRelatedAction(actionData, actionStep, detailData, true);
            if (!step.IsBreak)
            {
                ActionData_Delete data = actionData.DeleteData;
                Transform tf1 = BattleDisp_Util.CalcOriginTransform(detailData, data.ObjectNumber);
                if (tf1 == null)
                {
                    break;
                }
                yield return StartCoroutine(BattleWaitForSeconds(step, (float)data.Delay));
                detailData.RemoveDynamicObject(data.ObjectNumber);
                if (tf1 != null)
                {
                    m_DispMgr.DestroyObject(tf1.gameObject);
                }
            }
            StartRelatedAction(actionData, actionStep, detailData, false);
            break;
        }
    }

    /// <summary>
    /// Applies one hit step of a target detail and shows it: block effect, gold or plunder drops,
    /// the floating number, the follow-up combo banner and damage total, the combo counter, SP
    /// animations and labels, the interrupt effect, HP and shield bars, and buffs. It then advances
    /// the detail's step and may release the step locks early so that the next action can start.
    /// </summary>
    void ActionFloatNumber(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        SkillStep step = detailData.m_SkillStep;
        while (true)
        {
            StartRelatedAction(actionData, actionStep, detailData, true);
            if (step.IsBreak)
            {
                StartRelatedAction(actionData, actionStep, detailData, false);
                break;
            }
            ActionData_FloatNumber data = actionData.FloatNumberData;

            Transform tf = BattleDisp_Util.CalcTargetTransform(detailData, data.TargetObjectNumber, 0, data.TargetIndex);
            if (tf == null)
            {
                break;
            }
            BattleDisp_HeroData[] heroDatas = m_DispMgr.HeroDatas;
            Skill_HeroDetailData selfData = detailData.m_HeroDetails[0];
            Skill_HeroDetailData targetData = detailData.m_HeroDetails[data.TargetObjectNumber];
            int targetIndex = targetData.heroIndex;
            int selfIndex = selfData.heroIndex;

            //防档
            if ((targetData.DamageTypeXX & (1 << 3)) != 0)
            {
                // The block effect for flag 1 << 3 is spawned at the target's point 0 and
                // destroyed after 1 s; it is skipped when that point is missing.
                Transform pos = Battle_Manager.ObjectManager.GetHeroPoint(targetIndex, 0);
                if (pos != null)
                {
                    GameObject daoji = ResourceMgr.CreateGameObject(m_EffectPrefabPath + "effect_gedang",
                        pos,
                        false, true, true, false);
                    daoji.transform.localPosition = Vector3.zero;
                    daoji.transform.localEulerAngles = Vector3.zero;
                    Destroy(daoji, 1f);
                }
            }

            // damageType 1 and 2 drop loot when the target's identity is a gold-only or plunder
            // dropper.
            if (targetData.damageType == 1 || targetData.damageType == 2)
            {
                //金币飘飞

                if (heroDatas[targetIndex].HeroInfo.Identity == (int)DefineEnum.ModelIdentity.DROP_ONLY_GOLD)
                {
                    //计算伤害
                    int realDamage = -targetData.DeltaHP;
                    // realDamage excludes overkill: DeltaHP -300 with CurHP -50 gives 300 - 50 =
                    // 250. Gold is then realDamage * loot / MaxHP in integer math, for example 250
                    // * 1000 / 5000 = 50.
                    realDamage += (targetData.CurHP < 0 ? targetData.CurHP : 0);
                    int gold = realDamage * Battle_Manager.GetGoblinLootGold() / heroDatas[targetIndex].MaxHP;
                    m_DispMgr.AllGold += gold;
                    // When fast, the gold goes straight into the UI counter; otherwise a flying
                    // gold animation starts from the target's body point.
                    if (step.IsFast)
                    {
                        UIManager.GetBattleItem().addGold(gold);
                    }
                    else
                    {
                        Transform heroTF = Battle_Manager.ObjectManager.GetHeroPoint(targetIndex, (int)HeroPoseUtility.HeroPoint.Body);
                        Vector3 pos = UIManager.GetBattleItem().getGoldPos(Vector3.Distance(Battle_Manager.Camera3D.transform.position, heroTF.position));
                        // The burst value shrinks with the number of attack phases: ceil(5 / 3) =
                        // 2 for three phases, while damageType 2 uses ceil(10 / 3) = 4.
                        if (targetData.damageType == 1)
                        {
                            //普攻
                            int burstSpeed = Mathf.CeilToInt(5f / detailData.m_SkillInfo.AttackPhase.Length);
                            UIGoldMoveAnim.PlayAnim(heroTF.position, pos, burstSpeed, gold);
                        }
                        else
                        {
                            //暴击
                            int burstSpeed = Mathf.CeilToInt(10f / detailData.m_SkillInfo.AttackPhase.Length);
                            UIGoldMoveAnim.PlayAnim(heroTF.position, pos, burstSpeed, gold);
                        }
                    }

                }
                else if (heroDatas[targetIndex].HeroInfo.Identity == (int)DefineEnum.ModelIdentity.DROP_PLUNDER)
                {
                    Transform heroTF = Battle_Manager.ObjectManager.GetHeroPoint(targetIndex, (int)HeroPoseUtility.HeroPoint.Body);

                    //掠夺全部结束的时候，分段结算
                    int stepCount = step.DetailCount;

                    // Plunder pays 80% of what remains, split evenly over the remaining step
                    // details and then over the attack phases, in integer math. Example: 1000
                    // remaining, DetailCount 3, StepDetailIndex 1 and two phases give 800 / 2 =
                    // 400, then 400 / 2 = 200 paid, leaving 800.
                    int gold = Mathf.Max(0, (int)(m_DispMgr.PlunderCoinRemain * 0.8f));
                    int box = Mathf.Max(0, (int)(m_DispMgr.PlunderJadeRemain * 0.8f));
                    gold = gold / (stepCount - detailData.StepDetailIndex);
                    box = box / (stepCount - detailData.StepDetailIndex);
                    gold = gold / detailData.m_SkillInfo.AttackPhase.Length;
                    box = box / detailData.m_SkillInfo.AttackPhase.Length;

                    m_DispMgr.PlunderCoinRemain -= gold;
                    m_DispMgr.PlunderJadeRemain -= box;

                    m_DispMgr.AllBox += box;
                    m_DispMgr.AllGold += gold;

                    Vector3 pos = UIManager.GetBattleItem().getGoldPos(Vector3.Distance(Battle_Manager.Camera3D.transform.position, heroTF.position));
                    int burstSpeed = Mathf.CeilToInt(5f / detailData.m_SkillInfo.AttackPhase.Length);
                    UIGoldMoveAnim.PlayAnim(heroTF.position, pos, burstSpeed, gold);

                    Vector3 pos2 = UIManager.GetBattleItem().getBoxPos(Vector3.Distance(Battle_Manager.Camera3D.transform.position, heroTF.position));
                    int burstSpeed2 = Mathf.CeilToInt(5f / detailData.m_SkillInfo.AttackPhase.Length);
                    UIGoldMoveAnim.PlayAnim(heroTF.position, pos2, burstSpeed2, box, false);
                }
            }
            //追加技后的残留特效
            if (detailData.IsFollowUpSkill)
            {
                m_DispMgr.HeroDatas[targetIndex].BlinkShininess();                
            }
            

            // The floating number and the follow-up totals are skipped when fast, so DamageAll
            // counts only hits shown on screen.
            if (!step.IsFast)
            {
                Vector3 pos = Battle_Manager.ObjectManager.GetHeroPoint(targetIndex, data.TargetIndex).position;
                Battle_Manager.UI_FloatLabelMgr.CreateLabel(targetIndex, pos, targetData.DeltaHP,
                    targetData.DamageTypeXX, (float)data.FloatTime, targetData.StepIndex, detailData.m_SkillInfo.DamageColor);

                step.DamageAll += -targetData.DeltaHP;
                
                // Once per step, on the first step detail, the big combo banner is set up with the
                // IDs of every follow-up attacker and the first abnormal state. After that, every
                // shown hit updates the running damage total.
                if(step.FollowUp.m_DetailList.Count>0){
                  
                    if(!step.FollowUp.m_StartFlag && detailData.StepDetailIndex==0){
                      
                        step.FollowUp.m_StartFlag = true;
                                            
                        List<int> detailIDList = new List<int>();
                        for (int j = 0; j < step.FollowUp.m_DetailList.Count; j++)
                        {
                            detailIDList.Add(m_DispMgr.HeroDatas[step.FollowUp.m_DetailList[j].AttackerIndex].HeroInfo.ID);
                        }
                        List<int> abnormalStateList =detailData.AbnormalStateList;
                        if (abnormalStateList.Count > 0)
                        {
                            if (!BattleDisp_Util.IsModePveAll || selfIndex < 6)
                            {
                                UIManager.GetBattleComboSkillItem().SetComboSkillAnim(abnormalStateList[0], m_DispMgr.HeroDatas[selfIndex].HeroInfo.ID, detailIDList, (selfIndex < 6));
                            }
                        }
                        
                    }
                            UIManager.GetBattleComboSkillItem().SetComboSkillDamage(step.DamageAll);
                    
                            
                }
            }

            // Only damaging hits touch the combo: a fight-back resets it to 0 and anything else
            // adds one. The counter is shown only from 2 upward, so from ComboStart 0 the first
            // hit shows nothing and the second shows 2.
            if (targetData.DeltaHP < 0)
            {
                if(detailData.IsFightBackSkill){
                    step.Combo = 0;
                }else{
                    step.Combo++;
                }
                if (!step.IsFast)
                {
                    if (step.Combo > 1)
                    {
                        Vector3 pos = Battle_Manager.ObjectManager.GetHeroPoint(targetIndex, 3).position;
                        UIManager.GetBattleComboNum().ShowCombo(step.Combo, pos);
                    }
                }
                // Recorded even when fast, into the slot for the attacker's side.
                m_Combo[selfIndex < 6 ? 0 : 1] = step.Combo;
            }


            // SP feedback depends on sides. A target below index 6 animates its own CurSP (-1
            // means no value) and sets the attacker's SP bar. A target at 6 or above gives an
            // attacker below 6 an SP animation, except on follow-ups that do not kill and in
            // treasure rounds.
            if (targetIndex < 6)
            {
                if (targetData.damageType != 0 && targetData.CurSP != -1)
                {
                    m_DispMgr.SoulMoveAnim(targetIndex, targetIndex, targetData.CurSP, 2, step.IsFast);
                }

                // Casting to object compares references and bypasses any == overload, so the
                // attacker's bar is set only when self and target are different detail objects.
                if ((object)targetData != (object)selfData)
                {
                    if (selfData.CurSP != -1)
                    {
                        if (heroDatas[selfIndex] != null)
                        {
                            heroDatas[selfIndex].SetSPBar(selfData.CurSP);
                        }
                    }
                }
            }
            else
            {
                if (!detailData.IsFollowUpSkill
                    || targetData.CurHP <= 0)
                {
                    if (selfIndex < 6)
                    {
                        if (selfData.CurSP != -1 && !m_DispMgr.IsTreasureRound())
                        {
                            m_DispMgr.SoulMoveAnim(selfIndex, targetIndex, selfData.CurSP, 2, step.IsFast);
                        }
                    }
                }
            }


            // After a round break, an interrupting skill that hits BattleMain.NextActionEnemy
            // shows the FIX_INTERRUPT state, its effect and the break sound, unless the target
            // carries flag 1 << 5 in DamageTypeXX.
            if (m_LastInterrupt&&detailData.IsInterrupt)
            {
                 
                bool KangkaFlag = (targetData.DamageTypeXX & (1 << 5)) != 0;
                if ((BattleMain.NextActionEnemy == targetIndex) && !KangkaFlag)
                {
                    Battle_Manager.UI_HeroInfoBarMgr.ShowState(targetIndex, "FIX_INTERRUPT");
                    heroDatas[targetIndex].CreateEffect("effect_fanzhichongji", 1, new Vector3(1f, 0f, 0f), 0.6f);
                     //打断伤害反击粉色特效 
                    Tools.PlaySound("break");
                }
            }
             


            // SP up or down labels appear once per detail, on StepIndex 0. A GETSP self effect
            // labels the attacker by the sign of its first parameter; otherwise the first GETSP
            // effect among the target effects labels the target. A parameter of 0 counts as up.
            if (targetData.StepIndex == 0)
            {


                //判断是否有 增加或减少Sp值  在显示生命值的时候
                if (detailData.m_Spell.EffectInfoSelf != null
                    && detailData.m_Spell.EffectInfoSelf.EffectType == (int)EffectType.EFFECT_TYPE_GETSP)
                {
                    if (detailData.m_Spell.EffectInfoSelf.EffectParam[0] >= 0)
                    {
                        Battle_Manager.UI_HeroInfoBarMgr.ShowState(selfIndex, "FIX_SPUP");
                    }
                    else
                    {
                        Battle_Manager.UI_HeroInfoBarMgr.ShowState(selfIndex, "FIX_SPDOWN");
                    }

                }
                else if (detailData.m_Spell.EffectInfoTarget != null)
                {
                    bool flag = false;
                    bool isUp = true;
                    for (int i = 0; i < detailData.m_Spell.EffectInfoTarget.Length; i++)
                    {
                        if (detailData.m_Spell.EffectInfoTarget[i] != null
                            && detailData.m_Spell.EffectInfoTarget[i].EffectType == (int)EffectType.EFFECT_TYPE_GETSP)
                        {
                            flag = true;
                            if (detailData.m_Spell.EffectInfoTarget[i].EffectParam[0] < 0)
                            {
                                isUp = false;
                            }
                            break;
                        }
                    }
                    if (flag)
                    {
                        if (isUp)
                        {
                            Battle_Manager.UI_HeroInfoBarMgr.ShowState(targetIndex, "FIX_SPUP");
                        }
                        else
                        {
                            Battle_Manager.UI_HeroInfoBarMgr.ShowState(targetIndex, "FIX_SPDOWN");
                        }
                    }
                }
            }

            // Follow-up hits only ever lower the HP bar: with 400 already shown, a reported 450 is
            // ignored and 350 is applied. Other skills set the bar on any nonzero change.
            if (targetData.DeltaHP != 0)
            {
                if (detailData.IsFollowUpSkill)
                {
                    if (targetData.CurHP <= heroDatas[targetIndex].CurHP)
                    {
                        heroDatas[targetIndex].SetHPBar(targetData.CurHP, targetData.MaxHP);
                    }
                }
                else
                {
                    heroDatas[targetIndex].SetHPBar(targetData.CurHP, targetData.MaxHP);
                }
            }
            if (heroDatas[targetIndex].CurHP <= 0)
            {
                 
                heroDatas[targetIndex].transform.animation.Stop("standZD");
            }

            // Attacker buffs are applied and the attacker's detail advances only when it is not
            // the target itself, so a self-targeted hit advances the detail once, below.
            if (heroDatas[selfIndex] != null && (object)selfData != (object)targetData)
            {
                heroDatas[selfIndex].AddBuffs(selfData.AddBuffs);
                selfData.NextStep();
            }
            // Target buffs are applied and removed on every hit step, and a CurShield of -1 leaves
            // the shield bar alone.
            heroDatas[targetIndex].AddBuffs(targetData.AddBuffs);
            heroDatas[targetIndex].RemoveBuffs(targetData.RemoveBuffs);
            if (targetData.CurShield != -1)
            {
                heroDatas[targetIndex].SetShieldBar(targetData.CurShield);
            }


            // When NextStep returns true, a dead target of identity 4 or 10 starts skill 9998
            // through the standalone StartPlaySkill. Under m_UltimatePlay the step lock is also
            // released early, but only outside a course, with no Attack left in the step, and with
            // the target not moving and either alive or not in its defeated animation. The
            // previous ActionStep's lock is released too when it was an Attack, so the node can
            // move on before the rest of this chain ends.
            if (targetData.NextStep())
            {
                if (heroDatas[targetIndex].HeroInfo.Identity == 4
                    || heroDatas[targetIndex].HeroInfo.Identity == 10
                    )
                {
                    if (heroDatas[targetIndex].CurHP <= 0)
                    {
                        StartPlaySkill(targetIndex, 9998);

                    }
                }


                if (m_UltimatePlay)
                {

                    if (!m_DispMgr.IsInCourse(step.Node.BattleNodeIndex) && !step.FindAction(SkillStep.ActionMode.Attack))
                    {
                        if (!heroDatas[targetIndex].IsMoving)
                        {
                            if (heroDatas[targetIndex].CurHP > 0 || !heroDatas[targetIndex].IsDefeatedAnim())
                            {
                                actionStep.StepLockRelease(step);
                                if (actionStep.PreActionStep != null && actionStep.PreActionStep.SkillAction.Mode == SkillStep.ActionMode.Attack)
                                {
                                    actionStep.PreActionStep.StepLockRelease(step);
                                }
                            }
                        }
                    }
                }

            }


            // Once a hit has landed, the node can no longer be interrupted; ActionOther and
            // RecallHeroAction clear the same flag for transformations and recalls.
            if (step.Node != null)
            {
                step.Node.canbInterrupt = false;
            }

            StartRelatedAction(actionData, actionStep, detailData, false);

            break;
        }
    }

    /// <summary>
    /// Continues the chain only when the hero detail's damageType equals BranchNumber, so separate
    /// DamageBranch actions can lead to separate related actions. An out-of-range ObjectNumber ends
    /// the branch silently.
    /// </summary>
    void ActionDamageBranch(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        SkillStep step = detailData.m_SkillStep;
        while (true)
        {
            ActionData_DamageBranch data = actionData.DamageBranchData;
            if (data.ObjectNumber >= detailData.m_HeroDetails.Count)
            {
                break;
            }
            if (detailData.m_HeroDetails[data.ObjectNumber].damageType != data.BranchNumber)
            {
                break;
            }
            StartRelatedAction(actionData, actionStep, detailData);
            break;
        }
    }

    /// <summary>
    /// Continues the chain only when the object still has a transform and the detail's IsDeath
    /// equals the branch's IsDeath.
    /// </summary>
    void ActionDeathBranch(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        while (true)
        {
            ActionData_DeathBranch data = actionData.DeathBranchData;
            Transform tf = BattleDisp_Util.CalcOriginTransform(detailData, data.ObjectNumber);
            if (tf == null)
            {
                break;
            }
            if (detailData.m_HeroDetails[data.ObjectNumber].IsDeath != data.IsDeath)
            {
                break;
            }
            StartRelatedAction(actionData, actionStep, detailData);
            break;
        }
    }

    /// <summary>
    /// Miscellaneous effects chosen by OtherType: 2 shakes the camera, 3 freezes all hero
    /// animations for SkillPara seconds, 4 sets _ColorScaleM on the first detail's hero for
    /// SkillPara seconds, 5 moves the camera with a game-speed change, and 9 and 10 swap or change
    /// heroes. Any other value only passes on to the related actions.
    /// </summary>
    IEnumerator ActionOther(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        SkillStep step = detailData.m_SkillStep;
        while (true)
        {
            StartRelatedAction(actionData, actionStep, detailData, true);
            ActionData_Other data = actionData.OtherData;
            if (data.OtherType == 2)
            {
                //震屏
                if (!step.IsFast)
                {
                    float shakeTime = data.SkillPara;
                    float intensity = data.SkillPara2;
                    // Follow-up shakes are capped at intensity 0.8, so 1.2 becomes 0.8.
                    if (detailData.IsFollowUpSkill)
                    {
                        intensity = Mathf.Min(0.8f, intensity);
                    }
                    Battle_Manager.CameraMgr.StartShake(shakeTime, intensity);
                }
            }
            else if (data.OtherType == 3)
            {
                if (!step.IsFast)
                {
                    int actionIndex = detailData.AttackerIndex;
                    BattleDisp_HeroData[] heroDatas = m_DispMgr.HeroDatas;
                    // In this branch OtherType is 3, so every hero with a transform is frozen.
                    // Each running state's speed is saved under index + "___" + clip name and set
                    // to 0. On resume the saved speeds come back and every other state of those
                    // heroes gets speed 1, so a state that was already paused restarts at normal
                    // speed.
                    Dictionary<string, float> speedDict = new Dictionary<string, float>();
                    for (int i = 0; i < heroDatas.Length; ++i)
                    {
                        if (heroDatas[i] != null && heroDatas[i].transform != null)
                        {
                            if ((data.OtherType == 1 && actionIndex != i)
                                || (data.OtherType == 2 && actionIndex == i)
                                || data.OtherType == 3)
                            {
                                foreach (AnimationState state in heroDatas[i].transform.animation)
                                {
                                    if (state.speed > 0)
                                    {
                                        speedDict[i + "___" + state.name] = state.speed;
                                        state.speed = 0;
                                    }
                                }
                            }
                        }
                    }

                    yield return StartCoroutine(BattleWaitForSeconds(step, data.SkillPara));

                    for (int i = 0; i < heroDatas.Length; ++i)
                    {
                        if (heroDatas[i] != null && heroDatas[i].transform != null)
                        {
                            if ((data.OtherType == 1 && actionIndex != i)
                                || (data.OtherType == 2 && actionIndex == i)
                                || data.OtherType == 3)
                            {
                                foreach (AnimationState state in heroDatas[i].transform.animation)
                                {
                                    if (speedDict.ContainsKey(i + "___" + state.name))
                                    {
                                        state.speed = speedDict[i + "___" + state.name];
                                    }
                                    else
                                    {
                                        state.speed = 1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (data.OtherType == 4)
            {
                //屏蔽目标
                if (!step.IsFast)
                {
                    // _ColorScaleM is set to 1 on the hero's materials and back to 0 when the wait
                    // ends, including a wait cut short by fast-forward.
                    int actionIndex = detailData.m_HeroDetails[0].heroIndex;
                    BattleDisp_HeroData[] heroDatas = m_DispMgr.HeroDatas;
                    Vector3 pos = Battle_Manager.ObjectManager.GetHeroPoint(actionIndex, 2).position;
                    Tools.setMaterialsSetFloat(heroDatas[actionIndex].transform, "_ColorScaleM", 1f, true);
                    yield return StartCoroutine(BattleWaitForSeconds(step, data.SkillPara));
                    Tools.setMaterialsSetFloat(heroDatas[actionIndex].transform, "_ColorScaleM", 0f, true);
                }
            }
            else if (data.OtherType == 5)
            {
                //超必杀镜头
                if (data.SkillType == 0)
                {
                    // SkillType 0 zooms on the first dead hero detail whose identity is 4 or 10,
                    // runs the game at 1 / SkillPara2 for SkillPara / SkillPara2 seconds, and then
                    // restores speed 1 and the camera; only that one hero is handled. Example:
                    // SkillPara 1.2 and SkillPara2 0.4 give speed 2.5 and a 3 s wait.
                    BattleDisp_HeroData[] heros = m_DispMgr.HeroDatas;
                    for (int i = 0; i < detailData.m_HeroDetails.Count; i++)
                    {
                        Skill_HeroDetailData hero = detailData.m_HeroDetails[i];

                        if (heros[hero.heroIndex] != null
                            && hero.IsDeath)
                        {
                            if (heros[hero.heroIndex].HeroInfo.Identity == 4
                                || heros[hero.heroIndex].HeroInfo.Identity == 10)
                            {
                                if (!step.IsFast)
                                {
                                    Transform mHero = Battle_Manager.ObjectManager.GetHeroPoint(hero.heroIndex, 1);
                                    Battle_Manager.CameraMgr.MoveAnim(mHero, mHero, 0.6f, 0.3f / data.SkillPara2, Vector3.zero);
                                    m_DispMgr.UpdateGameSpeed(1 / data.SkillPara2);
                                    yield return StartCoroutine(BattleWaitForSeconds(step, data.SkillPara / data.SkillPara2));
                                    m_DispMgr.UpdateGameSpeed(1);
                                    Battle_Manager.CameraMgr.StopAnim(0.3f);
                                }
                                break;
                            }
                        }
                    }

                }
                else if (!step.IsFast)
                {
                    // Other SkillTypes move the camera without the death check: 1 to the first
                    // detail as a skill move, 2 to the midpoint of the first two details with the
                    // side flag of the second, anything else to the first detail as a die move.
                    // The same speed change and wait follow.
                    if (data.SkillType == 1)
                    {
                        Transform heroTF = Battle_Manager.ObjectManager.GetHeroPoint(detailData.m_HeroDetails[0].heroIndex, 1);
                        Battle_Manager.CameraMgr.MoveAnim(heroTF.position, MoveAnimMode.SkillMove, detailData.IsOwnSuperSkill);
                    }
                    else if (data.SkillType == 2)
                    {
                        Transform heroTF = Battle_Manager.ObjectManager.GetHeroPoint(detailData.m_HeroDetails[0].heroIndex, 1);
                        Transform enemyTF = Battle_Manager.ObjectManager.GetHeroPoint(detailData.m_HeroDetails[1].heroIndex, 1);
                        Battle_Manager.CameraMgr.MoveAnim((heroTF.position + enemyTF.position) / 2f, MoveAnimMode.DieMove, (detailData.m_HeroDetails[1].heroIndex < 6));
                    }
                    else
                    {
                        Transform heroTF = Battle_Manager.ObjectManager.GetHeroPoint(detailData.m_HeroDetails[0].heroIndex, 1);
                        Battle_Manager.CameraMgr.MoveAnim(heroTF.position, MoveAnimMode.DieMove, detailData.IsOwnSuperSkill);
                    }
                    m_DispMgr.UpdateGameSpeed(1 / data.SkillPara2);
                    yield return StartCoroutine(BattleWaitForSeconds(step, data.SkillPara / data.SkillPara2));
                    m_DispMgr.UpdateGameSpeed(1);
                    Battle_Manager.CameraMgr.StopAnim(0);
                }
            }
            else if (data.OtherType == 9)
            {
                //变身
                if (!step.IsBreak)
                {
                    if (step.Node != null)
                    {
                        step.Node.canbInterrupt = false;
                    }
                    // When the hero has moved to a new index, the display hero is switched there
                    // and the detail's buffs follow it. Otherwise the attacker becomes its
                    // power-up model (SkillType 0), or returns to its original model with its HP
                    // bar reset.
                    Skill_HeroDetailData targetDetail = detailData.m_HeroDetails[0];
                    BattleTarget hero = targetDetail.hero;
                    if (hero != null && hero.Index != hero.NewIndex)
                    {
                        m_DispMgr.SwitchHero(hero.Index, hero.NewIndex);
                        targetDetail.heroIndex = hero.NewIndex;
                        m_DispMgr.HeroDatas[hero.NewIndex].AddBuffs(targetDetail.AddBuffs);
                        m_DispMgr.HeroDatas[hero.NewIndex].RemoveBuffs(targetDetail.RemoveBuffs);
                    }
                    else
                    {

                        int heroIndex = detailData.AttackerIndex;
                        int heroID = m_DispMgr.HeroDatas[heroIndex].HeroInfo.ID;
                        if (data.SkillType == 0)
                        {
                            m_DispMgr.ChangeHero(BattleDisp_Util.GetHeroIDPowerUp(heroID), heroIndex, true);
                        }
                        else
                        {
                            m_DispMgr.ChangeHero(BattleDisp_Util.GetHeroIDOrigin(heroID), heroIndex, false);
                            m_DispMgr.HeroDatas[heroIndex].CallResetHpBarToNormalState();
                        }
                    }
                }
            }
            else if (data.OtherType == 10)
            {
                //切换身体
                if (!step.IsBreak)
                {
                    if (step.Node != null)
                    {
                        step.Node.canbInterrupt = false;
                    }
                    // Type 10 performs only the index switch of type 9; it changes nothing when
                    // the index is unchanged.
                    Skill_HeroDetailData targetDetail = detailData.m_HeroDetails[0];
                    BattleTarget hero = targetDetail.hero;
                    if (hero != null && hero.Index != hero.NewIndex)
                    {
                        m_DispMgr.SwitchHero(hero.Index, hero.NewIndex);
                        targetDetail.heroIndex = hero.NewIndex;
                        m_DispMgr.HeroDatas[hero.NewIndex].AddBuffs(targetDetail.AddBuffs);
                        m_DispMgr.HeroDatas[hero.NewIndex].RemoveBuffs(targetDetail.RemoveBuffs);
                    }
                }
            }
            StartRelatedAction(actionData, actionStep, detailData, false);
            break;
        }
    }

    /// <summary>
    /// Starts the step's next action now while this chain keeps running, so the skill JSON decides
    /// where the next action overlaps the current one. NextStarted keeps PlaySkillNextNode from
    /// starting it a second time when this chain ends.
    /// </summary>
    void UserAction(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        while (true)
        {
            if (!actionStep.NextStarted)
            {
                actionStep.NextStarted = true;
                StartCoroutine(PlaySkillNextNode(detailData.m_SkillStep, actionStep));
            }
            StartRelatedAction(actionData, actionStep, detailData);
            break;
        }
    }

    void CameraAction(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        while (true)
        {
            // Camera moves play only when BattleDisp_Util.IsSuperSkillPlayAutoCamera allows it for
            // the attacker. A missing target transform ends the action without running the related
            // actions.
            if (BattleDisp_Util.IsSuperSkillPlayAutoCamera(detailData.AttackerIndex))
            {
                ActionData_Camera data = actionData.CameraData;
                Transform tf1 = BattleDisp_Util.CalcTargetTransform(detailData, data.Target1, data.TargetType1, data.TargetIndex1);
                if (tf1 == null)
                {
                    break;
                }
                Transform tf2 = BattleDisp_Util.CalcTargetTransform(detailData, data.Target2, data.TargetType2, data.TargetIndex2);
                if (tf2 == null)
                {
                    break;
                }
                Vector3 offset = new Vector3(data.OffsetX, data.OffsetY, data.OffsetZ);
                Battle_Manager.CameraMgr.MoveAnim(tf1, tf2, data.ViewMoM, data.ViewTime, offset);
            }
            StartRelatedAction(actionData, actionStep, detailData);
            break;
        }
    }

    /// <summary>
    /// Stops the camera animation over HideTime and waits that long unless fast. Without the auto
    /// camera, only the related actions run.
    /// </summary>
    IEnumerator CameraHideAction(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        SkillStep step = detailData.m_SkillStep;
        StartRelatedAction(actionData, actionStep, detailData, true);
        if (BattleDisp_Util.IsSuperSkillPlayAutoCamera(detailData.AttackerIndex))
        {
            ActionData_CameraHide data = actionData.CameraHideData;
            Battle_Manager.CameraMgr.StopAnim(data.HideTime);
            if (!step.IsFast)
            {
                yield return StartCoroutine(BattleWaitForSeconds(step, data.HideTime));
            }
        }
        StartRelatedAction(actionData, actionStep, detailData, false);
    }

    /// <summary>
    /// Shows or hides the scene object, with a battle-UI fade, when the same super-skill rule as
    /// ActionObjectCreate allows it. The combo UI fades in unless it is a treasure round, and fades
    /// out only for attackers below index 6. When there is no scene object, only the related
    /// actions run.
    /// </summary>
    void SceneMgrAction(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        StartRelatedAction(actionData, actionStep, detailData, true);
        ActionData_SceneShow data = actionData.SceneShowData;
        if (Battle_Manager.SceneObj != null)
        {
            int actionIndex = detailData.AttackerIndex;
            if (BattleDisp_Util.IsSuperSkillPlay(actionIndex)
                || (detailData.IsSuperSkill && m_DispMgr.HeroDatas[actionIndex] != null
                && m_DispMgr.HeroDatas[actionIndex].HeroInfo.ID == 10006))
            {
                Battle_Manager.SceneObj.SetActive(data.IsShow);
                if (data.IsShow)
                {
                    UIManager.GetBattleItem().FadeIn();
                }
                else
                {
                    UIManager.GetBattleItem().FadeOut();
                }
            }
            if (data.IsShow)
            {
                if (!m_DispMgr.IsTreasureRound())
                {
                    UIManager.GetBattleComboSkillItem().FadeIn();
                }
            }
            else
            {
                if (detailData.AttackerIndex < 6)
                {
                    UIManager.GetBattleComboSkillItem().FadeOut();
                }
            }
        }
        StartRelatedAction(actionData, actionStep, detailData, false);
    }

    /// <summary>
    /// Waits for pending death actions before anything else, then recalls a hero into the detail's
    /// slot at BornPointIndex. The recalled role comes from the first parameter of the spell's self
    /// effect when there is one, otherwise from the slot member's RoleID. Only hero details
    /// (ObjectNumber below 12 and within range) are recalled, and a broken step recalls nothing.
    /// </summary>
    IEnumerator RecallHeroAction(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        SkillStep step = detailData.m_SkillStep;
        yield return StartCoroutine(m_DispMgr.WaitDieAction());
        StartRelatedAction(actionData, actionStep, detailData, true);
        if (!step.IsBreak)
        {
            ActionData_CallHero data = actionData.CallHeroData;
            if (data.ObjectNumber < 12 && data.ObjectNumber < detailData.m_HeroDetails.Count)
            {
                if (step.Node != null)
                {
                    step.Node.canbInterrupt = false;
                }
                int heroIndex = detailData.m_HeroDetails[data.ObjectNumber].heroIndex;
                int targetID = 0;
                if (detailData.m_Spell.EffectInfoSelf != null)
                {
                    targetID = detailData.m_Spell.EffectInfoSelf.EffectParam[0];
                }
                else
                {
                    targetID = BattleMain.Members[heroIndex].RoleID;
                }
                yield return StartCoroutine(
                    m_DispMgr.RecallHero(targetID, heroIndex, data.BornPointIndex));
            }
        }
        StartRelatedAction(actionData, actionStep, detailData, false);

    }
}
