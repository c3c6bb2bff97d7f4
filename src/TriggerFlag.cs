// Trigger bits that BattleSpell passes to BattleObject.HandleTrigger; they are tested against the buffs'
// TriggerCondition mask, so they take the TriggerType bits where the meaning is the same and the next free bits
// otherwise.
public static class TriggerFlag
{
	public const uint TRIGGER_FIELD_CRITSKILL = 0x00100000;
	public const uint TRIGGER_FIELD_KILL = (uint)TriggerType.TRIGGER_TYPE_KILL;
	public const uint TRIGGER_FIELD_DODGE = (uint)TriggerType.TRIGGER_TYPE_MISS;
	public const uint TRIGGER_FIELD_HIT = (uint)TriggerType.TRIGGER_TYPE_HIT;
	public const uint TRIGGER_FIELD_CRITICAL = (uint)TriggerType.TRIGGER_TYPE_CRITICAL;
	public const uint TRIGGER_FIELD_BACK = (uint)TriggerType.TRIGGER_TYPE_FIGHTBACK;
	public const uint TRIGGER_FIELD_GETATTACK = 0x00200000;
	public const uint TRIGGER_FIELD_PROTECT = (uint)TriggerType.TRIGGER_TYPE_NEIGHBOR;
	public const uint TRIGGER_FIELD_COVER = 0x00400000;
	public const uint TRIGGER_FIELD_SPCAGETTACK = 0x00800000;
	public const uint TRIGGER_FIELD_BUFF = (uint)TriggerType.TRIGGER_TYPE_FOLLOWUP;
	public const uint TRIGGER_FIELD_PHYATTACKDAMAGE = 0x01000000;
	public const uint TRIGGER_FIELD_DEFENSE = 0x02000000;
	public const uint TRIGGER_FIELD_BEATTACKED = (uint)TriggerType.TRIGGER_TYPE_HURT;
	public const uint TRIGGER_FIELD_ONDAMAGE = (uint)TriggerType.TRIGGER_TYPE_AFTERHURT;
	public const uint TRIGGER_FIELD_DIE = (uint)TriggerType.TRIGGER_TYPE_OBJDEAD;
}
