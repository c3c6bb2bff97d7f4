/// <summary>
/// Declares a callback delegate that takes no arguments and returns no value.
/// </summary>
public delegate void UserTreatyCallback();
