/*
 * Drives the shop the way a store callback would: Purchase sends "OnPurchaseCompleted" by name to
 * the ShopManager object, and the tests then check money, ownership and the log. Other tests call
 * BuyItem under different platforms, and the last one reads the catalogue for tags, money events
 * and entry dependencies. Every test reaches the shop through Shop.Instance, and the first one
 * also rebuilds it with EngineLoop.Reset and Restart.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Valbezo;
using Xunit;

public class ShopTests : EngineTest
{
	/// <summary>
	/// Parameters take the form "EntryName/count", and SendMessage matches the receiver's method by
	/// this exact string.
	/// </summary>
	static void Purchase(string parameters)
	{
		GameObject.Find("ShopManager").SendMessage("OnPurchaseCompleted", parameters);
	}

	[Fact]
	public void CompletedPurchaseGivesTheEntryItemsAndSaves()
	{
		Shop shop = Shop.Instance;
		Purchase("CoinPackSmall/2");
		Assert.Equal(1000, shop.CurrentMoney);
		// A count of -1 is still accepted for this entry; the test only checks that it ends up
		// owned.
		Purchase("NoAdvertisement/-1");
		Assert.True(shop.GetGameItem("NoAdvertisement").IsOwned);

		Purchase("CoinPackSmall");
		// A count that is not a number is logged as an invalid call instead of throwing, so the
		// test goes on to the unknown-entry case.
		Purchase("CoinPackSmall/two");
		Assert.Contains("Invalid call ShopManager.OnPurchaseCompleted. sParameters=CoinPackSmall/two", Log);
		Purchase("NoSuchPack/1");
		Assert.Contains("unknown entry: NoSuchPack", Log);

		// The shop is rebuilt here, so the 1000 read afterwards must come from what the completed
		// purchase saved.
		EngineLoop.Reset();
		Restart();
		Assert.Equal(1000, Shop.Instance.CurrentMoney);
	}

	[Fact]
	public void EditorStoreCompletesAtOnceAndRestoresItsTwoItems()
	{
		// With the editor platform, the store completes within BuyItem, which then returns true.
		Application.platform = RuntimePlatform.WindowsEditor;
		Shop shop = Shop.Instance;
		Assert.True(shop.BuyItem("CoinPackBig"));
		Assert.Equal(3000, shop.CurrentMoney);
		Assert.True(shop.InAppsCanBeRestored);
		shop.RestoreItems();
		Assert.True(shop.GetGameItem("NoAdvertisement").IsOwned);
		Assert.True(shop.GetGameItem("UnlockAllWeapons").IsOwned);
	}

	[Fact]
	public void ThisMachinesStoreAnswersUnpaid()
	{
		Shop shop = Shop.Instance;
		// On the default platform BuyItem returns false, and even after a frame no coins arrive.
		Assert.False(shop.BuyItem("CoinPackBig"));
		EngineLoop.RunFrame();
		Assert.Equal(0, shop.CurrentMoney);
		Assert.False(shop.InAppsCanBeRestored);
	}

	[Fact]
	public void CatalogueGivesTagsMoneyOwnershipAndDependencies()
	{
		Shop shop = Shop.Instance;
		// The asserted order is the order of the tagged entries in the catalogue.
		Assert.Equal(new[] { "CoinPackSmall", "CoinPackBig", "NoAdvertisement", "CoinMultiplier1", "CoinMultiplier2" },
			shop.GetShopEntriesWithTag("AppearInOffersMenu").Select(e => e.Name));
		ShopEntry small = shop.GetShopEntry("CoinPackSmall");
		Assert.Equal("32", small.GetTagValue("TitleFontSize"));
		// A tag the entry does not carry yields null.
		Assert.Null(small.GetTagValue("DescFontSize"));

		int told = -1;
		// The event passes the new total, so after giving 40 from zero, both it and CurrentMoney
		// read 40.
		shop.moneyHasChangedEvent += money => told = money;
		shop.GetGameItem("Coins").Give(40);
		Assert.Equal(40, told);
		Assert.Equal(40, shop.CurrentMoney);

		ShopEntry multiplier1 = shop.GetShopEntry("CoinMultiplier1");
		ShopEntry multiplier2 = shop.GetShopEntry("CoinMultiplier2");
		Assert.False(multiplier1.NonConsumableAndOwned);
		Assert.False(small.NonConsumableAndOwned);
		Assert.False(multiplier2.DependenciesAreSatisfied());
		// Owning one CoinMultiplierItem1 marks CoinMultiplier1 as owned and satisfies
		// CoinMultiplier2's dependency, both of which were false just before.
		shop.GetGameItem("CoinMultiplierItem1").SetOwnedCount(1);
		Assert.True(multiplier1.NonConsumableAndOwned);
		Assert.True(multiplier2.DependenciesAreSatisfied());
	}
}
