/*
 * Moves the transform's local position along a quadratic or cubic Bezier curve as the ratio runs
 * from 0 to 1.
 */
using UnityEngine;

// Follows the Bezier curve from the local position at Start through the control points to the end.
public class ActionBezierTo : ActionInterval
{
	protected Vector3[] m_Points;

	public ActionBezierTo(float duration, Vector3 control, Vector3 end)
		: base(duration)
	{
		m_Points = new Vector3[] { Vector3.zero, control, end };
	}

	public ActionBezierTo(float duration, Vector3 control1, Vector3 control2, Vector3 end)
		: base(duration)
	{
		m_Points = new Vector3[] { Vector3.zero, control1, control2, end };
	}

	public override void Start()
	{
		base.Start();
		// Point 0 is set here, so the curve starts wherever the object is when the action starts.
		m_Points[0] = transform.localPosition;
	}

	public override void Update(float ratio)
	{
		transform.localPosition = GetPoint(m_Points, ratio);
	}

	public static Vector3 GetPoint(Vector3[] points, float t)
	{
		// Neighbouring points are blended repeatedly on a copy, which leaves m_Points intact. For
		// points 0, c, e at t 0.5 the result is c/2 + e/4.
		Vector3[] p = (Vector3[])points.Clone();
		for (int n = p.Length - 1; n > 0; n--)
		{
			for (int i = 0; i < n; i++)
				p[i] = Vector3.Lerp(p[i], p[i + 1], t);
		}
		return p[0];
	}
}
