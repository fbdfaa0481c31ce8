// Stand-in base of the interstitial ad networks (their Java plug-ins can't be had here): no ad.
// Each call answers at once and is recorded in Calls; caching and showing answer false unless a
// test sets CacheAnswer or ShowAnswer.
using System;
using System.Collections.Generic;
using Valbezo;

public abstract class StandInInterstitialProvider : IAdsInterstialProvider
{
	public bool CacheAnswer;
	public bool ShowAnswer;
	public readonly List<string> Calls = new List<string>();
	private readonly HashSet<string> _cached = new HashSet<string>();

	public void Initialize() { Calls.Add("Initialize"); }

	public void CacheInterstitial(string sLocation, Action<bool> completionAction)
	{
		Calls.Add("CacheInterstitial " + sLocation);
		if (CacheAnswer)
			_cached.Add(sLocation);
		if (completionAction != null) completionAction(CacheAnswer);
	}

	public bool IsInterstitialCached(string sLocation) { return _cached.Contains(sLocation); }

	public void ShowInterstitial(string sLocation, Action<bool> completionAction)
	{
		Calls.Add("ShowInterstitial " + sLocation);
		_cached.Remove(sLocation);
		if (completionAction != null) completionAction(ShowAnswer);
	}

	public override string ToString() { return GetType().Name; }
}
