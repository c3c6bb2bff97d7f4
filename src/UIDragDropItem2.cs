using UnityEngine;

// Marks a draggable interface object (hero slots of the formations, the expedition and gold-robbery
// maps): it keeps the place the object started from, where the drag handlers put it back, and its
// enabled flag tells whether the object may be dragged now.
public class UIDragDropItem2 : MonoBehaviour
{
    private Vector3 m_StartPos;

    void Awake()
    {
        m_StartPos = transform.localPosition;
    }

    public Vector3 GetStartPos()
    {
        return m_StartPos;
    }
}
