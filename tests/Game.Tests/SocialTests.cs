using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

// Mail, friends, chat, notices, rank lists, the player's own page, settings and sharing: each from the main screen
// with the Player's commands, back to the main screen at its end; the other players are second clients of the server.
// They run in the order of their names: the mail's diamonds pay for the change of name on the player's page.
[Collection("Game jobs")]
[TestCaseOrderer("SocialTests+ByName", "Game.Tests")]
public class SocialTests
{
	public class ByName : ITestCaseOrderer
	{
		public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase => testCases.OrderBy(t => t.TestMethod.Method.Name);
	}

	const string Main = "UI Root/UI_MainUI/";

	// frames until the screen shows one of the texts
	static string WaitForAny(params string[] texts)
	{
		string tree = GameHarness.Run("tree");
		for (int i = 0; i < 60 && !Array.Exists(texts, tree.Contains); i++)
		{
			FrameLoop.Run(0.5f);
			tree = GameHarness.Run("tree");
		}
		return tree;
	}

	// the town's main screen, from the server choice of the start: a new character (class, name), the opening story and
	// its battle, then the town
	static string MainScreen()
	{
		const string Create = "UI Root/UI_CreateCharacter2/";
		GameHarness.ToServerChoice();
		if (!WaitForAny("UI_MainUI", "\"Local\"").Contains("UI_MainUI"))
		{
			GameHarness.Run("click UI Root/UI_QQLogin/kaishi/kaishimaoxiang_button/kaishi");
			if (WaitForAny("icon_skip", "UI_MainUI").Contains("icon_skip"))
				GameHarness.Run("click " + Create + "tiaoguo/icon_skip", "click " + Create + "xuanzuyingxiong/renwuanniu3/anniu2", "wait 3",
					"click " + Create + "yixuanze/wanjiamingzi/name", "input " + Create + "yixuanze/wanjiamingzi/name Hero17",
					"click " + Create + "yixuanze/kaishimaoxiang_button/anniu1i");
		}
		Assert.Contains("UI_MainUI", WaitForAny("UI_MainUI"));
		return GameHarness.Run("wait 2", "tree");
	}

	// another player on the server, as a second client makes one: its account signs in and creates its character (an archer,
	// or the class given)
	internal class Other
	{
		readonly HttpClient m_Client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(HttpConfig.ZoneSvrUrl) };
		public readonly int Pid;

		public Other(string name, int type = 1)
		{
			Post("/login/login", "userid=" + name);
			Pid = GameJson.ToObject<PELVATIA_InitPlayer>(Post("/game/startgame/newplayer", "name=" + name + "&type=" + type)).pid;
		}

		public string Post(string path, string form) =>
			m_Client.PostAsync(path, new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result;

		// the priest called with the soul stones a new player has, and chosen for the head (its index)
		public int Priest()
		{
			int index = int.Parse(System.Text.RegularExpressions.Regex.Match(Post("/game/hero/herocall", "id=10002"), "\"index\":(\\d+),\"id\":10002").Groups[1].Value);
			Post("/game/town/seticon", "index=" + index);
			return index;
		}
	}

	static string Text(string file, string key) => "\"" + GameData.GetLocalText(file, key) + "\"";

	// whether a button of the main screen (its name in the tree) shows its red point
	static bool RedPoint(string tree, string button) =>
		System.Text.RegularExpressions.Regex.IsMatch(tree, "\n( *)" + button + "( .*)?\n(\\1 +.*\n)*?\\1 +tipPoint  <red_point>");

	// the stamina poll, as the game sends it every six minutes and on coming back to the foreground; the tree after its reply
	static string Poll()
	{
		bool done = false;
		UIManager.GetCoroutineHost().StartCoroutine(Town_SceneCtrl.UpdatePower(() => done = true));
		for (int i = 0; i < 50 && !done; i++)
			GameHarness.Run("wait 0.1");
		return GameHarness.Run("wait 2", "tree");
	}

	// mail: the welcome mail (the main screen's mail button shows its red point) is read and its gold and diamonds taken; the
	// mail and the red point are gone then
	[Fact]
	public void MailItemsAreTaken()
	{
		Assert.True(RedPoint(MainScreen(), "1701"));
		int coin = PlayerData.Coin, diamond = PlayerData.Diamond;
		GameHarness.Run("click " + Main + "playerInfo/1701/obj_btn", "wait 2");
		Assert.Contains("theme  \"Welcome\"", GameHarness.Run("tree"));
		string mail = GameHarness.Run("click UI Root/UI_MailBox/mail/mail_list/ScrollView/" + PlayerData.MailList[0].Id, "wait 2", "tree");
		Assert.Contains("num  \"1000\"", mail);
		GameHarness.Run("click UI Root/UI_ReadMail/readmail/withattachment/get/get_btn", "wait 2");
		Assert.Equal(coin + 1000, PlayerData.Coin);
		Assert.Equal(diamond + 100, PlayerData.Diamond);
		Assert.DoesNotContain("theme  \"Welcome\"", GameHarness.Run("tree"));
		GameHarness.Run("click UI Root/UI_MailBox/mail/back", "wait 1");
		Assert.Contains("UI_MainUI", GameHarness.Run("tree"));
		Assert.False(RedPoint(GameHarness.Run("wait 2", "tree"), "1701"));
	}

	// friends: an empty id is refused on the search screen; the other player's id finds them (with the head they chose,
	// their guild on their page), a request goes to them, they accept it, and they are on the friend list, where they get
	// a gift of stamina
	[Fact]
	public void FriendFoundByIdAddedAndGifted()
	{
		MainScreen();
		Other other = new Other("Friend17");
		other.Priest();
		other.Post("/game/guild/createguild", "guild_name=Friend17s&guild_icon=1&join_type=0&min_lev=1");
		const string Friend = "UI Root/UI_Friend/", Search = "UI Root/UI_SearchId/search/";
		GameHarness.Run("click " + Main + "playerInfo/1702/obj_btn", "wait 2", "click " + Friend + "uicom/tag/BtnType1/anniu", "wait 2",
			"click " + Friend + "uicom/refresh_and_search/green_btn", "wait 1");
		Assert.Contains(Text("UI_SearchId", "playerIdNotNull"), GameHarness.Run("click " + Search + "search_btn/search_btn", "tree"));
		GameHarness.Run("wait 3", "click " + Search + "search_dialog/name", "input " + Search + "search_dialog/name " + other.Pid,
			"click " + Search + "search_btn/search_btn", "wait 1");
		string found = GameHarness.Run("tree");
		Assert.Contains("haoyouID_lbl  \"ID: " + other.Pid + "\"", found);
		// their card as others see it: the head they chose, their guild
		Assert.Contains("icon  <hero_10002>", found);
		GameHarness.Run("click " + Friend + "items/ScrollView/Item0/get/get_btn", "wait 1");
		Assert.Contains("\"id\":" + PlayerData.PID + ",", other.Post("/game/friend/getapplylist", ""));
		other.Post("/game/friend/replyfriend", "id=" + PlayerData.PID + "&result=1");
		// their gift to the player leaves the player's own gift to them to give
		other.Post("/game/friend/friendgift", "id=" + PlayerData.PID);

		string friends = GameHarness.Run("click " + Friend + "uicom/tag/BtnType0/anniu", "wait 1", "click " + Friend + "back/back_btn", "wait 1",
			"click " + Main + "playerInfo/1702/obj_btn", "wait 2", "tree");
		Assert.Contains("name_lbl  \"Friend17\"", friends);
		Assert.Contains("friend_number_lbl  \"1/", friends);
		Assert.DoesNotContain(Text("UI_Friend", "alreadySend"), friends);
		GameHarness.Run("click " + Friend + "items/ScrollView/Item0/get/get_btn", "wait 1");
		Assert.Contains("\"GiftCount\":1", other.Post("/game/friend/getfriend", ""));
		string page = GameHarness.Run("click " + Friend + "items/ScrollView/Item0/iconInfo/icon", "wait 3", "tree");
		Assert.Contains("wanjiamingzi_wenzi  \"Friend17\"", page);
		Assert.Contains("touxiang_icon  <hero_10002>", page);
		Assert.Contains("gonghuiming_weizi  \"Friend17s\"", page);
		string kk = GameHarness.Run("click UI Root/UI_FriendInfo/fanhui/fanhui", "wait 3", "click " + Friend + "yoaqing_btn/but_hua", "wait 2", "tree");
		Assert.Contains("jlu_lbl  " + string.Format(Text("UI_InviteKKFriend", "rewardTitle"), 1), kk);
		GameHarness.Run("click UI Root/UI_InviteKKFriend/bg/close", "wait 1");
		GameHarness.Run("click " + Friend + "back/back_btn", "wait 1");
		Assert.Contains("UI_MainUI", GameHarness.Run("tree"));

		// a third player's request and the friend's stamina light the friends' red point on the main screen at the stamina
		// poll; the stamina taken and the request declined, it goes
		new Other("Fan17").Post("/game/friend/applyfriend", "id=" + PlayerData.PID);
		Assert.True(RedPoint(Poll(), "1702"));
		GameHarness.Run("click " + Main + "playerInfo/1702/obj_btn", "wait 2", "click " + Friend + "uicom/tag/BtnType0/anniu", "wait 1",
			"click " + Friend + "uicom/onekeyget/green_btn", "wait 1", "click " + Friend + "uicom/tag/BtnType2/anniu", "wait 2",
			"click " + Friend + "items/ScrollView/Item0/go/yellow1_btn", "wait 1", "click " + Friend + "back/back_btn", "wait 2");
		Assert.False(RedPoint(GameHarness.Run("tree"), "1702"));
	}

	// chat: an empty line is refused; a line sent (the world's first) shows and reaches the other player; the world
	// channel shows what another player said; the private channel without a partner asks for one
	[Fact]
	public void ChatLinesSentAndSeen()
	{
		MainScreen();
		Other other = new Other("Talker17");
		const string Chat = Main + "UI_Chat/liaotian/";
		Assert.Contains(Text("UI_Chat", "NeedContent"), GameHarness.Run("click " + Main + "UI_Chat/flex/btn_notice_flex", "wait 2", "click " + Chat + "shijie/send_btn", "tree"));
		string sent = GameHarness.Run("wait 3", "input " + Chat + "shurulan/disframe Hello", "click " + Chat + "shijie/send_btn", "wait 1", "tree");
		Assert.Contains("content  \"Hello\"", sent);
		other.Post("/game/chat/worldchat", "content=Hi there");
		// the chat's next fetch brings the other's lines, not the player's own again
		string hi = GameHarness.Run("wait 62", "tree");
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(hi, "content  \"Hello\""));
		string row = System.Text.RegularExpressions.Regex.Match(hi, "\n *(\\d+)\n(?:.*\n){4} *content  \"Hi there\"").Groups[1].Value;
		Assert.Contains("name_lbl  \"Talker17\"", GameHarness.Run("click " + Chat + "items_list/ScrollView/" + row + "/touxiangshijian/icon", "wait 2", "tree"));
		GameHarness.Run("click UI Root/UI_AddFriendsDialog/guanbi", "wait 1");
		Assert.Contains("\"Content\":\"Hello\"", other.Post("/game/chat/getchat", "firstlogin=1"));
		GameHarness.Run("click " + Chat + "guild1/anniu", "wait 1");
		Assert.Contains(Text("UI_Chat", "ChoosePrivate"), GameHarness.Run("tree"));
		GameHarness.Run("click " + Main + "UI_Chat/flex/btn_notice_flex2", "wait 1");
		Assert.DoesNotContain("btn_notice_flex2", GameHarness.Run("tree"));

		// the other's private line lights the chat's red point on the main screen at the stamina poll; read in the private
		// channel, it goes
		Assert.False(RedPoint(GameHarness.Run("tree"), "btn_notice_flex"));
		other.Post("/game/chat/privatechat", "id=" + PlayerData.PID + "&content=Anyone here");
		Assert.True(RedPoint(Poll(), "btn_notice_flex"));
		GameHarness.Run("click " + Main + "UI_Chat/flex/btn_notice_flex", "wait 2");
		Assert.Contains("content  \"Anyone here\"", GameHarness.Run("click " + Chat + "guild1/anniu", "wait 1", "tree"));
		Assert.False(RedPoint(GameHarness.Run("click " + Main + "UI_Chat/flex/btn_notice_flex2", "wait 2", "tree"), "btn_notice_flex"));
	}

	// notices: the marquee on the main screen, the server's announcement, and its notice with a gift of gold, taken once
	[Fact]
	public void NoticesShownAndGiftTaken()
	{
		MainScreen();
		Assert.Contains("content1_lbl  \"Welcome to the local server.\"", GameHarness.WaitFor("Welcome to the local server.", 70));
		const string Notice = "UI Root/UI_Notice/";
		Assert.Contains("content  \"Welcome to the local server. Have a good game.\"", GameHarness.Run("click " + Main + "top/1704/obj_btn", "wait 2", "tree"));
		int coin = PlayerData.Coin;
		Assert.Contains("gold  \"500\"", GameHarness.Run("click " + Notice + "btns/ScrollView/2", "wait 1", "tree"));
		Assert.Contains("num  \"X500\"", GameHarness.Run("click " + Notice + "btn/kown_btn", "wait 2", "tree"));
		Assert.Equal(coin + 500, PlayerData.Coin);
		Assert.DoesNotContain("kown_btn", GameHarness.Run("click UI Root/UI_MissionDialog/get/get_btn", "wait 1", "tree"));
		// the events' page that the notice's closing opens the first time is closed too, and the new hero it brings (by its
		// shade, which does not keep it from coming again)
		GameHarness.Run("click " + Notice + "back", "wait 1", "click UI Root/UI_BigEvent/X", "wait 1", "click UI Root/UI_NewHero/grayObj", "wait 1");
		Assert.DoesNotContain("UI_BigEvent", GameHarness.Run("tree"));
		Assert.Contains("UI_MainUI", GameHarness.Run("tree"));
	}

	// rank lists: the team power list puts the stronger player first, with the head they chose; their row's card shows
	// their guild
	[Fact]
	public void RankListStrongestFirst()
	{
		MainScreen();
		Other other = new Other("Strong17");
		other.Post("/game/town/synchronous", "fightpoint=99999&totalfightpoint=99999");
		// the head they chose (the priest), their guild
		other.Priest();
		other.Post("/game/guild/createguild", "guild_name=Strong17s&guild_icon=1&join_type=0&min_lev=1");
		string ranks = GameHarness.Run("click " + Main + "top/1703/obj_btn", "wait 3", "tree");
		int strong = ranks.IndexOf("gonghuiming1  \"Strong17\""), mine = ranks.IndexOf("gonghuiming1  \"" + PlayerData.NickName + "\"");
		Assert.True(strong > 0 && mine > strong);
		Assert.Contains("tongguanshijian_shuzi  \"99999\"", ranks);
		Assert.Contains("<hero_10002>", ranks.Substring(strong, ranks.IndexOf("mingci_shuzi", strong) - strong));
		Assert.Contains("guild_lbl  \"Strong17s\"", GameHarness.Run("click UI Root/UI_RankList/items/ScrollView/0", "wait 2", "tree"));
		GameHarness.Run("click UI Root/UI_AddFriendsDialog/guanbi", "wait 1", "click UI Root/UI_RankList/guanbi", "wait 1");
		Assert.Contains("UI_MainUI", GameHarness.Run("tree"));
	}

	// rank lists: the plunder's list of exploits has the player on it, their own rank beside it; another player's card, of
	// one without a guild, says so
	[Fact]
	public void RankListOfExploitsHasThePlayer()
	{
		MainScreen();
		new Other("Lone17");
		GameHarness.Run("click " + Main + "top/1703/obj_btn", "wait 3");
		string ranks = GameHarness.Run("click UI Root/UI_RankList/items1/ScrollView/2/da/anniu", "wait 3", "tree");
		System.Text.RegularExpressions.Match foe = System.Text.RegularExpressions.Regex.Match(ranks, "\n *(\\d+)  \\[button\\]\n(?:.*\n){4} *gonghuiming1  \"Lone17\"");
		string card = GameHarness.Run("click UI Root/UI_RankList/items/ScrollView/" + foe.Groups[1].Value, "wait 2", "tree");
		Assert.Contains("name_lbl  \"Lone17\"", card);
		Assert.Contains("guild_lbl  " + Text("UI_AddFriendsDialog", "notInSociaty"), card);
		GameHarness.Run("click UI Root/UI_AddFriendsDialog/guanbi", "wait 1");
		Assert.Contains("gonghuiming1  \"" + PlayerData.NickName + "\"", ranks);
		Assert.DoesNotContain(Text("UI_RankList", "NotOnRank"), ranks);
		GameHarness.Run("click UI Root/UI_RankList/guanbi", "wait 1");
		Assert.Contains("UI_MainUI", GameHarness.Run("tree"));
	}

	// rank lists: with the guilds' category hidden (no function named), the others are listed and the team power list shows
	[Fact]
	public void RankListWithAHiddenCategoryOpens()
	{
		MainScreen();
		tbl_RankInfo guilds = GameData.GetRankInfoByBigID(5)[0];
		string name = guilds.FuncName;
		guilds.FuncName = null;
		try
		{
			string ranks = GameHarness.Run("click " + Main + "top/1703/obj_btn", "wait 3", "tree");
			Assert.Contains("gonghuiming1  \"" + PlayerData.NickName + "\"", ranks);
			Assert.DoesNotContain("\"Guilds\"", ranks);
			GameHarness.Run("click UI Root/UI_RankList/guanbi", "wait 1");
		}
		finally { guilds.FuncName = name; }
		Assert.Contains("UI_MainUI", GameHarness.Run("tree"));
	}

	// the stage's best team (from the stage's page on the world map): another player's win there shows their team
	[Fact]
	public void TopTeamOfAStageShown()
	{
		MainScreen();
		Other other = new Other("Top17");
		other.Post("/game/battle/pvebattlestart", "id=110101");
		other.Post("/game/battle/pvebattleresult", "result=3");
		const string Choose = "UI Root/UI_BattleChoose_New/";
		GameHarness.Run("click " + Main + "bottom/flex/flex_btn", "wait 3", "click worldmap/map_01/Forest", "wait 3",
			"click " + Choose + "secondPanel/UI_BattleChooseLv2_New/map/110101", "wait 3");
		string team = GameHarness.Run("click UI Curtain/UI_BattleChooseLv3/dwzh_zu/dwzh", "wait 2", "tree");
		Assert.Contains("tc_tip  \"" + string.Format(GameData.GetLocalText("UI_BattleChooseLv3", "RePlayName"), "Top17") + "\"", team);
		Assert.Contains("hero0", team);
		GameHarness.Run("click UI Curtain/UI_TopTeam/dzwh_tc/guanbi", "wait 1", "click UI Curtain/UI_BattleChooseLv3/guanbi", "wait 1",
			"click " + Choose + "fanhui/btn_fanhui", "wait 2", "click UI Root/UI_WorldMap/fanhui/liaolifanhui", "wait 2");
		Assert.Contains("UI_MainUI", GameHarness.Run("tree"));
	}

	// the coat of arms (the badge maker, from a hero's badges): a badge made for the maker's price in diamonds is shown and
	// joins the player's badges; its cover clicked, then back to the main screen
	[Fact]
	public void BadgeMadeAtTheCoatOfArms()
	{
		MainScreen();
		int diamond = PlayerData.Diamond, badges = PlayerData.Badges.Count, price = GameData.GetBadgeNpcInfoByID(PlayerData.NextBodgeNPC + 1).Cost[1];
		const string Coat = "UI Root/UI_CoatOfArm/";
		GameHarness.Run("click " + Main + "bottom/bottom1/1504/obj_btn", "wait 2", "click UI Root/UI_BadgeHeros/heros/" + HeroWrapper.GetHeroByIndex(1).id, "wait 2",
			"click UI Root/UI_HeroBadgeInfo/youce/btn/zzwz_btn", "wait 3");
		string made = GameHarness.Run("click " + Coat + "zhizuowenzhang/zhizuoshici", "wait 4", "tree");
		Assert.Equal((diamond - price, badges + 1), (PlayerData.Diamond, PlayerData.Badges.Count));
		Assert.Contains("qianghauhou  \"" + GameData.GetBadgeInfoByID(PlayerData.Badges[badges].id).Name + "\"", made);
		Assert.Contains("zhizuoshici", GameHarness.Run("click " + Coat + "grayObj", "wait 2", "tree"));
		// the ten at once offered after it, none of them free: ten times the next maker's price
		string ten = GameHarness.Run("click " + Coat + "yijianzhizuo/zhizuoshici/zhizuoshici", "wait 2", "tree");
		Assert.Contains(string.Format(GameData.GetLocalText("UI_CoatOfArm", "Des"), GameData.GetBadgeNpcInfoByID(PlayerData.NextBodgeNPC + 1).Cost[1] * 10), ten);
		GameHarness.Run("click UI Curtain/UI_ConfirmDialogModel3/cancel_btn/cancel", "wait 1");
		GameHarness.Run("click " + Coat + "fanhui/liaolifanhui", "wait 2", "click UI Root/UI_HeroBadgeInfo/fanhui/liaolifanhui", "wait 2", "click UI Root/UI_BadgeHeros/back", "wait 2");
		Assert.Contains("UI_MainUI", GameHarness.Run("tree"));
	}

	// the player's teams in the guild war (its entry is the guild town's war gate, walked into: here by the call the gate
	// makes): once another guild has signed up too, the war is in its preparation, and its button opens the teams; a
	// player without a guild joins one signed up for it, and leaves it at the end
	[Fact]
	public void MyTeamsInTheGuildWarsPreparation()
	{
		MainScreen();
		const string Union = "UI Root/UI_UnionMain/";
		bool joined = PlayerData.GuildInfo.GuildId == 0;
		if (joined)
		{
			SignedUp("Ally17");
			string row = System.Text.RegularExpressions.Regex.Match(GameHarness.Run("click " + Main + "bottom/bottom1/2001/obj_btn", "wait 1", "tree"), "(Guild\\d+)\n *name_lbl  \"Ally17s\"").Groups[1].Value;
			GameHarness.Run("click UI Root/UI_UnionRecommend/items/ScrollView/" + row + "/zhangbeoianniu/quqianghua", "wait 2", "click " + Union + "fanhui/btn_fanhui", "wait 2");
		}
		SignedUp("Foe17");
		GameHarness.Run("click " + Main + "bottom/bottom1/2001/obj_btn", "wait 1");
		UI_UnionHall.OpenGuildBattleUI();
		Assert.Contains("t8_lbl  \"Foe17s\"", GameHarness.Run("wait 1", "tree"));
		Assert.Contains("UI_MyTeams", GameHarness.Run("click UI Root/UI_GuildWar/bhbs/ref_btn", "wait 1", "tree"));
		Assert.DoesNotContain("UI_MyTeams", GameHarness.Run("click UI Root/UI_MyTeams/fanhui/liaolifanhui", "wait 1", "tree"));
		GameHarness.Run("click UI Root/UI_GuildWar/fanhui/liaolifanhui", "wait 1");
		if (joined)
			GameHarness.Run("click " + Union + "gonghui_but/cancel_btn", "wait 1", "click UI Curtain/UI_ConfirmDialogModel1/ok_btn/ok", "wait 2",
				"click UI Root/UI_UnionRecommend/fanhui/btn_fanhui", "wait 2");
		else
			GameHarness.Run("click " + Union + "fanhui/btn_fanhui", "wait 2");
		Assert.Contains("UI_MainUI", GameHarness.Run("tree"));
		Assert.Equal(joined, PlayerData.GuildInfo.GuildId == 0);
	}

	// another player's guild, free to join, signed up for the war with the activity of a donation of gold (its diamonds went to the founding)
	static void SignedUp(string name)
	{
		Other o = new Other(name);
		o.Post("/game/guild/createguild", "guild_name=" + name + "s&guild_icon=1&join_type=0&min_lev=1");
		o.Post("/game/guild/guilddonate", "donate_type=2");
		o.Post("/game/guild/signup", "");
	}

	// settings: the lower picture quality chosen is kept in the saved settings, as the game reads them at its start
	[Fact]
	public void SettingsKeepTheQualityChosen()
	{
		MainScreen();
		const string Setting = "UI Root/UI_GameSetting/";
		GameHarness.Run("click " + Main + "top/1705/obj_btn", "wait 2");
		Assert.Contains(Text("UI_GameSetting", "Success"), GameHarness.Run("click " + Setting + "item2/arrow_bg", "tree"));
		GameHarness.Run("click " + Setting + "guanbi", "wait 1");
		Assert.DoesNotContain("UI_GameSetting", GameHarness.Run("tree"));
		GameSetting.SetGraphicsType(GraphicsTypeEnum.High, false);
		GameSetting.LoadAllCommon();
		Assert.Equal(GraphicsTypeEnum.Low, GameSetting.GraphicsType);
	}

	[Fact]
	public void PlayerPageHeadAndName()
	{
		MainScreen();
		if (PlayerData.Diamond < 100)
			MailItemsAreTaken();
		const string Page = "UI Root/UI_MyPlayerInfo/gerenxinxi/xingxikuang/shangbu/", Name = "UI Root/UI_ChangeNameConfirm/search/";
		GameHarness.Run("click " + Main + "playerInfo/iconInfo/icon_bg", "wait 3", "click " + Page + "shezhixingxiang/xiugainicheng", "wait 2");
		int hero = HeroWrapper.GetHeroByIndex(1).id;
		GameHarness.Run("click UI Root/UI_PlayerHead/items/ScrollView/" + hero, "click UI Root/UI_PlayerHead/qianghuabutton/anniulv", "wait 1");
		Assert.Equal(hero, PlayerData.Icon);
		// the name asked for before one is typed
		GameHarness.Run("click " + Page + "xiugainicheng/xiugainicheng", "wait 2");
		Assert.Contains("\"" + GameData.GetLocalText("UI_ChangeNameConfirm", "PleaseInputNewNickName") + "\"", GameHarness.Run("click " + Name + "search_btn/search_btn", "tree"));
		int diamonds = PlayerData.Diamond;
		GameHarness.Run("click " + Name + "search_dialog/name", "input " + Name + "search_dialog/name Renamed17", "click " + Name + "search_btn/search_btn", "wait 1");
		Assert.Contains("wanjiaming_wenzi  \"Renamed17\"", GameHarness.Run("tree"));
		Assert.Equal(diamonds - 100, PlayerData.Diamond);
		Assert.Contains("name_lbl  \"Renamed17\"", GameHarness.Run("click UI Root/UI_MyPlayerInfo/fanhui/back", "wait 2", "tree"));
		// there the game offers its shopping guide, once; closed, the new hero of the server's event follows (its name), closed
		string newHero = HeroWrapper.FindHeroInfo(int.Parse(UI_NewHero.s_Events[0].Icon)).Name;
		Assert.Contains("name  \"" + newHero + "\"", GameHarness.Run("click UI Root/UI_ShoppingGuide/back", "wait 2", "tree"));
		GameHarness.Run("click UI Root/UI_NewHero/close", "wait 1");
	}

	// sharing (no screen of the game opens it: through the game's own classes): the stage's share card shows the
	// player, the share button takes the picture (the game writes aaa.png) and the buttons come back; the friends to
	// share with come from the messenger service, whose pictures the sign-in stand-in answers blank
	[Fact]
	public void ShareCardPictureTaken()
	{
		MainScreen();
		System.IO.File.Delete("aaa.png");
		UIManager.ShowSharePve(12, 3456);
		string card = GameHarness.Run("wait 1", "tree");
		Assert.Contains("shuzi_lbl  \"12\"", card);
		Assert.Contains("mizi  \"" + PlayerData.NickName + "\"", card);
		GameHarness.Run("click UI Root/UI_SharePve/btn/but_hua", "wait 1");
		Assert.True(System.IO.File.Exists("aaa.png"));
		Assert.Contains("but_hua", GameHarness.Run("tree"));
		GameHarness.Run("click UI Root/UI_SharePve/back", "wait 1");
		UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ShareFriendSelect.GetResName(), () => UIManager.GetShareFriendSelect()));
		Assert.Contains("btn_4", GameHarness.Run("wait 2", "tree"));
		GameHarness.Run("click UI Root/UI_ShareFriendSelect/duan/guanbi", "wait 1");
		Assert.DoesNotContain("UI_Share", GameHarness.Run("tree"));
	}

	// a figure of the town stands clear where a touch at its centre reaches it: the first under the finger, and no townsman
	// behind it (the town's touch takes a townsman first)
	internal static bool Clear(GameObject figure)
	{
		if (figure == null) return false;
		Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(figure.transform.TransformPoint(figure.GetComponent<CapsuleCollider>().center)));
		return Physics.Raycast(ray, out RaycastHit hit) && hit.collider.gameObject == figure && !Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("NPC"));
	}

	// the stamina poll's hints: a friend's gift of stamina and requests of friendship, waiting, light them at the town's next
	// poll; here the town is entered anew as Town_Exit switches towns (as the world map's Town does from another town; here
	// from this one), which brings the players walking it anew: a warrior without a guild, touched as he stands clear, whose
	// card says so. Last of the class by its name but the next, which goes on in that town: the town entered sets the game's
	// clock back to the server's, which the marquee's next turn would wait out
	[Fact]
	public void WaitingFriendsLightTheHintsAndACardTellsNoGuild()
	{
		MainScreen();
		Other giver = new Other("Giver17");
		giver.Post("/game/friend/applyfriend", "id=" + PlayerData.PID);
		GameHarness.Run("click " + Main + "playerInfo/1702/obj_btn", "wait 2", "click UI Root/UI_Friend/uicom/tag/BtnType2/anniu", "wait 2",
			"click UI Root/UI_Friend/items/ScrollView/Item0/get/get_btn", "wait 1", "click UI Root/UI_Friend/back/back_btn", "wait 1");
		giver.Post("/game/friend/friendgift", "id=" + PlayerData.PID);
		foreach (string asker in new[] { "Asker17", "Asker18" })
			new Other(asker).Post("/game/friend/applyfriend", "id=" + PlayerData.PID);
		new Other("Walker17", 0);
		// the highest picture quality, where the town shows the most players (kept as it was after)
		GraphicsTypeEnum quality = GameSetting.GraphicsType;
		GameHarness.Run("click " + Main + "top/1705/obj_btn", "wait 2", "click UI Root/UI_GameSetting/item/arrow_bg", "click UI Root/UI_GameSetting/guanbi", "wait 1");
		Town_Exit.SwitchTown(1);
		GameHarness.Run("wait 3");
		GameHarness.WaitFor("UI_MainUI", 60);
		for (int i = 0; i < 120 && !Clear(GameObject.Find("Character/OtherPlayers/Warrior")); i++)
			FrameLoop.Run(1f);
		GameSetting.SetGraphicsType(quality, true);
		Assert.True(HeroWrapper.IsGetFriendPVEPower());
		Assert.True(HeroWrapper.IsHaveFriendApply());
		Assert.Contains("guild_lbl  " + Text("UI_AddFriendsDialog", "notInSociaty"), GameHarness.Run("click Character/OtherPlayers/Warrior", "wait 2", "tree"));
		GameHarness.Run("click UI Root/UI_AddFriendsDialog/guanbi", "wait 1");
		Assert.Contains("UI_MainUI", GameHarness.Run("tree"));
	}

	// a touch on a figure that stands beside a townsman opens the figure's card, not his talk (the town's touch takes a townsman
	// first, where the finger is on him): the warrior of the test before, walking the town, once he stops at a place, walks on
	// to stand a step aside from Dorin as the camera sees them
	[Fact]
	public void WalkerBesideATownsmanShowsHisCardOnATouch()
	{
		MainScreen();
		GameObject warrior = null;
		for (int i = 0; i < 300 && ((warrior = GameObject.Find("Character/OtherPlayers/Warrior")) == null || warrior.GetComponent<NavMeshAgent>().remainingDistance > 0.5f); i++)
			FrameLoop.Run(0.2f);
		warrior.GetComponent<NavMeshAgent>().SetDestination(GameObject.Find("Character/NPCRoot/NPC_Dorin").transform.position + Camera.main.transform.right * 1.2f);
		Assert.Contains("\"Walker17\"", GameHarness.Run("wait 2", "click Character/OtherPlayers/Warrior", "wait 2", "tree"));
		GameHarness.Run("click UI Root/UI_AddFriendsDialog/guanbi", "wait 1");
	}
}
