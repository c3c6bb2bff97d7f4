/*
 * Runs a list of child actions one after another. Start resets the cursor and starts every child
 * with this transform. The first Step only selects and restarts child 0. Later Steps either step
 * the running child or, once it is done, move to and start the next, so each hand-over takes one
 * Step in which no child is stepped.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 连续动作
/// </summary>
public class ActionSequence : ActionBase
{
    /// <summary>
    /// -1 means no child is selected yet; otherwise this is the index of the running child.
    /// </summary>
    private int  m_LastIndex = -1;

    private List<ActionBase> m_Actions = new List<ActionBase>();


    public ActionSequence(params ActionBase[] actions)
    {
        for (int i = 0; i < actions.Length; i++ )
        {
            m_Actions.Add(actions[i]);
        }
    }

    /// <summary>
    /// 添加动作
    /// </summary>
    public void AddActions(params ActionBase[] actions)
    {
        for (int i = 0; i < actions.Length; i++)
        {
            // A child added after a transform is set is started at once, because Start has already
            // run for the earlier children.
            if (transform != null)
            {
                actions[i].transform = transform;
                actions[i].Start();
            }
            m_Actions.Add(actions[i]);
        }
    }

    #region implements BaseAction
    public override void Start()
    {
        m_LastIndex = -1;
        for (int i = 0; i < m_Actions.Count; i++ )
        {
            m_Actions[i].transform = transform;
            m_Actions[i].Start();
        }
    }

    public override void Step(float dt)
    {
        if (m_LastIndex == -1)
        {
            if (m_Actions.Count > 0)
            {
                m_LastIndex = 0;
                m_Actions[0].Start();
            }
        }
        else
        {
            if (!m_Actions[m_LastIndex].IsDone())
            {
                m_Actions[m_LastIndex].isFixedUpdate = isFixedUpdate;
                m_Actions[m_LastIndex].Step(dt);
            }
            else
            {
                if (m_LastIndex < m_Actions.Count - 1)
                {
                    m_LastIndex++;
                    m_Actions[m_LastIndex].Start();
                }
            }
        }
    }

    /// <summary>
    /// Done only when every child reports done; an empty list counts as done.
    /// </summary>
    public override bool IsDone()
    {
        for (int i = 0; i < m_Actions.Count; i++)
        {
            if (!m_Actions[i].IsDone())
                return false;
        }
        return true;
    }
    #endregion
}
