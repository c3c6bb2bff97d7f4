/*
 * Wraps one of three delegate kinds as an action that fires once. Step invokes whichever callbacks
 * were set and then marks itself done, so later Steps do nothing until Start clears the flag. The
 * object overload passes the stored object, or the owning transform's GameObject when none was
 * given.
 */
using UnityEngine;
public class ActionCallback : ActionBase
{
    private Action_Callback  m_Callback = null;
    private Action_CallbackI m_CallbackI = null;
    private Action_CallbackO m_CallbackO = null;
    private bool m_IsDone = false;

    private Object m_Object = null;
    private int m_Index = -1;

    public ActionCallback(Action_Callback callback)
    {
        m_Callback = callback;
    }

    public ActionCallback(Action_CallbackI callback, int index)
    {
        m_CallbackI = callback;
        m_Index = index;
    }

    public ActionCallback(Action_CallbackO callback, Object obj = null)
    {
        m_CallbackO = callback;
        m_Object = obj;
    }

    #region override ActionBase
    public override void Start()
    {
        m_IsDone = false;
    }

    public override void Step(float dt)
    {
        if (!m_IsDone)
        {
            if (m_Callback != null)
            {
                m_Callback();
            }
            if (m_CallbackI != null)
            {
                m_CallbackI(m_Index);
            }
            if (m_CallbackO != null)
            {
                // With no object given, transform must already be assigned before this Step runs.
                m_CallbackO(m_Object != null ? m_Object : transform.gameObject);
            }
            m_IsDone = true;
        }
    }

    public override bool IsDone()
    {
        return m_IsDone;
    }
    #endregion
}
