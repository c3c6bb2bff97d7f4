/// <summary>
/// Parameterless void delegate; its handlers receive no arguments and return nothing.
/// </summary>
public delegate void UIAnimCompleteCallback();
