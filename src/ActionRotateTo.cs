using UnityEngine;

// Turns the local rotation the shorter way round to the target.
public class ActionRotateTo : ActionInterval
{
	private Quaternion m_Start;
	private Quaternion m_End;

	public ActionRotateTo(float duration, Quaternion end)
		: base(duration)
	{
		m_End = end;
	}

	public ActionRotateTo(float duration, Vector3 endAngles)
		: this(duration, Quaternion.Euler(endAngles))
	{ }

	public override void Start()
	{
		base.Start();
		m_Start = transform.localRotation;
	}

	public override void Update(float ratio)
	{
		transform.localRotation = Quaternion.Slerp(m_Start, m_End, ratio);
	}
}
