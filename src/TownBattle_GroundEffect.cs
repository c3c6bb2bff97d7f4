/*
 * Switches on a particle effect that matches the ground under a moving character, about every
 * tenth of a second, and switches the other cached effects off. Update throttles the checks.
 * CheckGround raycasts down onto the "GroundType" layer and uses the hit collider's object name as
 * the ground type. m_GroundEffects caches one particle system per ground type; each is loaded once
 * through ResourceMgr and parented under this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class TownBattle_GroundEffect : MonoBehaviour
{
    /// <summary>
    /// Returns the component already on go, or adds one, so repeated calls never stack duplicates.
    /// </summary>
    public static TownBattle_GroundEffect EnableCheckGround(GameObject go)
    {
        TownBattle_GroundEffect groundEffect = go.GetComponent<TownBattle_GroundEffect>();
        if (groundEffect == null)
        {
            groundEffect = go.AddComponent<TownBattle_GroundEffect>();
        }
        return groundEffect;
    }

    void Start()
    {
        m_OldPos = this.transform.position;
    }

    void Update()
    {
        // On low graphics, or while the world boss reports ghost mode, no check runs, so effects
        // that are already emitting stay as they are.
        if (GameSetting.GraphicsType == GraphicsTypeEnum.Low || UI_WorldBoss.WorldBossIsGhost())
        {
            return;
        }
        m_Timer += Time.deltaTime;
        // Fires once the accumulated time passes 0.1 s; resetting to zero drops the overshoot.
        if (m_Timer > 0.1f)
        {
            m_Timer = 0.0f;
            CheckGround();
        }
    }

    private float m_Timer = 0.0f;
    private Vector3 m_OldPos;

    private Dictionary<string, ParticleSystem> m_GroundEffects = new Dictionary<string, ParticleSystem>();
    void CheckGround()
    {
        ParticleSystem currentGround = null;
        Vector3 pos = this.transform.position;
        Vector3 pos2 = pos - m_OldPos;
        // m_OldPos only moves once the character has travelled more than 0.1 units, so slow steps
        // add up across checks. When standing still, or when the raycast misses, currentGround
        // stays null and the loop below turns every effect off.
        if (pos2.magnitude > 0.1f)
        {
            RaycastHit hitInfo;
            if (Physics.Raycast(this.transform.position, new Vector3(0, -1.0f, 0), out hitInfo, Mathf.Infinity, 1 << LayerMask.NameToLayer("GroundType")))
            {
                string typeName = hitInfo.collider.gameObject.name;
                if (!m_GroundEffects.ContainsKey(typeName))
                {
                    string prefabPath = string.Empty;
                    tbl_GroundEffect ge = GameData.FindGroundEffect(typeName);
                    if (ge != null)
                    {
                        prefabPath = "Prefabs/Effects/" + ge.Effect;
                    }
                    // With no table row the key is never reserved, so the table is queried again
                    // on every later check over that ground.
                    if (prefabPath != string.Empty)
                    {
                        // Reserves the key with null so later checks on this ground do not start a
                        // second load while the bundle is loading.
                        m_GroundEffects[typeName] = currentGround;
                        List<string> resList = new List<string>() { prefabPath };
                        StartCoroutine(ResourceMgr.LoadResBundle(resList, () =>
                        {
                            GameObject effect = ResourceMgr.CreateGameObject(prefabPath);
                            effect.SetActive(false);
                            GlobalTools.AddChild(this.transform, effect.transform);
                            effect.SetActive(true);
                            currentGround = effect.GetComponentInChildren<ParticleSystem>();
                            if (currentGround != null)
                            {
                                m_GroundEffects[typeName] = currentGround;
                            }
                            else
                            {
                                // Without a ParticleSystem the reservation is dropped, so the next
                                // check over this ground loads the prefab again.
                                m_GroundEffects.Remove(typeName);
                            }
                        }));
                    }
                }
                else
                {
                    // Null while this ground's load is still pending, in which case nothing is
                    // enabled.
                    currentGround = m_GroundEffects[typeName];
                }
                if (currentGround != null)
                {
                    currentGround.enableEmission = true;
                }
            }
            m_OldPos = pos;
        }
        // Entries still reserved as null while loading are skipped here when emission is
        // switched off.
        foreach (var item in m_GroundEffects)
        {
            if (item.Value != null && item.Value != currentGround)
            {
                item.Value.enableEmission = false;
            }
        }
    }
}
