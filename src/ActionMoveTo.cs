/*
 * Blends the local position linearly from its value at Start to a fixed end. ActionMoveBy reuses
 * m_Start and m_End.
 */
using UnityEngine;

public class ActionMoveTo : ActionInterval
{
	protected Vector3 m_Start;
	protected Vector3 m_End;

	public ActionMoveTo(float duration, Vector3 end)
		: base(duration)
	{
		m_End = end;
	}

	public override void Start()
	{
		base.Start();
		m_Start = transform.localPosition;
	}

	public override void Update(float ratio)
	{
		transform.localPosition = Vector3.Lerp(m_Start, m_End, ratio);
	}
}
