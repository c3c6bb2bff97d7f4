// Unity render layers of the formation models (UICommon.SetLayerWithChild, camera culling masks): the first free
// layers after the built-in 0-7 and the interface's (UICommon.UILayerName, 8-16), in order of first use.
public static class RenderLayer
{
	public const int UI_ObjEffect = 17;
	public const int UI_Obj = 18;
	public const int UI_Effect = 19;
	public const int ShaderMask = 20;
}
