/*
 * Drives a town character that stands for another player. It spawns at a point from
 * Town_OtherPlayersCtrl, walks a random series of destinations, heads for an exit point and then
 * destroys itself. Init picks the wander type and start point and launches AnotherDestination,
 * which runs each leg through GotoDestination. Update only chooses the run, stand or attack
 * animation and turns the standing body toward the agent's destination. TalkStart and the static
 * TalkEnd pause the walk for a friend dialog; s_TalkPlayer holds the wanderer in conversation, and
 * OnDestroy tells the controller to drop this player's entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Town_AIWanderer : MonoBehaviour
{
    /// <summary>
    /// NULL passed to Init means the type is rolled at random between TypeA and TypeB.
    /// </summary>
    public enum WanderType
    {
        TypeA = 0,
        TypeB,
        WorldBoss,
        NULL
    }
    /// <summary>
    /// Set by TalkStart and cleared by TalkEnd; only one wanderer is held at a time.
    /// </summary>
    public static Town_AIWanderer s_TalkPlayer = null;
    public void TalkStart()
    {
        s_TalkPlayer = this;

        // Halts the walk and turns to face the player over 0.5 s; setting the destination to the
        // current position stops the agent in place.
        StopAllCoroutines();
        Vector3 dir = Town_Manager.PlayerCtrl.transform.position - this.transform.position;
        dir.y = 0;
        Vector3 newDir = Quaternion.LookRotation(dir).eulerAngles;
        iAction.AddAction(this.gameObject, new ActionRotateTo(0.5f, newDir));
        m_NaviAgent.SetDestination(this.transform.position);

        FriendPlayerInfo friendInfo = new FriendPlayerInfo();
        friendInfo.pId = m_PlayerInfo.pid;
        friendInfo.id = m_PlayerInfo.major.id;
        friendInfo.name = m_PlayerInfo.name;
        friendInfo.rare = m_PlayerInfo.major.Rare;
        friendInfo.level = m_PlayerInfo.major.level;
        friendInfo.vipLv = m_PlayerInfo.viplv;
        friendInfo.GuildName = m_PlayerInfo.guildname;
        friendInfo.GuildIcon = m_PlayerInfo.guildicon;
        Vector3 pos = this.transform.position + new Vector3(0, 10f, 0);
        pos = Camera.main.WorldToScreenPoint(this.transform.position); 
        // Converts pixels to coordinates centred on the screen with z dropped, then shifts them by
        // (-150, 100); e.g. on 1280×720 a point at (800, 400) becomes (160, 40, 0), then (10, 140,
        // 0).
        pos += new Vector3(-Screen.width/2, -Screen.height/2, -pos.z);
        pos += new Vector3(-150, 100, 0);
        friendInfo.pos = pos;
        // The boss and guild scenes use the EchoChrome add-friend UI and every other scene uses
        // the add-friend dialog; each is filled only after its resources load.
        if (SceneMgr.LoadedSceneName.Equals("LV_Battle_boss") || SceneMgr.LoadedSceneName.Equals("LV_TownGuild"))
        {
            StartCoroutine(UICommon.LoadUIRes(UI_EchoChromeAddFriend.GetResName(), () =>
            {
                UIManager.GetEchoChromeAddFriend().Init(friendInfo);
            }, null));
        }
        else
        {
            StartCoroutine(UICommon.LoadUIRes(UI_AddFriendsDialog.GetResName(), () =>
            {
                UIManager.GetAddFriendDialog().InitData(friendInfo);
            }, null));
        }
    }

    private void _TalkEnd()
    {
        StopAllCoroutines();
        // StartCoroutine cannot run on an inactive object; in that case OnEnable restarts the walk
        // later. Either way the walk resumes with the remaining m_LeftCount, not a fresh count.
        if (this.gameObject.activeSelf && this.gameObject.activeInHierarchy)
        {
            StartCoroutine(AnotherDestination());
        }

    }
    public static void TalkEnd()
    {
        // A destroyed wanderer compares equal to null in Unity, so the call is skipped; the slot
        // is cleared either way.
        if (s_TalkPlayer != null)
        {
            s_TalkPlayer._TalkEnd();
        }
        s_TalkPlayer = null;
    }

    private NavMeshAgent m_NaviAgent;
    private CapsuleCollider m_Collider;

    private NavMeshAgent NavAgent
    {
        get
        {
            if (m_NaviAgent == null)
            {
                // The agent is added on first access rather than expected on the prefab; its
                // radius, speed and height scale with SCENE_SCALE.
                m_NaviAgent = this.gameObject.AddComponent<NavMeshAgent>();
                m_NaviAgent.radius = 0.5f * Town_SceneCtrl.SCENE_SCALE;                 // 半径
                m_NaviAgent.speed = 8.0f * Town_SceneCtrl.SCENE_SCALE;               // 速度
                m_NaviAgent.acceleration = 1000.0f;                                     // 加速度
                m_NaviAgent.angularSpeed = 3600.0f;                                     // 最大角速度
                m_NaviAgent.stoppingDistance = 0.5f;                                    // 停止距离
                m_NaviAgent.autoTraverseOffMeshLink = true;                             // 是否自动穿越非网格链接
                m_NaviAgent.autoBraking = true;                                         // 是否自动刹车
                m_NaviAgent.autoRepath = true;                                          // 阻挡后是否自动重新计算路径
                m_NaviAgent.height = 2f * Town_SceneCtrl.SCENE_SCALE;                                   // 高度
                m_NaviAgent.baseOffset = 0f;                                            // 高度偏移值
                m_NaviAgent.avoidancePriority = 1;                                      // 避让优先级
                m_NaviAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance; // 避让障碍物类型
            }
            return m_NaviAgent;
        }
    }

    private void Awake()
    {
        // The prefab must carry "run", "stand" and "attack" clips; attack plays once and the
        // others loop.
        animation["run"].wrapMode = WrapMode.Loop;
        animation["stand"].wrapMode = WrapMode.Loop;
        animation["attack"].wrapMode = WrapMode.Once;
    }
    
    /// <summary>
    /// -1 until Init runs, which OnEnable uses to avoid walking an uninitialised wanderer;
    /// afterwards it counts the destinations left before leaving.
    /// </summary>
    private int m_LeftCount = -1;
    WanderType m_Type;

    private Town_OtherPlayersCtrl m_PointCtrl;
    private NTM_OtherPlayer m_PlayerInfo;

    public void Init(NTM_OtherPlayer playerInfo, bool enterTown, WanderType _type = WanderType.NULL)
    {
        m_PointCtrl = Town_Manager.OtherPlayersCtrl;
        m_PlayerInfo = playerInfo;
        if (_type == WanderType.NULL)
        {
            // Without an explicit type, 70% of wanderers become TypeA and 30% TypeB; WorldBoss
            // only ever comes in through the argument.
            m_Type = UnityEngine.Random.Range(0, 100) < 70 ? WanderType.TypeA : WanderType.TypeB;
        }
        else
        {
            m_Type = _type;
        }
        m_LeftCount = 5;
        if (m_PointCtrl != null)
        {
            if (m_Type == WanderType.TypeA)
            {
                if (enterTown)
                {
                    // With enterTown set, TypeA starts at a random waypoint 90% of the time and at
                    // the birth point otherwise.
                    this.transform.position = UnityEngine.Random.Range(0, 100) < 90 ? m_PointCtrl.GetRandomWayPoint() : m_PointCtrl.GetBirthPoint();
                }
                else
                {
                    this.transform.position = m_PointCtrl.GetBirthPoint();
                }
            }
            else if (m_Type == WanderType.WorldBoss)
            {
                // Int Range excludes the upper bound, so BirthIndex is 0, 1 or 2; the attack leg
                // later uses waypoint BirthIndex + 3, i.e. 3 to 5.
                BirthIndex = UnityEngine.Random.Range(0, 3);
                this.transform.position = m_PointCtrl.GetRandomWayPointByIndex(BirthIndex);
            }
            else
            {
                // TypeB starts at the battle point.
                this.transform.position = m_PointCtrl.GetBattlePoint();
            }
        }

        CheckShadow();
        StartCoroutine(AnotherDestination());

    }

    void OnDestroy()
    {
        if (m_PointCtrl != null)
        {
            m_PointCtrl.DeleteOtherPlayer(m_PlayerInfo);
        }
    }

    private Transform m_TransShadow = null;
    
    /// <summary>
    /// Runs every frame from Update, so changing the shadow setting adds or removes the shadow
    /// while the wanderer is alive.
    /// </summary>
    private void CheckShadow()
    {
        if (GameSetting.ShadowType == ShadowTypeEnum.Simple)
        {
            if (m_TransShadow == null)
            {
                ModelHelper.AddShadow(this.transform, m_PlayerInfo.major.id);
                // Keeps the added shadow child so it can be destroyed when shadows are switched
                // off.
                m_TransShadow = this.transform.Find("shadow");
            }
        }
        else
        {
            if (m_TransShadow != null)
            {
                GameObject.Destroy(m_TransShadow.gameObject);
                m_TransShadow = null;
            }
        }
    }

    IEnumerator GotoDestination(Vector3 destPos)
    {
        NavAgent.SetDestination(destPos);
        // Waits 0.2 s so the new path has time to be computed before remainingDistance is polled;
        // an immediate read could end the leg at once.
        yield return new WaitForSeconds(0.2f);
        while (NavAgent.remainingDistance > 0.5f)
        {
            yield return null;
        }
        // A leg ends within 0.5 units, the same as the agent's stoppingDistance.
        animation.CrossFade("stand", 0.2f);
    }

    IEnumerator AnotherDestination()
    {
        if (m_Type == WanderType.TypeA)
        {
            // Runs up to m_LeftCount legs, each to an NPC point or a waypoint at even odds, with a
            // 5–8 s pause after each; after each pause there is a 10% chance to leave early.
            while (m_LeftCount > 0)
            {
                Vector3 destPos = UnityEngine.Random.Range(0, 100) < 50 ? m_PointCtrl.GetRandomNpcPoint() : m_PointCtrl.GetRandomWayPoint();
                yield return StartCoroutine(GotoDestination(destPos));
                m_LeftCount--;
                yield return new WaitForSeconds(UnityEngine.Random.Range(5.0f, 8.0f));
                if (UnityEngine.Random.Range(0, 100) < 10)
                {
                    break;
                }
            }
            // Exit roll: below 70 goes to the battle point, 70–89 to the birth point, and 90–99
            // stays put; e.g. 85 sends it to the birth point.
            int rand = UnityEngine.Random.Range(0, 100);
            if (rand < 70)
            {
                yield return StartCoroutine(GotoDestination(m_PointCtrl.GetBattlePoint()));
            }
            else if (rand < 90)
            {
                yield return StartCoroutine(GotoDestination(m_PointCtrl.GetBirthPoint()));
            }
        }
        else if (m_Type == WanderType.TypeB)
        {
            while (m_LeftCount > 0)
            {
                // TypeB favours NPC points 70 to 30 and always leaves via the battle point.
                Vector3 destPos = UnityEngine.Random.Range(0, 100) < 70 ? m_PointCtrl.GetRandomNpcPoint() : m_PointCtrl.GetRandomWayPoint();
                yield return StartCoroutine(GotoDestination(destPos));
                m_LeftCount--;
                yield return new WaitForSeconds(UnityEngine.Random.Range(5.0f, 8.0f));
                if (UnityEngine.Random.Range(0, 100) < 10)
                {
                    break;
                }
            }
            yield return StartCoroutine(GotoDestination(m_PointCtrl.GetBattlePoint()));
        }
        else if (m_Type == WanderType.WorldBoss)
        {
            // With the boss open, walks to its attack waypoint, plays "attack" and half a second
            // later makes the boss UI play its attack action; otherwise it leaves via the battle
            // point.
            if (UI_WorldBoss.IsBossOpen)
            {
                yield return StartCoroutine(GotoDestination(m_PointCtrl.GetRandomWayPointByIndex(BirthIndex + 3)));

                // 播放伤害效果
                animation.Play("attack");
                yield return new WaitForSeconds(0.5f);
                UIManager.GetWorldBoss().PlayBossAction("attack");
            }
            else
            {
                yield return StartCoroutine(GotoDestination(m_PointCtrl.GetBattlePoint()));
            }
        }
        // Every type ends here: one second after the last leg the object destroys itself, and
        // OnDestroy unregisters it.
        yield return new WaitForSeconds(1.0f);
        UnityEngine.Object.Destroy(this.gameObject);
    }

    private Vector3 m_LastPos = Vector3.zero;
    private int BirthIndex = 0;

    void Update()
    {
        CheckShadow();
        // Runs while the agent has over 0.5 units to go, or while the position changed since last
        // frame and run is not yet playing. Otherwise a finished run fades to stand and an attack
        // keeps playing.
        if (NavAgent.remainingDistance > 0.5f || (m_LastPos != this.transform.position && !animation.IsPlaying("run")))
        {
            animation.CrossFade("run", 0.2f);
        }
        else if (animation.IsPlaying("run"))
        {
            animation.CrossFade("stand", 0.2f);
        }
        else if (animation.IsPlaying("attack"))
        {
            animation.CrossFade("attack", 0.3f);
        }
        // While not running, eases the facing toward the agent's destination on the horizontal
        // plane; a zero direction is skipped because LookRotation needs a non-zero vector.
        if (!animation.IsPlaying("run"))
        {
            Vector3 dir = NavAgent.destination - transform.position;
            dir.y = 0;
            if (dir != Vector3.zero)
            {
                this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.LookRotation(dir), 7.0f * Time.deltaTime);
            }
        }
        // Kept for the next frame's movement test.
        m_LastPos = this.transform.position;
    }

    void OnEnable()
    {
        // Deactivating the object stops its coroutines, so the walk is restarted here, but only
        // once Init has run.
        StopAllCoroutines();
        if (m_LeftCount != -1)
        {
            StartCoroutine(AnotherDestination());
        }
    }
}
