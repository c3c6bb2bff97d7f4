/*
 * Reuses the rob-gold attack formation screen for expeditions. Awake sets the shared formation
 * type and rearranges the inherited nodes. InitHeroData sorts the given heroes, then
 * CreateHeroData builds or reuses one button per hero, and RefreshHeroIcon filters those buttons
 * and lays them out in two columns. SetDefLineup must be called before a fight, because EnterFight
 * hands the stored defender lineup to startAttack. startAttack builds a twelve-slot member array
 * plus pet arrays and loads the battle scene. Both the return click and the escape callback
 * destroy the expedition attack panel and this panel together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_ExpeditionHero : UI_RobGoldFormationAttack
{
	private List<NTM_Hero> m_Heros;

	private NTM_LineUp[] m_DefLineup;

	private int m_DefLeader;

	protected override void Awake()
	{
		// Assigned ahead of base.Awake, so the shared static already holds Expedition while the
		// base class initialises.
		UI_RobGoldFormation.s_FormationType = FormationType.Expedition;
		// Takes the escape lock under this object's name; OnDestroy clears it again.
		UIManager.s_EscapeHolderClassLock = base.name;
		base.Awake();
		Transform defenseNode = base.transform.Find("fang");
		defenseNode.gameObject.SetActive(true);
		m_PanelParen.transform.Find("gong/duiwuzuhe").localPosition = new Vector3(215f, -180f, 0f);
		// Moves dwzh_zu onto the position of the sibling "pos" marker.
		m_PanelParen.transform.Find("gong/duiwuzuhe/dwzh_zu").localPosition = m_PanelParen.transform.Find("gong/duiwuzuhe/pos").localPosition;
		m_PanelParen.transform.Find("gong/bg1").gameObject.SetActive(false);
		// Reparents "fang" under "gong", so the next line can find it at "gong/fang".
		base.transform.Find("fang").parent = m_PanelParen.transform.Find("gong");
		m_PanelParen.transform.Find("gong/fang").transform.localPosition = new Vector3(-24f, -40f, 0f);
		m_PanelParen.transform.Find("gong/xingxi/ScrollView").GetComponent<UIPanel>().baseClipRegion = new Vector4(0f, -40f, 463f, 484f);
		base.transform.Find("ksjg_button/money").gameObject.SetActive(false);
		base.transform.Find("ksjg_button/shuzhi").gameObject.SetActive(false);
		base.transform.Find("ksjg_button").gameObject.SetActive(true);
	}

	private void OnDestroy()
	{
		base.OnDestroy();
		UIManager.s_EscapeHolderClassLock = string.Empty;
		UIManager.RemoveDict<UI_ExpeditionHero>();
		UICommon.ReleaseAssetFromDict(UI_RobGoldFormation.GetResName());
	}

	/// <summary>
	/// Comparator for List.Sort that orders by higher fight power first, then by higher level when
	/// power ties. For example, powers 300 against 500 return 1, so the 300 hero goes after the
	/// other one. With equal power, levels 10 against 12 also return 1.
	/// </summary>
	public static int SortHero(NTM_Hero a, NTM_Hero b)
	{
		int powerA = a.FightPower;
		int powerB = b.FightPower;
		if (powerA < powerB)
		{
			return 1;
		}
		if (powerA == powerB && a.level < b.level)
		{
			return 1;
		}
		if (powerA == powerB && a.level == b.level)
		{
			return 0;
		}
		return -1;
	}

	protected override void RefreshHeroIcon()
	{
		// Undoes any earlier scrolling. The clip offset's y is moved back into the scroll view's
		// position and the offset is zeroed, so the layout below starts from the template
		// position.
		float clipY = m_Panel.transform.Find("xingxi/ScrollView").GetComponent<UIPanel>().clipOffset.y;
		m_Panel.transform.Find("xingxi/ScrollView").localPosition += new Vector3(0f, clipY, 0f);
		m_Panel.transform.Find("xingxi/ScrollView").GetComponent<UIPanel>().clipOffset = new Vector2(0f, 0f);
		Transform heroTemplate = m_Panel.transform.Find("xingxi/ScrollView/ixingxi");
		heroTemplate.gameObject.SetActive(false);
		Transform rowMarker = m_Panel.transform.Find("xingxi/ScrollView/ixingxi_wenzhi1");
		Transform columnMarker = m_Panel.transform.Find("xingxi/ScrollView/ixingxi_wenzhi2");
		columnMarker.gameObject.SetActive(false);
		// Row and column steps are the distances from the template to the two marker nodes.
		Vector3 rowOffset = rowMarker.localPosition - heroTemplate.localPosition;
		Vector3 columnOffset = columnMarker.localPosition - heroTemplate.localPosition;
		int btnIndex = 0;
		int shownCount = 0;
		while (btnIndex < m_HeroBtnList.Count)
		{
			// Button names hold hero ids, set by CreateHeroData. In any mode other than All, the
			// hero's Class must equal the mode's value minus one, so a mode value of 3 shows class
			// 2 only.
			if (m_HeroClassMode == HeroClassMode.All || HeroWrapper.FindHeroInfo(int.Parse(m_HeroBtnList[btnIndex].name)).Class == (int)(m_HeroClassMode - 1))
			{
				m_HeroBtnList[btnIndex].SetActive(true);
				m_HeroBtnList[btnIndex].transform.Find("mingzi").gameObject.SetActive(false);
				m_HeroBtnList[btnIndex].transform.Find("info").gameObject.SetActive(false);
				m_HeroBtnList[btnIndex].transform.Find("xingxing").gameObject.SetActive(false);
				m_HeroBtnList[btnIndex].GetComponent<UIDragScrollView>().scrollView = m_Panel.transform.Find("xingxi/ScrollView").GetComponent<UIScrollView>();
				m_HeroBtnList[btnIndex].transform.parent = m_Panel.transform.Find("xingxi/ScrollView");
				m_HeroBtnList[btnIndex].transform.localScale = new Vector3(1f, 1f, 1f);
				m_HeroBtnList[btnIndex].SetActive(true);
				// Two-column grid driven only by shown buttons, so hidden ones leave no gaps. For
				// example, shownCount 5 gives column 1 and row 2: template + columnOffset + 2 ×
				// rowOffset.
				m_HeroBtnList[btnIndex].transform.localPosition = heroTemplate.localPosition + columnOffset * (float)(shownCount % 2) + rowOffset * (float)(shownCount / 2);
				m_HeroBtnList[btnIndex].transform.Find("sanzheng").gameObject.SetActive(false);
				m_HeroBtnList[btnIndex].transform.Find("liangzheng").gameObject.SetActive(false);
				m_HeroBtnList[btnIndex].transform.Find("yizheng").gameObject.SetActive(false);
				m_HeroBtnList[btnIndex].transform.Find("duigou").gameObject.SetActive(false);
				m_HeroBtnList[btnIndex].transform.Find("tuijian").gameObject.SetActive(false);
				// Team members get the duigou tick, and a member with HP of 0 or less also shows
				// shoushang and its huimian child.
				if (PlayerData.Team != null)
				{
					List<int> heroTeamID = HeroWrapper.GetHeroTeamID();
					for (int i = 0; i < heroTeamID.Count; i++)
					{
						if (heroTeamID[i] == int.Parse(m_HeroBtnList[btnIndex].name))
						{
							m_HeroBtnList[btnIndex].transform.Find("duigou").gameObject.SetActive(true);
							if (HeroWrapper.GetHeroByID(heroTeamID[i]).HP <= 0)
							{
								m_HeroBtnList[btnIndex].transform.Find("shoushang").gameObject.SetActive(true);
								m_HeroBtnList[btnIndex].transform.Find("shoushang/huimian").gameObject.SetActive(true);
							}
							else
							{
								m_HeroBtnList[btnIndex].transform.Find("shoushang").gameObject.SetActive(false);
							}
						}
					}
				}
				// Turns back on the three parts hidden at the start of this branch, now that the
				// button is placed.
				m_HeroBtnList[btnIndex].transform.Find("mingzi").gameObject.SetActive(true);
				m_HeroBtnList[btnIndex].transform.Find("info").gameObject.SetActive(true);
				m_HeroBtnList[btnIndex].transform.Find("xingxing").gameObject.SetActive(true);
				shownCount++;
			}
			else
			{
				m_HeroBtnList[btnIndex].SetActive(false);
			}
			btnIndex++;
		}
		// The "point" copy of the row marker is only created when none exists, so repeated
		// refreshes reuse it.
		if (rowMarker.parent.Find("point") == null)
		{
			GameObject point = UnityEngine.Object.Instantiate(rowMarker.gameObject);
			point.name = "point";
			point.transform.parent = rowMarker.parent;
			point.transform.localScale = new Vector3(1f, 1f, 1f);
			point.transform.localPosition = new Vector3(0f, -190f, 0f);
			point.SetActive(true);
		}
		int combatBonus = 0;
		if (combatBonus == 0)
		{
			m_GoRelationship.transform.Find("dwzh_zu/combat").gameObject.SetActive(false);
			m_GoRelationship.transform.Find("dwzh_zu/combat_pic").gameObject.SetActive(false);
		}
		else
		{
			m_GoRelationship.transform.Find("dwzh_zu/combat").gameObject.SetActive(true);
			m_GoRelationship.transform.Find("dwzh_zu/combat_pic").gameObject.SetActive(true);
			m_GoRelationship.transform.Find("dwzh_zu/combat").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
			m_GoRelationship.transform.Find("dwzh_zu/combat").GetComponent<UILabel>().text = "+" + combatBonus;
		}
	}

	protected override void OpenRelationShip(GameObject go)
	{
		if (PlayerData.Team != null)
		{
			List<int> heroTeamID = HeroWrapper.GetHeroTeamID();
		}
	}

	public void ShowBottomUI(bool isShow)
	{
		base.transform.Find("ksjg_button").gameObject.SetActive(isShow);
	}

	/// <summary>
	/// Stores the target index and switches the start-attack button to its challenge look, hiding
	/// the cost and fight labels.
	/// </summary>
	public override void InitStartAttack(int index)
	{
		m_TargetIndex = index;
		m_StartAttack.SetActive(true);
		base.transform.Find("shuoming").gameObject.SetActive(false);
		m_StartAttack.transform.Find("shuzhi").gameObject.SetActive(false);
		m_StartAttack.transform.Find("zhandou").gameObject.SetActive(false);
		m_StartAttack.transform.Find("money").gameObject.SetActive(false);
		m_StartAttack.transform.Find("ksjg_wenzi").gameObject.SetActive(false);
		m_StartAttack.transform.Find("sanjiao_icon").gameObject.SetActive(true);
		m_StartAttack.transform.Find("tiaozhan_wenzi").gameObject.SetActive(true);
	}

	public void SetVsInfoNum(string name1, string name2)
	{
		base.transform.Find("vs/monizhan").gameObject.SetActive(false);
		// Our name gets a left pivot and the enemy name a right pivot, so both labels grow outward
		// from the middle. The enemy name is also passed to UI_PicTips.
		base.transform.Find("vs/mingzi/wofang_wenzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
		base.transform.Find("vs/mingzi/difang_wenzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Right;
		base.transform.Find("vs/mingzi/wofang_wenzi").GetComponent<UILabel>().text = name1;
		base.transform.Find("vs/mingzi/difang_wenzi").GetComponent<UILabel>().text = name2;
		UI_PicTips.SetEnemyPlayerName(name2);
		base.transform.Find("vs/wodegongxun").gameObject.SetActive(false);
		base.transform.Find("vs/direngongxun").gameObject.SetActive(false);
		base.transform.Find("vs/zongzhanli").gameObject.SetActive(false);
		base.transform.Find("vs/huode").gameObject.SetActive(false);
		base.transform.Find("dazhengying_xiao").gameObject.SetActive(false);
	}

	protected override void clickReturn(GameObject _obj)
	{
		returnBack();
	}

	/// <summary>
	/// The clicked object's name is parsed as the hero id, matching the naming in CreateHeroData.
	/// </summary>
	protected override void BattleTeamOff(GameObject obj)
	{
		m_Formation.HeroOffFormation(int.Parse(obj.name));
	}

	protected override void BattleTeamOn(int heroid)
	{
		m_Formation.PutHeroOnBattle(heroid);
	}

	/// <summary>
	/// Returns silently when total combat power is 0; the flag passed is whether
	/// PlayerData.DataCheck equals 1. The loop reads exactly six team ids, so GetHeroTeamID must
	/// return at least six entries. Ids of 0 or less leave a null slot. If all six are empty, the
	/// Nohero hint is shown and no fight starts.
	/// </summary>
	public virtual void EnterFight()
	{
		if (HeroWrapper.GetAllHeroCombatPower(PlayerData.DataCheck == 1) == 0)
		{
			return;
		}
		NTM_LineUp[] atkLineup = new NTM_LineUp[6];
		List<int> heroTeamID = HeroWrapper.GetHeroTeamID();
		bool hasHero = false;
		for (int i = 0; i < 6; i++)
		{
			if (heroTeamID[i] > 0)
			{
				atkLineup[i] = HeroWrapper.GetHeroLineupInfo(heroTeamID[i]);
				hasHero = true;
			}
			else
			{
				atkLineup[i] = null;
			}
		}
		if (!hasHero)
		{
			UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_ExpeditionHero", "Nohero"));
			return;
		}
		// Sized to the pet lineup; slots whose lineup value is 0 or less stay null.
		NTM_Pet[] atkPets = new NTM_Pet[PlayerData.PetLineup.Count];
		for (int j = 0; j < PlayerData.PetLineup.Count; j++)
		{
			if (PlayerData.PetLineup[j] > 0)
			{
				atkPets[j] = HeroWrapper.GetPetByIndex(PlayerData.PetLineup[j]);
			}
		}
		// The defender lineup and leader come from SetDefLineup. The defender has active star 0
		// and no pets.
		startAttack(atkLineup, HeroWrapper.GetTeamLeader(), PlayerData.ActiveStar, atkPets, m_DefLineup, m_DefLeader, 0, null, CampaignType.CAMPAIGN_TYPE_EXPEDITION);
	}

	/// <summary>
	/// Indices 0–5 take attackers and 6–11 take defenders from defLineup[i % 6]; for example, i = 8
	/// reads defLineup[2], so defLineup needs six entries. Attackers with HP of 0 or less are
	/// skipped and leave a null member, but defenders are added whatever their HP. A member is
	/// flagged as leader when its lineup index equals the matching leader value.
	/// </summary>
	private void startAttack(NTM_LineUp[] atkLineup, int atkLeader, int atkActiveStar, NTM_Pet[] atkPets, NTM_LineUp[] defLineup, int defLeader, int defActiveStar, NTM_Pet[] defPets, CampaignType type)
	{
		int memberCount = 0;
		memberCount = 12;
		BattleMember[] members = new BattleMember[memberCount];
		int aliveCount = 0;
		for (int i = 0; i < memberCount; i++)
		{
			NTM_LineUp lineup = null;
			lineup = (((i < 6) ? atkLineup[i] : defLineup[i % 6]));
			if (lineup == null)
			{
				continue;
			}
			BattleMember member = new BattleMember();
			if (i < 6)
			{
				if (lineup.HP <= 0)
				{
					continue;
				}
				if (lineup.index == atkLeader)
				{
					member.Leader = 1;
				}
				member.ActiveStar = atkActiveStar;
				members[i] = member;
				InitBattleMember(member, lineup, false);
				aliveCount++;
			}
			else
			{
				if (lineup.index == defLeader)
				{
					member.Leader = 1;
				}
				member.ActiveStar = defActiveStar;
				members[i] = member;
				InitBattleMember(member, lineup, IsDefer: true);
			}
		}
		// If no attacker is alive, the NoHPhero hint is shown and nothing is sent or loaded.
		if (aliveCount == 0)
		{
			UI_Tips.MessageHint(base.gameObject, GameData.GetLocalText("UI_ExpeditionHero", "NoHPhero"));
			return;
		}
		// The player side gets all of PlayerData.Pets. The defender side always gets three slots:
		// extra defPets are ignored and missing ones are null.
		NTM_Pet[][] pets = new NTM_Pet[2][];
		pets[0] = PlayerData.Pets.ToArray();
		pets[1] = new NTM_Pet[3];
		if (defPets == null)
		{
			pets[1][0] = null;
			pets[1][1] = null;
			pets[1][2] = null;
		}
		else
		{
			for (int j = 0; j < 3; j++)
			{
				if (j < defPets.Length)
				{
					pets[1][j] = defPets[j];
				}
				else
				{
					pets[1][j] = null;
				}
			}
		}
		// The formation is sent first, then the campaign is set up, UI_Expedition is queued as the
		// screen to return to, difficulty is reset, and the battle scene loads.
		m_Formation.SendCmdHeroOnBattle();
		CampaignMain.Instance.SetInitialInfo(members, type, 0L, pets);
		UIManager.AddLastUI<UI_Expedition>();
		StageWrapper.Difficulty = HardLevel.None;
		StageWrapper.LoadBattleScene("LV_Battle_siege", true);
	}

	protected override void clickStartAttack(GameObject _obj)
	{
		EnterFight();
	}

	public void SetDefLineup(NTM_LineUp[] defLineup, int defLeader)
	{
		m_DefLineup = defLineup;
		m_DefLeader = defLeader;
	}

	/// <summary>
	/// Fight power is refreshed before sorting because SortHero compares it. The caller's list is
	/// sorted in place and kept by reference.
	/// </summary>
	public void InitHeroData(List<NTM_Hero> heros)
	{
		HeroWrapper.RefreshHerosFightPower(heros);
		heros.Sort(SortHero);
		m_Heros = heros;
		CreateHeroData(heros);
		RefreshHeroIcon();
	}

	private void returnBack()
	{
		UIManager.DestroyExpeditionAtk();
		UIManager.DestroyExpeditionHero();
	}

	/// <summary>
	/// Registers the escape callback again on every frame while this panel exists.
	/// </summary>
	private void Update()
	{
		UIManager.SetEscapeCallback<UI_ExpeditionHero>(delegate
		{
			returnBack();
		});
	}

	/// <summary>
	/// Builds one button per hero by cloning the hidden ixingxi template. Heroes with Identity 9
	/// are skipped. m_HeroDict maps a hero id to its index in m_HeroBtnList, so calling this again
	/// updates the existing button instead of cloning a new one. Each button is named with its id
	/// string, which other methods parse back.
	/// </summary>
	public void CreateHeroData(List<NTM_Hero> heros)
	{
		GameObject heroBtn = m_AttackObj.transform.Find("xingxi/ScrollView/ixingxi").gameObject;
		heroBtn.SetActive(false);
		for (int i = 0; i < heros.Count; i++)
		{
			GameObject heroObj = null;
			tbl_HeroInfo heroInfo = GameData.FindCharacterInfo(heros[i].id);
			if (heroInfo.Identity == 9)
			{
				continue;
			}
			if (!m_HeroDict.ContainsKey(heros[i].id))
			{
				heroObj = UnityEngine.Object.Instantiate(heroBtn);
				heroObj.name = heros[i].id.ToString();
				m_HeroBtnList.Add(heroObj);
				m_HeroDict[heros[i].id] = m_HeroBtnList.Count - 1;
				heroObj.transform.parent = base.transform;
			}
			else
			{
				heroObj = m_HeroBtnList[m_HeroDict[heros[i].id]];
			}
			heroObj.SetActive(true);
			heroObj.transform.Find("info/zdl").GetComponent<UILabel>().text = "Lv." + heros[i].level;
			heroObj.transform.Find("info/Lv").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
			heroObj.transform.Find("info/Lv").GetComponent<UILabel>().text = heros[i].FightPower.ToString();
			if (heroInfo.Identity != 9)
			{
				heroObj.transform.Find("yongbing").gameObject.SetActive(false);
			}
			// The hero with index 1 shows the player's nickname instead of the hero table name.
			if (heros[i].index == 1)
			{
				heroObj.transform.Find("mingzi").GetComponent<UILabel>().text = PlayerData.NickName;
			}
			else
			{
				heroObj.transform.Find("mingzi").GetComponent<UILabel>().text = HeroWrapper.FindHeroInfo(heros[i].id).Name;
			}
			NGuiHelper.SetLabelFont(heroObj.transform.Find("mingzi").GetComponent<UILabel>(), 1, Color.black, "FZHTJW");
			GameObject starLit = heroObj.transform.Find("xingxing/xingxing1/xingxing_liang").gameObject;
			starLit.SetActive(false);
			GameObject starDark = heroObj.transform.Find("xingxing/xingxing1/xingxing_an").gameObject;
			starDark.SetActive(false);
			GameObject redStar = heroObj.transform.Find("xingxing/xingxing1/red_star_pic").gameObject;
			redStar.SetActive(false);
			heroObj.transform.Find("xingxing/xingxing_weizhi").gameObject.SetActive(false);
			Vector3 starOffset = heroObj.transform.Find("xingxing/xingxing_weizhi").localPosition - starLit.transform.localPosition;
			// Draws seven star slots: the first Star of them are lit and the rest dark. For
			// example, Star 3 gives lit stars at slots 0–2 and dark stars at 3–6. Slot 0 reuses
			// the original node, other slots are clones, and slot j sits j × starOffset from the
			// first star.
			for (int j = 0; j < 7; j++)
			{
				GameObject star = null;
				if (j < heros[i].Star)
				{
					if (j == 0)
					{
						star = starLit;
					}
					else
					{
						star = UnityEngine.Object.Instantiate(starLit);
					}
				}
				else if (j == 0)
				{
					star = starDark;
				}
				else
				{
					star = UnityEngine.Object.Instantiate(starDark);
				}
				star.transform.parent = starLit.transform.parent;
				star.transform.localScale = new Vector3(1f, 1f, 1f);
				star.transform.localPosition = starLit.transform.localPosition + (float)j * starOffset;
				star.SetActive(true);
			}
			heroObj.transform.Find("weishangzhen").gameObject.SetActive(false);
			heroObj.transform.Find("yishangzhen").gameObject.SetActive(false);
			// Name, info and stars start hidden; RefreshHeroIcon shows them for buttons that pass
			// its filter.
			heroObj.transform.Find("xingxing").gameObject.SetActive(false);
			heroObj.transform.Find("duigou").gameObject.SetActive(false);
			heroObj.transform.Find("jia1").gameObject.SetActive(false);
			NGuiHelper.SetArrowFade(heroObj.transform.Find("jia1").gameObject);
			heroObj.transform.Find("xuetiao/lv").GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;
			// With a left pivot, the bar shrinks toward its left edge. HP 40 scales it to 0.4
			// width, so HP is treated as a value out of 100, and SP below works the same way.
			heroObj.transform.Find("xuetiao/lv").localScale = new Vector3((float)heros[i].HP / 100f, 1f, 1f);
			// Heroes with ids above 80000 have their nuqitiao bar hidden.
			if (heros[i].id > 80000)
			{
				heroObj.transform.Find("nuqitiao").gameObject.SetActive(false);
			}
			heroObj.transform.Find("nuqitiao/zise").GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;
			heroObj.transform.Find("nuqitiao/zise").localScale = new Vector3((float)heros[i].SP / 100f, 1f, 1f);
			heroObj.transform.Find("mingzi").gameObject.SetActive(false);
			heroObj.transform.Find("info").gameObject.SetActive(false);
			heroObj.transform.Find("tuijian").gameObject.SetActive(false);
			NGuiHelper.ChangeIconByID(heroObj.transform.Find("touxiang2/duizhangtouxiang_icon").GetComponent<UISprite>(), heros[i].id);
			heroObj.transform.Find("touxiang2/huopao_bg").gameObject.SetActive(false);
			heroObj.transform.Find("touxiang2/touxiang_bg").gameObject.SetActive(true);
			NGuiHelper.ChangeHeroSmallFrameByRare(heroObj.transform.Find("touxiang2/kuang_baise").GetComponent<UISprite>(), heros[i].Rare);
			NGuiHelper.ChangeIconByClass(heroObj.transform.Find("zhiyetubiao").GetComponent<UISprite>(), HeroWrapper.FindHeroInfo(heros[i].id).Class);
			if (heros[i].HP <= 0)
			{
				heroObj.transform.Find("shoushang").gameObject.SetActive(true);
				heroObj.transform.Find("shoushang/huimian").gameObject.SetActive(true);
			}
			else
			{
				heroObj.transform.Find("shoushang").gameObject.SetActive(false);
			}
			// Clicks go to HeroIconClick.
			UIEventListener listener = UIEventListener.Get(heroObj);
			listener.onClick = HeroIconClick;
		}
	}
}
