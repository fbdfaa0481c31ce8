/*
 * Runs one AGSClient initialisation and reports its outcome through a callback. Initialize stores
 * the callback, subscribes to the ready and not-ready events and calls Init. Whichever event fires
 * goes through Finish, which unsubscribes both handlers before calling the callback once with
 * Success or ErrorUnknown. IsInitialized is set only on the ready path and is never cleared.
 */
using System;

namespace Valbezo
{
	/// <summary>
	/// GameCircle is initialised once for the whole game, through its client; the result of that
	/// initialisation is reported to the caller.
	/// </summary>
	public class GameCircleSingleton
	{
		private static GameCircleSingleton _instance = null;
		public static GameCircleSingleton Instance
		{
			get
			{
				if (_instance == null)
					_instance = new GameCircleSingleton();
				return _instance;
			}
		}

		private Action<EUserGameCenterResult> _completionCallback;

		public bool IsInitialized { get; private set; }

		public void Initialize(Action<EUserGameCenterResult> completionCallback)
		{
			// A second call before the answer replaces the stored callback, so only the latest
			// caller hears the result.
			_completionCallback = completionCallback;
			AGSClient.ServiceReadyEvent += OnServiceReady;
			AGSClient.ServiceNotReadyEvent += OnServiceNotReady;
			AGSClient.Init(true, true, false);
		}

		private void OnServiceReady()
		{
			IsInitialized = true;
			Finish(EUserGameCenterResult.Success);
		}

		private void OnServiceNotReady(string error)
		{
			ValbezoDebug.LogError("[GameCircleSingleton] GameCircle is not ready: " + error);
			Finish(EUserGameCenterResult.ErrorUnknown);
		}

		private void Finish(EUserGameCenterResult result)
		{
			AGSClient.ServiceReadyEvent -= OnServiceReady;
			AGSClient.ServiceNotReadyEvent -= OnServiceNotReady;
			if (_completionCallback != null)
				_completionCallback(result);
			_completionCallback = null;
		}
	}
}
