using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of every test: a new scene on the engine stand-in, and the console kept so a test can read
// what the code logged.
public abstract class EngineTest : IDisposable
{
	private readonly StringWriter _log = new StringWriter();
	private readonly TextWriter _console = Console.Out;

	protected EngineTest()
	{
		EngineLoop.Reset();
		Console.SetOut(_log);
	}

	public virtual void Dispose()
	{
		Console.SetOut(_console);
		EngineLoop.Reset();
	}

	protected string Log { get { return _log.ToString(); } }

	protected void ClearLog() { _log.GetStringBuilder().Clear(); }

	protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
	{
		Assert.True((expected - actual).sqrMagnitude < tolerance * tolerance, "expected " + expected + " but was " + actual);
	}

	protected static void SetField(object target, string field, object value)
	{
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
	}
}
