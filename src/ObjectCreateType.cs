/// <summary>
/// Two enums with explicit values: three binding modes and three created-object kinds.
/// </summary>
public enum ObjectBindType
{
    NotBind = 0,
    NotBindButMirror = 1,
    Bind = 2,
}

public enum ObjectCreateType
{
    Effect = 0,
    Sound = 1,
    GlobalPlane = 2,
}
