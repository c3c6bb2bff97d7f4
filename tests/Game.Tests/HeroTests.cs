using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rules heroes and equipment rest on, through the game's own classes with tables of their own.
public class HeroRuleTests
{
	const string Hero = "{\"ID\":10001,\"Class\":0,\"Tier\":1,\"Identity\":0,\"NAtk0\":-1,\"Skill0\":[-1,0,0,0],\"Skill1\":[-1,0,0,0],\"Skill2\":[-1,0,0,0],"
		+ "\"Skill3\":[-1,0,0,0],\"Skill3B\":[-1,0,0,0],\"Skill4\":[-1,0,0,0],\"Skill5\":[-1,0,0,0],\"Tag\":[],\"SkillOpen\":[0,0,5,0,0,7,7],\"BornEquip\":[31015],"
		+ "\"BaseATK\":40,\"BaseDEF\":20,\"BaseHP\":400,\"BaseSPD\":100,\"RatioATK\":4,\"RatioDEF\":2,\"RatioHP\":40,\"RatioSPD\":0,"
		+ "\"StarIncATK\":[1,1.5],\"StarIncDEF\":[1,1.5],\"StarIncHP\":[1,1.5],\"StarIncSPD\":[1,1.5],\"QualityATK\":[0,0.5,1],\"QualityDEF\":[0,0.5,1],\"QualityHP\":[0,0.5,1],\"QualitySPD\":[0,0.5,1]}";
	const string Sword = "{\"ID\":31015,\"Type\":5,\"LvLimit\":10,\"EvoResult\":-1,\"Property1\":[0,0],\"Base1\":[15,18],\"LvInc1\":[3,3.6],\"Property2\":[-1,0],\"Base2\":[0,0],\"LvInc2\":[0,0]}";

	static void Start(params (string name, string json)[] tables)
	{
		List<(string, string)> all = new List<(string, string)>(tables);
		foreach (string empty in new[] { "equip_info", "hero_potential_info", "fightteam_info", "badge_info", "skill_info" })
			if (!all.Exists(t => t.Item1 == empty)) all.Add((empty, "[]"));
		GameTestEnv.Start(all.ToArray());
		GameData.HeroListToDict();
		GameData.EquipListToDict();
		PlayerData.Heros.Add(new NTM_Hero { index = 1, id = 10001, level = 3, Rare = 2, Star = 2, SkillLevel = new int[8], Equipids = new[] { 7, 0, 0, 0, 0, 0 } });
		PlayerData.Equips.Add(new NTM_Equipment { index = 7, id = 31015, level = 4, Star = 1 });
	}

	// Base + Level * Ratio * (StarInc[star-1] + Quality[rank]), the equipment's Base[star] + level * LvInc[star] on top
	[Fact]
	public void AttributesSumTheHeroAndItsEquipment()
	{
		Start(("hero_info", "[" + Hero + "]"), ("equip_info", "[" + Sword + "]"));
		int[] attr = HeroWrapper.GetHeroRatioAttr(PlayerData.Heros[0]);
		Assert.Equal(400 + 3 * 40 * (1.5f + 1), attr[0]);
		Assert.Equal(40 + 3 * 4 * (1.5f + 1) + 18 + 4 * 3.6f, attr[1], 0);
		Assert.Equal(20 + 3 * 2 * (1.5f + 1), attr[2]);
	}

	// gold by the wearer's tier column at the slot or skill; soul stones by hero and star; experience by the tier's column
	[Fact]
	public void CostsComeFromTheirTableColumns()
	{
		Start(("hero_info", "[" + Hero + "]"), ("equip_info", "[" + Sword + "]"),
			("equip_lvup_cost", "[{\"Lv\":4,\"Equip_Tier0\":[1,1,1,1,1,10],\"Equip_Tier1\":[2,2,2,2,2,20],\"Skill_Tier1\":[5,6,7,8,9,10,11,12]}]"),
			("hero_evo_cost", "[{\"ID\":10001,\"Star\":2,\"SpiritNum\":30},{\"ID\":10002,\"Star\":2,\"SpiritNum\":99}]"),
			("hero_exp_info", "[{\"Level\":3,\"Exp_Tier0\":50,\"Exp_Tier1\":300}]"));
		Assert.Equal(20, EquipWrapper.GetEquipLvUpCost(4, GameData.FindEquipInfo(31015), 10001));
		Assert.Equal(11, EquipWrapper.GetSkillLvUpCost(4, 1, 6));
		Assert.Equal(0, EquipWrapper.GetSkillLvUpCost(5, 1, 6));
		Assert.Equal(30, HeroWrapper.FindHeroEvoCost(10001, 2));
		Assert.Equal(300, HeroWrapper.GetHeroLevelExp(10001, 3));
	}

	// experience stops at the player's level (the bar full); a rank wants all its food, none at the top; skills open with rank and stars
	[Fact]
	public void LevelsRanksAndSkillsStopAtTheirLimits()
	{
		Start(("hero_info", "[" + Hero + "," + Hero.Replace("10001", "10002").Replace("\"Identity\":0", "\"Identity\":2") + "]"),
			("hero_exp_info", "[{\"Level\":1,\"Exp_Tier1\":100},{\"Level\":2,\"Exp_Tier1\":200},{\"Level\":3,\"Exp_Tier1\":300},{\"Level\":4,\"Exp_Tier1\":400}]"),
			("food_info", "[{\"ID\":0,\"Rare\":1,\"Item\":[51001,50002],\"Number\":[2,100],\"Lvlimit\":1}]"));
		NTM_Hero priest = new NTM_Hero { index = 2, id = 10002, level = 1, Rare = 1, Star = 1, SkillLevel = new int[8] };
		PlayerData.Heros.Add(priest);
		int[] eat = HeroWrapper.HeroEatExpInfo(10002, 1000);
		Assert.Equal(new[] { 2, 3, 300, 300 }, eat);
		Assert.Equal(3, priest.level);

		Assert.False(HeroWrapper.IsHeroFoodEnough(10002));
		ItemWrapper.SetItem(51001, 2);
		ItemWrapper.SetItem(50002, 100);
		Assert.True(HeroWrapper.IsHeroFoodEnough(10002));
		priest.Rare = GameConfig.maxRare;
		Assert.False(HeroWrapper.IsHeroFoodEnough(10002));

		priest.Rare = 2;
		Assert.Equal(2, HeroWrapper.GetActivateSkillCount(10002));
		priest.Rare = 3;
		Assert.Equal(3, HeroWrapper.GetActivateSkillCount(10002));
		priest.Star = 7;
		Assert.Equal(5, HeroWrapper.GetActivateSkillCount(10002));
	}

	// bonds (fightteam_info) in battle: one whose heroes are all owned adds its share (of ten thousand) of the base attack;
	// the weapon's row, its star reached, puts the hero's SkillMax in the place of its first skill
	[Fact]
	public void BondsRaiseTheBattleAttackAndTheWeaponsSkill()
	{
		Start(("hero_info", "[" + Hero.Replace("\"Tag\"", "\"SkillMax\":[20060,0,0,0],\"Tag\"") + "," + Hero.Replace("10001", "10002") + "]"), ("equip_info", "[" + Sword + "]"),
			("fightteam_info", "[{\"ID\":1,\"Type\":10,\"HeroID\":[10001,10002],\"SetAttribute\":0,\"SetNum\":1000}]"));
		float alone = HeroWrapper.GetBattleHeroData(HeroWrapper.GetHeroLineupInfo(10001)).GetValue(ObjectFields.OBJECT_FIELD_ATK);
		PlayerData.Heros.Add(new NTM_Hero { index = 2, id = 10002, level = 1, Rare = 0, Star = 1, SkillLevel = new int[8], Equipids = new int[6] });
		float bonded = HeroWrapper.GetBattleHeroData(HeroWrapper.GetHeroLineupInfo(10001)).GetValue(ObjectFields.OBJECT_FIELD_ATK);
		Assert.Equal((int)(40 + 3 * 4 * (1.5f + 1) + 18 + 4 * 3.6f), alone);
		Assert.Equal(alone + (40 + 3 * 4 * (1.5f + 1)) / 10, bonded);
		Assert.Empty(SkillWrapper.GetHeroSkills(10001));
		GameData.GetData<tbl_FightTeamInfo>().Add(new tbl_FightTeamInfo { ID = 2, Type = 5, HeroID = new[] { 10001 }, Star = 1 });
		Assert.Equal(20060, SkillWrapper.GetHeroSkills(10001)[0][0]);
	}

	// a bond on an equipment slot (fightteam_info Type 0 to 5) that the hero going into battle has left empty gives nothing
	[Fact]
	public void ABondOnAnEmptySlotGivesNothingInBattle()
	{
		Start(("hero_info", "[" + Hero + "]"), ("equip_info", "[" + Sword + "]"),
			("fightteam_info", "[{\"ID\":100010,\"Type\":0,\"HeroID\":[10001],\"SetAttribute\":0,\"SetNum\":1000}]"));
		BattleMember member = new BattleMember { RoleID = 10001, Level = 3, Star = 2, FoodRare = 2, Equips = new NTM_Equipment[6] };
		Assert.Equal((int)(40 + 3 * 4 * (1.5f + 1)), new BattleHero(0, 10001, member, null).GetValue(ObjectFields.OBJECT_FIELD_ATK));
	}

	// at the top level of the shipped player_info the player's row is its last: its info and its lineup limit
	[Fact]
	public void TheTopLevelReadsTheLastPlayerInfoRow()
	{
		Start(("hero_info", "[" + Hero + "]"), ("player_info", System.IO.File.ReadAllText(System.IO.Path.Combine(GameHarness.Root, "Resources", "Json", "GameData", "player_info.json"))));
		List<tbl_PlayerInfo> rows = GameData.GetData<tbl_PlayerInfo>();
		PlayerData.Heros[0].level = rows[rows.Count - 1].Lv;
		PlayerData.Team.Add(1);
		Assert.Same(rows[rows.Count - 1], HeroWrapper.GetPlayerInfoByLevel(PlayerData.Heros[0].level));
		Assert.Equal(rows[rows.Count - 1].FormationNum, HeroWrapper.GetFormationInfo(out int onBattle));
		Assert.Equal(1, onBattle);
	}

	// a tag's medals as the server packs them: six bits a medal, four for the tiers bought, two for the tier worn
	[Fact]
	public void MedalsUnpackAsTheServerPacksThem()
	{
		int value = (1 << 0 | 1 << 2 | 2 << 4) << 6 * 1 | (1 << 3 | 3 << 4) << 6 * 4;
		NTM_MedalData medals = new NTM_MedalData(value);
		Assert.Equal(new List<int> { 0, 3, 0, 0, 4 }, medals.ActiveIndex);
		Assert.Equal(new List<bool> { true, false, true, false }, medals.Buyed[1]);
		Assert.True(medals.Buyed[4][3]);
	}
}

// Heroes and equipment, each from the town's main screen with the Player's commands. They run after the other jobs (the
// collections' names order them): they raise the player's level and call a hero, which a new character's jobs don't expect.
[Collection("Game jobs zz heroes")]
[TestCaseOrderer("ByNameOrderer", "Game.Tests")]
public class HeroJobTests
{
	const string Main = "UI Root/UI_MainUI/bottom/bottom1/", List = "UI Root/UI_HeroList/", Page = "UI Root/UI_Hero/", Power = "UI Root/UI_EquipPowerUp/", Ok = "UI Curtain/UI_ConfirmDialogModel1/ok_btn/ok";

	static string Run(params string[] commands) { GameHarness.Run(commands); return GameHarness.Run("wait 1", "tree"); }
	static string Text(string file, string key) => "\"" + GameData.GetLocalText(file, key) + "\"";
	static NTM_Hero Hero => HeroWrapper.Player;
	static NTM_Equipment Sword => EquipWrapper.GetHeroEquipByType(Hero.id, 5);
	static void Home(string button) { CampaignTests.ToMainScreen(); Run("click " + Main + button + "/obj_btn", "wait 1"); }
	static void AtHome(string click) => Assert.Contains("UI_MainUI", Run("click " + click));

	// frames until the server's reply (in real time) has done what is asked
	static void Until(System.Func<bool> done)
	{
		for (int i = 0; i < 100 && !done(); i++) { System.Threading.Thread.Sleep(20); FrameLoop.Run(0.1f); }
	}

	// the main hero's page on a tab (item rank, item2 equipment, item3 skills, item4 details, item5 stars), and back
	static string ToPage(string tab)
	{
		Home("1401");
		Run("click " + List + "hero_xingxi/hero_pos", "wait 1");
		return Run("click " + Page + "info/btn/rareup/" + tab + "/biaoqian2", "wait 1");
	}
	static void Back() { Run("click " + Page + "back/back_btn", "wait 1"); AtHome(List + "back/back_btn"); }

	// the weapon's power-up; a page of it no button opens (gems, arousal) is opened as its getter makes it
	static void ToPowerUp(List<string> page = null, LoadAssetBundle_Callback open = null)
	{
		ToPage("item2");
		Run("click " + Page + "UI_HeroEquip/yingxiongzhuangbei/zhuangbei/5/zhuangbei_wuqi");
		Run("click UI Root/UI_EquipDetail/zhuangbeixiangxi/zhangbeoianniu/quqianghua", "wait 2");
		if (page != null) UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(page, open));
		Run("wait 1");
	}

	// a server command as another job's screen sends it (stage wins, the star panel's activations), its item changes taken
	static void Send(HttpCmd cmd)
	{
		bool done = false;
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (r, j) => { PlayerData.UpdateItemChange(GameJson.ToObject<PELVATIA_CommonReward>(j).ItemChange, j); done = true; }));
		Until(() => done);
	}
	static void Won(int stage) { Send(HttpCmd.CmdPveBattleStart(1, stage)); Send(HttpCmd.CmdPveBattleResult(3, 0, 0, new List<int>(), new List<SuperSkillNode>())); }

	// the list with heroes to collect and their soul stones; the main hero's page, its details' attribute sums
	[Fact]
	public void A_HeroListAndPageShowTheHeroes()
	{
		Home("1401");
		Assert.Contains("num  \"" + ItemWrapper.GetItemCount(52004) + "/" + HeroWrapper.FindHeroEvoCost(10004, 0) + "\"", Run());
		// the handbook icon: the quests' hero collection tab, with its quests, each with its hero's class
		string quests = Run("click " + List + "tj/tujian_icon", "wait 2");
		Assert.Matches("class_icon  <class_cleric>\\s+name  \"The priest's trail\"", quests);
		Assert.Matches("class_icon  <class_fighter>\\s+name  \"The knight's trail\"", quests);
		Assert.Matches("class_icon  <class_archer>\\s+name  \"The ranger's trail\"", quests);
		Run("click UI Curtain/UI_Mission/back", "click UI Root/UI_Mission/back", "wait 1");
		Assert.Contains("lv  \"Lv." + Hero.level + "\"", Run("click " + List + "hero_xingxi/hero_pos", "wait 1"));
		// the rules popup of the page's "?": its title, then its sections
		Run("click " + Page + "back/des/des_btn");
		string rules = GameHarness.WaitFor("UI_GameIntroduction");
		Assert.Contains("jingjiecaipui_wenzi  \"Heroes\"", rules);
		Assert.Contains("neirongbiaoti  \"Skills\"", rules);
		Run("click UI Root/UI_GameIntroduction/guanbi");
		Assert.Contains("sm  \"HP: " + HeroWrapper.GetHeroRatioAttr(Hero)[0] + "\"", Run("click " + Page + "info/btn/rareup/item4/biaoqian2", "wait 1"));
		Back();
	}

	// a rank rise eats its class's food and gold; without the food, the client's message
	[Fact]
	public void B_RankRiseEatsItsFoodElseTheMessage()
	{
		const string Rise = Page + "UI_HeroRareUp/liaoli/shengjiebutton/sj_anniu";
		ToPage("item");
		int rare = Hero.Rare, coins = PlayerData.Coin;
		Run("click " + Rise);
		Assert.Contains("UI_SuccessDialog2", GameHarness.WaitFor("UI_SuccessDialog2"));
		Run("click UI Root/UI_SuccessDialog2/guanbi", "wait 1");
		Assert.Equal((rare + 1, coins - 1000 * rare, 0), (Hero.Rare, PlayerData.Coin, ItemWrapper.GetItemCount(51001)));
		Assert.Contains(Text("UI_HeroRareUp", "notEnoughItem"), Run("click " + Rise));
		// the new rank's first food cooked from the raw foods of a hard stage's drop, then offered to eat
		Won(210101);
		Run("click " + Page + "UI_HeroRareUp/liaoli/zuobiao/51011");
		Assert.Contains("ok_lbl  " + Text("UI_FoodLv3", "eat"), Run("click UI Root/UI_FoodLv4/foodLv4/icon_penren/icon_penren", "wait 2"));
		// the cooking screen, on the Curtain layer, lies over the food offered: its shade closes it first
		Run("click UI Root/UI_FoodLv4/grayObj", "click UI Root/UI_FoodLv3/foodLv3/back");
		Back();
	}

	// a hero called for its soul stones joins (the Priest: his bond with the Warrior now whole, the bonds popup shows it, closed);
	// an experience potion raises it up to the player's level
	[Fact]
	public void C_CalledHeroLevelsWithAPotion()
	{
		Home("1401");
		Run("click " + List + "hero/items/ScrollView/10002", "wait 1", "click " + Ok, "wait 3");
		Assert.Contains("gonghuiming  \"" + GameData.GetFightTeamInfoByID(1).Description + "\"", GameHarness.WaitFor("UI_Relationship"));
		Run("click UI Root/UI_Relationship/duan/guanbi", "wait 1", "click UI Root/UI_PubsBg/bg/bg_FBarV", "wait 1");
		Assert.Equal(0, ItemWrapper.GetItemCount(52002));
		// his page's bond labels (the bond lit, his equipment's grey) and their popup
		Assert.Contains("zu1\n          dianliang  \"" + GameData.GetFightTeamInfoByID(1).Name + "\"", Run("click " + List + "hero/items/ScrollView/10002", "wait 1"));
		Assert.Contains("gonghuiming  \"" + GameData.GetFightTeamInfoByID(100020).Description + "\"", Run("click " + Page + "info/yuanfen", "wait 1"));
		Run("click UI Root/UI_Relationship/duan/guanbi", "wait 1");
		int potions = ItemWrapper.GetItemCount(56001);
		Assert.Contains("hero_name  \"Priest\"", Run("click " + Page + "info/btn/et/green_btn", "wait 1"));
		Run("click UI Root/UI_HeroAddExp/hero/items/ScrollView/hero0", "wait 2", "click UI Root/UI_HeroAddExp/close");
		NTM_Hero priest = HeroWrapper.GetHeroByID(10002);
		Assert.Equal(potions - 1, ItemWrapper.GetItemCount(56001));
		Assert.Equal((System.Math.Min(2, Hero.level), priest.level == 2 ? 0 : 100), (priest.level, priest.exp));
		Back();
	}

	// the called Priest's strategy (his row lists no skills and no states): his story
	[Fact]
	public void C_StrategyOfThePriestShowsHisStory()
	{
		Home("1401");
		Run("click " + List + "hero/items/ScrollView/10002", "wait 1");
		Assert.Contains("story_des  \"" + HeroWrapper.GetHeroStrategyInfoByID(10002).Story + "\"", Run("click " + Page + "back/strategy/strategy_btn", "wait 1"));
		Run("click UI Root/UI_Strategy/back", "wait 1");
		Back();
	}

	// a skill wants a hero level above its own, then rises for a skill point and its gold
	[Fact]
	public void D_SkillRisesForAPointAndGold()
	{
		const string Row = Page + "UI_HeroSkill/jineng/jinengtiao1/items/ScrollView/jinenegneirong1(Clone)/jinengshengji";
		ToPage("item3");
		if (Hero.level == 1)
			Assert.Contains(Text("UI_HeroSkill", "needHeroLv").Replace("{0}", "2"), Run("click " + Row));
		Back();
		for (int i = 0; i < 5 && Hero.level < 2; i++)
			Won(110101);
		ToPage("item3");
		int level = Hero.SkillLevel[0], coins = PlayerData.Coin, points = PlayerData.SkillPoint;
		Run("click " + Row);
		Until(() => PlayerData.SkillPoint < points);
		Assert.Equal((level + 1, coins - EquipWrapper.GetSkillLvUpCost(level, 1, 0), points - 1), (Hero.SkillLevel[0], PlayerData.Coin, PlayerData.SkillPoint));
		Back();
	}

	// the morph (the main hero's star) rises once the star panel's activations are made from won stages' stars
	[Fact]
	public void E_MorphRaisesTheMainHerosStar()
	{
		// the first activation takes its Cost of the stars won (a stage's three)
		Won(110101);
		Send(HttpCmd.CmdActiveStar(1));
		PlayerData.ActiveStar = 1;
		int star = Hero.Star;
		ToPage("item5");
		Run("click " + Page + "UI_HeroStarUp/UI_HeroMorph/bianshenzu/qianghuabianshen/qianghuabianshenanniu", "wait 4");
		Assert.Contains("UI_SuccessDialog2", GameHarness.WaitFor("UI_SuccessDialog2"));
		Run("click UI Root/UI_SuccessDialog2/guanbi", "wait 1");
		Assert.Equal(star + 1, Hero.Star);
		Back();
	}

	// the weapon enhanced a level for its gold, then to its limit, forged into the next piece, its star raised for ore;
	// recast, it is its born piece again with the forging's steel back (else the client's lack of diamonds)
	[Fact]
	public void F_EquipmentEnhancesForgesRisesAndRecasts()
	{
		const string Up = Power + "UI_EquipLevelUp/zhuzhao/qianghua_button/";
		ToPowerUp();
		int index = Sword.index, born = Sword.id, coins = PlayerData.Coin;
		tbl_EquipInfo info = EquipWrapper.FindEquipInfo(born);
		Run("click " + Up + "kaishiqianghua", "wait 3");
		Assert.Equal((2, coins - EquipWrapper.GetEquipLvUpCost(1, info, Hero.id)), (Sword.level, PlayerData.Coin));
		Run("click " + Up + "yijianqianghua", "wait 3");
		Assert.Equal(info.LvLimit, Sword.level);
		Run("click " + Up + index, "wait 3", "click UI Root/UI_SuccessDialog/guanbi", "wait 1");
		Assert.Equal(info.EvoResult, Sword.id);
		int ore = ItemWrapper.GetItemCount(54001), steel = ItemWrapper.GetItemCount(54002);
		// the forge's bond line, grey before the first star; the star's result tells it, and its popup opens (closed)
		string bond = GameData.GetFightTeamInfoByHeroIDendEquipIndex(Hero.id, index).Description;
		Assert.Contains("dasdas  \"[a4a4a4]" + bond + "[-]\"", Run("click " + Power + "info/yingxiongzhuangbei/zhuangbeifenye/2/biaoqian2/biaoqian2", "wait 1"));
		Assert.Contains("tishi  \"" + bond + "\"", Run("click " + Power + "UI_EquipForge/zhuzhao/duanzhao_button/" + index, "wait 3"));
		Run("click UI Root/UI_SuccessDialog/guanbi", "wait 1");
		Assert.Contains("gonghuiming  \"" + bond + "\"", GameHarness.WaitFor("UI_Relationship"));
		Run("click UI Root/UI_Relationship/duan/guanbi", "wait 1");
		Assert.Equal((1, ore - 2), (Sword.Star, ItemWrapper.GetItemCount(54001)));
		int diamonds = EquipWrapper.GetEquipLvupData(info.LvLimit).NeedGold + GameData.GetEquipRecastInfo(info.EvoResult).Cost_P[1];
		string recast = Run("click " + Power + "info/yingxiongzhuangbei/cz_an/cz_but", "wait 1", "click UI Root/UI_Recast/anniu/biaoqian2/biaoqian2");
		if (PlayerData.Diamond < diamonds)
		{
			Assert.Contains(Text("UI_ConfirmDialog", "insufficientDiamon"), recast);
			Run("click UI Curtain/UI_ConfirmDialogModel1/cancel_btn/cancel", "click UI Root/UI_Recast/guanbi");
		}
		else
		{
			Run("click " + Ok, "wait 4");
			Assert.Equal((born, steel + 2), (Sword.id, ItemWrapper.GetItemCount(54002)));
		}
		Run("click " + Power + "info/guanbi");
		Back();
	}

	// the equipment list: a hero's row with its weapon opens its power-up
	[Fact]
	public void G_EquipmentListOpensAHerosPowerUp()
	{
		Home("1402");
		Assert.Contains("e_icon  <equip_" + Sword.id + ">", Run("wait 1"));
		Assert.Contains("hero_name  \"" + PlayerData.NickName + GameData.GetLocalText("UI_EquipPowerUp", "equipOf") + "\"", Run("click UI Root/UI_Equipment/items/ScrollView/" + Hero.id, "wait 2"));
		Run("click " + Power + "info/guanbi", "wait 1");
		AtHome("UI Root/UI_Equipment/back/back_btn");
	}

	// the collection: a tag's set with its heroes; a medal bought for its gold is worn
	[Fact]
	public void H_CollectionSellsAMedal()
	{
		Home("1403");
		Assert.Contains("mingzi_lbl  \"Town guard\"", Run("click UI Root/UI_HeroCollectMain/items/ScrollView/101", "wait 1"));
		Run("click UI Root/UI_HeroCollectInfo/shuxing/jiangpai/0/icon", "wait 1");
		int coins = PlayerData.Coin;
		Run("click UI Root/UI_HeroCollectPro/tanchunag/0/btn/b", "wait 2");
		Assert.Equal((coins - 500, 1), (PlayerData.Coin, PlayerData.GetTagMedalInfo(101).ActiveIndex[0]));
		Run("click UI Root/UI_HeroCollectPro/grayObj", "click UI Root/UI_HeroCollectInfo/back");
		AtHome("UI Root/UI_HeroCollectMain/anniu/fanhui/liaolifanhui");
	}

	// a hero still to collect: its preview with its skills, and their preview, where a skill touched hits its target
	[Fact]
	public void I_PreviewOfAHeroToCollect()
	{
		Home("1401");
		Assert.Contains("jinengmingcheng  \"Finisher\"", Run("click " + List + "hero/items/ScrollView/10004", "wait 2"));
		string preview = Run("click UI Root/UI_HeroPreview/anniu/huoqutujing_button/jnyl", "wait 2");
		Assert.Contains("skillname  \"Guard\"", preview);
		Assert.Contains("jinengtubiao  <" + GameData.FindResInfo(SkillWrapper.FindSkillInfo(HeroWrapper.FindHeroInfo(10004).Skill1[0]).LookID).Icon_2D[1] + ">", preview);
		Assert.Contains("jinengtubiao  <" + GameData.FindResInfo(SkillWrapper.FindSkillInfo(HeroWrapper.FindHeroInfo(10004).NAtk0).LookID).Icon_2D[1] + ">", preview);
		Assert.DoesNotContain("goblin_icon", preview);
		// a skill touched twice while the panels slide away plays once, and its panels come back
		Transform bar = GameObject.Find("UI Root/UI_HeroSkillPreview/jinengtubiao").transform;
		Vector3 place = bar.localPosition;
		GameHarness.Run("click UI Root/UI_HeroSkillPreview/jinengtubiao/jineng1/jinengbg", "click UI Root/UI_HeroSkillPreview/jinengtubiao/jineng1/jinengbg", "wait 10");
		Assert.Equal(place, bar.localPosition);
		Assert.Contains("Label1  \"-100\"", GameHarness.Run("click UI Root/UI_HeroSkillPreview/jinengtubiao/jineng2/jinengbg", "wait 0.6", "tree", "wait 1"));
		Run("click UI Root/UI_HeroSkillPreview/fanhui/liaolifanhui", "wait 1", "click UI Root/UI_HeroPreview/anniu/fanhui/liaolifanhui", "wait 1");
		AtHome(List + "back/back_btn");
	}

	// gems: a closed slot opened for jade (its button named by the equipment's index), a gem set from the backpack,
	// raised with two more, taken off to the backpack
	[Fact]
	public void J_GemsOpenSetRiseAndComeOff()
	{
		const string Gem = Power + "UI_EquipGem/info/";
		ToPowerUp(UI_EquipGem.GetResName(), () => UIManager.GetEquipGem().InitData(UI_EquipPowerUp.m_EquipIndex));
		int index = Sword.index, jade = PlayerData.Jade;
		System.Func<int> slot = () => EquipWrapper.GetPlayerEquipByIndex(index).Slot;
		Run("click " + Gem + "xiangqian_button/" + index);
		Until(() => slot() == 0);
		Assert.Equal(jade - 50, PlayerData.Jade);
		Run("click " + Gem + "xiangqian_button/" + index, "wait 1", "click UI Root/UI_BackpackList/items/53101");
		Until(() => slot() == 53101);
		Assert.Equal(3, ItemWrapper.GetItemCount(53101));
		UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_EquipGem.GetResName(), () => UIManager.GetEquipGem().InitData(index)));
		Run("wait 1", "click " + Gem + "shengji_button/shengji", "wait 1", "click UI Root/UI_GemLevelUp/hecheng_button/hecheng");
		Until(() => slot() == 53102);
		Assert.Equal(1, ItemWrapper.GetItemCount(53101));
		Run("click UI Root/UI_PubsItem/grayObj", "wait 1", "click UI Root/UI_GemLevelUp/close", "click " + Gem + "bachu_button/bachu");
		Until(() => slot() == 0);
		Assert.Equal(1, ItemWrapper.GetItemCount(53102));
		Run("click " + Power + "info/guanbi", "wait 1");
		Back();
	}

	// arousal: three arouse stones draw the weapon's four potentials; kept, they are the equipment's
	[Fact]
	public void K_ArousalDrawsPotentialsKeptOnTheEquipment()
	{
		const string Dialog = "UI Root/UI_ArouseDialog/";
		ToPowerUp(UI_EquipArouse.GetResName(), () => UIManager.GetEquipArouse().initData(UI_EquipPowerUp.m_EquipIndex));
		int[] pool = (int[])(Sword.PotentialPool ?? new int[4]).Clone();
		int stones = ItemWrapper.GetItemCount(55003);
		Run("click " + Power + "UI_EquipArouse/info/btn/arouse_btn", "wait 1", "click " + Dialog + "arouseone/arouseone_btn");
		Until(() => PlayerData.ActiveInfo != null);
		int[] drawn = PlayerData.ActiveInfo;
		Assert.Equal(stones - 3, ItemWrapper.GetItemCount(55003));
		Run("click " + Dialog + "arouseten/arouseten_btn");
		Until(() => PlayerData.ActiveInfo == null);
		Assert.Equal(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(pool, (v, i) => v + drawn[i])), Sword.PotentialPool);
		// the dialog shows the kept potentials times the weapon's ratios
		tbl_EquipInfo info = EquipWrapper.FindEquipInfo(Sword.id);
		float[] ratios = { info.PotentialRatio1, info.PotentialRatio2, info.PotentialRatio3, info.PotentialRatio4 };
		string shown = Run();
		for (int i = 0; i < 4; i++)
			Assert.Contains("value  \"+" + (int)(Sword.PotentialPool[i] * ratios[i]) + "\"", shown);
		// and so does the arousal page, filled anew
		UIManager.GetEquipArouse().initData(UI_EquipPowerUp.m_EquipIndex);
		shown = Run();
		for (int i = 0; i < 4; i++)
			Assert.Contains("value" + i + "  \"" + (int)(Sword.PotentialPool[i] * ratios[i]) + "\"", shown);
		Run("click " + Dialog + "close", "click " + Power + "info/guanbi", "wait 1");
		Back();
	}

	// the morph ranks from the star panel: a rank for its crystals, the next without them the client's message
	[Fact]
	public void L_MorphRankForItsCrystalsElseTheMessage()
	{
		const string Trans = "UI Root/UI_Transformation/shengjielan/qianghua_button/kaishiqianghua";
		ToPage("item");
		Run("click " + Page + "info/btn/et/green_btn", "wait 2", "click UI Root/UI_StarPanel/tujian/renwutujian", "wait 2");
		int rank = Hero.SuperClass, crystals = ItemWrapper.GetItemCount(54010);
		Run("click " + Trans);
		Until(() => Hero.SuperClass > rank);
		Assert.Equal((rank + 1, crystals - 2 * (rank + 1)), (Hero.SuperClass, ItemWrapper.GetItemCount(54010)));
		Assert.Contains(Text("UI_Transformation", "LackItem"), Run("click " + Trans));
		if (!Run("click UI Root/UI_Transformation/back", "wait 1", "click UI Root/UI_StarPanel/fanhui_button/fanhui", "wait 2").Contains("UI_MainUI"))
			Back();
	}

	// the ring fed two polishes (20 exp each), as the chooser hands them: its first level takes 20, the second's 40 is
	// not reached, so the preview shows one level
	[Fact]
	public void N_RingPreviewShowsTheLevelsItsExpReaches()
	{
		ToPage("item2");
		Run("click " + Page + "UI_HeroEquip/yingxiongzhuangbei/zhuangbei/2/zhuangbei_wuqi");
		Run("click UI Root/UI_EquipDetail/zhuangbeixiangxi/zhangbeoianniu/quqianghua", "wait 2");
		NTM_Equipment ring = EquipWrapper.GetHeroEquipByType(Hero.id, 2);
		UI_EquipLevelUp up = UIManager.GetEquipLevelUP();
		up.m_ExpItems = new List<int> { 56201, 56201 };
		up.RefreshEddExp();
		Assert.Contains("qianghauhou  \"" + (ring.level + 1) + "/" + EquipWrapper.FindEquipInfo(ring.id).LvLimit + "\"", Run());
		Run("click " + Power + "info/guanbi", "wait 1");
		Back();
	}

	// upanishads: a hero's badge books, from its badges (the items' screens); its set worn, a book's reward is taken
	[Fact]
	public void M_UpanishadsRewardOnceItsBadgesAreWorn()
	{
		const string Change = "UI Root/UI_ChangeBadge/";
		Home("1504");
		Run("click UI Root/UI_BadgeHeros/heros/" + Hero.id, "wait 1", "click UI Root/UI_HeroBadgeInfo/youce/icon/Badge0/jiahao", "wait 1", "click " + Change + "item/Badge0");
		Until(() => Hero.Badge[1][0] > 0);
		Assert.Contains("1401", Run("click " + Change + "aylb_btn/btn1", "wait 1"));
		int diamonds = PlayerData.Diamond;
		Run("click UI Root/UI_HeroUpanishads/huadongtiao/ScrollView/1401/jainglianniu/jiangli_btn");
		Until(() => PlayerData.Diamond > diamonds);
		Assert.Equal((diamonds + 20, true), (PlayerData.Diamond, PlayerData.GetFlagByKeyAndId(124, 1401)));
		Run("click UI Root/UI_MissionDialog/get/get_btn", "click UI Root/UI_HeroUpanishads/bg/guanbi", "click " + Change + "btn/kjxz_w", "wait 1", "click " + Ok);
		Until(() => Hero.Badge[1][0] == 0);
		Run("click " + Change + "back/back_btn", "click UI Root/UI_HeroBadgeInfo/fanhui/liaolifanhui");
		AtHome("UI Root/UI_BadgeHeros/back");
	}
}
