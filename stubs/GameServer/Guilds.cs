// Stand-in for the game's server: guilds (create, list, search, join at once or by application, members and their
// posts, settings and notice, donations, the log, guild skills), the guild stages (opened with the guild's activity,
// fought by its members one at a time, their drops asked for by members and shared out by hand, damage and clearance
// ranks) and the guild war's sign-up (two guilds signed up are drawn against each other, their war prepared; no war is
// fought).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public static class Guilds
{
	// the codes that the client shows: createguild's HttpResult.SameName; applyguild's (UI_UnionRecommend.ErrorTips1-4,
	// 9 joined); procapply's (UI_UnionApply: 1 full, 7 in another guild); kickout's 1 and adjustguildpos's 3
	// (UI_GuildHeroTip); every guild path's UI_UnionMain.ErrorTips (7 in a guild, 8 not allowed, 10 not in a guild);
	// openguildstage's HttpResult.NoDough, LevelError, DbError; signup's (UI_GuildWar: 1 activity, 2 post, 3 signed up)
	public const int NameUsed = 1, NoSuchGuild = 1, Full = 1, GuildFull = 2, LevelLow = 3, Closed = 4, Joined = 9;
	public const int InGuild = 7, NoRight = 8, NotInGuild = 10, KickLimit = 1, ElitesFull = 3;
	public const int NoActive = 1, GuildLevelLow = 2, Failed = 4, Attacked = 2, OutOfTime = 4;
	public const int WarActiveLow = 1, WarNoRight = 2, SignedUp = 3;
	// posts (GuildIdentity), the member limit that UI_UnionRecommend shows, the dragon coins that donations give (shown
	// on UI_UnionMain), the activity that UI_GuildWar's sign-up needs
	public const int ChairMan = 1, Member = 2, Elite = 3, MaxMembers = 25, MaxElites = 2, DragonCoin = 50010, WarActive = 20;
	// the diamonds that founding a guild takes (UI_CreateUnion.CreateUnionCost; the client has no code for too few: its
	// create screen sends none then)
	public const int FoundingPrice = 200;
	// the kinds of log line (NTM_GuildLogInfo): left, kicked out, leader handed on, fastest clearance, founded
	public const int LogLeft = 1, LogKicked = 2, LogLeader = 6, LogFastest = 7, LogFounded = 10;
	public const int StageOpen = 2, StageCleared = 3;
	// the mail of a stage's quick-clear bonus (system_mail_info)
	const int BonusMail = 7;
	static readonly List<Guild> s_Guilds = new List<Guild>();
	static readonly Dictionary<int, Dictionary<int, int>> s_Skills = new Dictionary<int, Dictionary<int, int>>();
	static int s_NextGuild = 1;

	public class Guild
	{
		public int Id, JoinType, MinLev, Lev = 1, Exp, Active;
		public string Name, Icon, Notice = "";
		public bool WarSignedUp;
		public Dictionary<int, int> Members = new Dictionary<int, int>(), MemberActive = new Dictionary<int, int>();
		public List<int> Applies = new List<int>();
		public List<J> Log = new List<J>(), Sent = new List<J>();
		public Dictionary<int, Stage> Stages = new Dictionary<int, Stage>();
	}

	// a guild stage (a dungeon of guild_stage, ID its full stage id): its sub-stage now, its enemies' health in ten
	// thousandths, who fights it and till when, each member's tries and damage, its drops waiting to be handed out and the
	// members who ask for them ([player id, item id], in the order asked; a member asks for one drop of the guild at a time)
	public class Stage
	{
		public int Id, State, Sub, Attacker;
		public long StartTime, AttackEnd;
		public int[][] Hp = new int[0][];
		public Dictionary<int, int> Tries = new Dictionary<int, int>();
		public Dictionary<int, long> Damage = new Dictionary<int, long>(), Best = new Dictionary<int, long>();
		public Dictionary<int, int> Drops = new Dictionary<int, int>(), Rewards = new Dictionary<int, int>();
		public List<int[]> Applies = new List<int[]>();
		public J First, Fastest;
	}

	public static IEnumerable<Guild> All => s_Guilds;

	public static Guild Of(Player p) => p == null ? null : s_Guilds.FirstOrDefault(g => g.Members.ContainsKey(p.Pid));

	public static void Register()
	{
		Dictionary<string, Func<Req, J>> r = Program.Routes;
		r["/game/guild/createguild"] = Create;
		r["/game/guild/openguildui"] = q => OpenGuildUI(q.P);
		r["/game/guild/getguildlist"] = q => Program.Ok(new J { ["GuildList"] = Others(q.P).Skip(q.Int("start_index")).Take(10).Select(g => Info(g, q.P)).ToArray(), ["ApplyList"] = AppliedTo(q.P) });
		r["/game/guild/findguild"] = q =>
		{
			Guild g = s_Guilds.FirstOrDefault(x => x.Name == q.Str("guild_name"));
			return g == null ? Program.Err(NoSuchGuild, "no such guild") : Program.Ok(new J { ["FindResult"] = Info(g, q.P) });
		};
		r["/game/guild/applyguild"] = Apply;
		r["/game/guild/getapplylist"] = q => Officer(q, g => Program.Ok(new J { ["ApplyList"] = g.Applies.Select(World.FindPlayer).Where(p => p != null).Select(p => MemberInfo(g, p)).ToArray() }));
		r["/game/guild/procapply"] = q => Officer(q, g =>
		{
			Player p = World.FindPlayer(q.Int("player_id"));
			if (p == null || !g.Applies.Contains(p.Pid))
				return Program.Err(Failed, "no such application");
			if (q.Int("proc_type") == 1 && Of(p) != null)
			{
				g.Applies.Remove(p.Pid);
				return Program.Err(InGuild, "in a guild already");
			}
			if (q.Int("proc_type") == 1 && g.Members.Count >= MaxMembers)
				return Program.Err(Full, "guild full");
			g.Applies.Remove(p.Pid);
			if (q.Int("proc_type") == 1)
				Join(g, p);
			return Program.Ok();
		});
		r["/game/guild/modifyguildinfo"] = q => Officer(q, g =>
		{
			g.Icon = q.Str("guild_icon");
			g.JoinType = q.Int("join_type");
			g.MinLev = q.Int("min_lev");
			g.Notice = q.Str("notice");
			return Program.Ok();
		});
		r["/game/guild/adjustguildpos"] = q => Officer(q, g =>
		{
			int pid = q.Int("player_id"), pos = q.Int("new_pos");
			if (!g.Members.ContainsKey(pid) || g.Members[q.P.Pid] != ChairMan)
				return Program.Err(NoRight, "not the chairman");
			if (pos == Elite && g.Members.Count(m => m.Value == Elite) >= MaxElites)
				return Program.Err(ElitesFull, "elites full");
			if (pos == ChairMan)
			{
				g.Members[q.P.Pid] = Member;
				Log(g, LogLeader, q.P.Name, World.FindPlayer(pid)?.Name);
			}
			g.Members[pid] = pos;
			return Program.Ok();
		});
		r["/game/guild/kickout"] = q => Officer(q, g =>
		{
			int pid = q.Int("player_id");
			if (!g.Members.ContainsKey(pid) || g.Members[pid] == ChairMan || g.Members[pid] == g.Members[q.P.Pid])
				return Program.Err(NoRight, "not allowed");
			g.Members.Remove(pid);
			Log(g, LogKicked, World.FindPlayer(pid)?.Name);
			return Program.Ok();
		});
		r["/game/guild/exitguild"] = q => InGuildDo(q, g =>
		{
			if (g.Members[q.P.Pid] == ChairMan && g.Members.Count > 1)
				return Program.Err(NoRight, "the chairman leaves last");
			g.Members.Remove(q.P.Pid);
			Log(g, LogLeft, q.P.Name);
			if (g.Members.Count == 0)
				s_Guilds.Remove(g);
			return Program.Ok();
		});
		r["/game/guild/disbands"] = q => InGuildDo(q, g =>
		{
			if (g.Members[q.P.Pid] != ChairMan || g.Members.Count > 1)
				return Program.Err(NoRight, "not allowed");
			s_Guilds.Remove(g);
			return Program.Ok();
		});
		r["/game/guild/guilddonate"] = Donate;
		r["/game/guild/getguildnotice"] = q => InGuildDo(q, g => Program.Ok(new J { ["LogNotice"] = g.Log.Select(l => new J { ["dbIndex"] = 0, ["logTime"] = l["log_time"], ["logType"] = l["log_type"], ["logContent"] = l["log_content"] }).ToArray() }));
		r["/game/guild/getguildlog"] = q => InGuildDo(q, g => Program.Ok(new J { ["log"] = g.Log.ToArray() }));
		r["/game/guild/getsendlog"] = q => InGuildDo(q, g => Program.Ok(new J { ["log"] = g.Sent.ToArray() }));
		r["/game/guild/getskillinfo"] = q => InGuildDo(q, g => SkillInfo(q.P, g));
		r["/game/guild/setguildskill"] = q => InGuildDo(q, g => SetSkills(q, g));
		r["/game/guild/resetguildskill"] = q => InGuildDo(q, g =>
		{
			Skills(q.P).Clear();
			return SkillInfo(q.P, g);
		});

		// guild stages
		r["/game/guild/getguildstage"] = q => InGuildDo(q, g => Program.Ok(new J { ["StageList"] = StageList(g, q.P) }));
		// opened by the chairman and the members, not the elites (UI_GuildBattle); reset by the chairman and the elites (UI_UnionBattleMap)
		r["/game/guild/openguildstage"] = q => InGuildDo(q, g => g.Members[q.P.Pid] == Elite ? Program.Err(NoRight, "not allowed") : OpenStage(q, g, q.Int("stage_id"), false));
		r["/game/guild/resetstage"] = q => Officer(q, g => OpenStage(q, g, q.Int("stage_id"), q.Int("force_reset") == 0));
		r["/game/guild/holdguildstage"] = q => InGuildDo(q, g => Held(q.P, g.Stages.GetValueOrDefault(q.Int("stage_id") / 100 * 100)) ? Program.Err(Attacked, "being fought") : Program.Ok(new J { ["StageList"] = StageList(g, q.P) }));
		r["/game/guild/enterguildstage"] = EnterStage;
		r["/game/battle/guildstagebattleresult"] = StageResult;
		r["/game/guild/guildstagerank"] = q => InGuildDo(q, g =>
		{
			Stage s = g.Stages.GetValueOrDefault(q.Int("stage_id"));
			Dictionary<int, long> damage = s == null ? new Dictionary<int, long>() : q.Int("type") == 1 ? s.Damage : s.Best;
			return Program.Ok(new J
			{
				["damage_value"] = s?.Damage.GetValueOrDefault(q.P.Pid) ?? 0, ["reward_point"] = s?.Rewards.GetValueOrDefault(q.P.Pid) ?? 0,
				["rank_list"] = damage.OrderBy(kv => kv.Value).Select(kv => new J { ["player_name"] = World.FindPlayer(kv.Key)?.Name ?? "", ["player_id"] = kv.Key, ["damage_value"] = kv.Value }).ToArray(),
			});
		});
		r["/game/guild/getfirstguildrank"] = q =>
		{
			List<Stage> cleared = s_Guilds.Select(g => g.Stages.GetValueOrDefault(q.Int("stage_id"))).Where(s => s?.First != null).ToList();
			return Program.Ok(new J
			{
				["first"] = cleared.Select(s => s.First).OrderBy(p => (long)p["kill_time"]).Take(1).ToArray(),
				["fastest"] = cleared.Select(s => s.Fastest).OrderByDescending(p => (int)p["clearance_time"]).ToArray(),
			});
		};
		r["/game/guild/getfirstplayerrank"] = q => InGuildDo(q, g =>
		{
			Stage s = g.Stages.GetValueOrDefault(q.Int("stage_id") / 100 * 100);
			List<int> best = s == null ? new List<int>() : s.Best.OrderBy(kv => kv.Value).Select(kv => kv.Key).ToList();
			return Program.Ok(new J
			{
				["first"] = s?.First == null ? new object[0] : new object[] { s.First }, ["damage"] = best.Select(pid => Pass(g, World.FindPlayer(pid), s, 0)).ToArray(),
				["lineup_list"] = best.Select(World.FindPlayer).Select(p => Game.TargetInfo(p, p.Lineup, p.Leader)).ToArray(),
			});
		});
		// the members to hand a drop to, numbered in their order: those who ask for a drop first, in the order they asked
		r["/game/guild/getdropitemlist"] = q => Officer(q, g => Program.Ok(new J
		{
			["all_list"] = g.Stages.Values.Select(s => new J { ["stage_id"] = s.Id, ["item_list"] = ItemQueue(s) }).ToArray(),
			["member_list"] = g.Stages.Values.SelectMany(s => s.Applies.Select(a => a[0])).Concat(g.Members.Keys).Distinct().Where(g.Members.ContainsKey).Select(World.FindPlayer).Where(p => p != null).Select(p => new J { ["Name"] = p.Name, ["Leader"] = p.HeadHero?.id ?? 0, ["Lv"] = p.Level, ["Viplv"] = p.VipLv, ["id"] = p.Pid }).ToArray(),
			["send_time"] = 0,
		}));
		r["/game/guild/forcesenditem"] = q => Officer(q, g =>
		{
			Stage s = g.Stages.GetValueOrDefault(q.Int("stage_id"));
			Player to = World.FindPlayer(q.Int("player_id"));
			int item = q.Int("item_id");
			if (s == null || to == null || !g.Members.ContainsKey(to.Pid) || s.Drops.GetValueOrDefault(item) <= 0)
				return Program.Err(Full, "no such item");
			s.Drops[item]--;
			to.Give(item, 1);
			s.Applies.RemoveAll(a => a[0] == to.Pid && a[1] == item || s.Drops[item] == 0 && a[1] == item);
			g.Sent.Add(new J { ["item_id"] = item, ["player_name"] = to.Name, ["send_time"] = Program.Now, ["send_name"] = q.P.Name });
			return Program.Ok();
		});
		// the damage rewards of a stage (guild_add_reward), one after the other, each once the member's damage there reaches its MIN
		r["/game/guild/receivereward"] = q => InGuildDo(q, g =>
		{
			Stage s = g.Stages.GetValueOrDefault(q.Int("stage_id"));
			int taken = s?.Rewards.GetValueOrDefault(q.P.Pid) ?? 0;
			JsonObject row = Tables.Rows("guild_add_reward").Where(x => Tables.Int(x, "Stage") == q.Int("stage_id")).OrderBy(x => Tables.Int(x, "ID")).Skip(taken).FirstOrDefault();
			if (row == null || s.Damage.GetValueOrDefault(q.P.Pid) < Tables.Int(row, "MIN"))
				return Program.Err(Failed, "no reward");
			int[] reward = Tables.Ints(row, "Reward");
			q.P.Give(reward[0], reward[1]);
			s.Rewards[q.P.Pid] = taken + 1;
			return Program.Ok(new J { ["reward_point"] = taken + 1, ["damage_value"] = s.Damage[q.P.Pid] });
		});
		// the drops of a stage asked for (UI_ItemRewardList, UI_PlayerRewardList): asking for one takes back the member's
		// other ask; a drop handed out is no more asked for by its taker, a drop gone by nobody
		r["/game/guild/getapplyqueue"] = q => InGuildDo(q, g => Asked(q, g));
		r["/game/guild/applyplayerlist"] = q => InGuildDo(q, g => Asked(q, g));
		r["/game/guild/applyitem"] = q => InGuildDo(q, g => Ask(q, g));
		r["/game/guild/applyitemex"] = q => InGuildDo(q, g => Ask(q, g));
		r["/game/guild/cancelitem"] = q => InGuildDo(q, g =>
		{
			foreach (Stage s in g.Stages.Values)
				s.Applies.RemoveAll(a => a[0] == q.P.Pid);
			return Asked(q, g);
		});

		// guild war: the sign-up time (phase 1); a guild signed up is drawn against the first other guild signed up, and is
		// then in the war's preparation (phase 2) facing it; with no other guild signed up, no war is drawn
		r["/game/guild/openguildbattleui"] = q => InGuildDo(q, g =>
		{
			Guild foe = g.WarSignedUp ? s_Guilds.FirstOrDefault(x => x != g && x.WarSignedUp) : null;
			return Program.Ok(new J
			{
				["battle_phase"] = foe == null ? 1 : 2, ["rest_sec"] = (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds, ["battle_result"] = g.WarSignedUp ? 1 : 0,
				["guild_info"] = Info(foe ?? g, q.P), ["battle_count"] = 0, ["blood_bag_count"] = 0,
			});
		});
		r["/game/guild/signup"] = q => InGuildDo(q, g =>
		{
			if (g.Members[q.P.Pid] == Member)
				return Program.Err(WarNoRight, "not allowed");
			if (g.Active < WarActive)
				return Program.Err(WarActiveLow, "not enough activity");
			if (g.WarSignedUp)
				return Program.Err(SignedUp, "signed up");
			g.WarSignedUp = true;
			return Program.Ok();
		});
		r["/game/guild/getmylineup"] = q => InGuildDo(q, g => Program.Ok(new J { ["lineup"] = Game.TargetInfo(q.P, q.P.Lineup, q.P.Leader) }));
		// a team's move to another point of the war map (UI_GuildWarDispatch; HttpCmd.CmdChangeSitePoint names no path)
		r[""] = q => InGuildDo(q, g => g.WarSignedUp ? Program.Ok() : Program.Err(Failed, "not signed up"));
	}

	// founding: a free name, the player in no guild (the client asks for UI_CreateUnion's diamonds in hand; none are taken)
	static J Create(Req q)
	{
		string name = q.Str("guild_name").Trim();
		if (Of(q.P) != null)
			return Program.Err(InGuild, "in a guild already");
		if (name.Length == 0 || s_Guilds.Any(g => g.Name == name))
			return Program.Err(NameUsed, "guild name used");
		if (!q.P.Spend(Player.Diamond, FoundingPrice))
			return Program.Err(Failed, "not enough diamonds");
		Guild g = new Guild { Id = s_NextGuild++, Name = name, Icon = q.Str("guild_icon"), JoinType = q.Int("join_type"), MinLev = q.Int("min_lev") };
		g.Members[q.P.Pid] = ChairMan;
		s_Guilds.Add(g);
		s_Guilds.ForEach(x => x.Applies.Remove(q.P.Pid));
		Log(g, LogFounded, q.P.Name, name);
		return Program.Ok(new J { ["guildid"] = g.Id, ["GuildMaxExp"] = MaxExp(g), ["GuildMember"] = Members(g) });
	}

	// free guilds take the player at once, level-bound ones keep the application for the chairman, closed ones take none
	static J Apply(Req q)
	{
		Guild g = s_Guilds.FirstOrDefault(x => x.Id == q.Int("guild_id"));
		if (g == null)
			return Program.Err(NoSuchGuild, "no such guild");
		if (Of(q.P) != null)
			return Program.Err(InGuild, "in a guild already");
		if (g.Members.Count >= MaxMembers)
			return Program.Err(GuildFull, "guild full");
		if (g.JoinType == 2)
			return Program.Err(Closed, "closed");
		if (q.P.Level < g.MinLev)
			return Program.Err(LevelLow, "level too low");
		if (g.JoinType == 1)
		{
			if (!g.Applies.Contains(q.P.Pid))
				g.Applies.Add(q.P.Pid);
			return Program.Ok(new J { ["remain"] = 0 });
		}
		Join(g, q.P);
		return Program.Err(Joined, "joined");
	}

	static void Join(Guild g, Player p)
	{
		g.Members[p.Pid] = Member;
		s_Guilds.ForEach(x => x.Applies.Remove(p.Pid));
	}

	// a donation of guild_donate's row: its price in gold (type 1) or diamonds, its dragon coins to the player, its
	// experience to the guild (levels of 100 times the level) and as activity to the guild and the member; as many a day
	// as the VIP level gives (vip_info DonateNum, counted under VipConfigType.DonateCount)
	static J Donate(Req q) => InGuildDo(q, g =>
	{
		const int donateCount = 112;
		JsonObject row = Tables.Row("guild_donate", "Index", q.Int("donate_type"));
		int done = q.P.VipCounts.GetValueOrDefault(donateCount);
		if (row == null || done >= Tables.Int(Tables.Row("vip_info", "VIPLv", q.P.VipLv), "DonateNum"))
			return Program.Err(Failed, "no more donations today");
		if (!q.P.Spend(Tables.Int(row, "Type") == 2 ? Player.Diamond : Player.Coin, Tables.Int(row, "CurrencyNum")))
			return Program.Err(Failed, "not enough");
		q.P.VipCounts[donateCount] = done + 1;
		q.P.Give(DragonCoin, Tables.Int(row, "Reward"));
		AddExp(g, Tables.Int(row, "GuildExp"));
		g.Active += Tables.Int(row, "GuildExp");
		g.MemberActive[q.P.Pid] = g.MemberActive.GetValueOrDefault(q.P.Pid) + Tables.Int(row, "GuildExp");
		return Program.Ok(new J { ["GuildLev"] = g.Lev, ["GuildExp"] = g.Exp, ["GuildMaxExp"] = MaxExp(g) });
	});

	static void AddExp(Guild g, int exp)
	{
		for (g.Exp += exp; g.Exp >= MaxExp(g); g.Lev++)
			g.Exp -= MaxExp(g);
	}

	// guild skills: a point for each guild level; each level of a skill costs its Consume, up to its last text
	// (Content1-6), once the guild has its Lvlimit
	static Dictionary<int, int> Skills(Player p) => s_Skills.TryGetValue(p.Pid, out Dictionary<int, int> s) ? s : s_Skills[p.Pid] = new Dictionary<int, int>();

	static J SkillInfo(Player p, Guild g) => Program.Ok(new J
	{
		["all_points"] = g.Lev, ["used_point"] = Skills(p).Sum(kv => kv.Value * Tables.Int(Tables.Row("guild_skill", "SkillID", kv.Key), "Consume")),
		["skill_levs"] = Skills(p).Select(kv => new J { ["skill_id"] = kv.Key, ["skill_lev"] = kv.Value }).ToArray(),
	});

	static J SetSkills(Req q, Guild g)
	{
		Dictionary<int, int> levels = new Dictionary<int, int>();
		int used = 0;
		foreach (JsonObject o in q.Objs("skill_levs"))
		{
			int id = Tables.Int(o, "skill_id"), lev = Tables.Int(o, "skill_lev");
			JsonObject row = Tables.Row("guild_skill", "SkillID", id);
			int most = Enumerable.Range(1, 6).Count(i => !string.IsNullOrEmpty((string)row?["Content" + i]));
			if (row == null || lev < 0 || lev > most || lev > 0 && g.Lev < Tables.Int(row, "Lvlimit"))
				return Program.Err(Failed, "no such skill level");
			levels[id] = lev;
			used += lev * Tables.Int(row, "Consume");
		}
		if (used > g.Lev || used != q.Int("used_point"))
			return Program.Err(Failed, "not enough points");
		s_Skills[q.P.Pid] = levels;
		return SkillInfo(q.P, g);
	}

	// guild stages: the first opens free, each next once the one before is cleared, for FollowupCost of the guild's
	// activity, with the guild at Guild_Level; a reset starts a stage again (refused while a member fights it, unless forced)
	static J OpenStage(Req q, Guild g, int id, bool keepFight)
	{
		JsonObject row = Tables.Row("guild_stage", "ID", id);
		if (row == null)
			return Program.Err(Failed, "no such stage");
		Stage s = g.Stages.GetValueOrDefault(id);
		bool first = Tables.Rows("guild_stage").Min(x => Tables.Int(x, "ID")) == id;
		if (!first && g.Stages.GetValueOrDefault(id - 100)?.State != StageCleared)
			return Program.Err(Failed, "the stage before is not cleared");
		if (g.Lev < Tables.Int(row, "Guild_Level"))
			return Program.Err(GuildLevelLow, "guild level too low");
		int cost = first && s == null ? 0 : Tables.Int(row, "FollowupCost");
		if (g.Active < cost)
			return Program.Err(NoActive, "not enough activity");
		if (keepFight && s != null && s.Attacker != 0 && s.AttackEnd > Program.Now)
			return Refuse(5, "being fought", new J { ["attackdata"] = AttackData(s) });
		g.Active -= cost;
		g.Stages[id] = s ??= new Stage { Id = id };
		s.State = StageOpen;
		s.Sub = id + 1;
		s.StartTime = Program.Now;
		s.Attacker = 0;
		s.Tries.Clear();
		s.Hp = Enemies(s.Sub);
		return Program.Ok(new J { ["attack_count"] = Tries(s, q.P), ["active_value"] = g.Active, ["hp_list"] = HpList(s) });
	}

	// the enemies of a sub-stage's first round (world_level_round), at full health
	static int[][] Enemies(int sub) => Tables.Ints(Tables.Rows("world_level_round").FirstOrDefault(x => Tables.Int(x, "ID") == sub), "EnemyID").Select(e => new[] { e, e > 0 ? 10000 : 0 }).ToArray();

	static object[] HpList(Stage s) => s.Hp.Select(h => (object)new J { ["enemy_id"] = h[0], ["enemy_hp"] = h[1] }).ToArray();

	// each member's tries at a stage: the stage's StageCount
	static int Tries(Stage s, Player p) => s.Tries.TryGetValue(p.Pid, out int n) ? n : Tables.Int(Tables.Row("guild_stage", "ID", s.Id), "StageCount");

	static bool Held(Player p, Stage s) => s != null && s.Attacker != 0 && s.Attacker != p.Pid && s.AttackEnd > Program.Now;

	static J AttackData(Stage s)
	{
		Player p = World.FindPlayer(s.Attacker);
		return new J { ["name"] = p?.Name ?? "", ["icon"] = p?.HeadHero?.id ?? 0, ["time"] = s.AttackEnd };
	}

	static object[] StageList(Guild g, Player p) => g.Stages.Values.Select(s => (object)new J
	{
		["stage_id"] = s.Id, ["stage_state"] = s.State, ["start_time"] = s.StartTime, ["attack_count"] = Tries(s, p), ["sub_stage_id"] = s.Sub,
		["hp_list"] = HpList(s), ["attackdata"] = s.Attacker != 0 && s.AttackEnd > Program.Now ? AttackData(s) : null,
	}).ToArray();

	// a member enters the sub-stage now open: one fighter at a time, for the sub-stage's MaxTime (seconds), a try spent
	static J EnterStage(Req q) => InGuildDo(q, g =>
	{
		int sub = q.Int("stage_id");
		Stage s = g.Stages.GetValueOrDefault(sub / 100 * 100);
		if (s == null || s.State != StageOpen || s.Sub != sub || Tries(s, q.P) <= 0)
			return Program.Err(Failed, "not open");
		if (Held(q.P, s))
			return Refuse(Attacked, "being fought", new J { ["attackdata"] = AttackData(s) });
		int[] times = Tables.Ints(Tables.Row("guild_stage", "ID", s.Id), "MaxTime");
		s.Attacker = q.P.Pid;
		s.AttackEnd = Program.Now + 1000L * (sub % 10 - 1 < times.Length ? times[sub % 10 - 1] : 0);
		s.Tries[q.P.Pid] = Tries(s, q.P) - 1;
		return Program.Ok(new J { ["skill_levs"] = Skills(q.P).Select(kv => new J { ["skill_id"] = kv.Key, ["skill_lev"] = kv.Value }).ToArray(), ["hp_list"] = HpList(s), ["attackdata"] = AttackData(s) });
	});

	// the fight's end: the enemies keep the health left (remainhp of the health they had, the health they had being
	// remainhp + deltahp); the damage counts for the ranks; when every enemy is down the next sub-stage opens, after the
	// last the stage is cleared (its first and fastest clearance kept, its Loot left for the chairman to hand out)
	static J StageResult(Req q) => InGuildDo(q, g =>
	{
		int sub = q.Int("stage_id");
		Stage s = g.Stages.GetValueOrDefault(sub / 100 * 100);
		if (s == null || s.Attacker != q.P.Pid || s.Sub != sub || s.AttackEnd < Program.Now)
		{
			if (s != null && s.Attacker == q.P.Pid)
				s.Attacker = 0;
			return Program.Err(OutOfTime, "out of time");
		}
		s.Attacker = 0;
		int[] delta = q.Ints("deltahp"), remain = q.Ints("remainhp");
		long damage = 0;
		for (int i = 0; i < s.Hp.Length && i < delta.Length && i < remain.Length; i++)
		{
			if (s.Hp[i][0] <= 0)
				continue;
			damage += Math.Max(0, delta[i]);
			s.Hp[i][1] = remain[i] + delta[i] <= 0 ? 0 : (int)((long)s.Hp[i][1] * Math.Max(0, remain[i]) / (remain[i] + delta[i]));
		}
		int oldRank = Rank(s, q.P);
		s.Damage[q.P.Pid] = s.Damage.GetValueOrDefault(q.P.Pid) + damage;
		s.Best[q.P.Pid] = Math.Max(s.Best.GetValueOrDefault(q.P.Pid), damage);
		if (s.Hp.All(h => h[0] <= 0 || h[1] <= 0))
		{
			JsonObject row = Tables.Row("guild_stage", "ID", s.Id);
			if (sub % 100 < Tables.Ints(row, "HP").Length)
			{
				s.Sub = sub + 1;
				s.Hp = Enemies(s.Sub);
			}
			else
			{
				s.State = StageCleared;
				int secs = (int)((Program.Now - s.StartTime) / 1000);
				s.First ??= Pass(g, q.P, s, secs);
				if (s.Fastest == null || secs < (int)s.Fastest["clearance_time"])
				{
					s.Fastest = Pass(g, q.P, s, secs);
					Log(g, LogFastest, q.P.Name, secs.ToString());
				}
				foreach (int item in Tables.Ints(row, "Loot").Where(i => i > 0))
					s.Drops[item] = s.Drops.GetValueOrDefault(item) + 1;
				// cleared within RapidClearanceTime hours of the stage's start (the bonus the stage screens count down): its
				// RapidClearanceLoot to each member, by mail (system_mail_info 7, the hours in its text)
				int[] bonus = Tables.Ints(row, "RapidClearanceLoot");
				if (bonus.Length > 1 && Program.Now < s.StartTime + Tables.Int(row, "RapidClearanceTime") * 3600000L)
					foreach (Player m in g.Members.Keys.Select(World.FindPlayer).Where(m => m != null))
						m.Mails.Add(new Mail { Id = World.NextMail++, MailType = BonusMail, GetTime = Program.Now, Param = Tables.Int(row, "RapidClearanceTime"), Items = { bonus } });
			}
		}
		return Program.Ok(new J { ["StageList"] = StageList(g, q.P), ["old_rank"] = oldRank, ["new_rank"] = Rank(s, q.P), ["AddGuildExp"] = 0 });
	});

	// a stage's drops as the member asks for them: each still to hand out, with how many ask for it
	static object[] ItemQueue(Stage s) => s == null ? new object[0] : s.Drops.Where(d => d.Value > 0)
		.Select(d => (object)new J { ["item_id"] = d.Key, ["item_count"] = d.Value, ["apply_count"] = s.Applies.Count(a => a[1] == d.Key) }).ToArray();

	// a drop asked for, in place of what the member asked for before
	static J Ask(Req q, Guild g)
	{
		Stage s = g.Stages.GetValueOrDefault(q.Int("stage_id"));
		if (s == null || s.Drops.GetValueOrDefault(q.Int("item_id")) <= 0)
			return Program.Err(Failed, "no such drop");
		foreach (Stage x in g.Stages.Values)
			x.Applies.RemoveAll(a => a[0] == q.P.Pid);
		s.Applies.Add(new[] { q.P.Pid, q.Int("item_id") });
		return Asked(q, g);
	}

	// the member's ask (its drop, stage and place among those who ask for that drop; 0 none), the asked stage's drops and
	// those who ask for the asked drop there, in their order
	static J Asked(Req q, Guild g)
	{
		Stage s = g.Stages.GetValueOrDefault(q.Int("stage_id")), mine = g.Stages.Values.FirstOrDefault(x => x.Applies.Any(a => a[0] == q.P.Pid));
		int item = mine?.Applies.First(a => a[0] == q.P.Pid)[1] ?? 0;
		List<int> askers = s == null ? new List<int>() : s.Applies.Where(a => a[1] == q.Int("item_id")).Select(a => a[0]).ToList();
		return Program.Ok(new J
		{
			["item_id"] = item, ["stageid"] = mine?.Id ?? 0, ["apply_rank"] = mine == null ? 0 : mine.Applies.Where(a => a[1] == item).Select(a => a[0]).ToList().IndexOf(q.P.Pid) + 1,
			["apply_queue"] = ItemQueue(s),
			["apply_player_list"] = askers.Select((pid, i) => (World.FindPlayer(pid), i + 1)).Where(x => x.Item1 != null).Select(x => new J
			{
				["player_name"] = x.Item1.Name, ["apply_rank"] = x.Item2, ["player_lev"] = x.Item1.Level, ["Leader"] = x.Item1.HeadHero?.id ?? 0, ["vip_lev"] = x.Item1.VipLv, ["player_id"] = x.Item1.Pid,
			}).ToArray(),
		});
	}

	// a place among the members by the damage done at a stage (1 the most; 0 none yet)
	static int Rank(Stage s, Player p) => s.Damage.ContainsKey(p.Pid) ? 1 + s.Damage.Count(kv => kv.Value > s.Damage[p.Pid]) : 0;

	static J Pass(Guild g, Player p, Stage s, int secs) => new J
	{
		["guild_id"] = g.Id, ["guild_name"] = g.Name, ["guild_icon"] = g.Icon, ["president_name"] = World.FindPlayer(g.Members.First(m => m.Value == ChairMan).Key)?.Name ?? "",
		["kill_time"] = Program.Now, ["clearance_time"] = secs, ["player_id"] = p.Pid, ["player_name"] = p.Name, ["player_lev"] = p.Level,
		["max_damage"] = (int)s.Best.GetValueOrDefault(p.Pid), ["vip_lev"] = p.VipLv, ["leader_id"] = p.HeadHero?.id ?? 0,
	};

	static void Log(Guild g, int type, string a, string b = "") =>
		g.Log.Add(new J { ["log_time"] = Program.Now, ["log_type"] = type, ["log_content"] = new[] { a ?? "", b ?? "" } });

	static int MaxExp(Guild g) => 100 * g.Lev;

	static IEnumerable<Guild> Others(Player p) => s_Guilds.Where(g => !g.Members.ContainsKey(p.Pid));

	static int[] AppliedTo(Player p) => s_Guilds.Where(x => x.Applies.Contains(p.Pid)).Select(x => x.Id).ToArray();

	static J Refuse(int rt, string err, J more)
	{
		J r = Program.Err(rt, err);
		foreach (KeyValuePair<string, object> kv in more)
			r[kv.Key] = kv.Value;
		return r;
	}

	static J InGuildDo(Req q, Func<Guild, J> act)
	{
		Guild g = Of(q.P);
		return g == null ? Program.Err(NotInGuild, "not in a guild") : act(g);
	}

	// what the chairman and the elites do
	static J Officer(Req q, Func<Guild, J> act) => InGuildDo(q, g => g.Members[q.P.Pid] == Member ? Program.Err(NoRight, "not allowed") : act(g));

	static J MemberInfo(Guild g, Player p) => new J
	{
		["id"] = p.Pid, ["Name"] = p.Name, ["Leader"] = p.HeadHero?.id ?? 0, ["Lv"] = p.Level, ["Viplv"] = p.VipLv, ["GuildPos"] = g.Members.GetValueOrDefault(p.Pid, Member),
		["ActiveValue"] = g.MemberActive.GetValueOrDefault(p.Pid), ["FightPoint"] = p.FightPoint, ["LoginTime"] = p.LoginTime, ["WeaponStar"] = 0, ["EntrustTime"] = 0,
		["LeaderLv"] = p.Level, ["Star"] = p.HeadHero?.Star ?? 1, ["Rare"] = p.HeadHero?.Rare ?? 1, ["PetID"] = p.GuardPet, ["Exploit"] = p.Exploit,
	};

	static object[] Members(Guild g) => g.Members.Keys.Select(World.FindPlayer).Where(p => p != null).Select(p => (object)MemberInfo(g, p)).ToArray();

	static J Info(Guild g, Player me) => new J
	{
		["GuildId"] = g.Id, ["GuildName"] = g.Name, ["GuildIcon"] = g.Icon, ["JoinType"] = g.JoinType, ["MinLev"] = g.MinLev, ["MemberNum"] = g.Members.Count,
		["Notice"] = g.Notice, ["GuildPos"] = g.Members.GetValueOrDefault(me.Pid), ["ActiveValue"] = g.Active, ["GuildApplyNum"] = g.Applies.Count,
		["GuildLev"] = g.Lev, ["GuildExp"] = g.Exp, ["GuildMaxExp"] = MaxExp(g),
	};

	// rt 0 and the guild with its members for a member; rt 1 and the guilds to join for the others
	static J OpenGuildUI(Player p)
	{
		Guild g = Of(p);
		J r = new J { ["GuildList"] = Others(p).Take(10).Select(x => Info(x, p)).ToArray(), ["ApplyList"] = AppliedTo(p) };
		if (g == null)
			return Refuse(1, "not in a guild", r);
		foreach (KeyValuePair<string, object> kv in Info(g, p))
			r[kv.Key] = kv.Value;
		r["AllActive"] = g.Active;
		r["GuildMember"] = Members(g);
		return Program.Ok(r);
	}
}
