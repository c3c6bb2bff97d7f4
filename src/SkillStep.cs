/*
 * Turns a battle node's chain of spells and triggers into ordered presentation actions and
 * per-skill detail records for the battle display. SkillStep.InitAction walks the node's action
 * nodes and converts each spell into a Skill_DetailData. For each spell it queues Action entries
 * (run-in, attack, service, run-out, or trigger), either on itself or on child sub-steps created
 * for a trailing run of follow-up skills. InitActionSingle and InitActionTest build the same
 * structures from a bare skill ID. Every step in a tree shares its root's StepUnique, so lock
 * state, combo, total damage and the follow-up list are common to all of them, while detail
 * records are numbered only in the root's list. Skill_HeroDetailData splits each hero's HP change
 * across attack phases, and NextStep advances through those phases.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ダメージ演出用クラス
/// </summary>
public class SkillStep
{
    /// <summary>
    /// Kinds of clip an Action plays. The first four map to a clip folder in ActionPath, while
    /// Trigger carries a TriggerNode and has no skill detail or clip ID.
    /// </summary>
    public enum ActionMode
    {
        RunStart,
        Attack,
        Service,
        RunEnd,
        Trigger,
    }

    /// <summary>
    /// One queued presentation entry, either a clip tied to a skill detail or a trigger node.
    /// </summary>
    public class Action
    {
        /// <summary>
        /// Trigger actions keep ActionID 0 and leave the skill detail null, so the ref-count
        /// properties and PowerUpFile apply only to skill actions.
        /// </summary>
        public Action(TriggerNode triggerNode, ActionMode mode)
        {
            m_Mode = mode;
            m_ActionID = 0;
            m_SkillTrigger = triggerNode;
        }

        /// <summary>
        /// Each skill action takes the detail's current RefCount as its own position and then
        /// increments it, so the actions built for one detail are numbered 0, 1, 2 and so on in
        /// creation order.
        /// </summary>
        public Action(int actionID, Skill_DetailData skillDetail, ActionMode mode)
        {
            m_Mode = mode;
            m_ActionID = actionID;
            m_SkillDetail = skillDetail;
            m_DetailRefIndex = m_SkillDetail.RefCount;
            m_SkillDetail.RefCount += 1;
        }

        /// <summary>
        /// Adds the suffix "_up" to the clip path when the detail's power camera was switched on in
        /// SetSkillInfo, and adds nothing otherwise.
        /// </summary>
        string PowerUpFile
        {
            get
            {
                return (m_SkillDetail.m_PowerCamera) ? "_up" : string.Empty;
            }
        }

        public bool IsSkillFirstAction
        {
            get
            {
                return m_DetailRefIndex == 0;
            }
        }

        /// <summary>
        /// Compared against the live RefCount, so the answer can change while actions are still
        /// being added. With a fightback in InitAction, the main skill's Service action stops being
        /// last once its deferred RunEnd is created.
        /// </summary>
        public bool IsSkillLastAction
        {
            get
            {
                return m_DetailRefIndex == (m_SkillDetail.RefCount - 1);
            }
        }

        public int DetailRefIndex
        {
            get
            {
                return m_DetailRefIndex;
            }
        }

        public ActionMode Mode
        {
            get
            {
                return m_Mode;
            }
        }

        public int ActionID
        {
            get
            {
                return m_ActionID;
            }
        }

        public Skill_DetailData SkillDetail
        {
            get
            {
                return m_SkillDetail;
            }
        }

        public TriggerNode SkillTrigger
        {
            get
            {
                return m_SkillTrigger;
            }
        }

        /// <summary>
        /// Builds folder, ID and suffix. For example, Attack mode with ID 12 and power camera on
        /// gives "Attack/12_up". RunStart and RunEnd share the Run folder, and Trigger mode yields
        /// an empty string.
        /// </summary>
        public string ActionPath
        {
            get
            {
                string path = string.Empty;
                switch (m_Mode)
                {
                    case ActionMode.RunStart:
                    case ActionMode.RunEnd:
                        path = "Run/" + m_ActionID + PowerUpFile;
                        break;
                    case ActionMode.Attack:
                        path = "Attack/" + m_ActionID + PowerUpFile;
                        break;
                    case ActionMode.Service:
                        path = "Service/" + m_ActionID + PowerUpFile;
                        break;
                }
                return path;
            }
        }

        TriggerNode m_SkillTrigger;
        Skill_DetailData m_SkillDetail;
        int m_DetailRefIndex;
        ActionMode m_Mode;
        int m_ActionID;
    }

    /// <summary>
    /// Only a step built without a node gets its own StepUnique here. Other steps receive one from
    /// InitAction or from the parent that creates them, and the lock and counter members below
    /// dereference it.
    /// </summary>
    public SkillStep(BattleNode node = null)
    {
        m_BattleNode = node;
        if (node == null)
        {
            m_Unique = new StepUnique();
        }
    }

    /// <summary>
    /// The lock, flag and counter members forward to the shared StepUnique, so a change made
    /// through any step of a tree is seen by all of them.
    /// </summary>
    public bool IsLockAssist()
    {
        return m_Unique.IsLockAssist();
    }

    public void LockAssistRetain()
    {
        m_Unique.LockAssistRetain();
    }

    public void LockAssistRelease()
    {
        m_Unique.LockAssistRelease();
    }

    public bool IsLock()
    {
        return m_Unique.IsLock();
    }

    /// <summary>
    /// Returns the key that must later be handed to LockRelease.
    /// </summary>
    public int LockRetain(string comment)
    {
        return m_Unique.LockRetain(comment);
    }

    public void LockRelease(int key)
    {
        m_Unique.LockRelease(key);
    }

    public bool IsBreak
    {
        set
        {
            m_Unique.m_IsBreak = value;
        }
        get
        {
            return m_Unique.m_IsBreak;
        }
    }

    public bool IsFast
    {
        set
        {
            m_Unique.m_IsFast = value;
        }
        get
        {
            return m_Unique.m_IsFast;
        }
    }

    public BattleNode Node
    {
        set
        {
            m_BattleNode = value;
        }
        get
        {
            return m_BattleNode;
        }
    }

    public int UniqueID
    {
        get
        {
            return m_Unique.m_ID;
        }
    }

    public int Combo
    {
        get
        {
            return m_Unique.m_Combo;
        }
        set
        {
            m_Unique.m_Combo = value;
        }
    }

    public int DamageAll
    {
        get
        {
            return m_Unique.m_DamageAll;
        }
        set
        {
            m_Unique.m_DamageAll = value;
        }
    }

    /// <summary>
    /// Shared through StepUnique, so InitAction registers follow-up details in one list for the
    /// root and all its sub-steps.
    /// </summary>
    public StepUnique.BattleFollowUp FollowUp
    {
        get
        {
            return m_Unique.m_FollowUp;
        }
    }

    /// <summary>
    /// Picks the four-slot clip ID array. When the skill's ComboSkill is 1 to 5 and the hero is
    /// found, the hero's matching ComboSkill array is used; an unknown hero, zero or any other
    /// value falls back to the skill's own SkillAction. Callers read slots 0 to 3 as RunStart,
    /// Attack, Service and RunEnd, and a value of 0 or less means no clip.
    /// </summary>
    int[] GetSkillAction(tbl_SkillInfo skillInfo, int heroID)
    {
        if (skillInfo.ComboSkill != 0)
        {
            tbl_HeroInfo heroInfo = GameData.FindCharacterInfo(heroID);
            if (heroInfo != null)
            {
                if (skillInfo.ComboSkill == 1)
                {
                    return heroInfo.ComboSkill1;
                }
                else if (skillInfo.ComboSkill == 2)
                {
                    return heroInfo.ComboSkill2;
                }
                else if (skillInfo.ComboSkill == 3)
                {
                    return heroInfo.ComboSkill3;
                }
                else if (skillInfo.ComboSkill == 4)
                {
                    return heroInfo.ComboSkill4;
                }
                else if (skillInfo.ComboSkill == 5)
                {
                    return heroInfo.ComboSkill5;
                }
            }
        }

        return skillInfo.SkillAction;
    }

    void AddToList(Action action)
    {
        m_ActionList.Add(action);
    }

    /// <summary>
    /// Stores the detail's position in this step's list before adding it, so StepDetailIndex always
    /// equals its index there.
    /// </summary>
    void AddToDetailList(Skill_DetailData data)
    {
        data.StepDetailIndex = m_DetailList.Count;
        m_DetailList.Add(data);
    }

    /// <summary>
    /// スキル演出の初期化
    /// </summary>
    /// <param name="node">スキル</param>
    /// <returns>カメラ演出の情報</returns>
    public Skill_DetailData InitAction(BattleNode node, BattleDisp_HeroData[] heroDatas)
    {
        // A new StepUnique for each init, so lock state, counters and the follow-up list never
        // carry over from a previous node. Sub-steps created below receive this same instance.
        m_Unique = new StepUnique();
        int[] skillAction = null;
        Skill_DetailData detailData = null;

        // Cooperation means the second action node is a fightback spell. Its actions are then
        // slotted between the main skill's Service and RunEnd.
        bool cooperationFlag = false;

        if (node.ActionNodes.Count >= 2 && node.ActionNodes[1].Spell != null && node.ActionNodes[1].Spell.SkillInfo.SkillType == (int)SkillType.SKILL_TYPE_FIGHTBACK)
        {
            cooperationFlag = true;
        }

        // subStepIndex ends as the index where the trailing run of follow-up spells begins, or
        // Count when there is none. Nodes without a spell are passed over instead of ending the
        // run. For example, types normal, follow-up, trigger, follow-up give 1.
        int subStepIndex = node.ActionNodes.Count;

        for (int annIndex = node.ActionNodes.Count - 1; annIndex >= 0; --annIndex)
        {
            BattleSpell spell = node.ActionNodes[annIndex].Spell;
            TriggerNode trigger = node.ActionNodes[annIndex].Trigger;
            if (spell != null)
            {
                if (spell.SkillInfo.SkillType == (int)SkillType.SKILL_TYPE_FOLLOWUP)
                {
                    subStepIndex = annIndex;
                }
                else
                {
                    break;
                }
            }
        }

        // In a treasure round every node from index 1 on is split into a sub-step. The exception
        // is index 1 under cooperation, because that branch is tested first.
        if (Battle_Manager.DispManager != null && Battle_Manager.DispManager.IsTreasureRound())
        {
            subStepIndex = 1;
        }

        for (int anIndex = 0; anIndex < node.ActionNodes.Count; ++anIndex)
        {
            BattleSpell spell = node.ActionNodes[anIndex].Spell;
            TriggerNode trigger = node.ActionNodes[anIndex].Trigger;
            if (anIndex == 0)
            {
                if (spell != null)
                {
                    // For the listed skill IDs, the first spell may be swapped for a substitute
                    // skill before conversion. The swap never happens in one specific world round,
                    // always happens when the first target is at or beyond DEFTEAM outside all-PvE
                    // mode, and otherwise always happens in auto battle or on an 80% roll in
                    // manual play.
                    if (spell.SkillInfo.ID == 70001 || spell.SkillInfo.ID == 70008 || spell.SkillInfo.ID == 70003 || spell.SkillInfo.ID == 70009)
                    {
                        bool replaceFlag = false;
                        if (CampaignMain.m_CurWorldLevelRound != null && CampaignMain.m_CurWorldLevelRound.ID == 119103)
                        {
                        }
                        else
                        {
                            int targetIndex = spell.TargetList(0).Index;
                            if (BattleDisp_Util.IsModePveAll || targetIndex < BattleMain.DEFTEAM)
                            {
                                if (!Battle_Manager.IsAutoBattle)
                                {
                                    replaceFlag = Random.Range(0, 100) < 80;
                                }
                                else
                                {
                                    replaceFlag = true;
                                }
                            }
                            else
                            {
                                replaceFlag = true;
                            }
                        }

                        if (replaceFlag)
                        {
                            // 70001 and 70008 map to 70005, and 70003 and 70009 map to 70006. The
                            // swap writes to the spell itself, so anything that later reads the
                            // spell sees the new skill info.
                            if (spell.SkillInfo.ID == 70001 || spell.SkillInfo.ID == 70008)
                            {
                                spell.SkillInfo = GameData.FindSkillInfo(70005);
                            }
                            else
                            {
                                spell.SkillInfo = GameData.FindSkillInfo(70006);
                            }
                        }
                    }

                    detailData = BattleDisp_Util.Conv2ProcData(spell, cooperationFlag);
                    AddToDetailList(detailData);

                    // Details of nodes handled on the root point back to this step, while details
                    // of split-off nodes point to their sub-step.
                    detailData.m_SkillStep = this;
                    detailData.UpdateIndexList();

                    tbl_SkillInfo skillInfo = spell.SkillInfo;
                    // heroDatas is indexed by the attacker of the converted detail, so
                    // AttackerIndex must be a valid index into it here.
                    skillAction = GetSkillAction(skillInfo, heroDatas[detailData.AttackerIndex].HeroInfo.ID);

                    if (skillAction[0] > 0)
                    {
                        AddToList(new Action(skillAction[0], detailData, ActionMode.RunStart));
                    }
                    if (skillAction[1] > 0)
                    {
                        AddToList(new Action(skillAction[1], detailData, ActionMode.Attack));
                    }
                    if (skillAction[2] > 0)
                    {
                        AddToList(new Action(skillAction[2], detailData, ActionMode.Service));
                    }
                    // Under cooperation the main RunEnd is held back and queued after the
                    // fightback's actions in the next iteration.
                    if (!cooperationFlag)
                    {
                        if (skillAction[3] > 0)
                        {
                            AddToList(new Action(skillAction[3], detailData, ActionMode.RunEnd));
                        }
                    }
                }
                else if (trigger != null)
                {
                    AddToList(new Action(trigger, ActionMode.Trigger));
                }
            }
            else if (anIndex == 1 && cooperationFlag)
            {
                // Reached only when cooperationFlag is set, and that flag already requires this
                // node to have a spell.
                Skill_DetailData subDetailData = BattleDisp_Util.Conv2ProcData(spell, false);
                AddToDetailList(subDetailData);

                subDetailData.m_SkillStep = this;
                subDetailData.UpdateIndexList();

                tbl_SkillInfo skillInfo = spell.SkillInfo;
                int[] actions = GetSkillAction(skillInfo, heroDatas[subDetailData.AttackerIndex].HeroInfo.ID);

                if (actions[0] > 0)
                {
                    AddToList(new Action(actions[0], subDetailData, ActionMode.RunStart));
                }
                if (actions[1] > 0)
                {
                    AddToList(new Action(actions[1], subDetailData, ActionMode.Attack));
                }
                if (actions[2] > 0)
                {
                    AddToList(new Action(actions[2], subDetailData, ActionMode.Service));
                }
                if (actions[3] > 0)
                {
                    AddToList(new Action(actions[3], subDetailData, ActionMode.RunEnd));
                }
                // Queues the deferred main RunEnd. It counts toward the main detail's RefCount, so
                // that detail's last action becomes its RunEnd.
                if (skillAction != null && detailData != null)
                {
                    if (skillAction[3] > 0)
                    {
                        AddToList(new Action(skillAction[3], detailData, ActionMode.RunEnd));
                    }
                }
            }
            else 
            {
                SkillStep step = this;
                SkillStep headSubStep = this;
                // Each node at or past subStepIndex gets its own child step, which shares this
                // step's node and StepUnique; earlier nodes queue on this step directly. A child
                // is created even when the node has neither a spell nor a trigger.
                if (anIndex >= subStepIndex)
                {
                    headSubStep = new SkillStep(m_BattleNode);
                    headSubStep.m_Unique = m_Unique;
                    headSubStep.ParentStep = step;
                    step.SubStepList.Add(headSubStep);
                }

                if (spell != null)
                {
                    if (spell.SkillInfo.SkillType == (int)SkillType.SKILL_TYPE_BURST)
                    {
                        step = headSubStep;
                    }

                    // Details always go into the root's list, even when their actions go to a
                    // sub-step, which is why DetailCount climbs to the root.
                    Skill_DetailData subDetailData = BattleDisp_Util.Conv2ProcData(spell, false);

                    AddToDetailList(subDetailData);

                    subDetailData.m_SkillStep = headSubStep;
                    subDetailData.UpdateIndexList();

                    tbl_SkillInfo skillInfo = spell.SkillInfo;
                    int[] actions = GetSkillAction(skillInfo, heroDatas[subDetailData.AttackerIndex].HeroInfo.ID);

                    if (actions[0] > 0)
                    {
                        headSubStep.AddToList(new Action(actions[0], subDetailData, ActionMode.RunStart));
                    }
                    if (actions[1] > 0)
                    {
                        headSubStep.AddToList(new Action(actions[1], subDetailData, ActionMode.Attack));
                    }
                    if (actions[2] > 0)
                    {
                        headSubStep.AddToList(new Action(actions[2], subDetailData, ActionMode.Service));
                    }
                    if (actions[3] > 0)
                    {
                        headSubStep.AddToList(new Action(actions[3], subDetailData, ActionMode.RunEnd));
                    }

                    // Follow-up details are also indexed in the shared FollowUp list, and
                    // m_FollowupIndex records their position there.
                    if (subDetailData.IsFollowUpSkill)
                    {
                        subDetailData.m_FollowupIndex = FollowUp.m_DetailList.Count;
                        FollowUp.m_DetailList.Add(subDetailData);
                    }
                }
                else if (trigger != null)
                {
                    headSubStep.AddToList(new Action(trigger, ActionMode.Trigger));
                }
            }
        }

        // Returns the first node's main detail, or null when the first node had no spell.
        return detailData;
    }

    /// <summary>
    /// Minimal one-skill setup with no spell. The detail holds only the actor, with a single
    /// zero-HP phase, and clips come straight from the skill's SkillAction with no combo lookup.
    /// </summary>
    public Skill_DetailData InitActionSingle(int actorIndex, int skillID)
    {
        Skill_DetailData detailData = new Skill_DetailData(null);
        AddToDetailList(detailData);

        Skill_HeroDetailData heroDetail = new Skill_HeroDetailData();
        heroDetail.heroIndex = actorIndex;
        heroDetail.SetHPs(0, 0, 0, null);
        detailData.m_HeroDetails.Add(heroDetail);

        detailData.m_SkillStep = this;
        detailData.UpdateIndexList();

        // SetSkillInfo runs after the actor detail is added, because its power-camera check reads
        // AttackerIndex.
        tbl_SkillInfo skillInfo = GameData.FindSkillInfo(skillID);
        detailData.SetSkillInfo(skillInfo);

        if (skillInfo.SkillAction[0] > 0)
        {
            AddToList(new Action(skillInfo.SkillAction[0], detailData, ActionMode.RunStart));
        }
        if (skillInfo.SkillAction[1] > 0)
        {
            AddToList(new Action(skillInfo.SkillAction[1], detailData, ActionMode.Attack));
        }
        if (skillInfo.SkillAction[2] > 0)
        {
            AddToList(new Action(skillInfo.SkillAction[2], detailData, ActionMode.Service));
        }
        if (skillInfo.SkillAction[3] > 0)
        {
            AddToList(new Action(skillInfo.SkillAction[3], detailData, ActionMode.RunEnd));
        }

        return detailData;
    }

    /// <summary>
    /// Builds a synthetic sequence from IDs. The actor hits every target index, and each target
    /// gets the given damage type and HP 100 with no change, split over the skill's attack phases.
    /// A counter-attack is added when fightbackSkillID is not -1.
    /// </summary>
    public Skill_DetailData InitActionTest(int actorIndex, int skillID, List<int> targetIndexes, DamageTypeEnum targetsDamageType, int fightbackSkillID)
    {
        tbl_SkillInfo skillInfo = GameData.FindSkillInfo(skillID);
        // SetSkillInfo runs here before any hero detail exists, so AttackerIndex is -1 during its
        // power-camera check. m_PowerCamera is then forced to false anyway.
        Skill_DetailData skill_Detail = new Skill_DetailData(null);
        skill_Detail.SetSkillInfo(skillInfo);
        skill_Detail.m_PowerCamera = false;

        AddToDetailList(skill_Detail);

        Skill_HeroDetailData skillStepData = new Skill_HeroDetailData();
        skillStepData.heroIndex = actorIndex;
        skillStepData.SetHPs(100, 0, 100, skillInfo.AttackPhase);
        skill_Detail.m_HeroDetails.Add(skillStepData);

        // Keeps only effects of type 100 or 101 and skips IDs that are not found. The same list
        // instance is shared by all targets.
        List<tbl_EffectInfo> effectList = new List<tbl_EffectInfo>();
        for (int i = 0; i < skillInfo.EffectTarget.Length; i++)
        {
            tbl_EffectInfo effectInfo = GameData.FindEffectInfo(skillInfo.EffectTarget[i]);
            if (effectInfo != null && (effectInfo.EffectType == 100 || effectInfo.EffectType == 101))
            {
                effectList.Add(effectInfo);
            }
        }

        int count = targetIndexes.Count;
        for (int i = 0; i < count; i++)
        {
            Skill_HeroDetailData skillStepData2 = new Skill_HeroDetailData();
            skillStepData2.heroIndex = targetIndexes[i];
            skillStepData2.damageType = (int)targetsDamageType;
            skillStepData2.SetHPs(100, 0, 100, skillInfo.AttackPhase);
            skillStepData2.Effects = effectList;

            skill_Detail.m_HeroDetails.Add(skillStepData2);
        }

        skill_Detail.m_SkillStep = this;
        skill_Detail.UpdateIndexList();

        if (skillInfo.SkillAction[0] > 0)
        {
            AddToList(new Action(skillInfo.SkillAction[0], skill_Detail, ActionMode.RunStart));
        }
        if (skillInfo.SkillAction[1] > 0)
        {
            AddToList(new Action(skillInfo.SkillAction[1], skill_Detail, ActionMode.Attack));
        }
        if (skillInfo.SkillAction[2] > 0)
        {
            AddToList(new Action(skillInfo.SkillAction[2], skill_Detail, ActionMode.Service));
        }

        // The first target plays the counter-attack against the actor, and the actor's result is
        // Miss, so targetIndexes must not be empty here. Its actions sit between the main Service
        // and the main RunEnd, the same order InitAction uses for cooperation.
        if (fightbackSkillID != -1)
        {
            tbl_SkillInfo fightbackSkillInfo = GameData.FindSkillInfo(fightbackSkillID);
            Skill_DetailData fightback_Detail = new Skill_DetailData(null);
            fightback_Detail.SetSkillInfo(fightbackSkillInfo);
            fightback_Detail.m_PowerCamera = false;
            AddToDetailList(fightback_Detail);

            Skill_HeroDetailData fightbackSkillStepData = new Skill_HeroDetailData();
            fightbackSkillStepData.heroIndex = targetIndexes[0];
            fightbackSkillStepData.SetHPs(100, 0, 100, fightbackSkillInfo.AttackPhase);
            fightback_Detail.m_HeroDetails.Add(fightbackSkillStepData);

            Skill_HeroDetailData fightbackSkillStepData2 = new Skill_HeroDetailData();
            fightbackSkillStepData2.heroIndex = actorIndex;
            fightbackSkillStepData2.damageType = (int)DamageTypeEnum.Miss;
            fightbackSkillStepData2.SetHPs(100, 0, 100, fightbackSkillInfo.AttackPhase);
            fightback_Detail.m_HeroDetails.Add(fightbackSkillStepData2);

            fightback_Detail.m_SkillStep = this;
            fightback_Detail.UpdateIndexList();

            if (fightbackSkillInfo.SkillAction[0] > 0)
            {
                AddToList(new Action(fightbackSkillInfo.SkillAction[0], fightback_Detail, ActionMode.RunStart));
            }
            if (fightbackSkillInfo.SkillAction[1] > 0)
            {
                AddToList(new Action(fightbackSkillInfo.SkillAction[1], fightback_Detail, ActionMode.Attack));
            }
            if (fightbackSkillInfo.SkillAction[2] > 0)
            {
                AddToList(new Action(fightbackSkillInfo.SkillAction[2], fightback_Detail, ActionMode.Service));
            }
            if (fightbackSkillInfo.SkillAction[3] > 0)
            {
                AddToList(new Action(fightbackSkillInfo.SkillAction[3], fightback_Detail, ActionMode.RunEnd));
            }
        }

        // The main RunEnd is queued last so it closes the whole sequence after any counter-attack.
        if (skillInfo.SkillAction[3] > 0)
        {
            AddToList(new Action(skillInfo.SkillAction[3], skill_Detail, ActionMode.RunEnd));
        }

        return skill_Detail;
    }

    /// <summary>
    /// Walks up ParentStep to the root, because only the root's detail list is filled.
    /// </summary>
    public int DetailCount
    {
        get
        {
            SkillStep mainStep = this;
            while (mainStep.ParentStep != null)
            {
                mainStep = mainStep.ParentStep;
            }
            return mainStep.m_DetailList.Count;
        }
    }

    /// <summary>
    /// Counts this step's own actions plus those of every sub-step, recursively.
    /// </summary>
    public int ActionCount
    {
        get
        {
            int count = m_ActionList.Count;
            for (int i = 0; i < SubStepList.Count; i++)
            {
                count += SubStepList[i].ActionCount;
            }
            return count;
        }
    }

    /// <summary>
    /// Takes from this step's own list only; sub-step actions are reached through SubStepList.
    /// Passing false peeks without removing. Returns null when the list is empty.
    /// </summary>
    public Action TakeNextAction(bool remove = true)
    {
        if (m_ActionList.Count == 0)
        {
            return null;
        }

        Action action = m_ActionList[0];
        if (remove)
        {
            m_ActionList.RemoveAt(0);
        }
        return action;
    }

    /// <summary>
    /// 持っているアクションリストにあるかチェック
    /// </summary>
    /// <returns>指定のアクションがあったかどうか</returns>
    public bool FindAction(ActionMode mode)
    {
        // Checks this step's own actions first, then each sub-step depth-first, and returns at the
        // first match.
        for (int i = 0; i < m_ActionList.Count; ++i)
        {
            if (m_ActionList[i].Mode == mode)
            {
                return true;
            }
        }
        for (int i = 0; i < SubStepList.Count; ++i)
        {
            if (SubStepList[i].FindAction(mode))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Actions in play order. TakeNextAction consumes them from the front.
    /// </summary>
    List<Action> m_ActionList = new List<Action>();
    /// <summary>
    /// Filled only on the root step, including details whose actions sit on sub-steps.
    /// </summary>
    List<Skill_DetailData> m_DetailList = new List<Skill_DetailData>();
    BattleNode m_BattleNode;
    StepUnique m_Unique;   //!< 排他情報
    /// <summary>
    /// Null on the root and set on sub-steps created in InitAction.
    /// </summary>
    public SkillStep ParentStep;
    /// <summary>
    /// Child steps in node order, one for each node split off in InitAction.
    /// </summary>
    public List<SkillStep> SubStepList = new List<SkillStep>();
}

/// <summary>
/// Presentation data for one use of a skill: attacker and target hero details, target and hide
/// index lists, the power camera choice, and objects spawned during playback.
/// </summary>
public class Skill_DetailData
{
    public Skill_DetailData(BattleSpell spell)
    {
        m_Spell = spell;
        // Each instance takes the next value of a static counter, so IDs rise with each
        // construction; nothing here resets the counter.
        m_GenID = s_GenID++;
    }

    static int s_GenID = 0;
    public int m_GenID;
    /// <summary>
    /// Collects the names of buffs added to every hero detail and maps each name to its
    /// abnormal-state ID. Names with no matching entry are dropped and duplicates are kept.
    /// AddBuffs is non-null only while a hero detail is on phase 0.
    /// </summary>
    public List<int> AbnormalStateList
    {
        get
        {
            List<string> nameList = new List<string>();
            for (int i = 0; i < m_HeroDetails.Count; ++i)
            {
                nameList.AddRange(BattleDisp_Util.ConvBuffToName(m_HeroDetails[i].AddBuffs));
            }
            List<int> idList = new List<int>();
            for (int i = 0; i < nameList.Count; ++i)
            {
                tbl_AbnormalStateInfo abnormalStateInfo = GameData.GetAbnormalStateInfo(nameList[i]);
                if (abnormalStateInfo != null)
                {
                    idList.Add(abnormalStateInfo.ID);
                }
            }
            return idList;
        }
    }
    /// <summary>
    /// The level defaults to -1 when not given.
    /// </summary>
    public void SetSkillInfo(tbl_SkillInfo info, int level = -1)
    {
        m_SkillInfo = info;
        m_SkillLevel = level;

        bool forceFlag = false;
        if (Battle_Manager.DispManager != null && Battle_Manager.DispManager.CourseStage)
        {
            forceFlag = true;
        }

        // Power camera is considered only when SkillPlus is not the literal text "null". A course
        // stage skips the roll; otherwise Range(0,100) > 40 passes for 41 to 99, which is 59 of
        // 100 values. IsSkillPowerCamera for the attacker then has the final say. Nothing here
        // sets m_PowerCamera back to false, so once true it stays true across later calls.
        if (m_SkillInfo.SkillPlus != "null")
        {
            if (forceFlag || Random.Range(0, 100) > 40)
            {
                if (BattleDisp_Util.IsSkillPowerCamera(AttackerIndex))
                {
                    m_PowerCamera = true;
                }
            }
        }
    }

    /// <summary>
    /// The team list is built only when there are at least two targets, using the first target's
    /// team. With fewer targets it is null, which turns HandleTargetTeamList into a no-op.
    /// </summary>
    public void UpdateIndexList()
    {
        m_HideIndexList = BattleDisp_Util.GetHideIndexList(this);
        m_TargetIndexList = BattleDisp_Util.GetTargetIndexList(this);
        m_TargetTeamIndexList = (m_TargetIndexList.Count >= 2) ? BattleDisp_Util.GetTeamIndexList(m_TargetIndexList[0], true) : null;
    }

    /// <summary>
    /// Toggles the hidden heroes only while super-skill play is active for the attacker. Null slots
    /// in heroDatas are skipped.
    /// </summary>
    public void HandleHideList(BattleDisp_HeroData[] heroDatas, bool activeFlag)
    {
        if (m_HideIndexList != null)
        {
            if (BattleDisp_Util.IsSuperSkillPlay(AttackerIndex))
            {
                for (int i = 0; i < m_HideIndexList.Count; ++i)
                {
                    int index = m_HideIndexList[i];
                    if (heroDatas[index] != null)
                    {
                        heroDatas[index].SetActive(activeFlag);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks each target as being hit or not, skipping null slots. Does nothing until
    /// UpdateIndexList has filled the list.
    /// </summary>
    public void HandleTargetList(BattleDisp_HeroData[] heroDatas, bool hitFlag)
    {
        if (m_TargetIndexList != null)
        {
            for (int i = 0; i < m_TargetIndexList.Count; ++i)
            {
                int index = m_TargetIndexList[i];
                if (heroDatas[index] != null)
                {
                    heroDatas[index].IsHitting = hitFlag;
                }
            }
        }
    }

    /// <summary>
    /// Acts only when the team list exists, which needs two or more targets. It switches ground
    /// point kind 14 for each team index below 6, then ground point kind 13 under each target.
    /// </summary>
    public void HandleTargetTeamList(bool activeFlag)
    {
        if (m_TargetTeamIndexList != null)
        {
            for (int i = 0; i < m_TargetTeamIndexList.Count; ++i)
            {
                int index = m_TargetTeamIndexList[i];
                if (index < 6)
                {
                    Battle_Manager.ObjectManager.GetGroundPoint(index, 14).gameObject.SetActive(activeFlag);
                }
            }
            if (m_TargetIndexList != null)
            {
                for (int i = 0; i < m_TargetIndexList.Count; ++i)
                {
                    int index = m_TargetIndexList[i];
                    Battle_Manager.ObjectManager.GetGroundPoint(index, 13).gameObject.SetActive(activeFlag);
                }
            }
        }
    }

    /// <summary>
    /// The first entry is the attacker, as read by AttackerIndex and IsOwnSuperSkill; the rest are
    /// targets in the order they were built.
    /// </summary>
    public List<Skill_HeroDetailData> m_HeroDetails = new List<Skill_HeroDetailData>();

    public BattleSpell m_Spell;
    public tbl_SkillInfo m_SkillInfo;
    public int m_SkillLevel = -1;
    public bool m_PowerCamera;
    /// <summary>
    /// Position in the shared FollowUp list, or -1 when the detail is not registered there.
    /// </summary>
    public int m_FollowupIndex = -1;

    /// <summary>
    /// Returns -1 when there are no hero details or the first entry is null.
    /// </summary>
    public int AttackerIndex
    {
        get
        {
            if (m_HeroDetails.Count <= 0 || m_HeroDetails[0] == null)
            {
                return -1;
            }
            return m_HeroDetails[0].heroIndex;
        }
    }

    public List<int> HideIndexList
    {
        get
        {
            return m_HideIndexList;
        }
        set
        {
            m_HideIndexList = value;
        }
    }

    public List<int> TargetIndexList
    {
        get
        {
            return m_TargetIndexList;
        }
        set
        {
            m_TargetIndexList = value;
        }
    }

    public List<int> TargetTeamIndexList
    {
        get
        {
            return m_TargetTeamIndexList;
        }
        set
        {
            m_TargetTeamIndexList = value;
        }
    }

    public int RefCount
    {
        get
        {
            return m_RefCount;
        }
        set
        {
            m_RefCount = value;
        }
    }

    public int StepDetailIndex
    {
        get
        {
            return m_StepDetailIndex;
        }
        set
        {
            m_StepDetailIndex = value;
        }
    }

    public FlightTypeEnum FlightType
    {
        get
        {
            return m_FlightType;
        }
        set
        {
            m_FlightType = value;
        }
    }

    public bool IsNormalSkill
    {
        get
        {
            return m_SkillInfo.SkillType == (int)SkillType.SKILL_TYPE_NORMAL;
        }
    }

    public bool IsFightBackSkill
    {
        get
        {
            return m_SkillInfo.SkillType == (int)SkillType.SKILL_TYPE_FIGHTBACK;
        }
    }

    public bool IsFollowUpSkill
    {
        get
        {
            return m_SkillInfo.SkillType == (int)SkillType.SKILL_TYPE_FOLLOWUP;
        }
    }

    public bool IsTriggerUpSkill
    {
        get
        {
            return m_SkillInfo.SkillType == (int)SkillType.SKILL_TYPE_TRIGGER;
        }
    }

    public bool IsSuperSkill
    {
        get
        {
            return m_SkillInfo.SkillType == (int)SkillType.SKILL_TYPE_SUPER || m_SkillInfo.SkillType == (int)SkillType.SKILL_TYPE_CHANGEMODEL;
        }
    }

    public bool IsBurstSkill
    {
        get
        {
            return m_SkillInfo.SkillType == (int)SkillType.SKILL_TYPE_BURST;
        }
    }

    public bool IsAutoSkill
    {
        get
        {
            return m_SkillInfo.SkillType == (int)SkillType.SKILL_TYPE_AUTO;
        }
    }

    public bool IsChangeModelSkill
    {
        get
        {
            return m_SkillInfo.SkillType == (int)SkillType.SKILL_TYPE_CHANGEMODEL;
        }
    }

    public bool IsInterrupt
    {
        get
        {
            return m_SkillInfo.Interrupt == (int)InterruptEnum.Interrupt;
        }
    }

    /// <summary>
    /// True when the attacker index is below DEFTEAM and the skill is a super or change-model
    /// skill. It reads the first entry directly, so at least one hero detail is needed.
    /// </summary>
    public bool IsOwnSuperSkill
    {
        get
        {
            return m_HeroDetails[0].heroIndex < BattleMain.DEFTEAM && IsSuperSkill;
        }
    }

    public bool IsContainsObject(int number)
    {
        return m_DynamicObjects.ContainsKey(number);
    }

    public Transform GetDynamicObject(int number)
    {
        if (m_DynamicObjects.ContainsKey(number))
        {
            return m_DynamicObjects[number];
        }
        return null;
    }

    /// <summary>
    /// Duplicates are rejected: the existing transform is kept and false is returned.
    /// </summary>
    public bool AddDynamicObject(int number, Transform tf)
    {
        if (m_DynamicObjects.ContainsKey(number))
        {
            return false;
        }
        m_DynamicObjects.Add(number, tf);
        return true;
    }

    public bool RemoveDynamicObject(int number)
    {
        return m_DynamicObjects.Remove(number);
    }

    /// <summary>
    /// Destroys the GameObject of each tracked transform that is still alive, then empties the map.
    /// Unity's overloaded equality treats destroyed objects as null, so they are skipped.
    /// </summary>
    public void ClearDynamicObjects()
    {
        foreach (var pair in m_DynamicObjects)
        {
            if (pair.Value != null && pair.Value.gameObject != null)
            {
                Object.Destroy(pair.Value.gameObject);
            }
        }
        m_DynamicObjects.Clear();
    }

    int m_StepDetailIndex;   //!< SkillStepのindex
    public SkillData m_SkillData;   //!< ダメージ演出用データ
    int m_RefCount;  //!< 参照したアクションの数
    public SkillStep m_SkillStep;
    List<int> m_HideIndexList;   //!< 演出中に消すキャラクターのインデクスリスト
    List<int> m_TargetIndexList;   //!< ダメージ演出リスト
    List<int> m_TargetTeamIndexList;   //!< チームリスト
    FlightTypeEnum m_FlightType = FlightTypeEnum.Uninit;
    Dictionary<int, Transform> m_DynamicObjects = new Dictionary<int, Transform>();
}

/// <summary>
/// One hero's part in a skill: the HP change split by attack phase, with stepIndex selecting the
/// current phase.
/// </summary>
public class Skill_HeroDetailData
{
    public BattleTarget hero;  //!< キャラクター
    public int heroIndex;  //!< キャラクターインデックス
    int[] deltaHPs;  //!< キャラクターのHP変化値
    int[] curHPs;  //!< キャラクターの変化後のHP

    int curShield;

    // ------------------------------------------------------------
    // フェーズ中のどのターゲットかを判別する用の変数

    int stepIndex;

    // ------------------------------------------------------------
    // ダメージタイプ

    public int damageType;  //!< ダメージタイプ
    /// <summary>
    /// Bit flags. The DamageTypeXX getter strips Hit_Separate from phase 1 onward, so that flag
    /// appears only on the first phase.
    /// </summary>
    int m_DamageTypeXX;

    public int DamageTypeXX
    {
        get
        {
            int typeXX = m_DamageTypeXX;

            if (stepIndex > 0)
            {
                typeXX &= (~(int)DamageTypeEnum.Hit_Separate);
            }

            return typeXX;
        }
        set
        {
            m_DamageTypeXX = value;
        }
    }

    // ------------------------------------------------------------
    // エフェクト

    List<tbl_EffectInfo> effectList;

    /// <summary>
    /// Effects are reported only on phase 0, so they are applied once per skill and not once per
    /// phase. Later phases read null.
    /// </summary>
    public List<tbl_EffectInfo> Effects
    {
        get
        {
            return (stepIndex == 0) ? effectList : null;
        }
        set
        {
            effectList = value;
        }
    }

    // ------------------------------------------------------------

    public List<BattleBuff> AddBuffs
    {
        // Like Effects, buff additions and removals are visible only on phase 0 and read as null
        // afterwards.
        get
        {
            return (stepIndex == 0) ? hero.Buffs : null;
        }
    }

    public List<BattleBuff> RemoveBuffs
    {
        get
        {
            return (stepIndex == 0) ? hero.RemoveBuffs : null;
        }
    }

    /// <summary>
    /// Uses the current phase's HP, so a hero reads as dead only from the phase where HP reaches
    /// zero.
    /// </summary>
    public bool IsDeath
    {
        get
        {
            return CurHP <= 0;
        }
    }

    public int CurSP
    {
        get
        {
            return hero.CurSP;
        }
    }

    public int MaxHP
    {
        get
        {
            return hero.MaxHP;
        }
    }

    /// <summary>
    /// Both getters index the current phase, so SetHPs must have built the arrays first.
    /// </summary>
    public int DeltaHP
    {
        get
        {
            return deltaHPs[stepIndex];
        }
    }

    public int CurHP
    {
        get
        {
            return curHPs[stepIndex];
        }
    }

    public int CurShield
    {
        set
        {
            curShield = value;
        }
        get
        {
            return curShield;
        }
    }

    public int StepIndex
    {
        get
        {
            return stepIndex;
        }
    }

    /// <summary>
    /// Advances the phase and clamps at the last one. Returns true only on a call that would step
    /// past the end. With three phases, 0→1 returns false, 1→2 returns false, and the next call
    /// stays on 2 and returns true. With a single phase the first call returns true.
    /// </summary>
    public bool NextStep()
    {
        ++stepIndex;
        if (stepIndex >= deltaHPs.Length)
        {
            stepIndex = deltaHPs.Length - 1;
            return true;
        }
        return false;
    }

    /// <summary>
    /// フェーズの割り振りを行う (エフィル様特別処理)
    /// </summary>
    /// <param name="curHP">派生元のHP</param>
    /// <param name="deltaHP">派生元のHPの差分</param>
    /// <param name="endHP">派生先のHP</param>
    /// <param name="phases">フェイズの割り振り</param>
    public void SetHPs(int curHP, int deltaHP, int endHP, int[] phases)
    {
        // With no phases there is one phase, and both arrays hold curHP. deltaHP and endHP are not
        // used on this path.
        if (phases == null)
        {
            deltaHPs = new int[] { curHP };
            curHPs = new int[] { curHP };
        }
        else
        {
            int phaseMax = phases.Length;
            deltaHPs = new int[phaseMax];
            curHPs = new int[phaseMax];
            int index = curHP;
            for (int i = 0; i < phaseMax; ++i)
            {
                // Each phase gets its percentage share of deltaHP, truncated toward zero, but any
                // nonzero share is at least 1 in size. For example, deltaHP -1 with phases {50,50}
                // gives -0.5, which truncates to 0 and is then raised to -1 in each phase.
                float f = (float)deltaHP * (float)phases[i] / 100.0f;
                if (f > 0.0f)
                {
                    deltaHPs[i] = Mathf.Max(1, (int)f);
                }
                else if (f < 0.0f)
                {
                    deltaHPs[i] = Mathf.Min(-1, (int)f);  //!< 回復量が0の時に1にならないように注意
                }
                else
                {
                    deltaHPs[i] = 0;
                }
                // The running total starts from curHP, and the last phase takes endHP outright so
                // rounding never leaves a gap. For example, curHP 100, deltaHP -10, endHP 90 and
                // phases {33,33,34} give deltas -3, -3, -3 and HPs 97, 94, then 90.
                index += deltaHPs[i];

                if (i == phaseMax - 1)
                {
                    curHPs[i] = endHP;
                }
                else
                {
                    curHPs[i] = index;
                }
            }
        }
    }
}
