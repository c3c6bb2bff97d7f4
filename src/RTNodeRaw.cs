using UnityEngine;

// One text or sprite piece of RTDataRaw.
public class RTNodeRaw
{
	public string type;
	public float scale = 1;
	public string text;
	public Font trueTypeFont;
	public int fontSize;
	public Color color = Color.white;
	public UIAtlas atlas;
	public string spriteName;
	public int depth;
	public Vector2 effectDistance;
	public UILabel.Effect effectStyle;
}
