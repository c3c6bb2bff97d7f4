/// <summary>
/// Picks the slots a skill acts on, on a board of 12 slots held in BattleMain.BattleMembers. Slots
/// 0 to 5 form one side and 6 to 11 the other; within a side the first three slots are the front
/// row, the next three the back row, and index % 3 is the column. FindSkillTarget is the entry
/// point: it returns nothing for a negative target type and sends a living chaotic actor to
/// GetChaos, and otherwise hands the actor's index to one rule per TargetType. Each rule scans the
/// board for present, living members and returns their slot indices. Random picks all draw on
/// RandPercent, whose only state is the shared static seed, so results depend on the seed and on
/// the exact number and order of rolls each rule takes.
/// </summary>
public class SpellInterface
{
    /// <summary>
    /// Generator state shared by every roll in this class. Each RandPercent call replaces it, so
    /// the same starting value followed by the same sequence of lookups reproduces the same
    /// choices.
    /// </summary>
    public static long seed;

    public static long seedClone;

    /// <summary>
    /// Returns a pseudo-random integer from 0 to n - 1 and advances seed. n must be positive,
    /// because an n of 0 makes the modulo throw DivideByZeroException.
    /// </summary>
    public static int RandPercent(int n)
    {
        // Linear congruential step done in long arithmetic. The product can pass the range of long
        // and wraps around unless the project compiles with overflow checking.
        seed = seed * 1103515245 + 12345;
        // Dividing by 65536 drops the low 16 bits and the cast keeps 32 bits of the rest; % n can
        // be negative, so Abs folds the result into 0 to n - 1. Example with seed 1 and n 6: seed
        // becomes 1103527590, 1103527590 / 65536 = 16838, and 16838 % 6 = 2.
        int num = System.Math.Abs((int)(seed / 65536) % n);
        // Every roll is logged, so the log shows the exact sequence of numbers a battle drew.
        BattleMain.DebugLog($"{num} ");
        return num;
    }

    /// <summary>
    /// Turns a skill's target type into slot indices for the actor at actionIndex, which must be 0
    /// to 11. basetarget matters only to the rules that aim at a slot chosen elsewhere, and
    /// skill.TargetParam only to those that take a count, tag or class mask.
    /// </summary>
    public static System.Collections.Generic.List<int> FindSkillTarget(int actionIndex, tbl_SkillInfo skill, int basetarget)
    {
        // A negative target type means the skill has no target: an empty list comes back and no
        // roll is taken.
        if (skill.TargetType < 0)
        {
            return new System.Collections.Generic.List<int>();
        }
        BattleObject battleObject = BattleMain.BattleMembers[actionIndex];
        // Chaos replaces the skill's own target rule, but only while the actor's slot is filled
        // and the actor is alive.
        if (battleObject != null && !battleObject.IsDead() && battleObject.HasState((uint)State.Chaos))
        {
            return GetChaos(actionIndex);
        }
        // A value with no matching case falls to default and yields an empty list.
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
            case TargetType.RandomRow:
                return GetRandomRow(actionIndex);
            case TargetType.OppAll:
                return GetOppAll(actionIndex);
            case TargetType.FrontalCell:
                return GetFrontalCell(actionIndex);
            case TargetType.FrontalCellRandom:
                return GetFrontalCellRandom(actionIndex);
            case TargetType.MaxHP:
                return GetMaxHP(actionIndex);
            case TargetType.MinHP:
            case TargetType.MinPCTHP:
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
            case TargetType.SelfMaxHP:
                return GetSelfMaxHP(actionIndex);
            case TargetType.SelfCellRandom:
                // The enemy cell rule run as from a slot of the other side picks a random column of
                // the actor's own side.
                return GetFrontalCellRandom(actionIndex >= 6 ? 0 : 6);
            case TargetType.SelfMinHP:
            case TargetType.SelfMinPCTHP:
                return GetSelfMinPCTHP(actionIndex);
            case TargetType.SelfMaxPCTHP:
                return GetSelfMaxPCTHP(actionIndex);
            case TargetType.BeUpon:
                return GetBeUpon(actionIndex);
            case TargetType.MultiHit:
                // TargetParam here is the number of distinct enemies to hit.
                return GetMultiHit(actionIndex, skill.TargetParam);
            case TargetType.Assign:
                return GetAssign(actionIndex, basetarget);
            case TargetType.RandomFrontal:
                return GetRandomFrontal(actionIndex);
            case TargetType.RandomBack:
                // The back row is taken first, or the front row if the back row has no one alive;
                // GetRandomIn then trims that fresh list to one random member.
                return GetRandomIn(GetBackRow(actionIndex));
            case TargetType.SelfRandomFrontal:
                // The actor's own rows are reduced to one random living member the same way; each
                // call builds a new list, so trimming it touches nothing else.
                return GetRandomIn(GetSelfFrontalRow(actionIndex));
            case TargetType.SelfRandomBack:
                return GetRandomIn(GetSelfBackRow(actionIndex));
            // GetClass numbers the fighter, cleric, archer and mage 0 to 3, the order of these rules.
            case TargetType.OwnFighters:
                return GetSelfJobs(actionIndex, 1 << 0);
            case TargetType.OwnClerics:
                return GetSelfJobs(actionIndex, 1 << 1);
            case TargetType.OwnArchers:
                return GetSelfJobs(actionIndex, 1 << 2);
            case TargetType.OwnMages:
                return GetSelfJobs(actionIndex, 1 << 3);
            case TargetType.FrontalCall:
            case TargetType.BackCall:
            case TargetType.Attack:
            case TargetType.OwnMales:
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
                // basetarget is a slot chosen outside this method; the rule adds the other living
                // slot of its column.
                return GetSpecificRow(actionIndex, basetarget);
            case TargetType.SpecificCol:
                // Adds the living members of basetarget's row of three to basetarget.
                return GetSpecificCol(actionIndex, basetarget);
            case TargetType.AllFollowup:
                return GetAllFollowup(actionIndex);
            case TargetType.SpecificNeibor:
                // Same row as SpecificCol, but basetarget itself is left out.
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
                // TargetParam caps how many of the lowest-ratio allies are returned.
                return GetSelfMinHPsTarget(actionIndex, skill.TargetParam);
            case TargetType.SelfTag:
                return GetSelfTag(actionIndex, skill.TargetParam);
            case TargetType.TargetTag:
                return GetTargetTag(actionIndex, skill.TargetParam);
            case TargetType.SelfJobs:
                // TargetParam is used directly as a class bit mask, so it can name several classes
                // at once.
                return GetSelfJobs(actionIndex, skill.TargetParam);
            default:
                return new System.Collections.Generic.List<int>();
        }
    }

    /// <summary>
    /// Returns at most one enemy: the first living one in nearest-column order, front row before
    /// back row, unless some living enemy has the Transformation state.
    /// </summary>
    private static System.Collections.Generic.List<int> GetFrontalTarget(int actionIndex)
    {
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        // One search order per actor column, given as in-side offsets. For column 1 the order is
        // 1, 0, 2 in the front row, then 4, 3, 5 in the back row, so the same column comes first,
        // then the left neighbour, then the right.
        int[,] search = new int[3, 6]
        {
            { 0, 1, 2, 3, 4, 5 },
            { 1, 0, 2, 4, 3, 5 },
            { 2, 1, 0, 5, 4, 3 }
        };
        // Six is a multiple of three, so index % 3 gives the same column number on both sides.
        int column = actionIndex % 3;
        int side;
        // side is the base slot of the opposing team: 0 for an actor in 6 to 11, and 6 for an
        // actor in 0 to 5.
        if (actionIndex >= 6)
        {
            side = 0;
        }
        else
        {
            side = 6;
        }
        for (int i = 0; i < 6; i++)
        {
            int target = search[column, i] + side;
            if (BattleMain.BattleMembers[target] != null && !BattleMain.BattleMembers[target].IsDead())
            {
                // A transformed enemy overrides the order. Even if it is met late in the scan it
                // replaces any earlier pick, and the first transformed enemy found is the one
                // returned.
                if (BattleMain.BattleMembers[target].HasState((uint)State.Transformation))
                {
                    list.Clear();
                    list.Add(target);
                    return list;
                }
                // Only the first living enemy is kept, but the loop keeps going so that a
                // transformed enemy later in the order can still take over.
                if (list.Count == 0)
                {
                    list.Add(target);
                }
            }
        }
        // Empty when the opposing side has no living member.
        return list;
    }

    /// <summary>
    /// Same rule as GetFrontalTarget with the rows swapped: the back row is searched first in
    /// nearest-column order, then the front row, and a transformed enemy still overrides. It
    /// returns one slot.
    /// </summary>
    private static System.Collections.Generic.List<int> GetFrontalAndBackRowTarget(int actionIndex)
    {
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        // Example: an actor in column 2 checks in-side slots 5, 4, 3, then 2, 1, 0.
        int[,] search = new int[3, 6]
        {
            { 3, 4, 5, 0, 1, 2 },
            { 4, 3, 5, 1, 0, 2 },
            { 5, 4, 3, 2, 1, 0 }
        };
        int column = actionIndex % 3;
        int side;
        if (actionIndex >= 6)
        {
            side = 0;
        }
        else
        {
            side = 6;
        }
        for (int i = 0; i < 6; i++)
        {
            int target = search[column, i] + side;
            if (BattleMain.BattleMembers[target] != null && !BattleMain.BattleMembers[target].IsDead())
            {
                if (BattleMain.BattleMembers[target].HasState((uint)State.Transformation))
                {
                    list.Clear();
                    list.Add(target);
                    return list;
                }
                if (list.Count == 0)
                {
                    list.Add(target);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// One random living enemy. A transformed enemy is returned at once, before any roll.
    /// </summary>
    private static System.Collections.Generic.List<int> GetRandomOne(int actionIndex)
    {
        int side = ((actionIndex >= 6) ? 0 : 6);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        for (int i = 0; i < 6; i++)
        {
            int target = i + side;
            if (BattleMain.BattleMembers[target] != null && !BattleMain.BattleMembers[target].IsDead())
            {
                // This return takes no roll, so seed is not advanced when Transformation decides
                // the target.
                if (BattleMain.BattleMembers[target].HasState((uint)State.Transformation))
                {
                    list.Clear();
                    list.Add(target);
                    return list;
                }
                list.Add(target);
            }
        }
        // Exactly one roll when there is at least one living enemy, and none otherwise.
        if (list.Count > 0)
        {
            UnityEngine.Debug.Log("FindRandomOne");
            int value = list[RandPercent(list.Count)];
            list.Clear();
            list.Add(value);
            return list;
        }
        return new System.Collections.Generic.List<int>();
    }

    /// <summary>
    /// Every living member of the enemy front row; if the front row is empty, every living member
    /// of the back row instead.
    /// </summary>
    private static System.Collections.Generic.List<int> GetFrontalRow(int actionIndex)
    {
        int rowStart = ((actionIndex >= 6) ? 0 : 6);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        // At most two passes, and the loop stops as soon as a pass finds anyone.
        for (int i = 0; list.Count == 0 && i < 2; i++)
        {
            for (int j = rowStart; j < rowStart + 3; j++)
            {
                if (BattleMain.BattleMembers[j] != null && !BattleMain.BattleMembers[j].IsDead())
                {
                    list.Add(j);
                }
            }
            // Adding 3 moves from the front row to the back row of the same side.
            rowStart += 3;
        }
        return list;
    }

    /// <summary>
    /// Mirror of GetFrontalRow: the enemy back row is tried first, then the front row.
    /// </summary>
    private static System.Collections.Generic.List<int> GetBackRow(int actionIndex)
    {
        int rowStart = ((actionIndex >= 6) ? 3 : 9);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        for (int i = 0; list.Count == 0 && i < 2; i++)
        {
            for (int j = rowStart; j < rowStart + 3; j++)
            {
                if (BattleMain.BattleMembers[j] != null && !BattleMain.BattleMembers[j].IsDead())
                {
                    list.Add(j);
                }
            }
            // Subtracting 3 moves from the back row to the front row.
            rowStart -= 3;
        }
        return list;
    }

    /// <summary>
    /// Every living enemy, in slot order.
    /// </summary>
    private static System.Collections.Generic.List<int> GetOppAll(int actionIndex)
    {
        int side = ((actionIndex >= 6) ? 0 : 6);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        for (int i = side; i < side + 6; i++)
        {
            if (BattleMain.BattleMembers[i] != null && !BattleMain.BattleMembers[i].IsDead())
            {
                list.Add(i);
            }
        }
        return list;
    }

    /// <summary>
    /// Returns the living members, front and back, of the nearest enemy column that has anyone in
    /// it, searching columns outward from the actor's own column.
    /// </summary>
    private static System.Collections.Generic.List<int> GetFrontalCell(int actionIndex)
    {
        // Column shifts per actor column. Column 0 tries columns 0, 1, 2; column 1 tries 1, 0, 2;
        // column 2 tries 2, 1, 0.
        int[,] columnOffsets = new int[3, 3]
        {
            { 0, 1, 2 },
            { 0, -1, 1 },
            { 0, -1, -2 }
        };
        int column = actionIndex % 3;
        int baseSlot;
        if (actionIndex >= 6)
        {
            baseSlot = column;
        }
        else
        {
            baseSlot = column + 6;
        }
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                // j picks the front row (0) or the back row (3). Example: actor 4 is in column 1
                // and baseSlot is 7, so the first pass checks 7 and 10 and the next pass checks 6
                // and 9.
                int target = j * 3 + baseSlot + columnOffsets[column, i];
                if (BattleMain.BattleMembers[target] != null && !BattleMain.BattleMembers[target].IsDead())
                {
                    list.Add(target);
                }
            }
            // The first column with anyone living ends the search; farther columns are not added.
            if (list.Count > 0)
            {
                break;
            }
        }
        return list;
    }

    /// <summary>
    /// Like GetFrontalCell, but the columns are tried in random order: one roll per column tried,
    /// up to three, and the living members of the first non-empty column are returned. Here the
    /// side is the one opposing the given index.
    /// </summary>
    private static System.Collections.Generic.List<int> GetFrontalCellRandom(int actionIndex)
    {
        int side = ((actionIndex >= 6) ? 0 : 6);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        System.Collections.Generic.List<int> columns = new System.Collections.Generic.List<int>();
        for (int i = 0; i < 3; i++)
        {
            columns.Add(i);
        }
        while (columns.Count > 0)
        {
            UnityEngine.Debug.Log("FindFrontalCellRandom");
            // The index comes from the columns still untried, so no column is drawn twice.
            int column = columns[RandPercent(columns.Count)];
            for (int j = 0; j < 2; j++)
            {
                int target = j * 3 + side + column;
                if (BattleMain.BattleMembers[target] != null && !BattleMain.BattleMembers[target].IsDead())
                {
                    list.Add(target);
                }
            }
            if (list.Count > 0)
            {
                break;
            }
            // An empty column is dropped before the next roll.
            columns.Remove(column);
        }
        // Empty after three rolls if the whole side is dead.
        return list;
    }

    /// <summary>
    /// The living enemy with the lowest CurHP / MaxHP ratio.
    /// </summary>
    private static System.Collections.Generic.List<int> GetMinPCTHP(int actionIndex)
    {
        int side = ((actionIndex >= 6) ? 0 : 6);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        // The starting value lies above any ordinary ratio, so the first living enemy always
        // replaces it.
        float minRatio = 999f;
        for (int i = side; i < side + 6; i++)
        {
            if (BattleMain.BattleMembers[i] != null && !BattleMain.BattleMembers[i].IsDead())
            {
                // Float division. A MaxHP of zero gives infinity or NaN, and a member with such a
                // ratio never wins the comparison below.
                float ratio = BattleMain.BattleMembers[i].CurHP * 1f / (float)BattleMain.BattleMembers[i].MaxHP;
                // A strict comparison, so on a tie the lower slot index is kept.
                if (minRatio > ratio)
                {
                    minRatio = ratio;
                    list.Clear();
                    list.Add(i);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// The living enemy with the highest CurHP / MaxHP ratio.
    /// </summary>
    private static System.Collections.Generic.List<int> GetMaxPCTHP(int actionIndex)
    {
        int side = ((actionIndex >= 6) ? 0 : 6);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        // Starting at 0 with a strict comparison means only a ratio above 0 can be chosen; if
        // every living enemy is at 0, the list is empty.
        float maxRatio = 0f;
        for (int i = side; i < side + 6; i++)
        {
            if (BattleMain.BattleMembers[i] != null && !BattleMain.BattleMembers[i].IsDead())
            {
                float ratio = BattleMain.BattleMembers[i].CurHP * 1f / (float)BattleMain.BattleMembers[i].MaxHP;
                if (maxRatio < ratio)
                {
                    maxRatio = ratio;
                    list.Clear();
                    list.Add(i);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Either the enemy front row or the enemy back row, with every living member of the chosen row
    /// included.
    /// </summary>
    private static System.Collections.Generic.List<int> GetRandomRow(int actionIndex)
    {
        int side = ((actionIndex >= 6) ? 0 : 6);
        System.Collections.Generic.List<int> frontRow = new System.Collections.Generic.List<int>();
        System.Collections.Generic.List<int> backRow = new System.Collections.Generic.List<int>();
        // i walks the front slots, and i + 3 is the back slot of the same column.
        for (int i = side; i < side + 3; i++)
        {
            if (BattleMain.BattleMembers[i] != null && !BattleMain.BattleMembers[i].IsDead())
            {
                frontRow.Add(i);
            }
            if (BattleMain.BattleMembers[i + 3] != null && !BattleMain.BattleMembers[i + 3].IsDead())
            {
                backRow.Add(i + 3);
            }
        }
        // A roll is taken only when both rows have living fighters.
        if (frontRow.Count > 0 && backRow.Count > 0)
        {
            UnityEngine.Debug.Log("FindRandomRow");
            // A roll of 0 takes the front row and 1 takes the back row.
            return (RandPercent(2) == 0) ? frontRow : backRow;
        }
        // With at most one row populated no roll is taken; when both rows are empty, the empty
        // back-row list comes back.
        return (frontRow.Count > 0) ? frontRow : backRow;
    }

    /// <summary>
    /// The living enemy with the highest raw CurHP; on a tie the lower slot is kept.
    /// </summary>
    private static System.Collections.Generic.List<int> GetMaxHP(int actionIndex)
    {
        int side = ((actionIndex >= 6) ? 0 : 6);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        // Starting below zero lets any living enemy, even one at 0 HP, be chosen.
        float highestHP = -1f;
        for (int i = side; i < side + 6; i++)
        {
            if (BattleMain.BattleMembers[i] != null && !BattleMain.BattleMembers[i].IsDead())
            {
                float hp = BattleMain.BattleMembers[i].CurHP * 1f;
                if (highestHP < hp)
                {
                    highestHP = hp;
                    list.Clear();
                    list.Add(i);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Returns basetarget as given, with no check that the slot is filled or alive.
    /// </summary>
    private static System.Collections.Generic.List<int> GetBeatBack(int actionIndex, int basetarget)
    {
        return new System.Collections.Generic.List<int> { basetarget };
    }

    /// <summary>
    /// The actor alone, whether or not it is alive.
    /// </summary>
    private static System.Collections.Generic.List<int> GetSelf(int actionIndex)
    {
        return new System.Collections.Generic.List<int> { actionIndex };
    }

    /// <summary>
    /// 获取指定行动者可选择进行行动的随机自身目标
    /// </summary>
    /// <param name="actionIndex">行动索引</param>
    /// <param name="excludeSelf">是否排除自己</param>
    /// <returns>可选的目标list</returns>
    public static System.Collections.Generic.List<int> GetRandomSelf(int actionIndex, bool excludeSelf = false)
    {
        // Unlike the enemy rules, side here is the actor's own team.
        int side = ((actionIndex >= 6) ? 6 : 0);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        for (int i = 0; i < 6; i++)
        {
            int target = i + side;
            // With excludeSelf set, the actor's own slot is skipped, so a lone survivor gets an
            // empty list.
            if (BattleMain.BattleMembers[target] != null && !BattleMain.BattleMembers[target].IsDead() && (!excludeSelf || actionIndex != target))
            {
                list.Add(target);
            }
        }
        // One roll when there is a candidate, none otherwise.
        if (list.Count > 0)
        {
            UnityEngine.Debug.Log("FindRandomSelf");
            int value = list[RandPercent(list.Count)];
            list.Clear();
            list.Add(value);
            return list;
        }
        return new System.Collections.Generic.List<int>();
    }

    /// <summary>
    /// Every living member of the actor's own front row, or of its back row if the front row is
    /// empty.
    /// </summary>
    public static System.Collections.Generic.List<int> GetSelfFrontalRow(int actionIndex)
    {
        int rowStart = ((actionIndex >= 6) ? 6 : 0);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        for (int i = 0; list.Count == 0 && i < 2; i++)
        {
            for (int j = rowStart; j < rowStart + 3; j++)
            {
                if (BattleMain.BattleMembers[j] != null && !BattleMain.BattleMembers[j].IsDead())
                {
                    list.Add(j);
                }
            }
            rowStart += 3;
        }
        return list;
    }

    /// <summary>
    /// Every living member of the actor's own back row, or of its front row if the back row is
    /// empty.
    /// </summary>
    public static System.Collections.Generic.List<int> GetSelfBackRow(int actionIndex)
    {
        int rowStart = ((actionIndex >= 6) ? 9 : 3);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        for (int i = 0; list.Count == 0 && i < 2; i++)
        {
            for (int j = rowStart; j < rowStart + 3; j++)
            {
                if (BattleMain.BattleMembers[j] != null && !BattleMain.BattleMembers[j].IsDead())
                {
                    list.Add(j);
                }
            }
            rowStart -= 3;
        }
        return list;
    }

    /// <summary>
    /// Every living member of the actor's side, the actor included.
    /// </summary>
    private static System.Collections.Generic.List<int> GetOurAll(int actionIndex)
    {
        int side = ((actionIndex >= 6) ? 6 : 0);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        for (int i = side; i < side + 6; i++)
        {
            if (BattleMain.BattleMembers[i] != null && !BattleMain.BattleMembers[i].IsDead())
            {
                list.Add(i);
            }
        }
        return list;
    }

    /// <summary>
    /// The actor plus the living ally in the other row of the same column.
    /// </summary>
    private static System.Collections.Generic.List<int> GetSelfCell(int actionIndex)
    {
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        // The actor is added without a liveness check.
        list.Add(actionIndex);
        // Example: actor 4 gives 7 % 6 = 1; actor 8 gives 11 % 6 + 6 = 11.
        int partner = (actionIndex + 3) % 6 + ((actionIndex < 6) ? 0 : 6);
        if (BattleMain.BattleMembers[partner] != null && !BattleMain.BattleMembers[partner].IsDead())
        {
            list.Add(partner);
        }
        return list;
    }

    /// <summary>
    /// Mirror of GetMinPCTHP on the actor's own side; ties keep the lower slot.
    /// </summary>
    private static System.Collections.Generic.List<int> GetSelfMinPCTHP(int actionIndex)
    {
        int side = ((actionIndex >= 6) ? 6 : 0);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        float minRatio = 999f;
        for (int i = side; i < side + 6; i++)
        {
            if (BattleMain.BattleMembers[i] != null && !BattleMain.BattleMembers[i].IsDead())
            {
                float ratio = BattleMain.BattleMembers[i].CurHP * 1f / (float)BattleMain.BattleMembers[i].MaxHP;
                if (minRatio > ratio)
                {
                    minRatio = ratio;
                    list.Clear();
                    list.Add(i);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Mirror of GetMaxHP on the actor's own side.
    /// </summary>
    private static System.Collections.Generic.List<int> GetSelfMaxHP(int actionIndex)
    {
        int side = ((actionIndex >= 6) ? 6 : 0);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        float highestHP = -1f;
        for (int i = side; i < side + 6; i++)
        {
            if (BattleMain.BattleMembers[i] != null && !BattleMain.BattleMembers[i].IsDead())
            {
                float hp = BattleMain.BattleMembers[i].CurHP * 1f;
                if (highestHP < hp)
                {
                    highestHP = hp;
                    list.Clear();
                    list.Add(i);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Mirror of GetMaxPCTHP on the actor's own side; an ally at a ratio of 0 cannot be picked.
    /// </summary>
    private static System.Collections.Generic.List<int> GetSelfMaxPCTHP(int actionIndex)
    {
        int side = ((actionIndex >= 6) ? 6 : 0);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        float maxRatio = 0f;
        for (int i = side; i < side + 6; i++)
        {
            if (BattleMain.BattleMembers[i] != null && !BattleMain.BattleMembers[i].IsDead())
            {
                float ratio = BattleMain.BattleMembers[i].CurHP * 1f / (float)BattleMain.BattleMembers[i].MaxHP;
                if (maxRatio < ratio)
                {
                    maxRatio = ratio;
                    list.Clear();
                    list.Add(i);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Finds the first living enemy in the same order as GetFrontalTarget, ignoring Transformation,
    /// and adds the slots to its left and right in the same row.
    /// </summary>
    private static System.Collections.Generic.List<int> GetBeUpon(int actionIndex)
    {
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        int[,] search = new int[3, 6]
        {
            { 0, 1, 2, 3, 4, 5 },
            { 1, 0, 2, 4, 3, 5 },
            { 2, 1, 0, 5, 4, 3 }
        };
        int side = ((actionIndex >= 6) ? 0 : 6);
        int column = actionIndex % 3;
        for (int i = 0; i < 6; i++)
        {
            int target = search[column, i] + side;
            if (BattleMain.BattleMembers[target] != null && !BattleMain.BattleMembers[target].IsDead())
            {
                // The anchor is added first, then its left neighbour, then its right.
                list.Add(target);
                // Integer division by 3 gives the row, so a neighbour is added only if it shares
                // the anchor's row. Example: anchor 9 skips 8 and adds 10, and anchor 7 adds 6 and
                // 8.
                if (target - 1 >= 0 && (target - 1) / 3 == target / 3)
                {
                    list.Add(target - 1);
                }
                // The neighbours are added whether or not their slots are filled or alive.
                if ((target + 1) / 3 == target / 3)
                {
                    list.Add(target + 1);
                }
                // Only the first living enemy anchors the spread.
                break;
            }
        }
        return list;
    }

    /// <summary>
    /// Returns basetarget unchanged, with no liveness check.
    /// </summary>
    private static System.Collections.Generic.List<int> GetAssign(int actionIndex, int basetarget)
    {
        return new System.Collections.Generic.List<int> { basetarget };
    }

    /// <summary>
    /// Up to count distinct living enemies, drawn at random.
    /// </summary>
    private static System.Collections.Generic.List<int> GetMultiHit(int actionIndex, int count)
    {
        int side = ((actionIndex >= 6) ? 0 : 6);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        for (int i = 0; i < 6; i++)
        {
            int target = i + side;
            if (BattleMain.BattleMembers[target] != null && !BattleMain.BattleMembers[target].IsDead())
            {
                list.Add(target);
            }
        }
        System.Collections.Generic.List<int> targets = new System.Collections.Generic.List<int>();
        // The number of rolls is the smaller of count and the living enemies; a count of 0 or less
        // gives an empty list and no roll.
        int hitCount = System.Math.Min(list.Count, count);
        for (int j = 0; j < hitCount; j++)
        {
            UnityEngine.Debug.Log("FindMultiHit");
            // Each pick is removed, so later rolls draw from a shrinking pool and no slot repeats.
            int index = RandPercent(list.Count);
            targets.Add(list[index]);
            list.RemoveAt(index);
        }
        return targets;
    }

    /// <summary>
    /// One living enemy. Front-row members are tried in a random order before back-row members,
    /// which are also tried in a random order.
    /// </summary>
    private static System.Collections.Generic.List<int> GetRandomFrontal(int actionIndex)
    {
        int side = (actionIndex < 6 ? 6 : 0);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        for (int i = 0; i < 6; i++)
        {
            list.Add(i);
        }
        // Six rolls are always taken, three per row, whatever is alive, so this rule always
        // advances seed by six steps.
        for (int i = 0; i < 3; i++)
        {
            UnityEngine.Debug.Log("FindRandomFrontal1");
            // list.Count >> 1 is 3, so front-row positions are swapped only among themselves.
            int index = RandPercent((list.Count >> 1));
            int value = list[i];
            list[i] = list[index];
            list[index] = value;
        }
        for (int i = 3; i < 6; i++)
        {
            UnityEngine.Debug.Log("FindRandomFrontal2");
            // The index is 3 plus a roll of 0 to 2, so back-row positions stay in the back half.
            int index = (list.Count >> 1) + RandPercent((list.Count - (list.Count >> 1)));
            int value = list[i];
            list[i] = list[index];
            list[index] = value;
        }
        System.Collections.Generic.List<int> targets = new System.Collections.Generic.List<int>();
        for (int i = 0; i < list.Count; i++)
        {
            int target = list[i] + side;
            // The Count check keeps only the first living slot in the shuffled order.
            if (BattleMain.BattleMembers[target] != null && !BattleMain.BattleMembers[target].IsDead() && targets.Count <= 0)
            {
                targets.Add(target);
            }
        }
        return targets;
    }

    /// <summary>
    /// Works on the list it is given, trimming the caller's list to the chosen member and returning
    /// that same list.
    /// </summary>
    private static System.Collections.Generic.List<int> GetRandomIn(System.Collections.Generic.List<int> list)
    {
        // One living fighter of the given row, at random; an empty row takes no roll.
        if (list.Count > 0)
        {
            UnityEngine.Debug.Log("FindRandomIn");
            int value = list[RandPercent(list.Count)];
            list.Clear();
            list.Add(value);
        }
        return list;
    }

    /// <summary>
    /// Living allies whose GetGender() is 1.
    /// </summary>
    private static System.Collections.Generic.List<int> GetOwnMales(int actionIndex)
    {
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        int side = ((actionIndex >= 6) ? 6 : 0);
        for (int i = side; i < side + 6; i++)
        {
            if (BattleMain.BattleMembers[i] != null && !BattleMain.BattleMembers[i].IsDead() && BattleMain.BattleMembers[i].GetGender() == 1)
            {
                list.Add(i);
            }
        }
        return list;
    }

    /// <summary>
    /// Living allies whose GetGender() is 0.
    /// </summary>
    private static System.Collections.Generic.List<int> GetOwnFemales(int actionIndex)
    {
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        int side = ((actionIndex >= 6) ? 6 : 0);
        for (int i = side; i < side + 6; i++)
        {
            if (BattleMain.BattleMembers[i] != null && !BattleMain.BattleMembers[i].IsDead() && BattleMain.BattleMembers[i].GetGender() == 0)
            {
                list.Add(i);
            }
        }
        return list;
    }

    /// <summary>
    /// Living allies whose GetTitle() equals title; FindSkillTarget passes 0 to 4.
    /// </summary>
    private static System.Collections.Generic.List<int> GetOwnTitle(int actionIndex, int title)
    {
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        int side = ((actionIndex >= 6) ? 6 : 0);
        for (int i = side; i < side + 6; i++)
        {
            if (BattleMain.BattleMembers[i] != null && !BattleMain.BattleMembers[i].IsDead() && BattleMain.BattleMembers[i].GetTitle() == title)
            {
                list.Add(i);
            }
        }
        return list;
    }

    /// <summary>
    /// basetarget plus the living member in the other row of basetarget's column; basetarget itself
    /// is not checked.
    /// </summary>
    private static System.Collections.Generic.List<int> GetSpecificRow(int actionIndex, int basetarget)
    {
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        list.Add(basetarget);
        if (basetarget < 6)
        {
            // Example: 1 pairs with 4, and 4 with 7 % 6 = 1.
            int partner = (basetarget + 3) % 6;
            if (BattleMain.BattleMembers[partner] != null && !BattleMain.BattleMembers[partner].IsDead())
            {
                list.Add(partner);
            }
        }
        else
        {
            // Example: 7 pairs with 4 % 6 + 6 = 10, and 10 with 7 % 6 + 6 = 7.
            int partner = (basetarget - 3) % 6 + 6;
            if (BattleMain.BattleMembers[partner] != null && !BattleMain.BattleMembers[partner].IsDead())
            {
                list.Add(partner);
            }
        }
        return list;
    }

    /// <summary>
    /// basetarget plus the living members of its row of three; basetarget itself is not checked.
    /// </summary>
    private static System.Collections.Generic.List<int> GetSpecificCol(int actionIndex, int basetarget)
    {
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        list.Add(basetarget);
        // basetarget / 3 * 3 is the first slot of its row. Example: for 7 the row starts at 6, and
        // this gives 8, then the next line gives 6.
        int rowMate = (basetarget + 1) % 3 + basetarget / 3 * 3;
        if (BattleMain.BattleMembers[rowMate] != null && !BattleMain.BattleMembers[rowMate].IsDead())
        {
            list.Add(rowMate);
        }
        rowMate = (basetarget + 2) % 3 + basetarget / 3 * 3;
        if (BattleMain.BattleMembers[rowMate] != null && !BattleMain.BattleMembers[rowMate].IsDead())
        {
            list.Add(rowMate);
        }
        return list;
    }

    /// <summary>
    /// Returns the actor's stored FollowupInfo.TargetIds as it is, with no liveness filtering.
    /// </summary>
    private static System.Collections.Generic.List<int> GetAllFollowup(int actionIndex)
    {
        return BattleMain.BattleMembers[actionIndex].FollowupInfo.TargetIds;
    }

    /// <summary>
    /// The living members of basetarget's row of three, not counting basetarget.
    /// </summary>
    private static System.Collections.Generic.List<int> SpecificNeibor(int actionIndex, int basetarget)
    {
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        int rowMate = (basetarget + 1) % 3 + basetarget / 3 * 3;
        if (BattleMain.BattleMembers[rowMate] != null && !BattleMain.BattleMembers[rowMate].IsDead())
        {
            list.Add(rowMate);
        }
        rowMate = (basetarget + 2) % 3 + basetarget / 3 * 3;
        if (BattleMain.BattleMembers[rowMate] != null && !BattleMain.BattleMembers[rowMate].IsDead())
        {
            list.Add(rowMate);
        }
        return list;
    }

    /// <summary>
    /// Returns basetarget unchanged, with no liveness check.
    /// </summary>
    private static System.Collections.Generic.List<int> GetInterruptTarget(int actionIndex, int basetarget)
    {
        return new System.Collections.Generic.List<int> { basetarget };
    }

    /// <summary>
    /// Checks only slot 10, whichever side the actor is on, and is empty if slot 10 is empty or
    /// dead.
    /// </summary>
    private static System.Collections.Generic.List<int> GetBossTarget()
    {
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        if (BattleMain.BattleMembers[10] != null && !BattleMain.BattleMembers[10].IsDead())
        {
            list.Add(10);
        }
        return list;
    }

    /// <summary>
    /// Every living ally except the actor.
    /// </summary>
    private static System.Collections.Generic.List<int> GetSelfAllExTarget(int actionIndex)
    {
        int side = ((actionIndex >= 6) ? 6 : 0);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        for (int i = side; i < side + 6; i++)
        {
            if (actionIndex != i && BattleMain.BattleMembers[i] != null && !BattleMain.BattleMembers[i].IsDead())
            {
                list.Add(i);
            }
        }
        return list;
    }

    /// <summary>
    /// For an actor in the back row, the ally directly in front of it if that ally is alive, or
    /// else the actor itself. An actor in the front row gets an empty list.
    /// </summary>
    private static System.Collections.Generic.List<int> GetSelfFrontTarget(int actionIndex)
    {
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        // index % 6 of 3 or more marks the back row on either side.
        if (actionIndex % 6 >= 3)
        {
            if (BattleMain.BattleMembers[actionIndex - 3] != null && !BattleMain.BattleMembers[actionIndex - 3].IsDead())
            {
                list.Add(actionIndex - 3);
                return list;
            }
            list.Add(actionIndex);
        }
        return list;
    }

    /// <summary>
    /// Allies whose slot is filled but dead, not counting the actor.
    /// </summary>
    private static System.Collections.Generic.List<int> GetSelfAsheTarget(int actionIndex)
    {
        int side = ((actionIndex >= 6) ? 6 : 0);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        for (int i = side; i < side + 6; i++)
        {
            if (actionIndex != i && BattleMain.BattleMembers[i] != null && BattleMain.BattleMembers[i].IsDead())
            {
                list.Add(i);
            }
        }
        return list;
    }

    /// <summary>
    /// Living members of the actor's own front row only, with no fallback to the back row.
    /// </summary>
    private static System.Collections.Generic.List<int> GetFrontSelfTarget(int actionIndex)
    {
        int side = ((actionIndex >= 6) ? 6 : 0);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        for (int i = side; i < side + 3; i++)
        {
            if (BattleMain.BattleMembers[i] != null && !BattleMain.BattleMembers[i].IsDead())
            {
                list.Add(i);
            }
        }
        return list;
    }

    /// <summary>
    /// Living members of the actor's own back row only, with no fallback to the front row.
    /// </summary>
    private static System.Collections.Generic.List<int> GetBackSelfTarget(int actionIndex)
    {
        int side = ((actionIndex >= 6) ? 9 : 3);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        for (int i = side; i < side + 3; i++)
        {
            if (BattleMain.BattleMembers[i] != null && !BattleMain.BattleMembers[i].IsDead())
            {
                list.Add(i);
            }
        }
        return list;
    }

    /// <summary>
    /// Up to count living allies in rising CurHP / MaxHP order, found by repeating a minimum scan
    /// that skips slots already chosen.
    /// </summary>
    private static System.Collections.Generic.List<int> GetSelfMinHPsTarget(int actionIndex, int count)
    {
        int side = ((actionIndex >= 6) ? 6 : 0);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        // Each pass adds at most one slot; ties go to the lower slot index.
        for (int i = 0; i < count; i++)
        {
            float minRatio = 999f;
            int value = -1;
            for (int j = side; j < side + 6; j++)
            {
                if (BattleMain.BattleMembers[j] != null && !BattleMain.BattleMembers[j].IsDead() && !list.Contains(j))
                {
                    float ratio = BattleMain.BattleMembers[j].CurHP * 1f / (float)BattleMain.BattleMembers[j].MaxHP;
                    if (minRatio > ratio)
                    {
                        minRatio = ratio;
                        value = j;
                    }
                }
            }
            // No living ally left to add, so the list stops short of count.
            if (value == -1)
            {
                break;
            }
            list.Add(value);
        }
        return list;
    }

    /// <summary>
    /// Living allies for which IsTag(tag) is true.
    /// </summary>
    private static System.Collections.Generic.List<int> GetSelfTag(int actionIndex, int tag)
    {
        int side = ((actionIndex >= 6) ? 6 : 0);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        for (int i = side; i < side + 6; i++)
        {
            if (BattleMain.BattleMembers[i] != null && !BattleMain.BattleMembers[i].IsDead() && BattleMain.BattleMembers[i].IsTag(tag))
            {
                list.Add(i);
            }
        }
        return list;
    }

    /// <summary>
    /// Living enemies for which IsTag(tag) is true.
    /// </summary>
    private static System.Collections.Generic.List<int> GetTargetTag(int actionIndex, int tag)
    {
        int side = ((actionIndex >= 6) ? 0 : 6);
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        for (int i = side; i < side + 6; i++)
        {
            if (BattleMain.BattleMembers[i] != null && !BattleMain.BattleMembers[i].IsDead() && BattleMain.BattleMembers[i].IsTag(tag))
            {
                list.Add(i);
            }
        }
        return list;
    }

    /// <summary>
    /// Living allies whose class bit is set in jobs.
    /// </summary>
    private static System.Collections.Generic.List<int> GetSelfJobs(int actionIndex, int jobs)
    {
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        int side = ((actionIndex >= 6) ? 6 : 0);
        for (int i = side; i < side + 6; i++)
        {
            // A member of class c matches when bit c of jobs is set. Example: jobs of 5 sets bits
            // 0 and 2, so classes 0 and 2 match.
            if (BattleMain.BattleMembers[i] != null && !BattleMain.BattleMembers[i].IsDead() && (1 << BattleMain.BattleMembers[i].GetClass() & jobs) != 0)
            {
                list.Add(i);
            }
        }
        return list;
    }

    /// <summary>
    /// 取混乱目标
    /// </summary>
    public static System.Collections.Generic.List<int> GetChaos(int actionIndex)
    {
        // list gathers candidates from slots 0 to 5 and list2 from slots 6 to 11. The split is by
        // board half, not by the actor's team, and the actor is excluded from both.
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        System.Collections.Generic.List<int> list2 = new System.Collections.Generic.List<int>();
        for (int i = 0; i < 12; i++)
        {
            if (BattleMain.BattleMembers[i] != null && !BattleMain.BattleMembers[i].IsDead() && actionIndex != i)
            {
                if (i < 6)
                {
                    list.Add(i);
                }
                else
                {
                    list2.Add(i);
                }
            }
        }
        // With only one half populated, a single roll picks inside it; with neither, the empty
        // list is returned and no roll is taken.
        if (list.Count == 0)
        {
            if (list2.Count != 0)
            {
                UnityEngine.Debug.Log("FindRandom");
                int value = list2[RandPercent(list2.Count)];
                list.Clear();
                list.Add(value);
            }
        }
        else if (list2.Count == 0)
        {
            if (list.Count != 0)
            {
                UnityEngine.Debug.Log("FindRandom");
                int value = list[RandPercent(list.Count)];
                list.Clear();
                list.Add(value);
            }
        }
        else
        {
            // Both halves have candidates: the first roll picks the half and a second roll picks
            // the member, so two rolls are taken.
            UnityEngine.Debug.Log("RandomSide");
            // A roll of 0 picks slots 0 to 5, and 1 picks slots 6 to 11.
            if (RandPercent(2) == 0)
            {
                UnityEngine.Debug.Log("FindRandom");
                int value = list[RandPercent(list.Count)];
                list.Clear();
                list.Add(value);
            }
            else
            {
                UnityEngine.Debug.Log("FindRandom");
                int value = list2[RandPercent(list2.Count)];
                list.Clear();
                list.Add(value);
            }
        }
        return list;
    }
}
