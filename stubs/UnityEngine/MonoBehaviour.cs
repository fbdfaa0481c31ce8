// Stand-in for Unity's MonoBehaviour: its messages (Awake, OnEnable, Start, Update, OnDisable,
// OnDestroy) are called by EngineLoop by reflection, as Unity does.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _started;
		internal bool _enableSent;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(this, routine);
			EngineLoop.Coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		internal override void EnabledChanged(bool value)
		{
			if (value)
				Activate();
			else
				Deactivate();
		}

		internal void Activate()
		{
			if (!_awoken)
			{
				_awoken = true;
				Messages.Call(this, "Awake");
			}
			if (enabled && !_enableSent && !_destroyed)
			{
				_enableSent = true;
				Messages.Call(this, "OnEnable");
			}
		}

		internal void Deactivate()
		{
			if (_enableSent)
			{
				_enableSent = false;
				Messages.Call(this, "OnDisable");
			}
		}

		internal void ResetState()
		{
			_awoken = _started = _enableSent = false;
		}
	}
}
