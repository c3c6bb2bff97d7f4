using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The battle rules the campaign rests on, through the game's own battle classes: a hit's damage, a buff, a side
// wiped out ending the fight; a pet's bite and the guild's skills, as the shipped tables give them.
public class BattleRuleTests
{
	// two fighters (creatures: their stats straight from the table), a strike (100% of the attack), a war cry (the
	// strike, and +20% attack on oneself for two turns), a blow that kills
	const string Skills = "[{\"ID\": 29001, \"SkillType\": 0, \"TargetType\": 0, \"EffectTarget\": [1901], \"EffectTargetCondtion\": [0], \"AttackPhase\": [100]},"
		+ "{\"ID\": 29002, \"SkillType\": 1, \"TargetType\": 0, \"EffectSelf\": 1902, \"EffectTarget\": [1901], \"EffectTargetCondtion\": [0], \"AttackPhase\": [100]}]";
	const string Effects = "[{\"ID\": 1901, \"EffectType\": 0, \"EffectParam\": [10000, 0, 0, 0, 0]},"
		+ "{\"ID\": 1902, \"EffectType\": 100, \"EffectParam\": [0, 1, 2000, 0], \"Duration\": 2}]";

	static void Tables(string skills = Skills, string effects = Effects)
	{
		GameTestEnv.Start(
			("enemy_info", "[{\"ID\": 20901, \"Level\": 1, \"NAtk0\": 29001, \"Tag\": [], \"ATK\": 100, \"DEF\": 10, \"HP\": 500, \"SPD\": 100, \"Skill0\": [29002, 0, 0, 0]},"
				+ "{\"ID\": 20902, \"Level\": 1, \"NAtk0\": 29001, \"Tag\": [], \"ATK\": 30, \"DEF\": 20, \"HP\": 200, \"SPD\": 50}]"),
			("skill_info", skills), ("effect_info", effects));
		GameData.HeroListToDict();
		GameData.SkillListToDict();
		GameData.EffectListToDict();
		CampaignMain.m_CampaignType = CampaignType.CAMPAIGN_TYPE_PVP;
		BattleMain.battleinitInfo = new BattleInitInfo(1, BattleType.BATTLE_TYPE_PVP, null, true);
	}

	// fighter a in the first place of one side, b in the first place of the other
	// the game's own tables, as the game loads them
	static void ShippedTables()
	{
		FrameLoop.Reset();
		FrameLoop.ResourcesPath = System.IO.Path.Combine(GameHarness.Root, "Resources");
		ResourceMgr.ReleaseAllRes();
		StaticData.InitData();
		GameData.Init();
		GameData.HeroListToDict();
		GameData.SkillListToDict();
		GameData.EffectListToDict();
	}

	static void Sides(int a, int b)
	{
		BattleMember[] members = new BattleMember[12];
		members[0] = new BattleMember { RoleID = a };
		members[6] = new BattleMember { RoleID = b };
		BattleMain.CreatePlayerMember(members, null, CampaignType.CAMPAIGN_TYPE_PVP);
		BattleMain.MaxRound = 80;
	}

	[Fact]
	public void AHitTakesTheAttackLessTheDefenceTimesTheSkillsShare()
	{
		Tables();
		Sides(20901, 20902);
		new BattleSpell(BattleMain.BattleMembers[0], 29001, 1).Cast();
		Assert.Equal(200 - (100 - 20), BattleMain.BattleMembers[6].CurHP);
		Assert.Equal(500, BattleMain.BattleMembers[0].CurHP);
	}

	[Fact]
	public void AWarCryRaisesTheAttackOfTheNextHits()
	{
		Tables();
		Sides(20901, 20902);
		new BattleSpell(BattleMain.BattleMembers[0], 29002, 1).Cast();
		Assert.Equal(120f, BattleMain.BattleMembers[0].GetValue(ObjectFields.OBJECT_FIELD_ATK));
		Assert.Single(BattleMain.BattleMembers[0].CurBuffs);
		int before = BattleMain.BattleMembers[6].CurHP;
		new BattleSpell(BattleMain.BattleMembers[0], 29001, 1).Cast();
		Assert.Equal(120 - 20, before - BattleMain.BattleMembers[6].CurHP);
	}

	// a war cry whose roll fails (a chance of 0) still settles the strike's lifesteal (half of the 80 dealt) on its caster
	[Fact]
	public void AFailedSelfEffectStillSettlesTheLifesteal()
	{
		Tables(Skills.Replace("\"EffectSelf\": 1902,", "\"EffectSelf\": 1902, \"EffectSelfCondtion\": 1,"));
		Sides(20901, 20902);
		BattleMain.BattleMembers[0].HandleStatsModifer(ObjectMods.OBJECT_MOD_GETBLOOD, ModifierType.BASE_VALUE, 5000, true, true);
		BattleMain.BattleMembers[0].CurHP = 300;
		new BattleSpell(BattleMain.BattleMembers[0], 29002, 1).Cast();
		Assert.Empty(BattleMain.BattleMembers[0].CurBuffs);
		Assert.Equal(300 + 80 / 2, BattleMain.BattleMembers[0].CurHP);
	}

	// the shipped skills and effects, with the fighters' own
	static string Shipped(string name, string own) => System.IO.File.ReadAllText(System.IO.Path.Combine(GameHarness.Root, "Resources", "Json", "GameData", name + ".json")).TrimEnd().TrimEnd(']') + "," + own.Substring(1);
	static void ShippedSkills() => Tables(Shipped("skill_info", Skills), Shipped("effect_info", Effects));

	// a guarding pet's bite (the Fox's birth skill), cast by the hero it guards: on the foe in front, a strike of the hero's
	// attack; none of it on the hero's side
	[Fact]
	public void APetsBiteHurtsTheFoeInFront()
	{
		ShippedSkills();
		Sides(20901, 20902);
		new BattleSpell(BattleMain.BattleMembers[0], 1501, 1).Cast();
		Assert.Equal(200 - (100 - 20), BattleMain.BattleMembers[6].CurHP);
		Assert.Equal(500, BattleMain.BattleMembers[0].CurHP);
	}

	// the guild's skills (guild_skill's text): Sharp blades at level 3 raises the attack 6%, Stout hearts at level 2 the
	// health 6%, for the whole fight (a turn's end leaves them); a guarding Wolf's Fury adds its 10% to the guild's (a buff
	// of the same effect would only renew the first)
	[Fact]
	public void GuildSkillsRaiseTheTeamByTheirLevel()
	{
		ShippedSkills();
		Sides(20901, 20902);
		new BattleSpell(BattleMain.BattleMembers[0], 1, 3).Cast();
		new BattleSpell(BattleMain.BattleMembers[0], 3, 2).Cast();
		new BattleSpell(BattleMain.BattleMembers[0], 1505, 1).Cast();
		List<BattleBuff> removed = new List<BattleBuff>();
		BattleMain.BattleMembers[0].RemoveBuffOverTime(ref removed);
		Assert.Equal(116f, BattleMain.BattleMembers[0].GetValue(ObjectFields.OBJECT_FIELD_ATK));
		Assert.Equal(530, BattleMain.BattleMembers[0].MaxHP);
		Assert.Equal(30f, BattleMain.BattleMembers[6].GetValue(ObjectFields.OBJECT_FIELD_ATK));
	}

	// a Wolf's Fury aimed at the own fighters (the rule for class 0), cast by the Swordsman (a fighter, female) beside the
	// Hunter (class 2, male): the Swordsman's attack is raised and the Hunter's not (the game's own tables)
	[Fact]
	public void AClassRuleAimsAtTheOwnFightersOfThatClass()
	{
		ShippedTables();
		GameData.FindSkillInfo(1505).TargetType = (int)TargetType.OwnFighters;
		BattleMember[] members = new BattleMember[12];
		members[0] = new BattleMember { RoleID = 10201, Level = 1, Star = 1, Skill0 = 1, Skill1 = 1 };
		members[1] = new BattleMember { RoleID = 10202, Level = 1, Star = 1, Skill0 = 1, Skill1 = 1 };
		members[6] = new BattleMember { RoleID = 10201, Level = 1, Star = 1, Skill0 = 1, Skill1 = 1 };
		BattleMain.CreatePlayerMember(members, null, CampaignType.CAMPAIGN_TYPE_PVP);
		float swordsman = BattleMain.BattleMembers[0].GetValue(ObjectFields.OBJECT_FIELD_ATK), hunter = BattleMain.BattleMembers[1].GetValue(ObjectFields.OBJECT_FIELD_ATK);
		new BattleSpell(BattleMain.BattleMembers[0], 1505, 1).Cast();
		Assert.True(BattleMain.BattleMembers[0].GetValue(ObjectFields.OBJECT_FIELD_ATK) > swordsman);
		Assert.Equal(hunter, BattleMain.BattleMembers[1].GetValue(ObjectFields.OBJECT_FIELD_ATK));
	}

	// a creature's great skill (SkillType 2) with a cooldown after use, chosen again while that cooldown runs
	[Fact]
	public void ACreaturesGreatSkillIsChosenAgainOnItsCooldown()
	{
		Tables(Skills.TrimEnd(']') + ",{\"ID\": 29003, \"SkillType\": 2, \"TargetType\": 0, \"EffectTarget\": [1901], \"EffectTargetCondtion\": [0], \"AttackPhase\": [100]}]");
		GameData.FindCharacterInfo(20902).Skill0 = new[] { 29003, 0, 100, 2 };
		Sides(20901, 20902);
		Assert.Equal(29003, BattleMain.BattleMembers[6].ChoiceSkill(2)[0].SkillID);
		Assert.Equal(29003, BattleMain.BattleMembers[6].ChoiceSkill(2)[0].SkillID);
	}

	[Fact]
	public void TheFightEndsWhenOneSideHasFallen()
	{
		Tables();
		Sides(20901, 20902);
		BattleMain battle = new GameObject("battle").AddComponent<BattleMain>();
		battle.StartCoroutine(battle.BattleStart(new BattleInitInfo(1, BattleType.BATTLE_TYPE_PVP, null, true)));
		FrameLoop.Run(1f);
		Assert.Equal(BattleState.BATTLE_STATE_WIN, BattleMain.Battlestate);
		Assert.True(BattleMain.BattleMembers[6].IsDead());
		Assert.False(BattleMain.BattleMembers[0].IsDead());

		Sides(20902, 20901);
		battle.StartCoroutine(battle.BattleStart(new BattleInitInfo(1, BattleType.BATTLE_TYPE_PVP, null, true)));
		FrameLoop.Run(1f);
		Assert.Equal(BattleState.BATTLE_STATE_LOST, BattleMain.Battlestate);
		Assert.True(BattleMain.BattleMembers[0].IsDead());
	}

	// the arena's shown fight: the side its result names, where the fight went the other way, is strengthened by config's
	// HP_Modify, Atk_Modify and Def_Modify (BattleHero): the swordsman at level 1, so named, beats the swordsman at level 10 (the
	// game's own tables)
	[Fact]
	public void TheSideAnArenaResultNamesWinsTheShownFight()
	{
		ShippedTables();
		BattleMember[] members = new BattleMember[12];
		members[0] = new BattleMember { RoleID = 10201, Level = 10, Star = 1, Skill0 = 1, Skill1 = 1 };
		members[6] = new BattleMember { RoleID = 10201, Level = 1, Star = 1, Skill0 = 1, Skill1 = 1, bCheat = true };
		BattleMain.CreatePlayerMember(members, null, CampaignType.CAMPAIGN_TYPE_PVP);
		BattleMain.MaxRound = 80;
		BattleMain battle = new GameObject("battle").AddComponent<BattleMain>();
		battle.StartCoroutine(battle.BattleStart(new BattleInitInfo(1, BattleType.BATTLE_TYPE_PVP, null, true)));
		FrameLoop.Run(5f);
		Assert.Equal(BattleState.BATTLE_STATE_LOST, BattleMain.Battlestate);
		Assert.True(BattleMain.BattleMembers[0].IsDead());
	}
}

// The campaign as a player goes through it with the Player's commands, from the main screen and back.
[Collection("Game jobs campaign")]
public class CampaignTests
{
	const string Choose = "UI Root/UI_BattleChoose_New/", Stage = Choose + "secondPanel/UI_BattleChooseLv2_New/map/110101";

	// the main screen: a new character (the warrior) after the opening story battle, if no job test has made one yet
	internal static void ToMainScreen()
	{
		GameHarness.ToServerChoice();
		if (GameHarness.Run("tree").Contains("UI_MainUI"))
			return;
		GameHarness.Run("click UI Root/UI_QQLogin/kaishi/kaishimaoxiang_button/kaishi");
		GameHarness.WaitFor("UI_CreateCharacter2");
		GameHarness.Run("click UI Root/UI_CreateCharacter2/tiaoguo/icon_skip", "click UI Root/UI_CreateCharacter2/xuanzuyingxiong/renwuanniu3/anniu2");
		GameHarness.WaitFor("kaishimaoxiang_button");
		GameHarness.Run("click UI Root/UI_CreateCharacter2/yixuanze/wanjiamingzi/name", "input UI Root/UI_CreateCharacter2/yixuanze/wanjiamingzi/name Campaigner",
			"click UI Root/UI_CreateCharacter2/yixuanze/kaishimaoxiang_button/anniu1i");
		Assert.Contains("UI_MainUI", GameHarness.WaitFor("UI_MainUI", 300));
	}

	// the forest road's first chapter, where the stage map opens on a later one (the furthest open), by its previous-chapter
	// arrow
	internal static string ToFirstChapter()
	{
		string tree = GameHarness.WaitFor("secondPanel");
		for (int i = 0; i < 3 && !tree.Contains("110101  [button]"); i++)
			tree = GameHarness.Run("click UI Curtain/thirdPanel/map_move1/kuang/shangyizhang/btn_shangyizhang", "wait 3", "tree");
		return tree;
	}

	// stamina to its limit at least, by the game's stamina purchase (its diamonds spent as the game spends them)
	internal static void FullStamina()
	{
		if (PlayerData.PvEPower >= 60)
			return;
		bool done = false;
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(HttpCmd.CmdBuyItem((int)CostType.Power), (ret, json) => { PELVATIA_CommonReward r = GameJson.ToObject<PELVATIA_CommonReward>(json); PlayerData.UpdateItemChange(r.ItemChange, json); PlayerData.PvEPower = r.CurPvEPower; done = true; }));
		for (int i = 0; i < 100 && !done; i++)
			GameHarness.Run("wait 0.1");
	}

	// the sweep's result closed; a level-up that it brings then shows over the stage detail, and its OK closes it
	internal static void CloseSweep()
	{
		if (GameHarness.Run("wait 2", "click UI Curtain/UI_MopUpResult/close", "wait 1", "tree").Contains("UI_HeroLvUp"))
			Assert.DoesNotContain("UI_HeroLvUp", GameHarness.Run("click UI Root/UI_HeroLvUp/ok_btn", "wait 1", "tree"));
	}

	// the world map from the main screen, the forest road's stages, stage 1-1 with the formation (the leader set on the
	// first place), the fight to the win screen with its stars and gold, its replay, the first star chest, then a sweep of 1-1
	[Fact]
	public void FirstStageIsFoughtWonSweptAndItsStarChestTaken()
	{
		ToMainScreen();
		int coins = PlayerData.Coin;
		GameHarness.Run("click UI Root/UI_MainUI/bottom/flex/flex_btn");
		GameHarness.WaitFor("map_01");
		GameHarness.Run("click worldmap/map_01/Forest");
		Assert.Contains("\"Forest road\"", GameHarness.WaitFor("110101"));
		GameHarness.Run("click " + Stage);
		string detail = GameHarness.WaitFor("chuji_button");
		Assert.Contains("\"+120\"", detail);
		Assert.DoesNotContain("not found", GameHarness.Run("wait 2", "click UI Curtain/UI_Formation_Hero/zhengxiing/duizhangbutton/zhenzhiduizhangi",
			"click UI Curtain/UI_Formation_Hero/zhengxiing/touchPanel/1", "click UI Curtain/UI_BattleChooseLv3/chuji_button"));
		string win = GameHarness.WaitFor("zhizuoyici", 300);
		Assert.Contains("dian2", win);
		Assert.Contains("goldNum  \"+120\"", win);
		// the win's replay: the fight played again from the stage's record (no special skills kept in it) through its waves
		// to a win of its own, which gives no gold
		GameHarness.Run("click UI Root/UI_BattleWin/huifang/huifang");
		GameHarness.WaitFor("goldNum  \"+0\"", 300);
		Assert.Contains("goldNum  \"+0\"", GameHarness.WaitFor("zhizuoyici"));

		GameHarness.Run("click UI Root/UI_BattleWin/jixumaoxian/zhizuoyici");
		Assert.Contains("\"X3\"", GameHarness.WaitFor("xingshu"));
		GameHarness.Run("click " + Choose + "xingshu/0/xiang_b");
		Assert.Contains("num  \"X500\"", GameHarness.WaitFor("UI_MissionDialog"));
		// the reward dialog, on the Curtain layer, lies over the chapter: its shade takes a touch on the chapter's back button
		Assert.Contains("xiang_b", GameHarness.Run("wait 1", "click " + Choose + "fanhui/btn_fanhui", "wait 1", "tree"));
		GameHarness.Run("click UI Root/UI_MissionDialog/get/get_btn");

		GameHarness.Run("click " + Stage);
		GameHarness.WaitFor("saodang1ci");
		GameHarness.Run("click UI Curtain/UI_BattleChooseLv3/shaodang/saodang1ci");
		Assert.Contains("jingbi_shuzi  \"+120\"", GameHarness.WaitFor("UI_MopUpResult"));
		CloseSweep();

		// sweeps until the tickets are gone (stamina bought where it runs short); the next sweep's dialog buys the missing
		// ticket for its diamonds, and the sweep is made
		int sweeps = 1;
		for (int i = 0; i < 30 && PlayerData.MopupTickets > 0; i++, sweeps++)
		{
			FullStamina();
			GameHarness.Run("click UI Curtain/UI_BattleChooseLv3/shaodang/saodang1ci");
			GameHarness.WaitFor("UI_MopUpResult");
			CloseSweep();
		}
		FullStamina();
		int diamonds = PlayerData.Diamond;
		string buy = GameHarness.Run("click UI Curtain/UI_BattleChooseLv3/shaodang/saodang1ci", "wait 2", "tree");
		Assert.Contains(string.Format(GameData.GetLocalText("UI_ConfirmDialog", "diamondForMopup"), 2, "1"), buy);
		GameHarness.Run("click UI Curtain/UI_ConfirmDialogModel3/ok_btn/ok");
		GameHarness.WaitFor("UI_MopUpResult");
		sweeps++;
		Assert.Equal(diamonds - 2, PlayerData.Diamond);
		CloseSweep();
		FullStamina();

		// out of stamina (as the client reads it) with a stamina potion, the fight button opens the potions' screen; its
		// shade lies over the stage detail, so a touch on the detail's close button closes the potions' screen only
		int power = PlayerData.PvEPower;
		PlayerData.PvEPower = 0;
		Assert.Contains("UI_AddManual", GameHarness.Run("click UI Curtain/UI_BattleChooseLv3/chuji_button", "wait 1", "tree"));
		string shut = GameHarness.Run("click UI Curtain/UI_BattleChooseLv3/guanbi", "wait 1", "tree");
		PlayerData.PvEPower = power;
		Assert.DoesNotContain("UI_AddManual", shut);
		Assert.Contains("meiguankabiaoti  \"" + StageWrapper.FindStage(110101).StageName + "\"", shut);

		// back to the main screen: the gold of the fight, the chest and the sweeps on it
		GameHarness.Run("click UI Curtain/UI_BattleChooseLv3/guanbi", "wait 1", "click " + Choose + "fanhui/btn_fanhui");
		GameHarness.WaitFor("liaolifanhui");
		GameHarness.Run("click UI Root/UI_WorldMap/fanhui/liaolifanhui");
		string main = GameHarness.WaitFor("UI_MainUI");
		Assert.Contains("lbl  \"" + (coins + 620 + 120 * sweeps) + "\"", main);
	}

	// a stage's detail closed: the chapter, whose back opens the world map, and its back the town, where a touch on a
	// townsman opens his talk
	[Fact]
	public void TheDetailClosesToTheChapterAndTheBacksLeadToTheTown()
	{
		ToMainScreen();
		GameHarness.Run("click UI Root/UI_MainUI/bottom/flex/flex_btn");
		GameHarness.WaitFor("map_01");
		GameHarness.Run("click worldmap/map_01/Forest");
		GameHarness.WaitFor("110101");
		GameHarness.Run("click " + Stage);
		GameHarness.WaitFor("chuji_button");
		string chapter = GameHarness.Run("wait 2", "click UI Curtain/UI_BattleChooseLv3/guanbi", "wait 1", "tree");
		Assert.Contains("UI_BattleChoose_New", chapter);
		Assert.DoesNotContain("UI_BattleChooseLv3", chapter);
		Assert.DoesNotContain("UI_WorldMap", chapter);
		GameHarness.Run("click " + Choose + "fanhui/btn_fanhui");
		Assert.DoesNotContain("UI_BattleChoose_New", GameHarness.WaitFor("liaolifanhui"));
		GameHarness.Run("click UI Root/UI_WorldMap/fanhui/liaolifanhui");
		GameHarness.WaitFor("UI_MainUI");
		GameHarness.Run("click Character/NPCRoot/NPC_Dorin");
		Assert.Contains("UI_TaskPanel1", GameHarness.WaitFor("UI_TaskPanel1"));
		Assert.Contains("UI_MainUI", GameHarness.Run("click UI Root/UI_TaskPanel1/back/back_btn", "wait 2", "tree"));
	}
}

// The campaign on from 1-1, as a player goes on (after the first stage's test): 1-2 and 1-3 won, the river crossing
// reached by the next-chapter arrow and its stages won (2-1 drops the expedition's kits, 2-2's stars open the auto
// battle), the hard dungeon's stages
// listed once 1-1 has its three stars.
[Collection("Game jobs campaign 2")]
public class CampaignOnTests
{
	const string Choose = "UI Root/UI_BattleChoose_New/";

	internal static string Fight(int stage)
	{
		GameHarness.Run("click " + Choose + "secondPanel/UI_BattleChooseLv2_New/map/" + stage);
		GameHarness.WaitFor("chuji_button");
		GameHarness.Run("wait 2", "click UI Curtain/UI_BattleChooseLv3/chuji_button");
		string win = GameHarness.WaitFor("zhizuoyici", 300);
		GameHarness.Run("click UI Root/UI_BattleWin/jixumaoxian/zhizuoyici");
		GameHarness.WaitFor("xingshu", 60);
		GameHarness.Run("wait 5");
		return win;
	}

	[Fact]
	public void NextChapterAndHardStagesOpenAsTheStagesAreWon()
	{
		CampaignTests.ToMainScreen();
		GameHarness.Run("click UI Root/UI_MainUI/bottom/flex/flex_btn");
		GameHarness.WaitFor("map_01");
		GameHarness.Run("click worldmap/map_01/Forest");
		GameHarness.WaitFor("110101");
		// 1-2's best combo, held by another player (a second client, its fight's maxcombo reported): the win shows it and its
		// holder, and the player's fight's own combo (its attack skills' hits), which does not beat it
		System.Net.Http.HttpClient other = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { CookieContainer = new System.Net.CookieContainer() }) { BaseAddress = new System.Uri(HttpConfig.ZoneSvrUrl) };
		foreach (string[] post in new[] { new[] { "/login/login", "userid=Combo17" }, new[] { "/game/startgame/newplayer", "name=Combo17&type=1" }, new[] { "/game/battle/pvebattlestart", "id=110102" }, new[] { "/game/battle/pvebattleresult", "result=3&maxcombo=12" } })
			other.PostAsync(post[0], new System.Net.Http.StringContent(post[1], System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")).Wait();
		string second = Fight(110102);
		Assert.Contains("dian2", second);
		Assert.Contains("comboRecord  \"" + string.Format(GameData.GetLocalText("UI_BattleWin", "DoubleHit"), 12) + "\"", second);
		Assert.Contains("wanjiamingi  \"Combo17\"", second);
		Assert.InRange(int.Parse(System.Text.RegularExpressions.Regex.Match(second, "comboNum  \"\\D*(\\d+)").Groups[1].Value), 1, 11);
		Assert.Contains("dian2", Fight(110103));
		Assert.Contains("text_guanqianbiaoti  \"River crossing\"", GameHarness.Run("click UI Curtain/thirdPanel/map_stay1/xiayizhang/btn_xiayizhang", "wait 3", "tree"));
		string river = Fight(110201);
		Assert.Contains("dian2", river);
		Assert.Contains("spoilName  \"Recovery potion\"", river);
		// the win with a level-up shows the enemies' gold: the stage's whole gold, however it shares out among them
		string win = Fight(110202);
		Assert.Contains("goldNum  \"+240\"", win);
		Assert.Contains("dian2", win);
		Assert.True(StageWrapper.GetStageStar(110202) > 0);
		// the river crossing is the last chapter: no arrow to a next one (config MaxWorldID lets a stage of world 103 pass, and
		// no chapter 103 has stages)
		Assert.DoesNotContain("btn_xiayizhang", GameHarness.Run("tree"));
		Assert.Contains("210101  [button]", GameHarness.Run("click " + Choose + "map_stay2/nandu_jingying/biaoqian2/btn_putong", "wait 3", "tree"));
		// back to the normal stages of the first chapter and the main screen, the stamina of the fights bought back for the jobs after
		Assert.Contains("110201  [button]", GameHarness.Run("click " + Choose + "map_stay2/nandu_putong/biaoqian2/btn_putong", "wait 3", "tree"));
		Assert.Contains("110101  [button]", GameHarness.Run("click UI Curtain/thirdPanel/map_move1/kuang/shangyizhang/btn_shangyizhang", "wait 3", "tree"));
		CampaignTests.FullStamina();
		GameHarness.Run("click " + Choose + "fanhui/btn_fanhui");
		GameHarness.WaitFor("liaolifanhui");
		GameHarness.Run("click UI Root/UI_WorldMap/fanhui/liaolifanhui");
		Assert.Contains("UI_MainUI", GameHarness.WaitFor("UI_MainUI"));
	}
}

// The hard stages' tries of the day (stage_info DailyTimeLimit, 3 at each), after the heroes' jobs (their drops would be
// in the way of the castle's and the rank rise's tests, and the rank rise takes a try of H1-1 the client does not count).
[Collection("Game jobs zz stages hard")]
public class HardStageTests
{
	const string Choose = "UI Root/UI_BattleChoose_New/", Detail = "UI Curtain/UI_BattleChooseLv3/";

	// H1-2 (open once H1-1 is won) won twice leaves one try, which the multi-sweep (VIP 2's: the client's level set for it)
	// sweeps once; then none is left, and a fight that the client still counts a try for (as another device would) is
	// refused by the server, as is a purchase of tries (VIP 0's none)
	[Fact]
	public void HardStageTriesRunOutAndTheSweepTakesWhatIsLeft()
	{
		CampaignTests.ToMainScreen();
		GameHarness.Run("click UI Root/UI_MainUI/bottom/flex/flex_btn");
		GameHarness.WaitFor("map_01");
		GameHarness.Run("click worldmap/map_01/Forest");
		GameHarness.WaitFor("secondPanel");
		GameHarness.Run("click " + Choose + "map_stay2/nandu_jingying/biaoqian2/btn_putong", "wait 3");
		CampaignTests.FullStamina();
		CampaignOnTests.Fight(210101);
		CampaignOnTests.Fight(210102);
		CampaignOnTests.Fight(210102);
		CampaignTests.FullStamina();
		GameHarness.Run("click " + Choose + "secondPanel/UI_BattleChooseLv2_New/map/210102");
		string detail = GameHarness.WaitFor("chuji_button");
		Assert.Contains("tianzhaocishu  \"Tries left: 1\"", detail);
		Assert.Contains("saodang10ci1  \"Sweep 1 times\"", detail);

		// the tickets short are bought in the sweep's dialog
		PlayerData.VipLevel = 2;
		string buy = GameHarness.Run("wait 2", "click " + Detail + "shaodang/saodang10ci", "wait 2", "tree");
		PlayerData.VipLevel = 0;
		if (buy.Contains("UI_ConfirmDialogModel3"))
			GameHarness.Run("click UI Curtain/UI_ConfirmDialogModel3/ok_btn/ok");
		// the sweeps' rows shown one by one, to the last (sdwc, the finish)
		string sweep = GameHarness.WaitFor("sdwc");
		Assert.Contains("zhandou  \"Sweep 1\"", sweep);
		Assert.DoesNotContain("zhandou  \"Sweep 2\"", sweep);
		CampaignTests.CloseSweep();
		Assert.Contains("tianzhaocishu  \"No tries left today\"", GameHarness.Run("tree"));

		// a try that the client still counts (as another device's count would) is refused: its code shown, no battle
		PlayerData.AllStages[210102].timesPlayed--;
		GameHarness.Run("click " + Detail + "chuji_button");
		string refused = GameHarness.WaitFor("pvebattlestart: 1", 10);
		PlayerData.AllStages[210102].timesPlayed++;
		Assert.Contains("tishiyu  \"/game/battle/pvebattlestart: 1\"", refused);
		Assert.Contains("UI_BattleChooseLv3", refused);

		// the offer of tries (the client's VIP level set for it: VIP 1's BuyEliteTime) at consumer_info 17's first price, which
		// the server, at VIP 0, refuses: no tries given, no diamonds taken
		PlayerData.VipLevel = 1;
		int diamonds = PlayerData.Diamond, price = GameData.GetCostByTypeAndTimes(17, 1);
		Assert.InRange(price, 1, diamonds);
		Assert.Contains("cost_lbl  \"" + price + "\"", GameHarness.Run("click " + Detail + "chuji_button", "wait 2", "tree"));
		GameHarness.Run("click UI Curtain/UI_ConfirmDialogModel3/ok_btn/ok");
		Assert.Contains("tishiyu  \"/game/shop/buyitem: 1\"", GameHarness.WaitFor("buyitem: 1", 10));
		PlayerData.VipLevel = 0;
		Assert.Equal((diamonds, false), (PlayerData.Diamond, PlayerData.BuyLimitCount.ContainsKey(210102)));

		GameHarness.Run("click " + Detail + "guanbi", "wait 1", "click " + Choose + "fanhui/btn_fanhui");
		GameHarness.WaitFor("liaolifanhui");
		GameHarness.Run("click UI Root/UI_WorldMap/fanhui/liaolifanhui");
		Assert.Contains("UI_MainUI", GameHarness.WaitFor("UI_MainUI"));
	}
}
