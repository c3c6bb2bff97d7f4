/*
 * Static helpers that turn hero, skill, badge, pet and combo-skill table rows into lists, levels
 * and display strings, and that change the player's data held in PlayerData and the NTM_ records.
 * Skill lookups start from a hero's tbl_HeroInfo row, whose Skill0..Skill7 arrays hold the skill
 * ID in element 0. GetHeroSkillArrayIndex maps a skill ID back to the slot whose entry in the
 * hero's SkillLevel array is read or raised. Badges are stored once in PlayerData.Badges, and each
 * hero's Badge jagged array refers to them by their index field, so the equip, lookup and bag code
 * all join on that field. Description builders split table text around effect IDs and fill in
 * values computed from effect parameters, level and skill power.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// Holds only static members, so the rename maps and the badge level-up value are shared by every
/// caller.
/// </summary>
public class SkillWrapper
{
    /// <summary>
    /// Holds the level difference recorded by the last AddBadge call that replaced a stored badge,
    /// and is read and written through BadgeisLevelUp. It keeps its old value when AddBadge appends
    /// a new badge instead.
    /// </summary>
    public static int m_ifLevelUp = 0;

    /// <summary>
    /// Selects which rename map GetSkillNameChange consults.
    /// </summary>
    public enum SkillNameChangeType
    {
        Player = 1,
        Enemy = 2,
    }

    /// <summary>
    /// Both maps are keyed by hero ID, and an entry overrides the table skill name in
    /// GetSkillNameChange for any skill asked about with that hero.
    /// </summary>
    public static Dictionary<int, string> m_PlayerSkillNameChangeList = new Dictionary<int, string>();
    public static Dictionary<int, string> m_EnemySkillNameChangeList = new Dictionary<int, string>();

    /// <summary>
    /// Hero level needed before GetBadgeIndexByHeroIdAndPos reveals a badge position. Position 2
    /// needs level 50, for example. The array has four entries, so pos must be 0 to 3.
    /// </summary>
    public static int[] UnlockLv = new int[] { 38, 45, 50, 60 };

    /// <summary>
    /// Builds the hero's displayed skill list in slot order and skips any slot whose ID (element 0)
    /// is -1. Skill4 and Skill5 are never included. A hero row with a null Skill0 logs an error and
    /// yields an empty list.
    /// </summary>
    public static List<int[]> GetHeroSkills(int heroID)
    {
        tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(heroID);
        List<int[]> result = new List<int[]>();
        if (heroInfo.Skill0 == null)
        {
            Debug.LogError("search hero: " + heroID + " failed");
            return result;
        }

        if (heroInfo.Skill0[0] != -1)
        {
            result.Add(heroInfo.Skill0);
        }

        // If the hero is in a fight team of Type 5 and has a SkillMax entry, the list is cleared
        // and SkillMax takes the place of Skill0 at index 0. Only the first Type 5 team found is
        // considered.
        List<tbl_FightTeamInfo> fightTeamList = HeroWrapper.CheckCombine(heroID);
        for (int i = 0; i < fightTeamList.Count; i++)
        {
            if (fightTeamList[i].Type == 5)
            {
                if (heroInfo.SkillMax[0] == -1)
                {
                }
                else
                {
                    result.Clear();
                    result.Add(heroInfo.SkillMax);
                }

                break;
            }
        }

        // Skill1 to Skill3 are appended after the first entry and must be non-null, unlike Skill6
        // and Skill7 below.
        if (heroInfo.Skill1[0] != -1)
        {
            result.Add(heroInfo.Skill1);
        }

        if (heroInfo.Skill2[0] != -1)
        {
            result.Add(heroInfo.Skill2);
        }

        if (heroInfo.Skill3[0] != -1)
        {
            result.Add(heroInfo.Skill3);
        }

        // Skill6 is optional: it may be null, and it counts only when its ID is zero or above.
        if (heroInfo.Skill6 != null && heroInfo.Skill6[0] > -1)
        {
            result.Add(heroInfo.Skill6);

            // For a Type 5 team member whose SkillMax is unset, index 3 is overwritten with
            // Skill3B. Index 3 is the fourth entry added, which is Skill3 when none of the earlier
            // slots was skipped.
            List<tbl_FightTeamInfo> fightTeamList0 = HeroWrapper.CheckCombine(heroID);
            for (int i = 0; i < fightTeamList.Count; i++)
            {
                if (fightTeamList0[i].Type == 5)
                {
                    if (heroInfo.SkillMax[0] == -1)
                    {
                        result[3] = heroInfo.Skill3B;
                    }

                    break;
                }
            }
        }

        // Skill7 follows the same optional rule as Skill6 and always ends the list when present.
        if (heroInfo.Skill7 != null && heroInfo.Skill7[0] > -1)
        {
            result.Add(heroInfo.Skill7);
        }

        return result;
    }

    /// <summary>
    /// Returns all eight skill arrays in slot order 0 to 7 without filtering, so a position in the
    /// result equals the slot index used by GetHeroSkillArrayIndex. The Skill6 and Skill7 entries
    /// may be null.
    /// </summary>
    public static List<int[]> GetHeroSkills2(int heroID)
    {
        tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(heroID);
        List<int[]> result = new List<int[]>();
        if (heroInfo.Skill0 == null)
        {
            Debug.LogError("search hero: " + heroID + " failed");
            return result;
        }

        result.Add(heroInfo.Skill0);
        result.Add(heroInfo.Skill1);
        result.Add(heroInfo.Skill2);
        result.Add(heroInfo.Skill3);
        result.Add(heroInfo.Skill4);
        result.Add(heroInfo.Skill5);
        result.Add(heroInfo.Skill6);
        result.Add(heroInfo.Skill7);
        return result;
    }

    /// <summary>
    /// Builds the same unfiltered eight-slot list as GetHeroSkills2 from the hero's table row.
    /// </summary>
    public static List<int[]> GetCannonSkills(int heroID)
    {
        tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(heroID);
        List<int[]> result = new List<int[]>();
        if (heroInfo.Skill0 == null)
        {
            Debug.LogError("search hero:" + heroID + "failed");
            return result;
        }

        result.Add(heroInfo.Skill0);
        result.Add(heroInfo.Skill1);
        result.Add(heroInfo.Skill2);
        result.Add(heroInfo.Skill3);
        result.Add(heroInfo.Skill4);
        result.Add(heroInfo.Skill5);
        result.Add(heroInfo.Skill6);
        result.Add(heroInfo.Skill7);
        return result;
    }

    /// <summary>
    /// Reads the hero's stored level for the slot holding skillID, and reports level 1 for a skill
    /// that is in no slot. A stored 0 in slot 2 or 3 is raised to 1 and written back when the
    /// hero's Rare or Star meets that slot's condition; otherwise 0 is returned.
    /// </summary>
    public static int GetHeroSkillLevel(int heroID, int skillID)
    {
        NTM_Hero hero = HeroWrapper.GetHeroByID(heroID);
        int index = GetHeroSkillArrayIndex(heroID, skillID);
        if (index == -1)
        {
            return 1;
        }

        // SkillLevel is indexed by slot, so Skill3B, which maps to slot 3, shares Skill3's level.
        int level = hero.SkillLevel[index];
        if (0 == level)
        {
            if (2 == index)
            {
                // Slot 2 unlocks when Rare is 1 or Star is 3, and slot 3 when Rare is 3 or Star is
                // 4. For example, a Star 4 hero with 0 stored in slot 3 gets 1 written and
                // returned.
                if (1 == hero.Rare || 3 == hero.Star)
                {
                    hero.SkillLevel[index] = 1;
                    // The self-assignment follows the in-place element write. Keep the two
                    // together wherever SkillLevel elements change, as HeroSkillLevelUp also does.
                    hero.SkillLevel = hero.SkillLevel;
                }
            }
            else if (3 == index)
            {
                if (3 == hero.Rare || 4 == hero.Star)
                {
                    hero.SkillLevel[index] = 1;
                    hero.SkillLevel = hero.SkillLevel;
                }
            }

            // Returns the value after any raise, which is still 0 for other slots or when the
            // condition is not met.
            return hero.SkillLevel[index];
        }
        return level;
    }

    /// <summary>
    /// Charges the level-up cost and raises the slot's stored level by one. It returns false, and
    /// changes nothing, when PlayerData.Coin is below the cost.
    /// </summary>
    public static bool HeroSkillLevelUp(int heroID, int skillID)
    {
        // Two skill IDs are replaced by other IDs before any lookup, so the slot, the SkillPower
        // and the current level all come from the replacement ID.
        if (skillID == 20060)
        {
            skillID = 70001;
        }
        else if (skillID == 20076)
        {
            skillID = 70003;
        }

        NTM_Hero hero = HeroWrapper.GetHeroByID(heroID);
        int index = GetHeroSkillArrayIndex(heroID, skillID);
        int skillPower = GameData.FindSkillInfo(skillID).SkillPower;
        int heroTier = HeroWrapper.FindHeroInfo(heroID).Tier;
        // The cost depends on the current level plus the skill's SkillPower, the hero's Tier and
        // the slot index, which is -1 when the skill is in no slot (the level then reads as 1).
        int coinCost = EquipWrapper.GetSkillLvUpCost(GetHeroSkillLevel(heroID, skillID) + skillPower, heroTier, index);
        if (PlayerData.Coin < coinCost)
        {
            return false;
        }

        // The charge is made by passing a negative amount to AddItem before the level changes.
        // When the skill matches no slot, the charge is still made and true is returned, but no
        // level is raised.
        ItemWrapper.AddItem(50002, -coinCost);
        if (index != -1)
        {
            hero.SkillLevel[index]++;
            hero.SkillLevel = hero.SkillLevel;
        }

        return true;
    }

    /// <summary>
    /// Compares element 0 of Skill0 to Skill7 in order and returns the first slot that matches.
    /// Skill3B is checked last and maps to slot 3. Skill0 to Skill5 and Skill3B must be non-null,
    /// while Skill6 and Skill7 may be null.
    /// </summary>
    private static int GetHeroSkillArrayIndex(int heroID, int skillID)
    {
        tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(heroID);
        if (heroInfo.Skill0[0] == skillID)
        {
            return 0;
        }
        else if (heroInfo.Skill1[0] == skillID)
        {
            return 1;
        }
        else if (heroInfo.Skill2[0] == skillID)
        {
            return 2;
        }
        else if (heroInfo.Skill3[0] == skillID)
        {
            return 3;
        }
        else if (heroInfo.Skill4[0] == skillID)
        {
            return 4;
        }
        else if (heroInfo.Skill5[0] == skillID)
        {
            return 5;
        }
        else if (heroInfo.Skill6 != null && heroInfo.Skill6[0] == skillID)
        {
            return 6;
        }
        else if (heroInfo.Skill7 != null && heroInfo.Skill7[0] == skillID)
        {
            return 7;
        }
        else if (heroInfo.Skill3B[0] == skillID)
        {
            return 3;
        }

        // No match returns -1.
        return -1;
    }

    public static tbl_SkillInfo FindSkillInfo(int skillID)
    {
        return GameData.FindSkillInfo(skillID);
    }

    public static int BadgeisLevelUp
    {
        get { return m_ifLevelUp; }
        set { m_ifLevelUp = value; }
    }

    /// <summary>
    /// Merges a badge into PlayerData.Badges by its index field. A stored badge with the same index
    /// is replaced and the level difference is recorded in m_ifLevelUp; otherwise the badge is
    /// appended. A null badge is ignored.
    /// </summary>
    public static void AddBadge(NTM_Badge badge)
    {
        if (badge == null)
        {
            return;
        }

        bool isExited = false;
        // The loop does not stop at the first match, so every stored badge sharing the index is
        // replaced, and m_ifLevelUp ends with the difference against the last of them. Stored
        // level 3 and incoming level 5 give 2, for example.
        for (int i = 0; i < PlayerData.Badges.Count; i++)
        {
            if (PlayerData.Badges[i].index == badge.index)
            {
                m_ifLevelUp = badge.level - PlayerData.Badges[i].level;
                Debug.Log("badge lv up：" + m_ifLevelUp);
                PlayerData.Badges[i] = badge;
                isExited = true;
            }
        }

        if (!isExited)
        {
            PlayerData.Badges.Add(badge);
        }
    }

    /// <summary>
    /// List.Remove matches with the element type's Equals, which for a type without an override
    /// means the same object, not the same index.
    /// </summary>
    public static void RemoveBadge(NTM_Badge badge)
    {
        PlayerData.Badges.Remove(badge);
    }

    public static int GetBadgeExp(NTM_Badge badge)
    {
        tbl_BadgeInfo BadgeInfo = GameData.GetBadgeInfoByID(badge.id);
        return 0;
    }

    /// <summary>
    /// Searches PlayerData.Badges linearly by the badge's index field, not by list position, and
    /// returns null when no badge matches. Heroes' Badge arrays store these index values.
    /// </summary>
    public static NTM_Badge GetBadgeByIndex(int index)
    {
        List<NTM_Badge> badges = PlayerData.Badges;
        for (int i = 0; i < badges.Count; i++)
        {
            if (badges[i].index == index)
            {
                return badges[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Flattens the hero's badge groups from 1 upward into one list of badge objects. Group 0 is
    /// skipped and null groups are ignored. Returns null when the hero is unknown.
    /// </summary>
    public static List<NTM_Badge> GetHeroBadgesByID(int heroID)
    {
        NTM_Hero hero = HeroWrapper.GetHeroByID(heroID);
        if (hero == null)
        {
            return null;
        }

        List<NTM_Badge> badges = new List<NTM_Badge>();
        for (int i = 1; i < hero.Badge.Length; i++)
        {
            if (hero.Badge[i] == null)
            {
                continue;
            }

            for (int j = 0; j < hero.Badge[i].Length; j++)
            {
                // Each stored index is resolved without filtering, so positions holding 0, which
                // setHeroUnequip writes for an empty slot, add null entries to the list.
                badges.Add(GetBadgeByIndex(hero.Badge[i][j]));
            }
        }
        return badges;
    }

	/// <summary>
	/// Resolves badges like GetHeroBadgesByID but keeps them grouped: hero group i lands in row
	/// i-1. The result has three rows, so hero.Badge may hold at most four groups, and the rows for
	/// null groups stay null.
	/// </summary>
	public static NTM_Badge[][] GetHeroBadgesArryByID(int heroID)
    {

        NTM_Hero hero = HeroWrapper.GetHeroByID(heroID);
        if (hero == null)
        {
            return null;
        }

		NTM_Badge[][] badges = new NTM_Badge[3][];
        for (int i = 1; i < hero.Badge.Length; i++)
        {
            if (hero.Badge[i] == null)
            {
                continue;
            }

			List<NTM_Badge> badgeList = new List<NTM_Badge>();

            for (int j = 0; j < hero.Badge[i].Length; j++)
            {
				badgeList.Add(GetBadgeByIndex(hero.Badge[i][j]));
            }
			badges[i-1] = badgeList.ToArray();
        }
        return badges;
    }

    /// <summary>
    /// Resolves one group of the hero's badges position by position, and positions holding 0 or
    /// less become null. Returns null when the hero is unknown or that group was never allocated.
    /// </summary>
    public static NTM_Badge[] GetHeroBadgesByID(int heroID, int index)
    {
        NTM_Hero hero = HeroWrapper.GetHeroByID(heroID);
        if (hero == null)
        {
            return null;
        }

        NTM_Badge[] badges = null;
        if (hero.Badge[index] != null)
        {
            badges = new NTM_Badge[hero.Badge[index].Length];
            for (int j = 0; j < hero.Badge[index].Length; j++)
            {
                if (hero.Badge[index][j] > 0)
                {
                    badges[j] = GetBadgeByIndex(hero.Badge[index][j]);
                }
                else
                {
                    badges[j] = null;
                }
            }
        }

        return badges;
    }

    /// <summary>
    /// Collects one look ID for each badge type the set requires and stops at the first negative
    /// type, which ends the requirement list. The look ID is element 2 of the array
    /// FindBadgeLookIDByType returns, whatever isActive is.
    /// </summary>
    public static List<int> GetUpanishadsBadgeLookIDs(tbl_BadgeUpanishadsInfo info, bool isActive)
    {
        List<int> ret = new List<int>();

        for (int i = 0; i < info.BadgeType.Length; i++)
        {
            if (info.BadgeType[i] >= 0)
            {
                int[] lookIDs = GameData.FindBadgeLookIDByType(info.BadgeType[i]);
                if (isActive)
                {
                    ret.Add(lookIDs[2]);
                }
                else
                {
                    ret.Add(lookIDs[2]);
                }
            }
            else
            {
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// Computes the badge's two attribute values as Base + LVInc × (level + 10 × break) + BreakInc
    /// × break, so each break counts as ten extra levels plus one break bonus. For example, Base1
    /// 100, LVInc1 5, BreakInc1 20, level 3 and break 1 give 100 + 5 × 13 + 20 = 185.
    /// </summary>
    public static float[] GetBadgeAttrByIDLvBreak(int ID, int level, int Breake)
    {
        tbl_BadgeInfo info = GameData.GetBadgeInfoByID(ID);	
		float att1 = info.Base1+ info.LVInc1* (level +Breake*10)  + info.BreakInc1*Breake;
        float att2 = info.Base2 + info.LVInc2 * (level + Breake * 10) + info.BreakInc2 * Breake;

        return new float[] { att1, att2 };
    }


    /// <summary>
    /// Loads the set rows listed in the hero's UpanishadsID in order and stops at the first ID of 0
    /// or less. That order is the priority GetHeroActiveUnpanishads uses to pick a set.
    /// </summary>
    public static List<tbl_BadgeUpanishadsInfo> GetHeroUpanishadsList(int HeroID) 
    {
        List<tbl_BadgeUpanishadsInfo> HeroUpanishads = new List<tbl_BadgeUpanishadsInfo>();
        tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(HeroID);
        for (int i = 0; i < heroInfo.UpanishadsID.Length; i++)
        {
            if (heroInfo.UpanishadsID[i] > 0)
            {
                tbl_BadgeUpanishadsInfo UpanishadsInfo = GameData.GetUpanishadsInfo(heroInfo.UpanishadsID[i]);
                HeroUpanishads.Add(UpanishadsInfo);
            }
            else
            {
                break;
            }
        }
        return HeroUpanishads;
    }


    /// <summary>
    /// Finds the first set whose required badge types match heroBadge position by position, stores
    /// it in ActiveUpanishads and returns the lowest badge Rare seen. Returns 99 when heroBadge is
    /// null or no badge was compared. ActiveUpanishads is left untouched when no set matches.
    /// </summary>
    public static int GetHeroActiveUnpanishads(int[] heroBadge, List<tbl_BadgeUpanishadsInfo> HeroUpanishads,ref tbl_BadgeUpanishadsInfo ActiveUpanishads)
    {
        if (heroBadge == null)
        {
            return 99;
        }
        // The minimum is not reset between sets, so badges checked in earlier sets that failed
        // also count. For example, required types [2, 5, -1] against badges of type 2 (rare 4) and
        // type 5 (rare 1) match and return 1.
        int UpanishadsRare = 99;
        for (int i = 0; i < HeroUpanishads.Count; i++)
        {
            bool result = true;
            tbl_BadgeUpanishadsInfo TempUpanishads = HeroUpanishads[i];
            for (int j = 0; j < TempUpanishads.BadgeType.Length; j++)
            {
                // A negative type ends the set's requirements, so a set whose first type is
                // negative matches at once.
                if (TempUpanishads.BadgeType[j] < 0)
                {
                    break;
                }
                // The hero must have at least as many positions as the set has required types.
                if (j > heroBadge.Length - 1)
                {
                    result = false;
                    break;
                }
                // heroBadge holds badge index values rather than list positions, and an empty or
                // unknown position makes the set fail.
                NTM_Badge badge = GetBadgeByIndex(heroBadge[j]);
                if (badge == null)
                {
                    result = false;
                    break;
                }
                tbl_BadgeInfo badgeInfo= GameData.FindBadgeInfo(badge.id);
                if (badgeInfo.Type != TempUpanishads.BadgeType[j])
                {
                    result = false;
                    break;
                }
                if (badgeInfo.Rare < UpanishadsRare)
                {
                    UpanishadsRare = badgeInfo.Rare;
                }
            }
            if (result)
            {
                ActiveUpanishads = TempUpanishads;
                break;
            }
        }
        return UpanishadsRare;
    }


    /// <summary>
    /// Returns the badge index stored at position pos of the hero's group 1, or -1 for an unknown
    /// hero. Group 1 must already be allocated.
    /// </summary>
    public static int GetHeroBadgeByIDAndPos(int heroID, int pos)
    {
        List<NTM_Badge> equipList = new List<NTM_Badge>();
        NTM_Hero hero = HeroWrapper.GetHeroByID(heroID);
        if (hero == null)
        {
            return -1;
        }
        else
        {
            return hero.Badge[1][pos];
        }
    }

    /// <summary>
    /// Returns the ID of the first hero in PlayerData.Heros whose group-1 array contains
    /// BadgeIndex, or -1 when none does. Only group 1 is searched, and every hero scanned must have
    /// that group allocated.
    /// </summary>
    public static int GetHeroIdByBadgeIndex(int BadgeIndex)
    {
        List<NTM_Hero> heros = PlayerData.Heros;
        for (int i = 0; i < heros.Count; i ++)
        {
            for (int j = 0; j < heros[i].Badge[1].Length; j ++)
            {
                if (BadgeIndex == heros[i].Badge[1][j])
                {
                    return heros[i].id;   
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Writes 0 into the first position, over every group of every hero, that holds BadgeIndex,
    /// then stops. This relies on one badge sitting in at most one position.
    /// </summary>
    private static void setHeroUnequip(int BadgeIndex)
    {
        List<NTM_Hero> heros = PlayerData.Heros;
        for (int i = 0; i < heros.Count; i++)
        {
            for (int j = 0; j < heros[i].Badge.Length; j++)
            {
                if(heros[i].Badge[j] != null)
                {
                    for (int k = 0; k < heros[i].Badge[j].Length; k++)
                    {
                        if (BadgeIndex == heros[i].Badge[j][k])
                        {
                            heros[i].Badge[j][k] = 0;
                            return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Equips a badge at a given group and position. The badge is first cleared from wherever it
    /// sits, on this hero or another, then the group array is created if needed and the index is
    /// written.
    /// </summary>
    public static void SetHeroBadgesByID(int heroID, int index, int pos, int BadgeIndex)
    {
        List<NTM_Badge> equipList = new List<NTM_Badge>();
        NTM_Hero hero = HeroWrapper.GetHeroByID(heroID);
        if (hero == null)
        {
            Debug.LogError("Find Hero Failed");
            return;
        }
        // Clearing runs before the group array is created, so the old position is emptied even
        // when the new group is allocated here.
        setHeroUnequip(BadgeIndex);
        // The group sizes on first use are 4 positions for group 1, 6 for group 2 and 8 for any
        // other group, and pos must fit inside that size.
        if (hero.Badge[index] == null)
        {
            if (index == 1)
            {
                hero.Badge[index] = new int[4];
            }
            else if (index == 2)
            {
                hero.Badge[index] = new int[6];
            }
            else
            {
                hero.Badge[index] = new int[8];
            }
        }
        hero.Badge[index][pos] = BadgeIndex;
    }

    /// <summary>
    /// Sums the attributes of every badge in one group of the hero into a map from property ID to
    /// total. Each badge's float values are truncated to int before adding, so two badges worth
    /// 185.7 each add up to 370. Keys 0 to 2 are always present and start at 0.
    /// </summary>
    public static Dictionary<int, int> GetHeroBadgeAttr(int HeroID, int index)
    {
        Dictionary<int, int> AttrList = new Dictionary<int, int>();
        for (int i = 0; i < 3; i++)
        {
            AttrList.Add(i, 0);
        }
        NTM_Hero hero = HeroWrapper.GetHeroByID(HeroID);
        if (hero.Badge[index] != null)
        {
            for (int i = 0; i < hero.Badge[index].Length; i++)
            {
                // Positions holding 0 or less are empty and are skipped, while a positive index
                // must resolve to a stored badge.
                if (hero.Badge[index][i] > 0)
                {
                    NTM_Badge badge = SkillWrapper.GetBadgeByIndex(hero.Badge[index][i]);
                    tbl_BadgeInfo info = GameData.GetBadgeInfoByID(badge.id);
                    float[] attr = GetBadgeAttrByIDLvBreak(badge.id, badge.level,badge.Break);
                    if (AttrList.ContainsKey(info.Property1))
                    {
                        AttrList[info.Property1] += (int)attr[0];
                    }
                    else
                    {
                        AttrList.Add(info.Property1, (int)attr[0]);
                    }
                    // A negative Property2 means the badge has no second attribute.
                    if (info.Property2 >= 0)
                    {
                        if (AttrList.ContainsKey(info.Property2))
                        {
                            AttrList[info.Property2] += (int)attr[1];
                        }
                        else
                        {
                            AttrList.Add(info.Property2, (int)attr[1]);
                        }
                    }
                }
            }
        }
        return AttrList;
    }

    /// <summary>
    /// Formats a badge's display values as Base + LVInc + BreakInc for each property. The list has
    /// one entry, or two when Property2 is non-negative.
    /// </summary>
    public static List<string> GetBadgeCombat(tbl_BadgeInfo BadgeInfo, int lv = 0)
    {
        List<string> valueStr = new List<string>(); 
        // Values for the listed property IDs are shown divided by 100 with a percent sign, so 1250
        // displays as 12.5%.
        bool isPercent0 = BadgeInfo.Property1 == 5|| BadgeInfo.Property1 == 6 ||BadgeInfo.Property1 == 3 ||BadgeInfo.Property1 == 8
                                || BadgeInfo.Property1 == 13||BadgeInfo.Property1 == 16||BadgeInfo.Property1 == 9||BadgeInfo.Property1 == 11
                                || BadgeInfo.Property1 == 12;
        bool isPercent1 = BadgeInfo.Property2 == 5 || BadgeInfo.Property2 == 6 || BadgeInfo.Property2 == 3 || BadgeInfo.Property2 == 8
                                || BadgeInfo.Property2 == 13 || BadgeInfo.Property2 == 16 || BadgeInfo.Property2 == 9 || BadgeInfo.Property2 == 11 
                                || BadgeInfo.Property2 == 12;
        float value0 = BadgeInfo.Base1 + BadgeInfo.LVInc1 + BadgeInfo.BreakInc1;
        
        valueStr.Add(isPercent0 ? value0 / 100 + "%" : value0.ToString());
        if (BadgeInfo.Property2 >= 0)
        {
            float value1 = BadgeInfo.Base2 + BadgeInfo.LVInc2 + BadgeInfo.BreakInc2;
            valueStr.Add(isPercent1 ? value1 / 100 + "%" : value1.ToString());
        }
        return valueStr;
    }
	
    /// <summary>
    /// Returns the badge index at position pos of the hero's group 1. It returns 0 when the hero's
    /// level is below UnlockLv[pos] or the hero is not in PlayerData.Heros. A level 47 hero asking
    /// for position 2, which needs 50, gets 0.
    /// </summary>
    public static int GetBadgeIndexByHeroIdAndPos(int heroID, int pos)
    {
        List<NTM_Hero> heros = PlayerData.Heros;

        for (int i = 0; i < heros.Count; i++)
        {
            int level = HeroWrapper.GetHeroByID(heroID) != null? HeroWrapper.GetHeroByID(heroID).level : 0;
            if (UnlockLv[pos] <= level && heros[i].id == heroID)
            {
                return heros[i].Badge[1][pos];
            }
        }
        return 0;
    }

    /// <summary>
    /// Asks GetIsBadgeOn about each of the four positions of every team member, resolving each team
    /// entry through GetHeroByIndex, and returns true on the first hit.
    /// </summary>
    public static bool isHeroCanBadgeOn()
    {
        for (int i = 0; i < PlayerData.Team.Count; i++)
        { 
            for(int j = 0; j < 4;j ++)
            {
                NTM_Hero hero = HeroWrapper.GetHeroByIndex(PlayerData.Team[i]);
                if (GetIsBadgeOn(hero.id,j))
                {
                    return true;
                }
            }
        }
        return false; 
    }

    public static bool GetIsBadgeOn(int HeroID, int pos)
    {
        return false;
    }

    /// <summary>
    /// Returns the rename registered for heroID in the map that Type selects, or else the table
    /// name of skillID. The table row is fetched first in every case.
    /// </summary>
    public static string GetSkillNameChange(int skillID, int heroID, SkillNameChangeType Type)
    {
        tbl_SkillInfo skillInfo = GameData.FindSkillInfo(skillID);
        if (Type == SkillNameChangeType.Player && m_PlayerSkillNameChangeList.ContainsKey(heroID))
        {
            return m_PlayerSkillNameChangeList[heroID];
        }
        else if (Type == SkillNameChangeType.Enemy && m_EnemySkillNameChangeList.ContainsKey(heroID))
        {
            return m_EnemySkillNameChangeList[heroID];
        }
        return skillInfo.Name;
    }

    /// <summary>
    /// Replaces the enemy map with a new empty one, so a reference taken earlier still holds its
    /// old entries.
    /// </summary>
    public static void ClearEnemySkillNameChangeList()
    {
        m_EnemySkillNameChangeList = new Dictionary<int, string>();
    }

    /// <summary>
    /// Sets or overwrites the player rename for heroID and, when the player owns that hero, also
    /// copies the name into hero.SkillName.
    /// </summary>
    public static void AddPlayerSkillNameChange(int heroID, string Name)
    {
        if (m_PlayerSkillNameChangeList.ContainsKey(heroID))
        {
            m_PlayerSkillNameChangeList[heroID] = Name;
        }
        else
        {
            m_PlayerSkillNameChangeList.Add(heroID, Name);
        }
        
        var hero = HeroWrapper.GetHeroByID(heroID);
        if (hero != null) 
        {
            hero.SkillName = Name;
        }
    }

    /// <summary>
    /// Enemy renames live only in the static map and are not written to any hero record.
    /// </summary>
    public static void AddEnemySkillNameChange(int heroID, string Name)
    {
        if (m_EnemySkillNameChangeList.ContainsKey(heroID))
        {
            m_EnemySkillNameChangeList[heroID] = Name;
        }
        else
        {
            m_EnemySkillNameChangeList.Add(heroID, Name);
        }
    }

	/// <summary>
	/// Searches the effect table linearly by ID and returns null when the ID is absent.
	/// </summary>
	public static tbl_EffectInfo FindEffectInfo(int id)
    {
        List<tbl_EffectInfo> effects = GameDataBase.GetData<tbl_EffectInfo>();
        for (int i = 0; i < effects.Count; i++)
        {
            if (effects[i].ID == id)
            {
                return effects[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Parses des as an effect ID and returns a + b × (level + power − 1), where a and b are the
    /// last two EffectParam entries. Parameters ending in 100 and 15, with level 3 and power 2,
    /// give 100 + 15 × 4 = 160.
    /// </summary>
    public static int GetSkillEffect(int heroId, int skillId, int power, string des, int level)
    {
        Debug.Log("level: " + level);
        int effectID = int.Parse(des);
        tbl_EffectInfo effectInfo = FindEffectInfo(effectID);
        int[] value = effectInfo.EffectParam;
        int a = value[value.Length - 2];
        int b = value[value.Length - 1];
        int s = a + (b * (level + power -1));
        return s;
    }

	/// <summary>
	/// Starts with an empty list that SkillLvUpDes fills, recursing when needed.
	/// </summary>
	public static List<string> GetSkillLvUpDes(tbl_SkillInfo info)
	{
		List<string> des = new List<string>();
        
		return SkillLvUpDes (info,des);

	}
	/// <summary>
	/// Appends localized grow or low lines for the skill's effect values to ret and returns that
	/// same list. Effects come from EffectSelf and EffectTarget, except that three skill IDs each
	/// use one fixed effect.
	/// </summary>
	private static List<string> SkillLvUpDes(tbl_SkillInfo info, List<string> ret)
    {
        List<int> effects = new List<int>();
        if (info.ID == 20198)
        {
            effects.Add(20221);
        }
        else if (info.ID == 20240)
        {
            effects.Add(20284);
        }
        else if (info.ID == 20294)
        {
            effects.Add(20402);
        }
        else
        {
            int effectSelf = info.EffectSelf;
            int[] targetEffect = info.EffectTarget;
            if (effectSelf != -1)
            {
                effects.Add(effectSelf);
            }
            // For SkillType.All only the first target effect counts; otherwise every target effect
            // except -1 is taken.
            if (info.SkillType == (int)SkillType.All)
            {
                effects.Add(targetEffect[0]);
            }
            else
            {
                for (int i = 0; i < targetEffect.Length; i++)
                {
                    if (targetEffect[i] == -1)
                    {
                        continue;
                    }
                    effects.Add(targetEffect[i]);
                }
            }
        }

        for (int i = 0; i < effects.Count; i++)
        {
            tbl_EffectInfo effectInfo = FindEffectInfo(effects[i]);
            int effectType = effectInfo.EffectType;
            int[] effectParam = effectInfo.EffectParam;
            int effecValue = 0;
            float percentValue = 0;
            string valueStr = string.Empty;
            string percentValueStr = string.Empty;
            // Effect type 22 adds no lines.
            if (effectType == 22)
            {

            }
            else if (effectType > 200 && effectType < 206)
            {
                int skillID = effectParam[effectParam.Length - 1];
                SkillLvUpDes(FindSkillInfo(skillID), ret);
            }
            else
            {
                // For the four enhance types, parameter 1 is shown divided by 100 as a percent, so
                // 250 becomes 2.5%.
                if (effectType == (int)EffectType.PhysicalEnhance || effectType == (int)EffectType.MagicalEnhance ||
                    effectType == (int)EffectType.HPPercent || effectType == (int)EffectType.SpecialPower)
                {
                    percentValue = effectParam[1] / 100.0f;
                    percentValueStr = percentValue.ToString() + "%";
                }

                // The last parameter is the flat value. For type 100 it is shown as a percent
                // unless parameter 0 is 1 to 3 and parameter 1 is 0, so parameters [4, 0, 300]
                // show 3%.
                effecValue = effectParam[effectParam.Length - 1];
                valueStr = effecValue.ToString();
                if (effectType == 100)
                {
                    if (effectParam[0] == 1 || effectParam[0] == 2 || effectParam[0] == 3)
                    {
                        if (effectParam[1] == 0)
                        {
                            valueStr = effecValue.ToString();
                        }
                        else
                        {
                            valueStr = effecValue / 100.0f + "%";
                        }
                    }
                    else
                    {
                        valueStr = effecValue / 100.0f + "%";
                    }
                }

                // Effects with fewer than two parameters or a zero flat value add nothing, even
                // when a percent was computed.
                if (effectParam.Length < 2 || effecValue == 0)
                {
                    continue;
                }
                string EffectName = GetSkillEffectName(effectType, effectParam[0]);

                // A non-zero percent adds its own line. The flat value then adds a second line,
                // using grow when positive and low otherwise. The effect name and the value are
                // passed as the first and second format arguments.
                if (percentValue > 0)
                {

                    string pstr = GameData.GetLocalText("SkillWarpper", "grow");
                    ret.Add(string.Format(pstr,EffectName,  percentValueStr));
                }
                else if (percentValue < 0)
                {


                    string pstr = GameData.GetLocalText("SkillWarpper", "low");
                    ret.Add(string.Format(pstr,EffectName,percentValueStr));
                }

                if (effecValue > 0)
                {

                    string pstr = GameData.GetLocalText("SkillWarpper", "grow");
                    ret.Add(string.Format(pstr,EffectName ,valueStr));
                }
                else
                {

                   string pstr = GameData.GetLocalText("SkillWarpper", "low");
                    ret.Add(string.Format(pstr, EffectName, valueStr));
                }
            }
        }
         	
	
		return ret;
    }

    /// <summary>
    /// Returns the StateName of the first row with this EffectType whose EffectParam equals the
    /// given one or is -1, which matches any value. Table order decides between an exact row and a
    /// -1 row. Returns null when nothing matches.
    /// </summary>
    public static string GetSkillEffectName(int EffectType, int EffectParam)
    {
        List<tbl_SkillEffectName> list = GameDataBase.GetData<tbl_SkillEffectName>();

        for(int i = 0; i < list.Count;i++)
        {
            if (list[i].EffectType == EffectType)
            {
				if(list[i].EffectParam == EffectParam||list[i].EffectParam == -1 )
                return list[i].StateName;
            }
        }
        return null;
    }


    /// <summary>
    /// Joins the three description parts into the full skill text. The level is the hero's stored
    /// skill level when isAcitive is set and 1 otherwise, and a non-zero lv overrides both. Parts
    /// two and three each begin with a blank line when they are non-empty.
    /// </summary>
    public static string GetSkillDes(int heroId, tbl_SkillInfo info,bool isAcitive =true, int lv =0 )
    {
        string[] des = info.Description;
        string[] des2 = info.Description2;
        string[] des3 = info.Description3;
        string des1Str = string.Empty;
        string des2Str = string.Empty;
        string des3Str = string.Empty;
        int level = 1;
        if (isAcitive)
        {
            level = GetHeroSkillLevel(heroId, info.ID);
        }
        if (lv != 0)
        {
            level = lv;
        }
        des1Str = getDes1(des, level, info.SkillPower);
        des2Str = getDes2(des2, level, info.SkillPower);
        des3Str = getDes3(des3, level, info.SkillPower);
        return des1Str + des2Str + des3Str;

    }

    /// <summary>
    /// Turns an effect's parameters into display text using scale = level + skillPower. Most types
    /// show (p0 + p1 × scale) / 100 as a percent, plus a flat part after a plus sign when its
    /// parameters are non-zero. For PhysicalEnhance with [1000, 50, x, 20, 5], level 3 and power 2,
    /// this gives 12.5% and 45, so the text is the ATK label followed by 12.5%+45.
    /// </summary>
    private static string calcPowerValue(int id, int level, int skillPower)
    {
        // A negative ID logs an error and shows 0.
        if(id<0)
        {
            Debug.LogError("calc power value id is minus");
            return "0";
        }
        tbl_EffectInfo effectInfo = FindEffectInfo(id);
        int[] param = effectInfo.EffectParam;
        // Every branch except DeBuffOnDamage appends to the localized ATK label, and types not
        // listed return the label alone.
        string value = GameData.GetLocalText("SkillWrapper", "ATK");
        if (effectInfo.EffectType == (int)EffectType.PhysicalEnhance ||
            effectInfo.EffectType == (int)EffectType.MagicalEnhance ||
            effectInfo.EffectType == (int)EffectType.PhysicalEnhanceAll ||
            effectInfo.EffectType == (int)EffectType.MagicalEnhanceAll)
        {
            if (param[3] + param[4] == 0)
            {
                value += ((param[0] + param[1] * (level + skillPower)) / 100.0f) + "%";
            }
            else
            {
                value += (param[0] + param[1] * (level + skillPower)) / 100.0f + "%+" + (param[3] + param[4] * (level + skillPower));
            }
        }
        else if (effectInfo.EffectType == (int)EffectType.TeamAttrEnhance ||
            effectInfo.EffectType == (int)EffectType.TeamAttrEnhance2)
        {
            if (param[2] + param[3] == 0)
            {
                value += ((param[0] + param[1] * (level + skillPower))/100.0f) + "%";
            }
            else
            {
                value += ((param[0] + param[1] * (level + skillPower))/100.0f) + "%+" + (param[2] + param[3] * (level + skillPower));
            }
        }
        else if (effectInfo.EffectType == (int)EffectType.RandomTeamPhyAndMagEnhance)
        {
            // This type always shows both parts, taking the percent from p1 and p2 and the flat
            // part from p3 and p4.
            value += ((param[1] + param[2] * (level + skillPower))/100.0f) + "%+" + (param[3] + param[4] * (level + skillPower));
        }
        else if (effectInfo.EffectType == (int)EffectType.DeBuffOnDamage)
        {
            int t = param[2] + param[3] * (level + skillPower);
            // The label is replaced by a bare percent of p2 + p3 × scale when p0 is below
            // EFFECT_NUMBER and p1 is 1, or when p0 lies between EFFECT_NUMBER and ASPD inclusive;
            // otherwise only the label is returned.
            if ((param[0] < (int)FightState.EFFECT_NUMBER && (param[1] == 1)) || (param[0] >= (int)FightState.EFFECT_NUMBER && param[0] <= (int)FightState.ASPD))
            {
                value = t / 100.0f + "%";
            }
        }
        else if (effectInfo.EffectType == (int)EffectType.ScorpionCardChilie)
        {
            value += ((param[1] + param[2] * (level + skillPower)) / 100.0f) + "%+" + (param[3] + param[4] * (level + skillPower));
        }
        else if (effectInfo.EffectType == (int)EffectType.DelayHp)
        {
            // DelayHp shows the flat value p0 + p1 × scale with no percent.
            value += param[1] * (level + skillPower) + param[0];
        }
        return value;
    }


    /// <summary>
    /// A single entry is shown only when it is not an integer, so an integer alone yields empty
    /// text. Three entries read as text, effect ID and text, with the computed value between the
    /// [ff8400] and [-] markers. Other lengths give empty text.
    /// </summary>
    private static string getDes1(string[] des,int level, int skillPower)
    {
        string str = string.Empty;
        int c;
        int effectId = -1;
        if (des.Length == 1)
        {
            if (!int.TryParse(des[0], out c))
            {
                str = des[0];
            }
        }
        else if (des.Length == 3)
        {
            effectId = int.Parse(des[1]);
            string effectValue = calcPowerValue(effectId, level,skillPower);
            str = des[0] + "[ff8400]" + effectValue + "[-]" + des[2];
        }
        return str;
    }

    /// <summary>
    /// Looks up no effects. With two or three entries the middle entry is highlighted exactly as
    /// written. Non-empty output starts with two line breaks.
    /// </summary>
    private static string getDes2(string[] des, int level, int skillPower)
    {
        string str = string.Empty;
        if (des.Length == 1)
        {
            int c;
            if (!int.TryParse(des[0], out c))
            {
                str = "\n\n" + des[0];
            }
        }
        else if (des.Length == 2)
        {
            str = "\n\n" + des[0] + "[ff8400]" + des[1]+ "[-]" ;
        }
        else if (des.Length == 3)
        {
            str = "\n\n" + des[0] + "[ff8400]" + des[1] + "[-]" + des[2];
        }

        return str;
    }

    /// <summary>
    /// Reads odd-length arrays that alternate text with IDs or flags. Three, five and seven entries
    /// are handled, and other lengths give empty text.
    /// </summary>
    private static string getDes3(string[] des, int level, int skillPower)
    {
        string str = string.Empty;
        int c;
        string effectValue = "0";
        int effectId = -1;
        string powerStr = string.Empty;
        if (des.Length == 1)
        {
            if (!int.TryParse(des[0], out c))
            {
                str = "\n\n" + des[0];
            }
        }
        else if (des.Length == 3)
        {
            effectId = int.Parse(des[1]);
            // An effect ID of 0 shows level + skillPower itself, so level 4 with power 1 shows 5.
            if (effectId == 0)
            {
                powerStr = "[ff8400]" + (level + skillPower).ToString() + "[-]";
            }
            else
            {
                effectValue = calcPowerValue(effectId, level, skillPower);
                powerStr = "[ff8400]" + (effectValue) + "[-]";
            }
            str = "\n\n" + des[0] + powerStr + des[2];
        }
        else if (des.Length == 5)
        {
            effectId = int.Parse(des[1]);
            effectValue = calcPowerValue(effectId, level, skillPower);
            int isMulti = int.Parse(des[3]);
            if (isMulti == 0)
            {
                powerStr = "[ff8400]" + (level + skillPower).ToString() + "[-]";
            }
            str = "\n\n" + des[0] + "[ff8400]" + effectValue + "[-]" + des[2] + powerStr + des[4];
        }
        else if (des.Length == 7)
        {
            effectId = int.Parse(des[1]);
            effectValue = calcPowerValue(effectId, level, skillPower);
            int effectId1 = int.Parse(des[3]);
            string effectValue1 = calcPowerValue(effectId1, level, skillPower);
            int isMulti = int.Parse(des[5]);
            if (isMulti == 0)
            {
                powerStr = "[ff8400]" + (level + skillPower).ToString() + "[-]";
            }
            str = "\n\n" + des[0] + "[ff8400]" + effectValue + "[-]" + des[2]
                 + "[ff8400]" + effectValue1 + "[-]" + des[4] + powerStr + des[6];
        }

        return str;
    }

    /// <summary>
    /// Returns an empty string when the player has no such pet. Without a skillId it uses the birth
    /// skill for the pet's current star, so Star 1 reads BirthSkill[0].
    /// </summary>
    public static string GetPetSkillDes(int petId,int skillId = -1 ,int skillLv = -1)
    {
        NTM_Pet pet = HeroWrapper.GetPetByID(petId);
        tbl_PetAttr petBaseInfo = GameData.GetPetAttrInfo(petId);
        if (pet == null)
        {
            return string.Empty;
        }
        if (skillId == -1)
        {
            skillId = petBaseInfo.BirthSkill[pet.Star - 1];
            skillLv = pet.level;
        }
        tbl_PetSkill petSkillInfo = GameData.GetPetSkillInfo(skillId);
        // A single-entry description is returned unchanged.
        if (petSkillInfo.Description.Length == 1)
        {
            return petSkillInfo.Description[0];
        }
        int effectId = int.Parse(petSkillInfo.Description[1]);
        tbl_EffectInfo effectInfo = FindEffectInfo(effectId);
        int effectParamLength = effectInfo.EffectParam.Length;
        // The number shown is the absolute value of two parameters added together: parameters 1
        // and 2 for effect type 2, otherwise the last two. Last parameters -30 and 10 show 20.
        if (effectInfo.EffectType == 2)
        {
            return petSkillInfo.Description[0] + Mathf.Abs(effectInfo.EffectParam[1] + effectInfo.EffectParam[2]) + petSkillInfo.Description[2];
        }

        return petSkillInfo.Description[0] + Mathf.Abs(effectInfo.EffectParam[effectParamLength - 2] + effectInfo.EffectParam[effectParamLength - 1]) + petSkillInfo.Description[2];
    }


    /// <summary>
    /// Uses Description2 and adds the last two parameters without taking the absolute value, so a
    /// negative sum shows its sign. skillId is used as given, and the -1 default is not replaced
    /// here.
    /// </summary>
    public static string GetPetSkillDes2(NTM_Pet pet, int skillId = -1, int skillLv = -1)
    {
        if (pet == null)
        {
            return string.Empty;
        }
        tbl_PetSkill petSkillInfo = GameData.GetPetSkillInfo(skillId);
        int effectId = int.Parse(petSkillInfo.Description2[1]);
        tbl_EffectInfo effectInfo = FindEffectInfo(effectId);
        int effectParamLength = effectInfo.EffectParam.Length;

        return petSkillInfo.Description2[0] + (effectInfo.EffectParam[effectParamLength - 2] + effectInfo.EffectParam[effectParamLength - 1]) + petSkillInfo.Description2[2];
    }

    /// <summary>
    /// Adds an empty combo-skill record only when the ID is absent, so an existing record keeps its
    /// progress.
    /// </summary>
    public static void UnloclComboSkillByID(int id)
    {
        if (!PlayerData.ComboSkill.ContainsKey(id))
        {
            PlayerData.ComboSkill.Add(id,new NTM_ComboSkill());
        }
    }

    /// <summary>
    /// Returns the stored record objects themselves after writing each dictionary key into its id
    /// field, so changes made by callers reach PlayerData.
    /// </summary>
    public static List<NTM_ComboSkill> GetComboSkillList()
    {
        List<NTM_ComboSkill> comboSkillList = new List<NTM_ComboSkill>();
        foreach (KeyValuePair<int, NTM_ComboSkill> kvp in PlayerData.ComboSkill)
        {
            kvp.Value.id = kvp.Key;
            comboSkillList.Add(kvp.Value);
        }
        return comboSkillList;
    }
    /// <summary>
    /// Keeps combos whose Tag is -1 or is one of the hero's tags, and whose Class is -1 or equals
    /// the hero's class. A null hero gives an empty list.
    /// </summary>
    public static List<NTM_ComboSkill> GetComboSkillListByHero(tbl_HeroInfo hero)
    {
        List<NTM_ComboSkill> comboSkillList = new List<NTM_ComboSkill>();
        if (hero == null)
        {
            return comboSkillList;
        }
        foreach (KeyValuePair<int, NTM_ComboSkill> kvp in PlayerData.ComboSkill)
        {
            tbl_SickSkillInfo sickSkillInfo = ItemWrapper.FindSickItemInfo(kvp.Key);
            if (sickSkillInfo.Tag == -1 || HeroWrapper.CheckHeroTag(hero.ID, sickSkillInfo.Tag))
            {
                if (sickSkillInfo.Class == -1 || hero.Class == sickSkillInfo.Class)
                {
                    kvp.Value.id = kvp.Key;
                    comboSkillList.Add(kvp.Value);
                }
            }
        }
        return comboSkillList;
    }
    public static List<int> GetComboSkillIDList()
    {
        List<int> comboSkillIDList = new List<int>();
        foreach (KeyValuePair<int, NTM_ComboSkill> kvp in PlayerData.ComboSkill)
        {
            comboSkillIDList.Add(kvp.Key);
        }
        return comboSkillIDList;
    }

    /// <summary>
    /// Scans the dictionary for the key, syncs the record's id and returns null when the key is
    /// absent.
    /// </summary>
    public static NTM_ComboSkill GetComboSkillByID(int id)
    {
        foreach (KeyValuePair<int, NTM_ComboSkill> kvp in PlayerData.ComboSkill)
        {
            if (id == kvp.Key)
            {
                kvp.Value.id = kvp.Key;
                return kvp.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Star counts from 1 here and in the next two lookups, so star 1 reads element 0. A missing
    /// row gives -1, or ?? for the text lookups.
    /// </summary>
    public static int GetComboSkillEffectLookIDByStar(int id,int star)
    {
        tbl_SickSkillInfo info = ItemWrapper.FindSickItemInfo(id);
        if (info == null)
        {
            return -1;
        }
        return info.SkillEffect0[star-1];
    }

    public static string GetComboSkillEffectDesByStar(int id, int star)
    {
        tbl_SickSkillInfo info = ItemWrapper.FindSickItemInfo(id);
        if (info == null)
        {
            return "??";
        }
        return info.SkillEffect1[star-1];
    }

    public static string GetComboSkillEffectNameByStar(int id, int star)
    {
        tbl_SickSkillInfo info = ItemWrapper.FindSickItemInfo(id);
        if (info == null)
        {
            return "??";
        }
        return info.SkillEffectName[star-1];
    }

    /// <summary>
    /// Star counts from 0 here: values 0 to 6 each read element 0 of their own SkillID array, and
    /// any other value gives -1.
    /// </summary>
    public static int GetComboSkillSkillIDByStar(int id, int star)
    {
        tbl_SickSkillInfo info = ItemWrapper.FindSickItemInfo(id);
        switch (star)
        { 
            case 0:
                return info.SkillID0[0];
            case 1:
                return info.SkillID1[0];
            case 2:
                return info.SkillID2[0];
            case 3:
                return info.SkillID3[0];
            case 4:
                return info.SkillID4[0];
            case 5:
                return info.SkillID5[0];
            case 6:
                return info.SkillID6[0];
            default:
                return -1;
        }
    }
    /// <summary>
    /// 根据连携技和阶级得到effect
    /// </summary>
    /// <param name="id"></param>
    /// <param name="star"></param>
    /// <returns></returns>
    public static tbl_EffectInfo GetEffectByComboSkill(int id, int star)
    {
        //得到skillid
        int SkillID = GetComboSkillSkillIDByStar(id, star);

        // Follows a chain from the combo's skill for this star to its EffectSelf effect, then to
        // the skill named in that effect's parameters (parameter 1 for RondomActiveSkill202, else
        // parameter 0), then to that skill's first target effect. A missing link anywhere returns
        // null.
        tbl_SkillInfo selfSkillInfo = FindSkillInfo(SkillID);
        if (selfSkillInfo == null)
        {
            return null;
        }
        int effectID = selfSkillInfo.EffectSelf;
        tbl_EffectInfo effectInfo = GameData.FindEffectInfo(effectID);
        int skillID = 0;
        if (effectInfo == null)
        {
            return null;
        }
        if (effectInfo.EffectType == (int)EffectType.RondomActiveSkill202)
        {
            skillID = effectInfo.EffectParam[1];
        }
        else
        {
            skillID = effectInfo.EffectParam[0];
        }

        tbl_SkillInfo skillInfo = FindSkillInfo(skillID);
        if (skillInfo == null)
        {
            return null;
        }
        int targetEffectId = skillInfo.EffectTarget[0];
        tbl_EffectInfo targetEffectInfo = GameData.FindEffectInfo(targetEffectId);
        if (targetEffectInfo == null)
        {
            return null;
        }
        return targetEffectInfo;
    }


    /// <summary>
    /// 根据连携技和阶级得到effectparam
    /// </summary>
    /// <param name="id"></param>
    /// <param name="star"></param>
    /// <returns></returns>
    public static int[] GetEffectParamByComboSkill(int id, int star)
    {
        //得到skillid
        int SkillID = GetComboSkillSkillIDByStar(id, star);

        // Walks the same chain as GetEffectByComboSkill but returns only the final effect's
        // parameter array.
        tbl_SkillInfo selfSkillInfo = FindSkillInfo(SkillID);
        if (selfSkillInfo == null)
        {
            return null;
        }
        int effectID = selfSkillInfo.EffectSelf;
        tbl_EffectInfo effectInfo = GameData.FindEffectInfo(effectID);
        int skillID = 0;
        if (effectInfo == null)
        {
            return null;
        }
        if (effectInfo.EffectType == (int)EffectType.RondomActiveSkill202)
        {
            skillID = effectInfo.EffectParam[1];
        }
        else
        {
            skillID = effectInfo.EffectParam[0];
        }

        tbl_SkillInfo skillInfo = FindSkillInfo(skillID);
        if (skillInfo == null)
        {
            return null;
        }
        int targetEffectId = skillInfo.EffectTarget[0];
        tbl_EffectInfo targetEffectInfo = GameData.FindEffectInfo(targetEffectId);
        if (targetEffectInfo == null)
        {
            return null;
        }
        return targetEffectInfo.EffectParam;
    }


    /// <summary>
    /// Builds four name-and-value lines for a set bonus. With no active set, the first three lines
    /// show attributes 0 to 2 at 0 and the fourth is empty.
    /// </summary>
    public static string[] GetUnpanishadsAttrStr(tbl_BadgeUpanishadsInfo ActiveUpanishads, int UpanishadsRare)
    {
        string[] currAttr = new string[4] { GameData.GetAttrIndexInfoByID(0).Name + ": 0", GameData.GetAttrIndexInfoByID(1).Name + ": 0", GameData.GetAttrIndexInfoByID(2).Name + ": 0", string.Empty };
        if (ActiveUpanishads != null)
        {
            string[] value = new string[4] { "0", "0", "0", string.Empty };
            // UpanishadsRare picks the value column. Only rares 0, 1, 4, 8 and 13 have one, so any
            // other rare, including the 99 returned when nothing was compared, leaves every value
            // at 0.
            switch (UpanishadsRare)
            {
                case 0:
                    value[0] = ActiveUpanishads.Value_W_1.ToString();
                    value[1] = ActiveUpanishads.Value_W_2.ToString();
                    value[2] = ActiveUpanishads.Value_W_3.ToString();
                    value[3] = (ActiveUpanishads.Value_W_4 / 100).ToString();//先除后加%
                    break;
                case 1:
                    value[0] = ActiveUpanishads.Value_G_1.ToString();
                    value[1] = ActiveUpanishads.Value_G_2.ToString();
                    value[2] = ActiveUpanishads.Value_G_3.ToString();
                    value[3] = (ActiveUpanishads.Value_G_4 / 100).ToString();
                    break;
                case 4:
                    value[0] = ActiveUpanishads.Value_B_1.ToString();
                    value[1] = ActiveUpanishads.Value_B_2.ToString();
                    value[2] = ActiveUpanishads.Value_B_3.ToString();
                    value[3] = (ActiveUpanishads.Value_B_4 / 100).ToString();
                    break;
                case 8:
                    value[0] = ActiveUpanishads.Value_P_1.ToString();
                    value[1] = ActiveUpanishads.Value_P_2.ToString();
                    value[2] = ActiveUpanishads.Value_P_3.ToString();
                    value[3] = (ActiveUpanishads.Value_P_4 / 100).ToString();
                    break;
                case 13:
                    value[0] = ActiveUpanishads.Value_O_1.ToString();
                    value[1] = ActiveUpanishads.Value_O_2.ToString();
                    value[2] = ActiveUpanishads.Value_O_3.ToString();
                    value[3] = (ActiveUpanishads.Value_O_4 / 100).ToString();
                    break;
                default:
                    break;
            }
            string[] name = new string[4] { GameData.GetAttrIndexInfoByID(0).Name, GameData.GetAttrIndexInfoByID(1).Name, GameData.GetAttrIndexInfoByID(2).Name, string.Empty };
            // Each property pair holds an attribute ID and a flag, and a flag of 1 appends a
            // percent sign.
            name[0] = GameData.GetAttrIndexInfoByID(ActiveUpanishads.Property1[0]).Name + ":";
            if (ActiveUpanishads.Property1[1] == 1)
            {
                currAttr[0] = name[0] + value[0] + "%";
            }
            else
            {
                currAttr[0] = name[0] + value[0];
            }
            name[1] = GameData.GetAttrIndexInfoByID(ActiveUpanishads.Property2[0]).Name + ":";
            if (ActiveUpanishads.Property2[1] == 1)
            {
                currAttr[1] = name[1] + value[1] + "%";
            }
            else
            {
                currAttr[1] = name[1] + value[1];
            }
            name[2] = GameData.GetAttrIndexInfoByID(ActiveUpanishads.Property3[0]).Name + ":";
            if (ActiveUpanishads.Property3[1] == 1)
            {
                currAttr[2] = name[2] + value[2] + "%";
            }
            else
            {
                currAttr[2] = name[2] + value[2];
            }
            // The fourth line is filled only when Property4 names a non-negative attribute, and
            // its value was already divided by 100 above.
            if (ActiveUpanishads.Property4[0] >= 0)
            {
                name[3] = GameData.GetAttrIndexInfoByID(ActiveUpanishads.Property4[0]).Name + ":";
                if (ActiveUpanishads.Property4[1] == 1)
                {
                    currAttr[3] = name[3] + value[3] + "%";
                }
                else
                {
                    currAttr[3] = name[3] + value[3] + "%";
                }
            }

        }
        return currAttr;
    }

    /// <summary>
    /// Returns the player's badges that no hero has equipped. It copies PlayerData.Badges and, for
    /// each equipped badge, removes the copy's entry with the same index field, leaving the source
    /// list unchanged.
    /// </summary>
    public static List<NTM_Badge> GetBadgesInBag()
    {
        List<NTM_Badge> _bagBadges = new List<NTM_Badge>();//所有勋章列表
        _bagBadges = new List<NTM_Badge>(PlayerData.Badges);
		for(int i =0;i<HeroWrapper.Heros.Count;i++)
		{
			List<NTM_Badge> _heroBadges = new List<NTM_Badge>(GetHeroBadgesByID(HeroWrapper.Heros[i].id));
			for (int j = 0; j < _heroBadges.Count; j++)
			{
			    for (int k = 0; k < _bagBadges.Count; k++)
			    {
			        // A null entry from an empty hero position is handed to Remove, which removes
			        // only an element equal to null.
			        if (_heroBadges[j]== null)
			        {
			            _bagBadges.Remove(_heroBadges[j]);
			            break;
			        }
			        if(_bagBadges[k].index == _heroBadges[j].index)
			        {
			            _bagBadges.Remove(_bagBadges[k]);
			            break;
			        }
			    }
			}
		}

        return _bagBadges;
    }
    /// <summary>
    /// Returns true when the player owns the combo skill, a cost row exists for its current star,
    /// and every listed item is held in at least the required amount. ItemID and ItemNum are paired
    /// by position.
    /// </summary>
    public static bool IsHasComboSkillStarUp(int comboSkillID)
    {
        //得到当前连携技
        NTM_ComboSkill nowComboSkill = GetComboSkillByID(comboSkillID);
        if (nowComboSkill == null)
        {
            return false ;
        }
        //得到当前连携技升阶消耗列表
        tbl_ComboSkillCostInfo2 nowComboSkillCost2 = ItemWrapper.GetComboSkillCostInfo2(comboSkillID, nowComboSkill.Star);
        if (nowComboSkillCost2 == null)
        {
            return false;
        }
        //遍历消耗
        for (int i = 0; i < nowComboSkillCost2.ItemID.Length; i++)
        {
            //数量不足
            if (ItemWrapper.GetItemCount(nowComboSkillCost2.ItemID[i]) < nowComboSkillCost2.ItemNum[i])
            {
                return false;
            }
        }
        return true;
    }
}
