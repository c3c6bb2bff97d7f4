/*
 * Hides this object's renderer while the main camera's collider is inside its box, which Start
 * makes a trigger, and shows the renderer again when the camera leaves.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class Town_CheckCamera : MonoBehaviour
{
    void Start()
    {
        collider.isTrigger = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (Camera.main != null && other.collider.gameObject == Camera.main.gameObject)
        {
            renderer.enabled = false;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (Camera.main != null && other.collider.gameObject == Camera.main.gameObject)
        {
            renderer.enabled = true;
        }
    }
}
