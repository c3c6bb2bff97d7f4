/*
 * Drives the result screen shown after a tower floor battle. Init picks one of two paths from the
 * pass type. On a full-star pass it builds three condition rows and fades them in and out in
 * OpenBox, then PlayAnim loads the treasure-chest scene and 3D chest, whose animation spawns
 * reward icons from PlayerData.BattleRewardData and reveals the item panel. On any other result it
 * marks each row's star from BattleMain.TowerStar and fades the rows in through ShowCondition.
 * Static fields hold the chest scene, models and clip names shared with the static loader. Awake
 * must run before Init, and every exit goes through returnback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UI_EchoChromePass : MonoBehaviour
{
	static public List<string> m_BoxAnimationNameList = new List<string>();
	/// <summary>
	/// Evaluated once, when the static field is initialized. Worked example: at 1920x1080 the ratio
	/// (16/9)/1920*1080 is 1, so the result is (1-1)*0.6+1 = 1; at 1024x768 the ratio is 1.333,
	/// giving 0.333*0.6+1 = 1.2. Create3D divides the scale and position of 3D models by this
	/// value.
	/// </summary>
	static public float m_AutoFitModulus = ((16f / 9f) / Screen.width * Screen.height - 1) * 0.6f + 1;

	/// <summary>
	/// Set by Init and read again by returnback to choose between going straight to the next floor
	/// and waiting for TowerEnd.
	/// </summary>
	private Enum_PassType m_Passtype;

    GameObject m_GoPassUI;	
	GameObject m_GoOpenBoxAciton;
	GameObject m_GoGetItemsUI;	

	UIButton m_BtnUnPassGoOn;
	UIButton m_BtnPassGoOn;

	GameObject m_GoCondition;
	GameObject m_GoUnPass;
	
	UILabel m_LabPassUITitle;
	GameObject m_GoPassUITitle1;
	GameObject m_GoPassUITitle2;

	UILabel m_LabGetItemsUITitle;
	GameObject m_GoGetItemsUITitle1;
	GameObject m_GoGetItemsUITitle2;
	
	/// <summary>
	/// Static so that Create3D can destroy the previous chest when a new one replaces it.
	/// </summary>
	static public GameObject m_3DBox;
	/// <summary>
	/// Set by CreateTreasureChests; Create3D parents every 3D model under it, so the chest scene
	/// must be loaded before any model is created.
	/// </summary>
	static public GameObject m_Box;
	static public GameObject m_3DBoxEffect;
	static public bool m_AnimIsOver;
	
	static public GameObject m_uiTreasureChests;
	static public GameObject m_3DLight;
	
	GameObject m_Actionitem;

	/// <summary>
	/// Floors are numbered from 300001; the displayed floor number is PassID - 300000, and BoxAnim
	/// and BoxEffectAnim compare it with 300000 plus the tower table's row count.
	/// </summary>
	int m_PassID;

	/// <summary>
	/// Detached from the chest in BoxAnim so that it outlives Destroy(m_3DBox).
	/// </summary>
	GameObject m_key;

	/// <summary>
	/// Reward icons in creation order; the position in this list decides each icon's final slot in
	/// the item panel.
	/// </summary>
	private List<GameObject> m_Itemlist = new List<GameObject>();
	/// <summary>
	/// Both dictionaries are keyed by fresh clones from CreatItem, so keys never collide;
	/// ShowItemTip reads the ID and count from them.
	/// </summary>
	private Dictionary<GameObject, int> m_ItemDic = new Dictionary<GameObject, int>();
	/// <summary>
	/// Rows in display order; entry 0 is the template m_GoCondition itself and later entries are
	/// clones of it.
	/// </summary>
	private List<GameObject> m_ConditionList = new List<GameObject>();
	private Dictionary<GameObject, int> m_itemNumdic = new Dictionary<GameObject, int>();

	/// <summary>
	/// Caches children by path and hides everything the animations reveal later. Transform.Find
	/// returns null for a missing path, so a renamed prefab child makes this method throw.
	/// </summary>
	void Awake()
    {
        m_GoPassUI = transform.Find("tongguanxingshu").gameObject;
        m_BtnUnPassGoOn = m_GoPassUI.transform.Find("jixumaoxian/siliao").GetComponent<UIButton>();
        m_GoCondition = m_GoPassUI.transform.Find("tiaojian").gameObject;
        m_GoUnPass = m_GoPassUI.transform.Find("weinenghuode3xing_lbl").gameObject;
        m_LabPassUITitle = m_GoPassUI.transform.Find("gongxitonggua_lbl").GetComponent<UILabel>();		
		m_GoPassUITitle1 = m_GoPassUI.transform.Find("caidai1_icon").gameObject;
		m_GoPassUITitle2 = m_GoPassUI.transform.Find("guangxiao_icon").gameObject;
		m_GoPassUITitle1.SetActive(false);
		m_GoPassUITitle2.SetActive(false);
		
		m_GoOpenBoxAciton = transform.Find("baoxiangdonghua").gameObject;
		m_Actionitem = m_GoOpenBoxAciton.transform.Find("icon").gameObject;
		m_Actionitem.SetActive(false);
		m_GoOpenBoxAciton.SetActive(false);

		m_GoGetItemsUI = transform.Find("huodeyaoshi").gameObject;
		m_GoGetItemsUI.transform.Find("item/icon").gameObject.SetActive(false);
		m_BtnPassGoOn = m_GoGetItemsUI.transform.Find("jixumaoxian/siliao").GetComponent<UIButton>();
		// The button's parent is hidden rather than the button, so BoxEffectAnim can reveal the
		// whole group at once.
		m_BtnPassGoOn.transform.parent.gameObject.SetActive(false);		
		m_LabGetItemsUITitle = m_GoGetItemsUI.transform.Find("gongxitonggua_lbl").GetComponent<UILabel>();
		m_GoGetItemsUITitle1 = m_GoGetItemsUI.transform.Find("caidai1_icon").gameObject;
		m_GoGetItemsUITitle2 = m_GoGetItemsUI.transform.Find("guangxiao_icon").gameObject;
		m_GoGetItemsUITitle1.SetActive(false);
		m_GoGetItemsUITitle2.SetActive(false);
		m_GoGetItemsUI.transform.Find("huodeyaoshi_lbl").gameObject.SetActive(false);
		m_GoGetItemsUI.SetActive(false);

		// Both continue buttons end in returnback through GoNext.
		UIEventListener.Get(m_BtnUnPassGoOn.gameObject).onClick = GoNext;
		UIEventListener.Get(m_BtnPassGoOn.gameObject).onClick = GoNext;

		UICommon.SetAnchorPosByScreen (new List<UIAnchor> (){m_BtnUnPassGoOn.transform.parent.GetComponent<UIAnchor>(),m_BtnPassGoOn.transform.parent.GetComponent<UIAnchor>()},transform.gameObject);
    }
	
	/// <summary>
	/// Returns a new list on each call, so a caller may change it freely.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> list = new List<string>() {
			"EchoChrome/UI_EchoChromePass"
		};
		return list;
	}

	void Start ()
	{
		
	}
	
	/// <summary>
	/// Always returns three lines, one per star condition, each prefixed with a middle dot. When
	/// ParamN holds more than one entry, entry 0 is a format string whose {0} is filled with
	/// GetStarN[1]; otherwise entry 0 is used as written. Example: Param1 = {"Win in {0} turns",
	/// ...} with GetStar1[1] = 30 gives "·Win in 30 turns". An empty ParamN array throws.
	/// </summary>
	public List<string> GetConditionlist(tbl_towers_info towerinfo)
	{
		List<string> conditionlist = new List<string>();
		
		if(towerinfo.Param1.Length > 1)
		{
			string para1 = towerinfo.Param1[0];
			conditionlist.Add("·" + string.Format(para1,towerinfo.GetStar1[1]));
		}
		else
		{
			conditionlist.Add("·" + towerinfo.Param1[0]);
		}
		
		
		if(towerinfo.Param2.Length > 1)
		{
			string para2 = towerinfo.Param2[0];
			conditionlist.Add("·" + string.Format(para2,towerinfo.GetStar2[1]));
		}
		else
		{
			conditionlist.Add("·" + towerinfo.Param2[0]);
		}
		
		
		if(towerinfo.Param3.Length > 1)
		{
			string para3 = towerinfo.Param3[0];
			conditionlist.Add("·" + string.Format(para3,towerinfo.GetStar3[1]));
		}
		else
		{
			conditionlist.Add("·" + towerinfo.Param3[0]);
		}
		
		return conditionlist;
	}

	/// <summary>
	/// Must run after Awake. Sets titles and condition rows, then starts OpenBox or ShowCondition,
	/// which drive the rest of the screen.
	/// </summary>
	public void Init(Enum_PassType passtype, int PassID)
    {
		// ID 1 is treated as the first floor, so PassID - 300000 shows 1.
		if(PassID == 1)
		{
			PassID = 300001;
		}
		m_Passtype = passtype;
		m_PassID = PassID;
		
		if(m_Passtype == Enum_PassType.FullStarPass)
		{
			Tools.PlaySoundByObjPath("BattleWin");
			
			UI_PubsBackground.GetLight(m_GoGetItemsUI.transform.Find("guangxiao_icon").gameObject,0.3f);
			
			m_BtnUnPassGoOn.gameObject.SetActive(false);
			m_BtnUnPassGoOn.transform.parent.FindChild("jixu_wenzi").gameObject.SetActive(false);
			m_GoUnPass.SetActive(false);	
			
			// Both titles get the floor text but stay hidden; BoxEffectAnim later shows only the
			// item panel's title.
			m_LabPassUITitle.gameObject.SetActive(false);
			m_LabPassUITitle.text = string.Format(GameData.GetLocalText("UI_EchoChromePass","LvClear"),PassID - 300000);
			
			m_LabGetItemsUITitle.text = string.Format(GameData.GetLocalText("UI_EchoChromePass","LvClear"),PassID - 300000);
			m_LabGetItemsUITitle.gameObject.SetActive(false);			
			
			tbl_towers_info towerinfo = GameData.FindTowersInfo(PassID);
			List<string> conditionlist = GetConditionlist(towerinfo);
			
			// Always three rows, matching GetConditionlist; star icons keep their template state
			// on this path.
			for(int i = 0; i < 3; i++)
			{
				if(i == 0)
				{
					NGuiHelper.setLabelStyle(m_GoCondition.transform.Find("tongguantiaojian_lbl").GetComponent<UILabel>(), UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
					// Clones made later copy this depth through Instantiate, so it is set before
					// the first clone.
					m_GoCondition.GetComponent<UIPanel>().depth = transform.GetComponent<UIPanel>().depth + 2;
					m_GoCondition.transform.Find("tongguantiaojian_lbl").GetComponent<UILabel>().text = conditionlist[i];
					m_GoCondition.gameObject.SetActive(false);
					m_ConditionList.Add(m_GoCondition);
					continue;
				}
				
				GameObject go = Instantiate(m_GoCondition) as GameObject;
				Transform pos = m_GoPassUI.transform.Find("pos");
                go.transform.parent = m_GoPassUI.transform;
                go.transform.localScale = new Vector3(1f, 1f, 1f);
				// Rows step downward by the distance from the template to "pos". Example: template
				// y = 40 and pos y = 0 give a step of 40, so row 1 sits at 0 and row 2 at -40.
				go.transform.localPosition = new Vector3(m_GoCondition.transform.localPosition.x, pos.localPosition.y - (i-1)*(m_GoCondition.transform.localPosition.y - pos.localPosition.y), 0);
				
				NGuiHelper.setLabelStyle(go.transform.Find("tongguantiaojian_lbl").GetComponent<UILabel>(), UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
				go.transform.Find("tongguantiaojian_lbl").GetComponent<UILabel>().text = conditionlist[i];
				go.SetActive(false);
				m_ConditionList.Add(go);
			}
			
			StartCoroutine(OpenBox());
		}
		else
		{
			Tools.PlaySoundByObjPath("BattleFailure");
			if(PassID == 1)
			{
				PassID = 300001;
			}		
			m_Passtype = passtype;
			
			UI_PubsBackground.GetLight(m_GoPassUI.transform.Find("guangxiao_icon").gameObject,0.3f);
			
			m_GoUnPass.SetActive(true);
			m_LabPassUITitle.text = GameData.GetLocalText("UI_EchoChromePass","BattleWin");
			
			tbl_towers_info towerinfo = GameData.FindTowersInfo(PassID);
			List<string> conditionlist = GetConditionlist(towerinfo);
			
			// conditionlist holds three lines, so this loop needs TowerStar to have at most three
			// entries.
			for(int i = 0; i < BattleMain.TowerStar.Length; i++)
			{
				if(i == 0)
				{
					NGuiHelper.setLabelStyle(m_GoCondition.transform.Find("tongguantiaojian_lbl").GetComponent<UILabel>(), UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
					m_GoCondition.GetComponent<UIPanel>().depth = transform.GetComponent<UIPanel>().depth + 2;
					m_GoCondition.transform.Find("tongguantiaojian_lbl").GetComponent<UILabel>().text = conditionlist[i];
					
					// The template's star is only ever switched off here, so its prefab state
					// stands for an earned star.
					if(BattleMain.TowerStar[i] == 0)
					{
						m_GoCondition.transform.Find("star/star_pic").gameObject.SetActive(false);
					}
					
					m_GoCondition.gameObject.SetActive(false);
					m_ConditionList.Add(m_GoCondition);
					continue;
				}
				
				
				GameObject go = Instantiate(m_GoCondition) as GameObject;
				Transform pos = m_GoPassUI.transform.Find("pos");
                go.transform.parent = m_GoPassUI.transform;
                go.transform.localScale = new Vector3(1f, 1f, 1f);
				go.transform.localPosition = new Vector3(m_GoCondition.transform.localPosition.x, pos.localPosition.y - (i-1)*(m_GoCondition.transform.localPosition.y - pos.localPosition.y), 0);
				
				NGuiHelper.setLabelStyle(go.transform.Find("tongguantiaojian_lbl").GetComponent<UILabel>(), UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
				go.transform.Find("tongguantiaojian_lbl").GetComponent<UILabel>().text = conditionlist[i];
				
				// Set in both directions because the clone copies the template, whose star may
				// already be off.
				go.transform.Find("star/star_pic").gameObject.SetActive(BattleMain.TowerStar[i] != 0);
				
				go.SetActive(false);
				m_ConditionList.Add(go);
			}
			
			// Only the unpass continue button appears on this path, once the rows have faded in.
			StartCoroutine(ShowCondition());
		}		
    }
	
	/// <summary>
	/// Ensures the chest scene exists, loads the chest and effect bundles, creates the chest, then
	/// runs BoxAnim on UIManager's coroutine host.
	/// </summary>
	public void PlayAnim()
	{
		Action CreateTreasureChestsBack = () => {
			List<string> list = new List<string>()
			{
				"Prefabs/Cutscenes/TreasureChests/baoxiang5",
				"Prefabs/Cutscenes/TreasureChests/effect/effect_baoxiang"
			};
			UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(list, delegate {
				Create3DBox(delegate{
					Tools.PlaySoundByObjPath("Create3DBox");
					UIManager.GetCoroutineHost().StartCoroutine(BoxAnim());
				});
			}));
		};
		CreateTreasureChests(CreateTreasureChestsBack);
	}
	
	/// <summary>
	/// Plays clip 1 and waits its length, shows the open-box panel and queues clip 0, starts the
	/// effect (which runs BoxEffectAnim), detaches the key, spawns reward icons after 0.4s, hides
	/// the pass panel after 0.2s more and moves the icons into the item panel, then starts the
	/// key's spin.
	/// </summary>
	IEnumerator BoxAnim()
	{		
		Tools.PlaySoundByObjPath("BattleWin_Chest");
		m_3DBox.animation.Play(m_BoxAnimationNameList[1]);
		yield return new WaitForSeconds(m_3DBox.animation.GetClip(m_BoxAnimationNameList[1]).length);
			
		m_GoOpenBoxAciton.SetActive(true);
		m_3DBox.animation.PlayQueued(m_BoxAnimationNameList[0],QueueMode.CompleteOthers);
		
		Create3DBoxEffect(delegate{
			UIManager.GetCoroutineHost().StartCoroutine(BoxEffectAnim());
		});
		
		// Reparented to the chest's parent so that Destroy(m_3DBox) in BoxEffectAnim, 0.6s after
		// the effect loads, leaves it in place.
		m_key = m_3DBox.transform.Find("KEY").gameObject;		
		m_key.transform.parent = m_3DBox.transform.parent;
		m_key.transform.position = Camera.main.ScreenToViewportPoint(m_GoGetItemsUI.transform.Find("yaoshi_pos").transform.position);		
		m_key.transform.Rotate(0f, 0f, 0f);
		
		var data = GameDataBase.GetData<tbl_towers_info>();
		// With N tower rows, only PassID values below 300000 + N show the key; the same test gates
		// the key label in BoxEffectAnim.
		if(m_PassID < 300000 + data.Count)
		{
			m_key.SetActive(true);
		}
		m_key.animation.Stop();
		m_key.animation.Play("Take 001");

		yield return new WaitForSeconds(0.4f);
		
		// The order of the four blocks below fixes the icons' left-to-right order; index counts
		// icons so CreatItem can pick each one's flight slot.
		int index = 0;
		if(PlayerData.BattleRewardData.Diamond > 0)
		{
			CreatItem(50003,index,PlayerData.BattleRewardData.Diamond);
			index += 1;
		}
		foreach(var item in PlayerData.BattleRewardData.BadgesDic.Keys)
		{
			CreatItem(item,index,PlayerData.BattleRewardData.BadgesDic[item]);
			index += 1;
		}		
		if(PlayerData.BattleRewardData.Coin > 0)
		{
			CreatItem(50002,index,PlayerData.BattleRewardData.Coin);
			index += 1;
		}
		foreach(var item in PlayerData.BattleRewardData.Items.Keys)
		{
			CreatItem(item,index,PlayerData.BattleRewardData.Items[item]);
			index += 1;
		}
		yield return new WaitForSeconds(0.2f);
		
		m_GoPassUI.SetActive(false);
		
		// Icon 0 goes to "item/icon", icon 1 to "item/pos", and later ones continue at the same
		// spacing. Example: icon x = -100 and pos x = 50 give a spacing of 150, so icon 2 lands at
		// x = 200 and icon 3 at 350, all at pos's y.
		for(int i = 0; i < m_Itemlist.Count; i++)
		{						
			m_Itemlist[i].transform.parent = m_GoGetItemsUI.transform.Find("item");			
			
			Vector3 endpos;
			if(i == 0)
			{
				endpos = m_GoGetItemsUI.transform.Find("item/icon").localPosition;
			}
			else if(i == 1)
			{
				endpos = m_GoGetItemsUI.transform.Find("item/pos").localPosition;
			}
			else
			{
				float x_differ = m_GoGetItemsUI.transform.Find("item/pos").localPosition.x - m_GoGetItemsUI.transform.Find("item/icon").localPosition.x;
				endpos = new Vector3(m_GoGetItemsUI.transform.Find("item/pos").localPosition.x + (i-1)*x_differ,m_GoGetItemsUI.transform.Find("item/pos").localPosition.y,0);	
			}
			// Tooltips are attached only once the icons are on their way to their final places.
			UIEventListener.Get(m_Itemlist[i]).onPress = ShowItemTip;
			iAction.AddAction(m_Itemlist[i], new ActionMoveTo(0.2f,endpos));
			
		}
		yield return new WaitForSeconds(0.2f);
		m_key.transform.position = Camera.main.ScreenToViewportPoint(m_GoGetItemsUI.transform.Find("yaoshi_pos").transform.position);
		
		// Added disabled and enabled after a 0.2s wait; once running, it loops a full turn around
		// y every 4 seconds.
		m_key.transform.Find("Bone005").gameObject.AddComponent<TweenRotation>();
		m_key.transform.Find("Bone005").gameObject.GetComponent<TweenRotation>().from = new Vector3(0f,0f,0f);
		m_key.transform.Find("Bone005").gameObject.GetComponent<TweenRotation>().to = new Vector3(0f,360f,0f);
		m_key.transform.Find("Bone005").gameObject.GetComponent<TweenRotation>().duration = 4f;
		m_key.transform.Find("Bone005").gameObject.GetComponent<TweenRotation>().setStyle = UITweener.Style.Loop;		
		m_key.transform.Find("Bone005").gameObject.GetComponent<TweenRotation>().enabled = false;
		yield return new WaitForSeconds(0.2f);
		m_key.transform.Find("Bone005").gameObject.GetComponent<TweenRotation>().enabled = true;
	}
	
	/// <summary>
	/// Started when the chest effect has loaded. After 0.6s the chest is removed and the item panel
	/// appears, then its titles after 0.1s, the key label after 0.5s more, and the continue group
	/// 0.5s after that.
	/// </summary>
	IEnumerator BoxEffectAnim()
	{		
		yield return new WaitForSeconds(0.6f);
		Destroy(m_3DBox);
		
		m_GoGetItemsUI.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		m_LabGetItemsUITitle.gameObject.SetActive(true);
		m_GoGetItemsUITitle1.SetActive(true);
		m_GoGetItemsUITitle2.SetActive(true);
		
		m_GoOpenBoxAciton.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		
		var data = GameDataBase.GetData<tbl_towers_info>();
		if(m_PassID < 300000 + data.Count)
		{
			m_GoGetItemsUI.transform.Find("huodeyaoshi_lbl").gameObject.SetActive(true);
		}
		
		yield return new WaitForSeconds(0.5f);	
		m_BtnPassGoOn.transform.parent.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Replaces any earlier effect instance through Create3D, plays its default clip, then runs
	/// callBack if one is given.
	/// </summary>
	void Create3DBoxEffect(Action callBack)
	{
		UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle("Prefabs/Cutscenes/TreasureChests/effect/effect_baoxiang", delegate {
			GameObject model = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/TreasureChests/effect/effect_baoxiang");
			m_3DBoxEffect = Create3D(m_3DBoxEffect,model);
			m_3DBoxEffect.animation.Play();
			
			if(callBack != null)
			{
				callBack();
			}
		}));
	}
	
	/// <summary>
	/// Assumes PlayAnim has already loaded the chest bundle. The key is hidden and stopped here so
	/// that BoxAnim controls when it appears and plays.
	/// </summary>
	void Create3DBox(Action callBack)
	{
		string path = string.Empty;
		path = "Prefabs/Cutscenes/TreasureChests/baoxiang5";
		GameObject go = ResourceMgr.CreateGameObject(path);
		m_3DBox = Create3D(m_3DBox,go);
		m_3DBox.transform.Rotate(new Vector3(0,-30,0));
		m_3DBox.transform.Find("KEY").gameObject.SetActive(false);
		m_3DBox.transform.Find("KEY").gameObject.animation.wrapMode = WrapMode.Once;
		m_3DBox.animation.Stop();
		m_3DBox.transform.Find("KEY").animation.Stop();
		
		// Cleared first so that repeated chests do not append duplicate names; BoxAnim uses
		// entries 1 and 0.
		m_BoxAnimationNameList.Clear();
		foreach (AnimationState state in m_3DBox.animation)
		{
			m_BoxAnimationNameList.Add(state.name);
		}
		
		if(callBack != null)
		{
			callBack();
		}
	}
	
	/// <summary>
	/// Destroys obj, then places model under m_Box and returns it, so callers store the result back
	/// into the field they passed. Scale 1.5 is divided by m_AutoFitModulus: a modulus of 1.2 gives
	/// 1.25. The position comes from the 2D "baoxiang1" anchor, converted through the chest scene's
	/// camera.
	/// </summary>
	GameObject Create3D(GameObject obj, GameObject model)
	{
		Destroy(obj);
		obj = model;
		obj.transform.parent = m_Box.transform;
		obj.transform.localScale = new Vector3(1.5f,1.5f,1.5f) / m_AutoFitModulus;
		
		Vector3 screenPos = NGuiHelper.Get2DTo3DPos(m_GoPassUI.transform.Find("baoxiang1").gameObject, m_uiTreasureChests.transform.Find("Camera").GetComponent<Camera>());
		obj.transform.position = screenPos / m_AutoFitModulus;
		
		obj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
		obj.animation.wrapMode = WrapMode.Once;
		// Layer 11 matches the cullingMask 2^11 set in CreateTreasureChests, so only the chest
		// camera renders these models.
		UICommon.SetLayerWithChild(obj, 11);	
		return obj;
	}
	
	/// <summary>
	/// Reveals one row every 0.2s with an alpha tween from 0 to 1 and a label fade, then shows the
	/// unpass button 0.8s after the last row.
	/// </summary>
	IEnumerator ShowCondition()
	{
		for(int i = 0; i < m_ConditionList.Count; i++)
		{
			yield return new WaitForSeconds(0.2f);
			m_ConditionList[i].AddComponent<TweenAlpha>();
			m_ConditionList[i].GetComponent<TweenAlpha>().from = 0f;
			m_ConditionList[i].GetComponent<TweenAlpha>().to = 1f;
			m_ConditionList[i].SetActive(true);
			iAction.AddAction(m_ConditionList[i].transform.Find("tongguantiaojian_lbl").gameObject, new ActionFadeInNGUI(1f,1f,-1f));
		}
		
		yield return new WaitForSeconds(0.8f);	
		m_BtnUnPassGoOn.gameObject.SetActive(true);
		yield break;
	}
	
	/// <summary>
	/// Reveals the rows like ShowCondition, then after 0.8s reuses each row's TweenAlpha to fade it
	/// from 1 to 0 over 0.5s. PlayAnim starts at once, without waiting for the fade.
	/// </summary>
	IEnumerator OpenBox()
	{
		for(int i = 0; i < m_ConditionList.Count; i++)
		{
			yield return new WaitForSeconds(0.2f);
			m_ConditionList[i].AddComponent<TweenAlpha>();
			m_ConditionList[i].GetComponent<TweenAlpha>().from = 0f;
			m_ConditionList[i].GetComponent<TweenAlpha>().to = 1f;
			m_ConditionList[i].SetActive(true);
			iAction.AddAction(m_ConditionList[i].transform.Find("tongguantiaojian_lbl").gameObject, new ActionFadeInNGUI(1f,1f,-1f));
		}
		yield return new WaitForSeconds(0.8f);
		
		for(int i = 0; i < m_ConditionList.Count; i++)
		{
            // Reset before changing from and to so that the tween replays from its start with the
            // new values.
            m_ConditionList[i].GetComponent<TweenAlpha>().ResetToBeginning();
			m_ConditionList[i].GetComponent<TweenAlpha>().duration = .5f;			
			m_ConditionList[i].GetComponent<TweenAlpha>().from = 1f;
			m_ConditionList[i].GetComponent<TweenAlpha>().to = 0f;
			m_ConditionList[i].GetComponent<TweenAlpha>().PlayForward();	
			iAction.AddAction(m_ConditionList[i].transform.Find("tongguantiaojian_lbl").gameObject, new ActionFadeOutNGUI(0.5f, 1f));
		}
		PlayAnim();
		yield break;
	}

	/// <summary>
	/// Pressing shows a tip with the icon's ID and count; releasing closes all tips. Only icons
	/// made by CreatItem have dictionary entries.
	/// </summary>
	void ShowItemTip(GameObject go, bool isPressed)
	{				
		if(isPressed)
		{
			UI_PicTips.ShowSimpleTips(go.transform.Find("icon").gameObject,m_ItemDic[go],m_itemNumdic[go],PicTipsBgType.VerticalTopLeft,go.transform.position);
		}
		else
		{
			UI_PicTips.OffAllTips();
		}
	}
	
	/// <summary>
	/// Clones the hidden template icon, registers it for tooltips and layout, starts it at the
	/// chest's position and flies it to a slot in 0.2s. The count label shows only when Num is
	/// above 1.
	/// </summary>
	private void CreatItem(int ID,int index,int Num)
	{
		// Fixed landing slots for the flight out of the chest. An index past the last slot
		// reuses the last slot.
		Vector3[] endpos = new Vector3[4] {new Vector3(-226f,130f,0f),new Vector3(-75f,125f,0f),new Vector3(77f,126f,0f),new Vector3(241f,118f,0f)};		
		// Example: index 6 gives Mathf.Min(6, 3) = 3.
		int slot = Mathf.Min(index, endpos.Length - 1);
		GameObject go = Instantiate(m_Actionitem) as GameObject;
		m_Itemlist.Add(go);
		m_itemNumdic.Add(go, Num);
		m_ItemDic.Add(go, ID);
		go.SetActive(true);		
		go.transform.parent = m_Actionitem.transform.parent;
		go.transform.localScale = new Vector3(1f, 1f, 1f);
		go.transform.localPosition = m_GoOpenBoxAciton.transform.Find("baoxiang").transform.localPosition;
		
		UISprite sprite = go.transform.Find("icon").GetComponent<UISprite>();
		NGuiHelper.ChangeIconByID(sprite, ID);
		NGuiHelper.ChangeIconBackground(go.transform.FindChild("di").GetComponent<UISprite>(), ID);
		if((ID > 52000 && ID < 52600) || (ID >= 51166 && ID <= 51223))
		{
			NGuiHelper.SetSpriteMask2(go.transform.FindChild("di").GetComponent<UISprite>(),"mask_Sprite");
		}
		
		//"x3"
		UILabel numLabel = go.transform.FindChild("num").GetComponent<UILabel>();
		if(Num > 1)
		{
			numLabel.text = "×" + Num.ToString();
		}
		else
		{
			numLabel.gameObject.SetActive(false);
		}		
		
		NGuiHelper.ChangeSmallFrameByID(go.transform.FindChild("kuang").GetComponent<UISprite>(),ID);
		
		// Slots 0 and 1 curve in from below-left, with the control point offset by (-100, -100);
		// later slots curve in from below-right, offset by (+100, -100).
		if((index <= 1))
		{			
			iAction.AddAction(go,new ActionBezierTo(0.2f, new Vector3(endpos[slot].x - 100f, endpos[slot].y - 100f, endpos[slot].z), endpos[slot]));
		}
		else
		{
			iAction.AddAction(go,new ActionBezierTo(0.2f, new Vector3(endpos[slot].x + 100f, endpos[slot].y - 100f, endpos[slot].z), endpos[slot]));
		}
	}
	
	/// <summary>
	/// Looks the chest scene up by name; when found, it is reused and the static fields set by an
	/// earlier load must still refer to it. Otherwise it loads both bundles, configures the scene's
	/// camera and light effect, then runs callback.
	/// </summary>
	static void CreateTreasureChests(Action callback = null)
	{
		if(GameObject.Find("UI_TreasureChests") == null)
		{
			List<string> list = new List<string>()
			{
				"Prefabs/Cutscenes/TreasureChests/UI_TreasureChests",
				"Prefabs/Cutscenes/TreasureChests/effect/effect_baoxiang_baozha",
			};
			UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(list, delegate {
				m_uiTreasureChests = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/TreasureChests/UI_TreasureChests");
				m_uiTreasureChests.transform.localScale = new Vector3(1,1,1);
				m_uiTreasureChests.transform.localPosition = new Vector3(0,0,0);
				// The name is what the GameObject.Find check above looks for on the next call.
				m_uiTreasureChests.name = "UI_TreasureChests";
				
				GameObject go = m_uiTreasureChests.transform.Find("Camera").gameObject;
				// The camera clears only depth and draws at depth 4 on layer 11, so the chest
				// renders over the existing view without a second audio listener.
				go.GetComponent<AudioListener>().enabled = false;
				go.camera.clearFlags= CameraClearFlags.Depth;
				go.camera.depth = 4;
				go.camera.cullingMask = (int)Mathf.Pow(2,11);

				m_Box = m_uiTreasureChests.transform.Find("pos01").gameObject;
				
				//guangzhu
				m_3DLight = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/TreasureChests/effect/effect_baoxiang_baozha");
				// Setting transform.parent keeps the world position, so the prefab's local
				// position is saved first and restored under m_Box.
				Vector3 localPositions = m_3DLight.transform.localPosition;
				m_3DLight.transform.parent = m_Box.transform;
				m_3DLight.transform.localPosition =  localPositions;
				m_3DLight.SetActive(false);
				UICommon.SetLayerWithChild(m_3DLight, 11);	
				
				if(callback != null)
				{
					callback();
				}
			}));
		}
		else
		{
			if(callback != null)
			{
				callback();
			}
		}
	}
	
	void GoNext(GameObject go)
	{	
		returnback();
	}
	
	/// <summary>
	/// Loads the battle scene named after the current tower stage's BattleMap with the "_tower"
	/// suffix.
	/// </summary>
	void GoNextFloor()
	{
		tbl_StageInfo stageInfo = StageWrapper.FindStage(BattleTower_Manager.GetNowTowerID());
		string sceneName = string.Empty;
		sceneName = stageInfo.BattleMap + "_tower";
		StageWrapper.LoadBattleScene(sceneName, false);
	}

	/// <summary>
	/// Destroys this UI and the chest scene. A full-star pass goes straight to the next floor; any
	/// other result waits for TowerEnd's callback, and nothing further loads when DispManager is
	/// null.
	/// </summary>
	void returnback()
	{
		UIManager.DestroyEchoChromePass();
		Destroy(m_uiTreasureChests);
		if (m_Passtype == Enum_PassType.FullStarPass)
		{
			GoNextFloor();
		}
		else
		{
			if(Battle_Manager.DispManager != null)
			{
				Battle_Manager.DispManager.TowerEnd(delegate{
					GoNextFloor();
				});
			}
		}
    }
	
	/// <summary>
	/// Registers the escape callback again every frame, so pressing escape runs returnback like the
	/// continue buttons.
	/// </summary>
	void Update ()
	{
		UIManager.SetEscapeCallback<UI_EchoChromePass>(delegate()
        {
			returnback();
        });
	}

}
