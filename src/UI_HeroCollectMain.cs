/*
 * Builds a scrollable two-column grid of hero collection tags and computes the medal stats and
 * purchase state behind them. Init filters the table rows by player level, sorts them, clones one
 * item per row and calls SetItemInfo, which fills stat labels, creates five medal clones and
 * records them in two dictionaries that RefreshMedal later reads back through
 * s_ChoosedHeroCollectInfo. The static helpers combine table thresholds, owned heroes and
 * per-player medal state from PlayerData, so the screen and other code can ask for bonuses without
 * an instance. Update repositions the optional 3D badge effects each frame once
 * CreateBadgeEffect's load callback sets CreateFlag.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class UI_HeroCollectMain : MonoBehaviour 
{
	private GameObject m_BtnClose;

	/// <summary>
	/// Hidden template that Init clones for each tag; its local position is the top-left cell of
	/// the grid.
	/// </summary>
	private GameObject m_GoItem;

	/// <summary>
	/// Only its x is used, as the column for odd-indexed items.
	/// </summary>
	private Transform m_PosX;

	/// <summary>
	/// Only its y is used: the difference from the template's y is the row spacing.
	/// </summary>
	private Transform m_PosY;

	private UIScrollView m_ScrollView = null;

	private List<tbl_HeroCollectInfo> m_HeroCollectInfos = new List<tbl_HeroCollectInfo>();

	private List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();

	private List<GameObject> m_ObjItems = new List<GameObject>();

	/// <summary>
	/// Items whose badge effect Update positions; entry i pairs with m_BadgeEffectObjs entry i, so
	/// this list must hold at least as many entries.
	/// </summary>
	private List<GameObject> m_NeedCreatEffectObjs = new List<GameObject>();

	//徽章特效
	private List<GameObject> m_BadgeEffectObjs = new List<GameObject>();

	/// <summary>
	/// Set only inside the effect load callback, so Update does no effect work until the
	/// asynchronous load finishes.
	/// </summary>
	private bool CreateFlag = false;

	/// <summary>
	/// Filled once per tag by SetItemInfo; Dictionary.Add throws on a repeated key, so Init must
	/// run only once per instance.
	/// </summary>
	private Dictionary<tbl_HeroCollectInfo,List<GameObject>> m_HeroCollectMedalobjDic = new Dictionary<tbl_HeroCollectInfo,List<GameObject>>(); 

	private Dictionary<tbl_HeroCollectInfo,GameObject> m_HeroCollectItemobjDic = new Dictionary<tbl_HeroCollectInfo,GameObject>();

	public static List<string> GetResName()
	{
		return new List<string>()
		{ 
			"Task/UI_HeroCollectMain"
		};
	}

	private static Dictionary<int,int> s_HeroTagCollectAllAddPro = new Dictionary<int, int>();  

	private static Dictionary<int,List<int>>  s_HeroTagCollectDic = new Dictionary<int, List<int>>();

	private static Dictionary<int,int> s_HeroTagStars = new Dictionary<int, int>();

	private static Dictionary<int,List<int>>  s_HeroTagCollectHerosDic = new Dictionary<int, List<int>>();

	/// <summary>
	/// Set when an item is clicked; RefreshMedal looks it up in both instance dictionaries, so it
	/// must be a tag whose item passed the level check in SetItemInfo.
	/// </summary>
	public static tbl_HeroCollectInfo s_ChoosedHeroCollectInfo = null;

	/// <summary>
	/// Every get clears and refills the one shared static dictionary, so a reference from an
	/// earlier get changes under the caller on the next access. Tags above the player's level are
	/// skipped; a repeated ID keeps its first entry.
	/// </summary>
	public static Dictionary<int,List<int>> HeroTagCollectDic
	{
		get
		{ 
			s_HeroTagCollectDic.Clear();
			List<tbl_HeroCollectInfo> infos = GameData.GetHeroCollectInfoAll();
			for(int i = 0;i < infos.Count;i++)
			{
				if(PlayerData.GetPlayerLv() < infos[i].Level)
				{
					continue;
				}
				List<int> indexs = PlayerData.GetTagMedalInfo(infos[i].ID).ActiveIndex;
				if(!s_HeroTagCollectDic.ContainsKey(infos[i].ID))
				{	
					s_HeroTagCollectDic.Add(infos[i].ID,indexs);
				}
			}
			return s_HeroTagCollectDic;
		}  
	}
	/// <summary>
	/// Rebuilt on every access like the other getters, but with no level check: each tag maps to
	/// the IDs from its Hero array that the player owns.
	/// </summary>
	public static Dictionary<int,List<int>> HeroTagCollectHerosDic
	{
		get
		{ 
			s_HeroTagCollectHerosDic.Clear();
			List<tbl_HeroCollectInfo> infos = GameData.GetHeroCollectInfoAll();
			for(int i = 0;i < infos.Count;i++)
			{
				List<int> heros = new List<int>();
				for(int j = 0;j < infos[i].Hero.Length;j++)
				{
					if(HeroWrapper.GetHeroByID(infos[i].Hero[j]) != null)
					{
						heros.Add(infos[i].Hero[j]);
					}
				}
				if(!s_HeroTagCollectHerosDic.ContainsKey(infos[i].ID))
				{	
					s_HeroTagCollectHerosDic.Add(infos[i].ID,heros);
				}
			}
			return s_HeroTagCollectHerosDic;
		}  
	}

	/// <summary>
	/// Level-gated per tag, the sum of Star over owned heroes; a tag with no owned heroes maps to
	/// 0.
	/// </summary>
	public static Dictionary<int,int> HeroTagCollectHeroStarsDic
	{
		get
		{ 
			s_HeroTagStars.Clear();
			List<tbl_HeroCollectInfo> infos = GameData.GetHeroCollectInfoAll();
			for(int i = 0;i < infos.Count;i++)
			{
				if(PlayerData.GetPlayerLv() < infos[i].Level)
				{
					continue;
				}
				int stars = 0;
				for(int j = 0;j < infos[i].Hero.Length;j++)
				{
					if(HeroWrapper.GetHeroByID(infos[i].Hero[j]) != null)
					{
						stars += HeroWrapper.GetHeroByID(infos[i].Hero[j]).Star;
					}
				}
				if(!s_HeroTagStars.ContainsKey(infos[i].ID))
				{	
					s_HeroTagStars.Add(infos[i].ID,stars);
				}
			}
			return s_HeroTagStars;
		}  
	}
	/// <summary>
	/// Keyed by Buff, not tag ID, so tags sharing a Buff add together: two tags with Buff 3 scoring
	/// 1 and 2 give {3: 3}. No level check applies here.
	/// </summary>
	public static Dictionary<int,int> HeroTagCollectAllAddPro
	{
		get
		{  
			s_HeroTagCollectAllAddPro.Clear();
			List<tbl_HeroCollectInfo> infos = GameData.GetHeroCollectInfoAll();
			for(int i = 0;i < infos.Count;i++)
			{
				int num = 0;
				for(int j = 0;j < infos[i].Hero.Length;j++)
				{
					if(HeroWrapper.GetHeroByID(infos[i].Hero[j]) != null)
					{
						num ++;
					}
				}
				int addpro = CalculateTagAddPro(infos[i],num);
				if(!s_HeroTagCollectAllAddPro.ContainsKey(infos[i].Buff))
				{	
					s_HeroTagCollectAllAddPro.Add(infos[i].Buff,addpro);
				}
				else
				{
					s_HeroTagCollectAllAddPro[infos[i].Buff] += addpro;
				}
			}
			return s_HeroTagCollectAllAddPro;
		}  
	}
	/// <summary>
	/// 将网络数据字典解析成 本地数据字典
	/// </summary>
	/// <returns>The net data to local data.</returns>
	/// <param name="netData">Net data.</param>
	public static Dictionary<int,List<int>> ConvertNetDataToLocalData(Dictionary<string,int> netData)
	{
		Dictionary<int,List<int>> localData = new  Dictionary<int, List<int>>();
		Dictionary<int,int> resolveData = GlobalTools.ConvDicToDic<int>(netData);
		foreach(KeyValuePair<int,int> data in resolveData)
		{
			// Each int packs five 6-bit groups, lowest first; a nonzero group becomes (group >> 4)
			// + 1, giving 1 to 4, and a zero group leaves 0. Example: 1072 has low group 48, so 3
			// + 1 = 4, then 1072 >> 6 = 16 gives 1 + 1 = 2, so the list is {4,2,0,0,0}.
			int eight = data.Value;
			localData.Add(data.Key,new List<int>(){0,0,0,0,0});
			for(int i = 0;i < 5;i++)
			{
				int six = eight & 0x3F;
				if(six > 0)
				{
					six = six >> 4;
					six += 1;
					localData[data.Key][i] = six;
				}
				eight = eight >> 6;
			}
		}
		return localData;
	}

	void Awake()
	{
		UICommon.SetAnchorPosByScreen (new List<UIAnchor>()
		{
			this.transform.Find("anniu/yingxiong").GetComponent<UIAnchor>(),
			this.transform.Find("anniu/fanhui").GetComponent<UIAnchor>(),
		},this.gameObject);

		m_BtnClose = this.transform.Find("anniu/fanhui/liaolifanhui").gameObject;
		m_GoItem = this.transform.Find("items/ScrollView/qishituan").gameObject;
		// The template stays hidden so only its clones appear in the scroll view.
		m_GoItem.SetActive(false);
		m_PosX = this.transform.Find("items/ScrollView/pos1");
		m_PosY = this.transform.Find("items/ScrollView/pos2");
		m_ScrollView = this.transform.Find("items/ScrollView").GetComponent<UIScrollView>();
		m_ScrollView.movement = UIScrollView.Movement.Vertical;
		UIEventListener.Get(m_BtnClose).onClick = delegate(GameObject Btn) {
			returnback();
			return;
		};
	}

	//返回
	private void returnback()
	{
		// The property window is destroyed before this screen returns, so it is not left open over
		// the previous UI.
		if(UIManager.UIExist<UI_HeroCollectPro>())
		{
			UIManager.DestroyHeroCollectPro();
		}
		UIManager.ReturnLastUI(this,null);

	}



	public void Init()
	{
		m_HeroCollectInfos = new List<tbl_HeroCollectInfo>(GameData.GetHeroCollectInfoAll());
		for(int i = 0;i < m_HeroCollectInfos.Count;i++)
		{
			// Removing shifts later elements down, so i is stepped back to check the element that
			// moved into this slot.
			if(PlayerData.GetPlayerLv() < m_HeroCollectInfos[i].LookLevel)
			{
				m_HeroCollectInfos.Remove(m_HeroCollectInfos[i]);
				i --;
			}
		}
		// Ascending by Level; List.Sort is not stable, so tags with equal Level have no guaranteed
		// order.
		m_HeroCollectInfos.Sort(new Comparison<tbl_HeroCollectInfo>(SortItem));
		for(int i = 0;i < m_HeroCollectInfos.Count;i++)
		{

			GameObject item = Instantiate(m_GoItem);
			item.name = m_HeroCollectInfos[i].ID.ToString();
			item.transform.parent = m_GoItem.transform.parent;
			item.transform.localScale = new Vector3(1f,1f,1f);
			// Even i goes to the template column, odd i to m_PosX's column, and the row is i/2.
			// Example: template y 0 and m_PosY y -200 put i = 3 at m_PosX.x, y = -200.
			item.transform.localPosition = (i % 2 == 0)?(new Vector3(m_GoItem.transform.localPosition.x,
			                                                         m_GoItem.transform.localPosition.y - (i/2) * (m_GoItem.transform.localPosition.y - m_PosY.localPosition.y),0f)):
				(new Vector3(m_PosX.transform.localPosition.x,
				             m_GoItem.transform.localPosition.y - (i/2) * (m_GoItem.transform.localPosition.y - m_PosY.localPosition.y),0f));
			SetItemInfo(item,m_HeroCollectInfos[i]);
			item.SetActive(true);
		}
	}

	private int SortItem(tbl_HeroCollectInfo a,tbl_HeroCollectInfo b)
	{
		if(a.Level < b.Level)
		{
			return -1;
		}
		else if(a.Level > b.Level)
		{
			return 1;
		}
		else
		{
			return 0;
		}
	}

	private GameObject createObj(GameObject obj,string name,bool isShow = true)
	{
		GameObject go = Instantiate(obj);
		go.transform.parent = obj.transform.parent;
		go.transform.localScale = new Vector3(1f,1f,1f);
		go.name = name;
		go.SetActive(isShow);
		return go;
	}

	/// <summary>
	/// Loads a single effect, then clones it once per entry in m_NeedCreatEffectObjs and raises
	/// CreateFlag so Update begins placing the clones.
	/// </summary>
	private void CreateBadgeEffect()
	{
		m_ModelSourceList.Clear();
		UICommon.UI3DData data = new UICommon.UI3DData();
		data.ModelPath = "Prefabs/Effects/UI/effect_HeroCollect_mask";
		data.Pos = this.transform.position;
		data.IsLoop = false;
		data.Z = 17.23543f;
		data.Rot = new Vector3(90f,180f,0);
		data.IsHide = true;
		data.name = "badgeeffect";
		data.ActionName = new List<string>();
		m_ModelSourceList.Add(data);

		UICommon.CreateUI3DExpEffect(m_ModelSourceList,this,null,delegate(GameObject obj)
		                             {
			GameObject go = obj;
			UICommon.Set3DLayerNpc(go.transform.parent.gameObject);
			GameObject cameraMain = go.transform.parent.transform.Find("CameraMain").gameObject; 
			// Depth 2 on the effect's own camera orders it against the other cameras when drawing.
			cameraMain.camera.depth = 2f;
			// The loaded object only serves as the clone source; the clones are created active.
			go.SetActive(false);
			go.transform.localScale = new Vector3(1f,1f,1f);
			for(int i = 0; i < m_NeedCreatEffectObjs.Count;i++)
			{
				m_BadgeEffectObjs.Add(createObj(go,i.ToString(),true));
			}
			CreateFlag = true;
		});
	}
	private void Update()
	{
		// The escape handler is registered again every frame, so escape always returns through
		// returnback while this screen exists.
		UIManager.SetEscapeCallback<UI_HeroCollectMain>(delegate() {
			returnback();
			return;
		});
		if(CreateFlag)
		{
			// A clone is shown only while its item lies within 180 of the scroll panel's clip
			// offset. Example: offset -300 shows items with y from -480 to -120, so an item at
			// -100 is hidden.
			float scrooy = m_ScrollView.GetComponent<UIPanel>().clipOffset.y;
			for(int i = 0; i < m_BadgeEffectObjs.Count ; i++)
			{
				if(m_NeedCreatEffectObjs[i].transform.localPosition.y > scrooy + 180f || 
				   m_NeedCreatEffectObjs[i].transform.localPosition.y < scrooy - 180f ||
				   UIManager.UIExist<UI_HeroCollectInfo>() ||
				   UIManager.UIExist<UI_HeroCollectPro>())
				{
					m_BadgeEffectObjs[i].SetActive(false);
				}
				else
				{
					// The anchor child is created once per item and reused on later frames.
					if(m_NeedCreatEffectObjs[i].transform.Find("jin/pos") == null)
					{
						GameObject pos = new GameObject();
						pos.name = "pos";
						pos.transform.parent = m_NeedCreatEffectObjs[i].transform.Find("jin");
						pos.transform.localPosition = new Vector3(-0.656f,-7.36f,0);
					}
					Camera cameraMain = m_BadgeEffectObjs[i].transform.parent.transform.Find("CameraMain").GetComponent<Camera>(); 


					// The anchor's point is moved from the UI camera's screen space into the
					// effect camera's world at depth 17.3, so the 3D effect tracks the 2D item as
					// it scrolls.
					Vector3 pos1 = UICommon.WorldPos2ScreenPos(m_NeedCreatEffectObjs[i].transform.Find("jin/pos").position,UIManager.GetUICamera());
					m_BadgeEffectObjs[i].transform.position = UICommon.ScreenPos2world(pos1,cameraMain,17.3f);
					m_BadgeEffectObjs[i].SetActive(true);
				}
			}
		}
	}

	public static void SetMedalInfo(GameObject go,tbl_HeroCollectInfo info,int index)
	{
		go.name = info.ID.ToString();
		GameObject lockEffect = go.transform.Find("suo").gameObject;
		GameObject nextText = go.transform.Find("+").gameObject;
		lockEffect.SetActive(false);
		nextText.SetActive(false);
		int num = 0;
		for(int i = 0;i < info.Hero.Length;i++)
		{
			if(HeroWrapper.GetHeroByID(info.Hero[i]) != null)
			{
				num ++;
			}
		}
		// Example with open_count 2: medals 0 and 1 are unlocked, medal 2 shows the lock, and
		// medals 3 and 4 are hidden, so only the first locked medal is visible.
		int open_count = CalculateTagUnlockMedal(info,num);//table解锁的徽章
		int active_Index = GetActiveMedalIndexByMedalIndex(info,index);//以获得的小徽章index
		// active_Index selects the icon variant from the row's own icon array; an index outside 0
		// to 4 leaves the icon unchanged.
		switch(index)
		{
		case 0:
			NGuiHelper.ChangeIconByLookID(go.transform.Find("icon").GetComponent<UISprite>(),info.MedalIcon1[active_Index]);
			break;
		case 1:
			NGuiHelper.ChangeIconByLookID(go.transform.Find("icon").GetComponent<UISprite>(),info.MedalIcon2[active_Index]);
			break;
		case 2:
			NGuiHelper.ChangeIconByLookID(go.transform.Find("icon").GetComponent<UISprite>(),info.MedalIcon3[active_Index]);
			break;
		case 3:
			NGuiHelper.ChangeIconByLookID(go.transform.Find("icon").GetComponent<UISprite>(),info.MedalIcon4[active_Index]);
			break;
		case 4:
			NGuiHelper.ChangeIconByLookID(go.transform.Find("icon").GetComponent<UISprite>(),info.MedalIcon5[active_Index]);
			break;
		default:
			break;
		}
		if((index + 1) > open_count)
		{
			lockEffect.SetActive(true);
		}
		else if(active_Index == 0)
		{
			nextText.SetActive(true);
		}
		if((index + 1) > (open_count + 1))
		{
			go.SetActive(false);
		}
		else
		{
			go.SetActive(true);
		}
	}
	/// <summary>
	/// Reapplies the medal icons and stat text for the chosen tag only; it throws if that tag never
	/// got medals, as happens for tags below their Level.
	/// </summary>
	public void RefreshMedal()
	{
		for(int i = 0;i < m_HeroCollectMedalobjDic[s_ChoosedHeroCollectInfo].Count;i++)
		{
			SetMedalInfo(m_HeroCollectMedalobjDic[s_ChoosedHeroCollectInfo][i],s_ChoosedHeroCollectInfo,i);
		}

		GameObject item = m_HeroCollectItemobjDic[s_ChoosedHeroCollectInfo];
		UILabel[] pros = new UILabel[]{item.transform.Find("shuxing/shengming_lbl").GetComponent<UILabel>(),
			item.transform.Find("shuxing/sudu_lbl").GetComponent<UILabel>(),
			item.transform.Find("shuxing/fangyu_lbl").GetComponent<UILabel>(),
			item.transform.Find("shuxing/gongji_lbl").GetComponent<UILabel>(),
		};
		// Labels take the four values in list order, so the first label gets the index-5 entry,
		// then 7, 13 and 4.
		string[] values = GetProsNameAndValue(s_ChoosedHeroCollectInfo).ToArray();
		for(int i = 0;i < pros.Length;i++)
		{
			pros[i].text = values[i];
		}
	}
	/// <summary>
	/// The node fades out, waits 0.2, fades in and waits 0.3, and this sequence repeats until the
	/// action is removed.
	/// </summary>
	public static void SetActionFade(GameObject go)
	{
		ActionFadeOutNGUI actionOut = new ActionFadeOutNGUI(0.5f,1f);
		ActionInterval interval = new ActionInterval(0.2f);
		ActionFadeInNGUI actionIn = new ActionFadeInNGUI(0.5f,1f,0f);
		ActionInterval interval1 = new ActionInterval(0.3f);
		iAction.AddAction(go,new ActionForever(new ActionSequence(actionOut,interval,actionIn,interval1)));
	}
	private void SetItemInfo(GameObject go,tbl_HeroCollectInfo info)
	{
		tbl_HeroTagInfo tagInfo = GameData.GetHeroTagByID(info.ID);

		UILabel lockText = go.transform.Find("zi_lbl").GetComponent<UILabel>();
		UILabel nextLockText = go.transform.Find("shuomiong_lbl").GetComponent<UILabel>();
		GameObject lockObj = go.transform.Find("zhezhao").gameObject;
		lockObj.SetActive(false);
		lockText.gameObject.SetActive(false);
		nextLockText.gameObject.SetActive(false);

		UISprite itemIcon = go.transform.Find("tupian").GetComponent<UISprite>();
		UILabel itemName = go.transform.Find("qishituan_lbl").GetComponent<UILabel>();
		GameObject medal = go.transform.Find("jiangpai/item").gameObject;
		medal.gameObject.SetActive(false);
		Vector3 endPos = go.transform.Find("jiangpai/pos").localPosition;

		UILabel[] pros = new UILabel[]{go.transform.Find("shuxing/shengming_lbl").GetComponent<UILabel>(),
			go.transform.Find("shuxing/sudu_lbl").GetComponent<UILabel>(),
			go.transform.Find("shuxing/fangyu_lbl").GetComponent<UILabel>(),
			go.transform.Find("shuxing/gongji_lbl").GetComponent<UILabel>(),
		};

		string[] values = GetProsNameAndValue(info).ToArray();
		for(int i = 0;i < pros.Length;i++)
		{
			pros[i].text = values[i];
		}

		itemName.text = tagInfo.TagName;


		NGuiHelper.ChangeIconByLookID(itemIcon,tagInfo.LookID);
		//判断玩家是否达到开启等级
		if(PlayerData.GetPlayerLv() < info.Level)
		{
			lockText.gameObject.SetActive(true);
			lockText.text = GameData.GetLocalText("UI_HeroCollectMain","NeedPlayerLv") + info.Level;

			lockObj.gameObject.SetActive(true);
			nextLockText.gameObject.SetActive(true);
			nextLockText.text = string.Format(GameData.GetLocalText("UI_HeroCollectMain","UpTip"),tagInfo.TagName);

			GameObject linghtBg = go.transform.Find("shuxing").gameObject;
			linghtBg.SetActive(false);

			return;
		}
		//设置覆写属性
		List<GameObject> medalobjs = new List<GameObject>();
		for(int i = 0;i < 5;i++)
		{

			GameObject go1 = Instantiate(medal);
			go1.name = i.ToString();
			go1.transform.parent = medal.transform.parent;
			go1.transform.localScale = new Vector3(1f,1f,1f);
			// Medals are spaced by the gap from the template medal to the "jiangpai/pos" marker.
			// Example: medal x 10 and marker x 60 give x = 10, 60, 110, 160, 210.
			go1.transform.localPosition = new Vector3(i * (endPos.x - medal.transform.localPosition.x) + medal.transform.localPosition.x,
			                                          medal.transform.localPosition.y,0);

			SetActionFade(go1.transform.Find("+").gameObject);
			SetMedalInfo(go1,info,i);
			medalobjs.Add(go1);
		}
		m_HeroCollectMedalobjDic.Add(info,medalobjs);
		m_HeroCollectItemobjDic.Add(info,go);
		//计算英雄收集度
		int heroAllNum = info.Hero.Length;
		int ownNum = 0;

		for(int i = 0;i < info.Hero.Length;i++)
		{
			if(HeroWrapper.GetHeroByID(info.Hero[i]) != null)
			{
				ownNum ++;
			}
		}
		float rate = (float)ownNum *1f/heroAllNum;
		// Only tags with at least one owned hero are kept in m_ObjItems.
		if(ownNum > 0)
		{
			m_ObjItems.Add(go);
		}
				
		UIEventListener.Get(go).onClick = delegate(GameObject btn) {
			Debug.Log("OpenInfo");
			// The choice is stored statically before the info UI loads, so RefreshMedal and the
			// info screen act on the same tag.
			s_ChoosedHeroCollectInfo = info;
			UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_HeroCollectInfo.GetResName(),()=>{
				
				UIManager.GetHeroCollectInfo().Init(info);
			},null));
		};

	}

	//计算总属性
	public static List<string> GetProsNameAndValue(tbl_HeroCollectInfo info)
	{
		// Always yields four "name+value" strings in the fixed order 5, 7, 13, 4, each value
		// summed over all five medals.
		List<string> values = new List<string>();


		string name;
		int value = 0;
		for(int i = 0;i < 4;i ++)
		{
			int index = 0;
			value = 0;
			switch(i)
			{
			case 0:
				index = 5;
				for(int j = 0;j < 5;j++)
				{
					value += GetAtkValueByIndex(info,j);
				}
				break;
			case 1:
				index = 7;
				for(int j = 0;j < 5;j++)
				{
					value += GetDefValueByIndex(info,j);
				}
				break;
			case 2:
				index = 13;
				for(int j = 0;j < 5;j++)
				{
					value += GetHpValueByIndex(info,j);
				}
				break;
			case 3:
				index = 4;
				for(int j = 0;j < 5;j++)
				{
					value += GetSpdValueByIndex(info,j);
				}
				break;
			default:
				break;
			}
			name = GetProNameByIndex(index);
			values.Add(name + "+" + value);
		}
		return values;
	}

	/// <summary>
	/// 获取属性对应的值
	/// </summary>
	/// <returns>The pros value by index.</returns>
	/// <param name="info">Info.</param>
	public static Dictionary<int,int> GetProsAllValue(tbl_HeroCollectInfo info)
	{
		Dictionary<int,int> values = new Dictionary<int, int>();
		string name;
		int value = 0;
		for(int i = 0;i < 4;i ++)
		{
			int index = 0;
			value = 0;
			switch(i)
			{
			case 0:
				index = 5;
				for(int j = 0;j < 5;j++)
				{
					value += GetAtkValueByIndex(info,j);
				}
				break;
			case 1:
				index = 7;
				for(int j = 0;j < 5;j++)
				{
					value += GetDefValueByIndex(info,j);
				}
				break;
			case 2:
				index = 13;
				for(int j = 0;j < 5;j++)
				{
					value += GetHpValueByIndex(info,j);
				}
				break;
			case 3:
				index = 4;
				for(int j = 0;j < 5;j++)
				{
					value += GetSpdValueByIndex(info,j);
				}
				break;
			default:
				break;
			}
			name = GetProNameByIndex(index);
			values.Add(index,value);
		}
		return values;
	}

	public static int GetAtkValueByIndex(tbl_HeroCollectInfo info,int medalindex)
	{
		int value = 0;
		int activeIndex = GetActiveMedalIndexByMedalIndex(info,medalindex);
		// Active index 0 means the medal is inactive and adds nothing; index k reads entry k - 1
		// of the medal's stat array.
		if(activeIndex <= 0)//未激活 
		{
			return 0;
		}
		switch(medalindex)
		{
		case 0:
			value = info.Medal_ATK1[activeIndex - 1];
			break;
		case 1:
			value = info.Medal_ATK2[activeIndex - 1];
			break;
		case 2:
			value = info.Medal_ATK3[activeIndex - 1];
			break;
		case 3:
			value = info.Medal_ATK4[activeIndex - 1];
			break;
		case 4:
			value = info.Medal_ATK5[activeIndex - 1];
			break;
		default:
			break;
		}
		// Scaled by 0.5% per owned hero star and truncated. Example: value 15 with 10 stars gives
		// 15 × 1.05 = 15.75, so 15.
		return (int)(value*(1 + GetHeroStars(info) * 0.005));
	}

	public static int GetHpValueByIndex(tbl_HeroCollectInfo info,int medalindex)
	{
		int value = 0;
		int activeIndex = GetActiveMedalIndexByMedalIndex(info,medalindex);
		if(activeIndex <= 0)//未激活 
		{
			return 0;
		}
		switch(medalindex)
		{
		case 0:
			value = info.Medal_HP1[activeIndex - 1];
			break;
		case 1:
			value = info.Medal_HP2[activeIndex - 1];
			break;
		case 2:
			value = info.Medal_HP3[activeIndex - 1];
			break;
		case 3:
			value = info.Medal_HP4[activeIndex - 1];
			break;
		case 4:
			value = info.Medal_HP5[activeIndex - 1];
			break;
		default:
			break;
		}
		// Same star scaling and truncation as the attack value.
		return (int)(value*(1 + GetHeroStars(info) * 0.005));
	}
	public static int GetDefValueByIndex(tbl_HeroCollectInfo info,int medalindex)
	{
		int value = 0;
		int activeIndex = GetActiveMedalIndexByMedalIndex(info,medalindex);
		if(activeIndex <= 0)//未激活 
		{
			return 0;
		}
		switch(medalindex)
		{
		case 0:
			value = info.Medal_DEF1[activeIndex - 1];
			break;
		case 1:
			value = info.Medal_DEF2[activeIndex - 1];
			break;
		case 2:
			value = info.Medal_DEF3[activeIndex - 1];
			break;
		case 3:
			value = info.Medal_DEF4[activeIndex - 1];
			break;
		case 4:
			value = info.Medal_DEF5[activeIndex - 1];
			break;
		default:
			break;
		}
		// Same star scaling and truncation as the attack value.
		return (int)(value*(1 + GetHeroStars(info) * 0.005));
	}
	public static int GetSpdValueByIndex(tbl_HeroCollectInfo info,int medalindex)
	{
		int value = 0;
		int activeIndex = GetActiveMedalIndexByMedalIndex(info,medalindex);
		if(activeIndex <= 0)//未激活 
		{
			return 0;
		}
		switch(medalindex)
		{
		case 0:
			value = info.Medal_SPD1[activeIndex - 1];
			break;
		case 1:
			value = info.Medal_SPD2[activeIndex - 1];
			break;
		case 2:
			value = info.Medal_SPD3[activeIndex - 1];
			break;
		case 3:
			value = info.Medal_SPD4[activeIndex - 1];
			break;
		case 4:
			value = info.Medal_SPD5[activeIndex - 1];
			break;
		default:
			break;
		}
		// Same star scaling and truncation as the attack value.
		return (int)(value*(1 + GetHeroStars(info) * 0.005));
	}

	/// <summary>
	/// Sums Star over the tag's heroes the player owns; heroes not owned add nothing.
	/// </summary>
	public static int GetHeroStars(tbl_HeroCollectInfo info)
	{
		int result = 0;
		for(int i = 0; i < info.Hero.Length;i ++)
		{
			NTM_Hero hero = HeroWrapper.GetHeroByID(info.Hero[i]);
			if(hero != null)
			{
				result += hero.Star;
			}
		}
		return result;
	}

	public static int GetActiveMedalIndexByMedalIndex(tbl_HeroCollectInfo info,int medalindex)
	{
		// medalindex must be inside the player's ActiveIndex list for this tag, or the indexer
		// throws.
		List<int> indexs = PlayerData.GetTagMedalInfo(info.ID).ActiveIndex;
		return indexs[medalindex];
	}
	public static bool GetIsBuyedByMedalIndex(tbl_HeroCollectInfo info,int medalindex,int index)
	{
		List<List<bool>> buyStates = PlayerData.GetTagMedalInfo(info.ID).Buyed;
		// Buy state is indexed by medal first and by level tier second.
		return buyStates[medalindex][index];
	}
	/// <summary>
	/// 当前标签中是否有 购买项
	/// </summary>
	/// <returns><c>true</c>, if medal can buy was ised, <c>false</c> otherwise.</returns>
	/// <param name="id">Id.</param>
	public static bool IsHaveMedalCanBuy(int id)
	{
		tbl_HeroCollectInfo info = GameData.GetHeroCollectInfo(id);
		if(PlayerData.GetPlayerLv() < info.Level)
		{
			return false;
		}
		int num = 0;
		for(int i = 0;i < info.Hero.Length;i++)
		{
			if(HeroWrapper.GetHeroByID(info.Hero[i]) != null)
			{
				num ++;
			}
		}

		int open_count = CalculateTagUnlockMedal(info,num);
		// Only unlocked medals are checked, and the first unbought one the player can afford
		// returns true.
		for(int i = 0;i < open_count;i++)
		{
			int active_Index = GetActiveMedalIndexByMedalIndex(info,i);//以获得的小徽章index
			HeroCollectMedalInfo medal = new HeroCollectMedalInfo(i,info);
						
			int levelIndex = 0;
			// levelIndex ends as the last tier whose open level the player meets. Example: open
			// levels {10,20,30,40} and level 25 give tier 1; level 5 meets none and keeps tier 0.
			for(int j = 0; j < 4;j++)
			{
				if(PlayerData.GetPlayerLv() >= medal.MedalOpenLevel[j])
				{
					levelIndex = j;
				}
			}
			bool isBuyed = GetIsBuyedByMedalIndex(info,i,levelIndex);
			// Medal_money stores a pair per tier, item id then required count, so tier t reads
			// entries 2t and 2t + 1.
			int itemid = info.Medal_money[i][levelIndex * 2];
			int needNum = info.Medal_money[i][levelIndex * 2 + 1];
			//是否已购买
			if(!isBuyed)
			{
				//是否有钱或者道具
				if(ItemWrapper.GetItemCount(itemid) >= needNum)
				{
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// 当前图标中是否有 购买项
	/// </summary>
	/// <returns><c>true</c>, if medalcanbuybyindex was ised, <c>false</c> otherwise.</returns>
	/// <param name="id">Id.</param>
	/// <param name="medalindex">Medalindex.</param>
	public static bool IsMedalCanBuybyindex(int id,int medalindex)
	{

		tbl_HeroCollectInfo info = GameData.GetHeroCollectInfo(id);
		if(PlayerData.GetPlayerLv() < info.Level)
		{
			return false;
		}
		int num = 0;
		for(int i = 0;i < info.Hero.Length;i++)
		{
			if(HeroWrapper.GetHeroByID(info.Hero[i]) != null)
			{
				num ++;
			}
		}
		int open_count = CalculateTagUnlockMedal(info,num);
		// A locked medal can never be bought, whatever its cost.
		if(medalindex + 1 > open_count)
		{
			return false;
		}
		int active_Index = GetActiveMedalIndexByMedalIndex(info,medalindex);//以获得的小徽章index
		HeroCollectMedalInfo medal = new HeroCollectMedalInfo(medalindex,info);
		
		int levelIndex = 0;
		// Tier is chosen as in IsHaveMedalCanBuy: the highest tier whose open level the player
		// meets, or 0 if none.
		for(int i = 0; i < 4;i++)
		{
			if(PlayerData.GetPlayerLv() >= medal.MedalOpenLevel[i])
			{
				levelIndex = i;
			}
		}
		bool isBuyed = GetIsBuyedByMedalIndex(info,medalindex,levelIndex);
		int itemid = info.Medal_money[medalindex][levelIndex * 2];
		int needNum = info.Medal_money[medalindex][levelIndex * 2 + 1];
		//是否已购买
		if(!isBuyed)
		{
			//是否有钱或者道具
			if(ItemWrapper.GetItemCount(itemid) >= needNum)
			{
				return true;
			}
		}
		return false;
	}
	//根据拥有武将数量返回徽章级别
	public static int CalculateBadgeLv(tbl_HeroCollectInfo info,int hadHeroNum)
	{
		// Counts every threshold met, in any order and inclusive. Example: Badge {3,6,9} with 7
		// heroes gives 2.
		int result = 0;
		for(int i = 0;i < info.Badge.Length; i++)
		{
			if(hadHeroNum >= info.Badge[i])
			{
				result ++;
			}
		}
		return result;
	}
	//根据拥有武将数量返回解锁徽章个数
	public static int CalculateTagUnlockMedal(tbl_HeroCollectInfo info,int hadHeroNum)
	{
		// Each threshold met unlocks one medal. Example: {1,3,5} with 3 heroes unlocks 2, so
		// SetMedalInfo shows medals 0 and 1.
		int result = 0;
		for(int i = 0;i < info.MedalClear_HeroNumber.Length; i++)
		{
			if(hadHeroNum >= info.MedalClear_HeroNumber[i])
			{
				result ++;
			}
		}
		return result;
	}
	/// <summary>
	/// Example: Span {2,5} with 5 owned heroes gives 2, since the comparison is inclusive.
	/// </summary>
	public static int CalculateTagAddPro(tbl_HeroCollectInfo info,int hadHeroNum)
	{
		
		int result = 0;
		for(int i = 0;i < info.Span.Length; i++)
		{
			if(hadHeroNum >= info.Span[i])
			{
				result ++;
			}
		}
		// The bonus is the number of Span thresholds that hadHeroNum reaches.
		return result;
	}
	public static string GetProNameByIndex(int index)
	{
		string nameStr = string.Empty;
		// Indices 0 to 13 map to localized attribute keys; an unmatched index keeps the initial
		// empty value.
		switch (index)
		{
		case 0:
			nameStr = GameData.GetLocalText("UI_HeroAttr", "str");
			break;
		case 1:
			nameStr = GameData.GetLocalText("UI_HeroAttr", "agi");
			break;
		case 2:
			nameStr = GameData.GetLocalText("UI_HeroAttr", "int");
			break;
		case 3:
			nameStr = GameData.GetLocalText("UI_HeroAttr", "vit");
			break;
		case 4:
			nameStr = GameData.GetLocalText("UI_HeroAttr", "speed");
			break;
		case 5:
			nameStr = GameData.GetLocalText("UI_HeroAttr", "ATK");
			break;
		case 6:
			nameStr = GameData.GetLocalText("UI_HeroAttr", "MATK");
			break;
		case 7:
			nameStr = GameData.GetLocalText("UI_HeroAttr", "DEF");
			break;
		case 8:
			nameStr = GameData.GetLocalText("UI_HeroAttr", "MDEF");
			break;
		case 9:
			nameStr = GameData.GetLocalText("UI_HeroAttr", "HitLv");
			break;
		case 10:
			nameStr = GameData.GetLocalText("UI_HeroAttr", "EvasionLv");
			break;
		case 11:
			nameStr = GameData.GetLocalText("UI_HeroAttr", "CritLv");
			break;
		case 12:
			nameStr = GameData.GetLocalText("UI_HeroAttr", "TenacityLv");
			break;
		case 13:
			nameStr = GameData.GetLocalText("UI_HeroAttr", "HP");
			break;
		
		}
		return nameStr;
	}

	void Start () 
	{
		// Gives the scroll panel a depth one above this panel's, so its contents draw on top.
		this.transform.Find ("items/ScrollView").GetComponent<UIPanel> ().depth = this.GetComponent<UIPanel> ().depth+1;
	}

	private int GetHeroBookHeroNum()
	{
		int num = 0;
		List<tbl_HeroInfo> infos = GameData.FindAllCharacterInfo();
		for(int i = 0;i < infos.Count;i++)
		{
			// The loop stops at the first ID above 20000, so it counts all smaller IDs only if the
			// list is ordered by ID.
			if(infos[i].ID > 20000)
			{
				break;
			}
			if(infos[i].ID < 19000)
			{
				tbl_HeroInfo hinfo = HeroWrapper.FindHeroInfo(infos[i].ID);
				if(hinfo.handbook > 0)
				{
					num ++;
				}
			}
		}
		return num;
	}
	private int GetPlayerHaveHeroNum()
	{
		// Starting at -1 makes the result one less than the number of heroes below 19000; with
		// none it returns -1.
		int num = -1;
		for(int i = 0; i < PlayerData.Heros.Count;i++)
		{
			if(PlayerData.Heros[i].id < 19000)
			{
				num ++;
			}
		}
		return num;
	}
	void OnDestroy()
	{
		// Unregisters the screen and releases the resources from GetResName, matching the load
		// done for it.
		UIManager.RemoveDict<UI_HeroCollectMain>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}
}
