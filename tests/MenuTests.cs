/*
 * Drives the cavemen main menu through a built scene, reading its private fields by reflection to
 * check which screens, popups and buttons are visible. Each test first seeds plugins, build config
 * or saved values, then calls Start, which builds the scene and runs two frames. Press sends a
 * button message and then runs 0.6 seconds of engine time, long enough for a screen switch to end.
 * Log collects the calls made toward the native side, so sign-in, billing and ad requests are
 * checked as strings.
 */
using UnityEngine;
using Valbezo;
using Valbezo.Cool;
using Valbezo.Game;
using Xunit;

public class MenuTests : EngineTest
{
	MainMenuCavemenScreen _menu;

	/// <summary>
	/// Reads a private instance field of the menu by name. If no field has that name, GetField
	/// returns null and the call throws, so these names must stay in step with the menu class.
	/// </summary>
	T Field<T>(string name)
	{
		return (T)typeof(MainMenuCavemenScreen).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(_menu);
	}

	/// <summary>
	/// Uses activeInHierarchy rather than activeSelf, so a child under a hidden parent counts as
	/// hidden.
	/// </summary>
	bool Shown(string field) { return Field<Component>(field).gameObject.activeInHierarchy; }

	void Start()
	{
		_menu = CavemenScenes.BuildMenuScene();
		EngineLoop.RunFrame();
		EngineLoop.RunFrame();
	}

	void Press(string message)
	{
		_menu.SendMessage(message);
		EngineLoop.RunFor(0.6f);
	}

	[Fact]
	public void FirstStartShowsSplashGoogleInvitationThenDailyGift()
	{
		// No SplashFirstStart value is stored here, unlike the later-start test, so this start
		// runs the first-start path.
		Plugins("com.valbezo.mopub", "com.valbezo.googleplaygameservice");
		Start();
		Assert.True(ValbezoGame.IsInitialized);
		Assert.Same(_menu, CavemenSingleton.MainMenuCavemenScreen);
		// The splash provider is a private field of Ads.Instance; its recorded calls show the
		// splash interstitial was requested during start-up.
		Assert.Contains("ShowInterstitial splash", ((StandInInterstitialProvider)typeof(Ads).GetField("_splashInterstitialProvider", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Ads.Instance)).Calls);
		GoogleRegisterPopup google = Field<GoogleRegisterPopup>("_GoogleRegisterPopup");
		Assert.True(google.gameObject.activeInHierarchy);
		Assert.Equal("Google Play Games", google._title.GetComponent<UILabel>().text);
		Assert.False(Shown("_dailyGift"));

		// Accepting the invitation sends the sign-in call, and only then does the daily gift
		// appear, so the two popups are chained rather than shown together.
		google.OnYes();
		Assert.Contains("GooglePlayGameServicePlugin.signIn()", Log);
		DailyGiftPopup gift = Field<DailyGiftPopup>("_dailyGift");
		Assert.True(gift.gameObject.activeInHierarchy);
		gift.OnTake();
		// Taking the gift gives 100 coins and marks today's gift as used.
		Assert.Equal(100, Shop.Instance.CurrentMoney);
		Assert.False(DailyGiftManager.Instance.TodayGiftAvailable);
		Assert.False(InterstitialManager.ActivateInterstitials);
	}

	[Fact]
	public void LaterStartShowsInterstitialsAndTheGift()
	{
		Plugins("com.valbezo.googleplaygameservice", "com.valbezo.millenialmedia");
		// Marking the splash as already shown makes this a later start, where interstitials are on
		// and the sign-in invitation is skipped.
		UserSettings.Instance.SetStoredValue(EEnvDict.PERSITENT, "SplashFirstStart", false);
		Start();
		Assert.True(InterstitialManager.ActivateInterstitials);
		Assert.False(Shown("_GoogleRegisterPopup"));
		Assert.True(Shown("_dailyGift"));
		Field<DailyGiftPopup>("_dailyGift").OnTake();

		// Back on the menu: an interstitial is asked for, then the gift (taken today: none).
		Press("OnOptions");
		// Returning to the menu with no transition is the point where the interstitial and the
		// gift are asked for again.
		NavigationManager.LaunchSwitchStatic(Field<UIPanel>("_optionsMenu"), _menu.GetComponent<UIPanel>(), ETransitionType.None);
		// The logged call shows the interstitial request reached the second ad plugin enabled
		// above.
		Assert.Contains("MillenialMediaAndroid(0)", Log);
		Assert.False(Shown("_dailyGift"));
	}

	[Fact]
	public void LabelsAndButtonsFollowTheSaveAndTheBuild()
	{
		// The best score shown is the highest of the three difficulties: 200, 500 and 300 give
		// 500.
		UserSettings.Instance.SetStoredValue(EEnvDict.PERSITENT, "HighScore_E_DIFFICULTY_EASY", 200);
		UserSettings.Instance.SetStoredValue(EEnvDict.PERSITENT, "HighScore_E_DIFFICULTY_NORMAL", 500);
		UserSettings.Instance.SetStoredValue(EEnvDict.PERSITENT, "HighScore_E_DIFFICULTY_HARD", 300);
		UserSettings.Instance.SetStoredValue(EEnvDict.PERSITENT, "TutorialEnded", true);
		// Coins are stored in the Shop dictionary, not in the persistent one.
		UserSettings.Instance.SetStoredValue(EEnvDict.Shop, "Coins", 70);
		Start();
		Assert.Equal("70", Field<UILabel>("_money").text);
		Assert.Equal("500", Field<UILabel>("_bestScore").text);
		Assert.True(Field<GameObject>("_shopButton").activeSelf);
		Assert.True(Field<GameObject>("_leaveButton") != null);
		Assert.True(Shown("_getMoreGameButton"));
		// No plugins are enabled in this test, so the social button and the game-centre panel stay
		// hidden.
		Assert.False(Shown("_facebookButton"));
		Assert.False(Field<GameObject>("_panelGameCenterGoogle").activeSelf);

		Press("OnGetMoreGames");
		Assert.True(GetMoreGames.instance._panel.gameObject.activeInHierarchy);
		Press("OnLeave");
		// Leave asks for a confirmation popup instead of quitting straight away.
		Assert.True(NotificationsManager.DisplayingPopup);
	}

	[Fact]
	public void PremiumOwnsTheMultiplierAndHasNoOffersOrLeaveWithoutTheVariable()
	{
		BuildConfig("valbezo.application.type", "premium");
		// A null value leaves the quit-button variable unset, and the test expects no leave button
		// at all.
		BuildConfig("valbezo.displayQuitButton", null);
		Start();
		Assert.True(Shop.Instance.GetGameItem("CoinMultiplierItem1").IsOwned);
		Assert.True(Field<UIButton>("_offersButton") == null);
		Assert.True(Field<GameObject>("_leaveButton") == null);
		Assert.False(Field<GameObject>("_shopButton").activeSelf);
	}

	[Fact]
	public void PlayLoadsTheTutorialOrSwitchesToTheGameModes()
	{
		Start();
		// Starting the load hides the menu, shows the loading panel and plays the start sound
		// before any level is requested.
		_menu.StartLoadingInGame();
		Assert.True(Shown("_loadingPanel"));
		Assert.False(_menu.gameObject.activeInHierarchy);
		Assert.Contains("PlaySound StartGame", Log);
		EngineLoop.RunFor(0.1f);
		// The game's levels are not in this build: the load is refused and the scene stays.
		Assert.Contains("Level 'Tutorial' couldn't be loaded", Log);
		Assert.NotNull(GameObject.Find("LoadingPanel"));

		EngineLoop.Reset();
		// The destroyed screen is let go, not merely equal to null.
		Assert.Null((object)CavemenSingleton.MainMenuCavemenScreen);
		// Reset and Restart give the second part a fresh scene, in which the tutorial is marked as
		// ended before the menu is built.
		Restart();
		UserSettings.Instance.SetStoredValue(EEnvDict.PERSITENT, "TutorialEnded", true);
		Start();
		_menu.StartLoadingInGame();
		EngineLoop.RunFor(0.6f);
		// With the tutorial ended, play switches to the game-mode screen instead of loading a
		// level.
		Assert.Same(Field<UIPanel>("_gameModeMenu"), NavigationManager.CurrentScreen);
	}

	[Fact]
	public void MenuButtonsSwitchOrSlideInTheirScreens()
	{
		Start();
		// Each pair holds the message to send and the private panel field expected to become the
		// current screen.
		foreach (string[] button in new[] { new[] { "OnOptions", "_optionsMenu" }, new[] { "OnFacebook", "_facebookMenu" }, new[] { "OnOffers", "_offersMenu" } })
		{
			Press(button[0]);
			Assert.Same(Field<UIPanel>(button[1]), NavigationManager.CurrentScreen);
			// Switching back with no transition restores the menu, so every button starts from the
			// same state.
			NavigationManager.LaunchSwitchStatic(NavigationManager.CurrentScreen, _menu.GetComponent<UIPanel>(), ETransitionType.None);
		}
		// The profile screen slides in rather than switching: its tween starts 1280 units to the
		// right and ends at 0, and the menu is hidden once the slide is over.
		_menu.OnProfil();
		Assert.True(Shown("_profilMenu"));
		Assert.Equal(1280f, Field<UIPanel>("_profilMenu").GetComponent<TweenPosition>().from.x, 1);
		EngineLoop.RunFor(0.6f);
		Assert.False(_menu.gameObject.activeInHierarchy);
		Assert.Equal(0f, Field<UIPanel>("_profilMenu").transform.localPosition.x, 1);
	}

	[Fact]
	public void GameCentreButtonsFollowTheDriverAndSignIn()
	{
		Plugins("com.valbezo.googleplaygameservice");
		UserSettings.Instance.SetStoredValue(EEnvDict.PERSITENT, "SplashFirstStart", false);
		Start();
		Assert.True(Shown("_signInBtnGoogle"));
		Assert.False(Shown("_achievementsBtnGoogle"));

		// isSignedIn is made to answer true before the login click, so the handler for the sign-in
		// result finds a signed-in user.
		AndroidJavaObject.Answers["com.valbezo.googleplaygameservice.GooglePlayGameServicePlugin.isSignedIn"] = a => true;
		_menu.SendMessage("OnGoogleLoginClick");
		// The success result reaches the manager object as a message, the way a native callback
		// would deliver it.
		GameObject.Find("ValbezoGooglePlayServiceAndroidManager").SendMessage("OnSignIn", "success");
		Assert.False(Shown("_signInBtnGoogle"));
		Assert.True(Shown("_achievementsBtnGoogle"));
		Assert.True(Shown("_leaderboardsBtnGoogle"));
		Press("OnGoToAchievements");
		Press("OnGoToLeaderboards");
		Assert.Contains("GooglePlayGameServicePlugin.showAchievementsUI()", Log);
		Assert.Contains("GooglePlayGameServicePlugin.showAllLeaderboardsUI()", Log);
	}
}
