// tbl_SkillInfo.Interrupt: 1 when the skill can be interrupted.
public enum InterruptEnum
{
	Interrupt = 1,
}
