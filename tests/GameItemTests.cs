/*
 * Checks how GameItem counts are given, used and reported; how GameItemList gives its items with
 * quantities, promotions and dependencies and keeps them over a Restart; and how a VirtualShopSave
 * tracks gifts apart from real ownership. Every item is built inside its test, so no shop
 * catalogue is involved.
 */
using System.Collections.Generic;
using Valbezo;
using Valbezo.Game;
using Xunit;

public class GameItemTests : EngineTest
{
	[Fact]
	public void ItemsAreGivenUsedAndCounted()
	{
		GameItem coins = new GameItem("Coins", true);
		GameItem weapon = new GameItem("Weapon", false);
		List<string> changes = new List<string>();
		coins.OwnedCountHasChanged += (item, oldValue, newValue) => changes.Add(item.Name + " " + oldValue + ">" + newValue);

		// Use fails on a count of zero and fires no event, while Give and Use each fire the event
		// once with the old and new count.
		Assert.False(coins.Use());
		Assert.True(coins.Give(3));
		Assert.True(coins.Use());
		Assert.Equal(2, coins.OwnedCount);
		Assert.Equal(new[] { "Coins 0>3", "Coins 3>2" }, changes);

		weapon.SetOwnedCount(1);
		// A non-consumable is not used up: Use returns false and the item stays owned.
		Assert.False(weapon.Use());
		Assert.True(weapon.IsOwned);
		Assert.True(weapon.NonConsumableAndOwned);
	}

	[Fact]
	public void ListGivesWithPromoAndDependenciesAndSaves()
	{
		GameItem coins = new GameItem("Coins", true);
		GameItem sword = new GameItem("Sword", false);
		GameItem swordUpgrade = new GameItem("SwordUpgrade", false);
		GameItem shield = new GameItem("Shield", false);
		swordUpgrade.AddDependency(sword);
		shield.AddDependency(sword);
		GameItemList list = new GameItemList();
		list.AddGameItem(coins, false, 100);
		list.AddGameItem(swordUpgrade);
		list.AddGameItem(shield, true, 1, false);

		// With the active promo, two gives of 100 coins come to 300 rather than 200.
		Assert.True(list.Give(2, new QuantityPromo(50)));
		Assert.Equal(300, coins.OwnedCount);
		// The upgrade is not given because Sword is not owned, while Shield, added with its last
		// argument false, is given at 1 per give, making 2.
		Assert.False(swordUpgrade.IsOwned);
		Assert.Equal(2, shield.OwnedCount);

		Restart();
		// The count is read back from the save after the restart.
		Assert.Equal(300, coins.OwnedCount);

		QuantityPromo ended = new QuantityPromo(50);
		ended.Activated = false;
		list.Give(1, ended);
		// A deactivated promo adds only the base amount: 300 plus 100 gives 400.
		Assert.Equal(400, coins.OwnedCount);
	}

	[Fact]
	public void VirtualGiftsStayInTheTrialSave()
	{
		GameItem sword = new GameItem("Sword", false);
		GameItem swordUpgrade = new GameItem("SwordUpgrade", false);
		swordUpgrade.AddDependency(sword);
		GameItemList swordEntry = new GameItemList();
		swordEntry.AddGameItem(sword);
		GameItemList upgradeEntry = new GameItemList();
		upgradeEntry.AddGameItem(swordUpgrade);

		VirtualShopSave trial = new VirtualShopSave();
		// Dependencies are checked against the trial save, where the upgrade's Sword is not yet
		// given.
		Assert.False(upgradeEntry.DependenciesAreVirtuallySatisfied(trial));
		swordEntry.VirtuallyGive(trial, 1, null);
		Assert.True(sword.IsVirtuallyOwned(trial));
		// The gift counts only in the trial save, and real ownership is unchanged.
		Assert.False(sword.IsOwned);
		Assert.True(upgradeEntry.DependenciesAreVirtuallySatisfied(trial));
	}

	[Fact]
	public void ListRestoresFindsRemovesAndTellsChanges()
	{
		GameItem coins = new GameItem("Coins", true);
		GameItem sword = new GameItem("Sword", false);
		GameItemList list = new GameItemList();
		list.AddGameItem(coins);
		list.AddGameItem(sword);
		coins.SetOwnedCount(5);
		int changed = 0;
		list.SomethingHasChanged += () => changed++;

		Assert.False(list.IsConsumableOnly);
		Assert.False(list.IsOwned);
		// Restore keeps the consumable's count of 5, sets the non-consumable to 1, and fires
		// SomethingHasChanged once.
		list.Restore();
		Assert.Equal(5, coins.OwnedCount);
		Assert.Equal(1, sword.OwnedCount);
		Assert.True(list.IsOwned);
		Assert.Equal(1, changed);
		int other = 0;
		System.Action second = () => other++;
		list.SomethingHasChanged += second;
		coins.SetOwnedCount(6);
		Assert.Equal((2, 1), (changed, other));
		list.SomethingHasChanged -= second;
		coins.SetOwnedCount(7);
		// The removed handler no longer runs, while the first one goes on counting.
		Assert.Equal((3, 1), (changed, other));

		Assert.Same(sword, list.GetGameItem("Sword"));
		Assert.True(list.RemoveItem("Sword"));
		// The second removal returns false because the item is already gone, after which only the
		// consumable remains.
		Assert.False(list.RemoveItem(sword));
		Assert.Null(list.GetGameItem("Sword"));
		Assert.True(list.IsConsumableOnly);
	}
}
