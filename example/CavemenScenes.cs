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
		component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
	}

	static GameObject Child(GameObject parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	static UILabel Label(GameObject parent, string name, bool localised = false)
	{
		GameObject go = Child(parent, name);
		if (localised)
			go.AddComponent<UILabelValbezo>();
		return go.AddComponent<UILabel>();
	}

	static UIPanel Panel(GameObject parent, string name, bool active = false)
	{
		return Child(parent, name, active).AddComponent<UIPanel>();
	}

	static T Button<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = Child(parent, name);
		go.AddComponent<Collider>();
		return go.AddComponent<T>();
	}

	/// <summary>A popup with a title and a description, inactive until asked for.</summary>
	static T TextPopup<T>(GameObject parent, string name) where T : AbstractValbezoPopup
	{
		GameObject go = Child(parent, name, false);
		T popup = go.AddComponent<T>();
		Set(popup, "_title", Label(go, "Title", true).GetComponent<UILabelValbezo>());
		Set(popup, "_description", Label(go, "Description", true).GetComponent<UILabelValbezo>());
		return popup;
	}

	/// <summary>The camera and the UI root with its navigation and exit confirmation.</summary>
	static GameObject UiRoot()
	{
		new GameObject("Camera").AddComponent<Camera>();
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		NavigationManager navigation = root.AddComponent<NavigationManager>();
		navigation.refAnchorForPopup = root;
		navigation.popupConfirm = TextPopup<ExitGameConfirmPopup>(root, "ExitGameConfirmPopup");
		return root;
	}

	/// <summary>The main menu scene: the SDK's start, the menu flow, the main menu and the screens
	/// it switches to.</summary>
	public static MainMenuCavemenScreen BuildMenuScene()
	{
		GameObject root = UiRoot();
		new GameObject("ValbezoGame").AddComponent<ValbezoGame>();

		GetMoreGames getMoreGames = Child(null, "GetMoreGames").AddComponent<GetMoreGames>();
		getMoreGames._panel = Panel(root, "GetMoreGamesMenu");
		getMoreGames._gameLabelPrefab = Label(null, "GameLabel").gameObject;

		GameObject menuObject = Child(root, "MainMenu", false);
		MainMenuCavemenScreen menu = menuObject.AddComponent<MainMenuCavemenScreen>();
		menuObject.AddComponent<UIPanel>();
		foreach (string panel in new[] { "_gameModeMenu", "_optionsMenu", "_facebookMenu", "_profilMenu", "_shopMenu", "_offersMenu", "_loadingPanel" })
			Set(menu, panel, Panel(root, panel.Substring(1)));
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

		new GameObject("MenuFlow").AddComponent<CavemenMenuFlow>();
		menuObject.SetActive(true);
		return menu;
	}
}
