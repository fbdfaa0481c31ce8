/*
 * Tests that the shop catalogue is fetched by version from the local server, checked before it is
 * saved, kept across restarts and dropped again. Serve writes what the server offers into its
 * folder, and the saved copy is looked for under DataPath. Each test runs as steps separated by
 * EngineLoop.Reset and Restart, and Shop.Instance is read again after each restart so that the new
 * shop starts from the saved state. NewDay lets the next shop check the server again, as a new day
 * would.
 */
using System.IO;
using UnityEngine;
using Valbezo;
using Xunit;

public class CatalogueDownloadTests : EngineTest
{
	readonly LoaderScene _server;
	readonly string _key;

	public CatalogueDownloadTests()
	{
		_server = new LoaderScene();
		// The server in LoaderScene is given the same key, so catalogues encrypted here with it
		// can be read back by the shop.
		_key = BuildConfigVariables.Instance.GetVariable("valbezo.encryption.key");
	}

	public override void Dispose()
	{
		_server.Dispose();
		base.Dispose();
	}

	/// <summary>
	/// Writes the version file and the encrypted catalogue under the names the shop asks for; a
	/// later call overwrites both.
	/// </summary>
	void Serve(string version, string catalogue)
	{
		File.WriteAllText(Path.Combine(_server.ServedFolder, "ShopCatalogueversion"), version);
		File.WriteAllText(Path.Combine(_server.ServedFolder, "ShopCataloguedownloaded.xml"), StandInServer.Encrypt(catalogue, _key));
	}

	const string NewCatalogue = "<Shop><GameItem name=\"Coins\" consumable=\"true\" money=\"true\"/><ShopEntry name=\"Summer\" inApp=\"true\"><Item name=\"Coins\" count=\"9\"/></ShopEntry></Shop>";

	static void NewDay()
	{
		// Storing "0" as the next check time lets the next shop instance ask the server again,
		// without waiting for the real day to pass.
		Valbezo.Game.UserSettings.Instance.SetStoredValue(Valbezo.Game.EEnvDict.Shop, "nextSaveTimeShop", "0");
	}

	[Fact]
	public void NewVersionIsFetchedCheckedSavedAndUsed()
	{
		Serve("2", NewCatalogue);
		Shop shop = Shop.Instance;
		Assert.Null(shop.GetShopEntry("Summer"));
		// The shop starts from its built-in catalogue, so the entry appears only once version 2
		// has been fetched and accepted.
		RunUntil(() => shop.GetShopEntry("Summer") != null);
		// CoinPackSmall comes from the built-in catalogue, so its absence shows that the
		// downloaded one replaced it rather than being merged into it.
		Assert.Null(shop.GetShopEntry("CoinPackSmall"));
		Assert.True(File.Exists(Path.Combine(DataPath, "ShopCataloguedownloaded.xml")));

		// The same version is not fetched again, even on a new day.
		File.Delete(Path.Combine(_server.ServedFolder, "ShopCataloguedownloaded.xml"));
		EngineLoop.Reset();
		Restart();
		NewDay();
		Shop again = Shop.Instance;
		Assert.NotNull(again.GetShopEntry("Summer"));
		RunUntil(() => !EngineLoop.Busy);
		// The served catalogue was deleted above, so any new fetch would log a 404; no 404 means
		// version 2 was not asked for again.
		Assert.DoesNotContain("[VersionedFileManager] Error = 404", Log);

		// A negative version drops the downloaded copy.
		File.WriteAllText(Path.Combine(_server.ServedFolder, "ShopCatalogueversion"), "-1");
		EngineLoop.Reset();
		Restart();
		NewDay();
		Shop dropped = Shop.Instance;
		// CoinPackSmall coming back shows the shop is using the built-in catalogue again.
		RunUntil(() => dropped.GetShopEntry("CoinPackSmall") != null);
	}

	[Fact]
	public void FileFailingTheCheckIsNotSavedAndOneCheckADay()
	{
		Serve("2", "<NotAShop/>");
		Shop shop = Shop.Instance;
		RunUntil(() => !EngineLoop.Busy);
		// The malformed catalogue failed the check, so neither the catalogue nor its version was
		// written to disk.
		Assert.False(File.Exists(Path.Combine(DataPath, "ShopCataloguedownloaded.xml")));
		Assert.False(File.Exists(Path.Combine(DataPath, "ShopCatalogueversion")));
		Assert.NotNull(shop.GetShopEntry("CoinPackSmall"));

		// Later the same day: the server is not asked again.
		Serve("2", NewCatalogue);
		Valbezo.Game.UserSettings.Instance.Synchronize();
		EngineLoop.Reset();
		Restart();
		ClearLog();
		Shop later = Shop.Instance;
		RunUntil(() => !EngineLoop.Busy);
		// This check was already spent today, so even a valid catalogue now on the server is not
		// requested.
		Assert.DoesNotContain("Downloading distant version", Log);
		Assert.Null(later.GetShopEntry("Summer"));

		// The next day, the right file at the refused version is fetched.
		EngineLoop.Reset();
		Restart();
		NewDay();
		Shop nextDay = Shop.Instance;
		// The version-2 number that was refused before is fetched again on a new day, now with a
		// valid file.
		RunUntil(() => nextDay.GetShopEntry("Summer") != null);
	}

	[Fact]
	public void DebugVariableOrNoServerGivesTheResource()
	{
		Serve("2", NewCatalogue);
		Shop shop = Shop.Instance;
		RunUntil(() => shop.GetShopEntry("Summer") != null);

		EngineLoop.Reset();
		Restart();
		BuildConfig("com.valbezo.game.debug.DeactivateDistantShop", "true");
		// With the debug variable set, the built-in catalogue is used even though a downloaded one
		// is saved.
		Assert.NotNull(Shop.Instance.GetShopEntry("CoinPackSmall"));

		EngineLoop.Reset();
		Restart();
		File.Delete(Path.Combine(DataPath, "ShopCataloguedownloaded.xml"));
		// With the saved copy deleted and the server gone, the shop has only the built-in resource
		// left.
		_server.Server.Dispose();
		NewDay();
		Shop offline = Shop.Instance;
		RunUntil(() => !EngineLoop.Busy);
		Assert.NotNull(offline.GetShopEntry("CoinPackSmall"));
	}
}
