/*
 * Exercises NavigationManager on a two-panel scene from UiScene, where Received records each
 * switch message a panel gets as "name message". Switches start either through the static entry
 * point or through the scene's Navigation instance. Either way, the stages go exit start, middle,
 * exit finish, finished, and IsSwitching stays true until the last stage. Slides are stepped in
 * fixed 0.1 second frames, so the tween positions can be checked partway through.
 */
using UnityEngine;
using Xunit;

public class NavigationTests : EngineTest
{
	readonly UiScene _scene;
	readonly UIPanel _menu;
	readonly UIPanel _options;

	public NavigationTests()
	{
		_scene = new UiScene();
		// The menu starts active and options starts inactive, so options is the destination of the
		// first switch.
		_menu = _scene.Panel("Menu", true);
		_options = _scene.Panel("Options", false);
	}

	[Fact]
	public void SwitchWithoutTransitionSendsTheStagesInOrder()
	{
		NavigationManager.LaunchSwitchStatic(_menu, _options, ETransitionType.None);
		// The destination is still inactive when onSwitchStart is sent, so it does not get it.
		Assert.Equal(new[] { "Menu onSwitchStartExit", "Options onSwitchMiddle", "Menu onSwitchFinishExit", "Options onSwitchFinished" }, _scene.Received);
		Assert.True(_options.gameObject.activeInHierarchy);
		Assert.False(_menu.gameObject.activeInHierarchy);
		Assert.Same(_options, NavigationManager.CurrentScreen);
		Assert.False(NavigationManager.IsSwitching);
	}

	[Fact]
	public void SlidesMoveThePanelsOverFramesForTheRootHeightAndCameraAspect()
	{
		// With an active height of 720 and an aspect of 2, the expected starting offsets are 720
		// for vertical slides and 720 × 2 = 1440 for horizontal ones.
		_scene.Root.GetComponent<UIRoot>().activeHeight = 720;
		Camera.allCameras[0].aspect = 2f;
		Vector3[] starts = { new Vector3(0, 720, 0), new Vector3(0, -720, 0), new Vector3(-1440, 0, 0), new Vector3(1440, 0, 0) };
		ETransitionType[] types = { ETransitionType.FromTop, ETransitionType.FromBottom, ETransitionType.FromLeft, ETransitionType.FromRight };
		for (int i = 0; i < types.Length; ++i)
		{
			// The direction alternates, so each slide starts from the panel the previous slide
			// left showing.
			UIPanel from = i % 2 == 0 ? _menu : _options, to = i % 2 == 0 ? _options : _menu;
			_scene.Received.Clear();
			_scene.Navigation.LaunchSwitch(from, to, types[i]);
			Assert.True(NavigationManager.IsSwitching);
			Assert.True(to.gameObject.activeInHierarchy);
			// The middle stage is not sent when the slide is launched, only on the next frame.
			Assert.DoesNotContain(to.name + " onSwitchMiddle", _scene.Received);

			EngineLoop.RunFrame(0.1f);
			Assert.Contains(to.name + " onSwitchMiddle", _scene.Received);
			Near(starts[i], to.GetComponent<TweenPosition>().from);
			// The outgoing panel leaves toward the opposite side; for FromRight it ends at -1440.
			Near(-1 * starts[i], from.GetComponent<TweenPosition>().to);
			Assert.True(to.transform.localPosition.sqrMagnitude < starts[i].sqrMagnitude);
			Assert.True(from.transform.localPosition.sqrMagnitude > 0);

			EngineLoop.RunFor(0.4f, 0.1f);
			Assert.False(NavigationManager.IsSwitching);
			Assert.Equal(to.name + " onSwitchFinished", _scene.Received[_scene.Received.Count - 1]);
			Near(Vector3.zero, to.transform.localPosition);
			Assert.False(from.gameObject.activeInHierarchy);
			// Both tweens are removed when the slide ends, so a later switch starts with fresh
			// ones.
			Assert.Null(to.GetComponent<TweenPosition>());
			Assert.Null(from.GetComponent<TweenPosition>());
		}
	}

	[Fact]
	public void SwitchAskedDuringASwitchIsDropped()
	{
		NavigationManager.LaunchSwitchStatic(_menu, _options, ETransitionType.FromRight);
		NavigationManager.LaunchSwitchStatic(_options, _menu, ETransitionType.None);
		Assert.Contains("Already switching between Menu and Options", Log);
		EngineLoop.RunFor(0.6f, 0.1f);
		Assert.Same(_options, NavigationManager.CurrentScreen);
	}

	[Fact]
	public void SetActiveStateReachesTheWholeHierarchyAndTheFirstInitialScreenStays()
	{
		GameObject child = new GameObject("Child");
		child.transform.parent = _options.transform;
		child.SetActive(false);
		NavigationManager.SetActiveState(_options.transform, true);
		Assert.True(child.activeInHierarchy);

		// Only the first initial screen enters the history; after the second call the stack still
		// holds just the menu.
		NavigationManager.SetInitialScreen(_menu);
		NavigationManager.SetInitialScreen(_options);
		System.Collections.Generic.Stack<UIPanel> history = (System.Collections.Generic.Stack<UIPanel>)typeof(NavigationManager)
			.GetField("_NavigationHistoric", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
		Assert.Equal(new[] { _menu }, history);
	}
}
