/*
 * Tracks one skill action within a step. It holds the skill's data, the action and the previous
 * ActionStep, and keeps its own lock counter. Through StepLockRetain it can also hold a single
 * lock key on a SkillStep, which StepLockRelease gives back.
 */
using System;using System.Collections;
using UnityEngine;

public class ActionStep
{
    /// <summary>
    /// Key returned by SkillStep.LockRetain, or -1 when no step lock is held; a second
    /// StepLockRetain overwrites it, so only the latest key gets released.
    /// </summary>
    private int m_StepKey = -1;
    private int m_Value;
    private bool m_NextStarted = false;

    private SkillData m_SkillData;
    private ActionStep m_PreActionStep;
    private SkillStep.Action m_SkillAction;

    //------------------------------
    public ActionStep(SkillData skillData, SkillStep.Action skillAction, ActionStep preActionStep) {

        m_SkillData = skillData;
        m_SkillAction = skillAction;
        m_PreActionStep = preActionStep;
    }

    public void StepLockRetain(SkillStep step, string comment) {
        m_StepKey = step.LockRetain(comment);
    }

    public void StepLockRelease(SkillStep step) {
        if (m_StepKey != -1) {
            step.LockRelease(m_StepKey);
            m_StepKey = -1;
        }
    }

    public bool NextStarted {
        get { return m_NextStarted; }
        set { m_NextStarted = value; }
    }

    public bool IsLock() {
        return m_Value > 0;
    }

    public void LockRetain() {
        m_Value++;
    }

    public void LockRelease() {
        m_Value--;
    }

    public int LockCount() {
        return m_Value;
    }

    /// <summary>
    /// Linear scan returning the first action whose ActionNumber matches, or null when none does.
    /// </summary>
    public ActionData FindActionData(int actionNumber) {
        for (int i = 0; i < m_SkillData.ActionList.Count; ++i) {
            if (m_SkillData.ActionList[i].ActionNumber == actionNumber) {
                return m_SkillData.ActionList[i];
            }
        }
        return null;
    }

    public string SkillDataPath {
        get { return m_SkillData.Path; }
    }

    public ActionStep PreActionStep {
        get { return m_PreActionStep; }
    }

    public SkillStep.Action SkillAction {
        get { return m_SkillAction; }
    }
}
