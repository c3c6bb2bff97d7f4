using UnityEngine;

// Scales along the Bezier curve from the scale at Start through the control scale to the end.
public class ActionBezierScaleTo : ActionInterval
{
	private Vector3[] m_Points;

	public ActionBezierScaleTo(float duration, Vector3 control, Vector3 end)
		: base(duration)
	{
		m_Points = new Vector3[] { Vector3.zero, control, end };
	}

	public override void Start()
	{
		base.Start();
		m_Points[0] = transform.localScale;
	}

	public override void Update(float ratio)
	{
		transform.localScale = ActionBezierTo.GetPoint(m_Points, ratio);
	}
}
