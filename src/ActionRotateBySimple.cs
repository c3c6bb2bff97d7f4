using UnityEngine;

// Adds to the local Euler angles directly, so that several whole turns are possible.
public class ActionRotateBySimple : ActionInterval
{
	private Vector3 m_Start;
	private Vector3 m_Angles;

	public ActionRotateBySimple(float duration, Vector3 angles)
		: base(duration)
	{
		m_Angles = angles;
	}

	public override void Start()
	{
		base.Start();
		m_Start = transform.localEulerAngles;
	}

	public override void Update(float ratio)
	{
		transform.localEulerAngles = m_Start + m_Angles * ratio;
	}
}
