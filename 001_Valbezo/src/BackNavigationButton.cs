using UnityEngine;

/// <summary>
/// A back button: on click it sends its function name to its target, the screen's back handler.
/// The back key presses it when no exit button can be.
/// </summary>
public class BackNavigationButton : MonoBehaviour
{
	public GameObject _target;
	public string _functionName = "OnBack";

	void OnClick()
	{
		_target.SendMessage(_functionName, null, SendMessageOptions.DontRequireReceiver);
	}
}
