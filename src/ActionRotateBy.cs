/*
 * Turns the local rotation by a relative amount, applied in the object's own axes after its
 * rotation at Start.
 */
using UnityEngine;

public class ActionRotateBy : ActionInterval
{
	private Quaternion m_Start;
	private Quaternion m_Delta;
	private Vector3 m_Angles;
	private bool m_ByAngles;

	public ActionRotateBy(float duration, Quaternion delta)
		: base(duration)
	{
		m_Delta = delta;
	}

	// Given as angles, the turn may pass 180 degrees.
	public ActionRotateBy(float duration, Vector3 angles)
		: base(duration)
	{
		m_Angles = angles;
		m_ByAngles = true;
	}

	public override void Start()
	{
		base.Start();
		m_Start = transform.localRotation;
	}

	public override void Update(float ratio)
	{
		// Euler angles scale linearly with ratio, so 360 degrees gives a full turn. Slerp of a
		// quaternion takes the shorter arc.
		transform.localRotation = m_Start * (m_ByAngles ? Quaternion.Euler(m_Angles * ratio) : Quaternion.Slerp(Quaternion.identity, m_Delta, ratio));
	}
}
