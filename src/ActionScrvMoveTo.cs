using UnityEngine;

// Scrolls a UIScrollView to a clip offset. basePos is the scroll view's local position at clip
// offset zero; the view moves through UIScrollView.MoveRelative, which shifts the clip with it.
public class ActionScrvMoveTo : ActionInterval
{
	protected UIScrollView m_ScrollView;
	protected Vector3 m_Start;
	protected Vector3 m_End;

	public ActionScrvMoveTo(float duration, Vector3 basePos, Vector2 clipOffset)
		: base(duration)
	{
		m_End = basePos - (Vector3)clipOffset;
	}

	public override void Start()
	{
		base.Start();
		m_ScrollView = transform.GetComponent<UIScrollView>();
		m_Start = transform.localPosition;
	}

	public override void Update(float ratio)
	{
		m_ScrollView.MoveRelative(Vector3.Lerp(m_Start, m_End, ratio) - transform.localPosition);
	}
}
