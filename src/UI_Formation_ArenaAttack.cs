/*
 * Runs the arena attack formation screen on top of the rob-gold attack formation base: the
 * player's six-slot team on one side and an opponent's lineup on the other. Awake clears
 * mercenaries from PlayerData.Team, puts this panel under the arena attack UI and wires the
 * combo-skill and challenge toggles. putModel, HeroOffFormation, ExchangeHero and ChangeTeamLeader
 * edit the team ID list from HeroWrapper, write it back to PlayerData, then refresh the leader,
 * models, fight power and combo skills. SetEnemyAllFormation stores the opponent in static fields
 * and builds the enemy panel. SendCmdHeroOnBattle compares the team with its backup copy and sends
 * either a leader-only request or a full lineup request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Formation_ArenaAttack : UI_Formation_AttackRobGold
{
	/// <summary>
	/// Opponent lineup kept in a static field so GetEnemyLineup can return it without an instance;
	/// only SetEnemyAllFormation writes it.
	/// </summary>
	public static NTM_LineUp[]		s_EnemyLineup;
	public static NTM_Pet[]			s_EnemyPets;
	/// <summary>
	/// Holds the opponent leader as a value compared against NTM_LineUp.index, not a hero id;
	/// SetEnemyAllFormation turns it into a hero id.
	/// </summary>
	private static int				s_Leader;

	private UI_ArenaAttack			m_ArenaAttack;
	private int						m_OldPower;

	
	/// <summary>
	/// Merges the resource lists of the base formation, the rob-gold formation and the
	/// skip-combo-skill panel, because this screen builds on the first two and opens the third.
	/// </summary>
	public static new List<string> GetResName()
	{
		List<string> cName = UI_Formation.GetResName();
		cName.AddRange(UI_RobGoldFormation.GetResName());
		cName.AddRange(UI_SkipComboSkill.GetResName());
		return cName;
	}
	public static NTM_LineUp[] GetEnemyLineup()		{	return s_EnemyLineup; }
	public static int GetEnemyLeader()				{	return s_Leader; }

	void Awake()
	{
		base.Awake();
	
		// Any slot holding a mercenary hero is set to 0 before saveOldData runs, so the saved
		// state and every list built afterwards leave mercenaries out.
		for(int i=0; i<PlayerData.Team.Count; ++i)
		{
			if(PlayerData.Team[i] > 0)
			{
				tbl_HeroInfo cHero = HeroWrapper.GetHeroInfoByIndex(PlayerData.Team[i]);
				if(cHero.Identity == (int)HeroIdentity.Mercenary)
				{
					PlayerData.Team[i] = 0;
				}
			}
		}

		saveOldData();

		m_ArenaAttack = UIManager.GetArenaAttack();
		m_ArenaAttack.InitHeroData();
		m_ArenaAttack.SetUIFormation(this);

		m_SkipComboSkillPanel = UIManager.GetSkipComboSkill();
		m_SkipComboSkillPanel.gameObject.SetActive(false);
		// The combo-skill panel is reparented under this formation and starts hidden; the zj_bg
		// toggle below shows it.
		m_SkipComboSkillPanel.transform.parent = transform;




		// This formation becomes a child of the arena attack UI, which later hosts the enemy
		// formation and the bottom bar.
		transform.parent = m_ArenaAttack.transform;

		transform.Find("zhengxiing/icon_wo").gameObject.SetActive(false);
		transform.Find("zhengxiing").gameObject.SetActive(true);
		transform.Find("zhengxiing").localPosition = new Vector3(-353, -34, 0);
		

		m_FormatPanel.transform.Find("zheban1").gameObject.SetActive(true);
		m_FormatPanel.transform.Find("guanbi").gameObject.SetActive(false);
		m_FormatPanel.transform.Find("icon_wo").gameObject.SetActive(true);
		m_FormatPanel.transform.Find("icon_wo/hongk").gameObject.SetActive(false);
		m_FormatPanel.transform.Find("icon_wo/lvk").gameObject.SetActive(true);
		m_FormatPanel.transform.Find("icon_wo/zheban2").gameObject.SetActive(false);

		refreshFightPower();
		setHeroListAndLeader();
		refreshComboSkill();


		transform.Find("anniu").gameObject.SetActive(true);

		transform.Find("anniu/chongwu").gameObject.SetActive(false);
		transform.Find("anniu/zhuijiji").position = transform.Find("zhuijiji_pos").position;
		transform.Find("anniu/zhuijiji").localPosition = new Vector3(-344,
																			transform.Find("anniu/zhuijiji").localPosition.y,
																			0);
		transform.Find("anniu/zhuijiji/zj_bg2").gameObject.SetActive(false);
		transform.Find("anniu/zhuijiji/zj_zuo").gameObject.SetActive(false);

		transform.Find("anniu/tiaozhangannoiu/anniu").localPosition = new Vector3(-344,
																				transform.Find("anniu/tiaozhangannoiu/anniu").localPosition.y,
																				0);
		transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg2").gameObject.SetActive(false);
		transform.Find("anniu/tiaozhangannoiu/anniu/jiantou_zuo").gameObject.SetActive(false);

		// Marks the fight that starts from this screen as PVP.
		s_AttackMode = (int)BattleType.BATTLE_TYPE_PVP;

		// Toggles the combo-skill panel. m_BtnLock stays set until the slide-in callback runs,
		// which blocks double taps during the 0.1s move. Closing brings the enemy lineup back. The
		// clickComboSkill method holds the same logic.
		UIEventListener.Get(transform.Find("anniu/zhuijiji/zj_bg").gameObject ).onClick = delegate(GameObject _obj)
		{
			if (m_BtnLock)
				return;

			if (!m_SkipComboSkillPanel.gameObject.activeInHierarchy)
			{
				m_BtnLock = true;
				if (!m_ArenaAttack.CheckOpenOrClose())
					m_ArenaAttack.ClickOpenAndClose(_obj, null);
				else
					CloseEnemyFormation();

				MoveBtn(true);
				transform.Find("anniu/zhuijiji/zj_you").gameObject.SetActive(false);
				transform.Find("anniu/zhuijiji/zj_zuo").gameObject.SetActive(true);
				// The info block is set to x = -66, and the sequence below waits 0.01s, then
				// slides it to x = 170 over 0.1s before the callback clears the lock.
				m_SkipComboSkillPanel.transform.Find("info").localPosition = new Vector3(-66, m_SkipComboSkillPanel.transform.Find("info").localPosition.y);
				m_SkipComboSkillPanel.gameObject.SetActive(true);

				iAction.AddAction(m_SkipComboSkillPanel.transform.Find("info").gameObject, 
									new ActionSequence(new ActionInterval(0.01f),
														new ActionMoveTo(0.1f, new Vector3(170, m_SkipComboSkillPanel.transform.Find("info").localPosition.y)),
														new ActionCallback(() => 
														{
															m_BtnLock = false;
														})));
			}
			else
			{
				MoveBtn(false);
				transform.Find("anniu/zhuijiji/zj_you").gameObject.SetActive(true);
				transform.Find("anniu/zhuijiji/zj_zuo").gameObject.SetActive(false);
				m_SkipComboSkillPanel.gameObject.SetActive(false);
				
				ShowEnemyFormation();
				ResetState();
			}
		};

		// The challenge button toggles between the arena panel and this formation through
		// btnclick.
		UIEventListener.Get(transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg").gameObject ).onClick = btnclick;

		m_PlayerInfoType = UI_PlayerInfo.PlayerInfoType.ArenaAtkSelf;
	}

 	/// <summary>
 	/// When CheckOpenOrClose is true, the lock is set, whichever of the combo panel or enemy
 	/// formation is showing is hidden, and ClickOpenAndClose releases the lock in its callback.
 	/// Otherwise ClickOpenAndClose runs without a callback, the enemy formation slides back in and
 	/// ResetState runs, with no lock taken.
 	/// </summary>
 	void btnclick( GameObject _obj )
	{
		if (m_BtnLock)
			return;

		if(m_ArenaAttack.CheckOpenOrClose())
		{ 
			m_BtnLock = true;
			if(m_SkipComboSkillPanel.gameObject.activeInHierarchy)
			{
				transform.Find("anniu/zhuijiji/zj_you").gameObject.SetActive(true);
				transform.Find("anniu/zhuijiji/zj_zuo").gameObject.SetActive(false);
				m_SkipComboSkillPanel.gameObject.SetActive(false);
			}
			else
			{
				CloseEnemyFormation();
			}
			m_ArenaAttack.ClickOpenAndClose(_obj, ()=>{
				m_BtnLock = false;
			});
		}
		else 
		{
			m_ArenaAttack.ClickOpenAndClose( _obj );
			ShowEnemyFormation();
			ResetState();
			
		}
	}

	void Start()
	{
		base.Start();
		m_ArenaAttack.SetScrollViewDepth();
		m_EnemyFormation.SetScrollViewDepth();

		// Each of the six slot plus icons routes to btnclick, so tapping an empty slot acts like
		// the challenge button; the lock is checked before btnclick is reached.
		for(int i =0; i < 6 ; i++)
			UIEventListener.Get(m_TouchObj[i].transform.Find("jiahao").gameObject).onClick = (_obj)=>
			{
				if (m_BtnLock)	return;
				btnclick(_obj);
			};

		UIManager.SetDepth(m_SkipComboSkillPanel.transform.Find("info/items/ScrollView").gameObject);
		UIManager.SetDepth(m_Tex.transform.parent.gameObject);

		//set depth
		UIManager.SetDepth(gameObject);
	}
	
	void Update() 
	{
		base.Update();
		touchCloseTips();
	}

	/// <summary>
	/// Rebuilds m_HeroIDList from the team IDs and m_LeaderId from the hero at
	/// PlayerData.TeamLeader. Only the slot whose hero id equals putId gets a new model loaded;
	/// other filled slots keep their current model, and empty slots or slots past the list end have
	/// their model deleted (slots are numbered 1 to 6). With the default putId 0 no model is
	/// loaded, since only ids above 0 reach the comparison.
	/// </summary>
	protected override void setHeroListAndLeader(int putId = 0)
	{
		if (m_HeroIDList != null)
			m_HeroIDList.Clear();

		m_LeaderId = -1;
		if (HeroWrapper.GetHeroTeamID() != null)
		{
			m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(HeroWrapper.GetHeroTeamID());
		}
		m_LeaderId = HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id;

		if (m_FormationCtrl != null)
		{
			// A leader id of 0 or less means no leader, and refreshTeamLeader then only updates
			// the models and hides the halo.
			if ( m_LeaderId <= 0 ){
				refreshTeamLeader(m_LeaderId);
			}
			
			for(int i = 0; i < 6; i++)
			{
				if(m_HeroIDList != null && (m_HeroIDList.Count > i) && (m_HeroIDList[i].id > 0))
				{
					// Runs after the model finishes loading and re-applies the leader mark if the
					// loaded hero is the leader, since the mark cannot be placed on a model that
					// is not there yet.
					LoadAssetBundle_Callback<int> bc = delegate(int index)
					{	
						if (m_LeaderId == m_HeroIDList[index].id){
							refreshTeamLeader(m_LeaderId);
						}
					};

					if(m_HeroIDList[i].id == putId)
					{
						m_FormationCtrl.PutNewModel(m_HeroIDList[i].HeroLineup, m_HeroIDList[i].Star, i + 1, bc);
					}

					m_TouchObj[i].GetComponent<UIDragDropItem2>().enabled = true;
				}
				else
				{
					m_FormationCtrl.DeleteModel(i + 1);
				}
			}
		}
	}

	protected override void refreshFightPower()
	{
		// Shows the player's total team combat power from HeroWrapper, not a sum taken here.
		m_FormatPanel.transform.Find("icon_wo/power_tag_lbl").GetComponent<UILabel>().text = HeroWrapper.GetTeamCombatPower().ToString();
	}
	

	/// <summary>
	/// Slot objects are named by their 1-based slot number, so "3" means list index 2. A click sets
	/// the leader in leader mode, places the selected hero in on-battle mode, and otherwise opens
	/// the hero tip for that slot.
	/// </summary>
	protected override void objClick(GameObject obj)
	{
		if( m_IsSetTeamLeader )
		{
			ChangeTeamLeader(Int32.Parse(obj.name));	
		}
		else if( m_IsSetOnBattle )
		{
			putModel(Int32.Parse(obj.name)-1); 
			OffFinger();
			int	nIndex = int.Parse(obj.name)-1;
			List<int> hideen = HeroWrapper.GetHeroTeamID();
			List<int> m_Temp = new List<int>();
			switch( UI_RobGoldFormation.s_FormationType )
			{
			case FormationType.RobAtt: 		m_Temp = PlayerData.RobGoldAttackTeam;		break;
			case FormationType.RobDef: 		m_Temp = PlayerData.RobGoldDefenseTeam[UI_RobGoldFormationDefence.s_State];	break;
			case FormationType.ArenaAttack:		m_Temp = HeroWrapper.GetHeroTeamID();		break;
			case FormationType.HeroFormation:	
					m_Temp = HeroWrapper.GetHeroTeamID();	
				break;
			case FormationType.ArenaDef:		m_Temp = PlayerData.ArenaDefTeam;		break;
			case FormationType.WorldBoss:		m_Temp = PlayerData.WorldBossTeam;		break;
			}

			int nAddCombat = 0;
			if(nAddCombat == 0)
			{
				transform.parent.Find("PanelParen/gong/duiwuzuhe").Find("dwzh_zu/combat").gameObject.SetActive(false);
				transform.parent.Find("PanelParen/gong/duiwuzuhe").Find("dwzh_zu/combat_pic").gameObject.SetActive(false);
			}
			else
			{
				transform.parent.Find("PanelParen/gong/duiwuzuhe").Find("dwzh_zu/combat").gameObject.SetActive(true);
				transform.parent.Find("PanelParen/gong/duiwuzuhe").Find("dwzh_zu/combat_pic").gameObject.SetActive(true);
				transform.parent.Find("PanelParen/gong/duiwuzuhe/dwzh_zu/combat").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
				transform.parent.Find("PanelParen/gong/duiwuzuhe").Find("dwzh_zu/combat").GetComponent<UILabel>().text = "+" +nAddCombat.ToString();
	
				
			}
			string strHeroName = null;
			if (strHeroName != null){
				UIManager.GetCoroutineHost().StartCoroutine( ShowTip(strHeroName) );
			}
		}
		else
		{
			// Slots 3 and 6 (indexes 2 and 5) use a top-left tip background, all others
			// bottom-left; an empty slot returns before any tip is built.
			int nIndex = Int32.Parse(obj.name)-1;
			List<int> tempHero = HeroWrapper.GetHeroTeamID();
			NTM_LineUp heroInfo =  HeroWrapper.GetHeroLineupInfo(tempHero[nIndex]);
			GameObject clickObj = m_TouchObj[Int32.Parse(obj.name)-1];
			Vector3 pos = UICommon.GetScreenPos(clickObj.transform.position);

			PicTipsBgType type = PicTipsBgType.VerticalBottomLeft;
			if(nIndex == 2 || nIndex == 5)
				type = PicTipsBgType.VerticalTopLeft;

			if(tempHero[nIndex] <= 0)
				return;

			List<NTM_LineUp> tempList = new List<NTM_LineUp>();
			int leaderIndex = -1;
			// leaderIndex is the slot of the current team leader and stays -1 when no slot holds
			// that hero.
			for(int i=0; i<tempHero.Count; ++i)
			{
				tempList.Add( HeroWrapper.GetHeroLineupInfo(tempHero[i]) );
				if(tempHero[i] == HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id)
					leaderIndex = i;
			}

			UI_PicTips.SetFormationHero(tempList, nIndex, leaderIndex, type, pos, PlayerData.NickName, UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic, PlayerData.Pets.ToArray());
			ShowHeroTeamHalo1( tempHero[nIndex], tempHero);
		}
	}
	/// <summary>
	/// Waits 0.5s before showing the hint, so it appears after the placement animation starts.
	/// </summary>
	private IEnumerator ShowTip( string Name)
	{
		yield return new WaitForSeconds(0.5f);
		UI_Tips.MessageHint(null, GameData.GetLocalText("UI_Relationship", "Active") + Name);
	}

	/// <summary>
	/// index is 1-based; an empty slot or a null team does nothing. refreshTeamLeader writes
	/// PlayerData.TeamLeader first, so the list and leader read afterwards reflect the new leader.
	/// </summary>
	protected override void ChangeTeamLeader(int index)
	{
		List<int> tempHero = HeroWrapper.GetHeroTeamID();
		if (tempHero != null && tempHero[index-1] != 0)
		{

			refreshTeamLeader(tempHero[index - 1]);
			setHeroListAndLeader();
			OffFingerSetLeader();
		
			m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(tempHero);
			m_LeaderId = HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id;
			
			m_FormationCtrl.SetHeroIDList(m_HeroIDList, m_LeaderId);
		}
	}

	/// <summary>
	/// Places m_CurHeroId into the 0-based slot index. If the slot is occupied, HeroOffFormation
	/// removes that hero first, and if it refuses, nothing is placed. wasLeader is read before the
	/// removal, so a hero replacing the leader takes over the leadership.
	/// </summary>
	protected override void putModel(int index)
	{
		List<int> tempHero = HeroWrapper.GetHeroTeamID();

		int id = tempHero[index];
		bool wasLeader = id == HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id;
		if (id > 0)
		{
			// 武将下阵，技能引导下阵
			if(!HeroOffFormation(id))
				return;
		}

		// 连携引导下阵
		if(GameData.GetSystemIsOpen<UI_ComboSkill>(-1, false))
		{
			// 武将是否有技能
			NTM_Hero hero = HeroWrapper.GetHeroByID(m_CurHeroId);
			tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(m_CurHeroId);
			// When the first badge entry is not positive, a hint naming the hero is shown;
			// placement still goes ahead.
			if(hero != null && hero.Badge != null && hero.Badge[0][0] <= 0)
			{
				UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_Formation_HeroList", "UnequipComboSkill"), heroInfo.Name));
			}
		}



		tempHero[index] = m_CurHeroId;
		m_ArenaAttack.SetHeroOnOrOff(m_CurHeroId, true);


		// The new hero becomes leader when it replaced the leader or when PlayerData.TeamLeader is
		// 0.
		if (wasLeader || PlayerData.TeamLeader == 0)
		{
			refreshTeamLeader(m_CurHeroId); 
		}
		
		// PlayerData.Team is rebuilt from hero indexes rather than ids, with -1 for empty slots;
		// for example ids [1012, 0, ...] become [index of 1012, -1, ...].
		PlayerData.Team.Clear();
		for (int i = 0; i < tempHero.Count; i++)
		{
			if (tempHero[i] > 0)
				PlayerData.Team.Add(HeroWrapper.GetHeroByID(tempHero[i]).index);
			else
				PlayerData.Team.Add(-1);
		}
		
		HeroWrapper.SetPlayerDataTeamByID(tempHero);
		setHeroListAndLeader(m_CurHeroId);

		refreshFightPower();
		refreshComboSkill();

		// The plus icon on a filled slot is hidden; HeroOffFormation shows it again.
		m_TouchObj[index].transform.Find("jiahao").gameObject.SetActive(false);

		m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(tempHero);
		m_LeaderId = HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id;
	}


	
	/// <summary>
	/// A tap while on-battle mode is active only cancels that mode. A null team is treated as six
	/// empty slots. Heroes with Class below 2 go into the first empty slot from the front, others
	/// from the back: with team [a, 0, b, 0, 0, 0], a class 1 hero lands in slot index 1 and a
	/// class 2 hero in index 5.
	/// </summary>
	public override void PutHeroOnBattle(int heroId)
	{
		if(m_IsSetTeamLeader)// 与设置队长冲突
			ClickOnLeadButton();

		if(m_IsSetOnBattle)// 与上阵取消冲突
		{
			m_IsSetOnBattle = false;
			OffFinger();
			return;
		}


		m_CurHeroId = heroId;
		List<int> tempTeam = HeroWrapper.GetHeroTeamID();
		if (tempTeam == null)
		{
			tempTeam = new List<int>();
			tempTeam.Add(0);
			tempTeam.Add(0);
			tempTeam.Add(0);
			tempTeam.Add(0);
			tempTeam.Add(0);
			tempTeam.Add(0);
		}

		if(HeroWrapper.FindHeroInfo(heroId).Class < 2)
		{
			for(int i = 0; i < 6; i++)
			{
				if(tempTeam[i] <= 0)
				{
					putModel(i);
					return;
				}
			}
		}
		else
		{
			for(int i = 5; i > -1; i--)
			{
				if(tempTeam[i] <= 0)
				{
					putModel(i);
					return;
				}
			}
		}

		// 上阵满了之后闪烁引导
		showFingerOnBattle(heroId);
	}

	//连携技能
	private void refreshComboSkill()
	{
		// IDs below 80000 are looked up as heroes and the rest as cannons using id / 100; the
		// panel itself is initialized from the raw team ID list.
		List<NTM_Hero>			allHeroList = new List<NTM_Hero>();
		List<int>				tempHero = HeroWrapper.GetHeroTeamID();
		for(int i=0; i<tempHero.Count; ++i)
		{
			if(tempHero[i] < 80000)
				allHeroList.Add(HeroWrapper.GetHeroByID(tempHero[i]));
			else
				allHeroList.Add(HeroWrapper.GetCannonById(tempHero[i]/100));
		}

		m_SkipComboSkillPanel.InitData(ModelType.BigModel, HeroWrapper.GetHeroTeamID(),false);
	}

	// leadHero
	private void refreshTeamLeader(int leaderId)
	{
		List<int> tempHero = HeroWrapper.GetHeroTeamID();
		if (tempHero == null)
		{
			m_FormationCtrl.SetModelLeader(null,leaderId);
			m_HaloLbl.gameObject.SetActive( false );
			m_HaloIcon.SetActive( false );
			return;
		}

		if ( leaderId > 0 )
		{
			m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(tempHero),leaderId);
			_refreshTeamLeader(leaderId);
			m_HaloLbl.text = SkillWrapper.FindSkillInfo(HeroWrapper.FindHeroInfo(leaderId).LeaderAura).Name;
			m_HaloLbl.gameObject.SetActive( true );
			NGuiHelper.ChangeSkillIconByID(m_HaloIcon.GetComponent<UISprite>(), HeroWrapper.FindHeroInfo(leaderId).LeaderAura);
			m_HaloIcon.SetActive( true );
			
			PlayerData.TeamLeader = HeroWrapper.GetHeroByID(leaderId).index;
		}
		else
		{
			m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(tempHero),leaderId);
			m_HaloLbl.gameObject.SetActive( false );
			m_HaloIcon.SetActive( false );
		}
	}

	public void ShowEnemyFormation()
	{
		// Moves the enemy panel 416 left over 0.25s and CloseEnemyFormation moves it 416 right, so
		// the two calls must alternate or the panel drifts off position.
		iAction.AddAction(m_EnemyFormation.gameObject, new ActionMoveBy(0.25f, new Vector3(-416, 0, 0)));
		
		m_ArenaAttack.ShowBottomUI(true);
	}
	public void CloseEnemyFormation()
	{
		iAction.AddAction(m_EnemyFormation.gameObject, new ActionMoveBy(0.25f, new Vector3(416, 0, 0)));
		
		m_ArenaAttack.ShowBottomUI(false);
	}

	/// <summary>
	/// Stores the opponent data, computes its combat power including pets, and finds the leader's
	/// hero id by matching s_Leader against each non-null entry's index; nLeaderId stays 0 when
	/// nothing matches.
	/// </summary>
	public void SetEnemyAllFormation(NTM_LineUp[] lineup, int leader, NTM_Pet[] pets)
	{
		s_EnemyLineup = lineup;
		s_Leader = leader;
		s_EnemyPets = pets;
		// 计算战力
		int				nFightPower = HeroWrapper.GetTargetCombatPower(s_EnemyLineup, s_EnemyPets);
		int				nLeaderId = 0;
		for(int i=0; i<s_EnemyLineup.Length; ++i)
		{
			if( s_EnemyLineup[i] == null)		continue;
			if(s_Leader == s_EnemyLineup[i].index)
			{
				nLeaderId = s_EnemyLineup[i].id;
				break;
			}
		}
		SetEnemyFormation(HeroWrapper.GetTeamHeroInfoByLineup(s_EnemyLineup), nLeaderId, nFightPower);
	}
	/// <summary>
	/// Creates the enemy formation on first use and parents it here. heroIdList needs at least six
	/// entries: slots 0-2 swap with 3-5, so [A, B, C, D, E, F] becomes [D, E, F, A, B, C].
	/// </summary>
	public override void SetEnemyFormation(List<PELVATIA_OtherPlayerHeroInfo> heroIdList, int leaderId, int fightPower)
	{
		if(m_EnemyFormation == null)
		{
			m_EnemyFormation = UIManager.GetUIFormation();
			m_EnemyFormation.transform.parent = transform;
		}

		// 调整前排防御低的位置
		PELVATIA_OtherPlayerHeroInfo		exchange = heroIdList[0];
		heroIdList[0] = heroIdList[3];
		heroIdList[3] = exchange;

		exchange = heroIdList[1];
		heroIdList[1] = heroIdList[4];
		heroIdList[4] = exchange;

		exchange = heroIdList[2];
		heroIdList[2] = heroIdList[5];
		heroIdList[5] = exchange;

		m_EnemyFormation.PlayerInfoMode(heroIdList, leaderId, UI_PlayerInfo.PlayerInfoType.ArenaAtk);			// 设置
		m_EnemyFormation.transform.Find("zhengxiing").localPosition = new Vector3(336, -28, 0);
		m_EnemyFormation.SetFormationInArena();
		m_EnemyFormation.SetFightPower(fightPower);
	}

	public void SetVsInfoNum(string name1, string name2)
	{
		m_ArenaAttack.SetVsInfoNum(name1, name2);
	}

	public void SetTargetIndex(int index)
	{
		// The rob state is set to ROBING before the attack starts on the chosen target index.
		UI_RobGold.s_RobState = ROB_STATE.ROBING;
		m_ArenaAttack.InitStartAttack(index);
	}

	/// <summary>
	/// Returns false with a hint when the team is null, when id belongs to the hero at index 1, or
	/// when id is not on the team. On success it clears the slot, hands leadership to the first
	/// remaining hero from slot 0 upward (or to 0 if the team is empty), deletes that slot's model,
	/// writes the team back and refreshes the view.
	/// </summary>
	public override bool HeroOffFormation(int id)
	{
		if(m_IsSetTeamLeader)// 与设置队长冲突
			ClickOnLeadButton();

		if(m_IsSetOnBattle)// 与下阵冲突
		{
			m_IsSetOnBattle = false;
			OffFinger();
		}

		List<int> tempHero = HeroWrapper.GetHeroTeamID();
		if (tempHero == null)
		{
			UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Formation_ArenaAttack", "OffLineTips1"));
			return false;
		}

		if(HeroWrapper.GetHeroByIndex(1).id==id)
		{
			UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Formation_ArenaAttack", "OffLineTips2"));
			return false;
		}

		for(int i = 0; i < tempHero.Count; i++)
		{
			if (tempHero[i] == id)
			{
				tempHero[i] = 0;

				// The leader's slot was just set to 0, so the search below cannot pick the removed
				// hero again.
				if (id == HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id)
				{
					bool isCurrentTeamExistSomeone = false;
					//find next leader
					for (int j = 0; j < tempHero.Count; j++)
					{
						if (tempHero[j] > 0)
						{
							refreshTeamLeader(tempHero[j]);
							isCurrentTeamExistSomeone = true;
							
							break;
						}
					}

					if(isCurrentTeamExistSomeone == false)
					{
						refreshTeamLeader(0);
					}
				}

				m_FormationCtrl.DeleteModel(i + 1);
				m_ArenaAttack.SetHeroOnOrOff(id, false);
				m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(tempHero),HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id);


				HeroWrapper.SetPlayerDataTeamByID(tempHero);
				refreshFightPower();
				refreshComboSkill();
				
				m_TouchObj[i].transform.Find("jiahao").gameObject.SetActive(true);
				NGuiHelper.XingxingBlink(m_TouchObj[i].transform.Find("jiahao").gameObject);

				m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(tempHero);
				m_LeaderId = HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id;

				return true;
			}
		}
		UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_Formation_ArenaAttack", "OffLineTips1"));
		return false;
	}


	/// <summary>
	/// index1 and index2 are 1-based. The swap is made in the HeroWrapper.GetHeroTeam list, and the
	/// hero list and leader are then read back from HeroWrapper without passing that list. Each
	/// slot's plus icon is hidden if the slot is filled and shown blinking if it is empty.
	/// </summary>
	public override void ExchangeHero(int index1, int index2)
	{
		List<int> tempHero = HeroWrapper.GetHeroTeam();
		
		int exchange = tempHero[index1 - 1];
		tempHero[index1 - 1] = tempHero[index2 - 1];
		tempHero[index2 - 1] = exchange;

		m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip();
		m_LeaderId = HeroWrapper.GetHeroByIndex(HeroWrapper.GetTeamLeader()).id;
		m_FormationCtrl.SetHeroIDList(m_HeroIDList,m_LeaderId);
		
		if (tempHero[index1 - 1] > 0)
		{
			m_TouchObj[index1 - 1].transform.Find("jiahao").gameObject.SetActive( false );
		}
		else
		{
			m_TouchObj[index1 - 1].transform.Find("jiahao").gameObject.SetActive( true );
			NGuiHelper.XingxingBlink(m_TouchObj[index1 - 1].transform.Find("jiahao").gameObject);
		}

		if (tempHero[index2 - 1] > 0)
		{
			m_TouchObj[index2 - 1].transform.Find("jiahao").gameObject.SetActive( false );
		}
		else
		{
			m_TouchObj[index2 - 1].transform.Find("jiahao").gameObject.SetActive( true );
			NGuiHelper.XingxingBlink(m_TouchObj[index2 - 1].transform.Find("jiahao").gameObject);
		}		
	}



	/// <summary>
	/// Returns early when the last scene name is empty or in player-info mode. isTheSame becomes
	/// true as soon as any slot differs from the backup or the backup is shorter. If it stays false
	/// and only the leader changed, a leader request is sent; with no change at all the callback
	/// runs at once. Otherwise the full lineup and leader are sent.
	/// </summary>
	public override void SendCmdHeroOnBattle(CmdResultCallback callback = null)
	{
		if (SceneMgr.m_LastSceneName == string.Empty)
		{
			return;
		}

		if (m_IsPlayerInfo)
		{
			return;
		}

		bool isTheSame = false;
		List<int> tempTeam = HeroWrapper.GetHeroTeam();
		List<int> tempTeamBak = HeroWrapper.GetHeroTeamBak();
		for(int i=0; i<tempTeam.Count; ++i)
		{
			if(i >= tempTeamBak.Count || tempTeam[i] != tempTeamBak[i])
			{
				isTheSame = true;
				break;
			}
		}

		if(!isTheSame)//same, so only need to change leader
		{
			if (PlayerData.TeamLeaderBak != PlayerData.TeamLeader)
			{
				Debug.Log("PlayerData.TeamLeader: " + PlayerData.TeamLeader);

				HttpCmd cmd = HttpCmd.CmdSetTeamLead(PlayerData.TeamLeader);
				UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
				{
					Debug.Log("SetTeamLead: " + strJson);
					if (ret == HttpResult.Success)
					{
						PELVATIA_Common offBattle = GameJson.ToObject<PELVATIA_Common>(strJson);
						if (offBattle.rt == (int)HttpResult.Success)
						{
							Town_Manager.SceneCtrl.CreateTeamMember(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(), 1);
							// The backup leader is updated only after the server confirms, so a
							// failed request is retried on the next call.
							PlayerData.TeamLeaderBak = PlayerData.TeamLeader;
							if (callback != null)
							{
								callback();
							}
						}
					}
				}));
			}
			else if(callback != null)
			{
				callback();
			}
		}
		else
		{
			// The game object is captured here so the failure hint in the callback can be anchored
			// to it.
			GameObject thisObj = gameObject;
			HttpCmd cmd = HttpCmd.CmdHeroOnBattle(HeroWrapper.GetHeroTeam().ToArray(), PlayerData.TeamLeader);
			UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
			{
				Debug.Log("BattleOn: " + strJson);
				if (ret == HttpResult.Success)
				{
					NTM_HeroOnBattle offBattle = GameJson.ToObject<NTM_HeroOnBattle>(strJson);
					if (offBattle.rt == (int)HttpResult.Success)
					{
						// On success the backup team is overwritten in place and extended when
						// shorter, so the next comparison starts from the confirmed lineup.
						PlayerData.TeamLeaderBak = PlayerData.TeamLeader;
						for(int i=0; i<tempTeam.Count; ++i)
						{
							if(i < tempTeamBak.Count )
								tempTeamBak[i] = tempTeam[i];
							else
								tempTeamBak.Add(tempTeam[i]);
						}
						

						Town_Manager.SceneCtrl.CreateTeamMember(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(), 1);
						if (callback != null)
						{
							callback();
						}

					}
					else
					{
						Debug.Log(offBattle.err);

						// On a server-side failure only a hint is shown and the callback is not
						// called.
						UI_Tips.MessageHint(thisObj, GameData.GetLocalText("UI_Formation_ArenaAttack", "RefreshLineup"));
					}
				}
			}));
		}

	}

	/// <summary>
	/// When CheckOpenOrClose is false, opening the combo panel calls ClickOpenAndClose; otherwise
	/// it slides the enemy formation away. Closing hides the panel, brings the enemy formation back
	/// and runs ResetState without taking the lock.
	/// </summary>
	void clickComboSkill( GameObject _obj )
	{
		if (m_BtnLock)
			return;

		if (!m_SkipComboSkillPanel.gameObject.activeInHierarchy)
		{
			m_BtnLock = true;
			if(!m_ArenaAttack.CheckOpenOrClose())
				m_ArenaAttack.ClickOpenAndClose(_obj, null);
			else
				CloseEnemyFormation();

			MoveBtn(true);
			transform.Find("anniu/zhuijiji/zj_you").gameObject.SetActive(false);
			transform.Find("anniu/zhuijiji/zj_zuo").gameObject.SetActive(true);
			m_SkipComboSkillPanel.transform.Find("info").localPosition = new Vector3(-66, m_SkipComboSkillPanel.transform.Find("info").localPosition.y);
			m_SkipComboSkillPanel.gameObject.SetActive(true);
			
			iAction.AddAction(m_SkipComboSkillPanel.transform.Find("info").gameObject, 
								new ActionSequence(new ActionInterval(0.01f),
													new ActionMoveTo(0.1f, new Vector3(170, m_SkipComboSkillPanel.transform.Find("info").localPosition.y)),
													new ActionCallback(() => 
													{
														m_BtnLock = false;
													})));
		}
		else
		{
			MoveBtn(false);
			transform.Find("anniu/zhuijiji/zj_you").gameObject.SetActive(true);
			transform.Find("anniu/zhuijiji/zj_zuo").gameObject.SetActive(false);
			m_SkipComboSkillPanel.gameObject.SetActive(false);

			ShowEnemyFormation();
			ResetState();
		}
	}
}
