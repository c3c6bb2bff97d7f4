// Stand-in for the game's server: mail, friends (requests, gifts of stamina) and chat (world and private, kept in
// memory; the guilds are in Guilds.cs).
using System;
using System.Collections.Generic;
using System.Linq;

public static class Social
{
	// applyfriend's codes as UI_Friend/UI_AddFriendsDialog show them; searchfriend's 1 (UI_SearchId)
	public const int FriendsFull = 1, NoSuchPlayer = 2, AlreadyFriend = 3;
	static readonly Dictionary<int, List<int>> s_Gifts = new Dictionary<int, List<int>>();

	public static void Register()
	{
		Dictionary<string, Func<Req, J>> r = Program.Routes;
		// mail
		r["/game/message/getmaillist"] = q => Program.Ok(new J { ["Mails"] = q.P.Mails.Where(m => m.MailType == q.Int("type")).Select(MailInfo).ToArray() });
		r["/game/message/openmail"] = q => WithMail(q, m => { m.bOpened = Math.Max(m.bOpened, 1); return true; });
		r["/game/message/getmailreport"] = q => WithMail(q, m => true, new J { ["Param"] = "" });
		r["/game/message/getmailitem"] = q => WithMail(q, m => Take(q.P, m));
		r["/game/message/onekeymailitem"] = q => { q.P.Mails.ForEach(m => Take(q.P, m)); return Program.Ok(); };
		r["/game/message/delmail"] = q => { q.P.Mails.RemoveAll(m => m.Id == q.Int("id")); return Program.Ok(); };

		// friends
		r["/game/friend/getfriend"] = q => Program.Ok(new J
		{
			["Friends"] = q.P.Friends.Select(World.FindPlayer).Where(p => p != null).Select(p => p.FriendInfo()).ToArray(),
			["GiftList"] = Gifts(q.P).ToArray(), ["GiftCount"] = Gifts(q.P).Count, ["ApplyCount"] = q.P.FriendApplies.Count,
		});
		r["/game/friend/getfriendrecommand"] = q => Program.Ok(new J { ["RecommandFriends"] = World.Players.Where(p => p != q.P && p.Main != null && !q.P.Friends.Contains(p.Pid)).Take(10).Select(p => p.FriendInfo()).ToArray() });
		r["/game/friend/getapplylist"] = q => Program.Ok(new J { ["ApplyList"] = q.P.FriendApplies.Select(World.FindPlayer).Where(p => p != null).Select(p => p.FriendInfo()).ToArray(), ["RejectList"] = new object[0] });
		r["/game/friend/searchfriend"] = q =>
		{
			Player p = World.FindPlayer(q.Str("name"));
			return p == null || p.Main == null ? Program.Err(1, "no such player") : Program.Ok(new J { ["Friend"] = p.FriendInfo() });
		};
		r["/game/friend/applyfriend"] = q =>
		{
			Player p = World.FindPlayer(q.Int("id"));
			if (p == null || p == q.P)
				return Program.Err(NoSuchPlayer, "no such player");
			if (q.P.Friends.Contains(p.Pid))
				return Program.Err(AlreadyFriend, "already a friend");
			int max = Tables.Int(Tables.Row("player_info", "Lv", q.P.Level), "FriendMax");
			if (max > 0 && q.P.Friends.Count >= max)
				return Program.Err(FriendsFull, "too many friends");
			if (!p.FriendApplies.Contains(q.P.Pid))
				p.FriendApplies.Add(q.P.Pid);
			return Program.Ok();
		};
		r["/game/friend/replyfriend"] = q =>
		{
			Player p = World.FindPlayer(q.Int("id"));
			q.P.FriendApplies.Remove(q.Int("id"));
			if (p != null && q.Int("result") == 1 && !q.P.Friends.Contains(p.Pid))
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
		// a gift is a point of stamina for the friend, taken with getfriendgift
		r["/game/friend/friendgift"] = q => { Gift(q.P, q.Int("id")); return Program.Ok(); };
		r["/game/friend/friendgiftall"] = q => { q.P.Friends.ForEach(f => Gift(q.P, f)); return Program.Ok(); };
		r["/game/friend/friendgiftallkakao"] = q => Program.Ok();
		r["/game/friend/getfriendgift"] = q =>
		{
			q.P.Power = q.P.CurPower() + Gifts(q.P).Count;
			Gifts(q.P).Clear();
			return Program.Ok(new J { ["CurPvEPower"] = q.P.Power });
		};
		r["/game/friend/getfriendinfo"] = q => Game.PlayerInfo(q, World.FindPlayer(q.Int("id")));
		r["/game/friend/invitefriend"] = q => Program.Ok();
		r["/game/reward/inviteaward"] = q => Game.Once(q, "invite" + q.Int("index"));

		// chat
		r["/game/chat/worldchat"] = q => Say(q, 0);
		r["/game/chat/privatechat"] = q => World.FindPlayer(q.Int("id")) == null ? Program.Err(1, "no such player") : Say(q, q.Int("id"));
		r["/game/chat/getchat"] = q =>
		{
			int seen = q.Int("firstlogin") == 1 ? 0 : q.S.ChatSeen;
			List<Chat> chats = World.Chats.Where(c => c.Seq > seen).ToList();
			q.S.ChatSeen = World.NextChat - 1;
			return Program.Ok(new J
			{
				["WorldChat"] = chats.Where(c => c.To == 0).Select(ChatInfo).ToArray(),
				["PrivateChat"] = chats.Where(c => c.To != 0 && (c.To == q.P.Pid || c.From == q.P.Pid)).Select(ChatInfo).ToArray(),
				["GuildChat"] = new object[0],
			});
		};
		r["/game/chat/guildchat"] = q => GuildOf(q.P) == null ? Program.Err(1, "no guild") : Program.Ok(new J { ["chatcontent"] = new object[0] });
	}

	static J MailInfo(Mail m) => new J
	{
		["Id"] = m.Id, ["GetTime"] = m.GetTime, ["MailType"] = m.MailType, ["item"] = m.Items.Select(i => new J { ["id"] = i[0], ["count"] = i[1] }).ToArray(),
		["bOpened"] = m.bOpened, ["Content"] = m.Content, ["Time"] = m.GetTime, ["Deads"] = new object[0],
	};

	static bool Take(Player p, Mail m)
	{
		if (m.bOpened == 2)
			return false;
		p.GiveAll(m.Items);
		m.bOpened = 2;
		return true;
	}

	static J WithMail(Req q, Func<Mail, bool> change, J more = null)
	{
		Mail m = q.P.Mails.FirstOrDefault(x => x.Id == q.Int("id"));
		if (m == null || !change(m))
			return Program.Err(1, "no such mail");
		return Program.Ok(more);
	}

	static List<int> Gifts(Player p) => s_Gifts.TryGetValue(p.Pid, out List<int> g) ? g : s_Gifts[p.Pid] = new List<int>();

	static void Gift(Player from, int to)
	{
		Player p = World.FindPlayer(to);
		if (p != null && from.Friends.Contains(to) && !Gifts(p).Contains(from.Pid))
			Gifts(p).Add(from.Pid);
	}

	static J Say(Req q, int to)
	{
		Chat c = new Chat { Seq = World.NextChat++, From = q.P.Pid, To = to, Content = q.Str("content"), Time = Program.Now };
		World.Chats.Add(c);
		return Program.Ok(new J { ["chatcontent"] = new[] { ChatInfo(c) } });
	}

	static J ChatInfo(Chat c)
	{
		Player from = World.FindPlayer(c.From), to = World.FindPlayer(c.To);
		return new J
		{
			["Content"] = c.Content, ["Name"] = from?.Name ?? "", ["Time"] = c.Time, ["Leader"] = from?.Main?.id ?? 0, ["Viplv"] = from?.VipLv ?? 0, ["Id"] = c.From,
			["Lv"] = from?.Level ?? 0, ["TargetID"] = c.To, ["TargetLv"] = to?.Level ?? 0, ["TargetName"] = to?.Name ?? "", ["GuildName"] = "", ["GuildIcon"] = "",
		};
	}

	static Guilds.Guild GuildOf(Player p) => Guilds.Of(p);
}
