// Stand-in for the game's server: shops (goods from item_info at their Price, in the shop's currency), selling, the
// tavern draws (prices and free draws as GameData's config names them), the alchemist, and the store: every
// purchase for money is answered unpaid (rt 100, nothing given); VIP packages, funds, the lucky cat and the month
// card, which hang on paid diamonds or VIP, are refused.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public static class Shops
{
	public const int Unpaid = 100;
	static readonly Random s_Random = new Random();
	static readonly Dictionary<(int, int), List<J>> s_Stock = new Dictionary<(int, int), List<J>>();
	static readonly Dictionary<(int, int), long> s_Next = new Dictionary<(int, int), long>();

	public static void Register()
	{
		Dictionary<string, Func<Req, J>> r = Program.Routes;
		r["/game/shop/getshopitem"] = q => ShopInfo(q.P, q.Int("shoptype"), false);
		r["/game/shop/refreshshop"] = q => ShopInfo(q.P, q.Int("shoptype"), true);
		r["/game/shop/buyshopitem"] = q =>
		{
			int type = q.Int("shoptype");
			List<J> goods = Stock(q.P, type, false);
			J g = goods.ElementAtOrDefault(q.Int("grididx"));
			if (g == null || (int)g["BuyFlag"] != 0)
				return Program.Err(1, "sold out");
			if (!q.P.Spend((int)g["Cointype"], (int)g["Price"]))
				return Program.Err(1, "not enough money");
			g["BuyFlag"] = 1;
			q.P.Give((int)g["RewardID"], (int)g["RewardNum"]);
			return ShopInfo(q.P, type, false);
		};
		r["/game/shop/unlockgrid"] = q =>
		{
			int type = q.Int("shoptype");
			List<J> goods = Stock(q.P, type, false);
			JsonObject grid = Tables.Rows("shop_info").FirstOrDefault(g => Tables.Int(g, "ShopID") == type && Tables.Int(g, "GridID") == goods.Count + 1);
			if (grid == null || !q.P.Spend(Player.Diamond, Tables.Int(grid, "DiamondCost")))
				return Program.Err(1, "no grid to open");
			J item = Goods(type, goods.Count);
			if (item != null)
				goods.Add(item);
			return Program.Ok(new J { ["NewItem"] = item });
		};
		r["/game/shop/tradeshopitem"] = q => Program.Ok();
		r["/game/shop/sellitem"] = q =>
		{
			List<int[]> sold = q.Objs("sellitems").Select(o => new[] { Tables.Int(o, "id"), Tables.Int(o, "count") }).ToList();
			if (!q.P.SpendAll(sold))
				return Program.Err(1, "not enough items");
			q.P.Give(Player.Coin, sold.Sum(s => s[1] * Tables.Int(Tables.Row("item_info", "ID", s[0]), "Price")));
			return Program.Ok();
		};
		r["/game/shop/soultrade"] = q => Program.Ok();
		r["/game/shop/diamondcoin"] = q => Program.Ok(new J { ["Coin"] = q.P.Count(Player.Coin), ["Count"] = q.P.VipCounts.TryGetValue(8, out int n) ? n : 0 });
		r["/game/shop/onekeydiamondcoin"] = q => Program.Ok(new J { ["Results"] = new object[0], ["Crits"] = new int[0], ["Count"] = q.P.VipCounts.TryGetValue(8, out int n) ? n : 0 });

		// the tavern
		r["/game/lottery/enterbar"] = q => Program.Ok(new J { ["NextFreeTime"] = q.P.NextFreeTime, ["FreeTimes"] = q.P.FreeTimes, ["SoulBox"] = new object[0], ["ProgressBar"] = 0, ["ProgressBarMax"] = 10, ["countremian"] = 0 });
		r["/game/lottery/lottery"] = Draw;
		r["/game/lottery/soulbox"] = q => Program.Err(1, "no soul box");
		r["/game/lottery/soulboxkr"] = q => Program.Err(1, "no soul box");
		r["/game/lottery/turntable"] = q => Program.Err(1, "wheel closed");
		r["/game/chat/turntablemsg"] = q => Program.Ok(new J { ["turntablemsg"] = new object[0], ["TopPrize"] = 0 });

		// paid goods: never given
		foreach (string path in new[] { "/game/recharge/recharge", "/game/recharge/googlepurchase", "/game/recharge/rechargeonestore", "/game/recharge/rechargenaver" })
			r[path] = q => Program.Err(Unpaid, "not paid");
		foreach (string path in new[] { "/game/shop/buyvipitem", "/game/shop/buyvipitemex", "/game/reward/buyfoundation", "/game/reward/foundationaward", "/game/recharge/dailyreward", "/game/reward/fortunecat" })
			r[path] = q => Program.Err(1, "not available without a purchase");
		r["/game/reward/fortunecatinfo"] = q => Program.Ok(new J { ["FortuneInfos"] = new object[0] });
	}

	static int Currency(int shop) => shop == 2 ? 50009 : shop == 3 ? 50004 : shop == 4 ? 50010 : Player.Coin;

	static J Goods(int shop, int i)
	{
		List<JsonObject> items = Tables.Rows("item_info").Where(it => Tables.Int(it, "Price") > 0).ToList();
		if (items.Count == 0)
			return null;
		JsonObject it = items[s_Random.Next(items.Count)];
		return new J
		{
			["Cointype"] = Currency(shop), ["Description"] = it["Description"]?.ToString() ?? "", ["ItemName"] = it["Name"]?.ToString() ?? "",
			["RewardID"] = Tables.Int(it, "ID"), ["RewardNum"] = 1, ["Price"] = Tables.Int(it, "Price"), ["BuyFlag"] = 0, ["RewardIndex"] = i,
		};
	}

	// a shop's goods: as many as its open grids (shop_info rows of the shop, 6 without them), new every day
	static List<J> Stock(Player p, int shop, bool refresh)
	{
		long next = s_Next.TryGetValue((p.Pid, shop), out long n) ? n : 0;
		if (refresh || next < Program.Now)
		{
			int grids = Tables.Rows("shop_info").Count(g => Tables.Int(g, "ShopID") == shop && Tables.Int(g, "DiamondCost") == 0);
			s_Stock[(p.Pid, shop)] = Enumerable.Range(0, grids > 0 ? grids : 6).Select(i => Goods(shop, i)).Where(g => g != null).ToList();
			s_Next[(p.Pid, shop)] = Program.Now + 86400000L;
		}
		return s_Stock[(p.Pid, shop)];
	}

	static J ShopInfo(Player p, int shop, bool refresh)
	{
		List<J> goods = Stock(p, shop, refresh);
		return Program.Ok(new J
		{
			["ShopItems"] = goods.Select(g => g.Where(kv => kv.Key != "BuyFlag").ToDictionary(kv => kv.Key, kv => kv.Value)).ToArray(),
			["ShopItemsState"] = goods.Select(g => new J { ["RewardIndex"] = g["RewardIndex"], ["BuyFlag"] = g["BuyFlag"] }).ToArray(),
			["NextRefreshTime"] = s_Next[(p.Pid, shop)],
		});
	}

	// a draw: type 0 for coins (5 free a day, one every 10 minutes, or a 55007 ticket), 1 for diamonds (one free a
	// day, or a 55008 ticket), 3 the VIP one; combo 1 is ten at once. Prices are config's DrawCardPrice.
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
		else
			paid = p.Spend(Player.Diamond, Price(type == 3 ? (combo == 1 ? 6 : 7) : (combo == 1 ? 8 : 4)));
		if (!paid)
			return Program.Err(1, "not enough money");
		// a hero now and then (one that fights: soul stones of one already had), else an item
		List<JsonObject> heroes = Tables.Rows("hero_info").Where(h => Tables.Int(h, "Identity") != 0 && Tables.Int(h, "ID") > 10000 && Tables.Int(h, "ID") < 20000 && h["NAtk0"] != null).ToList();
		List<JsonObject> items = Tables.Rows("item_info");
		List<int[]> result = new List<int[]>();
		for (int i = 0; i < n; i++)
		{
			int id, count = 1;
			if (heroes.Count > 0 && (items.Count == 0 || s_Random.Next(5) == 0))
			{
				id = Tables.Int(heroes[s_Random.Next(heroes.Count)], "ID");
				if (p.Heros.Any(h => h.id == id))
				{
					count = 10;
					p.Give(Tables.Int(Tables.Row("hero_info", "ID", id), "SpiritID"), count);
				}
				else
					p.Give(id, 1);
			}
			else if (items.Count > 0)
			{
				id = Tables.Int(items[s_Random.Next(items.Count)], "ID");
				p.Give(id, 1);
			}
			else
				break;
			result.Add(new[] { i, id, count, 0, 1 });
		}
		return Program.Ok(new J
		{
			["lotteryresult"] = result, ["NextFreeTime"] = p.NextFreeTime, ["FreeTimes"] = p.FreeTimes, ["FlagValueEx"] = p.FlagValueEx,
			["ProgressBar"] = 0, ["ProgressBarMax"] = 10, ["countremian"] = 0,
		});
	}

	// GameData's config (Json/GameData/config), one object
	static JsonObject ConfigRow() => Tables.Load("config") as JsonObject;
}
