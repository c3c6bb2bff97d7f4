/*
 * Runs the expedition attack formation screen. It swaps the player's normal team for a separately
 * kept expedition team, lets the player fill six slots with heroes and cannons and pick a leader,
 * and shows the enemy lineup beside it. Awake saves PlayerData.Team and TeamLeader, drops dead
 * members from the static expedition team and installs that team; OnDestroy copies the edited team
 * back into the statics and restores the saved one. Placement goes through PutHeroOnBattle, then
 * either putModel or a finger pick that objClick finishes, and HeroOffFormation removes members.
 * Team ids below 80000 count as heroes and ids from 80000 up as cannons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_ExpeditionAtk : UI_Formation_AttackRobGold
{

	/// <summary>
	/// Leader saved by OnDestroy and reapplied in Awake. It is a hero index as passed to
	/// HeroWrapper.GetHeroByIndex, not a hero id.
	/// </summary>
	public static int s_ExpeditionLeader = 0;
	/// <summary>
	/// Enemy leader index stored by SetEnemyAllFormation and returned by GetEnemyLeader.
	/// </summary>
	private static int s_Leader;


	/// <summary>
	/// Six slots of hero or cannon indexes kept across screens, with -1 marking an empty slot. It
	/// is null until the first Awake fills it with six -1 entries.
	/// </summary>
	public static List<int> s_ExpeditionTeam = null;
	/// <summary>
	/// Lists the assets this screen uses: the base formation set, the rob-gold ad prefab and the
	/// skip-combo-skill panel's assets. OnDestroy releases the same list.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> _list = UI_Formation.GetResName();
		_list.Add("RobGold/UI_RobGoldAD");
		_list.AddRange(UI_SkipComboSkill.GetResName());
		return _list;
	}
	/// <summary>
	/// Enemy lineup as last set by SetEnemyAllFormation, with dead entries already replaced by
	/// null.
	/// </summary>
	public static NTM_LineUp[] s_EnemyLineup;
	public static NTM_Pet[] s_EnemyPets;

	public static NTM_LineUp[] GetEnemyLineup()
	{
		return s_EnemyLineup;
	}
	public static int GetEnemyLeader()
	{
		return s_Leader;
	}
	private UI_ExpeditionHero m_ExpeditionHero;

	/// <summary>
	/// PlayerData.Team and TeamLeader as they were before Awake replaced them; OnDestroy puts them
	/// back.
	/// </summary>
	private List<int> m_OldTeam;
	private int m_OldLeader;
	/// <summary>
	/// Set when Awake takes a dead member off the expedition team, so that Start can show a notice.
	/// </summary>
	private bool m_HasDeadHero = false;
	private int m_OldPower;
	/// <summary>
	/// Slot passed in by SetVsInfoNum; it stays -1 until that call.
	/// </summary>
	private int m_LockPos = -1;
	/// <summary>
	/// Order matters here. The player's team is copied before it is zeroed, and the expedition team
	/// is cleaned before it is copied into PlayerData.Team, which the rest of the screen edits and
	/// OnDestroy copies back.
	/// </summary>
	private void Awake ()
	{
		base.Awake();

		if (null == s_ExpeditionTeam)
		{
			s_ExpeditionTeam = new List<int>();
			for (int i=0; i<6; i++)
			{
				s_ExpeditionTeam.Add(-1);
			}
		}
		// This is a copy rather than a reference, so the in-place zeroing below cannot change the
		// saved team.
		m_OldTeam = new List<int>(PlayerData.Team);
		m_OldLeader = PlayerData.TeamLeader;
		for (int i=0; i<PlayerData.Team.Count; i++)
		{
			PlayerData.Team[i] = 0;
		}
		PlayerData.TeamLeader = 0;

		m_ExpeditionHero = UIManager.GetExpeditionHero ();
		// The hero panel list holds every hero followed by every cannon.
		List<NTM_Hero> heroList = new List<NTM_Hero>(PlayerData.Heros);
		for (int i=0; i<PlayerData.Cannons.Count; i++)
		{
			heroList.Add(PlayerData.Cannons[i]);
		}
		int leader = -1;
		int heroCount = 0;
		// The scan drops dead members: any hero or cannon with HP at or below 0 becomes -1. leader
		// ends up as the last living hero in slot order, and heroCount counts living heroes only,
		// so cannons add nothing to it.
		for (int i=0; i<s_ExpeditionTeam.Count; i++)
		{
			if (null != HeroWrapper.GetHeroByIndex(s_ExpeditionTeam[i]))
			{
				if (HeroWrapper.GetHeroByIndex(s_ExpeditionTeam[i]).HP <= 0)
				{
					m_HasDeadHero = true;
					s_ExpeditionTeam[i] = -1;
				}
				else
				{
					leader = s_ExpeditionTeam[i];
					heroCount++;
				}
			}
			else if (null != HeroWrapper.GetCannonByIndex(s_ExpeditionTeam[i]))
			{
				if (HeroWrapper.GetCannonByIndex(s_ExpeditionTeam[i]).HP <= 0)
				{
					m_HasDeadHero = true;
					s_ExpeditionTeam[i] = -1;
				}
			}
		}
		// A team with no living hero is cleared completely, so a lone cannon never survives. For
		// example, slots [cannon, -1, -1, -1, -1, -1] become all -1.
		if (0 == heroCount)
		{
			for (int i=0; i<s_ExpeditionTeam.Count; i++)
			{
				s_ExpeditionTeam[i] = -1;
			}
		}
		else
		{
			// The saved leader is replaced only if it resolves to a hero whose HP is at or below
			// 0. It then becomes the last living hero found by the scan above.
			if (null != HeroWrapper.GetHeroByIndex(s_ExpeditionLeader) && HeroWrapper.GetHeroByIndex(s_ExpeditionLeader).HP <= 0)
			{
				s_ExpeditionLeader = leader;
			}
		}
		// PlayerData.Team gets a copy, so edits to it do not touch the static list until OnDestroy
		// writes them back.
		PlayerData.Team = new List<int>(s_ExpeditionTeam);
		PlayerData.TeamLeader = s_ExpeditionLeader;

		m_ExpeditionHero.InitHeroData(heroList);
		m_ExpeditionHero.SetUIFormation(this);
		m_SkipComboSkillPanel = UIManager.GetSkipComboSkill();
		m_SkipComboSkillPanel.gameObject.SetActive(false);
		m_SkipComboSkillPanel.transform.parent = this.transform;
		// The screen is re-parented under the expedition hero panel, and the skip-combo panel
		// under this screen, where it starts hidden.
		this.transform.parent = m_ExpeditionHero.transform;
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
		refreshComboSkill();
		transform.Find("anniu").gameObject.SetActive(true);
		transform.Find("anniu/chongwu").gameObject.SetActive(false);
		transform.Find("anniu/zhuijiji").position = transform.Find("zhuijiji_pos").position;
		transform.Find("anniu/zhuijiji").localPosition = new Vector3(-344, transform.Find("anniu/zhuijiji").localPosition.y, 0);
		transform.Find("anniu/zhuijiji/zj_bg2").gameObject.SetActive(false);
		transform.Find("anniu/zhuijiji/zj_zuo").gameObject.SetActive(false);
		transform.Find("anniu/tiaozhangannoiu/anniu").localPosition = new Vector3(-344, transform.Find("anniu/tiaozhangannoiu/anniu").localPosition.y, 0);
		transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg2").gameObject.SetActive(false);
		transform.Find("anniu/tiaozhangannoiu/anniu/jiantou_zuo").gameObject.SetActive(false);

		UI_Formation_AttackRobGold.s_AttackMode = 2;

		// The combo-skill button toggles the skip-combo panel. When opening, m_BtnLock blocks
		// further clicks until the slide finishes. Opening first closes the hero list or slides
		// the enemy formation away, then places info at x=-66 and animates it to x=170 over 0.1 s
		// after a 0.01 s delay. Closing hides the panel, brings the enemy formation back and
		// resets state, without taking the lock.
		UIEventListener.Get(transform.Find("anniu/zhuijiji/zj_bg").gameObject).onClick = _obj =>
		{
			if (m_BtnLock) { return; }
			if (!m_SkipComboSkillPanel.gameObject.activeInHierarchy)
			{
				m_BtnLock = true;
				if (!m_ExpeditionHero.CheckOpenOrClose())
				{
					m_ExpeditionHero.ClickOpenAndClose (_obj, null);
				}
				else
				{
					CloseEnemyFormation();
				}
				MoveBtn(true);
				transform.Find("anniu/zhuijiji/zj_you").gameObject.SetActive(false);
				transform.Find("anniu/zhuijiji/zj_zuo").gameObject.SetActive(true);
				m_SkipComboSkillPanel.transform.Find("info").localPosition = new Vector3(-66, m_SkipComboSkillPanel.transform.Find("info").localPosition.y, 0);
				m_SkipComboSkillPanel.gameObject.SetActive(true);
				iAction.AddAction(m_SkipComboSkillPanel.transform.Find("info").gameObject, new ActionSequence(
				                                                                               new ActionInterval(0.01f),
				                                                                               new ActionMoveTo(0.1f, new Vector3(170, m_SkipComboSkillPanel.transform.Find("info").localPosition.y, 0)),
				                                                                               new ActionCallback(() =>
				                                                                                                  {
					m_BtnLock = false;
				}))
			                  );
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
		// The challenge button and each slot's plus icon (wired in Start) share btnclick.
		UIEventListener.Get(transform.Find("anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg").gameObject).onClick = btnclick;


		m_PlayerInfoType = UI_PlayerInfo.PlayerInfoType.ExpeditionAtk;
	}

	/// <summary>
	/// Toggles the expedition hero list. When CheckOpenOrClose returns true, the combo panel or the
	/// enemy formation, whichever is showing, is put away first, and the lock is released only from
	/// ClickOpenAndClose's callback. Otherwise the list toggles without a lock and the enemy
	/// formation slides back in.
	/// </summary>
	private void btnclick(GameObject _obj)
	{
		if (m_BtnLock) { return; }
		if (m_ExpeditionHero.CheckOpenOrClose())
		{
			m_BtnLock = true;
			if (m_SkipComboSkillPanel.gameObject.activeInHierarchy)
			{
				transform.Find("anniu/zhuijiji/zj_you").gameObject.SetActive(true);
				transform.Find("anniu/zhuijiji/zj_zuo").gameObject.SetActive(false);
				m_SkipComboSkillPanel.gameObject.SetActive(false);
			}
			else
			{
				CloseEnemyFormation();
			}
			m_ExpeditionHero.ClickOpenAndClose (_obj, () =>{
				m_BtnLock = false;
			});
		}
		else
		{
			m_ExpeditionHero.ClickOpenAndClose (_obj, null);
			ShowEnemyFormation();
			ResetState();
		}
	}

	/// <summary>
	/// The slot list and leader are built from the expedition team installed in Awake before
	/// base.Start runs.
	/// </summary>
	private void Start()
	{
		setHeroListAndLeader();
		base.Start();
		m_ExpeditionHero.SetScrollViewDepth();
		m_EnemyFormation.SetScrollViewDepth();

		// Each of the six slots' plus icons opens the hero list, the same as the challenge button.
		for (int i=0; i<6; i++)
		{
			UIEventListener.Get(m_TouchObj[i].transform.Find("jiahao").gameObject).onClick = btnclick;
		}
		UIManager.SetDepth(m_SkipComboSkillPanel.transform.Find("info/items/ScrollView").gameObject);
		UIManager.SetDepth(m_Tex.transform.parent.gameObject);
		UIManager.SetDepth(this.gameObject);
		
		// Tells the player that the dead members found in Awake were taken off the team.
		if (m_HasDeadHero)
		{
			UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_ExpeditionAtk", "deadheroOffLine"));
		}
	}

	private void Update()
	{
		base.Update();
		touchCloseTips();
		// Dead-model checks start only after CreateModelCallback reports that the models are
		// built.
		if (m_IsCreated)
		{
			refreshModelAnim();
		}
	}

	List<PELVATIA_OtherPlayerHeroInfo> GetTeamHeroInfoOnlyWithEquip(List<int> heroList)
	{
		List<PELVATIA_OtherPlayerHeroInfo> _list = HeroWrapper.GetTeamHeroInfoOnlyWithEquip(heroList);
		return _list;
	}
	
	/// <summary>
	/// Rebuilds m_HeroIDList and m_LeaderId from the current team and syncs the formation models.
	/// Only the slot whose id equals putId gets a new model loaded. With the default putId of 0, no
	/// slot matches, because only ids above 0 reach that check, so existing models stay and only
	/// empty slots are deleted. Model positions are 1-based: slot i is model i + 1.
	/// </summary>
	protected override void setHeroListAndLeader(int putId = 0)
	{
		if (null != m_HeroIDList)
		{
			m_HeroIDList.Clear();
		}
		m_LeaderId = -1;

		if (null != HeroWrapper.GetHeroTeamID())
		{
			m_HeroIDList = GetTeamHeroInfoOnlyWithEquip(HeroWrapper.GetHeroTeamID());
		}
		
		if (null != HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader))
		{
			m_LeaderId = HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id;
		}
		
		if (null != m_FormationCtrl)
		{
			m_FormationCtrl.SetHeroIDList(m_HeroIDList, m_LeaderId);
		}

		if (null != m_FormationCtrl)
		{
			// A missing leader (0 or -1) clears the leader marks and halo right away. A positive
			// leader is reapplied only in the load callback of a newly put model.
			if (0 >= m_LeaderId)
			{
				refreshTeamLeader(m_LeaderId);
			}

			for (int i=0; i<6; i++)
			{
				if (null != m_HeroIDList && m_HeroIDList.Count > i && m_HeroIDList[i].id > 0)
				{
					LoadAssetBundle_Callback<int> loadComplete = null;
					// Runs after a slot's model has loaded and reapplies the leader mark if that
					// slot holds the leader.
					loadComplete = index =>
					{
						if (m_LeaderId == m_HeroIDList[index].id)
						{
							refreshTeamLeader(m_LeaderId);
						}
					};
					if (m_HeroIDList[i].id == putId)
					{
						m_FormationCtrl.PutNewModel(m_HeroIDList[i].HeroLineup, m_HeroIDList[i].Star, i + 1, loadComplete);
					}
                    // Occupied slots get their drag component enabled; empty slots lose their
                    // model instead.
                    m_TouchObj[i].GetComponent<UIDragDropItem2>().enabled = true;
				}
				else
				{
					m_FormationCtrl.DeleteModel(i + 1);
				}
			}
		}
	}

	/// <summary>
	/// Shows the player's own team combat power on the formation label.
	/// </summary>
	protected override void refreshFightPower()
	{
		m_FormatPanel.transform.Find("icon_wo/power_tag_lbl").GetComponent<UILabel>().text = HeroWrapper.GetTeamCombatPower(false).ToString ();
	}
	
	/// <summary>
	/// obj.name is the 1-based slot number. In leader mode the click picks the leader. In placement
	/// mode it puts m_CurHeroId into that slot. Otherwise it shows the tip card for an occupied
	/// slot.
	/// </summary>
	protected override void objClick(GameObject obj)
	{
		if (m_IsSetTeamLeader)
		{
			ChangeTeamLeader(int.Parse(obj.name));
			return;
		}

		if (m_IsSetOnBattle)
		{
			// putModel does the checks and the swap. The finger hints are turned off even when
			// putModel refuses.
			putModel(int.Parse(obj.name)-1);
			OffFinger();
			
			int index = int.Parse(obj.name)-1;
			
			List<int> curTeam = HeroWrapper.GetHeroTeamID();
			
			List<int> oldTeam = new List<int>();
			switch (UI_RobGoldFormation.s_FormationType) {
			case FormationType.RobAtt:
				oldTeam = PlayerData.RobGoldAttackTeam;
				break;
			case FormationType.RobDef:
				oldTeam = PlayerData.RobGoldDefenseTeam[UI_RobGoldFormationDefence.s_State];
				break;
			case FormationType.ArenaAttack:
				oldTeam = HeroWrapper.GetHeroTeamID();
				break;
			case FormationType.HeroFormation:
				oldTeam = HeroWrapper.GetHeroTeamID();
				break;
			case FormationType.ArenaDef:
				oldTeam = PlayerData.ArenaDefTeam;
				break;
			case FormationType.Expedition:
				oldTeam = HeroWrapper.GetHeroTeamID();
				break;
			case FormationType.WorldBoss:
				oldTeam = PlayerData.WorldBossTeam;
				break;
			default:
				break;
			}
			
            int add = 0;
			
			if (add == 0)
			{
				base.transform.parent.Find("PanelParen/gong/duiwuzuhe").transform.Find("dwzh_zu/combat").gameObject.SetActive(false);
				base.transform.parent.Find("PanelParen/gong/duiwuzuhe").transform.Find("dwzh_zu/combat_pic").gameObject.SetActive(false);
			}
			else
			{
				base.transform.parent.Find("PanelParen/gong/duiwuzuhe").transform.Find("dwzh_zu/combat").gameObject.SetActive(true);
				base.transform.parent.Find("PanelParen/gong/duiwuzuhe").transform.Find("dwzh_zu/combat_pic").gameObject.SetActive(true);
				base.transform.parent.Find("PanelParen/gong/duiwuzuhe").Find("dwzh_zu/combat").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
				base.transform.parent.Find("PanelParen/gong/duiwuzuhe").transform.Find("dwzh_zu/combat").GetComponent<UILabel>().text = "+" + add.ToString();
			}
			
			string tipsMessage = null;
			if (tipsMessage != null)
			{
				UIManager.GetCoroutineHost().StartCoroutine(ShowTip(tipsMessage));
			}
		}
		else
		{
			// For the tip card, 0-based slots 2 and 5 use the top-left background and all other
			// slots use bottom-left. The card gets a six-entry list with null for empty slots,
			// plus the leader's slot position, or -1 if no slot holds the leader.
			int index = int.Parse(obj.name)-1;
			List<int> team = HeroWrapper.GetHeroTeamID();
			if (team[index] <= 0)
			{
				return;
			}
			NTM_LineUp hero = HeroWrapper.GetHeroLineupInfo(team[index]);
			GameObject _obj = m_TouchObj[int.Parse(obj.name)-1];
			Vector3 pos = UICommon.GetScreenPos(_obj.transform.position);
			PicTipsBgType type;
			if (index == 2 || index == 5)
			{
				type = PicTipsBgType.VerticalTopLeft;
			}
			else
			{
				type = PicTipsBgType.VerticalBottomLeft;
			}
			
			if (team[index] <= 0)
			{
				return;
			}
			List<NTM_LineUp> _list = new List<NTM_LineUp>();
			int leaderindex = -1;
			for (int i=0; i<team.Count; i++)
			{
				if (team[i] > 0)
				{
					_list.Add(HeroWrapper.GetHeroLineupInfo(team[i]));
					if (team[i] == HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id)
					{
						leaderindex = i;
					}
				}
				else
				{
					_list.Add(null);
				}
			}
			
			UI_PicTips.SetFormationHero(_list, index, leaderindex, type, pos,
			                            PlayerData.NickName, UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic, PlayerData.Pets.ToArray());
			ShowHeroTeamHalo1(team[index], team);
		}
	}

	/// <summary>
	/// Waits 0.5 s, then shows the relationship-activated hint with Name appended.
	/// </summary>
	private IEnumerator ShowTip(string Name)
	{
		yield return new WaitForSeconds(0.5f);
		UI_Tips.MessageHint(null, GameData.GetLocalText("UI_Relationship", "Active") + Name);
	}
	
	/// <summary>
	/// index is 1-based, and empty slots and ids above 80000 are ignored. After the leader is
	/// applied, the list and leader id are rebuilt from the team and pushed to the formation
	/// control so the models show the new leader.
	/// </summary>
	protected override void ChangeTeamLeader(int index)
	{
		List<int> _team = HeroWrapper.GetHeroTeamID();

		if (null == _team || 0 == _team[index-1] || _team[index-1] > 80000) { return; }
		refreshTeamLeader (_team [index - 1]);
		
		setHeroListAndLeader ();
		OffFingerSetLeader ();
		m_HeroIDList = GetTeamHeroInfoOnlyWithEquip (_team);
		m_LeaderId = HeroWrapper.GetHeroByIndex (PlayerData.TeamLeader).id;
		m_FormationCtrl.SetHeroIDList (m_HeroIDList, m_LeaderId);
	}
	
	/// <summary>
	/// Places m_CurHeroId into 0-based slot index, replacing its occupant. The checks run in this
	/// order: the class limits, then removing the occupant, then the dead check. Each failure shows
	/// a hint and returns, and the dead check runs only after the occupant has been taken off.
	/// </summary>
	protected override void putModel(int index)
	{
		List<int> team = HeroWrapper.GetHeroTeamID();
		int heroCount = 0;
		int cannonCount = 0;
		for (int i=0; i<team.Count; i++)
		{
			if (team[i] > 0)
			{
				if (team[i] < 80000)
				{
					heroCount++;
				}
				else
				{
					cannonCount++;
				}
			}
		}
		int changeHeroId = team[index];
		// With three or more hero ids placed, an incoming character of Class below 3 is accepted
		// only as a swap for a hero slot. For example, with heroes in slots 0 to 2 and slot 3
		// empty, a Class 1 character aimed at slot 3 gives changeHeroId 0, so the fullTeam hint
		// appears.
		if (heroCount > 2)
		{
			if (changeHeroId <= 0 || changeHeroId >= 80000)
			{
					if (GameData.FindCharacterInfo(m_CurHeroId).Class < 3)
					{
						UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_ExpeditionAtk", "fullTeam"));
						return;
					}
			}
		}
		// With a cannon id already placed, an incoming character of Class 3 or above may only
		// replace a slot holding an id of 80000 or more. An empty slot (0 or -1) is also below
		// 80000, so it is refused.
		if (cannonCount > 0)
		{
			if (changeHeroId < 80000 && GameData.FindCharacterInfo(m_CurHeroId).Class >= 3)
			{
				UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_ExpeditionAtk", "fullCannon"));
				return;
			}
		}


		// This is computed before the occupant is removed, because HeroOffFormation can move the
		// leader. It is true when the replaced slot held the leader and the incoming id is a hero
		// id, and it short-circuits to false when no leader is set.
		bool wasLeader = 0 != PlayerData.TeamLeader && changeHeroId == HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id && m_CurHeroId < 80000;
		// Removing the occupant can fail, for example when only cannons would remain; placement
		// then stops.
		if (changeHeroId > 0)
		{
			if (!HeroOffFormation(changeHeroId))
			{
				return;
			}
		}
		NTM_Hero heroInfo = HeroWrapper.GetHeroByID(m_CurHeroId);
		if (heroInfo.HP <= 0)
		{
			if (heroInfo.id < 80000)
			{
				UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_ExpeditionAtk", "deadHero"));
			}
			else
			{
				UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_ExpeditionAtk", "deadCannon"));
			}
			return;
		}
		
		// This is only a hint: a hero whose first badge entry is 0 or below is still placed.
		if (GameData.GetSystemIsOpen<UI_ComboSkill>(-1, false))
		{
			tbl_HeroInfo _info = HeroWrapper.FindHeroInfo(m_CurHeroId);
			if (null != heroInfo && null != heroInfo.Badge && null != heroInfo.Badge[0] && heroInfo.Badge[0][0] <= 0)
			{
				UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_Formation_HeroList", "UnequipComboSkill"), _info.Name));
			}
		}

		team[index] = m_CurHeroId;
		m_ExpeditionHero.SetHeroOnOrOff(m_CurHeroId, true);
		// The incoming character becomes leader when no leader is set or when it replaced the
		// leader.
		if (0 == PlayerData.TeamLeader || wasLeader)
		{
			refreshTeamLeader(m_CurHeroId);
		}

		// PlayerData.Team is rebuilt as indexes. Each id is looked up as a hero first and then as
		// a cannon, and empty slots become -1.
		PlayerData.Team.Clear();
		for (int i=0; i<team.Count; i++)
		{
			if (team[i] > 0)
			{
				NTM_Hero hero = HeroWrapper.GetHeroByID(team[i]);
				if (null != hero)
				{
					PlayerData.Team.Add(HeroWrapper.GetHeroByID(team[i]).index);
				}
				else
				{
					PlayerData.Team.Add(HeroWrapper.GetCannonById(team[i]).index);
				}
			}
			else
			{
				PlayerData.Team.Add(-1);
			}
		}

		// Passing the new id as putId loads only that character's model.
		setHeroListAndLeader(m_CurHeroId);

		refreshFightPower();
		refreshComboSkill();
		// The filled slot's plus icon is hidden. If exactly one other plus icon is still visible,
		// it is hidden too.
		m_TouchObj[index].transform.Find("jiahao").gameObject.SetActive(false);
		int k = 0;
		int num = -1;
		for(int i =0;i<6;i++){
			if(m_TouchObj[i].transform.Find("jiahao").gameObject.activeInHierarchy ){
				k++;
				num = i;
			}
		}
		if(k == 1){
			m_TouchObj[num].transform.Find("jiahao").gameObject.SetActive (false);
		}
		m_HeroIDList = GetTeamHeroInfoOnlyWithEquip(team);
		m_LeaderId = HeroWrapper.GetHeroByIndex (PlayerData.TeamLeader).id;
	}
	
	/// <summary>
	/// Entry point from the hero list. A click during leader picking ends that mode, and a click
	/// while already in placement mode cancels it. Otherwise the character is auto-placed if the
	/// team has room for its kind, or the slots of the same kind start pointing so the player can
	/// pick one to replace.
	/// </summary>
	public override void PutHeroOnBattle(int heroId)
	{
		if (m_IsSetTeamLeader)
		{
			ClickOnLeadButton();
		}
		
		if (m_IsSetOnBattle)
		{
			m_IsSetOnBattle = false;
			OffFinger();
		}
		else
		{
			List<int> team = HeroWrapper.GetHeroTeamID();
			int heroCount = 0;
			int cannonCount = 0;
			for (int i=0; i<team.Count; i++)
			{
				if (team[i] > 0 && team[i] < 80000)
				{
					heroCount++;
				}
				else if (team[i] >= 80000)
				{
					cannonCount++;
				}
			}
			// A character of Class above 2 cannot join a team that holds no hero id.
			if (0 == heroCount && GameData.FindCharacterInfo(heroId).Class > 2)
			{
				UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_ExpeditionAtk", "notOnlyCannon"));
				return;
			}

			m_CurHeroId = heroId;
			// There is room when the team has fewer than three hero ids for an incoming hero id,
			// or no cannon id for an incoming cannon id.
			if ((heroCount < 3 && m_CurHeroId < 80000) || (0 == cannonCount && m_CurHeroId >= 80000))
			{
			    // the team is empty
			    if (team == null)
			    {
			        team = new List<int>();
			        team.Add(0);
			        team.Add(0);
			        team.Add(0);
			        team.Add(0);
			        team.Add(0);
			        team.Add(0);
			    }
				// Class below 2, or exactly 3, fills the first empty slot counting up from slot 0;
				// other classes fill from slot 5 backwards. For example, with slots 1 and 4 empty,
				// a Class 2 character goes to slot 4. If no slot is empty, the code falls through
				// to the finger pick.
				if (HeroWrapper.FindHeroInfo(heroId).Class < 2 || HeroWrapper.FindHeroInfo(heroId).Class == 3)
				{
					for (int i=0; i<6; i++)
					{
						if (team[i] <= 0)
						{
							putModel(i);
							return;
						}
					}
				}
				else
				{
					for (int i=5; i>-1; i--)
					{
						if (team[i] <= 0)
						{
							putModel(i);
							return;
						}
					}
				}
			}
			showFingerOnBattle(heroId);
		}
	}
	
	/// <summary>
	/// Toggles the pointing hint on each occupied slot whose id is on the same side of 80000 as id,
	/// and flips m_IsSetOnBattle, so a second call undoes the first. It indexes m_HeroIDList for
	/// all six slots.
	/// </summary>
	private void showFingerOnBattle(int id)
	{
		for (int i=0; i<6; i++)
		{
			if (null != m_HeroIDList[i] && m_HeroIDList[i].id > 0)
			{
				if ((id >= 80000 && m_HeroIDList[i].id >= 80000) || (id < 80000 && m_HeroIDList[i].id < 80000))
				{
					m_TouchObj[i].transform.Find("shouzhi/shouzhi").GetComponent<ActionHandler>().Restart();
					m_TouchObj[i].transform.Find("shouzhi").gameObject.SetActive(m_TouchObj[i].transform.Find("shouzhi").gameObject.activeInHierarchy ? false : true);
				}
			}
		}
		m_IsSetOnBattle = m_IsSetOnBattle ? false : true;
	}

	/// <summary>
	/// The panel is initialized from the current team ids in big-model mode.
	/// </summary>
	private void refreshComboSkill()
	{
		List<NTM_Hero> heroList = new List<NTM_Hero>();
		List<int> team = HeroWrapper.GetHeroTeamID();
		for (int i=0; i<team.Count; i++)
		{
			if (team[i] < 80000)
			{
				heroList.Add(HeroWrapper.GetHeroByID(team[i]));
			}
			else
			{
				heroList.Add(HeroWrapper.GetCannonById(team[i] / 100));
			}
		}
		m_SkipComboSkillPanel.InitData(ModelType.BigModel, HeroWrapper.GetHeroTeamID(), false);
	}

	/// <summary>
	/// leaderId is a hero id. A positive one marks its model, shows its leader-aura skill name and
	/// icon, and stores its index in PlayerData.TeamLeader. A value of 0 or less removes the marks
	/// and sets TeamLeader to 0. With no team list, only the model mark and halo are cleared and
	/// TeamLeader is left as it is.
	/// </summary>
	private void refreshTeamLeader(int leaderId)
	{
		List<int> _team = HeroWrapper.GetHeroTeamID();
		if (null == _team) { m_FormationCtrl.SetModelLeader(null, leaderId); m_HaloLbl.gameObject.SetActive (false); m_HaloIcon.SetActive (false);return; }
		if (leaderId > 0)
		{
			m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(_team), leaderId);
			_refreshTeamLeader(leaderId);
			m_HaloLbl.text = SkillWrapper.FindSkillInfo(HeroWrapper.FindHeroInfo(leaderId).LeaderAura).Name;
			m_HaloLbl.gameObject.SetActive(true);
			NGuiHelper.ChangeSkillIconByID(m_HaloIcon.GetComponent<UISprite>(), HeroWrapper.FindHeroInfo(leaderId).LeaderAura);
			m_HaloIcon.SetActive(true);
			PlayerData.TeamLeader = HeroWrapper.GetHeroByID(leaderId).index;
		}
		else
		{
			m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(_team), leaderId);
			m_HaloLbl.gameObject.SetActive(false);
			m_HaloIcon.SetActive(false);
			PlayerData.TeamLeader = 0;
		}
	}
	
	/// <summary>
	/// Show and Close each move the enemy formation 416 units in opposite directions over 0.25 s,
	/// relative to its current position. Calls must alternate, or the offset builds up.
	/// </summary>
	public void ShowEnemyFormation()
	{
		iAction.AddAction(m_EnemyFormation.gameObject, new ActionMoveBy(0.25f, new Vector3(-416, 0, 0)));
		m_ExpeditionHero.ShowBottomUI(true);
	}
	
	public void CloseEnemyFormation()
	{
		iAction.AddAction(m_EnemyFormation.gameObject, new ActionMoveBy(0.25f, new Vector3(416, 0, 0)));
		m_ExpeditionHero.ShowBottomUI(false);
	}
	
	/// <summary>
	/// Dead enemies (HP at or below 0) are set to null in the passed array itself before it is
	/// stored, so both the combat power and the shown lineup skip them. The leader id is that of
	/// the first living entry whose index equals leader, or 0 if that leader is dead or absent.
	/// </summary>
	public void SetEnemyAllFormation(NTM_LineUp[] lineup, int leader, NTM_Pet[] pets)
	{
		for (int i=0; i<lineup.Length; i++)
		{
			if (null != lineup[i])
			{
				if (lineup[i].HP <= 0)
				{
					lineup[i] = null;
				}
			}
		}
		s_EnemyLineup = lineup;
		m_ExpeditionHero.SetDefLineup(s_EnemyLineup, leader);
		s_Leader = leader;
		s_EnemyPets = pets;
		int power = HeroWrapper.GetTargetCombatPower(s_EnemyLineup, s_EnemyPets, null, 0, null);
		int enemyLeaderId = 0;
		for (int i=0; i<s_EnemyLineup.Length; i++)
		{
			if (null == s_EnemyLineup[i])
				continue;
			if (s_Leader == s_EnemyLineup[i].index)
			{
				enemyLeaderId = s_EnemyLineup[i].id;
				break;
			}
		}
		SetEnemyFormation(HeroWrapper.GetTeamHeroInfoByLineup(s_EnemyLineup), enemyLeaderId, power);
	}

	/// <summary>
	/// heroIdList needs at least six entries. The halves are swapped slot for slot (0↔3, 1↔4, 2↔5),
	/// so [a,b,c,d,e,f] becomes [d,e,f,a,b,c]. The enemy formation panel is created once and
	/// reused.
	/// </summary>
	public override void SetEnemyFormation(List<PELVATIA_OtherPlayerHeroInfo> heroIdList, int leaderId, int fightPower)
	{
		if (null == m_EnemyFormation)
		{
			m_EnemyFormation = UIManager.GetUIFormation(); 
			m_EnemyFormation.transform.parent = this.transform;
		}

		PELVATIA_OtherPlayerHeroInfo _hero = heroIdList[0];
		heroIdList[0] = heroIdList[3];
		heroIdList[3] = _hero;
		_hero = heroIdList[1];
		heroIdList[1] = heroIdList[4];
		heroIdList[4] = _hero;
		_hero = heroIdList[2];
		heroIdList[2] = heroIdList[5];
		heroIdList[5] = _hero;
		m_EnemyFormation.PlayerInfoMode(heroIdList, leaderId, UI_PlayerInfo.PlayerInfoType.Expedition, 0);
		m_EnemyFormation.transform.Find("zhengxiing").localPosition = new Vector3(336, -28, 0);
		m_EnemyFormation.SetFormationInArena();
		m_EnemyFormation.SetFightPower(fightPower, true);
	}

	public void SetVsInfoNum(string name1, string name2, int lockPos)
	{
		m_LockPos = lockPos;
		m_ExpeditionHero.SetVsInfoNum(name1, name2);
	}

	/// <summary>
	/// Sets the rob state to 3 before the hero panel starts the attack on the given target.
	/// </summary>
	public void SetTargetIndex(int index)
	{
		UI_RobGold.s_RobState = 3;
		m_ExpeditionHero.InitStartAttack(index);
	}

    /// <summary>
    /// Removes id from the team. It refuses, showing a hint and returning false, when the team list
    /// is null, when the remaining members would hold cannon ids but no hero id, or when id is not
    /// in the team. Removing the last member is allowed.
    /// </summary>
    public override bool HeroOffFormation(int id)
    {
		if (m_IsSetTeamLeader)
		{
			ClickOnLeadButton();
		}
		
		if (m_IsSetOnBattle)
		{
			m_IsSetOnBattle = false;
			OffFinger();
		}
        List<int> team = HeroWrapper.GetHeroTeamID();
        if (null == team)
        {
            UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_Formation_ArenaAttack", "OffLineTips1"));
            return false;
        }
		bool hasHero = false;
		bool hasCannon = false;
		for (int i=0; i<team.Count; i++)
		{
			if (team[i] > 0 && team[i] != id)
			{
				if (team[i] < 80000)
				{
					hasHero = true;
				}
				else if (team[i] >= 80000)
				{
					hasCannon = true;
				}
			}
		}
		if (!hasHero && hasCannon)
		{
			UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_ExpeditionAtk", "notOnlyCannon"));
			return false;
		}
		for (int i=0; i<team.Count; i++)
		{
			if (team[i] == id)
			{
				team[i] = 0;

				// A removed leader is replaced by the first remaining hero id in slot order; if
				// there is none, the leader is cleared.
				if (id == HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id)
				{
					bool isLeaderSetOk = false;
					for (int j=0; j<team.Count; j++)
					{
						if (team[j] > 0 && team[j] < 80000)
						{
							refreshTeamLeader(team[j]);
							isLeaderSetOk = true;
							break;
						}
					}
					if (!isLeaderSetOk)
					{
						refreshTeamLeader(0);
					}
				}
				
				m_FormationCtrl.DeleteModel(i + 1);
				m_ExpeditionHero.SetHeroOnOrOff(id, false);

				if (PlayerData.TeamLeader > 0)
				{
					m_FormationCtrl.SetModelLeader(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(team), HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id);
				}
				// The edited id list is written back through HeroWrapper.SetPlayerDataTeamByID
				// before power and combo skills are refreshed.
				HeroWrapper.SetPlayerDataTeamByID(team);
				refreshFightPower();
				refreshComboSkill();

				m_HeroIDList = GetTeamHeroInfoOnlyWithEquip(team);
				m_TouchObj[i].transform.Find("jiahao").gameObject.SetActive(true);
				NGuiHelper.XingxingBlink(m_TouchObj[i].transform.Find("jiahao").gameObject);
				if (PlayerData.TeamLeader > 0)
				{
					m_LeaderId = HeroWrapper.GetHeroByIndex(PlayerData.TeamLeader).id;
				}
				else
				{
					m_LeaderId = 0;
				}
				// Every empty slot shows a blinking plus icon, not only the one just emptied,
				// which restores any last plus icon that putModel hid.
				for (int j=0; j<team.Count; j++)
				{
					if (team[j] <= 0)
					{
						if (!m_TouchObj[j].transform.Find("jiahao").gameObject.activeInHierarchy)
						{
							m_TouchObj[j].transform.Find("jiahao").gameObject.SetActive(true);
							NGuiHelper.XingxingBlink(m_TouchObj[j].transform.Find("jiahao").gameObject);
						}
					}
				}
				
				return true;
			}
		}
        UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_Formation_ArenaAttack", "OffLineTips1"));
        return false;
    }

	/// <summary>
	/// index1 and index2 are 1-based. The swap is done in the list from HeroWrapper.GetHeroTeam.
	/// The formation list and leader are then rebuilt from GetHeroTeamID, and each slot's plus icon
	/// follows whether that slot is now filled.
	/// </summary>
	public override void ExchangeHero(int index1, int index2)
	{
		List<int> heroList = HeroWrapper.GetHeroTeam();
		int heroId = heroList[index1 - 1];
		heroList[index1 - 1] = heroList[index2 - 1];
		heroList[index2 - 1] = heroId;
		
		m_HeroIDList = GetTeamHeroInfoOnlyWithEquip(HeroWrapper.GetHeroTeamID());
		m_LeaderId = HeroWrapper.GetHeroByIndex(HeroWrapper.GetTeamLeader()).id;
		m_FormationCtrl.SetHeroIDList(m_HeroIDList, m_LeaderId);

		if (heroList[index1 - 1] > 0)
		{
			m_TouchObj[index1 - 1].transform.Find("jiahao").gameObject.SetActive(false);
		}
		else
		{
			m_TouchObj[index1 - 1].transform.Find("jiahao").gameObject.SetActive(true);
			NGuiHelper.XingxingBlink(m_TouchObj[index1 - 1].transform.Find("jiahao").gameObject);
		}
		if (heroList[index2 - 1] > 0)
		{
			m_TouchObj[index2 - 1].transform.Find("jiahao").gameObject.SetActive(false);
		}
		else
		{
			m_TouchObj[index2 - 1].transform.Find("jiahao").gameObject.SetActive(true);
			NGuiHelper.XingxingBlink(m_TouchObj[index2 - 1].transform.Find("jiahao").gameObject);
		}
	}

	/// <summary>
	/// This override sends nothing; placement stays in PlayerData for this screen.
	/// </summary>
	public override void SendCmdHeroOnBattle(CmdResultCallback callback = null)
	{
		return;
	}
	
	/// <summary>
	/// The edited team and leader are copied into the statics before the saved normal team is
	/// restored. Reversing the order would store the normal team as the expedition team.
	/// </summary>
	private void OnDestroy()
	{
		s_ExpeditionTeam = new List<int>(PlayerData.Team);
		s_ExpeditionLeader = PlayerData.TeamLeader;
		PlayerData.TeamLeader = m_OldLeader;
		PlayerData.Team = new List<int>(m_OldTeam);
		UIManager.RemoveDict<UI_ExpeditionAtk>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}
	
	/// <summary>
	/// Any member with HP at or below 50 is shown as dead, whether it is found as a hero or as a
	/// cannon.
	/// </summary>
	private void refreshModelAnim()
	{
		for (int i=0; i<PlayerData.Team.Count; i++)
		{
			if (null != HeroWrapper.GetHeroByIndex(PlayerData.Team[i]))
			{
		        if (HeroWrapper.GetHeroByIndex(PlayerData.Team[i]).HP <= 50)
		        {
					SetModelDead(i);
		        }
			}
	        if (null != HeroWrapper.GetCannonByIndex(PlayerData.Team[i]))
		    {
		        if (HeroWrapper.GetCannonByIndex(PlayerData.Team[i]).HP <= 50)
		        {
					SetModelDead(i);
		        }
			}
		}
	}
	
	/// <summary>
	/// Lets Update start calling refreshModelAnim.
	/// </summary>
	public override void CreateModelCallback()
	{
		m_IsCreated = true;
    }


	/// <summary>
	/// The same toggle as the combo-skill button handler set up in Awake.
	/// </summary>
	private void clickComboSkill(GameObject _obj)
	{
		if (m_BtnLock) { return; }
		if (!m_SkipComboSkillPanel.gameObject.activeInHierarchy)
		{
			m_BtnLock = true;
			if (!m_ExpeditionHero.CheckOpenOrClose())
			{
				m_ExpeditionHero.ClickOpenAndClose (_obj, null);
			}
			else
			{
				CloseEnemyFormation();
			}
			MoveBtn(true);
			transform.Find("anniu/zhuijiji/zj_you").gameObject.SetActive(false);
			transform.Find("anniu/zhuijiji/zj_zuo").gameObject.SetActive(true);
			m_SkipComboSkillPanel.transform.Find("info").localPosition = new Vector3(-66, m_SkipComboSkillPanel.transform.Find("info").localPosition.y, 0);
			m_SkipComboSkillPanel.gameObject.SetActive(true);
			iAction.AddAction(m_SkipComboSkillPanel.transform.Find("info").gameObject, new ActionSequence(
				new ActionInterval(0.01f),
				new ActionMoveTo(0.1f, new Vector3(170, m_SkipComboSkillPanel.transform.Find("info").localPosition.y, 0)),
				new ActionCallback(() =>
				{
					m_BtnLock = false;
				}))
			);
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
