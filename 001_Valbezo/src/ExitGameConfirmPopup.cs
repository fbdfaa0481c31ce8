using UnityEngine;

/// <summary>
/// Asks whether to quit the game. Args: title key, description key, the receiver object's name
/// and the method it gets when quitting is declined. Yes quits; no, or the back key, sends the
/// method to the receiver and finishes.
/// </summary>
public class ExitGameConfirmPopup : AbstractValbezoPopup
{
	public UILabelValbezo _title;
	public UILabelValbezo _description;

	public override void ShowPopup(object[] args)
	{
		_title.KeyLoc = (string)args[0];
		_description.KeyLoc = (string)args[1];
	}

	public void OnYes()
	{
		Application.Quit();
	}

	public void OnNo()
	{
		GameObject receiver = GameObject.Find((string)args[2]);
		if (receiver != null)
			receiver.SendMessage((string)args[3], null, SendMessageOptions.DontRequireReceiver);
		OnFinish();
	}

	public override void OnBackActionCalled()
	{
		OnNo();
	}
}
