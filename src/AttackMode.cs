// Value of the formation attack mode for a mercenary battle (the battle type it starts).
public static class AttackMode
{
	public const int Mercenery = (int)BattleType.BATTLE_TYPE_MERCENARY;
}
