// Replacement for the NGUI interface kit: UIRect and UIWidget, the base of the drawn elements (size, pivot, depth,
// colour). Nothing is drawn; the values are held.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	protected int m_Width = 100;
	protected int m_Height = 100;
	public int depth;
	public Pivot pivot = Pivot.Center;
	public Color color = Color.white;

	public override float alpha { get { return color.a; } set { color.a = value; } }
	public virtual int width { get { return m_Width; } set { m_Width = value; } }
	public virtual int height { get { return m_Height; } set { m_Height = value; } }
	public int minHeight { get { return 2; } }
	public Vector2 localSize { get { return new Vector2(width, height); } }

	public void SetDimensions(int w, int h) { width = w; height = h; }

	// The widget's rectangle in its own coordinates (x, y bottom-left; z, w top-right), placed by the pivot.
	public Vector4 drawingDimensions
	{
		get
		{
			int i = (int)pivot;
			float x0 = -(i % 3) * 0.5f * width, y0 = -(1f - i / 3 * 0.5f) * height;
			return new Vector4(x0, y0, x0 + width, y0 + height);
		}
	}
}
