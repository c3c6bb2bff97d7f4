/*
 * Builds the pub's 3D scene. Awake limits the camera to layer 0 and collects the four role
 * positions. CreateMod chooses NPC models by pub type, loads their bundles, and then CreateHeroMod
 * places each model at a slot with a collider and a looping idle animation. When the NPC 60 model
 * is created, it also gets four hidden effect objects, which GetNewNpcEffectList exposes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 酒馆3D场景管理类
/// 负责创建和管理酒馆中的3D模型显示，包括英雄模型、雇佣兵模型等
/// </summary>
public class UI_Pubs3D : MonoBehaviour
{
	private List<Transform> m_PosList;
	private List<GameObject> m_NewNpcEffectList;
	private void Awake()
	{
		Camera cameraMain = transform.Find("Main Camera").GetComponent<Camera>();
		// A mask of 1 renders layer 0 only; CreateHeroMod moves each model and its children to
		// layer 0 so they are drawn.
		cameraMain.cullingMask = 1;
		m_PosList = new List<Transform>();
		m_PosList.Add(transform.Find("rolepos1"));
		m_PosList.Add(transform.Find("rolepos2"));
		m_PosList.Add(transform.Find("rolepos3"));
		m_PosList.Add(transform.Find("rolepos4"));
	}

	void Start()
	{

	}

	void Update()
	{

	}

	public List<Transform> GetHeroPosTransform()
	{
		return m_PosList;
	}

	/// <summary>
	/// Builds a new list on each call from the item position nodes itempos1..itempos4.
	/// </summary>
	public List<Transform> GetPosTransform()
	{
		return new List<Transform>() { transform.Find("itempos1"), transform.Find("itempos2"), transform.Find("itempos3"), transform.Find("itempos4") };
	}

	/// <summary>
	/// 根据酒馆类型创建对应的3D模型
	/// </summary>
	/// <param name="_type">酒馆类型</param>
	public void CreateMod(PubType _type)
	{
		// NPC 5 is always loaded and placed at slot 0. For example, SoulBox loads 5, 16 and 17,
		// then places 17 at slot 1 and 16 at slot 2. Korea_SoulBox fills all four slots. Any other
		// type shows only NPC 5.
		List<string> list = new List<string>();
		list.Add(GameData.FindNpcInfo(5).Prefab);
		if (_type == PubType.Normal)
		{
			list.Add(GameData.FindNpcInfo(17).Prefab);
		}
		else if (_type == PubType.SoulBox)
		{
			list.Add(GameData.FindNpcInfo(16).Prefab);
			list.Add(GameData.FindNpcInfo(17).Prefab);
		}
		else if (_type == PubType.Korea)
		{
			list.Add(GameData.FindNpcInfo(60).Prefab);
			list.Add(GameData.FindNpcInfo(17).Prefab);
		}
		else if (_type == PubType.Korea_SoulBox)
		{
			list.Add(GameData.FindNpcInfo(16).Prefab);
			list.Add(GameData.FindNpcInfo(60).Prefab);
			list.Add(GameData.FindNpcInfo(17).Prefab);
		}

        // The coroutine runs on UIManager's coroutine host rather than on this component.
        UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(list, () =>
		{
			CreateHeroMod(5, 0, 180);

			if (_type == PubType.Normal)
			{
				CreateHeroMod(17, 1, 180);
			}
			else if (_type == PubType.SoulBox)
			{
                CreateHeroMod(17, 1, 180);
				CreateHeroMod(16, 2, 180);
			}
			else if (_type == PubType.Korea)
			{
				CreateHeroMod(60, 1, 180);
				CreateHeroMod(17, 2, 180);
			}
			else if (_type == PubType.Korea_SoulBox)
			{
				CreateHeroMod(60, 1, 180);
				CreateHeroMod(17, 2, 180);
                CreateHeroMod(16, 3, 180);
			}
		}));
	}

	/// <summary>
	/// 创建英雄模型
	/// </summary>
	/// <param name="NpcID">NPC ID</param>
	/// <param name="pos">位置索引</param>
	/// <param name="Rotation">旋转角度</param>
	/// <returns>创建的游戏对象</returns>
	private GameObject CreateHeroMod(int NpcID, int pos, int Rotation)
	{
		GameObject obj = ResourceMgr.CreateGameObject(GameData.FindNpcInfo(NpcID).Prefab);
		if (obj != null)
		{
			// pos indexes m_PosList, so it must be 0 to 3.
			obj.transform.parent = m_PosList[pos];

			BoxCollider collider = obj.AddComponent<BoxCollider>();
			collider.center = new Vector3(0, 0.75f, 0);
			// NPC 16 is shown at 0.6 scale with a 1x2x1 collider; other NPCs use full scale and a
			// 0.8x1x1 collider. All colliders are centred 0.75 up.
			if (NpcID == 16)
			{
				obj.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
				collider.size = new Vector3(1f, 2, 1);
			}
			else
			{
				obj.transform.localScale = new Vector3(1f, 1f, 1f);
				collider.size = new Vector3(0.8f, 1, 1);
			}
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.Euler(new Vector3(0, Rotation, 0));
			obj.name = "hero" + pos;

			UICommon.SetLayerWithChild(obj, 0);

			// Automatic playback is turned off; the looping ActionPlayModelAnim added below plays
			// the idle clip instead.
			obj.animation.playAutomatically = false;
			//播放待机动作
			List<string> actionList = new List<string>();
			if (NpcID == 17)
			{
				//慕薇薇
				actionList.Add("stand2");
			}
			else if (NpcID == 60)
			{
				//黑衣女
				actionList.Add("chouka idle");
				// These four effect objects are attached to a finger bone and a prop dummy of the
				// model, and each starts inactive.
				GameObject tobaccoLeftObj = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/Pub/effect_gaojichouka_1_shouzhi");
				GameObject tobacco1 = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/Pub/effect_gaojichouka_1_shu");
				GameObject tobacco2 = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/Pub/effect_gaojichouka_1_shu_2");
				GameObject tobacco3 = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/Pub/effect_gaojichouka_1_shu_3");

				tobaccoLeftObj.transform.parent = obj.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Bip001 R Finger0");
				tobaccoLeftObj.transform.localPosition = Vector3.zero;
				tobaccoLeftObj.transform.localScale = Vector3.one;
				tobaccoLeftObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
				tobaccoLeftObj.SetActive(false);

				tobacco1.transform.parent = obj.transform.Find("Bip001/Bip001 Prop2/Dummy001");
				tobacco1.transform.localPosition = Vector3.zero;
				tobacco1.transform.localScale = Vector3.one;
				tobacco1.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
				tobacco1.SetActive(false);

				tobacco2.transform.parent = obj.transform.Find("Bip001/Bip001 Prop2/Dummy001");
				tobacco2.transform.localPosition = Vector3.zero;
				tobacco2.transform.localScale = Vector3.one;
				tobacco2.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
				tobacco2.SetActive(false);

				tobacco3.transform.parent = obj.transform.Find("Bip001/Bip001 Prop2/Dummy001");
				tobacco3.transform.localPosition = Vector3.zero;
				tobacco3.transform.localScale = Vector3.one;
				tobacco3.transform.localRotation = Quaternion.Euler(Vector3.zero);
				tobacco3.SetActive(false);

				//将黑衣女烟卷小烟花的特效递交出去
				m_NewNpcEffectList = new List<GameObject>();
				m_NewNpcEffectList.Add(tobaccoLeftObj);
				m_NewNpcEffectList.Add(tobacco1);
				m_NewNpcEffectList.Add(tobacco2);
				m_NewNpcEffectList.Add(tobacco3);
			}
			else
			{
				actionList.Add("stand");
			}

            
			// The idle runs at 2 + pos speed for 0.5 s and then at normal speed. Slot 0 therefore
			// advances 1 s into its clip and slot 3 advances 2.5 s, so each slot's idle is at a
			// different point.
			obj.animation[actionList[0]].speed = 2 + pos;
			iAction.AddAction(obj, new ActionSequence(new ActionInterval(0.5f), new ActionCallback(() =>
			{
				obj.animation[actionList[0]].speed = 1;
			})));

			iAction.AddAction(obj, new ActionSequence(new ActionForever(new ActionPlayModelAnim(obj, actionList))));
		}
		else
		{
			// On failure the method logs the error and returns null.
			Debug.LogError("Find Hero " + NpcID + "Mod failed");
		}
		return obj;
	}

	public List<GameObject> GetNewNpcEffectList()
	{
		return m_NewNpcEffectList;
	}
}
