using System;
using System.Net;
using System.Net.Http;
using System.Text;
using UnityEngine;
using Xunit;

// Mail, friends, chat, notices, rank lists, the player's own page, settings and sharing: each from the main screen
// with the Player's commands, back to the main screen at its end; the other players are second clients of the server.
public class SocialTests
{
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

	// the town's main screen, from wherever the start has got to: the agreement, the sign-in, the server; a new
	// character is made through the game's own classes and set past the opening story (flag 6), as the server would
	// have it once the opening is played
	static string MainScreen()
	{
		GameHarness.Start();
		string tree = WaitForAny("UI_MainUI", "UI_UserTreaty", "huangse");
		if (tree.Contains("UI_UserTreaty"))
			tree = GameHarness.Run("click UI Root/UI_UserTreaty/zu1/arrow/arrow_bg", "click UI Root/UI_UserTreaty/zu2/arrow/arrow_bg", "click UI Root/UI_UserTreaty/ok/OK");
		if (!tree.Contains("UI_MainUI") && !WaitForAny("\"Local\"", "UI_MainUI").Contains("UI_MainUI"))
		{
			if (!GameHarness.Run("tree").Contains("\"Local\""))
				GameHarness.Run("click UI Root/UI_QQLogin/huangse");
			WaitForAny("\"Local\"");
			GameHarness.Run("click UI Root/UI_QQLogin/kaishi/kaishimaoxiang_button/kaishi");
			if (WaitForAny("UI_CreateCharacter2", "UI_MainUI").Contains("UI_CreateCharacter2"))
				UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(HttpCmd.CmdCreatePlayer("Hero17", 0, "", ""), delegate(HttpResult ret, string json)
				{
					int pid = GameJson.ToObject<PELVATIA_InitPlayer>(json).pid;
					UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(HttpCmd.CmdSetFlag(6), delegate(HttpResult r, string j) { UI_CreateCharacter.InitPlayer(pid); }));
				}));
		}
		tree = WaitForAny("UI_MainUI");
		Assert.Contains("UI_MainUI", tree);
		return GameHarness.Run("wait 2", "tree");
	}

	// another player on the server, as a second client makes one: its account signs in and creates its character
	class Other
	{
		readonly HttpClient m_Client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(HttpConfig.ZoneSvrUrl) };
		public readonly int Pid;

		public Other(string name)
		{
			Post("/login/login", "userid=" + name);
			Pid = GameJson.ToObject<PELVATIA_InitPlayer>(Post("/game/startgame/newplayer", "name=" + name + "&type=1")).pid;
		}

		public string Post(string path, string form) =>
			m_Client.PostAsync(path, new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result;
	}

	static string Text(string file, string key) => "\"" + GameData.GetLocalText(file, key) + "\"";

	// mail: the welcome mail is read and its gold and diamonds taken; the mail is gone then
	[Fact]
	public void MailItemsAreTaken()
	{
		MainScreen();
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
	}

	// friends: an empty id is refused on the search screen; the other player's id finds them, a request goes to them,
	// they accept it, and they are on the friend list, where they get a gift of stamina
	[Fact]
	public void FriendFoundByIdAddedAndGifted()
	{
		MainScreen();
		Other other = new Other("Friend17");
		const string Friend = "UI Root/UI_Friend/", Search = "UI Root/UI_SearchId/search/";
		GameHarness.Run("click " + Main + "playerInfo/1702/obj_btn", "wait 2", "click " + Friend + "uicom/tag/BtnType1/anniu", "wait 2",
			"click " + Friend + "uicom/refresh_and_search/green_btn", "wait 1");
		Assert.Contains(Text("UI_SearchId", "playerIdNotNull"), GameHarness.Run("click " + Search + "search_btn/search_btn", "tree"));
		GameHarness.Run("wait 3", "click " + Search + "search_dialog/name", "input " + Search + "search_dialog/name " + other.Pid,
			"click " + Search + "search_btn/search_btn", "wait 1");
		Assert.Contains("haoyouID_lbl  \"ID: " + other.Pid + "\"", GameHarness.Run("tree"));
		GameHarness.Run("click " + Friend + "items/ScrollView/Item0/get/get_btn", "wait 1");
		Assert.Contains("\"id\":" + PlayerData.PID + ",", other.Post("/game/friend/getapplylist", ""));
		other.Post("/game/friend/replyfriend", "id=" + PlayerData.PID + "&result=1");

		string friends = GameHarness.Run("click " + Friend + "uicom/tag/BtnType0/anniu", "wait 1", "click " + Friend + "back/back_btn", "wait 1",
			"click " + Main + "playerInfo/1702/obj_btn", "wait 2", "tree");
		Assert.Contains("name_lbl  \"Friend17\"", friends);
		Assert.Contains("friend_number_lbl  \"1/", friends);
		GameHarness.Run("click " + Friend + "items/ScrollView/Item0/get/get_btn", "wait 1");
		Assert.Contains("\"GiftCount\":1", other.Post("/game/friend/getfriend", ""));
		GameHarness.Run("click " + Friend + "back/back_btn", "wait 1");
		Assert.Contains("UI_MainUI", GameHarness.Run("tree"));
	}
}
