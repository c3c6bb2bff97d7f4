// Stand-in for the game's server: heroes (recruit, rank, star, skills, food, formation), equipment (equip, level,
// forge, star, sell, arouse, gems, recast), cannons and the use of items. Each change goes back as the changed hero,
// equipment... in the reply's ItemChange.Unique, except where the client makes the change itself (a hero's rank, star
// and skill level); costs and limits are those the client counts from the game's tables (hero_info/hero_evo_cost,
// food_info, hero_exp_info, item_config, equip_info, equip_lvup_cost, equip_star_cost, jewelry_exp_info, gem_info,
// equip_recast, recipe_info, soul_chest).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public static class Heroes
{
	public static void Register()
	{
		Dictionary<string, Func<Req, J>> r = Program.Routes;
		r["/game/hero/herocall"] = q =>
		{
			int id = q.Int("id");
			if (q.P.Heros.Any(h => h.id == id) || !q.P.Spend(Spirit(id), EvoCost(id, 0)))
				return Program.Err(1, "not enough soul stones");
			q.P.NewHero(id);
			return Program.Ok();
		};
		// the client raises the star and the rank itself (UI_SuccessDialog2), so the hero is not sent back; the main hero's
		// star (its morph) wants the star panel's activations instead of soul stones
		r["/game/hero/starupgrade"] = q => WithHero(q, h =>
		{
			if (h.Star >= MaxStar || h == q.P.Main && q.P.ActiveStar < StarPanelTimes(h.Star + 1) || h != q.P.Main && !q.P.Spend(Spirit(h.id), EvoCost(h.id, h.Star)))
				return false;
			h.Star++;
			OpenSkills(h);
			return true;
		}, false);
		// a rank rise eats the food of the hero's class and rank (ItemWrapper.GetHeroFoodList) at its level limit
		r["/game/hero/heroupgrade"] = q => WithHero(q, h =>
		{
			JsonObject food = Food(h);
			int[] items = Tables.Ints(food, "Item"), nums = Tables.Ints(food, "Number");
			if (food == null || h.Rare >= MaxRare || h.level < Tables.Int(food, "Lvlimit") || !q.P.SpendAll(items.Select((id, i) => new[] { id, i < nums.Length ? nums[i] : 0 })))
				return false;
			h.Rare++;
			h.Food = 0;
			OpenSkills(h);
			return true;
		}, false);
		// a food eaten into its slot: one of the slot's food of the hero's class and rank (ItemWrapper.EatFood)
		r["/game/hero/eatfood"] = q => WithHero(q, h =>
		{
			int slot = q.Int("position");
			if ((h.Food & 1 << slot) != 0 || !q.P.Spend(Tables.Ints(Food(h), "Item").ElementAtOrDefault(slot), 1))
				return false;
			h.Food |= 1 << slot;
			return true;
		});
		r["/game/hero/onekeyeat"] = q => WithHero(q, h => { h.Food = (1 << 6) - 1; return true; });
		r["/game/hero/recipemake"] = q =>
		{
			JsonObject row = Tables.Row("recipe_info", "ID", q.Int("id"));
			int[] ids = Tables.Ints(row, "FragmentID"), nums = Tables.Ints(row, "FragmentNum");
			List<int[]> cost = ids.Select((id, i) => new[] { id, i < nums.Length ? nums[i] : 0 }).Append(new[] { Player.Coin, Tables.Int(row, "Cost") }).ToList();
			if (row == null || !q.P.SpendAll(cost))
				return Program.Err(1, "not enough materials");
			q.P.Give(q.Int("id"), 1);
			return Program.Ok();
		};
		// a skill point and the gold of the skill's level (its level and SkillPower, below the hero's level), as
		// UI_HeroSkill counts them; the client raises the level and spends the gold itself
		r["/game/hero/skillupgrade"] = q =>
		{
			Hero h = q.P.Hero(q.Int("heroindex"));
			int i = q.Int("skillindex");
			if (h == null || i < 0 || i >= h.SkillLevel.Length)
				return Program.Err(1, "no such skill");
			int lv = h.SkillLevel[i] + Tables.Int(Tables.Row("skill_info", "ID", Tables.Ints(Tables.Row("hero_info", "ID", h.id), "Skill" + i).FirstOrDefault()), "SkillPower");
			int cost = Cost("Skill_Tier", lv, Hero(h.id, "Tier"), i);
			if (h.SkillLevel[i] <= 0 || lv >= h.level || SkillPoints(q.P) <= 0 || !q.P.Spend(Player.Coin, cost))
				return Program.Err(1, "can't raise the skill");
			h.SkillLevel[i]++;
			q.P.SkillPoint--;
			return Program.Ok(new J { ["SkillPoint"] = q.P.SkillPoint, ["LastSkillPointUpdate"] = q.P.SkillPointTime });
		};
		r["/game/hero/setskillname"] = q => WithHero(q, h => { h.SkillName = q.Str("skillname"); return true; });
		r["/game/hero/setskillnameex"] = q => { q.P.Main.SkillNameEx = q.Str("skillname"); q.P.Changed(q.P.Main); return Program.Ok(); };
		// a morph rank: the costs of the rank's morph_info row and its star panel activations (StarLimit), when a next
		// rank exists (UI_Transformation); the client raises the rank itself
		r["/game/hero/superskillupgrade"] = q =>
		{
			Hero h = q.P.Main;
			JsonObject morph = Morph(h, h.SuperClass);
			if (morph == null || Morph(h, h.SuperClass + 1) == null || q.P.ActiveStar < Tables.Int(morph, "StarLimit") || !q.P.SpendAll(new[] { Tables.Ints(morph, "Cost_Info_1"), Tables.Ints(morph, "Cost_Info_2") }.Where(c => c.Length > 1 && c[0] > 0)))
				return Program.Err(1, "can't morph");
			h.SuperClass++;
			return Program.Ok();
		};
		r["/game/hero/onbattle"] = q => { q.P.Lineup = q.Ints("lineup"); q.P.Leader = q.Int("leader"); return Program.Ok(new J { ["Leader"] = q.P.Leader }); };
		r["/game/hero/unbattle"] = q => { q.P.Lineup = q.P.Lineup.Select(i => i == q.Int("heroindex") ? 0 : i).ToArray(); return Program.Ok(); };
		r["/game/hero/setleader"] = q => { q.P.Leader = q.Int("heroindex"); return Program.Ok(); };
		r["/game/hero/opencombineskill"] = q => Program.Ok();
		r["/game/hero/fight_point"] = q => { q.P.FightPoint = q.Int("fightpoint"); return Program.Ok(); };

		// equipment: an equipment's slot is its Type in equip_info (helmet, armor, ring, boot, necklace, weapon)
		r["/game/hero/equip"] = q => WithHero(q, h =>
		{
			Equip e = q.P.Equip(q.Int("equipindex"));
			if (e == null)
				return false;
			foreach (Hero other in q.P.Heros.Where(o => o.Equipids.Contains(e.index)))
				q.P.Changed(other).Equipids = other.Equipids.Select(i => i == e.index ? 0 : i).ToArray();
			h.Equipids[Math.Clamp(Tables.Int(Tables.Row("equip_info", "ID", e.id), "Type"), 0, 5)] = e.index;
			return true;
		});
		r["/game/hero/onekeyequip"] = q => WithHero(q, h => { int[] e = q.Ints("equips"); for (int i = 0; i < 6 && i < e.Length; i++) h.Equipids[i] = e[i]; return true; });
		r["/game/hero/unequip"] = q => WithHero(q, h => { h.Equipids[Math.Clamp(q.Int("equippos"), 0, 5)] = 0; return true; });
		// type 0 one level, 1 as many as the gold and the level limit allow
		r["/game/hero/equiplvup"] = q => WithEquip(q, e =>
		{
			bool ok = LevelUp(q.P, e);
			while (ok && q.Int("type") == 1 && LevelUp(q.P, e)) { }
			return ok;
		});
		r["/game/hero/heroequiplvup"] = q => WithHero(q, h => h.Equipids.Where(i => i > 0).Select(i => q.P.Equip(i)).Where(e => e != null).ToList().Select(e => LevelUp(q.P, e)).ToList().Any(ok => ok));
		// a ring or necklace takes the exp of polish items (item_config Param, one of each id sent) for 50 gold an exp
		// point, and levels with the exp of jewelry_exp_info up to its limit
		r["/game/hero/equipaddexp"] = q => WithEquip(q, e =>
		{
			JsonObject row = Tables.Row("equip_info", "ID", e.id);
			List<int[]> used = q.Ints("material").GroupBy(id => id).Select(g => new[] { g.Key, g.Count() }).ToList();
			int exp = used.Sum(u => u[1] * Tables.Int(Tables.Row("item_config", "ItemID", u[0]), "Param"));
			if (exp <= 0 || !q.P.SpendAll(used.Append(new[] { Player.Coin, exp * 50 })))
				return false;
			e.exp += exp;
			for (int need; e.level < Tables.Int(row, "LvLimit") && (need = Tables.Int(Tables.Row("jewelry_exp_info", "Lv", e.level), Tables.Int(row, "Type") == 2 ? "Ring_Exp" : "Necklace_Exp")) > 0 && e.exp >= need;)
			{
				e.exp -= need;
				e.level++;
			}
			return true;
		});
		// forging: at the level limit, the player's level of AdvancedLimit, EvoCost (a ring or necklace its first pair)
		// and EvoGold[1] gold, into EvoResult
		r["/game/hero/equipevo"] = q => WithEquip(q, e =>
		{
			JsonObject row = Tables.Row("equip_info", "ID", e.id);
			int[] cost = Tables.Ints(row, "EvoCost");
			List<int[]> items = Ornament(row) ? new List<int[]> { cost.Take(2).ToArray() } : Pairs(cost).ToList();
			int[] gold = Tables.Ints(row, "EvoGold");
			if (Tables.Int(row, "EvoResult") <= 0 || e.level < Tables.Int(row, "LvLimit") || q.P.Level < Tables.Int(row, "AdvancedLimit") || !q.P.SpendAll(items.Append(new[] { Player.Coin, gold.Length > 1 ? gold[1] : 0 })))
				return false;
			e.id = Tables.Int(row, "EvoResult");
			return true;
		});
		// the next star's materials: the wearer's equip_star_cost row for the slot, else the equipment's own (EquipWrapper)
		r["/game/hero/equipstarupgrade"] = q => WithEquip(q, e =>
		{
			if (e.Star >= 5 || !q.P.SpendAll(Pairs(Tables.Ints(StarCost(q.P, e) ?? Tables.Row("equip_info", "ID", e.id), "StarCost" + (e.Star + 1)))))
				return false;
			e.Star++;
			return true;
		});
		// a star back for the diamonds of LowerStar[1]
		r["/game/hero/equipstardown"] = q => WithEquip(q, e =>
		{
			int[] cost = Tables.Ints(StarCost(q.P, e), "LowerStar");
			if (e.Star <= 0 || cost.Length < 2 || !q.P.Spend(Player.Diamond, cost[1]))
				return false;
			e.Star--;
			return true;
		});
		r["/game/hero/sellequip"] = q => { q.P.Equips.RemoveAll(e => e.index == q.Int("equipindex")); return Program.Ok(); };
		// recasting a hero's equipment (not rings and necklaces) back to its born pieces: the diamonds of the levels'
		// NeedGold and of equip_recast's Cost_P[1]; back come the levels' ReturnCoin gold and the recast's items
		r["/game/hero/equipreset"] = q =>
		{
			Hero h = q.P.Hero(q.Int("heroindex"));
			if (h == null)
				return Program.Err(1, "no such hero");
			int[] born = Tables.Ints(Tables.Row("hero_info", "ID", h.id), "BornEquip");
			List<(Equip e, int slot)> equips = h.Equipids.Select((i, slot) => (q.P.Equip(i), slot)).Where(x => x.Item1 != null && !Ornament(Tables.Row("equip_info", "ID", x.Item1.id))).ToList();
			int cost = equips.Sum(x => Tables.Int(Tables.Row("equip_lvup_cost", "Lv", x.e.level), "NeedGold") + Tables.Ints(Tables.Row("equip_recast", "EquipID", x.e.id), "Cost_P").Skip(1).FirstOrDefault());
			if (cost <= 0 || !q.P.Spend(Player.Diamond, cost))
				return Program.Err(1, "nothing to recast");
			foreach ((Equip e, int slot) in equips)
			{
				JsonObject recast = Tables.Row("equip_recast", "EquipID", e.id);
				q.P.Give(Player.Coin, Tables.Int(Tables.Row("equip_lvup_cost", "Lv", e.level), "ReturnCoin"));
				q.P.GiveAll(Tables.Ints(recast, "ItemID").Zip(Tables.Ints(recast, "ItemNum"), (id, n) => new[] { id, n }));
				e.id = slot < born.Length ? born[slot] : e.id;
				e.level = 1;
				e.exp = e.Star = 0;
				q.P.Changed(e);
			}
			return Program.Ok();
		};
		// arousing: type 0 three arouse stones, 1 two and 4500 gold, 2 one and 5 diamonds (UI_ArouseDialog), ten times as
		// many for combo 1; the draw of each of the four potentials waits for confirmactive (result 0 takes it)
		r["/game/hero/activeequip"] = q =>
		{
			Equip e = q.P.Equip(q.Int("equipindex"));
			int type = Math.Clamp(q.Int("type"), 0, 2), times = q.Int("combo") == 1 ? 10 : 1;
			int[][] cost = { new[] { ArouseStone, 3 }, new[] { ArouseStone, 2, Player.Coin, 4500 }, new[] { ArouseStone, 1, Player.Diamond, 5 } };
			if (e == null || !q.P.SpendAll(Pairs(cost[type]).Select(c => new[] { c[0], c[1] * times })))
				return Program.Err(1, "not enough");
			int limit = PotentialLimit(e);
			q.P.ActiveIndex = e.index;
			q.P.ActiveInfo = e.PotentialPool.Select(v => Math.Clamp(v + Enumerable.Range(0, times).Sum(_ => s_Random.Next(-1, 4 + type)), 0, limit) - v).ToArray();
			return Program.Ok(new J { ["ActiveInfo"] = q.P.ActiveInfo });
		};
		// (the pet page's culture, Items' activepet, waits here too)
		r["/game/hero/confirmactive"] = q =>
		{
			Equip e = q.P.Equip(q.P.ActiveIndex);
			Pet pet = q.P.Pet(q.P.ActiveIndex);
			if (e == null && pet == null || q.P.ActiveInfo == null)
				return Program.Err(1, "nothing to confirm");
			if (q.Int("result") == 0 && e != null)
				q.P.Changed(e).PotentialPool = e.PotentialPool.Select((v, i) => v + q.P.ActiveInfo[i]).ToArray();
			else if (q.Int("result") == 0)
				q.P.Changed(pet).PotentialPool = pet.PotentialPool.Select((v, i) => v + q.P.ActiveInfo[i]).ToArray();
			q.P.ActiveIndex = 0;
			q.P.ActiveInfo = null;
			return Program.Ok(new J { ["ActiveInfo"] = new int[0] });
		};
		// gems: a closed slot (-1) opens for 50 jade (UI_EquipGem); an open one (0) takes a gem (its id); composing makes a
		// gem of MaterialNum of the one below (FromID) and CostGemNum jade, the one set in the equipment counting as one
		r["/game/hero/openslot"] = q => WithEquip(q, e =>
		{
			if (e.Slot >= 0 || !q.P.Spend(Jade, 50))
				return false;
			e.Slot = 0;
			return true;
		}, "index");
		r["/game/hero/gemon"] = q => WithEquip(q, e =>
		{
			if (e.Slot != 0 || Tables.Row("gem_info", "ID", q.Int("gem")) == null || !q.P.Spend(q.Int("gem"), 1))
				return false;
			e.Slot = q.Int("gem");
			return true;
		}, "index");
		r["/game/hero/gemoff"] = q => WithEquip(q, e =>
		{
			if (e.Slot <= 0)
				return false;
			q.P.Give(e.Slot, 1);
			e.Slot = 0;
			return true;
		}, "index");
		r["/game/hero/gemcompose"] = q =>
		{
			if (!ComposeGem(q.P, q.Int("id"), 0))
				return Program.Err(1, "not enough");
			q.P.Give(q.Int("id"), 1);
			return Program.Ok();
		};
		r["/game/hero/gemcomposeequip"] = q => WithEquip(q, e =>
		{
			if (e.Slot != Tables.Int(Tables.Row("gem_info", "ID", q.Int("id")), "FromID") || !ComposeGem(q.P, q.Int("id"), 1))
				return false;
			e.Slot = q.Int("id");
			return true;
		});

		// the collection's medals (tag, medalindex 0-4, lv the tier 0-3): a tier is bought once, at its player level, for
		// its Medal_money pair, and worn at once; a bought tier can be worn again. Each medal keeps six bits of the tag's
		// value: four for its bought tiers, two for the tier worn (NTM_MedalData)
		r["/game/shop/buymedal"] = q =>
		{
			JsonObject set = Tables.Row("hero_tag_collection", "ID", q.Int("tag"));
			int m = q.Int("medalindex"), lv = q.Int("lv"), shift = 6 * m;
			int[] open = Tables.Ints(set, "MedalOpenLevel" + (m + 1)), cost = Tables.Ints(set, "Medal_money" + (m + 1));
			int value = q.P.TagBuffs.GetValueOrDefault(q.Int("tag"));
			if (m < 0 || m > 4 || lv < 0 || lv >= open.Length || 2 * lv + 1 >= cost.Length || (value >> shift & 1 << lv) != 0 || q.P.Level < open[lv] || !q.P.Spend(cost[2 * lv], cost[2 * lv + 1]))
				return Program.Err(1, "can't buy the medal");
			q.P.TagBuffs[q.Int("tag")] = value & ~(0x30 << shift) | (1 << lv | lv << 4) << shift;
			return Program.Ok();
		};
		r["/game/shop/setmedal"] = q =>
		{
			int m = q.Int("medalindex"), lv = q.Int("lv"), shift = 6 * m;
			int value = q.P.TagBuffs.GetValueOrDefault(q.Int("tag"));
			if (m < 0 || m > 4 || lv < 0 || lv > 3 || (value >> shift & 1 << lv) == 0)
				return Program.Err(1, "medal not bought");
			q.P.TagBuffs[q.Int("tag")] = value & ~(0x30 << shift) | lv << 4 << shift;
			return Program.Ok();
		};

		// cannons
		r["/game/hero/activecannon"] = q => NewCannon(q);
		r["/game/hero/unlockcannon"] = q => NewCannon(q);
		// a rise for its cost: the rank's items (cannon_rare_up), the star's parts (the cannon's SpiritID, hero_evo_cost), the
		// level's gold by the cannon's tier (cannon_lvup) up to the rank's top level (cannon_info MaxLv), once or (onekey) as far as paid
		r["/game/hero/cannonupgrade"] = q => WithCannon(q, c =>
		{
			JsonObject row = Tables.Row("cannon_rare_up", "Rare", c.Rare);
			int[] items = Tables.Ints(row, "Item"), counts = Tables.Ints(row, "Number");
			if (!q.P.SpendAll(items.TakeWhile(i => i != -1).Select((id, i) => new[] { id, counts[i] })))
				return false;
			c.Rare++;
			return true;
		});
		r["/game/hero/cannonstarup"] = q => WithCannon(q, c =>
		{
			JsonObject cost = Tables.Rows("hero_evo_cost").Find(e => Tables.Int(e, "ID") == c.id && Tables.Int(e, "Star") == c.Star);
			if (cost == null || !q.P.Spend(Tables.Int(Tables.Row("cannon_info", "ID", c.id), "SpiritID"), Tables.Int(cost, "SpiritNum")))
				return false;
			c.Star++;
			return true;
		});
		// the castle's research (no onekey): a fifth of the way for its step's cost (cannon_cost_info by progress and star), past
		// the fifth a star and the way anew; none at the rank's top level (cannon_info MaxLv, which the levels below stop at)
		r["/game/hero/cannonlvup"] = q => !q.Has("onekey") ? WithCannon(q, c =>
		{
			if (c.level >= Tables.Ints(Tables.Row("cannon_info", "ID", c.id), "MaxLv")[c.Rare])
				return false;
			int[] cost = Tables.Ints(Tables.Rows("cannon_cost_info").Find(e => Tables.Int(e, "ID") == c.id && Tables.Int(e, "Progress") == c.level && Tables.Int(e, "Star") == c.Star), "CostInfo");
			if (cost.Length < 4 || !q.P.SpendAll(new[] { new[] { cost[0], cost[1] }, new[] { cost[2], cost[3] } }))
				return false;
			c.Star += c.level == 5 ? 1 : 0;
			c.level = c.level == 5 ? 0 : c.level + 1;
			return true;
		}) : WithCannon(q, c =>
		{
			JsonObject info = Tables.Row("cannon_info", "ID", c.id);
			int n = 0;
			for (JsonObject row; n < (q.Int("onekey") == 1 ? 100 : 1) && c.level < Tables.Ints(info, "MaxLv")[c.Rare] && (row = Tables.Row("cannon_lvup", "Lv", c.level)) != null
				&& q.P.Spend(Tables.Int(row, "ItemID"), Tables.Int(row, "Num_Tier" + Tables.Int(info, "Tier"))); n++)
				c.level++;
			return n > 0;
		});

		// an upanishads' reward (badge_upanishads_info), once, when a hero that has it wears its badges: a badge set whose
		// first slots hold badges of its BadgeType (SkillWrapper.GetHeroActiveUnpanishads); flag 124 keeps it taken
		r["/game/reward/upanishadsaward"] = q =>
		{
			int id = q.Int("id");
			JsonObject book = Tables.Row("badge_upanishads_info", "UpanishadsID", id);
			int[] types = Tables.Ints(book, "BadgeType").TakeWhile(t => t >= 0).ToArray();
			bool worn = q.P.Heros.Any(h => Tables.Ints(Tables.Row("hero_info", "ID", h.id), "UpanishadsID").Contains(id) && h.Badge.Skip(1).Any(set =>
				types.Length <= set.Length && types.Select((t, j) => Tables.Int(Tables.Row("badge_info", "ID", q.P.Badge(set[j])?.id ?? 0), "Type") == t && set[j] > 0).All(ok => ok)));
			if (book == null || !worn)
				return Program.Err(1, "upanishads not worn");
			J reply = Game.Once(q, "upanishads" + id);
			if ((int)reply["rt"] != 0)
				return reply;
			q.P.GiveAll(Tables.Ints(book, "RewardID").Zip(Tables.Ints(book, "RewardNum"), (item, n) => new[] { item, n }));
			q.P.FlagSet(124, id);
			return reply;
		};

		// the use of items (an item of item_config or a soul box's; any other is refused): experience for a hero (index; item_config Param each), skill points (the skill book), the
		// soul stones of a soul box's entry chosen (soul_chest, soulid), stamina (item_config Type 1)
		r["/game/hero/useitem"] = q =>
		{
			int id = q.Int("itemid"), n = Math.Max(1, q.Int("count"));
			JsonObject config = Tables.Row("item_config", "ItemID", id);
			int param = n * Tables.Int(config, "Param");
			JsonObject soul = Tables.Rows("soul_chest").FirstOrDefault(s => Tables.Int(s, "BoxID") == id && Tables.Int(s, "ItemID") == q.Int("soulid"));
			if (q.Has("soulid") && soul == null)
				return Program.Err(1, "no such soul");
			if (config == null && soul == null)
				return Program.Err(1, "the item has no use");
			if (!q.P.Spend(id, n))
				return Program.Err(1, "not enough items");
			if (soul != null)
				q.P.Give(Tables.Int(soul, "ItemID"), n * Tables.Int(soul, "Num"));
			else if (q.Has("index"))
				EatExp(q.P, q.P.Hero(q.Int("index")), param);
			else if (id == SkillBook)
				q.P.SkillPoint = SkillPoints(q.P) + param;
			else if (Tables.Int(config, "Type") == 1)
				q.P.Power = q.P.CurPower() + param;
			return Program.Ok(new J { ["BoxItem"] = new int[0], ["CurPvEPower"] = q.P.CurPower(), ["SkillPoint"] = q.P.SkillPoint, ["LastSkillPointUpdate"] = q.P.SkillPointTime });
		};
		r["/game/town/openbox"] = q => q.P.Spend(q.Int("id"), Math.Max(1, q.Int("count"))) ? Program.Ok(new J { ["BoxItem"] = new int[0] }) : Program.Err(1, "not enough items");
	}

	public const int Jade = 50005, ArouseStone = 55003, SkillBook = 55004, MaxStar = 7;
	static readonly Random s_Random = new Random();
	// GameConfig.MaxRare unless config.json names another
	static int MaxRare => (int?)Tables.Load("config")?["MaxRare"] ?? 8;

	// what a new player starts with: gold and diamonds, and a first share of the goods that heroes and equipment grow on
	public static readonly int[][] StartGoods =
	{
		new[] { Player.Coin, 20000 }, new[] { Player.Diamond, 200 }, new[] { Jade, 100 }, new[] { 56001, 5 }, new[] { 56002, 2 },
		new[] { 51001, 1 }, new[] { 51002, 1 }, new[] { 51003, 1 }, new[] { 51004, 1 }, new[] { 51005, 1 }, new[] { 52002, 10 },
		new[] { 54001, 4 }, new[] { 54002, 2 }, new[] { 54003, 2 }, new[] { ArouseStone, 6 }, new[] { 56201, 4 }, new[] { 56206, 4 },
		new[] { 53101, 4 }, new[] { 53201, 1 }, new[] { 54010, 2 },
	};

	static int Hero(int id, string field) => Tables.Int(Tables.Row("hero_info", "ID", id), field);
	// the star panel's activations that a main hero's star wants (GameData.GetStarPanelTimes), none when no row names it
	static int StarPanelTimes(int star) => Tables.Rows("hero_potential_info").Where(r => Tables.Int(r, "Star") == star).Select(r => Tables.Int(r, "ID") % 1000).DefaultIfEmpty(int.MaxValue).First();
	static JsonObject Morph(Hero h, int rank) => Tables.Rows("morph_info").FirstOrDefault(r => Tables.Int(r, "ID") == h.id && Tables.Int(r, "Rare") == rank);
	static bool Ornament(JsonObject equip) => Tables.Int(equip, "Type") == 2 || Tables.Int(equip, "Type") == 4;
	static Hero Wearer(Player p, Equip e) => p.Heros.FirstOrDefault(h => h.Equipids.Contains(e.index));
	static JsonObject StarCost(Player p, Equip e) => Tables.Rows("equip_star_cost").FirstOrDefault(r => Tables.Int(r, "ID") == (Wearer(p, e)?.id ?? 0) && Tables.Int(r, "EquipType") == Tables.Int(Tables.Row("equip_info", "ID", e.id), "Type"));
	static int PotentialLimit(Equip e) => Tables.Int(Tables.Row("equip_info", "ID", e.id), "PotentialBase") + Tables.Int(Tables.Row("equip_info", "ID", e.id), "PotentialPerLevel") * e.level;

	// the gold of a level in equip_lvup_cost: column Equip_Tier or Skill_Tier of the tier, at the slot
	static int Cost(string column, int level, int tier, int slot)
	{
		int[] cost = Tables.Ints(Tables.Row("equip_lvup_cost", "Lv", level), column + tier);
		return slot >= 0 && slot < cost.Length ? cost[slot] : 0;
	}

	// skill points as the client counts them: one back each SPRecoverTime (ms) of the VIP level, up to its SPMax
	static int SkillPoints(Player p)
	{
		JsonObject vip = Tables.Row("vip_info", "VIPLv", p.VipLv);
		int recover = Math.Max(1, Tables.Int(vip, "SPRecoverTime")), max = Tables.Int(vip, "SPMax");
		long now = Program.Now, back = (now - p.SkillPointTime) / recover;
		if (p.SkillPoint + back >= max)
		{
			p.SkillPoint = Math.Max(p.SkillPoint, max);
			p.SkillPointTime = now;
		}
		else
		{
			p.SkillPoint += (int)back;
			p.SkillPointTime += back * recover;
		}
		return p.SkillPoint;
	}

	// a hero's experience as HeroWrapper.HeroEatExpInfo counts it: the levels of its tier's column, up to the player's level
	static void EatExp(Player p, Hero h, int exp)
	{
		if (h == null)
			return;
		string column = "Exp_Tier" + Hero(h.id, "Tier");
		h.exp += exp;
		for (int need; (need = Tables.Int(Tables.Row("hero_exp_info", "Level", h.level), column)) > 0 && h.exp >= need;)
		{
			h.exp -= need;
			h.level++;
		}
		if (h.level > p.Level)
		{
			h.level = p.Level;
			h.exp = Tables.Int(Tables.Row("hero_exp_info", "Level", h.level), column);
		}
		p.Changed(h);
	}

	// the skills a hero's rank and stars open (HeroWrapper.GetActivateSkillCount: two, one more at rank 3 or the stars of
	// SkillOpen[2], one at rank 7 or SkillOpen[5], one for each further SkillOpen reached), in the order the skill screen
	// shows them (slots 0-3, 6, 7), at level 1
	static void OpenSkills(Hero h)
	{
		int[] open = Tables.Ints(Tables.Row("hero_info", "ID", h.id), "SkillOpen");
		int count = 2 + (h.Rare >= 3 || open.Length > 2 && h.Star >= open[2] ? 1 : 0) + (h.Rare >= 7 || open.Length > 5 && h.Star >= open[5] ? 1 : 0);
		for (int i = 6; i < open.Length && h.Star >= open[i]; i++)
			count++;
		foreach (int slot in new[] { 0, 1, 2, 3, 6, 7 }.Take(count))
			h.SkillLevel[slot] = Math.Max(1, h.SkillLevel[slot]);
	}

	static bool ComposeGem(Player p, int id, int set)
	{
		JsonObject gem = Tables.Row("gem_info", "ID", id);
		return gem != null && p.SpendAll(new[] { new[] { Tables.Int(gem, "FromID"), Tables.Int(gem, "MaterialNum") - set }, new[] { Jade, Tables.Int(gem, "CostGemNum") } });
	}

	static int Spirit(int id, string table = "hero_info") => Tables.Int(Tables.Row(table, "ID", id), "SpiritID");
	static int EvoCost(int id, int star) => Tables.Int(Tables.Rows("hero_evo_cost").FirstOrDefault(r => Tables.Int(r, "ID") == id && Tables.Int(r, "Star") == star), "SpiritNum");
	// id and count pairs, up to the first negative id
	static IEnumerable<int[]> Pairs(int[] a) => Enumerable.Range(0, a.Length / 2).Select(i => new[] { a[2 * i], a[2 * i + 1] }).TakeWhile(c => c[0] >= 0);

	// a gold level-up (not rings and necklaces) below the level limit: the wearer's tier's cost at the slot (EquipWrapper)
	static bool LevelUp(Player p, Equip e)
	{
		JsonObject row = Tables.Row("equip_info", "ID", e.id);
		Hero wearer = Wearer(p, e);
		if (wearer == null || Ornament(row) || e.level >= Tables.Int(row, "LvLimit") || !p.Spend(Player.Coin, Cost("Equip_Tier", e.level, Hero(wearer.id, "Tier"), Tables.Int(row, "Type"))))
			return false;
		e.level++;
		p.Changed(e);
		return true;
	}

	static J Done(bool ok) => ok ? Program.Ok(new J { ["Critical"] = 0 }) : Program.Err(1, "not enough");

	// the food of a hero's class and rank (ItemWrapper.GetHeroFoodList)
	static JsonObject Food(Hero h) => Tables.Rows("food_info").FirstOrDefault(f => Tables.Int(f, "ID") == Hero(h.id, "Class") && Tables.Int(f, "Rare") == Math.Min(h.Rare, MaxRare - 1));

	static J WithHero(Req q, Func<Hero, bool> change, bool send = true)
	{
		Hero h = q.P.Hero(q.Int(q.Has("heroindex") ? "heroindex" : "index"));
		if (h == null)
			return Program.Err(1, "no such hero");
		bool ok = change(h);
		if (ok && send)
			q.P.Changed(h);
		return Done(ok);
	}

	static J WithEquip(Req q, Func<Equip, bool> change, string key = "equipindex")
	{
		Equip e = q.P.Equip(q.Int(key));
		if (e == null)
			return Program.Err(1, "no such equipment");
		bool ok = change(e);
		if (ok)
			q.P.Changed(e);
		return Done(ok);
	}

	static J WithCannon(Req q, Func<Hero, bool> change)
	{
		Hero c = q.P.Cannon(q.Int("index"));
		if (c == null)
			return Program.Err(1, "no such cannon");
		if (!change(c))
			return Program.Err(1, "not enough");
		q.P.Changed(c);
		return Program.Ok();
	}

	static J NewCannon(Req q)
	{
		if (q.P.Cannons.Any(c => c.id == q.Int("id")))
			return Program.Err(1, "cannon unlocked already");
		q.P.Give(q.Int("id"), 1);
		return Program.Ok();
	}
}
