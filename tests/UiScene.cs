/*
 * Builds a small user interface scene for tests: a camera, a UI Root carrying NavigationManager,
 * and an inactive exit confirmation popup with title and description labels that is wired in as
 * the confirm popup. Helpers add popups, panels under the root and buttons with colliders. Every
 * panel's MessageRecorder shares the scene's Received list, so a test can read the order of
 * navigation messages across all panels.
 */
using System.Collections.Generic;
using UnityEngine;

// Records the messages a panel gets, in the order they came.
public class MessageRecorder : MonoBehaviour
{
	/// <summary>
	/// Panel sets this to the scene's shared list; it must be set before any message arrives,
	/// because Add on a null list throws.
	/// </summary>
	public List<string> Received;

	/// <summary>
	/// Each entry is prefixed with the object name, so messages from several panels stay apart in
	/// the one list; SendMessage reaches these private methods by name.
	/// </summary>
	void onSwitchStartExit() { Received.Add(name + " onSwitchStartExit"); }
	void onSwitchStart() { Received.Add(name + " onSwitchStart"); }
	void onSwitchMiddle() { Received.Add(name + " onSwitchMiddle"); }
	void onSwitchFinishExit() { Received.Add(name + " onSwitchFinishExit"); }
	void onSwitchFinished() { Received.Add(name + " onSwitchFinished"); }
	void OnBack() { Received.Add(name + " OnBack"); }
}

// A user interface scene as Unity loads it: UIRoot with its NavigationManager, a camera, panels
// under the root, and the exit confirmation popup.
public class UiScene
{
	public readonly List<string> Received = new List<string>();
	public readonly GameObject Root;
	public readonly NavigationManager Navigation;
	public readonly ExitGameConfirmPopup ExitPopup;

	public UiScene()
	{
		new GameObject("Camera").AddComponent<Camera>();
		Root = new GameObject("UI Root");
		Root.AddComponent<UIRoot>();
		Navigation = Root.AddComponent<NavigationManager>();
		// Popups are anchored to the root.
		Navigation.refAnchorForPopup = Root;
		ExitPopup = Popup<ExitGameConfirmPopup>("ExitPopup");
		ExitPopup._title = Label("Title").AddComponent<UILabelValbezo>();
		ExitPopup._description = Label("Description").AddComponent<UILabelValbezo>();
		// The labels are made on their own objects and then placed under the popup, so they sit in
		// its hierarchy.
		ExitPopup._title.transform.parent = ExitPopup.transform;
		ExitPopup._description.transform.parent = ExitPopup.transform;
		Navigation.popupConfirm = ExitPopup;
	}

	public static GameObject Label(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<UILabel>();
		return go;
	}

	public T Popup<T>(string name) where T : AbstractValbezoPopup
	{
		GameObject go = new GameObject(name);
		// The object is deactivated before the component is added, so in Unity the popup's Awake
		// waits until it is activated.
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	public UIPanel Panel(string name, bool active)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = Root.transform;
		// The recorder is wired before the panel is activated and before UIPanel is added, so any
		// message from then on is recorded.
		go.AddComponent<MessageRecorder>().Received = Received;
		go.SetActive(active);
		return go.AddComponent<UIPanel>();
	}

	public static T Button<T>(GameObject parent, string name) where T : MonoBehaviour
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.AddComponent<Collider>();
		return go.AddComponent<T>();
	}
}
