/*
 * Blends the field of view of the Camera on the same object from its value at Start to the given
 * fov.
 */
using UnityEngine;

public class ActionCameraFov : ActionInterval
{
	private Camera m_Camera;
	private float m_Start;
	private float m_End;

	public ActionCameraFov(float duration, float fov)
		: base(duration)
	{
		m_End = fov;
	}

	public override void Start()
	{
		base.Start();
		// The camera is looked up only at Start, so it must exist on the object by then.
		m_Camera = transform.GetComponent<Camera>();
		m_Start = m_Camera.fieldOfView;
	}

	public override void Update(float ratio)
	{
		m_Camera.fieldOfView = Mathf.Lerp(m_Start, m_End, ratio);
	}
}
