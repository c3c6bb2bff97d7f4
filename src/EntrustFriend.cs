using System.Collections.Generic;

// A guild member's lent leader in the commission hero list.
public class EntrustFriend
{
	public PELVATIA_FriendInfo m_Friend;
	public int m_Class;
	public List<int> m_ExReward;
	public int m_State;
	public int m_IsChoice;
}
