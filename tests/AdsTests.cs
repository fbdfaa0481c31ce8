using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Valbezo;
using Xunit;

public class AdsTests : EngineTest
{
	/// <summary>
	/// Prefix under which the AMA plug-in's Java calls show up in the log; tests append the method
	/// name, as in Ama + "cacheInterstitial()".
	/// </summary>
	const string Ama = "com.valbezo.ads.AmaAdsPlugin.";

	/// <summary>
	/// The plug-in names go to Plugins before InitAllAds, so each test picks which providers exist;
	/// the singleton is returned so calls can be chained.
	/// </summary>
	static Ads InitWith(params string[] plugins)
	{
		Plugins(plugins);
		Ads.Instance.InitAllAds();
		return Ads.Instance;
	}

	/// <summary>
	/// Reads a non-public instance field of Ads.Instance by reflection; if the field is renamed,
	/// GetField gives null and the read throws, and a field of another type fails the cast to T.
	/// </summary>
	static T Private<T>(string field)
	{
		return (T)typeof(Ads).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Ads.Instance);
	}

	static List<IAdsInterstialProvider> Interstitials { get { return Private<List<IAdsInterstialProvider>>("_interstitialProviders"); } }
	static List<IAdsOfferProvider> Offers { get { return Private<List<IAdsOfferProvider>>("_offerProviders"); } }

	/// <summary>
	/// Plays the AMA plug-in's native answer by sending the message to the manager GameObject by
	/// name, so the ads plug-in must have been initialized first for the object to be found.
	/// </summary>
	static void AmaAnswers(string message, string value)
	{
		GameObject.Find("ValbezoAmaAdsAndroidManager").SendMessage(message, value);
	}

	[Fact]
	public void EachEnabledPlugInAddsItsProviderAndCaches()
	{
		// Turns on flurry ads and autocache; the "Autocache is enabled" log line asserted below
		// depends on the second pair.
		PlatformVariables("valbezo.flurry.ads.available", "true", "valbezo.ads.autocache", "true");
		InitWith("com.valbezo.chartboost", "com.valbezo.ads", "com.valbezo.tapjoy", "com.valbezo.tokenads", "com.valbezo.applifier",
			"com.valbezo.burstly", "com.valbezo.mopub", "com.valbezo.metaps", "com.valbezo.flurry", "com.valbezo.millenialmedia", "com.valbezo.brandboost");
		Assert.True(Ads.IsEnable);
		// Interstitials keep the order the plug-ins were given in, while MoPub goes to the splash
		// field and BrandBoost to neither list.
		Assert.Equal(new[] { "Chartboost", "AmaAdsAndroid", "MillenialMediaAndroid" }, Interstitials.Select(p => p.GetType().Name));
		Assert.Equal(new[] { "TapjoyAndroid", "TokenAdsAndroid", "ApplifierAndroid", "BurstlyAndroid", "MetapsAndroid", "FlurryAppCircleAndroid" }, Offers.Select(p => p.GetType().Name));
		MoPubAndroid splash = Private<MoPubAndroid>("_splashInterstitialProvider");
		// The splash provider caches under the "splash" tag, whereas Chartboost caches with an
		// empty tag, hence its trailing space.
		Assert.Equal(new[] { "Initialize", "CacheInterstitial splash" }, splash.Calls);
		Assert.Equal(new[] { "Initialize", "CacheInterstitial " }, Chartboost.Instance.Calls);
		// The AMA plug-in has no Calls list; its cache request is seen only as a logged Java call.
		Assert.Contains(Ama + "cacheInterstitial()", Log);
		Assert.All(Offers.Cast<StandInOfferProvider>(), p => Assert.Contains("CacheOffer", p.Calls));
		Assert.Contains("Autocache is enabled", Log);
		Assert.NotNull(Ads.Instance.BackNavigationAndroidHandler);
	}

	[Fact]
	public void AdsAreOffByPlatformCoppaPremiumOrPlayerChoice()
	{
		PlatformVariables("valbezo.ads.disable", "true");
		Assert.False(AdsEnabledWith("com.valbezo.chartboost"));

		Restart();
		PlatformVariables();
		// With playerAge at 10 the same plug-in gives no ads, and raising it to 13 turns them back
		// on.
		Valbezo.Game.UserSettings.Instance.SetStoredValue(Valbezo.Game.EEnvDict.Player, "playerAge", 10);
		Assert.False(AdsEnabledWith("com.valbezo.chartboost"));
		Valbezo.Game.UserSettings.Instance.SetStoredValue(Valbezo.Game.EEnvDict.Player, "playerAge", 13);
		Assert.True(AdsEnabledWith("com.valbezo.chartboost"));

		BuildConfig("valbezo.application.type", "premium");
		Assert.False(AdsEnabledWith("com.valbezo.chartboost"));
		// Clears the premium type again so the later checks are not off for that reason.
		BuildConfig("valbezo.application.type", null);

		// DisableAds keeps ads off even through a new InitAllAds, leaving no interstitials.
		Ads.DisableAds();
		Assert.False(Ads.IsEnable);
		Assert.False(AdsEnabledWith("com.valbezo.chartboost"));
		Assert.Empty(Interstitials);
		// Starts at true so the assertion below proves the callback ran and reported false.
		bool answer = true;
		Ads.Instance.ShowSplashInterstitial(r => answer = r);
		Assert.False(answer);
	}

	bool AdsEnabledWith(string plugin)
	{
		InitWith(plugin);
		return Ads.IsEnable;
	}

	[Fact]
	public void SplashIsShownByItsProviderOrFallsBackToAnInterstitial()
	{
		InitWith("com.valbezo.mopub", "com.valbezo.millenialmedia");
		MoPubAndroid splash = Private<MoPubAndroid>("_splashInterstitialProvider");
		// The splash is shown even though the log says MoPub had not cached it.
		splash.ShowAnswer = true;
		bool shown = false;
		Ads.Instance.ShowSplashInterstitial(r => shown = r);
		Assert.True(shown);
		Assert.Contains("Splash Interstitial MoPubAndroid NOT CACHED", Log);

		// Without MoPub there is no splash provider, so the request goes to the cached
		// MillenialMedia interstitial, as its ShowInterstitial call shows.
		Restart();
		InitWith("com.valbezo.millenialmedia");
		MillenialMediaAndroid plain = (MillenialMediaAndroid)Interstitials[0];
		plain.CacheAnswer = plain.ShowAnswer = true;
		Ads.Instance.CacheInterstitial(string.Empty, null);
		shown = false;
		Ads.Instance.ShowSplashInterstitial(r => shown = r);
		Assert.True(shown);
		Assert.Contains("ShowInterstitial ", plain.Calls);
	}

	[Fact]
	public void InterstitialsAreCachedAndShownInTurn()
	{
		PlatformVariables("valbezo.ads.autocache", "true");
		InitWith("com.valbezo.chartboost", "com.valbezo.ads", "com.valbezo.millenialmedia");
		Chartboost first = Chartboost.Instance;
		MillenialMediaAndroid third = (MillenialMediaAndroid)Interstitials[2];
		first.CacheAnswer = first.ShowAnswer = third.CacheAnswer = third.ShowAnswer = true;

		// Nullable, so Assert.False also fails if the callback never ran.
		bool? shown = null;
		Ads.Instance.ShowInterstitial(string.Empty, r => shown = r);
		Assert.False(shown);
		// Nothing is cached yet, so each of the three providers logs NOT CACHED once; splitting on
		// the text gives one more piece than there are matches, hence the minus one.
		Assert.Equal(3, Log.Split("NOT CACHED").Length - 1);

		// Caching rotates from the last provider that cached: the AMA plug-in first, which fails.
		bool? cached = null;
		Ads.Instance.CacheInterstitial(string.Empty, r => cached = r);
		// Still null because the AMA plug-in answers by message; the request only reports once
		// that answer arrives, and it ends true even though the AMA cache failed.
		Assert.Null(cached);
		AmaAnswers("OnCacheInterstitial", "failure");
		Assert.True(cached);
		Ads.Instance.CacheInterstitial(string.Empty, r => cached = r);
		// Skip(2) passes over the Initialize call and the cache made at init, so this checks that
		// the second request reached Chartboost.
		Assert.Contains("CacheInterstitial ", first.Calls.Skip(2));

		// Cleared so the assertions below see only calls made by the next two shows.
		third.Calls.Clear();
		first.Calls.Clear();
		Ads.Instance.ShowInterstitial(string.Empty, r => shown = r);
		Assert.True(shown);
		// Auto-caching goes to the provider that showed the ad.
		Assert.Equal(new[] { "ShowInterstitial ", "CacheInterstitial " }, third.Calls);
		Assert.Empty(first.Calls);
		// The next show goes to Chartboost, which then gets the auto-cache in turn.
		Ads.Instance.ShowInterstitial(string.Empty, r => shown = r);
		Assert.Equal(new[] { "ShowInterstitial ", "CacheInterstitial " }, first.Calls);
	}

	[Fact]
	public void OneInterstitialShowAndOneCacheAtATime()
	{
		PlatformVariables("valbezo.ads.autocache", "true");
		InitWith("com.valbezo.chartboost", "com.valbezo.ads");
		// Makes the AMA plug-in report a cached interstitial, so the show goes to it and stays
		// pending until its answer.
		AndroidJavaObject.Answers[Ama + "isInterstitialCached"] = a => true;
		bool? shown = null, second = null;
		Ads.Instance.ShowInterstitial(string.Empty, r => shown = r);
		// A second show while one is pending is refused at once with false.
		Ads.Instance.ShowInterstitial(string.Empty, r => second = r);
		Assert.False(second);
		Assert.Contains("already showing an interstistial", Log);
		// Cleared so the next log check sees only what follows the AMA answer.
		ClearLog();
		AmaAnswers("OnShowInterstitial", "success");
		// The plug-in answers later: auto-caching still goes to it, the provider that showed.
		Assert.Contains(Ama + "cacheInterstitial()", Log);
		// Chartboost got nothing beyond its init calls, so the cache after the show did not go
		// elsewhere.
		Assert.Equal(new[] { "Initialize", "CacheInterstitial " }, Chartboost.Instance.Calls);
		// The show result waits for the answer to the cache that follows it, and arrives as true
		// with that answer.
		Assert.Null(shown);
		AmaAnswers("OnCacheInterstitial", "success");
		Assert.True(shown);

		bool? cached = null;
		Ads.Instance.CacheInterstitial(string.Empty, r => cached = r);
		// Likewise, a second cache while one is pending is refused with false.
		Ads.Instance.CacheInterstitial(string.Empty, r => second = r);
		Assert.False(second);
		Assert.Contains("already caching an interstistial", Log);
		AmaAnswers("OnCacheInterstitial", "success");
		Assert.True(cached);
	}

	/// <summary>
	/// Tapjoy becomes a wall and TokenAds an offer video, both with offers; only the video is set
	/// to answer true to a show.
	/// </summary>
	static StandInOfferProvider[] WallAndVideo()
	{
		InitWith("com.valbezo.tapjoy", "com.valbezo.tokenads");
		StandInOfferProvider wall = (StandInOfferProvider)Offers[0], video = (StandInOfferProvider)Offers[1];
		wall.Features = ERewardedAdsType.E_REWARDED_ADS_TYPE_WALL;
		video.Features = ERewardedAdsType.E_REWARDED_ADS_TYPE_OFFER_VIDEO;
		wall.OfferAvailable = video.OfferAvailable = true;
		video.ShowAnswer = true;
		return new[] { wall, video };
	}

	[Fact]
	public void RewardedAdsTryTheWallFirstAndFallBackWhenAsked()
	{
		StandInOfferProvider[] providers = WallAndVideo();
		List<bool> answers = new List<bool>();
		// With ANY, the wall's ShowOfferwall is tried first, then the video's ShowOffer gives
		// true; the WALL-only request then gives false and the VIDEO one true.
		Ads.Instance.ShowRewardedAds(ERewardedAdsType.E_REWARDED_ADS_TYPE_ANY, false, answers.Add);
		Assert.Equal(new[] { "Initialize", "CacheOffer", "ShowOfferwall" }, providers[0].Calls);
		Assert.Equal(new[] { "Initialize", "CacheOffer", "ShowOffer" }, providers[1].Calls);
		Ads.Instance.ShowRewardedAds(ERewardedAdsType.E_REWARDED_ADS_TYPE_WALL, false, answers.Add);
		Ads.Instance.ShowRewardedAds(ERewardedAdsType.E_REWARDED_ADS_TYPE_OFFER_VIDEO, false, answers.Add);
		Assert.Equal(new[] { true, false, true }, answers);
		// Each request has already answered before the next starts, so none is refused as a
		// duplicate.
		Assert.DoesNotContain("already showing an offer", Log);

		Restart();
		providers = WallAndVideo();
		// With the second argument true, a failed WALL request falls back to the video provider;
		// answers keeps its three earlier entries, so this is index 3.
		Ads.Instance.ShowRewardedAds(ERewardedAdsType.E_REWARDED_ADS_TYPE_WALL, true, answers.Add);
		Assert.True(answers[3]);
		Assert.Contains("ShowOffer", providers[1].Calls);

		Assert.True(Ads.Instance.IsRewardedAdsAvailable(ERewardedAdsType.E_REWARDED_ADS_TYPE_OFFER_VIDEO));
		providers[1].OfferAvailable = false;
		Assert.False(Ads.Instance.IsRewardedAdsAvailable(ERewardedAdsType.E_REWARDED_ADS_TYPE_OFFER_VIDEO));
		// ANY is still available through the wall, and HasFeature below does not depend on
		// OfferAvailable.
		Assert.True(Ads.Instance.IsRewardedAdsAvailable(ERewardedAdsType.E_REWARDED_ADS_TYPE_ANY));
		Assert.True(Ads.Instance.HasFeature(ERewardedAdsType.E_REWARDED_ADS_TYPE_OFFER_VIDEO));
	}

	[Fact]
	public void OffersAreCachedByFeatureAndCoinsCollectedUntilSpent()
	{
		InitWith("com.valbezo.tapjoy", "com.valbezo.tokenads", "com.valbezo.applifier");
		StandInOfferProvider[] providers = Offers.Cast<StandInOfferProvider>().ToArray();
		providers[0].Features = providers[2].Features = ERewardedAdsType.E_REWARDED_ADS_TYPE_WALL;
		providers[1].Features = ERewardedAdsType.E_REWARDED_ADS_TYPE_OFFER_VIDEO;

		bool? cached = null;
		Ads.Instance.CacheOffer(ERewardedAdsType.E_REWARDED_ADS_TYPE_OFFER_VIDEO, r => cached = r);
		// The request is answered false here.
		Assert.False(cached);
		// Init caches each provider once, and only the OFFER_VIDEO provider is asked again.
		Assert.Equal(new[] { 1, 2, 1 }, providers.Select(p => p.Calls.Count(c => c == "CacheOffer")));

		providers[0].Coins = 10;
		providers[2].Coins = 5;
		List<OfferData> found = null;
		Ads.Instance.CheckRewardedCoinsOnAds(ERewardedAdsType.E_REWARDED_ADS_TYPE_ANY, list => found = list.ToList());
		// TokenAds has no coins and gives no entry; Applifier's entry comes first although it is
		// the last provider.
		Assert.Equal(new[] { "ApplifierAndroid 5", "TapjoyAndroid 10" }, found.Select(o => o.Context + " " + o.Amount));

		List<OfferData> meanwhile = null;
		// A second check while the first list is unspent gives an empty list.
		Ads.Instance.CheckRewardedCoinsOnAds(ERewardedAdsType.E_REWARDED_ADS_TYPE_ANY, list => meanwhile = list.ToList());
		Assert.Empty(meanwhile);

		Ads.Instance.SpendRewardCoins(found);
		Assert.Contains("SpendCoins TapjoyAndroid 10", providers[0].Calls);
		Assert.Contains("SpendCoins ApplifierAndroid 5", providers[2].Calls);
		// Spending the same list again is refused and logged instead of reaching the providers.
		Ads.Instance.SpendRewardCoins(found);
		Assert.Contains("not checking rewarded coins", Log);
	}

	[Fact]
	public void AmaPlugInAnswersThroughItsManager()
	{
		InitWith("com.valbezo.ads");
		AmaAdsAndroid ama = ValbezoAmaAdsAndroidManager._driver;
		List<OfferData> received = new List<OfferData>();
		ama.CheckOfferwallCoins(received.Add);
		// "tapjoy/25" gives amount 25 and context tapjoy; an error answer gives amount 0, no
		// context and the error text.
		AmaAnswers("OnOfferwallCoinsReceived", "tapjoy/25");
		ama.CheckOfferwallCoins(received.Add);
		AmaAnswers("OnOfferwallCoinsError", "timeout");
		AmaAnswers("OnOfferwallCoinsReceived", "tapjoy/5");
		// Each check takes one answer, so the third message finds no listener and is only logged.
		Assert.Contains("OnOfferwallCoinsReceived: no listener", Log);
		// The first entry has an empty error string, hence the trailing space.
		Assert.Equal(new[] { "25 tapjoy ", "0  timeout" }, received.Select(o => o.Amount + " " + o.Context + " " + o.ErrorString));
		Assert.All(received, o => Assert.Same(ama, o.Provider));

		bool? back = null;
		ama.ShowOfferwall(r => back = r);
		Assert.Contains(Ama + "showOfferwall()", Log);
		// The offerwall result comes on resuming, not on pausing.
		EngineLoop.SendApplicationPause(true);
		Assert.Null(back);
		EngineLoop.SendApplicationPause(false);
		Assert.True(back);

		// Off Android, a fresh AMA provider answers a show with false at once.
		Application.platform = RuntimePlatform.LinuxPlayer;
		AmaAdsAndroid offDevice = new AmaAdsAndroid();
		offDevice.Initialize();
		bool? answer = null;
		offDevice.ShowInterstitial("splash", r => answer = r);
		Assert.False(answer);
	}

	[Fact]
	public void BrandBoostOfferWhenItsPlugInIsThere()
	{
		// Without the BrandBoost plug-in there is no offer, and a show request only logs that
		// Brandboost is null.
		InitWith("com.valbezo.chartboost");
		Assert.False(Ads.Instance.IsBrandBoostOfferAvailable());
		Ads.Instance.ShowBrandBoostOffer(s => { });
		Assert.Contains("Brandboost is null", Log);

		InitWith("com.valbezo.brandboost");
		BrandBoostAndroid brandBoost = Private<BrandBoostAndroid>("_brandBoost");
		brandBoost.OfferAvailable = true;
		// The string set here is what the show callback receives when the offer ends.
		brandBoost.OfferAnswer = "cavemen2";
		Assert.True(Ads.Instance.IsBrandBoostOfferAvailable());
		string ended = null;
		Ads.Instance.ShowBrandBoostOffer(s => ended = s);
		Assert.Equal("cavemen2", ended);
	}
}
