/*
 * Each test resets the frame loop, gives a fresh GameObject an action through iAction, steps fixed
 * frames and checks its local position.
 */
using UnityEngine;
using Xunit;

// The game's timed actions, run through iAction and the frame loop (0.125 s frames, so that ratios are exact).
public class ActionTests
{
	[Fact]
	public void MoveWithCallbackEndsAtTheTargetAndCallsBackOnce()
	{
		FrameLoop.Reset();
		GameObject go = new GameObject("go");
		int calls = 0;
		iAction.AddActionWithCallback(go, new ActionMoveTo(1f, new Vector3(4, 2, 0)), () => calls++);

		FrameLoop.Run(0.5f, 0.125f);
		// Half the duration has passed, so x lies between start and target, and the callback has
		// not fired.
		Assert.InRange(go.transform.localPosition.x, 0.5f, 3.5f);
		Assert.Equal(0, calls);

		FrameLoop.Run(1f, 0.125f);
		// Running past the 1 s end lands exactly on the target and calls back only once.
		Assert.Equal(new Vector3(4, 2, 0), go.transform.localPosition);
		Assert.Equal(1, calls);
	}

	[Fact]
	public void BezierAndEasedMovesPassTheirCurvesMidpoints()
	{
		FrameLoop.Reset();
		GameObject bezier = new GameObject("bezier");
		GameObject eased = new GameObject("eased");
		eased.transform.localPosition = new Vector3(1, 0, 0);
		iAction.AddAction(bezier, new ActionBezierTo(1f, new Vector3(0, 2, 0), new Vector3(2, 0, 0)));
		// rate 2: at half the time, a quarter of the way (from x 1 to 5)
		iAction.AddAction(eased, new ActionEase(1f, 2f, new ActionMoveTo(1f, new Vector3(5, 0, 0))));

		FrameLoop.Run(0.5f, 0.125f);
		// A quadratic curve from the origin via (0,2,0) to (2,0,0) at t 0.5 gives 0.5·(0,2,0) +
		// 0.25·(2,0,0) = (0.5,1,0).
		Assert.Equal(new Vector3(0.5f, 1f, 0), bezier.transform.localPosition);
		Assert.Equal(new Vector3(2, 0, 0), eased.transform.localPosition);
	}

	[Fact]
	public void ActionFoundByItsClassNameAndRemovedStopsWhereItIs()
	{
		FrameLoop.Reset();
		GameObject go = new GameObject("go");
		iAction.AddAction(go, new ActionMoveBy(1f, new Vector3(8, 0, 0)));
		FrameLoop.Run(0.25f, 0.125f);

		iAction.RemoveAction(go, iAction.FindAction(go, "ActionMoveBy"));
		FrameLoop.Run(1f, 0.125f);
		// Two frames moved it 0.25 of 8, so 2; after removal it stays there.
		Assert.Equal(new Vector3(2, 0, 0), go.transform.localPosition);
	}
}
