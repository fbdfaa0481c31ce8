using System;

namespace Valbezo
{
	/// <summary>
	/// The game centre of the platform: its driver is the one the enabled plug-in names (Google
	/// Play game services or GameCircle). With neither there is no driver: no screen, never signed in.
	/// </summary>
	public class UserGameCenter
	{
		private static UserGameCenter _instance = null;
		public static UserGameCenter Instance
		{
			get
			{
				if (_instance == null)
					_instance = new UserGameCenter();
				return _instance;
			}
		}

		private IUserGameCenter _driver;
		private IUserGameCenterConfig _config;

		private UserGameCenter()
		{
			if (PlatformBridge.Instance.IsPluginEnabled("com.valbezo.googleplaygameservice"))
			{
				_driver = new UserGameCenterGooglePlayServiceAndroid();
			}
			else if (PlatformBridge.Instance.IsPluginEnabled("com.valbezo.gamecircle"))
			{
				_driver = new UserGameCenterGameCircle();
				_config = new UserGameCenterGameCircleConfig();
			}
		}

		public void Initialize(Action<EUserGameCenterResult> completionCallback)
		{
			if (_driver != null)
				_driver.Initialize(_config, completionCallback);
			else if (completionCallback != null)
				completionCallback(EUserGameCenterResult.ErrorAborted);
		}

		public bool IsSignedIn()
		{
			return _driver != null && _driver.IsSignedIn();
		}

		/// <summary>
		/// A driver with no sign-in of its own (GameCircle) answers whether it is signed in.
		/// </summary>
		public void SignIn(Action<EUserGameCenterResult> completionCallback)
		{
			IUserSignIn signIn = _driver as IUserSignIn;
			if (signIn != null)
				signIn.SignIn(completionCallback);
			else if (completionCallback != null)
				completionCallback(IsSignedIn() ? EUserGameCenterResult.Success : EUserGameCenterResult.ErrorAborted);
		}

		public bool HasExternalSystemUI(EUserGameCenterSytemUI ui)
		{
			IUserSystemUI systemUI = _driver as IUserSystemUI;
			return systemUI != null && systemUI.HasExternalSystemUI(ui);
		}

		public void ShowGameCenterUI()
		{
			IUserSystemUI systemUI = _driver as IUserSystemUI;
			if (systemUI != null)
				systemUI.ShowGameCenterUI();
		}

		public void ShowAchievementsUI()
		{
			IUserSystemUI systemUI = _driver as IUserSystemUI;
			if (systemUI != null)
				systemUI.ShowAchievementsUI();
		}

		public void ShowAllLeaderboardsUI()
		{
			IUserSystemUI systemUI = _driver as IUserSystemUI;
			if (systemUI != null)
				systemUI.ShowAllLeaderboardsUI();
		}
	}
}
