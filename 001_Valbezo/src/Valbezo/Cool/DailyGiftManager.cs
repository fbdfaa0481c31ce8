using System;
using Valbezo.Game;

namespace Valbezo.Cool
{
	/// <summary>
	/// One gift a day: available until today's gift has been taken, as the save records.
	/// </summary>
	public class DailyGiftManager
	{
		private const string LAST_GIFT_DAY = "DailyGiftLastDay";

		private static DailyGiftManager _instance = null;
		public static DailyGiftManager Instance
		{
			get
			{
				if (_instance == null)
					_instance = new DailyGiftManager();
				return _instance;
			}
		}

		private static string Today { get { return DateTime.Now.ToString("yyyy-MM-dd"); } }

		public bool TodayGiftAvailable
		{
			get
			{
				string lastDay;
				return !UserSettings.Instance.GetStoredValue(EEnvDict.PERSITENT, LAST_GIFT_DAY, out lastDay) || lastDay != Today;
			}
		}

		public void TodayGiftTaken()
		{
			UserSettings.Instance.SetStoredValue(EEnvDict.PERSITENT, LAST_GIFT_DAY, Today);
			UserSettings.Instance.Synchronize();
		}
	}
}
