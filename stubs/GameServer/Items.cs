// Stand-in for the game's server: badges, combo skills (SkillBadges) and pets, and what a new character starts with
// for them and the backpack. Costs and gains come from the game's tables (item_info, pet_att_info, hero_evo_cost,
// pet_exp_info, badge_info, badge_lvup_info, comboskill_cost_info, comboskill_cost2_info); each change goes back in
// the reply's ItemChange (item totals, the changed pet or badge).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public static class Items
{
	const int PetFood = 56006;
	static readonly Random s_Random = new Random();

	// what a new character starts with for these screens: a soul box, stamina potions, goods to sell, Fox soul stones,
	// pet food, two badges with badge essence for their levels, and combo scrolls
	static readonly int[][] s_NewPlayer =
	{
		new[] { 58001, 1 }, new[] { 57001, 2 }, new[] { 56011, 3 }, new[] { 52401, 10 }, new[] { PetFood, 5 }, new[] { 71001, 2 },
		new[] { 55028, 5 }, new[] { 53601, 5 },
	};

	public static void NewPlayer(Player p) => p.GiveAll(s_NewPlayer);

	public static void Register()
	{
		Dictionary<string, Func<Req, J>> r = Program.Routes;

		// badges: a hero's Badge[type][pos] holds the index of the badge worn there (type 1-3, the tiers of 4, 6 and 8
		// slots; type 0 holds the combo skill set on the hero); a level up spends badge_lvup_info's cost of its level
		// and rank, up to level 10; a break at level 10 spends badge_info's EvoGold and starts the levels again; a
		// melt gives back the gold of its breaks and the essence of its levels (Costtotal)
		r["/game/hero/equip_badge"] = q => WithHero(q, h => Wear(q.P, h, q.Int("type"), q.Int("pos"), q.Int("id")));
		r["/game/hero/equipbadgeother"] = q => WithHero(q, h => Wear(q.P, h, q.Int("type"), q.Int("pos"), q.Int("id")));
		r["/game/hero/unequip_badge"] = q => WithHero(q, h => Wear(q.P, h, q.Int("type"), q.Int("pos"), 0));
		r["/game/hero/propertybadgesequip"] = q => WithHero(q, h =>
		{
			int type = q.Int("type");
			int[] idxs = q.Ints("idxs");
			if (type < 1 || type >= h.Badge.Length || idxs.Length != h.Badge[type].Length || idxs.Any(i => i > 0 && q.P.Badge(i) == null))
				return false;
			for (int pos = 0; pos < idxs.Length; pos++)
				Wear(q.P, h, type, pos, idxs[pos]);
			return true;
		});
		r["/game/hero/propertybadgelvup"] = q => WithBadge(q, b =>
		{
			bool up = false;
			do
			{
				int[] cost = BadgeCost("Cost", b.level, Tables.Int(Tables.Row("badge_info", "ID", b.id), "Rare"));
				if (b.level >= 10 || cost.Length < 2 || !q.P.Spend(cost[0], cost[1]))
					break;
				b.level++;
				up = true;
			}
			while (q.Int("onekey") == 1);
			return up;
		});
		r["/game/hero/upgradepropertybadge"] = q => WithBadge(q, b =>
		{
			// with materials (the badges fed to it): they are used up, their experience is none (SkillWrapper.GetBadgeExp)
			if (q.Has("material"))
			{
				int[] used = q.Ints("material");
				return q.P.Badges.RemoveAll(m => used.Contains(m.index) && m != b) > 0;
			}
			JsonObject row = Tables.Row("badge_info", "ID", b.id);
			int[] gold = Tables.Ints(row, "EvoGold");
			if (b.level < 10 || b.Break >= Tables.Int(row, "Breaklimit") || b.Break >= gold.Length || !q.P.Spend(Player.Coin, gold[b.Break]))
				return false;
			b.Break++;
			b.level = 0;
			return true;
		});
		r["/game/hero/propertybadgereset"] = q =>
		{
			List<Badge> melted = q.Ints("index").Select(i => q.P.Badge(i)).ToList();
			if (melted.Count == 0 || melted.Contains(null) || melted.Any(b => q.P.Heros.Any(h => h.Badge.Skip(1).Any(t => t.Contains(b.index)))))
				return Program.Err(1, "no such badge");
			foreach (Badge b in melted)
			{
				JsonObject row = Tables.Row("badge_info", "ID", b.id);
				q.P.Give(Player.Coin, Tables.Ints(row, "EvoGold").Take(b.Break).Sum());
				int[] back = BadgeCost("Costtotal", b.level + b.Break * 10, Tables.Int(row, "Rare"));
				if (back.Length >= 2)
					q.P.Give(back[0], back[1]);
				q.P.Badges.Remove(b);
			}
			return Program.Ok();
		};

		// combo skills (SkillBadges: id, Rare, Star from 0): unlocked once; a rank up spends the items of its
		// comboskill_cost_info row (the rank now), a star up those of comboskill_cost2_info (the star now); a reset
		// costs the row's diamonds and gives back the rank's ResetID items, or the last star's items
		r["/game/hero/unlockskillbadge"] = q =>
		{
			int id = q.Int("id");
			if (Tables.Row("combo_skill_info", "ID", id) == null || q.P.Combos.ContainsKey(id))
				return Program.Err(1, "no such combo skill");
			q.P.Combos[id] = new J { ["id"] = id, ["Rare"] = 0, ["Star"] = 0 };
			return Program.Ok();
		};
		r["/game/hero/upgradeskillbadge"] = q => WithCombo(q, c =>
		{
			JsonObject row = ComboCost("comboskill_cost_info", "Rare", (int)c["id"], (int)c["Rare"]);
			if (row == null || Tables.Int(row, "LvLimit") > q.P.Level || !q.P.SpendAll(Costs(row, "ItemID", "ItemNum")))
				return false;
			c["Rare"] = (int)c["Rare"] + 1;
			return true;
		});
		r["/game/hero/starupskillbadge"] = q => WithCombo(q, c =>
		{
			JsonObject row = ComboCost("comboskill_cost2_info", "Star", (int)c["id"], (int)c["Star"]);
			if (row == null || !q.P.SpendAll(Costs(row, "ItemID", "ItemNum")))
				return false;
			c["Star"] = (int)c["Star"] + 1;
			return true;
		});
		r["/game/hero/dismakeskill"] = q => WithCombo(q, c =>
		{
			JsonObject row = ComboCost("comboskill_cost_info", "Rare", (int)c["id"], (int)c["Rare"]);
			if ((int)c["Rare"] <= 0 || row == null || !q.P.Spend(Player.Diamond, Tables.Int(row, "Cost")))
				return false;
			q.P.GiveAll(Costs(row, "ResetID", "ResetNum"));
			c["Rare"] = 0;
			return true;
		});
		r["/game/hero/stardownskill"] = q => WithCombo(q, c =>
		{
			JsonObject row = ComboCost("comboskill_cost2_info", "Star", (int)c["id"], (int)c["Star"] - 1);
			if ((int)c["Star"] <= 0 || row == null || !q.P.Spend(Player.Diamond, Tables.Int(row, "Cost")))
				return false;
			q.P.GiveAll(Costs(row, "ItemID", "ItemNum"));
			c["Star"] = (int)c["Star"] - 1;
			return true;
		});

		// pets: called with the soul stones of hero_evo_cost (star 0), fed with items of PetExp for ten gold an
		// experience point, up to the main hero's level (pet_exp_info: the experience a level needs)
		r["/game/hero/petcall"] = q =>
		{
			int id = q.Int("id");
			JsonObject row = Tables.Row("pet_att_info", "ID", id);
			if (row == null || q.P.Pets.Any(p => p.id == id))
				return Program.Err(1, "no such pet");
			if (!q.P.Spend(Tables.Int(row, "SpiritID"), EvoCost(id, 0)))
				return Program.Err(1, "not enough soul stones");
			q.P.Give(id, 1);
			Pet pet = q.P.Pets.Last();
			// its first skill: the birth skill of its first star
			pet.Skill = Tables.Ints(row, "BirthSkill").Take(1).ToArray();
			pet.SkillLv = new[] { 1 };
			return Program.Ok();
		};
		r["/game/hero/petupgrade"] = q => WithPet(q, p =>
		{
			List<int[]> food = q.Objs("materials").Select(o => new[] { Tables.Int(o, "id"), Tables.Int(o, "count") }).Where(f => f[1] > 0).ToList();
			int exp = food.Sum(f => f[1] * Tables.Int(Tables.Row("item_info", "ID", f[0]), "PetExp"));
			if (food.Count == 0 || exp <= 0 || q.P.Count(Player.Coin) < exp * 10 || !q.P.SpendAll(food))
				return false;
			q.P.Spend(Player.Coin, exp * 10);
			p.exp += exp;
			for (int need; (need = PetExp(p.level)) > 0 && p.exp >= need && p.level < q.P.Level;)
			{
				p.exp -= need;
				p.level++;
			}
			if (p.level >= q.P.Level)
				p.exp = Math.Min(p.exp, PetExp(p.level));
			return true;
		});
		r["/game/hero/petstarupgrade"] = q => WithPet(q, p =>
		{
			if (!q.P.Spend(Tables.Int(Tables.Row("pet_att_info", "ID", p.id), "SpiritID"), EvoCost(p.id, p.Star)) || EvoCost(p.id, p.Star) <= 0)
				return false;
			p.Star++;
			return true;
		});
		// a pet's new name, for the 100 diamonds UI_ChangeSkillName asks
		r["/game/hero/setpetname"] = q => WithPet(q, p => { if (!q.P.Spend(Player.Diamond, 100)) return false; p.Name = q.Str("name"); return true; });
		// the pets of the lineup on battle (OnBattle 1, the one the client counts in power and in a fight), the others at rest;
		// the pets changed go back in ItemChange
		r["/game/hero/petonbattle"] = q =>
		{
			q.P.PetLineup = q.Ints("lineup");
			foreach (Pet p in q.P.Pets.Where(p => p.OnBattle != (q.P.PetLineup.Contains(p.index) ? 1 : 0)))
				q.P.Changed(p).OnBattle = 1 - p.OnBattle;
			return Program.Ok();
		};
		r["/game/hero/petchangeskill"] = q => WithPet(q, p => true);
		r["/game/hero/petgetnewskill"] = q => WithPet(q, p => true);
		r["/game/hero/petconfirm"] = q => WithPet(q, p => true);
		// culture (UI_PetPage): type 0 five pet foods, 1 with 10000 gold, 2 with 10 diamonds, ten times as many for combo
		// 1; each potential's draw, within 0 and its limit (PropertyBase + the player's level times PropertyRatio), waits
		// for confirmactive (Heroes)
		r["/game/hero/activepet"] = q =>
		{
			Pet p = q.P.Pet(q.Int("petindex"));
			int type = Math.Clamp(q.Int("type"), 0, 2), times = q.Int("combo") == 1 ? 10 : 1;
			int[][] cost = { new[] { PetFood, 5 }, new[] { PetFood, 5, Player.Coin, 10000 }, new[] { PetFood, 5, Player.Diamond, 10 } };
			if (p == null || !q.P.SpendAll(Enumerable.Range(0, cost[type].Length / 2).Select(i => new[] { cost[type][2 * i], cost[type][2 * i + 1] * times })))
				return Program.Err(1, "not enough");
			JsonObject row = Tables.Row("pet_att_info", "ID", p.id);
			q.P.ActiveIndex = p.index;
			q.P.ActiveInfo = p.PotentialPool.Select((v, i) => Math.Clamp(v + Enumerable.Range(0, times).Sum(_ => s_Random.Next(-1, 4 + type)), 0,
				Tables.Int(row, "PropertyBase" + (i + 1)) + q.P.Level * Tables.Int(row, "PropertyRatio" + (i + 1))) - v).ToArray();
			return Program.Ok(new J { ["ActiveInfo"] = q.P.ActiveInfo });
		};
	}

	static int EvoCost(int id, int star) => Tables.Int(Tables.Rows("hero_evo_cost").FirstOrDefault(r => Tables.Int(r, "ID") == id && Tables.Int(r, "Star") == star), "SpiritNum");
	static int PetExp(int level) => Tables.Int(Tables.Row("pet_exp_info", "Lv", level), "Exp");

	// a badge put on a hero's slot (index 0: the slot emptied), taken off wherever else it was worn; in type 0 the
	// index is a combo skill's id (UI_ComboChoose)
	static bool Wear(Player p, Hero h, int type, int pos, int index)
	{
		if (type < 0 || type >= h.Badge.Length || pos < 0 || pos >= h.Badge[type].Length)
			return false;
		if (type == 0)
		{
			if (index > 0 && !p.Combos.ContainsKey(index))
				return false;
			h.Badge[0][pos] = index;
			return true;
		}
		if (index > 0 && p.Badge(index) == null)
			return false;
		foreach (Hero other in p.Heros.Where(o => o.Badge.Skip(1).Any(t => index > 0 && t.Contains(index))))
		{
			for (int t = 1; t < other.Badge.Length; t++)
				other.Badge[t] = other.Badge[t].Select(i => i == index ? 0 : i).ToArray();
			p.Changed(other);
		}
		h.Badge[type][pos] = index;
		return true;
	}

	// badge_lvup_info's Cost or Costtotal of a level for a badge's rank (ranks 0, 1, 4, 8 and 13: columns 1 to 5)
	static int[] BadgeCost(string field, int level, int rare)
	{
		int column = Array.IndexOf(new[] { 0, 1, 4, 8, 13 }, rare) + 1;
		return column <= 0 ? new int[0] : Tables.Ints(Tables.Row("badge_lvup_info", "Lv", level), field + column);
	}

	static J WithHero(Req q, Func<Hero, bool> change)
	{
		Hero h = q.P.Hero(q.Int(q.Has("heroindex") ? "heroindex" : "index"));
		if (h == null)
			return Program.Err(1, "no such hero");
		if (!change(h))
			return Program.Err(1, "not allowed");
		q.P.Changed(h);
		return Program.Ok();
	}

	static J WithBadge(Req q, Func<Badge, bool> change)
	{
		Badge b = q.P.Badge(q.Int("index"));
		if (b == null)
			return Program.Err(1, "no such badge");
		if (!change(b))
			return Program.Err(1, "not enough");
		q.P.Changed(b);
		return Program.Ok();
	}

	static JsonObject ComboCost(string table, string field, int id, int value) => Tables.Rows(table).FirstOrDefault(r => Tables.Int(r, "ID") == id && Tables.Int(r, field) == value);

	// a row's item ids and counts as pairs, to the first id below 0
	static List<int[]> Costs(JsonObject row, string ids, string counts)
	{
		int[] id = Tables.Ints(row, ids), n = Tables.Ints(row, counts);
		return id.TakeWhile(i => i >= 0).Select((i, k) => new[] { i, k < n.Length ? n[k] : 0 }).ToList();
	}

	static J WithCombo(Req q, Func<J, bool> change)
	{
		if (!q.P.Combos.TryGetValue(q.Int("id"), out J c))
			return Program.Err(1, "no such combo skill");
		return change(c) ? Program.Ok() : Program.Err(1, "not enough");
	}

	static J WithPet(Req q, Func<Pet, bool> change)
	{
		Pet p = q.P.Pet(q.Int("petindex"));
		if (p == null)
			return Program.Err(1, "no such pet");
		if (!change(p))
			return Program.Err(1, "not enough");
		q.P.Changed(p);
		return Program.Ok(new J { ["Skill"] = p.Skill, ["LimitTime"] = 0, ["PetQueueSize"] = 0 });
	}
}
