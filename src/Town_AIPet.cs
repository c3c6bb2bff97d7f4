/*
 * Makes a pet follow a master NavMeshAgent around town with a small Idle/Wander/Follow state
 * machine. Init loads the pet model asynchronously; until it exists, SetState only records the
 * state and Update only checks the master. Idle and Wander each run a one-second coin-flip
 * coroutine that swaps between them. Update switches to Follow once the master is at least
 * m_FollowDist away, and back to Idle once the remaining path is shorter than that. The pet's
 * agent is configured lazily from the master's settings, so Init has to run before the agent is
 * first used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(NavMeshAgent))]
public class Town_AIPet : MonoBehaviour
{
    private NavMeshAgent m_Master;
    private NavMeshAgent m_NaviAgent;

    private State m_State = State.Idle;

    private Transform m_TransModel;

    /// <summary>
    /// Distance in world units at which the pet starts following and at which following ends.
    /// </summary>
    private float m_FollowDist = 3.0f;
    /// <summary>
    /// -1 before Init; Init loads a model only for IDs above zero.
    /// </summary>
    private int m_PetID = -1;

    /// <summary>
    /// When true, the pet ID is re-read each frame from HeroWrapper and the pet is rebuilt whenever
    /// it changes.
    /// </summary>
    private bool m_IsMasterPlayer = false;

    private NavMeshAgent NavAgent
    {
        get
        {
            if (m_NaviAgent == null)
            {
                m_NaviAgent = this.gameObject.GetComponent<NavMeshAgent>();
                m_NaviAgent.speed = 10.0f;                  // 速度
                m_NaviAgent.acceleration = 1000.0f;         // 加速度
                m_NaviAgent.angularSpeed = 3600.0f;         // 最大角速度
                m_NaviAgent.radius = 0.001f;                // 半径
                // Reads m_Master, so the first access to this property must come after Init.
                m_NaviAgent.stoppingDistance = m_Master.stoppingDistance * 2.0f;// 停止距离
                m_NaviAgent.avoidancePriority = 1;          // 避让优先级
                m_NaviAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance; // 避让障碍物类型
                m_NaviAgent.height = 0.7f;
            }
            return m_NaviAgent;
        }
    }

    public void Init(NavMeshAgent master, int petID, bool isMasterPlayer)
    {
        m_Master = master;
        m_IsMasterPlayer = isMasterPlayer;
        m_PetID = petID;
        // Re-initialising replaces the old model, e.g. when the player's leading pet changes.
        if (m_TransModel != null)
        {
            UnityEngine.Object.Destroy(m_TransModel.gameObject);
            m_TransModel = null;
        }
        if (m_PetID > 0)
        {
            int lookId = ResWrapper.GetLookID(m_PetID);
            // Uses the first resource path returned for the pet's look.
            string prefabPath = ModelHelper.GetResPath3D(lookId)[0];
            List<string> resList = new List<string>() { prefabPath};
            StartCoroutine(ResourceMgr.LoadResBundle(resList, () =>
            {
                GameObject go = ResourceMgr.CreateGameObject(prefabPath, this.transform);
                m_TransModel = go.transform;           
                // Doubles the prefab's scale and makes every clip loop before entering Idle, which
                // starts the stand animation.
                m_TransModel.transform.localScale *= 2.0f;

                foreach (AnimationState state in m_TransModel.animation)
                {
                    state.wrapMode = WrapMode.Loop;
                }
                SetState(State.Idle);
            }));
        }
    }

    void OnEnable()
    {
        SetState(State.Idle);
    }

    void Update()
    {
        if (m_Master == null)
        {
            // The pet does not outlive its master; the Follow coroutine repeats this check between
            // its waits.
            UnityEngine.Object.Destroy(this.gameObject);
            return;
        }
        if (m_IsMasterPlayer)
        {
            int petId = HeroWrapper.GetPetLeaderId();
            if (m_PetID != petId)
            {
                // Init destroys the old model first; while the new one loads, m_TransModel is null
                // and the state switch below is skipped.
                Init(m_Master, petId, m_IsMasterPlayer);
            }
        }


        if (m_TransModel != null)
        {
            switch (m_State)
            {
                case State.Idle:
                    UpdateRotation();

                    // 距离大于一定距离后开始跟随
                    if (Vector3.Distance(this.transform.position, m_Master.transform.position) >= m_FollowDist)
                    {
                        SetState(State.Follow);
                    }
                    break;
                case State.Wander:
                    // 距离大于一定距离后开始跟随
                    if (Vector3.Distance(this.transform.position, m_Master.transform.position) >= m_FollowDist)
                    {
                        SetState(State.Follow);
                    }
                    break;
                case State.Follow:
                    // Eases toward a faster master by closing 10% of the gap each frame, e.g. pet
                    // 5 and master 10 give 5.5, then 5.95. A slower master leaves the pet's speed
                    // unchanged.
                    if (m_Master.speed > NavAgent.speed)
                    {
                        NavAgent.speed = NavAgent.speed * 0.9f + m_Master.speed * 0.1f;
                    }
                    // Within 2 units of the end of the path the speed is forced to 2.
                    NavAgent.speed = NavAgent.remainingDistance > 2.0f ? NavAgent.speed : 2.0f;
                    // The pathPending check keeps a path that is still being computed, whose
                    // remainingDistance is not yet reliable, from ending Follow at once.
                    if (!NavAgent.pathPending && NavAgent.remainingDistance < m_FollowDist)
                    {
                        SetState(State.Idle);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Turns only around the vertical axis, covering 7 × deltaTime of the remaining angle per frame
    /// (about 12% at 60 fps); only Idle calls this.
    /// </summary>
    void UpdateRotation()
    {
        Vector3 dir = m_Master.transform.position - this.transform.position;
        dir.y = 0;
        if (dir != Vector3.zero)
        {
            this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.LookRotation(dir), 7.0f * Time.deltaTime);
        }
    }

    void SetState(State state)
    {
        // Ends the previous state's timer coroutine so only one state chain runs at a time.
        StopAllCoroutines();
        m_State = state;

        if (m_TransModel == null)
        {
            return;
        }
        switch (m_State)
        {
            case State.Idle:
                NavAgent.speed = 5.0f;
                m_TransModel.animation.CrossFade("stand", 0.2f);
                // Idle heads for a small random offset from the pet itself, while Wander below
                // heads for a wider offset around the master.
                NavAgent.SetDestination(this.transform.position + GlobalTools.RandomVector(0.1f));
                StartCoroutine(Idle());
                break;
            case State.Wander:
                NavAgent.speed = 5.0f;
                m_TransModel.animation.CrossFade("run", 0.2f);
                NavAgent.SetDestination(m_Master.transform.position + GlobalTools.RandomVector(5.0f));
                StartCoroutine(Wander());
                break;
            case State.Follow:
                // Paths from the pet's own position to the master's current position.
                NavAgent.SetDestination(m_Master.transform.position);
                m_TransModel.animation.CrossFade("run", 0.2f);
                StartCoroutine(Follow());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Every second, flips a coin: either keeps idling by starting a fresh Idle coroutine, or
    /// switches to Wander. The chain ends when SetState stops all coroutines.
    /// </summary>
    IEnumerator Idle()
    {
        yield return new WaitForSeconds(1.0f);
        if (GlobalTools.RandomBool())
        {
            StartCoroutine(Idle());
        }
        else
        {
            SetState(State.Wander);
        }
    }

    /// <summary>
    /// Mirror of Idle: each second, either keeps wandering or returns to Idle.
    /// </summary>
    IEnumerator Wander()
    {
        yield return new WaitForSeconds(1.0f);
        if (GlobalTools.RandomBool())
        {
            StartCoroutine(Wander());
        }
        else
        {
            SetState(State.Idle);
        }
    }

    /// <summary>
    /// Polls every half second and re-paths only when the master's own destination changes, so a
    /// moving master with a fixed goal causes no new path requests. Leaving the loop does not
    /// change state; Update sets Idle.
    /// </summary>
    IEnumerator Follow()
    {
        if (m_Master == null)
        {
            UnityEngine.Object.Destroy(this.gameObject);
            yield break;
        }
        Vector3 dest = m_Master.destination;
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            if (m_Master == null)
            {
                UnityEngine.Object.Destroy(this.gameObject);
                yield break;
            }
            if (dest != m_Master.destination)
            {
                dest = m_Master.destination;
                NavAgent.SetDestination(dest);
            }
            if (NavAgent.remainingDistance < m_FollowDist)
            {
                break;
            }
        }
    }

    public enum State
    {
        Idle = 0,
        Wander,
        Follow
    }
}
