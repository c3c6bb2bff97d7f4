/// <summary>
/// Parameterless delegate with no return value, for any matching method.
/// </summary>
public delegate void UpdateAssetBundle_Callback();
