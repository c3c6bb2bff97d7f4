/*
 * Pools battle effect instances per prefab path and plays particle effects on UI layers.
 * PreCreateGameObj instantiates an inactive effect under a shared root object, tags it with a
 * ResHelper holding its path and original scale, and can put it straight into the pool.
 * ApplyPrefab takes the oldest pooled instance or creates one, reparents it, activates it and
 * restarts its particles, while ReturnPrefab puts an instance back under the root, restores its
 * scale and deactivates it. ClearPool discards both the pool and the root, and the two coroutines
 * instantiate a particle prefab once its bundle loads and destroy it after a delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 与战斗特效相关的辅助类
/// </summary>
public class EffectHelper
{
    /// <summary>
    /// Maps a prefab path to its inactive, ready instances; ApplyPrefab takes from the front of
    /// each list and ReturnPrefab appends, so the instance that has waited longest is reused first.
    /// </summary>
    private static Dictionary<string, List<GameObject>> s_EffectPool = new Dictionary<string, List<GameObject>>();
    private static Transform s_EffectRoot = null;
    /// <summary>
    /// Finds or creates the root lazily and caches it; after ClearPool nulls the cache, the next
    /// access builds a fresh root.
    /// </summary>
    private static Transform EffectRoot
    {
        get
        {
            if (s_EffectRoot == null)
            {
                GameObject goEffectRoot = GameObject.Find("BattleEffectRoot");
                if (goEffectRoot == null)
                {
                    goEffectRoot = new GameObject();
                    goEffectRoot.name = "BattleEffectRoot";
                }

                s_EffectRoot = goEffectRoot.transform;
            }

            return s_EffectRoot;
        }
    }

    public static void ClearPool()
    {
        s_EffectPool.Clear();
        // Pooled instances sit under the root, so destroying it also destroys them; instances that
        // were handed out and reparented elsewhere are not destroyed here.
        if (s_EffectRoot != null)
        {
            GameObject.Destroy(s_EffectRoot.gameObject);
            s_EffectRoot = null;
        }
    }

    //预创建一个未激活的特效
    public static GameObject PreCreateGameObj(string prefabPath, bool useNow)
    {
        GameObject goEffect = ResourceMgr.CreateGameObject(prefabPath, null, false, false, true, false); //实例化特效
        if (goEffect == null)
        {
            return null;
        }

        //添加组件
        ResHelper component = goEffect.AddComponent<ResHelper>();
        // The stored path and scale let ReturnPrefab restore the instance's original scale after a
        // caller has rescaled it.
        component.m_PrefabPath = prefabPath;
        component.m_LocalScaleOrigin = goEffect.transform.localScale;
        goEffect.transform.parent = EffectRoot;

        goEffect.SetActive(false);

        // With useNow false the instance goes straight into the pool for later ApplyPrefab calls;
        // with true it is handed to the caller, still inactive.
        if (!useNow)
        {
            ReturnPrefab(prefabPath, goEffect);
        }

        return goEffect;
    }

    public static GameObject ApplyPrefab(string prefabPath, Transform parent = null, bool retainTF = false, bool fixTF = false)
    {
        GameObject effectObj = null; //特效实例
        if (s_EffectPool.ContainsKey(prefabPath))
        {
            List<GameObject> lstObjInPool = s_EffectPool[prefabPath];
            if (lstObjInPool.Count > 0)
            {
                effectObj = lstObjInPool[0];

                lstObjInPool.RemoveAt(0);
            }
        }

        if (effectObj == null) //没有则创建，有则从池中取一个
        {
            effectObj = PreCreateGameObj(prefabPath, true);
            if (effectObj == null)
            {
                return null;
            }
        }

        // With no parent the effect stays under the shared root.
        if (parent != null)
        {
            GlobalTools.AddChild(parent, effectObj.transform, retainTF, fixTF);
        }

        effectObj.SetActive(true);
        ParticleSystem[] particles = effectObj.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particles.Length; ++i)
        {
            // Simulating zero seconds with restart set resets reused particle systems, so a pooled
            // effect starts from the beginning rather than where it last stopped.
            particles[i].Simulate(0f, true, true);
            particles[i].Play(true);
        }

        return effectObj;
    }

    public static void ReturnPrefab(string prefabPath, GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        // The list is created on the first return, so a path that was never applied can still be
        // pooled.
        if (!s_EffectPool.ContainsKey(prefabPath))
        {
            s_EffectPool[prefabPath] = new List<GameObject>();
        }

        obj.transform.parent = EffectRoot;
        ResHelper resHelper = obj.GetComponent<ResHelper>();
        if (resHelper != null)
        {
            obj.transform.localScale = resHelper.m_LocalScaleOrigin;
        }

        obj.SetActive(false);
        s_EffectPool[prefabPath].Add(obj);
    }

    public static IEnumerator PlayParticle(string particlePath, UICommon.UILayerName layer, float duration, GameObject parent = null)
    {
        // The bundle must finish loading before CreateGameObject can instantiate from it.
        yield return UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(particlePath));

        GameObject particleObj = ResourceMgr.CreateGameObject(particlePath, null, false, false, true, false);
        if (parent != null)
        {
            // Setting transform.parent keeps the world position, so the prefab's local position is
            // saved and reapplied to keep the same offset under the new parent, at unit scale.
            Vector3 pos = particleObj.transform.localPosition;
            particleObj.transform.parent = parent.transform;
            particleObj.transform.localScale = new Vector3(1, 1, 1);
            particleObj.transform.localPosition = pos;
        }

        UICommon.SetLayerWithChild(particleObj, (int)layer);
        // A duration of zero or less leaves the object alive, and its owner must destroy it.
        if (duration > 0)
        {
            yield return new WaitForSeconds(duration);
            GameObject.Destroy(particleObj);
        }
    }

    public static IEnumerator MoveParticleBezier(string particlePath, UICommon.UILayerName layer, 
        Vector3 startPos, Vector3 endPos, Vector3 ctrl1, Vector3 ctrl2, float duration, GameObject parent = null)
    {
        yield return UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(particlePath));

        // Each control point is placed as a child of a pivot at the parent's origin, so ctrl1 and
        // ctrl2 are given in the parent's local space and read back below as world positions.
        GameObject particleCtrl1GameObject = new GameObject();
        particleCtrl1GameObject.transform.parent = parent.transform;
        particleCtrl1GameObject.transform.localPosition = Vector3.zero;

        GameObject ctrl1GameObject = new GameObject();
        ctrl1GameObject.transform.parent = particleCtrl1GameObject.transform;
        ctrl1GameObject.transform.localPosition = ctrl1;

        GameObject particleCtrl2GameObject = new GameObject();
        particleCtrl2GameObject.transform.parent = parent.transform;
        particleCtrl2GameObject.transform.localPosition = Vector3.zero;

        GameObject ctrl2GameObject = new GameObject();
        ctrl2GameObject.transform.parent = particleCtrl2GameObject.transform;
        ctrl2GameObject.transform.localPosition = ctrl2;

        // The control points are converted to world positions once, here, so moving the parent
        // afterwards does not change the curve.
        ActionBSplineTo actionBezierTo = new ActionBSplineTo(duration, ctrl1GameObject.transform.position, ctrl2GameObject.transform.position,endPos);

        GameObject particleObj = ResourceMgr.CreateGameObject(particlePath, null, false, false, true, false);
        particleObj.transform.parent = parent.transform;// 设置为子节点
        particleObj.transform.position = startPos;

        iAction.AddAction(particleObj, actionBezierTo);
        UICommon.SetLayerWithChild(particleObj, (int)layer);
        // Waits as long as the movement lasts, then destroys the two pivots (with their control
        // children) and the particle.
        yield return new WaitForSeconds(duration);

        // 节省资源
        GameObject.Destroy(particleCtrl1GameObject);
        GameObject.Destroy(particleCtrl2GameObject);
        GameObject.Destroy(particleObj);
    }
}
