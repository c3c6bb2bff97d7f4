/*
 * Picks the battle slots a skill affects by reading BattleMain.BattleMembersClone, a 12-slot array
 * in which slots 0–5 form one side and 6–11 the other. Within a side, offsets 0–2 and 3–5 are two
 * rows of three, and slot % 3 is the column. FindSkillTarget maps the skill's TargetType to one
 * picker, which returns slot indices, usually limited to non-null, living members of the opposing
 * side or the actor's own side. The random pickers draw from SpellInterface.RandPercent, except
 * GetRandomIn, which advances this class's own seed through RandPercent.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class SpellInterfaceClone
{
    /// <summary>
    /// Generator state for RandPercent; each call advances it once, so a result depends on the
    /// starting seed and on how many draws came before.
    /// </summary>
    public static long seed;
    /// <summary>
    /// Returns a value in 0..n-1 from a linear congruential step (multiplier 1103515245, increment
    /// 12345), using the seed divided by 65536. From seed 0, the first call sets seed to 12345, and
    /// 12345 / 65536 is 0, so it returns 0 whatever n is.
    /// </summary>
    public static int RandPercent(int n)
    {
        seed = seed * 1103515245 + 12345;
        // The long product wraps on overflow in an unchecked context and may turn negative, and
        // the cast to int truncates, so the remainder can be negative; Mathf.Abs brings it into
        // 0..n-1. An n of 0 throws DivideByZeroException.
        int v = Mathf.Abs((int)(seed / 65536) % n);
        BattleMain.DebugLog(string.Format("RandClone {0} ", v));
        return v;
    }
    /// <summary>
    /// Returns an empty list when TargetType is negative or matches no case. basetarget is read
    /// only by the cases that name a slot (BeatBack, Assign, SpecificRow, SpecificCol,
    /// SpecificNeibor, InterruptTarget). TargetParam is a count for MultiHit and SelfMinHPs and a
    /// tag for SelfTag and TargetTag.
    /// </summary>
    public static List<int> FindSkillTarget(int actionIndex, tbl_SkillInfo skill, int basetarget)
    {
        if (skill.TargetType < 0)
        {
            return new List<int>();
        }
        BattleObject action = BattleMain.BattleMembersClone[actionIndex];
        // A living actor in the Chaos state ignores the skill's target type, and the choice goes
        // to SpellInterface.GetChaos; a null or dead actor slot skips this test.
        if (action != null && !action.IsDead() && action.HasState((uint)State.Chaos))
        {
            return SpellInterface.GetChaos(actionIndex);
        }
        // Several enum values share a case and fall into the same picker, e.g. MaxHP and MinHP
        // both pick the lowest HP fraction, and the SelfRandomFrontal through OwnMages group all select
        // living males on the actor's side.
        switch ((TargetType)skill.TargetType)
        {
            case TargetType.Frontal:
                return GetFrontalTarget(actionIndex);
            case TargetType.FrontalAndBackRow:
                return GetFrontalAndBackRowTarget(actionIndex);
            case TargetType.RandomOne:
                return GetRandomOne(actionIndex);
            case TargetType.FrontalRow:
                return GetFrontalRow(actionIndex);
            case TargetType.BackRow:
                return GetBackRow(actionIndex);
            case TargetType.OppAll:
            case TargetType.RandomRow:
                return GetOppAll(actionIndex);
            case TargetType.FrontalCell:
                return GetFrontalCell(actionIndex);
            case TargetType.FrontalCellRandom:
                return GetFrontalCellRandom(actionIndex);
            case TargetType.MinPCTHP:
            case TargetType.MaxHP:
            case TargetType.MinHP:
                return GetMinPCTHP(actionIndex);
            case TargetType.MaxPCTHP:
                return GetMaxPCTHP(actionIndex);
            case TargetType.BeatBack:
                return GetBeatBack(actionIndex, basetarget);
            case TargetType.Self:
                return GetSelf(actionIndex);
            case TargetType.RandomSelf:
                return GetRandomSelf(actionIndex);
            case TargetType.SelfFrontalRow:
                return GetSelfFrontalRow(actionIndex);
            case TargetType.SelfBackRow:
                return GetSelfBackRow(actionIndex);
            case TargetType.OurAll:
                return GetOurAll(actionIndex);
            case TargetType.SelfCell:
                return GetSelfCell(actionIndex);
            case TargetType.SelfCellRandom:
            case TargetType.SelfMaxHP:
            case TargetType.SelfMinHP:
            case TargetType.SelfMinPCTHP:
                return GetSelfMinPCTHP(actionIndex);
            case TargetType.SelfMaxPCTHP:
            case TargetType.BeUpon:
                return GetBeUpon(actionIndex);
            case TargetType.MultiHit:
                return GetMultiHit(actionIndex, skill.TargetParam);
            case TargetType.Assign:
                return GetAssign(actionIndex, basetarget);
            case TargetType.RandomFrontal:
                return GetRandomFrontal(actionIndex);
            case TargetType.RandomBack:
                return GetRandomIn(GetBackRow(actionIndex));
            case TargetType.SelfRandomFrontal:
            case TargetType.SelfRandomBack:
            case TargetType.FrontalCall:
            case TargetType.BackCall:
            case TargetType.Attack:
            case TargetType.OwnMales:
            case TargetType.OwnFighters:
            case TargetType.OwnClerics:
            case TargetType.OwnArchers:
            case TargetType.OwnMages:
                return GetOwnMales(actionIndex);
            case TargetType.OwnFemales:
                return GetOwnFemales(actionIndex);
            case TargetType.OwnTitleA:
                return GetOwnTitle(actionIndex, 0);
            case TargetType.OwnTitleB:
                return GetOwnTitle(actionIndex, 1);
            case TargetType.OwnTitleC:
                return GetOwnTitle(actionIndex, 2);
            case TargetType.OwnTitleD:
                return GetOwnTitle(actionIndex, 3);
            case TargetType.OwnTitleE:
                return GetOwnTitle(actionIndex, 4);
            case TargetType.SpecificRow:
                return GetSpecificRow(actionIndex, basetarget);
            case TargetType.SpecificCol:
                return GetSpecificCol(actionIndex, basetarget);
            case TargetType.AllFollowup:
                return GetAllFollowup(actionIndex);
            case TargetType.SpecificNeibor:
                return SpecificNeibor(actionIndex, basetarget);
            case TargetType.InterruptTarget:
                return GetInterruptTarget(actionIndex, basetarget);
            case TargetType.BossTarget:
                return GetBossTarget();
            case TargetType.SelfAllEx:
                return GetSelfAllExTarget(actionIndex);
            case TargetType.SelfFront:
                return GetSelfFrontTarget(actionIndex);
            case TargetType.SelfAshe:
                return GetSelfAsheTarget(actionIndex);
            case TargetType.FrontSelf:
                return GetFrontSelfTarget(actionIndex);
            case TargetType.BackSelf:
                return GetBackSelfTarget(actionIndex);
            case TargetType.SelfMinHPs:
                return GetSelfMinHPsTarget(actionIndex, skill.TargetParam);
            case TargetType.SelfTag:
                return GetSelfTag(actionIndex, skill.TargetParam);
            case TargetType.TargetTag:
                return GetTargetTag(actionIndex, skill.TargetParam);
            default:
                return new List<int>();
        }
    }
    /// <summary>
    /// Returns the first living opponent in a column-dependent search order, or an empty list when
    /// no opponent is alive. A living opponent in the Transformation state overrides that pick.
    /// </summary>
    static List<int> GetFrontalTarget(int actionIndex)
    {
        List<int> targetIds = new List<int>();
        // Each row lists the opposing offsets to try for an actor in column 0, 1 or 2: the first
        // row from the facing column outward, then the second row in the same order. Actor slot 4
        // (column 1) tries 7, 6, 8, 10, 9, 11.
        int[,] search = { { 0, 1, 2, 3, 4, 5 }, { 1, 0, 2, 4, 3, 5 }, { 2, 1, 0, 5, 4, 3 } };
        int index = actionIndex % 3;
        int side = (actionIndex < 6) ? 6 : 0;
        for (int i = 0; i < 6; ++i)
        {
            int target = search[index, i] + side;
            if (BattleMain.BattleMembersClone[target] != null && !BattleMain.BattleMembersClone[target].IsDead())
            {
                // The first transformed living opponent found ends the search at once and replaces
                // any earlier pick.
                if (BattleMain.BattleMembersClone[target].HasState((uint)State.Transformation))
                {
                    targetIds.Clear();
                    targetIds.Add(target);
                    return targetIds;
                }
                if (targetIds.Count == 0)
                {
                    targetIds.Add(target);
                }
            }
        }
        return targetIds;
    }

    /// <summary>
    /// Same rules as GetFrontalTarget, but the opposing second row (offsets 3–5) is searched before
    /// the first. Actor slot 2 tries 11, 10, 9, 8, 7, 6, and actor slot 9 tries 3, 4, 5, 0, 1, 2.
    /// </summary>
    static List<int> GetFrontalAndBackRowTarget(int actionIndex)
    {
        List<int> targetIds = new List<int>();
        int[,] search = { { 3, 4, 5, 0, 1, 2 }, { 4, 3, 5, 1, 0, 2 }, { 5, 4, 3, 2, 1, 0 } };
        int index = actionIndex % 3;
        int side = (actionIndex < 6) ? 6 : 0;
        for (int i = 0; i < 6; ++i)
        {
            int target = search[index, i] + side;
            if (BattleMain.BattleMembersClone[target] != null && !BattleMain.BattleMembersClone[target].IsDead())
            {
                if (BattleMain.BattleMembersClone[target].HasState((uint)State.Transformation))
                {
                    targetIds.Clear();
                    targetIds.Add(target);
                    return targetIds;
                }
                if (targetIds.Count == 0)
                {
                    targetIds.Add(target);
                }
            }
        }
        return targetIds;
    }
    /// <summary>
    /// Picks one living opponent uniformly at random. The first transformed living opponent in slot
    /// order is returned instead, without a roll, and no living opponent gives an empty list and no
    /// roll.
    /// </summary>
    static List<int> GetRandomOne(int actionIndex)
    {
        int side = (actionIndex < 6) ? 6 : 0;
        List<int> targetIds = new List<int>();
        for (int i = 0; i < 6; ++i)
        {
            int target = i + side;
            if (BattleMain.BattleMembersClone[target] != null && !BattleMain.BattleMembersClone[target].IsDead())
            {
                if (BattleMain.BattleMembersClone[target].HasState((uint)State.Transformation))
                {
                    targetIds.Clear();
                    targetIds.Add(target);
                    return targetIds;
                }
                targetIds.Add(target);
            }
        }
        if (targetIds.Count > 0)
        {

            Debug.Log ("FindRandomOne");
            int target = targetIds[SpellInterface.RandPercent(targetIds.Count)];
            targetIds.Clear();
            targetIds.Add(target);
            return targetIds;
        }
        return new List<int>();
    }
    /// <summary>
    /// Returns every living opponent in the opposing first row (offsets 0–2). If none there is
    /// alive, it returns the second row (3–5) instead, and an empty list if both rows are down.
    /// </summary>
    static List<int> GetFrontalRow(int actionIndex)
    {
        int side = (actionIndex < 6) ? 6 : 0;
        List<int> targetIds = new List<int>();
        // The Count == 0 test ends the loop after the first row that yields anyone: for actor slot
        // 1 it scans 6–8, and scans 9–11 only if 6–8 gave nothing.
        for (int j = 0; targetIds.Count == 0 && j < 2; ++j)
        {
            for (int i = side; i < (side + 3); ++i)
            {
                if (BattleMain.BattleMembersClone[i] != null && !BattleMain.BattleMembersClone[i].IsDead())
                {
                    targetIds.Add(i);
                }
            }
            side += 3;
        }
        return targetIds;
    }
    /// <summary>
    /// Mirror of GetFrontalRow that scans the opposing second row first: actor slot 0 scans 9–11
    /// and then 6–8, and actor slot 8 scans 3–5 and then 0–2.
    /// </summary>
    static List<int> GetBackRow(int actionIndex)
    {
        int side = (actionIndex < 6) ? 9 : 3;
        List<int> targetIds = new List<int>();
        for (int j = 0; targetIds.Count == 0 && j < 2; ++j)
        {
            for (int i = side; i < (side + 3); ++i)
            {
                if (BattleMain.BattleMembersClone[i] != null && !BattleMain.BattleMembersClone[i].IsDead())
                {
                    targetIds.Add(i);
                }
            }
            side -= 3;
        }
        return targetIds;
    }
    /// <summary>
    /// Returns all living opponents in slot order; RandomRow also lands here, so that type makes no
    /// roll.
    /// </summary>
    static List<int> GetOppAll(int actionIndex)
    {
        int side = (actionIndex < 6) ? 6 : 0;
        List<int> targetIds = new List<int>();
        for (int i = side; i < side + 6; ++i)
        {
            if (BattleMain.BattleMembersClone[i] != null && !BattleMain.BattleMembersClone[i].IsDead())
            {
                targetIds.Add(i);
            }
        }
        return targetIds;
    }
    /// <summary>
    /// Returns the living opponents in one opposing column (both rows). It starts with the column
    /// facing the actor and moves outward until a column has someone alive, and returns an empty
    /// list when the whole side is down.
    /// </summary>
    static List<int> GetFrontalCell(int actionIndex)
    {
        // Column offsets relative to the actor's column: column 0 tries 0, +1, +2; column 1 tries
        // 0, −1, +1; column 2 tries 0, −1, −2. Each order therefore visits all three columns once.
        int[,] search = { { 0, 1, 2 }, { 0, -1, 1 }, { 0, -1, -2 } };
        int index = actionIndex % 3;
        int side = (actionIndex < 6) ? index + 6 : index;
        List<int> targetIds = new List<int>();
        for (int j = 0; j < 3; ++j)
        {
            for (int i = 0; i < 2; ++i)
            {
                // i * 3 steps from the first row to the second. For actor slot 7 (column 1,
                // opposing base 0), side is 1, so the pairs tried are {1, 4}, then {0, 3}, then
                // {2, 5}.
                int target = i * 3 + side + search[index, j];
                if (BattleMain.BattleMembersClone[target] != null && !BattleMain.BattleMembersClone[target].IsDead())
                {
                    targetIds.Add(target);
                }
            }
            if (targetIds.Count > 0)
            {
                break;
            }
        }
        return targetIds;
    }

    /// <summary>
    /// Like GetFrontalCell, but the opposing column is drawn at random. A column with nobody alive
    /// is removed and another is drawn, so at most three rolls are made, and the result is empty
    /// only when all six opposing slots are down.
    /// </summary>
    static List<int> GetFrontalCellRandom(int actionIndex)
    {
        int side = (actionIndex < 6) ? 6 : 0;
        List<int> targetIds = new List<int>();
        List<int> cols = new List<int>();
        for (int i = 0; i < 3; ++i)
        {
            cols.Add(i);
        }
        while (cols.Count > 0)
        {
        Debug.Log ("FindFrontalCellRandom");
            int selected = cols[SpellInterface.RandPercent(cols.Count)];
            for (int j = 0; j < 2; ++j)
            {
                int target = j * 3 + side + selected;
                if (BattleMain.BattleMembersClone[target] != null && !BattleMain.BattleMembersClone[target].IsDead())
                {
                    targetIds.Add(target);
                }
            }
            if (targetIds.Count > 0)
            {
                break;
            }
            cols.Remove(selected);
        }
        return targetIds;
    }

    /// <summary>
    /// Returns the one living opponent with the lowest CurHP / MaxHP ratio, or an empty list if
    /// none is alive.
    /// </summary>
    static List<int> GetMinPCTHP(int actionIndex)
    {
        int side = (actionIndex < 6) ? 6 : 0;
        List<int> targetIds = new List<int>();
        float minPCTHP = 999;
        for (int i = side; i < (side + 6); ++i)
        {
            if (BattleMain.BattleMembersClone[i] != null && !BattleMain.BattleMembersClone[i].IsDead())
            {
                float pctHP = BattleMain.BattleMembersClone[i].CurHP * 1.0f / BattleMain.BattleMembersClone[i].MaxHP;
                // The strict comparison keeps the lower slot on ties: ratios 0.5, 0.3, 0.3 at
                // slots 6, 7, 8 pick slot 7.
                if (minPCTHP > pctHP)
                {
                    minPCTHP = pctHP;
                    targetIds.Clear();
                    targetIds.Add(i);
                }
            }
        }
        return targetIds;
    }
    /// <summary>
    /// Returns the one living opponent with the highest HP ratio, with ties going to the lower
    /// slot. The running maximum starts at 0 and the comparison is strict, so the list stays empty
    /// unless some ratio is above 0.
    /// </summary>
    static List<int> GetMaxPCTHP(int actionIndex)
    {
        int side = (actionIndex < 6) ? 6 : 0;
        List<int> targetIds = new List<int>();
        float maxPCTHP = 0.0f;
        for (int i = side; i < (side + 6); ++i)
        {
            if (BattleMain.BattleMembersClone[i] != null && !BattleMain.BattleMembersClone[i].IsDead())
            {
                float pctHP = BattleMain.BattleMembersClone[i].CurHP * 1.0f / BattleMain.BattleMembersClone[i].MaxHP;
                if (maxPCTHP < pctHP)
                {
                    maxPCTHP = pctHP;
                    targetIds.Clear();
                    targetIds.Add(i);
                }
            }
        }
        return targetIds;
    }
    /// <summary>
    /// Returns basetarget alone, with no null or liveness check.
    /// </summary>
    static List<int> GetBeatBack(int actionIndex, int basetarget)
    {
        List<int> targetIds = new List<int> { basetarget };
        return targetIds;
    }
    /// <summary>
    /// Returns the actor's own slot, with no liveness check.
    /// </summary>
    static List<int> GetSelf(int actionIndex)
    {
        List<int> targetIds = new List<int> { actionIndex };
        return targetIds;
    }
    /// <summary>
    /// Picks one living member of the actor's side at random, leaving the actor out when
    /// excludeSelf is true. It returns an empty list with no roll when no candidate remains, and it
    /// has no Transformation override.
    /// </summary>
    public static List<int> GetRandomSelf(int actionIndex, bool excludeSelf = false)
    {
        int side = (actionIndex < 6) ? 0 : 6;
        List<int> targetIds = new List<int>();
        for (int i = 0; i < 6; ++i)
        {
            int target = i + side;
            if (BattleMain.BattleMembersClone[target] != null && !BattleMain.BattleMembersClone[target].IsDead())
            {
                if (excludeSelf)
                {
                    if (actionIndex != target)
                        targetIds.Add(target);
                }
                else
                {
                    targetIds.Add(target);
                }
            }
        }
        if (targetIds.Count > 0)
        {

        Debug.Log ("FindRandomSelf");
            int target = targetIds[SpellInterface.RandPercent(targetIds.Count)];
            targetIds.Clear();
            targetIds.Add(target);
            return targetIds;
        }
        return new List<int>();
    }
    /// <summary>
    /// Own-side counterpart of GetFrontalRow: the living members of the actor's first row, or of
    /// its second row if the first has nobody alive.
    /// </summary>
    public static List<int> GetSelfFrontalRow(int actionIndex)
    {
        int side = (actionIndex < 6) ? 0 : 6;
        List<int> targetIds = new List<int>();
        for (int j = 0; targetIds.Count == 0 && j < 2; ++j)
        {
            for (int i = side; i < (side + 3); ++i)
            {
                if (BattleMain.BattleMembersClone[i] != null && !BattleMain.BattleMembersClone[i].IsDead())
                {
                    targetIds.Add(i);
                }
            }
            side += 3;
        }
        return targetIds;
    }

    /// <summary>
    /// Own-side counterpart of GetBackRow: actor slot 2 scans 3–5 and then 0–2, and actor slot 7
    /// scans 9–11 and then 6–8.
    /// </summary>
    public static List<int> GetSelfBackRow(int actionIndex)
    {
        int side = (actionIndex < 6) ? 3 : 9;
        List<int> targetIds = new List<int>();
        for (int j = 0; targetIds.Count == 0 && j < 2; ++j)
        {
            for (int i = side; i < (side + 3); ++i)
            {
                if (BattleMain.BattleMembersClone[i] != null && !BattleMain.BattleMembersClone[i].IsDead())
                {
                    targetIds.Add(i);
                }
            }
            side -= 3;
        }
        return targetIds;
    }
    /// <summary>
    /// Returns every living member of the actor's side, the actor included.
    /// </summary>
    static List<int> GetOurAll(int actionIndex)
    {
        int side = 0;
        if (actionIndex >= 6)
        {
            side = 6;
        }
        List<int> targetIds = new List<int>();
        for (int i = side; i < side + 6; ++i)
        {
            if (BattleMain.BattleMembersClone[i] != null && !BattleMain.BattleMembersClone[i].IsDead())
            {
                targetIds.Add(i);
            }
        }
        return targetIds;
    }
    /// <summary>
    /// Returns the actor plus the own-side slot in the same column of the other row, if that slot
    /// is alive. The actor is added with no liveness check.
    /// </summary>
    static List<int> GetSelfCell(int actionIndex)
    {
        List<int> targetIds = new List<int>();
        targetIds.Add(actionIndex);
        // (actionIndex + 3) % 6 swaps rows within a side, and the side base is added back: slot 4
        // gives 1, and slot 10 gives 13 % 6 + 6 = 7.
        int target = ((actionIndex + 3) % 6) + ((actionIndex < 6) ? 0 : 6);
        if (BattleMain.BattleMembersClone[target] != null && !BattleMain.BattleMembersClone[target].IsDead())
        {
            targetIds.Add(target);
        }
        return targetIds;
    }

    /// <summary>
    /// Own-side version of GetMinPCTHP: returns the one living ally with the lowest HP ratio, the
    /// lowest slot on ties, and the actor is a candidate too.
    /// </summary>
    static List<int> GetSelfMinPCTHP(int actionIndex)
    {
        int side = (actionIndex < 6) ? 0 : 6;
        List<int> targetIds = new List<int>();
        float minPCTHP = 999;
        for (int i = side; i < (side + 6); ++i)
        {
            if (BattleMain.BattleMembersClone[i] != null && !BattleMain.BattleMembersClone[i].IsDead())
            {
                float pctHP = BattleMain.BattleMembersClone[i].CurHP * 1.0f / BattleMain.BattleMembersClone[i].MaxHP;
                if (minPCTHP > pctHP)
                {
                    minPCTHP = pctHP;
                    targetIds.Clear();
                    targetIds.Add(i);
                }
            }
        }
        return targetIds;
    }
    /// <summary>
    /// Takes the first living opponent in GetFrontalTarget's order, with no Transformation
    /// override, and returns it followed by its neighbours in the same group of three. The
    /// neighbours are added with no null or liveness check.
    /// </summary>
    static List<int> GetBeUpon(int actionIndex)
    {
        List<int> targetIds = new List<int>();
        int[,] search = { { 0, 1, 2, 3, 4, 5 }, { 1, 0, 2, 4, 3, 5 }, { 2, 1, 0, 5, 4, 3 } };
        int index = actionIndex % 3;
        int side = (actionIndex < 6) ? 6 : 0;
        for (int i = 0; i < 6; ++i)
        {
            int target = search[index, i] + side;
            if (BattleMain.BattleMembersClone[target] != null && !BattleMain.BattleMembersClone[target].IsDead())
            {
                targetIds.Add(target);
                // In C#, −1 / 3 is 0, so without target > 0 a hit on slot 0 would add slot −1. Hit
                // 7 adds 6 and 8, while hit 6 adds only 7, because 5 / 3 differs from 6 / 3.
                if (target > 0 && (target - 1) / 3 == target / 3)
                {
                    targetIds.Add(target - 1);
                }
                if ((target + 1) / 3 == target / 3)
                {
                    targetIds.Add(target + 1);
                }
                break;
            }
        }

        return targetIds;
    }
    /// <summary>
    /// Returns basetarget alone, with no null or liveness check.
    /// </summary>
    static List<int> GetAssign(int actionIndex, int basetarget)
    {
        List<int> targetIds = new List<int> { basetarget };
        return targetIds;
    }
    /// <summary>
    /// Draws up to count distinct living opponents at random, without replacement. With fewer
    /// opponents than count it returns all of them in random order, and a count of 0 or less
    /// returns an empty list with no roll.
    /// </summary>
    static List<int> GetMultiHit(int actionIndex, int count)
    {
        int side = (actionIndex < 6) ? 6 : 0;
        List<int> targetIds = new List<int>();
        for (int i = 0; i < 6; ++i)
        {
            int target = i + side;
            if (BattleMain.BattleMembersClone[target] != null && !BattleMain.BattleMembersClone[target].IsDead())
            {
                targetIds.Add(target);
            }
        }
        List<int> targetIds2 = new List<int>();
        int memberCount = Math.Min(targetIds.Count, count);
        for (int i = 0; i < memberCount; ++i)
        {
            Debug.Log ("FindMultiHit");
            // Each draw removes the chosen slot so it cannot repeat: with opponents 6, 8, 9 and
            // count 2, a first roll of 1 takes 8, and the second roll is over {6, 9}.
            int random = SpellInterface.RandPercent(targetIds.Count);
            targetIds2.Add(targetIds[random]);
            targetIds.RemoveAt(random);
        }
        return targetIds2;
    }

    /// <summary>
    /// Returns one living opponent, preferring the first row. Offsets 0–2 are shuffled among
    /// themselves, then 3–5 among themselves, and the first living slot in that order wins. Six
    /// rolls are made on every call, even when no opponent is alive.
    /// </summary>
    static List<int> GetRandomFrontal(int actionIndex)
    {
        int side = (actionIndex < 6) ? 6 : 0;
        List<int> targetIds = new List<int>();
        for (int i = 0; i < 6; ++i)
        {
            targetIds.Add(i);
        }
        for (int i = 0; i < 3; ++i)
        {
            Debug.Log ("FindRandomFrontal1");
            // Count >> 1 is 3, so each of positions 0–2 swaps with a random position in 0–2, which
            // keeps the first row ahead of the second.
            int r = SpellInterface.RandPercent(targetIds.Count >> 1);
            int id = targetIds[i];
            targetIds[i] = targetIds[r];
            targetIds[r] = id;
        }
        for (int i = 3; i < 6; ++i)
        {
            Debug.Log ("FindRandomFrontal2");
            // 3 + RandPercent(3) gives a position in 3–5, so the second row is shuffled only
            // within its own half.
            int r = (targetIds.Count >> 1) + SpellInterface.RandPercent(targetIds.Count - (targetIds.Count >> 1));
            int id = targetIds[i];
            targetIds[i] = targetIds[r];
            targetIds[r] = id;
        }
        List<int> targetIds2 = new List<int>();
        for (int i = 0; i < targetIds.Count; ++i)
        {
            int target = targetIds[i] + side;
            // The Count <= 0 test keeps only the first living match; the loop runs on but adds
            // nothing more.
            if (BattleMain.BattleMembersClone[target] != null && !BattleMain.BattleMembersClone[target].IsDead() && targetIds2.Count <= 0)
            {
                targetIds2.Add(target);
            }
        }
        return targetIds2;
    }
    /// <summary>
    /// Narrows the passed list in place to one entry and returns that same list. The draw uses this
    /// class's RandPercent, so it advances SpellInterfaceClone.seed.
    /// </summary>
    static List<int> GetRandomIn(List<int> targetIds)
    {
        // One of the given row, at random, as SpellInterface picks it; an empty row takes no roll.
        if (targetIds.Count > 0)
        {
            Debug.Log ("FindRandomIn");
            int id = targetIds[RandPercent(targetIds.Count)];
            targetIds.Clear();
            targetIds.Add(id);
        }
        return targetIds;
    }
    /// <summary>
    /// Returns the living members of the actor's side, the actor included, whose GetGender() equals
    /// Gender.MALE.
    /// </summary>
    static List<int> GetOwnMales(int actionIndex)
    {
        List<int> targetIds = new List<int>();
        int side = (actionIndex < 6) ? 0 : 6;
        for (int i = side; i < (side + 6); ++i)
        {
            if (BattleMain.BattleMembersClone[i] != null && !BattleMain.BattleMembersClone[i].IsDead() && BattleMain.BattleMembersClone[i].GetGender() == (uint)Gender.MALE)
            {
                targetIds.Add(i);
            }
        }
        return targetIds;
    }
    /// <summary>
    /// Same filter as GetOwnMales, with Gender.FEMALE.
    /// </summary>
    static List<int> GetOwnFemales(int actionIndex)
    {
        List<int> targetIds = new List<int>();
        int side = (actionIndex < 6) ? 0 : 6;
        for (int i = side; i < (side + 6); ++i)
        {
            if (BattleMain.BattleMembersClone[i] != null && !BattleMain.BattleMembersClone[i].IsDead() && BattleMain.BattleMembersClone[i].GetGender() == (uint)Gender.FEMALE)
            {
                targetIds.Add(i);
            }
        }
        return targetIds;
    }
    /// <summary>
    /// Returns the living allies, the actor included, whose GetTitle() equals title;
    /// FindSkillTarget passes 0–4 for OwnTitleA through OwnTitleE.
    /// </summary>
    static List<int> GetOwnTitle(int actionIndex, int title)
    {
        List<int> targetIds = new List<int>();
        int side = (actionIndex < 6) ? 0 : 6;
        for (int i = side; i < (side + 6); ++i)
        {
            if (BattleMain.BattleMembersClone[i] != null && !BattleMain.BattleMembersClone[i].IsDead() && BattleMain.BattleMembersClone[i].GetTitle() == (uint)title)
            {
                targetIds.Add(i);
            }
        }
        return targetIds;
    }
    /// <summary>
    /// Returns basetarget plus the slot in the same column of the other row on basetarget's side,
    /// if that slot is alive; basetarget itself is not checked.
    /// </summary>
    static List<int> GetSpecificRow(int actionIndex, int basetarget)
    {
        List<int> targetIds = new List<int>();
        targetIds.Add(basetarget);
        if (basetarget < 6)
        {
            // Slot 1 pairs with 4, and slot 4 pairs with 1, because (4 + 3) % 6 is 1.
            int second = (basetarget + 3) % 6;
            if (BattleMain.BattleMembersClone[second] != null && !BattleMain.BattleMembersClone[second].IsDead())
            {
                targetIds.Add(second);
            }
        }
        else
        {
            // On the second side, slot 7 pairs with (7 − 3) % 6 + 6 = 10, and slot 10 pairs with 7
            // % 6 + 6 = 7.
            int second = ((basetarget - 3) % 6) + 6;
            if (BattleMain.BattleMembersClone[second] != null && !BattleMain.BattleMembersClone[second].IsDead())
            {
                targetIds.Add(second);
            }
        }
        return targetIds;
    }

    /// <summary>
    /// Returns basetarget, unchecked, followed by whichever of the other two slots in its group of
    /// three are alive.
    /// </summary>
    static List<int> GetSpecificCol(int actionIndex, int basetarget)
    {
        List<int> targetIds = new List<int>();
        targetIds.Add(basetarget);
        // (basetarget / 3) * 3 is the first slot of the row, and % 3 wraps the column: basetarget
        // 4 gives 3 + 2 = 5, then 3 + 0 = 3, for a result of 4, 5, 3.
        int second = ((basetarget + 1) % 3) + (basetarget / 3) * 3;
        if (BattleMain.BattleMembersClone[second] != null && !BattleMain.BattleMembersClone[second].IsDead())
        {
            targetIds.Add(second);
        }
        second = ((basetarget + 2) % 3) + (basetarget / 3) * 3;
        if (BattleMain.BattleMembersClone[second] != null && !BattleMain.BattleMembersClone[second].IsDead())
        {
            targetIds.Add(second);
        }
        return targetIds;
    }
    /// <summary>
    /// Returns the actor's FollowupInfo.TargetIds as it stands; a null actor slot throws
    /// NullReferenceException.
    /// </summary>
    static List<int> GetAllFollowup(int actionIndex)
    {
        return BattleMain.BattleMembersClone[actionIndex].FollowupInfo.TargetIds;
    }

    /// <summary>
    /// Like GetSpecificCol without basetarget itself: only the other two living slots of its group
    /// of three, so the result may be empty.
    /// </summary>
    static List<int> SpecificNeibor(int actionIndex, int basetarget)
    {
        List<int> targetIds = new List<int>();
        int second = ((basetarget + 1) % 3) + (basetarget / 3) * 3;
        if (BattleMain.BattleMembersClone[second] != null && !BattleMain.BattleMembersClone[second].IsDead())
        {
            targetIds.Add(second);
        }
        second = ((basetarget + 2) % 3) + (basetarget / 3) * 3;
        if (BattleMain.BattleMembersClone[second] != null && !BattleMain.BattleMembersClone[second].IsDead())
        {
            targetIds.Add(second);
        }
        return targetIds;
    }

    /// <summary>
    /// Returns basetarget alone, with no null or liveness check.
    /// </summary>
    static List<int> GetInterruptTarget(int actionIndex, int basetarget)
    {
        return new List<int> { basetarget };
    }
    /// <summary>
    /// Returns slot 10 when it is non-null and alive, whatever the actor, and an empty list
    /// otherwise.
    /// </summary>
    static List<int> GetBossTarget()
    {
        List<int> targetIds = new List<int>();
        if (BattleMain.BattleMembersClone[10] != null && !BattleMain.BattleMembersClone[10].IsDead())
            targetIds.Add(10);
        return targetIds;
    }

    /// <summary>
    /// Returns every living ally except the actor.
    /// </summary>
    static List<int> GetSelfAllExTarget(int actionIndex)
    {
        int side = 0;
        if (actionIndex >= 6)
        {
            side = 6;
        }
        List<int> targetIds = new List<int>();
        for (int i = side; i < side + 6; ++i)
        {
            if (actionIndex != i && BattleMain.BattleMembersClone[i] != null && !BattleMain.BattleMembersClone[i].IsDead())
            {
                targetIds.Add(i);
            }
        }
        return targetIds;
    }

    /// <summary>
    /// For an actor in its side's second row, returns the slot directly ahead if it is alive, and
    /// the actor itself otherwise. An actor in the first row gets an empty list.
    /// </summary>
    static List<int> GetSelfFrontTarget(int actionIndex)
    {
        List<int> targetIds = new List<int>();
        // actionIndex % 6 is the offset within the side, so slots 3–5 and 9–11 pass; actor 10
        // checks slot 7.
        if (actionIndex % 6 >= 3)
        {
            if (BattleMain.BattleMembersClone[actionIndex - 3] != null && !BattleMain.BattleMembersClone[actionIndex - 3].IsDead())
            {
                targetIds.Add(actionIndex - 3);
                return targetIds;
            }
            targetIds.Add(actionIndex);
        }
        return targetIds;
    }

    /// <summary>
    /// Returns the allies other than the actor whose slot is non-null and dead; here IsDead is
    /// tested without negation.
    /// </summary>
    static List<int> GetSelfAsheTarget(int actionIndex)
    {
        int side = 0;
        if (actionIndex >= 6)
        {
            side = 6;
        }
        List<int> targetIds = new List<int>();
        for (int i = side; i < side + 6; ++i)
        {
            if (actionIndex != i && BattleMain.BattleMembersClone[i] != null && BattleMain.BattleMembersClone[i].IsDead())
            {
                targetIds.Add(i);
            }
        }
        return targetIds;
    }
    /// <summary>
    /// Returns the living members of the actor's own first row (offset 0–2) only, with no fallback
    /// to the second row.
    /// </summary>
    static List<int> GetFrontSelfTarget(int actionIndex)
    {
        int side = 0;
        if (actionIndex >= 6)
        {
            side = 6;
        }
        List<int> targetIds = new List<int>();
        for (int i = side; i < side + 3; ++i)
        {
            if (BattleMain.BattleMembersClone[i] != null && !BattleMain.BattleMembersClone[i].IsDead())
            {
                targetIds.Add(i);
            }
        }
        return targetIds;
    }

    /// <summary>
    /// Returns the living members of the actor's own second row (slots 3–5 or 9–11), with no
    /// fallback.
    /// </summary>
    static List<int> GetBackSelfTarget(int actionIndex)
    {
        int side = 3;
        if (actionIndex >= 6)
        {
            side = 9;
        }
        List<int> targetIds = new List<int>();
        for (int i = side; i < side + 3; ++i)
        {
            if (BattleMain.BattleMembersClone[i] != null && !BattleMain.BattleMembersClone[i].IsDead())
            {
                targetIds.Add(i);
            }
        }
        return targetIds;
    }

    /// <summary>
    /// Returns up to count living allies in ascending HP-ratio order. It repeats a minimum search
    /// that skips slots already chosen, and ties go to the lower slot.
    /// </summary>
    static List<int> GetSelfMinHPsTarget(int actionIndex, int count)
    {
        int side = 0;
        if (actionIndex >= 6)
        {
            side = 6;
        }
        List<int> targetIds = new List<int>();
        // For example, ratios 0.5, 0.2, 0.2 at slots 0, 1, 2 with count 2 give 1, then 2.
        for (int j = 0; j < count; ++j)
        {
            float minPCTHP = 999;
            int target = -1;
            for (int i = side; i < (side + 6); ++i)
            {
                if (BattleMain.BattleMembersClone[i] != null && !BattleMain.BattleMembersClone[i].IsDead() && !targetIds.Contains(i))
                {
                    float pctHP = BattleMain.BattleMembersClone[i].CurHP * 1.0f / BattleMain.BattleMembersClone[i].MaxHP;
                    if (minPCTHP > pctHP)
                    {
                        minPCTHP = pctHP;
                        target = i;
                    }
                }
            }
            // When no unchosen living ally with a ratio under 999 remains, the list ends shorter
            // than count.
            if (target == -1)
                break;
            targetIds.Add(target);
        }
        return targetIds;
    }
    /// <summary>
    /// Returns the living allies, the actor included, for which IsTag(tag) is true.
    /// </summary>
    static List<int> GetSelfTag(int actionIndex, int tag)
    {
        int side = 0;
        if (actionIndex >= 6)
        {
            side = 6;
        }
        List<int> targetIds = new List<int>();
        for (int i = side; i < side + 6; ++i)
        {
            if (BattleMain.BattleMembersClone[i] != null && !BattleMain.BattleMembersClone[i].IsDead())
            {
                if(BattleMain.BattleMembersClone[i].IsTag(tag))
                    targetIds.Add(i);
            }
        }
        return targetIds;
    }

    /// <summary>
    /// Opposing-side counterpart of GetSelfTag.
    /// </summary>
    static List<int> GetTargetTag(int actionIndex, int tag)
    {
        int side = 6;
        if (actionIndex >= 6)
        {
            side = 0;
        }
        List<int> targetIds = new List<int>();
        for (int i = side; i < side + 6; ++i)
        {
            if (BattleMain.BattleMembersClone[i] != null && !BattleMain.BattleMembersClone[i].IsDead())
            {
                if (BattleMain.BattleMembersClone[i].IsTag(tag))
                    targetIds.Add(i);
            }
        }
        return targetIds;
    }

    /// <summary>
    /// Picks one random living member from either side, never the actor. With candidates on both
    /// sides it first flips a coin for the side, then picks within that side; with one side empty
    /// it picks from the other with one roll; with no candidates it returns an empty list.
    /// </summary>
    public static List<int> GetChaos(int actionIndex)
    {
        List<int> targetIds = new List<int>();
        List<int> targetsLeft = new List<int>();
        List<int> targetsRight = new List<int>();
        
        for (int i = 0; i < 12; ++i)
        {
            if (BattleMain.BattleMembersClone[i] != null && !BattleMain.BattleMembersClone[i].IsDead() && actionIndex != i)
            {
                if (i < 6)
                    targetsLeft.Add(i);
                else
                    targetsRight.Add(i);
            }
        }
        if (targetsLeft.Count == 0)
        {
            if (targetsRight.Count != 0)
            {
        Debug.Log ("FindRandom");
                int target = targetsRight[SpellInterface.RandPercent(targetsRight.Count)];
                targetIds.Clear();
                targetIds.Add(target);
            }
        }
        else if (targetsRight.Count == 0)
        {
            if (targetsLeft.Count != 0)
            {
        Debug.Log ("FindRandom");
                int target = targetsLeft[SpellInterface.RandPercent(targetsLeft.Count)];
                targetIds.Clear();
                targetIds.Add(target);
            }
        }
        else
        {
        Debug.Log ("RandomSide");
            // The side is chosen before the member, so the sides weigh equally whatever their
            // size: one candidate in 0–5 and five in 6–11 give the lone one 50% and each of the
            // others 10%.
            if (SpellInterface.RandPercent(2) == 0)
            {
        Debug.Log ("FindRandom");
                int target = targetsLeft[SpellInterface.RandPercent(targetsLeft.Count)];
                targetIds.Clear();
                targetIds.Add(target);
            }
            else
            {
        Debug.Log ("FindRandom");
                int target = targetsRight[SpellInterface.RandPercent(targetsRight.Count)];
                targetIds.Clear();
                targetIds.Add(target);
            }
        }

        return targetIds;
    }
}
