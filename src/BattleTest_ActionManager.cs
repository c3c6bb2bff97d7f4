/*
 * Plays battle skills as timed chains of scripted actions for a battle test scene.
 * StartPlaySkill(), the coroutine, builds a SkillStep from the display manager's test settings and
 * starts PlaySkillNextNode. For each skill action, PlaySkillNextNode loads its JSON, wraps it in
 * an ActionStep and starts DoSkillAction on the first entry of its ActionList. DoSkillAction
 * dispatches on the action type, and most handlers call StartRelatedAction before and after their
 * work, which spawns further DoSkillAction coroutines on the same ActionStep. Each DoSkillAction
 * pairs LockRetain with LockRelease. The node waits on IsLock before releasing its step lock and
 * chaining to the next action, and Init must supply the display manager before any playback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Derives from MonoBehaviour because every timed action runs as a coroutine through StartCoroutine
/// on this component.
/// </summary>
public class BattleTest_ActionManager : MonoBehaviour
{
    /// <summary>
    /// Shared source of hero display data, test targets, damage type, preview flag and game speed;
    /// set only by Init and dereferenced by every playback path.
    /// </summary>
    BattleTest_DispManager m_DispMgr;
    /// <summary>
    /// Folder prefix joined directly to SkillStep.Action.ActionPath, so it must keep its trailing
    /// slash.
    /// </summary>
    string m_SkillJsonPath = "Json/Skills/";
    /// <summary>
    /// Folder prefix joined directly to ActionData_Create.ObjectName for both effect and
    /// object-prefab creation.
    /// </summary>
    string m_EffectPrefabPath = "Prefabs/Effects/Battle/";
    
    /// <summary>
    /// Does no setup; the display manager arrives later through Init.
    /// </summary>
    public BattleTest_ActionManager()
    {
    }

    /// <summary>
    /// Must run before any StartPlaySkill overload, since every action handler reads m_DispMgr.
    /// </summary>
    public void Init(BattleTest_DispManager dispMgr)
    {
        m_DispMgr = dispMgr;
    }

    /// <summary>
    /// Caps a frame's contribution at 0.1 s, so a 0.5 s hitch advances fade-out, move and turn
    /// timers by only 0.1 s instead of jumping them ahead.
    /// </summary>
    private float DeltaTime
    {
        get { return Mathf.Min(0.1f, Time.deltaTime); }
    }

    /// <summary>
    /// WaitForSeconds counts scaled game time, so the wait stretches or shrinks with
    /// Time.timeScale.
    /// </summary>
    private IEnumerator BattleWaitForSeconds(SkillStep step, float time)
    {
        yield return new WaitForSeconds(time);
    }

    /// <summary>
    /// Starts only the related actions whose IsBindToStart equals cmpValue. Handlers call this with
    /// true before their own work and false after it, so start-bound follow-ups run alongside the
    /// action and the rest begin once it ends. Each starts immediately or after its own Delay.
    /// </summary>
    void StartRelatedAction(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData, bool cmpValue)
    {
        List<RelatedData> list = actionData.RelatedActionList;
        for (int i = 0; i < list.Count; ++i)
        {
            if (actionData.RelatedActionList[i].IsBindToStart == cmpValue)
            {
                StartCoroutine(DoSkillAction(list[i].ActionNumber, actionStep, detailData, (float) list[i].Delay));
            }
        }
    }

    /// <summary>
    /// Starts every related action regardless of IsBindToStart; used by instant actions and
    /// branches that have no separate before and after phase.
    /// </summary>
    private void StartRelatedAction(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        List<RelatedData> list = actionData.RelatedActionList;
        for (int i = 0; i < list.Count; ++i)
        {
            StartCoroutine(DoSkillAction(list[i].ActionNumber, actionStep, detailData, (float) list[i].Delay));
        }
    }
    /// <summary>
    /// Maps a detail slot to its hero display data through heroIndex. With three hero details, slot
    /// 3 returns null instead of throwing. Negative slots are not guarded.
    /// </summary>
    BattleDisp_HeroData GetHeroData(Skill_DetailData detailData, int number)
    {
        if (number < detailData.m_HeroDetails.Count)
        {
            return m_DispMgr.HeroDatas[detailData.m_HeroDetails[number].heroIndex];
        }
        return null;
    }

    /// <summary>
    /// Plays a single skill for one hero outside the step chain: it builds a one-action SkillStep,
    /// loads that action's JSON and starts the first entry of its ActionList. It takes no step lock
    /// and never chains to a next node. The returned ActionStep lets a caller poll its lock.
    /// </summary>
    public ActionStep StartPlaySkill(int heroIndex, int skillID)
    {
        SkillStep step = new SkillStep(null);
        step.InitActionSingle(heroIndex, skillID);
        SkillStep.Action skillAction = step.TakeNextAction(true);
    
        SkillData skillData = BattleDisp_Util.ReadSkillData(m_SkillJsonPath + skillAction.ActionPath);
        if (skillData == null)
        {
            Debug.LogError("Error! Failed to read skill file " + skillAction.ActionPath);
        }
        
        Skill_DetailData detailData = skillAction.SkillDetail;
        // Attaches the loaded skill data to the detail record that every action of this skill
        // receives.
        detailData.m_SkillData = skillData;

        ActionStep actionStep = new ActionStep(skillData, skillAction, null);

        // Only ActionList[0] is started directly; every other action is reached through some
        // action's related list.
        StartCoroutine(DoSkillAction(skillData.ActionList[0].ActionNumber, actionStep, detailData, 0));
        
        return actionStep;
    }

    /// <summary>
    /// Coroutine entry for a test or preview run. It resolves targets, optionally shows the combo
    /// skill UI, starts the node chain and then polls the step lock until the whole chain is done.
    /// </summary>
    public IEnumerator StartPlaySkill()
    {
        // Start Playing
        float timeStart = Time.realtimeSinceStartup;
        SkillStep step = new SkillStep(null);
        tbl_SkillInfo skillInfo = GameData.FindSkillInfo(m_DispMgr.skillID);
        // In preview mode the skill table's TestTarget list replaces whatever target indexes the
        // display manager held.
        if (m_DispMgr.skillPreviewFlag)
        {
            m_DispMgr.targetIndexes = skillInfo.TestTarget.ToList();
        }
        // The detail record built here carries the attacker, hero slots and damage settings that
        // every later action reads.
        Skill_DetailData actionDetailData = step.InitActionTest(
            m_DispMgr.actorIndex,
            m_DispMgr.skillID,
            m_DispMgr.targetIndexes,
            m_DispMgr.targetsDamageType,
            m_DispMgr.fightbackSkillID
        );

        int attackerIndex = actionDetailData.AttackerIndex;

        //====CommboItem
        if (m_DispMgr.skillPreviewFlag && !BattleDisp_Util.IsNormalSkill(m_DispMgr.skillID))
        {
            // Non-normal skills in preview show a combo item at the SuperSkillPoint of the hero in
            // detail slot 0.
            Transform tf = Battle_Manager.ObjectManager.GetHeroPoint(actionDetailData.m_HeroDetails[0].heroIndex, (int) PointTypeEnum.SuperSkillPoint);
            UIManager.GetBattleComboSkillItem().SetNormalSkill(attackerIndex, -1, skillInfo, -1, tf.position);
        }

        // The chain is not awaited directly; completion is detected by polling step.IsLock below.
        StartCoroutine(PlaySkillNextNode(step, null));
        
        while (step.IsLock())
        {
            yield return null;
        }
        // Restores normal speed once the chain ends, whatever Time.timeScale was left at during
        // playback.
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Runs one node of the chain, meaning one SkillStep action, and then starts itself for the
    /// next node. The chain ends when TakeNextAction returns null.
    /// </summary>
    IEnumerator PlaySkillNextNode(SkillStep step, ActionStep parentActionStep)
    {
        float timeStart = Time.realtimeSinceStartup;
        SkillStep.Action skillAction = step.TakeNextAction(true);
        // An exhausted step ends the chain here, before any lock is retained, so nothing needs
        // releasing.
        if (skillAction == null)
        {
            yield break;
        }
        SkillData skillData = BattleDisp_Util.ReadSkillData(m_SkillJsonPath + skillAction.ActionPath);
        if (skillData == null)
        {
            Debug.LogError("Error! Failed to read skill file " + skillAction.ActionPath);
        }
        
        Skill_DetailData detailData = skillAction.SkillDetail;
        detailData.m_SkillData = skillData;

        BattleDisp_HeroData[] heroDatas = m_DispMgr.HeroDatas;
        
        // Action list
        ActionStep actionStep = new ActionStep(skillData, skillAction, parentActionStep);

        // Holds the step lock for this node. It is released after the node's actions finish, and
        // the next node retains it again in the same frame, because StartCoroutine runs
        // PlaySkillNextNode synchronously up to its first yield. The outer IsLock poll therefore
        // sees no gap between nodes.
        actionStep.StepLockRetain(step, skillData.Path);

        // On the first action of a super skill, heroes listed in HideIndexList are hidden. Null
        // display slots are skipped.
        if (detailData.IsSuperSkill && skillAction.IsSkillFirstAction)
        {
            if (detailData.HideIndexList != null)
            {
                for (int i = 0; i < detailData.HideIndexList.Count; ++i)
                {
                    int index = detailData.HideIndexList[i];
                    if (heroDatas[index] != null)
                    {
                        heroDatas[index].SetActive(false);
                    }
                }
            }
        }
        // Auto and super skills apply the speed stored in their skill info for the duration of the
        // node.
        if (detailData.IsAutoSkill || detailData.IsSuperSkill)
        {
            m_DispMgr.UpdateGameSpeed(detailData.m_SkillInfo.Speed);
        }

        // Handle team
        if (skillAction.Mode == SkillStep.ActionMode.Attack || skillAction.Mode == SkillStep.ActionMode.RunEnd)
        {
            // Attack and RunEnd nodes call HandleTargetTeamList(true) before their actions; only
            // Attack nodes make the matching false call afterwards.
            detailData.HandleTargetTeamList(true);
        }
        
        // Actions started from here retain the same ActionStep, so the wait below covers the entry
        // action and all its descendants.
        StartCoroutine(DoSkillAction(skillData.ActionList[0].ActionNumber, actionStep, detailData, 0));

        // Because StartCoroutine runs a coroutine up to its first yield at once, each related
        // action's LockRetain happens before its parent's LockRelease.
        while (actionStep.IsLock())
        {
            yield return null;
        }

        // The last action of a super skill shows the hidden heroes again and clears the list, so a
        // later node cannot act on it twice.
        if (detailData.IsSuperSkill && skillAction.IsSkillLastAction)
        {
            if (detailData.HideIndexList != null)
            {
                for (int i = 0; i < detailData.HideIndexList.Count; ++i)
                {
                    int index = detailData.HideIndexList[i];
                    if (heroDatas[index] != null)
                    {
                        heroDatas[index].SetActive(true);
                    }
                }
                detailData.HideIndexList = null;
            }
        }

        // Handle team
        if (skillAction.Mode == SkillStep.ActionMode.Attack)
        {
            detailData.HandleTargetTeamList(false);
        }

        // Released only after all of this node's actions finish and the team handling is done.
        actionStep.StepLockRelease(step);

        // UserAction may already have started the next node early; the NextStarted flag makes sure
        // each node starts its successor only once.
        if (!actionStep.NextStarted)
        {
            actionStep.NextStarted = true;
            StartCoroutine(PlaySkillNextNode(step, actionStep));
        }
    }
    
    /// <summary>
    /// Runs one action after an optional delay. The lock is retained before the delay so the
    /// ActionStep stays locked while the action is pending. Coroutine handlers are awaited, so
    /// LockRelease follows their completion. Synchronous handlers return at once, but any related
    /// actions they started have already retained the lock.
    /// </summary>
    IEnumerator DoSkillAction(int actionNumber, ActionStep actionStep, Skill_DetailData detailData, float delayTime)
    {
        SkillStep step = detailData.m_SkillStep;
        
        actionStep.LockRetain();
        
        // A zero delay skips the wait entirely, so the handler starts in the same frame as its
        // caller.
        if (delayTime > 0)
        {
            yield return StartCoroutine(BattleWaitForSeconds(step, delayTime));
        }

        // An unknown action number runs no handler, but the lock is still released below.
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
                // These types do nothing themselves and only forward to all of their related
                // actions.
                case ActionTypeEnum.ShowHP:
                case ActionTypeEnum.HeroIdle:
                case ActionTypeEnum.Empty:
                case ActionTypeEnum.SkillBreak:
                {
                    StartRelatedAction(actionData, actionStep, detailData);
                    break;
                }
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

        // Pairs with the LockRetain above on every path through the switch.
        actionStep.LockRelease();
    }

    IEnumerator WaitAnimState(SkillStep step, AnimationState aState, Action callback = null)
    {
        while (aState != null)
        {
            yield return null;
        }
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Plays an animation on one object or on a whole team. The while(true) runs once and serves as
    /// a breakable block: an early break skips the end-bound related actions.
    /// </summary>
    IEnumerator ActionAnimFadeIn(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        SkillStep step = detailData.m_SkillStep;

        while (true)
        {
            StartRelatedAction(actionData, actionStep, detailData, true);
            ActionData_AnimFadeIn data = actionData.FadeInData;
            // TartgetType 0 animates the single object in slot ObjectNumber; any other value
            // animates the team of that slot's hero.
            if (data.TartgetType == 0)
            {
                Transform tf = BattleDisp_Util.CalcOriginTransform(detailData, data.ObjectNumber);
                if (tf == null)
                {
                    // A missing transform logs the skill path and leaves without starting
                    // end-bound related actions.
                    Debug.LogError("tf not found " + data.ObjectNumber + ", " + actionStep.SkillDataPath);
                    break;
                }
                AnimationState aState = null;
                string animName = data.AnimName;
                int heroIndex = detailData.m_HeroDetails[data.ObjectNumber].heroIndex;
                BattleDisp_HeroData heroData = m_DispMgr.HeroDatas[heroIndex];

                aState = tf.animation[animName];
                if (aState == null)
                {
                    Debug.LogError("Error： not found anim - " + tf.animation.gameObject.name + ", " + animName);
                }
                else
                {
                    // AnimLoop selects WrapMode.Loop, otherwise WrapMode.Once. AnimInQueue selects
                    // CompleteOthers, which waits for current clips, instead of PlayNow.
                    aState.layer = data.AnimLayer;
                    aState.wrapMode = data.AnimLoop ? WrapMode.Loop : WrapMode.Once;
                    
                    // Speed is set on the returned state because CrossFadeQueued plays a separate
                    // queued copy of the clip's state.
                    aState = heroData.CrossFadeQueued(animName, (float) data.AnimFadeInLength, data.AnimInQueue ? QueueMode.CompleteOthers : QueueMode.PlayNow);
                    aState.speed =  (float) data.AnimSpeed;
    
                    yield return StartCoroutine(WaitAnimState(step, aState));
                }
            }
            else    // team
            {
                // The team branch checks the slot index before reading m_HeroDetails; an
                // out-of-range slot logs and skips end-bound actions.
                if (data.ObjectNumber >= detailData.m_HeroDetails.Count)
                {
                    Debug.LogError("Index error");
                    break;
                }
                int heroIndex = detailData.m_HeroDetails[data.ObjectNumber].heroIndex;
                List<int> teamIndexList = BattleDisp_Util.GetTeamIndexList(heroIndex, false);
                // Counts the team animations started. Each completion callback decrements it and
                // stops its clip, and the loop below waits until the count returns to zero.
                int targetCount = 0;
                
                for (int i = 0; i < teamIndexList.Count; ++i)
                {
                    int index = teamIndexList[i];
                
                    Transform tf = Battle_Manager.ObjectManager.GetHero(index);
                    if (tf != null)
                    {
                        Animation anim = tf.animation;

                        string animName = data.AnimName;
                        AnimationState aState = anim[animName];
                        if (aState == null)
                        {
                            Debug.LogError("Error： not found anim - " + animName);
                            // A hero without the clip is skipped and not counted, so the wait does
                            // not depend on it.
                            continue;
                        }
                        aState.layer = data.AnimLayer;
                        aState.speed = (float) data.AnimSpeed;
                        aState.wrapMode = data.AnimLoop ? WrapMode.Loop : WrapMode.Once;
                        
                        aState = anim.CrossFadeQueued(animName, (float) data.AnimFadeInLength, data.AnimInQueue ? QueueMode.CompleteOthers : QueueMode.PlayNow);
                        
                        targetCount += 1;
                        // The state, component and clip name arrive as parameters, so each
                        // callback stops the animation of its own hero.
                        AnimFadeInDelegate animFunc = delegate(AnimationState aState0, Animation anim0, string animName0)
                        {
                            StartCoroutine(WaitAnimState(step, aState0, delegate()
                            {
                                targetCount -= 1;
                                anim0.Stop(animName0);
                            }));
                        };
                        animFunc(aState, anim, animName);
                    }
                }
                
                while (targetCount > 0)
                {
                    Debug.LogError("ActionAnimFadeIn list");
                    yield return null;
                }
            }
            // End-bound related actions fire here only after the animation work above completes.
            StartRelatedAction(actionData, actionStep, detailData, false);
            break;
        }
    }

    private delegate void AnimFadeInDelegate(AnimationState aState, Animation anim, string animName);

    /// <summary>
    /// Waits AnimFadeOutLength seconds of clamped frame time and then stops the clip. A missing
    /// clip still fires the end-bound related actions, while a missing transform fires none.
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
            Animation anim = tf.animation;

            string animName = data.AnimName;
            if (anim[animName] == null)
            {
                StartRelatedAction(actionData, actionStep, detailData, false);
                break;
            }
            float weight = anim[animName].weight;
            float timeElapsed = 0.0f;
            float timeLength = (float) data.AnimFadeOutLength;
            // A length of zero or less stops the clip on the first pass without yielding. A length
            // of 0.3 s at 60 fps stops it after about 18 frames.
            while (true)
            {
                timeElapsed += DeltaTime;
                if (timeElapsed >= timeLength)
                {
                    anim.Stop(animName);
                    break;
                }
                
                yield return null;
            }
            StartRelatedAction(actionData, actionStep, detailData, false);
            break;
        }
    }
    
    /// <summary>
    /// Moves the origin object toward the target until it is Distance away from it. Progress is
    /// linear, and the target's current position is re-read every frame, so a moving target is
    /// followed.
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
            // Moving an object toward itself is meaningless, so this case leaves without the
            // end-bound actions.
            if (tf1 == tf2)
            {
                break;
            }
            
            BattleDisp_HeroData targetHeroData = GetHeroData(detailData, data.TargetObjectNumber);
            float minDist = (float)data.Distance;
            // The distance left to cover, floored at 0. Objects 10 apart with Distance 2 give 8;
            // objects already 1 apart give 0.
            float initDist = Mathf.Max(0, Vector3.Distance(tf1.position, tf2.position) - minDist);
            
            //duration
            float moveTime = (float)data.MoveTime;
            // MoveTime takes precedence. Only when it is zero or less is the duration derived from
            // MoveSpeed, for example 8 / 4 = 2 s. If both are zero or less, the object snaps
            // straight to its end point.
            if (moveTime <= 0f)
            {
                float moveSpeed = (float)data.MoveSpeed;
                if (moveSpeed > 0f)
                {                
                    moveTime = initDist / moveSpeed;
                }
            }
            
            if (moveTime > 0.0f)
            {
                float elapsed = 0f;
                while (true)
                {
                    elapsed += DeltaTime;
                    if (elapsed >= moveTime)
                    {
                        break;
                    }
                    
                    // Places the object on the line from the target at minDist + initDist × (1 −
                    // t). Halfway through, with 2 and 8, it sits 2 + 8 × 0.5 = 6 units from the
                    // target.
                    tf1.position = tf2.position + (tf1.position - tf2.position).normalized * (minDist + initDist * (1f - elapsed / moveTime));

                    yield return null;
                }
            }
            // A final snap puts the object at exactly Distance from the target, even if the last
            // frame overshot the duration. If the object sits on the target, the zero direction
            // leaves it on the target.
            tf1.position = tf2.position + (tf1.position - tf2.position).normalized * minDist;
            StartRelatedAction(actionData, actionStep, detailData, false);
            break;
        }
    }

    /// <summary>
    /// Turns the origin object to face the target. A missing transform is logged with the skill
    /// path and action number, and the end-bound actions are skipped.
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
                Debug.LogError("ActionObjectTurn tf1 not found, " + actionStep.SkillDataPath + ", " + actionData.ActionNumber);
                break;
            }
            Transform tf2 = BattleDisp_Util.CalcTargetTransform(detailData, data.TargetObjectNumber, data.TargetType, data.TargetIndex);
            if (tf2 == null)
            {
                Debug.LogError("ActionObjectTurn tf2 not found, " + actionStep.SkillDataPath + ", " + actionData.ActionNumber);
                break;
            }
            
            float rotTime = 0f;
            if (rotTime > 0.0f)
            {
                float elapsed = 0f;
                while (true)
                {
                    elapsed += DeltaTime;
                    if (elapsed >= rotTime)
                    {
                        break;
                    }
                    
                    Vector3 lookDir = tf2.position - tf1.position;
                    lookDir.y = 0f;
                    lookDir.Normalize();
                    
                    yield return null;
                }
            }
            // LookAt uses the target's full position, so the object also tilts toward any height
            // difference.
            tf1.LookAt(tf2.position);
            StartRelatedAction(actionData, actionStep, detailData, false);
            break;
        }
    }

    /// <summary>
    /// Creates an effect (type 0), plays a sound (type 1) or places an object prefab (type 2), and
    /// registers any created transform under ObjectNumber.
    /// </summary>
    IEnumerator ActionObjectCreate(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        SkillStep step = detailData.m_SkillStep;

        while (true)
        {
            StartRelatedAction(actionData, actionStep, detailData, true);
            ActionData_Create data = actionData.CreateData;
            
            // Object numbers below 12 are rejected and logged.
            if (data.ObjectNumber < 12)
            {
                UnityEngine.Debug.LogError("ActionObjectCreate fail1 " + data.ObjectNumber);
                break;
            }
            // An ObjectNumber that is already registered is rejected, so two objects never share a
            // number.
            if (detailData.IsContainsObject(data.ObjectNumber))
            {
                UnityEngine.Debug.LogError("ActionObjectCreate fail2 " + data.ObjectNumber);
                break;
            }
            Transform tf_base = BattleDisp_Util.CalcTargetTransform(detailData, data.TargetObjectNumber, data.TargetType, data.TargetIndex);
            if (tf_base == null)
            {
                break;
            }
            
            int attackerIndex = detailData.AttackerIndex;
            if (data.ObjectType == 0)   // Effect
            {
                string path = m_EffectPrefabPath + data.ObjectName;
                GameObject effect = EffectHelper.ApplyPrefab(path);
                if (effect == null)
                {
                    Debug.LogError("Resources load:" + path + " failed!");
                }
                else
                {
                    TransformFixer.BeginFix(tf_base);

                    GameObject go = effect;
                    go.transform.position = tf_base.position;
                    go.transform.rotation = tf_base.rotation;
                    
                    Transform tf = go.transform;
                    // The original parent is kept so that a non-bound effect can be detached again
                    // once its offsets have been applied in the base's local space.
                    Transform tfParent = tf.parent;
                    tf.parent = tf_base;
                    
                    Vector3 eulerAngles = go.transform.localEulerAngles;
                    Vector3 localPosition = go.transform.localPosition;
                    Vector3 localScale = go.transform.localScale;
                    // When the attacker index is 6 or above and the bind type is NotBindButMirror,
                    // the X offset and Y rotation are negated and X scale becomes negative.
                    // Position_x 1.5 becomes −1.5, and Rotate_y 30 becomes −30.
                    if (attackerIndex >= 6 && data.GetBindType() == ObjectBindType.NotBindButMirror)
                    {
                        eulerAngles.x += (float) data.Rotate_x;
                        eulerAngles.y += -(float) data.Rotate_y;
                        eulerAngles.z += (float) data.Rotate_z;
                        localPosition.x += -(float) data.Position_x;
                        localPosition.y += (float) data.Position_y;
                        localPosition.z += (float) data.Position_z;
                        // Scale signs are forced whatever sign the prefab had, so only the
                        // mirrored case ends with a negative X scale.
                        localScale.x = -Mathf.Abs(localScale.x);
                        localScale.y = Mathf.Abs(localScale.y);
                        localScale.z = Mathf.Abs(localScale.z);
                    }
                    else
                    {
                        eulerAngles.x += (float) data.Rotate_x;
                        eulerAngles.y += (float) data.Rotate_y;
                        eulerAngles.z += (float) data.Rotate_z;
                        localPosition.x += (float) data.Position_x;
                        localPosition.y += (float) data.Position_y;
                        localPosition.z += (float) data.Position_z;
                        localScale.x = Mathf.Abs(localScale.x);
                        localScale.y = Mathf.Abs(localScale.y);
                        localScale.z = Mathf.Abs(localScale.z);
                    }
                    go.transform.localEulerAngles = eulerAngles;
                    go.transform.localPosition = localPosition;
                    go.transform.localScale = localScale;
                    
                    // Non-bound effects return to their previous parent. Assigning
                    // Transform.parent keeps the world pose, so the effect keeps its placement but
                    // no longer follows the base.
                    if(data.GetBindType() != ObjectBindType.Bind)
                    {
                        tf.parent = tfParent;
                    }
                    TransformFixer.EndFix();

                    // Registering the transform lets later actions find it by number, and lets
                    // ObjectDelete remove it.
                    detailData.AddDynamicObject(data.ObjectNumber, tf);
                    
                    //add destroy
                    if (data.ObjectLife > 0)
                    {
                        // A positive ObjectLife schedules destruction after that many seconds;
                        // zero or less leaves the object alive until an ObjectDelete action
                        // removes it.
                        iAction.AddAction(tf.gameObject,
                            new ActionSequence(
                            new ActionInterval((float) data.ObjectLife), 
                            new ActionCallback(() => { m_DispMgr.DestroyObject(tf.gameObject); })
                            ));
                    }
                }
            }
            else if (data.ObjectType == 1)  // Sound
            {
                Tools.PlaySound(data.ObjectName);
            }
            else if (data.ObjectType == 2)  // ObjectPrefab
            {
                string path = m_EffectPrefabPath + data.ObjectName;
                GameObject effect = EffectHelper.ApplyPrefab(path, null, true);
                if (effect == null)
                {
                    Debug.LogError("resources load:" + m_EffectPrefabPath + data.ObjectName + " Failed!");
                }
                else
                {                    
                    Transform tf = effect.transform;
                    // Object prefabs are parented under the points manager. Their rotation and
                    // position are assigned outright in that space, unlike effects, which add
                    // offsets to the base's pose.
                    tf.parent = Battle_Manager.PointsMgr.transform;
                    Vector3 eulerAngles = effect.transform.localEulerAngles;
                    eulerAngles.x = (float) data.Rotate_x;
                    eulerAngles.y = (float) data.Rotate_y;
                    eulerAngles.z = (float) data.Rotate_z;
                    effect.transform.localEulerAngles = eulerAngles;
                    Vector3 localPosition = effect.transform.localPosition;
                    localPosition.x = (float) data.Position_x;
                    localPosition.y = (float) data.Position_y;
                    localPosition.z = (float) data.Position_z;
                    effect.transform.localPosition = localPosition;
                    Vector3 localScale = effect.transform.localScale;
                    localScale.x = Mathf.Abs(localScale.x);
                    localScale.y = Mathf.Abs(localScale.y);
                    localScale.z = Mathf.Abs(localScale.z);
                    effect.transform.localScale = localScale;
                    detailData.AddDynamicObject(data.ObjectNumber, tf);
                    //add destroy
                    if (data.ObjectLife > 0)
                    {
                        iAction.AddAction(tf.gameObject,
                            new ActionSequence(
                            new ActionInterval((float) data.ObjectLife), 
                            new ActionCallback(() => { m_DispMgr.DestroyObject(tf.gameObject); })
                            ));

                    }
                }
            }
            StartRelatedAction(actionData, actionStep, detailData, false);
            break;
        }
        yield break;
    }

    /// <summary>
    /// Waits the action's Delay, then unregisters and destroys the object. If the object cannot be
    /// found, nothing is waited, destroyed or fired at the end.
    /// </summary>
    IEnumerator ActionObjectDelete(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        SkillStep step = detailData.m_SkillStep;

        while (true)
        {
            StartRelatedAction(actionData, actionStep, detailData, true);
            ActionData_Delete data = actionData.DeleteData;
            Transform tf1 = BattleDisp_Util.CalcOriginTransform(detailData, data.ObjectNumber);
            if (tf1 == null)
            {
                break;
            }

            yield return StartCoroutine(BattleWaitForSeconds(step, (float) data.Delay));

            detailData.RemoveDynamicObject(data.ObjectNumber);
            if (tf1 != null)
            {
                m_DispMgr.DestroyObject(tf1.gameObject);
            }
            StartRelatedAction(actionData, actionStep, detailData, false);
            break;
        }
    }

    /// <summary>
    /// Shows fixed test numbers over the target: −100 for damage, shown only when the target is not
    /// the hero in slot 0, and +100 for healing. In preview mode it also updates the HP bar and the
    /// state icons.
    /// </summary>
    void ActionFloatNumber(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        SkillStep step = detailData.m_SkillStep;

        while (true)
        {
            StartRelatedAction(actionData, actionStep, detailData, true);
            
            ActionData_FloatNumber data = actionData.FloatNumberData;
            // TargetType is fixed at 0 here. TargetIndex is reused as the point type when the
            // label position is looked up.
            Transform tf2 = BattleDisp_Util.CalcTargetTransform(detailData, data.TargetObjectNumber, 0, data.TargetIndex);
            if (tf2 == null)
            {
                break;
            }
            Skill_HeroDetailData mainDetailData = detailData.m_HeroDetails[0];
            Skill_HeroDetailData heroDetail = detailData.m_HeroDetails[data.TargetObjectNumber];

            int mainHeroIndex = mainDetailData.heroIndex;
            int targetHeroIndex = heroDetail.heroIndex;

            BattleDisp_HeroData[] heroDatas = m_DispMgr.HeroDatas;
            
            if(m_DispMgr.targetsDamageType == DamageTypeEnum.DamageN)
            {
                int value = -100;
                
                if (targetHeroIndex != mainHeroIndex)
                {
                    Vector3 position = Battle_Manager.ObjectManager.GetHeroPoint(targetHeroIndex,data.TargetIndex).position;
                    Battle_Manager.UI_FloatLabelMgr.CreateLabel(targetHeroIndex, position, value, 4, (float) data.FloatTime, heroDetail.StepIndex, detailData.m_SkillInfo.DamageColor);
                }
            }
            else if(m_DispMgr.targetsDamageType == DamageTypeEnum.HealingN)
            {
                int value = 100;
                Vector3 position = Battle_Manager.ObjectManager.GetHeroPoint(targetHeroIndex, data.TargetIndex).position;
                
                Battle_Manager.UI_FloatLabelMgr.CreateLabel(targetHeroIndex, position, value, 1, (float) data.FloatTime, heroDetail.StepIndex, detailData.m_SkillInfo.DamageColor);
            }
            
            if (m_DispMgr.skillPreviewFlag)
            {
                // Only damage previews touch the HP bar; healing shows a label alone.
                if (m_DispMgr.targetsDamageType == DamageTypeEnum.DamageN)    // 扣血
                {
                    heroDatas[targetHeroIndex].SetHPBar(100, -1, true);
                }
                
                // add state
                List<tbl_EffectInfo> effectList = heroDetail.Effects;
                // State icons are added only when the target's effect list is non-null and
                // non-empty.
                if (effectList != null && effectList.Count > 0)
                {
                    List<string> icons = BattleDisp_Util.ConvEffectToName(effectList);
                    heroDatas[targetHeroIndex].AddStates(icons);
                }
            }

            // When NextStep reports true and the display manager's bossDie flag is set, a
            // standalone skill 9998 starts on the target. It gets its own ActionStep, so the
            // current node does not wait for it.
            if (heroDetail.NextStep())
            {
                if (m_DispMgr.bossDie)
                {
                    StartPlaySkill(targetHeroIndex, 9998);
                }
            }
            
            StartRelatedAction(actionData, actionStep, detailData, false);
            break;
        }
    }

    /// <summary>
    /// Fires all related actions only when the slot's damageType equals BranchNumber, so
    /// BranchNumber 2 with damageType 2 proceeds. An out-of-range slot fires nothing.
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
			if(detailData.m_HeroDetails[data.ObjectNumber].damageType != data.BranchNumber)
            {
                break;
            }
            StartRelatedAction(actionData, actionStep, detailData);
            break;
        }
    }

    /// <summary>
    /// Fires all related actions only when the slot's death state matches IsDeath. A slot without a
    /// transform logs and fires nothing.
    /// </summary>
    void ActionDeathBranch(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        while (true)
        {
            ActionData_DeathBranch data = actionData.DeathBranchData;
            Transform tf1 = BattleDisp_Util.CalcOriginTransform(detailData, data.ObjectNumber);
            if (tf1 == null)
            {
                Debug.LogError("ActionDeathBranch tf1 not found");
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
    /// Miscellaneous effects chosen by OtherType: 2 shakes the camera, 3 freezes hero animations, 4
    /// sets a material value for a while, 5 frames the camera with slowed game speed, and 9 swaps
    /// the attacker's hero model. Other values only fire related actions.
    /// </summary>
    IEnumerator ActionOther(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        SkillStep step = detailData.m_SkillStep;

        while (true)
        {
            StartRelatedAction(actionData, actionStep, detailData, true);
            ActionData_Other data = actionData.OtherData;

            //type,   2:damage screen shake
            if (data.OtherType == 2)
            {
                // SkillPara is the shake duration and SkillPara2 its intensity.
                float shakeTime = data.SkillPara;
                float intensity = data.SkillPara2;
                Battle_Manager.CameraMgr.StartShake(shakeTime, intensity);
            }
            else if (data.OtherType == 3)
            {
                int actionIndex = detailData.AttackerIndex;
                BattleDisp_HeroData[] heroDatas = m_DispMgr.HeroDatas;
                // Saves each positive animation speed under a key built from the hero index and
                // clip name, for example "3___attack", before setting it to 0.
                Dictionary<string, float> speedDict = new Dictionary<string, float>();
                for (int heroIndex = 0; heroIndex < heroDatas.Length; ++heroIndex)
                {
                    if (heroDatas[heroIndex] != null)
                    {
                        if (heroDatas[heroIndex].transform != null)
                        {
                            if ((data.OtherType == 1 && actionIndex != heroIndex) ||
                                (data.OtherType == 2 && actionIndex == heroIndex) ||
                                data.OtherType == 3)
                            {
                                foreach (AnimationState state in heroDatas[heroIndex].transform.animation)
                                {
                                    if (state.speed > 0)
                                    {
                                        speedDict[heroIndex + "___" + state.name] = state.speed;
                                        state.speed = 0;
                                    }
                                }
                            }
                        }
                    }
                }
                // The freeze lasts SkillPara seconds.
                yield return StartCoroutine(BattleWaitForSeconds(step, data.SkillPara));
                for (int heroIndex = 0; heroIndex < heroDatas.Length; ++heroIndex)
                {
                    if (heroDatas[heroIndex] != null)
                    {
                        if (heroDatas[heroIndex].transform != null)
                        {
                            if ((data.OtherType == 1 && actionIndex != heroIndex) ||
                                (data.OtherType == 2 && actionIndex == heroIndex) ||
                                data.OtherType == 3)
                            {
                                foreach (AnimationState state in heroDatas[heroIndex].transform.animation)
                                {
                                    // Saved speeds are restored. Any state not saved, meaning one
                                    // that was already at 0 or below, is set to 1.
                                    if (speedDict.ContainsKey(heroIndex + "___" + state.name))
                                    {
                                        state.speed = speedDict[heroIndex+ "___" + state.name];
                                    }
                                    else
                                    {
                                        state.speed = 1f;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if(data.OtherType == 4)
            {
                int actionIndex = detailData.m_HeroDetails[0].heroIndex;
                BattleDisp_HeroData[] heroDatas = m_DispMgr.HeroDatas;
                Vector3 pos = Battle_Manager.ObjectManager.GetHeroPoint(actionIndex, 2).position;
                // Sets "_ColorScaleM" to 1 on the slot-0 hero's materials for SkillPara seconds,
                // then back to 0.
                Tools.setMaterialsSetFloat(heroDatas[actionIndex].transform, "_ColorScaleM", 1f, true);
                yield return StartCoroutine(BattleWaitForSeconds(step, data.SkillPara));
                Tools.setMaterialsSetFloat(heroDatas[actionIndex].transform, "_ColorScaleM", 0f, true);
            }
            else if(data.OtherType == 5)
            {
                // SkillType 0 frames the MainPoint of the first hero detail, sets game speed to 1
                // / SkillPara2 and waits SkillPara / SkillPara2. With 1 and 2, the speed is 0.5
                // and the wait is 0.5.
                if (data.SkillType == 0)
                {
                    for (int z = 0; z < detailData.m_HeroDetails.Count; z++)
                    {
                        Skill_HeroDetailData hero = detailData.m_HeroDetails[z];
                        Transform mHero = Battle_Manager.ObjectManager.GetHeroPoint(hero.heroIndex, (int) PointTypeEnum.MainPoint);
                        Battle_Manager.CameraMgr.MoveAnim(mHero, mHero, 0.6f, 0.3f / data.SkillPara2, Vector3.zero);
                        m_DispMgr.UpdateGameSpeed(1f / data.SkillPara2);
                        yield return StartCoroutine(BattleWaitForSeconds(step, data.SkillPara / data.SkillPara2));
                        m_DispMgr.UpdateGameSpeed(1f);
                        Battle_Manager.CameraMgr.StopAnim(0.3f);
                        // This break makes the loop frame only the first hero detail.
                        break;
                    }
                }
                else
                {
                    // SkillType 1 centres on the slot-0 hero with SkillMove. SkillType 2 centres
                    // on the midpoint between slots 0 and 1 with DieMove. Any other value centres
                    // on the slot-0 hero with DieMove.
                    if (data.SkillType == 1)  //super skill camera
                    {
                        Transform heroTF = Battle_Manager.ObjectManager.GetHeroPoint(detailData.m_HeroDetails[0].heroIndex, (int) PointTypeEnum.MainPoint);
                        Battle_Manager.CameraMgr.MoveAnim(heroTF.transform.position, MoveAnimMode.SkillMove,
                            detailData.IsOwnSuperSkill);
                    }
                    else if (data.SkillType == 2)
                    {
                        Transform heroTF = Battle_Manager.ObjectManager.GetHeroPoint(detailData.m_HeroDetails[0].heroIndex, (int) PointTypeEnum.MainPoint);
                        Transform enemyTF = Battle_Manager.ObjectManager.GetHeroPoint(detailData.m_HeroDetails[1].heroIndex, (int) PointTypeEnum.MainPoint);
                        Battle_Manager.CameraMgr.MoveAnim((heroTF.transform.position + enemyTF.transform.position) / 2, MoveAnimMode.DieMove,
                                    detailData.m_HeroDetails[1].heroIndex < 6);
                    }
                    else
                    {
                        Transform heroTF = Battle_Manager.ObjectManager.GetHeroPoint(detailData.m_HeroDetails[0].heroIndex, (int) PointTypeEnum.MainPoint);
                        Battle_Manager.CameraMgr.MoveAnim(heroTF.transform.position, MoveAnimMode.DieMove,
                            detailData.IsOwnSuperSkill);
                    }
                            
                    m_DispMgr.UpdateGameSpeed(1f / data.SkillPara2);
                    yield return StartCoroutine(BattleWaitForSeconds(step, data.SkillPara / data.SkillPara2));
                    m_DispMgr.UpdateGameSpeed(1f);
                    
                    // Speed is reset to 1 before the camera animation is stopped.
                    Battle_Manager.CameraMgr.StopAnim();
                }
            } else if (data.OtherType == 9) {
                int heroIndex = detailData.AttackerIndex;
                int heroID = m_DispMgr.ActionHeroID;
                // SkillType 0 swaps the attacker's model to the power-up hero ID; any other value
                // swaps it back to the origin ID.
                if (data.SkillType == 0) {
                    m_DispMgr.ChangeHero(BattleDisp_Util.GetHeroIDPowerUp(heroID), heroIndex, true);
                }
                else {
                    m_DispMgr.ChangeHero(BattleDisp_Util.GetHeroIDOrigin(heroID), heroIndex, false);
                }
            }
            
            StartRelatedAction(actionData, actionStep, detailData, false);
            break;
        }
    }

    /// <summary>
    /// Starts the next skill node right away, unless it has already started, so the next action
    /// plays while this node's remaining actions continue. The NextStarted flag stops
    /// PlaySkillNextNode from starting the same node again.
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

    /// <summary>
    /// Starts a camera move between two resolved targets with the given offset, view value and
    /// time, then fires all related actions. A missing target fires nothing.
    /// </summary>
    void CameraAction(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        while (true)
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
            Vector3 posOffset = new Vector3(data.OffsetX, data.OffsetY, data.OffsetZ);
            Battle_Manager.CameraMgr.MoveAnim(tf1, tf2, data.ViewMoM, data.ViewTime, posOffset);
            StartRelatedAction(actionData, actionStep, detailData);
            break;
        }
    }

    /// <summary>
    /// Passes HideTime to StopAnim and waits the same time, so end-bound actions start once that
    /// time has passed.
    /// </summary>
    IEnumerator CameraHideAction(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        SkillStep step = detailData.m_SkillStep;
        
        StartRelatedAction(actionData, actionStep, detailData, true);
        ActionData_CameraHide data = actionData.CameraHideData;
        Battle_Manager.CameraMgr.StopAnim(data.HideTime);
        yield return StartCoroutine(BattleWaitForSeconds(step, data.HideTime));
        StartRelatedAction(actionData, actionStep, detailData, false);
    }

    /// <summary>
    /// Shows or hides the battle scene object when one exists. Related actions fire in both cases.
    /// </summary>
    void SceneMgrAction(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        StartRelatedAction(actionData, actionStep, detailData, true);
        ActionData_SceneShow data = actionData.SceneShowData;
        if (Battle_Manager.SceneObj != null)
        {
            Battle_Manager.SceneObj.SetActive(data.IsShow);
        }
        StartRelatedAction(actionData, actionStep, detailData, false);
    }
    
    /// <summary>
    /// For object numbers below 12, recalls a hero into that slot's hero index. The hero ID is the
    /// first parameter of the skill's EffectSelf effect, and the coroutine waits for the recall to
    /// finish before firing end-bound actions.
    /// </summary>
    IEnumerator RecallHeroAction(ActionData actionData, ActionStep actionStep, Skill_DetailData detailData)
    {
        SkillStep step = detailData.m_SkillStep;
        
        StartRelatedAction(actionData, actionStep, detailData, true);
        ActionData_CallHero data = actionData.CallHeroData;
        // Larger object numbers skip the recall but still fire end-bound related actions.
        if (data.ObjectNumber < 12)
        {
            int heroIndex = detailData.m_HeroDetails[data.ObjectNumber].heroIndex;
            
            tbl_EffectInfo effectInfo = GameData.FindEffectInfo(detailData.m_SkillInfo.EffectSelf);
            int targetID = effectInfo.EffectParam[0];

            yield return StartCoroutine(m_DispMgr.RecallHero(targetID, heroIndex, data.BornPointIndex));
        }
        StartRelatedAction(actionData, actionStep, detailData, false);
    }
}
