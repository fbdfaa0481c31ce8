using UnityEngine;

/// <summary>
/// Shows the coins popup that the scene hands it.
/// </summary>
public class CoinsPopupManager : MonoBehaviour
{
	private static CoinsPopupManager _instance = null;

	public AbstractValbezoPopup _coinsPopup;

	void Awake()
	{
		_instance = this;
	}

	public static void DisplayCoinsPopup()
	{
		NotificationsManager.AskForPopup(_instance._coinsPopup);
	}
}
