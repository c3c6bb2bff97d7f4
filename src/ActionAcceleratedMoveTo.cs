using UnityEngine;

// Starts at rest and speeds up evenly: the distance covered grows with the square of the time.
public class ActionAcceleratedMoveTo : ActionMoveTo
{
	public ActionAcceleratedMoveTo(float duration, Vector3 end)
		: base(duration, end)
	{ }

	public override void Update(float ratio)
	{
		base.Update(ratio * ratio);
	}
}
