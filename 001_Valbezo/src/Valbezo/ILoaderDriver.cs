namespace Valbezo
{
	/// <summary>
	/// Where the Loader finds an asset bundle, and how it retries after a failed load.
	/// </summary>
	public interface ILoaderDriver
	{
		AssetBundleInfo GetAssetBundleInfo(string sAssetBundleName, int iAssetBundleVersion);
		/// <summary>
		/// False when this driver cannot retry; otherwise the callback runs when the retry may start.
		/// </summary>
		bool Retry(System.Action completionCallback);
	}
}
