/*
 * Walks the game's screens on the built menu scene: My Cards, Offers with and without its restore
 * item, and the whole console example run from the loader. StartMenu builds the scene, runs a
 * tenth of a second and closes the start-up popup so the menu is free to use. Children, Child and
 * Screen find objects by name under a parent, and Screen looks under UI Root, so the names used
 * here must match those in the scene. Saved cards and shop values are stored before the scene is
 * built, with Restart wherever they must be read back from a save.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Valbezo;
using Valbezo.Game;
using Xunit;

public class ScreensTests : EngineTest
{
	MainMenuCavemenScreen _menu;

	void StartMenu()
	{
		_menu = CavemenScenes.BuildMenuScene();
		EngineLoop.RunFor(0.1f);
		// Finishing the popup shown at start-up leaves the menu screens unobstructed.
		NotificationsManager.OnPopupFinished();
	}

	static IEnumerable<Transform> Children(Transform t) { return Enumerable.Range(0, t.childCount).Select(t.GetChild); }

	static Transform Child(Component parent, string name) { return Children(parent.transform).First(t => t.name == name); }

	static UIPanel Screen(string name) { return Child(GameObject.Find("UI Root").transform, name).GetComponent<UIPanel>(); }

	static PowerCard Power(int strength, CardRarity rarity, PowerCard.EEffectType effect, PowerCard.EProjectileType projectile, bool uniqueUse = false)
	{
		return new PowerCard { Strength = strength, Rarity = rarity, EffectType = effect, ProjectileType = projectile, UniqueUse = uniqueUse };
	}

	[Fact]
	public void MyCardsShowsTheSavedReusableCardsInOrderOnceAVisit()
	{
		// Five power cards and three passive cards are saved, and one of each kind has UniqueUse
		// set.
		UserSettings.Instance.SetStoredValue(EEnvDict.PERSITENT, "PowerCards", new List<PowerCard> {
			Power(3, CardRarity.Common, PowerCard.EEffectType.Damage, PowerCard.EProjectileType.Stone),
			Power(5, CardRarity.Rare, PowerCard.EEffectType.Fire, PowerCard.EProjectileType.Spear),
			Power(5, CardRarity.Epic, PowerCard.EEffectType.Damage, PowerCard.EProjectileType.Boulder),
			Power(9, CardRarity.Epic, PowerCard.EEffectType.Fire, PowerCard.EProjectileType.Boulder, true),
			Power(5, CardRarity.Epic, PowerCard.EEffectType.Damage, PowerCard.EProjectileType.Stone) });
		UserSettings.Instance.SetStoredValue(EEnvDict.PERSITENT, "PassiveCards", new List<PassiveCard> {
			new PassiveCard { Strength = 2, Rarity = CardRarity.Rare, PassiveEffect = PassiveCard.EPassiveEffect.Speed },
			new PassiveCard { Strength = 2, Rarity = CardRarity.Rare, PassiveEffect = PassiveCard.EPassiveEffect.Armor },
			new PassiveCard { Strength = 7, UniqueUse = true } });
		UserSettings.Instance.Synchronize();
		Restart();
		StartMenu();
		UIPanel myCards = Screen("MyCardsMenu");
		// The expected list leaves out both UniqueUse cards, puts power cards before passive ones,
		// and ranks Epic before Rare before Common.
		string[] expected = { "Epic Damage Stone", "Epic Damage Boulder", "Rare Fire Spear", "Common Damage Stone", "Rare Armor", "Rare Speed" };

		for (int visit = 0; visit < 2; ++visit)
		{
			NavigationManager.LaunchSwitchStatic(_menu.GetComponent<UIPanel>(), myCards, ETransitionType.None);
			Transform grid = myCards.GetComponentInChildren<UIGrid>().transform;
			// The second label on each card holds the text that describes it.
			Assert.Equal(expected, Children(grid).Select(card => card.GetComponentsInChildren<UILabel>()[1].text));
			// Cards are expected 200 units apart in the grid, and each is scaled to 1.45.
			Assert.Equal(200f, grid.GetChild(1).localPosition.x, 1);
			Assert.Equal(1.45f, grid.GetChild(0).localScale.x, 3);
			Assert.All(grid.GetComponentsInChildren<UIDragPanelContents>(), c => Assert.Same(myCards.GetComponentInChildren<UIDraggablePanel>(), c.draggablePanel));
			NavigationManager.LaunchSwitchStatic(myCards, _menu.GetComponent<UIPanel>(), ETransitionType.None);
			EngineLoop.RunFrame();
			// Leaving the screen empties the grid after a frame, so the second visit rebuilds the
			// same six cards instead of adding to them.
			Assert.Equal(0, grid.childCount);
		}
	}

	[Fact]
	public void OffersListTheTaggedEntriesFollowTheMoneyAndBuyUnpaid()
	{
		UserSettings.Instance.SetStoredValue(EEnvDict.Shop, "Coins", 40);
		// With these two shop items stored, the expected list holds two coin packs and two levels.
		UserSettings.Instance.SetStoredValue(EEnvDict.Shop, "NoAdvertisement", 1);
		UserSettings.Instance.SetStoredValue(EEnvDict.Shop, "CoinMultiplierItem1", 1);
		StartMenu();
		_menu.SendMessage("OnOffers");
		EngineLoop.RunFor(0.6f);
		OffersCavemenScreen offers = (OffersCavemenScreen)Object.FindObjectOfType(typeof(OffersCavemenScreen));
		Assert.Same(offers.GetComponent<UIPanel>(), NavigationManager.CurrentScreen);

		PromoItem[] items = offers.GetComponentsInChildren<PromoItem>();
		Assert.Equal(new[] { "3000 coins", "500 coins", "Level 2", "Level 1" }, items.Select(i => i._subtitle.GetComponent<UILabel>().text));
		Assert.Equal(32f, items[1]._title.transform.localScale.x);
		Assert.Equal(1f, items[0]._title.transform.localScale.x);
		Assert.NotNull(Children(items[1].transform).FirstOrDefault(t => t.name == "CoinPile"));
		// No restore item is shown on this platform.
		Assert.Null(offers.GetComponentInChildren<RestoreItem>());
		Assert.Same(Child(offers, "Scroll").GetComponent<UIPanel>(), items[0].GetComponentInChildren<UIPanelWithinSlidingPanelClippingController>().SlidingPanel);

		UILabel money = Child(offers, "Money").GetComponent<UILabel>();
		Assert.Equal("40", money.text);
		// The money label follows coin changes while the screen is open: 40 plus 5 gives 45.
		Shop.Instance.GetGameItem("Coins").Give(5);
		Assert.Equal("45", money.text);

		items[0].SendMessage("OnClick");
		// Clicking a paid pack only sends the purchase request; with no purchase result coming
		// back, the coins stay at 45.
		Assert.Contains("GoogleInAppBillingPlugin.buyItem(CoinPackBig)", Log);
		Assert.Equal(45, Shop.Instance.CurrentMoney);

		offers.GetMoreCoins();
		Assert.Equal("45", GameObject.Find("CoinsPopup").GetComponentInChildren<UILabel>().text);
		Input.Press(KeyCode.Escape);
		EngineLoop.RunFrame();

		offers.OnBack();
		EngineLoop.RunFor(0.6f);
		Assert.Same(_menu.GetComponent<UIPanel>(), NavigationManager.CurrentScreen);
		Assert.Empty(offers.GetComponentsInChildren<PromoItem>());
		Shop.Instance.GetGameItem("Coins").Give(5);
		// Once the screen has been left, the label stops following the coins and keeps showing 45.
		Assert.Equal("45", money.text);
	}

	[Fact]
	public void OffersPutTheRestoreItemFirstWhenTheStoreCanRestore()
	{
		// On this platform the store can restore purchases, so a restore item is placed first, and
		// clicking it marks NoAdvertisement as owned.
		Application.platform = RuntimePlatform.WindowsEditor;
		StartMenu();
		_menu.SendMessage("OnOffers");
		EngineLoop.RunFor(0.6f);
		Transform table = Object.FindObjectOfType(typeof(UITable)) is UITable t ? t.transform : null;
		Assert.NotNull(table.GetChild(0).GetComponent<RestoreItem>());
		table.GetChild(0).SendMessage("OnClick");
		Assert.True(Shop.Instance.GetGameItem("NoAdvertisement").IsOwned);
	}

	[Fact]
	public void ExampleGoesFromTheLoaderToTheMenuAndEachPressReachesItsScreen()
	{
		using (new LoaderScene())
		{
			StringWriter output = new StringWriter();
			// Each input line is one action, either a message to the current screen or an
			// object-and-method pair such as OffersMenu.GetMoreCoins.
			Program.Run(new StringReader("OnPopupYes\nEscape\nOnOffers\nOffersMenu.GetMoreCoins\nOnClose\nOnBack\nOnOptions\nEscape\nOnProfil\nMyCardsButton.OnClick\nEscape\nEscape\nOnYes\n"), output);
			// Output is split on the "> " prompt, so steps[0] is the loader's output and steps[n]
			// is what follows the nth input line.
			string[] steps = output.ToString().Split("> ");
			Assert.Contains("[LoaderNGUI]", steps[0]);
			Assert.Contains("[DailyGiftPopup] | Gift: 100", steps[1]);
			Assert.Contains("[MainMenu] | Money: 0", steps[2]);
			Assert.DoesNotContain("Popup", steps[2]);
			Assert.Contains("[OffersMenu] | Title: A chest of coins", steps[3]);
			Assert.Contains("| Money: 100", steps[3]);
			Assert.Contains("[CoinsPopup] | Money: 100", steps[4]);
			Assert.Contains("[MainMenu] | Money: 100", steps[6]);
			// The back key leaves the menu's screens to the main menu.
			Assert.Contains("[OptionsMenu]", steps[7]);
			Assert.Contains("[MyCardsMenu]", steps[10]);
			// Steps 8 and 11 follow the Escape presses from the options and card screens.
			foreach (int back in new[] { 8, 11 })
			{
				Assert.Contains("[MainMenu]", steps[back]);
				Assert.DoesNotContain("Menu]", steps[back].Replace("[MainMenu]", ""));
				Assert.DoesNotContain("ExitGameConfirmPopup", steps[back]);
			}
			// Escape on the main menu asks for confirmation, and OnYes at step 13 quits the game.
			Assert.Contains("[ExitGameConfirmPopup] | Title: Quit", steps[12]);
			Assert.EndsWith("The game has quit." + System.Environment.NewLine, steps[13]);
		}
	}
}
