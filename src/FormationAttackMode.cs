// Values of UI_Formation_AttackRobGold.s_AttackMode: 0 attack, 1 simulated attack, as the callers set them.
public enum FormationAttackMode
{
	FormationOfAttack = 0,
	FormationOfSimulate = 1,
}
