/*
 * Controls the local player's avatar in town scenes. Awake adds a collider body and Start loads
 * the leader hero model and subscribes to EasyTouch. Touches on walkable ground set a NavMeshAgent
 * destination, while releasing a touch on an NPC stores a requested NPC id that the next Update
 * turns into a RunToDest trip. UpdateAnimations, called each frame, switches between run and
 * stand, sets the agent speed and opens the NPC dialogue on arrival, moving the state to Talk.
 * Touch movement is ignored in Talk until FinishTalk resets the state to Normal.
 */
using UnityEngine;
using System.Collections.Generic;

// This player control script is very unnormal, because it accept multi controller:
// EasyTouch : while the user click on the navpoint

public class Town_PlayerCtrl : MonoBehaviour
{
    /// <summary>
    /// Talk blocks touch movement and touch-release selection; RunToDest marks an active trip to an
    /// NPC and still accepts taps on the ground.
    /// </summary>
    public enum State
    {
        Normal,
        Talk,
        RunToDest
    }

    State m_State = State.Normal;
    Transform m_TransModel;
    NavMeshAgent m_NaviAgent;
    Vector3 m_LastPos;
    Transform m_TransShadow;

    /// <summary>
    /// Leader hero id and weapon star of the model currently built; they are compared each frame
    /// against player data to decide whether to rebuild.
    /// </summary>
    int m_LeaderID = -1;
    int m_LeaderWeaponStar = -1;
    int m_DestNPCID = -1;           //-1 not moving    
    int m_DesireDestNPCID = -1;     //UI’s click
    float m_CustomSpeed = -1.0f;    //-1 uses the default run speed
    bool m_AcceptInput = true;
    UILabel m_WorldBossTimeLabel;

    public State PlayerState
    {
        get { return m_State; }
        set { m_State = value; }
    }

    public bool AcceptInput
    {
        get { return m_AcceptInput; }
        set { m_AcceptInput = value; }
    }
    
    /// <summary>
    /// The agent is added on first access, so it only appears once something moves or queries the
    /// player. Radius, height and speed scale with SCENE_SCALE, and the very high acceleration and
    /// angular speed make starts and turns nearly instant. With avoidance off, the player does not
    /// steer around other agents.
    /// </summary>
    private NavMeshAgent NavAgent
    {
        get
        {
            if (m_NaviAgent == null)
            {
                m_NaviAgent = gameObject.AddComponent<NavMeshAgent>();

                m_NaviAgent.radius = 0.1f * Town_SceneCtrl.SCENE_SCALE;
                m_NaviAgent.speed = 8.0f * Town_SceneCtrl.SCENE_SCALE;
                m_NaviAgent.acceleration = 2048.0f;
                m_NaviAgent.angularSpeed = 3600.0f;
                m_NaviAgent.height = 1.0f * Town_SceneCtrl.SCENE_SCALE;
                m_NaviAgent.stoppingDistance = 1.0f;
                m_NaviAgent.baseOffset = 0.0f;
                m_NaviAgent.avoidancePriority = 0;
                m_NaviAgent.autoTraverseOffMeshLink = false;
                m_NaviAgent.autoBraking = false;
                m_NaviAgent.autoRepath = false;
                m_NaviAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
            }

            return m_NaviAgent;
        }
    }

    /// <summary>
    /// Returns the level name of the NPC being walked to. It does so only while quest
    /// auto-navigation is on, a destination is set and that NPC exists with a LookID other than -1;
    /// otherwise it returns null.
    /// </summary>
    public string GetDestNPCTown() {
        if (!QuestWrapper.QuestAutoNavi)
        {
            return null;
        }
		if (m_DestNPCID == -1) {
			return null;
		}

		tbl_NpcInfo npc = GameData.FindNpcInfo(m_DestNPCID);

		if (npc == null || npc.LookID==-1) {
			return null;
		}

		return npc.Level;
	}

    
    /// <summary>
    /// The stored value is what lasts, because UpdateAnimations recomputes agent speed every frame
    /// from m_CustomSpeed. For example, a speed of 5 is applied as 5 now and as 5 * SCENE_SCALE
    /// from the next frame, while more than 2 units remain.
    /// </summary>
    public void SetPlayerSpeed(float speed)
    {
        m_CustomSpeed = speed;
        m_NaviAgent.speed = speed;
    }

    void Awake()
    {
        Town_Manager.PlayerCtrl = this;

        // The capsule is sized to the scene scale. The kinematic, gravity-free rigidbody lets the
        // collider take part in collision and trigger events without physics moving the player,
        // whose motion stays with the NavMeshAgent.
        CapsuleCollider capColl = gameObject.AddComponent<CapsuleCollider>();
        capColl.center = new Vector3(0, 0.64f, 0) * Town_SceneCtrl.SCENE_SCALE;
        capColl.radius = 0.68f * Town_SceneCtrl.SCENE_SCALE;
        capColl.height = 1.36f * Town_SceneCtrl.SCENE_SCALE;

		Rigidbody rgBody = gameObject.AddComponent<Rigidbody>();
		rgBody.mass = 1.0f;
		rgBody.angularDrag = 0.05f;
		rgBody.useGravity = false;
		rgBody.isKinematic = true;
    }

    void Start()
    {
        // forceFlag true builds the model even when the leader id matches the recorded one.
        UpdatePlayerModel(true);

        //监听点击事件！
        EasyTouch.On_TouchStart += OnTouchStart;
        EasyTouch.On_TouchDown += OnTouchDown;
        EasyTouch.On_TouchUp += OnTouchUp;

        PlayerState = State.Normal;
    }

    /// <summary>
    /// Removes the static EasyTouch handlers so events stop reaching a destroyed component.
    /// </summary>
    void OnDestroy()
    {
        EasyTouch.On_TouchUp -= OnTouchUp;
        EasyTouch.On_TouchDown -= OnTouchDown;
        EasyTouch.On_TouchStart -= OnTouchStart;
        Town_Manager.PlayerCtrl = null;
    }

    /// <summary>
    /// Reads the leader hero from PlayerData.Icon. With the same leader and forceFlag false, it
    /// only refreshes the gem effect when the weapon star changed. Otherwise it records the new id
    /// and star first, removes every child and loads the model bundle asynchronously. Recording
    /// them before the load completes keeps the per-frame call from Update from starting a second
    /// load.
    /// </summary>
    public void UpdatePlayerModel(bool forceFlag)
    {
        int leaderID = PlayerData.Icon;
		int weaponStar = HeroWrapper.GetHeroLineupInfo (leaderID, false).WeaponStar;
        if (m_LeaderID == leaderID && !forceFlag)
        {
			if (m_LeaderWeaponStar  != weaponStar ){
				m_LeaderWeaponStar = weaponStar;
				ModelHelper.AddHeroGemEffectByWeaponStar(m_TransModel,m_LeaderID,m_LeaderWeaponStar,true);
			}	
            return;
        }

        m_LeaderID = leaderID;
		m_LeaderWeaponStar = weaponStar;

        //Remove old model
        GlobalTools.RemoveChildren(this.transform);

        //Create new player model
		List<int> prefabList = new List<int> { m_LeaderID };
        // The load runs on the UI coroutine host, not on this component.
        UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(ModelHelper.GetPrefabPathList(prefabList), delegate()
        {
            GameObject objModel = ModelHelper.CreateModel(m_LeaderID);

            objModel.transform.parent = this.transform;
            objModel.transform.localPosition = Vector3.zero;
            objModel.transform.localEulerAngles = Vector3.zero;
            objModel.tag = "Player";
            TownBattle_GroundEffect.EnableCheckGround(objModel);
			
            // Update stays idle until this assignment, since it returns while m_TransModel is
            // null.
            m_TransModel = objModel.transform;
            m_TransModel.animation.CrossFade("stand", 0.2f);
            m_LastPos = m_TransModel.position;

			CheckShadow();

            //world boss cd
            if (SceneMgr.LoadedSceneName.Equals("LV_Battle_boss"))
            {
                GameObject objPlayerNames = GameObject.Find("UI Root/ScenePlayerNames");
                GameObject objPlayerName = ResourceMgr.CreateGameObject("Prefabs/UI/Task/UI_NpcName", objPlayerNames.transform, false, false, true, false);
                Town_PlayerName comName = objPlayerName.AddComponent<Town_PlayerName>();

                // In the world boss scene the player also gets a name label that holds the boss
                // cooldown label, exposed through WorldBossTimeLabel and starting blank.
                m_WorldBossTimeLabel = comName.WorldBossCDTimeLeft(m_TransModel);
                m_WorldBossTimeLabel.text = string.Empty;

                objPlayerName.name += "-Player";
            }

            if (m_TransModel.animation != null)
            {
                // Every clip is set to loop, so run and stand keep playing until a CrossFade
                // switches them.
                foreach (AnimationState state in m_TransModel.animation)
                {
                    state.wrapMode = WrapMode.Loop;
                }
            }

            NTM_Hero heroinfo = HeroWrapper.GetHeroByID (leaderID);

            ModelHelper.ChangeWeapon(m_TransModel,m_LeaderID,m_LeaderWeaponStar,true);

        }));
    }
    
    public UILabel WorldBossTimeLabel
    {
        get { return m_WorldBossTimeLabel; }
        set { m_WorldBossTimeLabel = value; }
    }

    /// <summary>
    /// Replaces the model with the LookID appearance, adding a hidden child named Effect.
    /// m_LeaderID is left as is and the weapon star is refreshed first. As a result, the per-frame
    /// UpdatePlayerModel(false) sees no change and keeps this model instead of rebuilding the hero.
    /// </summary>
    public void ChangeLeaderModToGhost(int LookID)
    {
		m_LeaderWeaponStar = HeroWrapper.GetHeroLineupInfo (m_LeaderID, false).WeaponStar;

        GlobalTools.RemoveChildren(this.transform);

		List<int> prefabList = new List<int> { LookID };
        UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(ModelHelper.GetPrefabPathListByLookID(prefabList), delegate()
        {
            GameObject objModel = ModelHelper.CreateModelByLookID(LookID);

            objModel.transform.parent = this.transform;
            objModel.transform.localPosition = Vector3.zero;
            objModel.transform.localEulerAngles = Vector3.zero;
            objModel.tag = "Player";

            GameObject objEffect = ResourceMgr.CreateGameObject("Prefabs/Effects/Battle/effect_bianshen_nan_guangmang", objModel.transform, false, false, true, false);
            objEffect.name = "Effect";
            objEffect.transform.localPosition = Vector3.zero;
            objEffect.SetActive(false);

            TownBattle_GroundEffect.EnableCheckGround(objModel);
			
            m_TransModel = objModel.transform;
            m_LastPos = m_TransModel.position;

			CheckShadow();

            //world boss cd
            if (SceneMgr.LoadedSceneName.Equals("LV_Battle_boss"))
            {
                GameObject objPlayerNames = GameObject.Find("UI Root/ScenePlayerNames");
                GameObject objPlayerName = ResourceMgr.CreateGameObject("Prefabs/UI/Task/UI_NpcName", objPlayerNames.transform, false, false, true, false);
                Town_PlayerName comName = objPlayerName.AddComponent<Town_PlayerName>();

                m_WorldBossTimeLabel = comName.WorldBossCDTimeLeft(m_TransModel);
                m_WorldBossTimeLabel.text = string.Empty;

                objPlayerName.name += "-Player";
            }

            if (m_TransModel.animation != null)
            {
                foreach (AnimationState state in m_TransModel.animation)
                {
                    state.wrapMode = WrapMode.Loop;
                }
            }
        }));
    }

	/// <summary>
	/// Runs every frame from Update, so a change of shadow setting applies immediately. Simple sets
	/// Unity's shadowDistance to 0 and adds the model's own shadow child, found by the name shadow.
	/// Any other setting removes that child, and Hard sets the shadow distance to 120.
	/// </summary>
	void CheckShadow()
	{
		if (GameSetting.ShadowType == ShadowTypeEnum.Simple) {
            QualitySettings.shadowDistance = 0;             // to make sure !
			if (m_TransShadow == null) {
				ModelHelper.AddShadow (m_TransModel,m_LeaderID);
				m_TransShadow = m_TransModel.FindChild ("shadow");
			}
		} else {
			if (m_TransShadow != null) {
				Destroy (m_TransShadow.gameObject);
				m_TransShadow = null;
			}

            if (GameSetting.ShadowType == ShadowTypeEnum.Hard)
            {
                QualitySettings.shadowDistance = 120;
            }
		}
	}

	//专用于BattleExit前划动出BattleStar
	public void MoveToBattleStar()
	{
		// Walks to waypoint index 4 of the other-players controller, so that scene's WayPoints
		// node needs at least five children.
		NavAgent.SetDestination(Town_Manager.OtherPlayersCtrl.GetRandomWayPointByIndex(4));
	}

    void Update()
    {
        if (m_TransModel == null)
        {
            return;     // not init yet
        }

		CheckShadow();


        //For auto navi
        if (m_DesireDestNPCID != -1)
        {
            // A pending NPC request from a touch or an auto-navi call is consumed here. It becomes
            // the active destination, the state becomes RunToDest and the agent heads to the NPC's
            // position; clearing the request below makes each one run once.
            m_DestNPCID = m_DesireDestNPCID;

            PlayerState = State.RunToDest;

            Vector3 destination = QuestWrapper.GetNpcPos(m_DesireDestNPCID);
            NavAgent.SetDestination(destination);

            m_DesireDestNPCID = -1;
        }

        UpdateAnimations();
        // Checks each frame whether the leader hero or its weapon star has changed.
        UpdatePlayerModel(false);

        // Refreshed after UpdateAnimations, so the next frame's comparison covers exactly one
        // frame of movement.
        m_LastPos = m_TransModel.position;

        //update the shadow
        RaycastHit hit;
        // Tilts the shadow to the ground normal found by a downward raycast from the model.
        if (m_TransShadow != null 
            && m_TransShadow.gameObject.activeSelf 
            && Physics.Raycast(m_TransModel.position, new Vector3(0,-1.0f,0), out hit))
        {
            m_TransShadow.LookAt(m_TransShadow.position + hit.normal);
        }
    }

    //根据自动寻路状态和手势操作播放相应动作
    void UpdateAnimations()
    {
        if (m_TransModel.animation == null)
        {
            return;
        }

        bool standFlag = m_TransModel.animation.IsPlaying("stand");

        // Runs when more than 1 unit of path remains, or when the model moved since last frame
        // while standing. Otherwise it returns to stand, which also hides the ground target mark.
        if (NavAgent.remainingDistance > 1.0f || (m_LastPos != m_TransModel.position && standFlag))
        {
            m_TransModel.animation.CrossFade("run", 0.2f);
        }
        else if (!standFlag)
        {
            m_TransModel.animation.CrossFade("stand", 0.2f);

            Town_Manager.SceneCtrl.ShowTargetMark(false, Vector3.zero);
        }

        // Speed, for example: with no custom speed and 5 units left it is 8 * SCENE_SCALE, and
        // within 2 units it drops to 2 * SCENE_SCALE for a slow approach. The NavAgent reads above
        // ensure m_NaviAgent exists before it is written here.
        float runSpeed = m_CustomSpeed >= 0.0f ? m_CustomSpeed : 8.0f;
        m_NaviAgent.speed = (NavAgent.remainingDistance > 2.0f ? runSpeed : 2.0f) * Town_SceneCtrl.SCENE_SCALE;

        if (m_DestNPCID != -1)
        {
            Vector3 destPos = QuestWrapper.GetNpcPos(m_DestNPCID);
            float dis = Vector3.Distance(destPos, m_TransModel.position);
            // Arrival means being within 1 unit of the NPC position. Once the NPC is found in the
            // scene the destination is cleared so this runs once, and the talk starts only if none
            // is already running.
            if (dis < 1f)
            {
                Town_NPCCtrl npc = Town_Manager.SceneCtrl.FindNpc(m_DestNPCID);
                if (npc != null)
                {
                    UIManager.HidePathFinding();
                    m_DestNPCID = -1;
                    if (PlayerState != State.Talk)
                    {
                        Debug.Log("UpdateAnimations4");

                        Town_Manager.SceneCtrl.StartTalk(npc);
                        PlayerState = State.Talk;
                    }
                    Debug.Log("UpdateAnimations5");

                    Town_Manager.SceneCtrl.ShowTargetMark(false, Vector3.zero);
                }
            }
        }
    }

    /// <summary>
    /// Shared by touch start and touch down. Input is ignored while inactive, when the last UI
    /// raycast hit a collider, or outside Normal and RunToDest. A hit tagged walkable becomes the
    /// agent's destination, shows the target mark and sets the state to Normal.
    /// </summary>
    void HandleTouch(Gesture act, bool isStart)
    {
        if (!gameObject.activeInHierarchy)
        {
            //for squence test !!!
            return;
        }

        if (UICamera.lastHit.collider != null)
        {
            return;
        }

		if (PlayerState != State.Normal && PlayerState != State.RunToDest){
            return;
		}

        if (Camera.main != null)
        {
            Ray ray = Camera.main.ScreenPointToRay(act.position);
            RaycastHit hit;
            Physics.Raycast(ray, out hit);

            if (hit.collider != null && hit.collider.tag == "walkable")
            {
                //移动
                NavAgent.SetDestination(hit.point);
                Town_Manager.SceneCtrl.ShowTargetMark(true, NavAgent.destination, isStart);
                Town_Manager.SceneCtrl.ShowNpcEffect(false, Vector3.zero);
                PlayerState = State.Normal;           //for click move to leader's current position

					UIManager.HidePathFinding();
            }
        }
    }

    void OnTouchStart(Gesture act)
    {
        if (!m_AcceptInput)
        {
            return;
        }
        HandleTouch(act, true);
    }

    void OnTouchDown(Gesture act)
    {
        if (!m_AcceptInput)
        {
            return;
        }
        HandleTouch(act, false);
    }

    /// <summary>
    /// Handles selection on release. The first raycast hits only the NPC layer, so an NPC wins over
    /// anything in front of it; if nothing on that layer is hit, a second raycast takes the nearest
    /// collider on any layer. An NPC becomes the pending destination for the next Update, and
    /// another player's wanderer is asked to start talking.
    /// </summary>
    void OnTouchUp(Gesture act)
    {
        if (!m_AcceptInput)
        {
            return;
        }
        if (UICamera.lastHit.collider != null)
        {
            return;
        }
        if (PlayerState == State.Talk)
        {
            return;
        }

        if (Camera.main != null)
        {
            Ray ray = Camera.main.ScreenPointToRay(act.position);
            RaycastHit hit;
            if (!Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("NPC")))
            {
                Physics.Raycast(ray, out hit);
            }

			if (hit.collider != null) {
				Town_NPCCtrl npc = hit.collider.gameObject.GetComponent<Town_NPCCtrl> ();
				if (npc != null) {
					//NPC
					m_DesireDestNPCID = npc.NpcID;

					//Update the target point's position
					Town_Manager.SceneCtrl.ShowNpcEffect (true, npc.transform.position);
				} else {
					Town_AIWanderer wanderer = hit.collider.gameObject.GetComponent<Town_AIWanderer>();
					if(wanderer != null) {
						wanderer.TalkStart();
					}
				}
			}
        }
    }

    //For auto navi
    public void AutoNaviNpc(int npcid)
    {
        // -1 leaves the request empty and returns. For a real id, the path-finding UI is shown
        // once its resources load, unless a talk has begun by then, and both the NPC effect and
        // the target mark are hidden at once.
        m_DesireDestNPCID = npcid;
		if (m_DesireDestNPCID == -1) {
			return;
		}

        UI_PathFinding.SetPathFinding(true);

        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_PathFinding.GetResName(), delegate()
        {
            if (PlayerState != State.Talk)
            {
                UIManager.ShowPathFinding();
            }
        }));

        //隐藏特效
        Town_Manager.SceneCtrl.ShowNpcEffect(false, Vector3.zero);
        Town_Manager.SceneCtrl.ShowTargetMark(false, Vector3.zero);
    }

    //auto navi
    public void AutoNavi()
    {
        // Works like AutoNaviNpc, but takes the NPC from the main quest's auto-navi target.
        m_DesireDestNPCID = QuestWrapper.GetMainAutoNaviNPCID();
		if (m_DesireDestNPCID == -1) {
			return;
		}

        UI_PathFinding.SetPathFinding(true);
        
        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_PathFinding.GetResName(), delegate()
        {
            if (PlayerState != State.Talk)
            {
                UIManager.ShowPathFinding();
            }
        }));

        //隐藏特效
        Town_Manager.SceneCtrl.ShowNpcEffect(false, Vector3.zero);
        Town_Manager.SceneCtrl.ShowTargetMark(false, Vector3.zero);
    }

    public void FinishTalk()
    {
        // Returning to Normal lets touch input move the player again.
        PlayerState = State.Normal;
    }

	/// <summary>
	/// Places the player at the given transform and lets the agent drive position and rotation.
	/// </summary>
	public void Init(Transform trans){
		this.transform.position = trans.position;
		this.transform.rotation = trans.rotation;
        NavAgent.updatePosition = true;
        NavAgent.updateRotation = true;
	}

    public void Stop()
    {
        // Pointing the agent at the model's own position halts it; both the pending and the active
        // NPC ids are then cleared to end any trip.
        if (m_TransModel != null && NavAgent.gameObject.activeInHierarchy)
        {
            NavAgent.SetDestination(m_TransModel.position);
        }
        Debug.Log("Autonavi stop");
        UIManager.HidePathFinding();
        m_DesireDestNPCID = -1;
        m_DestNPCID = -1;
    }

    public bool IsPlaying(string name)
    {
        // Returns false before a model exists and true when the model has no Animation component.
        if (m_TransModel == null)
        {
            return false;
        }
        if (m_TransModel.animation == null)
        {
            return true;
        }
        return m_TransModel.animation.IsPlaying(name);
    }

    public void MoveToBattleExit(string nodePath)
    {
        // Teleports to a named node under the scene and sets the destination to the new position
        // so the agent stays there.
        Transform trans = Town_Manager.SceneCtrl.GetScene().transform.FindChild(nodePath).transform;
        this.transform.position = trans.position;
        this.transform.rotation = trans.rotation;
        NavAgent.updatePosition = true;
        NavAgent.updateRotation = true;
        NavAgent.SetDestination(this.transform.position);
    }
}
