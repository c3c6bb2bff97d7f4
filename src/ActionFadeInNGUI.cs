using UnityEngine;

// Fades the alpha of the object's NGUI widget (or else its panel) from the start alpha to the end
// alpha; a negative start alpha means the alpha it has at Start.
public class ActionFadeInNGUI : ActionInterval
{
	private UIWidget m_Widget;
	private UIPanel m_Panel;
	private float m_From;
	private float m_To;
	private float m_Start;

	public ActionFadeInNGUI(float duration, float alpha = 1, float startAlpha = -1)
		: base(duration)
	{
		m_To = alpha;
		m_From = startAlpha;
	}

	public override void Start()
	{
		base.Start();
		m_Widget = transform.GetComponent<UIWidget>();
		m_Panel = m_Widget == null ? transform.GetComponent<UIPanel>() : null;
		m_Start = m_From >= 0 ? m_From : m_Widget != null ? m_Widget.alpha : m_Panel != null ? m_Panel.alpha : 1;
	}

	public override void Update(float ratio)
	{
		float alpha = Mathf.Lerp(m_Start, m_To, ratio);
		if (m_Widget != null)
			m_Widget.alpha = alpha;
		else if (m_Panel != null)
			m_Panel.alpha = alpha;
	}
}
