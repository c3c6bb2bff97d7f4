// Attach point index on a hero model or on the battle ground (Battle_ObjectMgr.GetHeroPoint/GetGroundPoint); numbered in order of first use.
public enum EffectPointEnum
{
	Top = 0,
	Center,
	Seim,
	Bottom,
	TargetTeam,
}
