// State indexes of BattleObject.AddState (0-15, bit n of the state mask), the bit positions of UnitSpecialStates.
public enum ObjectStates
{
	OBJECT_STATE_HITUP = 2,
	OBJECT_STATE_TAUNT = 10,
	OBJECT_STATE_REDUCEDAMAGE = 11,
	OBJECT_STATE_NONDEAD = 12,
}
