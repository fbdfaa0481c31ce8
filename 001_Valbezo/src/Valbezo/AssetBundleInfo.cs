namespace Valbezo
{
	/// <summary>
	/// The url of an asset bundle, and whether it comes from a distant server (asked before
	/// downloading) or from the device.
	/// </summary>
	public class AssetBundleInfo
	{
		public string sUrl;
		public bool isDistant;
	}
}
