using UnityEngine;

// Changes a UISprite's width from its width at Start to the given width. Below minWidth the sprite
// is hidden, as a bar too short for its borders.
public class ActionSprWidthChange : ActionInterval
{
	private UISprite m_Sprite;
	private float m_Start;
	private float m_End;
	private float m_Min;

	public ActionSprWidthChange(float duration, float width, float minWidth = 0)
		: base(duration)
	{
		m_End = width;
		m_Min = minWidth;
	}

	public override void Start()
	{
		base.Start();
		m_Sprite = transform.GetComponent<UISprite>();
		m_Start = m_Sprite.width;
	}

	public override void Update(float ratio)
	{
		float width = Mathf.Lerp(m_Start, m_End, ratio);
		m_Sprite.enabled = width >= m_Min;
		m_Sprite.width = (int)width;
	}
}
