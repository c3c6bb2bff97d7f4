/*
 * Repeats an inner action endlessly. Each Step restarts the inner action once it reports done,
 * copies this action's update mode to it and steps it. IsDone always returns false, so a sequence
 * holding this action never moves past it.
 */
using UnityEngine;

/// <summary>
/// 循环动作
/// </summary>
public class ActionForever : ActionBase
{
    private ActionBase m_InnerAction = null;

    public ActionForever(ActionBase action)
    {
        m_InnerAction = action;
    }

    #region implements ActionBase
    public override void Start()
    {
        m_InnerAction.transform = transform;
        m_InnerAction.Start();
    }

    public override void Step(float dt)
    {
        if (m_InnerAction == null)
        {
            return;
        }

        if (m_InnerAction.IsDone())
        {
            m_InnerAction.Start();
        }
        m_InnerAction.isFixedUpdate = isFixedUpdate;
        m_InnerAction.Step(dt);
    }

    public override bool IsDone()
    {
        return false;
    }
    #endregion
}
