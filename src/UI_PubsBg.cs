/*
 * Runs a chest-opening reward presentation: a clickable background panel with four corner light
 * sprites, plus static methods that build a shared 3D chest scene, play a chest and its effect,
 * and then open a hero or item result screen. PlayAnim loads the chest scene, spawns a chest model
 * and effect under the "pos01" anchor, and waits before showing the reward; PlayAnim2 skips the
 * chest and goes straight to the hero screen. Static fields carry state between these methods and
 * the instance click handler. m_AnimIsOver is cleared when a run starts and set once the result UI
 * is initialised, and clicks are ignored until then. initData switches the instance into common
 * mode, which changes what a click closes.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using ProtoBuf;

public class UI_PubsBg : MonoBehaviour
{
	/// <summary>
	/// Background sprite that gets the click collider; BtnClick compares the clicked object against
	/// it.
	/// </summary>
	private GameObject m_SprBg;
	/// <summary>
	/// Set only by initData and invoked from OnDestroy.
	/// </summary>
	private Action m_Callback;
	/// <summary>
	/// False until initData runs; picks between the ten-pull handling and the close-everything
	/// handling in BtnClick and returnBack.
	/// </summary>
	private bool IsCommom = false;
	/// <summary>
	/// Root of the chest scene; CreateTreasureChests builds it only when no object with its name is
	/// found, and OnDestroy destroys it.
	/// </summary>
	public static GameObject m_uiTreasureChests;
	public static GameObject m_Box;   //宝箱
	public static GameObject m_3DBox;   //3d宝箱
	public static GameObject m_3DBoxEffect;   //3d宝箱特效
	/// <summary>
	/// Refilled by Create3DBox from the chest model's animation states; BoxAnim plays entry 0, so
	/// the chest model needs at least one clip.
	/// </summary>
	public static List<string> m_BoxAnimationNameList = new List<string>();    //宝箱动画名字集合
	/// <summary>
	/// Value 4 selects the soul chest model and a fixed effect offset.
	/// </summary>
	private static int m_LotteryType;    //抽奖类型
	public static bool m_IsGoodBox = false;  //控制显示绿色或紫色的宝箱
	public static bool m_AnimIsOver = false;   //宝箱动画是否播放完毕
	public static bool m_isFromTenPump = false;    //是否来自十连抽
	public static GameObject m_3DLight;   //3d宝箱特效灯光
	/// <summary>
	/// 十连抽3dUI 播放队列
	/// </summary>
	public static Queue<int> m_TenDis3DHeroPlayingQueue = new Queue<int>();            //十连抽 同时获得多个英雄 队列
	/// <summary>
	/// Set true by PlayAnim2 and false by PlayAnim; the click and back handlers dequeue the next
	/// hero only while it is false.
	/// </summary>
	public static bool m_IsTenDis3DHeroPlaying = false;                         //是否显示 十连抽 3d UI

	/// <summary>
	/// Computed once at class load from the screen aspect; e.g. 1920x1080 gives
	/// (1.778*0.5625-1)*0.6+1 = 1.0, while 2048x1536 gives (1.333-1)*0.6+1 = 1.2, so Create3D
	/// divides scales and positions by 1.2.
	/// </summary>
	public static float m_AutoFitModulus = (16f / 9f / Screen.width * Screen.height - 1) * 0.6f + 1;

	private void Awake()
	{
		UIManager.CreateUIBg(-1, gameObject, 1f);
		this.m_SprBg = transform.Find("bg/bg_FBarV").gameObject;
		var sprite = this.m_SprBg.GetComponent<UISprite>();
		// A collider matching the sprite's pixel size gives NGUI click events a hit area on the
		// background.
		BoxCollider col = this.m_SprBg.AddComponent<BoxCollider>();
		col.size = new Vector3 (sprite.width, sprite.height, 1f);
		UIEventListener.Get (this.m_SprBg).onClick = BtnClick;

		UISprite uiSprite = transform.Find ("bg/circle").GetComponent<UISprite> ();


		var list = new List<GameObject> ();
		var s = transform.Find("bg/light").gameObject;

		// Four copies of the light template, one per corner; the template itself is hidden
		// afterwards.
		for (var i=0; i<4; i++) {
			var copyObj = Instantiate (s) as GameObject;
			copyObj.transform.parent = s.transform.parent;
			copyObj.transform.localPosition = s.transform.localPosition;
			copyObj.transform.localScale = Vector3.one;
			list.Add (copyObj);
			copyObj.GetComponent<UISprite>().pivot = UIWidget.Pivot.Top;
		}

		s.SetActive (false);

		// Only the x values here survive; the y values are overwritten below with the background's
		// top and bottom edges.
		list [0].transform.localPosition = new Vector3 (-244.43f, 205f);
		list [1].transform.localPosition = new Vector3 (233.44f, 205f);
		list [2].transform.localPosition = new Vector3 (-244.43f, -365f);
		list [3].transform.localPosition = new Vector3 (233.44f, -365f);

		// Rotations mirror the copies so each light points inward from its own corner.
		list [1].transform.eulerAngles = new Vector3(0, -180f, 0);
		list [2].transform.eulerAngles = new Vector3(0, -180f, -180f);
		list [3].transform.eulerAngles = new Vector3(0, 0f, -180f);

		//设置锚点, 用来算高度差, 以计算上下光线坐标
		UIWidget.Pivot pivot = sprite.pivot;
		Vector3 pos = sprite.transform.localPosition;

		// Changing the NGUI pivot moves the transform to the chosen edge, so reading the position
		// after each pivot change yields the top or bottom edge.
		sprite.pivot = UIWidget.Pivot.Top;
		list [0].transform.position = new Vector3(list [0].transform.position.x, sprite.transform.position.y);
		list [1].transform.position = new Vector3(list [1].transform.position.x, sprite.transform.position.y);

		sprite.pivot = UIWidget.Pivot.Bottom;
		list [2].transform.position = new Vector3(list [2].transform.position.x, sprite.transform.position.y);
		list [3].transform.position = new Vector3(list [3].transform.position.x, sprite.transform.position.y);

		// Restoring the pivot and then the saved local position puts the background back where it
		// started.
		sprite.pivot = pivot;
		sprite.transform.localPosition = pos;
	}

	void Start()
	{

	}

	/// <summary>
	/// Calling this before the click handler runs puts the panel into common mode.
	/// </summary>
	public void initData(Action callback = null)
	{
		m_Callback = callback;
		IsCommom = true;
	}

	public static List<string> GetResName()
	{
		return new List<string>() {
			"Pubs/UI_PubsBg"
		};
	}

	/// <summary>
	/// Tears down the shared chest scene and light, since they are static and would outlive this
	/// panel.
	/// </summary>
	void OnDestroy()
	{
		Destroy (m_uiTreasureChests);
        if (m_3DLight != null)
        {
            Destroy(m_3DLight);
        }
		// The callback runs only when a last scene name is recorded and initData supplied one.
		if (SceneMgr.m_LastSceneName != string.Empty) 
		{
			if (m_Callback != null) {
				m_Callback ();
				// After the callback, flag 1002 is set when either flag 9 or flag 42 is set.
				if (PlayerData.GetFlagValue (9)) {
					PlayerData.SetFlagValue (1002, true);
				}
				if (PlayerData.GetFlagValue (42)) {
					PlayerData.SetFlagValue (1002, true);
				}
			}
		}

		// Unregisters the panel and releases the bundle listed by GetResName.
		UIManager.RemoveDict<UI_PubsBg> ();
		UICommon.ReleaseAssetFromDict (UI_PubsBg.GetResName ());
	}

	/// <summary>
	/// Back-navigation counterpart of BtnClick, gated the same way but without checking the hero
	/// screen's UnlockFlag.
	/// </summary>
	private void returnBack()
	{
		//宝箱动画反回上层还有一些动作
        if (!m_AnimIsOver || UI_HeroCollectInfo.s_OpenFlag)
        {
			return;
		}

		if (!IsCommom) {
			if (UIManager.UIExist<UI_PubsHero>() && m_isFromTenPump)    //从十连抽界面过来
			{
				UI_PubsTenPump ui_PubsTenPump = transform.parent.Find ("UI_PubsTenPump").GetComponent<UI_PubsTenPump>();
				// With heroes still queued, the next one is shown only when no hero display is
				// active; otherwise nothing happens.
				if (m_TenDis3DHeroPlayingQueue != null && m_TenDis3DHeroPlayingQueue.Count > 0) {
					if (m_IsTenDis3DHeroPlaying == false) {
						int id = m_TenDis3DHeroPlayingQueue.Dequeue();
						ui_PubsTenPump.Dis3DHero (id, true);
					}
				} else if (ui_PubsTenPump.GetIsAllOpen ()) 
				{
					ui_PubsTenPump.SetTenPumpUIActive (true);
					ui_PubsTenPump.OpenAllBox();
					UIManager.DestroyPubsHero ();
				} else {
					if (m_IsTenDis3DHeroPlaying == false) {
						ui_PubsTenPump.SetTenPumpUIActive (true);
						ui_PubsTenPump.SetDis3DPlayingInfo ();       //重新设置 十连抽 抽到的英雄卡牌
						UIManager.DestroyPubsHero ();
					}
				}
			} 
		} else {
			if (IsCommom) 
			{
				UIManager.DestroyPubsBg();
				UIManager.DestroyPubsHero ();
			}
		}
	 }

	void Update()
	{
		// Registers an empty escape handler again on every frame.
		UIManager.SetEscapeCallback<UI_PubsBg>(delegate()
		{
		});   
    }

	private static void Set3DLightAim()
	{
        // Turning the light off and on again re-enables its components, so the effect replays from
        // its start.
        m_3DLight.SetActive(false);
        m_3DLight.SetActive(true);
	}

	//创建开宝箱背景
	private static void CreateTreasureChests(Action callback = null)
	{
		// When the scene already exists, the callback runs at once and synchronously; otherwise it
		// runs after the bundles load.
		if (GameObject.Find ("UI_TreasureChests") == null) {
			List<string> resList = new List<string> ();
			resList.Add ("Prefabs/Cutscenes/TreasureChests/UI_TreasureChests");
			resList.Add ("Prefabs/Cutscenes/TreasureChests/effect/effect_baoxiang_baozha");

			UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(resList, () => 
			{
				m_uiTreasureChests = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/TreasureChests/UI_TreasureChests", null, false, false);
				m_uiTreasureChests.transform.localScale = new Vector3(1, 1, 1);
				m_uiTreasureChests.transform.localPosition = new Vector3(0, 0, 0);
				m_uiTreasureChests.name = "UI_TreasureChests";
				GameObject camera = m_uiTreasureChests.transform.Find("Camera").gameObject; 
				// Disabled so this camera adds no active AudioListener.
				camera.GetComponent<AudioListener>().enabled = false;
				camera.camera.clearFlags = CameraClearFlags.Depth;
				camera.camera.depth = 4;
				// The mask 2^11 = 2048 selects only layer 11, the layer that SetLayerWithChild
				// gives the light, chest and effect.
				camera.camera.cullingMask = (int)Mathf.Pow(2,11);
				
				m_Box = m_uiTreasureChests.transform.Find("pos01").gameObject;
                m_3DLight = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/TreasureChests/effect/effect_baoxiang_baozha", null, false, false);     //金光灯 模型
                // Assigning transform.parent keeps the world position, so the prefab's own local
                // offset is reapplied relative to the chest anchor.
                Vector3 oldLightPos = m_3DLight.transform.localPosition;
                m_3DLight.transform.parent = m_Box.transform;
                m_3DLight.transform.localPosition = oldLightPos;
                m_3DLight.SetActive(false);
                UICommon.SetLayerWithChild(m_3DLight, 11);

				if (callback != null)
					callback();
			}));
		} else 
		{
			if (callback != null)
				callback();
		}
	}
	
	//动画（宝箱 + 物品）  isChangeToSprite:是否修改层级  Dis3DHeroPlayingQueue
	public static void PlayAnim(int type, int itemId, int _type, int itemCount, bool isChangeToSprite = false)
	{
		//资源加载完成后回调
		Action calback = delegate()
		{
			//保存十连抽 的 queue
			m_isFromTenPump = false;
			m_IsTenDis3DHeroPlaying = false;         //是否显示 十连抽 3d UI

			m_IsGoodBox = false;   //重置(贵重宝箱)
            // e.g. itemId 15000 sets the flag, so Create3DBox uses baoxiang3 instead of baoxiang2.
            if (itemId > 10000 && itemId < 20000)
            {
                m_IsGoodBox = true;
            }
            else if (itemId > 52000 && itemId < 53000 || itemId > 54000 && itemId < 54999)
            {
                m_IsGoodBox = true;
            }
			
			m_AnimIsOver = false;    //动画是否播完
			m_LotteryType = _type;
			
			//加载宝箱需要使用的资源
			List<string> resList = new List<string> ();
			resList.Add ("Prefabs/Cutscenes/TreasureChests/baoxiang2");
			resList.Add ("Prefabs/Cutscenes/TreasureChests/baoxiang3");
			resList.Add ("Prefabs/Cutscenes/TreasureChests/linghunbaoxiang");
			resList.Add ("Prefabs/Cutscenes/TreasureChests/effect/effect_baoxiang");

			
			// The chest is created only after all four bundles load, then the sound and the
			// animation coroutine start.
			UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(resList, () => 
             {
				
				Create3DBox (_type, delegate() {      //创建宝箱
					Tools.PlaySoundByObjPath("Create3DBox");
				 	UIManager.GetCoroutineHost().StartCoroutine (BoxAnim(type, itemId, _type, itemCount, isChangeToSprite));  //开启动画
				});
				
			}));
		};
				
		CreateTreasureChests (calback);      //创建背景宝箱
	}
	
	//开宝箱动画
	private static IEnumerator BoxAnim(int type, int itemId, int _type, int itemCount, bool isChangeToSprite)
	{
		yield return new WaitForSeconds(0.1f);

		// Create3DBox stopped all clips, so CompleteOthers lets the first clip start right away.
		m_3DBox.animation.PlayQueued (m_BoxAnimationNameList[0], QueueMode.CompleteOthers);         //第一段宝箱动画
		Create3DBoxEffect (delegate() {
			UIManager.GetCoroutineHost().StartCoroutine(BoxEffectAnim(type, itemId, _type, itemCount, isChangeToSprite));
		});    
	}
	
	private static IEnumerator BoxEffectAnim(int type, int itemId, int _type, int itemCount, bool isChangeToSprite)
	{
		yield return new WaitForSeconds(0.6f);     //等待宝箱出来之后开始播放

		// Any type other than 0 or 1 leaves m_AnimIsOver false, so clicks on the background stay
		// ignored.
		if (type == 0)      //英雄奖品
		{
			Set3DLightAim();
			
			UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_PubsHero.GetResName(), () => {
				UIManager.GetPubsHero ().InitData (itemId, itemCount, _type, false, isChangeToSprite);
				// The chest and its effect are removed only after the result screen has its data.
				Destroy(m_3DBox);
				Destroy(m_3DBoxEffect);
                m_AnimIsOver = true;       //动画播完
			}));
			
		} else if (type == 1)     //物品奖品
		{ 
			UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_PubsItem.GetResName(), () => {
				UI_PubsItem uiPubsItem = UIManager.GetPubsItem();
				uiPubsItem.InitData(itemId, itemCount, _type);
				// Pops up only the item screen's "dialog" child.
				NGuiHelper.NGuiPopup(uiPubsItem.gameObject.transform.Find("dialog").gameObject);	
				Destroy(m_3DBox);
				Destroy(m_3DBoxEffect);	
                m_AnimIsOver = true;       //动画播完
			}));
		}
	}

	/// <summary>
	/// Reuses the chest scene and light but spawns no chest model; the queue is stored by
	/// reference, so dequeuing here changes the caller's queue.
	/// </summary>
	public static void PlayAnim2(int itemId, int starNum, bool isChangeToSprite, int _type = 0, Queue<int> Dis3DHeroPlayingQueue = null, bool combo = false, bool issetlayer = false)
	{
		//资源加载完成后回调
		Action calback = delegate()
		{
			m_isFromTenPump = combo;
			m_TenDis3DHeroPlayingQueue = Dis3DHeroPlayingQueue;
			m_IsTenDis3DHeroPlaying = true;         //是否显示 十连抽 3d UI
			m_AnimIsOver = false;    //动画是否播完
			m_LotteryType = _type;

			UIManager.GetCoroutineHost().StartCoroutine(HeroAnim(itemId, starNum, isChangeToSprite, _type, combo, issetlayer));
		};
				
		CreateTreasureChests (calback);
	}
	
	private static IEnumerator HeroAnim(int itemId, int starNum, bool isChangeToSprite, int _type, bool combo, bool issetlayer)
	{
		// Waits the same 0.6 seconds as the chest path even though no chest is shown.
		yield return new WaitForSeconds(0.6f);     //等待宝箱出来之后开始播放
		
		Set3DLightAim();
		
		UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_PubsHero.GetResName(), () => {
			//第三个参数 type：0代表从宝箱进来／1代表从召唤界面进来／2代表从十连抽界面进来, 如果从宝箱和召唤进来 talbe数据直接写死
			UIManager.GetPubsHero ().InitData (itemId, starNum, _type, true, isChangeToSprite, combo, issetlayer);
            m_AnimIsOver = true;       //动画播完
		}));	
	}

	//创建指定模型
	private static GameObject Create3D(GameObject obj, GameObject model, Vector3 Scale, Vector3 Position, Vector3 Rotation)
	{
		//清掉上一次调用
		Destroy (obj);

		obj = model;
		obj.transform.parent = m_Box.transform;
		// At a 1.2 modulus, a scale of 1.5 becomes 1.25.
		obj.transform.localScale = Scale / m_AutoFitModulus;
		obj.transform.localPosition = Position / m_AutoFitModulus;
		obj.transform.localRotation = Quaternion.Euler(Rotation);			
		// Clips play once rather than looping.
		obj.animation.wrapMode = WrapMode.Once; 
		UICommon.SetLayerWithChild(obj, 11);

		return obj;
	}

	//创建3d宝箱
	private static void Create3DBox(int lotteryType, Action callBack)
	{
		string path = string.Empty;
		Vector3 scale, rotation; 
		if (lotteryType == 4) {            //4是打开灵魂宝箱的动画
			path = "Prefabs/Cutscenes/TreasureChests/linghunbaoxiang";
			// The negative x scale mirrors the soul chest model.
			scale = new Vector3 (-0.05f, 0.05f, 0.05f);
			rotation = new Vector3 (-5f, -30f, 0f);
		} else 
		{
			scale = new Vector3 (1.5f, 1.5f, 1.5f);
			rotation = new Vector3 (0f, 0f, 0f);
			if (m_IsGoodBox) 
			{
				path = "Prefabs/Cutscenes/TreasureChests/baoxiang3";
			} else 
			{
				path = "Prefabs/Cutscenes/TreasureChests/baoxiang2";
			}
		}
		GameObject model = ResourceMgr.CreateGameObject(path, null, false, false);
		// The anchor's own localPosition is reused as the offset under that anchor.
		m_3DBox = Create3D(m_3DBox, model, scale, m_Box.transform.localPosition, rotation);
		
		m_3DBox.animation.Stop();      //先停住动画
		// Cleared first so the list holds only the current model's clip names.
		m_BoxAnimationNameList.Clear();
		foreach (AnimationState state in m_3DBox.animation) {
			m_BoxAnimationNameList.Add(state.name);	
		}
			
		if (callBack != null) 
		{
			callBack ();
		}
	}
	
	//创建3d宝箱效果
	private static void Create3DBoxEffect(Action callBack)
	{
		UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle("Prefabs/Cutscenes/TreasureChests/effect/effect_baoxiang", () => {
			GameObject model = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/TreasureChests/effect/effect_baoxiang", null, false, false);
			// The soul chest uses a fixed offset and tilt; other chests reuse the anchor position.
			if (m_LotteryType == 4) {    //灵魂宝箱位置特殊处理
				m_3DBoxEffect = Create3D(m_3DBoxEffect, model, new Vector3(1.5f, 1.5f, 1.5f), 
				                        new Vector3(-0.01f, 0.025f, -0.0009f), new Vector3(-4.67f, 14.48f, -6.057f));
			} else {
				m_3DBoxEffect = Create3D(m_3DBoxEffect, model, new Vector3(1.5f, 1.5f, 1.5f), 
				                        m_Box.transform.localPosition, new Vector3(0f, 0f, 0f));
			}	
			m_3DBoxEffect.animation.Play ();	
			
			if (callBack != null) 
			{
				callBack ();
			}
			
		}));
	}


	/// <summary>
	/// The ten-pull branch needs every condition: not in common mode, a click on the background, an
	/// open hero screen and a run started by PlayAnim2 with combo set.
	/// </summary>
	void BtnClick(GameObject obj)
	{
		if (!m_AnimIsOver || UI_HeroCollectInfo.s_OpenFlag) {
			return;
		}
		if (!IsCommom && obj == m_SprBg && UIManager.UIExist<UI_PubsHero>() && m_isFromTenPump) {
			UI_PubsTenPump ui_PubsTenPump = transform.parent.Find ("UI_PubsTenPump").GetComponent<UI_PubsTenPump>();
			if (m_TenDis3DHeroPlayingQueue != null && m_TenDis3DHeroPlayingQueue.Count > 0) {
				if (m_IsTenDis3DHeroPlaying == false) {
					int id = m_TenDis3DHeroPlayingQueue.Dequeue();
					ui_PubsTenPump.Dis3DHero (id, true);
				}
			} else {
				UI_PubsHero ui_PubsHero = UIManager.FindUI<UI_PubsHero>();
				// Nothing closes until the hero screen reports UnlockFlag.
				if (ui_PubsHero.UnlockFlag) {
					if (ui_PubsTenPump.GetIsAllOpen ()) {
						ui_PubsTenPump.SetTenPumpUIActive (true);
						ui_PubsTenPump.OpenAllBox ();
						UIManager.DestroyPubsHero (); 
					} else {
						if (m_IsTenDis3DHeroPlaying == false) {
							ui_PubsTenPump.SetTenPumpUIActive (true);
							ui_PubsTenPump.SetDis3DPlayingInfo ();       //重新设置 十连抽 抽到的英雄卡牌
							UIManager.DestroyPubsHero ();
						}
					}
				} 
			}

		} else {
			// In common mode a click closes both the background and the hero screen once the hero
			// screen is unlocked.
			if (IsCommom) {
				UI_PubsHero ui_PubsHero = UIManager.FindUI<UI_PubsHero>();
				if (ui_PubsHero.UnlockFlag) {
					UIManager.DestroyPubsBg ();
					UIManager.DestroyPubsHero ();
				}
			}
		}
	}

}
