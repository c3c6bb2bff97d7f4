/*
 * Queues a list of clip names on an object's legacy Animation component each time that component
 * is idle. The list therefore plays again whenever it finishes, for as long as fixed updates keep
 * arriving.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionPlayModelAnim : ActionInterval
{
    private GameObject      m_Obj = null;
    private List< string >  m_ActionList;

    public ActionPlayModelAnim( GameObject obj, List< string > actionList )
        : base( 0 )
    {
        m_Obj = obj;
        // obj must be non-null because it is dereferenced here. Automatic playback is turned off
        // so only the queued clips play.
        m_Obj.animation.playAutomatically = false;

        m_ActionList = actionList;
    }

    public override void FixedUpdate(float ratio)
    {
        if( m_Obj != null && !m_Obj.animation.isPlaying )
        {
            for( int i = 0; i < m_ActionList.Count; ++i )
            {
                // CompleteOthers makes each clip wait for the ones ahead of it, so the names play
                // in list order.
                m_Obj.animation.PlayQueued( m_ActionList[i], QueueMode.CompleteOthers );
                m_Obj.animation.wrapMode = WrapMode.Once;
            }
        }
    }
}
