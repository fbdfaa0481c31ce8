using UnityEngine;

/// <summary>
/// Asks whether to quit the game. Yes quits; no, or the back key, sends the method to the
/// receiver (how it learns that quitting was declined) and finishes.
/// </summary>
public class ExitGameConfirmPopup : ConfirmPopup
{
	public void OnYes()
	{
		Application.Quit();
	}

	public void OnNo()
	{
		AnswerReceiverAndFinish();
	}

	public override void OnBackActionCalled()
	{
		OnNo();
	}
}
