using UnityEngine;
using Xunit;

[Collection("Game 2 account")]
public class AccountTests
{
	const string Register = "UI Root/UI_GameRegister/zucezhanghao/";
	const string Login = "UI Root/UI_GameLogin/denglujiemian/";
	const string Create = "UI Root/UI_CreateCharacter2/";

	// frames until the screen shows what is asked (the tree printed) with no loading screen over it, or 30 seconds of game time
	static string WaitUntil(System.Func<string, bool> done)
	{
		string tree = GameHarness.Run("tree");
		for (int i = 0; i < 60 && (!done(tree) || tree.Contains("UI_Loading")); i++)
		{
			FrameLoop.Run(0.5f);
			tree = GameHarness.Run("tree");
		}
		return tree;
	}
	static string WaitForAny(params string[] texts) => WaitUntil(tree => System.Array.Exists(texts, tree.Contains));

	// the game's own login screen: no button leads to it from the start, so it is opened as its register screen's back
	// button opens it; from there on, the Player's commands
	static void OpenLogin()
	{
		UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(UI_GameLogin.GetResName(), () => UIManager.GetGameLogin()));
		WaitForAny("UI_GameLogin");
	}

	// from the server choice where the start leaves it: register an account, log in with its name
	// and password, take the server, create a character with a typed name, and reach the town's main screen with it
	[Fact]
	public void RegisterLogInCreateACharacterAndReachTheTown()
	{
		GameHarness.ToServerChoice();
		OpenLogin();
		GameHarness.Run("click " + Login + "anniu/register/fanhui1");
		WaitForAny("UI_GameRegister");
		// an empty account name is refused on the screen
		GameHarness.Run("click " + Register + "chuangjian_button/quick_btn");
		Assert.Contains("\"" + GameData.GetLocalText("UI_GameRegister", "accountNull") + "\"", GameHarness.Run("tree"));
		GameHarness.Run("click " + Register + "zhanghaoshuru1/mingzi", "input " + Register + "zhanghaoshuru1/mingzi player1",
			"click " + Register + "zhanghaoshuru2/mingzi", "input " + Register + "zhanghaoshuru2/mingzi secret1",
			"click " + Register + "chuangjian_button/quick_btn");
		Assert.Contains("\"Local\"", WaitUntil(tree => !tree.Contains("UI_GameRegister")));

		// the account's name with a wrong password is refused by the server, with the client's message; the right one
		// brings the server choice
		OpenLogin();
		GameHarness.Run("input " + Login + "zhangjhaoshurukuang1/mingzi player1", "input " + Login + "zhangjhaoshurukuang2/mingzii wrong11",
			"click " + Login + "anniu/login/quick_btn");
		Assert.Contains("\"" + GameData.GetLocalText("UI_GameLogin", "wrongInfo") + "\"", WaitForAny(GameData.GetLocalText("UI_GameLogin", "wrongInfo")));
		GameHarness.Run("input " + Login + "zhangjhaoshurukuang2/mingzii secret1", "click " + Login + "anniu/login/quick_btn");
		Assert.Contains("\"Local\"", WaitUntil(tree => !tree.Contains("UI_GameLogin")));
		// the name is kept for the login screen, the password is not
		Assert.Equal(new[] { "player1", "" }, System.IO.File.ReadAllLines(AssetBundleManage.s_MemPath + "/account.txt"));

		// the server list: the server taken there is the one entered
		GameHarness.Run("click UI Root/UI_QQLogin/kaishi/qu/notice2_bg_FBarH");
		Assert.Contains("item(Clone)", WaitForAny("item(Clone)"));
		GameHarness.Run("click UI Root/UI_GameSeverList/list/items/ScrollView/item(Clone)/bg1");
		Assert.Contains("qu_name  \"Local\"", WaitUntil(tree => !tree.Contains("UI_GameSeverList")));

		// a new account creates its character: class, an empty name refused, then the typed name
		GameHarness.Run("click UI Root/UI_QQLogin/kaishi/kaishimaoxiang_button/kaishi");
		WaitForAny("icon_skip");
		GameHarness.Run("click " + Create + "tiaoguo/icon_skip", "click " + Create + "xuanzuyingxiong/renwuanniu3/anniu2", "wait 3",
			"click " + Create + "yixuanze/wanjiamingzi/name", "click " + Create + "yixuanze/kaishimaoxiang_button/anniu1i");
		Assert.Contains("\"" + GameData.GetLocalText("UI_ChangeNameConfirm", "InputNewNickName") + "\"", GameHarness.Run("tree"));
		GameHarness.Run("input " + Create + "yixuanze/wanjiamingzi/name Aria", "click " + Create + "yixuanze/kaishimaoxiang_button/anniu1i");

		// the opening story and its battle, then the town's main screen with the name, level and head
		string town = WaitForAny("UI_MainUI");
		Assert.Contains("LV_Town01", town);
		Assert.Contains("name_lbl  \"Aria\"", town);
		Assert.Contains("level_lbl  \"1\"", town);
		Assert.Contains("icon  <Warrior>", town);
		// the tip box up to level 10, and the banner of the function that opens next, whose popup tells of it
		town = WaitUntil(tree => System.Text.RegularExpressions.Regex.IsMatch(tree, "dafubentips_lbl2  \"[^\"]+\""));
		Assert.Contains("zhujij_lbl1  \"World boss\"", town);
		GameHarness.Run("click UI Root/UI_MainUI/bottom/right/zhuijiji/beiji");
		Assert.Contains("mingzi  \"World boss\"", WaitForAny("UI_NewFunctionTip"));
		GameHarness.Run("click UI Root/UI_NewFunctionTip/bg");
		Assert.DoesNotContain("UI_NewFunctionTip", WaitUntil(tree => !tree.Contains("UI_NewFunctionTip")));
	}
}
