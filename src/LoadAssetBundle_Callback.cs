/// <summary>
/// Two callback delegates: one takes no arguments, the other is generic over a single value.
/// </summary>
public delegate void LoadAssetBundle_Callback();
public delegate void LoadAssetBundle_Callback<T>(T ui);
