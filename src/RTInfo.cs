// Placement of a rich text block: anchor point, pivot and the row width before wrapping.
public class RTInfo
{
	public float x;
	public float y;
	public float w = 100000;
	public UIWidget.Pivot pivot = UIWidget.Pivot.Center;
}
