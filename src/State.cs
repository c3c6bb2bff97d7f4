// Battle special states as bit masks for BattleObject.HasState (Chaos picks random targets,
// Transformation draws every hit on its side).
public enum State : uint
{
	Chaos = 8,
	Transformation = 1024,
}
