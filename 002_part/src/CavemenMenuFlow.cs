using UnityEngine;
using Valbezo.Game;

/// <summary>
/// The menus' flow, in the menu scene: it shows the main menu when the scene starts, and loads
/// the level the menus selected.
/// </summary>
public class CavemenMenuFlow : MonoBehaviour
{
	void Awake()
	{
		CavemenSingleton.MenuFlow = this;
	}

	void Start()
	{
		CavemenSingleton.MainMenuCavemenScreen.EnableMenu(true);
	}

	void OnDestroy()
	{
		if (CavemenSingleton.MenuFlow == this)
			CavemenSingleton.MenuFlow = null;
	}

	/// <summary>
	/// Loads the scene named by the TEMPORARY value LevelToSelect.
	/// </summary>
	public void StartSelectedLevel()
	{
		string level;
		if (UserSettings.Instance.GetStoredValue(EEnvDict.TEMPORARY, "LevelToSelect", out level))
			Application.LoadLevelAsync(level);
		else
			ValbezoDebug.LogError("[CavemenMenuFlow] No level selected");
	}
}
