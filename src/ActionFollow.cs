/*
 * Moves the object toward the midpoint of two targets plus an offset. Each fixed step blends its
 * current position toward that point by elapsed fixed time over smoothTime, not by the ratio
 * passed in.
 */
using UnityEngine;

public class ActionFollow : ActionInterval
{
    private Transform   m_Target1;
    private Transform   m_Target2;
    private Vector3     m_Offset;
    private float       m_SmoothTime;

    public ActionFollow( float duration, float smoothTime, Transform target1, Transform target2, Vector3 offset )
    : base( duration )
    {
        m_Target1 = target1;
        m_Target2 = target2;
        m_Offset  = offset;
        
        m_SmoothTime = smoothTime;
    }

    public override void FixedUpdate(float ratio)
    {
        Vector3 pos = transform.position;
        
        // If either target is null, pos stays the current position, so the blend leaves the object
        // where it is.
        if( m_Target1 != null && m_Target2 != null)
            pos = (m_Target1.transform.position + m_Target2.transform.position)/2 + m_Offset;
        
        // With smoothTime 0.5 and 0.25 elapsed this gives 0.5, a halfway step.
        ratio = Mathf.Clamp01( m_ElapsedFixed / m_SmoothTime );
        transform.position = transform.position * (1 - ratio) + pos * ratio;
    }
}
