/*
 * Drives the game-centre and Facebook wrappers against recorded Android plug-in calls.
 * AndroidJavaObject.Answers sets what a Java method returns, and Log records each call that is
 * made. GoogleAnswers and the AGS Raise methods play back the asynchronous replies. Plugins
 * chooses which plug-in is present before UserGameCenter.Instance picks its driver. Every callback
 * result is appended to _results, so the order of the expected results matches the order in which
 * replies are given.
 */
using System.Collections.Generic;
using UnityEngine;
using Valbezo;
using Xunit;
using R = Valbezo.EUserGameCenterResult;

public class GameCenterTests : EngineTest
{
	/// <summary>
	/// The Java class prefix: method names are appended to it both for Answers keys and in logged
	/// calls.
	/// </summary>
	const string Google = "com.valbezo.googleplaygameservice.GooglePlayGameServicePlugin.";
	/// <summary>
	/// The shared sink for every callback; tests clear it before starting a new sequence.
	/// </summary>
	readonly List<R> _results = new List<R>();

	static void GoogleAnswers(string message, string status)
	{
		// Replies reach the driver as messages sent to the manager's object, named as the Java
		// side sends them.
		GameObject.Find("ValbezoGooglePlayServiceAndroidManager").SendMessage(message, status);
	}

	[Fact]
	public void GooglePlaySignsInSubmitsAndUnlocksThroughThePlugIn()
	{
		Plugins("com.valbezo.googleplaygameservice");
		// Because isSignedIn answers true, IsSignedIn passes once sign-in has run.
		AndroidJavaObject.Answers[Google + "isSignedIn"] = a => true;
		UserGameCenter center = UserGameCenter.Instance;
		center.Initialize(_results.Add);
		center.SignIn(_results.Add);
		Assert.Contains(Google + "signIn()", Log);
		GoogleAnswers("OnSignIn", "success");
		center.SignIn(_results.Add);
		GoogleAnswers("OnSignIn", "cancelled");
		// Initialize reports success, the first sign-in succeeds on "success", and the second
		// fails on "cancelled".
		Assert.Equal(new[] { R.Success, R.Success, R.ErrorSignInFailed }, _results);
		Assert.True(center.IsSignedIn());
		Assert.True(center.HasExternalSystemUI(EUserGameCenterSytemUI.Leaderboards));
		Assert.False(center.HasExternalSystemUI(EUserGameCenterSytemUI.GLOBAL_UI));
		center.ShowAchievementsUI();
		center.ShowAllLeaderboardsUI();
		Assert.Contains(Google + "showAchievementsUI()", Log);
		Assert.Contains(Google + "showAllLeaderboardsUI()", Log);

		UserGameCenterGooglePlayServiceAndroid driver = ValbezoGooglePlayServiceAndroidManager._driver;
		_results.Clear();
		// The call returns Success as soon as it is sent, and the real result comes later through
		// the callback; index 0 maps to the leaderboard id best_score.
		Assert.Equal(R.Success, driver.SubmitRanking(0, 42, ERankingAggregation.Best, _results.Add));
		Assert.Contains(Google + "submitRanking(best_score, 42)", Log);
		GoogleAnswers("OnSubmitRanking", "success");
		driver.SubmitRanking(0, 43, ERankingAggregation.Best, _results.Add);
		GoogleAnswers("OnSubmitRanking", "refused");
		Assert.Equal(R.ErrorUnknown, driver.SubmitRanking(1, 1, ERankingAggregation.Best, _results.Add));
		// "refused" becomes ErrorBlacklisted, while index 1 has no configured leaderboard, so the
		// call returns ErrorUnknown and its callback gets ErrorAborted.
		Assert.Equal(new[] { R.Success, R.ErrorBlacklisted, R.ErrorAborted }, _results);

		Assert.Equal(R.Success, driver.UnlockAchievement(0));
		Assert.Contains(Google + "unlockAchievement(first_hunt)", Log);
		Assert.Equal(R.ErrorUnknown, driver.UnlockAchievement(1));
		// The achievement at index 1 has no build-config variable, so the call gives ErrorUnknown
		// and the missing name is logged.
		Assert.Contains("Missing build config var: valbezo.game.achievements.Achievement_02", Log);
	}

	[Fact]
	public void GooglePlayOffAndroidIsAborted()
	{
		// This driver is created directly and off Android, so every call ends in ErrorAborted.
		UserGameCenterGooglePlayServiceAndroid driver = new UserGameCenterGooglePlayServiceAndroid();
		driver.Initialize(null, _results.Add);
		Assert.Equal(R.ErrorAborted, driver.SubmitRanking(0, 1, ERankingAggregation.Best, _results.Add));
		// The callbacks from both Initialize and SubmitRanking received ErrorAborted.
		Assert.Equal(new[] { R.ErrorAborted, R.ErrorAborted }, _results);
		Assert.Equal(R.ErrorAborted, driver.UnlockAchievement(0));
		Assert.False(driver.IsSignedIn());
	}

	[Fact]
	public void GameCircleAnswersOnlyOnceItsServiceIsReady()
	{
		Plugins("com.valbezo.gamecircle");
		UserGameCenter center = UserGameCenter.Instance;
		// The driver is read from the private _driver field so that it can be called directly.
		UserGameCenterGameCircle driver = (UserGameCenterGameCircle)typeof(UserGameCenter)
			.GetField("_driver", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(center);
		center.Initialize(_results.Add);
		// Until AGSClient.ServiceReady is set, calls return ErrorUnknown and no system UI is
		// offered.
		Assert.Equal(R.ErrorUnknown, driver.UnlockAchievement(0));
		Assert.Equal(R.ErrorUnknown, driver.SubmitRanking(0, 1, ERankingAggregation.Best, null));
		Assert.False(center.HasExternalSystemUI(EUserGameCenterSytemUI.Achievements));
		center.SignIn(_results.Add);

		AGSClient.ServiceReady = true;
		center.Initialize(_results.Add);
		center.SignIn(_results.Add);
		// The first Initialize gives ErrorUnknown and the early sign-in gives ErrorAborted; after
		// the service is ready, both succeed.
		Assert.Equal(new[] { R.ErrorUnknown, R.ErrorAborted, R.Success, R.Success }, _results);
		Assert.True(center.IsSignedIn());

		Assert.Equal(R.Success, driver.UnlockAchievement(0));
		Assert.Contains("UpdateAchievementProgress first_hunt 100", Log);
		Assert.Equal(R.ErrorUnknown, driver.UnlockAchievement(1));
		AGSAchievementsClient.RaiseUpdateAchievementFailed("first_hunt", "offline");
		// A failure raised after the call already returned Success is only logged.
		Assert.Contains("Could not update achievement id first_hunt", Log);

		_results.Clear();
		Assert.Equal(R.Success, driver.SubmitRanking(0, 42, ERankingAggregation.Best, _results.Add));
		Assert.Contains("SubmitScore best_score 42", Log);
		AGSLeaderboardsClient.RaiseSubmitScoreSucceeded("best_score");
		List<R> second = new List<R>();
		driver.SubmitRanking(0, 43, ERankingAggregation.Best, second.Add);
		AGSLeaderboardsClient.RaiseSubmitScoreFailed("best_score", "offline");
		AGSLeaderboardsClient.RaiseSubmitScoreSucceeded("best_score");
		// Index 3 has no configured leaderboard, so the call returns ErrorUnknown and its callback
		// also gets ErrorUnknown, unlike the Google driver's ErrorAborted.
		Assert.Equal(R.ErrorUnknown, driver.SubmitRanking(3, 1, ERankingAggregation.Best, _results.Add));
		Assert.Equal(new[] { R.Success, R.ErrorUnknown }, _results);
		// Each submit's callback gets only the next reply for its leaderboard, so the success
		// raised after the failure reaches neither list.
		Assert.Equal(new[] { R.ErrorUnknown }, second);

		Assert.True(center.HasExternalSystemUI(EUserGameCenterSytemUI.Leaderboards));
		Assert.False(center.HasExternalSystemUI(EUserGameCenterSytemUI.GLOBAL_UI));
		center.ShowAchievementsUI();
		center.ShowAllLeaderboardsUI();
		Assert.Contains("ShowAchievementsOverlay", Log);
		Assert.Contains("ShowLeaderboardsOverlay", Log);
	}

	[Fact]
	public void WithoutAGameCentrePlugInThereIsNoDriver()
	{
		UserGameCenter center = UserGameCenter.Instance;
		center.Initialize(_results.Add);
		center.SignIn(_results.Add);
		// With no plug-in there is no driver, so Initialize and SignIn both answer ErrorAborted.
		Assert.Equal(new[] { R.ErrorAborted, R.ErrorAborted }, _results);
		Assert.False(center.IsSignedIn());
		Assert.False(center.HasExternalSystemUI(EUserGameCenterSytemUI.Achievements));
	}

	[Fact]
	public void FacebookOffAndroidGivesNothing()
	{
		Assert.False(Facebook.Instance.IsEnabled());
		FacebookAndroid facebook = new FacebookAndroid();
		facebook.Initialize();
		Assert.False(facebook.IsSessionValid());
		// Off Android, FacebookAndroid gives an empty token and an expiry of zero.
		Assert.Equal(string.Empty, facebook.GetAccessToken());
		Assert.Equal(0, facebook.GetExpirationDate());
	}

	[Fact]
	public void FacebookReachesTheJavaPlugInWithItsParameters()
	{
		const string plugin = "com.valbezo.facebook.FacebookPlugin.";
		Plugins("com.valbezo.facebook");
		// The plug-in returns the expiry as a string, and GetExpirationDate parses it into an
		// integer.
		AndroidJavaObject.Answers[plugin + "getExpirationDate"] = a => "1700000000";
		Assert.True(Facebook.Instance.IsEnabled());
		Assert.Contains(plugin + "initialize()", Log);

		FacebookAndroid facebook = new FacebookAndroid();
		facebook.Initialize();
		Assert.Equal(1700000000, facebook.GetExpirationDate());
		// Each dictionary value goes into an android Bundle by its type, strings through putString
		// and byte arrays through putByteArray, and the bundle is then passed to showDialog.
		facebook.ShowDialog("feed", new Dictionary<string, object> { { "name", "Cavemen" }, { "picture", new byte[] { 1, 2 } } });
		Assert.Contains("android.os.Bundle.putString(java.lang.String(name), java.lang.String(Cavemen))", Log);
		Assert.Contains("android.os.Bundle.putByteArray(java.lang.String(picture), [1, 2])", Log);
		Assert.Contains(plugin + "showDialog(feed, android.os.Bundle())", Log);
	}
}
