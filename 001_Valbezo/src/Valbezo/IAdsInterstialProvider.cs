using System;

namespace Valbezo
{
	/// <summary>
	/// An ad network showing fullscreen adverts; a location names where in the game one shows
	/// ("splash", or empty for the default). Each call answers through its completion action.
	/// </summary>
	public interface IAdsInterstialProvider
	{
		void CacheInterstitial(string sLocation, Action<bool> completionAction);
		bool IsInterstitialCached(string sLocation);
		void ShowInterstitial(string sLocation, Action<bool> completionAction);
	}
}
