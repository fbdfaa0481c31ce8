using UnityEngine;

namespace Valbezo
{
	/// <summary>
	/// Drives purchases through a Java in-app billing plugin over JNI. The plugin singleton is
	/// fetched from its Java class in the constructor, so init has nothing to do. The price and
	/// purchase calls pass the item name to the plugin, and fall back to an empty string or false
	/// when no plugin object is held. Restoring items is not offered.
	/// </summary>
	public class GoogleAndroidShop : ShopDriver
	{
		private AndroidJavaObject _googleInAppBillingPlugin;

		public GoogleAndroidShop()
		{
			using (AndroidJavaClass ajc = new AndroidJavaClass("com.valbezo.googleinappbilling.GoogleInAppBillingPlugin"))
			{
				// The plugin comes from the Java class's static "instance" method, and the class
				// handle is disposed after the call.
				_googleInAppBillingPlugin = ajc.CallStatic<AndroidJavaObject>("instance");
			}
		}

		public bool init()
		{
			// Always true, since the plugin was already fetched at construction.
			return true;
		}

		public string getItemPriceAsString(string inAppName)
		{
			string strPrice = string.Empty;
			if (_googleInAppBillingPlugin != null)
			{
				ValbezoDebug.Log("[GoogleInAppBilling] JNI call getItemPriceAsString");
				strPrice = _googleInAppBillingPlugin.Call<string>("getItemPriceAsString", inAppName);
			}

			return strPrice;
		}

		public bool buyItem(string inAppName)
		{
			bool success = false;
			if (_googleInAppBillingPlugin != null)
			{
				ValbezoDebug.Log("[GoogleInAppBilling] JNI call buyItem");
				success = _googleInAppBillingPlugin.Call<bool>("buyItem", inAppName);
			}
			
			return success;
		}

		public void RestoreItems()
		{
			// Only logs; nothing is restored.
			ValbezoDebug.Log ("[ShopAndroid] restore items not implemented");
		}

		public bool CanRestoreItems
		{
			get { return false;}
		}
	}
}
