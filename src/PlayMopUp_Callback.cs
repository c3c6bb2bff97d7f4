/// <summary>
/// Parameterless delegate with no return value, for any matching handler method.
/// </summary>
public delegate void PlayMopUp_Callback();
