using System.Collections.Generic;

// One of the player's own heroes in the commission hero list.
public class EntrustHero
{
	public NTM_Hero m_Hero;
	public int m_Class;
	public List<int> m_ExReward;
	public int m_State;
	public int m_IsChoice;
	public int m_Combat;
	public string m_Name;
	public int m_prior;
}
