namespace Valbezo
{
	/// <summary>
	/// A store: its prices, purchases and restores. A completed purchase comes back to the
	/// ShopManager as an OnPurchaseCompleted("name/count") message.
	/// </summary>
	public interface ShopDriver
	{
		bool init();
		string getItemPriceAsString(string inAppName);
		bool buyItem(string inAppName);
		void RestoreItems();
		bool CanRestoreItems { get; }
	}
}
