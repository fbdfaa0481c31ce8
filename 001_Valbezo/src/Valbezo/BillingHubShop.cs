/*
 * Drives purchases through a Java billing plugin over JNI. init first gets the plugin's singleton
 * from the Java class's static "instance" method, then calls the plugin's own init. Until a plugin
 * object is held, the price and purchase calls return an empty string or false and skip the JNI
 * call. Restoring items is not offered on this path.
 */
using UnityEngine;

namespace Valbezo
{
	public class BillingHubShop : ShopDriver
	{
		/// <summary>
		/// Set only by init; the price and purchase calls test it for null before calling into
		/// Java.
		/// </summary>
		private AndroidJavaObject _billingHubPlugin;
		
		public BillingHubShop()
		{
		}
		
		public bool init()
		{
			// The using block disposes the class handle once the instance has been fetched; the
			// returned object is kept in the field.
			using (AndroidJavaClass ajc = new AndroidJavaClass("com.valbezo.billinghub.BillingHubPlugin"))
			{
				_billingHubPlugin = ajc.CallStatic<AndroidJavaObject>("instance");
			}
			
			ValbezoDebug.Log("[BillingHub] JNI call init");
			// The caller learns whether the plugin started from the plugin's own init result.
			bool success = _billingHubPlugin.Call<bool>("init");
			
			return success;
		}

		public string getItemPriceAsString(string inAppName)
		{
			// The price stays empty when init has not set the plugin.
			string strPrice = string.Empty;
			if (_billingHubPlugin != null)
			{
				ValbezoDebug.Log("[BillingHub] JNI call getItemPriceAsString");
				strPrice = _billingHubPlugin.Call<string>("getItemPriceAsString", inAppName);
			}
			
			return strPrice;
		}
		
		public bool buyItem(string inAppName)
		{
			// Returns false without contacting Java when there is no plugin.
			bool success = false;
			if (_billingHubPlugin != null)
			{
				ValbezoDebug.Log("[BillingHub] JNI call buyItem");
				success = _billingHubPlugin.Call<bool>("buyItem", inAppName);
			}

			return success;
		}

		public void RestoreItems()
		{
			// Only logs a message; nothing is restored.
			ValbezoDebug.Log ("[ShopAndroid] restore items not implemented");
		}

		public bool CanRestoreItems
		{
			get { return false;}
		}
	}
}
