// Friend application state of PlayerData.ApplyFriendState; 0 for none.
public enum FriendApplyType
{
	NewFriendApply = 1,
}
