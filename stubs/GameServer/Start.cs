// Stand-in for the game's server: the start (zone: addresses, update check, server list), the login server
// (accounts by name and password or by the sign-in service's user id), the players of an account (list, create,
// enter), the town (other players, flags, stamina sync, ranks) and the quests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public static class Start
{
	public const int ServerID = 1;
	// refusals that the client checks: UI_GameServer.Login (rt 1 "wrongInfo"), UI_GameRegister.Register (any rt but 0,
	// "accountExist"; HttpResult.UserAlreadyExist), UI_CreateCharacter.InitPlayer (HttpResult.InitPlayerError),
	// UI_CreateCharacter2.CreatePlayer (10005 "HasUsed")
	public const int WrongLogin = 1, NameExists = 2, NoSuchPlayer = 1, NameUsed = 10005;

	public static void Register()
	{
		Program.Routes["/getaddr"] = r => Program.Ok(new J { ["ip"] = Program.Url });
		Program.Routes["/updateinfo"] = UpdateInfo;
		Program.Routes["/zones"] = r => Program.Ok(new J
		{
			["serverlist"] = new[] { new J { ["name"] = "Local", ["ip"] = "127.0.0.1", ["port"] = Program.Port, ["state"] = 0, ["view"] = 1, ["ServerID"] = ServerID, ["Recommand"] = 1, ["tips"] = "", ["flag"] = 0, ["datacheck"] = 0 } },
			["loginaddr"] = new J { ["ip"] = "127.0.0.1", ["port"] = Program.Port },
		});
		Program.Routes["/login/login"] = Login;
		Program.Routes["/login/register"] = RegisterAccount;
		Program.Routes["/login/regret"] = r => Program.Ok();
		Program.Routes["/login/logout"] = r => Program.Ok();
		Program.Routes["/game/town/logout"] = r => { r.S.Player = null; return Program.Ok(); };

		Program.NoPlayer.UnionWith(new[] { "/game/startgame/getmyplayers", "/game/startgame/initplayer", "/game/startgame/newplayer", "/game/startgame/removeplayer", "/game/town/logout" });
		Program.Routes["/game/startgame/getmyplayers"] = r => Program.Ok(new J { ["data"] = r.A.Players.Select(PlayerInfo).ToArray() });
		Program.Routes["/game/startgame/initplayer"] = r =>
		{
			Player p = r.A.Players.FirstOrDefault(x => x.Pid == r.Int("pid"));
			if (p == null)
				return Program.Err(NoSuchPlayer, "no such player");
			return Enter(r, p);
		};
		Program.Routes["/game/startgame/newplayer"] = NewPlayer;
		Program.Routes["/game/startgame/removeplayer"] = r => { r.A.Players.RemoveAll(x => x.Pid == r.Int("pid")); return Program.Ok(); };

		Program.Routes["/game/town/switchtown"] = r => Program.Ok(new J { ["Players"] = Others(r.P) });
		Program.Routes["/game/town/setflag"] = r =>
		{
			int i = r.Int("flagindex");
			if (i < 64)
				r.P.FlagValue |= 1L << i;
			else if (i < 128)
				r.P.FlagValueEx |= 1L << (i - 64);
			return Program.Ok();
		};
		Program.Routes["/game/town/synchronous"] = r =>
		{
			r.P.FightPoint = r.Int("fightpoint");
			r.P.TotalFightPoint = r.Int("totalfightpoint");
			return Program.Ok(PowerInfo(r));
		};
		Program.Routes["/game/town/getranklist"] = Ranks;
		Program.Routes["/game/town/hangon"] = r => Program.Ok();
		Program.Routes["/game/town/activemodule"] = r => Program.Ok();
		// the head is the chosen hero's id (the client sends the hero's index and reads Icon back as a hero id)
		Program.Routes["/game/town/seticon"] = r => { r.P.Icon = r.P.Hero(r.Int("index"))?.id ?? r.P.Icon; return Program.Ok(); };
		Program.Routes["/game/town/settitle"] = r => { r.P.Title = r.Str("title"); return Program.Ok(); };
		Program.Routes["/game/town/setnickname"] = r =>
		{
			// every change costs 100 diamonds, as UI_ChangeNameConfirm shows and checks (it sets extra flag 44 before it shows
			// the price; the flag marks a change made)
			string name = r.Str("name").Trim();
			if (name.Length == 0 || World.FindPlayer(name) != null)
				return Program.Err(NameUsed, "name used");
			if (!r.P.Spend(Player.Diamond, 100))
				return Program.Err(1, "not enough diamonds");
			r.P.FlagValueEx |= 1L << 44;
			r.P.Name = name;
			return Program.Ok();
		};
		Program.Routes["/game/town/getuserinfo"] = r => Program.Ok(new J { ["UserInfos"] = new object[0] });

		Program.Routes["/game/town/missionaccept"] = r =>
		{
			int id = r.Int("missionid");
			if (!r.P.ToAccept.Contains(id))
				return Program.Err(1, "mission not offered");
			// a quest without a condition (type 2), or one whose stage is won already, is done once taken
			JsonObject q = Quest(id);
			bool done = Tables.Int(q, "Type") == 2 || Tables.Int(q, "Type") == 0 && r.P.Stars.ContainsKey(Tables.Int(q, "StageID"));
			r.P.SetMission(id, done ? 2 : 1, done ? 1 : 0);
			return Program.Ok();
		};
		Program.Routes["/game/town/requestdialog"] = r =>
		{
			foreach (Mission m in r.P.Missions.Values.Where(m => m.State == 1).ToList())
				if (Tables.Int(Quest(m.MissionID), "Type") == 1 && Tables.Int(Quest(m.MissionID), "Param") == r.Int("dialogid"))
					r.P.SetMission(m.MissionID, 2, 1);
			return Program.Ok();
		};
		Program.Routes["/game/town/missioncomplete"] = CompleteMission;
		Program.Routes["/game/town/resetmission"] = r => Program.Ok();
	}

	static J UpdateInfo(Req r)
	{
		// no update: the version this client already has (major.minor of the one it sends, "1_2_3")
		string[] v = r.Str("version").Split('_', '.');
		string version = v.Length >= 2 ? v[0] + "." + v[1] : "0";
		return Program.Ok(new J { ["UpdatePath"] = new J { ["Rootpath"] = "", ["Rootfile"] = "" }, ["Version"] = version, ["FullPackagePath"] = "", ["SubVersion"] = "" });
	}

	static J Login(Req r)
	{
		Account a;
		if (r.Has("na"))
		{
			a = World.Accounts.FirstOrDefault(x => x.Name == r.Str("na"));
			if (a == null || a.Pwd != r.Str("pwd"))
				return Program.Err(WrongLogin, "wrong name or password");
		}
		else
		{
			// the sign-in service has checked the user: its id names the account, made at the first login
			string user = r.Str("userid");
			if (user.Length == 0)
				return Program.Err(WrongLogin, "no user");
			a = World.Accounts.FirstOrDefault(x => x.Name == user) ?? NewAccount(user, null);
		}
		r.S = Program.NewSession(a);
		return Program.Ok(new J
		{
			["uid"] = a.Uid, ["uname"] = a.Name, ["lastserverid"] = a.LastServer,
			["roleserverid"] = a.Players.Count > 0 ? new[] { ServerID } : new int[0], ["ip"] = "127.0.0.1",
		});
	}

	static J RegisterAccount(Req r)
	{
		if (World.Accounts.Any(x => x.Name == r.Str("na")))
			return Program.Err(NameExists, "account exists");
		NewAccount(r.Str("na"), r.Str("pwd"));
		return Program.Ok();
	}

	static Account NewAccount(string name, string pwd)
	{
		Account a = new Account { Uid = World.NextUid++, Name = name, Pwd = pwd };
		World.Accounts.Add(a);
		return a;
	}

	static J PlayerInfo(Player p) => new J { ["pid"] = p.Pid, ["zid"] = ServerID, ["name"] = p.Name, ["major"] = p.Main, ["fightpoint"] = p.FightPoint, ["weaponstar"] = p.Equip(p.Main?.Equipids[5] ?? 0)?.Star ?? 0 };

	static J NewPlayer(Req r)
	{
		string name = r.Str("name");
		if (name.Trim().Length == 0 || World.FindPlayer(name) != null)
			return Program.Err(NameUsed, "name used");
		long now = Program.Now;
		Player p = new Player { Pid = World.NextPid++, Uid = r.A.Uid, Name = name, Type = r.Int("type"), CreateTime = now, PowerTime = now, SkillPointTime = now, NextFreeTime = new[] { now, now, now } };
		// the class chosen: 0 the warrior (hero 10001), else the archer (hero 10003), as UI_CreateCharacter2 shows them
		p.NewHero(p.Type == 0 ? 10001 : 10003);
		p.GiveAll(Heroes.StartGoods);
		p.Power = p.PowerLimit;
		// the first main quest: the lowest genre-3 quest that no quest leads to
		HashSet<int> next = new HashSet<int>(Tables.Rows("quest_info").SelectMany(q => Tables.Ints(q, "NextID")));
		JsonObject first = Tables.Rows("quest_info").Where(q => Tables.Int(q, "Genre") == 3 && !next.Contains(Tables.Int(q, "MissionID"))).OrderBy(q => Tables.Int(q, "MissionID")).FirstOrDefault();
		if (first != null)
			p.Offer(Tables.Int(first, "MissionID"));
		Rewards.NewPlayer(p);
		Items.NewPlayer(p);
		r.A.Players.Add(p);
		Social.Welcome(p);
		p.Flush(new J());
		return Enter(r, p);
	}

	static J Enter(Req r, Player p)
	{
		r.S.Player = p;
		r.A.LastServer = ServerID;
		p.LoginTime = Program.Now;
		p.CurPower();
		J sign = Rewards.SignInfo(p);
		return Program.Ok(new J
		{
			["uid"] = p.Uid, ["zid"] = ServerID, ["pid"] = p.Pid, ["ConsumeMoney"] = 0,
			["baseInfo"] = new J
			{
				["Name"] = p.Name, ["Title"] = p.Title, ["Lv"] = p.Level, ["Exp"] = p.Main.exp, ["VipLv"] = p.VipLv, ["Coin"] = p.Count(Player.Coin), ["Diamond"] = p.Count(Player.Diamond),
				["powerInfo"] = new J { ["CurPvEPower"] = p.Power, ["MaxPvEPower"] = p.PowerLimit, ["PvPPower"] = p.PvPPower, ["SkillPoint"] = p.SkillPoint, ["LastSkillPointUpdate"] = p.SkillPointTime, ["LastPowerUpdate"] = p.PowerTime },
			},
			["CurrMissions"] = p.Missions.Values.ToArray(), ["MissionsToAccept"] = p.ToAccept.ToArray(),
			["Lastloginplayers"] = Others(p),
			["MultiItems"] = p.Items.ToDictionary(kv => kv.Key.ToString(), kv => kv.Value),
			["Heros"] = p.Heros, ["Cannons"] = p.Cannons, ["Equips"] = p.Equips, ["Pets"] = p.Pets, ["PropertyBadges"] = p.Badges,
			["Lineup"] = p.Lineup, ["Leader"] = p.Leader, ["PetLineup"] = p.PetLineup, ["AtkLineup"] = p.AtkLineup, ["AtkLeader"] = p.AtkLeader,
			["DefLineup"] = p.DefLineup, ["DefLeader"] = p.DefLeader, ["DefAura"] = p.DefAura, ["PvPLineup"] = p.PvPLineup, ["PvPLeader"] = p.PvPLeader,
			["BossLineup"] = p.BossLineup, ["BossLeader"] = p.BossLeader, ["Icon"] = p.Icon,
			["RechargeMoney"] = 0, ["RechargeLimit"] = new J(),
			["AllStages"] = new[] { p.Stars.ToDictionary(kv => kv.Key.ToString(), kv => kv.Value) },
			["StagesCount"] = p.StageCount.ToDictionary(kv => kv.Key.ToString(), kv => kv.Value), ["StageCD"] = Game.StageCD(p).ToDictionary(kv => kv.Key.ToString(), kv => kv.Value), ["BuyLimitCount"] = p.BuyLimit.ToDictionary(kv => kv.Key.ToString(), kv => kv.Value),
			["SystemTime"] = Program.Now, ["TimeOffset"] = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalMilliseconds,
			["StageStar"] = p.StageStar, ["ActiveStar"] = p.ActiveStar, ["FlagValue"] = p.FlagValue, ["FlagValueEx"] = p.FlagValueEx,
			["FlagMap"] = p.FlagMap.ToDictionary(kv => kv.Key.ToString(), kv => kv.Value), ["FlagSetMap"] = p.FlagSets.ToDictionary(kv => kv.Key.ToString(), kv => kv.Value.ToArray()),
			["SkillBadges"] = p.Combos.ToDictionary(kv => kv.Key.ToString(), kv => kv.Value), ["VipCounts"] = p.VipCounts.ToDictionary(kv => kv.Key.ToString(), kv => kv.Value), ["PetSkillTimer"] = new J(), ["PetPoolInfo"] = new J(), ["TagBuffs"] = p.TagBuffs.ToDictionary(kv => kv.Key.ToString(), kv => kv.Value),
			["MaxTowerLayer"] = Game.TowerTop(p), ["MaxTowerStar"] = p.Stars.GetValueOrDefault(Game.TowerTop(p)), ["CurTowerLayer"] = p.TowerLayer,
			["LastStage"] = p.LastStage, ["NewMailCount"] = p.Mails.Count(m => m.bOpened == 0), ["FriendIDs"] = p.Friends,
			["ActiveInfo"] = p.ActiveInfo ?? new int[0], ["ActiveIndex"] = p.ActiveIndex, ["ArenaPoint"] = p.ArenaPoint, ["NextFreeTime"] = p.NextFreeTime, ["Exploit"] = p.Exploit, ["Honor"] = p.Honor, ["TotalHonor"] = p.Honor,
			["SignFlag"] = sign["SignFlag"], ["SignTimes"] = p.SignTimes, ["DoubleFlag"] = p.DoubleFlag, ["TotalSignTimes"] = p.TotalSignTimes, ["Award"] = sign["Award"], ["AwardEx"] = Shops.LuxuryAwards(), ["SignTimesEx"] = 0, ["SignRechargeTimes"] = 0,
			["Events"] = Rewards.Events(p).Concat(Shops.Events()).ToArray(),
			["LoginNotice"] = Social.Notices, ["CurrEntrusts"] = Pvp.Entrusts(p), ["Bottles"] = Social.Bottles(p), ["Marquees"] = Social.Marquees,
			["CreateTime"] = p.CreateTime, ["gid"] = Guilds.Of(p)?.Id ?? 0, ["GuildName"] = Guilds.Of(p)?.Name ?? "", ["GuildIcon"] = Guilds.Of(p)?.Icon ?? "",
			["GuildPos"] = Guilds.Of(p)?.Members[p.Pid] ?? 0, ["GuildLev"] = Guilds.Of(p)?.Lev ?? 0, ["GuildApplyNum"] = Guilds.Of(p)?.Applies.Count ?? 0,
		});
	}

	// the other players on the server, as the town shows them: [players met, friends, others]
	static object[][] Others(Player self)
	{
		List<Player> others = World.Players.Where(p => p != self && p.Main != null).ToList();
		return new[]
		{
			others.Where(p => !self.Friends.Contains(p.Pid)).Select(p => (object)p.Other(0)).ToArray(),
			others.Where(p => self.Friends.Contains(p.Pid)).Select(p => (object)p.Other(1)).ToArray(),
			new object[0],
		};
	}

	// the stamina poll's hints: friends' stamina to take (Gift), requests of friendship (Apply), 1 or 0; mail not opened;
	// private and guild lines (of others) not fetched yet
	public static J PowerInfo(Req r) => new J
	{
		["CurPvEPower"] = r.P.CurPower(), ["LastPowerUpdate"] = r.P.PowerTime, ["Gift"] = Social.Gifts(r.P).Count > 0 ? 1 : 0, ["NewMail"] = r.P.Mails.Count(m => m.bOpened == 0),
		["Apply"] = r.P.FriendApplies.Count > 0 ? 1 : 0, ["FreeTimes"] = r.P.FreeTimes, ["PM"] = World.Chats.Count(c => c.To == r.P.Pid && c.Seq > r.S.ChatSeen),
		["GM"] = World.Chats.Count(c => c.Guild == Guilds.Of(r.P)?.Id && c.From != r.P.Pid && c.Seq > r.S.ChatSeen),
		["NextFreeTime"] = r.P.NextFreeTime, ["Marquees"] = Social.Marquees, ["Time"] = Program.Now,
	};

	// the power lists of rank_info (type 0 the team's power, 10 all heroes' power, each as the client sends its own; 11 the
	// tavern's, in Shops; the other lists are Social.cs's); UI_RankList reverses the list it gets, so the strongest come
	// last here
	static J Ranks(Req r)
	{
		bool all = r.Int("type") == 10;
		if (r.Int("type") == 11)
			return Shops.SoulRanks(r);
		if (r.Int("type") != 0 && !all)
			return Social.Ranks(r);
		if (r.Int("fightpoint") > 0 && all)
			r.P.TotalFightPoint = r.Int("fightpoint");
		else if (r.Int("fightpoint") > 0 && r.Int("type") == 0)
			r.P.FightPoint = r.Int("fightpoint");
		List<Player> ranked = World.Players.Where(p => p.Main != null).OrderBy(p => all ? p.TotalFightPoint : p.FightPoint).ToList();
		return Program.Ok(new J
		{
			["RankList"] = ranked.Select(p => new J { ["id"] = p.Pid, ["Name"] = p.Name, ["Leader"] = p.HeadHero.id, ["Rare"] = p.HeadHero.Rare, ["Lv"] = p.Level, ["Point"] = all ? p.TotalFightPoint : p.FightPoint, ["VipLv"] = p.VipLv, ["Exploit"] = p.Exploit, ["GuildName"] = Guilds.Of(p)?.Name, ["GuildIcon"] = Guilds.Of(p)?.Icon ?? "" }).ToArray(),
			["LastRank"] = ranked.Count - ranked.IndexOf(r.P), ["Point"] = all ? r.P.TotalFightPoint : r.P.FightPoint,
		});
	}

	public static JsonObject Quest(int id) => Tables.Row("quest_info", "MissionID", id);

	static J CompleteMission(Req r)
	{
		int id = r.Int("missionid");
		if (!r.P.Missions.TryGetValue(id, out Mission m) || m.State != 2)
			return Program.Err(1, "mission not done");
		JsonObject q = Quest(id);
		if (!Rewards.QuestReward(r.P, q))
			return Program.Err(1, "not due yet");
		r.P.SetMission(id, 3, m.Schedule);
		// the main line offers its next quest; the other quests go on at once
		foreach (int next in Tables.Ints(q, "NextID"))
			if (Tables.Int(Quest(next), "Genre") == 3)
				r.P.Offer(next);
			else
				Rewards.Accept(r.P, next);
		return Program.Ok(new J { ["CurPvEPower"] = r.P.CurPower() });
	}

	// a won stage finishes the accepted quests that ask for it
	public static void StageWon(Player p, int stage)
	{
		Rewards.StageWon(p, stage);
		foreach (Mission m in p.Missions.Values.Where(m => m.State == 1).ToList())
			if (Tables.Int(Quest(m.MissionID), "Type") == 0 && Tables.Int(Quest(m.MissionID), "StageID") == stage)
				p.SetMission(m.MissionID, 2, 1);
	}
}
