using UnityEngine;
using Valbezo;
using Valbezo.Cool;
using Valbezo.Game;
using System.Linq;

#if AMAZON_SWRVE
using SwrveSDKPackage;
#endif

public class MainMenuCavemenScreen : MonoBehaviour
{	
	#region Panels
	
	[SerializeField] private UIPanel _gameModeMenu;
	[SerializeField] private UIPanel _optionsMenu;
	[SerializeField] private UIPanel _facebookMenu;
	[SerializeField] private UIPanel _profilMenu;
	[SerializeField] private UIPanel _shopMenu;
	[SerializeField] private UIPanel _offersMenu;
	[SerializeField] private AbstractValbezoPopup _dailyGift;
	[SerializeField] private UILabel _money;
	[SerializeField] private UILabel _bestScore;
	
	
	[SerializeField] private AbstractValbezoPopup _GoogleRegisterPopup;
	[SerializeField] private GameObject _panelGameCenterGoogle;
	[SerializeField] private UIButton _signInBtnGoogle;
	[SerializeField] private GameObject _loginBoxGoogle;
	[SerializeField] private UISprite _spriteloginBoxGoogle;
	[SerializeField] private UIButton _achievementsBtnGoogle;
	[SerializeField] private UIButton _leaderboardsBtnGoogle;
	
	[SerializeField] private GameObject _panelGameCenterScoreloop;
	[SerializeField] private UIButton _signInBtnScoreloop;
	[SerializeField] private GameObject _loginBoxScoreloop;
	[SerializeField] private UISprite _spriteloginBoxScoreloop;
	[SerializeField] private UIButton _achievementsBtnScoreloop;
	[SerializeField] private UIButton _leaderboardsBtnScoreloop;
	[SerializeField] private GameObject _panelGameCenterIOS;
	
	#endregion

	#region Buttons
	
	[SerializeField] private GameObject _shopButton;
	[SerializeField] private GameObject _leaveButton;
	
	[SerializeField] private UIButton _getMoreGameButton;
	[SerializeField] private UIButton _facebookButton;
	[SerializeField] private UIButton _offersButton;
		
	#endregion
	
	#region Loading
	
	[SerializeField] private UIPanel _loadingPanel;
	[SerializeField] private SimpleFx _soundStartGame;
	
	#endregion
	
	#region First Time
	
	private bool _hasAlreadySeenMainScreen = false;
	private bool _registeredAllPopupFinished = false;
	private bool _bShouldLaunchPopupGoogle = false;
	private bool _bRegisterdToInitializationDone = false;
	
	#endregion
	
    #region built-in methodes
    private void Awake()
	{
		CavemenSingleton.MainMenuCavemenScreen = this;
		
		EnableMenu(false);
		
		ValbezoGame.onInitializationDone += HandleGameCenterButtonsOnInitDone;

		bool alreadyStarted;
		if (!Valbezo.Game.UserSettings.Instance.GetStoredValue(EEnvDict.PERSITENT, "alreadyStarted", out alreadyStarted) || !alreadyStarted)
		{
#if AMAZON_SWRVE
			SwrveTracker.Instance.App_start();
#endif
		}
		Valbezo.Game.UserSettings.Instance.SetStoredValue(EEnvDict.PERSITENT, "alreadyStarted", true);


		if (BuildConfigVariables.Instance != null && BuildConfigVariables.Instance.GetVariable("valbezo.application.type") == "premium")
		{
			Valbezo.Shop.Instance.GetGameItem("CoinMultiplierItem1").SetOwnedCount(1);
			Destroy(_offersButton.gameObject);
		}
	}
	
	private void HandleGameCenterButtonsOnInitDone()
	{
		ValbezoGame.onInitializationDone -= HandleGameCenterButtonsOnInitDone;
		HandleGameCenterButtons();
	}
	
	private void OnEnable()
	{
		if (!_hasAlreadySeenMainScreen)
		{
			_hasAlreadySeenMainScreen = true;
			
			bool isFirstStart;
			if (Valbezo.Game.UserSettings.Instance.GetStoredValue(EEnvDict.PERSITENT, "SplashFirstStart", out isFirstStart) && !isFirstStart)
				InterstitialManager.ActivateInterstitials = true;
			else
			{
				InterstitialManager.ActivateInterstitials = false;
				_bShouldLaunchPopupGoogle = true;
			}
			
			Valbezo.Game.UserSettings.Instance.SetStoredValue(EEnvDict.PERSITENT, "SplashFirstStart", false);
			
			if (ValbezoGame.IsInitialized)
			{
				ShowSplashScreen();
			}
			else
			{
				_bRegisterdToInitializationDone = true;
				ValbezoGame.onInitializationDone += ShowSplashScreen;
			}
		}
		else
		{
			InterstitialManager.Instance.ShowInterstitial((res) => {
				ShowDailyGift();
			});		
		}
	}
	
	private void OnDestroy()
	{
		CavemenSingleton.MainMenuCavemenScreen = null;
		ValbezoGame.onInitializationDone -= HandleGameCenterButtonsOnInitDone;
		ValbezoGame.onInitializationDone -= ShowSplashScreen;
		NotificationsManager.AllPopupAreFinished -= ShowDailyGift;
	}

	#endregion methodes	
	
	#region menu buttons
	
	public void EnableMenu(bool enabled)
	{
		NavigationManager.SetActiveState(transform, enabled);
		
		onSwitchMiddle();
	}
	
	private void HandleShopButton()
	{
		bool tutorialEnded=false;
		bool showShop = Valbezo.Game.UserSettings.Instance.GetStoredValue(Valbezo.Game.EEnvDict.PERSITENT,"TutorialEnded", out tutorialEnded) && tutorialEnded;
		
		_shopButton.SetActive(showShop);
	}
	
	public void StartLoadingInGame()
	{
		bool tutorialEnded=false;
		Valbezo.Game.UserSettings.Instance.GetStoredValue(Valbezo.Game.EEnvDict.PERSITENT,"TutorialEnded", out tutorialEnded);
		
		if(tutorialEnded == true )
		{
			NavigationManager.LaunchSwitchStatic(GetComponent<UIPanel>(), _gameModeMenu, ETransitionType.FromRight);
		}
		else
		{
			NavigationManager.SetActiveState(GetComponent<UIPanel>().transform, false);		
			NavigationManager.SetActiveState(_loadingPanel.transform, true);
	
			
			if (_soundStartGame != null)
			{
				_soundStartGame.StartFx();
			}
			Valbezo.Game.UserSettings.Instance.SetStoredValue(EEnvDict.TEMPORARY, "LevelToSelect", "Tutorial");
			CavemenSingleton.MenuFlow.StartSelectedLevel();
		}
	}

	#endregion menu buttons
	
	#region google
	
	private void ShowSplashScreen()
	{
		if (_bRegisterdToInitializationDone)
		{
			_bRegisterdToInitializationDone = false;
			ValbezoGame.onInitializationDone -= ShowSplashScreen;
		}
		NavigationManager.Instance.BackNavigationAndroidHandler = Valbezo.Ads.Instance.BackNavigationAndroidHandler;
		
		Valbezo.Ads.Instance.ShowSplashInterstitial((res) => {
			NavigationManager.Instance.BackNavigationAndroidHandler = null;
			if (_bShouldLaunchPopupGoogle)
				LaunchPopupGoogle();
			else
				ShowDailyGift();
		});
	}
	
	private void LaunchPopupGoogle()
	{
		if (PlatformBridge.Instance.IsPluginEnabled("com.valbezo.googleplaygameservice"))
		{
			if (_GoogleRegisterPopup != null)
			{
				string[] goGoogleRegisterPopupParams = {
					"GoogleGameServices_PopupTitle",
					"GoogleGameServices_PopupDesc",
					name,
					"OnGoogleLoginClick"
				};
				_registeredAllPopupFinished = true;
				NotificationsManager.AllPopupAreFinished += ShowDailyGift;
				NotificationsManager.AskForPopup(_GoogleRegisterPopup, transform, goGoogleRegisterPopupParams);
			}
			else
			{
				ValbezoDebug.LogWarning("[MainMenu] Needed to display google register popup but it was null!");
			}
		}
		else
			ShowDailyGift();
	}
	
	private void ShowDailyGift()
	{	
		if(_registeredAllPopupFinished)
		{
			_registeredAllPopupFinished = false;
			HandleGameCenterButtons();
			HandleOtherButtons();
			
			NotificationsManager.AllPopupAreFinished -= ShowDailyGift;	
		}
		if (DailyGiftManager.Instance.TodayGiftAvailable)
		{
			NotificationsManager.AskForPopup(_dailyGift);

		}
	}
	
	#endregion
	
	#region private methodes
	
	private void onSwitchMiddle()
	{
		HandleGameCenterButtons();
		HandleHighScoreDisplay();
		HandleOtherButtons();
		
		HandleShopButton();
	}
	
	private void HandleGameCenterButtons()
	{
		if (!UserGameCenter.Instance.HasExternalSystemUI(EUserGameCenterSytemUI.Achievements)|| !UserGameCenter.Instance.HasExternalSystemUI(EUserGameCenterSytemUI.Leaderboards))
		{
			if(_panelGameCenterGoogle!=null)
				_panelGameCenterGoogle.gameObject.SetActive(false);
			if(_panelGameCenterScoreloop!=null)
				_panelGameCenterScoreloop.gameObject.SetActive(false);
			if(_panelGameCenterIOS!=null)
				_panelGameCenterIOS.gameObject.SetActive(false);
		}
		else
		{
					
			bool bHasGooglePlayGameService = PlatformBridge.Instance.IsPluginEnabled("com.valbezo.googleplaygameservice");
			bool bHasScoreloop = PlatformBridge.Instance.IsPluginEnabled("com.valbezo.scoreloop");
			bool bHasIosGameCenter = false;
			bool bIsUserLoggedIn = ( UserGameCenter.Instance != null && UserGameCenter.Instance.IsSignedIn() );
	
	#if UNITY_IPHONE && (AMAZON || AMAZON_GLOBAL)
			bHasScoreloop = true;
			bIsUserLoggedIn = false;
	#endif
	// if scoreloop plugin is enabled , we only show scoreloop tags
			if (bHasScoreloop)
			{			
				if(_panelGameCenterGoogle!=null)
					_panelGameCenterGoogle.gameObject.SetActive(false);			
				if(_panelGameCenterIOS!=null)
					_panelGameCenterIOS.gameObject.SetActive(false);					
				if (_achievementsBtnScoreloop!=null)
					_achievementsBtnScoreloop.gameObject.SetActive(bIsUserLoggedIn);
				if (_leaderboardsBtnScoreloop!=null)
					_leaderboardsBtnScoreloop.gameObject.SetActive(bIsUserLoggedIn);
				if (_spriteloginBoxScoreloop!=null)
					_spriteloginBoxScoreloop.gameObject.SetActive(bIsUserLoggedIn);
				if (_signInBtnScoreloop!=null)
					NGUITools.SetActive(_signInBtnScoreloop.gameObject, !bIsUserLoggedIn);
			}
			else if (bHasIosGameCenter)
			{
				if(_panelGameCenterGoogle!=null)
					_panelGameCenterGoogle.gameObject.SetActive(false);
				if(_panelGameCenterScoreloop!=null)
					_panelGameCenterScoreloop.gameObject.SetActive(false);
	
				_panelGameCenterIOS.gameObject.SetActive(true);
			}
			else
			{
				if(_panelGameCenterScoreloop!=null)
					_panelGameCenterScoreloop.gameObject.SetActive(false);
				if(_panelGameCenterIOS!=null)
					_panelGameCenterIOS.gameObject.SetActive(false);
					
				
				if (_achievementsBtnGoogle!=null)
					_achievementsBtnGoogle.gameObject.SetActive(bIsUserLoggedIn);
				if (_leaderboardsBtnGoogle!=null)
					_leaderboardsBtnGoogle.gameObject.SetActive(bIsUserLoggedIn);
				
				if (_spriteloginBoxGoogle!=null)
					_spriteloginBoxGoogle.gameObject.SetActive(bIsUserLoggedIn);
				
				if (_signInBtnGoogle!=null)
					NGUITools.SetActive(_signInBtnGoogle.gameObject, bHasGooglePlayGameService&&!bIsUserLoggedIn);
			}
		}
	}
	
	private void HandleHighScoreDisplay()
	{
		_money.text = Shop.Instance.CurrentMoney.ToString();
		int highScore = ScoreManager.HighScore(WaveManager.EDifficulty.E_DIFFICULTY_EASY);
		highScore = (highScore > ScoreManager.HighScore(WaveManager.EDifficulty.E_DIFFICULTY_NORMAL))
			? (highScore): (ScoreManager.HighScore(WaveManager.EDifficulty.E_DIFFICULTY_NORMAL));
		highScore = (highScore > ScoreManager.HighScore(WaveManager.EDifficulty.E_DIFFICULTY_HARD))
			? (highScore) : (ScoreManager.HighScore(WaveManager.EDifficulty.E_DIFFICULTY_HARD));
		_bestScore.text = highScore.ToString();
		
	}
	
	
	private void HandleOtherButtons()
	{
		if (_getMoreGameButton!=null)
		{
			NGUITools.SetActive(_getMoreGameButton.gameObject, GetMoreGames.instance != null && GetMoreGames.instance.IsEnabled());
		}
			
		if (_facebookButton!=null)
		{
			NGUITools.SetActive(_facebookButton.gameObject, Facebook.Instance != null && Facebook.Instance.IsEnabled());
		}
	}
	
	private void OnOptions()
	{
		NavigationManager.LaunchSwitchStatic( GetComponent<UIPanel>() ,_optionsMenu , ETransitionType.FromTop );
	}
	
	private void OnFacebook()
	{
		NavigationManager.LaunchSwitchStatic( GetComponent<UIPanel>() ,_facebookMenu , ETransitionType.FromTop );
	}
	
	private void OnGameCenter()
	{
		if (UserGameCenter.Instance.HasExternalSystemUI(EUserGameCenterSytemUI.GLOBAL_UI))
		{
			UserGameCenter.Instance.ShowGameCenterUI();
		}
	}
	
	private void OnGetMoreGames()
	{
		GetMoreGames.instance.DisplayGMG();
	}
	
	private void OnGoogleLoginClick()
	{
		Debug.Log("[MainMenuCavemenScreen] call OnGoogleLoginClick");
		UserGameCenter.Instance.SignIn((EUserGameCenterResult result)=>{
			if(result == EUserGameCenterResult.Success)
			{
				HandleGameCenterButtons();
			}
		});
	}
	
	private void OnScoreloopSignIn()
	{
		Debug.Log("[MainMenuCavemenScreen] call OnScoreloopSignIn");
		UserGameCenter.Instance.SignIn((EUserGameCenterResult result)=>{
			if(result == EUserGameCenterResult.Success)
			{
				Debug.Log("[MainMenuCavemenScreen] SignIn successed ");
			}
			else
			{
				Debug.Log("[MainMenuCavemenScreen] SignIn failed ");
			}
			HandleGameCenterButtons();
		});
	}
	
	private void OnGoToAchievements()
	{
		if (UserGameCenter.Instance.HasExternalSystemUI(EUserGameCenterSytemUI.Achievements))
		{
			UserGameCenter.Instance.ShowAchievementsUI();
		}
	}
	
	private void OnGoToLeaderboards()
	{
		if (UserGameCenter.Instance.HasExternalSystemUI(EUserGameCenterSytemUI.Leaderboards))
		{
			UserGameCenter.Instance.ShowAllLeaderboardsUI();
		}
	}
	
	public void OnProfil()
	{
		MovePanelFromRight(_profilMenu);
		NavigationManager.SetActiveState(_profilMenu.transform , true);
	}
	
	private void OnShop()
	{
		MovePanelFromRight(_shopMenu);
		NavigationManager.SetActiveState(_shopMenu.transform, true);
	}
	
	private void OnOffers()
	{
		NavigationManager.LaunchSwitchStatic( GetComponent<UIPanel>() ,_offersMenu , ETransitionType.FromTop );
	}
	
	#endregion private methodes
	

	private void MovePanelFromRight(UIPanel dest)
	{
		UIRoot uiRoot = (UIRoot) FindObjectOfType(typeof(UIRoot));
		int height = uiRoot.activeHeight;
		Vector3 posDest = new Vector3(0.0f,0.0f,0.0f);
		Vector3 posSrc = new Vector3(0.0f,0.0f,0.0f);
		
		Vector3 posOrigin = new Vector3(0.0f, 0.0f, 0.0f);
		Vector3 posLimited = new Vector3(0.0f, 0.0f, 0.0f);
		float aspectRatio = Camera.allCameras[0].aspect;

		posDest.Set(height * aspectRatio , 0.0f , 0.0f);
		posLimited.Set(-height * aspectRatio, 0.0f, 0.0f);

		float duration = 0.5f;
		UITweener.Method m = UITweener.Method.EaseOut;
		dest.transform.localPosition = new Vector3(0.0f, -height, 0.0f);
		TweenPosition destTween = dest.gameObject.AddComponent<TweenPosition>();
		destTween.duration = duration;
		destTween.from = posDest;
		destTween.to = posOrigin;

		destTween.eventReceiver = gameObject;
		destTween.callWhenFinished = "FinishTransition";
		destTween.Play(true);
		destTween.method = m;
		
		TweenPosition srcTween = GetComponent<UIPanel>().gameObject.AddComponent<TweenPosition>();
		srcTween.duration = duration;
		srcTween.from = posSrc;
		srcTween.to = posLimited;
		srcTween.Play(true);
		srcTween.method = m;
	}

	// The slide's tweens are destroyed once it ends, so they don't pile up over openings.
	private void FinishTransition(UITweener tween)
	{
		Destroy(tween);
		Destroy(GetComponent<TweenPosition>());
		NavigationManager.SetActiveState(GetComponent<UIPanel>().transform, false);
	}
	
	void Start()
	{
		HandleButtonLeave();
	}

	private void HandleButtonLeave()
	{
		if (!BuildConfigVariables.Instance.GetVariableAsBool("valbezo.displayQuitButton"))
		{
			Destroy(_leaveButton);
		}
	}

	private void OnLeave()
	{
		NavigationManager.Instance.OnExitGame();
	}
}
