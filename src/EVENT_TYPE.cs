// Trigger bits that BattleBuff passes to BattleObject.HandleTrigger, taken from TriggerType.
public enum EVENT_TYPE
{
	ADD_STATE = (int)TriggerType.TRIGGER_TYPE_STATEADD,
	ADD_CHANGESTATE = (int)TriggerType.TRIGGER_TYPE_ABNORMALSTATE,
	ON_BEHURTED_LAST = (int)TriggerType.TRIGGER_TYPE_HURT,
	ON_HP_CHANGED = (int)TriggerType.TRIGGER_TYPE_AFTERHURT,
	ON_KILL = (int)TriggerType.TRIGGER_TYPE_KILL,
	ON_TEAMMATE_DEAD = (int)TriggerType.TRIGGER_TYPE_OBJDEAD,
}
