/*
 * Computes combat power for heroes, war machines, pets and whole teams, and answers many yes/no
 * badge checks. Everything is a static helper over the shared PlayerData lists and the game
 * tables. Character and pet lookups go through GetHeroByID, GetHeroByIndex, GetCannonByIndex,
 * GetCannonById, GetPetByID and GetPetByIndex; each fills a StaticData map on a miss, and AddHero,
 * AddCannon and AddPet overwrite those maps when an entry is replaced. A hero's power runs from
 * the stored NTM_Hero through GetHeroLineupInfo into an NTM_LineUp, then through GetBattleHeroData
 * into a BattleObject whose stats GetHeroCombatPower weights; team totals add those per slot plus
 * pet skill power. Ids from 80000 up are treated as war machines, and team lists hold character
 * indexes except where a method reads them as Ids. Several methods write back into PlayerData:
 * FightPower values, list order, team slots, and level or exp after eating.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class HeroWrapper
{
    /// <summary>
    /// Plain holder that the UIHeroInfo property keeps in StaticData; within this class nothing
    /// touches its fields beyond getting and setting the whole object through that property.
    /// </summary>
    public class UIHeroItem
    {
        public List<int> HeroList;
        public int CurHero;
        public bool Flag;
    }

    /// <summary>
    /// Weights for GetHeroCombatPower: the first four go with the base stats MAXHP..SPD, the other
    /// eight with the ratio fields in enum order. The array must hold at least as many entries as
    /// those two field ranges have values.
    /// </summary>
    static float[] fightweight = { 0.03f, 0.15f, 0.3f, 0.25f, 0.015f, 0.015f, 0.015f, 0.015f, 0.015f, 0.015f, 0.015f, 0.015f, };
    static int[] comboweight = { 250, 400, 500, 800, 1100, 1450, 1850, 2500, 3300, 3450, 5600, 7400, 9800, 12950, 17650 };
    static int[,] badgeweight = { { 63, 127, 253, 506 }, { 89, 179, 358, 716 }, { 116, 232, 464, 928 }, { 140, 281, 562, 1123 }, { 168, 335, 670, 1340 }, { 195, 391, 782, 1563 }, { 220, 440, 879, 1758 }, { 248, 497, 994, 1988 }, { 273, 546, 1091, 2183 }, { 315, 630, 1260, 2520 } };
    /// <summary>
    /// Flat number of power points that GetHeroCombatPower adds for each counted skill level; it is
    /// not scaled by the stat ratio multiplier.
    /// </summary>
    static int skillweight = 8;
    /// <summary>
    /// Pet skill power by rarity tier; GetPetCombatPower maps a skill rarity of 0, 1, 3, 6 or 10 to
    /// index 0..4.
    /// </summary>
    static int[] petskillPowerTb = { 150, 890, 1675, 2470, 3650 };

    /// <summary>
    /// 计算连携技总重量
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static int GetComboWeight(int id, int rare, int star)
    {
        // The id must name an existing combo row, because the row is indexed with no null check.
        // Example: RarePow[2] = 300 and StarPow[1] = 100 give a weight of 400.
        tbl_SickSkillInfo info = ItemWrapper.GetSickSkillInfo(id);
        // Combo weight is the sum of a rarity part and a star part, both indexed straight from the
        // table rows; rare and star must be within those arrays.
        return info.RarePow[rare] + info.StarPow[star];
    }

/// <summary>
    /// 获得战斗英雄数据
    /// </summary>
    /// <param name="heroid"></param>
    /// <returns></returns>
    public static BattleObject GetBattleHeroData(NTM_LineUp hero, NTM_Pet[] pets = null, Dictionary<int, List<int>> Tags = null, int ActiveStar = 0, Dictionary<int, int> TagStar = null)
    {
        // Only the Ids of the active combines reach the BattleHero; the hero itself still counts
        // as present in bond checks.
        List<tbl_FightTeamInfo> Combines = CheckCombine(hero.id);

        // Collects the Ids of the active combine rows for BattleHero. As a set it keeps each Id
        // once, even if the same row appeared twice in the list.
        HashSet<int> comMap = new HashSet<int>();

        // Combines is never null here, because CheckCombine returns an empty list when the hero
        // has no candidate rows.
        for (int i = 0; i < Combines.Count; i++)
        {
            comMap.Add(Combines[i].ID);
        }
        // Ids from 80000 up are built as war machines, and pets, tags and star data are not used
        // for them.
        if (hero.id < 80000)
        {
            // Optional arguments that the caller leaves as null or 0 are passed on unchanged, so
            // BattleHero receives null pets and tags when none were given.
            return new BattleHero(hero, pets, comMap, Tags, ActiveStar, TagStar);
        }
        // Any Id of 80000 or more is built as a BattleCannon, so comMap and the pet, tag and star
        // arguments built or received above are not used on this path.
        return GetBattleCannonData(hero);
    }

    /// <summary>
    /// 获得战斗巨舰数据
    /// </summary>
    /// <param name="hero"></param>
    /// <returns></returns>
    public static BattleCannon GetBattleCannonData(NTM_LineUp hero)
    {
        // Only id, Star, level and Rare from the lineup reach the war machine. Equipment, badges,
        // skill levels and HP on the lineup play no part in its battle stats.
        return new BattleCannon(hero.id, hero.Star, hero.level, hero.Rare);
    }

    /// <summary>
    /// 检查连携技是否生效
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static bool CheckCombine(tbl_FightTeamInfo info)
    {
        // 羁绊
        if (info.Type == 10)
        {

            // Bond rows (Type 10) need every listed hero to be owned, and each -1 entry is
            // skipped. Unlike the list overload, no hero is exempt here, and a later Id after a -1
            // is still checked.
            for (int i = 0; i < info.HeroID.Length; i++)
            {
                if (info.HeroID[i] == -1)
                {
                    continue;
                }
                // GetHeroByID also searches war machines, so a war machine Id in a bond row counts
                // as present when the player owns that war machine.
                if (GetHeroByID(info.HeroID[i]) == null)
                {
                    return false;
                }
            }
        }
        // 装备加成
        else
        {
            // Any other Type is an equipment type. HeroID[0] is the wearer, and the item of that
            // type must reach the required star.
            NTM_Equipment equip = EquipWrapper.GetHeroEquipByType(info.HeroID[0], info.Type);
            // A missing item of the row's type fails the combine before its star is compared.
            if (equip == null)
            {
                return false;
            }
            // Example: a row with Star 3 and an equipped item at Star 2 fails; an item at Star 3
            // or above passes.
            if (equip.Star < info.Star)
            {
                return false;
            }
        }
        // Reached when every listed bond hero is owned, or when the wearer's equipment of the
        // required type exists and meets the star.
        return true;
    }

    /// <summary>
    /// Returns the combines that are active for heroid. The lineup argument is never read;
    /// ownership is checked against the whole roster, not a team.
    /// </summary>
    public static List<tbl_FightTeamInfo> CheckCombine(int heroid, NTM_LineUp[] lineup = null)
    {
        // A new list is built on each call, so a caller may keep or change it without touching the
        // table data it was built from.
        List<tbl_FightTeamInfo> Combines = new List<tbl_FightTeamInfo>();
        // Candidate rows come from GameData keyed by hero Id. A null answer means the hero takes
        // part in no combine, and the empty list is returned.
        List<tbl_FightTeamInfo> Lists = GameData.GetCombinesByHero(heroid);
        if (Lists == null)
        {
            return Combines;
        }
        for (int i = 0; i < Lists.Count; i++)
        {
            // iscombie starts true, so a bond row whose first Id is negative is accepted without
            // any ownership check. Example: HeroID {-1, 12001} breaks at j = 0 and the row is
            // added.
            bool iscombie = true;
            // 羁绊
            if (Lists[i].Type == 10)
            {
                // Each Id is checked in row order until a negative Id, a missing hero, or the end
                // of the row.
                for (int j = 0; j < Lists[i].HeroID.Length; j++)
                {
                    // This overload stops at the first negative Id, so later Ids in the row are
                    // ignored. The bool overload skips a -1 and keeps checking instead.
                    if (Lists[i].HeroID[j] < 0)
                    {
                        break;
                    }

                    // The hero being evaluated counts as present even when it is not owned.
                    if (Lists[i].HeroID[j] != heroid && GetHeroByID(Lists[i].HeroID[j]) == null)
                    {
                        iscombie = false;
                        break;
                    }
                }
            }
            // 装备加成
            else
            {
                // Not owning the hero fails the combine, but the equipment lookup still runs for
                // it.
                NTM_Hero localhero = GetHeroByID(heroid);
                // iscombie is cleared but the loop does not skip ahead; the equipment test below
                // still runs and can only clear it again.
                if (localhero == null)
                {
                    iscombie = false;
                }
                // The equipment of Lists[i].Type is looked up on heroid, not on HeroID[0] as the
                // bool overload does, so the combine is judged on the hero being evaluated.
                NTM_Equipment equip = EquipWrapper.GetHeroEquipByType(heroid, Lists[i].Type);
                if (equip == null || equip.Star < Lists[i].Star)
                {
                    iscombie = false;
                }
            }

            // Rows that keep iscombie true are added in the same order GameData returned them.
            if (iscombie)
            {
                Combines.Add(Lists[i]);
            }
        }
        return Combines;
    }

    #region Hero

    /// <summary>
    /// Total power of a team: each non-null lineup slot, plus skill power for each pet that is on
    /// battle. Tags, ActiveStar and TagStar are passed to every hero.
    /// </summary>
    public static int GetTargetCombatPower(NTM_LineUp[] lineup, NTM_Pet[] petlineup, Dictionary<int, List<int>> Tags = null, int ActiveStar = 0, Dictionary<int, int> TagStar = null)
    {
        // The total is a plain int sum of per-hero powers and pet skill powers, with no team-level
        // multiplier.
        int totalPower = 0;
        // lineup must not be null, but its slots may be; the array is read by position, so empty
        // slots can sit anywhere.
        for (int index = 0; index < lineup.Length; index++)
        {
            NTM_LineUp hero = lineup[index];
            if (hero == null)
            {
                continue;
            }
            // The whole petlineup array goes into each hero's BattleHero build, and on-battle pets
            // are counted again below through their skill power.
            totalPower += GetHeroCombatPower(hero, petlineup, Tags, ActiveStar, TagStar);
        }
        if (petlineup != null)
        {
            for (int i = 0; i < petlineup.Length; i++)
            {
                if (petlineup[i] == null)
                {
                    continue;
                }

                // A pet with OnBattle 0 adds no skill power here, although it was still passed
                // into every hero build above.
                if (petlineup[i].OnBattle == 0)
                {
                    continue;
                }

                // The pet Id must have a pet attribute row, because BirthSkill and Unlockstar are
                // read from it with no null check.
                tbl_PetAttr attr = GameData.GetPetAttrInfo(petlineup[i].id);
                // A pet's Star doubles as its skill level here. BirthSkill is indexed by Star-1,
                // so Star must be at least 1.
                int petlv = petlineup[i].Star;

                // The birth skill always counts once for an on-battle pet. Example: Star 3 reads
                // BirthSkill[2].
                tbl_PetSkill skillAttr = GameData.GetPetSkillInfo(attr.BirthSkill[petlv - 1]);
                totalPower += skillAttr.Pow;

                // Unlockstar must be ascending: each pool skill counts once the star reaches its
                // threshold, and the loop stops at the first one not reached.
                for (int j = 0; j < attr.Unlockstar.Length; j++)
                {
                    // Example: Unlockstar {2, 4, 5} with Star 4 adds PoolID[0] and PoolID[1], then
                    // stops at the threshold 5.
                    if (petlv < attr.Unlockstar[j])
                    {
                        break;
                    }

                    // PoolID must have at least as many entries as the Unlockstar thresholds the
                    // pet's star reaches.
                    skillAttr = GameData.GetPetSkillInfo(attr.PoolID[j]);
                    totalPower += skillAttr.Pow;
                }


            }

        }
        return totalPower;
    }

    /// <summary>
    /// 获得英雄的Lineup信息
    /// </summary>
    /// <param name="id"></param>
    /// <param name="isSimulateAtt"></param>
    /// <returns></returns>
    public static NTM_LineUp GetHeroLineupInfo(int id, bool isSimulateAtt = false)
    {
        // GetHeroByID falls through to war machines, so this overload also builds lineups for
        // owned war machines. Null is returned when neither list has the Id.
        NTM_Hero hero = GetHeroByID(id);

        if (hero == null)
        {
            return null;
        }
        // The lookup result is handed to the overload below, which reads the character's own
        // fields.
        return GetHeroLineupInfo(hero, isSimulateAtt);
    }

    // the lineup of a hero as it is given, owned or not (a hero for hire)
    public static NTM_LineUp GetHeroLineupInfo(NTM_Hero hero, bool isSimulateAtt = false)
    {
        // A new NTM_LineUp is made on each call. The array fields Equipids, SkillLevel and Badge
        // are assigned by reference, so changing their elements through the lineup also changes
        // the stored hero.
        NTM_LineUp lineup = new NTM_LineUp();
        int id = hero.id;

        // Only heroes carry equipment, badges and combo skill data; war machines leave those
        // fields at their defaults.
        if (id < 80000)
        {
            // Equipment is found by character Id through EquipWrapper, not from the hero's own
            // Equipids slots.
            List<NTM_Equipment> equips = EquipWrapper.GetHeroEquipsByID(id);
            if (equips != null)
            {
                // When no equipment list exists, Equips stays at the NTM_LineUp default.
                lineup.Equips = equips.ToArray();
            }
            // With no badge data, three empty badge rows are used so Badges is never null for a
            // hero.
            lineup.Badges = SkillWrapper.GetHeroBadgesArryByID(id) ?? new NTM_Badge[3][];
            // skillBadge is the combo skill object for the hero's SkillBadge Id.
            // GetHeroCombatPower adds combo weight only when it is non-null.
            lineup.skillBadge = SkillWrapper.GetComboSkillByID(hero.SkillBadge);
        }
        // The remaining fields are copied for heroes and war machines alike, after the hero-only
        // block.
        lineup.index = hero.index;
        lineup.id = hero.id;
        lineup.Badge = hero.Badge;
        lineup.Equipids = hero.Equipids;
        lineup.exp = hero.exp;
        lineup.Food = hero.Food;
        lineup.level = hero.level;
        lineup.Quality = hero.Quality;
        lineup.Rare = hero.Rare;
        lineup.SkillLevel = hero.SkillLevel;
        lineup.SuperClass = hero.SuperClass;
        lineup.Star = hero.Star;
        lineup.DeadCD = hero.DeadCD;
        // A simulated lineup always starts at HP 100 instead of the stored HP.
        if (isSimulateAtt)
        {
            // The fixed HP applies only to simulated lineups; the hero's stored HP is left as it
            // is.
            lineup.HP = 100;
        }
        else 
        {
            lineup.HP = hero.HP;
        }
        // Flag is copied as it is; no other step here reads it.
        lineup.Flag = hero.Flag;
        return lineup;
    }

    /// <summary>
    /// 刷新英雄战力
    /// </summary>
    /// <param name="heros"></param>
    public static void RefreshHerosFightPower(List<NTM_Hero> heros)
    {
        // heros must not be null, and each Id must resolve through GetHeroByID, because a null
        // lineup is passed straight into GetHeroCombatPower.
        for (int i = 0; i < heros.Count; i++)
        {
            // Stores power computed with the player's full pet list, tag dictionaries and active
            // star, the same inputs GetAllHeroCombatPower uses.
            heros[i].FightPower = GetHeroCombatPower(GetHeroLineupInfo(heros[i].id), PlayerData.Pets.ToArray(),
                UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar,
                UI_HeroCollectMain.HeroTagCollectHeroStarsDic);
        }
    }

    /// <summary>
    /// Same computation as RefreshHerosFightPower, applied to every hero in PlayerData.Heros. The
    /// optional callback runs once, after all values are stored.
    /// </summary>
    public static void RefreshAllHeroFightPower(Action callback = null)
    {
        for (int i = 0; i < Heros.Count; i++)
        {

            Heros[i].FightPower = GetHeroCombatPower(GetHeroLineupInfo(Heros[i].id), PlayerData.Pets.ToArray(),
                UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar,
                UI_HeroCollectMain.HeroTagCollectHeroStarsDic);
        }
        if (callback != null)
            callback();
    }

    /// <summary>
    /// Stores a table-derived power for each owned war machine, then runs the optional callback
    /// once.
    /// </summary>
    public static void RefreshAllCannonFightPower( Action callback = null)
    {
        for (int i = 0; i < PlayerData.Cannons.Count; i++)
        {
            // Each owned war machine Id must have a war machine table row, because BasePow and
            // IncPow are read from it directly.
            tbl_CannonInfo c_info = GameData.FindCannonInfo(PlayerData.Cannons[i].id);
            tbl_HeroInfo info = GameData.FindCharacterInfo(c_info.ID);
            // War machine power comes straight from the table, BasePow + IncPow * level, and not
            // from battle stats. Example: 1000 + 50*10 = 1500.
            PlayerData.Cannons[i].FightPower = c_info.BasePow + c_info.IncPow * PlayerData.Cannons[i].level;
        }
        if (callback != null)
            callback();
    }

    /// <summary>
    /// 计算英雄总属性（返回计算的比例）
    /// </summary>
    public static int[] GetHeroRatioAttr(NTM_Hero hero)
    {
        // Slots are filled in the fixed order MAXHP, ATK, DEF, SPD.
        int[] attr = new int[4];
        // The hero's four final stats, rounded, ordered as HP, ATK, DEF, SPD. GetHeroRareUpDes
        // compares two of these arrays.
        BattleObject heroBattleInfo = GetBattleHeroData(GetHeroLineupInfo(hero.id), PlayerData.Pets.ToArray(), 
            UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar,  UI_HeroCollectMain.HeroTagCollectHeroStarsDic);

        // Rounding is to the nearest int. Mathf.RoundToInt sends an exact .5 to the even
        // neighbour, so a value of 2.5 becomes 2.
        attr[0] = Mathf.RoundToInt(heroBattleInfo.GetValue(ObjectFields.OBJECT_FIELD_MAXHP));
        attr[1] = Mathf.RoundToInt(heroBattleInfo.GetValue(ObjectFields.OBJECT_FIELD_ATK));
        attr[2] = Mathf.RoundToInt(heroBattleInfo.GetValue(ObjectFields.OBJECT_FIELD_DEF));
        attr[3] = Mathf.RoundToInt(heroBattleInfo.GetValue(ObjectFields.OBJECT_FIELD_SPD));

        return attr;
    }

    /// <summary>
    /// 英雄战力
    /// </summary>
    /// <param name="lv"></param>
    /// <returns></returns>
    public static int GetHeroCombatPower(NTM_LineUp hero, NTM_Pet[] pets=null, Dictionary<int, List<int>> Tags = null, int ActiveStar = 0, Dictionary<int, int> TagStar = null)
    {
        // The BattleObject is built fresh from the lineup, so the power follows whatever
        // equipment, badges and tags the lineup and arguments carry at this moment.
        BattleObject heroBattleInfo = GetBattleHeroData(hero, pets, Tags, ActiveStar, TagStar);
        //配表乘以一百
        float combatPower = 0f;
        // index walks through fightweight across both stat loops, and is not reset between them.
        int index = 0;
        // Sums the four base stats from MAXHP through SPD, each times its weight in
        // fightweight[0..3]; this relies on those enum values being contiguous and ordered.
        for (int i = (int)ObjectFields.OBJECT_FIELD_MAXHP; i <= (int)ObjectFields.OBJECT_FIELD_SPD; i++)
        {
            // Example: MAXHP 10000 at weight 0.03 adds 300, and ATK 2000 at weight 0.15 adds
            // another 300.
            combatPower += heroBattleInfo.GetValue((ObjectFields)i) * fightweight[index];
            index++;
        }
        // The multiplier starts at 1, so with every ratio field at 0 the stat sum is left
        // unchanged.
        float ratio = 1;
        // index carries on from 4, so the ratio fields from CRIT through DAMAGEDOWNPCT take
        // fightweight[4..11]; each adds weight/100 of its value to a multiplier that starts at 1.
        // Example: one ratio field of 20 with weight 0.015 gives 1 + 20*0.015/100 = 1.003.
        for (int i = (int)ObjectFields.OBJECT_FIELD_CRIT; i <= (int)ObjectFields.OBJECT_FIELD_DAMAGEDOWNPCT; i++)
        {
            // Division by 100 is in float arithmetic, since GetValue and the weight are floats.
            ratio += heroBattleInfo.GetValue((ObjectFields)i) * fightweight[index] / 100;
            index++;
        }
        // The multiplier scales only the stat sum; skill levels and the combo weight are added
        // after it and are never scaled.
        combatPower *= ratio;

        // Ids below 80000 are heroes, ids from 80000 up are war machines; only heroes add skill
        // levels. Slots 4 and 5 of SkillLevel are skipped, so the array needs at least 8 entries.
        if (hero.id < 80000)
        {
            // Each counted skill level adds skillweight (8) points, so six skills at level 10 add
            // 480.
            combatPower += skillweight * hero.SkillLevel[0];
            combatPower += skillweight * hero.SkillLevel[1];
            combatPower += skillweight * hero.SkillLevel[2];
            combatPower += skillweight * hero.SkillLevel[3];
            combatPower += skillweight * hero.SkillLevel[6];
            combatPower += skillweight * hero.SkillLevel[7];
        }

        //连携技
        if (hero.skillBadge != null)
        {
            // The combo row is found by the hero's SkillBadge Id, while rarity and star come from
            // the combo skill object built into the lineup.
            tbl_SickSkillInfo sickSkillInfo = ItemWrapper.GetSickSkillInfo(hero.SkillBadge);
            combatPower += HeroWrapper.GetComboWeight(sickSkillInfo.ID, hero.skillBadge.Rare, hero.skillBadge.Star);
        }

        // The float total is truncated toward zero, not rounded.
        return (int)combatPower;
    }

    /// <summary>
    /// 宠物战力
    /// </summary>
    /// <returns></returns>
    public static int GetPetCombatPower(NTM_Pet pet)
    {
        // Power is a flat base, plus per-level growth that rises with star, plus one tier value
        // for each recognised skill.
        int CombatPower = 0;
        // A null pet has power 0 and reads no table.
        if (pet == null) return 0;
        tbl_PetAttr petAttr = GameData.GetPetAttrInfo(pet.id);
        // Example: BasePow 500, LvIncPow 20, StarIncPow 5, level 11 and Star 3 give 500 + 10 * (20
        // + 2 * 5) = 800.
        CombatPower = petAttr.BasePow + (pet.level - 1) * (petAttr.LvIncPow + (pet.Star - 1) * petAttr.StarIncPow);

        // index is shared across loop passes; the switch sets it only for a known rarity.
        int index = 0;
        if (pet.Skill != null)
        {
            for (int i = 0; i < pet.Skill.Length; i++)
            {
                // Skill and SkillLv are parallel by position, so SkillLv needs an entry for each
                // Skill slot that is read.
                tbl_PetSkill skillAttr = GameData.GetPetSkillInfo(pet.Skill[i]);
                if (skillAttr == null)
                {
                    // Skill Ids are read in order until the first one the table does not know; the
                    // rest are ignored.
                    break;
                }
                // A skill level at or beyond the Rare array length reads the last entry; otherwise
                // it reads entry level-1.
                int skilllv = pet.SkillLv[i] >= skillAttr.Rare.Length ? skillAttr.Rare.Length - 1 : pet.SkillLv[i] - 1;

                // A rarity value outside 0,1,3,6,10 leaves index at the previous skill's tier, or
                // 0 for the first skill.
                switch (skillAttr.Rare[skilllv])
                {
                    case 0:
                        index = 0;
                        break;
                    case 1:
                        index = 1;
                        break;
                    case 3:
                        index = 2;
                        break;
                    case 6:
                        index = 3;
                        break;
                    case 10:
                        index = 4;
                        break;
                }
                // Example: two skills at rarities 1 and 6 add 890 + 2470 = 3360 on top of the base
                // and level part.
                CombatPower += petskillPowerTb[index];
            }
        }
        return CombatPower;
    }

    //================竞技场==================

    /// <summary>
    /// 计算防守队伍战力
    /// </summary>
    /// <returns></returns>
    public static int GetArenaTeamCombatPower()
    {
        int CombatPower = 0;
        // Arena defence slots are read as hero Ids here, through GetHeroByID, while the pet slots
        // below are read as pet indexes.
        List<int> Team = PlayerData.ArenaDefTeam;
        for (int i = 0; i < Team.Count; i++)
        {
            int index = Team[i];
            // 0 marks an empty defence slot.
            if (index == 0)
            {
                continue;
            }
            NTM_Hero hero = GetHeroByID(index);
            // A slot whose Id is not owned adds nothing, rather than failing.
            if (hero != null)
            {
                CombatPower += GetHeroCombatPower(GetHeroLineupInfo(hero.id), PlayerData.Pets.ToArray(),
                    UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar,
                    UI_HeroCollectMain.HeroTagCollectHeroStarsDic);
            }
        }

        // The pet lineup here is the player's general PetLineup, not a separate arena list.
        List<int> PetTeam = PlayerData.PetLineup;
        for (int i = 0; i < PetTeam.Count; i++)
        {
            int index = PetTeam[i];
            if (index == 0)
            {
                continue;
            }
            NTM_Pet pet = GetPetByIndex(index);
            if (pet != null)
            {
                // Pets count through GetPetCombatPower (base, level and skill rarity tiers), a
                // different formula from the birth and pool skill sum that GetTargetCombatPower
                // uses.
                CombatPower += GetPetCombatPower(pet);
            }
        }
        return CombatPower;
    }


    /// <summary>
    /// 根据队伍的index计算战斗力
    /// </summary>
    public static int GetCombatPowerByTeamIndexs(List<int> teamIndexs, List<int> petTeam, bool isCheck = false)
    {
        // Six hero slots and three pet slots are fixed, so teamIndexs can hold at most 6 entries
        // and petTeam at most 3.
        NTM_LineUp[] lineup = new NTM_LineUp[6];
        for (int index = 0; index < teamIndexs.Count; index++)
        {
            int heroIndex = teamIndexs[index];
            // Zero or negative indexes leave the slot empty.
            if (heroIndex <= 0)
            {
                lineup[index] = null;
            }
            else
            {
                // Indexes are tried against heroes first, then against war machines.
                NTM_Hero hero = GetHeroByIndex(heroIndex);
                // An index that is not a hero is read as a war machine index. When isCheck is set,
                // a failed integrity check forces a relogin and the method returns 0.
                if (hero == null)
                    hero = GetCannonByIndex(heroIndex);
                // With isCheck set, the index must resolve in one of the two lists, because
                // checkData is called on the result directly.
                if (isCheck && !hero.checkData())
                {
                    CoroutineHost.DataErrForceRelogin();
                    return 0;
                }
                // The equipment integrity check runs whether or not isCheck is set, and the
                // equipment list for the Id must not be null.
                List<NTM_Equipment> tempequips = EquipWrapper.GetHeroEquipsByID(hero.id);
                for (int i = 0; i < tempequips.Count; i++)
                {
                    if (!tempequips[i].checkData())
                    {
                        CoroutineHost.DataErrForceRelogin();
                        return 0;
                    }
                }

                // The lineup is rebuilt from the character's Id, so the index above only selects
                // which character fills the slot.
                lineup[index] = GetHeroLineupInfo(hero.id);
            }
        }

        // Pet slot positions follow petTeam, and unset positions stay null.
        NTM_Pet[] PetTeam = new NTM_Pet[3];
        for (int index = 0; index < petTeam.Count; index++)
        {
            int petIndex = petTeam[index];
            // Only exactly 0 marks an empty pet slot; any other value goes to GetPetByIndex.
            if (petIndex == 0)
            {
                PetTeam[index] = null;
            }
            else
            {
                NTM_Pet pet = GetPetByIndex(petIndex);
                // With isCheck off, an index that finds no pet leaves the slot null, and
                // GetTargetCombatPower skips it.
                if (isCheck && !pet.checkData())
                {
                    CoroutineHost.DataErrForceRelogin();
                    return 0;
                }
                PetTeam[index] = pet;
            }
        }
        // No pets' table data, tags or star are passed here, so the result can differ from
        // GetTeamCombatPower.
        return GetTargetCombatPower(lineup, PetTeam);
    }

    /// <summary>
    /// Unlike GetCombatPowerByTeamIndexs, the hero list here holds Ids, not indexes. Pets are still
    /// looked up by index.
    /// </summary>
    public static int GetCombatPowerByTeamIDs(List<int> teamIds, List<int> petTeam)
    {
        // Six hero slots and three pet slots, as in GetCombatPowerByTeamIndexs, so the input lists
        // can hold at most 6 and 3 entries.
        NTM_LineUp[] lineup = new NTM_LineUp[6];
        for (int index = 0; index < teamIds.Count; index++)
        {
            int heroId = teamIds[index];
            // Only exactly 0 is an empty hero slot here; negative values are looked up as Ids.
            if (heroId == 0)
            {
                lineup[index] = null;
            }
            else
            {
                // An Id the player does not own yields a null lineup, which GetTargetCombatPower
                // then skips. No integrity checks run on this path.
                lineup[index] = GetHeroLineupInfo(heroId);
            }
        }

        NTM_Pet[] PetTeam = new NTM_Pet[3];
        for (int index = 0; index < petTeam.Count; index++)
        {
            int petIndex = petTeam[index];
            if (petIndex == 0)
            {
                PetTeam[index] = null;
            }
            else
            {
                NTM_Pet pet = GetPetByIndex(petIndex);
                PetTeam[index] = pet;
            }
        }
        // No tags or active star are passed, so each hero is built with the defaults of
        // GetBattleHeroData.
        return GetTargetCombatPower(lineup, PetTeam);
    }

    /// <summary>
    /// 计算战斗力
    /// </summary>
    public static int GetTeamCombatPower(bool isCheck = false)
    {
        // PlayerData.Team holds character indexes; 0 or below is an empty slot.
        List<int> Team = PlayerData.Team;
        List<NTM_LineUp> lineup = new List<NTM_LineUp>();
        for (int index = 0; index < Team.Count; index++)
        {
            // A positive index that is not a hero must belong to a war machine, because
            // GetCannonByIndex(...).id is read with no null check.
            if (Team[index] > 0)
            {
                // The second GetHeroByIndex call on the next line is served from the StaticData
                // cache that the first call filled.
                if (GetHeroByIndex(Team[index]) != null)
                {
                    lineup.Add(GetHeroLineupInfo(GetHeroByIndex(Team[index]).id));
                }
                else
                {
                    // The war machine index is converted to its Id, and GetHeroLineupInfo finds it
                    // because GetHeroByID falls through to war machines.
                    lineup.Add(GetHeroLineupInfo(GetCannonByIndex(Team[index]).id));
                }

            }
            else
            {
                lineup.Add(null);
            }
        }

        // Unlike the index and Id totals, this passes the player's full pet list plus tag
        // collections and active star, so every pet with OnBattle set adds its skill power.
        return GetTargetCombatPower(lineup.ToArray(), PlayerData.Pets.ToArray(),
            UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, 
            UI_HeroCollectMain.HeroTagCollectHeroStarsDic);
    }


    /// <summary>
    /// WorldBossTeam goes to the Id-based total, so its entries are read as character Ids, and 0 is
    /// an empty slot.
    /// </summary>
    public static int GetWorldBossTeamCombatPower()
    {
        // world boss team
        List<int> teamIndexs = PlayerData.WorldBossTeam;

        // pet
        List<int> petTeam = PlayerData.PetLineup;
        // Pets come from the general PetLineup as indexes, as in the other team totals.
        return GetCombatPowerByTeamIDs(teamIndexs, petTeam);
    }

    public static int GetRobGoldDefTeamCombatPower(int teamIndex = 0)
    {
        // RobGoldDefenseTeam holds one list per defence team; teamIndex chooses which one is
        // measured.
        List<List<int>> defsTeamIndexs = PlayerData.RobGoldDefenseTeam;
        // Falls back to six empty slots when no defence team exists at teamIndex.
        List<int> teamIndexs = new List<int>() { 0, 0, 0, 0, 0, 0 };
        // An out-of-range teamIndex or a null team falls back to the six empty slots, giving a
        // power from pets only.
        if(defsTeamIndexs.Count>teamIndex && defsTeamIndexs[teamIndex]!=null)
            teamIndexs=defsTeamIndexs[teamIndex];

        // pet
        List<int> petTeam = PlayerData.PetLineup;
        return GetCombatPowerByTeamIDs(teamIndexs, petTeam);
    }

    /// <summary>
    /// The attack team list also goes to the Id-based total, so its entries are read as character
    /// Ids.
    /// </summary>
    public static int GetRobGoldAtkTeamCombatPower()
    {
        List<int> teamIndexs = PlayerData.RobGoldAttackTeam;

        // pet
        List<int> petTeam = PlayerData.PetLineup;
        return GetCombatPowerByTeamIDs(teamIndexs, petTeam);
    }

    /// <summary>
    /// Sorts in descending FightPower order.
    /// </summary>
    private static int sortedHero(NTM_Hero a, NTM_Hero b)
    {
        // Returns 1 when a is weaker, so stronger entries sort first. List.Sort is not stable, so
        // entries with equal power can swap places between sorts.
        if (a.FightPower < b.FightPower)
            return 1;
        else if (a.FightPower == b.FightPower)
            return 0;
        else
            return -1;
    }

    /// <summary>
    /// 获取玩家最大战力的编队
    /// </summary>
    /// <returns></returns>
    public static int GetMaxCombatPower(bool isCheck = false)
    {
        // Measures the best possible team as the three strongest heroes plus the strongest war
        // machine, using stored FightPower values.
        int combatpower = 0;
        for (int i = 0; i < PlayerData.Cannons.Count; i++)
        {
            // Only war machines get a fresh power here; heroes are ranked by whatever FightPower
            // they already hold, so that must be current beforehand.
            NTM_Hero cannon = PlayerData.Cannons[i];
            if (isCheck && !cannon.checkData())
            {
                CoroutineHost.DataErrForceRelogin();
                return 0;
            }
            // War machine power here comes from battle stats without pets or tags, not from the
            // table formula used by RefreshAllCannonFightPower.
            int power = GetHeroCombatPower(GetHeroLineupInfo(cannon.id));
            cannon.FightPower = power;
        }

        // Sorting reorders PlayerData.Heros and Cannons in place.
        PlayerData.Heros.Sort(sortedHero);
        // After sorting, index 0 of each list is the strongest entry.
        if (PlayerData.Cannons != null && PlayerData.Cannons.Count > 0)
        {
            PlayerData.Cannons.Sort(sortedHero);
        }

        // Example: hero powers 900, 800, 700 and 600 with a best war machine of 500 give 900 + 800
        // + 700 + 500 = 2900.
        for (int i = 0; i < 3 && i < PlayerData.Heros.Count; i++)
        {
            combatpower += PlayerData.Heros[i].FightPower;
        }

        // With no war machines, the total is the heroes alone.
        if (PlayerData.Cannons != null && PlayerData.Cannons.Count > 0)
        {
            combatpower += PlayerData.Cannons[0].FightPower;
        }

        return combatpower;
    }

    /// <summary>
    /// 获取英雄总战力
    /// </summary>
    /// <param name="isCheck"></param>
    /// <returns></returns>
    public static int GetAllHeroCombatPower(bool isCheck = false)
    {
        // Sums and stores the power of every permanent hero, optionally checking data integrity
        // first.
        int combatpower = 0;
        for (int i = 0; i < PlayerData.Heros.Count; i++)
        {
            NTM_Hero hero = PlayerData.Heros[i];
            // Integrity is checked before the limittime test, so time-limited heroes are checked
            // too.
            if (isCheck)
            {
                if (!hero.checkData())
                {
                    CoroutineHost.DataErrForceRelogin();
                    return 0;
                }

                // The equipment list must not be null when isCheck is set; any item that fails
                // checkData forces a relogin and returns 0.
                List<NTM_Equipment> tempequips = EquipWrapper.GetHeroEquipsByID(hero.id);
                for (int j = 0; j < tempequips.Count; j++)
                {
                    if (!tempequips[j].checkData())
                    {
                        CoroutineHost.DataErrForceRelogin();
                        return 0;
                    }
                }
            }

            // Time-limited heroes (limittime not 0) are left out of the total, and their
            // FightPower is not updated.
            if (hero.limittime == 0)
            {
                // Built with the player's full pet list, tag collections and active star, the same
                // inputs RefreshAllHeroFightPower uses.
                int heroPower = GetHeroCombatPower(GetHeroLineupInfo(PlayerData.Heros[i].id), PlayerData.Pets.ToArray(),
                    UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar,
                    UI_HeroCollectMain.HeroTagCollectHeroStarsDic);
                combatpower += heroPower;
                // The value just summed is stored on the hero, so later sorts by FightPower see
                // it.
                PlayerData.Heros[i].FightPower = heroPower;
            }
        }
        return combatpower;
    }
    
    #endregion

    /// <summary>
    /// 通过英雄id查找英雄碎片数量
    /// </summary>
    /// <param name="heroID"></param>
    /// <returns></returns>
    public static int GetHeroSpriteCount(int heroID)
    {
        // Returns how many of the hero's SpiritID item the player holds. The hero table row must
        // exist, because SpiritID is read without a null check.
        tbl_HeroInfo fhi = HeroWrapper.FindHeroInfo(heroID);
        return ItemWrapper.GetItemCount(fhi.SpiritID);
    }

    /// <summary>
    /// 得到英雄升降星所需物品数量
    /// </summary>
    public static int FindHeroEvoCost(int heroId, int star)
    {
        // Linear scan for the first row matching both Id and star. Pet Ids are looked up in the
        // same table, and callers pass star 0 when checking whether a character can be made.
        List<tbl_HeroEvoCost> infoList = GameDataBase.GetData<tbl_HeroEvoCost>();
        for (int i = 0; i < infoList.Count; i++)
        {
            tbl_HeroEvoCost costInfo = infoList[i];
            if (costInfo.ID == heroId && costInfo.Star == star)
            {
                return costInfo.SpiritNum;
            }
        }
        // No matching row gives 0. Callers differ on that: IsHaveHeroCanMadeById rejects it, while
        // count >= 0 comparisons elsewhere accept it.
        return 0;
    }

    /// <summary>
    /// 找到在碎片中的英雄id
    /// </summary>
    /// <returns></returns>
    public static List<int> GetHeroIdListInSprite()
    {
        // Lists table hero Ids in the shard range that the player does not own yet.
        List<tbl_HeroInfo> heroInfo = GameDataBase.GetData<tbl_HeroInfo>();
        List<NTM_Hero> herosAll = PlayerData.Heros;
        List<int> herosId = new List<int>();
        List<int> heroAttrIds = new List<int>();
        for (int i = 0; i < herosAll.Count; i++)
        {
            // Owned Ids go into a list, so each Contains check below is a linear scan.
            heroAttrIds.Add(herosAll[i].id);
        }
        for (int i = 0; i < heroInfo.Count; i++)
        {
            // Table order decides the order of the result.
            int id = heroInfo[i].ID;
            // Ids above 20000 and the player character (Identity 0) are never listed as shard-only
            // heroes.
            if (id > 20000 || heroInfo[i].Identity == 0) continue;
            // Duplicated table Ids would be listed once per row.
            if (!heroAttrIds.Contains(heroInfo[i].ID))
            {
                herosId.Add(heroInfo[i].ID);
            }
        }
        return herosId;
    }

    /// <summary>
    /// 找到当前等级的英雄经验上限等信息
    /// </summary>
    public static tbl_PlayerInfo GetPlayerInfoByLevel(int lv)
    {
        // The table must be sorted by ascending Lv. Returns the last row whose Lv is not above lv.
        // Example: rows at Lv 1, 5 and 10 with lv 7 return the Lv 5 row.
        List<tbl_PlayerInfo> playerInfo = GameDataBase.GetData<tbl_PlayerInfo>();
        for (int i = 0; i < playerInfo.Count; i++)
        {
            // If the first row's Lv already exceeds lv, i - 1 is -1 and the indexer throws.
            if (playerInfo[i].Lv > lv)
            {
                return playerInfo[i - 1];
            }
        }
        // A level at or past the last row returns the last row; an empty table throws here.
        return playerInfo[playerInfo.Count - 1];
    }

    /// <summary>
    /// 找到上阵人数上限数据
    /// </summary>
    public static int GetFormationInfoByLevel(int lv)
    {
        // Stays 0 when lv is below the first row's Lv.
        int formaNum = 0;
        List<tbl_PlayerInfo> playerInfo = GameDataBase.GetData<tbl_PlayerInfo>();
        for (int i = 0; i < playerInfo.Count; i++)
        {
            // Same lookup rule as GetPlayerInfoByLevel: the last row whose Lv is not above lv, so
            // the last row when lv is at or beyond it.
            if (playerInfo[i].Lv > lv)
            {
                break;
            }
            // Each row at or below lv overwrites the value, so the last such row wins.
            formaNum = playerInfo[i].FormationNum;
        }
        return formaNum;
    }

    /// <summary>
    /// 解析获取当前上阵人数上限和已经上阵人数
    /// </summary>
    public static int GetFormationInfo(out int hasNum)
    {
        // Returns the formation limit for the leader's level and, through hasNum, how many team
        // slots are filled.
        int formaNum = 0;
        // The formation limit follows the hero at index 1; hasNum counts team slots that are
        // greater than 0.
        NTM_Hero leader = GetHeroByIndex(1);
        // GetHeroByIndex(1) must find a hero, because its level is read below with no null check.
        List<tbl_PlayerInfo> playerInfo = GameDataBase.GetData<tbl_PlayerInfo>();
        for (int i = 0; i < playerInfo.Count; i++)
        {
            if (playerInfo[i].Lv > leader.level)
            {
                break;
            }
            formaNum = playerInfo[i].FormationNum;
        }
        int templeaderHasNum = 0;
        // GetHeroTeam returns PlayerData.Team directly, so counting reads the current team.
        List<int> ids = GetHeroTeam();
        for (int i = 0; i < ids.Count; i++)
        {
            // Only positive slots count; 0 and negative slots are empty.
            if (ids[i] > 0)
            {
                templeaderHasNum++;
            }
        }
        hasNum = templeaderHasNum;
        return formaNum;
    }

    /// <summary>
    /// 根据角色Lv获取好友上限
    /// </summary>
    /// <returns></returns>
    public static int GetFriendMaxByLv(int Lv)
    {
        // Exact level match only, unlike the range lookup in GetPlayerInfoByLevel; a level with no
        // row gives 0.
        List<tbl_PlayerInfo> playerInfo = GameDataBase.GetData<tbl_PlayerInfo>();
        for (int i = 0; i < playerInfo.Count; i++)
        {
            if (playerInfo[i].Lv ==Lv)
            {
                return playerInfo[i].FriendMax;
            }
        }
        return 0;
    }

    /// <summary>
    /// 根据等级获得宠伴保护位
    /// </summary>
    /// <param name="Lv"></param>
    /// <returns></returns>
    private static int GetPetProtectNumByLv(int Lv)
    {
        // Same exact-match lookup for the PetProtectNum column, with 0 when no row matches.
        List<tbl_PlayerInfo> playerInfo = GameDataBase.GetData<tbl_PlayerInfo>();
        for (int i = 0; i < playerInfo.Count; i++)
        {
            if (playerInfo[i].Lv == Lv)
            {
                return playerInfo[i].PetProtectNum;
            }
        }
        return 0;
    }
    
    /// <summary>
    /// 获得宠物保护位置
    /// </summary>
    /// <returns></returns>
    public static int GetPetProtectNum()
    {
        // Returns the fixed value 1 whatever the player's level.
        return 1;
    }

    /// <summary>
    /// 获得宠物保护位解锁描述
    /// </summary>
    /// <returns></returns>
    public static List<string> GetPetTeamUnlockDes()
    {
        // One localized line is built for each locked protect slot.
        List<string> str = new List<string>();
        // With num fixed at 1, the loop builds lines for slots 2 and 3.
        int num = GetPetProtectNum();
        // Builds one unlock line for each pet protect slot from num+1 up to 3, giving the player
        // level and VIP level that unlock it. A level stays 0 when no row matches.
        for (int i = num; i < 3; i++)
        {
            // Both levels reset for each slot, so an unmatched table leaves that slot's numbers at
            // 0.
            int lv = 0;
            int vipLv = 0;
            // The first player row whose PetProtectNum equals the slot number gives the level, so
            // row order matters.
            List<tbl_PlayerInfo> playerInfo = GameDataBase.GetData<tbl_PlayerInfo>();
            for (int j = 0; j < playerInfo.Count; j++)
            {
                if (playerInfo[j].PetProtectNum == i + 1)
                {
                    lv = playerInfo[j].Lv;
                    break;
                }
            }
            // The VIP table is searched the same way, and its first matching row wins.
            List<tbl_VipConfig> tbl_VipConfig = GameDataBase.GetData<tbl_VipConfig>();
            for (int k = 0; k < tbl_VipConfig.Count; k++)
            {

                if (tbl_VipConfig[k].PetProtectNum == i + 1)
                {
                    vipLv = tbl_VipConfig[k].VIPLv;
                    break;
                }
            }

            // The PetUnlockTips text receives the player level as {0} and the VIP level as {1}.
            str.Add(string.Format(GameData.GetLocalText("HeroWrapper", "PetUnlockTips"),lv,vipLv));
        }
        return str;
    }

    /// <summary>
    /// 获得所有的英雄ID
    /// </summary>
    /// <returns></returns>
    public static List<int> GetHeroIdList()
    {
        // Collects every table hero Id in the two bands, in table order.
        List<tbl_HeroInfo> HeroInfo = GameDataBase.GetData<tbl_HeroInfo>();
        List<int> heroId = new List<int>();
        for (int i = 0; i < HeroInfo.Count; i++)
        {
            int id = HeroInfo[i].ID;
            // Id bands 10001-29999 and 60001-69999, both ends excluded.
            if ((id > 10000 && id < 30000)||(id>60000 && id<70000))
            {
                heroId.Add(HeroInfo[i].ID);
            }
        }
        return heroId;
    }
    /// <summary>
    /// 通过英雄id查询英雄的3D模型地址
    /// </summary>
    /// <param name="heroID"></param>
    /// <returns></returns>
    public static string FindHero3DPath(int heroID)
    {
        // The hero table row and its resource row must exist; the first Model3D entry is the path
        // returned.
        return GameData.FindResInfo(HeroWrapper.FindHeroInfo(heroID).LookID).Model3D[0];
    }

    /// <summary>
    /// 通过英雄id查询英雄的3D模型地址
    /// </summary>
    /// <param name="heroID"></param>
    /// <returns></returns>
    public static string FindHero3DPath(int heroID,int heroStar)
    {
        // Chooses the model by Identity, so war-machine-style characters can change model with
        // star.
        tbl_HeroInfo fhi = HeroWrapper.FindHeroInfo(heroID);
        if (fhi.Identity == 8)
        {
            // Identity 8 characters pick their model by star from LookIDs; all others use LookID.
            return GameData.FindResInfo(fhi.LookIDs[heroStar]).Model3D[0];
        }

        // Every Identity other than 8 uses the single LookID, whatever the star.
        return GameData.FindResInfo(fhi.LookID).Model3D[0];
    }

    public static string FindCannon3DPath(NTM_LineUp hero)
    {
        // War machines always take their look from LookIDs by star, so hero.Star must be a valid
        // index into that array.
        tbl_HeroInfo fhi = GameData.FindCharacterInfo(hero.id);
        return GameData.FindResInfo(fhi.LookIDs[hero.Star]).Model3D[0];
    }

    //==================================宠伴功能相关=====================================

    /// <summary>
    /// 找到宠物下一等级升级所需经验值
    /// </summary>
    public static int GetPetNextExpByLv(int lv)
    {
        // Linear scan for the level's exp cost; a level with no row gives 0.
        List<tbl_PetExp> loc = GameDataBase.GetData<tbl_PetExp>();
        for (int i = 0; i < loc.Count; i++)
        {
            if (loc[i].Lv == lv)
            {
                return loc[i].Exp;
            }
        }
        return 0;
    }

    /// <summary>
    /// 增加宠物经验后改变的等级及经验值
    /// </summary>
    /// <returns></returns>
    public static int[] PetPlusExpInfo(int petId, int curLevel, int curExp, int ExpValue)
    {
        // Result layout: [0] levels gained, [1] new level, [2] exp within that level, [3] exp left
        // over past the cap. Stored pet data is not changed.
        int[] num = new int[4];
        NTM_Pet pet = GetPetByID(petId);
        //增加经验
        int tempExp = curExp + ExpValue;
        int tempLv = curLevel;
        int starLv = 0;//星级提升
        int lvUpExp = 0;
        int spareExp = 0;
        // Example: level 5 with costs 100 at level 5 and 150 at level 6, current exp 30 and 300
        // added: 330 pays 100 to reach level 6 with 230, then 150 to reach level 7 with 80, and
        // stops if 80 is below level 7's cost.
        while (true)
        {
            // Level-up cost comes from the pet exp table; a level with no row costs 0, which this
            // loop would never get past.
            lvUpExp = GetPetNextExpByLv(tempLv);
            if (tempExp < lvUpExp)
            {
                break;
            }
            tempExp -= lvUpExp;
            tempLv += 1;
        }
        // The player character's level caps the pet's level.
        int playerLv = Player.level;
        if (tempLv > playerLv)
        {
            // Walks back down to the player level, returning each level's cost to tempExp so it
            // becomes total exp above playerLv's start.
            while (true)
            {
                // The cost of the level below is fetched before the equality test, so the last
                // fetch before the break is never added.
                lvUpExp = GetPetNextExpByLv(tempLv - 1);
                // Example: tempLv 8 and playerLv 6: the cost of level 7 is added and tempLv
                // becomes 7, then the cost of level 6 is added and tempLv becomes 6, then the loop
                // stops.
                if (tempLv == playerLv)
                {
                    break;
                }
                tempExp += lvUpExp;
                tempLv--;
            }
            tempLv = playerLv;
            lvUpExp = GetPetNextExpByLv(tempLv);
            // At the cap, the bar shows full (tempExp = cost) and the remainder goes into
            // spareExp. Example: cost 100 and 130 exp gives exp 100 and spare 30.
            spareExp = tempExp - lvUpExp;
            tempExp = lvUpExp;
            starLv = tempLv - curLevel;//星级提升
        }
        else
        {
            starLv = tempLv - curLevel;//星级提升
        }
        // starLv is the number of levels gained, 0 when the exp did not reach the next level.
        num[0] = starLv;
        num[1] = tempLv;
        num[2] = tempExp;
        num[3] = spareExp;
        return num;
    }

    /// <summary>
    /// 喂养宠物后减少的等级及经验
    /// </summary>
    public static int[] PetSubExpInfo(int petId, int curLevel, int curExp, int ExpValue, int SpareExp)
    {
        // Works out the level and exp after taking exp back off a pet; stored pet data is not
        // changed.
        int[] num = new int[4];
        NTM_Pet pet = GetPetByID(petId);
        // When the removed exp fits in the overflow, only the overflow shrinks. Example: spare 30
        // and ExpValue 20 leave spare 10, with level and exp unchanged.
        if (ExpValue <= SpareExp)
        {
            num[0] = 0;
            num[1] = curLevel;
            num[2] = curExp;
            num[3] = SpareExp - ExpValue;
        }
        else
        {
            // Otherwise the overflow is used up first. Example: curExp 50, spare 30 and ExpValue
            // 100 give 50 - 100 + 30 = -20.
            int tempExp = curExp - ExpValue;
            tempExp += SpareExp;
            int tempLv = curLevel;
            int startLv = 0;
            int nextExp = 0;
            while (true)
            {
                // Each pass adds back the cost of the level below and drops one level. Example:
                // -20 with a level-4 cost of 100 at level 5 becomes 80 at level 4.
                nextExp = GetPetNextExpByLv(tempLv - 1);
                if (tempExp >= 0)
                {
                    break;
                }
                tempExp += nextExp;
                tempLv -= 1;
            }
            // num[0] holds the levels lost as a positive count, and the overflow in num[3] is
            // always 0 on this path.
            startLv = curLevel - tempLv;
            num[0] = startLv;
            num[1] = tempLv;
            num[2] = tempExp;
            num[3] = 0;
        }
        return num;
    }

    /// <summary>
    /// 获取宠物是否可进化
    /// </summary>
    public static long GetPetEvoOverSeconds(int petIndex)
    {
        // Looks up the pet index's timer by scanning the dictionary. -1 means no timer;
        // IsPetSkillCanChangeById treats 0 or a passed time as ready.
        Dictionary<int, long> PetSkillTimer = PlayerData.PetSkillTimer;
        foreach (var pair in PetSkillTimer)
        {
            if (pair.Key == petIndex)
                return pair.Value;
        }
        return -1;
    }

    /// <summary>
    /// 获取学习宠物技能的总时间描述
    /// </summary>
    public static string GetPetEvoTotalTime(int petId)
    {
        // The pet Id must be owned, because Times is read from the lookup with no null check.
        int Times = GetPetByID(petId).Times;
        // The display uses the next learn count (Times+1), while GetPetEvoTotalSecond uses Times.
        int second = GetPetLearnTime(Times + 1);
        // The localized texts take the number as {0}, the raw value below 60 and hours above it.
        if (second < 60) return string.Format(GameData.GetLocalText("HeroWrapper", "PetSkillMin"), second);
        // Over 60, second is treated as minutes and shown as hours to one decimal, truncated.
        // Example: 150 gives 1500/60 = 25, so 2.5.
        return string.Format(GameData.GetLocalText("HeroWrapper", "PetSkillHour"), (second * 10 / 60) / 10f);
    }

    private static int GetPetLearnTime(int Times)
    {
        // Returns the Minute of the first row whose Times matches the learn count.
        List<tbl_PetLearnSkillTime> PetLearnTime = GameDataBase.GetData<tbl_PetLearnSkillTime>();
        for (int i = 0; i < PetLearnTime.Count; i++)
        {
            if (PetLearnTime[i].Times == Times)
            {
                return PetLearnTime[i].Minute;
            }
        }
        // Counts beyond the table use the last row; an empty table throws here.
        return PetLearnTime[PetLearnTime.Count - 1].Minute;
    }

    /// <summary>
    /// 获取学习技能总时间的毫秒值
    /// </summary>
    public static long GetPetEvoTotalSecond(int petId)
    {
        // Uses the current count, so for the same pet this total can differ from the text shown by
        // GetPetEvoTotalTime.
        int Times = GetPetByID(petId).Times;
        int second = GetPetLearnTime(Times);
        // Minute becomes milliseconds: 30 minutes gives 1,800,000. This is int arithmetic, so it
        // overflows past about 35,791 minutes.
        return second * 60 * 1000;
    }

    /// <summary>
    /// 返回新技能的id
    /// </summary>
    public static int[] GetPetNewSkillId(int petIndex)
    {
        // The stored array is returned as it is, so changes to its elements reach
        // PlayerData.PetNewSkill.
        Dictionary<int, int[]> PetNewSkill = PlayerData.PetNewSkill;
        foreach (var pair in PetNewSkill)
        {
            if (pair.Key == petIndex)
            {
                return pair.Value;
            }
        }
        // When no new skills are stored, returns five zero Ids.
        return new int[5];
    }

    //=================================================================

    /// <summary>
    /// 当前等级经验值
    /// </summary>
    /// <returns></returns>
    public static int GetHeroLevelExp(int heroID, int level)
    {
        // The hero table row must exist, because Tier is read from it when a level row matches.
        tbl_HeroInfo heroInfo = FindHeroInfo(heroID);
        List<tbl_HeroExpInfo> heroExpInfo = GameDataBase.GetData<tbl_HeroExpInfo>();
        for (int i = 0; i < heroExpInfo.Count; i++)
        {
            tbl_HeroExpInfo expInfo = heroExpInfo[i];
            // The first row for the level decides the result.
            if (expInfo.Level == level)
            {
                // The exp cost column depends on the hero's Tier 0..4. Any other tier, or a
                // missing level row, gives 0.
                if (heroInfo.Tier == 0)
                {
                    return expInfo.Exp_Tier0;
                }
                else if (heroInfo.Tier == 1)
                {
                    return expInfo.Exp_Tier1;
                }
                else if (heroInfo.Tier == 2)
                {
                    return expInfo.Exp_Tier2;
                }
                else if (heroInfo.Tier == 3)
                {
                    return expInfo.Exp_Tier3;
                }
                else if (heroInfo.Tier == 4)
                {
                    return expInfo.Exp_Tier4;
                }
            }
        }
        return 0;
    }
    /// <summary>
    /// 针对英雄增加当前经验值之后所改变的等级和经验值
    /// </summary>
    /// <param name="ExpValue">增加的经验值</param>
    /// <returns>0 等级差，1 等级，2 经验</returns>
    public static int[] HeroEatExpInfo(int heroID, int ExpValue)
    {
        // Result layout: [0] levels gained, [1] new level, [2] exp within that level, [3] cost of
        // that level. The hero's stored level and exp are updated as well.
        int[] num = new int[4];

        // The hero must be owned; its level and exp are read and written with no null check.
        NTM_Hero hero = GetHeroByID(heroID);
        //增加经验后，判断等级提升了多少级
        int tempLv = hero.level;
        int tempExp = hero.exp + ExpValue;
        int starLv = 0;//星级提升
        int lvUpExp = 0;
        while (true)
        {
            // Example: level 5 with costs 100 and 150, current exp 40 and 250 added: 290 pays 100
            // (level 6, 190), then 150 (level 7, 40), and stops when 40 is below level 7's cost.
            lvUpExp = GetHeroLevelExp(heroID, tempLv);
            // A cost of 0 or less marks the top of the table and stops the loop.
            if (tempExp < lvUpExp || lvUpExp<=0)
            {
                break;
            }
            tempExp -= lvUpExp;
            tempLv += 1;
        }
        // The player character's level caps every hero's level.
        if (tempLv > Player.level)
        {
            // When capped at the player level, the exp bar is set to full for that level.
            tempLv = Player.level;
            // At the cap the exp equals that level's full cost, and any overflow past it is
            // dropped.
            tempExp = GetHeroLevelExp(heroID, tempLv);
            lvUpExp = tempExp;
            starLv = tempLv - hero.level;//星级提升
        }
        else
        {
            starLv = tempLv - hero.level;
        }
        num[0] = starLv;
        num[1] = tempLv;
        num[2] = tempExp;
        // The fourth slot repeats the new level's cost so the exp bar can be drawn against it.
        num[3] = GetHeroLevelExp(heroID, tempLv);
        //更新数据
        hero.level = tempLv;
        // The stored hero is changed, so each call adds the exp again.
        hero.exp = tempExp;
        return num;
    }

    public static bool IsHeroHint(int id)
    {
        // Always false, whatever the Id.
        return false;
    }

    #region About Teachment

    /// <summary>
    /// 设置出战整编队
    /// </summary>
    /// <param name="herolist">根据ID设置</param>
    public static void SetPlayerDataTeamByID(List<int> herolist)
    {
        // Builds the team from Ids, keeping the positions of herolist.
        List<int> heroindexList = new List<int>();
        for (int i = 0; i < herolist.Count; i++)
        {
            // GetHeroByID also matches war machines, so an owned war machine Id puts its index
            // into the team.
            if (HeroWrapper.GetHeroByID(herolist[i]) != null)
            {
                heroindexList.Add(HeroWrapper.GetHeroByID(herolist[i]).index);
            }
            else
            {
                // Ids not owned keep their position as an empty slot.
                heroindexList.Add(0);
            }
        }
        // Team gets hero indexes; Ids the player does not own become 0 (empty).
        PlayerData.Team = heroindexList;
    }
    
    /// <summary>
    /// 获取防守队伍
    /// </summary>
    public static List<List<int>> GetHeroDefenseTeam()
    {
        // Returns PlayerData.RobGoldDefenseTeam as it is; entries are later read as Ids by
        // GetRobGoldDefTeamCombatPower.
        return PlayerData.RobGoldDefenseTeam;
    }

    /// <summary>
    /// 获得攻击队伍
    /// </summary>
    public static List<int> GetHeroAttackTeam()
    {
        return PlayerData.RobGoldAttackTeam;
    }
    

    /// <summary>
    /// 获取出战的整编队
    /// </summary>
	public static List<int> GetHeroTeam()
    {
        // The team list returned here is PlayerData.Team itself, which holds character indexes.
        return PlayerData.Team;
    }

    /// <summary>
    /// 获取出战的整编队的备份
    /// </summary>
	public static List<int> GetHeroTeamBak()
    {
        return PlayerData.TeamBak;
    }

    /// <summary>
    /// 获取出战的整编队伍的ID
    /// </summary>
    public static List<int> GetHeroTeamID()
    {
        // Converts team indexes to character Ids, keeping positions; empty slots become 0.
        List<int> teamIds = GetHeroTeam();
		List<int> teamNpcIds =new List<int>();
       
		for(int i = 0;i<teamIds.Count;i++)
        {
            // Zero and negative indexes both become 0.
            if (teamIds[i] <= 0)
            {
                teamNpcIds.Add(0);
            }
            else
            {
                // Heroes are tried first, so an index present in both lists resolves to the hero.
                NTM_Hero hero = GetHeroByIndex(teamIds[i]);
                if (hero != null)
                {
					teamNpcIds.Add(hero.id);
                }
                else{
                    // Any index that is not a hero is read as a war machine; the index must exist
                    // in one of the two lists.
                    teamNpcIds.Add(GetCannonByIndex(teamIds[i]).id);
				}
                
            }
		}
        return teamNpcIds;
    }

    public static List<int> GetHeroIds()
    {
        // Returns owned hero Ids strictly between 10000 and 19000, in list order.
        List<NTM_Hero> heros = PlayerData.Heros;
        List<int> ret = new List<int>();
        for (int i = 0; i < heros.Count; i++)
        {
            // Characters outside this band, such as war machines, are left out.
            if (heros[i].id > 10000 && heros[i].id < 19000)
                ret.Add(heros[i].id);
        }

        return ret;
    }

    /// <summary>
    /// 获取 队伍中宝宝信息
    /// </summary>
    /// <returns></returns>
    public static List<PELVATIA_OtherPlayerPetInfo> GetTeamPetCampInfo()
    {
        // Only the pet Id is filled in each entry.
        List<PELVATIA_OtherPlayerPetInfo> OtherPlayerPetInfo = new List<PELVATIA_OtherPlayerPetInfo>();

        for (int i = 0; i < PlayerData.PetLineup.Count; i++)
        {
            // Slots that resolve to no pet are skipped, so the list can be shorter than PetLineup
            // and positions are not kept.
            NTM_Pet pet = GetPetByIndex(PlayerData.PetLineup[i]);
            if (pet != null)
            {
                PELVATIA_OtherPlayerPetInfo info = new PELVATIA_OtherPlayerPetInfo();
                info.id = pet.id;
                OtherPlayerPetInfo.Add(info);
            }
        }
        return OtherPlayerPetInfo;
    }

    /// <summary>
    /// 获取编队中英雄的信息
    /// </summary>
    /// <returns></returns>
    public static List<PELVATIA_OtherPlayerHeroInfo> GetTeamHeroInfo()
    {
        // Builds one info per team slot from the current team's Ids, keeping positions; empty
        // slots get id 0.
        List<int> Teams = GetHeroTeamID();
        List<PELVATIA_OtherPlayerHeroInfo> OtherPlayerHeroInfo = new List<PELVATIA_OtherPlayerHeroInfo>();
        for (int i = 0; i < Teams.Count; i++)
        {
            PELVATIA_OtherPlayerHeroInfo info = new PELVATIA_OtherPlayerHeroInfo();
            // Team Ids come from GetHeroTeamID, so each positive entry is an owned hero or war
            // machine Id.
            if (Teams[i] > 0)
            {
                info.id = Teams[i];
                // GetHeroByID also finds war machines, so they get Rare, Star and equipment here
                // as well.
                NTM_Hero hero = GetHeroByID(Teams[i]);
                info.Rare = hero.Rare;
                info.Star = hero.Star;
                // The hero's Equipids hold equipment indexes, which the loop below turns into
                // equipment Ids.
                int[] equips = hero.Equipids;
                info.Badge = hero.SkillBadge;
                info.HeroLineup =GetHeroLineupInfo(info.id);
                // Assumes hero.Equipids and info.Equipids both have six slots.
                for (int j = 0; j < 6; j++)
                {
                    if (equips[j] > 0)
                    {
                        // Each positive equipment index must resolve through
                        // GetPlayerEquipByIndex, because its id is read with no null check.
                        info.Equipids[j] = EquipWrapper.GetPlayerEquipByIndex(equips[j]).id;
                    }
                    else
                    {
                        info.Equipids[j] = 0;
                    }
                }
                //第一种解决方式，将hero数据
                if (info.id < 80000)
                {
                    // SkillLevel goes into a new array element by element, so later changes to the
                    // hero do not alter the info. War machines keep the info's default SkillLevel.
                    info.SkillLevel = new int[hero.SkillLevel.Length];
                    for (int j = 0; j < hero.SkillLevel.Length; j++)
                    {
                        info.SkillLevel[j] = hero.SkillLevel[j];
                    }
                }
            }
            else
            {
                // An empty slot still adds an entry, so the result has one entry per team slot.
                info.id = 0;
            }
            OtherPlayerHeroInfo.Add(info);
        }
        return OtherPlayerHeroInfo;
    }
    
    /// <summary>
    /// 获取编队中英雄的信息不包含宠物（只含装备信息）
    /// </summary>
    /// <returns></returns>
    public static List<PELVATIA_OtherPlayerHeroInfo> GetTeamHeroInfoOnlyWithEquip()
    {
        // Same as GetTeamHeroInfo except that Rare and Star are not filled in.
        List<int> teams = GetHeroTeamID();
        List<PELVATIA_OtherPlayerHeroInfo> result = new List<PELVATIA_OtherPlayerHeroInfo>();
        for (int i = 0; i < teams.Count; i++)
        {
            PELVATIA_OtherPlayerHeroInfo info = new PELVATIA_OtherPlayerHeroInfo();
            if (teams[i] > 0)
            {
                // Each positive entry is an owned character Id from GetHeroTeamID.
                info.id = teams[i];
                NTM_Hero hero = GetHeroByID(teams[i]);
                int[] equips = hero.Equipids;
                info.Badge = hero.SkillBadge;
                info.HeroLineup = GetHeroLineupInfo(info.id);
                for (int j = 0; j < 6; j++)
                {
                    if (equips[j] > 0)
                    {
                        info.Equipids[j] = EquipWrapper.GetPlayerEquipByIndex(equips[j]).id;
                    }
                    else
                    {
                        info.Equipids[j] = 0;
                    }
                }
                //第一种解决方式，将hero数据
                if (info.id <80000)
                {
                    info.SkillLevel = new int[hero.SkillLevel.Length];
                    for (int j = 0; j < hero.SkillLevel.Length; j++)
                    {
                        info.SkillLevel[j] = hero.SkillLevel[j];
                    }
                }
                
            }
            else
            {
                info.id = 0;
            }
            result.Add(info);
        }
        return result;
    }

    /// <summary>
    /// 根据heroIndex生成基础heroInfo，用于战报
    /// </summary>
    /// <returns></returns>
    public static List<PELVATIA_OtherPlayerHeroInfo> GetTeamHeroInfoByLineup(NTM_LineUp[] heroList)
    {
        // Builds one info per lineup slot for battle reports; a null array gives null rather than
        // an empty list.
        if (heroList == null)
        {
            return null;
        }
        List<PELVATIA_OtherPlayerHeroInfo> OtherPlayerHeroInfo = new List<PELVATIA_OtherPlayerHeroInfo>();
        for (int i = 0; i < heroList.Length; i++)
        {
            PELVATIA_OtherPlayerHeroInfo info = new PELVATIA_OtherPlayerHeroInfo();
            // A null slot still adds an info left at its defaults, so positions match the lineup.
            if (heroList[i] != null)
            {
                info.id = heroList[i].id;
                info.Star = heroList[i].Star;
                // Equipids are taken from the lineup as they are, without the index-to-Id
                // conversion done by the team builders above.
                info.Equipids = heroList[i].Equipids;
                info.Badge = heroList[i].SkillBadge;
                // The lineup object itself is stored, not a copy.
                info.HeroLineup = heroList[i];

                // Skill levels are copied only for Ids from 1 to 79999.
                if (heroList[i].id < 80000 && heroList[i].id > 0)
                {
                    info.SkillLevel = new int[heroList[i].SkillLevel.Length];
                    for (int j = 0; j < heroList[i].SkillLevel.Length; j++)
                    {
                        info.SkillLevel[j] = heroList[i].SkillLevel[j];
                    }
                }
            }
            OtherPlayerHeroInfo.Add(info);
        }
        return OtherPlayerHeroInfo;
    }

    /// <summary>
    /// 根据heroIndex生成基础heroInfo，不包含宠物（只含装备信息），用于战报
    /// </summary>
    /// <returns></returns>
    public static List<PELVATIA_OtherPlayerHeroInfo> GetTeamHeroInfoOnlyWithEquip(List<int> _heroIdList)
    {
        // Builds report infos from a list of character Ids, keeping positions; Ids of 0 or below
        // become id 0.
        List<PELVATIA_OtherPlayerHeroInfo> OtherPlayerHeroInfo = new List<PELVATIA_OtherPlayerHeroInfo>();
        for (int i = 0; i < _heroIdList.Count; i++)
        {
            PELVATIA_OtherPlayerHeroInfo info = new PELVATIA_OtherPlayerHeroInfo();
            // Ids from 1 to 79999 must be owned heroes, because the lookup result is used with no
            // null check.
            if (_heroIdList[i] > 0 && _heroIdList[i] < 80000)
            {
                // GetHeroByID is used rather than an index lookup, so the list must hold Ids.
                NTM_Hero hero = GetHeroByID(_heroIdList[i]);
                info.id = _heroIdList[i];
                int[] equips = hero.Equipids;
                info.Star = hero.Star;
                info.Badge = hero.SkillBadge;
                info.HeroLineup = GetHeroLineupInfo(info.id);
                for (int j = 0; j < 6; j++)
                {
                    if (equips[j] > 0)
                    {
                        info.Equipids[j] = EquipWrapper.GetPlayerEquipByIndex(equips[j]).id;
                    }
                    else
                    {
                        info.Equipids[j] =0;
                    }
                }
                //第一种解决方式，将hero数据
                if (info.id < 80000)
                {
                    info.SkillLevel = new int[hero.SkillLevel.Length];
                    for (int j = 0; j < hero.SkillLevel.Length; j++)
                    {
                        info.SkillLevel[j] = hero.SkillLevel[j];
                    }
                }
            }
            else if(_heroIdList[i] >= 80000)
            {
                // Ids of 80000 or more must be owned war machines; only Star and the lineup are
                // filled for them.
                NTM_Hero cannon = GetCannonById(_heroIdList[i]);
                info.id = _heroIdList[i];
                info.Star = cannon.Star;
                // GetHeroLineupInfo finds war machine Ids because GetHeroByID falls through to the
                // war machine list.
                info.HeroLineup = GetHeroLineupInfo(info.id);
            }
            else
            {
                // Zero and negative Ids still add an entry, keeping positions.
                info.id = 0;
            }
            OtherPlayerHeroInfo.Add(info);
        }
        return OtherPlayerHeroInfo;
    }
    #endregion

    //===================================队长=========================================

    /// <summary>
    /// 找到队长
    /// </summary>
    public static int GetTeamLeaderID()
    {
        // TeamLeader holds an index and must name an owned hero, because id is read with no null
        // check.
        return GetHeroByIndex(PlayerData.TeamLeader).id;
    }

    public static int GetTeamLeader()
    {
        // Returns the stored index, not an Id.
        return PlayerData.TeamLeader;
    }

    /// <summary>
    /// 设置队长
    /// </summary>
    public static void SetTeamLeaderID(int heroId)
    {
        // heroId must be owned; its index becomes the leader value.
        PlayerData.TeamLeader = GetHeroByID(heroId).index;
    }

    public static void SetTeamLeader(int heroIndex)
    {
        // The index is stored as given, with no check that it exists.
        PlayerData.TeamLeader = heroIndex;
    }

    /// <summary>
    /// 判断是否在编队里
    /// </summary>
    public static bool IsHeroInTeamByIndex(int index)
    {
        // Compares stored indexes exactly, so passing 0 returns true when any slot is empty.
        List<int> team = PlayerData.Team;
        for (int i = 0; i < team.Count; i++)
        {
            // The first match returns; later duplicates are not looked at.
            if (team[i] == index)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 判断是否在编队里
    /// </summary>
    public static bool IsHeroInTeam(int id)
    {
        // Each nonzero slot must resolve to a hero or a war machine, because its id is read with
        // no null check.
        List<int> team = PlayerData.Team;
        for (int i = 0; i < team.Count; i++)
        {
            int heroIndex = team[i];
            if (heroIndex == 0)
            {
                continue;
            }
            // Negative slots are not skipped here and go to the lookups like any other index.
            NTM_Hero teamHero = GetHeroByIndex(heroIndex) ?? GetCannonByIndex(heroIndex);
            if (teamHero.id == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 将英雄放到编队里面
    /// </summary>
    public static bool HeroTeamOn(int id)
    {
        // Puts an owned hero into the team and returns true. The only false result is an Id the
        // player does not own.
        NTM_Hero hero = HeroWrapper.GetHeroByID(id);
        if (hero == null)
        {
            return false;
        }
        // The table Class decides which slot the hero takes.
        tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(id);
        List<int> team = PlayerData.Team;
        for (int i = 0; i < team.Count; i++)
        {
            if (team[i] == 0)
            {
                continue;
            }
            // Every nonzero slot must hold a hero index, because GetHeroInfoByIndex reads hero.id
            // with no null check.
            tbl_HeroInfo teamHeroInfo = GetHeroInfoByIndex(team[i]);
            // Slots whose hero has Tier 0 are never replaced.
            if (teamHeroInfo.Tier == 0)
            {
                continue;
            }
            // The first slot whose hero shares this Class is overwritten with this hero's index.
            if (teamHeroInfo.Class == heroInfo.Class)
            {
                team[i] = hero.index;
                return true;
            }
        }
        // With no same-Class slot, slot Class + 1 is overwritten, so the team must have more than
        // Class + 1 entries. Example: Class 2 goes to team[3].
        team[heroInfo.Class + 1] = hero.index;
        return true;
    }

    /// <summary>
    /// 将英雄从编队里面移除
    /// </summary>
    public static bool HeroTeamOff(int id)
    {
        // Clears the first slot holding this hero's index; true only when such a slot exists.
        NTM_Hero hero = HeroWrapper.GetHeroByID(id);
        if (hero == null)
        {
            return false;
        }
        List<int> team = PlayerData.Team;
        for (int i = 0; i < team.Count; i++)
        {
            // Only the first match is cleared.
            if (team[i] == hero.index)
            {
                team[i] = 0;
                return true;
            }
        }
        return false;
    }
    
    #region Cache Wrapper HeroInfo

    /// <summary>
    /// 获取英雄基础数据
    /// </summary>
    public static tbl_HeroInfo FindHeroInfo(int id)
    {
        // All character table lookups in this class go through this call or through
        // GameData.FindCharacterInfo directly.
        return GameData.FindCharacterInfo(id);
    }

    /// <summary>
    /// 通过英雄的职业获取英雄
    /// </summary>
    /// <param name="_class"></param>
    /// <returns></returns>
    public static List<NTM_Hero> GetHerosByClass(int _class)
    {
        // Filters owned heroes by their table Class, keeping list order.
        List<NTM_Hero> heros = new List<NTM_Hero>();
        List<NTM_Hero> orginHeros = PlayerData.Heros;
        for (int i = 0; i < orginHeros.Count; i++)
        {
            tbl_HeroInfo info = FindHeroInfo(orginHeros[i].id);
            // Every owned hero Id must have a table row, because Class is read with no null check.
            if (info.Class == _class)
            {
                heros.Add(orginHeros[i]);
            }
        }
        return heros;
    }

    /// <summary>
    /// 英雄数组
    /// </summary>
    public static List<NTM_Hero> Heros
    {
        get
        {
            // Returns PlayerData.Heros itself, so callers see and change the live list.
            return PlayerData.Heros;
        }
    }

    /// <summary>
    /// Keys above 10000 are tried as an Id first and then as an index; keys up to 10000 are only
    /// indexes.
    /// </summary>
    public static NTM_Hero GetHeroByIndexOrID(int key)
    {
        // Example: key 10001 is first tried as an Id; if no character has it, it is tried as a
        // hero index.
        if (key > 10000)
        {
            if (HeroWrapper.GetHeroByID(key) != null)
                return HeroWrapper.GetHeroByID(key);
            else
                return HeroWrapper.GetHeroByIndex(key);
        }
        else
            return HeroWrapper.GetHeroByIndex(key);
    }

    /// <summary>
    /// 获取英雄
    /// </summary>
    public static NTM_Hero GetHeroByIndex(int index)
    {
        // Results are cached in StaticData maps. Add* methods refresh the cache on update, but
        // removals from the lists are not reflected, so a cached entry can outlive its hero.
        if (StaticData.s_HeroWrapperNtmHeroMapIndex.ContainsKey(index))
            return StaticData.s_HeroWrapperNtmHeroMapIndex[index];

        // A miss scans the hero list and caches the first hero with that index.
        List<NTM_Hero> heros = PlayerData.Heros;
        for (int i = 0; i < heros.Count; i++)
        {
            if (heros[i].index == index)
            {
                // A miss that finds nothing is not cached, so later calls scan again.
                StaticData.s_HeroWrapperNtmHeroMapIndex[index] = heros[i];
                return heros[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Same caching scheme over the war machine list, with its own map, so the same number can
    /// resolve differently as a hero index and as a war machine index.
    /// </summary>
    public static NTM_Hero GetCannonByIndex(int index)
    {
        if (StaticData.s_HeroWrapperNtmCannonMapIndex.ContainsKey(index))
            return StaticData.s_HeroWrapperNtmCannonMapIndex[index];

        List<NTM_Hero> cannons = PlayerData.Cannons;
        for (int i = 0; i < cannons.Count; i++)
        {
            if (cannons[i].index == index)
            {
                StaticData.s_HeroWrapperNtmCannonMapIndex[index] = cannons[i];
                return cannons[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Caches war machines by Id in the same map that GetHeroByID and AddCannon use.
    /// </summary>
    public static NTM_Hero GetCannonById(int id)
    {
        if (StaticData.s_HeroWrapperNtmCannonMapID.ContainsKey(id))
            return StaticData.s_HeroWrapperNtmCannonMapID[id];

        List<NTM_Hero> cannons = PlayerData.Cannons;
        for (int i = 0; i < cannons.Count; i++)
        {
            if (cannons[i].id == id)
            {
                StaticData.s_HeroWrapperNtmCannonMapID[id] = cannons[i];
                return cannons[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 根据ID获取英雄
    /// </summary>
    public static NTM_Hero GetHeroByID(int id)
    {
        // Id lookup falls through from heroes to war machines, so this also returns war machines.
        if (StaticData.s_HeroWrapperNtmHeroMapID.ContainsKey(id))
            return StaticData.s_HeroWrapperNtmHeroMapID[id];
        if (StaticData.s_HeroWrapperNtmCannonMapID.ContainsKey(id))
            return StaticData.s_HeroWrapperNtmCannonMapID[id];

        // Heroes are scanned before war machines, so an Id in both lists resolves to the hero.
        List<NTM_Hero> heros = PlayerData.Heros;
        for (int i = 0; i < heros.Count; i++)
        {
            if (heros[i].id == id)
            {
                StaticData.s_HeroWrapperNtmHeroMapID[id] = heros[i];
                return heros[i];
            }
        }

        // The same variable now points at the war machine list.
        heros = PlayerData.Cannons;
        for (int i = 0; i < heros.Count; i++)
        {
            if (heros[i].id == id)
            {
                StaticData.s_HeroWrapperNtmCannonMapID[id] = heros[i];
                return heros[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 根据ID获取英雄
    /// </summary>
    public static NTM_Pet GetPetByID(int id)
    {
        // Caches pets by Id; a miss scans PlayerData.Pets and caches the first match.
        if (StaticData.s_HeroWrapperNtmPetMapID.ContainsKey(id))
            return StaticData.s_HeroWrapperNtmPetMapID[id];

        List<NTM_Pet> pets = PlayerData.Pets;
        for (int i = 0; i < pets.Count; i++)
        {
            if (pets[i].id == id)
            {
                StaticData.s_HeroWrapperNtmPetMapID[id] = pets[i];
                return pets[i];
            }
        }
        return null;
    }
    /// <summary>
    /// 获取宠物编队-ntm
    /// </summary>
    /// <returns></returns>
  public static List<NTM_Pet> GetPetLineup()
    {
        // Keeps one entry per PetLineup slot, with null where the index finds no pet.
        List<NTM_Pet> campInfo = new List<NTM_Pet>();

        for (int i = 0; i < PlayerData.PetLineup.Count; i++)
        {
            NTM_Pet pet = GetPetByIndex(PlayerData.PetLineup[i]);
            if (pet != null)
            {
                campInfo.Add(pet);
            }
            else
            {
                campInfo.Add(null);
            }
        }
        return campInfo;
    }

  /// <summary>
  /// 获取宠物编队id
  /// </summary>
  /// <returns></returns>
  public static List<int> GetPetLineupID()
  {
      // Keeps one entry per PetLineup slot, with 0 where the index finds no pet.
      List<int> campInfo = new List<int>();
      for (int i = 0; i < PlayerData.PetLineup.Count; i++)
      {
          NTM_Pet pet = GetPetByIndex(PlayerData.PetLineup[i]);
          if (pet != null)
          {
              campInfo.Add(pet.id);
          }
          else
          {
              campInfo.Add(0);
          }
      }
      return campInfo;
  }
    /// <summary>
    /// 根据Index获取宠物
    /// </summary>
    public static NTM_Pet GetPetByIndex(int index)
    {
        // Caches pets by index in its own map, kept up to date by AddPet on replacement.
        if (StaticData.s_HeroWrapperNtmPetMapIndex.ContainsKey(index))
            return StaticData.s_HeroWrapperNtmPetMapIndex[index];

        List<NTM_Pet> pets = PlayerData.Pets;
        for (int i = 0; i < pets.Count; i++)
        {
            if (pets[i].index == index)
            {
                StaticData.s_HeroWrapperNtmPetMapIndex[index] = pets[i];
                return pets[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 通过英雄的index获取英雄基础数据
    /// </summary>
    public static tbl_HeroInfo GetHeroInfoByIndex(int index)
    {
        // The index must name an owned hero, because hero.id is read with no null check.
        NTM_Hero hero = GetHeroByIndex(index);
        return FindHeroInfo(hero.id);
    }

    /// <summary>
    /// 找到该英雄当前等级碎片数量是否足以升阶（红点提示）
    /// </summary>
    public static bool IsHeroRareUp(int heroId)
    {
        // True only when a food row exists, the hero's level reaches Lvlimit, and IsHeroFoodEnough
        // holds.
        tbl_FoodInfo foodList = ItemWrapper.GetHeroFoodList(heroId);
        NTM_Hero info = GetHeroByID(heroId);
        // When foodList is not null, the hero must be owned, because info.level is read with no
        // null check.
        if (foodList != null && info.level >= foodList.Lvlimit && IsHeroFoodEnough(heroId))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 当前英雄经验值所对应的碎片数量是否足够（只看进阶）
    /// </summary>
    public static bool IsHeroFoodEnough(int heroId)
    {
        // Only Ids from 10000 to 19000 take part; all others return false.
        if (heroId < 10000 || heroId > 19000)
        {
            return false;
        }
        // A hero that is not owned still goes on to the item checks, since the Rare test below is
        // skipped for null.
        NTM_Hero info = GetHeroByID(heroId);
        tbl_FoodInfo food = ItemWrapper.GetHeroFoodList(heroId);
        if (food == null)
        {
            return false;
        }

        // A hero already at GameConfig.maxRare cannot advance further.
        if (info != null && info.Rare >= GameConfig.maxRare)
        {
            return false;
        }

        // Item and Number are parallel arrays; every item must be held in at least the listed
        // amount.
        for (int i = 0; i < food.Item.Length; i++)
        {
            if (ItemWrapper.GetItemCount(food.Item[i]) < food.Number[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 英雄进阶，成功之后调用Wrapper更新本地缓存
    /// </summary>
    public static void HeroRareUp(int heroID)
	{
        // Raises Rare by one with no cost or limit check; the Id must be owned.
        NTM_Hero info = GetHeroByID(heroID);
        info.Rare += 1;
	}

    /// <summary>
    /// 英雄升星 - 其实就是武器升级
    /// </summary>
    /// <param name="heroID"></param>
    /// <returns></returns>
    public static void HeroStarUp(int heroID)
    {
        // The Id must be owned, because Star is changed on the lookup result directly.
        NTM_Hero info = GetHeroByID(heroID);
        // The player character skips the shard cost and always gains a star.
        if (heroID != Player.id)
        {
            tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(heroID);
            int sum = ItemWrapper.GetItemCount(heroInfo.SpiritID);//得到这个英雄升阶所需物品的数量
            // The cost is read for the current star, before it increases.
            int need = FindHeroEvoCost(heroID, info.Star);//得到这个英雄升阶所需物品
            // When shards fall short, the method returns silently and the star does not change.
            if (sum < need)
            {
                return;
            }
            // Shards are spent before the star rises, so both happen together on success.
            ItemWrapper.AddItem(heroInfo.SpiritID, -need);
        }
        info.Star += 1;
    }

    /// <summary>
    /// 创造新的英雄放入英雄列表
    /// </summary>
    public static void MakeHero(NTM_Hero hero)
    {
        // Appends with no check for an existing index and no cache update; AddHero is the path
        // that replaces existing entries.
        PlayerData.Heros.Add(hero);
    }

    /// <summary>
    /// 获得队长
    /// </summary>
    public static NTM_Hero Leader
    {
        get
        {
            // Scans the list on each read with no caching; null when no hero has the leader index.
            List<NTM_Hero> heros = PlayerData.Heros;
            for (int i = 0; i < heros.Count; i++)
            {
                if (PlayerData.TeamLeader == heros[i].index)
                {
                    return heros[i];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// 获得玩家
    /// </summary>
    public static NTM_Hero Player
    {
        get
        {
            // The player character is the first owned hero whose table Identity is 0; null when
            // none is found.
            List<NTM_Hero> heros = PlayerData.Heros;
            for (int i = 0; i < heros.Count; i++)
            {
                tbl_HeroInfo info = FindHeroInfo(heros[i].id);
                // Every owned hero before the match must have a table row, because Identity is
                // read with no null check.
                if (info.Identity == 0)
                {
                    return heros[i];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Player must not be null when this is read, because its id is used directly.
    /// </summary>
    public static int PlayerIndex
    {
        get
        {
            // Returns 0 when the player character is id 10001, and 1 otherwise.
            if (Player.id == 10001)
                return 0;
            else
                return 1;
        }
    }

    /// <summary>
    /// 更新英雄的时候会触发到
    /// </summary>
    public static void AddHero(NTM_Hero hero)
    {
        // Replaces every hero with a matching index, or appends the hero when none matches.
        if (hero == null)
        {
            return;
        }
        bool fights=false;
        // The loop does not stop at a match, so every entry with the same index is replaced.
        for (int i = 0; i < PlayerData.Heros.Count; i++)
        {
            if (PlayerData.Heros[i].index == hero.index)
            {
                // The table row for the incoming Id must exist.
                if (HeroWrapper.FindHeroInfo(hero.id).Identity == 0)
                {
                    // For the player character, a level gain unlocks combo skills from the old
                    // level up to the new one.
                    PlayerData.LeaderLevelUp = hero.level - PlayerData.Heros[i].level;
                    if (PlayerData.LeaderLevelUp > 0)
                    {
                        // Example: old level 10 and new level 13 give LeaderLevelUp 3 and unlock
                        // combo skills from level 10 up to 13.
                        ItemWrapper.SetComboSkillUnLockFlag(hero.level - PlayerData.LeaderLevelUp, hero.level);
                    }
                }
                
                // The cache is updated under the old entry's Id and index before the list slot is
                // replaced.
                StaticData.s_HeroWrapperNtmHeroMapID[PlayerData.Heros[i].id] = hero;
                StaticData.s_HeroWrapperNtmHeroMapIndex[PlayerData.Heros[i].index] = hero;
                
                
                PlayerData.Heros[i] = hero;
                fights = true;
                // A negative cost is treated as 0.
                int levelExp = GetHeroLevelExp(hero.id, hero.level);//满级经验
                if (levelExp < 0)
                {
                    levelExp = 0;
                }
                // For heroes other than index 1, full exp needs the same level as the hero at
                // index 1, which must exist.
                if (hero.index != 1)//队长
                {
                    // IsFullExp is checked against the old entry's exp, since PlayerData.Heros[i]
                    // was already replaced by hero at this point.
                    if (GetHeroByIndex(1).level == hero.level && levelExp == PlayerData.Heros[i].exp)
                    {
                        hero.IsFullExp = true;
                    }
                    else
                    {
                        hero.IsFullExp = false;
                    }
                }
                else
                {
                    // The hero at index 1 is full only at PlayerData.Lv_Max.
                    if (PlayerData.Lv_Max == hero.level && levelExp == PlayerData.Heros[i].exp)
                    {
                        hero.IsFullExp = true;
                    }
                    else
                    {
                        hero.IsFullExp = false;
                    }
                }
            }
        }
        if (!fights)
        {
            // A new hero is appended without touching the caches; GetHeroByID and GetHeroByIndex
            // fill them on first lookup.
            PlayerData.Heros.Add(hero);
            int heroCount = PlayerData.Heros.Count;
            // The event name is 140000 plus the hero count, so reaching 12 heroes logs 140012.
            TalkingGameHelper.OnEvent(string.Format("{0}-获得{1}个英雄", 140000 + heroCount, heroCount), "type");
        }
    }

    /// <summary>
    /// Replaces each war machine with a matching index and updates both war machine caches, or
    /// appends when none matches.
    /// </summary>
    public static void AddCannon(NTM_Hero cannon)
    {
        if (cannon == null)
        {
            return ;
        }
        bool fights = false;
        // As in AddHero, every entry with the same index is replaced.
        for (int i = 0; i < PlayerData.Cannons.Count; i++)
        {
            if (PlayerData.Cannons[i].index == cannon.index)
            {
                StaticData.s_HeroWrapperNtmCannonMapID[PlayerData.Cannons[i].id] = cannon;
                StaticData.s_HeroWrapperNtmCannonMapIndex[PlayerData.Cannons[i].index] = cannon;
                PlayerData.Cannons[i] = cannon;
                fights = true;
            }
        }
        if (!fights)
        {
            PlayerData.Cannons.Add(cannon);
        }
    }

    /// <summary>
    /// 添加宝宝 or update existing pet
    /// </summary>
    /// <param name="pet"></param>
    public static void AddPet(NTM_Pet pet)
    {
        // Replace-or-append for pets, keeping the pet Id and index caches up to date on
        // replacement.
        if (pet == null)
        {
            return;
        }
        bool fights = false;
        for (int i = 0; i < PlayerData.Pets.Count; i++)
        {
            if (PlayerData.Pets[i].index == pet.index)
            {
                StaticData.s_HeroWrapperNtmPetMapID[PlayerData.Pets[i].id] = pet;
                StaticData.s_HeroWrapperNtmPetMapIndex[PlayerData.Pets[i].index] = pet;
                PlayerData.Pets[i] = pet;
                fights = true;
            }
        }
        if (!fights)
        {
            PlayerData.Pets.Add(pet);
        }
    }

    /// <summary>
    /// 获取当前激活技能数量,主要是满星之后会激活技能
    /// </summary>
    public static int GetActivateSkillCount(int heroId)
    {
        // Two skills are always active. Rare 3 or the star in SkillOpen[2] adds one, Rare 7 or
        // SkillOpen[5] adds another, and each SkillOpen threshold from index 6 on adds one until
        // the first that is not met.
        int result = 2;
        // The Id must be owned and have a table row, because Rare, Star and SkillOpen are read
        // with no null checks.
        NTM_Hero hero = GetHeroByID(heroId);
        // SkillOpen needs at least six entries, because indexes 2 and 5 are always read.
        int[] arry = FindHeroInfo(heroId).SkillOpen;
        // Example: Rare 4 gives one extra skill even when Star is below SkillOpen[2].
        if (hero.Rare >= 3 || hero.Star >= arry[2])
        {
            result += 1;
        }
        // Example: Rare 4, Star 5 and SkillOpen[5] = 5 add a second extra skill, for a count of 4
        // before the loop.
        if (hero.Rare >= 7 || hero.Star >=arry[5])
        {
            result += 1;
        }

        // Example: SkillOpen[6..7] = {6, 8} with Star 7 adds one for index 6 and stops at 8.
        for (int i = 6; i < arry.Length; i++)
        {
            if (hero.Star >= arry[i])
            {
                result += 1;
            }
            else
            {
                break;
            }
        }
        return result;
    }
    #endregion

    #region Cache Wrapper PlayerInfo
    /// <summary>
    /// 获取储存上限
    /// </summary>
    public static int PowerLimit
    {
        get
        {
            // Exact level match on the player table; a level with no row gives 0.
            int lv = Player.level;
            List<tbl_PlayerInfo> playerInfo = GameDataBase.GetData<tbl_PlayerInfo>();
            for (int i = 0; i < playerInfo.Count; i++)
            {
                if (playerInfo[i].Lv == lv)
                {
                    return playerInfo[i].PowerLimit;
                }
            }
            return 0;
        }
    }

    public static int CoinLimit
    {
        get
        {
            // Same exact-match lookup as PowerLimit, returning the MaxCoin column.
            int lv = Player.level;
            List<tbl_PlayerInfo> playerInfo = GameDataBase.GetData<tbl_PlayerInfo>();
            for (int i = 0; i < playerInfo.Count; i++)
            {
                if (playerInfo[i].Lv == lv)
                {
                    return playerInfo[i].MaxCoin;
                }
            }
            return 0;
        }
    }

    public static int JadeLimit
    {
        get
        {
            // Same exact-match lookup, returning the MaxGem column.
            int lv = Player.level;
            List<tbl_PlayerInfo> playerInfo = GameDataBase.GetData<tbl_PlayerInfo>();
            for (int i = 0; i < playerInfo.Count; i++)
            {
                if (playerInfo[i].Lv == lv)
                {
                    return playerInfo[i].MaxGem;
                }
            }
            return 0;
        }
    }
    #endregion

    #region Cache Wrapper UIHeroInfo

    public static UIHeroItem UIHeroInfo
    {
        get
        {
            // Reads and writes the shared StaticData field directly, so every caller sees the same
            // object.
            return StaticData.s_HeroWrapperUIHeroInfo;
        }
        set
        {
            StaticData.s_HeroWrapperUIHeroInfo = value;
        }
    }

    #endregion

    /// <summary>
    /// 返回所有连携技，间隔为1表示为一个连携技
    /// </summary>
    /// <returns></returns>
    public static List<ComboSkillInfo> GetComboSkillList()
    {
        // Lists one entry per combo skill, first those on heroes, then one per unit of each combo
        // item held.
        List<ComboSkillInfo> result = new List<ComboSkillInfo>();
        //添加英雄身上的连携技
        List<NTM_Hero> heros = PlayerData.Heros;
        for (int i = 0; i < heros.Count; i++)
        {
            NTM_Hero hero = heros[i];
            // Every owned hero must have a non-null Badge[0] row, because its Length is read
            // directly.
            for (int j = 0; j < hero.Badge[0].Length; j++)//角色连携技
            {
                int sickSkillId = hero.Badge[0][j];
                // 0 marks an empty combo slot.
                if (sickSkillId != 0)
                {
                    tbl_SickSkillInfo sickSkillInfo = ItemWrapper.FindSickItemInfo(sickSkillId);
                    ComboSkillInfo comboInfo = new ComboSkillInfo(sickSkillInfo, 1, hero.id);
                    result.Add(comboInfo);
                }
            }
        }
        //其他连携
        Dictionary<int, int> allItem = PlayerData.MultiItems;
        foreach (KeyValuePair<int, int> item in allItem)
        {
            int id = item.Key;
            // Only item Ids from 59001 to 59999 are combo items.
            if (id > 59000 && id < 60000)
            {
                int num = item.Value;
                // Each owned stack of a combo item (Ids 59001-59999) adds one entry per unit; the
                // source 0 and hero -1 mark entries not on a hero.
                for (int i = 0; i < num; i++)
                {
                    tbl_SickSkillInfo sickSkillInfo = ItemWrapper.FindSickItemInfo(id);
                    ComboSkillInfo comboInfo = new ComboSkillInfo(sickSkillInfo, 0, -1);
                    result.Add(comboInfo);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 根据英雄ID找到该英雄技能所附带状态ID的集合
    /// </summary>
    public static List<int> GetHeroStateIdList(int heroId)
    {
        // Gathers the state Ids of a character's skills in table order, including its normal
        // attacks.
        List<int> idSet = new List<int>();
        tbl_HeroInfo info = FindHeroInfo(heroId);
        List<int> skillId = new List<int>();
        // A null skill array, or one whose first Id is -1, adds nothing.
        if (info.Skill0 != null && info.Skill0[0] != -1) skillId.Add(info.Skill0[0]);
        if (info.Skill1 != null && info.Skill1[0] != -1) skillId.Add(info.Skill1[0]);
        if (info.Skill2 != null && info.Skill2[0] != -1) skillId.Add(info.Skill2[0]);
        if (info.Skill3 != null && info.Skill3[0] != -1) skillId.Add(info.Skill3[0]);
        if (info.Skill4 != null && info.Skill4[0] != -1) skillId.Add(info.Skill4[0]);
        if (info.Skill5 != null && info.Skill5[0] != -1) skillId.Add(info.Skill5[0]);
        if (info.Skill6 != null && info.Skill6[0] != -1) skillId.Add(info.Skill6[0]);
        if (info.Skill7 != null && info.Skill7[0] != -1) skillId.Add(info.Skill7[0]);
        // Normal attack slots use -1 for empty.
        if (info.NAtk0 != -1) skillId.Add(info.NAtk0);
        if (info.NAtk1 != -1) skillId.Add(info.NAtk1);
        if (info.NAtk2 != -1) skillId.Add(info.NAtk2);
        // Every gathered skill Id must have a skill row, because StateID is read with no null
        // check.
        for (int i = 0;  i< skillId.Count; i++)
        {
            // Duplicates are kept, so two skills with the same state add it twice.
            int stateId = GameData.FindSkillInfo(skillId[i]).StateID;
            if (stateId != -1) 
            {
                idSet.Add(stateId);
            }
        }
        return idSet;
    }

    /// <summary>
    /// 找到队伍上所有技能附带状态ID的集合
    /// </summary>
    public static List<int> GetTeamStateIdList()
    {
        // Returns which of the listed states the current team's skills carry, in the list's fixed
        // order.
        List<int> idSet = new List<int>();
        List<PELVATIA_MailItem> totalStateNum = new List<PELVATIA_MailItem>();
        // The fixed list of state Ids counted here; it also sets the output order.
        PELVATIA_MailItem n = new PELVATIA_MailItem(120038, 0);
        totalStateNum.Add(n);
        n = new PELVATIA_MailItem(120036, 0);
        totalStateNum.Add(n);
        n = new PELVATIA_MailItem(120042, 0);
        totalStateNum.Add(n);
        n = new PELVATIA_MailItem(120043, 0);
        totalStateNum.Add(n);
        n = new PELVATIA_MailItem(120040, 0);
        totalStateNum.Add(n);
        n = new PELVATIA_MailItem(120041, 0);
        totalStateNum.Add(n);
        n = new PELVATIA_MailItem(120037, 0);
        totalStateNum.Add(n);
        n = new PELVATIA_MailItem(120039, 0);
        totalStateNum.Add(n);
        List<int> Team = PlayerData.Team;
        for (int i = 0; i < Team.Count; i++) 
        {
            // Only exactly 0 is skipped; any other index must resolve to a hero or a war machine.
            if (Team[i] == 0) continue;
            // Heroes are tried first, then war machines.
            NTM_Hero info = GetHeroByIndex(Team[i]) ?? GetCannonByIndex(Team[i]);//得到英雄信息
            List<int[]> getSkill = SkillWrapper.GetHeroSkills(info.id);//得到英雄技能信息
            // Only the first four skills are counted.
            for (int j = 0; j < Mathf.Min(getSkill.Count, 4); j++) //activatedskillnum
            {
                int statId = GameData.FindSkillInfo(getSkill[j][0]).StateID;//得到英雄技能所附带状态ID
                if (statId != -1)
                {
                    // States outside the fixed list are ignored.
                    for (int k = 0; k < totalStateNum.Count; k++)
                    {
                        if (statId == totalStateNum[k].id)
                        {
                            totalStateNum[k].count += 1;
                        }
                    }
                }
            }
        }
        // The counts are used only to test for more than 0, so each state appears at most once in
        // the result.
        for (int i = 0; i < totalStateNum.Count; i++)
        {
            if (totalStateNum[i].count > 0)
            {
                idSet.Add(totalStateNum[i].id);
            }
        }
        return idSet;
    }
    /// <summary>
    /// Counts state Ids across the first four skills of each team member; Team may hold Ids or
    /// indexes.
    /// </summary>
    public static Dictionary<int, int> GetTeamStateList(List<int> Team)
    {
        Dictionary<int, int> totalSatateNum = new Dictionary<int, int>();
        for (int i = 0; i < Team.Count; i++)
        {
            // Zero and negative entries are empty slots.
            if (Team[i] <= 0) continue;

            int tempHeroId = 0;
            // Values above 10000 are read as hero Ids; the rest are indexes, tried as a hero and
            // then as a war machine.
            if (Team[i] > 10000)
                tempHeroId = Team[i];
            else
            {
                NTM_Hero hero = GetHeroByIndex(Team[i]);
                if (hero != null)
                {
                    tempHeroId = hero.id;
                }
                else
                {
                    tempHeroId = GetCannonByIndex(Team[i]).id;
                }
            }

            // Example: two members whose first skills both carry state 7 give the entry 7 → 2.
            List<int[]> getSkill = SkillWrapper.GetHeroSkills(tempHeroId);//得到英雄技能信息
            for (int j = 0; j < Mathf.Min(getSkill.Count, 4); j++) //activatedskillnum
            {
                int statId = GameData.FindSkillInfo(getSkill[j][0]).StateID;//得到英雄技能所附带状态ID
                if (statId != -1)
                {
                    // Each state Id is counted once per skill carrying it.
                    if (totalSatateNum.ContainsKey(statId))
                    {
                        totalSatateNum[statId]++;
                    }
                    else
                    {
                        totalSatateNum.Add(statId, 1);
                    }
                }
            }
        }
        return totalSatateNum;
    }
    /// <summary>
    /// Same count as the overload above, over PlayerData.Team read as indexes only.
    /// </summary>
    public static Dictionary<int, int> GetTeamStateList()
    {
        Dictionary<int, int> totalSatateNum = new Dictionary<int, int>();
        List<int> Team = PlayerData.Team;
        for (int i = 0; i < Team.Count; i++)
        {
            // Only exactly 0 is skipped; a negative index goes on to the lookups.
            if (Team[i] == 0) continue;

            NTM_Hero info = GetHeroByIndex(Team[i]) ?? GetCannonByIndex(Team[i]);//得到英雄信息
            List<int[]> getSkill = SkillWrapper.GetHeroSkills(info.id);//得到英雄技能信息
            for (int j = 0; j < Mathf.Min(getSkill.Count, 4); j++) //activatedskillnum
            {
                int statId = GameData.FindSkillInfo(getSkill[j][0]).StateID;//得到英雄技能所附带状态ID
                if (statId != -1)
                {
                    if (totalSatateNum.ContainsKey(statId))
                    {
                        totalSatateNum[statId]++;
                    }
                    else
                    {
                        totalSatateNum.Add(statId, 1);
                    }
                }
            }
        }
        return totalSatateNum;
    }

    /// <summary>
    /// Builds combo info for each hero in heroList holding a combo badge; heroList holds Ids.
    /// </summary>
    public static List<SkillComboInfo> GetTeamSkipComboInfoList(List<int> heroList)
    {
        List<SkillComboInfo> comboSkillList = new List<SkillComboInfo>();
        List<NTM_Hero> heros = new List<NTM_Hero>();
        // Positive entries keep their order, and the rest are dropped.
        for (int i = 0; i < heroList.Count; i++)
        {
            if (heroList[i] <= 0) continue;
            // Each positive Id must be owned, because a null entry would fail at the SkillBadge
            // read.
            heros.Add(GetHeroByID(heroList[i]));
        }
        for (int i = 0; i < heros.Count; i++)
        {
            // Heroes with SkillBadge 0 have no combo and add no entry.
            if (heros[i].SkillBadge == 0) continue;
            SkillComboInfo info = new SkillComboInfo();
            tbl_SickSkillInfo sickSkill = ItemWrapper.FindSickItemInfo(heros[i].SkillBadge);
            List<int> tempHeroId = new List<int>();
            List<int> heroRare = new List<int>();
            // Combos with these two state Ids trigger only from their own holder; any other combo
            // triggers from each team member whose skills carry its state.
            if (sickSkill.StateID == 120045 || sickSkill.StateID == 120046)
            {
                tempHeroId.Add(heros[i].id);
                heroRare.Add(heros[i].Rare);
            }
            else
            {
                // The holder is included among the triggers when its own skills carry the combo's
                // state.
                for (int j = 0; j < heros.Count; j++)
                {
                    if (GetHeroStateIdList(heros[j].id).Contains(sickSkill.StateID))
                    {
                        tempHeroId.Add(heros[j].id);
                        heroRare.Add(heros[j].Rare);
                    }
                }
            }

            // The combo's holder Id and Rare are stored next to the parallel trigger Id and Rare
            // lists.
            info.m_Tbl_ComboInfo = sickSkill;
            info.m_ComboHeroId = heros[i].id;
            info.m_ComboHeroRare = heros[i].Rare;
            info.m_TriggerHeroIds = tempHeroId;
            info.m_TriggerHeroRares = heroRare;
            comboSkillList.Add(info);
        }
        return comboSkillList;
    }

    /// <summary>
    /// 根据Lineup获取连携技情况
    /// </summary>
    public static List<SkillComboInfo> GetSkipComboInfoListByLineUp(NTM_Hero[] LineUps)
    {
        // Like GetTeamSkipComboInfoList, but from a character array that may include war machines
        // and nulls.
        List<SkillComboInfo> comboSkillList = new List<SkillComboInfo>();
        if (LineUps == null)
        {
            return comboSkillList;
        }

        for (int i = 0; i < LineUps.Length; i++)
        {
            // Only characters above Id 80000 are skipped as holders, so Id 80000 itself is still
            // handled.
            if (LineUps[i] == null || LineUps[i].SkillBadge == 0 || LineUps[i].id > 80000) continue;
            SkillComboInfo info = new SkillComboInfo();
            tbl_SickSkillInfo sickSkill = ItemWrapper.FindSickItemInfo(LineUps[i].SkillBadge);
            List<int> tempHeroId = new List<int>();
            List<int> heroRare = new List<int>();
            if (sickSkill.StateID == 120045 || sickSkill.StateID == 120046)
            {
                tempHeroId.Add(LineUps[i].id);
                heroRare.Add(LineUps[i].Rare);
            }
            else
            {
                // Null slots are skipped when searching for triggers.
                for (int j = 0; j < LineUps.Length; j++)
                {
                    if (LineUps[j] == null) continue;
                    int tempId = LineUps[j].id;
                    // For war machines, the state lookup uses the character Id taken from the war
                    // machine table.
                    if (tempId > 80000)
                        tempId = GameData.FindCannonInfo(tempId).ID;
                    if (GetHeroStateIdList(tempId).Contains(sickSkill.StateID))
                    {
                        tempHeroId.Add(tempId);
                        heroRare.Add(LineUps[j].Rare);
                    }
                }
            }

            info.m_Tbl_ComboInfo = sickSkill;
            info.m_ComboHeroId = LineUps[i].id;
            info.m_ComboHeroRare = LineUps[i].Rare;
            info.m_TriggerHeroIds = tempHeroId;
            info.m_TriggerHeroRares = heroRare;
            comboSkillList.Add(info);
        }
        return comboSkillList;
    }

    /// <summary>
    /// 根据某个英雄找到该英雄技能(除去合体技和必杀技)描述的集合
    /// </summary>
    public static List<string> GetHeroStateDesList(int heroId)
    {
        // Builds one localized line per state carried by the character's first four skills.
        List<string> result = new List<string>();
        List<int[]> skillIdList = SkillWrapper.GetHeroSkills(heroId);
        // Only the first four skills are read, the same limit the team state counts use.
        for (int i = 0; i < Mathf.Min(skillIdList.Count, 4); i++)
        {
            int stateId = GameData.FindSkillInfo(skillIdList[i][0]).StateID;
            if (stateId != -1)
            {
                result.Add(String.Format(GameData.GetLocalText("HeroWrapper", "HeroStateTips"), GameData.GetAbnormalStateInfo(stateId).StateName));
            }
        }
        return result;
    }

    /// <summary>
    /// 根据某个英雄找到该英雄的装备强化状态
    /// </summary>
    public static HeroEquipLvUpState GetHeroEquipLvUpState(int heroId)
    {
        // The hero must be owned, because Equipids is read with no null check.
        int[] equips = GetHeroByID(heroId).Equipids;
        int playerLv = Player.level;
        int haveEquip = 0;
        for (int i = 0; i < equips.Length; i++)
        {
            // 0 marks an empty equipment slot.
            if (equips[i] != 0)
            {
                haveEquip++;
                NTM_Equipment equipment = EquipWrapper.GetPlayerEquipByIndex(equips[i]);
                // The first equipped item below the player level returns CanLvUp at once.
                if (equipment.level < playerLv)
                {
                    return HeroEquipLvUpState.CanLvUp;
                }
            }
        }
        // No equipped item at all gives NoHaveEquip before CanNotLvUp is considered.
        if (haveEquip == 0)
        {
            return HeroEquipLvUpState.NoHaveEquip;
        }
        return HeroEquipLvUpState.CanNotLvUp;
    }

    /// <summary>
    /// 获得英雄详情;
    /// isexpUI true : 需要判断队长；英雄经验UI
    /// </summary>
    public static List<HeroInfo> GetHeroInfoList(bool m_IsExpUI)
    {
        // Lists owned heroes with their team state and fresh power, then, outside the exp UI,
        // shard-only heroes with collection progress.
        List<HeroInfo> heroList = new List<HeroInfo>();
        List<NTM_Hero> heroAll = Heros;
        int playerId = Player.id;
        for (int i = 0; i < heroAll.Count; i++)
        {
            int heroId = heroAll[i].id;
            // In the exp UI the player character is left out.
            if (m_IsExpUI && playerId == heroId)
            {
                continue;
            }
            int heroHireState;
            // 0 means the hero is in the team and 1 that it is not.
            if (IsHeroInTeam(heroId))
            {
                heroHireState = 0;
            }
            else
            {
                heroHireState = 1;
            }
            // Power is recomputed for each hero with the full pet list, tags and active star, and
            // is not stored on the hero.
            heroList.Add(new HeroInfo(FindHeroInfo(heroId), heroHireState, GetHeroCombatPower(GetHeroLineupInfo(heroAll[i].id), PlayerData.Pets.ToArray(),
                UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar,
                UI_HeroCollectMain.HeroTagCollectHeroStarsDic), heroAll[i], EquipmentFilterType.NullFilter,0));
        }

        //是不是升级UI
        if (!m_IsExpUI)
        {
            // Shard-only heroes come from GetHeroIdListInSprite, so owned heroes are never listed
            // twice.
            List<int> heroIdInSprite = GetHeroIdListInSprite();
            for (int i = 0; i < heroIdInSprite.Count; i++)
            {
                int heroSpriteCount = GetHeroSpriteCount(heroIdInSprite[i]);
                // Heroes with no shards are left out.
                if (heroSpriteCount == 0)
                {
                    continue;
                }
                // need is the cost of star 0, the amount needed to make the hero.
                int need = FindHeroEvoCost(heroIdInSprite[i], 0);
                // Progress is shards over cost in floats. Example: 30 of 60 gives 0.5; a cost of 0
                // gives infinity.
                heroList.Add(new HeroInfo(FindHeroInfo(heroIdInSprite[i]), 1, 0, null,0, (float)heroSpriteCount / (float)need));
            }
        }
        return heroList;
    }

    /// <summary>
    /// 获取宠物列表
    /// </summary>
    /// <returns></returns>
    public static List<PetInfo> GetPetInfoList()
    {
        // Lists owned pets with their lineup state, then unowned table pets with shard progress,
        // then one empty entry at the end.
        List<PetInfo> petList = new List<PetInfo>();
        List<NTM_Pet> pets = PlayerData.Pets;
        List<int> haveIds = new List<int>();
        for (int i = 0; i < pets.Count; i++)
        {
            int petHireState = 1;
            // A pet whose index is in PetLineup is marked 0 and any other pet 1.
            if (PlayerData.PetLineup.Contains(pets[i].index))
            {
                petHireState = 0;
            }
            petList.Add(new PetInfo(GameData.GetPetAttrInfo(pets[i].id), petHireState, pets[i], EquipmentFilterType.NullFilter, 0f));
            haveIds.Add(pets[i].id);
        }
        List<tbl_PetAttr> petList1 = GameDataBase.GetData<tbl_PetAttr>();
        // Table pets already owned are skipped by Id.
        for (int i = 0; i < petList1.Count; i++)
        {
            if (haveIds.Contains(petList1[i].ID))
            {
                continue;
            }
            tbl_PetAttr petAttr = GameData.GetPetAttrInfo(petList1[i].ID);
            // Progress is shards over the star-0 cost in floats, the same ratio used for heroes.
            petList.Add(new PetInfo(petAttr, 1, null, 0, (float)ItemWrapper.GetItemCount(petAttr.SpiritID) / (float)FindHeroEvoCost(petList1[i].ID, 0)));
        }
        // An entry with no attributes and no pet is always added last.
        petList.Add(new PetInfo(null, 0, null, 0, 0f));
        return petList;
    }

    /// <summary>
    /// 判断宠物是否可合成
    /// </summary>
    /// <returns></returns>
    public static bool IsPetCanMadeById(int petId)
    {
        // A non-null tip for the pet button returns false before anything else is checked.
        string tips = GameData.GetFunBtnTips("pet");
        if (tips != null)
        {
            return false;
        }

        List<NTM_Pet> pets = PlayerData.Pets;
        for (int i = 0; i < pets.Count; i++)
        {
            // An owned pet cannot be made again.
            if (pets[i].id == petId)
            {
                return false;
            }
        }
        tbl_PetAttr petAttr = GameData.GetPetAttrInfo(petId);
        // Enough shards for the star-0 cost makes the pet makeable.
        if (ItemWrapper.GetItemCount(petAttr.SpiritID) >= FindHeroEvoCost(petId, 0))
        {
            return true;
        }
        return false;

    }

    /// <summary>
    /// 宠物判断是否可升星
    /// </summary>
    /// <returns></returns>
    public static bool IsPetCanStarUpById(int petId)
    {
        //判断没有宠物
        if (HeroWrapper.GetPetByID(petId) == null)
        {
            return false;
        }

        // The scan finds the pet by Id again after GetPetByID confirmed it is owned.
        List<NTM_Pet> pets = PlayerData.Pets;
        for (int i = 0; i < pets.Count; i++)
        {
            if (pets[i].id == petId)
            {
                tbl_PetAttr petAttr = GameData.GetPetAttrInfo(pets[i].id);
                // Pets stop at star 5; below that, shards must cover the cost of the current star.
                if (pets[i].Star < 5 && (ItemWrapper.GetItemCount(petAttr.SpiritID)) >= FindHeroEvoCost(pets[i].id, pets[i].Star))
                {
                    return true;
                }
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// 宠物技能是否能更换
    /// </summary>
    /// <param name="petId"></param>
    /// <returns></returns>
    public static bool IsPetSkillCanChangeById(int petId)
    {
        // The pet must be owned to be checked.
        NTM_Pet pet = HeroWrapper.GetPetByID(petId);
        if (pet == null)
        {
            return false;
        }
        // Timers are keyed by pet index, not Id.
        long Sec = HeroWrapper.GetPetEvoOverSeconds(pet.index);
        // A pet with no timer gets -1 and returns false; a timer of 0, or one at or before
        // SystemTime, returns true.
        if (Sec == 0 || (Sec > 0 && Sec <= PlayerData.SystemTime)) return true;
        return false;
    }

    /// <summary>
    /// 某个对应英雄技能点是否可以升级
    /// </summary>
    /// <param name="heroId"></param>
    /// <returns></returns>
    public static bool HeroSkillPointCanLvUpById(int heroId)
    {
        // Only Ids from 10000 to 19000 take part.
        if (heroId < 10000 || heroId > 19000)
        {
            return false;
        }

        NTM_Hero hero = GetHeroByID(heroId);

        if (hero == null)
        {
            return false;
        }
        //技能点是否可以升级
        List<int[]> heroSkills = SkillWrapper.GetHeroSkills(heroId);
        // At most four skills are considered, fewer when fewer are active.
        int get = Mathf.Min(4, GetActivateSkillCount(heroId));
        int skillLv = 999;
        int skillNum = 0;
        // The skill with the lowest level plus SkillPower is chosen; on a tie the earlier skill is
        // kept.
        for (int i = 0; i < get; i++)
        {
            int tempSkillId = heroSkills[i][0];

            // These two skill Ids are replaced by another skill row before the level and cost
            // lookup.
            if (tempSkillId == 20060)
            {
                tempSkillId = 70001;
            }
            else if (tempSkillId == 20076)
            {
                tempSkillId = 70003;
            }
            // The replacement skill row is the one used for both the level lookup and SkillPower.
            tbl_SkillInfo skillInfo = GameData.FindSkillInfo(tempSkillId);

            // Example: skill level 12 with SkillPower 3 gives 15, compared against the other
            // skills' sums.
            int temp = SkillWrapper.GetHeroSkillLevel(heroId, skillInfo.ID) + skillInfo.SkillPower;
            if (skillLv > temp)
            {
                skillLv = temp;
                skillNum = i;
            }
        }
        // The hero's Tier picks the coin cost column.
        int tier = FindHeroInfo(heroId).Tier;
        // Skill slots above 3 are shifted by 2 to line up with the cost table's slot numbering.
        skillNum=skillNum > 3 ? skillNum + 2 : skillNum;
        // The chosen skill must be below the hero's level, and coins must cover its cost.
        if (skillLv >= hero.level || PlayerData.Coin < EquipWrapper.GetSkillLvUpCost(skillLv, tier, skillNum))
        {
            return false;
        }
        // The skill point cap depends on VIP level.
        int maxSkillPoint = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.SPMax);//技能点上限
        // The VIP recovery value is taken as minutes and turned into milliseconds; a value of 0
        // would make the division below fail.
        long t = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.SPRecoverTime) * 60 * 1000;
        // Recovered points are the whole intervals of t milliseconds since the last update; the
        // badge shows only once points reach the cap.
        int curSkillPoint = (int)(PlayerData.SkillPoint + (PlayerData.SystemTime - PlayerData.LastSkillPointUpdate) / t);
        // Example: 3 stored points and 25 minutes since the last update at a 10-minute interval
        // give 3 + 2 = 5 points, compared with the cap.
        if (curSkillPoint >= maxSkillPoint)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取宠物信息列表排除碎片和队长信息
    /// </summary>
    /// <returns></returns>
    public static List<PetInfo> GetPetInfoListWithoutSprite()
    {
        // Same owned-pet entries as GetPetInfoList, without shard-only pets and without the empty
        // entry at the end.
        List<PetInfo> petList = new List<PetInfo>();
        List<NTM_Pet> pets = PlayerData.Pets;
        List<int> haveIds = new List<int>();
        for (int i = 0; i < pets.Count; i++)
        {
            int petHireState = 1;
            if (PlayerData.PetLineup.Contains(pets[i].index))
            {
                petHireState = 0;
            }
            petList.Add(new PetInfo(GameData.GetPetAttrInfo(pets[i].id), petHireState, pets[i], EquipmentFilterType.NullFilter, 0f));
            haveIds.Add(pets[i].id);
        }
        return petList;
    }

    /// <summary>
    /// 各星星能力增加值
    /// </summary>
    /// <returns></returns>
    public static List<string> GetHeroRareUpDes(int heroId)
    {
        // Describes the stat gain from one more Rare by building stats twice.
        List<string> result = new List<string>();
        NTM_Hero hero = GetHeroByID(heroId);
        // Both stat arrays are built with the player's full pet list, tags and active star.
        int[] original = GetHeroRatioAttr(hero);
        // Rare is raised by one just to preview stats and then put back; the two steps must stay
        // paired.
        hero.Rare += 1;
        int[] after = GetHeroRatioAttr(hero);
        hero.Rare -= 1;
        // Each line gets a fixed "+" before the difference.
        result.Add(GameData.GetLocalText("UI_HeroAttr", "MaxHP") + "+" + (after[0] - original[0]));
        result.Add(GameData.GetLocalText("UI_HeroAttr", "ATK") + "+" + (after[1] - original[1]));
        result.Add(GameData.GetLocalText("UI_HeroAttr", "DEF") + "+" + (after[2] - original[2]));
        result.Add(GameData.GetLocalText("UI_HeroAttr", "SPD") + "+" + (after[3] - original[3]));
        return result;
    }
    /// <summary>
    /// 各等级能力增加值
    /// </summary>
    /// <param name="heroIndex">英雄index</param>
    /// <param name="lvUpNum">提升级别</param>
    /// <returns></returns>
    public static List<string> GetHeroLevelUpDes(int heroIndex, int lvUpNum)
    {
        // Describes the stat gain from lvUpNum more levels at the hero's current Star and Rare.
        List<string> result = new List<string>();
        NTM_Hero hero = GetHeroByIndex(heroIndex);
        // The index must name an owned hero with a table row.
        tbl_HeroInfo info = FindHeroInfo(hero.id);
        // Per-level gain is levels * ratio * (star increment + quality value); Star is 1-based
        // here and Rare is used as given.
        float val = lvUpNum * info.RatioHP * (info.StarIncHP[hero.Star - 1] + info.QualityHP[hero.Rare]);
        // The float is truncated toward zero. Example: 2 levels, RatioHP 1.5, StarIncHP 10 and
        // QualityHP 4 give 2 * 1.5 * 14 = 42.
        result.Add(GameData.GetLocalText("UI_HeroAttr", "MaxHP") + "+" + (int)val);
        val = lvUpNum * info.RatioATK * (info.StarIncATK[hero.Star - 1] + info.QualityATK[hero.Rare]);
        result.Add(GameData.GetLocalText("UI_HeroAttr", "ATK") + "+" + (int)val);
        val = lvUpNum * info.RatioDEF * (info.StarIncDEF[hero.Star - 1] + info.QualityDEF[hero.Rare]);
        result.Add(GameData.GetLocalText("UI_HeroAttr", "DEF") + "+" + (int)val);
        val = lvUpNum * info.RatioSPD * (info.StarIncSPD[hero.Star - 1] + info.QualitySPD[hero.Rare]);
        result.Add(GameData.GetLocalText("UI_HeroAttr", "SPD") + "+" + (int)val);
        return result;
    }

    /// <summary>
    /// 是否拥有 可以合成的 英雄
    /// </summary>
    /// <returns></returns>
    public static bool IsHaveHeroCanMade()
    {
        // True when any shard-only hero has enough shards to be made.
        List<int> heroIdInSprite = GetHeroIdListInSprite();
        for (int i = 0; i < heroIdInSprite.Count; i++)
        {
            // A cost of 0 passes here, because any count is at least 0, whereas
            // IsHaveHeroCanMadeById rejects a cost of 0.
            if (GetHeroSpriteCount(heroIdInSprite[i]) >= FindHeroEvoCost(heroIdInSprite[i], 0))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 是否拥有 可以吃的 或者 更新 进化材料红点
    /// </summary>
    public static bool IsHaveHeroFoodCanEatOrCompose()
    {      
        // True when any owned hero has a food item in an Eatable or Cookable state.
        List<NTM_Hero> heros = PlayerData.Heros;
        for (int i = 0; i < heros.Count; i++)
        {
            tbl_FoodInfo food = ItemWrapper.GetHeroFoodList(heros[i].id);
            if (food == null)
                continue;
            for (int j = 0; j < food.Item.Length; j++)
            {
                // Each item's position in the food row is passed as the last argument.
                FoodState state = ItemWrapper.GetHeroFoodStateBasedOnManyFloor(heros[i].id, food.Item[j], j);
                if (state == FoodState.Eatable || state == FoodState.Cookable)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 是否拥有可以英雄进阶 红点
    /// </summary>
    public static bool IsHeroCanRareUp()
    {
        // True as soon as any owned hero passes IsHeroRareUp.
        List<NTM_Hero> heros = PlayerData.Heros;
        for (int i = 0; i < heros.Count; i++)
        {
            if (IsHeroRareUp(heros[i].id))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 是否拥有可以英雄升星 红点
    /// </summary>
    public static bool IsHeroCanStarUp()
    {
        // Unlike IsHeroCanStarUpById, no star cap or Id range is applied here.
        List<NTM_Hero> heros = PlayerData.Heros;
        for (int i = 0; i < heros.Count; i++)
        {
            // The cost for the hero's current star is compared with its shard count.
            if (GetHeroSpriteCount(heros[i].id) >= FindHeroEvoCost(heros[i].id, heros[i].Star))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 主角是否可以星级提升
    /// </summary>
    public static bool IsPlayerStarUp()
    {
        // The threshold for the next star comes from the star panel table; a threshold of 0 or
        // less always gives false.
        int t = GameData.GetStarPanelTimes(Player.Star + 1);
        if (t > 0 && PlayerData.ActiveStar >= t)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 找到 对应id 可以合成的的英雄碎片是否足够
    /// </summary>
    public static bool IsHaveHeroCanMadeById(int heroId)
    {
        // An owned character cannot be made again.
        if (GetHeroByID(heroId) != null)
        {
            return false;
        }

        // A cost of 0 means no star-0 row, so the hero cannot be made.
        int needNum = FindHeroEvoCost(heroId, 0);
        if (needNum == 0)
        {
            return false;
        }
        if (GetHeroSpriteCount(heroId) >= needNum)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 找到对应英雄是否可以吃 或者 更新 进化材料
    /// </summary>
    public static bool IsHaveHeroFoodCanEatOrComposeById(int heroId)
    {
        // Only Ids from 10000 to 19000 take part.
        if (heroId < 10000 || heroId > 19000)
        {
            return false;
        }
        NTM_Hero hero = GetHeroByID(heroId);
        tbl_FoodInfo food = ItemWrapper.GetHeroFoodList(heroId);
        if (food == null)
        {
            return false;
        }
        for (int i = 0; i < food.Item.Length; i++)
        {
            // Each item's position in the food row is passed along with the item.
            FoodState state = ItemWrapper.GetHeroFoodStateBasedOnManyFloor(heroId, food.Item[i],i);
            if (state == FoodState.Eatable || state == FoodState.Cookable)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 判断是否可以英雄升星
    /// </summary>
    public static bool IsHeroCanStarUpById(int heroId)
    {
        // Only Ids from 10000 to 19000 take part.
        if (heroId < 10000 || heroId > 19000)
        {
            return false;
        }
        NTM_Hero hero = GetHeroByID(heroId);
        // Heroes stop at star 7.
        if (hero == null || hero.Star >= 7)
        {
            return false;
        }
        if (GetHeroSpriteCount(heroId) >= FindHeroEvoCost(heroId, hero.Star))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 某英雄是否能装备连携技
    /// </summary>
    public static bool IsHeroCanEquipComboSkillById(int heroId)
    {
        // True when the owned hero has no combo yet and the player holds any combo item of the
        // hero's Class.
        NTM_Hero hero = GetHeroByID(heroId);
        if (hero == null)
        {
            return false;
        }
        //判断英雄是否已经安装连携技
        if (hero.SkillBadge != 0)
        {
            return false;
        }

        //拥有连携技数量
        tbl_HeroInfo info = FindHeroInfo(heroId);
        // Combo items are held as counts in MultiItems, keyed by item Id.
        Dictionary<int, int> allItem = PlayerData.MultiItems;
        foreach (KeyValuePair<int, int> item in allItem)
        {
            int id = item.Key;
            if (id > 59000 && id < 60000)
            {
                int num = item.Value;
                for (int i = 0; i < num; i++)
                {
                    tbl_SickSkillInfo sickSkillInfo = ItemWrapper.FindSickItemInfo(id);
                    // The row is the same on every pass over num, so one match among the held
                    // items is enough.
                    if (sickSkillInfo.Class == info.Class)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 获得某英雄是否拥有可铸造的装备
    /// </summary>
    public static bool IsHaveHeroEquipCanForge(int heroId)
    {
        // Only Ids from 10000 to 19000 take part.
        if (heroId < 10000 || heroId > 19000)
        {
            return false;
        }
        NTM_Hero hero = GetHeroByID(heroId);
        if (hero == null)
        {
            return false;
        }
        // Every equipment slot is passed to EquipIsEvoUp, including empty ones.
        int[] equips = hero.Equipids;
        for (int i = 0; i < equips.Length; i++)
        {
            // Any one slot that can evolve makes the answer true.
            if (EquipWrapper.EquipIsEvoUp(equips[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 黄金神秘商店首次打开
    /// </summary>
    public static bool PreciousShopIsFirstOpen()
    {
        //未开启
        if (PlayerData.GoblinShopTime <= PlayerData.SystemTime)
        {
            // The shop counts as not open while GoblinShopTime is not later than SystemTime.
            return false;
        }
        //记录时间
        string value = GameSetting.GetValue("UI_Shop", "Precious");
        // The badge shows until the stored shop time matches the current GoblinShopTime.
        if (value == null || Int64.Parse(value) != PlayerData.GoblinShopTime)
        {
            // The stored setting must be a decimal integer, because Int64.Parse throws on anything
            // else.
            return true;
        }
        return false;
    }

    /// <summary>
    /// 黄金神秘商店是否开启
    /// </summary>
    /// <returns></returns>
    public static bool PreciousShopIsOpen()
    {
        //未开启
        if (PlayerData.GoblinShopTime <= PlayerData.SystemTime)
        {
            // The shop is open only while GoblinShopTime is later than SystemTime.
            return false;
        }
        return true;
    }

    /// <summary>
    /// 是否有好友申请
    /// </summary>
    public static bool IsHaveFriendApply()
    {
        // Compares the stored state with the enum's NewFriendApply value.
        if (PlayerData.ApplyFriendState == (int)FriendApplyType.NewFriendApply)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否有可领取好友pve友情点
    /// </summary>
    public static bool IsGetFriendPVEPower()
    {
        // Only the value 1 counts.
        if (PlayerData.GetFriendPVEPowerState == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否有在”KaKao好友“界面 有可领取Kakao好友pve友情点
    /// </summary>
    public static bool IsGetKakaoFriendPVEPowerInKaKaoPage()
    {
        // Needs gifts to claim and the friend UI to be open on button 3.
        UI_Friend friendUI = UIManager.FindUI<UI_Friend>();
        if (PlayerData.MyFriendList != null && PlayerData.MyFriendList.KKGiftCount > 0 && friendUI != null && friendUI.GetBtnIndex() == 3)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否有可领取Kakao好友pve友情点
    /// </summary>
    public static bool IsGetKakaoFriendPVEPower()
    {
        // Same gift test as above without any UI condition.
        if (PlayerData.MyFriendList != null && PlayerData.MyFriendList.KKGiftCount > 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 是否有新系统邮件
    /// </summary>
    public static bool IsHaveNewMail()
    {
        List<PELVATIA_MailInfo> datas = PlayerData.MailList;
        // Only NewMailState decides the answer.
        if (PlayerData.NewMailState > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否有免费的金币招财
    /// </summary>
    /// <returns></returns>
    public static bool IsHaveGoldPubs()
    {
        // Holding any of item 55007 returns true before the timers are looked at.
        if (ItemWrapper.GetItemCount(55007)>0)
        {
            return true;
        }
        // Without timers, and without that item, nothing is free.
        if (PlayerData.NextFreeTime == null)
        {
            return false;
        }

        // Gold draws allow 5 free uses, and NextFreeTime[0] is the gold timer; the diamond timer
        // is index 1.
        if (5 - PlayerData.FreeTimes > 0 && PlayerData.SystemTime - PlayerData.NextFreeTime[0] >= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否有免费的钻石招财
    /// </summary>
    /// <returns></returns>
    public static bool IsHaveDiamondPubs()
    {
        // Holding any of item 55008 returns true before the timer is looked at.
        if (ItemWrapper.GetItemCount(55008)>0)
        {
            return true;
        }
        if (PlayerData.NextFreeTime == null)
        {
            return false;
        }
        // No count limit applies here, only the timer at index 1.
        if (PlayerData.SystemTime - PlayerData.NextFreeTime[1] >= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否有新的系统邮件
    /// </summary>
    /// <returns></returns>
    public static bool IsNewSystemMail()
    {
        // True when any mail of table Type 0 is unread, or has attachments not yet claimed.
        List<PELVATIA_MailInfo> datas = PlayerData.MailList;
        if (datas == null)
        {
            return false;
        }
        // Mails whose MailType has no table row are skipped.
        for (int i = 0; i < datas.Count; i++)
        {
            tbl_MailInfo mailInfo = GameData.GetMailInfo(datas[i].MailType);
            if (mailInfo == null)
            {
                continue;
            }
            // With no attachment, only bOpened 0 counts; with attachments, bOpened 0 or 1 counts
            // and 2 does not.
            if (mailInfo.Type == 0)
            {
                //邮件未读并且没有附件
                if (datas[i].bOpened == 0 && (datas[i].item == null || datas[i].item.Length == 0))
                {
                    return true;
                }

                //邮件未读并且没有领取
                if (datas[i].bOpened < 2 && datas[i].item != null && datas[i].item.Length > 0)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 根据ID判断是否有新的系统邮件
    /// </summary>
    /// <returns></returns>
    public static bool IsNewSystemMailByID(int id)
    {
        // Same test as IsNewSystemMail, limited to mails with the given Id.
        List<PELVATIA_MailInfo> datas = PlayerData.MailList;
        if (datas == null)
        {
            return false;
        }
        for (int i = 0; i < datas.Count; i++)
        {
            tbl_MailInfo mailInfo = GameData.GetMailInfo(datas[i].MailType);
            if (mailInfo == null)
            {
                continue;
            }
            // Every mail with the Id is checked, not only the first.
            if (id == datas[i].Id && mailInfo.Type == 0)
            {
                //邮件未读并且没有附件
                if (datas[i].bOpened == 0 && (datas[i].item == null || datas[i].item.Length == 0))
                {
                    return true;
                }

                //邮件未读并且没有领取
                if (datas[i].bOpened < 2 && datas[i].item != null && datas[i].item.Length > 0)
                {
                    return true;
                }
            }

        }

        return false;
    }

    public static bool IsNewPlunderMail()
    {
        // Same unread and unclaimed rules as IsNewSystemMail, for mails of table Type 1.
        List<PELVATIA_MailInfo> datas = PlayerData.MailList;
        if (datas == null)
        {
            return false;
        }
        for (int i = 0; i < datas.Count; i++)
        {
            tbl_MailInfo mailInfo = GameData.GetMailInfo(datas[i].MailType);
            if (mailInfo == null)
            {
                continue;
            }
            // Type 1 is compared as a plain number here.
            if (mailInfo.Type == 1)
            {
                //邮件未读并且没有附件
                if (datas[i].bOpened == 0 && (datas[i].item == null || datas[i].item.Length == 0))
                {
                    return true;
                }

                //邮件未读并且没有领取
                if (datas[i].bOpened < 2 && datas[i].item != null && datas[i].item.Length > 0)
                {
                    return true;
                }
            }

        }
        return false;
    }
    /// <summary>
    /// 根据ID判断是否有新的掠夺邮件
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static bool IsNewPlunderMailByID(int id)
    {
        // Same test as IsNewPlunderMail, limited to mails with the given Id.
        List<PELVATIA_MailInfo> datas = PlayerData.MailList;
        if (datas == null)
        {
            return false;
        }
        for (int i = 0; i < datas.Count; i++)
        {
            tbl_MailInfo mailInfo = GameData.GetMailInfo(datas[i].MailType);
            if (mailInfo == null)
            {
                continue;
            }
            // Every mail with the Id is checked, not only the first.
            if (id == datas[i].Id && mailInfo.Type == 1)
            {
                //邮件未读并且没有附件
                if (datas[i].bOpened == 0 && (datas[i].item == null || datas[i].item.Length == 0))
                {
                    return true;
                }

                //邮件未读并且没有领取
                if (datas[i].bOpened < 2 && datas[i].item != null && datas[i].item.Length > 0)
                {
                    return true;
                }
            }

        }
        return false;
    }
    /// <summary>
    /// 判断是否有新的Guild邮件
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static bool IsNewGuildMailByID(int id = -1)
    {
        // An id of 0 or below checks every guild mail; a positive id checks only that mail.
        List<PELVATIA_MailInfo> datas = PlayerData.MailList;
        if (datas == null)
        {
            return false;
        }
        for (int i = 0; i < datas.Count; i++)
        {
            tbl_MailInfo mailInfo = GameData.GetMailInfo(datas[i].MailType);
            if (mailInfo == null)
            {
                continue;
            }

            // Mails of any type are stepped through until the given Id is found.
            if (id > 0)
            {
                if (id == datas[i].Id)
                {
                    if (mailInfo.Type == (int)MailType.GuildMail)
                    {
                        //邮件未读并且没有附件
                        if (datas[i].bOpened == 0 && (datas[i].item == null || datas[i].item.Length == 0))
                        {
                            return true;
                        }

                        //邮件未读并且没有领取
                        if (datas[i].bOpened < 2 && datas[i].item != null && datas[i].item.Length > 0)
                        {
                            return true;
                        }
                    }
                    // With an Id given, only the first mail with that Id is checked.
                    break;
                }
            }
            else
            {
                // The same two unread rules as the other mail checks, applied to guild mail.
                if (mailInfo.Type == (int)MailType.GuildMail)
                {
                    //邮件未读并且没有附件
                    if (datas[i].bOpened == 0 && (datas[i].item == null || datas[i].item.Length == 0))
                    {
                        return true;
                    }

                    //邮件未读并且没有领取
                    if (datas[i].bOpened < 2 && datas[i].item != null && datas[i].item.Length > 0)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }
    /// <summary>
    /// 找到英雄攻略info
    /// </summary>
    /// <param name="heroId"></param>
    /// <returns></returns>
    public static tbl_HeroStrategyInfo GetHeroStrategyInfoByID(int heroId)
    {
        // Ids 10001 and 10003 map to separate strategy rows before and after the PowerUp stage is
        // cleared.
        if (heroId == 10001)
        {
            if (!StageWrapper.IsStageCleared(StageWrapper.PowerUpStageID))
            {
                heroId = 100010;
            }
            else
            {
                heroId = 100011;
            }

        }
        else if (heroId == 10003)
        {
            if (!StageWrapper.IsStageCleared(StageWrapper.PowerUpStageID))
            {
                heroId = 100030;
            }
            else
            {
                heroId = 100031;
            }

        }
        // Linear scan of the strategy table for the possibly replaced Id; null when none matches.
        List<tbl_HeroStrategyInfo> strategyInfo = GameDataBase.GetData<tbl_HeroStrategyInfo>();
        for (int i = 0; i < strategyInfo.Count; i++)
        {
            if (strategyInfo[i].ID == heroId)
            {
                return strategyInfo[i];
            }
        }
        return null;
    }
    /// <summary>
    /// 根据公告ID判断是否是新的公告
    /// </summary>
    /// <returns></returns>
    public static bool IsHaveNewNoticeById(int noticeId)
    {
        // LoginNotice must not be null.
        List<PELVATIA_Notice> datas = PlayerData.LoginNotice;
        for (int i = 0; i < datas.Count; i++)
        {
            // Each notice with the Id is checked; types outside the four handled ones let the scan
            // go on.
            if (datas[i].id == noticeId)
            {
                // These two types are new until a GameSetting value has been stored under the
                // notice Id.
                if (datas[i].type == (int)NoticePanelType.MoreNotice || datas[i].type == (int)NoticePanelType.MoreAnnouncement)
                {
                    // Any stored value, whatever it holds, marks the notice as seen.
                    string beenClick = GameSetting.GetValue("UI_Notice", datas[i].id.ToString());
                    if (beenClick == null)
                    {
                        return true;
                    }
                    return false;
                }
                else if (datas[i].type == (int)NoticePanelType.NoticeOneTime || datas[i].type == (int)NoticePanelType.AnnouncementOneTime)
                {
                    // Each one-time notice type maps to a flag key two lower.
                    if (PlayerData.GetFlagByKeyAndId(datas[i].type - 2, datas[i].id))
                    {
                        return false;
                    }
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 是否有新的委托任务
    /// </summary>
    public static bool IsHaveNewEntrust()
    {
        // True when any entrust in state 0 is still open.
        if (PlayerData.CurrEntrusts == null)
        {
            return false;
        }
        //state 0 可接受 1 完成 2 非永久变为完成  
        for (int i = 0; i < PlayerData.CurrEntrusts.Count; i++)
        {
            // Entrusts in state 0 or 1 are skipped once their positive deadline has passed.
            if ((PlayerData.CurrEntrusts[i].State == 0 || PlayerData.CurrEntrusts[i].State == 1) && (PlayerData.CurrEntrusts[i].Time > 0 && PlayerData.CurrEntrusts[i].Time < PlayerData.SystemTime))
            {
                continue;
            }
            // Example: state 0 with Time 0 counts as new, because a Time of 0 is never treated as
            // expired.
            if (PlayerData.CurrEntrusts[i].State == 0)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 是否有完成的委托
    /// </summary>
    public static bool IsHaveCompletedEntrust()
    {
        // CurrEntrusts must not be null here, unlike in IsHaveNewEntrust.
        for (int i = 0; i < PlayerData.CurrEntrusts.Count; i++)
        {
            // State 2 counts once SystemTime has reached the entrust's Time.
            if ((PlayerData.CurrEntrusts[i].State == 2 && PlayerData.SystemTime >= PlayerData.CurrEntrusts[i].Time))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 判断英雄连携技是否
    /// </summary>
    /// <param name="heroId"></param>
    /// <returns></returns>
    public static bool IsHeroComboRareUp(int heroId)
    {
        // Only the first combo slot, Badge[0][0], is looked at.
        NTM_Hero hero = GetHeroByID(heroId);
        // A missing hero or an empty first slot gives false.
        if (hero == null || hero.Badge[0][0] ==0)
        {
            return false;
        }
        // A combo with NextID -1 has no next step.
        tbl_SickSkillInfo info = ItemWrapper.GetSickSkillInfo(hero.Badge[0][0]);

        if (info == null || info.NextID== -1)
        {
            return false;
        }
        // The next row's Id is passed to the unlock check.
        tbl_SickSkillInfo nextInfo=ItemWrapper.FindSickItemInfo(info.NextID);

        //判断下一连携技的解锁表条件
        if (!GameData.CheckUnlock(nextInfo.ID))
        {
            return false;
        }
        // The final answer comes from whether the next combo can be made.
        return ItemWrapper.IsComboSkillCanMade(info.NextID);
    }

    /// <summary>
    /// 某连携技是否能升品
    /// </summary>
    public static bool IsComboRareUp(int ComboId)
    {
        // True when the combo's cost row for its current Rare is met by player level and items.
        NTM_ComboSkill skill = SkillWrapper.GetComboSkillByID(ComboId);
        if (skill == null)
        {
            return false;
        }
        // No cost row for the current Rare gives false.
        tbl_ComboSkillCostInfo info = ItemWrapper.GetComboSkillCostInfo(ComboId, skill.Rare);
        if (info == null)
        {
            return false;
        }
        // The player level must reach the row's LvLimit.
        if (info.LvLimit > PlayerData.GetPlayerLv())
        {
            return false;
        }
        // An item list that starts with -1 gives false.
        if (info.ItemID != null && info.ItemID.Length > 0 && info.ItemID[0] == -1)
        {
            return false;
        }
        // ItemID and ItemNum are parallel, and every item must be held in at least the listed
        // amount.
        for (int i = 0; i < info.ItemID.Length; i++)
        {
            if (ItemWrapper.GetItemCount(info.ItemID[i]) < info.ItemNum[i])
            {
                return false;
            }
        }
        return true;
    }

    //获取出战队伍中第一位宠物的id
    public static int GetPetLeaderId()
    {
        // -1 when every pet slot is empty.
        int ret = -1;
        for (int i = 0; i < PlayerData.PetLineup.Count; i ++)
        {
            if (PlayerData.PetLineup[i] == 0)
                continue;
            // The first nonzero slot decides, and its index must resolve to a pet, because id is
            // read with no null check.
            return GetPetByIndex(PlayerData.PetLineup[i]).id;
        }
        return ret;
    }

    /// <summary>
    /// 获取技能可选次数
    /// </summary>
    /// <param name="petId"></param>
    /// <returns></returns>
    public static int GetPetSkillTimes(int petId)
    {
        // Counts are keyed by pet Id, and a pet with no entry still has all 10 choices.
        if (PlayerData.PetSkillTimes.ContainsKey(petId))
        {
            // Ten choices in total; SubPetSkillTimes resets the count to 0 when it reaches 10.
            return 10 - PlayerData.PetSkillTimes[petId];
        }
        else
        {
            // A pet with no recorded choices gets the full 10.
            return 10;
        }
    }

    /// <summary>
    /// 新开启了货架位置
    /// </summary>
    public static bool IsHaveNewOpenedGrid()
    {
        //判断没有未开启货位
        if (PlayerData.ShopGrid == 8)
        {
            // 8 is the highest grid count; nothing more can open.
            return false;
        }
        // Checks the next grid's condition (up to 8): index 1 must be 0, and index 2 is the
        // diamond price.
        int[] conditons = GameData.GetShopCondition(1, PlayerData.ShopGrid);
        //判断下一格的条件
        if (conditons[1] == 0 && conditons[2] <= PlayerData.Diamond)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 增加宠物技能随机选择次数(主要为首次)
    /// </summary>
    /// <param name="petId"></param>
    public static void SubPetSkillTimes(int petId)
    {
        // Example: a count of 9 becomes 10 and is reset to 0, so GetPetSkillTimes shows 10 again.
        // A first call stores 1.
        if (PlayerData.PetSkillTimes.ContainsKey(petId))
        {
            PlayerData.PetSkillTimes[petId] = PlayerData.PetSkillTimes[petId] + 1;
            // The reset happens on the same call that reaches 10.
            if (PlayerData.PetSkillTimes[petId] == 10)
            {
                PlayerData.PetSkillTimes[petId] = 0;
            }
        }
        else
        {
            // A pet's first use is stored as 1.
            PlayerData.PetSkillTimes.Add(petId, 1);
        }
    }

    /// <summary>
    /// 根据星级获得英雄
    /// </summary>
    public static List<NTM_Hero> GetHerosByRare(int rare, List<NTM_Hero> herolist = null)
    {
        // Keeps heroes whose Rare is at least rare, in list order.
        List<NTM_Hero> result = new List<NTM_Hero>();
        List<NTM_Hero> heros;
        // A null or empty list searches all owned heroes, so an empty pre-filtered list is not
        // returned as empty.
        if (herolist == null || herolist.Count == 0)
        {
            heros = PlayerData.Heros;
        }
        else
        {
            heros = herolist;
        }

        for (int i = 0; i < heros.Count; i++)
        {
            if (heros[i].Rare >= rare)
            {
                result.Add(heros[i]);
            }
        }

        return result;
    }

    /// <summary>
    /// 根据进阶获得英雄
    /// </summary>
    public static List<NTM_Hero> GetHerosByStar(int star, List<NTM_Hero> herolist = null)
    {
        // Same as GetHerosByRare, comparing Star instead of Rare.
        List<NTM_Hero> result = new List<NTM_Hero>();
        List<NTM_Hero> heros;
        if (herolist == null || herolist.Count == 0)
        {
            heros = PlayerData.Heros;
        }
        else
        {
            heros = herolist;
        }
        for (int i = 0; i < heros.Count; i++)
        {
            if (heros[i].Star >= star)
            {
                result.Add(heros[i]);
            }
        }
        return result;
    }

    /// <summary>
    /// 查找英雄Tag
    /// </summary>
    public static bool CheckHeroTag(int id, int tag)
    {
        // A missing table row gives false.
        tbl_HeroInfo hInfo = GameData.FindCharacterInfo(id);
        if (hInfo == null)
            return false;
        // Tag must not be null on the row.
        for (int i = 0; i < hInfo.Tag.Length; i++)
        {
            if (hInfo.Tag[i] == tag)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 根据图鉴阵营 and 英雄TAG 获取英雄列表
    /// </summary>
    public static List<tbl_HeroInfo> GetHeroListByHandbookTag(int handbook, int tag)
    {
        // Filters table heroes by handbook and by tag.
        List<tbl_HeroInfo> list = new List<tbl_HeroInfo>();
        List<tbl_HeroInfo> heroList = GameDataBase.GetData<tbl_HeroInfo>();
        for (int i = 0; i < heroList.Count; i++)
        {
            tbl_HeroInfo temp = heroList[i];
            // Ids 10001 and 10003 are included whatever their handbook.
            if (temp.handbook == handbook || temp.ID == 10001 || temp.ID == 10003)
            {
                // tag -1 accepts every hero that passes the handbook test.
                if (tag == -1)
                {
                    list.Add(temp);
                }
                else
                {
                    for (int j = 0; j < temp.Tag.Length; j++)
                    {
                        if (temp.Tag[j] == tag)
                        {
                            list.Add(temp);
                            break;
                        }
                    }
                }
            }
        }

        return list;
    }

    /// <summary>
    /// The Ids come out in the same order as the filtered rows.
    /// </summary>
    public static List<int> GetHeroIDListByHandbookTag(int handbook, int tag)
    {
        List<int> result = new List<int>();
        List<tbl_HeroInfo> heros = GetHeroListByHandbookTag(handbook, tag);
        for (int i = 0; i < heros.Count; i++)
            result.Add(heros[i].ID);
        return result;
    }

    /// <summary>
    /// 根据英雄tag 查找英雄
    /// </summary>
    public static List<NTM_Hero> GetHeroListByTagID(int tagID)
    {
        // Keeps owned heroes whose table row lists tagID, in list order.
        List<NTM_Hero> result = new List<NTM_Hero>();
        for (int i = 0; i < PlayerData.Heros.Count; i++)
        {
            // Each hero row is looked up again on each pass; every owned Id must have a row.
            for (int j = 0; j < GameData.FindCharacterInfo(PlayerData.Heros[i].id).Tag.Length; j++)
            {
                if (GameData.FindCharacterInfo(PlayerData.Heros[i].id).Tag[j] == tagID)
                {
                    result.Add(PlayerData.Heros[i]);
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 判断巨舰是否可达到解锁条件
    /// </summary>
    public static bool CheckCannonUnlock(int id)
    {
        // Ids from 88000 up are never unlockable, upgradable or star-upgradable here.
        if (id >= 88000)
        {
            // Ids of 88000 or more return false before any table lookup.
            return false;
        }
        tbl_HeroInfo hInfo = GameData.FindCharacterInfo(id);

        // The war machine unlocks when total honor reaches the row's Unlock and the player does
        // not own it yet.
        if (PlayerData.AllHonor >= hInfo.Unlock && HeroWrapper.GetCannonById(id) == null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 判断巨舰等级是否可以升级
    /// </summary>
    public static bool CheckCannonLvUp(int id)
    {
        // Ids of 88000 or more return false before any lookup.
        if (id >= 88000)
        {
            return false;
        }
        tbl_HeroInfo hInfo = GameData.FindCharacterInfo(id);
        NTM_Hero hero = GetCannonById(id);

        if(hero==null) return false;

        // MaxLv is indexed by the war machine's Rare; at that level no further level-up is
        // possible.
        if(hInfo.MaxLv [hero.Rare] == hero.level)
            return false;
        // The cost row is found by current level, and the Tier picks the item count column.
        tbl_Cannon_Lvup lvupInfo = GameData.GetCannonLvup(hero.level);
        // The item cost column follows the tier; a tier outside 0..3 never allows a level-up.
        switch (hInfo.Tier)
        {
            //SS级
            case 0:
                if (ItemWrapper.GetItemCount(lvupInfo.ItemID) >= lvupInfo.Num_Tier0)
                {
                    return true;
                }
                break;
            //S级	
            case 1:
                if (ItemWrapper.GetItemCount(lvupInfo.ItemID) >= lvupInfo.Num_Tier1)
                {
                    return true;
                }
                break;
            //A级	
            case 2:
                if (ItemWrapper.GetItemCount(lvupInfo.ItemID) >= lvupInfo.Num_Tier2)
                {
                    return true;
                }
                break;

            case 3:
                if (ItemWrapper.GetItemCount(lvupInfo.ItemID) >= lvupInfo.Num_Tier3)
                {
                    return true;
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// 判断巨舰是否可进化
    /// </summary>
    public static bool CheckCannonRareUp(int id)
    {
        // Ids of 88000 or more are not rejected here, unlike the sibling checks.
        tbl_HeroInfo hInfo = GameData.FindCharacterInfo(id);
        NTM_Hero hero = GetCannonById(id);
        if (hero == null) return false;
        // Rare 17 is the highest reachable.
        if (hero.Rare>=17)
            return false;
        //等级未满
        if (hInfo.MaxLv [hero.Rare] > hero.level )
        {
            return false;
        }

        // The evolution cost row is found by current Rare and must exist.
        tbl_Cannon_Rareup RareupInfo = GameData.GetCannonRareup(hero.Rare);

       
        //等级不满足条件
        if (RareupInfo.Lvlimit > PlayerData.GetPlayerLv())
        {
            return false;
        }
        //碎片或者道具数量不够
        for (int i = 0; i < RareupInfo.Item.Length; i++)
        {
            // Item and Number are parallel, and every item must be held in at least the listed
            // amount.
            if (ItemWrapper.GetItemCount(RareupInfo.Item[i]) < RareupInfo.Number[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 判断巨舰是否可升星
    /// </summary>
    public static bool CheckCannonStarUp(int id)
    {
        // Ids of 88000 or more return false before any lookup.
        if (id >= 88000)
        {
            return false;
        }
        tbl_HeroInfo hInfo = GameData.FindCharacterInfo(id);
        NTM_Hero hero = GetCannonById(id);
        if (hero == null) return false;
        // War machines stop at star 5.
        if (hero.Star >= 5)
            return false;
        int mountId = hInfo.SpiritID;
        // hero is already known to be non-null here, so the cost is always read for its current
        // Star.
        int cost = FindHeroEvoCost(id, hero ==null? 1:hero.Star);
        if (ItemWrapper.GetItemCount(mountId) >= cost)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 判断某英雄身上武器是否可以进阶
    /// </summary>
    public static bool CheckHeroRareUp(int heroid)
    {
        // The Id must be owned; any one equipment slot that can evolve gives true.
        NTM_Hero hero = GetHeroByID(heroid);
        for (int i = 0; i < hero.Equipids.Length; i++)
        {
            if (EquipWrapper.EquipIsEvoUp(hero.Equipids[i]))
            {
                return true;
            }
        }
        return false;
    }
}
