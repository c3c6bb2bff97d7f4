using System;
using UnityEngine;
using Xunit;

// The quest-progress rule that every reply goes through (PlayerData.UpdateQuests, QuestWrapper.GetQuestInfoList).
public class MissionRuleTests
{
	static string Quest(int id, int genre, int param1) => "{\"MissionID\":" + id + ",\"Genre\":" + genre + ",\"Type\":5,\"Name\":\"q" + id
		+ "\",\"CompleteParam1\":" + param1 + ",\"Gold\":[50002,100],\"JumpInterface\":2,\"Reward1\":[-1,0],\"Reward2\":[-1,0],\"Reward3\":[-1,0],\"Reward4\":[-1,0]}";

	static NTM_Mission M(int id, QuestState state, int schedule = 0) => new NTM_Mission { MissionID = id, State = (int)state, Schedule = schedule };

	// an offered quest is Started, accepted and finished quests keep their progress, a rewarded one leaves the list
	// unless it is a seven-day quest (genre 4); the main quest is the first main-line quest not rewarded; the mission
	// list shows the side quests in progress with their progress against their goal
	[Fact]
	public void QuestProgressRule()
	{
		GameTestEnv.Start(("quest_info", "[" + Quest(10001, 3, 0) + "," + Quest(10002, 3, 0) + "," + Quest(20001, 2, 3) + "," + Quest(40101, 4, 1) + "]"),
			("hero_info", "[{\"ID\":10001,\"Class\":0}]"));
		PlayerData.Heros.Add(new NTM_Hero { index = 1, id = 10001 });

		PlayerData.UpdateQuests(new[] { M(20001, QuestState.Started), M(40101, QuestState.Finished, 1) }, new[] { 10001 });
		Assert.Equal(QuestState.Error, PlayerData.GetQuestStateByID(20001));
		Assert.Equal(10001, QuestWrapper.MainQuestID);
		Assert.Equal(QuestState.Started, QuestWrapper.MainQuestState);

		PlayerData.UpdateQuests(new[] { M(10001, QuestState.Accepted), M(20001, QuestState.Accepted, 2) }, null);
		MissionInfo daily = QuestWrapper.GetQuestInfoList().Find(m => m.m_Id == 20001);
		Assert.Equal(2, daily.m_CurSchedule);
		Assert.Equal(3, daily.m_TotalSchedule);
		Assert.Equal(100, daily.m_Gold);
		Assert.DoesNotContain(QuestWrapper.GetQuestInfoList(), m => m.m_Id == 10001);

		PlayerData.UpdateQuestsCur(new[] { M(10001, QuestState.Finished, 1), M(20001, QuestState.Finished, 3) });
		Assert.Equal(QuestState.Finished, QuestWrapper.MainQuestState);
		Assert.Equal(QuestState.Finished, QuestWrapper.GetQuestInfoList().Find(m => m.m_Id == 20001).m_State);

		PlayerData.UpdateQuests(new[] { M(10001, QuestState.Rewarded, 1), M(20001, QuestState.Rewarded, 3), M(40101, QuestState.Rewarded, 1) }, new[] { 10002 });
		Assert.Equal(QuestState.Error, PlayerData.GetQuestStateByID(10001));
		Assert.Equal(QuestState.Error, PlayerData.GetQuestStateByID(20001));
		Assert.Equal(QuestState.Rewarded, PlayerData.GetQuestStateByID(40101));
		Assert.Equal(10002, QuestWrapper.MainQuestID);
	}
}

// Missions, daily rewards, events and activities, each from the town's main screen with the Player's commands.
[Collection("Game jobs")]
public class MissionJobTests
{
	const string Top = "UI Root/UI_MainUI/top/";

	// the town's main screen: reached from the server choice with a new character where the game is not there yet
	static void ToMainScreen()
	{
		CampaignTests.ToMainScreen();
	}

	static string Tree() => GameHarness.Run("tree");
	static string Run(params string[] commands) { GameHarness.Run(commands); return GameHarness.Run("wait 1", "tree"); }

	// a stage won, as the campaign reports it to the server and pays its loot (the battle itself is the campaign's job)
	static void Won(int stage)
	{
		bool done = false;
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(HttpCmd.CmdPveBattleStart(1, stage), (r, j) =>
			UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(HttpCmd.CmdPveBattleResult(3, 0, 0, new System.Collections.Generic.List<int>(), new System.Collections.Generic.List<SuperSkillNode>()),
				(r2, j2) => { PlayerData.UpdateItemChange(GameJson.ToObject<PELVATIA_CommonReward>(j2).ItemChange, j2); done = true; }))));
		for (int i = 0; i < 50 && !done; i++) FrameLoop.Run(0.1f);
	}

	// the main quest: taken on the main screen and handed in to the captain (rewards paid), his report told in the
	// dialogue panel, the next quest's detail panel; each step a command of the quest
	[Fact]
	public void MainQuestIsTakenAndHandedInToTheCaptain()
	{
		ToMainScreen();
		Run("click UI Root/UI_MainUI/taskInfo/task_frame", "wait 3");
		string taken = Run("click UI Root/UI_TaskPanel1/back/back_btn");
		Assert.Contains("\"The forest road\"", taken);
		// taken, the main screen shows its target: the stage's goblin
		Assert.Contains("taskIcon  <goblin_icon>", taken);
		Won(110101);
		int coins = PlayerData.Coin, diamonds = PlayerData.Diamond;
		Run("click UI Root/UI_MainUI/taskInfo/task_frame", "wait 3");
		Assert.Equal(10002, QuestWrapper.MainQuestID);
		Assert.Equal(coins + 100, PlayerData.Coin);

		string tree = Run("click UI Root/UI_MainUI/taskInfo/task_frame", "wait 2");
		Assert.Contains("\"You are back! Is the forest road clear?\"", tree);
		// the report (a talk quest): a touch on the talk moves its lines on; at its end the quest is taken, and the captain
		// takes it in
		Assert.Contains("\"The goblins are gone.\"", Run("click UI Root/UI_TaskPanel2/heipian/jixuduihua/jixuduihua_wenzi"));
		Assert.DoesNotContain("UI_TaskPanel2", Run("click UI Root/UI_TaskPanel2/heipian/jixuduihua/jixuduihua_wenzi", "wait 2"));
		Assert.Contains("wenzikuang1  \"Hand in\"", Run("click UI Root/UI_MainUI/taskInfo/task_frame", "wait 3"));
		Run("click UI Root/UI_TaskPanel1/group1_button/anniu_di", "wait 2", "click UI Root/UI_TaskPanel3/group2_button/lingqujiangli_button/jiehsourenwu2", "wait 3", "click UI Root/UI_HeroLvUp/ok_btn");
		Assert.Equal(10003, QuestWrapper.MainQuestID);
		Assert.Equal(diamonds + 20, PlayerData.Diamond);

		Run("click UI Root/UI_MainUI/taskInfo/task_frame", "wait 3");
		Assert.Equal(QuestState.Accepted, QuestWrapper.MainQuestState);
		tree = Run("click UI Root/UI_TaskPanel1/group1_button/anniu_di", "wait 2");
		Assert.Contains("\"Win stage 1-2.\"", tree);
		Assert.Contains("\"2000\"", tree);
		Assert.Contains("UI_MainUI", Run("click UI Root/UI_TaskPanel3/group2_button/lingqujiangli_button/jiehsourenwu2", "wait 2"));

		// the arena that the first quest opened: its score tiers, none reached, so taking them all brings the client's message
		GameHarness.Run("click UI Root/UI_MainUI/bottom/bottom1/2101/obj_btn");
		GameHarness.WaitFor("jiemiananniu");
		tree = Run("click UI Root/UI_Arena/jiemiananniu/jiangli", "wait 1");
		Assert.Contains("mingci_shuzi  \"60\"", tree);
		Assert.Contains("\"No reward to take yet.\"", GameHarness.Run("click UI Root/UI_ArenaScoreReward/items/ScrollView/First/lbl/yjlq_zu/yjlq", "wait 0.5", "tree"));
		Assert.DoesNotContain("UI_ArenaScoreReward", Run("click UI Root/UI_ArenaScoreReward/back"));
		Assert.Contains("UI_MainUI", Run("click UI Root/UI_Arena/fanhui/liaolifanhui", "wait 1"));
		// a townsman's talk, from his neighbour Faulks's side: the player walks to his side, where his bubble (npc_info's
		// Dialogue2) shows as he comes near, then his words (Dialogue); the talk over, the player stands beside him
		GameHarness.Run("click Character/NPCRoot/NPC_Faulks");
		Assert.Contains("mingzi  \"Faulks\"", GameHarness.WaitFor("UI_TaskPanel1"));
		Assert.Contains("UI_MainUI", Run("click UI Root/UI_TaskPanel1/back/back_btn", "wait 2"));
		GameHarness.Run("click Character/NPCRoot/NPC_Dorin");
		tree = "";
		for (int i = 0; i < 30 && !tree.Contains("UI_TaskPanel1") && !tree.Contains("Town_NPCDialog"); i++)
			tree = GameHarness.Run("tree");
		Assert.Matches("Town_NPCDialog\n(    .*\n)*\\s+words  \"Mind the forest road", tree);
		Assert.Contains("words  \"Mind the forest road", GameHarness.WaitFor("UI_TaskPanel1"));
		Assert.Contains("UI_MainUI", Run("click UI Root/UI_TaskPanel1/back/back_btn", "wait 2"));
		Vector3 dorin = GameObject.Find("Character/NPCRoot/NPC_Dorin").transform.position;
		Assert.InRange(Vector3.Distance(Town_Manager.PlayerCtrl.transform.position, dorin), 1f, GameData.FindNpcInfo(141).TalkDist);
	}

	// the captain's report handed in by an archer (another player, as a second client makes one): it is paid what its panel
	// shows, the quest's Reward5 (UI_TaskPanel3 shows a main hero other than the warrior Reward5 to Reward8)
	[Fact]
	public void AnArcherIsPaidWhatItsQuestPanelShows()
	{
		ToMainScreen();
		SocialTests.Other archer = new SocialTests.Other("Bowman17");
		archer.Post("/game/town/missionaccept", "missionid=10001");
		archer.Post("/game/battle/pvebattlestart", "type=1&id=110101");
		string won = archer.Post("/game/battle/pvebattleresult", "result=3");
		archer.Post("/game/town/missioncomplete", "missionid=10001");
		archer.Post("/game/town/missionaccept", "missionid=10002");
		archer.Post("/game/town/requestdialog", "dialogid=1");
		string paid = archer.Post("/game/town/missioncomplete", "missionid=10002");
		int[] shown = QuestWrapper.FindQuestInfo(10002).Reward5;
		System.Func<string, int> diamonds = reply => int.Parse(System.Text.RegularExpressions.Regex.Match(reply, "\"50003\":(\\d+)").Groups[1].Value);
		Assert.Equal(50003, shown[0]);
		Assert.Equal(diamonds(won) + shown[1], diamonds(paid));
	}

	// the missions: the achievements with their progress; a finished one is taken, its reward paid and the next of its
	// chain shown
	[Fact]
	public void MissionsShowProgressAndPayAFinishedOne()
	{
		ToMainScreen();
		Won(110101);
		Run("click " + Top + "1801/obj_btn", "wait 1");
		string tree = Run("click UI Root/UI_Mission/btn/achievement/weixuanzhong_but/btn");
		Assert.Contains("\"Clear stage 1-1\"", tree);
		Assert.Contains("\"Win 20 stages\"", tree);
		int diamonds = PlayerData.Diamond, coins = PlayerData.Coin;
		tree = Run("click UI Root/UI_Mission/items/ScrollView/30001/get/get_btn", "wait 1");
		Assert.Equal(diamonds + 20, PlayerData.Diamond);
		Assert.Equal(coins + 2000, PlayerData.Coin);
		Assert.Contains("\"Clear stage 1-2\"", tree);
		Assert.Contains("UI_MainUI", Run("click UI Root/UI_MissionDialog/get/get_btn", "click UI Root/UI_Mission/back"));
	}

	// the power reward and the VIP gift among the daily missions: the meal is taken in its hours (stamina rises), out
	// of them it shows its waiting tip and no button; the VIP gift is taken once (sweep tickets)
	[Fact]
	public void PowerRewardInItsHoursAndTheVipGift()
	{
		ToMainScreen();
		// the game's clock moves with the frames run, ahead of the server's wall clock: set right, as a device's clock is
		PlayerData.StartServerTimeMs += DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - PlayerData.SystemTime;
		Run("click " + Top + "1801/obj_btn", "wait 1");
		Run("click UI Root/UI_Mission/btn/daily/weixuanzhong_but/btn");
		float hour = (PlayerData.SystemTime + PlayerData.SystemTimeArea) % 86400000L / 3600000f;
		int power = PlayerData.PvEPower, tickets = ItemWrapper.GetItemCount(55002);
		if (hour >= 12 && hour <= 14 || hour >= 18 && hour <= 20)
		{
			Run("click UI Root/UI_Mission/items/ScrollView/0/get/get_btn", "wait 1", "click UI Root/UI_MissionDialog/get/get_btn");
			Assert.Equal(power + 120, PlayerData.PvEPower);
		}
		else
			Assert.Contains("\"" + GameData.GetLocalText("UI_Mission", hour < 12 ? "dailyGetHp1" : hour < 18 ? "dailyGetHp2" : "dailyGetHp1Next") + "\"", Tree());
		Run("click UI Root/UI_Mission/items/ScrollView/0/get/get_btn", "wait 1");
		Assert.Equal(tickets + 5, ItemWrapper.GetItemCount(55002));
		Assert.Contains("UI_MainUI", Run("click UI Root/UI_MissionDialog/get/get_btn", "click UI Root/UI_Mission/back"));
	}

	// the daily sign-in: this month's list, today's reward taken (its popup), and a sign-in tier not yet due refused
	// with the client's message
	[Fact]
	public void SignInPaysTodayAndRefusesATierNotDue()
	{
		ToMainScreen();
		string tree = Run("click " + Top + "1802/obj_btn", "wait 1");
		Assert.Contains("\"Hero of the month\"", tree);
		Assert.Contains("\"0/3\"", tree);
		int coins = PlayerData.Coin;
		tree = Run("click UI Root/UI_DailyReward/meiriqiandao/lingqu", "wait 1");
		Assert.Equal(coins + 1000, PlayerData.Coin);
		Assert.Contains("\"Signed in 1 days\"", tree);
		Assert.Contains("\"X1000\"", tree);
		tree = Run("click UI Root/UI_DailyAwardGet/ok_btn", "click UI Root/UI_DailyReward/libaomokuai/btn/cz_but");
		Assert.Contains("\"/game/reward/totalsignaward: 1\"", tree);
		// the open screen filled again, as its callers fill it: still one item a day
		int days = System.Text.RegularExpressions.Regex.Matches(tree, "\n          \\d+  \\[button\\]").Count;
		UIManager.GetDailyReward().ReSetData();
		Assert.Equal(days, System.Text.RegularExpressions.Regex.Matches(Run(), "\n          \\d+  \\[button\\]").Count);
		Assert.Contains("UI_MainUI", Run("click UI Root/UI_DailyReward/back"));
		// a make-up of a VIP day, as five days' sign-ins at the VIP level shown offer it, that the server refuses shows no reward
		PELVATIA_SigninAward sign = null;
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(HttpCmd.CmdSigninAward(), (r, j) => sign = GameJson.ToObject<PELVATIA_SigninAward>(j)));
		for (int i = 0; i < 50 && sign == null; i++) FrameLoop.Run(0.1f);
		sign.SignTimes = 5;
		UI_DailyReward.SetSigninAwardData(sign);
		PlayerData.VipLevel = 1;
		tree = Run("click " + Top + "1802/obj_btn", "wait 1", "click UI Root/UI_DailyReward/meiriqiandao/mail_list/ScrollView/4");
		PlayerData.VipLevel = 0;
		sign.SignTimes = 1;
		Assert.Contains("\"/game/reward/resignin: 1\"", tree);
		Assert.DoesNotContain("UI_DailyAwardGet", tree);
		Assert.Contains("UI_MainUI", Run("click UI Root/UI_DailyReward/back"));
	}

	// the seven days: the first day's gift taken; a later day is not open yet (the client's message)
	[Fact]
	public void SevenDaysPayTheFirstDayAndKeepLaterDaysShut()
	{
		ToMainScreen();
		string tree = Run("click " + Top + "1804/obj_btn", "wait 1");
		Assert.Contains("\"Day 1 gift\"", tree);
		int coins = PlayerData.Coin, diamonds = PlayerData.Diamond;
		Run("click UI Root/UI_SevenDay/items/ScrollView/item0/get/get_btn", "wait 1", "click UI Root/UI_MissionDialog/get/get_btn");
		Assert.Equal(coins + 5000, PlayerData.Coin);
		Assert.Equal(diamonds + 10, PlayerData.Diamond);
		Assert.Contains("\"This day has not started yet.\"", GameHarness.Run("click UI Curtain/SevenDayItem/rili/7/bai_bg", "tree"));
		Assert.Contains("UI_MainUI", Run("click UI Root/UI_SevenDay/fanhui/liaolifanhui", "wait 1"));
	}

	// the events: the level gifts not reached yet, the login days' first tier taken
	[Fact]
	public void EventsPayAReachedTier()
	{
		ToMainScreen();
		string tree = Run("click " + Top + "1803/obj_btn", "wait 1");
		Assert.Contains("\"Level gifts 5\"", tree);
		tree = Run("click UI Root/UI_Events/items/ScrollView/12/weixuanzhong_but/btn");
		Assert.Contains("\"Login days 7\"", tree);
		int coins = PlayerData.Coin;
		Run("click UI Root/UI_Events/items1/ScrollView/tongguoditu/0/get/get_btn", "wait 1");
		Assert.Equal(coins + 2000, PlayerData.Coin);
		Assert.Contains("UI_MainUI", Run("click UI Root/UI_MissionDialog/get/get_btn", "click UI Root/UI_Events/back"));
	}

	// the activities and kingdom missions list their stages and days (the training grounds need a higher level: the client's
	// message, whether the gold cave is open at this hour or not), each card the gold that its stages pay; the big event
	// shows its gift
	[Fact]
	public void ActivitiesKingdomMissionsAndTheBigEvent()
	{
		ToMainScreen();
		string tree = Run("click " + Top + "1806/obj_btn", "wait 1");
		Assert.Contains("\"Gold cave\"", tree);
		Assert.Contains("\"Open every day\"", tree);
		string Loot(string list) => string.Join(" ", System.Linq.Enumerable.Select(System.Text.RegularExpressions.Regex.Matches(list, "(\\d+)\n *baoshi_icon"), m => m.Groups[1].Value));
		Assert.Equal("50002 50002", Loot(tree));
		string training = System.Text.RegularExpressions.Regex.Match(tree, "(item\\d+)  \\[button\\]\n *fubenming_wenzi  \"Training grounds\"").Groups[1].Value;
		Assert.Contains("tishiyu  \"Needs level 10.\"", GameHarness.Run("click UI Root/UI_Activity/fuben/ScrollView/" + training, "tree"));
		Run("click UI Root/UI_Activity/back");
		tree = Run("click " + Top + "1807/obj_btn", "wait 1");
		Assert.Contains("\"Border patrol\"", tree);
		Assert.Equal("50002", Loot(tree));
		Run("click UI Root/UI_KingdomMission/back");
		tree = Run("click " + Top + "1805/obj_btn", "wait 1");
		Assert.Contains("\"x50000\"", tree);
		Assert.Contains("UI_MainUI", Run("click UI Root/UI_BigEvent/X"));
	}

	// the gold cave's difficulties below level 10: the lock laid over a closed one (Legend) takes its touch, tells its level
	// and starts nothing; the open one (Easy) starts its stage (the cave is shut from Sunday 5:00 to Monday 5:00: the game's
	// clock is put back to that Sunday's small hours then, an hour that asks no new sign-in)
	[Fact]
	public void GoldCaveStartsOnlyItsOpenDifficulties()
	{
		ToMainScreen();
		long clock = PlayerData.StartServerTimeMs;
		if (GlobalTools.GetDayOfWeek(PlayerData.SystemTime - 5 * 3600000L) == DayOfWeek.Sunday)
			while (GlobalTools.GetDayOfWeek(PlayerData.SystemTime - 4 * 3600000L) != DayOfWeek.Saturday)
				PlayerData.StartServerTimeMs -= 3600000L;
		try
		{
			string cave = System.Text.RegularExpressions.Regex.Match(Run("click " + Top + "1806/obj_btn", "wait 1"), "(item\\d+)  \\[button\\]\n *fubenming_wenzi  \"Gold cave\"").Groups[1].Value;
			const string Choose = "UI Root/UI_ChooseDifficulty/nandu_icon/";
			Run("click UI Root/UI_Activity/fuben/ScrollView/" + cave);
			string tree = GameHarness.Run("click " + Choose + "btn5/5_bg", "tree");
			Assert.Contains("tishiyu  \"Opens at level 10.\"", tree);
			Assert.DoesNotContain("UI_BattleChooseLv3", tree);
			Assert.Contains("meiguankabiaoti  \"Gold cave\"", Run("click " + Choose + "btn0/0_bg", "wait 2"));
			Run("click UI Curtain/UI_BattleChooseLv3/guanbi", "wait 2", "click UI Root/UI_ChooseDifficulty/guanbi");
			Assert.Contains("UI_MainUI", Run("click UI Root/UI_Activity/back", "wait 1"));
		}
		finally { PlayerData.StartServerTimeMs = clock; }
	}

	// the training grounds (weekends: open from Saturday 5:00 to Monday 5:00), their gate of level 10 put at the character's
	// level, on the game's clock put back to small hours, which ask no new sign-in (then both back): at Saturday's 2:00 they
	// are shut (the client's message); at Sunday's, Easy has no lock over it and starts its stage
	[Fact]
	public void TrainingGroundsOpenOnTheWeekend()
	{
		ToMainScreen();
		long clock = PlayerData.StartServerTimeMs;
		tbl_LimitedInfo training = GameData.GetLimitedInfoByIndex(2);
		int gate = training.LimitLv;
		training.LimitLv = Math.Min(gate, PlayerData.GetPlayerLv());
		const string Item = "(item\\d+)  \\[button\\]\n *fubenming_wenzi  \"Training grounds\"";
		try
		{
			while (GlobalTools.GetDayOfWeek(PlayerData.SystemTime) != DayOfWeek.Saturday || GlobalTools.GetDayHour(PlayerData.SystemTime) != 2)
				PlayerData.StartServerTimeMs -= 3600000L;
			string item = System.Text.RegularExpressions.Regex.Match(Run("click " + Top + "1806/obj_btn", "wait 1"), Item).Groups[1].Value;
			Assert.Contains("tishiyu  \"Not open today.\"", GameHarness.Run("click UI Root/UI_Activity/fuben/ScrollView/" + item, "tree"));
			Run("click UI Root/UI_Activity/back");
			PlayerData.StartServerTimeMs += 24 * 3600000L;
			item = System.Text.RegularExpressions.Regex.Match(Run("click " + Top + "1806/obj_btn", "wait 1"), Item).Groups[1].Value;
			Run("click UI Root/UI_Activity/fuben/ScrollView/" + item);
			Assert.Contains("meiguankabiaoti  \"Training grounds\"", Run("click UI Root/UI_ChooseDifficulty/nandu_icon/btn0/0_bg", "wait 2"));
			Run("click UI Curtain/UI_BattleChooseLv3/guanbi", "wait 2", "click UI Root/UI_ChooseDifficulty/guanbi");
			Assert.Contains("UI_MainUI", Run("click UI Root/UI_Activity/back", "wait 1"));
		}
		finally
		{
			PlayerData.StartServerTimeMs = clock;
			training.LimitLv = gate;
		}
	}

	// the world boss's blessings, from its lair on the world map (its gate put at the character's level, then back): the
	// free one taken for nothing, another for its price in diamonds, both shown active
	[Fact]
	public void WorldBossBlessingsFreeAndPaid()
	{
		ToMainScreen();
		tbl_SystemOpenInfo gate = GameData.GetData<tbl_SystemOpenInfo>().Find(r => r.FuncName == "UI_WorldBoss");
		int open = gate.OpenParam;
		gate.OpenParam = Math.Min(open, PlayerData.GetPlayerLv());
		try
		{
			GameHarness.Run("click UI Root/UI_MainUI/bottom/flex/flex_btn");
			GameHarness.WaitFor("map_01");
			GameHarness.Run("click worldmap/map_01/WorldBoss");
			GameHarness.WaitFor("zhufu");
			Assert.Contains("zuanshi_wenzi  \"Free\"", Run("click UI Root/UI_WorldBoss/Buff/zhufu/zhufu", "wait 1"));
			int diamonds = PlayerData.Diamond;
			string tree = Run("click UI Root/UI_ActiveBuff/xinxi", "wait 1", "click UI Root/UI_ActiveBuff/xinxi1", "wait 1");
			Assert.Equal(diamonds - 20, PlayerData.Diamond);
			Assert.Equal(2, tree.Split("zuanshi_wenzi  \"Active\"").Length - 1);
			Run("click UI Root/UI_ActiveBuff/guanbi", "click UI Root/UI_WorldBoss/fanhui/btn_fanhui", "wait 2");
			GameHarness.WaitFor("liaolifanhui");
			GameHarness.Run("wait 2", "click worldmap/map_01/LV_Town01");
			Assert.Contains("UI_MainUI", GameHarness.WaitFor("UI_MainUI", 60));
		}
		finally { gate.OpenParam = open; }
	}

	// the strategy of the month's hero, from his preview on the sign-in screen: his part, skills, states and story
	[Fact]
	public void StrategyOfTheMonthsHero()
	{
		ToMainScreen();
		Run("click " + Top + "1802/obj_btn", "wait 1", "click UI Root/UI_DailyReward/meiriqiandao/icon_frame", "wait 2");
		string tree = Run("click UI Root/UI_HeroPreview/anniu/fanhui/strategy/strategy_btn", "wait 1");
		Assert.Contains("\"[ee0000][Slash][-]Strikes the enemy in front.\"", tree);
		Assert.Contains("state_tag  \"Stun\"", tree);
		Assert.DoesNotContain("UI_Strategy", Run("click UI Root/UI_Strategy/back"));
		Run("click UI Root/UI_HeroPreview/anniu/fanhui/liaolifanhui", "wait 2");
		Assert.Contains("UI_MainUI", Run("click UI Root/UI_DailyReward/back"));
	}
}

// The gold cave's cooldown, after the jobs of the main screen: its wins' experience would change the level-ups that they
// meet.
[Collection("Game jobs activities")]
public class ActivityCooldownTests
{
	// won, the gold cave (Easy) cools down (vip_info ActiveDungeonCooldown): its detail shows the time left and the price of a
	// fight before then (consumer_info 19), which the fight costs; a new login (the game's own, its cooldowns forgotten
	// before) brings the cooldown back. The cave is shut from Sunday 5:00 to Monday 5:00: the game's clock is put back to that
	// Sunday's small hours then, as for the cave's difficulties
	[Fact]
	public void GoldCaveWinCoolsItDownAndAFightBeforeThenIsPaid()
	{
		CampaignTests.ToMainScreen();
		const string Choose = "UI Root/UI_ChooseDifficulty/nandu_icon/", Detail = "UI Curtain/UI_BattleChooseLv3/";
		long shift = 0;
		void Saturday()
		{
			if (GlobalTools.GetDayOfWeek(PlayerData.SystemTime - 5 * 3600000L) == DayOfWeek.Sunday)
				for (; GlobalTools.GetDayOfWeek(PlayerData.SystemTime - 4 * 3600000L) != DayOfWeek.Saturday; shift += 3600000L)
					PlayerData.StartServerTimeMs -= 3600000L;
		}
		string Run(params string[] commands) { GameHarness.Run(commands); return GameHarness.Run("wait 1", "tree"); }
		string Easy()
		{
			string list = Run("click UI Root/UI_MainUI/top/1806/obj_btn", "wait 1");
			Run("click UI Root/UI_Activity/fuben/ScrollView/" + System.Text.RegularExpressions.Regex.Match(list, "(item\\d+)  \\[button\\]\n *fubenming_wenzi  \"Gold cave\"").Groups[1].Value);
			return Run("click " + Choose + "btn0/0_bg", "wait 2");
		}
		void Fight()
		{
			GameHarness.Run("click " + Detail + "chuji_button");
			GameHarness.WaitFor("zhizuoyici", 300);
			GameHarness.Run("click UI Root/UI_BattleWin/jixumaoxian/zhizuoyici");
			GameHarness.WaitFor("UI_ChooseDifficulty", 60);
		}
		Saturday();
		try
		{
			Assert.DoesNotContain("tiaozhan_cd", Easy());
			CampaignTests.FullStamina();
			Fight();
			string tree = Run("click " + Choose + "btn0/0_bg", "wait 2");
			Assert.Contains("tiaozhan_cd  \"Ready in ", tree);
			Assert.Contains("1350  \"10\"", tree);
			int diamonds = PlayerData.Diamond;
			Fight();
			Assert.Equal(diamonds - 10, PlayerData.Diamond);
			Run("click UI Root/UI_ChooseDifficulty/guanbi", "click UI Root/UI_Activity/back");
			PlayerData.StageCD.Clear();
			UI_CreateCharacter.InitPlayer(PlayerData.PID);
			GameHarness.WaitFor("UI_MainUI", 60);
			shift = 0;
			Saturday();
			Assert.Contains("tiaozhan_cd  \"Ready in ", Easy());
			Run("click " + Detail + "guanbi", "wait 2", "click UI Root/UI_ChooseDifficulty/guanbi");
			Assert.Contains("UI_MainUI", Run("click UI Root/UI_Activity/back", "wait 1"));
		}
		finally { PlayerData.StartServerTimeMs += shift; }
	}
}
