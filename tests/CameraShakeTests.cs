/*
 * Checks the offsets AmortizedRandomShake returns frame by frame: how it ramps up, steps through
 * its points, fades to zero and then reports itself finished, how a looping shake keeps going
 * until StopFx, and how the offset shrinks with the camera's distance from the target. S is the
 * component of a unit vector at 45 degrees, so (S, S, 0) has length 1.
 */
using UnityEngine;
using Xunit;

public class CameraShakeTests : EngineTest
{
	static readonly float S = Mathf.Sqrt(2f) * 0.5f;

	[Fact]
	public void ShakeRampsUpWalksThePointsAndFadesOut()
	{
		// One cycle a second over one second, ramping up over the first quarter.
		AmortizedRandomShake shake = new AmortizedRandomShake(1f, 8f, 1f, 1f, 0.25f);

		// At 0.125 s the ramp is half done (0.125 / 0.25), so the first point has half strength.
		Near(0.5f * new Vector3(-S, S, 0), shake.Update(0.125f));
		Near(new Vector3(0, -1, 0), shake.Update(0.125f));
		// At 0.375 s the fade runs from full at 0.25 s to zero at 1 s, so 0.125 s into it leaves 1
		// − 0.125 / 0.75.
		Near((1f - 0.125f / 0.75f) * new Vector3(S, S, 0), shake.Update(0.125f));
		for (int i = 0; i < 4; ++i)
			shake.Update(0.125f);
		Assert.False(shake.IsFinished);
		// Four more steps reach 0.875 s; the step to 1 s gives zero and finishes the shake.
		Near(Vector3.zero, shake.Update(0.125f));
		Assert.True(shake.IsFinished);
	}

	[Fact]
	public void LoopingShakeFinishesOnlyAfterStopFx()
	{
		AmortizedRandomShake shake = new AmortizedRandomShake(1f, 8f, 1f, 1f, 0f, 0f, null, null, true);
		for (int i = 0; i < 10; ++i)
		{
			// Each update of a whole period comes back to the first point at full strength, and
			// looping never finishes on its own.
			Near(new Vector3(1, 0, 0), shake.Update(1f));
			Assert.False(shake.IsFinished);
		}
		shake.StopFx();
		// Half way through the last duration: half the strength, at point 4 of the walk.
		Near(0.5f * new Vector3(-1, 0, 0), shake.Update(0.5f));
		Assert.False(shake.IsFinished);
		Near(Vector3.zero, shake.Update(0.5f));
		Assert.True(shake.IsFinished);
	}

	[Fact]
	public void ShakeFadesWithTheCameraDistance()
	{
		Transform target = new GameObject("target").transform;
		Transform camera = new GameObject("camera").transform;
		AmortizedRandomShake shake = new AmortizedRandomShake(1f, 8f, 10f, 1f, 0f, 6f, target, camera, true);

		camera.position = new Vector3(3, 0, 0);
		// At distance 3 the strength is 0.75 and at distance 6 it is zero, which matches 1 − (d /
		// 6)².
		Near(0.75f * new Vector3(1, 0, 0), shake.Update(1f));
		camera.position = new Vector3(0, 6, 0);
		Near(Vector3.zero, shake.Update(1f));
	}
}
