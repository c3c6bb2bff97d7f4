// Stand-in for the game's server: heroes (recruit, rank, star, skills, food, formation), equipment (equip, level,
// forge, star, sell, arouse, gems) and cannons. Each change goes back
// as the changed hero, equipment... in the reply's ItemChange.Unique; costs are taken from the game's tables where
// they name them (hero_info/hero_evo_cost, recipe_info, equip_info, equip_lvup_cost).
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
		r["/game/hero/starupgrade"] = q => WithHero(q, h =>
		{
			if (h != q.P.Main && !q.P.Spend(Spirit(h.id), EvoCost(h.id, h.Star)))
				return false;
			h.Star++;
			return true;
		});
		r["/game/hero/heroupgrade"] = q => WithHero(q, h => { h.Rare++; h.Food = 0; return true; });
		r["/game/hero/eatfood"] = q => WithHero(q, h => { h.Food |= 1 << q.Int("position"); return true; });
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
		r["/game/hero/skillupgrade"] = q =>
		{
			Hero h = q.P.Hero(q.Int("heroindex"));
			int i = q.Int("skillindex");
			if (h == null || i < 0 || i >= h.SkillLevel.Length)
				return Program.Err(1, "no such skill");
			h.SkillLevel[i]++;
			q.P.SkillPoint = Math.Max(0, q.P.SkillPoint - 1);
			q.P.SkillPointTime = Program.Now;
			return Program.Ok(new J { ["SkillPoint"] = q.P.SkillPoint, ["LastSkillPointUpdate"] = q.P.SkillPointTime });
		};
		r["/game/hero/setskillname"] = q => WithHero(q, h => { h.SkillName = q.Str("skillname"); return true; });
		r["/game/hero/setskillnameex"] = q => { q.P.Main.SkillNameEx = q.Str("skillname"); q.P.Changed(q.P.Main); return Program.Ok(); };
		r["/game/hero/superskillupgrade"] = q => { q.P.Main.SuperClass++; q.P.Changed(q.P.Main); return Program.Ok(); };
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
		r["/game/hero/equiplvup"] = q => WithEquip(q, e => LevelUp(q.P, e));
		r["/game/hero/heroequiplvup"] = q => WithHero(q, h => h.Equipids.Where(i => i > 0).Select(i => q.P.Equip(i)).Where(e => e != null).ToList().Select(e => LevelUp(q.P, e)).ToList().Any(ok => ok));
		r["/game/hero/equipaddexp"] = q => WithEquip(q, e =>
		{
			int[] used = q.Ints("material");
			q.P.Equips.RemoveAll(m => used.Contains(m.index) && m != e);
			e.level += used.Length;
			return true;
		});
		r["/game/hero/equipevo"] = q => WithEquip(q, e =>
		{
			JsonObject row = Tables.Row("equip_info", "ID", e.id);
			int[] cost = Tables.Ints(row, "EvoCost");
			if (Tables.Int(row, "EvoResult") <= 0 || !q.P.SpendAll(Pairs(cost).Append(new[] { Player.Coin, Tables.Ints(row, "EvoGold").FirstOrDefault() })))
				return false;
			e.id = Tables.Int(row, "EvoResult");
			return true;
		});
		r["/game/hero/equipstarupgrade"] = q => WithEquip(q, e =>
		{
			if (e.Star >= 5 || !q.P.SpendAll(Pairs(Tables.Ints(Tables.Row("equip_info", "ID", e.id), "StarCost" + (e.Star + 1)))))
				return false;
			e.Star++;
			return true;
		});
		r["/game/hero/equipstardown"] = q => WithEquip(q, e => { if (e.Star <= 0) return false; e.Star--; return true; });
		r["/game/hero/sellequip"] = q => { q.P.Equips.RemoveAll(e => e.index == q.Int("equipindex")); return Program.Ok(); };
		r["/game/hero/equipreset"] = q => Program.Ok();
		r["/game/hero/activeequip"] = q => Program.Ok(new J { ["ActiveInfo"] = new int[4] });
		r["/game/hero/confirmactive"] = q => Program.Ok(new J { ["ActiveInfo"] = new int[4] });
		r["/game/hero/openslot"] = q => WithEquip(q, e => { e.Slot++; return true; }, "index");
		r["/game/hero/gemon"] = q => Program.Ok();
		r["/game/hero/gemoff"] = q => Program.Ok();
		r["/game/hero/gemcompose"] = q => Program.Ok();
		r["/game/hero/gemcomposeequip"] = q => Program.Ok();

		// cannons
		r["/game/hero/activecannon"] = q => NewCannon(q);
		r["/game/hero/unlockcannon"] = q => NewCannon(q);
		r["/game/hero/cannonupgrade"] = q => WithCannon(q, c => c.Rare++);
		r["/game/hero/cannonstarup"] = q => WithCannon(q, c => c.Star++);
		r["/game/hero/cannonlvup"] = q => WithCannon(q, c => c.level++);
	}

	static int Spirit(int id, string table = "hero_info") => Tables.Int(Tables.Row(table, "ID", id), "SpiritID");
	static int EvoCost(int id, int star) => Tables.Int(Tables.Rows("hero_evo_cost").FirstOrDefault(r => Tables.Int(r, "ID") == id && Tables.Int(r, "Star") == star), "SpiritNum");
	static IEnumerable<int[]> Pairs(int[] a) => Enumerable.Range(0, a.Length / 2).Select(i => new[] { a[2 * i], a[2 * i + 1] });

	static bool LevelUp(Player p, Equip e)
	{
		if (!p.Spend(Player.Coin, Tables.Int(Tables.Row("equip_lvup_cost", "Lv", e.level), "Cost")))
			return false;
		e.level++;
		p.Changed(e);
		return true;
	}

	static J Done(bool ok) => ok ? Program.Ok(new J { ["Critical"] = 0 }) : Program.Err(1, "not enough");

	static J WithHero(Req q, Func<Hero, bool> change)
	{
		Hero h = q.P.Hero(q.Int(q.Has("heroindex") ? "heroindex" : "index"));
		if (h == null)
			return Program.Err(1, "no such hero");
		bool ok = change(h);
		if (ok)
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

	static J WithCannon(Req q, Action<Hero> change)
	{
		Hero c = q.P.Cannon(q.Int("index"));
		if (c == null)
			return Program.Err(1, "no such cannon");
		change(c);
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
