/*
 * Driver for bundles packed inside the APK: the URL points at the assets folder of the running
 * package, the bundle counts as local, and Retry always declines.
 */
using UnityEngine;

namespace Valbezo
{
	public class LoaderApkReader : ILoaderDriver
	{
		WWW _download;

		public AssetBundleInfo GetAssetBundleInfo (string sAssetBundleName, int iAssetBundleVersion)
		{
			AssetBundleInfo info = new AssetBundleInfo ();
			info.sUrl = "jar:file://" + Application.dataPath + "!/assets/" + sAssetBundleName;
			info.isDistant = false;
			return info;
		}
		
		public bool Retry (System.Action completionCallback)
		{
			return false;
		}

	}
}
