/*
 * Round-trips UserSettings values through a save and a fresh start (Restart): once through
 * PlayerPrefs and once through a file chosen by the platform variables. StoreAndSynchronize writes
 * one value into each dictionary, including a 1000-character string. AssertReadBack expects every
 * value except the TEMPORARY one to come back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Valbezo.Game;
using Xunit;

public class SaveTests : EngineTest
{
	void StoreAndSynchronize()
	{
		UserSettings.Instance.SetStoredValue(EEnvDict.Shop, "Coins", 120);
		UserSettings.Instance.SetStoredValue(EEnvDict.PERSITENT, "TutorialEnded", true);
		// The 1000-character name makes the save large, and the first test expects it stored in
		// PlayerPrefs under numbered chunk keys such as MainSave1.
		UserSettings.Instance.SetStoredValue(EEnvDict.Player, "Name", new string('x', 1000));
		UserSettings.Instance.SetStoredValue(EEnvDict.TEMPORARY, "LevelToSelect", "Tutorial");
		Assert.Equal(ESaveValbezoError.NoError, UserSettings.Instance.Synchronize());
	}

	void AssertReadBack()
	{
		int coins;
		bool ended;
		string name, level;
		Assert.True(UserSettings.Instance.GetStoredValue(EEnvDict.Shop, "Coins", out coins));
		Assert.Equal(120, coins);
		Assert.True(UserSettings.Instance.GetStoredValue(EEnvDict.PERSITENT, "TutorialEnded", out ended) && ended);
		Assert.True(UserSettings.Instance.GetStoredValue(EEnvDict.Player, "Name", out name));
		Assert.Equal(1000, name.Length);
		// TEMPORARY values are not carried across a restart.
		Assert.False(UserSettings.Instance.GetStoredValue(EEnvDict.TEMPORARY, "LevelToSelect", out level));
	}

	[Fact]
	public void ValuesAreReadBackByANewStartThroughPlayerPrefsInChunks()
	{
		StoreAndSynchronize();
		Assert.True(PlayerPrefs.HasKey("MainSave1"));
		Restart();
		AssertReadBack();
	}

	[Fact]
	public void ValuesAreReadBackThroughTheFileThePlatformChooses()
	{
		// A unique bundle id gives each run its own folder under /data/data, which is deleted in
		// finally.
		string bundleId = "com.valbezo.tests." + Guid.NewGuid().ToString("N");
		string folder = "/data/data/" + bundleId;
		Directory.CreateDirectory(folder);
		try
		{
			// With whispersync enabled and a bundle id set, the save goes to SaveData.mdo in that
			// folder, and PlayerPrefs holds no MainSave key.
			PlatformVariables("valbezo.gamecircle.whispersync.enable", "true", "valbezo.application.bundleid", bundleId);
			StoreAndSynchronize();
			Assert.True(File.Exists(folder + "/SaveData.mdo"));
			Assert.False(PlayerPrefs.HasKey("MainSave"));
			Restart();
			AssertReadBack();

			Valbezo.Game.UserSettingsSerialization.CleanSave();
			Assert.False(Valbezo.Game.UserSettingsSerialization.DoesFileExist);
		}
		finally
		{
			Directory.Delete(folder, true);
		}
	}

	[Fact]
	public void TypeMismatchAndCleanSaveGiveNothing()
	{
		StoreAndSynchronize();
		bool wrongType;
		// Reading an int value as a bool fails rather than converting it.
		Assert.False(UserSettings.Instance.GetStoredValue(EEnvDict.Shop, "Coins", out wrongType));

		Valbezo.Game.UserSettingsSerialization.CleanSave();
		Restart();
		int coins;
		Assert.False(UserSettings.Instance.GetStoredValue(EEnvDict.Shop, "Coins", out coins));
	}

	[Serializable]
	public class Foreign { }

	[Fact]
	public void SaveHoldingATypeFromElsewhereIsRefused()
	{
		Dictionary<EEnvDict, Dictionary<string, object>> data = new Dictionary<EEnvDict, Dictionary<string, object>>();
		// A type declared only in the test assembly is stored; on load it is refused and logged,
		// and the value is not returned.
		data[EEnvDict.Player] = new Dictionary<string, object> { { "Payload", new Foreign() } };
		Valbezo.Game.UserSettingsSerialization.Save(data);
		Restart();
		object payload;
		Assert.False(UserSettings.Instance.GetStoredValue(EEnvDict.Player, "Payload", out payload));
		Assert.Contains("Type not allowed in save data", Log);
	}
}
