/*
 * Blends the local scale linearly from its value at Start to the given end scale.
 */
using UnityEngine;

public class ActionScaleTo : ActionInterval
{
	private Vector3 m_Start;
	private Vector3 m_End;

	public ActionScaleTo(float duration, Vector3 end)
		: base(duration)
	{
		m_End = end;
	}

	public override void Start()
	{
		base.Start();
		m_Start = transform.localScale;
	}

	public override void Update(float ratio)
	{
		transform.localScale = Vector3.Lerp(m_Start, m_End, ratio);
	}
}
