/*
 * Builds the loader and main-menu scenes in code as GameObject trees and fills each component's
 * fields, directly where reachable and through Set by reflection otherwise. Small helpers create
 * and parent objects, and the two public builders compose them. A component added under an active
 * object wakes at once, so builders keep a subtree inactive, fill its fields, and activate it
 * last. Prefabs sit under a holder that is never activated.
 */
using System.Reflection;
using UnityEngine;
using Valbezo.Cool;

/// <summary>
/// The scenes as Unity loads them from the game's scene files: their objects and components,
/// each component's serialized fields set before its Awake.
/// </summary>
public static class CavemenScenes
{
	/// <summary>A component's serialized field, as the scene file gives it.</summary>
	public static void Set(Component component, string field, object value)
	{
		// With these flags, GetField finds public fields anywhere up the hierarchy but non-public
		// ones only on the runtime type itself, so a private field of a base class is missed. A
		// missing name makes SetValue throw NullReferenceException, and a value of the wrong type
		// throws ArgumentException.
		component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
	}

	static GameObject Child(GameObject parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		// Components added later to an object made inactive here stay asleep until it and every
		// ancestor are active.
		go.SetActive(active);
		return go;
	}

	static UILabel Label(GameObject parent, string name, bool localised = false)
	{
		GameObject go = Child(parent, name);
		// The localised label also carries UILabelValbezo, added first. The UILabel is still what
		// is returned, so callers reach the localised part through GetComponent.
		if (localised)
			go.AddComponent<UILabelValbezo>();
		return go.AddComponent<UILabel>();
	}

	static UIPanel Panel(GameObject parent, string name, bool active = false)
	{
		// Panels default to inactive, unlike Child, so a screen and everything built under it wait
		// until something activates them.
		return Child(parent, name, active).AddComponent<UIPanel>();
	}

	static T Button<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = Child(parent, name);
		go.AddComponent<Collider>();
		return go.AddComponent<T>();
	}

	/// <summary>A popup with a title and a description, inactive until asked for.</summary>
	static T TextPopup<T>(GameObject parent, string name) where T : ConfirmPopup
	{
		// Created inactive, so the popup and its labels are filled before any of them wakes.
		GameObject go = Child(parent, name, false);
		T popup = go.AddComponent<T>();
		popup._title = Label(go, "Title", true).GetComponent<UILabelValbezo>();
		popup._description = Label(go, "Description", true).GetComponent<UILabelValbezo>();
		return popup;
	}

	/// <summary>The camera and the UI root with its navigation and exit confirmation.</summary>
	static GameObject UiRoot(GameObject parent)
	{
		new GameObject("Camera").AddComponent<Camera>();
		GameObject root = Child(parent, "UI Root");
		root.AddComponent<UIRoot>();
		NavigationManager navigation = root.AddComponent<NavigationManager>();
		// These fields are set after AddComponent. With a null parent (the menu scene) the root is
		// active, so NavigationManager has already woken. Under the inactive loader root it wakes
		// only when that root is activated.
		navigation.refAnchorForPopup = root;
		navigation.popupConfirm = TextPopup<ExitGameConfirmPopup>(root, "ExitGameConfirmPopup");
		return root;
	}

	/// <summary>The loader scene: its UI (kept over the level load), progress, popups and Loader.</summary>
	public static Loader BuildLoaderScene()
	{
		// Built inactive; activating it at the end wakes Loader and every child with their fields
		// already set.
		GameObject loaderRoot = Child(null, "LoaderNGUI", false);
		GameObject root = UiRoot(loaderRoot);
		Loader loader = loaderRoot.AddComponent<Loader>();
		Set(loader, "_loadingFilledSprite", Child(loaderRoot, "Slider").AddComponent<UISlider>());
		Set(loader, "_loadingAnimatedSprite", Child(loaderRoot, "Animated"));
		Set(loader, "_loadingLabelPercent", Label(loaderRoot, "Percent", true));
		Set(loader, "_loadingLabelDesc", Label(loaderRoot, "Description", true));
		// The two popups are active themselves, so they become active in the hierarchy along with
		// the loader root.
		UIPanel retry = Panel(loaderRoot, "RetryOrAbortPopup", true);
		Set(loader, "_retryOrAbortPopup", retry);
		Set(loader, "_retryOrAbortPopupLabel", Label(retry.gameObject, "Message", true));
		Set(loader, "_confirmDownloadPopup", Panel(loaderRoot, "ConfirmDownloadPopup", true));
		Set(loader, "_cancelButton", Button<UIButton>(loaderRoot, "Cancel"));
		Set(loader, "loaderNGUI", loaderRoot);
		Set(loader, "_UIRoot", root);
		loaderRoot.SetActive(true);
		return loader;
	}

	/// <summary>The my cards screen, reached from the profile and leaving to the main menu.</summary>
	static void MyCardsScreen(GameObject root, GameObject prefabs, UIPanel profil, UIPanel mainMenu)
	{
		UIPanel myCards = Panel(root, "MyCardsMenu");
		MyCardsScreen screen = myCards.gameObject.AddComponent<MyCardsScreen>();
		GameObject scroll = Child(myCards.gameObject, "Scroll");
		scroll.AddComponent<UIPanel>();
		scroll.AddComponent<UIDraggablePanel>();
		Set(screen, "_gridPannel", Child(scroll, "Grid").AddComponent<UIGrid>());
		// Card prefabs go under the inactive prefabs holder, with plain labels, so they never wake
		// themselves.
		Set(screen, "_powerCardPrefab", CardView<HUDPowerCardView>(prefabs, "PowerCard").gameObject);
		Set(screen, "_passiveCardPrefab", CardView<HUDPassiveCardView>(prefabs, "PassiveCard").gameObject);
		Navigation(profil.gameObject, "MyCardsButton", profil, myCards, ETransitionType.FromRight);
		// The back button leads to the main menu, not to the profile it came from.
		Navigation(myCards.gameObject, "MyCardsBack", myCards, mainMenu, ETransitionType.FromLeft)._isExitButton = true;
	}

	static T CardView<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = Child(parent, name);
		T view = go.AddComponent<T>();
		Set(view, "_strengthLabel", Label(go, "Strength"));
		Set(view, "_kindLabel", Label(go, "Kind"));
		return view;
	}

	static UINavigation Navigation(GameObject parent, string name, UIPanel from, UIPanel to, ETransitionType transition)
	{
		// Fields go on after the button is added; every panel passed in here is inactive, so the
		// UINavigation has not woken yet.
		UINavigation button = Button<UINavigation>(parent, name);
		button._panelFrom = from;
		button._panelTo = to;
		button._transitionType = transition;
		return button;
	}

	/// <summary>A screen's exit button to the main menu, which the back key presses.</summary>
	static void ExitButton(UIPanel screen, UIPanel mainMenu)
	{
		Navigation(screen.gameObject, "Exit", screen, mainMenu, ETransitionType.FromLeft)._isExitButton = true;
	}

	/// <summary>The offers screen in its panel: the promo items' table in a sliding panel, its
	/// money label and the coins popup.</summary>
	static void OffersScreen(GameObject root, GameObject prefabs, UIPanel offers, UIPanel mainMenu)
	{
		OffersCavemenScreen screen = offers.gameObject.AddComponent<OffersCavemenScreen>();
		Set(screen, "_mainMenu", mainMenu);
		GameObject scroll = Child(offers.gameObject, "Scroll");
		scroll.AddComponent<UIPanel>();
		Set(screen, "_dragPannel", scroll.AddComponent<UIDraggablePanel>());
		Set(screen, "_tablePannel", Child(scroll, "Table").AddComponent<UITable>());
		Set(screen, "_labelMoney", Label(offers.gameObject, "Money"));
		Button<BackNavigationButton>(offers.gameObject, "OffersBack")._target = offers.gameObject;

		GameObject promo = Child(prefabs, "PromoItem");
		PromoItem item = promo.AddComponent<PromoItem>();
		item._title = Label(promo, "Title", true).GetComponent<UILabelValbezo>();
		item._subtitle = Label(promo, "SubTitle", true).GetComponent<UILabelValbezo>();
		item._description = Label(promo, "Description", true).GetComponent<UILabelValbezo>();
		// The sprite prefab is a sibling under the prefabs holder, not a child of the promo item,
		// so a copy of the item does not include it.
		item._spritePrefab = Child(prefabs, "Sprite");
		item._spritePrefab.AddComponent<UISprite>();
		promo.AddComponent<UIDragPanelContents>();
		promo.AddComponent<Collider>();
		GameObject clipped = Child(promo, "Clipped");
		clipped.AddComponent<UIPanel>();
		clipped.AddComponent<UIPanelWithinSlidingPanelClippingController>();
		Set(screen, "_promoItemPrefab", item);
		GameObject restore = Child(prefabs, "RestoreItem");
		restore.AddComponent<RestoreItem>();
		restore.AddComponent<UIDragPanelContents>();
		Set(screen, "_restoreItemPrefab", restore);

		CoinsPopup coins = Child(root, "CoinsPopup", false).AddComponent<CoinsPopup>();
		coins._moneyLabel = Label(coins.gameObject, "Money");
		// The manager is an active root object, so it wakes on AddComponent, before _coinsPopup is
		// assigned. The popup itself stays inactive under the UI root.
		Child(null, "CoinsPopupManager").AddComponent<CoinsPopupManager>()._coinsPopup = coins;
	}

	/// <summary>The main menu scene: the SDK's start, the menu flow, the main menu and the screens
	/// it switches to.</summary>
	public static MainMenuCavemenScreen BuildMenuScene()
	{
		// With no parent the UI root is active, so its components wake as they are added.
		GameObject root = UiRoot(null);
		new GameObject("ValbezoGame").AddComponent<ValbezoGame>();

		GetMoreGames getMoreGames = Child(null, "GetMoreGames").AddComponent<GetMoreGames>();
		getMoreGames._panel = Panel(root, "GetMoreGamesMenu");
		getMoreGames._gameLabelPrefab = Label(null, "GameLabel").gameObject;

		GameObject menuObject = Child(root, "MainMenu", false);
		MainMenuCavemenScreen menu = menuObject.AddComponent<MainMenuCavemenScreen>();
		UIPanel mainMenu = menuObject.AddComponent<UIPanel>();
		foreach (string panel in new[] { "_gameModeMenu", "_optionsMenu", "_facebookMenu", "_profilMenu", "_shopMenu", "_offersMenu", "_loadingPanel" })
		{
			// The object name is the field name without its underscore, first letter raised:
			// "_gameModeMenu" gives "GameModeMenu", and "_loadingPanel" gives "LoadingPanel".
			UIPanel screen = Panel(root, char.ToUpper(panel[1]) + panel.Substring(2));
			Set(menu, panel, screen);
			// Offers has its own OffersBack button and the loading panel has none; every other
			// screen gets an exit to the main menu.
			if (panel != "_offersMenu" && panel != "_loadingPanel")
				ExitButton(screen, mainMenu);
		}
		ExitButton(getMoreGames._panel, mainMenu);
		DailyGiftPopup dailyGift = Child(root, "DailyGiftPopup", false).AddComponent<DailyGiftPopup>();
		dailyGift._giftLabel = Label(dailyGift.gameObject, "Gift");
		Set(menu, "_dailyGift", dailyGift);
		Set(menu, "_GoogleRegisterPopup", TextPopup<GoogleRegisterPopup>(root, "GoogleRegisterPopup"));
		Set(menu, "_money", Label(menuObject, "Money"));
		Set(menu, "_bestScore", Label(menuObject, "BestScore"));

		GameObject google = Child(menuObject, "GameCenterGoogle");
		Set(menu, "_panelGameCenterGoogle", google);
		Set(menu, "_signInBtnGoogle", Button<UIButton>(google, "SignIn"));
		Set(menu, "_loginBoxGoogle", Child(google, "LoginBox"));
		Set(menu, "_spriteloginBoxGoogle", Child(google, "LoginBoxSprite").AddComponent<UISprite>());
		Set(menu, "_achievementsBtnGoogle", Button<UIButton>(google, "Achievements"));
		Set(menu, "_leaderboardsBtnGoogle", Button<UIButton>(google, "Leaderboards"));

		Set(menu, "_shopButton", Button<UIButton>(menuObject, "Shop").gameObject);
		Set(menu, "_leaveButton", Button<UIButton>(menuObject, "Leave").gameObject);
		Set(menu, "_getMoreGameButton", Button<UIButton>(menuObject, "GetMoreGames"));
		Set(menu, "_facebookButton", Button<UIButton>(menuObject, "Facebook"));
		Set(menu, "_offersButton", Button<UIButton>(menuObject, "Offers"));
		SimpleFx sound = Child(menuObject, "StartGameSound").AddComponent<SimpleFx>();
		sound._clip = new AudioClip { name = "StartGame" };
		Set(menu, "_soundStartGame", sound);

		// Prefabs are assets, not objects of the scene: their holder is inactive.
		GameObject prefabs = Child(null, "Prefabs", false);
		// The panels are read back from menu fields the loop above set, so that loop must come
		// first. With only NonPublic, GetField finds a field only if it is non-public and declared
		// on MainMenuCavemenScreen itself; otherwise GetValue throws.
		MyCardsScreen(root, prefabs, (UIPanel)typeof(MainMenuCavemenScreen).GetField("_profilMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu), mainMenu);
		OffersScreen(root, prefabs, (UIPanel)typeof(MainMenuCavemenScreen).GetField("_offersMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu), mainMenu);

		// The menu flow is an active root object and wakes at once, while the main menu is still
		// inactive.
		new GameObject("MenuFlow").AddComponent<CavemenMenuFlow>();
		// Activating the menu object last wakes MainMenuCavemenScreen and its UIPanel with every
		// field set. The screens hang off the UI root and stay inactive.
		menuObject.SetActive(true);
		return menu;
	}
}
