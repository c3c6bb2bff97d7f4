// Stand-in for the game's server: battles and their results (campaign stages and sweeps, star boxes, the tower, the
// world boss, the arena, plunder, the expedition, hired heroes). The client fights the battles itself and reports
// the outcome; where the server decides one (arena, plunder), the side with the higher fight point wins.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public static class Game
{
	static readonly Random s_Random = new Random();
	static readonly Dictionary<int, J> s_Replays = new Dictionary<int, J>();
	// each stage's best combo and the player holding it
	static readonly Dictionary<int, (int Combo, int Pid)> s_Combos = new Dictionary<int, (int Combo, int Pid)>();
	static readonly List<J> s_WarReports = new List<J>();
	// the world boss's damage by player, of each day (its date, as Rewards.Today) and of each week (from Monday: its Monday's date)
	static readonly Dictionary<string, Dictionary<int, int>> s_BossDays = new Dictionary<string, Dictionary<int, int>>(), s_BossWeeks = new Dictionary<string, Dictionary<int, int>>();
	// the world boss's revive time: a fight leaves the player down (a ghost in the lair) for ten minutes, until then
	static readonly Dictionary<int, long> s_BossCD = new Dictionary<int, long>();
	const long BossRevive = 10 * 60 * 1000;
	// the activities' cooldowns by player: an activity's group (stage_info StageIndex, as the client keys PlayerData.StageCD)
	// and the time it ends
	static readonly Dictionary<int, Dictionary<int, long>> s_StageCD = new Dictionary<int, Dictionary<int, long>>();

	public static void Register()
	{
		Dictionary<string, Func<Req, J>> r = Program.Routes;
		r["/game/battle/pvebattlestart"] = q =>
		{
			if (Tries(q.P, q.Int("id")) == 0)
				return Program.Err(1, "no tries left");
			// an activity's fight (type 1) inside its cooldown is paid: consumer_info 19 (VipConfigType.ClearLimitStageCD), its
			// first price, as the client shows it (it counts no skip)
			int group = Tables.Int(Tables.Row("stage_info", "StageID", q.Int("id")), "StageIndex");
			if (q.Int("type") == 1 && StageCD(q.P).GetValueOrDefault(group) > Program.Now
				&& !q.P.Spend(Player.Diamond, Tables.Ints(Tables.Row("consumer_info", "Index", SkipCD), "Value").FirstOrDefault()))
				return Program.Err(1, "not enough diamonds");
			q.P.CurStage = q.Int("id");
			return Program.Ok(new J { ["LootInfo"] = Loot(q.P.CurStage), ["GoblinRound"] = -1, ["Code"] = (long)s_Random.Next() });
		};
		r["/game/battle/pvebattleresult"] = q =>
		{
			int stars = q.Int("result");
			Player p = q.P;
			bool newCombo = false;
			// an activity's fight, won or lost, starts its cooldown (vip_info ActiveDungeonCooldown, in seconds), as the client
			// starts it
			int group = Tables.Int(Tables.Row("stage_info", "StageID", p.CurStage), "StageIndex");
			if (group > 0)
				StageCD(p)[group] = Program.Now + Tables.Int(Tables.Row("vip_info", "VIPLv", p.VipLv), "ActiveDungeonCooldown") * 1000L;
			// a hired hero in the team has one fight less (Pvp.Hire); after his last he leaves the heroes and the team (as the
			// client's CheckRentHeroIsLeave would)
			foreach (Hero h in p.Lineup.Select(p.Hero).Where(h => h != null && h.limittime > 0).ToList())
				if (--p.Changed(h).limittime == 0)
				{
					p.Heros.Remove(h);
					p.Lineup = p.Lineup.Select(i => i == h.index ? 0 : i).ToArray();
				}
			// a tower floor new, or the top one short of three stars, ends on its pass screen (UI_EchoChromePass), which shows
			// rewards only on a full-star pass: won short of three stars there, the floor pays nothing; any other floor ends on
			// the win screen (UI_BattleWin), which shows its items and the gold picked up in the fight (none in the tower)
			bool tower = p.CurStage / 10000 == 30, pass = tower && p.CurStage >= TowerTop(p) && p.Stars.GetValueOrDefault(p.CurStage) < 3;
			bool pay = !tower || pass && stars == 3;
			if (stars > 0)
			{
				StageWin(p, p.CurStage, 1, pay);
				if (tower && !pass)
					p.GiveAll(Drop(p.CurStage));
				p.Stars[p.CurStage] = Math.Max(stars, p.Stars.TryGetValue(p.CurStage, out int old) ? old : 0);
				p.StageStar = p.Stars.Values.Sum() - p.SpentStar;
				if (tower)
				{
					p.TowerLayer = p.CurStage;
					if (p.CurStage == TowerTop(p))
						p.TowerTime = Program.Now;
				}
				s_Replays[p.CurStage] = new J { ["Attacker"] = TargetInfo(p, p.Lineup, p.Leader), ["AttackerName"] = p.Name, ["AttackerID"] = p.Pid, ["GoblinRound"] = -1, ["StageID"] = p.CurStage, ["Time"] = Program.Now, ["Star"] = stars, ["Supers"] = new object[0] };
				// the stage's best combo (the client's maxcombo of a won fight; a story battle sends -1) and who holds it
				newCombo = q.Int("maxcombo") > s_Combos.GetValueOrDefault(p.CurStage).Combo;
				if (newCombo)
					s_Combos[p.CurStage] = (q.Int("maxcombo"), p.Pid);
			}
			(int best, int holder) = s_Combos.GetValueOrDefault(p.CurStage);
			return Program.Ok(new J { ["StageStar"] = p.StageStar, ["Loots"] = stars > 0 && pay ? new[] { Loot(p.CurStage) } : new J[0], ["CurPvEPower"] = p.CurPower(), ["NewMail"] = p.Mails.Count(m => m.bOpened == 0), ["FirstCombo"] = best, ["FirstComboName"] = World.FindPlayer(holder)?.Name ?? "", ["NewCombo"] = newCombo ? 1 : 0 });
		};
		r["/game/battle/pvebattleseckill"] = q =>
		{
			// type 0 sweeps once; type 1 up to three times on a stage with a daily limit, else ten times; never more than the
			// tries left: a ticket (55002) each, the tickets missing bought at consumer_info's sweep price for so many
			// (CostType.Sweep, as the buy dialog shows it)
			int stage = q.Int("id"), limit = Tables.Int(Tables.Row("stage_info", "StageID", stage), "DailyTimeLimit");
			int times = Math.Min(q.Int("type") == 0 ? 1 : limit > 0 ? 3 : 10, Tries(q.P, stage));
			if (!q.P.Stars.ContainsKey(stage))
				return Program.Err(1, "stage not cleared");
			if (times == 0)
				return Program.Err(1, "no tries left");
			int tickets = Math.Min(times, q.P.Count(Ticket));
			int[] prices = Tables.Ints(Tables.Row("consumer_info", "Index", SweepPrice), "Value");
			int price = times == tickets || prices.Length == 0 ? 0 : prices[Math.Min(times - tickets, prices.Length) - 1];
			if (q.P.Count(Player.Diamond) < price * (times - tickets))
				return Program.Err(1, "not enough diamonds");
			List<object> loots = new List<object>();
			for (int i = 0; i < times && StageWin(q.P, stage, 0); i++)
			{
				if (i < tickets)
					q.P.Spend(Ticket, 1);
				else
					q.P.Spend(Player.Diamond, price);
				loots.Add(Loot(stage));
			}
			if (loots.Count == 0)
				return Program.Err(1, "no stamina");
			return Program.Ok(new J { ["Loots"] = loots, ["CurPvEPower"] = q.P.CurPower(), ["StageStar"] = q.P.StageStar });
		};
		r["/game/battle/stagereplay"] = q => s_Replays.TryGetValue(q.Int("stageid"), out J rep) ? Program.Ok(new J { ["Replay"] = rep }) : Program.Err(1, "no replay");
		r["/game/hero/activestar"] = q =>
		{
			// the next count tiers of hero_potential_info, each at its Cost in stage stars; too few stars refuse them all (rt 1)
			int[] costs = Enumerable.Range(q.P.ActiveStar + 1, Math.Max(0, q.Int("count"))).Select(id => Tables.Row("hero_potential_info", "ID", id)).Select(row => row == null ? int.MaxValue : Tables.Int(row, "Cost")).ToArray();
			if (costs.Any(c => c == int.MaxValue) || costs.Sum(c => (long)c) > q.P.StageStar)
				return Program.Ok(new J { ["rt"] = 1, ["ActiveStar"] = q.P.ActiveStar, ["StageStar"] = q.P.StageStar });
			q.P.ActiveStar += costs.Length;
			q.P.SpentStar += costs.Sum();
			q.P.StageStar -= costs.Sum();
			return Program.Ok(new J { ["ActiveStar"] = q.P.ActiveStar, ["StageStar"] = q.P.StageStar });
		};
		r["/game/reward/advcancedstagebox"] = q => Once(q, "stagebox" + q.Int("chestid"));
		// a dungeon's star chest (id: the dungeon, type: the chest 0-2) once the stars of its normal and hard stages reach the
		// chest's count (as StageWrapper.GetStarNumsByDungeonID counts them)
		r["/game/reward/worldaward"] = q =>
		{
			int dungeon = q.Int("id"), chest = q.Int("type");
			JsonObject row = Tables.Row("dungeonchest_info", "ID", dungeon);
			int[] need = Tables.Ints(row, "ChestStar");
			if (chest < 0 || chest >= need.Length || q.P.Stars.Where(kv => kv.Key / 100000 is 1 or 2 && kv.Key / 100 % 100 == dungeon).Sum(kv => kv.Value) < need[chest])
				return Program.Err(1, "not enough stars");
			J reply = Once(q, "worldaward" + dungeon + "_" + chest);
			if ((int)reply["rt"] != 0)
				return reply;
			int[] items = Tables.Ints(row, "Chest" + (chest + 1) + "Rew"), counts = Tables.Ints(row, "Chest" + (chest + 1) + "Num");
			for (int i = 0; i < items.Length && i < counts.Length; i++)
				q.P.Give(items[i], counts[i]);
			q.P.FlagSet(1002, dungeon * 10 + chest);
			return reply;
		};
		r["/game/shop/buyitem"] = BuyItem;

		// tower
		// a reset of the tower: the first of the day free, each next one bought before (buyitem VipConfigType.BuyTower, as
		// UI_EchoChromeMain asks it); counted under BuyTowerResetTime
		r["/game/battle/resettower"] = q =>
		{
			int resets = q.P.VipCounts.GetValueOrDefault(TowerResets);
			if (resets > 0 && q.P.VipCounts.GetValueOrDefault(TowerBought) < resets)
				return Program.Err(1, "no resets left");
			q.P.VipCounts[TowerResets] = resets + 1;
			q.P.TowerLayer = 0;
			return Program.Ok();
		};
		// the tower's sweep to a floor: each floor won before from the one stood on up to it, paid as a won floor pays; to the
		// highest floor won, at three stars, up to the one below it, which the client then shows to fight (UI_EchoChromeSweep's
		// sweep that does not pass its floor, s_IsSweepPass false)
		r["/game/battle/towerseckill"] = q =>
		{
			int layer = q.Int("layer"), to = layer == TowerTop(q.P) && q.P.Stars[layer] == 3 ? layer - 1 : layer;
			int[] floors = q.P.Stars.Keys.Where(id => id / 10000 == 30 && id > q.P.TowerLayer && id <= to).OrderBy(id => id).ToArray();
			if (floors.Length == 0)
				return Program.Err(1, "no floor won");
			q.P.TowerLayer = floors.Last();
			return Program.Ok(new J { ["Loots"] = floors.Where(f => StageWin(q.P, f, 0)).Select(Loot).ToArray() });
		};
		r["/game/town/gettowerrank"] = q => Program.Ok(new J { ["RankList"] = Social.TowerRanks() });

		// world boss
		r["/game/battle/getbossinfo"] = q =>
		{
			// today's boss (worldboss_info's row of the weekday), open in its hours
			JsonObject boss = Tables.Rows("worldboss_info").FirstOrDefault(b => Tables.Int(b, "OpenWeek") == (int)DateTime.Now.DayOfWeek);
			return Program.Ok(new J
			{
				["BossInfo"] = new J
				{
					["BossID"] = Tables.Int(boss, "BossID"), ["OpenWeek"] = Tables.Int(boss, "OpenWeek"), ["OpenTime"] = Tables.Ints(boss, "OpenTime"), ["Buffs"] = Rewards.BossBuffs(),
					["FreeBuff"] = 0, ["Tag"] = Tables.Int(boss, "Tag"), ["StageID"] = Tables.Int(boss, "StageID"),
				},
				["CurBuff"] = Rewards.CurBuff(q.P), ["Damage"] = Damage(q.P), ["TotalDamage"] = Damage(q.P), ["WeeklyDamage"] = WeekDamage(q.P), ["CD"] = s_BossCD.GetValueOrDefault(q.P.Pid), ["Rank"] = BossRank(q.P, Rewards.Today), ["RankList"] = BossRanks(),
			});
		};
		// the fight's damage added to the day's (ranked; the day page of UI_WorldBossWeekAward reads it as TotalDamage) and the week's
		r["/game/battle/bossbattleresult"] = q =>
		{
			Of(s_BossDays, Rewards.Today)[q.P.Pid] = Damage(q.P) + q.Int("damage");
			Of(s_BossWeeks, Week(Rewards.Today))[q.P.Pid] = WeekDamage(q.P) + q.Int("damage");
			q.P.VipCounts[108] = (q.P.VipCounts.TryGetValue(108, out int fights) ? fights : 0) + 1;
			s_BossCD[q.P.Pid] = Program.Now + BossRevive;
			return Program.Ok(new J { ["BossCD"] = s_BossCD[q.P.Pid], ["Damage"] = q.Int("damage"), ["TotalDamage"] = Damage(q.P), ["DamageWeek"] = WeekDamage(q.P), ["Rank"] = BossRank(q.P, Rewards.Today) });
		};
		r["/game/battle/getbossranklist"] = q => Program.Ok(new J { ["RankList"] = BossRanks() });
		r["/game/battle/buybossbuff"] = Rewards.BuyBossBuff;
		// the revive time cut short: 3 diamonds for each minute begun of what is left under the hour (UI_WorldBoss)
		r["/game/battle/clearbosscd"] = q =>
		{
			long left = s_BossCD.GetValueOrDefault(q.P.Pid) - Program.Now;
			if (left > 0 && !q.P.Spend(Player.Diamond, (int)((left % (3600 * 1000) / (60 * 1000) + 1) * 3)))
				return Program.Err(1, "not enough diamonds");
			s_BossCD.Remove(q.P.Pid);
			return Program.Ok();
		};
		r["/game/hero/setbosslineup"] = q => { q.P.BossLineup = q.Ints("lineup"); q.P.BossLeader = q.Int("leader"); return Program.Ok(new J { ["Leader"] = q.P.BossLeader }); };

		// arena (Pvp.cs): its war reports, salutes and rewards
		r["/game/battle/getwarreport"] = q => Program.Ok(new J { ["WarReports"] = s_WarReports.Where(w => (int)w["AttackerID"] == q.P.Pid || (int)w["DefenderID"] == q.P.Pid).ToArray() });
		// a salute to one of the top ten (its rank): once a day (Worship_Count), for the 30000 gold UI_ArenaInfo shows; the
		// player's stamina back to its limit, the one saluted counts it
		r["/game/battle/worship"] = q =>
		{
			Player top = Pvp.Ladder.ElementAtOrDefault(q.Int("rank") - 1);
			if (top == null || q.P.VipCounts.GetValueOrDefault(Worships) > 0)
				return Program.Err(1, "no salute left");
			if (!q.P.Spend(Player.Coin, 30000))
				return Program.Err(1, "not enough gold");
			q.P.VipCounts[Worships] = 1;
			top.Worshipped++;
			q.P.Power = Math.Max(q.P.CurPower(), q.P.PowerLimit);
			return Program.Ok(new J { ["CurPvEPower"] = q.P.CurPower() });
		};
		// the daily bands of arena_reward are paid by mail at the first request of a new day (ArenaMail)
		r["/game/reward/rankreward"] = q => Program.Ok(new J { ["RankReward"] = new object[0] });
		// a best-rank reward of arena_rank_reward (its row's index), once the best rank reaches its PlayerRank
		r["/game/reward/getrankreward"] = q =>
		{
			if (!q.Has("index"))
				return Program.Ok(new J { ["CurPvEPower"] = q.P.CurPower() });
			return Tier(q, "arena_rank_reward", row => Pvp.TopRank(q.P) <= Tables.Int(row, "PlayerRank"), "rankreward", ArenaTopReward);
		};
		// an honor tier of rob_rank_reward (its row's index), once the honor score reaches its Rank: the honor and 8% of the
		// total (UI_ArenaRankReward; the total sent is the honor, Start.cs)
		r["/game/reward/getexpeditionreward"] = q =>
			Tier(q, "rob_rank_reward", row => q.P.Honor + (int)(q.P.Honor * 0.08f) >= Tables.Int(row, "Rank"), "honor", ExpeditionReward);
		r["/game/hero/setpvplineup"] = q => { q.P.PvPLineup = q.Ints("lineup"); q.P.PvPLeader = q.Int("leader"); return Program.Ok(new J { ["Leader"] = q.P.PvPLeader }); };
		r["/game/hero/setpvpleader"] = q => { q.P.PvPLeader = q.Int("heroindex"); return Program.Ok(); };

		// plunder (Pvp.cs): revivals, exploit lists, revenge, shields and lineups
		r["/game/battle/revivehero"] = q => Revive(q.P, new[] { q.Int("index") });
		r["/game/battle/reviveallhero"] = q => Revive(q.P, q.Ints("heros"));
		r["/game/battle/getexploitlist"] = q => Program.Ok();
		r["/game/battle/revenge"] = q => Program.Ok();
		r["/game/shop/buyshieldtime"] = q => Program.Ok(new J { ["NoFightTime"] = 0 });
		r["/game/hero/setdeflineup"] = q => { q.P.DefLineup = Pvp.Rows(q.Str("lineup")).Where(l => l != null).ToArray(); q.P.DefLeader = q.Ints("leader"); q.P.DefAura = q.Ints("aura"); return Program.Ok(); };
		r["/game/hero/setatklineup"] = q => { q.P.AtkLineup = q.Ints("lineup"); q.P.AtkLeader = q.Int("leader"); return Program.Ok(); };

		// expedition (Pvp.cs): recovery
		// a hero of the expedition healed: a repair kit (type 1, for cannons and classes above 2) or a recovery potion
		// (type 0), as UI_ExpeditionRecover spends them
		r["/game/battle/expeditionrecover"] = q =>
		{
			Hero h = q.P.Hero(q.Int("index")) ?? q.P.Cannons.FirstOrDefault(c => c.index == q.Int("index"));
			if (h == null || h.HP >= 100 || !q.P.Spend(q.Int("type") == 1 ? 50013 : 50012, 1))
				return Program.Err(1, "nothing to heal");
			q.P.Changed(h).HP = 100;
			return Program.Ok();
		};

		// hired heroes (Pvp.cs): the legend's lineup; its challenge won (the client sets extra flag 43 on this reply), kept
		r["/game/battle/getlengendlineup"] = Pvp.LegendLineup;
		r["/game/shop/setlengend"] = q => { q.P.FlagValueEx |= 1L << Pvp.LegendPassed; return Program.Ok(); };
	}

	public const int Ticket = 55002, SweepPrice = 31, SkipCD = 19;
	public static Dictionary<int, long> StageCD(Player p) => s_StageCD.TryGetValue(p.Pid, out Dictionary<int, long> cd) ? cd : s_StageCD[p.Pid] = new Dictionary<int, long>();
	// VipConfigType: the tower's resets and resets bought, the salutes; the flag set of the best-rank rewards taken
	public const int TowerResets = 10, TowerBought = 11;
	const int Worships = 102, ArenaTopReward = 103;
	// the flag set of the expedition's honor tiers taken (UI_ArenaRankReward)
	const int ExpeditionReward = 106;

	// the tower's highest floor won (its floors are the stages 300001 on), 0 before any
	public static int TowerTop(Player p) => p.Stars.Keys.Where(id => id / 10000 == 30).DefaultIfEmpty(0).Max();

	// the arena's daily reward: arena_reward's band of the rank held, in a mail of its own text (system_mail_info 2, its
	// Theme the subject)
	public static void ArenaMail(Player p)
	{
		int rank = Pvp.Rank(p);
		JsonObject band = Tables.Rows("arena_reward").LastOrDefault(b => Tables.Ints(b, "PlayerRank").Length > 1 && Tables.Ints(b, "PlayerRank")[0] <= rank && rank <= Tables.Ints(b, "PlayerRank")[1]);
		if (band == null)
			return;
		int[] coins = Tables.Ints(band, "Cointype"), prices = Tables.Ints(band, "Price");
		Mail m = new Mail { Id = World.NextMail++, MailType = 2, GetTime = Program.Now, Param = Tables.Row("system_mail_info", "Index", 2)?["Theme"]?.ToString(), Content = "Your arena rank at the day's end: " + rank + ". Your reward:" };
		m.Items.AddRange(coins.Zip(prices, (id, n) => new[] { id, n }));
		p.Mails.Add(m);
	}

	// what a stage's enemies drop, shown as they fall: the gold of the stage's row shared out among them (the first ones a
	// coin more where it does not divide), by round and place; the stage's own drop, one of each item it shows (Show_Loot),
	// given when it is won; no event raises the bonus here
	static J Loot(int stage)
	{
		List<JsonObject> rounds = Tables.Rows("world_level_round").Where(r => Tables.Int(r, "ID") == stage).ToList();
		int count = rounds.Sum(r => Tables.Ints(r, "EnemyID").Count(e => e > 0)), total = Tables.Int(Tables.Row("stage_info", "StageID", stage), "Show_Gold"), n = 0;
		J enemies = new J();
		foreach (JsonObject r in rounds)
		{
			int[] ids = Tables.Ints(r, "EnemyID");
			for (int i = 0; i < ids.Length; i++)
				if (ids[i] > 0)
					enemies[(Tables.Int(r, "RoundNum") * 10 + i).ToString()] = new[] { new[] { Player.Coin, total / count + (n++ < total % count ? 1 : 0) } };
		}
		return new J { ["stageLoots"] = Drop(stage), ["EnemyLoots"] = enemies, ["GoblinLoot"] = new object[0], ["stagebonus"] = new[] { 100, 100, 100 } };
	}

	static int[][] Drop(int stage) => Tables.Ints(Tables.Row("stage_info", "StageID", stage), "Show_Loot").Where(id => id > 0).Select(id => new[] { id, 1 }).ToArray();

	// the tries left today at a stage with a daily limit (stage_info DailyTimeLimit; its wins of the day in StageCount), with
	// those bought (BuyLimit); an activity's are its stages' together (its limited_info row, by StageIndex), as the client
	// adds each one's wins to every one of them (StageWrapper.AddActivityInfo)
	static int Tries(Player p, int stage)
	{
		JsonObject row = Tables.Row("stage_info", "StageID", stage);
		int limit = Tables.Int(row, "DailyTimeLimit"), group = Tables.Int(row, "StageIndex");
		int played = group > 0 ? Tables.Ints(Tables.Row("limited_info", "StageIndex", group), "StageID").Sum(id => p.StageCount.GetValueOrDefault(id)) : p.StageCount.GetValueOrDefault(stage);
		return limit > 0 ? Math.Max(0, limit + p.BuyLimit.GetValueOrDefault(group > 0 ? group : stage) - played) : int.MaxValue;
	}

	// a stage won (or swept): its stamina spent, its gold and experience (stage_info) given, its first-time loot once (a
	// tower floor's with its first full-star pass: the tower's floor list, UI_StarBox, shows it taken from then); a win that
	// pays nothing (pay false) is only counted
	static bool StageWin(Player p, int stage, int first, bool pay = true)
	{
		JsonObject row = Tables.Row("stage_info", "StageID", stage);
		if (!p.SpendPower(Tables.Int(row, "CostPower")))
			return false;
		if (pay)
		{
			p.Give(Player.Coin, Tables.Int(row, "Show_Gold"));
			p.GiveAll(Drop(stage));
			foreach (int i in p.Lineup.Where(i => i > 0).OrderBy(i => p.Hero(i) != p.Main))
				p.AddExp(p.Hero(i), Tables.Int(row, "Show_Exp"));
		}
		if (pay && first == 1 && p.Stars.GetValueOrDefault(stage) < (stage / 10000 == 30 ? 3 : 1))
			for (int i = 1; i <= 4; i++)
				p.GiveAll(new[] { Tables.Ints(row, "FirstTimeLoot" + i) });
		p.StageCount[stage] = (p.StageCount.TryGetValue(stage, out int n) ? n : 0) + 1;
		p.LastStage = stage;
		Start.StageWon(p, stage);
		return true;
	}

	// a reward that can be taken once; the reward lists themselves are not in the client's tables
	public static J Once(Req q, string key)
	{
		if (!q.P.Taken.Add(key))
			return Program.Err(1, "already taken");
		return Program.Ok();
	}

	// VipConfigType.TreatHero, and the count the client keeps of the first aids used free (UI_RobGoldFormationAttack)
	const int TreatHero = 28, FreeHeals = 107;
	// a reward tier of a table (its row's index, Reward1..4), once, when reached; kept in the flag set given
	static J Tier(Req q, string table, Func<JsonObject, bool> reached, string once, int flag)
	{
		JsonObject row = Tables.Rows(table).ElementAtOrDefault(q.Int("index"));
		if (row == null || !reached(row))
			return Program.Err(1, "not reached");
		J reply = Once(q, once + q.Int("index"));
		if ((int)reply["rt"] != 0)
			return reply;
		q.P.GiveAll(Enumerable.Range(1, 4).Select(i => Tables.Ints(row, "Reward" + i)).Where(w => w.Length > 1 && w[0] > 0));
		q.P.FlagSet(flag, q.Int("index"));
		return reply;
	}

	// VipConfigType.AlchemyTimes: the alchemist's exchange of diamonds for gold (Shops.Alchemy)
	const int Alchemy = 8;
	// VipConfigType.BuyEliteDungeon, ActiveDungeonRefresh and ActiveDungeonRefresh2: tries bought for a hard stage (three)
	// and for an activity (one), the kingdom missions' and the others'
	const int EliteTries = 17, MissionTries = 16, ActivityTries = 24;

	// purchases of times and stamina (VipConfigType), their diamond price from consumer_info by the times bought; the first
	// aid heals a hero of the robbery, free as often as the VIP level gives (vip_info FreeHealHero); the alchemist gives its gold
	// (no critical hit: Crit 1), as often a day as the VIP level gives (vip_info AlchemyTimes, as UI_GoldStone counts them); the
	// tries, as often a day as the VIP level gives (vip_info BuyEliteTime, ActiveDungeonRefresh), counted as the client counts
	// them: a hard stage's by its id, an activity's by the type
	static J BuyItem(Req q)
	{
		int type = q.Int("itemtype");
		Player p = q.P;
		Hero hurt = p.Hero(q.Int("index"));
		if (type == TreatHero && (hurt == null || hurt.HP >= 100))
			return Program.Err(1, "nothing to heal");
		if (type == TreatHero && p.VipCounts.GetValueOrDefault(FreeHeals) < Tables.Int(Tables.Row("vip_info", "VIPLv", p.VipLv), "FreeHealHero"))
			type = FreeHeals;
		int key = type == EliteTries ? q.Int("stageid") : type;
		int times = p.VipCounts.TryGetValue(key, out int t) ? t : 0;
		int[] prices = Tables.Ints(Tables.Row("consumer_info", "Index", type), "Value");
		int price = prices.Length == 0 ? 0 : prices[Math.Min(times, prices.Length - 1)];
		if (type == Alchemy && times >= Tables.Int(Tables.Row("vip_info", "VIPLv", p.VipLv), "AlchemyTimes"))
			return Program.Err(1, "no exchanges left today");
		if (type is EliteTries or MissionTries or ActivityTries && times >= Tables.Int(Tables.Row("vip_info", "VIPLv", p.VipLv), type == EliteTries ? "BuyEliteTime" : "ActiveDungeonRefresh"))
			return Program.Err(1, "no tries to buy left today");
		if (!p.Spend(Player.Diamond, price))
			return Program.Err(1, "not enough diamonds");
		if (type == Alchemy)
			p.Give(Player.Coin, Shops.Alchemy(p));
		p.VipCounts[key] = times + 1;
		if (type == EliteTries)
			p.BuyLimit[key] = p.BuyLimit.GetValueOrDefault(key) + 3;
		else if (type == MissionTries || type == ActivityTries)
			p.BuyLimit[q.Int("stageindex")] = p.BuyLimit.GetValueOrDefault(q.Int("stageindex")) + 1;
		else if (type == 1)
			p.Power = p.CurPower() + p.PowerLimit;
		else if (type == 2)
			p.SkillPoint += 10;
		else if (type == 3)
			p.PvPPower += 5;
		else if (type == TreatHero || type == FreeHeals)
			p.Changed(hurt).HP = 100;
		return Program.Ok(new J { ["CurPvEPower"] = p.CurPower(), ["CurPvPPower"] = p.PvPPower, ["SkillPoint"] = p.SkillPoint, ["LastPowerUpdate"] = p.PowerTime, ["Crit"] = 1 });
	}

	// fallen robbery heroes back at once (UI_RobGoldFormationAttack): 2 diamonds a hero for each minute begun of its
	// DeadCD; several together for 9 tenths from two heroes, 8 from four, 7 from eight (rounded up)
	static J Revive(Player p, int[] indexes)
	{
		List<Hero> heroes = indexes.Select(p.Hero).ToList();
		int price = heroes.Sum(h => h == null ? 0 : (int)(Math.Max(0, h.DeadCD - Program.Now) / 60000 + 1) * 2);
		int tenths = heroes.Count > 7 ? 7 : heroes.Count > 3 ? 8 : heroes.Count > 1 ? 9 : 10;
		if (heroes.Count == 0 || heroes.Contains(null) || !p.Spend(Player.Diamond, (price * tenths + 9) / 10))
			return Program.Err(1, "cannot revive");
		foreach (Hero h in heroes)
			p.Changed(h).DeadCD = 0;
		return Program.Ok();
	}

	static Dictionary<int, int> Of(Dictionary<string, Dictionary<int, int>> all, string key) => all.TryGetValue(key, out Dictionary<int, int> d) ? d : all[key] = new Dictionary<int, int>();
	static string Week(string day) { DateTime d = DateTime.ParseExact(day, "yyyyMMdd", null); return d.AddDays(-(((int)d.DayOfWeek + 6) % 7)).ToString("yyyyMMdd"); }
	public static int Damage(Player p) => Of(s_BossDays, Rewards.Today).GetValueOrDefault(p.Pid);
	static int WeekDamage(Player p) => Of(s_BossWeeks, Week(Rewards.Today)).GetValueOrDefault(p.Pid);
	static int BossRank(Player p, string day) => Of(s_BossDays, day).OrderByDescending(kv => kv.Value).Select(kv => kv.Key).ToList().IndexOf(p.Pid) + 1;
	// the day's damage ranks as the client reads them, from their end: the highest damage last
	public static object[] BossRanks() => Of(s_BossDays, Rewards.Today).OrderBy(kv => kv.Value).Select(kv => World.FindPlayer(kv.Key)).Where(p => p != null)
		.Select(p => new J { ["id"] = p.Pid, ["Damage"] = Damage(p), ["Leader"] = p.HeadHero.id, ["Rare"] = p.HeadHero.Rare, ["Lv"] = p.Level, ["VipLv"] = p.VipLv, ["Name"] = p.Name }).ToArray();

	// the world boss's awards of the player's last day (p.Day), at the first request of a new day, each by a mail whose text
	// shows its number (system_mail_info 4-6): the highest tier of worldboss_daily_reward of that weekday reached by the day's
	// damage, the band of worldboss_rank_reward of the day's rank; at a new week, the highest tier of worldboss_weekly_reward
	// reached by the week's damage
	public static void BossMail(Player p)
	{
		if (p.Day.Length == 0)
			return;
		int day = Of(s_BossDays, p.Day).GetValueOrDefault(p.Pid), week = Of(s_BossWeeks, Week(p.Day)).GetValueOrDefault(p.Pid), rank = BossRank(p, p.Day);
		int weekday = (int)DateTime.ParseExact(p.Day, "yyyyMMdd", null).DayOfWeek;
		if (day > 0)
		{
			BossMail(p, 4, day, Tables.Rows("worldboss_daily_reward").Where(r => Tables.Int(r, "Weekday") == weekday && Tables.Int(r, "Damage") <= day).OrderBy(r => Tables.Int(r, "Damage")).LastOrDefault());
			BossMail(p, 5, rank, Tables.Rows("worldboss_rank_reward").FirstOrDefault(r => Tables.Ints(r, "PlayerRank")[0] <= rank && rank <= Tables.Ints(r, "PlayerRank")[1]));
		}
		if (Week(p.Day) != Week(Rewards.Today))
			BossMail(p, 6, week, Tables.Rows("worldboss_weekly_reward").Where(r => Tables.Int(r, "TotalDamage") <= week).OrderBy(r => Tables.Int(r, "TotalDamage")).LastOrDefault());
	}

	static void BossMail(Player p, int type, int number, JsonObject tier)
	{
		if (tier == null)
			return;
		Mail m = new Mail { Id = World.NextMail++, MailType = type, GetTime = Program.Now, Param = number };
		m.Items.AddRange(Tables.Ints(tier, "RewardID").Zip(Tables.Ints(tier, "RewardNum"), (id, n) => new[] { id, n }));
		p.Mails.Add(m);
	}

	public static void Report(J replay) => s_WarReports.Add(replay);

	// a hero as another player's lineup shows it: its equipment in full, Equipids as the equipment's ids
	public static J LineUp(Player p, Hero h)
	{
		if (h == null)
			return null;
		Equip[] equips = h.Equipids.Select(i => p.Equip(i)).ToArray();
		return new J
		{
			["index"] = h.index, ["id"] = h.id, ["level"] = h.level, ["exp"] = h.exp, ["Equips"] = equips, ["Equipids"] = equips.Select(e => e?.id ?? 0).ToArray(),
			["Food"] = h.Food, ["Rare"] = h.Rare, ["Star"] = h.Star, ["SkillLevel"] = h.SkillLevel, ["Badge"] = h.Badge, ["Quality"] = h.Quality, ["SkillName"] = h.SkillName,
			["SkillNameEx"] = h.SkillNameEx, ["SuperClass"] = h.SuperClass, ["DeadCD"] = h.DeadCD, ["HP"] = h.HP, ["SP"] = h.SP, ["Flag"] = h.Flag,
		};
	}

	public static J[] LineUps(Player p, int[] lineup) => lineup.Select(i => LineUp(p, p.Hero(i))).ToArray();

	// a player's pets as the client sends its own (UI_RobGoldFormationAttack): one a place of its pet lineup, null where empty
	public static Pet[] Pets(Player p) => p.PetLineup?.Select(p.Pet).ToArray() ?? new Pet[0];

	public static J TargetInfo(Player p, int[] lineup, int leader) => new J
	{
		["lineup"] = LineUps(p, lineup), ["Pets"] = Pets(p), ["ActiveStar"] = p.ActiveStar, ["Leader"] = leader,
		["Tags"] = new J(), ["TagStar"] = new J(), ["CombineSet"] = new int[0],
	};

	public static J DefInfo(Player p) => new J
	{
		["lineup"] = p.DefLineup.Select(l => LineUps(p, l)).ToArray(), ["Pets"] = Pets(p), ["ActiveStar"] = p.ActiveStar,
		["Leader"] = p.DefLeader, ["Tags"] = new J(), ["TagStar"] = p.DefLineup.Select(l => new J()).ToArray(),
	};

	public static J PlayerInfo(Req q, Player p)
	{
		if (p == null || p.Main == null)
			return Program.Err(1, "no such player");
		return Program.Ok(new J
		{
			["id"] = Pvp.IsRobot(p) ? 0 : p.Pid, ["Lv"] = p.Level, ["Viplv"] = p.VipLv, ["Leader"] = p.HeadHero.id, ["Rare"] = p.HeadHero.Rare, ["Title"] = p.Title, ["Name"] = p.Name, ["Guild"] = "",
			["GuildName"] = Guilds.Of(p)?.Name ?? "", ["GuildIcon"] = Guilds.Of(p)?.Icon ?? "", ["Rank"] = Pvp.Ladder.IndexOf(p) + 1, ["Win"] = p.ArenaWins, ["Worship"] = 0, ["Exploit"] = p.Exploit,
			["targetinfo"] = TargetInfo(p, p.PvPLineup, p.PvPLeader), ["FightPoint"] = p.FightPoint,
		});
	}
}
