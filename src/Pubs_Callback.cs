/// <summary>
/// Parameterless void delegate that any matching method can be assigned to.
/// </summary>
public delegate void Pubs_Callback();
