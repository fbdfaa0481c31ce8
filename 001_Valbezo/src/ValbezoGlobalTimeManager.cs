using UnityEngine;
using System.Collections.Generic;
using System;
public class ValbezoTimer
{
	public float Counter;
	public float InitialLength;
	public Action<ValbezoTimer> CallBack;
}



public class ValbezoGlobalTimeManager : MonoBehaviour {


	/// <summary>
	/// Static, so the list is shared by every manager instance and survives scene changes.
	/// </summary>
	static List<ValbezoTimer> _TimerList = new List<ValbezoTimer>();
	
	float _nTimerCount;
	/// <summary>
	/// Seconds between OnTimeElapsed events, measured in scaled time.
	/// </summary>
	[SerializeField] int _nTimeEventDelay = 10;

	static float _fTimeFactor = 1;

	static public event Action<int> OnTimeElapsed;

	public static float TimeFactor { get { return _fTimeFactor; } }

	bool CanAddTime()
	{

		return true;
	}

	// Use this for initialization
	void Start () 
	{
		_nTimerCount = 0;


		string str = Valbezo.PlatformBridge.Instance.GetBuildConfigVariable("com.valbezo.game.debug.timeFactor");
		if( str!= null && str != string.Empty )
		{
			// A value that does not parse as a float throws here and stops Start.
			_fTimeFactor = float.Parse(str);
		}

	}
	
	// Update is called once per frame
	void Update () 
	{

		if( CanAddTime() )
		{
			float deltaTime = Time.deltaTime * _fTimeFactor;
			_nTimerCount += deltaTime;


			// At most one event per frame, with the remainder carried over; a long frame delays
			// later events.
			if( _nTimerCount > _nTimeEventDelay )
			{
				if (OnTimeElapsed != null)
				{
					OnTimeElapsed(_nTimeEventDelay);
				}
	
				_nTimerCount -= _nTimeEventDelay;
			}
			// A copy, so that expired timers are removed and every timer is counted down each frame.
			foreach(ValbezoTimer MT in _TimerList.ToArray())
			{
				MT.Counter -= deltaTime;

				if(MT.Counter <= 0)
				{
					if(MT.CallBack!=null)
						MT.CallBack(MT);
					_TimerList.Remove(MT);

				}
			}
		}
	}

	static public ValbezoTimer StartTimer(int Length, Action<ValbezoTimer> callback)
	{
		ValbezoTimer mt =  new ValbezoTimer();
		mt.Counter = Length;
		mt.CallBack = callback;
		mt.InitialLength = Length;

		_TimerList.Add(mt);

		return mt;
	}

	static public void StopTimer(ValbezoTimer timertoStop)
	{
		foreach(  ValbezoTimer MT in _TimerList)
		{
			if(MT==timertoStop)
			{
				_TimerList.Remove(MT);
				return;
			}
		}

		ValbezoDebug.LogWarning("[TimeManager] StopTimer,  timer not found !");
	}

	static public void ResetTimer(ValbezoTimer timertoStop)
	{
		foreach (ValbezoTimer MT in _TimerList)
		{
			if(MT==timertoStop)
			{
				// Zero makes the timer fire on the next Update rather than restart.
				MT.Counter = 0;
				return;

			}

		}
		ValbezoDebug.LogWarning("[TimeManager] ResetTimer,  timer not found !");
	}
}
