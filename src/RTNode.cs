// One text or sprite piece of RTData ("sprite" type uses atlas and sprName).
public class RTNode
{
	public string type;
	public float scale = 1;
	public string text;
	public string fontName;
	public int fontSize;
	public string color;
	public string atlas;
	public string sprName;
}
