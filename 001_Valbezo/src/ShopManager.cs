/*
 * Receives purchase and restore messages by name, as strings, and passes well-formed purchases on
 * to the shop facade. A purchase arrives as "inAppName/count", which is split and checked before
 * it is forwarded. Malformed input is only logged. The object keeps a fixed name and survives
 * scene loads.
 */
using UnityEngine;


public class ShopManager : MonoBehaviour
{
	private void Awake()
	{
        // The object's name becomes its type name, here "ShopManager".
        name = GetType().ToString();
        // Scene loads do not destroy this object, so message senders can still reach it later.
        DontDestroyOnLoad(this);
    }

	// Messages reçus :
	private void OnPurchaseCompleted(string sParameters)
	{
		int iNbObjects = -1;		// -1 : peu importe le nombre

		// A valid input has exactly one '/'. For example, "CoinPackSmall/0" becomes
		// ["CoinPackSmall", "0"], while "a/b/c" fails the length check.
		string[] asParams = sParameters.Split('/');
		bool bOk = (asParams.Length == 2);
		if(bOk)
			bOk &= int.TryParse(asParams[1], out iNbObjects);

		if(bOk)
		{
            Valbezo.PrivateShopInternalFacade.Instance.OnPurchaseCompleted(asParams[0], iNbObjects);
        }
		else
			ValbezoDebug.LogError("Invalid call ShopManager.OnPurchaseCompleted. sParameters=" + sParameters);
	}

	private void OnRestoreFinished(string finishOk)
	{
		// The result is only logged; no other state changes.
		ValbezoDebug.Log("[Shop] OnRestoreFinished : "+ finishOk);
	}
}
