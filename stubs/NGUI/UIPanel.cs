// Replacement for the NGUI interface kit: UIPanel (draw order, alpha and clip region of the widgets under it) and
// the UIDrawCall clipping modes. Nothing is drawn or clipped; the values are held.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None, SoftClip }
}

public class UIPanel : UIRect
{
	float m_Alpha = 1f;
	public int depth;
	public UIDrawCall.Clipping clipping;
	public Vector2 clipOffset;
	public Vector4 baseClipRegion;
	public Vector2 clipSoftness = new Vector2(4f, 4f);

	public override float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
	public Vector4 clipRange { get { return baseClipRegion; } set { baseClipRegion = value; } }
	public float height { get { return GetViewSize().y; } }

	// The clip region's size, or the screen's when the panel does not clip.
	public Vector2 GetViewSize()
	{
		return clipping != UIDrawCall.Clipping.None ? new Vector2(baseClipRegion.z, baseClipRegion.w) : new Vector2(Screen.width, Screen.height);
	}
}
