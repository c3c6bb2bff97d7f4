using UnityEngine;

// Changes a UISprite's height from its height at Start to the given height. Below minHeight the
// sprite is hidden, as a bar too short for its borders.
public class ActionSprHeightChange : ActionInterval
{
	private UISprite m_Sprite;
	private float m_Start;
	private float m_End;
	private float m_Min;

	public ActionSprHeightChange(float duration, float height, float minHeight)
		: base(duration)
	{
		m_End = height;
		m_Min = minHeight;
	}

	public override void Start()
	{
		base.Start();
		m_Sprite = transform.GetComponent<UISprite>();
		m_Start = m_Sprite.height;
	}

	public override void Update(float ratio)
	{
		float height = Mathf.Lerp(m_Start, m_End, ratio);
		m_Sprite.enabled = height >= m_Min;
		m_Sprite.height = (int)height;
	}
}
