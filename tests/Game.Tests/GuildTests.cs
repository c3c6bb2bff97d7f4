using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

// Guilds and their stages, each job from the town's main screen with the Player's commands and back to it, in the order
// they are written (each goes on with the guild the one before left); the other members are second clients of the
// server stand-in.
[Collection("Game jobs")]
[TestCaseOrderer("GuildTests+WrittenOrder", "Game.Tests")]
public class GuildTests
{
	public class WrittenOrder : ITestCaseOrderer
	{
		public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> cases) where T : ITestCase => cases.OrderBy(c => c.TestMethod.Method.ToRuntimeMethod().MetadataToken);
	}

	const string Union = "UI Root/UI_UnionMain/", Dialog = "UI Curtain/UI_ConfirmDialogModel1/ok_btn/ok";

	// another player, as a second client plays it: its account signs in and enters its character, made the first time
	class Other
	{
		readonly HttpClient m_Client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(HttpConfig.ZoneSvrUrl) };

		public Other(string name)
		{
			Post("/login/login", "userid=" + name);
			PELVATIA_GetPlayer mine = GameJson.ToObject<PELVATIA_GetPlayer>(Post("/game/startgame/getmyplayers"));
			Post(mine.data.Length > 0 ? "/game/startgame/initplayer" : "/game/startgame/newplayer", mine.data.Length > 0 ? "pid=" + mine.data[0].pid : "name=" + name + "&type=1");
		}

		public string Post(string path, string form = "") =>
			m_Client.PostAsync(path, new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result;
		public int Rt(string path, string form = "") => GameJson.ToObject<PELVATIA_Common>(Post(path, form)).rt;
	}

	static string Run(params string[] commands) { GameHarness.Run(commands); return GameHarness.Run("wait 1", "tree"); }
	static string Text(string file, string key) => "\"" + GameData.GetLocalText(file, key) + "\"";

	// the town's main screen: reached from the server choice with a new character where the game is not there yet
	static void ToMainScreen()
	{
		GameHarness.ToServerChoice();
		if (GameHarness.Run("tree").Contains("UI_MainUI")) return;
		const string Create = "UI Root/UI_CreateCharacter2/";
		GameHarness.Run("click UI Root/UI_QQLogin/kaishi/kaishimaoxiang_button/kaishi");
		GameHarness.WaitFor("icon_skip");
		GameHarness.Run("click " + Create + "tiaoguo/icon_skip", "click " + Create + "xuanzuyingxiong/renwuanniu3/anniu2", "wait 3",
			"click " + Create + "yixuanze/wanjiamingzi/name", "input " + Create + "yixuanze/wanjiamingzi/name Guilder", "click " + Create + "yixuanze/kaishimaoxiang_button/anniu1i");
		Assert.Contains("UI_MainUI", GameHarness.WaitFor("UI_MainUI", 300));
	}

	static string OpenGuild() => Run("click UI Root/UI_MainUI/bottom/bottom1/2001/obj_btn", "wait 1");
	static void Back() => Assert.Contains("UI_MainUI", Run("click " + Union + "fanhui/btn_fanhui", "wait 2"));

	// join: another player's guild, free to join, is in the list (a closed one shows closed); joining it shows its guild screen
	// with its chairman
	[Fact]
	public void AGuildIsJoinedFromTheList()
	{
		ToMainScreen();
		Other bear = new Other("Bear");
		bear.Post("/game/guild/createguild", "guild_name=Bears&guild_icon=&join_type=0&min_lev=1");
		new Other("Owl").Post("/game/guild/createguild", "guild_name=Owls&guild_icon=&join_type=2&min_lev=1");
		string list = OpenGuild();
		string owls = Regex.Match(list, "name_lbl  \"Owls\"(\n {10}.*)*").Value;
		Assert.Contains("power_tag_lbl  " + Text("UI_CreateUnion", "Forbidden"), owls);
		Assert.DoesNotContain("quqianghua", owls);
		string row = Regex.Match(list, "(Guild\\d+)\n *name_lbl  \"Bears\"").Groups[1].Value;
		string joined = Run("click UI Root/UI_UnionRecommend/items/ScrollView/" + row + "/zhangbeoianniu/quqianghua", "wait 2");
		Assert.Contains("gonghuiming_lbl  \"Bears\"", joined);
		Assert.Contains("name_lbl  \"Bear\"", joined);
		Back();
	}

	// the game's guild stage hours (9:00 to midnight of its server's day): outside them the stage map is opened by the
	// calls its buttons make
	static bool StageHours => GlobalTools.GetDayHour(PlayerData.SystemTime) >= 9;

	static void ToStages()
	{
		GameHarness.Run("click UI Root/UI_MainUI/bottom/flex/flex_btn");
		GameHarness.WaitFor("map_01");
		Assert.Contains("fubenming_wenzi  \"Goblin den\"", Run("click worldmap/map_01/GuildStage", "wait 2"));
	}

	static void Leave(string screen)
	{
		Run("click UI Root/" + screen + "/back", "wait 1", "click UI Root/UI_WorldMap/fanhui/liaolifanhui");
		Assert.Contains("UI_MainUI", GameHarness.WaitFor("UI_MainUI"));
	}

	// a stage opened by the player, a member, and fought from the world map's guild place: its sub-stage, with a hero put
	// in the guild team, is cleared, the fight's damage on the end screen; its detail closes to the map, as the fight ends;
	// cleared within its bonus time (the map's "Bonus ends in"), its bonus comes to each member by mail, taken there
	[Fact]
	public void AStageIsFought()
	{
		ToMainScreen();
		ToStages();
		// the stages' rules popup ("?"): its title
		Run("click UI Root/UI_GuildBattle/gonghui/des_btn");
		Assert.Contains("jingjiecaipui_wenzi  \"Guild stages\"", GameHarness.WaitFor("UI_GameIntroduction"));
		Run("click UI Root/UI_GameIntroduction/guanbi");
		if (StageHours) Run("click UI Root/UI_GuildBattle/fuben/ScrollView/item0/kaiqifuben/cancel_btn");
		else UI_GuildBattle.OpenGuildStage(600100);
		Assert.Contains("sycs  \"Tries left: 3\"", GameHarness.WaitFor("UI_UnionBattleMap"));
		// a stage's detail closed: the map alone (not the stages list over it)
		const string Map = "UI Root/UI_UnionBattleMap/";
		Run("click " + Map + "secondPanel/UI_BattleChooseLv2_New/map/600101");
		GameHarness.WaitFor("chuji_button2");
		string map = Run("wait 2", "click UI Curtain/UI_BattleChooseLv3/guanbi", "wait 1");
		Assert.DoesNotContain("UI_BattleChooseLv3", map);
		Assert.DoesNotContain("UI_GuildBattle", map);
		Run("click " + Map + "secondPanel/UI_BattleChooseLv2_New/map/600101", "wait 2",
			"click UI Curtain/UI_Formation_Hero/zhengxiing/touchPanel/1/jiahao", "wait 1",
			"click UI Curtain/UI_Formation_Hero/UI_HeroFormation/fang/xingxi/ScrollView/" + HeroWrapper.GetHeroByIndex(1).id, "wait 1",
			"click UI Curtain/UI_BattleChooseLv3/gonghui/chuji/chuji_button2");
		Assert.Contains("shsz  \"420\"", GameHarness.WaitFor("shsz", 120));
		Assert.Equal(3, UI_GuildBattle.GetStageState(6001).stage_state);
		// back from the fight on the map, whose back opens the stages list
		Run("click UI Root/UI_UnionBattleEnd/jixumaoxian/zhizuoyici");
		Assert.Contains("sycs  \"Tries left: 2\"", GameHarness.WaitFor("sycs"));
		Run("click " + Map + "fanhui/btn_fanhui");
		GameHarness.WaitFor("UI_GuildBattle");
		Leave("UI_GuildBattle");
		int coins = ItemWrapper.GetItemCount(50010), bonus = GameData.GetGuildStageByID(600100).RapidClearanceLoot[1];
		Run("click UI Root/UI_MainUI/playerInfo/1701/obj_btn", "wait 1");
		string mail = Run("click UI Root/UI_MailBox/mail/mail_list/ScrollView/" + PlayerData.MailList.Last(m => m.MailType == 7).Id);
		Assert.Contains("title  \"" + GameData.GetMailInfo(7).Theme + "\"", mail);
		Assert.Contains("num  \"" + bonus + "\"", mail);
		Run("click UI Root/UI_ReadMail/readmail/withattachment/get/get_btn", "wait 1", "click UI Root/UI_MailBox/mail/back");
		Assert.Equal(coins + bonus, ItemWrapper.GetItemCount(50010));
	}

	// the stage's ranks (the calls of the stage map's and the stage's buttons): damage, with its first reward taken, the
	// fastest clearances, the sub-stage's best fights
	[Fact]
	public void TheStagesRanksAreShown()
	{
		ToMainScreen();
		UI_GuildDamageRankList.OpenGuildDamageRanklist(600100);
		Assert.Contains("zuanshi_wenzi2  \"420\"", Run("wait 1"));
		int diamonds = PlayerData.Diamond;
		Run("click UI Curtain/UI_GuildDamageRankList/chongwu/chongwu4", "wait 1", "click UI Curtain/UI_GuildDamageRankList/wodepaiming/zhuangbei1/zhuangbei4_icon", "wait 1");
		Assert.Equal(diamonds + 200, PlayerData.Diamond);
		Run("click UI Root/UI_MissionDialog/get/get_btn", "click UI Curtain/UI_GuildDamageRankList/back");
		UI_GuildPassTimeRankList.OpenGuildPassTimeRankList(600100);
		Assert.Contains("gonghuiming  \"Bears\"", Run("wait 1"));
		Run("click UI Curtain/UI_GuildPassTimeRankList/back");
		UI_GuildPlayerKillDamageList.OpenGuildPlayerDamageRankList(600101);
		Assert.Contains("tongguanshijian_shuzi  \"420\"", Run("wait 1"));
		Assert.Contains("UI_MainUI", Run("click UI Curtain/UI_GuildPlayerKillDamageList/back"));
	}

	// create: leaving the guild brings the list; with the diamonds of the price in hand, a name already taken gives the
	// client's message; a new one founds the guild for the price, with its emblem chosen, the player its chairman
	[Fact]
	public void AGuildIsCreatedWhereItsNameIsFree()
	{
		ToMainScreen();
		const string Create = "UI Root/UI_CreateUnion/", Icon = "UI Root/UI_SetUnionIcon/";
		OpenGuild();
		Assert.Contains("UI_UnionRecommend", Run("click " + Union + "gonghui_but/cancel_btn", "wait 1", "click " + Dialog, "wait 2"));
		Assert.True(PlayerData.Diamond >= UI_CreateUnion.CreateUnionCost);
		Run("click UI Root/UI_UnionRecommend/tag/Tag1/anniu", "wait 1", "click " + Create + "content/ok_btn", "wait 1");
		// the emblems' row drawn larger, the frames' as the backgrounds'
		Assert.Equal(Vector3.one * 1.8f, GameObject.Find(Icon + "myfriend3/items/ScrollView/22").transform.localScale);
		Assert.Equal(Vector3.one, GameObject.Find(Icon + "myfriend2/items/ScrollView/11").transform.localScale);
		Run("click " + Icon + "myfriend/items/ScrollView/2", "click " + Icon + "myfriend2/items/ScrollView/11", "click " + Icon + "myfriend3/items/ScrollView/22",
			"click " + Icon + "chuangjian_icon/search_btn");
		Run("click " + Create + "content/disframe1", "input " + Create + "content/disframe1 Bears", "click " + Create + "chuangjian_icon/search_btn");
		Assert.Contains(Text("UI_CreateUnionConfirm", "NeedANewName"), Run("click UI Root/UI_CreateUnionConfirm/but/ok_btn"));
		// the minimum level takes the digits typed
		Assert.Contains("dengji_lbl  \"1\"", Run("click UI Root/UI_CreateUnionConfirm/but/cancel_btn", "input " + Create + "content/disframe1 Wolves", "input " + Create + "content/disframe2 a1",
			"click " + Create + "chuangjian_icon/search_btn", "tree"));
		int diamonds = PlayerData.Diamond;
		string guild = Run("click UI Root/UI_CreateUnionConfirm/but/ok_btn", "wait 1");
		Assert.Contains("gonghuiming_lbl  \"Wolves\"", guild);
		Assert.Contains("zhiwei_lbl  " + Text("UI_UnionMain", "ChairMan"), guild);
		Assert.Equal("badge_bg2|badge_frame1|badge_sign2", PlayerData.GuildInfo.GuildIcon);
		Assert.Equal(diamonds - UI_CreateUnion.CreateUnionCost, PlayerData.Diamond);
		Back();
	}

	// donate: the smaller diamond gift gives its dragon coins and the guild its experience and activity
	[Fact]
	public void ADonationRaisesTheGuild()
	{
		ToMainScreen();
		OpenGuild();
		int diamonds = PlayerData.Diamond, coins = ItemWrapper.GetItemCount(50010);
		string guild = Run("click " + Union + "gonghui_but/ok_btn", "wait 1", "click UI Root/UI_UnionDonate/result/item2/item1_bg", "click UI Root/UI_UnionDonate/stone/stone_btn", "wait 1");
		Assert.Contains("exp  \"20/100\"", guild);
		Assert.Contains("jinglongbi_shuzi  \"" + (coins + 20) + "\"", guild);
		Assert.Contains("jrjx_sz  \"1/1\"", guild);
		Assert.Equal(diamonds - 20, PlayerData.Diamond);
		Back();
		Assert.Contains(Text("UI_UnionMain", "LabelActiveValue").Replace("{0}", "20"), OpenGuild());
		Back();
	}

	// the notice and the settings: the chairman's notice shows on the guild screen; the guild then takes applications
	[Fact]
	public void TheNoticeAndTheSettingsAreSaved()
	{
		ToMainScreen();
		OpenGuild();
		Run("click " + Union + "fanhui/gonghuiguanli_btn", "wait 1", "click UI Root/UI_UnionManage/but/item2/ok_btn", "wait 1");
		string guild = Run("click UI Root/UI_UnionSetNotice/content/bg2", "input UI Root/UI_UnionSetNotice/content/bg2 Welcome!", "click UI Root/UI_UnionSetNotice/ok_btn/ok", "wait 1");
		Assert.Contains("gonggao_lbl  \"Welcome!\"", guild);
		Run("click UI Root/UI_UnionManage/but/item3/ok_btn", "wait 1", "click UI Root/UI_UnionSet/content/item1/arrow_bg", "click UI Root/UI_UnionSet/ok_btn", "wait 1");
		Assert.Equal((int)UnionJoinType.Limit, PlayerData.GuildInfo.JoinType);
		Assert.Contains("\"Welcome!\"", new Other("Cub").Post("/game/guild/findguild", "guild_name=Wolves"));
		Run("click UI Root/UI_UnionManage/back");
		Back();
	}

	// an application: the chairman takes it, the new member is made an elite on the member's card
	[Fact]
	public void AnApplicationIsTakenAndTheMemberMadeAnElite()
	{
		ToMainScreen();
		Other cub = new Other("Cub2");
		Assert.Equal(0, cub.Rt("/game/guild/applyguild", "guild_id=" + PlayerData.GuildInfo.GuildId));
		OpenGuild();
		Run("click " + Union + "fanhui/gonghuiguanli_btn", "wait 1", "click UI Root/UI_UnionManage/but/item/ok_btn", "wait 1");
		Run("click UI Root/UI_UnionApply/items/ScrollView/Player0/but/ok_btn", "wait 1", "click UI Root/UI_UnionApply/close", "wait 1", "click UI Root/UI_UnionManage/back");
		string member = Run("click " + Union + "items/ScrollView/Player1", "wait 1");
		Assert.Contains("name_lbl  \"Cub2\"", member);
		string button = GameData.GetLocalText("UI_GuildHeroTip", "BtnLabel3");
		Assert.Contains("zhiwei_lbl  " + Text("UI_UnionMain", "Elite"), Run("click UI Root/UI_GuildHeroTip/but/btn3/" + button, "wait 1", "click " + Dialog, "wait 2"));
		Back();
	}

	// the log: the founding of the guild, by day
	[Fact]
	public void TheLogTellsTheGuildsDays()
	{
		ToMainScreen();
		OpenGuild();
		string log = Run("click " + Union + "tag/myfriend1/anniu", "wait 1");
		Assert.Contains("\"" + string.Format(GameData.GetGuildLogDesByType(10), PlayerData.NickName, "Wolves") + "\"", log);
		Run("click UI Root/UI_GuildLog/close");
		Back();
	}

	// the hall: the guild's own town; its shop with the guild's goods; a skill learnt there with the guild's points and saved
	[Fact]
	public void ASkillIsLearntInTheHall()
	{
		ToMainScreen();
		OpenGuild();
		Run("click " + Union + "ghdt/ghdt");
		Assert.Contains("title  \"Wolves hall\"", GameHarness.WaitFor("UI_UnionHall"));
		// the member walks in the guild's town, once
		Assert.Single(Regex.Matches(Run("wait 1"), "Name  \"Cub2\""));
		// the shop building: the guild shop, every good priced in guild coins; its back to the hall
		string shop = Run("click UI Root/UI_UnionHall/xiamian/obj5/shangdian", "wait 2");
		Assert.Contains("shenmishangdian  \"Guild shop\"", shop);
		Assert.Equal(PlayerData.ShopInfo[(int)ShopTypeInfo.Guild].ShopItems.Length, Regex.Matches(shop, "costname  " + Text("UI_Shop", "DragonGold")).Count);
		Assert.Contains("UI_UnionHall", Run("click UI Root/UI_Shop/fanhui/liaolifanhui", "wait 2"));
		Run("click UI Root/UI_UnionHall/xiamian/obj6/jineng", "wait 1");
		string skills = Run("click UI Root/UI_GuildSkill/skills/skill(Clone)", "click UI Root/UI_GuildSkill/save_btn", "wait 1");
		Assert.Contains("point  \"0/1\"", skills);
		Assert.Equal(1, UI_GuildSkill.s_GuildSkillLv[1]);
		Run("click UI Root/UI_GuildSkill/back");
		GameHarness.WaitFor("btn_fanhui");
		LeaveHall();
	}

	// the hall left for the guild screen in the town the player came from, then the main screen
	static void LeaveHall()
	{
		Run("click UI Root/UI_UnionHall/fanhui/btn_fanhui", "wait 1", "click " + Dialog);
		Assert.Contains("UI_UnionMain", GameHarness.WaitFor("gonghuiming_lbl"));
		Back();
	}

	// a stage's drop: the chairman opens the guild's first stage and clears it, the skill learnt in the hall (Sharp blades)
	// cast on the team at the fight's start; its drop is handed by the chairman to a member who asked for it, then is in
	// the hand-out log of the guild stages' screen
	[Fact]
	public void AStagesDropIsHandedOutAndLogged()
	{
		ToMainScreen();
		ToStages();
		// an elite may not open a stage (UI_GuildBattle), the chairman may
		Other cub = new Other("Cub2");
		Assert.Equal(8, cub.Rt("/game/guild/openguildstage", "stage_id=600100"));
		if (StageHours) Run("click UI Root/UI_GuildBattle/fuben/ScrollView/item0/kaiqifuben/cancel_btn");
		else UI_GuildBattle.OpenGuildStage(600100);
		Assert.Contains("sycs  \"Tries left: 3\"", GameHarness.WaitFor("UI_UnionBattleMap"));
		Run("click UI Root/UI_UnionBattleMap/secondPanel/UI_BattleChooseLv2_New/map/600101", "wait 2", "click UI Curtain/UI_BattleChooseLv3/gonghui/chuji/chuji_button2");
		Assert.Contains("shsz  \"420\"", GameHarness.WaitFor("shsz", 120));
		Assert.Contains(BattleMain.BattleMembers[0].CurBuffs, b => b.SkillID == 1 && b.EffectInfo.EffectParam[0] == (int)ObjectMods.OBJECT_MOD_ATK);
		Run("click UI Root/UI_UnionBattleEnd/jixumaoxian/zhizuoyici");
		GameHarness.WaitFor("sycs");
		// the drop asked for by the member, then by the player from the stage map's rewards: second in its queue, the two
		// askers on its page
		const string Drop = "UI Curtain/UI_ItemRewardList/items/ScrollView/0/";
		cub.Post("/game/guild/applyitem", "stage_id=600100&item_id=50010");
		Assert.Contains("shenqing_shuzi  \"" + string.Format(GameData.GetLocalText("UI_ItemRewardList", "ApplyNum"), 1, 1), Run("click UI Root/UI_UnionBattleMap/thirdPanel/onekeyget/yellow_btn", "wait 1"));
		Assert.Contains("shenqing_shuzi  \"" + GameData.GetLocalText("UI_ItemRewardList", "SelfApplyIndex") + "2\"", Run("click " + Drop + "shenqing/cance_btn", "wait 1"));
		string askers = Run("click " + Drop + "xiangqing/xiangqing_btn", "wait 1");
		int cubAt = askers.IndexOf("name_lbl  \"Cub2\""), mine = askers.IndexOf("name_lbl  \"" + PlayerData.NickName + "\"");
		Assert.True(cubAt > 0 && mine > cubAt, askers);
		Run("click UI Curtain/UI_PlayerRewardList/back", "click UI Curtain/UI_ItemRewardList/back");
		Run("click UI Root/UI_UnionBattleMap/fanhui/btn_fanhui");
		GameHarness.WaitFor("UI_GuildBattle");
		Leave("UI_GuildBattle");
		OpenGuild();
		Run("click " + Union + "fanhui/gonghuiguanli_btn", "wait 1", "click UI Root/UI_UnionManage/but/item4/ok_btn", "wait 1");
		Assert.Contains("wupinmingcheng  \"2" + GameData.GetLocalText("UI_GuildRewardItemByHand", "HavePlayer") + "\"", Run("wait 1"));
		// the members to hand it to: its askers first, in the order they asked, numbered so
		Run("click UI Root/UI_GuildRewardItemByHand/zlpfp/items/ScrollView/item(Clone)/xiangqing/xiangqing_btn");
		Assert.Matches("\n +0\n( .*\n)*? +paiming  \"1\"\n +name_lbl  \"Cub2\"\n( .*\n)*? +name_lbl  \"" + PlayerData.NickName + "\"", Run("wait 1"));
		Run("click UI Root/UI_GuildRewardItemByHand/fph/items1/ScrollView/0/xiangqing/xiangqing_btn", "wait 1", "click " + Dialog, "wait 1");
		Assert.DoesNotContain("UI_GuildRewardItemByHand", Run("click UI Root/UI_UnionManage/back"));
		Back();
		ToStages();
		Assert.Contains("level_lbl  \"Cub2", Run("click UI Root/UI_GuildBattle/gonghui/fenpei", "wait 1"));
		Run("click UI Root/UI_UnionItemRewardLog/close", "wait 1");
		Leave("UI_GuildBattle");
		Assert.Contains("\"50010\":1", cub.Post("/game/guild/getsendlog"));
	}

	// the guild war (its entry is the war gate of the guild's town, walked into by a touch on it): the chairman signs the
	// guild up with its activity; a team is sent to another point of the war map (no screen of the game opens the
	// dispatch yet: by its own class)
	[Fact]
	public void TheGuildSignsUpForTheWarAndATeamIsDispatched()
	{
		ToMainScreen();
		OpenGuild();
		Run("click " + Union + "ghdt/ghdt");
		GameHarness.WaitFor("Battle2");
		// the hall's stage button (once the hall has set itself up) walks the player through the guild stages' gate, to their
		// screen (touched again until the walk has begun); back in the hall from there
		GameHarness.WaitFor(" hall\"");
		string stages = "";
		for (int i = 0; i < 3 && !stages.Contains("UI_GuildBattle"); i++)
		{
			GameHarness.Run("wait 1", "click UI Root/UI_UnionHall/youbian/obj3/fuben");
			stages = GameHarness.WaitFor("UI_GuildBattle", 30);
		}
		Assert.Contains("UI_GuildBattle", stages);
		GameHarness.Run("click UI Root/UI_GuildBattle/back");
		Assert.Contains("UI_UnionHall", GameHarness.WaitFor(" hall\""));
		// a touch on another member walking the town, as he stands clear of the player's own figure, opens their card
		for (int i = 0; i < 120 && !SocialTests.Clear(GameObject.Find("Character/OtherPlayers/Archer")); i++)
			FrameLoop.Run(1f);
		Assert.Contains("name_lbl  \"Cub2\"", Run("click Character/OtherPlayers/Archer"));
		Run("click UI Root/UI_EchoChromeAddFriend/guanbi");
		// a touch on the gate (where it shows past the other players walking the town) walks the player into it, to the war's screen
		GameHarness.Run("click Scene/Portals/Battle2");
		Assert.Contains("ref_btn", GameHarness.WaitFor("ref_btn", 15f));
		Assert.DoesNotContain("bhbs", Run("click UI Root/UI_GuildWar/bhbs/ref_btn", "wait 1"));
		UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(new List<string> { "GuildWar/UI_GuildWarDispatch" }, () => UIManager.GetGuildWarDispatch().InitUI(0, HeroWrapper.GetHeroByIndex(1).id)));
		Assert.Contains("UI_GuildWarDispatch", Run("wait 1"));
		Assert.DoesNotContain("UI_GuildWarDispatch", Run("click UI Root/UI_GuildWarDispatch/apply/apply_btn", "wait 1"));
		Assert.Contains("UI_UnionMain", Run("click UI Root/UI_GuildWar/fanhui/liaolifanhui", "wait 1"));
		Assert.Contains("UI_UnionHall", Run("click " + Union + "fanhui/btn_fanhui", "wait 1"));
		// back in the hall, the town's main screen with it: the gate, touched again, opens the war's screen again
		GameHarness.Run("click Scene/Portals/Battle2");
		Assert.Contains("UI_GuildWar", GameHarness.WaitFor("UI_GuildWar", 15f));
		Assert.Contains("UI_UnionMain", Run("click UI Root/UI_GuildWar/fanhui/liaolifanhui", "wait 1"));
		Assert.Contains("UI_UnionHall", Run("click " + Union + "fanhui/btn_fanhui", "wait 1"));
		LeaveHall();
	}

	// the guild town left by the world map: back from the war gate's screen and the guild's, the town's main screen shows in
	// the guild town; its map's Town plays the passage story through and brings the town
	[Fact]
	public void TheGuildTownIsLeftByTheWorldMap()
	{
		ToMainScreen();
		OpenGuild();
		Run("click " + Union + "ghdt/ghdt");
		GameHarness.WaitFor(" hall\"");
		GameHarness.Run("click Scene/Portals/Battle2");
		GameHarness.WaitFor("ref_btn", 15f);
		Run("click UI Root/UI_GuildWar/fanhui/liaolifanhui", "wait 1", "click " + Union + "fanhui/btn_fanhui", "wait 1", "click UI Root/UI_MainUI/bottom/flex/flex_btn");
		GameHarness.WaitFor("map_01");
		GameHarness.Run("click worldmap/map_01/LV_Town01");
		string town = GameHarness.WaitFor("\nLV_Town01\n");
		Assert.Contains("\nLV_Town01\n", town);
		Assert.Contains("UI_MainUI", town);
		Assert.False(Story_Ctrl.InStory());
	}

	// the client's reading of a stage's state: an opened stage (as OpenGuildStage marks it) shows and opens its current
	// sub-stage and its dungeon
	[Fact]
	public void AnOpenedStageIsOpenToFight()
	{
		List<NTM_GetGuildStage> saved = UI_GuildBattle.s_StageStateList;
		UI_GuildBattle.s_StageStateList = new List<NTM_GetGuildStage> { new NTM_GetGuildStage { stage_id = 600100, stage_state = (int)EGuildStageState.eGS_OPENED, sub_stage_id = 600101, hp_list = new NTM_GuildStageState[0] } };
		try
		{
			Assert.True(UI_GuildBattle.GuildStageIsOpen(600101));
			Assert.True(UI_GuildBattle.GuildStageIsShow(600101));
			Assert.False(UI_GuildBattle.GuildStageIsShow(600102));
			Assert.True(StageWrapper.CheckGuildDungeonIsOpen(6001, false));
		}
		finally
		{
			UI_GuildBattle.s_StageStateList = saved;
		}
	}
}
