using UnityEngine;

// Moves in world space along a smooth curve (Catmull-Rom) through the position at Start and the
// given points, each span taking a share of the time by its length.
public class ActionBSplineTo : ActionInterval
{
	private Vector3[] m_Points;

	public ActionBSplineTo(float duration, Vector3 point1, Vector3 point2, Vector3 end)
		: base(duration)
	{
		m_Points = new Vector3[] { Vector3.zero, point1, point2, end };
	}

	public override void Start()
	{
		base.Start();
		m_Points[0] = transform.position;
	}

	public override void Update(float ratio)
	{
		Vector3[] p = m_Points;
		float s = 0;
		for (int k = 0; k < p.Length - 1; k++)
			s += Vector3.Distance(p[k], p[k + 1]);
		s *= ratio;
		int i = 0;
		while (i < p.Length - 2 && s > Vector3.Distance(p[i], p[i + 1]))
		{
			s -= Vector3.Distance(p[i], p[i + 1]);
			i++;
		}
		float len = Vector3.Distance(p[i], p[i + 1]);
		float t = len > 0 ? Mathf.Clamp01(s / len) : 1;
		Vector3 a = p[Mathf.Max(i - 1, 0)], b = p[i], c = p[i + 1], d = p[Mathf.Min(i + 2, p.Length - 1)];
		transform.position = 0.5f * (2 * b + (c - a) * t + (2 * a - 5 * b + 4 * c - d) * t * t + (3 * b - a - 3 * c + d) * t * t * t);
	}
}
