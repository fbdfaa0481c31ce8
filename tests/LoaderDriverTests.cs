/*
 * Checks how each loader driver turns a bundle name and a version into an AssetBundleInfo URL and
 * distant flag, how each falls back when build-config variables are missing, and whether Retry
 * runs the given action. The last test runs the Google Play driver inside a LoaderScene to follow
 * its retry and its resume after a pause.
 */
using UnityEngine;
using Valbezo;
using Xunit;

public class LoaderDriverTests : EngineTest
{
	[Fact]
	public void ApkDriverReadsInsideTheApplication()
	{
		LoaderApkReader apk = new LoaderApkReader();
		AssetBundleInfo info = apk.GetAssetBundleInfo("cavemen.unity3d", 1);
		// The APK driver reads from a jar URL inside the application data, is not distant, and its
		// Retry returns false.
		Assert.Equal("jar:file://" + Application.dataPath + "!/assets/cavemen.unity3d", info.sUrl);
		Assert.False(info.isDistant);
		Assert.False(apk.Retry(() => { }));
	}

	[Fact]
	public void AmaDriverBuildsItsUrlAndFallsBackWhenVariablesAreMissing()
	{
		LoaderAma ama = new LoaderAma();
		AssetBundleInfo info = ama.GetAssetBundleInfo("cavemen.unity3d", 3);
		// Version 3 becomes a "v3" prefix on the file name, and the key is the name without its
		// extension.
		Assert.Equal("http://127.0.0.1:18080/ama/index.php?key=cavemen&file=v3cavemen.unity3d", info.sUrl);
		Assert.True(info.isDistant);

		BuildConfig("valbezo.downloader.ama.dorlato.enabled", "true");
		BuildConfig("valbezo.downloader.ama.appkey", null);
		info = ama.GetAssetBundleInfo("cavemen.unity3d", 3);
		// With dorlato enabled and the app key removed, the URL is built from the INVALID_ markers
		// and the missing base URL is logged.
		Assert.Equal("INVALID_BASE_URL/index.php?key=INVALID_KEY&file=v3cavemen.unity3d", info.sUrl);
		Assert.Contains("'valbezo.downloader.ama.dorlato.base.url' is not defined", Log);

		bool retried = false;
		// Retry runs the action at once and returns true.
		Assert.True(ama.Retry(() => retried = true));
		Assert.True(retried);
	}

	[Fact]
	public void DefaultDriverUsesTheBaseUrlOrTheEditorFolder()
	{
		LoaderDefault simple = new LoaderDefault();
		AssetBundleInfo info = simple.GetAssetBundleInfo("cavemen.unity3d", 1);
		Assert.Equal("http://127.0.0.1:18080/cavemen.unity3d", info.sUrl);
		Assert.True(info.isDistant);

		BuildConfig("valbezo.downloader.simple.base.url", null);
		// Without a base URL the bundle is still distant off the editor, but in the editor it is
		// read as a file under dataPath.
		Assert.True(simple.GetAssetBundleInfo("cavemen.unity3d", 1).isDistant);
		Application.platform = RuntimePlatform.OSXEditor;
		info = simple.GetAssetBundleInfo("cavemen.unity3d", 1);
		Assert.StartsWith("file://" + Application.dataPath, info.sUrl);
		Assert.False(info.isDistant);
	}

	[Fact]
	public void GooglePlayDriverAsksThePlugInAndResumesThroughTheLoader()
	{
		Application.platform = RuntimePlatform.Android;
		// The answer builds the expansion path from the first argument the plug-in receives.
		AndroidJavaObject.Answers["com.valbezo.google.downloader.GoogleDownloaderPlugin.getLocalPathToExpansionFile"] = a => "/sdcard/obb/" + a[0];
		LoaderGooglePlay google = new LoaderGooglePlay();
		AssetBundleInfo info = google.GetAssetBundleInfo("cavemen.unity3d", 1);
		Assert.Equal("/sdcard/obb/cavemen.unity3d", info.sUrl);
		Assert.True(info.isDistant);

		using (LoaderScene scene = new LoaderScene())
		{
			// Setting location.1 to googleplay makes the loader scene use this driver for the
			// first bundle.
			BuildConfig("valbezo.authoring.asset.bundle.location.1", "googleplay");
			scene.Load();
			scene.Loader.SendMessage("OnPopupYes");
			RunUntil(() => scene.RetryPopup.gameObject.activeInHierarchy);
			scene.Loader.SendMessage("OnRetryClick");
			// The retry click goes to the plug-in's retryDownload and hides the popup.
			Assert.Contains("GoogleDownloaderPlugin.retryDownload()", Log);
			Assert.False(scene.RetryPopup.gameObject.activeInHierarchy);

			ClearLog();
			EngineLoop.SendApplicationPause(true);
			EngineLoop.SendApplicationPause(false);
			// A pause followed by a resume reads the bundle again from the expansion path, which
			// ends in the retry popup once more.
			RunUntil(() => scene.RetryPopup.gameObject.activeInHierarchy);
			Assert.Contains("Reading asset bundle from '/sdcard/obb/cavemen.unity3d'", Log);
		}
	}
}
