/*
 * Driver that builds a download URL for a bundle from build config and always marks the bundle
 * distant. The file parameter is v, then the version, then the bundle name: version 3 and name
 * data give file=v3data.
 */
using UnityEngine;

namespace Valbezo
{
	public class LoaderAma : ILoaderDriver
	{
		WWW _download;

		public AssetBundleInfo GetAssetBundleInfo (string sAssetBundleName, int iAssetBundleVersion)
		{
			AssetBundleInfo info = new AssetBundleInfo ();

			// Get base url
			string sUrlKey;
			// A bool config flag chooses which key holds the base URL.
			if (!BuildConfigVariables.Instance.GetVariableAsBool ("valbezo.downloader.ama.dorlato.enabled")) {
				sUrlKey = "valbezo.downloader.ama.base.url";
			} else {
				sUrlKey = "valbezo.downloader.ama.dorlato.base.url";
			}
			
			string sBaseUrl = BuildConfigVariables.Instance.GetVariable (sUrlKey);
			// Missing config values are logged and replaced by placeholder text, so a URL is still
			// built.
			if (string.IsNullOrEmpty (sBaseUrl))
			{
				ValbezoDebug.LogError("[Downloader] Could not use AMA downloader because '" + sUrlKey + "' is not defined!");
				sBaseUrl = "INVALID_BASE_URL";
			}

			// Get app key
			string sAppKey = BuildConfigVariables.Instance.GetVariable ("valbezo.downloader.ama.appkey");
			if (string.IsNullOrEmpty (sAppKey))
			{
				ValbezoDebug.LogError("[Downloader] Could not use AMA downloader because 'valbezo.downloader.ama.appkey' is not defined!");
				sAppKey = "INVALID_KEY";
			}

			// Compute AMA URL
			string sVersionedBundleName = "v"+iAssetBundleVersion + sAssetBundleName;
			info.sUrl = sBaseUrl + "/index.php?key=" + sAppKey + "&file=" + sVersionedBundleName;
			info.isDistant = true;
				 
			return info;
		}
		
		/// <summary>
		/// Clears the whole Unity cache and then calls back at once, so the rerun of LoadBundle
		/// downloads again.
		/// </summary>
		public bool Retry (System.Action completionCallback)
		{
			Caching.CleanCache();
			completionCallback();
			return true;
		}

	}
}
