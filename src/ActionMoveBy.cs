/*
 * Moves the local position by a delta from wherever the object is at Start. The end is set after
 * base.Start has read m_Start.
 */
using UnityEngine;

public class ActionMoveBy : ActionMoveTo
{
	private Vector3 m_Delta;

	public ActionMoveBy(float duration, Vector3 delta)
		: base(duration, Vector3.zero)
	{
		m_Delta = delta;
	}

	public override void Start()
	{
		base.Start();
		m_End = m_Start + m_Delta;
	}
}
