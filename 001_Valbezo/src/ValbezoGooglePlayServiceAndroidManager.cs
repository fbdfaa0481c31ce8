/*
 * Turns status strings for sign-in and score submission into result values for the callbacks that
 * the Google Play driver stores in this class's static fields. Only the exact string "success"
 * counts as success. Each stored callback fires once and is then cleared, and a status that
 * arrives with no pending callback is only logged.
 */
using UnityEngine;

public class ValbezoGooglePlayServiceAndroidManager : MonoBehaviour {

	public void OnSignIn (string status) {

		ValbezoDebug.Log ("[ValbezoGooglePlayServiceAndroidManager] OnSignIn result: " + status);

		if (_callbackOnSignIn != null)
		{
			Valbezo.EUserGameCenterResult result = Valbezo.EUserGameCenterResult.Success;
			// Any other status, null included, maps to ErrorSignInFailed.
			if (status != "success") {
				result = Valbezo.EUserGameCenterResult.ErrorSignInFailed;
			}

			_callbackOnSignIn(result);
			_callbackOnSignIn = null;
		}

	}

	public void OnSubmitRanking (string status) {

		ValbezoDebug.Log ("[ValbezoGooglePlayServiceAndroidManager] OnSubmitRanking result: " + status);

		if (_callbackOnSubmitRanking != null)
		{
			Valbezo.EUserGameCenterResult result = Valbezo.EUserGameCenterResult.Success;

			if (status != "success") {
				// Every failed submission is reported as ErrorBlacklisted, whatever the status
				// text says.
				result = Valbezo.EUserGameCenterResult.ErrorBlacklisted;
			}

			_callbackOnSubmitRanking(result);
			_callbackOnSubmitRanking = null;
		}
	}

	/// <summary>
	/// Static fields, shared by every instance of this component and set by the driver before it
	/// calls Java.
	/// </summary>
	public static System.Action<Valbezo.EUserGameCenterResult> _callbackOnSignIn;
	public static System.Action<Valbezo.EUserGameCenterResult> _callbackOnSubmitRanking;
	/// <summary>
	/// Set by the driver's constructor on Android.
	/// </summary>
	public static Valbezo.UserGameCenterGooglePlayServiceAndroid _driver = null;
}
