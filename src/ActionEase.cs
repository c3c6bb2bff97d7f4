using UnityEngine;

// Runs another timed action with its ratio raised to the given power: above 1 it starts slowly and
// speeds up, below 1 it starts fast and slows down.
public class ActionEase : ActionInterval
{
	private float m_Rate;
	private ActionInterval m_Inner;

	public ActionEase(float duration, float rate, ActionInterval action)
		: base(duration)
	{
		m_Rate = rate;
		m_Inner = action;
	}

	public override void Start()
	{
		base.Start();
		m_Inner.transform = transform;
		m_Inner.Start();
	}

	public override void Update(float ratio)
	{
		m_Inner.Update(Mathf.Pow(ratio, m_Rate));
	}
}
