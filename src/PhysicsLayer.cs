// Unity's built-in UI layer.
public enum PhysicsLayer
{
	UI = 5,
}
