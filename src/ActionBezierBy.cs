using UnityEngine;

// The control point and the end are offsets from the local position at Start.
public class ActionBezierBy : ActionBezierTo
{
	private Vector3[] m_Offsets;

	public ActionBezierBy(float duration, Vector3 control, Vector3 end)
		: base(duration, control, end)
	{
		m_Offsets = (Vector3[])m_Points.Clone();
	}

	public override void Start()
	{
		base.Start();
		for (int i = 1; i < m_Points.Length; i++)
			m_Points[i] = m_Points[0] + m_Offsets[i];
	}
}
