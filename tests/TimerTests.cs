/*
 * Checks the gameplay timers by stepping engine time with EngineLoop.RunFrame and calling Update
 * by hand after each frame, since the timers are created with new and not run by the engine. The
 * tests cover when timerEndedEvent fires, that Stop and ResetTimer keep it from firing, and that
 * the loop timer carries its overshoot into the next loop.
 */
using UnityEngine;
using Xunit;

public class TimerTests : EngineTest
{
	[Fact]
	public void GameplayTimerFiresOnceAtItsDuration()
	{
		GameplayTimer timer = new GameplayTimer();
		timer.TimerDuration = 2f;
		int fired = 0;
		timer.timerEndedEvent += () => fired++;

		timer.StartTimer();
		// Frames of 0.5 s reach the 2 s duration at frame 4, so fired reads 0, 0, 0, 1 and then
		// stays 1: the timer fires only once.
		for (int frame = 1; frame <= 6; ++frame)
		{
			EngineLoop.RunFrame(0.5f);
			timer.Update();
			Assert.Equal(frame >= 4 ? 1 : 0, fired);
		}
		Assert.False(timer.inTimer);
	}

	[Fact]
	public void GameplayTimerStopsAndResets()
	{
		GameplayTimer timer = new GameplayTimer();
		int fired = 0;
		timer.timerEndedEvent += () => fired++;
		timer.StartTimer();
		EngineLoop.RunFrame(1.5f);
		timer.Update();
		timer.Stop();
		// After Stop, a further second of frames fires nothing.
		EngineLoop.RunFrame(1f);
		timer.Update();
		Assert.Equal(0, fired);

		timer.StartTimer();
		EngineLoop.RunFrame(1.5f);
		timer.Update();
		// ResetTimer counts again from zero, so 1.5 s before it and 1.5 s after it do not fire,
		// but 0.5 s more does.
		timer.ResetTimer();
		EngineLoop.RunFrame(1.5f);
		timer.Update();
		Assert.Equal(0, fired);
		EngineLoop.RunFrame(0.5f);
		timer.Update();
		Assert.Equal(1, fired);
	}

	[Fact]
	public void LoopTimerFiresEveryLoopAndCarriesTheOvershoot()
	{
		GameplayLoopTimer timer = new GameplayLoopTimer();
		timer.TimerDuration = 1f;
		int fired = 0;
		timer.timerEndedEvent += () => fired++;
		timer.StartTimer();

		// Frames of 0.75 s against a 1 s loop give totals of 0.75, 1.5, 2.25, 3.0 and 3.75, so 0,
		// 1, 2, 3 and 3 loops have completed.
		int[] expected = { 0, 1, 2, 3, 3 };
		foreach (int count in expected)
		{
			EngineLoop.RunFrame(0.75f);
			timer.Update();
			Assert.Equal(count, fired);
		}
		// 3.75 seconds: three loops and 0.75 carried.
		Assert.Equal(0.75f, timer.timerTime, 3);

		timer.Stop();
		// Once stopped, the loop timer ignores five more seconds and leaves inTimer false.
		EngineLoop.RunFrame(5f);
		timer.Update();
		Assert.Equal(3, fired);
		Assert.False(timer.inTimer);
	}
}
