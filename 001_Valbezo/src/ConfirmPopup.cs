using UnityEngine;

/// <summary>
/// A popup asking the player a question. Args: title key, description key, the receiver
/// object's name and the method it may be sent.
/// </summary>
public abstract class ConfirmPopup : AbstractValbezoPopup
{
	public UILabelValbezo _title;
	public UILabelValbezo _description;

	public override void ShowPopup(object[] args)
	{
		_title.KeyLoc = (string)args[0];
		_description.KeyLoc = (string)args[1];
	}

	/// <summary>
	/// Sends the method to the receiver, then finishes.
	/// </summary>
	protected void AnswerReceiverAndFinish()
	{
		GameObject receiver = GameObject.Find((string)args[2]);
		if (receiver != null)
			receiver.SendMessage((string)args[3], null, SendMessageOptions.DontRequireReceiver);
		OnFinish();
	}
}
