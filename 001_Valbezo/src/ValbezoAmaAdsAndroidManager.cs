using UnityEngine;

using Valbezo;

/// <summary>
/// Callback MonoBehaviour for AmaAds (new style!)
/// </summary>
public class ValbezoAmaAdsAndroidManager : MonoBehaviour
{
    public static AmaAdsAndroid _driver;
    public static System.Action<bool> _callbackShowInterstitial;
    public static System.Action<bool> _callbackCacheInterstitial;
    public static System.Action<bool> _callbackToCheckCoins;

    /// <summary>
    /// Callback triggered when a fullscreen advert is shown (or failed to show).
    /// </summary>
    /// <param name="status">Either 'success' or 'failure'</param>
    void OnShowInterstitial(string status)
    {
        ValbezoDebug.Log("[Ads] AmaAds.OnShowInterstitial returned: " + status);

        if (_callbackShowInterstitial != null)
        {
            // Any status other than exactly "success" counts as a failure.
            bool result = (status == "success");
            _callbackShowInterstitial( result );
            // Each callback is cleared after one use, so a repeated native message cannot fire the
            // same handler twice.
            _callbackShowInterstitial = null;
        }

    }

    /// <summary>
    /// Callback triggered when a fullscreen advert is cached (or failed to cache).
    /// </summary>
    /// <param name="status">Either 'success' or 'failure'</param>
    void OnCacheInterstitial(string status)
    {
        ValbezoDebug.Log("[Ads] AmaAds.OnCacheInterstitial returned: " + status);
        if ( _callbackCacheInterstitial != null )
        {
            bool result = ( status == "success" );
            _callbackCacheInterstitial( result );
            _callbackCacheInterstitial = null;
        }
    }

    public static System.Action<Valbezo.OfferData> _currentOfferwallCoinsReceived;

    /// <summary>
    /// Callback triggered when receiving coins from an offer
    /// </summary>
    /// <param name="sSDKAndAmount">The name of the SDK sending coins and the amount of coins</param>
    public void OnOfferwallCoinsReceived(string sSDKAndAmount)
    {
        ValbezoDebug.Log("OnOfferwallCoinsReceived(" + sSDKAndAmount + ")");

        // From that param, we can deduce the amount of soft currency and the provider name
        // split the string array
        int amount = 0;
        // This expects "provider/amount". A string with no '/' makes index 1 out of range, and a
        // number that does not parse leaves the amount at 0.
        string[] sSDKAndAmountArray = sSDKAndAmount.Split('/');
        string sProvider = sSDKAndAmountArray[0];
        int.TryParse(sSDKAndAmountArray[1], out amount);

        if ( _currentOfferwallCoinsReceived != null )
        {
            // The SDK name goes into Context, which is what SpendRewardCoins later passes back to
            // the driver.
            _currentOfferwallCoinsReceived( new Valbezo.OfferData( amount, string.Empty, _driver, sProvider ) );
            _currentOfferwallCoinsReceived = null;
        }
        else
        {
            ValbezoDebug.LogError( "OnOfferwallCoinsReceived: no listener" );
        }
    }

    /// <summary>
    /// Callback triggered when checking the coins of an offer failed
    /// </summary>
    /// <param name="sError">The error message</param>
    public void OnOfferwallCoinsError(string sError)
    {
        ValbezoDebug.Log("OnOfferwallCoinsError(" + sError + ")");

        if ( _currentOfferwallCoinsReceived != null )
        {
            _currentOfferwallCoinsReceived( new Valbezo.OfferData( 0, sError, _driver, string.Empty ) );
            _currentOfferwallCoinsReceived = null;
        }
    }

    /// <summary>
    /// Called when the game is so blur that we cannot trigger from the callback - still we know that we should check offer wall here though - otherwise we miss it
    /// </summary>
    /// <param name="bPause"></param>
    void OnApplicationPause(bool bPause)
    {
        // The callback fires only on resume, not on pause, and is cleared after one use.
        if ( !bPause && _callbackToCheckCoins != null )
        {
            _callbackToCheckCoins(true);
            _callbackToCheckCoins = null;
        }
    }
}
