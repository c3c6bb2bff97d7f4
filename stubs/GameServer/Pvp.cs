// Stand-in for the game's server: the arena's ladder and its fights, the expedition's stops and the gold robbery's
// islands. The ladder's first ranks are robots built from the tables (names from random_nickname_info, heroes from
// hero_info, stronger the higher they stand); players join it below them. The server decides an arena fight as Game.cs
// does: the side whose lineup has the higher fight point wins. The expedition's stops are robots a level under the
// player's, the islands around a player robots at its level; the client fights them and reports the outcome.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public static class Pvp
{
	public const int Robots = 20, Jade = 50005;
	// the count of the plunder map's refreshes of the day (UI_RobGold's VipCount key 100, its PlunderTimes)
	public const int PlunderRefreshes = 100;
	static List<Player> s_Ladder;
	static int s_NextRobot = Robots + 1;
	static readonly Dictionary<Player, List<Player>> s_Islands = new Dictionary<Player, List<Player>>();
	// the hired heroes each player has taken today (hero id, 0 hired, 1 hired at the rich rate)
	static readonly Dictionary<Player, Dictionary<int, int>> s_Hired = new Dictionary<Player, Dictionary<int, int>>();
	// the entrusts: a job of mission_info in each slot of mission_unlock
	static readonly Dictionary<Player, List<J>> s_Entrusts = new Dictionary<Player, List<J>>();
	// the expedition: how far each player has come, and the one it faces next
	static readonly Dictionary<Player, int> s_Schedule = new Dictionary<Player, int>();
	static readonly Dictionary<Player, Player> s_Expedition = new Dictionary<Player, Player>();
	// the island being robbed, the rounds (its defence lineups) won so far, and the gold and jade taken
	static readonly Dictionary<Player, int[]> s_Robbing = new Dictionary<Player, int[]>();
	static readonly Dictionary<Player, int> s_TopRank = new Dictionary<Player, int>();

	// rank r is Ladder[r - 1]
	public static List<Player> Ladder
	{
		get
		{
			if (s_Ladder == null)
			{
				s_Ladder = new List<Player>();
				for (int rank = 1; rank <= Robots; rank++)
					s_Ladder.Add(Robot(rank, Robots + 1 - rank, 1 + (Robots - rank) / 5));
			}
			return s_Ladder;
		}
	}

	// a player without an account, its name the table's first, middle and last name parts taken in turn, its heroes the
	// playable hero rows (those with an attack) in turn, all at the level given, on the first places of its lineup; the
	// first a main hero (Identity 0), as a player's is
	public static Player Robot(int n, int level, int heroes)
	{
		List<JsonObject> names = Tables.Rows("random_nickname_info");
		string name = "";
		for (int type = 1; type <= 3; type++)
		{
			List<JsonObject> part = names.Where(r => Math.Min(Tables.Int(r, "NameType"), 3) == type).ToList();
			if (part.Count > 0)
				name += (string)part[n % part.Count]["Name"];
		}
		List<JsonObject> rows = Tables.Rows("hero_info").Where(r => Tables.Int(r, "ID") < 19000 && r["NAtk0"] != null).ToList();
		List<JsonObject> mains = rows.Where(r => Tables.Int(r, "Identity") == 0).ToList(), others = rows.Except(mains).ToList();
		Player p = new Player { Pid = n, Name = name };
		p.Lineup = new int[6];
		for (int i = 0; i < heroes && i < 6 && rows.Count > 0; i++)
		{
			List<JsonObject> from = i == 0 && mains.Count > 0 || others.Count == 0 ? mains : others;
			Hero h = p.NewHero(Tables.Int(from[(n + i) % from.Count], "ID"));
			h.level = level;
			p.Lineup[i] = h.index;
			p.FightPoint += Power(p, h);
		}
		p.PvPLineup = p.Lineup;
		p.DefLineup = new[] { p.Lineup };
		p.Flush(new J());
		return p;
	}

	// a hero's fight point as the client counts it (HeroWrapper.GetHeroCombatPower): its row's stats at its level, star
	// and food rank, with its equipment's stat lines (equip_info, by the piece's star and level); hit points, attack,
	// defence and speed weighed 0.03, 0.15, 0.3, 0.25, that sum raised by 0.015% of each point of its crit, block and
	// damage rates; then 8 for each skill level
	public static int Power(Player p, Hero h)
	{
		JsonObject row = Tables.Row("hero_info", "ID", h.id);
		Func<JsonObject, string, int, float> at = (r, field, i) => r?[field] is JsonArray a && i < a.Count ? a[i].GetValue<float>() : 0;
		// by ObjectMods: attack, defence, hit points, speed, hit, crit, anti-crit, crit power, block, anti-block, block power,
		// damage up, damage down
		float[] mods = new float[13];
		string[] stats = { "ATK", "DEF", "HP", "SPD" }, rates = { "Crit", "AntiCrit", "CritPow", "Block", "Break", "BlockParam", "DamageUP", "DamageDown" };
		for (int i = 0; i < stats.Length; i++)
			mods[i] = Tables.Int(row, "Base" + stats[i]) + h.level * (row?["Ratio" + stats[i]]?.GetValue<float>() ?? 0) * (at(row, "StarInc" + stats[i], h.Star - 1) + at(row, "Quality" + stats[i], h.Rare));
		for (int i = 0; i < rates.Length; i++)
			mods[5 + i] = Tables.Int(row, rates[i]);
		foreach (Equip e in p.Equips.Where(e => h.Equipids.Contains(e.index)))
		{
			JsonObject piece = Tables.Row("equip_info", "ID", e.id);
			for (int line = 1; line <= 2; line++)
			{
				int[] property = Tables.Ints(piece, "Property" + line);
				if (property.Length > 0 && property[0] >= 0 && property[0] < mods.Length)
					mods[property[0]] += at(piece, "Base" + line, e.Star) + e.level * at(piece, "LvInc" + line, e.Star);
			}
		}
		mods = mods.Select(m => (float)(int)(m + 0.0001f)).ToArray();
		float ratio = 1 + mods.Skip(5).Sum() * 0.015f / 100;
		return (int)((mods[2] * 0.03f + mods[0] * 0.15f + mods[1] * 0.3f + mods[3] * 0.25f) * ratio) + 8 * (h.SkillLevel.Sum() - h.SkillLevel[4] - h.SkillLevel[5]);
	}

	// a lineup's fight point as the client counts a team (HeroWrapper.GetTargetCombatPower) as its arena fight fields it: its
	// heroes' summed, less the hired ones (ids 19000-19999, whom BattleMain.CreatePlayerMember leaves out), and for each pet
	// on battle the Pow (pet_skill_info) of its birth skill at its star and of each pool skill its star has opened
	public static int Power(Player p, int[] lineup) => lineup.Select(p.Hero).Where(h => h != null && h.id / 1000 != 19).Sum(h => Power(p, h)) + p.Pets.Where(pet => pet.OnBattle != 0).Sum(Power);

	static int Power(Pet pet)
	{
		JsonObject row = Tables.Row("pet_att_info", "ID", pet.id);
		int[] unlock = Tables.Ints(row, "Unlockstar"), pool = Tables.Ints(row, "PoolID");
		return pool.Take(unlock.TakeWhile(star => star <= pet.Star).Count()).Prepend(Tables.Ints(row, "BirthSkill")[pet.Star - 1])
			.Sum(id => Tables.Int(Tables.Row("pet_skill_info", "SkillID", id), "Pow"));
	}

	public static bool IsRobot(Player p) => p.Uid == 0;

	public static int Rank(Player p)
	{
		if (!Ladder.Contains(p))
			Ladder.Add(p);
		int rank = Ladder.IndexOf(p) + 1;
		s_TopRank[p] = Math.Min(rank, s_TopRank.TryGetValue(p, out int top) ? top : rank);
		return rank;
	}

	public static int TopRank(Player p) => Rank(p) > 0 ? s_TopRank[p] : 0;

	// whom a player may challenge: below the tenth, the three just above (the nearest first, as the client counts
	// them back); in the top ten, anyone there
	public static List<Player> Targets(Player p)
	{
		int rank = Rank(p);
		return rank > 10 ? Ladder.GetRange(rank - 4, 3).AsEnumerable().Reverse().ToList() : Ladder.Take(rank - 1).Reverse().Take(3).ToList();
	}

	// the one a challenge's index names: below the tenth, an index into the targets; in the top ten, the rank
	public static Player Target(Player p, int index)
	{
		if (Rank(p) > 10)
			return index >= 0 && index < 3 ? Targets(p)[index] : null;
		return index >= 1 && index <= 10 && index <= Ladder.Count ? Ladder[index - 1] : null;
	}

	public static void Register()
	{
		Dictionary<string, Func<Req, J>> r = Program.Routes;
		r["/game/battle/pvptargetlist"] = q => Program.Ok(new J
		{
			["Rank"] = Rank(q.P), ["TopRank"] = TopRank(q.P), ["WorshipCount"] = q.P.Worshipped, ["PvPCD"] = 0,
			["TargetList"] = Targets(q.P).Select(Entry).ToArray(), ["Top10List"] = Ladder.Take(10).Select(Entry).ToArray(),
		});
		r["/game/battle/pvptargetinfo"] = q => Game.PlayerInfo(q, Target(q.P, q.Int("index")));
		r["/game/battle/getplayerinfo"] = q => Game.PlayerInfo(q, World.FindPlayer(q.Int("id")) ?? Ladder.FirstOrDefault(p => IsRobot(p) && p.Pid == q.Int("id")));
		r["/game/battle/pvpbattleresult"] = Fight;

		r["/game/battle/getplundertarget"] = q => Program.Ok(new J
		{
			["Exploit"] = q.P.Exploit, ["PlunderTimes"] = q.P.VipCounts.GetValueOrDefault(PlunderRefreshes), ["NoFightTime"] = 0, ["Targets"] = Islands(q.P).Select(Island).ToArray(),
		});
		r["/game/battle/resetplundertarget"] = q =>
		{
			s_Islands.Remove(q.P);
			return Program.Ok(new J { ["Targets"] = Islands(q.P).Select(Island).ToArray() });
		};
		r["/game/battle/refreshplundertarget"] = q =>
		{
			int index = q.Int("index");
			if (index < 0 || index >= Islands(q.P).Count || Islands(q.P)[index] == null)
				return Program.Err(1, "no such island");
			Islands(q.P)[index] = Islander(q.P, index);
			q.P.VipCounts[PlunderRefreshes] = q.P.VipCounts.GetValueOrDefault(PlunderRefreshes) + 1;
			return Program.Ok(new J { ["Target"] = Island(Islands(q.P)[index]), ["Index"] = index });
		};
		r["/game/battle/getplundertargetinfo"] = q =>
		{
			Player foe = Islands(q.P).ElementAtOrDefault(q.Int("index"));
			if (foe == null)
				return Program.Err(1, "no such island");
			return Program.Ok(new J { ["Name"] = foe.Name, ["Leader"] = foe.Main.id, ["FightPoint"] = foe.FightPoint, ["Round"] = 0, ["targetinfo"] = Game.DefInfo(foe) });
		};
		r["/game/battle/getexpeditioninfo"] = q => Expedition(q.P, Foe(q.P));
		r["/game/battle/refreshexpedition"] = q =>
		{
			s_Expedition.Remove(q.P);
			return Expedition(q.P, Foe(q.P));
		};
		r["/game/battle/expeditionrequest"] = q =>
		{
			Player foe = Foe(q.P);
			return foe == null ? Program.Err(1, "expedition over") : Program.Ok(new J { ["Leader"] = foe.Leader, ["Lineup"] = Game.LineUps(foe, foe.Lineup) });
		};
		r["/game/battle/expeditionresult"] = Expedited;

		r["/game/shop/gethireinfo"] = q => Program.Ok(new J { ["Mercenaries"] = Mercenaries(q.P).Select(m => m.Item2).ToArray() });
		r["/game/shop/hire"] = Hire;

		r["/game/town/initialentrust"] = q => Program.Ok(new J { ["Entrusts"] = Entrusts(q.P) });
		r["/game/town/viewentrust"] = q =>
		{
			J job = Entrusts(q.P).ElementAtOrDefault(q.Int("index"));
			if (job == null)
				return Program.Err(1, "no such entrust");
			job["State"] = Math.Max((int)job["State"], 1);
			return Program.Ok();
		};
		r["/game/town/acceptentrust"] = Entrust;
		r["/game/town/completeentrust"] = Entrusted;

		r["/game/battle/plunderrequest"] = Rob;
		r["/game/battle/plunderresult"] = Robbed;
		r["/game/battle/giveupplunder"] = q =>
		{
			s_Robbing.Remove(q.P);
			return Program.Ok(new J { ["Exploit"] = q.P.Exploit, ["result"] = 0 });
		};
	}

	// the expedition's fifteen stops: robots a level under the player's (the first, one hero, may be the player's own main
	// hero: at its level the fight would be chance), one hero more every third stop
	public const int Stops = 15;

	static int Schedule(Player p) => s_Schedule.TryGetValue(p, out int n) ? n : 0;

	static Player Foe(Player p)
	{
		if (!s_Expedition.ContainsKey(p) && Schedule(p) < Stops)
			s_Expedition[p] = Robot(s_NextRobot++, Math.Max(1, p.Level - 1), 1 + Schedule(p) / 3);
		return s_Expedition.TryGetValue(p, out Player foe) ? foe : null;
	}

	static J Expedition(Player p, Player foe) => Program.Ok(new J
	{
		["Schedule"] = Schedule(p), ["LockPos"] = 0,
		["Target"] = foe == null ? null : new J { ["Name"] = foe.Name, ["Leader"] = foe.Main.id, ["Weapon"] = 0, ["SkillBadge"] = 0, ["Lv"] = foe.Level },
	});

	// a fight's report: the heroes' hit and skill points (index, hp, sp in hundredths) kept, the foe's too where it held;
	// stars won move on to the next stop, with ten honor, a hundred gold a level of the player's and a crystal a star, and a
	// recovery potion (the win screen's rows)
	public const int Crystal = 52605, Potion = 50012;

	static J Expedited(Req q)
	{
		Player me = q.P, foe = Foe(me);
		if (foe == null)
			return Program.Err(1, "expedition over");
		foreach (int[] row in Rows(q.Str("heros")))
			if (row.Length >= 3 && me.Hero(row[0]) != null)
			{
				me.Hero(row[0]).HP = row[1];
				me.Hero(row[0]).SP = row[2];
			}
		int stars = q.Int("result");
		if (stars > 0)
		{
			me.Honor += 10 * stars;
			me.Give(Player.Coin, 100 * me.Level * stars);
			me.Give(Crystal, stars);
			me.Give(Potion, 1);
			s_Schedule[me] = Schedule(me) + 1;
			s_Expedition.Remove(me);
		}
		else
		{
			int[][] targets = Rows(q.Str("targets"));
			for (int i = 0; i < targets.Length && i < foe.Lineup.Length; i++)
				if (targets[i] != null && targets[i].Length >= 2 && foe.Hero(foe.Lineup[i]) != null)
				{
					foe.Hero(foe.Lineup[i]).HP = targets[i][0];
					foe.Hero(foe.Lineup[i]).SP = targets[i][1];
				}
		}
		return Program.Ok(new J { ["Honor"] = me.Honor });
	}

	// a JSON array of number arrays (a null row stays null)
	internal static int[][] Rows(string json)
	{
		try
		{
			if (JsonNode.Parse(json) is JsonArray a)
				return a.Select(n => n is JsonArray row ? row.Select(v => v is JsonValue x && x.TryGetValue(out int i) ? i : 0).ToArray() : null).ToArray();
		}
		catch (System.Text.Json.JsonException) { }
		return new int[0][];
	}

	// the heroes for hire: hero_info's mercenaries (identity 9) at the player's level, for gold (a thousand, a hundred more
	// a level), five fights each (ten at the rich rate, paid double). One of a higher tier is legendary, listed last (the
	// client shows the last row's challenge): lengend 2, a challenge to win before hiring (UI_RentHeroMain: 1 would show
	// the legend without one), at twice the price, which its challenge won (flag 43) halves (the client's "50% off")
	public const int LegendPassed = 43;

	static bool Legendary(JsonObject row) => Tables.Int(row, "Identity") == 9 && Tables.Int(row, "Tier") > 1;

	static List<(int, J)> Mercenaries(Player p)
	{
		Dictionary<int, int> hired = s_Hired.TryGetValue(p, out Dictionary<int, int> h) ? h : new Dictionary<int, int>();
		// one hired and still in the heroes at his own level, as the team has him
		return Tables.Rows("hero_info").Where(r => Tables.Int(r, "Identity") == 9).OrderBy(Legendary).Select(r => (Tables.Int(r, "ID"), new J
		{
			["id"] = Tables.Int(r, "ID"), ["lv"] = p.Heros.FirstOrDefault(x => x.id == Tables.Int(r, "ID"))?.level ?? p.Level, ["star"] = Math.Max(1, Tables.Int(r, "InitStar")), ["rare"] = 1, ["lengend"] = Legendary(r) ? 2 : 0,
			["cost"] = Legendary(r) && !p.FlagEx(LegendPassed) ? new[] { Player.Coin, 2000, 200 } : new[] { Player.Coin, 1000, 100 },
			["type"] = hired.TryGetValue(Tables.Int(r, "ID"), out int type) ? type : -1, ["hotpot"] = 0,
		})).ToList();
	}

	// a new day: the heroes hired and gone may be hired again (one with fights left stays hired); the islands dropped, drawn
	// anew at the next look (Islands, as resetplundertarget draws them)
	public static void NewDay(Player p)
	{
		if (s_Hired.TryGetValue(p, out Dictionary<int, int> hired))
			foreach (int id in hired.Keys.Where(id => !p.Heros.Any(h => h.id == id)).ToList())
				hired.Remove(id);
		s_Islands.Remove(p);
	}

	// the legendary mercenary's challenge: the hero itself, at the player's level and its own stars, all eight skills at that
	// level as the hire list shows him (UI_RentHeroMain.Gethero), alone against the team
	public static J LegendLineup(Req q)
	{
		JsonObject row = Tables.Rows("hero_info").FirstOrDefault(Legendary);
		if (row == null)
			return Program.Err(1, "no legendary mercenary");
		Player legend = new Player { Name = (string)row["Name"] };
		Hero hero = legend.NewHero(Tables.Int(row, "ID"));
		hero.level = q.P.Level;
		hero.Star = Math.Max(1, Tables.Int(row, "InitStar"));
		hero.SkillLevel = Enumerable.Repeat(hero.level, 8).ToArray();
		legend.Lineup = new[] { hero.index, 0, 0, 0, 0, 0 };
		return Program.Ok(new J { ["Lineup"] = Game.LineUps(legend, legend.Lineup), ["Leader"] = hero.index });
	}

	static J Hire(Req q)
	{
		Player me = q.P;
		int type = q.Int("type");
		(int id, J info) = Mercenaries(me).ElementAtOrDefault(q.Int("index"));
		if (info == null)
			return Program.Err(1, "no such hero");
		if ((int)info["type"] != -1)
			return Program.Err(2, "already hired");
		// the legend, as UI_RentHeroCheck.Rent lets it be hired: its challenge won, or from VIP 6
		if ((int)info["lengend"] > 0 && !me.FlagEx(LegendPassed) && me.VipLv < 6)
			return Program.Err(1, "challenge not won");
		int[] cost = (int[])info["cost"];
		if (!me.Spend(cost[0], (type == 1 ? 2 : 1) * (cost[2] * (me.Level - 1) + cost[1])))
			return Program.Err(4, "not enough");
		if (!s_Hired.ContainsKey(me))
			s_Hired[me] = new Dictionary<int, int>();
		s_Hired[me][id] = type;
		Hero hired = me.NewHero(id);
		hired.level = me.Level;
		hired.Star = (int)info["star"];
		// all eight skills at his level, as the hire list shows him (UI_RentHeroMain.Gethero); they rise with it (Player.AddExp)
		hired.SkillLevel = Enumerable.Repeat(hired.level, 8).ToArray();
		hired.limittime = type == 1 ? 10 : 5;
		return Program.Ok();
	}

	// a player's entrusts: the first jobs of mission_info, one a slot
	public static List<J> Entrusts(Player p)
	{
		if (!s_Entrusts.TryGetValue(p, out List<J> jobs))
			s_Entrusts[p] = jobs = Tables.Rows("mission_unlock").Select(r => Job(Tables.Int(r, "Index"), Tables.Rows("mission_info")[Tables.Int(r, "Index")])).ToList();
		return jobs;
	}

	static J Job(int index, JsonObject row) => new J
	{
		["IsOpen"] = true, ["Index"] = index, ["ID"] = Tables.Int(row, "ID"), ["DES"] = Tables.Int(row, "ID"), ["Time"] = 0L, ["State"] = 0, ["Reward"] = 0,
		["ExReward"] = new int[0], ["Condition"] = new int[0], ["Lv"] = 1, ["Heros"] = new object[0], ["Friends"] = new object[0], ["Rare"] = Tables.Int(row, "Rare"), ["Type"] = Tables.Int(row, "Type"),
	};

	// the job sent with its HeroNum heroes ([player id, hero id], the player's own with 0) for its HangTime minutes
	static J Entrust(Req q)
	{
		J job = Entrusts(q.P).ElementAtOrDefault(q.Int("index"));
		JsonObject row = job == null ? null : Tables.Row("mission_info", "ID", (int)job["ID"]);
		List<int[]> heros = ((JsonNode.Parse(q.Str("heros")) as JsonArray) ?? new JsonArray()).Select(h => new[] { (int)h[0], (int)h[1] }).ToList();
		if (row == null || (int)job["State"] == 2 || heros.Count != Tables.Int(row, "HeroNum") || heros.Any(h => h[0] == 0 && !q.P.Heros.Any(x => x.id == h[1])))
			return Program.Err(1, "no such entrust");
		job["State"] = 2;
		job["Time"] = Program.Now + 60000L * Tables.Int(row, "HangTime");
		job["Heros"] = heros.Where(h => h[0] == 0).Select(h => new J { ["ID"] = h[1], ["Rare"] = q.P.Heros.First(x => x.id == h[1]).Rare, ["PlayerID"] = 0 }).ToArray();
		job["Friends"] = heros.Where(h => h[0] != 0).Select(h => new J { ["ID"] = h[1], ["Rare"] = 1, ["PlayerID"] = h[0] }).ToArray();
		return Program.Ok(new J { ["Entrust"] = job });
	}

	// a job whose time is up: its BasicReward groups (mission_reward_group's item and count) times DropTime paid, the next
	// job of mission_info in its slot
	static J Entrusted(Req q)
	{
		List<J> jobs = Entrusts(q.P);
		J job = jobs.ElementAtOrDefault(q.Int("index"));
		if (job == null || (int)job["State"] != 2 || (long)job["Time"] > Program.Now)
			return Program.Err(1, "not done");
		List<JsonObject> rows = Tables.Rows("mission_info");
		JsonObject row = rows.Find(r => Tables.Int(r, "ID") == (int)job["ID"]);
		int[] groups = Tables.Ints(row, "BasicReward"), times = Tables.Ints(row, "DropTime");
		int[][] paid = groups.Select((g, i) => Tables.Ints(Tables.Row("mission_reward_group", "ID", g), "RewardInfo")).Select((r, i) => new[] { r[0], r[1] * times[i] }).ToArray();
		q.P.GiveAll(paid);
		jobs[q.Int("index")] = Job(q.Int("index"), rows[(rows.IndexOf(row) + 1) % rows.Count]);
		return Program.Ok(new J { ["Entrust"] = jobs[q.Int("index")], ["BasicRewards"] = paid, ["ExRewards"] = new int[0][], ["CurPvEPower"] = q.P.CurPower() });
	}

	// the islands around a player's: five, and one more for each that its exploit opens (gold_rob_configure's Island_Open)
	static List<Player> Islands(Player p)
	{
		if (!s_Islands.TryGetValue(p, out List<Player> list))
			s_Islands[p] = list = new List<Player>();
		int count = 5 + Tables.Ints(Tables.Rows("gold_rob_configure").FirstOrDefault(), "Island_Open").Count(need => p.Exploit >= need);
		while (list.Count < count)
			list.Add(Islander(p, list.Count));
		return list;
	}

	// a robot at the player's level, one hero more every second island, holding a thousand gold and a hundred jade a level
	static Player Islander(Player p, int index)
	{
		Player robot = Robot(s_NextRobot++, p.Level, 1 + index / 2);
		robot.Items[Player.Coin] = 1000 * p.Level;
		robot.Items[Jade] = 100 * p.Level;
		return robot;
	}

	// an island as the map shows it: a tenth of its gold and jade to take, and a sweep ticket as its award; one taken is
	// empty (null, as UI_RobGold counts the islands taken)
	static J Island(Player p) => p == null ? null : new J
	{
		["rt"] = 0, ["Leader"] = p.Main.id, ["Name"] = p.Name, ["Lv"] = p.Level, ["Coins"] = p.Count(Player.Coin) / 10, ["Jade"] = p.Count(Jade) / 10,
		["Exploit"] = p.Exploit, ["Award"] = new[] { Game.Ticket, 1 },
	};

	// a raid: after the robbery's first (flag 11), it costs gold by the main hero's level (gold_rob_consume)
	static J Rob(Req q)
	{
		Player me = q.P, foe = Islands(me).ElementAtOrDefault(q.Int("index"));
		if (foe == null)
			return Program.Err(1, "no such island");
		if (me.Flag(11) && !me.Spend(Player.Coin, Tables.Int(Tables.Rows("gold_rob_consume").FirstOrDefault(r => Tables.Int(r, "Level") == me.Level), "Gold")))
			return Program.Err(1, "not enough gold");
		s_Robbing[me] = new[] { q.Int("index"), 0, 0, 0 };
		return Program.Ok(new J { ["lineupattacker"] = Game.TargetInfo(me, me.AtkLineup, me.AtkLeader), ["lineupdefender"] = Game.DefInfo(foe), ["BattleSeed"] = (long)Program.Now });
	}

	// a round fought (the robbery's first one done, flag 11): the attackers' hit points (in hundredths) kept; a round won
	// takes its share of the island's gold and jade (gold_rob_configure: one lineup keeps DefGiftbox percent back, two or
	// three share by TwoDefArray or DefArray), the last one the rest and the island itself: its award, exploit of a tenth
	// of its gold, and the island taken (empty until the islands are reset or drawn anew at a new day)
	static J Robbed(Req q)
	{
		Player me = q.P;
		if (!s_Robbing.TryGetValue(me, out int[] robbing))
			return Program.Err(1, "no raid");
		me.FlagValue |= 1L << 11;
		int[] hp = q.Ints("herohp");
		for (int i = 0; i < hp.Length && i < me.AtkLineup.Length; i++)
			if (me.Hero(me.AtkLineup[i]) != null)
				me.Hero(me.AtkLineup[i]).HP = hp[i];
		if (q.Int("result") > 0)
		{
			Player foe = Islands(me)[robbing[0]];
			JsonObject config = Tables.Rows("gold_rob_configure").FirstOrDefault();
			int rounds = foe.DefLineup.Length;
			int share = rounds == 1 ? 100 - Tables.Int(config, "DefGiftbox") : Tables.Int(config, (rounds == 2 ? "TwoDefArray" : "DefArray") + (robbing[1] + 1));
			J island = Island(foe);
			int gold = (int)island["Coins"], jade = (int)island["Jade"];
			bool last = ++robbing[1] >= rounds;
			me.Give(Player.Coin, last ? gold - robbing[2] : gold * share / 100);
			me.Give(Jade, last ? jade - robbing[3] : jade * share / 100);
			robbing[2] += gold * share / 100;
			robbing[3] += jade * share / 100;
			if (last)
			{
				me.GiveAll(new[] { (int[])island["Award"] });
				me.Exploit += gold / 10;
				Islands(me)[robbing[0]] = null;
				s_Robbing.Remove(me);
			}
		}
		// the result as UI_RobGold reads it: 2 when the island is taken
		return Program.Ok(new J { ["Exploit"] = me.Exploit, ["result"] = q.Int("result") > 0 && !s_Robbing.ContainsKey(me) ? 2 : q.Int("result") });
	}

	static J Entry(Player p) => new J
	{
		["Leader"] = p.HeadHero.id, ["Name"] = p.Name, ["WeaponStar"] = p.Other()["weaponstar"], ["Rank"] = Rank(p), ["WorshipCount"] = p.Worshipped,
		["Pid"] = p.Pid, ["SkillBadge"] = 0, ["SkillBadgeRare"] = 0,
	};

	const int Fame = 50004;

	// a challenge: one of the day's tries; a win over a higher rank swaps the two places; ten fame for a win, five for a
	// loss (the end screen's "Fame"; no table gives it)
	static J Fight(Req q)
	{
		Player me = q.P, foe = Target(me, q.Int("index"));
		if (foe == null || foe == me)
			return Program.Err(1, "no such target");
		if (me.PvPPower <= 0)
			return Program.Err(1, "no arena tries");
		me.PvPPower--;
		int myRank = Rank(me), foeRank = Rank(foe), top = TopRank(me), power = Power(me, me.Lineup), foePower = Power(foe, foe.PvPLineup);
		bool win = power >= foePower;
		J replay = new J
		{
			["Result"] = win ? 1 : 2, ["BattleNodes"] = new object[0], ["Attacker"] = Game.TargetInfo(me, me.Lineup, me.Leader),
			["Defender"] = Game.TargetInfo(foe, foe.PvPLineup, foe.PvPLeader), ["AttackerName"] = me.Name, ["DefenderName"] = foe.Name,
			["AttackerID"] = me.Pid, ["DefenderID"] = IsRobot(foe) ? 0 : foe.Pid, ["Time"] = Program.Now, ["AttackerRank"] = myRank, ["DefenderRank"] = foeRank,
			["FightBack"] = 0, ["AttackerFightPoint"] = power, ["DefenderFightPoint"] = foePower,
		};
		if (win && foeRank < myRank)
		{
			Ladder[foeRank - 1] = me;
			Ladder[myRank - 1] = foe;
		}
		// a new best rank: a diamond for each place above the old best (the client's rank-up popup)
		me.Give(Player.Diamond, top - Rank(me));
		me.Give(Fame, win ? 10 : 5);
		me.ArenaPoint += win ? 2 : 1;
		me.ArenaWins += win ? 1 : 0;
		Game.Report(replay);
		return Program.Ok(new J { ["Rank"] = Rank(me), ["TopRank"] = TopRank(me), ["PvPCD"] = 0, ["ArenaPoint"] = me.ArenaPoint, ["replay"] = replay });
	}
}
