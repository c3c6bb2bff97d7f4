/*
 * Runs the tower lobby scene and decides which tower layer the player is on. Awake registers the
 * instance and starts PreloadRes, which does its steps in order. It loads the scene, lightmap,
 * ground-point and birth-effect bundles, rebuilds GroundPoints and the camera, and waits for the
 * loading screen to close. It then plays music, opens the main tower UI at a layer chosen from
 * PlayerData progress, and spawns the team. GetNowTowerID applies the same progress rules to
 * return a tower ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleTower_Manager : MonoBehaviour
{
	
	/// <summary>
	/// Track passed to Tools.PlayBgm once loading has finished.
	/// </summary>
	public static string s_BGM;
	
	/// <summary>
	/// Used only when the current layer is below the max: true opens the next layer, false reopens
	/// the current one.
	/// </summary>
	public static bool s_IsPassed = true;
	

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so RefreshHeros does nothing while no lobby exists.
	/// </summary>
	static BattleTower_Manager s_TowerMgr;

	Transform m_Root;
	Transform m_HeroRoot;

	/// <summary>
	/// Scales a 30 degree field of view by the ratio of 16:9 to the screen aspect: 1920x1080 gives
	/// 30, and 2048x1536 gives 1.7778*0.75*30 = 40.
	/// </summary>
	float m_FovDefault = 1.77777778f / Screen.width * Screen.height * 30f;
	public static void StartBattle()
	{
		// The object named Battle_Local_326 must exist, since .transform is read straight off the
		// Find result.
		Transform root = GameObject.Find("Battle_Local_326").transform; 
        CampaignMain campaign = root.gameObject.AddComponent<CampaignMain>(); 
	}
	
	void Awake()
	{
		s_TowerMgr = this;

		// Resets time scale so the lobby runs at normal speed on entry.
		Time.timeScale = 1;
		m_Root = GameObject.Find("Battle_Local_326").transform;
		m_HeroRoot = transform.Find("Heros");
		
		UI_Loading uiLoading = UIManager.GetLoading ();
		
		uiLoading.StartLoadModuleWith3DObj (99f);
		uiLoading.FadeFrameMax = 0;
		StartCoroutine (PreloadRes());
	}
	
	void OnDestroy()
	{
		// Six matches the length of m_Heros.
		for (int i=0;i<6;i++)
		{
			if (m_Heros[i] != null)
			{
				Destroy(m_Heros[i].gameObject);
				m_Heros[i]=null;
			}
		}
		s_TowerMgr = null;
	}
	
	void CreateEffect(Transform parent)
	{
		string path = "Prefabs/Effects/Battle/Birth";
		GameObject v = ResourceMgr.CreateGameObject(path, parent,false,true,true,false);
		v.transform.localPosition=Vector3.zero;
		v.transform.localEulerAngles=Vector3.zero;
	}
	
	/// <summary>
	/// One slot per team position; the slot index also selects that hero's spawn points.
	/// </summary>
	Transform[] m_Heros = new Transform[6];
	
	/// <summary>
	/// Enlarges heroes on narrower screens: 16:9 gives 1.0, while 4:3 gives (1.3333-1)*0.6+1 = 1.2.
	/// </summary>
	float m_HeroScaleAdjust = (1.77777778f / Screen.width * Screen.height - 1) * 0.6f  + 1f;
	
	Transform CreateHero(int heroID, int heroIndex, int posIndex)
	{
		// Placed at point (heroIndex, posIndex), then turned to face point (heroIndex, 1).
		Transform trans = Battle_Manager.PointsMgr.GetPoint(heroIndex,posIndex);
		string path =  HeroWrapper.FindHero3DPath(heroID);
		GameObject go = ResourceMgr.CreateGameObject(path,m_HeroRoot,false,false,true,false);

		if(go==null)
		{
			Debug.LogError("CreateHero "+path+", "+heroID);
		}
		go.transform.position = trans.position;
		go.transform.rotation = trans.rotation;
		go.transform.LookAt(Battle_Manager.PointsMgr.GetPoint(heroIndex,1).position);
		go.transform.localScale = go.transform.localScale * m_HeroScaleAdjust;
		
		// Simple adds a shadow to the model itself; Hard changes the global shadow distance for
		// every hero spawned.
		if (GameSetting.ShadowType == ShadowTypeEnum.Simple)
		{
			//simple 阴影：角色本身增加阴影
			ModelHelper.AddShadow(go.transform,heroID);
		}
		else if (GameSetting.ShadowType == ShadowTypeEnum.Hard)
		{
			//hard 阴影：场景使用光照烘培
			QualitySettings.shadowDistance = 150;
		}
		//阴影--end
		
		
		CreateEffect(go.transform);
		return go.transform;
	}
	
	//创造大厅里面的武将
	IEnumerator CreateHeros(List<int> idList)
	{
		List<string> resPath= new List<string>();
		resPath.AddRange(BattleDisp_Util.GetAllCharactersPath(idList));
		// Cleared by the load callback; the loop below keeps waiting if the callback has not fired
		// when the load coroutine returns.
		bool waitFlag = true;
		yield return StartCoroutine(ResourceMgr.LoadResBundle(resPath, () =>
		                                                      {
			waitFlag = false;
		}));
		while (waitFlag)
			yield return null;
		
		//创造人物
		for (int i=0;i<idList.Count;i++)
		{
			// Any hero already in a slot is destroyed before respawning, and an ID of zero or less
			// leaves that slot empty.
			if (m_Heros[i] != null)
			{
				GameObject.Destroy(m_Heros[i].gameObject);
				m_Heros[i]=null;
			}
			if (m_Heros[i] == null)
			{
				int heroIndex = i;
				int heroID = idList[i];
				if (heroID > 0)
				{
					m_Heros[i] = CreateHero(heroID,heroIndex,0);
					ModelHelper.ChangeWeapon(m_Heros[heroIndex].transform, heroID, -1,false);
					// Weapon is swapped first, then the looping standZD idle is faded in over 0.1
					// seconds.
					m_Heros[i].animation["standZD"].wrapMode = WrapMode.Loop;	
					m_Heros[i].animation.CrossFade("standZD",0.1f);
				}
			}
		}
	}
	
	public static void RefreshHeros()
	{
		if (s_TowerMgr != null)
		{
			s_TowerMgr._RefreshHeros(); 
		}
	}
	
	void _RefreshHeros()
	{
		StartCoroutine(CreateHeros(HeroWrapper.GetHeroTeamID()));
	}
	
	IEnumerator PreloadRes()
	{
		List<string> resPath= new List<string>();
		string scenePath = "Prefabs/Scenes/"+StageWrapper.BattleSceneName+"/Environment";
		string lightmapPath = "LightMap/"+StageWrapper.BattleSceneName+"/LightmapFar-0"; 
		
		resPath.Add(scenePath);
		resPath.Add(lightmapPath);
		resPath.Add("Prefabs/Scenes/Battle/GroundPoints");		
		resPath.Add ("Prefabs/Effects/Battle/Birth");
		bool waitFlag = true;
        yield return StartCoroutine(ResourceMgr.LoadResBundle(resPath, () =>
        {
            waitFlag = false;
        }));

        while (waitFlag)
            yield return null;
		
		ResourceMgr.CreateGameObject(scenePath, m_Root,true,false,true,false);
		LightMapMgr.SetLightMap(lightmapPath);
		
		// The GroundPoints already under the root is replaced by a fresh instance at the same
		// local position.
		Transform oldGroundPoints = m_Root.Find("GroundPoints");
		Vector3 oldPos = oldGroundPoints.transform.localPosition;
		GameObject.Destroy(oldGroundPoints.gameObject);
		
		GameObject groundPoints = ResourceMgr.CreateGameObject("Prefabs/Scenes/Battle/GroundPoints",null,false,false,true,false);
		GlobalTools.AddChild(m_Root,groundPoints.transform,false, false);
		groundPoints.transform.localPosition = oldPos;
		
		//镜头
		Transform transCamera = groundPoints.transform.Find("CameraMain");
		transCamera.GetComponent<Camera>().fieldOfView = m_FovDefault;
		
		Transform transTarget = groundPoints.transform.Find("CameraTarget");
		transCamera.rotation = Quaternion.Euler(25.5f, 90, 0);			
		// Places the camera 58 units back from the target along its own view direction, pitched
		// 25.5 degrees and turned 90.
		transCamera.position = (transTarget.position - transCamera.rotation* new Vector3(0,0,58)); 
		
		//等待加载界面关闭
		yield return StartCoroutine(UIManager.WaitDestroyLoading(true));
		
		Debug.Log ("PlayerData.CurTowerLayer:"+PlayerData.CurTowerLayer);
		Debug.Log ("PlayerData.MaxTowerLayer:"+PlayerData.MaxTowerLayer);
		Debug.Log ("PlayerData.MaxTowerStar:"+PlayerData.MaxTowerStar);
		
		Tools.PlayBgm(s_BGM,true);
		
		StartCoroutine(UICommon.LoadUIRes(UI_EchoChromeMain.GetResName(), () =>
		                                  {
			UI_EchoChromeMain uiMain =UIManager.GetEchoChromeMain();
			
			// With Cur=300005, Max=300007 and s_IsPassed true, the UI opens layer 300006. When Cur
			// is above Max, no branch runs and Init is not called.
			if (PlayerData.CurTowerLayer < PlayerData.MaxTowerLayer)
			{		
				if (s_IsPassed)
				{
					uiMain.Init(PlayerData.CurTowerLayer+1,false,false);
				}
				else
				{
					uiMain.Init (PlayerData.CurTowerLayer,false,false);
				}
				
			}
			else if (PlayerData.CurTowerLayer == PlayerData.MaxTowerLayer
			         && PlayerData.MaxTowerStar >= 3)
			{
				// At or past the configured cap, the current layer opens with the last flag set;
				// otherwise the next layer opens with the middle flag set.
				if(PlayerData.CurTowerLayer >=300000+GameConfig.maxTowerLv)
					uiMain.Init(PlayerData.CurTowerLayer,false,true);
				else
					uiMain.Init(PlayerData.CurTowerLayer+1,true,false);
			}
			else if  (PlayerData.CurTowerLayer == PlayerData.MaxTowerLayer
			          && PlayerData.MaxTowerStar < 3)
			{
				uiMain.Init(PlayerData.CurTowerLayer,false,false);
			}
		}, null));
		
		// Runs once the UI load has been started, without waiting for it to finish.
		_RefreshHeros();
		
	}

	/// <summary>
	/// IDs are 300000 plus the layer. A MaxTowerLayer of 0 is written back as 300001, and a current
	/// layer of 0 maps to 300001 or 300002. The cap is the tower table's row count: Cur=Max=300004
	/// with 3 stars and 10 rows returns 300005. Returns 0 when Cur exceeds Max.
	/// </summary>
	public static int GetNowTowerID()
	{
		if(PlayerData.MaxTowerLayer==0)
			PlayerData.MaxTowerLayer = 300001;

		if (PlayerData.CurTowerLayer < PlayerData.MaxTowerLayer)
		{
			if(PlayerData.CurTowerLayer!=0)
			{
				return PlayerData.CurTowerLayer;
			}
			else
			{
				return 300001;
			}
		}
		else if (PlayerData.CurTowerLayer == PlayerData.MaxTowerLayer && PlayerData.MaxTowerStar >= 3)
		{
			List<tbl_towers_info> towers= GameDataBase.GetData<tbl_towers_info>();
			if(PlayerData.CurTowerLayer >= 300000+towers.Count)
			{
				
				if(PlayerData.CurTowerLayer!=0)
				{
					return PlayerData.CurTowerLayer;
				}
				else
				{
					return 300001;
				}
				
			}
			else
			{
				if(PlayerData.CurTowerLayer!=0)
				{
					return PlayerData.CurTowerLayer+1;
				}
				else
				{
					return 300002;
				}
			}
		}
		else if  (PlayerData.CurTowerLayer == PlayerData.MaxTowerLayer && PlayerData.MaxTowerStar < 3)
		{
			if(PlayerData.CurTowerLayer!=0)
			{
				return PlayerData.CurTowerLayer;
			}
			else
			{
				return 300001;
			}
		}
		return 0;
	}

}
