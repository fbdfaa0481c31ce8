using UnityEngine;
using System;

// Simple loop timer for gameplay purpose
// TimerDuration modification during the timer will be effective
// On next loop, for others parameters may work on the body BUT,
// use properties for accessing them as the actual value should NOT be internal
// and should not be accessible (here for editor purpose)

[System.Serializable]
public class GameplayLoopTimer 
{
	public delegate void TimerEndedHandler();

	public event TimerEndedHandler timerEndedEvent;
	
	protected bool _timerOn;
	[SerializeField] // Bad things could happen if this value is not serialized
	protected float _timerDuration = 2.0f;
	/// <summary>
	/// Equal to the duration means idle; StartTimer resets it to zero.
	/// </summary>
	protected float _timerTime = 2.0f;
	
	// Property for editor use only as this attribute comportment may be modulated
	public float TimerDuration
	{
		get {return _timerDuration;}
		set {
			_timerDuration = value;
			// While running, a new duration only takes effect at the next wrap.
			if (inTimer == false)
				_timerTime = value;
		}
	}
	public float timerTime
	{
		get{return _timerTime;}
		set
		{
			_timerTime = value;
			_timerTime = Mathf.Clamp (_timerTime, 0, _timerDuration);
		}
	}
	public float timerRatio
	{
		// Divides by the duration, so a zero duration gives NaN or infinity.
		get{return _timerTime / _timerDuration;}
		set
		{
			_timerTime = value * _timerDuration;
			_timerTime = Mathf.Clamp (_timerTime, 0, _timerDuration);
		}
	}
	public bool inTimer
	{
		get {return InTimer ();}
		private set {}
	}
	
	private void TimerEndedEvent()
	{
		if (timerEndedEvent != null)
			timerEndedEvent ();
	}
	
	public void Init()
	{
		_timerTime = TimerDuration;
	}
	public void StartTimer()
	{
		if (inTimer == false)
			_timerTime = 0;
		// Starting an already running timer keeps its current time.
		_timerOn = true;
	}
	public void Update()
	{
		if (inTimer == true) 
		{
			_timerTime += Time.deltaTime;
			if (_timerTime >= _timerDuration) 
			{
				// Subtracting rather than zeroing carries the overshoot into the next loop; a
				// frame longer than two durations fires once only.
				_timerTime -= _timerDuration;
				TimerEndedEvent();
			}
		}
	}
	public void ResetTimer()
	{
		_timerTime = 0;
	}
	public void Stop()
	{
		ResetTimer ();
		_timerOn = false;
	}
	private bool InTimer()
	{
		return _timerOn;
	}
}
