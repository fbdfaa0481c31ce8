/*
 * Stands in for a store in the editor. Each purchase succeeds at once and reports itself by
 * sending "OnPurchaseCompleted" to the ShopManager found in the scene. Prices come from a fixed
 * name-to-price table, with a default for unknown names. A restore replays two fixed items the
 * same way.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Valbezo
{
	public class EditorTestShop : ShopDriver
	{

		public EditorTestShop()
		{
		}

		public bool init()
		{
			// No setup is needed, so init always reports success.
			return true;
		}

		public bool buyItem(string inAppName)
		{
			// A ShopManager must exist in the scene; the message is sent to the first one found.
			ShopManager managerSingleton = (ShopManager) Object.FindObjectOfType(typeof(ShopManager));
			// The "/0" suffix gives the count that ShopManager.OnPurchaseCompleted parses, so
			// "CoinPackBig" becomes "CoinPackBig/0".
			managerSingleton.SendMessage("OnPurchaseCompleted", inAppName + "/0");

			return true;
		}

		/// <summary>
		/// The names must be unique, because InitDict uses Dictionary.Add, which throws on a
		/// duplicate key.
		/// </summary>
		static private readonly KeyValuePair<string, string>[] _displayPrices = new KeyValuePair<string, string>[] {
			new KeyValuePair<string, string>("CoinPackVerySmall", "0.99 $"),
			new KeyValuePair<string, string>("CoinPackSmall", "4.99 $"),
			new KeyValuePair<string, string>("CoinPackMedium", "9.99 $"),
			new KeyValuePair<string, string>("CoinPackBig", "19.99 $"),
			new KeyValuePair<string, string>("CoinPackVeryBig", "49.99 $"),
			new KeyValuePair<string, string>("NoAdvertisement", "1.99 $"),
			new KeyValuePair<string, string>("UnlockEverything", "24.99 $"),
			new KeyValuePair<string, string>("UnlockAllWeapons", "5.99 $"),
			new KeyValuePair<string, string>("AllAirSupportX99", "9.99 $")
		};
		/// <summary>
		/// Static fields are initialized in the order they are declared, so _displayPrices must
		/// stay above this line or InitDict would receive null.
		/// </summary>
		static private Dictionary<string, string> _displayPriceByInAppName = InitDict(_displayPrices);
		public string getItemPriceAsString(string inAppName)
		{
			if (_displayPriceByInAppName.ContainsKey(inAppName))
				return _displayPriceByInAppName[inAppName];

			// Any name missing from the table, for example "Foo", gets the fixed price "42 $".
			return "42 $";
		}

		static Dictionary<string, string> InitDict (KeyValuePair<string, string>[] displayPrices)
		{
			var dict = new Dictionary<string, string> ();
			foreach (var kv in displayPrices) {
				dict.Add (kv.Key, kv.Value);
			}
			return dict;
		}

		public void RestoreItems()
		{
			ValbezoDebug.Log("restoreItems");
			ShopManager managerSingleton = (ShopManager)Object.FindObjectOfType(typeof(ShopManager));
			// Each message runs through the same path as a real purchase completion.
			managerSingleton.SendMessage("OnPurchaseCompleted", "NoAdvertisement/0");
			managerSingleton.SendMessage("OnPurchaseCompleted", "UnlockAllWeapons/0");
		}

		public bool CanRestoreItems
		{
            // Restores are supported here, unlike on the Android drivers.
            get { return true;}
		}

	}
}
