/*
 * Forwards sign-in, achievement, leaderboard and UI calls through JNI to a Java Google Play Games
 * plugin singleton. On Android the constructor fetches that singleton and creates a persistent
 * GameObject carrying ValbezoGooglePlayServiceAndroidManager. Sign-in and score-submission results
 * come back through that manager, which fires the callbacks this class stores in its static
 * fields. Integer ids become build config variable names with a one-based, two-digit suffix, and
 * those variables' values are the ids passed to Java. JNI calls are skipped whenever _javaInstance
 * is null, which is the case off Android.
 */
using System;
using UnityEngine;

namespace Valbezo
{
	public class UserGameCenterGooglePlayServiceAndroid : IUserGameCenter, IUserSignIn, IUserSystemUI, IUserAchievementWriter, IUserRankingWriter
	{
		/// <summary>
		/// Null off Android, because only the Android branch of the constructor assigns it.
		/// </summary>
		AndroidJavaObject _javaInstance;
		GameObject _gameObject;

		public UserGameCenterGooglePlayServiceAndroid() 
		{
			if (Application.platform == RuntimePlatform.Android) {

				using (AndroidJavaClass jniClass = new AndroidJavaClass("com.valbezo.googleplaygameservice.GooglePlayGameServicePlugin"))
				{
					_javaInstance = jniClass.CallStatic<AndroidJavaObject>("instance");
				}

				// DontDestroyOnLoad keeps the manager alive across scene loads, so results that
				// arrive after a scene change still have a receiver.
				_gameObject = new GameObject("ValbezoGooglePlayServiceAndroidManager");
				_gameObject.AddComponent<ValbezoGooglePlayServiceAndroidManager>();
				GameObject.DontDestroyOnLoad(_gameObject);

				// A static slot, so the most recently constructed driver replaces any earlier one.
				ValbezoGooglePlayServiceAndroidManager._driver = this;

			} else {
				ValbezoDebug.LogError ("[UserGameCenterGooglePlayServiceAndroid] Trying to use UserGameCenterGooglePlayServiceAndroid on a non-android platform");
			}

		}

		#region IUserGameCenter implementation

		/// <summary>
		/// Does no Java work. The callback fires at once with Success on Android and with
		/// ErrorAborted elsewhere.
		/// </summary>
		public void Initialize (IUserGameCenterConfig config, Action<EUserGameCenterResult> completionCallback)
		{
			if (Application.platform != RuntimePlatform.Android) {
				ValbezoDebug.LogError ("[UserGameCenterGooglePlayServiceAndroid] Trying to use UserGameCenterGooglePlayServiceAndroid on a non-android platform");
				if (completionCallback != null)
					completionCallback (EUserGameCenterResult.ErrorAborted);
				return;
			}
			if (completionCallback != null)
				completionCallback(EUserGameCenterResult.Success);
		}

		#endregion

		#region IUserSignIn implementation

		public bool IsSignedIn ()
		{
			if (_javaInstance != null) {
				ValbezoDebug.Log("[UserGameCenterGooglePlay] JNI call isSignedIn");
				return _javaInstance.Call<bool>("isSignedIn");
			}

			return false;
		}

		public void SignIn (Action<EUserGameCenterResult> completionCallback)
		{

			// The callback is stored before the Java call and replaces any pending sign-in
			// callback. The manager's OnSignIn fires it and then clears it.
			ValbezoGooglePlayServiceAndroidManager._callbackOnSignIn = completionCallback;		
			ValbezoDebug.Log ("[UserGameCenterGooglePlayServiceAndroid] Calling Java SignIn method ...");

			if (_javaInstance != null) {
				ValbezoDebug.Log("[UserGameCenterGooglePlay] JNI call signIn");
				_javaInstance.Call("signIn");
			}

		}

		public void SignOut ()
		{
			if (_javaInstance != null) {
				ValbezoDebug.Log("[UserGameCenterGooglePlay] JNI call signOut");
				_javaInstance.Call("signOut");
			}
		}

		public string GetPlayerName ()
		{
			if (_javaInstance != null) {
				ValbezoDebug.Log("[UserGameCenterGooglePlay] JNI call getPlayerName");
				return _javaInstance.Call<string>("getPlayerName");
			}

			return string.Empty;
		}

		#endregion

		public EUserGameCenterResult UnlockAchievement (int achievementId)
		{
			// {0:00} pads to at least two digits. Id 0 gives "Achievement_01", 9 gives
			// "Achievement_10", and 99 gives "Achievement_100".
			string achievementBuildConfigVarName = "valbezo.game.achievements.Achievement_" + string.Format("{0:00}", achievementId + 1);
			string achievementId_value = BuildConfigVariables.Instance.GetVariable (achievementBuildConfigVarName);
			// A missing variable returns ErrorUnknown. A variable that is present while no Java
			// instance exists returns ErrorAborted.
			if (achievementId_value != null) {
				if (_javaInstance != null) {
					ValbezoDebug.Log("[UserGameCenterGooglePlay] JNI call unlockAchievement");
					_javaInstance.Call("unlockAchievement", achievementId_value);
					return EUserGameCenterResult.Success;
				}
				return EUserGameCenterResult.ErrorAborted;
			}

			ValbezoDebug.LogError ("[UserGameCenterGooglePlayServiceAndroid] Incorrect Achievements Id. Missing build config var: "+ achievementBuildConfigVarName);
			return EUserGameCenterResult.ErrorUnknown;
		}

		#region IUserRankingWriter implementation

		public EUserGameCenterResult SubmitRanking (uint leaderboardId, long score, ERankingAggregation rankingAggregation, Action<EUserGameCenterResult> completionCallback)
		{
			// Uses the same one-based naming as achievements, so leaderboardId 4 reads
			// "valbezo.game.leaderboards.Leaderboard_05".
			string leaderboardBuildConfigVarName = "valbezo.game.leaderboards.Leaderboard_" + string.Format("{0:00}", leaderboardId + 1);
			string leaderboardId_value = BuildConfigVariables.Instance.GetVariable (leaderboardBuildConfigVarName);
			if (leaderboardId_value != null) {
				if(_javaInstance != null) {
					ValbezoDebug.Log("[UserGameCenterGooglePlay] JNI call submitRanking");

					// There is a single static slot, so a second submission made before the first
					// result arrives replaces the first callback.
					ValbezoGooglePlayServiceAndroidManager._callbackOnSubmitRanking = completionCallback;
					_javaInstance.Call("submitRanking", leaderboardId_value, score);
					// Success here means only that the request reached Java. The outcome arrives
					// later through OnSubmitRanking.
					return EUserGameCenterResult.Success;
				}
				if (completionCallback != null)
					completionCallback (EUserGameCenterResult.ErrorAborted);
				return EUserGameCenterResult.ErrorAborted;
			}
			ValbezoDebug.LogError ("[UserGameCenterGooglePlayServiceAndroid] SubmitRanking: incorrect leaderboard Id. Missing build config var: "+ leaderboardBuildConfigVarName);
			// For a missing variable, the callback receives ErrorAborted while the method returns
			// ErrorUnknown.
			if (completionCallback != null)
				completionCallback (EUserGameCenterResult.ErrorAborted);
			return EUserGameCenterResult.ErrorUnknown;
		}

		#endregion

		#region IUserSystemUI implementation

		public void ShowGameCenterUI()
		{
			ValbezoDebug.LogWarning("[UserGameCenterGooglePlayServiceAndroid] ShowGameCenterUI not supported");
		}

		public void ShowAchievementsUI()
		{
			if (_javaInstance != null) {
				ValbezoDebug.Log("[UserGameCenterGooglePlay] JNI call showAchievementsUI");
				_javaInstance.Call("showAchievementsUI");
			}
		}

		public void ShowAllLeaderboardsUI()
		{
			if (_javaInstance != null) {
				ValbezoDebug.Log("[UserGameCenterGooglePlay] JNI call showAllLeaderboardsUI");
				_javaInstance.Call("showAllLeaderboardsUI");
			}
		}

		/// <summary>
		/// Uses the same variable naming as SubmitRanking. A missing variable is only logged, and
		/// nothing is shown.
		/// </summary>
		public void ShowLeaderboardsUI(uint leaderboardId)
		{
			string leaderboardBuildConfigVarName = "valbezo.game.leaderboards.Leaderboard_" + string.Format("{0:00}", leaderboardId + 1);
			string leaderboardId_value = BuildConfigVariables.Instance.GetVariable (leaderboardBuildConfigVarName);
			if (leaderboardId_value != null) {
				if (_javaInstance != null) {
					ValbezoDebug.Log("[UserGameCenterGooglePlay] JNI call showLeaderboardsUI");
					_javaInstance.Call("showLeaderboardsUI", leaderboardId_value);
				}
			} else {
				ValbezoDebug.LogError ("[UserGameCenterGooglePlayServiceAndroid] ShowLeaderboardsUI: incorrect leaderboard Id. Missing build config var: "+ leaderboardBuildConfigVarName);
			}
		}

		/// <summary>
		/// Returns true for achievements and leaderboards regardless of platform or sign-in state.
		/// </summary>
		public bool HasExternalSystemUI(EUserGameCenterSytemUI ui)
		{
			switch (ui) {
				case EUserGameCenterSytemUI.Achievements:
				case EUserGameCenterSytemUI.Leaderboards:
					return true;
			}
			return false;
		}

		#endregion
	}
}
