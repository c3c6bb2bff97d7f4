/*
 * Works like ActionMoveTo but in world space: the start is read from transform.position and the
 * blend is written back there.
 */
using UnityEngine;

public class ActionMoveToGlobal : ActionInterval
{
	private Vector3 m_Start;
	private Vector3 m_End;

	public ActionMoveToGlobal(float duration, Vector3 end)
		: base(duration)
	{
		m_End = end;
	}

	public override void Start()
	{
		base.Start();
		m_Start = transform.position;
	}

	public override void Update(float ratio)
	{
		transform.position = Vector3.Lerp(m_Start, m_End, ratio);
	}
}
