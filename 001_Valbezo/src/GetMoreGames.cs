using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The studio's other games, in the menu scene: when enabled by the build config, DisplayGMG shows
/// the list the get-more-games service gives in its panel, one label a game, in place of the
/// previous opening's.
/// </summary>
public class GetMoreGames : MonoBehaviour
{
	public static GetMoreGames instance;

	public UIPanel _panel;
	public GameObject _gameLabelPrefab;

	private List<GameObject> _gameLabels = new List<GameObject>();

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public bool IsEnabled()
	{
		return BuildConfigVariables.Instance.GetVariableAsBool("valbezo.getmoregames.enabled");
	}

	public void DisplayGMG()
	{
		NavigationManager.SetActiveState(_panel.transform, true);
		ValbezoGetMoreGames.Instance.GetMoreGamesServiceCall(ShowGames);
	}

	private void ShowGames(List<BeanGetMoreGames> games)
	{
		if (games == null)
		{
			ValbezoDebug.LogWarning("[GetMoreGames] No game could be got");
			return;
		}
		foreach (GameObject label in _gameLabels)
			Destroy(label);
		_gameLabels.Clear();
		foreach (BeanGetMoreGames game in games)
		{
			GameObject label = NGUITools.AddChild(_panel.gameObject, _gameLabelPrefab);
			label.GetComponent<UILabel>().text = game.GameID + " " + game.Link;
			_gameLabels.Add(label);
		}
	}
}
