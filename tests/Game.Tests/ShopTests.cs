using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The tavern, the shops, recharge and packages, the lucky cat and the big wheel, each from the town's main screen with
// the Player's commands, back to the main screen at its end. What a purchase costs is the player's own money, as the
// jobs before left it: where it is too little, the client's message is what the player sees. Their collection runs after
// the jobs that fight with the team as the account made it: the first heroes a player calls join the team.
[Collection("Game jobs zzz shops")]
public class ShopJobTests
{
	const string Main = "UI Root/UI_MainUI/", Pubs = "UI Root/UI_Pubs_New/", Call = Pubs + "jiuguan/yingxiong_da/da_button/";

	static string Tree() => GameHarness.Run("tree");
	static string Run(params string[] commands) { GameHarness.Run(commands); return GameHarness.Run("wait 1", "tree"); }
	static string Text(string file, string key) => "\"" + GameData.GetLocalText(file, key) + "\"";

	// frames until the screen shows one of the texts
	static string WaitForAny(params string[] texts)
	{
		string tree = Tree();
		for (int i = 0; i < 60 && !Array.Exists(texts, tree.Contains); i++)
		{
			FrameLoop.Run(0.5f);
			tree = Tree();
		}
		return tree;
	}

	// the town's main screen: reached from the server choice with a new character where the game is not there yet
	static void ToMainScreen()
	{
		GameHarness.ToServerChoice();
		if (Tree().Contains("UI_MainUI")) return;
		const string Create = "UI Root/UI_CreateCharacter2/";
		GameHarness.Run("click UI Root/UI_QQLogin/kaishi/kaishimaoxiang_button/kaishi");
		GameHarness.WaitFor("icon_skip");
		GameHarness.Run("click " + Create + "tiaoguo/icon_skip", "click " + Create + "xuanzuyingxiong/renwuanniu3/anniu2", "wait 3",
			"click " + Create + "yixuanze/wanjiamingzi/name", "input " + Create + "yixuanze/wanjiamingzi/name Shopper", "click " + Create + "yixuanze/kaishimaoxiang_button/anniu1i");
		Assert.Contains("UI_MainUI", GameHarness.WaitFor("UI_MainUI", 300));
	}

	static void BackToMain(params string[] back) => Assert.Contains("UI_MainUI", Run(back.SelectMany(b => new[] { "click " + b, "wait 2" }).ToArray()));

	// the "not enough diamonds" dialog, closed: the recharge screen is not taken
	static void NoDiamonds()
	{
		Assert.Contains("title  " + Text("UI_ConfirmDialog", "insufficientDiamon"), WaitForAny("UI_ConfirmDialogModel1"));
		GameHarness.Run("click UI Root/UI_ConfirmDialogModel1/cancel_btn/cancel", "click UI Curtain/UI_ConfirmDialogModel1/cancel_btn/cancel");
	}

	// what the last reply brought, one item: its id
	static int Came() => PlayerData.BattleRewardData.ItemsAll.Single(kv => kv.Value > 0).Key;

	// the hero the hero's screen shows, by its name
	static tbl_HeroInfo Hero(string tree) => GameDataBase.GetData<tbl_HeroInfo>().First(h => h.Name == tree.Split("redian_wenzi  \"")[1].Split('"')[0]);

	// the tavern: the bronze call, free five times a day, brings an item or a hero, shown with its name; the first gold
	// call, free once a day, brings a hero, shown on the hero's screen; no gold or diamonds are spent
	[Fact]
	public void TavernCallsBringWhatTheyShow()
	{
		ToMainScreen();
		int coins = PlayerData.Coin, diamonds = PlayerData.Diamond;
		// (the tavern event's page, where it opens on the session's first entry with the soul box open, closed)
		Run("click " + Main + "bottom/bottom1/1601/obj_btn", "wait 2", "click UI Root/UI_PubsActive/back", "click " + Pubs + "jiuguan/MainItem0/chakananniu/anniu1");
		Assert.Contains("shuzhi  " + Text("UI_Pubs_New", "Free"), Tree());
		// the tavern's scene behind it, with its two keepers
		Assert.Contains("rolepos2\n    hero1", Tree());
		Run("click " + Call + "yige/putong", "wait 8");
		string tree = WaitForAny("UI_PubsItem", "UI_PubsHero");
		if (tree.Contains("UI_PubsHero"))
			Assert.NotNull(HeroWrapper.GetHeroByID(Hero(tree).ID));
		else
			Assert.Contains("\"" + ResWrapper.GetName(Came()) + "\"", tree);
		// back to the tavern: at its tiers after the first hero a player calls, else at the bronze call's
		if (!Run("click UI Root/UI_PubsItem/btn/back/back_btn", "click UI Root/UI_PubsHero/anniu/fanhui_button/fanhui_skip", "wait 2").Contains("MainItem1"))
			Run("click " + Pubs + "fanhui/liaolifanhui", "wait 1");
		Assert.Contains(Text("UI_Pubs_New", "HeroLeftTimes0"), Run("click " + Pubs + "jiuguan/MainItem1/chakananniu/anniu1"));
		Run("click " + Call + "yige/huangjin", "wait 8");
		tree = WaitForAny("UI_PubsHero");
		Assert.NotNull(HeroWrapper.GetHeroByID(Hero(tree).ID));
		// a hero the hero list shows (one with a handbook)
		Assert.True(Hero(tree).handbook > 0);
		Assert.Equal(coins, PlayerData.Coin);
		Assert.Equal(diamonds, PlayerData.Diamond);
		// back: to the main screen after the second call a player makes (the game's first calls), else through the tavern
		Run("click UI Root/UI_PubsHero/anniu/fanhui_button/fanhui_skip", "wait 2");
		void ToMain()
		{
			for (int i = 0; i < 2 && !Tree().Contains("UI_MainUI"); i++)
				Run("click " + Pubs + "fanhui/liaolifanhui", "wait 1");
			Assert.Contains("UI_MainUI", Tree());
		}
		ToMain();

		// ten bronze calls for their gold: ten boxes, opened at once (a hero on its own screen first), each shows what
		// came; too little gold opens the alchemist, and nothing is spent
		Run("click " + Main + "bottom/bottom1/1601/obj_btn", "wait 2", "click UI Root/UI_PubsActive/back", "click " + Pubs + "jiuguan/MainItem0/chakananniu/anniu1");
		coins = PlayerData.Coin;
		Run("click " + Call + "shige/zhizuoshici", "wait 8");
		if (coins >= GameConfig.drawCardPrice[1])
		{
			Run("click UI Root/UI_PubsTenPump/mai10ge/zaichouyici", "wait 10");
			// till the ten's own back shows (a hero drawn shows on its own screen, with its back, the ten hidden meanwhile)
			for (int i = 0; i < 12 && GameObject.Find("UI Root/UI_PubsTenPump/fanhui_button/fanhui_skip") == null; i++)
				Run("click UI Root/UI_PubsBg/bg/bg_FBarV", "wait 5");
			Transform ten = GameObject.Find("UI Root/UI_PubsTenPump").transform;
			int[] shown = Enumerable.Range(0, ten.childCount).Select(ten.GetChild).Where(t => t.name.StartsWith("Item")).Select(t => int.Parse(t.name.Substring(4))).ToArray();
			Assert.Equal(10, shown.Length);
			Assert.All(shown, id => Assert.True(HeroWrapper.GetHeroByID(id) != null || ItemWrapper.GetItemCount(id) > 0));
			Assert.Equal(coins - GameConfig.drawCardPrice[1], PlayerData.Coin);
			Run("click UI Root/UI_PubsTenPump/fanhui_button/fanhui_skip", "wait 3");
		}
		else
		{
			Assert.Contains("UI_GoldStone", WaitForAny("UI_GoldStone"));
			Run("click UI Root/UI_GoldStone/back");
			Assert.Equal(coins, PlayerData.Coin);
		}
		ToMain();
	}

	// the tavern's heroes (an event): the soul box open to all with the ranking of its calls; a call for its diamonds brings
	// a soul stone and a point, the player's name ranked with them (too few diamonds: the client's message); the event's page
	// from the ranking shows its hero on top and the ranks' rewards
	[Fact]
	public void TavernHeroesRankTheSoulBoxCalls()
	{
		ToMainScreen();
		string mine = GameData.GetLocalText("UI_Pubs_New", "selfpoints"), soul = Pubs + "jiuguan/MainItem3/chakananniu/anniu1";
		int Points() => int.Parse(Tree().Split("wodejifen  \"" + mine)[1].Split('"')[0]);
		// (the event's page, where it opens on the first entry, closed)
		Run("click " + Main + "bottom/bottom1/1601/obj_btn", "wait 2", "click UI Root/UI_PubsActive/back", "click " + soul);
		int points = Points(), diamonds = PlayerData.Diamond;
		Run("click " + Call + "yige/linghun", "wait 8");
		if (diamonds >= GameConfig.drawCardPrice[4])
		{
			Assert.Contains("\"" + ResWrapper.GetName(Came()) + "\"", WaitForAny("UI_PubsItem"));
			Run("click UI Root/UI_PubsItem/btn/back/back_btn", "wait 2", "click " + soul);
			Assert.Equal(points + 1, Points());
			Assert.Contains("mingzi  \"" + PlayerData.NickName + "\"", Tree());
			Assert.Equal(diamonds - GameConfig.drawCardPrice[4], PlayerData.Diamond);
		}
		else
			NoDiamonds();
		NTM_EventA tavern = PlayerData.EventsA.Single(e => e.EventID == 10);
		string page = Run("click " + Pubs + "jifenpaihang/btn/s", "wait 1");
		Assert.Contains("wzi_zi  \"" + HeroWrapper.FindHeroInfo(tavern.Param[1].Reward[0].id).Name + "\"", page);
		Assert.Contains(string.Format(GameData.GetLocalText("UI_PubsActive", "Need"), GameData.GetSoulRankListRewardInfoByIndex(5).Param[0]), page);
		Run("click UI Root/UI_PubsActive/back");
		BackToMain(Pubs + "fanhui/liaolifanhui", Pubs + "fanhui/liaolifanhui");
	}

	// too little money: ten gold calls with too few diamonds give the "not enough diamonds" dialog; nothing is sent,
	// nothing spent (too little gold opens the alchemist instead: the shop's test where the gold is short)
	[Fact]
	public void TooFewDiamondsGiveTheClientsMessage()
	{
		ToMainScreen();
		int coins = PlayerData.Coin, diamonds = PlayerData.Diamond;
		Assert.True(diamonds < GameConfig.drawCardPrice[3]);
		Run("click " + Main + "bottom/bottom1/1601/obj_btn", "wait 2", "click " + Pubs + "jiuguan/MainItem1/chakananniu/anniu1");
		Run("click " + Call + "shige/zhizuoshici", "wait 1");
		NoDiamonds();
		Assert.Equal(coins, PlayerData.Coin);
		Assert.Equal(diamonds, PlayerData.Diamond);
		Run("click " + Pubs + "fanhui/liaolifanhui", "wait 1");
		BackToMain(Pubs + "fanhui/liaolifanhui");
	}

	// the mystery shop: its goods with their gold prices; the cheapest one is bought, its price paid and the good
	// marked sold where the gold is enough, else the alchemist opens and nothing is bought; the left arrow to another shop;
	// the alchemist from the top bar shows what an exchange gives
	[Fact]
	public void ShopGoodIsBoughtForItsPrice()
	{
		ToMainScreen();
		// (the offer to sell the junk that draws brought, where it shows, declined)
		Run("click " + Main + "bottom/bottom1/1602/obj_btn", "wait 3", "click UI Root/UI_AutoSell/cancel_btn");
		NTM_ShopItem[] goods = PlayerData.ShopInfo[1].ShopItems;
		int i = Array.IndexOf(goods, goods.OrderBy(g => g.Price).First()), coins = PlayerData.Coin, had = ItemWrapper.GetItemCount(goods[i].RewardID);
		string slot = "UI Root/UI_Shop/items/ScrollView/" + i + "/" + (goods[i].RewardID * 100 + goods[i].RewardNum);
		Assert.Contains("shuzi  \"" + goods[i].Price + "\"", Run("click " + slot, "wait 1"));
		Run("click UI Root/UI_FoodLv3/foodLv3/ok/ok_btn");
		if (coins >= goods[i].Price)
		{
			Assert.Contains(Text("UI_FoodLv3", "buySuccess"), GameHarness.WaitFor(Text("UI_FoodLv3", "buySuccess"), 5f));
			Assert.Equal(coins - goods[i].Price, PlayerData.Coin);
			Assert.Equal(had + goods[i].RewardNum, ItemWrapper.GetItemCount(goods[i].RewardID));
			Assert.Equal(1, PlayerData.ShopInfo[1].ShopItemsState[i].BuyFlag);
		}
		else
		{
			Assert.Contains("UI_GoldStone", WaitForAny("UI_GoldStone"));
			Run("click UI Root/UI_GoldStone/back", "click UI Root/UI_FoodLv3/foodLv3/back");
			Assert.Equal(had, ItemWrapper.GetItemCount(goods[i].RewardID));
		}
		Assert.DoesNotContain("\"Mystery shop\"", Run("click UI Root/UI_Shop/left_arrow", "wait 2"));
		BackToMain("UI Root/UI_Shop/fanhui/liaolifanhui");
		// the alchemist (the top bar's gold): the gold that an exchange gives, a thousand a level at the day's first rate. An
		// exchange asks a VIP level, which comes only with a paid recharge: with the client's set for it, the server refuses it,
		// the day's exchanges of the VIP level it keeps (0) being none: nothing spent, given or counted (too few diamonds for
		// it, as the lucky cat's payout may leave: the client's message)
		PlayerData.VipLevel = 1;
		int before = PlayerData.Coin, gold = 1000 * PlayerData.GetPlayerLv(), diamonds = PlayerData.Diamond, used = PlayerData.GetVipCountByKey(8);
		Assert.Contains("gold_num_lbl  \"" + gold + "\"", Run("click " + Main + "UI_TopControl/money/plus", "wait 2"));
		GameHarness.WaitFor("stone_btn");
		bool enough = diamonds >= GameData.GetCostByTypeAndTimes(8, used + 1);
		GameHarness.Run("click UI Root/UI_GoldStone/stone/stone_btn");
		if (enough)
		{
			Assert.DoesNotContain("UI_EquipLvUpAim", Run("wait 2"));
			Assert.Equal((before, diamonds, used), (PlayerData.Coin, PlayerData.Diamond, PlayerData.GetVipCountByKey(8)));
			// refused, the exchange still takes a touch: a second one is sent, and refused the same (the server's code shown)
			Assert.Contains("tishiyu  \"/game/shop/buyitem: ", GameHarness.Run("click UI Root/UI_GoldStone/stone/stone_btn", "wait 0.5", "tree"));
		}
		else
			NoDiamonds();
		PlayerData.VipLevel = 0;
		BackToMain("UI Root/UI_GoldStone/back");
	}

	// the expedition's, the arena's and the guild's shops (right of the mystery shop, those open) price every good in their
	// own money, the one they show: skulls, fame, guild coins
	[Fact]
	public void ShopsPriceTheirGoodsInTheirOwnMoney()
	{
		ToMainScreen();
		Run("click " + Main + "bottom/bottom1/1602/obj_btn", "wait 3", "click UI Root/UI_AutoSell/cancel_btn");
		string[] money = { "SkeletonCoin", "reputation", "DragonGold" };
		int shops = 0;
		for (string tree = Run("click UI Root/UI_Shop/right_arrow", "wait 2"); UIManager.FindUI<UI_Shop>()?.m_ShopType is int type && type >= 2 && type <= 4; tree = Run("click UI Root/UI_Shop/right_arrow", "wait 2"), shops++)
			Assert.Equal(PlayerData.ShopInfo[type].ShopItems.Length, tree.Split("costname  " + Text("UI_Shop", money[type - 2])).Length - 1);
		Assert.True(shops > 0);
		BackToMain("UI Root/UI_Shop/fanhui/liaolifanhui");
	}

	// the box shop: the free box of the day shows what came and leaves a box fragment; the fragment buys the cheapest
	// of the fragments' goods, and is spent; the soul merchant with no soul stones chosen gives the client's message
	[Fact]
	public void BoxIsOpenedAndItsFragmentTraded()
	{
		ToMainScreen();
		int fragments = ItemWrapper.GetItemCount(50011);
		Run("click " + Main + "bottom/bottom1/1604/obj_btn", "wait 3");
		Run("click UI Root/UI_BoxShop/kaiqiyici_button/again_btn", "wait 5");
		string tree = WaitForAny("UI_PubsItem");
		Assert.Contains("\"" + ResWrapper.GetName(PlayerData.BattleRewardData.ItemsAll.Keys.First(id => id != 50011)) + "\"", tree);
		Assert.Equal(fragments + 1, ItemWrapper.GetItemCount(50011));
		Run("click UI Root/UI_PubsItem/btn/back/back_btn", "wait 2", "click UI Root/UI_BoxShop/suipian/duihuan_btn", "wait 1");
		tbl_GemFragmentInfo good = GameData.GetAllGemFragmentInfo().OrderBy(g => g.Price).First();
		int had = ItemWrapper.GetItemCount(good.ItemID);
		Run("click UI Curtain/UI_BoxShopFragment/items/ScrollView/" + good.ItemID, "wait 1");
		Assert.Contains(Text("UI_BoxShopFragment", "BuySuccess"), GameHarness.Run("click UI Root/UI_FoodLv3/foodLv3/ok/ok_btn", "wait 0.5", "tree"));
		Assert.Equal(fragments + 1 - good.Price, ItemWrapper.GetItemCount(50011));
		Assert.Equal(had + good.ItemNum, ItemWrapper.GetItemCount(good.ItemID));
		Run("click UI Curtain/UI_BoxShopFragment/X");
		BackToMain("UI Root/UI_BoxShop/back/back_btn");

		Run("click " + Main + "bottom/bottom1/1603/obj_btn", "wait 2");
		Assert.Contains(Text("UI_SoulShop", "noFood"), GameHarness.Run("click UI Root/UI_SoulShop/info/lvup/lvup_btn", "wait 0.3", "tree"));
		BackToMain("UI Root/UI_SoulShop/back/back_btn");
	}

	// recharge, from its entry and from the first pay's: the goods for money go to the store, which answers unpaid;
	// nothing comes, the VIP level stays, the first pay is still offered; the VIP gifts ask the VIP level; the luxury
	// sign-in's days ask a recharge
	[Fact]
	public void RechargeIsAnsweredUnpaid()
	{
		ToMainScreen();
		int diamonds = PlayerData.Diamond;
		Assert.Contains("\"" + GameData.GetRecharge(0).First(r => r.Grid == 2).Name + "\"", Run("click " + Main + "top/37/obj_btn", "wait 2"));
		Run("click UI Root/UI_Recharge/chongzhi/items/ScrollView/Recharge1/itmes_bg", "wait 3");
		Assert.Equal(diamonds, PlayerData.Diamond);
		Assert.Equal(0, PlayerData.VipLevel);
		Assert.Equal(0, PlayerData.RechargeMoney);
		Run("click UI Root/UI_Recharge/shangduan/anniu", "wait 1");
		Assert.False(GameObject.Find("UI Root/UI_Recharge/tequan/items/ScrollView/1/lijigoumai/ok_btn").GetComponent<UIButton>().isEnabled);
		BackToMain("UI Root/UI_Recharge/back/back_btn");

		Run("click " + Main + "top/1605/obj_btn", "wait 2", "click UI Root/UI_FirstPay/anniu1/qianwangchongzhi", "wait 2");
		Run("click UI Root/UI_Recharge/chongzhi/items/ScrollView/Recharge1/itmes_bg", "wait 3");
		Assert.Equal(diamonds, PlayerData.Diamond);
		Run("click UI Root/UI_Recharge/back/back_btn", "wait 2");
		BackToMain("UI Root/UI_FirstPay/fanhui/fanhui");
		Assert.Contains("1605", Tree());

		// the luxury sign-in (from the daily sign-in): a day not recharged leads to the recharge screen
		Run("click " + Main + "top/1802/obj_btn", "wait 2", "click UI Root/UI_DailyReward/meiri/friend_btn", "wait 2");
		Assert.Contains("UI_Recharge", Run("click UI Root/UI_LuxuryReward/haohuaqiandao/items/ScrollView/1/get/1", "wait 2"));
		Run("click UI Root/UI_Recharge/back/back_btn");
		BackToMain("UI Root/UI_LuxuryReward/grayObj");
	}

	// the shopping guide (its entry while its packages are offered): a package at its price goes to the store, which
	// answers unpaid: the package stays for sale, nothing comes
	[Fact]
	public void ShoppingGuidePackageIsAnsweredUnpaid()
	{
		ToMainScreen();
		int diamonds = PlayerData.Diamond;
		string price = "jiage_wz  \"₩" + UI_ShoppingGuide.s_ShoppingGuide.Param[0].Param[3].Split('|')[1] + "\"";
		Assert.Contains(price, Run("click " + Main + "top/1610/obj_btn", "wait 2"));
		Assert.Contains(price, Run("click UI Root/UI_ShoppingGuide/items/ScrollView/0/but/jiage", "wait 4"));
		Assert.False(PlayerData.GetFlagByKeyAndId(UI_ShoppingGuide.s_ShoppingGuide.EventIndex, 0));
		Assert.Equal(diamonds, PlayerData.Diamond);
		// (the big event or the new hero that the game shows after the guide, where they show, closed)
		BackToMain("UI Root/UI_ShoppingGuide/back", "UI Root/UI_BigEvent/X", "UI Root/UI_NewHero/close");
	}

	// the packages: VIP 0's package of the week is bought for its diamonds (or the "not enough diamonds" dialog), VIP 1's
	// asks VIP 1; the login gift bag shows its goods, with nothing to take on the day the character was made
	[Fact]
	public void VipPackageIsBoughtAndTheLoginGiftShown()
	{
		ToMainScreen();
		int diamonds = PlayerData.Diamond, price = GameData.GetVipConfig(0).Cost2[1], had = ItemWrapper.GetItemCount(55007);
		Run("click " + Main + "top/1606/obj_btn", "wait 2");
		string tree = Run("click UI Root/UI_VipTimelimitPackage/lijigoumai/ok_btn", "wait 2");
		if (diamonds >= price)
		{
			Assert.Contains(Text("UI_Recharge", "GetGift"), tree);
			Assert.Equal(diamonds - price, PlayerData.Diamond);
			Assert.Equal(had + GameData.GetVipConfig(0).RewardNum2[0], ItemWrapper.GetItemCount(55007));
			Run("click UI Root/UI_MissionDialog/get/get_btn");
			Assert.Contains("\"" + string.Format(GameData.GetLocalText("UI_VipTimelimitPackage", "VipCanBuy"), 1) + "\"",
				GameHarness.Run("click UI Root/UI_VipTimelimitPackage/lijigoumai/ok_btn", "wait 0.3", "tree"));
		}
		else
			NoDiamonds();
		BackToMain("UI Root/UI_VipTimelimitPackage/back");

		tree = Run("click " + Main + "top/1607/obj_btn", "wait 2");
		Assert.Equal(3, tree.Split("item(Clone)").Length - 1);
		Assert.DoesNotContain("qukankan", tree);
		BackToMain("UI Root/UI_LoginPackage/grayObj");
	}

	// the big wheel: the first turn is free and shows what came, the next costs a wheel ticket or diamonds, ten turns their
	// diamonds; the lucky cat takes its diamonds and gives back diamonds (or, too few, the client's message)
	[Fact]
	public void BigWheelTurnsAndLuckyCatPays()
	{
		ToMainScreen();
		int diamonds = PlayerData.Diamond;
		Run("click " + Main + "top/1608/obj_btn", "wait 2");
		Assert.Contains("UI_MissionDialog", Run("click UI Root/UI_BigWheel/zhongxinlan/zhuanquan_button/siliao", "wait 10"));
		Assert.True(ItemWrapper.GetItemCount(Came()) > 0);
		Assert.Equal(diamonds, PlayerData.Diamond);
		int tickets = ItemWrapper.GetItemCount(55022);
		Assert.Contains("lbl  \"" + (tickets > 0 ? tickets : GameConfig.Bigwheelprice[0]) + "\"", Run("click UI Root/UI_MissionDialog/get/get_btn"));
		// ten turns for their diamonds: the ten things that came shown together (too few diamonds: the client's message)
		diamonds = PlayerData.Diamond;
		Run("click UI Root/UI_BigWheel/zhongxinlan/zahunshiquan_button/again_btn");
		if (diamonds >= GameConfig.Bigwheelprice[1])
		{
			Assert.Equal(10, WaitForAny("UI_BigWheelTenReward").Split("UI_BigWheelTenReward")[1].Split("item(Clone)").Length - 1);
			Assert.Equal(diamonds - GameConfig.Bigwheelprice[1], PlayerData.Diamond);
			Run("click UI Root/UI_BigWheelTenReward/qianghuabutton/anniulv", "wait 2");
		}
		else
			NoDiamonds();
		BackToMain("UI Root/UI_BigWheel/back/back_btn");

		diamonds = PlayerData.Diamond;
		tbl_LuckeyCat turn = GameData.GetLuckeyCatCostByTimes(1);
		Run("click " + Main + "top/1609/obj_btn", "wait 2");
		GameHarness.Run("click UI Root/UI_LuckeyCat/zhaocai", "wait 0.5");
		if (diamonds >= turn.Cost)
		{
			Run("wait 4");
			int won = PlayerData.Diamond - diamonds + turn.Cost;
			Assert.InRange(won, turn.GetRange[0], turn.GetRange[1]);
			Assert.Contains(string.Format(GameData.GetLocalText("UI_LuckeyCat", "notice"), PlayerData.NickName, won), Tree());
			Run("click UI Root/UI_MissionDialog/get/get_btn");
		}
		else
			NoDiamonds();
		BackToMain("UI Root/UI_LuckeyCat/guanbi");
	}

	// after the shop's tests, whose single exchange at the alchemist comes first
	[Collection("Game jobs zzzz alchemist")]
	public class Alchemist
	{
		// the alchemist's exchanges at once (the VIP level set on the client, as above, high enough that its confirmation offers
		// several): the server makes them only while the day's exchanges of the VIP level it keeps last, none at 0: no row,
		// nothing spent, given or counted; too few diamonds for one: the client's message
		[Fact]
		public void AlchemistExchangesAtOnceStopAtTheDaysExchanges()
		{
			ToMainScreen();
			PlayerData.VipLevel = 15;
			int coins = PlayerData.Coin, diamonds = PlayerData.Diamond, used = PlayerData.GetVipCountByKey(8);
			Run("click " + Main + "UI_TopControl/money/plus", "wait 2");
			GameHarness.WaitFor("stone1_btn");
			string asked = Run("click UI Root/UI_GoldStone/stone1/stone1_btn", "wait 1");
			if (diamonds >= GameData.GetCostByTypeAndTimes(8, used + 1))
			{
				Assert.Matches(Regex.Escape(GameData.GetLocalText("UI_GoldStone", "Des")).Replace("\\{0}", "\\d+").Replace("\\{1}", "\\d+"), asked);
				GameHarness.Run("click UI Curtain/UI_ConfirmDialogModel3/ok_btn/ok");
				Assert.DoesNotMatch("\n *gold_lbl  \"\\d+\"", Run("wait 2"));
				Assert.Equal((coins, diamonds, used), (PlayerData.Coin, PlayerData.Diamond, PlayerData.GetVipCountByKey(8)));
			}
			else
				NoDiamonds();
			PlayerData.VipLevel = 0;
			BackToMain("UI Root/UI_GoldStone/back");
		}
	}
}
