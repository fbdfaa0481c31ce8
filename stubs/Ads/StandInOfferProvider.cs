// Stand-in base of the offer ad networks (their Java plug-ins can't be had here): no offer, no
// coins. Each call answers at once and is recorded in Calls; what it answers is set by a test.
using System;
using System.Collections.Generic;
using Valbezo;

public abstract class StandInOfferProvider : IAdsOfferProvider
{
	public ERewardedAdsType Features;
	public bool OfferAvailable;
	public bool CacheAnswer;
	public bool ShowAnswer;
	public int Coins;
	public readonly List<string> Calls = new List<string>();

	public void Initialize() { Calls.Add("Initialize"); }

	public ERewardedAdsType GetFeatures() { return Features; }
	public bool IsOfferAvailable() { return OfferAvailable; }

	public void CacheOffer(Action<bool> completionAction)
	{
		Calls.Add("CacheOffer");
		if (completionAction != null) completionAction(CacheAnswer);
	}

	public void ShowOffer(Action<bool> completionAction)
	{
		Calls.Add("ShowOffer");
		if (completionAction != null) completionAction(ShowAnswer);
	}

	public void ShowOfferwall(Action<bool> completionAction)
	{
		Calls.Add("ShowOfferwall");
		if (completionAction != null) completionAction(ShowAnswer);
	}

	public void CheckOfferwallCoins(Action<OfferData> completionAction)
	{
		Calls.Add("CheckOfferwallCoins");
		completionAction(new OfferData(Coins, null, this, ToString()));
	}

	public void SpendCoins(string context, int amount) { Calls.Add("SpendCoins " + context + " " + amount); }

	public override string ToString() { return GetType().Name; }
}
