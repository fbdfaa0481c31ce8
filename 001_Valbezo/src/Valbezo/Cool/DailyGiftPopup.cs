namespace Valbezo.Cool
{
	/// <summary>
	/// Gives today's gift, coins of the shop: taking it (or the back key) gives them, records the
	/// day and finishes.
	/// </summary>
	public class DailyGiftPopup : AbstractValbezoPopup
	{
		public string _giftItemName = "Coins";
		public int _giftCount = 100;
		public UILabel _giftLabel;

		public override void ShowPopup(object[] args)
		{
			if (_giftLabel != null)
				_giftLabel.text = _giftCount.ToString();
		}

		public void OnTake()
		{
			Shop.Instance.GetGameItem(_giftItemName).Give(_giftCount);
			DailyGiftManager.Instance.TodayGiftTaken();
			OnFinish();
		}

		public override void OnBackActionCalled()
		{
			OnTake();
		}
	}
}
