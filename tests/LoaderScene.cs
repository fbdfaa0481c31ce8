using System;
using System.IO;
using UnityEngine;

// The loader scene as Unity loads it (the Loader's serialized fields set before its Awake), the
// first game scene registered under its name, and the stand-in server on its loopback port.
public class LoaderScene : IDisposable
{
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
		Server = new StandInServer(new Uri(BuildConfigVariables.Instance.GetVariable("valbezo.downloader.simple.base.url")).Port, ServedFolder,
			BuildConfigVariables.Instance.GetVariable("valbezo.encryption.key"));
		Application.scenes["MainMenu"] = () => new GameObject("MainMenuScene");
	}

	public void Load()
	{
		new GameObject("Camera").AddComponent<Camera>();
		LoaderRoot = new GameObject("LoaderNGUI");
		LoaderRoot.SetActive(false);
		GameObject root = Child("UI Root");
		root.AddComponent<UIRoot>();
		root.AddComponent<NavigationManager>();
		Slider = Child("Slider").AddComponent<UISlider>();
		Percent = LocLabel("Percent");
		Description = LocLabel("Description");
		RetryPopup = Child("RetryPopup").AddComponent<UIPanel>();
		RetryLabel = LocLabel("RetryLabel");
		RetryLabel.transform.parent = RetryPopup.transform;
		ConfirmPopup = Child("ConfirmPopup").AddComponent<UIPanel>();
		Cancel = Child("Cancel").AddComponent<UIButton>();

		Loader = LoaderRoot.AddComponent<Loader>();
		Set("_loadingFilledSprite", Slider);
		Set("_loadingAnimatedSprite", Child("Animated"));
		Set("_loadingLabelPercent", Percent);
		Set("_retryOrAbortPopup", RetryPopup);
		Set("_retryOrAbortPopupLabel", RetryLabel);
		Set("_loadingLabelDesc", Description);
		Set("_confirmDownloadPopup", ConfirmPopup);
		Set("_cancelButton", Cancel);
		Set("loaderNGUI", LoaderRoot);
		Set("_UIRoot", root);
		LoaderRoot.SetActive(true);
	}

	void Set(string field, object value)
	{
		typeof(Loader).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(Loader, value);
	}

	GameObject Child(string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = LoaderRoot.transform;
		return go;
	}

	UILabel LocLabel(string name)
	{
		GameObject go = Child(name);
		UILabel label = go.AddComponent<UILabel>();
		go.AddComponent<UILabelValbezo>();
		return label;
	}

	public void Dispose()
	{
		Server.Dispose();
		Directory.Delete(ServedFolder, true);
	}
}
