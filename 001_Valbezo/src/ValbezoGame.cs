using System;
using UnityEngine;
using Valbezo;

/// <summary>
/// The SDK's start, in the first game scene: it initialises the SDK's services (ads, game centre,
/// shop, Facebook), then tells the game (onInitializationDone) and the Loader, when one is there.
/// </summary>
public class ValbezoGame : MonoBehaviour
{
	public static event Action onInitializationDone;

	public static bool IsInitialized { get; private set; }

	void Start()
	{
		Ads.Instance.InitAllAds();
		UserGameCenter.Instance.Initialize(result => ValbezoDebug.Log("[ValbezoGame] Game centre initialised: " + result));
		Shop shop = Shop.Instance;
		Facebook facebook = Facebook.Instance;

		IsInitialized = true;
		if (onInitializationDone != null)
			onInitializationDone();

		Loader loader = (Loader)FindObjectOfType(typeof(Loader));
		if (loader != null)
			loader.ValbezoGameInitIsDone();
	}
}
