// Replacement for the NGUI interface kit: UILabel, a text widget, and NGUIText.Alignment. Nothing is drawn: the text
// and style are held, and the printed size is worked out with a fixed advance per character (half the font size for
// a narrow character, the whole for a wide one); colour codes such as [ff0000] and [-] print nothing.
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public static class NGUIText
{
	public enum Alignment { Left, Center, Right }
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public enum Effect { None, Shadow, Outline }

	string m_Text = "";
	int m_FontSize = 16;
	Overflow m_Overflow = Overflow.ShrinkContent;
	public NGUIText.Alignment alignment = NGUIText.Alignment.Left;
	public Font trueTypeFont;
	public UIFont bitmapFont;
	public FontStyle fontStyle;
	public Effect effectStyle;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = Vector2.one;
	public bool applyGradient;
	public Color gradientTop = Color.white;
	public Color gradientBottom = Color.white;

	public string text { get { return m_Text; } set { m_Text = value ?? ""; Process(); } }
	public int fontSize { get { return m_FontSize; } set { m_FontSize = value; Process(); } }
	public Overflow overflowMethod { get { return m_Overflow; } set { m_Overflow = value; Process(); } }
	public override int width { get { return m_Width; } set { m_Width = value; Process(); } }

	// Resizes the label to its text as the overflow method asks.
	void Process()
	{
		if (m_Overflow != Overflow.ResizeFreely && m_Overflow != Overflow.ResizeHeight) return;
		string[] lines = Regex.Replace(m_Text, @"\[(-|/?[bisu]|[0-9a-fA-F]{6}|[0-9a-fA-F]{8})\]", "").Split('\n');
		float widest = 0f;
		int rows = 0;
		foreach (string line in lines)
		{
			float w = 0f;
			foreach (char c in line) w += c < 128 ? m_FontSize * 0.5f : m_FontSize;
			widest = Math.Max(widest, w);
			rows += m_Overflow == Overflow.ResizeHeight && m_Width > 0 ? Math.Max(1, (int)Math.Ceiling(w / m_Width)) : 1;
		}
		if (m_Overflow == Overflow.ResizeFreely) m_Width = Math.Max(2, (int)Math.Ceiling(widest));
		m_Height = Math.Max(2, rows * m_FontSize);
	}
}
