/*
 * Keeps a static list of countdown timers that one MonoBehaviour's Update decrements with a scaled
 * delta time. Each timer's callback is called once when it runs out, and the timer is then
 * dropped. The same scaled time feeds a repeating OnTimeElapsed event every _nTimeEventDelay
 * seconds. The scale comes from a build configuration variable read in Start.
 */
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


	static List<ValbezoTimer> _TimerList = new List<ValbezoTimer>();
	
	float _nTimerCount;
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
			// float.Parse throws on text that is not a number.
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


			if( _nTimerCount > _nTimeEventDelay )
			{
				if (OnTimeElapsed != null)
				{
					OnTimeElapsed(_nTimeEventDelay);
				}
	
				// Subtracting keeps the overshoot: a delay of 10 and a count of 10.3 fire once and
				// leave 0.3. At most one event fires per frame.
				_nTimerCount -= _nTimeEventDelay;
			}
			// A copy, so that expired timers are removed and every timer is counted down each frame.
			foreach(ValbezoTimer timer in _TimerList.ToArray())
			{
				timer.Counter -= deltaTime;

				if(timer.Counter <= 0)
				{
					if(timer.CallBack!=null)
						timer.CallBack(timer);
					_TimerList.Remove(timer);

				}
			}
		}
	}

	static public ValbezoTimer StartTimer(int Length, Action<ValbezoTimer> callback)
	{
		ValbezoTimer timer =  new ValbezoTimer();
		timer.Counter = Length;
		timer.CallBack = callback;
		timer.InitialLength = Length;

		_TimerList.Add(timer);

		return timer;
	}

	static public void StopTimer(ValbezoTimer timertoStop)
	{
		foreach(  ValbezoTimer timer in _TimerList)
		{
			if(timer==timertoStop)
			{
				_TimerList.Remove(timer);
				// Returning right after Remove is required, since continuing a foreach over a
				// changed List throws.
				return;
			}
		}

		ValbezoDebug.LogWarning("[TimeManager] StopTimer,  timer not found !");
	}

	static public void ResetTimer(ValbezoTimer timerToReset)
	{
		foreach (ValbezoTimer timer in _TimerList)
		{
			if(timer==timerToReset)
			{
				// A zero counter makes the timer fire on the next Update rather than start again
				// from InitialLength.
				timer.Counter = 0;
				return;

			}

		}
		ValbezoDebug.LogWarning("[TimeManager] ResetTimer,  timer not found !");
	}
}
