namespace Valbezo.Cool
{
	/// <summary>
	/// Invites the player to sign in to Google Play game services. Yes sends the method to the
	/// receiver (how it learns that the player accepted) and finishes; no, or the back key,
	/// finishes.
	/// </summary>
	public class GoogleRegisterPopup : ConfirmPopup
	{
		public void OnYes()
		{
			AnswerReceiverAndFinish();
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
