/*
 * Checks the timers of ValbezoGlobalTimeManager and its periodic OnTimeElapsed event by stepping
 * the engine clock with EngineLoop.RunFor and RunFrame, after first adding the manager to a new
 * GameObject.
 */
using UnityEngine;
using Xunit;

public class GlobalTimeManagerTests : EngineTest
{
	[Fact]
	public void TimerCallsBackAfterItsLength()
	{
		new GameObject("Time").AddComponent<ValbezoGlobalTimeManager>();
		ValbezoTimer ended = null;
		ValbezoTimer timer = ValbezoGlobalTimeManager.StartTimer(2, t => ended = t);
		// Three frames of 0.5 seconds reach 1.5 of the timer's 2 seconds, and one more frame
		// reaches 2 and calls back with the same timer object.
		EngineLoop.RunFor(1.5f, 0.5f);
		Assert.Null(ended);
		EngineLoop.RunFrame(0.5f);
		Assert.Same(timer, ended);
	}

	[Fact]
	public void StoppedTimerNeverEndsAndResetTimerEndsAtOnce()
	{
		new GameObject("Time").AddComponent<ValbezoGlobalTimeManager>();
		int stopped = 0, reset = 0;
		ValbezoTimer a = ValbezoGlobalTimeManager.StartTimer(1, t => stopped++);
		ValbezoTimer b = ValbezoGlobalTimeManager.StartTimer(100, t => reset++);
		ValbezoGlobalTimeManager.StopTimer(a);
		// The stopped timer never fires, and ResetTimer makes the 100-second timer fire once
		// within the next frames.
		ValbezoGlobalTimeManager.ResetTimer(b);
		EngineLoop.RunFor(2f, 0.5f);
		Assert.Equal(0, stopped);
		Assert.Equal(1, reset);

		ValbezoGlobalTimeManager.StopTimer(a);
		// Stopping a timer again is logged as not found.
		Assert.Contains("StopTimer,  timer not found", Log);
	}

	[Fact]
	public void TimeElapsedEveryDelayAtThePlatformTimeFactor()
	{
		PlatformVariables("com.valbezo.game.debug.timeFactor", "2");
		new GameObject("Time").AddComponent<ValbezoGlobalTimeManager>();
		int elapsed = 0;
		System.Action<int> handler = delay => { Assert.Equal(10, delay); elapsed++; };
		ValbezoGlobalTimeManager.OnTimeElapsed += handler;
		try
		{
			// Ten and a half seconds at twice the speed: two delays of ten seconds.
			EngineLoop.RunFor(10.5f, 0.5f);
		}
		finally
		{
			// The event is static, so the handler is removed in finally to keep it from running in
			// later tests.
			ValbezoGlobalTimeManager.OnTimeElapsed -= handler;
		}
		Assert.Equal(2, elapsed);
		Assert.Equal(2f, ValbezoGlobalTimeManager.TimeFactor);
	}
}
