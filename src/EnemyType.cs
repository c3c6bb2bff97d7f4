// Id band of a creature (CreatureID / 10000), 3 as BattleCreature.IsBoss says.
public enum EnemyType
{
	BOSS = 3,
}
