using UnityEngine;

namespace Valbezo.Cool
{
	/// <summary>
	/// Invites the player to sign in to Google Play game services. Args: title key, description
	/// key, the receiver object's name and the method it gets when the player accepts. Yes sends
	/// the method and finishes; no, or the back key, finishes.
	/// </summary>
	public class GoogleRegisterPopup : AbstractValbezoPopup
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
			GameObject receiver = GameObject.Find((string)args[2]);
			if (receiver != null)
				receiver.SendMessage((string)args[3], null, SendMessageOptions.DontRequireReceiver);
			OnFinish();
		}

		public void OnNo()
		{
			OnFinish();
		}

		public override void OnBackActionCalled()
		{
			OnNo();
		}
	}
}
