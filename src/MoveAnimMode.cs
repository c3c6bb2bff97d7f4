/// <summary>
/// Five movement modes with explicit values from 0 to 4.
/// </summary>
public enum MoveAnimMode
{
    DieMove = 0,
    SkillMove = 1,
    Attack = 2,
    Boss = 3,
    HeroInEffect = 4,
}
