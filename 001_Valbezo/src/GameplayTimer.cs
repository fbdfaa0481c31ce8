using UnityEngine;
using System;

// Not a loop timer
// just usefull if only one call back is needed
// coud be modifided for multiple callbacks possibilities

[System.Serializable]
public class GameplayTimer
{
	public delegate void TimerEndedHandler();
	public event TimerEndedHandler timerEndedEvent;

	[SerializeField]
	private float _timerDuration = 2.0f;
	/// <summary>
	/// Starts at the duration, so the timer is idle until StartTimer.
	/// </summary>
	private float _timerTime = 2.0f;
	
	// Property for editor use only as this attribute comportment may be modulated
	public float TimerDuration
	{
		get {return _timerDuration;}
		set {
			// While running, the current time is kept; a shorter duration can end it on the next
			// update.
			if (inTimer == false)
				_timerTime = value;
			_timerDuration = value;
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
	private bool InTimer()
	{
		// Running is derived from time alone, so Stop, Init and reaching the end all mean the same
		// idle state.
		return _timerTime < _timerDuration;
	}

	public void StartTimer()
	{
		if (inTimer == false)
			_timerTime = 0;
	}
	public void ResetTimer()
	{
		_timerTime = 0;
	}

	public void Update()
	{
		if (inTimer == true) 
		{
			_timerTime += Time.deltaTime;
			// Fires once, on the frame the time first reaches the duration.
			if (inTimer == false)
				TimerEndedEvent();
		}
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
	public void Stop()
	{
		_timerTime = TimerDuration;
	}
}
