using System;
using System.Collections.Generic;

namespace Valbezo
{
    #region structs

    /// <summary>
    /// Allow the GameController to know if it should check for offers coming from an ads provider
    /// </summary>
    public struct OfferData
    {
        private int amount;                 // Number of coins
        private string errorString;         // Error string - mainly for debugging. Should be null if no error.
        private IAdsOfferProvider provider; // The provider - for debugging/tracking purpose
        private string context;             // The context associated with the offer - for debugging/tracking purpose

        public OfferData(int inAmount, string inErrorString, IAdsOfferProvider inProvider, string inContext)
        {
            this.amount = inAmount;
            this.errorString = inErrorString;
            this.provider = inProvider;
            this.context = inContext;
        }

        public int Amount { get { return amount; } }

        public string ErrorString { get { return errorString; } }

        public IAdsOfferProvider Provider { get { return provider; } }

        public string Context { get { return context; } }
    }

    #endregion

    public class Ads
    {
        #region fields

        // Is the ads plugin should work or not?
        static private bool _bAdsEnabled;

        // The splash interstitial
        private IAdsInterstialProvider _splashInterstitialProvider;

        // The collection of providers
        List<IAdsInterstialProvider> _interstitialProviders;

        // The banner provider
        private IAdsBannerProvider _bannerProvider;

        // Displaying banner?
        static bool _bDisplayingBanner;

        // JUST For Debuging Purposes
        static bool _bAutoCache;

        // List of offer providers
        private List<IAdsOfferProvider> _offerProviders;

        // The bubbles provider - If no provider is found, bubbles are disable by default
        private IAdsBubbleProvider _bubbleProvider;

        // CrossPromo - might be null (commercial deals might allow for it)
        private BrandBoostAndroid _brandBoost;

        // The action to call for handling back navigation
        public Action _backNavigationAndroidHandler;
        

        // Handling reentrancy of caching and showing interstitials
        bool _isAlreadyCachingInterstitial;
        int _currentCacheInterstitialIndice;
        int _startCacheInterstitialIndice;
        bool _isAlreadyShowingInterstitial;
        int _currentShowInterstitialIndice;
        int _startShowInterstitialIndice;

        // Handling reentrancy of caching and showing offers from the ads providers
        bool _isAlreadyShowingOffer;
        int _currentShowOfferIndice;
        int _startShowOfferIndice;
        bool _isAlreadyCachingOffer;
        int _currentCacheOfferIndice;
        int _startCacheOfferIndice;

        // Checking rewarded offers available
        bool _isAlreadyCheckingCoinsOnAds;
        int _currentCheckCoinsIndice;

        // Private array to cache the offers available and sent by the check function
        private List<OfferData> serverCoinsAvailableForPlayerList = new List<OfferData>();

        #endregion
        #region c&d
        // Constructor
        public Ads ()
        {
            // Assume ads are disabled by default so that calls to the provider return currently false.
            _bAdsEnabled = false;
        }
        #endregion
        // SINGLETON :
        static Ads _instance = null;
        #region singleton accessors
        static public bool IsEnable { get { return _bAdsEnabled; } }
        static public Ads Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Ads();
                }
                return _instance;
            }
        }
        public Action BackNavigationAndroidHandler { get { return _backNavigationAndroidHandler; } }
        #endregion

        // Ads initialisation, including privacy compliance.
        public void InitAllAds()
        {
            // Create the list of providers
            _interstitialProviders = new List<IAdsInterstialProvider>();
            _offerProviders = new List<IAdsOfferProvider>();

            // COPPA & Ads
            if (PlatformBridge.Instance.GetBuildConfigVariable("valbezo.ads.disable") == "true")
            {
                _bAdsEnabled = false;
            }
            else if ( !TermsCOPPA.Instance.IsAgeCriteriaMet( ) )
            {
                _bAdsEnabled = false;
            }
            else if ( BuildConfigVariables.Instance.GetVariable("valbezo.application.type") == "premium" )
            {
                _bAdsEnabled = false;  // premium = no ad
            }
            else
            {
                bool hasAdsDisabled = false;
                Valbezo.Game.UserSettings.Instance.GetStoredValue ( Valbezo.Game.EEnvDict.Player, "adsDisabled", out hasAdsDisabled ); 
                _bAdsEnabled = !hasAdsDisabled;
            }

            // On this early return no provider is created, so the provider lists stay empty and
            // later calls fall back to the disabled or no-provider paths.
            if (!_bAdsEnabled)
            {
                UnityEngine.Debug.Log("[Ads] Ads are disabled" );
                return;
            }

            // Chartboost
            if (PlatformBridge.Instance.IsPluginEnabled("com.valbezo.chartboost"))
            {
                ValbezoDebug.Log("[Ads] Chartboost enabled" );
                Chartboost.Instance.Initialize();
                // Several plugins may set the splash provider. The last enabled one in this order
                // wins: Chartboost, then AMA, then MoPub.
                _splashInterstitialProvider = Chartboost.Instance;
                _interstitialProviders.Add(Chartboost.Instance);
                // Only Chartboost sets the back-navigation handler, so without it
                // BackNavigationAndroidHandler returns null.
                _backNavigationAndroidHandler = Chartboost.Instance.OnBackPressed;
            }

            // AMA Ads
            if (PlatformBridge.Instance.IsPluginEnabled("com.valbezo.ads"))
            {
                ValbezoDebug.Log("[Ads] AMA ads enabled");
                AmaAdsAndroid amaAds = new AmaAdsAndroid();
                amaAds.Initialize();
                _interstitialProviders.Add(amaAds);
                _splashInterstitialProvider = amaAds;
            }

            // Tapjoy
            if (PlatformBridge.Instance.IsPluginEnabled("com.valbezo.tapjoy"))
            {
                ValbezoDebug.Log("[Ads] Tapjoy enabled");
                TapjoyAndroid tapjoy = new TapjoyAndroid();
                tapjoy.Initialize();
                _offerProviders.Add(tapjoy);
            }

            // Token ads
            if (PlatformBridge.Instance.IsPluginEnabled("com.valbezo.tokenads"))
            {
                ValbezoDebug.Log("[Ads] TokenAds enabled");
                TokenAdsAndroid tokenAds = new TokenAdsAndroid();
                tokenAds.Initialize();
                _offerProviders.Add(tokenAds);
            }

            // Applifier
            if (PlatformBridge.Instance.IsPluginEnabled("com.valbezo.applifier"))
            {
                ValbezoDebug.Log("[Ads] Applifier enabled" )  ;              
                ApplifierAndroid applifierAds = new ApplifierAndroid();
                applifierAds.Initialize();
                _offerProviders.Add(applifierAds );
            }

            // Burstly
            if (PlatformBridge.Instance.IsPluginEnabled("com.valbezo.burstly"))
            {
                ValbezoDebug.Log("[Ads] Burstly enabled" );
                BurstlyAndroid burstly = new BurstlyAndroid();
                burstly.Initialize();
                _offerProviders.Add(burstly);
            }
            
            // MoPubs
            if (PlatformBridge.Instance.IsPluginEnabled("com.valbezo.mopub"))
            {
                ValbezoDebug.Log("[Ads] MoPub enabled" );
                MoPubAndroid mopub = new MoPubAndroid();
                mopub.Initialize();
                _splashInterstitialProvider = mopub;
            }

            // Metaps
            if (PlatformBridge.Instance.IsPluginEnabled("com.valbezo.metaps"))
            {
                ValbezoDebug.Log("[Ads] Metaps enabled" );
                MetapsAndroid metaps = new MetapsAndroid();
                metaps.Initialize();
                _offerProviders.Add( metaps );
            }

            // Flurry AppCircle
            if (PlatformBridge.Instance.IsPluginEnabled("com.valbezo.flurry") && PlatformBridge.Instance.GetBuildConfigVariable("valbezo.flurry.ads.available") == "true")
            {
                ValbezoDebug.Log("[Ads] FlurryAds enabled");
                FlurryAppCircleAndroid flurryAppCircle = new FlurryAppCircleAndroid();
                flurryAppCircle.Initialize();
                _offerProviders.Add(flurryAppCircle);
            }

            // Millenial Media
            if (PlatformBridge.Instance.IsPluginEnabled("com.valbezo.millenialmedia"))
            {
                ValbezoDebug.Log("[Ads] MillenialMediaAds enabled");
                MillenialMediaAndroid millenial = new MillenialMediaAndroid();
                millenial.Initialize();
                _interstitialProviders.Add(millenial);
            }

            // Cross promo
            if (PlatformBridge.Instance.IsPluginEnabled("com.valbezo.brandboost"))
            {
                ValbezoDebug.Log("[Ads] BrandBoost enabled");
                _brandBoost = new BrandBoostAndroid();
                _brandBoost.Initialize();
            }

            // fakeAds
            if (PlatformBridge.Instance.IsPluginEnabled("com.valbezo.fakeads"))
            {
            }

            // DEBUG    (If enable, the game will immediately ask for next available content after the ended call of an advert)
            if (PlatformBridge.Instance.GetBuildConfigVariable("valbezo.ads.autocache") == "true")
            {
                _bAutoCache = true;
            }

            ValbezoDebug.Log("[Ads] Autocache is " + (_bAutoCache ? "enabled" : "disabled") );

            if ( _bAdsEnabled )
            {
                // Splash
                if ( _splashInterstitialProvider != null )
                {
                    _splashInterstitialProvider.CacheInterstitial ( "splash", null );
                }

                // Regular interstitial
                if ( _interstitialProviders != null )
                {
                    
                    // splash screen ads should not be launched along with interstitial

                    if ( _interstitialProviders.Count >= 2 )
                    {
                        _startShowInterstitialIndice = _currentShowInterstitialIndice = 1;
                    }

                    foreach ( IAdsInterstialProvider item in _interstitialProviders )
                    {
                        // The splash provider was already cached under "splash" above, so it is
                        // not cached a second time for the default location.
                        if ( item != _splashInterstitialProvider )
                        {
                            item.CacheInterstitial ( string.Empty, null );
                        }
                    }
                }
            }

            // Offerwall
            if ( _offerProviders != null )
            {
                // Each offer provider is cached directly, outside the CacheOffer lock, with no
                // completion handler.
                foreach (IAdsOfferProvider item in _offerProviders)
                {
                    item.CacheOffer( null );
                }
            }

        }

        // Display the fullscreen splash ad
        public void ShowSplashInterstitial ( Action<bool> completionAction )
        {
            if ( !_bAdsEnabled )
            {
                ValbezoDebug.LogWarning( "[Ads][ShowSplashInterstitial] Ads is disabled." );
                if ( completionAction != null ) completionAction( false );

                return;
            }

            if ( _splashInterstitialProvider != null )
            {
                if ( !_splashInterstitialProvider.IsInterstitialCached ( "splash" ) )
                {
                    ValbezoDebug.LogWarning("[Ads] Splash Interstitial " + _splashInterstitialProvider.ToString()  +" NOT CACHED. Force caching. ");
                }

                // The ad is shown even when nothing is cached, and the provider's callback decides
                // the result.
                _splashInterstitialProvider.ShowInterstitial ( "splash", ( bool result ) =>
                    {
                        if ( result && _bAutoCache )
                        {
                            ValbezoDebug.Log( "[Ads] ShowSplashInterstitial - auto caching for next time" );
                            _splashInterstitialProvider.CacheInterstitial( "splash" , null );  // SHOULD NOT BE THE  GAME HANDLER !!
                        }

                        if ( completionAction != null ) completionAction( result );
                    } );
            }
            else
            {
                // We try with a normal interstitials
                ValbezoDebug.LogWarning("[Ads] Could not find a splash interstitial provider., displaying simple interstitial instead");
                ShowInterstitial(string.Empty, completionAction);
            }
        }

        // Cache an interstitial advert
        public void CacheInterstitial ( string sLocation, Action<bool> completionAction )
        {
            if ( !_bAdsEnabled )
            {
                ValbezoDebug.LogWarning("[Ads] Ads is disabled." );
                if ( completionAction != null ) completionAction( false );

                return;
            }

            if ( _interstitialProviders != null && _interstitialProviders.Count > 0 )
            {
                // Only one interstitial cache request may run at a time. The flag is cleared only
                // when the private search calls back, so a provider that never answers leaves
                // caching blocked.
                if ( _isAlreadyCachingInterstitial )
                {
                    ValbezoDebug.LogError( "[Ads] We are already caching an interstistial provider! Skipping." );
                    if ( completionAction != null ) completionAction( false );
                }
                else
                {
                    _isAlreadyCachingInterstitial = true;
                    CacheInterstitialPrivate ( sLocation, ( bool res ) =>
                        {
                            _isAlreadyCachingInterstitial = false;
                            if ( completionAction != null ) completionAction( res );
                        } );
                }
            }
            else
            {
                ValbezoDebug.LogWarning("[Ads] Could not find any interstitial provider");
                if ( completionAction != null ) completionAction( false );
            }
        }

        // Display an interstitial advert - see IadsInterstitialProviders.cs for the second parameter.
        public void ShowInterstitial(string sLocation, Action<bool> completionAction)
        {
            if ( !_bAdsEnabled )
            {
                ValbezoDebug.LogWarning("[Ads] Ads is disabled." );
                if ( completionAction != null ) completionAction( false );

                return;
            }

            if ( _interstitialProviders != null && _interstitialProviders.Count > 0 )
            {
                // This is the same rule for showing. The flag is cleared only by the completion
                // lambda below.
                if (_isAlreadyShowingInterstitial)
                {
                    ValbezoDebug.LogError("[Ads] We are already showing an interstistial provider! Skipping.");
                    if ( completionAction != null ) completionAction( false );
                }
                else
                {
                    _isAlreadyShowingInterstitial = true;
                    ShowInterstitialPrivate( sLocation,
                        (bool res) =>
                        {
                            _isAlreadyShowingInterstitial = false;
                            if ( completionAction != null ) completionAction( res );
                        }
                        );
                }
            }
            else
            {
                ValbezoDebug.LogWarning("[Ads] Could not find any interstitial provider");
                if ( completionAction != null ) completionAction( false );
            }
        }

        // Get the displaying status of banner
        static public bool DisplayingBanner { get { return _bDisplayingBanner; } }

         // Display the banner
        public void ShowBanner(string sLocation)
        {
            // The banner provider is never assigned in InitAllAds, so these banner calls act only
            // if it is set elsewhere.
            if (_bannerProvider != null && _bAdsEnabled)
            {
                _bannerProvider.ShowBanner(sLocation);
                _bDisplayingBanner = true;
            }
        }

        // Hide the banner
        public void HideBanner()
        {
            // We let go of disabling condition to force even when we are disabling ads
            if (_bannerProvider != null)
            {
                _bannerProvider.HideBanner();
            }
            _bDisplayingBanner = false;
        }

        // Get the banner ads height in pixels
        public int GetBannerAdsHeightInPixels()
        {
            if (_bannerProvider != null && _bAdsEnabled)
            {
                return _bannerProvider.GetBannerAdsHeightInPixels();
            }
            return 0;
        }

        // Get the banner ads height in ratio, 0.0f = top of the screen, 1.0f = bottom of the screen
        public float GetBannerAdsHeightInRatio()
        {
            if ( _bannerProvider != null  && _bAdsEnabled)
            {
                return _bannerProvider.GetBannerAdsHeightInRatio();
            }
            return 0.0f;
        }

        /// <summary>
        /// Returns if a type of rewarded ads is available. Note: a call to this should always happen before
        /// calling ShowRewardedAds because an ads provider might not declare it as an available feature at startup
        /// </summary>
        /// <param name="type">The type of rewarded ads you are searching t</param>
        /// <returns>True is offers are available, false otherwise</returns>
        public bool IsRewardedAdsAvailable(ERewardedAdsType type)
        {
            bool offerWallAvailable = false;
            bool offerWallVideoAvailable = false;

            if (_offerProviders != null)
            {
                foreach (IAdsOfferProvider item in _offerProviders)
                {
                    // A type counts as available only when one provider has both the feature bit
                    // and a live offer. Features alone are what HasFeature reports.
                    offerWallVideoAvailable = offerWallVideoAvailable || (((item.GetFeatures() & ERewardedAdsType.E_REWARDED_ADS_TYPE_OFFER_VIDEO) != 0) && item.IsOfferAvailable());
                    offerWallAvailable = offerWallAvailable || (((item.GetFeatures() & ERewardedAdsType.E_REWARDED_ADS_TYPE_WALL) != 0) && item.IsOfferAvailable());
                }
            }

            switch (type)
            {
                case ERewardedAdsType.E_REWARDED_ADS_TYPE_ANY:
                    return (offerWallAvailable || offerWallVideoAvailable);

                case ERewardedAdsType.E_REWARDED_ADS_TYPE_WALL:
                    return offerWallAvailable;

                case ERewardedAdsType.E_REWARDED_ADS_TYPE_OFFER_VIDEO:
                    return offerWallVideoAvailable;

                default:
                    ValbezoDebug.LogError("[Ads] IsRewardedAdsAvailable should not be here! - wrong type: " + type.ToString() );
                    break;
            }
            return false;
        }

        /// <summary>
        /// Returns the feature associated with a type of rewarded ads
        /// </summary>
        /// <param name="type">The type of rewarded ads you are searching t</param>
        /// <returns>True is offers are available, false otherwise</returns>
        public bool HasFeature(ERewardedAdsType type)
        {
            bool typeFound = false;

            if (_offerProviders != null)
            {
                foreach (IAdsOfferProvider item in _offerProviders)
                {
                    typeFound = typeFound || ((item.GetFeatures() & type) != 0);
                }
            }

            return typeFound;
        }

        private delegate void ShowRewardDelegate ( Action<bool> result );

        /// <summary>
        /// Show rewarded ads (offer or offerwall)
        /// </summary>
        /// <param name="type">The type of rewarded ads you want</param>
        /// <param name="autoFallbackOnOtherType">Set this if you want to be provided with the alternative if the first
        ///choice is not available</param>
        public void ShowRewardedAds(ERewardedAdsType type, bool autoFallbackOnOtherType, Action<bool> completionAction)
        {
            // Unlike the interstitial calls, rewarded ads do not check _bAdsEnabled. They depend
            // only on whether any offer provider was registered.
            if (_offerProviders != null && _offerProviders.Count > 0)
            {
                if (_isAlreadyShowingOffer)
                {
                    ValbezoDebug.LogError("[Ads] We are already showing an offer provider! Skipping.");
                    if ( completionAction != null ) completionAction( false );
                }
                else
                {
                    _isAlreadyShowingOffer = true;

                    // Do we have a fallback option configured?
                    ERewardedAdsType firstType = 0, fallbackType = 0;
                    switch (type)
                    {
                        case ERewardedAdsType.E_REWARDED_ADS_TYPE_ANY:
                            // For ANY, the default behavior is to show the wall first
                            firstType = ERewardedAdsType.E_REWARDED_ADS_TYPE_WALL;
                            fallbackType = ERewardedAdsType.E_REWARDED_ADS_TYPE_OFFER_VIDEO;
                            break;
                        case ERewardedAdsType.E_REWARDED_ADS_TYPE_WALL:
                            firstType = ERewardedAdsType.E_REWARDED_ADS_TYPE_WALL;
                            if (autoFallbackOnOtherType)
                            {
                                fallbackType = ERewardedAdsType.E_REWARDED_ADS_TYPE_OFFER_VIDEO;
                            }
                            break;
                        case ERewardedAdsType.E_REWARDED_ADS_TYPE_OFFER_VIDEO:
                            firstType = ERewardedAdsType.E_REWARDED_ADS_TYPE_OFFER_VIDEO;
                            if (autoFallbackOnOtherType)
                            {
                                fallbackType = ERewardedAdsType.E_REWARDED_ADS_TYPE_WALL;
                            }
                            break;
                        default:
                            break;
                    }
                    CallProviderShowReward(firstType, (bool result) =>
                        {
                            ValbezoDebug.Log("[Ads] First choice was " + firstType.ToString() + " and it " + (result ? "succeed" : "failed"));
                            // _isAlreadyShowingOffer has to be cleared on every path below, or no
                            // rewarded ad could be shown again.
                            if ( result )
                            {
                                // We ware done here
                                _isAlreadyShowingOffer = false;
                                if ( completionAction != null ) completionAction( true );
                            }
                            else if ( fallbackType != 0 )
                            {
                                CallProviderShowReward(fallbackType, (bool res) =>
                                    {
                                        ValbezoDebug.Log("[Ads] Second choice was " + fallbackType.ToString() + " and it " + (res ? "succeed" : "failed"));
                                        _isAlreadyShowingOffer = false;
                                        if ( completionAction != null ) completionAction( res );
                                    } );
                            }
                            else
                            {
                                // no fallback type configured
                                ValbezoDebug.Log("[Ads] No second choice");
                                _isAlreadyShowingOffer = false;
                                if ( completionAction != null ) completionAction( false );
                            }
                        });
                }
            }
            else
            {
                ValbezoDebug.LogWarning("[Ads] Could not find any offer provider.");
                if ( completionAction != null ) completionAction( false );
            }
        }

        /// <summary>
        /// Cache an offer from providers. If you wanted to cache both offer and offerwall, then you should call this twice.
        /// </summary>
        /// <param name="type">The type of rewarded ads you want to cache</param>
        /// <param name="completionAction">The action to call when caching was successful or not - you can pass null if you are
        /// not interested in listening this </param>
        public void CacheOffer(ERewardedAdsType type, Action<bool> completionAction)
        {
            if ( _offerProviders != null && _offerProviders.Count > 0 )
            {
                if ( _isAlreadyCachingOffer )
                {
                    ValbezoDebug.LogError("[Ads] We are already caching offer providers! Skipping.");
                    if ( completionAction != null ) completionAction( false );
                }
                else
                {
                    _isAlreadyCachingOffer = true;
                    CacheOfferPrivate( type,
                        ( bool res ) =>
                        {
                            _isAlreadyCachingOffer = false;
                            if ( completionAction != null ) completionAction( res );
                        }
                        );
                }
            }
            else
            {
                ValbezoDebug.LogWarning("[Ads] Could not find any offer provider" );
                if ( completionAction != null ) completionAction( false );
            }
        }

        /// <summary>
        /// Checks the coins the offer providers have for the player
        /// </summary>
        /// <param name="type">The type of rewarded ads to check</param>
        /// <param name="completionAction">The action to call with the offers found</param>
        public void CheckRewardedCoinsOnAds(ERewardedAdsType type, Action<List<OfferData>> completionAction)
        {
            // Without a listener the results would have nowhere to go, so the check does not start
            // and no lock is taken.
            if ( completionAction == null )
            {
                ValbezoDebug.LogError("[Ads] Calling CheckRewardedCoinsOnAds without completionAction has no interest " );
                return;
            }

            if ( _isAlreadyCheckingCoinsOnAds )
            {
                ValbezoDebug.LogError( "[Ads] We are already checking coins! Skipping." );
                completionAction( new List<OfferData>() );    // ----- return, empty
            }
            else
            {
                // The flag set here is cleared only by SpendRewardCoins, not when the check
                // completes. The caller has to spend, even with an empty list, before any further
                // check can run.
                _isAlreadyCheckingCoinsOnAds = true;
                if ( _offerProviders != null && _offerProviders.Count > 0 )
                {
                    CheckRewardedCoinsOnAdsPrivate ( type,
                        ( List<OfferData> res ) =>
                        {
                                completionAction( res );
                        } );
                }
                else
                {
                    ValbezoDebug.LogWarning("[Ads] Could not find any offer provider" );
                    completionAction( new List<OfferData>() );   // -----  return, empty
                }
            }
        }

        /// <summary>
        /// Spend all the rewarded coins
        /// </summary>
        /// <param name="list">List to spend</param>
        public void SpendRewardCoins( List<OfferData> list )
        {
            // Check first if it's fine
            if (_isAlreadyCheckingCoinsOnAds)
            {
                // Spending is allowed only once per check. It clears the lock that
                // CheckRewardedCoinsOnAds took and hands each amount back to the provider it came
                // from, together with its context.
                _isAlreadyCheckingCoinsOnAds = false;
                if (list != null && list.Count > 0)
                {
                    foreach (OfferData item in list)
                    {
                        if (item.Provider != null)
                        {
                            item.Provider.SpendCoins(item.Context, item.Amount);
                        }
                        else
                        {
                            // Should not happen
                            ValbezoDebug.LogError("[Ads] Some coins without a provider associated with");
                        }
                    }
                }
            }
            else
            {
                ValbezoDebug.LogError("[Ads] We were not checking rewarded coins - calling SpendRewardCoins aborted");
            }
        }

        // Show the bubbles if avaialble
        public void ShowBubbles()
        {
            if (_bubbleProvider != null && _bAdsEnabled)
            {
                _bubbleProvider.ShowBubbles();
            }
            else
            {
            }
        }

        // Hide the bubbles
        public void HideBubbles()
        {
            // We let go of disabling condition to force even when we are disabling ads
            if ( _bubbleProvider != null )
            {
                _bubbleProvider.HideBubbles ();
            }
            else
            {
            }
        }

        // Setter to allow disabling of ads
        static public void DisableAds()
        {
            // For next time the game is called we never want to show Ads
            _bAdsEnabled = false;
            Valbezo.Game.UserSettings.Instance.SetStoredValue ( Valbezo.Game.EEnvDict.Player, "adsDisabled", true );
            
            // Hide the banner if there is one
            Ads.Instance.HideBanner();

            // Hide bubbles
            Ads.Instance.HideBubbles();
        }

        #region Cross-Promo management

        public void ShowBrandBoostOffer(Action<string> completionActionOnOfferEnded)
        {
            if (_brandBoost != null)
            {
                _brandBoost.ShowAndCheckOffer(completionActionOnOfferEnded);
            }
            else
            {
                ValbezoDebug.LogWarning("[Ads] Brandboost is null! ");
            }
        }

        public bool IsBrandBoostOfferAvailable()
        {
            if ( _brandBoost != null )
            {
                return _brandBoost.IsOfferAvailable();
            }
            return false;
        }

        #endregion
        #region Ads management helpers

        void CacheInterstitialPrivate(string sLocation, Action<bool> completionAction)
        {
            // Advances before the first attempt, so a search starts one slot after the last
            // provider that cached. With three providers and a start of 1, the tries run 2, 0, 1
            // and stop on 1 after a failure. An empty list would divide by zero here, and the
            // public caller checks for that.
            _currentCacheInterstitialIndice = (_currentCacheInterstitialIndice + 1) % _interstitialProviders.Count;
            ValbezoDebug.Log("[Ads] Trying to cache provider " + _interstitialProviders[_currentCacheInterstitialIndice].ToString() + "(" + _currentCacheInterstitialIndice + ")" );
            _interstitialProviders[_currentCacheInterstitialIndice].CacheInterstitial(sLocation, (bool result) =>
                {
                    if (result)
                    {
                        // We found someone able to cache - let's store this indice as the next time we will search, we will start from this
                        _startCacheInterstitialIndice = _currentCacheInterstitialIndice;
                        if ( completionAction != null ) completionAction( true );
                    }
                    else if (_currentCacheInterstitialIndice == _startCacheInterstitialIndice)
                    {
                        // We haven't found anything able to cache - We give up
                        ValbezoDebug.LogWarning("[Ads] Could not cache anyone");
                        if ( completionAction != null ) completionAction( false );
                    }
                    else
                    {
                        CacheInterstitialPrivate(sLocation, completionAction );
                    }
                });
        }

        void ShowInterstitialPrivate(string sLocation, Action<bool> completionAction)
        {
            // Search an interstitial ready to be shown
            bool foundAd = false;
            do
            {
                 // The index is not reset between calls, so every show carries on round-robin from
                 // where the last one stopped.
                 if ( _interstitialProviders[_currentShowInterstitialIndice].IsInterstitialCached( sLocation ) )
                {
                    foundAd = true;
                    ValbezoDebug.Log("[Ads] ShowInterstitial provider READY: " + _interstitialProviders[_currentShowInterstitialIndice].ToString() + "(" + _currentShowInterstitialIndice + ")"  );
                    // The loop moves _currentShowInterstitialIndice on before the provider may
                    // answer, so the lambda keeps the index of the provider that shows the ad and
                    // auto-caches that one.
                    int shownInterstitialIndice = _currentShowInterstitialIndice;
                    _interstitialProviders[_currentShowInterstitialIndice].ShowInterstitial( sLocation, 
                        ( bool result ) =>
                        {
                            if ( result && _bAutoCache )
                            {
                                ValbezoDebug.Log( "[Ads] ShowInterstitial - auto caching for next time" );
                                _interstitialProviders[shownInterstitialIndice].CacheInterstitial( sLocation, 
                                    ( bool res ) =>
                                    {
                                        if ( completionAction != null ) completionAction( result );
                                    } );
                            }
                            else
                            {
                                if ( completionAction != null ) completionAction( result );
                            }
                        }
                    );
                }
                else
                {
                    ValbezoDebug.LogWarning("[Ads] ShowInterstitial provider NOT CACHED: " + _interstitialProviders[_currentShowInterstitialIndice].ToString() + "(" + _currentShowInterstitialIndice + ")"  );
                }
                // The index moves on even after a hit. The next show then starts with the provider
                // after the one just used, which spreads impressions across the networks.
                _currentShowInterstitialIndice = (_currentShowInterstitialIndice + 1) % _interstitialProviders.Count;
            }
            while ( !foundAd && (_currentShowInterstitialIndice != _startShowInterstitialIndice) );
            // The next search starts and stops at the slot after the last one looked at. With two
            // providers and a hit on 0, the next search begins at 1.
            _startShowInterstitialIndice = _currentShowInterstitialIndice;

            if ( !foundAd )
            {
                ValbezoDebug.LogWarning("[Ads] Could not find any provider ready for showInterstitial");
                if ( completionAction != null ) completionAction( false );
            }
        }

        void CallProviderShowReward(ERewardedAdsType type, Action<bool> completionAction)
        {
            if (ERewardedAdsType.E_REWARDED_ADS_TYPE_ANY == type)
            {
                ValbezoDebug.LogError("[Ads] You must not call ShowOffer with type = " + type.ToString() );
                if ( completionAction != null ) completionAction( false );
                return;
            }

            // Search an ads provider for the Offer
            bool foundAd = false;
            do
            {
                // A provider qualifies only if it has the requested feature bit and also reports
                // an offer available right now.
                if (((_offerProviders[_currentShowOfferIndice].GetFeatures() & type) != 0) && _offerProviders[_currentShowOfferIndice].IsOfferAvailable())
                {
                    foundAd = true;

                    // Only WALL and OFFER_VIDEO assign a delegate. ANY is refused above, but a
                    // zero type or any other value would leave showReward null when the call below
                    // runs.
                    ShowRewardDelegate showReward = null;
                    switch (type)
                    {
                        case ERewardedAdsType.E_REWARDED_ADS_TYPE_WALL:
                            showReward = _offerProviders[_currentShowOfferIndice].ShowOfferwall;
                            break;
                        case ERewardedAdsType.E_REWARDED_ADS_TYPE_OFFER_VIDEO:
                            showReward = _offerProviders[_currentShowOfferIndice].ShowOffer;
                            break;
                    }
                    ValbezoDebug.Log("[Ads] Found a ShowOffer provider=" + _offerProviders[_currentShowOfferIndice].ToString() + "(" + _currentShowOfferIndice + ") for type=" + type.ToString() );
                    showReward( ( bool result ) =>
                        {
                            // The re-cache goes through the public CacheOffer, so if an offer
                            // cache is already running it is skipped with a false result. The
                            // caller still gets the show result either way.
                            if ( result && _bAutoCache )
                            {
                                CacheOffer( type, 
                                    ( bool res ) =>
                                    {
                                        if ( completionAction != null ) completionAction( result );
                                    } );
                            }
                            else
                            {
                                if ( completionAction != null ) completionAction( result );
                            }
                        } );
                }

                // The show index moves on whether or not this provider matched. The search ends on
                // a match or after one full turn back to the start index.
                _currentShowOfferIndice = (_currentShowOfferIndice + 1) % _offerProviders.Count;
            } while ( !foundAd && (_currentShowOfferIndice != _startShowOfferIndice));
            _startShowOfferIndice = _currentShowOfferIndice;

            if (!foundAd)
            {
                ValbezoDebug.LogWarning("[Ads] ShowOfferwall: No offer provider had offers available");
                if ( completionAction != null ) completionAction( false );
            }
        }

        /// <summary>
        /// Cache an offer a type. If it failed, it will progressively go through offers until one success. If one success,
        /// it will ensures that we will start at this indice, next time.
        /// </summary>
        /// <param name="type">The type to cache</param>
        /// <param name="completionAction">The completion action handling the success or failure of the caching</param>
        void CacheOfferPrivate(ERewardedAdsType type, Action<bool> completionAction)
        {
            // Offer caching keeps its own rotating index, separate from showing. A search starts
            // one slot after the last provider that cached.
            _currentCacheOfferIndice = (_currentCacheOfferIndice + 1) % _offerProviders.Count;

            bool feature = ((_offerProviders[_currentCacheOfferIndice].GetFeatures() & type) != 0);

            // A provider without the requested feature is skipped without a call, but it still
            // counts toward the full turn that ends the search.
            if (feature)
            {
                ValbezoDebug.Log("[Ads] Trying to cache provider " + _offerProviders[_currentCacheOfferIndice].ToString() + "(" + _currentCacheOfferIndice + ")" );
                _offerProviders[_currentCacheOfferIndice].CacheOffer((bool result) =>
                    {
                        if (result)
                        {
                            // We found someone able to cache - let's store this indice as the next time we will search, we will start from this
                            _startCacheOfferIndice = _currentCacheOfferIndice;
                            if ( completionAction != null ) completionAction( true );
                        }
                        else if (_currentCacheOfferIndice == _startCacheOfferIndice)
                        {
                            // We haven't found anything able to cache - We give up
                            ValbezoDebug.LogWarning("[Ads] Could not cache anyone");
                            if ( completionAction != null ) completionAction( false );
                        }
                        else
                        {
                            CacheOfferPrivate( type, completionAction );
                        }
                    });
            }
            else
            {
                if (_currentCacheOfferIndice == _startCacheOfferIndice)
                {
                    // We haven't found anything able to cache - We give up
                    ValbezoDebug.LogWarning("[Ads] Could not cache anyone");
                    if ( completionAction != null ) completionAction( false );
                }
                else
                {
                    CacheOfferPrivate(type, completionAction);
                }
            }
        }

        void CheckRewardedCoinsOnAdsPrivate(ERewardedAdsType type, Action<List<OfferData>> completionAction)
        {
            // Coin checking starts one slot after index 0. It walks 1, 2, ..., n-1 and then 0, and
            // stops when the index is back at 0. With a single provider, (0+1)%1 is 0, so one
            // check ends the pass.
            _currentCheckCoinsIndice = (_currentCheckCoinsIndice + 1) % _offerProviders.Count;
            bool feature = ((_offerProviders[_currentCheckCoinsIndice].GetFeatures() & type) != 0);

            if ( !feature )   // wrong type
            {
                // The end of the pass is fixed at index 0, not at a stored start index. That works
                // because each pass ends with the index at 0 and the next one starts from there.
                if ( _currentCheckCoinsIndice == 0 )  // back to I
                {
                    ValbezoDebug.Log( "[Ads] CheckRewardedCoinsOnAds: loop ended" + ( ( completionAction != null ) ? ", will call the completionAction" : ", but no listener to call!" ) );
                    if ( completionAction != null )
                    {
                        // The callee gets the shared list itself, and Clear runs straight after
                        // the call returns. A caller that keeps the reference instead of reading
                        // it synchronously will find it empty.
                        completionAction( serverCoinsAvailableForPlayerList );
                        serverCoinsAvailableForPlayerList.Clear();
                    }
                }
                else
                {
                    CheckRewardedCoinsOnAdsPrivate(type, completionAction);
                }
            }
            else
            {
                _offerProviders[_currentCheckCoinsIndice].CheckOfferwallCoins ( ( OfferData result ) =>
                    {
                        ValbezoDebug.Log ( "[Ads] CheckRewardedCoinsOnAds: provider " + _offerProviders[_currentCheckCoinsIndice].ToString () + "(" + _currentCheckCoinsIndice + ") sent " + result.Amount.ToString () + " coins." );
                        // Providers that answered with zero coins, errors included, are left out,
                        // so the caller sees only amounts it can spend.
                        if ( result.Amount != 0 )
                        {
                            serverCoinsAvailableForPlayerList.Add ( result );
                        }
                        // The index is read when the callback fires. This is correct only because
                        // the providers are queried one after another and nothing else moves
                        // _currentCheckCoinsIndice in between.
                        if ( _currentCheckCoinsIndice == 0 )  // back to I
                        {
                            ValbezoDebug.Log ( "[Ads] CheckRewardedCoinsOnAds: loop ended" + ( ( completionAction != null ) ? ", will call the completionAction" : ", but no listener to call!" ) );
                            if ( completionAction != null )
                            {
                                completionAction ( serverCoinsAvailableForPlayerList );
                                serverCoinsAvailableForPlayerList.Clear ();
                            }
                        }
                        else
                        {
                            CheckRewardedCoinsOnAdsPrivate ( type, completionAction );
                        }
                    } );
            }
        }

        #endregion
    }
}
