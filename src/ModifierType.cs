/// <summary>
/// Twelve modifier kinds numbered 0 to 11; MODIFIER_TYPE_END at 12 equals their count.
/// </summary>
public enum ModifierType
{
    BASE_VALUE = 0,
    EQUIP_VALUE = 1,
    EQUIP_PCT = 2,
    TAG_VALUE = 3,
    COMBINE_PCT = 4,
    PET_VALUE = 5,
    SKILL_VALUE = 6,
    SKILL_PCT = 7,
    STAR_VALUE = 8,
    BADGE_VALUE = 9,
    BADGE_PCT = 10,
    ROBOT_PCT = 11,
    MODIFIER_TYPE_END = 12,
}
