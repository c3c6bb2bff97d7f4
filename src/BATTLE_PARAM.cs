// Battle slots per side: 0-5 are the player's, 6-11 the enemy's.
public enum BATTLE_PARAM
{
	BATTLE_POS_MAX = 6,
}
