// Stand-in for the game's server: shops (goods from item_info at their Price, in the shop's currency; grids from
// shop_info; refreshes priced by consumer_info), selling, the soul merchant (soul_merchant), the box fragments
// (gem_fragment_info), the tavern draws and the box shop (prices and free draws as GameData's config names them), the
// lucky cat (diamond_cat), the big wheel, the tavern's heroes (the soul box's heroes, open to all, and the ranking of its
// calls), the shopping guide's packages and a new hero, which are events this server runs, and the store: every purchase
// for money is answered unpaid (rt 100, nothing given). VIP gifts and packages, bought with diamonds, ask for their VIP
// level, which above 0 only money brings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public static class Shops
{
	public const int Unpaid = 100;
	// the coin types of the goods (NTM_ShopItem.Cointype, as UI_FoodLv3 counts them): gold, diamonds, fame, guild
	// coins, skulls, box fragments
	public static readonly int[] CoinItems = { Player.Coin, Player.Diamond, 50004, 50010, 50009, 50011 };
	// the events this server runs: the tavern's heroes (10), the login gift bag (13), the shopping guide (14), the big
	// wheel (15), a new hero (18), the lucky cat (19)
	public const int TavernHeroes = 10, LoginGift = 13, Guide = 14, BigWheel = 15, NewHero = 18, LuckyCat = 19;
	// the shopping guide's packages, for money: package_control's sprite (the store's product id too), name, the level it
	// is offered from, price
	static readonly string[][] s_Packages = { new[] { "package1", "Starter package", "1", "1100" }, new[] { "package2", "Growth package", "10", "5500" } };
	static readonly Random s_Random = new Random();
	static readonly long s_Start = Program.Now, s_End = s_Start + 7 * 86400000L;
	static readonly Dictionary<(int, int), List<J>> s_Stock = new Dictionary<(int, int), List<J>>();
	static readonly Dictionary<(int, int), long> s_Next = new Dictionary<(int, int), long>();
	static readonly Dictionary<(int, int), int> s_Opened = new Dictionary<(int, int), int>();
	static readonly List<J> s_CatWins = new List<J>();
	static readonly List<J> s_WheelNews = new List<J>();
	static readonly Dictionary<int, int> s_GoldCalls = new Dictionary<int, int>();
	static readonly Dictionary<(int, DateTime), int> s_TopPrizes = new Dictionary<(int, DateTime), int>();
	// the tavern's heroes' ranking: the soul stones each player drew from the soul box
	static readonly Dictionary<int, int> s_SoulPoints = new Dictionary<int, int>();

	public static void Register()
	{
		Dictionary<string, Func<Req, J>> r = Program.Routes;
		r["/game/shop/getshopitem"] = q => ShopInfo(q.P, q.Int("shoptype"), false);
		r["/game/shop/refreshshop"] = q =>
		{
			// shop 1 takes a refresh ticket (55005) first; else the price of consumer_info's row (UI_Shop's
			// m_CostGrowIndex) for the refreshes bought so far, in its ConsumerType's coin
			int type = q.Int("shoptype"), index = type >= 0 && type < 5 ? new[] { 4, 5, 6, 7, 29 }[type] : -1;
			JsonObject cost = Tables.Row("consumer_info", "Index", index);
			int[] prices = Tables.Ints(cost, "Value");
			int times = q.P.VipCounts.TryGetValue(index, out int t) ? t : 0;
			if (!(type == 1 && q.P.Spend(55005, 1)))
			{
				if (prices.Length == 0 || !q.P.Spend(CoinItems[Tables.Int(cost, "ConsumerType")], prices[Math.Min(times, prices.Length - 1)]))
					return Program.Err(1, "not enough money");
				q.P.VipCounts[index] = times + 1;
			}
			return ShopInfo(q.P, type, true);
		};
		r["/game/shop/buyshopitem"] = q =>
		{
			int type = q.Int("shoptype");
			List<J> goods = Stock(q.P, type, false);
			J g = goods.ElementAtOrDefault(q.Int("grididx"));
			if (g == null || (int)g["BuyFlag"] != 0)
				return Program.Err(1, "sold out");
			if (!q.P.Spend(CoinItems[(int)g["Cointype"]], (int)g["Price"]))
				return Program.Err(1, "not enough money");
			g["BuyFlag"] = 1;
			q.P.Give((int)g["RewardID"], (int)g["RewardNum"]);
			return ShopInfo(q.P, type, false);
		};
		r["/game/shop/unlockgrid"] = q =>
		{
			// the next grid of the shop (shop_info's GridID counts from 0, as UI_Shop asks its price), for its diamonds
			int type = q.Int("shoptype");
			List<J> goods = Stock(q.P, type, false);
			JsonObject grid = Tables.Rows("shop_info").FirstOrDefault(g => Tables.Int(g, "ShopID") == type && Tables.Int(g, "GridID") == goods.Count);
			if (grid == null || !q.P.Spend(Player.Diamond, Tables.Int(grid, "DiamondCost")))
				return Program.Err(1, "no grid to open");
			J item = Goods(type, goods.Count);
			goods.Add(item);
			s_Opened[(q.P.Pid, type)] = Opened(q.P, type) + 1;
			return Program.Ok(new J { ["NewItem"] = Shown(item) });
		};
		// the box fragments' goods: gem_fragment_info's rows in order, for box fragments (50011)
		r["/game/shop/tradeshopitem"] = q =>
		{
			JsonObject row = Tables.Rows("gem_fragment_info").ElementAtOrDefault(q.Int("grididx"));
			if (row == null || !q.P.Spend(50011, Tables.Int(row, "Price")))
				return Program.Err(1, "not enough fragments");
			q.P.Give(Tables.Int(row, "ItemID"), Tables.Int(row, "ItemNum"));
			return Program.Ok();
		};
		r["/game/shop/sellitem"] = q =>
		{
			List<int[]> sold = q.Objs("sellitems").Select(o => new[] { Tables.Int(o, "id"), Tables.Int(o, "count") }).ToList();
			if (!q.P.SpendAll(sold))
				return Program.Err(1, "not enough items");
			q.P.Give(Player.Coin, sold.Sum(s => s[1] * Tables.Int(Tables.Row("item_info", "ID", s[0]), "Price")));
			return Program.Ok();
		};
		// the soul merchant: as many soul stones as soul_merchant's row of this exchange asks, and its diamonds
		r["/game/shop/soultrade"] = q =>
		{
			List<int[]> souls = q.Objs("souls").Select(o => new[] { Tables.Int(o, "id"), Tables.Int(o, "count") }).ToList();
			int times = (q.P.VipCounts.TryGetValue(111, out int t) ? t : 0) + 1;
			List<JsonObject> rows = Tables.Rows("soul_merchant");
			JsonObject row = rows.FirstOrDefault(x => Tables.Int(x, "Times") == times) ?? rows.LastOrDefault();
			if (row == null || souls.Any(s => s[0] <= 52001 || s[0] >= 52499) || souls.Sum(s => s[1]) < Tables.Int(row, "SoulCost"))
				return Program.Err(1, "not enough souls");
			if (q.P.Count(Player.Diamond) < Tables.Int(row, "GoldCost") || !q.P.SpendAll(souls))
				return Program.Err(1, "not enough");
			q.P.Spend(Player.Diamond, Tables.Int(row, "GoldCost"));
			q.P.VipCounts[111] = times;
			q.P.Give(Tables.Int(row, "RewardID"), Tables.Int(row, "RewardNum"));
			return Program.Ok();
		};
		// the alchemist: the gold that the next exchange gives (buyitem of VipConfigType 8), and the exchanges of the day
		r["/game/shop/diamondcoin"] = q => Program.Ok(new J { ["Coin"] = Alchemy(q.P), ["Count"] = q.P.VipCounts.TryGetValue(8, out int n) ? n : 0 });
		// its exchanges at once: single exchanges, up to ten while the diamonds and the day's exchanges of the VIP level last
		// (as UI_GoldStone counts them), each one's [diamonds, gold] and crit
		r["/game/shop/onekeydiamondcoin"] = q =>
		{
			List<int[]> results = new List<int[]>();
			List<object> crits = new List<object>();
			for (int i = 0; i < 10; i++)
			{
				int diamonds = q.P.Count(Player.Diamond), coins = q.P.Count(Player.Coin);
				J one = r["/game/shop/buyitem"](new Req { S = q.S, Form = { ["itemtype"] = "8" } });
				if ((int)one["rt"] != 0)
					break;
				results.Add(new[] { diamonds - q.P.Count(Player.Diamond), q.P.Count(Player.Coin) - coins });
				crits.Add(one["Crit"]);
			}
			return Program.Ok(new J { ["Results"] = results, ["Crits"] = crits, ["Count"] = q.P.VipCounts.GetValueOrDefault(8) });
		};

		// the tavern
		r["/game/lottery/enterbar"] = q => Program.Ok(new J { ["NextFreeTime"] = q.P.NextFreeTime, ["FreeTimes"] = q.P.FreeTimes, ["SoulBox"] = SoulBox(), ["ProgressBar"] = 0, ["ProgressBarMax"] = -1, ["countremian"] = HeroIn(q.P) });
		r["/game/lottery/lottery"] = Draw;
		r["/game/lottery/soulbox"] = SoulBoxDraw;
		r["/game/lottery/soulboxkr"] = SoulBoxDraw;

		// the events: the big wheel and its news, the lucky cat and its winners
		r["/game/lottery/turntable"] = Wheel;
		r["/game/chat/turntablemsg"] = q => Program.Ok(new J { ["turntablemsg"] = s_WheelNews.ToArray(), ["TopPrize"] = TopPrizes(q.P) });
		r["/game/reward/fortunecat"] = Cat;
		r["/game/reward/fortunecatinfo"] = q => Program.Ok(new J { ["FortuneInfos"] = s_CatWins.ToArray() });

		// paid goods: never given
		foreach (string path in new[] { "/game/recharge/recharge", "/game/recharge/googlepurchase", "/game/recharge/rechargeonestore", "/game/recharge/rechargenaver" })
			r[path] = q => Program.Err(Unpaid, "not paid");
		foreach (string path in new[] { "/game/reward/buyfoundation", "/game/reward/foundationaward", "/game/recharge/dailyreward" })
			r[path] = q => Program.Err(1, "not available without a purchase");
		// a VIP level's gift (vip_info's RewardID for its Cost[1] diamonds), once, and its time-limited package (RewardID2
		// for Cost2[1]), once a week (from Monday 5:00), from that VIP level on
		r["/game/shop/buyvipitem"] = q => VipGift(q, "RewardID", "RewardNum", "Cost", "vipgift");
		r["/game/shop/buyvipitemex"] = q => VipGift(q, "RewardID2", "RewardNum2", "Cost2", "vippackage" + Week() + "_");
	}

	// the week, from Monday 5:00 on
	static int Week() => System.Globalization.ISOWeek.GetYear(DateTime.Now.AddHours(-5)) * 100 + System.Globalization.ISOWeek.GetWeekOfYear(DateTime.Now.AddHours(-5));

	static JsonObject Vip(int level) => Tables.Row("vip_info", "VIPLv", level);

	// an exchange's gold at the alchemist: a thousand a level, raised by the exchanges of the day as alchemist_info raises it
	// (ItemWrapper.GetCurGoldStonePervent: the Percent of each row whose Number is reached)
	public static int Alchemy(Player p) => (int)(1000 * p.Level * (1 + Tables.Rows("alchemist_info").Where(r => Tables.Int(r, "Number") <= p.VipCounts.GetValueOrDefault(8)).Sum(r => r["Percent"].GetValue<double>())));

	static J VipGift(Req q, string rewards, string counts, string cost, string key)
	{
		int level = q.Int("viplv");
		JsonObject row = Vip(level);
		int[] price = Tables.Ints(row, cost);
		if (row == null || q.P.VipLv < level)
			return Program.Err(1, "VIP level too low");
		if (q.P.Taken.Contains(key + level) || price.Length < 2 || !q.P.Spend(Player.Diamond, price[1]))
			return Program.Err(1, "not enough diamonds");
		q.P.Taken.Add(key + level);
		q.P.GiveAll(Tables.Ints(row, rewards).Zip(Tables.Ints(row, counts), (id, n) => new[] { id, n }));
		return Program.Ok();
	}

	// the goods' coin type: the shop's money in the expedition's (skulls), the arena's (fame) and the guild's (guild coins),
	// as each UI_Shop shows it; else the item's own CoinType (item_info), gold where it has none
	static int CoinType(int shop, JsonObject item)
	{
		int own = Array.IndexOf(CoinItems, Tables.Int(item, "CoinType"));
		return shop == 2 ? 4 : shop == 3 ? 2 : shop == 4 ? 3 : Math.Max(own, 0);
	}

	static J Goods(int shop, int i)
	{
		List<JsonObject> items = Wares();
		JsonObject it = items[s_Random.Next(items.Count)];
		return new J
		{
			["Cointype"] = CoinType(shop, it), ["Description"] = it["Description"]?.ToString() ?? "", ["ItemName"] = it["Name"]?.ToString() ?? "",
			["RewardID"] = Tables.Int(it, "ID"), ["RewardNum"] = 1, ["Price"] = Tables.Int(it, "Price"), ["BuyFlag"] = 0, ["RewardIndex"] = i,
		};
	}

	static J Shown(J g) => g.Where(kv => kv.Key != "BuyFlag").Aggregate(new J(), (j, kv) => { j[kv.Key] = kv.Value; return j; });

	static int Opened(Player p, int shop) => s_Opened.TryGetValue((p.Pid, shop), out int n) ? n : 0;

	// a shop's goods: as many as its free grids (shop_info rows of the shop without DiamondCost) and the grids
	// opened, new every day and at a refresh
	static List<J> Stock(Player p, int shop, bool refresh)
	{
		long next = s_Next.TryGetValue((p.Pid, shop), out long n) ? n : 0;
		if (refresh || next < Program.Now)
		{
			int grids = Tables.Rows("shop_info").Count(g => Tables.Int(g, "ShopID") == shop && Tables.Int(g, "DiamondCost") == 0) + Opened(p, shop);
			s_Stock[(p.Pid, shop)] = Wares().Count > 0 ? Enumerable.Range(0, grids).Select(i => Goods(shop, i)).ToList() : new List<J>();
			s_Next[(p.Pid, shop)] = Program.Now + 86400000L;
		}
		return s_Stock[(p.Pid, shop)];
	}

	static J ShopInfo(Player p, int shop, bool refresh)
	{
		List<J> goods = Stock(p, shop, refresh);
		return Program.Ok(new J
		{
			["ShopItems"] = goods.Select(Shown).ToArray(),
			["ShopItemsState"] = goods.Select(g => new J { ["RewardIndex"] = g["RewardIndex"], ["BuyFlag"] = g["BuyFlag"] }).ToArray(),
			["NextRefreshTime"] = s_Next[(p.Pid, shop)],
		});
	}

	// the heroes one may draw: hero_info's heroes (ID 10001-18999; 19000 on are the heroes for hire) that are no one's first hero (Identity not 0),
	// have soul stones (SpiritID) and a handbook (those the hero list shows)
	static List<JsonObject> Heroes() => Tables.Rows("hero_info").Where(h => Tables.Int(h, "Identity") != 0 && Tables.Int(h, "ID") > 10000 && Tables.Int(h, "ID") < 19000 && Tables.Int(h, "SpiritID") > 0 && Tables.Int(h, "handbook") > 0).ToList();

	// the soul box: three heroes whose soul stones it holds, and the one shown on top
	static int[][] SoulBox()
	{
		List<int> ids = Heroes().Select(h => Tables.Int(h, "ID")).ToList();
		int Id(int i) => ids.Count == 0 ? 0 : ids[i % ids.Count];
		return new[] { new[] { Id(0), Id(1), Id(2) }, new[] { Id(3) } };
	}

	// one thing drawn, given, as the client reads a row of lotteryresult: [index, id, count, 0, star]; a hero had
	// already comes as its soul stones (hero_info's SpiritID, TransNum of them)
	static int[] Take(Player p, int i, int id, int count)
	{
		JsonObject hero = Tables.Row("hero_info", "ID", id);
		if (id > 10000 && id < 20000 && p.Heros.Any(h => h.id == id))
			p.Give(Tables.Int(hero, "SpiritID"), Tables.Int(hero, "TransNum"));
		else
			p.Give(id, count);
		return new[] { i, id, count, 0, Math.Max(1, Tables.Int(hero, "InitStar")) };
	}

	// n things: a hero now and then (and on every tenth gold call, from the first on), else one of the goods
	static List<int[]> Lot(Player p, int n, bool gold)
	{
		List<JsonObject> heroes = Heroes(), items = Wares();
		List<int[]> result = new List<int[]>();
		for (int i = 0; i < n && heroes.Count + items.Count > 0; i++)
		{
			bool hero = gold && GoldCalls(p) % 10 == 0 || s_Random.Next(5) == 0;
			if (gold)
				s_GoldCalls[p.Pid] = GoldCalls(p) + 1;
			JsonObject row = heroes.Count > 0 && (items.Count == 0 || hero) ? heroes[s_Random.Next(heroes.Count)] : items[s_Random.Next(items.Count)];
			result.Add(Take(p, i, Tables.Int(row, "ID"), 1));
		}
		return result;
	}

	static int GoldCalls(Player p) => s_GoldCalls.TryGetValue(p.Pid, out int n) ? n : 0;

	// the gold calls to the next one that brings a hero, this one counted
	static int HeroIn(Player p) => (10 - GoldCalls(p) % 10) % 10 + 1;

	static J Drawn(Player p, List<int[]> result) => Program.Ok(new J
	{
		["lotteryresult"] = result, ["NextFreeTime"] = p.NextFreeTime, ["FreeTimes"] = p.FreeTimes, ["FlagValueEx"] = p.FlagValueEx,
		["ProgressBar"] = 0, ["ProgressBarMax"] = -1, ["countremian"] = HeroIn(p),
	});

	// a draw: type 0 for coins (5 free a day, one every 10 minutes, or a 55007 ticket), 1 for diamonds (one free a
	// day, or a 55008 ticket), 3 the VIP one (5 single draws for coins, then diamonds), 4 the box shop (one free a
	// day, or a 55027 key, or diamonds as UI_BoxShop prices them; its boxes hold config's EquipBoxReward); combo 1 is
	// ten at once. Prices are config's DrawCardPrice.
	static J Draw(Req q)
	{
		Player p = q.P;
		int type = q.Int("type"), combo = q.Int("combo"), n = combo == 1 ? 10 : 1;
		int[] price = Tables.Ints(ConfigRow(), "DrawCardPrice");
		long now = Program.Now;
		int Price(int i) => i < price.Length ? price[i] : int.MaxValue;
		bool paid;
		if (type == 0)
		{
			if (combo == 0 && p.FreeTimes < 5 && p.NextFreeTime[0] <= now)
			{
				p.FreeTimes++;
				p.NextFreeTime[0] = now + 600000;
				paid = true;
			}
			else
				paid = combo == 0 && p.Spend(55007, 1) || p.Spend(Player.Coin, Price(combo == 1 ? 1 : 0));
		}
		else if (type == 1)
		{
			if (combo == 0 && p.NextFreeTime[1] <= now)
			{
				p.NextFreeTime[1] = now + 86400000;
				paid = true;
			}
			else
				paid = combo == 0 && p.Spend(55008, 1) || p.Spend(Player.Diamond, Price(combo == 1 ? 3 : 2));
		}
		else if (type == 3)
		{
			int coinDraws = p.VipCounts.TryGetValue(109, out int c) ? c : 0;
			paid = combo == 0 && coinDraws < 5 ? p.Spend(Player.Coin, Price(5)) : p.Spend(Player.Diamond, Price(combo == 1 ? 6 : 7));
			if (paid && combo == 0)
				p.VipCounts[109] = coinDraws + 1;
		}
		else if (type == 4)
		{
			if (combo == 0 && p.NextFreeTime[2] <= now)
			{
				p.NextFreeTime[2] = now + 86400000;
				paid = true;
			}
			else
				paid = combo == 0 && p.Spend(55027, 1) || p.Spend(Player.Diamond, combo == 1 ? 680 : 80);
			if (!paid)
				return Program.Err(1, "not enough money");
			// each box leaves a box fragment (50011) too, which the fragments' goods cost
			int[] box = Tables.Ints(ConfigRow(), "EquipBoxReward");
			p.Give(50011, n);
			return Drawn(p, Enumerable.Range(0, box.Length > 0 ? n : 0).Select(i => Take(p, i, box[s_Random.Next(box.Length)], 1)).ToList());
		}
		else
			paid = false;
		if (!paid)
			return Program.Err(1, "not enough money");
		return Drawn(p, Lot(p, n, type == 1));
	}

	// the soul box (open from the VIP level whose vip_info SoulBoxOpen is 0 or more, and to all while the tavern's heroes
	// come): soul stones of its heroes, for DrawCardPrice[4] diamonds, ten for [8]; each counts a point in the ranking
	static J SoulBoxDraw(Req q)
	{
		Player p = q.P;
		int combo = q.Int("combo");
		int[] price = Tables.Ints(ConfigRow(), "DrawCardPrice");
		if (Tables.Int(Vip(p.VipLv), "SoulBoxOpen") < 0 && Program.Now >= s_End || price.Length < 9)
			return Program.Err(1, "soul box closed");
		if (!p.Spend(Player.Diamond, price[combo == 1 ? 8 : 4]))
			return Program.Err(1, "not enough money");
		s_SoulPoints[p.Pid] = SoulPoints(p) + (combo == 1 ? 10 : 1);
		int[] heroes = SoulBox()[0];
		return Drawn(p, Enumerable.Range(0, combo == 1 ? 10 : 1).Select(i =>
		{
			int spirit = Tables.Int(Tables.Row("hero_info", "ID", heroes[s_Random.Next(heroes.Length)]), "SpiritID");
			return Take(p, i, spirit, 1);
		}).ToList());
	}

	static int SoulPoints(Player p) => s_SoulPoints.TryGetValue(p.Pid, out int n) ? n : 0;

	// the tavern's ranking (getranklist type 11): the players who drew from the soul box, by their points; the client
	// reverses the list, so the most come last here
	public static J SoulRanks(Req q) => Program.Ok(new J
	{
		["RankList"] = World.Players.Where(p => SoulPoints(p) > 0).OrderBy(SoulPoints).Select(p => new J { ["Name"] = p.Name, ["Point"] = SoulPoints(p) }).ToArray(),
		["Point"] = SoulPoints(q.P),
	});

	// GameData's config (Json/GameData/config), one object
	static JsonObject ConfigRow() => Tables.Load("config") as JsonObject;

	// the goods of the events: item_info's rows with a Price
	static List<JsonObject> Wares() => Tables.Rows("item_info").Where(it => Tables.Int(it, "Price") > 0).ToList();

	static J Reward(List<JsonObject> items, int i, int count) => new J { ["id"] = Tables.Int(items[i % items.Count], "ID"), ["count"] = count };

	// the big wheel's 16 slots, slot 0 the top prize (Param: slot, top prize, the keeper speaks), five of its good
	static J[] Slots()
	{
		List<JsonObject> items = Wares();
		return items.Count == 0 ? new J[0] : Enumerable.Range(0, 16).Select(i => new J { ["Param"] = new[] { i, i == 0 ? 1 : 0, i == 0 ? 1 : 0 }, ["Desc"] = "", ["Reward"] = new[] { Reward(items, i, i == 0 ? 5 : 1) } }).ToArray();
	}

	// the events this server runs, as InitPlayer sends them in Events: from a day before it started to a week after
	public static List<J> Events()
	{
		J Event(int id) => new J { ["EventIndex"] = 1000 + id, ["EventID"] = id, ["StartTime"] = s_Start - 86400000L, ["EndTime"] = s_End, ["Priority"] = 0, ["Name"] = "", ["Icon"] = "", ["Desc"] = "" };
		List<JsonObject> items = Wares(), heroes = Heroes();
		if (items.Count == 0 || heroes.Count == 0)
			return new List<J>();
		J gift = Event(LoginGift), wheel = Event(BigWheel), tavern = Event(TavernHeroes), guide = Event(Guide), hero = Event(NewHero);
		// the login gift bag: three of the goods
		gift["Param"] = new[] { new J { ["Param"] = 0, ["Desc"] = "", ["Reward"] = Enumerable.Range(0, 3).Select(i => Reward(items, i, 1)).ToArray() } };
		wheel["Param"] = Slots();
		// the tavern's heroes: the soul box's three, and the one on top
		tavern["Param"] = SoulBox().Select(ids => new J { ["Param"] = 0, ["Desc"] = "", ["Reward"] = ids.Select(id => new J { ["id"] = id, ["count"] = 1 }).ToArray() }).ToArray();
		// the packages: Desc "sprite|name|level", Param[3] "product|price"
		guide["Param"] = s_Packages.Select(k => new J { ["Desc"] = k[0] + "|" + k[1] + "|" + k[2], ["Param"] = new[] { "", "", "", k[0] + "|" + k[3] } }).ToArray();
		// the new hero: the last of hero_info's heroes that one may draw, its name, its description, its id for its icon
		JsonObject last = heroes.OrderBy(h => Tables.Int(h, "ID")).Last();
		hero["Name"] = last["Name"]?.ToString();
		hero["Desc"] = last["Description"]?.ToString();
		hero["Icon"] = Tables.Int(last, "ID").ToString();
		return new List<J> { tavern, gift, guide, wheel, hero, Event(LuckyCat) };
	}

	// the luxury sign-in's rewards (InitPlayer's AwardEx, read by the day, 1 to 5): one of the goods a day, as many as the
	// day's number; they are taken on the days recharged, which only money brings
	public static J[] LuxuryAwards()
	{
		List<JsonObject> items = Wares();
		return Enumerable.Range(0, 6).Select(day => new J { ["Group"] = 0, ["Index"] = day, ["VipLv"] = 0, ["RewID"] = items.Count == 0 ? new int[0] : new[] { Tables.Int(items[day % items.Count], "ID") }, ["RewNum"] = items.Count == 0 ? new int[0] : new[] { Math.Max(1, day) } }).ToArray();
	}

	// the login gift bag (Rewards' eventaward of its index), taken once: its rewards, not on the day (the date, as
	// UI_LoginPackage compares them) that the player was made or the event began
	public static J TakeGift(Req q)
	{
		J gift = Events().FirstOrDefault(e => (int)e["EventIndex"] == q.Int("index") && (int)e["EventID"] == LoginGift);
		DateTime Day(long ms) => DateTimeOffset.FromUnixTimeMilliseconds(ms).LocalDateTime.Date;
		if (gift == null || q.P.HasFlagSet(q.Int("index"), 0) || Day(Program.Now) == Day(q.P.CreateTime) || Day(Program.Now) == Day((long)gift["StartTime"]))
			return Program.Err(1, "not reached");
		q.P.FlagSet(q.Int("index"), 0);
		foreach (J r in (J[])((J[])gift["Param"])[0]["Reward"])
			q.P.Give((int)r["id"], (int)r["count"]);
		return Program.Ok();
	}

	// top prizes left to the player today: as many a day as the event's top-prize row gives of its reward
	static int TopPrizes(Player p) => TopPrizesADay() - (s_TopPrizes.TryGetValue((p.Pid, DateTime.Now.Date), out int n) ? n : 0);

	static int TopPrizesADay() => Slots().Where(slot => ((int[])slot["Param"])[1] == 1).Select(slot => (int)((J[])slot["Reward"])[0]["count"]).FirstOrDefault();

	// the big wheel: type 0 one turn (the first of the day free, flag 63 of the daily flags, then a 55022 ticket, then BigWheelPrice[0] diamonds), 1 ten
	// turns for BigWheelPrice[1]; any slot but the top prize while none is left today
	static J Wheel(Req q)
	{
		Player p = q.P;
		int[] price = Tables.Ints(ConfigRow(), "BigWheelPrice");
		J[] slots = Slots();
		bool free = (p.FlagValueEx & (1L << 63)) == 0;
		if (price.Length < 2 || slots.Length == 0)
			return Program.Err(1, "wheel closed");
		if (q.Int("type") == 1 ? !p.Spend(Player.Diamond, price[1]) : !(free || p.Spend(55022, 1) || p.Spend(Player.Diamond, price[0])))
			return Program.Err(1, "not enough money");
		if (q.Int("type") == 0)
			p.FlagValueEx |= 1L << 63;
		List<J> result = new List<J>();
		for (int i = 0; i < (q.Int("type") == 1 ? 10 : 1); i++)
		{
			int grid = s_Random.Next(TopPrizes(p) > 0 ? slots.Length : slots.Length - 1) + (TopPrizes(p) > 0 ? 0 : 1);
			J item = ((J[])slots[grid]["Reward"])[0];
			if (grid == 0)
			{
				s_TopPrizes[(p.Pid, DateTime.Now.Date)] = TopPrizesADay() - TopPrizes(p) + 1;
				s_WheelNews.Add(new J { ["name"] = p.Name, ["grid"] = grid, ["itemid"] = item["id"], ["star"] = 0 });
			}
			p.Give((int)item["id"], (int)item["count"]);
			result.Add(new J { ["grid"] = grid, ["item"] = item, ["combo"] = 0 });
		}
		return Program.Ok(new J { ["lotteryresult"] = result, ["TopPrize"] = TopPrizes(p), ["turntablemsg"] = new object[0] });
	}

	// the lucky cat: diamond_cat's row of this turn (Index, counted in FlagMap under the event's index) takes its Cost in
	// diamonds and gives back diamonds within its GetRange, from its VIP level on
	static J Cat(Req q)
	{
		Player p = q.P;
		int key = 1000 + LuckyCat, times = (p.FlagMap.TryGetValue(key, out int t) ? t : 0) + 1;
		JsonObject row = Tables.Row("diamond_cat", "Index", times);
		int[] range = Tables.Ints(row, "GetRange");
		if (row == null || range.Length < 2)
			return Program.Err(1, "no more turns");
		if (p.VipLv < Tables.Int(row, "VipLimit"))
			return Program.Err(1, "VIP level too low");
		if (!p.Spend(Player.Diamond, Tables.Int(row, "Cost")))
			return Program.Err(1, "not enough diamonds");
		int won = s_Random.Next(range[0], range[1] + 1);
		p.FlagMap[key] = times;
		p.Give(Player.Diamond, won);
		s_CatWins.Add(new J { ["name"] = p.Name, ["diamond"] = won });
		return Program.Ok(new J { ["Diamond"] = won, ["FortuneInfos"] = new[] { s_CatWins.Last() } });
	}
}
