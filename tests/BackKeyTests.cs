/*
 * Checks what the Escape key does in a two-panel UI scene: first the exit button's navigation from
 * Menu to Options, then the OnBack of an enabled back button, then a quit popup whose yes quits
 * and whose no or a further back press closes it. A handler set on the navigation replaces all of
 * that, and a press during a panel switch does nothing. Each test builds a fresh scene with a Menu
 * and an Options panel, and every press is followed by one engine frame.
 */
using UnityEngine;
using Xunit;

public class BackKeyTests : EngineTest
{
	readonly UiScene _scene;
	readonly UIPanel _menu;
	readonly UIPanel _options;

	public BackKeyTests()
	{
		_scene = new UiScene();
		_menu = _scene.Panel("Menu", true);
		_options = _scene.Panel("Options", false);
	}

	/// <summary>
	/// The key is only seen by the scene's handlers when a frame runs after it.
	/// </summary>
	static void PressBack()
	{
		Input.Press(KeyCode.Escape);
		EngineLoop.RunFrame();
	}

	[Fact]
	public void BackPressesTheExitButtonThenABackButtonThenAsksToQuit()
	{
		UINavigation exit = UiScene.Button<UINavigation>(_menu.gameObject, "Exit");
		exit._isExitButton = true;
		exit._panelFrom = _menu;
		exit._panelTo = _options;
		BackNavigationButton back = UiScene.Button<BackNavigationButton>(_options.gameObject, "Back");
		back._target = _options.gameObject;

		// The first press takes the exit button, which switches to Options without calling its
		// OnBack.
		PressBack();
		Assert.Same(_options, NavigationManager.CurrentScreen);
		Assert.DoesNotContain("Options OnBack", _scene.Received);

		PressBack();
		Assert.Contains("Options OnBack", _scene.Received);

		// With the back button's collider off, the next press has no button to use and opens the
		// quit popup under the scene root.
		back.GetComponent<Collider>().enabled = false;
		PressBack();
		Assert.True(NotificationsManager.DisplayingPopup);
		Assert.True(_scene.ExitPopup.gameObject.activeInHierarchy);
		Assert.Same(_scene.Root.transform, _scene.ExitPopup.transform.parent);
		Assert.Equal("Quit", _scene.ExitPopup._title.GetComponent<UILabel>().text);
		Assert.Equal("Do you really want to quit the game?", _scene.ExitPopup._description.GetComponent<UILabel>().text);

		_scene.ExitPopup.SendMessage("OnYes");
		Assert.True(Application.quitCalled);
	}

	[Fact]
	public void DecliningToQuitLetsTheBackKeyWorkAgain()
	{
		// With no exit or back button set up, the first press opens the quit popup directly.
		PressBack();
		Assert.True(NotificationsManager.DisplayingPopup);

		// The back key on the popup declines, and the navigation's NotExitGame runs.
		PressBack();
		Assert.False(NotificationsManager.DisplayingPopup);
		Assert.False(_scene.ExitPopup.gameObject.activeInHierarchy);
		Assert.False(Application.quitCalled);

		PressBack();
		Assert.True(NotificationsManager.DisplayingPopup);
		_scene.ExitPopup.SendMessage("OnNo");
		Assert.False(NotificationsManager.DisplayingPopup);
	}

	[Fact]
	public void HandlerAloneRunsAndNothingRunsDuringASwitch()
	{
		UINavigation exit = UiScene.Button<UINavigation>(_menu.gameObject, "Exit");
		exit._isExitButton = true;
		exit._panelFrom = _menu;
		exit._panelTo = _options;

		int handled = 0;
		// The handler runs instead of the exit button, which is why no screen becomes current.
		_scene.Navigation.BackNavigationAndroidHandler = () => handled++;
		PressBack();
		Assert.Equal(1, handled);
		Assert.Null(NavigationManager.CurrentScreen);

		_scene.Navigation.BackNavigationAndroidHandler = null;
		// During this switch the press neither opens the popup nor reaches Options, and nothing is
		// logged about switching.
		NavigationManager.LaunchSwitchStatic(_options, _menu, ETransitionType.FromLeft);
		PressBack();
		Assert.False(NotificationsManager.DisplayingPopup);
		Assert.DoesNotContain("Options OnBack", _scene.Received);
		Assert.DoesNotContain("Already switching", Log);
	}
}
