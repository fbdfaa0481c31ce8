using System;
using UnityEngine;

namespace Valbezo
{
	/// <summary>
	/// JNI bridge to the studio's ads Java plugin singleton, both an interstitial and an offer
	/// provider. Each request stores its callback in ValbezoAmaAdsAndroidManager, which the plugin
	/// answers by message. Off Android there is no plugin: requests answer false, or no coins, at once.
	/// </summary>
	public class AmaAdsAndroid : IAdsInterstialProvider, IAdsOfferProvider
	{
		private AndroidJavaObject _amaAdsPlugin;

		public void Initialize()
		{
			// The object the plugin sends its answers to, by name.
			GameObject manager = new GameObject("ValbezoAmaAdsAndroidManager");
			manager.AddComponent<ValbezoAmaAdsAndroidManager>();
			UnityEngine.Object.DontDestroyOnLoad(manager);
			ValbezoAmaAdsAndroidManager._driver = this;

			if (Application.platform != RuntimePlatform.Android)
				return;

			// Getting singleton object
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.valbezo.ads.AmaAdsPlugin")) {
				_amaAdsPlugin = javaClass.CallStatic<AndroidJavaObject>("instance");
			}

			// Calling initialize method
			_amaAdsPlugin.Call("initialize");
		}

		#region IAdsInterstialProvider implementation

		public void CacheInterstitial(string sLocation, Action<bool> completionAction)
		{
			if (_amaAdsPlugin == null)
			{
				if (completionAction != null) completionAction(false);
				return;
			}
			ValbezoAmaAdsAndroidManager._callbackCacheInterstitial = completionAction;
			_amaAdsPlugin.Call("cacheInterstitial", sLocation);
		}

		public bool IsInterstitialCached(string sLocation)
		{
			return _amaAdsPlugin != null && _amaAdsPlugin.Call<bool>("isInterstitialCached", sLocation);
		}

		public void ShowInterstitial(string sLocation, Action<bool> completionAction)
		{
			if (_amaAdsPlugin == null)
			{
				if (completionAction != null) completionAction(false);
				return;
			}
			ValbezoAmaAdsAndroidManager._callbackShowInterstitial = completionAction;
			_amaAdsPlugin.Call("showInterstitial", sLocation);
		}

		#endregion
		#region IAdsOfferProvider implementation

		public ERewardedAdsType GetFeatures()
		{
			if (_amaAdsPlugin == null)
				return 0;
			return (ERewardedAdsType)_amaAdsPlugin.Call<int>("getFeatures");
		}

		public bool IsOfferAvailable()
		{
			return _amaAdsPlugin != null && _amaAdsPlugin.Call<bool>("isOfferAvailable");
		}

		public void CacheOffer(Action<bool> completionAction)
		{
			bool result = _amaAdsPlugin != null && _amaAdsPlugin.Call<bool>("cacheOffer");
			if (completionAction != null) completionAction(result);
		}

		public void ShowOffer(Action<bool> completionAction)
		{
			bool result = _amaAdsPlugin != null && _amaAdsPlugin.Call<bool>("showOffer");
			if (completionAction != null) completionAction(result);
		}

		/// <summary>
		/// The offer wall is left to the system: the callback runs when the game resumes.
		/// </summary>
		public void ShowOfferwall(Action<bool> completionAction)
		{
			if (_amaAdsPlugin == null)
			{
				if (completionAction != null) completionAction(false);
				return;
			}
			ValbezoAmaAdsAndroidManager._callbackToCheckCoins = completionAction;
			_amaAdsPlugin.Call("showOfferwall");
		}

		public void CheckOfferwallCoins(Action<OfferData> completionAction)
		{
			if (_amaAdsPlugin == null)
			{
				if (completionAction != null) completionAction(new OfferData(0, "No ads plugin", this, string.Empty));
				return;
			}
			ValbezoAmaAdsAndroidManager._currentOfferwallCoinsReceived = completionAction;
			_amaAdsPlugin.Call("checkOfferwallCoins");
		}

		public void SpendCoins(string context, int amount)
		{
			if (_amaAdsPlugin != null)
				_amaAdsPlugin.Call("spendCoins", context, amount);
		}

		#endregion
	}
}
