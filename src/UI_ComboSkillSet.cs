/*
 * Builds a screen that lists the player's heroes in a two-column scroll view, filtered by class
 * tabs, with current team members sorted first. Each hero item shows its combo skill, with stars,
 * or a pulsing plus marker when no skill is set. Awake finds the template objects and builds the
 * tabs. Start then picks the team list from the screen that opened this one, and fills both the
 * hero list and a row of active-state icons derived from that team. Clicking a hero stores it in a
 * static field and opens the combo choice screen, and other screens call the ResetObj overloads to
 * redraw items after a skill changes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// コンボスキルの設定
/// </summary>
public class UI_ComboSkillSet : MonoBehaviour 
{
	//キャラ選択
	private List<NTM_Hero> m_CurHeroList = new List<NTM_Hero>();
	private List<GameObject> m_ObjHeroList = new List<GameObject>();
	/// <summary>
	/// Static, so the last clicked hero stays readable through GetChoosenHero from other screens;
	/// Awake resets it to null each time this screen is created.
	/// </summary>
	private static NTM_Hero m_ChoosenHero;
	
	//画面
	private GameObject m_BtnBack;
	private List<GameObject> m_BtnClassList;
	private UIScrollView m_ScrollView;
	private Vector3 m_ScrPos;
	
	private GameObject m_ObjHero;
	/// <summary>
	/// Static index of the selected class tab; 0 is the all-heroes tab and tab n shows heroes whose
	/// class is n-1.
	/// </summary>
	private static int m_CurClass;
	
	//コンボ技発動中
	private Dictionary<int,int> m_HeroStateList;
	/// <summary>
	/// State icon copies made by CreateState, kept in the same order as the keys of
	/// m_HeroStateList, which OnPress relies on to map a pressed icon back to its state id.
	/// </summary>
	private List<GameObject> m_ObjStateList = new List<GameObject>();
	
	//編成ボタン
	private GameObject m_BtnFormation;
	
	//自分/友達
	private List<int> m_Team;
	/// <summary>
	/// For each hero item, the extra combo-skill star copies made by SetHeroObj, so that a later
	/// redraw of the same item can destroy them first.
	/// </summary>
	private Dictionary<GameObject, List<GameObject> > m_ObjStarList = new Dictionary<GameObject, List<GameObject> >();
	
	//=======================================
	
	public List<int> GetTeam()
	{
		// The team id list chosen in Start; it is null until Start has run.
		return m_Team;
	}
    //
    public static List<string> GetResName()
    {
        List<string> fileList = new List<string>()
        {
            //---------------
            "ComboSkill/UI_ComboSkillSet",
        };
        return fileList;
    }

    //
    private void OnDestroy()
    {
        // Unregisters the screen and releases the assets named by GetResName.
        UIManager.RemoveDict<UI_ComboSkillSet>();

        //RefCountSys
        UICommon.ReleaseAssetFromDict(GetResName());
    }
    //
	private void Awake()
	{
		//Set PosY
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>() {
            transform.Find("tag").gameObject.GetComponent<UIAnchor>(),
            transform.Find("back").gameObject.GetComponent<UIAnchor>(),
        }, gameObject);
		UIManager.CreateUIBg(-1,gameObject,1f);
		
		//戻る
		m_BtnBack  = transform.Find("back/back_btn").gameObject;
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;
		
		//編成へ
		m_BtnFormation  = transform.Find("get/get_btn").gameObject;
		UIEventListener.Get(m_BtnFormation).onClick = BtnClick;

		//キャラ一覧
		m_ScrollView = transform.Find("items/ScrollView").GetComponent<UIScrollView>();
		m_ScrollView.movement = UIScrollView.Movement.Vertical;
		m_ScrPos = m_ScrollView.transform.localPosition;

		m_ObjHero = m_ScrollView.transform.Find("item").gameObject;
		m_ObjHero.SetActive(false);
		
		// The state template is hidden and its icon gets a 50 by 50 collider, so every copy
		// CreateState makes from it can receive presses for OnPress.
		GameObject objState = transform.Find("kechufazhuangtai_zu/kechufazhuangtai").gameObject;
		objState.SetActive(false);
		UISprite stateIconSpr = objState.transform.Find("trigger_icon").GetComponent<UISprite>();
		UnityEngine.BoxCollider box = stateIconSpr.gameObject.AddComponent<BoxCollider>();
		box.size = new Vector3(50f,50f,1f);

		
		//5職業ボタン
		CreateHeroClassBtn();
		
		m_ChoosenHero = null;
	}
	
	//
	private GameObject createObj(GameObject obj, string name)
	{
		// Clones a template under the same parent, resets its scale to 1 and names it, leaving
		// position to the caller.
		GameObject newObj = Instantiate(obj) as GameObject;
		newObj.transform.parent = obj.transform.parent;
		newObj.transform.localScale = new Vector3(1,1,1);
		newObj.name = name;
		return newObj;
	}
	
	//5職業ボタン
	private void CreateHeroClassBtn()
	{
		List<string> bird = ResWrapper.GetClassNameList(true);
		
		m_BtnClassList = new List<GameObject>();
		GameObject obj = transform.Find("zhuangbeifenye/qianghuabutton").gameObject;
		m_BtnClassList.Add(obj);
		UIEventListener.Get(obj.transform.Find("biaoqian2/biaoqian2").gameObject).onClick = BtnClick;
		
		// Vertical tab spacing, measured from the first tab to the qianghua_wenzhi object; tab i
		// is placed i times this distance from the first tab.
		float dis = obj.transform.parent.Find("qianghua_wenzhi").localPosition.y - obj.transform.localPosition.y;
		
		// Makes three copies, so m_BtnClassList holds four tabs. Copy i shows name bird[i] and the
		// icon of class i-1, which matches GetHeroList, where tab i filters class i-1.
		for(int i = 1; i <= 3; i++)
		{
			GameObject newObj = createObj(obj, "Class" + i);
			newObj.transform.localPosition = obj.transform.localPosition + new Vector3(0f,dis * i,0f);
			
			UILabel label = newObj.transform.Find("gongjianxi_wenzi").GetComponent<UILabel>();
			label.text = bird[i];
			
			UISprite sprite = newObj.transform.Find("class_icon").GetComponent<UISprite>();
			NGuiHelper.ChangeIconByClass(sprite, i - 1);
			
			m_BtnClassList.Add(newObj);
			UIEventListener.Get(newObj.transform.Find("biaoqian2/biaoqian2").gameObject).onClick = BtnClick;
		}
		
		//総合
		UILabel label_ = obj.transform.Find("gongjianxi_wenzi").GetComponent<UILabel>();
		// The original button becomes tab 0, the all-heroes tab: it takes bird[0], hides its class
		// icon and moves its label 20 units left.
		label_.text = bird[0];
		label_.transform.localPosition += new Vector3(-20f,0f,0f);
		obj.transform.Find("class_icon").gameObject.SetActive(false);
	}
	
	//選択した職業
	private void SetCurClassBtn()
	{
		// biaoqian1 is the selected look and biaoqian2 holds the clickable tab, so every tab shows
		// biaoqian2 except the one at m_CurClass; m_CurClass must be a valid index into the four
		// tabs.
		for (int i=0; i<m_BtnClassList.Count; i++)
		{
			m_BtnClassList[i].transform.Find("biaoqian1").gameObject.SetActive(false);
			m_BtnClassList[i].transform.Find("biaoqian2").gameObject.SetActive(true);
		}
		
		m_BtnClassList[m_CurClass].transform.Find("biaoqian1").gameObject.SetActive(true);
		m_BtnClassList[m_CurClass].transform.Find("biaoqian2").gameObject.SetActive(false);
	}
	
	//キャラ情報表示
	private List<NTM_Hero> GetHeroList(int _class)
	{
		List<NTM_Hero> list = new List<NTM_Hero>();
		List<NTM_Hero> heros = PlayerData.Heros;
		
		if (_class == 0) // 総合
		{
			for (int i = 0; i < heros.Count; i++)
			{
				list.Add(heros[i]);
			}
		}
		else
		{
			// Tab index to class value, for example tab 2 keeps heroes whose info Class is 1.
			_class--;
			for (int i = 0; i < heros.Count; i++)
			{
				tbl_HeroInfo hero = HeroWrapper.FindHeroInfo(heros[i].id);
				if (hero.Class == _class)
				{
					list.Add(heros[i]);
				}
			}
		}
		// Sorting needs m_Team, so this only works after Start has assigned it.
		list.Sort(SortFunc);
		return list;
	}
	
	//キャラ情報ソート
	private int SortFunc(NTM_Hero hero1, NTM_Hero hero2)
	{
		// Heroes whose id or index is in m_Team come first, then higher level, then lower id. For
		// example, two non-members at level 30 with ids 12 and 7 end up in the order 7, 12.
		if ( m_Team.Contains(hero1.id) && 
		    !m_Team.Contains(hero2.id)	)
		{
			return -1;
		}
		else if ( !m_Team.Contains(hero1.id) && 
		           m_Team.Contains(hero2.id)	)
		{
			return 1;
		}

		if ( m_Team.Contains(hero1.index) && 
		    !m_Team.Contains(hero2.index)	)
		{
			return -1;
		}
		else if ( !m_Team.Contains(hero1.index) && 
		           m_Team.Contains(hero2.index)	)
		{
			return 1;
		}
		
		// Reached only when both heroes are team members or neither is.
		if (hero1.level > hero2.level)
		{
			return -1;
		}
		else if (hero1.level < hero2.level)
		{
			return 1;
		}
		
		if (hero1.id < hero2.id)
		{
			return -1;
		}
		else if (hero1.id > hero2.id)
		{
			return 1;
		}
		
		return 0;
	}
	
	//
	private void SetHeroObj(GameObject obj, NTM_Hero hero)
	{
		// Destroys the star copies left by an earlier call for this item before the item is
		// redrawn.
		if (m_ObjStarList.ContainsKey(obj))
		{
			for(int i = 0; i < m_ObjStarList[obj].Count; i++)
			{
				Destroy(m_ObjStarList[obj][i]);
			}
		}
		
		tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(hero.id);
		
		//キャラ
		UISprite iconSpr = obj.transform.Find("hero_icon").GetComponent<UISprite>();
		NGuiHelper.ChangeIconByID(iconSpr, hero.id);
		
		UISprite frameSpr = obj.transform.Find("hero_frame").GetComponent<UISprite>();
		NGuiHelper.ChangeItemSmallFrameByRare(frameSpr, hero.Rare);

		//キャラ名前
		UILabel nameLbl = obj.transform.Find("name_lbl").GetComponent<UILabel>();
		nameLbl.pivot = UIWidget.Pivot.Left;
		nameLbl.color = Color.white;
		// Identity 0 shows the player's nickname instead of the table name, and Identity 9 turns
		// on the yongbing marker below.
		if (heroInfo.Identity == 0)//主人公
		{
			nameLbl.text = PlayerData.NickName;
		}
		else
		{
			nameLbl.text = heroInfo.Name;
		}
		NGuiHelper.SetItemRareWithoutOutline(nameLbl, hero.Rare,true);

		//傭兵
		GameObject mercenaryObj = obj.transform.Find("yongbing").gameObject;
		if (heroInfo.Identity == 9)
		{
			mercenaryObj.SetActive(true);
		}
		else
		{
			mercenaryObj.SetActive(false);
		}

		//レベル
		UILabel levelLbl = obj.transform.Find("level_lbl").GetComponent<UILabel>();
		levelLbl.text = "Lv." + hero.level;
		
		//職業
		UISprite cassSpr = obj.transform.Find("class_icon").GetComponent<UISprite>();
		NGuiHelper.ChangeIconByClass(cassSpr, heroInfo.Class);
		
		//編成に入っているかどうか
		GameObject upObj = obj.transform.Find("shangzhen").gameObject;
		// The team marker shows when either the hero id or the hero index is listed in m_Team, the
		// same test SortFunc uses.
		if (m_Team.Contains(hero.id))
		{
			upObj.SetActive(true);
		}
		else if ( m_Team.Contains(hero.index) )
		{
			upObj.SetActive(true);
		}
		else
		{
			upObj.SetActive(false);
		}
		
		//子技
		UILabel comboSkillName = obj.transform.Find("zhuijijiname_lbl").GetComponent<UILabel>();
		comboSkillName.overflowMethod = UILabel.Overflow.ResizeFreely;

		UISprite comboSKillIconSpr = obj.transform.Find("zhuijiji_icon").GetComponent<UISprite>();
		UISprite comboSkillFrameSpr = obj.transform.Find("frame").GetComponent<UISprite>();
		GameObject plusPicObj = obj.transform.Find("icon/plus_pic").gameObject;//子技能追加中画像

		//子技のレアでは無い、星の表示
		GameObject comboStarObj = obj.transform.Find("zhuijijistar/star_pic").gameObject;
		comboStarObj.SetActive(false);

		//子技能を持っている場合
		if (hero.Badge[0][0] > 0)
		{
			//子技能アイコン
			comboSKillIconSpr.gameObject.SetActive(true);
			comboSkillName.gameObject.SetActive(true);
			plusPicObj.SetActive(false);

			// A positive Badge[0][0] is the combo skill id; it fetches both the item info, for
			// name, rarity and icon, and the combo skill data, for frame rarity and star count.
			tbl_SickSkillInfo sickSkillInfo = ItemWrapper.GetSickSkillInfo(hero.Badge[0][0]);
			NTM_ComboSkill comboSkillInfo = SkillWrapper.GetComboSkillByID(hero.Badge[0][0]);
			
			comboSkillName.text = sickSkillInfo.Name;
			NGuiHelper.SetItemRareWithoutOutline(comboSkillName, ResWrapper.GetRare(sickSkillInfo.ID),true);
			NGuiHelper.ChangeIconByID(comboSKillIconSpr, sickSkillInfo.ID);
			NGuiHelper.ChangeItemSmallFrameByRare(comboSkillFrameSpr, comboSkillInfo.Rare);

			//星の表示
			float staroffset = obj.transform.Find("zhuijijistar/pos2").localPosition.x - 
				obj.transform.Find("zhuijijistar/star_pic").localPosition.x;
			// Centres the stars around the template. Star 3 gives i = -1, 0, 1; Star 4 gives i =
			// -2..1, four stars with one extra on the left; Star 1 shows only the template; Star 0
			// shows none.
			for(int i = -comboSkillInfo.Star/2 ; i < Mathf.CeilToInt(comboSkillInfo.Star/2f);i++)
			{
				GameObject starObj;
				// For i equal to 0 the hidden template itself is shown, so it is never recorded in
				// m_ObjStarList or destroyed on redraw.
				if (i == 0)//コピー元は非アクティブになっているので、表示するだけ
				{
					starObj = comboStarObj;
				}
				else
				{
					starObj = Instantiate(comboStarObj) as GameObject;
					starObj.transform.parent = comboStarObj.transform.parent;
					starObj.transform.localScale = new Vector3(1f,1f,1f);
					starObj.transform.localPosition = comboStarObj.transform.localPosition + new Vector3(staroffset, 0f, 0f) * i;

					if (!m_ObjStarList.ContainsKey(obj))
					{
						m_ObjStarList.Add(obj, new List<GameObject>());
					}
					m_ObjStarList[obj].Add(starObj);				
				}
				starObj.SetActive(true);
			}
		}
		else//子技能を持っていない
		{
			// With no combo skill, the frame drops to rarity 0 and the plus marker appears instead
			// of icon, name and stars.
			NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(comboSkillFrameSpr, 0);
			comboSKillIconSpr.gameObject.SetActive(false);
			comboSkillName.gameObject.SetActive(false);
			//Don't show comboSKillIconSpr but show plus_pic when it does not have comboskill
			plusPicObj.SetActive(true);	
			comboStarObj.SetActive(false);

            // The fade on the plus marker's background repeats forever, and clicking the marker
            // goes through BtnClick to the same path as clicking the item.
            iAction.AddAction(plusPicObj.transform.Find("Background").gameObject, new ActionForever(new ActionFadeOutNGUI(1.5f,1f)));
            UIEventListener.Get(plusPicObj).onClick = BtnClick;
		}
		
		//キャラレアの表示		
		GameObject baseStarObj = obj.transform.Find("star/star_pic").gameObject;
		baseStarObj.SetActive(false);
		
		// Star spacing comes from the gap between star_pos and the template, so star i sits at the
		// template position plus i times that gap.
		Vector3 offsetVec = obj.transform.Find("star/star_pos").localPosition - baseStarObj.transform.localPosition;
		SetHeroStar(baseStarObj, offsetVec, hero.Star);
		
		//クリック
		UIEventListener.Get(obj).onClick = BtnClick;
	}

    //
    private void SetHeroStar(GameObject m_StarObj, Vector3 m_StarOffset, int starNum)
	{
		// Adds starNum active copies; for starNum 3 they sit at offsets 0, 1 and 2 times
		// m_StarOffset, and the template stays hidden.
		for (int i = 0; i < starNum; i++)
		{
			GameObject starObj = Instantiate(m_StarObj) as GameObject;
			starObj.transform.parent = m_StarObj.transform.parent;
			starObj.transform.localScale = new Vector3(1f, 1f, 1f);
			starObj.transform.localPosition = m_StarObj.transform.localPosition + i * m_StarOffset;
			starObj.SetActive(true);
		}
	}
	
	//
	private void SetCurClass(int _class)
	{
		// Updates the tab look, rebuilds the filtered and sorted list, then destroys and recreates
		// every hero item, so m_ObjHeroList and m_CurHeroList stay index-aligned.
		m_CurClass = _class;
		SetCurClassBtn();
		m_CurHeroList = GetHeroList(m_CurClass);
		
		for (var i = 0; i<m_ObjHeroList.Count; i++)
		{
			Destroy(m_ObjHeroList[i]);
		}
		m_ObjHeroList.Clear();
		
		// Row and column steps, taken from the pos2 and pos3 markers relative to the item
		// template.
		float posyOffset = m_ObjHero.transform.parent.Find("pos2").localPosition.y 
			- m_ObjHero.transform.localPosition.y;
		float posxOffset = m_ObjHero.transform.parent.Find("pos3").localPosition.x 
			- m_ObjHero.transform.localPosition.x;
		
		for (var i = 0; i<m_CurHeroList.Count; i++)
		{
			// Column is i%2 and row is i/2, so i = 0, 1, 2, 3, 5 go to (0,0), (x,0), (0,y), (x,y)
			// and (x,2y).
			GameObject obj = createObj(m_ObjHero, m_CurHeroList[i].id.ToString());
			obj.SetActive(true);
			//物凄くわかりにくいが、２列に表示して、右移動、下移動しているだけ
			obj.transform.localPosition = m_ObjHero.transform.localPosition 
				+ new Vector3(posxOffset * (i%2), posyOffset * (i/2), 0f);
			m_ObjHeroList.Add(obj);
			SetHeroObj(obj, m_CurHeroList[i]);
		}
		
		// Scrolls the view back to the position saved in Awake after the list is rebuilt.
		iAction.AddAction(m_ScrollView.gameObject,new ActionScrvMoveTo(0.2f,m_ScrPos,Vector2.zero));
	}
	
	//子技セット後の更新
	public void ResetObj(NTM_Hero hero)
	{
		// Relies on m_ObjHeroList matching m_CurHeroList by index; it replaces the stored hero and
		// redraws only the first item with the same id.
		for (int i = 0; i < m_CurHeroList.Count; i++)
		{
			if (m_CurHeroList[i].id == hero.id)
			{
				m_CurHeroList[i] = hero;
				SetHeroObj(m_ObjHeroList[i],hero);
				break;
			}
		}
	}
	
	//Exchange combo skill between friends
	//子技能を友達とスワップ
	public void ResetObj(int SickSkillType)
	{
		// Redraws every listed hero whose current combo skill id equals the given value, keeping
		// the stored hero objects.
		for (int i = 0; i < m_CurHeroList.Count; i++)
		{
			if (m_CurHeroList[i].Badge[0][0] == SickSkillType)
			{
				SetHeroObj(m_ObjHeroList[i],m_CurHeroList[i]);;
			}
		}
	}
	
	//
	private void Start()
	{
		UIManager.SetDepth(m_ScrollView.gameObject);

		//友達承認画面から
		if (UI_SkipComboSkill.s_FromType == FromType.PVPDef)
		{
			m_Team = PlayerData.ArenaDefTeam;
		}
		else if (UI_SkipComboSkill.s_FromType == FromType.WorldBoss)
		{
			m_Team = PlayerData.WorldBossTeam;
		}
		else if (UI_SkipComboSkill.s_FromType == FromType.RobAtt)
		{
			m_Team = PlayerData.RobGoldAttackTeam;
		}
		else if (UI_SkipComboSkill.s_FromType == FromType.RobDef)
		{
			// The defence team is chosen by the defence screen's current s_State index.
			m_Team = PlayerData.RobGoldDefenseTeam[UI_RobGoldFormationDefence.s_State];
		}
		else if (UI_SkipComboSkill.s_FromType == FromType.RobSimulationAtt)
		{
			m_Team = PlayerData.RobGoldAttackTeam;
		}
		else
		{
			m_Team = PlayerData.Team;
		}

		// m_Team must be assigned before this call because sorting, the team markers and
		// CreateState all read it.
		SetCurClass(0);
		CreateState();
	}
	
    //コンボ技発動中
	private void CreateState()
	{
		for (int i=0; i<m_ObjStateList.Count; i++) {
			Destroy(m_ObjStateList[i]);
		}
		m_ObjStateList.Clear();
		
		// The hidden template stays in place, and copies step right by the gap to pos4, one per
		// state.
		GameObject obj = transform.Find("kechufazhuangtai_zu/kechufazhuangtai").gameObject;
		
		//現在の効果ステートのリストを取得
		m_HeroStateList = HeroWrapper.GetTeamStateList(m_Team);

		float offset = obj.transform.parent.Find("pos4").localPosition.x - obj.transform.localPosition.x;
		// Keys are copied to a list so the i-th copy can be matched with the i-th state id.
		List<int> keys = new List<int>(m_HeroStateList.Keys);
		for (int i = 0; i < m_HeroStateList.Count; i++)
		{
			GameObject newObj = createObj(obj, "state" + i);
			newObj.SetActive(true);
			newObj.transform.localPosition = obj.transform.localPosition + new Vector3( offset * i, 0, 0);

			int stateId = keys[i];
			UISprite iconSpr = newObj.transform.Find("trigger_icon").GetComponent<UISprite>();
			NGuiHelper.ChangeAbnormalStateIconByID(iconSpr,stateId);
			
			UILabel label = newObj.transform.Find("kechufazhuangtai_zhuzi").GetComponent<UILabel>();
			// Shows the count stored for the state, for example x2 for a value of 2.
			label.text = "x" + m_HeroStateList[stateId];
			
			UIEventListener.Get(iconSpr.gameObject).onPress = OnPress;
			
			m_ObjStateList.Add(newObj);
        }
    }
	
	//
	void OnPress(GameObject obj, bool state)
	{
		// A press shows the tip for the matching state, and any release hides all tips.
		if (state)
		{
			for (int i=0; i<m_ObjStateList.Count; i++)
			{
				if (obj == m_ObjStateList[i].transform.Find("trigger_icon").gameObject)
				{
					PicTipsBgType picTipsBgType = PicTipsBgType.HorizontalBottomLeft;
					Vector3 offset = new Vector3(-35f,0f,0f);
                    
					// The keys list is rebuilt from the same dictionary CreateState used, so index
					// i gives the state of the i-th icon.
					List<int> keys = new List<int>(m_HeroStateList.Keys);
					UI_PicTips.SickSkillStateTips(obj, keys[i], m_HeroStateList[keys[i]],picTipsBgType, offset);
					break;
				}
			}
		}
		else
		{
			UI_PicTips.OffAllTips();
		}
	}
	
	//
	public static NTM_Hero GetChoosenHero()
	{
		return m_ChoosenHero;
	}
	
	//
	private void BtnClick(GameObject obj)
	{
		// Dispatch order is back button, formation button, class tab (by the object name
		// biaoqian2), and otherwise a hero item or its plus marker.
		if (obj == m_BtnBack)
		{
			Debug.Log("Back");
			UI_Formation_HeroList.s_IsfromHerolist = false;
			UIManager.ReturnLastUI(this);
		}
		else if (obj == m_BtnFormation)
		{
			Debug.Log("Formation");
			UI_Formation_HeroList.s_IsfromHerolist = true;
			List<string> fileList = UI_Formation_HeroList.GetResName();
			// Loads the formation screen assets first, then records this screen for returning,
			// destroys it and opens the formation list in combo skill mode.
			StartCoroutine(UICommon.LoadUIRes(fileList, delegate()
			{
			    UIManager.AddLastUI<UI_ComboSkillSet>();

                UIManager.DestroyComboSkillSet();
				
				//スペシャルスキル編成画面へ遷移
				UI_Formation_HeroList m_Formation = UIManager.GetFormationHeroList();
				m_Formation.ShowFormation(delegate ()
				{									   
					m_Formation.SetFormation(Formation_HeroList_OpenType.ComboSkillSet);
					m_Formation.SetScrollViewDepth();
				});
			}));
		}

		else if (obj.name.Equals("biaoqian2"))
		{
			// The tab's index in m_BtnClassList is passed as the class filter.
			for (int i = 0; i < m_BtnClassList.Count; i++)
			{
				if (obj == m_BtnClassList[i].transform.Find("biaoqian2/biaoqian2").gameObject)
				{
					Debug.Log("Class"+i);
					SetCurClass(i);
					return;
				}
			}
		}
		
		else
		{
			for (int i = 0; i < m_ObjHeroList.Count; i++)
			{
				// Matches either the item itself or its plus marker, so both open the combo choice
				// for that hero.
				if ((obj == m_ObjHeroList[i]) || (obj == m_ObjHeroList[i].transform.Find("icon/plus_pic").gameObject))
				{
					Debug.Log("plus_pic"+i);
					
					m_ChoosenHero = m_CurHeroList[i];
					
					//キャラに設定されている子技リストを取得
					List<NTM_ComboSkill> comboSkillSet = SkillWrapper.GetComboSkillListByHero(
						GameData.FindCharacterInfo(m_CurHeroList[i].id));

                    // The combo choice screen is loaded only when the hero has combo skills to
                    // choose; otherwise a hint message is shown.
                    if (comboSkillSet.Count > 0)
                    {
                        StartCoroutine(UICommon.LoadUIRes(UI_ComboChoose.GetResName(), delegate()
                        {
                            UI_ComboChoose comboChoose = UIManager.GetComboChoose();

                            comboChoose.InitData(m_CurHeroList[i], m_Team);
                        }));
					}
                    else
                    {
                        UI_Tips.MessageHint(
                            gameObject, GameData.GetLocalText("UI_ComboSkillSet", "NoComboSkill"));
                    }

					return;
				}
			}
		}
	}
	
	//エスケープ、戻るボタンが押された時
	//Escape, return button is pressed
	private void returnBack()
	{
		UIManager.ReturnLastUI(this);
	}
	
	//
	private void Update()
	{

		// Registered again every frame, so the escape key always returns to the previous screen
		// while this one is active.
		UIManager.SetEscapeCallback<UI_ComboSkillSet>(delegate ()
		{
			returnBack();
		});
	}
	
	//子技のレアは上げられるかどうか
	public static bool IsHeroComboSkillCanUp(int HeroID)
	{
		NTM_Hero hero = HeroWrapper.GetHeroByID(HeroID);
		// Returns false when the hero has no combo skill, that is, when Badge[0][0] is not
		// positive.
		if (hero.Badge[0][0] > 0)
		{
			return HeroWrapper.IsComboRareUp(hero.Badge[0][0]);
		}

		return false;
	}
}
