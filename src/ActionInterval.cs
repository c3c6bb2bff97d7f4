using UnityEngine;

public class ActionInterval : ActionBase
{
	protected float m_Duration;
	protected float m_Elapsed;
	protected float m_ElapsedFixed;

	public ActionInterval(float duration)
	{
		m_Duration = duration;
		// Named after its class, so that FindAction(obj, "ActionFadeOutNGUI") finds it.
		name = GetType().Name;
	}

	public override void Start()
	{
		m_Elapsed = 0;
		m_ElapsedFixed = 0;
	}

	// Stepped from the handler's FixedUpdate or Update as isFixedUpdate says, each with its own
	// elapsed time; the ratio is that time over the duration, 0 to 1.
	public override void Step(float dt)
	{
		if (isFixedUpdate)
		{
			m_ElapsedFixed += dt;
			FixedUpdate(m_Duration > 0 ? Mathf.Clamp01(m_ElapsedFixed / m_Duration) : 1);
		}
		else
		{
			m_Elapsed += dt;
			Update(m_Duration > 0 ? Mathf.Clamp01(m_Elapsed / m_Duration) : 1);
		}
	}

	public virtual void Update(float ratio)
	{ }

	public virtual void FixedUpdate(float ratio)
	{
		Update(ratio);
	}

	public override bool IsDone()
	{
		return (isFixedUpdate ? m_ElapsedFixed : m_Elapsed) >= m_Duration;
	}
}
