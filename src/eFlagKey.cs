// Keys of the flag-by-key store (PlayerData.GetFlagByKeyAndId), after the highest fixed key in use (128).
public enum eFlagKey
{
	InviteKKFriendReward = 129,
}
