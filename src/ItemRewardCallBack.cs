/// <summary>
/// Delegate with no parameters and no return value; callers supply any matching method.
/// </summary>
public delegate void ItemRewardCallBack();
