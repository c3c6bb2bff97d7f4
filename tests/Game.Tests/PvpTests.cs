using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The fights against other players and the server's opponents, as a player goes through them with the Player's commands,
// each from the main screen and back to it.
[Collection("Game jobs pvp")]
public class PvpTests
{
	const string Main = "UI Root/UI_MainUI/bottom/bottom1/";

	// the arena: a new player stands below the twenty robots of the ladder, with the three just above on the tower; the
	// nearest is challenged with the team (its main hero cannot leave it), fought to the end screen, and its rank taken
	[Fact]
	public void ArenaChallengeTakesTheRankAbove()
	{
		CampaignTests.ToMainScreen();
		GameHarness.Run("click " + Main + "2101/obj_btn");
		string arena = GameHarness.WaitFor("cost1  \"5/5\"");
		Assert.Contains("mingci  \"Rank 21\"", arena);
		Assert.Contains("three20", arena);
		// the server counts the robot's fight point (which decides the fight) as the client counts its team, equipment in
		string reply = null;
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(HttpCmd.CmdPvpTargetInfo(0), (ret, json) => reply = json));
		for (int i = 0; i < 100 && reply == null; i++)
			GameHarness.Run("wait 0.1");
		PELVATIA_ArenaPlayerInfo robot = GameJson.ToObject<PELVATIA_ArenaPlayerInfo>(reply);
		Assert.Equal(HeroWrapper.GetTargetCombatPower(robot.targetinfo.lineup, robot.targetinfo.Pets), robot.FightPoint);
		// and the first's, whose ranger's attack rises by a fraction a level (hero_info RatioATK 5.5)
		robot = GameJson.ToObject<PELVATIA_ArenaPlayerInfo>(Reply(HttpCmd.CmdGetArenaPlayerInfo(1)));
		Assert.Equal(HeroWrapper.GetTargetCombatPower(robot.targetinfo.lineup, robot.targetinfo.Pets), robot.FightPoint);
		// another player's card (a second client's, his Fox called and on guard) shows his pet
		System.Net.Http.HttpClient other = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { CookieContainer = new System.Net.CookieContainer() }) { BaseAddress = new System.Uri(HttpConfig.ZoneSvrUrl) };
		string Post(string path, string form) => other.PostAsync(path, new System.Net.Http.StringContent(form, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result;
		Post("/login/login", "userid=Petter");
		int pid = GameJson.ToObject<PELVATIA_InitPlayer>(Post("/game/startgame/newplayer", "name=Petter&type=1")).pid;
		Post("/game/hero/petonbattle", "lineup=[" + Regex.Match(Post("/game/hero/petcall", "id=40001"), "\"index\":(\\d+),\"id\":40001").Groups[1].Value + "]");
		Assert.Equal(40001, GameJson.ToObject<PELVATIA_ArenaPlayerInfo>(Reply(HttpCmd.CmdGetArenaPlayerInfo(pid))).TeamPetList[0].id);
		int fame = ItemWrapper.GetItemCount(50004);
		GameHarness.Run("click ArenaItem/Arena_tower/Arena_tower3(Clone)/pos2/three20");
		string attack = GameHarness.WaitFor("ksjg_button");
		Assert.Contains("difang_wenzi  \"BoldAshFox\"", attack);
		GameHarness.Run("click UI Root/UI_ArenaAttack/UI_Formation_ArenaAttack/anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg", "wait 1",
			"click UI Root/UI_ArenaAttack/PanelParen/gong/xingxi/ScrollView/10001");
		Assert.Contains("\"" + GameData.GetLocalText("UI_Formation_ArenaAttack", "OffLineTips2") + "\"", GameHarness.Run("tree"));
		GameHarness.Run("wait 1", "click UI Root/UI_ArenaAttack/UI_Formation_ArenaAttack/anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg", "wait 1",
			"click UI Root/UI_ArenaAttack/ksjg_button/ksjg");
		// the end screen: won, as the fight shown was, the rank taken from the one beaten, back in the arena with a try less,
		// then the main screen
		string end = GameHarness.WaitFor("jingjichang", 300);
		Assert.Contains("title  \"" + GameData.GetLocalText("UI_PVPBattleEnd", "Win") + "\"", end);
		Assert.Equal(BattleState.BATTLE_STATE_WIN, BattleMain.Battlestate);
		Assert.Contains("shuju  \"20\"", end);
		// the fight's fame, on the end screen and in the player's items
		Assert.Contains("shuju  \"+10\"", end);
		Assert.Equal(fame + 10, ItemWrapper.GetItemCount(50004));
		// a new best rank: the rank-up popup with its diamond, closed
		Assert.Contains("expNum  \"1\"", GameHarness.WaitFor("jiangli_shuzi  \"1\""));
		GameHarness.Run("wait 1", "click UI Root/UI_ArenaRankUp/jixumaoxian/zhizuoyici", "wait 1", "click UI Root/UI_PVPBattleEnd/jixumaoxian/zhizuoyici");
		GameHarness.WaitFor("three19");
		arena = GameHarness.WaitFor("cost1  \"4/5\"");
		Assert.Contains("mingci  \"Rank 20\"", arena);
		Assert.Contains("cost1  \"4/5\"", arena);
		// the top of the tower: the first's page (its name, its rank), closed back to the arena
		GameHarness.Run("click UI Root/UI_Arena/qiansanming/jinse/1", "wait 3", "click ArenaItem/Arena_tower/Arena_tower2/pos0/ten1");
		Assert.Contains("paiming_weizi  \"Rank: 1\"", GameHarness.WaitFor("paiming_weizi"));
		GameHarness.Run("wait 1", "click UI Root/UI_ArenaInfo/fanhui/fanhui");
		GameHarness.WaitFor("zhanbao  [button]");
		// the war report lists the fight; the daily rewards show the player's band; the best-rank rewards the best rank
		GameHarness.Run("click UI Root/UI_Arena/shuoming/zhanbao/zhanbao");
		Assert.Contains("gaojiqishi  \"BoldAshFox\"", GameHarness.WaitFor("gaojiqishi"));
		GameHarness.Run("wait 1", "click UI Root/UI_ArenaReport/guanbi", "wait 1", "click UI Root/UI_Arena/jiemiananniu/meirijiangl");
		Assert.Contains("paiming  \"Your rank: 20\"", GameHarness.WaitFor("Your rank"));
		GameHarness.Run("wait 1", "click UI Root/UI_ArenaRank/guanbi", "wait 1", "click UI Root/UI_Arena/jiemiananniu/chakanjiangl");
		Assert.Contains("inputID  \"Best rank: " + PlayerData.ArenaTopRank + "\"", GameHarness.WaitFor("Best rank"));
		// the best-rank reward of rank 20 taken: its diamonds given, its stamina (Reward4) to the stamina, as the town's
		// stamina sync brings it, and not to the backpack (the stamina is above its cap here, where it does not grow back)
		int Stamina()
		{
			bool synced = false;
			UIManager.GetCoroutineHost().StartCoroutine(Town_SceneCtrl.UpdatePower(() => synced = true));
			for (int i = 0; i < 100 && !synced; i++)
				GameHarness.Run("wait 0.1");
			return PlayerData.PvEPower;
		}
		int diamonds = PlayerData.Diamond, stamina = Stamina(), kept = ItemWrapper.GetItemCount(50007);
		Assert.True(PlayerData.BasePvEPower >= PlayerData.MaxPvEPower);
		GameHarness.Run("click UI Root/UI_ArenaRankReward/items/0/4/lqbut/lqjl", "wait 1");
		Assert.Equal(diamonds + GameData.GetAllArenaRankReward()[4].Reward2[1], PlayerData.Diamond);
		Assert.Equal(stamina + GameData.GetAllArenaRankReward()[4].Reward4[1], Stamina());
		Assert.Equal(kept, ItemWrapper.GetItemCount(50007));
		GameHarness.Run("click UI Root/UI_MissionDialog/get/get_btn", "wait 1");
		GameHarness.Run("wait 1", "click UI Root/UI_ArenaRankReward/back/back_btn");
		GameHarness.WaitFor("three19");
		GameHarness.Run("click UI Root/UI_Arena/fanhui/liaolifanhui");
		Assert.Contains("UI_MainUI", GameHarness.WaitFor("UI_MainUI"));
	}

	// a request of the game's sent as its screens send it, its reply
	static string Reply(HttpCmd cmd)
	{
		string reply = null;
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, json) => reply = json));
		for (int i = 0; i < 100 && reply == null; i++)
			GameHarness.Run("wait 0.1");
		return reply;
	}

	// the robbery's map from the main screen, once the loading screen over it has gone (its bar full)
	static string ToRobbery()
	{
		GameHarness.Run("click " + Main + "1902/obj_btn");
		string tree = GameHarness.WaitFor("btn_pf");
		for (int i = 0; i < 20 && tree.Contains("UI_Loading"); i++) tree = GameHarness.Run("wait 0.5", "tree");
		return tree;
	}

	// gold robbery: the islands around the player's, robots at its level; the first spied on and attacked, first with no
	// hero in the team (the client's message), then with the main hero; the fight's gold, award and exploit on the end
	// screen and on the robbery's map
	[Fact]
	public void RobberyTakesAnIslandsGoldAndAward()
	{
		const string Attack = "UI Root/UI_RobGoldFormationAttack/", List = Attack + "UI_Formation_AttackRobGold/anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg";
		CampaignTests.ToMainScreen();
		int gold = PlayerData.Coin;
		Assert.Contains("zdcost  \"LV.", ToRobbery());
		// the first island's gold to take (a hundred a level of the player's, who may have levelled up by now), a tenth of it exploit
		int take = UI_RobGold.s_RobGoldInfo.Targets[0].Coins, jade = UI_RobGold.s_RobGoldInfo.Targets[0].Jade;
		Assert.Equal(100 * PlayerData.GetPlayerLv(), take);
		// and the drift bottle on that island (if one is left there), which goes to the plunder's winner too
		int bottle = 0;
		if (PlayerData.DriftBottle.TryGetValue(0, out NTM_DriftBottle drift))
		{
			tbl_DriftBottleInfo info = GameData.GetDriftBottleInfo(drift.id);
			for (int i = 0; i < info.RewardID.Length && i < info.RewardNum.Length; i++)
				if (info.RewardID[i] == 50002)
					bottle += info.RewardNum[i];
		}
		// the bottle on the map tells what it holds (its dialog, closed again)
		GameHarness.Run("click UI Curtain/piaoliuping/0/piaoliu_zhong");
		Assert.Contains("\"" + GameData.GetDriftBottleInfo(PlayerData.DriftBottle[0].id).Description + "\"", GameHarness.WaitFor("UI_DriftBottleConfirm"));
		Assert.DoesNotContain("UI_DriftBottleConfirm", GameHarness.Run("click UI Curtain/UI_DriftBottleConfirm/huodejiangli/close", "wait 1", "tree"));
		GameHarness.Run("click UI Root/UI_RobGold/0/pathFinding/btn_pf", "click UI Curtain/uiParent/uiHeadTip/0/zhenchabutton/zhuangbei");
		Assert.Contains("dyzl2_shuzi  \"Sweep ticket\"", GameHarness.WaitFor("ksjg_button"));
		GameHarness.Run("click " + List, "wait 1", "click " + Attack + "PanelParen/gong/xingxi/ScrollView/10001", "click " + List, "wait 1", "click " + Attack + "ksjg_button/ksjg");
		Assert.Contains("\"" + GameData.GetLocalText("UI_RobGoldFormationAttack", "NoHeroAlive") + "\"", GameHarness.WaitFor(GameData.GetLocalText("UI_RobGoldFormationAttack", "NoHeroAlive")));
		GameHarness.Run("wait 3", "click " + List, "wait 1", "click " + Attack + "PanelParen/gong/xingxi/ScrollView/10001", "click " + List, "wait 1", "click " + Attack + "ksjg_button/ksjg");
		string end = GameHarness.WaitFor("qiangduo", 300);
		Assert.Contains("title  \"" + GameData.GetLocalText("UI_PVPBattleEnd", "Win") + "\"", end);
		end = GameHarness.Run("wait 10", "tree");
		Assert.Contains("shuzhi  \"+" + take / 10 + "\"", end);
		// the whole gold of its one defence lineup, and the map's counter counts up to it
		Assert.Contains("shuzhi  \"+" + take + "\"\n          shuxing  \"" + GameData.GetLocalText("UI_PVPBattleEnd", "Coin") + "\"", end);
		Assert.Contains("shuzhi  \"+1\"", end);
		Assert.Contains("shuzhi  \"+" + jade + "\"\n          shuxing  \"" + GameData.GetLocalText("UI_PVPBattleEnd", "Gem") + "\"", end);
		// the leader's head shown again after its reveal, with the player's name under it
		Assert.Contains("wanjiamingzi_wenzi  \"" + PlayerData.NickName + "\"", end);
		GameHarness.Run("click UI Root/UI_PVPBattleEnd/jixumaoxian/zhizuoyici");
		// the island's drift bottle, when one was there: the first tap hands it out (its dialog, closed), a second leaves
		if (bottle > 0)
		{
			Assert.Contains("num  \"X" + bottle + "\"", GameHarness.WaitFor("UI_MissionDialog"));
			GameHarness.Run("click UI Curtain/UI_MissionDialog/get/get_btn", "wait 1", "click UI Root/UI_PVPBattleEnd/jixumaoxian/zhizuoyici");
		}
		string counter = "lbl  \"" + (gold + take + bottle) + "\"\n        bar3_pp";
		Assert.Contains(counter, GameHarness.WaitFor(counter));
		Assert.Equal(gold + take + bottle, PlayerData.Coin);
		// the island taken stays taken on the map (its count of islands taken); another island's owner changed (the refresh
		// that its button sends, which the player's VIP level gives none of) is counted by the server
		Assert.Contains("cost3  \"1/" + UI_RobGold.s_RobGoldInfo.Targets.Count + "\"", GameHarness.Run("tree"));
		Reply(HttpCmd.CmdRefreshplundertarget(1));
		Assert.Contains("\"PlunderTimes\":1,", Reply(HttpCmd.CmdGetplundertarget()));
		// the exploit titles from the map's button (opened bare from there), closed again
		GameHarness.Run("click UI Curtain/uiParent/shengyu/jiemiananniu/gongxunjl");
		Assert.Contains("UI_RobHonor", GameHarness.WaitFor("UI_RobHonor"));
		Assert.DoesNotContain("UI_RobHonor", GameHarness.Run("click UI Curtain/UI_RobHonor/back", "wait 1", "tree"));
		// a round lost to the island of three heroes: the attack screen again, the enemy's lineup standing on it; retreated
		GameHarness.Run("click UI Root/UI_RobGold/4/pathFinding/btn_pf", "click UI Curtain/uiParent/uiHeadTip/4/zhenchabutton/zhuangbei");
		GameHarness.WaitFor("ksjg_button");
		GameHarness.Run("click " + Attack + "ksjg_button/ksjg");
		GameHarness.WaitFor("chetui_button", 300);
		string enemy = "Camera\n            Points_04\n              model";
		Assert.Contains(enemy, GameHarness.WaitFor(enemy));
		GameHarness.Run("click " + Attack + "chetui_button/cheyui", "wait 1", "click UI Curtain/UI_ConfirmDialogModel1/ok_btn/ok");
		GameHarness.WaitFor("btn_pf");
		// the main hero the fights left hurt healed with the first aid (bought) on the next island's attack screen
		GameHarness.Run("click UI Root/UI_RobGold/1/pathFinding/btn_pf", "click UI Curtain/uiParent/uiHeadTip/1/zhenchabutton/zhuangbei");
		GameHarness.WaitFor("ksjg_button");
		GameHarness.Run("click " + List, "wait 1", "click " + Attack + "PanelParen/gong/kaishizhiliao_button/qukankan", "click " + Attack + "PanelParen/gong/xingxi/ScrollView/10001",
			"wait 1", "click UI Curtain/UI_ConfirmDialogModel3/ok_btn/ok", "wait 1");
		Assert.Equal(100, HeroWrapper.GetHeroByID(10001).HP);
		GameHarness.Run("click " + Attack + "fanhui/btn_fanhui");
		GameHarness.WaitFor("btn_pf");
		GameHarness.Run("wait 2", "click UI Curtain/uiParent/fanhui/btn_fanhui");
		Assert.Contains("UI_MainUI", GameHarness.WaitFor("UI_MainUI"));
	}

	// hero renting: the sellsword for hire (its price on its page) hired for five fights, put in the team of stage 2-1 (his
	// power there the hire list's) and fought with: a fight less on the hire list, his row there as the team has him as the
	// fights raise him; after the fifth it leaves the team (the game's message) and is hired for the day. The legendary
	// paladin's challenge: the paladin alone (his skills at his level, as the hire list shows him), beaten; the challenge
	// won, he is hired at half price
	[Fact]
	public void HiredHeroFightsForItsPay()
	{
		const string List = "click UI Curtain/UI_Formation_Hero/anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg";
		CampaignTests.ToMainScreen();
		int gold = PlayerData.Coin;
		GameHarness.Run("click " + Main + "1904/obj_btn");
		string rent = GameHarness.WaitFor("chakanzhengrong");
		Assert.Contains("name_lbl  \"Sellsword\"", rent);
		Assert.Contains("name_lbl  \"Wandering paladin\"", rent);
		GameHarness.Run("click UI Root/UI_RentHeroMain/item/get/chakanzhengrong");
		string price = Regex.Match(GameHarness.WaitFor("guyong_wenzi"), "meiguankabiaoti  \"×(\\d+)\"").Groups[1].Value;
		GameHarness.Run("click UI Root/UI_RentHeroCheck/zhiyeshuoming/guyong_zu/chakanzhengrong");
		Assert.Contains("shengyushijian_cd  \"Fights left: 5/5\"", GameHarness.WaitFor("guyongzhong_lbl"));
		Assert.Equal(gold - int.Parse(price), PlayerData.Coin);
		int hiredAt = PlayerData.GetPlayerLv();
		Assert.Equal(hiredAt, HeroWrapper.GetHeroByID(19003).level);
		// the paladin hired in his place (from VIP 6, as the client allows it) and refused by the server: the sellsword stays
		PlayerData.VipLevel = 6;
		GameHarness.Run("click UI Root/UI_RentHeroMain/1/get/chakanzhengrong");
		GameHarness.WaitFor("guyong_wenzi");
		GameHarness.Run("click UI Root/UI_RentHeroCheck/zhiyeshuoming/guyong_zu/chakanzhengrong", "wait 1", "click UI Curtain/UI_ConfirmDialogModel1/ok_btn/ok", "wait 2");
		PlayerData.VipLevel = 0;
		Assert.Contains(PlayerData.Heros, h => h.id == 19003);
		GameHarness.Run("click UI Root/UI_RentHeroCheck/anniu/fanhui/liaolifanhui");
		GameHarness.WaitFor("guyongzhong_lbl");
		GameHarness.Run("click UI Root/UI_RentHeroMain/fanhui/liaolifanhui", "wait 2", "click UI Root/UI_MainUI/bottom/flex/flex_btn");
		GameHarness.WaitFor("map_01");
		GameHarness.Run("click worldmap/map_01/Forest");
		GameHarness.WaitFor("110201");
		CampaignTests.FullStamina();
		// stage 2-1 (the map opens on its chapter, the furthest) five times, the sellsword put in the team for the first
		for (int fight = 0; fight < 5; fight++)
		{
			GameHarness.Run("click UI Root/UI_BattleChoose_New/secondPanel/UI_BattleChooseLv2_New/map/110201");
			GameHarness.WaitFor("chuji_button");
			if (fight == 0)
			{
				Assert.Matches("19003  \\[button\\]\\s+info\\s+zdl  \"[^\"]+\"\\s+Lv  " + Regex.Matches(rent, "power_lbl  (\"\\d+\")")[0].Groups[1].Value, GameHarness.Run("wait 2", List, "wait 1", "tree"));
				GameHarness.Run("click UI Curtain/UI_Formation_Hero/UI_HeroFormation/fang/xingxi/ScrollView/19003", List, "wait 1");
			}
			GameHarness.Run("click UI Curtain/UI_BattleChooseLv3/chuji_button");
			if (fight == 4)
				Assert.Contains(GameData.GetLocalText("UI_RentHeroMain", "Leave"), GameHarness.WaitFor(GameData.GetLocalText("UI_RentHeroMain", "Leave"), 300));
			GameHarness.WaitFor("zhizuoyici", 300);
			GameHarness.Run("click UI Root/UI_BattleWin/jixumaoxian/zhizuoyici");
			GameHarness.WaitFor("110201");
			// his row on the hire list as the team has him, his fights raising him (by the fourth): his level, his skills at it
			NTM_Hero hired = HeroWrapper.GetHeroByID(19003);
			if (fight < 4)
			{
				Assert.Equal(hired.level, GameJson.ToObject<PELVATIA_Mercenaries>(Reply(HttpCmd.CmdGethireinfo())).Mercenaries.First(m => m.id == 19003).lv);
				Assert.Equal(Enumerable.Repeat(hired.level, 8), hired.SkillLevel);
			}
			if (fight == 3)
				Assert.True(hired.level > hiredAt);
		}
		Assert.DoesNotContain(19003, HeroWrapper.GetHeroTeamID());
		Assert.DoesNotContain(PlayerData.Heros, h => h.id == 19003);
		GameHarness.Run("click UI Curtain/UI_BattleChooseLv3/guanbi", "wait 1", "click UI Root/UI_BattleChoose_New/fanhui/btn_fanhui");
		GameHarness.WaitFor("liaolifanhui");
		GameHarness.Run("click UI Root/UI_WorldMap/fanhui/liaolifanhui");
		GameHarness.WaitFor("UI_MainUI");
		GameHarness.Run("click " + Main + "1904/obj_btn");
		rent = GameHarness.WaitFor("guyongzhong_lbl");
		Assert.Contains("guyongzhong_lbl  \"Hired today\"", rent);
		// the paladin's challenge: fought and won, back on his page with the challenge's popup, his price halved
		GameHarness.Run("click UI Root/UI_RentHeroMain/1/go/jiechuguanxi");
		GameHarness.WaitFor("UI_RentHeroChallenge");
		GameHarness.Run("click UI Root/UI_RentHeroChallenge/ok_btn/ok");
		Assert.Contains("difang_wenzi  \"Wandering paladin\"", GameHarness.WaitFor("ksjg_button"));
		for (int t = 0; t < 60 && UI_Formation_Mercenary.GetEnemyLineup() == null; t++)
			GameHarness.Run("wait 0.5");
		string level = Regex.Matches(rent, "level_lbl  \"Lv\\.(\\d+)\"")[1].Groups[1].Value;
		Assert.Equal(Enumerable.Repeat(int.Parse(level), 8), UI_Formation_Mercenary.GetEnemyLineup().First(h => h != null).SkillLevel);
		GameHarness.Run("click UI Root/UI_Mercenary_Panel/ksjg_button/ksjg");
		Assert.Contains("title  \"Victory\"", GameHarness.WaitFor("UI_PVPBattleEnd", 300));
		GameHarness.Run("click UI Root/UI_PVPBattleEnd/jixumaoxian/zhizuoyici");
		string page = GameHarness.WaitFor("\"Wandering paladin joins you as a mercenary.\"");
		Assert.Contains("\"Wandering paladin joins you as a mercenary.\"", page);
		Assert.Contains("meiguankabiaoti  \"×" + (1000 + 100 * (PlayerData.GetPlayerLv() - 1)) + "\"", page);
		Assert.True(PlayerData.GetFlagValueEx(43));
		GameHarness.Run("click UI Root/UI_RentHeroPassChallenge/get/get_btn", "wait 1", "click UI Root/UI_RentHeroCheck/zhiyeshuoming/guyong_zu/chakanzhengrong");
		Assert.Contains("shengyushijian_cd  \"Fights left: 5/5\"", GameHarness.WaitFor("Fights left"));
		GameHarness.Run("click UI Root/UI_RentHeroMain/fanhui/liaolifanhui");
		Assert.Contains("UI_MainUI", GameHarness.WaitFor("UI_MainUI"));
	}

	// the hire page closed as soon as it shows, before its hero's model and camera have come (their bundles not kept yet, as
	// after a scene switch; a device's load takes longer than the stand-in's frame): back on the hire list, no camera of the
	// page is left behind
	[Fact]
	public void HirePageClosedWhileItsModelLoadsLeavesNoCamera()
	{
		CampaignTests.ToMainScreen();
		GameHarness.Run("click " + Main + "1904/obj_btn");
		GameHarness.WaitFor("chakanzhengrong");
		int cameras = UnityEngine.FrameLoop.AllRoots.Count(go => go.name == "ComboSkillCamera");
		foreach (NTM_RentHeroInfo hero in UI_RentHeroMain.s_ChangeBtnIndexDic.Values)
			ResourceMgr.ReleaseRes(HeroWrapper.FindHero3DPath(hero.id));
		ResourceMgr.ReleaseRes("Prefabs/Cutscenes/ComboSkill/ComboSkillCamera");
		Program.Command("click UI Root/UI_RentHeroMain/item/get/chakanzhengrong");
		for (int i = 0; i < 30 && UnityEngine.GameObject.Find("UI Root/UI_RentHeroCheck") == null; i++)
			UnityEngine.FrameLoop.RunFrame(1f / 30f);
		Program.Command("click UI Root/UI_RentHeroCheck/anniu/fanhui/liaolifanhui");
		GameHarness.WaitFor("UI_RentHeroMain");
		Assert.Equal(cameras, UnityEngine.FrameLoop.AllRoots.Count(go => go.name == "ComboSkillCamera"));
		GameHarness.Run("click UI Root/UI_RentHeroMain/fanhui/liaolifanhui");
		Assert.Contains("UI_MainUI", GameHarness.WaitFor("UI_MainUI"));
	}

	// the expedition from the world map: fifteen stops of robots at the player's level; the first spied on, attacked with
	// no hero (the client's message), then with the main hero; the win's honor on the end screen and the expedition's
	// own screen one stop further; back through the world map to the main screen
	[Fact]
	public void ExpeditionWinMovesOnAndGivesHonor()
	{
		const string Hero = "UI Root/UI_ExpeditionHero/", List = Hero + "UI_ExpeditionAtk/anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg";
		CampaignTests.ToMainScreen();
		GameHarness.Run("click UI Root/UI_MainUI/bottom/flex/flex_btn");
		GameHarness.WaitFor("map_01");
		GameHarness.Run("click worldmap/map_01/Expedition");
		Assert.Contains("cost3  \"0/15\"", GameHarness.WaitFor("btn_pf"));
		GameHarness.Run("click UI Root/UI_Expedition/zhongxin/0/pathFinding/btn_pf");
		GameHarness.WaitFor("UI_ExpeditionAtk");
		GameHarness.Run("click " + Hero + "ksjg_button/ksjg");
		Assert.Contains("\"" + GameData.GetLocalText("UI_ExpeditionHero", "Nohero") + "\"", GameHarness.Run("tree"));
		GameHarness.Run("click " + List, "wait 1", "click " + Hero + "PanelParen/gong/xingxi/ScrollView/10001", "click " + List, "wait 1", "click " + Hero + "ksjg_button/ksjg");
		string win = GameHarness.WaitFor("UI_ExpeditionWin", 300);
		Assert.Contains("shuzhi  \"+30\"", win);
		// the stop's pay: a hundred gold a level a star, a crystal a star, a recovery potion
		Assert.Contains("shuzhi  \"+" + 300 * PlayerData.GetPlayerLv() + "\"", win);
		Assert.Contains("shuzhi  \"+3\"", win);
		Assert.Contains("shuzhi  \"+1\"", win);
		GameHarness.Run("wait 3", "click UI Root/UI_ExpeditionWin/jixumaoxian/zhizuoyici");
		string expedition = GameHarness.WaitFor("btn_pf");
		Assert.Contains("cost3  \"1/15\"", expedition);
		Assert.Contains("team_wenzi  \"30\"", expedition);
		// the honor rewards: the first tier (30 honor) taken, its skulls paid
		int skulls = ItemWrapper.GetItemCount(50009);
		GameHarness.Run("click UI Root/UI_Expedition/youbian/gongxunjl");
		GameHarness.WaitFor("lqjl");
		GameHarness.Run("click UI Root/UI_ArenaRankReward/items/1/0/lqbut/lqjl", "wait 1");
		Assert.Equal(skulls + GameData.GetAllExpeditionRankReward()[0].Reward1[1], ItemWrapper.GetItemCount(50009));
		GameHarness.Run("click UI Root/UI_MissionDialog/get/get_btn", "wait 1", "click UI Root/UI_ArenaRankReward/back/back_btn");
		GameHarness.WaitFor("btn_pf");
		// the honor titles from the expedition's button: the player's honor on its row, closed again
		GameHarness.Run("click UI Root/UI_Expedition/youbian/meiri");
		Assert.Contains("xuetiao1_wenzi  \"" + (PlayerData.Honor + (int)(PlayerData.TotalHonor * 0.08f)) + "/", GameHarness.WaitFor("xuetiao1_wenzi"));
		Assert.DoesNotContain("UI_RobHonor", GameHarness.Run("click UI Curtain/UI_RobHonor/back", "wait 1", "tree"));
		// the clear screen comes after all fifteen stops are won (too long a road here): opened by the game's own call with a reward
		UI_ClearExpedition.CreateUI(new System.Collections.Generic.List<int> { 50002 }, new System.Collections.Generic.List<int> { 2000 });
		Assert.Contains("num  \"x2000\"", GameHarness.WaitFor("x2000"));
		Assert.DoesNotContain("UI_ClearExpedition", GameHarness.Run("click UI Root/UI_ClearExpedition/jixumaoxian/siliao", "wait 1", "tree"));
		// the drift bottle past the won stop: its reward, then its opening view, opened again for the diamonds shown, and left
		int coin = PlayerData.Coin, diamond = PlayerData.Diamond;
		GameHarness.Run("click UI Root/UI_Expedition/zhongxin/0/piaoliuping/piaoliuping");
		GameHarness.WaitFor("UI_MissionDialog");
		Assert.True(PlayerData.Coin == coin + 2000 || PlayerData.Diamond == diamond + 20);
		GameHarness.Run("wait 1", "click UI Root/UI_MissionDialog/get/get_btn");
		Assert.Contains("cost_lbl  \"10\"", GameHarness.WaitFor(GameData.GetLocalText("UI_OpenDrift", "discoverDrift")));
		diamond = PlayerData.Diamond;
		GameHarness.Run("click UI Root/Pobj/UI_OpenDrift/btn/btn4");
		Assert.Contains(GameData.GetLocalText("UI_OpenDrift", "getReward"), GameHarness.WaitFor(GameData.GetLocalText("UI_OpenDrift", "getReward")));
		Assert.True(PlayerData.Diamond == diamond - 10 || PlayerData.Diamond == diamond - 10 + 20);
		GameHarness.Run("click UI Root/Pobj/UI_OpenDrift/btn/likai_btn", "wait 1");
		GameHarness.Run("wait 2", "click UI Root/UI_Expedition/fanhui/btn_fanhui");
		GameHarness.WaitFor("liaolifanhui");
		GameHarness.Run("wait 2", "click UI Root/UI_WorldMap/fanhui/liaolifanhui");
		Assert.Contains("UI_MainUI", GameHarness.WaitFor("UI_MainUI"));
	}

	// the cannons from the expedition's screen: the ballista unlocked with a tap, a level for the gold its page shows, its
	// stars wanting parts (the client's message); back through the world map
	[Fact]
	public void CannonIsUnlockedAndLevelled()
	{
		const string Info = "UI Root/UI_CannonInfo/";
		CampaignTests.ToMainScreen();
		GameHarness.Run("click UI Root/UI_MainUI/bottom/flex/flex_btn");
		GameHarness.WaitFor("map_01");
		GameHarness.Run("click worldmap/map_01/Expedition");
		GameHarness.WaitFor("fangyukeji");
		GameHarness.Run("click UI Root/UI_Expedition/zhiliao/shangzhenbutton/fangyukeji");
		Assert.Contains("huopao_mingzi  \"Ballista\"", GameHarness.WaitFor("80001"));
		GameHarness.Run("click " + Info + "fang/huopaofenye/0/80001");
		string page = GameHarness.WaitFor("dengshu  \"1/20\"");
		Assert.NotNull(HeroWrapper.GetCannonById(80001));
		int gold = PlayerData.Coin, cost = int.Parse(Regex.Match(page, "shuzi  \"(\\d+)\"\\s+qianghua_button").Groups[1].Value);
		GameHarness.Run("click " + Info + "zuoce/qianghua_button/qianghua");
		Assert.Contains("dengshu  \"2/20\"", GameHarness.WaitFor("dengshu  \"2/20\""));
		Assert.Equal(gold - cost, PlayerData.Coin);
		// its fight power, which the castle's row shows, as the castle counts it
		Assert.Equal(GameData.FindCannonInfo(80001).BasePow + GameData.FindCannonInfo(80001).IncPow * 2, HeroWrapper.GetCannonById(80001).FightPower);
		// the one-key levels up to the rank's top
		GameHarness.Run("click " + Info + "zuoce/qianghua_button/zidongtianjia");
		Assert.Contains("dengshu  \"20/20\"", GameHarness.WaitFor("dengshu  \"20/20\""));
		GameHarness.Run("wait 2", "click " + Info + "qianhua_btn/1/biaoqian2", "wait 1", "click " + Info + "zuoce/jinerng/shengjie_but/btn4");
		Assert.Contains("\"" + GameData.GetLocalText("UI_CannonInfo", "starUpNoEnough") + "\"", GameHarness.Run("tree"));
		GameHarness.Run("wait 3", "click " + Info + "fanhui/btn_fanhui", "wait 2", "click UI Root/UI_Expedition/fanhui/btn_fanhui");
		GameHarness.WaitFor("liaolifanhui");
		GameHarness.Run("wait 2", "click UI Root/UI_WorldMap/fanhui/liaolifanhui");
		Assert.Contains("UI_MainUI", GameHarness.WaitFor("UI_MainUI"));
	}

	// gold robbery's castle: the defence screen, its first team (the main hero alone cannot leave it: the client's message),
	// then its cannons' view with the ballista; back to the main screen
	[Fact]
	public void CastleShowsTheDefenceTeamAndCannons()
	{
		const string Def = "UI Root/UI_RobGoldFormationDefence/", Info = Def + "fang/UI_RobGoldCannonInfo/";
		CampaignTests.ToMainScreen();
		// the castle lists cannons not owned too but opens owned ones only: the ballista unlocked first on the expedition's screen
		if (HeroWrapper.GetCannonById(80001) == null)
		{
			GameHarness.Run("click UI Root/UI_MainUI/bottom/flex/flex_btn");
			GameHarness.WaitFor("map_01");
			GameHarness.Run("click worldmap/map_01/Expedition");
			GameHarness.WaitFor("fangyukeji");
			GameHarness.Run("click UI Root/UI_Expedition/zhiliao/shangzhenbutton/fangyukeji", "wait 2", "click UI Root/UI_CannonInfo/fang/huopaofenye/0/80001");
			GameHarness.WaitFor("dengshu");
			GameHarness.Run("wait 2", "click UI Root/UI_CannonInfo/fanhui/btn_fanhui", "wait 2", "click UI Root/UI_Expedition/fanhui/btn_fanhui", "wait 2", "click UI Root/UI_WorldMap/fanhui/liaolifanhui");
			GameHarness.WaitFor("UI_MainUI");
		}
		ToRobbery();
		GameHarness.Run("click UI Curtain/uiParent/shangzhenbutton/chengbao");
		GameHarness.WaitFor("fangyukeji");
		GameHarness.Run("click " + Def + "bottom1/fangyu");
		Assert.Contains("tishizi1  \"Heroes: 1\"", GameHarness.WaitFor("tishizi1"));
		GameHarness.Run("wait 1", "click " + Def + "UI_Formation_DefenseRobGold/anniu/tiaozhangannoiu/anniu/zhengxinganniu_bg3", "wait 1", "click " + Def + "PanelParen/gong/xingxi/ScrollView/10001");
		Assert.Contains("\"" + GameData.GetLocalText("UI_Formation_DefenseRobGold", "FirstLineUp") + "\"", GameHarness.Run("tree"));
		GameHarness.Run("wait 3", "click " + Def + "fanhui/btn_fanhui", "wait 1", "click " + Def + "bottom1/fangyukeji");
		Assert.Contains("mingzi  \"Ballista\"", GameHarness.WaitFor("Ballista"));
		// its research page: the way gone (a fifth a level), the step's gold and parts; without the parts the client's message
		GameHarness.Run("wait 1", "click " + Def + "80001");
		NTM_Hero ballista = HeroWrapper.GetCannonById(80001);
		string page = GameHarness.WaitFor("yanjiu_but");
		Assert.Contains("xuetiao2_wenzi  \"" + ballista.level * 20 + "%\"", page);
		Assert.Contains("xiaohao_shuzi1  \"x" + ballista.Star * (ballista.level + 1) + "\"", page);
		// its steps' bonuses: the three of its skills, no fourth row copied from the first
		Assert.Contains("jinduzhi_zu2", page);
		Assert.DoesNotContain("jinduzhi_zu3", page);
		GameHarness.Run("click " + Info + "yanjiu_but/anniu", "wait 1");
		Assert.Contains("\"" + string.Format(GameData.GetLocalText("UI_RobGoldCannonInfo", "LackItem2"), GameData.GetLocalText("UI_RobGoldCannonInfo", "LevelUp"), "Ballista parts") + "\"", GameHarness.Run("tree"));
		Assert.Equal(ballista.level, HeroWrapper.GetCannonById(80001).level);
		GameHarness.Run("wait 3");
		GameHarness.Run("click " + Def + "fanhui/btn_fanhui", "wait 1", "click " + Def + "fanhui/btn_fanhui");
		GameHarness.WaitFor("btn_pf");
		GameHarness.Run("wait 2", "click UI Curtain/uiParent/fanhui/btn_fanhui");
		Assert.Contains("UI_MainUI", GameHarness.WaitFor("UI_MainUI"));
	}

	// entrust from the main screen: the first slot's job seen, a hero sent on it (the letter wants no time), its reward on the
	// reward screen and in the gold, the next job in the slot
	[Fact]
	public void EntrustSendsAHeroAndPaysItsReward()
	{
		const string Job = "UI Root/UI_Entrust/info/items/ScrollView/0", Heroes = "UI Root/UI_EntrustHeroList/info/hero/";
		CampaignTests.ToMainScreen();
		int gold = PlayerData.Coin;
		GameHarness.Run("click " + Main + "1905/obj_btn");
		GameHarness.WaitFor("Carry a letter to the next village.");
		GameHarness.Run("wait 3", "click " + Job);
		Assert.Contains("num  \"X300\"", GameHarness.WaitFor("accept_btn"));
		GameHarness.Run("click UI Root/UI_ConsignationInfo/info/btn/accept_btn", "wait 2", "click " + Heroes + "items/ScrollView/0", "wait 1", "click " + Heroes + "go/go_btn");
		GameHarness.WaitFor("UI_EntrustStartConfirm");
		GameHarness.Run("click UI Root/UI_EntrustStartConfirm/ok/ok_btn");
		GameHarness.WaitFor("doing  \"" + GameData.GetLocalText("UI_Entrust", "done") + "\"");
		GameHarness.Run("click " + Job);
		Assert.Contains("num  \"X300\"", GameHarness.WaitFor("UI_EntrustReward"));
		Assert.Equal(gold + 300, PlayerData.Coin);
		GameHarness.Run("wait 3", "click UI Root/UI_EntrustReward/ok/ok_btn");
		Assert.Contains("name  \"The night watch\"", GameHarness.WaitFor("The night watch"));
		GameHarness.Run("click UI Root/UI_Entrust/back/back_btn");
		Assert.Contains("UI_MainUI", GameHarness.WaitFor("UI_MainUI"));
	}

	// the world boss from the world map: its lair, today's boss open with a fight left, the fight against it in the game's
	// battle until its time runs out, the damage on the end screen and in the lair (its best damage and rank, no fight
	// left, the revive time paid off); back to the town through the world map
	[Fact]
	public void WorldBossFightCountsItsDamage()
	{
		CampaignTests.ToMainScreen();
		// main's gate on the world map (sequence_info): the world boss opens at a level this character is below by now;
		// the gate's level put at the character's for this fight, then back
		tbl_SystemOpenInfo gate = GameData.GetData<tbl_SystemOpenInfo>().Find(r => r.FuncName == "UI_WorldBoss");
		int open = gate.OpenParam;
		gate.OpenParam = System.Math.Min(open, PlayerData.GetPlayerLv());
		try
		{
			GameHarness.Run("click UI Root/UI_MainUI/bottom/flex/flex_btn");
			GameHarness.WaitFor("map_01");
			GameHarness.Run("click worldmap/map_01/WorldBoss");
			Assert.Contains("cost1  \"1/1\"", GameHarness.WaitFor("cost1  \"1/1\""));
			// the player's label in the lair, where its revive time shows (empty while it is up)
			Assert.Contains("UI_NpcName-Player", GameHarness.Run("tree"));
			// the main hero taken off the boss team: the attack gives the client's message; then put back
			const string Team = "UI Curtain/UI_Formation_AttackWorldBoss/UI_HeroFormation/", Set = "click UI Root/UI_WorldBoss/arouseten/arouseten_btn";
			GameHarness.Run(Set, "wait 2", "click " + Team + "fang/xingxi/ScrollView/10001", "wait 1", "click " + Team + "fanhui/btn_fanhui", "wait 1", "click UI Root/UI_WorldBoss/fuhuo_bouttom/chuji/ksjg");
			Assert.Contains("\"" + GameData.GetLocalText("UI_WorldBoss", "SetHeroOnBattle") + "\"", GameHarness.Run("tree"));
			GameHarness.Run("wait 3", Set, "wait 2", "click " + Team + "fang/xingxi/ScrollView/10001", "wait 1", "click " + Team + "fanhui/btn_fanhui", "wait 1");
			GameHarness.Run("click UI Root/UI_WorldBoss/fuhuo_bouttom/chuji/ksjg", "wait 1", "click UI Curtain/UI_ConfirmDialogModel2/ok_btn/ok");
			string end = GameHarness.WaitFor("UI_WorldBossBattleEnd", 300);
			int damage = (int)UI_WorldBoss.WorldBossInfo.RecentDamage;
			Assert.True(damage > 0);
			Assert.Contains("tiaozhan_shuzi  \"" + damage + "\"", end);
			GameHarness.Run("wait 3", "click UI Root/UI_WorldBossBattleEnd/get/get_btn");
			string lair = GameHarness.WaitFor("cost1  \"0/1\"");
			Assert.Contains(string.Format(GameData.GetLocalText("UI_WorldBoss", "RankNum"), 1), lair);
			// the fight leaves the player down for ten minutes (a ghost in the lair): the revive's price (3 diamonds a minute
			// begun) paid, the fight button back
			Assert.Contains("Player  [button]\n    Ghost", GameHarness.WaitFor("Ghost  [button]"));
			// the ghost runs faster than the player's run (its speed set to 11 against the run's 8), at the run's again revived
			float RunSpeed()
			{
				UnityEngine.NavMeshAgent agent = Town_Manager.PlayerCtrl.GetComponent<UnityEngine.NavMeshAgent>();
				agent.SetDestination(agent.transform.position + UnityEngine.Vector3.right * 10f);
				UnityEngine.FrameLoop.RunFrame(0.001f);
				agent.SetDestination(agent.transform.position);
				return agent.speed;
			}
			Assert.Equal(11f * Town_SceneCtrl.SCENE_SCALE, RunSpeed());
			Assert.Contains("1350  \"30\"", lair);
			int diamonds = PlayerData.Diamond;
			string up = GameHarness.Run("click UI Root/UI_WorldBoss/fuhuo_bouttom/fuhuo_zu/fuhuo", "wait 2", "tree");
			Assert.Equal(diamonds - 30, PlayerData.Diamond);
			Assert.Contains("chuji", up);
			Assert.DoesNotContain("fuhuo_zu", up);
			Assert.Equal(8f * Town_SceneCtrl.SCENE_SCALE, RunSpeed());
			// the rewards by damage: today's page (the next tier's damage and rows), the week's; closed
			int today = (int)GlobalTools.GetDayOfWeek(PlayerData.SystemTime);
			tbl_WorldBossDailyReward day = GameDataBase.GetData<tbl_WorldBossDailyReward>().Find(r => r.Weekday == today && r.Damage > damage);
			string award = GameHarness.Run("click UI Root/UI_WorldBoss/right/jiangli/jiangli", "wait 2", "tree");
			Assert.Contains("progress_lbl  \"" + damage + "/" + day.Damage + "\"", award);
			Assert.Contains("shuzi  \"x" + day.RewardNum[0] + "\"", award);
			tbl_WorldBossWeeklyReward week = GameDataBase.GetData<tbl_WorldBossWeeklyReward>().Find(r => r.TotalDamage > damage);
			award = GameHarness.Run("click UI Root/UI_WorldBossWeekAward/benzhou/friend_btn", "wait 1", "tree");
			Assert.Contains("progress_lbl  \"" + damage + "/" + week.TotalDamage + "\"", award);
			Assert.Contains("shuzi  \"x" + week.RewardNum[0] + "\"", award);
			GameHarness.Run("click UI Root/UI_WorldBossWeekAward/back", "wait 1");
			// the rank's reward, held pressed: under the magnifier, on the ranking's first row and the player's own
			string Press(string path)
			{
				UnityEngine.GameObject go = UnityEngine.GameObject.Find(path);
				UIEventListener.Get(go).onPress(go, true);
				string tips = GameHarness.Run("tree");
				UIEventListener.Get(go).onPress(go, false);
				return tips;
			}
			string reward = "num  \"X" + GameData.GetWorldBossRankReward(1).RewardNum[0] + "\"";
			Assert.Contains(reward, Press("UI Root/UI_WorldBoss/chapaihang/fangdajing_icon"));
			GameHarness.Run("click UI Root/UI_WorldBoss/right/zhankuang/zhanbao", "wait 2");
			Assert.Contains(reward, Press("UI Root/UI_WorldBossDamadge/1"));
			Assert.Contains(reward, Press("UI Root/UI_WorldBossDamadge/wodepaiming"));
			GameHarness.Run("click UI Root/UI_WorldBossDamadge/back", "wait 1");
			GameHarness.Run("wait 2", "click UI Root/UI_WorldBoss/fanhui/btn_fanhui");
			GameHarness.WaitFor("liaolifanhui");
			GameHarness.Run("wait 2", "click worldmap/map_01/LV_Town01");
			Assert.Contains("LV_Town01", GameHarness.WaitFor("UI_MainUI", 60));
		}
		finally { gate.OpenParam = open; }
	}

	// the tower from the world map: its hall at the first floor with the floor's three goals, the floor fought and won
	// (won before at two stars, unpaid), its reward on the pass screen and in the gold, the hall at the next floor; reset,
	// swept and fought again (its loot alone); back to the world map; with floors 2 and 3 won, the hall at floor 4 and the
	// floor list
	[Fact]
	public void TowerFloorIsWonAndTheNextOpens()
	{
		CampaignTests.ToMainScreen();
		int gold = PlayerData.Coin;
		// the floor won first at two stars pays nothing (its pass screen shows no reward): its first reward comes with its
		// full-star pass
		void Won(int stars, int floor = 300001)
		{
			Reply(HttpCmd.CmdPveBattleStart(7, floor));
			string won = Reply(HttpCmd.CmdPveBattleResult(stars, 0, 0, new(), new()));
			PlayerData.UpdateItemChange(GameJson.ToObject<PELVATIA_PveBattleResult>(won).ItemChange, won);
		}
		Won(2);
		GameHarness.Run("click UI Root/UI_MainUI/bottom/flex/flex_btn");
		GameHarness.WaitFor("map_01");
		GameHarness.Run("click worldmap/map_01/Tower");
		Assert.Contains("\"·Defeat 1 or more enemies with one skill\"", GameHarness.WaitFor("UI_EchoChromeMain"));
		// the tower fights with the campaign team, whose main hero cannot leave it (the client's message)
		const string Team = "UI Curtain/UI_Formation_HeroList/UI_HeroFormation/";
		GameHarness.Run("wait 2", "click UI Root/UI_EchoChromeMain/arouseten/arouseten_btn", "wait 2", "click " + Team + "fang/xingxi/ScrollView/10001");
		Assert.Contains("\"" + GameData.GetLocalText("UI_Formation_ArenaDef", "OffLineTips2") + "\"", GameHarness.Run("tree"));
		GameHarness.Run("wait 3", "click " + Team + "fanhui/btn_fanhui");
		GameHarness.WaitFor("UI_EchoChromeMain");
		GameHarness.Run("wait 2", "click UI Root/UI_EchoChromeMain/jiantou");
		GameHarness.WaitFor("UI_EchoChromePass", 300);
		// its first reward and its gold (stage_info)
		int pay = 100 + StageWrapper.FindStage(300001).Show_Gold;
		Assert.Contains("num  \"×" + pay + "\"", GameHarness.WaitFor("huodeyaoshi"));
		Assert.Equal(gold + pay, PlayerData.Coin);
		GameHarness.Run("wait 2", "click UI Root/UI_EchoChromePass/huodeyaoshi/jixumaoxian/siliao");
		Assert.Contains("\"·Defeat 2 or more enemies with one skill\"", GameHarness.WaitFor("UI_EchoChromeMain"));
		// the tower's rank list: the player's floor reached today
		string rank = GameHarness.Run("wait 2", "click UI Root/UI_EchoChromeMain/paihang/paihang_btn", "wait 3", "tree");
		Assert.Contains("dachengshijian_shuzi  \"Reached: " + GlobalTools.GetDate(PlayerData.SystemTime) + "\"", rank);
		GameHarness.Run("click UI Root/UI_EchoChromeRankingList/back", "wait 1");
		// floors 2 to 20 won too, the top one at three stars; reset to the first floor, then swept up to the top (the field's own
		// value): floors 1 to 19 cleared, the top one left to fight, as the client then shows it
		for (int floor = 300002; floor <= 300020; floor++) Won(3, floor);
		PlayerData.MaxTowerLayer = 300020;
		GameHarness.Run("wait 2", "click UI Root/UI_EchoChromeMain/chongzhi_but/congzhi", "wait 1", "click UI Curtain/UI_ConfirmDialogModel1/ok_btn/ok");
		GameHarness.WaitFor("·Defeat 1");
		gold = PlayerData.Coin;
		GameHarness.Run("wait 2", "click UI Root/UI_EchoChromeMain/arouseone/arouseone_btn", "wait 1", "click UI Root/UI_EchoChromeSweep/search/ok_btn/ok");
		// their pay: the first floor's loot on its row, their gold in the player's; the list's six rows move on as it scrolls,
		// down to the last floor's
		string sweep = GameHarness.WaitFor("zhandou");
		Assert.Contains("zhandou  \"Floor 1\"", sweep);
		Assert.Contains("huoyanwenzhang_icon  <item_" + StageWrapper.FindStage(300001).Show_Loot[0] + ">", sweep);
		gold += Enumerable.Range(300001, 19).Sum(f => StageWrapper.FindStage(f).Show_Gold);
		Assert.Equal(gold, PlayerData.Coin);
		Assert.Contains("zhandou  \"Floor 19\"", GameHarness.WaitFor("\"Floor 19\""));
		Assert.Contains("\"Floor 20\"", GameHarness.Run("tree"));
		// fought again, it ends on the win screen, which shows its loot and the gold picked up in the fight (none in the
		// tower): its loot alone
		Won(3);
		Assert.Equal(1, PlayerData.BattleRewardsItems[StageWrapper.FindStage(300001).Show_Loot[0]]);
		Assert.Equal(gold, PlayerData.Coin);
		GameHarness.Run("wait 1", "click UI Curtain/UI_AutoSweep/close", "wait 2", "click UI Root/UI_EchoChromeMain/fanhui/liaolifanhui");
		GameHarness.WaitFor("liaolifanhui");
		// floors 2 and 3 won at three stars (the client's floors set as its fight's end sets them): the hall at floor 4, and
		// the floor list, whose first page shows the first two groups of five floors
		Won(3, 300002);
		Won(3, 300003);
		PlayerData.CurTowerLayer = PlayerData.MaxTowerLayer = 300003;
		PlayerData.MaxTowerStar = 3;
		GameHarness.Run("click worldmap/map_01/Tower");
		Assert.Contains("\"·Defeat 4 or more enemies with one skill\"", GameHarness.WaitFor("\"Floor 4\""));
		Assert.Contains("cengshu  \"Tower floor 10\"", GameHarness.Run("wait 2", "click UI Root/UI_EchoChromeMain/3xingbaoxiang/3xingbaoxiang_btn", "wait 2", "tree"));
		GameHarness.Run("click UI Root/UI_StarBox/back", "wait 2", "click UI Root/UI_EchoChromeMain/fanhui/liaolifanhui");
		GameHarness.WaitFor("liaolifanhui");
		GameHarness.Run("wait 2", "click worldmap/map_01/LV_Town01");
		Assert.Contains("UI_MainUI", GameHarness.WaitFor("UI_MainUI", 60));
	}
}
