/*
 * Static helpers for the battle display layer. They map hero IDs through each hero's Change pair
 * and work out slot indexes for the two sides of the battle layout. They turn a BattleSpell into a
 * Skill_DetailData carrying one effect code per target, and they answer mode, camera and
 * skill-type questions from global campaign, battle and player state. For preloading, hero and
 * fixed skill IDs are expanded through trigger effects into a skill set by the
 * AddSkill2SkillMap/AddEffect2SkillMap recursion. Each skill's action JSON is then read through
 * ReadSkillData to gather effect prefab names, and those names are either turned into resource
 * paths or loaded at once. The only state the class owns is s_SkillDataMaps, which holds parsed
 * skill JSON until ClearSkillData empties it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BattleDisp_Util {
    /// <summary>
    /// Cache keyed by the full resource path passed to ReadSkillData. A path whose load failed is
    /// never stored, so it is tried again on the next call.
    /// </summary>
    private static Dictionary<string, SkillData> s_SkillDataMaps =
        new Dictionary<string, SkillData>();

    /// <summary>
    /// Returns Change[0] only when the hero info exists, Change has at least two entries and
    /// Change[0] is not -1; otherwise the input id comes back unchanged. For example Change {105,
    /// 210} gives 105, and {-1, 210} gives id.
    /// </summary>
    public static int GetHeroIDOrigin(int id) {
        var heroInfo = HeroWrapper.FindHeroInfo(id);
        if (heroInfo != null
            && heroInfo.Change != null
            && 2 <= heroInfo.Change.Length
            && -1 != heroInfo.Change[0])
            return heroInfo.Change[0];
        return id;
    }

    // 超级进化
    public static int GetHeroIDPowerUp(int id) {
        // Same checks as GetHeroIDOrigin but reads Change[1]. For example Change {105, -1} returns
        // id, and a one-element Change returns id even though index 1 is never read.
        var heroInfo = HeroWrapper.FindHeroInfo(id);
        if (heroInfo != null
            && heroInfo.Change != null
            && 2 <= heroInfo.Change.Length
            && -1 != heroInfo.Change[1])
            return heroInfo.Change[1];
        return id;
    }

    /// <summary>
    /// Requires at least six entries. Slots 0-2 and 3-5 are collected separately, skipping null or
    /// inactive transforms.
    /// </summary>
    public static List<int> InitRoleIndex(Transform[] heros) {
        var ownIndexList = new List<int>();
        var otherIndexList = new List<int>();
        for (int i = 0; i < 3; i++) {
            if (heros[i] != null
                && heros[i].gameObject.activeSelf) {
                ownIndexList.Add(i);
            }
        }

        for (int i = 3; i < 6; i++) {
            if (heros[i] != null
                && heros[i].gameObject.activeSelf) {
                otherIndexList.Add(i);
            }
        }

        // Each group goes through GlobalTools.RandomOrderList on its own before concatenation, so
        // whatever order results inside a group, every index from 0-2 still comes before every
        // index from 3-5.
        GlobalTools.RandomOrderList(ownIndexList);
        GlobalTools.RandomOrderList(otherIndexList);
        var resultList = new List<int>();
        resultList.AddRange(ownIndexList);
        resultList.AddRange(otherIndexList);

        return resultList;
    }

    /// <summary>
    /// Resolves a dialog line's speaker to a slot in heroDatas. It returns -1 only when neither the
    /// talker rules nor the side search below find an occupied slot.
    /// </summary>
    public static int GetHeroIndexByTalkerID(
            tbl_DialogInfo info, BattleDisp_HeroData[] heroDatas) {
        int talkerId = info.TalkerID;
        int direction = info.Direction;
        int index = -1;
        // TalkerID -1 stands for the player's own hero, found by matching HeroWrapper.Player.id.
        if (-1 == talkerId) {
            for (int i = 0; i < heroDatas.Length; i++) {
                if (heroDatas[i] != null
                    && heroDatas[i].HeroInfo.ID == HeroWrapper.Player.id) {
                    index = i;
                    break;
                }
            }
        } else if (heroDatas.Length > talkerId) {
            if (heroDatas[talkerId] != null) {
                index = talkerId;
            }
        } else {
            // Larger TalkerID values are treated as hero IDs and matched against each occupied
            // slot's HeroInfo.ID. The first match wins.
            for (int i = 0; i < heroDatas.Length; i++) {
                if (heroDatas[i] != null
                    && heroDatas[i].HeroInfo.ID == talkerId) {
                    index = i;
                    break;
                }
            }
        }

        // Falls back to the first occupied slot on the speaker's side: 0-5 for LEFT, 6-11 for any
        // other direction. These loops read up to index 11, so heroDatas needs at least twelve
        // entries when this branch runs.
        if (index == -1) {
            if (direction == (int)DialogInfoDirection.LEFT) {
                for (int i = 0; i < 6; i++) {
                    if (heroDatas[i] != null) {
                        index = i;
                        break;
                    }
                }
            } else {
                for (int i = 6; i < 12; i++) {
                    if (heroDatas[i] != null) {
                        index = i;
                        break;
                    }
                }
            }
        }

        return index;
    }

    /// <summary>
    /// Scans the BATTLE_POS_MAX slots of one side in BattleMain.Members. The enemy side starts at
    /// BATTLE_POS_MAX. It returns the first slot whose Leader is 1, otherwise the first occupied
    /// slot, or -1 when the side is empty.
    /// </summary>
    public static int GetLeaderIndex(bool ownFlag) {
        BattleMember[] members = BattleMain.Members;
        int startIndx = ownFlag ? 0 : (int)BATTLE_PARAM.BATTLE_POS_MAX;
        int result = -1;
        for (int i = startIndx; i < startIndx + (int)BATTLE_PARAM.BATTLE_POS_MAX; i++) {
            if (members[i] != null) {
                if (-1 == result) {
                    result = i;
                }

                if (1 == members[i].Leader) {
                    return i;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// PetMembers is indexed by camp, 0 for own and 1 for the other side. Returns the id of the
    /// first non-null pet among the first three, or -1 when the outer array, the camp's array or
    /// all three entries are null.
    /// </summary>
    public static int GetPetLeaderID(bool ownFlag) {
        var petMembers = BattleMain.PetMembers;
        if (null != petMembers) {
            int camp = ownFlag ? 0 : 1;
            if (null != petMembers[camp]) {
                for (int i = 0; i < 3; i++) {
                    if (petMembers[camp][i] != null) {
                        return petMembers[camp][i].id;
                    }
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// The side is chosen by whether index is below BATTLE_POS_MAX, and every slot of that side is
    /// listed whether or not it is occupied. With P = BATTLE_POS_MAX, index P+1 and includeSelf
    /// false give P, P+2, P+3, … up to 2P-1.
    /// </summary>
    public static List<int> GetTeamIndexList(int index, bool includeSelf = true) {
        var result = new List<int>();
        int startIndex = (index < (int)BATTLE_PARAM.BATTLE_POS_MAX)
            ? 0 : (int)BATTLE_PARAM.BATTLE_POS_MAX;
        for (int i = startIndex;
            i < startIndex + (int)BATTLE_PARAM.BATTLE_POS_MAX;
            i++) {
            if (i != index || includeSelf) {
                result.Add(i);
            }
        }

        return result;
    }

    /// <summary>
    /// Lists every slot index of the side opposite index, occupied or not.
    /// </summary>
    public static List<int> GetOpponentIndexList(int index) {
        var result = new List<int>();
        int startIndex = index < (int)BATTLE_PARAM.BATTLE_POS_MAX
            ? (int)BATTLE_PARAM.BATTLE_POS_MAX : 0;
        for (int i = 0; i < (int)BATTLE_PARAM.BATTLE_POS_MAX; i++) {
            result.Add(startIndex + i);
        }

        return result;
    }

    /// <summary>
    /// Starts from all twelve slots and removes each heroIndex taking part in the skill, leaving
    /// the slots that play no part in it. Indexes outside 0-11 remove nothing.
    /// </summary>
    public static List<int> GetHideIndexList(Skill_DetailData detailData) {
        var result = new List<int> {
            0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11
        };
        for (int i = 0; i < detailData.m_HeroDetails.Count; i++) {
            result.Remove(detailData.m_HeroDetails[i].heroIndex);
        }

        return result;
    }

    /// <summary>
    /// Keeps the order of m_HeroDetails, which follows the order Conv2ProcData added its non-null
    /// targets.
    /// </summary>
    public static List<int> GetRelatedIndexList(Skill_DetailData detailData) {
        var result = new List<int>();
        for (int i = 0; i < detailData.m_HeroDetails.Count; i++) {
            result.Add(detailData.m_HeroDetails[i].heroIndex);
        }

        return result;
    }

    /// <summary>
    /// Requires at least one detail entry. Entry 0 is included only when its hero moved (Index
    /// differs from NewIndex), and then under its NewIndex. Every later entry contributes its
    /// heroIndex as stored.
    /// </summary>
    public static List<int> GetTargetIndexList(Skill_DetailData detailData) {
        var result = new List<int>();
        var target = detailData.m_HeroDetails[0].hero;
        if (target != null
            && target.Index != target.NewIndex) {
            result.Add(detailData.m_HeroDetails[0].hero.NewIndex);
        }

        for (int i = 1; i < detailData.m_HeroDetails.Count; i++) {
            result.Add(detailData.m_HeroDetails[i].heroIndex);
        }

        return result;
    }

    /// <summary>
    /// Bits are tested in a fixed priority (miss, critical, normal, shield), and only the first set
    /// bit decides the result. A miss without fightbackFlag, or a HitState with none of these bits,
    /// yields 0. For example HitState with both critical and normal bits and DeltaHP -50,
    /// fightbackFlag false, gives CriticalDamage.
    /// </summary>
    public static int Conv2SkillEffect(BattleTarget target, bool fightbackFlag) {
        int result = 0;
        // если нет попадания юнит уворачиваеться
        if (((SkillHitType)target.HitState & SkillHitType.HIT_MISS) != 0) {
            // если есть решение посчитать урон то не не двигаeться а стоит
            if (fightbackFlag) {
                result = (int)SkillEffect.MissFightBack;
            }
        }
        // критический урон
        else if (((SkillHitType)target.HitState & SkillHitType.HIT_CIRTICAL) != 0) {
            // A positive DeltaHP is treated as healing and takes precedence over fightbackFlag. A
            // DeltaHP of exactly 0 counts as damage.
            if (target.DeltaHP > 0) {
                result = (int)SkillEffect.CriticalAddBlood;
            }
            else if (fightbackFlag) {
                result = (int)SkillEffect.CriticalDamageFightBack;
            }
            else {
                result = (int)SkillEffect.CriticalDamage;
            }
        }
        // нормальный урон
        else if (((SkillHitType)target.HitState & SkillHitType.HIT_NORMAL) != 0) {
            if (target.DeltaHP > 0) {
                result = (int)SkillEffect.NormalAddBlood;
            } else if (fightbackFlag) {
                result = (int)SkillEffect.NormalDamageFightBack;
            }
            else {
                result = (int)SkillEffect.NormalDamage;
            }
        }
        else if (((SkillHitType)target.HitState & SkillHitType.HIT_SHIELD) != 0) {
            // A shield-only hit always maps to plain NormalDamage, ignoring DeltaHP and
            // fightbackFlag.
            result = (int)SkillEffect.NormalDamage;
        }

        return result;
    }

    /// <summary>
    /// Builds one Skill_HeroDetailData per non-null entry of spell.TargetList and sets the skill
    /// info once at the end.
    /// </summary>
    public static Skill_DetailData Conv2ProcData(
        BattleSpell spell,
        bool fightbackFlag = false
    ) {
        var procData = new Skill_DetailData(spell);
        // The loop runs SkillTarget.Count + 1 times. Null targets are skipped, so positions in
        // m_HeroDetails can differ from the TargetList index i, and code that indexes
        // m_HeroDetails by number depends on this compacted order.
        for (int i = 0; i < spell.SkillTarget.Count + 1; i++) {
            var heroDetail = new Skill_HeroDetailData();
            BattleTarget target = spell.TargetList(i);
            if (target != null) {
                heroDetail.hero = target;
                heroDetail.heroIndex = target.Index;
                heroDetail.SetHPs(
                    target.PreHP,
                    target.DeltaHP,
                    target.CurHP,
                    spell.SkillInfo.AttackPhase);
                heroDetail.CurShield = target.CurShield;
                // The effect code is derived here from HitState and DeltaHP, while DamageTypeXX
                // keeps the raw HitState bits.
                heroDetail.damageType = BattleDisp_Util.Conv2SkillEffect(
                    target, fightbackFlag);
                heroDetail.DamageTypeXX = target.HitState;
                procData.m_HeroDetails.Add(heroDetail);
            }
        }

        procData.SetSkillInfo(spell.SkillInfo, spell.SkillLevel);

        return procData;
    }

    public static void ClearSkillData() {
        s_SkillDataMaps.Clear();
    }

    /// <summary>
    /// On a cache hit the same stored instance is returned, so a change a caller makes to it is
    /// seen by every later caller until ClearSkillData.
    /// </summary>
    public static SkillData ReadSkillData(string path)
    {
        if (s_SkillDataMaps.ContainsKey(path))
        {
            return s_SkillDataMaps[path];
        }

        var jsonAsset = ResourceMgr.GetRes<TextAsset>(path, true);
        // A missing asset is logged and returns null without being cached. Callers such as
        // AddAction2EffectMap check for null and skip the skill.
        if (null == jsonAsset)
        {
            Debug.LogError("Read skill data failed: " + path);
            return null;
        }

        var result = GameJson.ToObject<SkillData>(jsonAsset.text);
        // Path is stamped on the parsed object before caching, so cached entries always carry the
        // key they were stored under.
        result.Path = path;
        s_SkillDataMaps[path] = result;

        return result;
    }

    /// <summary>
    /// Only plain PVE counts (not replay or tower). Returns true as soon as the current round's ID
    /// equals a StageID in tbl_BattleCourse, and tbl_GameCourse is checked only if none matched
    /// there.
    /// </summary>
    public static bool IsCourseStage() {
        if (IsModePve) {
            var courses = GameDataBase.GetData<tbl_BattleCourse>();
            for (int i = 0; i < courses.Count; i++) {
                tbl_BattleCourse course = courses[i];
                if ((CampaignMain.m_CurWorldLevelRound.ID == course.StageID)) {
                    return true;
                }
            }

            var courses2 = GameDataBase.GetData<tbl_GameCourse>();
            for (int i = 0; i < courses2.Count; i++) {
                tbl_GameCourse course = courses2[i];
                if ((CampaignMain.m_CurWorldLevelRound.ID == course.StageID)) {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Names are gathered in a HashSet, so duplicates collapse and the returned list follows set
    /// enumeration order, not input order. A null list gives an empty list, and effect types not
    /// handled below contribute nothing.
    /// </summary>
    public static List<string> ConvEffectToName(List<tbl_EffectInfo> effectList) {
        var result = new HashSet<string>();
        if (effectList != null) {
            for (int i = 0; i < effectList.Count; i++) {
                tbl_EffectInfo effect = effectList[i];
                var effectTypeEnum = (EffectType)effect.EffectType;
                if (EffectType.EFFECT_TYPE_STATE == effectTypeEnum) {
                    // EffectParam[0] holds a bit position, not a flag value. For example 3 becomes
                    // (UnitSpecialStates)8, and its enum name is added.
                    UnitSpecialStates state =
                        (UnitSpecialStates)(1 << effect.EffectParam[0]);
                    result.Add(state.ToString());
                }
                else if (EffectType.EFFECT_TYPE_PROPERTY == effectTypeEnum) {
                    var objProp = (ObjectMods)effect.EffectParam[0];
                    int offset = effect.EffectParam[2];
                    // The sign of EffectParam[2] picks the suffix, and zero counts as an increase,
                    // so offset 0 yields "<mod>_INC".
                    if (offset >= 0) {
                        result.Add(objProp.ToString() + "_INC");
                    }
                    else {
                        result.Add(objProp.ToString() + "_DEC");
                    }
                }
                else if (EffectType.EFFECT_TYPE_GETSP == effectTypeEnum) {
                    int param = effect.EffectParam[0];
                    if (param >= 0) {
                        result.Add(effectTypeEnum.ToString() + "_INC");
                    }
                    else {
                        result.Add(effectTypeEnum.ToString() + "_DEC");
                    }
                }
                else if (EffectType.EFFECT_TYPE_IMMUNE == effectTypeEnum) {
                    int param = effect.EffectParam[0];
                    // Immunity is named only when EffectParam[0] equals 511 exactly; any other
                    // value adds nothing.
                    if (511 == param) {
                        result.Add(effectTypeEnum.ToString());
                    }
                }
                else if (207 <= (int)effectTypeEnum
                    && 300 > (int)effectTypeEnum)
                {
                    if (EffectType.EFFECT_TYPE_TRIGGER_SHOW_START == effectTypeEnum) {
                        result.Add("EFFECT_TYPE_TRIGGER_SHIELD");
                    }
                    else {
                        result.Add(effectTypeEnum.ToString());
                    }
                }
            }
        }
        return result.ToList();
    }

    /// <summary>
    /// Maps each buff to its EffectInfo and reuses ConvEffectToName. A null buff list yields an
    /// empty result.
    /// </summary>
    public static List<string> ConvBuffToName(List<BattleBuff> buffs) {
        var effectList = new List<tbl_EffectInfo>();
        if (buffs != null) {
            for (int i = 0; i < buffs.Count; i++) {
                effectList.Add(buffs[i].EffectInfo);
            }
        }

        return ConvEffectToName(effectList);
    }

    private static void AddEffect2EffectMap(
            HashSet<string> effectSet, string fileName) {
        effectSet.Add(fileName);
    }

    /// <summary>
    /// Works together with AddSkill2SkillMap as mutual recursion: trigger-type effects name another
    /// skill, which is then expanded in turn. TURN, DAMAGE, EP and HEAL read the skill ID from
    /// EffectParam[1], while SKILL and HP read it from EffectParam[0]. Other types and unknown
    /// effect IDs add nothing.
    /// </summary>
    private static void AddEffect2SkillMap(
            HashSet<int> skillSet, int effectID) {
        var info = GameData.FindEffectInfo(effectID);
        if (info != null) {
            if (EffectType.EFFECT_TYPE_TRIGGER_TURN == (EffectType)info.EffectType) {
                AddSkill2SkillMap(skillSet, info.EffectParam[1]);
            }
            else if (EffectType.EFFECT_TYPE_TRIGGER_DAMAGE == (EffectType)info.EffectType) {
                AddSkill2SkillMap(skillSet, info.EffectParam[1]);
            }
            else if (EffectType.EFFECT_TYPE_TRIGGER_SKILL == (EffectType)info.EffectType) {
                AddSkill2SkillMap(skillSet, info.EffectParam[0]);
            }
            else if (EffectType.EFFECT_TYPE_TRIGGER_EP == (EffectType)info.EffectType) {
                AddSkill2SkillMap(skillSet, info.EffectParam[1]);
            }
            else if (EffectType.EFFECT_TYPE_TRIGGER_HEAL == (EffectType)info.EffectType) {
                AddSkill2SkillMap(skillSet, info.EffectParam[1]);
            }
            else if (EffectType.EFFECT_TYPE_TRIGGER_HP == (EffectType)info.EffectType) {
                AddSkill2SkillMap(skillSet, info.EffectParam[0]);
            }
        }
    }

    /// <summary>
    /// The skill is added before its effects are visited, so a cycle stops at the Contains check.
    /// For example, if A triggers B and B triggers A, the set ends as {A, B}. An ID already in the
    /// set returns here without being expanded, and an ID with no skill info is never added.
    /// </summary>
    private static void AddSkill2SkillMap(HashSet<int> skillSet, int skillID) {
        if (skillSet.Contains(skillID)) {
            return;
        }

        var info = GameData.FindSkillInfo(skillID);
        if (info != null) {
            skillSet.Add(skillID);
            AddEffect2SkillMap(skillSet, info.EffectSelf);
            for (int i = 0; i < info.EffectTarget.Length; i++) {
                AddEffect2SkillMap(skillSet, info.EffectTarget[i]);
            }
        }
    }

    /// <summary>
    /// fileName carries a folder and an ID, so the JSON read is e.g. "Json/Skills/Attack/12". Only
    /// ObjectCreate actions matter here.
    /// </summary>
    private static void AddAction2EffectMap(HashSet<string> effectSet, string fileName) {
        string path = "Json/Skills/" + fileName;

        SkillData data = ReadSkillData(path);
        if (data != null) {
            for (int i = 0; i < data.ActionList.Count; i++) {
                if (ActionTypeEnum.ObjectCreate == data.ActionList[i].ActionType) {
                    ActionData_Create action = data.ActionList[i].CreateData;
                    // Object types 0 and 2 are recorded as effect prefab names. Every other create
                    // type is loaded right away as an AudioClip under Tools.m_SoundPrefabPath. The
                    // returned clip is not kept, so the call is made only for its loading.
                    if (0 == action.ObjectType || 2 == action.ObjectType) {
                        AddEffect2EffectMap(effectSet, action.ObjectName);
                    }
                    else {
                        ResourceMgr.GetRes<AudioClip>(
                            Tools.m_SoundPrefabPath + action.ObjectName, true
                        );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Expects at least four entries, mapped to the folders Run, Attack, Service and Run again,
    /// with -1 meaning none. For example {12, -1, 7, -1} reads "Json/Skills/Run/12" and
    /// "Json/Skills/Service/7".
    /// </summary>
    private static void AddActions2EffectMap(
            HashSet<string> effectSet, int[] skillAction) {
        if (skillAction == null) {
            return;
        }

        if (-1 != skillAction[0]) {
            AddAction2EffectMap(effectSet, "Run/" + skillAction[0]);
        }
        if (-1 != skillAction[1]) {
            AddAction2EffectMap(effectSet, "Attack/" + skillAction[1]);
        }
        if (-1 != skillAction[2]) {
            AddAction2EffectMap(effectSet, "Service/" + skillAction[2]);
        }
        if (-1 != skillAction[3]) {
            AddAction2EffectMap(effectSet, "Run/" + skillAction[3]);
        }
    }

    /// <summary>
    /// Reads only this skill's own action files. It does not follow trigger effects, since that
    /// expansion happens in the skill set before this is called.
    /// </summary>
    private static void AddSkill2EffectMap(HashSet<string> effectSet, int skillID) {
        if (-1 == skillID) {
            return;
        }

        var info = SkillWrapper.FindSkillInfo(skillID);
        if (null != info) {
            AddActions2EffectMap(effectSet, info.SkillAction);
        }
    }

    /// <summary>
    /// Only element 0 of each skill array is expanded, and a null array is skipped.
    /// </summary>
    private static void AddSkills2SkillMap(HashSet<int> skillSet, int[] skillIDs) {
        if (skillIDs != null) {
            AddSkill2SkillMap(skillSet, skillIDs[0]);
        }
    }

    /// <summary>
    /// Hero IDs 0 and -1 are treated as an empty slot. A null effectSet skips the combo-skill
    /// action scan, so no skill JSON is read and no sound is loaded by this part.
    /// </summary>
    private static void AddHero2SkillMap(
            HashSet<int> skillSet,
            HashSet<string> effectSet,
            int heroID) {
        if (0 == heroID || -1 == heroID) {
            return;
        }

        var info = HeroWrapper.FindHeroInfo(heroID);
        if (null == info) {
            return;
        }

        if (effectSet != null) {
            AddActions2EffectMap(effectSet, info.ComboSkill1);
            AddActions2EffectMap(effectSet, info.ComboSkill2);
            AddActions2EffectMap(effectSet, info.ComboSkill3);
            AddActions2EffectMap(effectSet, info.ComboSkill4);
            AddActions2EffectMap(effectSet, info.ComboSkill5);
        }

        AddSkill2SkillMap(skillSet, info.NAtk0);
        AddSkill2SkillMap(skillSet, info.NAtk1);
        AddSkill2SkillMap(skillSet, info.NAtk2);
        AddSkill2SkillMap(skillSet, info.LeaderAura);
        AddSkills2SkillMap(skillSet, info.Skill0);
        AddSkills2SkillMap(skillSet, info.Skill1);
        AddSkills2SkillMap(skillSet, info.Skill2);
        AddSkills2SkillMap(skillSet, info.Skill3);
        AddSkills2SkillMap(skillSet, info.Skill4);
        AddSkills2SkillMap(skillSet, info.Skill5);
        AddSkills2SkillMap(skillSet, info.Skill6);
        AddSkills2SkillMap(skillSet, info.Skill7);
        AddSkills2SkillMap(skillSet, info.SkillA0);
        AddSkills2SkillMap(skillSet, info.SkillA1);
        AddSkills2SkillMap(skillSet, info.SkillA2);
        AddSkills2SkillMap(skillSet, info.SkillB0);
        AddSkills2SkillMap(skillSet, info.SkillB1);
        AddSkills2SkillMap(skillSet, info.SkillB2);
    }

    /// <summary>
    /// Order matters: the skill set must be complete before its action files are scanned for effect
    /// names. The result holds bare effect names, which GetAllEffectsPath later prefixes.
    /// </summary>
    private static List<string> GetBattleEffectList(
            List<int> heroIDList, List<int> skillIDs = null) {
        var effectSet = new HashSet<string>();
        var skillSet = new HashSet<int>();

        if (skillIDs != null) {
            for (int i = 0; i < skillIDs.Count; i++) {
                // Caller-supplied IDs go straight into the set. Because AddSkill2SkillMap returns
                // early on IDs it already holds, these are not expanded through their trigger
                // effects, though their own action files are still scanned below.
                skillSet.Add(skillIDs[i]);
            }
        }

        if (heroIDList != null) {
            for (int i = 0; i < heroIDList.Count; i++) {
                AddHero2SkillMap(skillSet, effectSet, heroIDList[i]);
            }
        }

        // These skill IDs are expanded for every battle, whatever the heroes, through the same
        // trigger recursion.
        AddSkill2SkillMap(skillSet, 10000);
        AddSkill2SkillMap(skillSet, 9996);
        AddSkill2SkillMap(skillSet, 9999);
        AddSkill2SkillMap(skillSet, 9995);
        AddSkill2SkillMap(skillSet, 9994);
        AddSkill2SkillMap(skillSet, 70002);
        AddSkill2SkillMap(skillSet, 70004);
        AddSkill2SkillMap(skillSet, 9993);
        AddSkill2SkillMap(skillSet, 9992);
        AddSkill2SkillMap(skillSet, 60027);
        AddSkill2SkillMap(skillSet, 60028);
        AddSkill2SkillMap(skillSet, 60029);
        AddSkill2SkillMap(skillSet, 60030);
        // Two further skills are included only when StageWrapper.IsPlayerPowerUp() is false.
        if (!StageWrapper.IsPlayerPowerUp()) {
            AddSkill2SkillMap(skillSet, 20060);
            AddSkill2SkillMap(skillSet, 20076);
        }

        // Battle_Manager.FollowUpSkills is copied to a list first, and each entry is expanded like
        // any other skill.
        var followUpSkills = Battle_Manager.FollowUpSkills.ToList();
        for (int i = 0; i < followUpSkills.Count; i++) {
            AddSkill2SkillMap(skillSet, followUpSkills[i]);
        }

        // The set is copied before iterating, and this loop only reads skill files while filling
        // effectSet.
        var skills = skillSet.ToList();
        for (int i = 0; i < skills.Count; i++) {
            AddSkill2EffectMap(effectSet, skills[i]);
        }

        // Fixed effect names that are added for every battle.
        AddEffect2EffectMap(effectSet, "Soul");
        AddEffect2EffectMap(effectSet, "effect_uiskill_1");
        AddEffect2EffectMap(effectSet, "effect_toudingjiantou_1");
        AddEffect2EffectMap(effectSet, "effect_swmjtsuduxian");
        AddEffect2EffectMap(effectSet, "effect_bianshen_nv_dimian_2");
        AddEffect2EffectMap(effectSet, "effect_bianshen_nan_dimian_2");

        var abnormalStates = GameDataBase.GetData<tbl_AbnormalStateInfo>();
        for (int i = 0; i < abnormalStates.Count; i++) {
            // Compares against the literal string "null", not a null reference; an entry holding
            // that text is skipped.
            if ("null" != abnormalStates[i].StateEffect[0]) {
                AddEffect2EffectMap(effectSet, abnormalStates[i].StateEffect[0]);
            }
        }

        return effectSet.ToList();
    }

    /// <summary>
    /// Returns EffectParam[0] from every SUMMONS effect reachable from the heroes' skills. Only
    /// effects directly on those skills are checked here, so a recall effect on a skill that is
    /// itself the result of a trigger is not found through that trigger. Duplicates are possible
    /// when different effects name the same hero.
    /// </summary>
    public static List<int> GetRecallHeroIDs(List<int> heroIDs) {
        var skillSet = new HashSet<int>();
        var effectSet = new HashSet<int>();

        var result = new List<int>();
        for (int i = 0; i < heroIDs.Count; i++) {
            // Passing null as the effect set limits this to the skill set. That set still includes
            // skills reached through trigger effects, since AddSkill2SkillMap follows them.
            AddHero2SkillMap(skillSet, null, heroIDs[i]);
        }

        var skills = skillSet.ToList();
        for (int i = 0; i < skills.Count; i++) {
            // Collects each skill's self effect and target effects into a set, so an effect shared
            // by several skills is checked once.
            var skillInfo = GameData.FindSkillInfo(skills[i]);
            if (null != skillInfo) {
                effectSet.Add(skillInfo.EffectSelf);
                for (int j = 0; j < skillInfo.EffectTarget.Length; j++) {
                    effectSet.Add(skillInfo.EffectTarget[j]);
                }
            }
        }

        var effects = effectSet.ToList();
        for (int i = 0; i < effects.Count; i++) {
            var effectInfo = GameData.FindEffectInfo(effects[i]);
            if (effectInfo != null
                && (int)EffectType.EFFECT_TYPE_SUMMONS == effectInfo.EffectType)
            {
                result.Add(effectInfo.EffectParam[0]);
            }
        }

        return result;
    }

    /// <summary>
    /// Loads each name under "Prefabs/Effects/Battle/" and logs any that fail. The loaded objects
    /// are not returned.
    /// </summary>
    private static void LoadEffectList(List<string> effectList) {
        for (int i = 0; i < effectList.Count; i++) {
            string path = "Prefabs/Effects/Battle/" + effectList[i];
            var resGameObject = ResourceMgr.GetRes<GameObject>(path, true);
            if (null == resGameObject) {
                Debug.LogError("Load effect error: " + path);
            }
        }
    }

    /// <summary>
    /// Builds the same effect list as a preload would use and only prefixes it with the battle
    /// effect folder; nothing is loaded here.
    /// </summary>
    public static List<string> GetAllEffectsPath(
            List<int> heroIDList, List<int> skillIDs = null) {
        var allEffectList = GetBattleEffectList(heroIDList, skillIDs);
        var loadList = new List<string>();
        for (int i = 0; i < allEffectList.Count; i++) {
            string path = "Prefabs/Effects/Battle/" + allEffectList[i];
            loadList.Add(path);
        }

        return loadList;
    }

    /// <summary>
    /// Scans only the listed skills' own action files, with no trigger expansion, and loads the
    /// resulting effect prefabs immediately.
    /// </summary>
    public static void LoadSkillEffects(List<int> skillIDList) {
        var effectSet = new HashSet<string>();

        for (int i = 0; i < skillIDList.Count; i++) {
            AddSkill2EffectMap(effectSet, skillIDList[i]);
        }

        LoadEffectList(effectSet.ToList());
    }

    /// <summary>
    /// Loads each name under "Prefabs/UI/" as a plain UnityEngine.Object and logs any failures.
    /// </summary>
    private static void LoadUIList(List<string> uiList) {
        for (int i = 0; i < uiList.Count; i++) {
            string path = "Prefabs/UI/" + uiList[i];
            var resGameObject = ResourceMgr.GetRes<UnityEngine.Object>(path, true);
            if (null == resGameObject) {
                Debug.LogError("Load ui error: " + path);
            }
        }
    }

    /// <summary>
    /// Concatenates the resource names each battle UI class reports. Duplicates across classes are
    /// kept, and no folder prefix is added.
    /// </summary>
    public static List<string> GetAllUIsPath() {
        var uiList = new List<string>();
        uiList.AddRange(UI_BattleLabelAnim.GetResName());
        uiList.AddRange(UI_BattleDialog.GetResName());
        uiList.AddRange(UI_BattleChase.GetResName());
        uiList.AddRange(UI_BattleItem.GetResName());
        uiList.AddRange(UI_BattleComboSkillItem.GetResName());
        uiList.AddRange(UI_BattlePetAnim.GetResName());
        uiList.AddRange(UI_BattleComboNum.GetResName());
        uiList.AddRange(BattleUI_FloatLabelMgr.GetResName());
        uiList.AddRange(BattleUI_HeroInfoBarMgr.GetResName());
        return uiList;
    }

    /// <summary>
    /// A fixed list of full resource paths, and one entry is a sound effect rather than a scene
    /// prefab.
    /// </summary>
    public static List<string> GetAllSceneObjPath() {
        var resList = new List<string>();
        resList.Add("Prefabs/Scenes/Battle/GroundPoints");
        resList.Add("Prefabs/Scenes/Battle/GroundPoints_0");
        resList.Add("Prefabs/Scenes/Battle/GroundPoints_World");
        resList.Add("Prefabs/Scenes/Battle/gold01");			//奖励金币
        resList.Add("Prefabs/Scenes/Battle/baoshi");				//奖励宝石
        resList.Add("Prefabs/Scenes/Battle/BOX");					//奖励宝箱
        resList.Add("Prefabs/Sounds/SE/battlebridge");

        return resList;
    }

    public static List<string> GetAllCharactersPath(List<int> heroIDs) {
        return ModelHelper.GetPrefabPathList(heroIDs);
    }

    /// <summary>
    /// Exact, case-sensitive comparison against a fixed set of animation names.
    /// </summary>
    public static bool IsDefeatedAnim(string animName) {
        if (animName == "die"
            || animName == "fukong"
            || animName == "jidao"
            || animName == "be_fly_end"
            || animName == "be_glide_end3") {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True for own-side slots below 6, or for any slot in PVE, PVE replay or tower, and only when
    /// auto battle is off.
    /// </summary>
    public static bool IsSuperSkillPlay(int heroIndex) {
        return (IsModePveAll || heroIndex < 6) && !Battle_Manager.IsAutoBattle;
    }

    /// <summary>
    /// Uses the same side rule but depends on the display manager's auto-camera state and is false
    /// in boss mode.
    /// </summary>
    public static bool IsSuperSkillPlayAutoCamera(int heroIndex) {
        return (IsModePveAll || heroIndex < 6)
               && !Battle_Manager.DispManager.IsAutoCamera()
               && !IsModeBoss;
    }

    /// <summary>
    /// Same condition as IsSuperSkillPlay.
    /// </summary>
    public static bool IsSkillPowerCamera(int heroIndex) {
        return (IsModePveAll || heroIndex < 6) && !Battle_Manager.IsAutoBattle;
    }

    /// <summary>
    /// Each mode property reads CampaignMain.m_CampaignType on every access. This one also counts
    /// plunder replay and simulate battles.
    /// </summary>
    public static bool IsModePlunderAll {
        get {
            return CampaignType.CAMPAIGN_TYPE_PLUNDER == CampaignMain.m_CampaignType
                   || CampaignType.CAMPAIGN_TYPE_PLUNDER_REPLAY == CampaignMain.m_CampaignType
                   || CampaignType.CAMPAIGN_TYPE_SIMULATE == CampaignMain.m_CampaignType;
        }
    }

    public static bool IsModePlunder {
        get {
            return CampaignType.CAMPAIGN_TYPE_PLUNDER == CampaignMain.m_CampaignType;
        }
    }

    public static bool IsModeMercenary {
        get {
            return CampaignType.CAMPAIGN_TYPE_MERCENARY == CampaignMain.m_CampaignType;
        }
    }

    public static bool IsModeSimulate {
        get {
            return CampaignType.CAMPAIGN_TYPE_SIMULATE == CampaignMain.m_CampaignType;
        }
    }

    public static bool IsModePlunderReplay {
        get {
            return CampaignType.CAMPAIGN_TYPE_PLUNDER_REPLAY == CampaignMain.m_CampaignType;
        }
    }

    public static bool IsModePve {
        get {
            return CampaignType.CAMPAIGN_TYPE_PVE == CampaignMain.m_CampaignType;
        }
    }

    public static bool IsModePveReplay {
        get {
            return CampaignType.CAMPAIGN_TYPE_PVE_REPLAY == CampaignMain.m_CampaignType;
        }
    }

    /// <summary>
    /// Wider than IsModePve: includes PVE replay and tower battles.
    /// </summary>
    public static bool IsModePveAll {
        get {
            return CampaignType.CAMPAIGN_TYPE_PVE == CampaignMain.m_CampaignType
                   || CampaignType.CAMPAIGN_TYPE_PVE_REPLAY == CampaignMain.m_CampaignType
                   || CampaignType.CAMPAIGN_TYPE_TOWER == CampaignMain.m_CampaignType;
        }
    }

    /// <summary>
    /// Counts both PVP and realtime campaign types.
    /// </summary>
    public static bool IsModePvp {
        get {
            return CampaignType.CAMPAIGN_TYPE_PVP == CampaignMain.m_CampaignType
                   || CampaignType.CAMPAIGN_TYPE_REALTIME == CampaignMain.m_CampaignType;
        }
    }

    public static bool IsModeTower {
        get {
            return CampaignType.CAMPAIGN_TYPE_TOWER == CampaignMain.m_CampaignType;
        }
    }

    public static bool IsModeWorldBoss {
        get {
            return CampaignType.CAMPAIGN_TYPE_WORLDBOSS == CampaignMain.m_CampaignType;
        }
    }

    public static bool IsModeGuildBattle {
        get {
            return CampaignType.CAMPAIGN_TYPE_GUILD == CampaignMain.m_CampaignType;
        }
    }

    public static bool IsModeExpedition {
        get {
            return CampaignType.CAMPAIGN_TYPE_EXPEDITION == CampaignMain.m_CampaignType;
        }
    }

    /// <summary>
    /// In the first battle this is forced true on round 2 when the display manager exists.
    /// Otherwise it requires the loaded scene "LV_Battle" together with a stage battle scene named
    /// "LV_Battle_boss".
    /// </summary>
    public static bool IsModeBoss {
        get {
            // 新手引导
            if (IsFirstBattle
                && Battle_Manager.DispManager != null
                && 2 == Battle_Manager.DispManager.CurRound) {
                return true;
            }

            return SceneMgr.LoadedSceneName.Equals("LV_Battle")
                   && "LV_Battle_boss" == StageWrapper.BattleSceneName;
        }
    }

    /// <summary>
    /// A number below 12 is a position in m_HeroDetails, not a slot, and is mapped to that entry's
    /// hero; a position past the list gives null. For example number 1 with details for slots [4,
    /// 9] returns the hero at slot 9. Numbers from 12 up are resolved by
    /// detailData.GetDynamicObject.
    /// </summary>
    public static Transform CalcOriginTransform(
            Skill_DetailData detailData, int number) {
        Transform result = null;
        if (number < 12) {
            if (number < detailData.m_HeroDetails.Count) {
                result = Battle_Manager.ObjectManager.GetHero(
                    detailData.m_HeroDetails[number].heroIndex
                );
            }
        }
        else {
            result = detailData.GetDynamicObject(number);
        }

        return result;
    }

    /// <summary>
    /// Same number split as CalcOriginTransform, but for heroes it asks for a named point, with
    /// type cast to PositionTypeEnum and index passed through.
    /// </summary>
    public static Transform CalcTargetTransform(
            Skill_DetailData detailData, int number, int type, int index) {
        Transform result = null;
        if (number < 12) {
            if (number < detailData.m_HeroDetails.Count) {
                result = Battle_Manager.ObjectManager.GetHeroPoint(
                    detailData.m_HeroDetails[number].heroIndex,
                    (Battle_ObjectMgr.PositionTypeEnum)type, index
                );
            }
        }
        else {
            result = detailData.GetDynamicObject(number);
        }

        return result;
    }

    /// <summary>
    /// Uses exact equality, so a HitState that combines a resist value with any other bit returns
    /// false.
    /// </summary>
    public static bool IsSkillHitTypeBuffResist(SkillHitType hitType) {
        return (SkillHitType.HIT_BUFFRESIST == hitType
                || SkillHitType.HIT_BUFFRESIST_BLOOD == hitType
                || SkillHitType.HIT_BUFFRESIST_BLIND == hitType
                || SkillHitType.HIT_BUFFRESIST_CHAOS == hitType
                || SkillHitType.HIT_BUFFRESIST_FIRE == hitType
                || SkillHitType.HIT_BUFFRESIST_SLEEP == hitType
                || SkillHitType.HIT_BUFFRESIST_FROZEN == hitType
                || SkillHitType.HIT_BUFFRESIST_SILENCE == hitType
                || SkillHitType.HIT_BUFFRESIST_POISON == hitType
                || SkillHitType.HIT_BUFFRESIST_BURST == hitType
                || SkillHitType.HIT_BUFFRESIST_TAUNT == hitType);
    }

    /// <summary>
    /// False while not logged in. After login it stays true until the newcomer battle-end flag is
    /// set.
    /// </summary>
    public static bool IsFirstBattle {
        get {
            if (!PlayerData.IsLogined) {
                return false;
            }

            return !PlayerData.GetFlagValue((int)FlagData.FLAG_REC_NEWER_IN_BATTLE_END);
        }
    }

    /// <summary>
    /// Each skill-type check compares SkillType with a fixed code, and the looked-up info is read
    /// without a null check, so skillID must resolve to existing skill info.
    /// </summary>
    public static bool IsNormalSkill(int skillID) {
        var skillInfo = GameData.FindSkillInfo(skillID);
        return 0 == skillInfo.SkillType;
    }

    public static bool IsSuperSkill(int skillID) {
        var skillInfo = GameData.FindSkillInfo(skillID);
        return 2 == skillInfo.SkillType;
    }

    public static bool IsFightBackSkill(int skillID) {
        var skillInfo = GameData.FindSkillInfo(skillID);
        return 5 == skillInfo.SkillType;
    }

    public static bool IsFollowUpSkill(int skillID) {
        var skillInfo = GameData.FindSkillInfo(skillID);
        return 6 == skillInfo.SkillType;
    }

    public static bool IsBurstSkill(int skillID) {
        var skillInfo = GameData.FindSkillInfo(skillID);
        return 7 == skillInfo.SkillType;
    }
}
