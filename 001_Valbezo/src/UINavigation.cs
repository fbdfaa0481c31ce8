using UnityEngine;

/// <summary>
/// A button that switches from its panel to its target panel, with its transition, through the
/// NavigationManager. The back key presses an exit button first.
/// </summary>
public class UINavigation : MonoBehaviour
{
	public UIPanel _panelFrom;
	public UIPanel _panelTo;
	public ETransitionType _transitionType = ETransitionType.None;
	public bool _isExitButton;

	void OnClick()
	{
		NavigationManager.LaunchSwitchStatic(_panelFrom, _panelTo, _transitionType);
	}
}
