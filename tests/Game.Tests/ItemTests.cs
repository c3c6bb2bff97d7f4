using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rules the pet and badge screens rest on, through the game's own classes.
public class ItemRuleTests
{
	static string Pet(int id, int spirit) => "{\"ID\":" + id + ",\"Name\":\"p" + id + "\",\"SpiritID\":" + spirit + ",\"LookID\":" + id
		+ ",\"BirthSkill\":[],\"Unlockcondition\":[],\"PoolID\":[]}";

	// the pet list: the owned pets first, as owned (in sprite 1), those not called yet with their soul stones against
	// the call's cost (0), then the place of those to come
	[Fact]
	public void PetsOwnedAreListedAsOwned()
	{
		GameTestEnv.Start(("pet_att_info", "[" + Pet(40001, 52401) + "," + Pet(40002, 52402) + "]"),
			("hero_evo_cost", "[{\"ID\":40002,\"Star\":0,\"SpiritNum\":10}]"));
		PlayerData.Pets.Add(new NTM_Pet { index = 3, id = 40001 });
		ItemWrapper.SetItem(52402, 4);

		List<PetInfo> pets = HeroWrapper.GetPetInfoList();
		Assert.Equal(3, pets.Count);
		Assert.Equal(40001, pets[0].m_Tbl_Pet.ID);
		Assert.Equal(1, pets[0].m_IsInSprite);
		Assert.Equal(3, pets[0].m_NTM_Pet.index);
		Assert.Equal(40002, pets[1].m_Tbl_Pet.ID);
		Assert.Equal(0, pets[1].m_IsInSprite);
		Assert.Equal(0.4f, pets[1].m_SpriteRatio, 3);
		Assert.Null(pets[2].m_Tbl_Pet);
	}

	// a copy of a hidden template (the badge bag's, the set's icons) is shown beside it, under its own name
	[Fact]
	public void CopyOfAHiddenTemplateIsShown()
	{
		GameTestEnv.Start();
		GameObject parent = new GameObject("item");
		GameObject icon = new GameObject("icon");
		icon.transform.parent = parent.transform;
		icon.transform.localPosition = new Vector3(5, 6, 0);
		icon.SetActive(false);

		GameObject copy = NGuiHelper.CopyObj(icon, "Badge0");
		Assert.True(copy.activeSelf);
		Assert.False(icon.activeSelf);
		Assert.Equal("Badge0", copy.name);
		Assert.Same(parent.transform, copy.transform.parent);
		Assert.Equal(new Vector3(5, 6, 0), copy.transform.localPosition);
	}

	// a badge's level cost and the essence its levels give back: the column of its rank (0, 1, 4, 8, 13)
	[Fact]
	public void BadgeCostsFollowTheRank()
	{
		GameTestEnv.Start(("badge_lvup_info", "[{\"Lv\":2,\"Cost1\":[55028,2],\"Cost2\":[55028,3],\"Cost3\":[55028,4],\"Cost4\":[55028,5],"
			+ "\"Cost5\":[55028,6],\"Costtotal1\":[55028,2],\"Costtotal2\":[55028,3],\"Costtotal3\":[55028,4],\"Costtotal4\":[55028,5],\"Costtotal5\":[55028,6]}]"));
		Assert.Equal(new[] { 55028, 2 }, GameData.GetBadgeLevelUpCost(2, 0));
		Assert.Equal(new[] { 55028, 4 }, GameData.GetBadgeLevelUpCost(2, 4));
		Assert.Equal(new[] { 55028, 6 }, GameData.GetBadgeBack(2, 13));
		Assert.Equal(new int[2], GameData.GetBadgeLevelUpCost(3, 0));
	}
}

// The backpack, pets, combo skills and badges: each from the town's main screen with the Player's commands, back to the
// main screen at its end, on a character of the sign-in account (with the goods a new character starts with).
[Collection("Game jobs")]
public class ItemTests
{
	const string Main = "UI Root/UI_MainUI/";

	// frames until the screen shows one of the texts (at most 120 seconds of game time: the opening battle)
	static string WaitForAny(params string[] texts)
	{
		string tree = GameHarness.Run("tree");
		for (int i = 0; i < 240 && !Array.Exists(texts, tree.Contains); i++)
		{
			FrameLoop.Run(0.5f);
			tree = GameHarness.Run("tree");
		}
		return tree;
	}

	// the town's main screen: where the tests before left it, or from the server choice the sign-in account's
	// character, made through the creation screen and the opening battle when it has none
	static string MainScreen()
	{
		GameHarness.ToServerChoice();
		if (!WaitForAny("UI_MainUI", "\"Local\"").Contains("UI_MainUI"))
		{
			GameHarness.Run("click UI Root/UI_QQLogin/kaishi/kaishimaoxiang_button/kaishi");
			if (WaitForAny("icon_skip", "UI_MainUI").Contains("icon_skip"))
				GameHarness.Run("click UI Root/UI_CreateCharacter2/tiaoguo/icon_skip", "click UI Root/UI_CreateCharacter2/xuanzuyingxiong/renwuanniu3/anniu2",
					"wait 3", "click UI Root/UI_CreateCharacter2/yixuanze/wanjiamingzi/name", "input UI Root/UI_CreateCharacter2/yixuanze/wanjiamingzi/name Hero15",
					"click UI Root/UI_CreateCharacter2/yixuanze/kaishimaoxiang_button/anniu1i");
		}
		Assert.Contains("UI_MainUI", WaitForAny("bottom1"));
		return GameHarness.Run("wait 1", "tree");
	}

	static string Text(string file, string key) => "\"" + GameData.GetLocalText(file, key) + "\"";
	static int Count(int id) => ItemWrapper.GetItemCount(id);
	static string Run(params string[] commands) => GameHarness.Run(commands) + GameHarness.Run("wait 0.5", "tree");

	// frames until the server's reply has changed what is asked, or 20 seconds
	static void Until(Func<bool> done)
	{
		for (int i = 0; i < 200 && !done(); i++)
		{
			System.Threading.Thread.Sleep(10);
			FrameLoop.Run(0.1f);
		}
	}

	// the backpack: the usable items; a stamina potion used, a soul box opened for the warrior's soul stones; the goods
	// sold for their price
	[Fact]
	public void BackpackUsesOpensAndSells()
	{
		MainScreen();
		int potions = Count(57001), souls = Count(52001), junk = Count(56011), coins = PlayerData.Coin, power = PlayerData.PvEPower;
		GameHarness.Run("click " + Main + "bottom/bottom1/1501/obj_btn");
		string bag = WaitForAny("58001  [button]");
		Assert.Contains("57001  [button]", bag);
		Run("click UI Root/UI_BackpackList/items/57001");
		Until(() => Count(57001) == potions - 1);
		Assert.Equal(potions - 1, Count(57001));
		Assert.Equal(power + 6, PlayerData.PvEPower);
		// gold has no use: its detail opens, and nothing is spent
		Assert.Contains("UI_FoodLv3", Run("click UI Root/UI_BackpackList/items/50002"));
		Assert.Equal(coins, PlayerData.Coin);
		Run("click UI Root/UI_FoodLv3/foodLv3/back");

		Assert.Contains("52001  [button]", Run("click UI Root/UI_BackpackList/items/58001"));
		Run("click UI Root/UI_PlayerHead/qianghuabutton/anniulv");
		Assert.Contains("\"X10\"", GameHarness.WaitFor("\"X10\""));
		Assert.Equal(souls + 10, Count(52001));
		Assert.Equal(0, Count(58001));

		Run("click UI Root/UI_MissionDialog/get/get_btn", "click UI Root/UI_BackpackList/tab3");
		Assert.Contains(Text("UI_FoodLv3", "sell"), Run("click UI Root/UI_BackpackList/items/56011"));
		Assert.Contains("gold  \"150\"", Run("click UI Root/UI_FoodLv3/foodLv3/ok/ok_btn"));
		Run("click UI Root/UI_SellItem/max", "click UI Root/UI_SellItem/ok_btn");
		Until(() => Count(56011) == 0);
		Assert.Equal(0, Count(56011));
		Assert.Equal(coins + junk * 150, PlayerData.Coin);

		Assert.Contains("UI_MainUI", Run("click UI Root/UI_BackpackList/back"));
	}

	// pets: the Owl before the Fox is refused; the Fox called with its soul stones, then on guard, in the team's power;
	// its star-up asks for more soul stones than there are; its culture kept
	[Fact]
	public void PetIsCalledAndGuards()
	{
		MainScreen();
		int stones = Count(52401);
		GameHarness.Run("click " + Main + "bottom/bottom1/1502/obj_btn");
		GameHarness.Run("wait 3");
		WaitForAny("40002  [button]");
		Assert.Contains(Text("UI_Pet", "NotOpen"), Run("click UI Root/UI_Pet/info/items/ScrollView/40002"));
		Run("click UI Root/UI_Pet/info/items/ScrollView/40001", "click UI Curtain/UI_ConfirmDialogModel1/ok_btn/ok");
		Until(() => Count(52401) == stones - 10);
		Assert.Equal(stones - 10, Count(52401));
		Assert.Contains(PlayerData.Pets, p => p.id == 40001);

		Run("wait 2", "click UI Root/UI_PubsBg/bg/bg_FBarV", "wait 2");
		string detail = Run("click UI Root/UI_Pet/info/items/ScrollView/40001", "wait 2");
		Assert.Contains("name  \"Fox\"", detail);
		Assert.Contains(Text("UI_PetDetail", "soulStoneNotEnough"), Run("click UI Root/UI_PetDetail/info/btn/starup/shengxing_btn"));
		Run("click UI Root/UI_HeroGetPath/guanbi");
		int power = HeroWrapper.GetTeamCombatPower(false);
		Assert.Contains(Text("UI_PetDetail", "rest"), Run("click UI Root/UI_PetDetail/info/btn/et/green_btn"));
		Until(() => GameHarness.Run("tree").Contains("Fox" + GameData.GetLocalText("UI_PetDetail", "ProtectingYou")));
		Assert.Equal(HeroWrapper.GetPetByID(40001).index, PlayerData.PetLineup[0]);
		// on guard it fights: the team's power (the main screen's) gains its birth skill's, the Bite's 20
		Assert.Equal(1, HeroWrapper.GetPetByID(40001).OnBattle);
		Assert.Equal(power + 20, HeroWrapper.GetTeamCombatPower(false));
		// back to rest, so that the battles of the jobs after fight without it
		Run("click UI Root/UI_PetDetail/info/btn/et/yellow_btn");
		Until(() => GameHarness.Run("tree").Contains("Fox" + GameData.GetLocalText("UI_PetDetail", "GoRest")));
		Assert.Equal(0, PlayerData.PetLineup[0]);
		Assert.Equal(power, HeroWrapper.GetTeamCombatPower(false));

		// the change pressed before a name is typed: the field's prompt is not taken for one (the client's message), nothing paid
		int diamonds = PlayerData.Diamond;
		string name = HeroWrapper.GetPetByID(40001).Name;
		Assert.Contains(Text("UI_ChangeSkillName", "NeedNewName"), Run("click UI Root/UI_PetDetail/info/pet/changename/changename_btn", "wait 1",
			"click UI Root/UI_ChangeSkillName/changename/changename_btn/search_btn", "wait 1"));
		Assert.Equal((diamonds, name), (PlayerData.Diamond, HeroWrapper.GetPetByID(40001).Name));
		Run("click UI Root/UI_ChangeSkillName/changename/back");

		// a new name for its 100 diamonds
		Run("click UI Root/UI_PetDetail/info/pet/changename/changename_btn", "wait 1", "input UI Root/UI_ChangeSkillName/changename/changename_dialog/name_edit Sly",
			"click UI Root/UI_ChangeSkillName/changename/changename_btn/search_btn");
		Until(() => PlayerData.Diamond == diamonds - 100);
		Assert.Equal(diamonds - 100, PlayerData.Diamond);
		Assert.Equal("Sly", HeroWrapper.GetPetByID(40001).Name);

		// its culture: five pet foods for a draw of its potentials, kept
		int food = Count(56006);
		NTM_Pet fox = HeroWrapper.GetPetByID(40001);
		Run("click UI Root/UI_PetDetail/UI_PetPage/peiyang/genghuananiu/genghuan");
		Until(() => Count(56006) == food - 5);
		Assert.Equal(food - 5, Count(56006));
		Run("wait 1", "click UI Root/UI_PetDetail/UI_PetPage/quxiaobaocun/zhangbeoianniu/bc");
		Until(() => HeroWrapper.GetPetByID(40001) != fox);
		Assert.NotSame(fox, HeroWrapper.GetPetByID(40001));
		Assert.Equal(5, HeroWrapper.GetPetByID(40001).PotentialPool.Length);

		// its skill tab: the birth skill and the pool's, those locked with the star that opens them
		string skills = Run("click UI Root/UI_PetDetail/info/btn/rareup/item2/biaoqian2", "wait 2");
		Assert.Contains("jinengmingcheng  \"Guard\"", skills);
		Assert.Contains("\"" + string.Format(GameData.GetLocalText("UI_PetEvo", "ActStar"), 2) + "\"", skills);

		Run("click UI Root/UI_PetDetail/back/back_btn");
		Assert.Contains("UI_MainUI", Run("click UI Root/UI_Pet/back/back_btn"));
	}

	// combo skills: a hero with none to set; the locked one shows its condition; the other unlocked, ranked up with
	// its scrolls; a star up with too few scrolls is refused with its message; the rank reset
	[Fact]
	public void ComboSkillUnlockedAndRankedUp()
	{
		MainScreen();
		int scrolls = Count(53601);
		const string List = "UI Root/UI_ComboSkill/items/ScrollView/";
		GameHarness.Run("click " + Main + "bottom/bottom1/1503/obj_btn");
		GameHarness.Run("wait 3");
		WaitForAny("59002  [button]");
		// the team's combo skills: the hero has none to set yet
		GameHarness.Run("click UI Root/UI_ComboSkill/ok_btn/ok", "wait 3");
		Assert.Contains(Text("UI_ComboSkillSet", "NoComboSkill"), Run("click UI Root/UI_ComboSkillSet/items/ScrollView/" + HeroWrapper.GetHeroByIndex(1).id));
		GameHarness.Run("click UI Root/UI_ComboSkillSet/back/back_btn", "wait 3");
		WaitForAny("59002  [button]");
		Assert.Contains("\"Reach level 10.\"", Run("click " + List + "59002"));
		Run("click UI Root/UI_UnlockCondition/close", "click " + List + "59001");
		Until(() => SkillWrapper.GetComboSkillByID(59001) != null);
		Run("wait 1", "click UI Root/UI_ComboUnLock/sure/sure_btn");
		Assert.NotNull(SkillWrapper.GetComboSkillByID(59001));

		Assert.Contains("\"Twin strike\"", Run("click " + List + "59001"));
		Run("click UI Root/UI_ComboSkillInfo/zuoce/btn/0");
		Until(() => SkillWrapper.GetComboSkillByID(59001).Rare == 1);
		Assert.Contains("UI_ComboSkillUpConfirm", Run("wait 4"));
		Assert.Equal(1, SkillWrapper.GetComboSkillByID(59001).Rare);
		Assert.Equal(scrolls - 2, Count(53601));

		Run("click UI Root/UI_ComboSkillUpConfirm/guanbi", "click UI Root/UI_ComboSkillInfo/youce/zan/qieye1/jinhua");
		Assert.Contains(Text("UI_ComboSkillInfo", "notEnoughItem"), Run("click UI Root/UI_ComboSkillInfo/zuoce/btn/1"));
		Assert.Equal(0, SkillWrapper.GetComboSkillByID(59001).Star);

		// the rank reset for its diamonds, the scrolls of the rank given back
		int diamonds = PlayerData.Diamond;
		Run("click UI Root/UI_ComboSkillInfo/youce/btn/btn4", "wait 1", "click UI Root/UI_ComboSkillReset/hecheng_button/hecheng");
		Until(() => SkillWrapper.GetComboSkillByID(59001).Rare == 0);
		Assert.Equal(diamonds - 20, PlayerData.Diamond);
		Assert.Equal(scrolls, Count(53601));

		Run("click UI Root/UI_ComboSkillInfo/youce/close");
		Assert.Contains("UI_MainUI", Run("click UI Root/UI_ComboSkill/back/back_btn"));
	}

	// badges: a hero's empty slot; a badge worn from the bag, a second of its kind refused; levelled up with badge
	// essence until there is too little; the other melted
	[Fact]
	public void BadgeWornAndLevelledUp()
	{
		MainScreen();
		const string Info = "UI Root/UI_HeroBadgeInfo/";
		NTM_Hero hero = HeroWrapper.GetHeroByIndex(1);
		GameHarness.Run("click " + Main + "bottom/bottom1/1504/obj_btn");
		WaitForAny(hero.id + "  [button]");
		GameHarness.Run("click UI Root/UI_BadgeHeros/heros/" + hero.id);
		WaitForAny("Badge0  [button]");
		Assert.Contains(Text("UI_HeroBadgeInfo", "nobadge"), Run("click " + Info + "youce/icon/Badge0"));

		Assert.Contains("Badge1  [button]", Run("click " + Info + "youce/icon/Badge0/jiahao"));
		Run("click UI Root/UI_ChangeBadge/item/Badge0");
		Until(() => HeroWrapper.GetHeroByIndex(1).Badge[1][0] > 0);
		NTM_Badge badge = SkillWrapper.GetBadgeByIndex(HeroWrapper.GetHeroByIndex(1).Badge[1][0]);
		Assert.Equal(71001, badge.id);
		Assert.Contains(Text("UI_HeroBadgeInfo", "cantup2"), Run("click UI Root/UI_ChangeBadge/item/Badge1"));
		Assert.Equal(0, HeroWrapper.GetHeroByIndex(1).Badge[1][1]);

		Run("click UI Root/UI_ChangeBadge/back/back_btn", "click " + Info + "youce/icon/Badge0");
		int essence = Count(55028), level = badge.level;
		Run("click " + Info + "zuoce/shengjijiemian/shengji_btn/genghuan");
		Until(() => SkillWrapper.GetBadgeByIndex(badge.index).level == level + 1);
		Assert.Equal(level + 1, SkillWrapper.GetBadgeByIndex(badge.index).level);
		Assert.Equal(essence - 2, Count(55028));
		string refused = "";
		for (int i = 0; i < 5 && !refused.Contains(Text("UI_HeroBadgeInfo", "itemnotenought")); i++)
		{
			int before = Count(55028);
			refused = Run("click " + Info + "zuoce/shengjijiemian/shengji_btn/genghuan");
			Until(() => Count(55028) < before || refused.Contains(Text("UI_HeroBadgeInfo", "itemnotenought")));
		}
		Assert.Contains(Text("UI_HeroBadgeInfo", "itemnotenought"), refused);
		// its detail, as the badge slots' screens open it: its attributes at its level, its description
		badge = SkillWrapper.GetBadgeByIndex(badge.index);
		float[] attrs = SkillWrapper.GetBadgeAttrByIDLvBreak(badge.id, badge.level, badge.Break);
		UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_EquipDetail.GetResName(), () => UIManager.CreateUIEquipDetailUI().BadgeInitData(badge.index)));
		string detail = Run("wait 1");
		Assert.Contains("jichushuxing  \"Attack and health\"", detail);
		Assert.Contains("fumoshuxingming  \"ATK" + (int)attrs[0] + "\\nHP" + (int)attrs[1] + "\"", detail);
		Run("click UI Root/UI_EquipDetail/zhuangbeixiangxi/guanbi");

		// a badge of the bag melted (a new one gives nothing back)
		int badges = PlayerData.Badges.Count;
		Run("click " + Info + "youce/anniu/btn1n", "wait 1", "click UI Curtain/UI_MeltBadge/huadongtiao/ScrollView/0", "click UI Curtain/UI_MeltBadge/btn/btn4");
		Until(() => PlayerData.Badges.Count == badges - 1);
		Assert.Equal(badges - 1, PlayerData.Badges.Count);
		Run("click UI Root/UI_MissionDialog/get/get_btn");

		// the badges taken off again, so that the battles of the jobs after fight without them
		Run("click " + Info + "youce/btn/btn4", "wait 1", "click UI Root/UI_ChangeBadge/btn/kjxz_w", "wait 1", "click UI Curtain/UI_ConfirmDialogModel1/ok_btn/ok");
		Until(() => HeroWrapper.GetHeroByIndex(1).Badge[1][0] == 0);
		Assert.Equal(0, HeroWrapper.GetHeroByIndex(1).Badge[1][0]);
		Run("click UI Root/UI_ChangeBadge/back/back_btn", "click " + Info + "fanhui/liaolifanhui");
		Assert.Contains("UI_MainUI", Run("click UI Root/UI_BadgeHeros/back"));
	}
}
