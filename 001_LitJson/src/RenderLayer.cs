// Unity render layers of the formation models (UICommon.SetLayerWithChild, camera culling masks): the first free
// layers after the built-in 0-7, in order of first use.
public static class RenderLayer
{
	public const int UI_ObjEffect = 8;
	public const int UI_Obj = 9;
	public const int UI_Effect = 10;
	public const int ShaderMask = 11;
}
