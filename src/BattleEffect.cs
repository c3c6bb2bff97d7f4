/*
 * Battle effect handlers that work out what one effect does to one target, reached through a table
 * indexed by effect type. Each handler takes the caster, a BattleTarget record, the effect's table
 * row, a level and a loosely typed param. Most write their outcome into the BattleTarget (DeltaHP,
 * Buffs, RemoveBuffs, NewIndex, CurSP) rather than changing hit points directly. Summon, clone,
 * switch and run-away instead rewrite the shared static BattleMain.BattleMembers and
 * BattleMain.Members arrays, where slots 0–5 form one side and 6–11 the other. Handlers that
 * create targets or read other targets' results cast param to List<BattleTarget>.
 */
using System.Collections.Generic;

public class BattleEffect
{
  /// <summary>
  /// Dispatch table whose position is the effect type number, so entry 0 is EffectNormalAttack, 16
  /// is EffectAccelerateDeBuff and 22 is EffectOtherSkillLv; entries 14 and 15 hold no handler.
  /// EffectOtherSkillLv calls through this table for types below 100, so reordering entries changes
  /// which handler each type runs.
  /// </summary>
  public static EffectHandler[] effectproc = new EffectHandler[23]
  {
    new EffectHandler(BattleEffect.EffectNormalAttack),
    new EffectHandler(BattleEffect.EffectFollowAttack),
    new EffectHandler(BattleEffect.EffectRealDamage),
    new EffectHandler(BattleEffect.EffectCure),
    new EffectHandler(BattleEffect.EffectSummons),
    new EffectHandler(BattleEffect.EffectRevive),
    new EffectHandler(BattleEffect.EffectBlink),
    new EffectHandler(BattleEffect.EffectBomb),
    new EffectHandler(BattleEffect.EffectDead),
    new EffectHandler(BattleEffect.EffectGetSP),
    new EffectHandler(BattleEffect.EffectGetBlood),
    new EffectHandler(BattleEffect.EffectRunAway),
    new EffectHandler(BattleEffect.EffectChangeModel1),
    new EffectHandler(BattleEffect.EffectChangeModel2),
    null,
    null,
    new EffectHandler(BattleEffect.EffectAccelerateDeBuff),
    new EffectHandler(BattleEffect.EffectClearDeBuff),
    new EffectHandler(BattleEffect.EffectTransDeBuff),
    new EffectHandler(BattleEffect.EffectClone),
    new EffectHandler(BattleEffect.EffectSwitch),
    new EffectHandler(BattleEffect.EffectDamagePhysicAttack),
    new EffectHandler(BattleEffect.EffectOtherSkillLv)
  };

  /// <summary>
  /// Computes attack damage from the caster's ATK against the target's DEF, scaled by the effect's
  /// percentage parameters in units of 1/10000. The result is never below 1.
  /// </summary>
  private static int NormalDamage(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
    int damage;
    // When ATK does not exceed DEF times GameConfig.DEFValue, the formula is skipped and a small
    // random amount is used instead.
    if (caster.GetValue(ObjectFields.OBJECT_FIELD_ATK) <= BattleMain.BattleMembers[Target.Index].GetValue(ObjectFields.OBJECT_FIELD_DEF) * GameConfig.DEFValue)
    {
      damage = 10 + SpellInterface.RandPercent(90);
    }
    else
    {
      // Default trace: ATK 1000, DEF 400, EffectParam[2] and NODEF 0 gives 1000 - 10000*400/10000
      // = 600; with EffectParam[0] 10000 and no level or percent modifiers that is 600 × 1 = 600,
      // plus the flat terms.
      switch (Target.HitState)
      {
        // Hit state 4 multiplies by (15000 + CRITSTR)/10000, so the example above becomes 900 when
        // CRITSTR is 0.
        case 4:
          damage = (int) ((caster.GetValue(ObjectFields.OBJECT_FIELD_ATK) - (10000 - effect.EffectParam[2] - caster.GetValue(ObjectFields.OBJECT_FIELD_NODEF)) * BattleMain.BattleMembers[Target.Index].GetValue(ObjectFields.OBJECT_FIELD_DEF) / 10000f) * (effect.EffectParam[0] + lv * effect.EffectParam[1] + caster.GetValue(ObjectFields.OBJECT_FIELD_DAMAGEUPPCT) - BattleMain.BattleMembers[Target.Index].GetValue(ObjectFields.OBJECT_FIELD_DAMAGEDOWNPCT)) / 10000f * (15000f + caster.GetValue(ObjectFields.OBJECT_FIELD_CRITSTR)) / 10000f + effect.EffectParam[3] + lv * effect.EffectParam[4] + caster.GetValue(ObjectFields.OBJECT_FIELD_DAMAGEUP) - BattleMain.BattleMembers[Target.Index].GetValue(ObjectFields.OBJECT_FIELD_DAMAGEDOWN));
          break;
        // Hit state 8 multiplies by (5000 - target BLOCKSTR)/10000, so the example becomes 300
        // when BLOCKSTR is 0.
        case 8:
          damage = (int) ((caster.GetValue(ObjectFields.OBJECT_FIELD_ATK) - (10000 - effect.EffectParam[2] - caster.GetValue(ObjectFields.OBJECT_FIELD_NODEF)) * BattleMain.BattleMembers[Target.Index].GetValue(ObjectFields.OBJECT_FIELD_DEF) / 10000f) * (effect.EffectParam[0] + lv * effect.EffectParam[1] + caster.GetValue(ObjectFields.OBJECT_FIELD_DAMAGEUPPCT) - BattleMain.BattleMembers[Target.Index].GetValue(ObjectFields.OBJECT_FIELD_DAMAGEDOWNPCT)) / 10000f * (5000f - BattleMain.BattleMembers[Target.Index].GetValue(ObjectFields.OBJECT_FIELD_BLOCKSTR)) / 10000f + effect.EffectParam[3] + lv * effect.EffectParam[4] + caster.GetValue(ObjectFields.OBJECT_FIELD_DAMAGEUP) - BattleMain.BattleMembers[Target.Index].GetValue(ObjectFields.OBJECT_FIELD_DAMAGEDOWN));
          break;
        default:
          damage = (int) ((caster.GetValue(ObjectFields.OBJECT_FIELD_ATK) - (10000 - effect.EffectParam[2] - caster.GetValue(ObjectFields.OBJECT_FIELD_NODEF)) * BattleMain.BattleMembers[Target.Index].GetValue(ObjectFields.OBJECT_FIELD_DEF) / 10000f) * (effect.EffectParam[0] + lv * effect.EffectParam[1] + caster.GetValue(ObjectFields.OBJECT_FIELD_DAMAGEUPPCT) - BattleMain.BattleMembers[Target.Index].GetValue(ObjectFields.OBJECT_FIELD_DAMAGEDOWNPCT)) / 10000f + effect.EffectParam[3] + lv * effect.EffectParam[4] + caster.GetValue(ObjectFields.OBJECT_FIELD_DAMAGEUP) - BattleMain.BattleMembers[Target.Index].GetValue(ObjectFields.OBJECT_FIELD_DAMAGEDOWN));
          break;
      }
    }
    // Clamp so any hit that gets past this formula deals at least 1 damage, even when flat
    // reductions exceed the total.
    if (damage <= 0)
      damage = 1;
    return damage;
  }

  /// <summary>
  /// Same structure as NormalDamage, but it adds the caster's FOLLOWDAMAGEUPPCT and ignores the
  /// target's DAMAGEDOWNPCT. Its hit-state multipliers are 1.25 and 0.75 instead of 1.5 and 0.5.
  /// </summary>
  private static int FollowDamage(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
    int damage;
    if (caster.GetValue(ObjectFields.OBJECT_FIELD_ATK) <= BattleMain.BattleMembers[Target.Index].GetValue(ObjectFields.OBJECT_FIELD_DEF) * GameConfig.DEFValue)
    {
      damage = 10 + SpellInterface.RandPercent(90);
    }
    else
    {
      switch (Target.HitState)
      {
        case 4:
          damage = (int) ((caster.GetValue(ObjectFields.OBJECT_FIELD_ATK) - (10000 - effect.EffectParam[2] - caster.GetValue(ObjectFields.OBJECT_FIELD_NODEF)) * BattleMain.BattleMembers[Target.Index].GetValue(ObjectFields.OBJECT_FIELD_DEF) / 10000f) * (effect.EffectParam[0] + lv * effect.EffectParam[1] + caster.GetValue(ObjectFields.OBJECT_FIELD_FOLLOWDAMAGEUPPCT)) / 10000f * (12500f + caster.GetValue(ObjectFields.OBJECT_FIELD_CRITSTR)) / 10000f + effect.EffectParam[3] + lv * effect.EffectParam[4] + caster.GetValue(ObjectFields.OBJECT_FIELD_DAMAGEUP) - BattleMain.BattleMembers[Target.Index].GetValue(ObjectFields.OBJECT_FIELD_DAMAGEDOWN));
          break;
        case 8:
          damage = (int) ((caster.GetValue(ObjectFields.OBJECT_FIELD_ATK) - (10000 - effect.EffectParam[2] - caster.GetValue(ObjectFields.OBJECT_FIELD_NODEF)) * BattleMain.BattleMembers[Target.Index].GetValue(ObjectFields.OBJECT_FIELD_DEF) / 10000f) * (effect.EffectParam[0] + lv * effect.EffectParam[1] + caster.GetValue(ObjectFields.OBJECT_FIELD_FOLLOWDAMAGEUPPCT)) / 10000f * (7500f - BattleMain.BattleMembers[Target.Index].GetValue(ObjectFields.OBJECT_FIELD_BLOCKSTR)) / 10000f + effect.EffectParam[3] + lv * effect.EffectParam[4] + caster.GetValue(ObjectFields.OBJECT_FIELD_DAMAGEUP) - BattleMain.BattleMembers[Target.Index].GetValue(ObjectFields.OBJECT_FIELD_DAMAGEDOWN));
          break;
        default:
          damage = (int) ((caster.GetValue(ObjectFields.OBJECT_FIELD_ATK) - (10000 - effect.EffectParam[2] - caster.GetValue(ObjectFields.OBJECT_FIELD_NODEF)) * BattleMain.BattleMembers[Target.Index].GetValue(ObjectFields.OBJECT_FIELD_DEF) / 10000f) * (effect.EffectParam[0] + lv * effect.EffectParam[1] + caster.GetValue(ObjectFields.OBJECT_FIELD_FOLLOWDAMAGEUPPCT)) / 10000f + effect.EffectParam[3] + lv * effect.EffectParam[4] + caster.GetValue(ObjectFields.OBJECT_FIELD_DAMAGEUP) - BattleMain.BattleMembers[Target.Index].GetValue(ObjectFields.OBJECT_FIELD_DAMAGEDOWN));
          break;
      }
    }
    if (damage <= 0)
      damage = 1;
    return damage;
  }

  public static void EffectNormalAttack(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
    // Damage is only recorded as a negative DeltaHP on the target record; the member's HP is not
    // changed here.
    Target.DeltaHP -= BattleEffect.NormalDamage(caster, Target, effect, lv, param);
  }

  public static void EffectFollowAttack(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
    Target.DeltaHP -= BattleEffect.FollowDamage(caster, Target, effect, lv, param);
  }

  public static void EffectRealDamage(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
    // EffectParam[0] selects the mode: 0 is flat damage, 1 is a percentage of current HP and 2 is
    // a percentage of max HP. Any other value leaves the target untouched.
    switch (effect.EffectParam[0])
    {
      case 0:
        Target.DeltaHP -= effect.EffectParam[1] + lv * effect.EffectParam[2];
        break;
      case 1:
        // Example: CurHP 2000, EffectParam[1] 10, lv 2, EffectParam[2] 5 gives 20% = 400. A
        // nonzero EffectParam[3] of 300 then caps it at 300, while 0 means no cap.
        int curHPDamage = (int) ((double) BattleMain.BattleMembers[Target.Index].CurHP * (double) (effect.EffectParam[1] + lv * effect.EffectParam[2]) / 100.0);
        if (effect.EffectParam[3] != 0 && curHPDamage > effect.EffectParam[3])
          curHPDamage = effect.EffectParam[3];
        Target.DeltaHP -= curHPDamage;
        break;
      case 2:
        int maxHPDamage = (int) ((double) BattleMain.BattleMembers[Target.Index].MaxHP * (double) (effect.EffectParam[1] + lv * effect.EffectParam[2]) / 100.0);
        if (effect.EffectParam[3] != 0 && maxHPDamage > effect.EffectParam[3])
          maxHPDamage = effect.EffectParam[3];
        Target.DeltaHP -= maxHPDamage;
        break;
    }
  }

  public static void EffectCure(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
    // Heal = ATK × (EffectParam[0] + lv×EffectParam[1] + HEALPCT)/10000 plus flat terms; for
    // example, ATK 1000 with EffectParam[0] 5000 and nothing else heals 500.
    Target.DeltaHP += (int) (caster.GetValue(ObjectFields.OBJECT_FIELD_ATK) * (effect.EffectParam[0] + lv * effect.EffectParam[1] + caster.GetValue(ObjectFields.OBJECT_FIELD_HEALPCT)) / 10000f + effect.EffectParam[2] + lv * effect.EffectParam[3] + caster.GetValue(ObjectFields.OBJECT_FIELD_HEAL));
    // The star condition is checked only for casters in slots 0–5.
    if (caster.Index >= 6)
      return;
    BattleMain.CheckStarCondition(15, 0);
  }

  public static void EffectSummons(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
    // New BattleTargets for summoned creatures are appended to the caller's list so they are
    // reported with the rest of the results.
    List<BattleTarget> battleTargetList = (List<BattleTarget>) param;
    // Summons fill the caster's own half: slots 0–5 or 6–11.
    int firstSlot = caster.Index >= 6 ? 6 : 0;
    int summoned = 0;
    for (int index = firstSlot; index < firstSlot + 6; ++index)
    {
      // Only empty slots or slots holding a dead object are reused; living occupants are skipped.
      if (BattleMain.BattleMembers[index] != null && !BattleMain.BattleMembers[index].IsDead())
        continue;
      // EffectParam[1] caps how many creatures are created. The check runs only when a free slot
      // is reached, so a cap of 0 summons none.
      if (summoned >= effect.EffectParam[1])
        break;
      BattleTarget battleTarget = new BattleTarget(index);
      BattleMember battleMember = new BattleMember();
      // Both parallel arrays get an entry at the same index: a BattleMember carrying the role id
      // and a BattleCreature built from EffectParam[0].
      BattleMain.Members[index] = battleMember;
      battleMember.RoleID = effect.EffectParam[0];
      BattleMain.BattleMembers[index] = new BattleCreature(index, effect.EffectParam[0], (BattleMember) null);
      // The creature starts at EffectParam[2] percent of its initial CurHP; for example, 50 turns
      // 800 into 400 by integer division.
      BattleMain.BattleMembers[index].CurHP = BattleMain.BattleMembers[index].CurHP * effect.EffectParam[2] / 100;
      battleTarget.CurHP = BattleMain.BattleMembers[index].CurHP;
      battleTargetList.Add(battleTarget);
      ++summoned;
    }
  }

  public static void EffectRevive(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
    // Revive restores EffectParam[0] percent of the target's MaxHP through DeltaHP; for example,
    // 30 with MaxHP 1000 gives +300.
    Target.DeltaHP += BattleMain.BattleMembers[Target.Index].MaxHP * effect.EffectParam[0] / 100;
  }

  public static void EffectBlink(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
  }

  public static void EffectBomb(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
    // The damage equals the caster's current HP at the moment the effect runs.
    Target.DeltaHP -= caster.CurHP;
  }

  public static void EffectDead(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
    // Removes a full MaxHP worth of HP regardless of the target's current HP.
    Target.DeltaHP -= BattleMain.BattleMembers[Target.Index].MaxHP;
  }

  public static void EffectGetSP(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
    // SP is changed directly on the member, unlike HP, and the new total is copied into the target
    // record for reporting.
    BattleMain.BattleMembers[Target.Index].CurSP += effect.EffectParam[0] + lv * effect.EffectParam[1];
    Target.CurSP = BattleMain.BattleMembers[Target.Index].CurSP;
  }

  public static void EffectGetBlood(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
    // Lifesteal reads whatever DeltaHP values the list holds when this runs. Damage recorded into
    // the list afterwards is not counted.
    List<BattleTarget> battleTargetList = (List<BattleTarget>) param;
    int totalDamage = 0;
    for (int index = 0; index < battleTargetList.Count; ++index)
    {
      // Only negative deltas count, so heals in the same list don't reduce the amount drained.
      if (battleTargetList[index].DeltaHP < 0)
        totalDamage += battleTargetList[index].DeltaHP;
    }
    // Example: deltas -300, -200 and +50 give a total of -500; with EffectParam[0] 2000 and no
    // level term, the heal is 500 × 2000 / 10000 = 100.
    int heal = -totalDamage * (effect.EffectParam[0] + lv * effect.EffectParam[1]) / 10000;
    Target.DeltaHP += heal;
  }

  public static void EffectRunAway(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
    // Only the BattleMembers slot is cleared; the BattleMain.Members entry at that index is left
    // in place.
    BattleMain.BattleMembers[Target.Index] = null;
  }

  /// <summary>
  /// Deals normal attack damage, then adds extra buffs depending on the caster member's SuperClass.
  /// </summary>
  public static void EffectChangeModel1(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
    Target.DeltaHP -= BattleEffect.NormalDamage(caster, Target, effect, lv, param);
    // The loop only matters at index 7 and 12, so a SuperClass of 8 or more adds the 90001 buff
    // and 13 or more also adds the 90002 buff.
    for (int index = 0; index < BattleMain.Members[caster.Index].SuperClass; ++index)
    {
      switch (index)
      {
        case 7:
          Target.Buffs.Add(new BattleBuff(caster.Index, 0, BattleMain.BattleMembers[Target.Index], GameData.FindEffectInfo(90001), 1));
          break;
        case 12:
          Target.Buffs.Add(new BattleBuff(caster.Index, 0, BattleMain.BattleMembers[Target.Index], GameData.FindEffectInfo(90002), 1));
          break;
      }
    }
  }

  public static void EffectChangeModel2(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
    Target.DeltaHP -= BattleEffect.NormalDamage(caster, Target, effect, lv, param);
    // Each of indices 2, 7 and 12 reached adds another copy of the 90003 buff; for example,
    // SuperClass 3 gives one copy, 8 gives two and 13 gives three.
    for (int index = 0; index < BattleMain.Members[caster.Index].SuperClass; ++index)
    {
      switch (index)
      {
        case 2:
        case 7:
        case 12:
          Target.Buffs.Add(new BattleBuff(caster.Index, 0, BattleMain.BattleMembers[Target.Index], GameData.FindEffectInfo(90003), 1));
          break;
      }
    }
  }

  /// <summary>
  /// Makes matching damage-over-time debuffs deal all their remaining ticks at once, then removes
  /// them.
  /// </summary>
  public static void EffectAccelerateDeBuff(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
    List<BattleBuff> curBuffs = BattleMain.BattleMembers[Target.Index].CurBuffs;
    List<BattleBuff> battleBuffList = new List<BattleBuff>();
    for (int index = 0; index < curBuffs.Count; ++index)
    {
      // Type 101 buffs match when bit EffectParam[0] is set in 274, which is bits 1, 4 and 8.
      if (curBuffs[index].EffectInfo.EffectType == 101 && (1 << curBuffs[index].EffectInfo.EffectParam[0] & 274) != 0)
      {
        // Example: Duration 3, EffectParam[1] 100, buff Lv 2, EffectParam[2] 10 gives 3 × (100 +
        // 20) = 360 damage.
        Target.DeltaHP -= curBuffs[index].Duration * (curBuffs[index].EffectInfo.EffectParam[1] + curBuffs[index].Lv * curBuffs[index].EffectInfo.EffectParam[2]);
        battleBuffList.Add(curBuffs[index]);
      }
    }
    // Removal is deferred to a second loop so the index-based scan of CurBuffs never runs while
    // entries are being removed. Each removed buff is also listed in RemoveBuffs for reporting.
    for (int index = 0; index < battleBuffList.Count; ++index)
    {
      BattleMain.BattleMembers[Target.Index].RemoveBuff(battleBuffList[index], Target.RemoveBuffs);
      Target.RemoveBuffs.Add(battleBuffList[index]);
    }
  }

  public static void EffectClearDeBuff(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
    List<BattleBuff> curBuffs = BattleMain.BattleMembers[Target.Index].CurBuffs;
    List<BattleBuff> battleBuffList = new List<BattleBuff>();
    for (int index = 0; index < curBuffs.Count; ++index)
    {
      // Mask 511 covers bits 0 through 8, so any type 101 buff whose kind is 0–8 is cleared; no
      // damage is dealt.
      if (curBuffs[index].EffectInfo.EffectType == 101 && (1 << curBuffs[index].EffectInfo.EffectParam[0] & 511) != 0)
        battleBuffList.Add(curBuffs[index]);
    }
    for (int index = 0; index < battleBuffList.Count; ++index)
    {
      BattleMain.BattleMembers[Target.Index].RemoveBuff(battleBuffList[index], Target.RemoveBuffs);
      Target.RemoveBuffs.Add(battleBuffList[index]);
    }
  }

  /// <summary>
  /// Copies the caster's matching debuffs onto the target with the same skill, level and remaining
  /// duration. The caster's own buffs are not removed here.
  /// </summary>
  public static void EffectTransDeBuff(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
    List<BattleBuff> curBuffs = caster.CurBuffs;
    for (int index = 0; index < curBuffs.Count; ++index)
    {
      tbl_EffectInfo effectInfo = curBuffs[index].EffectInfo;
      // Mask 278 is bits 1, 2, 4 and 8.
      if (effectInfo.EffectType == 101 && (1 << effectInfo.EffectParam[0] & 278) != 0)
      {
        BattleBuff battleBuff = new BattleBuff(caster.Index, curBuffs[index].SkillID, BattleMain.BattleMembers[Target.Index], effectInfo, curBuffs[index].Lv);
        battleBuff.Duration = curBuffs[index].Duration;
        Target.Buffs.Add(battleBuff);
        // The star condition receives the buff kind and is checked only for casters in slots 0–5.
        if (caster.Index < 6)
          BattleMain.CheckStarCondition(3, effectInfo.EffectParam[0]);
      }
    }
  }

  /// <summary>
  /// First strips the target's type 101 buffs of kinds 0–8, then moves the target to a random free
  /// slot on its side and fills further free slots with new creatures.
  /// </summary>
  public static void EffectClone(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
    List<BattleBuff> curBuffs = BattleMain.BattleMembers[Target.Index].CurBuffs;
    List<BattleBuff> battleBuffList = new List<BattleBuff>();
    for (int index = 0; index < curBuffs.Count; ++index)
    {
      if (curBuffs[index].EffectInfo.EffectType == 101 && (1 << curBuffs[index].EffectInfo.EffectParam[0] & 511) != 0)
        battleBuffList.Add(curBuffs[index]);
    }
    for (int index = 0; index < battleBuffList.Count; ++index)
    {
      BattleMain.BattleMembers[Target.Index].RemoveBuff(battleBuffList[index], Target.RemoveBuffs);
      Target.RemoveBuffs.Add(battleBuffList[index]);
    }
    // Free slots are counted on the target's side and include slots holding dead objects. The
    // target's own slot is normally not among them because it is occupied.
    int firstSlot = Target.Index >= 6 ? 6 : 0;
    List<int> freeSlots = new List<int>();
    for (int index = firstSlot; index < firstSlot + 6; ++index)
    {
      if (BattleMain.BattleMembers[index] == null || BattleMain.BattleMembers[index].IsDead())
        freeSlots.Add(index);
    }
    // With no free slot the target stays put and no creatures are created, though the debuffs have
    // already been removed.
    if (freeSlots.Count == 0)
      return;
    int pick = SpellInterface.RandPercent(freeSlots.Count);
    int newIndex = freeSlots[pick];
    freeSlots.RemoveAt(pick);
    // The target and whatever was at the new slot trade places in both parallel arrays, and each
    // moved object's Index is rewritten to match its new slot.
    BattleObject swapped = BattleMain.BattleMembers[newIndex];
    BattleMain.BattleMembers[newIndex] = BattleMain.BattleMembers[Target.Index];
    BattleMain.BattleMembers[newIndex].Index = newIndex;
    BattleMain.BattleMembers[Target.Index] = swapped;
    BattleMember swappedMember = BattleMain.Members[newIndex];
    BattleMain.Members[newIndex] = BattleMain.Members[Target.Index];
    BattleMain.Members[newIndex].Index = newIndex;
    BattleMain.Members[Target.Index] = swappedMember;
    if (swappedMember != null)
      swappedMember.Index = Target.Index;
    // If the new slot held nothing, the target's old slot becomes free and can receive a creature.
    if (swapped != null)
      swapped.Index = Target.Index;
    else
      freeSlots.Add(Target.Index);
    // NewIndex tells the caller where the target ended up after the move.
    Target.NewIndex = newIndex;
    List<BattleTarget> battleTargetList = (List<BattleTarget>) param;
    // Creates at most EffectParam[1] creatures, stopping early when free slots run out.
    for (int count = 0; count < effect.EffectParam[1] && freeSlots.Count > 0; ++count)
    {
      int slotPick = SpellInterface.RandPercent(freeSlots.Count);
      int slot = freeSlots[slotPick];
      freeSlots.RemoveAt(slotPick);
      BattleTarget battleTarget = new BattleTarget(slot);
      BattleMember battleMember = new BattleMember();
      BattleMain.Members[slot] = battleMember;
      battleMember.RoleID = effect.EffectParam[0];
      BattleMain.BattleMembers[slot] = new BattleCreature(slot, effect.EffectParam[0], (BattleMember) null);
      // Creatures copy the caster's HP ratio; for example, a caster at 500/1000 gives a creature
      // with MaxHP 800 a CurHP of 400.
      BattleMain.BattleMembers[slot].CurHP = (int) ((double) caster.CurHP / (double) caster.MaxHP * (double) BattleMain.BattleMembers[slot].MaxHP);
      battleTarget.CurHP = BattleMain.BattleMembers[slot].CurHP;
      battleTargetList.Add(battleTarget);
    }
  }

  public static void EffectSwitch(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
    BattleObject other = null;
    BattleMember otherMember = null;
    // Slots are grouped in threes, so Index/3 is 0–3 for slots 0–11. Groups 0 and 2 move forward
    // by 3, and groups 1 and 3 move back by 3; for example, 1 goes to 4 and 10 goes to 7.
    switch (Target.Index / 3)
    {
      case 0:
      case 2:
        Target.NewIndex += 3;
        // The moving object's Index fields are shifted before the array swap, so the objects
        // already carry their destination index.
        BattleMain.BattleMembers[Target.Index].Index += 3;
        BattleMain.Members[Target.Index].Index += 3;
        other = BattleMain.BattleMembers[Target.NewIndex];
        BattleMain.BattleMembers[Target.NewIndex] = BattleMain.BattleMembers[Target.Index];
        BattleMain.BattleMembers[Target.Index] = other;
        otherMember = BattleMain.Members[Target.NewIndex];
        BattleMain.Members[Target.NewIndex] = BattleMain.Members[Target.Index];
        BattleMain.Members[Target.Index] = otherMember;
        // A displaced occupant moves the opposite way and gets its own BattleTarget in the
        // caller's list so its move is reported too.
        if (other != null)
        {
          List<BattleTarget> battleTargetList = (List<BattleTarget>) param;
          BattleTarget battleTarget = new BattleTarget(other.Index);
          battleTarget.NewIndex -= 3;
          other.Index -= 3;
          battleTargetList.Add(battleTarget);
          otherMember.Index = other.Index;
        }
        break;
      case 1:
      case 3:
        Target.NewIndex -= 3;
        BattleMain.BattleMembers[Target.Index].Index -= 3;
        BattleMain.Members[Target.Index].Index -= 3;
        other = BattleMain.BattleMembers[Target.NewIndex];
        BattleMain.BattleMembers[Target.NewIndex] = BattleMain.BattleMembers[Target.Index];
        BattleMain.BattleMembers[Target.Index] = other;
        otherMember = BattleMain.Members[Target.NewIndex];
        BattleMain.Members[Target.NewIndex] = BattleMain.Members[Target.Index];
        BattleMain.Members[Target.Index] = otherMember;
        if (other != null)
        {
          List<BattleTarget> battleTargetList = (List<BattleTarget>) param;
          BattleTarget battleTarget = new BattleTarget(other.Index);
          battleTarget.NewIndex += 3;
          other.Index += 3;
          battleTargetList.Add(battleTarget);
          otherMember.Index = other.Index;
        }
        break;
    }
  }

  public static void EffectDamagePhysicAttack(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
    // Integer percent of HP lost: CurHP 300 of MaxHP 1000 gives 100 - 30 = 70. At full HP this is
    // 0, and there is no minimum-1 clamp.
    int lostPercent = 100 - caster.CurHP * 100 / caster.MaxHP;
    // Example: ATK 1000 with EffectParam[0] 10000 and no level term gives 1000 × 70/100 = 700.
    int damage = (int) (caster.GetValue(ObjectFields.OBJECT_FIELD_ATK) * (effect.EffectParam[0] + lv * effect.EffectParam[1]) / 10000f * lostPercent / 100f);
    // Hit state 4 raises the example to 1050, and hit state 8 halves it to 350.
    switch (Target.HitState)
    {
      case 4:
        damage = (int) (1.5 * (double) damage);
        break;
      case 8:
        damage /= 2;
        break;
    }
    Target.DeltaHP -= damage;
  }

  /// <summary>
  /// Applies a second effect, EffectParam[1], but only if the caster has skill EffectParam[0] at a
  /// level above 0; that skill's level is used instead of lv.
  /// </summary>
  public static void EffectOtherSkillLv(BattleObject caster, BattleTarget Target, tbl_EffectInfo effect, int lv, object param)
  {
    for (int index = 0; index < caster.Skills.Count; ++index)
    {
      // Only the first skill with a matching id is considered; every path breaks out after it.
      if (caster.Skills[index].SkillID == effect.EffectParam[0])
      {
        if (caster.Skills[index].SkillLv > 0)
        {
          tbl_EffectInfo effectInfo = GameData.FindEffectInfo(effect.EffectParam[1]);
          // Types below 100 are dispatched through effectproc with the same target and param.
          if (effectInfo.EffectType < 100)
          {
            BattleEffect.effectproc[effectInfo.EffectType](caster, Target, effectInfo, caster.Skills[index].SkillLv, param);
            break;
          }
          if (effectInfo.EffectType == 101)
          {
            // An immune target gets a bit set in HitState, 128 shifted by the buff kind, and
            // receives no buff.
            if (BattleMain.BattleMembers[Target.Index].IsImmune(effectInfo.EffectParam[0]))
            {
              Target.HitState |= 128 << (effectInfo.EffectParam[0] & 31);
              break;
            }
            // The hit roll applies only across sides and only when skill level + 1 is below the
            // target's level, so the level difference here is always -2 or lower.
            if (caster.Index / 6 != Target.Index / 6 && caster.Skills[index].SkillLv + 1 < BattleMain.BattleMembers[Target.Index].GetLevel())
            {
              // Chance to land by gap: -2/-3 gives 80%, -4/-5 gives 70%, -6/-7 gives 60%, -8/-9
              // gives 55%, and -10 or lower gives 50%; for example, level 5 against 9 is -4, so
              // 70%. A failed roll returns with no buff.
              switch (caster.Skills[index].SkillLv - BattleMain.BattleMembers[Target.Index].GetLevel())
              {
                case -9:
                case -8:
                  if (SpellInterface.RandPercent(100) >= 55)
                    return;
                  break;
                case -7:
                case -6:
                  if (SpellInterface.RandPercent(100) >= 60)
                    return;
                  break;
                case -5:
                case -4:
                  if (SpellInterface.RandPercent(100) >= 70)
                    return;
                  break;
                case -3:
                case -2:
                  if (SpellInterface.RandPercent(100) >= 80)
                    return;
                  break;
                default:
                  if (SpellInterface.RandPercent(100) >= 50)
                    return;
                  break;
              }
            }
          }
          // Reached by type 101 buffs that pass the checks and also by any type of 100 or more
          // other than 101, which skip both checks.
          Target.Buffs.Add(new BattleBuff(caster.Index, effect.EffectParam[0], BattleMain.BattleMembers[Target.Index], effectInfo, caster.Skills[index].SkillLv));
          break;
        }
        break;
      }
    }
  }
}
