/// <summary>
/// The coins popup of the offers screen: shows the player's coins; closing it, or the back key,
/// finishes.
/// </summary>
public class CoinsPopup : AbstractValbezoPopup
{
	public UILabel _moneyLabel;

	public override void ShowPopup(object[] args)
	{
		_moneyLabel.text = Valbezo.Shop.Instance.CurrentMoney.ToString();
	}

	public void OnClose()
	{
		OnFinish();
	}

	public override void OnBackActionCalled()
	{
		OnClose();
	}
}
