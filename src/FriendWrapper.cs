using System.Collections.Generic;

/// <summary>
/// 探索派遣/好友界面对应的数据包装器
/// </summary>
public class FriendWrapper
{
	/// <summary>
	/// 主力武将ID列表
	/// </summary>
	public static List<int> GetFriendHeroList()
	{
		// Builds a new single-entry list on every call, so callers may modify it freely.
		return new List<int>{10002};
	}
}
