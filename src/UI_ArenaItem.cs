/*
 * Keeps one shared arena item object in a static field: GetArenaItem creates it from the prefab on
 * first request, Awake and OnDestroy keep the field in step, and DestroyAll destroys it.
 */
using UnityEngine;

public class UI_ArenaItem : MonoBehaviour
{
    public static GameObject m_uiCreateRole;

    public UI_ArenaItem() { }

    void Awake()
    {
        m_uiCreateRole = transform.gameObject;
    }

    void Start() { }

    void OnDestroy()
    {
        m_uiCreateRole = null;
    }
    public static void DestroyAll()
    {
        if(m_uiCreateRole != null) GameObject.Destroy(m_uiCreateRole);
        m_uiCreateRole = null;
    }

    public static GameObject GetArenaItem()
    {
        if( m_uiCreateRole ==null) m_uiCreateRole = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/Arena/ArenaItem",null);
        return m_uiCreateRole;
    }
}
