namespace Valbezo
{
	/// <summary>
	/// What the store plug-ins reach through the ShopManager: a completed purchase gives the bought
	/// entry's items and saves them.
	/// </summary>
	public class PrivateShopInternalFacade
	{
		private static PrivateShopInternalFacade _instance = null;
		public static PrivateShopInternalFacade Instance
		{
			get
			{
				if (_instance == null)
					_instance = new PrivateShopInternalFacade();
				return _instance;
			}
		}

		/// <summary>
		/// A count of 0 or less (the plug-ins' "any number") is one purchase.
		/// </summary>
		public void OnPurchaseCompleted(string inAppName, int count)
		{
			ShopEntry entry = Shop.Instance.GetShopEntry(inAppName);
			if (entry == null)
			{
				ValbezoDebug.LogError("[Shop] Purchase completed for an unknown entry: " + inAppName);
				return;
			}
			entry.Items.Give(count > 0 ? count : 1, null);
		}
	}
}
