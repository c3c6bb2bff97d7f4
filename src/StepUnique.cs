/*
 * Identifies one battle step with an id that rises with each construction, and gates the step's
 * progress with named lock keys plus a separate assist counter. The step counts as locked while
 * any key is outstanding.
 */
using System;using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StepUnique
{
    private static int s_GenID = 0;
    public bool m_IsBreak;
    public bool m_IsFast;
    public int m_LockAssist;
    public int m_ID = 0;
    public int m_Combo;
    public int m_DamageAll;

    private int m_Index = 0;
    private Dictionary<int, string> m_KeyMap = new Dictionary<int, string>();
    public BattleFollowUp m_FollowUp = new BattleFollowUp();

    public class BattleFollowUp
    {
        public bool m_StartFlag;
        public GameObject m_EffectObj;
        public List<Skill_DetailData> m_DetailList = new List<Skill_DetailData>();
    }

    public StepUnique()
    {
        s_GenID++;
        m_ID = s_GenID;
    }

    public bool IsLock(int cmp = 0)
    {
        return m_KeyMap.Count > cmp;
    }

    /// <summary>
    /// Keys come from an index that only increases, so a released key is never handed out again;
    /// the comment is kept only as the map value.
    /// </summary>
    public int LockRetain(string comment)
    {
        m_Index++;
        m_KeyMap[m_Index] = comment;

        return m_Index;
    }

    public void LockRelease(int key)
    {
        // Releasing an unknown or already released key logs an error and leaves the map unchanged.
        if (m_KeyMap.ContainsKey(key)) {
            m_KeyMap.Remove(key);
        } else {
            UnityEngine.Debug.LogError("LockRelease " + key + " failed");
        }
    }

    public int LockCount()
    {
        return m_KeyMap.Count;
    }

    public bool IsLockAssist(int cmp = 0)
    {
        return m_LockAssist > cmp;
    }

    public void LockAssistRetain()
    {
        m_LockAssist++;
    }

    public void LockAssistRelease()
    {
        m_LockAssist--;
    }
}
