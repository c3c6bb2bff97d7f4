// Stand-in for the game's server: the accounts and players kept in memory, and the shared helpers (spend and give
// items, make heroes and equipment, level up) whose changes go back to the client in the reply's ItemChange and
// missions, as the client applies them from every reply (HttpBase, PlayerData.UpdateItemChange).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public class Account
{
	public int Uid;
	public string Name;
	public string Pwd;
	public int LastServer;
	public List<Player> Players = new List<Player>();
}

public class Hero
{
	public int index, id, exp, level = 1, Rare = 1, Star = 1, Food, Quality, SuperClass, Flag, limittime, HP = 100, SP, RobGoldSp, FightPower;
	public long DeadCD;
	public bool IsFullExp;
	// the first two skills open at level 1, the others at 0 until the rank or stars open them (Heroes.OpenSkills)
	public int[] SkillLevel = { 1, 1, 0, 0, 0, 0, 0, 0 };
	public int[] Equipids = new int[6];
	public int[][] Badge = { new int[1], new int[4], new int[6], new int[8] };
	public string SkillName, SkillNameEx;
}

public class Equip
{
	// Slot: the gem set in it, 0 an open slot, -1 a slot not opened yet
	public int index, id, Star, exp, level = 1, Slot = -1;
	public int[] PotentialPool = new int[4];
}

public class Pet
{
	public int index, id, exp, level = 1, Star = 1, Times, OnBattle;
	public int[] Skill = new int[0], SkillLv = new int[0], PotentialPool = new int[5];
	public string Name;
}

public class Badge
{
	public int index, id, level = 1, exp, Break;
}

public class Mission
{
	public int State, MissionID, Schedule;
}

public class Mail
{
	public int Id, MailType, bOpened;
	public long GetTime;
	// Param: a mail of type 2's subject (UI_MailBox, UI_ReadMail read it there), the number that the text of types 4-6 shows
	public string Content = "";
	public object Param;
	public List<int[]> Items = new List<int[]>();
}

public class Chat
{
	public int Seq;
	public int From, To, Guild;
	public string Content;
	public long Time;
}

public static class World
{
	public static readonly List<Account> Accounts = new List<Account>();
	public static readonly List<Chat> Chats = new List<Chat>();
	public static int NextUid = 1, NextPid = 100001, NextMail = 1, NextChat = 1;

	public static IEnumerable<Player> Players => Accounts.SelectMany(a => a.Players);
	public static Player FindPlayer(int pid) => Players.FirstOrDefault(p => p.Pid == pid);
	public static Player FindPlayer(string name) => Players.FirstOrDefault(p => p.Name == name);
}

public class Player
{
	public const int Coin = 50002, Diamond = 50003, Stamina = 50007;
	public const int PvPTries = 5;
	public int Pid, Uid, Type, VipLv, Icon, Power, FightPoint, TotalFightPoint, PvPPower = PvPTries, SkillPoint = 10, Exploit = 1000, Honor, ArenaPoint, Worshipped;
	// the arena fights won (the Win of the player's card)
	public int ArenaWins;
	public string Name, Title = "";
	public long FlagValue, FlagValueEx, PowerTime, SkillPointTime, CreateTime, LoginTime;
	public Dictionary<int, int> Items = new Dictionary<int, int>();
	public List<Hero> Heros = new List<Hero>();
	public List<Hero> Cannons = new List<Hero>();
	public List<Equip> Equips = new List<Equip>();
	public List<Pet> Pets = new List<Pet>();
	public List<Badge> Badges = new List<Badge>();
	public int NextIndex = 1;
	public int Leader = 1, PvPLeader = 1, BossLeader = 1, AtkLeader = 1;
	public int[] Lineup = { 1, 0, 0, 0, 0, 0 }, PvPLineup = { 1, 0, 0, 0, 0, 0 }, BossLineup = { 1, 0, 0, 0, 0, 0 }, AtkLineup = { 1, 0, 0, 0, 0, 0 };
	public int[] PetLineup;
	public int[][] DefLineup = { new[] { 1, 0, 0, 0, 0, 0 } };
	public int[] DefLeader = { 1 }, DefAura = new int[0];
	public Dictionary<int, int> Stars = new Dictionary<int, int>();
	public Dictionary<int, int> StageCount = new Dictionary<int, int>();
	// the tries bought of the day (the client's BuyLimitCount): a hard stage's by its id, an activity's by its StageIndex
	public Dictionary<int, int> BuyLimit = new Dictionary<int, int>();
	public int CurStage, LastStage, StageStar, ActiveStar, SpentStar;
	// the tower: the floor last won since its reset (CurTowerLayer), and when its highest floor was last reached
	public int TowerLayer;
	public long TowerTime;
	public Dictionary<int, Mission> Missions = new Dictionary<int, Mission>();
	public List<int> ToAccept = new List<int>();
	public List<Mail> Mails = new List<Mail>();
	public List<int> Friends = new List<int>(), FriendApplies = new List<int>(), GiftsSent = new List<int>();
	public int SignTimes, TotalSignTimes, FreeTimes, DoubleFlag, Invites;
	public string Day = "";
	public long[] NextFreeTime;
	public Dictionary<int, int> FlagMap = new Dictionary<int, int>(), VipCounts = new Dictionary<int, int>();
	public Dictionary<int, J> Combos = new Dictionary<int, J>();
	// the collection's medals of each tag, packed as NTM_MedalData reads them
	public Dictionary<int, int> TagBuffs = new Dictionary<int, int>();
	// an equipment's arousal waiting for its confirmation (activeequip, confirmactive)
	public int ActiveIndex;
	public int[] ActiveInfo;
	public HashSet<string> Taken = new HashSet<string>();
	// the client's FlagSetMap: ids under a key (1002: the star chests taken, dungeon * 10 + chest; an event's EventIndex:
	// its tiers taken; 104: the arena score tiers taken; 105: the sign-in tiers taken)
	public Dictionary<int, List<int>> FlagSets = new Dictionary<int, List<int>>();

	public void FlagSet(int key, int id)
	{
		if (!FlagSets.ContainsKey(key))
			FlagSets[key] = new List<int>();
		FlagSets[key].Add(id);
	}

	// what changed while answering one request, sent back with the reply
	readonly SortedSet<int> m_Items = new SortedSet<int>();
	readonly List<object> m_Uniques = new List<object>();
	readonly Dictionary<int, Mission> m_Missions = new Dictionary<int, Mission>();
	bool m_AcceptChanged;

	public int Count(int id) => Items.TryGetValue(id, out int n) ? n : 0;

	public bool Spend(int id, int n)
	{
		if (n <= 0)
			return true;
		if (Count(id) < n)
			return false;
		Items[id] = Count(id) - n;
		m_Items.Add(id);
		return true;
	}

	public bool SpendAll(IEnumerable<int[]> costs)
	{
		if (costs.Any(c => Count(c[0]) < c[1]))
			return false;
		foreach (int[] c in costs)
			Spend(c[0], c[1]);
		return true;
	}

	// gives n of an item; heroes, pets, equipment, badges and cannons are each one new thing with its own index; the
	// stamina given adds to the stamina, above its cap as its purchase may
	public void Give(int id, int n)
	{
		if (id <= 0 || n <= 0)
			return;
		if (id == Stamina)
			Power = CurPower() + n;
		else if (id >= 10001 && id < 20000)
		{
			for (int i = 0; i < n; i++)
				NewHero(id);
		}
		else if (id >= 80001 && id < 90000)
		{
			for (int i = 0; i < n; i++)
				Changed(AddTo(Cannons, new Hero { id = id }));
		}
		else if (id >= 30001 && id < 40000)
		{
			for (int i = 0; i < n; i++)
				NewEquip(id);
		}
		else if (id > 40000 && id < 50000)
		{
			for (int i = 0; i < n; i++)
				Changed(AddTo(Pets, new Pet { id = id }));
		}
		else if (id >= 70000 && id < 80000)
		{
			for (int i = 0; i < n; i++)
				Changed(AddTo(Badges, new Badge { id = id }));
		}
		else
		{
			Items[id] = Count(id) + n;
			m_Items.Add(id);
		}
	}

	public void GiveAll(IEnumerable<int[]> items)
	{
		foreach (int[] it in items)
			if (it.Length >= 2)
				Give(it[0], it[1]);
	}

	T AddTo<T>(List<T> list, T thing)
	{
		typeof(T).GetField("index").SetValue(thing, NextIndex++);
		list.Add(thing);
		return thing;
	}

	// a hero of the hero table's row: level from the row, its born equipment in its slots
	public Hero NewHero(int id)
	{
		JsonObject row = Tables.Row("hero_info", "ID", id);
		Hero h = AddTo(Heros, new Hero { id = id, level = Math.Max(1, Tables.Int(row, "Level")) });
		int[] born = Tables.Ints(row, "BornEquip");
		for (int i = 0; i < born.Length && i < 6; i++)
			if (born[i] > 0)
				h.Equipids[i] = NewEquip(born[i]).index;
		Changed(h);
		return h;
	}

	public Equip NewEquip(int id) => Changed(AddTo(Equips, new Equip { id = id }));

	public T Changed<T>(T thing)
	{
		if (!m_Uniques.Contains(thing))
			m_Uniques.Add(thing);
		return thing;
	}

	public Hero Hero(int index) => Heros.FirstOrDefault(h => h.index == index);
	public Hero Main => Hero(1);
	public Equip Equip(int index) => Equips.FirstOrDefault(e => e.index == index);
	public Pet Pet(int index) => Pets.FirstOrDefault(p => p.index == index);
	public Badge Badge(int index) => Badges.FirstOrDefault(b => b.index == index);
	public Hero Cannon(int index) => Cannons.FirstOrDefault(c => c.index == index);
	public int Level => Main?.level ?? 1;
	// the head chosen (seticon, a hero's id), the main hero's until one is chosen, as PlayerData.Icon reads it; the pet on
	// guard (PetLineup's first place, as UI_PetDetail sets it)
	public Hero HeadHero => Heros.FirstOrDefault(h => h.id == Icon) ?? Main;
	public int GuardPet => Pet(PetLineup?.FirstOrDefault() ?? 0)?.id ?? 0;

	// experience with the level-ups of hero_exp_info (the experience a level needs, in the column of the hero's Tier, as
	// HeroWrapper.GetHeroLevelExp reads it); the main hero's (the player's) level stays within player_info, the others'
	// within the main hero's (as HeroWrapper.UpdateHero counts them full), their experience full at the last
	public void AddExp(Hero h, int exp)
	{
		if (h == null || exp <= 0)
			return;
		string column = "Exp_Tier" + Tables.Int(Tables.Row("hero_info", "ID", h.id), "Tier");
		h.exp += exp;
		for (JsonObject row; (row = Tables.Row("hero_exp_info", "Level", h.level)) != null && Tables.Int(row, column) > 0 && h.exp >= Tables.Int(row, column);)
		{
			if (h == Main ? Tables.Row("player_info", "Lv", h.level + 1) == null : h.level >= Level)
			{
				h.exp = Tables.Int(row, column);
				break;
			}
			h.exp -= Tables.Int(row, column);
			h.level++;
			if (h == Main)
				Power += Tables.Int(Tables.Row("player_info", "Lv", h.level), "LvUpPower");
		}
		// a hired hero's eight skills follow his level, as at his hire (Pvp.Hire) and on the hire list
		if (h.limittime > 0)
			h.SkillLevel = Enumerable.Repeat(h.level, 8).ToArray();
		Changed(h);
	}

	public int PowerLimit => Tables.Int(Tables.Row("player_info", "Lv", Level), "PowerLimit");

	// stamina comes back one point in six minutes, up to the level's limit (as the client counts it)
	public int CurPower()
	{
		long now = Program.Now;
		int regen = (int)((now - PowerTime) / 360000);
		if (Power < PowerLimit && regen > 0)
		{
			Power = Math.Min(PowerLimit, Power + regen);
			PowerTime += regen * 360000L;
		}
		if (Power >= PowerLimit)
			PowerTime = now;
		return Power;
	}

	public bool SpendPower(int n)
	{
		if (CurPower() < n)
			return false;
		Power -= n;
		return true;
	}

	public bool Flag(int index) => index < 64 && (FlagValue & (1L << index)) != 0;
	public bool FlagEx(int index) => (FlagValueEx & (1L << index)) != 0;

	public bool HasFlagSet(int key, int id) => FlagSets.TryGetValue(key, out List<int> ids) && ids.Contains(id);

	public void SetMission(int id, int state, int schedule = 0)
	{
		if (!Missions.TryGetValue(id, out Mission m))
			Missions[id] = m = new Mission { MissionID = id };
		m.State = state;
		m.Schedule = Math.Max(m.Schedule, schedule);
		m_Missions[id] = m;
		if (ToAccept.Remove(id))
			m_AcceptChanged = true;
	}

	public void Offer(int id)
	{
		if (id > 0 && !ToAccept.Contains(id) && !Missions.ContainsKey(id))
		{
			ToAccept.Add(id);
			m_AcceptChanged = true;
		}
	}

	// puts what changed into the reply: item totals and changed things in ItemChange, quest states in missions; the heroes'
	// and cannons' fight power as the client counts it (a hero's as Pvp.Power, a cannon's as the castle does:
	// HeroWrapper.RefreshAllCannonFightPower, cannon_ui_info's BasePow and IncPow a level)
	public void Flush(J reply)
	{
		foreach (Hero h in Heros)
			h.FightPower = Pvp.Power(this, h);
		foreach (Hero c in Cannons)
			c.FightPower = Tables.Int(Tables.Row("cannon_ui_info", "ID", c.id), "BasePow") + Tables.Int(Tables.Row("cannon_ui_info", "ID", c.id), "IncPow") * c.level;
		if ((m_Items.Count > 0 || m_Uniques.Count > 0) && !reply.ContainsKey("ItemChange"))
		{
			J multi = new J();
			foreach (int id in m_Items)
				multi[id.ToString()] = Count(id);
			reply["ItemChange"] = new J { ["Multi"] = multi, ["Unique"] = m_Uniques.ToArray() };
		}
		if (m_Missions.Count > 0 && !reply.ContainsKey("missions"))
			reply["missions"] = m_Missions.Values.ToArray();
		if (m_AcceptChanged && !reply.ContainsKey("MissionsToAccept"))
			reply["MissionsToAccept"] = ToAccept.ToArray();
		m_Items.Clear();
		m_Uniques.Clear();
		m_Missions.Clear();
		m_AcceptChanged = false;
	}

	// how other players see this one (town, friends, ranks): its figure the head's hero at the player's level, as
	// User.OtherPlayer makes one of a friend
	public J Other(int type = 0) => new J
	{
		["pid"] = Pid, ["name"] = Name, ["major"] = HeadHero == null ? null : new J { ["id"] = HeadHero.id, ["level"] = Level, ["Rare"] = HeadHero.Rare, ["Star"] = HeadHero.Star }, ["fightpoint"] = FightPoint, ["viplv"] = VipLv, ["petid"] = GuardPet,
		["exploit"] = Exploit, ["type"] = type, ["weaponstar"] = Equip(HeadHero?.Equipids[5] ?? 0)?.Star ?? 0, ["guildname"] = Guilds.Of(this)?.Name, ["guildicon"] = Guilds.Of(this)?.Icon ?? "",
	};

	public J FriendInfo() => new J
	{
		["id"] = Pid, ["Name"] = Name, ["Leader"] = HeadHero?.id ?? 0, ["Lv"] = Level, ["LeaderLv"] = Level, ["Rare"] = HeadHero?.Rare ?? 1,
		["Star"] = HeadHero?.Star ?? 1, ["Viplv"] = VipLv, ["FightPoint"] = FightPoint, ["isRefused"] = 0, ["EntrustTime"] = 0, ["ComboSkill"] = 0,
	};
}
