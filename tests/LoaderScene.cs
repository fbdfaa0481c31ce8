/*
 * Builds what the loader tests share: a new temporary served folder holding copies of the bundle
 * and the more-games file, a StandInServer on the port of the configured base URL with the
 * encryption key, and a MainMenu scene factory. Load then builds the loader scene and reads its
 * private UI fields by reflection, and Dispose stops the server and deletes the folder, so each
 * test works on its own files.
 */
using System;
using System.IO;
using UnityEngine;

// The loader scene as the example's host builds it, with its parts at hand; the first game scene
// registered under its name; and the stand-in server on its loopback port.
public class LoaderScene : IDisposable
{
	/// <summary>
	/// The GUID keeps each instance's folder apart from the others.
	/// </summary>
	public readonly string ServedFolder = Path.Combine(Path.GetTempPath(), "valbezo-served", Guid.NewGuid().ToString("N"));
	public StandInServer Server;
	public GameObject LoaderRoot;
	public Loader Loader;
	public UILabel Percent, Description, RetryLabel;
	public UISlider Slider;
	public UIPanel RetryPopup, ConfirmPopup;
	public UIButton Cancel;

	public LoaderScene()
	{
		Directory.CreateDirectory(ServedFolder);
		File.Copy(Path.Combine(AppContext.BaseDirectory, "www", "cavemen.unity3d"), Path.Combine(ServedFolder, "cavemen.unity3d"));
		File.Copy(Path.Combine(AppContext.BaseDirectory, "www", "getmoregames.json"), Path.Combine(ServedFolder, "getmoregames.json"));
		// The port is taken from valbezo.downloader.simple.base.url, so drivers that build their
		// URLs from that variable reach this server.
		Server = new StandInServer(new Uri(BuildConfigVariables.Instance.GetVariable("valbezo.downloader.simple.base.url")).Port, ServedFolder,
			BuildConfigVariables.Instance.GetVariable("valbezo.encryption.key"));
		Application.scenes["MainMenu"] = () => new GameObject("MainMenuScene");
	}

	public void Load()
	{
		// The fields are set only here, so they stay null until Load and point to the newest
		// loader after another Load.
		Loader = CavemenScenes.BuildLoaderScene();
		LoaderRoot = Loader.gameObject;
		Slider = Get<UISlider>("_loadingFilledSprite");
		Percent = Get<UILabel>("_loadingLabelPercent");
		Description = Get<UILabel>("_loadingLabelDesc");
		RetryPopup = Get<UIPanel>("_retryOrAbortPopup");
		RetryLabel = Get<UILabel>("_retryOrAbortPopupLabel");
		ConfirmPopup = Get<UIPanel>("_confirmDownloadPopup");
		Cancel = Get<UIButton>("_cancelButton");
	}

	T Get<T>(string field)
	{
		// Reads a non-public instance field by name; a renamed field makes GetField return null
		// and this call throw.
		return (T)typeof(Loader).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Loader);
	}

	public void Dispose()
	{
		Server.Dispose();
		// Deletes the folder recursively, along with any files the tests wrote into it.
		Directory.Delete(ServedFolder, true);
	}
}
