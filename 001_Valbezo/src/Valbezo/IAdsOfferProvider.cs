using System;

namespace Valbezo
{
	/// <summary>
	/// An ad network with rewarded ads (an offer wall, offer videos) paying the player in coins.
	/// </summary>
	public interface IAdsOfferProvider
	{
		ERewardedAdsType GetFeatures();
		bool IsOfferAvailable();
		void CacheOffer(Action<bool> completionAction);
		void ShowOffer(Action<bool> completionAction);
		void ShowOfferwall(Action<bool> completionAction);
		void CheckOfferwallCoins(Action<OfferData> completionAction);
		/// <summary>
		/// Tells the provider that the coins it sent under that context were given to the player.
		/// </summary>
		void SpendCoins(string context, int amount);
	}
}
