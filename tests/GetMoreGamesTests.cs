/*
 * Checks the more-games services against the getmoregames.json that LoaderScene serves, and the
 * GetMoreGames panel that shows their result. Each service answers through its callback while
 * RunUntil steps the engine, and once the server is stopped the answers become null or false.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GetMoreGamesTests : EngineTest
{
	readonly LoaderScene _server;

	public GetMoreGamesTests()
	{
		_server = new LoaderScene();
	}

	public override void Dispose()
	{
		_server.Dispose();
		base.Dispose();
	}

	[Fact]
	public void ServicesAnswerFromTheServer()
	{
		List<BeanGetMoreGames> games = null;
		ValbezoGetMoreGames.Instance.GetMoreGamesServiceCall(g => games = g);
		RunUntil(() => games != null);
		BeanGetMoreGames other = Assert.Single(games);
		Assert.Equal("YetiOnFurry_Android", other.GameID);
		Assert.Equal("market://details?id=com.valbezo.yeti", other.Link);

		// The services live over a scene load, as their singleton does.
		Application.LoadLevelAsync("MainMenu");
		RunUntil(() => Application.loadedLevelName == "MainMenu");
		bool? updated = null;
		ValbezoGetMoreGames.Instance.UpdatePlayerGamesServiceCall(r => updated = r);
		RunUntil(() => updated != null);
		Assert.True(updated);
		List<string> played = null;
		ValbezoGetMoreGames.Instance.GetPlayedGamesServiceCall(p => played = p);
		RunUntil(() => played != null);
		Assert.Equal(new[] { "Cavemen_Android" }, played);

		_server.Server.Dispose();
		bool answered = false;
		ValbezoGetMoreGames.Instance.GetMoreGamesServiceCall(g => { answered = true; games = g; });
		ValbezoGetMoreGames.Instance.UpdatePlayerGamesServiceCall(r => updated = r);
		// The answered flag is needed because null is also the initial value of games.
		RunUntil(() => answered && updated == false);
		Assert.Null(games);
	}

	[Fact]
	public void DisplayShowsTheGamesInItsPanel()
	{
		GameObject labelPrefab = UiScene.Label("GameLabel");
		GetMoreGames getMoreGames = new GameObject("GetMoreGames").AddComponent<GetMoreGames>();
		getMoreGames._panel = new GameObject("GamesPanel").AddComponent<UIPanel>();
		// The panel starts inactive, and DisplayGMG is expected to activate it.
		getMoreGames._panel.gameObject.SetActive(false);
		getMoreGames._gameLabelPrefab = labelPrefab;
		// Adding the component is what sets GetMoreGames.instance.
		Assert.Same(getMoreGames, GetMoreGames.instance);
		Assert.True(GetMoreGames.instance.IsEnabled());

		GetMoreGames.instance.DisplayGMG();
		Assert.True(getMoreGames._panel.gameObject.activeInHierarchy);
		RunUntil(() => getMoreGames._panel.transform.childCount == 1);
		// Each label shows the game ID and its link, separated by a space.
		Assert.Equal("YetiOnFurry_Android market://details?id=com.valbezo.yeti", getMoreGames._panel.GetComponentInChildren<UILabel>().text);

		// A second opening shows the list in place of the first's.
		GetMoreGames.instance.DisplayGMG();
		RunUntil(() => !EngineLoop.Busy);
		// The second display replaces the earlier labels instead of adding to them, so only one
		// child remains.
		Assert.Equal(1, getMoreGames._panel.transform.childCount);
	}
}
