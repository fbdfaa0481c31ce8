using System;

namespace Valbezo.Cool
{
	/// <summary>
	/// The game's interstitials between screens: shown through Ads only once they are activated.
	/// </summary>
	public class InterstitialManager
	{
		private static InterstitialManager _instance = null;
		public static InterstitialManager Instance
		{
			get
			{
				if (_instance == null)
					_instance = new InterstitialManager();
				return _instance;
			}
		}

		public static bool ActivateInterstitials { get; set; }

		public void ShowInterstitial(Action<bool> completionAction)
		{
			if (ActivateInterstitials)
				Ads.Instance.ShowInterstitial(string.Empty, completionAction);
			else if (completionAction != null)
				completionAction(false);
		}
	}
}
