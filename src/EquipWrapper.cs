/*
 * Static helpers that combine the player's equipment list with the static equipment tables to
 * answer UI questions. They find a piece by its index, list what a hero wears, compute stat values
 * and upgrade costs, build display strings, and decide whether a level-up, star-up, evolution or
 * gem slot is affordable. Lookups by index go through a cache in StaticData, which AddEquip keeps
 * in step with PlayerData.Equips. The stat helpers share GetBasePro and GetBaseProperty, which
 * always list Property1 before Property2, so name lists and value lists line up by position.
 */
using System.Collections.Generic;
using UnityEngine;

// The player's equipment (PlayerData.Equips, NTM_Equipment) and its table rows (tbl_Equip*).
public class EquipWrapper
{
	/// <summary>
	/// LV is the only operation IsHaveEquipCanLvUp checks for.
	/// </summary>
	public enum EquipOperateType
	{
		LV,
	}

	public static int PlayerEquipCount
	{
		get { return PlayerData.Equips.Count; }
	}

	public static tbl_EquipInfo FindEquipInfo(int id)
	{
		return GameData.FindEquipInfo(id);
	}

	/// <summary>
	/// Matches the piece's index field, not its list position. Returns null when nothing matches.
	/// </summary>
	public static NTM_Equipment GetPlayerEquipByIndex(int index)
	{
		// A cache hit returns at once. A miss scans the list and caches only a found piece, so an
		// unknown index is scanned every time.
		if (StaticData.s_EquipWrapperEquipMapIndex.ContainsKey(index))
			return StaticData.s_EquipWrapperEquipMapIndex[index];
		for (int i = 0; i < PlayerData.Equips.Count; i++)
		{
			if (PlayerData.Equips[i].index == index)
			{
				StaticData.s_EquipWrapperEquipMapIndex[index] = PlayerData.Equips[i];
				return PlayerData.Equips[i];
			}
		}
		return null;
	}

	public static void AddEquip(NTM_Equipment equip)
	{
		if (equip == null)
		{
			return;
		}
		bool found = false;
		// Every entry with the same index is replaced. The piece is appended only when none
		// matched.
		for (int i = 0; i < PlayerData.Equips.Count; i++)
		{
			if (PlayerData.Equips[i].index == equip.index)
			{
				PlayerData.Equips[i] = equip;
				found = true;
			}
		}
		if (!found)
		{
			PlayerData.Equips.Add(equip);
		}
		// The cache is overwritten as well, so later lookups of this index return the new object,
		// not the replaced one.
		StaticData.s_EquipWrapperEquipMapIndex[equip.index] = equip;
	}

	public static List<NTM_Equipment> GetHeroEquipsByID(int heroID)
	{
		List<NTM_Equipment> equips = new List<NTM_Equipment>();
		NTM_Hero hero = HeroWrapper.GetHeroByID(heroID);
		// A missing hero or a null slot array gives an empty list, never null. Slot indexes with
		// no owned piece are skipped.
		if (hero == null || hero.Equipids == null)
			return equips;
		for (int i = 0; i < hero.Equipids.Length; i++)
		{
			NTM_Equipment equip = GetPlayerEquipByIndex(hero.Equipids[i]);
			if (equip != null)
				equips.Add(equip);
		}
		return equips;
	}

	public static NTM_Equipment GetHeroEquipByType(int heroID, int type)
	{
		List<NTM_Equipment> equips = GetHeroEquipsByID(heroID);
		// Returns the first worn piece whose table Type equals type, in Equipids order. Pieces
		// without a table row are skipped.
		for (int i = 0; i < equips.Count; i++)
		{
			tbl_EquipInfo info = FindEquipInfo(equips[i].id);
			if (info != null && info.Type == type)
				return equips[i];
		}
		return null;
	}

	public static List<tbl_EquipInfo> GetEquipWeapons()
	{
		List<tbl_EquipInfo> weapons = new List<tbl_EquipInfo>();
		List<tbl_EquipInfo> list = GameData.GetEquipAll();
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].Type == (int)EquipType.Weapon)
				weapons.Add(list[i]);
		}
		return weapons;
	}

	public static tbl_EquipLvupCost GetEquipLvupData(int lv)
	{
		// Linear search of the level table. It returns null when no row has that Lv, and the cost
		// methods turn that into 0.
		List<tbl_EquipLvupCost> list = GameData.GetData<tbl_EquipLvupCost>();
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].Lv == lv)
				return list[i];
		}
		return null;
	}

	// The hero that wears the equipment at equipIndex (NTM_Hero.Equipids), or null.
	static NTM_Hero GetEquipOwner(int equipIndex)
	{
		for (int i = 0; i < HeroWrapper.Heros.Count; i++)
		{
			if (HeroWrapper.Heros[i].Equipids != null && System.Array.IndexOf(HeroWrapper.Heros[i].Equipids, equipIndex) >= 0)
				return HeroWrapper.Heros[i];
		}
		return null;
	}

	/// <summary>
	/// Picks one of four table columns by tier. Any tier outside 0..3 gives null, and the callers
	/// then return a cost of 0.
	/// </summary>
	static int[] ByTier(int tier, int[] t0, int[] t1, int[] t2, int[] t3)
	{
		switch (tier)
		{
			case 0: return t0;
			case 1: return t1;
			case 2: return t2;
			case 3: return t3;
		}
		return null;
	}

	static bool IsOrnament(tbl_EquipInfo info)
	{
		return info.Type == (int)EquipType.Ring || info.Type == (int)EquipType.Necklace;
	}

	// Level-up cost of level lv: the exp of tbl_EquipExpCost for rings and necklaces, otherwise the
	// coins of tbl_EquipLvupCost in the column of the wearer's Tier, at the equipment's slot (Type).
	public static int GetEquipLvUpCost(int lv, tbl_EquipInfo info, int heroID = 0)
	{
		if (IsOrnament(info))
		{
			List<tbl_EquipExpCost> list = GameData.GetData<tbl_EquipExpCost>();
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].Lv == lv)
					return info.Type == (int)EquipType.Ring ? list[i].Ring_Exp : list[i].Necklace_Exp;
			}
			return 0;
		}
		tbl_EquipLvupCost data = GetEquipLvupData(lv);
		if (data == null)
			return 0;
		// Example: a wearer of Tier 1 and a piece of Type 2 read data.Equip_Tier1[2]. A Type past
		// the end of the column gives 0.
		int[] cost = ByTier(HeroWrapper.FindHeroInfo(heroID).Tier, data.Equip_Tier0, data.Equip_Tier1, data.Equip_Tier2, data.Equip_Tier3);
		return cost != null && info.Type < cost.Length ? cost[info.Type] : 0;
	}

	// Coins to raise a skill of level lv, from the Skill_Tier column of the hero's tier at the skill slot.
	public static int GetSkillLvUpCost(int lv, int tier, int index)
	{
		tbl_EquipLvupCost data = GetEquipLvupData(lv);
		if (data == null)
			return 0;
		int[] cost = ByTier(tier, data.Skill_Tier0, data.Skill_Tier1, data.Skill_Tier2, data.Skill_Tier3);
		// A negative index, or one past the end of the column, gives 0, as a missing level row
		// does.
		return cost != null && index >= 0 && index < cost.Length ? cost[index] : 0;
	}

	// Base stat values (Property1, then Property2 when used): Base[star] + level * LvInc[star], as BattleHero counts them.
	static List<float> GetBasePro(tbl_EquipInfo info, int star, int level)
	{
		List<float> pros = new List<float>();
		// Stars past the table clamp to its last entry. With Base1 of length 3 and star 5, entry 2
		// is read; with Base1[2] = 100, LvInc1[2] = 5 and level 3 the value is 115. Base1's length
		// also bounds the index into Base2.
		star = Mathf.Min(star, info.Base1.Length - 1);
		// A property whose first entry is negative is left out of the list entirely, not given a
		// value of 0.
		if (info.Property1[0] >= 0)
			pros.Add(info.Base1[star] + level * info.LvInc1[star]);
		if (info.Property2[0] >= 0)
			pros.Add(info.Base2[star] + level * info.LvInc2[star]);
		return pros;
	}

	static List<int[]> GetBaseProperty(tbl_EquipInfo info)
	{
		List<int[]> props = new List<int[]>();
		if (info.Property1[0] >= 0)
			props.Add(info.Property1);
		if (info.Property2[0] >= 0)
			props.Add(info.Property2);
		return props;
	}

	public static List<string> GetEquipBaseProName(int equipIndex)
	{
		List<string> names = new List<string>();
		// Each name comes from the property's first entry, used as the attribute id.
		List<int[]> props = GetBaseProperty(FindEquipInfo(GetPlayerEquipByIndex(equipIndex).id));
		for (int i = 0; i < props.Count; i++)
			names.Add(GameData.GetAttrIndexInfoByID(props[i][0]).Name);
		return names;
	}

	public static List<string> GetEquipBaseProGrow(int equipIndex)
	{
		return GetEquipBaseProName(equipIndex);
	}

	public static List<float> GetEquipCurBasePro(int equipIndex)
	{
		NTM_Equipment equip = GetPlayerEquipByIndex(equipIndex);
		return GetBasePro(FindEquipInfo(equip.id), equip.Star, equip.level);
	}

	public static List<float> GetEquipLaterBasePro(int equipIndex)
	{
		// Stat values one level above the current level.
		return GetEquipAddExpLvUpPro(equipIndex, 1);
	}

	public static List<float> GetEquipAddExpLvUpPro(int equipIndex, int lv)
	{
		NTM_Equipment equip = GetPlayerEquipByIndex(equipIndex);
		// lv is added to the current level and the star stays the same. No level limit is applied
		// here.
		return GetBasePro(FindEquipInfo(equip.id), equip.Star, equip.level + lv);
	}

	public static List<float> GetEquipStarUpBasePro(int equipIndex)
	{
		NTM_Equipment equip = GetPlayerEquipByIndex(equipIndex);
		// Star + 1 may run past the table, in which case GetBasePro clamps it to the last star.
		return GetBasePro(FindEquipInfo(equip.id), equip.Star + 1, equip.level);
	}

	// Stats of the evolved equipment (EvoResult) at the same level and star.
	public static List<float> GetEquipRareUpLaterBasePro(int equipIndex)
	{
		NTM_Equipment equip = GetPlayerEquipByIndex(equipIndex);
		return GetBasePro(FindEquipInfo(FindEquipInfo(equip.id).EvoResult), equip.Star, equip.level);
	}

	// One line per base stat; rings and necklaces in percent units (the caller adds "%").
	public static List<string> GetEquipBaseDescription(int equipIndex)
	{
		tbl_EquipInfo info = FindEquipInfo(GetPlayerEquipByIndex(equipIndex).id);
		List<string> names = GetEquipBaseProName(equipIndex);
		List<float> pros = GetEquipCurBasePro(equipIndex);
		List<string> des = new List<string>();
		for (int i = 0; i < names.Count; i++)
			des.Add(names[i] + "+" + (IsOrnament(info) ? pros[i] / 100f : (int)pros[i]));
		return des;
	}

	// Gains of the last lvUpNum levels, for the floating texts after a level-up.
	public static List<string> GetEquipLvUpProDes(int equipIndex, int lvUpNum)
	{
		NTM_Equipment equip = GetPlayerEquipByIndex(equipIndex);
		tbl_EquipInfo info = FindEquipInfo(equip.id);
		List<string> names = GetEquipBaseProName(equipIndex);
		List<float> after = GetBasePro(info, equip.Star, equip.level);
		// The level before the gain is the current level minus lvUpNum.
		List<float> before = GetBasePro(info, equip.Star, equip.level - lvUpNum);
		List<string> des = new List<string>();
		for (int i = 0; i < names.Count; i++)
			des.Add(names[i] + "+" + (IsOrnament(info) ? (after[i] - before[i]) / 100f + "%" : ((int)after[i] - (int)before[i]).ToString()));
		return des;
	}

	public static List<string> GetEquipOneKeyLvUpProDes(int equipIndex, int lvUpNum)
	{
		return GetEquipLvUpProDes(equipIndex, lvUpNum);
	}

	// Sum of the base stats of all the given equipment, one line per stat; percent stats (Property[1] == 1) in hundredths.
	public static List<string> GetEquipAllDescriptionAndValu(int[] equipIds)
	{
		List<int> keys = new List<int>();
		Dictionary<int, float> values = new Dictionary<int, float>();
		for (int i = 0; i < equipIds.Length; i++)
		{
			NTM_Equipment equip = GetPlayerEquipByIndex(equipIds[i]);
			// Indexes with no owned piece are skipped.
			if (equip == null)
				continue;
			tbl_EquipInfo info = FindEquipInfo(equip.id);
			List<int[]> props = GetBaseProperty(info);
			List<float> pros = GetBasePro(info, equip.Star, equip.level);
			for (int j = 0; j < props.Count; j++)
			{
				// The key packs the attribute id with the percent flag: attribute 3 as a percent
				// gives 7, and as a flat value gives 6. The same attribute in both forms therefore
				// sums separately.
				int key = props[j][0] * 2 + (props[j][1] == 1 ? 1 : 0);
				if (!values.ContainsKey(key))
				{
					// keys keeps first-seen order, so lines come out in the order their attributes
					// first appear.
					keys.Add(key);
					values[key] = 0;
				}
				values[key] += pros[j];
			}
		}
		List<string> des = new List<string>();
		for (int i = 0; i < keys.Count; i++)
		{
			string name = GameData.GetAttrIndexInfoByID(keys[i] / 2).Name;
			// key / 2 recovers the attribute id and key % 2 the flag. Example: a percent sum of
			// 250 prints +2.5%.
			des.Add(name + "+" + (keys[i] % 2 == 1 ? values[keys[i]] / 100f + "%" : ((int)values[keys[i]]).ToString()));
		}
		return des;
	}

	// The equipment's relationship (tbl_FightTeamInfo) with the hero counts from its first star.
	public static bool GetEquipRelationshIsActive(int equipIndex, int heroID)
	{
		// Because of short-circuit evaluation, the table lookup runs only for pieces of star 1 or
		// more.
		return GetPlayerEquipByIndex(equipIndex).Star > 0 && GameData.GetFightTeamInfoByHeroIDendEquipIndex(heroID, equipIndex) != null;
	}

	// Awakening raises the four base stats (attr ids 0..3) of the potential pool, each shown times its PotentialRatio.
	static float[] GetPotentialRatios(tbl_EquipInfo info)
	{
		return new float[] { info.PotentialRatio1, info.PotentialRatio2, info.PotentialRatio3, info.PotentialRatio4 };
	}

	static int GetPotentialLimit(NTM_Equipment equip)
	{
		tbl_EquipInfo info = FindEquipInfo(equip.id);
		// Example: PotentialBase 100, PotentialPerLevel 10 and level 5 give 150. With a ratio of
		// 0.5, GetEquipArouseProLimit then shows 75.
		return info.PotentialBase + info.PotentialPerLevel * equip.level;
	}

	public static List<string> GetEquipArouseProName(int equipIndex)
	{
		List<string> names = new List<string>();
		// Attribute ids 0 to 3 in order, matching PotentialRatio1..4. equipIndex is not read.
		for (int i = 0; i < 4; i++)
			names.Add(GameData.GetAttrIndexInfoByID(i).Name);
		return names;
	}

	public static List<int> GetEquipArouseProLimit(int equipIndex)
	{
		NTM_Equipment equip = GetPlayerEquipByIndex(equipIndex);
		float[] ratios = GetPotentialRatios(FindEquipInfo(equip.id));
		List<int> limits = new List<int>();
		for (int i = 0; i < ratios.Length; i++)
			limits.Add((int)(GetPotentialLimit(equip) * ratios[i]));
		return limits;
	}

	public static bool IsEquipArouseToProLimit(int equipIndex)
	{
		NTM_Equipment equip = GetPlayerEquipByIndex(equipIndex);
		// A missing pool counts as four zeros. Every entry must reach the unscaled value of
		// GetPotentialLimit for the result to be true.
		int[] pool = equip.PotentialPool ?? new int[4];
		for (int i = 0; i < pool.Length; i++)
		{
			if (pool[i] < GetPotentialLimit(equip))
				return false;
		}
		return true;
	}

	// Materials of the next star (StarCost1..5 as id/count pairs): the hero's tbl_EquipStarCost row, else the equipment's own.
	public static List<int> GetEquipStarUpCost(int equipIndex, int heroID)
	{
		NTM_Equipment equip = GetPlayerEquipByIndex(equipIndex);
		tbl_EquipInfo info = FindEquipInfo(equip.id);
		tbl_EquipStarCost row = GameData.GetEquipStarCost(heroID, info.Type);
		int[][] costs = row != null ? new int[][] { row.StarCost1, row.StarCost2, row.StarCost3, row.StarCost4, row.StarCost5 }
			: new int[][] { info.StarCost1, info.StarCost2, info.StarCost3, info.StarCost4, info.StarCost5 };
		// costs[Star] is the cost of going from Star to Star + 1. From star 5 upward the list is
		// empty.
		return equip.Star < costs.Length ? new List<int>(costs[equip.Star]) : new List<int>();
	}

	public static List<int> GetEquipStarDownCost(int equipIndex, int heroID)
	{
		tbl_EquipInfo info = FindEquipInfo(GetPlayerEquipByIndex(equipIndex).id);
		return new List<int>(GameData.GetEquipStarCost(heroID, info.Type).LowerStar);
	}

	static bool HasCostItems(List<int> cost)
	{
		// cost holds id, count pairs. The scan stops at the first negative id or when no full pair
		// remains, so [101, 3, -1, 0] checks only for 3 of item 101, and an empty list passes.
		for (int i = 0; i + 1 < cost.Count && cost[i] >= 0; i += 2)
		{
			if (ItemWrapper.GetItemCount(cost[i]) < cost[i + 1])
				return false;
		}
		return true;
	}

	public static bool IsEquipStarUp(int equipIndex)
	{
		NTM_Equipment equip = GetPlayerEquipByIndex(equipIndex);
		NTM_Hero owner = GetEquipOwner(equipIndex);
		// Only a worn piece below star 5 can star up, and its cost is looked up with the wearer's
		// id.
		if (equip == null || owner == null || equip.Star >= 5)
			return false;
		return HasCostItems(GetEquipStarUpCost(equipIndex, owner.id));
	}

	public static bool IsHasEquipStarUp(int heroID)
	{
		List<NTM_Equipment> equips = GetHeroEquipsByID(heroID);
		for (int i = 0; i < equips.Count; i++)
		{
			if (IsEquipStarUp(equips[i].index))
				return true;
		}
		return false;
	}

	public static bool IsHaveEquipCanForgeByType(EquipType type)
	{
		for (int i = 0; i < PlayerData.Equips.Count; i++)
		{
			// Scans every owned piece, worn or not; IsEquipStarUp rejects the unworn ones.
			if (FindEquipInfo(PlayerData.Equips[i].id).Type == (int)type && IsEquipStarUp(PlayerData.Equips[i].index))
				return true;
		}
		return false;
	}

	// A worn piece of that type whose gem slot is still closed (Slot < 0) and the jade to open it (UI_EquipGem's cost of 50).
	public static bool IsEquipTypeCanOpenSlot(int type)
	{
		for (int i = 0; i < PlayerData.Equips.Count; i++)
		{
			NTM_Equipment equip = PlayerData.Equips[i];
			// The owner scan runs only for pieces with a closed slot of the right type, because of
			// short-circuit evaluation.
			if (equip.Slot < 0 && FindEquipInfo(equip.id).Type == type && GetEquipOwner(equip.index) != null && PlayerData.Jade >= 50)
				return true;
		}
		return false;
	}

	// Coin level-up (not rings and necklaces) below the level limit with the coins for it.
	public static bool IsEquipLvup(int equipIndex)
	{
		NTM_Equipment equip = GetPlayerEquipByIndex(equipIndex);
		NTM_Hero owner = GetEquipOwner(equipIndex);
		if (equip == null || owner == null)
			return false;
		tbl_EquipInfo info = FindEquipInfo(equip.id);
		// The cost is that of the current level, in coins, at the wearer's tier.
		return !IsOrnament(info) && equip.level < info.LvLimit && PlayerData.Coin >= GetEquipLvUpCost(equip.level, info, owner.id);
	}

	public static bool IsHaveEquipCanLvUp(int heroID, int searchType)
	{
		List<NTM_Equipment> equips = GetHeroEquipsByID(heroID);
		for (int i = 0; i < equips.Count; i++)
		{
			// Any other searchType never matches, so the result is false.
			if (searchType == (int)EquipOperateType.LV && IsEquipLvup(equips[i].index))
				return true;
		}
		return false;
	}

	// Exp level-up of a ring or necklace: below the level limit and holding one of its five exp items.
	static bool IsOrnamentLvUp(int equipIndex, EquipType type, int firstExpItem)
	{
		NTM_Equipment equip = GetPlayerEquipByIndex(equipIndex);
		if (equip == null)
			return false;
		tbl_EquipInfo info = FindEquipInfo(equip.id);
		if (info.Type != (int)type || equip.level >= info.LvLimit)
			return false;
		// Checks item ids firstExpItem through firstExpItem + 4. One item of any of them is
		// enough.
		for (int i = 0; i < 5; i++)
		{
			if (ItemWrapper.GetItemCount(firstExpItem + i) > 0)
				return true;
		}
		return false;
	}

	public static bool IsHaveEquipRingLvUp(int equipIndex)
	{
		return IsOrnamentLvUp(equipIndex, EquipType.Ring, 56201);
	}

	public static bool IsEquipNecklaceLvUp(int equipIndex)
	{
		return IsOrnamentLvUp(equipIndex, EquipType.Necklace, 56206);
	}

	public static bool IsHaveRingLvUp(int heroID)
	{
		NTM_Equipment ring = GetHeroEquipByType(heroID, (int)EquipType.Ring);
		return ring != null && IsHaveEquipRingLvUp(ring.index);
	}

	public static bool IsNecklaceLvUp(int heroID)
	{
		NTM_Equipment necklace = GetHeroEquipByType(heroID, (int)EquipType.Necklace);
		return necklace != null && IsEquipNecklaceLvUp(necklace.index);
	}

	// Evolution: at the level limit with an EvoResult, the player level of AdvancedLimit, the coins (EvoGold[1]) and the EvoCost items.
	public static bool EquipIsEvoUp(int equipIndex)
	{
		NTM_Equipment equip = GetPlayerEquipByIndex(equipIndex);
		if (equip == null)
			return false;
		tbl_EquipInfo info = FindEquipInfo(equip.id);
		// All four gates must pass before the items are counted. EvoGold[1] is the coin amount
		// compared.
		if (equip.level < info.LvLimit || info.EvoResult < 0 || PlayerData.GetPlayerLv() < info.AdvancedLimit || PlayerData.Coin < info.EvoGold[1])
			return false;
		// EvoCost uses the same id, count pair layout as the star costs.
		return HasCostItems(new List<int>(info.EvoCost));
	}
}
