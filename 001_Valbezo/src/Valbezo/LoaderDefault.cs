/*
 * Driver that joins a base URL from build config with the bundle name. A configured URL makes the
 * bundle distant; in the editor with none set, it reads from a local project folder instead.
 */
using UnityEngine;

namespace Valbezo
{
	public class LoaderDefault : ILoaderDriver
	{
		WWW _download;

		public AssetBundleInfo GetAssetBundleInfo (string sAssetBundleName, int iAssetBundleVersion)
		{
			AssetBundleInfo info = new AssetBundleInfo ();

			// Using simple downloader? Should use a local path or remote server?
			string baseUrl = BuildConfigVariables.Instance.GetVariable ("valbezo.downloader.simple.base.url");
			if (string.IsNullOrEmpty (baseUrl))
			{
				if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
				{
					info.isDistant = false;
					baseUrl = "file://" + Application.dataPath + "/../../Make/Android/Project/Authoring/DownloadableAssets/";
				} else {
					info.isDistant = true;
				}
			} else {
				info.isDistant = true;
			}

			// Compute URL
			info.sUrl = baseUrl + "/" + sAssetBundleName;

			return info;
		}
		
		/// <summary>
		/// Retry just calls back at once, so LoadBundle runs again with nothing cleared.
		/// </summary>
		public bool Retry (System.Action completionCallback)
		{
			completionCallback();
			return true;
		}

	}
}
