/*
 * Moves its object ten units along negative Z per second forever, and Start overrides the
 * serialized m_Speed.
 */
using UnityEngine;

public class Story_AnimMove : MonoBehaviour
{
    public Vector3 m_Speed = new Vector3(0, 0, 1);

    void Start()
    {
        m_Speed = new Vector3(0, 0, -10);
        iAction.AddAction(gameObject, new ActionForever(new ActionMoveBy(1f, m_Speed)));
    }
}
