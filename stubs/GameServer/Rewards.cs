// Stand-in for the game's server: the quests beside the main line (daily, achievement, seven-day and hero collection
// quests of quest_info, given at creation and counted from the stages won), the daily rewards (the sign-in with this
// month's list and its tiers of sign_accumulation, the stamina meals, the VIP gift, the world boss reward), the arena score
// tiers (arena_score_reward), the events this server runs (level gift, login days, seven days, the recharge gift), the
// rewards taken once (evaluation), the world boss's blessings, gift codes (none valid here: rt 1 "WrongGiftNum"); no
// entrust refreshed or unlocked here (the entrusts: Pvp.cs). A reward that is not due yet is refused with rt 1.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public static class Rewards
{
	// the flag-by-key stores of the arena score tiers and the sign-in tiers (UI_ArenaScoreReward, UI_DailyReward)
	const int ArenaScoreKey = 104, SignKey = 105;
	// the daily flags of FlagValueEx: lunch, dinner, VIP gift, world boss reward (UI_Mission), the big wheel's free turn
	const int Lunch = 15, Dinner = 16, VipGift = 37, BossReward = 48, WheelFree = 63;
	// the VIP count of the world boss fights of the day (UI_Mission.initWorldBossReward)
	const int BossFights = 108;
	// the month's hero of the sign-in list
	const int Hero = 10064;

	public static void Register()
	{
		Dictionary<string, Func<Req, J>> r = Program.Routes;
		r["/game/reward/signinaward"] = q => Program.Ok(SignInfo(q.P));
		r["/game/reward/signin"] = SignIn;
		r["/game/reward/resignin"] = ReSignIn;
		r["/game/reward/totalsignaward"] = TotalSignAward;
		r["/game/reward/signex"] = q => Program.Err(1, "not available without a purchase");
		r["/game/reward/noticeaward"] = Social.NoticeAward;
		r["/game/reward/eventaward"] = EventAward;
		// the rating's gift: config's CommentGift, its item ids then their counts, as UI_UserEvaluation shows it
		r["/game/reward/evaluateaward"] = q =>
		{
			J reply = Game.Once(q, "evaluate");
			int[] gift = Tables.Ints(Tables.Load("config") as JsonObject, "CommentGift");
			for (int i = 0; i < gift.Length / 2 && (int)reply["rt"] == 0; i++)
				q.P.Give(gift[i], gift[i + gift.Length / 2]);
			return reply;
		};
		r["/game/reward/cdkeyaward"] = q => Program.Err(1, "no such gift code");
		r["/game/reward/poweraward"] = PowerAward;
		r["/game/reward/vipaward"] = VipAward;
		r["/game/reward/bossaward"] = BossAward;
		r["/game/reward/arenapointaward"] = ArenaPointAward;

		foreach (string path in new[] { "/game/town/refreshentrust", "/game/hero/unlockentrust" })
			r[path] = q => Program.Err(1, "no such entrust");
	}

	public static string Today => DateTime.Now.ToString("yyyyMMdd");

	// a new day: the daily flags, the friends' gifts, the sign-in of the day and the daily quests (genre 2: their progress, taken again) start
	// again, one more day of logins counts for its event
	public static void NewDay(Player p)
	{
		if (p.Day == Today)
			return;
		bool dayBefore = p.Day.Length > 0;
		if (p.Day.Length > 0 && p.Day.Substring(0, 6) != Today.Substring(0, 6))
		{
			p.SignTimes = 0;
			p.DoubleFlag = 0;
		}
		// the world boss's awards of the last day (and of its week, at a new week), by mail (Game.BossMail)
		Game.BossMail(p);
		p.Day = Today;
		foreach (int i in new[] { Lunch, Dinner, VipGift, BossReward, WheelFree })
			p.FlagValueEx &= ~(1L << i);
		p.VipCounts.Remove(BossFights);
		p.GiftsSent.Clear();
		// the arena's tries, the guild's donations (VipConfigType.DonateCount) and the salute (Worship_Count) of the day;
		// the arena's daily band of the rank held, by a system mail (Game.ArenaMail)
		p.PvPPower = Math.Max(p.PvPPower, Player.PvPTries);
		p.VipCounts.Remove(112);
		p.VipCounts.Remove(102);
		if (dayBefore && Pvp.Ladder.Contains(p))
			Game.ArenaMail(p);
		// the tavern's free bronze calls and VIP gold calls, the shops' refreshes, the tower's resets, and the stamina, skill
		// points, arena tries, gold exchanges, robbery target changes and activities' tries bought (VipConfigType 1-3, 8, 9, 16,
		// 24), of the day
		p.FreeTimes = 0;
		foreach (int k in new[] { 1, 2, 3, 8, 9, 16, 24, 4, 5, 6, 7, 29, 109, Game.TowerResets, Game.TowerBought })
			p.VipCounts.Remove(k);
		// the drift bottles of the day (drift_bottle_info DailyLimit): the islands' back on them, the expedition's to open
		// again; the plunder map's refreshes of the day
		p.Taken.RemoveWhere(k => k.StartsWith("bottle"));
		for (int i = 0; i < Pvp.Stops; i++)
			p.FlagMap.Remove(Social.ExpeditionDrift + i);
		p.VipCounts.Remove(Pvp.PlunderRefreshes);
		// the stages' tries of the day (stage_info DailyTimeLimit), and those bought, a hard stage's counted by its id
		p.StageCount.Clear();
		p.BuyLimit.Clear();
		foreach (int k in p.VipCounts.Keys.Where(k => Tables.Row("stage_info", "StageID", k) != null).ToList())
			p.VipCounts.Remove(k);
		foreach (Mission m in p.Missions.Values.Where(m => Tables.Int(Start.Quest(m.MissionID), "Genre") == 2).ToList())
		{
			m.Schedule = 0;
			Accept(p, m.MissionID);
		}
		p.FlagMap[LoginDays.Index] = (p.FlagMap.TryGetValue(LoginDays.Index, out int n) ? n : 0) + 1;
		// the heroes for hire and the robbery's islands of the day
		Pvp.NewDay(p);
	}

	// ---- quests beside the main line

	// the daily, achievement, seven-day and collection quests that no quest leads to are accepted from the start
	public static void NewPlayer(Player p)
	{
		HashSet<int> next = new HashSet<int>(Tables.Rows("quest_info").SelectMany(q => Tables.Ints(q, "NextID")));
		foreach (JsonObject q in Tables.Rows("quest_info"))
			if (Tables.Int(q, "Genre") != 3 && !next.Contains(Tables.Int(q, "MissionID")))
				Accept(p, Tables.Int(q, "MissionID"));
		NewDay(p);
	}

	// a quest beside the main line is taken at once; one without a condition (type 2), or whose stage is won already, is done
	public static void Accept(Player p, int id)
	{
		JsonObject q = Start.Quest(id);
		bool done = Tables.Int(q, "Type") == 2 || Tables.Int(q, "Type") == 4 && p.Stars.ContainsKey(Tables.Int(q, "CompleteParam1"));
		p.SetMission(id, done ? 2 : 1, done ? 1 : 0);
	}

	// a won stage (counted on its day): a quest on that stage (type 4) is done, a quest that sends the player to the stages
	// counts one more
	public static void StageWon(Player p, int stage)
	{
		foreach (Mission m in p.Missions.Values.Where(m => m.State == 1).ToList())
		{
			JsonObject q = Start.Quest(m.MissionID);
			if (Tables.Int(q, "Genre") == 3)
				continue;
			if (Tables.Int(q, "Type") == 4)
			{
				if (Tables.Int(q, "CompleteParam1") == stage)
					p.SetMission(m.MissionID, 2, 1);
			}
			else if (Tables.Int(q, "JumpInterface") == 2)
				p.SetMission(m.MissionID, m.Schedule + 1 >= Tables.Int(q, "CompleteParam1") ? 2 : 1, m.Schedule + 1);
		}
	}

	// a quest's reward: its gold ([item, count]), its experience, its items (slots 1-4, or by the player's class with
	// RewardType 1: slots 1-4 for class 0, 5-8 for class 2, as QuestWrapper.GetQuestRewardInfo shows them; a main-line
	// quest's by the main hero, as UI_TaskPanel3 shows them by HeroWrapper.PlayerIndex: slots 1-4 for 10001, 5-8 for
	// another); a seven-day quest waits for its day, and its gift (tab 4) costs its price in diamonds
	public static bool QuestReward(Player p, JsonObject q)
	{
		if (Tables.Int(q, "Genre") == 4 && (Tables.Int(q, "Days") > SevenDay(p) || Tables.Int(q, "Tabs") == 4 && !p.Spend(Player.Diamond, Tables.Int(q, "CompleteParam1"))))
			return false;
		int[] gold = Tables.Ints(q, "Gold");
		if (gold.Length > 1)
			p.Give(gold[0], gold[1]);
		p.AddExp(p.Main, Tables.Int(q, "EXP"));
		int heroClass = Tables.Int(Tables.Row("hero_info", "ID", p.Main?.id ?? 0), "Class");
		bool mainLine = Tables.Int(q, "Genre") == 3;
		int first = mainLine ? (p.Main?.id == 10001 ? 1 : 5) : Tables.Int(q, "RewardType") == 1 && heroClass == 2 ? 5 : 1;
		if (mainLine || Tables.Int(q, "RewardType") == 0 || Tables.Int(q, "RewardType") == 1 && (heroClass == 0 || heroClass == 2))
			for (int i = first; i < first + 4; i++)
				p.GiveAll(new[] { Tables.Ints(q, "Reward" + i) });
		return true;
	}

	// the day of the seven days, from 5 o'clock of the creation day (as UI_SevenDay counts it)
	static int SevenDay(Player p)
	{
		DateTime created = DateTimeOffset.FromUnixTimeMilliseconds(p.CreateTime).LocalDateTime;
		DateTime start = created.AddHours(-5).Date.AddHours(5);
		return Math.Max(1, (int)Math.Ceiling((DateTime.Now - start).TotalDays));
	}

	// ---- daily rewards

	// this month's sign-in list: Award[0] names the month's hero, then a day each; the hero on the last day, every fifth
	// day paid double from VIP 1
	static object[] MonthAward()
	{
		int days = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
		List<object> list = new List<object> { new J { ["Group"] = DateTime.Now.Month, ["Index"] = 0, ["RewID"] = new[] { Hero }, ["RewNum"] = new[] { 1 }, ["VipLv"] = 0 } };
		for (int d = 1; d <= days; d++)
		{
			int[] reward = d == days ? new[] { Hero, 1 } : d % 2 == 1 ? new[] { Player.Coin, 1000 * d } : new[] { Player.Diamond, 5 * d };
			list.Add(new J { ["Group"] = DateTime.Now.Month, ["Index"] = d, ["RewID"] = new[] { reward[0] }, ["RewNum"] = new[] { reward[1] }, ["VipLv"] = d % 5 == 0 ? 1 : 0 });
		}
		return list.ToArray();
	}

	static J DayAward(int day) => (J)MonthAward()[day];

	public static J SignInfo(Player p)
	{
		NewDay(p);
		return new J { ["SignFlag"] = p.Taken.Contains("sign" + Today) ? 1 : 0, ["SignTimes"] = p.SignTimes, ["DoubleFlag"] = p.DoubleFlag, ["Award"] = MonthAward() };
	}

	// the next day of the list, paid double when the player's VIP level reaches the day's
	static J SignIn(Req q)
	{
		Player p = q.P;
		if (p.SignTimes >= MonthAward().Length - 1 || !p.Taken.Add("sign" + Today))
			return Program.Err(1, "signed in today");
		J day = DayAward(++p.SignTimes);
		int vip = (int)day["VipLv"];
		bool twice = vip > 0 && p.VipLv >= vip;
		if (twice)
			p.DoubleFlag |= 1 << (p.SignTimes - 1);
		p.Give(((int[])day["RewID"])[0], ((int[])day["RewNum"])[0] * (twice ? 2 : 1));
		p.TotalSignTimes++;
		return Program.Ok();
	}

	// a day signed at single value whose VIP level the player has now: its reward once more
	static J ReSignIn(Req q)
	{
		Player p = q.P;
		int date = q.Int("date");
		if (date < 1 || date > p.SignTimes || (p.DoubleFlag & (1 << (date - 1))) != 0)
			return Program.Err(1, "nothing to sign again");
		J day = DayAward(date);
		if ((int)day["VipLv"] <= 0 || p.VipLv < (int)day["VipLv"])
			return Program.Err(1, "VIP level too low");
		p.DoubleFlag |= 1 << (date - 1);
		p.Give(((int[])day["RewID"])[0], ((int[])day["RewNum"])[0]);
		return Program.Ok();
	}

	// a tier of sign_accumulation (by its Index) once the sign-ins reach its days
	static J TotalSignAward(Req q)
	{
		Player p = q.P;
		int index = q.Int("index");
		JsonObject tier = Tables.Row("sign_accumulation", "Index", index);
		if (tier == null || p.TotalSignTimes < Tables.Int(tier, "Days") || p.HasFlagSet(SignKey, index))
			return Program.Err(1, "not signed in enough");
		p.FlagSet(SignKey, index);
		for (int i = 1; i <= 3; i++)
			p.GiveAll(new[] { Tables.Ints(tier, "Reward" + i) });
		return Program.Ok();
	}

	// the meal of the hour (local time): lunch from 12 to 14, dinner from 18 to 20, once each a day; rt 1 out of hours
	static J PowerAward(Req q)
	{
		Player p = q.P;
		double hour = DateTime.Now.TimeOfDay.TotalHours;
		int meal = hour >= 12 && hour <= 14 ? Lunch : hour >= 18 && hour <= 20 ? Dinner : 0;
		if (meal == 0 || p.FlagEx(meal))
			return Program.Err(1, "no meal now");
		p.FlagValueEx |= 1L << meal;
		p.Power = p.CurPower() + 120;
		return Program.Ok(new J { ["CurPvEPower"] = p.CurPower(), ["FlagValueEx"] = p.FlagValueEx });
	}

	// the VIP level's daily gift (GiftItem of vip_info)
	static J VipAward(Req q)
	{
		Player p = q.P;
		int[] gift = Tables.Ints(Tables.Row("vip_info", "VIPLv", p.VipLv), "GiftItem");
		if (gift.Length < 2 || gift[0] <= 0 || p.FlagEx(VipGift))
			return Program.Err(1, "no VIP gift now");
		p.FlagValueEx |= 1L << VipGift;
		p.Give(gift[0], gift[1]);
		return Program.Ok(new J { ["CurPvEPower"] = p.CurPower(), ["FlagValueEx"] = p.FlagValueEx });
	}

	// the world boss reward of the day, once the boss was fought today: 5 diamonds and 75000 gold, as UI_Mission shows it
	static J BossAward(Req q)
	{
		Player p = q.P;
		if (!p.VipCounts.TryGetValue(BossFights, out int fights) || fights < 1 || p.FlagEx(BossReward))
			return Program.Err(1, "no boss fought today");
		p.FlagValueEx |= 1L << BossReward;
		p.Give(Player.Diamond, 5);
		p.Give(Player.Coin, 75000);
		return Program.Ok(new J { ["CurPvEPower"] = p.CurPower(), ["FlagValueEx"] = p.FlagValueEx });
	}

	// a tier of arena_score_reward (by its row), or every reached tier (index -1), once the arena points reach its score;
	// an empty ItemChange when none is due (the client tells the player so)
	static J ArenaPointAward(Req q)
	{
		Player p = q.P;
		List<JsonObject> tiers = Tables.Rows("arena_score_reward");
		int index = q.Int("index");
		for (int i = 0; i < tiers.Count; i++)
			if ((index == -1 || index == i) && p.ArenaPoint >= Tables.Int(tiers[i], "Score") && !p.HasFlagSet(ArenaScoreKey, i))
			{
				p.FlagSet(ArenaScoreKey, i);
				int[] ids = Tables.Ints(tiers[i], "RewardID"), nums = Tables.Ints(tiers[i], "RewardNum");
				for (int k = 0; k < ids.Length && k < nums.Length; k++)
					p.Give(ids[k], nums[k]);
			}
		J reply = Program.Ok();
		p.Flush(reply);
		if (!reply.ContainsKey("ItemChange"))
			reply["ItemChange"] = new J { ["Multi"] = new J(), ["Unique"] = new object[0] };
		return reply;
	}

	// ---- the world boss's blessings of the day (worldboss_buff_info): the free one (FreeBuff, the first) and the others for
	// their price in diamonds, each once a day; CurBuff holds the indexes taken

	public static int[] BossBuffs() => Tables.Rows("worldboss_buff_info").Select(b => Tables.Int(b, "ID")).ToArray();

	public static int[] CurBuff(Player p) => Enumerable.Range(0, BossBuffs().Length).Where(i => p.Taken.Contains("bossbuff" + Today + i)).ToArray();

	public static J BuyBossBuff(Req q)
	{
		Player p = q.P;
		int index = q.Int("index");
		if (index < 0 || index >= BossBuffs().Length || p.Taken.Contains("bossbuff" + Today + index)
			|| index != 0 && !p.Spend(Player.Diamond, Tables.Int(Tables.Rows("worldboss_buff_info")[index], "Price")))
			return Program.Err(1, "no such blessing");
		p.Taken.Add("bossbuff" + Today + index);
		return Program.Ok();
	}

	// ---- events

	class Event
	{
		public int Index, ID, Priority;
		public string Name, Desc, Icon;
		public int Days;
		// the tiers: the level, the days or the amount each needs, and their rewards [item, count, item, count...]
		public int[][] Tiers;
		public bool Reached(Player p, int param) => ID == 0 ? p.Level >= param : ID == 1 ? (p.FlagMap.TryGetValue(Index, out int n) ? n : 0) >= param : false;
	}

	// the events this server runs: EventIndex is the key their taken tiers are kept under (PlayerData.GetFlagByKeyAndId)
	static readonly Event LevelGift = new Event { Index = 11, ID = 0, Priority = 1, Name = "Level gifts", Desc = "Reach a level to take its gift.", Icon = "Gold1", Days = 365,
		Tiers = new[] { new[] { 5, Player.Diamond, 20, Player.Coin, 5000 }, new[] { 10, Player.Diamond, 50, Player.Coin, 10000 }, new[] { 15, Player.Diamond, 80 }, new[] { 20, Player.Diamond, 100, Player.Coin, 20000 } } };
	static readonly Event LoginDays = new Event { Index = 12, ID = 1, Priority = 2, Name = "Login days", Desc = "Log in on several days to take the gifts.", Icon = "Gold2", Days = 30,
		Tiers = new[] { new[] { 1, Player.Coin, 2000 }, new[] { 2, Player.Diamond, 10 }, new[] { 3, Player.Coin, 5000 }, new[] { 5, Player.Diamond, 30 }, new[] { 7, Player.Diamond, 50, Player.Coin, 10000 } } };
	static readonly Event SevenDays = new Event { Index = 13, ID = 9, Priority = 3, Name = "Seven days", Desc = "The quests of the first seven days.", Icon = "Gold1", Days = 9, Tiers = new int[0][] };
	static readonly Event RechargeGift = new Event { Index = 14, ID = 17, Priority = 4, Name = "Recharge gift", Desc = "Recharge to take the gift.", Icon = "Gold2", Days = 30,
		Tiers = new[] { new[] { 100, Player.Diamond, 100, Player.Coin, 50000 } } };
	static readonly Event[] s_Events = { LevelGift, LoginDays, SevenDays, RechargeGift };

	// the events as the client reads them (PlayerData.InitPlayer: "Events"), from the player's creation on
	public static object[] Events(Player p) => s_Events.Select(e => new J
	{
		["EventIndex"] = e.Index, ["EventID"] = e.ID, ["StartTime"] = p.CreateTime - 60000, ["EndTime"] = p.CreateTime + e.Days * 86400000L, ["Priority"] = e.Priority,
		["Name"] = e.Name, ["Icon"] = e.Icon, ["Desc"] = e.Desc, ["AddedTimes"] = 0,
		["Param"] = e.Tiers.Select(t => new J { ["Param"] = t[0], ["Desc"] = e.Name + " " + t[0], ["Reward"] = Items(t).Select(i => new J { ["id"] = i[0], ["count"] = i[1] }).ToArray() }).ToArray(),
	}).ToArray();

	static IEnumerable<int[]> Items(int[] tier)
	{
		for (int i = 1; i + 1 < tier.Length; i += 2)
			yield return new[] { tier[i], tier[i + 1] };
	}

	// a tier of an event (index: its EventIndex, param: the tier's level or days) once reached, once
	static J EventAward(Req q)
	{
		Player p = q.P;
		Event e = s_Events.FirstOrDefault(x => x.Index == q.Int("index"));
		if (e == null)
			return Shops.TakeGift(q);
		int[] tier = e?.Tiers.FirstOrDefault(t => t[0] == q.Int("param"));
		if (tier == null || !e.Reached(p, tier[0]) || p.HasFlagSet(e.Index, tier[0]))
			return Program.Err(1, "not reached");
		p.FlagSet(e.Index, tier[0]);
		int heroes = p.Heros.Count;
		foreach (int[] it in Items(tier))
			p.Give(it[0], it[1]);
		return Program.Ok(new J { ["Heros"] = p.Heros.Skip(heroes).Select(h => h.id).ToArray() });
	}
}
