/*
 * Spawns and paces the other players shown wandering the current scene. Awake gathers spawn points
 * from the scene and from NPC data, and picks a player cap from the graphics setting. Start builds
 * a shuffled roster with repeated pids removed, preloads and creates the first batch, then starts
 * GenerateOtherPlayers. Every one to two seconds the generator adds the next roster entry that is
 * not already active, as long as the OtherPlayers root has fewer children than the cap.
 * m_ActivePlayers is the shared record of pids that are spawned or loading, and DeleteOtherPlayer
 * releases a pid so that player can come back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Town_OtherPlayersCtrl : MonoBehaviour
{
    /// <summary>
    /// Compares roster entries by pid only. GetHashCode returns 0 for every entry, so Distinct puts
    /// all entries in one bucket and decides duplicates through Equals alone, keeping the first
    /// entry seen for each pid.
    /// </summary>
    public class OtherPlayer_DistinctBy_pid : IEqualityComparer<NTM_OtherPlayer>
    {
        public bool Equals(NTM_OtherPlayer v1, NTM_OtherPlayer v2)
        {
            return v1.pid == v2.pid;
        }

        public int GetHashCode(NTM_OtherPlayer obj)
        {
            return 0;
        }
    }

    /// <summary>
    /// Both points are read once in Awake from children of the Scene object; GetBirthPoint and
    /// GetBattlePoint return them with a random XZ offset of 0.5.
    /// </summary>
    private Vector3 m_BirthPoint;
    private Vector3 m_BattlePoint;
    /// <summary>
    /// NPC points start with each NPC's TalkPosition from Awake. Waypoints are the children of
    /// Scene/WayPoints in child order, and the list stays empty when that node is absent.
    /// </summary>
    private List<Vector3> m_NpcPoints = new List<Vector3>();
    private List<Vector3> m_WayPoints = new List<Vector3>();

    /// <summary>
    /// Shuffled roster that the spawner cycles through; m_LastPlayerIndex is the next position to
    /// try and wraps modulo the roster size. m_ActivePlayers maps pid to each player that is
    /// spawned or still loading.
    /// </summary>
    private List<NTM_OtherPlayer> m_PlayerList = new List<NTM_OtherPlayer>();
    private int m_PlayerLimit = 10;
    private int m_LastPlayerIndex = 0;
    private Dictionary<int, NTM_OtherPlayer> m_ActivePlayers = new Dictionary<int,NTM_OtherPlayer>();

    private GameObject m_ObjScene;
    private GameObject m_ObjOtherPlayers;
    private GameObject m_ObjPlayerNames;

    /// <summary>
    /// Appends each NPC's Position to the existing list without clearing it, so these points sit
    /// alongside the talk positions added in Awake.
    /// </summary>
    public void SetNpcPoints(List<tbl_NpcInfo> npcList)
    {
        for (int i = 0; i < npcList.Count; i++)
        {
            m_NpcPoints.Add(GlobalTools.Float3ToVector3(npcList[i].Position));
        }
    }

    public Vector3 GetRandomWayPoint()
    {
        // Random.Range with int arguments excludes the upper bound, so index falls in [0, Count);
        // the waypoint is then jittered by up to 2 units in XZ.
        int index = Random.Range(0, m_WayPoints.Count);
		return m_WayPoints[index] + GlobalTools.RandomVectorXZ(2.0f);
    }

	public Vector3 GetRandomWayPointByIndex(int index)
	{
		// Returns the exact waypoint with no jitter; index follows child order under
		// Scene/WayPoints.
		return m_WayPoints[index];
	}

    /// <summary>
    /// Will never run to NPC or Nav edge
    /// </summary>
    public Vector3 GetRandomNpcPoint()
    {
        // A scene with no NPC entries falls back to the battle exit point, returned without
        // jitter.
        if (m_NpcPoints.Count == 0)
        {
			return m_BattlePoint;				// for LV_Battle_boss
        }
        else
        {
			int index = Random.Range(0, m_NpcPoints.Count);
			return m_NpcPoints[index] + GlobalTools.RandomVectorXZ(0.5f);
        }
    }

    public Vector3 GetBirthPoint()
    {
        return m_BirthPoint + GlobalTools.RandomVectorXZ(0.5f);
    }

	public Vector3 GetBattlePoint()
	{
		return m_BattlePoint + GlobalTools.RandomVectorXZ(0.5f);
	}

	void Awake()
	{
        Town_Manager.OtherPlayersCtrl = this;
        // Cap on simultaneous other-player models: 15 by default, 10 on Medium graphics and 5 on
        // Low.
        m_PlayerLimit = 15;
		if (GameSetting.GraphicsType == GraphicsTypeEnum.Medium) {
			m_PlayerLimit = 10;
		} else if (GameSetting.GraphicsType == GraphicsTypeEnum.Low) {
			m_PlayerLimit = 5;
		}

        m_ObjScene = GameObject.Find("Scene");
		m_ObjOtherPlayers = GameObject.Find("OtherPlayers");
        m_ObjPlayerNames = GameObject.Find("UI Root/ScenePlayerNames");

		// Both nodes must exist under Scene, because their position is read without a null check,
		// unlike the optional WayPoints node below.
		m_BirthPoint = m_ObjScene.transform.FindChild("SceneStaticRoot/BirthPoint").position;
		m_BattlePoint = m_ObjScene.transform.FindChild("SceneStaticRoot/BattleExit").position;

		Transform tfWayBase = m_ObjScene.transform.FindChild("WayPoints");
		if(tfWayBase != null) {
			for(int i=0;i<tfWayBase.childCount;i++){
                m_WayPoints.Add(tfWayBase.GetChild(i).position);
			}
		}

		// Talk positions of the NPCs in the loaded level seed the points used by
		// GetRandomNpcPoint.
		List<tbl_NpcInfo> list =GameData.FindNpcInfoByLevel(SceneMgr.LoadedSceneName);
		for (int i = 0; i < list.Count; i++) {
			m_NpcPoints.Add (GlobalTools.Float3ToVector3(list[i].TalkPosition));
		}
	}

    void OnDestroy()
    {
        Town_Manager.OtherPlayersCtrl = null;
    }

    void Start()
    {
        if (PlayerData.LastLoginPlayers != null)
        {
            // Repeated pids are removed before any scene-specific filtering, using the comparer
            // above.
            List<NTM_OtherPlayer> dataPlayerList = PlayerData.LastLoginPlayers.Distinct(new OtherPlayer_DistinctBy_pid()).ToList();

            if (SceneMgr.LoadedSceneName.Equals("LV_Battle_boss"))
            {
                m_PlayerList = new List<NTM_OtherPlayer>();
                for (int i = 0; i < dataPlayerList.Count; i++)
                {
                    // In the world boss scene only players at level 45 or above are kept.
                    if (dataPlayerList[i].major.level >= 45)
                    {
                        m_PlayerList.Add(dataPlayerList[i]);
                    }
                }
            }
            else if (SceneMgr.LoadedSceneName.Equals("LV_TownGuild"))
            {
                m_PlayerList = new List<NTM_OtherPlayer>();
                List<NTM_GuildMember> listSorted = PlayerData.GuildMemberSorted;
                for (int i = 0; i < listSorted.Count; i++)
                {
                    // The guild scene builds its roster from the sorted guild member list instead
                    // of the login list. It is capped at 15 and skips the chairman and the local
                    // player, and each kept entry is given the local guild's name and icon.
                    if (m_PlayerList.Count >= 15)
                    {
                        break;
                    }
                    
                    if (listSorted[i].GuildPos == (int)GuildIdentity.ChairMan
                        || listSorted[i].id == PlayerData.PID)
                    {
                        continue;
                    }
                    
                    NTM_OtherPlayer other = listSorted[i].OtherPlayer;
                    other.guildname = PlayerData.GuildInfo.GuildName;
                    other.guildicon = PlayerData.GuildInfo.GuildIcon;
                    
                    m_PlayerList.Add(other);
                }
            }
            else
            {
                m_PlayerList = dataPlayerList;
            }
            // Shuffling changes which players fill the first batch and the order the spawner
            // cycles through them on each visit.
            GlobalTools.RandomOrderList(m_PlayerList);

            // The world boss scene spawns nothing up front and only starts the generator.
            if (!SceneMgr.LoadedSceneName.Equals("LV_Battle_boss"))
            {
                // First batch size, for example: a limit of 10 with 25 roster entries creates 10
                // now, and 4 entries create 4. With zero entries nothing is created and this path
                // starts no spawner.
                int cnt = Mathf.Min(m_PlayerLimit, m_PlayerList.Count);
                if (cnt > 0)
                {
                    //load all these models' resource first !!!
                    List<NTM_OtherPlayer> newList = new List<NTM_OtherPlayer>();
                    for (int i = 0; i < cnt; i++)
                    {
                        newList.Add(m_PlayerList[i]);
                    }
                    // A single bundle load covers all first-batch models, so they are created
                    // together once it completes.
                    List<string> resPathList = ModelHelper.GetPlayerPrefabPathList(newList);

                    StartCoroutine(ResourceMgr.LoadResBundle(resPathList, delegate()
                    {
                        for (int i = 0; i < cnt; ++i)
                        {
                            // enterTown true marks the initial batch; players added later by the
                            // spawner pass false.
                            CreateOtherPlayer(m_PlayerList[i], true);
                        }

                        // Resumes the cycle right after the first batch. With 10 created out of 25
                        // the index is 10; when all 4 of 4 were created, 4 % 4 wraps it to 0.
                        m_LastPlayerIndex = cnt % m_PlayerList.Count;
                        StartCoroutine(GenerateOtherPlayers(m_PlayerLimit));                        // start !
                    }));
                }
            }
            else
            {
                StartCoroutine(GenerateOtherPlayers(m_PlayerLimit));
            }
        }
    }

    /// <summary>
    /// Frees the pid so the spawner may create this player again on a later tick.
    /// </summary>
    public void DeleteOtherPlayer(NTM_OtherPlayer other)
    {
        m_ActivePlayers.Remove(other.pid);
    }

    /// <summary>
    /// Records the pid at once, then loads the player's prefab bundle. When the load finishes it
    /// builds the model under OtherPlayers with a wanderer AI and a name label under
    /// ScenePlayerNames; except on Low graphics, it also adds a pet that follows the model's
    /// NavMeshAgent. If the model cannot be created, the pid is released again.
    /// </summary>
    void CreateOtherPlayer(NTM_OtherPlayer other, bool enterTown)
    {
        m_ActivePlayers[other.pid] = other;
        List<NTM_OtherPlayer> newList = new List<NTM_OtherPlayer>();
        newList.Add(other);
        List<string> resPathList = ModelHelper.GetPlayerPrefabPathList(newList);
        StartCoroutine(ResourceMgr.LoadResBundle(resPathList, delegate()
        {
            GameObject objModel = ModelHelper.CreateModel(other.major.id, null,true);
            if (objModel != null)
            {
                objModel.transform.parent = m_ObjOtherPlayers.transform;
                objModel.transform.localEulerAngles = Vector3.zero;
                ModelHelper.ChangeWeapon(objModel.transform, other.major.id, other.weaponstar,true);

				if(SceneMgr.LoadedSceneName.Equals("LV_Battle_boss")){
					// The world boss scene uses the WorldBoss wander type; other scenes use the
					// default.
					objModel.AddComponent<Town_AIWanderer>().Init(other, enterTown, Town_AIWanderer.WanderType.WorldBoss);
				}else{
					objModel.AddComponent<Town_AIWanderer>().Init(other, enterTown);
				}

                // Already recorded before the load started, so a spawner tick during the load
                // skips this pid.
                m_ActivePlayers[other.pid] = other;

                GameObject objPlayerName = ResourceMgr.CreateGameObject("Prefabs/UI/Task/UI_NpcName", m_ObjPlayerNames.transform, false, false, true, false);
                Town_PlayerName comName = objPlayerName.AddComponent<Town_PlayerName>();
                comName.Init(objModel.transform, other);

                // Pets are skipped on Low graphics and for players whose petid is 0 or less. Pets
                // live under the scene's PetRoot, so they do not count toward the OtherPlayers
                // child limit.
                if (GameSetting.GraphicsType != GraphicsTypeEnum.Low && other.petid > 0)  //****Add pet
                {
                    GameObject objPet = new GameObject();
                    objPet.name = "Pet(" + other.name + ")";
                    objPet.transform.parent = Town_Manager.SceneCtrl.PetRoot.transform;
                    objPet.transform.position = objModel.transform.position;

                    Town_AIPet petAi = objPet.GetComponent<Town_AIPet>();
                    if (petAi == null)
                    {
                        petAi = objPet.AddComponent<Town_AIPet>();
                    }
                    petAi.Init(objModel.GetComponent<NavMeshAgent>(), other.petid, false);
                }
            }
            else
            {
                Debug.LogError("Load model failed: " + other.major.id);
                // Releasing the pid lets the spawner retry this player when its turn in the cycle
                // comes round again.
                m_ActivePlayers.Remove(other.pid);
            }
        }));
    }

    /// <summary>
    /// 降低同屏玩家数量，会造成空洞
    /// </summary>
    IEnumerator GenerateOtherPlayers(int limit)
    {
        int curIndex;
        // Runs while the roster is non-empty. On each tick outside the boss scene, or while the
        // boss is open, it checks whether the OtherPlayers root holds fewer models than limit. If
        // so, it tries the entry at m_LastPlayerIndex, skipping it when its pid is active and
        // otherwise loading its bundle and calling CreateOtherPlayer. The index advances on every
        // tick below the limit, whether or not a player was created, so 3 entries are visited as
        // 0, 1, 2, 0.
        while (m_PlayerList.Count > 0)
        {
			if (!SceneMgr.LoadedSceneName.Equals("LV_Battle_boss") || UI_WorldBoss.IsBossOpen)
			{
                int count = m_ObjOtherPlayers.transform.childCount;
                if (count < limit)
                {
                    if (!m_ActivePlayers.ContainsKey(m_PlayerList[m_LastPlayerIndex].pid))
                    {
                        List<NTM_OtherPlayer> newList = new List<NTM_OtherPlayer>();
                        curIndex = m_LastPlayerIndex;
                        newList.Add(m_PlayerList[curIndex]);
                        List<string> resPathList = ModelHelper.GetPlayerPrefabPathList(newList);

                        StartCoroutine(ResourceMgr.LoadResBundle(resPathList, delegate()
                        {
                            // Creation is skipped if this object was deactivated while the bundle
                            // loaded.
                            if(this.gameObject.activeInHierarchy){
                                CreateOtherPlayer(m_PlayerList[curIndex],false);
                            }
                        }));
                    }
                    m_LastPlayerIndex = (m_LastPlayerIndex + 1) % m_PlayerList.Count;
                }
			}

            yield return new WaitForSeconds(Random.Range(1.0f, 2.0f));
        }
    }

    void OnEnable()
    {
        // Unity calls OnEnable after Awake and before Start, so on the first enable the roster is
        // still empty and this loop ends at once; Start launches the working one.
        // StopAllCoroutines keeps a re-enable from leaving two spawner loops running on this
        // object.
        StopAllCoroutines();
        StartCoroutine(GenerateOtherPlayers(m_PlayerLimit));
    }
}
