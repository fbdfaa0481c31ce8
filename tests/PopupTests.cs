/*
 * Tests the popup queue in NotificationsManager. AskForPopup shows the first popup at once and
 * queues later ones, and finishing a popup shows the next in line. Each args array starts with a
 * title key and a description key. AllPopupAreFinished fires only once the queue is empty.
 */
using UnityEngine;
using Xunit;

public class PopupTests : EngineTest
{
	readonly UiScene _scene;

	public PopupTests()
	{
		_scene = new UiScene();
	}

	ExitGameConfirmPopup NewPopup(string name)
	{
		ExitGameConfirmPopup popup = _scene.Popup<ExitGameConfirmPopup>(name);
		popup._title = UiScene.Label(name + "Title").AddComponent<UILabelValbezo>();
		popup._description = UiScene.Label(name + "Desc").AddComponent<UILabelValbezo>();
		return popup;
	}

	[Fact]
	public void PopupsShowOneAfterTheOther()
	{
		ExitGameConfirmPopup first = NewPopup("First");
		ExitGameConfirmPopup second = NewPopup("Second");
		// A clip set on a popup is played when that popup is shown.
		first.clip = new AudioClip { name = "Pop" };
		int allFinished = 0;
		System.Action handler = () => allFinished++;
		NotificationsManager.AllPopupAreFinished += handler;
		try
		{
			NotificationsManager.AskForPopup(first, _scene.Root.transform, new object[] { "ExitGameConfirmPopup_Title", "ExitGameConfirmPopup_Desc", "Nobody", "None" });
			// The second request arrives while the first popup is showing, so it waits until the
			// first one finishes.
			NotificationsManager.AskForPopup(second, null, new object[] { "ExitGameConfirmPopup_Desc", "ExitGameConfirmPopup_Title", "Nobody", "None" });
			Assert.True(first.gameObject.activeInHierarchy);
			Assert.False(second.gameObject.activeInHierarchy);
			Assert.Contains("PlaySound Pop", Log);
			Assert.Equal("Quit", first._title.GetComponent<UILabel>().text);

			int finished = 0;
			first.onFinishedPopup += () => finished++;
			first.OnFinish();
			Assert.Equal(1, finished);
			Assert.False(first.gameObject.activeInHierarchy);
			Assert.True(second.gameObject.activeInHierarchy);
			Assert.Equal(0, allFinished);

			// The back key reaches the popup shown.
			Input.Press(KeyCode.Escape);
			EngineLoop.RunFrame();
			Assert.False(NotificationsManager.DisplayingPopup);
			Assert.Equal(1, allFinished);

			// The handler added to onFinishedPopup counted only the earlier finish; after this
			// second show and finish, the count stays at 1.
			NotificationsManager.AskForPopup(first, null, new object[] { "a", "b", "Nobody", "None" });
			first.OnFinish();
			Assert.Equal(1, finished);
		}
		finally
		{
			NotificationsManager.AllPopupAreFinished -= handler;
		}
	}

	[Fact]
	public void PopupDestroyedOnFinish()
	{
		ExitGameConfirmPopup popup = NewPopup("Gift");
		popup.bDestroyOnFinish = true;
		NotificationsManager.AskForPopup(popup, null, new object[] { "a", "b", "Nobody", "None" });
		popup.OnFinish();
		Assert.False(NotificationsManager.DisplayingPopup);
		// Destroy takes effect at the end of a frame, so the popup compares equal to null only
		// after a frame has run.
		EngineLoop.RunFrame();
		Assert.True(popup == null);
	}
}
