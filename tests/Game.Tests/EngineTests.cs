using UnityEngine;
using Xunit;

// The game's own behaviours run by the engine stand-in's frame loop.
public class EngineTests
{
	[Fact]
	public void CameraShakeMovesTheObjectThenPutsItBackWhenItsWaitEnds()
	{
		FrameLoop.Reset();
		GameObject cam = new GameObject("cam");
		cam.transform.position = new Vector3(1, 2, 3);
		CameraShake shake = cam.AddComponent<CameraShake>();

		shake.Activate(0.5f, 4f);
		FrameLoop.Run(0.2f, 0.05f);
		Assert.NotEqual(new Vector3(1, 2, 3), cam.transform.position);
		Assert.Equal(3f, cam.transform.position.z);

		FrameLoop.Run(0.4f, 0.05f);
		Assert.Equal(new Vector3(1, 2, 3), cam.transform.position);

		// so too after 2^20 s of game time (a Player left running, or waiting long), where a float sum of the frames stops
		FrameLoop.RunFrame(1 << 20);
		shake.Activate(0.5f, 4f);
		FrameLoop.Run(0.6f);
		Assert.Equal(new Vector3(1, 2, 3), cam.transform.position);
		FrameLoop.Reset();
	}

	[Fact]
	public void BillboardTurnsToFaceItsCamera()
	{
		FrameLoop.Reset();
		Camera cam = new GameObject("cam").AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 0, 10);
		Town_TreeBillboard board = new GameObject("tree").AddComponent<Town_TreeBillboard>();
		board.transform.position = new Vector3(10, 0, 10);
		board.camera = cam;
		board.accurate = true;

		FrameLoop.RunFrame(0.1f);
		Vector3 forward = board.transform.forward;
		Assert.Equal(-1f, forward.x, 4);
		Assert.Equal(0f, forward.z, 4);
	}
}
