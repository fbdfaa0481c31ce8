/*
 * Runs the loader scene through each of its paths: confirming and downloading a distant bundle,
 * declining, loading a local bundle with weighted progress, retrying or aborting after a failed
 * download, a local load error, and a cached version or disabled loading that skips the popup.
 * Each test sets build-config variables before _scene.Load, sends the messages the buttons would
 * send, and steps the engine with RunUntil until MainMenu, the first scene, is loaded.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LoaderTests : EngineTest
{
	readonly LoaderScene _scene;

	public LoaderTests()
	{
		_scene = new LoaderScene();
	}

	public override void Dispose()
	{
		_scene.Dispose();
		base.Dispose();
	}

	bool FirstSceneLoaded() { return Application.loadedLevelName == "MainMenu"; }

	[Fact]
	public void DistantBundleIsConfirmedDownloadedThenTheFirstSceneLoads()
	{
		// The second bundle is a copy of the first, served because location.2 is "server".
		File.Copy(Path.Combine(_scene.ServedFolder, "cavemen.unity3d"), Path.Combine(_scene.ServedFolder, "second.unity3d"));
		BuildConfig("valbezo.authoring.asset.bundle.name.2", "second.unity3d");
		BuildConfig("valbezo.authoring.asset.bundle.location.2", "server");
		_scene.Load();
		Assert.True(_scene.ConfirmPopup.gameObject.activeInHierarchy);
		Assert.True(_scene.Cancel.gameObject.activeSelf);
		Assert.False(_scene.RetryPopup.gameObject.activeInHierarchy);
		Assert.Equal("The game needs to download its data. Download now?", _scene.Description.text);
		EngineLoop.RunFrame();
		// Before the download starts, the label shows 0 out of the total size in MB.
		Assert.Equal("0 MB / 50 MB", _scene.Percent.text);

		_scene.Loader.SendMessage("OnPopupYes");
		Assert.False(_scene.ConfirmPopup.gameObject.activeInHierarchy);
		RunUntil(FirstSceneLoaded);
		Assert.Equal("50 MB / 50 MB", _scene.Percent.text);
		Assert.Equal(1f, _scene.Slider.sliderValue);
		Assert.Equal("Loading...", _scene.Description.text);
		Assert.NotNull(GameObject.Find("MainMenuScene"));
		Assert.Null(GameObject.Find("Camera"));
		Assert.Null(GameObject.Find("UI Root").GetComponent<NavigationManager>());

		// The loader stays until the SDK's start says it is done.
		EngineLoop.RunFrame();
		Assert.True(_scene.LoaderRoot != null);
		_scene.Loader.ValbezoGameInitIsDone();
		EngineLoop.RunFrame();
		// The loader is destroyed only on the frame after ValbezoGameInitIsDone, and Unity's ==
		// then reports the destroyed object as null.
		Assert.True(_scene.LoaderRoot == null);
	}

	[Fact]
	public void DecliningTheDownloadQuits()
	{
		_scene.Load();
		_scene.Loader.SendMessage("OnPopupNo");
		// Declining the download quits the application.
		Assert.True(Application.quitCalled);
	}

	[Fact]
	public void LocalBundleLoadsWithoutPopupShowingWeightedPercent()
	{
		Application.platform = RuntimePlatform.WindowsEditor;
		BuildConfig("valbezo.downloader.simple.base.url", null);
		string folder = Application.dataPath + "/../../Make/Android/Project/Authoring/DownloadableAssets";
		Directory.CreateDirectory(folder);
		// An empty file is placed at the local bundle path the editor reads, relative to dataPath.
		File.WriteAllBytes(folder + "/cavemen.unity3d", new byte[0]);
		try
		{
			// Half weight: the bundle counts for half of its 80%, the level for its 20%.
			BuildConfig("valbezo.authoring.asset.bundle.weight.1", "0.5");
			_scene.Load();
			Assert.False(_scene.ConfirmPopup.gameObject.activeInHierarchy);
			Assert.False(_scene.Cancel.gameObject.activeSelf);
			// Told before the level has loaded: the loader waits for the level.
			_scene.Loader.ValbezoGameInitIsDone();
			RunUntil(FirstSceneLoaded);
			// The weighted bundle gives 0.5 × 80 = 40 percent and the level its 20, so the total
			// is 60 percent.
			Assert.Equal("60%", _scene.Percent.text);
			Assert.Equal(0.6f, _scene.Slider.sliderValue, 3);
			EngineLoop.RunFrame();
			Assert.True(_scene.LoaderRoot == null);
		}
		finally
		{
			// Deletes the whole Make tree created above.
			Directory.Delete(Application.dataPath + "/../../Make", true);
		}
	}

	[Fact]
	public void FailedDownloadOffersRetryThroughTheDriver()
	{
		// The second bundle fails; the retry goes on from it, the first staying loaded.
		BuildConfig("valbezo.authoring.asset.bundle.name.2", "second.unity3d");
		BuildConfig("valbezo.authoring.asset.bundle.location.2", "server");
		_scene.Load();
		_scene.Loader.SendMessage("OnPopupYes");
		RunUntil(() => _scene.RetryPopup.gameObject.activeInHierarchy);
		Assert.Equal("The download failed. Check your connection and retry.", _scene.RetryLabel.text);
		// The server does not have second.unity3d yet, so the downloader logs a 404.
		RunUntil(() => Log.Contains("Downloader error: 404"));

		// Once the file is served, the retry succeeds and the first scene loads.
		File.Copy(Path.Combine(System.AppContext.BaseDirectory, "www", "cavemen.unity3d"), Path.Combine(_scene.ServedFolder, "second.unity3d"));
		_scene.Loader.SendMessage("OnRetryClick");
		Assert.False(_scene.RetryPopup.gameObject.activeInHierarchy);
		RunUntil(FirstSceneLoaded);
	}

	[Fact]
	public void StoppedServerOffersAbortWhichQuits()
	{
		// The server is stopped before Load, so the confirmed download fails and the retry popup
		// appears.
		_scene.Server.Dispose();
		_scene.Load();
		_scene.Loader.SendMessage("OnPopupYes");
		RunUntil(() => _scene.RetryPopup.gameObject.activeInHierarchy);
		_scene.Loader.SendMessage("OnAbortClick");
		Assert.True(Application.quitCalled);
		Assert.False(FirstSceneLoaded());
	}

	[Fact]
	public void LocalLoadErrorHasItsOwnMessage()
	{
		Application.platform = RuntimePlatform.WindowsEditor;
		BuildConfig("valbezo.downloader.simple.base.url", null);
		_scene.Load();
		RunUntil(() => _scene.RetryPopup.gameObject.activeInHierarchy);
		// This local failure shows a different message from a failed download.
		Assert.Equal("The game data could not be loaded.", _scene.RetryLabel.text);
	}

	[Fact]
	public void CachedVersionIsNotDistantAndDisabledLoadingGoesStraightToTheScene()
	{
		_scene.Load();
		_scene.Loader.SendMessage("OnPopupYes");
		RunUntil(FirstSceneLoaded);

		// A new start with a bundle not yet cached before the cached one: the download is asked for.
		EngineLoop.Reset();
		BuildConfig("valbezo.authoring.asset.bundle.name.1", "second.unity3d");
		BuildConfig("valbezo.authoring.asset.bundle.name.2", "cavemen.unity3d");
		BuildConfig("valbezo.authoring.asset.bundle.location.2", "server");
		_scene.Load();
		// second.unity3d, now first in order, is not cached yet, so the confirm popup appears
		// again; the variables are then set back for the next start.
		Assert.True(_scene.ConfirmPopup.gameObject.activeInHierarchy);
		BuildConfig("valbezo.authoring.asset.bundle.name.1", "cavemen.unity3d");
		BuildConfig("valbezo.authoring.asset.bundle.location.2", null);

		// A new start: the version is cached, so no popup and no server needed.
		EngineLoop.Reset();
		// The server is stopped to show that the cached version needs no server.
		_scene.Server.Dispose();
		Application.scenes["MainMenu"] = () => new GameObject("MainMenuScene");
		_scene.Load();
		Assert.False(_scene.ConfirmPopup.gameObject.activeInHierarchy);
		RunUntil(FirstSceneLoaded);

		EngineLoop.Reset();
		Caching.CleanCache();
		// With the cache cleared and bundle loading disabled, the first scene still loads and the
		// skip is logged.
		BuildConfig("com.valbezo.game.debug.dontLoadAssetBundle", "true");
		BuildConfig("valbezo.authoring.asset.bundle.location.1", null);
		Application.scenes["MainMenu"] = () => new GameObject("MainMenuScene");
		_scene.Load();
		RunUntil(FirstSceneLoaded);
		Assert.Contains("Asset bundle load has been disabled", Log);
	}
}
