/// <summary>
/// Parameterless void delegate; its handlers take no arguments and return nothing.
/// </summary>
public delegate void Shop_CallBack();
