// Stand-in for the BrandBoost cross-promotion plug-in: no offer. ShowAndCheckOffer answers
// OfferAnswer (null: no offer) at once; a test may set OfferAvailable and OfferAnswer.
using System;

public class BrandBoostAndroid
{
	public bool OfferAvailable;
	public string OfferAnswer;

	public void Initialize() { }

	public bool IsOfferAvailable() { return OfferAvailable; }

	public void ShowAndCheckOffer(Action<string> completionActionOnOfferEnded)
	{
		if (completionActionOnOfferEnded != null) completionActionOnOfferEnded(OfferAnswer);
	}
}
