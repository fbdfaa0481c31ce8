using UnityEngine;

namespace Valbezo
{
	public class LoaderGooglePlay : ILoaderDriver
	{
		WWW _download;
		System.Action _resumeCallback;

		public AssetBundleInfo GetAssetBundleInfo (string sAssetBundleName, int iAssetBundleVersion)
		{
			AssetBundleInfo info = new AssetBundleInfo ();

			AndroidJavaObject busPlugin;
			using (AndroidJavaClass pluginClass = new AndroidJavaClass ("com.valbezo.google.downloader.GoogleDownloaderPlugin"))
			{
				busPlugin = pluginClass.CallStatic<AndroidJavaObject> ("instance");
			}
			
            ValbezoDebug.Log("[LoaderGooglePlay] JNI call getLocalPathToExpansionFile");

            info.sUrl = busPlugin.Call<string>("getLocalPathToExpansionFile", sAssetBundleName);
			busPlugin.Dispose();
			info.isDistant = true;
			
			return info;
		}
		
		public bool Retry (System.Action completionCallback)
		{
			_resumeCallback = completionCallback;
			Caching.CleanCache();
			
			AndroidJavaObject busPlugin;
			using (AndroidJavaClass pluginClass = new AndroidJavaClass ("com.valbezo.google.downloader.GoogleDownloaderPlugin"))
			{
				busPlugin = pluginClass.CallStatic<AndroidJavaObject> ("instance");
			}

            ValbezoDebug.Log("[LoaderGooglePlay] JNI call retryDownload");
			
			busPlugin.Call("retryDownload");	
			busPlugin.Dispose();
			return true;
		}
		
		public void OnApplicationPause(bool bPause)
		{
			if (!bPause && _resumeCallback!= null)
			{
				_resumeCallback();
				_resumeCallback = null;
			}
		}

    }
}
