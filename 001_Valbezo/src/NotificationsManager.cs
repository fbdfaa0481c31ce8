using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the popups asked for one at a time, in the order they were asked for: each is activated
/// (under its anchor when one is given) and gets ShowPopup with its arguments; when it finishes it
/// is hidden, unless it destroyed itself, and the next one shows.
/// </summary>
public static class NotificationsManager
{
	private class PopupRequest
	{
		public AbstractValbezoPopup popup;
		public Transform anchor;
		public object[] args;
	}

	private static Queue<PopupRequest> _pendingPopups = new Queue<PopupRequest>();
	private static AbstractValbezoPopup _currentPopup;

	public static event Action AllPopupAreFinished;

	public static bool DisplayingPopup { get { return _currentPopup != null; } }

	public static void AskForPopup(AbstractValbezoPopup popup)
	{
		AskForPopup(popup, null, null);
	}

	public static void AskForPopup(AbstractValbezoPopup popup, Transform anchor, object[] args)
	{
		_pendingPopups.Enqueue(new PopupRequest { popup = popup, anchor = anchor, args = args });
		if (!DisplayingPopup)
			ShowNextPopup();
	}

	public static void OnPopupFinished()
	{
		AbstractValbezoPopup finished = _currentPopup;
		_currentPopup = null;
		if (finished != null && !finished.bDestroyOnFinish)
			finished.gameObject.SetActive(false);

		if (_pendingPopups.Count > 0)
			ShowNextPopup();
		else if (AllPopupAreFinished != null)
			AllPopupAreFinished();
	}

	private static void ShowNextPopup()
	{
		PopupRequest request = _pendingPopups.Dequeue();
		_currentPopup = request.popup;
		if (request.anchor != null)
			_currentPopup.transform.parent = request.anchor;
		_currentPopup.args = request.args;
		NavigationManager.SetActiveState(_currentPopup.transform, true);
		_currentPopup.ShowPopup(request.args);
	}
}
