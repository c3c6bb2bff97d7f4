/// <summary>
/// NPC kinds with explicit values 0 through 15, plus None set to -1.
/// </summary>
public enum NpcTypeEnum
{
    None = -1,
    Dialogue = 0,
    Equip = 1,
    Pub = 2,
    Shop = 3,
    Combo = 4,
    Badge = 5,
    Pet = 6,
    ArenaShop = 7,
    LimitShop = 8,
    Hook = 9,
    Hire = 10,
    Guild = 11,
    BoxShop = 12,
    HeroCollect = 13,
    GuildShop = 14,
    GuildSkill = 15,
}
