using UnityEngine;

// Shakes the local position around where it was at Start, by up to the amplitude on each axis; the
// amplitude is multiplied by the attenuation at each step. Put back at the end.
public class ActionShake : ActionInterval
{
	private Vector3 m_Start;
	private Vector3 m_Amplitude;
	private Vector3 m_Current;
	private float m_Attenuation;

	public ActionShake(float duration, Vector3 amplitude, float attenuation)
		: base(duration)
	{
		m_Amplitude = amplitude;
		m_Attenuation = attenuation;
	}

	public override void Start()
	{
		base.Start();
		m_Start = transform.localPosition;
		m_Current = m_Amplitude;
	}

	public override void Update(float ratio)
	{
		if (ratio >= 1)
		{
			transform.localPosition = m_Start;
			return;
		}
		transform.localPosition = m_Start + new Vector3(Random.Range(-m_Current.x, m_Current.x), Random.Range(-m_Current.y, m_Current.y), Random.Range(-m_Current.z, m_Current.z));
		m_Current *= m_Attenuation;
	}
}
