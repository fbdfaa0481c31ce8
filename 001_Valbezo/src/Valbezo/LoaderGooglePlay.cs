/*
 * Driver that asks the Java downloader plugin, through JNI, for the local path of a bundle's
 * expansion file and treats the bundle as distant. Retry clears the cache and asks the plugin to
 * download again, but holds the completion callback until the application resumes.
 */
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

			AndroidJavaObject downloaderPlugin;
			using (AndroidJavaClass pluginClass = new AndroidJavaClass ("com.valbezo.google.downloader.GoogleDownloaderPlugin"))
			{
				downloaderPlugin = pluginClass.CallStatic<AndroidJavaObject> ("instance");
			}
			
            ValbezoDebug.Log("[LoaderGooglePlay] JNI call getLocalPathToExpansionFile");

            info.sUrl = downloaderPlugin.Call<string>("getLocalPathToExpansionFile", sAssetBundleName);
			// The plugin object is disposed after each use, so every call fetches a fresh handle
			// from the plugin's instance method.
			downloaderPlugin.Dispose();
			info.isDistant = true;
			
			return info;
		}
		
		public bool Retry (System.Action completionCallback)
		{
			_resumeCallback = completionCallback;
			Caching.CleanCache();
			
			AndroidJavaObject downloaderPlugin;
			using (AndroidJavaClass pluginClass = new AndroidJavaClass ("com.valbezo.google.downloader.GoogleDownloaderPlugin"))
			{
				downloaderPlugin = pluginClass.CallStatic<AndroidJavaObject> ("instance");
			}

            ValbezoDebug.Log("[LoaderGooglePlay] JNI call retryDownload");
			
			downloaderPlugin.Call("retryDownload");	
			downloaderPlugin.Dispose();
			return true;
		}
		
		public void OnApplicationPause(bool bPause)
		{
			// Only a resume runs the stored callback, and clearing it makes the callback fire once
			// per Retry.
			if (!bPause && _resumeCallback!= null)
			{
				_resumeCallback();
				_resumeCallback = null;
			}
		}

    }
}
