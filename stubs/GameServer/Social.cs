// Stand-in for the game's server: mail, friends (requests, gifts of stamina), chat (world, private and guild, kept in
// memory), the notices and the marquee that the server holds, drift bottles, the rank lists but the power lists (those
// are Start.cs's) and the badges made at the coat of arms (the guilds are in Guilds.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public static class Social
{
	// applyfriend's codes as UI_Friend/UI_AddFriendsDialog show them; searchfriend's 1 (UI_SearchId)
	public const int FriendsFull = 1, NoSuchPlayer = 2, AlreadyFriend = 3, OtherFull = 4;
	public const int WelcomeMail = 3;
	// what the server announces: the notices of UI_Notice (type 2 an announcement, 3 a notice with a gift, as
	// UIPoint.HintType counts them) and the lines of the marquee (type 0, plain text)
	public static readonly J[] Notices =
	{
		new J { ["id"] = 1, ["type"] = 2, ["priority"] = 1, ["title"] = "Welcome", ["tab"] = "", ["pic"] = "", ["content"] = "Welcome to the local server. Have a good game.", ["starttime"] = 0L, ["endtime"] = long.MaxValue, ["param"] = 0, ["items"] = new object[0] },
		new J { ["id"] = 2, ["type"] = 3, ["priority"] = 2, ["title"] = "A gift", ["tab"] = "", ["pic"] = "", ["content"] = "A gift of gold for every player.", ["starttime"] = 0L, ["endtime"] = long.MaxValue, ["param"] = 0, ["items"] = new[] { new J { ["id"] = Player.Coin, ["count"] = 500 } } },
	};
	public static readonly J[] Marquees = { new J { ["start"] = 0L, ["end"] = long.MaxValue, ["content"] = "Welcome to the local server.", ["priority"] = 1, ["period"] = 1, ["createtime"] = 0L, ["type"] = 0 } };
	static readonly Dictionary<int, List<int>> s_Gifts = new Dictionary<int, List<int>>();
	static readonly Dictionary<int, int> s_PlunderTarget = new Dictionary<int, int>();
	// the badge maker of each player (UI_CoatOfArm's stones 0 to 4, badge_npc_info's rows 1 to 5)
	static readonly Dictionary<int, int> s_Maker = new Dictionary<int, int>();
	static readonly Random s_Random = new Random();
	// the flag map's key of the expedition's first bottle (PlayerFlag.ExpeditionDrift), one key per bottle after it
	public const int ExpeditionDrift = 127;

	public static void Register()
	{
		Dictionary<string, Func<Req, J>> r = Program.Routes;
		// mail
		r["/game/message/getmaillist"] = q => Program.Ok(new J { ["Mails"] = q.P.Mails.Select(MailInfo).ToArray() });
		r["/game/message/openmail"] = q => WithMail(q, m => { m.bOpened = Math.Max(m.bOpened, 1); return true; });
		r["/game/message/getmailreport"] = q => WithMail(q, m => true, new J { ["Param"] = "" });
		r["/game/message/getmailitem"] = q => WithMail(q, m => Take(q.P, m));
		r["/game/message/onekeymailitem"] = q =>
		{
			foreach (Mail m in q.P.Mails.ToList())
				if (m.Items.Count == 0)
					m.bOpened = Math.Max(m.bOpened, 1);
				else
					Take(q.P, m);
			return Program.Ok();
		};
		r["/game/message/delmail"] = q => { q.P.Mails.RemoveAll(m => m.Id == q.Int("id")); return Program.Ok(); };

		// friends
		r["/game/friend/getfriend"] = q => Program.Ok(new J
		{
			["Friends"] = q.P.Friends.Select(World.FindPlayer).Where(p => p != null).Select(p => p.FriendInfo()).ToArray(),
			["GiftList"] = q.P.GiftsSent.ToArray(), ["GiftCount"] = Gifts(q.P).Count, ["ApplyCount"] = q.P.FriendApplies.Count, ["KKInviteNum"] = q.P.Invites,
		});
		r["/game/friend/getfriendrecommand"] = q => Program.Ok(new J { ["RecommandFriends"] = World.Players.Where(p => p != q.P && p.Main != null && !q.P.Friends.Contains(p.Pid)).Take(10).Select(p => p.FriendInfo()).ToArray() });
		r["/game/friend/getapplylist"] = q => Program.Ok(new J { ["ApplyList"] = q.P.FriendApplies.Select(World.FindPlayer).Where(p => p != null).Select(p => p.FriendInfo()).ToArray(), ["RejectList"] = new object[0] });
		r["/game/friend/searchfriend"] = q =>
		{
			// the client sends the player id typed in (UI_SearchId), in the field "name"
			Player p = World.FindPlayer(q.Int("name")) ?? World.FindPlayer(q.Str("name"));
			return p == null || p.Main == null ? Program.Err(1, "no such player") : Program.Ok(new J { ["Friend"] = p.FriendInfo() });
		};
		r["/game/friend/applyfriend"] = q =>
		{
			Player p = World.FindPlayer(q.Int("id"));
			if (p == null || p == q.P)
				return Program.Err(NoSuchPlayer, "no such player");
			if (q.P.Friends.Contains(p.Pid))
				return Program.Err(AlreadyFriend, "already a friend");
			if (Full(q.P))
				return Program.Err(FriendsFull, "too many friends");
			if (Full(p))
				return Program.Err(OtherFull, "the other's friends are too many");
			if (!p.FriendApplies.Contains(q.P.Pid))
				p.FriendApplies.Add(q.P.Pid);
			return Program.Ok();
		};
		r["/game/friend/replyfriend"] = q =>
		{
			Player p = World.FindPlayer(q.Int("id"));
			if (q.Int("result") == 1 && p != null && (Full(q.P) || Full(p)))
			{
				q.P.FriendApplies.Remove(p.Pid);
				return Full(q.P) ? Program.Err(FriendsFull, "too many friends") : Program.Err(OtherFull, "the other's friends are too many");
			}
			if (q.P.FriendApplies.Remove(q.Int("id")) && p != null && q.Int("result") == 1 && !q.P.Friends.Contains(p.Pid))
			{
				q.P.Friends.Add(p.Pid);
				p.Friends.Add(q.P.Pid);
			}
			return Program.Ok();
		};
		r["/game/friend/rejectall"] = q => { q.P.FriendApplies.Clear(); return Program.Ok(); };
		r["/game/friend/delfriend"] = q =>
		{
			q.P.Friends.Remove(q.Int("id"));
			World.FindPlayer(q.Int("id"))?.Friends.Remove(q.P.Pid);
			return Program.Ok();
		};
		// a gift is two points of stamina for the friend (UI_Friend counts them so), taken with getfriendgift; a friend is
		// given once a day (GiftList: the friends given to today)
		r["/game/friend/friendgift"] = q => { Gift(q.P, q.Int("id")); return Program.Ok(); };
		r["/game/friend/friendgiftall"] = q => { q.P.Friends.ForEach(f => Gift(q.P, f)); return Program.Ok(); };
		r["/game/friend/friendgiftallkakao"] = q => Program.Ok();
		r["/game/friend/getfriendgift"] = q =>
		{
			q.P.Power = q.P.CurPower() + 2 * Gifts(q.P).Count;
			Gifts(q.P).Clear();
			return Program.Ok(new J { ["CurPvEPower"] = q.P.Power });
		};
		r["/game/friend/getfriendinfo"] = q => Game.PlayerInfo(q, World.FindPlayer(q.Int("id")));
		// messenger friends invited (the messenger itself is the sign-in service's, which has no friends to invite here):
		// kakao_friendgift's rewards for so many invites, each taken once (flag set 129, eFlagKey.InviteKKFriendReward)
		r["/game/friend/invitefriend"] = q => { q.P.Invites++; return Program.Ok(); };
		r["/game/reward/inviteaward"] = q =>
		{
			JsonObject row = Tables.Row("kakao_friendgift", "Index", q.Int("index"));
			if (row == null || q.P.Invites < Tables.Int(row, "Param") || !q.P.Taken.Add("invite" + q.Int("index")))
				return Program.Err(1, "not reached");
			int[] ids = Tables.Ints(row, "RewardID"), nums = Tables.Ints(row, "RewardNum");
			for (int i = 0; i < ids.Length && i < nums.Length; i++)
				q.P.Give(ids[i], nums[i]);
			q.P.FlagSet(129, q.Int("index"));
			return Program.Ok();
		};

		// chat
		r["/game/chat/worldchat"] = q => Say(q, 0);
		r["/game/chat/privatechat"] = q => World.FindPlayer(q.Int("id")) == null ? Program.Err(1, "no such player") : Say(q, q.Int("id"));
		r["/game/chat/getchat"] = q =>
		{
			// after the first call, the caller's own world and guild lines are left out: the client added them from the reply
			// that sent them
			bool first = q.Int("firstlogin") == 1;
			int seen = first ? 0 : q.S.ChatSeen;
			List<Chat> chats = World.Chats.Where(c => c.Seq > seen && (first || c.To != 0 || c.From != q.P.Pid)).ToList();
			q.S.ChatSeen = World.NextChat - 1;
			return Program.Ok(new J
			{
				["WorldChat"] = chats.Where(c => c.To == 0 && c.Guild == 0).Select(ChatInfo).ToArray(),
				["PrivateChat"] = chats.Where(c => c.To != 0 && (c.To == q.P.Pid || c.From == q.P.Pid)).Select(ChatInfo).ToArray(),
				["GuildChat"] = chats.Where(c => c.Guild != 0 && c.Guild == GuildOf(q.P)?.Id).Select(ChatInfo).ToArray(),
			});
		};
		r["/game/chat/guildchat"] = q => GuildOf(q.P) == null ? Program.Err(1, "no guild") : Say(q, 0, GuildOf(q.P).Id);

		// drift bottles: the expedition's, opened with openbottle; those on the plunder map's islands go to the winner of
		// the plunder there (the target of the plunder asked for before its result)
		r["/game/shop/openbottle"] = OpenBottle;
		r["/game/hero/makepropertybadge"] = MakeBadges;
		Func<Req, J> plunder = r["/game/battle/plunderrequest"], plunderResult = r["/game/battle/plunderresult"];
		r["/game/battle/plunderrequest"] = q => { s_PlunderTarget[q.P.Pid] = q.Int("index"); return plunder(q); };
		r["/game/battle/plunderresult"] = q =>
		{
			if (q.Int("result") > 0 && s_PlunderTarget.TryGetValue(q.P.Pid, out int index))
				BottleWon(q.P, index);
			return plunderResult(q);
		};

	}

	// the other lists of rank_info (the power lists are Start.cs's), each from what the server holds, the best last (UI_RankList
	// reverses the list): 1 the arena's ladder, 2 the exploits of the plunder, 3 the tower's highest floor won (its stages
	// the 300000s), 5 the world boss's damage, 8 and 9 the guilds by their stages' damage and their members' activity
	public static J Ranks(Req q)
	{
		Guilds.Guild mine = GuildOf(q.P);
		object[] list = q.Int("type") switch
		{
			1 => Pvp.Ladder.AsEnumerable().Reverse().Select(p => RankRow(p, guildless: "")).ToArray(),
			2 => World.Players.Where(p => p.Main != null).OrderBy(p => p.Exploit).Select(p => RankRow(p)).ToArray(),
			3 => TowerRanks(),
			5 => Game.BossRanks(),
			8 => Guilds.All.OrderBy(GuildDamage).Select(g => GuildRow(g, "Damage", GuildDamage(g))).ToArray(),
			9 => Guilds.All.OrderBy(GuildActive).Select(g => GuildRow(g, "ActiveThreeDay", GuildActive(g))).ToArray(),
			_ => new object[0],
		};
		return Program.Ok(new J { ["RankList"] = list, ["LastDamage"] = Game.Damage(q.P), ["SelfDamage"] = mine == null ? 0 : GuildDamage(mine), ["SelfActive"] = mine == null ? 0 : GuildActive(mine) });
	}

	// the tower's list (rank_info 3, and gettowerrank): the players by their highest floor won (with when they reached it), the best last
	public static object[] TowerRanks()
	{
		return World.Players.Where(p => p.Main != null && Game.TowerTop(p) > 0).OrderBy(Game.TowerTop)
			.Select(p => { J row = RankRow(p, "Layer", Game.TowerTop(p)); row["Time"] = p.TowerTime; return row; }).ToArray();
	}

	// a player's row: without a guild no guild name, which the card opened from the row reads as none (UI_AddFriendsDialog,
	// UI_EchoChromeAddFriend); in the arena's list an empty one, which its row reads so (UI_RankList.SetArenaRankInfo)
	static J RankRow(Player p, string key = "Point", int value = 0, string guildless = null) => new J
	{
		["id"] = p.Pid, ["Name"] = p.Name, ["Leader"] = p.HeadHero.id, ["Rare"] = p.HeadHero.Rare, ["Lv"] = p.Level, ["VipLv"] = p.VipLv, ["Exploit"] = p.Exploit,
		["GuildName"] = GuildOf(p)?.Name ?? guildless, ["GuildIcon"] = GuildOf(p)?.Icon ?? "", [key] = value,
	};

	static J GuildRow(Guilds.Guild g, string key, int value) => new J { ["GuildId"] = g.Id, ["GuildName"] = g.Name, ["GuildIcon"] = g.Icon, [key] = value };

	static int GuildDamage(Guilds.Guild g) => (int)g.Stages.Values.Sum(s => s.Damage.Values.Sum());

	static int GuildActive(Guilds.Guild g) => g.MemberActive.Values.Sum();

	// badges made (UI_CoatOfArm, once or ten times), each at the price of the maker of the moment (its badge_npc_info row):
	// a badge of the maker's rarity (its stone's band, as the client bands badge_info's Rare), or where the table has none a
	// stone fragment, sold at once for the gold the client shows; the next maker is the one above by one chance in two,
	// else the first
	static J MakeBadges(Req q)
	{
		int maker = s_Maker.GetValueOrDefault(q.P.Pid);
		int[] cost = Tables.Ints(Tables.Row("badge_npc_info", "Index", maker + 1), "Cost");
		int n = q.Int("combo") == 1 ? 10 : 1;
		if (cost.Length < 2 || !q.P.Spend(cost[0], cost[1] * n))
			return Program.Err(1, "not enough diamonds");
		List<int[]> made = new List<int[]>();
		List<int> makers = new List<int>();
		for (int i = 0; i < n; i++)
		{
			int[] ids = Tables.Rows("badge_info").Where(r => Band(Tables.Int(r, "Rare")) == maker).Select(r => Tables.Int(r, "ID")).ToArray();
			if (ids.Length == 0)
				q.P.Give(Player.Coin, 2400);
			else
				q.P.Give(ids[s_Random.Next(ids.Length)], 1);
			made.Add(new[] { ids.Length == 0 ? 0 : q.P.Badges.Last().index, ids.Length == 0 ? 71000 : q.P.Badges.Last().id });
			maker = s_Random.Next(2) == 0 ? Math.Min(maker + 1, 4) : 0;
			makers.Add(maker);
		}
		s_Maker[q.P.Pid] = maker;
		return Program.Ok(new J { ["lotteryresult"] = made.ToArray(), ["npclist"] = makers.ToArray(), ["NextBodgeNPC"] = maker });
	}

	static int Band(int rare) => rare == 0 ? 0 : rare <= 2 ? 1 : rare <= 5 ? 2 : rare <= 9 ? 3 : 4;

	// a notice's gift, taken once: its items, and the notice marked taken in the flag set of its type (type - 2)
	public static J NoticeAward(Req q)
	{
		J n = Notices.FirstOrDefault(x => (int)x["id"] == q.Int("id"));
		if (n == null || (int)n["type"] != 3 || Game.Once(q, "notice" + q.Int("id"))["rt"] is not 0)
			return Program.Err(1, "no such gift");
		foreach (J it in (J[])n["items"])
			q.P.Give((int)it["id"], (int)it["count"]);
		q.P.FlagSet(1, q.Int("id"));
		return Program.Ok();
	}

	// the player's drift bottles: the rows of drift_bottle_info for the player's level, one on each island of the plunder
	// map (its index the island's place), until a won plunder there takes it
	static List<JsonObject> BottleRows(Player p) => Tables.Rows("drift_bottle_info").Where(r => Tables.Ints(r, "LvLimit").Length < 2
		|| Tables.Ints(r, "LvLimit")[0] <= p.Level && p.Level <= Tables.Ints(r, "LvLimit")[1]).ToList();

	public static J[] Bottles(Player p) => BottleRows(p).Select((row, i) => new J { ["id"] = Tables.Int(row, "ID"), ["index"] = i })
		.Where(b => !p.Taken.Contains("bottle" + b["index"])).ToArray();

	static void BottleWon(Player p, int index)
	{
		List<JsonObject> rows = BottleRows(p);
		if (index < rows.Count && p.Taken.Add("bottle" + index))
			GiveBottle(p, rows[index]);
	}

	static int[][] GiveBottle(Player p, JsonObject row)
	{
		int[] ids = Tables.Ints(row, "RewardID"), nums = Tables.Ints(row, "RewardNum");
		int[][] reward = ids.Select((id, i) => new[] { id, i < nums.Length ? nums[i] : 0 }).ToArray();
		p.GiveAll(reward);
		return reward;
	}

	// an expedition bottle opened: the first time free, each next time at consumer_info 30's price for the times (as
	// UI_OpenDrift asks it); its rewards are a drift_bottle_info row's, picked by the rows' weights
	static J OpenBottle(Req q)
	{
		int key = ExpeditionDrift + q.Int("index");
		int times = q.P.FlagMap.TryGetValue(key, out int t) ? t : 0;
		int[] prices = Tables.Ints(Tables.Row("consumer_info", "Index", 30), "Value");
		int price = times == 0 || prices.Length == 0 ? 0 : prices[Math.Min(times, prices.Length - 1)];
		List<JsonObject> rows = Tables.Rows("drift_bottle_info");
		if (rows.Count == 0)
			return Program.Err(1, "no bottle");
		if (!q.P.Spend(Player.Diamond, price))
			return Program.Err(1, "not enough diamonds");
		q.P.FlagMap[key] = times + 1;
		int pick = s_Random.Next(Math.Max(1, rows.Sum(r => Tables.Int(r, "Weight"))));
		JsonObject row = rows.FirstOrDefault(r => (pick -= Tables.Int(r, "Weight")) < 0) ?? rows[0];
		return Program.Ok(new J { ["Reward"] = GiveBottle(q.P, row) });
	}

	static J MailInfo(Mail m) => new J
	{
		["Id"] = m.Id, ["GetTime"] = m.GetTime, ["MailType"] = m.MailType, ["item"] = m.Items.Select(i => new J { ["id"] = i[0], ["count"] = i[1] }).ToArray(),
		["bOpened"] = m.bOpened, ["Content"] = m.Content, ["Param"] = m.Param, ["Time"] = m.GetTime, ["Deads"] = new object[0],
	};

	// a mail's items taken: the mail is gone then, but a mail of type 1 stays, marked taken (as UI_MailBox shows them)
	static bool Take(Player p, Mail m)
	{
		if (m.bOpened == 2)
			return false;
		p.GiveAll(m.Items);
		m.bOpened = 2;
		if (m.MailType != 1)
			p.Mails.Remove(m);
		return true;
	}

	// the mail a new player finds: the welcome of system_mail_info row 3, with gold and diamonds to start with
	public static void Welcome(Player p)
	{
		p.Mails.Add(new Mail { Id = World.NextMail++, MailType = WelcomeMail, GetTime = Program.Now, Items = { new[] { Player.Coin, 1000 }, new[] { Player.Diamond, 100 } } });
	}

	static J WithMail(Req q, Func<Mail, bool> change, J more = null)
	{
		Mail m = q.P.Mails.FirstOrDefault(x => x.Id == q.Int("id"));
		if (m == null || !change(m))
			return Program.Err(1, "no such mail");
		return Program.Ok(more);
	}

	public static List<int> Gifts(Player p) => s_Gifts.TryGetValue(p.Pid, out List<int> g) ? g : s_Gifts[p.Pid] = new List<int>();

	static void Gift(Player from, int to)
	{
		Player p = World.FindPlayer(to);
		if (p != null && from.Friends.Contains(to) && !from.GiftsSent.Contains(to))
		{
			Gifts(p).Add(from.Pid);
			from.GiftsSent.Add(to);
		}
	}

	// a player's friends as many as player_info's FriendMax of the level
	static bool Full(Player p)
	{
		int max = Tables.Int(Tables.Row("player_info", "Lv", p.Level), "FriendMax");
		return max > 0 && p.Friends.Count >= max;
	}

	static J Say(Req q, int to, int guild = 0)
	{
		Chat c = new Chat { Seq = World.NextChat++, From = q.P.Pid, To = to, Guild = guild, Content = q.Str("content"), Time = Program.Now };
		World.Chats.Add(c);
		return Program.Ok(new J { ["chatcontent"] = new[] { ChatInfo(c) } });
	}

	static J ChatInfo(Chat c)
	{
		Player from = World.FindPlayer(c.From), to = World.FindPlayer(c.To);
		return new J
		{
			["Content"] = c.Content, ["Name"] = from?.Name ?? "", ["Time"] = c.Time, ["Leader"] = from?.HeadHero?.id ?? 0, ["Viplv"] = from?.VipLv ?? 0, ["Id"] = c.From,
			["Lv"] = from?.Level ?? 0, ["TargetID"] = c.To, ["TargetLv"] = to?.Level ?? 0, ["TargetName"] = to?.Name ?? "", ["GuildName"] = GuildOf(from)?.Name ?? "", ["GuildIcon"] = GuildOf(from)?.Icon ?? "",
		};
	}

	static Guilds.Guild GuildOf(Player p) => Guilds.Of(p);
}
