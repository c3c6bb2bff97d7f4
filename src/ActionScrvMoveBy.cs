using UnityEngine;

// Moves a UIScrollView's clip offset by the given amount.
public class ActionScrvMoveBy : ActionScrvMoveTo
{
	private Vector2 m_Delta;

	public ActionScrvMoveBy(float duration, Vector2 delta)
		: base(duration, Vector3.zero, Vector2.zero)
	{
		m_Delta = delta;
	}

	public override void Start()
	{
		base.Start();
		m_End = m_Start - (Vector3)m_Delta;
	}
}
